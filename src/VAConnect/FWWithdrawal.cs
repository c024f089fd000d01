/*
 * Withdrawal limit state for a wood fastener: its nominal value W comes from the supplied capacity
 * and its adjusted value W' is CTotal times W. The fastener type is kept only to pick the report
 * image, so each WithdrawalType needs an image entry here.
 */
namespace IXRARIX.VAConnect
{
  using System;
  using System.ComponentModel;
  using Design.Wood;
  using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Design.Results;
  using IXRARIX.Core.Utility;
  using IXRARIX.Core.Units;

  [DisplayName("Withdrawal")]
  [Summary(nameof(LoadKey), nameof(W), nameof( CTotal ), nameof( Zprime ), nameof( Demand ), nameof( UnityDisplay ) )]
  public class FWWithdrawal : FWBaseLS
  {
    private WithdrawalType mFastener;

    protected override String Image
    {
      get 
      {
        // The two deformed nail types share one image, and an unmapped type throws when the image
        // is requested.
        return mFastener switch
        {
          WithdrawalType.LagScrew => "pack://application:,,,/VAConnect;component/Design/Wood/LimitStates/Resources/WithdrawalImageLS.png",
          WithdrawalType.WoodScrew => "pack://application:,,,/VAConnect;component/Design/Wood/LimitStates/Resources/WithdrawalImageWS.png",
          WithdrawalType.NailSmoothCarbon => "pack://application:,,,/VAConnect;component/Design/Wood/LimitStates/Resources/WithdrawalImageNSC.png",
          WithdrawalType.NailSmoothStainless => "pack://application:,,,/VAConnect;component/Design/Wood/LimitStates/Resources/WithdrawalImageNSS.png",
          WithdrawalType.NailRSRS or WithdrawalType.NailPF => "pack://application:,,,/VAConnect;component/Design/Wood/LimitStates/Resources/WithdrawalImageNRS.png",
          _ => throw new IXRARIXException("added a new WithdrawalType"),
        };
      }
    }

    public FWWithdrawal(String loadSet, String loadCombo, Int32 loadKey, Double demand, CFactorsWithdrawal cFactors, SpecCapacity sc, WithdrawalType fastener) : base(loadSet, loadCombo, loadKey, demand, cFactors, sc)
    {
      W = SpecCapacity.Capacity;
      // Assigned after the base constructor runs, which is safe because the image is read only
      // later through GetUri.
      mFastener = fastener;
    }

    [Units(ETUnit.FORCE_UNIT)]
    [Format(ETUnitFormat.NICE_UNIT)]
    public Double W { get; protected set; }

    [Format(ETUnitFormat.NICE_UNIT)]
    [Units(ETUnit.FORCE_UNIT)]
    [DisplayName("W'")]
    public override Double Zprime => Factors.CTotal * W;

    [Units(ETUnit.FORCE_UNIT)]
    [Format(ETUnitFormat.NICE_UNIT)]
    public override Double NominalCapacity => W;
  }
}
