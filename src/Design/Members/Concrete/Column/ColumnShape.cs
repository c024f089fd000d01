using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.Design.Members.Concrete.Column
{
    /// <summary>
    /// A concrete column section with its bars. Rectangular: Width along Z, Depth along Y, from
    /// the corner at the origin. Round: Depth is the diameter, and Width equals it. The bar
    /// centres lie the cover, the confinement bar and half a bar in from the faces.
    /// </summary>
    public sealed class ConcreteColumnShape
    {
        public ConcreteColumnShape(bool isRectangleShape, double depth, double width, double cover, IColumnReinforcement reinforcement)
        {
            IsRectangleShape = isRectangleShape;
            Depth = depth;
            Width = isRectangleShape ? width : depth;
            Cover = cover;
            Reinforcement = reinforcement;
        }

        public bool IsRectangleShape { get; }
        public double Depth { get; }
        public double Width { get; }
        public double Cover { get; }
        public IColumnReinforcement Reinforcement { get; }

        /// <summary>
        /// From a face to the centre of the bars next to it.
        /// </summary>
        private double EdgeToBar => Cover + Rebar.RebarDiameter(Reinforcement.ConfinementSize) + Rebar.RebarDiameter(Reinforcement.BarSize) / 2;

        /// <summary>
        /// The centre-to-centre spacing of the bars on the faces across the width and across the
        /// depth; of a round pattern, the chord between neighbouring bars.
        /// </summary>
        private IEnumerable<double> Spacings()
        {
            if (Reinforcement is RectangularPattern rect)
            {
                yield return (Width - 2 * EdgeToBar) / (rect.ZIntermediateCount + 1);
                yield return (Depth - 2 * EdgeToBar) / (rect.YIntermediateCount + 1);
            }
            else
            {
                yield return 2 * Radius * Math.Sin(Math.PI / Reinforcement.TotalBarCount);
            }
        }

        private double Radius => Depth / 2 - EdgeToBar;

        public double SmallestBarSpacing() => Spacings().Min();

        public double LargestBarSpacing() => Spacings().Max();

        /// <summary>
        /// The bar centres (Y across the depth, Z across the width). A round pattern may be laid
        /// out with another number of bars than its own.
        /// </summary>
        public IEnumerable<IPoint3D> BarLocations(int? circleCountOverride = null)
        {
            double e = EdgeToBar;
            if (Reinforcement is RectangularPattern rect)
            {
                int nz = rect.ZIntermediateCount + 1;
                int ny = rect.YIntermediateCount + 1;
                for (int i = 0; i <= nz; i++)
                {
                    double z = e + i * (Width - 2 * e) / nz;
                    yield return new Point3D(0, e, z);
                    yield return new Point3D(0, Depth - e, z);
                }
                for (int j = 1; j < ny; j++)
                {
                    double y = e + j * (Depth - 2 * e) / ny;
                    yield return new Point3D(0, y, e);
                    yield return new Point3D(0, y, Width - e);
                }
            }
            else
            {
                int n = circleCountOverride ?? Reinforcement.TotalBarCount;
                for (int i = 0; i < n; i++)
                {
                    double angle = 2 * Math.PI * i / n;
                    yield return new Point3D(0, Depth / 2 + Radius * Math.Cos(angle), Depth / 2 + Radius * Math.Sin(angle));
                }
            }
        }
    }
}
