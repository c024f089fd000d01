/*
 * Holds the singleton filter that decides which parts of the column splice appear in the graphic
 * view: upper column, lower column, flange plates and bolts. All four are shown by default and
 * axes are hidden. Reset restores the base defaults first and then these. A setter broadcasts only
 * when its value really changes. Write and Read use one binary layout: signature, base data, the
 * four flags in a fixed order, then the signature again.
 */
using System.ComponentModel;
using System.IO;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.VAConnect.ColumnSplice
{
    public class ViewFilter : BaseViewFilter, IViewFilter
    {
        #region Constructor
        [Browsable(false)]
        public static ViewFilter Filter { get; } = new ViewFilter();

        private ViewFilter()
        {
            // The constructor and Reset share one set of defaults.
            Initialize();
        }

        private bool mDrawUpperColumn;
        private bool mDrawLowerColumn;
        private bool mDrawFlangePlates;
        private bool mDrawBolts;
        private void Initialize()
        {
            mDrawUpperColumn = true;
            mDrawLowerColumn = true;
            mDrawFlangePlates = true;
            mDrawBolts = true;

            //Default
            mDrawAxes = false;
        }
        public override void Reset()
        {
            base.Reset();
            Initialize();
        }
        #endregion

        #region Parameters
        [DisplayName("Draw Upper Column?"), Description("Show or hide the upper column in the graphic view."),
         BooleanText("Shown", "Hidden"), Category("Filter")]
        public bool DrawUpperColumn
        {
            get => mDrawUpperColumn;
            set
            {
                // A setter that assigns the current value does nothing, so no redundant broadcast
                // is sent.
                if (DrawUpperColumn != value)
                {
                    mDrawUpperColumn = value;
                    BroadcastChange();
                }
            }
        }

        [DisplayName("Draw Lower Column?"), Category("Filter"),
         Description("Show or hide the lower column in the graphic view."), BooleanText("Shown", "Hidden")]
        public bool DrawLowerColumn
        {
            get => mDrawLowerColumn;
            set
            {
                if (DrawLowerColumn != value)
                {
                    mDrawLowerColumn = value;
                    BroadcastChange();
                }
            }
        }

        [DisplayName("Draw Flange Plates?"), Category("Filter"),
         Description("Show or hide the flange plates in the graphic view."), BooleanText("Shown", "Hidden")]
        public bool DrawFlangePlates
        {
            get => mDrawFlangePlates;
            set
            {
                if (DrawFlangePlates != value)
                {
                    mDrawFlangePlates = value;
                    BroadcastChange();
                }
            }
        }

        [DisplayName("Draw Bolts?"), Category("Filter"),
         Description("Show or hide the bolt in the graphic view."), BooleanText("Shown", "Hidden")]
        public bool DrawBolts
        {
            get => mDrawBolts;
            set
            {
                if (DrawBolts != value)
                {
                    mDrawBolts = value;
                    BroadcastChange();
                }
            }
        }
        #endregion

        #region File I/O

        private const int SIGNATURE = 20220720;

        public override void Write(BinaryWriter stream)
        {
            stream.Write(SIGNATURE);
            base.Write(stream);

            // Read must take the flags in this same order; reordering either side scrambles saved
            // files.
            stream.Write(DrawUpperColumn);
            stream.Write(DrawLowerColumn);
            stream.Write(DrawFlangePlates);
            stream.Write(DrawBolts);

            // The closing copy lets Read check that exactly the expected amount of data was
            // consumed.
            stream.Write(SIGNATURE);
        }

        public override void Read(BinaryReader stream)
        {
            // The value from checking the leading signature is handed to DoubleCheckVersion after
            // the fields.
            int version = ReadFile.CheckVersion(stream, nameof(ViewFilter), SIGNATURE);
            base.Read(stream);

            // Fields are set directly, so loading a file sends no change broadcast.
            mDrawUpperColumn = stream.ReadBoolean();
            mDrawLowerColumn = stream.ReadBoolean();
            mDrawFlangePlates = stream.ReadBoolean();
            mDrawBolts = stream.ReadBoolean();

            ReadFile.DoubleCheckVersion(stream, version);
        }
        #endregion
    }
}
