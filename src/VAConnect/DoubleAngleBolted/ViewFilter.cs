/*
 * Holds the show/hide switches for the bolted double-angle graphic view as one shared instance
 * reached through Filter. Each property setter stores the new value and calls BroadcastChange only
 * when the value actually changes. Reset restores the base defaults and then this class's own.
 * Write and Read persist the switches after the base data, framed by a version marker on both
 * sides, so the two must keep the same field order.
 */
using IXRARIX.Core.Utility.Reflection;
using System.ComponentModel;
using System.IO;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.VAConnect.DoubleAngleBolted
{
    public class ViewFilter : BaseViewFilter, IViewFilter
    {
        #region Global

        /// <summary>
        /// Default state, shared by the constructor and Reset: every part drawn except axes.
        /// </summary>
        private void Initialize()
        {
            mDrawFrontView = true;
            mDrawBeam = true;
            mDrawDoubleAngleBolted = true;
            mDrawSupport = true;
            mDrawBolts = true;
            mDrawAxes = false;
        }
        public override void Reset()
        {
            // The base reset runs first, so these defaults are applied last.
            base.Reset();
            Initialize();
        }

        [Browsable( false )]
        public static ViewFilter Filter { get { return mFilter; } }

        private ViewFilter()
        {
            Initialize();
        }
        /// <summary>
        /// Created once during type initialization; the private constructor keeps this the only
        /// instance.
        /// </summary>
        static private readonly ViewFilter mFilter = new ViewFilter();

        #endregion

        #region Properties

        [Category( "Filter" ),
        DisplayName( "Draw Front View?" ),
        Description( "Show or hide the front view in the graphic view" ),
        BooleanText( "Shown", "Hidden" )]
        public bool DrawFrontView
        {
            get { return mDrawFrontView; }
            set
            {
                // Assigning the current value returns early, so listeners hear only real changes;
                // the other setters follow the same pattern.
                if ( value == this.DrawFrontView ) return;
                mDrawFrontView = value;
                BroadcastChange();
            }
        }
        private bool mDrawFrontView;

        [Category( "Filter" ),
        DisplayName( "Draw Beam?" ),
        Description( "Show or hide the beam in the graphic view" ),
        BooleanText( "Shown", "Hidden" )]
        public bool DrawBeam
        {
            get { return mDrawBeam; }
            set
            {
                if ( value == this.DrawBeam ) return;
                mDrawBeam = value;
                BroadcastChange();
            }
        }
        private bool mDrawBeam;

        [Category( "Filter" ),
        DisplayName( "Draw Double Angle?" ),
        Description( "Show or hide the shear tab in the graphic view" ),
        BooleanText( "Shown", "Hidden" )]
        public bool DrawDoubleAngle
        {
            get { return mDrawDoubleAngleBolted; }
            set
            {
                if ( value == this.DrawDoubleAngle ) return;
                mDrawDoubleAngleBolted = value;
                BroadcastChange();
            }
        }
        private bool mDrawDoubleAngleBolted;

        [Category( "Filter" ),
        DisplayName( "Draw Support?" ),
        Description( "Show or hide the support in the graphic view" ),
        BooleanText( "Shown", "Hidden" )]
        public bool DrawSupport
        {
            get { return mDrawSupport; }
            set
            {
                if ( value == this.DrawSupport ) return;
                mDrawSupport = value;
                BroadcastChange();
            }
        }
        private bool mDrawSupport;

        [Category( "Filter" ),
        DisplayName( "Draw Bolts?" ),
        Description( "Show or hide the bolts in the graphic view" ),
        BooleanText( "Shown", "Hidden" )]
        public bool DrawBolts
        {
            get { return mDrawBolts; }
            set
            {
                if ( value == this.DrawBolts ) return;
                mDrawBolts = value;
                BroadcastChange();
            }
        }
        private bool mDrawBolts;

        #endregion

        #region Backup Restore

        /// <summary>
        /// Written both before and after this class's fields, and Read checks both.
        /// </summary>
        const int cVersion = 20181204;
        public override void Write( BinaryWriter stream )
        {
            // The order is marker, base data, five flags, then marker again; Read must consume
            // them in exactly this order.
            stream.Write( cVersion );
            base.Write( stream );
            stream.Write( DrawFrontView );
            stream.Write( DrawBeam );
            stream.Write( DrawDoubleAngle );
            stream.Write( DrawSupport );
            stream.Write( DrawBolts );
            stream.Write( cVersion );
        }

        public override void Read( BinaryReader stream )
        {
            // CheckVersion is given the expected marker, and the value it returns goes to
            // DoubleCheckVersion after the fields, matching the trailing marker that Write emits.
            int v = ReadFile.CheckVersion( stream, "ViewFilter", cVersion );
            base.Read( stream );
            // Fields are set directly rather than through the setters, so reading raises no
            // BroadcastChange.
            mDrawFrontView = stream.ReadBoolean();
            mDrawBeam = stream.ReadBoolean();
            mDrawDoubleAngleBolted = stream.ReadBoolean();
            mDrawSupport = stream.ReadBoolean();
            mDrawBolts = stream.ReadBoolean();
            ReadFile.DoubleCheckVersion( stream, v );
        }
        #endregion
    }
}
