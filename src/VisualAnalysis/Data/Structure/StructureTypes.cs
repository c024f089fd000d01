namespace IXRARIX.VisualAnalysis.Data.Structure
{
    // The analysis program's structural model, as far as the interfaces of VisualAnalysis.Data
    // name it. This program builds no such model; the types carry no members.

    /// <summary>
    /// An object of the structural model: a node, member, plate or support.
    /// </summary>
    public abstract class StructureObject
    {
    }

    /// <summary>
    /// A member of the structural model.
    /// </summary>
    public abstract class Member : StructureObject
    {
    }

    /// <summary>
    /// The read-only view of the structural model.
    /// </summary>
    public interface IReadonlyModel
    {
    }

    /// <summary>
    /// The user's answers for generating copies of model objects and loads.
    /// </summary>
    public sealed class CopyInformation
    {
    }
}
