/*
 * Declares a string preference that may name a file, with its allowed extensions.
 */
namespace IXRARIX.Data.Preferences
{
	public interface IStringPreference : IPreferenceItem
	{
		bool IsFile { get; }
		string FileExtensions { get; }
	}
}
