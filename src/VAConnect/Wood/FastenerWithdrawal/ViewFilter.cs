/*
 * Holds one shared set of show/hide switches for the main member, side member and fastener in the
 * graphic view, on top of the base filter's settings. The static constructor creates the only
 * instance, reached through Filter. Setters notify listeners only when a value really changes.
 * Write and Read use the same layout: marker, base data, three booleans, then the marker again.
 */
using System.ComponentModel;
using System.IO;

using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.VAConnect.Wood.FastenerWithdrawal
{
    public class ViewFilter : BaseViewFilter, IViewFilter
    {
        private bool mDrawMainMember;
        private bool mDrawSideMember;
        private bool mDrawFastener;

        /// <summary>
        /// Every caller gets this same object, so a switch flipped through one reference is seen by
        /// all of them.
        /// </summary>
        private static readonly ViewFilter sInstance;

        /// <summary>
        /// Hidden from property grids, so the filter does not list itself among its own settings.
        /// </summary>
        [Browsable(false)]
        public static ViewFilter Filter
        {
            get
            {
                return sInstance;
            }
        }

        static ViewFilter()
        {
            sInstance = new ViewFilter();
        }

        private ViewFilter()
        {
            Initialize();
        }

        /// <summary>
        /// Sets the defaults: all three parts shown and mDrawAxes off. It writes the fields
        /// directly, so it raises no change notice of its own.
        /// </summary>
        private void Initialize()
        {
            mDrawMainMember = true;
            mDrawSideMember = true;
            mDrawFastener = true;
            mDrawAxes = false;
        }

        public override void Reset()
        {
            // The base reset runs first, and Initialize then forces mDrawAxes back to false
            // whatever the base left it as.
            base.Reset();
            Initialize();
        }

        [Description("Show or hide the main member in the graphic view.")]
        [DisplayName("Draw Main Member?")]
        [Category("Filter")]
        [BooleanText("Shown", "Hidden")]
        public bool DrawMainMember
        {
            get
            {
                return mDrawMainMember;
            }
            set
            {
                // Because of this comparison, assigning the value a switch already holds raises no
                // notification.
                if (DrawMainMember != value)
                {
                    mDrawMainMember = value;
                    BroadcastChange();
                }
            }
        }

        [BooleanText("Shown", "Hidden")]
        [Description("Show or hide the side member in the graphic view.")]
        [DisplayName("Draw Side Member?")]
        [Category("Filter")]
        public bool DrawSideMember
        {
            get
            {
                return mDrawSideMember;
            }
            set
            {
                if (DrawSideMember != value)
                {
                    mDrawSideMember = value;
                    BroadcastChange();
                }
            }
        }

        [DisplayName("Draw Fastener?")]
        [Category("Filter")]
        [Description("Show or hide the fastener in the graphic view.")]
        [BooleanText("Shown", "Hidden")]
        public bool DrawFastener
        {
            get
            {
                return mDrawFastener;
            }
            set
            {
                if (DrawFastener != value)
                {
                    mDrawFastener = value;
                    BroadcastChange();
                }
            }
        }

        public override void Write(BinaryWriter stream)
        {
            stream.Write(20200630); // Date of last file changes.
            // The field order here must match Read exactly.
            base.Write(stream);
            stream.Write(DrawMainMember);
            stream.Write(DrawSideMember);
            stream.Write(DrawFastener);
            stream.Write(20200630); // Date of last file changes.
        }

        public override void Read(BinaryReader stream)
        {
            var oldVersion = ReadFile.CheckVersion(stream, "ViewFilter", 20200630);
            base.Read(stream);
            // Reading writes straight to the fields and skips the setters, so loading a file
            // broadcasts no changes.
            mDrawMainMember = stream.ReadBoolean();
            mDrawSideMember = stream.ReadBoolean();
            mDrawFastener = stream.ReadBoolean();
            // Checks the trailing marker against the value returned by the opening check.
            ReadFile.DoubleCheckVersion(stream, oldVersion);
        }
    }
}
