namespace IXRARIX.Core.Engineering.MemberMesh
{
    /// <summary>
    /// The division of the members into analysis segments.
    /// </summary>
    public sealed class MemberMeshResult
    {
    }
}
