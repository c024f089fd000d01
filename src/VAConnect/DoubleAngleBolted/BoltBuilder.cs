/*
 * Holds the editable settings of one bolt (name, X/Y position, diameter, material group and thread
 * condition) and turns them into an immutable DesignBolt through ToImmutable. A builder starts
 * either from the current preferences or from an existing DesignBolt. EnumConverter supplies
 * lazily built name-to-value maps for the three enum settings. Write and Read store the settings
 * in a fixed binary order, bracketed by a version stamp.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;

namespace IXRARIX.VAConnect.DoubleAngleBolted
{
    public class BoltBuilder : Builder
    {
        #region Fields
        /// <summary>
        /// Stamp written before and after each serialized bolt; Read compares the leading copy with
        /// this value through CheckVersion.
        /// </summary>
        private const int BoltBuilderVersion = 20181226;

        private string mName;
        private double mX;
        private double mY;
        private BoltDiameter mDiameter;
        private BoltMaterial mBoltMaterial;
        private Threads mThreadCondition;
        #endregion
        #region Life Cycle
        /// <summary>
        /// Bolt type and thread condition copy the preference values current at construction, so
        /// later preference changes leave an existing builder unchanged.
        /// </summary>
        public BoltBuilder() : base(false)
        {
            Name = "bolt";
            X = 0;
            Y = 0;
            Size = BoltDiameter.D0750;
            BoltType = DABPreferences.BoltType.Current;
            ThreadCondition = DABPreferences.ThreadType.Current;
        }
        /// <summary>
        /// Copies every editable value from the bolt; the Z coordinate of its location is dropped,
        /// and ToImmutable rebuilds it as 0.
        /// </summary>
        public BoltBuilder(DesignBolt bolt) : base(bolt)
        {
            Name = bolt.Name;
            X = bolt.Location.X;
            Y = bolt.Location.Y;
            Size = bolt.Size;
            BoltType = bolt.BoltType;
            ThreadCondition = bolt.ThreadType;
        }
        #endregion
        #region Properties
        [Browsable(false)]
        public string Name
        {
            get => mName;
            set => mName = value;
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
        [Description("The diameter of each anchor bolt.")]
        [Category("Typical Bolt")]
        [DisplayName("Diameter")]
        public BoltDiameter Size
        {
            get => mDiameter;
            set => mDiameter = value;
        }
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [DisplayName("Hole Diameter")]
        [Description("Bolt hole diameter")]
        [Category("Typical Bolt")]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double HoleDiameter => Spec.CalcStandardHoleDiameter(Size);
        [Description("Bolt material group")]
        [DisplayName("Bolt Type")]
        [Category("Typical Bolt")]
        public BoltMaterial BoltType
        {
            get => mBoltMaterial;
            set => mBoltMaterial = value;
        }
        [Description("Are the bolt threads included or exluded from the shear plane?")]
        [Category("Typical Bolt")]
        [DisplayName("Thread Condition")]
        public Threads ThreadCondition
        {
            get => mThreadCondition;
            set => mThreadCondition = value;
        }
        #endregion
        public DesignBolt ToImmutable()
        {
		    return new DesignBolt(Selected, Name, Size, BoltType, ThreadCondition, new ImmutablePoint3D(X, Y, 0));
        }

        #region Type Converter
        /// <summary>
        /// Static and lazy: the material and thread maps are built once, on first use, and shared
        /// by every builder.
        /// </summary>
        private static readonly Lazy<IReadOnlyDictionary<string, Enum>> mBoltMaterialMap = UIObject.MakeLazyMap(BoltUtilities.BoltMaterials, b => BoltUtilities.Name(b));
        private static readonly Lazy<IReadOnlyDictionary<string, Enum>> mThreadTypeMap = UIObject.MakeLazyMap(BoltUtilities.ThreadTypes, b => BoltUtilities.Name(b));

        /// <summary>
        /// Per instance, unlike the two maps above, and limited to the sizes
        /// BoltUtilities.FilteredSizes returns for D2000.
        /// </summary>
        private readonly Lazy<IReadOnlyDictionary<string, Enum>> mBoltSizeMap = UIObject.MakeLazyMap(BoltUtilities.FilteredSizes(BoltDiameter.D2000), b => BoltUtilities.Name(b));

        /// <summary>
        /// Picks the display-name map by property name; nameof keeps the cases in step with the
        /// property names, and any other property falls back to the base converter.
        /// </summary>
        public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
        {
			switch (propertyName)
			{
				case nameof(ThreadCondition):
					return mThreadTypeMap.Value;
				case nameof(BoltType):
					return mBoltMaterialMap.Value;
				case nameof(Size):
					return mBoltSizeMap.Value;
				default:
					return base.EnumConverter(propertyName);
			}
        }
        #endregion
        #region Serialization
        public override void Write(BinaryWriter stream)
        {
            // The field order below must match Read exactly, because the stream carries no field
            // tags.
            stream.Write(BoltBuilderVersion);
            base.Write(stream);

            stream.Write(Name);
            stream.Write(X);
            stream.Write(Y);
            // Enums go out as 16-bit values and Read casts ReadInt16 back, so each enum value has
            // to fit in a short.
            stream.Write((short)Size);
            stream.Write((short)BoltType);
            stream.Write((short)ThreadCondition);

            // Trailing stamp, checked by DoubleCheckVersion at the end of Read.
            stream.Write(BoltBuilderVersion);
        }

        public override void Read(BinaryReader stream)
        {
            var version = stream.CheckVersion(nameof(BoltBuilder), BoltBuilderVersion);
            base.Read(stream);

            Name = stream.ReadString();
            X = stream.ReadDouble();
            Y = stream.ReadDouble();
            Size = (BoltDiameter)stream.ReadInt16();
            BoltType = (BoltMaterial)stream.ReadInt16();
            ThreadCondition = (Threads)stream.ReadInt16();

            stream.DoubleCheckVersion(version);
        }
        #endregion
    }
}
