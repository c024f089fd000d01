// STAND-IN for the WW.Cad CAD library, which no registry serves. Only the model type that
// IXRARIX.UI.Utilities.ICadProcessor names as the type of the CAD model it read.
namespace WW.Cad.Model
{
	/// <summary>
	/// The contents of a CAD (DXF/DWG) file.
	/// </summary>
	public class DxfModel
	{
	}
}
