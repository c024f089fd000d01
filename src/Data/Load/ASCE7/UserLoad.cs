using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using IXRARIX.Core.Utility;

namespace IXRARIX.Data.Load.ASCE7
{
	/// <summary>
	/// A load the user defined in the load helper and kept in UserLoads.xml: its name, its source
	/// and its total area load, with the loads that make it up.
	/// </summary>
	public sealed class UserLoad : IEquatable<UserLoad>
	{
		/// <summary>
		/// One of the loads that make up a user load.
		/// </summary>
		public sealed class ContributingLoad
		{
			public ContributingLoad(string name, double magnitude)
			{
				Name = name;
				Magnitude = magnitude;
			}

			public string Name { get; }
			public double Magnitude { get; }
		}

		/// <summary>
		/// Reads a UserLoad element. Files from before the version stamp hold no TotalLoad: the
		/// total is the sum of the contributing loads.
		/// </summary>
		public UserLoad(XElement xdata, bool isLegacyFormat)
		{
			Name = xdata.ParseString("Name");
			Source = LoadUtilities.FindLoadSourceFromName(xdata.ParseString("Source"))
				?? throw new FormatException($"Unknown load source in the user load '{Name}'.");
			Components = (xdata.Element("ContributingLoads")?.Elements("Load") ?? Enumerable.Empty<XElement>())
				.Select(l => new ContributingLoad(l.ParseString("Name"), l.ParseDouble("Magnitude"))).Execute();
			Magnitude = isLegacyFormat ? Components.Sum(c => c.Magnitude) : xdata.ParseDouble("TotalLoad");
		}

		/// <summary>
		/// A file written since the format took its version stamp has a Version element under its
		/// root.
		/// </summary>
		public static bool IsLegacyFormat(XElement root) => root.Element("Version") == null;

		public string Name { get; }
		public LoadSource Source { get; }
		public double Magnitude { get; }
		public IReadOnlyList<ContributingLoad> Components { get; }

		#region Equality
		/// <summary>
		/// The same definition: source, total and contributing loads, whatever the name.
		/// </summary>
		public static bool operator ==(UserLoad a, UserLoad b)
		{
			if (ReferenceEquals(a, b))
				return true;
			if (a is null || b is null)
				return false;
			return a.Source == b.Source && a.Magnitude == b.Magnitude
				&& a.Components.Select(c => (c.Name, c.Magnitude)).SequenceEqual(b.Components.Select(c => (c.Name, c.Magnitude)));
		}

		public static bool operator !=(UserLoad a, UserLoad b) => !(a == b);

		/// <summary>
		/// The same named load: the same definition under the same name.
		/// </summary>
		public bool Equals(UserLoad other) => this == other && other.Name == Name;

		public override bool Equals(object obj) => Equals(obj as UserLoad);

		public override int GetHashCode() => HashCode.Combine(Name, Source, Magnitude, Components.Count);
		#endregion
	}

	/// <summary>
	/// The ASCE 7-16 §12.8.2.1 equations of the approximate fundamental period.
	/// </summary>
	public enum PeriodCalculation
	{
		/// <summary>
		/// Ta = Ct·hn^x
		/// </summary>
		Eqn_12_8_7,
		/// <summary>
		/// Ta = 0.1·N, for moment frames of at most 12 stories
		/// </summary>
		Eqn_12_8_8,
		/// <summary>
		/// Ta = 0.0019·hn/√Cw, for masonry or concrete shear walls
		/// </summary>
		Eqn_12_8_9
	}

	public static class PeriodCalculationNames
	{
		public static string Name(this PeriodCalculation mode)
		{
			switch (mode)
			{
				case PeriodCalculation.Eqn_12_8_7:
					return "Ta = Ct hn^x (Eq. 12.8-7)";
				case PeriodCalculation.Eqn_12_8_8:
					return "Ta = 0.1 N (Eq. 12.8-8)";
				default:
					return "Ta = 0.0019 hn / sqrt(Cw) (Eq. 12.8-9)";
			}
		}
	}
}
