/*
 * Combines one load case's interaction check with its optional tension, X-shear and Y-shear
 * designs into a single read-only summary. The interaction limit state is required and supplies
 * the load key, load set and combination. Each non-null component design is checked with Debugging
 * asserts to share that identity, raises the governing Unity when its own is larger, and adds its
 * limit states. The LimitStates and Shear collections are built once, here in the constructor.
 */
using System;
using System.Collections.Generic;
using IXRARIX.Core.Utility;

namespace IXRARIX.VAConnect
{
    public class AnchorageDesign
    {
        public AnchorageDesign(AnchorageTensionDesign tension,
            AnchorageShearDesign shearX, AnchorageShearDesign shearY, AnchorageInteractionLS interaction)
        {
            TensionDesign = tension;
            ShearDesignX = shearX;
            ShearDesignY = shearY;
            Interaction = interaction;

            // Entries go in a fixed order: the interaction state first, then the tension, shear X
            // and shear Y limit states, each only when that design is present.
            List<AnchorageLS> combinedLimitSates = new List<AnchorageLS>();
            List<AnchorageShearDesign> shearDesigns = new List<AnchorageShearDesign>();

            Debugging.AssertObject(Interaction, "should always have interaction in AnchorageDesign");
            // Starts at one because the interaction counts, so the final assert needs at least one
            // of the three component designs to be non-null.
            int numDesigns = 1;
            Unity = Interaction.UnityValue;
            LoadSet = Interaction.LoadSet;
            LoadKey = Interaction.LoadKey;
            LoadCombination = Interaction.LoadCombination;

            combinedLimitSates.Add(Interaction);

            if (TensionDesign != null)
            {
                ++numDesigns;
                Debugging.AssertCondition(LoadSet == TensionDesign.LoadSet, "load sets should match");
                Debugging.AssertCondition(LoadKey == TensionDesign.LoadKey, "load keys should match");
                Debugging.AssertCondition(LoadCombination == TensionDesign.LoadCombination, "load combo should match");
                // Unity is the largest ratio seen so far; for example, interaction 0.6, tension
                // 0.8 and shear X 0.5 give 0.8.
                Unity = Math.Max(Unity, TensionDesign.Unity);
                combinedLimitSates.AddRange(TensionDesign.LimitStates);

            }
            if (ShearDesignX != null)
            {
                ++numDesigns;
                Debugging.AssertCondition(LoadSet == ShearDesignX.LoadSet, "load sets should match");
                Debugging.AssertCondition(LoadKey == ShearDesignX.LoadKey, "load keys should match");
                Debugging.AssertCondition(LoadCombination == ShearDesignX.LoadCombination, "load combo should match");
                Unity = Math.Max(Unity, ShearDesignX.Unity);
                combinedLimitSates.AddRange(ShearDesignX.LimitStates);
                shearDesigns.Add(ShearDesignX);
            }
            if (ShearDesignY != null)
            {
                ++numDesigns;
                Debugging.AssertCondition(LoadSet == ShearDesignY.LoadSet, "load sets should match");
                Debugging.AssertCondition(LoadKey == ShearDesignY.LoadKey, "load keys should match");
                Debugging.AssertCondition(LoadCombination == ShearDesignY.LoadCombination, "load combo should match");
                Unity = Math.Max(Unity, ShearDesignY.Unity);
                combinedLimitSates.AddRange(ShearDesignY.LimitStates);
                shearDesigns.Add(ShearDesignY);
            }
            Debugging.AssertCondition(numDesigns > 1, "one other desgin should not have been null in AnchorageDesign");
            LimitStates = combinedLimitSates;
            // Holds only the shear designs that were supplied, X before Y, so it may have zero,
            // one or two entries.
            Shear = shearDesigns;
        }


        public readonly int LoadKey;
        public readonly string LoadSet;
        public readonly string LoadCombination;
        public readonly double Unity;
        public readonly AnchorageTensionDesign TensionDesign;
        public readonly AnchorageShearDesign ShearDesignX;
        public readonly AnchorageShearDesign ShearDesignY;
        public readonly AnchorageInteractionLS Interaction;
        public readonly IEnumerable<AnchorageLS> LimitStates;
        public readonly IEnumerable<AnchorageShearDesign> Shear;
    }
}
