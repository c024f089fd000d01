/*
 * Holds the fixed data of a fillet weld: its size, its Fexx strength and whether it is
 * double-sided, along with the selection flag passed to the base. ToBuilder hands the values to an
 * editable WeldBuilder.
 */
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;

namespace IXRARIX.VAConnect
{
    public class FilletWeld : ModelObject
    {
        private readonly double mSize;
        private readonly double mFexx;
        private readonly bool mDoubleSided;

        public FilletWeld(bool selected, double size, double fexx, bool doubleSided)
            : base(selected)
        {
            mSize = size;
            mFexx = fexx;
            mDoubleSided = doubleSided;
        }

        public WeldBuilder ToBuilder() => new WeldBuilder(this);

        public double Size => mSize;
        public double Fexx => mFexx;
        public bool DoubleSided => mDoubleSided;

        /// <summary>
        /// Only Size and Fexx must be positive. DoubleSided needs no check.
        /// </summary>
        public override string IsValid() => CheckPositive((Size, nameof(Size)), (Fexx, nameof(Fexx)));
    }
}
