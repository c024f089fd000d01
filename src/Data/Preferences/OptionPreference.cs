using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.Data.Preferences
{
	/// <summary>
	/// One choice from a fixed list, shown by the names the namer gives. The default is given by
	/// its index in the list or by the value itself.
	/// </summary>
	public class OptionPreference<T> : PreferenceItem, IOptionPreference
	{
		#region Fields
		private readonly IReadOnlyList<T> mOptions;
		private readonly Func<T, string> mNamer;
		private readonly int mDefault;
		#endregion

		public OptionPreference(string name, int defaultIndex, IEnumerable<T> options, Func<T, string> namer)
			: base(name)
		{
			mOptions = options.ToList();
			mNamer = namer;
			mDefault = defaultIndex;
			CurrentOption = defaultIndex;
		}

		public OptionPreference(string name, T defaultValue, IEnumerable<T> options, Func<T, string> namer)
			: this(name, options.ToList().IndexOf(defaultValue), options, namer)
		{
		}

		public T Current => mOptions[CurrentOption];

		public int CurrentOption { get; private set; }

		public string CurrentText => mNamer(Current);

		public List<string> Options => mOptions.Select(mNamer).ToList();

		public override string ValueText => CurrentText;

		/// <summary>
		/// Selects the option of that name; an unknown name is refused.
		/// </summary>
		public override bool SetValue(string text) => Select(Options.IndexOf(text));

		public override void ResetDefault() => CurrentOption = mDefault;

		/// <summary>
		/// The file keeps the option itself (an enum member's name), not its display name.
		/// </summary>
		internal override string StoredText => Current.ToString();

		internal override bool SetStoredText(string text) =>
			Select(mOptions.Select(o => o.ToString()).ToList().IndexOf(text));

		private bool Select(int index)
		{
			if (index < 0)
				return false;
			CurrentOption = index;
			return true;
		}
	}
}
