/*
 * An informational limit state: its unity value is fixed at zero, it displays "Info", and it
 * supplies only a report layout path.
 */
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
namespace IXRARIX.VAConnect
{
    [System.ComponentModel.DisplayName("Anchorage Analysis")]
    public class FEAAnchorageDesignMessage : BaseLS
    {
        protected override string mLocalReportPath => "IXRARIX.VAConnect.Design.Concrete.ACIAnchorage.LimitStates.FEA.FEAAnchorageDesign.rdlc";

        public override double UnityValue => 0.0;

        public override string UnityDisplay => "Info";
    }
}
