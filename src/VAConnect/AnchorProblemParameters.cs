/*
 * Carries the five inputs of one anchor check (ACI design settings, load, bolt, geometry and
 * concrete) as a single argument for the limit-state constructors. The references are fixed once
 * built, but the objects they point to, such as the load's public fields, can still be changed.
 */
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;

namespace IXRARIX.VAConnect
{
    public class AnchorProblemParameters
    {
        private readonly AnchorACIDesignClass anchorDesign;
        private readonly AnchorLoadClass load;
        private readonly AnchorBoltClass bolt;
        private readonly AnchorGeometryClass geometry;
        private readonly AnchorConcreteClass concrete;

        /// <summary>
        /// No null checks happen here; AnchorageLS asserts only that Load is present when it is
        /// built from these parameters.
        /// </summary>
        public AnchorProblemParameters(AnchorACIDesignClass anchorDesign, AnchorLoadClass load, AnchorBoltClass bolt, AnchorGeometryClass geometry, AnchorConcreteClass concrete)
        {
            this.anchorDesign = anchorDesign;
            this.load = load;
            this.bolt = bolt;
            this.geometry = geometry;
            this.concrete = concrete;
        }

        public AnchorACIDesignClass AnchorDesign => anchorDesign;

        public AnchorLoadClass Load => load;

        public AnchorBoltClass Bolt => bolt;

        public AnchorGeometryClass Geometry => geometry;

        public AnchorConcreteClass Concrete => concrete;
    }
}
