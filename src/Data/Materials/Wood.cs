using System.Collections.Generic;

namespace IXRARIX.Data.Materials
{
	/// <summary>
	/// Wood with NDS reference design values, kept by name as the data file gives them (stresses
	/// and E in ksi).
	/// </summary>
	public abstract class Wood : AnisotropicMaterial, IWood
	{
		private readonly IReadOnlyDictionary<string, double> mValues;

		protected Wood(string shortName, IReadOnlyDictionary<string, double> values, bool isCustom)
			: base(shortName, isCustom)
		{
			mValues = values;
		}

		internal IReadOnlyDictionary<string, double> Values => mValues;

		/// <summary>
		/// The names that, with the values, make this wood again (MaterialFactory).
		/// </summary>
		internal abstract string[] Texts { get; }

		protected double Value(string name) => mValues.TryGetValue(name, out double v) ? v : 0.0;

		public abstract bool IsSouthernPine { get; }

		public override double E => Value("E");
		public override double Nu => 0.3;
		/// <summary>Weight of the wood substance, G times water (62.4 lb/ft³), in kip/in³.</summary>
		public override double Gamma => this.SpecificGravity() * 62.4 / 1728.0 / 1000.0;
		/// <summary>Parallel to grain, per °F.</summary>
		public override double Alpha => 2.0e-6;
	}

	/// <summary>
	/// Glued laminated timber.
	/// </summary>
	public interface IGlulam : IWood
	{
	}
}
