/*
 * Keeps the state of one client HTTP session: a random session ID with an expiry time, login
 * flags, a count of authentication attempts, and the OAuth2 authorization code, tokens, state,
 * redirect and CSRF values. A new session starts with empty strings and empty dates, so it has no
 * ID and never reports itself as expired until Generate sets the ID and the expiry. ResetOAuth2
 * clears only the OAuth2 part, so the same session can start a new authorization while keeping its
 * ID and login data. An attached tag object is freed with the session only when the session owns
 * it.
 */
using SBSharedResource;
using System;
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
 * HTTP(S) server implementation - HTTP(S) protocol implementation
 */
namespace SBHTTPSServer
{
    using SBHTTPSServerCommon;
    using SBHTTPSEventParams;
    using SBHTTPSConnection;
    using SBHTTPSConsts;
    using SBHTTPSAuthConstants;
    /// <summary>
    /// Plain state holder; apart from Generate and the expiry checks, every value is set and read
    /// by the code that drives the HTTP and OAuth2 exchanges.
    /// </summary>
    public class TElHTTPSession : TSBDisposableBase
    {
        protected internal string FSessionID;
        protected internal string FUsername;
        /// <summary>
        /// An empty date means the session has no expiry, and IsExpired then returns false.
        /// </summary>
        protected internal DateTime FExpires;
        protected internal bool FAuthenticated;
        protected internal bool FOAuth2Authenticated;
        protected internal string FRedirectURL;
        protected internal string FAuthCode;
        protected internal string FAccessToken;
        protected internal string FRefreshToken;
        /// <summary>
        /// Same rule as FExpires: an empty date means the access token is never reported as
        /// expired. It is set through the write-only TokenExpires property and read only by
        /// IsAccessTokenExpired.
        /// </summary>
        protected internal DateTime FTokenExpires;
        protected internal string FState;
        protected internal TSBOAuth2GrantType FGrantType;
        /// <summary>
        /// Arbitrary object attached to the session; when FOwnTag is true, Destroy frees it.
        /// </summary>
        protected internal Object FTag;
        protected internal bool FOwnTag;
        protected internal string FConfirmPostfix;
        protected internal string FCSRFValue;
        /// <summary>
        /// Only stored here; this class neither raises the count nor limits it.
        /// </summary>
        protected internal int FAuthAttempts;

        /// <summary>
        /// Grant type defaults to authorization code, and tag ownership defaults to true, so a tag
        /// assigned later is freed with the session unless ownership is cleared.
        /// </summary>
        public TElHTTPSession() /* overload */ : base()
        {
            FSessionID = SBStrUtils.__Global.EmptyString;
            FUsername = SBStrUtils.__Global.EmptyString;
            FRedirectURL = SBStrUtils.__Global.EmptyString;
            FAuthCode = SBStrUtils.__Global.EmptyString;
            FAccessToken = SBStrUtils.__Global.EmptyString;
            FState = SBStrUtils.__Global.EmptyString;
            FRefreshToken = SBStrUtils.__Global.EmptyString;
            FConfirmPostfix = SBStrUtils.__Global.EmptyString;
            FCSRFValue = SBStrUtils.__Global.EmptyString;
            FExpires = SBUtils.__Global.EmptyDateTime();
            FTokenExpires = SBUtils.__Global.EmptyDateTime();
            FAuthenticated = false;
            FOAuth2Authenticated = false;
            FGrantType = TSBOAuth2GrantType.oauthAuthorizationCode;
            FTag = null;
            FOwnTag = true;
            FAuthAttempts = 0;
        } /* Create */

        public override void Destroy()
        {
			// A tag that the session does not own, or a missing tag, is left alone so that its
			// owner stays responsible for it.
			if (FOwnTag && (FTag != null))
			{
				// Same ref-object pattern as elsewhere: FreeAndNil frees the local copy and the
				// resulting null is stored back into FTag.
				object tempObj;
				tempObj = FTag;
				SBUtils.__Global.FreeAndNil(ref tempObj);
				FTag = tempObj;
			}
            SBUtils.__Global.ReleaseString(ref FSessionID);
            SBUtils.__Global.ReleaseString(ref FUsername);
            SBUtils.__Global.ReleaseString(ref FRedirectURL);
            SBUtils.__Global.ReleaseString(ref FAuthCode);
            SBUtils.__Global.ReleaseString(ref FAccessToken);
            SBUtils.__Global.ReleaseString(ref FState);
            SBUtils.__Global.ReleaseString(ref FConfirmPostfix);
            SBUtils.__Global.ReleaseString(ref FCSRFValue);
            base.Destroy();
        } /* Destroy */

        /// <summary>
        /// Replaces any previous session ID with a new random string from SBRndString and sets the
        /// expiry to the current UTC time plus TTL milliseconds. Example: TTL 600000 gives an
        /// expiry ten minutes from now. With TTL 0 the expiry is the current moment, so IsExpired
        /// turns true as soon as the clock moves past it.
        /// </summary>
        public void Generate(int TTL)
        {
            FSessionID = SBRandom.__Global.SBRndString(32);
            FExpires = SBUtils.__Global.DateTimeAddMillis(SBUtils.__Global.UTCNow(), TTL);
        } /* Generate */

        /// <summary>
        /// Clears the code, tokens, state, token expiry, OAuth2 flag, redirect URL, confirm postfix
        /// and CSRF value. It leaves the session ID, session expiry, username, Authenticated flag,
        /// grant type and attempt count as they are.
        /// </summary>
        public void ResetOAuth2()
        {
            FAuthCode = SBStrUtils.__Global.EmptyString;
            FAccessToken = SBStrUtils.__Global.EmptyString;
            FState = SBStrUtils.__Global.EmptyString;
            FRefreshToken = SBStrUtils.__Global.EmptyString;
            FTokenExpires = SBUtils.__Global.EmptyDateTime();
            FOAuth2Authenticated = false;
            FRedirectURL = SBStrUtils.__Global.EmptyString;
            FConfirmPostfix = SBStrUtils.__Global.EmptyString;
            FCSRFValue = SBStrUtils.__Global.EmptyString;
        } /* ResetOAuth2 */

        public bool IsExpired()
        {
            // False for an empty expiry date; otherwise true once the expiry lies before the
            // current UTC time. Example: with an expiry of 12:00:00 UTC, a check at 12:00:01
            // returns true.
            bool Result = !SBUtils.__Global.IsEmptyDateTime(FExpires) && SBUtils.__Global.DateTimeBefore(FExpires, SBUtils.__Global.UTCNow());
            return Result;
        } /* IsExpired */

        public bool IsAccessTokenExpired()
        {
            // Works the same way on the token expiry, so after the constructor or ResetOAuth2,
            // which both empty that date, this returns false until TokenExpires is set.
            bool Result = !SBUtils.__Global.IsEmptyDateTime(FTokenExpires) && SBUtils.__Global.DateTimeBefore(FTokenExpires, SBUtils.__Global.UTCNow());
            return Result;
        } /* IsAccessTokenExpired */

        /// <summary>
        /// Read-only; only Generate assigns a non-empty ID.
        /// </summary>
        public string SessionID
        {
            get
            {
                return FSessionID;
            }
        } /* SessionID */

        public string Username
        {
            get
            {
                return FUsername;
            }
            set
            {
                FUsername = value;
            }
        } /* Username */

        /// <summary>
        /// Read-only; only Generate sets it, and it stays empty until then.
        /// </summary>
        public DateTime Expires
        {
            get
            {
                return FExpires;
            }
        } /* Expires */

        public bool Authenticated
        {
            get
            {
                return FAuthenticated;
            }
            set
            {
                FAuthenticated = value;
            }
        } /* Authenticated */

        public bool OAuth2Authenticated
        {
            get
            {
                return FOAuth2Authenticated;
            }
            set
            {
                FOAuth2Authenticated = value;
            }
        } /* OAuth2Authenticated */

        public string RedirectURL
        {
            get
            {
                return FRedirectURL;
            }
            set
            {
                FRedirectURL = value;
            }
        } /* RedirectURL */

        public string AuthCode
        {
            get
            {
                return FAuthCode;
            }
            set
            {
                FAuthCode = value;
            }
        } /* AuthCode */

        public string AccessToken
        {
            get
            {
                return FAccessToken;
            }
            set
            {
                FAccessToken = value;
            }
        } /* AccessToken */

        public string RefreshToken
        {
            get
            {
                return FRefreshToken;
            }
            set
            {
                FRefreshToken = value;
            }
        } /* RefreshToken */

        /// <summary>
        /// Write-only; the stored value is used only through IsAccessTokenExpired.
        /// </summary>
        public DateTime TokenExpires
        {
            set
            {
                FTokenExpires = value;
            }
        } /* TokenExpires */

        public string State
        {
            get
            {
                return FState;
            }
            set
            {
                FState = value;
            }
        } /* State */

        public TSBOAuth2GrantType GrantType
        {
            get
            {
                return FGrantType;
            }
            set
            {
                FGrantType = value;
            }
        } /* GrantType */

        public string ConfirmPostfix
        {
            get
            {
                return FConfirmPostfix;
            }
            set
            {
                FConfirmPostfix = value;
            }
        } /* ConfirmPostfix */

        public string CSRFValue
        {
            get
            {
                return FCSRFValue;
            }
            set
            {
                FCSRFValue = value;
            }
        } /* CSRFValue */

        public int AuthAttempts
        {
            get
            {
                return FAuthAttempts;
            }
            set
            {
                FAuthAttempts = value;
            }
        } /* AuthAttempts */
    } /* TElHTTPSession */

}
