/*
 * Reads a double-angle bolted connection from an XML project file: the beam section and material,
 * the support thickness and material, and the reaction directions. ReadConnection fills a
 * ModelBuilder in order (beam, support, then a default double angle sized to the beam's T
 * dimension) and stops at the first error. Errors are plain strings returned as Return values, and
 * the finished model must also pass IsValid before it is returned.
 */
using System;
using System.Xml.Linq;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Utility;
using IXRARIX.Data.Materials;
using IXRARIX.Data.Shapes;
using IXRARIX.Data.Shapes.Database;

namespace IXRARIX.VAConnect.DoubleAngleBolted
{
	public class DoubleAngleBoltedXML : XMLReader
	{
		public DoubleAngleBoltedXML(string xmlFilePath, LoadManager lcManager) : this(lcManager, xmlFilePath, nameof(DoubleAngleBoltedProject), "ConnectionReactions")
		{	
		}

		protected DoubleAngleBoltedXML(LoadManager lcManager, string filePath, string projectTag, string reactionTag) : base(lcManager, filePath, projectTag, reactionTag)
		{
		}

		/// <summary>
		/// With no Connection element the builder keeps its defaults, and the outcome rests only on
		/// IsValid.
		/// </summary>
		protected override Return<IModel> ReadConnection(XElement project)
		{
			var builder = new ModelBuilder();

			var connectionDefinition = project?.Element("Connection");
			if (connectionDefinition != null)
			{

				// Read Beam
				var beamResult = ReadBeam(connectionDefinition);
				if (beamResult.Error != null)
					return beamResult.Error;

				builder.Beam = beamResult;

				// Read Support
				var supportResult = ReadSupport(connectionDefinition);
				if (supportResult.Error != null)
					return supportResult.Error;

				builder.Support = supportResult;

				// Initialize the Double Angle
				var doubleAngleResult = InitializeDoubleAngle(builder.Beam.TDimension);
				if (doubleAngleResult.Error != null)
					return doubleAngleResult.Error;

				builder.DoubleAngle = doubleAngleResult;

				// The name goes on the angle built for the beam's T dimension.
				var name = connectionDefinition.Element("Name")?.Value;
				if (name != null)
					builder.DoubleAngle.Name = name;
			}
			
			var model = builder.ToImmutable();
			var validity = model.IsValid();
			if (validity != null)
				return validity;

			return model;
		}

		protected static Return<CopedBeamBuilder> ReadBeam(XElement connection)
		{
			var beam = connection?.Element("Beam");

			// A missing Beam element is not an error; a default beam builder is returned instead.
			if (beam == null)
				return new CopedBeamBuilder();

			var builder = new CopedBeamBuilder();

			var beamShape = beam.Element("ConnectionShape");
			if(beamShape == null)
				return "The XML file did not contain a definition for the beam cross-section.";

			// Any exception thrown in this block, including one from the shape lookup in GetT,
			// becomes an error string carrying the exception message.
			try
			{
				builder.Depth = beamShape.ParseDouble("Depth");
				builder.WebThickness = beamShape.ParseDouble("WebThickness");
				builder.FlangeThickness = beamShape.ParseDouble("FlangeThickness");
				builder.FlangeWidth= beamShape.ParseDouble("FlangeWidth");

				var shapeName = beamShape.ParseString("ShapeName");
				builder.TDimension = GetT(shapeName, builder.Depth, builder.FlangeThickness);
			}
			catch (Exception ex)
			{
				return "The XML file did not have valid data for the beam cross-section. Details: " + ex.Message;
			}

			var materialResult = ReadMaterial(beam);
			if (materialResult.Error != null)
				return materialResult.Error;

			(builder.Fy, builder.Fu) = materialResult.Item;

			return builder;
		}

		private static double GetT(string shapeName, double d, double tf)
		{
			var shape = ShapeDatabase.DB.FindShape(shapeName, true, true);

			double kTf;
			switch (shape)
			{
				case I_IShape w:
					kTf = w.Kdes;
					break;
				case IChannel c:
					kTf = c.Kdes;
					break;
				default:
					kTf = tf;
					break;
			}

			return d - 2 * kTf;
		}

		protected static Return<SupportBuilder> ReadSupport(XElement connection)
		{
			var support = connection?.Element("Support");

			if (support == null)
				return new SupportBuilder();

			var thickness = ThicknessResult(support);
			if (thickness.Error != null)
				return thickness.Error;

			var materialResult = ReadMaterial(support);
			if (materialResult.Error != null)
				return materialResult.Error;

			var (fy, fu) = materialResult.Item;

			return new SupportBuilder
			{
				Thickness = thickness,
				Fy = fy,
				Fu = fu,
			};
		}

		private static Return<double> ThicknessResult(XElement support)
		{
			var weakResult = ReadIsWeak(support);
			if (weakResult.Error != null)
				return weakResult.Error;

			var shape = support.Element("ConnectionShape");

			if (shape == null)
				return "The XML file did not contain a definition for the support cross-section.";

			// Weak-axis supports take WeakConnectionT and strong-axis supports take
			// StrongConnectionT; a missing value, or one at or below zero, is rejected.
			var thickness = shape.ParseNullDouble(weakResult.Item ? "WeakConnectionT" : "StrongConnectionT");

			if (thickness == null)
				return "The support definition was missing a thickness.";

			if (thickness <= 0)
				return "The support thickness was invalid.";

			return thickness.Value;
		}

		private static Return<bool> ReadIsWeak(XElement support)
		{
			var node = support.Element("SupportMemberAxisConnection");
			if (node?.Value == null)
				return "XML file was missing the support orientation";

			// Matching is case-insensitive, so weak or Weak also count as WEAK; any other text is
			// an error.
			switch (node.Value.ToUpperInvariant())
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
		/// Sets default values for the Double Angle based on the Beam depth.
		/// </summary>
		protected static Return<DoubleAngleBoltedBuilder> InitializeDoubleAngle(double tDim)
		{
			var temp = new DoubleAngleBoltedBuilder();

			// When T is shorter than the default angle, the angle drops to two rows of D0500 bolts
			// at 1.5 spacing with Ev 0.875. T is then compared with AngleLength again, and the
			// read fails if T is still shorter.
			if (tDim < temp.AngleLength)
			{
				temp.Bolt.Size = BoltDiameter.D0500;
				temp.BoltRowCount = 2;
				temp.BoltRowSpacing = 1.5;
				temp.Ev = 0.875;

				if (tDim < temp.AngleLength)
					return "Beam's T dimension is too small for a double angle bolted connection.";
			}

			return temp;
		}

		private static Return<(double Fy, double Fu)> ReadMaterial(XElement element)
		{
			var material = element?.Element("Material");
			if (material == null)
				return "The XML is missing a material definition";

			try
			{
				var fy = material.ParseDouble("Fy");
				var name = material.ParseString("Name");

				var temp = MaterialDatabase.DB.FromShortName<Steel>(name);

				// If the short name is not in the material database, Fu falls back to Fy; for
				// example Fy = 50 with an unknown name gives Fu = 50.
				var fu = temp?.Fu ?? fy;

				if (fy <= 0 || fu <= 0)
					return "The material definition is invalid.";

				return (fy, fu);
			}
			catch (Exception e)
			{
				return "The XML contained an invalid material. Details: " + e.Message;
			}
		}

		/// <summary>
		/// Only FAxial and FShear map to a degree of freedom, DX and DY; null marks any other
		/// direction.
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
