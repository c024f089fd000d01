/*
 * Provides the mutable, grid-editable counterpart of Beam, with defaults, units and category
 * attributes on each value, plus binary save and load. A builder is made empty or from a Beam,
 * edited through its setters, then turned back into a Beam by ToImmutable. The setters do no
 * checking, so bad values surface only in Beam.IsValid. Category and Visible let the grid rename
 * the generic editing category and hide the flange width or offset. Write and Read move the same
 * eight doubles in the same order between two matching version markers.
 */
using System.ComponentModel;
using System.IO;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.VAConnect
{

    public class BeamBuilder : Builder, IBuildSteel
    {
        public const string IXRARIX_DATABASE = @"IXRARIX Database";

        /// <summary>
        /// Placeholder category shared by every editable value; Category swaps it for CATEGORY_NAME
        /// before the grid shows it.
        /// </summary>
        protected const string CHANGE_THIS = @"Change This";

        private double mDepth;

        private double mTDimension;

        private double mFlangeThickness;

        private double mFlangeWidth;

        private double mWebThickness;

        private double mFy;

        private double mFu;

        private double mOffset;

        private bool mShowWidth;

        private bool mShowOffset;

        /// <summary>
        /// These defaults describe a section that passes Beam's depth and T-dimension checks. Both
        /// flags start true, so the width and offset are shown.
        /// </summary>
        public BeamBuilder() : base(false)
        {
            mShowWidth = true;
            mShowOffset = true;
            Depth = 14;
            TDimension = 11;
            FlangeThickness = 0.6;
            FlangeWidth = 8;
            WebThickness = 0.3;
            Fy = 50;
            Fu = 65;
            Offset = 0.5;
        }

        /// <summary>
        /// Copies each value out of the Beam so they can be edited here and later rebuilt into a
        /// new Beam.
        /// </summary>
        public BeamBuilder(Beam beam) : base(beam)
        {
            mShowWidth = true;
            mShowOffset = true;
            Depth = beam.Depth;
            TDimension = beam.TDimension;
            FlangeThickness = beam.FlangeThickness;
            FlangeWidth = beam.FlangeWidth;
            WebThickness = beam.WebThickness;
            Fy = beam.Fy;
            Fu = beam.Fu;
            Offset = beam.Offset;
        }

        public Beam ToImmutable()
        {
            return new Beam(Selected, Depth, TDimension, FlangeThickness, FlangeWidth, WebThickness, Fy, Fu, Offset);
        }

        [Browsable(false)]
        public virtual string CATEGORY_NAME => @"Supported Beam";

        [Category(CHANGE_THIS)]
        [DisplayName(@"Depth")]
        [Description(@"Total depth of the beam.")]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double Depth
        {
            get => mDepth;
            set => mDepth = value;
        }

        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [DisplayName(@"T-Dimension")]
        [Description(@"Distance between flange fillets")]
        [Category(CHANGE_THIS)]
        public double TDimension
        {
            get => mTDimension;
            set => mTDimension = value;
        }

        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Category(CHANGE_THIS)]
        [DisplayName(@"Flange Thickness")]
        [Description(@"Thickness of the flange")]
        public double FlangeThickness
        {
            get => mFlangeThickness;
            set => mFlangeThickness = value;
        }

        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [DisplayName(@"Flange Width")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Description(@"Width of the flange")]
        [Category(CHANGE_THIS)]
        public double FlangeWidth
        {
            get => mFlangeWidth;
            set => mFlangeWidth = value;
        }

        [Description(@"Thickness of the web")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [DisplayName(@"Web Thickness")]
        [Category(CHANGE_THIS)]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        public double WebThickness
        {
            get => mWebThickness;
            set => mWebThickness = value;
        }

        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [DisplayName(@"Fy")]
        [Category(CHANGE_THIS)]
        [Description(@"Yield stress of the beam")]
        [Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double Fy
        {
            get => mFy;
            set => mFy = value;
        }

        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [DisplayName(@"Fu")]
        [Description(@"Ultimate stress of the beam")]
        [Category(CHANGE_THIS)]
        [Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double Fu
        {
            get => mFu;
            set => mFu = value;
        }

        [Description("Offset from the support to the beam")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Category(CHANGE_THIS)]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [DisplayName(@"Beam Offset")]
        public double Offset
        {
            get => mOffset;
            set => mOffset = value;
        }

        [Category(IXRARIX_DATABASE)]
        [Description(@"Opens the IXRARIX Shape Database")]
        [DialogControl]
        [DisplayName(@"Select a Shape")]
        public string ShapeDatabaseDialog => @"Show";

        [Category(IXRARIX_DATABASE)]
        [DisplayName(@"Select a Material")]
        [DialogControl]
        [Description(@"Opens the IXRARIX Material Database")]
        public string MaterialDatabaseDialog => @"Show";

        /// <summary>
        /// Read by Visible. The flag is not saved by Write, so a loaded builder keeps whatever its
        /// constructor set.
        /// </summary>
        [Browsable(false)]
        public bool ShowWidth
        {
            get => mShowWidth;
            set => mShowWidth = value;
        }

        [Browsable(false)]
        public bool ShowOffset
        {
            get => mShowOffset;
            set => mShowOffset = value;
        }

        public override string Category(string propertyName)
        {
            // Only the CHANGE_THIS placeholder is replaced; any other category from the base
            // lookup passes through unchanged.
            var result = base.Category(propertyName);
            if (result == CHANGE_THIS)
                return CATEGORY_NAME;
            return result;
        }

        public override bool Visible(string propertyName, string categoryName)
        {
            // FlangeWidth and Offset follow their flags whatever the category; every other
            // property falls back to the base rule.
            if (propertyName == nameof(FlangeWidth))
                return ShowWidth;

            if( propertyName == nameof(Offset))
                return ShowOffset;

            return base.Visible(propertyName, categoryName);
        }

        public override void Write(BinaryWriter stream)
        {
            // The same marker opens and closes the record. Read checks the first before reading
            // and the second after, so these eight doubles must stay in exactly this order,
            // matching ReadData.
            stream.Write(20181226);

            base.Write(stream);

            stream.Write(Depth);
            stream.Write(TDimension);
            stream.Write(FlangeThickness);
            stream.Write(FlangeWidth);
            stream.Write(WebThickness);
            stream.Write(Fy);
            stream.Write(Fu);
            stream.Write(Offset);

            stream.Write(20181226);
        }

        public override void Read(BinaryReader stream)
        {
            // The revision returned for the leading marker is handed to DoubleCheckVersion after
            // the data, which pairs it with the trailing marker that Write emits.
            int revision = ReadFile.CheckVersion(stream, nameof(BeamBuilder), 20181226);
            
            ReadData(stream);

            ReadFile.DoubleCheckVersion(stream, revision);
        }

        /// <summary>
        /// Kept separate from Read and protected, so the base fields and eight doubles can be read
        /// without the version markers around them.
        /// </summary>
        protected void ReadData(BinaryReader stream)
        {
            // Base data comes first because Write calls base.Write before the beam values.
            base.Read(stream);

            Depth = stream.ReadDouble();
            TDimension = stream.ReadDouble();
            FlangeThickness = stream.ReadDouble();
            FlangeWidth = stream.ReadDouble();
            WebThickness = stream.ReadDouble();
            Fy = stream.ReadDouble();
            Fu = stream.ReadDouble();
            Offset = stream.ReadDouble();
        }
    }
}
