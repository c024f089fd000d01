/*
 * Builds a double-angle bolted/welded connection model from an XML project: beam section and
 * material, support thickness and material, and a starting angle layout that fits within the
 * beam's T dimension. ReadConnection calls the readers in that order, because the angle depends on
 * the beam's T. It stops at the first error, which travels back as a message in Return.
 * ReadReactionDOF maps reaction direction names to global degrees of freedom.
 */
using System;
using System.Xml.Linq;

using IXRARIX.Core.Engineering;
using IXRARIX.Core.Utility;
using IXRARIX.Data.Materials;

namespace IXRARIX.VAConnect.DoubleAngleBoltedWelded

{
  #region declarations

  public class DoubleAngleBoltedWeldedXML : XMLReader
  {
    #region constructors

    /// <summary>
    /// User calls this one
    /// </summary>
    public DoubleAngleBoltedWeldedXML(string xmlFilePath, LoadManager lcManager)
    : this(lcManager,
      xmlFilePath,
      "DoubleAngleBoltedWeldedProject",
      "ConnectionReactions")
    {
    }

    protected DoubleAngleBoltedWeldedXML(LoadManager lcManager,
      string filePath,
      string projectTag,
      string reactionTag)
      : base(lcManager, filePath, projectTag, reactionTag)
    {
    }
    #endregion

    #region overrides

    protected override Return<IModel> ReadConnection(XElement project)
    {
      ModelBuilder modelBuilder = new ModelBuilder();

      // Without a Connection element, the model is built from the builder's defaults and still
      // goes through IsValid.
      if (project?.Element("Connection") is XElement connection)
      {
        Return<CopedBeamBuilder> beamResult = ReadBeam(connection);
        if (beamResult.Error != null)
        {
          return beamResult.Error;
        }

        // The Return value is assigned straight to the builder property, converting to its item.
        modelBuilder.Beam = beamResult;

        Return<SupportBuilder> supportResult = ReadSupport(connection);
        if (supportResult.Error != null)
        {
          return supportResult.Error;
        }

        modelBuilder.Support = supportResult;

        Return<DoubleAngleBoltedWeldedBuilder> angleResult
          = InitializeDoubleAngle(modelBuilder.Beam.TDimension);

        if (angleResult.Error != null)
        {
          return angleResult.Error;
        }

        modelBuilder.DoubleAngle = angleResult;

        // The name goes on the angle built for the beam's T dimension.
        if (connection.Element("Name")?.Value is string name)
        {
          modelBuilder.DoubleAngle.Name = name;
        }
      }

      Model model = modelBuilder.ToImmutable();
      // Validation runs on the whole model, so errors in defaults or in combined beam, support and
      // angle values surface here even when every reader succeeded.
      if (model.IsValid() is string validityError)
      {
        return validityError;
      }

      return model;
    }

    protected static Return<CopedBeamBuilder> ReadBeam(XElement connection)
    {
      XElement beamElement = connection?.Element("Beam");
      // A missing Beam element is not an error and gives a default beam builder. A Beam element
      // without ConnectionShape is an error.
      if (beamElement == null)
      {
        return new CopedBeamBuilder();
      }

      CopedBeamBuilder beamBuilder
        = new CopedBeamBuilder();

      if (beamElement.Element("ConnectionShape") is XElement shape)
      {
        try
        {
          beamBuilder.Depth = XML.ParseDouble(shape, "Depth");
          beamBuilder.WebThickness = XML.ParseDouble(shape, "WebThickness");
          beamBuilder.FlangeThickness = XML.ParseDouble(shape, "FlangeThickness");
          beamBuilder.FlangeWidth = XML.ParseDouble(shape, "FlangeWidth");
          string shapeName = XML.ParseString(shape, "ShapeName", false);

          // Dim T=D-2*Kdes
          beamBuilder.TDimension = GetT(shapeName, beamBuilder.Depth, beamBuilder.FlangeThickness);
        }
        catch (Exception exception)
        {
          // Any exception while parsing the shape becomes a single message with the exception text
          // appended.
          return "The XML file did not have valid data for the beam cross-section. Details: " + exception.Message;
        }
      }
      else
      {
        return "The XML file did not contain a definition for the beam cross-section.";
      }

      Return<(double Fy, double Fu)> materialResult = ReadMaterial(beamElement);
      if (materialResult.Error != null)
      {
        return materialResult.Error;
      }

      beamBuilder.Fy = materialResult.Item.Fy;
      beamBuilder.Fu = materialResult.Item.Fu;

      return beamBuilder;
    }
    private static double GetT(string shapeName, double d, double tf)
    {
      // tf is used when the database has no shape under this name, or when the shape is neither an
      // I-shape nor a channel. T is then d - 2*tf. For example, d 18 and Kdes 1 give T = 16.
      double tdes = tf;

      IXRARIX.Data.Shapes.Database.DB_Base shapeQuery =
        IXRARIX.Data.Shapes.Database.ShapeDatabase.DB.FindShape(shapeName, true, true);

      if (shapeQuery is IXRARIX.Data.Shapes.I_IShape w)
      {
        tdes = w.Kdes;
      }
      else if (shapeQuery is IXRARIX.Data.Shapes.IChannel c)
      {
        tdes = c.Kdes;
      }

      return d - 2 * tdes;

    }

    protected static Return<SupportBuilder> ReadSupport(XElement connection)
    {
      XElement support = connection?.Element("Support");
      if (support == null)
      {
        // As with the beam, an absent Support element gives a default support builder rather than
        // an error.
        return new SupportBuilder();
      }

      Return<double> thicknessResult = GetConnectionThickness(support);
      if (thicknessResult.Error != null)
      {
        return thicknessResult.Error;
      }

      double thickness = thicknessResult;

      Return<(double Fy, double Fu)> materialResult = ReadMaterial(support);
      if (materialResult.Error != null)
      {
        return materialResult.Error;
      }

      (double Fy, double Fu) material = materialResult.Item;
      double fy = material.Fy;
      double fu = material.Fu;

      return new SupportBuilder
      {
        Thickness = thickness,
        Fy = fy,
        Fu = fu
      };
    }

    protected static Return<DoubleAngleBoltedWeldedBuilder> InitializeDoubleAngle(double tDim)
    {
      DoubleAngleBoltedWeldedBuilder angleBuilder = new DoubleAngleBoltedWeldedBuilder();
      // When the default angle is longer than T, the layout is reduced to BoltDiameter.D0500
      // bolts, two rows 1.5 apart and ev 0.875. AngleLength is then checked again, and an error is
      // returned only if it still exceeds T.
      if (tDim < angleBuilder.AngleLength)
      {
        angleBuilder.Bolt.Size = BoltDiameter.D0500;
        angleBuilder.BoltRowCount = 2;
        angleBuilder.BoltRowSpacing = 1.5;
        angleBuilder.Ev = 0.875;
        if (tDim < angleBuilder.AngleLength)
        {
          return "Beam's T dimension is too small for a double angle bolted/welded connection.";
        }
      }

      return angleBuilder;
    }

    private static Return<(double Fy, double Fu)> ReadMaterial(XElement element)
    {
      if (element?.Element("Material") is XElement material)
      {
        try
        {
          double fy = XML.ParseDouble(material, "Fy");
          string materialName = XML.ParseString(material, "Name", false);
          // Fu comes from the material database by short name, not from the XML. An unknown name
          // leaves Fu equal to Fy.
          double fu = MaterialDatabase.DB.FromShortName<Steel>(materialName)?.Fu ?? fy;
          if (fy <= 0 || fu <= 0)
          {
            return "The material definition is invalid.";
          }
          return ValueTuple.Create(fy, fu);
        }
        catch (Exception ex)
        {
          return "The XML contained an invalid material. Details: " + ex.Message;
        }
      }
      return "The XML is missing a material definition";
    }

    protected override GlobalDOF? ReadReactionDOF(string direction)
    {
      switch (direction)
      {
        case "FAxial":
          return GlobalDOF.DX;
        case "FShear":
          return GlobalDOF.DY;
        default:
          // Any other direction name yields null, so no degree of freedom is assigned to it.
          return null;
      }
    }

    private static Return<double> GetConnectionThickness(XElement support)
    {
      // Orientation is read first because it decides which thickness element is parsed.
      Return<bool> weakAxisResult = WeakAxisSupport(support);
      if (weakAxisResult.Error != null)
      {
        return weakAxisResult.Error;
      }

      bool weakAxis = weakAxisResult;
      XElement shape = support.Element("ConnectionShape");
      if (shape == null)
      {
        return "The XML file did not contain a definition for the support cross-section.";
      }

      // Weak-axis supports use WeakConnectionT and strong-axis ones StrongConnectionT. A null
      // result is reported as a missing thickness, and zero or less as invalid.
      double? maybeThickness = XML.ParseNullDouble(shape, weakAxis ? "WeakConnectionT" : "StrongConnectionT");
      if (maybeThickness == null)
      {
        return "The support definition was missing a thickness.";
      }

      if (maybeThickness <= 0)
      {
        return "The support thickness was invalid.";
      }

      double thickness = maybeThickness.Value;

      return thickness;
    }

    private static Return<bool> WeakAxisSupport(XElement support)
    {
      XElement orientation = support.Element("SupportMemberAxisConnection");
      // orientation?.Value is null only when the element is absent, because an existing XElement
      // always has a string Value.
      if (orientation?.Value == null)
      {
        return "XML file was missing the support orientation";
      }

      // Upper-casing makes the match case-insensitive, so "weak", "Weak" and "WEAK" all give true.
      string text = orientation.Value.ToUpperInvariant();
      switch (text)
      {
        case "WEAK":
          return true;
        case "STRONG":
          return false;
        default:
          return "Unknown support orientation";
      }
    }

    #endregion
  }

  #endregion
}
