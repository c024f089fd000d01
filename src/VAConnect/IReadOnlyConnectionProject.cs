/*
 * Gives read-only access to a connection project: its settings and load manager, the UI load rows
 * with their runtime type, a factory that builds one row from a connection load and service case,
 * limit states both flat and grouped, and task progress.
 */
using System;
using System.Collections.Generic;

namespace IXRARIX.VAConnect
{
    /// <summary>
    /// Read-only access to a connection project
    /// </summary>
    public interface IReadOnlyConnectionProject
    {
        ProjectSettings Settings { get; }

        ILoadManager LoadManager { get; }

        IEnumerable<UILoad> UILoads { get; }

        Type UILoadType { get; }

        UILoad UILoadFactory(ConnectionLoad l, ConnectionServiceCase s);

        IReadOnlyList<BaseLS> ApplicableFlatLimitStates();

        IReadOnlyList<IReadOnlyList<BaseLS>> LimitStateGroups();

        IXRARIX.Core.Utility.IEventTaskProgress Progress { get; }
    }
}
