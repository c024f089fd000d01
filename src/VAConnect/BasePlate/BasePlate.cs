/*
 * A steel plate with no rules of its own beyond SteelPlate, plus a ToBuilder for making edited
 * copies.
 */
#nullable enable
using IXRARIX.Core.Interfaces;

namespace IXRARIX.VAConnect.BasePlate
{
    public class BasePlate : SteelPlate
    {
        public BasePlate(bool selected, string name, double lengthX, double lengthY, double thickness, double fy, double fu, double centerX, double centerY)
            : base(selected, name, lengthX, lengthY, thickness, fy, fu, centerX, centerY)
        {
        }

        public BasePlateBuilder ToBuilder() => new BasePlateBuilder(this);
    }
}
