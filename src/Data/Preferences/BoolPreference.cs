using System;

namespace IXRARIX.Data.Preferences
{
	/// <summary>
	/// A yes/no choice, shown as a check box or as the words Yes and No.
	/// </summary>
	public class BoolPreference : PreferenceItem, IBoolPreference
	{
		public enum Display
		{
			CheckBox,
			YesNo
		}

		private readonly bool mDefault;
		private readonly Display mDisplay;

		public BoolPreference(string name, bool defaultValue, Display display = Display.CheckBox, string toolTip = null)
			: base(name, toolTip)
		{
			mDefault = defaultValue;
			BoolValue = defaultValue;
			mDisplay = display;
		}

		public bool BoolValue { get; set; }

		public override string ValueText => mDisplay == Display.YesNo
			? (BoolValue ? "Yes" : "No")
			: (BoolValue ? bool.TrueString : bool.FalseString);

		/// <summary>
		/// Takes Yes/No or True/False in either display.
		/// </summary>
		public override bool SetValue(string text)
		{
			text = text?.Trim();
			if (string.Equals(text, "Yes", StringComparison.OrdinalIgnoreCase) || string.Equals(text, bool.TrueString, StringComparison.OrdinalIgnoreCase))
				BoolValue = true;
			else if (string.Equals(text, "No", StringComparison.OrdinalIgnoreCase) || string.Equals(text, bool.FalseString, StringComparison.OrdinalIgnoreCase))
				BoolValue = false;
			else
				return false;
			return true;
		}

		public override void ResetDefault() => BoolValue = mDefault;
	}
}
