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
    /// The longitudinal bars of a column and the ties or spiral that confine them.
    /// </summary>
    public interface IColumnReinforcement
    {
        RebarSize BarSize { get; }
        RebarSize ConfinementSize { get; }
        int TotalBarCount { get; }

        bool IsRectanglePattern();

        /// <summary>
        /// The area of all the longitudinal bars.
        /// </summary>
        double LongitudinalAs();

        string LongitudinalBarDetails();
        string ConfinementBarDetails();
    }

    /// <summary>
    /// Bars at the four corners of a rectangle and evenly between them: ZIntermediateCount on
    /// each face across the width, YIntermediateCount on each face across the depth; tied.
    /// </summary>
    public sealed class RectangularPattern : IColumnReinforcement
    {
        public RectangularPattern(RebarSize barSize, int zIntermediateCount, int yIntermediateCount, RebarSize confinementSize, double confinementSpacing)
        {
            BarSize = barSize;
            ZIntermediateCount = zIntermediateCount;
            YIntermediateCount = yIntermediateCount;
            ConfinementSize = confinementSize;
            ConfinementSpacing = confinementSpacing;
        }

        public RebarSize BarSize { get; }
        public RebarSize ConfinementSize { get; }
        public int ZIntermediateCount { get; }
        public int YIntermediateCount { get; }
        public double ConfinementSpacing { get; }
        public int TotalBarCount => 4 + 2 * ZIntermediateCount + 2 * YIntermediateCount;

        public bool IsRectanglePattern() => true;
        public double LongitudinalAs() => TotalBarCount * Rebar.RebarArea(BarSize);
        public string LongitudinalBarDetails() => $"{TotalBarCount}-{Rebar.Name(BarSize)}";
        public string ConfinementBarDetails() => $"{Rebar.Name(ConfinementSize)} ties @ {Unit.show(ETUnit.LENGTH_SMALL_UNIT, ConfinementSpacing)}";
    }

    /// <summary>
    /// Bars evenly on a circle, confined by a spiral of the given pitch.
    /// </summary>
    public sealed class RoundPattern : IColumnReinforcement
    {
        public RoundPattern(RebarSize barSize, int count, RebarSize confinementSize, double confinementSpacing)
        {
            BarSize = barSize;
            TotalBarCount = count;
            ConfinementSize = confinementSize;
            ConfinementSpacing = confinementSpacing;
        }

        public RebarSize BarSize { get; }
        public RebarSize ConfinementSize { get; }
        public int TotalBarCount { get; }
        public double ConfinementSpacing { get; }

        public bool IsRectanglePattern() => false;
        public double LongitudinalAs() => TotalBarCount * Rebar.RebarArea(BarSize);
        public string LongitudinalBarDetails() => $"{TotalBarCount}-{Rebar.Name(BarSize)}";
        public string ConfinementBarDetails() => $"{Rebar.Name(ConfinementSize)} spiral @ {Unit.show(ETUnit.LENGTH_SMALL_UNIT, ConfinementSpacing)}";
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
