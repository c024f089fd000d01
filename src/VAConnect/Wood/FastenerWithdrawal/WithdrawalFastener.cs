/*
 * Describes a fastener for withdrawal design, with values fixed at construction and exposed
 * through read-only properties. ToBuilder passes this instance to a new WithdrawalFastenerBuilder.
 * IsValid checks the head diameter, then the length and type-specific thread, tip and coating
 * rules, then positivity. It returns the first failure message, or null when every check passes.
 */
using IXRARIX.Core.Utility;
using IXRARIX.VAConnect.Design.Wood;

namespace IXRARIX.VAConnect.Wood.FastenerWithdrawal
{
    public class WithdrawalFastener: ModelObject
    {
        private readonly string mName;
        private readonly WithdrawalType mType;
        private readonly double mDiameter;
        private readonly double mHeadDiameter;
        private readonly double mLength;
        /// <summary>
        /// These optional values are required only for certain types: a thread length when
        /// Type.HasDeformations(), a tip length for lag screws, and a coating flag for NailRSRS and
        /// NailPF nails.
        /// </summary>
        private readonly double? mThreadLength;
        private readonly double? mTipLength;
        private readonly bool? mUncoated;

        public WithdrawalFastener(bool selected, string name, WithdrawalType type, double diameter, double headDiameter, double length, double? threadLength, double? tipLength, bool? uncoated)
            : base(selected)
        {
            name.AssertString("name sent to Fastener");
            mName = name;
            mType = type;
            mDiameter = diameter;
            mHeadDiameter = headDiameter;
            mLength = length;
            mThreadLength = threadLength;
            mTipLength = tipLength;
            mUncoated = uncoated;
        }

        #region Standard IModelObject Functions
        public WithdrawalFastenerBuilder ToBuilder() => new WithdrawalFastenerBuilder(this);

        public string Name => mName;
        public WithdrawalType Type => mType;
        public double Diameter => mDiameter;
        public double HeadDiameter => mHeadDiameter;
        public double Length => mLength;
        public double? ThreadLength => mThreadLength;
        public double? TipLength => mTipLength;
        public bool? Uncoated => mUncoated;

        /// <summary>
        /// The checks run in order and the first message wins. Null thread or tip lengths, and a zero
        /// tip length, are replaced by 1.0, so an optional length that is absent passes the positivity check.
        /// </summary>
        public override string IsValid() => CheckHeadDiameter() ?? CheckFastenerTypeAndThreadConditions() ?? ModelObject.CheckPositive( 
            (Diameter, nameof(Diameter)), 
            (HeadDiameter, nameof(HeadDiameter)),
            (Length, nameof(Length)), 
            (ThreadLength ?? 1.0, nameof(ThreadLength)), 
            (TipLength == 0 ? 1.0 : TipLength ?? 1.0, nameof(TipLength)) );

        /// <summary>
        /// Equal diameters fail too: with Diameter 0.25, a HeadDiameter of 0.25 returns the
        /// message.
        /// </summary>
        private string CheckHeadDiameter() => HeadDiameter <= Diameter ? "Head diameter must be greater than the fastener diameter." : null;

        private string CheckFastenerTypeAndThreadConditions()
        {
            // For example, a Diameter of 0.25 needs a Length of at least 0.5.
            if (Length < 2 * Diameter) return "Fastener length must be at least 2x the diameter.";

            if (Type.HasDeformations()) {
                if (ThreadLength is null) return "Fastener must define a length of threads/deformations.";
                if (ThreadLength > Length) return "The length of threads/deformations cannot be greater than the total length of the fastener.";
                // Together these checks keep the thread length between 2×Diameter and Length,
                // inclusive.
                if (ThreadLength < 2 * Diameter) return "The length of threads/deformations must be at least twice the diameter.";
            }

            if (Type == WithdrawalType.LagScrew)
            {
                if (TipLength is null) return "Lag Screws must define a tip length (can be zero).";
                // A zero tip length passes here whenever the thread length is positive, and
                // IsValid then treats it as 1.0 in the positivity check.
                if (TipLength >= ThreadLength) return "Tip length must be less than the thread length.";
            }

            if( Type == WithdrawalType.NailRSRS || Type == WithdrawalType.NailPF)
            {
                // Only these two nail types must state coating, and any other type may leave
                // Uncoated null.
                if (Uncoated is null) return "Deformed nails must either be coated or uncoated.";
            }

            return null;
        }

        #endregion

    }

}
