/*
 * Records a building period tagged with PeriodCalculation.Eqn_12_8_8, keeping the caller-supplied
 * ta in the base and the story count n as a read-only Details property.
 */
using IXRARIX.Core.Units;
using System.ComponentModel;

namespace IXRARIX.Data.Load.ASCE7
{
    [DisplayName("Building Period")]
    public class MomentFramePeriodMethod : Period
    {
        readonly int _n;


        public MomentFramePeriodMethod(double ta, int n) : base(PeriodCalculation.Eqn_12_8_8, ta) 
        {
            _n = n;
        }

        [DisplayName("Number of stories"), Category("Details"), Description("The total number of stories in the structure.")]
        public int N
        {
            get
            {
               return _n;
            }
        }
    }
}
