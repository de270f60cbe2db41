/*
 * Trust evaluation results with explicit values. No member has value 2, so casting 2 gives an
 * unnamed value.
 */
namespace SBAppleCommon
{
    public enum SB_SecTrustResultType
    {
       	SB_kSecTrustResultInvalid = 0,
       	SB_kSecTrustResultProceed = 1,
       	SB_kSecTrustResultDeny = 3,
       	SB_kSecTrustResultUnspecified = 4,
       	SB_kSecTrustResultRecoverableTrustFailure = 5,
       	SB_kSecTrustResultFatalTrustFailure = 6,
       	SB_kSecTrustResultOtherError = 7,
    }
}
