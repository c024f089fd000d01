namespace IXRARIX.Data.Load
{
    using System;
    using System.Linq;

    /// <summary>
    /// Names and groups of the load sources.
    /// </summary>
    public static class LoadUtilities
    {
        #region private variables

        /// <summary>
        /// Long (display) and short (default service case) names, in LoadSource order.
        /// </summary>
        private static readonly (string Long, string Short)[] mNames =
        {
            ("Dead Loads", "Dead"),
            ("Live Loads", "Live"),
            ("Roof Live Loads", "Roof Live"),
            ("Snow Loads", "Snow"),
            ("Rain Loads", "Rain"),
            ("Other Loads", "Other"),
            ("Internal Wind Pressure (Flexible Building)", "Wind Internal"),
            ("Wind Loads", "Wind"),
            ("Wind Speed Loads", "Wind Speed"),
            ("Minimum Ev Seismic Design Load", "Seismic Ev"),
            ("Seismic Loads", "Seismic"),
            ("Unspecified Seismic Loads", "Seismic Other"),
        };

        #endregion

        #region public library

        /// <summary>
        /// One past the last load source; loops run from Dead_Loads while below it.
        /// </summary>
        public static LoadSource LastLoadSource => (LoadSource)mNames.Length;

        public static string LoadSourceNameLong(this LoadSource source) => mNames[(int)source].Long;

        public static string LoadSourceNameShort(LoadSource source) => mNames[(int)source].Short;

        /// <summary>
        /// Finds a source by its long or short name or its member name (with "_" or spaces),
        /// ignoring case; null when none matches.
        /// </summary>
        public static LoadSource? FindLoadSourceFromName(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                return null;
            }

            string trimmed = name.Trim().Replace('_', ' ');
            for (int i = 0; i < mNames.Length; i++)
            {
                if (new[] { mNames[i].Long, mNames[i].Short, ((LoadSource)i).ToString().Replace('_', ' ') }
                    .Any(n => string.Equals(n, trimmed, StringComparison.OrdinalIgnoreCase)))
                {
                    return (LoadSource)i;
                }
            }

            return null;
        }

        /// <summary>
        /// The name the load helper and its user loads file give a source: its long name.
        /// </summary>
        public static string LoadHelperSourceName(LoadSource source) => source.LoadSourceNameLong();

        public static bool IsWindSource(LoadSource source)
            => source >= LoadSource.Internal_Wind_Pressure_Flexible && source <= LoadSource.Wind_Speed;

        public static bool IsSeismicSource(LoadSource source)
            => source >= LoadSource.Minimum_Ev_Seismic_Design_Load && source <= LoadSource.Unspecified_Seismic;

        /// <summary>
        /// Wind and seismic loads act along a direction and reverse, so building codes take each
        /// such case on its own and with both signs.
        /// </summary>
        public static bool IsDirectionalSource(LoadSource source) => IsWindSource(source) || IsSeismicSource(source);

        /// <summary>
        /// The design method's short name, "LRFD" or "ASD".
        /// </summary>
        public static string CombinationTypeName(CombinationType type) => type == CombinationType.Allowable ? "ASD" : "LRFD";

        #endregion
    }
}
