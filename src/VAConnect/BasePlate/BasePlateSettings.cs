/*
 * Holds the base-plate project settings as an immutable object, with BPBuilder as the mutable twin
 * a property grid edits; ToBPBuilder copies every value out and BPBuilder.ToImmutable copies them
 * back into a new instance. Equality compares doubles with a tolerance, so values differing by
 * less than it still compare equal. The builder hides the finite-element options unless FEA is on,
 * and its Write and Read keep the fields in one order behind a version tag, filling fields absent
 * from older streams from Default.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Interfaces;
using System.Collections.Immutable;

namespace IXRARIX.VAConnect.BasePlate
{
	public sealed class BasePlateSettings : ProjectSettings
	{
		/// <summary>
		/// Starting values, and the source for fields Read finds missing: no title, billing or
		/// export path, the Design Guide One method, element area 1, concrete modulus 500,
		/// infinitely stiff anchors with a stiffness of 10000 kept for when that is turned off, and
		/// demand concentrations not ignored, with a radius of .125.
		/// </summary>
		public static BasePlateSettings Default { get; } = new BasePlateSettings(null, null, false, null, 1, 500, true, 10000, false, .125);

		public override ProjectSettings.Builder ToBuilder() => ToBPBuilder();

		/// <summary>
		/// Argument order must match the BPBuilder constructor, which takes the same ten values in
		/// the same order as the private constructor here.
		/// </summary>
		public BPBuilder ToBPBuilder() => new BPBuilder(ProjectTitle, BillingInformation, FEA, ExportPath, ElementArea,ConcreteModulus, InfiniteAnchorStiffness, AnchorStiffness, IgnoreStressConcentrations, StressConcentrationRadius);


		public bool FEA
		{
			get;
		}

		public string ExportPath
		{
			get;
		}

		public double ElementArea
		{
			get;
		}

		public double ConcreteModulus
		{
			get;
		}

		public bool InfiniteAnchorStiffness
		{
			get;
		}

		public double AnchorStiffness
		{
			get;
		}

		public bool IgnoreStressConcentrations
		{
			get;
		}

		public double StressConcentrationRadius
		{
			get;
		}

		/// <summary>
		/// Private, so instances come only from Default or BPBuilder.ToImmutable inside this class.
		/// </summary>
		private BasePlateSettings(string title, string billing, bool fea, string exportPath, double elementArea, double concreteModulus, bool infiniteAnchorStiffness, double anchorStiffness, bool ignoreStressConcentrations, double stressConcentrationRadius) : base(title, billing)
		{
			FEA = fea;
			ExportPath = exportPath;
			ElementArea = elementArea;
			ConcreteModulus = concreteModulus;
			InfiniteAnchorStiffness = infiniteAnchorStiffness;
			AnchorStiffness = anchorStiffness;
			IgnoreStressConcentrations = ignoreStressConcentrations;
			StressConcentrationRadius = stressConcentrationRadius;
		}
		#region Generated boilerplate code
		public override bool Equals(object obj) => Equals(obj as BasePlateSettings);
		/// <summary>
		/// Flags and ExportPath must match exactly; the four doubles go through Equ, so each may
		/// differ within its tolerance.
		/// </summary>
		public bool Equals(BasePlateSettings other)
			=> base.Equals(other)
			&& FEA == other.FEA
			&& ExportPath == other.ExportPath
			&& Equ(ElementArea ,other.ElementArea)
			&& Equ(ConcreteModulus , other.ConcreteModulus)
			&& InfiniteAnchorStiffness == other.InfiniteAnchorStiffness
			&& Equ(AnchorStiffness , other.AnchorStiffness)
			&& IgnoreStressConcentrations == other.IgnoreStressConcentrations
			&& Equ(StressConcentrationRadius , other.StressConcentrationRadius);

		private static bool Equ(double a , double b)
		{
			// Every double setting uses the same .001 tolerance whatever its unit.
			return DoubleUtility.EqualsWithTolerance(a, b, .001);
		}

		/// <summary>
		/// A constant hash stays consistent with Equals: values that Equ treats as equal could hash
		/// differently under any value-based hash. Every instance therefore shares one hash bucket.
		/// </summary>
		public override int GetHashCode() => 0;

		public static bool operator ==(BasePlateSettings a , BasePlateSettings b)
		{
			// The casts to Object compare references, so these checks do not call this operator
			// again; two nulls or the same instance are equal, and exactly one null is unequal.
			if((Object)a==(Object)b) return true;
			if((Object)a==null || (Object)b == null) return false;
			return a.Equals(b);
		}

		public static bool operator !=(BasePlateSettings a , BasePlateSettings b)=>!(a==b);
		#endregion
		/// <summary>
		/// Mutable copy of the settings for editing; ProjectTitle and BillingInformation are held
		/// by the base builder.
		/// </summary>
		public class BPBuilder:ProjectSettings.Builder
		{
			public BPBuilder(string title, string billing, bool fea, string exportPath, double elementArea, double concreteModulus, bool infiniteAnchorStiffness, double anchorStiffness, bool ignoreStressConcentrations, double stressConcentrationRadius)
				:base(title,billing)
			{
				FEA = fea;
				ExportPath = exportPath;
				ElementArea = elementArea;
				ConcreteModulus = concreteModulus;
				InfiniteAnchorStiffness = infiniteAnchorStiffness;
				AnchorStiffness = anchorStiffness;
				IgnoreStressConcentrations = ignoreStressConcentrations;
				StressConcentrationRadius = stressConcentrationRadius;
			}

			public override ProjectSettings ToImmutable() => new BasePlateSettings(ProjectTitle, BillingInformation, FEA, ExportPath, ElementArea, ConcreteModulus, InfiniteAnchorStiffness, AnchorStiffness, IgnoreStressConcentrations, StressConcentrationRadius);

			[Browsable(false)]
			public bool FEA
			{
				get;
				set;
			}

			[Browsable(false)]
			public string ExportPath
			{
				get;
				set;
			}

			/// <summary>
			/// Order matters: DisplayMethod treats index 0 as FEA off and index 1 as FEA on.
			/// </summary>
			static readonly ImmutableArray<string> Options = MoreLinq.Enumerate("AISC Design Guide One", "Finite Element Analysis").ToImmutableArray();

			[Category("Analysis Options")]
			[Description("Analyze the base plate using the procedure outlined in AISC's Design Guide One\r\nor use a finite element analysis. FEA is required for base plates subjected to\r\nbiaxial bending.")]
			[DisplayName("Analysis Method")]
			[IXRARIX.Core.Utility.Reflection.StringComboBox]
			public string DisplayMethod
			{
				get
				{
					if(FEA==false)return Options[0];
					else return Options[1];
				}
				// Only the exact text of Options[1] turns FEA on; any other string, including null
				// or unknown text, turns it off.
				set
				{
					FEA = value == Options[1];
				}
			}

			[Category("Analysis Options")]
			[Description("Maximum area of an element in the plate mesh.")]
			[DisplayName("Mesh Element Area")]
			[IXRARIX.Core.Utility.Reflection.Units(IXRARIX.Core.Units.ETUnit.AREA_SMALL_UNIT, IXRARIX.Core.Units.ETUnitRange.SPECIFIED_RANGE, .005, 1e3)]
			public double ElementArea
			{
				get;
				set;
			}

			[Category("Analysis Options")]
			[Description("Stiffness used when creating spring elements that model the concrete support.")]
			[DisplayName("Concrete Stiffness Modulus")]
			[IXRARIX.Core.Utility.Reflection.Units(IXRARIX.Core.Units.ETUnit.DENSITY_UNIT, IXRARIX.Core.Units.ETUnitRange.POSITIVE_VALUE)]
			public double ConcreteModulus
			{
				get;
				set;
			}

			[Category("Analysis Options")]
			[Description("Should anchorage be modeled as infinitely stiff?")]
			[DisplayName("Infinite Anchor Stiffness?")]
			[BooleanText("Yes","No")]
			public bool InfiniteAnchorStiffness
			{
				get;
				set;
			}

			[Category("Analysis Options")]
			[Description("Stiffness of each anchor.")]
			[DisplayName("Anchor Stiffness")]
			[IXRARIX.Core.Utility.Reflection.Units(IXRARIX.Core.Units.ETUnit.LINEAR_FORCE_UNIT, IXRARIX.Core.Units.ETUnitRange.POSITIVE_VALUE)]
			public double AnchorStiffness
			{
				get;
				set;
			}

			[Category("Analysis Options")]
			[Description("Ignore spike in bending moment demand very near the corners of rectangular or I-shape columns?")]
			[DisplayName("Ignore Demand Concentrations?")]
			[BooleanText("Yes","No")]
			public bool IgnoreStressConcentrations
			{
				get;
				set;
			}

			[Category("Analysis Options")]
			[Description("How far away from the corners of rectangular and I-shape columns shold demands be ignored?")]
			[DisplayName("Demand Concentration Distance")]
			[IXRARIX.Core.Utility.Reflection.Units(IXRARIX.Core.Units.ETUnit.LENGTH_SMALL_UNIT, IXRARIX.Core.Units.ETUnitRange.POSITIVE_VALUE)]
			public double StressConcentrationRadius
			{
				get;
				set;
			}

			[Category("Analysis Options")]
			[DisplayName("Export FEA model to VisualAnalysis")]
			[IXRARIX.Core.Utility.Reflection.DialogControl]
			public string SaveVAP => "Click to Export...";

			public override IReadOnlyList<string> StringDropDownOptions(string propertyName)
			{
				if(propertyName=="DisplayMethod")
				{
					return Options;
				}
				else return base.StringDropDownOptions(propertyName);
			}

			/// <summary>
			/// Example: with FEA on and InfiniteAnchorStiffness on, AnchorStiffness stays hidden;
			/// turning InfiniteAnchorStiffness off shows it. With FEA off every option listed here
			/// is hidden, SaveVAP included.
			/// </summary>
			public override bool Visible(string propertyName, string categoryName)
			{
				switch(propertyName)
				{
					case "ElementArea":
					case "ConcreteModulus":
					case "InfiniteAnchorStiffness":
					case "SaveVAP":
					case "IgnoreStressConcentrations":
						return FEA;
					case "AnchorStiffness":
						return FEA && !InfiniteAnchorStiffness;
					case "StressConcentrationRadius":
						return FEA && IgnoreStressConcentrations;
					default:
						return base.Visible(propertyName, categoryName);
				}
			}

			public override void Write(BinaryWriter stream)
			{
				stream.Write(20200727);
				base.Write(stream);
				stream.Write(FEA);
				// ExportPath may be null, so it goes through WriteNull, which Read pairs with
				// ReadNullString.
				ReadFile.WriteNull(ExportPath, stream);
				stream.Write(ElementArea);
				stream.Write(ConcreteModulus);
				stream.Write(InfiniteAnchorStiffness);
				stream.Write(AnchorStiffness);
				stream.Write(IgnoreStressConcentrations);
				stream.Write(StressConcentrationRadius);
				stream.Write(20200727);
			}

			public override void Read(BinaryReader stream)
			{
				// version is the tag found in the stream, and each later field is read only if
				// that version is new enough to hold it: ExportPath from 20200417, ElementArea,
				// ConcreteModulus and AnchorStiffness from 20200716, and the other three from
				// 20200727. A missing ExportPath becomes null; the rest take their values from
				// Default.
				int version = ReadFile.CheckVersion(stream, "BasePlateSettings", 20200727);
				base.Read(stream);
				FEA = stream.ReadBoolean();
				ExportPath = version < 20200417 ? null : ReadFile.ReadNullString(stream);
				ElementArea = version < 20200716 ? Default.ElementArea : stream.ReadDouble();
				ConcreteModulus = version < 20200716 ? Default.ConcreteModulus : stream.ReadDouble();
				InfiniteAnchorStiffness = version < 20200727 ? Default.InfiniteAnchorStiffness : stream.ReadBoolean();
				AnchorStiffness = version < 20200716 ? Default.AnchorStiffness : stream.ReadDouble();
				IgnoreStressConcentrations = version < 20200727 ? Default.IgnoreStressConcentrations : stream.ReadBoolean();
				StressConcentrationRadius = version < 20200727 ? Default.StressConcentrationRadius : stream.ReadDouble();

				// Checks the trailing tag written by Write against the leading one.
				ReadFile.DoubleCheckVersion(stream, version);
			}
		}
	}
}
