using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace IXRARIX.Data.Materials
{
	/// <summary>
	/// The built-in material library: the steel grades of Steel.csv and the wood species and
	/// grades of Lumber.csv, Timber.csv, Glulam.csv and Piles.csv, resources that ship with the
	/// engine. Materials are found by short name, e.g. "A992" or "Hem-Fir No.2".
	/// </summary>
	public class MaterialDatabase
	{
		private const string cSteel = "IXRARIX.Data.Materials.Steel.csv";

		/// <summary>
		/// Each wood file with its kind and the columns that hold names, not values.
		/// </summary>
		private static readonly (string resource, string kind, string[] texts)[] mWoods =
		{
			("IXRARIX.Data.Materials.Lumber.csv", nameof(Lumber), new[] { "Species", "Grade" }),
			("IXRARIX.Data.Materials.Timber.csv", nameof(Timber), new[] { "Species", "Grade", "Size" }),
			("IXRARIX.Data.Materials.Glulam.csv", nameof(Glulam), new[] { "Combination", "Species", "StressClass" }),
			("IXRARIX.Data.Materials.Piles.csv", nameof(PilesAndPoles), new[] { "Species", "Designation" }),
		};

		private readonly List<Material> mMaterials = new();

		public static MaterialDatabase DB { get; private set; }

		/// <summary>
		/// Every material of the library, in the order read.
		/// </summary>
		public IReadOnlyList<Material> Materials => mMaterials;

		/// <summary>
		/// Reads the library; rows that can't be read are skipped and reported.
		/// </summary>
		public static IReadOnlyList<BaseDataError> LoadDatabase()
		{
			var errors = new List<BaseDataError>();
			var db = new MaterialDatabase();
			foreach (var row in ReadRows(cSteel, errors))
				db.mMaterials.Add(new Steel(row["ShortName"], row["ASTM"], Number(row["Fy"]), Number(row["Fu"]), false));
			// Stresses and E come in psi, sizes in inches; the program works in ksi and inches.
			foreach (var (resource, kind, texts) in mWoods)
				foreach (var row in ReadRows(resource, errors))
					db.mMaterials.Add(MaterialFactory.MakeWood(kind, texts.Select(c => row[c]).ToArray(), row.Keys.Except(texts).ToDictionary(k => k,
						k => Number(row[k]) / (k is "Tmin" or "Tmax" or "Dmin" or "Dmax" ? 1.0 : 1000.0)), false));
			DB = db;
			return errors;
		}

		private static double Number(string text) => double.Parse(text, CultureInfo.InvariantCulture);

		/// <summary>
		/// The rows of an embedded CSV library, each by its header's column names; the shape
		/// database reads its library the same way.
		/// </summary>
		internal static List<Dictionary<string, string>> ReadRows(string resource, List<BaseDataError> errors, string what = "material")
		{
			var rows = new List<Dictionary<string, string>>();
			using var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resource);
			if (stream == null)
			{
				errors.Add(new BaseDataError($"The {what} database is missing.", resource, true));
				return rows;
			}
			using var reader = new StreamReader(stream);
			string[] header = null;
			for (string line = reader.ReadLine(); line != null; line = reader.ReadLine())
			{
				if (line.Length == 0 || line.StartsWith("#"))
					continue;
				string[] cells = line.Split(',');
				if (header == null)
					header = cells;
				else if (cells.Length != header.Length)
					errors.Add(new BaseDataError($"Cannot read the line '{line}'.", resource));
				else
					rows.Add(header.Zip(cells).ToDictionary(p => p.First, p => p.Second));
			}
			return rows;
		}

		private static string Key(string name) => new string(name.Where(c => !char.IsWhiteSpace(c)).ToArray());

		/// <summary>
		/// The material of that short name, or null; case and spaces don't count.
		/// </summary>
		public Material FindMaterial(string shortName) => FromShortName<Material>(shortName);

		/// <summary>
		/// The material of type T with that short name, or null; case and spaces don't count.
		/// </summary>
		public T FromShortName<T>(string shortName) where T : Material =>
			shortName == null ? null : mMaterials.OfType<T>().FirstOrDefault(m => string.Equals(Key(m.ShortName), Key(shortName), StringComparison.OrdinalIgnoreCase));
	}
}
