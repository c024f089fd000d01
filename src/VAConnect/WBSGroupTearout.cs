/*
 * Declares the group tear-out limit state as a thin subclass of WoodLocalStressLS. The constructor
 * passes its load identifiers, main flag, check and resultant load to the base unchanged. The only
 * behaviour it adds is the packed image resource that the base can display.
 */
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Interfaces;
using IXRARIX.VAConnect.Wood.BoltedShear;
using IXRARIX.Design.Results;
using IXRARIX.VAConnect.Design.Wood;

namespace IXRARIX.VAConnect
{
    [Summary("LoadKey", "Zprime", "Demand", "UnityDisplay")]
    [System.ComponentModel.DisplayName("Group Tear-Out")]
    public class WBSGroupTearout : WoodLocalStressLS
    {
        public WBSGroupTearout(string loadSet, string loadCombo, int loadKey, bool isMain,
           IXRARIX.Design.Results.CheckUnity check, IVector3D resultantLoad) : base(loadSet, loadCombo, loadKey, isMain, check, resultantLoad)
        {
        }

        protected override string Image
        {
            get
            {
                return "pack://application:,,,/VAConnect;component/Design/Wood/LimitStates/Resources/GroupTearout.png";
            }
        }
    }
}
