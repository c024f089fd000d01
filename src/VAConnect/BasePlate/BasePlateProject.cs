/*
 * Holds a base plate connection project, with its model, settings, loads and latest analysis and
 * design results, and drives it through a two-stage pipeline. The pipeline pulls AnalysisInput and
 * DesignInput from the project and reports back through AnalysisDone and DesignDone. Design input
 * is built from the stored analysis results. AnalysisDone hands TaskDone a clearing action that
 * also drops design, while DesignDone hands it one that drops only design. Results are exposed as
 * flat or grouped limit-state lists. The class also saves and loads its binary format and reads an
 * older layout field by field.
 */
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Immutable;

namespace IXRARIX.VAConnect.BasePlate
{
    public class BasePlateProject : ConnectionProject, IBasePlateProject
    {
        /// <summary>
        /// A new project holds the preferred model and starts with the base plate settings.
        /// </summary>
        public BasePlateProject(Action<Change> analysisMessenger) : base(Model.Preferred(), analysisMessenger)
        {
            // Settings are assigned before the pipeline is created; the pipeline keeps this
            // project and later pulls its inputs through it.
            mSettings = BasePlateSettings.Default;
            mPipeline = new BPPipeline(this);
        }

        private readonly BPPipeline mPipeline;
        private AnalysisResult mAnalysis = null;
        private DesignResult mDesign = null;

        #region Writing Read

        /// <summary>
        /// The version number is written both before and after the base data so Read can check both
        /// ends; a layout change needs both marks and the number Read checks updated together.
        /// </summary>
        public override void Write(System.IO.BinaryWriter stream)
        {
            stream.Write(20200220);
            base.Write(stream);
            stream.Write(20200220);
        }

        public override string Read(System.IO.BinaryReader stream)
        {
            // CheckVersion yields the version found in the stream. Files older than 20200220 carry
            // an extra boolean after the base data, which is read and dropped so the trailing mark
            // lines up. For example, a file at 20191101 consumes one bool here, while a current
            // file consumes none.
            int v = ReadFile.CheckVersion(stream, "BasePlateProject", 20200220);
            string message = base.Read(stream);
            if (v < 20200220) { stream.ReadBoolean(); }
            ReadFile.DoubleCheckVersion(stream, v);
            return message;
        }

        /// <summary>
        /// Serialization is done by ModelBuilder, so the immutable model is turned into a builder
        /// to write it, and ReadModel reverses this through ToImmutable.
        /// </summary>
        protected override void WriteModel(System.IO.BinaryWriter stream) => this.Model.ToBuilder().Write(stream);

        protected override IModel ReadModel(System.IO.BinaryReader stream)
        {
            ModelBuilder b = new ModelBuilder();
            b.Read(stream);
            return b.ToImmutable();
        }


        #endregion


        /// <summary>
        /// Both views use 'as', so they yield null instead of throwing when the base-class fields
        /// hold some other type.
        /// </summary>
        public BasePlateSettings BPSettings => mSettings as BasePlateSettings;

        public Model Model => mModel as Model;

        public override UILoad UILoadFactory(ConnectionLoad load, ConnectionServiceCase sc) => new UIColumnReaction(load, sc);

        protected override XMLReader GetReader(string path) => new BasePlateXML(path, mLoadManager);

        /// <summary>
        /// Results are dropped before restarting so no stale analysis or design is read while the
        /// pipeline reruns from its first stage.
        /// </summary>
        public override void RestartAllWork()
        {
            DeleteAllResults();
            mPipeline.StartAtBegining();
        }

        /// <summary>
        /// Design is built from analysis results, so clearing analysis also clears design;
        /// DeleteDesign on its own leaves analysis in place.
        /// </summary>
        protected override void DeleteAllResults()
        {
            mAnalysis = null;
            DeleteDesign();
        }

        #region Analysis

        /// <summary>
        /// Bundles the settings, model and current design loads; BPPipeline passes this method to
        /// Run as the analysis input source.
        /// </summary>
        public AnalysisInput AnalysisInput() => new AnalysisInput((BasePlateSettings)Settings, Model, mLoadManager.DesignLoads);

        /// <summary>
        /// The result is stored through a reference to mAnalysis, with DeleteAllResults as the
        /// clearing action, which also removes any design.
        /// </summary>
        internal void AnalysisDone(AnalysisResult result) => TaskDone(ref mAnalysis, result, DeleteAllResults);

        /// <summary>
        /// Until an analysis result exists, both result lists are empty rather than null.
        /// </summary>
        public IReadOnlyList<IBPAnalysisResult> PlateResults => mAnalysis?.PlateResults ?? ImmutableList<IBPAnalysisResult>.Empty;

        public IReadOnlyList<IAnchorBoltAnalysisResult> AnchorageResults => mAnalysis?.AnchorageResults ?? ImmutableList<IAnchorBoltAnalysisResult>.Empty;

        #endregion

        public override IEventTaskProgress Progress => mPipeline.ProgressReporter;

        public string ConcreteSpec => "ACI 318-19";

        public string SteelSpec => "AISC 360-22";


        #region Design

        /// <summary>
        /// Both design views are null until a design result exists, and the limit-state methods
        /// below check for that.
        /// </summary>
        public IBasePlateDesignSet BasePlateDesign => mDesign?.PlateDesign;

        public IAnchorageDesignSet AnchorageDesign => mDesign?.AnchorageDesign;

        #endregion

        #region LimitStates


        /// <summary>
        /// Collects only the limit states that apply, plate ones first and then anchorage ones.
        /// With no design result the list is empty.
        /// </summary>
        public override IReadOnlyList<BaseLS> ApplicableFlatLimitStates()
        {
            var list = new List<BaseLS>();
            var plateDesign = BasePlateDesign?.LimitStates;
            if (plateDesign != null && plateDesign.Any()) { list.AddRange(plateDesign.Where(l => l.Applies)); }
            var anchorDesign = AnchorageDesign?.LimitStates;
            if (anchorDesign != null && anchorDesign.Any()) { list.AddRange(anchorDesign.Where(l => l.Applies)); }
            return list;
        }

        /// <summary>
        /// Builds one group per limit-state kind, in a fixed order: concrete bearing, plate
        /// bending, plate detailing, the tension checks, the shear checks, then interaction. Single
        /// states become one-item groups through SequenceOne. Unlike the flat list, these groups
        /// keep states that do not apply.
        /// </summary>
        public override IReadOnlyList<IReadOnlyList<BaseLS>> LimitStateGroups()
        {
            var groups = new List<List<BaseLS>>();
            void ListItUp(IEnumerable<BaseLS> states) { groups.Add(states.ToList()); }
            void ListUpState(BaseLS state) { ListItUp(state.SequenceOne()); }
            if (BasePlateDesign != null)
            {
                ListItUp(BasePlateDesign.Select(d => d.ConcreteBearing));
                ListItUp(BasePlateDesign.Select(d => d.PlateBending));
                ListUpState(BasePlateDesign.BasePlateDetailing);
            }
            if (AnchorageDesign != null)
            {
                var tensionDesigns = AnchorageDesign.TensionDesigns;
                ListItUp(tensionDesigns.Select(t => t.BoltTension));
                ListItUp(tensionDesigns.Select(t => t.SingleTensionBreakout));
                ListItUp(tensionDesigns.Select(t => t.GroupTensionBreakout));
                ListItUp(tensionDesigns.Select(t => t.PullOut));
                ListItUp(tensionDesigns.Select(t => t.SingleBlowout));
                ListItUp(tensionDesigns.Select(t => t.GroupBlowout));
                var shearDesigns = AnchorageDesign.ShearDesigns;
                ListItUp(shearDesigns.Select(s => s.BoltShear));
                ListItUp(shearDesigns.Select(s => s.GroupShearBreakout));
                ListItUp(shearDesigns.Select(s => s.SinglePryout));
                ListItUp(shearDesigns.Select(s => s.GroupPryout));
                ListItUp(AnchorageDesign.Select(d => d.Interaction));
                // Anchorage detailing and the FEA message are grouped only when present, while
                // plate detailing above is added without that check.
                if (AnchorageDesign.AnchorageDetailing != null) { ListUpState(AnchorageDesign.AnchorageDetailing); }
                if (AnchorageDesign.FEAAnchorageDesignMessage != null) { ListUpState(AnchorageDesign.FEAAnchorageDesignMessage); }
            }
            return groups;
        }

        #endregion

        /// <summary>
        /// Design takes the stored analysis results; if no analysis has finished, both are passed
        /// as null.
        /// </summary>
        internal DesignInput DesignInput() => new DesignInput(Model, LoadManager.Criteria.SeismicDesignCategory, mAnalysis?.PlateResults, mAnalysis?.AnchorageResults, BPSettings.FEA);

        /// <summary>
        /// Only design is cleared through this action, so analysis results survive a design rerun.
        /// </summary>
        internal void DesignDone(DesignResult result) => TaskDone(ref mDesign, result, DeleteDesign);

        private void DeleteDesign() { mDesign = null; }

        #region Legacy Read

        /// <summary>
        /// The legacy layout must be read strictly in order: a leading int and base data, then
        /// plate, column, pedestal and anchorage, then a trailing bool. Reading out of order would
        /// misalign every value after it.
        /// </summary>
        protected override IModel ReadLegacyModel(System.IO.BinaryReader stream)
        {
            ScrapeInt(stream);
            ReadBaseData(stream);
            var b = new ModelBuilder();
            b.Plate = ReadBasePlate(stream);
            b.Column = ReadColumn(stream);
            b.Pedestal = ReadPedestal(stream);
            b.Anchorage = ReadAnchorage(stream);
            ScrapeBool(stream);
            return b.ToImmutable();
        }

        protected override ConnectionLoad ReadLoad(System.IO.BinaryReader stream)
        {
            ScrapeInt(stream);
            // Of the base data, only the second item, the project set id, is kept and attached to
            // the load.
            int projSetID = ReadBaseData(stream).Item2;
            var load = new ConnectionLoad() { LoadSet = stream.ReadString(), Fx = stream.ReadDouble(), Fy = stream.ReadDouble(), Fz = stream.ReadDouble(), Mx = stream.ReadDouble(), My = stream.ReadDouble() };
            load.PrivateProjectSetID(projSetID);
            // IsValid yields null for an acceptable load; any other value is the reason, and the
            // read fails with it.
            var nck = load.IsValid();
            if (nck != null) { throw new IXRARIXException("Failed to add connection load. Details: " + nck); }
            return load;
        }

        private static BasePlateBuilder ReadBasePlate(System.IO.BinaryReader stream)
        {
            ScrapeInt(stream);
            // The legacy plate is a polygon, and only its MaximumLengthX, MaximumLengthY and
            // centroid are carried into the builder.
            var (name, squash) = ReadBaseData(stream);
            Polygon3D shape = new Polygon3D();
            shape.Read(stream);
            double t = stream.ReadDouble();
            double fy = stream.ReadDouble();
            double fu = stream.ReadDouble();
            return new BasePlateBuilder() { Name = name, LengthX = shape.MaximumLengthX, LengthY = shape.MaximumLengthY, T = t, Fy = fy, Fu = fu, CenterX = shape.Centroid.X, CenterY = shape.Centroid.Y };
        }

        private static ColumnBuilder ReadColumn(System.IO.BinaryReader stream)
        {
            ScrapeInt(stream);
            ReadBaseData(stream);
            // The column type decides how many doubles follow: four for an I-beam, two for a
            // rectangle and one for a round column.
            ColumnType type = (ColumnType)stream.ReadInt32();
            ScrapeInt(stream);
            ScrapeInt(stream);
            ReadBaseData(stream);
            ScrapeInt(stream);
            // This point is read only to advance the stream past it; its value is not passed on.
            Point3D dummy = new Point3D();
            dummy.Read(stream);
            switch (type)
            {
                case ColumnType.IBEAM:
                return new ColumnBuilder() { Type = type, FlangeThickness = stream.ReadDouble(), WebThickness = stream.ReadDouble(), Depth = stream.ReadDouble(), Width = stream.ReadDouble() };
                case ColumnType.RECTANGLE:
                return new ColumnBuilder() { Type = type, Depth = stream.ReadDouble(), Width = stream.ReadDouble() };
                case ColumnType.ROUND:
                return new ColumnBuilder() { Type = type, Depth = stream.ReadDouble() };
                default:
                // Any other type stops the legacy read, because the number of values that follow
                // cannot be known.
                throw new IXRARIXException($"Bad ColumnType in Base Plate LegacyRead");
            }
        }

        private static PedestalBuilder ReadPedestal(System.IO.BinaryReader stream)
        {
            ScrapeInt(stream);
            ReadBaseData(stream);
            Polygon3D shape = new Polygon3D();
            shape.Read(stream);
            double t = stream.ReadDouble();
            double conc = stream.ReadDouble();
            bool hasGrout = stream.ReadBoolean();
            double grout = stream.ReadDouble();
            bool cracked = stream.ReadBoolean();
            // As with the plate, only the polygon's X and Y lengths are kept. The booleans and the
            // grout value are read in their stored order: grout flag, grout value, then cracked.
            return new PedestalBuilder() { X = shape.MaximumLengthX, Y = shape.MaximumLengthY, T = t, Concrete = conc, IsCracked = cracked, HasGrout = hasGrout, Grout = grout };
        }
        private static AnchorageBuilder ReadAnchorage(System.IO.BinaryReader stream)
        {
            ScrapeInt(stream);
            ReadBaseData(stream);
            bool welded = stream.ReadBoolean();
            double x = stream.ReadDouble();
            double y = stream.ReadDouble();
            // X Group
            int xCols = stream.ReadInt32();
            // One builder is reused for every bolt, so each ReadBolt overwrites it and the last
            // bolt read supplies the properties for the whole anchorage.
            AnchorBoltBuilder buildBolt = new AnchorBoltBuilder();
            for (int i = 0; i < xCols; i++) { ReadBolt(stream, buildBolt); }
            // Y Group
            int yRows = stream.ReadInt32();
            for (int i = 0; i < yRows; i++) { ReadBolt(stream, buildBolt); }
            TensionReinforcing tR = (TensionReinforcing)stream.ReadInt32();
            ShearReinforcing sR = (ShearReinforcing)stream.ReadInt32();
            // Counts are derived from the stored group sizes using integer division. For example,
            // 4 X-group bolts and 2 Y-group bolts give XCount 4/2 = 2 and YCount 2/2 + 2 = 3.
            return new AnchorageBuilder() { XCount = xCols/2, YCount = yRows/2 + 2, EX = x, EY = y, Welded = welded, Bolt = buildBolt, TensionReinforcing = tR, ShearReinforcing = sR };
        }

        private static void ReadBolt(System.IO.BinaryReader stream, AnchorBoltBuilder ab)
        {
            ScrapeInt(stream);
            // The per-bolt version picks the size encoding. Before 20170613 a double diameter is
            // stored and mapped to the closest BoltDiameter; from then on the size is stored as an
            // enum integer.
            int v = stream.ReadInt32();
            ReadBaseData(stream);
            ab.Size = v < 20170613 ? (BoltDiameter)BoltUtilities.Closest(stream.ReadDouble()) : (BoltDiameter)stream.ReadInt32();
            new Polygon3D().Read(stream);  // Throw it out
            ab.Fu = stream.ReadDouble();
            ab.Embed = stream.ReadDouble();
            ab.Type = (AnchorType)stream.ReadInt32();
            ab.NutType = (NutType)stream.ReadInt32();
            ab.HookLength = stream.ReadDouble();
            ab.Ductile = stream.ReadBoolean();
            ab.Fy = stream.ReadDouble();
        }

        #endregion
    }
}
