/*
 * Runs shear tab design for a list of ultimate loads on a pipeline thread. DesignInput holds a
 * model and a copy of the loads. DesignThread.DoIt builds one ShearTabDesign per load by calling
 * Check, then pairs those designs with a detailing check of the model in a DesignResult. A
 * DesignResult holds either that design set or, when built from a PipelineError, a null design and
 * a TaskInfo carrying the error. Check is public and static, so it can be called without the
 * thread, with flags that turn eccentricity and bolt deformation on or off.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Threading;
using System.Linq;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Pipeline;
using IXRARIX.Core.Utility;

namespace IXRARIX.VAConnect.ShearTab
{
    /// <summary>An input for Shear Tab design.</summary>
    internal class DesignInput
    {
        private readonly Model mModel;
        private readonly IReadOnlyList<UltimateLoad> mDesignLoads;

        public Model Model => mModel;

        public IReadOnlyList<UltimateLoad> DesignLoads => mDesignLoads;

        public DesignInput(Model model, IEnumerable<UltimateLoad> loads)
        {
            Debugging.AssertObject(model, "model sent to DesignInput");
            Debugging.AssertObject(loads, "loads sent to DesignInput");
            mModel = model;
            // ToImmutableArray copies the loads, so later edits to the source collection do not
            // change what the design thread works on.
            mDesignLoads = loads.ToImmutableArray();
        }
    }

    /// <summary>A result from Shear Tab design.</summary>
    internal class DesignResult : IPipelineResult
    {
        /// <summary>
        /// Null when the result was built from a PipelineError.
        /// </summary>
        private readonly ShearTabDesignSet mDesign;
        private readonly TaskInfo mTaskInfo;

        public DesignResult(PipelineError error)
        {
            Debugging.AssertObject(error, "error sent to DesignResult");
            mDesign = null;
            // An error result carries no design, and the error is kept in TaskInfo.
            mTaskInfo = new TaskInfo(error);
        }
        public DesignResult(ShearTabDesignSet design)
        {
            Debugging.AssertObject(design, "design sent to DesignResult");
            mDesign = design;
            mTaskInfo = TaskInfo.Default;
        }

        /// <summary>Copy constructor with a log.</summary>
        private DesignResult(DesignResult toCopy, PipelineLog log)
        {
            mDesign = toCopy.Design;
            // The new result points to the same design as the original, and only its TaskInfo
            // gains the log, so the original result is left unchanged.
            mTaskInfo = toCopy.TaskInfo.WithLog(log);
        }

        public ShearTabDesignSet Design => mDesign;

        public TaskInfo TaskInfo => mTaskInfo;

        /// <summary>Copy this task with some diagnostic info for the log.</summary>
        public IPipelineResult WithLog(PipelineLog log) => new DesignResult(this, log);
    }

    /// <summary>The shear tab design thread. Singleton.</summary>
    internal class DesignThread : ConnectionThread<DesignInput, DesignResult>
    {
        /// <summary>
        /// Lazy creates the single instance on the first read of Instance, and its default mode
        /// lets only one thread run the factory.
        /// </summary>
        private static readonly Lazy<DesignThread> mInstance = new Lazy<DesignThread>(() => new DesignThread());

        public static DesignThread Instance => mInstance.Value;

        private DesignThread() : base()
        {
        }

        /// <summary>
        /// Builds the error-only form of DesignResult for this thread's faulted tasks.
        /// </summary>
        protected override DesignResult MakeFaultedTask(PipelineError error) => new DesignResult(error);

        protected override DesignResult DoIt(DesignInput input, EventTaskProgress progress, CancellationToken cancel)
        {
            Model model = input.Model;
            ShearTabDetailingLS performance = new ShearTabDetailingLS(model);
            // Each load maps to one design in the same order, with eccentricity on and bolt
            // deformation off.
            ShearTabDesign[] designs = input.DesignLoads.Select(l => Check(model, l, true, false)).ToArray();
            return new DesignResult(new ShearTabDesignSet(performance, designs));
        }

        /// <summary>Do all the design checks for a load.</summary>
        public static ShearTabDesign Check(Model model, UltimateLoad load, bool isEccentricityConsidered,
            bool isDeformationConsidered)
        {
            string flc = load.LoadCombination;
            string flcs = load.LoadSet;
            int fid = load.Key;

            double Fyu = load.Fyu;
            double Fxu = load.Fxu;
            // When eccentricity is off it is zero, so the weld, bolt group and flexure checks
            // below see a concentric load.
            double ecc = isEccentricityConsidered ? Spec.DesignEccentricity(model.Tab, model.Beam, Fxu) : 0.0;

            #region Simple limit states
            CopedBeam b = model.Beam;
            // The beam web is modelled as a plate whose height is the depth left after the top and
            // bottom copes, Depth - Dct - Dcb.
            SteelPlate web = new SteelPlate(false, "web", 100.0,
                b.Depth - b.Dct - b.Dcb, b.WebThickness, b.Fy, b.Fu, 50.0 + b.Offset,
                model.Tab.LengthY / 2.0 - b.Dct / 2.0 + b.Dcb / 2.0);
            // Positive Fxu is tension. For Fxu = -30, isTensile is false, tensionValue is 0 and
            // compressionValue is 30. Fxu = 0 gives zero for both.
            bool isTensile = Fxu > 0.0;
            double tensionValue = isTensile ? Math.Abs(Fxu) : 0.0;
            double compressionValue = isTensile ? 0.0 : Math.Abs(Fxu);

            double areaOfBolts = model.Tab.A + model.Tab.Bolts.BoltGroupWidth;
            string beamDesc = "Beam";
            string webDesc = "Beam Web";
            string cpDesc = "Coped Beam";
            string tabDesc = "Tab";

            EccentricFilletWeldBaseLS weld = new EccentricFilletWeldLineLS("Tab to Support", model.Weld, model.Tab.LengthY, Fyu, Fxu, ecc, flcs, flc, fid);
            int weldSides = model.Weld.DoubleSided ? 2 : 1;
            // The support base metal counts two weld sides for a double-sided weld, while the tab
            // base metal always counts one.
            BaseMetalLS bmbm = new BaseMetalLS(weld.Capacity, weld.WeldUnitCapacity, weld.WeldCount, weld.Demand, "Support", model.Support.Thickness, model.Support.Fu, model.Support.Fy, weldSides, flcs, flc, fid);
            BaseMetalLS tabbm = new BaseMetalLS(weld.Capacity, weld.WeldUnitCapacity, weld.WeldCount, weld.Demand, tabDesc, model.Tab.Thickness, model.Tab.Fu, model.Tab.Fy, 1, flcs, flc, fid);

            bool isConventional = Spec.IsConventional(model.Tab, model.Beam);
            // The web side gets both forces with their signs flipped. IsZero(b.Ct) and
            // IsZero(b.Cb) are true when the beam has no top or bottom cope.
            BoltGroupBaseLS webbolts = BoltGroupCapacity.Check(webDesc, web, 1, model.Tab.Bolts, 1, isDeformationConsidered, isConventional, ecc, -Fxu, -Fyu, DoubleUtility.IsZero(b.Ct), DoubleUtility.IsZero(b.Cb), false, true, flcs, flc, fid);
            BoltGroupBaseLS tabbolts = BoltGroupCapacity.Check(tabDesc, model.Tab, 1, model.Tab.Bolts, 1, isDeformationConsidered, isConventional, ecc, Fxu, Fyu, false, false, true, false, flcs, flc, fid);

            PlateBSLS webbs = new PlateBSLS(web, model.Tab.Bolts, -Fxu, -Fyu, true, false, DoubleUtility.IsZero(b.Ct), DoubleUtility.IsZero(b.Cb), false, true, false, false, webDesc, flcs, flc, fid);
            PlateBSLS tabbsx = new PlateBSLS(model.Tab, model.Tab.Bolts, Fxu, Fyu, true, false, false, false, true, false, false, false, tabDesc, flcs, flc, fid);

            PlateShearYieldLS tabsy = new PlateShearYieldLS(tabDesc, model.Tab, Fyu, Cartesian.Y, flcs, flc, fid);
            BoltedPlateTensionYieldLS tabsyty = new BoltedPlateTensionYieldLS(tabDesc, model.Tab, 1, model.Tab.Bolts, tensionValue, Cartesian.X, flcs, flc, fid);
            PlateCompressionBucklingLS tabsyco = new PlateCompressionBucklingLS(tabDesc, model.Tab.Fy, model.Tab.Thickness, model.Tab.LengthY, model.Tab.A, 1.2, compressionValue, flcs, flc, fid);
            // The flexure lever arm is capped at Tab.A, so with ecc = 4 and A = 3 the check uses
            // 3.
            PlateFlexuralCapacityLS tabsyfb = new PlateFlexuralCapacityLS(tabDesc, model.Tab, model.Tab.Bolts, Math.Min(ecc, model.Tab.A), model.Beam.Depth, Fyu, flcs, flc, fid);
            // The yielding interaction combines shear, flexure and one axial capacity. That
            // capacity is tension yield when the load is tensile and compression buckling
            // otherwise, and the matching Applies flag is passed with it.
            PlateInteractionLS tabsyi = new PlateInteractionLS(tabDesc, Math.Abs(Fyu), Math.Abs(Fxu), tabsyfb.Demand,
                tabsy.PhiTimesCapacity, isTensile ? tabsyty.PhiTimesCapacity : tabsyco.PhiTimesCapacity, tabsyfb.PhiTimesCapacity,
                tabsy.Applies, isTensile ? tabsyty.Applies : tabsyco.Applies, tabsyfb.Applies, "Yielding/Buckling", flcs, flc, fid);

            PlateShearRuptureLS tabsu = new PlateShearRuptureLS(tabDesc, model.Tab, model.Tab.Bolts, Fyu, flcs, flc, fid);
            BoltedPlateTensionRuptureLS tabsuty = new BoltedPlateTensionRuptureLS(tabDesc, model.Tab, model.Tab.Bolts, tensionValue, Cartesian.X, flcs, flc, fid);
            PlateFlexuralRuptureLS tabsufb = new PlateFlexuralRuptureLS(tabDesc, model.Tab, model.Tab.Bolts, Math.Min(ecc, model.Tab.A), Fyu, flcs, flc, fid);
            // The rupture interaction has no compression branch, and its axial demand is
            // tensionValue, which is zero under compression.
            PlateInteractionLS tabsui = new PlateInteractionLS(tabDesc, Fyu, tensionValue, tabsufb.Demand,
                tabsu.PhiTimesCapacity, tabsuty.PhiTimesCapacity, tabsufb.PhiTimesCapacity,
                tabsu.Applies, tabsuty.Applies, tabsufb.Applies, "Rupture", flcs, flc, fid);

            CopedBeamShearYieldLS beamsy = new CopedBeamShearYieldLS(webDesc, model.Beam, Fyu, true, flcs, flc, fid);
            CopedBeamTensionYieldLS beamsyty = new CopedBeamTensionYieldLS(beamDesc, model.Beam, model.Tab.Bolts, model.Tab.LengthY, tensionValue, true, flcs, flc, fid);
            PlateCompressionBucklingLS beamsyco = new PlateCompressionBucklingLS(cpDesc, model.Beam.Fy, model.Beam.WebThickness, model.Beam.Depth - model.Beam.Dct - model.Beam.Dcb, model.Beam.Offset + DoubleUtility.Max(model.Beam.Ct, model.Beam.Cb) - areaOfBolts, 1.2, compressionValue, flcs, flc, fid);
            CopedFlexuralCapacityBaseLS beamw = CopedFlexuralCapacity.Check(cpDesc, model.Beam, Fyu, flcs, flc, fid);
            PlateInteractionLS beamsyi = new PlateInteractionLS(beamDesc, Math.Abs(Fyu), Math.Abs(Fxu), beamw.Demand,
                beamsy.PhiTimesCapacity, isTensile ? beamsyty.PhiTimesCapacity : beamsyco.PhiTimesCapacity, beamw.PhiTimesCapacity,
                beamsy.Applies, isTensile ? beamsyty.Applies : beamsyco.Applies, beamw.Applies, "Yielding/Buckling", flcs, flc, fid);

            CopedBeamShearRuptureLS beamsu = new CopedBeamShearRuptureLS(cpDesc, model.Beam, model.Tab.Bolts, Fyu, flcs, flc, fid);
            CopedBeamTensionRuptureLS beamsuty = new CopedBeamTensionRuptureLS(beamDesc, model.Beam, model.Tab.Bolts, model.Tab.LengthY, tensionValue, Cartesian.X, true, true, flcs, flc, fid);
            // With a single column of bolts the rupture check uses ecc, and with more columns it
            // uses areaOfBolts.
            FlexuralRuptureBaseLS beamsufb = CopedFlexuralRupture.Check(cpDesc, model.Beam, model.Tab.Bolts, model.Tab.LengthY, model.Tab.Bolts.CountX == 1 ? ecc : areaOfBolts, Fyu, flcs, flc, fid);
            PlateInteractionLS beamsui = new PlateInteractionLS(cpDesc, Fyu, tensionValue, beamsufb.Demand,
                beamsu.PhiTimesCapacity, beamsuty.PhiTimesCapacity, beamsufb.PhiTimesCapacity,
                beamsu.Applies, beamsuty.Applies, beamsufb.Applies, "Rupture", flcs, flc, fid);
            #endregion
            // Several arguments share a type, such as the PlateInteractionLS and BaseMetalLS
            // values, so a swap in this order would still compile.
            return new ShearTabDesign(weld, bmbm, tabbm, webbolts, tabbolts, webbs, tabbsx, tabsy, tabsyty, tabsyco, tabsyfb, tabsyi, tabsu, tabsuty, tabsufb, tabsui,
                beamsy, beamsyty, beamsyco, beamw, beamsyi, beamsu, beamsuty, beamsufb, beamsui);
        }      
    }
}
