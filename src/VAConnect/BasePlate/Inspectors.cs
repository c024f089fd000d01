
/*
 * Builds the property inspectors for a base plate connection and handles their custom dialogs.
 * Each factory in the array creates an inspector over a mutable builder taken from the current
 * project's Model. Its commit callback writes changes back by replacing the model with the
 * builder's immutable copy through Model.With. The last chosen material and column shape live in
 * static fields, so they carry over between inspector instances.
 */
namespace IXRARIX.VAConnect.BasePlate
{
	using System.IO;
	using System;
	using System.Windows.Controls;

	using IXRARIX.Core.Utility.Reflection;
	using IXRARIX.Data.Materials;
	using IXRARIX.Design;
	using IXRARIX.UI.Dialogs.Shapes;
	using IXRARIX.UI.Inspector;
	using IXRARIX.Core.Utility;
	using IXRARIX.Data.Shapes;
	using IXRARIX.Data.Shapes.Database;

	public static class Inspectors
	{
		#region properties
		private static Steel mLastMaterial = null;
		/// <summary>
		/// Set from the result of each column shape dialog and passed back into the next
		/// ShapeDialog.Show call.
		/// </summary>
		private static DB_Base mLastShape = null;

		/// <summary>
		/// Only the base plate and column entries get a dialog handler; pedestal and anchorage
		/// inspectors are built with just the commit callback.
		/// </summary>
		private static readonly Func<Inspector>[] mInspectors = new Func<Inspector>[] {
			() => CxnInspector<BasePlateBuilder>.TryConstruct(Model.BasePlate.ToBuilder(), c => Model.With(c.ToImmutable()), (b,p) => InspectorUtilities.SetMaterial(b, p, ref mLastMaterial)),
			() => CxnInspector<ColumnBuilder>.TryConstruct(Model.Column.ToBuilder(), c => Model.With(c.ToImmutable()), ColumnDialog),
			() => CxnInspector<PedestalBuilder>.TryConstruct(Model.Pedestal.ToBuilder(), p => Model.With(p.ToImmutable())),
			() => CxnInspector<AnchorageBuilder>.TryConstruct(Model.Anchorage.ToBuilder(), a => Model.With(a.ToImmutable())),
			BPSettingsInspector.TryConstructBP
		};
		#endregion properties

		#region methods

		public static Inspector Current()
		{
			return InspectorUtilities.Current(mInspectors);
		}

		/// <summary>
		/// Picks the shape interface the shape dialog is asked for; a ColumnType without a case
		/// here throws, so each new enum value needs one.
		/// </summary>
		internal static Type ConvertColumnToShapeType(ColumnType colType)
		{
			switch(colType){
				case ColumnType.IBEAM:
					return typeof (IXRARIX.Data.Shapes.I_IShape);
				case ColumnType.RECTANGLE:
					return typeof (IXRARIX.Data.Shapes.IRectangularTube);
				case ColumnType.ROUND:
					return typeof (IXRARIX.Data.Shapes.IPipe);
				default:
					throw new IXRARIXException("Added a ColumnType");
			}
		}
		#endregion methods

		#region helper

		private static Model Model
		{
			get
			{
				// Read on every access, so each inspector works against whatever project is
				// current at that moment.
				return VAC.Controller.GetProject().Model;
			}
		}

		private static void ColumnDialog(ColumnBuilder builder, string propertyName)
		{
			if (propertyName == "ShapeDatabaseDialog")
			{
				mLastShape = ShapeDialog.Show<Steel>(mLastShape,ConvertColumnToShapeType(builder.Type));
				I_IShape ibeam;
				ICrossSectionProperties hss;
				// I_IShape is tested first, so an I-shape sets depth, width and both thicknesses;
				// any other ICrossSectionProperties sets only depth and width, and a null or
				// unmatched shape leaves the builder unchanged.
				switch(mLastShape){
					case I_IShape s:
						ibeam = s;
						builder.Depth = ibeam.Depth;
						builder.Width = ibeam.Width;
						builder.FlangeThickness = ibeam.FlangeThickness;
						builder.WebThickness = ibeam.WebThickness;
						break;
					case ICrossSectionProperties s:
						hss = s;
						builder.Depth = hss.Depth;
						builder.Width = hss.Width;
						break;default:
						return;
				}
			}
		}
		#endregion helper

		#region BPSettingsInspector

		private class BPSettingsInspector : SettingsInspector
		{
			public static BPSettingsInspector TryConstructBP()
			{
				var obj = UISettings.Build();
				if (obj == null)
				{
					return null;
				}
				else
				{
					return new BPSettingsInspector(obj);
				}
			}
			private BPSettingsInspector(UISettings obj)
				: base(obj)
			{

			}

			public override void ShowDialog(string propertyName)
			{
				// The cast assumes Single.Settings is a BPBuilder and throws InvalidCastException
				// otherwise; the path is stored only when the export dialog returns true.
				if (propertyName == "SaveVAP")
				{
					var dialog = new ExportDialog();
					if (dialog.ShowDialog() == true)
					{
						((BasePlateSettings.BPBuilder)Single.Settings).ExportPath = dialog.Path;
						OnObjectsModified();
					}
				}
				else
				{
					base.ShowDialog(propertyName);
				}
			}
		}

		#endregion BPSettingsInspector
	}
}
