/*
 * Holds the show and hide switches for the beam, shear tab, support, bolts and welds in the
 * graphic view, as one shared instance reached through Filter. Each setter broadcasts a change
 * only when the value actually differs. Reset restores the base defaults first and then applies
 * this class's defaults. Write and Read store the switches between two copies of a version marker,
 * and both must keep the same field order.
 */
using System.ComponentModel;
using System.IO;

using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.VAConnect.ShearTab
{
    public class ViewFilter : BaseViewFilter, IViewFilter, IBaseViewFilter
    {
        

        #region Fields
        private bool mDrawBeam;

        private bool mDrawShearTab;

        private bool mDrawSupport;

        private bool mDrawBolts;

        private bool mDrawWelds; 
        #endregion Fields

        #region Singleton

        private static readonly ViewFilter sFilter = new ViewFilter();

        /// <summary>
        /// Private so that the static instance is the only one.
        /// </summary>
        private ViewFilter()
        {
            Initialize();
        }

        #endregion Singleton

        #region Local Methods

        private void Initialize()
        {
            // Defaults show every part and hide the axes; mDrawAxes is inherited from the base
            // class.
            mDrawBeam = true;
            mDrawShearTab = true;
            mDrawSupport = true;
            mDrawBolts = true;
            mDrawWelds = true;
            mDrawAxes = false;
        } 
        #endregion Local Methods
        public override void Reset()
        {
            // Base reset runs first so that Initialize's values, including the axes setting, are
            // the ones that stay.
            base.Reset();
            Initialize();
        }
        #region Properties

        [Browsable(false)]
        public static ViewFilter Filter => sFilter;

        [Description("Show or hide the beam in the graphic view")]
        [DisplayName("Draw Beam?")]
        [Category("Filter")]
        [BooleanText("Shown", "Hidden")]
        public bool DrawBeam
        {
            get
            {
                return mDrawBeam;
            }
            set
            {
                // Comparing with the current value avoids a broadcast when the same value is
                // assigned again.
                if (value != DrawBeam)
                {
                    mDrawBeam = value;
                    BroadcastChange();
                }
            }
        }

        [Category("Filter")]
        [Description("Show or hide the shear tab in the graphic view")]
        [DisplayName("Draw Shear Tab?")]
        [BooleanText("Shown", "Hidden")]
        public bool DrawShearTab
        {
            get
            {
                return mDrawShearTab;
            }
            set
            {
                if (value != DrawShearTab)
                {
                    mDrawShearTab = value;
                    BroadcastChange();
                }
            }
        }

        [Category("Filter")]
        [Description("Show or hide the support in the graphic view")]
        [DisplayName("Draw Support?")]
        [BooleanText("Shown", "Hidden")]
        public bool DrawSupport
        {
            get
            {
                return mDrawSupport;
            }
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
        [Description("Show or hide the bolts in the graphic view")]
        [DisplayName("Draw Bolts?")]
        [BooleanText("Shown", "Hidden")]
        public bool DrawBolts
        {
            get
            {
                return mDrawBolts;
            }
            set
            {
                if (value != DrawBolts)
                {
                    mDrawBolts = value;
                    BroadcastChange();
                }
            }
        }

        [Category("Filter")]
        [Description("Show or hide the weld in the graphic view")]
        [DisplayName("Draw Weld?")]
        [BooleanText("Shown", "Hidden")]
        public bool DrawWelds
        {
            get
            {
                return mDrawWelds;
            }
            set
            {
                if (value != DrawWelds)
                {
                    mDrawWelds = value;
                    BroadcastChange();
                }
            }
        } 
        #endregion
        #region Write to File
        public override void Write(System.IO.BinaryWriter stream)
        {
            // The same marker is written first and last; Read checks both to catch a stream that
            // got out of step.
            stream.Write(20181204);
            base.Write(stream);
            // These five booleans must stay in the same order as the reads in Read.
            stream.Write(DrawBeam);
            stream.Write(DrawShearTab);
            stream.Write(DrawSupport);
            stream.Write(DrawBolts);
            stream.Write(DrawWelds);
            stream.Write(20181204);//just end with the first again as a quick check
        }

        public override void Read(System.IO.BinaryReader stream)
        {
            // The marker returned here is checked again after the fields to confirm the stream
            // ended where it should.
            int v = ReadFile.CheckVersion(stream, nameof(ViewFilter), 20181204);
            base.Read(stream);
            // Fields are set directly, skipping the setters, so loading raises no change
            // broadcasts.
            mDrawBeam = stream.ReadBoolean();
            mDrawShearTab = stream.ReadBoolean();
            mDrawSupport = stream.ReadBoolean();
            mDrawBolts = stream.ReadBoolean();
            mDrawWelds = stream.ReadBoolean();
            ReadFile.DoubleCheckVersion(stream, v);
        }

        #endregion Write to File
    }
}
