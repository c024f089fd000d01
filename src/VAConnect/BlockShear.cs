/*
 * Computes block shear for plates. The capacity is the smaller of net shear rupture and gross
 * shear yield, each plus a tension rupture term scaled by Ubs, multiplied by the number of plates.
 * BlockShearLS takes the areas directly. WeldBSLS and BoltBSLS derive the areas from lengths,
 * thickness and, for bolts, hole deductions, and hand them to its constructor. After construction,
 * HasNoDemand can switch the report and the display strings to a does-not-apply form.
 */
using System;
using System.ComponentModel;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;

namespace IXRARIX.VAConnect
{
	[Summary( nameof ( LoadKey ), nameof ( Thickness ), nameof ( PlateCount ), nameof ( Fy ), nameof ( Fu ), nameof ( Ubs ), nameof ( Agv ), nameof ( Anv ), nameof ( DisplayAnt ), nameof ( Ru ), nameof ( DisplayPhiRn ), nameof ( UnityValue ) )]
	[DisplayName( "Block Shear" )]
	public class BlockShearLS : BaseLS
	{
		// Backing Fields
		private readonly double mFuAnv;
		private readonly double mFyAgv;
		private readonly double mUbsFuAnt;
		private readonly double mFu;
		private readonly double mFy;
		private readonly double mUbs;
		private readonly double mThickness;
		private readonly double mPlateCount;
		private readonly double mAgv;
		private readonly double mAnv;
		private readonly double mAnt;
		private readonly string mElement;
		/// <summary>
		/// Set true by the constructor and cleared only by HasNoDemand; it selects the report path
		/// and the N/A display strings.
		/// </summary>
		private bool mHasRealDemand;

		// Display Methods
		protected override string mLocalReportPath => HasRealDemand
			? @"IXRARIX.VAConnect.Design.Steel.LimitStates.BlockShear.BlockShearLS.rdlc"
			: @"IXRARIX.VAConnect.Design.Steel.LimitStates.DoesNotApplyLS.rdlc";

		/// <summary>
		/// Single-plate overload that forwards everything with a plate count of 1.
		/// </summary>
		public BlockShearLS(string element, double demand, double fy, double fu, double thickness, double agv, double anv, double ant, bool uniformStress, string loadset, string loadcombo, int loadkey)
			: this(element, demand, fy, fu, thickness, plateCount: 1, agv, anv, ant, uniformStress, loadset, loadcombo, loadkey)
		{
		}

		public BlockShearLS(string element, double demand, double fy, double fu, double thickness, int plateCount, double agv, double anv, double ant, bool uniformStress, string loadset, string loadcombo, int loadkey)
			: base(loadset, loadcombo, loadkey)
		{
			mHasRealDemand = true;
			mElement = element;
			// Only the magnitude of demand is kept, so a negative demand is checked the same as a
			// positive one.
			Demand = Math.Abs(demand);
			mFu = fu;
			mFy = fy;
			// Ubs is 1.0 for uniform tension stress and 0.5 otherwise, which halves the tension
			// term.
			mUbs = uniformStress ? 1.0 : 0.5;
			mThickness = thickness;
			mPlateCount = plateCount;
			mAgv = agv;
			mAnv = anv;
			mAnt = ant;

			Debugging.AssertCondition(Fy >= 0.0, "Plate Fy must be positive");
			Debugging.AssertCondition(Fu >= 0.0, "Plate Fu must be positive");
			Debugging.AssertCondition(Thickness > 0.0, "Plate thickness must be positive");
			Debugging.AssertCondition(Agv > 0.0, "Agv must be positive");
			Debugging.AssertCondition(Anv > 0.0, "Anv must be positive");
			Debugging.AssertCondition(Ant > 0.0, "Ant must be positive");
			Debugging.AssertCondition(PlateCount > 0.0, "The plate count must be greater than 0");

			Phi = 0.75;
			mFuAnv = 0.6 * Fu * Anv;
			mFyAgv = 0.6 * Fy * Agv;
			mUbsFuAnt = Ubs * Fu * Ant;
			// Both branches share the tension term, so only the shear term decides. With Fu 58, Fy
			// 36, Anv 2, Agv 3, Ant 1 and Ubs 1, the comparison is 69.6 + 58 = 127.6 against 64.8
			// + 58 = 122.8, so yield governs and 122.8 is multiplied by the plate count.
			NominalCapacity = Math.Min( FuAnv + UbsFuAnt, FyAgv + UbsFuAnt ) * PlateCount;
		}

		[Units( ETUnit.FORCE_UNIT ), Format( ETUnitFormat.NICE_UNIT )]
		public double FuAnv => mFuAnv;

		[Units( ETUnit.FORCE_UNIT ), Format( ETUnitFormat.NICE_UNIT )]
		public double FyAgv => mFyAgv;

		[Units( ETUnit.FORCE_UNIT ), Format( ETUnitFormat.NICE_UNIT )]
		public double UbsFuAnt => mUbsFuAnt;

		[Units( ETUnit.AREA_SMALL_UNIT ), Format( ETUnitFormat.NICE_UNIT )]
		public double Agv => mAgv;

		[Units( ETUnit.AREA_SMALL_UNIT ), Format( ETUnitFormat.NICE_UNIT )]
		public double Anv => mAnv;

		[Units( ETUnit.AREA_SMALL_UNIT ), Format( ETUnitFormat.NICE_UNIT )]
		public double Ant => mAnt;

		[DisplayName( "Ant" )]
		[Units( ETUnit.AREA_SMALL_UNIT ), Format( ETUnitFormat.NICE_UNIT )]
		public string DisplayAnt => HasRealDemand
			? Unit.show( ETUnit.AREA_SMALL_UNIT, Ant )
			: "N/A";

		[Units( ETUnit.UNITLESS_UNIT ), Format( ETUnitFormat.NICE_UNIT )]
		public double Ubs => mUbs;

		[Units( ETUnit.STRESS_UNIT ), Format( ETUnitFormat.NICE_UNIT )]
		public double Fu => mFu;

		[Units( ETUnit.STRESS_UNIT ), Format( ETUnitFormat.NICE_UNIT )]
		public double Fy => mFy;

		[Units( ETUnit.LENGTH_SMALL_UNIT ), Format( ETUnitFormat.NICE_UNIT )]
		public double Thickness => mThickness;

		/// <summary>
		/// Stored as a double even though the constructor takes an int.
		/// </summary>
		[DisplayName( "Plate Count" )]
		public double PlateCount => mPlateCount;

		[Units( ETUnit.FORCE_UNIT ), Format( ETUnitFormat.NICE_UNIT ), DisplayName( "Rn" )]
		public double Capacity => NominalCapacity;

		[Units( ETUnit.FORCE_UNIT ), Format( ETUnitFormat.NICE_UNIT )]
		public double Ru => Demand;

		[Units( ETUnit.FORCE_UNIT ), Format( ETUnitFormat.NICE_UNIT ), DisplayName( "ϕRn" )]
		public double PhiTimesCapacity => Strength;

		/// <summary>
		/// Formats the same strength as PhiTimesCapacity, or N/A when there is no real demand.
		/// </summary>
		[Units( ETUnit.FORCE_UNIT ), Format( ETUnitFormat.NICE_UNIT ), DisplayName( "ϕRn" )]
		public string DisplayPhiRn => HasRealDemand
			? Unit.show( ETUnit.FORCE_UNIT, PhiTimesCapacity )
			: "N/A";

		// Logic
		public string Element => mElement;

		public override string Title => BuildTitle( Element );

		public static string BuildTitle()
		{
			return "Block Shear";
		}
		
		public static string BuildTitle( string element )
		{
			return $"{BuildTitle()} - {element}";
		}

		/// <summary>
		/// Call after construction to keep the computed values but report the check as not
		/// applying; nothing sets the flag back to true.
		/// </summary>
		public void HasNoDemand()
		{
			mHasRealDemand = false;
		}

		public override bool HasRealDemand => mHasRealDemand;
	}

	public partial class WeldBSLS : BlockShearLS
	{
		/// <summary>
		/// Welded form: the areas come from lengths and thickness alone, with shear areas doubled
		/// when two shear lines resist.
		/// </summary>
		public WeldBSLS(string element, double demand, double fy, double fu, double shearLength, double tensionLength, double thickness, int plateCount, bool uniformStress, bool twoShearResistanceLines, string loadset, string loadcombo, int loadkey)
			: base(element, demand, fy, fu, thickness, plateCount, CalcAgv(shearLength, thickness, twoShearResistanceLines), CalcAnv(shearLength, thickness, twoShearResistanceLines),
				CalcAnt(tensionLength, thickness), uniformStress, loadset, loadcombo, loadkey)
		{
		}

		private static double CalcAgv( double shearLength, double thickness, bool twoShearResistanceLines )
		{
			return shearLength * thickness * ( twoShearResistanceLines ? 2 : 1 );
		}

		/// <summary>
		/// Net shear area equals the gross area here because no hole deduction is made.
		/// </summary>
		private static double CalcAnv( double shearLength, double thickness, bool twoShearResistanceLines )
		{
			return CalcAgv( shearLength, thickness, twoShearResistanceLines );
		}

		private static double CalcAnt( double tensionLength, double thickness )
		{
			return tensionLength * thickness;
		}
	}

	public partial class BoltBSLS : BlockShearLS
	{
		/// <summary>
		/// Single-plate overload of the bolted form.
		/// </summary>
		public BoltBSLS(string element, double demand, double fy, double fu, double shearLength, double tensionLength, double thickness, double boltsAlongShear, double boltsAlongTension, double effectiveHoleSize, bool uniformStress, bool twoShearResistanceLines, string loadset, string loadcombo, int loadkey)
			: this(element, demand, fy, fu, shearLength, tensionLength, thickness, plateCount: 1, boltsAlongShear, boltsAlongTension, effectiveHoleSize, uniformStress, twoShearResistanceLines, loadset, loadcombo, loadkey)
		{
		}

		public BoltBSLS(string element, double demand, double fy, double fu, double shearLength, double tensionLength, double thickness, int plateCount, double boltsAlongShear, double boltsAlongTension, double effectiveHoleSize, bool uniformStress, bool twoShearResistanceLines, string loadset, string loadcombo, int loadkey)
			: base(element, demand, fy, fu, thickness, plateCount, CalcAgv(shearLength, thickness, twoShearResistanceLines),
				CalcAnv(shearLength, thickness, twoShearResistanceLines, boltsAlongShear, effectiveHoleSize),
				CalcAnt(tensionLength, thickness, twoShearResistanceLines, boltsAlongTension, effectiveHoleSize), uniformStress, loadset, loadcombo, loadkey)
		{
		}

		private static double CalcAgv( double shearLength, double thickness, bool twoShearResistanceLines )
		{
			return shearLength * thickness * ( twoShearResistanceLines ? 2 : 1 );
		}

		/// <summary>
		/// Subtracts holes along the shear length, with the last hole counted as half. With length
		/// 9, 3 bolts, hole 0.875 and thickness 0.5 on one line, (9 − 2.5 × 0.875) × 0.5 = 3.40625;
		/// two lines double that result.
		/// </summary>
		private static double CalcAnv( double shearLength, double thickness, bool twoShearResistanceLines, double boltsAlongShear, double effectiveHoleSize )
		{
			return ( shearLength - ( boltsAlongShear - 0.5 ) * effectiveHoleSize ) * thickness * ( twoShearResistanceLines ? 2 : 1 );
		}

		private static double CalcAnt( double tensionLength, double thickness, bool twoShearResistanceLines, double boltsAlongTension, double effectiveHoleSize )
		{
			// Deducts the tension bolts' holes less half a hole per shear line. Length 2, one
			// bolt, hole 0.875, thickness 0.5 and one line give (2 − 0.5 × 0.875) × 0.5 = 0.78125;
			// with two lines and two bolts the deduction is one full hole.
			return ( tensionLength - ( boltsAlongTension - 0.5 * ( twoShearResistanceLines ? 2 : 1 ) ) * effectiveHoleSize ) * thickness;
		}
	}
}
