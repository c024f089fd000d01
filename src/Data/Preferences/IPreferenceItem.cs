/*
 * Declares the base preference item: its name, text value, tooltip and default reset.
 */
namespace IXRARIX.Data.Preferences
{
	public interface IPreferenceItem
  {
    string Name { get; }

		void ResetDefault();

		bool SetValue(string text);

    string ValueText { get; }

    string ToolTip { get; set; }
	}
}
