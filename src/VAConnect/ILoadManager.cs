using IXRARIX.Core.Geometry;
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Schema;

namespace IXRARIX.VAConnect
{
    /// <summary>
    /// Interface that every connection type must implement, has access to some connection
    /// internal variables so they don't need to inherit from the Connection class.
    /// </summary>
    public interface ILoadManager
    {
        /// <summary>
        /// The service case combination type
        /// </summary>
        IXRARIX.Data.Load.CombinationType CombinationType { get; }

        /// <summary>
        /// The criteria used for this design/load project
        /// </summary>
        CombinationCriteria Criteria { get; }

        /// <summary>
        /// Gets the factored load combinations currently in the project.
        /// </summary>
        IEnumerable<ConnectionFactoredCombination> FactoredCombinations { get; }

        /// <summary>
        /// The factored load combinations, obtained by stepping
        /// through the load combinations generated and if they are not
        /// filtered then adding them.
        /// </summary>
        IEnumerable<ConnectionFactoredCombination> FactoredCombinationList { get; }

        /// <summary>
        /// This is equivalent to the Information Element Loads, it is the list of
        /// all the load sets within this connection design input.
        /// </summary>
        IEnumerable<string> LoadSets { get; }

        /// <summary>
        /// The list of combination service cases
        /// </summary>
        IReadOnlyList<ConnectionServiceCase> ServiceCases { get; }

        /// <summary>
        /// Checks if a code is checked/enabled
        /// </summary>
        /// <param name="codeName">The name of the code to look for</param>
        /// <returns></returns>
        bool IsCodeEnabled(string codeName);

        /// <summary>
        /// The list of all the code names
        /// </summary>
        IEnumerable<string> BuildingCodeNames { get; }

        /// <summary>
        /// Given a code, what combination type it is
        /// </summary>
        IXRARIX.Data.Load.CombinationType CodeCombinationType(string code);

        /// <summary>
        /// Empty custom code label
        /// </summary>
        string CustomCodeLabel { get; }

        /// <summary>
        /// Given a name, returns the service case with the matching name
        /// </summary>
        ConnectionServiceCase FindServiceCase(string name);

        /// <summary>
        /// Gets the connection loads, without filtering them
        /// </summary>
        IEnumerable<ConnectionLoad> ConnectionLoads { get; }

        /// <summary>
        /// Gets the connection loads that are filtered, there is a unique
        /// 1-to-1 mapping between the connection loads and the ID
        /// </summary>
        IEnumerable<ConnectionLoad> SelectedConnectionLoads { get; }

        /// <summary>
        /// Gets the design loads
        /// </summary>
        IReadOnlyList<UltimateLoad> DesignLoads { get; }
    }
}
