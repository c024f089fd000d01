/*
 * Declares a read-only font preference together with a fixed-size flag.
 */
using IXRARIX.Data.Annotations;

namespace IXRARIX.Data.Preferences
{
	public interface IFontPreference : IPreferenceItem
	{
		IXRARIXFont FontValue { get; }
		bool FixedSize { get; }
	}
}
