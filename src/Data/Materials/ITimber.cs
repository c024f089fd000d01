/*
 * Declares timber materials as ISolidWood, identified by species, grade and a timber size string.
 */
using System.ComponentModel;
using IXRARIX.Core;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Units;

namespace IXRARIX.Data.Materials
{
	public interface ITimber : ISolidWood
	{
		string Species { get; }
		string Grade { get; }

		[DisplayName("Timber Size")]
		string TimberSize { get; }
	}
}
