using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using IXRARIX.Data.Management;
using IXRARIX.Data.Preferences;

namespace IXRARIX.UI.Controls
{
	/// <summary>
	/// The user interface while the program starts, before the main window: a small window with
	/// the program's name, message boxes for what the start has to say or ask, and the window
	/// layout of a project opened at the start, kept in <see cref="Reader"/> for the main window.
	/// </summary>
	public class StartupUI<TChange> : IMessageBroadcaster<TChange>, IMessenger
	{
		#region Fields

		private readonly string mProductName;
		private readonly Window mSplash;

		#endregion

		#region Constructors

		public StartupUI(string productName)
		{
			mProductName = productName;
			mSplash = new Window
			{
				Title = productName,
				Content = new TextBlock { Text = $"Starting {productName}...", Margin = new Thickness(40), FontSize = 16 },
				SizeToContent = SizeToContent.WidthAndHeight,
				WindowStyle = WindowStyle.ToolWindow,
				ResizeMode = ResizeMode.NoResize,
				WindowStartupLocation = WindowStartupLocation.CenterScreen,
				ShowInTaskbar = false
			};
			mSplash.Show();
		}

		#endregion

		#region Properties

		/// <summary>
		/// The window layout of the project opened at the start, or null.
		/// </summary>
		public BinaryReader Reader { get; private set; }

		#endregion

		#region Public Methods

		public void Close()
		{
			mSplash.Close();
		}

		#endregion

		#region IMessageBroadcaster

		/// <summary>
		/// Nothing shows a project yet.
		/// </summary>
		public void BroadcastChangeMessage(TChange change)
		{
		}

		public void BroadcastBusy(bool expectLong)
		{
		}

		public void BroadcastReady()
		{
		}

		/// <summary>
		/// The layout is the last part of a project file: it is kept whole for the main window.
		/// </summary>
		public void ReadUI(BinaryReader stream)
		{
			var layout = new MemoryStream();
			stream.BaseStream.CopyTo(layout);
			layout.Position = 0;
			Reader = new BinaryReader(layout);
		}

		/// <summary>
		/// Writes back the layout read at the start, if any.
		/// </summary>
		public void WriteUI(BinaryWriter stream)
		{
			if (Reader != null)
			{
				long position = Reader.BaseStream.Position;
				Reader.BaseStream.Position = 0;
				Reader.BaseStream.CopyTo(stream.BaseStream);
				Reader.BaseStream.Position = position;
			}
		}

		public void ShowPreferencesUI(UserPreferences prefs, UserPreferences settings)
		{
		}

		#endregion

		#region IMessenger

		public void BroadcastMessage(string format, params object[] args)
		{
			MessageBox.Show(string.Format(format, args), mProductName);
		}

		public void BroadcastFailure(string message)
		{
			MessageBox.Show(message, mProductName, MessageBoxButton.OK, MessageBoxImage.Error);
		}

		public bool AskQuestion(string format, params object[] args)
		{
			return MessageBox.Show(string.Format(format, args), mProductName, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;
		}

		public int? AskMultipleChoice(string question, string[] options)
		{
			return AskMultipleChoice(null, mProductName, question, options);
		}

		/// <summary>
		/// A window with the question and a button per option: the index of the option chosen,
		/// or null when the window is closed.
		/// </summary>
		public static int? AskMultipleChoice(Window owner, string title, string question, string[] options)
		{
			int? choice = null;
			var panel = new StackPanel { Margin = new Thickness(12) };
			var window = new Window
			{
				Title = title,
				Owner = owner,
				Content = panel,
				SizeToContent = SizeToContent.WidthAndHeight,
				ResizeMode = ResizeMode.NoResize,
				WindowStartupLocation = owner == null ? WindowStartupLocation.CenterScreen : WindowStartupLocation.CenterOwner
			};
			panel.Children.Add(new TextBlock { Text = question, Margin = new Thickness(0, 0, 0, 8), TextWrapping = TextWrapping.Wrap, MaxWidth = 400 });
			foreach (var (option, index) in options.Select((o, i) => (o, i)))
			{
				var button = new Button { Content = option, Margin = new Thickness(0, 2, 0, 2), Padding = new Thickness(8, 2, 8, 2) };
				button.Click += (s, e) =>
				{
					choice = index;
					window.Close();
				};
				panel.Children.Add(button);
			}
			window.ShowDialog();
			return choice;
		}

		#endregion
	}
}
