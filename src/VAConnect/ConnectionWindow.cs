/*
 * Runs the application's single window and is the controller's user interface. The constructor
 * lays out ribbon, body and status bar, binds every command, registers the window with the
 * controller, reads the saved layout if there is one, and then broadcasts a Project change.
 * BroadcastChangeMessage is the hub for later changes: on the UI thread it rebuilds or swaps the
 * views for Project changes, then forwards the change to the frame, the manager, the status bar,
 * the ribbon and the start screen. The static Specific switch maps a connection type to its shared
 * parts. SetupViews, ReadUI, WriteUI and SaveImageToTemp all get those parts through it.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Data.Management;
using IXRARIX.Data.Preferences;
using IXRARIX.UI.Controls;

namespace IXRARIX.VAConnect
{
	/// <summary>
	/// The main window: the ribbon, the start screen while no project is open, else the project
	/// manager (inspector, loads, view filter) beside the tabbed views (model, loads, report),
	/// and the status bar. It is the controller's user interface: it hears every change and
	/// hands it to its parts, and it runs the commands of <see cref="UICommands"/>.
	/// </summary>
	public class ConnectionWindow : Window, IMessageBroadcaster
	{
		#region Fields

		private readonly Ribbon mRibbon = new Ribbon();
		private readonly StartupScreen mStartup = new StartupScreen();
		private readonly ProjectStatusBar mStatusBar = new ProjectStatusBar();
		private readonly ContentControl mBody = new ContentControl();
		/// <summary>
		/// mSpecific records which connection type the cached views were built for. mFrame,
		/// mManager and mProjectView belong to that type and are replaced together in SetupViews.
		/// They stay null until a project is first opened.
		/// </summary>
		private ISpecific mSpecific;
		private TabbedWindowFrame mFrame;
		private ProjectManager mManager;
		private FrameworkElement mProjectView;

		#endregion

		#region Constructors

		/// <summary>
		/// The window of the project that the start opened, if any, with the layout read with
		/// it.
		/// </summary>
		/// <param name="reader">The project's window layout, or null.</param>
		public ConnectionWindow(BinaryReader reader)
		{
			Title = VAC.ProductName;
			Width = 1280;
			Height = 800;
			WindowStartupLocation = WindowStartupLocation.CenterScreen;

			// Children are added in this order because DockPanel by default stretches the last
			// child over the space left over. mBody must come after the ribbon and the status bar
			// to fill the middle.
			var dock = new DockPanel();
			DockPanel.SetDock(mRibbon, Dock.Top);
			DockPanel.SetDock(mStatusBar, Dock.Bottom);
			dock.Children.Add(mRibbon);
			dock.Children.Add(mStatusBar);
			dock.Children.Add(mBody);
			Content = dock;

			BindCommands();
			VAC.Controller.SetUI(this);
			// The layout is read only when there is a reader and a project is open, because ReadUI
			// reads into the filter of the open project's connection type.
			if (reader != null && VAC.Controller.IsProjectOpen)
			{
				ReadUI(reader);
			}
			// This first Project broadcast shows the start screen or builds the project views and
			// sets the title. Without it the body stays empty until the controller's next change.
			BroadcastChangeMessage(new Change(ChangeType.Project));
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// The specific parts of a connection type.
		/// </summary>
		public static ISpecific Specific(Connection type)
		{
			// Each case returns that type's shared Instance. SetupViews relies on this when it
			// compares against mSpecific by reference to tell whether the type changed.
			switch (type)
			{
				case Connection.BasePlate: return global::IXRARIX.VAConnect.BasePlate.BPSpecific.Instance;
				case Connection.ShearTab: return global::IXRARIX.VAConnect.ShearTab.STSpecific.Instance;
				case Connection.WeldedFlangePlate: return global::IXRARIX.VAConnect.WeldedFlangePlate.WFPSpecific.Instance;
				case Connection.BoltedFlangePlate: return global::IXRARIX.VAConnect.BoltedFlangePlate.BFPSpecific.Instance;
				case Connection.WoodBoltedShear: return global::IXRARIX.VAConnect.Wood.BoltedShear.WBSSpecific.Instance;
				case Connection.BoltedEndPlate: return global::IXRARIX.VAConnect.BoltedEndPlate.BEPSpecific.Instance;
				case Connection.WoodFastenerWithdrawal: return global::IXRARIX.VAConnect.Wood.FastenerWithdrawal.FWSpecific.Instance;
				case Connection.DoubleAngleBolted: return global::IXRARIX.VAConnect.DoubleAngleBolted.DABSpecific.Instance;
				case Connection.ColumnSplice: return global::IXRARIX.VAConnect.ColumnSplice.ColSpliceSpecific.Instance;
				case Connection.BeamOverHSS: return global::IXRARIX.VAConnect.BeamOverHSS.BOHSpecific.Instance;
				case Connection.DoubleAngleWeldedBolted: return global::IXRARIX.VAConnect.DoubleAngleWeldedBolted.DAWBSpecific.Instance;
				case Connection.DoubleAngleWelded: return global::IXRARIX.VAConnect.DoubleAngleWelded.DAWSpecific.Instance;
				case Connection.DoubleAngleBoltedWelded: return global::IXRARIX.VAConnect.DoubleAngleBoltedWelded.DABWSpecific.Instance;
			}
			// Any Connection value that has no case above throws here.
			throw new ArgumentOutOfRangeException(nameof(type), type, null);
		}

		/// <summary>
		/// Draws the model of the open project, as the filter shows it, into a temporary PNG of
		/// that size in pixels.
		/// </summary>
		/// <returns>The PNG's path.</returns>
		public static string SaveImageToTemp(IBaseViewFilter filter, double width, double height, bool showLoads = false)
		{
			// The drawing builds a Canvas, which needs the UI thread. A call from another thread,
			// such as from BOHSummaryReport, is rerun through Dispatcher.Invoke, which blocks
			// until the path comes back.
			if (!Application.Current.Dispatcher.CheckAccess())
			{
				return Application.Current.Dispatcher.Invoke(() => SaveImageToTemp(filter, width, height, showLoads));
			}
			// Each call makes a new Canvas and graphic view with the open type's factory and the
			// given filter, separate from the window's own views.
			GraphicView2D graphics = Specific(VAC.Controller.ConnectionType).GraphicsFactory(new Canvas(), filter);
			graphics.ShowLoads = showLoads;
			string path = DataFolders.GetTempFile(".png");
			File.WriteAllBytes(path, graphics.CaptureImage(width, height));
			return path;
		}

		#endregion

		#region Views

		/// <summary>
		/// The start screen while no project is open; else the views of the project's connection
		/// type, made anew when the type changes.
		/// </summary>
		private void SetupViews()
		{
			if (!VAC.Controller.IsProjectOpen)
			{
				mBody.Content = mStartup;
				return;
			}
			ISpecific specific = Specific(VAC.Controller.ConnectionType);
			// The frame, manager and layout are rebuilt only when the connection type differs from
			// the cached one. Opening another project of the same type keeps them, and
			// AfterReadLegacy clears mSpecific to force a rebuild.
			if (specific != mSpecific)
			{
				mSpecific = specific;
				mFrame = new TabbedWindowFrame(specific);
				mManager = new ProjectManager(specific);

				var filter = new ContentControl();
				// The filter inspector's content and visibility are bound to the manager's
				// FilterManager rather than copied, so they follow that object's properties.
				filter.SetBinding(ContentProperty, new Binding(nameof(ProjectFilterManager.FilterInspector)) { Source = mManager.FilterManager });
				filter.SetBinding(VisibilityProperty, new Binding(nameof(ProjectFilterManager.FilterInspectorVisibility)) { Source = mManager.FilterManager });
				var side = new StackPanel();
				side.Children.Add(mManager);
				side.Children.Add(mManager.ProjectLoadManager);
				side.Children.Add(filter);

				var grid = new Grid();
				// The side column is fixed at 320 pixels and holds the scrollable manager stack.
				// The star column gives all remaining width to the tabbed frame.
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(320) });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
				var scroll = new ScrollViewer { Content = side, VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
				Grid.SetColumn(mFrame, 1);
				grid.Children.Add(scroll);
				grid.Children.Add(mFrame);
				mProjectView = grid;
			}
			// This runs even when nothing was rebuilt, so reopening a project of the same type
			// replaces the start screen with the cached views.
			mBody.Content = mProjectView;
		}

		#endregion

		#region Commands

		/// <summary>
		/// The execute handler passes the command parameter to run. With no canRun the
		/// null-coalescing makes the command always enabled.
		/// </summary>
		private void Bind(ICommand command, Action<object> run, Func<bool> canRun = null)
		{
			CommandBindings.Add(new CommandBinding(command,
				(s, e) => run(e.Parameter),
				(s, e) => e.CanExecute = canRun?.Invoke() ?? true));
		}

		private static bool IsProjectOpen() => VAC.Controller.IsProjectOpen;

		private void BindCommands()
		{
			Bind(UICommands.NewBasePlateProject, _ => VAC.Controller.NewProject(Connection.BasePlate));
			Bind(UICommands.NewShearTabProject, _ => VAC.Controller.NewProject(Connection.ShearTab));
			Bind(UICommands.NewWeldedFlangePlate, _ => VAC.Controller.NewProject(Connection.WeldedFlangePlate));
			Bind(UICommands.NewBoltedFlangePlate, _ => VAC.Controller.NewProject(Connection.BoltedFlangePlate));
			Bind(UICommands.NewWoodBoltedShear, _ => VAC.Controller.NewProject(Connection.WoodBoltedShear));
			Bind(UICommands.NewBoltedEndPlate, _ => VAC.Controller.NewProject(Connection.BoltedEndPlate));
			Bind(UICommands.NewWoodFastenerWithdrawal, _ => VAC.Controller.NewProject(Connection.WoodFastenerWithdrawal));
			Bind(UICommands.NewDoubleAngleBoltedProject, _ => VAC.Controller.NewProject(Connection.DoubleAngleBolted));
			Bind(UICommands.NewColumnSpliceProject, _ => VAC.Controller.NewProject(Connection.ColumnSplice));
			Bind(UICommands.NewBeamOverHSSProject, _ => VAC.Controller.NewProject(Connection.BeamOverHSS));
			Bind(UICommands.NewDoubleAngleWeldedBoltedProject, _ => VAC.Controller.NewProject(Connection.DoubleAngleWeldedBolted));
			Bind(UICommands.NewDoubleAngleWeldedProject, _ => VAC.Controller.NewProject(Connection.DoubleAngleWelded));
			Bind(UICommands.NewDoubleAngleBoltedWeldedProject, _ => VAC.Controller.NewProject(Connection.DoubleAngleBoltedWelded));
			// A new project starts from the start screen, where its type is chosen.
			Bind(UICommands.NewProject, _ => VAC.Controller.CloseProject(ProjectFile.CloseOption.AskToSave));

			// A string parameter, such as a recent file path, is opened directly. Otherwise the
			// user picks a file, and a cancelled dialog gives null, which Open ignores.
			Bind(UICommands.OpenProject, p => Open(p as string ?? AskOpenPath(VAC.FileExtension, "VAConnect project"), false));
			// Examples open as untitled. The explicit () => true keeps the command enabled with no
			// project open, the same as leaving canRun out.
			Bind(UICommands.OpenExample, p => Open(p as string ?? AskOpenPath(VAC.FileExtension, "VAConnect example project", RecentFileExtensions.ExampleFolder), true), () => true);
			Bind(UICommands.OpenLegacyBP, _ => OpenLegacy(Connection.BasePlate, VAC.LEGACY_BP, "Base Plate project"));
			Bind(UICommands.OpenLegacyST, _ => OpenLegacy(Connection.ShearTab, VAC.LEGACY_ST, "Shear Tab project"));
			Bind(UICommands.SaveProject, _ => VAC.Controller.SaveProject(), IsProjectOpen);
			Bind(UICommands.SaveProjectAs, _ => VAC.Controller.SaveProjectAs(), IsProjectOpen);
			// Print, zoom and pan call mFrame, which exists only after a project view has been
			// built. That is why they are gated by IsProjectOpen.
			Bind(UICommands.Print, _ => mFrame.Print(), IsProjectOpen);
			Bind(UICommands.ExitApplication, _ => Close());

			// Undo and Redo are enabled only while the controller's lists hold items. Each call
			// steps one item.
			Bind(UICommands.Undo, _ => VAC.Controller.Undo(1), () => VAC.Controller.UndoItems.Any());
			Bind(UICommands.Redo, _ => VAC.Controller.Redo(1), () => VAC.Controller.RedoItems.Any());

			Bind(UICommands.ZoomIn, _ => mFrame.ZoomIn(), IsProjectOpen);
			Bind(UICommands.ZoomOut, _ => mFrame.ZoomOut(), IsProjectOpen);
			Bind(UICommands.ZoomToFit, _ => mFrame.ZoomExtentsAll(), IsProjectOpen);
			Bind(UICommands.ZoomBP, _ => mFrame.ZoomExtentsBasePlate(), () => IsProjectOpen() && VAC.Controller.ConnectionType == Connection.BasePlate);
			Bind(UICommands.PanLeft, _ => mFrame.PanLeft(), IsProjectOpen);
			Bind(UICommands.PanRight, _ => mFrame.PanRight(), IsProjectOpen);
			Bind(UICommands.PanUp, _ => mFrame.PanUp(), IsProjectOpen);
			Bind(UICommands.PanDown, _ => mFrame.PanDown(), IsProjectOpen);

			Bind(UICommands.Preferences, _ => VAC.Controller.ModifyUserPreferences(), IsProjectOpen);
			Bind(UICommands.LoadCaseManager, _ => new LoadCombinationDialog { Owner = this }.ShowDialog(), IsProjectOpen);
			Bind(UICommands.IncreasePrecision, _ => IncreasePrecision());
			Bind(UICommands.OpenCustomData, _ => OpenCustomData());
			Bind(UICommands.About, _ => MessageBox.Show(this,
				$"{VAC.ProductName} {typeof(ConnectionWindow).Assembly.GetName().Version}", VAC.ProductName));

			Bind(UICommands.WindowChange, _ => BroadcastChangeMessage(new Change(ChangeType.Window)));
		}

		private static string AskOpenPath(string extension, string description, string folder = null)
		{
			// The filter takes the form "description (*ext)|*ext". ShowDialog returns a nullable
			// bool, so only an explicit true yields a path; cancel or close yields null.
			var dialog = new Microsoft.Win32.OpenFileDialog { Filter = $"{description} (*{extension})|*{extension}", DefaultExt = extension, InitialDirectory = folder };
			return dialog.ShowDialog() == true ? dialog.FileName : null;
		}

		/// <summary>
		/// One more decimal shown, up to six, then none again.
		/// </summary>
		private static void IncreasePrecision()
		{
			// The modulo gives the wrap: with 2 places, (2 + 1) % 7 gives 3; with 6, (6 + 1) % 7
			// gives 0. The window-change broadcast then redraws the values.
			Unit.DisplayDecimalPlaces = (Unit.DisplayDecimalPlaces + 1) % 7;
			UICommands.BroadcastWindowChange();
		}

		/// <summary>
		/// Shows the folder of the user's own data (preferences, settings) in the file explorer.
		/// </summary>
		private static void OpenCustomData()
		{
			// The folder is ApplicationData\IXRARIX\product name. CreateDirectory does nothing
			// when the folder exists, so the shell always has a folder to open.
			string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "IXRARIX", VAC.ProductName);
			Directory.CreateDirectory(folder);
			// UseShellExecute lets the shell open a folder path in the file explorer rather than
			// trying to run it as a program.
			System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(folder) { UseShellExecute = true });
		}

		private static void Open(string path, bool asUntitled)
		{
			if (path != null)
			{
				VAC.Controller.OpenProject(path, asUntitled);
			}
		}

		private static void OpenLegacy(Connection type, string extension, string description)
		{
			string path = AskOpenPath(extension, description);
			if (path != null)
			{
				VAC.Controller.OpenLegacy(type, path);
			}
		}

		/// <summary>
		/// The window closes when the controller exits (asking to save, the parent's report).
		/// </summary>
		protected override void OnClosing(CancelEventArgs e)
		{
			// When the controller's Exit returns false, the close is cancelled and the window
			// stays open with the project.
			if (!VAC.Controller.Exit())
			{
				e.Cancel = true;
				return;
			}
			base.OnClosing(e);
			// Shutdown ends the application explicitly once this window has agreed to close.
			Application.Current.Shutdown();
		}

		#endregion

		#region IMessageBroadcaster

		public void BroadcastChangeMessage(Change change)
		{
			// Changes may be raised off the UI thread. They are replayed on it, and Invoke returns
			// only after the replay has finished.
			if (!Dispatcher.CheckAccess())
			{
				Dispatcher.Invoke(() => BroadcastChangeMessage(change));
				return;
			}
			// Views are set up before forwarding, so mFrame and mManager already belong to the
			// current connection type when they receive this change.
			if (change.Type == ChangeType.Project)
			{
				SetupViews();
				Title = VAC.Controller.IsProjectOpen ? $"{VAC.Controller.CurrentFileName ?? "Untitled"} - {VAC.ProductName}" : VAC.ProductName;
			}
			// The frame, manager and status bar hear changes only while a project is open, since
			// they may not exist yet. The ribbon and start screen always hear them.
			if (VAC.Controller.IsProjectOpen)
			{
				mFrame.OnChange(change.Type);
				mManager.OnChange(change.Type);
				mStatusBar.OnChange(change);
			}
			mRibbon.OnChange(change);
			mStartup.UpdateRecentFileList();
			// This makes WPF re-query CanExecute, so Save, Undo and zoom buttons follow the new
			// state without waiting for user input.
			CommandManager.InvalidateRequerySuggested();
		}

		public void BroadcastBusy(bool expectLong)
		{
			// The wait cursor overrides the whole application until BroadcastReady clears the
			// override.
			Mouse.OverrideCursor = Cursors.Wait;
		}

		public void BroadcastReady()
		{
			Mouse.OverrideCursor = null;
		}

		/// <summary>
		/// The layout of a project is its connection type's view filter.
		/// </summary>
		public void ReadUI(BinaryReader stream)
		{
			// ReadUI and WriteUI both go through the open connection type's filter. A layout
			// written for one type must be read while the same type is open.
			Specific(VAC.Controller.ConnectionType).Filter.Read(stream);
		}

		public void WriteUI(BinaryWriter stream)
		{
			Specific(VAC.Controller.ConnectionType).Filter.Write(stream);
		}

		/// <summary>
		/// The preferences dialog, over the user's preferences and settings.
		/// </summary>
		public void ShowPreferencesUI(UserPreferences prefs, UserPreferences settings)
		{
			new PreferencesDialog(prefs, settings) { Owner = this }.ShowDialog();
		}

		/// <summary>
		/// The report of the design, for the parent program.
		/// </summary>
		public void SaveParentsReport(string filePath)
		{
			// If no project view has been built, mFrame is null and no report is saved.
			mFrame?.SaveReport(filePath);
		}

		/// <summary>
		/// The views are made anew for the project read.
		/// </summary>
		public void AfterReadLegacy()
		{
			// With the cache cleared, the next Project change rebuilds the views even when the
			// legacy project has the same connection type as before.
			mSpecific = null;
		}

		#endregion

		#region IMessenger

		public void BroadcastMessage(string format, params object[] args)
		{
			// The format and arguments go through string.Format, so braces in the text must match
			// the argument list.
			MessageBox.Show(this, string.Format(format, args), VAC.ProductName);
		}

		public void BroadcastFailure(string message)
		{
			MessageBox.Show(this, message, VAC.ProductName, MessageBoxButton.OK, MessageBoxImage.Error);
		}

		public bool AskQuestion(string format, params object[] args)
		{
			return MessageBox.Show(this, string.Format(format, args), VAC.ProductName, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;
		}

		public int? AskMultipleChoice(string question, string[] options)
		{
			return StartupUI<Change>.AskMultipleChoice(this, VAC.ProductName, question, options);
		}

		#endregion
	}
}
