using static IXRARIX.VAConnect.DG4;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Design.Results;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace IXRARIX.VAConnect.BoltedEndPlate
{
    /// <ls gui="LoadKey, Demand, Strength, UnityValue" pdf="LoadKey, Demand, Strength, UnityValue" xls="ColumnFlangeBoltShearBearingTearout"/>
    /// <cs type="Check" />
    [DisplayName("Column Flange - Bolt Shear/Bearing/Tearout")]
    [Summary(nameof(LoadKey), nameof(Demand), nameof(Strength), nameof(UnityValue))]
    public sealed class ColumnFlangeBoltShearBearingTearout : BaseBoltShearBearingTearout
    {
        protected override string Image
        {
            get
            {
                Model.Configuration configuration = mModel.EndPlateConfiguration;
                if (configuration == Model.Configuration.EightBoltStiffened)
                {
                    return "pack://application:,,,/VAConnect;component/Design/Steel/LimitStates/BoltedEndPlate/Resources/ColumnFlangeBoltShearBearingTearout8Bolt.png";
                }
                return "pack://application:,,,/VAConnect;component/Design/Steel/LimitStates/BoltedEndPlate/Resources/ColumnFlangeBoltShearBearingTearout4Bolt.png";
            }
        }

        public ColumnFlangeBoltShearBearingTearout(UltimateLoad l, Model m) : base(l, m)
        {
            SetCapacity();
            SetDemandCapacityStrings();
            SetApplies();
            CodeText = "AISC 360-22 J3.7 & J3.11";
        }

        /// <summary>
        /// This is a line distance calculation specific to DG4 and Column Flange Bolt Bearing / Tearout. 
        /// If any other items use these equations then they will need to be made more general somehow.
        /// </summary>
        /// <returns></returns>
        protected override IEnumerable<BoltRowCapacity> CalcRowsCapacity()
        {
            var bs = Spec.SingleBoltShearCapacity(mModel.BoltGroup.Typical, 1);
            // The final true argument is passed to both bearing and tearout for the column flange;
            // only shear takes no flange thickness.
            var bb = Spec.BoltHoleBearingCapacity(mModel.BoltGroup.Typical, mModel.Column.FlangeThickness, mModel.Column.Fu, true);

            // based on the column data find the edge distances and bearing measure which is a sort of
            // edge distance - standard hole diameter for the bottom bolt and top bolt
            // by using neg of min(row) these row will always be first and last of these
            var ys = mModel.BoltGroup.Bolts.Select(b => b.Y).Append(-mModel.BoltGroup.Bolts.MinBy(b => b.Y).Y).
                Distinct(DoubleUtility.EqualityComparer).OrderByDescending(i => i).Execute();

            var dh = Spec.CalcStandardHoleDiameter(mModel.BoltGroup.Typical.Size, false);
            var awayFromTension = CompressionBoltsTearoutAwayFromTensionBolts();
            // Each step reads the gap to the next lower Y, e.g. Y 3, 0, −3 with an edge point at 3
            // after merging gives gaps of 3 in.
            for (var i = 0; i < ys.Count - 1; i++)
            {
                double? lc = null;
                if (!awayFromTension)
                    lc = ys[i] - ys[i + 1] - dh;
                else if (i != 0)
                    lc = ys[i - 1] - ys[i] - dh; // Clear distance for bolt other than bottom bolt
                // A null lc, used for the first row when tearout runs away from the tension bolts,
                // leaves tearout capacity null.
                yield return new BoltRowCapacity(i + 1, lc, bs, bb, lc is null ? null : Spec.BoltHoleTearoutCapacity(lc.Value, mModel.Column.FlangeThickness, mModel.Column.Fu, true));
            }

        }

        private bool CompressionBoltsTearoutAwayFromTensionBolts()
        {
            // Equal signs, or either value zero, count as tearout away from the tension bolts, so
            // the clear distance is taken to the row above.
            return Vu >= 0.0 && Mu >= 0.0 || Vu <= 0.0 && Mu <= 0.0;
        }
    }
}
