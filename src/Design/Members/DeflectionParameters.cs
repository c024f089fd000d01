namespace IXRARIX.Design.Members
{
    /// <summary>
    /// Whether a deflection is measured from where the member's ends have moved to (relative) or
    /// from where the member was (absolute).
    /// </summary>
    public enum DeflectionType
    {
        Relative,
        Absolute
    }

    /// <summary>
    /// The deflection limits about one axis, each a ratio of the span: 360 limits the deflection
    /// to L/360. Zero leaves that load's deflection unchecked.
    /// </summary>
    public sealed class DeflectionLimits
    {
        public DeflectionLimits(DeflectionType type, double live, double windOrSnow, double deadPlusLive, double other)
        {
            Type = type;
            Live = live;
            WindOrSnow = windOrSnow;
            DeadPlusLive = deadPlusLive;
            Other = other;
        }

        public DeflectionType Type { get; }
        public double Live { get; }
        public double WindOrSnow { get; }
        public double DeadPlusLive { get; }
        public double Other { get; }

        public DeflectionLimits WithType(DeflectionType type) => new DeflectionLimits(type, Live, WindOrSnow, DeadPlusLive, Other);
        public DeflectionLimits WithLive(double limit) => new DeflectionLimits(Type, limit, WindOrSnow, DeadPlusLive, Other);
        public DeflectionLimits WithWindOrSnow(double limit) => new DeflectionLimits(Type, Live, limit, DeadPlusLive, Other);
        public DeflectionLimits WithDeadPlusLive(double limit) => new DeflectionLimits(Type, Live, WindOrSnow, limit, Other);
        public DeflectionLimits WithOther(double limit) => new DeflectionLimits(Type, Live, WindOrSnow, DeadPlusLive, limit);
    }

    /// <summary>
    /// The settings every member design shares, which the base panel edits.
    /// </summary>
    public interface IMemberParametersBuilder
    {
        /// <summary>
        /// The limits of the deflection about the weak axis (dz).
        /// </summary>
        DeflectionLimits WeakDeflection { get; set; }
    }
}
