using System.Collections.Generic;
using IXRARIX.Data.WoodMaterials;

namespace IXRARIX.Data.Materials
{
	/// <summary>
	/// Visually graded sawn dimension lumber of one species and grade, e.g. "Douglas Fir-Larch
	/// No.2".
	/// </summary>
	public class Lumber : SimpleWoodMaterial, ILumber
	{
		/// <summary>
		/// Douglas Fir-Larch No.2, the default wood of new members.
		/// </summary>
		public static readonly Lumber Default = new Lumber("Douglas Fir-Larch", "No.2", new Dictionary<string, double>
		{
			["Fb"] = 0.900, ["Ft"] = 0.575, ["Fv"] = 0.180, ["Fcp"] = 0.625, ["Fc"] = 1.350,
			["E"] = 1600, ["Emin"] = 580, ["Tmin"] = 1.5, ["Tmax"] = 3.5, ["Dmin"] = 1.5, ["Dmax"] = 13.25
		}, false);

		public Lumber(string species, string grade, IReadOnlyDictionary<string, double> values, bool isCustom)
			: base(species + " " + grade, species, grade, values, isCustom) { }

		public string GradeType => "Visually Graded";

		public double Dmin => Value("Dmin");
		public double Dmax => Value("Dmax");
		public double Tmin => Value("Tmin");
		public double Tmax => Value("Tmax");

		internal override string[] Texts => new[] { Species, Grade };
	}

	/// <summary>
	/// Visually graded timber, 5" and thicker, of one species, grade and size class ("Beams and
	/// Stringers" or "Posts and Timbers").
	/// </summary>
	public class Timber : SimpleWoodMaterial, ITimber
	{
		public Timber(string species, string grade, string timberSize, IReadOnlyDictionary<string, double> values, bool isCustom)
			: base($"{species} {grade} {timberSize}", species, grade, values, isCustom)
		{
			TimberSize = timberSize;
		}

		public string TimberSize { get; }

		internal override string[] Texts => new[] { Species, Grade, TimberSize };
	}
}
