namespace IXRARIX.Data.Load
{
    /// <summary>
    /// ASCE 7-16 seismic design category; written to files as an int.
    /// </summary>
    public enum SeismicDesignCategory
    {
        A,
        B,
        C,
        D,
        E,
        F,
    }
}
