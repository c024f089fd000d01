namespace IXRARIX.Data.Load
{
    /// <summary>
    /// The source of a service case's loads. Project files store a source as its byte value, and a
    /// new project makes one service case per source, from Dead_Loads up to
    /// LoadUtilities.LastLoadSource. The wind sources and the seismic sources each stand together,
    /// since service cases test membership by range.
    /// </summary>
    public enum LoadSource
    {
        Dead_Loads,
        Live_Loads,
        Internal_Wind_Pressure_Flexible,
        Wind_Speed,
        Minimum_Ev_Seismic_Design_Load,
        Unspecified_Seismic,
        Other_Loads
    }
}
