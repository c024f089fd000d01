/*
 * Defines the enums for wood moisture, temperature, factor options, round-timber conditioning and
 * notches, and gives the property grid cached value lists and display names for these and for the
 * beam type, loading pattern and KM enums. Each list sits in a Lazy and is built on the first read
 * of its property, then reused. Moisture and temperature names come from switches that throw on an
 * unlisted value, CFactorOption uses the member name, KM uses a fixed text, and the rest go
 * through GetNiceName.
 */
using System;
using System.Collections.Generic;
using IXRARIX.Core.Utility;

namespace IXRARIX.Design.Members.Wood
{
    /// <summary>
    /// Moisture content of wood: dry is at most 19% (16% for glued laminated timber), wet is above.
    /// </summary>
    public enum WoodMoisture
    {
        Dry,
        Wet
    }

    /// <summary>
    /// Sustained temperature range of NDS 2.3.3 and 11.3.4: up to 100°F, up to 125°F, up to
    /// 150°F.
    /// </summary>
    public enum WoodTemp
    {
        /// <summary>
        /// Cool is the only range ASD leaves unreduced for tension; Warm and Hot pick different
        /// shear factors depending on moisture.
        /// </summary>
        Cool,
        Warm,
        Hot
    }

    /// <summary>
    /// How an adjustment factor is taken: worked out, left at 1.0, or given by the user.
    /// </summary>
    public enum CFactorOption
    {
        /// <summary>
        /// These member numbers are what CFactorInfo.Write stores as a short, so new options belong
        /// at the end. Ignore, being zero, is this enum's default value, while CFactors treats a
        /// factor with no entry as Calculate.
        /// </summary>
        Ignore,
        Calculate,
        Override
    }

    /// <summary>
    /// Conditioning of round timber before treatment (NDS 6.3.5).
    /// </summary>
    public enum ConditionTreatment
    {
        AirDried
    }

    public enum NotchType
    {
        /// <summary>
        /// None is the zero default, so a parameter set that never sets the notch type is
        /// unnotched.
        /// </summary>
        None,
        TensionFace,
        CompressionFace
    }

    /// <summary>
    /// Lists and display names of the wood parameter enums, for the property grid's drop-downs.
    /// </summary>
    public static class WoodParameterEnums
    {
        private static readonly Lazy<IReadOnlyList<WoodMoisture>> mWoodMoistures = EnumHelpers.BuildLazyCollection<WoodMoisture>();
        private static readonly Lazy<IReadOnlyList<WoodTemp>> mWoodTemps = EnumHelpers.BuildLazyCollection<WoodTemp>();
        private static readonly Lazy<IReadOnlyList<CFactorOption>> mCFactorOptions = EnumHelpers.BuildLazyCollection<CFactorOption>();

        private static readonly Lazy<IReadOnlyList<WoodBeamType>> mBeamTypes = EnumHelpers.BuildLazyCollection<WoodBeamType>();
        private static readonly Lazy<IReadOnlyList<LoadingPattern>> mLoadingPatterns = EnumHelpers.BuildLazyCollection<LoadingPattern>();
        private static readonly Lazy<IReadOnlyList<NotchType>> mNotchTypes = EnumHelpers.BuildLazyCollection<NotchType>();
        private static readonly Lazy<IReadOnlyList<ConditionTreatment>> mConditionTreatments = EnumHelpers.BuildLazyCollection<ConditionTreatment>();
        private static readonly Lazy<IReadOnlyList<WoodKM>> mWoodKMs = EnumHelpers.BuildLazyCollection<WoodKM>();

        public static IReadOnlyList<WoodBeamType> BeamTypes => mBeamTypes.Value;
        public static IReadOnlyList<LoadingPattern> LoadingPatterns => mLoadingPatterns.Value;
        public static IReadOnlyList<NotchType> NotchTypes => mNotchTypes.Value;
        public static IReadOnlyList<ConditionTreatment> ConditionTreatments => mConditionTreatments.Value;
        public static IReadOnlyList<WoodKM> WoodKMs => mWoodKMs.Value;
        public static IReadOnlyList<WoodMoisture> WoodMoistures => mWoodMoistures.Value;
        public static IReadOnlyList<WoodTemp> WoodTemps => mWoodTemps.Value;
        public static IReadOnlyList<CFactorOption> CFactorOptions => mCFactorOptions.Value;

        public static string Name(WoodMoisture moisture)
        {
            switch (moisture)
            {
                case WoodMoisture.Dry:
                    return "Dry";
                case WoodMoisture.Wet:
                    return "Wet";
                default:
                    // Reached only by a value outside Dry and Wet, for example an enum member with
                    // no case here.
                    throw new IXRARIXException("added a new WoodMoisture");
            }
        }

        public static string Name(WoodTemp temperature)
        {
            switch (temperature)
            {
                case WoodTemp.Cool:
                    return "T ≤ 100°F";
                case WoodTemp.Warm:
                    return "100°F < T ≤ 125°F";
                case WoodTemp.Hot:
                    return "125°F < T ≤ 150°F";
                default:
                    throw new IXRARIXException("added a new WoodTemp");
            }
        }

        /// <summary>
        /// Uses the member name as written, so the grid shows Ignore, Calculate and Override.
        /// </summary>
        public static string Name(CFactorOption option) => option.ToString();

        public static string Name(WoodBeamType beamType) => beamType.GetNiceName();

        public static string Name(LoadingPattern pattern) => pattern.GetNiceName();

        public static string Name(NotchType notch) => notch.GetNiceName();

        public static string Name(ConditionTreatment treatment) => treatment.GetNiceName();

        /// <summary>
        /// Only Seasoned gets the seasoned label; Unseasoned, or any value not named in the enum,
        /// shows the 1200 text.
        /// </summary>
        public static string Name(WoodKM km) => km == WoodKM.Seasoned ? "Seasoned (KM = 2300)" : "Unseasoned (KM = 1200)";
    }
}
