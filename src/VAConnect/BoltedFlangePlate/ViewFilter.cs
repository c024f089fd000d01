using System.Linq;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;

using IXRARIX.VAConnect.BoltedFlangePlate;

namespace IXRARIX.VAConnect.BoltedFlangePlate
{
	/// <summary>
	/// Bolted Flange Plate connection graphical view filter.
	/// </summary>
	public class ViewFilter : BaseViewFilter, IViewFilter, IXRARIX.VAConnect.ShearTab.IViewFilter
	{
		bool mDrawPlanView;
		bool mDrawBeam;
		bool mDrawFlangePlates;
		bool mDrawShearTab;
		bool mDrawSupport;
		bool mDrawFlangePlateWelds;
		bool mDrawShearTabWelds;
		bool mDrawBolts;
		static readonly ViewFilter mFilter;

		/// <summary>
		/// Private so the shared Filter instance is the only one.
		/// </summary>
		ViewFilter()
		{
			Initialize();
		}
		void Initialize()
		{
			mDrawPlanView = true;
			mDrawBeam = true;
			mDrawFlangePlates = true;
			mDrawShearTab = true;
			mDrawSupport = true;
			mDrawBolts = true;
			mDrawFlangePlateWelds = true;
			mDrawShearTabWelds = true;
			// Axes start hidden, while every connection part starts shown.
			mDrawAxes = false;
		}

		/// <summary>
		/// Resets the ViewFilter.
		/// </summary>
		public override void Reset()
		{
			base.Reset();
			// Base state is cleared first, then these defaults are applied again.
			Initialize();
		}

		/// <summary>
		/// Accessor.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public static ViewFilter Filter
		{
			get { return ViewFilter.mFilter; }
		}

		/// <summary>
		/// Property. Indicates if the plan view display of the result in the graphic view is on/off.
		/// </summary>
		[System.ComponentModel.DisplayName("Draw Plan View?")]
		[BooleanText("Shown", "Hidden")]
		[System.ComponentModel.Description("Show or hide the plan view in the graphic view")]
		[System.ComponentModel.Category("Filter")]
		public bool DrawPlanView
		{
			get { return mDrawPlanView; }
			set
			{
				// Only an actual change is broadcast, so setting the same value does not trigger a
				// redraw; the other setters follow the same rule.
				if (value != DrawPlanView)
				{
					mDrawPlanView = value;
					BroadcastChange();
				}
			}
		}

		/// <summary>
		/// Property. Indicates if the beam display of the result in the graphic view is on/off.
		/// </summary>
		[System.ComponentModel.Category("Filter")]
		[System.ComponentModel.DisplayName("Draw Beam?")]
		[BooleanText("Shown", "Hidden")]
		[System.ComponentModel.Description("Show or hide the beam in the graphic view")]
		public bool DrawBeam
		{
			get { return mDrawBeam; }
			set
			{
				if (value != DrawBeam)
				{
					mDrawBeam = value;
					BroadcastChange();
				}
			}
		}

		/// <summary>
		/// Property. Indicates if the flange plates display of the result in the graphic view is on/off.
		/// </summary>
		[System.ComponentModel.Category("Filter")]
		[System.ComponentModel.DisplayName("Draw Flange Plates?")]
		[BooleanText("Shown", "Hidden")]
		[System.ComponentModel.Description("Show or hide the flange plates in the graphic view")]
		public bool DrawFlangePlates
		{
			get { return mDrawFlangePlates; }
			set
			{
				if (value != DrawFlangePlates)
				{
					mDrawFlangePlates = value;
					BroadcastChange();
				}
			}
		}

		/// <summary>
		/// Property. Indicates if the shear tab display of the result in the graphic view is on/off.
		/// </summary>
		[System.ComponentModel.DisplayName("Draw Shear Tab?")]
		[System.ComponentModel.Category("Filter")]
		[System.ComponentModel.Description("Show or hide the shear tab in the graphic view")]
		[BooleanText("Shown", "Hidden")]
		public bool DrawShearTab
		{
			get { return mDrawShearTab; }
			set
			{
				if (value != DrawShearTab)
				{
					mDrawShearTab = value;
					BroadcastChange();
				}
			}
		}

		/// <summary>
		/// Property. Indicates if the support (e.g., column) display of the result in the graphic view is on/off.
		/// </summary>
		[System.ComponentModel.DisplayName("Draw Support?")]
		[System.ComponentModel.Category("Filter")]
		[BooleanText("Shown", "Hidden")]
		[System.ComponentModel.Description("Show or hide the support in the graphic view")]
		public bool DrawSupport
		{
			get { return mDrawSupport; }
			set
			{
				if (value != DrawSupport)
				{
					mDrawSupport = value;
					BroadcastChange();
				}
			}
		}

		/// <summary>
		/// Property. Indicates if the flanged plate weld display of the result in the graphic view is on/off.
		/// </summary>
		[System.ComponentModel.Category("Filter")]
		[BooleanText("Shown", "Hidden")]
		[System.ComponentModel.DisplayName("Draw Flagne Plate Welds?")]
		[System.ComponentModel.Description("Show or hide the flange plate welds in the graphic view")]
		public bool DrawFlangePlateWelds
		{
			get { return mDrawFlangePlateWelds; }
			set
			{
				if (value != DrawFlangePlateWelds)
				{
					mDrawFlangePlateWelds = value;
					BroadcastChange();
				}
			}
		}

		/// <summary>
		/// Proxy property to the shear tab welds setting. Display the shear tabs welds.
		/// </summary>
		[System.ComponentModel.DisplayName("Draw Tab Weld?")]
		[System.ComponentModel.Category("Filter")]
		[System.ComponentModel.Description("Show or hide the weld in the graphic view")]
		[BooleanText("Shown", "Hidden")]
		public bool DrawWelds
		{
			get { return mDrawShearTabWelds; }
			set
			{
				if (value != DrawWelds)
				{
					mDrawShearTabWelds = value;
					BroadcastChange();
				}
			}
		}

		/// <summary>
		/// Property. Indicates if the bolt display of the result in the graphic view is on/off.
		/// </summary>
		[System.ComponentModel.DisplayName("Draw Bolts?")]
		[System.ComponentModel.Description("Show or hide the bolts in the graphic view")]
		[System.ComponentModel.Category("Filter")]
		[BooleanText("Shown", "Hidden")]
		public bool DrawBolts
		{
			get { return mDrawBolts; }
			set
			{
				if (value != DrawBolts)
				{
					mDrawBolts = value;
					BroadcastChange();
				}
			}
		}

		/// <summary>
		/// Writes the ViewFilter to the stream.
		/// </summary>
		public override void Write(System.IO.BinaryWriter stream)
		{
			// The same marker is written before and after the fields so Read can confirm that it
			// consumed exactly this block.
			stream.Write(20181204);
			base.Write(stream);
			// Flange plates and flange plate welds are not written, so after Read they keep their
			// current values.
			stream.Write(this.DrawPlanView);
			stream.Write(this.DrawBeam);
			stream.Write(this.DrawShearTab);
			stream.Write(this.DrawSupport);
			stream.Write(this.DrawBolts);
			// DrawWelds stores the shear tab weld flag.
			stream.Write(this.DrawWelds);
			stream.Write(20181204);
		}

		/// <summary>
		/// Restores the state of the ViewFilter from a file.
		/// </summary>
		/// <param name="stream">Contains data to create the ViewFilter.</param>
		public override void Read(System.IO.BinaryReader stream)
		{
			// The fields must be read in the same order Write wrote them; any change to one method
			// has to be made in the other.
			var v = IXRARIX.Core.Interfaces.ReadFile.CheckVersion(stream, "ViewFilter", 20181204);
			base.Read(stream);
			mDrawPlanView = stream.ReadBoolean();
			mDrawBeam = stream.ReadBoolean();
			mDrawShearTab = stream.ReadBoolean();
			mDrawSupport = stream.ReadBoolean();
			mDrawBolts = stream.ReadBoolean();
			mDrawShearTabWelds = stream.ReadBoolean();
			// Confirms the closing marker matches, so a misaligned read is caught here and not
			// later in the stream.
			IXRARIX.Core.Interfaces.ReadFile.DoubleCheckVersion(stream, v);
		}

		static ViewFilter()
		{
			ViewFilter.mFilter = new ViewFilter();
		}
	}
}
