/*
 * Holds the editable state of one bolt (name, position, diameter, material group and thread
 * condition) and turns it into an immutable DesignBolt, either from defaults or copied from an
 * existing bolt. EnumConverter supplies name-to-enum lookups for the three enum properties. Write
 * and Read store the same fields in a binary stream in one fixed order, with a version marker
 * before and after them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;

using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;

namespace IXRARIX.VAConnect.DoubleAngleBoltedWelded
{
  #region declaration

  public class BoltBuilder : Builder
  {
    #region fields

    private string name;
    private double x;
    private double y;
    private BoltDiameter size;
    private BoltMaterial boltMaterial;
    private Threads threads;

    /// <summary>
    /// Built on the first access to Value, then shared by every instance because the field is
    /// static.
    /// </summary>
    private static readonly Lazy<IReadOnlyDictionary<string, Enum>> mBoltMaterialMap =
      MakeLazyMap(BoltUtilities.BoltMaterials, b => BoltUtilities.Name(b));

    /// <summary>
    /// Unlike the other two maps, this one is per instance, so each builder builds its own size
    /// list on first use. It offers only what BoltUtilities.FilteredSizes returns for
    /// BoltDiameter.D2000.
    /// </summary>
    private readonly Lazy<IReadOnlyDictionary<string, Enum>> mBoltSizeMap =
      MakeLazyMap(BoltUtilities.FilteredSizes(BoltDiameter.D2000),
        b => BoltUtilities.Name(b));

    private static readonly Lazy<IReadOnlyDictionary<string, Enum>> mThreadTypeMap =
      MakeLazyMap(BoltUtilities.ThreadTypes, b => BoltUtilities.Name(b));

    #endregion

    #region constructors

    public BoltBuilder()
      : base(false)
    {
      Name = "bolt";
      X = 0;
      Y = 0;
      Size = BoltDiameter.D0750;
      // Material group and thread condition start from the current preference values, so a new
      // bolt follows whatever preferences are set when it is created.
      BoltType = DABWPreferences.BoltType.Current;
      ThreadCondition = DABWPreferences.ThreadType.Current;
    }

    public BoltBuilder(DesignBolt bolt)
      : base(bolt)
    {
      Name = bolt.Name;
      X = bolt.Location.X;
      Y = bolt.Location.Y;
      Size = bolt.Size;
      BoltType = bolt.BoltType;
      ThreadCondition = bolt.ThreadType;
    }
    #endregion

    #region methods

    public DesignBolt ToImmutable()
    {
      // The bolt lies in a plane at (X, Y), so Z is always 0. Selected comes from the base class.
      return new DesignBolt(Selected, Name, Size, BoltType, ThreadCondition, new ImmutablePoint3D(X, Y, 0));
    }
    #endregion

    #region properties

    [Browsable(false)]
    public string Name
    {
      get
      {
        return this.name;
      }
      set
      {
        this.name = value;
      }
    }
    [Browsable(false)]
    public double X
    {
      get
      {
        return this.x;
      }
      set
      {
        this.x = value;
      }
    }
    [Browsable(false)]
    public double Y
    {
      get
      {
        return this.y;
      }
      set
      {
        this.y = value;
      }
    }
    [DisplayName("Diameter")]
    [Category("Typical Bolt")]
    [Description("The diameter of each anchor bolt.")]
    public BoltDiameter Size
    {
      get
      {
        return this.size;
      }
      set
      {
        this.size = value;
      }
    }
    [DisplayName("Hole Diameter")]
    [Description("Bolt hole diameter")]
    [Units(ETUnit.LENGTH_SMALL_UNIT)]
    [Format(ETUnitFormat.NICE_UNIT, -1)]
    [Category("Typical Bolt")]
    public double HoleDiameter
    {
      get
      {
        // Computed from Size on every read and never stored, so it follows the diameter and is not
        // part of Write.
        return Spec.CalcStandardHoleDiameter(this.Size, false);
      }
    }
    [DisplayName("Bolt Type")]
    [Category("Typical Bolt")]
    [Description("Bolt material group")]
    public BoltMaterial BoltType
    {
      get
      {
        return this.boltMaterial;
      }
      set
      {
        this.boltMaterial = value;
      }
    }
    [Description("Are the bolt threads included or exluded from the shear plane?")]
    [DisplayName("Thread Condition")]
    [Category("Typical Bolt")]
    public Threads ThreadCondition
    {
      get
      {
        return this.threads;
      }
      set
      {
        this.threads = value;
      }
    }

    /// <summary>
    /// Returns the display-name-to-value map for ThreadCondition, BoltType and Size. Any other
    /// property name falls through to the base class.
    /// </summary>
    public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
    {
      switch (propertyName)
      {
        case "ThreadCondition":
          return mThreadTypeMap.Value;
        case "BoltType":
          return mBoltMaterialMap.Value;
        case "Size":
          return mBoltSizeMap.Value;
        default:
          return base.EnumConverter(propertyName);
      }
    }

    public override void Write(BinaryWriter stream)
    {
      // The same marker goes before and after the fields so Read can compare it at both ends. The
      // fields must stay in exactly the order Read consumes them.
      stream.Write(20181226);
      base.Write(stream);
      stream.Write(this.Name);
      stream.Write(this.X);
      stream.Write(this.Y);
      // Each enum is written as a 16-bit value, which matches the ReadInt16 casts in Read.
      stream.Write((short)this.Size);
      stream.Write((short)this.BoltType);
      stream.Write((short)this.ThreadCondition);
      stream.Write(20181226);
    }

    public override void Read(BinaryReader stream)
    {
      // CheckVersion is given the expected marker 20181226, and its result is passed to
      // DoubleCheckVersion after the last field. Reads must mirror Write's order, base data
      // included.
      int num = ReadFile.CheckVersion(stream, "BoltBuilder", 20181226);
      base.Read(stream);
      this.Name = stream.ReadString();
      this.X = stream.ReadDouble();
      this.Y = stream.ReadDouble();
      this.Size = (BoltDiameter)stream.ReadInt16();
      this.BoltType = (BoltMaterial)stream.ReadInt16();
      this.ThreadCondition = (Threads)stream.ReadInt16();
      ReadFile.DoubleCheckVersion(stream, num);
    }
    #endregion
  }
  #endregion
}
