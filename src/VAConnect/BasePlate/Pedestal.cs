using System;

namespace IXRARIX.VAConnect.BasePlate {

	/// <summary>
	/// The material strength, sizes of a concrete pedestal.
	/// </summary>
	/// <list type="number">
	/// <item>lengthX is the length parallel to x<c>AnchorageCalculations.InputFor.AvailableLengthX</c>.</item>
	/// <item>lengthY is the length parallel to y<c>AnchorageCalculations.InputFor.AvailableLengthY</c>.</item>
	/// <item>thickness is the thickness of the block.</item>
	/// </list>
	public class Pedestal : ModelObject {
		private readonly double mLengthX;
		private readonly double mLengthY;
		private readonly double mThickness;
		private readonly double mFcConcrete;
		private readonly bool mHasGrout;
		private readonly double mFcGrout;
		private readonly bool mIsCracked;
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="selected">selected in the model.</param>
		/// <param name="lengthX">parallel to x, the AvailableLengthX.</param>
		/// <param name="lengthY">parallel to y, the AvailableLengthY.</param>
		/// <param name="thickness">the thickness of the block.</param>
		/// <param name="fcConcrete">the cylindrical strength of the concrete.</param>
		/// <param name="hasGrout">true if there is grout under base/click<c>cpB</c>.</param>
		/// <param name="fcGrout">is the _fc of the grout underneath. This can be different from <paramref name="fcConcrete"/>.</param>
		/// <param name="isCracked">
		/// <list type="table">
		/// <item><see langword="false"/> for non seismic cases.</item>
		/// <item>If seismic, is the cylindrical strength of the concrete and the grout (if applicable) at least 2500 psi or 17.2 MPa,
		/// the width and thickness of the block are at least 1.5 times the embedment length 
		/// (Eqs. 5, 40, 44, 67), and the thickness of the grout pad, if applicable, does not exceed 
		/// the projection of the base plate beyond the face of the anchor rod (Eqs. 5, 37, 48, 71). Otherwise, 
		/// assume that the block is cracked.</item>
		/// </list>
		/// </param>
		public Pedestal(bool selected, double lengthX, double lengthY, double thickness, double fcConcrete, bool hasGrout, double fcGrout, bool isCracked) : base(selected) {
			// Fields are readonly; changes go through ToBuilder so an existing Pedestal never
			// mutates.
			mLengthX = lengthX;
			mLengthY = lengthY;
			mThickness = thickness;
			mFcConcrete = fcConcrete;
			mHasGrout = hasGrout;
			mFcGrout = fcGrout;
			mIsCracked = isCracked;
		}
		/// <summary>
		/// Make a builder from an existing object. 
		/// </summary>
		/// <returns>The PedestalBuilder.</returns>
		public PedestalBuilder ToBuilder() => new PedestalBuilder(this);
		/// <summary>
		/// The AvailableLengthX.
		/// </summary>
		public double LengthX => mLengthX;
		/// <summary>
		/// The AvailableLengthY.
		/// </summary>
		public double LengthY => mLengthY;
		/// <summary>
		/// The thickness of the block.
		/// </summary>
		public double Thickness => mThickness;
		/// <summary>
		/// Cylindrical strength of the concrete, in the same units as FcGrout so the two can be
		/// compared by EffectiveSupportStrength.
		/// </summary>
		public double FcConcrete => mFcConcrete;
		/// <summary>
		/// True if there is grout applied.
		/// </summary>
		public bool HasGrout => mHasGrout;
		/// <summary>
		/// Used only when HasGrout is true; may differ from FcConcrete.
		/// </summary>
		public double FcGrout => mFcGrout;
		/// <summary>
		/// True if the concrete is cracked.
		/// </summary>
		public bool IsCracked => mIsCracked;
		/// <summary>
		/// Bearing strength is capped by the weaker of grout and concrete when grout is present;
		/// without grout FcGrout is ignored entirely. Example: concrete 4000, grout 3000 gives
		/// 3000; no grout gives 4000.
		/// </summary>
		public double EffectiveSupportStrength {
			get {
				if (!HasGrout) { return FcConcrete; }
				return Math.Min(FcGrout, FcConcrete);
			}
		}
		/// <summary>
		/// FcGrout is required to be positive even when HasGrout is false, so a pedestal without
		/// grout still needs a positive grout strength to validate.
		/// </summary>
		public override string? IsValid() {
			return CheckPositive((LengthX, "LengthX"), (LengthY, "LengthY"), (Thickness, "Thickness"), (FcConcrete, "Concrete Strength"), (FcGrout, "Grout Strength"));

		}
	}

}
