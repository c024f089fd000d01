using System;
using System.Collections.Generic;

namespace IXRARIX.Core.Engineering
{
    /// <summary>
    /// The six global degrees of freedom: three translations, then three rotations.
    /// </summary>
    public enum GlobalDOF
    {
        DX,
        DY,
        DZ,
        RX,
        RY,
        RZ
    }

    public static class DegreesOfFreedom
    {
        private static readonly IReadOnlyList<GlobalDOF> sDOFs = (GlobalDOF[])Enum.GetValues(typeof(GlobalDOF));

        /// <summary>
        /// Every GlobalDOF in declaration order. Connection loads are written and read in this
        /// order, so the set must not change.
        /// </summary>
        public static IEnumerable<GlobalDOF> DOFs => sDOFs;
    }
}
