/*
 * Manages a column splice project. It keeps the model through ConnectionProject, runs the design
 * through a ColSplicePipeline that is given the project itself, and holds the latest DesignResult.
 * DesignInput packs the model with the design loads, and DesignDone hands a result to TaskDone
 * along with DeleteAllResults. RestartAllWork clears the result and starts the pipeline from the
 * beginning. The limit-state queries return empty lists until a design exists. Saving wraps the
 * base data in a version stamp and stores the model through a ModelBuilder.
 */
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace IXRARIX.VAConnect.ColumnSplice
{
    public class ColumnSpliceProject : ConnectionProject, IProject
    {
        private readonly ColSplicePipeline mPipeline;
        /// <summary>
        /// Null until a result is set through TaskDone in DesignDone; DeleteAllResults sets it back
        /// to null.
        /// </summary>
        private DesignResult? mDesign;

        /// <summary>
        /// A new project holds the preferred model; its pipeline runs the design.
        /// </summary>
        public ColumnSpliceProject(System.Action<Change> analysisMessenger) : base(Model.Preferred(), analysisMessenger)
        {
            // The pipeline receives the project before this constructor has finished.
            mPipeline = new ColSplicePipeline(this);
        }

        public override void Write(BinaryWriter stream)   // To Write to a file
        {
            // The same stamp is written before and after the base data, and Read checks both.
            stream.Write(20220720);

            base.Write(stream);

            stream.Write(20220720);
        }

        public override string Read(BinaryReader stream)
        {
            int version = ReadFile.CheckVersion(stream, "ColumnSpliceProject", 20220720);

            string fileName = base.Read(stream);

            stream.DoubleCheckVersion(version);

            return fileName;
        }

        protected override void WriteModel(BinaryWriter stream)
        {
            // The model is turned into a builder so that its Write can be used; ReadModel reverses
            // this with ModelBuilder.Read and then ToImmutable.
            Model.ToBuilder().Write(stream);
        }

        protected override IModel ReadModel(BinaryReader stream)
        {
            var builder = new ModelBuilder().Tee(m => m.Read(stream));
            return builder.ToImmutable();
        }

        public override UILoad UILoadFactory(ConnectionLoad l, ConnectionServiceCase s)
            => new UIColSpliceReaction(l, s);

        /// <summary>
        /// Only limit states whose Applies is true are returned; with no design, an empty list is
        /// returned.
        /// </summary>
        public override IReadOnlyList<BaseLS> ApplicableFlatLimitStates()
            => DesignSet?.LimitStates.Where(ls => ls.Applies).ToList() ?? new List<BaseLS>();

        public override IReadOnlyList<IReadOnlyList<BaseLS>> LimitStateGroups()
            => DesignSet?.Groups() ?? new List<List<BaseLS>>();

        protected override void DeleteAllResults()
        {
            mDesign = null;
        }

        public override void RestartAllWork()
        {
            DeleteAllResults();
            // Results are cleared first, then the pipeline starts again from its first step.
            mPipeline.StartAtBegining();
        }

        protected override XMLReader GetReader(string path) =>
            new ColumnSpliceXML(path, mLoadManager);

        internal DesignInput DesignInput()
            => new DesignInput(Model, LoadManager.DesignLoads);

        /// <summary>
        /// DeleteAllResults is passed as the callback that TaskDone receives.
        /// </summary>
        internal void DesignDone(DesignResult result)
            => TaskDone(ref mDesign, result, DeleteAllResults);

        /// <summary>
        /// Null when the stored model is not of this project's Model type.
        /// </summary>
        public Model? Model => mModel as Model;
        public ColSpliceDesignSet? DesignSet => mDesign?.Design;

        public string SteelSpec => "AISC 360-22"; 

        public override Core.Utility.IEventTaskProgress Progress => mPipeline.ProgressReporter;
    }

} // IXRARIX.VAConnect.ColumnSplice
