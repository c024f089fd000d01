/*
 * Declares a preference item holding a read-write IXRARIXColor value.
 */
using IXRARIX.Core.Utility;

namespace IXRARIX.Data.Preferences
{
	public interface IColorPreference : IPreferenceItem
	{
		IXRARIXColor ColorValue { get; set; }
	}
}
