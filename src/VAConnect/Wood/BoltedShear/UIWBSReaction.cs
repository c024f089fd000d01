/*
 * Exposes a connection load on the side member as two editable forces for the UI: Axial reads and
 * writes the DX component and Shear the DY component, both through the base load's Get and Set.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Units;

namespace IXRARIX.VAConnect.Wood.BoltedShear {
  public class UIWBSReaction : UILoad {

    public UIWBSReaction(ConnectionLoad l, ConnectionServiceCase s) : base(s, l) {}

    [Units(ETUnit.FORCE_UNIT)]
    [Description("The axial force applied to the side member in its local coordinates (Tension = positive).")]
    public double Axial {
      get => Get(GlobalDOF.DX);
      set => Set(GlobalDOF.DX, value);
    }

    [Description("The shear force applied to the side member in its local coordinates.")]
    [Units(ETUnit.FORCE_UNIT)]
    public double Shear {
      get => Get(GlobalDOF.DY);
      set => Set(GlobalDOF.DY, value);
    }
  }
}
