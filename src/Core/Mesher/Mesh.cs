using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.Core.Mesher
{
    /// <summary>
    /// A mesh node. Marks: 0 interior, 1 outer boundary, 2 embedded outline, 3 hole boundary.
    /// </summary>
    public class MeshNode : IPoint3D
    {
        public MeshNode(int index, double x, double y, int mark)
        {
            Index = index;
            X = x;
            Y = y;
            Mark = mark;
        }

        /// <summary>The position of the node in Mesh.Nodes.</summary>
        public int Index { get; }
        public int Mark { get; }
        public double X { get; }
        public double Y { get; }
        public double Z => 0;
    }

    /// <summary>
    /// A triangular element, its corners counter-clockwise.
    /// </summary>
    public class MeshElement
    {
        private readonly MeshNode[] mCorners;

        public MeshElement(MeshNode a, MeshNode b, MeshNode c, int mark)
        {
            mCorners = new[] { a, b, c };
            Mark = mark;
        }

        public IEnumerable<MeshNode> CornerPoints => mCorners;

        /// <summary>The mark of the (sub) area the element lies in.</summary>
        public int Mark { get; }

        public double Area()
        {
            return Math.Abs((mCorners[1].X - mCorners[0].X) * (mCorners[2].Y - mCorners[0].Y) -
                            (mCorners[2].X - mCorners[0].X) * (mCorners[1].Y - mCorners[0].Y)) / 2;
        }
    }

    public class Mesh
    {
        private readonly List<int>[] mConnected;

        public Mesh(IReadOnlyList<MeshNode> nodes, IReadOnlyList<MeshElement> elements)
        {
            Nodes = nodes;
            Elements = elements;
            mConnected = nodes.Select(_ => new List<int>()).ToArray();

            for (int e = 0; e < elements.Count; e++)
            {
                foreach (MeshNode n in elements[e].CornerPoints)
                {
                    mConnected[n.Index].Add(e);
                }
            }
        }

        public IReadOnlyList<MeshNode> Nodes { get; }
        public IReadOnlyList<MeshElement> Elements { get; }
        public int ElementCount => Elements.Count;

        public MeshElement Element(int index) => Elements[index];

        /// <summary>The indices of the elements that have the node as a corner.</summary>
        public IEnumerable<int> ConnectedElements(int nodeIndex) => mConnected[nodeIndex];
    }
}
