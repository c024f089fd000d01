using System;
using System.IO;
using IXRARIX.Core;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Interfaces;
using IXRARIX.Data.Preferences;
using IXRARIX.VAConnect.ShearTab;


namespace IXRARIX.VAConnect.WeldedFlangePlate {
	/// <summary>
	/// Editable builder for the welded flange plate model.
	/// </summary>
	public class ModelBuilder {
		/// <summary>
		/// Written at both ends of the record; Read rejects a stream whose leading or trailing
		/// value does not match.
		/// </summary>
		private const int FILE_VERSION_20190121 = 20190121;

		/// <summary>
		/// These member are used to fill in a datagrid as it is easier to
		/// have mutable variables than immutable ones. Use the public
		/// properites Beam, Support... etc when possible.
		/// </summary>
		public BeamBuilder Beam { get; set; }
		public ShearTab.SupportBuilder Support { get; set; }
		public WeldBuilder TabWeld { get; set; }
		public ShearTab.ShearTabBuilder Tab { get; set; }
		public FlangePlateBuilder TopPlate { get; set; }
		public FlangePlateBuilder BottomPlate { get; set; }

		/// <summary>
		/// Generate a ModelBuilder from the preferences for the steel section and 
		/// the current model for reaction.
		/// </summary>
		public ModelBuilder() : base() {
			// The beam and support sizes are fixed starting values, not preferences; plates and
			// welds take their sizes and strengths from the preferences.
			Beam = new BeamBuilder() {
				Depth = 18, TDimension = 15.5, FlangeThickness = 0.570, FlangeWidth = 7.5, WebThickness = 0.3550, Fy = 50, Fu = 65,
				Offset = 1
			};
			Support = new ShearTab.SupportBuilder {
				Thickness = 0.78, Fy = 50, Fu = 65
			};
			TabWeld = new WeldBuilder() {
				Fexx = ShearTabPreferences.WeldFexx.DoubleValue,
				Size = ShearTabPreferences.WeldSize.DoubleValue,
				UseTwo = ShearTabPreferences.DoubleSidedWeld.BoolValue,
			};
			Tab = new ShearTab.ShearTabBuilder();
			TopPlate = new FlangePlateBuilder {
				Thickness = WFPPreferences.TopPlateThickness.DoubleValue,
				Length = 10.5,
				Width = 6,

				Fy = WFPPreferences.FlangePlateFy.DoubleValue,
				Fu = WFPPreferences.FlangePlateFu.DoubleValue,
				FullPenAtColumn = false,
				WeldFullPlateWidth = true,
				ColumnWeldLength = 6,
				WeldEnd = true
			};
			// Weld sizes are set after the initializer because the weld builders are read-only and
			// already exist inside the plate builder.
			TopPlate.ColumnFilletWeld.Size = WFPPreferences.SupportWeldSize.DoubleValue;
			TopPlate.ColumnFilletWeld.Fexx = WFPPreferences.WeldFexx.DoubleValue;
			TopPlate.FlangeWeld.Size = WFPPreferences.FlangeWeldSize.DoubleValue;
			TopPlate.FlangeWeld.Fexx = WFPPreferences.WeldFexx.DoubleValue;

			// The bottom plate defaults longer and wider than the top plate and without the end
			// weld, so its flange weld is two parallel lines.
			BottomPlate = new FlangePlateBuilder {
				Thickness = WFPPreferences.BottomPlateThickness.DoubleValue,
				Length = 14.5,
				Width = 8.75,

				Fy = WFPPreferences.FlangePlateFy.DoubleValue,
				Fu = WFPPreferences.FlangePlateFu.DoubleValue,
				FullPenAtColumn = false,
				WeldFullPlateWidth = true,
				ColumnWeldLength = 6,
				WeldEnd = false
			};
			BottomPlate.ColumnFilletWeld.Size = WFPPreferences.SupportWeldSize.DoubleValue;
			BottomPlate.ColumnFilletWeld.Fexx = WFPPreferences.WeldFexx.DoubleValue;
			BottomPlate.FlangeWeld.Size = WFPPreferences.FlangeWeldSize.DoubleValue;
			BottomPlate.FlangeWeld.Fexx = WFPPreferences.WeldFexx.DoubleValue;
		}

		/// <summary>
		/// Generate a ModelBuilder from a suport, reacion, and plate models.
		/// </summary>
		public ModelBuilder(Model model) : base() {
			Beam = model.Beam.ToBuilder();
			Support = model.Support.ToBuilder();
			TabWeld = model.TabWeld.ToBuilder();
			Tab = model.Tab.ToBuilder();
			TopPlate = model.TopPlate.ToBuilder();
			BottomPlate = model.BottomPlate.ToBuilder();
		}

		/// <summary>
		/// Convert this builder to the immutable model.
		/// </summary>
		public Model ToImmutable() {
			return new Model(Beam.ToImmutable(), Support.ToImmutable(), TabWeld.ToImmutable(), Tab.ToImmutable(), TopPlate.ToImmutable(), BottomPlate.ToImmutable());
		}

		/// <summary>
		/// Unselect everything.
		/// </summary>
		public void UnselectAll() {
			BuilderUtilities.UnselectAll(new Builder[] { Beam, Support, TabWeld, Tab, TopPlate, BottomPlate });
		}

		/// <summary>
		/// Read/Write the object state to file.
		/// </summary>
		public void Write(BinaryWriter stream) {
			stream.Write(FILE_VERSION_20190121);

			// Each part is written with a null marker, so a null part round-trips as null instead
			// of failing the write.
			ReadFile.WriteNull(Beam, stream);
			ReadFile.WriteNull(Support, stream);
			ReadFile.WriteNull(TabWeld, stream);
			ReadFile.WriteNull(Tab, stream);
			ReadFile.WriteNull(TopPlate, stream);
			ReadFile.WriteNull(BottomPlate, stream);

			stream.Write(FILE_VERSION_20190121);
		}

		public void Read(BinaryReader stream) {
			int next = ReadFile.CheckVersion(stream, "ModelBuilder", FILE_VERSION_20190121);

			// Parts are replaced with freshly read objects in the same order they were written;
			// any of them may come back null.
			Beam = ReadFile.ReadNull<BeamBuilder>(stream);
			Support = ReadFile.ReadNull<ShearTab.SupportBuilder>(stream);
			TabWeld = ReadFile.ReadNull<WeldBuilder>(stream);
			Tab = ReadFile.ReadNull<ShearTab.ShearTabBuilder>(stream);
			TopPlate = ReadFile.ReadNull<FlangePlateBuilder>(stream);
			BottomPlate = ReadFile.ReadNull<FlangePlateBuilder>(stream);

			ReadFile.DoubleCheckVersion(stream, next);
		}
	}
}
