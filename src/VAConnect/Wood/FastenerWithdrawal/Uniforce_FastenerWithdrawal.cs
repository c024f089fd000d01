using IXRARIX.VAConnect.Design.Wood;
using IXRARIX.Core.Utility.Reflection;

using System.ComponentModel;

namespace IXRARIX.VAConnect.Wood.FastenerWithdrawal
{
    // ================
    // Uniforce Classes

    /// <summary>
    /// The service load for a withdrawal reaction.
    /// </summary>
    public class UIFWReaction : UILoad
    {
        /// <summary>
        /// Creates a new <see cref="UIFWReaction"/>.
        /// </summary>
        /// <param name="l">The load object.</param>
        /// <param name="s">The service case.</param>
        public UIFWReaction(ConnectionLoad l, ConnectionServiceCase s) : base(s, l)
        {
        }

        /// <inheritdoc cref="WithdrawalReaction.Withdrawal"/>
        [Description("The withdrawal force applied to the fastener.")]
        [Units(Core.Units.ETUnit.FORCE_UNIT, Core.Units.ETUnitRange.NOT_NEGATIVE_VALUE)]
        public double Withdrawal { get => Get(Core.Engineering.GlobalDOF.DX); set => Set(Core.Engineering.GlobalDOF.DX, value); }
    }

    /// <summary>
    /// One of the many ultimate reactions created (≤ 48) when a <see cref="UIFWReaction"/> is solved. Each ultimate reaction
    /// is associated with a given strength load combination number and a design set number.
    /// </summary>
    public class UIFWUltimateReaction
    {
        /// <summary>
        /// The wrapped ultimate load is kept as passed, and every displayed property reads from it.
        /// </summary>
        private readonly UltimateLoad mOriginal;
        /// <summary>
        /// Creates a new ultimate reaction for a ultimate reaction of a withdrawal fastener.
        /// </summary>
        /// <param name="reaction">The ultimate load to display.</param>
        public UIFWUltimateReaction(UltimateLoad reaction)
        {
            mOriginal = reaction;
        }

        /// <inheritdoc cref="UltimateLoad.Key" path="/summary"/>
        [DisplayName("Load Key")]
        public string LoadKey => mOriginal.Key.ToString();

        /// <inheritdoc cref="UltimateLoad.LoadCombination" path="/summary"/>
        [DisplayName("Load Combination")]
        public string LoadCombination => mOriginal.LoadCombination;

        /// <inheritdoc cref="UltimateLoad.LoadSet" path="/summary"/>
        [Description("The set this load belongs to"), DisplayName("Load Set")]
        public string LoadSet => mOriginal.LoadSet;

        /// <inheritdoc cref="WithdrawalReaction.FWithdrawal"/>
        [Description("The service level withdrawal force applied to the fastener.")]
        [DisplayName("Withdrawal"), Units(Core.Units.ETUnit.FORCE_UNIT, Core.Units.ETUnitRange.POSITIVE_VALUE)]
        public double Fwithdrawal => mOriginal.Fxu;
    }
}
