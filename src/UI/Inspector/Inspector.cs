using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Utility;
using IXRARIX.Data;

namespace IXRARIX.UI.Inspector
{
	/// <summary>
	/// What an <see cref="InspectorControl"/> shows and edits: the browsable properties of its
	/// objects, by category. The control redraws on <see cref="Changed"/>.
	/// </summary>
	public abstract class Inspector
	{
		#region Properties

		/// <summary>
		/// The objects whose properties are shown.
		/// </summary>
		protected abstract IEnumerable<UIObject> Objects { get; }

		/// <summary>
		/// Whether nothing can be edited.
		/// </summary>
		public virtual bool IsAllReadOnly => false;

		/// <summary>
		/// The visible properties by category, in the custom category order when there is one
		/// (categories it doesn't name follow in their own order).
		/// </summary>
		public IReadOnlyList<IGrouping<string, IXRARIXPropertyInfo>> Categories
		{
			get
			{
				var groups = Objects.Where(o => o != null)
					.SelectMany(o => o.BrowsableProperties())
					.Where(p => p.IsVisible)
					.GroupBy(p => p.Category ?? "")
					.ToList();
				List<string> order = CustomCategoryOrder(groups.Select(g => g.Key)) ?? new List<string>();
				return groups.OrderBy(g => order.Contains(g.Key) ? order.IndexOf(g.Key) : order.Count).ToList();
			}
		}

		#endregion

		#region Events

		/// <summary>
		/// The values or the categories changed: the control redraws.
		/// </summary>
		public event EventHandler Changed;

		#endregion

		#region Public Methods

		/// <summary>
		/// Shows the dialog of a [DialogControl] property.
		/// </summary>
		public virtual void ShowDialog(string propertyName)
		{
			foreach (var property in Objects.Where(o => o != null).SelectMany(o => o.BrowsableProperties()).Where(p => p.ID == propertyName))
			{
				property.ShowDialog();
			}
		}

		/// <summary>
		/// A value was edited through the control.
		/// </summary>
		public virtual void OnObjectsModified()
		{
			Refresh();
		}

		/// <summary>
		/// Shows the objects' values anew.
		/// </summary>
		public void Refresh()
		{
			Changed?.Invoke(this, EventArgs.Empty);
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// Which properties are visible, or which are read-only, changed.
		/// </summary>
		protected void OnCategoriesInvalid()
		{
			Refresh();
		}

		/// <summary>
		/// The order of the categories, or null for their own order.
		/// </summary>
		protected virtual List<string> CustomCategoryOrder(IEnumerable<string> categoryNames) => null;

		#endregion
	}

	/// <summary>
	/// An inspector of one object.
	/// </summary>
	public class SingleInspector : Inspector
	{
		private readonly UIObject mObject;

		public SingleInspector(UIObject obj)
		{
			mObject = obj;
		}

		protected override IEnumerable<UIObject> Objects => new[] { mObject };

		protected UIObject Object => mObject;
	}

	/// <summary>
	/// An inspector of one object of a known type.
	/// </summary>
	public class SingleInspector<T> : SingleInspector where T : UIObject
	{
		public SingleInspector(T obj) : base(obj)
		{
		}

		protected T Single => (T)Object;
	}

	/// <summary>
	/// An inspector of one object that calls back on every edit.
	/// </summary>
	public class NotifyInspector : SingleInspector
	{
		private readonly Action mOnChange;

		public NotifyInspector(UIObject obj, Action onChange) : base(obj)
		{
			mOnChange = onChange;
		}

		public override void OnObjectsModified()
		{
			mOnChange?.Invoke();
			base.OnObjectsModified();
		}
	}
}
