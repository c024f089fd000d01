/*
 * Declares the masonry material contract on IMaterial: an identifying string, the specified
 * compressive strength f'm in stress units, and the block type and grout spacing drawn from
 * Masonry.BlockType and Masonry.Grout.
 */
using System.ComponentModel;
using IXRARIX.Core;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Units;

namespace IXRARIX.Data.Materials
{
	public interface IMasonry : IMaterial
	{
		[Description("Identifies this masonry matrial. Usually in the form:\r\n{f'm_block type_grout spacing}")]
		string ID { get; }

		[DisplayName("f'm")]
		[Description("Specified compressive strength of masonry")]
		[Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
		double Fm { get; }

		[DisplayName("Block Type")]
		[Description("Categorizes the type of block used.")]
		Masonry.BlockType Type { get; }

		[DisplayName("Grout Spacing")]
		[Description("How often are cells grouted?")]
		Masonry.Grout GroutSpacing { get; }
	}
}
