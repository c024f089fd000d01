/*
 * Editable counterpart of DoubleAngleWeldedBolted shown in the property grid. It holds every input
 * as a plain settable property, exposes the angle length and the beam-side horizontal edge
 * distance as read-only values computed from those inputs, and builds the immutable connection in
 * ToImmutable. The typical bolt and the support weld are nested builders, and ToImmutable freezes
 * them too. Visible hides the column spacing when there is one column, and the nested Weld class
 * forces two welds and puts every weld property under one category. Write and Read stream all
 * inputs, nested builders included, in one fixed order between matching version numbers.
 */
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;
using System;
using System.ComponentModel;
using System.Linq;

namespace IXRARIX.VAConnect.DoubleAngleWeldedBolted
{
    public class DoubleAngleWeldedBoltedBuilder : Builder, IBuildSteel
    {
        private string mName;
        private double mTogetherLegLength;
        private double mOutstandingLegLength;
        private double mThickness;
        private double mSeparation;
        private double mFy;
        private double mFu;
        private int mBoltRowCount;
        private double mBoltRowSpacing;
        private int mBoltColumnCount;
        private double mBoltColumnSpacing;
        private double mA;
        private double mEv;
        /// <summary>
        /// Nested builder for the typical bolt. Every bolt in the group is built from it.
        /// </summary>
        private BoltBuilder mBoltBuilder;
        private WeldBuilder mSupportFilletWeld;
        private bool mWeldAngleBottom;

        /// <summary>
        /// With these defaults, AngleLength is 2 × 1.5 + 1 × 3.0 = 6.0 and EhBeam is 3.5 − 2.0 − 0
        /// × 3.0 = 1.5. Thickness, Fy and Fu come from the current DAWBPreferences values.
        /// </summary>
        public DoubleAngleWeldedBoltedBuilder(): base(false)
        {
            Name = "Double Angle Welded/Bolted";
            TogetherLegLength = 3.50;
            OutstandingLegLength = 4.00;
            Thickness = DAWBPreferences.DoubleAngleThickness.DoubleValue;
            Separation = 0.30;
            Fy = DAWBPreferences.DoubleAngleFy.DoubleValue;
            Fu = DAWBPreferences.DoubleAngleFu.DoubleValue;
            BoltRowCount = 2;
            BoltRowSpacing = 3.0;
            BoltColumnCount = 1;
            BoltColumnSpacing = 3.0;
            A = 2.0;
            Ev = 1.50;
            Bolt = new BoltBuilder();
            // Both constructors create the weld as the private Weld subclass, so UseTwo is forced
            // on and all its properties appear under "Weld".
            SupportFilletWeld = new Weld("Weld");
            WeldAngleBottom = false;
        }

        public DoubleAngleWeldedBoltedBuilder(DoubleAngleWeldedBolted doubleAngle) : base(doubleAngle)
        {
            Name = doubleAngle.Name;
            TogetherLegLength = doubleAngle.TogetherLegLength;
            OutstandingLegLength = doubleAngle.OutstandingLegLength;
            Thickness = doubleAngle.Thickness;
            Separation = doubleAngle.Separation;
            Fy = doubleAngle.Fy;
            Fu = doubleAngle.Fu;
            // Rows map to the group's Y count and spacing, and columns map to its X count and
            // spacing. ToImmutable passes them back in the same pairing.
            BoltRowCount = doubleAngle.Bolts.CountY;
            BoltRowSpacing = doubleAngle.Bolts.SpacingY;
            BoltColumnCount = doubleAngle.Bolts.CountX;
            BoltColumnSpacing = doubleAngle.Bolts.SpacingX;
            A = doubleAngle.A;
            Ev = doubleAngle.Ev;
            // Copies the group's typical bolt into a fresh BoltBuilder, so edits here leave the
            // source connection unchanged.
            Bolt = new BoltBuilder(doubleAngle.Bolts.Typical);
            SupportFilletWeld = new Weld(doubleAngle.SupportFilletWeld,"Weld");
            WeldAngleBottom = doubleAngle.WeldAngleBottom;
        }

        /// <summary>
        /// Nothing is validated here. Invalid inputs still build a connection, and its IsValid
        /// reports the first problem.
        /// </summary>
        public DoubleAngleWeldedBolted ToImmutable()
        {
            return new DoubleAngleWeldedBolted(Selected, Name, TogetherLegLength, OutstandingLegLength, Thickness,
                           Separation, Fy, Fu, BoltRowCount, BoltRowSpacing, BoltColumnCount, BoltColumnSpacing,
                           A, Ev, Bolt.ToImmutable(), SupportFilletWeld.ToImmutable(), WeldAngleBottom);
        }
        

        [Category("Double Angle")]
        public string Name
        {
            get
            {
                return mName;
            }

            set
            {
                mName = value;
            }
        }

        [DisplayName("Leg @ Beam")]
        [Format(ETUnitFormat.NICE_UNIT)]
        [Category("Double Angle")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Description("Angle leg lenght at beam.")]
        public double TogetherLegLength
        {
            get
            {
                return mTogetherLegLength;
            }

            set
            {
                mTogetherLegLength = value;
            }
        }

        [DisplayName("Leg @ Support")]
        [Category("Double Angle")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Description("Angle leg lenght at support")]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double OutstandingLegLength
        {
            get
            {
                return mOutstandingLegLength;
            }

            set
            {
                mOutstandingLegLength = value;
            }
        }

        [Category("Double Angle")]
        [Description("Thickness of the angles")]
        [Format(ETUnitFormat.NICE_UNIT)]
        [DisplayName("Thickness")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double Thickness
        {
            get
            {
                return mThickness;
            }

            set
            {
                mThickness = value;
            }
        }

        [Description("Double angle overall length. Calculated to fit other specified values.")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Format(ETUnitFormat.NICE_UNIT)]
        [DisplayName("Angle Length")]
        [Category("Double Angle")]
        public double AngleLength
        {
            get
            {
                // Not stored and not serialized. It is recomputed from Ev and the row settings, so
                // changing either updates it.
                return DoubleAngleWeldedBolted.CalcLength(Ev, BoltRowCount, BoltRowSpacing);
            }
        }

        /// <summary>
        /// ReadOnly keeps the grid from editing it. It changes only through the constructors, the
        /// setter in code, or Read.
        /// </summary>
        [Format(ETUnitFormat.NICE_UNIT)]
        [Description("Separation between two angles. Equal to the beam's web thickness.")]
        [ReadOnly(true)]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [DisplayName("Separation")]
        [Category("Double Angle")]
        public double Separation
        {
            get
            {
                return mSeparation;
            }

            set
            {
                mSeparation = value;
            }
        }

        [Category("Double Angle")]
        [DisplayName("Fy")]
        [Description("Yield stress of the double angle")]
        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double Fy
        {
            get
            {
                return mFy;
            }

            set
            {
                mFy = value;
            }
        }

        [Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Format(ETUnitFormat.NICE_UNIT)]
        [Category("Double Angle")]
        [Description("Ultimate stress of the double angle")]
        [DisplayName("Fu")]
        public double Fu
        {
            get
            {
                return mFu;
            }

            set
            {
                mFu = value;
            }
        }

        [DisplayName("Material Database")]
        [DialogControl()]
        [Description("Pick a steel material from the material database.")]
        [Category("Double Angle")]
        public string MaterialDatabaseDialog
        {
            // Always returns the constant "Show" and has no setter, so it holds no data and is not
            // serialized.
            get
            {
                return "Show";
            }
        }

        [DisplayName("Row Count")]
        [Description("Number of bolt rows in the connection")]
        [Category("Bolt Group")]
        [IntValueRange(12, 2)]
        public int BoltRowCount
        {
            get
            {
                return mBoltRowCount;
            }

            set
            {
                mBoltRowCount = value;
            }
        }

        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Format(ETUnitFormat.NICE_UNIT)]
        [Category("Bolt Group")]
        [DisplayName("Row Spacing")]
        [Description("Vertical center-to-center spacing between each bolt")]
        public double BoltRowSpacing
        {
            get
            {
                return mBoltRowSpacing;
            }

            set
            {
                mBoltRowSpacing = value;
            }
        }

        [DisplayName("Column Count")]
        [IntValueRange(2,1)]
        [Description("Number of bolt columns in the connection")]
        [Category("Bolt Group")]
        public int BoltColumnCount
        {
            get
            {
                return mBoltColumnCount;
            }

            set
            {
                mBoltColumnCount = value;
            }
        }

        [DisplayName("Column Spacing")]
        [Description("Horizontal center-to-center spacing between each bolt")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Format(ETUnitFormat.NICE_UNIT)]
        [Category("Bolt Group")]
        public double BoltColumnSpacing
        {
            get
            {
                return mBoltColumnSpacing;
            }

            set
            {
                mBoltColumnSpacing = value;
            }
        }

        [Category("Bolt Group")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Description("Horizontal distance from the support to the first bolt line in the beam's web.")]
        [Format(ETUnitFormat.NICE_UNIT)]
        [DisplayName("a")]
        public double A
        {
            get
            {
                return mA;
            }

            set
            {
                mA = value;
            }
        }

        [DisplayName("Ev")]
        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Description("Bolt vertical edge distance.")]
        [Category("Bolt Group")]
        public double Ev
        {
            get
            {
                return mEv;
            }

            set
            {
                mEv = value;
            }
        }

        /// <summary>
        /// Not stored and not serialized. It follows the same formula the connection's validity
        /// check uses, so a value at or below the hole radius here means IsValid will fail.
        /// </summary>
        [Category("Bolt Group")]
        [DisplayName("Eh @ Beam")]
        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Description("Bolt horizontal edge distance - beam side. Calculated to fit other specified values.")]
        public double EhBeam
        {
            get
            {
                 return DoubleAngleWeldedBolted.CalcEhLLatBeam(TogetherLegLength, A, BoltColumnCount, BoltColumnSpacing);
            }
        }

        /// <summary>
        /// Carries no display attributes, unlike most properties here.
        /// </summary>
        public BoltBuilder Bolt
        {
            get
            {
                return mBoltBuilder;
            }

            set
            {
                mBoltBuilder = value;
            }
        }

        [Category("Weld")]
        public WeldBuilder SupportFilletWeld
        {
            get
            {
                return mSupportFilletWeld;
            }

            set
            {
                mSupportFilletWeld = value;
            }
        }

        [Description("Weld the bottom of the angles to the support?")]
        [Category("Weld")]
        [DisplayName("Weld Bottom of Angles?")]
        [BooleanText("Yes", "No")]
        public bool WeldAngleBottom
        {
            get
            {
                return mWeldAngleBottom;
            }

            set
            {
                mWeldAngleBottom = value;
            }
        }

        /// <summary>
        /// Column spacing has no effect with a single column, so it is shown only when
        /// BoltColumnCount is above 1. Every other property defers to the base rule.
        /// </summary>
        public override bool Visible(string propertyName, string categoryName)
        {
            if (propertyName == nameof(BoltColumnSpacing))
            {
                return BoltColumnCount > 1;
            }
            return base.Visible(propertyName, categoryName);
        }

        /// <summary>
        /// Field order is the file format: Read must mirror it. Counts are written as 32-bit ints
        /// here, unlike the 16-bit enum values in BoltBuilder.
        /// </summary>
        public override void Write(System.IO.BinaryWriter stream)
        {
            stream.Write(20240213); //2/13/2024
            base.Write(stream);


            stream.Write(Name);
            stream.Write(TogetherLegLength);
            stream.Write(OutstandingLegLength);
            stream.Write(Thickness);
            stream.Write(Separation);
            stream.Write(Fy);
            stream.Write(Fu);
            stream.Write(BoltRowCount);
            stream.Write(BoltRowSpacing);
            stream.Write(BoltColumnCount);
            stream.Write(BoltColumnSpacing);
            stream.Write(A);
            stream.Write(Ev);
            // The nested builders write their own framed blocks inside this one, so their own
            // formats are part of this layout too.
            Bolt.Write(stream); //3/11/2019
            SupportFilletWeld.Write(stream);
            stream.Write(WeldAngleBottom);

            stream.Write(20240213); //2/13/2024
        }

        /// <summary>
        /// Reads in the same order as Write. The leading and trailing version numbers must match
        /// for DoubleCheckVersion.
        /// </summary>
        public override void Read(System.IO.BinaryReader stream)
        {
            int version = ReadFile.CheckVersion(stream,"DoubleAngleWeldedBoltedBuilder",20240213);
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
            BoltColumnCount = stream.ReadInt32();
            BoltColumnSpacing = stream.ReadDouble();
            A = stream.ReadDouble();
            Ev = stream.ReadDouble();

            // A fresh BoltBuilder is created before reading. Its preference-based defaults are
            // overwritten by the stored values.
            Bolt = new BoltBuilder();
            Bolt.Read(stream);  //3/11/2019

            // Reads into the weld builder already held rather than a new one, so the Weld subclass
            // and category set by the constructor are kept. This means SupportFilletWeld must not
            // be null when Read runs.
            SupportFilletWeld.Read(stream);
            WeldAngleBottom = stream.ReadBoolean();
            ReadFile.DoubleCheckVersion(stream, version);

        }

        /// <summary>
        /// Weld builder for this connection that always uses two welds and reports one fixed
        /// category for every property.
        /// </summary>
        private class Weld : WeldBuilder
        {
            private readonly string mCategory;

            public Weld(string category) : base()
            {
                // Both constructors force UseTwo on, and Visible hides it, so users cannot turn it
                // off in the grid.
                UseTwo = true;
                mCategory = category;
            }

            public Weld(FilletWeld weld, string category) : base(weld)
            {
                UseTwo = true;
                mCategory = category;
            }

            public override bool Visible(string propertyName, string categoryName)
            {
                if (propertyName == ("UseTwo"))
                {
                    return false;
                }
                return base.Visible(propertyName, categoryName);
            }

            /// <summary>
            /// The property name is ignored, so every weld property is grouped under the category
            /// passed to the constructor.
            /// </summary>
            public override string Category(string propertyName)
            {
                return mCategory;
            }
        }
    }
}
