/*
 * Checks LRFD bolt tension with shear and prying on a double-angle connection. The constructor
 * first derives the reduced tensile stress F'nt from the shear per bolt. From the angle legs and
 * bolt layout it then builds the distances a, b, a' and b', the tributary length p and the prying
 * factor Q. Finally it sets Demand and NominalCapacity on the base class, with Phi 0.75. Every
 * field is set once in the constructor and read back through unit-tagged properties for the
 * summary and the report.
 */
using System;
using System.ComponentModel;
using System.Linq;
using IXRARIX.Core.Utility;
using Microsoft.Reporting.WinForms;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.VAConnect
{
	/// <summary>
	/// AISC 360-10 Section J3.6 (LRFD)
	/// </summary>
	[DisplayName("Bolt Tension w/ Shear & Prying")]
	[Summary("LoadKey", "FntPrime", "Tc", "Q", "PhiTimesCapacity", "UnityValue")]
	public class BoltShearTensionPryingLS : BaseLS
	{
		private readonly double mA;
		private readonly double mAprime;
		private readonly double mB;
		private readonly double mBprime;
		private readonly double mDprime;
		private readonly double mN;
		private readonly double mP;
		private readonly double mTc;
		private readonly double mTcplate;
		private readonly double mRho;
		private readonly double mDelta;
		private readonly double mAlphaPrime;
		private readonly double mQ;
		private readonly double Vy;
		private readonly double mEcc;
		private readonly double mFntPrime;
		private readonly string mElement;

		/// <summary>
		/// Picks the report template from Applies, so a check that does not apply prints the
		/// generic does-not-apply layout.
		/// </summary>
		protected override string mLocalReportPath
		{
			get
			{
				if (!Applies)
					return "IXRARIX.VAConnect.Design.Steel.LimitStates.DoesNotApplyLS.rdlc";
				else
					return "IXRARIX.VAConnect.Design.Steel.LimitStates.BoltShearTensionPryingLS.rdlc";
			}
		}

		public BoltShearTensionPryingLS(string element, DoubleAngle _ll, BoltGroup _blt, double demandX, double demandY, string loadset, string loadcombo, int loadkey)
			: base(loadset, loadcombo, loadkey)
		{
			Debugging.AssertObject(_blt, "bolts sent to BoltShearTensionPryingLS");
			Debugging.AssertObject(_ll, "double angles sent to BoltShearTensionPryingLS");

			mElement = element;

			// Only a positive demandX counts as tension; zero or compression skips every geometric
			// step below and leaves those fields at 0.
			Applies = demandX > 0;

			if (Applies)
			{
				Vy = Math.Abs(demandY);
				mN = _blt.CountTotal;
				// Reads DemandY and N through their properties, so Vy and mN must already be
				// assigned; the argument is the shear stress per bolt, Vy over n times the bolt
				// area.
				var boltResult = Spec.SingleBoltWithShearTensileCapacity(_blt.Typical, DemandY / (N * _blt.Typical.Area));
				mFntPrime = boltResult.Capacity / _blt.Typical.Area;
				// Tc is the per-bolt available tension 0.75·F'nt·Ab; later steps read it through
				// the property, so F'nt must be set first.
				mTc = 0.75 * FntPrime * _blt.Typical.Area;
				mB = (_blt.SpacingX - _ll.Separation - _ll.Thickness) / 2.0;
				// a is the leg distance beyond the bolt line, capped at 1.25 times b.
				mA = Math.Min((2.0 * _ll.OutstandingLegLength + _ll.Separation - _blt.SpacingX) / 2.0, 1.25 * B);
				mAprime = A + _blt.Typical.Diameter / 2;
				mBprime = B - _blt.Typical.Diameter / 2;
				mRho = Bprime / Aprime;
				// Tributary length per bolt row: the angle length shared over the rows, but never
				// more than the row spacing.
				mP = Math.Min(_ll.Length / _blt.CountY, _blt.SpacingY);
				mTcplate = Math.Sqrt((4 * Tc * Bprime) / (0.9 * P * _ll.Fu));
				mDprime = Spec.CalcStandardHoleDiameter(_blt.Typical.Size, false);
				mDelta = 1 - Dprime / P;
				mAlphaPrime = 1.0 / (Delta * (1.0 + Rho)) * (Math.Pow(Tcplate / _ll.Thickness, 2) - 1.0);

				// Example: t 0.5, tc 0.6, δ 0.8 and ρ 0.5 give α' = (1.44 − 1)/(0.8·1.5) ≈ 0.37,
				// so the middle branch gives Q ≈ 0.694·(1 + 0.8·0.37) ≈ 0.90. With a positive δ
				// and ρ, a leg at least tc thick gives α' ≤ 0 and Q stays 1.
				if (AlphaPrime <= 0)
					mQ = 1.0;
				else if (AlphaPrime > 1.0)
					mQ = Math.Pow(_ll.Thickness / Tcplate, 2) * (1 + Delta);
				else
					mQ = Math.Pow(_ll.Thickness / Tcplate, 2) * (1 + Delta * AlphaPrime);

				Demand = demandX;
				// Capacity of the whole group: Q times F'nt times the bolt area times the bolt
				// count.
				NominalCapacity = Q * FntPrime * _blt.Typical.Area * N;
			}
			else
			{
				Demand = 0;
				// A capacity of MaxValue keeps a skipped check from governing.
				NominalCapacity = double.MaxValue;
			}
			// Phi is set after both branches, so it holds whether or not the check applies.
			Phi = 0.75;
		}

		[Units(ETUnit.LENGTH_SMALL_UNIT)]
		[Format(ETUnitFormat.NICE_UNIT)]
		public double A { get { return mA; } }

		[Units(ETUnit.LENGTH_SMALL_UNIT)]
		[Format(ETUnitFormat.NICE_UNIT)]
		public double B { get { return mB; } }

		[Units(ETUnit.LENGTH_SMALL_UNIT)]
		[Format(ETUnitFormat.NICE_UNIT)]
		public double Aprime { get { return mAprime; } }

		[Units(ETUnit.LENGTH_SMALL_UNIT)]
		[Format(ETUnitFormat.NICE_UNIT)]
		public double Bprime { get { return mBprime; } }

		[Units(ETUnit.LENGTH_SMALL_UNIT)]
		[Format(ETUnitFormat.NICE_UNIT)]
		public double Dprime { get { return mDprime; } }

		[Units(ETUnit.UNITLESS_UNIT)]
		[Format(ETUnitFormat.NICE_UNIT)]
		public double N { get { return mN; } }

		[Units(ETUnit.LENGTH_SMALL_UNIT)]
		[Format(ETUnitFormat.NICE_UNIT)]
		public double P { get { return mP; } }

		[Units(ETUnit.LENGTH_SMALL_UNIT)]
		[Format(ETUnitFormat.NICE_UNIT)]
		public double Tcplate { get { return mTcplate; } }

		[Units(ETUnit.UNITLESS_UNIT)]
		[Format(ETUnitFormat.NICE_UNIT)]
		public double Rho { get { return mRho; } }

		[Units(ETUnit.UNITLESS_UNIT)]
		[Format(ETUnitFormat.NICE_UNIT)]
		public double Delta { get { return mDelta; } }

		[Units(ETUnit.UNITLESS_UNIT)]
		[Format(ETUnitFormat.NICE_UNIT)]
		public double AlphaPrime { get { return mAlphaPrime; } }

		[Units(ETUnit.FORCE_UNIT)]
		[Format(ETUnitFormat.NICE_UNIT)]
		public double Tc { get { return mTc; } }

		[Units(ETUnit.UNITLESS_UNIT)]
		[Format(ETUnitFormat.NICE_UNIT)]
		public double Q { get { return mQ; } }

		[Units(ETUnit.LENGTH_SMALL_UNIT)]
		[Format(ETUnitFormat.NICE_UNIT)]
		public double Ecc { get { return mEcc; } }

		[Units(ETUnit.FORCE_UNIT)]
		[Format(ETUnitFormat.NICE_UNIT)]
		public double DemandY { get { return Vy; } }

		[Units(ETUnit.FORCE_UNIT)]
		[Format(ETUnitFormat.NICE_UNIT)]
		public double DemandX { get { return Demand; } }

		[Units(ETUnit.STRESS_UNIT)]
		[Format(ETUnitFormat.NICE_UNIT)]
		public double FntPrime { get { return mFntPrime; } }

		[DisplayName("ϕRn")]
		[Units(ETUnit.FORCE_UNIT)]
		[Format(ETUnitFormat.NICE_UNIT)]
		public double PhiTimesCapacity { get { return Strength; } }

		[Units(ETUnit.FORCE_UNIT)]
		[Format(ETUnitFormat.NICE_UNIT)]
		public double Fn { get { return NominalCapacity; } }

		public string Element { get { return mElement; } }

		public override string Title
		{
			get { return BuildTitle(Element); }
		}

		public static string BuildTitle()
		{
			return "Bolt Tension w/ Shear & Prying";
		}

		public static string BuildTitle(string element)
		{
			return BuildTitle() + " - " + element;
		}

	}
} // IXRARIX.VAConnect
