/*
 * Base for selectable model objects. Subclasses supply IsValid, and the static helpers build "must
 * be positive" messages.
 */
namespace IXRARIX.VAConnect
{
    using System.Linq;
    using IXRARIX.Core.Utility;

    public abstract class ModelObject
    {
        public abstract string IsValid();
        public bool Selected { get; }

        protected ModelObject(bool selected)
        {
            Selected = selected;
        }

        /// <summary>
        /// Returns the first failing message in argument order, or null if all pass. For example,
        /// (5, "Width"), (0, "Depth") gives "Depth must be positive."
        /// </summary>
        protected static string CheckPositive(params (double value, string name)[] properties)
        {
            return properties.Select(p => CheckPositive(p.value, p.name)).FirstOrDefault(e => e != null);
        }

        protected static string CheckPositive(double x, string name)
        {
            return NotPositive(x) ? name + " must be positive." : null;
        }

        protected static bool NotPositive(double x)
        {
            // Values below DoubleUtility.Tolerance count as not positive, so tiny positive numbers
            // fail.
            return x < DoubleUtility.Tolerance;
        }
    }
}
