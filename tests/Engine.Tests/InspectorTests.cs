/*
 * Runs against the shared headless controller and checks the property lists that builders hand to
 * the inspectors. Editing a listed property with SetValue changes its builder, so pushing that
 * builder's ToImmutable through the controller updates the open project. The tests also check that
 * the DisplayMethod choice shows the SaveVAP entry, that a nested bolt's properties appear under
 * the tab, and that Parse refuses an int outside its range by setting an error.
 */
using System.Linq;
using IXRARIX.VAConnect;
using IXRARIX.VAConnect.ShearTab;
using Xunit;

namespace IXRARIX.Tests
{
    /// <summary>
    /// The property lists that the inspectors show, and their edits pushed as the inspectors push
    /// them.
    /// </summary>
    [Collection("Controller")]
    public class InspectorTests
    {
        [Fact]
        public void SettingsListTheCriteriaAndTheSettingsAndAnEditReachesTheProject()
        {
            var vac = Headless.Start();
            Assert.True(vac.NewProject(Connection.BasePlate));
            // UISettings.Build holds builders for the criteria and the settings, and SetValue on
            // the listed properties writes into those same builders, so ui.LCCriteria and
            // ui.Settings carry both edits.
            var ui = UISettings.Build();
            var properties = ui.BrowsableProperties().ToList();
            properties.Single(p => p.ID == nameof(CombinationCriteriaBuilder.SDS)).SetValue(2.0);
            properties.Single(p => p.ID == nameof(ProjectSettings.Builder.ProjectTitle)).SetValue("Job 7");

            // As SettingsInspector.OnObjectsModified pushes them.
            Assert.True(vac.ModifyCriteria(ui.LCCriteria.ToImmutable()));
            Assert.True(vac.ModifySettings(ui.Settings.ToImmutable()));
            Assert.Equal(2.0, vac.Project.LoadManager.Criteria.SDS);
            Assert.Equal("Job 7", vac.Project.Settings.ProjectTitle);

            // The FEA switch shows the export button.
            Assert.False(properties.Single(p => p.ID == "SaveVAP").IsVisible);
            properties.Single(p => p.ID == "DisplayMethod").SetValue("Finite Element Analysis");
            // The list is built again after the switch, and the export entry is looked up in the
            // new list.
            var export = ui.BrowsableProperties().Single(p => p.ID == "SaveVAP");
            Assert.True(export.IsDialogControl && export.IsVisible);
        }

        [Fact]
        public void TheShearTabsBoltIsEditedThroughTheTab()
        {
            var vac = Headless.Start();
            Assert.True(vac.NewProject(Connection.ShearTab));
            var model = ((ShearTabProject)vac.Project).Model;
            // The edit goes to a builder of the tab alone; the bolt's Size comes from the tab's
            // own list, filed under the typical bolt's category.
            var tab = model.Tab.ToBuilder();
            var size = tab.BrowsableProperties().Single(p => p.ID == nameof(BoltBuilder.Size));
            Assert.Equal("Typical Bolt: Shear Tab", size.Category);
            size.SetValue(BoltDiameter.D0875);
            // model.With puts the edited tab into the otherwise unchanged model before the whole
            // model is pushed.
            Assert.True(vac.ModifyModel(model.With(tab.ToImmutable())));
            Assert.Equal(BoltDiameter.D0875, ((ShearTabProject)vac.Project).Model.Tab.Bolts.Typical.Size);
        }

        [Fact]
        public void ANestedBuildersPropertiesHideWhereTheOuterHidesItsHolder()
        {
            // With FullPenAtColumn set, the test expects only the plate-to-flange weld's Size to
            // be listed; the other weld's Size is hidden along with its holder.
            var plate = new IXRARIX.VAConnect.WeldedFlangePlate.FlangePlateBuilder { FullPenAtColumn = true };
            var sizes = plate.BrowsableProperties().Where(p => p.ID == nameof(WeldBuilder.Size)).ToList();
            Assert.Equal(new[] { "Weld: Plate to Flange" }, sizes.Select(p => p.Category));
        }

        [Fact]
        public void AnIntOutsideItsRangeIsRefused()
        {
            var tab = new ShearTabBuilder();
            var columns = tab.BrowsableProperties().Single(p => p.ID == nameof(ShearTabBuilder.BoltColumnCount));
            // Parse reports a refusal through the error string: 0 columns is refused and 2 is
            // accepted, and a bolt count of 1 is refused too.
            columns.Parse("0", out string error);
            Assert.NotNull(error);
            columns.Parse("2", out error);
            Assert.Null(error);
            tab.BrowsableProperties().Single(p => p.ID == nameof(ShearTabBuilder.BoltCount)).Parse("1", out error);
            Assert.NotNull(error);
        }
    }
}
