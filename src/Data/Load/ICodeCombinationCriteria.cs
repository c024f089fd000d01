namespace IXRARIX.Data.Load
{
    using IXRARIX.Core.Interfaces;

    /// <summary>
    /// The seismic criteria that building code combinations are generated with.
    /// </summary>
    public interface ICodeCombinationCriteria
    {
        double RhoX { get; }

        double RhoY { get; }

        double RhoZ { get; }

        double OmegaX { get; }

        double OmegaY { get; }

        double OmegaZ { get; }

        /// <summary>
        /// Design spectral response acceleration at short periods; the vertical seismic effect is
        /// Ev = 0.2 SDS D.
        /// </summary>
        double SDS { get; }

        /// <summary>
        /// The gravity direction; the other two axes are the horizontal seismic directions.
        /// </summary>
        Cartesian VerticalDirection { get; }

        SeismicDesignCategory SeismicDesignCategory { get; }

        bool Type5Irregularity { get; }

        bool NeedNotionalLoadCases { get; }
    }
}
