/*
 * Base for editable UI objects that carry a Selected flag, taken either from a plain bool or from
 * the ModelObject being edited. Write and Read store that flag between two copies of a version
 * marker. Derived classes that override them must call the base first, and they must write and
 * read their own fields in the same order.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using IXRARIX.Core;
using IXRARIX.Core.Interfaces;
using IXRARIX.Data;
using static IXRARIX.Core.Interfaces.ReadFile;

namespace IXRARIX.VAConnect
{
    public abstract class Builder : UIObject, IReadWrite
    {
        private const int version_num = 20181214;

        private bool mSelected;
        [Browsable(false)]
        public bool Selected
        {
            get => mSelected;
            set => mSelected = value;
        }

        protected Builder(bool selected)
        {
            this.Selected = selected;
        }

        protected Builder(ModelObject obj)
        {
            this.Selected = obj.Selected;
        }

        public virtual void Write(BinaryWriter stream)
        {
            // The marker is written before and after the payload. On read, the second copy exposes
            // a stream that has lost alignment.
            stream.Write(version_num);
            stream.Write(Selected);
            stream.Write(version_num);
        }

        public virtual void Read(BinaryReader stream)
        {
            int version = CheckVersion(stream, nameof(Builder), version_num);
            Selected = stream.ReadBoolean();
            // Checks the trailing marker against the version read at the start.
            DoubleCheckVersion(stream, version);
        }

        /// <summary>
        /// Returns null here. Overrides may return an order for the given category names.
        /// </summary>
        public virtual List<string> CustomCategoryOrder(IEnumerable<string> categoryNames) => null;
    }
}
