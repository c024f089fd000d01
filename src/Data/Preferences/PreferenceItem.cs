namespace IXRARIX.Data.Preferences
{
	/// <summary>
	/// What every preference shares: a name, a tooltip, and a stored form of its value. The
	/// stored form does not depend on the unit style or the display names, so a file written under
	/// one style reads back under another.
	/// </summary>
	public abstract class PreferenceItem : IPreferenceItem
	{
		protected PreferenceItem(string name, string toolTip = null)
		{
			Name = name;
			ToolTip = toolTip;
		}

		public string Name { get; }

		public string ToolTip { get; set; }

		public abstract string ValueText { get; }

		public abstract bool SetValue(string text);

		public abstract void ResetDefault();

		/// <summary>
		/// The value as the preference file keeps it; by default the text shown.
		/// </summary>
		internal virtual string StoredText => ValueText;

		/// <summary>
		/// Sets the value from the preference file's text; false leaves the value as it was.
		/// </summary>
		internal virtual bool SetStoredText(string text) => SetValue(text);
	}
}
