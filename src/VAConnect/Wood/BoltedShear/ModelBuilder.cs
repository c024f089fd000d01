/*
 * Builds the bolted shear Model in mutable form and saves or loads it in binary. A new builder
 * starts from fixed member sizes and takes the bolt settings from WBSPreferences. A builder made
 * from a Model copies each part through that part's own ToBuilder. Write and Read handle the same
 * three parts in the same order, with a version marker before and after.
 */
using System;
using System.IO;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using Debug = IXRARIX.Core.Utility.Debugging;

namespace IXRARIX.VAConnect.Wood.BoltedShear
{
    public class ModelBuilder
    {
        public MemberBuilder Main { get; set; }

        public MemberBuilder Side { get; set; }

        public WoodBoltGroupBuilder BoltGroup { get; set; }

        public ModelBuilder()
        {
            // The main angle is π/2 and the side angle is 0, so by default the two members are set
            // 90° apart.
            Main = new MemberBuilder
            {
                IsMainMember = true,
                Name = "Main Member",
                Width = 7.25,
                Thickness = 3.5,
                IEndDistance = 24.0,
                JEndDistance = 24.0,
                Theta = Math.PI / 2.0
            };
            Side = new MemberBuilder
            {
                IsMainMember = false,
                Name = "Side Member",
                Width = 9.25,
                Thickness = 1.5,
                IEndDistance = 3.0,
                JEndDistance = 24.0,
                Theta = 0.0
            };
            // Only the typical bolt is set here, and its values come from the current preferences
            // rather than from WoodBoltBuilder's own defaults.
            BoltGroup = new WoodBoltGroupBuilder
            {
                Typical = new WoodBoltBuilder
                {
                    Fyb = WBSPreferences.BoltFy.DoubleValue,
                    Size = WBSPreferences.BoltDia.Current,
                    UseRootDiameter = WBSPreferences.UseRootDia.BoolValue,
                    IsDoubleShear = WBSPreferences.DoubleShear.BoolValue
                }
            };
        }

        public ModelBuilder(Model m)
        {
            Main = m.MainMember.ToBuilder();
            Side = m.SideMember.ToBuilder();
            BoltGroup = m.BoltGroup.ToBuilder();
        }

        public Model ToImmutable()
        {
            // A null part is passed on as null, and Model's constructor then asserts on it.
            return new Model(Main?.ToImmutable(), Side?.ToImmutable(), BoltGroup?.ToImmutable());
        }

        public void UnselectAll()
        {
            BuilderUtilities.UnselectAll(new Builder[] { Main, Side, BoltGroup });
        }

        public void Write(BinaryWriter stream)
        {
            // The leading and trailing markers must match what Read checks with CheckVersion and
            // DoubleCheckVersion.
            stream.Write(20200220);
            ReadFile.WriteNull<MemberBuilder>(Main, stream);
            ReadFile.WriteNull<MemberBuilder>(Side, stream);
            ReadFile.WriteNull<WoodBoltGroupBuilder>(BoltGroup, stream);
            stream.Write(20200220);
        }

        public void Read(BinaryReader stream)
        {
            // Read must take the parts in the order Write stored them: main, side, then the bolt
            // group.
            int version = ReadFile.CheckVersion(stream, "ModelBuilder", 20200220);
            Main = ReadFile.ReadNull<MemberBuilder>(stream);
            Side = ReadFile.ReadNull<MemberBuilder>(stream);
            BoltGroup = ReadFile.ReadNull<WoodBoltGroupBuilder>(stream);
            ReadFile.DoubleCheckVersion(stream, version);
        }
    }
}
