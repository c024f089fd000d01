using System.Collections.Generic;
using WW.Cad.Model;

namespace IXRARIX.UI.Utilities
{
    /// <summary>
    /// Reads the objects of a CAD file
    /// </summary>
    public interface ICadProcessor
    {
        /// <summary>
        /// The CAD model that was read from the file.
        /// </summary>
        DxfModel Model { get; }

        IReadOnlyList<IXRARIX.Data.CadLayer> Layers { get; }

        IXRARIX.Core.Interfaces.IBox3D ModelBounds();

        /// <summary>
        /// Reads only the named layers and converts their objects using the given options.
        /// </summary>
        IXRARIX.Data.CadFileObjects ProcessCadFile(IEnumerable<string> layers, IXRARIX.Data.CadImportOptions options);
    }
}
