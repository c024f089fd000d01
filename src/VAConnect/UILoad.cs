/*
 * Presents one connection load in the property grid, together with the service case that owns it.
 * Get always reads the unchanged Original. Set records an edit as a Template, a copy of Original
 * with one degree of freedom replaced. Original is never modified, so a caller tells whether
 * anything was edited by checking whether Template is non-null.
 */
using System.ComponentModel;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Utility;
using IXRARIX.Data;

namespace IXRARIX.VAConnect
{
    public class UILoad : UIObject
    {
        private readonly ConnectionServiceCase mServiceCase;
        private readonly ConnectionLoad mOriginalLoad;

        /// <summary>
        /// Null until a Set call gives a value that differs from Original.
        /// </summary>
        private ConnectionLoad mTemplate;

        [Browsable(false)]
        public ConnectionServiceCase Case => mServiceCase;

        [Browsable(false)]
        public ConnectionLoad Original => mOriginalLoad;

        [Browsable(false)]
        public ConnectionLoad Template
        {
            get => mTemplate;
            protected set => mTemplate = value;
        }

        public UILoad(ConnectionServiceCase sc, ConnectionLoad orig)
        {
            mServiceCase = sc;
            mOriginalLoad = orig;
            Template = null;
        }

        [DisplayName("Load Set")]
        [Description("The set this load belongs to")]
        public string LoadSet => Original.LoadSet;

        [DisplayName("Load Case")]
        [Description("The Load Case this load belongs to")]
        public string LoadCase => Case.Name;

        /// <summary>
        /// Reads from Original even after Set has built a Template, so derived getters show the
        /// starting value.
        /// </summary>
        protected double Get(GlobalDOF dof) => Original[dof];

        protected void Set(GlobalDOF dof, double value)
        {
            // If the value equals Original, Template is left as it was, not reset to null. Each
            // new Template is copied from Original, not from the current Template.
            if (!DoubleUtility.Equals(Original[dof], value))
                Template = new ConnectionLoad(Original) {[dof] = value};
        }

        /// <summary>
        /// Every property of this object falls under the Reaction category.
        /// </summary>
        public override string Category(string propertyName) => "Reaction";
    }
}
