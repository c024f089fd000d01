/*
 * Holds the editable settings of one typical bolt (name, in-plane position, diameter, material
 * group and thread condition) and turns them into an immutable DesignBolt through ToImmutable,
 * while the second constructor copies them back out of an existing DesignBolt. The property
 * attributes and EnumConverter tell the property editor how to show each enum choice, using lazily
 * built maps from display name to enum value. Write and Read stream the same fields in the same
 * order between two copies of one version number, so a field added to one must be added to the
 * other at the same position.
 */
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace IXRARIX.VAConnect.DoubleAngleWeldedBolted
{
    public class BoltBuilder : Builder
    {
        private string mName;
        private double mX;
        private double mY;
        private BoltDiameter mSize;
        private BoltMaterial mBoltMaterial;
        private Threads mThreads;


        /// <summary>
        /// Static, so every BoltBuilder shares one material map and one thread map; Lazy builds
        /// each map on first use.
        /// </summary>
        private static readonly Lazy<IReadOnlyDictionary<string, Enum>> mBoltMaterialMap =
            UIObject.MakeLazyMap<BoltMaterial>(BoltUtilities.BoltMaterials, b => BoltUtilities.Name(b));

        private static readonly Lazy<IReadOnlyDictionary<string, Enum>> mThreadTypeMap =
            UIObject.MakeLazyMap<Threads>(BoltUtilities.ThreadTypes, b => BoltUtilities.Name(b));


        public BoltBuilder() : base(false)
        {
            // Unlike the material and thread maps, the size map is a per-instance field, so each
            // builder builds its own. It lists only the sizes that BoltUtilities.FilteredSizes
            // returns for D2000.
            mBoltSizeMap = UIObject.MakeLazyMap<BoltDiameter>(BoltUtilities.FilteredSizes(BoltDiameter.D2000), b => BoltUtilities.Name(b));
            Name = "bolt";
            X = 0.0;
            Y = 0.0;

            // New bolts start at D0750. Material and thread condition come from the current
            // DAWBPreferences values, so they follow whatever the preferences hold when the
            // builder is created.
            Size = BoltDiameter.D0750;
            BoltType = DAWBPreferences.BoltType.Current;
            ThreadCondition = DAWBPreferences.ThreadType.Current;
        }

        public BoltBuilder(DesignBolt bolt) : base(bolt)
        {
            mBoltSizeMap = UIObject.MakeLazyMap<BoltDiameter>(BoltUtilities.FilteredSizes(BoltDiameter.D2000), b => BoltUtilities.Name(b));
            Name = bolt.Name;
            X = bolt.Location.X;
            Y = bolt.Location.Y;
            Size = bolt.Size;
            BoltType = bolt.BoltType;
            ThreadCondition = bolt.ThreadType;
        }

        /// <summary>
        /// Gives the display-name-to-enum map for ThreadCondition, BoltType and Size. Any other
        /// property name falls through to the base class, so a new enum property needs its own case
        /// here.
        /// </summary>
        public override IReadOnlyDictionary<string,Enum> EnumConverter(string propertyName)
        {
            switch(propertyName)
            {
                case (nameof(ThreadCondition)):
                    return mThreadTypeMap.Value;
                case (nameof(BoltType)):
                    return mBoltMaterialMap.Value;
                case (nameof(Size)):
                    return mBoltSizeMap.Value;
            }

            return base.EnumConverter(propertyName);
        }

        public DesignBolt ToImmutable()
        {
            // The bolt lies in a plane, so Z is always 0.0 and only X and Y carry position.
            return new DesignBolt(Selected, Name, Size,BoltType,ThreadCondition, new ImmutablePoint3D(X, Y, 0.0));
        }

        [Browsable(false)]
        public string Name
        {
            get
            {
                return mName;
            }

            set
            {
                mName = value;
            }
        }

        /// <summary>
        /// Browsable(false) keeps X and Y out of the property grid, so users never edit the
        /// position here. It is set only from a DesignBolt or from a stream.
        /// </summary>
        [Browsable(false)]
        public double X
        {
            get
            {
                return mX;
            }

            set
            {
                mX = value;
            }
        }

        [Browsable(false)]
        public double Y
        {
            get
            {
                return mY;
            }

            set
            {
                mY = value;
            }
        }

        [DisplayName("Diameter")]
        [Description("The diameter of each anchor bolt.")]
        [Category("Typical Bolt")]
        public BoltDiameter Size
        {
            get
            {
                return mSize;
            }

            set
            {
                mSize = value;
            }
        }

        [DisplayName("Hole Diameter")]
        [Category("Typical Bolt")]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Description("Bolt hole diameter")]
        public double HoleDiameter
        {
            get
            {
                return Spec.CalcStandardHoleDiameter(Size, false);
            }
        }


        private readonly Lazy<IReadOnlyDictionary<string, Enum>> mBoltSizeMap;

        [Description("Bolt material group")]
        [DisplayName("Bolt Type")]
        [Category("Typical Bolt")]
        public BoltMaterial BoltType
        {
            get
            {
                return mBoltMaterial;
            }

            set
            {
                mBoltMaterial = value;
            }
        }

        [Description("Are the bolt threads included or exluded from the shear plane?")]
        [Category("Typical Bolt")]
        [DisplayName("Thread Condition")]
        public Threads ThreadCondition
        {
            get
            {
                return mThreads;
            }

            set
            {
                mThreads = value;
            }
        }

        /// <summary>
        /// The same integer is written first and last so that Read can confirm it reached the end
        /// of this builder's data in step.
        /// </summary>
        public override void Write(System.IO.BinaryWriter stream)
        {
            stream.Write(20181226); //12/26/2018
            base.Write(stream);


            stream.Write(Name);
            stream.Write(X);
            stream.Write(Y);
            // Enums are written as 16-bit values, so each enum value must fit in a short to
            // survive a round trip.
            stream.Write((short)Size);
            stream.Write((short)BoltType);
            stream.Write((short)ThreadCondition);
            stream.Write(20181226); //12/26/2018
        }

        /// <summary>
        /// Must read the fields in exactly the order Write wrote them. CheckVersion reads the
        /// leading number and DoubleCheckVersion compares the trailing one against it.
        /// </summary>
        public override void Read(System.IO.BinaryReader stream)
        {
            int version = ReadFile.CheckVersion(stream,"BoltBuilder",20181226);
            base.Read(stream);
            Name = stream.ReadString();

            X = stream.ReadDouble();
            Y = stream.ReadDouble();
            Size = (BoltDiameter)stream.ReadInt16();
            BoltType = (BoltMaterial)stream.ReadInt16();
            ThreadCondition = (Threads)stream.ReadInt16();
            ReadFile.DoubleCheckVersion(stream,version);
        }
    }
}
