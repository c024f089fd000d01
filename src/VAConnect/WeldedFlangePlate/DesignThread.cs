/*
 * Runs the welded flange plate design on the pipeline. A DesignInput snapshots the model and its
 * ultimate loads. For each load, DoIt splits the axial force and moment into top and bottom plate
 * forces, checks each plate, and runs the shear tab design on the vertical shear, producing one
 * Check. The Checks are bundled with the detailing checks into a CheckSet and wrapped in a
 * DesignResult, which instead carries a PipelineError when the task faults. PlateCheck carries the
 * nine results for one flange plate into the Check constructor.
 */
using IXRARIX.Core.Pipeline;
using IXRARIX.Core.Utility;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Threading;

namespace IXRARIX.VAConnect.WeldedFlangePlate
{
    /// <summary>
    /// Read-only input for one design run.
    /// </summary>
    internal class DesignInput
    {
        public Model Model => mModel;
        public IReadOnlyList<UltimateLoad> DesignLoads => mDesignLoads;
        // ------------------------------------------------------------------------------------------------------------
        public DesignInput(Model model, IEnumerable<UltimateLoad> loads)
        {
            Debugging.AssertObject(model, "model sent to DesignInput");
            Debugging.AssertObject(loads, "loads sent to DesignInput");

            mModel = model;
            // ToImmutableArray copies the loads, so later changes to the caller's collection do
            // not reach a running design.
            mDesignLoads = loads.ToImmutableArray();
        }

        private readonly Model mModel;
        private readonly IReadOnlyList<UltimateLoad> mDesignLoads;
    }

    /// <summary>
    /// Carries either a set of checks or an error. The error constructor leaves Checks null, and
    /// the checks constructor uses the default TaskInfo.
    /// </summary>
    internal class DesignResult : IPipelineResult
    {
        private readonly CheckSet mResult;
        private readonly TaskInfo mTaskInfo;

        // ------------------------------------------------------------------------------------------------------------
        public DesignResult(PipelineError error)
        {
            Debugging.AssertObject(error, "error sent to DesignResult");

            mResult = null;
            mTaskInfo = new TaskInfo(error);
        }
        // ------------------------------------------------------------------------------------------------------------
        public DesignResult(CheckSet checks)
        {
            Debugging.AssertObject(checks, "design sent to DesignResult");

            mResult = checks;
            mTaskInfo = TaskInfo.Default;
        }
        // ------------------------------------------------------------------------------------------------------------
        private DesignResult(DesignResult toCopy, PipelineLog log)
        {
            // Used only by WithLog. It keeps the same CheckSet and replaces just the log in
            // TaskInfo.
            mResult = toCopy.Checks;
            mTaskInfo = toCopy.TaskInfo.WithLog(log);
        }

        public CheckSet Checks => mResult;
        public TaskInfo TaskInfo => mTaskInfo;
        // ------------------------------------------------------------------------------------------------------------
        public IPipelineResult WithLog(PipelineLog log)
        {
            // Returns a new result instead of changing this one, so every DesignResult stays
            // read-only.
            return new DesignResult(this, log);
        }
    }

    internal class DesignThread : ConnectionThread<DesignInput, DesignResult>
    {
        /// <summary>
        /// One shared instance, created on first access to Instance. The private constructor keeps
        /// it the only one.
        /// </summary>
        private static System.Lazy<DesignThread> mInstance = new System.Lazy<DesignThread>(() => new DesignThread());
        // ------------------------------------------------------------------------------------------------------------
        public static DesignThread Instance => mInstance.Value;

        private DesignThread()
        {
            // nop
        }

        protected override DesignResult MakeFaultedTask(PipelineError error)
        {
            return new DesignResult(error);
        }
        // ------------------------------------------------------------------------------------------------------------
        protected override DesignResult DoIt(DesignInput input, EventTaskProgress progress, CancellationToken cancel)
        {
            // The shear tab model is built once and reused for every load.
            var stModel = input.Model.ToShearTab();
            var model = input.Model;
            var d = model.Beam.Depth;
            var results = input.DesignLoads.Select(load =>
            {
                var set = load.LoadSet;
                var combo = load.LoadCombination;
                var key = load.Key;
                // Shear acts at the tab's A distance plus half the bolt group width, so Fyu times
                // that lever arm is added to the moment. For example, A = 3 and a width of 6 give
                // 6; with Fyu = 10 and Mzu = 100, mu is 160.
                var eccentricity = model.Tab.A + 0.5 * model.Tab.Bolts.BoltGroupWidth;
                var mu = load.Mzu + eccentricity * load.Fyu;
                // The moment becomes a force couple, mu / d, over the beam depth. Each plate also
                // takes half the axial force, with the couple subtracted at the top and added at
                // the bottom. For example, Fxu = 40, mu = 160 and d = 16 give 20 - 10 = 10 on the
                // top plate and 30 on the bottom plate.
                var top = CheckPlate(model.TopPlate, load.Fxu / 2 - mu / d, Check.TOP);
                var bottom = CheckPlate(model.BottomPlate, load.Fxu / 2 + mu / d, Check.BOTTOM);
                // The shear tab receives a load built by MakeStLoad from Fyu alone, while the
                // moment and axial force go to the plates above.
                var stResults = ShearTab.DesignThread.Check(stModel, MakeStLoad(load), false, true);

                // Arguments follow the Check constructor's parameter order, which starts with beam
                // bolts and then plate bolts, not the LS order.
                return new Check(stResults.BeamBoltCapacity, stResults.PlateBoltCapacity, stResults.WeldShear, stResults.SupportBaseMetal,
                    stResults.PlateBaseMetal, stResults.PlateBlockShear, stResults.PlateShearYielding, stResults.PlateShearRupture, top, bottom);

                // Local function that runs the nine flange plate checks for one plate. It reads
                // set, combo, key and model from the enclosing lambda.
                PlateCheck CheckPlate(FlangePlate plate, double axial, string element)
                {
                    // Positive axial is tension and negative is compression. The magnitude goes to
                    // exactly one of Pt and Pc, and the other is zero, so the tension yield check
                    // gets zero under compression and the buckling check gets zero under tension.
                    // For example, axial = -30 gives Pt = 0 and Pc = 30.
                    var compression = System.Math.Abs(axial);
                    var Pt = axial > 0 ? compression : 0;
                    var Pc = axial < 0 ? compression : 0;
                    var ty = new PlateTensionYieldLS($"{element} Plate", plate.Fy, plate.Thickness, plate.Width, Pt, set, combo, key, " ");

                    var Ag = plate.Thickness * plate.Width;
                    // Ant is the narrower of the plate width and the flange width. The beam weld
                    // below also uses it as the end weld length.
                    var Ant = System.Math.Min(plate.Width, model.Beam.FlangeWidth);
                    // Lt is the plate length less the beam offset. It is used for tension rupture,
                    // block shear and the beam weld length.
                    var Lt = plate.Length - model.Beam.Offset;
                    // nt is 3 with a welded end and 2 without, and both base metal checks receive
                    // it twice.
                    var nt = plate.WeldEnd ? 3 : 2;
                    var tr = new WeldedElementTensionRuptureLS($"{element} Plate", Pt, plate.Fu, Ag, Ag, Lt, Ant, plate.Thickness / 2, 
                        plate.WeldEnd, plate.WeldEnd, set, combo, key);
                    var cb = new PlateCompressionBucklingLS($"{element} Plate", plate.Fy, plate.Thickness, plate.Width, model.Beam.Offset, 0.65, Pc, set, combo, key);
                    // Block shear takes the signed axial force, with the plate and the beam flange
                    // each described as a Plate.
                    var bs = FlangePlateBS.Check($"{element} Plate to Flange", axial, new Plate(plate.Fy, plate.Fu, plate.Width, plate.Thickness),
                        new Plate(model.Beam.Fy, model.Beam.Fu, model.Beam.FlangeWidth, model.Beam.FlangeThickness), Lt, plate.WeldEnd, set, combo, key);
                    // Weld length is Lt, plus Ant as an end length only when WeldEnd is set. The
                    // force is the magnitude, so tension and compression are checked alike.
                    var bw = new FilletWeldGroupLS($"{element} Plate to Flange", plate.FlangeWeld, Lt, plate.WeldEnd ? Ant : 0, System.Math.Abs(axial), set, combo, key);

                    // Both base metal checks take bw's capacity and unit capacity, so bw must be
                    // built before them.
                    var bbm = new BaseMetalLS(bw.Capacity, bw.WeldUnitCapacity, nt, System.Math.Abs(axial), $"{element} Flange", model.Beam.FlangeThickness, model.Beam.Fu, model.Beam.Fy, nt, set, combo, key);
                    var pbm = new BaseMetalLS(bw.Capacity, bw.WeldUnitCapacity, nt, System.Math.Abs(axial), $"{element} Plate", plate.Thickness, plate.Fu, plate.Fy, nt, set, combo, key);

                    var sw = new WeldToSupportLS($"{element} Plate to Support", plate.ColumnFilletWeld, plate.ColumnWeldLength, plate.FullPenAtColumn, System.Math.Abs(axial), set, combo, key);
                    // The support is described as a plate whose width is the column weld length
                    // and whose thickness is the support thickness, beside the flange plate
                    // itself.
                    var sbm = new FlangeWeldBaseMetalLS($"{element} Plate to Support", axial, new Plate(model.Support.Fy, model.Support.Fu, plate.ColumnWeldLength, model.Support.Thickness),
                        new Plate(plate.Fy, plate.Fu, plate.Width, plate.Thickness), plate.ColumnWeldLength, set, combo, key);

                    return new PlateCheck(ty, tr, cb, bs, bw, bbm, pbm, sw, sbm);
                }
            }).ToArray();

            // ToArray forces the lazy Select, so every load is checked before the CheckSet is
            // built. The detailing checks are built from the model alone.
            return new DesignResult(new CheckSet(new WeldedFlangePlateDetailsLS(model), results));
        }

        /// <summary>
        /// Builds the load for the shear tab design. Only LoadSet and Fyu (as Fy) go into the new
        /// ConnectionLoad, while the key, combination and seismic flag are carried on the
        /// UltimateLoad.
        /// </summary>
        internal static UltimateLoad MakeStLoad(UltimateLoad load)
        {
            var newLoad = new ConnectionLoad()
            {
                LoadSet = load.LoadSet,
                Fy = load.Fyu,
            };

            return new UltimateLoad(load.Key, load.LoadCombination, load.ContainsSeismic, newLoad);
        }

    }

    /// <summary>
    /// Holds the nine results for one flange plate. The Check constructor reads each property into
    /// the matching Top_ or Bottom_ LS.
    /// </summary>
    public class PlateCheck
    {
        public PlateCheck(PlateTensionYieldLS tensionYield, WeldedElementTensionRuptureLS tensionRupture, PlateCompressionBucklingLS compressionBuckling, BlockShearLS blockShear, 
            FilletWeldGroupLS beamWeld, BaseMetalLS beamBaseMetal, BaseMetalLS plateBaseMetal, WeldToSupportLS supportWeld, FlangeWeldBaseMetalLS supportBaseMetal)
        {
            mTensionYield = tensionYield;
            mTensionRupture = tensionRupture;
            mCompressionBuckling = compressionBuckling;
            mBlockShear = blockShear;
            mBeamWeld = beamWeld;
            mBeamBaseMetal = beamBaseMetal;
            mPlateBaseMetal = plateBaseMetal;
            mSupportWeld = supportWeld;
            mSupportBaseMetal = supportBaseMetal;
        }

        public PlateTensionYieldLS TensionYield => mTensionYield;
        public WeldedElementTensionRuptureLS TensionRupture => mTensionRupture;
        public PlateCompressionBucklingLS CompressionBuckling => mCompressionBuckling;
        public BlockShearLS BlockShear => mBlockShear;
        public FilletWeldGroupLS BeamWeld => mBeamWeld;
        public BaseMetalLS BeamBaseMetal => mBeamBaseMetal;
        public BaseMetalLS PlateBaseMetal => mPlateBaseMetal;
        public WeldToSupportLS SupportWeld => mSupportWeld;
        public FlangeWeldBaseMetalLS SupportBaseMetal => mSupportBaseMetal;

        private readonly PlateTensionYieldLS mTensionYield;
        private readonly WeldedElementTensionRuptureLS mTensionRupture;
        private readonly PlateCompressionBucklingLS mCompressionBuckling;
        private readonly BlockShearLS mBlockShear;
        private readonly FilletWeldGroupLS mBeamWeld;
        private readonly BaseMetalLS mBeamBaseMetal;
        private readonly BaseMetalLS mPlateBaseMetal;
        private readonly WeldToSupportLS mSupportWeld;
        private readonly FlangeWeldBaseMetalLS mSupportBaseMetal;
    }
}
