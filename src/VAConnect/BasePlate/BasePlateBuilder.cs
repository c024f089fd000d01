using System.ComponentModel;
using System.IO;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.VAConnect.BasePlate
{
	/// <summary>
	/// The mutable version of <see cref="BasePlate"/>, used to edit a connection
	/// </summary>
	/// <seealso cref="BasePlate"/>
	public class BasePlateBuilder : Builder, IBuildSteel
	{
		/// <inheritdoc cref="BasePlate.Name"/>
		[Category("Base Plate")]
		[DisplayName("Name")]
		[Description("The name of this base plate")]
		public string Name { get; set; }

		/// <inheritdoc cref="BasePlate.LengthX"/>
		[Category("Base Plate")]
		[DisplayName("Length, X")]
		[Description("The length of the base plate in the X direction")]
		[Units(IXRARIX.Core.Units.ETUnit.LENGTH_SMALL_UNIT, IXRARIX.Core.Units.ETUnitRange.POSITIVE_VALUE)]
		public double LengthX { get; set; }

		/// <inheritdoc cref="BasePlate.LengthY"/>
		[Category("Base Plate")]
		[DisplayName("Length, Y")]
		[Description("The length of the base plate in the Y direction")]
		[Units(IXRARIX.Core.Units.ETUnit.LENGTH_SMALL_UNIT, IXRARIX.Core.Units.ETUnitRange.POSITIVE_VALUE)]
		public double LengthY { get; set; }

		/// <inheritdoc cref="BasePlate.Thickness"/>
		[Category("Base Plate")]
		[DisplayName("Thickness")]
		[Description("The thickness of the base plate")]
		[Units(IXRARIX.Core.Units.ETUnit.LENGTH_SMALL_UNIT, IXRARIX.Core.Units.ETUnitRange.POSITIVE_VALUE)]
		public double T { get; set; }

		/// <inheritdoc cref="BasePlate.Fy"/>
		[Category("Base Plate")]
		[DisplayName("Fy")]
		[Description("The yield stress of the base plate")]
		[Units(IXRARIX.Core.Units.ETUnit.STRESS_UNIT, IXRARIX.Core.Units.ETUnitRange.POSITIVE_VALUE)]
		public double Fy { get; set; }

		/// <inheritdoc cref="BasePlate.Fu"/>
		[Browsable(false)]
		public double Fu { get; set; }

		/// <inheritdoc cref="BasePlate.Location"/>
		[Category("Base Plate")]
		[DisplayName("Centroid X")]
		[Description("The X coordinate of the of the base plate centroid")]
		[Units(IXRARIX.Core.Units.ETUnit.LENGTH_SMALL_UNIT, IXRARIX.Core.Units.ETUnitRange.ANY_VALUE)]
		public double CenterX { get; set; }

		/// <inheritdoc cref="BasePlate.Location"/>
		[Category("Base Plate")]
		[DisplayName("Centroid Y")]
		[Description("The Y coordinate of the of the base plate centroid")]
		[Units(IXRARIX.Core.Units.ETUnit.LENGTH_SMALL_UNIT, IXRARIX.Core.Units.ETUnitRange.ANY_VALUE)]
		public double CenterY { get; set; }

		/// <summary> Opens the material database. </summary>
		/// <exclude/>
		[Category("IXRARIX Database")]
		[DisplayName("Select a Material")]
		[Description("Opens the IXRARIX Material Database")]
		[DialogControl]
		public string MaterialDatabaseDialog => "Show";

		/// <summary> Create a new empty (BasePlate)Builder. </summary>
		public BasePlateBuilder() : base(false)
		{
			// Defaults for a new plate: 18 by 15 with its centroid at (12, 12); thickness and Fy
			// come from preferences.
			Name = "Base Plate";
			LengthX = 18;
			LengthY = 15;
			T = BasePlatePreferences.PlateThickness.DoubleValue;
			Fy = BasePlatePreferences.PlateFy.DoubleValue;
			// Fu has no preference and is hidden from the grid, so a new plate always starts at
			// 58.0.
			Fu = 58.0;
			CenterX = 12;
			CenterY = 12;
		}

		/// <summary>
		/// Creates a copy of the immutable object so that the user can edit the object.
		/// </summary>
		public BasePlateBuilder(BasePlate plate) : base(plate)
		{
			Name = plate.Name;
			LengthX = plate.LengthX;
			LengthY = plate.LengthY;
			T = plate.Thickness;
			Fy = plate.Fy;
			Fu = plate.Fu;
			CenterX = plate.Location.X;
			CenterY = plate.Location.Y;
		}

		/// <summary>Creates a new <see cref="BasePlate"></see></summary>
		public BasePlate ToImmutable() => new BasePlate(Selected, Name, LengthX, LengthY, T, Fy, Fu, CenterX, CenterY);

        /// <summary>
        /// Framed by the same tag at start and end; any field added or reordered needs Read and
        /// Write changed together.
        /// </summary>
        const int Version = 20181214;

        /// <summary> Write the data to the given stream. </summary>
        public override void Write(BinaryWriter stream) {
			stream.Write(Version);

			base.Write(stream);
			// BinaryWriter length-prefixes the string, so ReadString reads it back; a null Name
			// would throw here.
			stream.Write(Name);
			stream.Write(LengthX);
			stream.Write(LengthY);
			stream.Write(T);
			stream.Write(Fy);
			stream.Write(Fu);
			stream.Write(CenterX);
			stream.Write(CenterY);

			stream.Write(Version);
		}

		/// <summary> Read the data from the given stream. </summary>
		public override void Read(BinaryReader stream)
		{
			// Checked under the name BasePlate, not BasePlateBuilder, so the tag text differs from
			// the anchorage record's style.
			var justBeforeVersion = IXRARIX.Core.Interfaces.ReadFile.CheckVersion(stream, nameof(BasePlate), Version);

			base.Read(stream);

			Name = stream.ReadString();
			LengthX = stream.ReadDouble();
			LengthY = stream.ReadDouble();
			T = stream.ReadDouble();
			Fy = stream.ReadDouble();
			Fu = stream.ReadDouble();
			CenterX = stream.ReadDouble();
			CenterY = stream.ReadDouble();

			IXRARIX.Core.Interfaces.ReadFile.DoubleCheckVersion(stream, justBeforeVersion);
		}
	}
}
