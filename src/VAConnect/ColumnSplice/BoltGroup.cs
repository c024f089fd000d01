/*
 * Describes a symmetric splice bolt pattern. An immutable BoltGroup turns row count, spacing,
 * inner offset and two gauges into bolt positions above (positive y) and below (negative y) the
 * column interface at y = 0. A mutable BoltGroupBuilder edits, defaults and serializes those
 * inputs, producing groups through ToImmutable and receiving them back through ToBuilder. Each
 * bolt copies size, type and thread from one typical bolt, and validation returns the first
 * failing rule's message, or null.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.VAConnect.ColumnSplice
{
	public class BoltGroup : ModelObject
	{
		/// <summary>
		/// Number of rows in the bolt group.
		/// </summary>
		private readonly int mNRows;

		/// <summary>
		/// The vertical spacing between the rows.
		/// </summary>
		private readonly double mRowSpacing;

		/// <summary>
		/// The closest the bolts come to the interface.
		/// </summary>
		private readonly double mInnerRowOffset;

		/// <summary>
		/// The furthest the bolts get from the interface.
		/// </summary>
		private readonly double mOuterRowEdgeDistance;

		/// <summary>
		/// The distance between the bolts in the upper flange.
		/// </summary>
		private readonly double mUpperGauge;

		/// <summary>
		/// The distance between the bolts in the lower flange.
		/// </summary>
		private readonly double mLowerGauge;

		/// <summary>
		/// The centroid of the upper bolts.
		/// </summary>
		private readonly IPoint3D mUpperCentroid;

		/// <summary>
		/// The centroid of the lower bolts.
		/// </summary>
		private readonly IPoint3D mLowerCentroid;

		/// <summary>
		/// The locations of the bolts in the upper flange.
		/// </summary>
		private readonly IReadOnlyList<DesignBolt> mUpperBolts;

		/// <summary>
		/// The locations of the bolts in the lower flange.
		/// </summary>
		private readonly IReadOnlyList<DesignBolt> mLowerBolts;

		/// <summary>
		/// Bolt positions and centroids are computed once here; the asserts state the same
		/// positive-input rules that IsValid reports as messages.
		/// </summary>
		public BoltGroup(bool selected, int nRows, double rowSpacing, double innerRowOffset, double outerRowEdgeDistance, double upperGauge, double lowerGauge, DesignBolt b) : base(selected)
		{
			Debugging.AssertCondition(nRows > 0, nameof(nRows) + " must be positive");
			Debugging.AssertCondition(rowSpacing > 0, nameof(rowSpacing) + " must be positive");
			Debugging.AssertCondition(innerRowOffset > 0, nameof(innerRowOffset) + " must be positive");
			Debugging.AssertCondition(outerRowEdgeDistance > 0, nameof(outerRowEdgeDistance) + " must be positive");
			Debugging.AssertCondition(upperGauge > 0, nameof(upperGauge) + " must be positive");
			Debugging.AssertCondition(lowerGauge > 0, nameof(lowerGauge) + " must be positive");
			Debugging.AssertObject(b, "bolt cannot be null");
			mNRows = nRows;
			mRowSpacing = rowSpacing;
			mInnerRowOffset = innerRowOffset;
			mOuterRowEdgeDistance = outerRowEdgeDistance;
			mUpperGauge = upperGauge;
			mLowerGauge = lowerGauge;
			// RowValuesToLocations reads these values through the properties, so the field
			// assignments above must come first, and the centroids below need the finished lists.
			mUpperBolts = RowValuesToLocations(true);
			mLowerBolts = RowValuesToLocations(false);
			mUpperCentroid = mUpperBolts.Select(i => i.Location).Average();
			mLowerCentroid = mLowerBolts.Select(i => i.Location).Average();
			return;

			// Builds one half of the pattern: NRows y values from InnerRowOffset out to the
			// outermost row, each giving a bolt at minus and plus half the gauge, mirrored below
			// the interface for the lower half. With defaults (2 rows, spacing 3, offset 1.75,
			// gauge 5.5) the upper bolts are (±2.75, 1.75) and (±2.75, 4.75). Coinciding points
			// are dropped, and each bolt is named "B" plus its printed XY.
			IReadOnlyList<DesignBolt> RowValuesToLocations(bool isUpper)
			{
				int yFactor = isUpper ? 1 : -1;
				double halfGauge = 0.5 * (isUpper ? UpperGauge : LowerGauge);
				return MoreLinq.InclusiveRange_Count(innerRowOffset, innerRowOffset + (NRows - 1) * RowSpacing, NRows)
					   .SelectMany(y => new Point3D[] { new Point3D(-halfGauge, yFactor * y), new Point3D(halfGauge, yFactor * y) })
					   .DistinctByLocation()
					   .Select(p => new DesignBolt(b.Selected, "B" + p.PrintXY(), b.Size, b.BoltType, b.ThreadType, p)).ToArray();
			}
		}

		public BoltGroupBuilder ToBuilder()
		{
			return new BoltGroupBuilder(this);
		}

		public int NRows => mNRows;

		public double RowSpacing => mRowSpacing;

		public double InnerRowOffset => mInnerRowOffset;

		public double OuterRowEdgeDistance => mOuterRowEdgeDistance;

		public double UpperGauge => mUpperGauge;

		public double LowerGauge => mLowerGauge;

		public bool EqualGauges => DoubleUtility.Equals(UpperGauge, LowerGauge);

		public IPoint3D UpperCentroid => mUpperCentroid;

		public IPoint3D LowerCentroid => mLowerCentroid;

		public IReadOnlyList<DesignBolt> UpperBolts => mUpperBolts;

		public IReadOnlyList<DesignBolt> LowerBolts => mLowerBolts;

		/// <summary>
		/// The first upper bolt stands for all bolts in checks, since every bolt shares its size,
		/// type and thread.
		/// </summary>
		public DesignBolt Typical => UpperBolts[0];

		/// <summary>
		/// Checks run in order and the first non-null message wins: positive inputs, then the
		/// typical bolt, then hole overlap.
		/// </summary>
		public override string IsValid()
		{
			return CheckPositive((NRows, nameof(NRows)), (RowSpacing, nameof(RowSpacing)), (InnerRowOffset, nameof(InnerRowOffset)), (OuterRowEdgeDistance, nameof(OuterRowEdgeDistance)), (UpperGauge, nameof(UpperGauge)), (LowerGauge, nameof(LowerGauge))) ??
				   Typical.IsValid() ??
				   BoltsDoNotOverlap();

			string BoltsDoNotOverlap()
			{
				// The closest centre distances are the row spacing, the gap across the interface
				// between the two inner rows (twice the inner offset), and the gauges. Defaults
				// give min(3, 3.5, 5.5, 5.5) = 3, which is compared with the standard hole
				// diameter for the bolt size.
				return DoubleUtility.Min(RowSpacing, 2 * InnerRowOffset, UpperGauge, LowerGauge) <
					   Spec.CalcStandardHoleDiameter(Typical.Size, false)
						   ? "The bolt holes must not overlap."
						   : null;
			}
		}
	}

	/// <summary>
	/// Property-grid counterpart of BoltGroup that holds only the inputs; bolt positions exist only
	/// after ToImmutable.
	/// </summary>
	public class BoltGroupBuilder : Builder
	{
		/// <summary>
		/// Defaults are two rows 3 apart, an inner row 1.75 from the interface, an outer edge
		/// distance of 1.5 and gauges of 5.5.
		/// </summary>
		public BoltGroupBuilder() : base(false)
		{
			NRows = 2;
			RowSpacing = 3;
			InnerRowOffset = 1.75;
			OuterRowEdgeDistance = 1.5;
			UpperGauge = 5.5;
			LowerGauge = 5.5;
			Typical = new BoltBuilder();
		}

		/// <summary>
		/// Copies a group's inputs back for editing; the bolt list is rebuilt on the next
		/// ToImmutable.
		/// </summary>
		public BoltGroupBuilder(BoltGroup bg) : base(bg)
		{
			NRows = bg.NRows;
			RowSpacing = bg.RowSpacing;
			InnerRowOffset = bg.InnerRowOffset;
			OuterRowEdgeDistance = bg.OuterRowEdgeDistance;
			UpperGauge = bg.UpperGauge;
			LowerGauge = bg.LowerGauge;
			Typical = new BoltBuilder(bg.Typical);
		}

		public BoltGroup ToImmutable()
		{
			// BoltGroup asserts a non-null bolt, so Typical must be set before this call.
			return new BoltGroup(Selected, NRows, RowSpacing, InnerRowOffset, OuterRowEdgeDistance, UpperGauge, LowerGauge, Typical?.ToImmutable());
		}

		[IntValueRange(2, false), Description("The number of bolt rows in each column."), DisplayName("Number of Bolt Rows")]
		public int NRows { get; set; }

		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE), Description("The distance between the rows of bolts."), DisplayName("Bolt Row Spacing")]
		public double RowSpacing { get; set; }

		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE), DisplayName("Inner Row Offset"), Description("The distance from the inner row of bolts to the end of the column.")]
		public double InnerRowOffset { get; set; }

		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE), DisplayName("Outer Row Edge Distance"), Description("The distance between the outer row of bolts and the end of the flange plate.")]
		public double OuterRowEdgeDistance { get; set; }

		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE), Description("The bolt gauge in the upper column."), DisplayName("Upper Gauge")]
		public double UpperGauge { get; set; }

		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE), Description("The bolt gauge in the lower column."), DisplayName("Lower Gauge")]
		public double LowerGauge { get; set; }

		public BoltBuilder Typical { get; set; }

		public override string Category(string propertyName)
		{
			return "Bolt Group";
		}

		public override void Write(BinaryWriter stream)
		{
			// The same version marker opens and closes the record, so Read can check both ends.
			stream.Write(20220720);
			base.Write(stream);
			// Field order here must match Read exactly, since the stream carries no names.
			stream.Write(NRows);
			stream.Write(RowSpacing);
			stream.Write(InnerRowOffset);
			stream.Write(OuterRowEdgeDistance);
			stream.Write(UpperGauge);
			stream.Write(LowerGauge);
			Typical.WriteNull(stream);
			stream.Write(20220720);
		}

		public override void Read(BinaryReader stream)
		{
			// Reads the leading marker against the version Write emits; the result is compared
			// again with the trailing marker after all fields.
			int modVer = ReadFile.CheckVersion(stream, nameof(BoltGroupBuilder), 20220720);
			base.Read(stream);
			NRows = stream.ReadInt32();
			RowSpacing = stream.ReadDouble();
			InnerRowOffset = stream.ReadDouble();
			OuterRowEdgeDistance = stream.ReadDouble();
			UpperGauge = stream.ReadDouble();
			LowerGauge = stream.ReadDouble();
			// Typical may have been written as null, and ReadNull reads it back in that matching
			// form.
			Typical = ReadFile.ReadNull<BoltBuilder>(stream);
			ReadFile.DoubleCheckVersion(stream, modVer);
		}
	}
}
