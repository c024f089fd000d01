/*
 * Single shared worker that turns base plate analysis results into design checks. For each plate
 * result it builds plate bending and concrete bearing limit states. It then adds plate detailing
 * and closes the plate set. For anchorage, FEA input gets only a message. Otherwise each anchor
 * result is mapped into an anchor problem and checked for tension, shear in X and Y, and their
 * interaction. An error in any anchorage design returns an error result and drops the plate set.
 */
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Pipeline;
using IXRARIX.Core.Utility;
using IXRARIX.Data.Load;
using System;
using System.Linq;

namespace IXRARIX.VAConnect.BasePlate
{
	public class DesignThread : ConnectionThread<DesignInput, DesignResult>
	{
		static Lazy<DesignThread> mInstance = new Lazy<DesignThread>(() => new DesignThread());

		public static DesignThread Instance { get { return mInstance.Value; } }

		private DesignThread()
		{
		}

		protected override DesignResult MakeFaultedTask(PipelineError error)
		{
			return new DesignResult(error);
		}

		protected override DesignResult DoIt(DesignInput input, EventTaskProgress progress, System.Threading.CancellationToken cancel)
		{
			var model = input.Model;
			// A2 is the largest area of the plate that fits within the support boundary. With
			// grout the support boundary is the plate itself, so A2 equals the plate area.
			IPolygon3D boundary = model.PedestalBoundary;
			if (model.Pedestal.HasGrout)
				boundary = model.PlateBoundary;
			IPolygon3D whole = model.PlateBoundary;
			double A2 = ConcreteBearingLS.LargestBoundedArea(whole, boundary);
			double A1 = whole.Area;

			BasePlateDesignSet set = new BasePlateDesignSet();

			foreach (var result in input.BPAnalysis)
			{
				var ls = result.Reaction.LoadCombination;
				var loadSet = result.Reaction.LoadSet;
				var loadCaseKey = result.Reaction.Key;
				// Thickness and Fy come from the model, so every load is checked against the same
				// plate.
				double t = model.BasePlate.Thickness;
				double Fy = model.BasePlate.Fy;
				double Mu = result.MuPlate;
				double phi = 1.0;

				PlateBendingLS platebending = new PlateBendingLS(Fy, t, phi, Mu, loadSet, ls, loadCaseKey);
				// The bearing check uses the analysis bearing stress Fpu as its demand.
				double P = result.Fpu;

				ConcreteBearingLS concrete = new ConcreteBearingLS(model.Pedestal.EffectiveSupportStrength,
					A1, A2, P, loadSet, ls, loadCaseKey);

				set.Add(new BasePlateDesign(result, concrete, platebending));
			}

			// Detailing is set once, after the per-load loop and before CloseDesignSet.
			set.BasePlateDetailing = new BasePlateDetailingLS(
				model.Bolts.Select(b => b.Location), model.Anchorage.Bolt,
				model.BasePlate.Thickness, model.Anchorage.EdgeX, model.Anchorage.EdgeY);

			set.CloseDesignSet();

			AnchorageDesignSet anchorageSet = new AnchorageDesignSet();

			if (input.FEA)
			{
				anchorageSet.FEAAnchorageDesignMessage = new FEAAnchorageDesignMessage();
			}
			else
			{
				foreach (var result in input.AnchorageAnalysis)
				{
					var anchorageDesign = PerformAnchorageDesignCalcs(input, result);
					// A null design means no bolt carried force under this load, so the load adds
					// no anchorage check.
					if (anchorageDesign != null)
					{
						// The first failing load returns an error result, and the plate design
						// already built is discarded.
						if (anchorageDesign.Error != null)
						{
							return new DesignResult(anchorageDesign.Error);
						}
						else
						{
							anchorageSet.Add(anchorageDesign);
						}
					}

				}

				// Anchorage detailing is built only on the non-FEA path, from the pedestal
				// boundary, bolt diameter and bolt locations.
				anchorageSet.AnchorageDetailing = new AnchorageDetailingLS(model.PedestalBoundary,
					model.Anchorage.Bolt.Diameter, model.Bolts.Select(b => b.Location), false);
			}
			anchorageSet.CloseDesignSet();

			return new DesignResult(set, anchorageSet);
		}

		/// <summary>
		/// Returns null when MapModel finds no loaded bolt; otherwise it runs only the checks whose
		/// summed load is present.
		/// </summary>
		private Return<AnchorageDesign> PerformAnchorageDesignCalcs(DesignInput input, IAnchorBoltAnalysisResult result)
		{
			var parameters = MapModel(input.Model, input.SDC, result);
			if (parameters == null) return null;

			AnchorageTensionDesign tensionDesign = null;

			// Tension is checked only when the summed vertical force is positive, so zero or
			// negative nZ leaves tensionDesign null.
			if (parameters.Load.nZ > 0)
				tensionDesign = AnchorProblemClass.CalculateTensionCapacity(parameters);

			AnchorageShearDesign shearDesignX = null;

			if (!parameters.Load.vX.IsZero())
				shearDesignX = AnchorProblemClass.CalculateShearCapacity(parameters, Cartesian.X);

			AnchorageShearDesign shearDesignY = null;
			if (!parameters.Load.vY.IsZero())
				shearDesignY = AnchorProblemClass.CalculateShearCapacity(parameters, Cartesian.Y);

			// The interaction check receives null for any check that was skipped.
			AnchorageInteractionLS interaction = AnchorProblemClass.InteractionCheck(tensionDesign, shearDesignX, shearDesignY, parameters.Load);

			return new AnchorageDesign(tensionDesign, shearDesignX, shearDesignY, interaction);
		}

		public static AnchorProblemParameters MapModel(Model model, SeismicDesignCategory sdc, IAnchorBoltAnalysisResult result)
		{
			AnchorGeometryClass geom = MapGeometry(model, result);
			if (geom == null)
				return null;
			return new AnchorProblemParameters(new AnchorACIDesignClass(),
				MapLoads(model, sdc, result), MapBolt(model), geom, MapConcrete(model));
		}

		/// <summary>
		/// Sorts bolts by the force components they carry. The same bolt can land in several lists,
		/// and bolt i is assumed to match boltID i in the result.
		/// </summary>
		private static AnchorGeometryClass MapGeometry(Model model, IAnchorBoltAnalysisResult result)
		{
			var bolts = model.Bolts;

			// sort of hack, but some bolts get designed in only X and some bolts get designed in only Y
			// so we split them based on the forces we find in the model fea results
			var xs = new System.Collections.Generic.List<AnchorGeometryBolt>();
			var ys = new System.Collections.Generic.List<AnchorGeometryBolt>();
			var tens = new System.Collections.Generic.List<AnchorGeometryBolt>();

			for (int i = 0; i < bolts.Count(); ++i)
			{
				if (!result.GetAnchorBoltForce(i, Cartesian.X).IsZero())
				{
					xs.Add(new AnchorGeometryBolt(bolts[i].Location, bolts[i].Name));
				}
				if (!result.GetAnchorBoltForce(i, Cartesian.Y).IsZero())
				{
					ys.Add(new AnchorGeometryBolt(bolts[i].Location, bolts[i].Name));
				}
				if (!result.GetAnchorBoltForce(i, Cartesian.Z).IsZero())
				{
					tens.Add(new AnchorGeometryBolt(bolts[i].Location, bolts[i].Name));
				}
			}

			// Returns null when no bolt carries force in any direction.
			if (!tens.Any() && !xs.Any() && !ys.Any())
			{
				return null;
			}

			return new AnchorGeometryClass(tens, xs,
				ys, model.PedestalBoundary, model.Pedestal.Thickness, true);
		}

		/// <summary>
		/// Group forces are the sums over all bolts. For example, four bolts each reporting X force
		/// 3 give vX = 12.
		/// </summary>
		private static AnchorLoadClass MapLoads(Model model, SeismicDesignCategory sdc, IAnchorBoltAnalysisResult result)
		{
			//SDC C/D/E/F
			bool bad = (sdc != SeismicDesignCategory.A) && (sdc != SeismicDesignCategory.B);

			AnchorLoadClass loads = new AnchorLoadClass(result.Reaction.LoadSet,
				result.Reaction.LoadCombination, result.Reaction.Key,
				result.Reaction.ContainsSeismic, bad);

			for (int i = 0; i < model.Bolts.Count; ++i)
			{
				loads.vX += result.GetAnchorBoltForce(i, Cartesian.X);
				loads.vY += result.GetAnchorBoltForce(i, Cartesian.Y);
				loads.nZ += result.GetAnchorBoltForce(i, Cartesian.Z);
			}

			return loads;
		}

		private static AnchorConcreteClass MapConcrete(Model model)
		{
			return new AnchorConcreteClass(model.Pedestal.FcConcrete,
				_t: model.Pedestal.Thickness, rvx: model.Anchorage.ShearReinforcing,
				rt: model.Anchorage.TensionReinforcing, _isUncracked: !model.Pedestal.IsCracked);
		}

		/// <summary>
		/// The bolt size enum is cast to an index. The welded plate thickness is zero unless the
		/// anchors are welded.
		/// </summary>
		private static AnchorBoltClass MapBolt(Model model)
		{
			AnchorBolt bolt = model.Anchorage.Bolt;

			return new AnchorBoltClass()
			{
				embedDepth = bolt.Embed,
				fu = bolt.Fu,
				fy = bolt.Fy,
				anchorsWelded = model.Anchorage.Welded,
				anchorType = bolt.AnchorType,
				nutType = bolt.NutType,
				groutPads = model.Pedestal.HasGrout,
				hookLength = bolt.HookLength,
				diameterIndex = (int)bolt.Size,
				ductileSteel = bolt.Ductile,
				WeldedPlateThickness = (model.Anchorage.Welded ? model.BasePlate.Thickness : 0)
			};
		}
	}
}
