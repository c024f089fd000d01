/*
 * Extends the base bolt with a material and a thread type, and adds a diameter cap to its
 * validation.
 */
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.VAConnect.ShearTab;

namespace IXRARIX.VAConnect
{
    public class DesignBolt : Bolt
    {
        readonly BoltMaterial mBoltType;
        readonly Threads mThreadType;

        /// <summary>
        /// This is the upper bound named in the IsValid message; the check itself compares against
        /// the same D2000 size through BoltUtilities.Diameter.
        /// </summary>
        public const BoltDiameter MaxDiameter = BoltDiameter.D2000;

        public DesignBolt(bool selected, string name, BoltDiameter size, BoltMaterial material, Threads type, IPoint3D location) : base(selected, name, size, location)
        {
            mBoltType = material;
            mThreadType = type;
        }

        public BoltBuilder ToBuilder()
        {
            return new BoltBuilder(this);
        }

        public BoltMaterial BoltType
        {
            get { return mBoltType; }
        }

        public Threads ThreadType
        {
            get { return mThreadType; }
        }

        public override string IsValid()
        {   
            // The limit message is returned before the base validation runs, so an oversized bolt
            // reports only this problem.
            if (Diameter > BoltUtilities.Diameter(BoltDiameter.D2000))
            {   
                return "Diameter cannot exceed " + BoltUtilities.Name(MaxDiameter);
            }
            return base.IsValid();
        }
    }
}
