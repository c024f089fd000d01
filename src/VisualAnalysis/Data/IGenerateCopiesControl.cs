using System.Collections.Generic;

namespace IXRARIX.VisualAnalysis.Data
{
    /// <summary>
    /// User interaction needed when generating copies of model objects
    /// </summary>
    public interface IGenerateCopiesControl
    {
        /// <summary>
        /// Tells the user there was nothing to copy.
        /// </summary>
        void ReportNothingToCopy();

        /// <summary>
        /// Asks the user for copy options for the selected objects and loads.
        /// </summary>
        Structure.CopyInformation CollectCopyInformation(IEnumerable<Structure.StructureObject> model, IEnumerable<Loads.Load> loads, bool loadsToOtherObjects);

        Loads.LoadCase ActiveLoadCase { get; }

        /// <summary>
        /// Lets the user pick items from a full list into selectionList, and returns whether the
        /// choice was accepted.
        /// </summary>
        bool UserSelect(IReadOnlyList<object> fullList, List<string> selectionList, string listName);
    }
}
