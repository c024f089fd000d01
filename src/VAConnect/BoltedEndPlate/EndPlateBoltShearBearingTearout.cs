/*
 * Computes per-row bolt shear, bearing and tearout capacities of the end plate for one ultimate
 * load case. The constructor runs the inherited capacity, summary-string and applicability steps
 * in that order, and then sets the code reference. CalcRowsCapacity supplies the rows: it builds
 * the sorted vertical positions of the plate edge and bolt lines. It then measures each row's
 * clear tearout distance toward a neighbouring line, chosen by the signs of Vu and Mu.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Design.Results;
using static IXRARIX.Core.Utility.MoreLinq;
using Model = IXRARIX.VAConnect.BoltedEndPlate.Model;

namespace IXRARIX.VAConnect.BoltedEndPlate
{
    [Summary(nameof(LoadKey), nameof(Demand), nameof(Strength), nameof(UnityValue))]
    [DisplayName("End Plate - Bolt Shear/Bearing/Tearout")]
    public sealed class EndPlateBoltShearBearingTearout : BaseBoltShearBearingTearout
    {
        protected override string Image
        {
            get
            {
                switch (mModel.EndPlateConfiguration)
                {
                    case Model.Configuration.EightBoltStiffened:
                        return "pack://application:,,,/VAConnect;component/Design/Steel/LimitStates/BoltedEndPlate/Resources/EndPlateBoltShearBearingTearout8Bolt.png";
                    default:
                        return "pack://application:,,,/VAConnect;component/Design/Steel/LimitStates/BoltedEndPlate/Resources/EndPlateBoltShearBearingTearout4Bolt.png";
                }
            }
        }

        public EndPlateBoltShearBearingTearout(UltimateLoad l, Model m) : base(l, m)
        {
            SetCapacity();
            SetDemandCapacityStrings();
            SetApplies();

            CodeText = "AISC 360-22 J3.7 & J3.11"; 
        }

        protected override IEnumerable<DG4.BoltRowCapacity> CalcRowsCapacity()
        {
            var shear = Spec.SingleBoltShearCapacity(mModel.BoltGroup.Typical, 1);
            var bearing = Spec.BoltHoleBearingCapacity(mModel.BoltGroup.Typical, mModel.EndPlate.Thickness, mModel.EndPlate.Fu, true);
            
            // Vertical lines, top first: half the plate height, the negated lowest bolt Y, and
            // every bolt Y, merged within DoubleUtility's tolerance. E.g. LengthY 20 with bolts at
            // 7, 3, -3, -7 gives {10, 7, 3, -3, -7}; the loop then skips the first and last
            // entries.
            var ys = new[] { 0.5 * mModel.EndPlate.LengthY, -mModel.BoltGroup.Bolts.MinBy(b => b.Y).Y }.Enumerate()
                       .Concat(mModel.BoltGroup.Bolts.Select(b => b.Y))
                       .Distinct(DoubleUtility.EqualityComparer)
                       .OrderByDescending(i => i)
                       .Execute();

            var holeDiamater = Spec.CalcStandardHoleDiameter(mModel.BoltGroup.Typical.Size, false);           

            var compressionBoltsTearoutAwayFromTensionBolts = CompressionBoltsTearoutAwayFromTensionBolts();
            for (int row = 1; row < ys.Count - 1; ++row)
            {
                // When tearout runs away from the tension bolts, the first row measures to the
                // plate edge, so only half a hole is deducted; every other row deducts a full
                // hole.
                var nholes = row == 1 && compressionBoltsTearoutAwayFromTensionBolts ? 0.5 : 1d;
                
                // Clear distance to the line above when tearing away, otherwise to the line below.
                // With the lines above and a 1.0625 hole: row 1 away gives 10 - 7 - 0.53 = 2.47;
                // otherwise 7 - 3 - 1.0625 = 2.94.
                var distBelow = compressionBoltsTearoutAwayFromTensionBolts ? ys[row - 1] - ys[row] - nholes * holeDiamater : ys[row] - ys[row + 1] - nholes * holeDiamater;
                yield return new DG4.BoltRowCapacity(row, distBelow,  shear, bearing, Spec.BoltHoleTearoutCapacity(distBelow, mModel.EndPlate.Thickness, mModel.EndPlate.Fu, true));
            }
        }

        /// <summary>
        /// Calculates whether the tearout is occuring on the side of the compression bolts away from tension bolts
        /// </summary>
        private bool CompressionBoltsTearoutAwayFromTensionBolts() => (Vu >= 0 && Mu <= 0) || (Vu <= 0 && Mu >= 0);
    }
}
