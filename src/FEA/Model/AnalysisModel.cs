using System;
using System.Collections.Generic;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.FEA.Model
{
    /// <summary>
    /// Restrained degrees of freedom of a node.
    /// </summary>
    [Flags]
    public enum SupportDOFs
    {
        None = 0,
        DX = 1,
        DY = 2,
        DZ = 4,
        RX = 8,
        RY = 16,
        RZ = 32
    }

    /// <summary>
    /// Released member end actions; bit i releases local degree of freedom i (end 1 then end 2).
    /// </summary>
    [Flags]
    public enum EndReleases
    {
        None = 0,
        Dx1 = 1,
        Dy1 = 2,
        Dz1 = 4,
        Rx1 = 8,
        Ry1 = 16,
        Rz1 = 32
    }

    /// <summary>
    /// The structure: nodes, plates, members and springs, each list in the order added.
    /// </summary>
    public class AnalysisModel
    {
        private readonly List<Node> mNodes = new List<Node>();
        private readonly List<Plate> mPlates = new List<Plate>();
        private readonly List<Member> mMembers = new List<Member>();
        private readonly List<Spring> mSprings = new List<Spring>();

        public IReadOnlyList<Node> Nodes => mNodes;
        public IReadOnlyList<Plate> Plates => mPlates;
        public IReadOnlyList<Member> Members => mMembers;
        public IReadOnlyList<Spring> Springs => mSprings;

        public void Add(Node node) => mNodes.Add(node);
        public void Add(Plate plate) => mPlates.Add(plate);
        public void Add(Member member) => mMembers.Add(member);

        /// <summary>A spring that was not built (null) is passed over.</summary>
        public void Add(Spring? spring)
        {
            if (spring != null)
            {
                mSprings.Add(spring);
            }
        }
    }

    public class Node : FEAData, IPoint3D
    {
        public Node(string name, IPoint3D location, SupportDOFs restrained)
        {
            ProductID = name;
            X = location.X;
            Y = location.Y;
            Z = location.Z;
            Restrained = restrained;
        }

        public string ProductID { get; }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        public SupportDOFs Restrained { get; }
    }

    /// <summary>
    /// The section data of a triangular plate.
    /// </summary>
    public class ImmutablePlate
    {
        public ImmutablePlate(string name, double thickness, Node[] nodes)
        {
            Name = name;
            Thickness = thickness;
            Nodes = nodes;
        }

        public string Name { get; }
        public double Thickness { get; }
        public IReadOnlyList<Node> Nodes { get; }
    }

    /// <summary>
    /// A triangular plate: bending by the discrete Kirchhoff triangle, membrane by the constant
    /// strain triangle.
    /// </summary>
    public class Plate : FEAData
    {
        private readonly Node[] mNodes;

        public Plate(ImmutablePlate data, Node[] nodes, Material material)
        {
            Data = data;
            mNodes = nodes;
            Material = material;
        }

        public ImmutablePlate Data { get; }
        public Material Material { get; }
        public string Name => Data.Name;
        public string ProductID => Data.Name;
        public double Thickness => Data.Thickness;

        public Node Node(int corner) => mNodes[corner];
    }

    /// <summary>
    /// A two-node frame member. Without a section it is a stiff link.
    /// </summary>
    public class Member : FEAData
    {
        /// <summary>Section values of the stiff link (E, G, A, Iy, Iz, J).</summary>
        internal const double LinkE = 29000, LinkG = 11200, LinkA = 1e4, LinkI = 1e4, LinkJ = 1e4;

        public Member(string name, Node start, Node end, EndReleases releases)
        {
            ProductID = name;
            Start = start;
            End = end;
            Releases = releases;
        }

        public string ProductID { get; }
        public Node Start { get; }
        public Node End { get; }
        public EndReleases Releases { get; }
    }

    /// <summary>
    /// A spring at a node along a direction. A one-way spring acts only while the node moves along
    /// its direction, which presses it; its force is then negative.
    /// </summary>
    public class Spring : FEAData
    {
        /// <summary>The stiffness of an infinite spring.</summary>
        public const double InfiniteStiffness = 1e12;

        private Spring(string name, Node node, IVector3D direction, DOFType type, OneWayAction action, double stiffness)
        {
            double length = direction.Length;
            ProductID = name;
            Node = node;
            Direction = new[] { direction.X / length, direction.Y / length, direction.Z / length };
            DOFType = type;
            Action = action;
            Stiffness = stiffness;
        }

        /// <summary>Null when the stiffness is not positive.</summary>
        public static Spring? Build(string name, Node node, IVector3D direction, DOFType type, OneWayAction action, double stiffness)
        {
            return stiffness > 0 ? new Spring(name, node, direction, type, action, stiffness) : null;
        }

        public static Spring? BuildInfinite(string name, Node node, IVector3D direction, DOFType type, OneWayAction action)
        {
            return new Spring(name, node, direction, type, action, InfiniteStiffness);
        }

        public string ProductID { get; }
        public Node Node { get; }
        public IReadOnlyList<double> Direction { get; }
        public DOFType DOFType { get; }
        public OneWayAction Action { get; }
        public double Stiffness { get; }
    }
}
