/*
 * Adds GetProject to VAC, which returns Project cast with as, so it gives null when there is no
 * project or the project is not welded-bolted.
 */
using IXRARIX.Core.Utility;
using IXRARIX.Core.Units;
using System.Windows.Media.Media3D;
using IXRARIX.VAConnect.ShearTab;

namespace IXRARIX.VAConnect.DoubleAngleWeldedBolted
{
    static public class Extensions
    {
        static public IDoubleAngleWeldedBoltedProject GetProject( this VAC controller )
        {
            return controller.Project as IDoubleAngleWeldedBoltedProject;
        }
    }
}
