/*
 * Models the support element as a thickness, a yield stress and an ultimate stress. Support is the
 * immutable form that the design reads, and its IsValid requires all three values to be positive.
 * SupportBuilder is the editable form shown in property grids. It converts to and from Support and
 * serializes its fields in a fixed order between version markers.
 */
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.VAConnect.DoubleAngleWelded
{
	#region Immutable

	public class Support : ModelObject
	{
		private readonly double mThickness;
		private readonly double mFy;
		private readonly double mFu;

		public Support(bool selected, double t, double fy, double fu) : base(selected)
		{
			mThickness = t;
			mFy = fy;
			mFu = fu;
		}

		public SupportBuilder ToBuilder() => new SupportBuilder(this);

		public double Thickness => mThickness;
		public double Fy => mFy;
		public double Fu => mFu;

		/// <summary>
		/// CheckPositive gets each value paired with its name, so a failure message can name the
		/// field that is zero or negative.
		/// </summary>
		public override string IsValid() => CheckPositive(
			(Thickness, nameof(Thickness)), (Fy, nameof(Fy)), (Fu, nameof(Fu)));
	}

	#endregion Immutable

	#region Builder

	public class SupportBuilder : Builder, IBuildSteel
	{
		private double mThickness;
		private double mFy;
		private double mFu;

		/// <summary>
		/// A new builder starts unselected. Its thickness comes from the DoubleAngleThickness
		/// preference, and Fy and Fu are fixed at 50 and 65.
		/// </summary>
		public SupportBuilder() : base(false)
		{
			Thickness = DAWPreferences.DoubleAngleThickness.DoubleValue;
			Fy = 50.0;
			Fu = 65.0;
		}

		/// <summary>
		/// Copies the selection state through the base constructor, then copies the three values,
		/// so ToImmutable on an unedited copy gives an equal Support.
		/// </summary>
		public SupportBuilder(Support support) : base((ModelObject)support)
		{
			Thickness = support.Thickness;
			Fy = support.Fy;
			Fu = support.Fu;
		}

		public Support ToImmutable() => new Support(Selected, Thickness, Fy, Fu);

		#region Accessors
		[Format(ETUnitFormat.NICE_UNIT), Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE),
		System.ComponentModel.Category("Support Element"), System.ComponentModel.DisplayName("Thickness"),
		System.ComponentModel.Description("Thickness of the plate")]
		public double Thickness { get => mThickness; set => mThickness = value; }

		[Format(ETUnitFormat.NICE_UNIT), Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE),
		System.ComponentModel.Category("Support Element"), System.ComponentModel.DisplayName("Fy"),
		System.ComponentModel.Description("Yield stress of the beam")]
		public double Fy { get => mFy; set => mFy = value; }

		[Format(ETUnitFormat.NICE_UNIT), Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE),
		System.ComponentModel.Category("Support Element"), System.ComponentModel.DisplayName("Fu"),
		System.ComponentModel.Description("Ultimate stress of the beam")]
		public double Fu { get => mFu; set => mFu = value; }

		/// <summary>
		/// A constant read-only property marked DialogControl. Its value is always "Show", and
		/// nothing is stored or serialized for it.
		/// </summary>
		[System.ComponentModel.Category("IXRARIX Database"), DialogControl,
		System.ComponentModel.DisplayName("Select a Material"),
		System.ComponentModel.Description("Opens the IXRARIX Material Database")]
		public string MaterialDatabaseDialog => "Show";

		#endregion Accessors

		public override void Write(System.IO.BinaryWriter stream)
		{
			// The base fields are written after the leading version marker and before Thickness,
			// Fy and Fu. Read follows this same order, so the field order must stay the same in
			// both methods.
			stream.Write(20181226);
			base.Write(stream);
			stream.Write(Thickness);
			stream.Write(Fy);
			stream.Write(Fu);
			stream.Write(20181226);
		}

		public override void Read(System.IO.BinaryReader stream)
		{
			// A stream whose leading marker is not the expected version is reported by
			// CheckVersion. DoubleCheckVersion then checks the trailing marker once every field
			// has been read.
			int version = IXRARIX.Core.Interfaces.ReadFile.CheckVersion(stream, "SupportBuilder", 20181226);
			base.Read(stream);
			Thickness = stream.ReadDouble();
			Fy = stream.ReadDouble();
			Fu = stream.ReadDouble();
			IXRARIX.Core.Interfaces.ReadFile.DoubleCheckVersion(stream, version);
		}
	}

	#endregion Builder
}
