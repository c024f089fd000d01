/*
 * Specializes Set for the double-angle bolted detailing, its Check results and Check.LS limit
 * states.
 */
using System.Collections.Generic;

namespace IXRARIX.VAConnect.DoubleAngleBolted
{
	public class CheckSet : Set<DoubleAngleBoltedDetailingLS, Check, Check.LS>
	{
        #region Life Cycle
        public CheckSet(DoubleAngleBoltedDetailingLS detailing, IEnumerable<Check> results) : base(detailing, results)
		{
		}
        #endregion
    }
}
