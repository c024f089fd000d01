/*
 * Keeps the editable settings of a double angle connection that is bolted to the support and
 * welded to the beam, and turns them into an immutable DoubleAngleBoltedWelded through
 * ToImmutable. It can start from preference and fixed defaults, or be copied back from an existing
 * immutable angle. The attributed properties drive a property grid. AngleLength and EhSupport have
 * no setters and are recomputed from the stored fields on each read. Write and Read serialize the
 * same fields in the same order between two version markers, with the bolt and weld builders
 * appended at the end.
 */
using System.ComponentModel;
using System.IO;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Units;
namespace IXRARIX.VAConnect.DoubleAngleBoltedWelded
{
    /// <summary>
    /// Builder supplies Selected and the base serialization, so every constructor must pass through
    /// a base constructor before the fields below are set.
    /// </summary>
    public class DoubleAngleBoltedWeldedBuilder : Builder, IBuildSteel
    {
        private string name;
        private double togetherLegLength;
        private double outstandingLegLength;
        private double thickness;
        private double separation;
        private double fy;
        private double fu;
        private int boltRowCount;
        /// <summary>
        /// Backing store for BoltRowSpacing; it is read and written only through that property.
        /// </summary>
        private double numbersBoltSpacing;
        private double gauge;
        private double ev;
        private BoltBuilder boltBuilder;
        /// <summary>
        /// Holds the nested Weld subclass from both constructors, but callers can replace it
        /// through the BeamFilletWeld setter, as ModelBuilder does.
        /// </summary>
        private WeldBuilder beamFilletWeld;

        /// <summary>
        /// Leg lengths, separation, bolt rows, gauge and Ev use fixed starting values, while
        /// thickness, Fy and Fu come from DABWPreferences. These can then be changed in the grid.
        /// </summary>
        public DoubleAngleBoltedWeldedBuilder()
        : base(false) // False indicates that the material database dialog ISN'T shown from the constructor
        {
            Name = "Double Angle Bolted/Welded";
            TogetherLegLength = 3.5;
            OutstandingLegLength = 5;
            Thickness = DABWPreferences.DoubleAngleThickness.DoubleValue;
            Separation = 0.3;
            Fy = DABWPreferences.DoubleAngleFy.DoubleValue;
            Fu = DABWPreferences.DoubleAngleFu.DoubleValue;

            // With these defaults AngleLength is CalcLength(1.5, 2, 3), and EhSupport uses
            // OutstandingLegLength 5, Separation 0.3 and Gauge 7.5.
            BoltRowCount = 2;
            BoltRowSpacing = 3;
            Gauge = 7.5;
            Ev = 1.5;

            Bolt = new BoltBuilder();
            // The nested Weld sets UseTwo to true and files every weld property under the single
            // category "Weld".
            BeamFilletWeld = new Weld("Weld");
        }

        /// <summary>
        /// Mirrors the immutable angle field by field. Row count and row spacing come from the Y
        /// direction of BoltsOutstanding, not from separate fields.
        /// </summary>
        public DoubleAngleBoltedWeldedBuilder(DoubleAngleBoltedWelded doubleAngle)
            : base(doubleAngle)
        {
            Name = doubleAngle.Name;
            TogetherLegLength = doubleAngle.TogetherLegLength;
            OutstandingLegLength = doubleAngle.OutstandingLegLength;
            Thickness = doubleAngle.Thickness;
            Separation = doubleAngle.Separation;
            Fy = doubleAngle.Fy;
            Fu = doubleAngle.Fu;

            BoltRowCount = doubleAngle.BoltsOutstanding.CountY;
            BoltRowSpacing = doubleAngle.BoltsOutstanding.SpacingY;
            Gauge = doubleAngle.Gauge;
            Ev = doubleAngle.Ev;

            // The copy takes its bolt settings from the Typical bolt of the outstanding group, so
            // any per-bolt differences in that group are not carried into the builder.
            Bolt = new BoltBuilder(doubleAngle.BoltsOutstanding.Typical);
            BeamFilletWeld = new Weld(doubleAngle.BeamFilletWeld, "Weld");
        }

        /// <summary>
        /// Passes the arguments in the constructor's positional order, so adding a field means
        /// keeping this call and the immutable constructor aligned. The bolt and weld builders are
        /// converted too, so the result shares no mutable state with this builder.
        /// </summary>
        public DoubleAngleBoltedWelded ToImmutable()
        {
            return new DoubleAngleBoltedWelded(Selected, Name, TogetherLegLength, OutstandingLegLength, Thickness, Separation, Fy, Fu, BoltRowCount, BoltRowSpacing, Gauge, Ev, Bolt.ToImmutable(), BeamFilletWeld.ToImmutable());
        }
        #region Properties
        [Category("Double Angle")]
        public string Name { get => name; set => name = value; }

        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE), Format(ETUnitFormat.NICE_UNIT)]
        [Description("Angle leg lenght at beam.")]
        [Category("Double Angle")]
        [DisplayName("Leg @ Beam")]
        public double TogetherLegLength { get => togetherLegLength; set => togetherLegLength = value; }

        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE), Format(ETUnitFormat.NICE_UNIT)]
        [DisplayName("Leg @ Support")]
        [Category("Double Angle")]
        [Description("Angle leg lenght at support")]
        public double OutstandingLegLength { get => outstandingLegLength; set => outstandingLegLength = value; }

        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE), Format(ETUnitFormat.NICE_UNIT)]
        [DisplayName("Thickness")]
        [Category("Double Angle")]
        [Description("Thickness of the angles")]
        public double Thickness { get => thickness; set => thickness = value; }

        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE), Format(ETUnitFormat.NICE_UNIT)]
        [Description("Double angle overall length. Calculated to fit other specified values.")]
        [DisplayName("Angle Length")]
        [Category("Double Angle")]
        public double AngleLength
        {
            // No backing field: the grid shows a fresh value after any change to Ev, BoltRowCount
            // or BoltRowSpacing.
            get => DoubleAngleBoltedWelded.CalcLength(Ev, BoltRowCount, BoltRowSpacing);
        }

        /// <summary>
        /// Read-only only in the grid. Model.With(CopedBeam) sets this value in code to the new
        /// beam's web thickness whenever that thickness changes.
        /// </summary>
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE), Format(ETUnitFormat.NICE_UNIT)]
        [DisplayName("Separation")]
        [Category("Double Angle")]
        [Description("Separation between two angles. Equal to the beam's web thickness.")]
        [ReadOnly(true)]
        public double Separation { get => separation; set => separation = value; }

        [Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE), Format(ETUnitFormat.NICE_UNIT)]
        [Description("Yield stress of the double angle")]
        [DisplayName("Fy")]
        [Category("Double Angle")]
        public double Fy { get => fy; set => fy = value; }

        [Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE), Format(ETUnitFormat.NICE_UNIT)]
        [Description("Ultimate stress of the double angle")]
        [DisplayName("Fu")]
        [Category("Double Angle")]
        public double Fu { get => fu; set => fu = value; }

        /// <summary>
        /// Has no setter and always returns "Show". It exists only to carry the DialogControl
        /// attribute into the grid, and it is not serialized.
        /// </summary>
        [DialogControl, Description("Pick a steel material from the material database.")]
        [DisplayName("Material Database")]
        [Category("Double Angle")]
        public string MaterialDatabaseDialog { get => "Show"; }


        [Description("Number of bolt rows in the connection")]
        [IntValueRange(12, 2)]
        [Category("Bolt Group")]
        [DisplayName("Row Count")]
        public int BoltRowCount { get => boltRowCount; set => boltRowCount = value; }

        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE), Format(ETUnitFormat.NICE_UNIT)]
        [Description("Vertical center-to-center spacing between each bolt")]
        [Category("Bolt Group")]
        [DisplayName("Row Spacing")]
        public double BoltRowSpacing { get => numbersBoltSpacing; set => numbersBoltSpacing = value; }

        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE), Format(ETUnitFormat.NICE_UNIT)]
        [Description("Center to center spacing between the columns of bots at the support.")]
        [Category("Bolt Group")]
        [DisplayName("Gauge")]
        public double Gauge { get => gauge; set => gauge = value; }

        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE), Format(ETUnitFormat.NICE_UNIT)]
        [Description("Bolt vertical edge distance.")]
        [DisplayName("Ev")]
        [Category("Bolt Group")]
        public double Ev { get => ev; set => ev = value; }

        /// <summary>
        /// Derived on each read from the support-side leg, the separation and the gauge, so
        /// changing any of the three moves this value.
        /// </summary>
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE), Format(ETUnitFormat.NICE_UNIT)]
        [Description("Bolt horizontal edge distance - support side. Calculated to fit other specified values.")]
        [DisplayName("Eh @ Support")]
        [Category("Bolt Group")]
        public double EhSupport { get => DoubleAngleBoltedWelded.CalcEhLLatSupport(OutstandingLegLength, Separation, Gauge); }

        public BoltBuilder Bolt { get => boltBuilder; set => boltBuilder = value; }
        [Category("Weld")]
        public WeldBuilder BeamFilletWeld { get => beamFilletWeld; set => beamFilletWeld = value; }
        #endregion

        #region Read Write
        /// <summary>
        /// The layout is: version marker, base fields, the eleven scalar fields, bolt, weld, then
        /// the same marker. Read must consume the stream in exactly this order, or every later
        /// value is misread.
        /// </summary>
        public override void Write(BinaryWriter stream)
        {
            stream.Write(20240125); // Version number
            base.Write(stream);

            //thisClass
            stream.Write(Name);
            stream.Write(TogetherLegLength);
            stream.Write(OutstandingLegLength);
            stream.Write(Thickness);
            stream.Write(Separation);
            stream.Write(Fy);
            stream.Write(Fu);
            stream.Write(BoltRowCount);
            stream.Write(BoltRowSpacing);
            stream.Write(Gauge);
            stream.Write(Ev);

            // The nested builders serialize themselves after the scalars, so their data follows Ev
            // in the stream.
            Bolt.Write(stream);
            BeamFilletWeld.Write(stream);

            stream.Write(20240125); // Version number
        }

        /// <summary>
        /// Overwrites every field of this instance from the stream.
        /// </summary>
        public override void Read(BinaryReader stream)
        {
            // The value returned here is kept and handed to DoubleCheckVersion after the last
            // field, pairing it with the trailing marker written by Write.
            var _ = IXRARIX.Core.Interfaces.ReadFile.CheckVersion(stream, nameof(DoubleAngleBoltedWeldedBuilder), 20240125);
            base.Read(stream);

            Name = stream.ReadString();
            TogetherLegLength = stream.ReadDouble();
            OutstandingLegLength = stream.ReadDouble();
            Thickness = stream.ReadDouble();
            Separation = stream.ReadDouble();
            Fy = stream.ReadDouble();
            Fu = stream.ReadDouble();
            BoltRowCount = stream.ReadInt32();
            BoltRowSpacing = stream.ReadDouble();
            Gauge = stream.ReadDouble();
            Ev = stream.ReadDouble();

            // A fresh BoltBuilder is created before reading, whereas BeamFilletWeld reads into the
            // instance already held. That instance must therefore be non-null, and its concrete
            // type (nested Weld or plain WeldBuilder) is kept.
            Bolt = new BoltBuilder();
            Bolt.Read(stream);
            BeamFilletWeld.Read(stream);
            ReadFile.DoubleCheckVersion(stream, _);
        }
        #endregion
        /// <summary>
        /// Weld builder used for the beam fillet weld. UseTwo is forced to true in both
        /// constructors and then hidden, so the grid cannot change it.
        /// </summary>
        private class Weld : WeldBuilder
        {
            readonly string mCategory;
            public Weld(string category)
            : base()
            {
                UseTwo = true;
                mCategory = category;
            }

            public Weld(FilletWeld weld, string category)
            : base(weld)
            {
                UseTwo = true;
                mCategory = category;
            }

            /// <summary>
            /// Only UseTwo is hidden. Every other property defers to the base visibility rule.
            /// </summary>
            public override bool Visible(string propertyName, string categoryName)
            {
                return propertyName == nameof(UseTwo) ? false : base.Visible(propertyName, categoryName);
            }

            /// <summary>
            /// Ignores propertyName, so every visible weld property is grouped under the category
            /// passed to the constructor.
            /// </summary>
            public override string Category(string propertyName)
            {
                return mCategory;
            }
        }
    }
}
