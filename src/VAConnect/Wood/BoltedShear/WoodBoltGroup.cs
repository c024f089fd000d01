/*
 * Lays out a rectangular grid of identical wood bolts centred on the origin and keeps it
 * immutable, with a mutable builder for editing and persistence. The group constructor copies one
 * typical bolt to every grid position, so the bolts differ only in name and location. The builder
 * holds the counts and spacings plus a typical-bolt builder. It hides a spacing when its count is
 * one and converts back to a group with ToImmutable.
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

namespace IXRARIX.VAConnect.Wood.BoltedShear {
  public class WoodBoltGroup : ModelObject {
    private readonly string mName;
    private readonly IReadOnlyList<WoodBolt> mBolts;

    private readonly int mRowCount;
    private readonly double mRowSpacing;
    private readonly int mColCount;
    private readonly double mColSpacing;

    public WoodBoltGroup(bool selected, string name, WoodBolt b, int rowCount, double rowSpacing, int colCount, double columnSpacing) : base(selected) {
      // These are debug assertions; IsValid repeats the positivity checks for the counts and
      // spacings as a validation message.
      Debugging.AssertObject(b, "wood bolt cannot be null");
      Debugging.AssertCondition(rowCount > 0, "must have at least one row.");
      Debugging.AssertCondition(colCount > 0, "must have at least one column.");
      Debugging.AssertCondition(rowSpacing > 0.0, "row spacing must be positive.");
      Debugging.AssertCondition(columnSpacing > 0.0, "column spacing must be positive.");

      mName = name;
      mRowCount = rowCount;
      mRowSpacing = rowSpacing;
      mColCount = colCount;
      mColSpacing = columnSpacing;
      mBolts = Build(b);
    }

    public WoodBoltGroupBuilder ToBuilder() {
      return new WoodBoltGroupBuilder(this);
    }

    public string Name => mName;
    public IReadOnlyList<WoodBolt> Bolts => mBolts;
    public int RowCount => mRowCount;
    public double RowSpacing => mRowSpacing;
    public int ColumnCount => mColCount;
    public double ColumnSpacing => mColSpacing;
    /// <summary>
    /// Bolts[0] is the bolt at the largest x and y, but it carries the same properties as every
    /// other bolt, so it stands for all of them.
    /// </summary>
    public WoodBolt Typical => Bolts[0];
    public int BoltCount => Bolts.Count;
    /// <summary>
    /// The grid is laid out symmetrically about the origin, so the centroid is the origin.
    /// </summary>
    public IPoint3D Centroid => Point3D.Origin;
    /// <summary>
    /// Takes the bolt with the smallest X, breaking ties by the smallest Y; the fallback to
    /// Centroid applies only to an empty list.
    /// </summary>
    public IPoint3D MinPoint => Bolts.OrderBy(b => b.X).ThenBy(b => b.Y).FirstOrDefault() ?? Centroid;
    public IPoint3D MaxPoint => Bolts.OrderByDescending(b => b.X).ThenByDescending(b => b.Y).FirstOrDefault() ?? Centroid;

    public override string IsValid() {
      return CheckPositive((RowCount, "RowCount"),
                           (RowSpacing, "RowSpacing"),
                           (ColumnCount, "ColumnCount"),
                           (ColumnSpacing, "ColumnSpacing")) ??
             Typical.IsValid();
    }

    /// <summary>
    /// Fills the list row by row, starting at the top row and its highest-x column. For example, 3
    /// columns at 3.0 give x = 3, 0, -3, and 2 rows at 3.0 give y = 1.5, -1.5.
    /// </summary>
    private List<WoodBolt> Build(WoodBolt b) {
      List<WoodBolt> lst = new List<WoodBolt>();

      for (int i = 0; i < RowCount; i++) {
        for (int j = 0; j < ColumnCount; j++) {
          lst.Add(Build(0.5 * (ColumnCount - 1) * ColumnSpacing - j * ColumnSpacing, 0.5 * (RowCount - 1) * RowSpacing - i * RowSpacing, ref b));
        }
      }

      return lst;
    }

    private WoodBolt Build(double x, double y, ref WoodBolt b) {
      // The name casts each coordinate to int, which truncates toward zero, so x = 3 and y = 1.5
      // give B31, and x = 0 and y = -1.5 give B0-1.
      return new WoodBolt(b.Selected, $"B{(int) x}{(int) y}", b.IsDoubleShear, b.Size, b.UseRootDiameter, b.Fyb, new Point3D(x, y, 0.0));
    }
  }

  public class WoodBoltGroupBuilder : Builder {
    /// <summary>
    /// The defaults describe a single bolt, so Visible hides both spacings at first.
    /// </summary>
    public WoodBoltGroupBuilder() : base(false) {
      Name = "Bolt Group";
      Typical = new WoodBoltBuilder();
      RowCount = 1;
      RowSpacing = 3.0;
      ColumnCount = 1;
      ColumnSpacing = 3.0;
    }

    public WoodBoltGroupBuilder(WoodBoltGroup g) : base(g) {
      Name = g.Name;
      Typical = new WoodBoltBuilder(g.Typical);
      RowCount = g.RowCount;
      RowSpacing = g.RowSpacing;
      ColumnCount = g.ColumnCount;
      ColumnSpacing = g.ColumnSpacing;
    }

    public WoodBoltGroup ToImmutable() {
      return new WoodBoltGroup(Selected, Name, Typical?.ToImmutable(), RowCount, RowSpacing, ColumnCount, ColumnSpacing);
    }

    [Browsable(false)]
    public string Name { get; set; }

    public WoodBoltBuilder Typical { get; set; }
    [DisplayName("Row Count")]
    [Description("The number of bolt rows")]
    [IntValueRange(6, 1)] 
    public int RowCount { get; set; }

    [DisplayName("Row Spacing")]
    [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
    [Description("The spacing between bolt rows.")]
    public double RowSpacing { get; set; }

    [Description("The number of bolt columns.")]
    [IntValueRange(6, 1)] 
    [DisplayName("Column Count")]
    public int ColumnCount { get; set; }

    [Description("The spacing between bolt columns.")]
    [DisplayName("Column Spacing")]
    [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]    
    public double ColumnSpacing { get; set; }

    public override string Category(string propertyName) {
      return "Bolt Group";
    }

    public override bool Visible(string propertyName, string categoryName) {
      // A spacing has no effect with one row or column, because the (count - 1) offset and the
      // only index, zero, both cancel it.
      if (propertyName == nameof(RowSpacing)) {
        return RowCount > 1;
      }

      if (propertyName == nameof(ColumnSpacing)) {
        return ColumnCount > 1;
      }

      return base.Visible(propertyName, categoryName);
    }

    /// <summary>
    /// Read must consume the fields in this same order between the two version markers.
    /// </summary>
    public override void Write(BinaryWriter stream) {
      stream.Write(20200220);
      base.Write(stream);
      stream.Write(Name);
      ReadFile.WriteNull(Typical, stream);
      stream.Write(RowCount);
      stream.Write(RowSpacing);
      stream.Write(ColumnCount);
      stream.Write(ColumnSpacing);
      stream.Write(20200220);
    }

    public override void Read(BinaryReader stream) {
      int version = ReadFile.CheckVersion(stream, nameof(WoodBoltBuilder), 20200220);
      base.Read(stream);
      Name = stream.ReadString();
      Typical = ReadFile.ReadNull<WoodBoltBuilder>(stream);
      RowCount = stream.ReadInt32();
      RowSpacing = stream.ReadDouble();
      ColumnCount = stream.ReadInt32();
      ColumnSpacing = stream.ReadDouble();
      ReadFile.DoubleCheckVersion(stream, version);
    }
  }
}
