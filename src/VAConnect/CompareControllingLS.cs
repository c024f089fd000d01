/*
 * Singleton comparer that orders limit-state results by BaseLS.CompareControlling. It places null
 * before any result, so an ascending sort ends with the highest unity.
 */
using System.Collections.Generic;

namespace IXRARIX.VAConnect
{
    public class CompareControllingLS : IComparer<BaseLS>
    {
        #region Singleton Implementation
        private static readonly CompareControllingLS mInstance = new CompareControllingLS();
        public static CompareControllingLS Instance { get { return mInstance; } }
        private CompareControllingLS() { }
        #endregion

        public int Compare(BaseLS x, BaseLS y)
        {
            if (x == y)
            {
                return 0;
            }
            if (x == null)
            {
                return -1;
            }
            if (y == null)
            {
                return 1;
            }
            // Both arguments are non-null here, and x's CompareControlling, which a subclass may
            // override, decides the order.
            return x.CompareControlling(y);
        }
    }
}
