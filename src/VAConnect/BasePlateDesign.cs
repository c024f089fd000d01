/*
 * Pairs one base plate analysis result with its concrete bearing and plate bending limit-state
 * checks. BasePlateDesign asserts in its constructor that all three inputs exist and refer to the
 * same load combination, load set and load key. It then fixes the ordered limit-state list and the
 * governing unity value, so its getters never recompute them. BPDesignControllingByLimit holds the
 * same three objects but runs only the existence assertions, with no load match check, limit-state
 * list or maximum unity.
 */
using System;
using System.Collections.Generic;
using IXRARIX.Core.Utility;
using IXRARIX.VAConnect.BasePlate;

namespace IXRARIX.VAConnect
{
    public class BasePlateDesign : IBasePlateDesign
    {
        readonly IBPAnalysisResult mResult;
        readonly ConcreteBearingLS mBearing;
        readonly PlateBendingLS mBending;
        readonly double mMaxUnity;
        readonly IEnumerable<BaseLS> mLimitStates;

        public BasePlateDesign(IBPAnalysisResult result, ConcreteBearingLS bearing, PlateBendingLS bending)
        {
            Debugging.AssertObject(result, "the result sent to BPDesignResult");
            Debugging.AssertObject(bearing, "the bearing limit state sent to BPDesignResult");
            Debugging.AssertObject(bending, "the bending limit state sent to BPDesignResult");
            // Fields are assigned before AssertLoadConsistency runs because that method reads them
            // through the properties, not through the constructor parameters.
            mResult = result;
            mBearing = bearing;
            mBending = bending;
            AssertLoadConsistency();
            // The list is ordered bearing first, then bending.
            mLimitStates = new List<BaseLS>{ConcreteBearing, PlateBending};
            // The governing ratio is the larger of the two unity values, taken once at
            // construction; for example, bearing 0.80 and bending 0.95 give 0.95.
            mMaxUnity = Math.Max(ConcreteBearing.UnityValue, PlateBending.UnityValue);
        }

        public IBPAnalysisResult AnalysisResult
        {
            get { return mResult; }
        }

        public ConcreteBearingLS ConcreteBearing
        {
            get { return mBearing; }
        }

        public PlateBendingLS PlateBending
        {
            get { return mBending; }
        }

        public double MaxUnity
        {
            get { return mMaxUnity; }
        }

        public IEnumerable<BaseLS> LimitStates
        {
            get { return mLimitStates; }
        }

        public int LoadKey
        {
            // Taken from the bending check only; the constructor asserts that it matches the
            // bearing key and the reaction key.
            get { return PlateBending.LoadKey; }
        }

        /// <summary>
        /// Asserts that the reaction, the bearing check and the bending check share one load
        /// combination, then one load set, then one key, comparing each group with ==.
        /// </summary>
        void AssertLoadConsistency()
        {
            var rc = AnalysisResult.Reaction.LoadCombination;
            var cb = ConcreteBearing.LoadCombination;
            var pb = PlateBending.LoadCombination;
            Debugging.AssertCondition(rc == cb && rc == pb, "load combinations should all be the same in BPDesignResult");

            var rs = AnalysisResult.Reaction.LoadSet;
            var cbs = ConcreteBearing.LoadSet;
            var pbs = PlateBending.LoadSet;
            Debugging.AssertCondition(rs == cbs && rs == pbs, "load sets should all be the same in BPDesignResult");
            var rk = AnalysisResult.Reaction.Key;
            var cbk = ConcreteBearing.LoadKey;
            var pbk = PlateBending.LoadKey;
            Debugging.AssertCondition(rk == cbk && rk == pbk, "load keys should all be the same in BPDesignResult");
        }
    }

    public class BPDesignControllingByLimit : IBasePlateDesign
    {
        readonly IBPAnalysisResult mResult;
        readonly ConcreteBearingLS mBearing;
        readonly PlateBendingLS mBending;

        public IBPAnalysisResult AnalysisResult
        {
            get { return mResult; }
        }

        public ConcreteBearingLS ConcreteBearing
        {
            get { return mBearing; }
        }

        public PlateBendingLS PlateBending
        {
            get { return mBending; }
        }

        /// <summary>
        /// Unlike BasePlateDesign, no load consistency assertion is made here, so the three objects
        /// may describe different loads.
        /// </summary>
        public BPDesignControllingByLimit(IBPAnalysisResult result, ConcreteBearingLS bearing, PlateBendingLS bending)
        {
            Debugging.AssertObject(result, "the result sent to BPDesignResult");
            Debugging.AssertObject(bearing, "the bearing limit state sent to BPDesignResult");
            Debugging.AssertObject(bending, "the bending limit state sent to BPDesignResult");
            mResult = result;
            mBearing = bearing;
            mBending = bending;
        }
    }
}
