/*
 * Holds an immutable set of seismic load-combination inputs: SDS, design category, a type 5
 * irregularity flag, redundancy and overstrength factors per axis, and the vertical axis. New
 * instances come from CombinationCriteriaBuilder, either fresh through Default or seeded from an
 * existing instance through ToBuilder. Instances compare by value, with tolerant comparison of the
 * doubles.
 */
namespace IXRARIX.VAConnect
{
    using System.Linq;
    using IXRARIX.Core.Interfaces;
    using IXRARIX.Core.Utility;
    using IXRARIX.Data.Load;

    public class CombinationCriteria
    {
        public CombinationCriteria(double sds, SeismicDesignCategory sdc, bool type5, double rhox,
            double rhoy, double rhoz, double omegax, double omegay, double omegaz, Cartesian vertDirection)
        {
            SDS = sds;
            SeismicDesignCategory = sdc;
            Type5Irregularity = type5;
            RhoX = rhox;
            RhoY = rhoy;
            RhoZ = rhoz;
            OmegaX = omegax;
            OmegaY = omegay;
            OmegaZ = omegaz;
            VerticalDirection = vertDirection;
        }

        /// <summary>
        /// A shared instance holding whatever values a new builder starts with.
        /// </summary>
        public static CombinationCriteria Default { get; } = new CombinationCriteriaBuilder().ToImmutable();

        public CombinationCriteriaBuilder ToBuilder()
        {
            return new CombinationCriteriaBuilder(this);
        }

        public double SDS { get; }

        public SeismicDesignCategory SeismicDesignCategory { get; }

        public bool Type5Irregularity { get; }

        public double RhoX { get; }

        public double RhoY { get; }

        public double RhoZ { get; }

        public double OmegaX { get; }

        public double OmegaY { get; }

        public double OmegaZ { get; }

        public Cartesian VerticalDirection { get; }

        public string IsValid()
        {
            // Redundancy is checked before overstrength, so with RhoY = 0 and OmegaX = 0 only the
            // redundancy message is returned. A null result means valid.
            if (new[] { RhoX, RhoY, RhoZ }.Any(r => r <= 0))
            {
                return "Redundancy factors must be greater than zero.";
            }

            if (new[] { OmegaX, OmegaY, OmegaZ }.Any(o => o <= 0))
            {
                return "Overstrength factors must be greater than zero.";
            }

            return null;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as CombinationCriteria);
        }

        public override int GetHashCode()
        {
            // Hashing on the category alone stays consistent with Equals, because equal instances
            // always share a category even when their doubles differ within tolerance.
            return (int)SeismicDesignCategory;
        }

        public bool Equals(CombinationCriteria other)
        {
            // Doubles are compared through DoubleUtility.Equals rather than exactly, and a null
            // argument yields false.
            return other != null
                && DoubleUtility.Equals(SDS, other.SDS)
                && SeismicDesignCategory == other.SeismicDesignCategory
                && Type5Irregularity == other.Type5Irregularity
                && DoubleUtility.Equals(RhoX, other.RhoX)
                && DoubleUtility.Equals(RhoY, other.RhoY)
                && DoubleUtility.Equals(RhoZ, other.RhoZ)
                && DoubleUtility.Equals(OmegaX, other.OmegaX)
                && DoubleUtility.Equals(OmegaY, other.OmegaY)
                && DoubleUtility.Equals(OmegaZ, other.OmegaZ)
                && VerticalDirection == other.VerticalDirection;
        }

        public static bool operator ==(CombinationCriteria a, CombinationCriteria b)
        {
            // The reference check covers the case where both are null. Otherwise a single null
            // gives false before Equals is reached.
            if (ReferenceEquals(a, b))
            {
                return true;
            }

            if (a is null || b is null)
            {
                return false;
            }

            return a.Equals(b);
        }

        public static bool operator !=(CombinationCriteria a, CombinationCriteria b)
        {
            return !(a == b);
        }
    }
}
