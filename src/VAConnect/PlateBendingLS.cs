/*
 * Records a plate's yield stress, thickness and bending width with a factored bending moment, and
 * computes the plate's nominal flexural capacity for comparison against that moment. The
 * constructor checks and stores the inputs, takes the moment's magnitude as the demand, and then
 * calls SetCapacity. SetCapacity reads the stored fields, so it must run after they are assigned.
 * The read-only properties expose the stored values and results for the summary and the report.
 */
using System;
using System.ComponentModel;
using System.Linq;

using IXRARIX.Core.Geometry;


using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;

using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.VAConnect
{
    /// <summary>
    /// Stores information pertaining to an AISC plate bending limit state.
    /// </summary>
    [DisplayName(@"Plate Bending")]
    [Summary(new[]{"LoadKey", "MuPlate", "Fy", "Thickness", "Width", "Phi", "PhiMn", "UnityValue"})]
    public class PlateBendingLS : BaseLS
    {
        // Yield stress and thickness are fixed at construction; SetCapacity reads them along with
        // mWidth.
        private readonly double mFy;
        private readonly double mThickness;

        /// <summary>
        /// The width of the element.
        /// </summary>
        private readonly double mWidth;

        #region Length measure is whatever the plate dims use

        /// <summary>
        /// The local report path.
        /// </summary>
        protected override string mLocalReportPath
        {
            get
            {
                // Names the embedded report definition used to render this limit state.
                return @"IXRARIX.VAConnect.Design.Steel.LimitStates.PlateBendingLS.rdlc";
            }
        }
        /// <summary>
        /// Constructs a new plate bending limit state.
        /// </summary>
        public PlateBendingLS(double fy, double t, double width, double mu,
                              string loadset,
                              string loadcombo,
                              int loadkey)
            : base(loadset, loadcombo, loadkey)
        {
            // These checks keep the capacity positive; a zero thickness or width would give a zero
            // capacity against a nonzero demand.
            Debugging.AssertCondition(fy > 0.0, "PlateBendingLS requires Fy to be greater than 0");
            Debugging.AssertCondition(t > 0.0, "PlateBendingLS requires thickness to be greater than 0");
            Debugging.AssertCondition(width > 0.0, "PlateBendingLS requires width to be greater than 0");
            CodeText = @"Plate Bending (AISC 360-22 F11)";
            mFy = fy;
            mThickness = t;
            // The sign of the moment is dropped, so negative and positive bending are checked the
            // same way.
            Demand = Math.Abs(mu);
            mWidth = width;
            // Called last because the capacity depends on mFy, mThickness and mWidth, which are
            // set above.
            SetCapacity();
        }

        /// <summary>
        /// Sets the plate bending capacity.
        /// </summary>
        public void SetCapacity()
        {
            // Resistance factor of 0.9 applied to the nominal moment.
            Phi = 0.9;
            // Example: Fy=50, t=0.5, width=10 gives 50*0.25*10/4 = 31.25 and 1.5*50*0.25*10/3 =
            // 62.5, so the nominal capacity is 31.25.
            NominalCapacity = Math.Min(mFy * mThickness * mThickness * mWidth / 4.0,
                                       1.5 * mFy * mThickness * mThickness * mWidth / 3);
        }

        /// <summary>
        /// Steel yield stress.
        /// </summary>
        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.STRESS_UNIT)]
        [Description("Steel yield stress")]
        public double Fy
        {
            get
            {
                return mFy;
            }
        }

        /// <summary>
        /// Plate thickness.
        /// </summary>
        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [DisplayName("t")]
        [Description("Plate thickness")]
        public double Thickness
        {
            get
            {
                return mThickness;
            }
        }

        /// <summary>
        /// Plate bending capacity.
        /// </summary>
        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.MOMENT_UNIT)]
        [DisplayName("ϕMn")]
        [Description("Plate bending capacity")]
        public double PhiMn
        {
            get
            {
                // Returns the base class's Strength rather than computing a value here.
                return Strength;
            }
        }

        /// <summary>
        /// Plate bending demand.
        /// </summary>
        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.MOMENT_UNIT)]
        [DisplayName("Mu")]
        public double MuPlate
        {
            get
            {
                return Demand;
            }
        }

        /// <summary>
        /// Plate bending width.
        /// </summary>
        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [Description("Plate bending width")]
        public double Width
        {
            get
            {
                return mWidth;
            }
        }
        #endregion
    }
}
