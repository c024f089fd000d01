using IXRARIX.Data.Load;

namespace IXRARIX.Design.Model
{
    /// <summary>
    /// One service case of a factored combination: its key, its load source and its factor.
    /// </summary>
    public class CombinationCase
    {
        private readonly int mKey;
        private readonly LoadSource mSource;
        private readonly double mFactor;

        public CombinationCase(int key, LoadSource source, double factor)
        {
            mKey = key;
            mSource = source;
            mFactor = factor;
        }

        public int Key => mKey;
        public LoadSource Source => mSource;
        public double Factor => mFactor;
    }
}
