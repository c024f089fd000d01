/*
 * Declares a preference item holding a read-write boolean value.
 */
namespace IXRARIX.Data.Preferences
{
	public interface IBoolPreference : IPreferenceItem
	{
		bool BoolValue { get; set; }
	}
}
