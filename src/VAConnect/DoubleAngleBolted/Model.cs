/*
 * Combines a coped beam, its support and the bolted double angle into one immutable model, with a
 * builder for editing and binary storage. Each With method returns a new model. Replacing the beam
 * copies a changed web thickness into the angle separation. IsValid runs each part's own checks
 * first, then the fit checks between angle and beam, and reports only the first message.
 */
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using System;
using System.IO;
using System.Linq;

namespace IXRARIX.VAConnect.DoubleAngleBolted
{
	public class Model : IModel
	{
		private readonly CopedBeam beam;
		private readonly Support support;
		private readonly DoubleAngleBolted doubleAngle;

		public CopedBeam Beam => this.beam;
		public Support Support => this.support;
		public DoubleAngleBolted DoubleAngleBolted => this.doubleAngle;

		public Model With(CopedBeam beam)
		{
			// The angle is rebuilt through its builder only when the thicknesses differ; otherwise
			// the existing angle is reused.
			if (!DoubleUtility.Equals(Beam.WebThickness, beam.WebThickness)) // update separation if thickness changed
			{
				DoubleAngleBoltedBuilder doubleAngle = DoubleAngleBolted.ToBuilder();
				doubleAngle.Separation = beam.WebThickness;
				return new Model(beam, Support, doubleAngle.ToImmutable());
			}
			return new Model(beam, Support, DoubleAngleBolted);
		}

		public Model With(Support support) => new Model(this.Beam, support, this.DoubleAngleBolted);
		public Model With(DoubleAngleBolted doubleAngle) => new Model(this.Beam, this.Support, doubleAngle);

		public Model(CopedBeam beam, Support support, DoubleAngleBolted doubleAngle)
		{
			Debugging.AssertObject(beam, "beam sent to Model");
			Debugging.AssertObject(support, "support sent to Model");
			Debugging.AssertObject(doubleAngle, "double angle sent to Model");
			this.beam = beam;
			this.support = support;
			this.doubleAngle = doubleAngle;
		}

		public static Model Preferred() => new ModelBuilder().ToImmutable();

		public ModelBuilder ToBuilder() => new ModelBuilder(this);

		/// <summary>
		/// The fit checks come last, so they run only after every part has passed its own checks.
		/// Min and Max over the bolt locations below would throw on an empty sequence.
		/// </summary>
		public string IsValid() => this.Beam.IsValid() ?? this.Support.IsValid() ?? this.DoubleAngleBolted.IsValid() ?? CheckLength() ?? CheckBoltsA() ?? CheckBoltsBottom() ?? CheckBoltsTop();

		public bool HaveSelection => this.Beam.Selected || this.Support.Selected || this.DoubleAngleBolted.Selected;

		public IModel UnselectAll()
		{
			ModelBuilder builder = ToBuilder();
			builder.UnselectAll();
			return builder.ToImmutable();
		}

		private string CheckLength()
		{
			if (this.DoubleAngleBolted.Length > this.Beam.TDimension)
				return "Double angle must fit within the beam's T dimension.";
			return null;
		}

		private string CheckBoltsA()
		{
			// A, minus the bolt radius and the beam's Offset, must stay positive: a 2, diameter
			// 0.75 and offset 1 give 2 − 0.375 − 1 = 0.625, which passes.
			if (this.DoubleAngleBolted.A - this.DoubleAngleBolted.Bolts.Typical.Diameter / 2 - this.Beam.Offset <= 0)
				return "Bolts must be within the beam web.";
			return null;
		}

		private string CheckBoltsBottom()
		{
			// Places the beam's bottom at Length/2 − Depth/2 in bolt coordinates, with the beam's
			// mid-depth at the angle's mid-length, then raises it by Dcb. For example, length 6,
			// depth 12 and Dcb 2 give −1, so the bottom edge of the lowest bolt must lie above −1.
			if (this.DoubleAngleBolted.Bolts.Bolts.Select(b => b.Location.Y).Min() - this.DoubleAngleBolted.Bolts.Typical.Diameter / 2 <= this.DoubleAngleBolted.Length / 2 - this.Beam.Depth / 2 + this.Beam.Dcb)
				return "Bolts must be within the beam web.";
			return null;
		}

		private string CheckBoltsTop()
		{
			// Mirror of the bottom check: the top edge of the highest bolt must stay below
			// Length/2 + Depth/2 − Dct.
			if (this.DoubleAngleBolted.Bolts.Bolts.Select(b => b.Location.Y).Max() + this.DoubleAngleBolted.Bolts.Typical.Diameter / 2 >= this.DoubleAngleBolted.Length / 2 + this.Beam.Depth / 2 - this.Beam.Dct)
				return "Bolts must be within the beam web.";
			return null;
		}
		
	}

	/// <summary>
	/// Writable model for double angle model.
	/// </summary>
	public class ModelBuilder
	{
		private CopedBeamBuilder beam;
		private SupportBuilder support;
		private DoubleAngleBoltedBuilder doubleAngle;

		public CopedBeamBuilder Beam { get => this.beam; set => this.beam = value; }

		public SupportBuilder Support { get => this.support; set => this.support = value; }

		public DoubleAngleBoltedBuilder DoubleAngle { get => this.doubleAngle; set => this.doubleAngle = value; }

		public ModelBuilder()
		{
			this.Beam = new CopedBeamBuilder();
			this.Support = new SupportBuilder();
			this.DoubleAngle = new DoubleAngleBoltedBuilder();
		}

		public ModelBuilder(Model model)
		{
			this.Beam = new CopedBeamBuilder(model.Beam);
			this.Support = model.Support.ToBuilder();
			this.DoubleAngle = model.DoubleAngleBolted.ToBuilder();
		}
		
		/// <summary>
		/// ?. passes null for any missing builder, for example after Read returns a record with a
		/// null part.
		/// </summary>
		public Model ToImmutable() => new Model(this.Beam?.ToImmutable(), this.Support?.ToImmutable(), this.DoubleAngle?.ToImmutable());

		public void UnselectAll() => BuilderUtilities.UnselectAll(new Builder[] { this.Beam, this.Support, this.DoubleAngle });

		public void Write(BinaryWriter stream)
		{
			// Each part goes through WriteNull and is read back with ReadNull in the same order.
			stream.Write(20181226); // version
			ReadFile.WriteNull(this.Beam, stream);
			ReadFile.WriteNull(this.Support, stream);
			ReadFile.WriteNull(this.DoubleAngle, stream);
			stream.Write(20181226);
		}

		public void Read(BinaryReader stream)
		{
			int v = ReadFile.CheckVersion(stream, "ModelBuilder", 20181226);
			this.Beam = ReadFile.ReadNull<CopedBeamBuilder>(stream);
			this.Support = ReadFile.ReadNull<SupportBuilder>(stream);
			this.DoubleAngle = ReadFile.ReadNull<DoubleAngleBoltedBuilder>(stream);
			ReadFile.DoubleCheckVersion(stream, v);
		}
	}
}
