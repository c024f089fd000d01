/*
 * Holds the mutable editors for the beam, HSS, cap plate and bolt group, and turns them into an
 * immutable Model with ToImmutable. The default constructor seeds a fixed beam section with no
 * column at its end, plus a cap plate and bolts taken from the current preferences. The other
 * constructor copies the four parts out of an existing Model. Write and Read store the four parts
 * in a fixed order between two copies of a version tag, and each part is read back into the same
 * property it was written from.
 */
using System;
using System.IO;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.VAConnect.BeamOverHSS {
    public class ModelBuilder {
        /// <summary>
        /// Starts as null! and is assigned by every constructor and by Read; the same holds for the
        /// other three builder fields.
        /// </summary>
        private WShapeBuilder _wShape = null!;

        public WShapeBuilder WShape {
            get => _wShape;
            set => _wShape = value;
        }

        private HSSBuilder _Hss = null!;

        public HSSBuilder HSS {
            get => _Hss;
            set => _Hss = value;
        }

        private CapPlateBuilder _capPlate = null!;

        public CapPlateBuilder CapPlate {
            get => _capPlate;
            set => _capPlate = value;
        }

        private BoltGroupBuilder _BoltGroup = null!;

        public BoltGroupBuilder BoltGroup {
            get => _BoltGroup;
            set => _BoltGroup = value;
        }

        public ModelBuilder() {
            // DistToEndOfBeam = null makes IsColumnAtEnd false, so the default beam has no column
            // at its end.
            WShape = new WShapeBuilder() {
                Depth = 17.9,
                TDimension = 16.046,
                FlangeThickness = .525,
                FlangeWidth = 6.02,
                WebThickness = .315,
                Fy = 50,
                Fu = 65,
                DistToEndOfBeam = null,
                ColumnAtRightEnd = false,
            };
            // The cap plate dimensions are fixed, while its thickness, material strengths and weld
            // come from the preference values in force when the builder is made.
            CapPlate = new CapPlateBuilder() {
                LengthX = 14,
                LengthY = 9,
                Thickness = BOHPreferences.CapPlateThickness.DoubleValue,
                Fy = BOHPreferences.CapPlateFy.DoubleValue,
                Fu = BOHPreferences.CapPlateFu.DoubleValue,
                Fexx = BOHPreferences.Fexx.DoubleValue,
                WeldSize = BOHPreferences.WeldSize.DoubleValue,
            };
            HSS = new HSSBuilder();
            BoltGroup = new BoltGroupBuilder {
                Typical = new BoltBuilder() {
                    Size = BOHPreferences.BoltSize.Current,
                    BoltType = BOHPreferences.BoltType.Current,
                },
                Spacing = 11,
                Gauge = 3.5,
            };
        }

        public ModelBuilder(Model m) {
            WShape = m.WShape.ToBuilder();
            HSS = m.HSS.ToBuilder();
            CapPlate = m.CapPlate.ToBuilder();
            BoltGroup = new BoltGroupBuilder(m.BoltGroup);
        }

        /// <summary>
        /// The parts are passed to Model in the order beam, HSS, cap plate, bolt group, matching
        /// Model's constructor.
        /// </summary>
        public Model ToImmutable() => new(WShape.ToImmutable(), HSS.ToImmutable(), CapPlate.ToImmutable(), BoltGroup.ToImmutable());

        public void UnselectAll() => BuilderUtilities.UnselectAll(WShape, HSS, CapPlate, BoltGroup);

        #region IO
        /// <summary>
        /// Read expects this exact order and the same version tag both before and after the four
        /// parts, so any change here must be mirrored there.
        /// </summary>
        public void Write(BinaryWriter stream) {
            const int Version = 20_221_020;

            stream.Write(Version);
            ReadFile.WriteNull(WShape, stream);
            ReadFile.WriteNull(HSS, stream);
            ReadFile.WriteNull(CapPlate, stream);
            ReadFile.WriteNull(BoltGroup, stream);
            stream.Write(Version);
        }

        public void Read(BinaryReader stream) {
            // The version is checked at the start and checked again after the last part is read.
            int version = ReadFile.CheckVersion(stream, "ModelBuilder", 20_221_020);

            WShape = ReadFile.ReadNull<WShapeBuilder>(stream);
            HSS = ReadFile.ReadNull<HSSBuilder>(stream);
            CapPlate = ReadFile.ReadNull<CapPlateBuilder>(stream);
            BoltGroup = ReadFile.ReadNull<BoltGroupBuilder>(stream);
            ReadFile.DoubleCheckVersion(stream, version);
        }
        #endregion
    }
}
