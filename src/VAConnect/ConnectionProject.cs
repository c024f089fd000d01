/*
 * Holds one connection project (a model, project settings, and a LoadManager of service cases,
 * connection loads and factored combinations) and sends every data edit through Command. Command
 * deletes results, runs the edit, and on success numbers new items and restarts work. The project
 * is saved in a binary layout with the version written at both ends, and Read loads that layout
 * back. A separate path converts an older layout: it reads the project header, then the load case
 * sections in a fixed order, then hands the model to the derived class. Derived classes supply
 * model I/O, the XML reader, UI load creation, limit states and result handling, and they report
 * finished analysis through TaskDone to the messenger given to the constructor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using IXRARIX.Data;
using IXRARIX.Data.Load;
using IXRARIX.Data.Management;
using IXRARIX.Design;
using IXRARIX.Core;
using IXRARIX.Core.Pipeline;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using VerticalAlignment = System.Windows.VerticalAlignment;

namespace IXRARIX.VAConnect
{
    /// <summary>
    /// Class for storing connection project data.
    /// </summary>
    public abstract class ConnectionProject: IReadOnlyConnectionProject, IProject<Change>, IProject
    {
        #region Read
        /// <summary>
        /// Writes the connection data to the given binary stream.
        /// </summary>
        /// <param name="stream">The stream to be written to.</param>
        protected abstract void WriteModel(System.IO.BinaryWriter stream);

        /// <summary>
        /// Read the connection data from the given binary stream.
        /// </summary>
        /// <param name="stream">Stream to read from.</param>
        protected abstract IModel ReadModel(System.IO.BinaryReader stream);

        // Next ID to use for objects that need a unique number. This in memory only. This is reset on read.

        /// <summary>
        /// Attempts to read/convert legacy version project to the current version.
        /// </summary>
        /// <param name="stream">The file to attempt to read.</param>
        /// <returns>An error/warning message if one occurs else null.</returns>
        public (string errorMsg, string warningMsg) ReadLegacy(System.IO.BinaryReader stream)
        {
            // The helpers below must consume the stream in exactly this order, because each reads
            // its fields by position; an exception thrown at any step is turned into a failure
            // tuple.
            try
            {
                // project
                LegacyProject(stream);

                // load case manager
                LegacyLoadCaseManager(stream);

                // We got the data but there isn't a model to store it in so delegate the rest to the derived class.
                var model = ReadLegacyModel(stream);

                // do some non-default stuff if needed
                var potentialMsg = ChangeModel(model);
                // ChangeModel returns the model's own validation message, so a non-null value
                // means the converted model was rejected.
                if (potentialMsg != null)
                    return Fail(potentialMsg);

                // A successful conversion has no error message but always carries this warning.
                return (null,
                    "Design specifications have been updated. Please check your results carefully.");
            }
            catch (Exception x)
            {
                // Helper failures arrive here as IXRARIXException or stream exceptions, and their
                // messages get the legacy prefix from Fail.
                return Fail(x.Message);
            }
        }

        /// <summary>
        /// This is implemented by the derived type because the Model, that hold the ConnectionLoads, is not known in this class.
        /// </summary>
        /// <param name="stream">The stream to read from.</param>
        /// <returns>The model for this ConnectionProject.</returns>
        protected virtual IModel ReadLegacyModel(System.IO.BinaryReader stream)
        {
            // The base class rejects legacy files; ReadLegacy catches this and reports it, so only
            // derived types that override this can convert.
            throw new IXRARIXException("Legacy file format is not supported.");
        }

        /// <summary>
        /// The default reads no bytes and returns an empty load. An override must consume exactly
        /// one stored load, or every later field in ReadServiceCaseLoading and beyond is read out
        /// of place.
        /// </summary>
        protected virtual ConnectionLoad ReadLoad(System.IO.BinaryReader stream)
        {
            return new ConnectionLoad();
        }

        private void LegacyProject(System.IO.BinaryReader stream)
        {
            // The model limits are read only to move past them.
            ScrapeInt(stream); // mModelLimits.XMin;
            ScrapeInt(stream); // mModelLimits.XMax;
            // The legacy counter is restored so that IDs given out later continue after the stored
            // ones.
            mNextID = stream.ReadInt32();
        }

        private void LegacyLoadCaseManager(System.IO.BinaryReader stream)
        {
            // The leading integer of this section is discarded.
            ScrapeInt(stream);
            // Everything starts with id, name, isSelectable
            ReadBaseData(stream);

            // Read service cases first since they are needed for Load Set
            ReadServiceCases(stream);

            // Read the combos next
            ReadCustomCombinations(stream);

            // Building codes come after the custom combinations, since the edited code
            // combinations in that section also rely on service case IDs already set.
            ReadBuildingCodeManager(stream);

            // Criteria and settings are the last part of the load case section.
            ReadCriteriaAndSettings(stream);
        }
        
        private void ReadServiceCases(System.IO.BinaryReader stream)
        {
            // Existing cases are cleared so that only the file's cases remain.
            mLoadManager.ClearServiceCases();
            int num = stream.ReadInt32();
            for (var i = 0; i < num; ++i)
                ReadServiceCase(stream);
        }

        private void ReadServiceCase(System.IO.BinaryReader stream)
        {
            // The version decides which optional fields follow; for example, a case stored at
            // 20120101 has a slab-gap flag before its load pattern.
            int version = stream.ReadInt32();
            var (caseName, id) = ReadBaseData(stream);
            LoadSource ls = (LoadSource)stream.ReadByte();
            var loads = ReadServiceCaseLoading(stream);
            bool isSelfWeighted = stream.ReadBoolean();
            bool is3D = stream.ReadBoolean();
            int loadPattern;
            if (version < 20130227)
            {
                ScrapeBool(stream); // m_HasSlabGap
                loadPattern = stream.ReadInt32();
            }
            else
            {
                loadPattern = stream.ReadInt32();
            }

            // Because of short-circuit evaluation, the flag is read only for versions 20170801 and
            // later; older versions get false and consume nothing.
            bool hasCapacity = version >= 20170801 && stream.ReadBoolean();
            if (version >= 20170801)
                ScrapeInt(stream); //SlabLoadType
            // A negative stored load pattern is clamped to 0. The self-weight, 3D and capacity flags
            // have no counterpart here; the case takes part in building codes as a user case.
            ConnectionServiceCase sc = new ConnectionServiceCase(caseName, ls, false, true, true)
            {
                LoadPattern = Math.Max(0, loadPattern),
            };

            // The case must be added before its loads, because AddConnectionLoading looks the case
            // up by name.
            LegacyAddServiceCase(sc, id);

            // The name used is the one stored on the constructed case, which LegacyAddServiceCase
            // also matched on.
            AddConnectionLoading(sc.Name, loads);
        }

        private IEnumerable<ConnectionLoad> ReadServiceCaseLoading(System.IO.BinaryReader stream)
        {
            // Loads are counted and then read one by one through the overridable ReadLoad.
            int numLoads = stream.ReadInt32();
            List<ConnectionLoad> loads = new List<ConnectionLoad>();
            for (var i = 0; i < numLoads; ++i)
                loads.Add(ReadLoad(stream));
            return loads;
        }

        private void LegacyAddServiceCase(ConnectionServiceCase toAdd, int id)
        {
            // The manager returns an error string or null.
            string addError = mLoadManager.AddServiceCase(toAdd);
            if (addError != null)
                throw new IXRARIXException("Failed to add service case. Details: " + addError);
            // Single throws if no case or more than one case has this name. The added case then
            // takes the legacy ID, which factored combinations use to find it.
            mLoadManager.ServiceCases.Single(c => c.Name == toAdd.Name).PrivateProjectSetID(id);
        }

        private void AddConnectionLoading(string serviceCase, IEnumerable<ConnectionLoad> loads)
        {
            // Single throws when the case is missing or its name is duplicated.
            var sc = mLoadManager.ServiceCases.Single(c => c.Name == serviceCase);
            foreach (var load in loads)
            {
                // A load already in the case for the same load set is replaced only if it is zero.
                // For example, a zero load on set "A" gives way to the file's "A" load, while a
                // non-zero one makes the whole read fail.
                var match = sc.ConnectionLoads.FirstOrDefault(l => l.LoadSet == load.LoadSet);
                if (match != null)
                {
                    if (!match.IsZero)
                        throw new IXRARIXException("Load sets must be unique within a load case.");
                    string removeError = mLoadManager.RemoveConnectionLoad(match, sc);
                    if (removeError != null)
                        throw new IXRARIXException("Failed to remove connection load. Details: " + removeError);
                }

                string addError = mLoadManager.AddConnectionLoad(load, sc);
                if (addError != null)
                    throw new IXRARIXException("Failed to add connection load. Details: " + addError);
                // The last load in the case is taken as the one just added, and it gets its legacy
                // ID.
                sc.ConnectionLoads.Last().PrivateProjectSetID(load.ID);
            }
        }

        private void ReadCustomCombinations(System.IO.BinaryReader stream)
        {
            // Each stored combination is read and added at once, so a failure stops the read
            // partway.
            int numCustomCombinations = stream.ReadInt32();
            for (int i = 0; i < numCustomCombinations; i++)
                ReadCustomCombination(stream);
        }

        private void ReadCustomCombination(System.IO.BinaryReader stream)
        {
            ConnectionFactoredCombination fc = this.ReadFactoredCombination(stream);
            // A rejected combination throws here and ends the legacy read.
            this.AddFCtoLCM(fc);
        }

        private ConnectionFactoredCombination ReadFactoredCombination(System.IO.BinaryReader stream)
        {
            // This version number controls the trailing optional fields below.
            int version = stream.ReadInt32();
            var (factoredCaseName, id) = ReadBaseData(stream);
            int numFactoredCases = stream.ReadInt32();
            var factoredCases = new List<(ConnectionServiceCase, double)>();
            for (int j = 0; j < numFactoredCases; j++)
            {
                // Service cases are matched by the legacy IDs given in LegacyAddServiceCase; an
                // unknown ID gives null, which is passed on to AddServiceCase.
                int scID = stream.ReadInt32();
                var sc = mLoadManager.ServiceCases.FirstOrDefault(c => c.ID == scID);
                double factor = stream.ReadDouble();
                factoredCases.Add((sc, factor));
            }

            string notes = stream.ReadString();
            CombinationType combinationType = (CombinationType)stream.ReadByte();
            bool m_DoNotSendToStaad = stream.ReadBoolean();
            bool m_DoNotPrint = stream.ReadBoolean();
            byte numLoadSetNames = stream.ReadByte();
            // The optional fields are stored in this order: a bool, then a double, then an int. A
            // version of 20160101 reads all three, while 20130101 reads the bool and the int.
            if (version > 20120120)
            {
                ScrapeBool(stream); //flag being used by specifications to add notional load
            }

            if (version >= 20151022)
            {
                ScrapeDouble(stream); //flag being used by specifications to add notional load. It requires a factor number, not a check box.
            }

            if (version > 20120120)
            {
                ScrapeInt(stream); //AddOppositeBearingLoad
            }

            // Notes that hold a known code name keep it as the code of an edited code combination;
            // any other combination is custom and, as custom ones do, takes part in the analysis.
            string codeName = BuildingCodes.Combos.Contains(notes) ? notes : mLoadManager.CustomCodeLabel;
            var fc = new ConnectionFactoredCombination(factoredCaseName, codeName, combinationType, false, true);
            // The legacy ID is kept so that later references match the file.
            fc.PrivateProjectSetID(id);
            foreach (var scf in factoredCases)
            {
                var (sc, factor) = scf;
                // A service case rejected by the combination makes the whole read fail.
                if (!fc.AddServiceCase(sc, factor))
                    throw new IXRARIXException("Failed to add service case to factored combination.");
            }

            // IsValid returns an error text, or null when the combination is usable.
            string addError = fc.IsValid();
            if (addError != null)
                throw new IXRARIXException("Failed to add custom load combination. Details: " + addError);
            return fc;
        }

        private void AddFCtoLCM(ConnectionFactoredCombination fc)
        {
            // The manager reports a rejection as an error string, which is turned into an
            // exception.
            string addError = mLoadManager.AddCustomCombination(fc);
            if (addError != null)
                throw new IXRARIXException("Failed to add custom load combination. Details: " + addError);
        }

        private void ReadBuildingCodeManager(System.IO.BinaryReader stream)
        {
            // Every code is switched off first, including the ASCE default from the constructor,
            // so that only codes listed in the file end up enabled.
            foreach (string codeName in mLoadManager.BuildingCodeNames)
                mLoadManager.DisableCode(codeName);

            // Version gates for this section are checked against this value.
            int version = stream.ReadInt32();

            int numCodes = stream.ReadInt32();
            for (int i = 0; i < numCodes; i++)
            {
                // Each name is read even when it is unknown, to keep the stream aligned; unknown
                // names are skipped without error.
                string activeCode = stream.ReadString();
                if (BuildingCodes.Combos.BuildingCodeNames.Any(bc => bc == activeCode))
                    mLoadManager.EnabledCode(activeCode);
            }

            // Versions after 20120321 store one extra flag, which is discarded.
            if (version > 20120321)
            {
                ScrapeBool(stream); //mAddEccentricForceInCombos);
            }

            if (version > 20140122)
            {
                // From version 20140122 on, edited code combinations may follow, in the same
                // layout that ReadFactoredCombination handles.
                bool hasCustomComboAdditions = stream.ReadBoolean();
                if (hasCustomComboAdditions)
                {
                    int numCustomCombinations = stream.ReadInt32();
                    for (int i = 0; i < numCustomCombinations; i++)
                    {
                        ConnectionFactoredCombination fc = this.ReadFactoredCombination(stream);
                        // Only combinations whose code name is a known building code are added.
                        // The others are fully read, so the stream stays aligned, and then
                        // dropped; an invalid one still throws inside ReadFactoredCombination
                        // first.
                        if (BuildingCodes.Combos.BuildingCodeNames.Any(bc => bc == fc.CodeName))
                            this.AddFCtoLCM(fc);
                    }
                }
            }
        }

        private void ReadCriteriaAndSettings(System.IO.BinaryReader stream)
        {
            // Both the section version and the base data must be consumed before the criteria
            // values.
            int version = stream.ReadInt32();
            ReadBaseData(stream);

            ///Read the VA design criteria
            CombinationCriteriaBuilder builder = new CombinationCriteriaBuilder();
            // Nine criteria values follow in this fixed order: rho and omega for X, Y and Z, then
            // SDS, the seismic category and Type5.
            builder.RhoX = stream.ReadDouble();
            builder.OmegaX = stream.ReadDouble();
            builder.RhoY = stream.ReadDouble();
            builder.OmegaY = stream.ReadDouble();
            builder.RhoZ = stream.ReadDouble();
            builder.OmegaZ = stream.ReadDouble();
            builder.SDS = stream.ReadDouble();
            builder.SDC = (SeismicDesignCategory) stream.ReadInt32();
            builder.Type5 = stream.ReadBoolean();
            // The builder starts new rather than from the current criteria, so any criterion not
            // set here takes the builder's default.
            mLoadManager.ModifyDesignCriteria(builder.ToImmutable());

            // The builder starts from the current settings, so fields absent from the file keep
            // their present values.
            ProjectSettings.Builder settingsBuilder = mSettings.ToBuilder();
            // Versions from 20120906 up to, but not including, 20121015 store a file path before
            // the title and billing fields; the path is discarded.
            if (version >= 20120906 && version < 20121015)
            {
                stream.ReadString(); // filepath
                settingsBuilder.ProjectTitle = stream.ReadString();
                settingsBuilder.BillingInformation = stream.ReadString();
            }

            // Later versions drop the path and store only title and billing.
            if (version >= 20121015)
            {
                settingsBuilder.ProjectTitle = stream.ReadString();
                settingsBuilder.BillingInformation = stream.ReadString();
            }
            //The settings ahve already been modified by some other class during the legacy read. Call modify
            //to trigger the receivers of this event.
            ModifySettings(settingsBuilder.ToImmutable());
        }
        #endregion
        #region Base

        /// <summary>
        /// designLoadFactory is passed to LoadManager unchanged, and asd chooses both the manager's
        /// mode and the default code below.
        /// </summary>
        protected ConnectionProject(IModel model, Action<Change> analysisMessenger, bool asd = false,
            Func<int, ConnectionFactoredCombination, ConnectionLoad, UltimateLoad> designLoadFactory = null)
        {
            Debugging.AssertObject(analysisMessenger, "analysisMessenger sent to ConnectionProject");
            // IDs start at 1, because SetIDs treats any ID below 1 as unassigned.
            mNextID = 1;
            mSettings = ProjectSettings.Default;
            mModel = model;
            mLoadManager = new LoadManager(asd, designLoadFactory);
            mAnalysisMessenger = analysisMessenger;
            // This numbers whatever items the new LoadManager starts with.
            SetIDs();
            // The default code name is built from the mode, for example "ASCE 7-16 LRFD" when asd
            // is false.
            mLoadManager.EnabledCode("ASCE 7-16 " + (asd ? "ASD" : "LRFD"));
            // Y is the vertical axis until a derived class or a file changes it.
            SetVerticalDirection(Cartesian.Y);
        }

        /// <summary>
        /// Only the direction is changed; every other criterion is copied from the current ones.
        /// </summary>
        protected void SetVerticalDirection(Cartesian direction)
        {
            //Change the model direction. The ssetup changes are handled by ConnectionProjectSpreadsheets AFTER the model has been set.
            var builder = mLoadManager.Criteria.ToBuilder();
            builder.VerticalDirection = direction;
            mLoadManager.ModifyDesignCriteria(builder.ToImmutable());
        }

        /// <summary>
        /// The layout is: version, next ID, settings, model, load manager, then the version again.
        /// Read must consume the same fields in the same order.
        /// </summary>
        public virtual void Write(System.IO.BinaryWriter stream)
        {
            stream.Write(20240821);
            stream.Write(mNextID);

            mSettings.ToBuilder().Write(stream);
            WriteModel(stream);
            mLoadManager.Write(stream);

            // This trailing copy is what ReadFile.DoubleCheckVersion compares against.
            stream.Write(20240821);
        }

        /// <summary>
        /// Read the project from the given binary stream.
        /// </summary>
        /// <param name="stream">The stream to read from.</param>
        public virtual string Read(System.IO.BinaryReader stream)
        {
            // Results are cleared first, because the data they came from is about to be replaced.
            DeleteAllResults();

            // CheckVersion returns the stored version; 20240821 is the version this class writes.
            int version = ReadFile.CheckVersion(stream, "ConnectionProject", 20240821);

            mNextID = stream.ReadInt32();
            var settingBuilder = mSettings.ToBuilder();
            // Files older than 20200213 have no settings block, and the current settings are kept
            // for them.
            if (version >= 20200213)
                settingBuilder.Read(stream);
            mSettings = settingBuilder.ToImmutable();
            mModel = ReadModel(stream);
            // The LoadManager instance is refilled in place rather than replaced.
            mLoadManager.Read(stream, new ConnectionReadReference());

            // Items read without an ID get numbers that continue from the counter restored above.
            SetIDs();

            // A mismatched trailing version means the fields were not read in step with Write.
            ReadFile.DoubleCheckVersion(stream, version);
            return null;
        }
        #endregion
        #region Selection
        /// <summary>
        /// This bypasses Command, so a selection change neither deletes results nor restarts work.
        /// </summary>
        public Change UnselectAllData()
        {
            mModel = mModel.UnselectAll();
            return new Change(ChangeType.Selection);
        }

        public bool HaveSelection => mModel.HaveSelection;
        #endregion
        #region IProject
        //
        // Selection
        //
        Change IProject<Change>.InvertSelection()
        {
            // These interface selection methods change no state; they only report a selection
            // change.
            return new Change(ChangeType.Selection);
        }

        Change IProject<Change>.ChangeSelection(BaseData item, bool isCtrlKeyDown, bool isShiftKeyDown)
        {
            return new Change(ChangeType.Selection);
        }

        Change IProject<Change>.ChangeSelection(IEnumerable<BaseData> itemList, bool isCtrlKeyDown)
        {
            return new Change(ChangeType.Selection);
        }

        /// <summary>
        /// The vertical direction is part of the load criteria, not of the settings.
        /// </summary>
        Cartesian IProject.VerticalDirection => mLoadManager.Criteria.VerticalDirection;
        public ProjectSettings Settings => mSettings;
        #endregion
        #region Settings

        /// <summary>
        /// Settings go through Command like data edits, so results are cleared and, on success,
        /// work restarts.
        /// </summary>
        public Change ModifySettings(ProjectSettings modified)
        {
            return Command(ApplySettings, modified);
        }
        #endregion
        #region Design Specs

        public ILoadManager LoadManager => mLoadManager;

        /// <summary>
        /// This and the edit methods below hand a LoadManager method to Command; the manager's
        /// error string becomes the returned change's ErrorMsg.
        /// </summary>
        public Change ModifyCriteria(CombinationCriteria modified)
        {
            return Command(mLoadManager.ModifyDesignCriteria, modified);
        }

        public Change EnableCode(string codeName)
        {
            return Command(mLoadManager.EnabledCode, codeName);
        }

        public Change DisableCode(string codeName)
        {
            return Command(mLoadManager.DisableCode, codeName);
        }
        #endregion
        #region Load Combinations

        public Change AddCustomCombination(ConnectionFactoredCombination fc)
        {
            return Command(mLoadManager.AddCustomCombination, fc);
        }

        public Change RemoveCustomCombination(ConnectionFactoredCombination fc)
        {
            return Command(mLoadManager.RemoveCustomCombination, fc);
        }

        public Change ModifyCustomCombination(ConnectionFactoredCombination original, ConnectionFactoredCombination template)
        {
            return Command(mLoadManager.ModifyCustomCombination, original, template);
        }

        public Change ConvertToCustom(IEnumerable<ConnectionFactoredCombination> toConvert)
        {
            return Command(mLoadManager.ConvertToCustom, toConvert);
        }

        public Change ImportLoadComboFromClipboard(string clipboardText)
        {
            return Command(mLoadManager.ImportLoadComboFromClipboard, clipboardText);
        }
        #endregion

        #region Load Sets
        public Change AddLoadSet(string loadSetName)
        {
            return Command(mLoadManager.AddLoadSet, loadSetName);
        }

        public Change ModifyLoadSet(string origonal, string template)
        {
            return Command(mLoadManager.ModifyLoadSet, origonal, template);
        }

        public Change RemoveLoadSet(string loadSet)
        {
            return Command(mLoadManager.RemoveLoadSet, loadSet);
        }
        #endregion
        #region Service Cases

        public Change AddServiceCase(ConnectionServiceCase templateCase)
        {
            return Command(mLoadManager.AddServiceCase, templateCase);
        }

        public Change RemoveServiceCases(IEnumerable<ConnectionServiceCase> removeMe)
        {
            return Command(mLoadManager.RemoveServiceCases, removeMe);
        }

        public Change RemoveServiceCase(ConnectionServiceCase originalCase)
        {
            return Command(mLoadManager.RemoveServiceCase, originalCase);
        }

        public Change ModifyServiceCase(ConnectionServiceCase originalCase, ConnectionServiceCase templateCase)
        {
            return Command(mLoadManager.ModifyServiceCase, originalCase, templateCase);
        }
        #endregion

        #region Connection Loads

        public Change AddConnectionLoad(ConnectionLoad nl, ConnectionServiceCase sc)
        {
            return Command(mLoadManager.AddConnectionLoad, nl, sc);
        }

        public Change ModifyConnectionLoad(ConnectionLoad original, ConnectionLoad templateLoad,
            ConnectionServiceCase serviceCase)
        {
            // A lambda is used because the Command overloads take at most two arguments.
            return Command(() => mLoadManager.ModifyConnectionLoad(original, templateLoad, serviceCase));
        }

        public Change RemoveConnectionLoad(ConnectionLoad original, ConnectionServiceCase serviceCase)
        {
            return Command(mLoadManager.RemoveConnectionLoad, original, serviceCase);
        }
        #endregion

        public IEnumerable<UILoad> UILoads
        {
            // Only non-zero loads are shown, each paired with its case through the derived
            // factory; the sequence is rebuilt each time it is enumerated.
            get { return LoadManager.ServiceCases.SelectMany(sc => sc.ConnectionLoads.Where(l => !l.IsZero).Select(load => UILoadFactory(load, sc))); }
        }

        // The type of load object contained in ConnectionProject::UILoads.
        public Type UILoadType
        {
            // A throwaway UI load, made from an empty load and case, exists only to report its
            // runtime type.
            get { return UILoadFactory(new ConnectionLoad(), new ConnectionServiceCase()).GetType(); }
        }

        public abstract IReadOnlyList<BaseLS> ApplicableFlatLimitStates();
        public abstract IReadOnlyList<IReadOnlyList<BaseLS>> LimitStateGroups();
        public abstract UILoad UILoadFactory(ConnectionLoad l, ConnectionServiceCase s);
        #region IModelProject: <ConnectionLoad>


        /// <summary>
        /// This can be a model edit or a selection edit.
        /// </summary>
        public Change ModifyModel(IModel model)
        {
            // Going through Command means a model edit deletes results and, when the model is
            // valid, renumbers items and restarts work.
            return Command(ChangeModel, model);
        }

        /// <summary>
        /// This can be a model edit or a selection edit.
        /// </summary>
        public Change ModifySelection(IModel model)
        {
            // Unlike ModifyModel, this keeps results and passes ChangeModel's message along inside
            // a selection change.
            return new Change(ChangeType.Selection, ChangeModel(model));
        }

        protected string ChangeModel(IModel model)
        {
            Debugging.AssertObject(model, "don't sent the model to null");

            // The model is replaced before it is checked, so an invalid model is still kept and
            // the caller gets its message.
            mModel = model;

            // Make sure the selection is still valid (e.g. user removed the current seleciton and we selected the old model.
            return mModel.IsValid();
        }
        #endregion

        #region Import Export

        public Change ImportFromXML(string dataFilePath)
        {
            return Command(() =>
            {
                // The derived class chooses the reader; a reader error is returned before any
                // state changes.
                var result = GetReader(dataFilePath).CreateProject();
                if (result.Error != null)
                    return result.Error;
                var (model, settings) = result.Item;
                // The model is applied first, and settings only if the model is valid.
                // ModifySettings runs its own Command inside this one, so results are cleared and
                // work restarted once more.
                return ChangeModel(model) ?? ModifySettings(settings).ErrorMsg;
            });
        }

        protected abstract XMLReader GetReader(string path);
        #endregion

        #region Job management
        protected abstract void DeleteAllResults();
        public abstract void RestartAllWork();

        /// <summary>
        /// Blasting and stopping both just delete results here, while the Jump methods ignore the
        /// previous project and restart all work.
        /// </summary>
        public void BlastAllWork()
        {
            DeleteAllResults();
        }

        public void StopAllWork()
        {
            DeleteAllResults();
        }

        public void JumpAll(IProject previous)
        {
            RestartAllWork();
        }

        public void JumpToDesign(IProject previous)
        {
            RestartAllWork();
        }


        public abstract IEventTaskProgress Progress { get; }
        #endregion Job System
        #region Helpers
        /// <summary>
        /// The typed overloads wrap their arguments in a closure for the parameterless Command.
        /// </summary>
        protected Change Command<T>(Func<T, string> command, T input)
        {
            return Command(() => command(input));
        }

        protected Change Command<T1, T2>(Func<T1, T2, string> command, T1 i1, T2 i2)
        {
            return Command(() => command(i1, i2));
        }

        protected Change Command(Func<string> command)
        {
            // Results are deleted before every edit, even one that fails; after a failure, work is
            // not restarted.
            DeleteAllResults();
            Change change = new Change(ChangeType.Data){ErrorMsg = command()};
            if (!change.HasError)
            {
                // New items are numbered before work restarts, so the restarted work sees complete
                // IDs.
                SetIDs();
                RestartAllWork();
            }

            return change;
        }

        /// <summary>
        /// The delete callback always runs first. A result with an error is not stored, so data
        /// keeps whatever delete left, but the completion is broadcast in every case.
        /// </summary>
        protected void TaskDone<T>(ref T data, T done, System.Action delete) where T : IPipelineResult
        {
            delete();
            if (!HasError(done))
                data = done;
            BroadcastAnalysisDone(done);
        }

        private void BroadcastAnalysisDone(IPipelineResult result)
        {
            // The null-conditional chain gives a null heading when there is no result, no task
            // info or no error.
            mAnalysisMessenger(new Change(ChangeType.AnalysisDone, result?.TaskInfo?.Error?.Heading));
        }

        static bool HasError(IPipelineResult result)
        {
            // A null result counts as having no error, so TaskDone stores null in that case.
            return result != null && result.TaskInfo.HasError;
        }
        #endregion

        /// <summary>
        /// Cases are walked, each followed by its loads, then the factored combinations; only items
        /// with an ID below 1 get a new number. For example, with the counter at 5, an unnumbered
        /// case and its unnumbered load become 5 and 6, and the counter moves to 7.
        /// </summary>
        private void SetIDs()
        {
            IEnumerable<BaseData> EnumerateDesignSpecsData()
            {
                foreach (ConnectionServiceCase sc in mLoadManager.ServiceCases)
                {
                    yield return sc;
                    foreach (ConnectionLoad load in sc.ConnectionLoads)
                    {
                        yield return load;
                    }
                }
                
                foreach (ConnectionFactoredCombination fc in mLoadManager.FactoredCombinations)
                    yield return fc;
            }

            foreach (var item in EnumerateDesignSpecsData())
            {
                if (item.ID < 1)
                    item.PrivateProjectSetID(mNextID++);
            }
        }

        #region Legacy
        

        /// <summary>
        /// The error is prefixed and the warning is always null.
        /// </summary>
        private static (string error, string warning) Fail(string error)
        {
            return ("Failed to read legacy project: " + error, null);
        }

        /// <summary>
        /// The settings are stored before they are validated, so invalid settings still replace the
        /// old ones while the error is returned.
        /// </summary>
        private string ApplySettings(ProjectSettings s)
        {
            Debugging.AssertObject(s, "settings sent to ModifySettings");
            mSettings = s;

            // Make sure the selection is still valid (e.g. user removed the current seleciton and we selected the old model.
            return mSettings.IsValid();
        }

        /// <summary>
        /// This counter only grows during a session; Write saves it and Read restores it.
        /// </summary>
        private int mNextID;
        protected ProjectSettings mSettings;
        protected IModel mModel;
        /// <summary>
        /// The same manager lives as long as the project; both Read and the legacy reader refill it
        /// in place.
        /// </summary>
        protected readonly LoadManager mLoadManager;
        private readonly Action<Change> mAnalysisMessenger;
        /// <summary>
        /// The Scrape helpers read a value of the given type and discard it, only to advance the
        /// stream position.
        /// </summary>
        protected static void ScrapeInt(System.IO.BinaryReader stream)
        {
            stream.ReadInt32();
        }

        protected static void ScrapeBool(System.IO.BinaryReader stream)
        {
            stream.ReadBoolean();
        }

        protected static void ScrapeDouble(System.IO.BinaryReader stream)
        {
            stream.ReadDouble();
        }

        /// <returns>name and id of base data.</returns>
        protected static (string name, int id) ReadBaseData(System.IO.BinaryReader stream)
        {
            // Base data is stored as version, id, name and a selectable flag, plus an IsEnergized
            // flag for versions after 20140923; only the name and id are returned.
            int version = stream.ReadInt32();
            int id = stream.ReadInt32();
            string name = stream.ReadString();
            ScrapeBool(stream); // selectable
            if (version > 20140923)
                ScrapeBool(stream); // IsEnergized
            return (name, id);
        }
        #endregion
    }
}
