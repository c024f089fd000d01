/*
 * Exposes connection loads to the property grid. One class edits a service-level shear and moment
 * stored by degree of freedom, and the other shows a strength-level load as read-only values.
 */
using Utility = IXRARIX.Core.Utility;
using Units = IXRARIX.Core.Units;
using Engineering = IXRARIX.Core.Engineering;

namespace IXRARIX.VAConnect.BoltedEndPlate
{
    public class UIBEPReaction : UILoad
    {
        /// <summary>
        /// The two arguments are passed to the base in the reverse order of this constructor's
        /// parameters.
        /// </summary>
        public UIBEPReaction ( ConnectionLoad l, ConnectionServiceCase s )
            : base ( s, l )
        { }

        [System.ComponentModel.Description ( "Shear force applied to the connection" )]
        [Utility.Reflection.Units ( Units.ETUnit.FORCE_UNIT )]
        public double Fv
        {
            // Shear maps to the DY degree of freedom and the moment to RZ. Both reading and
            // writing go through the base load's Get and Set.
            get { return Get ( Engineering.GlobalDOF.DY ); }
            set { Set ( Engineering.GlobalDOF.DY, value ); }
        }

        [System.ComponentModel.Description ( "Moment applied to the connection" )]
        [Utility.Reflection.Units ( Units.ETUnit.MOMENT_UNIT )]
        public double Mz
        {
            get { return Get ( Engineering.GlobalDOF.RZ ); }
            set { Set ( Engineering.GlobalDOF.RZ, value ); }
        }
    }


    public class UIBEPUltimateReaction
    {
        /// <summary>
        /// Every property reads straight from this wrapped load; nothing here is cached or
        /// editable.
        /// </summary>
        private readonly UltimateLoad mOriginal;

        public UIBEPUltimateReaction ( UltimateLoad reaction )
        {
            this.mOriginal = reaction;
        }

        [System.ComponentModel.DisplayName ( "Load Key" )]
        public string LoadKey
        {
            // The key is shown as text through its ToString.
            get { return mOriginal.Key.ToString (); }
        }

        [System.ComponentModel.DisplayName ( "Load Combination" )]
        public string LoadCombination
        {
            get { return mOriginal.LoadCombination; }
        }

        [System.ComponentModel.DisplayName ( "Load Set" )]
        [System.ComponentModel.Description ( "The set this load belongs to" )]
        public string LoadSet
        {
            get { return mOriginal.LoadSet; }
        }

        [System.ComponentModel.DisplayName ( "Fvu" )]
        [Utility.Reflection.Units ( Units.ETUnit.FORCE_UNIT, Units.ETUnitRange.ANY_VALUE )]
        [System.ComponentModel.Description ( "Strength level shear force." )]
        public double Fv
        {
             // Shown as Fvu but taken from the load's Fyu value.
             get { return mOriginal.Fyu; }
         }

        [Utility.Reflection.Units ( Units.ETUnit.MOMENT_UNIT, Units.ETUnitRange.ANY_VALUE )]
        [System.ComponentModel.DisplayName ( "Mzu" )]
        [System.ComponentModel.Description ( "Strength level moment." )]
        public double Mz
        {
            get { return mOriginal.Mzu; }
        }
    }
}
