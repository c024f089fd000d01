namespace IXRARIX.Data.Load
{
    /// <summary>
    /// The design method a factored combination serves. Strength is another name for Ultimate
    /// (LRFD), so imported strength combinations are designed with the ultimate ones.
    /// </summary>
    public enum CombinationType : byte
    {
        Ultimate = 0,
        Allowable = 1,
        Strength = Ultimate,
    }
}
