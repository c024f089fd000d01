using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility.XML;
using System.Xml.Schema;
using IXRARIX.Core.Utility;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.Core.Engineering;

namespace IXRARIX.VAConnect
{
    /// <summary>
    /// Bolt material grades used in bolt strength checks.
    /// </summary>
    public enum BoltMaterial
    {
        Group120,
        Group150,
        A307,
        Group200,
        Group144
    }
}
