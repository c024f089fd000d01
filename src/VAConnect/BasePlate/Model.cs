/*
 * Describes a column base plate connection as an immutable Model with four parts: pedestal, base
 * plate, column and anchorage. ModelBuilder is the mutable counterpart, used for editing and
 * binary reading and writing. ToImmutable and ToBuilder convert between the two, and edits such as
 * UnselectAll go through that round trip. Model derives the pedestal and column outlines and the
 * anchor bolt layout lazily from its parts, then checks the geometric rules between them once each
 * part has passed its own validation. Utilities supplies display names and cached value lists for
 * the enums that the parts use.
 */
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Data.Shapes.Parametric;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace IXRARIX.VAConnect.BasePlate
{
    public class ModelBuilder
    {
        public PedestalBuilder Pedestal { get; set; }
        public BasePlateBuilder Plate { get; set; }
        public ColumnBuilder Column { get; set; }
        public AnchorageBuilder Anchorage { get; set; }

        /// <summary>
        /// Model.Preferred uses this constructor, so the default model is whatever each part
        /// builder produces by default.
        /// </summary>
        public ModelBuilder()
        {
            Debugging.UNITTEST_EXPECTED = true;
            Pedestal = new PedestalBuilder();
            Plate = new BasePlateBuilder();
            Column = new ColumnBuilder();
            Anchorage = new AnchorageBuilder();
        }

        /// <summary>
        /// Reads each part of the model directly, so the model and its four parts must be non-null.
        /// </summary>
        public ModelBuilder(Model model)
        {
            Debugging.UNITTEST_EXPECTED = true;
            Pedestal = model.Pedestal.ToBuilder();
            Plate = model.BasePlate.ToBuilder();
            Column = model.Column.ToBuilder();
            Anchorage = model.Anchorage.ToBuilder();
        }

        /// <summary>
        /// A null builder passes null through to Model, whose constructor asserts on every part.
        /// </summary>
        public Model ToImmutable() =>
            new Model(Pedestal?.ToImmutable(), Plate?.ToImmutable(), Column?.ToImmutable(), Anchorage?.ToImmutable());

        public void UnselectAll() =>
            BuilderUtilities.UnselectAll(Pedestal, Plate, Column, Anchorage);

        /// <summary>
        /// The int 20181214 is written as a leading and a trailing marker around the four parts, in
        /// a fixed order. Read consumes them in the same order, so changing the order or the marker
        /// makes previously written data unreadable.
        /// </summary>
        public void Write(BinaryWriter stream)
        {
            stream.Write(20181214);
            ReadFile.WriteNull(Pedestal, stream);
            ReadFile.WriteNull(Plate, stream);
            ReadFile.WriteNull(Column, stream);
            ReadFile.WriteNull(Anchorage, stream);
            stream.Write(20181214);
        }

        public void Read(BinaryReader stream)
        {
            // The leading marker is checked here and the trailing one at the end, so a part that
            // reads too few or too many bytes is caught.
            Core.Interfaces.ReadFile.CheckVersion(stream, nameof(ModelBuilder), 20181214);
            Pedestal = ReadFile.ReadNull<PedestalBuilder>(stream);
            Plate = ReadFile.ReadNull<BasePlateBuilder>(stream);
            Column = ReadFile.ReadNull<ColumnBuilder>(stream);
            Anchorage = ReadFile.ReadNull<AnchorageBuilder>(stream);
            ReadFile.DoubleCheckVersion(stream, 20181214);
        }
    }

    public static class Utilities
    {
        /// <summary>
        /// Value is read at once by the static initializer on the next line, so the list is built
        /// when the class initializes. The Lazy field must stay declared above the public list, or
        /// the initializer reads a null field.
        /// </summary>
        private static readonly Lazy<IReadOnlyList<ColumnType>> mColumnTypes = IXRARIX.Core.Utility.EnumHelpers.BuildLazyCollection<ColumnType>();
        public static readonly IReadOnlyList<ColumnType> ColumnTypes = mColumnTypes.Value;

        /// <summary>
        /// Any value without a case throws, so adding a ColumnType member needs a label added here.
        /// </summary>
        public static string Name(this ColumnType ct)
        {
            switch (ct)
            {
                case ColumnType.IBEAM: return "I Shape";
                case ColumnType.RECTANGLE: return "Rectangular";
                case ColumnType.ROUND: return "Round";
                default: throw new IXRARIXException("Added a new value to ColumnType");
            }
        }

        private static readonly Lazy<IReadOnlyList<AnchorType>> mAnchorTypes = IXRARIX.Core.Utility.EnumHelpers.BuildLazyCollection<AnchorType>();
        public static readonly IReadOnlyList<AnchorType> AnchorTypes = mAnchorTypes.Value;

        /// <summary>
        /// AnchorType and NutType labels come from GetNiceName rather than a fixed table, so new
        /// members need no change here.
        /// </summary>
        public static string Name(this AnchorType anchorType) =>
            Core.Utility.EnumHelpers.GetNiceName(anchorType);

        private static readonly Lazy<IReadOnlyList<NutType>> mNutTypes = IXRARIX.Core.Utility.EnumHelpers.BuildLazyCollection<NutType>();
        public static readonly IReadOnlyList<NutType> NutTypes = mNutTypes.Value;

        public static string Name(this NutType nt) =>
            IXRARIX.Core.Utility.EnumHelpers.GetNiceName(nt);

        private static readonly Lazy<IReadOnlyList<TensionReinforcing>> mTensionReinfTypes = IXRARIX.Core.Utility.EnumHelpers.BuildLazyCollection<TensionReinforcing>();
        public static readonly IReadOnlyList<TensionReinforcing> TensionReinfTypes = mTensionReinfTypes.Value;

        /// <summary>
        /// Like the column switch, this throws for any TensionReinforcing value that has no case.
        /// </summary>
        public static string Name(this TensionReinforcing tensionReinf)
        {
            switch (tensionReinf)
            {
                case TensionReinforcing.NoReinforcing: return "No Reinf.";
                case TensionReinforcing.BasicReinforcing: return "Basic Reinf.";
                case TensionReinforcing.BarsSizedToPreventBreakout: return "Bars Sized to Prevent Breakout";
                default: throw new IXRARIXException("Added a new value to TensionReinforcing");
            }
        }

        private static readonly Lazy<IReadOnlyList<ShearReinforcing>> mShearReinfTypes = IXRARIX.Core.Utility.EnumHelpers.BuildLazyCollection<ShearReinforcing>();
        public static readonly IReadOnlyList<ShearReinforcing> ShearReinfTypes = mShearReinfTypes.Value;

        /// <summary>
        /// ShearReinforcing also throws for unlisted values; its labels give the reinforcement bar
        /// size.
        /// </summary>
        public static string Name(this ShearReinforcing shearReinf)
        {
            switch (shearReinf)
            {
                case ShearReinforcing.NoReinforcing: return "No Reinf.";
                case ShearReinforcing.BasicReinforcing: return "#3 or Smaller Reinf.";
                case ShearReinforcing.No4BarOrGreater: return "#4 or Greater Reinf.";
                case ShearReinforcing.No4BarOrGreaterAndStirrups: return "#4 or Greater Reinf. with Stirrups";
                case ShearReinforcing.BarsSizedToPreventBreakout: return "Bars Sized to Prevent Breakout";
                default: throw new IXRARIXException("Added a new value to ShearReinforcing");
            }
        }
    }

    public class Model : IModel
    {
        public Pedestal Pedestal { get; }
        public BasePlate BasePlate { get; }
        public Column Column { get; }
        public Anchorage Anchorage { get; }

        /// <summary>
        /// Each With builds a new Model that differs in one part, so its outlines and bolts are
        /// derived again lazily rather than shared.
        /// </summary>
        public Model With(Pedestal p) =>
            new Model(p, BasePlate, Column, Anchorage);

        public Model With(BasePlate bp) =>
            new Model(Pedestal, bp, Column, Anchorage);

        public Model With(Column c) =>
            new Model(Pedestal, BasePlate, c, Anchorage);

        public Model With(Anchorage a) =>
            new Model(Pedestal, BasePlate, Column, a);

        public Model(Pedestal pedestal, BasePlate basePlate, Column column, Anchorage anchorage)
        {
            Debugging.UNITTEST_EXPECTED = true;
            Debugging.AssertObject(pedestal, "pedestal sent to Model");
            Debugging.AssertObject(basePlate, "basePlate sent to Model");
            Debugging.AssertObject(column, "column sent to Model");
            Debugging.AssertObject(anchorage, "anchorage sent to Model");

            Pedestal = pedestal;
            BasePlate = basePlate;
            Column = column;
            Anchorage = anchorage;
            // These are computed on first access and cached, because the part properties never
            // change after construction.
            mPedestalBoundary = new Lazy<IPolygon3D>(BuildPedestalBoundary);
            mColumnBoundary = new Lazy<IPolygon3D>(BuildColumnBoundary);
            mBolts = new Lazy<IReadOnlyList<AnchorBolt>>(BuildBolts);
        }

        public static Model Preferred() =>
            new ModelBuilder().ToImmutable();

        public ModelBuilder ToBuilder() =>
            new ModelBuilder(this);

        /// <summary>
        /// The first non-null message wins, and null means valid. IsValid2 runs only after all four
        /// parts pass, so its geometry works on valid parts.
        /// </summary>
        public string IsValid() =>
            Pedestal.IsValid() ??
            BasePlate.IsValid() ??
            Column.IsValid() ??
            Anchorage.IsValid() ??
            IsValid2();

        public bool HaveSelection =>
            Pedestal.Selected || BasePlate.Selected || Column.Selected || Anchorage.Selected;

        /// <summary>
        /// The builder round trip is the only way to change selection, because Model exposes no
        /// setters.
        /// </summary>
        public IModel UnselectAll()
        {
            var b = ToBuilder();
            b.UnselectAll();
            return b.ToImmutable();
        }

        private readonly Lazy<IPolygon3D> mPedestalBoundary;
        public IPolygon3D PedestalBoundary => mPedestalBoundary.Value;

        /// <summary>
        /// The pedestal rectangle runs from the origin to (LengthX, LengthY), so the other outlines
        /// are in pedestal coordinates.
        /// </summary>
        private IPolygon3D BuildPedestalBoundary() =>
            Polygon3D.TryConstructRectangle(0, Pedestal.LengthX, 0, Pedestal.LengthY);

        private readonly Lazy<IPolygon3D> mColumnBoundary;
        public IPolygon3D ColumnBoundary => mColumnBoundary.Value;

        /// <summary>
        /// If TryToParametric returns null, the rest of the chain is skipped and the boundary is
        /// null. Otherwise the outline is moved so that its centroid sits at the base plate
        /// location.
        /// </summary>
        private IPolygon3D BuildColumnBoundary() =>
            Column.
            TryToParametric()?.
            Map(s => s.OutlinePolygon()).
            Map(x => new Polygon3D(x)).
            Tee(MoveCentroidOfPolygon);

        private readonly Lazy<IReadOnlyList<AnchorBolt>> mBolts;

        public IReadOnlyList<AnchorBolt> Bolts => mBolts.Value;

        /// <summary>
        /// Bolts are ordered from the top row down, then left to right, and named A0, A1 and so on
        /// in that order. Example: points (1,1), (5,1), (1,5) and (5,5) become A0 (1,5), A1 (5,5),
        /// A2 (1,1), A3 (5,1).
        /// </summary>
        private IReadOnlyList<AnchorBolt> BuildBolts() =>
            GetBoltLocations().
                OrderByDescending(b => b.Y).
                ThenBy(b => b.X).
                Select((bolt, i) => BuildBolt($"A{i}", bolt)).
                ToList();

        public IPolygon3D PlateBoundary => BasePlate.Boundary;

        /// <summary>
        /// Checks run in order, and the first failure is returned. The column and plate must be
        /// strictly inside their supports, while bolt outlines only need non-strict containment, so
        /// a bolt may touch the plate edge.
        /// </summary>
        private string IsValid2()
        {
            if (!PlateBoundary.IsPolygonContained(ColumnBoundary, strictContainment: true))
                return "Column must be on the base plate.";

            if (!PedestalBoundary.IsPolygonContained(PlateBoundary, strictContainment: true))
                return "Base plate must be on the pedestal.";

            // Each bolt outline is built from half its diameter, 25 and its location, so overlap
            // and containment are tested against its area, not just its center.
            var boltOutlines = Bolts.Select(b => new Polygon3D(b.Diameter / 2, 25, b.Location)).ToArray();

            foreach (var boltOutline in boltOutlines)
            {
                if (ColumnBoundary.Overlaps(boltOutline))
                    return "Column cannot be on top of anchor bolts.";
            }

            foreach (var boltOutline in boltOutlines)
            {
                if (!PlateBoundary.IsPolygonContained(boltOutline, strictContainment: false))
                    return "Anchor bolts must be within the base plate.";
            }

            foreach (var bolt in Bolts)
            {
                // An embed equal to the pedestal thickness also fails.
                if (bolt.Embed >= Pedestal.Thickness)
                    return "Anchor bolt embed must be less than the pedestal thickness.";
            }

            // Every pair of bolts is compared. Spacing uses the template bolt's diameter, which
            // every built bolt copies.
            var boltsOverlap = Bolts.SelfCompare((a1, a2) =>
                a1.Location.DistanceTo(a2.Location) < Anchorage.Bolt.Diameter
                    ? "Anchor bolts must have unique locations."
                    : null);

            // Returns null when no pair is too close, and that null means the model is valid.
            return boltsOverlap.FirstOrDefault(e => e != null);
        }

        private void MoveCentroidOfPolygon(Polygon3D p) =>
            p.MoveCentroidTo(BasePlate.Location);

        /// <summary>
        /// The bolt starts as a copy of the anchorage template, so diameter, embed and the other
        /// properties are shared, and only name and position differ.
        /// </summary>
        private AnchorBolt BuildBolt(string name, IPoint3D loc)
        {
            var b = Anchorage.Bolt.ToBuilder();
            b.Name = name;
            b.X = loc.X;
            b.Y = loc.Y;
            return b.ToImmutable();
        }

        private IEnumerable<Point3D> GetBoltLocations()
        {
            // The bolt grid is inset from the plate bounds by EdgeX and EdgeY on every side. For
            // example, bounds 0..12 with edges of 2 give corners (2,2) and (10,10).
            var bounds = PlateBoundary.GetBounds();
            var minPoint = bounds.MinimumPoint.WithAdd(Anchorage.EdgeX, Anchorage.EdgeY, 0);
            var maxPoint = bounds.MaximumPoint.WithAdd(-Anchorage.EdgeX, -Anchorage.EdgeY, 0);

            // Each x value gives one bolt on the bottom row and one on the top row.
            foreach (var x in minPoint.X.InclusiveRange_Count(maxPoint.X, Anchorage.XCount))
            {
                yield return new Point3D(x, minPoint.Y, 0);
                yield return new Point3D(x, maxPoint.Y, 0);
            }
            // The side bolts use ExclusiveRange_Count. If that range leaves out its end values,
            // the corners already placed by the x loop are not placed again, which would otherwise
            // fail the unique-location check.
            foreach (var y in minPoint.Y.ExclusiveRange_Count(maxPoint.Y, Anchorage.YCount))
            {
                yield return new Point3D(minPoint.X, y, 0);
                yield return new Point3D(maxPoint.X, y, 0);
            }
        }
    }
}
