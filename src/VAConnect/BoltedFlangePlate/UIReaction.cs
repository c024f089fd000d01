/*
 * Wraps one connection load and its service case as an editable UI view, with shear, axial force
 * and moment each read and written through the base Get and Set on a single global degree of
 * freedom.
 */
using System.ComponentModel;

using IXRARIX.Core.Engineering;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.VAConnect.BoltedFlangePlate {
  class UIReaction : UILoad {
    public UIReaction(ConnectionLoad reac, ConnectionServiceCase sc) : base(sc, reac) { }

    [Description("Shear force applied to the connection")]
    [Units(Core.Units.ETUnit.FORCE_UNIT)]
    public double Fv {
      // Shear is stored on the DY component.
      get { return Get(GlobalDOF.DY); }
      set { Set(GlobalDOF.DY, value); }
    }

    [Description("Axial force applied to the connection")]
    [Units(Core.Units.ETUnit.FORCE_UNIT)]
    public double Fa {
      get { return Get(GlobalDOF.DX); }
      set { Set(GlobalDOF.DX, value); }
    }

    [Description("Moment applied to the connection")]
    [Units(Core.Units.ETUnit.MOMENT_UNIT)]
    public double Mz {
      // Moment is stored on the RZ rotation component.
      get { return Get(GlobalDOF.RZ); }
      set { Set(GlobalDOF.RZ, value); }
    }
  }
}
