/*
 * Edits a bolt group made of one typical bolt repeated at a spacing and a gauge, and turns it into
 * an immutable BoltGroup with fixed arguments 2 and 2. Write and Read serialize the spacing, the
 * gauge and the nested typical bolt between two copies of a version number.
 */
using System.IO;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;

namespace IXRARIX.VAConnect.BeamOverHSS
{
    public class BoltGroupBuilder : Builder
    {
        public BoltGroupBuilder() : base(false)
        {
            Spacing = 11;
            Gauge = 3.5;
            Typical = new BoltBuilder();
        }


        /// <summary>
        /// The group's SpacingX becomes Spacing and its SpacingY becomes Gauge.
        /// </summary>
        public BoltGroupBuilder(BoltGroup bg) : base(bg)
        {
            Spacing       = bg.SpacingX;
            Gauge         = bg.SpacingY;
            Typical       = new BoltBuilder(bg.Typical);
        }

        /// <summary>
        /// The last two arguments are half the spacing and half the gauge, negated, which offsets
        /// the pattern by half its extent each way. With the defaults of 11 and 3.5, they are -5.5
        /// and -1.75.
        /// </summary>
        public BoltGroup ToImmutable()
        {
            return new BoltGroup(Selected, 2, 2, Spacing, Gauge, Typical?.ToImmutable(), -0.5*Spacing, -0.5*Gauge);
        }


        [System.ComponentModel.Browsable(false)]
        public double CenterY { get; set; }

        [IXRARIX.Core.Utility.Reflection.Units(IXRARIX.Core.Units.ETUnit.LENGTH_SMALL_UNIT, IXRARIX.Core.Units.ETUnitRange.POSITIVE_VALUE)]
        [System.ComponentModel.Description("The distance between the bolts (parallel to beam's span).")]
        [System.ComponentModel.DisplayName("Spacing")]
        public double Spacing { get; set; }

        /// <summary>
        /// The gauge between the two outside bolts (not center!).
        /// </summary>
        [IXRARIX.Core.Utility.Reflection.Units(IXRARIX.Core.Units.ETUnit.LENGTH_SMALL_UNIT, IXRARIX.Core.Units.ETUnitRange.POSITIVE_VALUE)]
        [System.ComponentModel.Description("The bolt gauge.")]
        [System.ComponentModel.DisplayName("Gauge")]
        public double Gauge { get; set; }

        public BoltBuilder Typical { get; set; }

        public override string Category(string propertyName)
        {
            return "Bolt Group";
        }


        private const int Version = 20220822;
        public override void Write(BinaryWriter stream)
        {
            const int version = Version;
            stream.Write(version);
            base.Write(stream);
            stream.Write(Spacing);
            stream.Write(Gauge);
            Typical.Write(stream);
            stream.Write(version);
        }

        public override void Read(BinaryReader stream)
        {
            int version = ReadFile.CheckVersion(stream, nameof(BoltGroupBuilder), Version);
            base.Read(stream);
            Spacing = stream.ReadDouble();
            Gauge   = stream.ReadDouble();
            // A fresh BoltBuilder is created before reading, so the typical bolt from the stream
            // replaces any existing one rather than being merged into it.
            Typical = new BoltBuilder();
            Typical.Read(stream);
            ReadFile.DoubleCheckVersion(stream, version);
        }
    }
}
