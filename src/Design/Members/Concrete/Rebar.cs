using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.Design.Members.Concrete
{
    /// <summary>
    /// The deformed bar sizes of ASTM A615 (inch-pound marks) and A615M (metric marks).
    /// </summary>
    public enum RebarSize
    {
        No3,
        No4,
        No5,
        No6,
        No7,
        No8,
        No9,
        No10,
        No11,
        No14,
        No18,
        M10,
        M13,
        M16,
        M19,
        M22,
        M25,
        M29,
        M32,
        M36,
        M43,
        M57
    }

    /// <summary>
    /// The nominal dimensions of the bars: diameter (in) and area (in²). The metric bars are the
    /// same bars under their mm marks (#10 is #3, ..., #57 is #18).
    /// </summary>
    public static class Rebar
    {
        private static readonly IReadOnlyDictionary<RebarSize, (double Diameter, double Area)> mBars =
            new Dictionary<RebarSize, (double, double)>
            {
                { RebarSize.No3, (0.375, 0.11) },
                { RebarSize.No4, (0.500, 0.20) },
                { RebarSize.No5, (0.625, 0.31) },
                { RebarSize.No6, (0.750, 0.44) },
                { RebarSize.No7, (0.875, 0.60) },
                { RebarSize.No8, (1.000, 0.79) },
                { RebarSize.No9, (1.128, 1.00) },
                { RebarSize.No10, (1.270, 1.27) },
                { RebarSize.No11, (1.410, 1.56) },
                { RebarSize.No14, (1.693, 2.25) },
                { RebarSize.No18, (2.257, 4.00) },
                { RebarSize.M10, (0.375, 0.11) },
                { RebarSize.M13, (0.500, 0.20) },
                { RebarSize.M16, (0.625, 0.31) },
                { RebarSize.M19, (0.750, 0.44) },
                { RebarSize.M22, (0.875, 0.60) },
                { RebarSize.M25, (1.000, 0.79) },
                { RebarSize.M29, (1.128, 1.00) },
                { RebarSize.M32, (1.270, 1.27) },
                { RebarSize.M36, (1.410, 1.56) },
                { RebarSize.M43, (1.693, 2.25) },
                { RebarSize.M57, (2.257, 4.00) },
            };

        public static double RebarDiameter(RebarSize size) => mBars[size].Diameter;

        public static double RebarArea(RebarSize size) => mBars[size].Area;

        public static bool IsMetric(RebarSize size) => size >= RebarSize.M10;

        /// <summary>
        /// The bar's mark, e.g. "#5" or "#16".
        /// </summary>
        public static string Name(RebarSize size) => "#" + size.ToString().Substring(IsMetric(size) ? 1 : 2);

        /// <summary>
        /// The drop-down maps of the inch-pound and of the metric bars, by mark.
        /// </summary>
        public static IReadOnlyDictionary<string, Enum> ImperialSizeMap { get; } = SizeMap(false);
        public static IReadOnlyDictionary<string, Enum> MetricSizeMap { get; } = SizeMap(true);

        private static IReadOnlyDictionary<string, Enum> SizeMap(bool metric) =>
            mBars.Keys.Where(s => IsMetric(s) == metric).ToDictionary(Name, s => (Enum)s);
    }
}
