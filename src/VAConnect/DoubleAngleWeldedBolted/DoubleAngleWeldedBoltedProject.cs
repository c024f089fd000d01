/*
 * Holds a double angle welded/bolted project: its model, its load manager and the latest design
 * result. A DAWBPipeline owned by the project runs the design, and DesignDone stores the result.
 * RestartAllWork clears the result and restarts the pipeline. Binary saving brackets the base data
 * with a version marker that is checked on both sides when reading. XML import goes through
 * DoubleAngleWeldedBoltedXML.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;

namespace IXRARIX.VAConnect.DoubleAngleWeldedBolted
{
    public class DoubleAngleWeldedBoltedProject : ConnectionProject, IDoubleAngleWeldedBoltedProject, IReadOnlyConnectionProject
    {
        /// <summary>
        /// One pipeline exists per project, created with the project and given this project.
        /// </summary>
        private readonly DAWBPipeline mPipeline;
        /// <summary>
        /// This is null until a design finishes and again after DeleteAllResults. DesignSet and the
        /// limit state lists read through it.
        /// </summary>
        private DesignResult mDesign;

        /// <summary>
        /// A new project holds the preferred model; its pipeline runs the design.
        /// </summary>
        public DoubleAngleWeldedBoltedProject(Action<Change> analysisMessenger) : base(Model.Preferred(), analysisMessenger)
        {
            mPipeline = new DAWBPipeline(this);
        }

        public override void Write(BinaryWriter stream)
        {
            // The marker is written before and after the base data. Read checks the first one
            // against the expected value and the second one against the first.
            var uid = 20170602;

            stream.Write(uid);
            base.Write(stream);
            stream.Write(uid);
        }

        public override string Read(BinaryReader stream)
        {
            var uid = ReadFile.CheckVersion(stream, typeof(DoubleAngleWeldedBoltedProject).Name, 20170602);
            var xml = base.Read(stream);
            ReadFile.DoubleCheckVersion(stream, uid);
            return xml;
        }

        /// <summary>
        /// The immutable model is turned back into a builder to be written. ReadModel reverses this
        /// through ModelBuilder.Read and ToImmutable.
        /// </summary>
        protected override void WriteModel(BinaryWriter stream)
        {
            (Model as Model).ToBuilder().Write(stream);
        }

        protected override IModel ReadModel(BinaryReader stream)
        {
            var builder = new ModelBuilder();
            builder.Read(stream);
            return builder.ToImmutable();
        }

        public Model Model => mModel as Model;

        public override UILoad UILoadFactory(ConnectionLoad load, ConnectionServiceCase sc)
        {
            return new UIReaction(load, sc);
        }

        protected override XMLReader GetReader(string path)
        {
            return new DoubleAngleWeldedBoltedXML(path, mLoadManager);
        }
        
        /// <summary>
        /// Old results are cleared before the pipeline restarts, so readers see no stale design
        /// while it runs.
        /// </summary>
        public override void RestartAllWork()
        {
            DeleteAllResults();
            mPipeline.StartAtBegining();
        }

        protected override void DeleteAllResults()
        {
            mDesign = null;
        }

        public string SteelSpec => "AISC 360-22";

        public CheckSet DesignSet => mDesign?.Design;


        /// <summary>
        /// With no design yet, both lists are empty rather than null.
        /// </summary>
        public override IReadOnlyList<BaseLS> ApplicableFlatLimitStates() => DesignSet?.LimitStates.Where((BaseLS ls) => ls.Applies).ToList() ?? new List<BaseLS>();
        public override IReadOnlyList<IReadOnlyList<BaseLS>> LimitStateGroups() => DesignSet?.Groups() ?? new List<List<BaseLS>>();

        internal DesignInput DesignInput() => new DesignInput(Model, LoadManager.DesignLoads);

        internal void DesignDone(DesignResult result)
        {
            // TaskDone receives mDesign by reference along with DeleteAllResults.
            TaskDone(ref mDesign, result, DeleteAllResults);
        }

        public override IEventTaskProgress Progress => mPipeline.ProgressReporter;
    }
}
