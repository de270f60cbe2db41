/*
 * Signature roles: unknown, main, countersignature and timestamp, numbered 0 to 3.
 */
namespace SBCAdES
{
    public enum TSBCAdESSignatureType
    {
       	cstUnknown = 0,
       	cstMain = 1,
       	cstCountersignature = 2,
       	cstTimestamp = 3,
    }
}
