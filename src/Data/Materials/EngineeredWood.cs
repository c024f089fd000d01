using System.Collections.Generic;
using IXRARIX.Data.WoodMaterials;

namespace IXRARIX.Data.Materials
{
	/// <summary>
	/// Laminated veneer lumber, a structural composite lumber product of one manufacturer, with
	/// its evaluated reference values.
	/// </summary>
	public class LVL : EngineeredWoodMaterial, ISCL
	{
		public LVL(string manufacturer, string name, IReadOnlyDictionary<string, double> values, bool isCustom)
			: base(manufacturer + " " + name, values, isCustom)
		{
			Manufacturer = manufacturer;
			Name = name;
		}

		public string Name { get; }
		public string Manufacturer { get; }
		public override bool IsSouthernPine => false;

		public double Emin => Value("Emin");
		public double Ft => Value("Ft");
		public double Fc => Value("Fc");
		public double Fbz => Value("Fbz");
		public double Fby => Value("Fby");
		public double Fvy => Value("Fvy");
		public double Fvz => Value("Fvz");
		public double Fcpz => Value("Fcpz");
		public double Fcpy => Value("Fcpy");

		internal override string[] Texts => new[] { Manufacturer, Name };
	}

	/// <summary>
	/// Cross-laminated timber of a layup (e.g. an ANSI/APA PRG 320 grade), with the effective
	/// values of its major strength direction.
	/// </summary>
	public class CLT : EngineeredWoodMaterial
	{
		public CLT(string layup, IReadOnlyDictionary<string, double> values, bool isCustom)
			: base(layup, values, isCustom)
		{
			Layup = layup;
		}

		public string Layup { get; }
		public override bool IsSouthernPine => false;

		internal override string[] Texts => new[] { Layup };
	}

	/// <summary>
	/// Round timber piles and poles of one species (NDS Supplement Table 6A).
	/// </summary>
	public class PilesAndPoles : SimpleWoodMaterial, IPilesAndPoles
	{
		public PilesAndPoles(string species, string designation, IReadOnlyDictionary<string, double> values, bool isCustom)
			: base(species + " " + designation, species, designation, values, isCustom) { }

		public string Designation => Grade;

		internal override string[] Texts => new[] { Species, Designation };
	}
}
