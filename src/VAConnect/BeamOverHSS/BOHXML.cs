/*
 * Reads a beam-over-HSS connection from an XML project file and builds an immutable model from it.
 * ReadConnection looks for a Connection element, reads the beam and then the column, each with its
 * cross-section and material, and then builds a cap plate and a bolt group from their dimensions.
 * Any step that fails hands its error message straight back. A missing Connection, Beam or Column
 * element gives blank builders instead of an error, so the final IsValid check on the model
 * decides whether the result is accepted. Reaction directions are turned into global degrees of
 * freedom for the load import.
 */
using System;
using IXRARIX.Core.Utility;

using System.Xml.Linq;
using System.Xml.Schema;

using IXRARIX.Core.Interfaces;

using IXRARIX.Core.Engineering;

namespace IXRARIX.VAConnect.BeamOverHSS;

/// <summary>
/// Read contents from XML files.
/// </summary>
public class BOHXML : XMLReader
{

    /// <summary>
    /// Passes the load manager, the file path and the two element names to XMLReader.
    /// </summary>
    public BOHXML(string xmlFilePath, LoadManager lcManager) : base(lcManager, xmlFilePath, "BeamOverHSSProject", "ConnectionReactions")
    {

    }

    #region Private Methods
    #region Import Geometry
    protected override Return<IModel> ReadConnection(XElement? project)
    {
        ModelBuilder model = new ModelBuilder();

        // A null project or a missing Connection element skips the whole block, and an empty
        // ModelBuilder goes straight to validation.
        XElement? connection = project?.Element("Connection");
        if (connection != null)
        {
            XElement? name = connection.Element("Name");
            string? nameValue = name?.Value;

            // The beam and column must be read first because the cap plate is sized from the
            // column, and the bolt gauge also depends on the beam flange width.
            Return<WShapeBuilder> beam = ReadBeam(connection);
            if (beam.Error != null)
            {
                return beam.Error;
            }
            model.WShape = beam;

            Return<HSSBuilder> column = ReadColumn(connection);
            if (column.Error != null)
            {
                return column.Error;
            }
            model.HSS = column;

            // This must follow the assignment of model.HSS, since the cap plate dimensions come
            // from the column builder.
            Return<CapPlateBuilder> cap = InitializeCapPlate(model.HSS);
            if (cap.Error != null)
            {
                return cap.Error;
            }
            model.CapPlate = cap;
            // The connection name is copied onto the cap plate only when the XML has one;
            // otherwise the builder keeps its own value.
            if (nameValue != null)
            {
                model.CapPlate.Name = nameValue;
            }

            Return<BoltGroupBuilder> bolts = InitializeBoltGroup(model.HSS, model.WShape);
            if (bolts.Error != null)
            {
                return bolts.Error;
            }
            model.BoltGroup = bolts;
        }

        Model modelObj = model.ToImmutable();

        // IsValid returns null for a valid model, or a message that becomes the error result.
        string? modelCheck = modelObj.IsValid();
        if (modelCheck != null)
        {
            return modelCheck;
        }
        return modelObj;
    }

    private static Return<WShapeBuilder> ReadBeam(XElement? connection)
    {
        XElement? beam = connection?.Element("Beam");
        // A missing Beam element is not an error at this point; the model check decides later.
        if (beam == null)
        {
            // Beam is not present, that's okay, just return the blank object
            return new WShapeBuilder();
        }

        WShapeBuilder beamResult = new WShapeBuilder();
        XElement? member = beam.Element("ConnectionShape");
        // Once a Beam element exists, its ConnectionShape element is required.
        if (member == null)
        {
            string message = "The XML file did not contain a definition for the member cross-section.";
            return new Return<WShapeBuilder>(message);
        }
        // A parse exception from any dimension becomes an error result that carries the exception
        // message.
        try
        {
            beamResult.Depth = IXRARIX.Core.Utility.XML.ParseDouble(member, "Depth");
            beamResult.WebThickness = IXRARIX.Core.Utility.XML.ParseDouble(member, "WebThickness");
            beamResult.FlangeThickness = IXRARIX.Core.Utility.XML.ParseDouble(member, "FlangeThickness");
            beamResult.FlangeWidth = IXRARIX.Core.Utility.XML.ParseDouble(member, "FlangeWidth");

            string shapeName = XML.ParseString(member, "ShapeName", false);
            beamResult.TDimension = GetT(shapeName, beamResult.Depth, beamResult.FlangeThickness);

        }
        catch (Exception e)
        {
            return new Return<WShapeBuilder>("The XML file did not have valid data for the member cross-section. Details: " + e.Message);
        }

        Return<(double Fy, double Fu)> mat = ReadMaterial(beam);
        if (mat.Error != null)
        {
            return mat.Error;
        }
        (beamResult.Fy, beamResult.Fu) = mat.Item;
        return beamResult;
    }

    /// <summary>
    /// Computes T as the depth minus twice an adjustment. For example, with d = 12 and tf = 0.5 and
    /// no matching shape, T = 12 − 2 × 0.5 = 11.
    /// </summary>
    private static double GetT(string shapeName, double d, double tf)
    {
        // Uses the Kdes of the named I-shape from the shape database when one is found; otherwise
        // it falls back to the flange thickness.
        double adjust = IXRARIX.Data.Shapes.Database.ShapeDatabase.DB.FindShape(shapeName, true, true) is IXRARIX.Data.Shapes.I_IShape shape
            ? shape.Kdes
            : tf;

        return d - adjust * 2;
    }


    /// <summary>
    /// Fy is read from the Material element, and Fu is looked up from the steel whose short name
    /// matches.
    /// </summary>
    private static Return<(double Fy, double Fu)> ReadMaterial(XElement? element)
    {
        XElement? mat = element?.Element("Material");

        if (mat == null)
        {
            return new Return<(double Fy, double Fu)>("The XML is missing a material definition");
        }
        try
        {
            double fy = XML.ParseDouble(mat, "Fy");

            string name = XML.ParseString(mat, "Name", false);
            var material = IXRARIX.Data.Materials.MaterialDatabase.DB.FromShortName<IXRARIX.Data.Materials.Steel>(name);
            // If the name matches no steel, Fu equals Fy. For example, Fy = 50 with an unknown
            // name gives Fu = 50.
            double fu = material?.Fu ?? fy;

            // Zero or negative strengths are rejected, including a zero Fu that comes from the
            // fallback.
            if (fy <= 0 || fu <= 0)
            {
                return new Return<(double Fy, double Fu)>("The material definition is invalid.");
            }
            return (fy, fu);
        }
        catch (Exception e)
        {
            return new Return<(double Fy, double Fu)>("The XML contained an invalid material. Details: " + e.Message);
        }
    }

    private static Return<HSSBuilder> ReadColumn(XElement? connection)
    {
        XElement? column = connection?.Element("Column");
        if (column == null)
        {
            // Column is not present, that's okay, just return the blank object
            return new HSSBuilder();
        }

        HSSBuilder columnBuilder = new HSSBuilder();
        XElement? member = column.Element("ConnectionShape");
        if (member == null)
        {
            string message = "The XML file did not contain a definition for the member cross-section.";
            return new Return<HSSBuilder>(message);
        }
        try
        {
            columnBuilder.Depth = IXRARIX.Core.Utility.XML.ParseDouble(member, "Depth");
            columnBuilder.Width = IXRARIX.Core.Utility.XML.ParseDouble(member, "Width");
            columnBuilder.Thickness = IXRARIX.Core.Utility.XML.ParseDouble(member, "Thickness");

            string shapeName = XML.ParseString(member, "ShapeName", false);

        }
        catch (Exception e)
        {
            return new Return<HSSBuilder>("The XML file did not have valid data for the member cross-section. Details: " + e.Message);
        }

        Return<(double Fy, double Fu)> mat = ReadMaterial(column);
        if (mat.Error != null)
        {
            return mat.Error;
        }
        (columnBuilder.Fy, columnBuilder.Fu) = mat.Item;
        return columnBuilder;
    }

    /// <summary>
    /// The cap plate overhangs the column: with an HSS depth of 8 and a width of 6, it is 14 by 7.
    /// Its thickness and strengths match the BOHPreferences defaults.
    /// </summary>
    private static Return<CapPlateBuilder> InitializeCapPlate(HSSBuilder builderColumn)
    {
        return new CapPlateBuilder()
        {
            LengthX = builderColumn.Depth + 6,
            LengthY = builderColumn.Width + 1,
            Thickness = 0.5,
            Fy = 36,
            Fu = 58
        };
    }

    /// <summary>
    /// Gauge is the smallest of 3.5, the column width less 1.5 bolt diameters, and the beam flange
    /// width less 1.5 bolt diameters. For a diameter of 0.75, width 6 and flange 5, this gives
    /// min(3.5, 4.875, 3.875) = 3.5. Spacing is the column depth plus 3, so 11 for a depth of 8.
    /// </summary>
    private Return<BoltGroupBuilder> InitializeBoltGroup(HSSBuilder builderColumn, WShapeBuilder builderBeam)
    {
        return new BoltGroupBuilder()
        {
            Typical = new BoltBuilder()
            {
                Size = BoltDiameter.D0750,
                BoltType = BoltMaterial.Group120
            },
            Gauge = Math.Min(3.5, Math.Min(builderColumn.Width - 1.5 * BoltUtilities.Diameter(BoltDiameter.D0750), builderBeam.FlangeWidth - 1.5 * BoltUtilities.Diameter(BoltDiameter.D0750))),
            Spacing = 3.0 + builderColumn.Depth
        };
    }
    #endregion

    #region Load combination I/O

    /// <summary>
    /// Only FAxial and FMoment are recognised; any other direction returns null.
    /// </summary>
    protected override GlobalDOF? ReadReactionDOF(string direction)
    {
        return direction switch
        {
            "FAxial" => GlobalDOF.DY,
            "FMoment" => GlobalDOF.RZ,
            _ => null,
        };
    }
    #endregion

    #endregion Private Methods
}
