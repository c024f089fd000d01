/*
 * Draws a two-dimensional picture of a beam joined to a support by a bolted double angle on a WPF
 * canvas. It shows an in-plane side view at the origin and, when the filter asks for it, a front
 * view to the right centred on FrontViewCenterX. Draw calls the element painters in a fixed order.
 * Each painter checks its own filter flags and then calls a matching dimension method, which
 * checks the flags again, so dimensions follow the same switches as the shapes. All geometry is
 * rebuilt from the model returned by the stored delegate on every property access; nothing is
 * cached between passes. Mouse hits on a shape pass the clicked element to Select, which rebuilds
 * the model with only that element selected and hands it to the controller.
 */
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.VAConnect.DoubleAngleBolted
{

    /// <summary>
    /// DoubleAngleBoltedGraphics implements IGraphicView2D for Bolted Angle Beam Web Side Connection Design.
    /// </summary>
    public class Graphics : GraphicView2D
    {
        #region Constructors

        /// <summary>
        /// Protected constructor.
        /// </summary>
        /// <param name="getModel">Provides access to current Model</param>
        /// <param name="canvas">Drawing canvas</param>
        /// <param name="filter">Display filter</param>
        /// <summary>
        /// Draws the model of the open project, as the connection type's GraphicsFactory asks.
        /// </summary>
        public Graphics(System.Windows.Controls.Canvas canvas, IViewFilter filter) : this(() => VAC.Controller.GetProject().Model, canvas, filter) { }

        /// <summary>
        /// Both constructors end here. The public one passes a delegate that reads the open
        /// project's model, and that delegate is called again each time a property below is read,
        /// so each draw sees the model as it is then.
        /// </summary>
        protected Graphics( System.Func<Model> getModel, System.Windows.Controls.Canvas canvas, IViewFilter filter ) 
         : base( canvas, filter )
        {
            // Both arguments are stored and dereferenced on every draw and extents call, so they
            // are checked here before being kept.
            IXRARIX.Core.Utility.Debugging.AssertObject( filter, "filter sent to DoubleAngleBoltedGraphics" );
            IXRARIX.Core.Utility.Debugging.AssertObject( getModel, "getModel sent to DoubleAngleBoltedGraphics" );
            
            // mFilter gates every painter, every dimension method and the front-view part of
            // ModelExtents.
            mFilter   = filter;
            mGetModel = getModel;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Draws the designer graphics
        /// </summary>
        protected override void Draw( )
        {
            // The in-plane painters come first, then the front-view painters that sit beside them.
            // Bolts come after the angle and support, and each bolt rectangle is drawn through
            // those parts.
            DrawBeam( );
            DrawBeamFrontView( );
            DrawDoubleAngle( );
            DrawAngleFrontView( );
            DrawSupport( );
            DrawBolts( );
            DrawBoltsFrontView( );
            // The load marker sits at half the together-leg length in x and at y = 0. That is
            // mid-height of the angle, because the angle and the beam are both shifted so they are
            // centred on y = 0.
            DrawLoads( 0.0, new IXRARIX.Core.Geometry.Point3D( 0.5 * DoubleAngleBolted.TogetherLegLength, 0.0 ) );
        }

        /// <summary>
        /// Draws the beam
        /// </summary>
        private void DrawBeam( )
        {

            // The beam outline and flange lines are skipped when the filter hides the beam, but
            // DrawBeamDimensions at the end still runs and checks the filter itself.
            if(mFilter.DrawBeam)
            {
                DrawPolygon( BeamBoundary, DrawingOptions( ConnectedBeam.Selected, BeamColor ), BeamHit );

                // Sorting by Y and then X and taking the last point gives the highest corner, and
                // among equal heights the one farthest right. That is the top of the beam's cut
                // end at Offset + BeamLength.
                IXRARIX.Core.Interfaces.IPoint3D rightmostPoint = BeamBoundary.CornerPoints.OrderBy( p => p.Y ).ThenBy( p => p.X ).Last( );
                // BeamBoundary is moved down by half the depth, so this maximum is Depth / 2, the
                // top face of the beam.
                double                        y             = System.Linq.Enumerable.Max( BeamBoundary.CornerPoints, p => p.Y );

                // This is the inner face of the top flange, one flange thickness below the top. It
                // starts where the top cope ends (Offset + Ct) and runs to the right end.
                IXRARIX.Core.Geometry.Point3D start = new IXRARIX.Core.Geometry.Point3D( ConnectedBeam.Offset + ConnectedBeam.Ct, 
                                                                                      y - ConnectedBeam.FlangeThickness );
                IXRARIX.Core.Geometry.Point3D end   = new IXRARIX.Core.Geometry.Point3D( rightmostPoint.X, y - ConnectedBeam.FlangeThickness );

                System.Windows.Shapes.Line line = GetLine( start, end );
                mCanvas.Children.Add( line );

                // When the cope is shallower than the flange, the outline's vertical cope edge
                // stops above the flange line. For example, with flange 0.5 and Dct 0.25, the edge
                // ends at y − 0.25 and the flange line is at y − 0.5.
                if(ConnectedBeam.IsTopCoped && ConnectedBeam.Dct < ConnectedBeam.FlangeThickness )
                {
                    IXRARIX.Core.Geometry.Point3D copeStart = new IXRARIX.Core.Geometry.Point3D( ConnectedBeam.Offset + ConnectedBeam.Ct,
                                                                                          y - ConnectedBeam.Dct );

                    // This closes that gap with a vertical segment at x = Offset + Ct, from the
                    // flange line up to the bottom of the cope.
                    System.Windows.Shapes.Line cope = GetLine( start, copeStart );
                    mCanvas.Children.Add( cope );
                }

                // The same is done for the bottom flange. y − Depth is the bottom face, so adding
                // FlangeThickness gives the flange's inner face, starting after the bottom cope
                // length Cb.
                start = new IXRARIX.Core.Geometry.Point3D( ConnectedBeam.Offset + ConnectedBeam.Cb,
                                                            y - ConnectedBeam.Depth + ConnectedBeam.FlangeThickness);
                end   = new IXRARIX.Core.Geometry.Point3D( rightmostPoint.X, 
                                                            y - ConnectedBeam.Depth + ConnectedBeam.FlangeThickness );

                System.Windows.Shapes.Line line2 = GetLine( start, end );
                mCanvas.Children.Add( line2 );

                // This mirrors the top-cope case. When Dcb is less than the flange thickness, a
                // segment joins the flange line down to the cope edge at y − Depth + Dcb.
                if(ConnectedBeam.IsBottomCoped && ConnectedBeam.Dcb < ConnectedBeam.FlangeThickness )
                {
                    IXRARIX.Core.Geometry.Point3D copeStart = new IXRARIX.Core.Geometry.Point3D( ConnectedBeam.Offset + ConnectedBeam.Cb, 
                                                                                          y - ConnectedBeam.Depth + ConnectedBeam.Dcb );

                    System.Windows.Shapes.Line cope = GetLine( start, copeStart );
                    mCanvas.Children.Add( cope );
                }
            }

            DrawBeamDimensions(  );
        }

        /// <summary>
        /// Draws the Double Angle Bolted Framing
        /// </summary>
        private void DrawDoubleAngle( )
        {
            // The options are built even when the angle is hidden; they are used only inside the
            // filter branch.
            DrawingOptions opts = DrawingOptions( DoubleAngleBolted.Selected, PlateColor );
            if(mFilter.DrawDoubleAngle)
            {
                // The together leg's boundary is wrapped in a new polygon and then shifted down by
                // half the angle length. The angle is then centred on y = 0, matching the beam,
                // whose outline is shifted by half its depth.
                IXRARIX.Core.Geometry.Polygon3D boundary = new IXRARIX.Core.Geometry.Polygon3D( DoubleAngleBolted.LLTogether.Boundary );
                boundary.MoveBy( 0, -DoubleAngleBolted.Length / 2, 0 );
                
                DrawPolygon( boundary, opts, DoubleAngleBoltedHit );

                // This is a vertical line at x = Thickness covering the full angle length, marking
                // the angle thickness inside the leg outline.
                IXRARIX.Core.Geometry.Point3D start = new IXRARIX.Core.Geometry.Point3D( DoubleAngleBolted.Thickness, 
                                                                                  0.5 * DoubleAngleBolted.Length );
                IXRARIX.Core.Geometry.Point3D end = new IXRARIX.Core.Geometry.Point3D( DoubleAngleBolted.Thickness, -0.5 * DoubleAngleBolted.Length );

                IXRARIX.Core.Geometry.Line3D angleLine = new IXRARIX.Core.Geometry.Line3D( start, end );
                DrawLine( angleLine, opts, DoubleAngleBoltedHit );
            }

            DrawDoubleAngleDimensions( );
        }

        /// <summary>
        /// Draws the support element
        /// </summary>
        private void DrawSupport( )
        {
            // The support plate is drawn in the beam colour. SupportElement builds a new
            // SteelPlate on each access, so Selected reflects the current model.
            if(mFilter.DrawSupport)
            {
                DrawPolygon( SupportElement.Boundary, DrawingOptions( SupportElement.Selected, BeamColor ), SupportHit );
            }
            DrawSupportDimensions( );
        }

        /// <summary>
        /// Draws bolts on the web or leg of the double angle, depending on filter
        /// </summary>
        private void DrawBolts( )
        {
            // Bolts are drawn in two passes: each bolt's face outline with a centre cross, then a
            // side section through each bolt.
            DrawingOptions opts = DrawingOptions( BoltGroup.Selected, BoltColor );
            if(mFilter.DrawBolts)
            {
                // Each bolt boundary is shifted down by Length / 2, the same shift used for the
                // angle, so bolt positions line up with the drawn leg. A click on a bolt selects
                // the double angle, not the bolts.
                foreach(DesignBolt bolt in BoltGroup.Bolts )
                {
                    IXRARIX.Core.Geometry.Polygon3D boundary = new IXRARIX.Core.Geometry.Polygon3D(bolt.Boundary); 
                    boundary.MoveBy( 0, -DoubleAngleBolted.Length / 2, 0 );

                    DrawPolygon( boundary, opts, DoubleAngleBoltedHit );
                    DrawBoltCenterMarker( boundary.Centroid, bolt.Diameter, BoltGroup.Selected, DoubleAngleBoltedHit );
                }

                // The second pass draws each bolt as a rectangle one typical diameter high,
                // running from the far face of the support (x = −Support.Thickness) through the
                // angle thickness.
                foreach(DesignBolt bolt in BoltGroup.Bolts )
                {
                    double thickness = DoubleAngleBolted.Thickness + Support.Thickness;
                    double diameter  = BoltGroup.Typical.Diameter;
                    double bx        = -Support.Thickness;
                    // This is the rectangle's bottom edge, centred on the bolt after the −Length/2
                    // shift. For example, with bolt.Y = 3, diameter 0.75 and Length 9, by = 3 −
                    // 0.375 − 4.5 = −1.875, and the axis falls at −1.5.
                    double by        = bolt.Y - 0.5 * diameter - DoubleAngleBolted.Length / 2;                    
                    
                    IXRARIX.Core.Geometry.Polygon3D boundary = Rectangle( thickness, diameter, bx, by );

                    // The axis line reaches 0.5 past each end of the rectangle so the centreline
                    // shows beyond the bolt shank.
                    IXRARIX.Core.Geometry.Point3D start = new IXRARIX.Core.Geometry.Point3D( bx - 0.5, by + 0.5 * diameter );
                    IXRARIX.Core.Geometry.Point3D end   = new IXRARIX.Core.Geometry.Point3D( DoubleAngleBolted.Thickness + 0.5, by + 0.5 * diameter );
                    IXRARIX.Core.Geometry.Line3D  axis  = new IXRARIX.Core.Geometry.Line3D( start, end );

                    DrawPolygon( boundary, opts, DoubleAngleBoltedHit );
                    DrawLine( axis, CenterlineOptions( BoltGroup.Selected, BoltColor ), DoubleAngleBoltedHit );                            
                }

            }
            DrawBoltDimensions( );
        }
        #endregion

        /// <summary>
        /// Draws the dimensions of the connected in-plane beam and its copes
        /// </summary>
        private void DrawBeamDimensions()
        {
            // Dimensions need both the dimension switch and the beam switch.
            if(mFilter.DrawDimensions && mFilter.DrawBeam )
            {
                IXRARIX.Core.Interfaces.IPoint3D rightmostPoint = BeamBoundary.CornerPoints.OrderBy( p => p.Y ).ThenBy( p => p.X ).Last( );
                double                        beamDepth     = ConnectedBeam.Depth;
                double                        offset        = ConnectedBeam.Offset;
                
                // The beam outline is moved down by Depth / 2, so zero is the bottom face of the
                // beam and beamDepth + zero is the top face.
                double zero = -beamDepth / 2;

                // The overall depth is measured along the beam's right end with a 50-unit offset,
                // which is larger than the inner T dimension's offset.
                IXRARIX.Core.Geometry.Point3D p4 = new IXRARIX.Core.Geometry.Point3D( rightmostPoint.X, beamDepth + zero );
                IXRARIX.Core.Geometry.Point3D p5 = new IXRARIX.Core.Geometry.Point3D( rightmostPoint.X, zero );
                DrawDimension( p4, p5, 50, TextLocation.Right );

                // The T dimension is centred within the depth, leaving (Depth − T) / 2 at each
                // end. For example, with Depth 18 and T 15.5 the margin is 1.25, so it spans 7.75
                // to −7.75.
                p4 = new IXRARIX.Core.Geometry.Point3D( rightmostPoint.X, beamDepth + zero - (beamDepth - ConnectedBeam.TDimension) / 2 );
                p5 = new IXRARIX.Core.Geometry.Point3D( rightmostPoint.X, zero + (beamDepth - ConnectedBeam.TDimension) / 2 );
                DrawDimension( p4, p5, 50, TextLocation.Left, " (T)" );

                // This measures the gap from the support face at x = 0 to the beam end at Offset,
                // at the height of the bottom cope depth. Its text goes below only when the beam
                // is bottom coped with a zero cope depth, and above otherwise.
                p4 = new IXRARIX.Core.Geometry.Point3D( 0, zero + ConnectedBeam.Dcb );
                p5 = new IXRARIX.Core.Geometry.Point3D( offset, zero + ConnectedBeam.Dcb );
                DrawDimension( p4, p5, DimensionOffset, 
                                    IXRARIX.Core.Utility.DoubleUtility.IsZero( ConnectedBeam.Dcb ) && ConnectedBeam.IsBottomCoped
                                        ? TextLocation.Bottom 
                                        : TextLocation.Top  );

                // The four-point dimension takes the cope's inner corner at the beam end, the
                // beam's top corner at the end, and the point where the top edge resumes after Ct,
                // passed twice.
                if(ConnectedBeam.IsTopCoped)
                {
                    IXRARIX.Core.Geometry.Point3D top1 = new IXRARIX.Core.Geometry.Point3D( offset, beamDepth + zero - ConnectedBeam.Dct );
                    IXRARIX.Core.Geometry.Point3D top2 = new IXRARIX.Core.Geometry.Point3D( offset, beamDepth + zero );
                    IXRARIX.Core.Geometry.Point3D bot1 = new IXRARIX.Core.Geometry.Point3D( offset + ConnectedBeam.Ct, beamDepth + zero );

                    DrawDimension( top1, top2, bot1, bot1, DimensionOffset, TextLocation.Top );
                }

                // The cope depth is dimensioned whenever Dct is positive, whether or not
                // IsTopCoped is set, along the vertical cope edge at Offset + Ct.
                if(ConnectedBeam.Dct > 0)
                {
                    p4 = new IXRARIX.Core.Geometry.Point3D( offset + ConnectedBeam.Ct, beamDepth + zero - ConnectedBeam.Dct );
                    p5 = new IXRARIX.Core.Geometry.Point3D( offset + ConnectedBeam.Ct, beamDepth + zero );
                    DrawDimension( p4, p5, DimensionOffset, TextLocation.Left );
                }

                // This mirrors the top-cope dimension at the bottom face, with the text placed
                // below.
                if(ConnectedBeam.IsBottomCoped )
                {
                    IXRARIX.Core.Geometry.Point3D bottom1 = new IXRARIX.Core.Geometry.Point3D( offset, zero + ConnectedBeam.Dcb );
                    IXRARIX.Core.Geometry.Point3D bottom2 = new IXRARIX.Core.Geometry.Point3D( offset, zero );
                    IXRARIX.Core.Geometry.Point3D top     = new IXRARIX.Core.Geometry.Point3D( offset + ConnectedBeam.Cb, zero );

                    DrawDimension( bottom1, bottom2, top, top, DimensionOffset, TextLocation.Bottom );
                }

                // The bottom cope depth runs from zero up to zero + Dcb at x = Offset + Cb, and is
                // skipped when Dcb is zero or negative.
                if(ConnectedBeam.Dcb > 0)
                {
                    p4 = new IXRARIX.Core.Geometry.Point3D( offset + ConnectedBeam.Cb, zero + ConnectedBeam.Dcb );
                    p5 = new IXRARIX.Core.Geometry.Point3D( offset + ConnectedBeam.Cb, zero );
                    DrawDimension( p4, p5, DimensionOffset, TextLocation.Left );
                }
            }
        }

        /// <summary>
        /// Draws the double angle dimensions in the in-plane view
        /// </summary>
        private void DrawDoubleAngleDimensions( )
        {
            // This uses the same centred frame as DrawDoubleAngle: the angle spans ±Length/2 in y,
            // and the together leg spans 0 to TogetherLegLength in x.
            if(mFilter.DrawDimensions && mFilter.DrawDoubleAngle)
            {

                // The angle length is dimensioned along the support's far face (x =
                // −Support.Thickness) so it stays clear of the beam and bolts.
                IXRARIX.Core.Geometry.Point3D a1 = new IXRARIX.Core.Geometry.Point3D( -Support.Thickness,  0.5 * DoubleAngleBolted.Length );

                IXRARIX.Core.Geometry.Point3D b1 = new IXRARIX.Core.Geometry.Point3D( -Support.Thickness, -0.5 * DoubleAngleBolted.Length );                
                DrawDimension( a1, b1, 30, TextLocation.Left );

                a1 = new IXRARIX.Core.Geometry.Point3D( 0,  0.5 * DoubleAngleBolted.Length );

                // The together-leg length is measured along the angle's top edge, from the support
                // face at x = 0.
                b1 = new IXRARIX.Core.Geometry.Point3D( DoubleAngleBolted.TogetherLegLength, 0.5 * DoubleAngleBolted.Length );
                DrawDimension( a1, b1, 30, TextLocation.Top );
            }
        }

        /// <summary>
        /// Only the front view draws these dimensions. Each one runs from a web face outward by the
        /// outstanding leg length, one on each side of the web centreline FrontViewCenterX.
        /// </summary>
        private void DrawDoubleAngleFrontDimensions()
        {
            // All three switches are needed, so hiding the front view also hides these dimensions.
            if(mFilter.DrawDimensions && mFilter.DrawDoubleAngle && mFilter.DrawFrontView)
            {
                double length      = DoubleAngleBolted.Length;
                double webThk      = ConnectedBeam.WebThickness;
                double outstanding = DoubleAngleBolted.OutstandingLegLength;

                IXRARIX.Core.Geometry.Point3D a = new IXRARIX.Core.Geometry.Point3D( FrontViewCenterX - ( 0.5 * webThk ) - outstanding, 0.5 * length );
                IXRARIX.Core.Geometry.Point3D b = new IXRARIX.Core.Geometry.Point3D( FrontViewCenterX - ( 0.5 * webThk ),               0.5 * length );
                DrawDimension( a, b, 30, TextLocation.Top );

                a = new IXRARIX.Core.Geometry.Point3D( FrontViewCenterX + ( 0.5 * webThk ), 0.5 * length );
                b = new IXRARIX.Core.Geometry.Point3D( FrontViewCenterX + ( 0.5 * webThk ) + outstanding, 0.5 * length );
                DrawDimension( a, b, 30, TextLocation.Top );
            }
        }
        

        /// <summary>
        /// Draws support in plane bounds
        /// </summary>
        private void DrawSupportDimensions()
        {
            // The support width is measured along its lowest edge, from −LengthX to the support
            // face at x = 0.
            if( mFilter.DrawDimensions && mFilter.DrawSupport )
            {
                // The bottom is taken from the support's actual corners rather than SupportBottom,
                // so it follows whatever SteelPlate builds.
                double bottom = System.Linq.Enumerable.Min( SupportElement.Boundary.CornerPoints, p => p.Y );

                IXRARIX.Core.Geometry.Point3D p0 = new IXRARIX.Core.Geometry.Point3D( -SupportElement.LengthX,  bottom );
                IXRARIX.Core.Geometry.Point3D p1 = new IXRARIX.Core.Geometry.Point3D( 0, bottom );

                DrawDimension( p0, p1, 25, TextLocation.BottomLeft, "  " );
            }
        }

        /// <summary>
        /// Draws the in-plane bolt dimensions
        /// </summary>
        private void DrawBoltDimensions()
        {
            // This builds one chain of horizontal dimensions and one chain of vertical dimensions
            // between consecutive bolt lines and the together leg's edges.
            if(mFilter.DrawDimensions && mFilter.DrawBolts)
            {
                double llTgLocationX = DoubleAngleBolted.LLTogether.Location.X;
                double llTgLengthX  = DoubleAngleBolted.LLTogether.LengthX;
                double llTgLocationY = DoubleAngleBolted.LLTogether.Location.Y;
                double llTgLengthY  = DoubleAngleBolted.LLTogether.LengthY;

                // Distinct compares exact double values, so only bolts with identical X
                // coordinates fall into the same column.
                List<double> locations = BoltGroup.Bolts.Select( b => b.Location.X ).Distinct( ).ToList( );

                // The leg edges are taken as Location.X ± LengthX / 2, which treats Location as
                // the leg's centre.
                locations.Add( llTgLocationX - ( llTgLengthX / 2 ) );
                locations.Add( llTgLocationX + ( llTgLengthX / 2 ) );

                // After sorting, each neighbouring pair becomes one dimension, so n bolt columns
                // give n + 1 dimensions. For example, edges 0 and 3 and a column at 1.75 give 1.75
                // and 1.25.
                locations.Sort( );
                for(int i = 0; i < locations.Count - 1; i++ )
                {

                    // The chain sits on the line y = −LengthY / 2, the lower edge in the centred
                    // frame.
                    IXRARIX.Core.Geometry.Point3D a = new IXRARIX.Core.Geometry.Point3D( locations[i], -llTgLengthY / 2 );
                    IXRARIX.Core.Geometry.Point3D b = new IXRARIX.Core.Geometry.Point3D( locations[i + 1], -llTgLengthY / 2 );

                    DrawDimension( a, b, 30, TextLocation.Bottom );
                }

                // Bolt Y values are shifted down by half the leg height, the same shift applied
                // when the bolts are drawn, so the ticks line up with the drawn holes.
                List<double> yLocations = BoltGroup.Bolts.Select( b => b.Location.Y - llTgLengthY / 2 ).Distinct( ).ToList( );

                // The leg's lower and upper edges close the chain so the end distances are shown
                // as well as the bolt pitches.
                yLocations.Add( -llTgLengthY / 2 );
                yLocations.Add(  llTgLengthY / 2 );

                yLocations.Sort( );
                for(int i = 0; i < yLocations.Count - 1; i++ )
                {

                    // The vertical chain is placed at x = LengthX and its text is drawn to the
                    // right.
                    IXRARIX.Core.Geometry.Point3D a = new IXRARIX.Core.Geometry.Point3D( llTgLengthX, yLocations[i] );
                    IXRARIX.Core.Geometry.Point3D b = new IXRARIX.Core.Geometry.Point3D( llTgLengthX, yLocations[i + 1] );

                    DrawDimension( a, b, 30, TextLocation.Right );
                }
            }
        }

        /// <summary>
        /// This draws the gauge chain under the front view: left leg tip to left gauge line, the
        /// gauge itself, and right gauge line to right leg tip.
        /// </summary>
        private void DrawBoltFrontDimensions()
        {
            if(mFilter.DrawDimensions && mFilter.DrawBolts && mFilter.DrawFrontView)
            {
                double length = DoubleAngleBolted.Length;
                double outstanding = DoubleAngleBolted.OutstandingLegLength;
                double webThk = ConnectedBeam.WebThickness;
                double gauge = DoubleAngleBolted.Gauge;

                // For example, with web 0.5, outstanding leg 3.5 and gauge 5.5 about centre C, the
                // points are C − 3.75, C − 2.75, C + 2.75 and C + 3.75, giving 1, 5.5 and 1.
                IXRARIX.Core.Geometry.Point3D a = new IXRARIX.Core.Geometry.Point3D( FrontViewCenterX - ( 0.5 * webThk) - outstanding, -0.5 * length );
                IXRARIX.Core.Geometry.Point3D b = new IXRARIX.Core.Geometry.Point3D( FrontViewCenterX - ( 0.5 * gauge ), -0.5 * length );
                IXRARIX.Core.Geometry.Point3D c = new IXRARIX.Core.Geometry.Point3D( FrontViewCenterX + ( 0.5 * gauge ), -0.5 * length );
                IXRARIX.Core.Geometry.Point3D d = new IXRARIX.Core.Geometry.Point3D( FrontViewCenterX + ( 0.5 * webThk ) + outstanding, -0.5 * length );

                DrawDimension( a, b, 30, TextLocation.Bottom );
                DrawDimension( b, c, 30, TextLocation.Bottom );
                DrawDimension( c, d, 30, TextLocation.Bottom );
            }
        }

        #region Drawing

        /// <summary>
        /// Defines a rectangular polygon of size sizeX x sizeY at a 
        /// location relative to the local origin defined by ( locX, locY )
        /// </summary>
        /// <param name="sizeX">Width of rectangle</param>
        /// <param name="sizeY">Height of rectangle</param>
        /// <param name="locationX">Local X location of polygon</param>
        /// <param name="locationY">Local Y location of polygon</param>
        /// <returns></returns>
        protected static IXRARIX.Core.Geometry.Polygon3D Rectangle( double sizeX, double sizeY, double locationX, double locationY )
        {
            // The corners are added counter-clockwise from the local origin, and only the last one
            // is passed true. MoveBy then puts the lower-left corner at (locationX, locationY);
            // for example, Rectangle(2, 1, 3, 4) covers (3, 4) to (5, 5).
            IXRARIX.Core.Geometry.Polygon3D boundary = new IXRARIX.Core.Geometry.Polygon3D( );

            boundary.AddCorner( new IXRARIX.Core.Geometry.Point3D( 0,     0     ), false ); // needs to be placed on origin
            boundary.AddCorner( new IXRARIX.Core.Geometry.Point3D( 0,     sizeY ), false ); 
            boundary.AddCorner( new IXRARIX.Core.Geometry.Point3D( sizeX, sizeY ), false ); 
            boundary.AddCorner( new IXRARIX.Core.Geometry.Point3D( sizeX, 0     ), true  );

            boundary.MoveBy( locationX, locationY, 0 );
            return boundary;
        }

        /// <summary>
        /// Draws a cross-hatch marking at the center of a bolt
        /// </summary>
        /// <param name="center">Centroid of bolt polygon</param>
        /// <param name="boltDiameter">Bolt diameter</param>
        /// <param name="selected">True if designer-selected</param>
        /// <param name="hit">Event handler for hit-detection</param>
        protected void DrawBoltCenterMarker( IXRARIX.Core.Interfaces.IPoint3D center, double boltDiameter, bool selected, System.Windows.Input.MouseButtonEventHandler hit )
        {
            // Each arm of the cross reaches half a unit past the bolt's edge. For example,
            // diameter 0.75 gives arms from −0.875 to +0.875 about the centre.
            IXRARIX.Core.Geometry.Point3D xStart = new IXRARIX.Core.Geometry.Point3D( center.X - 0.5 * boltDiameter - 0.5, center.Y );
            IXRARIX.Core.Geometry.Point3D xEnd   = new IXRARIX.Core.Geometry.Point3D( center.X + 0.5 * boltDiameter + 0.5, center.Y );

            IXRARIX.Core.Geometry.Point3D yStart = new IXRARIX.Core.Geometry.Point3D( center.X, center.Y - 0.5 * boltDiameter - 0.5 );
            IXRARIX.Core.Geometry.Point3D yEnd   = new IXRARIX.Core.Geometry.Point3D( center.X, center.Y + 0.5 * boltDiameter + 0.5 );

            IXRARIX.Core.Geometry.Line3D xMarker = new IXRARIX.Core.Geometry.Line3D( xStart, xEnd );
            IXRARIX.Core.Geometry.Line3D yMarker = new IXRARIX.Core.Geometry.Line3D( yStart, yEnd );

            // Both arms use centreline styling, so they turn green-yellow when the bolt group is
            // selected.
            DrawLine( xMarker, CenterlineOptions( selected, BoltColor ), hit );
            DrawLine( yMarker, CenterlineOptions( selected, BoltColor ), hit );
        }

        /// <summary>
        /// Draws the beam in front view
        /// </summary>
        private void DrawBeamFrontView( )
        {
            // The front-view beam section needs both the beam switch and the front-view switch.
            if(mFilter.DrawBeam && mFilter.DrawFrontView )
            {
                // BeamFrontBoundary is already placed at FrontViewCenterX and centred on y = 0, so
                // no shift is applied here.
                DrawPolygon( BeamFrontBoundary, DrawingOptions( ConnectedBeam.Selected, BeamColor ), BeamHit );
            }
        }

        private void DrawAngleFrontView()
        {
            // The angle's in-plane selection state also drives its colour and selection in the
            // front view.
            DrawingOptions opts = DrawingOptions( DoubleAngleBolted.Selected, PlateColor );

            if(mFilter.DrawDoubleAngle && mFilter.DrawFrontView )
            {
                double length = DoubleAngleBolted.Length;
                double thickness = DoubleAngleBolted.Thickness;
                double outstanding = DoubleAngleBolted.OutstandingLegLength;
                double webThk = ConnectedBeam.WebThickness;

                // These vertical lines lie one angle thickness out from each web face and span the
                // full angle length.
                IXRARIX.Core.Geometry.Point3D a = new IXRARIX.Core.Geometry.Point3D( FrontViewCenterX - ( 0.5 * webThk ) - thickness, -0.5 * length );
                IXRARIX.Core.Geometry.Point3D b = new IXRARIX.Core.Geometry.Point3D( FrontViewCenterX - ( 0.5 * webThk ) - thickness,  0.5 * length );
                IXRARIX.Core.Geometry.Line3D line1 = new IXRARIX.Core.Geometry.Line3D( a, b );

                IXRARIX.Core.Geometry.Point3D c = new IXRARIX.Core.Geometry.Point3D( FrontViewCenterX + ( 0.5 * webThk ) + thickness, -0.5 * length );
                IXRARIX.Core.Geometry.Point3D d = new IXRARIX.Core.Geometry.Point3D( FrontViewCenterX + ( 0.5 * webThk ) + thickness,  0.5 * length );
                IXRARIX.Core.Geometry.Line3D line2 = new IXRARIX.Core.Geometry.Line3D( c, d );
                
                // Each outstanding leg is drawn as a rectangle outside half the Separation on its
                // side of the web centre.
                DrawPolygon( LeftAngleFrontBoundary, opts, DoubleAngleBoltedHit );
                DrawPolygon( RightAngleFrontBoundary, opts, DoubleAngleBoltedHit );

                DrawLine( line1, opts, DoubleAngleBoltedHit );
                DrawLine( line2, opts, DoubleAngleBoltedHit );
            }

            // DrawDoubleAngleFrontDimensions checks the front-view switch itself, so it is called
            // even when nothing above was drawn.
            DrawDoubleAngleFrontDimensions();
        }

        /// <summary>
        /// Draws front view bolt locations
        /// </summary>
        private void DrawBoltsFrontView()
        {
            // As in the in-plane view, a click on any front-view bolt selects the double angle.
            DrawingOptions opts = DrawingOptions( BoltGroup.Selected, BoltColor );
            if(mFilter.DrawBolts && mFilter.DrawFrontView )
            {
                double length = DoubleAngleBolted.Length;
                double thickness = DoubleAngleBolted.Thickness;
                double webThk = ConnectedBeam.WebThickness;

                // The outstanding-leg bolts are shifted right by FrontViewCenterX and down by half
                // the angle length, so their stored X values count from the web centreline.
                foreach(DesignBolt bolt in BoltGroupOutstanding.Bolts)
                {
                    IXRARIX.Core.Geometry.Polygon3D boundary = new IXRARIX.Core.Geometry.Polygon3D( bolt.Boundary );
                    boundary.MoveBy( FrontViewCenterX, -0.5 * length, 0 );

                    DrawPolygon( boundary, opts, DoubleAngleBoltedHit );
                    DrawBoltCenterMarker( boundary.Centroid, bolt.Diameter, BoltGroup.Selected, DoubleAngleBoltedHit );
                }

                // The together-leg bolts appear here as sections through both angle thicknesses
                // and the web, one per bolt, using the group's typical diameter.
                foreach(DesignBolt bolt in BoltGroup.Bolts)
                {
                    // For example, thickness 0.375 and web 0.5 give width 1.25, from C − 0.625 to
                    // C + 0.625.
                    double width    = 2 * thickness + webThk;
                    double diameter = BoltGroup.Typical.Diameter;
                    double bx       = FrontViewCenterX - thickness - 0.5 * webThk;
                    double by       = bolt.Y - 0.5 * diameter - 0.5 * length;

                    IXRARIX.Core.Geometry.Polygon3D  boundary = Rectangle( width, diameter, bx, by );

                    IXRARIX.Core.Geometry.Point3D start = new IXRARIX.Core.Geometry.Point3D( bx - 0.5, by + 0.5 * diameter );
                    // As with the in-plane section, the axis reaches 0.5 past each side of the
                    // rectangle.
                    IXRARIX.Core.Geometry.Point3D end   = new IXRARIX.Core.Geometry.Point3D( bx + 2 * thickness + webThk + 0.5, by + 0.5 * diameter );

                    IXRARIX.Core.Geometry.Line3D axis = new IXRARIX.Core.Geometry.Line3D( start, end );

                    DrawPolygon( boundary, opts, DoubleAngleBoltedHit );
                    DrawLine( axis, CenterlineOptions( BoltGroup.Selected, BoltColor ), DoubleAngleBoltedHit );
                }
            }

            DrawBoltFrontDimensions();
        }

        /// <summary>
        /// Generates drawing options for centerlines
        /// </summary>
        /// <param name="selected">True if selected</param>
        /// <param name="fillColor">Fill color of element</param>
        /// <returns>DrawingOptions</returns>
        protected DrawingOptions CenterlineOptions( bool selected, System.Windows.Media.Color fillColor ) =>
            new DrawingOptions( )
            {
                StrokeBrush = selected ? new System.Windows.Media.SolidColorBrush( System.Windows.Media.Colors.GreenYellow )
                                       : new System.Windows.Media.SolidColorBrush( System.Windows.Media.Colors.Black ),
                LineThickness = 2,
                Fill = fillColor != System.Windows.Media.Colors.Transparent,
                FillBrush   = new System.Windows.Media.SolidColorBrush( fillColor )
            };
        #endregion

        #region Hit Detection

        /// <summary>
        /// Handler for mouse hit detection on beam
        /// </summary>
        /// <param name="sender">Ignored.</param>
        /// <param name="e">Mouse event parameters</param>
        protected virtual void BeamHit( object sender, System.Windows.Input.MouseButtonEventArgs e )
        {
            // A click on the beam selects the beam element of the model builder.
            Select( b => b.Beam, e );
        }

        /// <summary>
        /// Handler for mouse hit detection on DoubleAngleBolted Web
        /// </summary>
        /// <param name="sender">Ignored.</param>
        /// <param name="e">Mouse event parameters</param>
        protected virtual void DoubleAngleBoltedHit( object sender, System.Windows.Input.MouseButtonEventArgs e )
        {
            // This handler is attached to the angle, its bolts and their sections, so all of them
            // select the double angle.
            Select( b => b.DoubleAngle, e );
        }

        /// <summary>
        /// Handler for mouse hit detection on Support
        /// </summary>
        /// <param name="sender">Ignored.</param>
        /// <param name="e">Mouse event parameters</param>
        protected virtual void SupportHit( object sender, System.Windows.Input.MouseButtonEventArgs e )
        {
            // A click on the support selects the support element of the model builder.
            Select( b => b.Support, e );
        }

        /// <summary>
        /// Marks the Builder returned by the given selector as the only
        /// selected one and passes the new selection to the controller.
        /// </summary>
        /// <param name="get">Selects a Builder from the model builder</param>
        /// <param name="e">Mouse event parameters</param>
        private void Select( System.Func<ModelBuilder, Builder> get, 
                             System.Windows.Input.MouseButtonEventArgs e )
        {
            // With selection turned off the click is still marked handled below, so it does not
            // continue to other handlers.
            if(mAllowSelection )
            {
                // The model is turned into a builder and every element is unselected before one is
                // set, so at most one element ends up selected.
                ModelBuilder builder = this.Model.ToBuilder( );

                builder.UnselectAll( );
                get( builder ).Selected = true;

                // The controller receives the rebuilt immutable model. The next draw reads the
                // model through mGetModel, so it sees whatever the controller stores.
                VAC.Controller.ModifySelection( builder.ToImmutable() );
            }

            // Marking the event handled ends WPF routing for handlers that do not ask for handled
            // events.
            e.Handled = true;
        }
        #endregion

        #region Computed Properties

        /// <summary>
        /// Overrides GraphicView2DBase method providing model bounds
        /// </summary>
        protected override IXRARIX.Core.Interfaces.IBox3D ModelExtents( )
        {
            // The extents start from an empty box and grow to cover the beam and support outlines,
            // which frame the in-plane view.
            IXRARIX.Core.Geometry.Box3D bounds = new IXRARIX.Core.Geometry.Box3D( );

            foreach(IXRARIX.Core.Interfaces.IPoint3D point in BeamBoundary.CornerPoints )
            {
                bounds.ExpandToInclude( point );
            }

            foreach(IXRARIX.Core.Interfaces.IPoint3D point in SupportElement.Boundary.CornerPoints)
            {
                bounds.ExpandToInclude( point );
            }

            // The front-view parts are added only when that view is shown, so the in-plane view
            // can fill the canvas otherwise.
            if(mFilter.DrawFrontView )
            {
                foreach(IXRARIX.Core.Interfaces.IPoint3D point in BeamFrontBoundary.CornerPoints )
                {
                    bounds.ExpandToInclude( point );
                }

                // The outstanding-leg boundary corners are added as the model returns them,
                // without the FrontViewCenterX shift used when drawing.
                foreach(IXRARIX.Core.Interfaces.IPoint3D point in DoubleAngleBolted.LLOutstanding.Boundary.CornerPoints )
                {
                    bounds.ExpandToInclude( point );
                }
            }

            return bounds;
        }

        /// <summary>
        /// Gets a reference to the current Model
        /// </summary>
        private Model Model => mGetModel( );

        /// <summary>
        /// Gets a reference to the model Beam element
        /// </summary>
        private CopedBeam ConnectedBeam => Model.Beam;

        /// <summary>
        /// Gets a reference to the model DoubleAngleBolted web
        /// </summary>
        private DoubleAngleBolted DoubleAngleBolted => Model.DoubleAngleBolted;

        /// <summary>
        /// Gets a reference to the model support element
        /// </summary>
        private Support Support => Model.Support;

        /// <summary>
        /// Upper boundary of support block, nominally at maximum of the two block depths
        /// </summary>
        protected virtual double SupportTop => ( DoubleAngleBolted.Length + ConnectedBeam.Depth ) / 2 + 1;

        /// <summary>
        /// Lower boundary of support block, nominally at minimum of the two block depths
        /// </summary>
        protected virtual double SupportBottom => ( DoubleAngleBolted.Length - ConnectedBeam.Depth ) / 2 - 1;

        /// <summary>
        /// Nominal y-coordinate of the center of the support block
        /// </summary>
        protected virtual double SupportCenterY => 0;

        /// <summary>
        /// Gets a support element
        /// </summary>
        protected SteelPlate SupportElement => new SteelPlate( Support.Selected, "support", Support.Thickness, SupportTop - SupportBottom, 1, Support.Fy, Support.Fu, -Support.Thickness / 2, SupportCenterY );

        /// <summary>
        /// Gets all BoltGroup
        /// </summary>
        private BoltGroup BoltGroup => DoubleAngleBolted.Bolts;
        /// <summary>
        /// The outstanding-leg bolts are drawn only in the front view; the together-leg bolts in
        /// BoltGroup appear in both views.
        /// </summary>
        private BoltGroup BoltGroupOutstanding => DoubleAngleBolted.BoltsOutstanding;

        /// <summary>
        /// Horizontal dimension of beam boundary in front view
        /// </summary>
        private double FrontViewCenterX => ConnectedBeam.Offset 
                                            + BeamLength
                                            + 5 
                                            + System.Math.Max( ( ConnectedBeam.IsChannel ? 1.0 : 0.5 ) * ConnectedBeam.FlangeWidth,
                                                               DoubleAngleBolted.OutstandingLegLength 
                                                                + 0.5 * ConnectedBeam.WebThickness );
        /// <summary>
        /// Beam boundary in in-plane view, routinely overridden by approximating beams
        /// </summary>
        protected IXRARIX.Core.Geometry.Polygon3D BeamBoundary
        {
            // The outline is traced counter-clockwise in local coordinates with the beam end at x
            // = 0 and the bottom face at y = 0. Notches are added for copes with a positive depth.
            get
            {
                double depth = ConnectedBeam.Depth;
                double ct = ConnectedBeam.Ct;
                double dct = ConnectedBeam.Dct;
                double cb = ConnectedBeam.Cb;
                double dcb = ConnectedBeam.Dcb;
                double length    = BeamLength;
                // The outline is shifted right by the end gap Offset and down by half the depth,
                // which centres the beam on y = 0.
                double[] offsets = { ConnectedBeam.Offset, -ConnectedBeam.Depth / 2};

                IXRARIX.Core.Geometry.Polygon3D boundary = new IXRARIX.Core.Geometry.Polygon3D();

                boundary.AddCorner( new IXRARIX.Core.Geometry.Point3D( dcb > 0 ? cb : 0,  0         ), false ); // needs to be placed on center of web to work

                // The bottom cope notch goes up from (cb, 0) to (cb, dcb), then back to the end at
                // (0, dcb).
                if(dcb > 0)
                {
                    boundary.AddCorner( new IXRARIX.Core.Geometry.Point3D( cb, dcb ), false );
                    boundary.AddCorner( new IXRARIX.Core.Geometry.Point3D( 0,  dcb ), false );
                }

                // The top cope notch leaves the end at (0, depth − dct) and steps out to (ct,
                // depth − dct).
                if(dct > 0)
                {
                    boundary.AddCorner( new IXRARIX.Core.Geometry.Point3D( 0, depth - dct ), false );
                    boundary.AddCorner( new IXRARIX.Core.Geometry.Point3D( ct, depth - dct ), false );
                }

                boundary.AddCorner( new IXRARIX.Core.Geometry.Point3D( dct > 0 ? ct : 0,  depth ), false );
                boundary.AddCorner( new IXRARIX.Core.Geometry.Point3D( length,            depth ), false ); 
                // These four corners cut a zigzag into the right end around mid-depth: in from
                // depth/2 + 1.414 to x − 0.707, out across to x + 0.707, and back to depth/2 −
                // 1.414.
                boundary.AddCorner( new IXRARIX.Core.Geometry.Point3D( length,            depth / 2 + 1.414 ), false );
                boundary.AddCorner( new IXRARIX.Core.Geometry.Point3D( length - 0.707, depth / 2 + 0.707 ), false );
                boundary.AddCorner( new IXRARIX.Core.Geometry.Point3D( length + 0.707, depth / 2 - 0.707 ), false );
                boundary.AddCorner( new IXRARIX.Core.Geometry.Point3D( length,         depth / 2 - 1.414 ), false );
                boundary.AddCorner( new IXRARIX.Core.Geometry.Point3D( length,         0        ), true  );
                // The offset is applied last, so all corners above are given in beam-local
                // coordinates.
                boundary.MoveBy( offsets[0], offsets[1], 0 );
                return boundary;
            }
        }

        /// <summary>
        /// This builds the cross-section seen end-on in the front view, centred on the web at
        /// FrontViewCenterX.
        /// </summary>
        private IXRARIX.Core.Geometry.Polygon3D BeamFrontBoundary
        {
            get
            {
                double depth = ConnectedBeam.Depth;
                double width = ConnectedBeam.FlangeWidth;
                double flangeThk = ConnectedBeam.FlangeThickness;
                double webThk = ConnectedBeam.WebThickness;

                // Centring vertically on −depth / 2 puts this section at the same height as the
                // in-plane beam.
                double[] offsets = { FrontViewCenterX, -0.5 * depth };

                IXRARIX.Core.Geometry.Polygon3D boundary = new IXRARIX.Core.Geometry.Polygon3D();

                // For a channel, the web's right face is at +webThk/2, and both flanges reach left
                // to −width + webThk/2 in an eight-corner outline.
                if(ConnectedBeam.IsChannel)
                {
                    boundary.AddCorner( new IXRARIX.Core.Geometry.Point3D( -width + ( 0.5 * webThk), 0 ), false );
                    boundary.AddCorner( new IXRARIX.Core.Geometry.Point3D( 0.5 * webThk, 0), false );
                    boundary.AddCorner( new IXRARIX.Core.Geometry.Point3D( 0.5 * webThk, depth), false );
                    boundary.AddCorner( new IXRARIX.Core.Geometry.Point3D( -width + ( 0.5 * webThk), depth), false );
                    boundary.AddCorner( new IXRARIX.Core.Geometry.Point3D( -width + ( 0.5 * webThk), depth - flangeThk), false );
                    boundary.AddCorner( new IXRARIX.Core.Geometry.Point3D( -0.5 * webThk, depth - flangeThk), false );
                    boundary.AddCorner( new IXRARIX.Core.Geometry.Point3D( -0.5 * webThk, flangeThk), false );
                    boundary.AddCorner( new IXRARIX.Core.Geometry.Point3D( -width + ( 0.5 * webThk ), flangeThk ), false );
                }
                else
                {
                    // For an I-shape, the twelve corners are symmetric about the web centre, with
                    // the flanges spanning ±width/2.
                    boundary.AddCorner( new IXRARIX.Core.Geometry.Point3D( -0.5 * width,  0           ), false ); // needs to be placed on center of web to work
                    boundary.AddCorner( new IXRARIX.Core.Geometry.Point3D(  0.5 * width,  0           ), false );
                    boundary.AddCorner( new IXRARIX.Core.Geometry.Point3D( 0.5 * width, flangeThk), false );
                    boundary.AddCorner( new IXRARIX.Core.Geometry.Point3D( 0.5 * webThk, flangeThk ), false ); 
                    boundary.AddCorner( new IXRARIX.Core.Geometry.Point3D( 0.5 * webThk,    depth - flangeThk ), false ); 
                    boundary.AddCorner( new IXRARIX.Core.Geometry.Point3D( 0.5 * width, depth - flangeThk), false );
                    boundary.AddCorner( new IXRARIX.Core.Geometry.Point3D( 0.5 * width,  depth ), false ); 
                    boundary.AddCorner( new IXRARIX.Core.Geometry.Point3D( -0.5 * width, depth ), false ); 
                    boundary.AddCorner( new IXRARIX.Core.Geometry.Point3D( -0.5 * width, depth - flangeThk ), false );
                    boundary.AddCorner( new IXRARIX.Core.Geometry.Point3D( -0.5 * webThk, depth - flangeThk ), false );
                    boundary.AddCorner( new IXRARIX.Core.Geometry.Point3D( -0.5 * webThk, flangeThk ), false ); 
                    boundary.AddCorner( new IXRARIX.Core.Geometry.Point3D( -0.5 * width, flangeThk ), false ); 
                }
                boundary.MoveBy( offsets[0], offsets[1], 0 );

                return boundary;
            }
        }

        /// <summary>
        /// This is the left outstanding leg: a rectangle one leg long and one angle length tall,
        /// ending half the Separation left of centre.
        /// </summary>
        private IXRARIX.Core.Geometry.Polygon3D LeftAngleFrontBoundary
        {
            get
            {
                double length = DoubleAngleBolted.Length;
                double outstandingLeg = DoubleAngleBolted.OutstandingLegLength;
                double separation = DoubleAngleBolted.Separation;

                return Rectangle( outstandingLeg, 
                                  length,
                                  FrontViewCenterX - ( 0.5 * separation ) - outstandingLeg,
                                  -0.5 * length                         );
            }

        }

        /// <summary>
        /// This mirrors the left leg, starting half the Separation right of centre. For example,
        /// Separation 0.5 starts it at C + 0.25.
        /// </summary>
        private IXRARIX.Core.Geometry.Polygon3D RightAngleFrontBoundary
        {
            get
            {
                double length = DoubleAngleBolted.Length;
                double outstandingLeg = DoubleAngleBolted.OutstandingLegLength;
                double separation = DoubleAngleBolted.Separation;

                return Rectangle( outstandingLeg,
                                  length,
                                  FrontViewCenterX + ( 0.5 * separation ),
                                  -0.5 * length );
            }

        }

        /// <summary>
        /// This sets how much beam is drawn past its end so the copes and the angle both fit with
        /// some spare length. It is also used to place the front view.
        /// </summary>
        protected virtual double BeamLength
        {
            get
            {
                double beamCutLength = IXRARIX.Core.Utility.DoubleUtility.Max( new[] { ConnectedBeam.Ct, ConnectedBeam.Cb } );
                // requiredLength reaches 4 units past the end of the together leg, measured from
                // the beam end.
                double requiredLength = DoubleAngleBolted.TogetherLegLength - ConnectedBeam.Offset + 4;

                // For example, with copes of 4, TogetherLegLength 3 and Offset 0.5, requiredLength
                // is 6.5, so the length is 16.5. A cope of 8 would give 8 + 6 = 14 instead.
                return beamCutLength >= requiredLength ? beamCutLength + 6
                                                            : requiredLength + 10;
            }
        }


        #endregion Accessors

        /// <summary>
        /// This is the offset used by the gap and cope dimensions. Depth dimensions use 50, and the
        /// angle, bolt and front-view dimensions use 30.
        /// </summary>
        protected virtual double DimensionOffset => 25;

        #region Pseudo-Constants

        /// <summary>
        /// The support plate reuses BeamColor. The angle and its front legs use PlateColor.
        /// </summary>
        protected static readonly System.Windows.Media.Color BoltColor    = System.Windows.Media.Colors.SteelBlue;
        protected static readonly System.Windows.Media.Color PlateColor   = System.Windows.Media.Colors.DarkRed;
        protected static readonly System.Windows.Media.Color BeamColor    = System.Windows.Media.Colors.LightGray;

        #endregion

        /// <summary>
        /// These are set once in the constructor, and mGetModel is called again on every geometry
        /// property read.
        /// </summary>
        private readonly IViewFilter mFilter;
        private readonly System.Func<Model>           mGetModel;
    }
}
