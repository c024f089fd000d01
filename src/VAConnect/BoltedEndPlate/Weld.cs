/*
 * Describes an end-plate weld as an immutable Weld plus a mutable WeldBuilder that drives the
 * property grid and binary file reading and writing. The builder holds the editable values,
 * ToImmutable passes them through Weld's constructor assertions, and Weld.ToBuilder copies them
 * back. IsFlangeWeld is hidden from the grid and only selects the category and wording used for
 * the other properties. IsCJP hides Fexx and Size once the weld is CJP.
 */
using IXRARIX.Core.Utility;
using IXRARIX.Core.Interfaces;
using Utility = IXRARIX.Core.Utility;
using Units = IXRARIX.Core.Units;

namespace IXRARIX.VAConnect.BoltedEndPlate
{
    public class Weld : ModelObject
    {
        private readonly bool mIsFlangeWeld;
        private readonly bool mIsCJP;
        private readonly double mFexx;
        private readonly double mSize;

        public Weld ( bool selected, bool isFlangeWeld, bool isCJP, double fexx, double size )
            : base ( selected )
        {
            Debugging.AssertCondition ( fexx > 0, "fexx must be positive" );
            Debugging.AssertCondition ( size > 0, "size must be positive" );

            this.mIsFlangeWeld = isFlangeWeld;
            this.mIsCJP = isCJP;
            this.mFexx = fexx;
            this.mSize = size;
        }

        public WeldBuilder ToBuilder ()
        {
            return new WeldBuilder ( this );
        }

        public bool IsFlangeWeld
        {
            get { return mIsFlangeWeld; }
        }

        public bool IsCJP
        {
            get { return mIsCJP; }
        }

        public double Fexx
        {
            get { return mFexx; }
        }

        public double Size
        {
            get { return mSize; }
        }

        /// <summary>
        /// Only a CJP weld reports a backing weld size, which is a fixed 0.3125; for any other weld
        /// the value is null.
        /// </summary>
        public double? CJPBackingWeld
        {
            get
            {
                if ( !IsCJP )
                {
                    return null;
                }
                return 0.3125;
            }
        }

        /// <summary>
        /// CheckPositive covers Fexx and Size whether or not the weld is CJP, so a CJP weld still
        /// needs positive values even though the grid hides them.
        /// </summary>
        public override string IsValid ()
        {
            return CheckPositive (
                (Fexx, nameof ( Fexx )),
                (Size, nameof ( Size ))
                );
        }
    }

    public class WeldBuilder : Builder
    {
        private bool mIsFlangeWeld;
        private bool mIsCJP;
        private double mFexx;
        private double mSize;

        /// <summary>
        /// The defaults are a non-flange, non-CJP weld with Fexx 70 and a 0.25 leg, which satisfy
        /// the positive-value assertions in Weld's constructor.
        /// </summary>
        public WeldBuilder ()
            : base ( false )
        {
            IsFlangeWeld = false;
            IsCJP = false;
            Fexx = 70;
            Size = 0.25;
        }

        public WeldBuilder ( Weld weld )
            : base ( weld )
        {
            IsFlangeWeld = weld.IsFlangeWeld;
            IsCJP = weld.IsCJP;
            Fexx = weld.Fexx;
            Size = weld.Size;
        }

        public Weld ToImmutable ()
        {
            return new Weld (
                Selected,
                IsFlangeWeld,
                IsCJP,
                Fexx,
                Size );
        }

        [System.ComponentModel.Browsable ( false )]
        public bool IsFlangeWeld
        {
            get { return mIsFlangeWeld; }
            set { mIsFlangeWeld = value; }
        }

        [Utility.Reflection.BooleanText ( "Yes", "No" )]
        [System.ComponentModel.DisplayName ( "CJP Weld?" )]
        public bool IsCJP
        {
            get { return mIsCJP; }
            set { mIsCJP = value; }
        }

        [Utility.Reflection.Format ( Units.ETUnitFormat.NICE_UNIT, -1 )]
        [Utility.Reflection.Units ( Units.ETUnit.STRESS_UNIT, Units.ETUnitRange.POSITIVE_VALUE )]
        [System.ComponentModel.Description ( "Tensile strength of electrode material" )]
        public double Fexx
        {
            get { return mFexx; }
            set { mFexx = value; }
        }

        [Utility.Reflection.Format ( Units.ETUnitFormat.NICE_UNIT, -1 )]
        [System.ComponentModel.DisplayName ( "Nominal Size" )]
        [System.ComponentModel.Description ( "Size of each fillet weld leg" )]
        [Utility.Reflection.Units ( Units.ETUnit.LENGTH_SMALL_UNIT, Units.ETUnitRange.POSITIVE_VALUE )]
        public double Size
        {
            get { return mSize; }
            set { mSize = value; }
        }

        /// <summary>
        /// Every property of a builder falls in one category chosen by IsFlangeWeld.
        /// StiffenerWeldBuilder overrides this with its own labels.
        /// </summary>
        public override string Category ( string propertyName )
        {
            return IsFlangeWeld
                ? "Flange Welds"
                : "Web Weld";
        }

        public override string Description ( string propertyName )
        {
            switch ( propertyName )
            {
                case nameof ( IsCJP ):
                    {
                        return (
                            "Is the beam " + (IsFlangeWeld ? "flange" : "web") + "-to-end plate weld CJP?"
                            );
                    }
                default:
                    {
                        return base.Description ( propertyName );
                    }
            }
        }

        /// <summary>
        /// A CJP weld hides Fexx and Size. They are still stored, written and validated.
        /// </summary>
        public override bool Visible ( string propertyName, string categoryName )
        {
            switch ( propertyName )
            {
                case nameof ( Fexx ):
                case nameof ( Size ):
                    {
                        return !IsCJP;
                    }
                default:
                    {
                        return base.Visible ( propertyName, categoryName );
                    }
            }
        }

        /// <summary>
        /// The fields are written between two copies of the version tag, in the order IsFlangeWeld,
        /// IsCJP, Fexx, Size. Read must take them back in that same order.
        /// </summary>
        public override void Write ( System.IO.BinaryWriter stream )
        {
            stream.Write ( 20200316 );

            base.Write ( stream );
            stream.Write ( IsFlangeWeld );
            stream.Write ( IsCJP );
            stream.Write ( Fexx );
            stream.Write ( Size );

            stream.Write ( 20200316 );
        }

        public override void Read ( System.IO.BinaryReader stream )
        {
            // The leading tag is compared with this class's tag before the fields are read, and
            // the trailing tag is compared with it afterwards.
            int version = ReadFile.CheckVersion ( stream, "WeldBuilder", 20200316 );

            base.Read ( stream );
            IsFlangeWeld = stream.ReadBoolean ();
            IsCJP = stream.ReadBoolean ();
            Fexx = stream.ReadDouble ();
            Size = stream.ReadDouble ();

            ReadFile.DoubleCheckVersion ( stream, version );
        }
    }
}
