/*
 * Keeps the computed section properties of a shape as an immutable snapshot: elastic values keyed
 * by Prop, plastic values keyed by PlasticProp, and a list of per-part results. The constructor is
 * private, so a snapshot is made through the nested Builder. Its parameterless constructor seeds
 * every key from Extensions with a default, the indexers fill values, AddPart appends parts, and
 * ToImmutable freezes the lot. ToBuilder goes the other way, copying a snapshot into a fresh
 * builder for editing. Each public property reads one dictionary key and carries unit, category
 * and display attributes for presentation.
 */
using System;
using System.Collections.Immutable;
using System.ComponentModel;
using System.Linq;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.Core.ShapeCalculator
{
	public class SimpleProperties
	{
		public class Builder
		{
			/// <summary>
			/// Keys are seeded from Extensions.Props, so every Prop in that list can be read at
			/// once and yields 0 until assigned.
			/// </summary>
			private readonly ImmutableDictionary<Prop, double>.Builder mData;
			/// <summary>
			/// Plastic values are nullable, so null means "not set" and stays distinct from a real
			/// value of 0.
			/// </summary>
			private readonly ImmutableDictionary<PlasticProp, double?>.Builder mPlastic;
			private readonly ImmutableList<PartProperties>.Builder mParts;
			/// <summary>
			/// No code here sets these flags. ToImmutable copies them unchanged, so whoever fills
			/// the builder must set them.
			/// </summary>
			public bool HadMultipleModuli {get;set;}
			public bool HadMultipleFy {get;set;}

			public Builder()
			{
				mData = ImmutableDictionary.CreateBuilder<Prop, double>();
				foreach (var p in Extensions.Props)
				{
					// Add throws on a duplicate key, so Extensions.Props must not list the same
					// Prop twice.
					mData.Add(p, 0);
				}

				mPlastic = ImmutableDictionary.CreateBuilder<PlasticProp, double?>();
				foreach (var p in Extensions.PlasticProps)
				{
					// Every plastic entry starts as null rather than 0. A property that is never
					// computed therefore reads back as null from Zx, Zy, Xpna or Ypna.
					mPlastic.Add(p, null);
				}

				mParts = ImmutableList.CreateBuilder<PartProperties>();

				HadMultipleModuli = false;
				HadMultipleFy = false;
			}

			/// <summary>
			/// ToBuilder on each immutable collection gives a builder that starts with the
			/// snapshot's contents. Edits here leave the source SimpleProperties unchanged.
			/// </summary>
			public Builder(SimpleProperties props)
			{
				mData = props.mData.ToBuilder();
				mPlastic = props.mPlastic.ToBuilder();
				mParts = props.Parts.ToBuilder();
				HadMultipleModuli = props.HadMultipleModuli;
				HadMultipleFy = props.HadMultipleFy;
			}

			/// <summary>
			/// The getter throws KeyNotFoundException for a key that is absent. The setter adds a
			/// missing key or replaces an existing value.
			/// </summary>
			public double this[Prop p]
			{
				get { return mData[p]; }
				set { mData[p] = value; }
			}

			/// <summary>
			/// Assign null to mark a plastic value as unavailable again.
			/// </summary>
			public double? this[PlasticProp p]
			{
				get { return mPlastic[p]; }
				set { mPlastic[p] = value; }
			}

			/// <summary>
			/// Parts are kept in insertion order and duplicates are not rejected. FindPart returns
			/// the first match, so an earlier part with the same name shadows later ones.
			/// </summary>
			public void AddPart(PartProperties flow)
			{
				mParts.Add(flow);
			}

			/// <summary>
			/// Each call freezes the current state into a new object. The builder stays usable, and
			/// later edits to it do not reach snapshots already returned.
			/// </summary>
			public SimpleProperties ToImmutable()
			{
				return new SimpleProperties(mData.ToImmutable(), mPlastic.ToImmutable(), mParts.ToImmutable(), HadMultipleModuli, HadMultipleFy);
			}
		}

		private readonly ImmutableDictionary<Prop, double> mData;
		private readonly ImmutableDictionary<PlasticProp, double?> mPlastic;

		private readonly bool mHadMultipleModuli;
		private readonly bool mHadMultipleFy;
		private readonly ImmutableList<PartProperties> mParts;

		/// <summary>
		/// The immutable collections are stored by reference. They cannot change, so sharing them
		/// between snapshots is sound.
		/// </summary>
		private SimpleProperties(ImmutableDictionary<Prop, double> data, ImmutableDictionary<PlasticProp, double?> plastic, ImmutableList<PartProperties> parts, bool multipleE, bool multipleFy)
		{
			mData = data;
			mPlastic = plastic;
			mParts = parts;
			mHadMultipleModuli = multipleE;
			mHadMultipleFy = multipleFy;
		}

		/// <summary>
		/// Use this to derive an edited copy, for example ToBuilder(), set a value, then
		/// ToImmutable().
		/// </summary>
		public Builder ToBuilder()
		{
			return new Builder(this);
		}

		/// <summary>
		/// Each getter below indexes mData or mPlastic directly. A key absent from the dictionary,
		/// which can happen if the builder was not seeded from Extensions, throws instead of
		/// returning a default.
		/// </summary>
		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
		[Category("Overall"), DisplayName("Depth"), Description("Overall maximum dimension in the Y direction")]
		public double Depth => mData[Prop.Depth];

		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
		[Category("Overall"), DisplayName("Width"), Description("Overall maximum dimension in the X direction")]
		public double Width => mData[Prop.Width];

		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
		[Category("Overall"), DisplayName("Perimeter"), Description("Distance around the boundary of the shape")]
		public double Perimeter => mData[Prop.Perimeter];

		[Units(ETUnit.LINEAR_FORCE_UNIT, ETUnitRange.POSITIVE_VALUE)]
		[Category("Overall"), DisplayName("Weight"), Description("Weight per unit-length of the net section, if it were extruded out of plane.")]
		public double Weight => mData[Prop.Weight];

		/// <summary>
		/// Per its description, a part whose modulus is twice EBase has n = E/Ebase = 2 in
		/// transformed-property calculations.
		/// </summary>
		[Units(ETUnit.STRESS_UNIT)]
		[Category("Overall"), DisplayName("E_base"), Description("Base modulus of elasticity. Used in calculations having transformed properties (n = E/Ebase)")]
		public double EBase => mData[Prop.EBase];

		/// <summary>
		/// FyBase plays the same role for yield stress. For example, a part with Fy = 1.5 × FyBase
		/// scales by 1.5.
		/// </summary>
		[Units(ETUnit.STRESS_UNIT)]
		[Category("Overall"), DisplayName("Fy_base"), Description("Base yield stress. Used in calculations having transformed properties (Fy/Fybase)")]
		public double FyBase => mData[Prop.FyBase];

		/// <summary>
		/// The Elastic and Plastic markers tag these properties by kind. They carry no data
		/// themselves.
		/// </summary>
		[Elastic]
		[Units(ETUnit.AREA_SMALL_UNIT)]
		[Category("Geometric Properties"), DisplayName("Area"), Description("Cross-sectional area")]
		public double Area => mData[Prop.Area];

		[Elastic]
		[Units(ETUnit.INERTIA_UNIT)]
		[Category("Geometric Properties"), DisplayName("Ix"), Description("Moment of inertia about the centroidal x-axis")]
		public double Ix => mData[Prop.Ix];

		[Elastic]
		[Units(ETUnit.INERTIA_UNIT)]
		[Category("Geometric Properties"), DisplayName("Iy"), Description("Moment of inertia about the centroidal y-axis")]
		public double Iy => mData[Prop.Iy];

		[Elastic]
		[Units(ETUnit.INERTIA_UNIT)]
		[Category("Geometric Properties"), DisplayName("Ixy"), Description("Product of inertia about the centroidal x and y-axes")]
		public double Ixy => mData[Prop.Ixy];

		[Units(ETUnit.LENGTH_SMALL_UNIT)]
		[Category("Geometric Properties"), DisplayName("rx"), Description("Radius of gyration about the x-axis")]
		[Elastic]
		public double rx => mData[Prop.rx];

		[Units(ETUnit.LENGTH_SMALL_UNIT)]
		[Category("Geometric Properties"), DisplayName("ry"), Description("Radius of gyration about the y-axis")]
		[Elastic]
		public double ry => mData[Prop.ry];

		[Elastic]
		[Units(ETUnit.SECTION_MODULUS_UNIT)]
		[Category("Geometric Properties"), DisplayName("Sx+"), Description("Elastic section modulus about the x-axis in the positive y direction")]
		public double SxPlus => mData[Prop.SxPlus];

		[Elastic]
		[Units(ETUnit.SECTION_MODULUS_UNIT)]
		[Category("Geometric Properties"), DisplayName("Sx-"), Description("Elastic section modulus about the x-axis in the negative y direction")]
		public double SxMinus => mData[Prop.SxMinus];

		[Elastic]
		[Units(ETUnit.SECTION_MODULUS_UNIT)]
		[Category("Geometric Properties"), DisplayName("Sy+"), Description("Elastic section modulus about the y-axis in the positive x direction")]
		public double SyPlus => mData[Prop.SyPlus];

		[Elastic]
		[Units(ETUnit.SECTION_MODULUS_UNIT)]
		[Category("Geometric Properties"), DisplayName("Sy-"), Description("Elastic section modulus about the y-axis in the negative x direction")]
		public double SyMinus => mData[Prop.SyMinus];

		[Elastic]
		[Units(ETUnit.LENGTH_SMALL_UNIT)]
		[Category("Geometric Properties"), DisplayName("Xc"), Description("X coordinate of the cross-section's centroid relative to the global origin")]
		public double CentroidX => mData[Prop.CentroidX];

		[Elastic]
		[Units(ETUnit.LENGTH_SMALL_UNIT)]
		[Category("Geometric Properties"), DisplayName("Yc"), Description("Y coordinate of the cross-section's centroid relative to the global origin")]
		public double CentroidY => mData[Prop.CentroidY];

		[Elastic]
		[Units(ETUnit.INERTIA_UNIT)]
		[Category("Principal Properties"), DisplayName("I1"), Description("Moment of inertia about the major principal axis")]
		public double I1 => mData[Prop.I1];

		[Elastic]
		[Units(ETUnit.INERTIA_UNIT)]
		[Category("Principal Properties"), DisplayName("I2"), Description("Moment of inertia about the minor principal axis")]
		public double I2 => mData[Prop.I2];

		[Elastic]
		[Units(ETUnit.ANGLE_UNIT)]
		[Category("Principal Properties"), DisplayName("α"), Description("Orientation of the major principal axis, counterclockwise from the x-axis")]
		public double PrincipalAngle => mData[Prop.PrincipalAngle];

		[Elastic]
		[Units(ETUnit.LENGTH_SMALL_UNIT)]
		[Category("Principal Properties"), DisplayName("r1"), Description("Radius of gyration about the major principal axis")]
		public double r1 => mData[Prop.r1];

		[Elastic]
		[Units(ETUnit.LENGTH_SMALL_UNIT)]
		[Category("Principal Properties"), DisplayName("r2"), Description("Radius of gyration about the minor principal axis")]
		public double r2 => mData[Prop.r2];

		[Elastic]
		[Units(ETUnit.SECTION_MODULUS_UNIT)]
		[Category("Principal Properties"), DisplayName("S1+"), Description("Elastic section modulus about the major principal axis in the positive minor principal direction")]
		public double S1Plus => mData[Prop.S1Plus];

		[Elastic]
		[Units(ETUnit.SECTION_MODULUS_UNIT)]
		[Category("Principal Properties"), DisplayName("S1-"), Description("Elastic section modulus about the major principal axis in the negative minor principal direction")]
		public double S1Minus => mData[Prop.S1Minus];

		[Elastic]
		[Units(ETUnit.SECTION_MODULUS_UNIT)]
		[Category("Principal Properties"), DisplayName("S2+"), Description("Elastic section modulus about the minor principal axis in the positive major principal direction")]
		public double S2Plus => mData[Prop.S2Plus];

		[Elastic]
		[Units(ETUnit.SECTION_MODULUS_UNIT)]
		[Category("Principal Properties"), DisplayName("S2-"), Description("Elastic section modulus about the minor principal axis in the negative major principal direction")]
		public double S2Minus => mData[Prop.S2Minus];

		[Elastic]
		[Units(ETUnit.INERTIA_UNIT)]
		[Category("Polar Properties"), DisplayName("Ip"), Description("Polar moment of inertia about the centroid")]
		public double Ip => mData[Prop.Ip];

		[Elastic]
		[Units(ETUnit.LENGTH_SMALL_UNIT)]
		[Category("Polar Properties"), DisplayName("rp"), Description("Polar radius of gyration")]
		public double rp => mData[Prop.rp];

		/// <summary>
		/// The plastic getters return double? and stay null unless a value was assigned through the
		/// builder's PlasticProp indexer.
		/// </summary>
		[Plastic]
		[Units(ETUnit.SECTION_MODULUS_UNIT)]
		[Category("Plastic Properties"), DisplayName("Zx"), Description("Plastic section modulus about the x plastic neutral axis")]
		public double? Zx => mPlastic[PlasticProp.Zx];

		[Plastic]
		[Units(ETUnit.SECTION_MODULUS_UNIT)]
		[Category("Plastic Properties"), DisplayName("Zy"), Description("Plastic section modulus about the y plastic neutral axis")]
		public double? Zy => mPlastic[PlasticProp.Zy];

		[Plastic]
		[Units(ETUnit.LENGTH_SMALL_UNIT)]
		[Category("Plastic Properties"), DisplayName("Xpna"), Description("Location of the cross-section's Y plastic neutral axis relative to the global origin.")]
		public double? Xpna => mPlastic[PlasticProp.Xpna];

		[Plastic]
		[Units(ETUnit.LENGTH_SMALL_UNIT)]
		[Category("Plastic Properties"), DisplayName("Ypna"), Description("Location of the cross-section's X plastic neutral axis relative to the global origin.")]
		public double? Ypna => mPlastic[PlasticProp.Ypna];

		/// <summary>
		/// Browsable(false) keeps these flags out of property-grid displays, while the
		/// Browsable-free properties above do show.
		/// </summary>
		[Browsable(false)]
		public bool HadMultipleModuli => mHadMultipleModuli;

		[Browsable(false)]
		public bool HadMultipleFy => mHadMultipleFy;

		/// <summary>
		/// The list is immutable, so callers can enumerate it but cannot add or remove parts
		/// without going through a builder.
		/// </summary>
		[Elastic]
		public ImmutableList<PartProperties> Parts => mParts;

		/// <summary>
		/// Matching ignores case under the current culture, so "Web" finds a part named "web". The
		/// method returns the first match in list order, or null when none matches.
		/// </summary>
		public PartProperties FindPart(string name)
		{
			return Parts.FirstOrDefault(p => string.Equals(name, p.Name, StringComparison.CurrentCultureIgnoreCase));
		}
	}

	/// <summary>
	/// This marker attribute has no members. Its only effect is as a tag on elastic properties and
	/// on Parts.
	/// </summary>
	public class ElasticAttribute : Attribute
	{
	}

	/// <summary>
	/// This is the plastic counterpart of ElasticAttribute, placed on the nullable plastic-modulus
	/// and neutral-axis properties.
	/// </summary>
	public class PlasticAttribute : Attribute
	{
	}

	/// <summary>
	/// Supplies the lists of enum values that Builder uses to seed its dictionaries.
	/// </summary>
	public static class Extensions
	{
		static Extensions()
		{
			// The collections are wrapped in Lazy, so building the lists is deferred until Props
			// or PlasticProps is first read.
			mProps = EnumHelpers.BuildLazyCollection<Prop>();
			mPlasticProps = EnumHelpers.BuildLazyCollection<PlasticProp>();
		}

		private static readonly Lazy<System.Collections.Generic.IReadOnlyList<Prop>> mProps;
		private static readonly Lazy<System.Collections.Generic.IReadOnlyList<PlasticProp>> mPlasticProps;

		/// <summary>
		/// The list is exposed as IEnumerable, so callers can iterate it but get no list interface
		/// to work with.
		/// </summary>
		public static System.Collections.Generic.IEnumerable<Prop> Props => mProps.Value;
		public static System.Collections.Generic.IEnumerable<PlasticProp> PlasticProps => mPlasticProps.Value;
	}

	/// <summary>
	/// Pairs one named part with its material and its own SimpleProperties, so a part's results
	/// nest inside the whole section's Parts list.
	/// </summary>
	public class PartProperties
	{
		private readonly string mName;
		private readonly IMeshMaterial mMaterial;
		private readonly SimpleProperties mProperties;

		public string Name => mName;
		public IMeshMaterial Material => mMaterial;
		public SimpleProperties Properties => mProperties;

		public PartProperties(string name, IMeshMaterial material, SimpleProperties properties)
		{
			// The name, material and properties are checked in that order before any field is
			// assigned.
			Debugging.AssertString(name, "name sent to PartProperties");
			Debugging.AssertObject(material, "material sent to PartProperties");
			Debugging.AssertObject(properties, "properties sent to PartProperties");

			mName = name;
			mMaterial = material;
			mProperties = properties;
		}
	}
}
