using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Utility;
using IXRARIX.Data.Load;
using IXRARIX.Design.Model;

namespace IXRARIX.Design.Members.Wood
{
    /// <summary>
    /// The load duration factor CD of NDS 2.3.2.
    /// </summary>
    public static class LoadDuration
    {
        /// <summary>
        /// CD of a combination is that of its shortest-duration load (NDS 2.3.2). A combination
        /// without cases is taken as permanent.
        /// </summary>
        public static double Cd(IReadOnlyList<CombinationCase> cases) =>
                cases.Select(c => Cd(c.Source)).DefaultIfEmpty(0.9).Max();

        /// <summary>
        /// NDS Table 2.3.2: permanent (dead) 0.9, ten years (occupancy live) 1.0, two months
        /// (snow) 1.15, seven days (roof live, rain) 1.25, ten minutes (wind, earthquake) 1.6.
        /// Loads of unknown duration are taken as permanent.
        /// </summary>
        private static double Cd(LoadSource source)
        {
            switch (source)
            {
                case LoadSource.Dead_Loads:
                case LoadSource.Other_Loads:
                    return 0.9;
                case LoadSource.Live_Loads:
                    return 1.0;
                case LoadSource.Snow_Loads:
                    return 1.15;
                case LoadSource.Roof_Live_Loads:
                case LoadSource.Rain_Loads:
                    return 1.25;
                case LoadSource.Internal_Wind_Pressure_Flexible:
                case LoadSource.Wind_Loads:
                case LoadSource.Wind_Speed:
                case LoadSource.Minimum_Ev_Seismic_Design_Load:
                case LoadSource.Seismic_Loads:
                case LoadSource.Unspecified_Seismic:
                    return 1.6;
                default:
                    throw new IXRARIXException("added a new LoadSource");
            }
        }
    }
}
