/*
 * Holds one anchor's settings in public fields and reads its tabulated sizes from one of three
 * static tables, chosen by anchorType. All three tables have 21 rows, so the same diameterIndex
 * addresses each of them, and changing anchorType alone keeps the index in range. GetDiameter,
 * GetArea and GetBearingArea all go through GetProperties and then index by diameterIndex.
 * GetBearingArea also picks a column by nut type. Where that entry is zero, it returns a small
 * positive value and sets a flag instead.
 */
using System;
using System.Linq;
using IXRARIX.VAConnect.BasePlate;

namespace IXRARIX.VAConnect
{
    public class AnchorBoltClass
    {
        /// <summary>
        /// One row of a size table: a diameter, Ase, and one bearing-area column for each nut
        /// shape.
        /// </summary>
        struct Properties
        {
            public readonly double Diameter;
            public readonly double Ase;
            public readonly double Abrg_Square;
            public readonly double Abrg_HeavySquare;
            public readonly double Abrg_Hex;
            public readonly double Abrg_HeavyHex;

            /// <summary>
            /// Used by the bolt and rod tables, where each nut shape has its own column; a 0.0 in a
            /// column marks a size and nut combination with no tabulated value.
            /// </summary>
            public Properties(double diam,
                double ase,
                double abrgsq,
                double abrghsq,
                double abrghex,
                double abrghvhex)
            {
                this.Diameter = diam;
                this.Ase = ase;
                this.Abrg_Square = abrgsq;
                this.Abrg_HeavySquare = abrghsq;
                this.Abrg_Hex = abrghex;
                this.Abrg_HeavyHex = abrghvhex;
            }

            /// <summary>
            /// Used by the stud table: copies the one bearing value into all four nut columns, so
            /// the row gives the same result whichever column is read.
            /// </summary>
            public Properties(double diam,
                double ase,
                double abrgsq)
            {
                this.Diameter = diam;
                this.Ase = ase;
                this.Abrg_Square = abrgsq;
                this.Abrg_HeavySquare = abrgsq;
                this.Abrg_Hex = abrgsq;
                this.Abrg_HeavyHex = abrgsq;
            }
        }

        /// <summary>
        /// Every Abrg_HeavySquare entry here is 0.0, so a HeavySquare nut on a headed bolt is
        /// flagged by GetBearingArea at every size. From index 11 up, only the HeavyHex column has
        /// values.
        /// </summary>
        private static Properties[] BoltProperties = new Properties[]
        {
            new Properties( .25,    .032, 0.092, 0.0, .117,      0.0 ),
            new Properties( .375,   .078, 0.206, 0.0, .164,      0.0 ),
            new Properties( .5,     .142, 0.366, 0.0, .291,      0.467 ),
            new Properties( .625,   .226, 0.572, 0.0, .454,      0.671 ),
            new Properties( .75,    .334, 0.824, 0.0, .654,      0.911 ),
            new Properties( .875,   .462, 1.121, 0.0, .891,      1.188 ),
            new Properties( 1.0,    .606, 1.465, 0.0, 1.163,     1.501 ),
            new Properties( 1.125,  .763, 1.854, 0.0, 1.472,     1.851 ),
            new Properties( 1.25,   .969, 2.228, 0.0, 1.817,     2.237 ),
            new Properties( 1.375,  1.16, 2.769, 0.0, 2.199,     2.659 ),
            new Properties( 1.5,    1.41, 3.295, 0.0, 2.617,     3.118 ),
            new Properties( 1.75,   1.90, 0.0, 0.0,   3.562,     4.144 ),
            new Properties( 2.0,    2.50, 0.0, 0.0,   4.653,     5.316 ),
            new Properties( 2.25,   3.25, 0.0, 0.0,   0.0,       6.633 ),
            new Properties( 2.5,    4.00, 0.0, 0.0,   0.0,       8.095 ),
            new Properties( 2.75,   4.93, 0.0, 0.0,   0.0,       9.703 ),
            new Properties( 3.0,    5.97, 0.0, 0.0,   0.0,       11.456 ),
            new Properties( 3.25,   7.10, 0.0, 0.0,   0.0,       13.355 ),
            new Properties( 3.5,    8.33, 0.0, 0.0,   0.0,       15.399 ),
            new Properties( 3.75,   9.66, 0.0, 0.0,   0.0,       17.588 ),
            new Properties( 4.0,   11.10, 0.0, 0.0,   0.0,       19.923  ),
        };

        /// <summary>
        /// Shared by ThreadedRod and HookedBolt. From index 11 up, only the HeavyHex column is
        /// filled, so the other nut types are flagged there.
        /// </summary>
        private static Properties[] RodProperties = new Properties[]
        {
            new Properties( 0.250, .032, 0.142, 0.201, .117,  0.167  ),
            new Properties( 0.375, .078, 0.280, 0.362, .164,  0.299  ),
            new Properties( 0.500, .142, 0.464, 0.569, .291,  0.467  ),
            new Properties( 0.625, .226, 0.693, 0.822, .454,  0.671  ),
            new Properties( 0.750, .334, 0.824, 1.121, .654,  0.911  ),
            new Properties( 0.875, .462, 1.121, 1.465, .891,  1.188  ),
            new Properties( 1.000, .606, 1.465, 1.855, 1.163, 1.501  ),
            new Properties( 1.125, .763, 1.854, 2.291, 1.472, 1.851  ),
            new Properties( 1.250, .969, 2.288, 2.773, 1.817, 2.237  ),
            new Properties( 1.375, 1.16, 2.769, 3.300, 2.199, 2.659  ),
            new Properties( 1.500, 1.41, 3.295, 3.873, 2.617, 3.118  ),
            new Properties( 1.75,  1.90, 0.0, 0.0,     0.0,   4.144  ),
            new Properties( 2.00,  2.50, 0.0, 0.0,     0.0,   5.316  ),
            new Properties( 2.25,  3.25, 0.0, 0.0,     0.0,   6.633  ),
            new Properties( 2.50,  4.00, 0.0, 0.0,     0.0,   8.095  ),
            new Properties( 2.75,  4.93, 0.0, 0.0,     0.0,   9.703  ),
            new Properties( 3.00,  5.97, 0.0, 0.0,     0.0,   11.456  ),
            new Properties( 3.25,  7.10, 0.0, 0.0,     0.0,   13.355  ),
            new Properties( 3.50,  8.33, 0.0, 0.0,     0.0,   15.399  ),
            new Properties( 3.75,  9.66, 0.0, 0.0,     0.0,   17.588  ),
            new Properties( 4.0,  11.10, 0.0, 0.0,     0.0,  19.923  )
        };

        /// <summary>
        /// Only indexes 0 to 6 hold data. The all-zero rows pad the table to 21 entries so it lines
        /// up with the other two tables. Differences such as 0.540-0.393 are evaluated at compile
        /// time, here to 0.147.
        /// </summary>
        private static Properties[] StudProperties = new Properties[]
        {
            new Properties( 0.250, .049,    0.540-0.393), new Properties( 0.375, .110,    0.873-0.542), 
            new Properties( 0.500, .196,    0.589      ), new Properties( 0.625, .307,    1.813-0.893), 
            new Properties( 0.750, .442,    0.785      ), new Properties( 0.875, .601,    0.884      ), 
            new Properties( 1.000, .785,    1.289      ), new Properties(     0,   0,        0       ), 
            new Properties(     0,   0,        0       ), new Properties(     0,   0,        0       ), 
            new Properties(     0,   0,        0       ), new Properties(     0,   0,        0       ), 
            new Properties(     0,   0,        0       ), new Properties(     0,   0,        0       ), 
            new Properties(     0,   0,        0       ), new Properties(     0,   0,        0       ), 
            new Properties(     0,   0,        0       ), new Properties(     0,   0,        0       ), 
            new Properties(     0,   0,        0       ), new Properties(     0,   0,        0       ), 
            new Properties(     0,   0,        0       ),
        };

        /// <summary>
        /// Row index into whichever table GetProperties returns; the valid range is 0 to 20, and
        /// any other value throws IndexOutOfRangeException in the getters.
        /// </summary>
        public int diameterIndex;
        public AnchorType anchorType;
        public NutType nutType;
        public double embedDepth;
        public double hookLength;
        public double fu;
        public double fy;
        public bool ductileSteel;
        public bool anchorsWelded;
        public bool groutPads;
        public double WeldedPlateThickness;

        /// <summary>
        /// Initial values copied into the public fields by the constructor.
        /// </summary>
        private double iniEmbedDepth;
        private double iniHookLength;
        private double iniTensileStrength;
        private double iniYieldStrength;

        /// <summary>
        /// Defaults give a headed bolt at index 0 with a square nut, which is diameter 0.25 and
        /// Abrg_Square 0.092. ductileSteel is not set, so it keeps the bool default, false.
        /// </summary>
        public AnchorBoltClass()
        {
            iniEmbedDepth = 8;
            iniHookLength = 3;
            iniTensileStrength = 58;
            iniYieldStrength = 36;

            this.diameterIndex = 0;
            this.anchorType = AnchorType.HeadedBolt;
            this.nutType = NutType.Square;
            this.embedDepth = iniEmbedDepth;
            this.hookLength = iniHookLength;
            this.fu = iniTensileStrength;
            this.fy = iniYieldStrength;
            this.anchorsWelded = false;
            this.groutPads = false;
            this.WeldedPlateThickness = 0.0;
        }

        public string anchorTypeName
        {
            get
            {
                // Returned unchanged when anchorType is not found in Utilities.AnchorTypes.
                string str = "error";
                // Filters the list down to entries equal to the current type; the first match
                // supplies the display name.
                var selected = Utilities.AnchorTypes.Where(s => s == this.anchorType);
                if (selected != null && selected.Count() > 0)
                {
                    str = Utilities.Name(selected.First());
                }
                return str;
            }
        }

        public bool IsAnchorHooked()
        {
            return this.anchorType == AnchorType.HookedBolt;
        }

        public bool IsHeadedStud()
        {
            return this.anchorType == AnchorType.HeadedStud;
        }

        /// <summary>
        /// ThreadedRod and HookedBolt share RodProperties. Any AnchorType value not listed falls
        /// back to BoltProperties.
        /// </summary>
        private Properties[] GetProperties()
        {
            switch (this.anchorType)
            {
                case AnchorType.ThreadedRod:
                    return AnchorBoltClass.RodProperties;
                case AnchorType.HeadedBolt:
                    return AnchorBoltClass.BoltProperties;
                case AnchorType.HeadedStud:
                    return AnchorBoltClass.StudProperties;
                case AnchorType.HookedBolt:
                    return AnchorBoltClass.RodProperties;
                default:
                    return AnchorBoltClass.BoltProperties;
            }
        }

        public double GetDiameter()
        {
            return GetProperties()[this.diameterIndex].Diameter;
        }

        public double GetArea()
        {
            return GetProperties()[this.diameterIndex].Ase;
        }

        /// <summary>
        /// Reads the column for the nut type from the row at diameterIndex. For example, a headed
        /// bolt at index 2 with a Hex nut returns 0.291 and leaves the flag false.
        /// </summary>
        public double GetBearingArea(out bool badBearingArea)
        {
            badBearingArea = false;
            double value = 0.0;
            // Studs ignore nutType. Their rows hold the same value in every column, so Abrg_Square
            // is read.
            if (this.IsHeadedStud())
            {
                value = GetProperties()[this.diameterIndex].Abrg_Square;
            }
            else
            {
                switch (this.nutType)
                {
                    case NutType.HeavyHex:
                        value = GetProperties()[this.diameterIndex].Abrg_HeavyHex;
                        break;
                    case NutType.HeavySquare:
                        value = GetProperties()[this.diameterIndex].Abrg_HeavySquare;
                        break;
                    case NutType.Hex:
                        value = GetProperties()[this.diameterIndex].Abrg_Hex;
                        break;
                    case NutType.Square:
                    // Any nutType not listed reads the Square column.
                    default:
                        value = GetProperties()[this.diameterIndex].Abrg_Square;
                        break;
                }
            }
            // A zero entry means no tabulated value for this size and nut. For example, a headed
            // bolt at index 0 with a HeavyHex nut reads 0.0, and so does a stud at index 7.
            if (Core.Utility.DoubleUtility.IsZero(value))
            {
                badBearingArea = true;
                // Returning a small positive value rather than zero lets callers that divide by
                // this area keep running; they must check badBearingArea to know the value is not
                // tabulated.
                value = 0.001;
            }
            return value;
        }
    }
}
