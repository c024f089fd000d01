/*
 * Clears the Selected flag on any number of builders in one call.
 */
using System.Linq;
using IXRARIX.Core.Utility;
using static IXRARIX.Core.Utility.FunctionalExtensions;

namespace IXRARIX.VAConnect
{
    public static class BuilderUtilities
    {
        /// <summary>
        /// Null entries are skipped. Execute drives the enumeration, so the setter runs on each
        /// remaining builder.
        /// </summary>
        public static void UnselectAll(params Builder[] items) =>
            items.Where(i => i != null).TeeSequence(i => i.Selected = false).Execute();
    }
}
