/*
 * Builds a bolted end plate model from an XML project file. Beam and column sections and materials
 * are read from the file, and an end plate, bolt group and two welds are derived from the beam
 * using fixed proportions. Each reading step returns either a value or an error message, and the
 * first error stops the read and is passed back. ReadReactionDOF maps the XML direction names of
 * the reactions to global degrees of freedom.
 */
namespace IXRARIX.VAConnect.BoltedEndPlate
{
    using System;
    using System.Xml.Linq;
    using IXRARIX.Core;
    using IXRARIX.Core.Engineering;
    using IXRARIX.Core.Interfaces;
    using IXRARIX.Core.Utility;
    using IXRARIX.Data.Materials;
    using IXRARIX.Data.Shapes;
    using IXRARIX.Data.Shapes.Database;

    public class BEPXML : XMLReader
    {
        public BEPXML(string xmlFilePath, LoadManager lcManager) :
            base(lcManager, xmlFilePath, "BoltedEndPlateProject", "ConnectionReactions")
        {
        }

        protected override Return<IModel> ReadConnection(XElement project)
        {
            var builder = new ModelBuilder();

            // If the project or its Connection element is absent, the default builder is validated
            // and returned unchanged.
            var connection = project?.Element("Connection");
            if (connection != null)
            {
                var name = connection.Element("Name")?.Value;

                var builderBeam = ReadBeamOrColumn<BeamBuilder>(connection);
                if (builderBeam.Error != null)
                    return builderBeam.Error;

                builder.Beam = builderBeam;

                // The column uses the same reader, which works because ColumnBuilder must derive
                // from BeamBuilder, as the type constraint requires.
                var builderColumn = ReadBeamOrColumn<ColumnBuilder>(connection);
                if (builderColumn.Error != null)
                    return builderColumn.Error;

                builder.Column = builderColumn;

                // The plate and bolt group are sized from the beam, so the beam must be read
                // first.
                var builderEP = InitializeEndPlate(builder.Beam);
                if (builderEP.Error != null)
                    return builderEP.Error;

                builder.EndPlate = builderEP;
                // The name goes on the plate derived from the beam, which replaces the default one.
                if (name != null)
                    builder.EndPlate.Name = name;

                var builderBGroup = InitializeBoltGroup(builder.Beam);
                if (builderBGroup.Error != null)
                    return builderBGroup.Error;

                builder.BoltGroup = builderBGroup;

                // Both welds start as CJP; the weld preferences are not consulted here.
                builder.FlangeWeld = new WeldBuilder { IsFlangeWeld = true, IsCJP = true };
                builder.WebWeld = new WeldBuilder { IsFlangeWeld = false, IsCJP = true };
            }

            var model = builder.ToImmutable();
            // IsValid returns a message when the model is invalid and null otherwise.
            if (model.IsValid() is var msg && msg != null)
                return msg;

            return model;
        }

        private static Return<T> ReadBeamOrColumn<T>(XElement connection) where T : BeamBuilder, new()
        {
            // The element name follows the builder type: "Beam" for BeamBuilder and "Column" for
            // any other type.
            var type = typeof(T) == typeof(BeamBuilder) ? "Beam" : "Column";

            var element = connection?.Element(type);
            // A member absent from the file gives a default builder, not an error.
            if (element == null)
                return new T();

            var builder = new T();

            var sect = element.Element("ConnectionShape");
            if (sect == null)
                return "The XML file did not contain a definition for the member cross-section.";

            try
            {
                builder.Depth = sect.ParseDouble("Depth");
                builder.WebThickness = sect.ParseDouble("WebThickness");
                builder.FlangeThickness = sect.ParseDouble("FlangeThickness");
                builder.FlangeWidth = sect.ParseDouble("FlangeWidth");
                var name = sect.ParseString("ShapeName", false);
                // The T dimension needs depth and flange thickness, so both are parsed first.
                builder.TDimension = GetT(name, builder.Depth, builder.FlangeThickness);
            }
            catch (Exception e)
            {
                return "The XML file did not have valid data for the member cross-section. Details: " +
                       e.Message;
            }

            var material = ReadMaterial(element);
            if (material.Error != null)
                return material.Error;

            (builder.Fy, builder.Fu) = material.Item;

            return builder;
        }

        /// <summary>
        /// Returns the depth minus twice the shape's Kdes. If the named shape is not found or is
        /// not an I-shape, the flange thickness is used instead of Kdes. For example, d = 18 and
        /// Kdes = 1.0 give 16.
        /// </summary>
        private static double GetT(string shapeName, double d, double tf)
        {
            double TWithFilletRadius()
            {
                if (ShapeDatabase.DB.FindShape(shapeName, true, true) is I_IShape shape)
                    return shape.Kdes;

                return tf;
            }

            return d - 2.0 * TWithFilletRadius();
        }

        private static Return<(double, double)> ReadMaterial(XElement element)
        {
            var material = element?.Element("Material");
            if (material == null)
                return "The XML is missing a material definition";

            try
            {
                var fy = material.ParseDouble("Fy");

                var name = material.ParseString("Name", false);
                // An unknown material name makes Fu fall back to Fy.
                var fu = MaterialDatabase.DB.FromShortName<Steel>(name)?.Fu ?? fy;
                if (fy <= 0 || fu <= 0)
                    return "The material definition is invalid.";

                return (fy, fu);
            }
            catch (Exception e)
            {
                return "The XML contained an invalid material. Details: " + e.Message;
            }
        }

        private static Return<EndPlateBuilder> InitializeEndPlate(BeamBuilder builderBeam)
        {
            // The plate is the flange width plus 1 wide and the depth plus 7 long, and is as thick
            // as the flange. For example, a beam 7.5 wide and 18 deep gives a plate of 8.5 by 25.
            return new EndPlateBuilder
            {
                LengthX = builderBeam.FlangeWidth + 2.0 * 0.5,
                LengthY = builderBeam.Depth + 2 * 2 + 3,
                Thickness = builderBeam.FlangeThickness,
                Fy = builderBeam.Fy,
                Fu = builderBeam.Fu
            };
        }

        private Return<BoltGroupBuilder> InitializeBoltGroup(BeamBuilder builderBeam)
        {
            // Gauge is the flange width minus 1.5 bolt diameters, capped at 5.5. For a 7.5 flange
            // and a 0.75 diameter, that is min(6.375, 5.5) = 5.5. Pitch is 4 plus the flange
            // thickness. CenterY is half of depth minus flange thickness, which is 8.75 for d = 18
            // and tf = 0.5.
            return new BoltGroupBuilder
            {
                Typical = new BoltBuilder { Size = BoltDiameter.D0750, BoltType = BoltMaterial.Group150 },
                Gauge = Math.Min(builderBeam.FlangeWidth - 1.5 * BoltUtilities.Diameter(BoltDiameter.D0750), 5.5),
                Pitch = 2 * 2 + builderBeam.FlangeThickness,
                CenterY = 0.5 * (builderBeam.Depth - builderBeam.FlangeThickness)
            };
        }

        /// <summary>
        /// Only the shear and moment reactions are recognized; any other name returns null.
        /// </summary>
        protected override GlobalDOF? ReadReactionDOF(string direction)
        {
            switch (direction)
            {
                case "FShear": return GlobalDOF.DY;
                case "FMoment": return GlobalDOF.RZ;
                default: return null;
            }
        }
    }
}
