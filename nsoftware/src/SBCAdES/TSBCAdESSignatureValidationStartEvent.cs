/*
 * The handler chooses by reference whether to validate the signature and the chain.
 */
namespace SBCAdES
{
    public delegate void TSBCAdESSignatureValidationStartEvent(object Sender, SBCMS.TElCMSSignature Signature, TSBCAdESSignatureType SignatureType, ref bool ValidateSignature, ref bool ValidateChain);
}
