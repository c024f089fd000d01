/*
 * Reads an XML project file into a connection model, load combination criteria, service and
 * factored loads, and project settings. CreateProject finds the root element named by the project
 * tag, passes it to the subclass's ReadConnection, then writes the design criteria and the loading
 * into the shared LoadManager, and reads the settings last. Each step reports failure as an error
 * string or a Return error, and the first failure ends the import; any exception becomes a
 * message. Subclasses supply the tags, the connection parsing and the mapping from load element
 * names to degrees of freedom.
 */
namespace IXRARIX.VAConnect
{
    using System;
    using IXRARIX.Core.Utility;
    using IXRARIX.Core.Interfaces;
    using System.Linq;
    public abstract class XMLReader
    {
        /// <summary>
        /// Shared with the caller: criteria, service cases, building codes and custom combinations
        /// are written into this manager as the file is read.
        /// </summary>
        protected readonly LoadManager mLoadManager;
        protected readonly string mXMLFilePath;
        private readonly string mProjectTag;
        /// <summary>
        /// Element name searched under each load set's result sections; each matching element
        /// becomes one load.
        /// </summary>
        private readonly string mReactionTag;

        /// <summary>
        /// Subclass hook that builds the connection model from the project root element.
        /// </summary>
        protected abstract Return<IModel> ReadConnection(System.Xml.Linq.XElement project);
        /// <summary>
        /// Maps a child element name under a reaction's Loads element to a direction; null means
        /// that child is ignored by ReadLoad.
        /// </summary>
        protected abstract IXRARIX.Core.Engineering.GlobalDOF? ReadReactionDOF(string direction);

        protected XMLReader(LoadManager lcManager, string filePath, string projectTag, string reactionTag)
        {
            Debugging.AssertObject(lcManager, "load case manager sent to XMLReader");
            Debugging.AssertString(filePath, "file path sent to the XMLReader");
            // Only checks that ".xml" appears anywhere in the lowercased path, so "Data.XML"
            // passes, and so would "data.xml.bak".
            Debugging.AssertCondition(filePath.ToLowerInvariant().Contains(".xml"), "file sent to XMLReader had the wrong file format");
            Debugging.AssertString(projectTag, "projectTag sent to XMLReader");
            Debugging.AssertString(reactionTag, "reactionTag sent to XMLReader");
            this.mLoadManager = lcManager;
            this.mXMLFilePath = filePath;
            this.mProjectTag = projectTag;
            this.mReactionTag = reactionTag;
        }

        public Return<(IModel, ProjectSettings)> CreateProject()
        {
            try
            {
                Return<System.Xml.Linq.XElement> load = this.LoadDataFile();
                if (load.Error != null)
                    return load.Error;
                Return<IModel> connection = this.ReadConnection(load);
                if (connection.Error != null)
                    return connection.Error;
                Return<CombinationCriteria> criteria = this.ReadCriteria(load);
                if (criteria.Error != null)
                    return criteria.Error;
                // Criteria are applied before the loading is read.
                this.mLoadManager.ModifyDesignCriteria(criteria);
                string error = this.ReadLoading(load);
                if (error != null)
                    return error;
                Return<ProjectSettings> settings = this.ReadSettings(load);
                if (settings.Error != null)
                    return settings.Error;
                return (connection.Item, settings.Item);
            }
            catch (Exception e)
            {
                // Catches exceptions from any step, including number parsing in ReadLoad and
                // lookups in GetOrAddCase.
                return $"Failed to create project from XML. Details: {e.Message}";
            }
        }

        private Return<System.Xml.Linq.XElement> LoadDataFile()
        {
            try
            {
                System.Xml.Linq.XDocument doc = System.Xml.Linq.XDocument.Load(this.mXMLFilePath);
                if (doc == null)
                    return "Could not create the XDocument";
                // The root must carry exactly the configured project tag; otherwise the tag alone
                // selects which message is returned.
                System.Xml.Linq.XElement root = doc.Element(this.mProjectTag);
                if (root != null)
                    return root;
                switch (this.mProjectTag)
                {
                    case "DoubleAngleBoltedProject":
                        return $"Design of {this.mProjectTag.SplitCamelCase().Replace(" Project", "")} connections requires VAConnect 6.0 or higher.\nCheck that the XML data file is formatted correctly and that you have the latest version of VAConnect installed.";
                    case "DoubleAngleWeldedBoltedProject":
                    case "DoubleAngleBoltedWeldedProject":
                    case "DoubleAngleWeldedProject":
                        return $"Design of {this.mProjectTag.SplitCamelCase().Replace(" Project", "")} connections requires VAConnect 7.0 or higher.\nCheck that the XML data file is formatted correctly and that you have the latest version of VAConnect installed.";
                    case "ColumnSpliceProject":
                    case "BeamOverHSSProject":
                    case "WoodFastenerWithdrawalProject":
                    case "WoodBoltedShearProject":
                        return "Design of this connection type is not supported through XML data.\nCheck that the XML data file is formatted correctly and that you have the latest version of VAConnect installed.";
                    default:
                        return "XML data file was not formatted correctly, no data has been imported.";
                }
            }
            catch (Exception e)
            {
                return "Error opening the xml file at the specified path (" + e.Message + ")";
            }
        }

        /// <summary>
        /// Settings and criteria both come from the DesignCriteria element; criteria fall back to
        /// the default when it is absent.
        /// </summary>
        private Return<CombinationCriteria> ReadCriteria(System.Xml.Linq.XElement project)
        {
            // Build an immutable model then convert on return. Kind of like a Return<factory>.
            var loadingCriteria = project?.Element("DesignCriteria");
            if (loadingCriteria == null)
                return CombinationCriteria.Default;

            var omega = loadingCriteria.Element("Omega");
            var rho = loadingCriteria.Element("Rho");
            return new CombinationCriteriaBuilder()
            {
                SDS = loadingCriteria.ParseDouble("SDS"),
                SDC = loadingCriteria.ParseEnum("SDC", IXRARIX.Data.Load.SeismicDesignCategory.D, false),
                Type5 = loadingCriteria.ParseBool("SeismicType5"),
                OmegaX = omega.ParseDouble("X"),
                OmegaY = omega.ParseDouble("Y"),
                OmegaZ = omega.ParseDouble("Z"),
                RhoX = rho.ParseDouble("X"),
                RhoY = rho.ParseDouble("Y"),
                RhoZ = rho.ParseDouble("Z")
            }.ToImmutable();
        }

        /// <summary>
        /// Without a DesignCriteria element the subclass's DefaultSettings are returned unchanged;
        /// otherwise only the title and billing fields are overwritten on a copy of them.
        /// </summary>
        protected virtual Return<ProjectSettings> ReadSettings(System.Xml.Linq.XElement project)
        {
            var loading = project?.Element("DesignCriteria");
            var settings = this.DefaultSettings();
            if (loading == null)
                return settings;
            var builder = settings.ToBuilder();
            builder.ProjectTitle = loading.ParseString("ProjectName", true);
            builder.BillingInformation = loading.ParseString("Billing", true);
            return builder.ToImmutable();
        }

        /// <summary>
        /// Override point so a subclass can start from its own defaults.
        /// </summary>
        protected virtual ProjectSettings DefaultSettings()
        {
            return ProjectSettings.Default;
        }
        /// <summary>
        /// Returns null when the file has no Loading element, leaving the manager's existing
        /// service cases untouched.
        /// </summary>
        private string ReadLoading(System.Xml.Linq.XElement project)
        {
            var loading = project?.Element("Loading");
            if (loading == null)
                return null;

            // Existing service cases are cleared only when a Loading element is present, so the
            // imported cases replace them.
            this.mLoadManager.ClearServiceCases();
            // Order matters: SAWS requires ASCE strength combos to already be loaded
            // to import user defined combos. Add BC strength combos before ASCE
            return ReadReactions(loading)
                ?? ReadBuildingCodeCombos(loading)
                ?? ReadUserLoadCombos(loading);
        }

        /// <summary>
        /// Every building code is disabled first, so afterwards only the strength combinations
        /// named in the file are enabled; with no LoadCaseDefinitions element all codes stay
        /// disabled.
        /// </summary>
        private string ReadBuildingCodeCombos(System.Xml.Linq.XElement loading)
        {
            foreach (var name in this.mLoadManager.BuildingCodeNames)
                this.mLoadManager.DisableCode(name);

            System.Xml.Linq.XElement loadCaseDefinitions = loading?.Element("LoadCaseDefinitions");
            if (loadCaseDefinitions == null)
                return null;
            foreach (System.Xml.Linq.XElement combo in loadCaseDefinitions.Descendants("BuildingCodeCombination"))
            {
                if (!IsStrength(combo))
                    continue;
                string name = combo.ParseString("Name");
                // Enabling by name is then verified, and an unknown name stops the import with an
                // error.
                this.mLoadManager.EnabledCode(name);
                if (!this.mLoadManager.IsCodeEnabled(name))
                    return "Unable to find the requested building code load combinations.";
            }
            return null;
        }

        /// <summary>
        /// Case-insensitive substring match: a Type of "Strength" or "LRFD strength" qualifies,
        /// while a value without that word is skipped.
        /// </summary>
        private static bool IsStrength(System.Xml.Linq.XElement combo)
        {
            string type = combo.ParseString("Type");
            return type.ToLowerInvariant().Contains("strength");
        }
        private string ReadUserLoadCombos(System.Xml.Linq.XElement loading)
        {
            // Builds one custom combination; returns null for non-strength combinations so the
            // loop skips them, and turns exceptions into an error.
            Return<ConnectionFactoredCombination> create(System.Xml.Linq.XElement xCombo)
            {
                try
                {
                    if (!IsStrength(xCombo))
                        return null;
                    ConnectionFactoredCombination combo = new ConnectionFactoredCombination(xCombo.ParseString("Name"), this.mLoadManager.CustomCodeLabel, IXRARIX.Data.Load.CombinationType.Strength, false, true);
                    // Each ServiceCase child names a case, which is created in the manager if
                    // missing, and carries the factor for that case in this combination.
                    foreach (System.Xml.Linq.XElement order in xCombo.Descendants("ServiceCase"))
                    {
                        Return<ConnectionServiceCase> sc = this.GetOrAddCase(order);
                        if (sc.Error != null)
                            return sc.Error;
                        double factor = order.ParseDouble("LoadFactor");
                        if (!combo.AddServiceCase(sc, factor))
                            return $"Unable to add case '{sc.Item.Name}' to combination '{combo.Name}'";
                    }
                    return combo;
                }
                catch (Exception e)
                {
                    return "Failed to create a custom combination. Details: " + e.Message;
                }
            }
            // The query is lazy, so each combination is built and added before the next one is
            // read, and the first error stops the rest.
            foreach (Return<ConnectionFactoredCombination> combo in from combos in loading.Descendants("UserDefinedCombination")
                                                             select create(combos))
            {
                if (combo == null)
                    continue;
                if (combo.Error != null)
                    return combo.Error;
                string error = this.mLoadManager.AddCustomCombination(combo);
                if (error != null)
                    return "Failed to add custom factored combination. Details: " + error;
            }
            return null;
        }
        /// <summary>
        /// Each LoadSet contributes service results first and factored results second; the first
        /// error from either ends the loop.
        /// </summary>
        private string ReadReactions(System.Xml.Linq.XElement loading)
        {
            if (loading == null)
                return null;
            foreach (var element in from set in loading.Descendants("LoadSet")
                                    select set)
            {
                string err = this.ReadServiceReactions(element)
                    ?? this.ReadFactoredReactions(element);
                if (err != null)
                    return err;
            }
            return null;
        }

        private string ReadServiceReactions(System.Xml.Linq.XElement loadSet)
        {
            System.Xml.Linq.XElement serCases = loadSet?.Element("ServiceCaseResults");
            if (serCases == null)
                return null;
            // The LoadSet name tags every load read from this set, and AddLoad uses it to detect
            // repeats within a case.
            string setName = loadSet.ParseString("Name");
            foreach (var xRx in from cs in serCases.Descendants(this.mReactionTag)
                                select cs)
            {
                Return<ConnectionServiceCase> sc = this.GetOrAddCase(xRx);
                if (sc.Error != null)
                    return sc.Error;
                ConnectionLoad load = this.ReadLoad(setName, xRx);
                string err = AddLoad(load, sc);
                if (err != null)
                    return err;
            }
            return null;
        }

        private string ReadFactoredReactions(System.Xml.Linq.XElement loadSet)
        {
            System.Xml.Linq.XElement factoredCases = loadSet?.Element("FactoredStrengthCaseResults");
            if (factoredCases == null)
                return null;
            string setName = loadSet.ParseString("Name");
            foreach (var xRx in from c in factoredCases.Descendants(this.mReactionTag)
                                select c)
            {
                // Load combination results are conceptually a design load case.
                string name = "Factored Results: " + xRx.ParseString("FactoredCaseName");
                // Created with source Other_Loads, no load pattern, inAnalysis true and inCombos
                // false.
                Return<ConnectionServiceCase> sc = GetOrAddCase(name, IXRARIX.Data.Load.LoadSource.Other_Loads, 0, true, false);
                if (sc.Error != null)
                    return sc.Error;
                ConnectionLoad load = this.ReadLoad(setName, xRx);
                string err = AddLoad(load, sc);
                if (err != null)
                    return err;
            }
            return null;
        }

        /// <summary>
        /// Serves both reaction elements and ServiceCase elements inside user combinations.
        /// </summary>
        private Return<ConnectionServiceCase> GetOrAddCase(System.Xml.Linq.XElement xCase)
        {
            // Tries Name first and falls back to ServiceCaseName when that gives null; the load
            // source follows the same pattern.
            string name = xCase.ParseString("Name", true) ?? xCase.ParseString("ServiceCaseName");
            string strSource = xCase.ParseString("LoadSourceName", true) ?? xCase.ParseString("LoadSource");
            var source = IXRARIX.Data.Load.LoadUtilities.FindLoadSourceFromName(strSource);
            if (source == null)
                return "Failed to add service case, unrecognized load source '" + strSource + "'.";
            int pattern = xCase.ParseInt("LoadPattern");
            return GetOrAddCase(name, (IXRARIX.Data.Load.LoadSource)source, pattern);
        }
        private Return<ConnectionServiceCase> GetOrAddCase(string name, IXRARIX.Data.Load.LoadSource source, int pattern, bool inAnalysis = false, bool inCombos = true)
        {
            // Cases are matched by name only, so a second element with the same name reuses the
            // first case even if its source or pattern differs.
            ConnectionServiceCase sc = this.mLoadManager.ServiceCases.FirstOrDefault(s => s.Name == name);
            if (sc == null)
            {
                sc = new ConnectionServiceCase(name, source, inAnalysis, inCombos, true);
                // A pattern of zero or less leaves the new case's pattern unset.
                if (pattern > 0)
                    sc.LoadPattern = pattern;
                string err = this.mLoadManager.AddServiceCase(sc);
                if (err != null)
                    return "Failed to add service case. Details: " + err;
                // Returns the case found in the manager's list after adding, rather than the local
                // object; Single throws if none or more than one match the name.
                sc = this.mLoadManager.ServiceCases.Single(c => c.Name == sc.Name);
            }
            return sc;
        }
        /// <summary>
        /// Allows one load per load set in a case: an existing load for the same set is replaced
        /// only when it is zero, otherwise the import fails.
        /// </summary>
        private string AddLoad(ConnectionLoad reaction, ConnectionServiceCase sc)
        {
            ConnectionLoad exists = sc.ConnectionLoads.FirstOrDefault(load => load.LoadSet == reaction.LoadSet);
            if (exists != null)
            {
                if (!exists.IsZero)
                    return "Load sets must be unique within a load case.";
                string err = this.mLoadManager.RemoveConnectionLoad(exists, sc);
                if (err != null)
                    return err;
            }
            return this.mLoadManager.AddConnectionLoad(reaction, sc);
        }

        private ConnectionLoad ReadLoad(string loadSet, System.Xml.Linq.XElement xload)
        {
            ConnectionLoad load = new ConnectionLoad() { LoadSet = loadSet };
            // Every child of the Loads element is a candidate value; the subclass decides which
            // names count.
            foreach (System.Xml.Linq.XElement r in xload.Element("Loads").Elements())
            {
                IXRARIX.Core.Engineering.GlobalDOF? dir = this.ReadReactionDOF(r.Name.ToString());
                if (dir == null)
                    continue;
                // Parsed with invariant culture, so "1.5" reads the same on any machine; malformed
                // text throws and is caught in CreateProject.
                double value = double.Parse(r.Value, System.Globalization.CultureInfo.InvariantCulture);
                // Values within 0.00001 of zero are stored as exact zero.
                if (DoubleUtility.IsZeroWithTolerance(value, 0.000010))
                    value = 0;
                load[dir.Value] = value;
            }
            return load;
        }
    }
}
