namespace IXRARIX.Core.Properties
{
	/// <summary>
	/// The shared texts of the core.
	/// </summary>
	public static class Resources
	{
		/// <summary>
		/// The message of a switch that meets an enum value it has no case for.
		/// </summary>
		public const string AddedANewEnumValue = "A value was added to the enum without a case for it here.";
	}
}
