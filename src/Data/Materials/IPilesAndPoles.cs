/*
 * Declares pile and pole materials as ISolidWood, identified by species and designation.
 */
using IXRARIX.Core;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Units;

namespace IXRARIX.Data.Materials
{
	public interface IPilesAndPoles : ISolidWood
	{
		string Species { get; }
		string Designation { get; }
	}
}
