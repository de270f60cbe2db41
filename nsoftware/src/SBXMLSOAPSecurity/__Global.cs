/*
 * Registers the two signature handler descriptors with the SOAP module's security handler
 * registration: first the SOAP-SEC one, then the WS-Security one. Initialize runs the registration
 * only on its first call, guarded by the Initialized flag, so repeated calls add no duplicate
 * entries. Each registered descriptor carries its own element test and a factory for new handlers.
 */
using SBCustomCertStorage;
using SBSMIMEUtils;
using SBX509;
using SBSocket;
using SBPKCS7Utils;
using SBPKCS12;
using SBPEM;
using SBArrayList;
using SBPublicKeyCrypto;
using SBStrUtils;
using SBConstants;
using SBSMIMEMessage;
using SBCRLCommon;
using SBASN1Tree;
using SBCMS;
using SBSHA;
using SBAlgorithm;
using SBBaseClasses;
using SBMD;
using SBDC;
using SBSSLCommon;
using SBCore;
using SBUtils;
using SBDES;
using SBRandom;
using SBRC2;
using SBPGPKeyRing;
using SBPGPKeys;
using SBPGPUtils;
using SBLDAP;
using SBLDAPUtils;
using SBXMLDefs;
using SBXMLWriter;
using SBXMLDefsImpl;
using SBXMLCore;
using SBXMLParser;
using SBXMLReader;
using SBRDN;
using SBDSUtils;
using SBWinsock;
using SBCRLStorage;
using SBLDAPStorage;
using SBX501;
using SBASN1;
using SBRadixCacher;
using SBRadix32Cacher;
using SBRadix64Cacher;
using SBDHCommon;
using SBMsXmlDom;
using SBXMLEC;
using SBXMLC14N;
using SBXMLSerializer;
using SBXMLPdu;
using SBXPathCore;
using SBXPathParser;
using SBXPathEvaluator;
using SBXMLC14N10;
using SBXMLC14N11;
using SBXPath;
using SBXMLTrfrm;
using SBXMLEnvTrfrm;
using SBXMLC14NCmn;
using SBXMLC14NTrfrm;
using SBXMLNamespaceMgr;
using SBQualifiedNamesUtils;
using SBXSDTypes;
using SBXPathExprEvaluator;
using SBXSLTConst;
using SBXDTM;
using SBVCardTypes;
using SBVCardContainers;
using SBVCardUtils;
using SBVCard;
using SBXMLSec;
using SBXMLSig;
using SBXMLEnc;
using SBTimestampCommon;
using SBXSLTTrfrm;
using SBGZIP;
using SBXMLAC;
using SBXMLWSSCore;
using SBSOAPTypes;
using SBXMLSOAPCore;
using SBXMLSOAP;
using SBMIMEConst;
using SBVCalendarTypes;
using SBVCalendarContainers;
using SBVCalendarUtils;
using SBASN1Tags;
using SBCalendarTZ;
using SBVCalendar;
using SBPGPCmn;
using SBASN1Templates;
using SBPGP;
using SBMIMECore;
using SBMHTMLMessage;
using SBMHTMLReader;
using SBMHTMLCreator;
using SBMIMEStreamParser;
using SBCalendarRecurrence;
using SBiCalendarReader;
using SBiCalendarWriter;
using SBWebCollecting;
using SBMIMEMessages;
using SBStrList;
using SBCryptoProv;
using SBRSA;
using SBTSPCommon;
using SBTSPClient;
using SBCMSCertCollector;
namespace SBXMLSOAPSecurity
{
    public class __Global
    {
        internal static bool Initialized = false;

        public static void Initialize()
        {
            if (!Initialized)
            {
                // The flag is set before registering, so an Initialize call made during
                // registration returns without registering again.
                Initialized = true;
                InternalInitialize();
            }
        }

		internal static void InternalInitialize() {
            // The SOAP-SEC descriptor is registered before the WS-Security one.
            SBXMLSOAP.__Global.RegisterSecurityHandler(TElXMLSOAPSignatureHandler.MetaClass.Instance);
            SBXMLSOAP.__Global.RegisterSecurityHandler(TElXMLWSSSignatureHandler.MetaClass.Instance);
        }
    }
}
