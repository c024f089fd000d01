using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using IXRARIX.Data.Materials;

namespace IXRARIX.Data.Shapes.Database
{
	/// <summary>
	/// The built-in shape library, read once from the Shapes.csv resource that ships with the
	/// engine. Shapes are found by name, e.g. "W4x13" or "HSS2x2x.125".
	/// </summary>
	public class ShapeDatabase
	{
		private const string cResource = "IXRARIX.Data.Shapes.Database.Shapes.csv";

		/// <summary>
		/// Each family's record and the short name of the material it is usually made of (AISC
		/// preferred grades; Douglas Fir-Larch No.2 for sawn sizes).
		/// </summary>
		private static readonly Dictionary<string, (string material, Func<string, string, IReadOnlyDictionary<string, double>, DB_Base> make)> mFamilies = new()
		{
			["W"] = ("A992", (n, m, v) => new DB_WShape(n, m, v)),
			["M"] = ("A36", (n, m, v) => new DB_IShape(n, m, v)),
			["S"] = ("A36", (n, m, v) => new DB_IShape(n, m, v)),
			["HP"] = ("A572 Gr 50", (n, m, v) => new DB_IShape(n, m, v)),
			["C"] = ("A36", (n, m, v) => new DB_Channel(n, m, v)),
			["MC"] = ("A36", (n, m, v) => new DB_Channel(n, m, v)),
			["L"] = ("A36", (n, m, v) => new DB_Angle(n, m, v)),
			["WT"] = ("A992", (n, m, v) => new DB_Tee(n, m, v)),
			["HSS"] = ("A500 Gr C", (n, m, v) => new DB_RectangularTube(n, m, v)),
			["HSSR"] = ("A500 Gr C Round", (n, m, v) => new DB_Pipe(n, m, v)),
			["PIPE"] = ("A53 Gr B", (n, m, v) => new DB_Pipe(n, m, v)),
			["SAWN"] = ("Douglas Fir-Larch No.2", (n, m, v) => new DB_Rectangle(n, m, v)),
		};

		private static ShapeDatabase mDB;

		private readonly List<DB_Base> mShapes = new();

		public static ShapeDatabase DB => mDB;

		/// <summary>
		/// Every shape of the library, in the order read.
		/// </summary>
		public IReadOnlyList<DB_Base> Shapes => mShapes;

		public static bool HasBeenLoaded => mDB != null;

		/// <summary>
		/// Reads the library; a loaded library is kept unless forceReload. Lines that can't be
		/// read are skipped and reported.
		/// </summary>
		public static IReadOnlyList<BaseDataError> LoadDatabase(bool forceReload)
		{
			var errors = new List<BaseDataError>();
			if (HasBeenLoaded && !forceReload)
				return errors;

			var db = new ShapeDatabase();
			foreach (var row in MaterialDatabase.ReadRows(cResource, errors, "shape"))
			{
				if (!mFamilies.TryGetValue(row["Family"], out var family))
				{
					errors.Add(new BaseDataError($"Cannot read the shape '{row["Name"]}'.", cResource));
					continue;
				}
				var values = row.Where(c => c.Key != "Family" && c.Key != "Name" && c.Value.Length > 0)
					.ToDictionary(c => c.Key, c => double.Parse(c.Value, CultureInfo.InvariantCulture));
				db.mShapes.Add(family.make(row["Name"], family.material, values));
			}
			if (errors.Any(e => e.IsFatal))
				return errors;
			mDB = db;
			return errors;
		}

		/// <summary>
		/// The shape of that name, or null. ignoreCase and ignoreSpaces let "W18X35" and
		/// "W 18x35" find W18x35.
		/// </summary>
		public DB_Base FindShape(string name, bool ignoreCase = false, bool ignoreSpaces = false)
		{
			string Key(string s) => ignoreSpaces ? new string(s.Where(c => !char.IsWhiteSpace(c)).ToArray()) : s;
			var comparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
			return name == null ? null : mShapes.FirstOrDefault(s => string.Equals(Key(s.Name), Key(name), comparison));
		}
	}
}
