/*
 * Describes the support element by its thickness, yield stress Fy and ultimate stress Fu. Support
 * is immutable and only reports validity. SupportBuilder holds editable copies shown in a property
 * grid through its attributes, converts back with ToImmutable, and writes and reads the three
 * values inside a versioned block.
 */
using System.ComponentModel;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.VAConnect.DoubleAngleWeldedBolted
{
	public class Support : ModelObject
	{
		private readonly double mThickness;
		private readonly double mFy;
		private readonly double mFu;

		public Support(bool selected, double t, double fy, double fu) : base(selected)
		{
			this.mThickness = t;
			this.mFy = fy;
			this.mFu = fu;
		}

		public SupportBuilder ToBuilder() => new SupportBuilder(this);

		public double Thickness => mThickness;

		public double Fy => mFy;

		public double Fu => mFu;

		/// <summary>
		/// Passes each value with its label to CheckPositive, so a message can name the property
		/// that failed.
		/// </summary>
		public override string IsValid() => CheckPositive((Thickness, "Thickness"), (Fy, "Fy"), (Fu, "Fu"));
	}

	public class SupportBuilder : Builder, IBuildSteel
	{
		private double mThickness;
		private double mFy;
		private double mFu;

		/// <summary>
		/// New supports start unselected, with thickness from the DoubleAngleThickness preference,
		/// Fy 50 and Fu 65.
		/// </summary>
		public SupportBuilder() : base(false)
		{
			this.Thickness = DAWBPreferences.DoubleAngleThickness.DoubleValue;
			this.Fy = 50.0;
			this.Fu = 65.0;
		}

		/// <summary>
		/// Copies the three values, and the base constructor also receives the source object.
		/// </summary>
		public SupportBuilder(Support support) : base(support)
		{
			this.Thickness = support.Thickness;
			this.Fy = support.Fy;
			this.Fu = support.Fu;
		}

		public Support ToImmutable() => new Support(this.Selected, this.Thickness, Fy, Fu);

		/// <summary>
		/// The attributes set the label, grid group and display format; Units marks the value as a
		/// small length limited to positive values.
		/// </summary>
		[DisplayName("Thickness")]
		[Category("Support Element")]
		[Format(ETUnitFormat.NICE_UNIT)]
		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
		[Description("Thickness of the plate")]
		public double Thickness
		{
			get { return this.mThickness; }
			set { this.mThickness = value; }
		}

		[Category("Support Element")]
		[Format(ETUnitFormat.NICE_UNIT)]
		[DisplayName("Fy")]
		[Description("Yield stress of the beam")]
		[Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
		public double Fy
		{
			get { return this.mFy; }
			set { this.mFy = value; }
		}

		[Format(ETUnitFormat.NICE_UNIT)]
		[DisplayName("Fu")]
		[Category("Support Element")]
		[Description("Ultimate stress of the beam")]
		[Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
		public double Fu
		{
			get { return this.mFu; }
			set { this.mFu = value; }
		}

		/// <summary>
		/// The getter returns fixed text and stores nothing; DialogControl marks this row for the
		/// grid.
		/// </summary>
		[Description("Opens the IXRARIX Material Database")]
		[Category("IXRARIX Database")]
		[DisplayName("Select a Material")]
		[DialogControl]
		public string MaterialDatabaseDialog { get { return "Show"; } }

		/// <summary>
		/// Writes a marker, the base fields, the three doubles and the marker again. Read consumes
		/// them in this same order, so both must change together.
		/// </summary>
		public override void Write(System.IO.BinaryWriter stream)
		{
			stream.Write(20181226);
			base.Write(stream);
			stream.Write(this.Thickness);
			stream.Write(this.Fy);
			stream.Write(this.Fu);
			stream.Write(20181226);
		}

		public override void Read(System.IO.BinaryReader stream)
		{
			int check = ReadFile.CheckVersion(stream, "SupportBuilder", 20181226);
			base.Read(stream);
			this.Thickness = stream.ReadDouble();
			this.Fy = stream.ReadDouble();
			this.Fu = stream.ReadDouble();
			ReadFile.DoubleCheckVersion(stream, check);
		}
	}
}
