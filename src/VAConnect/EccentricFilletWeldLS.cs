using System;
using System.ComponentModel;

using System.Linq;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.VAConnect
{
    [Summary("LoadKey", "WeldCount", "WeldSize", "FexxEffective", "L", "Ex", "Rux", "Ruy", "Ru", "PhiTimesCapacity", "UnityValue")]
    [DisplayName("Fillet Weld Shear")]
    public class EccentricFilletWeldBaseLS : BaseLS
    {
        /// <param name="element">Name for the element for which capacity will be calculated. This will be added to the end of the title line.</param>
        /// <param name="xl">distance in X from the Support Column / Beam Web to the weld line</param>
        /// <param name="yl">distance in Y from the top of the Column Flange to the top of the welded angle </param>
        /// <param name="ex">eccentricity represented by the distance from the angle to the weld line</param>
        public EccentricFilletWeldBaseLS(string element, FilletWeld _weld, EccentricWeldGroup ewg, double xl, double yl, double ex, double lengthY, double lengthX, double _demandFvx, double _demandFvy, string loadset, string loadcombo, int loadkey)
            : base(loadset, loadcombo, loadkey)
        {
            Debugging.AssertCondition(lengthY > 0, $"Vertical weld line must have a postivie length");
            Debugging.AssertCondition(lengthX >= 0, $"Horizontal weld line cannot have a negative length");

            mElement = element;
            mWeld = _weld;
            // A double-sided weld counts as two identical lines. The solved capacity of one line
            // is multiplied by this count.
            mWeldCount = mWeld.DoubleSided ? 2 : 1;
            mLength = lengthY;
            mLengthHorizotalAdditional = lengthX;
            mDemandFvy = _demandFvy;
            mDemandFvx = _demandFvx;
            mFexxWeb = Spec.CalcFexxEffective(mWeld.Fexx);
            mXl = xl;
            mYl = yl;
            mEx = ex;
            // This assertion reads Ex through the property, so mEx must be set before it runs.
            Debugging.AssertCondition(Ex >= 0, "Negative eccentricity in EccentricFilletWeldShearLS");
            // Demand is the resultant of both components; for example, Rux 3 and Ruy 4 give 5.
            // With zero demand the state is marked not applicable and reports the not-applies
            // layout.
            Demand = Math.Sqrt(Rux * Rux + Ruy * Ruy);
            Applies = Demand > 0;
            mWeldUnitCapacity = ewg.FilletWeldCapacity();
            mThetaDeg = ewg.ThetaLoad.ToDegrees();
            var result = ewg.Solve();
            if (result.Error == null)
            {
                // The solver result is the capacity of one weld line; WeldCount scales it for
                // double-sided welds.
                NominalCapacity = result.Item.Capacity  * WeldCount;
                mC = result.Item.C;
                mMsg = "Using the Instantaneous Center of Rotation method";
            }
            else
            {
                // If the solver errors, a small nonzero capacity and coefficient stand in, so the
                // state still reports a result with the error text in Message.
                NominalCapacity = mC = 0.001;
                mMsg = result.Error;
            }
            // The resistance factor for weld shear rupture is 0.75.
            Phi = 0.75;
           
            CodeText = "Weld Shear Rupture";
        }

        protected override string mLocalReportPath => Applies ? "IXRARIX.VAConnect.Design.Steel.LimitStates.EccentricFilletWeldBaseLS.rdlc" : "IXRARIX.VAConnect.Design.Steel.LimitStates.DoesNotApplyLS.rdlc";

        #region Columns
        [Units(ETUnit.FORCE_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double Rux => mDemandFvx;

        [Units(ETUnit.FORCE_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double Ruy => mDemandFvy;

        [Units(ETUnit.FORCE_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double Ru => Demand;

        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double L => mLength;

        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double KL => mLengthHorizotalAdditional;

        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double XL => mXl;

        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double YL => mYl;

        [DisplayName("EccenX")]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double Ex => mEx;

        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double WeldSize => mWeld.Size;

        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.STRESS_UNIT)]
        public double FexxEffective => mFexxWeb;

        [DisplayName("Rn")]
        [Units(ETUnit.FORCE_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double Capacity => NominalCapacity;

        [Units(ETUnit.FORCE_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double DemandValue => Demand;

        [DisplayName("ϕRn")]
        [Units(ETUnit.FORCE_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double PhiTimesCapacity => Strength;

        [Units(ETUnit.LINEAR_FORCE_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double WeldUnitCapacity => mWeldUnitCapacity;

        [DisplayName("Welds")]
        public int WeldCount => mWeldCount;

        public double ThetaDeg => mThetaDeg;

        public string Element => mElement;
        public string Message => mMsg;
        #endregion Columns

        #region Properties

        public double Coefficients => mC;
        /// <summary>
        /// D is the weld size in sixteenths of an inch; for example, a 5/16 in. weld gives D = 5.
        /// </summary>
        public double D => WeldSize * 16;
        /// <summary>
        /// C1 is the electrode strength ratio to a 70 ksi base, so Fexx 70 gives C1 = 1.
        /// </summary>
        public double C1 => FexxEffective / 70;
        /// <summary>
        /// C divides out D and C1 to give the tabulated coefficient form. D = 0 (zero weld size)
        /// makes it infinite.
        /// </summary>
        public double C => Coefficients / C1 / D;
        /// <summary>
        /// A, K, X and Y are ratios to the vertical length L. The constructor asserts L &gt; 0 so
        /// these stay finite.
        /// </summary>
        public double A => Ex / L;
        public double K => KL / L;
        public double X => XL / L;
        public double Y => YL / L;

        #endregion Properties

        #region Fields

        private readonly string mElement;
        private readonly FilletWeld mWeld;

        /// <summary>
        /// Vertical demand force.
        /// </summary>
        private readonly double mDemandFvy;

        /// <summary>
        /// Horizontal demand force.
        /// </summary>
        private readonly double mDemandFvx;

        /// <summary>
        /// Vertical weld length.
        /// </summary>
        private readonly double mLength;

        private readonly double mLengthHorizotalAdditional;

        /// <summary>
        /// From Spec: effective electrode strength.
        /// </summary>
        private readonly double mFexxWeb;

        /// <summary>
        /// Horizontal distance to the weld line.
        /// </summary>
        private readonly double mXl;

        private readonly double mYl;
        private readonly double mEx;

        /// <summary>
        /// Unit capacity of the fillet weld.
        /// </summary>
        private readonly double mWeldUnitCapacity;

        /// <summary>
        /// Weld Count.
        /// </summary>
        private readonly int mWeldCount;

        private readonly double mThetaDeg;
        private readonly string mMsg;
        private readonly double mC;
        #endregion Fields

        public static string BuildTitle()
        {
            return "Fillet Weld";
        }
        public override string Title => BuildTitle(Element);

        public static string BuildTitle(string element)
        {
            return $"{BuildTitle()} - {element}";
        }
    }

    public class EccentricFilletWeldLineLS : EccentricFilletWeldBaseLS
    {
        public EccentricFilletWeldLineLS(string element, FilletWeld _weld, double lengthY, double fvy, double fvx, double ex, string loadset, string loadcombo, int loadkey)
            : base(element, _weld, GetEWG(_weld, lengthY, ex, fvx, fvy), Xl(), Yl(lengthY), ex, lengthY, 0, fvx, fvy, loadset, loadcombo, loadkey)
        {
        }

        /// <summary>
        /// A single vertical line has its centroid on the line itself, at mid-height.
        /// </summary>
        static double Xl() => 0;
        static double Yl(double l) => 0.5 * l;
      
        private static EccentricWeldGroup GetEWG(FilletWeld weld, double lenghtY, double ex, double fvx,
            double fvy)
            => new SingleVerticalEccentricWeld(weld.Size, Spec.CalcFexxEffective(weld.Fexx), lenghtY, ex, fvx, fvy);
    }

    public class EccentricFilletWeldCShapeLS : EccentricFilletWeldBaseLS
    {
        public EccentricFilletWeldCShapeLS(string element, FilletWeld w, double lengthY, double lengthX, double demandVertShearKip, double demandHorShearKip, double loadToVertWeldDistance, bool legsTowardsEccentricity, string loadset, string loadcombo, int loadkey)
            : base(element, w, GetEWG(w,lengthX, lengthY, EX(lengthY, lengthX, loadToVertWeldDistance, legsTowardsEccentricity), demandHorShearKip, demandVertShearKip, legsTowardsEccentricity), 
                  Xl(lengthY, lengthX),
                  Yl(lengthY),
                  EX(lengthY, lengthX, loadToVertWeldDistance, legsTowardsEccentricity), 
                  lengthY, lengthX, demandHorShearKip, demandVertShearKip, loadset, loadcombo, loadkey)
        {
        }

        static double Xl(double l, double kl)
        {
            // This is the centroid distance from the vertical line for a C shape with two
            // horizontal legs of length kl. For example, l = 10 and kl = 3 give 9 / 16 = 0.5625.
            return Math.Pow(kl, 2)/(l + 2*kl);
        }
        static double Yl(double l) => 0.5 * l;

        static double EX(double l, double kl, double loadToVertWeldDistance, bool legsTowardsEccentricity)
        {
            // If the legs point toward the load, the centroid is nearer to it, so xl is
            // subtracted; otherwise xl is added.
            return loadToVertWeldDistance + (legsTowardsEccentricity ? -1 : 1) * Xl(l, kl);
        }

        private static EccentricWeldGroup GetEWG(FilletWeld weld, double lenghtX, double lenghtY, double ex, double fvx,
            double fvy, bool legsTowardsEccentricity)
            => new CShapeEccentricWeldGroup(weld.Size, Spec.CalcFexxEffective(weld.Fexx), lenghtX, lenghtY, ex, fvx, fvy, legsTowardsEccentricity);
    }

    public class EccentricFilletWeldLShapeLS : EccentricFilletWeldBaseLS
    {
        public EccentricFilletWeldLShapeLS(string element, FilletWeld w , double lengthY, double lengthX, double fvy, double fvx, double exPlusxl, string loadset, string loadcombo, int loadkey) 
            : base(element, w, GetEWG(w, lengthX, lengthY, EX(lengthY, lengthX, exPlusxl), fvx, fvy),
                  Xl(lengthY, lengthX),
                  Yl(lengthY, lengthX),
                  EX(lengthY, lengthX, exPlusxl),
                  lengthY, lengthX, fvx, fvy, loadset, loadcombo, loadkey)
        {
        }
        static double Xl(double l, double kl)
        {
            // This is the centroid x for an L shape with one horizontal leg. For example, l = 10
            // and kl = 3 give 4.5 / 13 ≈ 0.346.
            return 0.5*Math.Pow(kl, 2) / (l + kl);
        }
        static double Yl(double l, double kl)
        {
            // This is the centroid y for the same L shape, measured from the end of the vertical
            // leg away from the corner. For example, l = 10 and kl = 3 give 50 / 13 ≈ 3.85.
            return 0.5 * Math.Pow(l,2) / (l + kl);
        }

        static double EX(double l, double kl, double exPlusxl)
        {
            // The input is measured to the weld line plus xl, so xl is removed to get the
            // eccentricity from the centroid.
            return exPlusxl - Xl(l, kl);
        }

        private static EccentricWeldGroup GetEWG(FilletWeld weld, double lenghtX, double lenghtY, double ex, double fvx, double fvy) 
            => new LShapeEccentricWeldGroup(weld.Size, Spec.CalcFexxEffective(weld.Fexx), lenghtX, lenghtY, ex, fvx, fvy);
    }
}
