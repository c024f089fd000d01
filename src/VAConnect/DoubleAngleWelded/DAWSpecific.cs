/*
 * Exposes the double-angle welded connection's view filter, report manager, inspector, graphics
 * view and beam builder through one shared instance that the static constructor creates before
 * first use.
 */
namespace IXRARIX.VAConnect.DoubleAngleWelded
{
	public class DAWSpecific : ISpecific
	{
		private static readonly DAWSpecific instance;

		public static DAWSpecific Instance
		{
			get
			{
				return instance;
			}
		}

		private DAWSpecific()
		{
		}

		public BaseViewFilter Filter
		{
			get
			{
				return ViewFilter.Filter;
			}
		}

		public BaseReportManager ReportManager
		{
			get
			{
				return IXRARIX.VAConnect.DoubleAngleWelded.ReportManager.Manager;
			}
		}

		public IXRARIX.UI.Inspector.Inspector InspectorFactory()
		{
			return Inspectors.Current();
		}

		public GraphicView2D GraphicsFactory(System.Windows.Controls.Canvas c, IBaseViewFilter f)
		{
			return new Graphics(c, f as IViewFilter);
		}

		/// <summary>
		/// Gives null when no project is open, or when the open project is not a double-angle
		/// welded one, has no model or has no beam; otherwise it wraps the current beam in a new
		/// builder.
		/// </summary>
		public CopedBeamBuilder DisplayBeam()
		{
			if (!VAC.Controller.IsProjectOpen)
			{
				return null;
			}
			CopedBeam copedBeam = VAC.Controller.GetProject()?.Model.Beam;
			if (copedBeam == null)
			{
				return null;
			}
			return new CopedBeamBuilder(copedBeam);
		}

		static DAWSpecific()
		{
			instance = new DAWSpecific();
		}
	}
}
