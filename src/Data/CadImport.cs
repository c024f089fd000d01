namespace IXRARIX.Data
{
	/// <summary>
	/// A layer of a CAD file, which the user picks to import or not.
	/// </summary>
	public sealed class CadLayer
	{
		public CadLayer(string name)
		{
			Name = name;
		}

		public string Name { get; }
	}

	/// <summary>
	/// How the objects of a CAD file are converted.
	/// </summary>
	public sealed class CadImportOptions
	{
	}

	/// <summary>
	/// The objects converted from the layers of a CAD file.
	/// </summary>
	public sealed class CadFileObjects
	{
	}
}
