/*
 * Provides read-only access to how a project's members, plates and connections are grouped for
 * design. Lookups map a single object to the group or mesh that holds it, the collections expose
 * the groups and their contents, and flags report ungrouped objects or existing checks. Next and
 * Validate name methods supply and test names for new member groups, plate meshes and connection
 * groups.
 */
using System.Collections.Generic;

namespace IXRARIX.VisualAnalysis.Data.Design
{
    /// <summary>
    /// Read-only access to the design groups of a project
    /// </summary>
    public interface IReadOnlyDesignProject
    {
        /// <summary>
        /// FindGroup is overloaded: this one takes a structural member, the next a design member,
        /// and a third a connection, returning a connection group.
        /// </summary>
        DesignGroup FindGroup(IXRARIX.VisualAnalysis.Data.Structure.Member member);

        DesignGroup FindGroup(DesignMember member);

        DesignMesh FindMesh(DesignPlate p);

        Connections.ConnectionGroup FindGroup(Connections.Connection c);

        bool HaveUngroupedMembers { get; }

        bool HaveUngroupedPlates { get; }

        bool HaveUngroupedConnections { get; }

        IReadOnlyList<DesignGroup> DesignGroups { get; }

        IReadOnlyList<DesignMesh> DesignMeshes { get; }

        IEnumerable<Connections.ConnectionGroup> ConnectionGroups { get; }

        IEnumerable<DesignMember> DesignMembers { get; }

        IEnumerable<DesignPlate> DesignPlates { get; }

        IEnumerable<Connections.Connection> Connections { get; }

        bool HaveMemberChecks { get; }

        bool HavePlateChecks { get; }

        IEnumerable<IXRARIX.Data.BaseData> AllSelectableObjects { get; }

        string NextMemberGroupName();

        bool ValidateMemberGroupName(string name);

        string NextPlateMeshName();

        bool ValidatePlateMeshName(string name);

        string NextConnectionGroupName();

        bool ValidateConnectionGroupName(string Name);
    }
}
