/*
 * Describes the moisture, temperature and factor settings used to adjust wood connection
 * capacities. It answers the IWoodParameters queries with either fixed values or values drawn from
 * the held CFactorData. The two shared instances differ only in their CFactorData, and both assume
 * dry fabrication and service moisture and a cool temperature. An override property returns a
 * number to impose a factor, or null to let the factor be evaluated. GetOverride and
 * GetOverrideOrIgnore choose between these by asking the CFactorData whether the factor is
 * overridden or ignored.
 */
using System;
using IXRARIX.Core.Utility;
using IXRARIX.Design.Members.Wood;

namespace IXRARIX.VAConnect.Design.Wood
{
    public sealed class CParameters : IWoodParameters
    {
        private static readonly CParameters sDefault =
                new CParameters(
                        cFactorData: CFactorData.Default,
                        fabricationMoisture: WoodMoisture.Dry,
                        serviceMoisture: WoodMoisture.Dry,
                        temperature: WoodTemp.Cool);

        private static readonly CParameters sWithdrawal =
                new CParameters(
                        cFactorData: CFactorData.WithdrawalDefault,
                        fabricationMoisture: WoodMoisture.Dry,
                        serviceMoisture: WoodMoisture.Dry,
                        temperature: WoodTemp.Cool);

        private readonly CFactorData mFactors;
        private readonly WoodMoisture mFabricationMoisture;
        private readonly WoodMoisture mServiceMoisture;
        private readonly WoodTemp mTemperature;

        public static CParameters Default => sDefault;
        public static CParameters WithdrawalDefault => sWithdrawal;

        public CParameters(CFactorData cFactorData, WoodMoisture fabricationMoisture,
                           WoodMoisture serviceMoisture, WoodTemp temperature)
        {
            mFactors = cFactorData;
            mFabricationMoisture = fabricationMoisture;
            mServiceMoisture = serviceMoisture;
            mTemperature = temperature;
        }

        /// <summary>
        /// Each builder receives this instance as its starting point.
        /// </summary>
        public LateralCParametersBuilder ToLateralBuilder() => new LateralCParametersBuilder(this);
        public WithdrawalCParametersBuilder ToWithdrawalBuilder() => new WithdrawalCParametersBuilder(this);

        public CFactorData Factors => mFactors;
        public WoodMoisture FabricationMoisture => mFabricationMoisture;
        public WoodMoisture ServiceMoisture => mServiceMoisture;
        public WoodTemp Temperature => mTemperature;

        /// <summary>
        /// True whenever the factor's option is anything other than Calculate.
        /// </summary>
        public bool IsIgnoreOrOverride(ConnectionCFactor c) => Factors.Info(c).UseOption != CFactorOption.Calculate;
        public string IsValid() => Factors.IsValid();

        public override bool Equals(object obj) => Equals(obj as CParameters);
        /// <summary>
        /// Uses only the two moisture values, which Equals also compares, so equal instances always
        /// share a hash code. Instances that differ only in factors or temperature get the same
        /// hash.
        /// </summary>
        public override int GetHashCode() => (int)FabricationMoisture + (int)ServiceMoisture;
        /// <summary>
        /// Factors are compared with ==, so this result depends on how CFactorData defines that
        /// operator.
        /// </summary>
        public bool Equals(CParameters other) =>
                other != null &&
                Factors == other.Factors &&
                FabricationMoisture == other.FabricationMoisture &&
                ServiceMoisture == other.ServiceMoisture &&
                Temperature == other.Temperature;

        public static bool operator ==(CParameters a, CParameters b)
        {
            // Casting to object compares references and keeps these checks from calling this
            // operator again, which would recurse.
            if ((object)a == (object)b) { return true; }
            if ((object)a == null || (object)b == null) { return false; }
            return a.Equals(b);
        }
        public static bool operator !=(CParameters a, CParameters b) => !(a == b);

        /// <summary>
        /// Reports the service moisture, not the fabrication moisture, as the moisture condition.
        /// </summary>
        public WoodMoisture MoistureCondition => ServiceMoisture;
        /// <summary>
        /// Fixed answers follow: air-dried treatment, no inflection length and no notch, with notch
        /// depth and offset both 1.0.
        /// </summary>
        public ConditionTreatment ConditionTreatment => ConditionTreatment.AirDried;
        public double? LengthBetweenInflections => null;
        public NotchType NotchType => NotchType.None;
        public double NotchDepth => 1.0;
        public double NotchOffset => 1.0;

        // we get overrides as needed, but evaluate CMmethod and Ctmethod if not overridden
        public double? CMOverride => GetOverride(ConnectionCFactor.CM);
        public double? CtempOverride => GetOverride(ConnectionCFactor.Ct);

        // not override or evaluate = ignore, so return 1
        public double? CincisingOverride => GetOverrideOrIgnore(ConnectionCFactor.Cincising);
        public double? CvrOverride => 0.72; // this is always assumed to be overridden
        public double? CctOverride => 1.0; // not applicable
        public double? CFOverride => GetOverrideOrIgnore(ConnectionCFactor.CF);
        public double? CVOverride => 1.0; // not applicable

        /// <summary>
        /// Reads the value from Factors.Info only when the factor is marked overridden; otherwise
        /// null tells the caller to evaluate it.
        /// </summary>
        private double? GetOverride(ConnectionCFactor c) =>
                Factors.IsFactorOverriden(c)
                        ? Factors.Info(c).Value // these may be internally overridden
                        : null;

        /// <summary>
        /// Checks for an override first, then for ignore. With Cincising ignored and not
        /// overridden, GetOverride gives null and this returns 1.0, while a factor that is neither
        /// overridden nor ignored gives null.
        /// </summary>
        private double? GetOverrideOrIgnore(ConnectionCFactor c)
        {
            var over = GetOverride(c);
            if (over != null) { return over; }
            return Factors.IsFactorIgnore(c) ? 1.0 : null;
        }
    }

}
