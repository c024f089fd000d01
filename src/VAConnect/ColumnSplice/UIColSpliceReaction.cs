/*
 * Exposes a service-level connection load to the property view as four named values. Each value is
 * read and written through the base UILoad by its global degree of freedom.
 */
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Units;

namespace IXRARIX.VAConnect.ColumnSplice
{
    public class UIColSpliceReaction : UILoad
    {
        /// <summary>
        /// The arguments reach the base constructor in the order service case, then load.
        /// </summary>
        public UIColSpliceReaction(ConnectionLoad l, ConnectionServiceCase s) : base(s, l) { }

        [Units(ETUnit.FORCE_UNIT),
        System.ComponentModel.Description("The shear force applied to the connection in the global X-direction")]
        public double Fx
        {
            // Fx, Fy and Fz map to the translations DX, DY and DZ, and Mx maps to the rotation RX;
            // no other degrees of freedom are exposed by this class.
            get => Get(GlobalDOF.DX);
            set => Set(GlobalDOF.DX, value);
        }

        [Units(ETUnit.FORCE_UNIT),
        System.ComponentModel.Description("The shear force applied to the connection in the global Y-direction")]
        public double Fy
        {
            get => Get(GlobalDOF.DY);
            set => Set(GlobalDOF.DY, value);
        }

        [Units(ETUnit.FORCE_UNIT),
        System.ComponentModel.Description("The axial force applied to the connection in the global Z-direction. Note," +
            " a positive value indicates the column is in tension.")]
        public double Fz
        {
            get => Get(GlobalDOF.DZ);
            set => Set(GlobalDOF.DZ, value);
        }

        [Units(ETUnit.MOMENT_UNIT),
        System.ComponentModel.Description("The moment applied to the connection about the global X-direction")]
        public double Mx
        {
            get => Get(GlobalDOF.RX);
            set => Set(GlobalDOF.RX, value);
        }
    }
}
