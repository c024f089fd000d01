/*
 * Runs the detailing checks for a shear tab connection once, when the limit state is constructed,
 * and reduces them to a pass or fail flag plus a log of messages. The constructor stores the model
 * and its typical bolt, then SetCapacity calls IsDetailingOK. IsDetailingOK clears the shared
 * Messages list, adds fixed assumption notes and runs the fit, strength, weld and bolt groups in
 * that order. Each check appends either a pass line or a line starting with FAILS and returns a
 * bool, so message order follows call order. UnityValue and UnityDisplay read the resulting flag,
 * and InsertReportTable copies the messages into the report.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using Microsoft.Reporting.WinForms;

namespace IXRARIX.VAConnect
{
    [DisplayName("Connection Detailing")]
    public class ShearTabDetailingLS : BaseLS
    {
        //
        // members
        //
        protected override string mLocalReportPath
        {
            get { return "IXRARIX.VAConnect.Design.Steel.LimitStates.ShearTabDetailingLS.rdlc"; }
        }

        /// <summary>
        /// The model is the single source of the tab, beam, weld and support; the expression-bodied
        /// properties below re-read it on every access instead of caching.
        /// </summary>
        private readonly IXRARIX.VAConnect.ShearTab.Model mConnection;
        private readonly DesignBolt mDesignBolt;
        private bool mDetailingIsOK;
        /// <summary>
        /// Holds one or more lines per check in call order; IsDetailingOK clears and refills it,
        /// and InsertReportTable reads it.
        /// </summary>
        private readonly List<string> mMessages;

        private ShearTab.ShearTab mPlate => mConnection.Tab;
        private CopedBeam mBeam => mConnection.Beam;
        private FilletWeld mWeld => mConnection.Weld;
        private ShearTab.Support mConnectedTo => mConnection.Support;


        //
        // constructor
        //
        public ShearTabDetailingLS( ShearTab.Model model )
        {
            Debugging.AssertObject( model, "connection model sent to ShearTabDetailingLS" );

            mConnection = model;

            // The typical bolt stands for every bolt in the group: its Fnv and area feed the
            // strength check, and its diameter and size feed the spacing and edge rules.
            mDesignBolt = mPlate.Bolts.Typical;
            Debugging.AssertObject( mDesignBolt, "the bolts in the connection model sent to ShearTabDetailingLS must support IDesignBolt interface" );
            // CheckStrengthExceptions only handles one or two bolt columns; for any other count it
            // returns false.
            Debugging.AssertCondition( mPlate.Bolts.CountX <= 2, "there are more than two columns of bolts in the boltgroup" );

            // The list must exist before SetCapacity, because the checks write into it during
            // construction.
            mMessages = new List<string>();
            SetCapacity();
        }


        /// <summary>
        /// Set the capacity/demand for the limit state
        /// </summary>
        private void SetCapacity()
        {
            DetailingIsOK = IsDetailingOK();

            // needed for results report
            CodeText = "ShearTab Detailing Limits";
        }


        /// <summary>
        /// Wait until CheckXxx() methods are finished to set DetailingIsOK
        /// </summary>
        private bool IsDetailingOK()
        {
            // Clearing first keeps a repeated call from duplicating messages.
            Messages.Clear();

            Messages.Add( "Adequate torsional bracing of the beam is assumed at the connection." );
            Messages.Add( "The beam is assumed to have no underrun." );
            Messages.Add( "Weld lengths are not reduced to account for weld termination." );

            bool isConventional = Spec.IsConventional( mPlate, mBeam );
            string type = isConventional ? "a conventional" : "an extended";
            Messages.Add( "Shear Tab has " + type + " configuration." );

            // Each group is evaluated into its own local before combining, so every group runs and
            // logs its messages even after an earlier one fails. Only the strength check is
            // skipped, with no message, for a conventional configuration because of the
            // short-circuit.
            bool a = CheckFit();
            bool b = isConventional || CheckStrength();
            bool c = CheckWeld();
            bool d = CheckBolts();

            return a && b && c && d;
        }

        private bool CheckFit()
        {
            return CheckFitInTDimension();
        }


        /// <summary>
        /// Either check Ed 10.4, or exceptions
        /// </summary>
        private bool CheckStrength()
        {
            // The allowed thickness comes from the bolt locations about the group centroid, the
            // typical bolt's Fnv and area, the plate Fy and the plate length in Y.
            double maxThickness = MaxPlateThickness(
                mPlate.Bolts.Bolts.Select(b => b.Location).ToList(),
                mPlate.Bolts.Centroid,
                Spec.Fnv(mDesignBolt),
                mDesignBolt.Area,
                mPlate.Fy,
                mPlate.LengthY );

            // A plate exactly at the limit passes.
            if (mPlate.Thickness <= maxThickness)
            {
                Messages.Add( "Shear Tab moment capacity is less than the bolt group moment capacity (Equation 10-6)." );
                return true;
            }

            if (CheckStrengthExceptions())
            {
                // The message cites exception a for a single bolt column and b otherwise; the
                // constructor asserts at most two columns.
                string exception = mPlate.Bolts.CountX == 1 ? "(Exception \"a\" pg 10-50)" : "(Exception \"b\" pg 10-51)";
                Messages.Add( "Shear Tab moment capacity is not required to be less than bolt group moment capacity " + exception + "." );
                return true;
            }

            Messages.Add( "FAILS: Shear Tab moment capacity must be less than bolt group moment capacity (Equation 10-6)." );
            return false;
        }


        private bool CheckWeld()
        {
            // Same pattern as IsDetailingOK: all three weld checks run and log before the results
            // are combined.
            bool a = CheckForMinimumWeldSize();
            bool b = CheckForDoubleEndedWeld();
            bool c = CheckForWeldStrength();

            return a && b && c;
        }

        private bool CheckBolts()
        {
            // The thinner of tab and beam web sets the maximum spacing limit used in
            // CheckBoltSpacing.
            double thinnestPart = Math.Min( mPlate.Thickness, mBeam.WebThickness );

            bool a = CheckBoltSpacing( thinnestPart );
            bool b = CheckBoltEdgeDistance();

            return a && b;
        }


        /// <summary>
        /// in any calculation of max plate thickness it is important
        /// to keep the fv computation consistent.  Here it is rn/A
        /// which neglects moments due to angular orientation of
        /// the bolts. I tracked the original Rn calc usage back to
        /// RECAP B046 bolt design code.
        /// </summary>
        public static double MaxPlateThickness( IEnumerable<IPoint3D> boltCenters, IPoint3D boltGroupCentriod, double boltFnv, double boltArea, double plateFy, double plateLengthY )
        {
            // A zero Fy or plate length would make the denominator below zero, hence these
            // positivity asserts.
            Debugging.AssertCondition( boltFnv > 0, "boltFnv must be greater than zero in MaxPlateThickness" );
            Debugging.AssertCondition( boltArea > 0, "boltArea must be greater than zero in MaxPlateThickness" );
            Debugging.AssertCondition( plateFy > 0, "plateFy must be greater than zero in MaxPlateThickness" );
            Debugging.AssertCondition( plateLengthY > 0, "plateLengthY must be greater than zero in MaxPlateThickness" );

            double cprime = CPrime( boltCenters, boltGroupCentriod );

            // tmax = 6 Fnv Ab C' / (0.90 Fy L^2). For example, Fnv 54, Ab 0.4418, Fy 36, L 9 and
            // C' 2 give 143.1 / 2624.4, about 0.0545, times 2 = 0.109.
            double max = 6.0 * boltFnv * boltArea / (0.90 * plateFy * Math.Pow( plateLengthY, 2.0 )) * cprime;
            return max;
        }


        /// <summary>(10-15) pg 10-51
        /// Get the parameter c' that represents the eccentricity
        /// of each bolt from the centroidal stress region.
        /// It is rewritten here for clarity. The derivation is
        /// ugly but see the AISC65 derivations if you have questions.
        /// </summary>
        public static double CPrime( IEnumerable<IPoint3D> boltCenters, IPoint3D boltGroupCentroid )
        {
            // boltCenters is enumerated three times (Count, Max and the loop), so it should be a
            // materialised collection; CheckStrength passes a list.
            Debugging.AssertObject( boltCenters, "boltCenters sent to MaxPlateThickness" );
            Debugging.AssertObject( boltCenters.Count() > 1, "need at least two bolts in MaxPlateThickness" );
            Debugging.AssertObject( boltGroupCentroid, "boltGroupCentroid sent to MaxPlateThickness" );

            // The farthest bolt distance normalises every ri in the exponent, so the farthest bolt
            // gets the largest weight.
            double max = boltCenters.Max( b => b.DistanceTo( boltGroupCentroid ) );

            double sum = 0;
            foreach (IPoint3D c in boltCenters)
            {
                double ri = c.DistanceTo( boltGroupCentroid );
                // Two bolts 1.5 either side of the centroid each give ri / max = 1 and 1 - e^-3.4
                // = 0.9666, which raised to 0.55 is about 0.9815, so C' = 2 x 1.5 x 0.9815, about
                // 2.94.
                sum += ri * Math.Pow( 1 - Math.Exp( -3.4 * ri / max ), 0.55 );
            }

            return sum;
        }

        /// <summary>
        /// Did that this limitstate pass all checks
        /// </summary>
        public bool DetailingIsOK
        {
            // Written only by SetCapacity during construction, and the setter is private.
            // UnityValue maps it to 0 on pass and double.MaxValue on fail, and UnityDisplay maps
            // it to OK or Fails.
            get { return mDetailingIsOK; }
            private set { mDetailingIsOK = value; }
        }


        /// <summary>
        /// Returns max double value if fails, returns 0 when OK
        /// </summary>
        public override double UnityValue => DetailingIsOK ? 0 : double.MaxValue;


        /// <summary>
        /// Returns "OK" or "Fails"
        /// </summary>
        public override string UnityDisplay => DetailingIsOK ? "OK" : "Fails";

        /// <summary>
        /// Returns the live list rather than a copy, so anything added or cleared through it
        /// changes what the report shows.
        /// </summary>
        public List<string> Messages => mMessages;


        /// <summary>
        /// Adds messages from calulated checks
        /// </summary>
        protected override void InsertReportTable( LocalReport report, string dataSourceName )
        {
            // One string column named Messages, with one row per message in the order the checks
            // logged them.
            var dt = new DataTable();
            dt.Columns.Add( "Messages", "".GetType() );

            foreach (string msg in Messages)
            {
                dt.Rows.Add( msg );
            }
            report.DataSources.Add( new ReportDataSource( dataSourceName, dt ) );
        }


        private bool CheckFitInTDimension()
        {
            // A null message means the check passed, and the pass text is logged in its place.
            string msg = CheckFitInTDimensionMessage();

            Messages.Add( msg ?? "Shear Tab fits in beam T dimension." );
            return msg == null;
        }


        private string CheckFitInTDimensionMessage()
        {
            // A tab exactly as long as the T dimension fits.
            if (mPlate.LengthY <= mBeam.TDimension)
            {
                return null;
            }

            return "FAILS: Shear Tab does not fit in beam T dimension.";
        }


        /// <summary>
        /// Check for strength check exceptions on pages 10-50, 10-51
        /// </summary>
        private bool CheckStrengthExceptions()
        {
            int nx = mPlate.Bolts.CountX;

            const int maxBoltsPerColumn = 12;
            const int minBoltsPerColumn = 2;
            // Either exception needs between 2 and 12 rows per column, inclusive.
            bool nyWithinBounds = mPlate.Bolts.CountY <= maxBoltsPerColumn && mPlate.Bolts.CountY >= minBoltsPerColumn;

            const double threshold = 0.5;
            const double penalty = 0.0625;

            // The thickness limit is half the bolt diameter, raised by 0.0625 with fewer than 6
            // rows (12 / 2 in integer arithmetic) and lowered by 0.0625 otherwise. A 0.75 diameter
            // bolt gives 0.4375 with 4 rows and 0.3125 with 6 or more.
            double factor = threshold * mPlate.Bolts.Typical.Diameter + (mPlate.Bolts.CountY < (maxBoltsPerColumn / 2) ? 1 : -1) * penalty;

            double thinnestPart = Math.Min( mPlate.Thickness, mBeam.WebThickness );
            // A single column checks the thinner of tab and web against the limit and two columns
            // check the thicker, so with two columns both parts must satisfy it.
            bool nyPartRelation = thinnestPart <= factor;

            double thickestPart = Math.Max( mPlate.Thickness, mBeam.WebThickness );
            bool nyOtherPartRelation = thickestPart <= factor;

            // Both Eh and A minus the beam offset must be at least twice the bolt diameter, which
            // is 1.5 for a 0.75 bolt.
            bool boltSpacing = Math.Min( mPlate.Eh, (mPlate.A - mBeam.Offset) ) >= 2 * mPlate.Bolts.Typical.Diameter;

            switch (nx)
            {
                case 1: return nyWithinBounds && nyPartRelation && boltSpacing;
                case 2: return nyWithinBounds && nyOtherPartRelation && boltSpacing;
                default: return false;
            }
        }


        /// <summary>
        /// Check if weld size if adequate (pg 10-49), it must not be less than smallest
        /// part. Also, weld must have a certain length (pg 9-21).
        /// </summary>
        private bool CheckForMinimumWeldSize()
        {
            // Weld size is judged against the thinner of the tab and the support it is welded to,
            // not the beam web.
            double thinnestPart = Math.Min( mPlate.Thickness, mConnectedTo.Thickness );

            string weldMsg = CheckForMinimumWeldSizeMessage( thinnestPart );
            string lenMsg = CheckForMinimumWeldLength();

            // Both size and length are checked and null passes are dropped; if either failed, only
            // the FAILS lines are logged.
            string[] messages = (new[] { weldMsg, lenMsg }).Where( e => e != null ).ToArray();

            if (messages.Any())
            {
                Messages.AddRange( messages );
                return false;
            }

            Messages.Add( "Shear Tab weld size is adequate." );
            return true;
        }


        /// <summary>
        /// returns error message if fail, otherwise returns null
        /// </summary>
        /// <param name="thinnestPart">smallest part size that welds connect</param>
        private string CheckForMinimumWeldSizeMessage( double thinnestPart )
        {
            string msg;
            // Spec returns the minimum size and, through msg, the rule cited in the failure text.
            if (mWeld.Size < Spec.MinimumFilletWeldSize( thinnestPart, out msg ))
            {
                return "FAILS: Shear Tab weld is too small per " + msg;
            }

            return null;
        }


        /// <summary>
        /// returns error message if fail, otherwise returns null
        /// </summary>
        private string CheckForMinimumWeldLength()
        {
            string msg;
            // The tab length in Y is compared with a minimum that Spec derives from the weld size.
            if (mPlate.LengthY < Spec.MinimumFilletWeldLength( mWeld.Size, out msg ))
            {
                return "FAILS: Shear Tab weld length is too short per " + msg;
            }

            return null;
        }


        /// <summary>
        /// Check if the plate weld has been specified as double-ended (pg 10-47)
        /// </summary>
        private bool CheckForDoubleEndedWeld()
        {
            if (!mConnection.Weld.DoubleSided)
            {
                Messages.Add( "FAILS: AISC recommends a double sided weld for the Shear Tab (pg 10-48)." );
                return false;
            }
            Messages.Add( "Shear Tab weld is double sided." );
            return true;
        }


        /// <summary>
        /// Check that tab strength is developed by plate (pg 10-49).
        /// </summary>
        private bool CheckForWeldStrength()
        {
            // Required combined weld size is sqrt(2) x t x min(Fy, 0.75 Fu) / (0.75 Fexx). With t
            // 0.375, Fy 36, Fu 58 and Fexx 70, min(36, 43.5) = 36, giving 19.09 / 52.5, about
            // 0.364.
            double condition = 1.414213562 * mPlate.Thickness * Math.Min( 1.0 * mPlate.Fy, 0.75 * mPlate.Fu ) / (0.75 * mWeld.Fexx);

            // A double sided weld counts twice its size, so in that example a double sided 0.25
            // weld (0.5) passes while a single 0.25 weld fails.
            if ((mConnection.Weld.DoubleSided ? 2 * mWeld.Size : mWeld.Size) < condition)
            {
                Messages.Add( "FAILS: Shear Tab strength should be developed by the fillet welds (pg 10-49)." );
                return false;
            }
            Messages.Add( "Shear Tab strength is developed by the welds." );
            return true;
        }


        private bool CheckBoltSpacing( double thinnestPart )
        {
            // Six checks run: three on spacing between rows (SpacingY, CountY) and three on
            // spacing between columns (SpacingX, CountX). Every failure is logged, not just the
            // first.
            string[] messages =
                (new[]
                {
                    CheckRowBoltSpacingMin( mPlate.Bolts.SpacingY, mPlate.Bolts.CountY, "row", ref thinnestPart ),
                    CheckRowBoltSpacingMax( mPlate.Bolts.SpacingY, mPlate.Bolts.CountY, "row", ref thinnestPart ),
                    CheckRowBoltClearSpacingMin( mPlate.Bolts.SpacingY, mPlate.Bolts.CountY, "row", ref thinnestPart ),
                    CheckRowBoltSpacingMin( mPlate.Bolts.SpacingX, mPlate.Bolts.CountX, "column", ref thinnestPart ),
                    CheckRowBoltSpacingMax( mPlate.Bolts.SpacingX, mPlate.Bolts.CountX, "column", ref thinnestPart ),
                    CheckRowBoltClearSpacingMin( mPlate.Bolts.SpacingX, mPlate.Bolts.CountX, "column", ref thinnestPart )
                })
                .Where( e => e != null ).ToArray();

            if (messages.Any())
            {
                Messages.AddRange( messages );
                return false;
            }
            Messages.Add( "Shear Tab bolt spacing is adequate." );
            return true;
        }

        private string CheckRowBoltSpacingMin( double spacing, double count, string direciton, ref double thinnestPart )
        {
            string b;
            // A single bolt in a direction has no spacing, so a count above 1 gates every rule.
            if (spacing < Spec.MinimumBoltSpacing( mPlate.Bolts.Typical, out b ) && count > 1)
            {
                return CheckRowBoltSpacingError( "Shear Tab bolt " + direciton + " spacing is too small per " + b, spacing, ref thinnestPart );
            }
            return null;
        }

        private string CheckRowBoltSpacingMax( double spacing, double count, string direciton, ref double thinnestPart )
        {
            string b;
            // The maximum depends on the thinner connected part passed in from CheckBolts.
            if (spacing > Spec.MaximumBoltSpacing( thinnestPart, true, out b ) && count > 1)
            {
                return CheckRowBoltSpacingError( "Shear Tab bolt " + direciton + " spacing is too large per " + b, spacing, ref thinnestPart );
            }
            return null;
        }

        private string CheckRowBoltClearSpacingMin( double spacing, double count, string direciton, ref double thinnestPart )
        {
            string b;
            // Centre-to-centre spacing must reach the minimum clear distance plus one standard
            // hole diameter.
            double test = Spec.MinimumBoltHoleClearDistance( mPlate.Bolts.Typical, out b ) + Spec.CalcStandardHoleDiameter( mPlate.Bolts.Typical.Size, false );
            if (spacing < test && count > 1)
            {
                return CheckRowBoltSpacingError( "Shear Tab bolt " + direciton + " clear spacing is too small per " + b, spacing, ref thinnestPart );
            }
            return null;
        }

        private string CheckRowBoltSpacingError( string msg, double spacing, ref double thinnestPart )
        {
            return "FAILS: " + msg + ". (Spacing = " + Unit.show( ETUnit.LENGTH_SMALL_UNIT, spacing, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT ) + ")";
        }


        private bool CheckBoltEdgeDistance()
        {
            // eindMax and eindMin are half the tab length shifted by half the beam depth and by
            // Dct or Dcb; eind and eind2 are the highest and lowest bolt Y.
            double eindMax = mPlate.LengthY / 2.0 + mBeam.Depth / 2 - mBeam.Dct;
            double eind = mPlate.Bolts.Bolts.Max( b => b.Location.Y );
            double eindMin = mPlate.LengthY / 2.0 - mBeam.Depth / 2 + mBeam.Dcb;
            double eind2 = mPlate.Bolts.Bolts.Min( b => b.Location.Y );

            // Three distances are checked: A minus the offset, the gap from the topmost bolt up to
            // eindMax, and the gap from eindMin up to the lowest bolt.
            double lineMin = mPlate.A - mBeam.Offset;
            double lineMax = eindMax - eind;
            double lineMin2 = eind2 - eindMin;

            // The cope distances count only on a coped side; an uncoped side becomes
            // double.MaxValue in the minimum and 0 in the maximum, so it cannot decide either.
            double linesMin = DoubleUtility.Min( new[] { lineMin, mBeam.IsTopCoped ? lineMax : double.MaxValue, mBeam.IsBottomCoped ? lineMin2 : double.MaxValue } );
            double linesMax = DoubleUtility.Max( new[] { lineMin, mBeam.IsTopCoped ? lineMax : 0, mBeam.IsBottomCoped ? lineMin2 : 0 } );

            // The tab's own edge distances are Eh and Ev; the smaller is checked against the
            // minimum and the larger against the maximum.
            double leMin = DoubleUtility.Min( new[] { mPlate.Eh, mPlate.Ev } );
            double leMax = DoubleUtility.Max( new[] { mPlate.Eh, mPlate.Ev } );

            // Minimums come from the typical bolt and maximums from the web or tab thickness, and
            // all failures are logged.
            string[] messages =
                (new[]
                {
                    CheckLcDistMin( linesMin, "Beam web", ref leMin ),
                    CheckLcDistMin( leMin, "Shear Tab", ref leMin ),
                    CheckLcDistMax( linesMax, mBeam.WebThickness, "Beam web" ),
                    CheckLcDistMax( leMax, mPlate.Thickness, "Shear Tab" )
                })
                .Where( e => e != null ).ToArray();

            if (messages.Any())
            {
                Messages.AddRange( messages );
                return false;
            }
            Messages.Add( "Shear Tab bolt edge distances are adequate." );
            return true;
        }

        private string CheckLcDistMin( double lcMin, string element, ref double leMin )
        {
            string msg;
            if (lcMin < Spec.MinimumBoltEdgeDistance( mPlate.Bolts.Typical, out msg ))
            {
                return CheckDistanceError( lcMin, element + " bolt edge distance is too small per " + msg );
            }
            return null;
        }

        /// <summary>
        /// Static, since it uses only its arguments and Spec.
        /// </summary>
        internal static string CheckLcDistMax( double lcMax, double thickness, string element )
        {
            string msg;
            if (lcMax > Spec.MaximumBoltEdgeDistance( thickness, out msg ))
            {
                return CheckDistanceError( lcMax, element + " bolt edge distance is too large per " + msg );
            }
            return null;
        }

        internal static string CheckDistanceError( double edgeDistance, string msg )
        {
            return "FAILS: " + msg + ". (Edge Distance = " +
                Unit.show( ETUnit.LENGTH_SMALL_UNIT, edgeDistance, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT ) + ")";
        }
    }
}
