/*
 * Bundles the four shear limit states checked for one load key and direction into a single
 * read-only result. The constructor copies the load metadata from the first limit state and
 * asserts that all four agree on it. It then derives the governing unity, the controlling limit
 * state, and which pryout check represents the case. AnchorageDesignSet compares Unity across
 * these objects to pick its controlling shear result.
 */
namespace IXRARIX.VAConnect;

using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;

public class AnchorageShearDesign
{
    public readonly int LoadKey;
    public readonly string LoadCombination;
    public readonly string LoadSet;

    public readonly bool IsPositive;
    public readonly Cartesian Direction;

    public readonly double Unity;
    public readonly BoltShearLS BoltShear;
    public readonly GroupShearBreakoutLS GroupShearBreakout;
    public readonly SingleShearPryoutLS SinglePryout;
    public readonly GroupShearPryoutLS GroupPryout;

    public readonly IEnumerable<AnchorageLS> LimitStates;
    public readonly AnchorageLS ControllingLimitState;
    public readonly AnchorageLS BreakoutLimitState;
    public readonly AnchorageLS PryoutLimitState;

    public AnchorageShearDesign(BoltShearLS boltShear, GroupShearBreakoutLS groupBreakout, SingleShearPryoutLS singlePryout, GroupShearPryoutLS groupPryout)
    {
        Debugging.AssertObject(boltShear, "boltShear sent to AnchorageShearDesign");
        Debugging.AssertObject(groupBreakout, "groupBreakout sent to AnchorageShearDesign");
        Debugging.AssertObject(singlePryout, "singlePryout sent to AnchorageShearDesign");
        Debugging.AssertObject(groupPryout, "groupPryout sent to AnchorageShearDesign");

        BoltShear = boltShear;
        GroupShearBreakout = groupBreakout;
        SinglePryout = singlePryout;
        GroupPryout = groupPryout;

        // The order of this list matters: ties on unity resolve to the earliest entry.
        LimitStates = new List<AnchorageLS>()
        {
            BoltShear, GroupShearBreakout, SinglePryout, GroupPryout
        };

        // Only the first limit state is visited because of the break below; it supplies the
        // metadata and is then checked against all four, itself included.
        foreach (AnchorageLS ls in LimitStates)
        {
            LoadCombination = ls.LoadCombination;
            LoadSet = ls.LoadSet;
            LoadKey = ls.LoadKey;

            Direction = ls.Direction;
            // The direction may be any axis except Z.
            Debugging.AssertCondition(Direction != Cartesian.Z, "bad direction in AnchorageShearDesign");

            IsPositive = ls.IsPositiveDirection;

            foreach (AnchorageLS lsCheck in LimitStates)
            {
                Debugging.AssertCondition(lsCheck.LoadCombination == LoadCombination, "mismatched combo in AnchorageShearDesign");
                Debugging.AssertCondition(lsCheck.LoadSet == LoadSet, "mismatched load set in AnchorageShearDesign");
                Debugging.AssertCondition(lsCheck.LoadKey == LoadKey, "mismatched load key in AnchorageShearDesign");
                Debugging.AssertCondition(lsCheck.Direction == Direction, "mismatched direction in AnchorageShearDesign");
                Debugging.AssertCondition(lsCheck.IsPositiveDirection == IsPositive, "mismatched sign in AnchorageShearDesign");
            }

            break;
        }

        // For example, unity values 0.4, 0.9, 0.7, 0.9 give Unity 0.9, and the First search then
        // picks GroupShearBreakout because it comes before GroupPryout.
        Unity = LimitStates.Select(ls => ls.UnityValue).Max();

        ControllingLimitState = LimitStates.First(ls => DoubleUtility.Equals(ls.UnityValue, Unity));

        BreakoutLimitState = GroupShearBreakout;

        PryoutLimitState = GroupPryout;
        // Group pryout is used when it applies; otherwise single pryout stands in, and it is
        // asserted to apply.
        if (!GroupPryout.Applies)
        {
            PryoutLimitState = SinglePryout;
            Debugging.AssertCondition(SinglePryout.Applies, "one one the shear pryout limit states must apply");
        }

    }
}
