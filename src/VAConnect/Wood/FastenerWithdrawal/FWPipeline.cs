/*
 * Pipeline for one fastener withdrawal project: its design step runs the shared DesignThread on
 * the project's design input and passes the result to DesignDone.
 */
using System.Threading.Tasks;
using IXRARIX.Core.Pipeline;

namespace IXRARIX.VAConnect.Wood.FastenerWithdrawal
{
   class FWPipeline : Pipeline
   {
      readonly FWProject mProject;

      public FWPipeline(FWProject project)
      {
         mProject = project;
      }

      protected override Task<bool> Design(System.Threading.CancellationTokenSource source)
      {
         return Run<DesignInput, DesignResult>(DesignThread.Instance, "Wood Fastener Withdrawal Design", mProject.DesignInput, mProject.DesignDone, source);
      }
   }
}
