/*
 * Code-behind for the start screen, which makes itself its own data context and leads the user
 * through three linked lists. Choosing a material fills the connection types: steel types are
 * sorted by a fixed rank and wood types stay in enum order. Choosing a connection type picks the
 * New Project command and the thumbnail, and filters the example files to those whose folder name
 * equals the connection's display name. Choosing an example sets the open-example button's
 * parameter, image and tooltip. Each change is announced through PropertyChanged so the bindings
 * refresh.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using ActiproSoftware.Windows.Extensions;
using IXRARIX.Core.Utility;
using IXRARIX.UI.Controls;

namespace IXRARIX.VAConnect
{
    public partial class StartupScreen : INotifyPropertyChanged
    {
        #region Public Properties

        public ObservableCollection<RecentFileItem> RecentFileList { get { return this.mRecentFileList; } }
        public ObservableCollection<UIExampleProject> ExampleProjects { get { return this.mExampleProjects; } }
        public ObservableCollection<UIConnectionMaterial> Materials { get { return this.mMaterials; } }
        public ObservableCollection<UIConnectionType> ConnectionTypes { get { return this.mConnectionTypes; } }
        /// <summary>
        /// Holds a pack URI string built by UpdateConnectionThumbnail, not a loaded image.
        /// </summary>
        public String ConnectionThumbnailImage { get; private set; }
        public ICommand NewProjectCommand { get; private set; }
        public ImageSource ExampleThumbnailImage { get; private set; }
        public String ExampleImageToolTip { get; private set; }
        public String SelectedConnectionTypeName { get; private set; }
        /// <summary>
        /// Reads HasItems from the list box itself, so it is false until InitializeComponent has
        /// created the control. FilterExampleProjects raises its change notification by hand,
        /// because nothing else signals it.
        /// </summary>
        public bool HaveExampleProjects { get { return this.mExampleProjectListBox?.HasItems ?? false; } }

        #endregion // Public Properties

        public StartupScreen()
        {
            // The XAML bindings resolve against this instance's properties, which raise
            // PropertyChanged themselves.
            this.DataContext = this;
            // Initialize Private Variables
            this.mRecentFileList = new ObservableCollection<RecentFileItem>();
            this.mExampleProjects = new ObservableCollection<UIExampleProject>();
            // The list holds exactly one steel entry and one wood entry. FilterConnectionTypes
            // tells them apart by runtime type, not by name.
            this.mMaterials = new ObservableCollection<UIConnectionMaterial>{ new UISteelConnection(), new UIWoodConnection() };
            this.mConnectionTypes = new ObservableCollection<UIConnectionType>();
            // Example files are gathered once here and reused on every FilterExampleProjects pass.
            // Examples added later are not picked up.
            this.mExampleFiles = SetupExampleFiles();

            // The collections are created before this call so that bindings set up during
            // InitializeComponent see non-null collections.
            InitializeComponent();

            // Must follow InitializeComponent, which creates the list box. Selecting index 0
            // chooses the steel entry.
            this.mMaterialListBox.SelectedIndex = 0;
            // The parameter starts unset. ExampleProjectListBoxSelectionChanged later fills it
            // with the selected example's file path.
            this.mExampleFileButton.Command = UICommands.OpenExample;
        }

        /// <summary>
        /// Rebuilds the list from the controller's recent files each time it is called. Nothing in
        /// the constructor fills it, so a caller must invoke this to show recent files.
        /// </summary>
        public void UpdateRecentFileList()
        {
            //Loop through the recnet files and add them to the list
            RecentFileList.Clear();
            foreach (var recentFile in VAC.Controller.RecentFiles.Items())
            {
                RecentFileList.Add(recentFile);
            }
        }

        static IEnumerable<RecentFileItem> SetupExampleFiles()
        {
            return RecentFileExtensions.SetupExampleFiles(VAC.FileExtension);
        }

        /// <summary>
        /// Returns the last backslash-separated segment, so @"C:\Examples\Beam Over HSS" gives
        /// "Beam Over HSS". Forward slashes are not treated as separators.
        /// </summary>
        static string FolderName(string fullPath)
        {
            string[] parts = fullPath.Split('\\');
            return parts.Last();
        }

        void TrainingVideoClick(object sender, System.Windows.RoutedEventArgs e)
        {
            UICommands.ViewTraining.Execute(null, this);
        }

        void RecentFileListSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Only acts when the event comes from a ListBox and that list's selected item is a
            // RecentFileItem.
            ListBox selectionSource = e.Source as ListBox;
            if (selectionSource != null)
            {
                //If it is a recent file, open that recent file
                RecentFileItem recentFile = selectionSource.SelectedItem as RecentFileItem;
                if (recentFile != null)
                {
                    UICommands.OpenProject.Execute(recentFile.FilePath, this);

                    // Clearing the selection lets the same file be picked again later. The
                    // SelectionChanged this raises finds a null item, so the check above skips it.
                    selectionSource.SelectedItem = null;
                }
            }
        }

        void MaterialListBoxSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            this.FilterConnectionTypes();
        }

        void ConnectionTypeListBoxSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Starts empty so that a deselection with no valid added item leaves the name blank.
            // The command and thumbnail keep their previous values in that case.
            SelectedConnectionTypeName = String.Empty;
            // Runs before the added-item check. It reads the list box's current SelectedItem
            // rather than e.AddedItems, so it also clears the examples on deselection.
            this.FilterExampleProjects();
            if (e.AddedItems.Count > 0)
            {
                var selectedItem = e.AddedItems[0] as UIConnectionType;
                if (selectedItem != null)
                {
                    UpdateNewProjectButton(selectedItem.Type);
                    UpdateConnectionThumbnail(selectedItem.Type);
                    SelectedConnectionTypeName = selectedItem.ConnectionTypeName;
                }
            }
            this.OnPropertyChanged(nameof(SelectedConnectionTypeName));
        }

        void ExampleProjectListBoxSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                UIExampleProject selectedItem = e.AddedItems[0] as UIExampleProject;
                if (selectedItem != null)
                {
                    // The button and ExampleProjectListBoxDoubleClick both pass this path to
                    // OpenExample.
                    this.mExampleFileButton.CommandParameter = selectedItem.Item.FilePath;
                    UpdateExampleThumbnail(selectedItem.Item);
                }
            }
        }

        /// <summary>
        /// Rebuilds the connection-type list for the selected material and selects its first entry.
        /// Steel types go through ConnectionTypeOrder, while wood types keep enum order. If the
        /// selected item is neither material type, the list stays empty.
        /// </summary>
        void FilterConnectionTypes()
        {
            ConnectionTypes.Clear();

            if ( this.mMaterialListBox.SelectedItem is UISteelConnection )
            {
                ConnectionTypes.AddRange(SteelConnectionTypes
                                         .OrderBy(i => i, ConnectionTypeOrder.Instance)
                                         .Select(i => new UIConnectionType(i, ConnectionName(i)))
                                        );
                this.mConnectionTypeListBox.SelectedIndex = 0;
            }
            else if ( this.mMaterialListBox.SelectedItem is UIWoodConnection )
            {
                ConnectionTypes.AddRange(WoodConnectionTypes
                                         .Select(i => new UIConnectionType(i, ConnectionName(i)))
                                        );
                this.mConnectionTypeListBox.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Resets the thumbnail and tooltip, then keeps only the example files whose containing
        /// folder name maps to the selected connection type. The first match is then selected.
        /// </summary>
        void FilterExampleProjects()
        {
            ExampleProjects.Clear();
            ExampleThumbnailImage = null;
            ExampleImageToolTip = null;
            this.OnPropertyChanged(nameof(ExampleThumbnailImage));
            this.OnPropertyChanged(nameof(ExampleImageToolTip));

            UIConnectionType selected = this.mConnectionTypeListBox.SelectedItem as UIConnectionType;
            if ( selected != null )
            {
                foreach (RecentFileItem file in this.mExampleFiles)
                {
                    // The file is kept only when its folder name is a key in ConnectionMap and the
                    // key's value equals the selected type. For example, a file in a folder named
                    // "Beam Over HSS" is kept only while BeamOverHSS is selected. Folders that
                    // match no key are skipped.
                    if ( ConnectionMap.TryGetValue(FolderName(file.FileDirectory), out Connection e) && e == selected.Type )
                        ExampleProjects.Add(new UIExampleProject(file));
                }
            }

            if ( ExampleProjects.Any() )
            {
                // Selecting the first example is what sets the button parameter and thumbnail,
                // through the example selection handler.
                this.mExampleProjectListBox.SelectedIndex = 0;
            }

            this.OnPropertyChanged(nameof(HaveExampleProjects));
        }

        /// <summary>
        /// Maps each of the thirteen Connection values handled here to its own New Project command
        /// and publishes the result. Any other value throws ArgumentOutOfRangeException. A new
        /// Connection value therefore needs a case here, in UpdateConnectionThumbnail,
        /// ConnectionName, BaseMaterial and Rank.
        /// </summary>
        void UpdateNewProjectButton(Connection type)
        {
            Func<Connection, ICommand> connection2Command = (conn) =>
            {
                switch (conn)
                {
                    case Connection.BasePlate:              return UICommands.NewBasePlateProject;
                    case Connection.ShearTab:               return UICommands.NewShearTabProject;
                    case Connection.WeldedFlangePlate:      return UICommands.NewWeldedFlangePlate;
                    case Connection.BoltedFlangePlate:      return UICommands.NewBoltedFlangePlate;
                    case Connection.WoodBoltedShear:        return UICommands.NewWoodBoltedShear;
                    case Connection.BoltedEndPlate:         return UICommands.NewBoltedEndPlate;
                    case Connection.WoodFastenerWithdrawal:  return UICommands.NewWoodFastenerWithdrawal;
                    case Connection.DoubleAngleBolted:      return UICommands.NewDoubleAngleBoltedProject;
                    case Connection.ColumnSplice:           return UICommands.NewColumnSpliceProject;
                    case Connection.BeamOverHSS:            return UICommands.NewBeamOverHSSProject;
                    case Connection.DoubleAngleWeldedBolted:return UICommands.NewDoubleAngleWeldedBoltedProject;
                    case Connection.DoubleAngleWelded:      return UICommands.NewDoubleAngleWeldedProject;
                    case Connection.DoubleAngleBoltedWelded:return UICommands.NewDoubleAngleBoltedWeldedProject;

                    default:
                        throw new ArgumentOutOfRangeException(nameof(type), type, null);
                }
            };

            this.NewProjectCommand = connection2Command(type);

            this.OnPropertyChanged(nameof(NewProjectCommand));
        }

        void UpdateConnectionThumbnail(Connection cxnType)
        {
            Func<Connection, String> connection2File = (conn) =>
            {
                switch (conn)
                {
                    case Connection.BasePlate:              return "BasePlate/BasePlateStart.png";
                    case Connection.ShearTab:               return "ShearTab/ShearTabStart.png";
                    case Connection.WeldedFlangePlate:      return "WeldedFlangePlate/WeldedFlangePlateStart.png";
                    case Connection.BoltedFlangePlate:      return "BoltedFlangePlate/BoltedFlangePlateStart.png";
                    case Connection.WoodBoltedShear:        return "Wood/BoltedShear/WBSStart.png";
                    case Connection.BoltedEndPlate:         return "BoltedEndPlate/BEPStart.png";
                    case Connection.WoodFastenerWithdrawal:  return "Wood/FastenerWithdrawal/FWStart.png";
                    case Connection.DoubleAngleBolted:      return "DoubleAngleBolted/DoubleAngleBoltedStart.png";
                    case Connection.ColumnSplice:           return "ColumnSplice/ColSpliceStart.png";
                    case Connection.BeamOverHSS:            return "BeamOverHSS/BOHStart.png";
                    case Connection.DoubleAngleWeldedBolted:return "DoubleAngleWeldedBolted/DoubleAngleWeldedBoltedStart.png";
                    case Connection.DoubleAngleWelded:      return "DoubleAngleWelded/DoubleAngleWeldedStart.png";
                    case Connection.DoubleAngleBoltedWelded:return "DoubleAngleBoltedWelded/DoubleAngleBoltedWeldedStart.png";
                    default:
                        throw new ArgumentOutOfRangeException(nameof(cxnType), cxnType, null);
                }
            };

            this.ConnectionThumbnailImage = $"pack://application:,,,/VAConnect;component/{connection2File(cxnType)}";

            this.OnPropertyChanged(nameof(ConnectionThumbnailImage));
        }

        void UpdateExampleThumbnail(RecentFileItem file)
        {
            // A null file leaves the previous image and tooltip in place.
            if ( file == null )
                return;

            this.ExampleThumbnailImage = file.FileImageSource;
            // The tooltip text comes from a .txt file with the same base name in the example's
            // directory, so "Demo.x" reads "Demo.txt". File.ReadAllText throws if that file is
            // missing, and nothing here catches it.
            this.ExampleImageToolTip = File.ReadAllText(file.FileDirectory + '\\' + file.FileNameWithoutExtension + ".txt");

            this.OnPropertyChanged(nameof(ExampleThumbnailImage));
            this.OnPropertyChanged(nameof(ExampleImageToolTip));
        }

        void ConnectionTypeListBoxDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Runs the current New Project command with a null parameter, and only when CanExecute
            // allows it.
            if ( this.NewProjectCommand.CanExecute(null) )
                this.NewProjectCommand.Execute(null);
        }

        void ExampleProjectListBoxDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Double-clicking an example behaves like pressing the example button, reusing its
            // command and the path parameter set on selection.
            ICommand cmd = this.mExampleFileButton.Command;
            if ( cmd.CanExecute(null) )
                cmd.Execute(this.mExampleFileButton.CommandParameter);
        }

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// A null name follows the WPF convention that all properties have changed.
        /// </summary>
        void OnPropertyChanged(String propertyName = null)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion // INotifyPropertyChanged

        #region Identify Connection Material

        /// <summary>
        /// Builds a new dictionary from display name to Connection every time it is read, so
        /// FilterExampleProjects rebuilds it once per example file. Each step passes the dictionary
        /// returned by AddExpression on to the next. Because ConnectionName throws for values it
        /// does not list, any such enum value makes this getter throw.
        /// </summary>
        static IReadOnlyDictionary<String, Connection> ConnectionMap
        { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]get{
            return EnumHelpers.EnumerateEnum<Connection>().Aggregate(new Dictionary<String,Connection>(),
                        (d,i) => d.AddExpression(ConnectionName(i), i));
        }}

        /// <summary>
        /// Recomputed on each read by keeping the enum values whose BaseMaterial is "Steel", in
        /// enum order. Sorting happens in FilterConnectionTypes.
        /// </summary>
        static IReadOnlyList<Connection> SteelConnectionTypes
        { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]get{
            return EnumHelpers.EnumerateEnum<Connection>().Where(i => String.Equals("Steel", BaseMaterial(i))).ToList();
        }}
        /// <summary>
        /// Same as the steel list, but keeps values whose BaseMaterial is "Wood".
        /// </summary>
        static IReadOnlyList<Connection> WoodConnectionTypes
        { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]get{
            return EnumHelpers.EnumerateEnum<Connection>().Where(i => String.Equals("Wood", BaseMaterial(i))).ToList();
        }}

        /// <summary>
        /// These names are both the list labels and the keys that example folder names must match
        /// exactly. BeamOverHSS uses a fixed string, and every other listed value uses GetNiceName.
        /// </summary>
        static String ConnectionName(Connection cxn)
        {
            switch (cxn)
            {
                case Connection.BasePlate:
                case Connection.ShearTab:
                case Connection.WeldedFlangePlate:
                case Connection.BoltedFlangePlate:
                case Connection.WoodBoltedShear:
                case Connection.BoltedEndPlate:
                case Connection.WoodFastenerWithdrawal:
                case Connection.DoubleAngleBolted:
                case Connection.ColumnSplice:
                case Connection.DoubleAngleWeldedBolted:
                case Connection.DoubleAngleWelded:
                case Connection.DoubleAngleBoltedWelded:
                    return cxn.GetNiceName();
                case Connection.BeamOverHSS:
                    return "Beam Over HSS";
                default:
                    throw new ArgumentOutOfRangeException(nameof(cxn), cxn, Core.Properties.Resources.AddedANewEnumValue);
            }
        }

        /// <summary>
        /// Eleven values are steel and two are wood. Any other value throws, which also makes the
        /// steel and wood lists throw.
        /// </summary>
        static String BaseMaterial(Connection cxn)
        {
            switch (cxn)
            {
                case Connection.BasePlate:
                case Connection.ShearTab:
                case Connection.WeldedFlangePlate:
                case Connection.BoltedFlangePlate:
                case Connection.BoltedEndPlate:
                case Connection.DoubleAngleBolted:
                case Connection.ColumnSplice:
                case Connection.BeamOverHSS:
                case Connection.DoubleAngleWeldedBolted:
                case Connection.DoubleAngleWelded:
                case Connection.DoubleAngleBoltedWelded:
                    return "Steel";
                case Connection.WoodBoltedShear:
                case Connection.WoodFastenerWithdrawal:
                    return "Wood";
                default:
                    throw new ArgumentOutOfRangeException(nameof(cxn), cxn, Core.Properties.Resources.AddedANewEnumValue);
            }
        }

        /// <summary>
        /// Fixed display order for connection types, shared through one instance. Values without a
        /// rank get Int32.MaxValue and sort after all ranked ones. Because OrderBy is stable, those
        /// values keep their enum order among themselves.
        /// </summary>
        class ConnectionTypeOrder : IComparer<Connection>
        {
            public static ConnectionTypeOrder Instance { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]get{return _inst;}}
            static readonly ConnectionTypeOrder _inst = new ConnectionTypeOrder();
            private ConnectionTypeOrder() {}

            public int Compare(Connection x, Connection y)
            {
                // Uses CompareTo rather than subtraction, so comparing against Int32.MaxValue
                // cannot overflow. For example, ShearTab (1) against DoubleAngleBolted (2) returns
                // a negative number, so ShearTab is listed first.
                return Rank(x).CompareTo(Rank(y));
            }

            static int Rank(Connection cxn)
            {
                switch (cxn)
                {
                    case Connection.BasePlate:                  return 00;
                    case Connection.ShearTab:                   return 01;
                    case Connection.DoubleAngleBolted:          return 02;
                    case Connection.DoubleAngleBoltedWelded:    return 03;
                    case Connection.DoubleAngleWelded:          return 04;
                    case Connection.DoubleAngleWeldedBolted:    return 05;
                    case Connection.WeldedFlangePlate:          return 06;
                    case Connection.BoltedFlangePlate:          return 07;
                    case Connection.BoltedEndPlate:             return 08;
                    case Connection.ColumnSplice:               return 09;
                    case Connection.BeamOverHSS:                return 10;
                    // Wood ranks take effect only where this comparer is applied.
                    // FilterConnectionTypes sorts only the steel list with it.
                    case Connection.WoodBoltedShear:            return 11;
                    case Connection.WoodFastenerWithdrawal:      return 12;

                    default:
                        return Int32.MaxValue;
                }
            }
        }

        #endregion // Identify Connection Material

        #region Member Variables
        /// <summary>
        /// Backing stores for the bound collections. They are assigned once, and only their
        /// contents change afterwards.
        /// </summary>
        readonly ObservableCollection<RecentFileItem> mRecentFileList;
        readonly ObservableCollection<UIExampleProject> mExampleProjects;
        readonly ObservableCollection<UIConnectionMaterial> mMaterials;
        readonly ObservableCollection<UIConnectionType> mConnectionTypes;

        readonly IEnumerable<RecentFileItem> mExampleFiles;
       #endregion //Member Variables
    }

    /// <summary>
    /// The base name "Steel" is what the list shows. FilterConnectionTypes identifies this entry by
    /// its type.
    /// </summary>
    public class UISteelConnection : UIConnectionMaterial
    {
        public UISteelConnection() : base("Steel")
        {
        }
    }

    public class UIWoodConnection : UIConnectionMaterial
    {
        public UIWoodConnection() : base("Wood")
        {
        }
    }

    /// <summary>
    /// Holds a read-only display name for one material entry in the material list.
    /// </summary>
    public abstract class UIConnectionMaterial
    {
        public String MaterialName {get{return mMaterialName;}}

        protected UIConnectionMaterial(String materialName)
        {
            this.mMaterialName = materialName;
        }

        readonly String mMaterialName;
    }

    /// <summary>
    /// Pairs a Connection value with its display name. Type drives the command and thumbnail, and
    /// ConnectionTypeName feeds SelectedConnectionTypeName.
    /// </summary>
    public class UIConnectionType
    {
        public Connection Type => mType;
        public String ConnectionTypeName => mName;

        public UIConnectionType(Connection type, String name)
        {
            this.mType = type;
            this.mName = name;
        }

        readonly Connection mType;
        readonly String mName;
    }

    /// <summary>
    /// Wraps one example file for the example list, showing its file name. Item supplies the path
    /// for opening and the image for the thumbnail.
    /// </summary>
    public class UIExampleProject
    {
        public String ExampleProjectName => this.Item.FileName;
        public RecentFileItem Item {get{return mItem;}}

        public UIExampleProject(RecentFileItem item)
        {
            this.mItem = item;
        }

        readonly RecentFileItem mItem;
    }
}
