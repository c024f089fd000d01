/*
 * Presents a connection load as three named values with force and moment units. Fv reads and
 * writes DY, Fa reads and writes DX and Mz reads and writes RZ, each through the base Get and Set.
 */
using System.ComponentModel;
using IXRARIX.Core.Units;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.VAConnect.ShearTab;
using IXRARIX.Data.Preferences;

namespace IXRARIX.VAConnect.WeldedFlangePlate {
	// Just a mirror of reac with better units.
	class UIReaction : UILoad {
		public UIReaction(ConnectionLoad reac, ConnectionServiceCase sc) : base(sc, reac) {
		}

		[Units(ETUnit.FORCE_UNIT)]
		[Description("Shear force applied to the connection")]
		public double Fv {
			get { return Get(GlobalDOF.DY); }
			set { Set(GlobalDOF.DY, value); }
		}

		[Units(ETUnit.FORCE_UNIT)]
		[Description("Axial force applied to the connection")]
		public double Fa {
			get { return Get(GlobalDOF.DX); }
			set { Set(GlobalDOF.DX, value); }
		}

		[Units(ETUnit.MOMENT_UNIT)]
		[Description("Moment applied to the connection")]
		public double Mz {
			get { return Get(GlobalDOF.RZ); }
			set { Set(GlobalDOF.RZ, value); }
		}
	}
}
