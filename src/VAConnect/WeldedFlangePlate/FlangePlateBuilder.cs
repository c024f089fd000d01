/*
 * Holds an editable copy of a welded flange plate's geometry, steel strengths and the two welds
 * attached to it, for property-grid editing. It is built from defaults or from an existing
 * FlangePlate, and ToImmutable turns it back into one. The column weld length is shared state
 * between WeldFullPlateWidth and a stored value, and the visibility and read-only overrides change
 * with the flags. Write and Read stream every field between two copies of a version number, in the
 * same order.
 */
using System;
using System.IO;
using System.ComponentModel;
using IXRARIX.Core;
using IXRARIX.Core.Units;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data.Preferences;

namespace IXRARIX.VAConnect.WeldedFlangePlate {
	/// <summary>
	/// THIS CLASS IS NEEDED TO RPOPERTRY EDIT THE IMMUTABLE MODEL DATA.
	/// </summary>
	public class FlangePlateBuilder : Builder, IBuildSteel {
		/// <summary>
		/// Note that ColumnWeldLength is stored as 6 while WeldFullPlateWidth is true, so the
		/// getter reports Width (also 6) until the flag is cleared.
		/// </summary>
		public FlangePlateBuilder() : base(false) {
			// It is IMPORTANT that the default constructuor include the default values of this class
			Thickness = 0.5;
			Length = 9;
			Width = 6;

			Fy = 36; // Ksi
			Fu = 58; // Ksi

			FullPenAtColumn = false;
			mColumnFilletWeld = new Weld("Weld: Plate to Support");

			WeldFullPlateWidth = true;
			ColumnWeldLength = 6;
			mFlangeWeld = new Weld("Weld: Plate to Flange");
			WeldEnd = true;
		}

		/// <summary>
		/// The full-width flag is not read from the plate; it is inferred from the stored length,
		/// so Width must be assigned before that comparison. For example, Width 6 with length 6
		/// gives true, and length 4 gives false.
		/// </summary>
		public FlangePlateBuilder(FlangePlate plate) : base(plate) {
			Thickness = plate.Thickness;
			Length = plate.Length;
			Width = plate.Width;

			Fy = plate.Fy;
			Fu = plate.Fu;

			FullPenAtColumn = plate.FullPenAtColumn;
			mColumnFilletWeld = new Weld(plate.ColumnFilletWeld, "Weld: Plate to Support");

			mColumnWeldLength = plate.ColumnWeldLength;
			WeldFullPlateWidth = DoubleUtility.Equals(Width, mColumnWeldLength);

			mFlangeWeld = new Weld(plate.FlangeWeld, "Weld: Plate to Flange");

			WeldEnd = plate.WeldEnd;
		}

		/// <summary>
		/// Converts the builder to the immutable.
		/// </summary>
		public FlangePlate ToImmutable() {
			// Passes the resolved ColumnWeldLength, which is Width while the full-width flag is
			// set, not the flag itself; the copy constructor recovers the flag by comparing the
			// two.
			return new FlangePlate(base.Selected, Thickness, Length, Width, Fy, Fu, FullPenAtColumn, ColumnFilletWeld.ToImmutable(), ColumnWeldLength, FlangeWeld.ToImmutable(), WeldEnd);
		}

		/********************************************************************/
		// The following properties should be the same as the immuable model

		private double mColumnWeldLength;

		[Category("Plate")]
		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
		[Description("The thickness of the flange plate (Y direction)")]
		public double Thickness {
			get; set;
		}

		[Category("Plate")]
		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
		[Description("The length of the flange plate (X direction)")]
		public double Length {
			get; set;
		}

		[Category("Plate")]
		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
		[Description("the width of the flange plate (Z direction)")]
		public double Width {
			get; set;
		}


		[Category("Plate")]
		[Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
		[Description("The yield stress of the flange plate")]
		public double Fy {
			get; set;
		}

		[Category("Plate")]
		[Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
		[Description("Ultimate stress of the flange plate")]
		public double Fu {
			get; set;
		}


		[Category("Plate")]
		[Description("Pick a steel material from the material database.")]
		[DisplayName("Material Database")]
		[DialogControl]
		public string MaterialDatabaseDialog { get { return "Show"; } }


		[Category("Weld: Plate to Support")]
		[BooleanText("Yes", "No")]
		[DisplayName("Full Penetration Weld?")]
		[Description("Use a full penetration weld to connect the flange plate to the column?")]
		public bool FullPenAtColumn {
			get; set;
		}

		/// <summary>
		/// Readonly, so the weld object stays the same for the builder's lifetime; edits and Read
		/// change it in place.
		/// </summary>
		private readonly WeldBuilder mColumnFilletWeld;
		[Category("Weld: Plate to Support")]
		public WeldBuilder ColumnFilletWeld {
			get { return mColumnFilletWeld; }
		}


		/// <summary>
		/// Weld builder that always uses two welds, hides UseTwo from the grid, and reports one
		/// fixed category for every property so the nested fields appear under the owner's heading.
		/// </summary>
		private class Weld : WeldBuilder {
			private readonly string mCategory;

			public Weld(string category) {
				UseTwo = true;
				mCategory = category;
			}

			public Weld(FilletWeld weld, string category) : base(weld) {
				UseTwo = true;
				mCategory = category;
			}

			public override bool Visible(string propertyName, string categoryName) {
				if (propertyName == "UseTwo") return false;
				return base.Visible(propertyName, categoryName);
			}

			public override string Category(string propertyName) {
				return mCategory;
			}
		}

		[Category("Weld: Plate to Support")]
		[DisplayName("Weld Full Plate Width?")]
		[Description("Is the flange plate to column weld the full width of the flange plate?")]
		public bool WeldFullPlateWidth {
			get; set;
		}

		[Category("Weld: Plate to Support")]
		[DisplayName("Weld Length")]
		[Description("The length of the plate to column weld.  It may be less than the full plate width.")]
		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
		public double ColumnWeldLength {
			// The stored value is kept while the flag is set, so clearing it restores the earlier
			// length. For example, with Width 8.75 and stored 6, the getter returns 8.75 when the
			// flag is set and 6 when it is cleared.
			get { return WeldFullPlateWidth ? Width : mColumnWeldLength; }
			set { mColumnWeldLength = value; }
		}

		private readonly WeldBuilder mFlangeWeld;
		[Category("Weld: Plate to Flange")]
		public WeldBuilder FlangeWeld {
			get { return mFlangeWeld; }
		}


		[Category("Weld: Plate to Flange")]
		[BooleanText("Yes", "No")]
		[DisplayName("Weld End?")]
		[Description("Weld the back edge of the flange plate to the beam?\r\nIf true, the weld group looks like a U if false the\r\nweld group is two parallel lines.")]
		public bool WeldEnd {
			get; set;
		}

		/********************************************************************/
		// Serialization
		private const int FILE_VERSION_20190123 = 20190123;

		/// <summary>
		/// Writes the raw stored length rather than the getter, so a length that the flag is hiding
		/// still survives a save; Read must consume the fields in exactly this order.
		/// </summary>
		public override void Write(BinaryWriter stream) {
			stream.Write(FILE_VERSION_20190123);
			base.Write(stream);
			stream.Write(Thickness);
			stream.Write(Length);
			stream.Write(Width);
			stream.Write(Fy);
			stream.Write(Fu);
			stream.Write(FullPenAtColumn);
			ColumnFilletWeld.Write(stream);
			stream.Write(WeldFullPlateWidth);
			stream.Write(mColumnWeldLength);
			FlangeWeld.Write(stream);
			stream.Write(WeldEnd);
			stream.Write(FILE_VERSION_20190123);
		}

		/// <summary>
		/// Reads into the existing weld objects in place, since those fields are readonly; the
		/// trailing version number is checked against the value returned by the first check.
		/// </summary>
		public override void Read(BinaryReader stream) {
			int next = ReadFile.CheckVersion(stream, "FlangePlateBuilder", FILE_VERSION_20190123);
			base.Read(stream);
			Thickness = stream.ReadDouble();
			Length = stream.ReadDouble();
			Width = stream.ReadDouble();
			Fy = stream.ReadDouble();
			Fu = stream.ReadDouble();
			FullPenAtColumn = stream.ReadBoolean();
			ColumnFilletWeld.Read(stream);
			WeldFullPlateWidth = stream.ReadBoolean();
			mColumnWeldLength = stream.ReadDouble();
			FlangeWeld.Read(stream);
			WeldEnd = stream.ReadBoolean();
			ReadFile.DoubleCheckVersion(stream, next);
		}

		/// <summary>
		/// The length cannot be edited while it is tied to the plate width.
		/// </summary>
		public override bool IsPropertyReadOnly(string propertyName) {
			if (propertyName == nameof(ColumnWeldLength)) {
				return WeldFullPlateWidth;
			}
			return base.IsPropertyReadOnly(propertyName);
		}

		/// <summary>
		/// A full penetration weld replaces the fillet weld, so the fillet settings are hidden
		/// while FullPenAtColumn is set.
		/// </summary>
		public override bool Visible(string propertyName, string categoryName) {
			if (categoryName == "Weld: Plate to Support" && propertyName == nameof(ColumnFilletWeld)) {
				return !FullPenAtColumn;
			}
			return base.Visible(propertyName, categoryName);
		}
	}
}
