/*
 * Records a building period tagged with PeriodCalculation.Eqn_12_8_9. ta is passed to the base as
 * given, while cw and hn are exposed through read-only properties labelled, described and
 * unit-tagged by their attributes.
 */
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;
using System.ComponentModel;

namespace IXRARIX.Data.Load.ASCE7
{
    [DisplayName("Building Period")]
    public class ShearWallPeriodMethod : Period
    {
        readonly double _cw;

        readonly double _hn;


        /// <summary>
        /// Nothing checks ta against cw and hn; all three values are stored exactly as passed.
        /// </summary>
        public ShearWallPeriodMethod(double ta, double cw, double hn) : base(PeriodCalculation.Eqn_12_8_9, ta)
        {
            _cw = cw;
            _hn = hn;
        }

        [DisplayName("Cw")]
        [Category("Details")]
        [Description("The building period coefficient.")]
        [Units(ETUnit.UNITLESS_UNIT)]
        public double Cw
        {
            get
            {
                return _cw;
            }
        }

        [DisplayName("Structure Height, hn"), Category("Details"), Description("The total height of the structure."), Units(ETUnit.LENGTH_LARGE_UNIT)]
        public double Hn
        {
            get
            {
                return _hn;
            }
        }
    }
}
