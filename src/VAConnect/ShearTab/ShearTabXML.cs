/*
 * Reads a shear tab connection from an XML file into a validated model, using a base reader that
 * is given the project and reaction tag names. ReadConnection takes the Connection element and
 * builds the beam, then the support, then a tab sized from the beam's T dimension. It stops at the
 * first error, which is returned as text. Beam and support each read their own cross-section and
 * share ReadMaterial for yield and tensile strengths. The finished builder is made immutable and
 * checked before it is returned.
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
        /// Uses the shear tab tag names; the protected constructor lets derived readers pass other
        /// tags to the same parsing.
        /// </summary>
        public ShearTabXML(string xmlFilePath, LoadManager lcManager)
            : this(lcManager, xmlFilePath, "ShearTabProject", "ShearTabReactions")
        {
        }

        protected ShearTabXML(LoadManager lcManager, string filePath, string projectTag, string reactionTag)
            : base(lcManager, filePath, projectTag, reactionTag)
        {
        }

        protected override Return<IModel> ReadConnection(XElement project)
        {
            ModelBuilder modelBuilder = new ModelBuilder();
            // With no Connection element the default builders are kept, so the result depends only
            // on the IsValid check further down.
            XElement connection = project?.Element("Connection");
            if (connection != null)
            {
                string name = connection.Element("Name")?.Value;
                Return<CopedBeamBuilder> beam = ReadBeam(connection);
                if (beam.Error != null)
                {
                    return beam.Error;
                }
                modelBuilder.Beam = beam;
                Return<SupportBuilder> support = ReadSupport(connection);
                if (support.Error != null)
                {
                    return support.Error;
                }
                modelBuilder.Support = support;
                // The tab is sized after the beam because InitializeTab needs the beam's T
                // dimension, which ReadBeam derives from the shape name.
                Return<ShearTabBuilder> tab = InitializeTab(modelBuilder.Beam.TDimension);
                if (tab.Error != null)
                {
                    return tab.Error;
                }
                modelBuilder.Tab = tab;
                // The name goes on the tab sized from the beam, which replaces the default one.
                if (name != null)
                {
                    modelBuilder.Tab.Name = name;
                }
            }
            // Validation runs on the immutable model whether or not a Connection element was
            // found, and a non-null message becomes the error.
            Model model = modelBuilder.ToImmutable();
            string error = model.IsValid();
            if (error != null)
            {
                return error;
            }
            return model;
        }

        protected static Return<CopedBeamBuilder> ReadBeam(XElement connection)
        {
            XElement beam = connection?.Element("Beam");
            // A missing Beam element is not an error here; the default builder is handed on and
            // judged later by IsValid.
            if (beam == null)
            {
                return new CopedBeamBuilder();
            }
            CopedBeamBuilder copedBeamBuilder = new CopedBeamBuilder();
            XElement shape = beam.Element("ConnectionShape");
            if (shape == null)
            {
                return "The XML file did not contain a definition for the beam cross-section.";
            }
            // Any parse failure, including a missing required ShapeName, is caught and its message
            // appended to a single beam error.
            try
            {
                copedBeamBuilder.Depth = XML.ParseDouble(shape, "Depth");
                copedBeamBuilder.WebThickness = XML.ParseDouble(shape, "WebThickness");
                copedBeamBuilder.FlangeThickness = XML.ParseDouble(shape, "FlangeThickness");
                copedBeamBuilder.FlangeWidth = XML.ParseDouble(shape, "FlangeWidth");
                string shapeName = XML.ParseString(shape, "ShapeName", optional: false);
                copedBeamBuilder.TDimension = GetT(shapeName, copedBeamBuilder.Depth, copedBeamBuilder.FlangeThickness);
            }
            catch (Exception ex)
            {
                return "The XML file did not have valid data for the beam cross-section. Details: " + ex.Message;
            }
            Return<(double Fy, double Fu)> material = ReadMaterial(beam);
            if (material.Error != null)
            {
                return material.Error;
            }
            copedBeamBuilder.Fy = material.Item.Fy;
            copedBeamBuilder.Fu = material.Item.Fu;
            return copedBeamBuilder;
        }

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

        protected static Return<SupportBuilder> ReadSupport(XElement connection)
        {
            XElement support = connection?.Element("Support");
            if (support == null)
            {
                return new SupportBuilder();
            }
            // Orientation is read first because it picks which thickness attribute of the
            // cross-section applies.
            Return<bool> weakAxis = ReadSupportOrientation(support);
            if (weakAxis.Error != null)
            {
                return weakAxis.Error;
            }
            XElement shape = support.Element("ConnectionShape");
            if (shape == null)
            {
                return "The XML file did not contain a definition for the support cross-section.";
            }
            // A weak-axis support uses WeakConnectionT and a strong-axis one uses
            // StrongConnectionT; an absent value and a non-positive value give different errors.
            double? thickness = XML.ParseNullDouble(shape, weakAxis ? "WeakConnectionT" : "StrongConnectionT");
            if (!thickness.HasValue)
            {
                return "The support definition was missing a thickness.";
            }
            if (thickness <= 0.0)
            {
                return "The support thickness was invalid.";
            }
            Return<(double Fy, double Fu)> material = ReadMaterial(support);
            if (material.Error != null)
            {
                return material.Error;
            }
            return new SupportBuilder
            {
                Thickness = thickness.Value,
                Fy = material.Item.Fy,
                Fu = material.Item.Fu
            };
        }

        private static Return<bool> ReadSupportOrientation(XElement support)
        {
            XElement orientation = support.Element("SupportMemberAxisConnection");
            // XElement.Value is not null for an element that exists, so this rejects only a
            // missing element; an empty one falls to the unknown case.
            if (orientation?.Value == null)
            {
                return "XML file was missing the support orientation";
            }
            // Matching is case-insensitive, so "weak" and "Weak" both mean weak axis (true).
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

        protected static Return<ShearTabBuilder> InitializeTab(double tDim)
        {
            ShearTabBuilder shearTabBuilder = new ShearTabBuilder();
            // When the T dimension is below the default plate height, the tab is reset to two
            // bolts with 1.5 spacing, Ev 0.875 and bolt size D0500. The height is then compared
            // again after those settings, and if T is still smaller the beam is rejected.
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

        private static Return<(double Fy, double Fu)> ReadMaterial(XElement element)
        {
            XElement material = element?.Element("Material");
            if (material == null)
            {
                return "The XML is missing a material definition";
            }
            try
            {
                double fy = XML.ParseDouble(material, "Fy");
                string materialName = XML.ParseString(material, "Name", optional: false);
                // Fu comes from the steel database by the material's short name; if no entry is
                // found, Fu falls back to Fy, so Fy = 50 with an unknown name gives Fu = 50.
                double fu = MaterialDatabase.DB.FromShortName<Steel>(materialName)?.Fu ?? fy;
                if (fy <= 0.0 || fu <= 0.0)
                {
                    return "The material definition is invalid.";
                }
                return (fy, fu);
            }
            catch (Exception ex)
            {
                return "The XML contained an invalid material. Details: " + ex.Message;
            }
        }

        protected override GlobalDOF? ReadReactionDOF(string direction)
        {
            // The match is case-sensitive and any direction other than the two listed gives null.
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
