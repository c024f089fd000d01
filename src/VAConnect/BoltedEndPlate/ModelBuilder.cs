/*
 * Holds one mutable builder for each part of a Model, so the connection can be edited and saved.
 * The default constructor builds a preferred connection from fixed section dimensions and
 * BEPPreferences values. The Model constructor converts each immutable part back to a builder, and
 * ToImmutable assembles a new Model from the builders. Column design data is taken from the
 * ColumnBuilder rather than kept separately. Write and Read store the six builders in one fixed
 * order between version stamps.
 */
using System.IO;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.VAConnect.BoltedEndPlate
{
    public class ModelBuilder
    {
        public BeamBuilder Beam { get; set; }
        public ColumnBuilder Column { get; set; }
        public EndPlateBuilder EndPlate { get; set; }
        public BoltGroupBuilder BoltGroup { get; set; }
        public WeldBuilder FlangeWeld { get; set; }
        public WeldBuilder WebWeld { get; set; }

        public ModelBuilder()
        {
            // The end plate is built first because the beam's Offset reads its thickness.
            EndPlate = new EndPlateBuilder
            {
                LengthX = 9.25,
                LengthY = 28.8,
                Thickness = BEPPreferences.EndPlateThickness.DoubleValue,
                Fy = BEPPreferences.EndPlateFy.DoubleValue,
                Fu = BEPPreferences.EndPlateFu.DoubleValue
            };

            Beam = new BeamBuilder
            {
                Depth = 20.8,
                TDimension = 18.76,
                FlangeThickness = 0.522,
                FlangeWidth = 8.25,
                WebThickness = 3 / 8.0,
                Fy = 50.0,
                Fu = 65.0,
                Offset = EndPlate.Thickness
            };

            Column = new ColumnBuilder
            {
                Depth = 14.3,
                TDimension = 11.38,
                FlangeThickness = 0.86,
                FlangeWidth = 14.6,
                WebThickness = 0.525,
                Fy = 50.0,
                Fu = 65.0
            };

            // Bolts come after the beam because pitch and centre derive from it: pitch 4 + 0.522 =
            // 4.522 and CenterY 10.4 − 0.261 = 10.139.
            BoltGroup = new BoltGroupBuilder
            {
                Typical = new BoltBuilder
                {
                    Size = BEPPreferences.BoltSize.Current,
                    BoltType = BEPPreferences.BoltType.Current,
                    ThreadCondition = BEPPreferences.ThreadType.Current
                },
                Gauge = 5.5,
                Pitch = 4 + Beam.FlangeThickness,
                CenterY = 0.5 * Beam.Depth - 0.5 * Beam.FlangeThickness
            };

            FlangeWeld = new WeldBuilder
            {
                IsFlangeWeld = true,
                IsCJP = BEPPreferences.FlangeWeldCJP.BoolValue,
                Fexx = BEPPreferences.FlangeWeldFexx.DoubleValue,
                Size = BEPPreferences.FlangeWeldSize.DoubleValue
            };

            WebWeld = new WeldBuilder
            {
                IsFlangeWeld = false,
                IsCJP = BEPPreferences.WebWeldCJP.BoolValue,
                Fexx = BEPPreferences.WebWeldFexx.DoubleValue,
                Size = BEPPreferences.WebWeldSize.DoubleValue
            };
        }

        public ModelBuilder(Model m)
        {
            Beam = m.Beam.ToBuilder();
            // The column builder carries the design data and the current extension, because Model
            // keeps them apart from the column.
            Column = new ColumnBuilder(m.Column, m.ColumnDesignData, m.EndPlateExtension);
            // EndPlate does not store a configuration, so the one derived by Model is passed in to
            // set the builder's Configuration.
            EndPlate = m.EndPlate.ToBuilder(m.EndPlateConfiguration);
            BoltGroup = m.BoltGroup.ToBuilder();
            FlangeWeld = m.FlangeWeld.ToBuilder();
            WebWeld = m.WebWeld.ToBuilder();
        }

        public Model ToImmutable()
        {
            // Column design data comes from the column builder, matching how the Model constructor
            // bundles them.
            return new Model(Beam.ToImmutable(), Column.ToImmutable(), Column.ColumnDesignData.ToImmutable(), EndPlate.ToImmutable(), BoltGroup.ToImmutable(),
                FlangeWeld.ToImmutable(), WebWeld.ToImmutable());
        }
        
        public void UnselectAll()
        {
            BuilderUtilities.UnselectAll(Beam, Column, EndPlate, BoltGroup, FlangeWeld, WebWeld);
        }

        // Serialization
        public void Write(BinaryWriter stream)
        {
            // Write and Read must list the builders in the same order; the trailing version lets
            // Read detect a misaligned stream.
            stream.Write(VERSION);
            Beam.WriteNull(stream);
            Column.WriteNull(stream);
            EndPlate.WriteNull(stream);
            BoltGroup.WriteNull(stream);
            FlangeWeld.WriteNull(stream);
            WebWeld.WriteNull(stream);
            stream.Write(VERSION);
        }

        public void Read(BinaryReader stream)
        {
            // This version is separate from each nested builder's own version; Read does not
            // branch on it, so every stream must contain all six builders.
            var zReadVersion = ReadFile.CheckVersion(stream, nameof(ModelBuilder), VERSION);
            Beam = ReadFile.ReadNull<BeamBuilder>(stream);
            Column = ReadFile.ReadNull<ColumnBuilder>(stream);
            EndPlate = ReadFile.ReadNull<EndPlateBuilder>(stream);
            BoltGroup = ReadFile.ReadNull<BoltGroupBuilder>(stream);
            FlangeWeld = ReadFile.ReadNull<WeldBuilder>(stream);
            WebWeld = ReadFile.ReadNull<WeldBuilder>(stream);
            ReadFile.DoubleCheckVersion(stream, zReadVersion);
        }
        
        // Serialization Private Information
        private const int VERSION = 20200316; //!< Version identification to ensure reading/writing are synced
    }
}
