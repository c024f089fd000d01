/*
 * Declares an IMaterial that reports whether it is Southern Pine.
 */
using IXRARIX.Core;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Units;

namespace IXRARIX.Data.Materials
{
	public interface IWood : IMaterial
	{
		bool IsSouthernPine { get; }
	}
}
