/*
 * Limit state for local yielding of an HSS wall under a beam. Demand is the compression in the
 * smaller of the left and right forces, and capacity comes from the given SpecCapacity with phi
 * 1.0. The check applies only when that demand is positive.
 */
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Design.Results;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace IXRARIX.VAConnect.BeamOverHSS
{
	[DisplayName("HSS Wall Local Yield")]
	[Summary("LoadKey", "Demand", "Strength", "UnityValue")]
	public class HSSWallYield : BOHBaseLS
	{
		private readonly SpecCapacity mRn;
		public const ETUnit LSUnit = ETUnit.FORCE_UNIT;

		protected override string Image => "pack://application:,,,/VAConnect;component/Design/Steel/LimitStates/BeamOverHSS/Resources/HSSWallYield.png";

		public HSSWallYield(UltimateLoad l, Model m, SpecCapacity rn) : base(l, m)
		{
			mRn = rn;

			// SetCapacity runs first because the strings and Applies read the Demand it sets.
			SetCapacity();
			SetDemandCapacityStrings();
			SetApplies();
		}

		private void SetCapacity()
		{
			CodeText = mRn.Reference;

			// With left = -50 and right = 20, cu is -50 and Demand is 50. If both forces are zero
			// or more, Demand is 0 and the check does not apply.
			double cu = Math.Min(mFu_left, mFu_right);
			Demand = (cu < 0 ? -cu : 0.0);

			Phi = 1.0;
			NominalCapacity = mRn.Capacity;

			mDetails.Add(Detail("Fu_left", ETUnit.FORCE_UNIT, mFu_left));
			mDetails.Add(Detail("Fu_right", ETUnit.FORCE_UNIT, mFu_right));
			mDetails.AddRange(mRn.Details);
		}

		private void SetApplies()
		{
			Applies = (Demand > 0);
		}

		[Units(ETUnit.FORCE_UNIT)]
		[Format(ETUnitFormat.NICE_UNIT)]
		[DisplayName("ϕRn")]
		public override double Strength { get { return base.Strength; } }

		/// <summary>
		/// Backing field for the overridden Demand, whose protected setter lets SetCapacity assign
		/// it.
		/// </summary>
		private double mDemand;

		[DisplayName("Cu")]
		[Format(ETUnitFormat.NICE_UNIT)]
		[Units(ETUnit.FORCE_UNIT)]
		public override double Demand
		{
			get
			{
				return mDemand;
			}
			protected set
			{
				mDemand = value;
			}
		}
	}
}
