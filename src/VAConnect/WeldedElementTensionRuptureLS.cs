/*
 * Tension rupture of a welded plate, where the shear lag factor U and a case label are worked out
 * from the weld geometry before the base constructor runs. ShearLagFactor and Cases branch the
 * same way: end welded or not, all elements connected or not, and zero weld length. That keeps the
 * value and the label passed to the base in step.
 */
using System;
using System.ComponentModel;
using IXRARIX.Core.Utility.Reflection;
using Microsoft.Reporting.WinForms;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core;

namespace IXRARIX.VAConnect
{
    [Summary( new[] { "LoadKey", "Ag", "An", "U", "ShearLagCase", "Ae", "Fu", "Ru", "PhiTimesCapacity", "UnityValue" } )]
    [DisplayName( "Plate Tension Rupture" )]
    public class WeldedElementTensionRuptureLS : ElementTensionRuptureLS
    {
        /// <summary>
        /// Shear lag from the weld length l, the width w and the eccentricity x̄ (AISC Table D3.1).
        /// </summary>
        public WeldedElementTensionRuptureLS( string element, double demand, double fu, double ag, double an, double l, double w, double xbar,
            bool endWelded, bool allElementsConnected, string loadset, string loadcombo, int loadkey )
            : base( element, demand, fu, ag, an, ShearLagFactor( endWelded, allElementsConnected, l, w, xbar ),
                Cases( endWelded, allElementsConnected, l ), loadset, loadcombo, loadkey )
        {
        }

        private static double ShearLagFactor( bool endWelded, bool allElementsConnected, double l, double w, double xbar )
        {
            if (endWelded)
            {
                if (allElementsConnected)
                {
                    return 1;
                }
                else
                {
                    // For a partly connected end weld, U = 1 - x̄/l, and a zero length falls back
                    // to 1 instead of dividing by zero.
                    return l == 0 ? 1 : 1 - xbar / l;
                }
            }
            else
            {
                // With no end weld, U = 3l²/(3l² + w²) x (1 - x̄/l), so l 6, w 4 and x̄ 0.5 give
                // 108/124 x 0.9167, about 0.798. A zero length gives 0, matching the No Welds
                // label.
                return l == 0 ? 0 : 3 * Math.Pow( l, 2 ) / (3 * Math.Pow( l, 2 ) + Math.Pow( w, 2 )) * (1 - xbar / l);
            }
        }

        private static string Cases( bool endWelded, bool allElementsConnected, double l )
        {
            if (endWelded)
            {
                if (allElementsConnected)
                {
                    return "Case 1";
                }
                else
                {
                    return l == 0 ? "Case 3" : "Case 2";
                }
            }
            else
            {
                return l == 0 ? "No Welds" : "Case 4";
            }
        }
    }
}
