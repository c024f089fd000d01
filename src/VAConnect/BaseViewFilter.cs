/*
 * Holds the display settings of a graphic view: the current mode, the visible service case and
 * load set, and whether axes and dimensions are drawn. Each property setter broadcasts a window
 * change only when the new value differs from the stored one. Write and Read save and restore
 * these settings in one fixed order, with a version number at the start and end. Reset restores
 * the defaults that the constructor sets.
 */
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Interfaces;
using System.IO;
using System.Windows.Controls;
using IXRARIX.UI.Utilities;
namespace IXRARIX.VAConnect {
	public abstract class BaseViewFilter : IXRARIX.Data.UIObject, IBaseViewFilter {
		public enum Mode { Connection, Load, Report, }
		protected BaseViewFilter() {
			Initialize();
		}
		/// <summary>
		/// Defaults are connection mode, no service case or load set chosen, and axes and
		/// dimensions shown. The constructor and Reset both use these defaults.
		/// </summary>
		private void Initialize() {
			mCurrentMode = Mode.Connection;
			mVisibleServiceCase = null;
			mVisibleLoadSet = null;
			mDrawAxes = true;
			mDrawDimensions = true;
		}
		public virtual void Reset() { Initialize(); }
		protected void BroadcastChange() { UICommands.BroadcastWindowChange(); }
		[System.ComponentModel.Browsable(false)]
		public Mode CurrentMode { get { return mCurrentMode; } set { if(value != CurrentMode) { mCurrentMode = value; BroadcastChange(); } } }
		[BooleanText("Shown", "Hidden"), System.ComponentModel.Description("Show or hide the dimensions in the graphic view"), System.ComponentModel.Category("Filter"), System.ComponentModel.DisplayName("Draw Dimensions?")]
		public bool DrawDimensions { get { return mDrawDimensions; } set { if(value != DrawDimensions) { mDrawDimensions = value; BroadcastChange(); } } }
		[BooleanText("Shown", "Hidden"), System.ComponentModel.Description("Show or hide the axes in the graphic view"), System.ComponentModel.Category("Filter"), System.ComponentModel.DisplayName("Draw Axes?")]
		public bool DrawAxes { get { return mDrawAxes; } set { if(value != DrawAxes) { mDrawAxes = value; BroadcastChange(); } } }
		[System.ComponentModel.Browsable(false)]
		public string VisibleServiceCase { get { return mVisibleServiceCase; } set { if(value != VisibleServiceCase) { mVisibleServiceCase = value; BroadcastChange(); } } }
		[System.ComponentModel.Browsable(false)]
		public string VisibleLoadSet { get { return mVisibleLoadSet; } set { if(value != VisibleLoadSet) { mVisibleLoadSet = value; BroadcastChange(); } } }
		public virtual void Write(BinaryWriter stream) {
			// The same number is written again at the end, and Read's DoubleCheckVersion compares
			// it with the version read here.
			stream.Write((int)20181204);                // version
			// Mode is saved as its int value, so the order of the Mode members is part of the
			// saved format: reordering them changes what Read restores.
			stream.Write((int)CurrentMode);
			// A null string is saved as an empty string, because BinaryWriter does not accept a
			// null string.
			stream.Write(VisibleServiceCase ?? string.Empty);
			stream.Write(VisibleLoadSet ?? string.Empty);
			stream.Write(DrawAxes);
			stream.Write(DrawDimensions);
			stream.Write((int)20181204);                // version
		}
		public virtual void Read(BinaryReader stream) {
			int version = ReadFile.CheckVersion(stream, "BaseViewFilter", 20181204);
			// Read sets the fields directly instead of using the properties, so loading sends no
			// change broadcast.
			mCurrentMode = (Mode)stream.ReadInt32();
			mVisibleServiceCase = stream.ReadString();
			mVisibleLoadSet = stream.ReadString();
			// An empty string is the null that Write saved: no case or load set chosen yet.
			if(mVisibleServiceCase.Length == 0) mVisibleServiceCase = null;
			if(mVisibleLoadSet.Length == 0) mVisibleLoadSet = null;
			mDrawAxes = stream.ReadBoolean();
			mDrawDimensions = stream.ReadBoolean();
			ReadFile.DoubleCheckVersion(stream, version);
		}
		private Mode mCurrentMode;
		private string mVisibleServiceCase;
		private string mVisibleLoadSet;
		protected bool mDrawAxes;
		private bool mDrawDimensions;
	}
}
