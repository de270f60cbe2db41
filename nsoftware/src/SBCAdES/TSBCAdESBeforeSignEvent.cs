/*
 * Gives the handler the signature, the certificate and the chain before signing.
 */
namespace SBCAdES
{
    public delegate void TSBCAdESBeforeSignEvent(object Sender, SBCMS.TElCMSSignature Signature, SBX509.TElX509Certificate Cert, SBCustomCertStorage.TElCustomCertStorage Chain);
}
