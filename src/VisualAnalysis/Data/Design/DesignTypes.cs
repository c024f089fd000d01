namespace IXRARIX.VisualAnalysis.Data.Design
{
    // The analysis program's design model, as far as IReadOnlyDesignProject names it. This
    // program builds no such model; the types carry no members.

    /// <summary>
    /// A member of the model as it is designed.
    /// </summary>
    public abstract class DesignMember
    {
    }

    /// <summary>
    /// Design members designed together.
    /// </summary>
    public abstract class DesignGroup
    {
    }

    /// <summary>
    /// A plate of the model as it is designed.
    /// </summary>
    public abstract class DesignPlate
    {
    }

    /// <summary>
    /// Design plates designed together.
    /// </summary>
    public abstract class DesignMesh
    {
    }
}
