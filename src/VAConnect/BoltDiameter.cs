using System.Xml.Schema;

namespace IXRARIX.VAConnect
{
    /// <summary>
    /// Nominal bolt diameters; the digits give inches times one thousand, so D0875 is 0.875 in.
    /// </summary>
    public enum BoltDiameter
    {
        D0250,
        D0375,
        D0500,
        D0625,
        D0750,
        D0875,
        D1000,
        D1125,
        D1250,
        D1375,
        D1500,
        D1750,
        D2000,
        /// <summary>This entry is not show in AISC Manual 15th but is here for completeness for tension.</summary>
        D2250,
        D2500,
        /// <summary>This entry is not show in AISC Manual 15th but is here for completeness for tension.</summary>
        D2750,
        D3000,
        /// <summary>This entry is not show in AISC Manual 15th but is here for completeness for tension.</summary>
        D3250,
        D3500,
        /// <summary>This entry is not show in AISC Manual 15th but is here for completeness for tension.</summary>
        D3750,
        D4000
    }
}
