/*
 * Maps the BoltDiameter, BoltMaterial and Threads enums to inch diameters and display text, and
 * exposes the list of values of each enum. The size, material and thread lists are built once, on
 * first use. Diameter is the single lookup into the size table. Closest, Name and the filter build
 * on it or on the list. When BoltDiameter gains a member, it needs a table entry too, or Diameter
 * throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Units;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;

namespace IXRARIX.VAConnect
{
    public static class BoltUtilities
    {
        /// <summary>
        /// Nominal diameter of each BoltDiameter member. Diameter reads only this table, so each
        /// member needs an entry here.
        /// </summary>
        private static readonly IReadOnlyDictionary<BoltDiameter, double> mBoltDiameterMap = new Dictionary<BoltDiameter, double>
        {
            { BoltDiameter.D0250, 0.250 },
            { BoltDiameter.D0375, 0.375 },
            { BoltDiameter.D0500, 0.500 },
            { BoltDiameter.D0625, 0.625 },
            { BoltDiameter.D0750, 0.750 },
            { BoltDiameter.D0875, 0.875 },
            { BoltDiameter.D1000, 1.000 },
            { BoltDiameter.D1125, 1.125 },
            { BoltDiameter.D1250, 1.250 },
            { BoltDiameter.D1375, 1.375 },
            { BoltDiameter.D1500, 1.500 },
            { BoltDiameter.D1750, 1.750 },
            { BoltDiameter.D2000, 2.000 },
            { BoltDiameter.D2250, 2.250 },
            { BoltDiameter.D2500, 2.500 },
            { BoltDiameter.D2750, 2.750 },
            { BoltDiameter.D3000, 3.000 },
            { BoltDiameter.D3250, 3.250 },
            { BoltDiameter.D3500, 3.500 },
            { BoltDiameter.D3750, 3.750 },
            { BoltDiameter.D4000, 4.000 },
        };

        /// <summary>
        /// Filled from the enum's values on first access, then reused for every later read of
        /// BoltSizes, FilteredSizes and Closest.
        /// </summary>
        private static readonly Lazy<IReadOnlyList<BoltDiameter>> mBoltSizes = EnumHelpers.BuildLazyCollection<BoltDiameter>();
        public static IReadOnlyList<BoltDiameter> BoltSizes => mBoltSizes.Value;

        /// <summary>
        /// Compares the underlying enum values, not the mapped diameters, so the result follows the
        /// enum's numeric order. It returns a new list on each call.
        /// </summary>
        public static IReadOnlyList<BoltDiameter> FilteredSizes(BoltDiameter maxDia) =>
            mBoltSizes.Value.Where(b => b <= maxDia).ToList();

        public static double Diameter(this BoltDiameter boltDia)
        {
            // A member with no table entry fails loudly here, rather than going on with a made-up
            // diameter.
            if (!mBoltDiameterMap.ContainsKey(boltDia))
                throw new IXRARIXException("Added a new value to BoltDiameter");
            return mBoltDiameterMap[boltDia];
        }

        /// <summary>
        /// Returns the first size whose diameter is within the model's length tolerance of the
        /// input. If no size matches, FirstOrDefault yields default(BoltDiameter) instead of
        /// throwing.
        /// </summary>
        public static BoltDiameter Closest(double diameter) =>
            BoltSizes.FirstOrDefault(d => d.Diameter().EqualsWithTolerance(diameter, fw_unit_model.mModel.ToleranceLength(0)));

        /// <summary>
        /// Shows at least two decimal places even when the unit display setting is 0 or 1, so 0.250
        /// keeps both digits.
        /// </summary>
        public static string Name(this BoltDiameter boltDia) =>
            Unit.show(ETUnit.LENGTH_SMALL_UNIT, (Diameter(boltDia)), ETUnitFormat.NICE_UNIT, Math.Max(Unit.DisplayDecimalPlaces, 2), ETShowUnit.SHOW_UNIT);

        private static readonly Lazy<IReadOnlyList<BoltMaterial>> mBoltMaterials = EnumHelpers.BuildLazyCollection<BoltMaterial>(true);
        public static IReadOnlyList<BoltMaterial> BoltMaterials => mBoltMaterials.Value;

        public static string Name(this BoltMaterial boltMat)
        {
            // Four groups get fixed labels; any other material falls back to its generic nice
            // name.
            switch (boltMat)
            {
                case BoltMaterial.Group120: return "Group 120";
                case BoltMaterial.Group150: return "Group 150";
                case BoltMaterial.Group200: return "Group 200";
                case BoltMaterial.Group144: return "Group 144";
                default: return boltMat.GetNiceName();
            }
        }

        private static readonly Lazy<IReadOnlyList<Threads>> mThreadTypes = EnumHelpers.BuildLazyCollection<Threads>();
        public static IReadOnlyList<Threads> ThreadTypes => mThreadTypes.Value;
        public static string Name(this Threads threadType) => threadType.GetNiceName();

        public static string DescriptiveName(this Threads threadType)
        {
            // Only N and X are handled; any other value throws ArgumentOutOfRangeException.
            switch (threadType)
            {
                case Threads.N: return "Included";
                case Threads.X: return "Excluded";
                default: throw new ArgumentOutOfRangeException(nameof(threadType), threadType, null);
            }
        }
    }
}
