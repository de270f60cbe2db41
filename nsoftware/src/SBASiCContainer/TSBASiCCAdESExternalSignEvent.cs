/*
 * Gives the handler a CMS signature, the signing certificate and the chain.
 */
namespace SBASiCContainer
{
    public delegate void TSBASiCCAdESExternalSignEvent(object Sender, SBCMS.TElCMSSignature Signature, SBX509.TElX509Certificate SigningCertificate, SBCustomCertStorage.TElCustomCertStorage Chain);

}
