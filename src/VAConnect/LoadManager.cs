using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.Data.Load;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace IXRARIX.VAConnect
{
    /// <summary>
    /// Handles generating valid ultimate load combinations for the application.  Uses functionality in IXRARIX.Data to generate the valid combinations
    /// given the load cases in the project.
    /// </summary>
    public class LoadManager : ILoadManager, ICodeCombinationCriteria
    {
        #region private variables

        //
        //   our service cases (from template)
        //
        private List<ConnectionServiceCase> mServiceCases;

        //
        //    for generating design loads 
        //
        private BuildingCodeManager<ConnectionServiceCase> mCodeManager;
        private List<ConnectionFactoredCombination> mCustomCombinations;
        private List<ConnectionFactoredCombination> mServiceCaseCombinations;
        private List<ConnectionFactoredCombination> mCachedCombinations;
        private bool mNeedRegeneration;
        private CombinationCriteria mCombinationCriteria;
        private readonly Func<int, ConnectionFactoredCombination, ConnectionLoad, UltimateLoad> mDesignLoadFactory;
        private readonly CombinationType mCombinationType;

        #endregion

        #region constructors

        /// <summary>
        /// construct the Load Manager
        /// </summary>
        /// <param name="asd"></param>
        /// <param name="designLoadFactory">
        /// Callback that creates <see cref="UltimateLoad"/>s from a key, combination, and final connection load. 
        /// Used to let subclasses create <see cref="UltimateLoad"/> subclasses like <see cref="VAConnect.UltimateLoad"/>.
        /// If this argument is null, the base class' constructor is used.
        /// </param>
        public LoadManager(bool asd, Func<int, ConnectionFactoredCombination, ConnectionLoad, UltimateLoad> designLoadFactory)
        {
            //
            //Collection of Service Cases (from template)
            //
            mDesignLoadFactory = designLoadFactory;
            // asd picks allowable stress combinations; otherwise combinations are ultimate.
            // FactoredCombinationList and BuildingCodeNames filter by this type.
            this.mCombinationType = (asd) ? CombinationType.Allowable : CombinationType.Ultimate;
            mCombinationCriteria = CombinationCriteria.Default;
            mServiceCases = new List<ConnectionServiceCase>();

            //constructs mCodeManager from this class' implementation of ICodeCombinationCriteria.
            mCodeManager = new BuildingCodeManager<ConnectionServiceCase>(this, () => new ConnectionFactoredCombination(), false);

            mCustomCombinations = new List<ConnectionFactoredCombination>();
            mServiceCaseCombinations = new List<ConnectionFactoredCombination>();
            mCachedCombinations = new List<ConnectionFactoredCombination>();

            //Generate dead, live, wind cases
            for (LoadSource loadType = LoadSource.Dead_Loads; loadType < LoadUtilities.LastLoadSource; loadType++)
            {
                ConnectionServiceCase sc = new ConnectionServiceCase(LoadUtilities.LoadSourceNameShort(loadType),
                    loadType, false, true, false);
                AddServiceCase(sc);
            }

            //Generate an innitial load set
            AddLoadSet("Load Set 1");

            mNeedRegeneration = true;
        } //end LoadManager(project)

        #endregion

        #region read/write

        public void Write(BinaryWriter stream)
        {
            // This marker is written at both the start and the end of the block, and Read checks
            // both, so a change here needs matching Read code.
            stream.Write(20170602); //Version

            //
            //   Service Cases, and the prerequisites associated with them
            //   - prerequisite load SETS are replaced with prerequisite load CASES
            //
            stream.Write(mServiceCases.Count);
            foreach (ConnectionServiceCase loadCase in mServiceCases)
                loadCase.Write(stream);

            //
            //    Custom Combinations
            //
            stream.Write(mCustomCombinations.Count);
            foreach (ConnectionFactoredCombination combo in mCustomCombinations)
                combo.Write(stream);

            //
            //    Building code information and criteria
            //    - prerequisite load SETS are replaced with prerequisite load CASES
            //
            mCodeManager.Write(stream, false);

            //
            //    Combination criteria
            //
            CombinationCriteria currentCriteria = mCombinationCriteria;
            // Criteria are written through a builder, and Read restores them the same way; the
            // order is service cases, custom combinations, code data, criteria, and Read must
            // follow it.
            currentCriteria.ToBuilder().Write(stream);

            stream.Write(20170602); //Version
        }

        public void Read(BinaryReader stream, IReadReference project)
        {
            //
            //   check to see where we are ... should be at the right spot
            //
            //    I've left the strings in to make the check a little safer
            //
            int version = ReadFile.CheckVersion(stream, "LoadCaseManager", 20170602);

            //
            //   service cases
            //
            int count = stream.ReadInt32();
            // Service cases are replaced, not merged, so the defaults made by the constructor are
            // dropped.
            mServiceCases.Clear();
            for (int i = 0; i < count; i++)
            {
                ConnectionServiceCase serviceCase = new ConnectionServiceCase();
                serviceCase.Read(stream, project);
                mServiceCases.Add(serviceCase);
                // Each case is registered with the project as it is read, which lets the
                // combinations read next refer to it.
                project.SetObject(serviceCase);
            }

            //
            //    read custom combinations
            //
            count = stream.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                ConnectionFactoredCombination lc = new ConnectionFactoredCombination();
                lc.Read(stream, project);
                // Custom combinations are appended without clearing the list, so any already in
                // memory stay in front of the ones read.
                mCustomCombinations.Add(lc);
            }

            //
            //   read design code enables / criteria
            //
            List<BaseFactoredCombination<ConnectionServiceCase>> allCoolCombos;
            // The combinations returned here are not used further in this method.
            mCodeManager.Read(stream, project, out allCoolCombos);
            mCombinationCriteria = new CombinationCriteriaBuilder().Tee(c => c.Read(stream)).ToImmutable();

            // Checks the closing marker that Write puts after the criteria.
            ReadFile.DoubleCheckVersion(stream, version);

            // Everything generated is built again on the next FactoredCombinations access, not
            // while reading.
            mNeedRegeneration = true;
        } //end Read

        #endregion

        #region ILoadManager implementation

        public CombinationType CombinationType => mCombinationType;
        /// <summary>
        /// Design criteria, for generating design comninations
        /// </summary>
        public CombinationCriteria Criteria => mCombinationCriteria;

        /// <summary>
        /// Enumerable collection of all maximum by service case combinations
        /// </summary>
        public IEnumerable<ConnectionFactoredCombination> FactoredCombinations
        {
            get
            {
                //
                //   all automatically generated combinations should be checked for a regeneration event
                //
                if (mNeedRegeneration == true)
                {
                    // Code equations are rebuilt before the service case combinations and before
                    // the cache is cleared, so the cache is refilled from current lists; this runs
                    // only when some edit has set mNeedRegeneration.
                    mCodeManager.RegenerateBuildingCodeEquations(mServiceCases, Enumerable.Empty<double>());
                    // UpdateServiceCaseCombinations checks mNeedRegeneration itself, so it must
                    // run before the flag is cleared below or it does nothing.
                    UpdateServiceCaseCombinations();
                    mCachedCombinations.Clear();

                    // Compares the non-null count before and after the cast, so any code
                    // combination that is not a ConnectionFactoredCombination shows up here rather
                    // than as a missing design load.
                    Debugging.AssertCondition(mCodeManager.CodeCombinations.Count(c => c != null) == mCodeManager.CodeCombinations
                        .Cast<ConnectionFactoredCombination>()
                        .Count(c => c != null), 
                        "lost some combos in the cast?");

                    //
                    //    shove all of our combinations into the result
                    //
                    IEnumerable<ConnectionFactoredCombination> allCoolos = mCodeManager.CodeCombinations.Cast<ConnectionFactoredCombination>();
                    // Cache order is code combinations, then custom combinations, then the
                    // one-per-service-case combinations; RebuildCombinationCache builds the same
                    // order, and key numbering in DesignLoads follows it.
                    mCachedCombinations.AddRange(allCoolos.Concat(mCustomCombinations).Concat(mServiceCaseCombinations));

                    //
                    //   turn off this flag now that we're regenerated
                    //
                    mNeedRegeneration = false;
                }

                // The same list instance is returned on every call, and it is cleared and refilled
                // in place on regeneration, so callers that keep it see later changes.
                return mCachedCombinations;

            } //end get
        } //end GetEnumeration

        /// <summary>
        /// Gets the list of load set names
        /// </summary>
        /// <returns></returns>
        public IEnumerable<string> LoadSets
        {
            get
            {
                // Load sets exist only as names on loads, so a set with no loads in any case is
                // not listed. Distinct keeps the first-seen order.
                return ConnectionLoads.Select(reac => reac.LoadSet).Distinct();
            }
        } //end LoadSets
        #endregion

        #region public library

        /// <summary>
        /// IEnumarable of selected factored combinations (like columns reactions)
        /// </summary>
        public IEnumerable<ConnectionFactoredCombination> FactoredCombinationList
        {
            get
            {
                // Uses the manager-wide type chosen in the constructor, so combinations of the
                // other type stay cached but take no part in design loads.
                return FactoredCombinations.Where(fc => fc.CombinationType == CombinationType);
            }
        } //end FactoredCombinationList

        /// <summary>
        /// All code names that are marked with the corresponding combination type
        /// </summary>
        public IEnumerable<string> BuildingCodeNames
        {
            get
            {
                return mCodeManager.BuildingCodeNames.Where(codeName => mCodeManager.CodeCombinationType(codeName) == CombinationType);
            }
        } //end BuildingCodeNames

        /// <summary>
        /// service case definitions, go figure
        /// </summary>
        public IReadOnlyList<ConnectionServiceCase> ServiceCases
        {
            get
            {
                return mServiceCases;
            }
        } //end mServiceCases

        /// <summary>
        /// Finds the service case with the specified name
        /// </summary>
        /// <param name="name"></param>
        /// <returns>null if that service case does not exist in the collection</returns>
        public ConnectionServiceCase FindServiceCase(string name)
        {
            return mServiceCases.FirstOrDefault(sc => sc.Name == name);
        } //end FindServiceCase

        /// <summary>
        /// Enumerable collecion of... go figure
        /// </summary>
        public IEnumerable<ConnectionLoad> ConnectionLoads
        {
            get
            {
                foreach (ConnectionServiceCase sc in mServiceCases)
                {
                    foreach (ConnectionLoad rrF in sc.ConnectionLoads)
                    {
                        yield return rrF;
                    }
                }
            }
        } //end ConnectionLoads

        /// <summary>
        /// Selected reactions from the above collection
        /// </summary>
        public IEnumerable<ConnectionLoad> SelectedConnectionLoads
        {
            get
            {
                // Lazily filtered, so each enumeration reflects the current selection.
                return ConnectionLoads.Where(c => c.IsSelected == true);
            }
        } //end SelectedConnectionLoads

        /// <summary>
        /// Gets a list of all the design (maximum) tensile forces
        /// </summary>
        public IReadOnlyList<UltimateLoad> DesignLoads
        {
                 get
            {
                // Keys run from zero across every load set and combination together, and only
                // nonzero results use one up. For example, two load sets and three included
                // combinations with one all-zero result give keys 0 to 4.
                int key = 0;
                List<UltimateLoad> designLoads = new List<UltimateLoad>();

                // Load sets form the outer loop, so all combinations for the first set come before
                // any for the second.
                foreach (string loadSet in LoadSets)
                {
                    foreach (ConnectionFactoredCombination fc in FactoredCombinationList)
                    {
                        if (fc.IncludeInAnalysis)
                        {
                            // The summed load starts empty but tagged with the current load set,
                            // so each design load belongs to exactly one set.
                            ConnectionLoad combo = new ConnectionLoad() { LoadSet = loadSet };
                            foreach (KeyValuePair<ConnectionServiceCase, double> loadCase in fc.CasesAndFactors)
                            {
                                double factor = loadCase.Value;
                                ConnectionLoad reac = loadCase.Key.FindLoad(loadSet);

                                // A case with no load in this set, a zero load or a zero factor
                                // adds nothing; skipping it also spares a clone.
                                if (reac != null && !reac.IsZero && !factor.IsZero())
                                {
                                    // The stored load is cloned before scaling so the service
                                    // case's own values never change.
                                    ConnectionLoad temp = reac.Clone();
                                    temp.Scale(factor);
                                    combo.Superimpose(temp);
                                }
                            }

                            // A combination whose scaled loads all cancel or are missing gives no
                            // design load and uses no key.
                            if (combo.IsZero == false)
                            {
                                designLoads.Add(ToDesign(key++, fc, combo));
                            }
                        }
                    }
                }

                return designLoads;
            }
        } //end DesignLoads

        /// <summary>
        /// Falls back to the base UltimateLoad when no factory was given to the constructor.
        /// </summary>
        private UltimateLoad ToDesign(int key, ConnectionFactoredCombination combination, ConnectionLoad ru)
        {
            if(mDesignLoadFactory == null)
            {
                return new UltimateLoad(key, combination.EffectiveEquation, combination.ContainsSeismic, ru);
            }
            else
            {
                return mDesignLoadFactory(key, combination, ru);
            }
        }

        /// <summary>
        /// Adds a new service Case to the collection
        /// </summary>
        /// <param name="templateCase">
        /// If valid, we add a shallow copy of this.
        /// If invalid, we add nothing.
        /// </param>
        /// <returns></returns>
        public string AddServiceCase(ConnectionServiceCase templateCase)
        {
            Debugging.AssertCondition(templateCase != null, "template case does not exist");
            // Checks run in order: empty name, same instance already held, then a name clash. An
            // invalid case adds nothing and returns IsValid's message.
            if (string.IsNullOrEmpty(templateCase.Name))
            {
                return "Service case must have a name";
            }
            else if (mServiceCases.Contains(templateCase))
            {
                return "Already have the service case?";
            }
            else if (mServiceCases.Find(s => s.Name == templateCase.Name) != null)
            {
                return "There is already a service case with that name.";
            }
            else
            {
                string result = templateCase.IsValid();
                if (result == null)
                {
                    // A copy made by the copy constructor is stored, not the caller's object, so
                    // later edits to the template do not reach the manager.
                    ConnectionServiceCase sc = new ConnectionServiceCase(templateCase);
                    mServiceCases.Add(sc);
                    // The new case gets an empty load in every existing load set, so all cases
                    // keep the same set of load sets. On the first constructor calls there are no
                    // sets yet, so nothing is added.
                    foreach (string loadSet in LoadSets)
                    {
                        ConnectionLoad scLoad = new ConnectionLoad();
                        scLoad.LoadSet = loadSet;
                        sc.AddConnectionLoad(scLoad);
                    }

                    mNeedRegeneration = true;
                }

                return result;
            }
        } //end AddServiceCase

        /// <summary>
        /// removes a service case from the collection
        /// </summary>
        /// <param name="removeMe"></param>
        /// <returns>null if removed correctly, error message otherwise</returns>
        public string RemoveServiceCases(IEnumerable<ConnectionServiceCase> removeMe)
        {
            //----------------------------------------------------
            //   remove service cases
            //---------------------------------------------------
            foreach (ConnectionServiceCase sc in removeMe)
            {
                // Stops at the first failure; cases handled before it stay removed.
                string error = RemoveServiceCase(sc);
                if (!string.IsNullOrWhiteSpace(error))
                    return error;
            }

            return null;
        } //end RemoveServiceCase

        /// <summary>
        /// removes a service case from the collection
        /// </summary>
        /// <param name="sc"></param>
        /// <returns>null if removed correctly, error message otherwise</returns>
        public string RemoveServiceCase(ConnectionServiceCase sc)
        {
            //
            //   need to ensure that it's part of our list, don't trust what the UI is doing
            //
            Debugging.AssertCondition(sc != null, "service case does not exist");
            if (!mServiceCases.Contains(sc))
                return "service case does not exist";

            //
            //   do removal and mark cache as dirty
            //
            mServiceCases.Remove(sc);
            // Custom combinations lose their factor for this case. Code and per-case combinations
            // are rebuilt on the next regeneration instead.
            CascadeRemoveServiceCase(sc);
            sc = null;
            mNeedRegeneration = true;

            return null;
        } //end RemoveServiceCase

        /// <summary>
        /// removes all service cases from the collection
        /// </summary>
        public void ClearServiceCases()
        {
            // Works on a copy, because RemoveServiceCase changes mServiceCases during the loop.
            foreach (ConnectionServiceCase sc in mServiceCases.ToArray())
                RemoveServiceCase(sc);
        } //end ClearServiceCases

        /// <summary>
        /// modifies a service case given a specified set of locations
        /// </summary>
        /// <param name="original"></param>
        /// <param name="modified"></param>
        /// <returns>an error message if the connections specified don't exist, null if successful</returns>
        public string ModifyServiceCase(ConnectionServiceCase original, ConnectionServiceCase modified)
        {
            Debugging.AssertCondition(original != null, "original does not exist");
            Debugging.AssertCondition(modified != null, "modified does not exist");
            if (string.IsNullOrEmpty(modified.Name))
            {
                return "Service case must have a name";
            }

            string error = modified.IsValid();
            if (error != null)
            {
                return error;
            }

            if (mServiceCases.IndexOf(original) < 0)
            {
                return "Service case does not exist.";
            }
            // A name clash with the case being edited is allowed, so keeping the same name passes.
            if (mServiceCases.FirstOrDefault(s => s.Name == modified.Name && !(s == original)) != null)
            {
                return "There is already a service case with that name.";
            }

            // Copies the new values into the existing instance, so combinations and loads that
            // refer to it stay linked.
            original.PrivateProjectAssignment(modified);
            mNeedRegeneration = true;

            return error;
        } //end ModifyServiceCase

        /// <summary>
        /// Add a column reaction to the selected load case
        /// </summary>
        /// <param name="nl"></param>
        /// <param name="sc"></param>
        /// <returns></returns>
        public string AddConnectionLoad(ConnectionLoad nl, ConnectionServiceCase sc)
        {
            Debugging.AssertCondition(nl != null, "load n1 does not exist");
            Debugging.AssertCondition(sc != null, "service case does not exist");
            if (!mServiceCases.Contains(sc))
            {
                return "Service case does not exist.";
            }
            else if (sc.ContainsLoad(nl))
            {
                return "Load already exists in specified service case";
            }
            else if (sc.ConnectionLoads.Where(force => force.LoadSet == nl.LoadSet).Count() > 0)
            {
                return "A load belonging to load set " + nl.LoadSet + " already exists in this service case.";
            }
            else
            {
                mNeedRegeneration = true;
                return sc.AddConnectionLoad(nl);
            }
        } //end AddColumnReaction

        /// <summary>
        /// modifuy an existing column reaction to the specific columns
        /// </summary>
        /// <param name="original"></param>
        /// <param name="modified"></param>
        /// <param name="serviceCase"></param>
        /// <returns></returns>
        public string ModifyConnectionLoad(ConnectionLoad original, ConnectionLoad modified, ConnectionServiceCase serviceCase)
        {
            Debugging.AssertCondition(original != null, "original does not exist");
            Debugging.AssertCondition(modified != null, "modified does not exist");
            Debugging.CheckCondition(serviceCase != null);

            bool exists = false;
            string returnMe = null;

            //
            //   modify the corresponding reaction with the service case
            //
            if (serviceCase != null && serviceCase.ContainsLoad(original))
            {
                exists = true;
                returnMe = serviceCase.ModifyConnectionLoad(original, modified);
            }

            //----------------------------------------------------
            //   error check ... reaction should exist in one or both lists
            //---------------------------------------------------
            if (!exists)
            {
                returnMe = "Column reaction does not exists in the current service cases";
            }
            // The cache is marked stale even when the load was not found.
            mNeedRegeneration = true;

            return returnMe;
        } //end ModifyColumnReaction

        /// <summary>
        /// remove a column reaction (at the specified columns) from the selected service case
        /// </summary>
        /// <param name="original"></param>
        /// <param name="serviceCase"></param>
        /// <returns></returns>
        public string RemoveConnectionLoad(ConnectionLoad original, ConnectionServiceCase serviceCase)
        {
            Debugging.AssertCondition(original != null, "origonal should not be null in RemoveConnectionLoad");
            Debugging.AssertObject(serviceCase, "serviceCase should not be null in RemoveConnectionLoad");

            bool exists = false;
            string returnMe = null;

            //
            //   remove the corresponding reaction from the service case
            //
            if (serviceCase.ContainsLoad(original))
            {
                exists = true;
                returnMe = serviceCase.RemoveConnectionLoad(original);
                if (returnMe != null)
                {
                    return returnMe;
                }
            }

            //
            //   error check ... reaction should exist in one or both lists
            //
            if (!exists)
            {
                return "Column reaction does not exists in the specified service cases";
            }
            // Only reached after a successful removal, so failures leave the cache as it was.
            mNeedRegeneration = true;

            return returnMe;
        } //end RemoveColumnReaction

        /// <summary>
        /// import load combinations from the clipboard text
        /// </summary>
        /// <returns>null if successful in combination, error message otherwise</returns>
        public string ImportLoadComboFromClipboard(string clipboardText)
        {
            ClipboardComboImport import = ImportCustomCombinations(clipboardText);
            if (import.HasError)
            {
                return import.Error;
            }
            else
            {
                foreach (ConnectionFactoredCombination fc in import.Combinations)
                {
                    // Stops at the first rejected combination; the ones already added stay.
                    string result = AddCustomCombination(fc);
                    if (!string.IsNullOrWhiteSpace(result))
                        return result;
                }
            }

            return null;
        } //end ImportLoadComboFromClipboard

        /// <summary>
        /// Adds a new force combination to the collection
        /// </summary>
        /// <param name="combination"></param>
        /// <returns></returns>
        public string AddCustomCombination(ConnectionFactoredCombination combination)
        {
            Debugging.AssertCondition(combination != null, "combination does not exist");
            Debugging.AssertCondition(combination.IsAutoGenerated == false, "combination should not be auto-generated");

            //----------------------------------------------------
            //   screen for valid name
            //---------------------------------------------------
            if (string.IsNullOrEmpty(combination.Name))
            {
                return "Factored combination must have a name";
            }
            // Names must be unique across service cases, code, custom and per-case combinations.
            // Duplicates are judged by NameComparer.
            string error = ValidateAddedName(combination.Name);
            if (!string.IsNullOrWhiteSpace(error))
                return error;

            //----------------------------------------------------
            //   do addition and mark cache as dirty
            //---------------------------------------------------
            mCustomCombinations.Add(combination);
            mNeedRegeneration = true;

            return null;
        } //end AddFactoredCombination

        /// <summary>
        /// Modifies an existing force combination from the collection
        /// </summary>
        /// <param name="original"></param>
        /// <param name="modified"></param>
        /// <returns></returns>
        public string ModifyCustomCombination(ConnectionFactoredCombination original, ConnectionFactoredCombination modified)
        {
            Debugging.AssertCondition(original != null, "original does not exist");
            Debugging.AssertCondition(modified != null, "modified does not exist");
            Debugging.AssertCondition(original.IsAutoGenerated == false, "original should not be auto-generated");
            Debugging.AssertCondition(modified.IsAutoGenerated == false, "modified should not be auto-generated");

            //----------------------------------------------------
            //   screen for valid name
            //---------------------------------------------------
            if (string.IsNullOrEmpty(modified.Name))
            {
                return "Factored combination must have a name";
            }
            // An unchanged name, as judged by NameComparer, skips the uniqueness check, since the
            // name would otherwise clash with itself.
            string error = ValidateChangedName(original.Name, modified.Name);
            if (!string.IsNullOrWhiteSpace(error))
                return error;


            if (mCustomCombinations.IndexOf(original) < 0)
                return "Factored combination does not exists in the current list";
            // Copies values into the listed instance, so references held elsewhere stay valid.
            original.PrivateProjectAssignment(modified);

            mNeedRegeneration = true;

            return null;
        } // end ModifyFactoredCombiation

        /// <summary>
        /// Removes an existing factored combination from the collection
        /// </summary>
        /// <param name="combination"></param>
        /// <returns></returns>
        public string RemoveCustomCombination(ConnectionFactoredCombination combination)
        {
            Debugging.AssertCondition(combination != null, "combination does not exist");
            Debugging.AssertCondition(combination.IsAutoGenerated == false, "combination should be auto-generated");

            if (!mCustomCombinations.Contains(combination))
                return "Factored combination does not exists in the current list";

            mCustomCombinations.Remove(combination);
            combination = null;
            mNeedRegeneration = true;

            return null;
        } //end RemoveFactoredCombination

        /// <summary>
        /// Convert the list of combinations to custom combinations (which we get to delete)
        /// </summary>
        /// <param name="toConvert"></param>
        /// <returns></returns>
        public string ConvertToCustom(IEnumerable<ConnectionFactoredCombination> toConvert)
        {
            var newCombos = new List<ConnectionFactoredCombination>();
            foreach (var c in toConvert)
            {
                ConnectionFactoredCombination newOne = new ConnectionFactoredCombination(c);
                // "(custom)" is appended and NextName makes the result unique against every
                // current name, code combinations included.
                newOne.Name = NextName(c.Name + " (custom)", false);
                newCombos.Add(newOne);
            }

            // Returns null in every case; copies are added without a name check of their own.
            AddCustomCombinations(newCombos);
            return null;
        } //end ConvertIndividualToCustom

        /// <summary>
        /// adds all the combinations in the set (i.e. for copy-paste actions)
        /// </summary>
        /// <param name="combos"></param>
        public void AddCustomCombinations(IEnumerable<ConnectionFactoredCombination> combos)
        {
            //
            //   add them all
            //
            foreach (ConnectionFactoredCombination inMe in combos)
            {
                //
                // Clear anything the code may determine in an internal function.
                //
                InternalAdd(inMe);
            }

            //
            //    and do the cache thing ... clear then restore
            //
            RebuildCombinationCache();
        } //end AddFactoredCombinations

        /// <summary>
        /// The reason there are two functions, is that this one needs
        /// to be overriden by the Code Manager
        /// </summary>
        /// <param name="customCombo"></param>
        private void InternalAdd(ConnectionFactoredCombination customCombo)
        {
            //
            //   flag as custom and be done with it
            //
            customCombo.CodeName = CustomCodeLabel;
            // Callers' objects are relabelled and flagged as custom in place, so they are changed
            // even though they are the ones stored.
            customCombo.IsAutoGenerated = false;

            //----------------------------------------------------
            //   screen for valid name
            //---------------------------------------------------
            EnforceServiceCases(customCombo);
            // The result is dropped, so a clashing name does not stop the add.
            ValidateAddedName(customCombo.Name);
            mCustomCombinations.Add(customCombo);
        } //end InternalAdd

        /// <summary>
        /// Combines the building code combinations, custom combinations, and the service case combinations together.
        /// </summary>
        private void RebuildCombinationCache()
        {
            // Rebuilds the cache now without clearing mNeedRegeneration, so a pending regeneration
            // still runs on the next access.
            mCachedCombinations.Clear();
            foreach (BaseFactoredCombination<ConnectionServiceCase> c in mCodeManager.CodeCombinations)
            {
                ConnectionFactoredCombination realCombo = c as ConnectionFactoredCombination;
                Debugging.AssertObject(realCombo, "realCombo in FactoredCombinations");
                mCachedCombinations.Add(realCombo);
            }
            mCachedCombinations.AddRange(mCustomCombinations);
            mCachedCombinations.AddRange(mServiceCaseCombinations);
        } //end RebuildCombinationCache

        /// <summary>
        /// Ensures that this combination only has valid service cases.
        /// </summary>
        /// <param name="customCombo"></param>
        private void EnforceServiceCases(ConnectionFactoredCombination customCombo)
        {
            // Only asserts; a combination that refers to an unknown case is still added.
            Debugging.AssertCondition(customCombo.CasesAndFactors.All(c => mServiceCases.Contains(c.Key)),
                "custom combo with reference to unknown service case?");
        }

        /// <summary>
        /// Validates a name change
        /// </summary>
        /// <param name="oldName"></param>
        /// <param name="newName"></param>
        /// <returns>Error message, or null if nothing about it is invalid.</returns>
        public string ValidateChangedName(string oldName, string newName)
        {
            // Flags of NameComparer are the same as in ValidateAddedName, so change and add follow
            // one rule.
            return NameComparer.AreEqual(oldName, newName, true, false) ? null : ValidateAddedName(newName);
        } //end 

        /// <summary>
        /// Ensures that a NEW name (for a new load combination) isn't invalid.
        /// </summary>
        /// <param name="name"></param>
        /// <returns>Error message, or null if nothing about it is invalid.</returns>
        private string ValidateAddedName(string name)
        {
            if (NameComparer.WouldDuplicate(GetNames(true), name, true, false) == false)
                return null;
            else
                return "Names must be unique.";
        } //end ValidateAdedName

        /// <summary>
        /// Helper function. Gets all the names in the load manager.
        /// </summary>
        /// <returns></returns>
        private List<string> GetNames(bool includedGenerated)
        {
            List<BaseData> things = new List<BaseData>();

            things.AddRange(mServiceCases);
            if (includedGenerated)
            {
                // includedGenerated decides whether code combinations take part in uniqueness
                // checks; every caller here passes true.
                things.AddRange(mCodeManager.CodeCombinations);
            }
            things.AddRange(mCustomCombinations);
            things.AddRange(mServiceCaseCombinations);

            return things.Select(d => d.Name).ToList();
        } //end GetNames

        /// <summary>
        /// Gets a name where each thing will be unique
        /// </summary>
        /// <param name="alwaysAddNumber"></param>
        /// <returns></returns>
        private string NextName(string baseName, bool alwaysAddNumber)
        {
            return NextName(baseName, alwaysAddNumber, GetNames(true));
        }

        private string NextName(string baseName, bool alwaysAddNumber, IEnumerable<string> existingNames)
        {
            return NameGenerator.Generate(baseName, existingNames, true, alwaysAddNumber);
        }

        /// <summary>
        /// sets the design criteria for auto-generated combinations ...
        /// </summary>
        /// <param name="modified"></param>
        /// <returns></returns>
        public string ModifyDesignCriteria(CombinationCriteria modified)
        {
            Debugging.AssertObject(modified, "modified sent to ModifyDesignCriteria");

            //
            //   a really expensive "needs region" call coming up ... should be
            //   fairly speedy once done though
            //
            mNeedRegeneration = true;
            // The new criteria are stored even when IsValid reports an error; the message is only
            // returned to the caller.
            mCombinationCriteria = modified;
            return mCombinationCriteria.IsValid();
        }

        /// <summary>
        /// Checks to see if a code is enabled
        /// </summary>
        /// <param name="codeName"></param>
        /// <returns></returns>
        public bool IsCodeEnabled(string codeName)
        {
            return mCodeManager.IsBuildingCodeEnabled(codeName);
        } //end IsCodeEnabled

        /// <summary>
        /// enables a code ... since it can't disable anything else ... we'll always disable the Custom load generator
        /// </summary>
        /// <param name="codeName"></param>
        /// <returns></returns>
        public string EnabledCode(string codeName)
        {
            // Enabling builds equations from the current service cases at once; regeneration later
            // builds them again.
            mCodeManager.EnableBuildingCode(codeName, mServiceCases, Enumerable.Empty<double>());
            mNeedRegeneration = true;

            return null;
        } //end EnabledCode

        /// <summary>
        /// disables a code
        /// </summary>
        /// <param name="codeName"></param>
        /// <returns></returns>
        public string DisableCode(string codeName)
        {
            mCodeManager.DisableBuildingCode(codeName);
            mNeedRegeneration = true;
            return null;
        } //end DisableCode

        /// <summary>
        /// Gets the type of combination (usually ultimate) for the specified building code
        /// </summary>
        /// <param name="codeName"></param>
        /// <returns></returns>
        public CombinationType CodeCombinationType(string codeName)
        {
            return mCodeManager.CodeCombinationType(codeName);
        } //end CodeCombinationType

        /// <summary>
        /// Removes all instances of the auto-generated combination
        /// </summary>
        /// <param name="combination"></param>
        /// <returns>null if nothing went wrong, an error string if there was an error</returns>
        public string RemoveAutoGeneratedCombinations(ConnectionFactoredCombination combination)
        {
            Debugging.AssertCondition(combination != null, "combination does not exist");
            Debugging.AssertCondition(combination.IsAutoGenerated == true, "combination should be auto-generated");

            //
            //   removes and marks as a regeneration
            //
            mCodeManager.CodeCombinations.Remove(combination);
            // When no combination of that code is left, the code is disabled as a whole.
            if (mCodeManager.CodeCombinations.Where(x => x.CodeName == combination.CodeName).Count() == 0)
            {
                //
                //   if that was the last one, clear that code
                //
                this.DisableCode(combination.CodeName);
            }

            //
            //   since we are storing this in two different lists, we will need to remove it from the second one as well
            //
            mServiceCaseCombinations.Remove(combination);
            RebuildCombinationCache();

            return null;
        } //end RemoveFactoredCombination

        /// <summary>
        /// Adds a load set (requires serviceCases to exist)
        /// </summary>
        /// <param name="loadSetName"></param>
        /// <returns></returns>
        public string AddLoadSet(string loadSetName)
        {
            string error = null;

            if (!string.IsNullOrEmpty(loadSetName))
            {
                if (!ContainsLoadSet(loadSetName))
                {
                    // Each case gets a new empty load tagged with the set; the first failure stops
                    // the loop, and cases handled before it keep their load.
                    if (mServiceCases.Count > 0)
                    {
                        foreach (ConnectionServiceCase sc in mServiceCases)
                        {
                            ConnectionLoad newFC = new ConnectionLoad();
                            newFC.LoadSet = loadSetName;
                            error = AddConnectionLoad(newFC, sc);
                            if (error != null)
                            {
                                break;
                            }
                        }
                    }
                    else
                    {
                        error = "Can't generate a load set if there are no service cases";
                    }
                }
                else
                {
                    error = "A load set with this name already exists";
                }
            }
            else
            {
                error = "Please enter a valid load set name.";
            }

            return error;
        } //end AddLoadSet

        /// <summary>
        /// Removes the load set (and all the corresponding reactions)
        /// </summary>
        /// <param name="loadSet"></param>
        /// <returns></returns>
        public string RemoveLoadSet(string loadSet)
        {
            Debugging.AssertString(loadSet, "shouldn't be empty here");

            string error = null;
            // Loads are removed one case at a time; the first failure stops, and earlier removals
            // stay.
            if (ContainsLoadSet(loadSet))
            {
                foreach (ConnectionServiceCase sc in mServiceCases)
                {
                    ConnectionLoad reac = sc.FindLoad(loadSet);
                    if (reac != null)
                    {
                        error = RemoveConnectionLoad(reac, sc);
                        if (error != null)
                        {
                            break;
                        }
                    }
                }
            }
            else
            {
                error = "Could not find the load set to delete.";
            }

            return error;
        } //end RemoveLoadSet

        /// <summary>
        /// Modifies a load set name
        /// </summary>
        /// <param name="origonal"></param>
        /// <param name="template"></param>
        /// <returns></returns>
        public string ModifyLoadSet(string origonal, string template)
        {
            Debugging.AssertString(origonal, "origonal load set should not be null or empty in ModifyLoadSet");

            string error = null;

            if (!string.IsNullOrEmpty(template))
            {
                // The new name must not be in use by any load set; renaming a set to its own name
                // fails here.
                if (!ContainsLoadSet(template))
                {
                    int modCount = 0;
                    foreach (ConnectionLoad r in ConnectionLoads.Where(r => r.LoadSet == origonal))
                    {
                        // A tagged clone is assigned back onto the original, so the load instance
                        // and its references are kept.
                        ConnectionLoad tmp = r.Clone();
                        Debugging.AssertObject(tmp, "couldn't convert to correct load type in ModifyLoadSet");
                        tmp.LoadSet = template;

                        r.PrivateProjectAssignment(tmp);
                        modCount++;
                    }

                    // Zero matches means the original set name did not exist.
                    if (modCount < 1)
                    {
                        error = "Can't modify load set because it can't be found.";
                    }
                }
                else
                {
                    error = string.Format("Can not modify load set, a load named {0} already exists", template);
                }
            }
            else
            {
                error = "Please enter a valid load set name.";
            }

            return error;
        } //end ModifyLoadSet

        #endregion

        #region private library

        /// <summary>
        /// to check the service cases and see if any of them include the specified load set
        /// </summary>
        /// <param name="loadSetName"></param>
        /// <returns></returns>
        private bool ContainsLoadSet(string loadSetName)
        {
            bool contains = false;
            foreach (ConnectionServiceCase sc in mServiceCases)
            {
                if (sc.ContainsLoadSet(loadSetName))
                {
                    contains = true;
                    break;
                }
            }

            return contains;
        } //end LoadSetExists

        /// <summary>
        /// Updates the automatically generated SC combonation
        /// </summary>
        private void UpdateServiceCaseCombinations()
        {
            if (mNeedRegeneration == true)
            {
                mServiceCaseCombinations.Clear();

                foreach (ConnectionServiceCase loadCase in mServiceCases)
                {
                    // Only cases that are included and have loads get a one-to-one combination,
                    // named after the case with factor 1.0.
                    if (loadCase.IncludeInAnalysis && !loadCase.IsEmpty)
                    {
                        ConnectionFactoredCombination Comb = new ConnectionFactoredCombination(loadCase.Name, "Service Case",
                            CombinationType, true, true);
                        Comb.AddServiceCase(loadCase, 1.0);
                        mServiceCaseCombinations.Add(Comb);
                    }
                }
            }
        } //end UpdateServicCaseCombinations

        /// <summary>
        /// cascade the removal of a service case
        /// </summary>
        /// <param name="sc"></param>
        private void CascadeRemoveServiceCase(ConnectionServiceCase sc)
        {
            // Changes the combinations in place; a custom combination may be left with no cases.
            foreach (ConnectionFactoredCombination fc in mCustomCombinations)
            {
                if (fc.ContainsServiceCase(sc))
                {
                    fc.RemoveServiceCase(sc);
                }
            }
        } //end CascadeRemoveServiceCases

        /// <summary>
        /// Imports all the load combinations from the clipboard text
        /// </summary>
        /// <param name="clipboardText"></param>
        /// <returns>the imported combinations, with an error message if there were problems</returns>
        private ClipboardComboImport ImportCustomCombinations(string clipboardText)
        {
            ClipboardComboImport import = new ClipboardComboImport();
            try
            {
                List<string> lines = ParseToLines(clipboardText);
                for (int i = 0; i < lines.Count; i++)
                {
                    string[] items = SplitLine(lines[i]);
                    // Each line is name, factor, case, factor, case, and so on, split by tabs, so
                    // three items is the least.
                    if (items.Length < 3)
                    {
                        CheckForError(true, "must have at least three entries to create a custom factored combination", "Parse error", i);
                    }

                    int j = 0;
                    // The first item is the name; the rest are factor and case pairs.
                    ConnectionFactoredCombination fc = new ConnectionFactoredCombination(items[j++], CustomCodeLabel, CombinationType, false, true);
                    do
                    {

                        //
                        //   1) the entry is the reaction load factor to be applied
                        //
                        double factor = Parse(i, items[j++], ETUnit.UNITLESS_UNIT, ETUnitRange.ANY_VALUE);

                        //
                        //   2) the entry is the name of the service case that the reaction is to be found in
                        //
                        if (j < items.Length)
                        {
                            ConnectionServiceCase sc = FindServiceCase(i, items[j++]);

                            // A factor within 0.001 of zero is dropped without error, but the case
                            // name is still checked, so a bad name still fails.
                            if (sc != null && factor.NotZeroWithTolerance(0.001))
                            {
                                fc.AddServiceCase(sc, factor);
                            }
                        }
                        else
                        {
                            // An odd trailing factor with no case after it aborts the whole
                            // import.
                            CheckForError(true, "each load factor must have an assoicated Service Case", "Parse error", i);
                        }
                    }
                    while (j < items.Length);

                    import.AddCombo(fc);
                }

                // Any parse error throws and the whole import fails, so the clipboard adds either
                // all combinations or none.
                if (import.Combinations.Count == 0)
                {
                    import.Error = "No combinations were imported.";
                }
            }
            catch (IXRARIXException iese)
            {
                import.Error = iese.Message;
            }

            return import;
        } //end ImportCustomCombinations

        /// <summary>
        /// finds the specified service case 
        /// </summary>
        /// <param name="line"></param>
        /// <param name="scName"></param>
        /// <returns></returns>
        private ConnectionServiceCase FindServiceCase(int line, string scName)
        {
            // Unlike the public FindServiceCase, a missing name throws here, ending the import.
            ConnectionServiceCase lcase = mServiceCases.Find(s => s.Name == scName);
            CheckForError(lcase == null, "service case '" + scName + "' not found", "Parse error", line);
            return lcase;
        } //end FindServiceCase

        /// <summary>
        /// parse the text to lines (drops empty lines)
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        private List<string> ParseToLines(string text)
        {
            // Both CR and LF split lines, so CRLF text gives no extra lines; trimming drops blank
            // lines, and the numbers in errors count only the lines kept.
            return text.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).ToList().Select(s => s.Trim()).Where(s => !string.IsNullOrWhiteSpace(s)).ToList();
        } //end ParseToLines

        /// <summary>
        /// parse the lines here
        /// </summary>
        /// <param name="line"></param>
        /// <returns></returns>
        private string[] SplitLine(string line)
        {
            if (string.IsNullOrEmpty(line))
                return new string[0];
            else
                return line.Split(new char[] { '\t' }, StringSplitOptions.RemoveEmptyEntries);
        } //end SplitLine

        /// <summary>
        /// error checking function
        /// </summary>
        /// <param name="errorIfTrue"></param>
        /// <param name="error"></param>
        /// <param name="exceptionPrefix"></param>
        /// <param name="line"></param>
        private void CheckForError(bool errorIfTrue, string error, string exceptionPrefix, int line)
        {
            if (errorIfTrue)
            {
                // The line is one-based and counts only the lines left after blank ones are
                // dropped.
                throw new IXRARIXException(string.Format("{0} ({1}). See line #{2} (excludes empty lines).", exceptionPrefix, error, line + 1));
            }
        } //end CheckForError

        /// <summary>
        /// parses a value from the text
        /// </summary>
        /// <param name="text"></param>
        /// <param name="unit"></param>
        /// <returns></returns>
        private double Parse(int line, string text, ETUnit unit, ETUnitRange range = ETUnitRange.ANY_VALUE)
        {
            double answer = Unit.parse(unit, text, range);
            // Depends on Unit.LastParseError from the call just before it; nothing may parse
            // between the two.
            CheckForError(Unit.LastParseError != 0, "expecting number for input value of '" + text + "'", "Parse error", line);

            return answer;
        } //end Parse

        #endregion

        #region Design combination frame

        public string CustomCodeLabel
        {
            get
            {
                // Custom combinations, imported or added through InternalAdd, carry this as their
                // code name.
                return "Custom Combination";
            }
        } //end CustomCodeLabel

        #endregion

        #region ICodeCombinationCriteria implementation

        double ICodeCombinationCriteria.RhoX
            => Criteria.RhoX;

        double ICodeCombinationCriteria.RhoY
            => Criteria.RhoY;

        double ICodeCombinationCriteria.RhoZ
            => Criteria.RhoZ;

        double ICodeCombinationCriteria.OmegaX
            => Criteria.OmegaX;

        double ICodeCombinationCriteria.OmegaY
            => Criteria.OmegaY;

        double ICodeCombinationCriteria.OmegaZ
            => Criteria.OmegaZ;

        Cartesian ICodeCombinationCriteria.VerticalDirection
            => Criteria.VerticalDirection;

        double ICodeCombinationCriteria.SDS
            => Criteria.SDS;

        SeismicDesignCategory ICodeCombinationCriteria.SeismicDesignCategory
            => Criteria.SeismicDesignCategory;

        bool ICodeCombinationCriteria.Type5Irregularity
            => Criteria.Type5Irregularity;

        /// <summary>
        /// Fixed to false; notional load cases are never asked of the code manager.
        /// </summary>
        bool ICodeCombinationCriteria.NeedNotionalLoadCases 
            => false;

        #endregion


        #region helper classes

        /// <summary>
        /// class for handle the validation of a clipboard import
        /// </summary>
        private class ClipboardComboImport
        {

            #region contructors

            public ClipboardComboImport()
            {
                this.mCombos = new List<ConnectionFactoredCombination>();
                this.Error = null;
            }//end ClipboardComboImport

            #endregion

            #region public library

            public bool HasError
            {
                get
                {
                    return !string.IsNullOrWhiteSpace(Error);
                }
            } //end HasError

            public string Error { get; set; }

            public void AddCombo(ConnectionFactoredCombination fc)
            {
                mCombos.Add(fc);
            } //end AddCombo

            public IReadOnlyList<ConnectionFactoredCombination> Combinations
            {
                get
                {
                    return mCombos;
                }
            } //end Combinations

            #endregion

            #region private variables

            private List<ConnectionFactoredCombination> mCombos;

            #endregion

        } //end ClipboardComboImport

        #endregion

    } //end LoadManager
}
