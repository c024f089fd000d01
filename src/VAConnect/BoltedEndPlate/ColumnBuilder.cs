/*
 * Extends the beam builder with editable column design data. The base list of browsable properties
 * is reordered by a private comparer so the three column design fields follow all others.
 * Serialization writes the base beam data and the nullable design data between matching version
 * markers.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Data;

namespace IXRARIX.VAConnect.BoltedEndPlate
{
    /// <summary>
    /// Represents a column database item.
    /// </summary>
    public class ColumnBuilder : BeamBuilder
    {
        private ColumnDesignDataBuilder mColumnDesignData;

        /// <summary>
        /// Constructs a default instance of this class.
        /// </summary>
        public ColumnBuilder()
        {
            // Columns do not show the offset property, and both constructors set this.
            ShowOffset = false;
            ColumnDesignData = new ColumnDesignDataBuilder();
        }

        /// <summary>
        /// Constructs an instance of this class.
        /// </summary>
        public ColumnBuilder(Beam beam, ColumnDesignData designData, double endPlateExtension)
            : base(beam)
        {
            ShowOffset = false;
            // The extension becomes the builder's default distance to top of beam, used when Beam
            // at top is switched on or no distance is stored.
            ColumnDesignData = designData.ToBuilder(endPlateExtension);
        }

        /// <summary>
        /// The column design data.
        /// </summary>
        public ColumnDesignDataBuilder ColumnDesignData
        {
            get => mColumnDesignData;
            set => mColumnDesignData = value;
        }
        /// <summary>
        /// The display name of the category.
        /// </summary>
        [Browsable(false)]
        public override string CATEGORY_NAME => "Column";

        /// <summary>
        /// Gets all properties that are browsable.
        /// </summary>
        public override IEnumerable<IXRARIXPropertyInfo> BrowsableProperties()
        {
            // OrderBy is a stable sort, so properties the comparer treats as equal keep their base
            // order and only the three column design fields move.
            return base.BrowsableProperties().OrderBy(p => p.ID, ColumnDesignDataToBottom.Instance);
        }



        private class ColumnDesignDataToBottom : System.Collections.Generic.IComparer<string>
        {
            static readonly ColumnDesignDataToBottom vpw = new ColumnDesignDataToBottom();
            public static ColumnDesignDataToBottom Instance
            {
                get { return vpw; }
            }
            private ColumnDesignDataToBottom() { }
            public int Compare(string x, string y)
            {
                // Null IDs sort before any non-null ID.
                if (ReferenceEquals(x, y))
                    return 0;
                if (x == null)
                    return -1;
                if (y == null)
                    return 1;
                return InternalCompare(x, y);
            }
            private static int InternalCompare(string x, string y)
            {
                // Any two unlisted names compare equal, and a listed name always compares greater
                // than an unlisted one, which pushes it to the bottom.
                if (!HasNameMatch(x) && !HasNameMatch(y)) return 0;
                if (HasNameMatch(x) && !HasNameMatch(y)) return 1;
                if (HasNameMatch(y) && !HasNameMatch(x)) return -1;

                // Between two listed names only x decides. BeamAtTop as x gives -1 and
                // HasContinuityPlates as x gives 1, so BeamAtTop against DistToTopOfBeam yields
                // -1, and HasContinuityPlates against DistToTopOfBeam yields 1.
                switch (x)
                {
                    case nameof(ColumnDesignDataBuilder.BeamAtTop):
                        return -1;
                    case nameof(ColumnDesignDataBuilder.HasContinuityPlates):
                        return 1;
                    default:
                        return 0;
                }
            }
            private static bool HasNameMatch(string v)
            {
                return v == nameof(ColumnDesignDataBuilder.BeamAtTop) || v == nameof(ColumnDesignDataBuilder.DistToTopOfBeam) || v == nameof(ColumnDesignDataBuilder.HasContinuityPlates);
            }
        }

        /// <summary>
        /// Saves this instance to the given <see cref="T:System.IO.BinaryWriter" />.
        /// </summary>
        public override void Write(BinaryWriter stream)
        {
            // The same marker closes the record. Read checks both markers and must read the fields
            // in this order.
            stream.Write(20200316);
            base.Write(stream);
            ColumnDesignData.WriteNull(stream);
            stream.Write(20200316);
        }

        /// <summary>
        /// Reads this instance from the given <see cref="T:System.IO.BinaryReader" />.
        /// </summary>
        public override void Read(BinaryReader stream)
        {
            var version = stream.CheckVersion(nameof(ColumnBuilder), 20200316);
            base.Read(stream);
            // Design data may be null in the stream, so it is read with the null-aware reader that
            // matches WriteNull.
            ColumnDesignData = stream.ReadNull<ColumnDesignDataBuilder>();
            stream.DoubleCheckVersion(version);
        }
    }
}
