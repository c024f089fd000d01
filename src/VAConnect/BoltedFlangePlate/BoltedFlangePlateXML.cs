/*
 * Reads a bolted flange plate connection from XML into a model, on top of the shear tab reader.
 * ReadConnection fills a ModelBuilder in order (beam, support, tab, flange plate), returns at the
 * first error, then validates. ReadReactionDOF maps reaction names to global degrees of freedom.
 */
using System.Xml.Linq;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Utility;
using IXRARIX.VAConnect.ShearTab;

namespace IXRARIX.VAConnect.BoltedFlangePlate
{
	public class BoltedFlangePlateXML : ShearTabXML
	{
		public BoltedFlangePlateXML(string xmlFilePath, LoadManager lcManager)
			: base(lcManager, xmlFilePath, "BoltedFlangePlateProject", "ConnectionReactions")
		{
		}

		protected override Return<IModel> ReadConnection(XElement project)
		{
			var builder = new ModelBuilder();
			var conn =  project?.Element("Connection");
			if (conn != null)
			{
				var beam = ReadBeam(conn);
				if (beam.Error != null)
					return beam.Error;
				builder.Beam = beam;

				var support = ReadSupport(conn);
				if (support.Error != null)
					return support.Error;
				builder.Support = support;

				// The beam must be read first, because the tab is sized from its TDimension.
				var tab = InitializeTab(builder.Beam.TDimension);
				if (tab.Error != null)
					return tab.Error;
				builder.Tab = tab;

				// Name is optional; without it the tab keeps its existing name.
				var name = conn.Element("Name")?.Value;
				if (name != null)
					builder.Tab.Name = name;

				var fp = InitializeFlangePlate(builder.Beam, builder.FlangePlate, true);
				if (fp.Error != null)
					return fp.Error;
				builder.FlangePlate = fp;
			}

			// Without a Connection element, the empty builder still goes through validation.
			var ret = builder.ToImmutable();
			var error = ret.IsValid();
			return error != null ? new Return<IModel>(error) : ret;
		}

		private static Return<FlangePlateBuilder> InitializeFlangePlate(BeamBuilder beam, FlangePlateBuilder pl, bool top)
		{
			// The plate takes the beam flange's width and thickness.
			return new FlangePlateBuilder
			{
				Width = beam.FlangeWidth,
				Thickness = beam.FlangeThickness,
				WeldFullPlateWidth = true,
			};
		}

		protected override GlobalDOF? ReadReactionDOF(string direction)
		{
			switch (direction)
			{
				case "FAxial":
					return GlobalDOF.DX;
				case "FShear":
					return GlobalDOF.DY;
				case "FMoment":
					return GlobalDOF.RZ;
				default:
					// Unknown directions give null.
					return default;
			}
		}
	}
}
