using System;
using System.Collections.Generic;
using System.Threading;
using IXRARIX.Core.Utility;

namespace IXRARIX.VAConnect.Validation
{
  /// <summary>
  /// "Analyze": runs the analysis and design of the open project again and waits until they are
  /// done; a stage that ends with an error fails the step.
  /// </summary>
  public class AnalyzeAction : UI.Validation.SynchronousActionCommand
  {
    /// <inheritdoc />
    public AnalyzeAction() : base("Analyze") { }

    /// <inheritdoc />
    protected override string Validate(IReadOnlyList<string> tokens)
    {
      var initialCheck = CheckNumberOfTokens(tokens, 1);
      if (initialCheck != null)
      {
        return Fail(initialCheck);
      }
      if (!(VAC.Controller.Project is ConnectionProject project))
      {
        return Fail("No project is open.");
      }

      // Each stage broadcasts AnalysisDone with its error, if any; the progress is cleared when
      // the last stage has ended.
      string error = null;
      EventHandler<Change> onChange = (s, change) =>
      {
        if (change.Type == ChangeType.AnalysisDone && change.HasError) error = change.ErrorMsg;
      };
      using (var done = new ManualResetEventSlim())
      {
        EventHandler<ProgressEventArgs> onProgress = (s, e) =>
        {
          if (project.Progress.ProgressMessage == null) done.Set();
        };
        ValidationUI.Instance.MessageEvent += onChange;
        project.Progress.ProgressEvent += onProgress;
        try
        {
          project.RestartAllWork();
          done.Wait();
        }
        finally
        {
          project.Progress.ProgressEvent -= onProgress;
          ValidationUI.Instance.MessageEvent -= onChange;
        }
      }
      return error == null ? null : Fail(error);
    }
  }
}
