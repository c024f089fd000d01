/*
 * Keeps a welded flange plate connection model with its loads, writes and reads it as a binary
 * stream, and drives a pipeline that produces the design checks. Any change to the setup clears
 * the stored result. RestartAllWork then reruns the pipeline from the start, and DesignDone stores
 * the new result. Until a result arrives, the limit state queries return empty lists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Pipeline;
using IXRARIX.Core.Utility;
using IXRARIX.VAConnect.ShearTab;

namespace IXRARIX.VAConnect.WeldedFlangePlate
{
    /// <summary>The connection project.</summary>
    public class WeldedFlangePlateProject : ConnectionProject, IWeldedFlangePlateProject, IReadOnlyConnectionProject
    {
        private const int VERSION = 20190121;

        private readonly WFPPipeline mPipeline;
        /// <summary>
        /// Null until a design finishes, and set back to null on every reset.
        /// </summary>
        private DesignResult mChecks;

        /// <summary>
        /// A new project holds the preferred model; its pipeline runs the design.
        /// </summary>
        public WeldedFlangePlateProject(Action<Change> analysisMessenger) : base(Model.Preferred(), analysisMessenger)
        {
            mPipeline = new WFPPipeline(this);
        }

        #region Writing the file
        /// <summary>Override to write the extra data for this project.</summary>
        public override void Write(BinaryWriter stream)
        {
            // VERSION is written before and after the base data so that Read can check both ends.
            stream.Write(VERSION);
            base.Write(stream);
            stream.Write(VERSION);
        }

        /// <summary>Override to read the extra data for this project.</summary>
        public override string Read(BinaryReader stream)
        {
            // Read must mirror Write: the leading version is checked first, then the base data is
            // read, then the trailing version is checked against the one read.
            int version = ReadFile.CheckVersion(stream, nameof(WeldedFlangePlateProject), VERSION);
            string result = base.Read(stream);
            ReadFile.DoubleCheckVersion(stream, version);
            return result;
        }
        #endregion

        protected override void WriteModel(BinaryWriter stream)
        {
            Model.ToBuilder().Write(stream);
        }

        protected override IModel ReadModel(BinaryReader stream)
        {
            var builder = new ModelBuilder();
            builder.Read(stream);
            return builder.ToImmutable();
        }

        /// <summary>
        /// Null when the stored model is not a Model.
        /// </summary>
        public Model Model => mModel as Model;

        public override UILoad UILoadFactory(ConnectionLoad l, ConnectionServiceCase s) => new UIReaction(l, s);

        protected override XMLReader GetReader(string path) => new WeldedFlangePlateXML(path, mLoadManager);

        #region Running

        /// <summary> That means do everything the setup and then the checks.</summary>
        public override void RestartAllWork()
        {
            // Results are cleared before the restart so that no old checks remain while the
            // pipeline runs.
            DeleteAllResults();
            mPipeline.StartAtBegining();
        }

        /// <summary>Delete results whenever the setup changes.</summary>
        protected override void DeleteAllResults()
        {
            mChecks = null;
        }
        #endregion

        public string SteelSpec => "AISC 360-22";

        public CheckSet Checks => mChecks?.Checks;

        public override IReadOnlyList<BaseLS> ApplicableFlatLimitStates()
        {
            // Only limit states that apply are listed.
            return Checks?.LimitStates.Where(ls => ls.Applies).ToList() ?? new List<BaseLS>();
        }

        public override IReadOnlyList<IReadOnlyList<BaseLS>> LimitStateGroups()
        {
            return Checks?.Groups() ?? new List<List<BaseLS>>();
        }

        internal DesignInput DesignInput()
        {
            // Built fresh on each call from the current model and design loads.
            return new DesignInput(Model, mLoadManager.DesignLoads);
        }

        internal void DesignDone(DesignResult result)
        {
            // TaskDone receives the field to fill, the new result and DeleteAllResults.
            TaskDone(ref mChecks, result, DeleteAllResults);
        }

        public override IEventTaskProgress Progress => mPipeline.ProgressReporter;
    }
}
