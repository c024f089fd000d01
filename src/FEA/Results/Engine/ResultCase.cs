/*
 * Carries the output of one solved load case: displacements per node, forces per spring and corner
 * stresses with bearing pressures per plate. The solver fills it once and nothing changes it
 * afterwards. PlateResultLocation feeds each plate corner's values to readers through the
 * IPlateResultLocation indexer.
 */
using System.Collections.Generic;
using IXRARIX.Core.Engineering.Plate;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.FEA.Load;
using IXRARIX.FEA.Model;

namespace IXRARIX.FEA.Results.Engine
{
    /// <summary>
    /// The results of one load case.
    /// </summary>
    public class ResultCase
    {
        public ResultCase(StaticLoadCase loadCase, IReadOnlyList<NodalResult> nodes, IReadOnlyList<SpringResult> springs, IReadOnlyList<PlateResult> plates)
        {
            LoadCase = loadCase;
            NodalResults = nodes;
            SpringResults = springs;
            PlateResults = plates;
        }

        public StaticLoadCase LoadCase { get; }
        /// <summary>
        /// The solver fills these in model order: Nodes, Springs and Plates as each list was added.
        /// </summary>
        public IEnumerable<NodalResult> NodalResults { get; }
        public IEnumerable<SpringResult> SpringResults { get; }
        public IEnumerable<PlateResult> PlateResults { get; }
    }

    /// <summary>The displacements of a node: DX, DY, DZ, RX, RY, RZ.</summary>
    public class NodalResult
    {
        public NodalResult(Node node, double[] displacements)
        {
            Node = node;
            Displacements = displacements;
        }

        public Node Node { get; }
        /// <summary>
        /// Indexed 0 to 5 as DX, DY, DZ, RX, RY, RZ. A restrained degree of freedom reads 0.
        /// </summary>
        public IReadOnlyList<double> Displacements { get; }
    }

    public class SpringResult
    {
        public SpringResult(Spring spring, double localForce)
        {
            Spring = spring;
            LocalForce = localForce;
        }

        public Spring Spring { get; }

        /// <summary>The force along the spring, negative in compression; zero when it has dropped out.</summary>
        public double LocalForce { get; }
    }

    public class PlateResult
    {
        private readonly IPlateResultLocation[] mCorners;

        public PlateResult(Plate plate, IPlateResultLocation[] corners)
        {
            Plate = plate;
            mCorners = corners;
        }

        public Plate Plate { get; }

        /// <summary>
        /// corner runs 0 to 2 in the same order as plate.Node(corner).
        /// </summary>
        public IPlateResultLocation Result(int corner) => mCorners[corner];
    }

    public class PlateResultLocation : IPlateResultLocation
    {
        private readonly double mTop;
        private readonly double mBottom;

        public PlateResultLocation(double maxPrincipalTop, double maxPrincipalBottom, double bearingPressure)
        {
            mTop = maxPrincipalTop;
            mBottom = maxPrincipalBottom;
            // Compressive spring force at the corner's node divided by the node's tributary plate
            // area, or 0 when the node has no area.
            BearingPressure = bearingPressure;
        }

        /// <summary>
        /// Only the plane picks the value, so any stress kind reads the maximum principal stress.
        /// TopPlane gives the top face and every other plane gives the bottom.
        /// </summary>
        public double this[PlatePrincipalStress stress, PlatePlane plane] => plane == PlatePlane.TopPlane ? mTop : mBottom;

        public double BearingPressure { get; }
    }
}
