/*
 * Checks the weld joining a beam flange to a bolted end plate for one ultimate load case. The
 * constructor picks a capacity path by weld type. Fillet welds get an AISC J2.4 strength, while
 * CJP welds get zero capacity and a text note pointing to a separate procedure. It then sets the
 * demand, builds the display strings and decides whether the check applies, in that order, since
 * each step reads values set by the one before.
 */
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Design.Results;
using System;
using System.ComponentModel;

namespace IXRARIX.VAConnect.BoltedEndPlate
{
    /// <ls xls="BeamFlangeWeld" />
    /// <cs type="Check" />
    [DisplayName("Beam Flange Weld")]
    [Summary(nameof(LoadKey), nameof(Demand), nameof(Strength), nameof(UnityValue))]
    public class BeamFlangeWeld : BEPBaseLS
    {
        public const ETUnit LSUnit = ETUnit.FORCE_UNIT;

        private double mDemand;
        private double mNominalCapacity;

        /// <summary>
        /// Picks the diagram by the same CJP flag that chooses the capacity path, so the picture
        /// always matches the calculation shown.
        /// </summary>
        protected override string Image
        {
            get
            {
                if (mModel.FlangeWeld.IsCJP)
                    return "pack://application:,,,/VAConnect;component/Design/Steel/LimitStates/BoltedEndPlate/Resources/BeamFlangeWeldCJP.png";
                else
                    return "pack://application:,,,/VAConnect;component/Design/Steel/LimitStates/BoltedEndPlate/Resources/BeamFlangeWeld.png";
            }
        }

        public BeamFlangeWeld(UltimateLoad l, Model m) : base(l, m)
        {
            // Capacity must be set before SetDemandCapacityStrings, which formats both demand and
            // strength. SetApplies reads Demand, so it comes last.
            if (mModel.FlangeWeld.IsCJP)
                CJPCapacity();
            else
                FilletCapacity();

            SetDemand();
            SetDemandCapacityStrings();
            SetApplies();
        }

        #region Public Properties (18)

        [Units(ETUnit.UNITLESS_UNIT)]
        [Format(ETUnitFormat.FIXED_UNIT, 3)]
        [DisplayName("Unity")]
        public override double UnityValue
        {
            get
            {
                // It's not appropriate to report a unity value for field welded CJP welds.
                return mModel.FlangeWeld.IsCJP ? 0 : base.UnityValue;
            }
        }

        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.FORCE_UNIT)]
        [DisplayName("Ru")]
        public override double Demand
        {
            get { return mDemand; }
            protected set { mDemand = value; }
        }

        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.FORCE_UNIT)]
        [DisplayName("ϕRn")]
        public override double Strength
        {
            // For a CJP weld this is 1.0 × 0 = 0. For a fillet weld it is 0.75 × Fnw × Awe.
            get { return Phi * NominalCapacity; }
        }

        [Units(ETUnit.FORCE_UNIT)]
        [DisplayName("Rn")]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        public override double NominalCapacity
        {
            get { return mNominalCapacity; }
            protected set { mNominalCapacity = value; }
        }

        #endregion Public Properties (18)

        #region Public Methods (1)

        public override int CompareControlling(BaseLS other)
        {
            // Ties under the base ordering are broken first by Demand and then by the raw Ffu, and
            // only against another flange-weld check. A non-zero base result, or a tie with
            // another type, returns the base result unchanged.
            var r = base.CompareControlling(other);
            if (r == 0)
            {
                var bfw = other as BeamFlangeWeld;
                if (bfw != null)
                {
                    var y = Demand.CompareTo(bfw.Demand);
                    if (y != 0)
                        return y;

                    return mFfu.CompareTo(bfw.mFfu);
                }
            }
            return r;
        }

        #endregion Public Methods (1)

        #region Private Methods (4)

        private void CJPCapacity()
        {
            // Send engineer to the fabricator to find the software-approved method to check this weld.
            CodeText = "DG 4 Figure 2.10";
            Phi = 1.0;
            NominalCapacity = 0;
            mDetails.Add(Detail("CJP Weld, use procedure in DG 4 Figure 2.10"));
        }

        private void FilletCapacity()
        {
            // this is the length of the total weld meaning both sides of the flange.
            var Lw = 2.0 * mModel.Beam.FlangeWidth - mModel.Beam.WebThickness;
            // π/2 is passed as the angle argument, which is 90° in radians.
            var Fnw = Spec.FilletWeldFnwTimesKds(mModel.FlangeWeld.Fexx, Math.PI / 2.0);
            var Awe = Spec.FilletWeldEffectiveArea(mModel.FlangeWeld.Size, Lw);
            CodeText = "AISC 360-22 J2.4";
            Phi = 0.75;
            // Nominal strength is the weld stress times the effective area from the weld size and
            // Lw. The details added below feed the report.
            NominalCapacity = Fnw * Awe;
            mDetails.Add(Detail("ϕ", ETUnit.UNITLESS_UNIT, Phi));
            mDetails.Add(Detail("Fnw", ETUnit.STRESS_UNIT, Fnw));
            mDetails.Add(Detail("Awe", ETUnit.AREA_SMALL_UNIT, Awe));
            mDetails.Add(Detail("Total weld length", ETUnit.LENGTH_SMALL_UNIT, Lw));
        }

        private void SetDemand()
        {
            var Afb = mModel.Beam.FlangeWidth * mModel.Beam.FlangeThickness;

            // The demand is never taken below 0.54 Fy Afb. With Fy = 50, bf = 8 and tf = 0.5, Afb
            // = 4 and the minimum is 0.54 × 50 × 4 = 108, so an Ffu of 90 gives Ru = 108, while an
            // Ffu of 130 is kept.
            var minimumDemand = 0.54 * mModel.Beam.Fy * Afb;
            Demand = Math.Max(mFfu, minimumDemand);

            mDetails.Add(Detail("Ffu", ETUnit.FORCE_UNIT, mFfu));
            mDetails.Add(Detail("d", ETUnit.LENGTH_SMALL_UNIT, mModel.Beam.Depth));
            mDetails.Add(Detail("tf", ETUnit.LENGTH_SMALL_UNIT, mModel.Beam.FlangeThickness));
            mDetails.Add(Detail("Ru,min", ETUnit.FORCE_UNIT, minimumDemand));
            mDetails.Add(Detail("Afb", ETUnit.AREA_SMALL_UNIT, Afb));
        }

        private void SetApplies()
        {
            // Because Demand is the larger of Ffu and 0.54 Fy Afb, this is false only when both of
            // those are zero or below.
            Applies = Demand > 0;
        }

        #endregion Private Methods (4)
    }
}
