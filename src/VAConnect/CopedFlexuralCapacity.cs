/*
 * Picks the coped-beam flexural limit state from the cope layout and the sign of demandY. A double
 * cope always takes the double-cope check, and a single cope chooses the stem-compression or
 * stem-tension check. A beam with neither cope gets a base object that does not apply.
 */
namespace IXRARIX.VAConnect
{
	public class CopedFlexuralCapacity
	{
		public static CopedFlexuralCapacityBaseLS Check(string element, CopedBeam beam, double demandY, string loadset, string loadcombo, int loadkey)
		{
			if(beam.IsDoubleCoped)
			{
				return new DoubleCopedFlexCapacityLS(element, beam, demandY, loadset, loadcombo, loadkey);
			}

			// Stem in compression: a top cope with negative demand, or a bottom cope with zero or
			// positive demand.
			if(beam.IsTopCoped && demandY < 0 || beam.IsBottomCoped && demandY >= 0)
			{
				return new SingleCopedFlexStemCompLS(element, beam, demandY, loadset, loadcombo, loadkey);
			}

			if(beam.IsTopCoped && demandY >= 0 || beam.IsBottomCoped && demandY < 0)
			{
				return new SingleCopedFlexStemTensLS(element, beam, demandY, loadset, loadcombo, loadkey);
			}

			// With zero demand the base constructor already clears Applies; setting it again keeps
			// the result explicit.
			var copedFlexuralCapacity = new CopedFlexuralCapacityBaseLS(element, beam, 0, loadset, loadcombo, loadkey);
			copedFlexuralCapacity.Applies = false;
			return copedFlexuralCapacity;
		}

		public static string BuildTitle()
		{
			return "Flexural Yielding/Buckling";
		}

		public static string BuildTitle(string element)
		{
			return BuildTitle() + " - " + element;
		}
	}
}
