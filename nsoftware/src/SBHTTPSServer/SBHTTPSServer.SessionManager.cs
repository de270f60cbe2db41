/*
 * Defines the interface of a session store: adding and removing TElHTTPSession objects, and
 * finding one by session ID, authorization code, access token or refresh token. Every method in
 * this base class throws EElHTTPSServerError, so any method the server calls must be overridden in
 * a subclass. The keys used for the lookups are the session's own values, and the code and token
 * values can be changed at any time through the session's setters and ResetOAuth2. A subclass that
 * keeps separate indexes for them therefore has to look them up afresh or keep those indexes up to
 * date.
 */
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
using SBCommonHTTPFunctions;
using SBHTTPSInfra;
using SBHTTPSHelpers;
using SBHTTPSValues;
using SBCustomHTTPSAuth;
/*
 * HTTP(S) server implementation - session management
 */
namespace SBHTTPSServer
{
    using SBHTTPSServerCommon;
    /// <summary>
    /// Holds no sessions itself; the storage, the meaning of the return values and the behavior on
    /// a missing key are all defined by subclasses.
    /// </summary>
    public class TElHTTPCustomSessionManager : TSBDisposableBase
    {
        public override void Destroy()
        {
            base.Destroy();
        } /* Destroy */

        /// <summary>
        /// Base version always throws; what the returned integer means is left to the overriding
        /// class.
        /// </summary>
        public virtual int Add(TElHTTPSession Session)
        {
            throw new EElHTTPSServerError("Not implemented");
        } /* Add */

        /// <summary>
        /// Base version always throws; the Boolean result is defined by the overriding class.
        /// </summary>
        public virtual bool Remove(TElHTTPSession Session)
        {
            throw new EElHTTPSServerError("Not implemented");
        } /* Remove */

        /// <summary>
        /// Matches on the ID that Generate created, which stays empty until Generate runs; the base
        /// version always throws.
        /// </summary>
        public virtual TElHTTPSession FindBySessionID(string SessionID)
        {
            throw new EElHTTPSServerError("Not implemented");
        } /* FindBySessionID */

        /// <summary>
        /// Looks a session up by the code held in its AuthCode property; ResetOAuth2 empties that
        /// code, and the base version always throws.
        /// </summary>
        public virtual TElHTTPSession FindByAuthCode(string AuthCode)
        {
            throw new EElHTTPSServerError("Not implemented");
        } /* FindByAuthCode */

        public virtual TElHTTPSession FindByAccessToken(string Token)
        {
            throw new EElHTTPSServerError("Not implemented");
        } /* FindByAccessToken */

        /// <summary>
        /// Like the other lookups, this base version always throws regardless of the token passed.
        /// </summary>
        public virtual TElHTTPSession FindByRefreshToken(string Token)
        {
            throw new EElHTTPSServerError("Not implemented");
        } /* FindByRefreshToken */
    } /* TElHTTPCustomSessionManager */

}
