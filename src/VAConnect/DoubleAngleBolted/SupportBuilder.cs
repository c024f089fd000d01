/*
 * Holds the editable state of a support element (plate thickness, yield and ultimate stress) and
 * turns it into an immutable Support with ToImmutable. A new builder takes its thickness from the
 * double-angle preferences and fixed stress values, while the copy constructor takes all three
 * from an existing Support. The attributes on the properties drive how each value is labelled,
 * grouped and unit-converted in the editor. Write and Read save and load the same fields in the
 * same order, with a version marker before and after them.
 */
using System.ComponentModel;
using System.IO;
using System.Linq;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Units;

namespace IXRARIX.VAConnect.DoubleAngleBolted
{
	/// <summary>
	/// Represents an Support
	/// </summary>
	public class SupportBuilder : Builder, IBuildSteel
	{
		/// <summary>
		/// Basic constructor
		/// </summary>
		public SupportBuilder() : base(false) 
		{
			// Only the thickness comes from user preferences; Fy and Fu are fixed numbers in the
			// stress unit the Units attribute declares.
			Thickness = DABPreferences.DoubleAngleThickness.DoubleValue;
            Fy = 50d;
            Fu = 65d;

        }

        /// <summary>
        /// The base constructor gets the whole support, so any state the base class keeps is
        /// restored along with the three values copied here.
        /// </summary>
        public SupportBuilder(Support support) : base(support)
        {
            Thickness = support.Thickness;
            Fy = support.Fy;
            Fu = support.Fu;
			
        }
		
		public Support ToImmutable()
		{
			// Selected is not declared in this class, so it comes from Builder; the argument order
			// must match the Support constructor.
			return new Support(Selected, Thickness, Fy, Fu);
		}
		#region Properties

		/// <summary>
		/// The backing plate thickness
		/// </summary>
        private double mThickness;

		/// <summary>
		/// Gets or sets the plate thickness
		/// </summary>
		[Description("Thickness of the plate")]
		[DisplayName("Thickness")]
		[Category("Support Element")]
		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
		[Format(ETUnitFormat.NICE_UNIT)]
		public double Thickness { get { return mThickness; } set { mThickness = value; } }

        private double mFy;
        [Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Description("Yield stress of the beam")]
        [Format(ETUnitFormat.NICE_UNIT)]
        [DisplayName("Fy")]
        [Category("Support Element")]
        public double Fy { get { return mFy; } set { mFy = value; } }

        private double mFu;
        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Description("Ultimate stress of the beam")]
        [DisplayName("Fu")]
        [Category("Support Element")]
        public double Fu { get { return mFu; } set { mFu = value; } }

        /// <summary>
        /// This property always returns "Show"; its DialogControl attribute lets the editor show it
        /// as a control rather than as data.
        /// </summary>
        [Description("Opens the IXRARIX Material Database")]
        [DialogControl]
        [Category("IXRARIX Database")]
        [DisplayName("Select a Material")]
        public string MaterialDatabaseDialog => "Show";

		#endregion

		/// <summary>
		/// Writes the object to stream
		/// </summary>
		public override void Write(BinaryWriter stream)
		{
			// The same marker is written first and last so that Read can check both ends, and a
			// record cut short or out of step fails there.
			stream.Write(20181226);
			base.Write(stream);
			stream.Write(Thickness);
			stream.Write(Fy);
			stream.Write(Fu);
			stream.Write(20181226);
		}

		/// <summary>
		/// Reads the object from stream
		/// </summary>
		public override void Read(BinaryReader stream)
		{
			// CheckVersion reads the leading marker, and the returned version is compared with the
			// trailing marker at the end; the fields between must be read as Write wrote them:
			// base data, Thickness, Fy, Fu.
			int version = ReadFile.CheckVersion(stream, nameof(SupportBuilder), 20181226);
			base.Read(stream);
			Thickness = stream.ReadDouble();
			Fy = stream.ReadDouble();
			Fu = stream.ReadDouble();
			ReadFile.DoubleCheckVersion(stream, version);
		}
	}
}
