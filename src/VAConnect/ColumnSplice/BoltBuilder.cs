/*
 * Holds an editable description of one bolt (diameter, material group, thread condition and an
 * in-plane X, Y position), converts it to and from an immutable DesignBolt, and stores it in a
 * binary stream. The default constructor starts from fixed values at the origin. The copy
 * constructor takes every value from a DesignBolt, and ToImmutable packs them back. EnumConverter
 * gives the editor name-to-value maps for the three enum properties. Write and Read must keep the
 * same field order, with the base class data first and a version stamp on each side.
 */
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using IXRARIX.Data.Materials;
using IXRARIX.Data.Shapes;
using IXRARIX.Data.Shapes.Database;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;

#nullable enable

namespace IXRARIX.VAConnect.ColumnSplice
{
    public class BoltBuilder : Builder
    {
        public BoltBuilder() : base(false)
        {
            Name = "Bolt";
            Size = BoltDiameter.D0750;
            BoltType = BoltMaterial.Group120;
            ThreadCondition = Threads.N;
            X = 0;
            Y = 0;
        }

        public BoltBuilder(DesignBolt b) : base(b)
        {
            Name = b.Name;
            Size = b.Size;
            BoltType = b.BoltType;
            ThreadCondition = b.ThreadType;
            X = b.X;
            Y = b.Y;
        }

        /// <summary>
        /// Z is always 0 because the builder keeps only an X, Y position.
        /// </summary>
        public DesignBolt ToImmutable() => new DesignBolt(
            Selected,
            Name,
            Size,
            BoltType,
            ThreadCondition,
            new ImmutablePoint3D(this.X, this.Y, 0)
        );

        [Browsable(false)]
        public string Name { get; set; }

        [Description("The nominal bolt diameter")]
        [DisplayName("Diameter")]
        public BoltDiameter Size { get; set; }

        /// <summary>
        /// Computed from Size on every read and never stored, so it is neither written nor read by
        /// the binary format.
        /// </summary>
        [DisplayName("Hole Diameter")]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        [Description("Bolt hole diameter")]
        public double HoleDiameter => Spec.CalcStandardHoleDiameter(Size, false);

        [Description("Bolt material group")]
        [DisplayName("Bolt Type")]
        public BoltMaterial BoltType { get; set; }

        [Description("Are the bolt threads included or exluded from the shear plane?")]
        [DisplayName("Thread Condition")]
        public Threads ThreadCondition { get; set; }

        [Browsable(false)]
        public double X { get; set; }
        [Browsable(false)]
        public double Y { get; set; }
        /// <summary>
        /// Unlike the two static maps below, this is an instance field, so each builder holds its
        /// own lazy map. It is built on first use from the sizes that BoltUtilities.FilteredSizes
        /// returns for D2000, keyed by each size's Name().
        /// </summary>
        private readonly Lazy<IReadOnlyDictionary<string, Enum>> mBoltSizeMap
           = UIObject.MakeLazyMap(BoltUtilities.FilteredSizes(BoltDiameter.D2000), b => b.Name());
        private static readonly Lazy<IReadOnlyDictionary<string, Enum>> mBoltMaterialMap
        = UIObject.MakeLazyMap(BoltUtilities.BoltMaterials, b => b.Name());
        private static readonly Lazy<IReadOnlyDictionary<string, Enum>> mThreadTypeMap
            = UIObject.MakeLazyMap(BoltUtilities.ThreadTypes, b => b.DescriptiveName());

        /// <summary>
        /// Any property name other than the three enum properties falls back to the base class
        /// converter.
        /// </summary>
        public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName) => propertyName switch
        {
            nameof(Size) => mBoltSizeMap.Value,
            nameof(BoltType) => mBoltMaterialMap.Value,
            nameof(ThreadCondition) => mThreadTypeMap.Value,
            _ => base.EnumConverter(propertyName)
        };

        /// <summary>
        /// Every property is put in the same category, whatever its name.
        /// </summary>
        public override string Category(string propertyName) => "Bolt Group";

        public override void Write(BinaryWriter stream)
        {
            // The same stamp is written first and last so that Read can check it at both ends of
            // this object's data.
            stream.Write(20200316);

            base.Write(stream);

            stream.Write(Name);
            // Enums are stored as their integer values, so renumbering enum members changes what
            // older streams load as.
            stream.Write(Size.Int());
            stream.Write(BoltType.Int());
            stream.Write(ThreadCondition.Int());
            stream.Write(X);
            stream.Write(Y);

            stream.Write(20200316);
        }

        public override void Read(BinaryReader stream)
        {
            // The reads must follow the exact order of the writes in Write: base data, name, three
            // enum integers, then X and Y.
            var version = ReadFile.CheckVersion(stream, "BoltBuilder", 20200316);

            base.Read(stream);
            Name = stream.ReadString();
            // The cast does no range check, so an integer with no matching enum member still
            // loads.
            Size = (BoltDiameter)stream.ReadInt32();
            BoltType = (BoltMaterial)stream.ReadInt32();
            ThreadCondition = (Threads)stream.ReadInt32();
            X = stream.ReadDouble();
            Y = stream.ReadDouble();

            stream.DoubleCheckVersion(version);
        }

    } // IXRARIX.VAConnect.ColumnSplice.BoltBuilder

} // IXRARIX.VAConnect.ColumnSplice
