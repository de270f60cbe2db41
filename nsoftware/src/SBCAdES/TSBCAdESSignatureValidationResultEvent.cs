/*
 * Reports a signature's role and validity, its chain validity and an integer chain reason.
 */
namespace SBCAdES
{
    public delegate void TSBCAdESSignatureValidationResultEvent(object Sender, SBCMS.TElCMSSignature Signature, TSBCAdESSignatureType SignatureType, bool SignatureValid, SBX509.TSBCertificateValidity ChainValidity, int ChainReason);
}
