/*
 * Runs a bolted wood shear connection project on top of ConnectionProject. It adds the Model type,
 * binary save and load, design loads and limit-state queries. A new project starts from the
 * default ModelBuilder model and BoltedShearSettings.Default, and owns a WBSPipeline built with
 * this project. The pipeline reads its work through DesignInput and reports back through
 * DesignDone. That result lands in mDesign, which DesignSet and the limit-state lists read.
 * RestartAllWork clears the result before the pipeline starts again, and Write and Read wrap the
 * base data in matching version markers.
 */
using System.IO;
using System.Collections.Generic;
using System;
using Debug = IXRARIX.Core.Utility.Debugging;
using System.Linq;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Units;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Geometry;

namespace IXRARIX.VAConnect.Wood.BoltedShear
{
    public class WBSProject : ConnectionProject, IProject, IReadOnlyConnectionProject
    {
        private readonly WBSPipeline mPipeline;
        /// <summary>
        /// Null until DesignDone stores a result, and reset to null by DeleteAllResults; every
        /// query that reads it checks for null.
        /// </summary>
        private DesignResult mDesign;

        /// <summary>
        /// A new project holds the default model and settings; its ASD design loads come from ToDesignFactory.
        /// </summary>
        public WBSProject(Action<Change> analysisMessenger) : base(new ModelBuilder().ToImmutable(), analysisMessenger, true, ToDesignFactory)
        {
            // Settings are set before the pipeline is created with this project.
            mSettings = BoltedShearSettings.Default;
            mPipeline = new WBSPipeline(this);
        }

        public override void Write(BinaryWriter stream)
        {
            stream.Write(20200220);
            base.Write(stream);
            stream.Write(20200220);
        }

        public override string Read(BinaryReader stream)
        {
            int version = ReadFile.CheckVersion(stream, "WBSProject", 20200220);
            string result = base.Read(stream);
            ReadFile.DoubleCheckVersion(stream, version);
            return result;
        }

        protected override void WriteModel(BinaryWriter stream)
        {
            Model.ToBuilder().Write(stream);
        }

        protected override IModel ReadModel(BinaryReader stream)
        {
            // Reads into a new builder, then freezes it, so a model is only made once all three
            // parts have been read.
            return FunctionalExtensions.Tee<ModelBuilder>(new ModelBuilder(), m => m.Read(stream)).ToImmutable();
        }

        public override UILoad UILoadFactory(ConnectionLoad l, ConnectionServiceCase s)
        {
            return new UIWBSReaction(l, s);
        }

        private static UltimateLoad ToDesignFactory(int key, ConnectionFactoredCombination combination, ConnectionLoad ru)
        {
            // Cases whose factor is zero are dropped; for example, factors 1.2, 1.6 and 0.0 give
            // two combination cases.
            return new DesignLoad(key, combination.EffectiveEquation, combination.ContainsSeismic, ru,
                combination.CasesAndFactors
                    .Where(c => !DoubleUtility.IsZero(c.Value))
                    .Select(p => new IXRARIX.Design.Model.CombinationCase(key, p.Key.LoadSource, p.Value)));
        }

        public override IReadOnlyList<BaseLS> ApplicableFlatLimitStates()
        {
            // Before any design result exists, this returns an empty list, and afterwards only
            // limit states whose Applies is true.
            return DesignSet?.LimitStates.Where(ls => ls.Applies).ToList() ?? new List<BaseLS>();
        }

        public override IReadOnlyList<IReadOnlyList<BaseLS>> LimitStateGroups()
        {
            return DesignSet?.Groups() ?? new List<List<BaseLS>>();
        }

        protected override void DeleteAllResults()
        {
            mDesign = null;
        }

        public override void RestartAllWork()
        {
            DeleteAllResults();
            mPipeline.StartAtBegining();
        }

        protected override XMLReader GetReader(string path)
        {
            return new WBSXML(path, mLoadManager);
        }

        internal DesignInput DesignInput()
        {
            // The casts assume these settings are BoltedShearSettings and every design load is a
            // DesignLoad, as ToDesignFactory creates.
            return new DesignInput(((BoltedShearSettings)Settings).Parameters, Model, LoadManager.DesignLoads.Cast<DesignLoad>());
        }

        internal void DesignDone(DesignResult result)
        {
            // DeleteAllResults is passed as the callback, next to the field it clears.
            TaskDone<DesignResult>(ref mDesign, result, DeleteAllResults);
        }

        public Model Model
        {
            // Gives null when the stored model is another IModel type.
            get { return mModel as Model; }
        }

        public WBSDesignSet DesignSet
        {
            get { return mDesign?.Design; }
        }

        public string WoodSpec
        {
            get { return "NDS 2018 ASD"; }
        }

        /// <summary>
        /// Fx is laid along the side-member direction, and Fy along the same direction turned −90°
        /// about global Z, then the two are added. With the side member along +X, Fx = 3 and Fy = 4
        /// give (3, 0, 0) + (0, −4, 0) = (3, −4, 0).
        /// </summary>
        public static IVector3D GetResultantLoad(IVector3D sideMember, double Fx, double Fy)
        {
            Line3D fx = new Line3D(sideMember, Point3D.Origin, Fx);
            Line3D fy = new Line3D(sideMember, Point3D.Origin, Fy);
            fy.RotateAbout(Point3D.Origin, -Math.PI / 2.0, Vector3D.GlobalZ);
            return IVector3DExtensions.WithAdd(fy, fx);
        }

        public override IEventTaskProgress Progress
        {
            get { return mPipeline.ProgressReporter; }
        }
    }
}
