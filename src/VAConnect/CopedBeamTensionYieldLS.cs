/*
 * Evaluates tension yielding of a beam at a connection for one load case. The nominal strength is
 * Fy times a gross area Ag supplied by the caller, with a resistance factor of 0.9. The two public
 * constructors differ only in where Ag and its descriptive message come from, a bolt group or a
 * weld boundary, and both pass into the private constructor. That constructor also records the
 * cope state, the remaining web depth and the demand.
 */
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;
using Microsoft.Reporting.WinForms;
using System;
using System.ComponentModel;

namespace IXRARIX.VAConnect
{
	[Summary("LoadKey", "Ag", "CopeMsg", "Fy", "Ru", "PhiTimesCapacity", "UnityValue")]
	[DisplayName("Beam Tension Yield")]
	public class CopedBeamTensionYieldLS : BaseLS
	{
		private readonly double mFy;
		private readonly double mHo;
		private readonly double mAg;
		private readonly bool mIsSingleCope;
		private readonly bool mIsDoubleCope;
		private readonly string mWhitmoreMsg;
		private readonly string mElement;

		protected override string mLocalReportPath
		{
			get
			{
				// Applies is set in the constructor from the demand, so an uncoped beam not
				// flagged for checking, or a zero demand, uses the does-not-apply report.
				if (!Applies)
				{
					return "IXRARIX.VAConnect.Design.Steel.LimitStates.DoesNotApplyLS.rdlc";
				}
				return "IXRARIX.VAConnect.Design.Steel.LimitStates.BeamTensionYieldLS.rdlc";
			}
		}

		/// <summary>
		/// Bolted connection: Ag and its message come from the bolt group's Whitmore section.
		/// </summary>
		public CopedBeamTensionYieldLS(string element, CopedBeam beam, BoltGroup group, double shearConnectorLengthY, double demand,
			bool isNoCopedConsidered, string loadset, string loadcombo, int loadkey)
			: this(element, beam, Spec.AgCopedBmBolted(beam, group, shearConnectorLengthY).Length,
				Spec.AgCopedBmBolted(beam, group, shearConnectorLengthY).Name, demand, isNoCopedConsidered, loadset, loadcombo, loadkey)
		{
		}

		/// <summary>
		/// Welded connection: Ag and its message come from the weld boundary.
		/// </summary>
		public CopedBeamTensionYieldLS(string element, CopedBeam beam, Polygon3D weldBoundary, double shearConnectorLengthY, double demand,
			bool isNoCopedConsidered, string loadset, string loadcombo, int loadkey)
			: this(element, beam, Spec.AgCopedBmWelded(beam, weldBoundary, shearConnectorLengthY).Length,
				Spec.AgCopedBmWelded(beam, weldBoundary, shearConnectorLengthY).Name, demand, isNoCopedConsidered, loadset, loadcombo, loadkey)
		{
		}

		private CopedBeamTensionYieldLS(string element, CopedBeam beam, double ag, string msg, double demand, bool isNoCopedConsidered,
			string loadset, string loadcombo, int loadkey)
			: base(loadset, loadcombo, loadkey)
		{
			mElement = element;

			mFy = beam.Fy;
			// Web depth left after removing the top and bottom cope depths; for example, Depth 18
			// with Dct 2 and Dcb 0 gives 16.
			mHo = beam.Depth - beam.Dct - beam.Dcb;

			mIsDoubleCope = beam.IsDoubleCoped;
			mIsSingleCope = beam.IsSingleCoped;

			mAg = ag;

			mWhitmoreMsg = msg;

			// Only the magnitude of the demand is used, so −25 and 25 both give 25. An uncoped
			// beam is checked only when isNoCopedConsidered is set; otherwise its demand is
			// zeroed.
			Demand = (isNoCopedConsidered || beam.IsCoped) ? Math.Abs(demand) : 0;

			Applies = (Demand > 0);

			// Example: Fy = 50 and Ag = 5 give a nominal capacity of 250.
			NominalCapacity = Fy * Ag;
			Phi = 0.9;

			CodeText = "Beam Tension Yielding";
		}

		#region Public Properties

		[Format(ETUnitFormat.NICE_UNIT, -1)]
		[Units(ETUnit.STRESS_UNIT)]
		public double Fy { get { return mFy; } }

		[Format(ETUnitFormat.NICE_UNIT, -1)]
		[Units(ETUnit.LENGTH_SMALL_UNIT)]
		public double Ho { get { return mHo; } }

		[Units(ETUnit.AREA_SMALL_UNIT), Format(ETUnitFormat.NICE_UNIT, -1)]
		public double Ag { get { return mAg; } }

		[Format(ETUnitFormat.NICE_UNIT, -1), DisplayName("ϕRn"), Units(ETUnit.FORCE_UNIT)]
		public double PhiTimesCapacity { get { return Strength; } }

		[Format(ETUnitFormat.NICE_UNIT, -1), Units(ETUnit.FORCE_UNIT)]
		public double Fn { get { return NominalCapacity; } }

		[Units(ETUnit.FORCE_UNIT), Format(ETUnitFormat.NICE_UNIT, -1)]
		public double Ru { get { return Demand; } }

		public bool IsSingleCope { get { return mIsSingleCope; } }

		public bool IsDoubleCope { get { return mIsDoubleCope; } }

		[DisplayName("Cope")]
		public string CopeMsg
		{
			get
			{
				// Double cope is tested first, so it wins if a beam reports both flags.
				if (IsDoubleCope)
				{
					return "Double Cope";
				}
				else if (IsSingleCope)
				{
					return "Single Cope";
				}

				return "No Cope";
			}
		}

		public string WhitmoreMsg { get { return mWhitmoreMsg; } }

		public string Element { get { return mElement; } }

		public override string Title
		{
			get
			{
				return CopedBeamTensionYieldLS.BuildTitle(Element);
			}
		}

		#endregion

		#region Static

		/// <summary>
		/// These static overloads let callers build titles without an instance; the element form
		/// appends " - " and the element name.
		/// </summary>
		public static string BuildTitle()
		{
			return "Tension Yield";
		}

		public static string BuildTitle(string element)
		{
			return CopedBeamTensionYieldLS.BuildTitle() + " - " + element;
		}
		#endregion
	}
}
