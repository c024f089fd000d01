/*
 * Runs the strength design of a double angle welded beam-to-support connection on a background
 * thread. DAWPipeline gives DesignThread two things from the project: a way to build a
 * DesignInput, and a callback that receives the DesignResult. DesignInput freezes the model and a
 * copy of the factored loads. DesignThread.DoIt turns every load into one Check made of weld,
 * base-metal, block-shear, angle and coped-beam limit states, and wraps these checks in a CheckSet
 * with one detailing check. A DesignResult carries either that CheckSet or a pipeline error, and
 * can be re-issued with a log attached.
 */
namespace IXRARIX.VAConnect.DoubleAngleWelded
{
    using System.Linq;
    using System.Collections.Immutable;
    using System.Threading;
    using System.Threading.Tasks;

    using IXRARIX.Core.Interfaces;
    using IXRARIX.Core.Units;
    using IXRARIX.Core.Utility;
    using IXRARIX.Core.Pipeline;
    using IXRARIX.Core.Geometry;

    internal class DAWPipeline : Pipeline
    {
        private readonly DoubleAngleWeldedProject mProject;

        public DAWPipeline(DoubleAngleWeldedProject project)
        {
            mProject = project;
        }

        /// <summary>
        /// The project's DesignInput and DesignDone are passed as method groups rather than as a
        /// ready input, so Run decides when the input is built and where the result goes; the
        /// shared DesignThread singleton does the work.
        /// </summary>
        protected override Task<bool> Design(CancellationTokenSource source)
        {
            return Run(
                DesignThread.Instance,
                "Double Angle Welded Design",
                mProject.DesignInput,
                mProject.DesignDone,
                source);
        }
    }

    internal class DesignInput
    {
        private readonly Model mModel;
        private readonly System.Collections.Generic.IReadOnlyList<UltimateLoad>
            mDesignLoads;

        public Model Model
        {
            get
            {
                return mModel;
            }
        }

        public System.Collections.Generic.IReadOnlyList<UltimateLoad>
            DesignLoads
        {
            get
            {
                return mDesignLoads;
            }
        }

        public DesignInput(
            Model model,
            System.Collections.Generic.IEnumerable<UltimateLoad> loads)
        {
            // Both arguments must be non-null, and the assertions run before the loads are
            // enumerated.
            Debugging.AssertObject(model, "model sent to DesignInput");
            Debugging.AssertObject(loads, "loads sent to DesignInput");

            mModel = model;
            // ToImmutableArray copies the loads, so later edits to the project's load list cannot
            // change a design already in progress. An empty sequence gives an empty list, which
            // means no per-load checks.
            mDesignLoads = loads.
                ToImmutableArray();
        }
    }

    /// <summary>
    /// Holds exactly one outcome: either a CheckSet with the default TaskInfo, or a null Design
    /// with a TaskInfo built from the error. Readers must therefore test Design for null.
    /// </summary>
    internal class DesignResult : IPipelineResult
    {
        private readonly CheckSet mDesign;
        private readonly TaskInfo mTaskInfo;

        public DesignResult(
            PipelineError error)
        {
            Debugging.AssertObject(error, "error sent to DesignResult");

            mDesign = null;
            mTaskInfo = new TaskInfo(error);
        }

        public DesignResult(
            CheckSet design)
        {
            Debugging.AssertObject(design, "design sent to DesignResult");

            mDesign = design;
            mTaskInfo = TaskInfo.Default;
        }

        /// <summary>
        /// Used by WithLog: it keeps the same CheckSet and replaces only the task info, leaving the
        /// original result unchanged.
        /// </summary>
        private DesignResult(
            DesignResult toCopy,
            PipelineLog log)
        {
            mDesign = toCopy.Design;
            mTaskInfo = toCopy.TaskInfo.WithLog(log);
        }

        public CheckSet Design
        {
            get
            {
                return mDesign;
            }
        }

        public TaskInfo TaskInfo
        {
            get
            {
                return mTaskInfo;
            }
        }

        public IPipelineResult WithLog(PipelineLog log)
        {
            return new DesignResult(this, log);
        }
    }

    internal class DesignThread
        : ConnectionThread<DesignInput, DesignResult>
    {

        /// <summary>
        /// Lazy&lt;T&gt; with its default constructor creates the single instance on first access,
        /// even when accessed concurrently; the private constructor prevents any other instance.
        /// </summary>
        private static System.Lazy<DesignThread>
            mInstance =
                new System.Lazy<DesignThread>(() => new DesignThread());

        /// <summary>
        /// The new modifier hides the base class's Instance, so DesignThread.Instance returns this
        /// derived type.
        /// </summary>
        public static new DesignThread Instance
        {
            get
            {
                return mInstance.Value;
            }
        }

        private DesignThread()
        {
        }

        /// <summary>
        /// Called for a failed run; it wraps the error in a DesignResult that has no CheckSet.
        /// </summary>
        protected override DesignResult
            MakeFaultedTask(PipelineError error)
        {
            return new DesignResult(error);
        }

        /// <summary>
        /// Builds one detailing limit state for the whole model, then one Check per load in load
        /// order. With no loads, the CheckSet holds the detailing check and an empty array of
        /// checks.
        /// </summary>
        protected override DesignResult DoIt(
            DesignInput input,
            EventTaskProgress progress,
            CancellationToken cancel)
        {
            var model = input.Model;

            var detailingLS = new DoubleAngleWeldedDetailingLS(model);

            var checks = input.DesignLoads
                .Select(l => Check(model, l))
                .ToArray();

            return new DesignResult(
                new CheckSet(
                    detailingLS,
                    checks));
        }

        /// <summary>
        /// Builds every limit state for one factored load. Each one receives the same load
        /// combination, load set and key, so every result can be traced back to that load. Vu is
        /// the load's Fyu, and the order of construction matters wherever a later check reads
        /// Demand, Capacity, PhiTimesCapacity or Applies from an earlier one.
        /// </summary>
        public static Check Check(Model model, UltimateLoad load)
        {
            var loc = load.LoadCombination;
            var type = load.LoadSet;
            var key = load.Key;

            var Vu = load.Fyu;

            var beam = model.Beam;
            var daw = model.DoubleAngleWelded;

            // Models the beam web as a plate whose height is Depth minus Dct and Dcb. The last
            // argument is Length/2 - Dct/2 + Dcb/2. Example: Depth 18, Dct 2, Dcb 0 and Length 12
            // give a height of 16 and a last argument of 6 - 1 + 0 = 5. The plate's Fu, LengthY
            // and Thickness feed the cope shear rupture check below.
            var webPlate = new SteelPlate(
                false,
                "web",
                100,
                beam.Depth - beam.Dct - beam.Dcb,
                beam.WebThickness,
                beam.Fy,
                beam.Fu,
                50 + beam.Offset,
                (model.DoubleAngleWelded.Length / 2) - (beam.Dct / 2) +
                (beam.Dcb / 2));

            var beamWebName = "Beam Web";
            var copeName = "Coped Beam";
            var twogaBeamName = "2L @ Beam";
            var twogaSupportName = "2L @ Support";
            var supportName = "Support";

            var LLTogether = daw.LLTogether;
            // A rectangle spanning x from beam.Offset to TogetherLegLength and y from 0 to the
            // angle Length; the web block-shear check below uses it as its shear surface.
            var shearSurface = new Polygon3D(
                new IPoint3D[]
                {
                    new Point3D(beam.Offset, daw.Length),
                    new Point3D(daw.TogetherLegLength, daw.Length),
                    new Point3D(daw.TogetherLegLength, 0),
                    new Point3D(beam.Offset, 0)
                });

            // Support weld group: WeldAngleBottom selects an L-shaped weld, which takes
            // OutstandingLegLength as an extra argument; otherwise a straight line weld is used.
            // Both are held through the common base type, so the base metal checks below read the
            // same members whichever was chosen.
            EccentricFilletWeldBaseLS maker_S;
            if (daw.WeldAngleBottom)
            {
                maker_S = new EccentricFilletWeldLShapeLS(
                    twogaSupportName,
                    daw.SupportFilletWeld,
                    daw.Length,
                    daw.OutstandingLegLength,
                    Vu,
                    0,
                    daw.OutstandingLegLength,
                    type,
                    loc,
                    key);
            }
            else
            {
                maker_S = new EccentricFilletWeldLineLS(
                    twogaSupportName,
                    daw.SupportFilletWeld,
                    daw.Length,
                    Vu,
                    0,
                    daw.OutstandingLegLength,
                    type,
                    loc,
                    key);
            }

            // The support weld's capacity, unit capacity, weld count and demand are checked twice
            // against base metal: once with the angle thickness and strengths, and once with the
            // support member's own thickness and strengths.
            var support = new BaseMetalLS(
                maker_S.Capacity,
                maker_S.WeldUnitCapacity,
                maker_S.WeldCount,
                maker_S.Demand,
                twogaSupportName,
                model.DoubleAngleWelded.Thickness,
                model.DoubleAngleWelded.Fu,
                model.DoubleAngleWelded.Fy,
                2,
                type,
                loc,
                key);

            var supportBase = new BaseMetalLS(
                maker_S.Capacity,
                maker_S.WeldUnitCapacity,
                maker_S.WeldCount,
                maker_S.Demand,
                supportName,
                model.Support.Thickness,
                model.Support.Fu,
                model.Support.Fy,
                2,
                type,
                loc,
                key);

            // Beam-side C-shaped weld; its horizontal length is TogetherLegLength minus
            // beam.Offset, for example 3 - 0.5 = 2.5. Its results feed both the angle and the
            // beam-web base metal checks; the web check passes 1 where the angle check passes 2.
            var maker_B = new EccentricFilletWeldCShapeLS(
                twogaBeamName,
                daw.BeamFilletWeld,
                daw.Length,
                daw.TogetherLegLength - beam.Offset,
                Vu,
                0,
                daw.TogetherLegLength,
                true,
                type,
                loc,
                key);

            var angleBase = new BaseMetalLS(
                maker_B.Capacity,
                maker_B.WeldUnitCapacity,
                maker_B.WeldCount,
                maker_B.Demand,
                twogaBeamName,
                model.DoubleAngleWelded.Thickness,
                model.DoubleAngleWelded.Fu,
                model.DoubleAngleWelded.Fy,
                2,
                type,
                loc,
                key);

            var beamBase = new BaseMetalLS(
                maker_B.Capacity,
                maker_B.WeldUnitCapacity,
                maker_B.WeldCount,
                maker_B.Demand,
                beamWebName,
                beam.WebThickness,
                beam.Fu,
                beam.Fy,
                1,
                type,
                loc,
                key);

            // Block shear of the web plate over shearSurface, with the shear passed as -Vu. Two of
            // the flags come from whether beam.Ct and beam.Cb are zero.
            var WPBSLS = new WeldedPlateBSLS(
                webPlate,
                1,
                shearSurface,
                false,
                false,
                0,
                -Vu,
                true,
                false,
                DoubleUtility.IsZero(beam.Ct),
                DoubleUtility.IsZero(beam.Cb),
                false,
                true,
                false,
                false,

                beamWebName,
                type,
                loc,
                key);

            var pshearYieldLS = new PlateShearYieldLS(
                twogaBeamName,
                LLTogether,
                2,
                Vu,
                Cartesian.Y,
                type,
                loc,
                key);

            var pflexLS = new PlateFlexuralCapacityLS(
                twogaBeamName,
                LLTogether,
                2,
                beam.Offset,
                beam.Offset,
                model.Beam.Depth,
                Vu,
                type,
                loc,
                key);

            // Combines the angle's shear-yield and flexural results into one interaction. Vu is
            // passed as a magnitude against the shear-yield capacity, and the flexural demand
            // against the flexural capacity. The middle term is fixed at zero demand against
            // double.MaxValue capacity, and the Applies flags of the two source checks are passed
            // along.
            var IntOut_T = new PlateInteractionLS(
                    twogaBeamName,
                    System.Math.Abs(Vu),
                    0,
                    pflexLS.Demand,
                    pshearYieldLS.PhiTimesCapacity,
                    double.MaxValue,
                    pflexLS.PhiTimesCapacity,
                    pshearYieldLS.Applies,
                    false,
                    pflexLS.Applies,
                    "Yielding/Buckling",
                    type,
                    loc,
                    key);

            // Shear rupture of the two angles on a gross area of Thickness times Length, using the
            // angle Fu.
            var pshearRuptureLS = new ElementShearRuptureLS(
                twogaBeamName,
                Vu,
                daw.Fu,
                2,
                daw.Thickness * daw.Length,
                type,
                loc,
                key);

            // The modulus argument t·L²/4 is the plastic modulus of a rectangle of thickness t and
            // depth L. For example, t 0.25 and L 12 give 0.25 × 144 / 4 = 9.
            var frupLS = new FlexuralRuptureBaseLS(
                twogaBeamName,
                2,
                beam.Offset,
                Vu,
                daw.Thickness * System.Math.Pow(daw.Length, 2.0) / 4.0,
                daw.Fu,
                type,
                loc,
                key);

            var IntOut_T_Rupture = new PlateInteractionLS(
                    twogaBeamName,
                    Vu,
                    0,
                    frupLS.Demand,
                    pshearRuptureLS.PhiTimesCapacity,
                    double.MaxValue,
                    frupLS.PhiTimesCapacity,
                    pshearRuptureLS.Applies,
                    false,
                    frupLS.Applies,
                    "Rupture",
                    type,
                    loc,
                    key);

            #region Beam eccentric

            var leccTE = new CopedBeamShearYieldLS(
                beamWebName,
                beam,
                Vu,
                true,
                type,
                loc,
                key);

            // Calculate flexural capacity of the beam at the coped end
            var fflexteLRFD = CopedFlexuralCapacity.Check(
                copeName,
                beam,
                Vu,
                type,
                loc,
                key);

            var IntOutBete = new PlateInteractionLS(
                copeName,
                System.Math.Abs(Vu),
                0,
                fflexteLRFD.Demand,
                leccTE.PhiTimesCapacity,
                double.MaxValue,
                fflexteLRFD.PhiTimesCapacity,
                leccTE.Applies,
                false,
                fflexteLRFD.Applies,
                "Yielding/Buckling",
                type,
                loc,
                key);

            // An uncoped beam gets zero demand here, so this check only carries Vu when
            // beam.IsCoped is true.
            var shearRuptureLS = new ElementShearRuptureLS(
                copeName,
                beam.IsCoped ? Vu : 0,
                webPlate.Fu,
                1,
                webPlate.LengthY * webPlate.Thickness,
                type,
                loc,
                key);

            // The distance argument is beam.Offset plus the larger of Cb and Ct; for example, 0.5
            // + max(0, 4) = 4.5.
            var frup_BTENLS = CopedFlexuralRupture.Check(
                    copeName,
                    beam,
                    daw.Length,
                    beam.Offset + DoubleUtility.Max(new double[] { beam.Cb, beam.Ct }),
                    Vu,
                    type,
                    loc,
                    key);

            var IntOutBeteRup = new PlateInteractionLS(
                copeName,
                Vu,
                0,
                frup_BTENLS.Demand,
                shearRuptureLS.PhiTimesCapacity,
                double.MaxValue,
                frup_BTENLS.PhiTimesCapacity,
                shearRuptureLS.Applies,
                false,
                frup_BTENLS.Applies,
                "Rupture",
                type,
                loc,
                key);

            #endregion

            // Collects all nineteen limit states built above into one Check. A new limit state
            // must be added to this list, or it is computed but never reported.
            var allLimitStates = new Check(
                maker_S,
                support,
                supportBase,
                maker_B,
                angleBase,
                beamBase,
                WPBSLS,
                pshearYieldLS,
                pflexLS,
                IntOut_T,
                pshearRuptureLS,
                frupLS,
                IntOut_T_Rupture,
                leccTE,
                fflexteLRFD,
                IntOutBete,
                shearRuptureLS,
                frup_BTENLS,
                IntOutBeteRup);

            return allLimitStates;
        }
    }
}
