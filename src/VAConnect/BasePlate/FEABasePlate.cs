/*
 * Runs a finite-element check of a column base plate and reports, for each design load, the peak
 * plate bending demand, the peak bearing pressure and the force in each anchor bolt. BuildFEA
 * meshes the plate with the column footprint embedded and bolt holes cut out, turns each mesh node
 * and triangle into an FEA node and plate, and adds compression-only concrete springs and linked
 * anchor springs. It then applies the column's axial force and moments as linearly varying
 * pressure on the plates under the column. Analyze runs the solver, and ProcessResults reduces
 * each result case, matched to the design load at the same index.
 */
using IXRARIX.Core;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Engineering.Plate;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Mesher;
using IXRARIX.Core.Pipeline;
using IXRARIX.Core.ShapeCalculator;
using IXRARIX.Core.Utility;
using IXRARIX.FEA;
using IXRARIX.FEA.Load;
using IXRARIX.FEA.Model;
using IXRARIX.FEA.Results.Engine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using PlateLoad = IXRARIX.FEA.Load.PlateLoad;
using Steel = IXRARIX.Data.Materials.Steel;

namespace IXRARIX.VAConnect.BasePlate;

using Plate = IXRARIX.FEA.Model.Plate;

public class FEABasePlate
{
    /// <summary>
    /// One shared steel material, used for the mesh areas and for every FEA plate.
    /// </summary>
    private static readonly Material PlateMaterial = new("steel", Steel.Default.E, Steel.Default.Nu, Steel.Default.Alpha);

    public static AnalysisResult Analyze
    (
        AnalysisInput input,
        EventTaskProgress progress,
        CancellationToken cancel
    )
    {
        // With no design loads there is nothing to build or solve, so an empty result is returned
        // instead of an error.
        if (!input.DesignLoads.Any())
        {
            return new AnalysisResult(Enumerable.Empty<IBPAnalysisResult>(), Enumerable.Empty<IAnchorBoltAnalysisResult>());
        }

        Return<StructuralProject> project = BuildFEA(input, progress, cancel);

        if (project.Error != null)
        {
            return new AnalysisResult(project.Error);
        }

        StructuralProject items = project.Item;

        try
        {
            // Solver stop exceptions keep their own message and details. Any other exception
            // becomes a generic pipeline error. The project is always cleaned up, whether the
            // analysis succeeds or fails.
            items.PerformTheAnalysis();

            return ProcessResults(input, items.Results.ToArray());
        }
        catch (FEAStopException e)
        {
            return new AnalysisResult(new PipelineError(e.Message, e.ErrorDetails));
        }
        catch (Exception e)
        {
            return new AnalysisResult(new PipelineError("Analysis failed unexpectedly.", e.GetExceptionMessages()));
        }
        finally
        {
            items?.CleanUp();
        }
    }

    /// <summary>
    /// Pairs one corner result of a triangular plate with that corner's node position and with
    /// whether the owning plate lies under the column.
    /// </summary>
    private class ResultLocation
    {
        private readonly IPlateResultLocation theResults;

        private readonly IPoint3D theLocation;

        private readonly bool underColumn;
        
        public ResultLocation(IPlateResultLocation results, IPoint3D location, bool underColumn)
        {
            this.theResults     = results;
            this.theLocation    = location;
            this.underColumn    = underColumn;
        }

        public IPlateResultLocation Results => this.theResults;

        public IPoint3D Location => this.theLocation;

        public bool UnderColumn => this.underColumn;
    }

    /// <summary>
    /// Works through the result cases in order, pairing case i with input.DesignLoads[i]. The first
    /// case that yields no plate results, or whose locations are all removed by the filter, stops
    /// the whole method with an error.
    /// </summary>
    private static AnalysisResult ProcessResults(AnalysisInput input, ResultCase[] feaResults)
    {
        IPoint3D[] corners = ColumnCorners().ToArray();

        bool NoConcentrations(ResultLocation resultPoint)
        {
            // Demand locations exclude all plates under the column. When the setting is on, they
            // also exclude points near a column corner.
            return !resultPoint.UnderColumn && !FromCorner(resultPoint);
        }

        // Multiplies stress by t²/6, the elastic section modulus per unit width, which gives
        // bending moment per unit width. For example, a peak absolute principal stress of 10 on
        // either face with t = 2 gives 10 × 4 / 6 ≈ 6.67.
        double DemandConcentration(IPlateResultLocation result)
        {
            double t = input.Model.BasePlate.Thickness;

            double maxPrincipalGreaterAbsValue =
                Math.Max(Math.Abs(result[PlatePrincipalStress.MaxPrincipal, PlatePlane.TopPlane]),
                         Math.Abs(result[PlatePrincipalStress.MaxPrincipal, PlatePlane.BottomPlane]));

            return maxPrincipalGreaterAbsValue * t * t / 6;
        }

        bool FromCorner(ResultLocation resultPoint)
        {
            return input.Settings.IgnoreStressConcentrations &&
                   corners.AnyAt(resultPoint.Location, input.Settings.StressConcentrationRadius);
        }

        // Round columns give no corner points. Other shapes give the four corners of the column
        // bounds. I-beams add four more corners from a copy of the bounds whose height is reduced
        // by two flange thicknesses.
        IEnumerable<IPoint3D> ColumnCorners()
        {
            if (input.Model.Column.ShapeType == ColumnType.ROUND)
            {
                yield break;
            }

            IBox3D bounds = input.Model.ColumnBoundary.GetBounds();

            foreach (IPoint3D corner in CornerPoints(bounds))
            {
                yield return corner;
            }

            if (input.Model.Column.ShapeType == ColumnType.IBEAM)
            {
                Box3D inner = new(bounds);

                inner.SetHeight(inner.Height() - 2 * input.Model.Column.FlangeThickness);

                foreach (IPoint3D corner in CornerPoints(inner))
                {
                    yield return corner;
                }
            }
        }

        List<BPResult> results = new();

        for (int i = 0; i < feaResults.Length; i++)
        {
            ResultCase feaResult = feaResults[i];

            // Anchor forces are indexed by bolt number, which is parsed from the spring name.
            // Several springs that share a nearest bolt add into the same slot, and the sign is
            // flipped from the spring's local force.
            double[] anchorForces = new double[input.Model.Bolts.Count];

            foreach (SpringResult springResult in feaResult.SpringResults)
            {
                if (IsAnchorSpring(springResult.Spring))
                {
                    anchorForces[BoltNumber(springResult.Spring)] += -springResult.LocalForce;
                }
            }

            ResultLocation[] resultLocations = PlateResults(feaResult.PlateResults).ToArray();

            if (!resultLocations.Any())
            {
                return new AnalysisResult((PipelineError)"No plate results were created.");
            }

            // Bearing pressure is maximised over every location, including those under the column.
            // Only the demand concentration uses the filtered set.
            ResultLocation maximumForce =
                resultLocations.MaxBy(l => l.Results.BearingPressure);

            ResultLocation[] filteredLocations = resultLocations.Where(l => NoConcentrations(l)).ToArray();

            if (!filteredLocations.Any())
            {
                return new AnalysisResult((PipelineError)"Demand concentration filter radius is too large.");
            }

            ResultLocation maximumDemandConcentration =
                filteredLocations.MaxBy(l => DemandConcentration(l.Results));

            BPResult result = new(
                feaResult.NodalResults.Count(),
                feaResult.PlateResults.Count(),
                DemandConcentration(maximumDemandConcentration.Results),
                maximumDemandConcentration.Location.PrintXY(-1),
                maximumForce.Results.BearingPressure,
                maximumForce.Location.PrintXY(-1),
                input.DesignLoads[i],
                anchorForces);

            results.Add(result);
        }

        return new AnalysisResult(results, results);

        // Each triangular plate yields three locations, one per corner. A node shared by several
        // plates therefore appears once for each plate.
        static IEnumerable<ResultLocation> PlateResults(IEnumerable<PlateResult> plateResults)
        {
            foreach (PlateResult plateResult in plateResults)
            {
                for (int corner = 0; corner < 3; corner++)
                {
                    yield return new ResultLocation(plateResult.Result(corner), plateResult.Plate.Node(corner), underColumn: UnderColumn(plateResult));
                }
            }
        }
    }

    /// <summary>
    /// Walks the box's XY corners in the order minimum, +X by width, maximum, then −X by width, so
    /// the points go round the rectangle.
    /// </summary>
    internal static IEnumerable<IPoint3D> CornerPoints(IBox3D box)
    {
        yield return box.MinimumPoint;
        yield return box.MinimumPoint.WithAdd(box.Width(), 0, 0);
        yield return box.MaximumPoint;
        yield return box.MaximumPoint.WithAdd(-box.Width(), 0, 0);
    }

    public static Return<StructuralProject> BuildFEA(AnalysisInput input, EventTaskProgress progress, CancellationToken cancel)
    {
        try
        {
            Return<Mesh> mesh = Mesh(input, progress, cancel);

            if (mesh.Error != null)
            {
                return mesh.Error;
            }

            Mesh m = mesh.Item;

            // The node tolerance uses the same Close value the mesher uses, so mesh nodes and FEA
            // nodes merge consistently.
            StructuralProject project =
                new(new AnalysisCriteria(StaticAnalysisMethod.FirstOrder), StructureType.SpaceFrame, progress,
                    cancel.ThrowIfCancellationRequested, false, OneWayAction.CompressionOnly)
                {
                    Criteria =
                    {
                        NodeTolerance = Close(input)
                    }
                };

            double Thickness(MeshElement element)
            {
                // Elements under the column are made 100 times thicker, so the region the column
                // covers is modelled as nearly rigid.
                return input.Model.BasePlate.Thickness * (UnderColumn(element) ? 100 : 1);
            }

            MeshElement ElementFromIndex(int e)
            {
                return m.Element(e);
            }

            Counter counter = new(progress, cancel.ThrowIfCancellationRequested, "Creating FEA Nodes", m.Nodes.Count);

            // Nodes are added in mesh order, so FEA node index equals mesh node index. GetFEANode
            // depends on this.
            foreach (MeshNode n in m.Nodes)
            {
                counter.CheckIn();

                var node = BuildNode(n);

                project.theModel.Add(node);
            }

            static Node BuildNode(MeshNode n)
            {
                // Restraining only DX, DY and RZ leaves vertical translation and out-of-plane
                // rotations free for the plate to bend against the springs.
                return new Node($"M{n.Mark}-{n.Index}", n, SupportDOFs.DX | SupportDOFs.DY | SupportDOFs.RZ);
            }

            counter.Reset("Creating FEA Plates", m.Elements.Count);

            // Plates are also added in element order, so ColumnPlates can select FEA plate i for
            // mesh element i. The running plate count becomes the index in the plate name, and the
            // name's first letter is read back later by UnderColumn(PlateResult).
            foreach (MeshElement element in m.Elements)
            {
                counter.CheckIn();

                var plate = BuildPlate(element, project.theModel.Plates.Count);

                project.theModel.Add(plate);
            }

            Node GetFEANode(MeshNode node)
            {
                return project.theModel.Nodes[node.Index];
            }

            IEnumerable<Plate> ColumnPlates()
            {
                for (int i = 0; i < m.ElementCount; i++)
                {
                    if (UnderColumn(m.Elements[i]))
                    {
                        yield return project.theModel.Plates[i];
                    }
                }
            }

            Plate BuildPlate(MeshElement element, int index)
            {
                var feaNodes = element.CornerPoints.Select(GetFEANode).ToArray();

                return new Plate
                (
                    new ImmutablePlate(PlateName(element, index), Thickness(element), feaNodes),
                    feaNodes,
                    PlateMaterial
                );
            }

            counter.Reset("Supporting the Model", m.Nodes.Count);

            // Nodes with Mark 3 receive anchor springs. Their count spreads the total anchor
            // stiffness across them.
            int anchorNodes = m.Nodes.Count(OnPlateBottom);

            static bool OnPlateBottom(MeshNode node)
            {
                return node.Mark == 3;
            }

            Spring? AnchorSpringFrom(MeshNode node, Node feaNode, int anchorNodes)
            {
                if (input.Settings.InfiniteAnchorStiffness)
                {
                    return Spring.BuildInfinite(AnchorSpringName(node, input), feaNode, ImmutableVector.GlobalZ, DOFType.Translation, OneWayAction.CompressionOnly);
                }

                double totalStiffness    = input.Settings.AnchorStiffness;
                // Total stiffness is the bolt count times the per-bolt stiffness, shared equally
                // among anchor nodes. For example, 4 bolts of stiffness 100 over 20 anchor nodes
                // give 20 per node, which sums back to 400. This runs only for an anchor node, so
                // the divisor is at least 1.
                double individualStiffnesses = input.Model.Anchorage.BoltCount * totalStiffness / anchorNodes;

                return Spring.Build(AnchorSpringName(node, input), feaNode, ImmutableVector.GlobalZ, DOFType.Translation, OneWayAction.CompressionOnly, individualStiffnesses);
            }

            Spring? ConcreteSpringFrom(MeshNode node)
            {
                // Tributary area is a third of the area of every triangle touching the node. For
                // example, six connected triangles of area 2 give 4, and with a modulus of 500 the
                // stiffness is 2000. Nodes whose stiffness falls below tolerance get no spring.
                double area                 = m.ConnectedElements(node.Index).Select(ElementFromIndex).Sum(e => e.Area()) / 3;
                double stiffness            = input.Settings.ConcreteModulus * area;

                return stiffness < DoubleUtility.Tolerance
                    ? null
                    : Spring.Build($"Concrete{node.Index}", GetFEANode(node), ImmutableVector.MinusGlobalZ,
                                   DOFType.Translation, OneWayAction.CompressionOnly,
                                   stiffness);
            }

            foreach (MeshNode node in m.Nodes)
            {
                counter.CheckIn();

                Spring? concreteSpring = ConcreteSpringFrom(node);

                project.theModel.Add(concreteSpring);

                if (OnPlateBottom(node))
                {
                    Node    lower   = GetFEANode(node);
                    // A companion node at Z = 1 is restrained in every direction except vertical
                    // translation. This gives the anchor spring a node of its own, separate from
                    // the plate.
                    Node    upper   = new(lower.ProductID + " top", node.WithZ(1), SupportDOFs.DX | SupportDOFs.DY | SupportDOFs.RX | SupportDOFs.RY | SupportDOFs.RZ);

                    project.theModel.Add(upper);

                    // The link releases shear, torsion and bending at its first end, leaving only
                    // the axial direction to carry force between the plate node and the anchor
                    // node.
                    Member  link    = new
                    (
                        lower.ProductID + " link", lower, upper, EndReleases.Dy1 | EndReleases.Dz1 | EndReleases.Rx1 | EndReleases.Ry1 | EndReleases.Rz1
                    );

                    project.theModel.Add(link);

                    // The anchor spring attaches to the upper node. Its name encodes the nearest
                    // bolt, which lets ProcessResults recover per-bolt forces.
                    Spring? anchorSpring = AnchorSpringFrom(node, upper, anchorNodes);

                    project.theModel.Add(anchorSpring);
                }
            }
            
            SimpleProperties    columnProperties    = ColumnBoundaryProperties(input, progress, cancel);
            Plate[]             columnPlates        = ColumnPlates().ToArray();

            // One progress tick is counted per column plate per design load, matching the nested
            // loops below.
            counter.Reset("Creating Loads", input.DesignLoads.Count * columnPlates.Length);

            foreach (var ult in input.DesignLoads)
            {
                StaticLoadCase? loadCase = new($"Key: {ult.Key} Set: {ult.LoadSet} Combo: {ult.LoadCombination}", project.theModel);

                foreach (Plate plate in columnPlates)
                {
                    counter.CheckIn();

                    // Each plate's pressure varies linearly between the values computed at its
                    // three corner nodes.
                    PlateLoad? plateLoad = new
                    (
                        "load on " + plate.Name, plate, PlateLoadType.Linear,
                        PressureLoad(ult, columnProperties, plate.Node(0)),
                        PressureLoad(ult, columnProperties, plate.Node(1)),
                        PressureLoad(ult, columnProperties, plate.Node(2))
                    );

                    loadCase.AddPlateLoad(plateLoad);

                    // Computes the stress at a point as axial force over area plus unsymmetric
                    // bending, using the product of inertia Ixy. For example, with Fzu = 100, A =
                    // 50, Ix = Iy = 100, Ixy = 0, Mxu = 200, Myu = 0, dy = 5 and dx = 0, the
                    // determinant is 10000 and the result is 2 + 200 × 100 × 5 / 10000 = 12.
                    static double PressureLoad(UltimateLoad loads, SimpleProperties props, IPoint3D location)
                    {
                        double direct = loads.Fzu / props.Area;
                        
                        double dx = location.X - props.CentroidX;
                        double dy = location.Y - props.CentroidY;

                        double det = props.Ix * props.Iy - props.Ixy * props.Ixy;

                        return direct + ((loads.Mxu * props.Iy) + (loads.Myu * props.Ixy)) * dy / det - ((loads.Myu * props.Ix) + (loads.Mxu * props.Ixy)) * dx / det;
                    }
                }

                project.Add(loadCase);
            }

            return project;
        }
        catch (OperationCanceledException e)
        {
            // Cancellation is rethrown rather than turned into an error string, so the caller sees
            // it as cancellation. Any other failure becomes an error result.
            throw e;
        }
        catch (Exception e)
        {
            return $"Failed to build FEA Model: {e.Message}";
        }

        static Return<Mesh> Mesh(AnalysisInput input, EventTaskProgress progress, CancellationToken cancel)
        {
            try
            {
                progress.ProgressMessage    = "Creating Mesh Geometry";
                // Progress cycles while the mesher runs, and the finally block switches it off on
                // every exit path.
                progress.Cycle              = true;

                MeshArea mesh = Area();

                progress.ProgressMessage    = "Meshing";

                if (Mesher2D.MeshArea(mesh, false, Close(input), cancel.ThrowIfCancellationRequested, out Mesh? m, out string? error))
                {
                    return m;
                }

                return $"Meshing failed: {error}";
            }
            catch (OperationCanceledException e)
            {
                throw e;
            }
            catch (Exception e)
            {
                return $"Meshing failed: {e.Message}";
            }
            finally
            {
                progress.Cycle = false;
            }

            MeshArea Area()
            {
                MeshArea area = new(0, "base plate", input.Model.BasePlate.Boundary, PlateMaterial, input.Model.BasePlate.Thickness)
                {
                    MeshElementMaximumArea = ElementArea(input)
                };

                // The column footprint is embedded as a sub-area marked 1. Its elements therefore
                // get a non-zero Mark, which is how UnderColumn(MeshElement) recognises them.
                area.AddEmbed(new SubMeshArea(input.Model.ColumnBoundary, 1, "column", PlateMaterial, area.Thickness), true);

                foreach (IPolygon3D hole in input.Model.Bolts.Select(bolt => BoltHole(input, bolt)))
                {
                    area.AddHole(hole);
                }

                // Extra mesh points lie on rings offset from the column outline by 0, 1, 2, 3, 6
                // and 9 refined element lengths, spaced at a third of the element length. This
                // refines the mesh near the column edge.
                area.AddInteriorConstraintPoints(ConstrainedPoints());

                return area;

                IEnumerable<IPoint3D> ConstrainedPoints()
                {
                    foreach (var factor in new[] { 0, 1, 2, 3, 6, 9, })
                    {
                        foreach (IPoint3D point in PointsFromCornerOutward(factor * RefinedElementLength(input), ElementLength(input) / 3))
                        {
                            yield return point;
                        }
                    }
                }
            }

            IEnumerable<IPoint3D> PointsFromCornerOutward(double offset, double elementLength)
            {
                return ColumnOffset(offset).Sides.SelectMany(side => PointsAlong(side, elementLength));
            }

            IEnumerable<IPoint3D> PointsAlong(ILine3D side, double desiredLength)
            {
                return Ratios(side.Length, desiredLength).Select(r => side.PointAtRatio(r));
            }

            // Yields 0 and then count evenly spaced ratios ending at 1. For example, a side of 10
            // with a desired length of 3 gives count 4 and ratios 0, 0.25, 0.5, 0.75 and 1. A
            // cancellation check runs at each point.
            IEnumerable<double> Ratios(double sideLength, double desiredLength)
            {
                yield return 0;

                double count = Math.Ceiling(sideLength / desiredLength);

                for (int i = 0; i < count; i++)
                {
                    cancel.ThrowIfCancellationRequested();

                    yield return (i + 1) / count;
                }
            }

            // Grows depth and width by twice the offset, and for I-beams grows flange and web
            // thickness too. Once the flanges would meet, the shape is treated as a rectangle. The
            // grown column's boundary is returned.
            IPolygon3D ColumnOffset(double offset)
            {
                ModelBuilder    model   = input.Model.ToBuilder();
                ColumnBuilder   column  = model.Column;
                double          growth  = 2 * offset;

                column.Depth += growth;
                column.Width += growth;

                if (column.Type == ColumnType.IBEAM)
                {
                    column.FlangeThickness  += growth;
                    column.WebThickness     += growth;

                    if (column.Depth <= 2 * column.FlangeThickness)
                    {
                        column.Type = ColumnType.RECTANGLE;
                    }
                }

                return model.ToImmutable().ColumnBoundary;
            }
        }
    }

    private static IPolygon3D BoltHole(AnalysisInput input, AnchorBolt bolt)
    {
        // Aims for hole-edge segments about one refined element length long, then clamps the side
        // count to 10–50. For example, diameter 20 with a refined length of 2 gives ceil(31.4) + 1
        // = 33 sides.
        int sides = (int)Math.Ceiling(Math.PI * bolt.Diameter / RefinedElementLength(input)) + 1;

        sides = Math.Min(Math.Max(sides, 10), 50);

        return new Polygon3D(bolt.Diameter / 2, sides, bolt.Location);
    }

    private static SimpleProperties ColumnBoundaryProperties(AnalysisInput input, EventTaskProgress progress,
        CancellationToken cancel)
    {
        return SimpleCalculator.Calculate(new MeshArea(input.Model.ColumnBoundary), progress, cancel.ThrowIfCancellationRequested);
    }

    private static double ElementArea(AnalysisInput input)
    {
        return input.Settings.ElementArea;
    }

    /// <summary>
    /// Gives the leg length of a right isosceles triangle with the target area, since A = L²/2. For
    /// example, A = 50 gives L = 10.
    /// </summary>
    private static double ElementLength(AnalysisInput input)
    {
        return Math.Sqrt(2 * ElementArea(input));
    }

    private static double RefinedElementLength(AnalysisInput input)
    {
        return 0.1 * ElementLength(input);
    }

    /// <summary>
    /// Geometric tolerance is a hundredth of the element length, capped at 0.001. For example, an
    /// element length of 10 gives min(0.001, 0.1) = 0.001.
    /// </summary>
    private static double Close(AnalysisInput input)
    {
        return Math.Min(0.001, RefinedElementLength(input) / 10);
    }

    private static bool UnderColumn(MeshElement element)
    {
        return element.Mark != 0;
    }

    private static string PlateName(MeshElement element, int index)
    {
        return $"{(UnderColumn(element) ? 'C' : 'P')}{index}";
    }

    private static bool UnderColumn(PlateResult r)
    {
        // Reads the 'C' or 'P' prefix that PlateName puts on each plate.
        return r.Plate.ProductID[0] == 'C';
    }

    private static string AnchorSpringName(MeshNode node, AnalysisInput input)
    {
        // The bolt index is zero-padded to three digits, which places 'A' of "Anchor" at position
        // 3. IsAnchorSpring and BoltNumber depend on this layout, and concrete spring names have a
        // lowercase letter there.
        return $"{Anchor(node, input):D3}Anchor{node.Index}";
    }

    private static bool IsAnchorSpring(Spring spring)
    {
        return spring.ProductID[3] == 'A';
    }

    private static int Anchor(MeshNode node, AnalysisInput input)
    {
        // Returns the index of the bolt closest to the node, compared by squared distance.
        return Enumerable.Range(0, input.Model.Bolts.Count).MinBy(i => input.Model.Bolts[i].Location.DistanceSquaredTo(node));
    }

    private static int BoltNumber(Spring spring)
    {
        return int.Parse(spring.ProductID[..3]);
    }
}
