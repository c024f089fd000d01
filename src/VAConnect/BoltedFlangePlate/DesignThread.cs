/*
 * Designs a bolted flange plate connection load by load. For each ultimate load, the moment plus
 * the shear's eccentric moment becomes a couple over the beam depth, and this is combined with
 * half the axial load into one signed force per flange plate. Each plate then gets its ten checks,
 * while the web tab is checked for shear alone by the shear tab design. The per-load Checks and a
 * detailing check on the model form the result's CheckSet.
 */
using System.Threading;
using System.Linq;

using IXRARIX.Core.Interfaces;

using IXRARIX.VAConnect.ShearTab;

namespace IXRARIX.VAConnect.BoltedFlangePlate
{
	internal class DesignThread : ConnectionThread<DesignInput, DesignResult>
	{
		/// <summary>
		/// Lazy creates the single instance on the first read of Instance, and its default mode
		/// lets only one thread run the factory.
		/// </summary>
		private static System.Lazy<DesignThread> mInstance = new System.Lazy<DesignThread>(() => new DesignThread());

		public static DesignThread Instance => mInstance.Value;

		private DesignThread()
		{
		}

		protected override DesignResult MakeFaultedTask(Core.Pipeline.PipelineError error) => new DesignResult(error);

		protected override DesignResult DoIt(DesignInput input, Core.Utility.EventTaskProgress progress, CancellationToken cancel)
		{
			var model = input.Model;
			var stModel = input.Model.ToShearTab();
			var d = model.Beam.Depth;
			// Select is deferred; the ToArray below runs Check for every load, in load order,
			// before the CheckSet is built.
			var results = input.DesignLoads.Select(Check);
			return new DesignResult(new CheckSet(new BoltedFlangePlateDetailsLS(model), results.ToArray()));

			Check Check(UltimateLoad load)
			{
				var set = load.LoadSet;
				var combo = load.LoadCombination;
				var key = load.Key;

				// Moment the flange couple must carry: Mzu plus the shear Fyu times the tab
				// distance A plus half the tab bolt group width. For example, Mzu 100, A 3, group
				// width 3 and Fyu 10 give 100 + 4.5 × 10 = 145.
				var beamMux = load.Mzu + (model.Tab.A + 0.5 * model.Tab.Bolts.BoltGroupWidth) * load.Fyu;

				// Builds one side's PlateCheck from a signed axial force, taking positive as
				// tension and negative as compression; it serves both the top and the bottom plate
				// despite its name.
				PlateCheck chkTop(FlangePlate plate, double axial, string element)
				{
					// For example, axial -40 gives shapeForce 40, tension 0 and compression 40;
					// axial 0 leaves both tension and compression at zero.
					var shapeForce = System.Math.Abs(axial);
					var tension = axial > 0 ? shapeForce : 0.0;
					var compression = axial < 0 ? shapeForce : 0.0;
					var beam = model.Beam;
					var plateLengthX = plate.LengthX;
					var beamWidth = beam.FlangeWidth;
					var length = plateLengthX;
					var offset = model.Beam.Offset;
					// The beam flange is treated as a plate with the flange plate's LengthX less
					// the beam offset and the beam's flange width, thickness and strengths,
					// centred at offset/2, so it is checked against the same bolt group as the
					// flange plate.
					var beamFlangePlate = new SteelPlate(false, "beam flange", length - beam.Offset, beamWidth, beam.FlangeThickness, beam.Fy, beam.Fu, offset / 2.0, 0.0);

					var tensionYield = new PlateTensionYieldLS(element + " Plate", plate.Fy, plate.Thickness, plate.LengthY, tension, set, combo, key, " ");
					var tensionRupture = new BoltedPlateTensionRuptureLS(element + " Plate", plate, plate.Bolts, tension, Cartesian.X, set, combo, key);
					var flangeTensionRupture = new WshapeFlangeRuptureLS(element + " Flange", beam, plate.Bolts, tension, set, combo, key);
					var compressionBuckling = new PlateCompressionBucklingLS(element + " Plate", plate.Fy, plate.Thickness, plate.LengthY, System.Math.Max(plate.BoltOffset, plate.Bolts.SpacingX), 0.65, compression, set, combo, key);
					// Beam flange checks get -axial, the opposite sign to the plate checks, with
					// the same bolts.
					var beamBlockShear = new PlateBSLS(beamFlangePlate, plate.Bolts, -axial, 0.0, true, 
						true, false, false, false, true, true, false, element + " Flange", set, combo, key);
					var plateBlockShear = new PlateBSLS(plate, plate.Bolts, axial, 0.0, true, 
						true, false, false, true, false, false, false, element + " Plate", set, combo, key);
					var beamBoltCapacity = BoltGroupCapacity.Check(element + " Flange", beamFlangePlate, 1, plate.Bolts, 1,
						true, 0.0, -axial, 0.0, true, true, false, true, set, combo, key);
					var plateBoltCapacity = BoltGroupCapacity.Check(element + " Plate", plate, 1, plate.Bolts, 1,
						true, 0.0, axial, 0.0, false, false, true, false, set, combo, key);
					var supportWeld = new WeldToSupportLS(element + " Plate to Support", plate.ColumnFilletWeld, plate.ColumnWeldLength, plate.FullPenAtColumn, shapeForce, set, combo, key);
					var supportBaseMetal = new FlangeWeldBaseMetalLS(element + " Plate to Support", axial, 
						new Plate(model.Support.Fy, model.Support.Fu, plate.ColumnWeldLength, model.Support.Thickness), // component 1 is support
						new Plate(plate.Fy, plate.Fu, plate.LengthY, plate.Thickness), // component 2 is plate
						plate.ColumnWeldLength, set, combo, key);
					return new PlateCheck(tensionYield, tensionRupture, flangeTensionRupture, compressionBuckling, beamBlockShear, plateBlockShear, beamBoltCapacity, plateBoltCapacity, supportWeld, supportBaseMetal);
				}

				// Half the axial load goes to each plate, with the couple beamMux / d subtracted
				// on the top and added on the bottom. For example, Fxu 20, beamMux 145 and d 14.5
				// give top 10 - 10 = 0 and bottom 10 + 10 = 20.
				var check = chkTop(model.FlangePlate, load.Fxu / 2 - beamMux / d, "Top");
				var bmCheck = chkTop(model.FlangePlate, load.Fxu / 2 + beamMux / d, "Bottom");
				var stLoad = ToShearTabLoad(load);

				var stCheck = ShearTab.DesignThread.Check(stModel, stLoad, false, true);

				// Arguments are positional and follow the Check constructor's parameter order,
				// beam bolts first, not the LS enum order.
				return new Check(stCheck.BeamBoltCapacity, stCheck.PlateBoltCapacity, stCheck.WeldShear, stCheck.SupportBaseMetal, stCheck.PlateBaseMetal, stCheck.PlateBlockShear,
					stCheck.PlateShearYielding, stCheck.PlateShearRupture, check, bmCheck);
				}
		}

		/// <summary>
		/// Keeps the key, combination, seismic flag and load set, but carries only the shear Fyu as
		/// Fy, leaving every other ConnectionLoad member at its default.
		/// </summary>
		internal static UltimateLoad ToShearTabLoad(UltimateLoad load)
		{
			return new UltimateLoad(load.Key, load.LoadCombination, load.ContainsSeismic, new ConnectionLoad { LoadSet = load.LoadSet, Fy = load.Fyu });
		}
	}

	/// <summary>
	/// Ten results for one flange plate side, read by the Check constructor into the matching Top_
	/// or Bottom_ keys.
	/// </summary>
	public class PlateCheck
	{
		private readonly PlateTensionYieldLS mTensionYield;
		private readonly BoltedPlateTensionRuptureLS mTensionRupture;
		private readonly WshapeFlangeRuptureLS mFlangeTensionRupture;
		private readonly PlateCompressionBucklingLS mCompressionBuckling;
		private readonly PlateBSLS mBeamBlockShear;
		private readonly PlateBSLS mPlateBlockShear;
		private readonly BoltGroupBaseLS mBeamBoltCapacity;
		private readonly BoltGroupBaseLS mPlateBoltCapacity;
		private readonly WeldToSupportLS mSupportWeld;
		private readonly FlangeWeldBaseMetalLS mSupportBaseMetal;

		public PlateCheck(PlateTensionYieldLS tensionYield, BoltedPlateTensionRuptureLS tensionRupture, WshapeFlangeRuptureLS flangeTensionRupture,
			PlateCompressionBucklingLS compressionBuckling, PlateBSLS beamBlockShear, PlateBSLS plateBlockShear, BoltGroupBaseLS beamBoltCapacity,
			BoltGroupBaseLS plateBoltCapacity, WeldToSupportLS supportWeld, FlangeWeldBaseMetalLS supportBaseMetal)
		{
			mTensionYield = tensionYield;
			mTensionRupture = tensionRupture;
			mFlangeTensionRupture = flangeTensionRupture;
			mCompressionBuckling = compressionBuckling;
			mBeamBlockShear = beamBlockShear;
			mPlateBlockShear = plateBlockShear;
			mBeamBoltCapacity = beamBoltCapacity;
			mPlateBoltCapacity = plateBoltCapacity;
			mSupportWeld = supportWeld;
			mSupportBaseMetal = supportBaseMetal;
		}

		public PlateTensionYieldLS TensionYield => mTensionYield;
		public BoltedPlateTensionRuptureLS TensionRupture => mTensionRupture;
		public WshapeFlangeRuptureLS FlangeTensionRupture => mFlangeTensionRupture;
		public PlateCompressionBucklingLS CompressionBuckling => mCompressionBuckling;
		public PlateBSLS BeamBlockShear => mBeamBlockShear;
		public PlateBSLS PlateBlockShear => mPlateBlockShear;


		public BoltGroupBaseLS BeamBoltCapacity => mBeamBoltCapacity;
		public BoltGroupBaseLS PlateBoltCapacity => mPlateBoltCapacity;

		public WeldToSupportLS SupportWeld => mSupportWeld; 
		public FlangeWeldBaseMetalLS SupportBaseMetal => mSupportBaseMetal;
	}
}
