/*
 * Reads a base plate project from XML into a Model. ReadConnection builds it in a fixed chain: the
 * column is read first, the plate is sized from the column, the pedestal from the plate, the plate
 * is then centred on the pedestal, and the anchorage embed is clipped to the pedestal thickness.
 * Any step that fails ends the read early with its error message. The finished model must pass
 * IsValid before it is returned. The class also maps reaction labels to degrees of freedom and
 * switches FEA on in the settings when the loads call for it.
 */
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Utility;
using IXRARIX.Data.Shapes.Parametric;
using System.Linq;
using System.Xml.Linq;

#nullable enable

namespace IXRARIX.VAConnect.BasePlate
{
    public class BasePlateXML : XMLReader
    {
        public BasePlateXML(string xmlFilePath, LoadManager lcManager) : base(lcManager, xmlFilePath, "BasePlateProject", "ColumnReactions") { }

        protected override ProjectSettings DefaultSettings() => BasePlateSettings.Default;

        protected override Return<IModel> ReadConnection(XElement basePlateProject)
        {
            Debugging.AssertObject(basePlateProject, "the basePlateProject XElement should not be null in ModifyConnection");
            XElement? connection = basePlateProject.Element("Connection");
            // A missing Connection element is not an error; the preferred model is returned in its
            // place.
            if (connection == null)
                return Model.Preferred();
            ModelBuilder builder = new ModelBuilder();

            Return<ColumnBuilder> column = ReadColumn(connection);
            if (column.Error != null)
                return column.Error;
            builder.Column = column;

            Return<BasePlateBuilder> plate = DefaultBasePlate(connection, column);
            if (plate.Error != null)
                return plate.Error;
            builder.Plate = plate;

            Return<PedestalBuilder> pedestal = ReadPedestal(connection, plate);
            if (pedestal.Error != null)
                return pedestal.Error;
            builder.Pedestal = pedestal;

            // The centre is half of the pedestal size; a 26 by 28 pedestal gives a centre of 13,
            // 14. This has to run after ReadPedestal, because the pedestal size is itself derived
            // from the plate.
            builder.Plate.CenterX = builder.Pedestal.X / 2;
            builder.Plate.CenterY = builder.Pedestal.Y / 2;

            Return<AnchorageBuilder> anchorage = ReadAnchorage(pedestal.Item.T);
            if (anchorage.Error != null)
                return anchorage.Error;
            builder.Anchorage = anchorage;

            // Validation happens only once every part is built, so a bad part is reported through
            // the model's IsValid message.
            Model mod = builder.ToImmutable();
            string? valid = mod.IsValid();
            if (valid != null)
                return valid;
            return mod;
        }

        #region Column

        private Return<ColumnBuilder> ReadColumn(XElement connection)
        {
            Debugging.AssertObject(connection, "connection should not be null in ReadColumn function");
            XElement? cElement = connection.Element("Column");
            // A missing Column element falls back to a default column, but a Column element
            // without ConnectionShape is reported as an error.
            if (cElement == null)
                return new ColumnBuilder();
            XElement? columnProps = cElement?.Element("ConnectionShape");
            if (columnProps == null)
                return "The XML file did not contain a definition for the column shape.";

            try
            {
                // The match is exact and case-sensitive. A missing ShapeType gives null and lands
                // in the default error case. For rectangle and tube shapes, Depth comes from
                // YDimension and Width from XDimension.
                string? ct = columnProps.Element("ShapeType")?.Value;
                switch (ct)
                {
                    case "IBEAM":
                        return new ColumnBuilder
                        {
                            Type = ColumnType.IBEAM,
                            Depth = columnProps.ParseDouble("Depth"),
                            Width = columnProps.ParseDouble("FlangeWidth"),
                            WebThickness = columnProps.ParseDouble("WebThickness"),
                            FlangeThickness = columnProps.ParseDouble("FlangeThickness"),
                        };
                    case "RECTANGLE":
                    case "TUBE":
                        return new ColumnBuilder
                        {
                            Type = ColumnType.RECTANGLE,
                            Depth = columnProps.ParseDouble("YDimension"),
                            Width = columnProps.ParseDouble("XDimension"),
                        };
                    case "CIRCLE":
                    case "PIPE":
                        return new ColumnBuilder
                        {
                            Type = ColumnType.ROUND,
                            Diameter = columnProps.ParseDouble("Diameter"),
                        };
                    default:
                        return "The XML file did not contain a valid column type.";
                }
            }
            catch (System.Exception exc)
            {
                // Any exception thrown while parsing the shape values, such as a missing or
                // malformed number, is turned into a message carrying the exception text.
                return "The XML file did not have the correct column shape parameters. Details: " + exc.Message;
            }
        }
        #endregion
        #region Base Plate

        /// <summary>
        /// Only the name comes from the XML. The size is the column plus 6 in each direction: a
        /// width of 8 and a depth of 10 give a 14 by 16 plate. For a round column both sides use
        /// Depth, so the plate is square.
        /// </summary>
        private static Return<BasePlateBuilder> DefaultBasePlate(XElement connection, ColumnBuilder column)
        {
            Debugging.AssertObject(connection, "connection sent to ReadBasePlate");
            Debugging.AssertObject(column, "column sent to ReadBasePlate");

            BasePlateBuilder result = new BasePlateBuilder
            {
                Name = connection.ParseString("Name", true) ?? "Base Plate",
            };

            double colDepth = column.Type == ColumnType.ROUND ? column.Depth : column.Width;

            result.LengthX = colDepth + 6;
            result.LengthY = column.Depth + 6;

            return result;
        }
        #endregion
        #region Pedestal

        /// <summary>
        /// Each side is 12 more than the plate, so a 14 by 16 plate gives a 26 by 28 pedestal. The
        /// initializer replaces the constructor's preference-based concrete strength and 24
        /// thickness with fixed values. Cracking and the grout settings keep their preference
        /// values.
        /// </summary>
        private static Return<PedestalBuilder> ReadPedestal(XElement connection, BasePlateBuilder plate)
        {
            Debugging.AssertObject(connection, "connection should not be null in ReadPedestal function");

            PedestalBuilder result = new PedestalBuilder
            {
                X = plate.LengthX + 12,
                Y = plate.LengthY + 12,
                T = 24.0,
                Concrete = 3.0,
            };

            // default to the min dimensions just outside the bearing area
            // default thickness = 24
            XElement? vfPedestal = connection.Element("VFPedestal");
            if (vfPedestal != null)
            {
                // A missing Fc falls back to 3.0. A thickness is taken only when it exceeds 5.0: a
                // value of 4 leaves the default of 24 in place.
                result.Concrete = vfPedestal.ParseNullDouble("Fc") ?? 3.0;
                double? t = vfPedestal.ParseNullDouble("Thickness");
                if (t.HasValue && t.Value > 5.0)
                    result.T = t.Value;
            }

            return result;
        }
        #endregion
        #region Anchorage

        /// <summary>
        /// The anchorage comes entirely from builder defaults; only the embed is adjusted. When it
        /// reaches or exceeds the pedestal thickness it becomes thickness minus 1, so a thickness
        /// of 24 with an embed of 24 or 30 gives 23.
        /// </summary>
        private static Return<AnchorageBuilder> ReadAnchorage(double pedetalT)
        {
            AnchorageBuilder result = new AnchorageBuilder();
            if (result.Bolt.Embed >= pedetalT)
                result.Bolt.Embed = pedetalT - 1;
            return result;
        }
        #endregion

        #region Load Code
        // This is fragile because it relies on a specific string being passed in.
        protected override GlobalDOF? ReadReactionDOF(string direction)
        {
            // Any label outside these five, including Mz or a different letter case, returns null,
            // the default for GlobalDOF?.
            switch (direction)
            {
                case "Fx": return GlobalDOF.DX;
                case "Fy": return GlobalDOF.DY;
                case "Fz": return GlobalDOF.DZ;
                case "Mx": return GlobalDOF.RX;
                case "My": return GlobalDOF.RY;
                default: return default;
            }
        }

        protected override Return<ProjectSettings> ReadSettings(XElement project)
        {
            // Takes the base settings and then turns FEA on when any connection load has moments
            // about both axes or counts as a brace.
            Return<ProjectSettings> result = base.ReadSettings(project);
            // if at least one of the loads has Mx and My, or is a brace
            if (mLoadManager.ConnectionLoads.Any(l => WillComputeFrom(l) || IsBrace(l)))
            {
                BasePlateSettings.BPBuilder pd = ((BasePlateSettings)result).ToBPBuilder();
                pd.FEA = true;
                return pd.ToImmutable();
            }
            return result;
        }

        /// <summary>
        /// True only when both moments are nonzero; Mx = 5 with My = 0 gives false.
        /// </summary>
        internal static bool WillComputeFrom(ConnectionLoad l) => DoubleUtility.NotZero(l.Mx) && DoubleUtility.NotZero(l.My);

        /// <summary>
        /// Needs positive Fz and at least one nonzero moment, so a load with Fz = 10, Mx = 5 and My
        /// = 0 counts here even though WillComputeFrom rejects it.
        /// </summary>
        internal static bool IsBrace(ConnectionLoad l) => l.Fz > 0 && (DoubleUtility.NotZero(l.Mx) || DoubleUtility.NotZero(l.My));
        #endregion
    }
}
