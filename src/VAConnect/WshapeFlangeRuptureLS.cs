/*
 * Computes the flange tension rupture check for a W-shape beam with bolt holes in its flange, and
 * exposes every intermediate value as a property for the report and summary. The constructor does
 * all the work once. It copies section and bolt data, then derives the gross and net flange areas,
 * an elastic section modulus and the nominal moment. It decides whether rupture governs by
 * comparing Fu·Afn with Yt·Fy·Afg. Only when it governs does it set demand, nominal capacity and
 * unity and pick the first report template; otherwise unity is 0 and the second template is used.
 */
using System;
using System.ComponentModel;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Units;

namespace IXRARIX.VAConnect
{
    [DisplayName("Tension Rupture")]
    [Summary("LoadKey", "Afg", "Afn", "Fu", "Sx", "Yt", "Mn", "Ru", "PhiTimesCapacity", "UnityValue")]
    public class WshapeFlangeRuptureLS : BaseLS
    {
        private readonly string mReportPath;
        private readonly double mFy, mFu, mFuAfn, mYtFyAfg, mBeamDepth, mBf, mTf, mTw;
        private readonly int mHoleCount;
        private readonly double mHoleDia, mYt, mAfg, mAfn, mSx, mMn;
        private readonly bool mLimitStateApplies;
        private readonly double mUnity;
        private readonly bool mHasRealDemand;
        private readonly string mElement;

        protected override string mLocalReportPath
        {
            get { return mReportPath; }
        }

        public WshapeFlangeRuptureLS(
            string element,
            Beam beam,
            BoltGroup bolts,
            double demand, string loadset, string loadcombo, int loadkey
        )
            : base(loadset, loadcombo, loadkey)
        {
            mElement = element;
            mFy = beam.Fy;
            mFu = beam.Fu;
            mBeamDepth = beam.Depth;
            mBf = beam.FlangeWidth;
            mTf = beam.FlangeThickness;
            mTw = beam.WebThickness;
            // CountY is the number of holes deducted from the flange area in Afn.
            mHoleCount = bolts.CountY;
            mHoleDia = Spec.CalcStandardHoleDiameter(bolts.Typical.Size, true);

            // Applies depends only on a positive demand; whether rupture governs is decided
            // separately in LimitStateApplies.
            Applies = demand > 0.0;

            Debugging.AssertObject(beam, "beam sent to WshapeTensionFlangeHolesLS");
            Debugging.AssertObject(bolts, "bolts sent to WshapeTensionFlangeHolesLS");

            Debugging.AssertCondition(Fy > 0.0, "Fy must be positive");
            Debugging.AssertCondition(Fu > 0.0, "Fy must be positive");
            Debugging.AssertCondition(Tf > 0, "flange thickness must be positive");
            Debugging.AssertCondition(Tw > 0, "Web thickness must be positive");
            Debugging.AssertCondition(BeamDepth > 0, "beam depth must be positive");
            Debugging.AssertCondition(HoleCount >= 1, "hole count cannot be less than one");

            // Example: Fy 50 and Fu 65 give a ratio of 0.77, so Yt is 1.0; Fy 65 and Fu 80 give
            // 0.81, so Yt is 1.1.
            mYt = Fy / Fu <= 0.8 ? 1.0 : 1.1;
            mAfg = Tf * Bf;
            // Example: bf 8 and tf 0.5 give Afg 4.0; two holes of 0.8125 remove 2 x 0.8125 x 0.5 =
            // 0.8125, leaving Afn 3.1875.
            mAfn = Afg - HoleCount * HoleDia * Tf;
            // Elastic section modulus of the beam idealized as three rectangles. Each flange
            // contributes its own inertia plus its area times the squared distance from mid-depth
            // to the flange centroid, the web between the flanges is added, and the total is
            // divided by half the depth; fillets are not included.
            mSx = (2.0 * (Bf*Math.Pow(Tf,3.0)/12.0 + Afg*Math.Pow(0.5*(BeamDepth-Tf),2.0)) + Tw*Math.Pow(BeamDepth-2.0*Tf,3.0)/12.0) / (0.5*BeamDepth);
            // Scales the rupture stress Fu on the net area by Sx/Afg to give a moment.
            mMn = Fu * Afn * Sx / Afg;

            mFuAfn = Fu * Afn;
            mYtFyAfg = Yt * Fy * Afg;
            // Rupture governs only when Fu·Afn < Yt·Fy·Afg. With the numbers above and Yt 1.0, 65
            // x 3.1875 = 207.2 exceeds 50 x 4.0 = 200, so it does not apply; a third hole gives
            // Afn 2.78125 and 180.8, so it does.
            mLimitStateApplies = FuAfn < YtFyAfg;

            // Phi is set before the branch, so it holds 0.9 in both outcomes.
            Phi = 0.9;
            if (LimitStateApplies)
            {
                mHasRealDemand = true;
                Demand = demand;
                // Dividing the moment by the beam depth turns it into a flange force, in the same
                // units as the force demand Ru.
                NominalCapacity = Mn / BeamDepth;
                mUnity = Demand / (Phi * NominalCapacity);

                mReportPath = "IXRARIX.VAConnect.Design.Steel.LimitStates.WshapeFlangeRuptureLS1.rdlc";
            }
            else
            {
                mReportPath = "IXRARIX.VAConnect.Design.Steel.LimitStates.WshapeFlangeRuptureLS2.rdlc";
                mHasRealDemand = false;
                // Demand and NominalCapacity are not assigned on this branch, and HasRealDemand is
                // false.
                mUnity = 0.0;
            }
        }

        #region Report's Data Fields
        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.STRESS_UNIT)]
        public double Fy { get { return mFy; } }
        [Units(ETUnit.STRESS_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double Fu { get { return mFu; } }
        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.FORCE_UNIT)]
        public double FuAfn { get { return mFuAfn; } }
        [Units(ETUnit.FORCE_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double YtFyAfg { get { return mYtFyAfg; } }
        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        public double BeamDepth { get { return mBeamDepth; } }
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double Bf { get { return mBf; } }
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double Tf { get { return mTf; } }
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double Tw { get { return mTw; } }
        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.UNITLESS_UNIT)]
        public int HoleCount { get { return mHoleCount; } }
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double HoleDia { get { return mHoleDia; } }
        [Units(ETUnit.UNITLESS_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double Yt { get { return mYt; } }
        [Units(ETUnit.AREA_SMALL_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double Afg { get { return mAfg; } }
        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.AREA_SMALL_UNIT)]
        public double Afn { get { return mAfn; } }
        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.SECTION_MODULUS_UNIT)]
        public double Sx { get { return mSx; } }
        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.MOMENT_UNIT)]
        public double Mn { get { return mMn; } }
        public bool LimitStateApplies { get { return mLimitStateApplies; } }
        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.FORCE_UNIT)]
        public double Ru { get { return Demand; } }
        [Format(ETUnitFormat.NICE_UNIT)]
        [DisplayName("ϕRn")]
        [Units(ETUnit.FORCE_UNIT)]
        public double PhiTimesCapacity { get { return Strength; } }
        [DisplayName("Unity")]
        public override double UnityValue { get { return mUnity; } }
        public override bool HasRealDemand { get { return mHasRealDemand; } }
        public string Element { get { return mElement; } }
        #endregion

        public override string Title
        {
            get { return BuildTitle(Element); }
        }

        /// <summary>
        /// Static, so a title can be built from an element name without constructing the limit
        /// state; Title uses it for instances.
        /// </summary>
        public static string BuildTitle(string element)
        {
            return "Tension Rupture - " + element;
        }
    }
}
