using IXRARIX.Core.Utility;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Units;
namespace IXRARIX.VAConnect.DoubleAngleBoltedWelded
{
    /// <summary>
    /// Performs analysis and data storage for the user defined plate
    /// </summary>
    public class Support : ModelObject
    {
        // Supporting element section information
        private readonly double t;
        /// <summary>
        /// Support plate thickness and material strengths, set once in the constructor.
        /// </summary>
        private readonly double fy, fu;
        #region Constructor
        public Support(bool selected, double t, double fy, double fu)
            : base(selected)
        {
            this.t = t;
            this.fy = fy;
            this.fu = fu;
        }

        #endregion
        #region Mutable Support
        public SupportBuilder ToBuilder()
        {
            return new SupportBuilder(this);
        }
        #endregion
        #region Public Properties
        public double Thickness { get => t; }
        public double Fy { get => fy; }
        public double Fu { get => fu; }
        #endregion
        #region IModel Interface

        /// <summary>
        /// Null means valid and no explanation is needed.
        /// </summary>
        public override string IsValid()
        {
            // Each value must be positive; the name paired with it is used in the message for the
            // first one that fails.
            return CheckPositive((Thickness, nameof(Thickness)),
                (Fy, nameof(Fy)), (Fu,nameof(Fu)));
        }
        #endregion
    }
}
