/*
 * Gathers six anchorage tension limit-state checks computed for one load case and picks the
 * governing results from them. The constructor is the only place any state is set, and every field
 * is readonly. Debug assertions check that all six checks share one load combination, load set and
 * load key. The overall controlling check is the applicable one with the highest unity, with
 * separate picks for breakout and blowout. Unity reports the controlling value.
 */
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Utility;

namespace IXRARIX.VAConnect
{
    public class AnchorageTensionDesign
    {
        #region Fields

        /// <summary>
        /// Load identity copied from the first entry of LimitStates, which is the bolt tension
        /// check.
        /// </summary>
        public readonly string LoadCombination;
        public readonly string LoadSet;
        public readonly int LoadKey;

        /// <summary>
        /// Null when none of the six checks applies.
        /// </summary>
        public readonly AnchorageLS ControllingLimitState;
        public readonly AnchorageLS BreakoutLimitState;
        public readonly AnchorageLS BlowoutLimitState;

        public readonly BoltTensionLS BoltTension;
        public readonly SingleTensionBreakoutLS SingleTensionBreakout;
        public readonly GroupTensionBreakoutLS GroupTensionBreakout;
        public readonly ConcretePulloutLS PullOut;
        public readonly SingleSideBlowoutLS SingleBlowout;
        public readonly GroupSideBlowoutLS GroupBlowout;

        /// <summary>
        /// Holds the six checks in a fixed order, from bolt tension through group blowout.
        /// </summary>
        public readonly IEnumerable<AnchorageLS> LimitStates;

        #endregion

        #region Properties

        /// <summary>
        /// Falls back to 0 when no check applies.
        /// </summary>
        public double Unity => ControllingLimitState?.UnityValue ?? 0;

        #endregion

        #region Constructors

        public AnchorageTensionDesign(BoltTensionLS boltTension, SingleTensionBreakoutLS singleBreakout, GroupTensionBreakoutLS groupBreakout,
            ConcretePulloutLS pullOut, SingleSideBlowoutLS singleBlowout, GroupSideBlowoutLS groupBlowout)
        {
            Debugging.AssertObject(boltTension, nameof(boltTension) + " in " + nameof(AnchorageTensionDesign));
            Debugging.AssertObject(singleBreakout, nameof(singleBreakout) + " in " + nameof(AnchorageTensionDesign));
            Debugging.AssertObject(groupBreakout, nameof(groupBreakout) + " in " + nameof(AnchorageTensionDesign));
            Debugging.AssertObject(pullOut, nameof(pullOut) + " in " + nameof(AnchorageTensionDesign));
            Debugging.AssertObject(singleBlowout, nameof(singleBlowout) + " in " + nameof(AnchorageTensionDesign));
            Debugging.AssertObject(groupBlowout, nameof(groupBlowout) + " in " + nameof(AnchorageTensionDesign));

            BoltTension = boltTension;
            SingleTensionBreakout = singleBreakout;
            GroupTensionBreakout = groupBreakout;
            PullOut = pullOut;
            SingleBlowout = singleBlowout;
            GroupBlowout = groupBlowout;

            LimitStates = new List<AnchorageLS> { BoltTension, SingleTensionBreakout, GroupTensionBreakout, PullOut, SingleBlowout, GroupBlowout };

            // Runs once because of the break. It takes the first check's load identity, then
            // asserts that every check carries the same one.
            foreach (var ls in LimitStates)
            {
                LoadCombination = ls.LoadCombination;
                LoadSet = ls.LoadSet;
                LoadKey = ls.LoadKey;

                foreach (var limitState in LimitStates)
                {
                    Debugging.AssertCondition(limitState.LoadCombination == LoadCombination, "load combination not valid");
                    Debugging.AssertCondition(limitState.LoadSet == LoadSet, "load set not valid");
                    Debugging.AssertCondition(limitState.LoadKey == LoadKey, "load key not valid");
                }
                break;
            }

            var applicable = LimitStates.Where(ls => ls.Applies);
            // Checks that do not apply are skipped even if their unity is higher. For example,
            // with bolt 0.4, pullout 0.9 and a non-applying group blowout at 1.2, pullout controls
            // at 0.9.
            ControllingLimitState = applicable.Any() ? applicable.MaxBy(ls => ls.UnityValue) : null;

            // Single blowout is returned whenever the group case does not apply, group blowout when
            // only the group case applies; the larger unity is picked only when both apply.
            BlowoutLimitState = (!GroupBlowout.Applies) ?
                SingleBlowout
                : (SingleBlowout.Applies && SingleBlowout.UnityValue > GroupBlowout.UnityValue) ? SingleBlowout : GroupBlowout;

            // Group breakout is chosen whenever it applies, whatever its unity. Otherwise single
            // breakout is chosen.
            BreakoutLimitState = (!GroupTensionBreakout.Applies) ? SingleTensionBreakout : GroupTensionBreakout;
            // When group breakout does not apply, this requires single breakout to apply.
            Debugging.AssertCondition(BreakoutLimitState.Applies, "one one the tension breakout limit states must apply");
        }

        #endregion
    }
}
