using IXRARIX.VAConnect.Design.Wood;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data.Materials;

using System.Collections.Generic;
using System.ComponentModel;
using System.IO;

namespace IXRARIX.VAConnect.Wood.FastenerWithdrawal
{
    /// <summary>
    /// This file contains public and private classes used throughout the Fastener Withdrawal IDE.
    /// </summary>
    // ==============
    // Builder Classes

    /// <summary>
    /// The builder class for <see cref="WithdrawalFastener"/> inputs.
    /// </summary>
    public class WithdrawalFastenerBuilder : Builder
    {
        private const int VERSION_2020_06_30 = 20200630;

        /// <summary>
        /// Creates a new <see cref="WithdrawalFastenerBuilder"/> class.
        /// </summary>
        public WithdrawalFastenerBuilder()
            : base(false)
        {
            Name = "Fastener";
            mType = WithdrawalType.NailSmoothCarbon;
            Diameter = 0.131;
            HeadDiameter = 0.281;
            Length = 2.5;
            // These three optional values start as null because the default smooth carbon nail
            // type is assigned directly to the field, which skips the defaults the Type setter
            // would apply.
            mThreadLength = null;
            mTipLength = null;
            mUncoated = null;
        }

        /// <summary>
        /// Creates a new <see cref="WithdrawalFastenerBuilder"/> class, from an existing <see cref="WithdrawalFastener"/>.
        /// </summary>
        /// <param name="f">The fastener to copy.</param>
        public WithdrawalFastenerBuilder(WithdrawalFastener f)
            : base(f)
        {
            Name = f.Name;
            // The field is copied instead of going through Type so the setter does not overwrite
            // the copied thread, tip and coating values.
            mType = f.Type;
            Diameter = f.Diameter;
            HeadDiameter = f.HeadDiameter;
            Length = f.Length;
            mThreadLength = f.ThreadLength;
            mTipLength = f.TipLength;
            mUncoated = f.Uncoated;
        }



        /// <summary>
        /// Converts the <see cref="WithdrawalFastenerBuilder"/> to an immutable <see cref="WithdrawalFastener"/> state.
        /// </summary>
        public WithdrawalFastener ToImmutable()
        {
            // The nullable fields are passed instead of the properties so that null is kept and
            // not turned into the fallback values.
            return new WithdrawalFastener(Selected, Name, mType, Diameter, HeadDiameter, Length, mThreadLength, mTipLength, mUncoated);
        }
        /// <summary>
        /// The name of the fastener.
        /// </summary>
        [Browsable(false)]
        public string Name { get; set; }

        /// <inheritdoc cref="WithdrawalFastener.Type"/>
        [DisplayName("Type")]
        [Description("The type of fastener used.")]
        public WithdrawalType Type
        {
            get { return mType; }
            set
            {
                // The reset runs only on an actual change, so assigning the same type keeps any
                // thread, tip or coating values the user entered.
                if (Type != value)
                {
                    mType = value;
                    // Changing the type resets the deformed portion to half the current length and
                    // the tip to a tenth, so a 2.5 length gives 1.25 and 0.25; types without
                    // deformations store null instead.
                    mThreadLength = WoodEnums.HasDeformations(value) ? (0.5 * Length) : (double?)null;
                    mTipLength = WoodEnums.HasDeformations(value) ? (0.1 * Length) : (double?)null;
                    // Only deformed nails carry a coating flag, starting as false; every other
                    // type stores null so it is written to file as absent.
                    mUncoated = WoodEnums.IsDeformedNail(value) ? false : (bool?)null;
                }
            }
        }
        WithdrawalType mType;

        /// <inheritdoc cref="WithdrawalFastener.Diameter"/>
        [Description("The diameter of the fastener."), Units(Core.Units.ETUnit.LENGTH_SMALL_UNIT, Core.Units.ETUnitRange.POSITIVE_VALUE),
            DisplayName("Diameter"), Format(Core.Units.ETUnitFormat.NICE_UNIT)]
        public double Diameter { get; set; }

        /// <inheritdoc cref="WithdrawalFastener.HeadDiameter"/>
        [Description("The diameter of the fastener head."), DisplayName("Head Diameter")]
        [Units(Core.Units.ETUnit.LENGTH_SMALL_UNIT, Core.Units.ETUnitRange.POSITIVE_VALUE), Format(Core.Units.ETUnitFormat.NICE_UNIT)]
        public double HeadDiameter { get; set; }

        /// <inheritdoc cref="WithdrawalFastener.Length"/>
        [Description("The overall length of the fastener."), DisplayName("Length")]
        [Units(Core.Units.ETUnit.LENGTH_SMALL_UNIT, Core.Units.ETUnitRange.POSITIVE_VALUE), Format(Core.Units.ETUnitFormat.NICE_UNIT)]
        public double Length { get; set; }

        /// <inheritdoc cref="WithdrawalFastener.ThreadLength"/>
        [Format(Core.Units.ETUnitFormat.NICE_UNIT)]
        [Units(Core.Units.ETUnit.LENGTH_SMALL_UNIT, Core.Units.ETUnitRange.POSITIVE_VALUE)]
        public double ThreadLength
        {
            // A null thread length reads as the full fastener length, so types without
            // deformations behave as if deformed end to end.
            get { return mThreadLength ?? Length; }
            set
            {
                // Any assignment turns the stored null into a real value, so later type-dependent
                // fallbacks no longer apply.
                if (!Core.Utility.DoubleUtility.Equals(mThreadLength, value))
                {
                    mThreadLength = value;
                }
            }
        }
        double? mThreadLength;

        /// <inheritdoc cref="WithdrawalFastener.TipLength"/>
        [DisplayName("Tip Length"), Description("The length of the tapered fastener tip."), Format(Core.Units.ETUnitFormat.NICE_UNIT)]
        [Units(Core.Units.ETUnit.LENGTH_SMALL_UNIT, Core.Units.ETUnitRange.NOT_NEGATIVE_VALUE)]
        public double TipLength
        {
            // A null tip length reads as zero, the lower end of the NOT_NEGATIVE_VALUE range
            // declared for this property.
            get { return mTipLength ?? 0.0; }
            set
            {
                if (!Core.Utility.DoubleUtility.Equals(mTipLength, value))
                {
                    mTipLength = value;
                }
            }
        }
        double? mTipLength;

        /// <inheritdoc cref="WithdrawalFastener.Uncoated"/>
        [DisplayName("Uncoated?"), Description("Is the fastener uncoated carbon steel?")]
        [BooleanText("Yes", "No")]
        public bool UncoatedCarbonSteel
        {
            // A null coating flag reads as false; the stored value stays null until a value is
            // assigned.
            get { return mUncoated ?? false; }
            set
            {
                if (mUncoated != value)
                {
                    mUncoated = value;
                }
            }
        }
        bool? mUncoated;
        // ================
        // UI Rules for IDE

        /// <summary><inheritdoc cref="Builder.Category(string)" path="/summary"/></summary>
        public override string Category(string propertyName)
        {
            return "Fastener";
        }

        /// <summary><inheritdoc cref="Builder.DisplayName(string)" path="/summary"/></summary>
        public override string DisplayName(string propertyName)
        {
            if (propertyName == nameof(ThreadLength))
            {
                // The same stored value is labelled as thread length for threaded types and as
                // deformed length for other deformed types.
                return WoodEnums.HasThreads(mType) ? "Thread Length" : "Deformed Length";
            }

            return base.DisplayName(propertyName);
        }

        /// <summary><inheritdoc cref="Builder.Description(string)" path="/summary"/></summary>
        public override string Description(string propertyName)
        {
            if (propertyName == nameof(ThreadLength))
            {
                return WoodEnums.HasThreads(mType) ? "The total length of the threaded portion of the fastener." : "The total length of the deformed portion of the fastener.";
            }

            return base.Description(propertyName);
        }

        /// <summary><inheritdoc cref="Builder.Visible(string, string)" path="/summary" /></summary>
        public override bool Visible(string propertyName, string categoryName)
        {
            if (propertyName == nameof(ThreadLength))
            {
                return WoodEnums.HasDeformations(mType);
            }

            if (propertyName == nameof(TipLength))
            {
                // Only lag screws show a tip length; other types keep the stored value but it is
                // hidden.
                return mType == WithdrawalType.LagScrew;
            }

            if (propertyName == nameof(UncoatedCarbonSteel))
            {
                return WoodEnums.IsDeformedNail(mType);
            }

            return base.Visible(propertyName, categoryName);
        }

        /// <summary>
        /// Retrieves the enum types map for the provided property name.
        /// </summary>
        /// <param name="propertyName">The property name.</param>
        /// <inheritdoc cref="Builder.EnumConverter(string)" path="/returns"/>
        public override IReadOnlyDictionary<string, System.Enum> EnumConverter(string propertyName)
        {
            if (propertyName == nameof(Type))
            {
                return mWithdrawalTypeMap.Value;
            }
            return base.EnumConverter(propertyName);
        }

        /// <summary>
        /// The type map is built on first use and then reused for this builder.
        /// </summary>
        readonly System.Lazy<IReadOnlyDictionary<string, System.Enum>> mWithdrawalTypeMap = IXRARIX.Data.UIObject.MakeLazyMap(WoodEnums.WithdrawalTypes, f => WoodEnums.Name(f));

        /// <summary><inheritdoc cref="Builder.Write(BinaryWriter)" path="/summary" /></summary>
        public override void Write(BinaryWriter stream)
        {
            // The version marker is written before and after the fields; Read checks both, so
            // fields must be added or reordered in Write and Read together.
            stream.Write(VERSION_2020_06_30);
            stream.Write(Name);
            stream.Write((int)mType);
            stream.Write(Diameter);
            stream.Write(HeadDiameter);
            stream.Write(Length);
            // The optional values are written in nullable form so that a null reads back as null
            // and not as the getter fallbacks.
            mThreadLength.WriteNull(stream);
            mTipLength.WriteNull(stream);
            mUncoated.WriteNull(stream);
            stream.Write(VERSION_2020_06_30);
        }

        /// <summary><inheritdoc cref="Builder.Read(BinaryReader)" path="/summary" /></summary>
        public override void Read(BinaryReader stream)
        {
            // Fields are read in exactly the order Write emits them; any change here must match
            // Write.
            int version = Core.Interfaces.ReadFile.CheckVersion(stream, nameof(WithdrawalFastenerBuilder), VERSION_2020_06_30);
            Name = stream.ReadString();
            // The type is stored as its integer value, so renumbering WithdrawalType members
            // changes how existing files are read.
            mType = (WithdrawalType)stream.ReadInt32();
            Diameter = stream.ReadDouble();
            HeadDiameter = stream.ReadDouble();
            Length = stream.ReadDouble();
            mThreadLength = Core.Interfaces.ReadFile.ReadNullDouble(stream);
            mTipLength = Core.Interfaces.ReadFile.ReadNullDouble(stream);
            mUncoated = Core.Interfaces.ReadFile.ReadNullBool(stream);
            // The trailing version check fails if fewer or more bytes were read than Write
            // produced.
            Core.Interfaces.ReadFile.DoubleCheckVersion(stream, version);
        }
    }
    // ===================
    // Main Member Classes

    /// <summary>
    /// Defines the static capacities and usage limitations of a fastener inserted in a wood member.
    /// </summary>
    public class WithdrawalMember : ModelObject
    {
        /// <summary>
        /// Creates a new <see cref="WithdrawalMember"/>.
        /// </summary>
        /// <param name="selected">Whether this object is selected in the IDE.</param>
        /// <param name="name">The name of the member.</param>
        /// <param name="isMain">Whether the member is the main member on which the fastener capacities are determined from.</param>
        /// <param name="thickness">The thickness of the member.</param>
        /// <param name="fastenerInSideGrain">(not used if this is a side member) Whether the fastener is inserted in the side grain of the main member with the fastener axis perpendicular to wood fibers. Else, the fastener is inserted in the end grain.</param>
        /// <param name="material">The material of the member.</param>
        public WithdrawalMember(bool selected, string name, bool isMain, double thickness, bool fastenerInSideGrain, Data.Materials.Material material)
            : base(selected)
        {
            Core.Utility.Debugging.AssertString(name, "name sent to WithdrawalMember");
            Core.Utility.Debugging.AssertObject(material, "material sent to WithdrawalMember");

            Name = name;
            IsMain = isMain;
            Thickness = thickness;
            FastenerInSideGrain = fastenerInSideGrain;
            Material = material;
        }

        /// <summary><inheritdoc cref="ModelObject.IsValid" path="/summary" /></summary>
        public override string IsValid() => CheckWood() ?? Material.IsValid()
            ?? CheckPositive((Thickness, nameof(Thickness)));

        /// <summary>
        /// Converts the <see cref="WithdrawalMember"/> to a <see cref="WithdrawalMemberBuilder"/>.
        /// </summary>
        public WithdrawalMemberBuilder ToBuilder() => new WithdrawalMemberBuilder(this);
        /// <summary>
        /// The name of the member.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Identifies whether the wood is the main wood member. This is the primary wood member from which the fastener
        /// resistance is selected from. If the wood is not the main member, then it is a side member.
        /// </summary>
        public bool IsMain { get; }

        /// <summary>
        /// The thickness of the member in the direction perpendicular to the wood fibers, in Length Units.
        /// </summary>
        public double Thickness { get; }

        /// <summary>
        /// (not used if <see cref="IsMain"/> is false). Identifies whether the fastener in inserted in the side grain of the
        /// main wood member with its axis perpendicular to the wood fibers. If false, the fastener is inserted into the end grain.
        /// </summary>
        public bool FastenerInSideGrain { get; }

        /// <summary>
        /// The material of this member.
        /// </summary>
        public Data.Materials.Material Material { get; }

        /// <summary>
        /// Only the main member must be wood; side members may be any material, such as steel.
        /// </summary>
        private string CheckWood()
        {
            if (!IsMain)
                return null;

            if (!Material.IsWood())
                return "Main member must be a wood material.";

            return null;
        }
    }
    /// <summary>
    /// The builder class for <see cref="WithdrawalMember"/> inputs.
    /// </summary>
    public class WithdrawalMemberBuilder : Builder
    {
        private const int VERSION_2020_06_30 = 20200630;

        /// <summary>
        /// Creates a new <see cref="WithdrawalMemberBuilder"/> class.
        /// </summary>
        public WithdrawalMemberBuilder()
            : base(false)
        {
            Name = "Member";
            IsMain = true;
            Thickness = 3.5;
            FastenerInSideGrain = true;
            Material = Data.Materials.Lumber.Default;
        }

        /// <summary>
        /// Creates a new <see cref="WithdrawalMemberBuilder"/> class, from an existing <see cref="WithdrawalMember"/>.
        /// </summary>
        /// <param name="m">The member to copy.</param>
        public WithdrawalMemberBuilder(WithdrawalMember m)
            : base(m)
        {
            Name = m.Name;
            IsMain = m.IsMain;
            Thickness = m.Thickness;
            FastenerInSideGrain = m.FastenerInSideGrain;
            Material = m.Material;
        }
        /// <summary>
        /// Converts the <see cref="WithdrawalMemberBuilder"/> to an immutable <see cref="WithdrawalMember"/> state.
        /// </summary>
        public WithdrawalMember ToImmutable()
        {
            return new WithdrawalMember(Selected, Name, IsMain, Thickness, FastenerInSideGrain, Material);
        }
        /// <summary>
        /// The name of the member.
        /// </summary>
        [Browsable(false)]
        public string Name { get; set; }

        /// <inheritdoc cref="WithdrawalMember.IsMain"/>
        [Browsable(false)]
        public bool IsMain { get; set; }

        /// <inheritdoc cref="WithdrawalMember.Thickness"/>
        [Format(Core.Units.ETUnitFormat.NICE_UNIT), DisplayName("Thickness"), Description("The thickness of the member.")]
        [Units(Core.Units.ETUnit.LENGTH_SMALL_UNIT, Core.Units.ETUnitRange.POSITIVE_VALUE)]
        public double Thickness { get; set; }

        /// <inheritdoc cref="WithdrawalMember.FastenerInSideGrain"/>
        [BooleanText("Yes", "No"), Description("Is the fastener inserted in the side grain of the member,\r\nwith the fastener axis perpendicular to the wood fibers?")]
        [DisplayName("Fastener In Side Grain?")]
        public bool FastenerInSideGrain { get; set; }

        /// <inheritdoc cref="WithdrawalMember.Material"/>
        [Browsable(false)]
        public Data.Materials.Material Material { get; set; }
        /// <summary>
        /// Opens the IXRARIX Material Database dialog for selecting a material.
        /// </summary>
        [Description("Opens the IXRARIX Material Database"), DialogControl, DisplayName("Select a Material")]
        [Category("IXRARIX Database")]
        public string MaterialDatabaseDialog => "Show";

        /// <summary>
        /// The material name of this member.
        /// </summary>
        [Description("The member's material."), DisplayName("Material")]
        public string MaterialName => (Material.IsSteel() ? "Steel" : "Wood") + ": " + Material.ShortName;

        /// <summary>
        /// The specific gravity of this member.
        /// </summary>
        [Units(Core.Units.ETUnit.UNITLESS_UNIT, Core.Units.ETUnitRange.POSITIVE_VALUE), Format(Core.Units.ETUnitFormat.NICE_UNIT)]
        [Description("The specific gravity of the member."), DisplayName("Specific Gravity")]
        public double SG => Material is Data.Materials.IWood w ? w.SpecificGravity() : 0;
        // ==============
        // IDE Similarity

        /// <summary><inheritdoc cref="Builder.Category(string)" path="/summary" /></summary>
        public override string Category(string propertyName)
        {
            // The category splits main and side members into separate property groups in the IDE.
            return IsMain ? "Main Member" : "Side Member";
        }

        /// <summary><inheritdoc cref="Builder.Visible(string, string)" path="/summary" /></summary>
        public override bool Visible(string propertyName, string categoryName)
        {
            if (propertyName == nameof(FastenerInSideGrain))
            {
                // Side grain only matters for the main member, so side members hide it.
                return IsMain;
            }
            if (propertyName == nameof(SG))
            {
                // Specific gravity is hidden for steel; the SG property returns 0 for any material
                // that is not IWood.
                return !Material.IsSteel();
            }
            return base.Visible(propertyName, categoryName);
        }

        /// <summary><inheritdoc cref="Builder.Write(BinaryWriter)" path="/summary" /></summary>
        public override void Write(BinaryWriter stream)
        {
            stream.Write(VERSION_2020_06_30);
            stream.Write(Name);
            stream.Write(IsMain);
            stream.Write(Thickness);
            stream.Write(FastenerInSideGrain);
            // The material is written through the factory so that Read can rebuild the same
            // material type.
            Data.Materials.MaterialFactory.Write(stream, Material);
            stream.Write(VERSION_2020_06_30);
        }

        /// <summary><inheritdoc cref="Builder.Read(BinaryReader)" path="/summary" /></summary>
        public override void Read(BinaryReader stream)
        {
            int version = Core.Interfaces.ReadFile.CheckVersion(stream, nameof(WithdrawalMemberBuilder), VERSION_2020_06_30);
            Name = stream.ReadString();
            IsMain = stream.ReadBoolean();
            Thickness = stream.ReadDouble();
            FastenerInSideGrain = stream.ReadBoolean();
            // Must follow FastenerInSideGrain to match the order used in Write.
            Material = Data.Materials.MaterialFactory.Read(stream);
            Core.Interfaces.ReadFile.DoubleCheckVersion(stream, version);
        }
    }
}
