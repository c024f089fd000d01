/*
 * DesignThread is a single, lazily created connection thread that turns a DesignInput into a
 * DesignResult. The input holds a model and a fixed snapshot of its ultimate loads. DoIt builds
 * one detailing for the model and one BEPDesign per load, in load order, through Check. Check
 * derives bolt row distances and plate dimensions, gets capacities from DG4 and hands them to the
 * fifteen check objects. A DesignResult holds either the design set or, through MakeFaultedTask, a
 * pipeline error, and WithLog returns a copy that also carries the log.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Threading;
using IXRARIX.Core.Pipeline;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Design.Results;

namespace IXRARIX.VAConnect.BoltedEndPlate
{
	/// <summary>
	/// Immutable pairing of the model with the loads to design for, built once per pipeline run.
	/// </summary>
	internal class DesignInput
	{
		public Model Model => mModel;

		public IReadOnlyList<UltimateLoad> DesignLoads => mDesignLoads;

		public DesignInput(Model model, IEnumerable<UltimateLoad> loads)
		{
			Debugging.AssertObject(model, nameof(model) + " sent to " + nameof(DesignInput));
			Debugging.AssertObject(loads, nameof(loads) + " sent to " + nameof(DesignInput));
			mModel = model;
			// ToImmutableArray copies the loads, so later changes to the caller's collection do
			// not reach a design already in progress.
			mDesignLoads = loads.ToImmutableArray();
		}

		private readonly Model mModel;
		private readonly IReadOnlyList<UltimateLoad> mDesignLoads;
	}

	/// <summary>
	/// Holds either a design set or an error, never both.
	/// </summary>
	internal class DesignResult : IPipelineResult
	{
		/// <summary>
		/// Faulted result: Design stays null and the error is carried in TaskInfo.
		/// </summary>
		public DesignResult(PipelineError error)
		{
			Debugging.AssertObject(error, nameof(error) + " sent to " + nameof(DesignResult));
			mDesign = null;
			mTaskInfo = new TaskInfo(error);
		}

		/// <summary>
		/// Successful result, with the default TaskInfo.
		/// </summary>
		public DesignResult(BEPDesignSet design)
		{
			Debugging.AssertObject(design, nameof(design) + " sent to " + nameof(DesignResult));
			mDesign = design;
			mTaskInfo = TaskInfo.Default;
		}

		/// <summary>
		/// Shares the same design set and adds the log to a copy of the task info, so the original
		/// result stays unchanged.
		/// </summary>
		private DesignResult(DesignResult toCopy, PipelineLog log)
		{
			mDesign = toCopy.Design;
			mTaskInfo = toCopy.TaskInfo.WithLog(log);
		}

		public BEPDesignSet Design => mDesign;

		public TaskInfo TaskInfo => mTaskInfo;

		public IPipelineResult WithLog(PipelineLog log) => new DesignResult(this, log);

		private readonly BEPDesignSet mDesign;
		private readonly TaskInfo mTaskInfo;
	}

	internal class DesignThread : ConnectionThread<DesignInput, DesignResult>
	{
		public static DesignThread Instance => mInstance.Value;

		/// <summary>
		/// Lazy&lt;T&gt; built with only a factory is thread-safe by default, so concurrent first
		/// calls to Instance still create only one thread object.
		/// </summary>
		private static readonly Lazy<DesignThread> mInstance = new Lazy<DesignThread>(() => new DesignThread());

		private DesignThread() { }

		protected override DesignResult MakeFaultedTask(PipelineError error) => new DesignResult(error);

		/// <summary>
		/// Each load is checked on its own against the same model. The detailing depends only on
		/// the model, so it is built once and shared by the whole set.
		/// </summary>
		protected override DesignResult DoIt(DesignInput input, EventTaskProgress progress, CancellationToken cancel)
		{
			var model = input.Model;
			var detailing = new BEPDetailing(model);

			// ToArray forces every check to run here, before the result is returned.
			var results = input.DesignLoads.Select(l => Check(l, model)).ToArray();

			return new DesignResult(new BEPDesignSet(detailing, results));
		}

		/// <summary>
		/// Computes every capacity for one load and wraps each one in its check. The noPryMoment
		/// capacity is reused by the end plate flexure, bolt tension rupture and column flange
		/// flexure checks.
		/// </summary>
		private static BEPDesign Check(UltimateLoad l, Model model)
		{
			// One value per distinct bolt Y, shifted by half of (beam depth minus flange
			// thickness). For example, depth 18 and flange 0.5 give an offset of 8.75, so a row at
			// Y = 2 becomes 10.75. The query is deferred and runs again each time a DG4 call
			// enumerates it.
			var rows = model.BoltGroup.Bolts
				.GroupBy(b => b.Y)
				.Select(b => b.Key + 0.5 * (model.Beam.Depth - model.Beam.FlangeThickness));

			// Half of (pitch minus beam flange thickness): pitch 4 and flange 0.5 give 1.75.
			var Pf = 0.5 * (model.BoltGroup.Pitch - model.Beam.FlangeThickness);
			// A missing row spacing counts as 0: extension 6 and Pf 1.75 give de = 4.25.
			var de = model.EndPlateExtension - Pf - model.BoltGroup.RowSpacing.GetValueOrDefault();

			var noPryMoment = NoPryMoment(model, rows); // DG 4 3.3.8.4.1
			var bendingStrength = EndPlateBendingStrength(model, Pf, de, rows); // DG 4 3.3.8.3.6
			var colFlangeFlexureStrength = ColumnFlangeBendingStrength(model, model.ColumnDesignData.HasContinuityPlates, Pf, rows); // DG 4 3.3.10.2.3
			var colYield = ColumnWebYieldStrength(model); // DG 4 3.3.10.4
			var colBuckling = ColumnWebBucklingStrength(model, l.Mzu); // DG 4 3.3.10.5
			var colCrippling = ColumnWebCripplingStrength(model, l.Mzu); // DG 4 3.3.10.6

			// The stiffener design force is given a column flange bending strength recomputed with
			// isStiffenedColumn false, whatever the model says about continuity plates. It also
			// gets fresh web yield, buckling and crippling checks built from the same capacities
			// as the checks listed above it.
			return new BEPDesign(
				new EndPlateFlexure(l, model, bendingStrength, noPryMoment),
				new EndPlateShearYield(l, model),
				new EndPlateShearRupture(l, model),
				new EndPlateBoltShearBearingTearout(l, model),
				new EndPlateStiffenerThickness(l, model),
				new EndPlateStiffenerWelds(l, model),
				new BoltTensionRupture(l, model, noPryMoment),
				new BeamFlangeWeld(l, model),
				new BeamWebWeld(l, model),
				new ColumnFlangeFlexure(l, model, colFlangeFlexureStrength, noPryMoment),
				new ColumnFlangeBoltShearBearingTearout(l, model),
				new ColumnWebYield(l, model, colYield),
				new ColumnWebBuckling(l, model, colBuckling),
				new ColumnWebCrippling(l, model, colCrippling),
				new ColumnStiffenerDesignForce(l, model, new ColumnFlangeFlexureStiffenerForce(l, model, ColumnFlangeBendingStrength(model, false, Pf, rows).WithReference("DG 4 Section 3.2.15")), new ColumnWebYield(l, model, colYield), new ColumnWebBuckling(l, model, colBuckling), new ColumnWebCrippling(l, model, colCrippling)));
		}

		#region Moment 

		/// <summary>
		/// DG 4 3.3.8.4.1
		/// </summary>
		private static SpecCapacity NoPryMoment(Model m, IEnumerable<double> hi) =>
			DG4.NoPryMoment(m.EndPlateConfiguration, m.BoltGroup.Typical, hi);

		#endregion

		#region Force

		/// <summary>
		/// DG 4 3.3.8.3.6
		/// </summary>
		private static SpecCapacity EndPlateBendingStrength(Model m, double pf, double de, IEnumerable<double> hi) =>
			DG4.EndPlateBendingStrength(m.EndPlateConfiguration, m.EndPlate.Fy, m.EndPlate.Thickness, m.BoltGroup.Gauge, m.EndPlate.LengthX, m.Beam.FlangeWidth, de, pf, pf, m.BoltGroup.RowSpacing, hi)
				.WithDetail("c", ETUnit.LENGTH_SMALL_UNIT, m.BoltGroup.Pitch);

		/// <summary>
		/// DG 4 3.3.10.2.3
		/// </summary>
		private static SpecCapacity ColumnFlangeBendingStrength(Model m, bool isStiffenedColumn, double ps, IEnumerable<double> hi) =>
			DG4.ColumnFlangeBendingStrength(m.EndPlateConfiguration, isStiffenedColumn, m.Column.Fy, m.Column.FlangeThickness, m.BoltGroup.Gauge, m.Column.FlangeWidth, m.BoltGroup.Pitch, ps, ps, m.BoltGroup.RowSpacing, hi);

		/// <summary>
		/// DG 4 3.3.10.4
		/// </summary>
		private static SpecCapacity ColumnWebYieldStrength(Model m) =>
			DG4.ColumnWebLocalYielding(m.Column.Fy, m.Column.Depth, m.Beam.Depth, m.EndPlate.Thickness, m.Column.WebThickness, CalcN(m.FlangeWeld, m.Beam.FlangeThickness), m.ColumnDesignData.DistToTopOfBeam, 0.5 * (m.Column.Depth - m.Column.TDimension));

		/// <summary>
		/// DG 4 3.3.10.5
		/// </summary>
		private static SpecCapacity ColumnWebBucklingStrength(Model m, double mu) =>
			DG4.ColumnWebCompressionBuckling(m.Column.Fy, m.Column.Depth, m.Column.WebThickness, m.Column.TDimension, DistanceToCompressionFlange(m.ColumnDesignData.DistToTopOfBeam, mu, m.Beam.Depth));

		/// <summary>
		/// DG 4 3.3.10.6
		/// </summary>
		private static SpecCapacity ColumnWebCripplingStrength(Model m, double mu) =>
			DG4.ColumnWebLocalCrippling(m.Column.Fy, m.Column.Depth, m.Column.FlangeThickness, m.Column.WebThickness, CalcN(m.FlangeWeld, m.Beam.FlangeThickness), DistanceToCompressionFlange(m.ColumnDesignData.DistToTopOfBeam, mu, m.Beam.Depth));

		/// <summary>
		/// A null distance passes through as null. A negative moment adds the beam depth: distance
		/// 10, depth 18 and mu = -50 give 28. A zero or positive moment returns the distance
		/// unchanged.
		/// </summary>
		private static double? DistanceToCompressionFlange(double? distanceToTOB, double mu, double beamDepth)
		{
			if (distanceToTOB.HasValue && mu < 0)
				return distanceToTOB.Value + beamDepth;
			return distanceToTOB;
		}


		/// <summary>
		/// Adds weld size to the beam flange thickness tfb, and the result is used by both column
		/// web yielding and crippling.
		/// </summary>
		private static double CalcN(Weld w, double tfb)
		{
			// Fillet weld: tfb 0.5 and size 0.25 give 0.5 + 0.7071 × 0.25 ≈ 0.677.
			if (!w.IsCJP)
				return tfb + System.Math.Sqrt(2) / 2 * w.Size;

			// CJP weld: two backing weld sizes are added, with a missing backing weld counted as
			// 0. For example, tfb 0.5 and backing 0.3125 give 1.125.
			return tfb + 2 * w.CJPBackingWeld.GetValueOrDefault();
		}

		#endregion
	}
}
