using IXRARIX.Core.Utility;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Interfaces.Common;
using IXRARIX.Core.Reflection;
using IXRARIX.Core.Geometry.Booleans;
using IXRARIX.Data.Shapes;
using IXRARIX.Core.Geometry.Primitives;
using IXRARIX.Core.Reflection.Serialization;
using Interfaces;
using ACG = IXRARIX.Core.Geometry.Parse;
using IXRARIX.Core.Utility.Reflection;
using ShapeInterfaces = IXRARIX.Data.Shapes.Interfaces;
using IXRARIX.Core.Geometry.Primitives.Parse;
using IXRARIX.Core.Utility.Reflection.Parameters;
using IXRARIX.Core.Language;
using ParseCommon = IXRARIX.Data.Shapes.Parse.Common;
using SComm = IXRARIX.Data.Shapes.Parse.Common.Common;
using Parse = IXRARIX.Core.Geometry.Primitives.Parse;
using IXRARIX.Core.Geometry.Primitives.Tuples;
using IXRARIX.Core.Enum;
using IXRARIX.Core.Utility.Reflection.Attributes;
using IXRARIX.Data.Shapes.Parse.Common.Parameters;
using IXRARIX.Data.Shapes.Services.Parse.Commands;
using IXRARIX.Core.Geometry.Utilities;
using IXRARIX.Core.Geometry.Factories;
using IXRARIX.Data.Shapes.Parse.Common.Common;
using IXRARIX.Data.Shapes.Parse;
using IXRARIX.Data.Shapes.Services.Parse;
using Common = IXRARIX.Core.Interfaces.Common.Common;
using IXRARIX.Data.Shapes.Dependencies;

namespace IXRARIX.Data.Shapes
{
    /// <summary>
    /// Common contract for every section, combining its source, name and outline geometry.
    /// </summary>
    public interface ISection : IAnalysisBlob, IShapeGeometry, IShapeArcs, IShapeOutline, IShapePolygons
    {
        ShapeSource Source { get; }
        /// <summary>
        /// Geometry used for drawing. It may differ from the section's own geometry.
        /// </summary>
        IShapeGeometry DrawingGeometry {get;}
        string SectionName { get; }

        /// <summary>
        /// Compares shapes rather than object references.
        /// </summary>
        bool IsSameShape(ISection shape);

        /// <summary>
        /// Returns a copy only when the section can change, so the result may be the same instance.
        /// </summary>
        ISection CloneIfMutable();

    }
}
