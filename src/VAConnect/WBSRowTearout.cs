/*
 * Row tear-out limit state for a wood member. It only supplies its report image and passes every
 * constructor argument on to WoodLocalStressLS, which carries the check.
 */
using System.ComponentModel;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Design.Results;

namespace IXRARIX.VAConnect
{
    [Summary("LoadKey", "Zprime", "Demand", "UnityDisplay")]
    [DisplayName("Row Tear-Out")]
    public class WBSRowTearout : WoodLocalStressLS
    {
        protected override string Image => "pack://application:,,,/VAConnect;component/Design/Wood/LimitStates/Resources/RowTearout.png";

        public WBSRowTearout(string loadSet, string loadCombo, int loadKey, bool isMain, CheckUnity check, IVector3D resultantLoad)
            : base(loadSet, loadCombo, loadKey, isMain, check, resultantLoad)
        {
        }
    }
}
