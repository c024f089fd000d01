/*
 * Net-section flexural rupture check. The moment demand is |demandY × e|, the nominal capacity is
 * Fu × Znet × plate count, and phi is 0.75. The report layout is picked from Applies when it is
 * read, so clearing Applies after construction switches the report to the does-not-apply layout.
 */
using System.ComponentModel;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.VAConnect
{
	[Summary("LoadKey", "PlateCount", "Fu", "Znet", "Mu", "PhiTimesCapacity", "UnityValue")]
	[DisplayName("Flexural Rupture")]
	public class FlexuralRuptureBaseLS : BaseLS
	{
		private readonly double mZnet;
		private readonly double mFu;
		/// <summary>
		/// Stored as double although both constructors take an int.
		/// </summary>
		private readonly double mPlateCount;
		private readonly double mDemandY;
		private readonly double mEccentricity;
		private readonly string mElement;

		/// <summary>
		/// Read each time, so it reflects Applies at report time rather than at construction.
		/// </summary>
		protected override string mLocalReportPath
		{
			get
			{
				if(!Applies)
					return "IXRARIX.VAConnect.Design.Steel.LimitStates.DoesNotApplyLS.rdlc";
				return "IXRARIX.VAConnect.Design.Steel.LimitStates.CopedFlexuralRuptureLS.rdlc";
			}
		}

		#region Constructors

		/// <summary>
		/// Single-plate form: forwards with a plate count of 1.
		/// </summary>
		public FlexuralRuptureBaseLS(string element, double eccentricity, double demandY, double zNet, double fu, string loadset, string loadcombo, int loadkey)
			: this(element, 1, eccentricity, demandY, zNet, fu, loadset, loadcombo, loadkey)
		{

		}

		public FlexuralRuptureBaseLS(string element, int plateCount, double eccentricity, double demandY, double zNet, double fu, string loadset, string loadcombo, int loadkey): base(loadset, loadcombo, loadkey)
		{
			mElement = element;
			mPlateCount = plateCount;
			mEccentricity = eccentricity;
			mDemandY = System.Math.Abs(demandY);

			// Example: demandY = -30 with e = 3 gives Mu = 90. Eccentricity itself is kept signed
			// and is only asserted to be non-negative.
			Demand = System.Math.Abs(demandY * Eccentricity);
			Applies = Demand > 0;

			mZnet = zNet;
			mFu = fu;

			// The assertions run after the fields are assigned because they read the properties.
			Debugging.AssertCondition(Znet > 0, "Znet must be positive");
			Debugging.AssertCondition(Fu > 0, "Fu must be positive");
			Debugging.AssertCondition(Eccentricity >= 0, "Ecc shouldn't be negative.");
			Debugging.AssertCondition(PlateCount > 0, "The plate count must be greater than 0");

			// Example: Fu 65, Znet 2 and 2 plates give 260. A check that does not apply gets
			// double.MaxValue instead.
			NominalCapacity = Applies ? Fu * Znet * PlateCount : double.MaxValue;
			Phi = 0.75;
		}

		#endregion

		#region Properties

		[Units(ETUnit.SECTION_MODULUS_UNIT)]
		[Format(ETUnitFormat.NICE_UNIT)]
		public double Znet
		{
			get { return mZnet; }
		}

		[Units(ETUnit.STRESS_UNIT)]
		[Format(ETUnitFormat.NICE_UNIT)]
		public double Fu
		{
			get { return mFu; }
		}

		[DisplayName("Plate Count")]
		public double PlateCount
		{
			get { return mPlateCount; }
		}

		[Format(ETUnitFormat.NICE_UNIT)]
		[Units(ETUnit.LENGTH_SMALL_UNIT)]
		[DisplayName("e")]
		public double Eccentricity
		{
			get { return mEccentricity; }
		}

		[Units(ETUnit.FORCE_UNIT)]
		[Format(ETUnitFormat.NICE_UNIT)]
		public double Ruy
		{
			get { return mDemandY; }
		}

		[Format(ETUnitFormat.NICE_UNIT)]
		[Units(ETUnit.MOMENT_UNIT)]
		public double Mu
		{
			get { return Demand; }
		}

		[Format(ETUnitFormat.NICE_UNIT)]
		[Units(ETUnit.MOMENT_UNIT)]
		[DisplayName("ϕMn")]
		public double PhiTimesCapacity
		{
			get { return Strength; }
		}

		public string Element
		{
			get { return mElement; }
		}

		public override string Title
		{
			get
			{
				return BuildTitle(Element);
			}
		}

		public static string BuildTitle()
		{
			return "Flexural Rupture";
		}

		/// <summary>
		/// Gives the same text as CopedFlexuralRupture.BuildTitle(element).
		/// </summary>
		public static string BuildTitle(string element)
		{
			return BuildTitle() + " - " + element;
		}
		#endregion
	}
}
