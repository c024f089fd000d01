using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;

namespace IXRARIX.Design.Results
{
    /// <summary>
    /// A nominal capacity Rn with its unit, the code reference it comes from and the working that
    /// led to it. A capacity built from an error means the provision does not apply: its value is
    /// 0 and Error holds the reason.
    /// Immutable: every With method returns a new instance and leaves this one unchanged.
    /// </summary>
    public class SpecCapacity
    {
        private readonly double mCapacity;
        private readonly ETUnit mUnit;
        private readonly string mReference;
        private readonly string mError;
        private readonly DetailCollection mDetails;

        public SpecCapacity(double capacity, ETUnit unit, string reference)
            : this(capacity, unit, reference, null)
        {
        }

        public SpecCapacity(double capacity, ETUnit unit, string reference, IEnumerable<Detail> details)
        {
            mCapacity = capacity;
            mUnit = unit;
            mReference = reference;
            // A null details sequence becomes the shared empty collection, so Details is never
            // null.
            mDetails = details?.ToDetailCollection() ?? DetailCollection.Empty;
        }

        /// <summary>
        /// The form for a provision that does not apply or cannot be evaluated.
        /// </summary>
        public SpecCapacity(string error, ETUnit unit, string reference)
            : this(0, unit, reference, null)
        {
            Debugging.AssertString(error, "error sent to SpecCapacity");
            mError = error;
        }

        /// <summary>
        /// Copies every field as is, so the copies share the same Details collection instance.
        /// </summary>
        private SpecCapacity(SpecCapacity toCopy)
        {
            Debugging.AssertObject(toCopy, "toCopy sent to SpecCapacity");
            mCapacity = toCopy.mCapacity;
            mUnit = toCopy.mUnit;
            mReference = toCopy.mReference;
            mError = toCopy.mError;
            mDetails = toCopy.mDetails;
        }

        private SpecCapacity(SpecCapacity toCopy, string reference) : this(toCopy)
        {
            mReference = reference;
        }

        private SpecCapacity(SpecCapacity toCopy, DetailCollection details) : this(toCopy)
        {
            Debugging.AssertObject(details, "details sent to SpecCapacity");
            Debugging.AssertCondition(details.All(d => d != null), "detail sent to SpecCapacity");
            mDetails = details;
        }

        public double Capacity => mCapacity;
        public ETUnit Unit => mUnit;
        public string Reference => mReference;
        public IReadOnlyCollection<Detail> Details => mDetails;

        /// <summary>
        /// Null when the capacity is valid.
        /// </summary>
        public string Error => mError;

        public SpecCapacity WithReference(string reference) => new SpecCapacity(this, reference);

        public SpecCapacity WithDetail(Detail detail) => new SpecCapacity(this, mDetails.Add(detail));

        public SpecCapacity WithDetail(string name, ETUnit unit, double value) => WithDetail(new PhysicalDetail(name, unit, value));

        public SpecCapacity WithDetails(IEnumerable<Detail> details) => new SpecCapacity(this, mDetails.AddRange(details));
    }
}
