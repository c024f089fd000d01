/*
 * Describes a bolted end-plate connection as an immutable set of parts: beam, column, column
 * design data, plate, bolt group and two welds. Each With overload returns a new Model and adjusts
 * dependent parts so they stay consistent. For example, bolt height follows beam depth, beam
 * offset follows plate thickness, and row spacing follows the configuration. The configuration is
 * not stored. It is derived from whether the plate has a stiffener and whether the bolts have row
 * spacing. IsValid chains part checks and geometric checks with ?? and returns the first error
 * message, or null when all pass.
 */
using System.Linq;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;

namespace IXRARIX.VAConnect.BoltedEndPlate
{
    public class Model : IModel
    {
        /// <summary>
        /// Values are serialized as integers by EndPlateBuilder, so reordering members changes the
        /// meaning of saved files.
        /// </summary>
        public enum Configuration
        {
            FourBoltUnstiffened,
            FourBoltStiffened,
            EightBoltStiffened 
        }
        
        public Model(Beam beam, Beam column, ColumnDesignData colDesignData, EndPlate endPlate, BoltGroup boltGroup, Weld flangeWeld, Weld webWeld)
        {
            Debugging.AssertObject(beam, $"beam sent to {nameof(Model)}");
            Debugging.AssertObject(endPlate, $"endPlate sent to {nameof(Model)}");
            Debugging.AssertObject(boltGroup, $"bolts sent to {nameof(Model)}");
            Debugging.AssertObject(flangeWeld, $"flangeWeld sent to {nameof(Model)}");
            Debugging.AssertObject(webWeld, $"webWeld sent to {nameof(Model)}");
            Debugging.AssertObject(column, $"column sent to {nameof(Model)}");
            Beam = beam;
            Column = column;
            ColumnDesignData = colDesignData;
            EndPlate = endPlate;
            BoltGroup = boltGroup;
            FlangeWeld = flangeWeld;
            WebWeld = webWeld;
        }

        public static Model Preferred()
        {
            return new ModelBuilder().ToImmutable();
        }

        public ModelBuilder ToBuilder()
        {
            return new ModelBuilder(this);
        }

        public Beam Beam { get; }
        public Beam Column { get; }
        public ColumnDesignData ColumnDesignData { get; }
        public EndPlate EndPlate { get; }
        public BoltGroup BoltGroup { get; }
        public Weld FlangeWeld { get; }
        public Weld WebWeld { get; }
        
        /// <summary>
        /// The part of the plate beyond each beam flange, e.g. a 28.8 plate on a 20.8 beam gives
        /// 0.5 × 8.0 = 4.0.
        /// </summary>
        public double EndPlateExtension => 0.5 * (EndPlate.LengthY - Beam.Depth);
        
        public bool IsStiffenedConfiguration => EndPlateConfiguration != Configuration.FourBoltUnstiffened;

        public Configuration EndPlateConfiguration
        {
            get
            {
                // No stiffener means unstiffened. Otherwise row spacing separates eight-bolt from
                // four-bolt, which is why the EndPlate-based With clears or sets it.
                if (EndPlate.Stiffener == null) return Configuration.FourBoltUnstiffened;
                return BoltGroup.RowSpacing.HasValue
                    ? Configuration.EightBoltStiffened
                    : Configuration.FourBoltStiffened;
            }
        }

        public Model With(Beam beam)
        {
            // Re-centres the bolts at mid-flange of the new beam, e.g. depth 20.8 and flange 0.522
            // give 10.4 − 0.261 = 10.139.
            var bolts = new BoltGroupBuilder(BoltGroup)
            {
                CenterY = 0.5 * beam.Depth - 0.5 * beam.FlangeThickness
            }.ToImmutable();
            var plate = new EndPlateBuilder(EndPlate, EndPlateConfiguration);
            // The bolts' doubled top point plus one diameter is taken as the bolt height needed.
            // If the old plate is too short, it grows to the new depth plus the extension measured
            // on the old beam and plate.
            if (2 * bolts.MaxPoint.Y + bolts.Typical.Diameter > EndPlate.LengthY) plate.LengthY = beam.Depth + 2 * EndPlateExtension;
            // A wider flange widens the plate to flange width + 1, e.g. 10.0 gives 11.0, so
            // EndPlateAndBeamWidth passes.
            if (beam.FlangeWidth > EndPlate.LengthX) plate.LengthX = beam.FlangeWidth + 1;
            return new Model(beam, Column, ColumnDesignData, plate.ToImmutable(), bolts, FlangeWeld, WebWeld);
        }
        
        public Model With(Beam column, ColumnDesignData designData)
        {
            return new Model(Beam, column, designData, EndPlate, BoltGroup, FlangeWeld, WebWeld);
        }
        
        public Model With(EndPlate endPlate, Configuration configuration)
        {
            // The beam is offset by the plate thickness, so a thicker plate moves the beam with
            // it.
            var beam = new BeamBuilder(Beam) {Offset = endPlate.Thickness}.ToImmutable();
            // Eight-bolt keeps existing row spacing or starts at 2.6666666666666665 × diameter
            // (0.75 gives 2.0); other configurations clear it to null.
            var rowSpacing = configuration == Configuration.EightBoltStiffened
                ? BoltGroup.RowSpacing ?? 2.6666666666666665 * BoltGroup.Typical.Diameter : (double?) null;
            var bolts = new BoltGroupBuilder(BoltGroup, rowSpacing).ToImmutable();
            return new Model(beam, Column, ColumnDesignData, endPlate, bolts, FlangeWeld, WebWeld);
        }
        
        public Model With(BoltGroup boltGroup)
        {
            return new Model(Beam, Column, ColumnDesignData, EndPlate, boltGroup, FlangeWeld, WebWeld);
        }
        
        public Model With(Weld weld, bool isFlange)
        {
            return isFlange
                ? new Model(Beam, Column, ColumnDesignData, EndPlate, BoltGroup, weld, WebWeld)
                : new Model(Beam, Column, ColumnDesignData, EndPlate, BoltGroup, FlangeWeld, weld);
        }
        
        public bool HaveSelection => Beam.Selected || Column.Selected || EndPlate.Selected || BoltGroup.Selected || FlangeWeld.Selected 
            || WebWeld.Selected;

        public IModel UnselectAll()
        {
            var builder = ToBuilder();
            builder.UnselectAll();
            return builder.ToImmutable();
        }

        public string IsValid()
        {
            // Checks run in this order and the first non-null message wins, so earlier errors hide
            // later ones. Part checks come before cross-part geometry.
            return Beam.IsValid() ??
                   Column.IsValid() ??
                   ColumnDesignData.IsValid(EndPlateExtension) ??
                   EndPlate.IsValid() ??
                   BoltGroup.IsValid() ??
                   FlangeWeld.IsValid() ??
                   WebWeld.IsValid() ??
                   CheckStiffenedConfiguration() ??
                   CheckEndPlateHeight() ??
                   EndPlateAndBeamWidth() ??
                   EndPlateAndColumnWidth() ??
                   BoltsWithinEndPlate() ??
                   BoltsWithinHalfEndPlate() ??
                   CheckBoltBeamClash();
        }

        private string CheckStiffenedConfiguration()
        {
            // Row spacing implies the eight-bolt configuration, which needs a stiffener on the
            // plate.
            return EndPlate.Stiffener == null && BoltGroup.RowSpacing != null
                ? "End plate must define a stiffener thickness." : null;
        }
        
        private string CheckEndPlateHeight()
        {
            // A 20.8 beam needs a plate height of at least 22.8; Unit.show formats the 2.0 margin
            // in the user's length unit.
            return Beam.Depth + 2 > EndPlate.LengthY ? $"End Plate height must be greater than the beam depth + {Unit.show(ETUnit.LENGTH_SMALL_UNIT, 2.0)}." : null;
        }

        private string EndPlateAndBeamWidth()
        {
            return Beam.FlangeWidth > EndPlate.LengthX
                ? "End Plate width must be greater than the beam flange width."
                : null;
        }

        private string EndPlateAndColumnWidth()
        {
            return EndPlate.LengthX > Column.FlangeWidth
                ? "End Plate width must be less than or equal to the column flange width."
                : null;
        }

        private string BoltsWithinEndPlate()
        {
            return BoltGroup.Bolts.Any(b => !EndPlate.EndGeometry.IsPolygonContained(b.Boundary, false))
                ? "Bolts must fit within the end plate."
                : null;
        }

        private string BoltsWithinHalfEndPlate()
        {
            var d = Spec.CalcStandardHoleDiameter(BoltGroup.Typical.Size, false);
            // Bolt extent is pitch plus two row spacings plus one hole. For example, pitch 4.522
            // and hole 0.8125 with no rows gives 5.3345, which must not exceed 14.4 on a 28.8
            // plate.
            return BoltGroup.Pitch + 2 * (BoltGroup.RowSpacing ?? 0) + d > 0.5 * EndPlate.LengthY
                ? "The bolt group must fit in at least half the end plate."
                : null;
        }

        private string CheckBoltBeamClash()
        {
            var d = Spec.CalcStandardHoleDiameter(BoltGroup.Typical.Size, false);
            // The clear distance between holes across the flange must be at least the flange
            // thickness. Across the web, gauge minus hole must be at least the web thickness.
            return BoltGroup.Pitch - d < Beam.FlangeThickness || BoltGroup.Gauge - d < Beam.WebThickness
                ? "Bolt holes cannot interfere with the beam section."
                : null;
        }
    }
}
