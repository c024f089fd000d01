/*
 * Holds a Steel's five properties in settable form for editing; ToSteel makes a new Steel from
 * whatever values they hold at that moment.
 */
namespace IXRARIX.Data.Materials.Builders
{
	/// <summary>
	/// Mutable counterpart of <see cref="Steel"/>.
	/// </summary>
	public class SteelBuilder
	{
		public SteelBuilder(Steel steel)
		{
			ShortName = steel.ShortName;
			ASTMDesignation = steel.ASTMDesignation;
			Fy = steel.Fy;
			Fu = steel.Fu;
			IsCustom = steel.IsCustom;
		}

		public string ShortName { get; set; }
		public string ASTMDesignation { get; set; }
		public double Fy { get; set; }
		public double Fu { get; set; }
		public bool IsCustom { get; set; }

		/// <summary>
		/// Each call builds a separate Steel, so later edits to the builder leave it as it was.
		/// </summary>
		public Steel ToSteel() => new Steel(ShortName, ASTMDesignation, Fy, Fu, IsCustom);
	}
}
