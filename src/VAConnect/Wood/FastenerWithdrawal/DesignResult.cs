/*
 * Runs the wood fastener withdrawal check and wraps its outcome for the pipeline.
 * DesignThread.DoIt builds the detailing once from the model, then calls Check for each design
 * load. Check derives a load duration factor from that load's combination cases and builds
 * separate C-factor sets for the withdrawal and pull-through limit states. It then computes both
 * capacities and packs them, with display factor objects, into one FWDesign per load. DesignResult
 * holds either the resulting FWDesignSet or a pipeline error, and WithLog returns a copy with a
 * log attached.
 */
using System;
using System.Linq;
using IXRARIX.Core.Pipeline;
using IXRARIX.Core.Utility;
using IXRARIX.Design;
using IXRARIX.Design.Model;
using static IXRARIX.VAConnect.Design.Wood.NDS;
using IXRARIX.Design.Results;
using IXRARIX.VAConnect.Design.Wood;
using IXRARIX.Core.Geometry;
using IXRARIX.Data.Materials;

namespace IXRARIX.VAConnect.Wood.FastenerWithdrawal
{
   /// <summary>
   /// Holds either a finished design set or a pipeline error, never both; the error constructor
   /// leaves Design null, so readers should check TaskInfo first.
   /// </summary>
   internal class DesignResult : IPipelineResult
   {
      readonly FWDesignSet mDesign;

      readonly TaskInfo cTaskInfo;
      public TaskInfo TaskInfo => cTaskInfo;

      public DesignResult(PipelineError error)
      {
         Debugging.AssertObject(error, "error sent to DesignResult");

         mDesign = null;
         cTaskInfo = new TaskInfo(error);
      }

      public DesignResult(FWDesignSet design)
      {
         Debugging.AssertObject(design, "design sent to DesignResult");

         mDesign = design;
         cTaskInfo = TaskInfo.Default;
      }

      /// <summary>
      /// Used only by WithLog: keeps the same design and replaces the task info with one that
      /// carries the log.
      /// </summary>
      DesignResult(DesignResult toCopy, PipelineLog log)
      {
         mDesign = toCopy.Design;
         cTaskInfo = toCopy.TaskInfo.WithLog(log);
      }

      public FWDesignSet Design => mDesign;

      /// <summary>
      /// Returns a new result instead of changing this one, because every field is readonly.
      /// </summary>
      public IPipelineResult WithLog(PipelineLog log)
      {
         return new DesignResult(this, log);
      }
   }

   class DesignThread : ConnectionThread<DesignInput, DesignResult>
   {
      #region Singleton Pattern

      /// <summary>
      /// Lazy builds the one thread instance on first use of Instance; the private constructor
      /// blocks any other instance.
      /// </summary>
      static Lazy<DesignThread> mInstance = new Lazy<DesignThread>(() => new DesignThread());

      public static DesignThread Instance => mInstance.Value;

      #endregion   // Singleton Pattern
      DesignThread() { }

      #region Providers

      protected override DesignResult MakeFaultedTask(PipelineError error)
      {
         return new DesignResult(error);
      }

      protected override DesignResult DoIt(DesignInput input, EventTaskProgress progress, System.Threading.CancellationToken cancel)
      {
         // Detailing is built once per run and shared by every load; a failed detailing status is
         // passed to each load's check.
         var detailing = new FWDetailing(input.Model);
         FWDesign[] design = input.DesignLoads.Select(
            l => Check(input.Model, input.Parameters, l,
            detailing.DetailingStatus == WoodBaseDetailing.Status.Fail
            )).ToArray();

         return new DesignResult(new FWDesignSet(detailing, design));
      }

      static FWDesign Check(Model model, CParameters parameters, DesignLoad l, bool detailingFails)
      {
         string loadSet = l.LoadSet;
         string loadCombo = l.LoadCombination;
         int loadKey = l.Key;
         double demand = l.Fxu;

         // One CD object, taken from this load's combination cases, is shared by the withdrawal
         // and pull-through factor sets, so both limit states use the same duration factor.
         var cd = new CFactorCalc("CD", IXRARIX.Design.Members.Wood.LoadDuration.Cd(l.Case), "NDS 11.3.2").WithDetail("Load Combination: " + loadCombo);
         // The end-grain flag is the negation of FastenerInSideGrain: a fastener not in side grain
         // is treated as in end grain.
         var cFactorsWithdrawal = WithdrawalAdjustmentFactors(model.Fastener.Type, parameters, cd, !model.MainMember.FastenerInSideGrain);
         var cFactorsPullThrough = PullThroughAdjustmentFactors(model.Fastener.Type, parameters, cd);
         // Withdrawal is checked in the main member using the fastener penetration; pull-through
         // is checked in the side member, and only withdrawal is zeroed by failed detailing.
         FWWithdrawal wd = CalcWithdrawalCapacity(loadSet, loadCombo, loadKey, demand, model.MainMember, model.Fastener, model.FastenerPenetration(), cFactorsWithdrawal, detailingFails);
         FWPullThrough pt = CalcPullThroughCapacity(loadSet, loadCombo, loadKey, demand, model.SideMember, model.Fastener, cFactorsPullThrough);


         var cLoadFactor = new WoodLoadDurationFactor(cFactorsWithdrawal.CD);
         var cWetFactor = new WoodWetServiceFactor(cFactorsWithdrawal.CM, "pack://application:,,,/VAConnect;component/Design/Wood/CFactors/Resources/WetServiceFactorWithdrawal.png");
         // Wet service is kept as two separate factors, keyed CM and CM2 below, because the
         // withdrawal and pull-through sets each compute their own CM.
         var cWetFactorPT = new WoodWetServiceFactor(cFactorsPullThrough.CM, "pack://application:,,,/VAConnect;component/Design/Wood/CFactors/Resources/WetServiceFactorPullThrough.png");
         var cTempFactor = new WoodTemperatureFactor(cFactorsWithdrawal.Ct);
         var cEGFactor = new WoodEndGrainFactor(cFactorsWithdrawal.Ceg);
         var cToenailFactor = new WoodToeNailFactor(cFactorsWithdrawal.Ctn);

         // The factors are stored in a dictionary keyed by ConnectionCFactor, so their order here
         // does not matter, but a repeated key would make the FWDesign constructor throw.
         return new FWDesign(wd,
            pt,
            cLoadFactor,
            new (ConnectionCFactor, WoodBaseFactor)[]
            {
               (ConnectionCFactor.CM, cWetFactor),
               (ConnectionCFactor.CM2, cWetFactorPT),
               (ConnectionCFactor.Ct, cTempFactor),
               (ConnectionCFactor.Ceg, cEGFactor),
               (ConnectionCFactor.Ctn, cToenailFactor)
            });
      }
      #endregion
      #region C-Factors

      /// <summary>
      /// The withdrawal set carries five factors: CD, CM, Ct, Ceg and Ctn.
      /// </summary>
      static CFactorsWithdrawal WithdrawalAdjustmentFactors(WithdrawalType type, CParameters parameters, CFactorCalc cd, bool fastenerInEndGrain)
      {
         return new CFactorsWithdrawal(
            cd,
            WetServiceFactor_Withdrawal(parameters, type).WithDetail("*Withdrawal limit state"),
            TemperatureFactor(parameters),
            EndGrainFactor(type, parameters, fastenerInEndGrain),
            ToeNailFactor(parameters, type)
         );
      }

      /// <summary>
      /// The pull-through set carries only CD, CM and Ct; end-grain and toe-nail factors do not
      /// enter this limit state.
      /// </summary>
      static CFactorsPullThrough PullThroughAdjustmentFactors(WithdrawalType type, CParameters parameters, CFactorCalc cd)
      {
         return new CFactorsPullThrough
         (
            cd,
            WetServiceFactor_PullThrough(parameters, type).WithDetail("*Pull-Through limit state"),
            TemperatureFactor(parameters)
         );
      }

      #endregion   // C-Factors

      static FWWithdrawal CalcWithdrawalCapacity(string loadSet, string loadCombo, int loadKey, double demand, WithdrawalMember main, WithdrawalFastener fastener, double pt, CFactorsWithdrawal cFactors, bool detailingFails)
      {
         Debugging.AssertCondition(main.Material.IsWood(), "Expecting a wood main material in CalcWithdrawalCapacity");
         // When the NDS formula returns null, a message-only capacity marks the limit state as not
         // applicable. When detailing fails, the capacity becomes zero, keeping its unit,
         // reference and details.
         SpecCapacity capacity = (NDS.FastenerWithdrawal(((IWood)main.Material).SpecificGravity(), fastener.Type, fastener.Diameter, pt, fastener.Uncoated)
            ?? new SpecCapacity("The Withdrawal Limit State does not apply", Core.Units.ETUnit.FORCE_UNIT, WithdrawalRef))
            .MapIf(detailingFails, sc => new SpecCapacity(0, sc.Unit, sc.Reference).WithDetails(sc.Details));

         return new FWWithdrawal(loadSet, loadCombo, loadKey, demand, cFactors, capacity, fastener.Type);
      }

      static FWPullThrough CalcPullThroughCapacity(string loadSet, string loadCombo, int loadKey, double demand, WithdrawalMember side, WithdrawalFastener fastener, CFactorsPullThrough cFactors)
      {
         Debugging.AssertCondition(side.Material.IsSteel() || side.Material.IsWood(), "Expecting a steel or wood side material");

         // A steel side member passes a null specific gravity. A null result again becomes a
         // not-applicable capacity.
         SpecCapacity capacity = FastenerHeadPullThrough(side.Material.IsSteel() ? default(double?) : ((IWood)side.Material).SpecificGravity(), side.Thickness, fastener.Type, fastener.HeadDiameter)
            ?? new SpecCapacity("The Pull-Through Limit State does not apply", Core.Units.ETUnit.FORCE_UNIT, PullThroughRef);

         return new FWPullThrough(loadSet, loadCombo, loadKey, demand, cFactors, capacity);
      }
   }
}
