/*
 * Supplies the inspector for the bolted flange-plate model by passing a list of inspector
 * factories to InspectorUtilities.Current. Each factory edits a builder of one part: the flange
 * plate, the beam, the tab, the support or the tab weld. Its callback writes the immutable result
 * back into the model, and one more entry is the settings inspector. The beam dialog and the
 * material setter share the remembered last shape and material.
 */
using System;
using System.Windows;
using IXRARIX.Core;
using IXRARIX.Data.Materials;
using IXRARIX.Data.Shapes;
using IXRARIX.Data.Shapes.Database;
using IXRARIX.UI.Inspector;
using IXRARIX.VAConnect.ShearTab;

namespace IXRARIX.VAConnect.BoltedFlangePlate {
	public static class Inspectors {
		
		public static Inspector Current() {
			return InspectorUtilities.Current(mInspectors);
		}
		
		private static readonly Func<Inspector>[] mInspectors = {
			() => CxnInspector<FlangePlateBuilder>.TryConstruct(
				Model.FlangePlate.ToBuilder(), c => Model.WithFlangePlate(c.ToImmutable()), SetMaterial
			),
			() => CxnInspector<BeamBuilder>.TryConstruct(
				Model.Beam.ToBuilder(), c => Model.With(c.ToImmutable()), BeamDialog
			),
			() => CxnInspector<IXRARIX.VAConnect.ShearTab.ShearTabBuilder>.TryConstruct(
				Model.Tab.ToBuilder(), c => Model.With(c.ToImmutable()), SetMaterial
			),
			() => CxnInspector<IXRARIX.VAConnect.ShearTab.SupportBuilder>.TryConstruct(
				Model.Support.ToBuilder(), p => Model.With(p.ToImmutable()), SetMaterial
			),
			() => CxnInspector<WeldBuilder>.TryConstruct(
				Model.TabWeld.ToBuilder(), a => Model.With(a.ToImmutable())
			),
			SettingsInspector.TryConstruct
		};

		private static Model Model => VAC.Controller.GetProject().Model;

		/// <summary>
		/// Shared across every inspector, so a shape or material picked in one dialog is remembered
		/// for the next.
		/// </summary>
		private static DB_Base mLastShape;
		private static Steel mLastMaterial;


		private static void BeamDialog(BeamBuilder beam, string property) {
			InspectorUtilities.BeamDialog(beam, property, ref mLastShape, ref mLastMaterial);
		}

		/// <summary>
		/// Used by the flange plate, tab and support inspectors, so all three share mLastMaterial
		/// with the beam dialog.
		/// </summary>
		private static void SetMaterial(IBuildSteel builder, string property) {
			InspectorUtilities.SetMaterial(builder, property, ref mLastMaterial);
		}
	}
}
