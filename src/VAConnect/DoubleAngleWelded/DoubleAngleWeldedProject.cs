/*
 * Holds the model and loads of a double angle welded connection project and connects them to the
 * design pipeline. DAWPipeline asks it for a DesignInput snapshot and hands back a DesignResult
 * through DesignDone; that result is held in mDesign until results are deleted. The limit-state
 * views all read that result and fall back to empty lists before a design exists. The project also
 * serializes itself between matching version markers and rebuilds its model through ModelBuilder.
 */
namespace IXRARIX.VAConnect.DoubleAngleWelded
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Collections.Generic;

    using IXRARIX.Core.Utility;
    using IXRARIX.Core.Interfaces;

    public class DoubleAngleWeldedProject
        : ConnectionProject, IDoubleAngleWeldedProject
    {

        private readonly DAWPipeline mPipeline;

        private DesignResult mDesign = null;

        /// <summary>
        /// A new project holds the preferred model; its pipeline runs the design.
        /// </summary>
        public DoubleAngleWeldedProject(Action<Change> analysisMessenger) : base(Model.Preferred(), analysisMessenger)
        {
            mPipeline = new DAWPipeline(this);
        }

        #region Project Files

        /// <summary>
        /// The version number is written both before and after the base data. Read checks the first
        /// copy, reads the base data, then verifies the second copy in that same order, so a
        /// shifted or truncated stream is caught.
        /// </summary>
        public override void Write(BinaryWriter stream)
        {
            stream.Write(20170602); // Double Angle Welded version control
            base.Write(stream);
            stream.Write(20170602); // Double Angle Welded version control
        }

        public override string Read(BinaryReader stream)
        {
            var daw_version = ReadFile.CheckVersion(
                stream,
                "DoubleAngleWeldedProject",
                20170602);

            var result = base.Read(stream);

            ReadFile.DoubleCheckVersion(stream, daw_version);

            return result;
        }

        protected override void WriteModel(BinaryWriter stream)
        {
            Model.
                ToBuilder().
                Write(stream);
        }

        /// <summary>
        /// Mirrors WriteModel: the model was written through its builder, so it is read back into a
        /// new builder and then frozen with ToImmutable.
        /// </summary>
        protected override IModel ReadModel(BinaryReader stream)
        {
            var builder = new ModelBuilder();
            builder.Read(stream);
            return builder.ToImmutable();
        }

        #endregion

        public new Model Model
        {
            get
            {
                // The as cast yields null rather than throwing if the stored model is not this
                // project's Model type.
                return mModel as Model;
            }
        }

        public override UILoad UILoadFactory(
            ConnectionLoad load,
            ConnectionServiceCase sc)
        {
            return new UIReaction(load, sc);
        }

        protected override XMLReader GetReader(string path)
        {
            return new DoubleAngleWeldedXML(path, mLoadManager);
        }

        // DELETES RESULTS AND STARTS OVER AT BEGINNING
        public override void RestartAllWork()
        {
            // Results are cleared first, so DesignSet returns null until the restarted pipeline
            // delivers a new result.
            DeleteAllResults();
            mPipeline.StartAtBegining();
        }


        protected override void DeleteAllResults()
        {
            mDesign = null;
        }

        public string SteelSpec
        {
            get
            {
                return "AISC 360-22";
            }
        }

        public CheckSet DesignSet
        {
            get
            {
                return mDesign?.Design;
            }
        }

        public override IReadOnlyList<BaseLS>
            ApplicableFlatLimitStates()
        {
            // If there is no design yet, the null-conditional chain gives an empty list; otherwise
            // it returns only the limit states whose Applies is true.
            return
                DesignSet?
                    .LimitStates
                    .Where(ls => ls.Applies)
                    .ToList()
                ?? new List<BaseLS>();
        }

        public override IReadOnlyList<IReadOnlyList<BaseLS>>
            LimitStateGroups()
        {
            return
                DesignSet?.
                    Groups()
                ?? new List<List<BaseLS>>();
        }

        /// <summary>
        /// Called through the pipeline; it reads the current Model and LoadManager.DesignLoads at
        /// call time, and the DesignInput constructor then copies the loads.
        /// </summary>
        internal DesignInput DesignInput()
        {
            return
                new DesignInput(
                    Model,
                    LoadManager.DesignLoads);
        }

        internal void DesignDone(DesignResult result)
        {
            TaskDone(
                ref mDesign,
                result,
                DeleteAllResults);
        }

        public override IEventTaskProgress Progress
        {
            get
            {
                return mPipeline.ProgressReporter;
            }
        }
    }
}
