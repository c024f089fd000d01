/*
 * Turns a material into bytes in a project stream and back. Write puts down a version number, a
 * kind tag and that kind's fields, then the version again; Read takes the leading version through
 * CheckVersion, reads the tag and fields in the same order, and passes the version to
 * DoubleCheckVersion after the fields. Woods are rebuilt through MakeWood, which the library
 * loader also uses, so Write and Read must keep their field orders in step.
 */
using System;
using System.Collections.Generic;
using System.IO;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.Data.Materials
{
	/// <summary>
	/// Writes a material whole into a project file, tagged by its kind, and reads it back, so a
	/// member keeps its material even when the library changes.
	/// </summary>
	public static class MaterialFactory
	{
		/// <summary>
		/// Written at both ends of each record.
		/// </summary>
		private const int cVersion = 20240515;

		public static void Write(BinaryWriter stream, Material material)
		{
			stream.Write(cVersion);
			switch (material)
			{
				case Steel steel:
					stream.Write(nameof(Steel));
					stream.Write(steel.ShortName);
					stream.Write(steel.ASTMDesignation);
					stream.Write(steel.Fy);
					stream.Write(steel.Fu);
					stream.Write(steel.IsCustom);
					break;
				// A wood goes by its runtime type name, which Read's case labels match through
				// nameof; a new Wood subclass needs a case there and in MakeWood, or Read throws
				// for its tag.
				case Wood wood:
					stream.Write(wood.GetType().Name);
					stream.Write(wood.IsCustom);
					stream.Write(wood.Texts.Length);
					foreach (string text in wood.Texts)
						stream.Write(text);
					// Written as key and number pairs, so a wood keeps whatever keys it was built
					// with, e.g. Emin or Fbxplus.
					stream.Write(wood.Values.Count);
					foreach (var value in wood.Values)
					{
						stream.Write(value.Key);
						stream.Write(value.Value);
					}
					break;
				// A null material lands here too, with an empty name in the message.
				default:
					throw new NotSupportedException($"The material {material?.ShortName} cannot be saved.");
			}
			stream.Write(cVersion);
		}

		/// <summary>
		/// A wood of the kind from its names (Wood.Texts) and values.
		/// </summary>
		internal static Wood MakeWood(string kind, string[] texts, IReadOnlyDictionary<string, double> values, bool isCustom) => kind switch
		{
			nameof(Lumber) => new Lumber(texts[0], texts[1], values, isCustom),
			nameof(Timber) => new Timber(texts[0], texts[1], texts[2], values, isCustom),
			nameof(Glulam) => new Glulam(texts[0], texts[1], texts[2], values, isCustom),
			nameof(LVL) => new LVL(texts[0], texts[1], values, isCustom),
			nameof(CLT) => new CLT(texts[0], values, isCustom),
			nameof(PilesAndPoles) => new PilesAndPoles(texts[0], texts[1], values, isCustom),
			_ => throw new InvalidDataException($"Unknown wood kind '{kind}'.")
		};

		public static Material Read(BinaryReader stream)
		{
			int version = stream.CheckVersion(nameof(MaterialFactory), cVersion);
			Material material;
			string kind = stream.ReadString();
			switch (kind)
			{
				case nameof(Steel):
					// C# evaluates arguments left to right, so the reads follow Write's order:
					// name, ASTM designation, Fy, Fu, custom flag.
					material = new Steel(stream.ReadString(), stream.ReadString(), stream.ReadDouble(), stream.ReadDouble(), stream.ReadBoolean());
					break;
				case nameof(Lumber):
				case nameof(Timber):
				case nameof(Glulam):
				case nameof(LVL):
				case nameof(CLT):
				case nameof(PilesAndPoles):
					bool isCustom = stream.ReadBoolean();
					var texts = new string[stream.ReadInt32()];
					for (int i = 0; i < texts.Length; i++)
						texts[i] = stream.ReadString();
					var values = new Dictionary<string, double>();
					// The count is read once as the loop's start and counts down; zero or a
					// negative count leaves the values empty.
					for (int i = stream.ReadInt32(); i > 0; i--)
						values[stream.ReadString()] = stream.ReadDouble();
					material = MakeWood(kind, texts, values, isCustom);
					break;
				default:
					throw new InvalidDataException($"Unknown material kind '{kind}'.");
			}
			// Receives the version read at the start of the record, to compare with the copy Write
			// puts at the end.
			stream.DoubleCheckVersion(version);
			return material;
		}
	}
}
