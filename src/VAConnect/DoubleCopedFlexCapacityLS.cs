/*
 * Computes the nominal flexural capacity of a beam coped at both flanges, all inside the
 * constructor. The sign of the demand decides which cope is the tension side and which is the
 * compression side, and those values give Lb and Cb. The ratio Lb*Ho/t^2 is compared with two
 * Fy-based limits to pick the plastic moment, an inelastic buckling moment or an elastic buckling
 * moment, each capped at Mp, along with the matching equation label. A text summary is built last
 * and returned through Details.
 */
using IXRARIX.Core.Utility;
using IXRARIX.Core.Units;
using System.Collections.Generic;
using System;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.VAConnect
{
    public class DoubleCopedFlexCapacityLS : CopedFlexuralCapacityBaseLS
    {
        /// <summary>
        /// Appears only in the Mlb2 expression. The constants 2320 and 55100 below equal 0.08 and
        /// 1.9 times this value, which matches the report labels.
        /// </summary>
        private const double E = 29000.0;

        #region Fields
        private readonly double mDcTens;
        private readonly double mDcComp;
        private readonly double mCtens;
        private readonly double mCcomp;
        private readonly double mLb;
        private readonly double mCb;
        private readonly string mCbEqn;
        private readonly string mEqn;
        private readonly double mLimitValue;
        private readonly double mLimitCheck1;
        private readonly double mLimitCheck2;
        private readonly string mDetails;
        #endregion Fields

        /// <summary>
        /// Switches to the does-not-apply report template when Applies is false.
        /// </summary>
        protected override string mLocalReportPath
        {
            get
            {
                if (!Applies)
                    return "IXRARIX.VAConnect.Design.Steel.LimitStates.DoesNotApplyLS.rdlc";
                return "IXRARIX.VAConnect.Design.Steel.LimitStates.DoubleCopedFlexCapacityLS.rdlc";
            }
        }

        public DoubleCopedFlexCapacityLS(string element, CopedBeam beam, double demandY, string loadset, string loadcombo, int loadkey)
            : base(element, beam, demandY, loadset, loadcombo, loadkey)
        {
            // A negative demandY makes beam.Cb and beam.Dcb the tension-side values; zero or
            // positive makes beam.Ct and beam.Dct the tension side. These four fields must be set
            // before the next lines read them through the properties.
            mCtens = demandY < 0 ? beam.Cb : beam.Ct;
            mCcomp = demandY < 0 ? beam.Ct : beam.Cb;

            mDcTens = demandY < 0 ? beam.Dcb : beam.Dct;
            mDcComp = demandY < 0 ? beam.Dct : beam.Dcb;

            // When the tension cope is at least as long, Lb is the compression cope length;
            // otherwise it is the average of the two. For example, Ctens 4 and Ccomp 6 give Lb 5
            // and label 9-22.
            mLb = (Ctens >= Ccomp) ? Ccomp : 0.5*(Ccomp + Ctens);
            // Cb has a floor of 1.84. With Lb 4, Depth 12 and DcComp 1.5, (3 + ln(1/3)) * 0.875 is
            // about 1.66, so 1.84 is used.
            mCb = (Ctens >= Ccomp) ? Math.Max((3 + Math.Log(Lb / Depth)) * (1 - DcComp / Depth), 1.84) : Math.Max((Ctens / Ccomp) * (3 + Math.Log(Lb / Depth)) * (1 - DcComp / Depth), 1.84);
            mCbEqn = (Ctens >= Ccomp) ? "9-21" : "9-22";

            // define the AISC limit state section properties
            double Zg = Thickness * Math.Pow(Ho, 2) / 4;   // Plastic Section Modulus (in.^3)
            double Zn = Thickness * Math.Pow(Ho, 2) / 6;   // Elastic Section Modulus (in.^3)
            double ltb = 55100.0 * Cb / (Lb * Ho / Math.Pow(Thickness, 2));
            double My = Fy * Zn;
            double Mp = Math.Min(Fy * Zg, 1.5 * Fy * Zn); // Plastic Bending Moment (kip-in)
            // Both buckling moments are capped at Mp, so NominalCapacity never exceeds Mp.
            double Mlb2 = Math.Min(Cb * (1.52 - 0.274 * (Lb * Ho / Math.Pow(Thickness, 2)) * Fy / E) * My, Mp);
            double Mu = Math.Min(ltb * Zn, Mp); // Critical Lateral Torsion Buckling (kips-in)

            mLimitValue = Lb * Ho / Math.Pow(Thickness, 2);
            mLimitCheck1 = 2320.0 / Fy;
            mLimitCheck2 = 55100.0 / Fy;
            // Uses the same thresholds as NominalCapacity below, so the label and the value stay
            // consistent. For Fy 50 the limits are 46.4 and 1102.
            mEqn = (LimitValue <= LimitCheck1) ? "F11-1" : (LimitValue <= LimitCheck2) ? "F11-2" : "F11-4";

            NominalCapacity = (LimitValue <= LimitCheck1) ? Mp
                                        : (LimitValue <= LimitCheck2) ? Mlb2
                                        : Mu;

            // Report the limit state calc details.
            mDetails = GetDetails();
        }

        /// <summary>
        /// Joins one line per reported value with the platform newline, ending with the equation
        /// label and Phi.
        /// </summary>
        private string GetDetails()
        {
            IEnumerable<string> strs =
                new string[]
                {
                    ReportLine("Lb", ETUnit.LENGTH_SMALL_UNIT, Lb),
                    ReportLine("Cb", ETUnit.LENGTH_SMALL_UNIT, Cb),
                    ReportLine("Lb*d/t^2", ETUnit.UNITLESS_UNIT, LimitValue),
                    ReportLine("0.08*E/Fy", ETUnit.UNITLESS_UNIT, LimitCheck1),
                    ReportLine("1.9*E/Fy", ETUnit.UNITLESS_UNIT, LimitCheck2),
                    "Controlling Mn Equation " + Eqn,
                    "ϕ = " + Phi
                }.Enumerate();

            return string.Join(Environment.NewLine, strs);
        }

        /// <summary>
        /// Formats "name = value", with the value shown in the given unit.
        /// </summary>
        internal static string ReportLine(string name, ETUnit unit, double value)
        {
            return name + " = " + Unit.report(unit, value, 0, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
        }

        #region Properties
        [Units(ETUnit.LENGTH_SMALL_UNIT), Format(ETUnitFormat.NICE_UNIT)]
        public double DcTens { get { return mDcTens; } }

        [Units(ETUnit.LENGTH_SMALL_UNIT), Format(ETUnitFormat.NICE_UNIT)]
        public double DcComp { get { return mDcComp; } }

        [Units(ETUnit.LENGTH_SMALL_UNIT), Format(ETUnitFormat.NICE_UNIT)]
        public double Ctens { get { return mCtens; } }

        [Units(ETUnit.LENGTH_SMALL_UNIT), Format(ETUnitFormat.NICE_UNIT)]
        public double Ccomp { get { return mCcomp; } }

        [Units(ETUnit.LENGTH_SMALL_UNIT), Format(ETUnitFormat.NICE_UNIT)]
        public double Lb { get { return mLb; } }

        public double Cb { get { return mCb; } }

        public string CbEqn { get { return mCbEqn; } }

        public string Eqn { get { return mEqn; } }

        [System.ComponentModel.DisplayName("Lb*d/t^2")]
        public double LimitValue { get { return mLimitValue; } }

        public double LimitCheck1 { get { return mLimitCheck1; } }

        public double LimitCheck2 { get { return mLimitCheck2; } }

        public override string Details { get { return mDetails; } }
        #endregion Properties
    }
}
