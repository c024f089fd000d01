using IXRARIX.Core.Utility;
using IXRARIX.Core.Shapes;
using IXRARIX.Core.Units;
using IXRARIX.SDS.Beam.Shear.DoubleAngleBolted;
using IXRARIX.SectionProperty;
using IXRARIX.UI.Geometry;
using IXRARIX.VAConnect.LS;
using System.Windows.Media.Media3D;
using IXRARIX.VAConnect.ShearTab;

namespace IXRARIX.VAConnect.DoubleAngleWeldedBolted
{
    static public class Extensions
    {
        /// <summary>
        /// Returns null when the open project is not a welded-bolted project, because of the "as"
        /// cast.
        /// </summary>
        static public IDoubleAngleWeldedBoltedProject GetProject( this VAC controller )
        {
            return controller.Project as IDoubleAngleWeldedBoltedProject;
        }
    }
}
