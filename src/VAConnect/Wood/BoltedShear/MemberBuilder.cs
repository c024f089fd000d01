using IXRARIX.Core.Utility.Reflection;
using System;
using System.ComponentModel;
using System.Linq;
using IXRARIX.Core.Units;
using IXRARIX.Data.Materials;
using System.IO;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.VAConnect.Wood.BoltedShear
{
    /// <summary>
    /// A mutable member model that acts as a builder for <see cref="Member"/>.
    /// </summary>
    public class MemberBuilder : Builder
    {
        private bool mIsMainMember;
        private string mName;
        private double mWidth, mThickness;
        private double mIEndDistance, mJEndDistance;
        private double mTheta;
        private Material mMaterial;

        /// <summary>
        /// Initialize a new member builder with default values.
        /// </summary>
        public MemberBuilder() : base(false)
        {
            // Defaults give a usable side member: 5.5 by 1.5 with 8 on each side of the bolt
            // group, unrotated.
            Name = "Member";
            IsMainMember = false;
            Material = Lumber.Default;
            Width = 5.5;
            Thickness = 1.5;
            IEndDistance = 8.0;
            JEndDistance = 8.0;
            Theta = 0.0;
        }

        /// <summary>
        /// Initialize a new builder off an immutable <see cref="Member"/>
        /// </summary>
        /// <param name="m">The member to index values on.</param>
        public MemberBuilder(Member m) : base(m)
        {
            Name = m.Name;
            IsMainMember = m.IsMain;
            Material = m.Material;
            Width = m.Width;
            Thickness = m.Thickness;
            IEndDistance = m.IEndDistance;
            JEndDistance = m.JEndDistance;
            Theta = m.Theta;
        }

        /// <summary>
        /// Convert this builder to its immutable counterpart, <see cref="Member"/>.
        /// </summary>
        /// <returns>A new <see cref="Member"/> using the current values from the builder.</returns>
        public Member ToImmutable()
        {
            return new Member(Selected, Name, IsMainMember, Material, Width, Thickness, IEndDistance, JEndDistance, Theta);
        }

        /// <summary>
        /// Whether this is the main member, or a side (board) member.
        /// </summary>
        [Browsable(false)]
        public bool IsMainMember { get => mIsMainMember; set => mIsMainMember = value; }

        /// <summary>
        /// The member name.
        /// </summary>
        [Browsable(false)]
        public string Name { get => mName; set => mName = value; }

        /// <summary>
        /// The width of the member.
        /// </summary>
        [Description("The width of the member.")]
        [DisplayName("Width")]
        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double Width { get => mWidth; set => mWidth = value; }

        /// <summary>
        /// The thickness of the member.
        /// </summary>
        [DisplayName("Thickness")]
        [Description("The thickness of the member.")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double Thickness { get => mThickness; set => mThickness = value; }

        /// <summary>
        /// The distance from the centroid of the bolt group to the start of hte member.
        /// </summary>
        [DisplayName("End Distance - Start")]
        [Description("The distance from the centroid of the bolt group to the start of the member.")]
        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.SPECIFIED_RANGE, 1, 100)]
        public double IEndDistance { get => mIEndDistance; set => mIEndDistance = value; }

        /// <summary>
        /// The distance from the centroid of the bolt group to the end of hte member.
        /// </summary>
        [DisplayName("End Distance - End")]
        [Description("The distance from the centroid of the bolt group to the end of the member.")]
        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.SPECIFIED_RANGE, 1, 100)]
        public double JEndDistance { get => mJEndDistance; set => mJEndDistance = value; }

        /// <summary>
        /// The rotation angle of the member, measured from the horizontal. Counter-clockwise is positive.
        /// </summary>
        [Description("The rotation angle of the member, measured from the horizontal (counter-clockwise is positive)."), DisplayName("Theta")]
        [Units(ETUnit.ANGLE_UNIT)]
        public double Theta { get => mTheta; set => mTheta = value; }

        /// <summary>
        /// The member material.
        /// </summary>
        [Browsable(false)]
        public Material Material { get => mMaterial; set => mMaterial = value; }

        /// <summary>
        /// Opens a dialog to browse for shapes from the IXRARIX database.
        /// </summary>
        [Description("Opens the IXRARIX Shape Database"), DisplayName("Select a Shape"), Category("IXRARIX Database")]
        [DialogControl()]
        public string ShapeDatabaseDialog => "Show";

        /// <summary>
        /// Opens a dialog to browse for materials from the IXRARIX database.
        /// </summary>
        [DisplayName("Select a Material"), Description("Opens the IXRARIX Material Database"), Category("IXRARIX Database")]
        [DialogControl()]
        public string MaterialDatabaseDialog => "Show";

        /// <summary>
        /// The member's material.
        /// </summary>
        [DisplayName("Material"), Description("The member's material.")]
        public string MaterialName => $"{(Material.IsSteel() ? "Steel" : "Wood")}: {Material.ShortName}";

        /// <summary>
        /// The specific gravity of this member, or 0 for a steel member.
        /// </summary>
        [DisplayName("Specific Gravity"), Description("The specific gravity of the member.")]
        [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double SG => Material is IWood wood ? wood.SpecificGravity() : 0;

        /// <inheritdoc/>
        public override string Category(string propertyName) => IsMainMember ? "Main Member" : "Side Member";

        /// <inheritdoc/>
        public override bool Visible(string propertyName, string categoryName)
        {
            switch (propertyName)
            {
                case nameof(Theta):
                    // Only side members show Theta; the main member is kept on the reference axis.
                    return !IsMainMember;
                case nameof(ShapeDatabaseDialog):
                    // Shape database and specific gravity are shown only for non-steel materials,
                    // which matches SG returning 0 for steel.
                    return !Material.IsSteel();
                case nameof(SG):
                    return !Material.IsSteel();
                default:
                    return base.Visible(propertyName, categoryName);
            }
        }

        /// <inheritdoc/>
        public override void Write(BinaryWriter stream)
        {
            // The same number written first and last frames the record; Read checks it at both
            // ends to catch a misaligned stream.
            stream.Write(20200220);
            
            base.Write(stream);
            // Field order here must match Read exactly, since the stream has no field names.
            stream.Write(Name);
            stream.Write(IsMainMember);
            MaterialFactory.Write(stream, Material);
            stream.Write(Width);
            stream.Write(Thickness);
            stream.Write(IEndDistance);
            stream.Write(JEndDistance);
            stream.Write(Theta);

            stream.Write(20200220);
        }

        /// <inheritdoc/>
        public override void Read(BinaryReader stream)
        {
            // The leading number is checked before any field is read; base data comes next to
            // match Write.
            int version = stream.CheckVersion(nameof(MemberBuilder), 20200220);

            base.Read(stream);
            Name = stream.ReadString();
            IsMainMember = stream.ReadBoolean();
            Material = MaterialFactory.Read(stream);
            Width = stream.ReadDouble();
            Thickness = stream.ReadDouble();
            IEndDistance = stream.ReadDouble();
            JEndDistance = stream.ReadDouble();
            Theta = stream.ReadDouble();

            // Compares the trailing number with the leading one so a record that read too many or
            // too few bytes is caught here and not in the next record.
            stream.DoubleCheckVersion(version);
        }
    }
}
