/*
 * Carries the shared inputs and report values for a coped-beam flexural check. The constructor
 * derives the eccentricity, the absolute shear, the moment demand and the reduced depth ho, and
 * sets phi to 0.9. It sets NominalCapacity only when the check does not apply. The Summary
 * attribute lists properties by name as strings, including Demand and UnityValue from BaseLS.
 */
using System.ComponentModel;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.VAConnect
{
	[Summary("LoadKey", "Ecc", "Ruy", "Demand", "PhiTimesCapacity", "UnityValue", "Details")]
	[DisplayName("Coped Flexural Capacity")]
	public class CopedFlexuralCapacityBaseLS : BaseLS
	{
		private readonly string mReportPath;
		private readonly double mFy;
		private readonly double mThickness;
		private readonly double mEcc;
		private readonly double mDepth;
		private readonly double mDemandY;
		private readonly double mHo;
		private readonly string mDetails;
		private readonly string mElement;

		protected override string mLocalReportPath { get { return this.mReportPath; } }

		#region Constructors

		public CopedFlexuralCapacityBaseLS(string element, CopedBeam beam, double demandY, string loadset, string loadcombo, int loadkey)
			: base(loadset, loadcombo, loadkey)
		{
			mElement = element;
			// Eccentricity is the offset plus the deeper of the two cope lengths, e.g. Offset 0.5,
			// Ct 4 and Cb 3 give 4.5.
			mEcc = beam.Offset + DoubleUtility.Max(beam.Ct, beam.Cb);
			mFy = beam.Fy;
			mDepth = beam.Depth;
			// The sign is dropped, so Ruy is always non-negative.
			mDemandY = System.Math.Abs(demandY);

			// Example: demandY = -20 with Ecc = 4.5 gives Demand 90. A zero shear or zero
			// eccentricity leaves the check not applying.
			Demand = System.Math.Abs(demandY * Ecc);
			Applies = Demand > 0;

			mThickness = beam.WebThickness;
			// Remaining web depth after both copes, e.g. 18 - 2 - 0 = 16 for a top cope only.
			mHo = beam.Depth - beam.Dct - beam.Dcb;
			Phi = 0.9;

			// A check that does not apply gets an unbounded capacity rather than a computed one.
			if (!Applies)
			{
				NominalCapacity = double.MaxValue;
			}

			// These run after every field is set because they read the properties, not the
			// arguments.
			Debugging.AssertObject(beam, "beam sent to CopedFlexuralCapacityBaseLS");
			Debugging.AssertCondition(Fy > 0, "Fy must be positive");
			Debugging.AssertCondition(Ho > 0, "Ho must be positive");
			Debugging.AssertCondition(Thickness > 0, "Thickness must be positive");
			Debugging.AssertCondition(Depth > 0, "Beam depth must be positive");
		}

		#endregion

		#region Properties

		[Format(ETUnitFormat.NICE_UNIT)]
		[Units(ETUnit.STRESS_UNIT)]
		public double Fy
		{
			get { return mFy; }
		}

		[Units(ETUnit.LENGTH_SMALL_UNIT)]
		[Format(ETUnitFormat.NICE_UNIT)]
		public double Thickness
		{
			get { return mThickness; }
		}

		[Format(ETUnitFormat.NICE_UNIT)]
		[Units(ETUnit.LENGTH_SMALL_UNIT)]
		public double Depth
		{
			get { return mDepth; }
		}

		[Units(ETUnit.LENGTH_SMALL_UNIT)]
		[Format(ETUnitFormat.NICE_UNIT)]
		public double Ho
		{
			get { return mHo; }
		}

		[DisplayName("e")]
		[Units(ETUnit.LENGTH_SMALL_UNIT)]
		[Format(ETUnitFormat.NICE_UNIT)]
		public double Ecc
		{
			get { return mEcc; }
		}

		[Format(ETUnitFormat.NICE_UNIT)]
		[Units(ETUnit.FORCE_UNIT)]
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
		[DisplayName("ϕMn")]
		[Units(ETUnit.MOMENT_UNIT)]
		public double PhiTimesCapacity
		{
			get { return Strength; }
		}

		public virtual string Details
		{
			get { return mDetails; }
		}

		public string Element
		{
			get { return mElement; }
		}

		public override string Title
		{
			get { return BuildTitle(Element); }
		}
		#endregion

		/// <summary>
		/// Gives the same text as CopedFlexuralCapacity.BuildTitle(element).
		/// </summary>
		public static string BuildTitle(string element)
		{
			return "Flexural Yielding/Buckling - " + element;
		}
	}
}
