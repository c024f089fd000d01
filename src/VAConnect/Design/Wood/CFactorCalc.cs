/*
 * Holds one named, non-negative adjustment factor with its code reference and supporting details,
 * as an immutable value. Every With method returns a new CFactorCalc and leaves the original
 * unchanged. The private constructors copy an existing instance and then replace one field. The
 * implicit double conversion lets callers multiply instances directly.
 */
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Design.Members.Wood;
using IXRARIX.Design.Results;

namespace IXRARIX.VAConnect.Design.Wood
{
    public class CFactorCalc
    {
        private readonly string mName;
        private readonly double mFactor;
        private readonly string mReference;
        /// <summary>
        /// Never null after construction: a null details argument becomes DetailCollection.Empty.
        /// </summary>
        private readonly IReadOnlyCollection<Detail> mDetails;

        public CFactorCalc(string name, double c, string codeRef, IEnumerable<Detail> details = null)
        {
            Debugging.AssertString(name, "name sent to CFactorCalc");
            // Zero passes this check, and a factor of 0 makes any product it joins zero.
            Debugging.AssertCondition(c >= 0, "c factor sent to CFactorCalc cannot be negative");
            Debugging.AssertString(codeRef, "reference sent to CFactorCalc");
            mName = name;
            mFactor = c;
            mReference = codeRef;
            mDetails = details?.ToDetailCollection() ?? DetailCollection.Empty;
        }

        /// <summary>
        /// Copies by reference, so the new instance shares this one's details collection until a
        /// chained constructor overwrites a field.
        /// </summary>
        private CFactorCalc(CFactorCalc toCopy)
        {
            Debugging.AssertObject(toCopy, "toCopy sent to SpecCapacity");
            mName = toCopy.Name;
            mFactor = toCopy.Value;
            mReference = toCopy.Reference;
            mDetails = toCopy.Details;
        }

        private CFactorCalc(CFactorCalc toCopy, string codeRef) : this(toCopy)
        {
            Debugging.AssertString(codeRef, "reference sent to CFactorCalc");
            mReference = codeRef;
        }

        private CFactorCalc(CFactorCalc toCopy, DetailCollection details) : this(toCopy)
        {
            Debugging.AssertObject(details, "details sent to SpecCapacity");
            Debugging.AssertCondition(details.All(d => d != null), "detail sent to SpecCapacity");
            mDetails = details;
        }

        public string Name => mName;
        public double Value => mFactor;
        public string Reference => mReference;
        public IReadOnlyCollection<Detail> Details => mDetails;
        /// <summary>
        /// Builds a new unitless detail from the current name and value on each read.
        /// </summary>
        public CFactorDetail FactorDetail => new CFactorDetail(Name, ETUnit.UNITLESS_UNIT, Value);

        /// <summary>
        /// Goes through the public constructor, so the name is asserted again and the details are
        /// converted again.
        /// </summary>
        public CFactorCalc WithName(string name) => new CFactorCalc(
                name,
                Value,
                Reference,
                Details
            );

        public CFactorCalc WithReference(string reference) => new CFactorCalc(
                this,
                reference
            );

        /// <summary>
        /// Wraps the single detail in a one-element sequence and defers to WithDetails.
        /// </summary>
        public CFactorCalc WithDetail(Detail detail) => WithDetails(MoreLinq.SequenceOne(detail));

        /// <summary>
        /// The cast expects the stored details to be a DetailCollection. The collection returned by
        /// Add becomes the copy's details, while this instance keeps its own readonly field.
        /// </summary>
        public CFactorCalc WithDetail(string name, ETUnit unit, double value) => new CFactorCalc(
                this,
                ((DetailCollection)Details).Add(new PhysicalDetail(name, unit, value))
            );

        public CFactorCalc WithDetail(string text) => new CFactorCalc(
                this,
                ((DetailCollection)Details).Add(new TextDetail(text))
            );

        public CFactorCalc WithDetails(IEnumerable<Detail> details) => new CFactorCalc(
                this,
                ((DetailCollection)Details).AddRange(details)
            );
        /// <summary>
        /// A null instance converts to 0, so in a product such as 0.9 * c a missing factor yields 0
        /// rather than throwing.
        /// </summary>
        public static implicit operator double(CFactorCalc c) => c?.Value ?? 0;
    }
}
