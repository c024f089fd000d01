/*
 * Represents a softwood glulam bending combination, reading each stress and modulus by its key
 * through Value from the table given to the base class.
 */
using System.Collections.Generic;
using IXRARIX.Data.WoodMaterials;

namespace IXRARIX.Data.Materials
{
	/// <summary>
	/// Softwood glued laminated timber of a bending combination (NDS Supplement Table 5A),
	/// e.g. "24F-V4 Douglas Fir-Larch"; E is the strong-axis Ex.
	/// </summary>
	public class Glulam : EngineeredWoodMaterial, IGlulamSoftwoodBending
	{
		/// <summary>
		/// The short name joins symbol and species with a space, e.g. "24F-V4" and "Douglas
		/// Fir-Larch" give "24F-V4 Douglas Fir-Larch"; the stress class is not part of it.
		/// </summary>
		public Glulam(string combinationSymbol, string species, string stressClass, IReadOnlyDictionary<string, double> values, bool isCustom)
			: base(combinationSymbol + " " + species, values, isCustom)
		{
			CombinationSymbol = combinationSymbol;
			Species = species;
			StressClass = stressClass;
		}

		public string StressClass { get; }
		public string CombinationSymbol { get; }
		public string Species { get; }
		/// <summary>
		/// Only the exact text "Southern Pine" counts; string == is ordinal and case-sensitive, so
		/// "Southern pine" gives false.
		/// </summary>
		public override bool IsSouthernPine => Species == "Southern Pine";

		/// <summary>
		/// Any caller asking a wood for E gets the strong-axis modulus here.
		/// </summary>
		public override double E => Ex;
		public double Fbxplus => Value("Fbxplus");
		public double Fbxminus => Value("Fbxminus");
		public double FcpxT => Value("FcpxT");
		public double FcpxC => Value("FcpxC");
		public double Fvx => Value("Fvx");
		public double Ex => Value("Ex");
		public double Exmin => Value("Exmin");
		public double Fby => Value("Fby");
		public double Fcpy => Value("Fcpy");
		public double Fvy => Value("Fvy");
		public double Ey => Value("Ey");
		public double Eymin => Value("Eymin");
		public double Fc => Value("Fc");

		/// <summary>
		/// The order matches MakeWood's Glulam case (combination, species, stress class), so a
		/// saved glulam is rebuilt with the same fields.
		/// </summary>
		internal override string[] Texts => new[] { CombinationSymbol, Species, StressClass };
	}
}
