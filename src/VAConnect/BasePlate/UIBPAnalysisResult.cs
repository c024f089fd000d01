/*
 * Presents a base plate analysis result to a property-grid style display as read-only properties.
 * Each getter reads from the wrapped IBPAnalysisResult when it is accessed, so the displayed
 * values follow the wrapped object rather than a copy taken at construction. Load combination,
 * load set, key, axial force and the two moments come from the result's Reaction. Plate bending
 * demand and bearing stress come from the result itself. The attributes give each value its
 * category, display name, description and units.
 */
using System.ComponentModel;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;

namespace IXRARIX.VAConnect.BasePlate
{
	/// <summary> Wraps an <see cref="IBPAnalysisResult"/> in a GUI-displayable wrapper. </summary>
	public class UIBPAnalysisResult : UIObject
	{
		/// <summary>
		/// This is the only state, and every property reads through it; if it or its Reaction is
		/// null, reading a property that uses it throws a NullReferenceException.
		/// </summary>
		readonly IBPAnalysisResult mWrappedResult;

		/// <summary>Create a new instance of an (IBPAnalysisResult)UI.</summary>
		public UIBPAnalysisResult(IBPAnalysisResult result)
		{
			// The result is stored as given with no null check, so a null input only fails later,
			// when a property is read.
			mWrappedResult = result;
		}

		/// <inheritdoc cref="ConnectionLoad.LoadCombination"/>
		[Category("Analysis Result")]
		[DisplayName("Load Combination")]
		[Description("the combination of service cases associated with the results")]
		public string LoadCombination => mWrappedResult.Reaction.LoadCombination;

		/// <inheritdoc cref="ConnectionLoad.LoadSet"/>
		[Category("Analysis Result")]
		[DisplayName("Load Set")]
		[Description("the load set associated with the results")]
		public string LoadSet => mWrappedResult.Reaction.LoadSet;

		/// <inheritdoc cref="ConnectionLoad.Key"/>
		[Category("Analysis Result")]
		[DisplayName("Load Key")]
		[Description("the ultimate load ID associated with the results (combination and load set)")]
		public int LoadKey => mWrappedResult.Reaction.Key;

		/// <inheritdoc cref="ConnectionLoad.Fzu"/>
		[Category("Analysis Result")]
		[DisplayName("Pu")]
		[Description("applied axial force on the base plate")]
		[Units(IXRARIX.Core.Units.ETUnit.FORCE_UNIT, IXRARIX.Core.Units.ETUnitRange.ANY_VALUE)]
		public double Pu => mWrappedResult.Reaction.Fzu;

		/// <inheritdoc cref="ConnectionLoad.Mxu"/>
		[Category("Analysis Result")]
		[DisplayName("Mux")]
		[Description("applied moment on the base plate about the X axis")]
		[Units(IXRARIX.Core.Units.ETUnit.MOMENT_UNIT, IXRARIX.Core.Units.ETUnitRange.ANY_VALUE)]
		public double Mux => mWrappedResult.Reaction.Mxu;

		/// <inheritdoc cref="ConnectionLoad.Myu"/>
		[Category("Analysis Result")]
		[DisplayName("Muy")]
		[Description("applied moment on the base plate about the Y axis")]
		[Units(IXRARIX.Core.Units.ETUnit.MOMENT_UNIT, IXRARIX.Core.Units.ETUnitRange.ANY_VALUE)]
		public double Muy => mWrappedResult.Reaction.Myu;

		/// <inheritdoc cref="IBPAnalysisResult.MuPlate"/>
		[Category("Analysis Result")]
		[DisplayName("Mu")]
		[Description("base plate's bending demand")]
		[Units(IXRARIX.Core.Units.ETUnit.MOMENT_UNIT, IXRARIX.Core.Units.ETUnitRange.ANY_VALUE)]
		public double Mu => mWrappedResult.MuPlate;

		/// <inheritdoc cref="IBPAnalysisResult.Fpu"/>
		[Category("Analysis Result")]
		[DisplayName("fpu")]
		[Description("ultimate bearing demand (stress)")]
		[Units(IXRARIX.Core.Units.ETUnit.STRESS_UNIT, IXRARIX.Core.Units.ETUnitRange.ANY_VALUE)]
		public double Fpu => mWrappedResult.Fpu;
	}
}
