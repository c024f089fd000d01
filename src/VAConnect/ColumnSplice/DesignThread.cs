/*
 * Runs the column splice design checks for every ultimate load case and packages them as a
 * DesignResult. DoIt builds one ColSpliceDetailing for all loads, and its pass or fail status is
 * shared by every check: capacities are still computed, then handed with that flag to MapIf and
 * FailedDetailing, which zeroes them. For each load, Check derives one flange plate tension force.
 * That force feeds the splice plate, bolt, block shear, flexure and pryout checks, and the bolt
 * and block shear checks on the upper and lower column flanges. Bolt checks take forces from an
 * elastic eccentric bolt group and report the bolt with the highest demand to capacity ratio.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Pipeline;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Data.Materials.Builders;
using IXRARIX.Data.Shapes.Parametric;
using IXRARIX.Design.Members.Steel;
using IXRARIX.Design.Results;

namespace IXRARIX.VAConnect.ColumnSplice
{
    /// <summary>
    /// Holds no state beyond the singleton; every check is a static method that reads only its
    /// arguments, so one load's checks never depend on another's.
    /// </summary>
    internal class DesignThread : ConnectionThread<DesignInput, DesignResult>
    {
        /// <summary>
        /// Lazy&lt;T&gt; with its default thread-safety mode runs the factory once, so concurrent
        /// first calls to Instance share a single DesignThread.
        /// </summary>
        private static readonly Lazy<DesignThread> mInstance = new Lazy<DesignThread>(() => new DesignThread());

        public static DesignThread Instance => mInstance.Value;

        /// <summary>
        /// The private constructor leaves Instance as the only way to obtain the thread.
        /// </summary>
        private DesignThread() { }

        /// <summary>
        /// Wraps the pipeline error in a DesignResult so a faulted task still yields the thread's
        /// normal result type.
        /// </summary>
        protected override DesignResult MakeFaultedTask(PipelineError error)
        {
            return new DesignResult(error);
        }

        protected override DesignResult DoIt(DesignInput input,
                                             EventTaskProgress progress,
                                             CancellationToken cancel)
        {
            // Detailing is evaluated once over all design loads, so the detailingFails flag is
            // identical for every load case checked below.
            var detailing = new ColSpliceDetailing(input.DesignLoads, input.Model);
            var detailingFails = detailing.DetailingStatus == ColSpliceDetailing.Status.Fail;

            // The array keeps the order of input.DesignLoads, so result entry i belongs to load i.
            var designLoads = input.DesignLoads.Select(l => Check(l, input.Model, detailingFails)).ToArray();

            var result = new ColSpliceDesignSet(detailing, designLoads);

            return new DesignResult(result);
        }

        #region Load Case Checks

        /// <summary>
        /// Runs thirteen checks for one load and bundles them in a fixed constructor order. The
        /// block shear interaction check must come after the block shear rupture check because it
        /// borrows that result's Phi.
        /// </summary>
        private static ColSpliceDesign Check(UltimateLoad l, Model model, bool detailingFails)
        {
            // The axial load is split equally between the two flange plates, and the moment
            // becomes a flange couple over the lower column depth. Example: Fzu 100, Mxu 600 and
            // depth 12 give 50 + 50 = 100. Fzu −200 with the same moment gives −100 + 50 = −50,
            // which is clamped to 0, so compression never produces negative plate tension.
            var plateTensionForce = Math.Max(0.5 * l.Fzu + Math.Abs(l.Mxu) / model.LowerColumn.Depth, 0);

            var shearYieldResult = CalcShearYieldCapacity(l, model, detailingFails);
            var shearRuptureResult = CalcShearRuptureCapacity(l, model, detailingFails);
            var tensionYieldResult = CalcTensionYieldCapacity(l, model, plateTensionForce, detailingFails);
            var tensionRuptureResult = CalcTensionRuptureCapacity(l, model, plateTensionForce, detailingFails);
            var boltShearBearingTearResult = CalcSpliceBoltShearBearingTearCapacity(l, model, plateTensionForce, detailingFails);
            var blockShearRuptureResult = CalcSpliceBlockShearCapacity(l, model, plateTensionForce, detailingFails);
            // Passing blockShearRuptureResult.Phi keeps the interaction unity on the same
            // resistance factor as the rupture check.
            var blockShearInteractionResult = CalcSpliceBlockShearInteractionCapacity(l, model, plateTensionForce, detailingFails, blockShearRuptureResult.Phi);
            var flexuralYieldResult = CalcSpliceFlexuralYield(l, model, detailingFails);
            var boltPryoutResult = CalcSpliceBoltPryout(l, model, plateTensionForce, detailingFails);
            var ucBoltShearBearingTearResult = CalcUCBoltShearBearingTearCapacity(l, model, plateTensionForce, detailingFails);
            var ucBlockShearResult = CalcUCBlockShearCapacity(l, model, plateTensionForce, detailingFails);
            var fcBoltShearBearingTearResult = CalcLCBoltShearBearingTearCapacity(l, model, plateTensionForce, detailingFails);
            var lcBlockShearResult = CalcLCBlockShearCapacity(l, model, plateTensionForce, detailingFails);

            return new ColSpliceDesign(shearYieldResult, shearRuptureResult, tensionYieldResult, tensionRuptureResult, boltShearBearingTearResult, blockShearRuptureResult, blockShearInteractionResult, flexuralYieldResult, boltPryoutResult, ucBoltShearBearingTearResult, ucBlockShearResult, fcBoltShearBearingTearResult, lcBlockShearResult);
        }

        /// <summary>
        /// Gross shear area is thickness times the full plate width LengthX, e.g. 0.75 × 12 = 9.
        /// </summary>
        private static SpliceShearYield CalcShearYieldCapacity(UltimateLoad l, Model model, bool detailingFails)
        {
            var plateLength = model.FlangePlate.LengthX;
            var plateThickness = model.FlangePlate.Thickness;
            var shearArea = plateThickness * plateLength;

            var capacity = Spec.ElementShearYield(model.FlangePlate.Fy, shearArea)
                               .MapIf(detailingFails, FailedDetailing);

            return new SpliceShearYield(l, model, capacity);
        }

        private static SpliceShearRupture CalcShearRuptureCapacity(UltimateLoad l, Model model, bool detailingFails)
        {
            var plateLength = model.FlangePlate.LengthX;
            var plateThickness = model.FlangePlate.Thickness;
            // The net area takes each hole 1/16 in. wider than its nominal size (AISC 360-22 B4.3b).
            var holeDia = Spec.CalcStandardHoleDiameter(model.FlangePlate.BoltGroup.Typical.Size, considerMaterialDamage: true);
            // Two holes are deducted across the width. For example, width 12 with a hole diameter
            // of 1.0 leaves 10 × thickness.
            var shearArea = (plateLength - 2 * holeDia) * plateThickness;

            var capacity = Spec.ElementShearRupture(model.FlangePlate.Fu, shearArea)
                               .MapIf(detailingFails, FailedDetailing);

            return new SpliceShearRupture(l, model, capacity);
        }

        /// <summary>
        /// Uses the same gross area as shear yield; plateTensionForce is only passed through as the
        /// demand stored on the result.
        /// </summary>
        private static SpliceTensionYield CalcTensionYieldCapacity(UltimateLoad l, Model model, double plateTensionForce, bool detailingFails)
        {
            var plateLength = model.FlangePlate.LengthX;
            var plateThickness = model.FlangePlate.Thickness;
            var tensionArea = plateThickness * plateLength;

            var capacity = Spec.ElementTensionYield(model.FlangePlate.Fy, tensionArea)
                               .MapIf(detailingFails, FailedDetailing);

            return new SpliceTensionYield(l, model, capacity, plateTensionForce);
        }

        private static SpliceTensionRupture CalcTensionRuptureCapacity(UltimateLoad l, Model model, double plateTensionForce, bool detailingFails)
        {
            var plateLength = model.FlangePlate.LengthX;
            var plateThickness = model.FlangePlate.Thickness;
            var holeDia = Spec.CalcStandardHoleDiameter(model.FlangePlate.BoltGroup.Typical.Size, considerMaterialDamage: true);
            // Same net area as the shear rupture check, two enlarged holes off the width, but fed
            // to the tension rupture formula with Fu.
            var tensionArea = plateThickness * (plateLength - 2 * holeDia);
            var capacity = Spec.ElementTensionRupture(model.FlangePlate.Fu, tensionArea)
                               .MapIf(detailingFails, FailedDetailing);

            return new SpliceTensionRupture(l, model, capacity, plateTensionForce);
        }

        /// <summary>
        /// Checks each splice plate bolt for shear, bearing and tearout. The clear distance is
        /// measured from its hole to the nearest hole edge or plate edge along its own row or
        /// column, and the bolt with the worst ratio across both bolt groups is kept.
        /// </summary>
        private static SpliceBoltShearBearingTear CalcSpliceBoltShearBearingTearCapacity(UltimateLoad l, Model model, double plateTensionForce, bool detailingFails)
        {
            // Here the hole is taken without the damage allowance, so clear distances are measured
            // to the nominal hole edge.
            var holeRadius = 0.5 * Spec.CalcStandardHoleDiameter(model.FlangePlate.BoltGroup.Typical.Size, considerMaterialDamage: false);
            // The plate is treated as centred on the origin, so its edges lie at ±LengthX/2 and
            // ±LengthY/2.
            var maxPt = new Point3D(0.5 * model.FlangePlate.LengthX, 0.5 * model.FlangePlate.LengthY);
            var minPt = maxPt.WithMultiply(-1);
            // Candidates are four points on each bolt's hole edge plus that bolt's projections
            // onto all four plate edges. Coincident points within tolerance are merged, and the
            // list is materialised once so every bolt lookup reuses it.
            var ptsToConsider = model.FlangePlate.BoltGroup.UpperBolts.Concat(model.FlangePlate.BoltGroup.LowerBolts)
                                                                      .SelectMany(pt => new[]
                                                                                        {
                                                                                            pt.WithAdd(holeRadius, 0, 0), pt.WithAdd(-holeRadius, 0, 0),
                                                                                            pt.WithAdd(0, holeRadius, 0), pt.WithAdd(0, -holeRadius, 0),
                                                                                            new Point3D(pt.X, maxPt.Y), new Point3D(pt.X, minPt.Y),
                                                                                            new Point3D(maxPt.X, pt.Y), new Point3D(minPt.X, pt.Y)
                                                                                        })
                                                                      .DistinctByLocation(DoubleUtility.Tolerance)
                                                                      .Execute();

            //Lambda for converting the distance between hole and plate edge into a force capacity
            (double force, SpecCapacity capacity) EvalBoltForce(ElasticEccentricBoltGroup.Result force)
            {
                SpecCapacity FindMinDist(DesignBolt bolt)
                {
                    // Points within 1.5 hole radii are dropped, which removes the bolt's own
                    // hole-edge points at one radius; only points sharing the bolt's X or Y are
                    // kept. Example: radius 0.5, bolt at (0, 4), plate edge at Y = 6 and a
                    // neighbour hole edge at (0, 1.5) give distances 2 and 2.5. The minimum is 2,
                    // and minus the radius that leaves a clear distance of 1.5.
                    var distToClosestPlateEdge = ptsToConsider.Where(pt => !pt.IsClose(bolt, 1.50 * holeRadius) && (DoubleUtility.Equals(bolt.X, pt.X) || DoubleUtility.Equals(bolt.Y, pt.Y)))
                                                              .Select(pt => pt.DistanceTo(bolt))
                                                              .Min() - holeRadius;

                    return CalcBoltShearBearingTearCapacity(bolt, distToClosestPlateEdge, model.FlangePlate.Thickness, model.FlangePlate.Fu, detailingFails);
                }

                // The resultant shear magnitude is the demand. The text details record the bolt
                // and its force components so the governing bolt can be traced in the output.
                return (force.Fresultant.Length,
                        FindMinDist(force.Bolt).WithDetail(new TextDetail($"Location: {force.Bolt.Name}"))
                                               .WithDetail(new TextDetail($"Resultant Shear: {force.Fresultant.PrintVector()}"))
                                               .WithDetail(new TextDetail($"Direct Shear: {force.Fshear.PrintVector()}"))
                                               .WithDetail(new TextDetail($"Rotational Shear: {force.Fmoment.PrintVector()}")));
            }

            // Upper and lower bolt groups are analysed separately, each about its own centroid Y.
            // MaxBy keeps the highest force to capacity ratio. A zero capacity, as FailedDetailing
            // produces, maps to double.MaxValue, so that bolt governs instead of causing a
            // division by zero.
            var (appliedForce, capacityResult) = new[] { (bolts: model.FlangePlate.BoltGroup.UpperBolts, ybar: model.FlangePlate.BoltGroup.UpperCentroid.Y), (bolts: model.FlangePlate.BoltGroup.LowerBolts, ybar: model.FlangePlate.BoltGroup.LowerCentroid.Y) }.Enumerate()
                                                                                                                                                                                            .SelectMany(pair => CalcBoltForces(l, pair.bolts, pair.ybar, plateTensionForce).Select(EvalBoltForce))
                                                                                                                                                                                            .MaxBy(i => i.capacity.Capacity.IsZero() ? double.MaxValue : i.force / i.capacity.Capacity);

            return new SpliceBoltShearBearingTear(l, model, appliedForce, capacityResult);
        }

        /// <summary>
        /// Each bolt group takes half of Fxu along X plus the full plate tension along Y, and ecc,
        /// the group centroid Y, turns the X load into a moment. Example: Fxu 40 and ecc 3 give a
        /// load X of 20 and a moment of −20 × 3 = −60.
        /// </summary>
        private static IEnumerable<ElasticEccentricBoltGroup.Result> CalcBoltForces(UltimateLoad l, IReadOnlyList<DesignBolt> bolts, double ecc, double plateTensionForce)
        {
            var load = new Core.Geometry.Vector3D(0.5 * l.Fxu, 0, 0);
            var appliedLoad = new Core.Geometry.Vector3D(0, plateTensionForce, 0);
            var moment = -1 * load.X * ecc;
            var results = ElasticEccentricBoltGroup.Calculate(bolts, load + appliedLoad, moment);

            return results;
        }

        /// <summary>
        /// Evaluates the plate block shear patterns and keeps the one with the highest applied to
        /// capacity ratio, labelled with its pattern name. The detailing zero is applied only after
        /// the governing pattern is chosen, so the selection itself uses real capacities.
        /// </summary>
        private static SpliceBlockShearRupture CalcSpliceBlockShearCapacity(UltimateLoad l, Model model, double plateTensionForce, bool detailingFails)
        {
            var (appliedForce, capacityResult)
                = GetBlockShearPatterns(0.5 * l.Fxu, plateTensionForce, model.FlangePlate)
                    .Select(i => (i.AppliedForce, capacity: Spec.BlockShearCapacity(model.FlangePlate.Fy, model.FlangePlate.Fu, model.FlangePlate.Thickness, model.FlangePlate.BoltGroup.Typical.Size, i).WithDetail(new TextDetail(i.PatternName))))
                    .MaxBy(i => i.capacity.Capacity.IsZero() ? double.MaxValue : i.AppliedForce / i.capacity.Capacity);

            return new SpliceBlockShearRupture(l, model, capacityResult.MapIf(detailingFails, FailedDetailing), appliedForce);
        }

        /// <summary>
        /// GetBlockShearInteractionPatterns yields only the pattern 1 and pattern 4 pair, so MaxBy
        /// over the sum of squared unity ratios has a single candidate. Any further pairs would be
        /// ranked by that interaction sum.
        /// </summary>
        private static SpliceBlockShearInteraction CalcSpliceBlockShearInteractionCapacity(UltimateLoad l, Model model, double plateTensionForce, bool detailingFails, double blockShearPhi)
        {
            CheckUnity Calc(Spec.BlockShearPattern p)
            {
                var capacity = Spec.BlockShearCapacity(model.FlangePlate.Fy, model.FlangePlate.Fu, model.FlangePlate.Thickness, model.FlangePlate.BoltGroup.Typical.Size, p)
                                   .MapIf(detailingFails, FailedDetailing);

                var cu = new CheckUnity(p.AppliedForce, blockShearPhi, capacity);

                // The details of each unity check are replaced by that pattern's unity ratio, its
                // demand Ru and the factored resistance phi × Rn, each labelled with the pattern
                // ID.
                var details = new Detail[] { new PhysicalDetail($"Pattern {p.PatternID} Unity", ETUnit.UNITLESS_UNIT, cu.Ratio),
                                             new PhysicalDetail($"Ru{p.PatternID}", ETUnit.FORCE_UNIT, p.AppliedForce),
                                             new PhysicalDetail($"ϕRn{p.PatternID}", ETUnit.FORCE_UNIT, blockShearPhi * capacity.Capacity) };

                return cu.WithReplacedDetails(details);
            }

            var (cuBsShear, cuBsTension) = GetBlockShearInteractionPatterns(0.5 * l.Fxu, plateTensionForce, model.FlangePlate).Select(patternPair => (Calc(patternPair.shearPattern), Calc(patternPair.tensionPattern)))
                                                .MaxBy(cuPair => Math.Pow(cuPair.Item1.Ratio, 2) + Math.Pow(cuPair.Item2.Ratio, 2));

            return new SpliceBlockShearInteraction(l, model, cuBsShear, cuBsTension);
        }

        /// <summary>
        /// Models the plate as a rectangle LengthX wide and Thickness deep, with the plate's Fy and
        /// Fu copied into a new steel material. It then takes the weak-axis yield moment capacity,
        /// with InnerRowOffset also passed to PlateMnYieldRectangle.
        /// </summary>
        private static SpliceFlexuralYield CalcSpliceFlexuralYield(UltimateLoad l, Model model, bool detailingFails)
        {
            var steelBuilder = new IXRARIX.Data.Materials.Steel().ToBuilder() as SteelBuilder;
            steelBuilder.Fy = model.FlangePlate.Fy;
            steelBuilder.Fu = model.FlangePlate.Fu;

            var plateShape = new SteelShape(new RectangleShape(model.FlangePlate.LengthX, model.FlangePlate.Thickness), steelBuilder.ToSteel());

            var momentCapacity = Spec.PlateMnYieldRectangle(plateShape, model.FlangePlate.BoltGroup.InnerRowOffset, isWeak: true)
                                          .MapIf(detailingFails, FailedDetailing);

            return new SpliceFlexuralYield(l, model, momentCapacity);
        }

        private static SpliceBoltPryout CalcSpliceBoltPryout(UltimateLoad l, Model model, double plateTensionForce, bool detailingFails)
        {
            var flange = model.FlangePlate;
            // lvDist is half of LengthY left after removing two inner-row offsets, e.g. LengthY 20
            // and offset 3 give 0.5 × (20 − 6) = 7; wvSpacing is the offset itself.
            var lvDist = 0.5 * (flange.LengthY - 2 * flange.BoltGroup.InnerRowOffset);
            var wvSpacing = flange.BoltGroup.InnerRowOffset;

            // Demand is the largest resultant bolt force across both groups divided by one bolt's
            // area, so it is a stress rather than a force; e.g. 30 over an area of 0.6 gives 50.
            var demandForce = (new[] { (bolts: model.FlangePlate.BoltGroup.UpperBolts, ybar: model.FlangePlate.BoltGroup.UpperCentroid.Y), (bolts: model.FlangePlate.BoltGroup.LowerBolts, ybar: model.FlangePlate.BoltGroup.LowerCentroid.Y) }.Enumerate()
                                                    .SelectMany(pair => CalcBoltForces(l, pair.bolts, pair.ybar, plateTensionForce))
                                                    .Max(f => f.Fresultant.Length)) / flange.BoltGroup.Typical.Area;

            // The fourth argument is min(4·√(w² + w·min(lv, 1.25w)), LengthX/2). Example: w 3 and
            // lv 7 give min(7, 3.75) = 3.75, then √(9 + 11.25) = 4.5 and × 4 = 18. A 12 wide plate
            // then caps it at 6.
            var strength = Spec.BoltTensionPryoutStrength(lvDist, wvSpacing, flange.Thickness, Math.Min(4.0 * Math.Sqrt(wvSpacing * wvSpacing + wvSpacing * Math.Min(lvDist, 1.25 * wvSpacing)), 0.5 * flange.LengthX), flange.Fu, flange.BoltGroup.Typical, demandForce)
                               .MapIf(detailingFails, FailedDetailing);

            return new SpliceBoltPryout(l, model, strength);
        }

        /// <summary>
        /// Shares the column helper with the lower column check; only wantUpper differs, which
        /// selects the upper gauge, bolts, centroid and column.
        /// </summary>
        private static UpperColumnBoltShearBearingTear CalcUCBoltShearBearingTearCapacity(UltimateLoad l, Model model, double plateTensionForce, bool detailingFails)
        {
            var (appliedForce, capacityResult) = CalcColumnBoltShearBearingTearCapacity(l, model, plateTensionForce, detailingFails, wantUpper: true);

            return new UpperColumnBoltShearBearingTear(l, model, appliedForce, capacityResult);
        }

        private static UpperColumnBlockShearRupture CalcUCBlockShearCapacity(UltimateLoad l, Model model, double plateTensionForce, bool detailingFails)
        {
            // The helper returns the raw block shear strength; the detailing zero is applied here
            // so both column checks apply it the same way.
            var strength = CalcColumnBlockShearCapacity(model, plateTensionForce, wantUpperCol: true)
                               .MapIf(detailingFails, FailedDetailing);

            return new UpperColumnBlockShearRupture(l, model, strength, plateTensionForce);
        }

        private static LowerColumnBoltShearBearingTear CalcLCBoltShearBearingTearCapacity(UltimateLoad l, Model model, double plateTensionForce, bool detailingFails)
        {
            var (appliedForce, capacityResult) = CalcColumnBoltShearBearingTearCapacity(l, model, plateTensionForce, detailingFails, wantUpper: false);

            return new LowerColumnBoltShearBearingTear(l, model, appliedForce, capacityResult);
        }

        private static LowerColumnBlockShearRupture CalcLCBlockShearCapacity(UltimateLoad l, Model model, double plateTensionForce, bool detailingFails)
        {
            var strength = CalcColumnBlockShearCapacity(model, plateTensionForce, wantUpperCol: false)
                               .MapIf(detailingFails, FailedDetailing);

            return new LowerColumnBlockShearRupture(l, model, strength, plateTensionForce);
        }

        #region Helpers

        /// <summary>
        /// Builds shear, bearing and tearout capacities for one bolt. Each carries the other two's
        /// details and a reference naming it as the controlling mode, so whichever result
        /// Controlling returns still shows all three calculations. lc is the clear distance used
        /// only for tearout; shear uses one plane, and bearing and tearout one plate.
        /// </summary>
        private static SpecCapacity CalcBoltShearBearingTearCapacity(DesignBolt bolt, double lc, double tPlate, double fuPlate, bool detailingFails)
        {
            var boltShear = Spec.SingleBoltShearCapacity(bolt, planes: 1)
                                .WithReference("Bolt Shear Controls");
            var boltBearing = Spec.BoltHoleBearingCapacity(bolt, tPlate, fuPlate, considerDeformation: true, plateCount: 1)
                                  .WithReference("Bolt Bearing Controls");
            var boltTearout = Spec.BoltHoleTearoutCapacity(lc, tPlate, fuPlate, considerDeformation: true, plateCount: 1)
                                  .WithReference("Hole Tearout Controls");

            var capacityResult = new[] { boltShear.WithDetails(boltBearing.Details)
                                                  .WithDetails(boltTearout.Details),
                                         boltBearing.WithDetails(boltShear.Details)
                                                    .WithDetails(boltTearout.Details),
                                         boltTearout.WithDetails(boltShear.Details)
                                                    .WithDetails(boltBearing.Details) }
                                .Controlling()
                                .MapIf(detailingFails, FailedDetailing);

            return capacityResult;
        }

        /// <summary>
        /// Patterns 1 to 3 are loaded by fy and patterns 4 and 5 by fx, with the lengths
        /// tensionedDist and a1 trading roles between shear and tension; pattern 5 omits the edge
        /// distance. Example: LengthX 12 with gauges 6 and 5 gives a1 = 0.5 × (12 + 5) = 8.5 and a2
        /// = 0.5 × (12 − 6) = 3. Three rows at spacing 3 with edge distance 1.5 give a face of 6
        /// and a distance of 7.5.
        /// </summary>
        private static IEnumerable<Spec.BlockShearPattern> GetBlockShearPatterns(double fx, double fy, FlangePlate fp)
        {
            var maxGage = Math.Max(fp.BoltGroup.UpperGauge, fp.BoltGroup.LowerGauge);
            var minGage = Math.Min(fp.BoltGroup.UpperGauge, fp.BoltGroup.LowerGauge);
            var nRows = fp.BoltGroup.NRows;
            var a1 = 0.5 * (fp.LengthX + minGage);
            var a2 = 0.5 * (fp.LengthX - maxGage);
            var tensionedFace = (nRows - 1) * fp.BoltGroup.RowSpacing;
            var tensionedDist = tensionedFace + fp.BoltGroup.OuterRowEdgeDistance;

            yield return new Spec.BlockShearPattern(1, fy, nRows, tensionedDist, 1, 2, a1, 1, true);
            yield return new Spec.BlockShearPattern(2, fy, nRows, tensionedDist, 2, 2, minGage, 1, true);
            yield return new Spec.BlockShearPattern(3, fy, nRows, tensionedDist, 2, 1, a2, 2, true);
            yield return new Spec.BlockShearPattern(4, fx, 2, a1, 1, nRows, tensionedDist, 1, false);
            yield return new Spec.BlockShearPattern(5, fx, 2, a1, 2, nRows, tensionedFace, 1, false);
        }

        private static IEnumerable<(Spec.BlockShearPattern shearPattern, Spec.BlockShearPattern tensionPattern)> GetBlockShearInteractionPatterns(double fx, double fy, FlangePlate fp)
        {
            // Materialising the patterns once lets both lookups search the same list without
            // regenerating the sequence.
            var patterns = GetBlockShearPatterns(fx, fy, fp).Execute();
            yield return (patterns.FirstOrDefault(i => i.PatternID == 1), patterns.FirstOrDefault(i => i.PatternID == 4));
        }

        /// <summary>
        /// Models a block in the column flange with nRows bolts on two shear lines. Their length is
        /// (nRows − 1) spacings plus the inner row offset, and two tension lines run from each
        /// gauge line to the flange edge. Example: flange width 12 and gauge 5.5 give a2 = 0.5 ×
        /// (12 − 5.5) = 3.25.
        /// </summary>
        private static SpecCapacity CalcColumnBlockShearCapacity(Model model, double plateTensionForce, bool wantUpperCol)
        {
            var bg = model.FlangePlate.BoltGroup;
            var column = wantUpperCol ? model.UpperColumn : model.LowerColumn;
            var gauge = wantUpperCol ? bg.UpperGauge : bg.LowerGauge;

            var nRows = bg.NRows;
            var tensionedDist = (nRows - 1) * bg.RowSpacing + bg.InnerRowOffset;
            var a2 = 0.5 * (column.FlangeWidth - gauge);

            var pattern = new Spec.BlockShearPattern(patternID: 1, appliedForce: plateTensionForce, shearBoltsPerLine: nRows, tensionedDist, shearLines: 2, tensionBoltsPerLine: 1, tensionLengthPerLine: a2, tensionLines: 2, uniformTensionStress: true);
            var blockShearStrength = Spec.BlockShearCapacity(column.Fy, column.Fu, column.FlangeThickness, bg.Typical.Size, pattern);

            return blockShearStrength;
        }

        /// <summary>
        /// Uses the same eccentric bolt group analysis as the splice plate check, but for one group
        /// only. lc comes from a fixed geometric rule instead of a point search, and bearing uses
        /// the column flange thickness and Fu.
        /// </summary>
        private static (double appliedForce, SpecCapacity capacityResult) CalcColumnBoltShearBearingTearCapacity(UltimateLoad l, Model model, double plateTensionForce, bool detailingFails, bool wantUpper)
        {
            var bg = model.FlangePlate.BoltGroup;
            var holeDia = Spec.CalcStandardHoleDiameter(bg.Typical.Size, considerMaterialDamage: false);
            var gauge = wantUpper ? bg.UpperGauge : bg.LowerGauge;
            IReadOnlyList<DesignBolt> bolts = wantUpper ? bg.UpperBolts : bg.LowerBolts;
            var ybar = wantUpper ? bg.UpperCentroid.Y : bg.LowerCentroid.Y;
            var column = wantUpper ? model.UpperColumn : model.LowerColumn;

            (double force, SpecCapacity capacity) EvalBoltForce(ElasticEccentricBoltGroup.Result force)
            {
                SpecCapacity FindMinDist(DesignBolt bolt)
                {
                    // Bolts whose |Y| equals InnerRowOffset form the inner row and use the clear
                    // distance to Y = 0; other bolts use the clear gap to the adjacent row.
                    // Example: hole 1, offset 3 and spacing 3 give 2.5 for the inner row and 2
                    // otherwise.
                    var distToClosestPlateEdge = DoubleUtility.Equals(Math.Abs(bolt.Y), bg.InnerRowOffset) ? bg.InnerRowOffset - 0.5 * holeDia : (bg.RowSpacing - holeDia);
                    // Example: flange width 12, gauge 5.5 and hole 1 give 3.25 − 0.5 = 2.75. lc
                    // then takes the smaller of this and the plate distance.
                    var distToClosestColumnEdge = 0.5 * (column.FlangeWidth - gauge) - 0.5 * holeDia;

                    var lc = Math.Min(distToClosestPlateEdge, distToClosestColumnEdge);
                    return CalcBoltShearBearingTearCapacity(bolt, lc, column.FlangeThickness, column.Fu, detailingFails);
                }

                return (force.Fresultant.Length,
                        FindMinDist(force.Bolt).WithDetail(new TextDetail($"Location: {force.Bolt.Name}"))
                                               .WithDetail(new TextDetail($"Resultant Shear: {force.Fresultant.PrintVector()}"))
                                               .WithDetail(new TextDetail($"Direct Shear: {force.Fshear.PrintVector()}"))
                                               .WithDetail(new TextDetail($"Rotational Shear: {force.Fmoment.PrintVector()}")));
            }

            var result = CalcBoltForces(l, bolts, ybar, plateTensionForce).Select(EvalBoltForce)
                                                                          .MaxBy(i => i.capacity.Capacity.IsZero() ? double.MaxValue : i.force / i.capacity.Capacity);

            return result;
        }

        /// <summary>
        /// Keeps the unit, reference and details but sets the capacity to zero, so a failed
        /// detailing still shows every calculation in the output.
        /// </summary>
        private static SpecCapacity FailedDetailing(SpecCapacity sc) => new SpecCapacity(0, sc.Unit, sc.Reference).WithDetails(sc.Details);

        #endregion

        #endregion

    }
}
