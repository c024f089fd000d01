using IXRARIX.Core.Utility;
using IXRARIX.Design.Results;

namespace IXRARIX.Design.Members.Results
{
    /// <summary>
    /// The kind of a member check.
    /// </summary>
    public enum CheckType
    {
        Axial,
        Flexure,
        Shear,
        Torsion,
        Interaction,
        Detailing
    }

    /// <summary>
    /// Where along a member, and under which load, a check is made.
    /// </summary>
    public sealed class CheckPoint
    {
        public CheckPoint(string loadName, double location)
        {
            LoadName = loadName;
            Location = location;
        }

        public string LoadName { get; }
        public double Location { get; }
    }

    /// <summary>
    /// The axial force and the moments about the two axes that an interaction check takes.
    /// </summary>
    public sealed class InteractionDemand
    {
        public InteractionDemand(double p, double mz, double my)
        {
            P = p;
            Mz = mz;
            My = my;
        }

        public double P { get; }
        public double Mz { get; }
        public double My { get; }
    }

    /// <summary>
    /// The result of one check of a member: what, where and its unity.
    /// </summary>
    public class CheckResult
    {
        public CheckResult(CheckType type, CheckPoint point, CheckUnity unity)
        {
            Debugging.AssertObject(point, "point sent to CheckResult");
            Debugging.AssertObject(unity, "unity sent to CheckResult");
            Type = type;
            Point = point;
            Unity = unity;
        }

        public CheckType Type { get; }
        public CheckPoint Point { get; }
        public CheckUnity Unity { get; }
    }
}
