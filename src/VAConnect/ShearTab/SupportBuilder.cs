/*
 * Holds editable thickness and steel stresses for the support that the shear tab attaches to. It
 * converts them to an immutable Support and serializes them as a binary block between version
 * markers. The default constructor takes its thickness from the shear tab preference and uses
 * fixed stresses of 50 and 65, while the other constructor copies an existing Support.
 */
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using System.ComponentModel;
using System.IO;

namespace IXRARIX.VAConnect.ShearTab
{
    public class SupportBuilder : Builder, IBuildSteel
    {
        private double _t;

        private double _fy;

        private double _fu;

        [DisplayName("Thickness")]
        [Category("Support Element")]
        [Description("Thickness of the plate")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        public double Thickness
        {
            get
            {
                return _t;
            }
            set
            {
                _t = value;
            }
        }

        [Category("Support Element")]
        [DisplayName("Fy")]
        [Description("Yield stress of the beam")]
        [Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        public double Fy
        {
            get
            {
                return _fy;
            }
            set
            {
                _fy = value;
            }
        }

        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [DisplayName("Fu")]
        [Description("Ultimate stress of the beam")]
        [Category("Support Element")]
        [Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double Fu
        {
            get
            {
                return _fu;
            }
            set
            {
                _fu = value;
            }
        }

        /// <summary>
        /// Returns the constant text "Show" and stores nothing.
        /// </summary>
        [Category("IXRARIX Database")]
        [DialogControl]
        [Description("Opens the IXRARIX Material Database")]
        [DisplayName("Select a Material")]
        public string MaterialDatabaseDialog => "Show";

        /// <summary>
        /// Thickness uses the tab thickness preference rather than a separate support setting, so
        /// the support and the tab start with equal thickness.
        /// </summary>
        public SupportBuilder() : base(false)

        {
            Thickness = ShearTabPreferences.TabThickness.DoubleValue;
            Fy = 50.0;
            Fu = 65.0;
        }

        public SupportBuilder(Support support) : base(support)

        {
            Thickness = support.Thickness;
            Fy = support.Fy;
            Fu = support.Fu;
        }

        /// <summary>
        /// Selected comes from the base builder, and the other values are passed in the Support
        /// constructor's order.
        /// </summary>
        public Support ToImmutable()
        {
            return new Support(base.Selected, Thickness, Fy, Fu);
        }

        /// <summary>
        /// Thickness, Fy and Fu are written between two copies of the version marker, in the order
        /// that Read consumes them.
        /// </summary>
        public override void Write(BinaryWriter stream)
        {
            stream.Write(20181226);
            base.Write(stream);
            stream.Write(Thickness);
            stream.Write(Fy);
            stream.Write(Fu);
            stream.Write(20181226);
        }

        /// <summary>
        /// This block has one layout, so no field depends on the version; DoubleCheckVersion pairs
        /// with the trailing marker.
        /// </summary>
        public override void Read(BinaryReader stream)
        {
            int version = ReadFile.CheckVersion(stream, "SupportBuilder", 20181226);
            base.Read(stream);
            Thickness = stream.ReadDouble();
            Fy = stream.ReadDouble();
            Fu = stream.ReadDouble();
            ReadFile.DoubleCheckVersion(stream, version);
        }
    }
}
