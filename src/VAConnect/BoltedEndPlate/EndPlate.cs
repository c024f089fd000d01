using System;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;

namespace IXRARIX.VAConnect.BoltedEndPlate
{
    /// <summary>
    /// Represents an end plate for the "Unstiffened Extended Single Plate" and "Extended Single Plate" connection types.
    /// </summary>
    public class EndPlate : ModelObject
    {
        readonly Lazy<IPolygon3D> mSideGeometry;
        readonly Lazy<IPolygon3D> mEndGeometry;
        private readonly string mName;
        private readonly double mLengthX;
        private readonly double mLengthY;
        private readonly double mThickness;
        private readonly double mFy;
        private readonly double mFu;

        /// <summary>
        /// The geometry when viewed from the plate side.
        /// </summary>
        public IPolygon3D SideGeometry => mSideGeometry.Value;

        /// <summary>
        /// The geometry when viewed from the plate end.
        /// </summary>
        public IPolygon3D EndGeometry => mEndGeometry.Value;

        private readonly Stiffener mStiffener;

        /// <summary>
        /// Constructs a new instance of this class.
        /// </summary>
        /// <param name="selected">Whether or not this model object is selected in the interface.</param>
        /// <param name="name">The user defined name of the end plate.</param>
        /// <param name="lengthX">The side view length dimension of the end plate in units of {length}. Must be positive.</param>
        /// <param name="lengthY">The height of the end plate in units of {length}. Must be positive.</param>
        /// <param name="thickness">The thickness of the end plate in units of {length}. Must be positive.</param>
        /// <param name="fy">The yield strength of the end plate in units of {stress}. Must be positive.</param>
        /// <param name="fu">The ultimate strength of the end plate in units of {stress}. Must be positive.</param>
        /// <param name="stiffener">The end plate stiffener.</param>
        public EndPlate(bool selected, string name, double lengthX, double lengthY, double thickness, double fy, double fu, Stiffener stiffener)
            : base(selected)
        {
            Debugging.AssertString(name, "name sent to SteelPlate");
            mName = name;
            mLengthX = lengthX;
            mLengthY = lengthY;
            mThickness = thickness;
            mFy = fy;
            mFu = fu;
            mStiffener = stiffener;
            // The outlines are built lazily on first use and then cached, which is valid because
            // every field they read is readonly. TryConstructRectangle can return nothing for
            // dimensions it cannot use.
            mSideGeometry = new Lazy<IPolygon3D>(() => Polygon3D.TryConstructRectangle(-0.5 * Thickness, 0.5 * Thickness, -0.5 * LengthY, 0.5 * LengthY));
            // The end view uses the plate width by its height, centred on the local origin. For
            // example, LengthX 8 and LengthY 20 give a rectangle from -4 to 4 across and -10 to 10
            // up.
            mEndGeometry = new Lazy<IPolygon3D>(() => Polygon3D.TryConstructRectangle(-0.5 * LengthX, 0.5 * LengthX, -0.5 * LengthY, 0.5 * LengthY));
        }

        /// <summary>
        /// Converts this instance to an <see cref="EndPlateBuilder"/> instance.
        /// </summary>
        /// <param name="configuration">The connection configuration.</param>
        public EndPlateBuilder ToBuilder(Model.Configuration configuration)
        {
            return new EndPlateBuilder(this, configuration);
        }

        /// <summary>
        /// The user defined name of the end plate.
        /// </summary>
        public string Name => mName;

        /// <summary>
        /// The side view length dimension of the end plate in units of {length}. Must be positive.
        /// </summary>
        public double LengthX => mLengthX;

        /// <summary>
        /// The height of the end plate in units of {length}. Must be positive.
        /// </summary>
        public double LengthY => mLengthY;

        /// <summary>
        /// The thickness of the end plate in units of {length}. Must be positive.
        /// </summary>
        public double Thickness => mThickness;

        /// <summary>
        /// The yield strength of the end plate in units of {stress}. Must be positive.
        /// </summary>
        public double Fy => mFy;

        /// <summary>
        /// The ultimate strength of the end plate in units of {stress}. Must be positive.
        /// </summary>
        public double Fu => mFu;

        /// <summary>
        /// The end plate stiffener.
        /// </summary>
        public Stiffener Stiffener => mStiffener;

        /// <summary>
        /// Checks this instance for errors.
        /// </summary>
        public override string IsValid()
        {
            return
            CheckPositive(
                (LengthX, nameof(LengthX)),     // spec l, p155
                (LengthY, nameof(LengthY)),                        // spec h, p155
                (Thickness, nameof(Thickness)),                    // spec tp, p151
                (Fy, nameof(Fy)),                                  // spec Fy, p159
                (Fu, nameof(Fu)))                                  // spec Fu, p151
                ??
                Stiffener?.IsValid();
        }
    }
}
