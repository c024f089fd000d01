/*
 * Holds one bolted end plate connection model and its latest design result, and connects them to a
 * BEPPipeline that computes results. The pipeline pulls its input through DesignInput() and
 * returns its result through DesignDone(). RestartAllWork() clears the stored result before
 * starting over, so DesignSet is null until a new result arrives. Saving wraps the base project
 * data in version stamps, and the model itself is saved through its builder.
 */
namespace IXRARIX.VAConnect.BoltedEndPlate
{
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using IXRARIX.Core.Engineering;
    using IXRARIX.Core.Geometry;
    using IXRARIX.Core.Utility;
    public class BEPProject : ConnectionProject, IProject, IReadOnlyConnectionProject
    {
        #region MEMBERS
        private readonly BEPPipeline mPipeline;
        private DesignResult mDesign;
        #endregion

        /// <summary>
        /// A new project holds the preferred model; its pipeline runs the design.
        /// </summary>
        public BEPProject(System.Action<Change> analysisMessenger) : base(Model.Preferred(), analysisMessenger)
        {
            mPipeline = new BEPPipeline(this);
        }

        #region FILE IO

        /// <summary>
        /// The same stamp goes before and after the base data. Read checks the first stamp and then
        /// confirms the second, so the two methods must stay in step.
        /// </summary>
        public override void Write(BinaryWriter stream)
        {
            stream.Write(20200316);
            base.Write(stream);
            stream.Write(20200316);
        }

        public override string Read(BinaryReader stream)
        {
            var v = IXRARIX.Core.Interfaces.ReadFile.CheckVersion(stream, nameof(BEPProject), 20200316);
            var r = base.Read(stream);
            IXRARIX.Core.Interfaces.ReadFile.DoubleCheckVersion(stream, v);
            return r;
        }

        protected override void WriteModel(BinaryWriter stream)
        {
            Model.ToBuilder().Write(stream);
        }

        protected override IModel ReadModel(BinaryReader stream)
        {
            // A fresh builder reads the stream and is then turned into the immutable model,
            // mirroring WriteModel.
            return new ModelBuilder().Tee(m => m.Read(stream)).ToImmutable();
        }

        #endregion

        public override UILoad UILoadFactory(ConnectionLoad l, ConnectionServiceCase s) => new UIBEPReaction(l, s);

        #region DESIGN

        /// <summary>
        /// With no design yet, DesignSet is null and an empty list is returned instead of null.
        /// Otherwise only the limit states that apply are kept.
        /// </summary>
        public override IReadOnlyList<BaseLS> ApplicableFlatLimitStates() =>
            DesignSet?.LimitStates.Where(ls => ls.Applies).ToList() ?? new List<BaseLS>();

        public override IReadOnlyList<IReadOnlyList<BaseLS>> LimitStateGroups() =>
            DesignSet?.Groups() ?? new List<List<BaseLS>>();

        protected override void DeleteAllResults() => mDesign = null;

        #endregion

        #region PIPELINE

        public override void RestartAllWork()
        {
            DeleteAllResults();
            mPipeline.StartAtBegining();
        }

        #endregion

        protected override XMLReader GetReader(string path) => new BEPXML(path, mLoadManager);

        internal DesignInput DesignInput() => new DesignInput(Model, LoadManager.DesignLoads);

        internal void DesignDone(DesignResult result) => TaskDone(ref mDesign, result, DeleteAllResults);

        #region PROPERTIES

        /// <summary>
        /// The 'as' cast yields null if the stored model is some other IModel type.
        /// </summary>
        public Model Model => mModel as Model;

        public BEPDesignSet DesignSet => mDesign?.Design;

        public string SteelSpec => "AISC Design Guide 4";

        public override IXRARIX.Core.Utility.IEventTaskProgress Progress => mPipeline.ProgressReporter;

        #endregion
    }
}
