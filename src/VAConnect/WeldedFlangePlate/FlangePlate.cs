/*
 * Read-only description of one welded flange plate. It covers the plate's size and steel
 * strengths, its fillet weld to the beam flange, and its joint to the support, either full
 * penetration or a fillet weld of a given length. DoIt reads these values when checking each
 * plate, and ToBuilder gives a FlangePlateBuilder seeded from this instance for edits.
 */
using IXRARIX.Core.Utility;

namespace IXRARIX.VAConnect.WeldedFlangePlate
{
    public class FlangePlate : ModelObject
    {
        private readonly double mThickness;
        private readonly double mLength;
        private readonly double mWidth;
        private readonly double mFy;
        private readonly double mFu;
        private readonly bool mFullPenAtColumn;
        private readonly FilletWeld mColumnFilletWeld;
        private readonly double mColumnWeldLength;
        private readonly FilletWeld mFlangeWeld;
        private readonly bool mWeldEnd;

        public FlangePlate(bool selected, double thickness, double length, double width, double fy, double fu, bool fullPenAtColumn, FilletWeld columnFilletWeld,
            double columnWeldLength, FilletWeld flangeWeld, bool weldEnd)
            : base(selected)
        {
            // Both welds are asserted up front because IsValid and the design checks use them
            // without their own null checks.
            Debugging.AssertObject(columnFilletWeld, "column weld sent to FlangePlate");
            Debugging.AssertObject(flangeWeld, "flange weld sent to FlangePlate");

            mThickness = thickness;
            mLength = length;
            mWidth = width;
            mFy = fy;
            mFu = fu;
            mFullPenAtColumn = fullPenAtColumn;
            mColumnFilletWeld = columnFilletWeld;
            mColumnWeldLength = columnWeldLength;
            mFlangeWeld = flangeWeld;
            mWeldEnd = weldEnd;
        }

        public FlangePlateBuilder ToBuilder() => new FlangePlateBuilder(this);

        public double Thickness => mThickness;
        public double Length => mLength;
        public double Width => mWidth;
        public double Fy => mFy;
        public double Fu => mFu;
        public bool FullPenAtColumn => mFullPenAtColumn;
        public FilletWeld ColumnFilletWeld => mColumnFilletWeld;
        public double ColumnWeldLength => mColumnWeldLength;
        public FilletWeld FlangeWeld => mFlangeWeld;
        public bool WeldEnd => mWeldEnd;


        /// <summary>
        /// Returns the first problem found, or null when the plate is valid. The ?? chain stops at
        /// the first non-null message, so positive sizes and strengths are checked before the welds
        /// and the width rule.
        /// </summary>
        public override string IsValid()
        {
            return CheckPositive((Thickness, "Thickness"), (Length, "Length"), (Width, "Width"), (Fy, "Fy"), (Fu, "Fu"), (ColumnWeldLength, "Column Weld Length")) ??
                ColumnFilletWeld.IsValid() ?? FlangeWeld.IsValid() ?? CheckPastColumn();
        }

        private string CheckPastColumn()
        {
            // A column weld longer than the plate width is rejected. Equal lengths pass.
            if (ColumnWeldLength > Width)
            {
                return $"Column weld length cannot be greater than the flange plate width.";
            }

            return null;
        }
    }
}
