using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.Design.Results
{
    /// <summary>
    /// Orders checks from least to most critical: by ratio, then by demand on a tie. A null check
    /// ranks lowest.
    /// </summary>
    public sealed class CheckUnityComparer : IComparer<CheckUnity>
    {
        private static readonly CheckUnityComparer sInstance = new CheckUnityComparer();

        private CheckUnityComparer()
        {
        }

        public static CheckUnityComparer Instance => sInstance;

        public int Compare(CheckUnity x, CheckUnity y)
        {
            if (ReferenceEquals(x, y)) { return 0; }
            if (x == null) { return -1; }
            if (y == null) { return 1; }
            int byRatio = x.Ratio.CompareTo(y.Ratio);
            return byRatio != 0 ? byRatio : x.Demand.CompareTo(y.Demand);
        }

        /// <summary>
        /// The check with the highest ratio; the first one wins a tie.
        /// </summary>
        public static CheckUnity Worst(params CheckUnity[] checks) =>
                checks.Aggregate((worst, next) => sInstance.Compare(next, worst) > 0 ? next : worst);
    }

    public static class SpecCapacityComparer
    {
        /// <summary>
        /// The smallest capacity governs. Null entries are candidates that were not formed and are
        /// skipped; the first one wins a tie.
        /// </summary>
        public static SpecCapacity Controlling(params SpecCapacity[] capacities) => capacities.Controlling();

        public static SpecCapacity Controlling(this IEnumerable<SpecCapacity> capacities) =>
                capacities.Where(c => c != null)
                          .Aggregate((least, next) => next.Capacity < least.Capacity ? next : least);
    }
}
