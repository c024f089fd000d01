using System.Collections.Generic;
using IXRARIX.Core.Units;
using IXRARIX.Data.Preferences;

namespace IXRARIX.VAConnect.WeldedFlangePlate {
	/// <summary>
	/// Named, unit-typed defaults for flange plate thicknesses, plate strengths, weld strength and
	/// weld sizes. ModelBuilder's default constructor reads these to seed both plates, and uses
	/// WeldFexx for both welds on each plate.
	/// </summary>
	public static class WFPPreferences {
		public static readonly PhysicalPreference TopPlateThickness = new PhysicalPreference("Top Plate Thickness", 1, ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE);
		public static readonly PhysicalPreference BottomPlateThickness = new PhysicalPreference("Bottom Plate Thickness", 0.75, ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE);

		public static readonly PhysicalPreference FlangePlateFy = new PhysicalPreference("Plate Fy", 36, ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE);
		public static readonly PhysicalPreference FlangePlateFu = new PhysicalPreference("Plate Fu", 58, ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE);

		public static readonly PhysicalPreference WeldFexx = new PhysicalPreference("Weld Fexx", 70, ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE);
		public static readonly PhysicalPreference SupportWeldSize = new PhysicalPreference("Weld Size at Support", 0.4375, ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE);
		public static readonly PhysicalPreference FlangeWeldSize = new PhysicalPreference("Weld Size at Flange", 0.3125, ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE);

		/// <summary>
		/// Yields all seven items in a fixed order; a newly added preference must also be yielded
		/// here to be included.
		/// </summary>
		public static IEnumerable<IPreferenceItem> Preferences() {
			yield return TopPlateThickness;
			yield return BottomPlateThickness;
			yield return FlangePlateFy;
			yield return FlangePlateFu;
			yield return WeldFexx;
			yield return SupportWeldSize;
			yield return FlangeWeldSize;
		}
	}
}
