using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;

namespace IXRARIX.VAConnect
{
    public class AnchorLoadClass
    {
        /// <summary>
        /// When true, shear gets the 1.3 load combination factor.
        /// </summary>
        public bool ContainsSeismicLoads; //used to determine the load combination factor (1.3 for shear overstrength)

        public bool categoryCOrHigher;// From ASCE 7-16 Table 11.2-1, value is 1.3 for STI cat D/E/F

        /// <summary>
        /// Total anchor tension load is nZ * AnchorArea
        /// </summary>
        public double nZ; //normal stress for each anchor.
        public double vX;//total shear transfer force in x direction
        public double vY;//total shear transfer force in y direction

        public string LoadCombination;
        public string LoadSet;
        public int LoadKey;

        /// <summary>
        /// Fixed loads vX = 3, vY = 3 and nZ = 10 for test runs; load set, combination and key stay
        /// null or zero.
        /// </summary>
        public AnchorLoadClass(bool containsSeismic)
        {
            this.vX = 3.0; // As stated in pdf for tests.
            this.vY = 3.0; // As stated in pdf for tests.
            this.nZ = 10.0;// As stated in pdf for tests.
            this.categoryCOrHigher = false;
            this.ContainsSeismicLoads = containsSeismic;
        }

        public AnchorLoadClass(string loadset, string loadcombo, int loadkey, bool containsSeismic, bool catCorHigher)
        {
            this.LoadCombination = loadcombo;
            this.LoadSet = loadset;
            this.LoadKey = loadkey;
            this.ContainsSeismicLoads = containsSeismic;
            this.categoryCOrHigher = catCorHigher;
        }
        /// <summary>
        /// Returns 0 for any direction other than X, Y or Z.
        /// </summary>
        public double Force(Cartesian direction)
        {
            double value = 0.0;
            switch (direction)
            {
                case Cartesian.X:
                    value = this.vX;
                    break;
                case Cartesian.Y:
                    value = this.vY;
                    break;
                case Cartesian.Z:
                    value = this.nZ;
                    break;
            }
            return value;
        }

        /// <summary>
        /// Shares the total force by bolt count; e.g. 2 of 8 bolts with vX = 3 gives 0.75. A zero
        /// totalBoltCount divides by zero.
        /// </summary>
        public double Force(IEnumerable<AnchorGeometryBolt> bolts, Cartesian direction, int totalBoltCount)
        {
            Debugging.AssertObject(bolts, "bolts sent to Force");
            Debugging.AssertCondition(bolts.Count() > 0, "should be some bolts here");
            return (bolts.Count() * Force(direction)) / totalBoltCount;
        }
        /// <summary>
        /// In case 3 the group takes the whole force instead of its bolt-count share.
        /// </summary>
        public double Force(IEnumerable<AnchorGeometryBolt> bolts, Cartesian direction, int totalBoltCount, bool case3)
        {
            double force = 0.0;
            if(!case3)//if NOT case 3
                force = Force(bolts, direction, totalBoltCount);
            else//IS case 3
                force = Force(direction);
            return force;
        }
    }
}
