using System.Collections.Generic;
using System.IO;
using System.Linq;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;

namespace IXRARIX.VAConnect.BeamOverHSS;

/// <summary>
/// A BeamOverHSS Standard Project. Immutable.
/// </summary>
public class BOHProject : ConnectionProject, IProject, IReadOnlyConnectionProject
{
    /// <summary>
    /// mDesign is reset to null when results are deleted or the input changes; it is not immutable.
    /// </summary>
    private readonly BOHPipeline mPipeline;
    private DesignResult? mDesign;

    /// <summary>
    /// A new project holds the preferred model; its pipeline runs the design.
    /// </summary>
    public BOHProject(System.Action<Change> analysisMessenger) : base(Model.Preferred(), analysisMessenger)
    {
        mPipeline = new BOHPipeline(this);
    }

    #region Saving 

    public override void Write(BinaryWriter stream)
    {
        // The same tag is written before and after the base data, so Read can detect a file that
        // is truncated or out of step.
        stream.Write(20220823);

        base.Write(stream);

        stream.Write(20220823);
    }

    public override string Read(BinaryReader stream)
    {
        // The tag passed here must match the one Write uses, or saved projects will no longer
        // load.
        int version = ReadFile.CheckVersion(stream, "BOHProject", 20220823);

        string message = base.Read(stream);

        // Checks the trailing tag after the base data has been read.
        ReadFile.DoubleCheckVersion(stream, version);

        return message;
    }
    #endregion

    #region ConnectionProject overrides

    protected override void WriteModel(BinaryWriter stream)
    {
        Model.ToBuilder().Write(stream);
    }

    protected override IModel ReadModel(BinaryReader stream)
    {
        // Reads into a mutable builder, then freezes it into an immutable model.
        return new ModelBuilder().Tee(m => m.Read(stream)).ToImmutable();
    }

    public override UILoad UILoadFactory(ConnectionLoad l, ConnectionServiceCase s)
    {
        return new UIBOHReaction(l, s);
    }

    /// <summary>
    /// Get the applicable limit states.
    /// </summary>
    /// <returns></returns>
    public override IReadOnlyList<BaseLS> ApplicableFlatLimitStates()
    {
        // With no successful design this returns an empty list, never null.
        return DesignSet?.LimitStates.Where(ls => ls.Applies).ToList() ?? new List<BaseLS>();
    }

    /// <summary>
    /// Get the checks grouped by load section
    /// </summary>
    /// <returns></returns>
    public override IReadOnlyList<IReadOnlyList<BaseLS>> LimitStateGroups()
    {
        // Return the design checks.
        return DesignSet?.Groups() ?? new List<List<BaseLS>>();
    }

    protected override void DeleteAllResults()
    {
        mDesign = null;
    }

    /// <summary>
    /// InputChanged, so delete the design, and start the pipeline from the beginning.
    /// </summary>
    public override void RestartAllWork()
    {
        DeleteAllResults();
        // Results are cleared before the pipeline restarts, so no one sees a result from the old
        // input during the new run.
        mPipeline.StartAtBegining();
    }
    #endregion
    protected override XMLReader GetReader(string path)
    {
        return new BOHXML(path, mLoadManager);
    }

    #region for pipeline

    /// <summary>
    /// Get the input needed for a design.
    /// </summary>
    internal DesignInput DesignInput()
    {
        return new DesignInput(Model, this.LoadManager.DesignLoads);
    }

    /// <summary>
    /// A design is done, but check the log first.
    /// </summary>
    internal void DesignDone(DesignResult result)
    {
        // Passes DeleteAllResults so that TaskDone can clear results, depending on the result's
        // log.
        TaskDone(ref mDesign, result, DeleteAllResults);
    }

    #endregion
    #region IConnectionProject
    /// <summary>
    /// Get the model in this project.
    /// </summary>
    public Model Model => mModel as Model;

    /// <summary>
    /// Get the design result, Null of the design hasn't run successfully.
    /// </summary>
    public BOHDesignSet? DesignSet => mDesign?.Design;

    /// <summary>
    /// Return the design standard.
    /// </summary>
    public string SteelSpec => "AISC Design Guide 24";

    public override IEventTaskProgress Progress => mPipeline.ProgressReporter;

    #endregion
        
}
