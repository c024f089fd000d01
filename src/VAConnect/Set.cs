/*
 * Pairs one detailing limit state with a list of per-load connection checks and picks the
 * controlling check by comparing each check's controlling limit state. Lookups take a load key,
 * where -1 selects the controlling result. Per-state lookups pass through DetailedLs, so states
 * that do not apply come back as null. Groups reshapes the results into one list per limit-state
 * position, followed by the detailing.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;

namespace IXRARIX.VAConnect
{
    public class Set<TDetailing, TCheck, LS>
        where TDetailing : BaseLS
        where TCheck : ConnectionCheck<LS>
    {
        public TDetailing Detailing { get; }
        public IReadOnlyList<TCheck> Results { get; }
        public TCheck ControllingDesign { get; }

        public Set(TDetailing detailing, IEnumerable<TCheck> results)
        {
            Debugging.AssertObject(detailing, "detailing sent to Set");
            Detailing = detailing;
            Debugging.AssertObject(results, "results sent to Set");
            Results = results.ToImmutableArray();
            Debugging.AssertCondition(Results.All(r => r != null), "null design in ShearTabDesignSet");
            Debugging.AssertCondition(!Results.Select(r => r.LoadKey).HasDuplicates(), "duplicate load keys in ShearTabDesignSet");
            // With no results, ControllingDesign stays null, so DesignResult(-1) then returns null
            // as well.
            ControllingDesign = Results.Any() ? Results.MaxBy(r => r.ControllingLimitState, CompareControllingLS.Instance) : default;
        }

        public IEnumerable<BaseLS> LimitStates => Results.SelectMany(s => s.LimitStates).Append(Detailing);

        internal static BaseLS DetailedLs(BaseLS l)
        {
            // Returns the state only when Applies is true; both a null state and a state that does
            // not apply give null.
            return l?.Applies != true ? null : l;
        }

        public Dictionary<LS, BaseLS> DetailedDesignResult(int loadKey, IEnumerable<LS> limits)
        {
            if (loadKey == -1)
            {
                return limits.ToDictionary(i => i, ls => DetailedLs(ControllingLimitState(ls)));
            }
            // A load key with no matching result gives a null entry for every requested limit.
            return limits.ToDictionary(i => i, ls => DetailedLs(Results.FirstOrDefault(r => r.LoadKey == loadKey)?[ls]));
        }

        public BaseLS ControllingLimitState(LS type)
        {
            var all = Results.Select(r => r[type]).ToArray();
            // Returns null when there are no results, instead of taking Max over an empty
            // sequence.
            return !all.Any() ? (BaseLS) null : all.Max(CompareControllingLS.Instance);
        }

        /// <summary>
        /// Design result for the requested load key
        /// LoadKey of -1 is special to mean the ControllingDesign
        /// </summary>
        public TCheck DesignResult(int loadKey)
        {
            return loadKey != -1 ? Results.FirstOrDefault(r => r.LoadKey == loadKey) : ControllingDesign;
        }

        public IReadOnlyList<IReadOnlyList<BaseLS>> Groups()
        {
            var details = new List<BaseLS>(Detailing.SequenceOne());
            if (!Results.Any())
            {
                return new[] { details }.ToList();
            }

            List<BaseLS> Funk(int i)
            {
                return Results.Select(r => r.LimitStates[i]).ToList();
            }

            // Uses the first check's count, so every check must list the same number of limit
            // states in the same order. Example: three checks of two states each give two lists of
            // three, then the detailing list.
            return Enumerable.Range(0, Results[0].LimitStates.Count).Select(Funk).Append(details).ToList();
        }
    }
}
