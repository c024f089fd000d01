/*
 * Runs a fixed set of pass/fail detailing checks, all from the constructor, for a double-angle
 * connection welded to its support and bolted to the beam web. SetCapacity clears a shared message
 * list, adds fixed assumption notes, and then chains the fit, outstanding-leg, thickness, bolt and
 * weld checks with &&. Each check adds either a passing line or its "FAILS:" lines to that list.
 * The combined boolean drives UnityValue and UnityDisplay. The report turns every message into one
 * row of a single-column table, in the order the messages were added.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using IXRARIX.Core.Utility;
using Microsoft.Reporting.WinForms;
using IXRARIX.Core.Units;

namespace IXRARIX.VAConnect
{
    /// <summary>
    /// This represents the limit state of the detailing of a connection wher the connection is angles
    /// welded to the support and bolted to the beam
    /// </summary>
    [DisplayName("Connection Detailing")]
    public class DoubleAngleWeldedBoltedDetailingLS : BaseLS
    {
        #region Local

        #region Fields

        /// <summary>
        /// The connection model that supplies the angles, the coped beam and the support for every
        /// check.
        /// </summary>
        private readonly DoubleAngleWeldedBolted.Model _connectionModel;
        private readonly DesignBolt _designBolt;
        /// <summary>
        /// Set once by SetCapacity and exposed through DetailingIsOK.
        /// </summary>
        private bool _detailingIsOK;
        /// <summary>
        /// Collects notes and check results in the order they are produced; the report prints them
        /// in this order.
        /// </summary>
        private readonly List<string> _messages;

        #endregion

        #region Properties

        protected override string mLocalReportPath => "IXRARIX.VAConnect.Design.Steel.LimitStates.DoubleAngleWeldedBoltedDetailingLS.rdlc";
        private DoubleAngleWeldedBolted.DoubleAngleWeldedBolted LL => _connectionModel.DoubleAngleWeldedBolted;
        private CopedBeam Beam => _connectionModel.Beam;
        private DoubleAngleWeldedBolted.Support ConnectedTo => _connectionModel.Support;

        #endregion

        #region Constructor

        public DoubleAngleWeldedBoltedDetailingLS(DoubleAngleWeldedBolted.Model model)
        {
            Debugging.AssertObject(model, $"connection model sent to {nameof(DoubleAngleWeldedBoltedDetailingLS)}");
            _connectionModel = model;
            // The typical bolt is stored before the assertion that follows, so the assertion tests
            // the stored value.
            _designBolt = LL.Bolts.Typical;
            Debugging.AssertObject(_designBolt, $"the bolts in the connection model sent to {nameof(DoubleAngleWeldedBoltedDetailingLS)} must support IDesignBolt interface");
            // Bolt checks here assume at most two columns of bolts on the beam side.
            Debugging.AssertCondition(LL.Bolts.CountX <= 2, "there are more than two column of bolts in the boltgroup on the beam side of the connection");
            _messages = new List<string>();
            // Must run after _messages is created, because SetCapacity starts by clearing
            // Messages.
            SetCapacity();
        }

        #endregion

        private void SetCapacity()
        {
            // Clearing first means that running SetCapacity again replaces the old messages
            // instead of repeating them.
            Messages.Clear();
            Messages.Add("Adequate torsional bracing of the beam is assumed at the connection.");
            Messages.Add("The beam is assumed to have no underrun.");
            Messages.Add("The workable gages in the angle legs are assuemd to be adequate.");
            Messages.Add("Eccentricity at the faying surface of the double angles and the support is not considered as the pin which allows for rotational ductility is assumed to occur at the face of the support.");
            // eccX only chooses the wording of the note: a positive value gives "is considered on
            // the beam side", and zero or a negative value gives "is neglected".
            var eccX = Spec.LLDesignEccentricity(LL.A, LL.Bolts.CountX, LL.Bolts.BoltGroupWidth);
            var eccMsg = eccX > 0 ? "is considered on the beam side" : "is neglected";
            Messages.Add($"The eccentricity {eccMsg} in the double-angle connection.");
            // The && chain short-circuits, so the checks after the first failure never run and add
            // no messages. For example, a failing thickness check leaves out all bolt and weld
            // results. The order is fit, outstanding leg, thickness, bolts, welds.
            DetailingIsOK = CheckFit() && CheckOutstandingLegWidth() && CheckThickness() && CheckBolts() && CheckWelds(LL.SupportFilletWeld.Size, LL.Thickness, ConnectedTo.Thickness);
            CodeText = nameof(DoubleAngleWeldedBolted) + " Detailing Limits";
        }

        #region
        
        /// <summary>
        /// Passes when FitsInBeamT returns null; the message added is either its failure text or
        /// the fit note.
        /// </summary>
        private bool CheckFit()
        {
            var err = FitsInBeamT();

            Messages.Add(err ?? "Double Angle fits in beam T dimension.");
            return err == null;
        }

        private bool CheckThickness()
        {
            // Equals 0.625; a thickness exactly at the limit passes because the test is <=.
            const double AISC16Part10MaxAngleThickness = 5 / 8d;
            if (LL.Thickness <= AISC16Part10MaxAngleThickness)
            {
                Messages.Add("Double Angle thickness is less than or equal to the 5/8 inch limit.");
                return true;
            }

            Messages.Add("FAILS: Double Angle thickness exceeds the 5/8 inch limit (AISC 16th Part 10).");
            return false;
        }

        private bool CheckOutstandingLegWidth()
        {
            var actualWidth = LL.OutstandingLegLength;
            // The limit depends on angle length: a length of 17.5 gives a 3 inch limit, and 18
            // gives 4. A width equal to the limit passes because the failure test is strictly less
            // than.
            var shortLegOLWidthLimit = LL.Length <= 17.5 ? 3 : 4;

            if (actualWidth < shortLegOLWidthLimit)
            {
                Messages.Add($"FAILS: Double Angle outstanding leg with is less than the {shortLegOLWidthLimit} inch limit (AISC 16th Part 10).");
                return false;
            }

            Messages.Add($"Double Angle outstanding leg with is greater than or equal to the {shortLegOLWidthLimit} inch limit (AISC 16th Part 10).");
            return true;
        }

        private bool CheckBolts()
        {
            // The smallest of the angle, beam web and support thicknesses sets the maximum bolt
            // spacing.
            var thinnestPart = DoubleUtility.Min(LL.Thickness, Beam.WebThickness, ConnectedTo.Thickness);

            // Both checks are called before the results are combined, so spacing and edge-distance
            // messages are both added even when the first one fails.
            var pass1 = CheckBoltSpacing(thinnestPart);
            var pass2 = CheckBoltEdgeDistance(thinnestPart);
            
            return pass1 && pass2;
        }

        /// <summary>
        /// Check support weld adequacy.
        /// </summary>
        private bool CheckWelds(double supportWeldSize, double llThickness, double supportThickness)
        {
            // Runs both weld-size checks and keeps only the failure strings; an empty array means
            // the weld passes.
            var results = new []
            {
                FilletWeldSizeMax(supportWeldSize, llThickness),
                FillWeldSizeMin(supportWeldSize, llThickness, supportThickness)
            }.Where(e => e != null).ToArray();

            if (results.Any())
            {
                Messages.AddRange(results);
                return false;
            }

            Messages.Add("The Double Angle to Support weld size adequate.");
            return true;
        }

        #endregion
        #region Properties

        public bool DetailingIsOK
        {
            get { return _detailingIsOK; }
            private set { _detailingIsOK = value; }
        }
        public override double UnityValue
        {
            // The result is binary rather than a ratio: 0 when every check passed and
            // double.MaxValue otherwise.
            get { return DetailingIsOK ? 0 : double.MaxValue; }
        }
        public override string UnityDisplay
        {
            get { return DetailingIsOK ? "OK" : "Fails"; }
        }
        public List<string> Messages => _messages;
        #endregion
        #region ReportSupport
        /// <summary>
        /// Builds a one-column table named after Messages with one row per message, and registers
        /// it under the data source name the report asks for.
        /// </summary>
        protected override void InsertReportTable(LocalReport report, string dataSourceName)
        {
            var dataTable = new DataTable();
            dataTable.Columns.Add(nameof(Messages), typeof(string));
            foreach (string message in Messages)
                dataTable.Rows.Add(message);
            report.DataSources.Add(new ReportDataSource(dataSourceName, dataTable));
        }

        private string FitsInBeamT()
        {
            // An angle length equal to the beam T dimension still fits.
            if (LL.Length <= Beam.TDimension)
                return null;
            return "FAILS: Double Angle does not fit in beam T dimension.";
        }

        #region CheckBolts

        /// <summary>
        /// The same three spacing tests run once for rows (SpacingY with CountY) and once for
        /// columns (SpacingX with CountX). Only the non-null failure strings are kept.
        /// </summary>
        private bool CheckBoltSpacing(double thinnestPart)
        {
            var results = new[]
            {
                MinVertSpacingResult(LL.Bolts.SpacingY, LL.Bolts.CountY, "row"),
                MaxVertSpacingResult(LL.Bolts.SpacingY, LL.Bolts.CountY, "row", thinnestPart),
                MinClearVertSpacingResult(LL.Bolts.SpacingY, LL.Bolts.CountY, "row"),

                MinVertSpacingResult(LL.Bolts.SpacingX, LL.Bolts.CountX, "column"),
                MaxVertSpacingResult(LL.Bolts.SpacingX, LL.Bolts.CountX, "column", thinnestPart),
                MinClearVertSpacingResult(LL.Bolts.SpacingX, LL.Bolts.CountX, "column")
            }.Where(e => e!=null).ToArray();
            if (results.Any())
            {
                Messages.AddRange(results);
                return false;
            }

            Messages.Add("Double Angle bolt spacing is adequate.");
            return true;
        }

        /// <summary>
        /// A failure is reported only when there is more than one bolt in that direction. A single
        /// row or column has no spacing, so its spacing value is ignored.
        /// </summary>
        private string MinVertSpacingResult(double spacing, double count, string direciton)
        {
            bool r = spacing < Spec.MinimumBoltSpacing(LL.Bolts.Typical, out var reference);
            if (r && count > 1)
                return Fails($@"Double Angle bolt {direciton} spacing is too small per {reference}", spacing);
            return null;
        }

        /// <summary>
        /// The maximum spacing limit comes from Spec and depends on the thinnest connected part
        /// passed in.
        /// </summary>
        private string MaxVertSpacingResult(double spacing, double count, string direciton, double thinnestPart)
        {
            bool r = spacing > Spec.MaximumBoltSpacing(thinnestPart, true, out var reference);
            if (r && count > 1)
                return Fails($@"Double Angle bolt {direciton} spacing is too large per {reference}", spacing);
            return null;
        }

        private string MinClearVertSpacingResult(double spacing, double count, string direciton)
        {
            // The centre-to-centre spacing is compared with the minimum clear distance plus the
            // standard hole diameter, so the clear gap between adjacent holes is what gets
            // checked.
            bool r = spacing < (Spec.MinimumBoltHoleClearDistance(LL.Bolts.Typical, out var reference) + Spec.CalcStandardHoleDiameter(LL.Bolts.Typical.Size, false));
            if (r && count > 1)
                return Fails($@"Double Angle bolt {direciton} clear spacing is too small per {reference}", spacing);
            return null;
        }

        /// <summary>
        /// Appends the spacing, shown in the small length unit, to a failure message.
        /// </summary>
        private string Fails(string msg, double spacing)
        {
            return $@"FAILS: {msg}. (Spacing = {Unit.show(ETUnit.LENGTH_SMALL_UNIT, spacing, ETUnitFormat.NICE_UNIT)})";
        }

        private bool CheckBoltEdgeDistance(double thinnestPart)
        {
            // Top edge of the beam web in bolt coordinates: half the angle length plus half the
            // beam depth, less Beam.Dct. For example, a length of 12, depth of 18 and Dct of 2
            // give 6 + 9 - 2 = 13, and a highest bolt at Y = 10 then gives elcTop = 3.
            var maxBeamSupportDim = LL.Length / 2 + Beam.Depth / 2 - Beam.Dct;
            var maxBeamPenetrationDepth = LL.Bolts.Bolts.Max(b => b.Location.Y);
            // Bottom edge of the beam web: with the same values and Dcb = 2, this gives 6 - 9 + 2
            // = -1, and a lowest bolt at Y = 1 gives elcBottom = 2.
            var minBeamSupportDim = LL.Length / 2 - Beam.Depth / 2 + Beam.Dcb;
            var minBeamPenetrationDepth = LL.Bolts.Bolts.Min(b => b.Location.Y);

            // Horizontal edge distance on the beam web: the angle's A dimension less the beam
            // offset.
            var dflCh = LL.A - Beam.Offset;
            var elcTop = maxBeamSupportDim - maxBeamPenetrationDepth;
            var elcBottom = minBeamPenetrationDepth - minBeamSupportDim;

            // An uncoped side gives double.MaxValue to the minimum and 0 to the maximum, so it
            // does not affect either result. Only coped edges and dflCh can govern.
            var lcMin = DoubleUtility.Min(dflCh, Beam.IsTopCoped ? elcTop : double.MaxValue, Beam.IsBottomCoped ? elcBottom : double.MaxValue);
            var lcMax = DoubleUtility.Max(dflCh, Beam.IsTopCoped ? elcTop : 0, Beam.IsBottomCoped ? elcBottom : 0);

            // The angle's own edge distances are eh, the horizontal distance from CalcEhLLatBeam,
            // and LL.Ev, the vertical distance. The smaller one is checked against the minimum and
            // the larger one against the maximum.
            var eh = DoubleAngleWeldedBolted.DoubleAngleWeldedBolted.CalcEhLLatBeam(LL.TogetherLegLength, LL.A, LL.Bolts.CountX, LL.Bolts.SpacingX);
            var lcMin2 = DoubleUtility.Min(eh, LL.Ev);
            var lcMax2 = DoubleUtility.Max(eh, LL.Ev);
            
            // Both minimum checks use the same bolt-based limit. The maximum checks use the beam
            // web thickness for the web and the angle thickness for the angles.
            var results = new[]
            {
                EdgeDistanceMinResult(lcMin, "Beam web"),
                EdgeDistanceMinResult(lcMin2, "Double Angle"),
                EdgeDistanceMaxResult(lcMax, Beam.WebThickness, "Beam web"),
                EdgeDistanceMaxResult(lcMax2, LL.Thickness, "Double Angle")
            }.Where(e => e!=null).ToArray();

            if (results.Any())
            {
                Messages.AddRange(results);
                return false;
            }

            Messages.Add("Double Angle bolt edge distances are adequate.");
            return true;
        }

        private string EdgeDistanceMinResult(double lcMin, string element)
        {
            if (lcMin < Spec.MinimumBoltEdgeDistance(LL.Bolts.Typical, out var reference))
                return FailsBoltEdgeDistance($@"{element} bolt edge distance is too small per {reference}",lcMin);

            return null;
        }
        /// <summary>
        /// Depends only on its arguments and Spec, so it is static.
        /// </summary>
        internal static string EdgeDistanceMaxResult(double lcMax, double thickness, string element)
        {
            if (lcMax > Spec.MaximumBoltEdgeDistance(thickness, out var reference))
                return FailsBoltEdgeDistance($@"{element} bolt edge distance is too large per {reference}", lcMax);
           
            return null;
        }

        /// <summary>
        /// Appends the edge distance, shown in the small length unit, to a failure message.
        /// </summary>
        internal static string FailsBoltEdgeDistance(string msg, double edgeDistance)
        {
            return $@"FAILS: {msg}. (Edge Distance = {Unit.show(ETUnit.LENGTH_SMALL_UNIT, edgeDistance, ETUnitFormat.NICE_UNIT)})";
        }

        #endregion

        #region CheckWelds

        /// <summary>
        /// The maximum weld size is based only on the angle thickness.
        /// </summary>
        private static string FilletWeldSizeMax(double supportWeldSize, double llThickness)
        {
            if (supportWeldSize > Spec.MaximumFilletWeldSize(llThickness, out var reference))
                return $@"FAILS: The Double Angle to Support weld size is too large per {reference}";
            return null;
        }

        private static string FillWeldSizeMin(double supportWeldSize, double llThickness, double supportThickness)
        {
            // The minimum weld size is based on the thinner of the angle and the support.
            if (supportWeldSize < Spec.MinimumFilletWeldSize(Math.Min(llThickness,supportThickness), out var reference))
                return $@"FAILS: The Double Angle to Support weld size is too small per {reference}";

            return null;
        }

        #endregion
        #endregion
        #endregion
    }
}
