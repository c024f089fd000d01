/*
 * Holds the support's thickness, yield stress and ultimate stress as an immutable value with a
 * builder round trip. IsValid passes all three to CheckPositive and returns its result.
 */
using IXRARIX.Core.Utility;

namespace IXRARIX.VAConnect.DoubleAngleBolted
{
	/// <summary>
	/// immutable Support.
	/// </summary>
	public class Support : ModelObject
	{
		private readonly double thickness;
		private readonly double fy;
		private readonly double fu;

		public Support(bool selected, double t, double fy, double fu) : base(selected)
		{
			this.thickness = t;
			this.fy = fy;
			this.fu = fu;
		}

		public SupportBuilder ToBuilder() => new SupportBuilder(this);

		public double Thickness => this.thickness;

		public double Fy => this.fy;

		public double Fu => this.fu;

		public override string IsValid() => CheckPositive((Thickness, nameof(Thickness)), (Fy, nameof(Fy)), (Fu, nameof(Fu)));

	}
}
