namespace IXRARIX.FEA.ShapeAnalysis
{
    /// <summary>
    /// The total loads on a shape that the shape analysis takes from an IEngineLoadSource.
    /// </summary>
    public abstract class EngineShapeLoad
    {
    }
}
