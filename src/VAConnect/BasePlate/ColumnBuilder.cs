using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;

namespace IXRARIX.VAConnect.BasePlate
{
	/// <summary>
	/// The mutable version of <see cref="Column"/>, used to edit a connection
	/// </summary>
	/// <seealso cref="Column"/>
	public class ColumnBuilder : Builder
	{
		/// <inheritdoc cref="Column.ShapeType"/>
		[Category("Column")]
		[DisplayName("Column Type")]
		[Description("The shape type of the column")]
		public ColumnType Type { get; set; }

		/// <inheritdoc cref="Column.Depth"/>
		[Category("Column Shape")]
		[Description("The size of the column in the Y direction")]
		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
		public double Depth { get; set; }

		/// <inheritdoc cref="Column.Depth"/>
		[Category("Column Shape")]
		[Description("The diameter of the column")]
		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
		public double Diameter { get => Depth; set => Depth = value; }

		/// <inheritdoc cref="Column.Width"/>
		[Category("Column Shape")]
		[Description("The size of the column in the X direction")]
		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
		public double Width { get; set; }

		/// <inheritdoc cref="Column.FlangeThickness"/>
		[Category("Column Shape")]
		[DisplayName("Flange Thickness")]
		[Description("The thickness of the column flange")]
		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
		public double FlangeThickness { get; set; }

		/// <inheritdoc cref="Column.WebThickness"/>
		[Category("Column Shape")]
		[DisplayName("Web Thickness")]
		[Description("The thickness of the column web")]
		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
		public double WebThickness { get; set; }

		/// <summary>
		/// Built lazily once and shared; keys are each column type's Name() as shown in the grid.
		/// </summary>
		static readonly System.Lazy<IReadOnlyDictionary<string, System.Enum>> mColumnTypeMap = MakeLazyMap(Utilities.ColumnTypes, c => c.Name());


		/// <summary> Create a new instance of (Column)Builder for a new column.</summary>
		public ColumnBuilder() : base(false)
		{
			// A new column starts as a 9 by 9 I-beam with 0.5 flanges and 0.25 web.
			Type = ColumnType.IBEAM;
			Depth = 9;
			Width = 9;
			FlangeThickness = 0.5;
			WebThickness = 0.25;
		}

		/// <summary> Create a new instance of (Column)Builder from an existing Column.</summary>
		public ColumnBuilder(Column column) : base(column)
		{
			Type = column.ShapeType;
			Depth = column.Depth;
			Width = column.Width;
			FlangeThickness = column.FlangeThickness;
			WebThickness = column.WebThickness;
		}

		// Opens the IXRARIX Shape Database
		/// <exclude/>
		[Category("IXRARIX Database")]
		[DisplayName("Select a Shape")]
		[Description("Opens the IXRARIX Shape Database")]
		[DialogControl]
		public static string ShapeDatabaseDialog => "Show";

		/// <summary>Creates a new <see cref="Column"/></summary>
		public Column ToImmutable() => new Column(Selected, Type, Depth, Width, WebThickness, FlangeThickness);

		/// <exclude/>
		public override IReadOnlyDictionary<string, System.Enum> EnumConverter(string propertyName)
		{
			// Only Type gets the readable-name map; other properties use the base converter.
			switch (propertyName)
			{
				case nameof(Type):
				return mColumnTypeMap.Value;
				default:
				return base.EnumConverter(propertyName);
			}
		}


		/// <summary> Convert to property to visible based on other properties. </summary>
		/// <param name="prop">the property to test</param>
		/// <param name="cat">the category to test</param>
		public override bool Visible(string prop, string cat)
		{
			// Round columns show Diameter instead of Depth and Width; both edit the same Depth
			// value, so switching type keeps the size.
			switch (prop)
			{
				case nameof(Depth): case nameof(Width):
				return Type != ColumnType.ROUND;
				case nameof(Diameter):
				return Type == ColumnType.ROUND;
				// Flange and web thickness are shown only for I-beams, but they are still kept and
				// saved for other types.
				case nameof(FlangeThickness): case nameof(WebThickness):
				return Type == ColumnType.IBEAM;
				default:
				return base.Visible(prop, cat);
			}
		}

        const int Version = 20181214;

        /// <summary> Write the data to the given stream. </summary>
        public override void Write(BinaryWriter stream) {
			stream.Write(Version);

			base.Write(stream);
			// Web thickness is written before flange thickness, unlike the constructor order; Read
			// must match this order.
			stream.Write((short)Type);
			stream.Write(Depth);
			stream.Write(Width);
			stream.Write(WebThickness);
			stream.Write(FlangeThickness);

			stream.Write(Version);
		}

		/// <summary> Read the data from the given stream. </summary>
		public override void Read(BinaryReader stream)
		{
			// Tag name is Column, matching the immutable type's name rather than this builder's.
			var justBeforeVersion = IXRARIX.Core.Interfaces.ReadFile.CheckVersion(stream, nameof(Column), Version);

			base.Read(stream);
			Type = (ColumnType)stream.ReadInt16();
			Depth = stream.ReadDouble();
			Width = stream.ReadDouble();
			WebThickness = stream.ReadDouble();
			FlangeThickness = stream.ReadDouble();

			IXRARIX.Core.Interfaces.ReadFile.DoubleCheckVersion(stream, justBeforeVersion);
		}
	}
}
