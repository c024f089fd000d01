/*
 * Checks the shear strength of the base metal along a weld as a limit state whose report fields
 * are read-only properties with display attributes. The constructor does all the work. It stores
 * the inputs, asserts their ranges and picks rupture or yield, whichever governs. It then sets
 * Demand, Phi and NominalCapacity on the base class, and the properties read those stored values.
 */
using System.ComponentModel;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Units;

namespace IXRARIX.VAConnect
{
	[DisplayName( "Weld Base Metal Shear" )]
	[Summary( nameof ( LoadKey ), nameof ( WeldLineCount ), nameof ( TotalWeldCapacity ), nameof ( WeldUnitCapacity ), nameof ( ShearLineCount ), nameof ( PhiBMUnitCapacity ), nameof ( Ru ), nameof ( PhiTimesCapacity ), nameof ( UnityValue ) )]
	public class BaseMetalLS : BaseLS
	{
		// Backing Fields
		private readonly double mTotalWeldCapacity;
		private readonly double mWeldUnitCapacity;
		private readonly double mFu;
		private readonly double mFy;
		private readonly double mThickness;
		private readonly double mPhiBaseMetalUnitCapacity;
		private readonly int mWeldLineCount;
		private readonly int mShearLineCount;
		private readonly string mElement;

		/// <summary>
		/// Applies is set in the constructor, so one instance always resolves to the same layout.
		/// </summary>
		protected override string mLocalReportPath => Applies
			? @"IXRARIX.VAConnect.Design.Steel.LimitStates.BaseMetalLS.rdlc"
			: @"IXRARIX.VAConnect.Design.Steel.LimitStates.DoesNotApplyLS.rdlc";

		public BaseMetalLS( double totalWeldCapacity,
			double weldUnitCapacity,
			int weldLineCount,
			double demand,
			string element,
			double thickness,
			double fu,
			double fy,
			int shearLines,
			string loadset,
			string loadcombo,
			int loadkey )
				: base( loadset, loadcombo, loadkey )
		{
			// A zero demand marks the check as not applicable, which selects the does-not-apply
			// layout. As with block shear, the demand is stored as a magnitude.
			Applies = DoubleUtility.NotZero( demand );
			mThickness = thickness;
			mFu = fu;
			mFy = fy;
			mShearLineCount = shearLines;
			mElement = element;
			mTotalWeldCapacity = totalWeldCapacity;
			mWeldUnitCapacity = weldUnitCapacity;
			mWeldLineCount = weldLineCount;

			// These checks read the properties, which return the backing fields, so the fields
			// must already be assigned above.
			Debugging.AssertCondition(Thickness > 0.0, "Plate thickness must be greater than zero");
			Debugging.AssertCondition(Fu >= 0.0, "Plate Fu must be positive");
			Debugging.AssertCondition(Fy >= 0.0, "Plate Fy must be positive");
			Debugging.AssertCondition(TotalWeldCapacity > 0.0, "Total weld capacity must be greater than zero");
			Debugging.AssertCondition(WeldUnitCapacity > 0.0, "Weld unit capacity must be greater than zero");
			Debugging.AssertCondition(WeldLineCount > 0, "Weld line count Fy must be greater than zero");

			// Each pair is a resistance factor and a stress, and MinBy keeps the pair with the
			// smaller product. For Fu = 58 and Fy = 36, 0.75 × 58 = 43.5 beats 1.00 × 36 = 36, so
			// yield governs with factor 1.00. The first variable receives the factor and the
			// second the stress.
			var (phiFu, phiFy) = new[] {
				(0.75, Fu),
				(1.00, Fy)
			}.MinBy(v => v.Item1 * v.Item2);

			// Multiplying 0.6 × stress × thickness gives a capacity per unit length. For example,
			// 0.6 × 36 × 0.5 = 10.8.
			var phiBaseMetalMaterialCapacity = 0.6 * phiFy * Thickness;
			mPhiBaseMetalUnitCapacity = phiFu * phiBaseMetalMaterialCapacity;

			Demand = System.Math.Abs( demand );
			Phi = phiFu;
			// The total weld capacity is scaled by the ratio of base-metal to weld capacity per
			// unit length. It is multiplied by shear lines and divided by weld lines, so two welds
			// feeding one shear line halve the result.
			NominalCapacity = TotalWeldCapacity * phiBaseMetalMaterialCapacity * ShearLineCount /
				(WeldUnitCapacity * WeldLineCount);

			CodeText = "Base Metal Rupture or Yield at weld";
		}

		[Format( ETUnitFormat.NICE_UNIT ), Units( ETUnit.FORCE_UNIT ), DisplayName( "Rn_weld" )]
		public double TotalWeldCapacity => mTotalWeldCapacity;

		[Format( ETUnitFormat.NICE_UNIT ), DisplayName( "Rn_weld unit" ), Units( ETUnit.LINEAR_FORCE_UNIT )]
		public double WeldUnitCapacity => mWeldUnitCapacity;

		[Format( ETUnitFormat.NICE_UNIT ), Units( ETUnit.STRESS_UNIT )]
		public double Fu => mFu;

		[Format( ETUnitFormat.NICE_UNIT ), Units( ETUnit.STRESS_UNIT )]
		public double Fy => mFy;

		[Format( ETUnitFormat.NICE_UNIT ), Units( ETUnit.LENGTH_SMALL_UNIT )]
		public double Thickness => mThickness;

		[Format( ETUnitFormat.NICE_UNIT ), Units( ETUnit.LINEAR_FORCE_UNIT ), DisplayName( "ϕRn_bm unit" )]
		public double PhiBMUnitCapacity => mPhiBaseMetalUnitCapacity;

		[Format( ETUnitFormat.NICE_UNIT ), Units( ETUnit.FORCE_UNIT )]
		public double DemandValue => Demand;

		/// <summary>
		/// Ru and DemandValue both expose the absolute demand under different report names.
		/// </summary>
		[Format( ETUnitFormat.NICE_UNIT ), Units( ETUnit.FORCE_UNIT )]
		public double Ru => Demand;

		[Format( ETUnitFormat.NICE_UNIT ), Units( ETUnit.FORCE_UNIT ), DisplayName( "ϕRn" )]
		public double PhiTimesCapacity => Strength;

		[DisplayName( "Welds" )]
		public int WeldLineCount => mWeldLineCount;

		[DisplayName( "Shear Lines" )]
		public int ShearLineCount => mShearLineCount;

		public string Element => mElement;

		/// <summary>
		/// For element "Plate", the title is "Base Metal - Plate".
		/// </summary>
		public override string Title => BuildTitle(Element);

		public static string BuildTitle()
		{
			return "Base Metal";
		}

		public static string BuildTitle( string element )
		{
			return $"{BuildTitle()} - {element}";
		}
	}
}
