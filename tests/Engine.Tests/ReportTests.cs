using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using IXRARIX.Core.Licensing;
using IXRARIX.Core.Utility;
using IXRARIX.Data.Load;
using IXRARIX.Data.Management;
using IXRARIX.VAConnect;
using IXRARIX.VAConnect.BasePlate;
using IXRARIX.VAConnect.Wood.BoltedShear;
using Microsoft.Reporting.WinForms;
using Xunit;

namespace IXRARIX.Tests
{
    [Collection("Controller")]
    public class ReportTests : IDisposable
    {
        public void Dispose() => Headless.Start().CloseProject(ProjectFile.CloseOption.SilentForceClose);

        /// <summary>A new project of the type with one dead load, designed.</summary>
        private static VAC Designed(Connection type, ConnectionLoad load, Action<VAC> change = null)
        {
            var vac = Headless.Start();
            Assert.True(vac.NewProject(type));
            // The program names itself at start-up, as App does; the report footer reads it.
            Product.Construct(IXRARIXProduct.VX, "VAConnect", 7, "7.00.0005", new DateTime(2024, 5, 15), "4B85");
            change?.Invoke(vac);
            var loads = vac.Project.LoadManager;
            var dead = loads.ServiceCases.First(s => s.LoadSource == LoadSource.Dead_Loads);
            load.LoadSet = loads.LoadSets.Single();
            Assert.True(vac.ModifyConnectionLoad(dead.ConnectionLoads.Single(), load, dead));
            return vac;
        }

        /// <summary>
        /// The merged report of the pieces as a report manager builds it (AddReport): piece N is
        /// prefixed ReportN_. Returns the report and its rendered text.
        /// </summary>
        private static (LocalReport Report, string Text) Merged(IEnumerable<IRDLCReportObject> pieces)
        {
            var items = pieces.Select((p, i) => new RDLCUtilities.ReportDataItem(p.ReportStream, "Report" + (i + 1), p.InsertReportData)).ToList();
            var report = new LocalReport();
            RDLCUtilities.SetReportViewer(items, report);
            return (report, Encoding.UTF8.GetString(report.Render("PDF")));
        }

        /// <summary>The parameter names that the limit state's own definition declares.</summary>
        private static List<string> Declared(BaseLS ls)
        {
            var own = new LocalReport();
            own.LoadReportDefinition(new StreamReader(ls.ReportStream));
            return own.GetParameters().Select(p => p.Name).ToList();
        }

        /// <summary>
        /// Section N of the merged report holds every parameter of the limit state's definition,
        /// each shown as "label = value" with the display value of the property of that name.
        /// </summary>
        private static void AssertSection(LocalReport report, string text, int n, BaseLS ls)
        {
            string prefix = "Report" + n + "_";
            var declared = Declared(ls);
            Assert.NotEmpty(declared);
            Assert.Equal(declared.Select(d => prefix + d), report.GetParameters().Select(p => p.Name).Where(p => p.StartsWith(prefix)));
            foreach (string name in declared)
            {
                string value = ReflectionUtility.DisplayValue(name, ls.GetType(), ls, true);
                Assert.NotEqual("error", value);
                Assert.NotEqual("", value);
                Assert.Contains(name == "Title" ? value : " = " + value, text);
            }
        }

        /// <summary>One limit state alone in a report: its section, and data for each data set.</summary>
        private static (LocalReport Report, string Text) AssertFilled(BaseLS ls)
        {
            var merged = Merged(new[] { ls });
            AssertSection(merged.Report, merged.Text, 1, ls);
            Assert.Equal(merged.Report.GetDataSourceNames(), merged.Report.DataSources.Select(d => d.Name));
            return merged;
        }

        [Fact]
        public void ASteelLimitStateFillsItsDefinition()
        {
            var vac = Designed(Connection.ShearTab, new ConnectionLoad { Fx = 2, Fy = -10, Fz = -10 });
            var ls = vac.Project.ApplicableFlatLimitStates().OfType<PlateShearYieldLS>().First();
            // Title, load key, length, thickness, plates, Fy, Ru, phiRn and unity ([Summary]).
            Assert.Equal(new[] { "Title", "LoadKey", "Length", "Thickness", "PlateCount", "Fy", "Ru", "PhiTimesCapacity", "UnityValue" }, Declared(ls));
            AssertFilled(ls);

            // The limit state's own report (BaseLS.Report) fills the same names unprefixed.
            var own = Encoding.UTF8.GetString(ls.Report.Render("PDF"));
            Assert.Contains(" = " + ls.UnityDisplay, own);
        }

        [Fact]
        public void AnAnchorageLimitStateFillsItsDefinition()
        {
            // Concentric tension with shear: the anchors carry Nu = 1.4·50 = 70 (BasePlateDesignTests).
            var vac = Designed(Connection.BasePlate, new ConnectionLoad { Fz = 50, Fx = 10 });
            var tension = ((BasePlateProject)vac.Project).AnchorageDesign.First().TensionDesign.BoltTension;
            var (_, text) = AssertFilled(tension);
            Assert.Contains("Tu = 70", text);
        }

        [Fact]
        public void AWoodDetailingLimitStateFillsItsDefinitionAndItsMessages()
        {
            // A 1" end distance on the side member is short of the NDS minimums: detailing says so.
            var vac = Designed(Connection.WoodBoltedShear, new ConnectionLoad { Fx = 1 }, v =>
            {
                var b = ((WBSProject)v.Project).Model.ToBuilder();
                b.Side.IEndDistance = 1.0;
                Assert.True(v.ModifyModel(b.ToImmutable()));
            });
            var detailing = ((WBSProject)vac.Project).DesignSet.Detailing;
            Assert.NotEmpty(detailing.Messages);
            var (report, text) = AssertFilled(detailing);
            var messages = (System.Data.DataTable)report.DataSources.Single().Value;
            Assert.Equal(detailing.Messages, messages.Rows.Cast<System.Data.DataRow>().Select(r => (string)r["Messages"]));
            Assert.Contains(detailing.Messages.First(), text);
        }

        [Fact]
        public void AMergedReportHoldsOneSectionPerLimitStateWithItsValues()
        {
            var vac = Designed(Connection.ShearTab, new ConnectionLoad { Fx = 2, Fy = -10, Fz = -10 });
            var states = vac.Project.ApplicableFlatLimitStates().ToList();
            Assert.True(states.Count > 10);
            var (report, text) = Merged(states);
            for (int i = 0; i < states.Count; i++)
                AssertSection(report, text, i + 1, states[i]);
            // Every parameter belongs to one section; the footer names the program.
            Assert.Equal(states.Sum(s => Declared(s).Count), report.GetParameters().Count);
            Assert.Contains("VAConnect 7.00.0005", text);
        }

        [Fact]
        public void EachLimitStateOfEachTypeFindsItsDefinition()
        {
            foreach (Connection type in Enum.GetValues(typeof(Connection)))
            {
                var vac = Designed(type, new ConnectionLoad { Fx = 2, Fy = -10, Fz = -10 });
                Assert.All(vac.Project.ApplicableFlatLimitStates(), ls => Assert.True(ls.ReportStream != null, type + ": " + ls.GetType().Name));
            }
        }
    }
}
