using System.Collections.Immutable;

namespace IXRARIX.Design.Members.Model
{
    /// <summary>
    /// Where a member is braced: laterally at its top (+y) or bottom (-y) flange, or about its
    /// strong axis.
    /// </summary>
    public enum BraceLocation
    {
        TopLateral,
        BottomLateral,
        Strong
    }

    /// <summary>
    /// The bracing of a member: which of its braces also restrain it against twisting, which
    /// sets its torsional unbraced length.
    /// </summary>
    public sealed class Bracing
    {
        public static readonly Bracing None = new Bracing(ImmutableHashSet<BraceLocation>.Empty);

        private readonly ImmutableHashSet<BraceLocation> mTorsionalRestraints;

        private Bracing(ImmutableHashSet<BraceLocation> torsionalRestraints)
        {
            mTorsionalRestraints = torsionalRestraints;
        }

        public bool IsTorsionalRestraint(BraceLocation location) => mTorsionalRestraints.Contains(location);

        public Bracing WithTorsionalRestraint(BraceLocation location, bool restrains) =>
            new Bracing(restrains ? mTorsionalRestraints.Add(location) : mTorsionalRestraints.Remove(location));
    }
}
