/*
 * Groups the Check results for every design load with the detailing checks of one welded flange
 * plate connection, through the shared Set base.
 */
using System.Collections.Generic;

namespace IXRARIX.VAConnect.WeldedFlangePlate
{
    public class CheckSet : Set<WeldedFlangePlateDetailsLS, Check, Check.LS>
    {
        // ------------------------------------------------------------------------------------------------------------
        public CheckSet(WeldedFlangePlateDetailsLS detailing, IEnumerable<Check> results)
            : base(detailing, results)
        {
        }
    }
}
