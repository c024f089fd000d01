/*
 * Models a double-angle member as two SteelPlate objects derived from its dimensions when it is
 * built. The plate for the legs placed together uses a single leg's width. The plate for the
 * outstanding legs spans both legs plus the gap between them. IsValid checks the stored dimensions
 * after construction.
 */
using IXRARIX.Core.Utility;

namespace IXRARIX.VAConnect
{
    public class DoubleAngle : ModelObject
    {
        private readonly SteelPlate mLLTogether;
        private readonly SteelPlate mLLOutstanding;

        public DoubleAngle(bool selected, string name, double length, double togetherLegLength, double outstandingLegLength, double thickness, double separation, double fy, double fu) : base(selected)
        {
            Debugging.AssertSelfNotConstructed(this);
            Debugging.AssertString(name, "name sent to DoubleAngle");

            Name = name;
            Length = length;
            TogetherLegLength = togetherLegLength;
            OutstandingLegLength = outstandingLegLength;
            Thickness = thickness;
            Separation = separation;
            Fy = fy;
            Fu = fu;
            // Plate width is one leg's length, with the last two arguments at half that width and
            // half the member length; a 4 by 10 leg gives 2 and 5.
            mLLTogether = new SteelPlate(selected, name, togetherLegLength, length, thickness, fy, fu, 0.5 * togetherLegLength, 0.5 * length);
            // Width spans both outstanding legs plus the gap, so legs of 4 with separation 0.375
            // give 8.375, with 0.0 as the first of the two trailing arguments.
            mLLOutstanding = new SteelPlate(selected, name, 2 * outstandingLegLength + separation, length, thickness, fy, fu, 0.0, 0.5 * length);
        }

        public string Name { get; }
        public double Length { get; }
        public double TogetherLegLength { get; }
        public double OutstandingLegLength { get; }
        public double Thickness { get; }
        public double Separation { get; }
        public double Fy { get; }
        public double Fu { get; }

        public SteelPlate LLTogether { get { return mLLTogether; } }
        public SteelPlate LLOutstanding { get { return mLLOutstanding; } }

        public override string IsValid()
        {
            // CheckPositive's message is returned before the leg checks run, so a zero Separation
            // fails here. The strict < tests below let a leg equal to the thickness pass.
            var res = CheckPositive((Length, "Length"), (TogetherLegLength, "TogetherLegLength"), (OutstandingLegLength, "OutstandingLegLength"), (Thickness, "Thickness"), (Separation, "Separation"), (Fy, "Fy"), (Fu, "Fu"));
            if (res != null)
                return res;
            if (TogetherLegLength < Thickness)
                return "Leg Length 1 must be greater than the thickness.";
            if (OutstandingLegLength < Thickness)
                return "Leg Length 2 must be greater than the thickness.";

            return null;
        }
    }
}
