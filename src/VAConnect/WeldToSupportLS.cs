/*
 * Checks the weld joining a plate to its support for one load case by reusing the concentric
 * fillet weld shear check, with the load angle fixed at π/2. When the joint is a complete joint
 * penetration weld at the column, the fillet results are still built but neutralised. In that case
 * the unity value is 0, the demand is flagged as not real, φRn shows "N/A", the weld type reads
 * "CJP", and a separate report layout is used.
 */
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;
using System;
using System.ComponentModel;

namespace IXRARIX.VAConnect
{
	[DisplayName("Weld To Support")]
	[Summary("LoadKey", "WeldType", "WeldLength", "Ru", "DisplayPhiRn", "UnityValue")]
	public class WeldToSupportLS : ConcentricFilletWeldLineLS
	{
		private readonly bool mFullPenAtColumn;

		protected override string mLocalReportPath
		{
			get 
			{
				if (!FullPenAtColumn)
				{
					return "IXRARIX.VAConnect.Design.Steel.LimitStates.WeldedFlangePlate.ConcentricFilletWeldLineLS.rdlc";
				}

				return "IXRARIX.VAConnect.Design.Steel.LimitStates.WeldedFlangePlate.WeldToSupportLS.rdlc";
			}
		}

		#region Constructor

		/// <summary>
		/// The base constructor still computes the fillet capacity and runs its positive length,
		/// size and Fexx assertions even when fullPenAtColumn is true.
		/// </summary>
		public WeldToSupportLS(string element, FilletWeld _weld, double weldLength, bool fullPenAtColumn, double _demand,
			string loadset, string loadcombo, int loadkey)
			: base(
			element,
			_weld,
			weldLength,
			Math.PI / 2, _demand, loadset, loadcombo, loadkey)
		{
			mFullPenAtColumn = fullPenAtColumn;
		}

		#endregion

		#region Public Properties

		[Format(ETUnitFormat.NICE_UNIT, -1)]
		[DisplayName("ϕRn"), Units(ETUnit.FORCE_UNIT)]
		public string DisplayPhiRn
		{
			get
			{
				if (!HasRealDemand)
				{
					return "N/A";
				}
				return Unit.show(ETUnit.FORCE_UNIT, PhiTimesCapacity, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT);
			}
		}

		[DisplayName("Weld Type")]
		public string WeldType
		{
			get
			{
				if (!FullPenAtColumn)
				{
					return "Fillet";
				}
				return "CJP";
			}
		}

		public bool FullPenAtColumn { get { return mFullPenAtColumn; } }

		public override double UnityValue
		{
			get
			{
				if (!FullPenAtColumn)
				{
					// A CJP weld reports a unity value of 0 instead of the fillet result.
					return base.UnityValue;
				}
				return 0;
			}
		}

		public override bool HasRealDemand { get { return !FullPenAtColumn; } }

		public override string Title
		{
			get
			{
				// Overrides the base title, giving "Weld - element" instead of "Fillet Weld -
				// element".
				return WeldToSupportLS.BuildTitle(Element);
			}
		}
		#endregion

		#region Static 

		public static string BuildTitle()
		{
			return "Weld";
		}

		public static string BuildTitle(string element)
		{
			return WeldToSupportLS.BuildTitle() + " - " + element;
		}
		#endregion
	}
}
