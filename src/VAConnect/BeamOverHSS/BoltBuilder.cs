/*
 * Holds the editable properties of one bolt (name, diameter, material group and X/Y position) and
 * converts to and from the immutable DesignBolt. Its attributes and the EnumConverter and Category
 * overrides feed a property editor, with the enum name maps built lazily on first request. Write
 * and Read store the same fields in the same order between two copies of a version number, so the
 * two must change together.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Data;

namespace IXRARIX.VAConnect.BeamOverHSS
{
    public class BoltBuilder : Builder
    {
        /// <summary>
        /// Default bolt: diameter D0750 and Group120 material, at the origin.
        /// </summary>
        public BoltBuilder() : base(false)
        {
            Name     = "Bolt";
            Size     = BoltDiameter.D0750;
            BoltType = BoltMaterial.Group120;
            X        = 0;
            Y        = 0;
        }

        /// <summary>
        /// Copies every editable field from an existing bolt, which base(b) also receives.
        /// </summary>
        public BoltBuilder(DesignBolt b) : base(b)
        {
            Name     = b.Name;
            Size     = b.Size;
            BoltType = b.BoltType;
            X        = b.X;
            Y        = b.Y;
        }

        /// <summary>
        /// The builder keeps no thread type, so the result always gets Threads.N. The position
        /// becomes a 3D point with Z fixed at 0.
        /// </summary>
        public DesignBolt ToImmutable()
        {
            return new DesignBolt(Selected, Name, Size, BoltType, Threads.N, new IXRARIX.Core.Geometry.ImmutablePoint3D(X, Y, 0));
        }


        [Browsable(false)]
        public string Name { get; set; }

        /// <summary>
        /// Nominal diameter of bolt.
        /// </summary>
        [Description("The nominal bolt diameter")]
        [DisplayName("Diameter")]
        public BoltDiameter Size { get; set; }

        [IXRARIX.Core.Utility.Reflection.Units(IXRARIX.Core.Units.ETUnit.LENGTH_SMALL_UNIT)]
        [IXRARIX.Core.Utility.Reflection.Format(IXRARIX.Core.Units.ETUnitFormat.NICE_UNIT)]
        [Description("Bolt hole diameter")]
        [DisplayName("Hole Diameter")]
        public double HoleDiameter
        {
            // Recomputed from Size on every read and never stored, so it is absent from Write and
            // Read and follows Size immediately.
            get
            {
                return Spec.CalcStandardHoleDiameter(Size);
            }
        }

        /// <summary>
        /// The bolt material group.
        /// </summary>
        [DisplayName("Bolt Type")]
        [Description("Bolt material group")]
        public BoltMaterial BoltType { get; set; }

        [Browsable(false)]
        public double X { get; set; }

        [Browsable(false)]
        public double Y { get; set; }


        /// <summary>
        /// Diameter choices come from BoltUtilities.FilteredSizes with D2000 passed in. Lazy defers
        /// building the map until it is first asked for.
        /// </summary>
        private readonly System.Lazy<IReadOnlyDictionary<string, System.Enum>> mBoltSizeMap = IXRARIX.Data.UIObject.MakeLazyMap(BoltUtilities.FilteredSizes(BoltDiameter.D2000), (b) => BoltUtilities.Name(b));
        private static readonly System.Lazy<IReadOnlyDictionary<string, System.Enum>> mBoltMaterialMap = IXRARIX.Data.UIObject.MakeLazyMap(BoltUtilities.BoltMaterials, (b) => BoltUtilities.Name(b));
        private static readonly System.Lazy<IReadOnlyDictionary<string, System.Enum>> mThreadTypeMap = IXRARIX.Data.UIObject.MakeLazyMap(BoltUtilities.ThreadTypes, (b) => BoltUtilities.DescriptiveName(b));

        /// <summary>
        /// Only Size and BoltType get these maps; any other property name falls through to the base
        /// converter.
        /// </summary>
        public override IReadOnlyDictionary<string, System.Enum> EnumConverter(string propertyName)
        {
            if (propertyName == "Size")
            {
                return mBoltSizeMap.Value;
            }

            if (propertyName == "BoltType")
            {
                return mBoltMaterialMap.Value;
            }

            return base.EnumConverter(propertyName);
        }

        public override string Category(string propertyName)
        {
            return "Bolt Group";
        }



        private const int Version = 20220822;
        public override void Write(BinaryWriter stream)
        {
            // The version goes out first and again last, so Read can check the trailing copy after
            // all fields are consumed.
            const int version = Version;
            stream.Write(version);
            base.Write(stream);
            stream.Write(this.Name);
            stream.Write((int)this.Size);
            stream.Write((int)this.BoltType);
            stream.Write(this.X);
            stream.Write(this.Y);
            stream.Write(version);
        }

        /// <summary>
        /// Must consume fields in exactly the order Write produced them: version, base data, name,
        /// two enum ints, two doubles, version.
        /// </summary>
        public override void Read(BinaryReader stream)
        {
            int version = ReadFile.CheckVersion(stream, nameof(BoltBuilder), Version);
            base.Read(stream);
            this.Name     = stream.ReadString();
            this.Size     = (BoltDiameter)stream.ReadInt32();
            this.BoltType = (BoltMaterial)stream.ReadInt32();
            this.X        = stream.ReadDouble();
            this.Y        = stream.ReadDouble();
            ReadFile.DoubleCheckVersion(stream, version);
        }
    }
}
