/*
 * Runs a wood fastener withdrawal connection project that holds the model and settings, turns
 * factored load combinations into design loads, and hands design work to an FWPipeline built
 * around the project itself. DesignInput gathers the design data, and the background result comes
 * back through DesignDone into mDesign, which the limit state queries read through DesignSet.
 * Saving and loading wrap the base project's data and the model in matching version markers, so
 * each Write must stay in step with its Read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Design.Model;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.VAConnect.Design.Wood;

namespace IXRARIX.VAConnect.Wood.FastenerWithdrawal
{
    public class FWProject : ConnectionProject, IProject
    {
        /// <summary>
        /// Created in the constructor after the settings are assigned; RestartAllWork and Progress
        /// both go through it.
        /// </summary>
        private readonly FWPipeline mPipeline;
        /// <summary>
        /// Null until a design result arrives and again after DeleteAllResults; DesignSet reads it.
        /// </summary>
        private DesignResult mDesign;

        /// <summary>
        /// A new project holds the default model and settings; its ASD design loads come from ToDesignFactory.
        /// </summary>
        public FWProject(Action<Change> analysisMessenger) : base(new ModelBuilder().ToImmutable(), analysisMessenger, true, ToDesignFactory)
        {
            mSettings = FastenerWithdrawalSettings.Default;
            mPipeline = new FWPipeline(this);
        }

        #region Serializable
        public override void Write(System.IO.BinaryWriter stream)
        {
            // The same marker is written before and after the base data, and Read checks the first
            // and then confirms the second, so a change here must be mirrored there.
            stream.Write(20200630);
            base.Write(stream);
            stream.Write(20200630);
        }

        public override string Read(System.IO.BinaryReader stream)
        {
            var checkPoint = ReadFile.CheckVersion(stream, nameof(FWProject), 20200630);
            var id = base.Read(stream);
            ReadFile.DoubleCheckVersion(stream, checkPoint);
            return id;
        }
        #endregion

        #region Model
        protected override void WriteModel(System.IO.BinaryWriter stream)
        {
            // The model is turned back into a builder because the builder does the serializing;
            // ReadModel reverses this.
            Model.ToBuilder().Write(stream);
        }

        protected override IModel ReadModel(System.IO.BinaryReader stream)
        {
            return new ModelBuilder().Tee(m => m.Read(stream)).ToImmutable();
        }
        #endregion

        #region Load
        public override UILoad UILoadFactory(ConnectionLoad l, ConnectionServiceCase s) { return new UIFWReaction(l, s); }
        #endregion

        #region Design Loads

        private static UltimateLoad ToDesignFactory(int key, ConnectionFactoredCombination combination, ConnectionLoad ru)
        {
            // Cases whose factor is zero are dropped, so a combination with 1.2 on one load source
            // and 0 on another yields a design load carrying only the first case.
            return new DesignLoad(key, combination.EffectiveEquation, combination.ContainsSeismic, ru,
                combination.CasesAndFactors.Where(c => !c.Value.IsZero()).Select(p => new CombinationCase(key, p.Key.LoadSource, p.Value)));
        }
        #endregion

        #region Getting Limit States
        /// <summary>
        /// Both queries fall back to an empty list while no design is stored, so callers never
        /// receive null.
        /// </summary>
        public override IReadOnlyList<BaseLS> ApplicableFlatLimitStates() => DesignSet?.LimitStates?.Where(ls => ls.Applies)?.ToList() ?? new List<BaseLS>();
        public override IReadOnlyList<IReadOnlyList<BaseLS>> LimitStateGroups() => DesignSet?.Groups() ?? new List<List<BaseLS>>();
        #endregion

        #region Deleting Data
        
        protected override void DeleteAllResults() 
        {
            mDesign = null;
        }

        /// <summary>
        /// Deletes all design results, and also tells the program to begin every analysis type anew,
        /// as we no longer know how to get to where we started before the results were deleted.
        /// </summary>
        public override void RestartAllWork()
		{
            DeleteAllResults();
            mPipeline.StartAtBegining();
        }

        
        #endregion

        #region Import XML
        
        protected override XMLReader GetReader(string path) => new FWXML(path, mLoadManager);
        
        #endregion

        #region Design
        /// <summary>
        /// attempts to gather all information for design
        /// </summary>
        /// <returns>a package of information to send to the background</returns>
        internal DesignInput DesignInput() => new DesignInput(((FastenerWithdrawalSettings)Settings).Parameters, Model, LoadManager.DesignLoads.Cast<DesignLoad>());

        /// <summary>
        /// mDesign is passed by reference so the base TaskDone can write the field itself, with
        /// DeleteAllResults supplied as the clearing action.
        /// </summary>
        internal void DesignDone(DesignResult result) => TaskDone(ref mDesign, result, DeleteAllResults);
        #endregion

        public Model Model => mModel as Model;

        public FWDesignSet DesignSet => mDesign?.Design;

        public string WoodSpec => "NDS 2018 ASD";
        public override IEventTaskProgress Progress => mPipeline.ProgressReporter;
    }
}
