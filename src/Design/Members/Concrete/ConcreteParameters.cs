using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Units;

namespace IXRARIX.Design.Members.Concrete
{
    #region Codes and enums

    /// <summary>
    /// The concrete design specifications.
    /// </summary>
    public static class ConcreteCodes
    {
        public enum Specification
        {
            ACI318_14,
            ACI318_19,
            /// <summary>
            /// ACI 350-06, environmental engineering concrete structures.
            /// </summary>
            ACI350_06
        }

        public static IReadOnlyList<Specification> MemberSpecifications { get; } =
            new[] { Specification.ACI318_14, Specification.ACI318_19, Specification.ACI350_06 };

        public static IReadOnlyList<Specification> SlabSpecifications { get; } = MemberSpecifications;

        public static string Name(Specification spec)
        {
            switch (spec)
            {
                case Specification.ACI318_14: return "ACI 318-14";
                case Specification.ACI318_19: return "ACI 318-19";
                default: return "ACI 350-06";
            }
        }

        public static bool IsACI318Spec(this Specification spec) => spec == Specification.ACI318_14 || spec == Specification.ACI318_19;

        public static bool IsACI350Spec(this Specification spec) => spec == Specification.ACI350_06;

        /// <summary>
        /// The section of the specification that sets the minimum flexural steel of slabs.
        /// </summary>
        public static string FlexuralAsMinReference(this Specification spec)
        {
            switch (spec)
            {
                case Specification.ACI318_14:
                case Specification.ACI318_19: return "ACI 318 7.6.1";
                default: return "ACI 350 10.5";
            }
        }
    }

    /// <summary>
    /// How the longitudinal bars of a column are spliced. A tangential lap puts the two bars side
    /// by side along the face, so it takes two bar diameters of the clear spacing.
    /// </summary>
    public enum SpliceType
    {
        Radial,
        Tangential,
        Mechanical
    }

    public static class ConcreteEnums
    {
        public static IReadOnlyList<SpliceType> SpliceTypes { get; } = new[] { SpliceType.Radial, SpliceType.Tangential, SpliceType.Mechanical };

        public static string Name(SpliceType splice)
        {
            switch (splice)
            {
                case SpliceType.Radial: return "Radial Lap";
                case SpliceType.Tangential: return "Tangential Lap";
                default: return "Mechanical / Butt";
            }
        }
    }

    /// <summary>
    /// Where a set of longitudinal bars lies in a beam.
    /// </summary>
    public enum BeamBarLocation
    {
        TopLeft,
        TopContinuous,
        TopRight,
        BottomContinuous,
        BottomCenter,
        Side
    }

    #endregion

    #region Beam reinforcement

    /// <summary>
    /// A number of bars of one size.
    /// </summary>
    public sealed class BeamBarSet
    {
        public BeamBarSet(BeamBarLocation location, int count, RebarSize size)
        {
            Location = location;
            Count = count;
            Size = size;
        }

        public BeamBarLocation Location { get; }
        public int Count { get; }
        public RebarSize Size { get; }

        /// <summary>
        /// "2-#5", with the location's mark in front when asked, "TL: 2-#5"; "None" for no bars.
        /// </summary>
        public string Text(bool withLocation)
        {
            string bars = Count > 0 ? $"{Count}-{Rebar.Name(Size)}" : "None";
            return withLocation ? $"{Mark(Location)}: {bars}" : bars;
        }

        private static string Mark(BeamBarLocation location)
        {
            switch (location)
            {
                case BeamBarLocation.TopLeft: return "TL";
                case BeamBarLocation.TopContinuous: return "TC";
                case BeamBarLocation.TopRight: return "TR";
                case BeamBarLocation.BottomContinuous: return "BC";
                case BeamBarLocation.BottomCenter: return "B";
                default: return "S";
            }
        }
    }

    /// <summary>
    /// The longitudinal bars of a beam, a set at each location, and their yield stress.
    /// </summary>
    public sealed class BeamReinforcement
    {
        private readonly IReadOnlyList<BeamBarSet> mSets;

        public BeamReinforcement(IEnumerable<BeamBarSet> sets, double fy)
        {
            mSets = sets.ToList();
            Fy = fy;
        }

        public double Fy { get; }

        /// <summary>
        /// The set at a location; no bars when none was given.
        /// </summary>
        public BeamBarSet BarSet(BeamBarLocation location) =>
            mSets.FirstOrDefault(s => s.Location == location) ?? new BeamBarSet(location, 0, RebarSize.No3);

        /// <summary>
        /// The top sets (TL, TC, TR), or the bottom ones (BC, B), each with its mark.
        /// </summary>
        public string Text(bool bottom)
        {
            var locations = bottom
                ? new[] { BeamBarLocation.BottomContinuous, BeamBarLocation.BottomCenter }
                : new[] { BeamBarLocation.TopLeft, BeamBarLocation.TopContinuous, BeamBarLocation.TopRight };
            return string.Join(", ", locations.Select(l => BarSet(l).Text(true)));
        }
    }

    /// <summary>
    /// The stirrups of a beam: size, legs and the spacing in the left, centre and right zones.
    /// </summary>
    public sealed class ShearReinforcement
    {
        public ShearReinforcement(RebarSize size, int legs, double spacingLeft, double spacingCenter, double spacingRight)
        {
            Size = size;
            Legs = legs;
            SpacingLeft = spacingLeft;
            SpacingCenter = spacingCenter;
            SpacingRight = spacingRight;
        }

        public RebarSize Size { get; }
        public int Legs { get; }
        public double SpacingLeft { get; }
        public double SpacingCenter { get; }
        public double SpacingRight { get; }

        public string SizeDisplay => $"{Rebar.Name(Size)}, {Legs} legs";

        public string SpacingDisplay =>
            $"L: {Unit.show(ETUnit.LENGTH_SMALL_UNIT, SpacingLeft)}, C: {Unit.show(ETUnit.LENGTH_SMALL_UNIT, SpacingCenter)}, R: {Unit.show(ETUnit.LENGTH_SMALL_UNIT, SpacingRight)}";
    }

    /// <summary>
    /// The clear covers of a beam to its stirrups.
    /// </summary>
    public sealed class BeamCovers
    {
        public BeamCovers(double top, double bottom, double side)
        {
            Top = top;
            Bottom = bottom;
            Side = side;
        }

        public double Top { get; }
        public double Bottom { get; }
        public double Side { get; }

        public BeamCovers WithTop(double top) => new BeamCovers(top, Bottom, Side);
        public BeamCovers WithBottom(double bottom) => new BeamCovers(Top, bottom, Side);
        public BeamCovers WithSide(double side) => new BeamCovers(Top, Bottom, side);
    }

    #endregion

    #region Column reinforcement

    /// <summary>
    /// The longitudinal bars of a column and the ties or spiral that confine them, with the yield
    /// stress of each. The With methods return a new reinforcement of the same pattern.
    /// </summary>
    public interface IColumnReinforcement
    {
        RebarSize BarSize { get; }
        double MainFy { get; }
        RebarSize ConfinementSize { get; }
        double ConfinementFy { get; }
        /// <summary>
        /// The tie spacing, or the spiral's pitch.
        /// </summary>
        double ConfinementSpacing { get; }
        int TotalBarCount { get; }

        bool IsRectanglePattern();

        /// <summary>
        /// The area of all the longitudinal bars.
        /// </summary>
        double LongitudinalAs();

        string LongitudinalBarDetails();
        string ConfinementBarDetails();

        /// <summary>
        /// Null when the reinforcement can be built, else what is wrong with it.
        /// </summary>
        string Error();

        IColumnReinforcement WithBarSize(RebarSize size);
        IColumnReinforcement WithMainFy(double fy);
        IColumnReinforcement WithConfinementSize(RebarSize size);
        IColumnReinforcement WithConfinementFy(double fy);
        IColumnReinforcement WithConfinementSpacing(double spacing);
    }

    /// <summary>
    /// Bars at the four corners of a rectangle and evenly between them: ZIntermediateCount on
    /// each face across the width, YIntermediateCount on each face across the depth; tied.
    /// </summary>
    public sealed record RectangularPattern(RebarSize BarSize, int ZIntermediateCount, int YIntermediateCount, RebarSize ConfinementSize,
        double ConfinementSpacing, double MainFy = 60, double ConfinementFy = 60) : IColumnReinforcement
    {
        /// <summary>
        /// Four #6 bars with #3 ties at 12 in, Grade 60.
        /// </summary>
        public static RectangularPattern FourNumberSixes { get; } = new RectangularPattern(RebarSize.No6, 0, 0, RebarSize.No3, 12);

        public int TotalBarCount => 4 + 2 * ZIntermediateCount + 2 * YIntermediateCount;

        public bool IsRectanglePattern() => true;
        public double LongitudinalAs() => TotalBarCount * Rebar.RebarArea(BarSize);
        public string LongitudinalBarDetails() => $"{TotalBarCount}-{Rebar.Name(BarSize)}";
        public string ConfinementBarDetails() => $"{Rebar.Name(ConfinementSize)} ties @ {Unit.show(ETUnit.LENGTH_SMALL_UNIT, ConfinementSpacing)}";

        public string Error() =>
            ZIntermediateCount < 0 || YIntermediateCount < 0 ? "The number of intermediate bars can't be negative." : CommonError();

        private string CommonError() =>
            ConfinementSpacing <= 0 ? "The confinement spacing must be greater than zero."
            : MainFy <= 0 || ConfinementFy <= 0 ? "The yield stresses must be greater than zero."
            : null;

        public RectangularPattern WithZCount(int count) => this with { ZIntermediateCount = count };
        public RectangularPattern WithYCount(int count) => this with { YIntermediateCount = count };
        public IColumnReinforcement WithBarSize(RebarSize size) => this with { BarSize = size };
        public IColumnReinforcement WithMainFy(double fy) => this with { MainFy = fy };
        public IColumnReinforcement WithConfinementSize(RebarSize size) => this with { ConfinementSize = size };
        public IColumnReinforcement WithConfinementFy(double fy) => this with { ConfinementFy = fy };
        public IColumnReinforcement WithConfinementSpacing(double spacing) => this with { ConfinementSpacing = spacing };
    }

    /// <summary>
    /// Bars evenly on a circle, confined by a spiral of the given pitch or by ties.
    /// </summary>
    public sealed record RoundPattern(RebarSize BarSize, int TotalBarCount, RebarSize ConfinementSize, double ConfinementSpacing,
        bool IsConfinementSpiral = true, double MainFy = 60, double ConfinementFy = 60) : IColumnReinforcement
    {
        /// <summary>
        /// Six #4 bars in a #3 spiral at a 2 in pitch, Grade 60.
        /// </summary>
        public static RoundPattern SixNumberFours { get; } = new RoundPattern(RebarSize.No4, 6, RebarSize.No3, 2);

        public bool IsRectanglePattern() => false;
        public double LongitudinalAs() => TotalBarCount * Rebar.RebarArea(BarSize);
        public string LongitudinalBarDetails() => $"{TotalBarCount}-{Rebar.Name(BarSize)}";
        public string ConfinementBarDetails() =>
            $"{Rebar.Name(ConfinementSize)} {(IsConfinementSpiral ? "spiral" : "ties")} @ {Unit.show(ETUnit.LENGTH_SMALL_UNIT, ConfinementSpacing)}";

        /// <summary>
        /// ACI 318 10.7.3.1: at least six bars inside a spiral, four inside circular ties.
        /// </summary>
        public string Error() =>
            TotalBarCount < (IsConfinementSpiral ? 6 : 4)
                ? $"A round pattern needs at least {(IsConfinementSpiral ? 6 : 4)} bars {(IsConfinementSpiral ? "inside a spiral" : "inside ties")}."
                : CommonError();

        private string CommonError() =>
            ConfinementSpacing <= 0 ? "The confinement spacing must be greater than zero."
            : MainFy <= 0 || ConfinementFy <= 0 ? "The yield stresses must be greater than zero."
            : null;

        public RoundPattern WithCount(int count) => this with { TotalBarCount = count };
        public RoundPattern WithSpiralConfinement(bool isSpiral) => this with { IsConfinementSpiral = isSpiral };
        public IColumnReinforcement WithBarSize(RebarSize size) => this with { BarSize = size };
        public IColumnReinforcement WithMainFy(double fy) => this with { MainFy = fy };
        public IColumnReinforcement WithConfinementSize(RebarSize size) => this with { ConfinementSize = size };
        public IColumnReinforcement WithConfinementFy(double fy) => this with { ConfinementFy = fy };
        public IColumnReinforcement WithConfinementSpacing(double spacing) => this with { ConfinementSpacing = spacing };
    }

    #endregion

    /// <summary>
    /// The design parameters of a concrete beam or column, edited through the concrete panels.
    /// </summary>
    public sealed class ConcreteParametersBuilder : IMemberParametersBuilder
    {
        public ConcreteParametersBuilder(ConcreteParametersBuilder other)
        {
            CodeType = other.CodeType;
            HighSeismic = other.HighSeismic;
            IsColumn = other.IsColumn;
            UseMetricBars = other.UseMetricBars;
            BeamSpacing = other.BeamSpacing;
            FramingSizeAtStart = other.FramingSizeAtStart;
            FramingSizeAtEnd = other.FramingSizeAtEnd;
            CalcStartShearAtD = other.CalcStartShearAtD;
            CalcEndShearAtD = other.CalcEndShearAtD;
            BeamReinforcement = other.BeamReinforcement;
            BeamShear = other.BeamShear;
            BeamCover = other.BeamCover;
            ColumnReinforcement = other.ColumnReinforcement;
            ColumnCover = other.ColumnCover;
            SpliceType = other.SpliceType;
            AllowSlender = other.AllowSlender;
            ParmeBeta = other.ParmeBeta;
            MagnifierZ = other.MagnifierZ;
            MagnifierY = other.MagnifierY;
            WeakDeflection = other.WeakDeflection;
        }

        public ConcreteCodes.Specification CodeType { get; set; }
        public bool HighSeismic { get; set; }
        public bool IsColumn { get; set; }
        public bool UseMetricBars { get; set; }

        public double BeamSpacing { get; set; }
        public double FramingSizeAtStart { get; set; }
        public double FramingSizeAtEnd { get; set; }
        public bool CalcStartShearAtD { get; set; }
        public bool CalcEndShearAtD { get; set; }
        public BeamReinforcement BeamReinforcement { get; set; }
        public ShearReinforcement BeamShear { get; set; }
        public BeamCovers BeamCover { get; set; }

        public IColumnReinforcement ColumnReinforcement { get; set; }
        public double ColumnCover { get; set; }
        public SpliceType SpliceType { get; set; }
        public bool AllowSlender { get; set; }
        public double ParmeBeta { get; set; }
        public double MagnifierZ { get; set; }
        public double MagnifierY { get; set; }
        public DeflectionLimits WeakDeflection { get; set; }
    }
}
