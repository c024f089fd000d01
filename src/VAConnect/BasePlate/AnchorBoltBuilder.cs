/*
 * Edits one base-plate anchor bolt as mutable properties for a property grid, then freezes them
 * into an AnchorBolt through ToImmutable; the constructor taking an AnchorBolt goes the other way.
 * Visible and EnumConverter hide fields that do not apply to the chosen anchor Type and narrow the
 * diameter choices to that type. Write and Read store the same fields in the same order between
 * two copies of a version tag, so they must change together.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Units;
using IXRARIX.Core.Geometry;

using static IXRARIX.Data.UIObject;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.VAConnect.BasePlate
{
	public class AnchorBoltBuilder : Builder
	{
		/// <summary>
		/// Built on first use and shared by every instance; maps display names to AnchorType values
		/// for the Type drop-down.
		/// </summary>
		static readonly Lazy<IReadOnlyDictionary<string , Enum>> mAnchorTypeMap = MakeLazyMap<AnchorType>(Utilities.AnchorTypes , Utilities.Name);
		static readonly Lazy<IReadOnlyDictionary<string , Enum>> mNutTypeMap = MakeLazyMap<NutType>(Utilities.NutTypes , Utilities.Name);
		/// <summary>
		/// Per-instance diameter lists, one per anchor type, each built on first use; EnumConverter
		/// picks among them by the current Type.
		/// </summary>
		readonly Lazy<IReadOnlyDictionary<string , Enum>> mRodMap , mHeadedBoltMap , mHeadedStudMap , mHookedBoltMap;

		/// <summary>
		/// A fresh bolt takes BasePlatePreferences values where they exist, otherwise fixed
		/// starting values: Size D0750, Embed 12, no hook, at the origin.
		/// </summary>
		public AnchorBoltBuilder():base(false)
		{
			// Both constructors build these four maps the same way, so a change to the diameter
			// lists must be made in each. Threaded rods and headed bolts share the D4000 argument;
			// studs use D1000 and hooked bolts D2000.
			mRodMap = MakeLazyMap<BoltDiameter>(BoltUtilities.FilteredSizes(BoltDiameter.D4000), b=>BoltUtilities.Name(b));
			mHeadedBoltMap = MakeLazyMap<BoltDiameter>(BoltUtilities.FilteredSizes(BoltDiameter.D4000), b=>BoltUtilities.Name(b));
			mHeadedStudMap = MakeLazyMap<BoltDiameter>(BoltUtilities.FilteredSizes(BoltDiameter.D1000), b=>BoltUtilities.Name(b));
			mHookedBoltMap = MakeLazyMap<BoltDiameter>(BoltUtilities.FilteredSizes(BoltDiameter.D2000), b => BoltUtilities.Name(b));
			Name = "Bolt";
			Type=BasePlatePreferences.AnchorType.Current;
			Size = BoltDiameter.D0750;
			Fy=BasePlatePreferences.BoltFy.DoubleValue;
			Fu=BasePlatePreferences.BoltFu.DoubleValue;
			Ductile = BasePlatePreferences.DuctileBolt.BoolValue;
			Embed=12;
			NutType = BasePlatePreferences.NutType.Current;
			HookLength=0;
			X=0;
			Y=0;
		}

		/// <summary>
		/// Copies every editable field from an existing AnchorBolt; only X and Y come from its
		/// Location, and ToImmutable later rebuilds the point with a Z of 0.
		/// </summary>
		public AnchorBoltBuilder(AnchorBolt bolt):base((ModelObject)bolt)
		{
			mRodMap = MakeLazyMap<BoltDiameter>(BoltUtilities.FilteredSizes(BoltDiameter.D4000), b=>BoltUtilities.Name(b));
			mHeadedBoltMap = MakeLazyMap<BoltDiameter>(BoltUtilities.FilteredSizes(BoltDiameter.D4000), b=>BoltUtilities.Name(b));
			mHeadedStudMap = MakeLazyMap<BoltDiameter>(BoltUtilities.FilteredSizes(BoltDiameter.D1000), b=>BoltUtilities.Name(b));
			mHookedBoltMap = MakeLazyMap<BoltDiameter>(BoltUtilities.FilteredSizes(BoltDiameter.D2000), b=>BoltUtilities.Name(b));
			Name =  bolt.Name;
			Type = bolt.AnchorType;
			Size =  bolt.Size;
			Fu =  bolt.Fu;
			Fy =  bolt.Fy;
			Ductile =  bolt.Ductile;
			Embed =  bolt.Embed;
			NutType =  bolt.NutType;
			HookLength =  bolt.HookLength;
			X =  bolt.Location.X;
			Y =  bolt.Location.Y;
		}

		/// <summary>
		/// Selected comes from the base Builder.
		/// </summary>
		public AnchorBolt ToImmutable() => new AnchorBolt(Selected, Name, Size, Embed, new ImmutablePoint3D(X , Y , 0), Type, NutType, HookLength, Fy, Fu, Ductile);

		[Browsable(false)]
		public string Name
		{
			get;
			set;
		}

		[Category("Typical Anchor Bolt")]
		[Description("The particular type of each anchor")]
		[DisplayName("Anchor Type")]
		public AnchorType Type
		{
			get;
			set;
		}

		/// <summary>
		/// The diameter of each anchor bolt
		/// </summary>
		[Category("Typical Anchor Bolt")]
		[Description("The diameter of each anchor bolt. Diameter options are a function of the anchor type.")]
		[DisplayName("Diameter")]
		public BoltDiameter Size
		{
			get;
			set;
		}

		/// <summary>
		/// The ultimate stress of each anchor bolt
		/// </summary>
		[Category("Typical Anchor Bolt")]
		[Description("The ultimate stress of each anchor bolt.")]
		[DisplayName("Fu")]
		[Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
		public double Fu
		{
			get;
			set;
		}

		/// <summary>
		/// The yield stress of each anchor bolt
		/// </summary>
		[Category("Typical Anchor Bolt")]
		[Description("The yield stress of each anchor bolt.")]
		[DisplayName("Fy")]
		[Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
		public double Fy
		{
			get;
			set;
		}

		[Category("Typical Anchor Bolt")]
		[Description("See \"steel element, ductile\" in ACI 318, Section 2.3 for the definition of a ductile anchor.")]
		[DisplayName("Is Ductile")]
		public bool Ductile
		{
			get;
			set;
		}

		[Category("Typical Anchor Bolt")]
		[Description("The length the bolt extends into the concrete")]
		[DisplayName("Embed Length")]
		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
		public double Embed
		{
			get;
			set;
		}

		/// <summary>
		/// The type of nut embeded into the concrete
		/// </summary>
		[Category("Typical Anchor Bolt")]
		[Description("The particular type of nut embeded in the concrete")]
		[DisplayName("Nut Type")]
		public NutType NutType
		{
			get;
			set;
		}

		/// <summary>
		/// The length of the anchor's hook
		/// </summary>
		[Category("Typical Anchor Bolt")]
		[Description("The length of the anchor's hook")]
		[DisplayName("Hook Length")]
		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
		public double HookLength
		{
			get;
			set;
		}

		[Browsable(false)]
		public double X
		{
			get;
			set;
		}

		[Browsable(false)]
		public double Y
		{
			get;
			set;
		}

		/// <summary>
		/// Example: with Type set to HeadedStud, both HookLength and NutType are hidden, while
		/// HookedBolt shows HookLength but not NutType. Other properties follow the base rule.
		/// </summary>
		public override bool Visible(string propertyName, string categoryName)
		{
			switch(propertyName)
			{
				case "HookLength":
					return Type==AnchorType.HookedBolt;
				case "NutType":
					return Type == AnchorType.HeadedBolt || Type==AnchorType.ThreadedRod;
				default:
					return base.Visible(propertyName, categoryName);
			}
		}

		public override IReadOnlyDictionary<string , Enum> EnumConverter(string propertyName)
		{
			switch(propertyName)
			{
				case "Type":
					return mAnchorTypeMap.Value;
				case "NutType":
					return mNutTypeMap.Value;
				case "Size":
					// The list follows Type at the time of the call; Size itself is not checked or
					// reset here when Type changes. ThreadedRod and any type not listed get the
					// rod list.
					switch(Type)
					{
						case AnchorType.HeadedBolt:
							return mHeadedBoltMap.Value;
						case AnchorType.HeadedStud:
							return mHeadedStudMap.Value;
						case AnchorType.HookedBolt:
							return mHookedBoltMap.Value;
						case AnchorType.ThreadedRod:
						default:
							return mRodMap.Value;
					}
			}
			return base.EnumConverter(propertyName);
		}

		public override void Write(BinaryWriter stream)
		{
			// The version tag is written first and last; Read passes the leading one to
			// CheckVersion and the trailing one to DoubleCheckVersion.
			stream.Write(20181214);
			base.Write(stream);
			stream.Write(Name);
			// Enums are stored as 16-bit values, so Read casts them back from ReadInt16 at the
			// same positions.
			stream.Write((short)Size);
			stream.Write(Embed);
			stream.Write(X);
			stream.Write(Y);
			stream.Write((short)Type);
			stream.Write( (short)NutType);
			stream.Write(HookLength);
			stream.Write(Fy);
			stream.Write(Fu);
			stream.Write(Ductile);
			stream.Write(20181214);
		}
		public override void Read(BinaryReader stream)
		{
			// Fields are read in exactly the order Write emits them; reordering either side shifts
			// every later value.
			int version = ReadFile.CheckVersion(stream, "AnchorBolt", 20181214);
			base.Read(stream);
			Name = stream.ReadString();
			Size = (BoltDiameter)stream.ReadInt16();
			Embed = stream.ReadDouble();
			X = stream.ReadDouble();
			Y = stream.ReadDouble();
			Type = (AnchorType)stream.ReadInt16();
			NutType = (NutType)stream.ReadInt16();
			HookLength = stream.ReadDouble();
			Fy = stream.ReadDouble();
			Fu = stream.ReadDouble();
			Ductile = stream.ReadBoolean();
			ReadFile.DoubleCheckVersion(stream, version);
		}
	}
}
