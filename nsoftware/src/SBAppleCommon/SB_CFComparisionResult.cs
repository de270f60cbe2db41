/*
 * Comparison results by sign: less is -1, equal is 0, greater is 1.
 */
namespace SBAppleCommon
{
    public enum SB_CFComparisionResult
    {
       	SB_kCFCompareLessThan = -1,
       	SB_kCFCompareEqualTo = 0,
       	SB_kCFCompareGreaterThan = 1,
    }
}
