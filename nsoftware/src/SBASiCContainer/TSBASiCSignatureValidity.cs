/*
 * Validity results from 0 to 4; only 4 means both the signature and the hash are valid.
 */
namespace SBASiCContainer
{
    public enum TSBASiCSignatureValidity
    {
       	asvUnknown = 0,
       	asvInvalidSignature = 1,
       	asvInvalidHash = 2,
       	asvValidSignature = 3,
       	asvValidSignatureAndHash = 4,
    }
}
