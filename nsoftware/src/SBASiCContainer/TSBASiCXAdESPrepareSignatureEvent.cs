/*
 * Receives the XML signer and the XAdES signer while the signature is prepared.
 */
namespace SBASiCContainer
{
    public delegate void TSBASiCXAdESPrepareSignatureEvent(object Sender, SBXMLSig.TElXMLSigner Signer, SBXMLAdESIntf.TElXAdESSigner XAdESSigner);

}
