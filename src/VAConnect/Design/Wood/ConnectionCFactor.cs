namespace IXRARIX.VAConnect.Design.Wood
{
    /// <summary>
    /// The adjustment factors of a wood connection
    /// </summary>
    public enum ConnectionCFactor
    {
        /// <summary>
        /// Adjustment factors applied to wood connection capacity.
        /// </summary>
        CM,
        Ct,
        Cg,
        Cdelta,
        Ceg,
        Cdi,
        Ctn,
        Cincising,
        CF,
        CM2
    }
}
