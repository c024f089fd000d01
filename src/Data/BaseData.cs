using System.IO;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;

namespace IXRARIX.Data
{
    /// <summary>
    /// Base of the objects a project owns and numbers (service cases, loads, combinations).
    /// A copy starts unnumbered; the project numbers it when it takes it in. Two objects are the
    /// same only when they are the same instance.
    /// </summary>
    public abstract class BaseData : IBaseData, IID
    {
        private const int version_num = 20240821;

        private int mID;
        private string mName;
        private bool mIsSelected;

        protected BaseData(string name)
        {
            mName = name;
        }

        /// <summary>
        /// Copies the name and the selection, but not the ID, so the copy is a new object to the
        /// project.
        /// </summary>
        protected BaseData(BaseData other)
        {
            mName = other.mName;
            mIsSelected = other.mIsSelected;
        }

        public int ID => mID;

        public string Name
        {
            get => mName;
            set
            {
                CheckID();
                mName = value;
            }
        }

        public bool IsSelected => mIsSelected;

        /// <summary>
        /// Whether the object is shown in the graphic views now, and so can be picked there.
        /// </summary>
        public virtual bool IsGraphicsVisible => true;

        /// <summary>
        /// Only the owning project numbers its objects.
        /// </summary>
        public void PrivateProjectSetID(int id)
        {
            mID = id;
        }

        /// <summary>
        /// Guards the setters: an object the project has numbered changes only through
        /// PrivateProjectAssignment; edits go to an unnumbered copy.
        /// </summary>
        protected void CheckID()
        {
            Debugging.AssertCondition(mID < 1, $"{GetType().Name} {mName} is owned by the project; edit a copy and assign it");
        }

        /// <summary>
        /// Takes the name and the selection from the template and keeps this object's ID, so an
        /// owned object is edited in place.
        /// </summary>
        public virtual void PrivateProjectAssignment(IBaseData data)
        {
            mName = data.Name;
            if (data is BaseData other)
            {
                mIsSelected = other.mIsSelected;
            }
        }

        public abstract string IsValid();

        /// <summary>
        /// The version stamp is written at both ends so Read can detect a misaligned record.
        /// </summary>
        public virtual void Write(BinaryWriter stream)
        {
            stream.Write(version_num);
            stream.Write(mID);
            stream.Write(mName ?? string.Empty);
            stream.Write(mIsSelected);
            stream.Write(version_num);
        }

        /// <summary>
        /// Registering the object with the reference is left to the caller.
        /// </summary>
        public virtual void Read(BinaryReader stream, IReadReference project)
        {
            int version = ReadFile.CheckVersion(stream, nameof(BaseData), version_num);
            mID = stream.ReadInt32();
            mName = stream.ReadString();
            mIsSelected = stream.ReadBoolean();
            ReadFile.DoubleCheckVersion(stream, version);
        }
    }
}
