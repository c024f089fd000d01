/*
 * Describes a bolted double-angle connection as an immutable value plus a mutable builder that a
 * property grid edits and that is saved to and loaded from a binary stream. The builder holds leg
 * lengths, material, bolt layout and beam-side offsets. ToImmutable passes them to the immutable
 * constructor, which derives the angle length and builds two bolt groups, one for the beam leg and
 * one for the support legs. ToBuilder goes back the other way. Derived edge distances come from
 * the same static helpers in both classes, so the grid shows the values that validation checks.
 */
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;

namespace IXRARIX.VAConnect.DoubleAngleBolted
{
	/// <summary>
	/// immutable Double Angle.
	/// </summary>
	public class DoubleAngleBolted : DoubleAngle
	{
		/// <summary>
		/// Horizontal distance from the support to the first bolt column on the beam leg; it is
		/// also the x start passed to the beam-leg bolt group.
		/// </summary>
		private readonly double a;
		/// <summary>
		/// Vertical edge distance; it is the y start of both bolt groups and counts twice in the
		/// derived angle length.
		/// </summary>
		private readonly double ev;
		/// <summary>
		/// Centre-to-centre distance between the two bolt columns on the support legs.
		/// </summary>
		private readonly double gauge;
		/// <summary>
		/// Beam-leg bolt group, sized from the row and column counts and their spacings.
		/// </summary>
		private readonly BoltGroup bolts;
		/// <summary>
		/// Support-leg bolt group: it is built with exactly two columns, the beam leg's row count
		/// and the same row spacing, so its rows line up with the beam-leg rows.
		/// </summary>
		private readonly BoltGroup boltsOutstanding;

		/// <summary>
		/// On the beam leg the first bolt sits at (a, ev) from the heel and the bottom edge; on the
		/// support legs each row holds two bolts a gauge apart, centred on the pair of angles.
		/// </summary>
		public DoubleAngleBolted(bool selected, string name, double togetherLegLength, double outstandingLegLength, double thickness, double separation,
			double fy, double fu, int boltRowCount, double boltRowSpacing, int boltColumnCount, double boltColumnSpacing, double a, double gauge, double ev, DesignBolt bolt)
			: base(selected, name, CalcLength(ev, boltRowCount, boltRowSpacing), togetherLegLength, outstandingLegLength, thickness, separation, fy, fu)
		{
			this.a = a;
			this.ev = ev;
			this.gauge = gauge;
			// Both groups share the selected flag and the typical bolt; only the layout arguments
			// differ.
			this.bolts = new BoltGroup(selected, boltColumnCount, boltRowCount, boltColumnSpacing, boltRowSpacing, bolt, a, ev);
			// Count 2 with spacing gauge and a start of -gauge/2: with gauge 7.5 the start is
			// -3.75, half the gauge.
			this.boltsOutstanding = new BoltGroup(selected, 2, boltRowCount, gauge, boltRowSpacing, bolt, -gauge / 2, ev);
		}

		/// <summary>
		/// Returns a separate editable copy; edits to it reach an angle only through a new
		/// ToImmutable call.
		/// </summary>
		public DoubleAngleBoltedBuilder ToBuilder() => new DoubleAngleBoltedBuilder(this);

		public double A => this.a;

		public double Ev => this.ev;

		public double Gauge => this.gauge;

		public BoltGroup Bolts => this.bolts;

		public BoltGroup BoltsOutstanding => this.boltsOutstanding;

		public override string IsValid()
		{
			// Each check returns null on success or a message, and ?? stops at the first message.
			// Base dimensions and positivity are therefore confirmed before the bolt groups and
			// CheckGoodBoltDistances compare those values and read the typical bolt size. A is
			// reported under a readable label rather than its property name.
			return base.IsValid() ?? CheckPositive((this.A, "Support to First Bolt Column"), 
				(this.Ev, nameof(this.Ev)),
				(this.Gauge, nameof(this.Gauge))) ?? 
				this.Bolts.IsValid() ?? this.BoltsOutstanding.IsValid() ?? 
				CheckGoodBoltDistances();
		}
		
		/// <summary>
		/// Angle length is one edge distance below and one above, plus the span of the rows: ev 1.5
		/// with 2 rows at 3 gives 2·1.5 + 1·3 = 6. The builder's AngleLength and the base-class
		/// length both use this helper.
		/// </summary>
		public static double CalcLength(double ev, int countY, double spacing) => 2 * ev + (countY - 1) * spacing;
		/// <summary>
		/// Edge distance left on the beam leg after a and the column span: leg 3.5, a 2 and one
		/// column give 3.5 − 2 − 0 = 1.5. With one column the spacing drops out.
		/// </summary>
		public static double CalcEhLLatBeam(double togetherLegLength, double a, int countX, double spacingX) => togetherLegLength - a - (countX - 1) * spacingX;
		/// <summary>
		/// The two support legs plus the separation form the full width; taking out the gauge and
		/// halving gives the edge distance on each side. Leg 5, separation 0.3 and gauge 7.5 give
		/// 0.5·(10 + 0.3 − 7.5) = 1.4.
		/// </summary>
		public static double CalcEhLLatSupport(double outstandingLegLength, double separation, double gauge) => 0.5 * (2 * outstandingLegLength + separation - gauge);


		/// <summary>
		/// Compares each clearance with the standard hole radius of the typical bolt in a fixed
		/// order and returns the first failure. Every test uses &lt;=, so a clearance exactly equal
		/// to the radius fails.
		/// </summary>
		private string CheckGoodBoltDistances()
		{
			double radius = Spec.CalcStandardHoleDiameter(this.Bolts.Typical.Size, true) / 2;

			// The first column must also clear the angle thickness at the heel, so the limit here
			// is radius plus thickness.
			if (this.A <= radius + this.Thickness)
				return "Distance from support to first bolt column must be larger than the sum of the bolt hole radius and the angle thickness."; 

			if (this.Ev <= radius)
				return "Vertical offset must be larger than the bolt hole radius.";

			// Uses the same helper as the builder's Eh @ Beam, so the value shown in the grid is
			// the one checked here.
			if (CalcEhLLatBeam(this.TogetherLegLength, this.A, this.Bolts.CountX, this.Bolts.SpacingX) <= radius)
				return "Bolt horizontal edge distance on the angles at the beam must be larger than the bolt hole radius. Consider increasing the angle leg length at the beam.";

			if (CalcEhLLatSupport(this.OutstandingLegLength, this.Separation, this.Gauge) <= radius)
				return "Bolt horizontal edge distance on the angles at the support must be larger than the bolt hole radius.";

			// null means every clearance passed, which lets IsValid end with success.
			return null;
		}
	}

	/// <summary>
	/// Mutable counterpart of DoubleAngleBolted. ToImmutable builds the immutable value without
	/// validating it, so callers run IsValid on the result.
	/// </summary>
	public class DoubleAngleBoltedBuilder : Builder, IBuildSteel
	{
		private string name;
		private double togetherLegLength;
		private double outstandingLegLength;
		private double thickness;
		private double separation;
		private double fy;
		private double fu;
		private int boltRowCount;
		private double boltRowSpacing;
		private int boltColumnCount;
		private double boltColumnSpacing;
		private double a;
		private double gauge;
		private double ev;
		private BoltBuilder bolt;

		/// <summary>
		/// Preferred Steel Double Angle with quantity of bolts needed for Open Web Steel shear.
		/// </summary>
		public DoubleAngleBoltedBuilder() : base(false)
		{
			// With these defaults the angle length is 6 (ev 1.5 and two rows at 3), the edge
			// distance at the beam is 1.5 and the edge distance at the support is 1.4.
			this.Name = "Double Angle Bolted";
			this.TogetherLegLength = 3.5;
			this.OutstandingLegLength = 5;
			this.Thickness = DABPreferences.DoubleAngleThickness.DoubleValue;
			// Model.With(CopedBeam) replaces this separation whenever the beam's web thickness
			// changes.
			this.Separation = 0.3;
			this.Fy = DABPreferences.DoubleAngleFy.DoubleValue;
			this.Fu = DABPreferences.DoubleAngleFu.DoubleValue;
			this.BoltRowCount = 2;
			this.BoltRowSpacing = 3;
			this.BoltColumnCount = 1;
			this.BoltColumnSpacing = 3;
			this.A = 2;
			this.Gauge = 7.5;
			this.Ev = 1.5;
			this.Bolt = new BoltBuilder();
		}

		/// <summary>
		/// Copies an existing angle, taking the row and column counts and spacings back out of its
		/// beam-leg bolt group. The support group is not read because the constructor rebuilds it
		/// from the same row data and the gauge.
		/// </summary>
		public DoubleAngleBoltedBuilder(DoubleAngleBolted doubleAngle) : base(doubleAngle)
		{
			this.Name = doubleAngle.Name;
			this.TogetherLegLength = doubleAngle.TogetherLegLength;
			this.OutstandingLegLength = doubleAngle.OutstandingLegLength;
			this.Thickness = doubleAngle.Thickness;
			this.Separation = doubleAngle.Separation;
			this.Fy = doubleAngle.Fy;
			this.Fu = doubleAngle.Fu;
			this.BoltRowCount = doubleAngle.Bolts.CountY;
			this.BoltRowSpacing = doubleAngle.Bolts.SpacingY;
			this.BoltColumnCount = doubleAngle.Bolts.CountX;
			this.BoltColumnSpacing = doubleAngle.Bolts.SpacingX;
			this.A = doubleAngle.A;
			this.Gauge = doubleAngle.Gauge;
			this.Ev = doubleAngle.Ev;
			// Each copy gets its own BoltBuilder, seeded from the typical bolt.
			this.Bolt = new BoltBuilder(doubleAngle.Bolts.Typical);
		}

		/// <summary>
		/// Arguments follow the constructor order, which puts gauge before ev, unlike the field
		/// order. All three are double, so swapping them would still compile.
		/// </summary>
		public DoubleAngleBolted ToImmutable() => new DoubleAngleBolted(this.Selected, this.Name, this.TogetherLegLength, this.OutstandingLegLength, this.Thickness, this.Separation, this.Fy, this.Fu, this.BoltRowCount, this.BoltRowSpacing, this.BoltColumnCount, this.BoltColumnSpacing, this.A, this.Gauge, this.Ev, this.Bolt.ToImmutable());

		#region Syncable

		[Category("Double Angle")]
		public string Name { get => this.name; set => this.name = value; }

		[Category("Double Angle"), DisplayName("Leg @ Beam")]
		[Description("Angle leg lenght at beam.")]
		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
		[Format(ETUnitFormat.NICE_UNIT)]
		public double TogetherLegLength { get => this.togetherLegLength; set => this.togetherLegLength = value; }

		[Category("Double Angle"), DisplayName("Leg @ Support")]
		[Description("Angle leg lenght at support")]
		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
		[Format(ETUnitFormat.NICE_UNIT)]
		public double OutstandingLegLength { get => this.outstandingLegLength; set => this.outstandingLegLength = value; }

		[Category("Double Angle")]
		[DisplayName("Thickness")]
		[Description("Thickness of the angles")]
		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
		[Format(ETUnitFormat.NICE_UNIT)]
		public double Thickness { get => this.thickness; set => this.thickness = value; }

		[Category("Double Angle"), DisplayName("Angle Length")]
		[Description("Double angle overall length. Calculated to fit other specified values.")]
		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
		[Format(ETUnitFormat.NICE_UNIT)]
		public double AngleLength => DoubleAngleBolted.CalcLength(this.Ev, this.BoltRowCount, this.BoltRowSpacing);

		[Category("Double Angle")]
		[DisplayName("Separation")]
		[Description("Separation between two angles. Equal to the beam's web thickness.")]
		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
		[Format(ETUnitFormat.NICE_UNIT)]
		[ReadOnly(true)]
		public double Separation { get => this.separation; set => this.separation = value; }

		[Category("Double Angle"), DisplayName("Fy")]
		[Description("Yield stress of the double angle")]
		[Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
		[Format(ETUnitFormat.NICE_UNIT)]
		public double Fy { get => this.fy; set => this.fy = value; }

		[Category("Double Angle"), DisplayName("Fu")]
		[Description("Ultimate stress of the double angle")]
		[Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
		[Format(ETUnitFormat.NICE_UNIT)]
		public double Fu { get => this.fu; set => this.fu = value; }

		[Category("Double Angle")]
		[Description("Pick a steel material from the material database.")]
		[DisplayName("Material Database")]
		[DialogControl]
		public string MaterialDatabaseDialog => "Show";

		[Category("Bolt Group"), DisplayName("Row Count")]
		[Description("Number of bolt rows in the connection")]
		[IntValueRange(12, 2)]
		public int BoltRowCount { get => this.boltRowCount; set => this.boltRowCount = value; }

		[Category("Bolt Group"), DisplayName("Row Spacing")]
		[Description("Vertical center-to-center spacing between each bolt")]
		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
		[Format(ETUnitFormat.NICE_UNIT)]
		public double BoltRowSpacing { get => this.boltRowSpacing; set => this.boltRowSpacing = value; }

		[Category("Bolt Group"), DisplayName("Column Count")]
		[Description("Number of bolt columns in the connection")]
		[IntValueRange(2, 1)]
		public int BoltColumnCount { get => this.boltColumnCount; set => this.boltColumnCount = value; }

		[Category("Bolt Group"), DisplayName("Column Spacing")]
		[Description("Horizontal center-to-center spacing between each bolt")]
		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
		[Format(ETUnitFormat.NICE_UNIT)]
		public double BoltColumnSpacing { get => this.boltColumnSpacing; set => this.boltColumnSpacing = value; }

		[Category("Bolt Group"), DisplayName("a")]
		[Description("Horizontal distance from the support to the first bolt line in the beam's web.")]
		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
		[Format(ETUnitFormat.NICE_UNIT)]
		public double A { get => this.a; set => this.a = value; }

		[Category("Bolt Group"), DisplayName("Gauge")]
		[Description("Center to center spacing between the columns of bots at the support.")]
		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
		[Format(ETUnitFormat.NICE_UNIT)]
		public double Gauge { get => this.gauge; set => this.gauge = value; }

		[Category("Bolt Group"), DisplayName("Ev")]
		[Description("Bolt vertical edge distance.")]
		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
		[Format(ETUnitFormat.NICE_UNIT)]
		public double Ev { get => this.ev; set => this.ev = value; }

		[Category("Bolt Group"), DisplayName("Eh @ Beam")]
		[Description("Bolt horizontal edge distance - beam side. Calculated to fit other specified values.")]
		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
		[Format(ETUnitFormat.NICE_UNIT)]
		public double EhBeam => DoubleAngleBolted.CalcEhLLatBeam(this.TogetherLegLength, this.A, this.BoltColumnCount, this.BoltColumnSpacing);

		[Category("Bolt Group"), DisplayName("Eh @ Support")]
		[Description("Bolt horizontal edge distance - support side. Calculated to fit other specified values.")]
		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
		[Format(ETUnitFormat.NICE_UNIT)]
		public double EhSupport => DoubleAngleBolted.CalcEhLLatSupport(this.OutstandingLegLength, this.Separation, this.Gauge);

		public BoltBuilder Bolt { get => this.bolt; set => this.bolt = value; }

		/// <summary>
		/// Hides column spacing while there is one column, because CalcEhLLatBeam multiplies it by
		/// zero in that case. Every other property uses the base rules.
		/// </summary>
		public override bool Visible(string propertyName, string categoryName)
		{
			if (propertyName == nameof(BoltColumnSpacing))
			{
				return BoltColumnCount > 1;
			}
			return base.Visible(propertyName, categoryName);
		}

		#endregion

		#region written file

		/// <summary>
		/// The field order here is the file layout, and Read must consume the same sequence. The
		/// version marker is written both before and after the data.
		/// </summary>
		public override void Write(BinaryWriter stream)
		{
			stream.Write(20240125);
			// Base state comes right after the leading marker, matching the order in Read.
			base.Write(stream);
			stream.Write(this.Name);
			stream.Write(this.TogetherLegLength);
			stream.Write(this.OutstandingLegLength);
			stream.Write(this.Thickness);
			stream.Write(this.Separation);
			stream.Write(this.Fy);
			stream.Write(this.Fu);
			stream.Write(this.BoltRowCount);
			stream.Write(this.BoltRowSpacing);
			stream.Write(this.BoltColumnCount);
			stream.Write(this.BoltColumnSpacing);
			stream.Write(this.A);
			stream.Write(this.Gauge);
			stream.Write(this.Ev);
			// The bolt writes its own data last, before the closing marker.
			this.Bolt.Write(stream);
			stream.Write(20240125);
		}

		public override void Read(BinaryReader stream)
		{
			// v is the version read from the stream; the lines below branch on it for older
			// records.
			int v = ReadFile.CheckVersion(stream, "DoubleAngleBoltedBuilder", 20240125);
			base.Read(stream);
			this.Name = stream.ReadString();
			this.TogetherLegLength = stream.ReadDouble();
			this.OutstandingLegLength = stream.ReadDouble();
			this.Thickness = stream.ReadDouble();
			this.Separation = stream.ReadDouble();
			this.Fy = stream.ReadDouble();
			this.Fu = stream.ReadDouble();
			this.BoltRowCount = stream.ReadInt32();
			this.BoltRowSpacing = stream.ReadDouble();
			// Records older than the current version have no column count or spacing, so nothing
			// is read and the default builder's values, 1 and 3, are used.
			this.BoltColumnCount = v < 20240125 ? 1 : stream.ReadInt32();
			this.BoltColumnSpacing = v < 20240125 ? 3.0 : stream.ReadDouble();
			this.A = stream.ReadDouble();
			this.Gauge = stream.ReadDouble();
			this.Ev = stream.ReadDouble();
			// A fresh BoltBuilder receives the stored bolt instead of reusing the current one.
			this.Bolt = new BoltBuilder();
			this.Bolt.Read(stream);
			ReadFile.DoubleCheckVersion(stream, v);
		}

		#endregion
	}
}
