/*
 * Supplies a property inspector for whichever part of the beam-over-HSS connection is selected.
 * mInspectors holds one factory per part, and the list is handed to InspectorUtilities.Current.
 * Each connection-part factory edits a builder copy of the model part and commits it back through
 * Model.With. Static fields remember the last shape and material chosen, so they carry over
 * between dialogs.
 */
using System;
using IXRARIX.Data;
using IXRARIX.Data.Shapes.Database;
using IXRARIX.UI.Inspector;
using IXRARIX.Data.Shapes;
using IXRARIX.Data.Materials;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.VAConnect.BeamOverHSS
{
	public static class Inspectors
	{
		// Private

		static Model Model { get { return VAC.Controller.GetProject().Model; } }

		/// <summary>
		/// Each entry gets a builder, a commit lambda and a dialog handler; the bolt group passes
		/// null, so it has no custom dialog.
		/// </summary>
		static readonly Func<Inspector>[] mInspectors = new Func<Inspector>[]
		{
			() => CxnInspector <WShapeBuilder>.TryConstruct ( Model.WShape.ToBuilder (), c => Model.With ( c.ToImmutable () ), WShapeDialog),
			() => CxnInspector <HSSBuilder>  .TryConstruct ( Model.HSS  .ToBuilder (), c => Model.With ( c.ToImmutable () ), HSSDialog),
			() => CxnInspector <CapPlateBuilder>.TryConstruct ( Model.CapPlate.ToBuilder (), c => Model.With ( c.ToImmutable () ), SetMaterial),
			() => CxnInspector <BoltGroupBuilder>.TryConstruct ( new BoltGroupBuilder ( Model.BoltGroup ), c => Model.With ( c.ToImmutable () ), null ),
			() => SettingsInspector.TryConstruct ()
		};

		/// <summary>
		/// Seeded from the shape database only if it is already loaded when the class initializes;
		/// otherwise these start null.
		/// </summary>
		static DB_Base mLastWShape = ShapeDatabase.HasBeenLoaded ? ShapeDatabase.DB.FindShape ( "W4x13", true, true ) : null;
		static DB_Base mLastHSS = ShapeDatabase.HasBeenLoaded ? ShapeDatabase.DB.FindShape ( "HSS2x2x.125", true, true ) : null;
		static Steel mLastWShapeMaterial;
		static Steel mLastHSSMaterial;
		// Utility

		static void WShapeDialog ( WShapeBuilder wshape, string property )
		{
			InspectorUtilities.BeamDialog ( wshape, property, ref mLastWShape, ref mLastWShapeMaterial, false );
		}
		static void HSSDialog ( HSSBuilder hss, string property )
		{
			InspectorUtilities.HSSDialog ( hss, property, ref mLastHSS, ref mLastHSSMaterial );
		}
		/// <summary>
		/// The cap plate shares mLastWShapeMaterial with the beam dialog, so a material chosen in
		/// one is remembered for the other.
		/// </summary>
		static void SetMaterial ( IBuildSteel builder, string property )
		{
			InspectorUtilities.SetMaterial ( builder, property, ref mLastWShapeMaterial );
		}
		// Public

		/// <summary> Attempts to construct and return an inspector to view the selected object, or null. </summary>
		/// <returns> An Inspector that can view/edit the selected object, or null. </returns>
		public static Inspector Current () { return InspectorUtilities.Current ( mInspectors ); }
	}
}
