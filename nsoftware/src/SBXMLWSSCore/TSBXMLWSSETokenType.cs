/*
 * Lists token types; Unknown is last, so the default is X509v3.
 */
using SBXMLUtils;
using SBXMLDefs;
using SBXMLCore;
using SBXMLSecUtils;
using SBX509;
using SBXMLSec;

namespace SBXMLWSSCore
{
	public enum TSBXMLWSSETokenType
    {
        X509v3,
        PKCS7,
        X509PKIPathv1,
        Unknown
    }
}
