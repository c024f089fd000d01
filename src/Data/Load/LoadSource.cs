namespace IXRARIX.Data.Load
{
    /// <summary>
    /// The source of a service case's loads. The value is written to project files as a byte, so
    /// members keep their order; new sources go at the end. A new project makes one service case
    /// per source, from Dead_Loads up to LoadUtilities.LastLoadSource. The wind sources
    /// (Internal_Wind_Pressure_Flexible to Wind_Speed) and the seismic sources
    /// (Minimum_Ev_Seismic_Design_Load to Unspecified_Seismic) stay contiguous.
    /// </summary>
    public enum LoadSource : byte
    {
        Dead_Loads,
        Live_Loads,
        Roof_Live_Loads,
        Snow_Loads,
        Rain_Loads,
        Other_Loads,
        Internal_Wind_Pressure_Flexible,
        Wind_Loads,
        Wind_Speed,
        Minimum_Ev_Seismic_Design_Load,
        Seismic_Loads,
        Unspecified_Seismic,
    }
}
