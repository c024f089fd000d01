using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;

namespace IXRARIX.VAConnect
{
    /// <summary>
    /// Coordinate system here
    ///
    /// AISC Design Guide #1
    /// Table 3.1
    ///     Variable
    ///                 strong L +x PL, +x BFL
    ///                 weak W +z
    /// </summary>
    public class DesignGuideLoad
    {
        public readonly UltimateLoad UltimateLoad;
        public readonly double Pu_DGConvention;
        public readonly double EccentricityB;
        public readonly double EccentricityN;

        public DesignGuideLoad( UltimateLoad reaction, Cartesian columnStrongDirection )
        {
            this.UltimateLoad = reaction;

            // AISC design guide #1 interpretation:
            // Tension is defined as a positive axial force, so sign change is required
            this.Pu_DGConvention = -1.0 * reaction.Fzu;
            // With a zero axial force the eccentricity divisions below would be infinite, so a
            // small compression of 1e-3 is used instead; because of this the zero check in
            // IsSetupValid never trips.
            if ( DoubleUtility.IsZero( this.Pu_DGConvention ) )
            {
                // the numbers need to work out but one of these will be zero which will give strange numbers
                this.Pu_DGConvention = 1e-3;
            }

            // design guide #1 also uses the column coordinate system
            // i am using the last bendingDirection variable to determine appropriate directions
            // the eccentricity:
            double columnY_Convention = reaction.Myu;
            double columnX_Convention = reaction.Mxu;
            if ( columnStrongDirection == Cartesian.X )
            {
                // do the coordinate transformation from x column axis -> y design guide axis
                // and from y column axis -> -x design guide axis
                columnY_Convention = columnX_Convention;
                // Strong axis along x: the column x moment becomes the design-guide y moment and
                // the column y moment changes sign, which matches the quarter turn in
                // DesignGuideConnection.
                columnX_Convention = -reaction.Myu;
            }
            // The eccentricity is moment over axial force; for example Myu = 60 with Fzu = -30
            // gives Pu = 30 and EccentricityB = 2.
            this.EccentricityB = ( 1.0 ) * ( columnY_Convention / this.Pu_DGConvention );
            this.EccentricityN = ( -1.0 ) * ( columnX_Convention / this.Pu_DGConvention );
        }

        public double MuB
        {
            get
            {
                // This multiplies back the eccentricity, so MuB gives -columnX_Convention again,
                // with the sign flip undone. For a zero axial force it is scaled by the 1e-3
                // substitute.
                return ( -1.0 ) * this.Pu_DGConvention * this.EccentricityN;
            }
        }

        public double MuN
        {
            get
            {
                return ( 1.0 ) * this.Pu_DGConvention * this.EccentricityB;
            }
        }

        // weakmoment or strongmoment
        public bool IsWeakBending
        {
            get
            {
                // Any nonzero MuN counts as weak bending, so a load with moments on both axes is
                // reported as weak here; IsSetupValid rejects such loads before analysis.
                return !DoubleUtility.IsZero( this.MuN );
            }
        }

        // in the direction of the favorable benidng dimrction or in the direction negative to it, favorable being weak axis bending being discussed here
        // the favorable bending direction is positive relative to the x axis
        public bool IsNegativeMoment
        {
            get
            {
                bool isNegative = this.MuB < 0.0;
                // The sign is taken from whichever axis is bending, and from MuB when both moments
                // are zero.
                if ( this.IsWeakBending )
                {
                    isNegative = this.MuN < 0.0;
                }
                return isNegative;
            }
        }
    }
}
