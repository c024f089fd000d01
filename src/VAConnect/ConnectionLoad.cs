/*
 * Holds one connection load, meaning six force and moment components keyed by global DOF plus a
 * load-set name, and stores the components in an immutable dictionary that is replaced on every
 * change. The load can be scaled, superimposed with another load, copied and written to or read
 * from a binary stream inside a version tag. ProjectSettings is an immutable title and billing
 * pair. Its nested Builder is the editable form, with property-grid attributes and its own binary
 * IO. ToBuilder and ToImmutable convert between the two forms.
 */
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using System.Collections.Immutable;
using System.ComponentModel;
using System.IO;
using System.Linq;

namespace IXRARIX.VAConnect
{
    public class ConnectionLoad : BaseData
    {
        /// <summary>
        /// Each DOF from DegreesOfFreedom.DOFs maps to 0.0. Being immutable, this one instance is
        /// shared by every new or reset load, and changes go through SetItem or a builder, which
        /// return new dictionaries and leave Zero untouched.
        /// </summary>
        private static readonly ImmutableDictionary<GlobalDOF, double> Zero = DegreesOfFreedom.DOFs.ToImmutableDictionary(
            (dof) => dof,
            (dof) => 0.0
        );

        private string mLoadSet;
        /// <summary>
        /// Starts as Zero and is swapped for a new dictionary on each edit instead of being
        /// mutated, so other loads sharing the old one are unaffected.
        /// </summary>
        private ImmutableDictionary<GlobalDOF, double> mComponents;

        public ConnectionLoad() : base("load") => mComponents = Zero;

        /// <summary>
        /// Passes the source to base, then copies the load set and components; the source's
        /// dictionary is shared rather than duplicated.
        /// </summary>
        public ConnectionLoad(ConnectionLoad load) : base(load)
        {
            mComponents = Zero;
            Copy(load);
        }

        public ConnectionLoad Clone() => new ConnectionLoad(this);

        public string LoadSet
        {
            get => mLoadSet;
            set
            {
                // CheckID runs before the field changes, as it does in the indexer setter.
                CheckID();
                mLoadSet = value;
            }
        }

        public double this[GlobalDOF dof]
        {
            // A DOF with no entry in the dictionary throws KeyNotFoundException, as
            // ImmutableDictionary's indexer does.
            get => mComponents[dof];
            set
            {
                CheckID();
                // SetItem returns a new dictionary with this one value replaced, so a clone still
                // holding the old dictionary keeps its values.
                mComponents = mComponents.SetItem(dof, value);
            }
        }

        /// <summary>
        /// Fx, Fy and Fz map to DX, DY and DZ, and Mx, My and Mz map to RX, RY and RZ, all through
        /// the indexer so CheckID applies to each set.
        /// </summary>
        public double Fx
        {
            get => this[GlobalDOF.DX];
            set => this[GlobalDOF.DX] = value;
        }

        public double Fy
        {
            get => this[GlobalDOF.DY];
            set => this[GlobalDOF.DY] = value;
        }

        public double Fz
        {
            get => this[GlobalDOF.DZ];
            set => this[GlobalDOF.DZ] = value;
        }

        public double Mx
        {
            get => this[GlobalDOF.RX];
            set => this[GlobalDOF.RX] = value;
        }

        public double My
        {
            get => this[GlobalDOF.RY];
            set => this[GlobalDOF.RY] = value;
        }

        public double Mz
        {
            get => this[GlobalDOF.RZ];
            set => this[GlobalDOF.RZ] = value;
        }

        /// <summary>
        /// True when every component passes DoubleUtility.IsZero, so any tolerance is that
        /// function's.
        /// </summary>
        public bool IsZero => mComponents.Values.All(DoubleUtility.IsZero);

        /// <summary>
        /// Resets to the shared Zero dictionary without calling CheckID, unlike the setters.
        /// </summary>
        public void SetToZero() => mComponents = Zero;

        /// <summary>
        /// Multiplies each component, for example factor 2 on Fx = 3 and Mz = -1.5 gives Fx = 6 and
        /// Mz = -3.
        /// </summary>
        public void Scale(double factor) => SetAll((dof) => factor * mComponents[dof]);

        /// <summary>
        /// Adds the other load's components DOF by DOF; this load's load-set name is left as it
        /// was.
        /// </summary>
        public void Superimpose(ConnectionLoad load) => SetAll((dof) => mComponents[dof] + load.mComponents[dof]);

        /// <summary>
        /// get receives each existing key and reads the old values from mComponents, which stays
        /// unchanged until the builder's result is assigned once at the end.
        /// </summary>
        private void SetAll(System.Func<GlobalDOF, double> get)
        {
            var builder = mComponents.ToBuilder();
            foreach (var dof in mComponents.Keys)
            {
                builder[dof] = get(dof);
            }
            mComponents = builder.ToImmutable();
        }

        public override string IsValid() => null;

        public override void PrivateProjectAssignment(IBaseData idata)
        {
            // Expects a ConnectionLoad; the base assignment runs before this class copies the load
            // set and components.
            var data = idata as ConnectionLoad;
            base.PrivateProjectAssignment(data);
            Copy(data);
        }

        private void Copy(ConnectionLoad load)
        {
            mLoadSet = load.LoadSet;
            mComponents = load.mComponents; // structure is immutable
        }

        public override void Write(BinaryWriter stream)
        {
            // Version tag 20181220 opens the record and is written again at the end, matching the
            // CheckVersion and DoubleCheckVersion calls in Read.
            stream.Write(20181220);

            base.Write(stream);

            stream.Write(mLoadSet);

            // Values are written in the fixed DOF order, with no keys; Read takes them back in
            // the same order.
            foreach (var dof in DegreesOfFreedom.DOFs)
            {
                stream.Write(mComponents[dof]);
            }

            stream.Write(20181220);
        }

        public override void Read(BinaryReader stream, IReadReference project)
        {
            // Field order must mirror Write: base data, then the load-set string, then one double
            // per DOF in DegreesOfFreedom.DOFs order.
            int version = ReadFile.CheckVersion(stream, "ConnectionLoad", 20181220);
            base.Read(stream, project);
            mLoadSet = stream.ReadString();
            foreach (var dof in DegreesOfFreedom.DOFs)
            {
                mComponents = mComponents.SetItem(dof, stream.ReadDouble());
            }
            ReadFile.DoubleCheckVersion(stream, version);
        }
    }
    /// <summary>
    /// Immutable title and billing text; edits are made on a Builder and come back through
    /// ToImmutable.
    /// </summary>
    public class ProjectSettings
    {
        public class Builder : UIObject
        {
            #region Variables

            private string mProjectTitle;
            private string mBillingInformation;

            public const string PROJINFO = "Project Information";

            #endregion Variables

            #region Constructor

            /// <summary>
            /// The chained assignment sets both properties to null.
            /// </summary>
            public Builder() => ProjectTitle = BillingInformation = null;

            public Builder(
                string title,
                string billingInfo
            )
            {
                ProjectTitle = title;
                BillingInformation = billingInfo;
            }

            /// <summary>
            /// Creates a fresh snapshot of the current title and billing text, so later edits to
            /// the builder do not reach it.
            /// </summary>
            public virtual ProjectSettings ToImmutable() => new ProjectSettings(
                ProjectTitle,
                BillingInformation
            );

            #endregion Constructor

            #region Properties

            /// <summary>
            /// DisplayName, Category and Description are System.ComponentModel metadata that a
            /// property grid uses for labels, help text and grouping under PROJINFO.
            /// </summary>
            [DisplayName("Title"), Category(PROJINFO), Description("Project title information")]
            public string ProjectTitle
            {
                get => mProjectTitle;
                set => mProjectTitle = value;
            }

            [Category(PROJINFO), Description("Project billing information"), DisplayName("Billing Information")]
            public string BillingInformation
            {
                get => mBillingInformation;
                set => mBillingInformation = value;
            }

            /// <summary>
            /// The licensee properties read licensing data on each access, are marked ReadOnly and
            /// are neither stored nor written by Write.
            /// </summary>
            [ReadOnly(true), Category(PROJINFO), DisplayName("Licensed To")]
            public string EngineerName => Core.Licensing.LicenseeInformation.Engineer;

            [Category(PROJINFO), DisplayName("Company"), ReadOnly(true)]
            public string CompanyName => Core.Licensing.LicenseeInformation.Company;

            [ReadOnly(true), DisplayName("License Type"), Category(PROJINFO)]
            public string LicenseType => Core.Licensing.LicenseeInformation.LicenseText(
                Core.Licensing.LicenseeInformation.License
            );

            #endregion Properties

            /// <summary>
            /// The base class returns null; subclasses can override this to supply a list.
            /// </summary>
            public virtual System.Collections.Generic.List<string> CustomCategoryOrder() => null;

            #region IO

            public virtual void Write(BinaryWriter stream)
            {
                // Version 20200213 frames the two strings, which are written with WriteNull and
                // read back with ReadNullString in the same order.
                stream.Write(20200213);
                ReadFile.WriteNull(ProjectTitle, stream);
                ReadFile.WriteNull(BillingInformation, stream);
                stream.Write(20200213);
            }

            public virtual void Read(BinaryReader stream)
            {
                int version = ReadFile.CheckVersion(stream, nameof(ProjectSettings), 20200213);
                ProjectTitle = ReadFile.ReadNullString(stream);
                BillingInformation = ReadFile.ReadNullString(stream);
                ReadFile.DoubleCheckVersion(stream, version);
            }

            #endregion IO
        }

        #region Variables

        /// <summary>
        /// Backs Default: a single shared instance with both fields null.
        /// </summary>
        private static readonly ProjectSettings sData = new ProjectSettings(null, null);
        private readonly string mProjectTitle;
        private readonly string mBillingInformation;

        #endregion Variables

        #region Constructor

        public static ProjectSettings Default => sData;

        /// <summary>
        /// Protected, so instances come from Default, from a builder's ToImmutable or from
        /// subclasses.
        /// </summary>
        protected ProjectSettings(
            string title,
            string billingInfo
        )
        {
            mProjectTitle = title;
            mBillingInformation = billingInfo;
        }

        public virtual Builder ToBuilder() => new Builder(
            ProjectTitle,
            BillingInformation
        );

        public string ProjectTitle => mProjectTitle;

        public string BillingInformation => mBillingInformation;

        #endregion Constructor

        public virtual string IsValid() => null;

        #region Object Overrides

        public override bool Equals(object obj) => Equals(obj as ProjectSettings);

        /// <summary>
        /// Needs the same runtime type and equal strings; for a null other, other?.GetType() is
        /// null and the result is false. Two separate instances titled A with null billing are
        /// equal.
        /// </summary>
        public bool Equals(ProjectSettings other) => GetType() == other?.GetType() &&
                                                     this.ProjectTitle == other.ProjectTitle &&
                                                     this.BillingInformation == other.BillingInformation;

        /// <summary>
        /// A constant hash stays consistent with Equals, since equal objects always share it.
        /// </summary>
        public override int GetHashCode() => 0;

        public static bool operator ==(ProjectSettings a, ProjectSettings b)
        {
            // The reference check covers both-null and same-instance cases; the casts to object
            // keep these comparisons from calling this operator again.
            if ((object)a == (object)b) return true;
            if ((object)a == null || (object)b == null) return false;
            return a.Equals((object)b);
        }

        public static bool operator !=(ProjectSettings a, ProjectSettings b) => !(a == b);

        #endregion
    }
}
