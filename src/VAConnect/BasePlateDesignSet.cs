/*
 * Collects one base plate design result per load key and, once closed, caches the governing
 * results and a combined limit-state list. Callers add designs with Add and set BasePlateDetailing
 * exactly once, then call CloseDesignSet, and only then read the cached properties or
 * DesignResult. Closing scans the stored results three times, for the largest overall, bending and
 * bearing unity, and flattens every design's limit states plus the detailing entry. Clear returns
 * the set to its open, empty state so it can be filled again.
 */
using IXRARIX.Core.Utility;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.VAConnect
{
    public class BasePlateDesignSet : IBasePlateDesignSet, IEnumerable<BasePlateDesign>
    {
        /// <summary>
        /// Gates the two phases: while false, Add and the BasePlateDetailing setter are allowed;
        /// once CloseDesignSet sets it, the cached getters may be read. Only Clear resets it.
        /// </summary>
        private bool mIsClosed = false;

        /// <summary>
        /// Keyed by each design's LoadKey; Add asserts that a key is not added twice.
        /// </summary>
        private Dictionary<int, BasePlateDesign> mResults = new Dictionary<int, BasePlateDesign>();

        /// <summary>
        /// These three caches are filled by CloseDesignSet only when at least one design was added;
        /// otherwise they stay null.
        /// </summary>
        private BasePlateDesign mControllingResult = null;
        private BasePlateDesign mControllingBendingResult = null;
        private BasePlateDesign mControllingBearingResult = null;
        private List<BaseLS> mLimitStates = null;
        /// <summary>
        /// Set once through BasePlateDetailing before closing; SetLimitStates appends it after all
        /// per-load limit states.
        /// </summary>
        private BasePlateDetailingLS mDetailing = null;


        public BasePlateDesign ControllingResult
        {
            get
            {
                AssertIsClosed();
                return mControllingResult;
            }
        }

        public BasePlateDesign ControllingBendingResult
        {
            get
            {
                AssertIsClosed();
                return mControllingBendingResult;
            }
        }

        public BasePlateDesign ControllingBearingResult
        {
            get
            {
                AssertIsClosed();
                return mControllingBearingResult;
            }
        }

        public BasePlateDetailingLS BasePlateDetailing
        {
            get
            {
                AssertIsClosed();
                return mDetailing;
            }
            set
            {
                Debugging.AssertCondition(!mIsClosed, "the results have been closed, no more results can be added");
                Debugging.AssertObject(value, "don't set mDetailing to null");
                Debugging.AssertCondition(mDetailing == null, "only set this once");
                mDetailing = value;
            }
        }

        public IEnumerable<BaseLS> LimitStates
        {
            get
            {
                AssertIsClosed();
                // Before closing, a set with no results passes AssertIsClosed and gets a fresh
                // empty list here rather than null.
                if (mLimitStates == null)
                    return new List<BaseLS>();
                return mLimitStates;
            }
        }

        public IBasePlateDesign DesignResult(int loadKey)
        {
            AssertIsClosed();

            // A load key of -1 builds a composite that takes the analysis result from the overall
            // controlling design, bearing from the bearing-controlling design and bending from the
            // bending-controlling design; these may come from three different loads. Any other key
            // that is not stored returns null.
            if (loadKey == -1)
                return new BPDesignControllingByLimit(ControllingResult.AnalysisResult, ControllingBearingResult.ConcreteBearing, ControllingBendingResult.PlateBending);

            BasePlateDesign res;
            if (!mResults.TryGetValue(loadKey, out res))
                return null;
            return res;
        }

        public bool HasResults
        {
            // Does not assert closure, so it can be checked in either phase.
            get { return mResults.Count > 0; }
        }

        public void Add(BasePlateDesign design)
        {
            Debugging.AssertCondition(!mIsClosed, "the results have been closed, no more results can be added");
            Debugging.AssertObject(design, "don't add a null design to the set");
            Debugging.AssertCondition(!mResults.ContainsKey(design.LoadKey), "this design result already exists");

            mResults.Add(design.LoadKey, design);
        }

        public void Clear()
        {
            // Reopens the set, so Add and the one-time detailing setter work again after a
            // previous close.
            mIsClosed = false;

            mControllingResult = null;
            mControllingBendingResult = null;
            mControllingBearingResult = null;
            mLimitStates = null;
            mDetailing = null;

            mResults.Clear();
        }

        public void CloseDesignSet()
        {
            Debugging.AssertCondition(!mIsClosed, "results are already closed");
            // SetLimitStates appends mDetailing, so it must be present before closing.
            Debugging.AssertCondition(mDetailing != null, "detailing ls should be set before closing");
            // Set before the helpers run, because each helper asserts that the set is already
            // closed.
            mIsClosed = true;

            if (HasResults)
            {
                SetControllingResult();
                SetControllingBendingResult();
                SetControllingBearingResult();
                SetLimitStates();
            }
            else
            {
                // With no results, the controlling caches stay null but LimitStates still holds
                // the single detailing entry.
                SetLimitStates();
            }

        }

        private void SetLimitStates()
        {
            Debugging.AssertCondition(mIsClosed, "the results should be closed before setting the cache");
            var temp = mResults.Values;
            mLimitStates = new List<BaseLS>();
            // Flattens every design's limit states in dictionary enumeration order; the detailing
            // entry is added last.
            mLimitStates.AddRange(temp.SelectMany(s => s.LimitStates));
            mLimitStates.Add(mDetailing);
        }

        private void SetControllingBearingResult()
        {
            Debugging.AssertCondition(mIsClosed, "the results should be closed before setting the cache");

            BasePlateDesign largestBearingUnity = null;
            foreach (KeyValuePair<int, BasePlateDesign> res in mResults)
            {
                BasePlateDesign val = res.Value;
                // The first design seeds the search. Because the test is a strict greater-than,
                // ties keep the earlier design: bearing unities 0.8, 0.9, 0.9 select the second
                // design.
                if (largestBearingUnity == null) { largestBearingUnity = val; continue; }
                if (val.ConcreteBearing.UnityValue > largestBearingUnity.ConcreteBearing.UnityValue)
                    largestBearingUnity = val;
            }
            mControllingBearingResult = largestBearingUnity;
        }

        private void SetControllingBendingResult()
        {
            Debugging.AssertCondition(mIsClosed, "the results should be closed before setting the cache");

            BasePlateDesign largestPlateUnity = null;
            foreach (KeyValuePair<int, BasePlateDesign> res in mResults)
            {
                BasePlateDesign val = res.Value;
                if (largestPlateUnity == null) { largestPlateUnity = val; continue; }
                if (val.PlateBending.UnityValue > largestPlateUnity.PlateBending.UnityValue)
                    largestPlateUnity = val;
            }
            mControllingBendingResult = largestPlateUnity;
        }

        private void SetControllingResult()
        {
            Debugging.AssertCondition(mIsClosed, "the results should be closed before setting the cache");

            BasePlateDesign controllingResult = null;
            foreach (KeyValuePair<int, BasePlateDesign> res in mResults)
            {
                BasePlateDesign val = res.Value;
                if (controllingResult == null)
                {
                    controllingResult = val;
                    continue;
                }

                // Ranks designs by MaxUnity, so the overall controlling design can differ from the
                // bending and bearing picks.
                if (val.MaxUnity > controllingResult.MaxUnity)
                    controllingResult = val;
            }
            mControllingResult = controllingResult;
        }


        private void AssertIsClosed()
        {
            // With results present, closure is required. An empty set only checks that no
            // controlling result lingers, so an empty open set may read the cached properties and
            // gets null or an empty list.
            if (HasResults)
            {
                Debugging.AssertCondition(mIsClosed, "results should be closed before accessing the cached results");
            }
            else
            {
                Debugging.AssertCondition(mControllingResult == null, "base plate design set is in a bad state");
            }
        }

        /// <summary>
        /// Yields the stored designs in dictionary order, whether or not the set is closed.
        /// </summary>
        IEnumerator<BasePlateDesign> IEnumerable<BasePlateDesign>.GetEnumerator()
        {
            foreach (KeyValuePair<int, BasePlateDesign> res in mResults)
            {
                BasePlateDesign val = res.Value;
                yield return val;

            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            foreach (KeyValuePair<int, BasePlateDesign> res in mResults)
            {
                BasePlateDesign val = res.Value;
                yield return val;

            }
        }

    }
}
