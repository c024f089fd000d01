/*
 * Chooses the flexural-rupture limit state for a coped beam from its cope type and whether a bolt
 * group is supplied. With bolts, the constructors also take the bolt group and the shear-tab
 * length. Without bolts, they take only eccentricity and demand. A beam with no cope gets a base
 * object with zero demand that does not apply.
 */
namespace IXRARIX.VAConnect
{
	public class CopedFlexuralRupture
	{
		/// <summary>
		/// Reorders the arguments so the bolt group becomes the optional last parameter of the main
		/// overload.
		/// </summary>
		public static FlexuralRuptureBaseLS Check(string element, CopedBeam beam, BoltGroup boltGroup,
			double shearTabLengthY, double eccentricity, double demandY, string loadset, string loadcombo,
			int loadkey)
			=> Check(element, beam,  shearTabLengthY, eccentricity, demandY, loadset, loadcombo, loadkey, boltGroup);

		public static FlexuralRuptureBaseLS Check(string element, CopedBeam beam, double shearTabLengthY,
			double eccentricity, double demandY, string loadset, string loadcombo, int loadkey,
			BoltGroup boltGroup = null)
		{
			// The bolt-group cases are tested first; the null cases below only run when no bolt
			// group was passed.
			if (beam.IsDoubleCoped && boltGroup != null)
			{
				return new DoubleCopedFlexuralRuptureLS(element, beam, boltGroup, shearTabLengthY, eccentricity, demandY,loadset, loadcombo, loadkey);
			}

			if (beam.IsSingleCoped && boltGroup != null)
			{
				return new SingleCopedFlexuralRuptureLS(element, beam, boltGroup, shearTabLengthY, eccentricity,
					demandY, loadset, loadcombo, loadkey);
			}

			if (beam.IsDoubleCoped && boltGroup == null)
			{
				return new DoubleCopedFlexuralRuptureLS(element, beam, eccentricity, demandY, loadset, loadcombo,
					loadkey);
			}

			if (beam.IsSingleCoped && boltGroup == null)
			{
				return new SingleCopedFlexuralRuptureLS(element, beam, eccentricity, demandY, loadset, loadcombo,
					loadkey);
			}
			
			// Znet of 1 passes the base constructor's positive-Znet check, and zero demand already
			// leaves Applies false.
			var copedFlexuralRupture = new FlexuralRuptureBaseLS(element, eccentricity, 0, 1, beam.Fu, loadset,
				loadcombo, loadkey);
			copedFlexuralRupture.Applies = false;
			return copedFlexuralRupture;
		}

		public static string BuildTitle()
		{
			return "Flexural Rupture";
		}

		public static string BuildTitle(string element)
		{
			return BuildTitle() + " - " + element;
		}
	}
}
