/*
 * Holds one user-defined anchor bolt: the base bolt data plus yield and ultimate strengths,
 * embedment, anchor and nut type, hook length and a ductility flag, all read-only after
 * construction. Changes are made by calling ToBuilder and building a new instance. IsValid runs
 * its checks in a fixed order and returns the first failure message, or null when all pass. The
 * diameter limit it applies depends on the anchor type, which MaxSize picks from the constants
 * below.
 */
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;

#nullable enable

namespace IXRARIX.VAConnect.BasePlate
{
    /// <summary>
    /// User defined anchor bolts.
    /// </summary>
    public class AnchorBolt : Bolt
    {
        /// <summary>
        /// Per-type diameter caps. IsValid compares them with Size using &gt;, which for enums
        /// compares the underlying values, so the limits depend on how BoltDiameter is ordered.
        /// </summary>
        public const BoltDiameter MaxRodSize = BoltDiameter.D4000;
        public const BoltDiameter MaxHeadedBoltSize = BoltDiameter.D4000;
        public const BoltDiameter MaxHeadedStudSize = BoltDiameter.D1000;
        public const BoltDiameter MaxHookedBoltSize = BoltDiameter.D2000;

        public AnchorBolt(bool selected, string name, BoltDiameter size, double embed, IPoint3D location, AnchorType anchorType, NutType nutType, double hookLength, double fy, double fu, bool ductile)
            : base(selected, name, size, location)
        {
            mFy = fy;
            mFu = fu;
            mEmbed = embed;
            mType = anchorType;
            mNutType = nutType;
            mHookLength = hookLength;
            mDuctile = ductile;
        }

        public AnchorBoltBuilder ToBuilder() => new AnchorBoltBuilder(this);

        public double Embed => mEmbed;

        public AnchorType AnchorType => mType;

        public NutType NutType => mNutType;

        public double HookLength => mHookLength;

        public double Fy => mFy;

        public double Fu => mFu;

        public bool Ductile => mDuctile;

        #region Interface
        /// <summary>
        /// Checks Fy, Fu and Embed for positivity first, then the hook length, where zero passes
        /// and only a negative value fails. The size check comes last, so its message appears only
        /// when every earlier check passes.
        /// </summary>
        public override string? IsValid()
        {
            string? s = CheckPositive(
                (Fy, "Fy"),
                (Fu, "Fu"),
                (Embed, "Embed"));
            if (s != null)
                return s;
            if (HookLength < 0)
                return "Anchor hooked length can not be negative.";
            if (Size > MaxSize())
                return Utilities.Name(AnchorType) + " cannot have a diameter greater than " + BoltUtilities.Name(MaxSize()) + ".";
            return null;
        }

        /// <summary>
        /// Covers the four anchor types. Any other value throws instead of producing a message, so
        /// IsValid throws for it too.
        /// </summary>
        private BoltDiameter MaxSize()
        {
            switch (AnchorType)
            {
                case AnchorType.ThreadedRod: return MaxRodSize;
                case AnchorType.HeadedBolt: return MaxHeadedBoltSize;
                case AnchorType.HeadedStud: return MaxHeadedStudSize;
                case AnchorType.HookedBolt: return MaxHookedBoltSize;
                default: throw new IXRARIXException("Add a new AnchorType?");
            }
        }

        readonly double mFy, mFu, mEmbed;
        readonly AnchorType mType;
        readonly NutType mNutType;
        readonly double mHookLength;
        readonly bool mDuctile;
        #endregion
    }
}
