/*
 * Mutable editor for Pedestal. New builders take their concrete, cracking and grout settings from
 * BasePlatePreferences, or copy them from an existing pedestal, and ToImmutable freezes the
 * result. The attributes describe each property for display, and Visible hides the grout strength
 * unless grout is present. Write and Read store the same fields in the same order between two
 * matching version markers, so the two must be changed together.
 */
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;
using System.ComponentModel;
using System.IO;

#nullable enable
namespace IXRARIX.VAConnect.BasePlate
{
    public class PedestalBuilder : Builder
    {
        public PedestalBuilder()
            : base(false)
        {
            // Length, width and thickness all start at 24.
            Y = X = T = 24;
            Concrete = BasePlatePreferences.ConcreteFc.DoubleValue;
            IsCracked = BasePlatePreferences.CrackedConcrete.BoolValue;
            HasGrout = BasePlatePreferences.HasGrout.BoolValue;
            Grout = BasePlatePreferences.GroutStrength.DoubleValue;
        }

        public PedestalBuilder(Pedestal p)
            : base(p)
        {
            X = p.LengthX;
            Y = p.LengthY;
            T = p.Thickness;
            Concrete = p.FcConcrete;
            IsCracked = p.IsCracked;
            HasGrout = p.HasGrout;
            Grout = p.FcGrout;
        }

        /// <summary>
        /// HasGrout and Grout come before IsCracked here, unlike the property order.
        /// </summary>
        public Pedestal ToImmutable() => new Pedestal(Selected, X, Y, T, Concrete, HasGrout, Grout, IsCracked);

        [Description("The length of the concrete pedestal in the X direction")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Category("Concrete Pedestal")]
        [DisplayName("Length, X")]
        public double X { get; set; }

        [Description("The length of the concrete pedestal in the Y direction")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Category("Concrete Pedestal")]
        [DisplayName("Length, Y")]
        public double Y { get; set; }

        [Description("The thickness of the concrete pedestal")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Category("Concrete Pedestal")]
        [DisplayName("Thickness")]
        public double T { get; set; }

        [Description("The compression strength of the concrete pedestal")]
        [Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Category("Concrete Pedestal")]
        [DisplayName("F'c Concrete")]
        public double Concrete { get; set; }

        [Description("Is the concrete pedestal cracked?  This affects anchorage calculations.")]
        [BooleanText("Yes", "No")]
        [Category("Concrete Pedestal")]
        [DisplayName("Cracked Concrete")]
        public bool IsCracked { get; set; }

        [Description("Specify if there is grout between the base plate and the concrete.")]
        [BooleanText("Yes", "No")]
        [Category("Concrete Pedestal")]
        [DisplayName("Has Grout")]
        public bool HasGrout { get; set; }

        [Description("The compression strength of the grout")]
        [Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Category("Concrete Pedestal")]
        [DisplayName("F'c Grout")]
        public double Grout { get; set; }
        
        /// <summary>
        /// Grout strength is shown only while HasGrout is set; every other property defers to the
        /// base rule.
        /// </summary>
        public override bool Visible(string propertyName, string categoryName)
        {
            if (propertyName == nameof(Grout))
                return HasGrout;
            return base.Visible(propertyName, categoryName);
        }

        public override void Write(BinaryWriter stream)
        {
            // The marker is written both first and last so that Read can confirm it consumed
            // exactly these fields. Grout is written even when HasGrout is false, which keeps the
            // record the same length either way.
            stream.Write(20181214);
            stream.Write(X);
            stream.Write(Y);
            stream.Write(T);
            stream.Write(Concrete);
            stream.Write(HasGrout);
            stream.Write(Grout);
            stream.Write(IsCracked);
            stream.Write(20181214);
        }

        public override void Read(BinaryReader stream)
        {
            // CheckVersion has to consume the leading marker for the doubles to line up. The
            // trailing marker is checked against v after the last field.
            int v = IXRARIX.Core.Interfaces.ReadFile.CheckVersion(stream, nameof(Pedestal), 20181214);
            X = stream.ReadDouble();
            Y = stream.ReadDouble();
            T = stream.ReadDouble();
            Concrete = stream.ReadDouble();
            HasGrout = stream.ReadBoolean();
            Grout = stream.ReadDouble();
            IsCracked = stream.ReadBoolean();
            IXRARIX.Core.Interfaces.ReadFile.DoubleCheckVersion(stream, v);
        }
    }
}
