using System.Collections.Generic;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;

namespace IXRARIX.Design.Results
{
    /// <summary>
    /// A demand checked against a capacity, with the reference and working of the capacity. Built
    /// from a nominal SpecCapacity, the capacity is ϕ·Rn. Callers that need ϕ later keep it as a
    /// detail named "ϕ".
    /// Immutable: every With method returns a new instance and leaves this one unchanged.
    /// </summary>
    public class CheckUnity
    {
        private readonly double mDemand;
        private readonly double mCapacity;
        private readonly ETUnit mUnit;
        private readonly string mSpecReference;
        private readonly string mError;
        private readonly string mWarning;
        private readonly DetailCollection mDetails;

        /// <summary>
        /// The capacity is Phi times the nominal capacity; its unit, reference, error and details
        /// are taken over.
        /// </summary>
        public CheckUnity(double Demand, double Phi, SpecCapacity nominal)
        {
            Debugging.AssertObject(nominal, "nominal capacity sent to CheckUnity");
            mDemand = Demand;
            mCapacity = Phi * nominal.Capacity;
            mUnit = nominal.Unit;
            mSpecReference = nominal.Reference;
            mError = nominal.Error;
            mDetails = nominal.Details.ToDetailCollection();
        }

        /// <summary>
        /// A capacity that is already factored, or a provided value against a required one.
        /// </summary>
        public CheckUnity(double demand, double capacity, ETUnit unit, string specReference)
        {
            mDemand = demand;
            mCapacity = capacity;
            mUnit = unit;
            mSpecReference = specReference;
            mDetails = DetailCollection.Empty;
        }

        /// <summary>
        /// A check that does not apply: the capacity is 0 and Error tells why.
        /// </summary>
        public CheckUnity(double demand, ETUnit unit, string specReference, string error)
            : this(demand, 0, unit, specReference)
        {
            Debugging.AssertString(error, "error sent to CheckUnity");
            mError = error;
        }

        /// <summary>
        /// A unity found directly, such as a pass (0) or fail (10) flag of a detailing rule.
        /// </summary>
        public CheckUnity(double unity, string specReference)
            : this(unity, 1, ETUnit.UNITLESS_UNIT, specReference)
        {
        }

        private CheckUnity(CheckUnity toCopy, DetailCollection details)
        {
            mDemand = toCopy.mDemand;
            mCapacity = toCopy.mCapacity;
            mUnit = toCopy.mUnit;
            mSpecReference = toCopy.mSpecReference;
            mError = toCopy.mError;
            mWarning = toCopy.mWarning;
            mDetails = details;
        }

        private CheckUnity(CheckUnity toCopy, string warning) : this(toCopy, toCopy.mDetails)
        {
            mWarning = warning;
        }

        public double Demand => mDemand;
        public double Capacity => mCapacity;
        public ETUnit Unit => mUnit;
        public string SpecReference => mSpecReference;
        public IReadOnlyCollection<Detail> Details => mDetails;

        /// <summary>
        /// Null when the check applies.
        /// </summary>
        public string Error => mError;

        /// <summary>
        /// Null unless the check has something to tell the user beside its unity.
        /// </summary>
        public string Warning => mWarning;

        /// <summary>
        /// Demand over capacity. Without capacity any demand fails (+∞), and no demand gives 0.
        /// </summary>
        public double Ratio
        {
            get
            {
                if (mCapacity > 0) { return mDemand / mCapacity; }
                return mDemand == 0 ? 0 : double.PositiveInfinity;
            }
        }

        public CheckUnity WithDetail(Detail detail) => new CheckUnity(this, mDetails.Add(detail));

        public CheckUnity WithDetail(string name, double value, ETUnit unit) => WithDetail(new PhysicalDetail(name, unit, value));

        public CheckUnity WithDetail(string name, double value) => WithDetail(name, value, ETUnit.UNITLESS_UNIT);

        public CheckUnity WithDetails(IEnumerable<Detail> details) => new CheckUnity(this, mDetails.AddRange(details));

        public CheckUnity WithWarning(string warning) => new CheckUnity(this, warning);

        public CheckUnity WithReplacedDetails(IEnumerable<Detail> details) => new CheckUnity(this, details.ToDetailCollection());
    }
}
