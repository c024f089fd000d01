/*
 * Drives the headless controller through the project jobs and measures each outcome two ways: the
 * bytes of the saved project file and the worst unity over the applicable limit states. New starts
 * a fresh project, and LoadDead gives its first service case a load so that designs have demand.
 * State saves a snapshot to the shared temp folder, with the next-ID field blanked, and Same
 * compares two snapshots. The tests cover a save and reopen for every connection type, undo and
 * redo, replacing a modified project when prompted through Answering, load, combination, settings
 * and criteria edits moving the worst unity, command-line startup, and refused edits.
 */
using System;
using System.IO;
using System.Linq;
using IXRARIX.Data.Load;
using IXRARIX.Data.Management;
using IXRARIX.VAConnect;
using IXRARIX.Design.Members.Wood;
using IXRARIX.VAConnect.ShearTab;
using IXRARIX.VAConnect.Validation;
using IXRARIX.VAConnect.Wood.BoltedShear;
using Xunit;

namespace IXRARIX.Tests
{
    /// <summary>
    /// The project jobs driven through the controller as the program drives them.
    /// </summary>
    [Collection("Controller")]
    public class ProjectJobsTests
    {
        /// <summary>
        /// One temp subdirectory, created when the class is first used, is shared by every test
        /// here; snapshots, saved projects and the parent XML all go into it.
        /// </summary>
        private static readonly string sFolder = Directory.CreateTempSubdirectory("vxp").FullName;

        /// <summary>
        /// Drops the open project unsaved and starts a new one.
        /// </summary>
        private static VAC New(Connection type)
        {
            var vac = Headless.Start();
            Assert.True(vac.NewProject(type));
            return vac;
        }

        /// <summary>
        /// The project as its file holds it, and its worst unity.
        /// </summary>
        private static (byte[] file, double worst) State(VAC vac)
        {
            // A new GUID name gives each snapshot its own file. The save also becomes the
            // project's FullFileName, which is the file SavedProjectOpensBackTheSame reopens.
            string path = Path.Combine(sFolder, Guid.NewGuid() + VAC.FileExtension);
            Assert.True(vac.SaveProjectAs(path));
            byte[] file = File.ReadAllBytes(path);
            // The next free ID follows the project's version stamp; it grows as combinations are
            // regenerated, so it is left out.
            int at = file.AsSpan().IndexOf(BitConverter.GetBytes(20240821)) + 4;
            // If the stamp starts at offset k, then at is k + 4, and bytes k + 4 to k + 7 (the ID)
            // are zeroed so that two saves of the same project compare equal.
            file.AsSpan(at, 4).Clear();
            // Max throws if no limit state applies, so every project measured here must have at
            // least one.
            return (file, vac.Project.ApplicableFlatLimitStates().Max(ls => ls.UnityValue));
        }

        private static void Same((byte[] file, double worst) expected, (byte[] file, double worst) actual)
        {
            // xUnit compares byte arrays element by element, so any difference in the saved file
            // fails.
            Assert.Equal(expected.file, actual.file);
            Assert.Equal(expected.worst, actual.worst);
        }

        /// <summary>
        /// Gives the Dead case of the open project a load.
        /// </summary>
        private static void LoadDead(VAC vac, double f)
        {
            // The first service case is taken as Dead. Its first load is cloned and the clone
            // edited, and the original is passed so that the controller can find the load it
            // replaces.
            var dead = vac.Project.LoadManager.ServiceCases.First();
            var load = dead.ConnectionLoads.First().Clone();
            load.Fx = load.Fy = load.Fz = f;
            Assert.True(vac.ModifyConnectionLoad(dead.ConnectionLoads.First(), load, dead));
        }

        [Fact]
        public void SavedProjectOpensBackTheSame()
        {
            // Each connection type is round-tripped in turn.
            foreach (Connection type in Enum.GetValues(typeof(Connection)))
            {
                var vac = New(type);
                LoadDead(vac, -10.0);
                // Converting the first factored combination to a custom one gives the file a
                // custom combination to keep.
                Assert.True(vac.ConvertToCustom(vac.Project.LoadManager.FactoredCombinationList.Take(1)));
                var saved = State(vac);

                Assert.True(vac.OpenProject(vac.FullFileName, false));
                Assert.Equal(type, vac.ConnectionType);
                // Reopening and saving again must give the same bytes, apart from the blanked ID,
                // and the same worst unity.
                Same(saved, State(vac));
                // The type's name is the failure message, so a failing connection can be told
                // apart.
                Assert.True(saved.worst > 0.0, type.ToString());
            }
        }

        [Fact]
        public void ModelAndLoadChangesUndoAndRedo()
        {
            var vac = New(Connection.ShearTab);
            LoadDead(vac, -10.0);
            var before = State(vac);

            var builder = ((ShearTabProject)vac.Project).Model.ToBuilder();
            // Cutting the support thickness to a quarter makes the snapshot after this change
            // differ from the one before it.
            builder.Support.Thickness /= 4;
            Assert.True(vac.ModifyModel(builder.ToImmutable()));
            var thinner = State(vac);
            // The load belongs to a new load set, Set 2, so redo must also bring back that set.
            var load = new ConnectionLoad { LoadSet = "Set 2", Fz = -20.0 };
            Assert.True(vac.AddConnectionLoad(load, vac.Project.LoadManager.ServiceCases.First()));
            var after = State(vac);

            // Each Undo(1) steps back one change: first the load, then the support edit. Redo(2)
            // then reapplies both.
            vac.Undo(1);
            Same(thinner, State(vac));
            vac.Undo(1);
            Same(before, State(vac));
            vac.Redo(2);
            Same(after, State(vac));
            Assert.Contains("Set 2", vac.Project.LoadManager.LoadSets);
        }

        [Fact]
        public void TheFirstProjectOfASessionIsStandAlone()
        {
            Headless.Start();
            // A second controller is made through VAC's non-public constructor, so this session's
            // first project is separate from the shared headless one.
            var session = (VAC)Activator.CreateInstance(typeof(VAC), nonPublic: true);
            session.SetUI(ValidationUI.Instance);
            Assert.Equal(LaunchAction.Normal, session.Startup(null));
            Assert.True(session.NewProject(Connection.BasePlate));
            Assert.True(session.InStandAloneMode);
            // The project is closed silently so that nothing of this session is left open.
            session.CloseProject(ProjectFile.CloseOption.SilentForceClose);
        }

        [Fact]
        public void NewOfAnotherTypeClosesTheModifiedProjectUnderItsOwnTypeFirst()
        {
            var vac = New(Connection.BoltedEndPlate);
            string path = Path.Combine(sFolder, "closed" + VAC.FileExtension);
            Assert.True(vac.SaveProjectAs(path));
            LoadDead(vac, -10.0);

            // With Answering(2), the prompt about the modified project stops the new project, so
            // the type stays and the one undo item, the load edit, is kept.
            using (new Answering(2))
            {
                Assert.False(vac.NewProject(Connection.BasePlate));
            }
            Assert.Equal(Connection.BoltedEndPlate, vac.ConnectionType);
            Assert.Single(vac.UndoItems);

            using (new Answering(0))
            {
                // With Answering(0), the new project goes ahead; reopening the saved path shows Fx
                // of -10, so the edit was written to its own file before the project closed.
                Assert.True(vac.NewProject(Connection.BasePlate));
            }
            Assert.Equal(Connection.BasePlate, vac.ConnectionType);
            Assert.True(vac.OpenProject(path, false));
            Assert.Equal(Connection.BoltedEndPlate, vac.ConnectionType);
            Assert.Equal(-10.0, vac.Project.LoadManager.ServiceCases.First().ConnectionLoads.First().Fx);
        }

        private static double Worst(VAC vac) => vac.Project.ApplicableFlatLimitStates().Max(ls => ls.UnityValue);

        [Fact]
        public void LoadSetsServiceCasesAndLoadsChangeAndTheDesignFollows()
        {
            var vac = New(Connection.ShearTab);
            LoadDead(vac, -10.0);
            // This is the baseline worst unity with only the Dead load.
            double dead = Worst(vac);
            var loads = vac.Project.LoadManager;

            Assert.True(vac.AddLoadSet("Set 2"));
            Assert.True(vac.ModifyLoadSet("Set 2", "Set B"));
            // A new project starts with the set "Load Set 1"; renaming keeps the order.
            Assert.Equal(new[] { "Load Set 1", "Set B" }, loads.LoadSets);
            Assert.True(vac.AddServiceCase(new ConnectionServiceCase("Crane", LoadSource.Live_Loads, true, true, true)));
            var crane = loads.ServiceCases.Last();
            var hoist = crane.Clone();
            hoist.Name = "Hoist";
            Assert.True(vac.ModifyServiceCase(crane, hoist));
            Assert.Equal("Hoist", loads.ServiceCases.Last().Name);
            // The new case already holds a load for Set B, which is cloned and given Fy = -100.
            var load = loads.ServiceCases.Last().FindLoad("Set B");
            var heavier = load.Clone();
            heavier.Fy = -100.0;
            Assert.True(vac.ModifyConnectionLoad(load, heavier, loads.ServiceCases.Last()));
            double heavy = Worst(vac);
            Assert.True(heavy > dead);

            Assert.True(vac.RemoveConnectionLoad(loads.ServiceCases.Last().FindLoad("Set B"), loads.ServiceCases.Last()));
            Assert.True(Worst(vac) < heavy);
            Assert.Null(loads.ServiceCases.Last().FindLoad("Set B"));
            // Adding the same -100 load back restores exactly the heavy worst unity.
            Assert.True(vac.AddConnectionLoad(new ConnectionLoad { LoadSet = "Set B", Fy = -100.0 }, loads.ServiceCases.Last()));
            Assert.Equal(heavy, Worst(vac));
            Assert.True(vac.RemoveServiceCase(loads.ServiceCases.Last()));
            Assert.DoesNotContain(loads.ServiceCases, sc => sc.Name == "Hoist");
            // Removing the whole case returns the design to the Dead-only result.
            Assert.Equal(dead, Worst(vac));
            Assert.True(vac.RemoveLoadSet("Set B"));
            Assert.Equal(new[] { "Load Set 1" }, loads.LoadSets);
        }

        [Fact]
        public void CombinationsChangeAndTheDesignFollows()
        {
            var vac = New(Connection.ShearTab);
            LoadDead(vac, -10.0);
            double coded = Worst(vac);
            var loads = vac.Project.LoadManager;
            var dead = loads.ServiceCases.First();
            // This lookup asserts through Single that exactly one combination has the name.
            ConnectionFactoredCombination Custom(string name) => loads.FactoredCombinationList.Single(fc => fc.Name == name);

            // Disabling the code removes its combinations from the design, which lowers the worst
            // unity; enabling it restores the same value.
            Assert.True(vac.DisableBuildingCode("ASCE 7-16 LRFD"));
            Assert.True(Worst(vac) < coded);
            Assert.True(vac.EnableBuildingCode("ASCE 7-16 LRFD"));
            Assert.Equal(coded, Worst(vac));

            var code = loads.FactoredCombinationList.First(fc => fc.IsAutoGenerated && fc.CodeName == "ASCE 7-16 LRFD");
            Assert.True(vac.ConvertToCustom(new[] { code }));
            Assert.False(Custom(code.Name + " (custom)").IsAutoGenerated);

            // Big is 3.0 × Dead, which goes above the coded worst; changing the factor to 2.0
            // lands between the two.
            var big = new ConnectionFactoredCombination("Big", ((LoadManager)loads).CustomCodeLabel, loads.CombinationType, false, true);
            big.AddServiceCase(dead, 3.0);
            Assert.True(vac.AddCustomCombination(big));
            double worstBig = Worst(vac);
            Assert.True(worstBig > coded);
            // The copy constructor lets CasesAndFactors be edited without touching Custom("Big")
            // until ModifyCustomCombination swaps it in.
            var smaller = new ConnectionFactoredCombination(Custom("Big"));
            smaller.CasesAndFactors[dead] = 2.0;
            Assert.True(vac.ModifyCustomCombination(Custom("Big"), smaller));
            Assert.InRange(Worst(vac), coded, worstBig);
            Assert.True(vac.RemoveCustomCombination(Custom("Big")));
            Assert.Equal(coded, Worst(vac));

            // The clipboard line holds a name, a factor and a case, tab-separated: 3.0 × Dead, the
            // same as Big, so the worst returns to worstBig.
            Assert.True(vac.ImportLoadComboFromClipboard("Clip\t3.0\tDead"));
            Assert.Equal(3.0, Custom("Clip").Factor(dead));
            Assert.Equal(worstBig, Worst(vac));
        }

        [Fact]
        public void SettingsAndCriteriaChangeAndTheDesignFollows()
        {
            var vac = New(Connection.WoodBoltedShear);
            LoadDead(vac, -1.0);
            double dry = Worst(vac);
            var settings = (BoltedShearSettings.BSBuilder)vac.Project.Settings.ToBuilder();
            settings.ProjectTitle = "Wet shed";
            // Overriding CM with 0.5 should lower the wood capacity, so the worst unity rises.
            settings.Parameters.CMOption = CFactorOption.Override;
            settings.Parameters.CM = 0.5;
            Assert.True(vac.ModifySettings(settings.ToImmutable()));
            Assert.Equal("Wet shed", vac.Project.Settings.ProjectTitle);
            Assert.True(Worst(vac) > dry);

            vac = New(Connection.ShearTab);
            LoadDead(vac, -10.0);
            var seismic = vac.Project.LoadManager.ServiceCases.Single(sc => sc.LoadSource == LoadSource.Seismic_Loads);
            var quake = seismic.ConnectionLoads.First().Clone();
            // A small Fx on the seismic case lets the SDS and SDC change reach the design.
            quake.Fx = 0.1;
            Assert.True(vac.ModifyConnectionLoad(seismic.ConnectionLoads.First(), quake, seismic));
            double before = Worst(vac);
            var criteria = vac.Project.LoadManager.Criteria.ToBuilder();
            criteria.SDS = 2.0;
            criteria.SDC = SeismicDesignCategory.D;
            Assert.True(vac.ModifyCriteria(criteria.ToImmutable()));
            Assert.Equal(2.0, vac.Project.LoadManager.Criteria.SDS);
            Assert.True(Worst(vac) > before);
        }

        /// <summary>
        /// Parent input: a W18X35 on a strong-axis support, with D of -1 and L of -2 in shear under
        /// ASCE 7-16 LRFD.
        /// </summary>
        private const string ShearTabXml = @"<ShearTabProject><Connection><Name>ST-1</Name>
  <Beam><ConnectionShape><Depth>18</Depth><WebThickness>0.355</WebThickness><FlangeThickness>0.57</FlangeThickness>
    <FlangeWidth>7.5</FlangeWidth><ShapeName>W18X35</ShapeName></ConnectionShape><Material><Fy>50</Fy><Name>A992</Name></Material></Beam>
  <Support><SupportMemberAxisConnection>Strong</SupportMemberAxisConnection>
    <ConnectionShape><StrongConnectionT>0.78</StrongConnectionT><WeakConnectionT>0.485</WeakConnectionT></ConnectionShape>
    <Material><Fy>50</Fy><Name>A992</Name></Material></Support></Connection>
  <DesignCriteria><SDS>0.5</SDS><SDC>B</SDC><SeismicType5>false</SeismicType5><Omega><X>2.5</X><Y>2.5</Y><Z>2.5</Z></Omega>
    <Rho><X>1</X><Y>1</Y><Z>1</Z></Rho><ProjectName>Job 1</ProjectName><Billing>ACME</Billing></DesignCriteria>
  <Loading><LoadCaseDefinitions><BuildingCodeCombination><Name>ASCE 7-16 LRFD</Name><Type>Strength</Type></BuildingCodeCombination></LoadCaseDefinitions>
    <LoadSet><Name>Load Set 1</Name><ServiceCaseResults>
      <ShearTabReactions><Name>D</Name><LoadSource>Dead Loads</LoadSource><LoadPattern>0</LoadPattern><Loads><FAxial>0</FAxial><FShear>-1</FShear></Loads></ShearTabReactions>
      <ShearTabReactions><Name>L</Name><LoadSource>Live Loads</LoadSource><LoadPattern>0</LoadPattern><Loads><FAxial>0</FAxial><FShear>-2</FShear></Loads></ShearTabReactions>
    </ServiceCaseResults></LoadSet></Loading></ShearTabProject>";

        [Fact]
        public void CommandLineOpensAProjectOrDesignsAParentsXml()
        {
            var vac = New(Connection.BoltedEndPlate);
            string vxp = Path.Combine(sFolder, "cmd" + VAC.FileExtension);
            Assert.True(vac.SaveProjectAs(vxp));
            // A single .vxp argument opens that project as its file.
            Assert.Equal(LaunchAction.Normal, vac.Startup(new[] { vxp }));
            Assert.Equal(Connection.BoltedEndPlate, vac.ConnectionType);
            Assert.Equal(vxp, vac.FullFileName);

            string xml = Path.Combine(sFolder, "parent.xml"), report = Path.Combine(sFolder, "parent.pdf");
            File.WriteAllText(xml, ShearTabXml);
            // An XML argument followed by a report path opens a shear tab from the parent, outside
            // stand-alone mode, with no undo history and the report path recorded.
            Assert.Equal(LaunchAction.Normal, vac.Startup(new[] { xml, report }));
            Assert.Equal(Connection.ShearTab, vac.ConnectionType);
            Assert.False(vac.InStandAloneMode);
            Assert.Equal(report, vac.ParentReportFile);
            Assert.Equal(new[] { "D", "L" }, vac.Project.LoadManager.ServiceCases.Select(sc => sc.Name));
            Assert.Empty(vac.UndoItems);
            Assert.InRange(Worst(vac), 0.1, 1.0);
            Assert.True(vac.SaveProjectAs(Path.Combine(sFolder, "parent" + VAC.FileExtension)));
            // Exit reports a good last design and closes the project.
            Assert.True(vac.Exit());
            Assert.True(vac.LastDesignWasGood);
            Assert.False(vac.IsProjectOpen);

            File.WriteAllText(xml, "<ShearTabProject><Connection>");
            // Truncated XML makes Startup return Exit, and no project is opened.
            Assert.Equal(LaunchAction.Exit, vac.Startup(new[] { xml }));
            Assert.False(vac.IsProjectOpen);
        }

        [Fact]
        public void HarmlessMistakesAreToldAndChangeNothing()
        {
            var vac = New(Connection.ShearTab);
            LoadDead(vac, -10.0);
            var saved = State(vac);
            // The twin takes the second service case's name, so adding it is a duplicate.
            var twin = new ConnectionServiceCase(vac.Project.LoadManager.ServiceCases[1].Name, LoadSource.Live_Loads, true, true, true);

            Assert.False(vac.AddLoadSet(""));
            Assert.False(vac.AddServiceCase(twin));
            Same(saved, State(vac));
            // The single undo item is LoadDead's edit; neither refused change added one.
            Assert.Single(vac.UndoItems);

            // The user interface shows the message of the failed change.
            var project = (ConnectionProject)vac.Project;
            // Calling the project directly returns a result object whose ErrorMsg is the text the
            // user interface shows.
            Assert.Equal("Please enter a valid load set name.", project.AddLoadSet("").ErrorMsg);
            Assert.Equal("There is already a service case with that name.", project.AddServiceCase(twin).ErrorMsg);
        }
    }
}
