namespace IXRARIX.Data.Load
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using IXRARIX.Core.Interfaces;

    /// <summary>
    /// Keeps the enabled building codes and generates their combinations from the service cases
    /// that take part in building codes and hold loads. Wind and seismic cases are taken one at a
    /// time with both signs; the seismic factor is rho (or Omega for the overstrength
    /// combinations, seismic design category C and up) of each horizontal axis, and with a type 5
    /// irregularity in category C and up two seismic cases combine 100% and 30% (ASCE 7-16
    /// 12.5.3). Live load patterns give one combination per pattern. Equal combinations are made
    /// once.
    /// </summary>
    public class BuildingCodeManager<T> where T : BaseData, IServiceCase
    {
        #region private variables

        private const int VERSION = 20240515;
        private const double ORTHOGONAL_FACTOR = 0.3;

        private readonly ICodeCombinationCriteria mCriteria;
        private readonly Func<BaseFactoredCombination<T>> mFactory;
        private readonly List<string> mEnabledCodes;
        private readonly List<BaseFactoredCombination<T>> mCodeCombinations;

        #endregion

        #region constructors

        /// <summary>
        /// The factory makes the empty combinations that are filled here. No notional load cases
        /// are generated, so addNotionalLoads is not kept.
        /// </summary>
        public BuildingCodeManager(ICodeCombinationCriteria criteria, Func<BaseFactoredCombination<T>> factory, bool addNotionalLoads)
        {
            mCriteria = criteria;
            mFactory = factory;
            mEnabledCodes = new List<string>();
            mCodeCombinations = new List<BaseFactoredCombination<T>>();
        }

        #endregion

        #region public library

        public IEnumerable<string> BuildingCodeNames => BuildingCodes.Combos.BuildingCodeNames;

        public List<BaseFactoredCombination<T>> CodeCombinations => mCodeCombinations;

        public CombinationType CodeCombinationType(string code) => BuildingCodes.Combos.CodeCombinationType(code);

        public bool IsBuildingCodeEnabled(string code) => mEnabledCodes.Contains(code);

        /// <summary>
        /// A name that no code has stays disabled.
        /// </summary>
        public void EnableBuildingCode(string code, IEnumerable<T> serviceCases, IEnumerable<double> notionalFactors)
        {
            if (!BuildingCodes.Combos.Contains(code) || mEnabledCodes.Contains(code))
            {
                return;
            }

            mEnabledCodes.Add(code);
            RegenerateBuildingCodeEquations(serviceCases, notionalFactors);
        }

        public void DisableBuildingCode(string code)
        {
            mEnabledCodes.Remove(code);
            mCodeCombinations.RemoveAll(c => c.CodeName == code);
        }

        public void RegenerateBuildingCodeEquations(IEnumerable<T> serviceCases, IEnumerable<double> notionalFactors)
        {
            var cases = serviceCases.Where(sc => sc.IncludeInBuildingCodes && !sc.IsEmpty).ToList();
            mCodeCombinations.Clear();
            foreach (string code in mEnabledCodes)
            {
                Generate(code, cases);
            }
        }

        /// <summary>
        /// Writes the enabled code names; the combinations are generated again after reading.
        /// </summary>
        public void Write(BinaryWriter stream, bool writeCombinations)
        {
            stream.Write(VERSION);
            stream.Write(mEnabledCodes.Count);
            foreach (string code in mEnabledCodes)
            {
                stream.Write(code);
            }

            stream.Write(VERSION);
        }

        /// <summary>
        /// Enables the codes read that are still known; combos are the current code combinations,
        /// empty until the next regeneration.
        /// </summary>
        public void Read(BinaryReader stream, IReadReference project, out List<BaseFactoredCombination<T>> combos)
        {
            int version = ReadFile.CheckVersion(stream, "BuildingCodeManager", VERSION);
            mEnabledCodes.Clear();
            mCodeCombinations.Clear();
            int count = stream.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                string code = stream.ReadString();
                if (BuildingCodes.Combos.Contains(code) && !mEnabledCodes.Contains(code))
                {
                    mEnabledCodes.Add(code);
                }
            }

            ReadFile.DoubleCheckVersion(stream, version);
            combos = mCodeCombinations.ToList();
        }

        #endregion

        #region private library

        private void Generate(string code, List<T> cases)
        {
            var made = new HashSet<string>();
            bool overstrength = mCriteria.SeismicDesignCategory >= SeismicDesignCategory.C;
            foreach (var template in BuildingCodes.Combos.Templates(code).Where(t => overstrength || !t.IsOverstrength))
            {
                var combinations = new List<Dictionary<T, double>>();
                foreach (var choice in Product(template.Terms))
                {
                    var variants = choice.Select(t => Expand(t.Symbol, t.Factor, cases)).ToList();
                    if (variants.Any(v => v == null))
                    {
                        continue;
                    }

                    foreach (var parts in Product(variants))
                    {
                        var factors = new Dictionary<T, double>();
                        foreach (var cf in parts.SelectMany(p => p))
                        {
                            factors[cf.Key] = factors.TryGetValue(cf.Key, out double f) ? f + cf.Value : cf.Value;
                        }

                        foreach (var zero in factors.Where(cf => Math.Abs(cf.Value) < 1e-9).ToList())
                        {
                            factors.Remove(zero.Key);
                        }

                        if (factors.Count > 0 && made.Add(Signature(factors, cases)))
                        {
                            combinations.Add(factors);
                        }
                    }
                }

                for (int i = 0; i < combinations.Count; i++)
                {
                    var combo = mFactory();
                    combo.Name = combinations.Count == 1 ? template.Name : template.Name + "-" + (i + 1);
                    combo.CodeName = code;
                    combo.CombinationType = BuildingCodes.Combos.CodeCombinationType(code);
                    combo.IsAutoGenerated = true;
                    combo.IncludeInAnalysis = true;
                    foreach (var cf in cases.Where(combinations[i].ContainsKey))
                    {
                        combo.AddServiceCase(cf, combinations[i][cf]);
                    }

                    mCodeCombinations.Add(combo);
                }
            }
        }

        /// <summary>
        /// The ways one load symbol enters a combination, each a set of case factors; null when the
        /// symbol is wind or seismic and no case has it, so the combination is not made.
        /// </summary>
        private List<Dictionary<T, double>> Expand(string symbol, double factor, List<T> cases)
        {
            switch (symbol)
            {
                case "Ev":
                    return new List<Dictionary<T, double>> { Cases(cases, LoadSource.Dead_Loads).ToDictionary(sc => sc, sc => factor * mCriteria.SDS) };
                case "W":
                    var wind = cases.Where(sc => LoadUtilities.IsWindSource(sc.LoadSource)).ToList();
                    return wind.Count == 0 ? null : wind.SelectMany(sc => new[] { factor, -factor }
                        .Select(f => new Dictionary<T, double> { { sc, f } })).ToList();
                case "E":
                case BuildingCodes.OverstrengthSymbol:
                    return Seismic(factor, symbol == BuildingCodes.OverstrengthSymbol, cases);
                default:
                    return Patterns(Cases(cases, Source(symbol)), factor);
            }
        }

        /// <summary>
        /// Cases without a pattern always act; each pattern number adds its own cases in a
        /// combination of its own.
        /// </summary>
        private static List<Dictionary<T, double>> Patterns(List<T> cases, double factor)
        {
            var always = cases.Where(sc => sc.LoadPattern == 0).ToList();
            var patterns = cases.Select(sc => sc.LoadPattern).Where(p => p > 0).Distinct().ToList();
            if (patterns.Count == 0)
            {
                return new List<Dictionary<T, double>> { always.ToDictionary(sc => sc, sc => factor) };
            }

            return patterns.Select(p => always.Concat(cases.Where(sc => sc.LoadPattern == p)).ToDictionary(sc => sc, sc => factor)).ToList();
        }

        /// <summary>
        /// Each seismic case along each horizontal axis with both signs, scaled by that axis's rho
        /// (or Omega); with the orthogonal rule, every other seismic case adds 30% along the other
        /// axis.
        /// </summary>
        private List<Dictionary<T, double>> Seismic(double factor, bool overstrength, List<T> cases)
        {
            var seismic = cases.Where(sc => LoadUtilities.IsSeismicSource(sc.LoadSource)).ToList();
            if (seismic.Count == 0)
            {
                return null;
            }

            var axes = HorizontalFactors(overstrength);
            bool orthogonal = seismic.Count > 1 && mCriteria.Type5Irregularity
                && mCriteria.SeismicDesignCategory >= SeismicDesignCategory.C;
            var signs = new[] { 1.0, -1.0 };
            var result = new List<Dictionary<T, double>>();
            foreach (var primary in seismic)
            {
                for (int axis = 0; axis < axes.Count; axis++)
                {
                    foreach (double sign in signs)
                    {
                        if (!orthogonal)
                        {
                            result.Add(new Dictionary<T, double> { { primary, sign * factor * axes[axis] } });
                            continue;
                        }

                        foreach (var other in seismic.Where(sc => sc != primary))
                        {
                            foreach (double otherSign in signs)
                            {
                                result.Add(new Dictionary<T, double>
                                {
                                    { primary, sign * factor * axes[axis] },
                                    { other, otherSign * ORTHOGONAL_FACTOR * factor * axes[axes.Count - 1 - axis] },
                                });
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Rho (or Omega) of the two axes other than the vertical one.
        /// </summary>
        private List<double> HorizontalFactors(bool overstrength)
        {
            var factors = new List<double>();
            if (mCriteria.VerticalDirection != Cartesian.X)
            {
                factors.Add(overstrength ? mCriteria.OmegaX : mCriteria.RhoX);
            }

            if (mCriteria.VerticalDirection != Cartesian.Y)
            {
                factors.Add(overstrength ? mCriteria.OmegaY : mCriteria.RhoY);
            }

            if (mCriteria.VerticalDirection != Cartesian.Z)
            {
                factors.Add(overstrength ? mCriteria.OmegaZ : mCriteria.RhoZ);
            }

            return factors;
        }

        private static LoadSource Source(string symbol)
        {
            switch (symbol)
            {
                case "D": return LoadSource.Dead_Loads;
                case "L": return LoadSource.Live_Loads;
                case "Lr": return LoadSource.Roof_Live_Loads;
                case "S": return LoadSource.Snow_Loads;
                case "R": return LoadSource.Rain_Loads;
                default: throw new ArgumentException("Unknown load symbol '" + symbol + "' in the building code combinations.");
            }
        }

        private static List<T> Cases(List<T> cases, LoadSource source) => cases.Where(sc => sc.LoadSource == source).ToList();

        private static string Signature(Dictionary<T, double> factors, List<T> cases)
            => string.Join(";", cases.Where(factors.ContainsKey)
                .Select(sc => cases.IndexOf(sc) + ":" + factors[sc].ToString("0.######", CultureInfo.InvariantCulture)));

        /// <summary>
        /// Every way of taking one item from each list, in order.
        /// </summary>
        private static IEnumerable<List<TItem>> Product<TItem>(IEnumerable<IEnumerable<TItem>> lists)
        {
            IEnumerable<List<TItem>> result = new[] { new List<TItem>() };
            foreach (var list in lists)
            {
                var items = list.ToList();
                result = result.SelectMany(prefix => items.Select(item => new List<TItem>(prefix) { item })).ToList();
            }

            return result;
        }

        #endregion
    }
}
