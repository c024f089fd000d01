using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using IXRARIX.Data;

namespace IXRARIX.Design.Members
{
    /// <summary>
    /// Base of the property panels that edit a member's design parameters. Getters read
    /// mOriginal; a setter that changes a value copies it into mTemplate (UpdateTemplate) and edits
    /// the copy, which the caller takes back through Template.
    /// </summary>
    public abstract class UIDesignParameters<TBuilder> : UIObject where TBuilder : class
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
    }
}
