/*
 * Carries the model, seismic design category and analysis results into base plate design. The FEA
 * flag makes the design thread replace the per-load anchorage checks with a single FEA message.
 */
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.Data.Load;
using System.Collections.Generic;
using System.Collections.Immutable;

namespace IXRARIX.VAConnect.BasePlate
{
	public class DesignInput
	{
		private readonly Model mModel;

		public Model Model { get { return mModel; } }

		private readonly SeismicDesignCategory mSDC;

		public SeismicDesignCategory SDC { get { return mSDC; } }

		private readonly IReadOnlyList<IBPAnalysisResult> mBPAnalysis;

		public IReadOnlyList<IBPAnalysisResult> BPAnalysis { get { return mBPAnalysis; } }

		private readonly IReadOnlyList<IAnchorBoltAnalysisResult> mAnchorageAnalysis;

		public IReadOnlyList<IAnchorBoltAnalysisResult> AnchorageAnalysis { get { return mAnchorageAnalysis; } }

		private readonly bool mFEA;

		public bool FEA { get { return mFEA; } }

		public DesignInput(Model model, SeismicDesignCategory sDC,
			IEnumerable<IBPAnalysisResult> bPAnalysis,
			IEnumerable<IAnchorBoltAnalysisResult> anchorageAnalysis, bool fea)
		{
			Debugging.AssertObject(model, "model sent to DesignInput");
			Debugging.AssertObject(bPAnalysis, "bpAnalysis sent to DesignInput");
			Debugging.AssertObject(anchorageAnalysis, "anchorageAnalysis sent to DesignInput");

			mModel = model;
			mSDC = sDC;
			// Both result sequences are copied into immutable arrays, so the design reads a fixed
			// snapshot of the analysis output.
			mBPAnalysis = bPAnalysis.ToImmutableArray();
			mAnchorageAnalysis = anchorageAnalysis.ToImmutableArray();
			mFEA = fea;
		}
	}
}
