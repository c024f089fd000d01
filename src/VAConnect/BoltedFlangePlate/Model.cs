using System;

using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.VAConnect.ShearTab;

namespace IXRARIX.VAConnect.BoltedFlangePlate {
  /// <summary>Immutable representation of a bolted flange plate connection.</summary>
  public class Model : IModel {
    #region Properties
    /// <summary>The beam</summary>
    public Beam Beam { get; }

    /// <summary>The support</summary>
    public ShearTab.Support Support { get; }

    /// <summary>The tab weld</summary>
    public FilletWeld TabWeld { get; }

    /// <summary>The shear tab</summary>
    public ShearTab.ShearTab Tab { get; }

    /// <summary>The FlangePlate.</summary>
    public FlangePlate FlangePlate { get; }
    #endregion

    #region ClickSelection
    /// <summary> Create a new Model like this one but with a new beam value.</summary>
    public Model With(Beam beam) => new Model(beam, Support, TabWeld, Tab, FlangePlate);

    /// <summary> Create a new Model like this one but with a new support value.</summary>
    public Model With(ShearTab.Support support) => new Model(Beam, support, TabWeld, Tab, FlangePlate);

    /// <summary> Create a new Model like this one but with a new tab weld value.</summary>
    public Model With(FilletWeld tabWeld) => new Model(Beam, Support, tabWeld, Tab, FlangePlate);

    /// <summary> Create a new Model like this one but with a new shear tab value.</summary>
    public Model With(ShearTab.ShearTab tab) => new Model(Beam, Support, TabWeld, tab, FlangePlate);

    /// <summary>Create a new flange plate model with the new value.</summary>
    public Model WithFlangePlate(FlangePlate flangePlate) => new Model(Beam, Support, TabWeld, Tab, flangePlate);
    #endregion

    /// <summary>Create a new model with defined values.</summary>
    /// <param name="beam">beam value.</param>
    /// <param name="support">support value.</param>
    /// <param name="tabWeld">tab weld value.</param>
    /// <param name="tab">shear tab value.</param>
    /// <param name="fp">The flange plate</param>
    public Model(Beam beam, ShearTab.Support support, FilletWeld tabWeld, ShearTab.ShearTab tab, FlangePlate fp) {
      Debugging.AssertObject(beam, "beam sent to Model");
      Debugging.AssertObject(support, "support sent to Model");
      Debugging.AssertObject(tabWeld, "tabWeld, sent to Model");
      Debugging.AssertObject(tab, "tab sent to Model");
      Debugging.AssertObject(fp, "flange plate sent to Model");
      Beam = beam;
      Support = support;
      TabWeld = tabWeld;
      Tab = tab;
      FlangePlate = fp;
    }

    /// <summary>Create a new model with all the standard default values.</summary>
    public static Model Preferred() => new ModelBuilder().ToImmutable();

    /// <summary>Convert this immutable Model to a mutable builder version.</summary>
    public ModelBuilder ToBuilder() => new ModelBuilder(this);

    /// <summary> Checks to see if the model is valid.</summary>
    /// <remarks>It checks things like positive thicknesses, make sure that bolts are not laid out on top of each other,
    /// or that plates are too small.</remarks>
    /// <returns>Descriptive text if invalid, otherwise null if ok.</returns>
    public string IsValid() => ToShearTab().IsValid() ?? FlangePlate.IsValid() ?? restrictBoltsInFlange() ?? flangePlateWiderThanWeb() ?? bearingPositionedOnFlange();

    /// <summary>
    /// The name does not match the check: this compares beam offset to plate length, and equal
    /// values pass.
    /// </summary>
    string restrictBoltsInFlange() {
      if (Beam.Offset > FlangePlate.LengthX)
        return "Flange plates must be longer than the beam offset.";
      return null;
    }

    string flangePlateWiderThanWeb() {
      // Fails when the beam offset reaches past the near edge of the first bolt hole, e.g. offset
      // 0.5, first bolt 2.0 and diameter 0.75 give an edge at 1.625, which passes.
      if (Beam.Offset > (FlangePlate.BoltOffset - (0.5 * FlangePlate.Bolts.Typical.Diameter)))
        return "The bolts must be contained by the beam's flange.";
      return null;
    }

    string bearingPositionedOnFlange() {
      // Gage plus one diameter covers the outer hole edges of the two bolt lines; e.g. flange 7.5
      // with gage 5.5 and diameter 0.75 needs 6.25 and passes.
      if (Beam.FlangeWidth < (FlangePlate.Bolts.SpacingY + FlangePlate.Bolts.Typical.Diameter))
        return "The bolts must be contained by the beam's flange.";
      return null;
    }

    /// <summary>True if any part of this model is selected.</summary>
    public bool HaveSelection => Beam.Selected || Support.Selected || TabWeld.Selected || Tab.Selected || FlangePlate.Selected;

    /// <summary>Clear selection on all items in the collection.</summary>
    public IModel UnselectAll() {
      // Unselects through a mutable copy and returns a new model; this instance is left unchanged.
      ModelBuilder mb = ToBuilder();
      mb.UnselectAll();
      return mb.ToImmutable();
    }

    /// <summary>
    /// Reuses the shear tab model's validation for beam, support, tab weld and tab by wrapping the
    /// beam as a coped beam; the flange plate is not part of that model.
    /// </summary>
    public ShearTab.Model ToShearTab() {
      return new ShearTab.Model(new CopedBeamBuilder(Beam).ToImmutable(), Support, TabWeld, Tab);
    }
  }
}
