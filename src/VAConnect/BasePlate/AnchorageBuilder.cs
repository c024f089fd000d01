/*
 * Holds the editable settings of an anchor bolt grid: column and row counts, X and Y edge
 * distances, the welded flag, the bolt, and the tension and shear reinforcing types. The settings
 * start either from fixed defaults and BasePlatePreferences or as a copy of an existing Anchorage,
 * and ToImmutable turns them back into a new Anchorage. Write and Read serialize the same fields
 * in one fixed order, with a version marker before and after the record, so Read must consume
 * fields exactly as Write emits them. EnumConverter supplies name maps for the two reinforcing
 * properties, and those maps are static and shared by every builder.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;

namespace IXRARIX.VAConnect.BasePlate
{
	/// <summary>
	/// The mutable version of <see cref="Anchorage"/>, used to edit a connection.
	/// </summary>
	/// <seealso cref="Anchorage"/>
	public class AnchorageBuilder : Builder
	{
		/// <inheritdoc cref="Anchorage.XCount"/>
		[Category("Anchorage")]
		[DisplayName("Column Count")]
		[Description("Number of anchor bolt columns. Columns are parallel to Y")]
		[IntValueRange(500, 2)]
		public int XCount { get; set; }

		/// <inheritdoc cref="Anchorage.YCount"/>
		[Category("Anchorage")]
		[DisplayName("Row Count")]
		[Description("Number of anchor bolt rows.  Rows are parallel to X")]
		[IntValueRange(500, 2)]
		public int YCount { get; set; }

		/// <inheritdoc cref="Anchorage.EdgeX"/>
		[Category("Anchorage")]
		[DisplayName("Edge Distance, X")]
		[Description("X distance from the center of the bolt to the edge of the base plate")]
		[Units(IXRARIX.Core.Units.ETUnit.LENGTH_SMALL_UNIT, IXRARIX.Core.Units.ETUnitRange.POSITIVE_VALUE)]
		public double EX { get; set; }

		/// <inheritdoc cref="Anchorage.EdgeY"/>
		[Category("Anchorage")]
		[DisplayName("Edge Distance, Y")]
		[Description("Y distance from the center of the bolt to the edge of the base plate")]
		[Units(IXRARIX.Core.Units.ETUnit.LENGTH_SMALL_UNIT, IXRARIX.Core.Units.ETUnitRange.POSITIVE_VALUE)]
		public double EY { get; set; }

		/// <inheritdoc cref="Anchorage.Welded"/>
		[Category("Anchorage")]
		[DisplayName("Welded to Base Plate")]
		[Description("Are the anchor bolts welded to the base plate?")]
		public bool Welded { get; set; }

		/// <inheritdoc cref="Anchorage.Bolt"/>
		public AnchorBoltBuilder Bolt { get; set; }

		/// <summary>
		/// Returns a string-to-enum map for the two reinforcing properties; any other property name
		/// falls through to the base class.
		/// </summary>
		public override IReadOnlyDictionary<string, System.Enum> EnumConverter(string propertyName)
		{
			switch (propertyName)
			{
				// Each map is a static Lazy, so it is built on the first request and then reused
				// for every instance.
				case nameof (ShearReinforcing):
				return mShearReinfMap.Value;
				case nameof (TensionReinforcing):
				return mTensionReinfMap.Value;
				default:
				return base.EnumConverter(propertyName);
			}
		}
		/// <summary>
		/// The map is built from Utilities.TensionReinfTypes using each value's Name(); nothing is
		/// built until .Value is first read.
		/// </summary>
		static readonly System.Lazy<IReadOnlyDictionary<string, System.Enum>> mTensionReinfMap = MakeLazyMap(Utilities.TensionReinfTypes, r => r.Name());
		static readonly System.Lazy<IReadOnlyDictionary<string, System.Enum>> mShearReinfMap = MakeLazyMap(Utilities.ShearReinfTypes, r => r.Name());

		/// <inheritdoc cref="Anchorage.TensionReinforcing"/>
		[Category("Anchorage Reinforcing")]
		[DisplayName("Tension")]
		[Description("The type of tension reinforcing for anchorage calculations")]
		public TensionReinforcing TensionReinforcing { get; set; }

		/// <inheritdoc cref="Anchorage.ShearReinforcing"/>
		[Category("Anchorage Reinforcing")]
		[DisplayName("Shear")]
		[Description("The type of shear reinforcing for anchorage calculations")]
		public ShearReinforcing ShearReinforcing { get; set; }

		/// <summary> Create a new instance of (Anchorage)Builder for a new base plate.</summary>
		public AnchorageBuilder() : base(false)
		{
			// Defaults for a new plate are a 3 by 3 bolt grid with an edge distance of 1.5 in both
			// directions; the welded flag and both reinforcing types come from the current
			// BasePlatePreferences values.
			XCount = 3;
			YCount = 3;
			EX = EY = 1.5;
			Welded = BasePlatePreferences.WeldedToBP.BoolValue;
			Bolt = new AnchorBoltBuilder();
			TensionReinforcing = BasePlatePreferences.TensionReinforcment.Current;
			ShearReinforcing = BasePlatePreferences.ShearReinforcment.Current;
		}

		/// <summary>Create a new instance of (Anchorage)Builder from an existing Anchorage.</summary>
		public AnchorageBuilder(Anchorage a) : base(a)
		{
			// Each field is copied from the given Anchorage; its EdgeX and EdgeY become EX and EY.
			XCount = a.XCount;
			YCount = a.YCount;
			EX = a.EdgeX;
			EY = a.EdgeY;
			Welded = a.Welded;
			// The bolt is wrapped in a new AnchorBoltBuilder built from a.Bolt, so it can be
			// edited through its own builder.
			Bolt = new AnchorBoltBuilder(a.Bolt);
			TensionReinforcing = a.TensionReinforcing;
			ShearReinforcing = a.ShearReinforcing;
		}

		/// <summary> Creates a new anchorage based off of the data in this builder.</summary>
		public Anchorage ToImmutable() => new Anchorage(Selected, XCount, YCount, EX, EY, Welded, Bolt?.ToImmutable(), TensionReinforcing, ShearReinforcing);

        /// <summary>
        /// This value is written at both ends of the record, and Read checks it through
        /// CheckVersion and DoubleCheckVersion.
        /// </summary>
        const int Version = 20181214;

        /// <summary> Write the data to the given stream. </summary>
        public override void Write(BinaryWriter stream) {
			// The leading marker comes before the base class data, so Read can check it before
			// calling base.Read.
			stream.Write(Version);

			base.Write(stream);

			// This order is the stored layout, and Read follows it field by field; a change here
			// without the same change in Read makes every later field read from the wrong
			// position.
			stream.Write(XCount);
			stream.Write(YCount);
			stream.Write(EX);
			stream.Write(EY);
			stream.Write(Welded);
			// The bolt writes its own record in the middle of this one.
			Bolt.Write(stream);

			// Both enums are stored as 16-bit values, and Read casts them back from Int16, so
			// their values must fit in a short.
			stream.Write((short)TensionReinforcing);
			stream.Write((short)ShearReinforcing);

			// The trailing marker lets Read confirm that it consumed exactly this record.
			stream.Write(Version);
		}

        /// <summary> Read the data from the given stream. </summary>
        public override void Read(BinaryReader stream)
		{
			// Reads the leading marker under the name AnchorageBuilder and returns a value that is
			// passed to DoubleCheckVersion after the fields are read.
			var justBeforeVersion = IXRARIX.Core.Interfaces.ReadFile.CheckVersion(stream, nameof (AnchorageBuilder), Version);

			base.Read(stream);

			XCount = stream.ReadInt32();
			YCount = stream.ReadInt32();
			EX = stream.ReadDouble();
			EY = stream.ReadDouble();
			Welded = stream.ReadBoolean();

			// A new AnchorBoltBuilder replaces any current bolt before it reads its own record
			// from the stream.
			Bolt = new AnchorBoltBuilder();
			Bolt.Read(stream);

            TensionReinforcing = (TensionReinforcing)stream.ReadInt16();
            ShearReinforcing = (ShearReinforcing)stream.ReadInt16();

			// This second check runs after every field has been read and uses the value returned
			// by CheckVersion.
			IXRARIX.Core.Interfaces.ReadFile.DoubleCheckVersion(stream, justBeforeVersion);
		}
	}
}
