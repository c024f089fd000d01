namespace IXRARIX.Data.Shapes
{
	/// <summary>
	/// The geometry of a section, by which it is drawn and meshed.
	/// </summary>
	public interface IShapeGeometry
	{
	}

	/// <summary>
	/// Where a section comes from.
	/// </summary>
	public enum ShapeSource
	{
		/// <summary>
		/// A shape of the shape database.
		/// </summary>
		Database,
		/// <summary>
		/// A shape given by its dimensions.
		/// </summary>
		Parametric,
		/// <summary>
		/// A shape the user drew.
		/// </summary>
		User
	}
}
