/*
 * Holds the bolted end plate view's show/hide switches for beam, column, end plate, bolts, welds
 * and end view, on top of the base filter's settings. One shared instance is used. Each property
 * setter announces real changes through BroadcastChange. Reset restores the defaults, and Write
 * and Read save and load the switches in a fixed binary order wrapped by a version number.
 */
using System.IO;
using DxBaseFilter = IXRARIX.VAConnect.BaseViewFilter;
using IXRARIX.Core.Utility.Reflection;
using System.ComponentModel;

namespace IXRARIX.VAConnect.BoltedEndPlate
{
    public class ViewFilter : DxBaseFilter, IViewFilter
    {
        [Browsable(false)]
        public static ViewFilter Filter => S_Filter;
        static readonly ViewFilter S_Filter = new ViewFilter();
        /// <summary>
        /// All six switches start true and are restored to true by Initialize.
        /// </summary>
        bool mDrawBeam, mDrawColumn, mDrawEndPlate, mDrawBolts, mDrawWelds, mDrawEndView;
        private ViewFilter()
        {
            Initialize();
        }

        private void Initialize()
        {
            mDrawBeam = true;
            mDrawColumn = true;
            mDrawEndPlate = true;
            mDrawBolts = true;
            mDrawWelds = true;
            mDrawEndView = true;
            // mDrawAxes belongs to the base filter. This filter turns axes off by default.
            mDrawAxes = false;
        }

        public override void Reset()
        {
            // The base is reset first, so Initialize's values, including axes off, override
            // whatever base.Reset sets.
            base.Reset();
            Initialize();
        }

        [Category("Filter"), DisplayName("Draw Beam?")]
        [Description("Show or hide the beam in the graphic view.")]
        [BooleanText("Shown", "Hidden")]
        public bool DrawBeam { get => mDrawBeam; set { 
                // Setting a switch to its current value returns early, so listeners are notified
                // only on a real change. The other setters follow the same pattern.
                if (DrawBeam==value) return;
                mDrawBeam = value;
                BroadcastChange();
            } }

        [Category("Filter"), DisplayName("Draw Column?")]
        [Description("Show or hide the column in the graphic view.")]
        [BooleanText("Shown", "Hidden")]
        public bool DrawColumn
        {
            get => mDrawColumn; set
            {
                if (DrawColumn == value) return;
                mDrawColumn = value;
                BroadcastChange();
            }
        }

        [Category("Filter"), DisplayName("Draw EndPlate?")]
        [Description("Show or hide the end plate in the graphic view.")]
        [BooleanText("Shown", "Hidden")]
        public bool DrawEndPlate
        {
            get => mDrawEndPlate; set
            {
                if (DrawEndPlate == value) return;
                mDrawEndPlate = value;
                BroadcastChange();
            }
        }

        [Category("Filter"), DisplayName("Draw Bolts?")]
        [Description("Show or hide the bolt in the graphic view.")]
        [BooleanText("Shown", "Hidden")]
        public bool DrawBolts
        {
            get => mDrawBolts; set
            {
                if (DrawBolts == value) return;
                mDrawBolts = value;
                BroadcastChange();
            }
        }

        [Category("Filter"), DisplayName("Draw Welds?")]
        [Description("Show or hide the welds view in the graphic view.")]
        [BooleanText("Shown", "Hidden")]
        public bool DrawWelds
        {
            get => mDrawWelds; set
            {
                if (DrawWelds == value) return;
                mDrawWelds = value;
                BroadcastChange();
            }
        }

        [Category("Filter"), DisplayName("Draw End View?")]
        [Description("Show or hide the end view in the graphic view.")]
        [BooleanText("Shown", "Hidden")]
        public bool DrawEndView
        {
            get => mDrawEndView; set
            {
                if (DrawEndView == value) return;
                mDrawEndView = value;
                BroadcastChange();
            }
        }

        #region FilterFile Support
        /// <summary>
        /// Layout: version int, base filter data, six booleans in this order, then the same version
        /// int again as an end marker. Read depends on this exact order.
        /// </summary>
        public override void Write(BinaryWriter stream)
        {
            stream.Write(20200316);
            base.Write(stream);
            stream.Write(DrawBeam);
            stream.Write(DrawColumn);
            stream.Write(DrawEndPlate);
            stream.Write(DrawBolts);
            stream.Write(DrawWelds);
            stream.Write(DrawEndView);
            stream.Write(20200316);
        }

        public override void Read(BinaryReader stream)
        {
            var version = IXRARIX.Core.Interfaces.ReadFile.CheckVersion(stream, "ViewFilter", 20200316);
            base.Read(stream);
            // Fields are assigned directly instead of through the properties, so loading raises no
            // BroadcastChange per switch.
            mDrawBeam = stream.ReadBoolean();
            mDrawColumn = stream.ReadBoolean();
            mDrawEndPlate = stream.ReadBoolean();
            mDrawBolts = stream.ReadBoolean();
            mDrawWelds = stream.ReadBoolean();
            mDrawEndView = stream.ReadBoolean();
            // The trailing version int is checked against the leading one, which catches a read
            // that got out of step with the writer.
            IXRARIX.Core.Interfaces.ReadFile.DoubleCheckVersion(stream, version);
        }
        #endregion
    }
}
