/*
 * Holds the settings a wood member design reads: the NDS edition, the adjustment-factor keys,
 * product and loading kinds, per-factor settings, service conditions and section reductions.
 * CFactors, CData and ConfigurationParameters never change after construction; each With method
 * returns a new instance with one field replaced and the rest copied. WoodParameters.Builder is
 * the mutable side, a flat set of properties that the design-parameter panels copy and edit, and
 * because its nested objects are immutable, a copy can share them with the builder it came from.
 */
using System.Collections.Generic;
using System.Collections.Immutable;

namespace IXRARIX.Design.Members.Wood
{
    #region Codes and enums

    /// <summary>
    /// The wood design specifications (NDS editions).
    /// </summary>
    public static class WoodCodes
    {
        public enum Specification
        {
            NDS2015,
            NDS2018
        }

        public static IReadOnlyList<Specification> Specifications { get; } = new[] { Specification.NDS2015, Specification.NDS2018 };

        /// <summary>
        /// Only NDS2015 is tested, so NDS2018 and any other value both show as NDS 2018.
        /// </summary>
        public static string Name(Specification spec) => spec == Specification.NDS2015 ? "NDS 2015" : "NDS 2018";
    }

    /// <summary>
    /// The adjustment factors of the NDS that a member design applies to reference design values.
    /// </summary>
    public enum CFactor
    {
        /// <summary>
        /// Each member is a key of CFactors; a factor with no entry there counts as calculated.
        /// </summary>
        CM,
        Ctemp,
        Cincising,
        Cr,
        CT,
        Cb,
        CF,
        CI,
        CL,
        CP,
        CV,
        Cc,
        Ccs,
        Cct,
        Cfu,
        Cls,
        Cvr
    }

    /// <summary>
    /// The kind of wood product a member is.
    /// </summary>
    public enum WoodBeamType
    {
        /// <summary>
        /// ASD picks its material-dependent factors from the material's interfaces, such as IGlulam
        /// and ILumber, not from this kind.
        /// </summary>
        SawnLumber,
        Glulam,
        StructuralCompositeLumber,
        RoundTimberPole,
        RoundTimberPile
    }

    /// <summary>
    /// The loading of a bending member, which sets its effective length (NDS Table 3.3.3).
    /// </summary>
    public enum LoadingPattern
    {
        UniformLoad,
        ConcentratedAtCenter,
        ConcentratedAtThirdPoints,
        Cantilever,
        AnyLoad
    }

    /// <summary>
    /// KM of the buckling stiffness factor CT (NDS 4.4.2): 2300 for wood seasoned to 19% or less
    /// when the plywood is attached, 1200 for unseasoned or partially seasoned wood.
    /// </summary>
    public enum WoodKM
    {
        Seasoned,
        Unseasoned
    }

    #endregion

    /// <summary>
    /// The setting of each adjustment factor; a factor not set is calculated.
    /// </summary>
    public sealed class CFactors
    {
        /// <summary>
        /// Starts empty, so Info returns Calculate for every factor; any other CFactors comes from
        /// WithOverride on this one or on one derived from it.
        /// </summary>
        public static readonly CFactors AllCalculated = new CFactors(ImmutableDictionary<CFactor, CFactorInfo>.Empty);

        private readonly ImmutableDictionary<CFactor, CFactorInfo> mInfos;

        private CFactors(ImmutableDictionary<CFactor, CFactorInfo> infos)
        {
            mInfos = infos;
        }

        /// <summary>
        /// A missing key falls back to the shared Calculate instance. Example:
        /// AllCalculated.WithOverride(CFactor.CM, CFactorInfo.Override(0.85)) gives 0.85 as
        /// Info(CFactor.CM).Value, while Info(CFactor.CF) is still Calculate with a null Value.
        /// </summary>
        public CFactorInfo Info(CFactor factor) => mInfos.TryGetValue(factor, out var info) ? info : CFactorInfo.Calculate;

        /// <summary>
        /// True only for the Override option; an explicit Ignore or Calculate entry counts as not
        /// overridden.
        /// </summary>
        public bool IsFactorOverriden(CFactor factor) => Info(factor).UseOption == CFactorOption.Override;

        /// <summary>
        /// Stores any CFactorInfo, Ignore and Calculate included; SetItem replaces an existing
        /// entry for the factor, and the receiver keeps its own dictionary unchanged.
        /// </summary>
        public CFactors WithOverride(CFactor factor, CFactorInfo info) => new CFactors(mInfos.SetItem(factor, info));
    }

    /// <summary>
    /// The service conditions of a member and its factor settings.
    /// </summary>
    public sealed class CData
    {
        /// <summary>
        /// Values are stored as given; every With method below routes its change back through this
        /// constructor.
        /// </summary>
        public CData(CFactors factors, WoodMoisture moistureCondition, WoodTemp temperature, WoodKM km, bool slendernessLimitIncrease)
        {
            Factors = factors;
            MoistureCondition = moistureCondition;
            Temperature = temperature;
            KM = km;
            SlendernessLimitIncrease = slendernessLimitIncrease;
        }

        public CFactors Factors { get; }
        public WoodMoisture MoistureCondition { get; }
        public WoodTemp Temperature { get; }
        public WoodKM KM { get; }
        /// <summary>
        /// Whether the compression slenderness limit may be raised during construction.
        /// </summary>
        public bool SlendernessLimitIncrease { get; }

        /// <summary>
        /// To change one factor, build a new CFactors with WithOverride and wrap it here; the old
        /// CData and CFactors keep their settings.
        /// </summary>
        public CData WithFactors(CFactors factors) => new CData(factors, MoistureCondition, Temperature, KM, SlendernessLimitIncrease);
        public CData WithMoisture(WoodMoisture moisture) => new CData(Factors, moisture, Temperature, KM, SlendernessLimitIncrease);
        public CData WithTemperature(WoodTemp temperature) => new CData(Factors, MoistureCondition, temperature, KM, SlendernessLimitIncrease);
        public CData WithKM(WoodKM km) => new CData(Factors, MoistureCondition, Temperature, km, SlendernessLimitIncrease);
        public CData WithSlendernessLimitIncrease(bool increase) => new CData(Factors, MoistureCondition, Temperature, KM, increase);
    }

    /// <summary>
    /// The holes and notches that reduce a member's section.
    /// </summary>
    public sealed class ConfigurationParameters
    {
        /// <summary>
        /// Stores the values as given, with no range checks on the bolt count, hole diameter or
        /// notch sizes.
        /// </summary>
        public ConfigurationParameters(bool useBoltHoleReduction, int numBolts, double boltHoleDiameter, bool hasMultiPieceLams,
            NotchType notchType, double notchDepth, double notchOffset)
        {
            UseBoltHoleReduction = useBoltHoleReduction;
            NumBolts = numBolts;
            BoltHoleDiameter = boltHoleDiameter;
            HasMultiPieceLams = hasMultiPieceLams;
            NotchType = notchType;
            NotchDepth = notchDepth;
            NotchOffset = notchOffset;
        }

        public bool UseBoltHoleReduction { get; }
        public int NumBolts { get; }
        public double BoltHoleDiameter { get; }
        public bool HasMultiPieceLams { get; }
        public NotchType NotchType { get; }
        public double NotchDepth { get; }
        /// <summary>
        /// The distance e from the support's inner edge to a compression-face notch.
        /// </summary>
        public double NotchOffset { get; }

        /// <summary>
        /// Each With method passes the current values back to the constructor with one argument
        /// swapped, so these calls must follow the constructor's argument order.
        /// </summary>
        public ConfigurationParameters WithBoltHoleReduction(bool value) => new ConfigurationParameters(value, NumBolts, BoltHoleDiameter, HasMultiPieceLams, NotchType, NotchDepth, NotchOffset);
        public ConfigurationParameters WithNumBolts(int value) => new ConfigurationParameters(UseBoltHoleReduction, value, BoltHoleDiameter, HasMultiPieceLams, NotchType, NotchDepth, NotchOffset);
        public ConfigurationParameters WithBoltHoleDiameter(double value) => new ConfigurationParameters(UseBoltHoleReduction, NumBolts, value, HasMultiPieceLams, NotchType, NotchDepth, NotchOffset);
        public ConfigurationParameters WithMultiPieceLams(bool value) => new ConfigurationParameters(UseBoltHoleReduction, NumBolts, BoltHoleDiameter, value, NotchType, NotchDepth, NotchOffset);
        public ConfigurationParameters WithNotchType(NotchType value) => new ConfigurationParameters(UseBoltHoleReduction, NumBolts, BoltHoleDiameter, HasMultiPieceLams, value, NotchDepth, NotchOffset);
        public ConfigurationParameters WithNotchDepth(double value) => new ConfigurationParameters(UseBoltHoleReduction, NumBolts, BoltHoleDiameter, HasMultiPieceLams, NotchType, value, NotchOffset);
        public ConfigurationParameters WithNotchOffset(double value) => new ConfigurationParameters(UseBoltHoleReduction, NumBolts, BoltHoleDiameter, HasMultiPieceLams, NotchType, NotchDepth, value);
    }

    /// <summary>
    /// The design parameters of a wood member.
    /// </summary>
    public sealed class WoodParameters
    {
        /// <summary>
        /// The editable copy of a member's wood parameters. Lbi, Ft and Fcp are null unless the
        /// user overrides them.
        /// </summary>
        public sealed class Builder : IMemberParametersBuilder
        {
            /// <summary>
            /// Copies every property one by one; a property added to Builder but left out here
            /// would come back at its default in each copy, so an edited template would drop it.
            /// CData and Configuration are immutable, so the copy can share them, and the panel
            /// setters in UIDesignParameters replace WeakDeflection rather than change it.
            /// </summary>
            public Builder(Builder other)
            {
                CodeType = other.CodeType;
                BeamType = other.BeamType;
                LoadingPattern = other.LoadingPattern;
                ConditionTreatment = other.ConditionTreatment;
                CData = other.CData;
                Configuration = other.Configuration;
                Lbi = other.Lbi;
                Ft = other.Ft;
                Fcp = other.Fcp;
                BearingLengthStart = other.BearingLengthStart;
                BearingLengthEnd = other.BearingLengthEnd;
                CheckBearingAtStart = other.CheckBearingAtStart;
                CheckBearingAtEnd = other.CheckBearingAtEnd;
                BearingForceIsVy = other.BearingForceIsVy;
                CalcStartShearAtD = other.CalcStartShearAtD;
                CalcEndShearAtD = other.CalcEndShearAtD;
                NeglectBeamStringerSizeConstraints = other.NeglectBeamStringerSizeConstraints;
                PolePileGroupCount = other.PolePileGroupCount;
                TensionFlangeOnBottom = other.TensionFlangeOnBottom;
                WeakDeflection = other.WeakDeflection;
            }

            public WoodCodes.Specification CodeType { get; set; }
            public WoodBeamType BeamType { get; set; }
            public LoadingPattern LoadingPattern { get; set; }
            public ConditionTreatment ConditionTreatment { get; set; }
            public CData CData { get; set; }
            public ConfigurationParameters Configuration { get; set; }
            public double? Lbi { get; set; }
            public double? Ft { get; set; }
            public double? Fcp { get; set; }
            public double BearingLengthStart { get; set; }
            public double BearingLengthEnd { get; set; }
            public bool CheckBearingAtStart { get; set; }
            public bool CheckBearingAtEnd { get; set; }
            public bool BearingForceIsVy { get; set; }
            public bool CalcStartShearAtD { get; set; }
            public bool CalcEndShearAtD { get; set; }
            public bool NeglectBeamStringerSizeConstraints { get; set; }
            public int PolePileGroupCount { get; set; }
            public bool TensionFlangeOnBottom { get; set; }
            /// <summary>
            /// Read and replaced by the weak-axis deflection setters of UIDesignParameters, which
            /// build the new limits from the original's through WithType, WithLive and the like.
            /// </summary>
            public DeflectionLimits WeakDeflection { get; set; }
        }
    }
}
