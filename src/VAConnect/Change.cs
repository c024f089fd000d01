/*
 * Records one change of a given ChangeType together with an optional error message; the
 * single-argument constructor leaves the error null.
 */
namespace IXRARIX.VAConnect
{
    using IXRARIX.Data.Management;
    public class Change : IChange
    {
        private readonly ChangeType mType;
        private string mErrorMsg;

        public ChangeType Type { get { return this.mType; } }
        public string ErrorMsg
        {
            get { return this.mErrorMsg; }
            set { this.mErrorMsg = value; }
        }
        /// <summary>
        /// Any non-null message, set at construction or later through the setter, marks the change
        /// as failed.
        /// </summary>
        public bool HasError { get { return this.ErrorMsg != null; } }
        public string Warning { get { return null; } }


        public Change(ChangeType type) : this(type, null)
        {}
        public Change(ChangeType type, string errorMsg)
        {
            this.mType = type;
            this.ErrorMsg = errorMsg;
        }
    }
}
