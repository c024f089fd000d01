/*
 * Builds a welded double-angle connection model from an XML project file. ReadConnection takes the
 * Connection element, reads the beam and then the support, and sizes the double angle from the
 * beam's T dimension. It stops at the first error it gets back. Each reader returns a Return that
 * holds either a builder or an error message, and the finished model must still pass IsValid. The
 * beam and the support share one material reader, and only the FShear reaction direction maps to a
 * degree of freedom.
 */
using System;
using System.Xml.Linq;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.Data.Materials;
using IXRARIX.Data.Shapes;
using IXRARIX.Data.Shapes.Database;

namespace IXRARIX.VAConnect.DoubleAngleWelded;

public class DoubleAngleWeldedXML : XMLReader
{
    /// <summary>
    /// The public constructor fixes the project and reaction tag names, while the protected one
    /// lets derived readers pass their own.
    /// </summary>
    public DoubleAngleWeldedXML(string xmlFilePath, LoadManager lcManager) : this(lcManager, xmlFilePath, "DoubleAngleWeldedProject", "ConnectionReactions") { }
    protected DoubleAngleWeldedXML(LoadManager lcManager, string filePath, string projectTag, string reactionTag) : base(lcManager, filePath, projectTag, reactionTag) { }

    protected override Return<IModel> ReadConnection(XElement project)
    {
        var builder = new ModelBuilder();
        // With no Connection element, every builder keeps its defaults and goes straight to
        // ToImmutable and IsValid.
        var connection = project?.Element("Connection");
        if (connection != null)
        {
            var beam = ReadBeam(connection);
            if (beam.Error != null)
            {
                return beam.Error;
            }
            builder.Beam = beam;

            var support = ReadSupport(connection);
            if (support.Error != null)
            {
                return support.Error;
            }
            builder.Support = support;

            // This step must come after the beam read, because the angle length check uses the
            // beam's TDimension.
            var doubleAngle = InitializeDoubleAngle(builder.Beam.TDimension);
            if (doubleAngle.Error != null)
            {
                return doubleAngle.Error;
            }
            builder.DoubleAngle = doubleAngle;

            var theName = connection.Element("Name");
            // Name is optional, and without it the double angle keeps the builder's name.
            if (theName?.Value is string name)
            {
                builder.DoubleAngle.Name = name;
            }
        }

        var model = builder.ToImmutable();
        // IsValid yields an error string when the model is invalid; any other result lets the
        // model be returned.
        if (model.IsValid() is string err)
        {
            return err;
        }
        return model;
    }

    /// <summary>
    /// A missing Beam element gives a default builder rather than an error, but a Beam without a
    /// ConnectionShape is an error.
    /// </summary>
    protected static Return<CopedBeamBuilder> ReadBeam(XElement? connection)
    {
        var element = connection?.Element("Beam");
        if (element == null)
        {
            return new CopedBeamBuilder();
        }
        var builder = new CopedBeamBuilder();
        var shape = element.Element("ConnectionShape");
        if (shape == null)
        {
            return "The XML file did not contain a definition for the beam cross-section.";
        }

        // A failure on any of the five parsed values is caught and reported as one message
        // carrying the exception text.
        try
        {
            builder.Depth = XML.ParseDouble(shape, "Depth");
            builder.WebThickness = XML.ParseDouble(shape, "WebThickness");
            builder.FlangeThickness = XML.ParseDouble(shape, "FlangeThickness");
            builder.FlangeWidth = XML.ParseDouble(shape, "FlangeWidth");
            var shapeName = XML.ParseString(shape, "ShapeName");
            // GetT reads Depth and FlangeThickness, so it has to run after they are set.
            builder.TDimension = GetT(shapeName, builder.Depth, builder.FlangeThickness);
        }
        catch (Exception e)
        {
            return $"The XML file did not have valid data for the beam cross-section. Details: {e.Message}";
        }

        // The material is read only after the shape succeeds, so shape errors are reported first.
        var material = ReadMaterial(element);
        if (material.Error != null)
        {
            return material.Error;
        }
        (builder.Fy, builder.Fu) = material.Item;
        return builder;
    }
    /// <summary>
    /// T is the depth minus twice kdes; with d = 18.0 and kdes = 0.75, T = 16.5.
    /// </summary>
    static double GetT(string shapeName, double d, double tf)
    {
        // Falls back to flange thickness when the shape is not found or is neither an I-shape nor
        // a channel, which gives a larger T than a kdes lookup would. The name is matched as the
        // other readers match it, ignoring case and spaces (W18X35 is the database's W18x35).
        double KdesHelper()
        {
            var shape = ShapeDatabase.DB.FindShape(shapeName, true, true);
            if (shape is I_IShape i_iShape)
            {
                return i_iShape.Kdes;
            }
            if (shape is IChannel channel)
            {
                return channel.Kdes;
            }
            return tf;
        }
        return d - 2.0 * KdesHelper();
    }

    /// <summary>
    /// A missing Support element gives a default builder, but once it is present, the orientation,
    /// thickness and material are all required.
    /// </summary>
    protected static Return<SupportBuilder> ReadSupport(XElement? connection)
    {
        var support = connection?.Element("Support");
        if (support == null)
        {
            return new SupportBuilder();
        }

        Return<bool> WeakOrStrongHelper()
        {
            var value = support.Element("SupportMemberAxisConnection")?.Value;
            if (value == null)
            {
                return "XML file was missing the support orientation";
            }
            // The value is upper-cased first, so "weak" and "Weak" both match; WEAK yields true
            // and STRONG yields false.
            switch (value.ToUpperInvariant())
            {
                case "WEAK":
                    return true;
                case "STRONG":
                    return false;
                default:
                    return "Unknown support orientation";
            }
        }

        Return<double> SupportTHelper()
        {
            bool weakNotStrong;
            {
                var r = WeakOrStrongHelper();
                if (r.Error != null)
                {
                    return r.Error;
                }
                weakNotStrong = r;
            }

            var shape = support.Element("ConnectionShape");
            if (shape == null)
            {
                return "The XML file did not contain a definition for the support cross-section.";
            }

            // The orientation picks which thickness is read: WEAK reads WeakConnectionT and STRONG
            // reads StrongConnectionT.
            var theT = XML.ParseNullDouble(shape, weakNotStrong ? "WeakConnectionT" : "StrongConnectionT");
            if (theT is null)
            {
                return "The support definition was missing a thickness.";
            }
            // A zero or negative thickness is rejected here rather than passed on to the builder.
            if (theT <= 0)
            {
                return "The support thickness was invalid.";
            }
            return theT.Value;
        }

        var thickness = SupportTHelper();
        if (thickness.Error != null)
        {
            return thickness.Error;
        }

        var material = ReadMaterial(support);
        if (material.Error != null)
        {
            return material.Error;
        }
        (double Fy, double Fu) = material.Item;

        return new SupportBuilder
        {
            Thickness = thickness,
            Fy = Fy,
            Fu = Fu
        };
    }

    /// <summary>
    /// When tDim is below the builder's default Length, Length drops to 3.0 and the check repeats.
    /// tDim then fails only if it is below 3.0, so 2.5 fails and 3.5 keeps a length of 3.0.
    /// </summary>
    protected static Return<DoubleAngleWeldedBuilder> InitializeDoubleAngle(double tDim)
    {
        var builder = new DoubleAngleWeldedBuilder();
        if (tDim < builder.Length)
        {
            builder.Length = 3.0;
            if (tDim < builder.Length)
            {
                return "Beam's T dimension is too small for a double angle connection.";
            }
        }
        return builder;
    }

    static Return<(double Fy, double Fu)> ReadMaterial(XElement? element)
    {
        var materialCheck = element?.Element("Material");
        if (materialCheck == null)
        {
            return "The XML is missing a material definition";
        }
        try
        {
            double fy = XML.ParseDouble(materialCheck, "Fy");
            string name = XML.ParseString(materialCheck, "Name");
            // Fu comes from the steel found by its short name; if the lookup gives null, Fu falls
            // back to Fy, so Fy 50 with an unknown name gives (50, 50).
            var steel = MaterialDatabase.DB.FromShortName<Steel>(name);
            double fu = steel?.Fu ?? fy;
            // Both strengths must be positive, so a zero Fy is rejected even when the database
            // supplies an Fu.
            if (fy <= 0 || fu <= 0)
            {
                return "The material definition is invalid.";
            }
            return (fy, fu);
        }
        catch (Exception ex)
        {
            return $"The XML contained an invalid material. Details: {ex.Message}";
        }
    }

    protected override GlobalDOF? ReadReactionDOF(string direction)
    {
        // Only FShear maps to DY, and every other direction returns null.
        if (direction == "FShear")
        {
            return GlobalDOF.DY;
        }
        return null;
    }
}
