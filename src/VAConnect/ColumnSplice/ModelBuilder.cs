/*
 * Mutable counterpart of Model. It holds builders for both columns and the flange plate and can
 * start either from fixed defaults or from an existing Model. ToImmutable turns each builder into
 * its immutable part. Write and Read persist the three builders as one record framed by a heading
 * marker.
 */
using System;
using static IXRARIX.Core.Utility.ExceptionUtilities;
using static System.Math;

namespace IXRARIX.VAConnect.ColumnSplice
{
    public class ModelBuilder
    {
        public UpperColumnBuilder UpperColumn { get; set; }
        public LowerColumnBuilder LowerColumn { get; set; }
        public FlangePlateBuilder FlangePlate { get; set; }

        /// <summary>
        /// The default section sizes are literals, while the plate stresses are read from
        /// ColumnSplicePreferences when this constructor runs.
        /// </summary>
        public ModelBuilder()
        {
            UpperColumn = new UpperColumnBuilder
            {
                Depth = 12.5,
                TDimension = 9.68,
                FlangeThickness = 0.81,
                FlangeWidth = 12.1,
                WebThickness = 0.515,
                Fy = 50,
                Fu = 65
            };

            LowerColumn = new LowerColumnBuilder
            {
                Depth = 13.1,
                TDimension = 9.7,
                FlangeThickness = 1.11,
                FlangeWidth = 12.3,
                WebThickness = 0.71,
                Fy = 50,
                Fu = 65
            };

            // The object initializer runs after FlangePlateBuilder's own constructor, so Name
            // keeps that constructor's value, and the BoltGroupBuilder set there is replaced by
            // this one. These bolt values make the plate height 12.5.
            FlangePlate = new FlangePlateBuilder
            {
                LengthX = 8.0,
                Thickness = 0.375,
                Fy = ColumnSplicePreferences.FlangePlateFy.DoubleValue,
                Fu = ColumnSplicePreferences.FlangePlateFu.DoubleValue,
                BoltGroup = new BoltGroupBuilder
                {
                    NRows = 2,
                    RowSpacing = 3,
                    InnerRowOffset = 1.75,
                    OuterRowEdgeDistance = 1.5,
                    UpperGauge = 5.5,
                    LowerGauge = 5.5,
                    Typical = new BoltBuilder()
                }
            };
        }

        /// <summary>
        /// The columns go through their builder constructors, while the plate uses ToBuilder on the
        /// immutable plate.
        /// </summary>
        public ModelBuilder(Model m)
        {
            UpperColumn = new UpperColumnBuilder(m.UpperColumn);
            LowerColumn = new LowerColumnBuilder(m.LowerColumn);
            FlangePlate = m.FlangePlate.ToBuilder();
        }

        public Model ToImmutable()
        {
            return new Model
            (
                upperColumn: UpperColumn.ToImmutable(),
                lowerColumn: LowerColumn.ToImmutable(),
                flangePlate: FlangePlate.ToImmutable()
            );
        }

        public void UnselectAll()
        {
            BuilderUtilities.UnselectAll(UpperColumn, LowerColumn, FlangePlate);
        }

        #region Binary
        public void Write(System.IO.BinaryWriter stream)
        {
            stream.Write(20220720); // Heading

            // The three builders are written in upper, lower, plate order, and Read must take them
            // back in that same order.
            IXRARIX.Core.Interfaces.ReadFile.WriteNull(UpperColumn, stream);
            IXRARIX.Core.Interfaces.ReadFile.WriteNull(LowerColumn, stream);
            IXRARIX.Core.Interfaces.ReadFile.WriteNull(FlangePlate, stream);

            stream.Write(20220720); // Heading

        }

        public void Read(System.IO.BinaryReader stream)
        {
            // The value from CheckVersion is passed to DoubleCheckVersion after the last field,
            // matching the heading that Write puts at both ends.
            var version = IXRARIX.Core.Interfaces.ReadFile.CheckVersion(stream, "ModelBuilder", 20220720);

            UpperColumn = IXRARIX.Core.Interfaces.ReadFile.ReadNull<UpperColumnBuilder>(stream);
            LowerColumn = IXRARIX.Core.Interfaces.ReadFile.ReadNull<LowerColumnBuilder>(stream);
            FlangePlate = IXRARIX.Core.Interfaces.ReadFile.ReadNull<FlangePlateBuilder>(stream);

            IXRARIX.Core.Interfaces.ReadFile.DoubleCheckVersion(stream, version);
        }
        #endregion
    }
}
