/*
 * Describes a planar section as a number of outer outlines and holes. IShapeOutline holds the
 * counts, and the two derived interfaces return each part by number, as a polygon or as a sequence
 * of 2D arcs.
 */
using System.Collections.Generic;
using IXRARIX.Data.Shapes;
namespace IXRARIX.Data.Shapes
{
    public interface IShapeOutline
    {
        int Outlines { get; }
        int Holes { get; }
    };
    public interface IShapePolygons : IShapeOutline
    {
        IXRARIX.Core.Interfaces.IPolygon3D OutlinePolygon(int partNumber);
        IXRARIX.Core.Interfaces.IPolygon3D HolePolygon(int partNumber);
    }
    public interface IShapeArcs : IShapeOutline
    {
        /// <summary>
        /// Returns a part as arcs instead of a polygon, so curved edges such as fillets can be kept
        /// as arcs.
        /// </summary>
        IEnumerable<IXRARIX.Core.Geometry.IArc2D> Outline(int partNumber);
        IEnumerable<IXRARIX.Core.Geometry.IArc2D> Hole(int partNumber);
    }
}
