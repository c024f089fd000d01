/*
 * Supplies an editable fillet weld (electrode strength, leg size, one or both sides). It turns
 * into a FilletWeld through ToImmutable and saves and loads itself in binary between two matching
 * version markers.
 */
using System.ComponentModel;
using System.IO;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.VAConnect
{

    public class WeldBuilder : Builder
    {
        private double mFexx;

        private double mSize;

        private bool mUseTwo;

        /// <summary>
        /// Defaults are electrode strength 70, leg size 0.1875 and welding on both sides.
        /// </summary>
        public WeldBuilder() : this(70, 0.1875, true) {}

        public WeldBuilder(FilletWeld weld) : base(weld)
        {
            Fexx = weld.Fexx;
            Size = weld.Size;
            // The weld's DoubleSided flag is carried here as UseTwo.
            UseTwo = weld.DoubleSided;
        }

        public WeldBuilder(double fexx, double size, bool useTwo) : base(false)
        {
            Fexx = fexx;
            Size = size;
            UseTwo = useTwo;
        }

        public FilletWeld ToImmutable()
        {
            // FilletWeld takes size before electrode strength, the reverse of the property order
            // here. Both are doubles, so swapping these two arguments would exchange the values
            // without any compile error.
            return new FilletWeld(Selected, Size, Fexx, UseTwo);
        }

        [Category(@"Weld")]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Description(@"Tensile strength of electrode material")]
        public double Fexx
        {
            get => mFexx;
            set => mFexx = value;
        }

        [Category(@"Weld")]
        [DisplayName(@"Nominal Size")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Description(@"Size of each fillet weld leg")]
        public double Size
        {
            get => mSize;
            set => mSize = value;
        }

        [Category(@"Weld")]
        [Description(@"Choose true to weld both sides of the plate")]
        [DisplayName(@"Double Sided?")]
        public bool UseTwo
        {
            get => mUseTwo;
            set => mUseTwo = value;
        }

        public override void Write(BinaryWriter stream)
        {
            // The order must match Read: marker, base data, Fexx, Size, UseTwo as one boolean,
            // then the marker again.
            stream.Write(20181226);

            base.Write(stream);
            stream.Write(Fexx);
            stream.Write(Size);
            stream.Write(UseTwo);

            stream.Write(20181226);
        }

        public override void Read(BinaryReader stream)
        {
            // The revision from the leading marker is passed to DoubleCheckVersion once the fields
            // are read, pairing it with the trailing marker.
            int revision = IXRARIX.Core.Interfaces.ReadFile.CheckVersion(stream, nameof(WeldBuilder), 20181226);

            base.Read(stream);
            Fexx = stream.ReadDouble();
            Size = stream.ReadDouble();
            UseTwo = stream.ReadBoolean();

            IXRARIX.Core.Interfaces.ReadFile.DoubleCheckVersion(stream, revision);
        }
    }
}
