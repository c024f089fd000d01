/*
 * Checks the detailing limits of a welded flange plate connection and reports the outcome as pass
 * or fail messages. The constructor builds a ShearTab.Model from the beam, support, tab and tab
 * weld. It runs ShearTabDetailingLS on that model and takes its messages. It then runs
 * slenderness, weld and width checks on the top and bottom plates. Each check appends to the
 * shared Messages list and returns a flag, and the flags are combined into mDetailingIsOK, which
 * drives UnityValue and UnityDisplay. InsertReportTable puts the collected messages into the
 * report, one row each.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.VAConnect
{
    using Microsoft.Reporting.WinForms;
    using IXRARIX.Core.Utility;
    using System.ComponentModel;

    [DisplayName("Welded Flange Plate Detailing")]
    public class WeldedFlangePlateDetailsLS : BaseLS
    {
        /// <summary>
        /// Set once in the constructor, and true only when the shear tab detailing and all five
        /// checks here pass.
        /// </summary>
        private readonly bool mDetailingIsOK;
        private readonly List<string> mMessages;

        protected override string mLocalReportPath
        {
            get { return "IXRARIX.VAConnect.Design.Steel.LimitStates.WeldedFlangePlate.WeldedFlangePlateDetailsLS.rdlc"; }
        }

        public WeldedFlangePlateDetailsLS(WeldedFlangePlate.Model model)
        {
            Debugging.AssertObject(model, "Model sent to WeldedFlangePlateDetailsLS");

            WeldedFlangePlate.FlangePlate topPlate = model.TopPlate;
            WeldedFlangePlate.FlangePlate botPlate = model.BottomPlate;
            Beam beam = model.Beam;
            ShearTab.Support sup = model.Support;

            var abs = new ShearTab.Model(new CopedBeamBuilder(beam).ToImmutable(), sup, model.TabWeld, model.Tab);
            ShearTabDetailingLS st = new ShearTabDetailingLS(abs);

            // mMessages must be assigned before the Messages property is used, because Messages
            // returns this field and would otherwise be null. The Clear call that follows
            // therefore runs on a new, empty list.
            mMessages = new List<string>();
            Messages.Clear();
            Messages.Add("Tension rupture of the beam is not considered.");
            mMessages.AddRange(st.Messages);

            // Each result is stored in its own local before they are combined, so every check runs
            // and records its messages even when an earlier one fails. Combining the calls inline
            // with && would skip the later checks.
            bool slendernessOK = CheckFlangePlateSlenderness(topPlate, botPlate, beam.FlangeWidth);
            bool topWeldsOK = CheckPlateWelds("Top", topPlate, beam.FlangeThickness, sup.Thickness);
            bool bottomWeldsOK = CheckPlateWelds("Bottom", botPlate, beam.FlangeThickness, sup.Thickness);
            bool topWidthOK = CheckPlateVsFlangeWidth("Top", topPlate.Width, beam.FlangeWidth, topPlate.FlangeWeld.Size);
            bool bottomWidthOK = CheckPlateVsFlangeWidth("Bottom", botPlate.Width, beam.FlangeWidth, botPlate.FlangeWeld.Size);

            mDetailingIsOK = st.DetailingIsOK && slendernessOK && topWeldsOK && bottomWeldsOK && topWidthOK && bottomWidthOK;

            CodeText = "Welded Flange Plate Detailing Limits";
        }

        private bool CheckPlateVsFlangeWidth(string element, double plateWidth, double flangeWidth, double weldSize)
        {
            // The plate and flange widths must differ by at least two weld sizes, with the plate
            // either wider or narrower. With a flange of 7.5 and a weld of 0.25, a plate of 8
            // passes because 0.5 is not below 0.5. A plate of 7.75 fails because 0.25 is below
            // 0.5.
            if ((Math.Abs(plateWidth - flangeWidth) < (2 * weldSize)))
            {
                const string fmt = "FAIL: Not enough room for longitudinal fillet welds at the {0} Plate to Flange connection.";
                Messages.Add(String.Format(fmt, element));
                return false;
            }

            return true;
        }

        private bool CheckPlateWelds(
            string element,
            WeldedFlangePlate.FlangePlate flangePlate,
            double flangeThickness,
            double supportThickness
        )
        {
            // Each local check returns null on a pass, or a failure message naming the plate and
            // the code section that Spec reports.
            string CheckFtoSmin() // per Manual 10-60
            {
                string codesecRef;
                // The minimum size comes from the thinner of the two joined parts. The maximum
                // below uses only the plate thickness.
                if (flangePlate.FlangeWeld.Size >= Spec.MinimumFilletWeldSize(Math.Min(flangePlate.Thickness, flangeThickness), out codesecRef))
                    return null;
                const string fmt = "FAILS: {0} Plate to Flange weld is too small per {1}";
                return String.Format(fmt, element, codesecRef);
            }

            string CheckFtoSmax() // per Manual 10-60
            {
                string codesecRef;
                if (flangePlate.FlangeWeld.Size <= Spec.MaximumFilletWeldSize(flangePlate.Thickness, out codesecRef))
                    return null;
                const string fmt = "FAILS: {0} Plate to Flange weld is too large per {1}";
                return String.Format(fmt, element, codesecRef);
            }

            string CheckStoSmin() // per Manual 10-60
            {
                string codesecRef;
                // A full-penetration weld at the column bypasses both support-side fillet checks.
                if ((flangePlate.ColumnFilletWeld.Size >= Spec.MinimumFilletWeldSize(Math.Min(flangePlate.Thickness, supportThickness), out codesecRef)) || flangePlate.FullPenAtColumn)
                    return null;
                const string fmt = "FAILS: {0} Plate to Support weld is too small per {1}";
                return String.Format(fmt, element, codesecRef);
            }

            string CheckStoDistMin() // per Manual 10-60
            {
                string codesecRef;
                if ((flangePlate.ColumnWeldLength >= Spec.MinimumFilletWeldLength(flangePlate.ColumnFilletWeld.Size, out codesecRef)) || flangePlate.FullPenAtColumn)
                    return null;
                const string fmt = "FAILS: {0} Plate to Support weld length is too short per {1}";
                return String.Format(fmt, element, codesecRef);
            }

            // perform the checks
            string[] messages = new[] {
				CheckFtoSmin(),
				CheckFtoSmax(),
				CheckStoSmin(),
				CheckStoDistMin(),
			};

            // gather and report
            messages = messages.Where(e => e != null).ToArray();
            // Failures are added in the order the checks ran. A single adequacy message is added
            // only when none fail.
            if (messages.Any())
            {
                Messages.AddRange(messages);
                return false;
            }
            else
            {
                Messages.Add(element + " Plate weld size is adequate at both the Flange and the Support.");
                return true;

            }
        }

        private bool CheckFlangePlateSlenderness(
            WeldedFlangePlate.FlangePlate topPlate,
            WeldedFlangePlate.FlangePlate bottomPlate,
            double flangeWidth
        )
        {
            Func<WeldedFlangePlate.FlangePlate, bool> check = plate =>
            {
                double b1t, lambda_p;
                // The overhang limit applies only when the plate is wider than the flange. Example
                // with Fy 50: the limits are 0.45 and 1.40 times sqrt(580), about 10.8 and 33.7. A
                // plate 10 wide and 0.5 thick on an 8 wide flange gives ratios of 2 and 16, so it
                // passes.
                if (plate.Width > flangeWidth)
                {
                    // AISC arranges it this way since we're concerned with the 'overhang' of a plate
                    b1t = ((plate.Width - flangeWidth) / 2) / plate.Thickness;
                    lambda_p = 0.45 * Math.Sqrt(29000.0 / plate.Fy);
                    if (b1t > lambda_p)
                        return false;
                }
                // This second ratio uses the narrower of the plate and flange widths, and it is
                // checked for every plate.
                var bt = Math.Min(plate.Width, flangeWidth) / plate.Thickness;
                lambda_p = 1.40 * Math.Sqrt(29000.0 / plate.Fy);
                if (bt > lambda_p)
                    return false;

                return true;

            };

            // One message covers both plates, so the text does not say which plate failed.
            if (!check(topPlate) || !check(bottomPlate))
            {
                Messages.Add("FAILS: Flange plate's width-to-thickness ratio exceeds slenderness limits of Table B4.1a");
                return false;
            }
            Messages.Add("Flange plate's width-to-thickness ratio is nonslender");
            return true;
        }

        public override double UnityValue
        {
            // Double.MaxValue marks any detailing failure. A pass reports 0.0 rather than a
            // computed ratio.
            get { return mDetailingIsOK ? 0.0 : Double.MaxValue; }
        }

        public override string UnityDisplay
        {
            get { return mDetailingIsOK ? "OK" : "Fails"; }
        }

        public List<string> Messages { get { return mMessages; } }

        /// <summary>
        /// Builds a one-column table with one row per message, in the order the messages were
        /// added, and registers it under dataSourceName.
        /// </summary>
        protected override void InsertReportTable(LocalReport report, string dataSourceName)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            dt.Columns.Add("Messages", typeof(string));
            foreach (var meg in Messages)
            {
                dt.Rows.Add(meg);
            }

            report.DataSources.Add(new ReportDataSource(dataSourceName, dt));
        }
    }
}
