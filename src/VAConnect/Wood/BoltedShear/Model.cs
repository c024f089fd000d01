/*
 * Holds an immutable bolted wood shear connection made of a main member, a side member and a bolt
 * group. Changes never mutate it: the With methods swap one part, and UnselectAll edits a
 * ModelBuilder copy and freezes it again. IsValid chains the parts' checks and returns the first
 * message found, or null when every check passes.
 */
using Debug = IXRARIX.Core.Utility.Debugging;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Utility;

namespace IXRARIX.VAConnect.Wood.BoltedShear
{
    public class Model : IModel
    {
        public Member MainMember { get; }

        public Member SideMember { get; }

        public WoodBoltGroup BoltGroup { get; }

        public Model(Member main, Member side, WoodBoltGroup boltGroup)
        {
            Debug.AssertObject(main, "main member sent to Model.");
            Debug.AssertObject(side, "side member sent to Model.");
            Debug.AssertObject(boltGroup, "bolt group sent to Model.");
            MainMember = main;
            SideMember = side;
            BoltGroup = boltGroup;
        }

        public Model WithMain(Member m)
        {
            return new Model(m, SideMember, BoltGroup);
        }

        public Model WithSide(Member s)
        {
            return new Model(MainMember, s, BoltGroup);
        }

        public Model With(WoodBoltGroup g)
        {
            return new Model(MainMember, SideMember, g);
        }

        public static Model Preferred()
        {
            return new ModelBuilder().ToImmutable();
        }

        public ModelBuilder ToBuilder()
        {
            return new ModelBuilder(this);
        }

        public bool HaveSelection
        {
            get { return MainMember.Selected || SideMember.Selected || BoltGroup.Selected; }
        }

        public IModel UnselectAll()
        {
            // Tee runs UnselectAll on the fresh builder and then hands the same builder on, so
            // ToImmutable sees the cleared selection.
            return FunctionalExtensions.Tee<ModelBuilder>(ToBuilder(), b => b.UnselectAll()).ToImmutable();
        }

        public string IsValid()
        {
            // Order decides which single message is reported: main, then side, then bolts, then
            // the orientation rule.
            return MainMember.IsValid() ?? SideMember.IsValid() ?? BoltGroup.IsValid() ?? SideMemberOrientationWarning();
        }

        public string SideMemberOrientationWarning()
        {
            // A single bolt, or a side member that is not skewed, passes.
            if (BoltGroup.BoltCount <= 1 || !SideMember.IsSkewed)
            {
                return null;
            }
            return "When multiple bolts are present, the Side Member orientation must be either parallel or perpendicular to the Main Member.";
        }

        public double BoltBearingLength(bool main)
        {
            if (main)
            {
                return MainMember.Thickness;
            }
            // Double shear doubles the side bearing length, so a 1.5 side thickness gives 3.0; the
            // main member always uses its own thickness.
            return BoltGroup.Typical.IsDoubleShear ? 2.0 * SideMember.Thickness : SideMember.Thickness;
        }
    }
}
