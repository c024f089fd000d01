namespace IXRARIX.Design.Members.Wood
{
    /// <summary>
    /// The service conditions and factor settings that adjust reference wood design values. A null
    /// override means the factor is worked out.
    /// </summary>
    public interface IWoodParameters
    {
        WoodMoisture MoistureCondition { get; }
        WoodTemp Temperature { get; }
        double? CMOverride { get; }
        double? CtempOverride { get; }
        double? CincisingOverride { get; }
        double? CFOverride { get; }
        double? CvrOverride { get; }
    }
}
