/*
 * Collects one anchorage design per load key, then freezes the set and caches the governing
 * results and flattened lists. While the set is open, callers Add designs and may set the
 * detailing and the FEA message once each. They then call CloseDesignSet, which marks the set
 * closed and fills the caches. Whenever any design exists, the getters assert that the set is
 * closed before they read a cache. Clear drops everything and reopens the set, and DesignResult
 * answers for one load key or, for key -1, merges all keys into the worst limit state of each
 * type.
 */
namespace IXRARIX.VAConnect;

using System.Collections;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;

/// <summary>
/// Enumerating the set yields the stored designs from mResults, not the cached lists.
/// </summary>
public class AnchorageDesignSet : IAnchorageDesignSet, IEnumerable<AnchorageDesign>
{
  #region Instance

  #region Field(s)

  /// <summary>
  /// False while designs may still be added; true once CloseDesignSet has built the caches. Only
  /// Clear sets it back to false.
  /// </summary>
  bool mIsClosed;
  /// <summary>
  /// Designs keyed by their LoadKey; Add asserts against duplicate keys, so each key maps to one
  /// design.
  /// </summary>
  Dictionary<int, AnchorageDesign> mResults;

  /// <summary>
  /// The fields from here to mLimitStates are caches filled only by CloseDesignSet; they stay null
  /// before closing and, except mLimitStates, when the set is closed empty.
  /// </summary>
  AnchorageDesign mControllingResult;
  AnchorageShearDesign mControllingShearResult;
  AnchorageTensionDesign mControllingTensionResult;
  AnchorageInteractionLS mControllingInteractionResult;
  List<AnchorageShearDesign> mShearDesigns;
  List<AnchorageTensionDesign> mTensionDesigns;
  List<AnchorageInteractionLS> mInteractions;
  List<BaseLS> mLimitStates;

  /// <summary>
  /// Each may be set once, before closing; SetLimitStates appends them after the per-design limit
  /// states.
  /// </summary>
  AnchorageDetailingLS mAnchorageDetailing;
  FEAAnchorageDesignMessage mFEAAnchorageDesignMessage;

  #endregion Field(s)

  #region Constructor(s)

  public AnchorageDesignSet()
  {
    mIsClosed = false;
    mResults = new Dictionary<int, AnchorageDesign>();
    mControllingResult = null;
    mControllingShearResult = null;
    mControllingTensionResult = null;
    mControllingInteractionResult = null;
    mShearDesigns = null;
    mTensionDesigns = null;
    mInteractions = null;
    mLimitStates = null;
    mAnchorageDetailing = null;
    mFEAAnchorageDesignMessage = null;
  }

  #endregion Constructor(s)

  #region Interface Property(s)

  public AnchorageDesign ControllingResult
  {
    get
    {
      AssertIsClosed();
      return mControllingResult;
    }
  }

  public AnchorageShearDesign ControllingShearResult
  {
    get
    {
      AssertIsClosed();
      return mControllingShearResult;
    }
  }

  public AnchorageTensionDesign ControllingTensionResult
  {
    get
    {
      AssertIsClosed();
      return mControllingTensionResult;
    }
  }

  public AnchorageInteractionLS ControllingInteractionResult
  {
    get
    {
      AssertIsClosed();
      return mControllingInteractionResult;
    }
  }

  public IEnumerable<AnchorageShearDesign> ShearDesigns
  {
    get
    {
      AssertIsClosed();
      // Shear, tension and interaction lists are built only when designs exist, so an empty closed
      // set yields a fresh empty list rather than null.
      if (mShearDesigns == null)
        return new List<AnchorageShearDesign>();
      return mShearDesigns;
    }
  }

  public IEnumerable<AnchorageTensionDesign> TensionDesigns
  {
    get
    {
      AssertIsClosed();
      if (mTensionDesigns == null)
        return new List<AnchorageTensionDesign>();
      return mTensionDesigns;
    }
  }

  public IEnumerable<AnchorageInteractionLS> Interactions
  {
    get
    {
      AssertIsClosed();
      if (mInteractions == null)
        return new List<AnchorageInteractionLS>();
      return mInteractions;
    }
  }

  public IEnumerable<BaseLS> LimitStates
  {
    get
    {
      AssertIsClosed();
      // Null here only when an empty set is read without being closed, which AssertIsClosed
      // permits.
      if (mLimitStates == null)
        return new List<BaseLS>();
      return mLimitStates;
    }
  }

  #endregion Interface Property(s)

  #region Property(s)

  public AnchorageDetailingLS AnchorageDetailing
  {
    get
    {
      AssertIsClosed();
      return mAnchorageDetailing;
    }
    set
    {
      // Must be set before CloseDesignSet, because SetLimitStates reads this field only at close
      // time.
      Debugging.AssertCondition(!mIsClosed, "the results have been closed, no more results can be added");
      Debugging.AssertObject(value, "don't set mAnchorageDetailing to null");
      Debugging.AssertCondition(mAnchorageDetailing == null, "only set this once");
      mAnchorageDetailing = value;
    }
  }

  public FEAAnchorageDesignMessage FEAAnchorageDesignMessage
  {
    get
    {
      AssertIsClosed();
      return mFEAAnchorageDesignMessage;
    }
    set
    {
      Debugging.AssertCondition(!mIsClosed, "the results have been closed, no more results can be added");
      Debugging.AssertObject(value, "don't set mFEAAnchorageAnalysisMessage to null");
      Debugging.AssertCondition(mFEAAnchorageDesignMessage == null, "only set this once");
      mFEAAnchorageDesignMessage = value;
    }
  }

  #endregion Property(s)

  #region Method(s)

  #region Public

  /// <summary>
  /// Key -1 means all load keys. Limit states from every design are flattened, nulls and those
  /// whose Applies is false are dropped, the rest are grouped by runtime type, and the largest of
  /// each group by CompareControllingLS is kept. For example, BoltShearLS entries from keys 1 and 2
  /// collapse to one. Any other key returns that design's limit states unfiltered, or an empty
  /// sequence if the key is unknown.
  /// </summary>
  public IEnumerable<BaseLS> DesignResult(int loadKey)
  {
    AssertIsClosed();
    if (loadKey == -1)
      return mResults.Values.SelectMany(i => i.LimitStates).Where(ls => ls != null && ls.Applies).GroupBy(i => i.GetType()).Select(lsTypes => lsTypes.Max(CompareControllingLS.Instance));
    AnchorageDesign result;
    if (mResults.TryGetValue(loadKey, out result))
      return result.LimitStates;
    return Enumerable.Empty<BaseLS>();
  }

  public bool HasResults
  {
    get { return mResults.Count > 0; }
  }

  public void Add(AnchorageDesign design)
  {
    Debugging.AssertCondition(!mIsClosed, "the results have been closed, no more results can be added");
    Debugging.AssertObject(design, "don't add a null design to the set");
    Debugging.AssertCondition(!mResults.ContainsKey(design.LoadKey), "this design result already exists");
    mResults.Add(design.LoadKey, design);
  }

  /// <summary>
  /// Resets every cache and the closed flag, so the same instance can be refilled and closed again.
  /// </summary>
  public void Clear()
  {
    mIsClosed = false;
    mControllingResult = null;
    mControllingShearResult = null;
    mControllingTensionResult = null;
    mControllingInteractionResult = null;
    mShearDesigns = null;
    mTensionDesigns = null;
    mInteractions = null;
    mLimitStates = null;
    mAnchorageDetailing = null;
    mFEAAnchorageDesignMessage = null;
    mResults.Clear();
  }

  /// <summary>
  /// With no designs only SetLimitStates runs, so LimitStates still carries the detailing and FEA
  /// message while the controlling results stay null.
  /// </summary>
  public void CloseDesignSet()
  {
    Debugging.AssertCondition(!mIsClosed, "results are already closed");
    // The flag is set before the cache builders run because each of them asserts that the set is
    // already closed.
    mIsClosed = true;
    if (HasResults)
    {
      SetControllingResult();
      SetControllingShearResult();
      SetControllingTensionResult();
      SetControllingInteractionResult();
      SetShearDesigns();
      SetTensionDesigns();
      SetInteractions();
      SetLimitStates();
    }
    else
      SetLimitStates();
  }

  #endregion Public

  #region Private

  /// <summary>
  /// Keeps the design with the highest Unity; the strict comparison keeps the first-enumerated
  /// design on ties. For example, unities 0.8, 1.1, 1.1 select the first 1.1 design.
  /// </summary>
  void SetControllingResult()
  {
    Debugging.AssertCondition(mIsClosed, "the results should be closed before setting the cache");
    AnchorageDesign controlling = null;
    foreach (KeyValuePair<int, AnchorageDesign> pair in mResults)
    {
      AnchorageDesign design = pair.Value;
      if (controlling == null || design.Unity > controlling.Unity)
        controlling = design;
    }
    mControllingResult = controlling;
  }

  /// <summary>
  /// Scans every shear design of every load key, so the result is the single highest-unity shear
  /// case across all keys.
  /// </summary>
  void SetControllingShearResult()
  {
    Debugging.AssertCondition(mIsClosed, "the results should be closed before setting the cache");
    AnchorageShearDesign controlling = null;
    foreach (KeyValuePair<int, AnchorageDesign> pair in mResults)
    {
      var shearDesigns = pair.Value.Shear;
      foreach (AnchorageShearDesign shear in shearDesigns)
      {
        if (controlling == null || shear.Unity > controlling.Unity)
          controlling = shear;
      }
    }
    mControllingShearResult = controlling;
  }

  void SetControllingTensionResult()
  {
    Debugging.AssertCondition(mIsClosed, "the results should be closed before setting the cache");
    AnchorageTensionDesign controlling = null;
    foreach (KeyValuePair<int, AnchorageDesign> pair in mResults)
    {
      AnchorageTensionDesign tensionDesign = pair.Value.TensionDesign;
      // Designs without a tension design are skipped; the result stays null if none has one.
      if (tensionDesign != null)
      {
        if (controlling == null || tensionDesign.Unity > controlling.Unity)
          controlling = tensionDesign;
      }
    }
    mControllingTensionResult = controlling;
  }

  void SetControllingInteractionResult()
  {
    Debugging.AssertCondition(mIsClosed, "the results should be closed before setting the cache");
    AnchorageInteractionLS controlling = null;
    foreach (KeyValuePair<int, AnchorageDesign> pair in mResults)
    {
      AnchorageInteractionLS interaction = pair.Value.Interaction;
      if (interaction != null)
      {
        // Compares UnityValue, the limit-state member, whereas the design scans above use Unity.
        if (controlling == null || interaction.UnityValue > controlling.UnityValue)
          controlling = interaction;
      }
    }
    mControllingInteractionResult = controlling;
  }

  void SetShearDesigns()
  {
    Debugging.AssertCondition(mIsClosed, "the results should be closed before setting the cache");
    var dictionaryValues = mResults.Values;
    mShearDesigns = dictionaryValues.SelectMany(s => s.Shear).ToList();
  }

  void SetTensionDesigns()
  {
    Debugging.AssertCondition(mIsClosed, "the results should be closed before setting the cache");
    var dictionaryValues = mResults.Values;
    // Null tension designs are filtered out, matching SetControllingTensionResult.
    mTensionDesigns = dictionaryValues.Select(x => x.TensionDesign).Where(x => x != null).ToList();
  }

  void SetInteractions()
  {
    Debugging.AssertCondition(mIsClosed, "the results should be closed before setting the cache");
    var dictionaryValues = mResults.Values;
    // No null filter is applied here, so a design whose Interaction is null contributes a null
    // entry.
    mInteractions = dictionaryValues.Select(x => x.Interaction).ToList();
  }

  void SetLimitStates()
  {
    Debugging.AssertCondition(mIsClosed, "the results should be closed before setting the cache");
    var dictionaryValues = mResults.Values;
    // A new list is created on every close, so LimitStates is non-null after any close, including
    // an empty one.
    mLimitStates = new List<BaseLS>();
    mLimitStates.AddRange(dictionaryValues.SelectMany(s => s.LimitStates));

    if (mAnchorageDetailing != null)
      mLimitStates.Add(mAnchorageDetailing);
    if (mFEAAnchorageDesignMessage != null)
      mLimitStates.Add(mFEAAnchorageDesignMessage);
  }

  /// <summary>
  /// With no designs the getters may be read without closing; the check then only asserts that no
  /// controlling result remains, since one would mean the caches and mResults disagree.
  /// </summary>
  void AssertIsClosed()
  {
    if (HasResults)
      Debugging.AssertCondition(mIsClosed, "results should be closed before accessing the cached results");
    else
      Debugging.AssertCondition(mControllingResult == null, "anchorage design set is in a bad state");
  }

  #endregion Private

  #endregion Method(s)

  #region IEnumerable implementations

  /// <summary>
  /// Both enumerators yield the stored designs directly and do not check whether the set is closed.
  /// </summary>
  IEnumerator<AnchorageDesign> IEnumerable<AnchorageDesign>.GetEnumerator()
  {
    foreach (KeyValuePair<int, AnchorageDesign> pair in mResults)
      yield return pair.Value;
  }

  IEnumerator IEnumerable.GetEnumerator()
  {
    foreach (KeyValuePair<int, AnchorageDesign> pair in mResults)
      yield return pair.Value;
  }

  #endregion IEnumerable implementations

  #endregion Instance
}
