/*
 * Names every limit state a bolted flange plate connection is checked for, and ties each one to a
 * result, a display title and a result type. The constructor pairs the shear tab web checks and
 * the top and bottom PlateCheck results with their LS keys. Title and Type are switch tables over
 * the same keys and throw for any key they lack, so a new LS member needs a case in each and a
 * pair in the constructor. CheckSet gathers one Check per load together with the detailing check.
 */
using System.Collections.Generic;

using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;

namespace IXRARIX.VAConnect.BoltedFlangePlate
{
	public class Check : ConnectionCheck<Check.LS>
	{
		/// <summary>
		/// Built on the first read of BoltedFlangePlateLimitStates and cached by the Lazy, so later
		/// reads return the same list.
		/// </summary>
		private static readonly System.Lazy<IReadOnlyList<LS>> mLS = EnumHelpers.BuildLazyCollection<LS>();
		public static IReadOnlyList<LS> BoltedFlangePlateLimitStates
		{
			get { return mLS.Value; }
		}

		/// <summary>
		/// The first eight members are the web shear tab checks. The ten Top_ members and the ten
		/// Bottom_ members mirror each other one for one, and Title and Type each have a case for
		/// every member.
		/// </summary>
		public enum LS
		{
			PlateBoltCapacity, BeamBoltCapacity, WeldShear, PlateBaseMetal, SupportBaseMetal, PlateBlockShear, PlateShearYielding, PlateShearRupture,
			Top_TensionYield, Top_TensionRupture, Top_FlangeTensionRupture, Top_CompressionBuckling, Top_PlateBlockShear, Top_BeamBlockShear, Top_PlateBoltCapacity, Top_BeamBoltCapacity,
			Top_SupportWeld, Top_SupportBaseMetal,
			Bottom_TensionYield, Bottom_TensionRupture, Bottom_FlangeTensionRupture, Bottom_CompressionBuckling, Bottom_PlateBlockShear, Bottom_BeamBlockShear, Bottom_PlateBoltCapacity,
			Bottom_BeamBoltCapacity, Bottom_SupportWeld, Bottom_SupportBaseMetal
		}

		/// <summary>
		/// The web's shear tab checks, then the top and bottom flange plate checks, keyed in the
		/// order of LS.
		/// </summary>
		public Check(BoltGroupBaseLS beamBoltCapacity, BoltGroupBaseLS plateBoltCapacity, EccentricFilletWeldBaseLS weldShear,
			BaseMetalLS supportBaseMetal, BaseMetalLS plateBaseMetal, PlateBSLS plateBlockShear, PlateShearYieldLS plateShearYielding,
			PlateShearRuptureLS plateShearRupture, PlateCheck top, PlateCheck bottom)
			: base((LS.PlateBoltCapacity, plateBoltCapacity), (LS.BeamBoltCapacity, beamBoltCapacity), (LS.WeldShear, weldShear),
				(LS.PlateBaseMetal, plateBaseMetal), (LS.SupportBaseMetal, supportBaseMetal), (LS.PlateBlockShear, plateBlockShear),
				(LS.PlateShearYielding, plateShearYielding), (LS.PlateShearRupture, plateShearRupture),
				(LS.Top_TensionYield, top.TensionYield), (LS.Top_TensionRupture, top.TensionRupture), (LS.Top_FlangeTensionRupture, top.FlangeTensionRupture), (LS.Top_CompressionBuckling, top.CompressionBuckling),
				(LS.Top_PlateBlockShear, top.PlateBlockShear), (LS.Top_BeamBlockShear, top.BeamBlockShear), (LS.Top_PlateBoltCapacity, top.PlateBoltCapacity),
				(LS.Top_BeamBoltCapacity, top.BeamBoltCapacity), (LS.Top_SupportWeld, top.SupportWeld), (LS.Top_SupportBaseMetal, top.SupportBaseMetal),
				(LS.Bottom_TensionYield, bottom.TensionYield), (LS.Bottom_TensionRupture, bottom.TensionRupture), (LS.Bottom_FlangeTensionRupture, bottom.FlangeTensionRupture), (LS.Bottom_CompressionBuckling, bottom.CompressionBuckling),
				(LS.Bottom_PlateBlockShear, bottom.PlateBlockShear), (LS.Bottom_BeamBlockShear, bottom.BeamBlockShear), (LS.Bottom_PlateBoltCapacity, bottom.PlateBoltCapacity),
				(LS.Bottom_BeamBoltCapacity, bottom.BeamBoltCapacity), (LS.Bottom_SupportWeld, bottom.SupportWeld), (LS.Bottom_SupportBaseMetal, bottom.SupportBaseMetal))
		{
		}

		/// <summary>
		/// In summary form the location qualifier is dropped, so a Top_ key and its Bottom_ twin
		/// get the same title; for example, Top_TensionYield and Bottom_TensionYield both give
		/// PlateTensionYieldLS.BuildTitle(). Beam-side flange checks keep the FLANGE qualifier in
		/// summary form, so they stay apart from the plate-side checks of the same type.
		/// </summary>
		public static string Title(LS limit, bool isSummary = false)
		{
			switch (limit)
			{
				case LS.PlateBoltCapacity:
					return isSummary ? BoltGroupCapacity.BuildTitle() : BoltGroupCapacity.BuildTitle("Tab");
				// Beam web bolts and support base metal ignore isSummary and always carry their
				// qualifier, so they never share a title with the tab's bolt or base metal
				// entries.
				case LS.BeamBoltCapacity:
					return BoltGroupCapacity.BuildTitle("Beam Web");
				case LS.WeldShear:
					return isSummary ? EccentricFilletWeldBaseLS.BuildTitle() : EccentricFilletWeldBaseLS.BuildTitle("Tab to Support");
				case LS.PlateBaseMetal:
					return isSummary ? BaseMetalLS.BuildTitle() : BaseMetalLS.BuildTitle("Tab");
				case LS.SupportBaseMetal:
					return BaseMetalLS.BuildTitle("Support");
				case LS.PlateBlockShear:
					return isSummary ? PlateBSLS.BuildTitle() : PlateBSLS.BuildTitle("Tab");
				case LS.PlateShearYielding:
					return isSummary ? PlateShearYieldLS.BuildTitle() : PlateShearYieldLS.BuildTitle("Tab");
				case LS.PlateShearRupture:
					return isSummary ? ElementShearRuptureLS.BuildTitle() : ElementShearRuptureLS.BuildTitle("Tab");
				case LS.Top_TensionYield:
					return isSummary ? PlateTensionYieldLS.BuildTitle() : PlateTensionYieldLS.BuildTitle("Top Plate");
				case LS.Top_TensionRupture:
					return isSummary ? ElementTensionRuptureLS.BuildTitle() : ElementTensionRuptureLS.BuildTitle("Top Plate");
				case LS.Top_FlangeTensionRupture:
					return isSummary ? WshapeFlangeRuptureLS.BuildTitle(FLANGE) : WshapeFlangeRuptureLS.BuildTitle("Top Flange");
				case LS.Top_CompressionBuckling:
					return isSummary ? PlateCompressionBucklingLS.BuildTitle() : PlateCompressionBucklingLS.BuildTitle("Top Plate");
				case LS.Top_PlateBlockShear:
					return isSummary ? PlateBSLS.BuildTitle() : PlateBSLS.BuildTitle("Top Plate");
				case LS.Top_BeamBlockShear:
					// Beam and plate block shear both use PlateBSLS, so in summary form only the
					// FLANGE qualifier separates Top_BeamBlockShear (BuildTitle("Flange")) from
					// Top_PlateBlockShear (BuildTitle()).
					return isSummary ? PlateBSLS.BuildTitle(FLANGE) : PlateBSLS.BuildTitle("Top Flange");
				case LS.Top_PlateBoltCapacity:
					return isSummary ? BoltGroupCapacity.BuildTitle() : BoltGroupCapacity.BuildTitle("Top Plate");
				case LS.Top_BeamBoltCapacity:
					return isSummary ? BoltGroupCapacity.BuildTitle(FLANGE) : BoltGroupCapacity.BuildTitle("Top Flange");
				case LS.Top_SupportWeld:
					// Weld and base metal at the support share the same location text, for example
					// "Top Plate to Support", and both drop it in summary form.
					return isSummary ? WeldToSupportLS.BuildTitle() : WeldToSupportLS.BuildTitle("Top Plate to Support");
				case LS.Top_SupportBaseMetal:
					return isSummary ? FlangeWeldBaseMetalLS.BuildTitle() : FlangeWeldBaseMetalLS.BuildTitle("Top Plate to Support");
				case LS.Bottom_TensionYield:
					return isSummary ? PlateTensionYieldLS.BuildTitle() : PlateTensionYieldLS.BuildTitle("Bottom Plate");
				case LS.Bottom_TensionRupture:
					return isSummary ? ElementTensionRuptureLS.BuildTitle() : ElementTensionRuptureLS.BuildTitle("Bottom Plate");
				case LS.Bottom_FlangeTensionRupture:
					return isSummary ? WshapeFlangeRuptureLS.BuildTitle(FLANGE) : WshapeFlangeRuptureLS.BuildTitle("Bottom Flange");
				case LS.Bottom_CompressionBuckling:
					return isSummary ? PlateCompressionBucklingLS.BuildTitle() : PlateCompressionBucklingLS.BuildTitle("Bottom Plate");
				case LS.Bottom_PlateBlockShear:
					return isSummary ? PlateBSLS.BuildTitle() : PlateBSLS.BuildTitle("Bottom Plate");
				case LS.Bottom_BeamBlockShear:
					return isSummary ? PlateBSLS.BuildTitle(FLANGE) : PlateBSLS.BuildTitle("Bottom Flange");
				case LS.Bottom_PlateBoltCapacity:
					return isSummary ? BoltGroupCapacity.BuildTitle() : BoltGroupCapacity.BuildTitle("Bottom Plate");
				case LS.Bottom_BeamBoltCapacity:
					return isSummary ? BoltGroupCapacity.BuildTitle(FLANGE) : BoltGroupCapacity.BuildTitle("Bottom Flange");
				case LS.Bottom_SupportWeld:
					return isSummary ? WeldToSupportLS.BuildTitle() : WeldToSupportLS.BuildTitle("Bottom Plate to Support");
				case LS.Bottom_SupportBaseMetal:
					return isSummary ? FlangeWeldBaseMetalLS.BuildTitle() : FlangeWeldBaseMetalLS.BuildTitle("Bottom Plate to Support");
				// Reached only by an LS value with no case above, such as a member added to the
				// enum without a title.
				default:
					throw new IXRARIXException("Add a new BoltedFlangePlate LS?");
			}
		}

		/// <summary>
		/// Maps a key to the check class its result is typed as. Several keys share a class: the
		/// five block shear keys give PlateBSLS, the six bolt capacity keys give BoltGroupBaseLS,
		/// and each Top_ key shares its class with its Bottom_ twin.
		/// </summary>
		public static System.Type Type(LS limit)
		{
			switch (limit)
			{
				case LS.PlateBoltCapacity:
				case LS.BeamBoltCapacity:
					return typeof(BoltGroupBaseLS);
				case LS.WeldShear:
					return typeof(EccentricFilletWeldBaseLS);
				case LS.PlateBaseMetal:
				case LS.SupportBaseMetal:
					return typeof(BaseMetalLS);
				case LS.PlateBlockShear:
					return typeof(PlateBSLS);
				case LS.PlateShearYielding:
					return typeof(PlateShearYieldLS);
				case LS.PlateShearRupture:
					return typeof(ElementShearRuptureLS);
				case LS.Top_TensionYield:
				case LS.Bottom_TensionYield:
					return typeof(PlateTensionYieldLS);
				case LS.Top_TensionRupture:
				case LS.Bottom_TensionRupture:
					return typeof(BoltedPlateTensionRuptureLS);
				case LS.Top_FlangeTensionRupture:
				case LS.Bottom_FlangeTensionRupture:
					return typeof(WshapeFlangeRuptureLS);
				case LS.Top_CompressionBuckling:
				case LS.Bottom_CompressionBuckling:
					return typeof(PlateCompressionBucklingLS);
				case LS.Top_BeamBlockShear:
				case LS.Bottom_BeamBlockShear:
					return typeof(PlateBSLS);
				case LS.Top_PlateBlockShear:
				case LS.Bottom_PlateBlockShear:
					return typeof(PlateBSLS);
				case LS.Top_PlateBoltCapacity:
				case LS.Top_BeamBoltCapacity:
				case LS.Bottom_PlateBoltCapacity:
				case LS.Bottom_BeamBoltCapacity:
					return typeof(BoltGroupBaseLS);
				case LS.Top_SupportWeld:
				case LS.Bottom_SupportWeld:
					return typeof(WeldToSupportLS);
				case LS.Top_SupportBaseMetal:
				case LS.Bottom_SupportBaseMetal:
					return typeof(FlangeWeldBaseMetalLS);
				// Throws for any LS value without a case, as Title does.
				default:
					throw new IXRARIXException("Add a new BoltedFlangePlate LS?");
			}
		}
		/// <summary>
		/// Fixed title fragments; FLANGE is the qualifier that Title passes in summary form for
		/// beam-flange checks.
		/// </summary>
		public const string TOP = "Top";
		public const string BOTTOM = "Bottom";
		public const string PLATE = "Plate";
		public const string FLANGE = "Flange";
		public const string PLATE2FLANGE = "Plate to Flange";
		public const string PLATE2SUPPORT = "Plate to Support";

	}

	/// <summary>
	/// Holds one detailing check plus one Check per design load in the Set base, addressed through
	/// Check.LS keys.
	/// </summary>
	public class CheckSet : Set<BoltedFlangePlateDetailsLS, Check, Check.LS>
	{
		public CheckSet(BoltedFlangePlateDetailsLS detailing, IEnumerable<Check> results) : base(detailing, results)
		{
		}
	}
}
