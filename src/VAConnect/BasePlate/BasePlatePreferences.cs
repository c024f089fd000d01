/*
 * Declares the base plate preference items as shared static instances and returns them, in a fixed
 * order, as one sequence. Each item pairs a display label with a value. Physical items also carry
 * a unit kind and a positive-value range. Option items choose from lists in Utilities and show
 * each choice through Utilities.Name.
 */
using IXRARIX.Data.Preferences;
using IXRARIX.Core.Units;
using System.Collections.Generic;
using System;

namespace IXRARIX.VAConnect.BasePlate
{
    public static class BasePlatePreferences
    {
        public static readonly PhysicalPreference ConcreteFc = new PhysicalPreference("Concrete F'c", 3.0, ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE);
        public static readonly BoolPreference CrackedConcrete = new BoolPreference("Cracked Concrete", true);
        public static readonly BoolPreference HasGrout = new BoolPreference("Has Grout", false);
        public static readonly PhysicalPreference GroutStrength = new PhysicalPreference("Grout Compressive Strength", 3.0, ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE);
        /// <summary>
        /// Option items pass an integer to the constructor alongside their choice list, and the
        /// lambda turns each enum value into its display text.
        /// </summary>
        public static readonly OptionPreference<AnchorType> AnchorType = new OptionPreference<AnchorType>("Anchor Type", 1, Utilities.AnchorTypes, t => Utilities.Name(t));
        public static readonly OptionPreference<NutType> NutType = new OptionPreference<NutType>("Anchor Nut Type", 3, Utilities.NutTypes, t => Utilities.Name(t));
        public static readonly PhysicalPreference BoltFu = new PhysicalPreference("Bolt Fu", 58.0, ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE);
        public static readonly PhysicalPreference BoltFy = new PhysicalPreference("Bolt Fy", 36.0, ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE);
        public static readonly BoolPreference DuctileBolt = new BoolPreference("Ductile Bolts", true);
        public static readonly PhysicalPreference PlateThickness = new PhysicalPreference("Plate Thickness", 0.5, ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE);
        public static readonly PhysicalPreference PlateFy = new PhysicalPreference("Plate Fy", 36.0, ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE);
        /// <summary>
        /// Unlike the other boolean items, this one is displayed as yes/no and carries a question
        /// as its prompt.
        /// </summary>
        public static readonly BoolPreference WeldedToBP = new BoolPreference("Welded to Base Plate", false, BoolPreference.Display.YesNo, "Are the anchor bolts welded to the base plate?");
        public static readonly OptionPreference<TensionReinforcing> TensionReinforcment = new OptionPreference<TensionReinforcing>("Tension Reinf. Type", 0, Utilities.TensionReinfTypes, t => Utilities.Name(t));
        public static readonly OptionPreference<ShearReinforcing> ShearReinforcment = new OptionPreference<ShearReinforcing>("Shear Reinf. Type", 0, Utilities.ShearReinfTypes, t => Utilities.Name(t));

        /// <summary>
        /// Yields the same static instances on every enumeration. The order differs from the
        /// declaration order above, with the bolt strengths ahead of anchor and nut type, and this
        /// is the order callers iterating the sequence see.
        /// </summary>
        public static IEnumerable<IPreferenceItem> Preferences()
        {
            yield return ConcreteFc;
            yield return CrackedConcrete;
            yield return HasGrout;
            yield return GroutStrength;
            yield return BoltFu;
            yield return BoltFy;
            yield return AnchorType;
            yield return NutType;
            yield return DuctileBolt;
            yield return PlateThickness;
            yield return PlateFy;
            yield return WeldedToBP;
            yield return TensionReinforcment;
            yield return ShearReinforcment;
        }
    }
}
