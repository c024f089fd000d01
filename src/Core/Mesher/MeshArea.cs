using System.Collections.Generic;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.Core.Mesher
{
    /// <summary>
    /// A region embedded in a MeshArea; the mesh follows its outline and the elements inside it
    /// carry its mark.
    /// </summary>
    public class SubMeshArea
    {
        public SubMeshArea(IPolygon3D boundary, int mark, string name, Material material, double thickness)
        {
            Boundary = boundary;
            Mark = mark;
            Name = name;
            Material = material;
            Thickness = thickness;
        }

        public IPolygon3D Boundary { get; }
        public int Mark { get; }
        public string Name { get; }
        public Material Material { get; }
        public double Thickness { get; }
    }

    /// <summary>
    /// A planar region to mesh: its outline, holes, embedded regions and points the mesh must pass
    /// through.
    /// </summary>
    public class MeshArea
    {
        private readonly List<IPolygon3D> mHoles = new List<IPolygon3D>();
        private readonly List<SubMeshArea> mEmbeds = new List<SubMeshArea>();
        private readonly List<IPoint3D> mPoints = new List<IPoint3D>();

        public MeshArea(int mark, string name, IPolygon3D boundary, Material material, double thickness)
        {
            Mark = mark;
            Name = name;
            Boundary = boundary;
            Material = material;
            Thickness = thickness;
        }

        /// <summary>An outline alone, as for section properties.</summary>
        public MeshArea(IPolygon3D boundary) : this(0, string.Empty, boundary, null, 0)
        {
        }

        public int Mark { get; }
        public string Name { get; }
        public IPolygon3D Boundary { get; }
        public Material Material { get; }
        public double Thickness { get; }

        /// <summary>The largest area an element may have.</summary>
        public double MeshElementMaximumArea { get; set; } = double.PositiveInfinity;

        public IReadOnlyList<IPolygon3D> Holes => mHoles;
        public IReadOnlyList<SubMeshArea> Embeds => mEmbeds;
        public IReadOnlyList<IPoint3D> InteriorConstraintPoints => mPoints;

        /// <summary>
        /// Embeds a region; with conform set the mesh follows its outline (the only way the mesher
        /// embeds).
        /// </summary>
        public void AddEmbed(SubMeshArea sub, bool conform)
        {
            mEmbeds.Add(sub);
        }

        public void AddHole(IPolygon3D hole)
        {
            mHoles.Add(hole);
        }

        /// <summary>Points the mesh must have nodes at; those in a hole or off the area are dropped.</summary>
        public void AddInteriorConstraintPoints(IEnumerable<IPoint3D> points)
        {
            mPoints.AddRange(points);
        }
    }
}
