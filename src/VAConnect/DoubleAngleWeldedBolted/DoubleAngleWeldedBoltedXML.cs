/*
 * Reads a double-angle welded-bolted connection project from XML and turns it into a validated
 * immutable model. ReadConnection takes the Connection element and reads the beam, then the
 * support, then builds default angles checked against the beam's T dimension. It stops at the
 * first failure, because each helper returns its message as the Error of its Return. The beam and
 * support readers both parse their cross-section and then share ReadMaterial for Fy and Fu. Of the
 * reaction directions, only "FShear" is mapped, to DY.
 */
using System;
using System.Xml.Linq;

using IXRARIX.Core.Engineering;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Data.Shapes;
using IXRARIX.Data.Shapes.Database;

namespace IXRARIX.VAConnect.DoubleAngleWeldedBolted
{
    public class DoubleAngleWeldedBoltedXML : XMLReader
    {
        /// <summary>
        /// Fixes the root and reaction element names for this connection type; the protected
        /// constructor lets a subclass supply its own tags.
        /// </summary>
        public DoubleAngleWeldedBoltedXML(string xmlFilePath, LoadManager lcManager)
            : this(lcManager, xmlFilePath, "DoubleAngleWeldedBoltedProject", "ConnectionReactions") { }

        protected DoubleAngleWeldedBoltedXML(LoadManager lcManager, string filePath, string projectTag, string reactionTag)
            : base(lcManager, filePath, projectTag, reactionTag) { }

        /// <summary>
        /// A missing Connection element skips every reader and leaves the builder at its defaults,
        /// so model.IsValid alone decides the outcome.
        /// </summary>
        protected override Return<IModel> ReadConnection(XElement project)
        {
            var builder = new ModelBuilder();
            var connection = project?.Element("Connection");

            if (connection != null)
            {
                var nameElem = connection.Element("Name");
                var name = nameElem?.Value;

                var beamData = ReadBeam(connection);

                if (beamData.Error != null)
                {
                    return beamData.Error;
                }

                builder.Beam = beamData;

                var supportData = ReadSupport(connection);

                if (supportData.Error != null)
                {
                    return supportData.Error;
                }

                builder.Support = supportData;
                // The angle defaults depend on the T dimension computed while reading the beam, so
                // the beam must be read before this call.
                var angleData = InitializeDoubleAngle(builder.Beam.TDimension);

                if (angleData.Error != null)
                {
                    return angleData.Error;
                }

                builder.DoubleAngle = angleData;

                // An absent Name element keeps the builder's default angle name rather than
                // clearing it.
                if (name != null)
                {
                    builder.DoubleAngle.Name = name;
                }
            }

            // Validation runs on the immutable model after every part is assembled, so checks
            // spanning beam, support and angles happen here.
            var model = builder.ToImmutable();
            var errMsg = model.IsValid();

            if (errMsg != null)
            {
                return errMsg;
            }

            return model;
        }


        /// <summary>
        /// A missing Beam element yields an empty builder without error, but a Beam element without
        /// ConnectionShape is rejected.
        /// </summary>
        protected static Return<CopedBeamBuilder> ReadBeam(XElement connection)
        {
            var beamElem = connection?.Element("Beam");

            if (beamElem == null)
            {
                return new CopedBeamBuilder();
            }

            var builder = new CopedBeamBuilder();
            var shape = beamElem.Element("ConnectionShape");

            if (shape == null)
            {
                return "The XML file did not contain a definition for the beam cross-section.";
            }

            // Any parse failure inside this block, including a failed shape lookup in GetT, is
            // turned into a message rather than thrown.
            try
            {
                builder.Depth = XML.ParseDouble(shape, nameof(builder.Depth));
                builder.WebThickness = XML.ParseDouble(shape, nameof(builder.WebThickness));
                builder.FlangeThickness = XML.ParseDouble(shape, nameof(builder.FlangeThickness));
                builder.FlangeWidth = XML.ParseDouble(shape, nameof(builder.FlangeWidth));
                var shapeName = XML.ParseString(shape, "ShapeName", false);
                builder.TDimension = GetT(shapeName, builder.Depth, builder.FlangeThickness);
            }

            catch (Exception ex)
            {
                return "The XML file did not have valid data for the beam cross-section. Details: " + ex.Message;
            }

            var data = ReadMaterial(beamElem);

            if (data.Error != null)
            {
                return data.Error;
            }

            (builder.Fy, builder.Fu) = data.Item;

            return builder;
        }

        /// <summary>
        /// Computes T as depth minus twice kdes; for example d = 18 and kdes = 1.0 give T = 16.
        /// </summary>
        private static double GetT(string shapeName, double d, double tf)
        {
            // Uses the database kdes for I-shapes and channels, and falls back to the flange
            // thickness for any other or unmatched shape.
            double GetKdes()
            {
                var tDim = ShapeDatabase.DB.FindShape(shapeName, true, true);

                switch (tDim)
                {
                    case I_IShape s:
                        return s.Kdes;
                    case IChannel s:
                        return s.Kdes;
                    default:
                        return tf;
                }
            }

            return d - 2 * GetKdes();
        }


        /// <summary>
        /// As with the beam, a missing Support element yields an empty builder, while a present one
        /// must have an orientation, a shape, a thickness and a material.
        /// </summary>
        protected static Return<SupportBuilder> ReadSupport(XElement connection)
        {
            var supportElem = connection?.Element("Support");

            if (supportElem == null)
            {
                return new SupportBuilder();
            }

            var setWeak = ReadSetWeak(supportElem);

            if (setWeak.Error != null)
            {
                return setWeak.Error;
            }

            var shape = supportElem.Element("ConnectionShape");

            if (shape == null)
            {
                return "The XML file did not contain a definition for the support cross-section.";
            }

            // The orientation picks which thickness element is read: weak-axis supports use
            // WeakConnectionT and strong-axis supports use StrongConnectionT.
            var thickness = XML.ParseNullDouble(shape, setWeak ? "WeakConnectionT" : "StrongConnectionT");

            if (thickness == null)
            {
                return "The support definition was missing a thickness.";
            }

            // Zero and negative thicknesses are rejected along with missing ones.
            if (thickness <= 0)
            {
                return "The support thickness was invalid.";
            }

            var data = ReadMaterial(supportElem);

            if (data.Error != null)
            {
                return data.Error;
            }

            (double fy, double fu) = data.Item;

            return new SupportBuilder
            {
                Thickness = thickness.Value,
                Fy = fy,
                Fu = fu
            };
        }

        /// <summary>
        /// Matching is case-insensitive, so "weak", "Weak" and "WEAK" all mean weak-axis; any other
        /// text is an error.
        /// </summary>
        private static Return<bool> ReadSetWeak(XElement support)
        {
            var orientation = support.Element("SupportMemberAxisConnection");

            if (orientation?.Value == null)
            {
                return "XML file was missing the support orientation";
            }

            switch (orientation.Value.ToUpperInvariant())
            {
                case "WEAK":
                    return true;
                case "STRONG":
                    return false;
                default:
                    return "Unknown support orientation";
            }
        }

        /// <summary>
        /// Starts from the builder's default angle and checks it against the beam's T dimension.
        /// </summary>
        protected static Return<DoubleAngleWeldedBoltedBuilder> InitializeDoubleAngle(double tDim)
        {
            var builder = new DoubleAngleWeldedBoltedBuilder();

            // When T is shorter than the default angle length, the code switches to half-inch
            // bolts, two rows at 1.5 spacing and a 0.875 edge distance, then rechecks AngleLength
            // after those changes.
            if (tDim < builder.AngleLength)
            {
                builder.Bolt.Size = BoltDiameter.D0500;
                builder.BoltRowCount = 2;
                builder.BoltRowSpacing = 1.5;
                builder.Ev = 0.875;

                if (tDim < builder.AngleLength)
                {
                    return "Beam's T dimension is too small for a double angle bolted connection.";
                }
            }

            return builder;
        }

        /// <summary>
        /// Fy comes from the XML, while Fu is looked up by the material's short name.
        /// </summary>
        private static Return<(double fy, double fu)> ReadMaterial(XElement element)
        {
            var material = element?.Element("Material");

            if (material == null)
            {
                return "The XML is missing a material definition";
            }

            try
            {
                var fy = XML.ParseDouble(material, "Fy");
                var matName = XML.ParseString(material, "Name", false);
                var matDef = Data.Materials.MaterialDatabase.DB.FromShortName<Data.Materials.Steel>(matName);
                // An unknown material name falls back to Fu = Fy, so Fy = 50 with an unlisted name
                // gives Fu = 50.
                var fu = matDef?.Fu ?? fy;

                if (fy <= 0 || fu <= 0)
                {
                    return "The material definition is invalid.";
                }

                return (fy, fu);
            }

            catch (Exception ex)
            {
                return "The XML contained an invalid material. " + "Details: " + ex.Message;
            }
        }

        /// <summary>
        /// Only the "FShear" reaction maps to a degree of freedom; every other direction returns
        /// null.
        /// </summary>
        protected override GlobalDOF? ReadReactionDOF(string direction)
        {
            if (direction == "FShear")
            {
                return GlobalDOF.DY;
            }

            return null;
        }
    }
}
