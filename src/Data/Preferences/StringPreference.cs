/*
 * Holds free text; SetValue accepts any input, so a value read back from the file always loads.
 */
namespace IXRARIX.Data.Preferences
{
	/// <summary>
	/// Free text, kept as typed.
	/// </summary>
	public class StringPreference : PreferenceItem, IStringPreference
	{
		private readonly string mDefault;
		private string mValue;

		public StringPreference(string name, string defaultValue)
			: base(name)
		{
			mDefault = defaultValue;
			mValue = defaultValue;
		}

		public bool IsFile => false;

		public string FileExtensions => null;

		public override string ValueText => mValue;

		public override bool SetValue(string text)
		{
			// Null becomes the empty string; only a null default can make ValueText null.
			mValue = text ?? "";
			return true;
		}

		public override void ResetDefault() => mValue = mDefault;
	}
}
