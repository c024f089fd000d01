/*
 * Provides two property inspectors for connection objects. CxnSingleInspector wraps any UIObject
 * behind a read-only flag that can be switched later. CxnInspector<T> wraps a selected Builder.
 * Whenever its objects are modified, it calls the supplied function to get a model and hands that
 * model to the controller's ModifyModel. TryConstruct returns null for a builder that is not
 * selected.
 */
using IXRARIX.Core.Utility;
using IXRARIX.UI.Inspector;
using IXRARIX.Data;
using System;
using System.Collections.Generic;
namespace IXRARIX.VAConnect {
	
	// A cxn object that isn't loaded doesn't change - CxnSingleInspector
	public class CxnSingleInspector : SingleInspector {
		public CxnSingleInspector(UIObject uiObject, bool isAllReadOnly) : base(uiObject) { mIsReadOnly = isAllReadOnly; }
		public override bool IsAllReadOnly { get { return mIsReadOnly; } }
		/// <summary>
		/// Categories are invalidated only on a real change, so the inspector rebuilds its display
		/// just when the read-only state flips.
		/// </summary>
		public void SetReadOnly(bool isReadOnly) { if(mIsReadOnly != isReadOnly) { mIsReadOnly = isReadOnly; OnCategoriesInvalid(); } }
		private bool mIsReadOnly;
	}

	// A cxn object that is loaded not only changes, it changes the model - CxnInspector
	public class CxnInspector<T> : SingleInspector<T> where T : Builder {
		/// <summary>
		/// Callers must handle null, returned whenever b is not selected. Inspectors built here are
		/// never read-only.
		/// </summary>
		public static Inspector TryConstruct(T b, Func<T, IModel> modify, Action<T,string> dialog = null) { 
			if(!b.Selected) { return null; }
			return new CxnInspector<T>(b, modify, dialog, false);
		}
		private CxnInspector(T b, Func<T, IModel> modify, Action<T, string> dialog, bool isReadOnly) : base(b) {
			mModify = modify;
			mDialog = dialog;
			mIsReadOnly = isReadOnly;
		}
		public override bool IsAllReadOnly { get { return mIsReadOnly; } }
		/// <summary>
		/// The optional callback runs first, then the base dialog, then OnObjectsModified, so edits
		/// made in either dialog are pushed to the model.
		/// </summary>
		public override void ShowDialog(string propertyName) {
			mDialog?.Invoke(Single, propertyName);
			base.ShowDialog(propertyName);
			OnObjectsModified();
		}
		public override void OnObjectsModified() {
			// mModify is called on every modification, and its model is applied before the base
			// class handles the change.
			VAC.Controller.ModifyModel(mModify(Single));
			base.OnObjectsModified();
		}
		/// <summary>
		/// Yields null when there is no single object.
		/// </summary>
		protected override List<string> CustomCategoryOrder(IEnumerable<string> categoryNames) { return Single?.CustomCategoryOrder(categoryNames); }
		private readonly Func<T, IModel> mModify;
		private readonly Action<T, string> mDialog;
		private readonly bool mIsReadOnly;
	}
}
