/*
 * Builds a column splice model from an XML file. It reads the upper and lower column sections and
 * their materials, then derives a default flange plate with a two-row bolt group sized from the
 * upper column. Each step returns a Return, and the first error message stops the read and is
 * returned in place of a model. The built model's IsValid is checked last. Reaction direction
 * names map to global degrees of freedom, and unknown names give null.
 */
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Data.Materials;
using IXRARIX.Data.Shapes.Database;
using System;
using System.Xml.Linq;

namespace IXRARIX.VAConnect.ColumnSplice
{
    public class ColumnSpliceXML : XMLReader
    {

        public ColumnSpliceXML(string xmlFilePath, LoadManager lcManager)
               : base(lcManager, xmlFilePath, "ColumnSpliceProject", "ConnectionReactions")
        { }

        protected override Return<IModel> ReadConnection(XElement project)
        {
            var m = new ModelBuilder();

            // Without a Connection element, the builder's default model is built and validated as
            // it is.
            XElement? connection = project?.Element("Connection");
            if (connection != null)
            {
                string? name = connection.Element("Name")?.Value;

                // The upper column is read before the plate because the plate takes its width,
                // thickness and material from it.
                Return<UpperColumnBuilder> upper = ReadColumn<UpperColumnBuilder>(connection, isUpper: true);
                if (upper.Error != null)
                {
                    return upper.Error;
                }

                m.UpperColumn = upper;

                Return<LowerColumnBuilder> lower = ReadColumn<LowerColumnBuilder>(connection, isUpper: false);
                if (lower.Error != null)
                {
                    return lower.Error;
                }

                m.LowerColumn = lower;

                Return<FlangePlateBuilder> flange = InitializeFlangePlate(m.UpperColumn);
                if (flange.Error != null)
                {
                    return flange.Error;
                }

                // Replaces the plate builder wholesale, so the Name read above is set on it.
                m.FlangePlate = flange;
                // The name from the XML replaces the plate's name only when the element is
                // present.
                if (name != null)
                {
                    m.FlangePlate.Name = name;
                }
            }

            var built = m.ToImmutable();

            // IsValid returns null for a valid model; otherwise its message becomes the error.
            string? error = built.IsValid();
            if (error != null)
            {
                return error;
            }

            return built;
        }

        private static Return<T> ReadColumn<T>(XElement connection, bool isUpper)
            where T : BeamBuilder, new()
        {
            string name = isUpper ? "UpperColumn" : "LowerColumn";
            // Either column, the upper one included, gets a default builder with no error when its
            // element is absent.
            XElement? element = connection?.Element(name);
            if (element == null)
            {
                // Lower Column is optional, so it may not exist
                return new T();
            }

            T builder = new T();

            XElement? shape = element.Element("ConnectionShape");
            if (shape == null)
            {
                return "The XML file did not contain a definition for the member cross-section.";
            }

            try
            {
                // Any parse failure in this block throws and is caught below, where it becomes an
                // error message.
                builder.Depth = shape.ParseDouble("Depth");
                builder.WebThickness = shape.ParseDouble("WebThickness");
                builder.FlangeThickness = shape.ParseDouble("FlangeThickness");
                builder.FlangeWidth = shape.ParseDouble("FlangeWidth");

                var shapeName = shape.ParseString("ShapeName");
                // GetT uses the Depth and FlangeThickness set just above, so those assignments
                // must come first.
                builder.TDimension = GetT(shapeName, builder.Depth, builder.FlangeThickness);
            }
            catch (Exception e)
            {
                return "The XML file did not have valid data for the member cross-section. Details: " + e.Message;
            }

            Return<(double Fy, double Fu)> mat = ReadMaterial(element);
            if (mat.Error != null)
            {
                return mat.Error;
            }
            (builder.Fy, builder.Fu) = mat.Item;

            return builder;
        }

        private static double GetT(string shapeName, double d, double tf)
        {
            double t = tf;
            if (ShapeDatabase.DB.FindShape(shapeName, true, true) is Data.Shapes.I_IShape I)
            {
                t = I.Kdes;
            }

            return d - 2 * t;
        }
        private static Return<(double Fy, double Fu)> ReadMaterial(XElement? element)
        {
            XElement? material = element?.Element("Material");
            if (material == null)
            {
                return "The XML is missing a material definition";
            }

            try
            {
                double fy = material.ParseDouble("Fy");

                // Fu is not stored in the XML file anymore; lookup from MaterialDatabase
                string name = material.ParseString("Name");
                // When the name is not in the database, Fu falls back to Fy; for example, Fy 50
                // with an unknown name gives Fu 50.
                double fu = MaterialDatabase.DB.FromShortName<Steel>(name)?.Fu ?? fy;

                // Both values must be positive, whether Fu came from the database or from the
                // fallback.
                if (fy <= 0 || fu <= 0)
                {
                    return "The material definition is invalid.";
                }

                return (fy, fu);
            }
            catch (Exception e)
            {
                return "The XML contained an invalid material. Details: " + e.Message;
            }
        }

        private static Return<FlangePlateBuilder> InitializeFlangePlate(UpperColumnBuilder upperColumn)
        {
            // This is a default bolt, so the hole diameter used below comes from the default D0750
            // size.
            var bolt = new BoltBuilder();

            // Plate width is 1" narrower than upper flange width
            double width = upperColumn.FlangeWidth - 1;

            // The gauge is the plate width less one hole diameter, capped at 5.5. For example, a
            // 12 flange gives width 11 and gauge min(11 - h, 5.5) = 5.5 for any hole h under 5.5.
            double gauge = Math.Min(width - bolt.HoleDiameter, 5.5);

            // When the cap does not apply, this fails whenever the plate width is under two hole
            // diameters, since width - h < h.
            if (gauge < (bolt.HoleDiameter))
            {
                return "Upper column is not wide enough to support a splice plate.";
            }

            // The plate copies its thickness, Fy and Fu from the upper column. The bolt group uses
            // fixed row values and the same gauge for both the upper and lower bolts.
            var flange = new FlangePlateBuilder()
            {
                LengthX = width,
                Thickness = upperColumn.FlangeThickness,
                Fy = upperColumn.Fy,
                Fu = upperColumn.Fu,
                BoltGroup = new BoltGroupBuilder()
                {
                    NRows = 2,
                    RowSpacing = 3,
                    InnerRowOffset = 1.75,
                    OuterRowEdgeDistance = 1.5,
                    UpperGauge = gauge,
                    LowerGauge = gauge,
                    Typical = bolt
                }
            };

            return flange;
        }
        /// <summary>
        /// Only Mx is mapped among the moments; My, Mz and any other string give null.
        /// </summary>
        protected override GlobalDOF? ReadReactionDOF(string direction) => direction switch
        {
            "Fx" => GlobalDOF.DX,
            "Fy" => GlobalDOF.DY,
            "Fz" => GlobalDOF.DZ,
            "Mx" => GlobalDOF.RX,
            _ => null
        };

    } // IXRARIX.VAConnect.ColumnSplice.ColumnSpliceXML

} // IXRARIX.VAConnect.ColumnSplice
