using System;
using System.IO;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.VAConnect.ShearTab;

namespace IXRARIX.VAConnect.BoltedFlangePlate {
  /// <summary>Mutable Model.</summary>
  /// <seealso cref="Model"/>
  public class ModelBuilder {
    #region Fields
    BeamBuilder mBeam;
    ShearTab.SupportBuilder mSupport;
    WeldBuilder mTabWeld;
    ShearTab.ShearTabBuilder mTab;
    FlangePlateBuilder mFlangePlate;

    /// <summary>Create a default ModelBuilder.</summary>
    public ModelBuilder() {
      // Fixed default beam and support sizes; the tab weld reads shear tab preferences and the
      // flange plate uses its own defaults.
      mBeam = new BeamBuilder {
        Depth = 18,
        TDimension = 15.5,
        FlangeThickness = 0.57,
        FlangeWidth = 7.5,
        WebThickness = 0.355,
        Fy = 50,
        Fu = 65,
        Offset = 0.5 /* half inch */
      };
      mSupport = new ShearTab.SupportBuilder {
        Thickness = 0.78,
        Fy = 50,
        Fu = 65,
      };
      mTabWeld = new WeldBuilder {
        Fexx = ShearTabPreferences.WeldFexx.DoubleValue,
        Size = ShearTabPreferences.WeldSize.DoubleValue,
        UseTwo = ShearTabPreferences.DoubleSidedWeld.BoolValue
      };
      mTab = new ShearTab.ShearTabBuilder();
      mFlangePlate = new FlangePlateBuilder();
    }

    /// <summary>Create a ModelBuilder that is a mutable copy of another model.</summary>
    /// <param name="model">Original immutable model.</param>
    public ModelBuilder(Model model) {
      mBeam = model.Beam.ToBuilder();
      mSupport = model.Support.ToBuilder();
      mTabWeld = model.TabWeld.ToBuilder();
      mTab = model.Tab.ToBuilder();
      mFlangePlate = model.FlangePlate.ToBuilder();
    }
    #endregion
    #region Properties
    /// <summary>The beam</summary>
    public BeamBuilder Beam { get => mBeam; set => mBeam = value; }

    /// <summary>The support</summary>
    public ShearTab.SupportBuilder Support { get => mSupport; set => mSupport = value; }

    /// <summary>The tab weld</summary>
    public WeldBuilder TabWeld { get => mTabWeld; set => mTabWeld = value; }

    /// <summary>The shear tab</summary>
    public ShearTab.ShearTabBuilder Tab { get => mTab; set => mTab = value; }

    /// <summary>The FlangePlate</summary>
    public FlangePlateBuilder FlangePlate { get => mFlangePlate; set => mFlangePlate = value; }
    #endregion
    #region Immutability Methods
    /// <summary>Convert to an immutable version.</summary>
    public Model ToImmutable() => new Model(Beam.ToImmutable(), Support.ToImmutable(), TabWeld.ToImmutable(), Tab.ToImmutable(), FlangePlate.ToImmutable());

    /// <summary>Clear selection on all items in the collection.</summary>
    public void UnselectAll() => BuilderUtilities.UnselectAll(Beam, Support, TabWeld, Tab, FlangePlate);
    #endregion

    #region IToFromStream Interface
    /// <summary> Write this object to a binary stream.</summary>
    /// <param name="stream">The stream to write to.</param>
    public void Write(BinaryWriter stream) {
      // Version tag at both ends; Read must see the same value and the same five components in
      // this order.
      stream.Write(20190121);
      // WriteNull lets any component be absent; Read restores such a component as null, which the
      // Model constructor asserts against.
      ReadFile.WriteNull(Beam, stream);
      ReadFile.WriteNull(Support, stream);
      ReadFile.WriteNull(TabWeld, stream);
      ReadFile.WriteNull(Tab, stream);
      ReadFile.WriteNull(FlangePlate, stream);
      stream.Write(20190121);
    }

    /// <summary> Read this object from a binary stream.</summary>
    /// <param name="stream">The stream to read from.</param>
    public void Read(BinaryReader stream) {
      var version = ReadFile.CheckVersion(stream, "ModelBuilder", 20190121);
      // Each component is rebuilt from the stream, replacing the builders this instance had
      // before.
      Beam = ReadFile.ReadNull<BeamBuilder>(stream);
      Support = ReadFile.ReadNull<ShearTab.SupportBuilder>(stream);
      TabWeld = ReadFile.ReadNull<WeldBuilder>(stream);
      Tab = ReadFile.ReadNull<ShearTab.ShearTabBuilder>(stream);
      FlangePlate = ReadFile.ReadNull<FlangePlateBuilder>(stream);
      ReadFile.DoubleCheckVersion(stream, version);
    }
    #endregion
  }
}
