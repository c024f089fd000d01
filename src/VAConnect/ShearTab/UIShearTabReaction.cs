/*
 * Exposes a connection load's shear and axial parts as editable properties. Fv reads and writes
 * the DY value and Fa the DX value through UILoad's Get and Set, matching the FShear and FAxial
 * mapping in ShearTabXML.
 */
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;
using System.ComponentModel;

namespace IXRARIX.VAConnect.ShearTab
{
    public class UIShearTabReaction : UILoad
    {
        [Units(ETUnit.FORCE_UNIT)]
        [Description("Shear force applied to the connection")]
        public double Fv
        {
            get
            {
                return Get(GlobalDOF.DY);
            }
            set
            {
                Set(GlobalDOF.DY, value);
            }
        }

        [Units(ETUnit.FORCE_UNIT)]
        [Description("Axial force applied to the connection")]
        public double Fa
        {
            get
            {
                return Get(GlobalDOF.DX);
            }
            set
            {
                Set(GlobalDOF.DX, value);
            }
        }

        public UIShearTabReaction(ConnectionLoad reac, ConnectionServiceCase sc)
            : base(sc, reac)
        {
        }
    }
}
