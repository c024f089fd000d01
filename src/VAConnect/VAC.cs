/*
 * Acts as the single controller for the connection-design application. It chooses which
 * ConnectionProject subclass to build from a Connection value, reads and writes the binary project
 * format, and routes each user edit through the base Controller's Command method with an undo
 * label. Startup goes through ProcessCommandLine, which tries these in order: an XML hand-off from
 * a parent program, a normal project file, then the two legacy extensions. ConnectionType is
 * shared state that MakeProject, Write and Read all depend on, so it has to be set before a
 * project is built or saved. When the session was started by a parent, Exit saves a report for the
 * parent and records whether all applicable limit states passed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using System.Xml.Linq;
using IXRARIX.Core.Licensing;
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.Data.Load;
using IXRARIX.Data.Management;
using IXRARIX.Data.Materials;
using IXRARIX.Data.Shapes;
using IXRARIX.Data.Shapes.Database;
using IXRARIX.Core.Units;
using IXRARIX.Licensing;
using IXRARIX.UI.Utilities;
using IXRARIX.VAConnect.BeamOverHSS;
using IXRARIX.VAConnect.BoltedEndPlate;
using IXRARIX.VAConnect.BoltedFlangePlate;
using IXRARIX.VAConnect.ColumnSplice;
using IXRARIX.VAConnect.DoubleAngleBoltedWelded;
using IXRARIX.VAConnect.DoubleAngleWelded;
using IXRARIX.VAConnect.DoubleAngleWeldedBolted;
using IXRARIX.VAConnect.WeldedFlangePlate;
using IXRARIX.VAConnect.Wood.BoltedShear;
using IXRARIX.VAConnect.Wood.FastenerWithdrawal;

namespace IXRARIX.VAConnect
{
    public class VAC : Controller<ConnectionProject, Change>
    {
        #region Fields & Properties

        /// <summary>
        /// Lazy creates the one instance the first time Controller is read. The private constructor
        /// keeps any other instance from being made.
        /// </summary>
        private static readonly Lazy<VAC> mInstance = new Lazy<VAC>(() => new VAC());
        public static VAC Controller
        {
            get { return mInstance.Value; }
        }

        /// <summary>
        /// Gives the base controller the native .vxp extension as its project file type.
        /// </summary>
        private VAC() : base(FileExtension) { }

        /// <summary>
        /// Extensions of older base plate and shear tab files. ProcessLegacy looks for them in a
        /// lowercased command-line path, and OpenLegacy uses them for its temporary ProjectFile.
        /// </summary>
        public const string LEGACY_BP = ".vcbp";
        public const string LEGACY_ST = ".vcst";

        /// <summary>
        /// Selects the project class that MakeProject builds. It is also written as an int just
        /// after the file header, so Read can restore it before building the project.
        /// </summary>
        private Connection mConnectionType;
        
        public Connection ConnectionType
        {
            get
            {
                return mConnectionType;
            }
            set
            {
                mConnectionType = value;
            }
        }

        /// <summary>
        /// Set to false only by an XML hand-off in ProcessCommandLine. ResetProjectData sets it
        /// back to true.
        /// </summary>
        private bool mInStandAloneMode;
        public bool InStandAloneMode
        {
            get
            {
                return mInStandAloneMode;
            }
            private set
            {
                mInStandAloneMode = value;
            }
        }

        /// <summary>
        /// Holds the second argument of an XML hand-off. Exit gives it to the UI so the parent's
        /// report can be saved.
        /// </summary>
        private string mParentReportFile;
        public string ParentReportFile
        {
            get
            {
                return mParentReportFile;
            }
            private set
            {
                mParentReportFile = value;
            }
        }

        /// <summary>
        /// Set only by Exit when not in standalone mode. It is true when the worst unity value
        /// among the applicable limit states is at most 1.0.
        /// </summary>
        private bool mLastDesignWasGood;
        public bool LastDesignWasGood
        {
            get
            {
                return mLastDesignWasGood;
            }
            private set
            {
                mLastDesignWasGood = value;
            }
        }

        /// <summary>
        /// Puts the standalone defaults back after the base reset, so the parent hand-off state
        /// does not carry over to a project that is later opened or created normally.
        /// </summary>
        protected override void ResetProjectData()
        {
            base.ResetProjectData();
            InStandAloneMode = true;
            ParentReportFile = null;
        }

        /// <summary>
        /// If the user cancels the save prompt, this returns false and leaves ConnectionType
        /// unchanged. Otherwise the type is set first, because the base NewProject builds the
        /// project through MakeProject.
        /// </summary>
        public bool NewProject(Connection type)
        {
            if (!CloseProject(ProjectFile.CloseOption.AskToSave)) return false;
            ConnectionType = type;
            return NewProject();
        }

        /// <summary>
        /// Each project gets BroadcastChangeMessage as its change callback. A Connection value with
        /// no case here throws IXRARIXException.
        /// </summary>
        protected override ConnectionProject MakeProject()
        {
            switch (ConnectionType)
            {
                case Connection.BasePlate: return new VAConnect.BasePlate.BasePlateProject(BroadcastChangeMessage);
                case Connection.ShearTab: return new VAConnect.ShearTab.ShearTabProject(BroadcastChangeMessage);
                case Connection.WeldedFlangePlate: return new VAConnect.WeldedFlangePlate.WeldedFlangePlateProject(BroadcastChangeMessage);
                case Connection.BoltedFlangePlate: return new VAConnect.BoltedFlangePlate.BoltedFlangePlateProject(BroadcastChangeMessage);
                case Connection.WoodBoltedShear: return new VAConnect.Wood.BoltedShear.WBSProject(BroadcastChangeMessage);
                case Connection.BoltedEndPlate: return new VAConnect.BoltedEndPlate.BEPProject(BroadcastChangeMessage);
                case Connection.WoodFastenerWithdrawal: return new VAConnect.Wood.FastenerWithdrawal.FWProject(BroadcastChangeMessage);
                case Connection.DoubleAngleBolted: return new VAConnect.DoubleAngleBolted.DoubleAngleBoltedProject(BroadcastChangeMessage);
                case Connection.ColumnSplice: return new VAConnect.ColumnSplice.ColumnSpliceProject(BroadcastChangeMessage);
                case Connection.BeamOverHSS: return new VAConnect.BeamOverHSS.BOHProject(BroadcastChangeMessage);
                case Connection.DoubleAngleWeldedBolted: return new VAConnect.DoubleAngleWeldedBolted.DoubleAngleWeldedBoltedProject(BroadcastChangeMessage);
                case Connection.DoubleAngleWelded: return new VAConnect.DoubleAngleWelded.DoubleAngleWeldedProject(BroadcastChangeMessage);
                case Connection.DoubleAngleBoltedWelded: return new VAConnect.DoubleAngleBoltedWelded.DoubleAngleBoltedWeldedProject(BroadcastChangeMessage);
                default: throw new IXRARIXException("Add a new Connection?");
            }
        }
        /// <summary>
        /// Passes a finished Change on to the UI's broadcast.
        /// </summary>
        private void ThreadDone(Change change)
        {
            mUI.BroadcastChangeMessage(change);
        }
        protected override Change MakeProjectChange()
        {
            return new Change(ChangeType.Project);
        }
        protected override Change MakeDataChange()
        {
            return new Change(ChangeType.Data);
        }
        /// <summary>
        /// A save is reported as a data change, the same as MakeDataChange.
        /// </summary>
        protected override Change MakeSaveChange()
        {
            return new Change(ChangeType.Data);
        }
        #endregion

        #region Methods

        #region Startup, Shutdown & Licensing

        /// <summary>
        /// Crash protection gets the first chance to decide the launch. An argument containing .XML
        /// in any case is treated as a hand-off from a parent program. After that come the base
        /// project-open check and the legacy formats. If nothing applies, GetValueOrDefault returns
        /// the enum's default LaunchAction.
        /// </summary>
        protected override LaunchAction ProcessCommandLine(string[] args)
        {
            var crashResult = CheckCrashProtection();
            if (crashResult != null) return crashResult.Value;

            if (args?.Length > 0)
            {
                string path = args[0];
                if (!string.IsNullOrWhiteSpace(path) &&
                    path.ToUpper().Contains(".XML"))
                {
                    // The type is read from the XML before NewProject because MakeProject switches
                    // on ConnectionType.
                    ConnectionType = PeakType(path);
                    NewProject();
                    // Marks the session as run by a parent program, so Exit will save the parent's
                    // report and set LastDesignWasGood.
                    InStandAloneMode = false;
                    if (args.Length > 1)
                    {
                        ParentReportFile = args[1];
                    }
                    if (ImportFromXML(path)) return LaunchAction.Normal;

                    // If the import fails, the new project is closed without a prompt and the
                    // application exits.
                    CloseProject(ProjectFile.CloseOption.SilentForceClose);
                    return LaunchAction.Exit; ;
                    
                }
            }

            var standardStartUp = CheckProjectOpen(args);
            if (standardStartUp != null) return standardStartUp.Value;

            // The base plate extension is tried first. The shear tab check runs only when it
            // returns null.
            var legacyBP=ProcessLegacy(LEGACY_BP, Connection.BasePlate, args);
            if (legacyBP!=null) return legacyBP.Value;
            var legacyST=ProcessLegacy(LEGACY_ST, Connection.ShearTab, args);
            return legacyST.GetValueOrDefault();
        }
        /// <summary>
        /// Returns null when there is not exactly one argument, the lowercased path does not
        /// contain ext, the file is missing, or OpenLegacy fails. The caller then tries its next
        /// option. For example, a single path ending in .VCBP becomes .vcbp after ToLower and
        /// matches LEGACY_BP.
        /// </summary>
        private LaunchAction? ProcessLegacy(string ext, Connection type, string[] args)
        {
            if (args?.Length == 1)
            {
                var path = args[0];
                if (!string.IsNullOrEmpty(path) &&
                    path.ToLower().Contains(ext) &&
                    File.Exists(path) &&
                    OpenLegacy(type, path))
                {
                    return LaunchAction.Normal;
                }
            }
            return null;
        }

        /// <summary>
        /// Looks for an element named after each project type, at any depth and in a fixed order,
        /// and returns the first match. Any load or parse error is swallowed and gives BasePlate,
        /// the same as a file with no known element.
        /// </summary>
        public static Connection PeakType(string path)
        {
            try
            {
                var doc = XDocument.Load(path);

                if (doc.Descendants("BasePlateProject").Any())
                {
                    return Connection.BasePlate;
                }

                if (doc.Descendants("ShearTabProject").Any())
                {
                    return Connection.ShearTab;
                }

                if (doc.Descendants("WeldedFlangePlateProject").Any())
                {
                    return Connection.WeldedFlangePlate;
                }

                if (doc.Descendants("BoltedFlangePlateProject").Any())
                {
                    return Connection.BoltedFlangePlate;
                }

                if (doc.Descendants("BoltedEndPlateProject").Any())
                {
                    return Connection.BoltedEndPlate;
                }

                if (doc.Descendants("DoubleAngleBoltedProject").Any())
                {
                    return Connection.DoubleAngleBolted;
                }

                if (doc.Descendants("ColumnSpliceProject").Any())
                {
                    return Connection.ColumnSplice;
                }

                if (doc.Descendants("BeamOverHSSProject").Any())
                {
                    return Connection.BeamOverHSS;
                }

                if (doc.Descendants("DoubleAngleWeldedBoltedProject").Any())
                {
                    return Connection.DoubleAngleWeldedBolted;
                }

                if (doc.Descendants("DoubleAngleWeldedProject").Any())
                {
                    return Connection.DoubleAngleWelded;
                }

                if (doc.Descendants("DoubleAngleBoltedWeldedProject").Any())
                {
                    return Connection.DoubleAngleBoltedWelded;
                }
            }
            catch
            {
                // Ignored
            }

            return Connection.BasePlate;
        }

        /// <summary>
        /// Returns false, keeping the application running, if the user cancels the save prompt.
        /// BroadcastBusy(false) is sent on both return paths so the UI is not left busy.
        /// </summary>
        public bool Exit()
        {
            BroadcastBusy(true);
            if (IsProjectOpen)
            {
                if (!InStandAloneMode)
                {
                    (mUI as IMessageBroadcaster)?.SaveParentsReport(ParentReportFile);

                    // MaxOrValue falls back to 2.0 when there are no applicable limit states, so
                    // an empty set counts as failing. For example, unity values 0.8 and 1.02 give
                    // 1.02, which makes LastDesignWasGood false.
                    var worstRatio = mCurrentProject.ApplicableFlatLimitStates().MaxOrValue(s => s.UnityValue, 2.0);
                    LastDesignWasGood = worstRatio <= 1.0;
                }
                
                if (!CloseProject(ProjectFile.CloseOption.AskToSave))
                {
                    BroadcastBusy(false);
                    return false;
                }
            }
            // Usage metrics are sent only after the project has closed, or when no project was
            // open.
            mUserMetrics?.SendReport();
            BroadcastBusy(false);
            return true;
        }

        /// <summary>
        /// Checks the first argument with XML_Processing. commercialStartUp is called with false
        /// only when that check fails; when it passes, the callback is not called.
        /// </summary>
        public static void License(string[] args, Action<bool> commercialStartUp)
        {
            bool valid = false;

            var path = args?.Length > 0 ? args[0] : null;
            if (XML_Processing(path)) valid = true;

            if (!valid) commercialStartUp(false);
        }

        #endregion

        #region Open & Save
        /// <summary>
        /// The base InitializeData receives these loaders. The third loader creates Preferences and
        /// Settings, so both exist before LoadSettings or ModifyUserPreferences use them, and it
        /// reports an empty error list.
        /// </summary>
        protected override bool InitializeData()
        {
            return InitializeData(
                InitPrinters,
                Unit.InitializeUnitsStystem,
                () =>
                {
                    mUserPreferences = new Preferences();
                    mUserPreferences.Load();
                    mSettings = new Settings();
                    return (IReadOnlyList<BaseDataError>)new List<BaseDataError>();
                },
                () => ShapeDatabase.LoadDatabase(false),
                MaterialDatabase.LoadDatabase,
                BuildingCodes.LoadDatabase);
        }

        protected override void LoadSettings()
        {
            mSettings.Load();
        }
        protected override void SaveSettings()
        {
            mSettings.Save();
        }

        public static string FileExtension { get { return ".vxp"; } }
        /// <summary>
        /// Writes nothing when no project is open.
        /// </summary>
        protected override void Write(BinaryWriter stream, bool writeLayout, int filter)
        {
            if (mCurrentProject == null)
            {
                return;
            }
            
            Write(mCurrentProject, stream, writeLayout);
        }
        /// <summary>
        /// Writes a 22-character header, then the Connection as an int, then the project's own
        /// data, then a bool layout flag, then the UI layout if the flag is true. Read consumes the
        /// fields in this same order, so any change here must be matched there.
        /// </summary>
        protected override void Write(ConnectionProject proj, BinaryWriter stream, bool writeLayout)
        {
            stream.Write("VAConnect 7.0 Project ".ToCharArray(0, 22));
            stream.Write((int)ConnectionType);
            proj.Write(stream);
            stream.Write(writeLayout);
            if (writeLayout)
            {
                mUI.WriteUI(stream);
            }
        }

        /// <summary>
        /// The header is read only to move past it and is not checked. ConnectionType is restored
        /// before MakeProject so the correct project class reads the rest of the stream.
        /// </summary>
        protected override string Read(BinaryReader stream)
        {
            string projectHeader = new string(stream.ReadChars(22));
            ConnectionType = (Connection)stream.ReadInt32();
            mCurrentProject = MakeProject();
            string readMessage = mCurrentProject.Read(stream);
            // The layout flag is read after the project data, matching the order Write uses.
            if (stream.ReadBoolean())
            {
                mUI.ReadUI(stream);
            }

            // A non-empty message from the project's read is shown to the user and logged, but the
            // open still succeeds.
            if (!String.IsNullOrWhiteSpace(readMessage))
            {
                ((IMessenger)mUI).BroadcastMessage(readMessage);
                Log.Warning(readMessage);
            }
            return null; // No legacy conversion necessary
        }
        protected override string GetLastOpenPath()
        {
            return Settings.LastOpenProjectPath.ValueText;
        }
        protected override void SetLastOpenPath(string defaultPath)
        {
            Settings.LastOpenProjectPath.SetValue(defaultPath);
        }

        /// <summary>
        /// Swaps in a temporary ProjectFile whose reader is ReadLegacy and whose extension and
        /// description fit the legacy type. It then opens the path and puts the original
        /// ProjectFile back, so later opens and saves use the native format. The write callback
        /// does nothing. Any type other than BasePlate gets the shear tab extension and label.
        /// </summary>
        public bool OpenLegacy(Connection type, string path)
        {
            if (!CloseProject(ProjectFile.CloseOption.AskToSave)) return false;
            ConnectionType = type;
            var orig = mProjectFile;
            mProjectFile = new ProjectFile(
                (_, __) => { },
                ReadLegacy,
                type == Connection.BasePlate ? LEGACY_BP : LEGACY_ST,
                $"{(type == Connection.BasePlate ? "Base Plate" : "Shear Tab")} project file",
                ProductName,
                MajorVersion);
            var opened = OpenProject(path, false, allowLoadNews: false);
            mProjectFile = orig;
            return opened;
        }
        /// <summary>
        /// An informational message is shown only when there is no error, while the UI's
        /// AfterReadLegacy hook runs either way. A non-null return is the error passed back to the
        /// base open.
        /// </summary>
        private string ReadLegacy(BinaryReader stream)
        {
            mCurrentProject = MakeProject();
            var (error, inform) = mCurrentProject.ReadLegacy(stream);
            if (error == null && inform != null)
            {
                BroadcastMessage(inform);
            }
            (mUI as IMessageBroadcaster)?.AfterReadLegacy();

            return error;
        }
        #endregion

        #endregion

        #region Properties

        // ConnectionProject Wrappers

        public IReadOnlyConnectionProject Project { get { return mCurrentProject; } }

        /// <summary>
        /// Like the wrappers below it, this hands an undo label, the project method and its
        /// arguments to the base Command, then returns Command's bool to the caller.
        /// </summary>
        public bool ModifySettings(ProjectSettings modified)
        {
            return Command("Modify Settings", mCurrentProject.ModifySettings, modified);
        }
        public ILoadManager LoadCaseManager{ get { return mCurrentProject.LoadManager; } }

        public bool RemoveServiceCases(IEnumerable<ConnectionServiceCase> casesToRemove)
        {
            return Command("Remove Service Cases", mCurrentProject.RemoveServiceCases, casesToRemove);
        }

        public bool ConvertToCustom(IEnumerable<ConnectionFactoredCombination> toConvert)
        {
            return Command("Convert to Custom", mCurrentProject.ConvertToCustom, toConvert);
        }

        public bool ImportLoadComboFromClipboard(string clipboardText)
        {
            return Command("Import Combos from Clipboard", mCurrentProject.ImportLoadComboFromClipboard, clipboardText);
        }

        public bool EnableBuildingCode(string codeName)
        {
            return Command("Enabled Building Code", mCurrentProject.EnableCode, codeName);
        }
        public bool DisableBuildingCode(string codeName)
        {
            return Command("Disabled Building Code", mCurrentProject.DisableCode, codeName);
        }

        public bool AddCustomCombination(ConnectionFactoredCombination fc)
        {
            return Command("Add Custom Factored Combination", mCurrentProject.AddCustomCombination, fc);
        }
        public bool ModifyCustomCombination(ConnectionFactoredCombination original, ConnectionFactoredCombination modified)
        {
            return Command("Modify Custom Factored Combination", mCurrentProject.ModifyCustomCombination, original, modified);            
        }
        public bool RemoveCustomCombination(ConnectionFactoredCombination fc)
        {
            return Command("Remove Custom Factored Combination", mCurrentProject.RemoveCustomCombination, fc);
        }

        /// <summary>
        /// The as-cast turns any IServiceCase that is not a ConnectionServiceCase into null before
        /// it reaches the project.
        /// </summary>
        public bool AddServiceCase(IServiceCase sc)
        {
            return Command("Add Service Case", mCurrentProject.AddServiceCase, sc as ConnectionServiceCase);
        }

        public bool ModifyServiceCase(IServiceCase original, IServiceCase modified)
        {
            return Command("Modify Service Case", mCurrentProject.ModifyServiceCase,
                original as ConnectionServiceCase, modified as ConnectionServiceCase);
        }

        public bool RemoveServiceCase(ConnectionServiceCase sc)
        {
            return Command("Remove Service Case", mCurrentProject.RemoveServiceCase, sc);
        }
        
        /// <summary>
        /// The label uses null-conditional access, so a null load or service case still yields a
        /// label instead of throwing while the label is built.
        /// </summary>
        public bool AddConnectionLoad(ConnectionLoad nl, ConnectionServiceCase sc)
        {
            return Command(
                $"Add Connection load to {nl?.LoadSet} in {sc?.Name}",
                mCurrentProject.AddConnectionLoad,
                nl,
                sc);
        }
        /// <summary>
        /// This is the only wrapper here that passes UndoRedoLevel.Analysis to Command.
        /// </summary>
        public bool ModifyConnectionLoad(ConnectionLoad original, ConnectionLoad templateLoad, ConnectionServiceCase sc)
        {
            return Command(UndoRedoLevel.Analysis, $"Modify connection load: {original?.LoadSet} in {sc?.Name}",
                mCurrentProject.ModifyConnectionLoad,
                original, templateLoad, sc);
        }
        public bool RemoveConnectionLoad(ConnectionLoad load, ConnectionServiceCase sc)
        {
            return Command(
              $"Remove connection load: {load?.LoadSet} in {sc?.Name}",
                mCurrentProject.RemoveConnectionLoad, 
                load, sc);
        }

        public bool AddLoadSet(string loadSet)
        {
           return Command("Add Load Set", mCurrentProject.AddLoadSet, loadSet);
        }
        public bool ModifyLoadSet(string origonal, string template)
        {
            return Command("Modify Load Set", mCurrentProject.ModifyLoadSet, origonal, template);
        }
        public bool RemoveLoadSet(string loadSet)
        {
            return Command("Remove Load Set", mCurrentProject.RemoveLoadSet, loadSet);
        }
        #endregion
        public bool ModifyCriteria(CombinationCriteria modified)
        {
            return Command("Modify Criteria", mCurrentProject.ModifyCriteria, modified);
        }
        public bool ModifyModel(IModel model)
        {
            return Command("Modify Model", mCurrentProject.ModifyModel, model);
        }
        public bool ModifySelection(IModel model)
        {
            return Command("Change Selection", mCurrentProject.ModifySelection, model);
        }
        /// <summary>
        /// The extra true is passed on to the project's ImportFromXML. ProcessCommandLine uses the
        /// result to decide whether the application keeps running.
        /// </summary>
        public bool ImportFromXML(string path)
        {
            return Command("Import from XML", mCurrentProject.ImportFromXML, path, true);
        }
        /// <summary>
        /// Project work is stopped while the preferences dialog is open and restarted after it
        /// closes. A project change is then broadcast so views pick up any new preferences.
        /// </summary>
        public void ModifyUserPreferences()
        {
            mCurrentProject.BlastAllWork();
            mUI.ShowPreferencesUI(mUserPreferences, mSettings);
            mCurrentProject.RestartAllWork();
            BroadcastProjectChange();
        }
        #region Preferences
        private Preferences mUserPreferences;
        private Settings mSettings;
        #endregion

        /// <summary>
        /// Returns true only when all of these hold: the path contains .XML in any case, the file
        /// loads, there is exactly one DesignCriteria element, and its OPS integer equals the value
        /// chosen by whether today's day of the month is even or odd. Any exception is logged and
        /// gives false, including Single finding zero or several elements.
        /// </summary>
        internal static bool XML_Processing(string xmlPath)
        {
            try
            {
                if (xmlPath?.ToUpper()?.Contains(".XML") == true)
                {
                    var xDoc = XDocument.Load(xmlPath);
                    if (xDoc == null)
                    {
                        throw new Exception($"Unable to load xml document at {xmlPath}");
                    }

                    var xCriteria = xDoc.Descendants("DesignCriteria").Single();
                    if (xCriteria == null)
                    {
                        throw new Exception($"Bad xml data structure (missing DesignCriteria element)");
                    }

                    int opsId = XML.ParseInt(xCriteria, "OPS");

                    var day = DateTime.Now.Day;
                    // Even days and odd days each accept a different fixed OPS value.
                    if (day % 2 == 0 ? opsId == 941 : opsId == 1164)
                    {
                        // The IsTrial flag selects Trial or Commercial. Engineer fields come from
                        // ParseOptionalXML, so missing ones read Unknown.
                        var parentInfo = new LicenseeResult(XML.ParseBool(xCriteria, "IsTrial")
                                ? LicenseType.Trial
                                : LicenseType.Commercial,
                            ParseOptionalXML("EngineerCompany"),
                            ParseOptionalXML("EngineerName"),
                            ParseOptionalXML("EngineerEmail"),
                            0,
                            DateTime.Today.AddMonths(1),
                            false,
                            ProductLevel.Advanced);

                        return true;
                    }

                    // A local function that reads an optional child of DesignCriteria. A missing,
                    // empty or whitespace-only value becomes Unknown.
                    string ParseOptionalXML(string tag)
                    {
                        var str = XML.ParseString(xCriteria, tag, true);
                        if (!string.IsNullOrWhiteSpace(str))
                        {
                            return str;
                        }

                        return "Unknown";
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error($"Failed to parse parent license info, {ex.Message}");
            }

            return false;
        }
    }
}
