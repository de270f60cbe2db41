/*
 * Trust settings domain: user (0, the default), admin (1) or system (2).
 */
namespace SBAppleCommon
{
    public enum SB_SecTrustSettingsDomain
    {
       	SB_kSecTrustSettingsDomainUser = 0,
       	SB_kSecTrustSettingsDomainAdmin = 1,
       	SB_kSecTrustSettingsDomainSystem = 2,
    }
}
