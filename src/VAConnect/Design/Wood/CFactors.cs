/*
 * Groups adjustment factors that multiply into one total factor and reports them as display
 * details. BaseCFactors holds CD, CM and Ct for its subclasses. CFactorsWithdrawal adds Ceg and
 * Ctn, CFactorsPullThrough uses only the three shared factors, and CFactors stands apart with its
 * own eight fields. Each CTotal is the product of its set's factors, and each BasicDetails lists
 * C-total first, then each factor in product order. CFactorDetail is the detail type those lists
 * hold, with its own display for a value of 1.0.
 */
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Design.Members.Wood;
using IXRARIX.Design.Results;

namespace IXRARIX.VAConnect.Design.Wood
{
    /// <summary>
    /// Subclasses supply the total and the detail list, and the three shared factors are asserted
    /// non-null at construction.
    /// </summary>
    public abstract class BaseCFactors
    {

        private readonly CFactorCalc mCD;
        private readonly CFactorCalc mCM;
        private readonly CFactorCalc mCt;

        public abstract double CTotal { get; }
        public abstract IEnumerable<Detail> BasicDetails { get; }

        protected BaseCFactors(CFactorCalc cd, CFactorCalc cm, CFactorCalc ct)
        {
            Debugging.AssertObject(cd, "factor sent to CFactors");
            Debugging.AssertObject(cm, "factor sent to CFactors");
            Debugging.AssertObject(ct, "factor sent to CFactors");
            mCD = cd;
            mCM = cm;
            mCt = ct;
        }
        public CFactorCalc CD => mCD;
        public CFactorCalc CM => mCM;
        public CFactorCalc Ct => mCt;
    }
    /// <summary>
    /// Does not derive from BaseCFactors, so it cannot be passed where a BaseCFactors is expected,
    /// though it exposes members of the same names.
    /// </summary>
    public class CFactors
    {
        private readonly CFactorCalc mCD;
        private readonly CFactorCalc mCM;
        private readonly CFactorCalc mCt;
        private readonly CFactorCalc mCg;
        private readonly CFactorCalc mCdelta;
        private readonly CFactorCalc mCeg;
        private readonly CFactorCalc mCdi;
        private readonly CFactorCalc mCtn;
        public CFactors(CFactorCalc cd, CFactorCalc cm, CFactorCalc ct,
                CFactorCalc cg, CFactorCalc cdelta,
                CFactorCalc ceg, CFactorCalc cdi, CFactorCalc ctn)
        {
            Debugging.AssertObject(cd, "factor sent to CFactors");
            Debugging.AssertObject(cm, "factor sent to CFactors");
            Debugging.AssertObject(ct, "factor sent to CFactors");
            Debugging.AssertObject(cg, "factor sent to CFactors");
            Debugging.AssertObject(cdelta, "factor sent to CFactors");
            Debugging.AssertObject(ceg, "factor sent to CFactors");
            Debugging.AssertObject(cdi, "factor sent to CFactors");
            Debugging.AssertObject(ctn, "factor sent to CFactors");
            mCD = cd;
            mCM = cm;
            mCt = ct;
            mCg = cg;
            mCdelta = cdelta;
            mCeg = ceg;
            mCdi = cdi;
            mCtn = ctn;
        }
        public CFactorCalc CD => mCD;
        public CFactorCalc CM => mCM;
        public CFactorCalc Ct => mCt;
        public CFactorCalc Cg => mCg;
        public CFactorCalc Cdelta => mCdelta;
        public CFactorCalc Ceg => mCeg;
        public CFactorCalc Cdi => mCdi;
        public CFactorCalc Ctn => mCtn;
        /// <summary>
        /// Casting CD to double makes the first operand a double, and each following CFactorCalc
        /// then converts through its implicit double operator. For example, CD 1.6, Ct 0.7 and the
        /// other six at 1.0 give 1.12.
        /// </summary>
        public double CTotal => (double)CD * CM * Ct * Cg * Cdelta * Ceg * Cdi * Ctn;
        /// <summary>
        /// Recomputes CTotal and creates new detail objects on every read, with C-total first and
        /// then the eight factors in multiplication order.
        /// </summary>
        public IEnumerable<Detail> BasicDetails =>
                new CFactorDetail[] {
                        new CFactorDetail("C-total", ETUnit.UNITLESS_UNIT, CTotal),
                        CD.FactorDetail,
                }
                .Concat(new CFactorDetail[] {
                        CM.FactorDetail,
                        Ct.FactorDetail,
                        Cg.FactorDetail,
                        Cdelta.FactorDetail,
                        Ceg.FactorDetail,
                        Cdi.FactorDetail,
                        Ctn.FactorDetail,
                });
    }

    public class CFactorsWithdrawal : BaseCFactors
    {
        private readonly CFactorCalc mCeg;
        private readonly CFactorCalc mCtn;

        public CFactorsWithdrawal(CFactorCalc cd, CFactorCalc cm, CFactorCalc ct,
                CFactorCalc ceg, CFactorCalc ctn) : base(cd, cm, ct)
        {
            Debugging.AssertObject(ceg, "factor sent to CFactors");
            Debugging.AssertObject(ctn, "factor sent to CFactors");
            mCeg = ceg;
            mCtn = ctn;
        }
        public CFactorCalc Ceg => mCeg;
        public CFactorCalc Ctn => mCtn;
        /// <summary>
        /// Five-factor product, so CD 1.15, CM 0.7 and the other three at 1.0 give 0.805.
        /// </summary>
        public override double CTotal => (double)CD * CM * Ct * Ceg * Ctn;
        public override IEnumerable<Detail> BasicDetails =>
                new CFactorDetail[] {
                        new CFactorDetail("C-total", ETUnit.UNITLESS_UNIT, CTotal),
                        CD.FactorDetail }
                .Concat(new CFactorDetail[] {
                        CM.FactorDetail,
                        Ct.FactorDetail,
                        Ceg.FactorDetail,
                        Ctn.FactorDetail }
                );

    }
    public class CFactorsPullThrough : BaseCFactors
    {

        public CFactorsPullThrough(CFactorCalc cd, CFactorCalc cm, CFactorCalc ct)
                : base(cd, cm, ct)
        {
        }

        /// <summary>
        /// Only the three shared factors, so CD 1.6, CM 1.0 and Ct 0.8 give 1.28.
        /// </summary>
        public override double CTotal => (double)CD * CM * Ct;

        public override IEnumerable<Detail> BasicDetails =>
                new CFactorDetail[] {
                        new CFactorDetail("C-total", ETUnit.UNITLESS_UNIT, CTotal),
                        CD.FactorDetail,
                }
                .Concat(new CFactorDetail[] {
                        CM.FactorDetail,
                        Ct.FactorDetail }
                );

    }

    /// <summary>
    /// Differs from PhysicalDetail only in how it displays a value equal to 1.0.
    /// </summary>
    public class CFactorDetail : PhysicalDetail
    {
        public CFactorDetail(string name, ETUnit unit, double value)
                : base(name, unit, value)
        {
        }

        /// <summary>
        /// Reads the name, unit type and value from the factor before the base constructor runs, so
        /// a null factor throws here.
        /// </summary>
        public CFactorDetail(WoodFactor factor)
                : base(factor.Name, factor.UnitType, factor.Value)
        {
        }

        public override string Display
        {
            get
            {
                // Any value other than 1.0, as judged by DoubleUtility.Equals, keeps the base
                // formatting.
                if (!DoubleUtility.Equals(Value, 1.0)) { return base.Display; }
                // A value of 1.0 is shown with FIXED_UNIT formatting, argument 1 and the unit
                // shown, and the whole string is trimmed.
                return $"{Name} = {Unit.show(UnitType, Value, ETUnitFormat.FIXED_UNIT, 1, ETShowUnit.SHOW_UNIT)}".Trim();
            }
        }
    }
}
