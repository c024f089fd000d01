/*
 * A dialog that builds an FEA structural model from the current project and saves it to a
 * user-chosen file on a background task, optionally launching VisualAnalysis afterwards. Whether
 * an export is running is defined only by mProgress being non-null: SwitchToExportMode creates the
 * progress object and cancellation source, and SwitchToModificationMode clears them again. The
 * bound properties are all derived from that state and the ui settings object, and UpdateUI raises
 * PropertyChanged for them on progress reports and inspector edits. While running, the Cancel
 * button becomes Stop and the window refuses to close.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Threading.Tasks;
using System.Threading;
using System.ComponentModel;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data.Management;
using IXRARIX.Data;
using IXRARIX.FEA;
using IXRARIX.UI.Dialogs;
using IXRARIX.UI.Inspector;
using IXRARIX.VisualAnalysis.Data.Analysis;
using System.Windows.Controls;

namespace IXRARIX.VAConnect.BasePlate
{
	public partial class ExportDialog : Window, INotifyPropertyChanged
	{
		// Private

		readonly ui mUI;
		/// <summary>
		/// Non-null only while an export runs, so it doubles as the busy flag that Running and
		/// every progress-bound property read.
		/// </summary>
		CancelTaskProgress mProgress;
		/// <summary>
		/// Created and cleared together with mProgress, and ExportIt reads its token, so it must
		/// exist before the background task starts.
		/// </summary>
		CancellationTokenSource mSource;

		// Public

		public ExportDialog ()
		{
			mUI = new ui ();
			mProgress = null;
			mSource = null;

			InitializeComponent ();

			Owner = Application.Current.MainWindow;
			DataContext = this;
			// UpdateUI is passed as the inspector callback so that edits such as picking a path
			// refresh CanExport.
			mPropertyInspector.Inspector = new insp ( mUI, UpdateUI );
			mPropertyInspector.NameWidth = 100;
		}

		/// <summary>
		/// These properties have no backing fields, so bindings see new values only when UpdateUI
		/// raises PropertyChanged.
		/// </summary>
		public Visibility ProgressVisible { get { return Running ? Visibility.Visible : Visibility.Collapsed; } }
		public double Percent { get { return mProgress?.ProgressPercent ?? 0; } }
		public bool Cycle { get { return mProgress?.Cycle ?? false; } }
		public string Status { get { return mProgress?.ProgressMessage; } }
		public bool CanExport { get { return mUI.HavePath && !Running; } }
		public string CancelText { get { return Running ? "Stop" : "Cancel"; } }

		bool Running { get { return mProgress != null; } }

		// Public

		public string Path { get { return mUI.Path; } }

		// Private

		async void OnExport ( object sender, RoutedEventArgs e )
		{
			// Re-entry guard, since the button stays enabled until UpdateUI's notification reaches
			// the binding.
			if ( !mUI.HavePath || Running )
				return;

			// Must come before Task.Run because ExportIt uses mProgress and mSource.Token.
			SwitchToExportMode ();

			try
			{
				// Build and save run off the UI thread, and the result is null on success or else
				// the error text.
				var err = await Task.Run ( ExportIt );

				if ( err != null )
				{
					MessageBox.Show ( err );
					return;
				}

				if ( mUI.Launch )
				{
					var ret = LaunchIXRARIX.Launch ( LaunchIXRARIX.Program.VisualAnalysis, mUI.Path );

					// The launch error is reported only if the launch task has already completed
					// at this point; otherwise the dialog closes without waiting for it.
					if ( ret.IsCompleted && ret.Result?.Error != null )
					{
						MessageBox.Show ( ret.Result.Error );
						return;
					}
				}
			}
			catch ( OperationCanceledException ) { return; }
			catch ( Exception ex )
			{
				MessageBox.Show ( ex.Message );
				return;
			}
			finally { SwitchToModificationMode (); }

			// Reached only on full success; every earlier return, including cancellation, skips it
			// and leaves the dialog open after finally restores editing.
			DialogResult = true;
		}

		void SwitchToExportMode ()
		{
			mProgress = new CancelTaskProgress ();
			mProgress.ProgressEvent += UpdateProgress;
			mSource = new CancellationTokenSource ();

			mPropertyInspector.IsEnabled = false;
			UpdateUI ();
		}
		void SwitchToModificationMode ()
		{
			// Clearing mProgress makes Running false, which re-enables Export and hides the
			// progress area once UpdateUI runs.
			mProgress.Reset ();
			mProgress.ProgressEvent -= UpdateProgress;
			mProgress = null;
			mSource = null;

			mPropertyInspector.IsEnabled = true;
			UpdateUI ();
		}

		string ExportIt ()
		{
			// Runs on the worker thread, passing progress and token so that the build can report
			// and observe cancellation.
			Return<StructuralProject> sp = FEABasePlate.BuildFEA ( Extensions.GetProject(VAC.Controller).AnalysisInput (), mProgress, mSource.Token );

			if ( sp.Error != null )
				return sp.Error;

			// The save reports through the same progress object and returns null or an error
			// string.
			return SaveAsVAP.Save ( mUI.Path, sp, mProgress, true );
		}

		#region INotifyPropertyChanged
		public event PropertyChangedEventHandler PropertyChanged;
		#endregion

		/// <summary>
		/// The strings must match the property names exactly, or the bindings will not refresh.
		/// </summary>
		void UpdateUI ()
		{
			PropertyChanged?.Invoke ( this, new PropertyChangedEventArgs ( "CanExport" ) );
			PropertyChanged?.Invoke ( this, new PropertyChangedEventArgs ( "ProgressVisible" ) );
			PropertyChanged?.Invoke ( this, new PropertyChangedEventArgs ( "Status" ) );
			PropertyChanged?.Invoke ( this, new PropertyChangedEventArgs ( "Percent" ) );
			PropertyChanged?.Invoke ( this, new PropertyChangedEventArgs ( "Cycle" ) );
			PropertyChanged?.Invoke ( this, new PropertyChangedEventArgs ( "CancelText" ) );
		}
		void UpdateProgress ( object sender, ProgressEventArgs args )
		{
			UpdateUI ();
		}

		void OnCancel ( object sender, RoutedEventArgs e )
		{
			if ( Running )
			{
				// Both the progress flag and the token are set, so code polling either one sees
				// the stop request.
				mProgress.IsCancelRequested = true;
				mSource.Cancel ();
			}
			else
				DialogResult = false;
		}

		protected override void OnClosing ( CancelEventArgs e )
		{
			if ( !Running )
				return;

			// Closing is refused while running, so the user must press Stop first.
			e.Cancel = true;
		}

		#region INSP
		/// <summary>
		/// Marks the objects as modified after each property dialog, such as the path picker, so
		/// changes made inside a dialog are reported.
		/// </summary>
		class insp : NotifyInspector
		{
			public insp ( ui u, Action a ) : base ( u, a ) { }
			public override void ShowDialog ( string propertyName )
			{
				base.ShowDialog ( propertyName );
				OnObjectsModified ();
			}
		}
		#endregion
		#region UI
		class ui : UIObject
		{
			FileInfo mPath;
			bool mLaunch;

			public ui ()
			{
				mLaunch = true;

				// The starting path comes from the project's saved export path, and no saved path
				// leaves mPath null so that HavePath is false.
				var path = VAC.Controller.GetProject().BPSettings.ExportPath;

				mPath = ( path == null ) ? null : new FileInfo ( path );
			}

			[Browsable ( false )]
			public string Path { get { return mPath?.FullName ?? "Click to Set"; } }

			/// <summary>
			/// DialogControl routes a click to ShowDialog with "DisplayPath", and the shown text is
			/// shortened to 50 characters.
			/// </summary>
			[Category ( "Settings" )]
			[DisplayName ( "File Path" )]
			[Description ( "Specify where to save the VisualAnalysis project file." )]
			[DialogControl]
			public string DisplayPath { get { return HavePath ? mPath?.FullName.ShortenPathname ( 50 ) : "Click to Set"; } }
			[Browsable ( false )]
			public bool HavePath { get { return mPath != null; } }

			[Category ( "Settings" )]
			[DisplayName ( "Launch VA?" )]
			[BooleanText ( "Yes", "No" )]
			[Description ( "Launch VisualAnalysis when the export finishes." )]
			public bool Launch
			{
				get { return mLaunch; }
				set { mLaunch = value; }
			}

			public override void ShowDialog ( string propertyName )
			{
				// Only this property opens the file picker; any other property falls through to
				// the base dialog.
				if ( propertyName == "DisplayPath" )
				{
					var form = new VAPF ();

					// Prefills the picker with the current file name and folder when a path
					// exists.
					if ( mPath != null )
					{
						form.CurrentName = mPath.Name;
						form.DefaultPath = mPath.DirectoryName;
					}

					var path = FileDialogs.ShowSaveAsFileDialog ( form, Enumerable.Empty <string> (), out _ );

					// A null return means the picker was cancelled, so the previous path is kept.
					if ( path != null )
					{
						mPath = new FileInfo ( path );
						OnPropertyChanged ( "HavePath" );
					}

					return;
				}

				base.ShowDialog ( propertyName );
			}
		}
		/// <summary>
		/// Tells the save dialog which file type to offer: a ".vap" extension with its description.
		/// </summary>
		class VAPF : IReadonlyProjectFile
		{
			string mCurrentName;
			string mDefaultPath;

			public string CurrentName
			{
				get { return mCurrentName; }
				set { mCurrentName = value; }
			}
			public string DefaultPath
			{
				get { return mDefaultPath; }
				set { mDefaultPath = value; }
			}
			public string FileDescription { get { return "VisualAnalysis project file"; } }
			public string FileExtension { get { return ".vap"; } }
		}
		#endregion
	}
}
