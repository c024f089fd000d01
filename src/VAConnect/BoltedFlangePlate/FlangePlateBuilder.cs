using System;
using System.ComponentModel;
using System.IO;

using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.VAConnect.BoltedFlangePlate {
  /// <summary>Mutable version of a flange plate.</summary>
  /// <remarks>
  /// <note type="note">Flange plates are fin vertical plates welded to the supporting column that are bolted to the beam's top and bottom flanges.</note>
  /// </remarks>
  /// <seealso cref="FlangePlate"/>
  public class FlangePlateBuilder : Builder, IBuildSteel {
    #region Fields
    /// <summary>
    /// Backing value for ColumnWeldLength; it is kept and serialized even while WeldFullPlateWidth
    /// makes the getter return Width, so a user's partial length survives toggling the flag off and
    /// back on.
    /// </summary>
    double mColumnWeldLength;
    #endregion
    #region Constructors

    /// <summary>Create a new flange plate system</summary>
    public FlangePlateBuilder() : base(false) {
      // Defaults come from BFPPreferences where they exist; the fixed numbers (12.5 long, 7 wide,
      // 4 bolts at 3.0 spacing, 2.0 first offset) are only a starting layout for a new design.
      Thickness = BFPPreferences.FlangePlateThickness.DoubleValue;
      Length = 12.5;
      Width = 7;
      Fy = BFPPreferences.FlangePlateFy.DoubleValue;
      Fu = BFPPreferences.FlangePlateFu.DoubleValue;
      FullPenAtColumn = false;
      // The private Weld subclass forces UseTwo to true and re-maps every weld property into the
      // "Weld: Flange Plate to Support" grid category.
      mColumnFilletWeld = new Weld("Weld: Flange Plate to Support") {
        Size = BFPPreferences.WeldSize.DoubleValue,
        Fexx = BFPPreferences.WeldFexx.DoubleValue,
      };
      // With this flag true, the value 7 set on the next line is stored but not reported;
      // ColumnWeldLength reads back as Width.
      WeldFullPlateWidth = true;
      ColumnWeldLength = 7;
      BoltsInRow = 4;
      BoltOffset = 2.0;
      BoltSpacingX = 3.0;
      BoltSpacingY = BFPPreferences.BoltGauge.DoubleValue;
      Bolt = new BoltBuilder {
        Size = BFPPreferences.BoltSize.Current,
        BoltType = BFPPreferences.BoltType.Current,
        ThreadCondition = BFPPreferences.ThreadType.Current,
      };
    }

    /// <summary>Create a flange plate support</summary>
    /// <param name="plate">immutable flange plate to act as a template for this flange plate.</param>
    public FlangePlateBuilder(FlangePlate plate) : base(plate) {
      Thickness = plate.Thickness;
      Length = plate.LengthX;
      Width = plate.LengthY;
      Fy = plate.Fy;
      Fu = plate.Fu;
      FullPenAtColumn = plate.FullPenAtColumn;
      mColumnFilletWeld = new Weld(plate.ColumnFilletWeld, "Weld: Flange Plate to Support");
      // Assigned to the field, not the property, so the raw stored length is compared on the next
      // line rather than the width returned when the flag is set.
      mColumnWeldLength = plate.ColumnWeldLength;
      // The full-width flag is inferred, not stored on FlangePlate: a weld length equal to the
      // width (within DoubleUtility tolerance) reopens as full width, e.g. Width 7 and length 7
      // gives true, length 6 gives false.
      WeldFullPlateWidth = DoubleUtility.Equals(Width, mColumnWeldLength);
      // The immutable plate stores its bolts as a grid: CountX becomes BoltsInRow, SpacingX the
      // pitch along the beam and SpacingY the gage.
      BoltsInRow = plate.Bolts.CountX;
      BoltOffset = plate.BoltOffset;
      BoltSpacingX = plate.Bolts.SpacingX;
      BoltSpacingY = plate.Bolts.SpacingY;
      Bolt = new BoltBuilder(plate.Bolts.Typical);
    }
    #endregion
    #region Immutability Methods

    /// <summary>Convert a mutable flange plate into an immutable one.</summary>
    public FlangePlate ToImmutable() => new FlangePlate(Selected, Thickness, Length, Width, Fy, Fu, FullPenAtColumn, ColumnFilletWeld.ToImmutable(), ColumnWeldLength, BoltsInRow, BoltOffset, BoltSpacingX, BoltSpacingY, Bolt.ToImmutable());
    #endregion
    #region Properties
    #region Flange Plate Group
    /// <summary>Thickness of the plate.</summary>
    /// <remarks>
    /// The thickness of the plate is the dimension in the global Y direction.  The length and width can be rotated to any angle with respect to
    /// the local x,y,z axes.
    /// </remarks>
    [Category("Flange Plate")]
    [Description("The thickness of the flange plate (Y direction)")]
    [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
    public double Thickness {
      get { return mThickness; }
      set { mThickness = value; }
    }
    double mThickness;

    /// <summary>Length of the plate.</summary>
    /// <remarks>
    /// The length of the plate is the dimension in the global X direction, which is in the same local direction as
    /// the direction normal to the column's web.  The thickness and width can be rotated to any angle with respect to
    /// the local x,y,z axes.
    /// </remarks>
    /// <note type="important">
    /// The length must be greater than the beam's offset to ensure proper contact with the beam's web.
    /// </note>
    [Category("Flange Plate")]
    [Description("The length of the flange plate (X direction)")]
    [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
    public double Length {
      get { return mLength; }
      set { mLength = value; }
    }
    double mLength;

    /// <summary>The width of the plate.</summary>
    /// <remarks>
    /// The width of the plate is the dimension in the global Z direction, which is vertical.  The thickness and
    /// length can be rotated to any angle with respect to the local x,y,z axes.  It is also typically the width of the
    /// flange of the supporting column.
    /// </remarks>
    [Category("Flange Plate")]
    [Description("the width of the flange plate (Z direction)")]
    [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
    public double Width {
      get { return mWidth; }
      set { mWidth = value; }
    }
    double mWidth;

    /// <summary>Yield stress for the plate.</summary>
    [Category("Flange Plate")]
    [Description("The yield stress of the flange plate")]
    [Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
    public double Fy {
      get { return mFy; }
      set { mFy = value; }
    }
    double mFy;

    /// <summary>Ultimate stress for the plate.</summary>
    /// <remarks>
    /// This property isn't used in AISC ASD or LRFD calculations, but is included for user reference and
    /// any future design methods that may use it.
    /// </remarks>
    [Category("Flange Plate")]
    [Description("Ultimate stress of the flange plate")]
    [Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
    public double Fu {
      get { return mFu; }
      set { mFu = value; }
    }
    double mFu;

    /// <summary>Creates a user control dialog on the properties grid that shows the material database.</summary>
    [Category("Flange Plate")]
    [DisplayName("Material Database")]
    [Description("Pick a steel material from the material database.")]
    [DialogControl]
    public string MaterialDatabaseDialog => "Show";

    /// <summary>
    /// Indicates the length of the flange plate's weld that attaches it to the column in the global Z direction.  It's
    /// typically the same as the flange plate's width, but it can be less if yielding occurs in the bolt group.
    /// </summary>
    [Description("The length of the plate to column weld.  It may be less than the full plate width.")]
    [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
    [Category("Weld: Flange Plate to Support")]
    [DisplayName("Weld Length")]
    public double ColumnWeldLength {
      get { return WeldFullPlateWidth ? Width : mColumnWeldLength; }
      set { mColumnWeldLength = value; }
    }

    /// <summary>Flag to use a full penetration weld instead of a fillet weld at the plate-column junction.</summary>
    /// <remarks>
    /// Typically a double sided full penetration weld will be stronger than the flange plate, so
    /// the fillet size portion of the weld calculation can be skipped.  Just be sure to provide a good weld procedure.
    /// </remarks>
    [Description("Use a full penetration weld to connect the flange plate to the column?")]
    [BooleanText("Yes", "No")]
    [Category("Weld: Flange Plate to Support")]
    [DisplayName("Full Penetration Weld?")]
    public bool FullPenAtColumn {
      get { return mFullPenAtColumn; }
      set { mFullPenAtColumn = value; }
    }
    bool mFullPenAtColumn;

    /// <summary>Details for the weld from the flange plate to the beam's column or beam.</summary>
    [Category("Weld: Flange Plate to Support")]
    public WeldBuilder ColumnFilletWeld => mColumnFilletWeld;
    Weld mColumnFilletWeld;
    #endregion
    #region Bolt Group
    /// <summary>Indicates the weld is the width of the flange plate.</summary>
    [Description("Is the flange plate to column weld the full width of the flange plate?")]
    [DisplayName("Weld Full Plate Width?")]
    [Category("Weld: Flange Plate to Support")]
    public bool WeldFullPlateWidth {
      get { return mColumnWeldFullPlate; }
      set { mColumnWeldFullPlate = value; }
    }
    bool mColumnWeldFullPlate;

    /// <summary>The bolts that connect the plate to the beam.</summary>
    public BoltBuilder Bolt {
      get { return mBolts; }
      set { mBolts = value; }
    }
    BoltBuilder mBolts;

    /// <summary>Number of bolts in a row along the length of the beam (global X direction).</summary>
    [DisplayName("Bolts in Row")]
    [Description("Number of bolts in one row along the length of the beam")]
    [IntValueRange(12, 1)]
    [Category("Bolt Group: Flange Plate")]
    public int BoltsInRow {
      get { return mBoltsInRow; }
      set { mBoltsInRow = value; }
    }
    int mBoltsInRow;

    /// <summary>X offset from beam end to first bolt.</summary>
    [Description("Distance from support to center of the first bolt")]
    [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
    [Category("Bolt Group: Flange Plate")]
    [DisplayName("First Bolt Offset")]
    public double BoltOffset {
      get { return mBoltOffset; }
      set { mBoltOffset = value; }
    }
    double mBoltOffset;

    /// <summary>Spacing between each bolt in the grid along the plate's length (global X direction)</summary>
    [Category("Bolt Group: Flange Plate")]
    [Description("Center to center spacing between each bolt in the rows along the length of the beam")]
    [DisplayName("Spacing")]
    [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
    public double BoltSpacingX {
      get { return mBoltSpacingX; }
      set { mBoltSpacingX = value; }
    }
    double mBoltSpacingX;

    /// <summary>Spacing between each row along the plate's width (global Z direction)</summary>
    [Description("Center to center spacing between each row of bolts")]
    [DisplayName("Gage")]
    [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
    [Category("Bolt Group: Flange Plate")]
    public double BoltSpacingY {
      get { return mBoltSpacingY; }
      set { mBoltSpacingY = value; }
    }
    double mBoltSpacingY;
    #endregion
    #endregion
    #region IToFromStream Support
    /// <summary>IToFromStream support function writes builder to the stream including data from its parents.</summary>
    /// <param name="stream">The stream the builder is in.</param>
    public override void Write(BinaryWriter stream) {
      // Version tag written before and after the fields; Read checks both, so any change to field
      // order or count here must be made in Read too, with a new tag value.
      stream.Write(20200217);
      // Base builder data goes after the leading tag and before this class's fields, matching the
      // order in Read.
      base.Write(stream);
      stream.Write(Thickness);
      stream.Write(Length);
      stream.Write(Width);
      stream.Write(Fy);
      stream.Write(Fu);
      stream.Write(FullPenAtColumn);
      ColumnFilletWeld.Write(stream);
      stream.Write(WeldFullPlateWidth);
      // The raw field is written rather than ColumnWeldLength, so a partial length kept behind the
      // full-width flag round-trips unchanged.
      stream.Write(mColumnWeldLength);
      stream.Write(BoltsInRow);
      stream.Write(BoltOffset);
      stream.Write(BoltSpacingX);
      stream.Write(BoltSpacingY);
      Bolt.Write(stream);
      stream.Write(20200217);
    }

    /// <summary>IToFromStream support function reads builder from the stream including data from its parents.</summary>
    /// <param name="stream">The stream the builder is in.</param>
    public override void Read(BinaryReader stream) {
      // Must expect the same tag value that Write emits at both ends of the record.
      int version = ReadFile.CheckVersion(stream, "FlangePlateBuilder", 20200217);
      base.Read(stream);
      Thickness = stream.ReadDouble();
      Length = stream.ReadDouble();
      Width = stream.ReadDouble();
      Fy = stream.ReadDouble();
      Fu = stream.ReadDouble();
      FullPenAtColumn = stream.ReadBoolean();
      // Reads into the existing weld object, keeping its category mapping and UseTwo setting from
      // construction.
      ColumnFilletWeld.Read(stream);
      WeldFullPlateWidth = stream.ReadBoolean();
      mColumnWeldLength = stream.ReadDouble();
      BoltsInRow = stream.ReadInt32();
      BoltOffset = stream.ReadDouble();
      BoltSpacingX = stream.ReadDouble();
      BoltSpacingY = stream.ReadDouble();
      // A fresh BoltBuilder is made before reading, so the bolt from construction is replaced
      // rather than merged.
      Bolt = new BoltBuilder();
      Bolt.Read(stream);
      // Checks the trailing tag; a mismatch means the fields above were read out of step with
      // Write.
      ReadFile.DoubleCheckVersion(stream, version);
    }
    #endregion

    #region Visibility Methods
    /// <summary>The column weld length is read-only while the weld spans the full plate width.</summary>
    public override bool IsPropertyReadOnly(string propertyName) {
      // Read-only while the weld spans the full width, since any edit would be hidden behind the
      // Width returned by the getter.
      if (propertyName == nameof(ColumnWeldLength))
        return WeldFullPlateWidth;
      return base.IsPropertyReadOnly(propertyName);
    }

    /// <summary>Hide the fillet weld details of the flange plate to column weld when a full penetration weld is used.</summary>
    public override bool Visible(string propertyName, string categoryName) {
      // Fillet size and strength do not apply to a full penetration weld, so the whole fillet weld
      // group is hidden when FullPenAtColumn is set.
      if (categoryName == "Weld: Flange Plate to Support" && propertyName == nameof(ColumnFilletWeld))
        return !FullPenAtColumn;
      return base.Visible(propertyName, categoryName);
    }
    #endregion
    #region Private
    /// <summary>
    /// Flange plate welds are always two-sided: UseTwo is set in both constructors and hidden from
    /// the grid so it cannot be changed.
    /// </summary>
    class Weld : WeldBuilder {
      readonly string mCategory;
      public Weld(string category) {
        UseTwo = true;
        mCategory = category;
      }

      public Weld(FilletWeld weld, string category) : base(weld) {
        UseTwo = true;
        mCategory = category;
      }

      public override bool Visible(string propertyName, string categoryName) {
        if (propertyName == nameof(UseTwo))
          return false;
        return base.Visible(propertyName, categoryName);
      }

      /// <summary>Map this builder's values to a different category.</summary>
      public override string Category(string propertyName) => mCategory;
    }
    #endregion
  }
}
