/*
 * BEPDesign stores one check object under each of the fifteen LS values, passing them to
 * ConnectionCheck as (limit state, check) pairs. Static helpers map an LS to its check type,
 * display title and report unit, and typed properties cast each stored check back to its class.
 * BEPDesignSet pairs one BEPDetailing with the BEPDesign built for each load.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;

namespace IXRARIX.VAConnect.BoltedEndPlate
{
	public class BEPDesign : ConnectionCheck<BEPDesign.LS>
	{
		/// <summary>
		/// Adding a member means updating the constructor, Type and LSUnit as well, because the
		/// last two throw for any value they do not list.
		/// </summary>
		public enum LS
		{
			EndPlateFlexure,
			EndPlateShearYield,
			EndPlateShearRupture,
			EndPlateBoltShearBearingTearout,
			EndPlateStiffenerThickness,
			EndPlateStiffenerWelds,
			BoltTensionRupture,
			BeamFlangeWeld,
			BeamWebWeld,
			ColFlangeFlexure,
			ColFlangeBoltShearBearingTearout,
			ColWebYield,
			ColWebBuckling,
			ColWebCrippling,
			ColStiffenerDesignForce,
		}

		/// <summary>
		/// Built on first access to BEPLimitStates and reused afterwards.
		/// </summary>
		private static readonly Lazy<IReadOnlyList<LS>> mLS = EnumHelpers.BuildLazyCollection<LS>();
		public static IReadOnlyList<LS> BEPLimitStates => mLS.Value;

		/// <summary>
		/// One check per limit state, in the order of LS.
		/// </summary>
		public BEPDesign(EndPlateFlexure endPlateFlexure, EndPlateShearYield endPlateShearYield, EndPlateShearRupture endPlateShearRupture,
			EndPlateBoltShearBearingTearout endPlateBolts, EndPlateStiffenerThickness stiffenerThickness, EndPlateStiffenerWelds stiffenerWelds,
			BoltTensionRupture boltTension, BeamFlangeWeld flangeWeld, BeamWebWeld webWeld, ColumnFlangeFlexure colFlangeFlexure,
			ColumnFlangeBoltShearBearingTearout colFlangeBolts, ColumnWebYield colWebYield, ColumnWebBuckling colWebBuckling,
			ColumnWebCrippling colWebCrippling, ColumnStiffenerDesignForce colStiffenerForce)
			: base((LS.EndPlateFlexure, endPlateFlexure), (LS.EndPlateShearYield, endPlateShearYield), (LS.EndPlateShearRupture, endPlateShearRupture),
				(LS.EndPlateBoltShearBearingTearout, endPlateBolts), (LS.EndPlateStiffenerThickness, stiffenerThickness), (LS.EndPlateStiffenerWelds, stiffenerWelds),
				(LS.BoltTensionRupture, boltTension), (LS.BeamFlangeWeld, flangeWeld), (LS.BeamWebWeld, webWeld), (LS.ColFlangeFlexure, colFlangeFlexure),
				(LS.ColFlangeBoltShearBearingTearout, colFlangeBolts), (LS.ColWebYield, colWebYield), (LS.ColWebBuckling, colWebBuckling),
				(LS.ColWebCrippling, colWebCrippling), (LS.ColStiffenerDesignForce, colStiffenerForce))
		{ }

		#region Limit States

		/// <summary>
		/// Reads the display name from the mapped check type, so it throws for the same LS values
		/// that Type does.
		/// </summary>
		public static string Title(LS limit) => ReflectionUtility.DisplayName(Type(limit));

		/// <summary>
		/// Each limit state maps to the check class stored under it by the constructor.
		/// </summary>
		public static Type Type(LS limit)
		{
			switch (limit)
			{
				case LS.EndPlateFlexure:
					return typeof(EndPlateFlexure);

				case LS.EndPlateShearYield:
					return typeof(EndPlateShearYield);

				case LS.EndPlateShearRupture:
					return typeof(EndPlateShearRupture);

				case LS.EndPlateBoltShearBearingTearout:
					return typeof(EndPlateBoltShearBearingTearout);

				case LS.EndPlateStiffenerThickness:
					return typeof(EndPlateStiffenerThickness);

				case LS.EndPlateStiffenerWelds:
					return typeof(EndPlateStiffenerWelds);

				case LS.BoltTensionRupture:
					return typeof(BoltTensionRupture);

				case LS.BeamFlangeWeld:
					return typeof(BeamFlangeWeld);

				case LS.BeamWebWeld:
					return typeof(BeamWebWeld);

				case LS.ColFlangeFlexure:
					return typeof(ColumnFlangeFlexure);

				case LS.ColFlangeBoltShearBearingTearout:
					return typeof(ColumnFlangeBoltShearBearingTearout);

				case LS.ColWebYield:
					return typeof(ColumnWebYield);

				case LS.ColWebBuckling:
					return typeof(ColumnWebBuckling);

				case LS.ColWebCrippling:
					return typeof(ColumnWebCrippling);

				case LS.ColStiffenerDesignForce:
					return typeof(ColumnStiffenerDesignForce);
				default:

					// Reached only by an LS value that has no case above, such as an integer cast
					// to LS.
					throw new IXRARIXException("Added a new BEPDesign LS.");
			}
		}

		/// <summary>
		/// The end plate flexure, bolt tension rupture and column flange flexure checks are given
		/// noPryMoment in DesignThread, so they report moments. The stiffener thickness and weld
		/// checks report small lengths, and every other limit state reports a force.
		/// </summary>
		public static ETUnit LSUnit(LS limit)
		{
			switch (limit)
			{
				case LS.EndPlateFlexure:
					return ETUnit.MOMENT_UNIT;

				case LS.EndPlateShearYield:
					return ETUnit.FORCE_UNIT;

				case LS.EndPlateShearRupture:
					return ETUnit.FORCE_UNIT;

				case LS.EndPlateBoltShearBearingTearout:
					return ETUnit.FORCE_UNIT;

				case LS.EndPlateStiffenerThickness:
					return ETUnit.LENGTH_SMALL_UNIT;

				case LS.EndPlateStiffenerWelds:
					return ETUnit.LENGTH_SMALL_UNIT;

				case LS.BoltTensionRupture:
					return ETUnit.MOMENT_UNIT;

				case LS.BeamFlangeWeld:
					return ETUnit.FORCE_UNIT;

				case LS.BeamWebWeld:
					return ETUnit.FORCE_UNIT;

				case LS.ColFlangeFlexure:
					return ETUnit.MOMENT_UNIT;

				case LS.ColFlangeBoltShearBearingTearout:
					return ETUnit.FORCE_UNIT;

				case LS.ColWebYield:
					return ETUnit.FORCE_UNIT;

				case LS.ColWebBuckling:
					return ETUnit.FORCE_UNIT;

				case LS.ColWebCrippling:
					return ETUnit.FORCE_UNIT;

				case LS.ColStiffenerDesignForce:
					return ETUnit.FORCE_UNIT;

				default:
					throw new ArgumentOutOfRangeException(nameof(limit), limit, null);
			}
		}

		/// <summary>
		/// Each cast holds only because the constructor stores that exact type under the matching
		/// key. Storing a different type there would make the getter throw InvalidCastException.
		/// </summary>
		public EndPlateFlexure EndPlateFlexure => (EndPlateFlexure) this[LS.EndPlateFlexure];

		public EndPlateShearYield EndPlateShearYield => (EndPlateShearYield) this[LS.EndPlateShearYield];

		public EndPlateShearRupture EndPlateShearRupture => (EndPlateShearRupture) this[LS.EndPlateShearRupture];

		public EndPlateBoltShearBearingTearout EndPlateBoltShearBearingTearout =>
			(EndPlateBoltShearBearingTearout) this[LS.EndPlateBoltShearBearingTearout];

		public EndPlateStiffenerThickness EndPlateStiffenerThickness =>
			(EndPlateStiffenerThickness) this[LS.EndPlateStiffenerThickness];

		public EndPlateStiffenerWelds EndPlateStiffenerWelds => (EndPlateStiffenerWelds) this[LS.EndPlateStiffenerWelds];

		public BoltTensionRupture BoltTensionRupture => (BoltTensionRupture) this[LS.BoltTensionRupture];

		public BeamFlangeWeld BeamFlangeWeld => (BeamFlangeWeld) this[LS.BeamFlangeWeld];

		public BeamWebWeld BeamWebWeld => (BeamWebWeld) this[LS.BeamWebWeld];

		public ColumnFlangeBoltShearBearingTearout ColFlangeBoltShearBearingTearout =>
			(ColumnFlangeBoltShearBearingTearout) this[LS.ColFlangeBoltShearBearingTearout];

		public ColumnFlangeFlexure ColFlangeFlexure => (ColumnFlangeFlexure) this[LS.ColFlangeFlexure];

		public ColumnWebYield ColumnWebYield => (ColumnWebYield) this[LS.ColWebYield];

		public ColumnWebBuckling ColumnWebBuckling => (ColumnWebBuckling) this[LS.ColWebBuckling];

		public ColumnWebCrippling ColumnWebCrippling => (ColumnWebCrippling) this[LS.ColWebCrippling];

		public ColumnStiffenerDesignForce ColumnStiffenerDesignForce =>
			(ColumnStiffenerDesignForce) this[LS.ColStiffenerDesignForce];

		#endregion
	}

	/// <summary>
	/// The results are one BEPDesign per design load, in load order, as built by DesignThread.
	/// </summary>
	public class BEPDesignSet : Set<BEPDetailing, BEPDesign, BEPDesign.LS>
	{
		public BEPDesignSet(BEPDetailing detailing, IEnumerable<BEPDesign> results)
			: base(detailing, results)
		{
		}
	}
}
