/*
 * Builds base-plate finite element models from a default connection, runs them and checks the
 * answers against statics and hand values. Input makes a model with one ultimate load. Analyze
 * runs the full design path and returns its one plate result. Springs builds the FEA project
 * directly and totals the forces in the concrete and anchor springs, so a test can check that they
 * balance the applied axial load. The last test meshes a plate on its own with Mesher2D and checks
 * element marks, element sizes and hole nodes.
 */
using System;
using System.Linq;
using System.Threading;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Mesher;
using IXRARIX.Core.Utility;
using IXRARIX.FEA.Model;
using IXRARIX.VAConnect;
using IXRARIX.VAConnect.BasePlate;
using Xunit;

namespace IXRARIX.Tests
{
    public class FEATests
    {
        // The default model: an 18 x 15 plate centred on a 9 x 9 I-shape at (12, 12), with eight
        // anchors, the top row at y = 18 and the bottom row at y = 6.
        private static AnalysisInput Input(double fz, double mx, double my, double thickness, double modulus = 500)
        {
            ModelBuilder model = new ModelBuilder();
            model.Plate.T = thickness;
            // The defaults are turned into a builder so that the FEA flag and the concrete modulus
            // can be set before ToImmutable produces the settings the analysis reads.
            BasePlateSettings.BPBuilder settings = BasePlateSettings.Default.ToBPBuilder();
            settings.FEA = true;
            settings.ConcreteModulus = modulus;
            ConnectionLoad load = new ConnectionLoad { Fz = fz, Mx = mx, My = my };

            // Only one ultimate load is passed, which is why Analyze and Springs can call Single
            // on the results.
            return new AnalysisInput((BasePlateSettings)settings.ToImmutable(), model.ToImmutable(), new[] { new UltimateLoad(1, "1.2D", false, load) });
        }

        private static BPResult Analyze(AnalysisInput input)
        {
            AnalysisResult result = FEABasePlate.Analyze(input, new EventTaskProgress(), CancellationToken.None);
            // Checks for an analysis error before the cast, so a failed run reports its error
            // instead of an invalid cast or an empty sequence.
            Assert.Null(result.TaskInfo?.Error);
            return (BPResult)result.PlateResults.Single();
        }

        /// <summary>The total push of the concrete springs and the total pull of the anchor springs.</summary>
        private static (double bearing, double anchors) Springs(AnalysisInput input)
        {
            var project = FEABasePlate.BuildFEA(input, new EventTaskProgress(), CancellationToken.None).Item;
            project.PerformTheAnalysis();
            var springs = project.Results.Single().SpringResults.ToArray();

            // A one-way spring only ever presses (negative force) or has dropped out (zero).
            Assert.DoesNotContain(springs, s => s.LocalForce > 0);

            // The signs are flipped so both totals come out positive. Any spring whose ProductID
            // does not start with "Concrete" is counted as an anchor.
            return (-springs.Where(s => s.Spring.ProductID.StartsWith("Concrete")).Sum(s => s.LocalForce),
                    -springs.Where(s => !s.Spring.ProductID.StartsWith("Concrete")).Sum(s => s.LocalForce));
        }

        [Fact]
        public void ABiaxialLoadPullsTheAnchorsOnTheTensionSideAndTheSpringsBalanceTheAxialLoad()
        {
            // Mx lifts the top row, My the right column.
            AnalysisInput input = Input(-50, 1500, -600, 1.5);
            BPResult result = Analyze(input);
            double[] bolts = Enumerable.Range(0, input.Model.Bolts.Count).Select(i => result.GetAnchorBoltForce(i, Cartesian.Z)).ToArray();

            for (int i = 0; i < bolts.Length; i++)
            {
                IPoint3D at = input.Model.Bolts[i].Location;

                // Only the top-right bolts must pull. Bolts with x < 9 or y < 9 must carry
                // nothing. Bolts between those bands are not checked.
                if (at.X > 15 && at.Y > 15)
                {
                    Assert.True(bolts[i] > 1);
                }
                else if (at.X < 9 || at.Y < 9)
                {
                    Assert.Equal(0, bolts[i], 6);
                }
            }

            Assert.True(result.Fpu > 0 && result.MuPlate > 0);

            // The concrete pushes up, the anchors hold down, and the difference is the column's thrust.
            (double bearing, double anchors) = Springs(input);
            // Fz = -50 pushes down, so the upward bearing minus the anchors' hold-down must equal
            // 50 to two decimals.
            Assert.Equal(50, bearing - anchors, 2);
            // Ties the anchor spring total to the per-bolt forces in the design result.
            Assert.Equal(bolts.Sum(), anchors, 6);
        }

        [Fact]
        public void AThickPlateUnderAConcentricLoadBearsNearlyUniformly()
        {
            // A 15-thick plate is nearly rigid, so the bearing pressure should be close to
            // uniform.
            AnalysisInput input = Input(-100, 0, 0, 15);
            BPResult result = Analyze(input);
            // Net bearing area is the plate area minus π·d²/4 for each bolt hole.
            double net = input.Model.BasePlate.Boundary.Area - input.Model.Bolts.Sum(b => Math.PI * b.Diameter * b.Diameter / 4);

            // Fpu must lie between 1% below and 2% above the uniform pressure 100 / net.
            Assert.InRange(result.Fpu, 0.99 * 100 / net, 1.02 * 100 / net);
            Assert.All(Enumerable.Range(0, input.Model.Bolts.Count), i => Assert.Equal(0, result.GetAnchorBoltForce(i, Cartesian.Z), 6));
        }

        [Fact]
        public void UnderAnUpliftTheConcreteUnderTheColumnDropsOutAndTheAnchorsCarryTheLoad()
        {
            // Fz = +60 is uplift.
            AnalysisInput input = Input(60, 0, 0, 2);
            var project = FEABasePlate.BuildFEA(input, new EventTaskProgress(), CancellationToken.None).Item;
            // The checked springs are the concrete springs within 3 of the column centre (12, 12,
            // 0).
            project.PerformTheAnalysis();

            // The plate lifts under the column: the concrete springs there would pull, so they drop out.
            Assert.All(project.Results.Single().SpringResults.Where(s => s.Spring.ProductID.StartsWith("Concrete") && s.Spring.Node.DistanceTo(new Point3D(12, 12, 0)) < 3),
                s => Assert.Equal(0, s.LocalForce));

            (double bearing, double anchors) = Springs(input);
            // Concrete that still bears at the plate edges adds to the anchor pull, so anchors
            // minus bearing equals the uplift of 60.
            Assert.Equal(60, anchors - bearing, 2);
        }

        [Fact]
        public void TheMeshMarksTheColumnElementsAndOnlyTheHoleNodes()
        {
            Material steel = new Material("steel", 29000, 0.3, 0);
            // A 10 x 8 plate, area 80, with no element allowed to exceed 0.5.
            MeshArea area = new MeshArea(0, "plate", new Polygon3D(new IPoint3D[] { new Point3D(0, 0, 0), new Point3D(10, 0, 0), new Point3D(10, 8, 0), new Point3D(0, 8, 0) }), steel, 1)
            {
                MeshElementMaximumArea = 0.5
            };
            IPolygon3D column = new Polygon3D(new IPoint3D[] { new Point3D(3, 3, 0), new Point3D(6, 3, 0), new Point3D(6, 5, 0), new Point3D(3, 5, 0) });
            area.AddEmbed(new SubMeshArea(column, 1, "column", steel, 1), true);
            // A 12-sided hole with its corners 0.5 from (8, 4). Its area is 6·0.5²·sin 30° = 0.75.
            area.AddHole(new Polygon3D(0.5, 12, new Point3D(8, 4, 0)));

            // One point on the column outline, one in the hole and one off the plate.
            area.AddInteriorConstraintPoints(new IPoint3D[] { new Point3D(4.5, 3, 0), new Point3D(8.1, 4, 0), new Point3D(11, 4, 0) });

            // The mesher's error text is used as the assertion message.
            Assert.True(Mesher2D.MeshArea(area, false, 0.001, () => { }, out Mesh mesh, out string error), error);

            Assert.All(mesh.Elements, e =>
            {
                double x = e.CornerPoints.Average(p => p.X), y = e.CornerPoints.Average(p => p.Y);
                // An element is marked 1 only when its corner-average centroid lies strictly
                // inside the 3..6 by 3..5 column outline. All other elements are marked 0.
                Assert.Equal(x > 3 && x < 6 && y > 3 && y < 5 ? 1 : 0, e.Mark);
                Assert.True(e.Area() <= 0.5);
            });
            // Unmarked area is 80 − 6 (column) − 0.75 (hole) = 73.25.
            Assert.Equal(80 - 6 - 0.75, mesh.Elements.Where(e => e.Mark == 0).Sum(e => e.Area()), 6);
            // A node is marked 3 exactly when it lies on the hole's corner circle, and there are
            // 12 such nodes.
            Assert.All(mesh.Nodes, n => Assert.Equal(Math.Abs(n.DistanceTo(new Point3D(8, 4, 0)) - 0.5) < 1e-6, n.Mark == 3));
            Assert.Equal(12, mesh.Nodes.Count(n => n.Mark == 3));
            Assert.Contains(mesh.Nodes, n => n.DistanceTo(new Point3D(4.5, 3, 0)) < 1e-9);
            Assert.DoesNotContain(mesh.Nodes, n => n.X > 10);
        }
    }
}
