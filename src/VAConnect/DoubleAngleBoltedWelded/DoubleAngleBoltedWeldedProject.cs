/*
 * Connects the double-angle connection model to the generic project. It saves and loads the model
 * with version markers, builds the load UI and XML reader, and runs design through its pipeline.
 * The pipeline takes a snapshot from DesignInput, and DesignDone stores the result that DesignSet
 * and the limit-state queries read.
 */
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Pipeline;
using IXRARIX.Core.Utility;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.VAConnect.DoubleAngleBoltedWelded
{
  public class DoubleAngleBoltedWeldedProject : ConnectionProject, IDoubleAngleBoltedWeldedProject
  {
    private readonly DABWPipeline mPipeline;
    private DesignResult mDesign;

    /// <summary>
    /// A new project holds the preferred model; its pipeline runs the design.
    /// </summary>
    public DoubleAngleBoltedWeldedProject(Action<Change> analysisMessenger) : base(Model.Preferred(), analysisMessenger)
    {
      mPipeline = new DABWPipeline(this);
    }

    public override void Write(System.IO.BinaryWriter stream)
    {
      // The same marker is written before and after the base data, so Read can check the version
      // at both ends.
      stream.Write(20240311); // File Version
      base.Write(stream);
      stream.Write(20240311);
    }

    public override string Read(System.IO.BinaryReader stream)
    {
      int version = ReadFile.CheckVersion(stream, nameof(DoubleAngleBoltedWeldedProject), 20240311);
      string result = base.Read(stream);
      ReadFile.DoubleCheckVersion(stream, version);
      
      return result;
    }

    protected override void WriteModel(System.IO.BinaryWriter stream)
    {
      // The model is saved through its builder, and ReadModel rebuilds an immutable model the same
      // way.
      this.Model.ToBuilder().Write(stream);
    }

    protected override IModel ReadModel(System.IO.BinaryReader stream)
    {
      ModelBuilder builder = new ModelBuilder();
      builder.Read(stream);
      return builder.ToImmutable();
    }

    /// <summary>
    /// Yields null if the stored model is not this connection's Model type.
    /// </summary>
    public new Model Model { get { return this.mModel as Model; } }

    public override UILoad UILoadFactory(ConnectionLoad load, ConnectionServiceCase sc)
    {
      return new UIReaction(load, sc);
    }

    protected override XMLReader GetReader(string path)
    {
      return new DoubleAngleBoltedWeldedXML(path, this.mLoadManager);
    }

    public override void RestartAllWork()
    {
      // Old results are cleared before the pipeline restarts, so DesignSet is null until a new
      // design is stored.
      DeleteAllResults();
      this.mPipeline.StartAtBegining();
    }
    protected override void DeleteAllResults()
    {
      this.mDesign = null;
    }

    public string SteelSpec { get { return "AISC 360-22"; } }

    public CheckSet DesignSet { get { return this.mDesign?.Design; } }

    public override IReadOnlyList<BaseLS> ApplicableFlatLimitStates()
    {
      // Returns an empty list rather than null when no design exists, and keeps only limit states
      // whose Applies is true.
      return this.DesignSet?.LimitStates.Where(ls => ls.Applies).ToList() ?? new List<BaseLS>();
    }

    public override IReadOnlyList<IReadOnlyList<BaseLS>> LimitStateGroups()
    {
      return this.DesignSet?.Groups() ?? new List<List<BaseLS>>();
    }

    internal DesignInput DesignInput()
    {
      return new DesignInput(this.Model, this.LoadManager.DesignLoads);
    }

    internal void DesignDone(DesignResult result)
    {
      // Hands the result to TaskDone along with DeleteAllResults, which clears the stored design.
      this.TaskDone(ref this.mDesign, result, DeleteAllResults);
    }

    public override IEventTaskProgress Progress { get { return this.mPipeline.ProgressReporter; } }
  }
}
