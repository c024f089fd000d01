namespace IXRARIX.Data.Materials
{
	/// <summary>
	/// Base of every library or user material, known to the user by its short name (e.g. "A992",
	/// "Douglas Fir-Larch No.2").
	/// </summary>
	public abstract class Material : IMaterial
	{
		protected Material(string shortName, bool isCustom)
		{
			ShortName = shortName;
			IsCustom = isCustom;
		}

		public string ShortName { get; }
		public bool IsCustom { get; }

		public abstract double E { get; }
		public abstract double Nu { get; }
		public abstract double Gamma { get; }
		public abstract double Alpha { get; }

		public bool IsSteel() => this is ISteel;
		public bool IsWood() => this is IWood;

		/// <summary>
		/// Null when the material can be designed with, else why not.
		/// </summary>
		public virtual string IsValid() => E > 0 ? null : $"The material {ShortName} needs a positive modulus of elasticity.";

		public override string ToString() => ShortName;
	}

	/// <summary>
	/// A material with the same properties in every direction (steel, masonry).
	/// </summary>
	public abstract class IsotropicMaterial : Material
	{
		protected IsotropicMaterial(string shortName, bool isCustom) : base(shortName, isCustom) { }
	}

	/// <summary>
	/// A material whose properties depend on direction (wood, parallel or perpendicular to grain).
	/// </summary>
	public abstract class AnisotropicMaterial : Material
	{
		protected AnisotropicMaterial(string shortName, bool isCustom) : base(shortName, isCustom) { }
	}
}
