/*
 * Runs a first-order static analysis over a list of load cases and keeps one result set per case.
 * PerformTheAnalysis builds one StaticSolver over theModel, whose constructor merges nearby nodes,
 * numbers the free equations and stores the plate and member stiffness as triplets. Each Solve
 * builds a load vector from plate pressures, then repeatedly factors the base stiffness plus the
 * active springs and solves, switching one-way springs on or off until none changes. Results turns
 * the final displacements into nodal displacements, spring forces, plate corner stresses and
 * bearing pressures.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CSparse;
using CSparse.Double.Factorization;
using CSparse.Storage;
using IXRARIX.Core.Utility;
using IXRARIX.FEA.Load;
using IXRARIX.FEA.Model;
using IXRARIX.FEA.Results.Engine;

namespace IXRARIX.FEA
{
    public enum StaticAnalysisMethod
    {
        FirstOrder
    }

    /// <summary>
    /// How one-way springs act: CompressionOnly lets a spring drop out when it would pull; None
    /// makes every spring act both ways.
    /// </summary>
    public enum OneWayAction
    {
        None,
        CompressionOnly
    }

    /// <summary>
    /// Whether a spring acts on the translations or the rotations of its node.
    /// </summary>
    public enum DOFType
    {
        Translation,
        Rotation
    }

    public class AnalysisCriteria
    {
        public AnalysisCriteria(StaticAnalysisMethod method)
        {
            Method = method;
        }

        public StaticAnalysisMethod Method { get; }

        /// <summary>Nodes closer than this share their degrees of freedom.</summary>
        public double NodeTolerance { get; set; } = 0.001;
    }

    /// <summary>
    /// A model with its load cases, analysed statically (first order). One-way springs are solved
    /// by iteration: a spring that would pull drops out, one that is pressed comes back in, until
    /// no spring changes.
    /// </summary>
    public class StructuralProject
    {
        private readonly EventTaskProgress mProgress;
        private readonly Action mCheckCancel;
        private readonly OneWayAction mOneWay;
        private readonly List<StaticLoadCase> mLoadCases = new List<StaticLoadCase>();
        private readonly List<ResultCase> mResults = new List<ResultCase>();

        /// <param name="unused">Passed by the callers; its meaning is not known and it changes nothing.</param>
        public StructuralProject(AnalysisCriteria criteria, StructureType type, EventTaskProgress progress, Action checkCancel, bool unused, OneWayAction oneWay)
        {
            Criteria = criteria;
            StructureType = type;
            mProgress = progress;
            mCheckCancel = checkCancel;
            mOneWay = oneWay;
        }

        public AnalysisCriteria Criteria { get; }
        public StructureType StructureType { get; }
        public AnalysisModel theModel { get; } = new AnalysisModel();
        public IReadOnlyList<StaticLoadCase> LoadCases => mLoadCases;

        /// <summary>The results, one per load case in the order the cases were added.</summary>
        public IEnumerable<ResultCase> Results => mResults;

        public void Add(StaticLoadCase loadCase) => mLoadCases.Add(loadCase);

        /// <summary>
        /// Analyses every load case; throws FEAStopException when the structure is unstable or the
        /// springs do not settle.
        /// </summary>
        public void PerformTheAnalysis()
        {
            // If a case throws, the results of the cases solved before it stay in the list.
            mResults.Clear();

            // Merging and assembly happen here, once per call. The same solver then serves every
            // case, so its factorization and its spring pattern carry over from one case to the
            // next.
            StaticSolver solver = new StaticSolver(theModel, Criteria.NodeTolerance, mOneWay, mCheckCancel);

            foreach (StaticLoadCase loadCase in mLoadCases)
            {
                mProgress.ProgressMessage = "Analyzing " + loadCase.Name;
                mResults.Add(solver.Solve(loadCase));
            }
        }

        /// <summary>Lets go of the results.</summary>
        public void CleanUp()
        {
            mResults.Clear();
        }
    }

    /// <summary>
    /// Assembles and solves the model: 6 degrees of freedom a node, a sparse Cholesky solve.
    /// </summary>
    internal class StaticSolver
    {
        private const int MaximumIterations = 200;

        private readonly AnalysisModel mModel;
        private readonly OneWayAction mOneWay;
        private readonly Action mCheckCancel;
        /// <summary>
        /// Maps each node object, by reference, to the index of the master node whose degrees of
        /// freedom it uses.
        /// </summary>
        private readonly Dictionary<Node, int> mMaster = new Dictionary<Node, int>(ReferenceEqualityComparer.Instance);
        /// <summary>
        /// Six entries per master in dof order DX to RZ, each an equation number or -1 when
        /// restrained.
        /// </summary>
        private readonly int[] mEquation;
        private readonly int mCount;
        /// <summary>
        /// Plate and member stiffness as (row, column, value) triplets. Overlapping contributions
        /// are summed when the storage is compressed in Factor.
        /// </summary>
        private readonly List<(int, int, double)> mBase = new List<(int, int, double)>();
        /// <summary>
        /// Keyed by node object: a third of the area of each plate meeting at that corner.
        /// </summary>
        private readonly Dictionary<Node, double> mTributary = new Dictionary<Node, double>(ReferenceEqualityComparer.Instance);
        private bool[] mFactoredActive;
        /// <summary>
        /// The last factorization and the spring pattern it was built for. They are set only
        /// together, after a factorization succeeds.
        /// </summary>
        private SparseCholesky mFactored;

        public StaticSolver(AnalysisModel model, double tolerance, OneWayAction oneWay, Action checkCancel)
        {
            mModel = model;
            mOneWay = oneWay;
            mCheckCancel = checkCancel;

            // Nodes within the tolerance of an earlier node take its degrees of freedom, and
            // their restraints join.
            List<Node> masters = new List<Node>();
            Dictionary<(long, long, long), List<int>> cells = new Dictionary<(long, long, long), List<int>>();
            // The grid cell is at least the tolerance, so any master within tolerance lies in the
            // node's own cell or one of its 26 neighbours. The floor keeps a zero tolerance from
            // dividing by zero.
            double cell = Math.Max(tolerance, 1e-12);
            List<SupportDOFs> restraints = new List<SupportDOFs>();

            // Nodes are taken from Nodes, then plate corners, member ends and spring nodes. The
            // first one seen at a place becomes the master.
            foreach (Node node in model.Nodes.Concat(model.Plates.SelectMany(p => new[] { p.Node(0), p.Node(1), p.Node(2) }))
                                     .Concat(model.Members.SelectMany(m => new[] { m.Start, m.End })).Concat(model.Springs.Select(s => s.Node)))
            {
                if (mMaster.ContainsKey(node))
                {
                    continue;
                }

                (long, long, long) key = ((long)Math.Floor(node.X / cell), (long)Math.Floor(node.Y / cell), (long)Math.Floor(node.Z / cell));
                int found = -1;

                for (long i = key.Item1 - 1; i <= key.Item1 + 1 && found < 0; i++)
                    for (long j = key.Item2 - 1; j <= key.Item2 + 1 && found < 0; j++)
                        for (long k = key.Item3 - 1; k <= key.Item3 + 1 && found < 0; k++)
                            if (cells.TryGetValue((i, j, k), out List<int> near))
                                found = near.FirstOrDefault(m => Distance(masters[m], node) <= tolerance, -1);

                if (found < 0)
                {
                    found = masters.Count;
                    masters.Add(node);
                    restraints.Add(SupportDOFs.None);

                    if (!cells.TryGetValue(key, out List<int> own))
                    {
                        cells[key] = own = new List<int>();
                    }

                    own.Add(found);
                }

                // A merged node adds its restraints to the master's, so one restrained node
                // restrains the whole group.
                restraints[found] |= node.Restrained;
                mMaster[node] = found;
            }

            mEquation = new int[masters.Count * 6];

            for (int n = 0; n < masters.Count; n++)
            {
                for (int d = 0; d < 6; d++)
                {
                    // SupportDOFs bit d matches dof d. Example: a first master restrained by DX |
                    // DY | DZ gets -1, -1, -1, 0, 1, 2, and mCount ends at 3 for it.
                    mEquation[6 * n + d] = (restraints[n] & (SupportDOFs)(1 << d)) != 0 ? -1 : mCount++;
                }
            }

            foreach (Plate plate in model.Plates)
            {
                // Cancellation is checked once before each plate is assembled.
                checkCancel();
                Assemble(Elements.PlateStiffness(plate), new[] { plate.Node(0), plate.Node(1), plate.Node(2) });

                double third = Elements.Area(plate) / 3;
                for (int c = 0; c < 3; c++)
                {
                    // Each corner adds a third of the plate's area. Example: a node shared by two
                    // plates of area 6 gets 4.
                    mTributary[plate.Node(c)] = mTributary.GetValueOrDefault(plate.Node(c)) + third;
                }
            }

            foreach (Member member in model.Members)
            {
                Assemble(Elements.MemberStiffness(member), new[] { member.Start, member.End });
            }
        }

        private static double Distance(Node a, Node b)
        {
            return Math.Sqrt((a.X - b.X) * (a.X - b.X) + (a.Y - b.Y) * (a.Y - b.Y) + (a.Z - b.Z) * (a.Z - b.Z));
        }

        private int Equation(Node node, int dof) => mEquation[6 * mMaster[node] + dof];

        private void Assemble(double[,] k, Node[] nodes)
        {
            int size = 6 * nodes.Length;

            for (int i = 0; i < size; i++)
            {
                // Rows and columns of restrained dofs are dropped, which is how supports hold the
                // structure. Nodes merged into one master add into the same equations.
                int row = Equation(nodes[i / 6], i % 6);

                for (int j = 0; j < size && row >= 0; j++)
                {
                    int column = Equation(nodes[j / 6], j % 6);

                    if (column >= 0 && k[i, j] != 0)
                    {
                        mBase.Add((row, column, k[i, j]));
                    }
                }
            }
        }

        private int Offset(Spring spring) => spring.DOFType == DOFType.Translation ? 0 : 3;

        /// <summary>The movement of the spring's node along the spring's direction.</summary>
        private double Deformation(Spring spring, double[] u)
        {
            double sum = 0;

            for (int d = 0; d < 3; d++)
            {
                int eq = Equation(spring.Node, Offset(spring) + d);
                // A restrained dof moves by 0, so it adds nothing to the deformation.
                sum += eq < 0 ? 0 : u[eq] * spring.Direction[d];
            }

            return sum;
        }

        /// <summary>
        /// A spring acts one way only when both the project setting and the spring's own Action are
        /// not None.
        /// </summary>
        private bool OneWay(Spring spring) => mOneWay != OneWayAction.None && spring.Action != OneWayAction.None;

        public ResultCase Solve(StaticLoadCase loadCase)
        {
            // Only plate pressures load the structure, and only their three translations.
            double[] load = new double[mCount];

            foreach (PlateLoad plateLoad in loadCase.PlateLoads)
            {
                double[][] forces = Elements.PressureForces(plateLoad);

                for (int c = 0; c < 3; c++)
                {
                    for (int d = 0; d < 3; d++)
                    {
                        int eq = Equation(plateLoad.Plate.Node(c), d);
                        if (eq >= 0)
                        {
                            load[eq] += forces[c][d];
                        }
                    }
                }
            }

            IReadOnlyList<Spring> springs = mModel.Springs;
            // Starts from the spring pattern of the last factorization, so a later case often
            // needs no refactoring. The first case starts with every spring active.
            bool[] active = mFactoredActive?.ToArray() ?? Enumerable.Repeat(true, springs.Count).ToArray();
            double[] u = new double[mCount];

            HashSet<string> tried = new HashSet<string>();

            for (int iteration = 0; ; iteration++)
            {
                mCheckCancel();

                if (iteration == MaximumIterations)
                {
                    throw new FEAStopException("The one-way springs did not settle.", ETTaskError.CONVERGENCE_FAILED);
                }

                // Each pattern is kept as a string of '1' and '0', one per spring, so repeats can
                // be detected.
                tried.Add(new string(active.Select(a => a ? '1' : '0').ToArray()));
                Factor(active).Solve(load, u);

                // Thresholds are relative to the largest displacement, so round-off near zero does
                // not flip a spring.
                double scale = u.Length == 0 ? 0 : u.Max(Math.Abs);

                // Springs that pull drop out first; only once none pulls do pressed ones come back.
                // The size of a breach is its force, so that stiff springs weigh the most.
                List<(int spring, double force)> pulling = new List<(int, double)>();
                List<(int spring, double force)> pressed = new List<(int, double)>();

                for (int s = 0; s < springs.Count; s++)
                {
                    if (!OneWay(springs[s]))
                    {
                        continue;
                    }

                    double deformation = Deformation(springs[s], u);

                    // A negative deformation on an active spring means a positive (pulling) force
                    // -k * deformation. Its size is that force.
                    if (active[s] && deformation < -1e-12 * scale)
                    {
                        pulling.Add((s, -deformation * springs[s].Stiffness));
                    }
                    else if (!active[s] && deformation > 1e-12 * scale)
                    {
                        pressed.Add((s, deformation * springs[s].Stiffness));
                    }
                }

                // Pulling springs switch first. Pressed springs are switched back in only in a
                // pass where none pulls.
                List<(int spring, double force)> flips = pulling.Count > 0 ? pulling : pressed;

                if (flips.Count == 0)
                {
                    // No spring breaches its state, so u is final for this pattern.
                    break;
                }

                foreach ((int spring, double _) in flips)
                {
                    active[spring] = !active[spring];
                }

                // A set of springs tried before would cycle: then only the largest breach changes.
                if (tried.Contains(new string(active.Select(a => a ? '1' : '0').ToArray())))
                {
                    // Example: with springs 111 and springs 1 and 2 pulling 5 and 3, flipping both
                    // gives 100. If 100 was already tried, it is undone and only spring 1 flips,
                    // giving 101. The pattern is not checked again, and MaximumIterations bounds
                    // the loop.
                    foreach ((int spring, double _) in flips)
                    {
                        active[spring] = !active[spring];
                    }

                    int worst = flips.MaxBy(f => f.force).spring;
                    active[worst] = !active[worst];
                }
            }

            // Spring forces are taken from the final active pattern, so a dropped spring reports
            // 0.
            return Results(loadCase, u, active);
        }

        private SparseCholesky Factor(bool[] active)
        {
            if (mFactored != null && active.SequenceEqual(mFactoredActive))
            {
                return mFactored;
            }

            // Nine triplet slots are reserved per spring for the 3 x 3 block each active spring
            // adds.
            CoordinateStorage<double> storage = new CoordinateStorage<double>(mCount, mCount, mBase.Count + 9 * active.Length);

            foreach ((int row, int column, double value) in mBase)
            {
                storage.At(row, column, value);
            }

            IReadOnlyList<Spring> springs = mModel.Springs;

            for (int s = 0; s < springs.Count; s++)
            {
                if (!active[s])
                {
                    continue;
                }

                Spring spring = springs[s];

                for (int i = 0; i < 3; i++)
                {
                    int row = Equation(spring.Node, Offset(spring) + i);

                    for (int j = 0; j < 3 && row >= 0; j++)
                    {
                        int column = Equation(spring.Node, Offset(spring) + j);
                        // Stiffness times d d' along the unit direction. Example: direction (0, 0,
                        // 1) with k = 100 adds 100 only to the node's Z (or RZ) diagonal.
                        double value = spring.Stiffness * spring.Direction[i] * spring.Direction[j];

                        if (column >= 0 && value != 0)
                        {
                            storage.At(row, column, value);
                        }
                    }
                }
            }

            try
            {
                // An exception from the factorization, such as a matrix that is not positive
                // definite, is turned into FEAStopException below. The previous cache is then left
                // untouched.
                mFactored = SparseCholesky.Create(CompressedColumnStorage<double>.OfIndexed(storage), ColumnOrdering.MinimumDegreeAtPlusA);
                mFactoredActive = active.ToArray();
                return mFactored;
            }
            catch (Exception e)
            {
                FEAStopException stop = new FEAStopException("The structure is unstable: the stiffness matrix is not positive definite.", ETTaskError.NONPOSITIVE_DEFINITE_STIFFNESS);
                stop.AddErrorDetail(e.Message);
                stop.AddErrorDetail("Check that the supports and springs hold every free degree of freedom.");
                throw stop;
            }
        }

        private double[] Displacements(Node node, double[] u)
        {
            double[] result = new double[6];

            for (int d = 0; d < 6; d++)
            {
                int eq = Equation(node, d);
                // Restrained dofs are reported as 0 displacement.
                result[d] = eq < 0 ? 0 : u[eq];
            }

            return result;
        }

        private ResultCase Results(StaticLoadCase loadCase, double[] u, bool[] active)
        {
            IReadOnlyList<Spring> springs = mModel.Springs;
            SpringResult[] springResults = new SpringResult[springs.Count];
            Dictionary<Node, double> pressed = new Dictionary<Node, double>(ReferenceEqualityComparer.Instance);

            for (int s = 0; s < springs.Count; s++)
            {
                // Active springs report -k times deformation, so moving along the spring's
                // direction gives a negative, compressive force. Springs that are not one-way are
                // included too.
                double force = active[s] ? -springs[s].Stiffness * Deformation(springs[s], u) : 0;
                springResults[s] = new SpringResult(springs[s], force);

                if (force < 0 && springs[s].DOFType == DOFType.Translation)
                {
                    // Compressive forces of translational springs are summed per node as positive
                    // values, for the bearing pressure below.
                    pressed[springs[s].Node] = pressed.GetValueOrDefault(springs[s].Node) - force;
                }
            }

            PlateResult[] plateResults = mModel.Plates.Select(plate =>
            {
                double[][] displacements = { Displacements(plate.Node(0), u), Displacements(plate.Node(1), u), Displacements(plate.Node(2), u) };
                (double top, double bottom)[] stresses = Elements.CornerStresses(plate, displacements);

                return new PlateResult(plate, Enumerable.Range(0, 3).Select(c =>
                {
                    Node node = plate.Node(c);
                    double area = mTributary.GetValueOrDefault(node);
                    // Example: a corner node with tributary area 4 and a spring force of -10 gets
                    // bearing 2.5.
                    double bearing = area > 0 ? pressed.GetValueOrDefault(node) / area : 0;

                    return (Core.Engineering.Results.IPlateResultLocation)new PlateResultLocation(stresses[c].top, stresses[c].bottom, bearing);
                }).ToArray());
            }).ToArray();

            // Only nodes in the model's Nodes list get nodal results; plate corners and member
            // ends not in it do not.
            NodalResult[] nodalResults = mModel.Nodes.Select(n => new NodalResult(n, Displacements(n, u))).ToArray();

            return new ResultCase(loadCase, nodalResults, springResults, plateResults);
        }
    }
}
