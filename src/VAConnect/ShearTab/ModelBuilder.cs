/*
 * Models a shear-tab connection in two forms. ModelBuilder is the mutable form and gathers
 * builders for the beam, support, weld and tab. Model, Support and ShearTab are the read-only
 * forms. ToBuilder and ToImmutable convert between the two, and Model.UnselectAll changes the
 * selection by going through a builder and back. Model.IsValid first runs each part's own check,
 * then the checks that span several parts, and returns the first message it finds, or null when
 * everything passes. ShearTab works out the plate's size from its edge distances and bolt pattern
 * and owns the BoltGroup placed on it.
 */
using System.IO;
using System.Linq;

using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Geometry;

namespace IXRARIX.VAConnect.ShearTab
{
  using static ModelObject;

  //------------------------------------------------------------------
  public class ModelBuilder
  {
    //----------------------------------------------------------------
    private CopedBeamBuilder mBeam;
    //----------------------------------------------------------------
    private SupportBuilder mSupport;
    //----------------------------------------------------------------
    private WeldBuilder mWeld;
    //----------------------------------------------------------------
    public CopedBeamBuilder Beam { get { return mBeam; } set { mBeam = value; } }
    //----------------------------------------------------------------
    public SupportBuilder Support { get { return mSupport; } set { mSupport = value; } }
    //----------------------------------------------------------------
    public WeldBuilder Weld { get { return mWeld; } set { mWeld = value; } }
    //----------------------------------------------------------------
    public ShearTabBuilder Tab { get { return mTab; } set { mTab = value; } }
    //----------------------------------------------------------------
    private ShearTabBuilder mTab;
    //----------------------------------------------------------------
    public ModelBuilder()
    {
      // A new model starts from default part builders, with the weld strength, size and
      // double-sided flag taken from ShearTabPreferences.
      Beam = new CopedBeamBuilder();
      mSupport = new SupportBuilder();
      Weld = new WeldBuilder(ShearTabPreferences.WeldFexx.DoubleValue, ShearTabPreferences.WeldSize.DoubleValue, ShearTabPreferences.DoubleSidedWeld.BoolValue);
      Tab = new ShearTabBuilder();
    }
    //----------------------------------------------------------------
    public ModelBuilder(Model model)
    {
      // The beam builder is built from the beam through its constructor, while the other three
      // parts make their own builders through ToBuilder.
      Beam = new CopedBeamBuilder(model.Beam);
      Support = model.Support.ToBuilder();
      Weld = model.Weld.ToBuilder();
      Tab = model.Tab.ToBuilder();
    }
    //----------------------------------------------------------------
    public Model ToImmutable()
    {
      // A null part builder gives a null part here; the Model constructor then runs
      // Debugging.AssertObject on it.
      return new Model(Beam?.ToImmutable(),
        Support?.ToImmutable(),
        Weld?.ToImmutable(),
        Tab?.ToImmutable()
       );
    }
    //----------------------------------------------------------------
    public void UnselectAll()
    {
      BuilderUtilities.UnselectAll(Beam, Support, Weld, Tab);
    }
    //----------------------------------------------------------------
    public void Write(BinaryWriter stream)
    {
      // Each part goes through WriteNull between two copies of a version marker; the order Beam,
      // Support, Weld, Tab must match the ReadNull calls in Read.
      stream.Write(20181226);
      Beam.WriteNull(stream);
      Support.WriteNull(stream);
      Weld.WriteNull(stream);
      Tab.WriteNull(stream);
      stream.Write(20181226);
    }
    //----------------------------------------------------------------
    public void Read(BinaryReader stream)
    {
      var x = stream.CheckVersion(nameof(ModelBuilder), 20181226);
      // ReadNull is called with each part's type in the same order Write used; swapping two lines
      // would read one part's bytes as another type.
      Beam = stream.ReadNull<CopedBeamBuilder>();
      Support = stream.ReadNull<SupportBuilder>();
      Weld = stream.ReadNull<WeldBuilder>();
      Tab = stream.ReadNull<ShearTabBuilder>();
      stream.DoubleCheckVersion(x);
    }
  }

  //------------------------------------------------------------------
  public class Support : ModelObject
  {
    //----------------------------------------------------------------
    private readonly double mThickness;
    //----------------------------------------------------------------
    private readonly double mFy;
    //----------------------------------------------------------------
    private readonly double mFu;
    //----------------------------------------------------------------
    public Support(bool selected, double t, double fy, double fu) : base(selected)
    {
      // The constructor stores the values as given without checking them; positivity is checked
      // only in IsValid.
      mThickness = t;
      mFy = fy;
      mFu = fu;
    }
    //----------------------------------------------------------------
    public SupportBuilder ToBuilder()
    {
      return new SupportBuilder(this);
    }
    //----------------------------------------------------------------
    public double Thickness { get { return mThickness; } }
    //----------------------------------------------------------------
    public double Fy { get { return mFy; } }
    //----------------------------------------------------------------
    public double Fu { get { return mFu; } }
    //----------------------------------------------------------------
    public override string IsValid()
    {
      // Each tuple pairs a value with the name used in the message; a null result means every
      // value passed, which the ?? chain in Model.IsValid depends on.
      return CheckPositive((Thickness, nameof(Thickness)),
                          (Fy, nameof(Fy)),
                          (Fu, nameof(Fu)));
    }
  }

  //------------------------------------------------------------------
  public class Model : IModel
  {
    //----------------------------------------------------------------
    private readonly CopedBeam mBeam;
    //----------------------------------------------------------------
    private readonly Support mSupport;
    //----------------------------------------------------------------
    private readonly FilletWeld mWeld;
    //----------------------------------------------------------------
    private readonly ShearTab mTab;
    //----------------------------------------------------------------
    public CopedBeam Beam { get { return mBeam; } }
    //----------------------------------------------------------------
    public Support Support { get { return mSupport; } }
    //----------------------------------------------------------------
    public FilletWeld Weld { get { return mWeld; } }
    //----------------------------------------------------------------
    public ShearTab Tab { get { return mTab; } }
    //----------------------------------------------------------------
    public Model With(CopedBeam beam) { return new Model(beam, Support, Weld, Tab); }
    //----------------------------------------------------------------
    public Model With(Support support) { return new Model(Beam, support, Weld, Tab); }
    //----------------------------------------------------------------
    public Model With(FilletWeld weld) { return new Model(Beam, Support, weld, Tab); }
    //----------------------------------------------------------------
    public Model With(ShearTab tab) { return new Model(Beam, Support, Weld, tab); }
    //----------------------------------------------------------------
    public Model(CopedBeam beam, Support support, FilletWeld weld, ShearTab tab)
    {
      // Each of the four parts is passed to Debugging.AssertObject, with a label naming the
      // argument and Model.
      Debugging.AssertObject(beam, nameof(beam) + " sent to " + nameof(Model));
      Debugging.AssertObject(support, nameof(support) + " sent to " + nameof(Model));
      Debugging.AssertObject(weld, nameof(weld) + " sent to " + nameof(Model));
      Debugging.AssertObject(tab, nameof(tab) + " sent to " + nameof(Model));
      mBeam = beam;
      mSupport = support;
      mWeld = weld;
      mTab = tab;
    }
    //----------------------------------------------------------------
    public static Model Preferred()
    {
      // The preferred model is whatever the default ModelBuilder produces from the current
      // preferences, fixed into a read-only Model.
      return new ModelBuilder().ToImmutable();
    }
    //----------------------------------------------------------------
    public ModelBuilder ToBuilder()
    {
      return new ModelBuilder(this);
    }
    //----------------------------------------------------------------
    public string IsValid()
    {
      // The ?? chain stops at the first non-null message. Each part's own checks run before the
      // checks that span parts, and those read tab, bolt and beam values together.
      return (Beam.IsValid() ??
              Support.IsValid() ??
              Weld.IsValid() ??
              Tab.IsValid() ??
              CheckWidth() ??
              CheckOffset() ??
              CheckMinBoltY() ??
              CheckMaxBoltY());
    }
    //----------------------------------------------------------------
    public bool HaveSelection => Beam.Selected || Support.Selected || Weld.Selected || Tab.Selected;
    //----------------------------------------------------------------
    public IModel UnselectAll()
    {
      // Model is read-only, so clearing the selection means copying it to a builder, clearing
      // that, and building a new Model.
      var b = ToBuilder();
      b.UnselectAll();
      return b.ToImmutable();
    }
    //----------------------------------------------------------------
    private string CheckWidth()
    {
      // The tab's height (LengthY) may equal the beam's T dimension but not exceed it.
      return (Tab.LengthY <= Beam.TDimension) ? null : "Shear tab must fit within the beam's T dimension.";
    }
    //----------------------------------------------------------------
    private string CheckOffset()
    {
      // Bolt centre distance A, less the bolt radius, must be greater than Beam.Offset. For
      // example, A = 1.5 with a 0.75 bolt gives 1.125; an Offset of 1.0 passes, while an Offset of
      // 1.125 gives 0 and fails.
      return (Tab.A - Tab.Bolts.Typical.Diameter / 2 - Beam.Offset <= 0) ? "Bolts must be within the beam web." : null;
    }
    //----------------------------------------------------------------
    private string CheckMinBoltY()
    {
      // Bolt Y values are measured from the tab's bottom edge, and the limit places the tab's
      // mid-height at the beam's mid-depth. For example, LengthY = 9, Depth = 18 and Dcb = 2 give
      // a limit of -2.5, and a lowest bolt at 1.5 with radius 0.375 reaches down to 1.125, so it
      // passes. At least one bolt is needed, because Min throws on an empty sequence.
      return (Tab.Bolts.Bolts.Select(b => b.Location.Y).Min() - Tab.Bolts.Typical.Diameter / 2 
        <= Tab.LengthY / 2 - Beam.Depth / 2 + Beam.Dcb) ?
        "Bolts must be within the beam web." : null;
    }
    //----------------------------------------------------------------
    private string CheckMaxBoltY()
    {
      // This mirrors the bottom check at the top edge. With LengthY = 9, Depth = 18 and Dct = 2,
      // the highest bolt edge must stay below 4.5 + 9 - 2 = 11.5.
      return (Tab.Bolts.Bolts.Select(b => b.Location.Y).Max() + Tab.Bolts.Typical.Diameter / 2 
        >= Tab.LengthY / 2 + Beam.Depth / 2 - Beam.Dct) ? 
        "Bolts must be within the beam web." : null;
    }
  }

  //------------------------------------------------------------------
  public class ShearTab : SteelPlate
  {
    //----------------------------------------------------------------
    private readonly double mA;
    //----------------------------------------------------------------
    private readonly double mEv;
    //----------------------------------------------------------------
    private readonly double mEh;
    //----------------------------------------------------------------
    private readonly BoltGroup mBolts;
    //----------------------------------------------------------------
    /// <summary>
    /// The plate runs from the support face (x = 0) and from its bottom edge (y = 0); the first
    /// bolt sits at (a, ev), with rows along Y and columns along X.
    /// </summary>
    public ShearTab(bool selected, string name, double thickness, double fy, double fu, double a, double ev, double eh,
      int countY, double spacingY, int countX, double spacingX, DesignBolt bolt)
      : base(selected, name, CalcWidth(a, eh, countX, spacingX), CalcHeight(ev, countY, spacingY), thickness, fy, fu,
          CalcWidth(a, eh, countX, spacingX) / 2, CalcHeight(ev, countY, spacingY) / 2)
    {
      // The base plate gets a width of a + eh + (countX - 1) * spacingX and a height of 2 * ev +
      // (countY - 1) * spacingY, centred at half of each. For example, a = eh = 1.5 with two
      // columns 3 apart gives a width of 6, and ev = 1.5 with three rows 3 apart gives a height of
      // 9.
      mA = a;
      mEv = ev;
      mEh = eh;
      // The bolt group starts its first bolt at (a, ev), matching the plate origin at the support
      // face and the bottom edge.
      mBolts = new BoltGroup(selected, countX, countY, spacingX, spacingY, bolt, a, ev);
    }
    //----------------------------------------------------------------
    public ShearTabBuilder ToBuilder() { return new ShearTabBuilder(this); }
    //----------------------------------------------------------------
    public double A { get { return mA; } }
    //----------------------------------------------------------------
    public double Ev { get { return mEv; } }
    //----------------------------------------------------------------
    public double Eh { get { return mEh; } }
    //----------------------------------------------------------------
    public BoltGroup Bolts { get { return mBolts; } }
    //----------------------------------------------------------------
    public override string IsValid()
    {
      // The plate's own checks run first, then positive A, Ev and Eh, then the bolt group, and
      // only then the edge distances, which need the typical bolt diameter.
      return (base.IsValid() ??
        CheckPositive(( A, "Support to First Bolt Column"), (Ev, nameof(Ev)), ( Eh, nameof(Eh))) ??
        Bolts.IsValid() ??
        CheckDistances());
    }
    //----------------------------------------------------------------
    public static double CalcBoltGroupWidth(int countX, double spacingX) { return (countX - 1) * spacingX; }
    //----------------------------------------------------------------
    public static double CalcHeight(double ev, int count, double spacing) { return (2 * ev) + ((count - 1) * spacing); }
    //----------------------------------------------------------------
    public static double CalcWidth(double a, double eh, int countX, double spacingX) { return a + eh + CalcBoltGroupWidth(countX, spacingX); }
    //----------------------------------------------------------------
    private string CheckDistances()
    {
      // Each edge distance must be strictly larger than the bolt radius. With a 0.75 bolt the
      // radius is 0.375, so A = 0.375 fails and A = 0.4 passes.
      double radius = Bolts.Typical.Diameter / 2;
      if (A <= radius)
        return "Distance from support to first bolt column must be larger than the bolt radius.";
      if (Ev <= radius)
        return "Vertical offset must be larger than the bolt radius.";
      if (Eh <= radius)
        return "Horizontal offset must be larger than the bolt radius.";
      return null;
    }
  }
}
