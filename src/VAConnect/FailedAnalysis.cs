/*
 * Marks an analysis as failed by setting the moment and bearing stress demands to double.MaxValue,
 * so MuPlate and Fpu read that value, and names its own embedded report.
 */
namespace IXRARIX.VAConnect
{
    public class FailedAnalysis : DGBaseAnalysis
    {
        protected override string mLocalReportPath { get { return "IXRARIX.VAConnect.Design.Steel.BasePlate.DesignGuideOne.FailedAnalysis.rdlc"; } }
        public FailedAnalysis(DesignGuideConnection connection, DesignGuideLoad load) : base(connection, load)
        {
            StartupActions.SetUnitSystem();

            mMuTension = double.MaxValue;
            mMum = double.MaxValue;
            mMun = double.MaxValue;
            mFpu = double.MaxValue;
        }
    }
}
