/*
 * Holds the concrete properties an anchor check reads: strength fc, member thickness, the shear
 * and tension reinforcing settings, and whether the concrete is uncracked. All fields are readonly
 * and set only by the constructor.
 */
using IXRARIX.VAConnect.BasePlate;

namespace IXRARIX.VAConnect
{
    public class AnchorConcreteClass
    {
        public readonly ShearReinforcing ShearReinforcing;
        public readonly TensionReinforcing TensionReinforcing;
        public readonly double fc;
        public readonly double thickness;
        public readonly bool isUncracked;

        public AnchorConcreteClass(double _fc, double _t, ShearReinforcing rvx, TensionReinforcing rt, bool _isUncracked)
        {
            fc = _fc; 
            thickness = _t;
            ShearReinforcing = rvx;
            TensionReinforcing = rt;
            isUncracked = _isUncracked;
        }

        /// <summary>
        /// True only for BarsSizedToPreventBreakout; every other reinforcing setting gives false.
        /// </summary>
        public bool BarsPreventTensionBreakout { get { return this.TensionReinforcing == TensionReinforcing.BarsSizedToPreventBreakout; } }
        public bool BarsPreventShearBreakout { get { return this.ShearReinforcing == ShearReinforcing.BarsSizedToPreventBreakout; } }
    }
}
