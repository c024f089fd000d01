/*
 * Declares a preference item that exposes a read-only integer value.
 */
namespace IXRARIX.Data.Preferences
{
	public interface IIntPreference : IPreferenceItem
	{
		int IntValue { get; }
	}
}
