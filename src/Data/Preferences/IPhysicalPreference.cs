/*
 * Declares a preference holding a numeric value together with its unit type.
 */
using IXRARIX.Core;
using IXRARIX.Core.Units;

namespace IXRARIX.Data.Preferences
{
	public interface IPhysicalPreference : IPreferenceItem
	{
		double DoubleValue { get; }
		ETUnit UnitType { get; }
	}
}
