/*
 * Computes the shear rupture strength of a concentrically loaded fillet weld for one load case and
 * exposes its inputs and results as formatted properties. The constructor derives the nominal
 * capacity from three things: the weld metal strength adjusted for load angle, the effective area
 * of one weld line, and the number of lines (two when the weld is double-sided). It then sets the
 * resistance factor to 0.75 and records the demand.
 */
using System.ComponentModel;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.VAConnect
{
    [Summary("LoadKey", "WeldLineCount", "WeldSize", "Fexx", "WeldLength", "Theta", "Ru", "PhiTimesCapacity", "UnityValue")]
    [DisplayName("Fillet Weld Shear")]
    public class ConcentricFilletWeldLineLS : BaseLS
    {
        private readonly FilletWeld mWeld;
        private readonly double mTheta;
        private readonly double mWeldLength;
        private readonly int mWeldLineCount;
        private readonly string mElement;

        protected override string mLocalReportPath
        {
            get
            {
                return "IXRARIX.VAConnect.Design.Steel.LimitStates.WeldedFlangePlate.ConcentricFilletWeldLineLS.rdlc";
            }
        }

        public ConcentricFilletWeldLineLS(string element, FilletWeld _weld, double weldLength, double weldAngle, double _demand,
            string loadset, string loadcombo, int loadkey)
            : base(
            loadset,
            loadcombo,
            loadkey)
        {
            mElement = element;

            mWeld = _weld;
            Demand = _demand;

            mTheta = weldAngle;
            mWeldLength = weldLength;
            // Double-sided welds count as two identical lines sharing the same length and size.
            mWeldLineCount = mWeld.DoubleSided ? 2 : 1;

            // These assertions run after the fields are stored but before any capacity is
            // computed, so a zero length, size or Fexx is flagged before it reaches the division
            // by WeldLength below.
            Debugging.AssertCondition(weldLength > 0, "Weld must have a positive length");
            Debugging.AssertCondition(mWeld.Size > 0, "Weld throat must be positive");
            Debugging.AssertCondition(mWeld.Fexx > 0, "Weld Fexx must be positive");

            double FnwkdsTimesFexx = Spec.FilletWeldFnwTimesKds(mWeld.Fexx, weldAngle);
            double AwlTimesWeldLineCount = Spec.FilletWeldEffectiveArea(mWeld.Size, WeldLength);

            // This is the capacity per unit length of one weld line; Rn multiplies the single-line
            // value by the line count. Example: if the angle-adjusted strength were 42 and one
            // line's effective area 1.5 for a length of 10, the unit capacity is 6.3 and a
            // double-sided weld has Rn = 42 × 1.5 × 2 = 126.
            WeldUnitCapacity = FnwkdsTimesFexx * AwlTimesWeldLineCount / WeldLength;

            NominalCapacity = FnwkdsTimesFexx * AwlTimesWeldLineCount * WeldLineCount;
            Phi = 0.75;

            CodeText = "Concentric Fillet Weld Shear Rupture";
        }

        /// <summary>
        /// The load angle passed to the directional strength calculation; WeldToSupportLS fixes it
        /// at π/2.
        /// </summary>
        [Units(ETUnit.ANGLE_UNIT), DisplayName("θ"), Format(ETUnitFormat.NICE_UNIT, -1)]
        public double Theta { get { return mTheta; } }

        [Format(ETUnitFormat.NICE_UNIT, -1), Units(ETUnit.FORCE_UNIT)]
        public double Ru { get { return Demand; } }

        [DisplayName("Weld Length"), Units(ETUnit.LENGTH_SMALL_UNIT), Format(ETUnitFormat.NICE_UNIT, -1)]
        public double WeldLength { get { return mWeldLength; } }

        [Units(ETUnit.LENGTH_SMALL_UNIT), Format(ETUnitFormat.NICE_UNIT, -1)]
        public double WeldSize { get { return mWeld.Size; } }

        [Units(ETUnit.STRESS_UNIT), Format(ETUnitFormat.NICE_UNIT, -1)]
        public double Fexx { get { return mWeld.Fexx; } }

        [Format(ETUnitFormat.NICE_UNIT, -1), Units(ETUnit.FORCE_UNIT)]
        public double Rnwl { get; private set; }

        [Format(ETUnitFormat.NICE_UNIT, -1), Units(ETUnit.FORCE_UNIT)]
        public double Rnwt { get; private set; }

        [DisplayName("Rn"), Format(ETUnitFormat.NICE_UNIT, -1), Units(ETUnit.FORCE_UNIT)]
        public double Capacity { get { return NominalCapacity; } }

        [Format(ETUnitFormat.NICE_UNIT, -1), Units(ETUnit.FORCE_UNIT)]
        public double DemandValue { get { return Demand; } }

        [Format(ETUnitFormat.NICE_UNIT, -1), DisplayName("ϕRn"), Units(ETUnit.FORCE_UNIT)]
        public double PhiTimesCapacity { get { return Strength; } }

        [Format(ETUnitFormat.NICE_UNIT, -1), Units(ETUnit.LINEAR_FORCE_UNIT)]
        public double WeldUnitCapacity { get; private set; }

        [DisplayName("Welds")]
        public int WeldLineCount { get { return mWeldLineCount; } }

        public string Element
        {
            get { return mElement; }
        }

        public override string Title
        {
            get
            {
                return ConcentricFilletWeldLineLS.BuildTitle(Element);
            }
        }

        /// <summary>
        /// Static, so a title can be built from an element name without an instance.
        /// </summary>
        public static string BuildTitle(string element)
        {
            return "Fillet Weld - " + element;
        }
    }
}
