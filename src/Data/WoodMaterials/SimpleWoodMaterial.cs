using System.Collections.Generic;
using IXRARIX.Data.Materials;

namespace IXRARIX.Data.WoodMaterials
{
	/// <summary>
	/// Solid sawn wood of one species and grade, with one reference value per stress (NDS
	/// Supplement Tables 4).
	/// </summary>
	public abstract class SimpleWoodMaterial : Wood, ISolidWood
	{
		protected SimpleWoodMaterial(string shortName, string species, string grade, IReadOnlyDictionary<string, double> values, bool isCustom)
			: base(shortName, values, isCustom)
		{
			Species = species;
			Grade = grade;
		}

		public string Species { get; }
		public string Grade { get; }
		public override bool IsSouthernPine => Species == "Southern Pine";

		public double Emin => Value("Emin");
		public double Ft => Value("Ft");
		public double Fc => Value("Fc");
		public double Fb => Value("Fb");
		public double Fv => Value("Fv");
		public double Fcp => Value("Fcp");
	}

	/// <summary>
	/// Wood glued up from laminations, whose reference values depend on the axis (glulam).
	/// </summary>
	public abstract class EngineeredWoodMaterial : Wood
	{
		protected EngineeredWoodMaterial(string shortName, IReadOnlyDictionary<string, double> values, bool isCustom)
			: base(shortName, values, isCustom) { }
	}
}
