namespace IXRARIX.FEA.Model
{
    /// <summary>
    /// The cross section of a member as the analysis sees it.
    /// </summary>
    public abstract class MemberShape
    {
    }
}
