/*
 * Checks shear rupture of one or more plates against the absolute shear demand. The constructor
 * gets the Spec capacity for one plate from Fu and the per-plate net shear area. It multiplies
 * that by the plate count and stores it with Phi 0.75 and the demand on the base class. Properties
 * expose the inputs and results to the summary and the report.
 */
using IXRARIX.Core.Utility;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;
using System;
using System.ComponentModel;

namespace IXRARIX.VAConnect
{
    /// <summary>
    /// AISC 360-10 Section J4.2
    /// </summary>
    [Summary("LoadKey", "PlateCount", "Anv", "Fu", "Ru", "PhiTimesCapacity", "UnityValue")]
    [DisplayName("Plate Shear Rupture")]
    public class ElementShearRuptureLS : BaseLS
    {
        private readonly double mFu;
        private readonly int mPlateCount;
        private readonly double mAnv;
        private readonly string mElement;

        protected override string mLocalReportPath
        {
            get
            {
                // Applies is derived from the demand in the constructor, so the template choice
                // follows the demand.
                if (!Applies)
                    return "IXRARIX.VAConnect.Design.Steel.LimitStates.DoesNotApplyLS.rdlc";
                else
                    return "IXRARIX.VAConnect.Design.Steel.LimitStates.ElementShearRuptureLS.rdlc";
            }
        }

        public ElementShearRuptureLS(string element, double demand, double fu, int plateCount, double anvPerPlate, string loadset, string loadcombo, int loadkey)
            : base(loadset, loadcombo, loadkey)
        {
            // Checked before any field is set; the same condition is asserted again at the end of
            // the constructor.
            Debugging.AssertCondition(plateCount > 0, "The plate count must be greater than 0");

            mElement = element;
            mFu = fu;
            mPlateCount = plateCount;
            mAnv = anvPerPlate;
            Phi = 0.75;
            // Capacity is computed even when the check does not apply, using the Fu and Anv
            // properties assigned just above.
            NominalCapacity = Spec.ElementShearRupture(Fu, Anv).Capacity * PlateCount;
            // The sign of the demand is dropped, so a negative shear is checked like a positive
            // one; only a zero demand makes the check not apply.
            Demand = Math.Abs(demand);
            Applies = Demand > 0;
            CodeText = "Element Shear Rupture";
            Debugging.AssertCondition(Fu >= 0, "Fu should be positive");
            Debugging.AssertCondition(Anv >= 0, "An should be positive");
            Debugging.AssertCondition(PlateCount > 0, "The plate count must be greater than 0");
        }

        [Units(ETUnit.STRESS_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double Fu { get { return mFu; } }

        [DisplayName("Plate Count")]
        public int PlateCount { get { return mPlateCount; } }

        [DisplayName("ϕRn")]
        [Units(ETUnit.FORCE_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double PhiTimesCapacity { get { return Strength; } }

        [Units(ETUnit.FORCE_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double Ru { get { return Demand; } }

        [Units(ETUnit.AREA_SMALL_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double Anv { get { return mAnv; } }

        public string Element { get { return mElement; } }

        public override string Title
        {
            get { return BuildTitle(Element); }
        }

        public static string BuildTitle()
        {
            return "Shear Rupture";
        }

        public static string BuildTitle(string element)
        {
            return BuildTitle() + " - " + element;
        }

    } // ElementShearRuptureLS
} // IXRARIX.VAConnect
