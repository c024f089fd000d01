/*
 * Holds one load's finite element result for a base plate: the largest plate moment and bearing
 * stress with their locations, the mesh counts, the column reaction and per-bolt vertical forces.
 * It serves as both the plate result and the anchor bolt result read by design. Its display
 * attributes label the properties, and Category puts them all under one heading.
 */
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using System;
using System.ComponentModel;

namespace IXRARIX.VAConnect.BasePlate
{
	public class BPResult : UIObject, IBPAnalysisResult, IAnchorBoltAnalysisResult
	{
		/// <summary>
		/// Vertical force for each bolt, indexed by bolt ID; its length is also the bolt count used
		/// to share the shear.
		/// </summary>
		private double[] mBolts;

		private readonly UltimateLoad mReaction;

		[Browsable(false)]
		public UltimateLoad Reaction { get { return mReaction; } }

		[DisplayName("Load Key")]
		public int LoadKey { get { return Reaction.Key; } }

		[DisplayName("Analysis Method")]
		[Browsable(false)]
		public string FEAMessage => "Finite Element Analysis";

		private readonly double mMuPlate;

		[DisplayName("Mu-plate")]
		[Units(ETUnit.LINEAR_MOMENT_UNIT)]
		[Format(ETUnitFormat.NICE_UNIT)]
		public double MuPlate { get { return mMuPlate; } }

		private readonly string mMuLocation;

		[DisplayName("Mu Location")]
		public string MuLocation { get { return mMuLocation; } }

		private readonly double mFpu;

		[Format(ETUnitFormat.NICE_UNIT)]
		[Units(ETUnit.STRESS_UNIT)]
		[DisplayName("Fpu")]
		public double Fpu { get { return mFpu; } }

		private readonly string mFpuLocation;

		[DisplayName("Fpu Location")]
		public string FpuLocation { get { return mFpuLocation; } }

		private readonly int mNodeCount;

		[DisplayName("Node Count")]
		public int NodeCount { get { return mNodeCount; } }

		private readonly int mPlateCount;

		[DisplayName("Plate Count")]
		public int PlateCount { get { return mPlateCount; } }

		public BPResult(int nodeCount, int plateCount, double mu, String muLocation, double fpu,
			String fpuLocation, UltimateLoad reaction, double[] bolts)
		{
			mNodeCount = nodeCount;
			mPlateCount = plateCount;
			mMuPlate = mu;
			mMuLocation = muLocation;
			mFpu = fpu;
			mFpuLocation = fpuLocation;
			mReaction = reaction;
			mBolts = bolts;
		}

		/// <summary>
		/// Shear is split evenly: with Fxu = 12 and four bolts, every bolt gets 3 whatever boltID
		/// is asked for. Only Z reads a bolt-specific value.
		/// </summary>
		public double GetAnchorBoltForce(int boltID, Cartesian direction)
		{
			switch (direction)
			{
				case Cartesian.X:
					return Reaction.Fxu / mBolts.Length;
				case Cartesian.Y:
					return Reaction.Fyu / mBolts.Length;
				case Cartesian.Z:
					return mBolts[boltID];
				default:
					// Any Cartesian value other than X, Y or Z throws.
					throw new IXRARIXException("Add a new Cartesian?");
			}
		}

		/// <summary>
		/// Every property returns the same category, whatever name is passed.
		/// </summary>
		public override String Category(String propertyName)
		{
			return "FEA Results";
		}
	}
}
