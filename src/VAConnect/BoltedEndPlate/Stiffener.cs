/*
 * Models an end-plate stiffener as an immutable object with a thickness and two welds. It is
 * paired with a mutable builder that the property grid edits and that reads and writes itself to a
 * binary stream. StiffenerBuilder.ToImmutable builds a Stiffener from its values and its two weld
 * builders, and Stiffener.ToBuilder goes the other way. The geometry methods build display
 * polygons from a top-left corner and a vertical length, with the horizontal length derived
 * through tan(π/6). StiffenerWeldBuilder changes the shared weld builder's category and CJP
 * wording to name the beam and plate sides.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Utility;
using Utility = IXRARIX.Core.Utility;
using Units = IXRARIX.Core.Units;

namespace IXRARIX.VAConnect.BoltedEndPlate
{
    public class Stiffener : ModelObject
    {
        private readonly double mThickness;
        private readonly Weld mBeamWeld;
        private readonly Weld mPlateWeld;

        public Stiffener (bool selected, double thickness, Weld beamWeld, Weld plateWeld)
            : base (selected)
        {
            Debugging.AssertCondition ( thickness > 0, "thickness must be positive" );
            Debugging.AssertObject ( beamWeld, "beamWeld must be defined" );
            Debugging.AssertObject ( beamWeld, "plateWeld must be defined" );

            this.mThickness = thickness;
            this.mBeamWeld = beamWeld;
            this.mPlateWeld = plateWeld;
        }

        public StiffenerBuilder ToBuilder ()
        {
            return new StiffenerBuilder ( this );
        }

        public double Thickness
        {
            get { return mThickness; }
        }

        public Weld BeamWeld
        {
            get { return mBeamWeld; }
        }

        public Weld PlateWeld
        {
            get { return mPlateWeld; }
        }

        /// <summary>
        /// Divides lengthY by tan(π/6), which is about 1.732 × lengthY, so lengthY = 4 gives about
        /// 6.93. No range check is made: zero gives 0 and a negative lengthY gives a negative
        /// length.
        /// </summary>
        public double LengthX (
            double lengthY )
        {
            return lengthY / Math.Tan ( Math.PI / 6 );
        }

        /// <summary>
        /// The ?? chain returns the first non-null message, checking in order the thickness, then
        /// the beam weld, then the plate weld.
        /// </summary>
        public override string IsValid ()
        {
            return CheckPositive ( (Thickness, nameof ( Thickness )) )
                ?? BeamWeld.IsValid ()
                ?? PlateWeld.IsValid ();
        }

        public IEnumerable<IPolygon3D> SideGeometry (
            IPoint3D topLeftCorner,
            double lengthY )
        {
            double lengthX = LengthX ( lengthY );
            // The outline runs from the corner down by lengthY and along the bottom by lengthX. It
            // then rises one unit at the far end and returns to a point one unit right of the
            // corner, so the top corner and the far tip are each cut back by one unit.
            IEnumerable<IPoint3D> ps = new IPoint3D [] {
                topLeftCorner,
                topLeftCorner.WithAdd ( 0, -lengthY, 0 ),
                topLeftCorner.WithAdd ( lengthX, -lengthY, 0 ),
                topLeftCorner.WithAdd ( lengthX, -lengthY + 1, 0 ),
                topLeftCorner.WithAdd ( 1, 0, 0 )
            }
            .Enumerate ();
            // Each geometry method returns two polygons: its outline and that outline mirrored
            // through this plane, built from the global Y and X axes at the origin.
            Plane3D plane = new Plane3D (
                Vector3D.GlobalY,
                Vector3D.GlobalX,
                Point3D.Origin
                );
            return new[]
            {
                Polygon3D.TryConstructPolygon3D ( ps ),
                Polygon3D.TryConstructPolygon3D ( ps.Select ( p => plane.Mirror ( p ) ) )
            }
            .Enumerate ();
        }

        public IEnumerable<IPolygon3D> EndGeometry (
            IPoint3D topLeftCorner,
            double lengthY )
        {
            // This is a rectangle of width Thickness centred on X = 0, running from the corner's Y
            // down by lengthY. Only the corner's Y is read, so its X and Z have no effect. With
            // Thickness 0.375, the edges lie at X = ±0.1875.
            IEnumerable<Point3D> ps = new Point3D[] {
                new Point3D (-0.5 * Thickness, topLeftCorner.Y ),
                new Point3D (-0.5 * Thickness, topLeftCorner.Y-lengthY),
                new Point3D (0.5 * Thickness, topLeftCorner.Y - lengthY),
                new Point3D (0.5 * Thickness, topLeftCorner.Y),
            }
            .Enumerate ();

            Plane3D plane = new Plane3D (
                Vector3D.GlobalY,
                Vector3D.GlobalX,
                Point3D.Origin
                );
            return new []
            {
                Polygon3D.TryConstructPolygon3D ( ps ),
                Polygon3D.TryConstructPolygon3D ( ps.Select ( p => plane.Mirror ( p ) ) )
            }
            .Enumerate ();
        }
    }

    public class StiffenerBuilder : Builder
    {
        private double mThickness;
        private StiffenerWeldBuilder mBeamWeld;
        private StiffenerWeldBuilder mPlateWeld;

        /// <summary>
        /// A new stiffener defaults to a 0.375 thickness. The beam weld is flagged as a flange weld
        /// and the plate weld is not, and these flags choose the category and wording each one
        /// shows.
        /// </summary>
        public StiffenerBuilder ()
            : base ( false )
        {
            Thickness = 0.375;
            BeamWeld = new StiffenerWeldBuilder() { IsFlangeWeld = true };
            PlateWeld = new StiffenerWeldBuilder() { IsFlangeWeld = false };
        }

        /// <summary>
        /// Each immutable weld is wrapped in its own StiffenerWeldBuilder, so the
        /// stiffener-specific labels apply when the weld is edited.
        /// </summary>
        public StiffenerBuilder ( Stiffener stiffener )
            : base(stiffener)
        {
            Thickness = stiffener.Thickness;
            BeamWeld = new StiffenerWeldBuilder ( stiffener.BeamWeld );
            PlateWeld = new StiffenerWeldBuilder(stiffener.PlateWeld);
        }

        /// <summary>
        /// The Stiffener constructor asserts a positive thickness and a defined beam weld, so a
        /// builder with a zero thickness fails that assertion here.
        /// </summary>
        public Stiffener ToImmutable ()
        {
            return new Stiffener (
                Selected,
                Thickness,
                BeamWeld.ToImmutable (),
                PlateWeld.ToImmutable () );
        }

        [System.ComponentModel.Description ( "The thickness of the end plate stiffener." )]
        [Utility.Reflection.Units ( Units.ETUnit.LENGTH_SMALL_UNIT, Units.ETUnitRange.POSITIVE_VALUE )]
        [System.ComponentModel.Category ( "Stiffener" )]
        [System.ComponentModel.DisplayName ( "Thickness" )]
        public double Thickness
        {
            get { return mThickness; }
            set { mThickness = value; }
        }

        public StiffenerWeldBuilder BeamWeld
        {
            get { return mBeamWeld; }
            set { mBeamWeld = value; }
        }

        public StiffenerWeldBuilder PlateWeld
        {
            get { return mPlateWeld; }
            set { mPlateWeld = value; }
        }

        /// <summary>
        /// The stream holds a version tag, then the base fields, Thickness, the beam weld and the
        /// plate weld, then the same tag again. Read consumes exactly this order, so any new field
        /// must be added at the same position in both methods.
        /// </summary>
        public override void Write ( System.IO.BinaryWriter stream )
        {
            stream.Write ( 20220628 );

            base.Write ( stream );
            stream.Write ( Thickness );
            ReadFile.WriteNull ( BeamWeld, stream );
            ReadFile.WriteNull ( PlateWeld, stream );

            stream.Write ( 20220628 );
        }

        public override void Read ( System.IO.BinaryReader stream )
        {
            // The leading tag is checked against this class's tag. After all fields are read, the
            // trailing tag is checked against the same version.
            int version = ReadFile.CheckVersion ( stream, "StiffenerBuilder", 20220628 );

            base.Read ( stream );
            Thickness = stream.ReadDouble ();
            BeamWeld = ReadFile.ReadNull<StiffenerWeldBuilder> ( stream );
            PlateWeld = ReadFile.ReadNull<StiffenerWeldBuilder> ( stream );

            ReadFile.DoubleCheckVersion ( stream, version );
        }
    }

    public class StiffenerWeldBuilder : WeldBuilder
    {
        public StiffenerWeldBuilder ()
            : base ()
        { }

        public StiffenerWeldBuilder ( Weld weld )
            : base ( weld )
        { }

        /// <summary>
        /// The weld's IsFlangeWeld flag is reused to mean the stiffener-to-beam side, so these
        /// labels replace WeldBuilder's flange and web categories.
        /// </summary>
        public override string Category ( string propertyName )
        {
            return IsFlangeWeld
                ? "Stiffener-to-Beam Welds"
                : "Stiffener-to-Plate Welds";
        }

        /// <summary>
        /// Only the CJP question is reworded; every other property keeps the base description.
        /// </summary>
        public override string Description ( string propertyName )
        {
            switch ( propertyName )
            {
                case nameof ( IsCJP ):
                    {
                        return (
                            "Is the stiffener-to-" + (IsFlangeWeld ? "beam" : "plate") + " weld CJP?"
                            );
                    }
                default:
                    {
                        return base.Description ( propertyName );
                    }
            }
        }
    }
}
