/*
 * Provides the editable, serializable counterpart of CopedBeam. Its attributes describe how each
 * cope value is labelled, grouped and bounded in a property editor. ToImmutable packs the current
 * values into a CopedBeam, so the coped flag and validation come from there rather than being
 * repeated here. Visible hides the channel flag and the four cope values until the beam is coped.
 * Write and Read store the cope fields after the inherited beam data, with a version number around
 * them so that older streams still load.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;

#nullable enable

namespace IXRARIX.VAConnect
{
    public class CopedBeamBuilder : BeamBuilder, IBuildSteel
    {
        public CopedBeamBuilder()
        {
            IsChannel = false;
            Ct = Dct = Cb = Dcb = 0;
        }

        /// <summary>
        /// A builder made from a plain Beam keeps the shared dimensions and starts with no cope and
        /// no channel flag.
        /// </summary>
        public CopedBeamBuilder(Beam beam) : base(beam)
        {
            IsChannel = false;
            Ct = Dct = Cb = Dcb = 0;
        }

        public CopedBeamBuilder(CopedBeam beam) : base(beam)
        {
            IsChannel = beam.IsChannel;
            Ct = beam.Ct;
            Dct = beam.Dct;
            Cb = beam.Cb;
            Dcb = beam.Dcb;
        }

        /// <summary>
        /// Converts a builder into an immutable beam.
        /// </summary>
        public CopedBeam ToImmutable()
        {
            return new CopedBeam(Selected, IsChannel, Depth, TDimension, FlangeThickness, FlangeWidth, WebThickness,
                Fy, Fu, Offset, Ct, Dct, Cb, Dcb);
        }

        /// <summary>
        /// Is beam cope
        /// </summary>
        [Description("Is the beam coped?")]
        [DisplayName("Coped?")]
        [Category("Beam Cope")]
        public bool IsCoped
        {
            // Computed rather than stored, so it always matches the current Ct and Cb; each read
            // builds a new CopedBeam.
            get => ToImmutable().IsCoped;
            set
            {
                // Setting the value it already has leaves any existing cope dimensions untouched.
                if (IsCoped == value) return;
                if (value)
                {
                    // Turning coping on applies default cope sizes at both flanges. If the
                    // resulting beam then fails validation for any reason, both depths drop to a
                    // quarter of Depth. Example: with Depth 1.5, depths of 1 + 1 = 2 exceed 0.99 ×
                    // 1.5 = 1.485, so each depth becomes 0.375.
                    Ct = Cb = 4.0;
                    Dct = Dcb = 1.0;
                    if (ToImmutable().IsValid() != null)
                    {
                        Dct = Dcb = 0.25 * Depth;
                    }
                }
                else
                {
                    // Clearing every cope length and depth makes IsCoped read false.
                    Cb = Dcb = 0.0;
                    Ct = Dct = 0;
                }
            }
        }

        /// <summary>
        /// Is beam channel
        /// </summary>
        [DisplayName("Channel?")]
        [Description("Is the Beam a Channel?")]
        [BooleanText("Yes", "No")]
        [Category("Beam Cope")]
        public bool IsChannel { get; set; }

        /// <summary>
        /// Top flange cope length
        /// </summary>
        [Category("Beam Cope")]
        [DisplayName("Top Cope Length")]
        [Description("Cope length at the top flange")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double Ct { get; set; }

        /// <summary>
        /// Top flange cope depth
        /// </summary>
        [Format(ETUnitFormat.NICE_UNIT)]
        [DisplayName("Top Cope Depth")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
        [Category("Beam Cope")]
        [Description("Cope depth at the top flange")]
        public double Dct { get; set; }

        /// <summary>
        /// Bottom flange cope length
        /// </summary>
        [DisplayName("Bottom Cope Length")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
        [Format(ETUnitFormat.NICE_UNIT)]
        [Description("Cope length at the bottom flange")]
        [Category("Beam Cope")]
        public double Cb { get; set; }

        /// <summary>
        /// Bottom flange cope depth
        /// </summary>
        [Description("Cope depth at the bottom flange")]
        [DisplayName("Bottom Cope Depth")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
        [Category("Beam Cope")]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double Dcb { get; set; }

        public override bool Visible(string propertyName, string categoryName)
        {
            // These five properties are shown only while the beam is coped, so toggling IsCoped
            // shows or hides them.
            if (propertyName == nameof(IsChannel)) return IsCoped;
            if (propertyName == nameof(Ct)) return IsCoped;
            if (propertyName == nameof(Dct)) return IsCoped;
            if (propertyName == nameof(Cb)) return IsCoped;
            if (propertyName == nameof(Dcb)) return IsCoped;
            return base.Visible(propertyName, categoryName);
        }

        public override List<string> CustomCategoryOrder(IEnumerable<string> categoryNames) => CategoryOrder();

        private List<string> CategoryOrder()
        {
            return new List<string> { CATEGORY_NAME, "Beam Cope", IXRARIX_DATABASE };
        }

        public override void Write(BinaryWriter stream)
        {
            // The same version is written before and after the fields, so Read can compare both
            // copies; the field order must match Read exactly.
            const int version = 20200529;
            stream.Write(version);
            base.Write(stream);
            stream.Write(IsChannel);
            stream.Write(Ct);
            stream.Write(Dct);
            stream.Write(Cb);
            stream.Write(Dcb);
            stream.Write(version);
        }

        public override void Read(BinaryReader stream)
        {
            var version = ReadFile.CheckVersion(stream, nameof(CopedBeamBuilder), 20200529);
            // Streams with a version below 20200430 are read through ReadData and hold no cope
            // data, so the channel flag and every cope value are reset.
            if (version < 20200430)
            {
                ReadData(stream);
                IsChannel = false;
                Dct = Ct = Cb = Dcb = 0;
            }
            else
            {
                base.Read(stream);
                // The channel flag is present only from version 20200529 on. The &&
                // short-circuits, so no byte is consumed from earlier streams, and those load as
                // not a channel.
                IsChannel = version >= 20200529 && stream.ReadBoolean();
                Ct = stream.ReadDouble();
                Dct = stream.ReadDouble();
                Cb = stream.ReadDouble();
                Dcb = stream.ReadDouble();
            }
            ReadFile.DoubleCheckVersion(stream, version);
        }
    }
}
