/*
 * Signature kinds: timestamp (0), CAdES (1) and XAdES (2).
 */
namespace SBASiCContainer
{
    public enum TSBASiCSignatureType
    {
       	astTimestamp = 0,
       	astCAdES = 1,
       	astXAdES = 2,
    }
}
