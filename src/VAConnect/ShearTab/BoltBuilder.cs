/*
 * Holds one shear-tab bolt in editable form: its name, in-plane position, diameter, material group
 * and thread condition, exposed as properties for a property grid that hides Name, X and Y. A new
 * instance takes its material and thread defaults from ShearTabPreferences, while the second
 * constructor copies a DesignBolt. ToImmutable turns the current values back into a DesignBolt at
 * z = 0. EnumConverter gives the grid its name-to-enum maps for drop-downs. Write and Read store
 * the fields in one fixed order between two copies of a version marker, so the two methods must
 * always change together.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using System.ComponentModel;

using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;

namespace IXRARIX.VAConnect.ShearTab
{
  public class BoltBuilder : Builder
  {
    //----------------------------------------------------------------
    private string mName;
    //----------------------------------------------------------------
    private double mX;
    //----------------------------------------------------------------
    private double mY;
    //----------------------------------------------------------------
    private BoltDiameter mSize;
    //----------------------------------------------------------------
    private BoltMaterial mBoltType;
    //----------------------------------------------------------------
    private Threads mThreadCondition;
    //----------------------------------------------------------------
    [Browsable(false)]
    public string Name { get { return mName; } set { mName = value; } }
    //----------------------------------------------------------------
    [Browsable(false)]
    public double X { get { return mX; } set { mX = value; } }
    //----------------------------------------------------------------
    [Browsable(false)]
    public double Y { get { return mY; } set { mY = value; } }
    //----------------------------------------------------------------
    [Category("Typical Bolt: Shear Tab")]
    [Description("The diameter of each anchor bolt.")]
    [DisplayName("Diameter")]
    public BoltDiameter Size { get { return mSize; } set { mSize = value; } }
    //----------------------------------------------------------------
    [Category("Typical Bolt: Shear Tab")]
    [Format(ETUnitFormat.NICE_UNIT)]
    [Units(ETUnit.LENGTH_SMALL_UNIT)]
    [Description("Bolt hole diameter")]
    [DisplayName("Hole Diameter")]
    public double HoleDiameter { get { return Spec.CalcStandardHoleDiameter(Size, false); } }
    //----------------------------------------------------------------
    [DisplayName("Bolt Type")]
    [Description("Bolt material group")]
    [Category("Typical Bolt: Shear Tab")]
    public BoltMaterial BoltType { get { return mBoltType; } set { mBoltType = value; } }
    //----------------------------------------------------------------
    [Category("Typical Bolt: Shear Tab")]
    [Description("Are the bolt threads included or exluded from the shear plane?")]
    [DisplayName("Thread Condition")]
    public Threads ThreadCondition { get { return mThreadCondition; } set { mThreadCondition = value; } }
    //----------------------------------------------------------------
    private readonly Lazy<IReadOnlyDictionary<string, Enum>> mBoltSizeMap;
    /// <summary>
    /// The material and thread maps are static and shared by every instance; MakeLazyMap defers
    /// building them until a grid first asks for the matching property.
    /// </summary>
    private static readonly Lazy<IReadOnlyDictionary<string, Enum>> mBoltMaterialMap = UIObject.MakeLazyMap(BoltUtilities.BoltMaterials, b => BoltUtilities.Name(b));
    private static readonly Lazy<IReadOnlyDictionary<string, Enum>> mThreadTypeMap = UIObject.MakeLazyMap(BoltUtilities.ThreadTypes, b => BoltUtilities.Name(b));
    //----------------------------------------------------------------
    public BoltBuilder() : base(false)
    {
      // The size choices come from BoltUtilities.FilteredSizes with D2000 and are labelled with
      // BoltUtilities.Name; like the static maps, this map is only built on first use.
      mBoltSizeMap = UIObject.MakeLazyMap(BoltUtilities.FilteredSizes(BoltDiameter.D2000), b => BoltUtilities.Name(b));
      Name = "bolt";
      X = 0;
      Y = 0;
      Size = BoltDiameter.D0750;
      // Material and thread condition follow the current preferences, but the diameter is always
      // D0750 here, whatever the preferences hold.
      BoltType = ShearTabPreferences.BoltType.Current;
      ThreadCondition = ShearTabPreferences.ThreadType.Current;
    }
    //----------------------------------------------------------------
    public BoltBuilder(DesignBolt bolt) : base(bolt)
    {
      mBoltSizeMap = UIObject.MakeLazyMap(BoltUtilities.FilteredSizes(BoltDiameter.D2000), b => BoltUtilities.Name(b));
      Name = bolt.Name;
      // Only X and Y of the bolt's location are kept, so a Z value is dropped and comes back as 0
      // from ToImmutable.
      X = bolt.Location.X;
      Y = bolt.Location.Y;
      Size = bolt.Size;
      BoltType = bolt.BoltType;
      ThreadCondition = bolt.ThreadType;
    }
    //----------------------------------------------------------------
    public DesignBolt ToImmutable()
    {
      // Selected comes from the base Builder state, and the bolt is always placed at z = 0 in the
      // plate's plane.
      return new DesignBolt(Selected, Name, Size, BoltType, ThreadCondition, new ImmutablePoint3D(X, Y, 0));
   }
    //----------------------------------------------------------------
    public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
    {
      // The cases use nameof, so they stay matched to the property names if those are renamed; any
      // other property is passed to the base converter.
      switch (propertyName)
      {
        case nameof(ThreadCondition):
          return mThreadTypeMap.Value;
        case nameof(BoltType):
          return mBoltMaterialMap.Value;
        case nameof(Size):
          return mBoltSizeMap.Value;
        default:
          return base.EnumConverter(propertyName);
      }
    }
    //----------------------------------------------------------------
    public override void Write(BinaryWriter stream)
    {
      // The same marker is written before and after the payload, and Read checks both ends, so a
      // field added here must also be read at the same point in Read.
      stream.Write(20181226);
      base.Write(stream);
      stream.Write(Name);
      stream.Write(X);
      stream.Write(Y);
      // Each enum is stored as a 16-bit integer, and Read casts it back from Int16, so the width
      // and order must match on both sides.
      stream.Write((short)Size);
      stream.Write((short)BoltType);
      stream.Write((short)ThreadCondition);
      stream.Write(20181226);
    }
    //----------------------------------------------------------------
    public override void Read(BinaryReader stream)
    {
      // The value returned by CheckVersion is handed to DoubleCheckVersion after all fields are
      // read, to compare against the trailing marker.
      var x = stream.CheckVersion(nameof(BoltBuilder), 20181226);
      base.Read(stream);
      Name = stream.ReadString();
      X = stream.ReadDouble();
      Y = stream.ReadDouble();
      Size = (BoltDiameter)stream.ReadInt16();
      BoltType = (BoltMaterial)stream.ReadInt16();
      ThreadCondition = (Threads)stream.ReadInt16();
      stream.DoubleCheckVersion(x);
    }
  }
}
