/*
 * Picks and runs one AISC Design Guide 1 base plate analysis for a single connection and load.
 * DoTheCalcs first calls IsSetupValid. If the load is invalid, it returns a result that holds only
 * the error message. Otherwise DGClassification sorts the case, a switch builds the matching
 * analysis object, and the result bundles the load, the classification and that analysis.
 */
namespace IXRARIX.VAConnect
{
    using IXRARIX.Core.Utility;

    public class DGAnalysisEngine
    {
        private readonly DesignGuideConnection mConnection;
        private readonly DesignGuideLoad mLoadz;
        private readonly ConcreteBearingLS mBearingCheck;

        public DGAnalysisEngine( DesignGuideConnection connection, DesignGuideLoad load, ConcreteBearingLS bearingCheck )
        {
            this.mConnection = connection;
            this.mLoadz = load;
            this.mBearingCheck = bearingCheck;
        }

        /// <summary>
        /// Returns a result in both paths and never null.
        /// </summary>
        public DGAnalysisResult DoTheCalcs()
        {
            string unableToAnalyzeErrorMessage = this.IsSetupValid();
            DGAnalysisResult finalResult = null;

            if ( unableToAnalyzeErrorMessage == null )
            {
                DGBaseAnalysis analysis = null;
                // The classification is built only after validation passes. The weak-axis moment
                // cases pass true as the first constructor argument and the strong-axis cases pass
                // false.
                DGClassification classification = new DGClassification( this.mConnection, this.mLoadz, this.mBearingCheck );
                switch ( classification.AnalysisClassification )
                {
                    case Classifiction.ConcentricAxialCompression:

                        // Only the compression and large-moment analyses receive the bearing
                        // PhiFpn value from mBearingCheck. The small-moment and tension analyses
                        // do not.
                        analysis = new ConcentricAxialCompression( this.mConnection, this.mLoadz, this.mBearingCheck.PhiFpn );
                        break;

                    case Classifiction.CompressionSmallMomentWeak:

                        analysis = new BasePlateSmallMoment( true, this.mConnection, this.mLoadz );
                        break;

                    case Classifiction.CompressionLargeMomentWeak:

                        analysis = new BasePlateLargeMoment( true, this.mConnection, this.mLoadz, this.mBearingCheck.PhiFpn );
                        break;

                    case Classifiction.CompressionSmallMomentStrong:

                        analysis = new BasePlateSmallMoment( false, this.mConnection, this.mLoadz );
                        break;

                    case Classifiction.CompressionLargeMomentStrong:

                        analysis = new BasePlateLargeMoment( false, this.mConnection, this.mLoadz, this.mBearingCheck.PhiFpn );
                        break;

                    case Classifiction.ConcentricAxialTension:

                        analysis = new ConcentricAxialTension( this.mConnection, this.mLoadz );
                        break;

                    case Classifiction.Failed:

                        analysis = new FailedAnalysis( this.mConnection, this.mLoadz );
                        break;
                }
                // If the classification matched no case, analysis stays null and this assertion
                // fires.
                Debugging.AssertObject( analysis, "analysis failed in DoTheCalcs" );
                finalResult = new DGAnalysisResult( this.mLoadz, classification, analysis );
            }
            else
            {
                finalResult = new DGAnalysisResult( unableToAnalyzeErrorMessage );
            }

            return finalResult;
        }

        /// <summary>
        /// Returns null when the load can be analysed, otherwise the reason it cannot.
        /// </summary>
        private string IsSetupValid()
        {
            string reason = null;
            // due to lots of divisions i was very careful about "if 0 = e_n (or e_b) then..."
            // design guide 1 is a binary moment method.
            if ( DoubleUtility.IsZero( this.mLoadz.Pu_DGConvention ) )
            {
                reason = "AISC Design Guide #1 requires a non zero axial force.";
            }
            else if ( !DoubleUtility.IsZero( this.mLoadz.EccentricityB ) && !DoubleUtility.IsZero( this.mLoadz.EccentricityN ) )
            {
                reason = "AISC Design Guide #1 does not allow for bi-axial bending. ";
            }
            else if ( this.mLoadz.Pu_DGConvention < 0 )
            {
                if ( !DoubleUtility.IsZero( this.mLoadz.EccentricityB ) || !DoubleUtility.IsZero( this.mLoadz.EccentricityN ) )
                {
                    reason = "AISC Design Guide #1 does not allow for axial tension and bending. ";
                }
            }

            if ( reason != null )
            {
                // Appending the load combination tells the user which combination failed.
                reason += " (" + this.mLoadz.UltimateLoad.LoadCombination + ")";
            }

            return reason;
        }
    }
}
