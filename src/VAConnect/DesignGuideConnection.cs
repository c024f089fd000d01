using System;
using System.Collections.Generic;
using System.Linq;

using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;

using BasePlate = IXRARIX.VAConnect.BasePlate;

namespace IXRARIX.VAConnect
{
    /// <summary>
    /// AISC Design Guide #1:
    /// 2018 AISC/AABC Updated Base Plate and Anchor Rod Design Software.
    ///
    /// Primary convention in this file and elsewhere is the "AISC design guide convention" that column strong y-axis is the
    /// z-axis of the base plate.
    ///
    /// Note that
    /// shortVector = 1 Short (SDX) direction = AISC design guide n-axis = base plate x axis;
    /// longVector = acX = 2 Long (SDY) direction = AISC design guide b-axis = base plate z axis
    /// </summary>
    public class DesignGuideConnection
    {
        #region PUBLIC PARAMETERS

        // WHERE
        // d is the column depth including fillets
        public readonly double ColumnD;
        // b is the column width including fillets
        public readonly double ColumnB;

        // WHERE
        // N is the base plate dimension in the n-direction
        public readonly double BasePlateN;
        // B is the base plate dimension in the b-direction
        public readonly double BasePlateB;

        // WHERE
        // N1 is the pedestal dimension in the n-direction
        public readonly double PedestalN;
        // B1 is the pedestal dimension in the b-direction
        public readonly double PedestalB;

        // STEEL SECTION PROPERTIES
        // depth reduction factor is 0.95 for I-shaped and rectangular columns, and 0.8 for round (AISC Manual Part 9)
        public readonly double DepthReductionFactor;
        // width reduction factor is 0.8 for I-shaped and round columns, and 0.95 for rectangular (AISC Manual Part 9)
        public readonly double WidthReductionFactor;

        // BASE PLATE AND ANCHOR RODS GEOMETRIC PROPERTIES
        // d'
        public readonly double ColumnEffectiveD;
        // b'
        public readonly double ColumnEffectiveB;

        public readonly string BasePlateName;

        // A1 = NB
        public readonly double BasePlateArea;
        // m =  (N-0.95d)/2
        public readonly double BasePlate_m;
        // n = (B-0.8bf)/2
        public readonly double BasePlate_n;
        // nprime = sqrt(dbf)/4
        public readonly double BasePlate_nprime;
        // tp
        public readonly double BasePlateT;
        // Fy
        public readonly double BasePlateFy;
        public readonly double SupportStrength;

        // the base plate geometry relative to the column
        public Polygon3D basePlate;		// base plate design model
        public Polygon3D column;		// reduced section of the column property data

        #endregion

        #region PRIVATE FIELDS

        private readonly IEnumerable<ILine3D> BendingLinesParallelToNAxis;
        private readonly IEnumerable<ILine3D> BendingLinesParallelToBAxis;
        private readonly List<DesignGuideAnchorBolt> mBolts;

        // its important this data is constructed correctly since it is after the reflection in the n-b frame:
        // it should be in the order
        // strong positive
        // strong negative
        // weak positive
        // weak negative
        private readonly TensionSideInfo mStrongPositive;
        private readonly TensionSideInfo mStrongNegative;
        /// <summary>
        /// Tension-side records for the four bending cases, each holding the clipped lever arm, the
        /// column centroid, the one bending line on that side and every bolt on the outermost bolt
        /// row for that case.
        /// </summary>
        private readonly TensionSideInfo mWeakPositive;
        private readonly TensionSideInfo mWeakNegative;
        #endregion

        public IEnumerable<DesignGuideAnchorBolt> Bolts
        {
            get
            {
                return this.mBolts;
            }
        }

        #region CONSTRUCTOR
        /// <summary>
        /// Builds the design model: centres plate, column and bolts on the origin, turns them so
        /// the strong axis lies along y, sets the reduction factors, and finds the bending lines
        /// and tension-side bolt rows for all four moment cases.
        /// </summary>
        public DesignGuideConnection(BasePlate.Model model)
        {
            Debugging.AssertObject(model, "the project sent to DesignGuideBPConnection was null");

            this.basePlate = new Polygon3D(model.PlateBoundary);
            this.column = new Polygon3D(model.ColumnBoundary);

            // In the IXRARIX model the plate is defined by a polygon, extruded in the z direction
            // In the analysis, we need to know the limits of the plate and the column, which we get from  the Polygon3D object
            // We need to move the boundaries to be coincident with the origin in plan, withthe plate z surface passing through origin
            // The Bolt data comes with a location which is expressed in world coordinates
            // unlike the analysis described in the AISC design guide: there the plate is in the positive quadrant,
            // and the bolt doesn't have a location - only x and y coordinates, and it is assumed
            // The final part of the constructor reflects the column and other geometry data in the x axis so that it
            //  conforms to this convention, so we need to move the bolts as well.

            IPoint3D plateCentroid = model.PlateBoundary.Centroid;
            // Bolts are given in world coordinates, so they take the same shift that later brings
            // the plate centroid to the origin; otherwise bolt rows and bending lines would not
            // share one frame.
            double deltaX = -plateCentroid.X;
            double deltaY = -plateCentroid.Y;

            // The bolt index becomes the bolt id, so ids follow the order of model.Bolts.
            this.mBolts = new List<DesignGuideAnchorBolt>();
            foreach (int i in Enumerable.Range(0, model.Bolts.Count))
            {
                BasePlate.AnchorBolt legacyBolt = model.Bolts[ i ];
                // the name munging is last minute and it looks like it's hokey, checkout from here to the PDF output where it gets munged again!
                DesignGuideAnchorBolt bolt = new DesignGuideAnchorBolt( i, legacyBolt.Name, legacyBolt.Location );
                bolt.MoveBy( deltaX, deltaY, 0.0 );
                this.mBolts.Add( bolt );
            }

            Point3D center = new Point3D( 0.0, 0.0, 0.0 );
            this.basePlate.MoveCentroidTo( center );
            // The column is moved to the origin on its own, so any offset between column and plate
            // centroids is lost; from here on both are treated as concentric.
            this.column.MoveCentroidTo( center );

            // rotate the body by 90degrees because then
            // the right triangle repetition is the same as the tutorial

            // design guide 1 => z-axis of plate is strong direction of column
            // which is the default position: do nothing,
            // strong => rotate the body so that the y axis of plate is the strong direction of column

            if ( model.Column.StrongDirection == Cartesian.X )
            {
                // A quarter turn about +z, applied to plate, column and every bolt alike, so that
                // ColumnD and N are both measured along y in every later step.
                double theta = DoubleUtility.PI_OVER_2;
                this.basePlate.RotateAbout( center, theta, new Vector3D( VectorDirection.PlusZ ) );
                this.column.RotateAbout( new Point3D(), theta, new Vector3D( VectorDirection.PlusZ ) );
                foreach ( DesignGuideAnchorBolt bolt in this.mBolts )
                {
                    bolt.RotateAbout( center, theta, new Vector3D( VectorDirection.PlusZ ) );
                }
            }

            // various column attributes
            DepthReductionFactor = 1.0;
            // These stay 1.0 only for a column type the switch does not know; that branch asserts,
            // and in that case d' equals d and b' equals b.
            WidthReductionFactor = 1.0;
            switch ( model.Column.ShapeType )
            {
                case BasePlate.ColumnType.IBEAM:

                    // Manual Part 9
                    DepthReductionFactor = 0.95;
                    WidthReductionFactor = 0.8;

                    break;

                case BasePlate.ColumnType.RECTANGLE:

                    // Manual Part 9
                    DepthReductionFactor = 0.95;
                    WidthReductionFactor = 0.95;

                    break;

                case BasePlate.ColumnType.ROUND:

                    // Manual Part 9, round HSS
                    DepthReductionFactor = 0.8;
                    WidthReductionFactor = 0.8;

                    break;

                default:

                    Debugging.AssertCondition( false, "did you add a new column type?" );
                    break;
            }

            // These are bounding-box extents along each axis, so for a round column d and b are
            // both the diameter.
            this.ColumnD = this.column.MaximumLengthY;
            this.ColumnB = this.column.MaximumLengthX;
            this.BasePlateN = this.basePlate.MaximumLengthY;
            this.BasePlateB = this.basePlate.MaximumLengthX;
            this.ColumnEffectiveD = this.DepthReductionFactor * this.ColumnD;
            this.ColumnEffectiveB = this.WidthReductionFactor * this.ColumnB;
            this.BasePlateName = model.BasePlate.Name;
            this.BasePlateArea = this.basePlate.Area;
            // For example, N = 20 and d = 12 with an I-shaped column give d' = 0.95 * 12 = 11.4
            // and m = (20 - 11.4) / 2 = 4.3.
            this.BasePlate_m = ( this.BasePlateN - this.ColumnEffectiveD ) / 2;
            this.BasePlate_n = ( this.BasePlateB - this.ColumnEffectiveB ) / 2;
            // Uses the full d and b, not the reduced ones; d = 12 and b = 10 give sqrt(120) / 4 ≈
            // 2.74.
            this.BasePlate_nprime = Math.Sqrt( this.ColumnD * this.ColumnB ) / 4;
            this.BasePlateT = model.BasePlate.Thickness;
            this.BasePlateFy = model.BasePlate.Fy;
            List<ILine3D> bendingLinesB = new List<ILine3D>();
            List<ILine3D> bendingLinesN = new List<ILine3D>();
            // The fields share the same list objects, so the lines added below also show up
            // through these fields.
            this.BendingLinesParallelToBAxis = bendingLinesB;
            this.BendingLinesParallelToNAxis = bendingLinesN;


            // bold section of logic in figure 3.12
            double plateOverhangSize = ( this.ColumnB - this.ColumnEffectiveB ) / 2;
            // This is half the reduction in depth; it puts each bending line parallel to the b
            // axis that far inside the column's front or back edge, for example (12 - 11.4) / 2 =
            // 0.3.
            double width = ( this.ColumnD - this.ColumnEffectiveD ) / 2;
            // The bending lines run across the full plate width or depth, so their ends come from
            // the plate corners even though the names say column.
            double columnLeft = this.basePlate.CornerPoints.Min( p => p.X );
            double columnRight = this.basePlate.CornerPoints.Max( p => p.X );
            double columnFront = this.basePlate.CornerPoints.Min( p => p.Y );
            double columnBack = this.basePlate.CornerPoints.Max( p => p.Y );

            double flangeLeft = this.column.CornerPoints.Min( p => p.X );
            double flangeRight = this.column.CornerPoints.Max( p => p.X );
            double flangeFront = this.column.CornerPoints.Min( p => p.Y );
            double flangeBack = this.column.CornerPoints.Max( p => p.Y );

            double columnCentroidX = this.column.Centroid.X;

            // Boxed and round columns get two lines in each direction, one near each face.
            if ( model.Column.ShapeType == BasePlate.ColumnType.RECTANGLE || model.Column.ShapeType == BasePlate.ColumnType.ROUND )
            {
                // bending n axis lines
                double targetSpanCoordinate = flangeLeft + plateOverhangSize;
                double targetCrossSpanCoordinate = flangeFront + width;

                // the L lines are bending N parallel
                Line3D firstBendingLine = new Line3D( new Point3D( targetSpanCoordinate, columnFront, 0.0 ), new Point3D( targetSpanCoordinate, columnBack, 0.0 ) );
                // bending n lines, the C lines are bending B parallel
                Line3D secondBendingLine = new Line3D( new Point3D( columnLeft, targetCrossSpanCoordinate, 0.0 ), new Point3D( columnRight, targetCrossSpanCoordinate, 0.0 ) );

                // There is bolts on all 4 sides of the column
                bendingLinesB.Add( secondBendingLine );
                bendingLinesN.Add( firstBendingLine );
                // And the opposite sides
                targetSpanCoordinate = flangeRight - plateOverhangSize;
                targetCrossSpanCoordinate = flangeBack - width;
                
                // add "bending n" lines
                firstBendingLine = new Line3D( new Point3D( targetSpanCoordinate, columnFront, 0.0 ), new Point3D( targetSpanCoordinate, columnBack, 0.0 ) );
                // bending b lines
                secondBendingLine = new Line3D( new Point3D( columnLeft, targetCrossSpanCoordinate, 0.0 ), new Point3D( columnRight, targetCrossSpanCoordinate, 0.0 ) );
                bendingLinesB.Add( secondBendingLine );
                bendingLinesN.Add( firstBendingLine );
            }
            else if ( model.Column.ShapeType == BasePlate.ColumnType.IBEAM )
            {

                double targetSpanCoordinate = flangeFront + width;
                // bending b lines, the /\ and \/ lines are bending B parallel
                Line3D secondBendingLine = new Line3D( new Point3D( columnLeft, targetSpanCoordinate, 0.0 ), new Point3D( columnRight, targetSpanCoordinate ) );
                // add "bending b" lines
                bendingLinesB.Add( secondBendingLine );

                targetSpanCoordinate = flangeBack - width;
                secondBendingLine = new Line3D( new Point3D( columnLeft, targetSpanCoordinate, 0.0 ), new Point3D( columnRight, targetSpanCoordinate ) );
                // add "bending b" lines
                bendingLinesB.Add( secondBendingLine );

                // the web line through the column centroid is bending N parallel
                Line3D firstBendingLine = new Line3D( new Point3D( columnCentroidX, columnFront, 0.0 ), new Point3D( columnCentroidX, columnBack ) );
                // add "bending n" lines
                bendingLinesN.Add( firstBendingLine );
            }
            else
            {
                Debugging.AssertCondition( false, "unknown column type" );
            }

            // posiive moment is tension at the base plate above the neutral axis in design guide figure 3.12
            // maximum y coordinates of bolts describes location of the neutral axis
            double tensionCoordinate = this.mBolts.Max( b => b.Y );
            // The tension row is every bolt whose coordinate matches the extreme one within the
            // DoubleUtility tolerance, so several bolts in a row share the tension.
            IEnumerable<DesignGuideAnchorBolt> tensileBoltsStrongPositive = ( from b in this.mBolts
                                                                              where DoubleUtility.Equals( b.Y, tensionCoordinate )
                                                                              select b ).ToList();

            // there is always one bending line along strong positive
            double tensileLineStrongBendingDistance = this.BendingLinesParallelToBAxis.Max( l => l.StartPoint.Y );
            // find the bending line for strong axis positive bending
            ILine3D strongPositiveBendingLine = ( from l in this.BendingLinesParallelToBAxis
                                                  where DoubleUtility.Equals( l.StartPoint.Y, tensileLineStrongBendingDistance )
                                                  select l ).Single();
            double tensileStrongStrongPositiveLeverMoment = tensionCoordinate - strongPositiveBendingLine.StartPoint.Y;
            // Special case: if the bolt overlaps, the line length is negative, so avoid confusion with any mention of "hook" length here
            if ( tensileStrongStrongPositiveLeverMoment < 0.0 )
            {
                // A bolt lying inside the bending line would give a negative lever arm; it is
                // clipped to zero so that bolt adds no plate moment.
                tensileStrongStrongPositiveLeverMoment = 0.0;
            }
            this.mStrongPositive = new TensionSideInfo( tensileStrongStrongPositiveLeverMoment, this.column.Centroid, strongPositiveBendingLine, tensileBoltsStrongPositive );

            tensionCoordinate = this.mBolts.Min( b => b.Y );
            List<DesignGuideAnchorBolt> tensileBoltsStrongNegative = ( from b in this.mBolts
                                                                       where DoubleUtility.Equals( b.Y, tensionCoordinate )
                                                                       select b ).ToList();

            double tensileLineStrongBendingDistance2 = this.BendingLinesParallelToBAxis.Min( l => l.StartPoint.Y );
            ILine3D strongNegativeBendingLine = ( from l in this.BendingLinesParallelToBAxis
                                                  where DoubleUtility.Equals( l.StartPoint.Y, tensileLineStrongBendingDistance2 )
                                                  select l ).Single();
            double tensileStrongStrongNegativeLeverMoment = strongNegativeBendingLine.StartPoint.Y - tensionCoordinate;
            // Special case: if the bolt overlaps, the line length is negative, so avoid confusion with any mention of "hook" length here
            if ( tensileStrongStrongNegativeLeverMoment < 0.0 )
            {
                tensileStrongStrongNegativeLeverMoment = 0.0;
            }
            this.mStrongNegative = new TensionSideInfo( tensileStrongStrongNegativeLeverMoment, this.column.Centroid, strongNegativeBendingLine, tensileBoltsStrongNegative );

            // Weak positive takes the minimum-x bolts and the minimum-x line, the mirror of the
            // strong case, where positive takes maximum y.
            tensionCoordinate = this.mBolts.Min( b => b.X );
            List<DesignGuideAnchorBolt> tensileBoltsWeakPositive = ( from b in this.mBolts
                                                                     where DoubleUtility.Equals( b.X, tensionCoordinate )
                                                                     select b ).ToList();

            double tensileLineWeakAxisBendingDistance = this.BendingLinesParallelToNAxis.Min( l => l.StartPoint.X );
            ILine3D weakPositiveBendingLine = ( from l in this.BendingLinesParallelToNAxis
                                                where DoubleUtility.Equals( l.StartPoint.X, tensileLineWeakAxisBendingDistance )
                                                select l ).Single();
            double tensileWeakStrongPositiveLeverMoment = weakPositiveBendingLine.StartPoint.X - tensionCoordinate;
            // Special case: if the bolt overlaps, the line length is negative, so avoid confusion with any mention of "hook" length here
            if ( tensileWeakStrongPositiveLeverMoment < 0.0 )
            {
                tensileWeakStrongPositiveLeverMoment = 0.0;
            }
            this.mWeakPositive = new TensionSideInfo( tensileWeakStrongPositiveLeverMoment, this.column.Centroid, weakPositiveBendingLine, tensileBoltsWeakPositive );

            tensionCoordinate = this.mBolts.Max( b => b.X );
            List<DesignGuideAnchorBolt> tensileBoltsWeakNegative =
                ( from b in this.mBolts
                  where DoubleUtility.Equals( b.X, tensionCoordinate )
                  select b ).ToList();

            double weakAxisTensileLineBendingDistance = this.BendingLinesParallelToNAxis.Max( l => l.StartPoint.X );
            ILine3D weakNegativeBendingLine = ( from l in this.BendingLinesParallelToNAxis
                                                where DoubleUtility.Equals( l.StartPoint.X, weakAxisTensileLineBendingDistance )
                                                select l ).Single();
            double tensileWeakStrongNegativeLeverMoment = tensionCoordinate - weakNegativeBendingLine.StartPoint.X;
            // Special case: if the bolt overlaps, the line length is negative, so avoid confusion with any mention of "hook" length here
            if ( tensileWeakStrongNegativeLeverMoment < 0.0 )
            {
                tensileWeakStrongNegativeLeverMoment = 0.0;
            }
            this.mWeakNegative = new TensionSideInfo( tensileWeakStrongNegativeLeverMoment, this.column.Centroid, weakNegativeBendingLine, tensileBoltsWeakNegative );
        }
        #endregion

        // For a certain side of the base plate (strong/weak positive or negative), get the side information
        public TensionSideInfo TensionSideInfo( bool isWeakBending, bool isNegativeMoment )
        {
            // Picks one of the four records built in the constructor; the result is never null.
            TensionSideInfo iD = null;
            if ( !isWeakBending )
            {
                if ( !isNegativeMoment )
                {
                    iD = this.mStrongPositive;
                }
                else
                {
                    iD = this.mStrongNegative;
                }
            }
            else if ( !isNegativeMoment )
            {
                iD = this.mWeakPositive;
            }
            else
            {
                iD = this.mWeakNegative;
            }
            return iD;
        }
    }
}
