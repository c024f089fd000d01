/*
 * Offers static helpers for the connection-factor and withdrawal-type enums. It provides cached
 * lists of enum values, display titles for factors, and a version-framed binary form for a single
 * factor that CFactorData uses for each of its keys. Extension methods give each WithdrawalType a
 * display name and yes/no traits such as threads, deformations and round heads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;

namespace IXRARIX.VAConnect.Design.Wood
{
	public static class WoodEnums
	{
		private const int VERSION = 20200220;

		/// <summary>
		/// The list is built on first access and reused after that.
		/// </summary>
		private static readonly Lazy<IReadOnlyList<ConnectionCFactor>> mCFactors = EnumHelpers.BuildLazyCollection<ConnectionCFactor>();
		public static IReadOnlyList<ConnectionCFactor> CFactors
		{
			get { return mCFactors.Value; }
		}

		/// <summary>
		/// Takes the first seven entries in the cached list's order, so reordering the enum changes
		/// the result. ToList makes a new list on every access.
		/// </summary>
		public static IReadOnlyList<ConnectionCFactor> CFactors_YieldModeOnly
		{
			get
			{
				return mCFactors.Value.Take(7).ToList();
			}
		}

		/// <summary>
		/// CM and CM2 share one title. A value with no case throws ArgumentOutOfRangeException.
		/// </summary>
		public static string CFactorTitle(ConnectionCFactor c)
		{
			switch (c)
			{
				case ConnectionCFactor.CM:
				case ConnectionCFactor.CM2:
					return ("CM, Wet Service Factor");
				case ConnectionCFactor.Ct:
					return ("Ct, Temperature Factor");
				case ConnectionCFactor.Cg:
					return ("Cg, Group Factor");
				case ConnectionCFactor.Cdelta:
					return ("CΔ, Geometry Factor");
				case ConnectionCFactor.Ceg:
					return ("Ceg, End Grain Factor");
				case ConnectionCFactor.Cdi:
					return ("Cdi, Diaphragm Factor");
				case ConnectionCFactor.Ctn:
					return ("Ctn, Toe Nail Factor");
				case ConnectionCFactor.Cincising:
					return ("Ci, Incising Factor");
				case ConnectionCFactor.CF:
					return ("CF, Size Factor");
				default:
					throw new ArgumentOutOfRangeException(nameof(c), c, null);
			}
		}

		/// <summary>
		/// Only CM and CM2 get withdrawal wording. Every other factor uses CFactorTitle and so has
		/// the same exception for unknown values.
		/// </summary>
		public static string CFactorWithdrawalTitle(ConnectionCFactor c)
		{
			switch (c)
			{
				case ConnectionCFactor.CM:
					return ("CM, Wet Service - Withdrawal");
				case ConnectionCFactor.CM2:
					return ("CM, Wet Service - Pull-Through");
				default:
					return CFactorTitle(c);
			}
		}

		/// <summary>
		/// Each factor takes 10 bytes: a 4-byte version, a 2-byte short and the 4-byte version
		/// again. ReadCFactor reads them back in that order.
		/// </summary>
		public static void WriteCFactor(BinaryWriter stream, ConnectionCFactor factor)
		{
			stream.Write(VERSION);
			stream.Write((short) factor);
			stream.Write(VERSION);
		}

		public static ConnectionCFactor ReadCFactor(BinaryReader stream)
		{
			int version = ReadFile.CheckVersion(stream, nameof(ConnectionCFactor), VERSION);
			short value = stream.ReadInt16();
			ReadFile.DoubleCheckVersion(stream, version);
			// The cast does not check that the short names a defined ConnectionCFactor.
			return (ConnectionCFactor) value;
		}

		private static readonly Lazy<IReadOnlyList<WithdrawalType>> mWithdrawalTypes = EnumHelpers.BuildLazyCollection<WithdrawalType>();
		public static IReadOnlyList<WithdrawalType> WithdrawalTypes
		{
			get { return mWithdrawalTypes.Value; }
		}

		/// <summary>
		/// Both screw types use the generic nice name, while the nail types have fixed text. A
		/// value with no case throws.
		/// </summary>
		public static string Name(this WithdrawalType w)
		{
			switch (w)
			{
				case WithdrawalType.LagScrew:
				case WithdrawalType.WoodScrew:
					return EnumHelpers.GetNiceName(w);
				case WithdrawalType.NailSmoothCarbon:
					return "Nail/Spike, Smooth, Carbon Steel";
				case WithdrawalType.NailSmoothStainless:
					return "Nail/Spike, Smooth, Stainless Steel";
				case WithdrawalType.NailRSRS:
					return "Nail, Roof Sheathing Ring Shank";
				case WithdrawalType.NailPF:
					return "Nail, Post Frame Ring Shank";
				default:
					throw new IXRARIXException("added a new WithdrawalType");
			}
		}

		/// <summary>
		/// Only the two screw types have threads.
		/// </summary>
		public static bool HasThreads(this WithdrawalType w)
		{
			switch (w)
			{
				case WithdrawalType.WoodScrew:
				case WithdrawalType.LagScrew:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Screws and the two ring-shank nails count as deformed. Smooth nails do not.
		/// </summary>
		public static bool HasDeformations(this WithdrawalType w)
		{
			switch (w)
			{
				case WithdrawalType.WoodScrew:
				case WithdrawalType.LagScrew:
				case WithdrawalType.NailRSRS:
				case WithdrawalType.NailPF:
					return true;
				default:
					return false;
			}
		}

		public static bool IsDeformedNail(this WithdrawalType w)
		{
			switch (w)
			{
				case WithdrawalType.NailRSRS:
				case WithdrawalType.NailPF:
					return true;
				default:
					return false;
			}
		}
        
		/// <summary>
		/// All four nail types return true. Both screw types return false.
		/// </summary>
		public static bool IsNail(this WithdrawalType w)
		{
			switch (w)
			{
				case WithdrawalType.NailRSRS:
				case WithdrawalType.NailPF:
				case WithdrawalType.NailSmoothCarbon:
				case WithdrawalType.NailSmoothStainless:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Only LagScrew returns false. Every other value, including any later addition, returns
		/// true.
		/// </summary>
		public static bool HasRoundHead(this WithdrawalType w)
		{
			switch (w)
			{
				case WithdrawalType.LagScrew:
					return false;
			}
			return true;
		}
	}
}
