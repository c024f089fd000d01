/*
 * Holds the show/hide switches for the connection's graphic view, as one shared instance reached
 * through Filter. Each setter returns early when the value is unchanged and otherwise calls
 * BroadcastChange, so listeners hear only real changes. Initialize sets the defaults, both in the
 * constructor and in Reset after base.Reset. Write and Read store the six switches in one fixed
 * order between a leading and a trailing version stamp.
 */
using System.ComponentModel;
using System.IO;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.VAConnect.DoubleAngleWeldedBolted
{
  public class ViewFilter : BaseViewFilter, IViewFilter
  {
    #region Inspector Properties

    [Category("Filter")]
    [BooleanText("Shown", "Hidden")]
    [Description("Show or hide the front view in the graphic view")]
    [DisplayName("Draw Front View?")]
    public bool DrawFrontView
    {
      get => mDrawFrontView;
      set
      {
        // Compared through the getter, so setting the current value raises no broadcast.
        if(value == DrawFrontView)
          return;
        mDrawFrontView = value;
        BroadcastChange();
      }
    }

    [Category("Filter")]
    [DisplayName("Draw Beam?")]
    [Description("Show or hide the beam in the graphic view")]
    [BooleanText("Shown", "Hidden")]
    public bool DrawBeam
    {
      get => mDrawBeam;
      set
      {
        if(value == DrawBeam)
          return;
        mDrawBeam = value;
        BroadcastChange();
      }
    }

    [Description("Show or hide the shear tab in the graphic view")]
    [BooleanText("Shown", "Hidden")]
    [Category("Filter")]
    [DisplayName("Draw Double Angle?")]
    public bool DrawDoubleAngle
    {
      get => mDrawDoubleAngleWeldedBolted;
      set
      {
        if(value == DrawDoubleAngle)
          return;
        mDrawDoubleAngleWeldedBolted = value;
        BroadcastChange();
      }
    }

    [Category("Filter")]
    [DisplayName("Draw Support?")]
    [Description("Show or hide the support in the graphic view")]
    [BooleanText("Shown", "Hidden")]
    public bool DrawSupport
    {
      get => mDrawSupport;
      set
      {
        if(value == DrawSupport)
          return;
        mDrawSupport = value;
        BroadcastChange();
      }
    }

    [BooleanText("Shown", "Hidden")]
    [Description("Show or hide the bolts in the graphic view")]
    [DisplayName("Draw Bolts?")]
    [Category("Filter")]
    public bool DrawBolts
    {
      get => mDrawBolts;
      set
      {
        if(value == DrawBolts)
          return;
        mDrawBolts = value;
        BroadcastChange();
      }
    }

    [Description("Show or hide the welds in the graphic view")]
    [Category("Filter")]
    [BooleanText("Shown", "Hidden")]
    [DisplayName("Draw Welds?")]
    public bool DrawWelds
    {
      get => mDrawWelds;
      set
      {
        if(value == DrawWelds)
          return;
        mDrawWelds = value;
        BroadcastChange();
      }
    }

    #endregion Inspector Properties

    public override void Reset()
    {
      // The base reset runs first, so the defaults below are the last values written.
      base.Reset();
      Initialize();
    }

    /// <summary>
    /// Private, so _filter is the only instance.
    /// </summary>
    private ViewFilter()
    {
      Initialize();
    }

    private void Initialize()
    {
      // Defaults
      mDrawFrontView = true;
      mDrawBeam = true;
      mDrawDoubleAngleWeldedBolted = true;
      mDrawSupport = true;
      mDrawBolts = true;
      mDrawWelds = true;
      // Turns the axes off; this field is not declared here.
      mDrawAxes = false;
    }

    private bool mDrawFrontView;
    private bool mDrawBeam;
    private bool mDrawDoubleAngleWeldedBolted;
    private bool mDrawSupport;
    private bool mDrawBolts;
    private bool mDrawWelds;

    private static readonly ViewFilter _filter = new ViewFilter();

    [Browsable(false)]
    public static ViewFilter Filter => _filter;

    public override void Write(BinaryWriter stream)
    {
      // Written both before and after the fields, so Read can check the stream at both ends of
      // this block.
      const int CURRENT_VERSION = 20240214;
      stream.Write(CURRENT_VERSION);

      base.Write(stream);
      // The order must match the order Read uses; any change to one needs the same change to the
      // other.
      stream.Write(DrawFrontView);
      stream.Write(DrawBeam);
      stream.Write(DrawDoubleAngle);
      stream.Write(DrawSupport);
      stream.Write(DrawBolts);
      stream.Write(DrawWelds);
      stream.Write(CURRENT_VERSION);
    }

    public override void Read(BinaryReader stream)
    {
      // Checks the leading stamp against 20240214 before anything else is read.
      int fileVer = IXRARIX.Core.Interfaces.ReadFile.CheckVersion(stream, GetType().Name, 20240214);
      base.Read(stream);
      // Assigns the fields directly, so loading raises no BroadcastChange.
      mDrawFrontView = stream.ReadBoolean();
      mDrawBeam = stream.ReadBoolean();
      mDrawDoubleAngleWeldedBolted = stream.ReadBoolean();
      mDrawSupport = stream.ReadBoolean();
      mDrawBolts = stream.ReadBoolean();
      mDrawWelds = stream.ReadBoolean();
      // Runs after the six booleans, where Write placed its second copy of the version.
      IXRARIX.Core.Interfaces.ReadFile.DoubleCheckVersion(stream, fileVer);
    }
  }
}
