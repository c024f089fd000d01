using System.IO;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Interfaces;
using IXRARIX.VAConnect.ShearTab;

namespace IXRARIX.VAConnect.WeldedFlangePlate
{
    /// <summary>
    /// This class defines the objects that are allowed to be displayed in the Graphic View.
    /// </summary>
    public class ViewFilter : BaseViewFilter, IViewFilter
    {
        private bool mDrawBeam;
        private bool mDrawFlangePlates;
        private bool mDrawShearTab;
        private bool mDrawSupport;
        private bool mDrawFlangePlateWelds;
        private bool mDrawShearTabWelds;
        private bool mDrawBolts;
        private static readonly ViewFilter sFilter;

        /// <summary>
        /// Empty constructor that initializes the variables to their default values.
        /// </summary>
        private ViewFilter()
        {
            Initialize();
        }

        /// <summary>
        /// Initializes the filters to their default (all enabled).
        /// </summary>
        void Initialize()
        {
            mDrawBeam = true;
            mDrawFlangePlates = true;
            mDrawShearTab = true;
            mDrawSupport = true;
            mDrawBolts = true;
            mDrawFlangePlateWelds = true;
            mDrawShearTabWelds = true;
            mDrawAxes = false;
        }

        /// <summary>
        /// Resets the view filter to their default states (all enabled).
        /// </summary>
        public override void Reset()
        {
            base.Reset();

            Initialize();
        }

        /// <summary>
        /// Returns an instance of the view filter.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public static ViewFilter Filter { get { return sFilter; } }

        [System.ComponentModel.DisplayName("Draw Beam?")]
        [System.ComponentModel.Category("Filter")]
        [IXRARIX.Core.Utility.Reflection.BooleanText("Shown", "Hidden")]
        [System.ComponentModel.Description("Show or hide the beam in the graphic view")]
        public bool DrawBeam
        {
            get
            {
                return mDrawBeam;
            }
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
        /// Gets or sets a value indicating if the flange plates should be drawn.
        /// </summary>
        [System.ComponentModel.Description("Show or hide the flange plates in the graphic view")]
        [IXRARIX.Core.Utility.Reflection.BooleanText("Shown", "Hidden")]
        [System.ComponentModel.DisplayName("Draw Flange Plates?")]
        [System.ComponentModel.Category("Filter")]
        public bool DrawFlangePlates
        {
            get
            {
                return mDrawFlangePlates;
            }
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
        /// Gets or sets a value indicating if the shear tab should be drawn.
        /// </summary>
        [System.ComponentModel.Description("Show or hide the shear tab in the graphic view")]
        [System.ComponentModel.Category("Filter")]
        [System.ComponentModel.DisplayName("Draw Shear Tab?")]
        [IXRARIX.Core.Utility.Reflection.BooleanText("Shown", "Hidden")]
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

        [System.ComponentModel.DisplayName("Draw Support?")]
        [System.ComponentModel.Category("Filter")]
        [IXRARIX.Core.Utility.Reflection.BooleanText("Shown", "Hidden")]
        [System.ComponentModel.Description("Show or hide the support in the graphic view")]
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

        [IXRARIX.Core.Utility.Reflection.BooleanText("Shown", "Hidden")]
        [System.ComponentModel.Description("Show or hide the flange plate welds in the graphic view")]
        [System.ComponentModel.DisplayName("Draw Flagne Plate Welds?")]
        [System.ComponentModel.Category("Filter")]
        public bool DrawFlangePlateWelds
        {
            get
            {
                return mDrawFlangePlateWelds;
            }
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
        /// This property is backed by the shear-tab weld flag; the flange-plate welds have their
        /// own flag.
        /// </summary>
        [System.ComponentModel.DisplayName("Draw Tab Weld?")]
        [IXRARIX.Core.Utility.Reflection.BooleanText("Shown", "Hidden")]
        [System.ComponentModel.Description("Show or hide the weld in the graphic view")]
        [System.ComponentModel.Category("Filter")]
        public bool DrawWelds
        {
            get
            {
                return mDrawShearTabWelds;
            }
            set
            {
                if (value != DrawWelds)
                {
                    mDrawShearTabWelds = value;

                    BroadcastChange();
                }
            }
        }

        [System.ComponentModel.Category("Filter")]
        [System.ComponentModel.DisplayName("Draw Bolts?")]
        [System.ComponentModel.Description("Show or hide the bolts in the graphic view")]
        [IXRARIX.Core.Utility.Reflection.BooleanText("Shown", "Hidden")]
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

        /// <summary>
        /// Overrides the write function. This function first writes all the base class variables then writes all the current class variables.
        /// </summary>
        /// <param name="stream"></param>
        public override void Write(BinaryWriter stream)
        {
            // The same version number is written before and after the fields, and Read checks
            // both, so a misaligned stream is detected. The field order here must match Read
            // exactly.
            stream.Write(20181204); // version number
            base.Write(stream);

            // DrawFlangePlates and DrawFlangePlateWelds are not written, so after a read they keep
            // their current values.
            stream.Write(DrawBeam);
            stream.Write(DrawShearTab);
            stream.Write(DrawSupport);
            stream.Write(DrawBolts);
            stream.Write(DrawWelds);

            stream.Write(20181204); // version number
        }

        /// <summary>
        /// Overrides the read function. This function first calls the base class read function then reads in all the current class variables.
        /// </summary>
        /// <param name="stream"></param>
        public override void Read(BinaryReader stream)
        {
            // Checks the leading version number; the value it returns is compared again after the
            // fields have been read.
            int a = ReadFile.CheckVersion(stream, "ViewFilter", 20181204); // verion number
            base.Read(stream);

            mDrawBeam = stream.ReadBoolean();
            mDrawShearTab = stream.ReadBoolean();
            mDrawSupport = stream.ReadBoolean();
            mDrawBolts = stream.ReadBoolean();
            mDrawShearTabWelds = stream.ReadBoolean();

            ReadFile.DoubleCheckVersion(stream, a);
        }

        /// <summary>
        /// Static Constructor
        /// </summary>
        static ViewFilter()
        {
            sFilter = new ViewFilter();
        }
    }
}
