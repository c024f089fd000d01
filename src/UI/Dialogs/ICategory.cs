using System.Collections;

namespace IXRARIX.UI.Dialogs
{
    /// <summary>
    /// A category shown in a tree of categories
    /// </summary>
    public interface ICategory
    {
        /// <summary>
        /// Text shown for the category in the tree.
        /// </summary>
        string Name { get; }

        string Image { get; }

        /// <summary>
        /// Child categories; untyped so any item type can be bound.
        /// </summary>
        IEnumerable SubCategories { get; }

        bool IsSelected { get; set; }

        bool IsExpanded { get; set; }

        bool HasItems { get; }
    }
}
