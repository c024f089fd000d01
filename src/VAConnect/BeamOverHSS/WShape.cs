/*
 * Stores an immutable beam section together with its column-end data. That data is whether a
 * stability stiffener is used, the distance from the column to the beam end, and which end the
 * column is at. A column counts as being at the beam end exactly when that distance is present.
 * IsValid compares the distance against half the cap plate depth.
 */
using IXRARIX.Core.Utility;

namespace IXRARIX.VAConnect.BeamOverHSS {

    /// <summary>
    /// Beam Immutable Code-side
    /// </summary>
    public class WShape : Beam {
        private readonly bool _hasStabilityStiffener;
        private readonly double? _distToEndOfBeam;
        private readonly bool _columnAtRightEnd;

        public WShape(bool selected, double depth, double tdim, double ft, double fb, double wt, double fy, double fu, bool hasStabilityStiffener, double? distToEndOfBeam, bool columnAtRightEnd)
            : base(selected, depth, tdim, ft, fb, wt, fy, fu, 1) {
            _hasStabilityStiffener = hasStabilityStiffener;
            _distToEndOfBeam = distToEndOfBeam;
            _columnAtRightEnd = columnAtRightEnd;
        }

        public WShapeBuilder ToBuilder() => new(this);

        public bool HasStabilityStiffener => this._hasStabilityStiffener;
        public double? DistToEndOfBeam => this._distToEndOfBeam;
        public bool ColumnAtRightEnd => this._columnAtRightEnd;
        /// <summary>
        /// A null distance is what marks "no column at end"; the prying checks rely on this before
        /// dereferencing the distance.
        /// </summary>
        public bool IsColumnAtEnd => this._distToEndOfBeam != null;

        /// <summary>
        /// With a null distance the lifted comparison is false, so the check passes. Distance 4
        /// against a half depth of 4.5 returns the message; equal values pass.
        /// </summary>
        public string? IsValid(double capPlateHalfDepth) =>
            this._distToEndOfBeam < capPlateHalfDepth
            ? "Distance to the end of the beam must be greater than half the depth of the cap plate."
            : null;
    }
}
