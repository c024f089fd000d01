using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IXRARIX.UI.Utilities;
using IXRARIX.Core;
using IXRARIX.Core.Units.Support;
#if PlusVX
using IXRARIX.Base.Design.DataSource;
#endif

namespace IXRARIX.VAConnect
{
	public static class UICommands
	{
#region Command definitions

		#region From startup menu: New Title Bar options
		private static readonly FullCommand newBasePlateProject;
		public static FullCommand NewBasePlateProject
		{
			get
			{
				return newBasePlateProject;
			}
		}
		private static readonly FullCommand newShearTabProject;
		public static FullCommand NewShearTabProject
		{
			get
			{
				return newShearTabProject;
			}
		}
		private static readonly FullCommand newWeldedFlangePlate;
		public static FullCommand NewWeldedFlangePlate
		{
			get
			{
				return newWeldedFlangePlate;
			}
		}
		private static readonly FullCommand newBoltedFlangePlate;
		public static FullCommand NewBoltedFlangePlate
		{
			get
			{
				return newBoltedFlangePlate;
			}
		}
		private static readonly FullCommand newWoodBoltedShear;
		public static FullCommand NewWoodBoltedShear
		{
			get
			{
				return newWoodBoltedShear;
			}
		}
		private static readonly FullCommand newBoltedEndPlate;
		public static FullCommand NewBoltedEndPlate
		{
			get
			{
				return newBoltedEndPlate;
			}
		}
		private static readonly FullCommand newWoodFastenerWithdrawal;
		public static FullCommand NewWoodFastenerWithdrawal
		{
			get
			{
				return newWoodFastenerWithdrawal;
			}
		}
		private static readonly FullCommand newDoubleAngleBoltedProject;
		public static FullCommand NewDoubleAngleBoltedProject
		{
			get
			{
				return newDoubleAngleBoltedProject;
			}
		}
		private static readonly FullCommand newColumnSpliceProject;
		public static FullCommand NewColumnSpliceProject
		{
			get
			{
				return newColumnSpliceProject;
			}
		}
		private static readonly FullCommand newBeamOverHSSProject;
		public static FullCommand NewBeamOverHSSProject
		{
			get
			{
				return newBeamOverHSSProject;
			}
		}
		private static readonly FullCommand newDoubleAngleWeldedBoltedProject;
		public static FullCommand NewDoubleAngleWeldedBoltedProject
		{
			get
			{
				return newDoubleAngleWeldedBoltedProject;
			}
		}
		private static readonly FullCommand newDoubleAngleWeldedProject;
		public static FullCommand NewDoubleAngleWeldedProject
		{
			get
			{
				return newDoubleAngleWeldedProject;
			}
		}
		private static readonly FullCommand newDoubleAngleBoltedWeldedProject;
		public static FullCommand NewDoubleAngleBoltedWeldedProject
		{
			get
			{
				return newDoubleAngleBoltedWeldedProject;
			}
		}
		#endregion From startup menu: New Title Bar options

		#region File Menu
		private static readonly FullCommand exitApplication;
		public static FullCommand ExitApplication
		{
			get
			{
				return exitApplication;
			}
		}
		private static readonly FullCommand newProject;
		public static FullCommand NewProject
		{
			get
			{
				return newProject;
			}
		}
		private static readonly FullCommand openProject;
		public static FullCommand OpenProject
		{
			get
			{
				return openProject;
			}
		}
		private static readonly FullCommand openExample;
		public static FullCommand OpenExample
		{
			get
			{
				return openExample;
			}
		}
		private static readonly FullCommand openLegacyBP;
		public static FullCommand OpenLegacyBP
		{
			get
			{
				return openLegacyBP;
			}
		}
		private static readonly FullCommand openLegacyST;
		public static FullCommand OpenLegacyST
		{
			get
			{
				return openLegacyST;
			}
		}
		private static readonly FullCommand pageSetup;
		public static FullCommand PageSetup
		{
			get
			{
				return pageSetup;
			}
		}
		private static readonly FullCommand print;
		public static FullCommand Print
		{
			get
			{
				return print;
			}
		}
		private static readonly FullCommand saveProject;
		public static FullCommand SaveProject
		{
			get
			{
				return saveProject;
			}
		}
		private static readonly FullCommand saveProjectAs;
		public static FullCommand SaveProjectAs
		{
			get
			{
				return saveProjectAs;
			}
		}
		private static readonly FullCommand undo;
		public static FullCommand Undo
		{
			get
			{
				return undo;
			}
		}
		private static readonly FullCommand redo;
		public static FullCommand Redo
		{
			get
			{
				return redo;
			}
		}
		#endregion File Menu

		#region Views Group
		#region Zoom
		private static readonly FullCommand zoomIn;
		public static FullCommand ZoomIn
		{
			get
			{
				return zoomIn;
			}
		}
		private static readonly FullCommand zoomOut;
		public static FullCommand ZoomOut
		{
			get
			{
				return zoomOut;
			}
		}
		private static readonly FullCommand zoomToFit;
		public static FullCommand ZoomToFit
		{
			get
			{
				return zoomToFit;
			}
		}
		private static readonly FullCommand zoomBP;
		public static FullCommand ZoomBP
		{
			get
			{
				return zoomBP;
			}
		}
		#endregion Zoom

		#region Pan
		private static readonly FullCommand panLeft;
		public static FullCommand PanLeft
		{
			get
			{
				return panLeft;
			}
		}
		private static readonly FullCommand panUp;
		public static FullCommand PanUp
		{
			get
			{
				return panUp;
			}
		}
		private static readonly FullCommand panRight;
		public static FullCommand PanRight
		{
			get
			{
				return panRight;
			}
		}
		private static readonly FullCommand panDown;
		public static FullCommand PanDown
		{
			get
			{
				return panDown;
			}
		}
		#endregion Pan
		#endregion Views Group

		#region Settings Group
		private static readonly FullCommand loadCaseManager;
		public static FullCommand LoadCaseManager
		{
			get
			{
				return loadCaseManager;
			}
		}

		private static readonly FullCommand changeUnits;
		public static FullCommand ChangeUnits
		{
			get
			{
				return changeUnits;
			}
		}
		private static readonly FullCommand increasePrecision;
		public static FullCommand IncreasePrecision
		{
			get
			{
				return increasePrecision;
			}
		}
		private static readonly FullCommand preferences;
		public static FullCommand Preferences
		{
			get
			{
				return preferences;
			}
		}

		private static readonly FullCommand openCustomData;
		public static FullCommand OpenCustomData
		{
			get
			{
				return openCustomData;
			}
		}
		#endregion Settings Group

		#region Help Group
		private static readonly FullCommand about;
		public static FullCommand About
		{
			get
			{
				return about;
			}
		}
		private static readonly FullCommand faq;
		public static FullCommand FAQ
		{
			get
			{
				return faq;
			}
		}

		private static readonly FullCommand help;
		public static FullCommand Help
		{
			get
			{
				return help;
			}
		}
		private static readonly FullCommand softwareLicense;
		public static FullCommand SoftwareLicense
		{
			get
			{
				return softwareLicense;
			}
		}
		private static readonly FullCommand technicalSupport;
		public static FullCommand TechnicalSupport
		{
			get
			{
				return technicalSupport;
			}
		}
		private static readonly FullCommand viewTraining;
		public static FullCommand ViewTraining
		{
			get
			{
				return viewTraining;
			}
		}
		#endregion Help Group

		#region Other Commands

		// The method of using this command is particularly convoluted, but it doesn't seem
		// easy or possible to execute using easier methods.

		private static readonly RoutedUICommand windowChange = new RoutedUICommand();
		public static RoutedUICommand WindowChange
		{
			get
			{
				return windowChange;
			}
		}

		public static void BroadcastWindowChange()
		{
			WindowChange.Execute(null, Application.Current.MainWindow);
		}

		#endregion Other Commands

		#endregion Command definitions

		#region Create commands

		public static FullCommand CreateCommand(string userText, string cmdName,
			string toolTipDescription, string overrideImage = null, KeyGesture hotKey = null)
		{
			const string Base = "pack://application:,,,/VAConnect;component/Base/RibbonImages/";
			string imageBase = overrideImage ?? cmdName;
			string largeImagePath = Base + "32x32/" + imageBase + "32.png";
			string smallImagePath = Base + "20x20/" + imageBase + "20.png";
			string toolTipText = userText;
			InputGestureCollection gestures = new InputGestureCollection();
			if (hotKey != null)
			{
				gestures.Add(hotKey);
				toolTipText = $"{userText} [{hotKey.GetDisplayStringForCulture(CultureInfo.CurrentCulture)}]";
			}
			return new FullCommand(userText, cmdName, typeof(UICommands), gestures,
				toolTipText, toolTipDescription, largeImagePath, smallImagePath);
		}
		#endregion Create commands

		static UICommands()
		{
			#region Construct all of the Commands
			#region Primary Startup Menu 
			newBasePlateProject = CreateCommand("Base Plate Project", "NewBasePlateProject", null, "NewProject", null);
			newShearTabProject = CreateCommand("Shear Tab Project", "NewShearTabProject", null, "NewProject", null);
			newWeldedFlangePlate = CreateCommand("Welded Flange Plate Project", "NewWeldedFlangePlate", null, "NewProject", null);
			newBoltedFlangePlate = CreateCommand("Bolted Flange Plate Project", "NewBoltedFlangePlate", null, "NewProject", null);
			newWoodBoltedShear = CreateCommand("Wood Bolted Shear Project", "NewWoodBoltedShear", null, "NewProject", null);
			newBoltedEndPlate = CreateCommand("Bolted End Plate Project", "NewBoltedEndPlate", null, "NewProject", null);
			newWoodFastenerWithdrawal = CreateCommand("Wood Fastener Withdrawal Project", "NewWoodFastenerWithdrawal", null, "NewProject", null);
			newDoubleAngleBoltedProject = CreateCommand("Double Angle Bolted Project", "NewDoubleAngleBolted", null, "NewProject", null);
			newColumnSpliceProject = CreateCommand("Column Splice Project", "NewColumnSplice", null, "NewProject", null);
			newBeamOverHSSProject = CreateCommand("Beam Over HSS Project", "NewBeamOverHSS", null, "NewProject", null);
			newDoubleAngleWeldedBoltedProject = CreateCommand("Double Angle Welded/Bolted Project", "NewDoubleAngleWeldedBolted", null, "NewProject", null);
			newDoubleAngleWeldedProject = CreateCommand("Double Angle Welded Project", "NewDoubleAngleWelded", null, "NewProject", null);
			newDoubleAngleBoltedWeldedProject = CreateCommand("Double Angle Bolted/Welded Project", "NewDoubleAngleBoltedWelded", null, "NewProject", null);
			#endregion Primary Startup Menu 
			#region File Menu
			exitApplication = CreateCommand("Exit", "ExitApplication", "Shut down the VAConnect application, prompting you to save your work, if necessary.", null, new KeyGesture(Key.F4, ModifierKeys.Alt));
			newProject = CreateCommand("New Project", "NewProject", "Create a new VAConnect project", null, new KeyGesture(Key.N, ModifierKeys.Control));
			openProject = CreateCommand("Open Project", "OpenProject", "Open an existing VAConnect project file.", null, new KeyGesture(Key.O, ModifierKeys.Control));
			openExample = CreateCommand("Open Example Project", "OpenExample", "Open an IXRARIX example VAConnect project file.", null, new KeyGesture(Key.O, ModifierKeys.Alt | ModifierKeys.Control));
			openLegacyBP = CreateCommand("Open Legacy Base Plate Project", "OpenLegacyBP", "Open a legacy base plate project file (.vcbp).");
			openLegacyST = CreateCommand("Open Legacy Shear Tab Project", "OpenLegacyST", "Open a legacy shear tab project file (.vcst).");
			pageSetup = CreateCommand("Page Setup", "PageSetup", "Define the print, page orientation, and other print settings.", null, new KeyGesture(Key.F8));
			print = CreateCommand("Print", "Print", "Prints the active window.", null, new KeyGesture(Key.P, ModifierKeys.Control));
			saveProject = CreateCommand("Save Project", "SaveProject", "Save the open VisualFoundation project to a file.", null, new KeyGesture(Key.S, ModifierKeys.Control));
			saveProjectAs = CreateCommand("Save Project As", "SaveProjectAs", "Save the open VisualFoundation project to a file, specifying a filename and location.", null, new KeyGesture(Key.S, ModifierKeys.Control | ModifierKeys.Shift));
			#endregion File Menu
			#region Edit Menu
			undo = CreateCommand("Undo", "Undo", "Repeal the last command action.", null, new KeyGesture(Key.Z, ModifierKeys.Control));
			redo = CreateCommand("Redo", "Redo", "Restore the previous undo operation.", null, new KeyGesture(Key.Y, ModifierKeys.Control));
			#endregion Edit Menu
			#region View Group
			//Zoom
			zoomIn = CreateCommand("Zoom In", "ZoomIn", "Get a closer look at the structure. Hint: Use the mouse wheel to zoom into a specific location.", null, new KeyGesture(Key.Add, ModifierKeys.Control));
			zoomOut = CreateCommand("Zoom Out", "ZoomOut", "Back out the view, making the structure smaller.", null, new KeyGesture(Key.Subtract, ModifierKeys.Control));
			zoomToFit = CreateCommand("Zoom All", "ZoomToFit", "Fit the entire structure in the window.", null, new KeyGesture(Key.Home, ModifierKeys.Control));
			zoomBP = CreateCommand("Zoom Plate Extents", "ZoomExtentsBasePlate", "Fit the base plate extents in the window.");
			// Pan
			panLeft = CreateCommand("Pan Left", "PanLeft", "Pan the view to the left.", null, new KeyGesture(Key.Left, ModifierKeys.Shift));
			panUp = CreateCommand("Pan Up", "PanUp", "Pan the view upward.", null, new KeyGesture(Key.Up, ModifierKeys.Shift));
			panRight = CreateCommand("Pan Right", "PanRight", "Pan the view to the right.", null, new KeyGesture(Key.Right, ModifierKeys.Shift));
			panDown = CreateCommand("Pan Down", "PanDown", "Pan the view to the downward.", null, new KeyGesture(Key.Down, ModifierKeys.Shift));
			#endregion View Group
			#region Settings Group
			loadCaseManager = CreateCommand("Load Case Manager", "LoadCaseManager", "View or make changes to load cases and combinations. Manage building code combinations and create custom combinations.", null, new KeyGesture(Key.L, ModifierKeys.Control));
			changeUnits = CreateCommand("Project Units", "ChangeUnits", "Customize unit styles available for the display of physical quantities.", null, new KeyGesture(Key.U, ModifierKeys.Control));
			increasePrecision = CreateCommand("Precision", "IncreasePrecision", DisplayPrecision.PrecisionTooltip, null, new KeyGesture(Key.OemPeriod, ModifierKeys.Control, "Ctrl+'.'"));
			preferences = CreateCommand("Preferences", "Preferences", "Customize your settings for colors, sizes, fonts, reports, files, warnings, etc...", null, new KeyGesture(Key.F6));
			openCustomData = CreateCommand("Custom Data", "OpenCustomData", "Open the folder that contains your custom shapes, materials, unit styles, and more.");
			#endregion Settings Group
			#region Help Group
			help = CreateCommand("Help", "Help", "View User's Guide", null, new KeyGesture(Key.F1));
			about = CreateCommand("About", "AboutVX", "Get copyright, build, license and system information. Check for IXRARIX updates.");
			faq = CreateCommand("FAQ Answers", "FAQ", "IXRARIX licensing and business policy answers, available 24/7.");
			softwareLicense = CreateCommand("License", "SoftwareLicense", "View, refresh, or deactivate your current license.");
			technicalSupport = CreateCommand("Support", "TechnicalSupport", "Visit iesweb.example to get information regarding technical support.");
			viewTraining = CreateCommand("Training", "ViewTraining", "Visit iesweb.example to see free training videos on how to use VAConnect.");
			#endregion Help Group
			#endregion Construct all of the Commands
		}
	}
}
