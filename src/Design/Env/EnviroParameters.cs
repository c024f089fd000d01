using System.ComponentModel;
using IXRARIX.Data;
using IXRARIX.Design.Members.Concrete;

namespace IXRARIX.Design.Env
{
    /// <summary>
    /// The exposure of an environmental engineering concrete structure (ACI 350), which sets the
    /// permissible service stress of its bars.
    /// </summary>
    public enum EnvironmentalExposure
    {
        Normal,
        Severe
    }

    /// <summary>
    /// The ACI 350 settings of a slab or wall, compared by value.
    /// </summary>
    public sealed record EnviroParameters(EnvironmentalExposure Exposure);

    /// <summary>
    /// The panel of the ACI 350 settings. An edit is kept in Template until the slab panel takes it.
    /// </summary>
    public sealed class UIEnviroParameters : UIObject
    {
        private EnviroParameters mOriginal;
        private ConcreteCodes.Specification mCodeType;

        public UIEnviroParameters(EnviroParameters original, ConcreteCodes.Specification codeType)
        {
            ResetTemplate(original, codeType);
        }

        [Browsable(false)]
        public EnviroParameters Template { get; private set; }

        /// <summary>
        /// Starts again from newly committed settings and drops any pending edit.
        /// </summary>
        public void ResetTemplate(EnviroParameters original, ConcreteCodes.Specification codeType)
        {
            mOriginal = original;
            mCodeType = codeType;
            Template = null;
        }

        [DisplayName("Exposure"), Category("Environmental Structures")]
        [Description("Normal or severe environmental exposure (ACI 350), which sets the permissible service stress of the bars.")]
        public EnvironmentalExposure Exposure
        {
            get => mOriginal.Exposure;
            set { Template = mOriginal.Exposure != value ? mOriginal with { Exposure = value } : null; }
        }

        public override bool Visible(string propertyName, string categoryName) =>
            mCodeType.IsACI350Spec() && base.Visible(propertyName, categoryName);
    }
}
