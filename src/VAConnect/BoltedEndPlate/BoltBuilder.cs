/*
 * Holds the editable settings of one bolt (name, diameter, material group, thread condition and
 * position) and turns them into an immutable DesignBolt. It can start from defaults or copy an
 * existing DesignBolt. It supplies the enum-to-name tables used to display its choices, all
 * grouped under "Bolt Group". Binary writing and reading store the fields in one fixed order
 * between two version stamps.
 */
namespace IXRARIX.VAConnect.BoltedEndPlate
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Design.Serialization;
    using System.IO;
    using IXRARIX.Core.Engineering;
    using IXRARIX.Core.Geometry;
    using IXRARIX.Core.Utility.Reflection;
    using IXRARIX.Data.Materials;
    using IXRARIX.Data.Shapes.Database;
    public class BoltBuilder : Builder
    {
        private string mName;
        private BoltDiameter mSize;
        private BoltMaterial mBoltType;
        private Threads mThreadCondition;
        private double mX;
        private double mY;
        /// <summary>
        /// This map is built per instance from the sizes filtered by D2000. The material and thread
        /// maps below are static and shared.
        /// </summary>
        private readonly Lazy<IReadOnlyDictionary<string, Enum>> mBoltSizeMap;

        private static readonly Lazy<IReadOnlyDictionary<string, Enum>> mBoltMaterialMap =
            IXRARIX.Data.UIObject.MakeLazyMap(BoltUtilities.BoltMaterials, b => BoltUtilities.Name(b));

        /// <summary>
        /// Thread choices show their descriptive names, while sizes and materials show their plain
        /// names.
        /// </summary>
        private static readonly Lazy<IReadOnlyDictionary<string, Enum>> mThreadTypeMap =
            IXRARIX.Data.UIObject.MakeLazyMap(BoltUtilities.ThreadTypes, b => BoltUtilities.DescriptiveName(b));

        public BoltBuilder() : base(false)
        {
            mBoltSizeMap = IXRARIX.Data.UIObject.MakeLazyMap(
                BoltUtilities.FilteredSizes(BoltDiameter.D2000), b => BoltUtilities.Name(b));

            Name = "Bolt";
            Size = BoltDiameter.D0750;
            BoltType = BoltMaterial.Group120;
            ThreadCondition = Threads.N;
            X = 0;
            Y = 0;
        }

        public BoltBuilder(DesignBolt b) : base(b)
        {
            mBoltSizeMap = IXRARIX.Data.UIObject.MakeLazyMap(
                BoltUtilities.FilteredSizes(BoltDiameter.D2000), r => BoltUtilities.Name(r));

            Name = b.Name;
            Size = b.Size;
            BoltType = b.BoltType;
            ThreadCondition = b.ThreadType;
            X = b.X;
            Y = b.Y;
        }

        /// <summary>
        /// Only X and Y are kept; the point's Z is always 0.
        /// </summary>
        public DesignBolt ToImmutable() =>
            new DesignBolt(Selected, Name, Size, BoltType, ThreadCondition, new ImmutablePoint3D(X, Y, 0));

        #region BUILD VALUES

        [Browsable(false)]
        public string Name
        {
            get => mName;
            set => mName = value;
        }

        [Description("The nominal bolt diameter")]
        [DisplayName("Diameter")]
        public BoltDiameter Size
        {
            get => mSize;
            set => mSize = value;
        }

        [Units(IXRARIX.Core.Units.ETUnit.LENGTH_SMALL_UNIT)]
        [Format(IXRARIX.Core.Units.ETUnitFormat.NICE_UNIT)]
        [DisplayName("Hole Diameter")]
        [Description("Bolt hole diameter")]
        public double HoleDiameter => Spec.CalcStandardHoleDiameter(Size, false);

        [DisplayName("Bolt Type")]
        [Description("Bolt material group")]
        public BoltMaterial BoltType
        {
            get => mBoltType;
            set => mBoltType = value;
        }

        [DisplayName("Thread Condition")]
        [Description("Are the bolt threads included or exluded from the shear plane?")]
        public Threads ThreadCondition
        {
            get => mThreadCondition;
            set => mThreadCondition = value;
        }

        [Browsable(false)]
        public double X
        {
            get => mX;
            set => mX = value;
        }

        [Browsable(false)]
        public double Y
        {
            get => mY;
            set => mY = value;
        }

        #endregion
        #region BUILDER

        /// <summary>
        /// Size, BoltType and ThreadCondition get their own name maps; every other property falls
        /// back to the base.
        /// </summary>
        public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
        {
            if (propertyName == nameof(Size)) return mBoltSizeMap.Value;
            if (propertyName == nameof(BoltType)) return mBoltMaterialMap.Value;
            if (propertyName == nameof(ThreadCondition)) return mThreadTypeMap.Value;
            return base.EnumConverter(propertyName);
        }

        public override string Category(string propertyName) => "Bolt Group";

        #endregion

        #region SERIALIZATION

        /// <summary>
        /// Enums are written as Int32, so renumbering BoltDiameter, BoltMaterial or Threads would
        /// change what saved files load as. The field order here must match Read.
        /// </summary>
        public override void Write(BinaryWriter stream)
        {
            stream.Write(20200316);
            base.Write(stream);

            stream.Write(Name);
            stream.Write((Int32)Size);
            stream.Write((Int32)BoltType);
            stream.Write((Int32)ThreadCondition);
            stream.Write(X);
            stream.Write(Y);

            stream.Write(20200316);
        }

        public override void Read(BinaryReader stream)
        {
            // CheckVersion reads the leading stamp, and DoubleCheckVersion reads the trailing one
            // after all fields are read.
            int v = IXRARIX.Core.Interfaces.ReadFile.CheckVersion(stream, nameof(BoltBuilder), 20200316);
            base.Read(stream);

            Name = stream.ReadString();
            Size = (BoltDiameter)stream.ReadInt32();
            BoltType = (BoltMaterial)stream.ReadInt32();
            ThreadCondition = (Threads)stream.ReadInt32();
            X = stream.ReadDouble();
            Y = stream.ReadDouble();
            IXRARIX.Core.Interfaces.ReadFile.DoubleCheckVersion(stream, v);
        }

        #endregion
    }
}
