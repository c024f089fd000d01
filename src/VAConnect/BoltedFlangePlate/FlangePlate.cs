/*
 * A steel plate for the flange plate, carrying the weld to the support and a bolt group built from
 * the plate's own dimensions. IsValid chains its rules with ?? and returns the first failing
 * message, or null when all pass. ColumnWeldLength positivity and the fillet weld's own check come
 * first, and Bolts.IsValid comes last.
 */
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;

namespace IXRARIX.VAConnect.BoltedFlangePlate
{
	public class FlangePlate : SteelPlate
	{
		private readonly bool mFullPenAtColumn;
		private readonly FilletWeld mColumnFilletWeld;
		private readonly double mColumnWeldLength;
		private readonly double mBoltOffset;
		private readonly BoltGroup mBolts;

		public FlangePlate(bool selected, double thickness, double length, double width, double fy, double fu, 
			bool fullPenAtColumn, FilletWeld columnFilletWeld, double columnWeldLength, int boltsInRow, double boltOffset, 
			double spacingX, double spacingY, DesignBolt bolt) :
			base(selected, "flange plate", length, width, thickness, fy, fu, 0, 0)
		{
			Debugging.AssertObject(columnFilletWeld, "column weld sent to FlangePlate");
			mFullPenAtColumn = fullPenAtColumn;
			mColumnFilletWeld = columnFilletWeld;
			mColumnWeldLength = columnWeldLength;
			mBoltOffset = boltOffset;
			// The bolt group origin sits at boltOffset - length/2, which for a plate centred on
			// the origin is boltOffset in from the end at -length/2, and at -spacingY/2 in Y, so
			// two bolt lines spacingY apart straddle the centreline.
			mBolts = new BoltGroup(selected, boltsInRow, 2, spacingX, spacingY, bolt, boltOffset - length / 2, spacingY / -2);
		}

		public FlangePlateBuilder ToBuilder() => new FlangePlateBuilder(this);

		public bool FullPenAtColumn => mFullPenAtColumn;
		public FilletWeld ColumnFilletWeld => mColumnFilletWeld;
		public double ColumnWeldLength => mColumnWeldLength;
		public double BoltOffset => mBoltOffset;
		public BoltGroup Bolts => mBolts;

		/// <summary>
		/// Once one rule fails, the later rules are not evaluated, so the order decides which
		/// message is shown.
		/// </summary>
		public override string IsValid()
		{
			return CheckPositive((ColumnWeldLength, "Column Weld Length")) ?? ColumnFilletWeld.IsValid() ?? CheckColWeldLength() ?? CheckOffset() ?? CheckBoltSpacingX() ?? CheckBoltSpacingY() ??
				CheckLength() ?? Bolts.IsValid();

			string CheckColWeldLength()
			{
				// column weld length not greater than plate length (currently width)
				if (ColumnWeldLength > LengthY)
					return "Column weld length cannot be greater than the flange plate width.";
				else return null;
			}

			string CheckOffset()
			{
				// bolt offset is at least the bolt radius
				if (BoltOffset < Bolts.Typical.Diameter / 2)
					return "Bolt Offset must be greater than the bolt radius.";
				else return null;
			}

			string CheckBoltSpacingX()
			{
				// bolt spacing is greater than bolt diameters
				if (Bolts.SpacingX < Bolts.Typical.Diameter)
					return "Bolt spacing must be greater than the bolt diameter.";
				else return null;
			}

			string CheckBoltSpacingY()
			{
				// bolt gage fits within the plate width less a bolt diameter
				if (Bolts.SpacingY > LengthY - Bolts.Typical.Diameter)
					return "Bolt gage must be less than flange plate width less the bolt diameter.";
				else return null;
			}

			// For example, SpacingX 3, CountX 3, BoltOffset 1.5 and a 0.75 diameter need a LengthX
			// of at least 6 + 1.5 + 0.375 = 7.875.
			string CheckLength()
			{
				// enough length for bolts
				if (LengthX < Bolts.SpacingX * (Bolts.CountX - 1) + BoltOffset + 0.5 * Bolts.Typical.Diameter)
					return "Flange plate must be long enough to contain bolts.";
				else return null;
			}
		}
	}
}
