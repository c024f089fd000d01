using IXRARIX.Data;
using IXRARIX.Data.Management;
using IXRARIX.VisualAnalysis.Data.Results;
using System;

namespace IXRARIX.VisualAnalysis.Data
{
    /// <summary>
    /// This class is responsible for maintaining track of objects user selects.
    /// It implements the singleton pattern for which a global static property of the class is always accessible.
    /// </summary>
    public class VASelection : Selection<Change>
    {
        // The singleton instance of the class
        private static Lazy<VASelection> mInstance = new Lazy<VASelection>(() => new VASelection());

        #region Constructors

        /// <summary>
        /// Explicit private constructor
        /// It prevents a default public constructor from being created
        /// </summary>
        private VASelection()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Instance Property
        /// This provides global access to the singleton instance
        /// </summary>
        public static VASelection Instance
        {
            // The Lazy wrapper creates the instance once, on first access, and its default mode
            // lets only one thread run the factory.
            get { return mInstance.Value; }
        }

        #endregion

        #region Methods

        protected override Change BuildSelectionChange()
        {
            // Each call returns a new Change, so notices do not share modified items.
            return new Change(ChangeType.Selection);
        }

        protected override bool IsGraphicsVisible(BaseData item)
        {
            // Visibility is read from the item itself.
            return item.IsGraphicsVisible;
        }

        protected override void Modify(Change change, BaseData item)
        {
            change.Modify(item);
        }

        protected override string PrefixName(BaseData item)
        {
            // A result is named after the model object it belongs to; any other item, or a result
            // whose object name is null, uses the item's own name.
            return (item as Result)?.DataObject.Name ?? item.Name;
        }

        #endregion
    }
}
