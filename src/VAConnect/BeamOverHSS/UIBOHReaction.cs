/*
 * Exposes a connection service load to the UI as an axial force Fa and a moment Mz. Fa reads and
 * writes the load's DY component, and Mz reads and writes its RZ component, through the base Get
 * and Set.
 */
using System.ComponentModel;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.VAConnect.BeamOverHSS {

    public class UIBOHReaction : UILoad {
        /// <summary>
        /// The base constructor takes the service case first and the load second, the reverse of
        /// this constructor's parameters.
        /// </summary>
        public UIBOHReaction(ConnectionLoad l, ConnectionServiceCase s) : base(s, l) {
        }

        [Units(ETUnit.FORCE_UNIT)]
        [Description("Axial force applied to the connection")]
        public double Fa {
            get => Get(GlobalDOF.DY);
            set => this.Set(GlobalDOF.DY, value);
        }

        [Description("Moment applied to the connection")]
        [Units(ETUnit.MOMENT_UNIT)]
        public double Mz {
            get => Get(GlobalDOF.RZ);
            set => this.Set(GlobalDOF.RZ, value);
        }
    }
}
