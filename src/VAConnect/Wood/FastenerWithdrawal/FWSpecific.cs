/*
 * Supplies the shared filter, report manager, inspector and graphics for fastener withdrawal
 * through the ISpecific interface.
 */
namespace IXRARIX.VAConnect.Wood.FastenerWithdrawal
{
  using IXRARIX.UI.Inspector;
  using System.Windows.Controls;

  public class FWSpecific : ISpecific
  {
    /// <summary>
    /// Single shared instance; the private constructor prevents any others.
    /// </summary>
    public static FWSpecific Instance { get; } = new FWSpecific();

    private FWSpecific()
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
        return IXRARIX.VAConnect.Wood.FastenerWithdrawal.ReportManager.Manager;
      }
    }

    public Inspector InspectorFactory()
    {
      return Inspectors.Current();
    }

    /// <summary>
    /// Wraps the canvas in a new Graphics, passing the filter cast to IViewFilter.
    /// </summary>
    public GraphicView2D GraphicsFactory(Canvas c, IBaseViewFilter filter)
    {
      return new Graphics(c, filter as IViewFilter);
    }
  }
}
