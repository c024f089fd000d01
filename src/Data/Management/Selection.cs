using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.Data.Management
{
    /// <summary>
    /// The objects the user has selected. Only objects shown in the graphics can be selected; each
    /// operation returns a change that lists the objects whose selection it changed.
    /// </summary>
    public abstract class Selection<TChange> where TChange : IChange
    {
        private readonly List<BaseData> mItems = new List<BaseData>();

        public IReadOnlyList<BaseData> Items => mItems;

        public bool Contains(BaseData item) => mItems.Contains(item);

        /// <summary>
        /// Adds the visible items that are not selected yet.
        /// </summary>
        public TChange Select(IEnumerable<BaseData> items)
        {
            var change = BuildSelectionChange();
            foreach (var item in items.Where(i => IsGraphicsVisible(i) && !mItems.Contains(i)).ToList())
            {
                mItems.Add(item);
                Modify(change, item);
            }
            return change;
        }

        /// <summary>
        /// Selects the visible items whose name starts with the prefix, ignoring case; a result
        /// goes by the name of the object it belongs to.
        /// </summary>
        public TChange SelectByName(IEnumerable<BaseData> candidates, string prefix) =>
            Select(candidates.Where(i => (PrefixName(i) ?? "").StartsWith(prefix, StringComparison.CurrentCultureIgnoreCase)));

        public TChange Unselect(IEnumerable<BaseData> items)
        {
            var change = BuildSelectionChange();
            foreach (var item in items.Where(mItems.Contains).ToList())
            {
                mItems.Remove(item);
                Modify(change, item);
            }
            return change;
        }

        public TChange Clear() => Unselect(mItems.ToList());

        protected abstract TChange BuildSelectionChange();

        protected abstract bool IsGraphicsVisible(BaseData item);

        /// <summary>
        /// Records in the change that the item's selection changed.
        /// </summary>
        protected abstract void Modify(TChange change, BaseData item);

        /// <summary>
        /// The name the item is selected by.
        /// </summary>
        protected abstract string PrefixName(BaseData item);
    }
}
