using System;
using System.ComponentModel;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.VAConnect.Wood.BoltedShear
{
    /// <summary>
    /// A UI class for <see cref="UltimateLoad"/> for a <see cref="WoodBoltedShearProject"/> that can be
    /// bound to a data grid.
    /// </summary>
    public class UIWBSUltimateReaction
    {
        /// <summary>
        /// Wrapped load is kept by reference and every grid column reads it live, so edits to it
        /// show on the next refresh.
        /// </summary>
        private readonly UltimateLoad mOriginal;

        /// <summary>
        /// Create a new <see cref="UIWBSUltimateReaction"/>.
        /// </summary>
        /// <param name="reaction">The reaction to wrap.</param>
        public UIWBSUltimateReaction(UltimateLoad reaction)
        {
            // A null reaction is not checked here; it fails on first property access instead.
            mOriginal = reaction;
        }

        /// <summary>
        /// The unique key for the reaction for this load combination.
        /// </summary>
        [DisplayName("Load Key")]
        public string LoadKey => mOriginal.Key.ToString();

        /// <summary>
        /// The load combination that was passed in.
        /// </summary>
        [DisplayName("Load Combination")]
        public string LoadCombination => mOriginal.LoadCombination;

        /// <summary>
        /// The load set this load combination was found in.
        /// </summary>
        [DisplayName("Load Set")]
        [Description ("The set this load belongs to")]
        public string LoadSet => mOriginal.LoadSet;

        /// <summary>
        /// The axial force on the board, in global coordinates and load combination units. Tension is positive, and compression is negative.
        /// </summary>
        [DisplayName("Axial")]
        [Description("The service level axial force applied to the side member in its local coordinates (Tension = positive).")]
        [Units(Core.Units.ETUnit.FORCE_UNIT, Core.Units.ETUnitRange.ANY_VALUE)]
        public double Faxial => mOriginal.Fxu;

        /// <summary>
        /// The shear force on the board, in the connection unit, in the local coordinates on the front
        /// face of the side member.
        /// </summary>
        [DisplayName("Shear")]
        [Description("The service level shear force applied to the side member in its local coordinates.")]
        [Units(Core.Units.ETUnit.FORCE_UNIT, Core.Units.ETUnitRange.ANY_VALUE)]
        public double Fshear => mOriginal.Fyu;

        /// <summary>
        /// The resultant force on the side member. The square root of axial<sup>2</sup>+shear<sup>2</sup>.
        /// </summary>
        [DisplayName("Resultant")]
        [Description("Service level resultant force.")]
        [Units(Core.Units.ETUnit.FORCE_UNIT, Core.Units.ETUnitRange.ANY_VALUE)]
        public double Resultant => Math.Sqrt(Faxial * Faxial + Fshear * Fshear);
    }
}
