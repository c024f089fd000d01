
/*
 * Declares preference storage that is opened for reading or writing, with named values read and
 * written inside category scopes that are pushed and popped.
 */
namespace IXRARIX.Data.Preferences
{
  public interface IPreferenceStorage
  {
    bool Open(bool readData);

    void PushCategory(string categoryName);

    void PopCategory();

    void SavePreference(string name, string value);

    string LoadPreference(string name);

    void Close();
  }
}
