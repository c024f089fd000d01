/*
 * Holds the settings for drawing shear or tension breakout areas and computes the polygon to draw
 * from them. Each setter stores its value and calls UICommands.BroadcastWindowChange only when the
 * value changes, and turning on one breakout display turns the other off. The property-grid
 * overrides supply the sorted bolt names, the enum display names and the visibility rules.
 * ShearGroup and TensionGroup read the open project's model on every call and return null when no
 * project is open. Write and Read store the five settings between two copies of one integer
 * marker.
 */
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using IXRARIX.Data.Load;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;

namespace IXRARIX.VAConnect.BasePlate
{
	public class GraphicDesignGeometry : UIObject
	{
		private bool mShowShearBreakout = false;
		private ShearDirection mSelectedShearDirection = ShearDirection.PositiveX;
		private string mSelectedBreakoutGroup = "A0";
		private TensionType mSelectedTensionType = TensionType.AxialTension;
		private bool mShowTensionBreakout = false;

		public GraphicDesignGeometry()
		{
			Initialize();
		}

		private void Initialize()
		{
			mShowShearBreakout = false;
			mSelectedShearDirection = ShearDirection.PositiveX;
			mSelectedBreakoutGroup = "A0";
			mSelectedTensionType = TensionType.AxialTension;
			mShowTensionBreakout = false;
		}

		/// <summary>
		/// Restores the defaults without calling BroadcastWindowChange. The default group "A0" is
		/// not checked against the project's bolt names.
		/// </summary>
		public void Reset()
		{
			Initialize();
		}

		[Category("Design Geometry"), DisplayName("Show Shear Breakout?"), Description("Show or hide the shear breakout areas."), BooleanText("Shown", "Hidden")]
		public bool ShowShearBreakout
		{
			get
			{
				return mShowShearBreakout;
			}
			set
			{
				if (ShowShearBreakout != value)
				{
					mShowShearBreakout = value;
					// Showing shear clears the tension flag through its field, so only one
					// broadcast is sent. Hiding shear leaves tension hidden.
					if (mShowShearBreakout)
					{
						mShowTensionBreakout = false;
					}
					UICommands.BroadcastWindowChange();
				}
			}
		}

		[Category("Design Geometry"), DisplayName("Shear Direction"), Description("The direction to show shear breakout areas for")]
		public ShearDirection SelectedShearDirection
		{
			get
			{
				return mSelectedShearDirection;
			}
			set
			{
				if (SelectedShearDirection != value)
				{
					mSelectedShearDirection = value;
					UICommands.BroadcastWindowChange();
				}
			}
		}

		[Category("Design Geometry"), DisplayName("Breakout Group"), Description("Select a breakout group, groups are labeled by the anchor they start with."), StringComboBox]
		public string SelectedBreakoutGroup
		{
			get
			{
				return mSelectedBreakoutGroup;
			}
			set
			{
				// A name that is not among the current bolt names is silently ignored, so the grid
				// can only pick existing bolts. Read assigns the field directly and skips this
				// check.
				if (SelectedBreakoutGroup != value && BreakoutGroups.Contains(value))
				{
					mSelectedBreakoutGroup = value;
					UICommands.BroadcastWindowChange();
				}
			}
		}

		[Category("Design Geometry"), DisplayName("Show Tension Breakout?"), Description("Show or hide the tension breakout areas."), BooleanText("Shown", "Hidden")]
		public bool ShowTensionBreakout
		{
			get
			{
				return mShowTensionBreakout;
			}
			set
			{
				if (ShowTensionBreakout != value)
				{
					mShowTensionBreakout = value;
					// This mirrors the shear setter, so at most one breakout kind is shown after
					// any call to either setter.
					if (mShowTensionBreakout)
					{
						mShowShearBreakout = false;
					}
					UICommands.BroadcastWindowChange();
				}
			}
		}

		[Category("Design Geometry"), DisplayName("Tension Type"), Description("The direction to show the tension breakout area for")]
		public TensionType SelectedTensionType
		{
			get
			{
				return mSelectedTensionType;
			}
			set
			{
				if (SelectedTensionType != value)
				{
					mSelectedTensionType = value;
					UICommands.BroadcastWindowChange();
				}
			}
		}

		/// <summary>
		/// Built on first use from the full enum lists. Shear directions use GetNiceName, and
		/// tension types use the Name extension defined below.
		/// </summary>
		private static readonly Lazy<IReadOnlyDictionary<string, Enum>> mShearDirectionMap = MakeLazyMap(DesignGeometryEnums.ShearDirections, s => s.GetNiceName());
		private static readonly Lazy<IReadOnlyDictionary<string, Enum>> mTensionTypeMap = MakeLazyMap(DesignGeometryEnums.TensionTypes, t => t.Name());

		public override IReadOnlyList<string> StringDropDownOptions(string propertyName)
		{
			return propertyName == "SelectedBreakoutGroup"
				? BreakoutGroups
				: base.StringDropDownOptions(propertyName);
		}

		public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
		{
			return propertyName == "SelectedShearDirection" ? mShearDirectionMap.Value :
				propertyName == "SelectedTensionType" ? mTensionTypeMap.Value :
				base.EnumConverter(propertyName);
		}

		/// <summary>
		/// Rebuilt on every access from the open project's bolts and sorted by name. The ?. chain
		/// gives null when GetProject returns null, and ?? then yields an empty list.
		/// </summary>
		private static IReadOnlyList<string> BreakoutGroups =>
			(VAC.Controller.GetProject()?.Model.Bolts.Select(n => n.Name).ToList()).Tee(l => l?.Sort()) ?? new List<string>();

		public override bool Visible(string propertyName, string categoryName)
		{
			// The group and shear-direction rows appear only while shear breakout is shown, and
			// the tension-type row only while tension breakout is shown.
			return propertyName == "SelectedBreakoutGroup" || propertyName == "SelectedShearDirection" ? ShowShearBreakout :
				propertyName == "SelectedTensionType" ? ShowTensionBreakout :
				base.Visible(propertyName, categoryName);
		}

		public IPolygon3D ShearGroup()
		{
			IPolygon3D ret = null;
			if (VAC.Controller.IsProjectOpen)
			{
				double concThickness = VAC.Controller.GetProject().Model.Pedestal.Thickness;
				IPolygon3D concEdge = VAC.Controller.GetProject().Model.PedestalBoundary;

				List<AnchorGeometryBolt> emptyList = new List<AnchorGeometryBolt>();
				List<AnchorGeometryBolt> boltList = new List<AnchorGeometryBolt>();

				foreach (var bolt in VAC.Controller.GetProject().Model.Bolts)
				{
					boltList.Add(new AnchorGeometryBolt(bolt.Location, bolt.Name));
				}

				// The same bolt list is passed as both the second and the third argument.
				var anchorGeomClass = new AnchorGeometryClass(emptyList, boltList, boltList, concEdge, concThickness, true);

				// Both Y directions use the Y breakout data, and every other direction uses the X
				// data. For example, NegativeY picks shearYBreakoutData with start 0.
				List<ShearBreakoutData> tempShear = (SelectedShearDirection == ShearDirection.PositiveY || SelectedShearDirection == ShearDirection.NegativeY) ? anchorGeomClass.shearYBreakoutData : anchorGeomClass.shearXBreakoutData;

				int start;
				// Index 1 of groupPoly serves the positive directions and index 0 the negative
				// ones.
				if (SelectedShearDirection == ShearDirection.PositiveX || SelectedShearDirection == ShearDirection.PositiveY)
				{
					start = 1;
				}
				else
				{
					start = 0;
				}

				// SingleOrDefault returns null when no breakout starts at the selected bolt, and
				// it throws if two entries share that name.
				ShearBreakoutData breakOut = tempShear.SingleOrDefault(b => b.point.Name == mSelectedBreakoutGroup);
				if (breakOut?.groupPoly != null)
				{
					ret = breakOut.groupPoly[start];
				}
			}
			return ret;
		}

		public IPolygon3D TensionGroup()
		{
			if (VAC.Controller.IsProjectOpen)
			{
				var analysisResult = new TensionResult(mSelectedTensionType);
				var modelBuilder = VAC.Controller.GetProject().Model.ToBuilder();
				// No reinforcing is set on the builder before ToImmutable, and the model is mapped
				// with seismic design category A and the synthetic tension result below.
				modelBuilder.Anchorage.TensionReinforcing = TensionReinforcing.NoReinforcing;
				var ap = DesignThread.MapModel(modelBuilder.ToImmutable(), SeismicDesignCategory.A, analysisResult);
				// When MapModel returns null, the method falls through and returns null.
				if (ap != null)
				{
					GroupTensionBreakoutLS groupTensionBreakout = new GroupTensionBreakoutLS(ap);
					return groupTensionBreakout.AncBoundary;
				}
			}

			return null;
		}

		/// <summary>
		/// Supplies a made-up analysis in which each bolt chosen for the tension type carries a
		/// unit force in Z.
		/// </summary>
		private class TensionResult : IAnchorBoltAnalysisResult
		{
			private readonly AnchorBolt[] mEffectiveBolts;
			/// <summary>
			/// One fixed reaction, built when the instance is created, is returned for every query.
			/// </summary>
			private readonly UltimateLoad mTensionReaction = new UltimateLoad(0, "a", false, new ConnectionLoad {LoadSet = "b"});
			
			public TensionResult(TensionType type)
			{
				// ToArray runs the deferred Where at construction, so the chosen bolts are fixed
				// even if the project changes later.
				mEffectiveBolts = EffectiveBolts(type).ToArray();
			}

			public UltimateLoad Reaction => mTensionReaction;

			public double GetAnchorBoltForce(int boltID, Cartesian direction) =>
				direction == Cartesian.Z && mEffectiveBolts.Contains(Bolts[boltID]) ? 1 : 0;

			/// <summary>
			/// Axial tension uses every bolt. The MX types keep the bolts on one extreme Y row, and
			/// all other types keep the bolts on one extreme X column.
			/// </summary>
			private static IEnumerable<AnchorBolt> EffectiveBolts(TensionType type)
			{
				if (type == TensionType.AxialTension)
				{
					return Bolts;
				}

				bool positive = type == TensionType.PositiveMX || type == TensionType.PositiveMY;
				var bounds = Bolts.Select(b => b.Location).Bounds();

				if (type == TensionType.NegativeMX || type == TensionType.PositiveMX)
				{
					// PositiveMX takes the row at maximum Y and NegativeMX the row at minimum Y.
					// For example, with rows at y = -3 and y = 3, PositiveMX keeps the y = 3
					// bolts.
					var y = positive ? bounds.MaximumPoint.Y : bounds.MinimumPoint.Y;
					return Bolts.Where(b => DoubleUtility.Equals(b.Location.Y, y));
				}
				else
				{
					// Here the sense is reversed: PositiveMY keeps the minimum-X column and
					// NegativeMY the maximum-X column. Matching uses DoubleUtility.Equals.
					var x = positive ? bounds.MinimumPoint.X : bounds.MaximumPoint.X;
					return Bolts.Where(b => DoubleUtility.Equals(b.Location.X, x));
				}
			}

			/// <summary>
			/// Reads the current project on every access.
			/// </summary>
			private static IReadOnlyList<AnchorBolt> Bolts => VAC.Controller.GetProject().Model.Bolts;
		}

		public void Write(BinaryWriter stream)
		{
			// The same integer is written before and after the fields, and Read checks both
			// copies.
			stream.Write(20181220);

			stream.Write(ShowShearBreakout);
			stream.Write((int)SelectedShearDirection);
			stream.Write(SelectedBreakoutGroup);
			stream.Write((int)SelectedTensionType);
			stream.Write(ShowTensionBreakout);

			stream.Write(20181220);
		}

		public void Read(BinaryReader stream)
		{
			// Fields must be read in the exact order Write stores them.
			var v = ReadFile.CheckVersion(stream, "GraphicDesignGeometry", 20181220);

			// Read assigns the fields directly, so no broadcast is sent and neither the
			// exclusive-display rule nor the group check applies.
			mShowShearBreakout = stream.ReadBoolean();
			mSelectedShearDirection = (ShearDirection)stream.ReadInt32();
			mSelectedBreakoutGroup = stream.ReadString();
			mSelectedTensionType = (TensionType)stream.ReadInt32();
			mShowTensionBreakout = stream.ReadBoolean();

			ReadFile.DoubleCheckVersion(stream, v);
		}
	}

	public static class DesignGeometryEnums
	{
		private static readonly Lazy<IReadOnlyList<ShearDirection>> mShearDirections = EnumHelpers.BuildLazyCollection<ShearDirection>();
		/// <summary>
		/// Each field reads its Lazy's Value when the class initializes, so the lists are built at
		/// that point.
		/// </summary>
		public static readonly IReadOnlyList<ShearDirection> ShearDirections = mShearDirections.Value;

		private static readonly Lazy<IReadOnlyList<TensionType>> mTensionTypes = EnumHelpers.BuildLazyCollection<TensionType>();
		public static readonly IReadOnlyList<TensionType> TensionTypes = mTensionTypes.Value;

		/// <summary>
		/// Any TensionType that is not listed here throws, so a new enum member needs a case before
		/// its map can be built.
		/// </summary>
		public static string Name(this TensionType tension)
		{
			switch (tension)
			{
				case TensionType.AxialTension: return tension.GetNiceName();
				case TensionType.PositiveMX: return "Positive MX";
				case TensionType.NegativeMX: return "Negative MX";
				case TensionType.PositiveMY: return "Positive MY";
				case TensionType.NegativeMY: return "Negative MY";
				default: throw new IXRARIXException("Add a new TensionType.");
			}
		}
	}
}
