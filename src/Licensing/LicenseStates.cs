/*
 * Holds internal licensing enums: education and free-trial licenses share the same five states,
 * plus a solo license lookup status and a suite product choice.
 */
namespace IXRARIX.Licensing
{
    internal enum EduState
    {
        NotStarted,
        Registered,
        Unlocked,
        Expired,
        Disabled
    }

    internal enum FreeTrialState
    {
        NotStarted,
        Registered,
        Unlocked,
        Expired,
        Disabled
    }

    internal enum SoloStatus
    {
        NoLicense,
        OutOfNetworkSeats,
        NetworkLicenseMissing,
        HaveResult
    }

    internal enum SoloSuiteProduct
    {
        None,
        Total,
        Building,
        Quick
    }
}
