using System.Collections.Generic;
using IXRARIX.Core.Units;

namespace IXRARIX.VAConnect.DoubleAngleWeldedBolted
{
	/// <summary>
	/// All of the limit states that are to be checked for a Double Angle Welded/Bolted connection
	/// </summary>
	public class CheckSet : Set<DoubleAngleWeldedBoltedDetailingLS, Check, Check.LS>
	{
        /// <summary>
        /// Constructor that takes a doubleangle welded/bolted detailing that will be sent into each element limit state check for the design
        /// </summary>
        /// <param name="detailing"></param>
        /// <param name="results"></param>
        public CheckSet(DoubleAngleWeldedBoltedDetailingLS detailing, IEnumerable<Check> results) : base(detailing, results)
		{
			
		}
	}
}
