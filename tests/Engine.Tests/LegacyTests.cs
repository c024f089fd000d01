using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using IXRARIX.Data.Load;
using IXRARIX.Data.Management;
using IXRARIX.VAConnect;
using IXRARIX.VAConnect.BasePlate;
using IXRARIX.VAConnect.ShearTab;
using Xunit;

namespace IXRARIX.Tests
{
    [Collection("Controller")]
    public class LegacyTests : IDisposable
    {
        public void Dispose() => Headless.Start().CloseProject(ProjectFile.CloseOption.SilentForceClose);

        #region Legacy files written field by field in the layout ConnectionProject.ReadLegacy reads

        private static void Base(BinaryWriter w, string name, int id = 0)
        {
            w.Write(20150101); w.Write(id); w.Write(name); w.Write(false); w.Write(false);   // selectable, energized
        }

        private static void Rectangle(BinaryWriter w, double x0, double y0, double x1, double y1)
        {
            w.Write(4);
            foreach (var (x, y) in new[] { (x0, y0), (x1, y0), (x1, y1), (x0, y1) })
            {
                w.Write(x); w.Write(y); w.Write(0.0);
            }
        }

        private static void Doubles(BinaryWriter w, params double[] values)
        {
            foreach (var v in values) w.Write(v);
        }

        /// <summary>
        /// The project and its load-case manager: the cases DL (id 2) and LL (id 3), each with one
        /// load of "Set 1" written by load, the custom combination 1.0D+0.5L and ASCE 7-16 LRFD.
        /// </summary>
        private static void ProjectAndLoads(BinaryWriter w, Action<BinaryWriter, double> load, double dead, double live)
        {
            w.Write(0); w.Write(100); w.Write(50);                  // model limits, next ID
            w.Write(1); Base(w, "Load Cases", 1);
            w.Write(2);
            foreach (var (name, source, id, value) in new[] { ("DL", LoadSource.Dead_Loads, 2, dead), ("LL", LoadSource.Live_Loads, 3, live) })
            {
                w.Write(20170801); Base(w, name, id); w.Write((byte)source);
                w.Write(1); w.Write(0); Base(w, "load", 10 + id); w.Write("Set 1"); load(w, value);
                // Self-weighted and not 3D: flags that the current cases don't keep.
                w.Write(true); w.Write(false); w.Write(0);
                w.Write(false); w.Write(0);                          // capacity, slab load type
            }
            w.Write(1);
            w.Write(20151022); Base(w, "1.0D+0.5L", 4);
            w.Write(2); w.Write(2); w.Write(1.0); w.Write(3); w.Write(0.5);
            // Notes; sent to STAAD and not printed: neither is the code name or the analysis flag.
            w.Write("from the old program"); w.Write((byte)CombinationType.Strength); w.Write(true); w.Write(false); w.Write((byte)0);
            w.Write(false); w.Write(0.0); w.Write(0);
            w.Write(20150101); w.Write(1); w.Write("ASCE 7-16 LRFD"); w.Write(false); w.Write(false);
            w.Write(20121015); Base(w, "Criteria", 5);
            Doubles(w, 1, 1, 1, 1, 1, 1, 0.15); w.Write((int)SeismicDesignCategory.A); w.Write(false);
            w.Write("Legacy job"); w.Write("");
        }

        /// <summary>
        /// A shear tab as the new project's: W18 beam (T 15.5, tw 0.3, Fy 50) 0.5 from a 1/2 in.
        /// support; PL 1/4 x 3.5 x 6 A36 with two 3/4 in. bolts at a = 2, 3 in. apart; 1/4 in.
        /// welds both sides. Loads are Fy of "Set 1".
        /// </summary>
        private static byte[] ShearTabFile(double dead, double live)
        {
            var stream = new MemoryStream();
            using (var w = new BinaryWriter(stream))
            {
                ProjectAndLoads(w, (s, fy) => Doubles(s, 0, fy), dead, live);
                w.Write(1); w.Write(2); Base(w, "Shear Tab");
                w.Write(0); Base(w, "Beam"); Rectangle(w, 0.5, -9, 20, 9); Doubles(w, 15.5, 0.425, 0.3, 50, 65);
                w.Write(0); Base(w, "Tab"); Rectangle(w, 0, 0, 3.5, 6); Doubles(w, 0.25, 36, 58);
                w.Write(0); Base(w, "Support"); Rectangle(w, -1, -9, 0, 9); Doubles(w, 0.5, 50, 65);
                w.Write(0); Base(w, "Bolts"); w.Write(2);
                foreach (var y in new[] { 1.5, 4.5 })
                {
                    w.Write(0); w.Write(20170613); Base(w, "bolt"); w.Write((int)BoltDiameter.D0750);
                    Rectangle(w, 1.625, y - 0.375, 2.375, y + 0.375); w.Write((int)BoltMaterial.Group120); w.Write((int)Threads.N);
                }
                w.Write(0); w.Write(0); Base(w, "Weld"); Doubles(w, 0.25, 70, 0, 0, 0, 0, 6, 0); w.Write((short)2);
                w.Write(0);
            }
            return stream.ToArray();
        }

        /// <summary>
        /// A 16 x 16 x 1/2 plate (Fy 36) centred on a 28 x 28 x 24 pedestal (f'c 4, no grout) under
        /// a 10 x 10 I column (tf 0.75, tw 0.5); eight 3/4 in. headed anchors, 3 by 3. Loads are Fz.
        /// </summary>
        internal static byte[] BasePlateFile(double dead, double live)
        {
            var stream = new MemoryStream();
            using (var w = new BinaryWriter(stream))
            {
                ProjectAndLoads(w, (s, fz) => Doubles(s, 0, 0, fz, 0, 0), dead, live);
                w.Write(1); Base(w, "Base Plate");
                w.Write(0); Base(w, "Plate"); Rectangle(w, 6, 6, 22, 22); Doubles(w, 0.5, 36, 58);
                w.Write(0); Base(w, "Column"); w.Write((int)ColumnType.IBEAM); w.Write(0); w.Write(0); Base(w, "Shape"); w.Write(0);
                Doubles(w, 14, 14, 0, 0.75, 0.5, 10, 10);
                w.Write(0); Base(w, "Pedestal"); Rectangle(w, 0, 0, 28, 28); Doubles(w, 24, 4); w.Write(false); w.Write(5.0); w.Write(true);
                w.Write(0); Base(w, "Anchorage"); w.Write(false); Doubles(w, 1.5, 1.5);
                // Both rows of three along X, then the two side anchors along Y.
                foreach (int count in new[] { 6, 2 })
                {
                    w.Write(count);
                    for (int i = 0; i < count; i++)
                    {
                        w.Write(0); w.Write(20170613); Base(w, "anchor"); w.Write((int)BoltDiameter.D0750);
                        Rectangle(w, 0, 0, 0.75, 0.75); Doubles(w, 58, 12); w.Write((int)AnchorType.HeadedBolt); w.Write((int)NutType.HeavyHex);
                        w.Write(0.0); w.Write(true); w.Write(36.0);
                    }
                }
                w.Write((int)TensionReinforcing.NoReinforcing); w.Write((int)ShearReinforcing.NoReinforcing);
                w.Write(false);
            }
            return stream.ToArray();
        }

        private static string Save(byte[] file, string extension)
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + extension);
            File.WriteAllBytes(path, file);
            return path;
        }

        #endregion

        [Fact]
        public void ALegacyShearTabOpensWithItsModelLoadsAndCombinationsAndIsDesigned()
        {
            var vac = Headless.Start();
            Assert.True(vac.OpenLegacy(Connection.ShearTab, Save(ShearTabFile(-10, -20), VAC.LEGACY_ST)));
            var p = ShearTabDesignTests.Designed(vac);
            var tab = p.Model.Tab;
            Assert.Equal((0.25, 2.0, 1.5, 1.5, 2, 3.0), (tab.Thickness, tab.A, tab.Eh, tab.Ev, tab.Bolts.Bolts.Count, tab.LengthY - 2 * tab.Ev));
            Assert.Equal((15.5, 0.5), (p.Model.Beam.TDimension, p.Model.Beam.Offset));
            Assert.Equal("Legacy job", p.Settings.ProjectTitle);

            // The file's cases go into the ASCE 7-16 LRFD combinations of D and L, and its custom
            // combination is designed; the cases take no one-to-one combination of their own.
            var loads = p.LoadManager.DesignLoads;
            Assert.Equal(new[] { "DL", "LL" }, p.LoadManager.ServiceCases.Select(c => c.Name));
            Assert.Equal(new[] { "1.4 DL", "1.2 DL + 1.6 LL", "1.2 DL + 1.0 LL", "1.0 DL + 0.5 LL" }, loads.Select(l => l.LoadCombination));
            Assert.Equal(-20, loads.Last().Fyu, 9);   // 1.0(-10) + 0.5(-20)
            Assert.Equal(loads.Count, p.DesignSet.Results.Count);

            // 1.2D + 1.6L = 1.2(10) + 1.6(20) = 44 k against the tab's shear yielding,
            // 1.0(0.6)(36)(6)(1/4) = 32.4 k.
            var worst = p.DesignSet.ControllingLimitState(ShearTabDesign.LS.PlateShearYielding);
            Assert.Equal(44.0, worst.Demand, 6);
            Assert.Equal(32.4, worst.Strength, 6);
        }

        [Fact]
        public void ALegacyBasePlateOpensWithItsModelLoadsAndCombinationsAndIsDesigned()
        {
            var vac = Headless.Start();
            Assert.True(vac.OpenLegacy(Connection.BasePlate, Save(BasePlateFile(-100, -112.5), VAC.LEGACY_BP)));
            var p = (BasePlateProject)vac.Project;
            Assert.Equal((16.0, 14.0, 28.0, 4.0), (p.Model.BasePlate.LengthX, p.Model.BasePlate.Location.X, p.Model.Pedestal.LengthX, p.Model.Pedestal.FcConcrete));
            Assert.Equal((3, 3, 12.0), (p.Model.Anchorage.XCount, p.Model.Anchorage.YCount, p.Model.Anchorage.Bolt.Embed));

            var loads = p.LoadManager.DesignLoads;
            Assert.Equal(-156.25, loads.Single(l => l.LoadCombination == "1.0 DL + 0.5 LL").Fzu, 9);   // -100 + 0.5(-112.5)
            Assert.Equal(loads.Count, p.BasePlateDesign.Count());

            // 1.2D + 1.6L = 120 + 180 = 300 k: fp = 300/256 = 1.1719 ksi against 0.65(0.85)(4)(1.75)
            // = 3.8675 ksi (A2 = 28², √(A2/A1) = 1.75): unity 0.3030.
            // The column's 10 x 10 I shape gives n = (16 - 0.8(10))/2 = 4 and, by the design guide,
            // l = 4: Mu = 1.1719(4²)/2 = 9.375 k-in/in.
            var design = p.BasePlateDesign.OrderByDescending(d => d.ConcreteBearing.Demand).First();
            Assert.Equal(1.171875, design.ConcreteBearing.Demand, 6);
            Assert.Equal(0.303006, design.ConcreteBearing.UnityValue, 5);
            Assert.Equal(9.375, design.PlateBending.Demand, 6);
        }

        [Fact]
        public void ALegacyOpenSavesTheModifiedOpenProjectToItsOwnFileFirst()
        {
            var vac = Headless.Start();
            Assert.True(vac.NewProject(Connection.BoltedEndPlate));
            string path = Save(Array.Empty<byte>(), VAC.FileExtension);
            Assert.True(vac.SaveProjectAs(path));
            Assert.True(vac.AddLoadSet("Edited"));

            using (new Answering(0))
            {
                Assert.True(vac.OpenLegacy(Connection.ShearTab, Save(ShearTabFile(-10, -20), VAC.LEGACY_ST)));
            }
            Assert.True(vac.OpenProject(path, false));
            Assert.Equal(Connection.BoltedEndPlate, vac.ConnectionType);
            Assert.Contains("Edited", vac.Project.LoadManager.LoadSets);
        }

        private sealed class Warnings : TraceListener
        {
            public readonly List<string> Lines = new List<string>();
            public override void Write(string message) { }
            public override void WriteLine(string message) { lock (Lines) Lines.Add(message); }
        }

        [Fact]
        public void AFileNotOfTheLegacyLayoutGivesTheReadersErrorAndLeavesNoProject()
        {
            var vac = Headless.Start();
            var warnings = new Warnings();
            Trace.Listeners.Add(warnings);
            try
            {
                var file = ShearTabFile(-10, -20);
                string path = Save(file.Take(file.Length / 2).ToArray(), VAC.LEGACY_ST);
                Assert.False(vac.OpenLegacy(Connection.ShearTab, path));
                Assert.False(vac.IsProjectOpen);
                Assert.Contains(warnings.Lines, l => l.StartsWith("Failed to read legacy project: Unable to read beyond the end of the stream."));
            }
            finally
            {
                Trace.Listeners.Remove(warnings);
            }
        }
    }
}
