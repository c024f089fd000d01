/*
 * Reads a shear tab connection from an XML project file into an immutable Model. ReadConnection
 * walks the Connection element and reads the beam, then the support, then sizes a default shear
 * tab against the beam's T dimension, stopping at the first error. Each reader returns a Return
 * value: a string becomes an error, while a builder or value becomes the result, and callers check
 * Error before using it. Fy for each material comes from the XML, and Fu comes from a steel
 * database lookup. Reaction directions in the file map to global degrees of freedom through
 * ReadReactionDOF.
 */
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data.Materials;
using IXRARIX.Data.Shapes;
using IXRARIX.Data.Shapes.Database;
using System;
using System.Xml.Linq;

namespace IXRARIX.VAConnect.ShearTab
{
    public class ShearTabXML : XMLReader
    {
        /// <summary>
        /// Passes "ShearTabProject" and "ShearTabReactions" as the element names the base reader
        /// works with.
        /// </summary>
        public ShearTabXML(string xmlFilePath, LoadManager lcManager)
            : this(lcManager, xmlFilePath, "ShearTabProject", "ShearTabReactions")
        {
        }

        protected ShearTabXML(LoadManager lcManager, string filePath, string projectTag, string reactionTag)
            : base(lcManager, filePath, projectTag, reactionTag)
        {
        }

        /// <summary>
        /// If the project or its Connection element is missing, the default ModelBuilder is
        /// converted as is and left to the model's IsValid check.
        /// </summary>
        protected override Return<IModel> ReadConnection(XElement project)
        {
            ModelBuilder modelBuilder = new ModelBuilder();
            XElement xElement = ((project != null) ? project.Element("Connection") : null);
            if (xElement != null)
            {
                XElement xElement2 = xElement.Element("Name");
                string text = ((xElement2 != null) ? xElement2.Value : null);
                Return<CopedBeamBuilder> @return = ReadBeam(xElement);
                if (@return.Error != null)
                {
                    return @return.Error;
                }
                modelBuilder.Beam = @return;
                Return<SupportBuilder> return2 = ReadSupport(xElement);
                if (return2.Error != null)
                {
                    return return2.Error;
                }
                modelBuilder.Support = return2;
                // The tab depends on TDimension, so the beam must be read before this step.
                Return<ShearTabBuilder> return3 = InitializeTab(modelBuilder.Beam.TDimension);
                if (return3.Error != null)
                {
                    return return3.Error;
                }
                modelBuilder.Tab = return3;
                // The name goes on the tab sized from the beam, which replaces the default one.
                if (text != null)
                {
                    modelBuilder.Tab.Name = text;
                }
            }
            // IsValid returns a message when the model is invalid, and that message becomes the
            // error result; null lets the model be returned.
            Model model = modelBuilder.ToImmutable();
            string text2 = model.IsValid();
            if (text2 != null)
            {
                return text2;
            }
            return model;
        }

        /// <summary>
        /// A missing Beam element yields a default builder, but a Beam without ConnectionShape is
        /// an error. A parse failure in the dimensions or shape name is caught and reported with
        /// the exception message, and the material is read only after the shape.
        /// </summary>
        protected static Return<CopedBeamBuilder> ReadBeam(XElement connection)
        {
            XElement xElement = ((connection != null) ? connection.Element("Beam") : null);
            if (xElement == null)
            {
                return new CopedBeamBuilder();
            }
            CopedBeamBuilder copedBeamBuilder = new CopedBeamBuilder();
            XElement xElement2 = xElement.Element("ConnectionShape");
            if (xElement2 == null)
            {
                return "The XML file did not contain a definition for the beam cross-section.";
            }
            try
            {
                copedBeamBuilder.Depth = XML.ParseDouble(xElement2, "Depth");
                copedBeamBuilder.WebThickness = XML.ParseDouble(xElement2, "WebThickness");
                copedBeamBuilder.FlangeThickness = XML.ParseDouble(xElement2, "FlangeThickness");
                copedBeamBuilder.FlangeWidth = XML.ParseDouble(xElement2, "FlangeWidth");
                string shapeName = XML.ParseString(xElement2, "ShapeName", optional: false);
                // Uses Depth and FlangeThickness, which the lines above have already parsed.
                copedBeamBuilder.TDimension = GetT(shapeName, copedBeamBuilder.Depth, copedBeamBuilder.FlangeThickness);
            }
            catch (Exception ex)
            {
                return "The XML file did not have valid data for the beam cross-section. Details: " + ex.Message;
            }
            Return<(double Fy, double Fu)> @return = ReadMaterial(xElement);
            if (@return.Error != null)
            {
                return @return.Error;
            }
            (double, double) item = @return;
            copedBeamBuilder.Fy = item.Item1;
            copedBeamBuilder.Fu = item.Item2;
            return copedBeamBuilder;
        }

        /// <summary>
        /// T is the depth minus twice the shape's Kdes when the name matches an I-shape or channel,
        /// and otherwise the depth minus twice the flange thickness. For example, with d = 12.0, tf
        /// = 0.5 and no match, T is 11.0.
        /// </summary>
        private static double GetT(string shapeName, double d, double tf)
        {
            DB_Base shape = ShapeDatabase.DB.FindShape(shapeName, true, true);
            if (shape is I_IShape i_IShape)
            {
                return d - 2.0 * i_IShape.Kdes;
            }
            if (shape is IChannel channel)
            {
                return d - 2.0 * channel.Kdes;
            }
            return d - 2.0 * tf;
        }

        /// <summary>
        /// A missing Support element yields a default builder. Otherwise the orientation picks
        /// which thickness attribute to read, and that thickness must be present and above zero
        /// before the material is read.
        /// </summary>
        protected static Return<SupportBuilder> ReadSupport(XElement connection)
        {
            XElement xElement = connection?.Element("Support");
            if (xElement == null)
            {
                return new SupportBuilder();
            }
            Return<bool> @return = ReadSupportOrientation(xElement);
            if (@return.Error != null)
            {
                return @return.Error;
            }
            XElement xElement2 = xElement.Element("ConnectionShape");
            if (xElement2 == null)
            {
                return "The XML file did not contain a definition for the support cross-section.";
            }
            // A weak-axis support reads WeakConnectionT, and a strong-axis one reads
            // StrongConnectionT.
            double? num = XML.ParseNullDouble(xElement2, @return ? "WeakConnectionT" : "StrongConnectionT");
            if (!num.HasValue)
            {
                return "The support definition was missing a thickness.";
            }
            double? num2 = num;
            double num3 = 0.0;
            // A value of 0.0 or below fails here; a missing value was already rejected above.
            if (num2.GetValueOrDefault() <= num3 && num2.HasValue)
            {
                return "The support thickness was invalid.";
            }
            double? num4 = num;
            double valueOrDefault = num4.GetValueOrDefault();
            Return<(double Fy, double Fu)> return2 = ReadMaterial(xElement);
            if (return2.Error != null)
            {
                return return2.Error;
            }
            (double, double) item = return2;
            double item2 = item.Item1;
            double item3 = item.Item2;
            return new SupportBuilder
            {
                Thickness = valueOrDefault,
                Fy = item2,
                Fu = item3
            };
        }

        /// <summary>
        /// Compares the text after ToUpperInvariant, so "weak" gives true and "Strong" gives false.
        /// Any other text, or a missing element, gives an error.
        /// </summary>
        private static Return<bool> ReadSupportOrientation(XElement support)
        {
            XElement xElement = support.Element("SupportMemberAxisConnection");
            if (xElement?.Value == null)
            {
                return "XML file was missing the support orientation";
            }
            switch (xElement.Value.ToUpperInvariant())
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
        /// Starts from the default tab. If its plate height exceeds the beam's T dimension, it
        /// retries once with D0500 bolts, two rows 1.5 apart and a 0.875 edge distance, and returns
        /// an error if that plate still does not fit. A T equal to the plate height is accepted.
        /// </summary>
        protected static Return<ShearTabBuilder> InitializeTab(double tDim)
        {
            ShearTabBuilder shearTabBuilder = new ShearTabBuilder();
            if (tDim < shearTabBuilder.PlateHeight)
            {
                shearTabBuilder.Bolt.Size = BoltDiameter.D0500;
                shearTabBuilder.BoltCount = 2;
                shearTabBuilder.BoltSpacing = 1.5;
                shearTabBuilder.Ev = 0.875;
                if (tDim < shearTabBuilder.PlateHeight)
                {
                    return "Beam's T dimension is too small for a shear tab connection.";
                }
            }
            return shearTabBuilder;
        }

        /// <summary>
        /// Fy comes from the XML. Fu comes from the steel that the material database finds by the
        /// Name short name, and it falls back to Fy when no steel matches. Both values must be
        /// above zero, and parse failures are caught and reported with the exception message.
        /// </summary>
        private static Return<(double Fy, double Fu)> ReadMaterial(XElement element)
        {
            XElement xElement = element?.Element("Material");
            if (xElement == null)
            {
                return "The XML is missing a material definition";
            }
            try
            {
                double num = XML.ParseDouble(xElement, "Fy");
                string materialName = XML.ParseString(xElement, "Name", optional: false);
                Steel obj = MaterialDatabase.DB.FromShortName<Steel>(materialName);
                double num3 = obj?.Fu ?? num;
                if (num <= 0.0 || num3 <= 0.0)
                {
                    return "The material definition is invalid.";
                }
                return (num, num3);
            }
            catch (Exception ex)
            {
                return "The XML contained an invalid material. Details: " + ex.Message;
            }
        }

        /// <summary>
        /// FAxial maps to DX and FShear to DY, the same axes that UIShearTabReaction exposes as Fa
        /// and Fv; any other direction gives null.
        /// </summary>
        protected override GlobalDOF? ReadReactionDOF(string direction)
        {
            switch (direction)
            {
                case "FAxial":
                    return GlobalDOF.DX;
                case "FShear":
                    return GlobalDOF.DY;
                default:
                    return null;
            }
        }
    }
}
