using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;

namespace IXRARIX.VAConnect
{
    /// <summary>
    /// ConnectionCheck is a verification of a connection for a particular set of loads
    /// It stores the ControllingLimitState as well as the results for all relevant LS
    /// </summary>
    public abstract class ConnectionCheck<LS>
    {
        private readonly ImmutableDictionary<LS, BaseLS> mLimits;


        /// <summary>Ordered limit states for a design check</summary>
        public IReadOnlyList<BaseLS> LimitStates { get; }
        /// <summary>
        /// LimitState of the design
        /// </summary>
        public BaseLS ControllingLimitState { get; }

        /// <summary>
        /// Throws KeyNotFoundException if the check was not built with this limit-state type.
        /// </summary>
        public BaseLS this[LS state] => mLimits[state];

        protected ConnectionCheck(params (LS, BaseLS)[] states)
        {
            // Keyed by limit-state type; a repeated key makes ToImmutableDictionary throw, so each
            // type may appear only once.
            mLimits = states.ToImmutableDictionary(i => i.Item1, i => i.Item2);
            // Keeps the order of the constructor arguments, which Set.Groups relies on to align
            // results by index.
            LimitStates = states.Select(x => x.Item2).ToImmutableArray();
            Debugging.AssertCondition(LimitStates.Count > 0, "empty limit states in Check");
            Debugging.AssertCondition(LimitStates.All(l => l != null), "null limit state in ConnectionCheck");
            // All limit states must share one combination, load set and load key, since the
            // properties below read them from the first entry only.
            Debugging.AssertCondition(!LimitStates.Select(l => l.LoadCombination).Varies(), "mismatched combo in ConnectionCheck");
            Debugging.AssertCondition(!LimitStates.Select(l => l.LoadSet).Varies(), "mismatched load set in ConnectionCheck");
            Debugging.AssertCondition(!LimitStates.Select(l => l.LoadKey).Varies(), "mismatched load key in ConnectionCheck");
            // The governing result is whichever limit state CompareControllingLS ranks highest,
            // not simply the largest unity value.
            ControllingLimitState = LimitStates.Max(CompareControllingLS.Instance);
        }

        /// <summary>
        /// Index 0 is always present because the constructor asserts at least one limit state.
        /// </summary>
        public int LoadKey => LimitStates[0].LoadKey;

        public string LoadCombination => LimitStates[0].LoadCombination;

        public string LoadSet => LimitStates[0].LoadSet;

        /// <summary>
        /// unity check of controlling result
        /// </summary>
        public double Unity => ControllingLimitState.UnityValue;

    }
}
