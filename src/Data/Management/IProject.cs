using System.Collections.Generic;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.Data.Management
{
    /// <summary>
    /// A project as the controller runs it: its work can be stopped and restarted.
    /// </summary>
    public interface IProject
    {
        Cartesian VerticalDirection { get; }

        void StopAllWork();

        void RestartAllWork();

        /// <summary>
        /// Takes over from the project this one replaces (undo, redo) and runs all the work again.
        /// </summary>
        void JumpAll(IProject previous);
    }

    /// <summary>
    /// The selection edits of a project; each gives the change to broadcast.
    /// </summary>
    public interface IProject<TChange>
    {
        TChange UnselectAllData();

        TChange InvertSelection();

        TChange ChangeSelection(BaseData item, bool isCtrlKeyDown, bool isShiftKeyDown);

        TChange ChangeSelection(IEnumerable<BaseData> items, bool isCtrlKeyDown);
    }
}
