/*
 * Validity: valid (0), invalid (1) or incomplete (2); valid is also the default.
 */
namespace SBCAdES
{
    public enum TSBCAdESSignatureValidity
    {
       	asvValid = 0,
       	asvInvalid = 1,
       	asvIncomplete = 2,
    }
}
