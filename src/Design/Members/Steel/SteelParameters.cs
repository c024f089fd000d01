/*
 * Defines the choices and settings that configure a steel member design: the AISC editions and the
 * seismic, composite, deck and torsion enums, each with a fixed list for choosing and a Name
 * function for display. SteelDeck, StudParameters, CompositeBeamParameters and TorsionParameters
 * never change after construction; their With methods return a changed copy, so one instance can
 * be shared safely between builders. SteelParameters.Builder is the mutable holder of a member's
 * settings. Its copy constructor duplicates another builder, sharing those immutable objects, and
 * it exposes the weak-axis deflection limits through IMemberParametersBuilder so the shared base
 * panel can edit them.
 */
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Units;
using IXRARIX.Design.Members.Model;

namespace IXRARIX.Design.Members.Steel
{
    #region Codes and enums

    /// <summary>
    /// The steel design specifications (AISC 360 editions).
    /// </summary>
    public static class SteelCodes
    {
        public enum Specification
        {
            AISC360_05,
            AISC360_10,
            AISC360_16,
            AISC360_22
        }

        /// <summary>
        /// Holds all four editions, oldest first. Nothing builds this list from the enum, so a new
        /// Specification value must be added here and given a case in Name.
        /// </summary>
        public static IReadOnlyList<Specification> Specifications { get; } =
            new[] { Specification.AISC360_05, Specification.AISC360_10, Specification.AISC360_16, Specification.AISC360_22 };

        /// <summary>
        /// Any value that matches none of the three cases, including an integer cast outside the
        /// enum, is named "AISC 360-22".
        /// </summary>
        public static string Name(Specification spec)
        {
            switch (spec)
            {
                case Specification.AISC360_05: return "AISC 360-05";
                case Specification.AISC360_10: return "AISC 360-10";
                case Specification.AISC360_16: return "AISC 360-16";
                default: return "AISC 360-22";
            }
        }

        /// <summary>
        /// Each test is an exact match on one edition, not "this edition or later". For example,
        /// IsAISC2016 is false for AISC360_22.
        /// </summary>
        public static bool IsAISC2005(this Specification spec) => spec == Specification.AISC360_05;
        public static bool IsAISC2010(this Specification spec) => spec == Specification.AISC360_10;
        public static bool IsAISC2016(this Specification spec) => spec == Specification.AISC360_16;
        public static bool IsAISC2022(this Specification spec) => spec == Specification.AISC360_22;
    }

    /// <summary>
    /// The seismic compactness a section is checked for under AISC 341-05.
    /// </summary>
    public enum SeismicCompact2005
    {
        /// <summary>
        /// NotApplicable comes first, so it is the enum's default value (0) and what a builder
        /// field holds until it is set.
        /// </summary>
        NotApplicable,
        Compact,
        SpecialMomentFrame,
        BucklingRestrainedBracedFrame
    }

    /// <summary>
    /// The member ductility a section is checked for under AISC 341-10 and later.
    /// </summary>
    public enum SeismicDuctility2010
    {
        DuctilityNotApplicable,
        ModeratelyDuctile,
        HighlyDuctile
    }

    /// <summary>
    /// How the pre-composite demands of a composite beam are found.
    /// </summary>
    public enum CompositeConstructionType
    {
        ShoredBeam,
        UnshoredApproximate,
        UnshoredDefinedLoads
    }

    public enum ConcreteWeight
    {
        NormalWeight,
        LightWeight
    }

    /// <summary>
    /// Whether there is a metal deck, and how its ribs run to the beam.
    /// </summary>
    public enum MetalDeck
    {
        NoDeck,
        RibsPerpendicular,
        RibsParallel
    }

    /// <summary>
    /// The warping restraint at an end of a member.
    /// </summary>
    public enum TorsionBC
    {
        Free,
        Pinned,
        Fixed
    }

    public static class SteelParameterEnums
    {
        /// <summary>
        /// These lists set the order in which choices appear, and they follow each enum's
        /// declaration order. A new enum value is left out until it is added here and to the
        /// matching Name.
        /// </summary>
        public static IReadOnlyList<ConcreteWeight> ConcreteWeights { get; } = new[] { ConcreteWeight.NormalWeight, ConcreteWeight.LightWeight };
        public static IReadOnlyList<MetalDeck> MetalDecks { get; } = new[] { MetalDeck.NoDeck, MetalDeck.RibsPerpendicular, MetalDeck.RibsParallel };
        public static IReadOnlyList<TorsionBC> TorsionBCs { get; } = new[] { TorsionBC.Free, TorsionBC.Pinned, TorsionBC.Fixed };
        public static IReadOnlyList<SeismicCompact2005> SeismicCompact2005Types { get; } =
            new[] { SeismicCompact2005.NotApplicable, SeismicCompact2005.Compact, SeismicCompact2005.SpecialMomentFrame, SeismicCompact2005.BucklingRestrainedBracedFrame };
        public static IReadOnlyList<SeismicDuctility2010> SeismicDuctilityTypes { get; } =
            new[] { SeismicDuctility2010.DuctilityNotApplicable, SeismicDuctility2010.ModeratelyDuctile, SeismicDuctility2010.HighlyDuctile };
        public static IReadOnlyList<CompositeConstructionType> CompositeConstructionTypes { get; } =
            new[] { CompositeConstructionType.ShoredBeam, CompositeConstructionType.UnshoredApproximate, CompositeConstructionType.UnshoredDefinedLoads };

        /// <summary>
        /// Only NormalWeight reads "Normal Weight". Every other value, including an out-of-range
        /// cast, reads "Lightweight".
        /// </summary>
        public static string Name(ConcreteWeight weight) => weight == ConcreteWeight.NormalWeight ? "Normal Weight" : "Lightweight";

        /// <summary>
        /// The default branch catches RibsParallel and any unlisted value alike.
        /// </summary>
        public static string Name(MetalDeck deck)
        {
            switch (deck)
            {
                case MetalDeck.NoDeck: return "No Deck";
                case MetalDeck.RibsPerpendicular: return "Ribs Perpendicular to Beam";
                default: return "Ribs Parallel to Beam";
            }
        }

        /// <summary>
        /// Uses the enum identifier as it stands, so the names are "Free", "Pinned" and "Fixed".
        /// Renaming a value changes its display text.
        /// </summary>
        public static string Name(TorsionBC bc) => bc.ToString();

        /// <summary>
        /// The default branch returns the buckling-restrained text for
        /// BucklingRestrainedBracedFrame and for any value not listed.
        /// </summary>
        public static string Name(SeismicCompact2005 compact)
        {
            switch (compact)
            {
                case SeismicCompact2005.NotApplicable: return "Not Applicable";
                case SeismicCompact2005.Compact: return "Seismically Compact";
                case SeismicCompact2005.SpecialMomentFrame: return "Special Moment Frame";
                default: return "Buckling-Restrained Braced Frame";
            }
        }

        public static string Name(SeismicDuctility2010 ductility)
        {
            switch (ductility)
            {
                case SeismicDuctility2010.DuctilityNotApplicable: return "Not Applicable";
                case SeismicDuctility2010.ModeratelyDuctile: return "Moderately Ductile";
                default: return "Highly Ductile";
            }
        }

        public static string Name(CompositeConstructionType type)
        {
            switch (type)
            {
                case CompositeConstructionType.ShoredBeam: return "Shored";
                case CompositeConstructionType.UnshoredApproximate: return "Unshored (Approximate)";
                default: return "Unshored (Defined Loads)";
            }
        }
    }

    #endregion

    #region Composite beam

    /// <summary>
    /// A metal deck profile of the deck database.
    /// </summary>
    public sealed class SteelDeck
    {
        /// <summary>
        /// Stores the values exactly as given. No value is checked or converted, so units are
        /// whatever the caller used.
        /// </summary>
        public SteelDeck(string name, double ribHeight, double ribWidth, double ribSpacing, double weight)
        {
            Name = name;
            RibHeight = ribHeight;
            RibWidth = ribWidth;
            RibSpacing = ribSpacing;
            Weight = weight;
        }

        public string Name { get; }
        public double RibHeight { get; }
        public double RibWidth { get; }
        public double RibSpacing { get; }
        public double Weight { get; }
    }

    /// <summary>
    /// The shear studs of a composite beam: size, rows across the flange, and the spacing in each
    /// of the equal divisions of the member.
    /// </summary>
    public sealed class StudParameters
    {
        /// <summary>
        /// Keeps the list reference the caller passed. Its Count is the number of divisions that
        /// PrintSpacing reports.
        /// </summary>
        private readonly IReadOnlyList<double> mSpacings;

        public StudParameters(double diameter, double length, int rows, IReadOnlyList<double> spacings)
        {
            Diameter = diameter;
            Length = length;
            Rows = rows;
            mSpacings = spacings;
        }

        public double Diameter { get; }
        public double Length { get; }
        public int Rows { get; }
        public IReadOnlyList<double> Spacings => mSpacings;

        /// <summary>
        /// The row word is singular only when Rows is exactly 1. Rows = 2 gives "2 rows" and Rows =
        /// 0 gives "0 rows". Both sizes are formatted through Unit.show in the small length unit.
        /// </summary>
        public string PrintStuds =>
            $"{Unit.show(ETUnit.LENGTH_SMALL_UNIT, Diameter)} x {Unit.show(ETUnit.LENGTH_SMALL_UNIT, Length)}, {Rows} row{(Rows == 1 ? "" : "s")}";

        /// <summary>
        /// Begins with the number of divisions and then lists each spacing in order. For example,
        /// spacings {12, 18} give "2: " followed by the two formatted values, and an empty list
        /// gives just "0: ".
        /// </summary>
        public string PrintSpacing =>
            $"{mSpacings.Count}: " + string.Join(", ", mSpacings.Select(s => Unit.show(ETUnit.LENGTH_SMALL_UNIT, s)));
    }

    /// <summary>
    /// The slab, deck and studs of a composite beam.
    /// </summary>
    public sealed class CompositeBeamParameters
    {
        /// <summary>
        /// 4 ksi normal-weight slab 4.5 in over a 3 in deck with ribs across the beam, beams
        /// 10 ft apart, 3/4 in studs 5 in long, one row at 12 in.
        /// </summary>
        public static CompositeBeamParameters Default { get; } = new CompositeBeamParameters(
            CompositeConstructionType.ShoredBeam, 4, 4.5, ConcreteWeight.NormalWeight, 120, false, 0,
            new StudParameters(0.75, 5, 1, new[] { 12.0 }), MetalDeck.RibsPerpendicular, 3, 6, 12, 0.0000139);

        /// <summary>
        /// The parameters a beam takes when it is made composite.
        /// </summary>
        public static CompositeBeamParameters GetPrefered() => Default;

        /// <summary>
        /// Default passes its arguments in this order. 120 is the beam spacing, the 10 ft of its
        /// summary written in inches, and the last three numbers are rib height 3, rib width 6 and
        /// rib spacing 12, followed by the deck weight.
        /// </summary>
        public CompositeBeamParameters(CompositeConstructionType constructionType, double fc, double slabThickness, ConcreteWeight concreteWeight,
            double beamSpacing, bool isSpandrel, double edgeDistance, StudParameters studs, MetalDeck deckType,
            double deckRibHeight, double deckRibWidth, double deckRibSpacing, double deckWeight)
        {
            ConstructionType = constructionType;
            Fc = fc;
            SlabThickness = slabThickness;
            ConcreteWeight = concreteWeight;
            BeamSpacing = beamSpacing;
            IsSpandrel = isSpandrel;
            EdgeDistance = edgeDistance;
            Studs = studs;
            DeckType = deckType;
            DeckRibHeight = deckRibHeight;
            DeckRibWidth = deckRibWidth;
            DeckRibSpacing = deckRibSpacing;
            DeckWeight = deckWeight;
        }

        public CompositeConstructionType ConstructionType { get; }
        public double Fc { get; }
        public double SlabThickness { get; }
        public ConcreteWeight ConcreteWeight { get; }
        public double BeamSpacing { get; }
        public bool IsSpandrel { get; }
        /// <summary>
        /// The slab overhang past a spandrel beam.
        /// </summary>
        public double EdgeDistance { get; }
        public StudParameters Studs { get; }
        public MetalDeck DeckType { get; }
        public double DeckRibHeight { get; }
        public double DeckRibWidth { get; }
        public double DeckRibSpacing { get; }
        public double DeckWeight { get; }

        /// <summary>
        /// Each argument that is left null keeps the current value, so a call changes only the
        /// fields it names. Because the fallback uses ??, passing null for studs keeps the existing
        /// Studs. This means WithStuds(null) returns a copy that still has the old studs.
        /// </summary>
        private CompositeBeamParameters With(CompositeConstructionType? constructionType = null, double? fc = null, double? slabThickness = null,
            ConcreteWeight? concreteWeight = null, double? beamSpacing = null, bool? isSpandrel = null, double? edgeDistance = null,
            StudParameters studs = null, MetalDeck? deckType = null, double? deckRibHeight = null, double? deckRibWidth = null,
            double? deckRibSpacing = null, double? deckWeight = null) =>
            new CompositeBeamParameters(constructionType ?? ConstructionType, fc ?? Fc, slabThickness ?? SlabThickness,
                concreteWeight ?? ConcreteWeight, beamSpacing ?? BeamSpacing, isSpandrel ?? IsSpandrel, edgeDistance ?? EdgeDistance,
                studs ?? Studs, deckType ?? DeckType, deckRibHeight ?? DeckRibHeight, deckRibWidth ?? DeckRibWidth,
                deckRibSpacing ?? DeckRibSpacing, deckWeight ?? DeckWeight);

        /// <summary>
        /// Each of these returns a new object through With and leaves this one unchanged. A builder
        /// must store the result, for example builder.CompositeBeamParameters = p.WithFc(5), for
        /// the change to take effect.
        /// </summary>
        public CompositeBeamParameters WithConstructionType(CompositeConstructionType value) => With(constructionType: value);
        public CompositeBeamParameters WithFc(double value) => With(fc: value);
        public CompositeBeamParameters WithSlabThickness(double value) => With(slabThickness: value);
        public CompositeBeamParameters WithConcreteWeight(ConcreteWeight value) => With(concreteWeight: value);
        public CompositeBeamParameters WithBeamSpacing(double value) => With(beamSpacing: value);
        public CompositeBeamParameters WithIsSpandrel(bool value) => With(isSpandrel: value);
        public CompositeBeamParameters WithEdgeDistance(double value) => With(edgeDistance: value);
        public CompositeBeamParameters WithStuds(StudParameters value) => With(studs: value);
        public CompositeBeamParameters WithDeckType(MetalDeck value) => With(deckType: value);
        public CompositeBeamParameters WithDeckRibHeight(double value) => With(deckRibHeight: value);
        public CompositeBeamParameters WithDeckRibWidth(double value) => With(deckRibWidth: value);
        public CompositeBeamParameters WithDeckRibSpacing(double value) => With(deckRibSpacing: value);
        public CompositeBeamParameters WithDeckWeight(double value) => With(deckWeight: value);
    }

    #endregion

    /// <summary>
    /// The warping (advanced torsion) check of a member and the restraint at its ends.
    /// </summary>
    public sealed class TorsionParameters
    {
        /// <summary>
        /// Holds whether the advanced torsion check runs and the warping restraint at each end.
        /// StartBC and EndBC are independent, so a member can be fixed at one end and free at the
        /// other.
        /// </summary>
        public TorsionParameters(bool performAdvancedTorsion, TorsionBC startBC, TorsionBC endBC)
        {
            PerformAdvancedTorsion = performAdvancedTorsion;
            StartBC = startBC;
            EndBC = endBC;
        }

        public bool PerformAdvancedTorsion { get; }
        public TorsionBC StartBC { get; }
        public TorsionBC EndBC { get; }

        /// <summary>
        /// Like the other With methods, each returns a new object with one field replaced. A holder
        /// must store the result for the change to take effect.
        /// </summary>
        public TorsionParameters WithAdvancedTorsionCheck(bool value) => new TorsionParameters(value, StartBC, EndBC);
        public TorsionParameters WithStartBC(TorsionBC value) => new TorsionParameters(PerformAdvancedTorsion, value, EndBC);
        public TorsionParameters WithEndBC(TorsionBC value) => new TorsionParameters(PerformAdvancedTorsion, StartBC, value);
    }

    /// <summary>
    /// The design parameters of a steel member.
    /// </summary>
    public sealed class SteelParameters
    {
        /// <summary>
        /// The editable copy of a member's steel parameters. Overrides (Fy, Cb, HSS tdes) are
        /// null when the design works them out; CompositeBeamParameters is null for a plain beam.
        /// </summary>
        public sealed class Builder : IMemberParametersBuilder
        {
            /// <summary>
            /// Copies all twelve settings one by one. A property added to Builder must also be
            /// copied here, or a copied builder gets that property's default instead. The
            /// reference-typed settings are shared rather than cloned, which is harmless because
            /// the shown types cannot be changed after construction.
            /// </summary>
            public Builder(Builder other)
            {
                CodeType = other.CodeType;
                // Null here means a plain, non-composite beam, and the copy keeps it null.
                CompositeBeamParameters = other.CompositeBeamParameters;
                SeismicCompact2005 = other.SeismicCompact2005;
                SeismicDuctileType = other.SeismicDuctileType;
                MaterialRy = other.MaterialRy;
                CheckConstrainedFTB = other.CheckConstrainedFTB;
                Fy = other.Fy;
                Cb = other.Cb;
                HSStdes = other.HSStdes;
                TorsionParameters = other.TorsionParameters;
                Bracing = other.Bracing;
                WeakDeflection = other.WeakDeflection;
            }

            public SteelCodes.Specification CodeType { get; set; }
            public CompositeBeamParameters CompositeBeamParameters { get; set; }
            /// <summary>
            /// The 2005 compactness setting and the ductility setting are both stored and copied
            /// whatever CodeType holds, so switching editions does not reset either one.
            /// </summary>
            public SeismicCompact2005 SeismicCompact2005 { get; set; }
            public SeismicDuctility2010 SeismicDuctileType { get; set; }
            /// <summary>
            /// Unlike the nullable overrides below, this setting always has a value; its default is
            /// 0 until it is set.
            /// </summary>
            public double MaterialRy { get; set; }
            public bool CheckConstrainedFTB { get; set; }
            public double? Fy { get; set; }
            public double? Cb { get; set; }
            public double? HSStdes { get; set; }
            public TorsionParameters TorsionParameters { get; set; }
            /// <summary>
            /// The value is immutable, so changing a brace's torsional restraint means assigning
            /// the result of Bracing.WithTorsionalRestraint back here.
            /// </summary>
            public Bracing Bracing { get; set; }
            /// <summary>
            /// Implements IMemberParametersBuilder, so the base panel can read and replace these
            /// limits without knowing the member is steel. To change one limit, assign the result
            /// of a With method, for example WeakDeflection.WithLive(360).
            /// </summary>
            public DeflectionLimits WeakDeflection { get; set; }
        }
    }
}
