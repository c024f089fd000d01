/*
 * Head pull-through limit state for a wood fastener, taking its nominal value WH straight from the
 * supplied capacity. Both the adjusted value shown as WH' and the base strength equal CTotal times
 * WH.
 */
namespace IXRARIX.VAConnect
{
  using System;
  using System.ComponentModel;
   using IXRARIX.VAConnect.Design.Wood;
  using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Design.Results;
  using IXRARIX.Core.Utility;
  using IXRARIX.Core.Units;

  [DisplayName("Head Pull-Through")]
  [Summary(nameof(LoadKey), nameof(WH), nameof( CTotal ),nameof( Zprime ), nameof( Demand ), nameof( UnityDisplay ) )]
  public class FWPullThrough : FWBaseLS
  {
    protected override String Image
    {
      get => "pack://application:,,,/VAConnect;component/Design/Wood/LimitStates/Resources/PullThroughImage.png";
    }

    public FWPullThrough(String loadSet, String loadCombo, Int32 loadKey, Double demand, CFactorsPullThrough cFactors, SpecCapacity sc) : base( loadSet, loadCombo, loadKey, demand, cFactors, sc )
    {
      // Runs after the base constructor, so SpecCapacity is already stored.
      WH = SpecCapacity.Capacity;
    }

    [Units(ETUnit.FORCE_UNIT)]
    [Format(ETUnitFormat.NICE_UNIT)]
    public Double WH { get; protected set; }

    [Format(ETUnitFormat.NICE_UNIT)]
    [Units(ETUnit.FORCE_UNIT)]
    [DisplayName("WH'")]
    public override Double Zprime => Factors.CTotal * WH;

    [Units(ETUnit.FORCE_UNIT)]
    [Format(ETUnitFormat.NICE_UNIT)]
    public override Double NominalCapacity => WH;

  }
}
