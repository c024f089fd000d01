/*
 * Holds one editable bolt for a property grid, whose attributes set the labels, units and text
 * shown. ToImmutable creates a WoodBolt placed at (X, Y, 0). Dr and Dh are worked out from Size
 * each time they are read, so they are never stored or written. The Size dropdown takes its names
 * from a lazy map of filtered bolt sizes. Write and Read store the same fields in the same order,
 * wrapped in version markers, with Size saved as its integer value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;

namespace IXRARIX.VAConnect.Wood.BoltedShear
{
    public class WoodBoltBuilder : Builder
    {
        /// <summary>
        /// Built on first use, when EnumConverter is asked about Size.
        /// </summary>
        private readonly Lazy<IReadOnlyDictionary<string, Enum>> mBoltSizeMap;

        public WoodBoltBuilder() : base(false)
        {
            // The size list comes from BoltUtilities.FilteredSizes with BoltDiameter.D1000, and
            // each entry is named by BoltUtilities.Name.
            mBoltSizeMap = UIObject.MakeLazyMap<BoltDiameter>(BoltUtilities.FilteredSizes(BoltDiameter.D1000), b => BoltUtilities.Name(b));
            Name = "Bolt";
            IsDoubleShear = false;
            Size = BoltDiameter.D0750;
            UseRootDiameter = false;
            // When a ModelBuilder creates this bolt, its initializer replaces these values with
            // the preference values.
            Fyb = 45.0;
            X = 0.0;
            Y = 0.0;
        }

        public WoodBoltBuilder(WoodBolt b) : base(b)
        {
            mBoltSizeMap = UIObject.MakeLazyMap<BoltDiameter>(BoltUtilities.FilteredSizes(BoltDiameter.D1000), d => BoltUtilities.Name(d));
            Name = b.Name;
            IsDoubleShear = b.IsDoubleShear;
            Size = b.Size;
            UseRootDiameter = b.UseRootDiameter;
            Fyb = b.Fyb;
            X = b.X;
            Y = b.Y;
        }

        public WoodBolt ToImmutable()
        {
            // The bolt position always has Z equal to 0.
            return new WoodBolt(Selected, Name, IsDoubleShear, Size, UseRootDiameter, Fyb, new ImmutablePoint3D(X, Y, 0.0));
        }

        [Browsable(false)]
        public string Name { get; set; }

        [Description("Are the bolts loaded in double shear?")]
        [BooleanText("Yes", "No")]
        [DisplayName("In Double Shear?")]
        public bool IsDoubleShear { get; set; }

        [Description("The nominal bolt diameter")]
        [DisplayName("Diameter")]
        public BoltDiameter Size { get; set; }

        [IXRARIX.Core.Utility.Reflection.Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Description("The bolt root diameter, per NDS Appendix L: Table L1")]
        [DisplayName("Root Diameter")]
        public double Dr
        {
            // Read only and follows Size; whether calculations use it depends on UseRootDiameter.
            get { return IXRARIX.VAConnect.Design.Wood.NDS.RootDiameter(Size); }
        }

        [BooleanText("Yes", "No")]
        [DisplayName("Use Root Diameter?")]
        [Description("Should the root diameter be used for calculations?")]
        public bool UseRootDiameter { get; set; }

        [IXRARIX.Core.Utility.Reflection.Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [DisplayName("Hole Diameter")]
        [Description("The bolt hole diameter, per NDS 12.1.3.2")]
        public double Dh
        {
            // Also follows Size, so changing Size changes the hole diameter shown.
            get { return IXRARIX.VAConnect.Design.Wood.NDS.BoltHoleDiameter(Size); }
        }

        [IXRARIX.Core.Utility.Reflection.Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [DisplayName("Bending Yield Strength")]
        [Description("The dowel bending yield strength.")]
        public double Fyb { get; set; }

        [Browsable(false)]
        public double X { get; set; }

        [Browsable(false)]
        public double Y { get; set; }

        public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
        {
            // Only Size uses the filtered name map; every other property goes to the base
            // converter.
            if (propertyName == "Size")
            {
                return mBoltSizeMap.Value;
            }
            return base.EnumConverter(propertyName);
        }

        public override string Category(string propertyName)
        {
            // Every property, whatever its name, is grouped under one category.
            return "Bolt Group";
        }

        public override void Write(BinaryWriter stream)
        {
            stream.Write(20200220);
            base.Write(stream);
            stream.Write(Name);
            stream.Write(IsDoubleShear);
            // The enum is stored as an int, so the numeric values of BoltDiameter must stay the
            // same for saved files to load.
            stream.Write((int)Size);
            stream.Write(UseRootDiameter);
            stream.Write(Fyb);
            stream.Write(X);
            stream.Write(Y);
            stream.Write(20200220);
        }

        public override void Read(BinaryReader stream)
        {
            int version = ReadFile.CheckVersion(stream, "WoodBoltBuilder", 20200220);
            base.Read(stream);
            Name = stream.ReadString();
            IsDoubleShear = stream.ReadBoolean();
            // The int is cast back without a range check, so a value that is not a defined size
            // loads as an unnamed enum value.
            Size = (BoltDiameter)stream.ReadInt32();
            UseRootDiameter = stream.ReadBoolean();
            Fyb = stream.ReadDouble();
            X = stream.ReadDouble();
            Y = stream.ReadDouble();
            ReadFile.DoubleCheckVersion(stream, version);
        }
    }
}
