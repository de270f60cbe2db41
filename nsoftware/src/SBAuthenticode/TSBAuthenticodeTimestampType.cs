/*
 * Timestamp kind: legacy (0, the default) or trusted (1).
 */
namespace SBAuthenticode
{
    public enum TSBAuthenticodeTimestampType
    {
       	actLegacy = 0,
       	actTrusted = 1,
    }
}
