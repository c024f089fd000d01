/*
 * Runs the design of a double angle welded/bolted connection as a pipeline task. It computes one
 * bolt group eccentricity per model and maps each ultimate design load to a Check. Each Check
 * gathers support weld, base metal, bolt bearing, block shear, angle yielding/rupture and coped
 * beam limit states. The results are wrapped, with detailing, in a CheckSet inside a DesignResult.
 * A pipeline error instead yields a faulted DesignResult. One shared instance is created lazily
 * and reused.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;

using IXRARIX.Core.Engineering;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Pipeline;
using IXRARIX.Core.Utility;

namespace IXRARIX.VAConnect.DoubleAngleWeldedBolted
{
    internal class DesignThread : ConnectionThread<DesignInput, DesignResult>
    {
        /// <summary>
        /// Lazy&lt;T&gt; builds the single instance on first use of Instance, and its default mode
        /// makes that creation thread-safe.
        /// </summary>
        private static readonly Lazy<DesignThread> mInstance = new Lazy<DesignThread>(() => new DesignThread());

        public static DesignThread Instance => mInstance.Value;

        /// <summary>
        /// The private constructor forces all callers through Instance.
        /// </summary>
        private DesignThread() { }

        /// <summary>
        /// When the pipeline reports an error, the result carries that error instead of a design.
        /// </summary>
        protected override DesignResult MakeFaultedTask(PipelineError error)
        {
            return new DesignResult(error);
        }

        /// <summary>
        /// Each design load becomes one Check, in input order. All of them share the detailing
        /// limit state and the eccentricity computed here. The detailing limit state is built from
        /// the model only, not from any load.
        /// </summary>
        protected override DesignResult DoIt(DesignInput input, EventTaskProgress progress, CancellationToken cancel)
        {
            var model = input.Model;
            var web = model.DoubleAngleWeldedBolted;
            var details = new DoubleAngleWeldedBoltedDetailingLS(model);
            // The eccentricity depends only on the leg distance A, the bolt column count and the
            // bolt group width, so it is computed once rather than per load.
            var ecc = Spec.LLDesignEccentricity(web.A, web.Bolts.CountX, web.Bolts.BoltGroupWidth);

            // The local function captures the model and eccentricity and always passes
            // isDeformationConsidered = true for the main design.
            Check Check(UltimateLoad l)
                => DesignThread.Check(model, l, ecc, true);

            var checks = input.DesignLoads.Select(Check).ToArray();
            var design = new CheckSet(details, checks);

            return new DesignResult(design);
        }

        /// <summary>
        /// Builds every limit state for a single ultimate load. The load's set, combination and key
        /// tag each limit state so results can be traced back to the load. The support weld and
        /// angle/beam checks all take the same reaction, Fyu.
        /// </summary>
        public static Check Check(Model model, UltimateLoad load, double ecc, bool isDeformationConsidered)
        {
            var combination = load.LoadCombination;
            var set = load.LoadSet;
            var index = load.Key;
            // Only the vertical reaction Fyu is used as demand. No other force component of the
            // load enters these checks.
            var reaction = load.Fyu;

            var beam = model.Beam;
            var wb = model.DoubleAngleWeldedBolted;

            /*********************
             * 
             * Build local convenience objects.
             * 
             *********************/

            var webPlate = new SteelPlate(false, "web",
                100.0,
                beam.Depth - beam.Dct - beam.Dcb,
                beam.WebThickness, beam.Fy, beam.Fu,
                50.0 + beam.Offset, model.DoubleAngleWeldedBolted.Length / 2 - beam.Dct / 2 + beam.Dcb / 2);
            // Rh is the horizontal distance from the support to the farthest bolt column. For
            // example, A = 2.5 and a bolt group width of 3 give Rh = 5.5.
            var Rh = wb.A + wb.Bolts.BoltGroupWidth;

            /**********
             * Base Member Names
             **********/
            const string beamName = "Beam";
            // These labels name the element each limit state belongs to. Interaction checks of the
            // same element pair up with them.
            const string beamWebName = "Beam Web";
            const string copedBeamName = "Coped Beam";
            const string angleName = "2L";
            const string beamAngleName = "2L @ Beam";
            const string supportAngleName = "2L @ Support";
            const string supportName = "Support";

            // LLTogether is the angle leg used for the beam-side angle plate checks, taken with a
            // count of 2 for the pair of angles.
            var llBeam = wb.LLTogether;
            var boltGroup = wb.Bolts;

            /*********************
             * ANGLE CHECKS
             *********************/
            EccentricFilletWeldBaseLS supportWeldPartialLS = new EccentricFilletWeldLineLS(supportAngleName, wb.SupportFilletWeld, wb.Length, reaction, 0, wb.OutstandingLegLength, set, combination, index);
            // The L-shape weld model also takes the outstanding leg length as a return along the
            // angle bottom.
            EccentricFilletWeldBaseLS supportWeldShapeLS = new EccentricFilletWeldLShapeLS(supportAngleName, wb.SupportFilletWeld, wb.Length, wb.OutstandingLegLength, reaction, 0, wb.OutstandingLegLength, set, combination,index);
            // WeldAngleBottom chooses between the L-shaped weld line and the straight weld line.
            // Only the chosen one is reported and feeds the base metal checks.
            var supportWeldLS = wb.WeldAngleBottom ? supportWeldShapeLS : supportWeldPartialLS;

            // The base metal check of the angles reuses the chosen weld's capacity, unit capacity,
            // weld count and demand. It then compares them with the angle thickness and strengths.
            var anglePlateBearingLimitState = new BaseMetalLS(supportWeldLS.Capacity, supportWeldLS.WeldUnitCapacity, supportWeldLS.WeldCount, supportWeldLS.Demand,
                angleName,
                model.DoubleAngleWeldedBolted.Thickness,
                model.DoubleAngleWeldedBolted.Fu, model.DoubleAngleWeldedBolted.Fy,
                2, set, combination, index
                );

            // The same weld results are checked against the support member's thickness, Fu and Fy.
            var supportPlateBearingLimitState = new BaseMetalLS(supportWeldLS.Capacity, supportWeldLS.WeldUnitCapacity, supportWeldLS.WeldCount, supportWeldLS.Demand,
                supportName,
                model.Support.Thickness,
                model.Support.Fu, model.Support.Fy,
                2, set, combination, index
                );


            /*********************
             * BOLT LIMIT STATES
             *********************/

            var angleBoltBearingLimitState = BoltGroupCapacity.Check(beamAngleName, llBeam, 2, boltGroup, 2,
                isDeformationConsidered, ecc,
                0, reaction, false, false, true, false,
                set, combination, index);

            // The web side takes -reaction, the opposite sign to the angle side. The two
            // IsZero(Ct/Cb) flags tell the bolt check whether the top or bottom of the web is
            // uncoped.
            var webBoltBearingLimitState = BoltGroupCapacity.Check(beamWebName, webPlate, 1, boltGroup, 2,
                isDeformationConsidered, ecc,
                0, -reaction, DoubleUtility.IsZero(beam.Ct), DoubleUtility.IsZero(beam.Cb), false, true,
                set, combination, index);

            /*********************
             * PLATE LIMIT STATES 
             *********************/
            var angleGrossBearingLimitState = new PlateBSLS(llBeam, 2, boltGroup, 0, reaction, true,
                false, false, false, true, false, false, false, 
                beamAngleName, set, combination, index);

            // Block shear of the beam web uses the same negated reaction and cope flags as the web
            // bolt bearing check.
            var webGrossBearingLimitState = new PlateBSLS(webPlate, boltGroup, 0, -reaction, true,
                false, DoubleUtility.IsZero(beam.Ct), DoubleUtility.IsZero(beam.Cb), false, true, false, false,
                beamWebName, set, combination, index);

            /*********************
             * ANGLE LIMIT STATES
             *********************/

            var angleShearYieldingLimitState = new PlateShearYieldLS(beamAngleName, llBeam, 2, reaction, Cartesian.Y,
                set, combination, index);
            // The flexural lever arm is capped at the leg distance A. For example, ecc = 3 with A
            // = 2.5 uses 2.5.
            var angleFlexuralCapacityLimitState = new PlateFlexuralCapacityLS(beamAngleName, llBeam, 2, boltGroup, Math.Min(ecc, model.DoubleAngleWeldedBolted.A),
                model.Beam.Depth, reaction, set, combination, index);
            // Shear yielding and flexural yielding demands are combined. The unused middle term
            // gets capacity double.MaxValue and Applies = false, so it has no effect on the
            // result.
            var angleInteractionLimitState = new PlateInteractionLS(beamAngleName, Math.Abs(reaction), 0, 
                angleFlexuralCapacityLimitState.Demand, angleShearYieldingLimitState.PhiTimesCapacity, double.MaxValue, 
                angleFlexuralCapacityLimitState.PhiTimesCapacity, angleShearYieldingLimitState.Applies, false,
                angleFlexuralCapacityLimitState.Applies, "Yielding/Buckling", set, combination, index);

            // Angle shear rupture uses the net section through the bolt group of both angles.
            var angleShearRuptureLimitState = new PlateShearRuptureLS(beamAngleName, llBeam, 2, boltGroup, reaction, set, combination, index);
            // The same capped lever arm as the flexural yielding check is used here.
            var angleFlexuralRuptureLimitState = new PlateFlexuralRuptureLS(beamAngleName, llBeam, 2, boltGroup, Math.Min(ecc, model.DoubleAngleWeldedBolted.A), reaction,
                set, combination, index);
            // Rupture interaction pairs shear rupture with flexural rupture, in the same slot
            // layout as the yielding interaction.
            var angleRuptureInteractionLimitState = new PlateInteractionLS(beamAngleName, reaction, 0,
                angleFlexuralRuptureLimitState.Demand, angleShearRuptureLimitState.PhiTimesCapacity, double.MaxValue,
                angleFlexuralRuptureLimitState.PhiTimesCapacity, angleShearRuptureLimitState.Applies, false,
                angleFlexuralRuptureLimitState.Applies, "Rupture", set, combination, index);

            /*********************
             * BEAM COPE
             *********************/

            var cBeamShearYieldingLimitState = new CopedBeamShearYieldLS(beamWebName, model.Beam, reaction, true, set, combination, index);
            // Coped beam flexural yielding/buckling depends only on the beam geometry and
            // reaction, not on the bolts.
            var cBeamFlexuralCapacityLimitState = CopedFlexuralCapacity.Check(copedBeamName, model.Beam, reaction, 
                set, combination, index); 

            var cBeamInteractionLimitState = new PlateInteractionLS(beamName, Math.Abs(reaction), 0,
                cBeamFlexuralCapacityLimitState.Demand, cBeamShearYieldingLimitState.PhiTimesCapacity, double.MaxValue,
                cBeamFlexuralCapacityLimitState.PhiTimesCapacity, cBeamShearYieldingLimitState.Applies, false,
                cBeamFlexuralCapacityLimitState.Applies, "Yielding/Buckling", set, combination, index); 

            // Coped beam shear rupture uses the net web section through the bolt group.
            var cBeamShearRuptureLimitState = new CopedBeamShearRuptureLS(copedBeamName, model.Beam, boltGroup, reaction, set, combination, index);
            // With one bolt column the lever arm is ecc. With more columns it is Rh, the distance
            // to the farthest column.
            var cBeamFlexuralRuptureLimitState = CopedFlexuralRupture.Check(copedBeamName, model.Beam, boltGroup,
                model.DoubleAngleWeldedBolted.Length, (wb.Bolts.CountX == 1 ? ecc : Rh), reaction,
                set, combination, index);
            var cBeamRuptureInteractionLimitState = new PlateInteractionLS(copedBeamName, reaction, 0,
                cBeamFlexuralRuptureLimitState.Demand, cBeamShearRuptureLimitState.PhiTimesCapacity, double.MaxValue,
                cBeamFlexuralRuptureLimitState.PhiTimesCapacity, cBeamShearRuptureLimitState.Applies, false,
                cBeamFlexuralRuptureLimitState.Applies, "Rupture", set, combination, index);

            // The order of arguments here sets the order of limit states inside the Check.
            return new Check(
                supportWeldLS, anglePlateBearingLimitState, supportPlateBearingLimitState,
                angleBoltBearingLimitState, webBoltBearingLimitState,
                angleGrossBearingLimitState, webGrossBearingLimitState,
                angleShearYieldingLimitState, angleFlexuralCapacityLimitState, angleInteractionLimitState,
                angleShearRuptureLimitState, angleFlexuralRuptureLimitState, angleRuptureInteractionLimitState,
                cBeamShearYieldingLimitState, cBeamFlexuralCapacityLimitState, cBeamInteractionLimitState,
                cBeamShearRuptureLimitState, cBeamFlexuralRuptureLimitState, cBeamRuptureInteractionLimitState
                );
        }

    }
}
