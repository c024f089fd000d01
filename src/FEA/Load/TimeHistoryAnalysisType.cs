/*
 * Enumerates the time-history analysis variants; every member names direct integration, driven
 * harmonically or from a file.
 */
using System.Xml.Schema;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Geometry;

namespace IXRARIX.FEA.Load
{
    public enum TimeHistoryAnalysisType
    {
        DIRECT_INTEGRATION_HARMONIC,
        DIRECT_INTEGRATION_AMPLITUDE_FILE,
        DIRECT_INTEGRATION_DISPlACEMENT_FILE,
        DIRECT_INTEGRATION_ACCELERATION_FILE		
    }
}
