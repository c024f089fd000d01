/*
 * Base class for anchorage limit states. It copies the load set, combination and key from the
 * load, and starts each check with no controlling bolts, acting in the positive Z direction.
 * Derived classes are expected to fill in the controlling bolts, direction and sign. The display
 * properties format those values for reports.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;

namespace IXRARIX.VAConnect
{
    public abstract class AnchorageLS : BaseLS
    {
        protected List<AnchorGeometryBolt> mControllingBolts;
        protected Cartesian mDirection;
        protected bool mIsPositive;

        /// <summary>
        /// The parameter object is asserted before Load is read from it. The Load itself is
        /// asserted in ConstructMe.
        /// </summary>
        protected AnchorageLS(AnchorProblemParameters designInfo)
        {
            Debugging.AssertObject(designInfo, "designInfo sent to AnchorageLS");
            var load = designInfo.Load;
            ConstructMe(load);        
        }

        /// <summary>
        /// This overload serves callers that hold only a load, such as the bars-prevent-breakout
        /// shear path.
        /// </summary>
        protected AnchorageLS(AnchorLoadClass load)
        {
            ConstructMe(load);
        }

        private void ConstructMe(AnchorLoadClass load)
        {
            Debugging.AssertObject(load, "load sent to AnchorageLS");

            this.LoadSet = load.LoadSet;
            this.LoadCombination = load.LoadCombination;
            this.LoadKey = load.LoadKey;
            mControllingBolts = new List<AnchorGeometryBolt>();
            mDirection = Cartesian.Z;
            mIsPositive = true;
        }

        public IEnumerable<AnchorGeometryBolt> ControllingBolts => mControllingBolts;

        /// <summary>
        /// Returns "none" when no bolts are listed, the bare name for one bolt, and otherwise the
        /// names sorted and comma-joined, so B2 and B1 give "B1, B2".
        /// </summary>
        public string ControllingBoltNames
        {
            get
            {
                string str = "none";
                if (mControllingBolts.Count > 0)
                {
                    if (mControllingBolts.Count > 1)
                    {
                        List<string> names = new List<string>();
                        foreach (AnchorGeometryBolt bolt in mControllingBolts)
                        {
                            names.Add(bolt.Name);
                        }
                        names.Sort();
                        str = string.Join(", ", names);
                    }
                    else
                        str = mControllingBolts[0].Name;
                }
                return str;
            }
        }

        public Cartesian Direction => mDirection;

        /// <summary>
        /// Gives text such as "X Direction".
        /// </summary>
        public string CartesianDirection => mDirection.ToString() + " Direction";

        public bool IsPositiveDirection => mIsPositive;
    }
}
