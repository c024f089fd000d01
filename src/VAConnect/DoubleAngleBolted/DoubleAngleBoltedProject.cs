/*
 * Runs a double-angle bolted connection project. It holds the Model, reads connection data from
 * XML through DoubleAngleBoltedXML, and runs design through a DABPipeline. The pipeline pulls
 * DesignInput from the project and returns the result to DesignDone, which stores it in mDesign;
 * RestartAllWork and DeleteAllResults clear it. Limit-state queries read the stored CheckSet and
 * return empty lists until a design exists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;

namespace IXRARIX.VAConnect.DoubleAngleBolted
{
	public class DoubleAngleBoltedProject : ConnectionProject, IDoubleAngleBoltedProject
	{
        #region Fields
        private const int DoubleAngleBoltedProjectVersion = 20170602;

        // Pipeline Objects
        private readonly DABPipeline mPipeline;
        /// <summary>
        /// Latest design result; null before the first run and after results are deleted, and the
        /// limit-state queries treat null as no results.
        /// </summary>
        private DesignResult mDesign;
        #endregion

        /// <summary>
        /// A new project holds the preferred model; its pipeline runs the design.
        /// </summary>
        public DoubleAngleBoltedProject(Action<Change> analysisMessenger) : base(Model.Preferred(), analysisMessenger)
        {
            mPipeline = new DABPipeline(this);
        }

        #region Serialization
        public override void Write(BinaryWriter stream)
        {
            stream.Write(DoubleAngleBoltedProjectVersion);
            base.Write(stream);
            // Written again after the base data so that Read can confirm the stamp through
            // DoubleCheckVersion once the base has been read.
            stream.Write(DoubleAngleBoltedProjectVersion);
        }

        public override string Read(BinaryReader stream)
        {
            var version = stream.CheckVersion(nameof(DoubleAngleBoltedProject), DoubleAngleBoltedProjectVersion);
            var message = base.Read(stream);
            stream.DoubleCheckVersion(version);

            return message;
        }
        #endregion

        protected override void WriteModel(BinaryWriter stream)
        {
            // The model is saved through its builder; ReadModel reverses this with
            // ModelBuilder.Read and ToImmutable.
            Model.ToBuilder().Write(stream);
        }

        protected override IModel ReadModel(BinaryReader stream)
        {
            var builder = new ModelBuilder();
            builder.Read(stream);
            return builder.ToImmutable();
        }

        /// <summary>
        /// The as cast yields null when the stored model is not a Model.
        /// </summary>
        public Model Model => mModel as Model;

        public override UILoad UILoadFactory(ConnectionLoad load, ConnectionServiceCase sc)
        {
	        return new UIReaction(load, sc);
        }

        protected override XMLReader GetReader(string path)
        {
            return new DoubleAngleBoltedXML(path, mLoadManager);
        }

        public override void RestartAllWork()
        {
	        // Results are cleared before the pipeline restarts, so the old design is not kept
	        // while the new run is under way.
	        DeleteAllResults();

			mPipeline.StartAtBegining();
		}

		protected override void DeleteAllResults()
		{
			mDesign = null;
		}

		public string SteelSpec => "AISC 360-22";

        public CheckSet DesignSet => mDesign?.Design;

        public override IReadOnlyList<BaseLS> ApplicableFlatLimitStates()
        {
	        var limitStates = DesignSet?.LimitStates;
	        // Keeps only the limit states whose Applies is true.
	        return limitStates?.Where(ls => ls.Applies).ToList() ?? new List<BaseLS>();
        }
        public override IReadOnlyList<IReadOnlyList<BaseLS>> LimitStateGroups()
        {
	        return DesignSet?.Groups() ?? new List<IReadOnlyList<BaseLS>>();
        }
		
		internal DesignInput DesignInput()
		{
			return new DesignInput(Model, LoadManager.DesignLoads);
		}

		internal void DesignDone(DesignResult result)
		{
			TaskDone(ref mDesign, result, DeleteAllResults);
		}

		public override IEventTaskProgress Progress => mPipeline.ProgressReporter;
	}
	
}
