using IXRARIX.Core.Utility.XML;
using System.Xml.Schema;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Analysis;
using IXRARIX.Core.Api;
using IXRARIX.Core.Geometry;
using IXRARIX.ObservableTree.Collections;
using IXRARIX.ObservableTree.Collections.Attributes;
using IXRARIX.VisualAnalysis.Data.Loads.DisplacementAccelerationTimeHistory;

namespace IXRARIX.FEA.Load
{
    /// <summary>
    /// Kind of time-history load; the first uses a harmonic function, the others read their input
    /// from a file.
    /// </summary>
    public enum TimeHistoryAnalysisType
    {
        DIRECT_INTEGRATION_HARMONIC,
        DIRECT_INTEGRATION_AMPLITUDE_FILE,
        DIRECT_INTEGRATION_DISPlACEMENT_FILE,
        DIRECT_INTEGRATION_ACCELERATION_FILE		
    }
}
