/*
 * Runs the fastener withdrawal detailing checks once, in the constructor, against a connection
 * model and records info and fail messages through the base detailing class. Three checks are
 * built into an array so all of them add their messages before the worst status is kept. The first
 * two only add notes and return OK, so the overall status comes from the length check alone.
 */
namespace IXRARIX.VAConnect
{
  using IXRARIX.Core.Utility;
  using IXRARIX.VAConnect.Design.Wood;
  using IXRARIX.VAConnect.Wood.FastenerWithdrawal;
  using System;
  
  public class FWDetailing : WoodBaseDetailing
  {
    private Model mModel;

    public FWDetailing(Model m)
    {
      Debugging.AssertObject(m, "connection model sent to FWDetailing");
      this.mModel = m;
      CheckDetailing();
    }

    private void CheckDetailing()
    {
      // Status is compared by its integer value, so the highest-numbered status among the three
      // becomes DetailingStatus.
      DetailingStatus = new Status[] { Assumptions(), Limitations(), FastenerLength() }.MaxBy(s => (Int32)s);
      CodeText = "Wood Fastener Withdrawal Detailing Limits";
    }

    private Status Assumptions()
    {
      
      // Add fastener type info
      switch( mModel.Fastener.Type )
      {
        case WithdrawalType.LagScrew:
          AddInfo("Installation requirements for lag screws per NDS 12.1.4 are assumed to be met.");
          break;
        case WithdrawalType.WoodScrew:
          AddInfo("Installation requirements for wood screws per NDS 12.1.5 are assumed to be met.");
          break;
        case WithdrawalType.NailSmoothCarbon:
        case WithdrawalType.NailSmoothStainless:
        case WithdrawalType.NailRSRS:
        case WithdrawalType.NailPF:
          AddInfo("Installation requirements for nails per NDS 12.1.6 are assumed to be met.");
          break;
        default:
          // Reached for any fastener type without a case here, so each new WithdrawalType needs
          // its note added.
          throw new IXRARIXException("added a new WithdrawalType");
      }

      // Exactly one grain-orientation note is added, chosen by FastenerInSideGrain.
      AddInfo(mModel.MainMember.FastenerInSideGrain ? "When the fastener is inserted in the side grain of the member, the axis is assumed to be perpendicular to the wood fibers." 
        : "When the fastener is inserted in the end grain of the member, the axis is assumed to be parallel to the wood fibers.");

      return Status.OK;
    }

    private Status Limitations()
    {
      // Not in NDS, but the NDS 12.3.4 has Tension on the net section limit, which only lags and
      //   wood screws are capable of. Lag screws also have a factor that does not allow them to
      //   exceed the lesser of the pull-through and withdrawal loads, presumably for this limit.
      if (mModel.Fastener.Type == WithdrawalType.LagScrew || mModel.Fastener.Type == WithdrawalType.WoodScrew)
        AddInfo($"The tensile strength of the {WoodEnums.Name( mModel.Fastener.Type )} at the net section shall not be exceeded when loaded in withdrawal. This requires additional consideration by the designer.");

      return Status.OK;
    }

    private Status FastenerLength()
    {
      // Only deformed fastener types read ThreadLength, which must then have a value; for example
      // Length 6 and ThreadLength 4 give 2, while others use 0.
      Double unthreaded = WoodEnums.HasDeformations( mModel.Fastener.Type ) ? mModel.Fastener.Length - mModel.Fastener.ThreadLength.Value : 0;

      // With the 2 above and member thicknesses 1.5 and 0.75 (sum 2.25), this passes; at a sum of
      // 2 or less it fails.
      if (unthreaded >= mModel.MainMember.Thickness + mModel.SideMember.Thickness)
      {
        AddFail("The fastener extends too far out the back of the main member.");
        return Status.Fail;
      }

      // Runs only if the first check passed, since a failure returns early and reports just one
      // message.
      if (mModel.Fastener.Length <= mModel.SideMember.Thickness)
      {
        AddFail("The fastener length must be greater than the Side Member thickness.");
        return Status.Fail;

      }

      return Status.OK;
    }
  }
}
