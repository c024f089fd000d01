/*
 * Editable form of the seismic load-combination criteria: the SDS value, the design category, the
 * Type 5 flag, the Rho and Omega factors for each axis, and the vertical direction. It is created
 * with defaults or copied from an immutable CombinationCriteria, edited through its attributed
 * properties, and turned back into an immutable object by ToImmutable. Visible and EnumConverter
 * shape how the property grid shows it. Write and Read save and restore the same fields in one
 * fixed order, between version markers.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using IXRARIX.Data.Load;

namespace IXRARIX.VAConnect
{
    public class CombinationCriteriaBuilder : UIObject
    {
        private const int version_num = 20200213;

        private double mSDS;
        private SeismicDesignCategory mSDC;
        private bool mType5;
        private double mRhoX;
        private double mRhoY;
        private double mRhoZ;
        private double mOmegaX;
        private double mOmegaY;
        private double mOmegaZ;
        /// <summary>
        /// Kept out of the property grid, but still copied, converted and serialized with the other
        /// fields.
        /// </summary>
        private Cartesian mVerticalDirection;
        public const string DSGNCRIT = "Design Criteria";

        //Add a single entry for each possible value you can ask for
        private static readonly Dictionary<string, System.Enum> mSDCMap = new Dictionary<string, System.Enum>
        {
            { SeismicDesignCategory.A.ToString(), SeismicDesignCategory.A },
            { SeismicDesignCategory.B.ToString(), SeismicDesignCategory.B },
            { SeismicDesignCategory.C.ToString(), SeismicDesignCategory.C },
            { SeismicDesignCategory.D.ToString(), SeismicDesignCategory.D },
            { SeismicDesignCategory.E.ToString(), SeismicDesignCategory.E },
            { SeismicDesignCategory.F.ToString(), SeismicDesignCategory.F },
        };

        public CombinationCriteriaBuilder()
        {
            // Gives a usable criteria object before any input. The chained assignment sets all six
            // Rho and Omega factors to 1.0.
            SDS = 0.15;
            SDC = SeismicDesignCategory.A;
            Type5 = false;
            RhoX = RhoY = RhoZ = OmegaX = OmegaY = OmegaZ = 1.0;
            VerticalDirection = Cartesian.Z;
        }

        /// <summary>
        /// Copies all ten values from the immutable object. Together with ToImmutable, this lets an
        /// edit round trip without losing any field.
        /// </summary>
        public CombinationCriteriaBuilder(CombinationCriteria    c)
        {
            SDS = c.SDS;
            SDC = c.SeismicDesignCategory;
            Type5 = c.Type5Irregularity;
            RhoX = c.RhoX;
            RhoY = c.RhoY;
            RhoZ = c.RhoZ;
            OmegaX = c.OmegaX;
            OmegaY = c.OmegaY;
            OmegaZ = c.OmegaZ;
            VerticalDirection = c.VerticalDirection;
        }

        /// <summary>
        /// The arguments must stay in the order of the CombinationCriteria constructor, because the
        /// three Rho and three Omega doubles could be swapped without a compile error.
        /// </summary>
        public CombinationCriteria ToImmutable() => new CombinationCriteria(
            SDS, SDC, Type5,
            RhoX, RhoY, RhoZ,
            OmegaX, OmegaY, OmegaZ, VerticalDirection
            );

        /// <summary>
        /// Category, DisplayName, Units and Description drive how the property grid groups, labels
        /// and formats this value. The same pattern repeats on the properties below.
        /// </summary>
        [Category(DSGNCRIT)]
        [DisplayName("SDS")]
        [Units(ETUnit.UNITLESS_UNIT)]
        [Description("The design spectral response acceleration at short periods as defined by the ASCE 7-10")]
        public double SDS
        {
            get => mSDS;
            set => mSDS = value;
        }

        [Category(DSGNCRIT)]
        [Description("Seismic design category for the project as defined by ASCE 7-10")]
        public SeismicDesignCategory SDC
        {
            get => mSDC;
            set => mSDC = value;
        }

        [Category(DSGNCRIT)]
        [DisplayName("Type 5 Irregularity?")]
        [Description("Horizontal irregularity as defined in Table 12.3-1 ASCE 7-10")]
        public bool Type5
        {
            get => mType5;
            set => mType5 = value;
        }

        [Category(DSGNCRIT)]
        [DisplayName("Rho X")]
        [Units(ETUnit.UNITLESS_UNIT)]
        [Description("Redundancy factor for the x-direction")]
        public double RhoX
        {
            get => mRhoX;
            set => mRhoX = value;
        }

        [Category(DSGNCRIT)]
        [DisplayName("Rho Y")]
        [Units(ETUnit.UNITLESS_UNIT)]
        [Description("Redundancy factor for the y-direction")]
        public double RhoY
        {
            get => mRhoY;
            set => mRhoY = value;
        }

        [Category(DSGNCRIT)]
        [DisplayName("Rho Z")]
        [Description("Redundancy factor for the z-direction")]
        [Units(ETUnit.UNITLESS_UNIT)]
        public double RhoZ
        {
            get => mRhoZ;
            set => mRhoZ = value;
        }

        [Category(DSGNCRIT)]
        [DisplayName("Omega X")]
        [Units(ETUnit.UNITLESS_UNIT)]
        [Description("Overstrength factor for the x-direction")]
        public double OmegaX
        {
            get => mOmegaX;
            set => mOmegaX = value;
        }

        [Category(DSGNCRIT)]
        [DisplayName("Omega Y")]
        [Units(ETUnit.UNITLESS_UNIT)]
        [Description("Overstrength factor for the y-direction")]
        public double OmegaY
        {
            get => mOmegaY;
            set => mOmegaY = value;
        }

        [Category(DSGNCRIT)]
        [DisplayName("Omega Z")]
        [Units(ETUnit.UNITLESS_UNIT)]
        [Description("Overstrength factor for the z-direction")]
        public double OmegaZ
        {
            get => mOmegaZ;
            set => mOmegaZ = value;
        }

        /// <summary>
        /// Direction of the gravity loads acting on this structure
        /// </summary>
        [Browsable(false)]
        public Cartesian VerticalDirection
        {
            get => mVerticalDirection;
            set => mVerticalDirection = value;
        }

        public override bool Visible(string propertyName, string categoryName)
        {
            // Type5 is shown only when the category is C. A hidden value is still kept, written
            // and passed to ToImmutable.
            if (propertyName == nameof(Type5))
                return SDC == SeismicDesignCategory.C;
            return base.Visible(propertyName, categoryName);
        }

        public override System.Collections.Generic.IReadOnlyDictionary<string, System.Enum> EnumConverter(string propertyName)
        {
            // For SDC the grid gets a map keyed by the names of categories A through F, so a
            // chosen name turns back into its enum value.
            if (propertyName == nameof(SDC))
                return mSDCMap;
            return base.EnumConverter(propertyName);
        }

        public void Write(BinaryWriter stream)
        {
            // Layout: marker, SDS, SDC as int, Type5, RhoX/Y/Z, OmegaX/Y/Z, vertical direction as
            // int, marker. Read must follow this exact order.
            stream.Write(version_num);
            stream.Write(SDS);
            stream.Write((int)SDC);
            stream.Write(Type5);
            stream.Write(RhoX);
            stream.Write(RhoY);
            stream.Write(RhoZ);
            stream.Write(OmegaX);
            stream.Write(OmegaY);
            stream.Write(OmegaZ);
            stream.Write((int)this.VerticalDirection);
            stream.Write(version_num);
        }

        public void Read(BinaryReader stream)
        {
            // Returns the version found in the stream, which decides below whether extra fields
            // are present.
            int version = ReadFile.CheckVersion(stream, nameof(CombinationCriteria), version_num);

            SDS = stream.ReadDouble();
            SDC = (SeismicDesignCategory)stream.ReadInt32();
            Type5 = stream.ReadBoolean();
            RhoX = stream.ReadDouble();
            RhoY = stream.ReadDouble();
            RhoZ = stream.ReadDouble();
            OmegaX = stream.ReadDouble();
            OmegaY = stream.ReadDouble();
            OmegaZ = stream.ReadDouble();

            // A stream with a lower version number holds two strings between the Omega factors and
            // the vertical direction. They are read and discarded to keep the stream aligned.
            if (version < version_num)
            {
                IXRARIX.Core.Interfaces.ReadFile.ReadNullString(stream);
                IXRARIX.Core.Interfaces.ReadFile.ReadNullString(stream);
            }

            VerticalDirection = (Cartesian)stream.ReadInt32();

            // The trailing marker must match the leading one, or the read fails.
            ReadFile.DoubleCheckVersion(stream, version);
        }
    }
}
