using System.Collections.Generic;
using IXRARIX.Data;
using IXRARIX.Data.Management;

namespace IXRARIX.VisualAnalysis.Data
{
    /// <summary>
    /// What an operation of the analysis program changed: its kind and the objects it modified.
    /// </summary>
    public class Change : IChange
    {
        private readonly List<BaseData> mModified = new List<BaseData>();

        public Change(ChangeType type)
        {
            Type = type;
        }

        public ChangeType Type { get; }

        public IReadOnlyList<BaseData> ModifiedItems => mModified;

        public void Modify(BaseData item)
        {
            if (!mModified.Contains(item))
                mModified.Add(item);
        }

        public string ErrorMsg { get; set; }

        public bool HasError => ErrorMsg != null;

        public string Warning => null;
    }
}
