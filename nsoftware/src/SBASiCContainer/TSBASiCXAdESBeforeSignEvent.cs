/*
 * Receives the XML signer and the XAdES signer before signing.
 */
namespace SBASiCContainer
{
    public delegate void TSBASiCXAdESBeforeSignEvent(object Sender, SBXMLSig.TElXMLSigner Signer, SBXMLAdESIntf.TElXAdESSigner XAdESSigner);

}
