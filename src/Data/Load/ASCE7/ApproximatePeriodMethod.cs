/*
 * Records the inputs behind an approximate building period. The caller passes the period ta with
 * ct, hn and x, the base is tagged with PeriodCalculation.Eqn_12_8_7, and the three inputs are
 * exposed as read-only properties whose attributes supply label, description, units and the
 * Details category.
 */
using IXRARIX.Core.Utility.Reflection;
using System.Security;
using IXRARIX.Core.Units;
using System.ComponentModel;

namespace IXRARIX.Data.Load.ASCE7
{
    [DisplayName("Building Period")]
    public class ApproximatePeriodMethod : Period
    {
        readonly double _ct;

        readonly double _hn;

        readonly double _x;


        /// <summary>
        /// ta goes to the base as given and is not derived here from ct, hn and x, so the caller
        /// must keep them consistent.
        /// </summary>
        public ApproximatePeriodMethod(double ta, double ct, double hn, double x) : base(PeriodCalculation.Eqn_12_8_7, ta)
        {
            _ct = ct;
            _hn = hn;
            _x = x;
        }

        [Description("The building period coefficient.")]
        [Units(ETUnit.UNITLESS_UNIT), DisplayName("CT"), Category("Details")]
        public double Ct
        {
            get
            {
                return _ct;
            }
        }

        [Description("The total height of the structure."), Category("Details"), DisplayName("Structure Height, hn"), Units(ETUnit.LENGTH_LARGE_UNIT)]
        public double Hn
        {
            get
            {
                return _hn;
            }
        }

        [DisplayName("x"), Description("The building period exponent value."), Category("Details"), Units(ETUnit.UNITLESS_UNIT)]
        public double CTExponent
        {
            get
            {
                return _x;
            }
        }
    }
}
