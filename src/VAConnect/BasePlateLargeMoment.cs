/*
 * Checks a column base plate under axial compression with a large moment and, if the plate is big
 * enough, finds the bearing length, the plate bending moments, the anchor-rod tension and the
 * tension in each bolt. The constructor stores the bearing stress and then runs analyze once, so
 * every result property keeps the values fixed at construction. For weak-axis bending the plate
 * dimensions and cantilevers are swapped before the calculation, and the two cantilever moments
 * are swapped back after it. If the size check fails, the moment and stress results are set to
 * double.MaxValue and the report uses an inadequate-size layout.
 */
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Units;
using System;
using System.ComponentModel;
using System.Resources;
using System.Linq;

namespace IXRARIX.VAConnect
{
    public class BasePlateLargeMoment : DGBaseAnalysis
    {
        /// <summary>
        /// Bearing stress supplied by the caller and asserted positive; it is used as the stress
        /// fpu and, multiplied by B, as the bearing force per unit length.
        /// </summary>
        private readonly double mPhiFpn;
        private bool mYComparison;
        /// <summary>
        /// Set to true in analyze before the size check, and to false only when that check fails.
        /// </summary>
        private bool mIsAdequateSize;

        // internal values set during analysis
        private double mBasePlatef;
        private double mBearingLength;
        private double mX;
        private double mEffectiveWidth;
        private double mEccentricity;

        // for reporting purposes
        private double mCompLeft;
        private double mCompRight;
        private double mTu;
        
        private bool mIsWeakBending
        {
            get
            {
                return mLoad.IsWeakBending;
            }
        }

        private bool mIsNegativeMoment
        {
            get
            {
                return mLoad.IsNegativeMoment;
            }
        }

        /// <summary>
        /// Picks one of four report layouts: strong or weak bending, each with an inadequate-size
        /// variant that is used when mIsAdequateSize is false.
        /// </summary>
        protected override string mLocalReportPath
        {
            get
            {
                string lMomentOption = "IXRARIX.VAConnect.Design.Steel.BasePlate.DesignGuideOne.BaseplateLargeMomentStrong.rdlc";
                if (mIsWeakBending)
                {
                    lMomentOption = "IXRARIX.VAConnect.Design.Steel.BasePlate.DesignGuideOne.BaseplateLargeMomentWeak.rdlc";
                    if (!mIsAdequateSize)
                        lMomentOption = "IXRARIX.VAConnect.Design.Steel.BasePlate.DesignGuideOne.BaseplateLargeMomentWeakIA.rdlc";
                }
                else if (!mIsAdequateSize)
                    lMomentOption = "IXRARIX.VAConnect.Design.Steel.BasePlate.DesignGuideOne.BaseplateLargeMomentStrongIA.rdlc";
                return lMomentOption;
            }
        }
        /// <summary>
        /// analyze runs last so that mPhiFpn is already set; isWeakBending is only asserted against
        /// the load's own flag and not stored.
        /// </summary>
        public BasePlateLargeMoment(bool isWeakBending, DesignGuideConnection connection, DesignGuideLoad load, double phiFpn) : base(connection, load)
        {
            Debugging.AssertCondition(phiFpn > 0, "phiFpn must be greater than zero in BasePlateLargeMoment");
            mPhiFpn = phiFpn;
            Debugging.AssertCondition(mIsWeakBending == isWeakBending, "the load and the classification don't match in BasePlateLargeMoment");
            analyze();
        }

        private void analyze()
        {
            mEccentricity = mLoad.EccentricityN;
            double N = mConnection.BasePlateN;
            double B = mConnection.BasePlateB;
            double m = mConnection.BasePlate_m;
            double n = mConnection.BasePlate_n;
            double basePlatePu = mLoad.Pu_DGConvention;

            Debugging.AssertCondition(basePlatePu > 0, "should be compression here.");

            // Weak bending swaps the N/B and m/n pairs, so the rest of the method works in one
            // frame for both axes.
            if (mIsWeakBending)
            {
                mEccentricity = mLoad.EccentricityB;
                N = mConnection.BasePlateB;
                B = mConnection.BasePlateN;
                m = mConnection.BasePlate_n;
                n = mConnection.BasePlate_m;
            }

            // The sign is dropped because mIsNegativeMoment already chooses which side is in
            // tension.
            mEccentricity = Math.Abs(mEccentricity);

            TensionSideInfo tensionSideInfo = mConnection.TensionSideInfo(mIsWeakBending, mIsNegativeMoment);
            mBasePlatef = tensionSideInfo.f;
            double PhiFpB = mPhiFpn * B;


            // Example: f = 10 and N = 20 give CompLeft = (10 + 10)² = 400; Pu = 100, e = 15 and
            // PhiFpB = 20 give CompRight = 2·100·25/20 = 250.
            mCompLeft = Math.Pow(mBasePlatef + N / 2, 2);
            mCompRight = 2 * basePlatePu * (mEccentricity + mBasePlatef) / PhiFpB;

            mIsAdequateSize = true;
            // When CompLeft is smaller, the square root below would be of a negative number, so no
            // real bearing length exists and the plate is too small.
            if (mCompLeft < mCompRight)
            {
                mIsAdequateSize = false;
                mMuTension = double.MaxValue;
                mMum = double.MaxValue;
                mMun = double.MaxValue;
                mFpu = double.MaxValue;
                return;
            }

            // These are the two roots f + N/2 ± √(CompLeft − CompRight); in the example they are
            // 20 ± 12.25, and the smaller one, about 7.75, is used as Y.
            double yOption1 = Math.Sqrt(mCompLeft) + Math.Sqrt(mCompLeft - mCompRight);
            double yOption2 = Math.Sqrt(mCompLeft) - Math.Sqrt(mCompLeft - mCompRight);

            mBearingLength = Math.Min(yOption1, yOption2);
            Debugging.AssertCondition(mBearingLength > 0, "Y should be a positive value");

            // The full bearing stress is taken over the whole bearing length Y.
            mFpu = mPhiFpn;
            mMun = mFpu * Math.Pow(n, 2) / 2;
            // If Y reaches past the m cantilever, the full cantilever is loaded; otherwise only
            // length Y is loaded, with its resultant at m − Y/2 from the cantilever root.
            mYComparison = mBearingLength >= m;
            if (mYComparison)
                mMum = mFpu * Math.Pow(m, 2) / 2;
            else
                mMum = mFpu * mBearingLength * (m - mBearingLength / 2);

            // The m and n cantilevers were swapped above, so the moments are swapped back to match
            // the connection's own m and n.
            if (mIsWeakBending) // need to switch these if weak bending
            {
                double temp = mMum;
                mMum = mMun;
                mMun = temp;
            }

            mX = tensionSideInfo.x;
            // The bearing force minus the axial load; in the example 20·7.75 − 100 = 55, which
            // must be positive for the bolts to be in tension.
            mTu = PhiFpB * mBearingLength - basePlatePu;
            Debugging.AssertCondition(mTu > 0, "should be a tension force if we are here");

            mEffectiveWidth = tensionSideInfo.EffectiveWidth;
            // Anchor tension times the moment arm x, spread over the effective plate width, gives
            // the plate moment per unit width on the tension side.
            mMuTension = mTu * mX / mEffectiveWidth;

            var tensionBolts = mConnection.TensionSideInfo(mIsWeakBending, mIsNegativeMoment).Bolts;
            int boltsCount = tensionBolts.Count();
            Debugging.AssertCondition(boltsCount > 1, "should always be at least two tension bolts in SetTensionBolts()");

            // The tension is shared equally, for example 55 split over two bolts gives 27.5 each.
            double tensionPerBolt = mTu / boltsCount;

            foreach (var bolt in tensionBolts)
            {
                mTensionBolts.Add(new DesignGuideAnchorBolt(bolt, tensionPerBolt));
            }
        }

        public bool YComparison
        {
            get { return mYComparison; }
        }

        /// <summary>
        /// Report text for the Y against m comparison, taken from YComparison.
        /// </summary>
        public string YmString
        {
            get
            {
                string comparison = "Y < m";
                if (this.YComparison)
                    comparison = "Y ≥ m";
                return comparison;
            }
        }
        public string YnString
        {
            get
            {
                string comparison = "Y < n";
                if (this.YComparison)
                    comparison = "Y ≥ n";
                return comparison;
            }
        }
        [Units(ETUnit.LENGTH_SMALL_UNIT), Description("Length of pedestal"), Format(ETUnitFormat.NICE_UNIT)]
        public double BasePlateB { get { return mConnection.BasePlateB; } }
        [Units(ETUnit.LENGTH_SMALL_UNIT), Description("Width of pedestal"), Format(ETUnitFormat.NICE_UNIT)]
        public double BasePlateN { get { return mConnection.BasePlateN; } }
        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [Description("Distance from centerline to anchor bolt row")]
        public double BasePlatef { get { return mBasePlatef; } }

        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [Description("Depth of column")]
        public double ColumnD { get { return mConnection.ColumnD; } }

        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [Description("Width of column")]
        public double ColumnB { get { return mConnection.ColumnB; } }

        [DisplayName("α")]
        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.UNITLESS_UNIT)]
        [Description("Depth reduction factor")]
        public double DepthReductionFactor { get { return mConnection.DepthReductionFactor; } }

        [DisplayName("γ")]
        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.UNITLESS_UNIT)]
        [Description("Width reduction factor")]
        public double WidthReductionFactor { get { return mConnection.WidthReductionFactor; } }

        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [Description("Critical cantilever dimension in N direction")]
        public double BasePlate_m { get { return mConnection.BasePlate_m; } }

        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [Description("Critical cantilever dimension in B direction")]
        public double BasePlate_n { get { return mConnection.BasePlate_n; } }

        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [Description("Uniform bearing stress length")]
        public double BearingLength { get { return mBearingLength; } }

        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [Description("Effective moment arm for tension anchor")]
        public double X { get { return mX; } }

        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [Description("Effective width for tension anchor causing bending")]
        public double EffectiveWidth { get { return mEffectiveWidth; } }

        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [Description("Load eccentricity")]
        public double Eccentricity { get { return mEccentricity; } }

        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.FORCE_UNIT)]
        [Description("Factored axial load")]
        public double Pu { get { return mLoad.Pu_DGConvention; } }

        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.AREA_SMALL_UNIT)]
        [Description("Value from left side of comparison")]
        public double CompLeft { get { return mCompLeft; } }

        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.AREA_SMALL_UNIT)]
        [Description("Value from right side of comparison")]
        public double CompRight { get { return mCompRight; } }

        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.FORCE_UNIT)]
        [Description("Total tension force in anchor rods")]
        public double Tu { get { return mTu; } }
    }
}
