namespace IXRARIX.Data.Materials
{
	/// <summary>
	/// Masonry of a specified strength f'm (ksi), block type and grout spacing; E = 900 f'm for
	/// concrete and 700 f'm for clay units (TMS 402 4.2.2).
	/// </summary>
	public class Masonry : IsotropicMaterial, IMasonry
	{
		public enum BlockType { Concrete, Clay }

		public enum Grout { Solid, At16, At24, At32, At40, At48, Ungrouted }

		public Masonry(double fm, BlockType type, Grout groutSpacing, double gamma, bool isCustom)
			: base($"{fm * 1000:0}_{type}_{groutSpacing}", isCustom)
		{
			Fm = fm;
			Type = type;
			GroutSpacing = groutSpacing;
			Gamma = gamma;
		}

		public string ID => ShortName;
		public double Fm { get; }
		public BlockType Type { get; }
		public Grout GroutSpacing { get; }

		public override double E => (Type == BlockType.Concrete ? 900.0 : 700.0) * Fm;
		public override double Nu => 0.2;
		public override double Gamma { get; }
		/// <summary>per °F (TMS 402 4.2.4)</summary>
		public override double Alpha => Type == BlockType.Concrete ? 4.5e-6 : 4.0e-6;
	}
}
