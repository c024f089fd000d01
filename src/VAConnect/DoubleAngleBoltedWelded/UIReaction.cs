/*
 * Grid wrapper for a service-level connection load. It exposes shear and axial force as properties
 * that read and write the load's DY and DX degrees of freedom through UILoad's Get and Set.
 */
using System.ComponentModel;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.VAConnect.DoubleAngleBoltedWelded;

namespace IXRARIX.VAConnect.DoubleAngleBoltedWelded
{
    public class UIReaction : UILoad
    {
        public UIReaction(ConnectionLoad reac, ConnectionServiceCase sc)
                : base(sc, reac)
        { }

        [Units(ETUnit.FORCE_UNIT),
        Description("Shear force applied to the connection")]
        public double Fv { get => Get(GlobalDOF.DY); set => Set(GlobalDOF.DY, value); }

        [Units(ETUnit.FORCE_UNIT),
        Description("Axial force applied to the connection")]
        public double Fa { get => Get(GlobalDOF.DX); set => Set(GlobalDOF.DX, value); }
    }
}
