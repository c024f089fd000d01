/*
 * Computes base plate bending demands for three column load cases: compression with small
 * eccentricity, concentric compression and concentric tension. It also defines an anchor bolt
 * record that carries a tension force. Each analysis class derives from DGBaseAnalysis and takes a
 * connection and a load. It does all its work in the constructor and writes results into inherited
 * fields (mFpu, mMum, mMun, mMunprime, mMuTension, mTensionBolts). The inputs and results are
 * exposed as unit-attributed properties for a report, whose embedded template path comes from
 * mLocalReportPath. The tension analysis fills mTensionBolts with DesignGuideAnchorBolt copies
 * that carry the per-bolt force.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.VAConnect.Properties;

namespace IXRARIX.VAConnect
{
#region BasePlateSmallMoment
    /// <summary>
    /// Handles eccentric compression where bearing is uniform over a length Y. For weak-axis
    /// bending it swaps N with B and m with n, so the strong-axis formulas serve both directions,
    /// and at the end it swaps the two moments back.
    /// </summary>
    public class BasePlateSmallMoment : DGBaseAnalysis
    {
        /// <summary>
        /// Absolute eccentricity in the bending direction chosen by the load.
        /// </summary>
        readonly double mEccentricity;
        /// <summary>
        /// Uniform bearing length Y, equal to N minus twice the eccentricity, in the swapped frame
        /// for weak bending.
        /// </summary>
        readonly double mY;
        /// <summary>
        /// True when Y reaches the cantilever length used as m in the calculation; for weak bending
        /// that is the connection's n.
        /// </summary>
        readonly bool mYComparison;

        /// <summary>
        /// Read from the load on every access; the constructor only asserts that its own argument
        /// agrees with it.
        /// </summary>
        bool mIsWeakBending =>mLoad.IsWeakBending;
        protected override string mLocalReportPath
        {
            get
            {
                // Strong-axis template by default; it is replaced only when the load bends about
                // the weak axis.
                string path = "IXRARIX.VAConnect.Design.Steel.BasePlate" +
                ".DesignGuideOne.BaseplateSmallMomentStrong.rdlc";
                if (mIsWeakBending)
                {
                    path = "IXRARIX.VAConnect.Design.Steel.BasePlate" +
                        ".DesignGuideOne.BaseplateSmallMomentWeak.rdlc";
                }
                return path;
            }
        }


        public BasePlateSmallMoment(bool isWeakBending,  
            DesignGuideConnection connection, DesignGuideLoad load):
            base(connection, load)
        {
            // The isWeakBending argument is used only for this check, and the direction actually
            // used always comes from the load.
            Debugging.AssertCondition(mIsWeakBending == isWeakBending,
                "bending direction doesn't match in BasePlateSmallMoment");

            mEccentricity = mLoad.EccentricityN;
            var calcBasePlateN = mConnection.BasePlateN;
            var calcBasePlateB = mConnection.BasePlateB;
            var calcBasePlate_m = mConnection.BasePlate_m;
            var calcBasePlate_n = mConnection.BasePlate_n;
            var localPu = mLoad.Pu_DGConvention;
            Debugging.AssertCondition(localPu >= 0,
                "should be compression in this function");
            // For weak bending, every N-direction quantity is taken from the B direction and the
            // reverse, so the code below stays written in terms of N, B, m and n.
            if (mIsWeakBending)
            {
                mEccentricity = mLoad.EccentricityB;

                calcBasePlateN = mConnection.BasePlateB;
                calcBasePlateB = mConnection.BasePlateN;
                calcBasePlate_m = mConnection.BasePlate_n;
                calcBasePlate_n = mConnection.BasePlate_m;
            }
            // Taking the absolute value makes the result independent of the moment's sign.
            mEccentricity = Math.Abs(mEccentricity);
            // Example: N = 20 and e = 3 give Y = 20 − 6 = 14.
            mY = calcBasePlateN - 2 * mEccentricity;

            // A non-positive product means e ≥ N/2 or a zero width, where uniform bearing over Y
            // does not exist and the division below would fail.
            Debugging.AssertCondition(calcBasePlateB * mY > 0,
                "zero check, BasePlateSmallMoment");
            // Uniform bearing stress over the B × Y area. Example: Pu = 140, B = 10 and Y = 14
            // give fpu = 140 / 140 = 1.
            mFpu = localPu / (calcBasePlateB * mY);
            // Cantilever moment per unit width over n, a full uniform load: fpu·n²/2.
            mMun = mFpu * Math.Pow(calcBasePlate_n, 2) / 2;

            // When bearing covers the whole m cantilever the full cantilever formula applies.
            // Otherwise only a block of length Y loads it, with its centroid at m − Y/2. Example
            // with fpu = 1 and m = 5: Y = 14 gives 25/2 = 12.5, while Y = 4 gives 4·(5 − 2) = 12.
            mYComparison = mY >= calcBasePlate_m;
            if (mYComparison)
                mMum = mFpu * Math.Pow(calcBasePlate_m, 2) / 2;
            else
                mMum = mFpu * mY * (calcBasePlate_m - mY / 2);
            // Undoes the earlier swap, so mMum again belongs to the connection's m and mMun to its
            // n.
            if (mIsWeakBending)
            {
                var storage = mMum;
                mMum = mMun;
                mMun = storage;
            }
        }

        public bool YComparison => mYComparison;
        /// <summary>
        /// Uses the same flag for both directions and only changes the symbol: m for strong
        /// bending, n for weak bending.
        /// </summary>
        public string YComparisonString
        {
            get
            {
                var comparison = YmString;
                if (mIsWeakBending)
                    comparison = YnString;
                return comparison;
            }
        }

        string YmString
        {
            get
            {
                var ret = "Y < m";
                if (YComparison)
                    ret = "Y ≥ m";
                return ret;
            }
        }
        string YnString
        {
            get
            {
                var ret = "Y < n";
                if (YComparison)
                    ret = "Y ≥ n";
                return ret;
            }
        }

        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        [Description("Load eccentricity")]
        public double Eccentricity => mEccentricity;

        [Units(ETUnit.FORCE_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        [Description("Factored axial load")]
        public double Pu => mLoad.Pu_DGConvention;

        /// <summary>
        /// These plate and cantilever properties return the connection's unswapped values even for
        /// weak bending, while BearingLength is in the swapped frame.
        /// </summary>
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        [Description("Length of pedestal")]
        public double BasePlateB => mConnection.BasePlateB;

        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        [Description("Width of pedestal")]
        public double BasePlateN => mConnection.BasePlateN;

        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        [Description("Depth of column")]
        public double ColumnD => mConnection.ColumnD;

        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        [Description("Width of column")]
        public double ColumnB => mConnection.ColumnB;

        [Units(ETUnit.UNITLESS_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        [DisplayName("α")]
        [Description("Depth reduction factor")]
        public double DepthReductionFactor => mConnection.DepthReductionFactor;

        [Units(ETUnit.UNITLESS_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        [DisplayName("γ")]
        [Description("Width reduction factor")]
        public double WidthReductionFactor => mConnection.WidthReductionFactor;

        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        [Description("Critical cantilever dimension in N direction")]
        public double BasePlate_m =>mConnection.BasePlate_m;

        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        [Description("Critical cantilever dimension in B direction")]
        public double BasePlate_n => mConnection.BasePlate_n;


        /// <summary>
        /// Y from the constructor.
        /// </summary>
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        [Description("Uniform bearing stress length")]
        public double BearingLength => mY;
    }
    #endregion BasePlateSmallMoment

#region ConcentricAxialCompression
    /// <summary>
    /// Handles concentric compression with uniform bearing over the whole plate, using the
    /// cantilevers m and n and the reduced yield-line distance λn'.
    /// </summary>
    public class ConcentricAxialCompression : DGBaseAnalysis
    {
        readonly double mPu;
        /// <summary>
        /// Factored bearing capacity supplied by the caller; it is used only in CalcX.
        /// </summary>
        readonly double mFpn;
        /// <summary>
        /// These fields are set by RunAnalysis and its helpers during construction.
        /// </summary>
        double mLambda;
        double mX;
        double mLambda_nprime;
        double mMaxLength;

        protected override string mLocalReportPath => 
            "IXRARIX.VAConnect.Design.Steel.BasePlate.DesignGuideOne" +
            ".ConcentricAxialCompression.rdlc";


        /// <summary>
        /// Requires a positive capacity and a compressive load; the analysis runs at once, so every
        /// property is ready after construction.
        /// </summary>
        public ConcentricAxialCompression(
            DesignGuideConnection connection, DesignGuideLoad load, 
            double phifpn) : base(connection, load)
        {
            Debugging.AssertCondition(phifpn > 0,
                "phifpn should be greater than zero in " +
                "ConcentricAxialCompression");
            mFpn = phifpn;
            Debugging.AssertCondition(mLoad.Pu_DGConvention > 0,
                "should be compression here");
            mPu = mLoad.Pu_DGConvention;
            RunAnalysis();
        }

        void RunAnalysis()
        {
            // Bearing stress spread over the whole plate area.
            mFpu = mPu / mConnection.BasePlateArea;
            // Must run before λn' is formed, because mLambda is read on the next line.
            CalcLambda();

            mLambda_nprime = mLambda * mConnection.BasePlate_nprime;
            // The largest of m, n and λn' is reported as the governing cantilever.
            mMaxLength = 
                DoubleUtility.Max(
                    new[]{mConnection.BasePlate_m, 
                        mConnection.BasePlate_n,
                        mLambda_nprime});
            // Moments per unit width are fpu·l²/2 for each of the three cantilever lengths.
            mMum = mFpu*Math.Pow(mConnection.BasePlate_m,2)/2;
            mMun = mFpu*Math.Pow(mConnection.BasePlate_n,2)/2;
            mMunprime = mFpu*Math.Pow(mLambda_nprime,2)/2;

        }

        
        /// <summary>
        /// Computes λ = 2√X / (1 + √(1 − X)) and caps it at 1. Example: X = 0.36 gives 1.2 / 1.8 ≈
        /// 0.667, and X = 0.64 gives 1.6 / 1.6 = 1.
        /// </summary>
        void CalcLambda()
        {
            CalcX();
            // Because X was clipped to at most 1, the value under the square root is never
            // negative.
            mLambda = 2 * Math.Sqrt(mX) / (1 + Math.Sqrt(1- mX));
            if (mLambda > 1)
                mLambda = 1;
        }

        /// <summary>
        /// Computes X = 4·d·b/(d + b)² · Pu/(φfpn·A). The shape factor is at most 1 and equals 1
        /// when d = b. Example: d = b and Pu equal to half the capacity give X = 0.5.
        /// </summary>
        void CalcX()
        {
            Debugging.AssertCondition(
                mConnection.ColumnD * mConnection.ColumnB>0,
                "CalcX() divide by zero check");
            double denominator = mFpn * mConnection.BasePlateArea;
            Debugging.AssertCondition(denominator > 0,
                "CalcX() divide by zero check");
            double numerator = mPu / denominator;

            mX = 4 * mConnection.ColumnD * mConnection.ColumnB /
                 Math.Pow(mConnection.ColumnD + mConnection.ColumnB, 2) *
                 numerator;
            Debugging.AssertCondition(mX>0, "bad mX value");
            // Clipping keeps 1 − X non-negative for CalcLambda.
            if (mX > 1)
                mX = 1;

        }

        [Units(ETUnit.FORCE_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        [Description("Factored axial load")]
        public double Pu => mPu;

        [Units(ETUnit.STRESS_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        [Description("Nominal capacity concrete bearing stress")]
        public double Fpn => mFpn;


        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        [Description("Length of pedestal")]
        public double BasePlateB => mConnection.BasePlateB;

        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        [Description("Width of pedestal")]
        public double BasePlateN => mConnection.BasePlateN;

        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        [Description("Depth of column")]
        public double ColumnD => mConnection.ColumnD;

        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        [Description("Width of column")]
        public double ColumnB => mConnection.ColumnB;

        [Units(ETUnit.UNITLESS_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        [DisplayName("α")]
        [Description("Depth reduction factor")]
        public double DepthReductionFactor => mConnection.DepthReductionFactor;

        [Units(ETUnit.UNITLESS_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        [DisplayName("γ")]
        [Description("Width reduction factor")]
        public double WidthReductionFactor => mConnection.WidthReductionFactor;

        [Units(ETUnit.UNITLESS_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double BasePlate_x => mX;


        [Units(ETUnit.UNITLESS_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        [DisplayName("λ")]
        [Description("n' reduction factor")]
        public double BasePlate_lambda => mLambda;


        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        [Description("Critical cantilever dimension in N direction")]
        public double BasePlate_m =>mConnection.BasePlate_m;

        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        [Description("Critical cantilever dimension in B direction")]
        public double BasePlate_n => mConnection.BasePlate_n;

        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        [Description("Yield-line theory cantilever distance from column web or flange")]
        public double BasePlate_nprime => mConnection.BasePlate_nprime;


        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        [DisplayName("λn'")]
        [Description("Critical yield-line theory cantilever distance")]
        public double BasePlate_LambdaNPrime => mLambda_nprime;

        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        [Description("Critical cantilever distance")]
        public double BasePlate_lmax => mMaxLength;

    }

    #endregion ConcentricAxialCompression

    #region ConcentricAxialTension

    /// <summary>
    /// Handles concentric tension. It shares the load equally among all bolts, then for each
    /// bending direction converts the tension-side bolts' force to a moment per unit width and
    /// keeps the larger as mMuTension.
    /// </summary>
    public class ConcentricAxialTension : DGBaseAnalysis
    {
        readonly int mTotalBoltCount;
        double mTu_bolt;

        readonly int mBoltCountStrong;
        /// <summary>
        /// The tension and moment fields for each side are filled by RunAnalysis; the counts,
        /// levers and widths are fixed in the constructor.
        /// </summary>
        double mTuStrong;
        readonly double mLeverStrong;
        readonly double mWidthStrong;
        double mMuStrong;


        readonly int mBoltCountWeak;
        double mTuWeak;
        readonly double mLeverWeak;
        readonly double mWidthWeak;
        double mMuWeak;
        /// <summary>
        /// Stays null if neither moment is greater than zero.
        /// </summary>
        string mControllingDirection;

        protected override string mLocalReportPath =>
            "IXRARIX.VAConnect.Design.Steel.BasePlate.DesignGuideOne" +
            ".ConcentricAxialTension.rdlc";

        public ConcentricAxialTension(DesignGuideConnection connection,
            DesignGuideLoad load) : base(connection, load)
        {
            mTotalBoltCount = mConnection.Bolts.Count();
            // The bolt count divides the load, so a plate without bolts is rejected.
            Debugging.AssertCondition(mTotalBoltCount > 0,
                "need bolts in ConcentricAxialTension");
            // Tension-side data for positive moment in each direction: the bolts on that side,
            // lever arm x and effective bending width.
            var strongSide =
                connection.TensionSideInfo(isWeakBending: false,
                    isNegativeMoment: false);
            mBoltCountStrong = strongSide.Bolts.Count();
            mLeverStrong = strongSide.x;
            mWidthStrong = strongSide.EffectiveWidth;
            var weakSide =
                connection.TensionSideInfo(isWeakBending: true,
                    isNegativeMoment: false);
            mBoltCountWeak = weakSide.Bolts.Count();
            mLeverWeak = weakSide.x;
            mWidthWeak = weakSide.EffectiveWidth;

            RunAnalysis();
        }

        void RunAnalysis()
        {
            Debugging.AssertCondition(mLoad.Pu_DGConvention<0,
                "should be a tension load here");
            // Pu is negative for tension, so the absolute value gives a positive force per bolt.
            // Example: Pu = −40 with 4 bolts gives 10 each.
            mTu_bolt = Math.Abs(mLoad.Pu_DGConvention / mTotalBoltCount);

            // Example: 2 bolts, lever 3 and width 6 give Tu = 20 and Mu = 3·20/6 = 10.
            mTuStrong = mBoltCountStrong * mTu_bolt;
            mMuStrong = mLeverStrong * mTuStrong / mWidthStrong;

            mTuWeak = mBoltCountWeak * mTu_bolt;
            mMuWeak = mLeverWeak * mTuWeak / mWidthWeak;

            Dictionary<string, double> theMoments = 
                new Dictionary<string, double>();
            theMoments.Add("B-direction Controls", mMuStrong);
            theMoments.Add("N-direction Controls", mMuWeak);
            // Starting at zero with a strict comparison means a tie keeps the entry visited first,
            // and non-positive moments leave no controlling direction.
            mMuTension = 0;
            foreach (var pair in theMoments)
            {
                if (pair.Value > mMuTension)
                {
                    mMuTension = pair.Value;
                    mControllingDirection = pair.Key;
                }
            }

            // Each connection bolt is copied with the equal per-bolt tension into the base
            // collection.
            foreach (var bolt in mConnection.Bolts)
            {    
                mTensionBolts.Add(new DesignGuideAnchorBolt(
                    bolt, mTu_bolt));
            }

        }

        /// <summary>
        /// The text key of the larger moment; the strong-side moment carries the B-direction label.
        /// </summary>
        public string ControllingDirection =>
            mControllingDirection;


        [Units(ETUnit.FORCE_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        [Description("Factored axial load")]
        public double Pu => Math.Abs(mLoad.Pu_DGConvention);

        

        [Units(ETUnit.FORCE_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        [Description("Tension force in each anchor rod")]
        public double Tu  => mTu_bolt;

        [Units(ETUnit.FORCE_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        [Description("Tension demand for anchors in B direction bending")]
        public double TuPosB => mTuStrong;

        [Units(ETUnit.FORCE_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        [Description("Tension demand for anchors in N direction bending")]
        public double TuPosN => mTuWeak;

        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        [Description("Effective moment arm from column to tension bolts " +
                     "in B direction")]
        public double LeverPosB => mLeverStrong;

        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        [Description("Effective moment arm from column to tension bolts " +
                     "in N direction")]
        public double LeverPosN => mLeverWeak;

        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        [Description("Effective bending width of tension anchors " +
                     "in B direction")]
        public double WidthPosB => mWidthStrong;

        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        [Description("Effective bending width of tension anchors " +
                     "in N direction")]
        public double WidthPosN => mWidthWeak;

        [Units(ETUnit.UNITLESS_UNIT)]
        [Description("Bolts on base plate")]
        public int BoltCount => mTotalBoltCount;

        [Units(ETUnit.UNITLESS_UNIT)]
        [Description("Bolt count for bending in B direction")]
        public double CountPosB => mBoltCountStrong;

        [Units(ETUnit.UNITLESS_UNIT)]
        [Description("Bolt count for bending in N direction")]
        public int CountPosN => mBoltCountWeak;


    }
    #endregion ConcentricAxialTension

    #region DesignGuideAnchorBolt

    /// <summary>
    /// Anchor bolt with an ID, a name, its own location point and a tension force fixed at
    /// construction.
    /// </summary>
    public class DesignGuideAnchorBolt
    {
        public readonly int ID;
        readonly Point3D mLocation;

        public readonly double TensionForce;

        public readonly string Name;


        /// <summary>
        /// New bolt with zero tension, storing a new Point3D built from the given location rather
        /// than the passed reference.
        /// </summary>
        public DesignGuideAnchorBolt(int id, string name, 
            IPoint3D location)
        {
            Debugging.AssertObject(location, 
                "location sent to DesignGuideAnchorBolt");
            Debugging.AssertString(name,
                "name sent to DesignGuideAnchorBolt");
            ID = id;
            Name = name;
            mLocation = new Point3D(location);
            TensionForce = 0;
        }

        /// <summary>
        /// Copy of an existing bolt with the same ID and name and a fresh point, carrying a
        /// non-negative tension.
        /// </summary>
        public DesignGuideAnchorBolt(DesignGuideAnchorBolt bolt,
            double newTension)
        {
            Debugging.AssertObject(bolt, 
                "bolt sent to DesignGuideAnchorBolt");
            Debugging.AssertCondition(newTension>=0, 
                "tension is positive here");
            ID = bolt.ID;
            Name = bolt.Name;
            mLocation = new Point3D(bolt.Location);
            TensionForce = newTension;
        }


        /// <summary>
        /// Exposes the internal point itself; MoveBy and RotateAbout change it in place and leave
        /// TensionForce unchanged.
        /// </summary>
        public IPoint3D Location => mLocation;

        public double X => mLocation.X;
        public double Y => mLocation.Y;

        public void MoveBy(double dx, double dy, double dz) =>
            mLocation.MoveBy(dx, dy, dz);

        public void RotateAbout(IPoint3D p, double angle, IVector3D axis) =>
            mLocation.RotateAbout(p, angle, axis);

    }
    #endregion DesignGuideAnchorBolt

}
