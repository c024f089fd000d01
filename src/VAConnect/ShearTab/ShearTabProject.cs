/*
 * Holds a shear tab connection project: its model, its design pipeline and its latest design
 * result. Legacy binary files are read field by field in stream order into builders, and the tab's
 * bolt layout and edge distances are derived from bolt positions once all parts are read. The
 * current format wraps the base project data between two matching version markers and stores the
 * model through ModelBuilder. RestartAllWork clears the result and restarts the pipeline, which
 * later returns a DesignResult through DesignDone. DesignSet and the limit-state lists come from
 * that result and are empty while none exists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;

namespace IXRARIX.VAConnect.ShearTab
{
    public class ShearTabProject : ConnectionProject, IShearTabProject, IReadOnlyConnectionProject
    {
        /// <summary>
        /// Created once per project and bound to it. RestartAllWork restarts it and Progress
        /// exposes its reporter.
        /// </summary>
        private readonly STPipeline mPipeline;
        /// <summary>
        /// Null until DesignDone stores a result, and cleared by DeleteAllResults. While it is
        /// null, DesignSet is null and both limit-state lists are empty.
        /// </summary>
        private DesignResult mDesign;

        /// <summary>
        /// A new project holds the preferred model; its pipeline runs the design.
        /// </summary>
        public ShearTabProject(Action<Change> analysisMessenger) : base(Model.Preferred(), analysisMessenger)
        {
            mPipeline = new STPipeline(this);
        }

        #region IO
        /// <summary>
        /// Reads follow the stream's layout. The tab's size is read before the bolts, but finishing
        /// the tab needs the bolt positions, so FinishShearTab runs only after ReadBoltGroup.
        /// </summary>
        protected override IModel ReadLegacyModel(BinaryReader stream)
        {
            ScrapeInt(stream);  // the data class id or model id
            ScrapeInt(stream);  // @tab data ID

            ReadBaseData(stream);

            var mb     = new ModelBuilder() { Beam = ReadBeam(stream) };
            var (tab, tabSize) = ReadShearTab(stream);
            mb.Support = ReadSupport(stream);
            var bolts  = ReadBoltGroup(stream);
            mb.Weld    = ReadWeld(stream);
            FinishShearTab(tab, tabSize, bolts);
            mb.Tab = tab;
            // Consumes a trailing value so the stream is positioned after the model.
            ScrapeInt(stream);
            return mb.ToImmutable();
        }

        protected override ConnectionLoad ReadLoad(BinaryReader stream)
        {
            ScrapeInt(stream);      // the data class id or model id
            // Item2 of the base data is the project set id that the load is tagged with.
            int set = ReadBaseData(stream).Item2;

            var retval = new ConnectionLoad
            {
                LoadSet = stream.ReadString(),
                Fx      = stream.ReadDouble(),
                Fy      = stream.ReadDouble()
            };
            retval.PrivateProjectSetID(set);
            // IsValid returns a message on failure and null when valid. Any message aborts the
            // read with an exception.
            var test = retval.IsValid();
            if (test != null)
                throw new IXRARIXException($"Failed to add connection load. Details: {test}");
            return retval;
        }

        /// <summary>
        /// Depth is the Y extent of the beam's bounding polygon, and the offset is its minimum X.
        /// The four doubles after the polygon must be read in this order.
        /// </summary>
        static CopedBeamBuilder ReadBeam(BinaryReader stream)
        {
            ScrapeInt(stream);
            ReadBaseData(stream);
            var box = new Polygon3D();
            box.Read(stream);

            return new CopedBeamBuilder()
            {
                Depth          = box.MaximumLengthY,
                TDimension     = stream.ReadDouble(),
                FlangeThickness= stream.ReadDouble(),
                WebThickness   = stream.ReadDouble(),
                Fy             = stream.ReadDouble(),
                Fu             = stream.ReadDouble(),
                Offset         = box.ExtremeMinimum.X
            };
        }

        /// <summary>
        /// Returns the plate size alongside the builder because edge distances can only be set
        /// after the bolts are read.
        /// </summary>
        static (ShearTabBuilder, IPoint3D) ReadShearTab(BinaryReader stream)
        {
            var r = new SteelPlate(stream);
            return (new ShearTabBuilder
            {
                Name      = r.Name,
                Thickness = r.Thickness,
                Fy        = r.Fy,
                Fu        = r.Fu
            }, r.Size);
        }

        /// <summary>
        /// The first and last bolt span the bolt line. For example, a 4.5 x 12 tab with four bolts
        /// at x = 1.5 and y = 1.5, 4.5, 7.5, 10.5 gives A = 1.5, Eh = 3.0, Ev = (12 − 9) / 2 = 1.5
        /// and spacing 3. At least two bolts are required, since bolts[1] is indexed.
        /// </summary>
        static void FinishShearTab(ShearTabBuilder stBuilder, IPoint3D stSize, IReadOnlyList<BoltBuilder> bolts)
        {
            var spacing      = new Line3D(Pt(bolts.First()), Pt(bolts.Last()));
            stBuilder.A      = spacing.StartPoint.X;
            stBuilder.Eh     = stSize.X - spacing.StartPoint.X;
            stBuilder.Ev     = (stSize.Y - spacing.Length) / 2;
            stBuilder.BoltCount = bolts.Count;
            stBuilder.BoltSpacing = Math.Abs(bolts[0].Y - bolts[1].Y);
            // The first bolt serves as the size, material and thread template for the whole group.
            stBuilder.Bolt   = bolts[0];
        }

        static SupportBuilder ReadSupport(BinaryReader stream)
        {
            var r = new SteelPlate(stream);
            return new SupportBuilder
            {
                Thickness = r.Thickness,
                Fy        = r.Fy,
                Fu        = r.Fu
            };
        }

        static List<BoltBuilder> ReadBoltGroup(BinaryReader stream)
        {
            ScrapeInt(stream);
            ReadBaseData(stream);
            var retval = new List<BoltBuilder>();
            // The stored count drives the loop; zero or a negative value yields an empty list.
            for (int ii = stream.ReadInt32(); ii > 0; --ii)
                retval.Add(ReadBolt(stream));
            return retval;
        }
        static BoltBuilder ReadBolt(BinaryReader stream)
        {
            ScrapeInt(stream);
            int version    = stream.ReadInt32();
            var (name, _)  = ReadBaseData(stream);
            // Files older than 20170613 store the diameter as a double, which is mapped to the
            // closest standard size. Newer files store the enum value.
            BoltDiameter bd = version < 20170613 ? BoltUtilities.Closest(stream.ReadDouble()) : (BoltDiameter)stream.ReadInt32();
            var center     = new Polygon3D();
            center.Read(stream);
            return new BoltBuilder
            {
                Name            = name,
                X               = center.Centroid.X,
                Y               = center.Centroid.Y,
                Size            = bd,
                BoltType        = (BoltMaterial)stream.ReadInt32(),
                ThreadCondition = (Threads)stream.ReadInt32()
            };
        }

        static WeldBuilder ReadWeld(BinaryReader stream)
        {
            ScrapeInt(stream);
            ScrapeInt(stream);
            ReadBaseData(stream);
            var size = stream.ReadDouble();
            var fexx = stream.ReadDouble();
            // The weld centerline is read only to advance the stream, and its value is not kept.
            var center = new Line3D();
            center.Read(stream);
            // A stored weld count of exactly 2 means welds on both sides; any other count gives
            // one.
            short count = stream.ReadInt16();
                return new WeldBuilder
                {
                    Size    = size,
                    Fexx    = fexx,
                    UseTwo = count == 2
                };
        }

        /// <summary>
        /// Writing the same marker before and after the base data lets Read detect a stream that is
        /// out of step.
        /// </summary>
        public override void Write(BinaryWriter stream)
        {
            stream.Write(20170602);
            base.Write(stream);
            stream.Write(20170602);
        }

        public override string Read(BinaryReader stream)
        {
            // The version returned here is checked again against the trailing marker after the
            // base data is read.
            var classVersion = ReadFile.CheckVersion(stream, nameof(ShearTabProject), 20170602);
            var mesg = base.Read(stream);
            ReadFile.DoubleCheckVersion(stream, classVersion);
            return mesg;
        }

        protected override void WriteModel(BinaryWriter stream)
        {
            Model.ToBuilder().Write(stream);
        }

        protected override IModel ReadModel(BinaryReader stream)
        {
            var mb = new ModelBuilder();
            mb.Read(stream);
            return mb.ToImmutable();
        }
        #endregion

        /// <summary>
        /// Yields null if the stored model is not a Model.
        /// </summary>
        public Model Model => mModel as Model;

        public override UILoad UILoadFactory(ConnectionLoad load, ConnectionServiceCase sc) => new UIShearTabReaction(load, sc);

        protected override XMLReader GetReader(string path) => new ShearTabXML(path, mLoadManager);

        #region Work Restart
        public override void RestartAllWork()
        {
            // Results are cleared first so no stale design is visible while the pipeline reruns.
            DeleteAllResults();
            mPipeline.StartAtBegining();
        }

        protected override void DeleteAllResults() => mDesign = null;
        #endregion

        public string SteelSpec => "AISC 360-22";
            
        // strength
        public ShearTabDesignSet DesignSet => mDesign?.Design;
        #region Data
        public override IReadOnlyList<BaseLS> ApplicableFlatLimitStates()
        {
            // Filters to checks whose Applies flag is set, and returns an empty list when no
            // design exists.
            return DesignSet?.LimitStates.Where(ls => ls.Applies).ToList() ?? new List<BaseLS>();
        }
        public override IReadOnlyList<IReadOnlyList<BaseLS>> LimitStateGroups()
        {
            return DesignSet?.Groups() ?? new List<List<BaseLS>>();
        }
        #endregion

        #region EngTask
        /// <summary>
        /// Combines the current model with the design loads. It is built on each call, so later
        /// edits appear in the next call.
        /// </summary>
        internal DesignInput DesignInput() => new DesignInput(Model, LoadManager.DesignLoads);
        /// <summary>
        /// Passes mDesign by reference, together with DeleteAllResults, to the base TaskDone.
        /// </summary>
        internal void DesignDone(DesignResult result) => TaskDone(ref mDesign, result, DeleteAllResults);
        #endregion

        public override IEventTaskProgress Progress => mPipeline.ProgressReporter;

        /// <summary>
        /// Builds a point from a bolt's X and Y for the bolt line in FinishShearTab.
        /// </summary>
        internal static Point3D Pt(BoltBuilder b) => new Point3D(b.X, b.Y);

        /// <summary>
        /// Shared reader for the tab and support plates. Size is the X and Y extent of the plate's
        /// bounding polygon.
        /// </summary>
        private class SteelPlate
        {
            public string Name { get; }
            public IPoint3D Size { get; }
            public double Thickness { get; }
            public double Fy { get; }
            public double Fu { get; }

            public SteelPlate(BinaryReader stream)
            {
                ScrapeInt(stream);
                var (name, _) = ReadBaseData(stream);
                Name          = name;
                var box       = new Polygon3D();
                box.Read(stream);
                Thickness     = stream.ReadDouble();
                Fy            = stream.ReadDouble();
                Fu            = stream.ReadDouble();
                Size          = new Point3D(box.MaximumLengthX, box.MaximumLengthY);
            }
        }
    }
}
