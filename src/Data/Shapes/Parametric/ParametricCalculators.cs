namespace IXRARIX.Data.Shapes.Parametric
{
	/// <summary>
	/// Section properties computed from a shape's dimensions.
	/// </summary>
	public static class ParametricCalculators
	{
		/// <summary>
		/// Properties of a tee: a flange on top of a stem.
		/// </summary>
		public static class TeeCalculator
		{
			/// <summary>
			/// Torsional constant of a tee as open thin-walled rectangles, Σ b·t³/3, with the stem
			/// measured to mid-flange and the flange and stem taken at their mean thickness; the
			/// fillet at the flange-to-stem junction is neglected, which is conservative.
			/// </summary>
			public static double J(double depth, double flangeWidth, double flangeThickness1, double flangeThickness2,
				double stemThickness1, double stemThickness2, double filletRadius)
			{
				double tf = (flangeThickness1 + flangeThickness2) / 2;
				double tw = (stemThickness1 + stemThickness2) / 2;
				return (flangeWidth * tf * tf * tf + (depth - tf / 2) * tw * tw * tw) / 3;
			}
		}
	}
}
