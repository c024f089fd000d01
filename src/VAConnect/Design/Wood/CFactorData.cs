/*
 * Maps each ConnectionCFactor to its CFactorInfo setting in an immutable dictionary. WithOverride
 * returns a new instance with one entry replaced, so shared instances such as Default never
 * change. The private constructor puts every enum value at Calculate, and the two defaults then
 * set selected factors to Ignore. Write and the stream constructor round-trip the entry count and
 * the pairs between version markers. Equality compares the pairs one by one.
 */
using System;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Design.Members.Wood;

namespace IXRARIX.VAConnect.Design.Wood
{
	/// <summary>
	/// Immutable, serializable data type representing all of the C Factors (<see cref="ConnectionCFactor"/>) and their current values and settings (<see cref="CFactorInfo"/>)
	/// </summary>
	public sealed class CFactorData
	{
		private const int VERSION = 20200220;

		/// <summary>
		/// Info, IsFactorOverriden and IsFactorIgnore index this dictionary directly, so a factor
		/// missing from it throws KeyNotFoundException.
		/// </summary>
		private readonly ImmutableDictionary<ConnectionCFactor, CFactorInfo> mFactorDictionary;

		/// <summary>
		/// Every factor is Calculate except Ceg, Cdi, Ctn and Cincising, which are Ignore. It is
		/// built once and shared, because no instance can be changed.
		/// </summary>
		private static readonly CFactorData mDefault = new CFactorData()
			.WithOverride(ConnectionCFactor.Ceg, CFactorInfo.Ignore)
			.WithOverride(ConnectionCFactor.Cdi, CFactorInfo.Ignore)
			.WithOverride(ConnectionCFactor.Ctn, CFactorInfo.Ignore)
			.WithOverride(ConnectionCFactor.Cincising, CFactorInfo.Ignore);

		/// <summary>
		/// Ignores only Ctn and leaves every other factor at Calculate.
		/// </summary>
		private static readonly CFactorData mWithdrawalDefault = new CFactorData()
			.WithOverride(ConnectionCFactor.Ctn, CFactorInfo.Ignore);

		public static CFactorData Default
		{
			get { return mDefault; }
		}
		public static CFactorData WithdrawalDefault
		{
			get { return mWithdrawalDefault; }
		}

		private CFactorData()
		{
			// Starts from an empty dictionary and adds each value of ConnectionCFactor with
			// Calculate, one at a time.
			mFactorDictionary = EnumHelpers.EnumerateEnum<ConnectionCFactor>().Aggregate(ImmutableDictionary<ConnectionCFactor, CFactorInfo>.Empty, (dict, cFactor) => dict.Add(cFactor, CFactorInfo.Calculate));
		}

		private CFactorData(ImmutableDictionary<ConnectionCFactor, CFactorInfo> dictionary)
		{
			mFactorDictionary = dictionary;
		}
   
		public CFactorInfo Info(ConnectionCFactor factor)
		{
			return mFactorDictionary[factor];
		}

		public bool IsFactorOverriden(ConnectionCFactor factor)
		{
			return mFactorDictionary[factor].UseOption == CFactorOption.Override;
		}

		public bool IsFactorIgnore(ConnectionCFactor factor)
		{
			return mFactorDictionary[factor].UseOption == CFactorOption.Ignore;
		}

		public bool AnyOverrides
		{
			get
			{
				// True when at least one entry's option is Override.
				return mFactorDictionary.Any(c => IsFactorOverriden(c.Key));
			}
		}

		public CFactorData WithOverride(ConnectionCFactor option, CFactorInfo info)
		{
			// SetItem replaces the entry, or adds it if the key is absent, in a new dictionary.
			// This instance keeps its old value.
			return new CFactorData(mFactorDictionary.SetItem(option, info));
		}
		
		/// <summary>
		/// Passes each factor's name to its CFactorInfo.IsValid and returns the first non-null
		/// message, or null when every entry passes.
		/// </summary>
		public string IsValid()
		{
			return mFactorDictionary.Select(i => i.Value.IsValid(i.Key.ToString()))
			                        .FirstOrDefault(e => e != null);
		}

		#region Serialzation

		/// <summary>
		/// Each pair is written as the factor's own versioned block from WoodEnums, followed by the
		/// info. The count comes first so the reader knows how many pairs to expect.
		/// </summary>
		public void Write(BinaryWriter stream)
		{
			stream.Write(VERSION);
			stream.Write(mFactorDictionary.Count);
			foreach (var pair in mFactorDictionary)
			{
				WoodEnums.WriteCFactor(stream, pair.Key);
				pair.Value.Write(stream);
			}
			stream.Write(VERSION);
		}

		/// <summary>
		/// The dictionary holds only the pairs found in the stream. If the same factor appears
		/// twice, Add throws ArgumentException.
		/// </summary>
		public CFactorData(BinaryReader stream)
		{
			int version = ReadFile.CheckVersion(stream, nameof(CFactorData), VERSION);
            
			int count = stream.ReadInt32();
			mFactorDictionary = Enumerable.Range(0, count).Aggregate(ImmutableDictionary<ConnectionCFactor, CFactorInfo>.Empty, (dict, i) =>
			{
				ConnectionCFactor factor = WoodEnums.ReadCFactor(stream);
				CFactorInfo info = new CFactorInfo(stream);
				return dict.Add(factor, info);
			});

			ReadFile.DoubleCheckVersion(stream, version);
		}

		#endregion

		#region Equality

		public override bool Equals(object obj)
		{
			return Equals(obj as CFactorData);
		}

		/// <summary>
		/// Uses only the count, which equal instances always share, so it stays consistent with
		/// Equals.
		/// </summary>
		public override int GetHashCode()
		{
			return mFactorDictionary.Count;
		}

		public bool Equals(CFactorData other)
		{
			// Compares pairs in enumeration order, so different counts or any mismatched pair make
			// the two unequal. A null other gives false.
			return !ReferenceEquals(other, null) && mFactorDictionary.SequenceEqual(other.mFactorDictionary, CompareConnectionCFactors.Instance);
		}

		public static bool operator ==(CFactorData a, CFactorData b)
		{
			// Two nulls, or the same reference, count as equal. Exactly one null is unequal.
			if(ReferenceEquals(a,b)) { return true; }
			if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
			{
				return false;
			}
			return a.Equals(b);
		}

		public static bool operator !=(CFactorData a, CFactorData b)
		{
			return !(a == b);
		}

		private class CompareConnectionCFactors : System.Collections.Generic.IEqualityComparer<System.Collections.Generic.KeyValuePair<ConnectionCFactor, CFactorInfo>>
		{
			private static readonly CompareConnectionCFactors mInstance = new CompareConnectionCFactors();

			public static CompareConnectionCFactors Instance
			{
				get { return mInstance; }
			}

			public bool Equals(System.Collections.Generic.KeyValuePair<ConnectionCFactor, CFactorInfo> x, System.Collections.Generic.KeyValuePair<ConnectionCFactor, CFactorInfo> y)
			{
				return x.Key == y.Key && x.Value == y.Value;
			}

			public int GetHashCode(System.Collections.Generic.KeyValuePair<ConnectionCFactor, CFactorInfo> obj)
			{
				// Hashes by key alone; the Equals above still checks the value.
				return (int) obj.Key;
			}
		}

		#endregion
	}
}
