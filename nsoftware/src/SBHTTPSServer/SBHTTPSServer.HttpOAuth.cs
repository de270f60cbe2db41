/*
 * Holds the details of a registered OAuth2 client application (client ID, secret, display name,
 * redirect URI and scope list), plus a base storage class whose lookup by client ID must be
 * overridden before use. The application info object owns its scope list and frees it in Destroy,
 * together with its strings. The storage base class has no data of its own, and its Find only
 * throws until a subclass replaces it.
 */
using SBSharedResource;
using SBBaseClasses;
using SBUtils;
using SBConstants;
using SBX509;
using SBRDN;
using SBASN1Tree;
using SBASN1;
using SBTSPClient;
using SBAttributeCertificate;
using SBACRLParser;
using SBSHA;
using SBBlowfish;
using SBRSABase;
using SBRSA;
using SBSymmetricCrypto;
using SBIdea;
using SBTwofish;
using SBMD5;
using SBDH;
using SBTripleDES;
using SBMessages;
using SBDSABase;
using SBDSA;
using SBECDSABase;
using SBECNamedCurves;
using SBTLSClient;
using SBSocket;
using SBConnection;
using SBAlgorithmicUtils;
using SBHashFunction;
using SBCustomCertStorage;
using SBECKeyPairGenerator;
using SBRandom;
using SBRC5;
using SBRC2;
using SBECCryptoEngine;
using SBCrypto;
using SBStructProvider;
using SBVersionInfo;
using SBASN1Parser;
using SB_ASN1_CONSTANTS;
using SBTripleDESCrypto;
using SBCustomCrypto;
using SBNDCryptoEng;
using SBBigIntegerMath;
using SBCertKeyUsages;
using SBPEM;
using SBCryptoProv;
using SBUtilityFunctions;
using SBTLSConstants;
using SBRijndael;
using SBX509Extensions;
using SBMPIntegers;
using SBCMSStructures;
using SBCMSUtils;
using SBCertValidation;
using SBCMSClasses;
using SBHTTPSConstants;
using SBHTTPClient;
using SBPKCS12;
using SBAlgIdentifiers;
using SBCMSWrapper;
using SBPublicKeyCrypto;
using SBCMSEnvelopeData;
using SBKeyGeneratorThread;
using SBGOSTPKI;
using SBGOST28147Base;
using SBGOSTCrypto;
using SBGOSTCryptoProvider;
using SBGOSTCryptoPlugin;
using SBGOST_CP_Base;
using SBGOSTCRLParser;
using SBJavaPK;
using SBJWEMessages;
using SBJWEConstants;
using SBRSAOAEPParams;
using SBRSAPSSParams;
using SBCMSEnvelopedDataEncoder;
using SBCMSDecoder;
using SBRSAOAEP;
using SBOAuth2;
using SBHTTPSClasses;
using SBStringList;
using SBCommonHTTPFunctions;
using SBPDF;
using SBHash;
using SBHTTPSInfra;
using SBHTTPSHelpers;
using SBHTTPSValues;
using SBCustomHTTPSAuth;
/*
 * HTTP(S) server implementation - OAuth support
 */
namespace SBHTTPSServer
{
    using SBHTTPSServerCommon;
    /// <summary>
    /// Read-only view of one client application; the fields are filled by code with internal
    /// access, since the properties here only expose them.
    /// </summary>
    public class TElHTTPOAuth2ApplicationInfo : TSBDisposableBase
    {
        protected internal string FClientID;
        protected internal string FClientSecret;
        protected internal string FName;
        protected internal string FRedirectURI;
        /// <summary>
        /// Owned by this object: Destroy frees the list, so anything holding the list from the
        /// Scopes property must not use it after the application info is destroyed.
        /// </summary>
        protected internal SBStringList.TElStringList FScopes;

        public override void Destroy()
        {
            SBUtils.__Global.ReleaseString(ref FClientID);
            SBUtils.__Global.ReleaseString(ref FClientSecret);
            SBUtils.__Global.ReleaseString(ref FName);
            SBUtils.__Global.ReleaseString(ref FRedirectURI);
            // FreeAndNil takes a ref object parameter, so the typed field is copied to a local,
            // freed, and the resulting null is written back, leaving FScopes null after Destroy.
            object tempObj;
            tempObj = FScopes;
            SBUtils.__Global.FreeAndNil(ref tempObj);
            FScopes = (SBStringList.TElStringList)tempObj;
            base.Destroy();
        } /* Destroy */

        public string ClientSecret
        {
            get
            {
                return FClientSecret;
            }
        } /* ClientSecret */

        public string Name
        {
            get
            {
                return FName;
            }
        } /* Name */

        public string RedirectURI
        {
            get
            {
                return FRedirectURI;
            }
        } /* RedirectURI */

        public SBStringList.TElStringList Scopes
        {
            get
            {
                // Returns the owned list itself, not a copy, so changes made through this
                // reference change the application's scopes, and callers must not free it.
                return FScopes;
            }
        } /* Scopes */
    } /* TElHTTPOAuth2ApplicationInfo */

    /// <summary>
    /// Base class for looking up applications by client ID; it stores nothing itself.
    /// </summary>
    public class TElHTTPOAuth2CustomApplicationStorage : TSBDisposableBase
    {
        public override void Destroy()
        {
            base.Destroy();
        } /* Destroy */

        /// <summary>
        /// A subclass must override this; calling the base version always raises
        /// EElHTTPSServerError, whatever client ID is passed.
        /// </summary>
        public virtual TElHTTPOAuth2ApplicationInfo Find(string ClientID)
        {
            throw new EElHTTPSServerError("Not implemented");
        } /* Find */
    } /* TElHTTPOAuth2CustomApplicationStorage */

}
