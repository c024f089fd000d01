/*
 * Shared base for wood fastener withdrawal-type limit states, storing one demand, one set of
 * adjustment factors and one SpecCapacity per load key. Subclasses supply the nominal capacity and
 * an image, while this class turns the capacity into strength, unity and report detail lists. A
 * capacity that carries an error makes the limit state not apply, which zeroes the unity value and
 * switches to the does-not-apply report.
 */
namespace IXRARIX.VAConnect
{
  using IXRARIX.Core.Units;
  using IXRARIX.Core.Utility;
  using IXRARIX.Core.Utility.Reflection;
  using IXRARIX.Design.Results;
  using IXRARIX.VAConnect.Design.Wood;
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Linq;

  public abstract class FWBaseLS : WoodBaseLS
  {
    protected readonly BaseCFactors Factors;
    protected readonly SpecCapacity SpecCapacity;
    private readonly Double mDemand;

    /// <summary>
    /// SpecCapacity must be non-null, as it is dereferenced here; its details and reference are
    /// captured once, so later changes to it are not reflected in LSDetails or CodeText.
    /// </summary>
    protected FWBaseLS(String loadSet, String loadCombo, Int32 loadKey, Double demand, BaseCFactors cFactors, SpecCapacity sc) : base(loadSet, loadCombo, loadKey)
    {
      mDemand = demand;
      Factors = cFactors;
      SpecCapacity = sc;
      Applies = SpecCapacity.Error == null;
      this.txr = SpecCapacity.Details.Select(d => d.Display).ToArray();
      CodeText = SpecCapacity.Reference;
    }
    private readonly IReadOnlyList<String> txr;

    protected override String mLocalReportPath
    {
      // Chooses between the two embedded report definitions declared at the end of the class,
      // based on Applies.
      get => Applies ? txs : txt;
    }

    protected abstract String Image { get; }

    public override IReadOnlyList<String> LSDetails
    {
      get => this.txr;
    }

    public override IReadOnlyList<String> CFactorDetails
    {
      // Unlike LSDetails, this list is rebuilt from the factors on every read.
      get => Factors.BasicDetails.Select(d => d.Display).ToList();
    }

    public override IReadOnlyList<String> ForceDetails => new Detail[] { new TextDetail(LoadSet), new TextDetail($"Load Combination: {LoadCombination}"), new TextDetail($"Load Key: {LoadKey}") }.Select(i => i.Display).ToList();


    [Format(ETUnitFormat.NICE_UNIT)]
    [Units(ETUnit.UNITLESS_UNIT)]
    [DisplayName("C")]
    public Double CTotal => Factors.CTotal;

    [Format(ETUnitFormat.NICE_UNIT)]
    [Units(ETUnit.FORCE_UNIT)]
    public override Double Demand => mDemand;

    [Format(ETUnitFormat.NICE_UNIT)]
    [Units(ETUnit.FORCE_UNIT)]
    [DisplayName("Capacity")]
    public override Double Strength => Factors.CTotal * NominalCapacity;

    [Units(ETUnit.UNITLESS_UNIT)]
    [Format(ETUnitFormat.FIXED_UNIT, 3)]
    [DisplayName("Unity")]
    public override Double UnityValue => Applies ? base.UnityValue : 0;

    [DisplayName("Unity")]
    public override String UnityDisplay => Applies ? (String)base.UnityDisplay : Unit.show(ETUnit.UNITLESS_UNIT, UnityValue, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT);

    /// <summary>
    /// Image must be a full absolute URI string, or the Uri constructor throws.
    /// </summary>
    protected override Uri GetUri() => new Uri(this.Image);

    private const String txs = "IXRARIX.VAConnect.Design.Wood.LimitStates.Reports.WoodBaseLS.rdlc";
    private const String txt = "IXRARIX.VAConnect.Design.Wood.LimitStates.Reports.WoodBaseLS_DoesNotApply.rdlc";
  }
}
