/*
 * BoltedFlangePlateProject is a connection project that starts from the preferred model, owns a
 * BFPPipeline and keeps the latest design result. Saving places the base data between two copies
 * of a version stamp, and loading checks the stamp on both sides. Limit state queries return empty
 * lists until a result is stored.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Pipeline;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Design;
using IXRARIX.Design.Results;
using IXRARIX.VAConnect.ShearTab;

namespace IXRARIX.VAConnect.BoltedFlangePlate
{
	public class BoltedFlangePlateProject : ConnectionProject, IBoltedFlangePlateProject
	{
		/// <summary>
		/// A new project holds the preferred model; its pipeline runs the design.
		/// </summary>
		public BoltedFlangePlateProject(Action<Change> analysisMessenger) : base(Model.Preferred(), analysisMessenger)
		{
			mPipeline = new BFPPipeline(this);
		}

		#region Saving/Loading

		/// <summary>
		/// Written both before and after the base data, so a read can detect a file that was cut
		/// short or misaligned.
		/// </summary>
		private const int cCurrentVersion = 20190121;

		public override void Write(BinaryWriter stream)
		{
			stream.Write(cCurrentVersion);
			base.Write(stream);
			stream.Write(cCurrentVersion);
		}

		/// <summary>
		/// Must mirror Write: check the version, then read the base data, then match the trailing
		/// stamp against the version that was read.
		/// </summary>
		public override string Read(BinaryReader stream)
		{
			var v = ReadFile.CheckVersion(stream, nameof(BoltedFlangePlateProject), cCurrentVersion);

			var ret = base.Read(stream);

			ReadFile.DoubleCheckVersion(stream, v);
			return ret;
		}

		protected override void WriteModel(BinaryWriter stream) => Model.ToBuilder().Write(stream);

		/// <summary>
		/// The model is read through a mutable builder and then frozen with ToImmutable.
		/// </summary>
		protected override IModel ReadModel(BinaryReader stream)
		{
			var b = new ModelBuilder();
			b.Read(stream);
			return b.ToImmutable();
		}

		#endregion

		/// <summary>
		/// Returns null if the stored model is not a Model.
		/// </summary>
		public Model Model => mModel as Model;

		public override UILoad UILoadFactory(ConnectionLoad l, ConnectionServiceCase s) => new UIReaction(l, s);

		protected override XMLReader GetReader(string path) => new BoltedFlangePlateXML(path, mLoadManager);

		/// <summary>
		/// Results are cleared before the pipeline restarts, so checks from an earlier model are
		/// not shown while the new run is in progress.
		/// </summary>
		public override void RestartAllWork()
		{
			DeleteAllResults();
			mPipeline.StartAtBegining();
		}

		protected override void DeleteAllResults()
		{
			mChecks = null;
		}

		#region Interface

		public string SteelSpec => "AISC 360-22";

		public CheckSet Checks => mChecks?.Checks;

		/// <summary>
		/// Lists only the limit states marked Applies, or an empty list when no checks exist yet.
		/// </summary>
		public override IReadOnlyList<BaseLS> ApplicableFlatLimitStates() => Checks?.LimitStates
			.Where(ls => ls.Applies)
			.ToList() ?? new List<BaseLS>();

		public override IReadOnlyList<IReadOnlyList<BaseLS>> LimitStateGroups() =>
			Checks?.Groups() ?? new List<List<BaseLS>>();

		#endregion

		#region Design

		internal DesignInput DesignInput() => new DesignInput(Model, mLoadManager.DesignLoads);

		/// <summary>
		/// DeleteAllResults is passed so that TaskDone can clear the stored checks.
		/// </summary>
		internal void DesignDone(DesignResult result) => TaskDone(ref mChecks, result, DeleteAllResults);

		#endregion

		#region Properties

		public override IEventTaskProgress Progress => mPipeline.ProgressReporter;

		#endregion

		#region Fields

		private readonly BFPPipeline mPipeline;

		private DesignResult mChecks;

		#endregion
	}
}
