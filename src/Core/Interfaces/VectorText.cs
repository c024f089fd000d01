using IXRARIX.Core.Units;

namespace IXRARIX.Core.Interfaces
{
    public static class VectorText
    {
        /// <summary>
        /// "&lt;x, y, z&gt;" of a direction, each component shown unitless as Unit.show formats it.
        /// </summary>
        public static string PrintVector(this IVector3D v, ETUnitFormat format, int precision, ETShowUnit showUnit) =>
            "<" + Unit.show(ETUnit.UNITLESS_UNIT, v.X, format, precision, showUnit) + ", "
                + Unit.show(ETUnit.UNITLESS_UNIT, v.Y, format, precision, showUnit) + ", "
                + Unit.show(ETUnit.UNITLESS_UNIT, v.Z, format, precision, showUnit) + ">";
    }
}
