using System;
using System.Collections.Generic;

namespace IXRARIX.Design.Members.Concrete
{
    /// <summary>
    /// The deformed bar sizes of ASTM A615.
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
        No18
    }

    /// <summary>
    /// The nominal dimensions of the bars (ASTM A615): diameter (in) and area (in²).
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
            };

        public static double RebarDiameter(RebarSize size) => mBars[size].Diameter;

        public static double RebarArea(RebarSize size) => mBars[size].Area;

        /// <summary>
        /// The bar's mark, e.g. "#5".
        /// </summary>
        public static string Name(RebarSize size) => "#" + size.ToString().Substring(2);
    }
}
