/*
 * Holds the show/hide switches for the parts drawn in the double angle bolted/welded graphic view,
 * on one shared instance. A setter broadcasts only when the value actually changes. Initialize
 * sets the defaults at construction and again after the base reset. Write and Read save the base
 * filter and the six switches in a fixed order, between version markers placed at both ends.
 */
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using System.ComponentModel;
using System.IO;

namespace IXRARIX.VAConnect.DoubleAngleBoltedWelded
{
    public class ViewFilter : BaseViewFilter, IViewFilter
    {
        private ViewFilter()
        {
            Initialize();
        }

        private void Initialize()
        {
            mDrawFrontView = true; 
            mDrawBeam = true; 
            mDrawDoubleAngleBoltedWelded = true; 
            mDrawSupport = true;
            mDrawBolts = true; 
            mDrawWelds = true;
            // Every part starts shown and the axes start hidden.
            mDrawAxes = false;
        }

        public override void Reset()
        {
            base.Reset();
            // Initialize runs after base.Reset, so these defaults are the final state after a
            // reset.
            Initialize();
        }

        [Browsable(false)]
        public static ViewFilter Filter { get; } = new ViewFilter();

        private bool mDrawFrontView;
        private bool mDrawBeam;
        private bool mDrawDoubleAngleBoltedWelded;
        private bool mDrawSupport;
        private bool mDrawBolts;
        private bool mDrawWelds;

        [BooleanText("Shown", "Hidden"), DisplayName("Draw Front View?"), Description("Show or hide the front view in the graphic view"), Category("Filter")]
        public bool DrawFrontView
        {
            get => mDrawFrontView;
            set
            {
                // Comparing with the getter skips broadcasts for assignments that change nothing,
                // such as setting true when the value is already true.
                if (value != DrawFrontView)
                {
                    mDrawFrontView = value;
                    BroadcastChange();
                }
            }
        }

        [BooleanText("Shown", "Hidden"), DisplayName("Draw Beam?"), Description("Show or hide the beam in the graphic view"), Category("Filter")]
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

        [BooleanText("Shown", "Hidden"), DisplayName("Draw Double Angle?"), Description("Show or hide the double angle in the graphic view"), Category("Filter")]
        public bool DrawDoubleAngle
        {
            get => mDrawDoubleAngleBoltedWelded;
            set
            {
                if (value != DrawDoubleAngle)
                {
                    mDrawDoubleAngleBoltedWelded = value;
                    BroadcastChange();
                }
            }
        }

        [BooleanText("Shown", "Hidden"), DisplayName("Draw Support?"), Description("Show or hide the support in the graphic view"), Category("Filter")]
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

        [BooleanText("Shown", "Hidden"), DisplayName("Draw Bolts?"), Description("Show or hide the bolts in the graphic view"), Category("Filter")]
        public bool DrawBolts
        {
            get => mDrawBolts;
            set
            {
                if (value != DrawBolts)
                {
                    mDrawBolts = value;
                    BroadcastChange();
                }
            }
        }

        [BooleanText("Shown", "Hidden"), DisplayName("Draw Welds?"), Description("Show or hide the welds in the graphic view"), Category("Filter")]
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
        #region IO

        /// <summary>
        /// Write puts this marker both first and last. Read checks the leading marker first and the
        /// trailing one after the fields.
        /// </summary>
        private const int ID_VERSION_2 = 20240314;

        public override void Write(BinaryWriter stream)
        {
            stream.Write(ID_VERSION_2);
            base.Write(stream);
            // The order must match Read field by field. A switch added to one method has to be
            // added at the same position in the other.
            stream.Write(DrawFrontView);
            stream.Write(DrawBeam);
            stream.Write(DrawDoubleAngle);
            stream.Write(DrawSupport);
            stream.Write(DrawBolts);
            stream.Write(DrawWelds);
            stream.Write(ID_VERSION_2);
        }

        public override void Read(BinaryReader stream)
        {
            // The version returned here is handed to DoubleCheckVersion after all the fields,
            // which pairs it with the marker Write places at the end.
            var version = ReadFile.CheckVersion(stream, "ViewFilter", ID_VERSION_2);

            base.Read(stream);

            // Fields are assigned directly rather than through the setters, so loading raises no
            // BroadcastChange for each switch.
            mDrawFrontView = stream.ReadBoolean();
            mDrawBeam = stream.ReadBoolean();
            mDrawDoubleAngleBoltedWelded = stream.ReadBoolean();
            mDrawSupport = stream.ReadBoolean();
            mDrawBolts = stream.ReadBoolean();
            mDrawWelds = stream.ReadBoolean();

            ReadFile.DoubleCheckVersion(stream, version);
        }

        #endregion
    }
}
