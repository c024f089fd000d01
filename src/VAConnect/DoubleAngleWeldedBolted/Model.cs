/*
 * Holds an immutable model of a coped beam joined to a support by a double angle, with a fillet
 * weld at the support and bolts in the beam web. Edits go through the With overloads, which return
 * a new Model, or through ModelBuilder, whose ToImmutable builds a new Model from each part's
 * builder. IsValid runs the part checks and then the geometric checks in a fixed order, returning
 * the first message or null when all pass. ModelBuilder also writes and reads its three parts
 * between matching version markers.
 */
using System;
using System.Linq;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;

namespace IXRARIX.VAConnect.DoubleAngleWeldedBolted
{
	public class Model : IModel
	{
		private readonly CopedBeam mBeam;
		private readonly Support mSupport;
		private readonly DoubleAngleWeldedBolted mDoubleAngle;
		public CopedBeam Beam => mBeam;
		public Support Support => mSupport;

		public DoubleAngleWeldedBolted DoubleAngleWeldedBolted => mDoubleAngle;

		/// <summary>
		/// When the new beam's web thickness differs, the angle is rebuilt with Separation set to
		/// that thickness; otherwise the existing angle object is reused. For example, going from a
		/// 0.30 to a 0.375 web gives an angle with Separation 0.375.
		/// </summary>
		public Model With(CopedBeam beam)
		{
			if (!DoubleUtility.Equals(this.Beam.WebThickness, beam.WebThickness))
			{
				DoubleAngleWeldedBoltedBuilder dbl = this.DoubleAngleWeldedBolted.ToBuilder();
				dbl.Separation = beam.WebThickness;
				return new Model(beam, this.Support, dbl.ToImmutable());
			}
			return new Model(beam, this.Support, this.DoubleAngleWeldedBolted);
		}
		/// <summary>
		/// Unlike With(CopedBeam), these overloads leave the angle separation as it is.
		/// </summary>
		public Model With(Support support) => new Model(this.Beam, support, this.DoubleAngleWeldedBolted);
		public Model With(DoubleAngleWeldedBolted doubleAngle) => new Model(this.Beam, this.Support, doubleAngle);
		/// <summary>
		/// Each part is passed to Debugging.AssertObject. ModelBuilder.ToImmutable can hand in null
		/// parts through its null-conditional calls.
		/// </summary>
		public Model(CopedBeam beam, Support support, DoubleAngleWeldedBolted doubleAngle)
		{
			Debugging.AssertObject(beam, "beam sent to Model");
			Debugging.AssertObject(support, "support sent to Model");
			Debugging.AssertObject(doubleAngle, "double angle sent to Model");

			mBeam = beam;
			mSupport = support;
			mDoubleAngle = doubleAngle;
		}
		public static Model Preferred() => new ModelBuilder().ToImmutable();
		public ModelBuilder ToBuilder() => new ModelBuilder(this);

		/// <summary>
		/// The ?? chain stops at the first non-null message. The geometric checks therefore run
		/// only after all three parts have passed their own IsValid.
		/// </summary>
		public string IsValid() => this.Beam.IsValid() ?? this.Support.IsValid() ?? this.DoubleAngleWeldedBolted.IsValid() ?? this.WithinT() ?? this.BoltsInWeb() ?? this.BoltsInWeb2() ?? this.BoltsInWeb3()
			?? this.SupportWeldCheck();
		/// <summary>
		/// True when any one of the three parts is selected.
		/// </summary>
		public bool HaveSelection => this.Beam.Selected || this.Support.Selected || this.DoubleAngleWeldedBolted.Selected;

		public IModel UnselectAll()
		{
			ModelBuilder rv = ToBuilder();
			rv.UnselectAll();

			return rv.ToImmutable();
		}

		/// <summary>
		/// Fails only when the angle length exceeds the beam's T dimension; an equal length passes.
		/// </summary>
		private string WithinT() => this.DoubleAngleWeldedBolted.Length > this.Beam.TDimension ? $"Double angle must fit within the beam's T dimension." : null;
		/// <summary>
		/// Subtracts half the bolt diameter and the beam offset from A, and fails when the result
		/// is zero or less. For example, A 1.5, diameter 0.75 and Offset 1.125 give 1.5 - 0.375 -
		/// 1.125 = 0, which fails.
		/// </summary>
		private string BoltsInWeb() => ((this.DoubleAngleWeldedBolted.A - this.DoubleAngleWeldedBolted.Bolts.Typical.Diameter / 2) - this.Beam.Offset) <= 0
			? $"Bolts must be within the beam web."
			: null;
		/// <summary>
		/// Compares the lowest bolt edge with Length/2 - Depth/2 + Dcb. For example, Length 12,
		/// Depth 18 and Dcb 2 give a limit of -1, so a bolt at Y -1.5 with diameter 0.75 reaches
		/// -1.875 and fails. Min throws if the bolt list is empty.
		/// </summary>
		private string BoltsInWeb2() => this.DoubleAngleWeldedBolted.Bolts.Bolts.Select(b => b.Location.Y).Min() - this.DoubleAngleWeldedBolted.Bolts.Typical.Diameter / 2 <=
			this.DoubleAngleWeldedBolted.Length / 2 - this.Beam.Depth / 2 + this.Beam.Dcb
			? $"Bolts must be within the beam web."
			: null;
		/// <summary>
		/// Mirrors BoltsInWeb2 for the highest bolt edge against Length/2 + Depth/2 - Dct; touching
		/// the limit also fails.
		/// </summary>
		private string BoltsInWeb3() => this.DoubleAngleWeldedBolted.Bolts.Bolts.Select(b => b.Location.Y).Max() + this.DoubleAngleWeldedBolted.Bolts.Typical.Diameter / 2 >=
			this.DoubleAngleWeldedBolted.Length / 2 + this.Beam.Depth / 2 - this.Beam.Dct
			? $"Bolts must be within the beam web."
			: null;
		/// <summary>
		/// A weld size equal to the angle thickness passes; only a larger size fails.
		/// </summary>
		private string SupportWeldCheck() => this.DoubleAngleWeldedBolted.SupportFilletWeld.Size > this.DoubleAngleWeldedBolted.Thickness
			? $"Support weld size cannot be larger than double angle thickness."
			: null;
	}
	/// <summary>
	/// Mutable counterpart of Model. Its parts may be set to null, and ToImmutable passes such
	/// parts on as null.
	/// </summary>
	public class ModelBuilder
	{
		private CopedBeamBuilder mBeam;
		private SupportBuilder mSupport;
		private DoubleAngleWeldedBoltedBuilder mDoubleAngle;
		public CopedBeamBuilder Beam
		{
			get { return mBeam; }
			set { mBeam = value; }
		}

		public SupportBuilder Support
		{
			get { return mSupport; }
			set { mSupport = value; }
		}

		public DoubleAngleWeldedBoltedBuilder DoubleAngle
		{
			get { return mDoubleAngle; }
			set { mDoubleAngle = value; }
		}

		/// <summary>
		/// Beam, support and angle take their builders' own defaults, except the support weld,
		/// whose Fexx and size come from DAWBPreferences.
		/// </summary>
		public ModelBuilder()
		{
			this.Beam = new CopedBeamBuilder();
			this.Support = new SupportBuilder();
			this.DoubleAngle = new DoubleAngleWeldedBoltedBuilder
			{
				SupportFilletWeld = new WeldBuilder
				{
					Fexx = DAWBPreferences.WeldFexx.DoubleValue,
					Size = DAWBPreferences.WeldSize.DoubleValue
				}
			};
		}
		/// <summary>
		/// The beam builder comes from the CopedBeamBuilder constructor, while the other two come
		/// from ToBuilder.
		/// </summary>
		public ModelBuilder(Model model)
		{
			this.Beam = new CopedBeamBuilder(model.Beam);
			this.Support = model.Support.ToBuilder();
			this.DoubleAngle = model.DoubleAngleWeldedBolted.ToBuilder();
		}

		public Model ToImmutable()
		{
			return new Model(this.Beam?.ToImmutable(), this.Support?.ToImmutable(), this.DoubleAngle?.ToImmutable());
		}

		public void UnselectAll() => BuilderUtilities.UnselectAll(new Builder[] { this.Beam, this.Support, this.DoubleAngle });

		/// <summary>
		/// Writes the same int marker before and after the three parts. Read takes the parts back
		/// in this order, so the two methods must change together.
		/// </summary>
		public void Write(System.IO.BinaryWriter stream)
		{
			stream.Write(20240308);
			ReadFile.WriteNull(this.Beam, stream);
			ReadFile.WriteNull(this.Support, stream);
			ReadFile.WriteNull(this.DoubleAngle, stream);
			stream.Write(20240308);
		}
		public void Read(System.IO.BinaryReader stream)
		{
			// The value returned here is handed to DoubleCheckVersion after the three parts,
			// pairing the leading and trailing markers that Write emits.
			int check = ReadFile.CheckVersion(stream, "ModelBuilder", 20240308);

			this.Beam = ReadFile.ReadNull<CopedBeamBuilder>(stream);
			this.Support = ReadFile.ReadNull<SupportBuilder>(stream);
			this.DoubleAngle = ReadFile.ReadNull<DoubleAngleWeldedBoltedBuilder>(stream);

			ReadFile.DoubleCheckVersion(stream, check);
		}
	}
}
