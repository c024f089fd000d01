using System;
using System.Linq;
using System.Threading;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Pipeline;
using IXRARIX.Core.Units;
using IXRARIX.Design.Members.Wood;
using IXRARIX.Design.Results;
using IXRARIX.Design.Model;
using IXRARIX.Data.Materials;
using IXRARIX.VAConnect.Design.Wood;
using static IXRARIX.Core.Utility.MoreLinq;
using static IXRARIX.Core.Utility.FunctionalExtensions;
using CFactors = IXRARIX.VAConnect.Design.Wood.CFactors;

namespace IXRARIX.VAConnect.Wood.BoltedShear
{
	internal class DesignThread : ConnectionThread<DesignInput, DesignResult>
	{
		/// <summary>
		/// This is a lazily created singleton, and the constructor is private so that Instance is
		/// the only access.
		/// </summary>
		static Lazy<DesignThread> mInstance = new Lazy<DesignThread>(() => new DesignThread());

		public static DesignThread Instance => mInstance.Value;
		DesignThread()
		{
		}

		/// <summary>
		/// A pipeline error becomes a faulted DesignResult instead of throwing.
		/// </summary>
		protected override DesignResult MakeFaultedTask(PipelineError error)
		{
			return new DesignResult(error);
		}

		protected override DesignResult DoIt(DesignInput input, EventTaskProgress progress, CancellationToken cancel)
		{
			// Detailing is told the loading is skewed when the side member is skewed or when any
			// combination has both Fxu and Fyu nonzero.
			var detailing = new WBSDetailing(input.Model, input.Parameters, input.Model.SideMember.IsSkewed || input.DesignLoads.Any(l => !l.Fxu.IsZero() && !l.Fyu.IsZero()));
			
			// Detailing is evaluated once for the whole input, so a detailing failure zeroes the
			// tear-out capacities of every load combination.
			var designs = input.DesignLoads.Select(l => Check(input.Model, input.Parameters, l, detailing.DetailingStatus == WoodBaseDetailing.Status.Fail)).ToArray();
			
			return new DesignResult(new WBSDesignSet(detailing, designs));
		}

		static WBSDesign Check(Model model, CParameters parameters, DesignLoad l, bool detailingFails)
		{
			// I. Setup
			var loadSet = l.LoadSet;
			var loadCombo = l.LoadCombination;
			var loadKey = l.Key;

			var main = model.MainMember;
			var side = model.SideMember;

			IVector3D resultantLoad = WBSProject.GetResultantLoad(side.Centerline(), l.Fxu, l.Fyu);

			// CD depends only on the load case. It is built once per combination and shared by the
			// C factors and all the tear-out checks.
			var loadDurationFactor = new CFactorCalc("CD", LoadDuration.Cd(l.Case), "NDS 11.3.2").WithDetail($"Load Combination: {loadCombo}");

			// II. Calc Base Capacities
			double mainBearingLength = model.BoltBearingLength(true);
			double sideBearingLength = model.BoltBearingLength(false);
			// Both bearing lengths feed a single l/D value, which is shared by the main and side
			// geometry inputs.
			double lOverD = NDS.SpacingBetweenRowsLOverD(mainBearingLength, sideBearingLength, model.BoltGroup.Typical.Diameter);

			var mainInput = MakeInput(true, main, model.BoltGroup, mainBearingLength, lOverD);
			var sideInput = MakeInput(false, side, model.BoltGroup, sideBearingLength, lOverD);
			
			// The adjustment factors depend on the load direction, so they are recomputed for each
			// design load.
			var cFactors = AdjustmentFactors(mainInput, sideInput, parameters, loadDurationFactor, resultantLoad, l);

			// II.1 Yielding modes
			var modeI_Main =  new WBSModeI_Main(loadSet, loadCombo, loadKey, resultantLoad, cFactors, model);
			var modeI_Side =  new WBSModeI_Side(loadSet, loadCombo, loadKey, resultantLoad, cFactors, model);
			var modeII =      new WBSModeII(loadSet, loadCombo, loadKey, resultantLoad, cFactors, model);
			var modeIII_Main= new WBSModeIII_Main(loadSet, loadCombo, loadKey, resultantLoad, cFactors, model);
			var modeIII_Side= new WBSModeIII_Side(loadSet, loadCombo, loadKey, resultantLoad, cFactors, model);
			var modeIV =      new WBSModeIV(loadSet, loadCombo, loadKey, resultantLoad, cFactors, model);

			// III. Net Section Tension + Row Tear-Out for Main and Side Member
			var results = new[] 
			{ 
				(Main: true, Input: mainInput, Mtrl: main.Material, R: StressResultantLoad(resultantLoad, true, false)),
				(Main: false, Input: sideInput, Mtrl: side.Material, R: StressResultantLoad(resultantLoad, false, model.BoltGroup.Typical.IsDoubleShear)),
			}.Enumerate().Select(i =>
			{
				// Entry 0 is always the main member and entry 1 the side member. The WBSDesign
				// constructor below relies on that order when it reads results[0] and results[1].
				WBSNetSectionTension NT = CalcNetSectionCapacity(loadSet, loadCombo, loadKey, i.Main, i.Input, i.Mtrl, parameters, loadDurationFactor.Value, i.R, detailingFails);
				WBSRowTearout RT        = CalcRowTearout(loadSet, loadCombo, loadKey, i.Main, i.Input, i.Mtrl, parameters, loadDurationFactor.Value, i.R, detailingFails);
				WBSGroupTearout GT      = CalcGroupTearout(loadSet, loadCombo, loadKey, i.Main, i.Input, i.Mtrl, parameters, loadDurationFactor.Value, i.R, detailingFails);
				return (NT, RT, GT);
			}).ToList();

			return new WBSDesign(modeI_Main, modeI_Side, modeII, modeIII_Main, modeIII_Side, modeIV,
				results[0].NT, results[1].NT, results[0].RT, results[1].RT, results[0].GT, results[1].GT,
				// [REF: NDS 11.3.2]
				new WoodLoadDurationFactor(cFactors.CD),
				(ConnectionCFactor.CM, new WoodWetServiceFactor(cFactors.CM, "pack://application:,,,/VAConnect;component/Design/Wood/CFactors/Resources/WetServiceFactorLateral.png")),
				(ConnectionCFactor.Ct, new WoodTemperatureFactor(cFactors.Ct)),
				(ConnectionCFactor.Cg, new WoodGroupFactor(cFactors.Cg)),
				(ConnectionCFactor.Cdelta, new WoodGeometryFactor(cFactors.Cdelta)),
				(ConnectionCFactor.Ceg, new WoodEndGrainFactor(cFactors.Ceg)),
				(ConnectionCFactor.Cdi, new WoodDiaphragmFactor(cFactors.Cdi)),
				(ConnectionCFactor.Ctn, new WoodToeNailFactor(cFactors.Ctn)));
		}

		static CFactors AdjustmentFactors(NDS.GeometryInput mainInput, NDS.GeometryInput sideInput, CParameters parameters, CFactorCalc cd, IVector3D resultantLoad, DesignLoad l)
		{
			return new CFactors(
				cd,
				NDS.WetServiceFactor_Lateral(parameters, mainInput, sideInput, resultantLoad),
				NDS.TemperatureFactor(parameters),
				NDS.GroupActionFactor(mainInput, sideInput, parameters, resultantLoad).MapIf(!parameters.IsIgnoreOrOverride(ConnectionCFactor.Cg), c => c.WithDetail($"Load Key: {l.Key}").WithDetail($"Load Combination: {l.LoadCombination}").WithDetail($"Load Set: {l.LoadSet}")),
				CalcGeometryFactor(mainInput, sideInput, parameters, resultantLoad).MapIf(!parameters.IsIgnoreOrOverride(ConnectionCFactor.Cdelta), c => c.WithDetail($"Load Key: {l.Key}").WithDetail($"Load Combination: {l.LoadCombination}").WithDetail($"Load Set: {l.LoadSet}")),
				NDS.EndGrainFactor(parameters),
				NDS.DiaphragmFactor(parameters),
				NDS.ToeNailFactor(parameters));
		}

		static CFactorCalc CalcGeometryFactor(NDS.GeometryInput mainInput, NDS.GeometryInput sideInput, CParameters parameters, IVector3D resultantLoad)
		{
			var mainGeometryFactors = NDS.GeometryFactors(parameters, mainInput, resultantLoad);
			// The side member sees the reaction of the main member, so its geometry factors use
			// the negated load.
			var sideGeometryFactors = NDS.GeometryFactors(parameters, sideInput, resultantLoad.WithMultiply(-1d));

			// The factors are enumerated once here because they are used twice below, once for
			// MinBy and once for the detail list.
			var allGeometryFactors = mainGeometryFactors.Concat(sideGeometryFactors).Execute();
			// The governing CΔ is the smallest factor over both members. For example, 0.85 on the
			// main member and 0.92 on the side member gives a CΔ of 0.85.
			return allGeometryFactors.MinBy(f => f.Value).WithName("CΔ")
				.MapIf(!parameters.IsIgnoreOrOverride(ConnectionCFactor.Cdelta), c => c
					.WithDetail(NDS.GeometryFactorLoadingDetail(mainInput, resultantLoad))
					.WithDetail(NDS.GeometryFactorLoadingDetail(sideInput, resultantLoad.WithMultiply(-1d)))
					.WithDetails(allGeometryFactors.Select(f => f.FactorDetail)));
		}

		static NDS.GeometryInput MakeInput(bool isMain, Member m, WoodBoltGroup bg, double boltBearingLength, double lOverD) => new NDS.GeometryInput(isMain, m.FrontBoundary(), m.Centerline(), m.Thickness, boltBearingLength, lOverD, m.Material.E, m.Material is IGlulam, m.Material.IsSteel(), bg);

		/// <summary>
		/// The load one member carries: the side member the applied load (tension positive), shared
		/// by the two side members of a double-shear connection, and the main member its reaction.
		/// </summary>
		static IVector3D StressResultantLoad(IVector3D resultantLoad, bool isMain, bool isDoubleShear) => resultantLoad.WithMultiply((isMain ? -1d : 1d) / (isDoubleShear ? 2d : 1d));

		static WBSNetSectionTension CalcNetSectionCapacity(string loadSet, string loadCombo, int loadKey, bool isMain, NDS.GeometryInput input, Material material, CParameters parameters, double cd, IVector3D resultantLoad, bool detailingFails)
		{
			/* NOTE: This code is tied to the assumption that the bolted wood connection is a two-member
			 *       connection (cannot carry multiple member layers), with the main member being oriented
			 *       along the positive X direction in a project Plan view.
			 *       This means a positive (+X) demand will place the Net Section Tension along
			 *       a bolt line of the leftmost bolt.
			 *
			 *       Of the two members, the one with the highest bearing surface is defined as the 'main member'.
			 *       The one with the lowest bearing surface is defined as the side member.
			 */

			// input.Orientation is defined as the direction of principal grain. This is along the positive X axis.
			double demand = TensionDemand(input.Orientation, resultantLoad);
			// A null result from the NDS check means the limit state does not apply. It is then
			// reported as a zero-demand check rather than left null.
			var unit = NDS.CheckNetSectionTension(isMain, input, material, parameters, cd, demand)?
				.MapIf(SkewedLoading(input.Orientation, resultantLoad), c => c?.WithDetail(SkewedLoadWarning("Net Section Tension")))
				?? new CheckUnity(0, ETUnit.FORCE_UNIT, "NDS Appendix E.2", "The Net Section Tension Limit State does not apply");

			// Detailing failure keeps the demand and details but forces capacity to 0, so the
			// check always reports as failing instead of being dropped.
			var result = unit.MapIf(detailingFails, cu => new CheckUnity(cu.Demand, 0, cu.Unit, cu.SpecReference).WithDetails(cu.Details));

			return new WBSNetSectionTension(loadSet, loadCombo, loadKey, isMain, result, resultantLoad);
		}

		static WBSRowTearout CalcRowTearout(string loadSet, string loadCombo, int loadKey, bool isMain, NDS.GeometryInput input, Material material, CParameters parameters, double cd, IVector3D resultantLoad, bool detailingFails)
		{
			/* NOTE: This code is tied to the assumption that the bolted wood connection is a two-member
			 *       connection (cannot carry multiple member layers), with the main member being oriented
			 *       along the positive X direction in a project Plan view.
			 *       This means a negative (-X) demand will place the Row Tear-Out along a bolt line of the rightmost bolt.
			 *       For consistency, we negate the resultant load for row tear-out purposes.
			 *
			 *       Of the two members, the one with the highest bearing surface is defined as the 'main member'.
			 *       The one with the lowest bearing surface is defined as the side member.
			 */

			// input.Orientation is defined as the direction of principal grain. This is along the positive X axis.
			double demand = TensionDemand(input.Orientation, resultantLoad.WithMultiply(-1));
			// A null result means row tear-out does not apply, and it is replaced with a
			// zero-demand check.
			var unit = NDS.CheckRowTearoutCapacity(input, material, parameters, cd, demand)?
				.MapIf(SkewedLoading(input.Orientation, resultantLoad), c => c?.WithDetail(SkewedLoadWarning("Row Tear-Out")))
				?? new CheckUnity(0, ETUnit.FORCE_UNIT, "NDS Appendix E.3", "The Row Tear-Out Limit State does not apply");

			// Same rule as net section: failed detailing zeroes the row tear-out capacity while
			// the demand and details stay.
			var result = unit.MapIf(detailingFails, cu => new CheckUnity(cu.Demand, 0, cu.Unit, cu.SpecReference).WithDetails(cu.Details));

			return new WBSRowTearout(loadSet, loadCombo, loadKey, isMain, result, resultantLoad);
		}

		static WBSGroupTearout CalcGroupTearout(string loadSet, string loadCombo, int loadKey, bool isMain, NDS.GeometryInput input, Material material, CParameters parameters, double cd, IVector3D resultantLoad, bool detailingFails)
		{
			/* NOTE: This code is tied to the assumption that the bolted wood connection is a two-member
			 *       connection (cannot carry multiple member layers), with the main member being oriented
			 *       along the positive X direction in a project Plan view.
			 *       This means a negative (-X) demand will place the Group Tear-Out along a bolt line of the rightmost bolt.
			 *       For consistency, we negate the resultant load for group tear-out purposes.
			 *
			 *       Of the two members, the one with the highest bearing surface is defined as the 'main member'.
			 *       The one with the lowest bearing surface is defined as the side member.
			 */

			// input.Orientation is defined as the direction of principal grain. This is along the positive X axis.
			double demand = TensionDemand(input.Orientation, resultantLoad.WithMultiply(-1));
			// A null result means group tear-out does not apply, and it is replaced with a
			// zero-demand check.
			var unit = NDS.CheckGroupTearoutCapacity(input, material, parameters, cd, demand)?
				.MapIf(SkewedLoading(input.Orientation, resultantLoad), c => c?.WithDetail(SkewedLoadWarning("Group Tear-Out")))
				?? new CheckUnity(0, ETUnit.FORCE_UNIT, "NDS Appendix E.4", "The Group Tear-Out Limit State does not apply");

			// Same rule as net section: failed detailing zeroes the group tear-out capacity while
			// the demand and details stay.
			var result = unit.MapIf(detailingFails, cu => new CheckUnity(cu.Demand, 0, cu.Unit, cu.SpecReference).WithDetails(cu.Details));

			return new WBSGroupTearout(loadSet, loadCombo, loadKey, isMain, result, resultantLoad);
		}

		/// <summary>
		/// This is the signed component of the load along the grain. A load of 10 at 60° gives 5,
		/// and a load at more than 90° gives a negative demand.
		/// </summary>
		static double TensionDemand(IVector3D member, IVector3D resultantLoad)
		{
			double angle = member.Angle(resultantLoad);
			return resultantLoad.Length*Math.Cos(angle);
		}

		/// <summary>
		/// Loading counts as skewed once the load is not parallel to the grain within a tolerance
		/// of 0.05. Only the axial component is checked, so a warning detail is attached.
		/// </summary>
		static bool SkewedLoading(IVector3D memberOrientation, IVector3D resultantLoad) => !memberOrientation.IsParallel(resultantLoad, 0.05);
		static Detail SkewedLoadWarning(string checkTitle) => new TextDetail($"Warning: The influence of shear is not considered when calculating the {checkTitle} capacity.");
	}
}
