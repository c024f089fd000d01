/*
 * Holds one shared set of show/hide switches for the base plate graphic view, together with the
 * design geometry, and saves and loads them in a binary stream. Each switch setter calls
 * BroadcastChange only when the value really changes. The constructor and Reset both run
 * Initialize, so a reset returns the switches to their starting values. Read assigns the fields
 * directly, so loading raises no broadcast. Write and Read must keep the same field order.
 */
namespace IXRARIX.VAConnect.BasePlate
{
	using System.ComponentModel;
	using System.IO;

	using IXRARIX.Core.Interfaces;
	using IXRARIX.Core.Utility.Reflection;

	public class ViewFilter : BaseViewFilter, IViewFilter
	{
		#region fields
		private bool mDrawPedestal;
		private bool mDrawBasePlate;
		private bool mDrawColumn;
		private bool mDrawAnchorage;
		private bool mLabelAnchorage;

		#endregion fields

		#region constructors

		/// <summary>
		/// Built once when the type is first used. The constructor is private, so Filter is the
		/// only way to reach an instance.
		/// </summary>
		private static readonly ViewFilter filter = new ViewFilter();

		#endregion constructors

		#region properties
		private GraphicDesignGeometry designGeometry;

		private ViewFilter() : base()
		{
			Initialize();
			DesignGeometry = new GraphicDesignGeometry();
		}

		[Browsable(false)]
		public static ViewFilter Filter
		{
			get { return filter; }
		}

		/// <summary>
		/// Starting values: pedestal, base plate, column and anchorage are drawn, and anchorage
		/// labels are hidden. It sets the fields rather than the properties, so no change is
		/// broadcast.
		/// </summary>
		private void Initialize()
		{
			mDrawPedestal = true;
			mDrawBasePlate = true;
			mDrawColumn = true;
			mDrawAnchorage = true;
			mLabelAnchorage = false;
		}

		public override void Reset()
		{
			// Order: the base state is reset first, then the switches, then the geometry in place.
			base.Reset();
			Initialize();
			DesignGeometry.Reset();
		}

		#endregion constructors

		#region properties

		[Description("Show or hide the pedestal in the graphic view")]
		[BooleanText("Shown", "Hidden")]
		[DisplayName("Draw Pedestal?")]
		[Category("Filter")]
		public bool DrawPedestal
		{
			get { return mDrawPedestal; }
			set
			{
				// Assigning the current value again skips the broadcast, and so does every setter
				// below.
				if (value != DrawPedestal)
				{
					mDrawPedestal = value;
					BroadcastChange();
				}
			}
		}

		[BooleanText("Shown", "Hidden")]
		[Description("Show or hide the base plate in the graphic view")]
		[Category("Filter")]
		[DisplayName("Draw Base Plate?")]
		public bool DrawBasePlate
		{
			get { return mDrawBasePlate; }
			set
			{
				if (value != DrawBasePlate)
				{
					mDrawBasePlate = value;
					BroadcastChange();
				}
			}
		}

		[Category("Filter")]
		[Description("Show or hide the column in the graphic view")]
		[DisplayName("Draw Column?")]
		[BooleanText("Shown", "Hidden")]
		public bool DrawColumn
		{
			get { return mDrawColumn; }
			set
			{
				if (value != DrawColumn)
				{
					mDrawColumn = value;
					BroadcastChange();
				}
			}
		}

		[Description("Show or hide the anchorage in the graphic view")]
		[Category("Filter")]
		[BooleanText("Shown", "Hidden")]
		[DisplayName("Draw Anchorage?")]
		public bool DrawAnchorage
		{
			get { return mDrawAnchorage; }
			set
			{
				if (value != DrawAnchorage)
				{
					mDrawAnchorage = value;
					BroadcastChange();
				}
			}
		}

		[DisplayName("Label Anchorage?")]
		[Description("Show or hide the anchorage labels in the graphic view")]
		[BooleanText("Shown", "Hidden")]
		[Category("Filter")]
		public bool LabelAnchorage
		{
			get { return mLabelAnchorage; }
			set
			{
				if (value != LabelAnchorage)
				{
					mLabelAnchorage = value;
					BroadcastChange();
				}
			}
		}

		/// <summary>
		/// The setter is private because the geometry object is created once in the constructor and
		/// is afterwards reset or read in place.
		/// </summary>
		public GraphicDesignGeometry DesignGeometry
		{
			get { return designGeometry; }
			private set { designGeometry = value; }
		}

		#endregion properties

		#region methods

		public override void Write(System.IO.BinaryWriter stream)
		{
			// The same version marker goes before and after the data so that Read can check both
			// ends.
			stream.Write(20181220);
			base.Write(stream);
			stream.Write(DrawPedestal);
			stream.Write(DrawBasePlate);
			stream.Write(DrawColumn);
			stream.Write(DrawAnchorage);
			stream.Write(LabelAnchorage);
			DesignGeometry.Write(stream);
			stream.Write(20181220);
		}

		public override void Read(System.IO.BinaryReader stream)
		{
			// The returned value is passed to DoubleCheckVersion once every field has been read.
			int check = ReadFile.CheckVersion(stream, "ViewFilter", 20181220);
			base.Read(stream);
			mDrawPedestal = stream.ReadBoolean();
			mDrawBasePlate = stream.ReadBoolean();
			mDrawColumn = stream.ReadBoolean();
			mDrawAnchorage = stream.ReadBoolean();
			mLabelAnchorage = stream.ReadBoolean();
			DesignGeometry.Read(stream);
			ReadFile.DoubleCheckVersion(stream, check);

		}

		#endregion methods
	}
}
