using IXRARIX.Data.Materials.Builders;

namespace IXRARIX.Data.Materials
{
	/// <summary>
	/// Structural steel grade: Fy and Fu in ksi; E, ν, γ and α are common to all grades.
	/// </summary>
	public class Steel : IsotropicMaterial, ISteel
	{
		/// <summary>
		/// A36, the plate default; its E, Nu and Alpha serve every steel (the base plate's FE
		/// material among them).
		/// </summary>
		public static readonly Steel Default = new Steel();

		public Steel() : this("A36", "ASTM A36", 36.0, 58.0, false) { }

		public Steel(string shortName, string astmDesignation, double fy, double fu, bool isCustom)
			: base(shortName, isCustom)
		{
			ASTMDesignation = astmDesignation;
			Fy = fy;
			Fu = fu;
		}

		public string ASTMDesignation { get; }
		public double Fy { get; }
		public double Fu { get; }

		/// <summary>ksi</summary>
		public override double E => 29000.0;
		public override double Nu => 0.3;
		/// <summary>490 lb/ft³ in kip/in³</summary>
		public override double Gamma => 490.0 / 1728.0 / 1000.0;
		/// <summary>per °F</summary>
		public override double Alpha => 6.5e-6;

		public override string IsValid() =>
			Fy <= 0 ? $"The steel {ShortName} needs a positive Fy." :
			Fu < Fy ? $"The steel {ShortName} has Fu below Fy." : null;

		public SteelBuilder ToBuilder() => new SteelBuilder(this);
	}
}
