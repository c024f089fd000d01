/*
 * Holds the editable state of one bolt (name, planar position, diameter, material group and thread
 * condition) as mutable properties that a property grid can show, and converts it to and from the
 * immutable DesignBolt. One constructor fills in defaults and the other copies a DesignBolt;
 * ToImmutable goes the other way and places the bolt at Z = 0. EnumConverter gives the grid
 * name-to-enum maps for the three enum properties. Write and Read handle the fields in one fixed
 * order, with a version stamp at each end, so the two methods must always change together.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.IO;

using IXRARIX.Core.Geometry;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.VAConnect.BoltedFlangePlate
{
    public class BoltBuilder : Builder
    {
        /// <summary>
        /// This stamp is written both before and after the fields, and Read checks it at both
        /// points.
        /// </summary>
        private const int cVersion = 20181226;

        private string mName;
        private double mX;
        private double mY;
        private BoltDiameter mSize;
        private BoltMaterial mBoltMaterial;
        private Threads mThreadType;

        /// <summary>
        /// These defaults use the same values as the bolt defaults in BFPPreferences: D0750,
        /// Group120 and Threads.N.
        /// </summary>
        public BoltBuilder() :
            base(false)
        {
            Name = "bolt";
            X = 0.0;
            Y = 0.0;
            Size = BoltDiameter.D0750;
            BoltType = BoltMaterial.Group120;
            ThreadCondition = Threads.N;
        }

        /// <summary>
        /// The Z of bolt.Location is not kept, so a bolt that goes through this builder and
        /// ToImmutable comes back at Z = 0.
        /// </summary>
        public BoltBuilder(DesignBolt bolt) :
            base(bolt)
        {
            Name = bolt.Name;
            X = bolt.Location.X;
            Y = bolt.Location.Y;
            Size = bolt.Size;
            BoltType = bolt.BoltType;
            ThreadCondition = bolt.ThreadType;
        }

        /// <summary>
        /// Selected comes from the base Builder and is not set by either constructor here.
        /// </summary>
        public DesignBolt ToImmutable()
        {
            return new DesignBolt(Selected, Name, Size, BoltType, ThreadCondition, new ImmutablePoint3D(X, Y, 0.0));
        }

        [Browsable(false)]
        public string Name
        {
            get { return mName; }
            set { mName = value; }
        }

        [Browsable(false)]
        public double X
        {
            get { return mX; }
            set { mX = value; }
        }

        [Browsable(false)]
        public double Y
        {
            get { return mY; }
            set { mY = value; }
        }

        /// <summary>
        /// This map and the thread map are static and lazy, so they are built once, on first use,
        /// and shared by every builder; the keys are the display names from BoltUtilities.Name.
        /// </summary>
        private static readonly Lazy<IReadOnlyDictionary<string, Enum>> mBoltMaterialMap =
                     MakeLazyMap(BoltUtilities.BoltMaterials, b => BoltUtilities.Name(b));

        private static readonly Lazy<IReadOnlyDictionary<string, Enum>> mThreadTypeMap =
                     MakeLazyMap(BoltUtilities.ThreadTypes, b => BoltUtilities.Name(b));

        /// <summary>
        /// Unlike the two static maps, this is an instance field, so each builder builds its own
        /// map the first time it is used; its options come from
        /// BoltUtilities.FilteredSizes(BoltDiameter.D2000) and not from the full size list.
        /// </summary>
        private readonly Lazy<IReadOnlyDictionary<string, Enum>> mBoltSizeMap =
                                         MakeLazyMap(BoltUtilities.FilteredSizes(BoltDiameter.D2000), b => BoltUtilities.Name(b));

        [Category("Typical Bolt: Flange Plate")]
        [Description("The diameter of each anchor bolt.")]
        [DisplayName("Diameter")]
        public BoltDiameter Size
        {
            get { return mSize; }
            set { mSize = value; }
        }

        [Category("Typical Bolt: Flange Plate")]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [Description("Bolt hole diameter")]
        [DisplayName("Hole Diameter")]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        public double HoleDiameter
        {
            // The value is worked out from Size on every read; it has no setter and is neither
            // written nor read by the stream methods.
            get { return Spec.CalcStandardHoleDiameter(Size, false); }
        }

        [Category("Typical Bolt: Flange Plate")]
        [Description("Bolt material group")]
        [DisplayName("Bolt Type")]
        public BoltMaterial BoltType
        {
            get { return mBoltMaterial; }
            set { mBoltMaterial = value; }
        }

        [Category("Typical Bolt: Flange Plate")]
        [Description("Are the bolt threads included or exluded from the shear plane?")]
        [DisplayName("Thread Condition")]
        public Threads ThreadCondition
        {
            get { return mThreadType; }
            set { mThreadType = value; }
        }

        /// <summary>
        /// The keys must match the property names exactly; any other name falls through to the base
        /// converter.
        /// </summary>
        public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
        {
            switch (propertyName)
            {
                case "ThreadCondition":    return mThreadTypeMap.Value;
                case "BoltType":           return mBoltMaterialMap.Value;
                case "Size":               return mBoltSizeMap.Value;
            }
            return base.EnumConverter(propertyName);
        }

        /// <summary>
        /// Write
        /// </summary>
        /// <param name="stream"></param>
        public override void Write(BinaryWriter stream)
        {
            // The stream order is: version, base fields, Name, X, Y, Size, BoltType,
            // ThreadCondition, version; Read must follow the same order.
            stream.Write(cVersion);
            base.Write(stream);
            stream.Write(Name);
            stream.Write(X);
            stream.Write(Y);
            // The enums are stored as 16-bit values, so their underlying values must fit in a
            // short, and Read casts them back from Int16.
            stream.Write((short)Size);
            stream.Write((short)BoltType);
            stream.Write((short)ThreadCondition);
            stream.Write(cVersion);
        }

        /// <summary>
        /// Read
        /// </summary>
        /// <param name="stream"></param>
        public override void Read(BinaryReader stream)
        {
            // The leading stamp is read and kept in version so that DoubleCheckVersion can compare
            // it with the trailing stamp once the fields have been read.
            int version = ReadFile.CheckVersion(stream, nameof(BoltBuilder), cVersion);
            base.Read(stream);
            Name           = stream.ReadString();
            X              = stream.ReadDouble();
            Y              = stream.ReadDouble();
            Size           = (BoltDiameter)stream.ReadInt16();
            BoltType       = (BoltMaterial)stream.ReadInt16();
            ThreadCondition= (Threads)stream.ReadInt16();
            ReadFile.DoubleCheckVersion(stream, version);
        }

    }
}
