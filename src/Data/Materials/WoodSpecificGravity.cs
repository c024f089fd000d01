/*
 * Looks up the specific gravity of a wood by its species name in a fixed table. The table's keys
 * are normalized once, when the type initializes, by Key, and each lookup normalizes the species
 * the same way, so spelling differences in case, spaces and punctuation still match.
 * SpecificGravity reads the species from whichever wood interface the object implements. A wood of
 * any other kind, or a species not in the table, throws. Wood.Gamma calls this, so an unknown
 * species makes the wood's weight throw too.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Utility;

namespace IXRARIX.Data.Materials
{
    /// <summary>
    /// The specific gravity G of a wood species combination, from NDS Table 12.3.3A (oven-dry
    /// weight and volume). It sets the dowel bearing strength, withdrawal and pull-through values
    /// of fasteners in the wood.
    /// </summary>
    public static class WoodSpecificGravity
    {
        /// <summary>
        /// NDS Table 12.3.3A, keyed by species name with case, spaces and punctuation ignored.
        /// </summary>
        private static readonly IReadOnlyDictionary<string, double> sTable = new Dictionary<string, double>
        {
            { "Alaska Cedar", 0.47 },
            { "Alaska Hemlock", 0.46 },
            { "Alaska Spruce", 0.41 },
            { "Alaska Yellow Cedar", 0.46 },
            { "Aspen", 0.39 },
            { "Balsam Fir", 0.36 },
            { "Beech-Birch-Hickory", 0.71 },
            { "Coast Sitka Spruce", 0.39 },
            { "Cottonwood", 0.41 },
            { "Douglas Fir-Larch", 0.50 },
            { "Douglas Fir-Larch (North)", 0.49 },
            { "Douglas Fir-South", 0.46 },
            { "Eastern Hemlock", 0.41 },
            { "Eastern Hemlock-Balsam Fir", 0.36 },
            { "Eastern Hemlock-Tamarack", 0.41 },
            { "Eastern Hemlock-Tamarack (North)", 0.47 },
            { "Eastern Softwoods", 0.36 },
            { "Eastern Spruce", 0.41 },
            { "Eastern White Pine", 0.36 },
            { "Hem-Fir", 0.43 },
            { "Hem-Fir (North)", 0.46 },
            { "Mixed Maple", 0.55 },
            { "Mixed Oak", 0.68 },
            { "Mixed Southern Pine", 0.51 },
            { "Mountain Hemlock", 0.47 },
            { "Northern Pine", 0.42 },
            { "Northern Red Oak", 0.68 },
            { "Northern Species", 0.35 },
            { "Northern White Cedar", 0.31 },
            { "Ponderosa Pine", 0.43 },
            { "Red Maple", 0.58 },
            { "Red Oak", 0.67 },
            { "Red Pine", 0.44 },
            { "Redwood, close grain", 0.44 },
            { "Redwood, open grain", 0.37 },
            { "Sitka Spruce", 0.43 },
            { "Southern Pine", 0.55 },
            { "Spruce-Pine-Fir", 0.42 },
            { "Spruce-Pine-Fir (South)", 0.36 },
            { "Western Cedars", 0.36 },
            { "Western Cedars (North)", 0.35 },
            { "Western Hemlock", 0.47 },
            { "Western Hemlock (North)", 0.46 },
            { "Western White Pine", 0.40 },
            { "Western Woods", 0.36 },
            { "White Oak", 0.73 },
            { "Yellow Cedar", 0.43 },
            { "Yellow Poplar", 0.46 },
        }.ToDictionary(p => Key(p.Key), p => p.Value);

        /// <summary>
        /// Two entries that normalize to the same key make ToDictionary throw when the type
        /// initializes, so any added species must stay distinct once normalized.
        /// </summary>
        public static double SpecificGravity(this IWood wood)
        {
            // The first interface the wood matches supplies the species; a wood matching none gets
            // null.
            string species = wood switch
            {
                ILumber lumber => lumber.Species,
                ITimber timber => timber.Species,
                IPilesAndPoles pole => pole.Species,
                IGlulamSoftwoodBending glulam => glulam.Species,
                _ => null
            };
            // The null check must come first, because Key would throw on null. For example,
            // "Douglas Fir-Larch" becomes "douglasfirlarch" and gives 0.50.
            if (species != null && sTable.TryGetValue(Key(species), out double g))
            {
                return g;
            }
            // When no species was found, the message shows empty quotes.
            throw new IXRARIXException($"No specific gravity is known for the wood species '{species}'.");
        }

        /// <summary>
        /// Keeps only letters and digits, lowercased invariantly: "Hem-Fir (North)" becomes
        /// "hemfirnorth".
        /// </summary>
        private static string Key(string species) =>
                new string(species.Where(char.IsLetterOrDigit).Select(char.ToLowerInvariant).ToArray());
    }
}
