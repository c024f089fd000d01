/*
 * Holds the show/hide switches for the double angle welded graphic view: front view, beam, double
 * angle, support and welds. It saves and loads them along with the base filter's state. Each
 * setter broadcasts a change only when the value actually differs. Initialize makes every switch
 * shown and the axes hidden, and runs both at construction and after the base reset. The private
 * constructor means the instance reached through Filter is the only one.
 */
using System;
using System.ComponentModel;
using System.IO;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.VAConnect.DoubleAngleWelded
{
    public class ViewFilter : BaseViewFilter, IViewFilter
    {
        #region Singleton
        private static readonly ViewFilter mFilter = new ViewFilter();

        private ViewFilter()
        {
            Initialize();
        }
        #endregion

        [Category("Filter")]
        [DisplayName("Draw Front View?")]
        [BooleanText("Shown", "Hidden")]
        [Description("Show or hide the front view in the graphic view")]
        public bool DrawFrontView
        {
            get => mDrawFrontView;
            set
            {
                // Comparing with the current value keeps repeated sets of the same value from
                // broadcasting a change.
                if (value != DrawFrontView)
                {
                    mDrawFrontView = value;
                    BroadcastChange();
                }
            }
        }

        [Category("Filter")]
        [DisplayName("Draw Beam?")]
        [BooleanText("Shown", "Hidden")]
        [Description("Show or hide the beam in the graphic view")]
        public bool DrawBeam
        {
            get => mDrawBeam;
            set
            {
                if (value != DrawBeam)
                {
                    mDrawBeam = value;
                    BroadcastChange();
                }
            }
        }

        [Category("Filter")]
        [DisplayName("Draw Double Angle?")]
        [BooleanText("Shown", "Hidden")]
        [Description("Show or hide the shear tab in the graphic view")]
        public bool DrawDoubleAngle
        {
            get => mDrawDoubleAngleWelded;
            set
            {
                if (value != DrawDoubleAngle)
                {
                    mDrawDoubleAngleWelded = value;
                    BroadcastChange();
                }
            }
        }

        [Category("Filter")]
        [DisplayName("Draw Support?")]
        [BooleanText("Shown", "Hidden")]
        [Description("Show or hide the support in the graphic view")]
        public bool DrawSupport
        {
            get => mDrawSupport;
            set
            {
                if (value != DrawSupport)
                {
                    mDrawSupport = value;
                    BroadcastChange();
                }
            }
        }

        [Category("Filter")]
        [DisplayName("Draw Welds?")]
        [BooleanText("Shown", "Hidden")]
        [Description("Show or hide the welds in the graphic view")]
        public bool DrawWelds
        {
            get => mDrawWelds;
            set
            {
                if (value != DrawWelds)
                {
                    mDrawWelds = value;
                    BroadcastChange();
                }
            }
        }

        private bool mDrawFrontView;
        private bool mDrawBeam;
        private bool mDrawDoubleAngleWelded;
        private bool mDrawSupport;
        private bool mDrawWelds;

        private void Initialize()
        {
            mDrawFrontView = true;
            mDrawBeam = true;
            mDrawDoubleAngleWelded = true;
            mDrawSupport = true;
            mDrawWelds = true;
            // Axes are hidden by default in this view.
            mDrawAxes = false;
        }

        public override void Reset()
        {
            // Running Initialize after the base reset means these defaults, including hidden axes,
            // are what remain.
            base.Reset();
            Initialize();
        }

        [Browsable(false)]
        public static ViewFilter Filter => mFilter;

        /// <summary>
        /// The version is written before and after this filter's data so a reader can check both
        /// ends.
        /// </summary>
        private const int VERSION = 20240228;
        public override void Write(BinaryWriter stream)
        {
            // Layout: version, base filter data, five booleans in property order, then the version
            // again. Read must use the same order.
            stream.Write(VERSION);
            base.Write(stream);
            stream.Write(DrawFrontView);
            stream.Write(DrawBeam);
            stream.Write(DrawDoubleAngle);
            stream.Write(DrawSupport);
            stream.Write(DrawWelds);
            stream.Write(VERSION);
        }

        public override void Read(BinaryReader stream)
        {
            // The version read here is handed to DoubleCheckVersion after the fields to check the
            // trailing marker.
            int version = ReadFile.CheckVersion(stream, "ViewFilter", VERSION);
            base.Read(stream);
            // Values go straight into the fields, skipping the setters, so loading broadcasts no
            // change.
            mDrawFrontView = stream.ReadBoolean();
            mDrawBeam = stream.ReadBoolean();
            mDrawDoubleAngleWelded = stream.ReadBoolean();
            mDrawSupport = stream.ReadBoolean();
            mDrawWelds = stream.ReadBoolean();
            ReadFile.DoubleCheckVersion(stream, version);
        }
    }
}
