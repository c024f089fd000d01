/*
 * Holds the editable, attribute-annotated properties of a shear tab plate and its bolt group, and
 * converts between them and an immutable ShearTab. One constructor fills defaults from
 * ShearTabPreferences and fixed geometry. The other copies an existing ShearTab, and ToImmutable
 * builds a new ShearTab from the current values. Plate height and width are never stored; they are
 * recomputed from the bolt layout on each read. Write and Read move the fields in one fixed order
 * between version markers, and Read fills defaults for the column fields when an older stream
 * lacks them.
 */
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using System.ComponentModel;

namespace IXRARIX.VAConnect.ShearTab
{
    public class ShearTabBuilder : Builder, IBuildSteel
    {
        private string _name;

        private double _a;

        private double _ev;

        private double _eh;

        private double _t;

        private double _fy;

        private double _fu;

        /// <summary>
        /// Number of bolt rows; it is filled from the bolt group's CountY and feeds
        /// ShearTab.CalcHeight through PlateHeight.
        /// </summary>
        private int _boltCount;

        private double _boltSpacing;

        /// <summary>
        /// Number of bolt columns; it is filled from CountX, and when it is 1, Visible hides the
        /// column spacing.
        /// </summary>
        private int _boltColumnCount;

        private double _boltColumnSpacing;

        /// <summary>
        /// Typical bolt of the group. ToImmutable calls into it, so it must be set before
        /// conversion; both constructors and Read set it.
        /// </summary>
        private BoltBuilder _Bolt;

        [Category("Shear Tab")]
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Category("Shear Tab")]
        [Description("Horizontal distance from support to the first bolt line")]
        [DisplayName("a")]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        public double A
        {
            get
            {
                return _a;
            }
            set
            {
                _a = value;
            }
        }

        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [DisplayName("Ev")]
        [Description("Bolt vertical edge distance")]
        [Category("Shear Tab")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double Ev
        {
            get
            {
                return _ev;
            }
            set
            {
                _ev = value;
            }
        }

        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Description("Bolt horizontal edge distance")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [DisplayName("Eh")]
        [Category("Shear Tab")]
        public double Eh
        {
            get
            {
                return _eh;
            }
            set
            {
                _eh = value;
            }
        }

        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Description("Thickness of the plate")]
        [DisplayName("Thickness")]
        [Category("Shear Tab")]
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

        /// <summary>
        /// Has no backing field, so changing Ev, BoltCount or BoltSpacing changes it at once, and
        /// Write does not store it. InitializeTab in ShearTabXML compares it with the beam's T
        /// dimension.
        /// </summary>
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Description("Plate height, calculated to fit other specified values")]
        [DisplayName("Plate Height")]
        [Category("Shear Tab")]
        public double PlateHeight => ShearTab.CalcHeight(Ev, BoltCount, BoltSpacing);

        /// <summary>
        /// Recomputed on each read from A, Eh and the column count and spacing; it has no setter
        /// and is not serialized.
        /// </summary>
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Description("Plate width, calculated to fit other specified values")]
        [DisplayName("Plate Width")]
        [Category("Shear Tab")]
        public double PlateWidth => ShearTab.CalcWidth(A, Eh, BoltColumnCount, BoltColumnSpacing);

        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Description("Yield stress of the plate")]
        [DisplayName("Fy")]
        [Category("Shear Tab")]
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
        [Description("Ultimate stress of the plate")]
        [Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Category("Shear Tab")]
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
        /// Returns the constant text "Show" and has no setter, so it stores nothing per tab.
        /// </summary>
        [DialogControl]
        [Description("Pick a steel material from the material database.")]
        [Category("Shear Tab")]
        [DisplayName("Material Database")]
        public string MaterialDatabaseDialog => "Show";

        [IntValueRange(12, 2)]
        [Description("Number of bolt rows in the connection")]
        [Category("Bolt Group: Shear Tab")]
        [DisplayName("Row Count")]
        public int BoltCount
        {
            get
            {
                return _boltCount;
            }
            set
            {
                _boltCount = value;
            }
        }

        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Description("Vertical center-to-center spacing between each bolt")]
        [Category("Bolt Group: Shear Tab")]
        [DisplayName("Row Spacing")]
        public double BoltSpacing
        {
            get
            {
                return _boltSpacing;
            }
            set
            {
                _boltSpacing = value;
            }
        }

        [Description("Number of bolt columns in the connection")]
        [IntValueRange(2, 1)]
        [Category("Bolt Group: Shear Tab")]
        [DisplayName("Column Count")]
        public int BoltColumnCount
        {
            get
            {
                return _boltColumnCount;
            }
            set
            {
                _boltColumnCount = value;
            }
        }

        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [DisplayName("Column Spacing")]
        [Description("Horizontal center-to-center spacing between each bolt")]
        [Category("Bolt Group: Shear Tab")]
        public double BoltColumnSpacing
        {
            get
            {
                return _boltColumnSpacing;
            }
            set
            {
                _boltColumnSpacing = value;
            }
        }

        public BoltBuilder Bolt
        {
            get
            {
                return _Bolt;
            }
            set
            {
                _Bolt = value;
            }
        }

        /// <summary>
        /// Takes thickness and stresses from preferences and uses fixed geometry: two rows 3.0
        /// apart with 1.5 edge distances, one column, and a default bolt. With one column,
        /// BoltColumnSpacing is still 3.0 but Visible hides it.
        /// </summary>
        public ShearTabBuilder() : base(false)
        {

            Name = "Shear Tab";
            Thickness = ShearTabPreferences.TabThickness.DoubleValue;
            Fy = ShearTabPreferences.TabFy.DoubleValue;
            Fu = ShearTabPreferences.TabFu.DoubleValue;
            A = 2.0;
            Ev = 1.5;
            Eh = 1.5;
            BoltCount = 2;
            BoltSpacing = 3.0;
            BoltColumnCount = 1;
            BoltColumnSpacing = 3.0;
            Bolt = new BoltBuilder();
        }

        /// <summary>
        /// Copies every value from an existing tab so that ToImmutable can rebuild an equal one.
        /// The bolt group's Y count and spacing become the rows, and its X count and spacing become
        /// the columns.
        /// </summary>
        public ShearTabBuilder(ShearTab tab) : base(tab)

        {
            Name = tab.Name;
            Thickness = tab.Thickness;
            Fy = tab.Fy;
            Fu = tab.Fu;
            A = tab.A;
            Ev = tab.Ev;
            Eh = tab.Eh;
            BoltCount = tab.Bolts.CountY;
            BoltSpacing = tab.Bolts.SpacingY;
            BoltColumnCount = tab.Bolts.CountX;
            BoltColumnSpacing = tab.Bolts.SpacingX;
            Bolt = new BoltBuilder(tab.Bolts.Typical);
        }

        /// <summary>
        /// Passes the values in the ShearTab constructor's argument order, with Selected taken from
        /// the base builder and the bolt converted through its own ToImmutable. Bolt must not be
        /// null at this point.
        /// </summary>
        public ShearTab ToImmutable()
        {
            return new ShearTab(Selected, Name, Thickness, Fy, Fu, A, Ev, Eh, BoltCount, BoltSpacing, BoltColumnCount, BoltColumnSpacing, Bolt.ToImmutable());
        }

        /// <summary>
        /// Column spacing is shown only with two or more columns; every other property follows the
        /// base rule.
        /// </summary>
        public override bool Visible(string propertyName, string categoryName)
        {
            if (propertyName == "BoltColumnSpacing")
            {
                return BoltColumnCount > 1;
            }
            return base.Visible(propertyName, categoryName);
        }

        /// <summary>
        /// Writes the version marker before and after the payload. The field order here is the
        /// order Read consumes, so a field added here must be read at the same place in Read.
        /// </summary>
        public override void Write(System.IO.BinaryWriter stream)
        {
            stream.Write(20231208);
            base.Write(stream);
            stream.Write(Name);
            stream.Write(Thickness);
            stream.Write(Fy);
            stream.Write(Fu);
            stream.Write(A);
            stream.Write(Ev);
            stream.Write(Eh);
            stream.Write(BoltCount);
            stream.Write(BoltSpacing);
            stream.Write(BoltColumnCount);
            stream.Write(BoltColumnSpacing);
            // The bolt writes its own block after all plate fields, so Read builds a BoltBuilder
            // and reads it last.
            Bolt.Write(stream);
            stream.Write(20231208);
        }

        public override void Read(System.IO.BinaryReader stream)
        {
            // The returned version decides below whether the column fields are present in the
            // stream.
            int version = IXRARIX.Core.Interfaces.ReadFile.CheckVersion(stream, "ShearTabBuilder", 20231208);
            base.Read(stream);
            Name = stream.ReadString();
            Thickness = stream.ReadDouble();
            Fy = stream.ReadDouble();
            Fu = stream.ReadDouble();
            A = stream.ReadDouble();
            Ev = stream.ReadDouble();
            Eh = stream.ReadDouble();
            BoltCount = stream.ReadInt32();
            BoltSpacing = stream.ReadDouble();
            // Streams with a version below the current marker carry no column data, so one column
            // and 3.0 spacing are used, matching the default constructor. Reading these fields
            // only when present keeps the bolt block aligned.
            BoltColumnCount = ((version >= 20231208) ? stream.ReadInt32() : 1);
            BoltColumnSpacing = ((version >= 20231208) ? stream.ReadDouble() : 3.0);
            // A fresh BoltBuilder replaces any existing one before its block is read.
            Bolt = new BoltBuilder();
            Bolt.Read(stream);
            // Checks the end of the block against the version read at the start, pairing with the
            // trailing marker that Write emits.
            IXRARIX.Core.Interfaces.ReadFile.DoubleCheckVersion(stream, version);
        }
    }
}
