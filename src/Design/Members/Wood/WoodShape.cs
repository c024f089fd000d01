using IXRARIX.Core.Utility;
using IXRARIX.Data.Materials;
using IXRARIX.Data.Shapes.Parametric;

namespace IXRARIX.Design.Members.Wood
{
    /// <summary>
    /// A rectangular wood section of a wood material, with the reference design values that apply
    /// to it. Depth is the member's width across its face, Width its thickness.
    /// </summary>
    public class WoodShape
    {
        private readonly RectangleShape mRectangle;
        private readonly Material mMaterial;
        private readonly bool mIsIncised;

        /// <param name="isEdgewise">The member is loaded on its narrow face, as connection members
        /// are.</param>
        /// <param name="isIncised">The member is incised for preservative treatment (NDS
        /// 4.3.8).</param>
        public WoodShape(RectangleShape rectangle, Material material, bool isEdgewise, bool isIncised)
        {
            Debugging.AssertObject(rectangle, "rectangle sent to WoodShape");
            Debugging.AssertCondition(material is IWood, "WoodShape needs a wood material");
            mRectangle = rectangle;
            mMaterial = material;
            mIsIncised = isIncised;
        }

        public RectangleShape Rectangle => mRectangle;
        public Material Material => mMaterial;
        public bool IsIncised => mIsIncised;

        /// <summary>
        /// Reference tension parallel to grain.
        /// </summary>
        public double Ft => mMaterial switch
        {
            ISolidWood solid => solid.Ft,
            ISCL scl => scl.Ft,
            _ => throw new IXRARIXException($"{mMaterial.ShortName} has no reference tension value.")
        };

        /// <summary>
        /// Reference shear parallel to grain. Glued laminated timber and structural composite
        /// lumber differ by direction: flatwise means shear on planes across the laminations' wide
        /// faces.
        /// </summary>
        public double Fv(bool flatwise) => mMaterial switch
        {
            ISolidWood solid => solid.Fv,
            IGlulamSoftwoodBending glulam => flatwise ? glulam.Fvy : glulam.Fvx,
            ISCL scl => flatwise ? scl.Fvz : scl.Fvy,
            _ => throw new IXRARIXException($"{mMaterial.ShortName} has no reference shear value.")
        };
    }
}
