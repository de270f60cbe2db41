/*
 * Declares a remote signing callback, which gets a hash and returns the signed hash through ref,
 * and a reference callback that receives the URI with its TElXMLReference.
 */
using SBXMLDefs;
using SBSimpleServer;
using SBXMLCore;
using SBStrUtil;
using SBUtils;
using SBStrUtils;
using SBXMLConsts;
using SBBase64;
using SBRegEx;
using SBXMLWSSConsts;
using SBError;
using SBConstants;
using SBXMLSec;
using SBAlgIDs;
using SBCryptoProv;
using SBRSA;
using SBCertificateGeneration;
using SBPGPKeys;
using SBPGPKeysCommon;
using SBPGPKeysStorage;
using SBCrypto;
using System.Xml.Serialization;
using System.Xml.Schema;
using SBUnicode;
using SBXMLSig;
using SBPublicKeyCrypto;
using SBDSA;
using SBECDefs;
using SBECDomains;
using SBECDSA;

namespace SBXMLSig
{
	public delegate void TSBXMLRemoteSignEvent(object Sender, byte[] Hash, ref byte[] SignedHash);

	public delegate void TSBXMLResolveReferenceEvent(object Sender, string URI, SBXMLSec.TElXMLReference Reference);
}
