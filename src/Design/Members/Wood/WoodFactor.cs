using IXRARIX.Core.Units;
using IXRARIX.Design.Results;

namespace IXRARIX.Design.Members.Wood
{
    /// <summary>
    /// An adjustment factor among a capacity's details, so reports can list it with the other C
    /// factors.
    /// </summary>
    public class WoodFactor : PhysicalDetail
    {
        public WoodFactor(string name, double value) : base(name, ETUnit.UNITLESS_UNIT, value)
        {
        }
    }
}
