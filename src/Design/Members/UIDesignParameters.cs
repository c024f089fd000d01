using System.Collections.Generic;
using System.Collections.Immutable;
using System.ComponentModel;
using System.Linq;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;

namespace IXRARIX.Design.Members
{
    /// <summary>
    /// Base of the property panels that edit a member's design parameters. Getters read
    /// mOriginal; a setter that changes a value copies it into mTemplate (UpdateTemplate) and edits
    /// the copy, which the caller takes back through Template.
    /// </summary>
    public abstract class UIDesignParameters<TBuilder> : UIObject where TBuilder : class, IMemberParametersBuilder
    {
        protected TBuilder mOriginal;
        protected TBuilder mTemplate;
        private readonly IReadOnlyList<double> mLLReductions;

        /// <summary>
        /// The live-load reductions are those of the member's load cases, kept for the panels.
        /// </summary>
        protected UIDesignParameters(TBuilder parameters, IEnumerable<double> LLReductions)
        {
            mOriginal = parameters;
            mTemplate = null;
            mLLReductions = (LLReductions ?? Enumerable.Empty<double>()).ToList();
        }

        /// <summary>
        /// The edited copy after a change; null when the last edit changed nothing.
        /// </summary>
        public TBuilder Template => mTemplate;

        public IReadOnlyList<double> LLReductions => mLLReductions;

        /// <summary>
        /// Starts mTemplate afresh as a copy of mOriginal.
        /// </summary>
        protected abstract void UpdateTemplate();

        /// <summary>
        /// The order of the categories in the panel; those not listed follow.
        /// </summary>
        public virtual ImmutableList<string> GetOrderedCategories() => ImmutableList<string>.Empty;

        public virtual bool CategoryStartsExpanded(string categoryName) => true;

        #region Deflections - Weak (dz)
        [DisplayName("Deflection Type"), Category("Deflections - Weak (dz)")]
        [Description("Whether the deflection is measured from the moved ends of the member (relative) or from its original place (absolute).")]
        public DeflectionType WeakDeflectionType
        {
            get => mOriginal.WeakDeflection.Type;
            set { mTemplate = null; if (WeakDeflectionType != value) { UpdateTemplate(); mTemplate.WeakDeflection = mOriginal.WeakDeflection.WithType(value); } }
        }

        [DisplayName("Live, L/"), Category("Deflections - Weak (dz)"), Units(ETUnit.UNITLESS_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
        [Description("The live-load deflection limit as a ratio of the span; 0 does not check it.")]
        public double LiveDeflectionLimitWeak
        {
            get => mOriginal.WeakDeflection.Live;
            set { mTemplate = null; if (!DoubleUtility.Equals(LiveDeflectionLimitWeak, value)) { UpdateTemplate(); mTemplate.WeakDeflection = mOriginal.WeakDeflection.WithLive(value); } }
        }

        [DisplayName("Wind or Snow, L/"), Category("Deflections - Weak (dz)"), Units(ETUnit.UNITLESS_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
        [Description("The wind or snow deflection limit as a ratio of the span; 0 does not check it.")]
        public double WindOrSnowDeflectionLimitWeak
        {
            get => mOriginal.WeakDeflection.WindOrSnow;
            set { mTemplate = null; if (!DoubleUtility.Equals(WindOrSnowDeflectionLimitWeak, value)) { UpdateTemplate(); mTemplate.WeakDeflection = mOriginal.WeakDeflection.WithWindOrSnow(value); } }
        }

        [DisplayName("Dead + Live, L/"), Category("Deflections - Weak (dz)"), Units(ETUnit.UNITLESS_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
        [Description("The dead plus live deflection limit as a ratio of the span; 0 does not check it.")]
        public double DeadPlusLiveDeflectionLimitWeak
        {
            get => mOriginal.WeakDeflection.DeadPlusLive;
            set { mTemplate = null; if (!DoubleUtility.Equals(DeadPlusLiveDeflectionLimitWeak, value)) { UpdateTemplate(); mTemplate.WeakDeflection = mOriginal.WeakDeflection.WithDeadPlusLive(value); } }
        }

        [DisplayName("Other, L/"), Category("Deflections - Weak (dz)"), Units(ETUnit.UNITLESS_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
        [Description("The deflection limit of the other loads as a ratio of the span; 0 does not check it.")]
        public double OtherDeflectionLimitWeak
        {
            get => mOriginal.WeakDeflection.Other;
            set { mTemplate = null; if (!DoubleUtility.Equals(OtherDeflectionLimitWeak, value)) { UpdateTemplate(); mTemplate.WeakDeflection = mOriginal.WeakDeflection.WithOther(value); } }
        }
        #endregion
    }
}
