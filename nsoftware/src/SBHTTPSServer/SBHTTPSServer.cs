/*
 * Runs an HTTP server on top of an embedded TElSSLServer. Decrypted bytes arrive in IntDoData,
 * which feeds ProcessRawData: headers are parsed while FConnStage is csHeader, body bytes pass
 * through the chunked and then the compressed decoders while it is csBody, and WebSocket bytes go
 * straight to DoData. Requests are authorized by Basic, Digest or a web-form session, and
 * DoRequestBodyReceived turns a collected login body into a form login or an OAuth2 token
 * exchange. Replies go out through SendResponseHeaders, then SendResponseData, which compresses
 * and then chunks, then ResponseComplete. That order matters because FCurrentResponseParams is set
 * by the first call and freed by the last.
 */
using System;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;

using SBUtils;
using SBTypes;

using SBStringList;
using SBStrUtils;

using SBSSLTypes;
using SBCustomCertStorage;

using SBSSLCommon;
using SBSSLConstants;

using SBHTTPSCommon;

using SBConstants;


namespace SBHTTPSServer
{
	/// <summary>
	/// Raised by DoRequestHeadersReceived, which first resets Accept to true, so a handler only has
	/// to clear it to refuse. With several handlers attached, each receives the same ref flag in
	/// turn, so the last writer decides.
	/// </summary>
	public delegate void TSBHTTPRequestHeadersEvent(Object Sender, TElHTTPServerRequestParams RequestInfo, ref bool Accept);
	/// <summary>
	/// Raised by DoAfterAuthorization, which does not reset Accept, so the value a handler sees is
	/// whatever the caller passed in.
	/// </summary>
	public delegate void TSBHTTPAfterAuthorizationEvent(Object Sender, TElHTTPServerRequestParams RequestInfo, ref bool Accept);
	/// <summary>
	/// Raised from DoRequestBodyReceived only while FFireOnBodyEvent is true and no session or
	/// OAuth2 branch has already answered the request.
	/// </summary>
	public delegate void TSBHTTPRequestBodyEvent(Object Sender, TElHTTPServerRequestParams RequestInfo);
    /// <summary>
    /// CheckDigestAuth may call this twice for one request: first with PasswordExpected false, then
    /// with PasswordExpected true if the first answer was accepted but came back empty.
    /// </summary>
    public delegate void TSBGetUserDigestAuthInfoEvent(Object Sender, TElHTTPServerRequestParams RequestInfo, String Username, bool PasswordExpected, ref String AuthInfo, ref bool Accept);
    /// <summary>
    /// Shared by Basic authentication (hamBasic) and by the web-form login and OAuth2 password
    /// grant (both hamOAuth2). Accept starts false at every call site, so a handler must set it to
    /// true to let the user in.
    /// </summary>
    public delegate void TSBVerifyUserAuthInfoEvent(Object Sender, TElHTTPServerRequestParams RequestInfo, TSBHTTPAuthMechanism AuthMechanism, String Username, String AuthInfo, ref bool Accept);
	/// <summary>
	/// The WebSocket server is passed as Object, so handlers must cast it to use it.
	/// </summary>
	public delegate void TSBHTTPBeforeWebSocketServerUsedEvent(Object Sender, Object WebSocketServer);
	public delegate void TSBHTTPWebSocketConnectionEstablishedEvent(Object Sender, Object WebSocketServer);

    /// <summary>
    /// TElHTTPSServer component implements an HTTP server working over the SSL or TLS protocol.
    /// </summary>
    public class TElHTTPSServer : SBBaseClasses.TElTransportControlBase, SBSSLCommon.IElSSLCertificateHandlerContainer
    {
        /// <summary>
        /// Realm text placed in every WWW-Authenticate challenge. SendAuthRequired throws if it is
        /// empty, so the constructor gives it a non-empty default.
        /// </summary>
        protected String FAuthRealm;
        /// <summary>
        /// Read both when building challenges in AddAuthHeaders and when accepting a Basic
        /// Authorization header in CheckAuthorization.
        /// </summary>
        protected bool FAuthBasic;
        /// <summary>
        /// When true, AddAuthHeaders appends a Digest challenge and CheckAuthorization accepts a
        /// Digest Authorization header.
        /// </summary>
        protected bool FAuthDigest;
        // \brief Maximum age of the nonce (in seconds)
        protected int FAuthDigestExpire;

        /// <summary>
        /// When true, any error or authentication reply to a request that carries a body
        /// (ContentLength &gt; 0 or chunked) turns keep-alive off, so the connection is closed
        /// instead of reading that body. Default true.
        /// </summary>
        protected bool FCloseConnectionOnUnauthorizedData;

        protected bool FAllowOptionsResponseWithoutAuth;

        /// <summary>
        /// Handler list for OnGetSrpDb. DoGetSrpDb returns false when it is empty.
        /// </summary>
        protected SBSSLServer.TSBServerSrpDbNeededEvent FSRPDbNeeded;

        protected SBUtils.TSBDataEvent FOnData;
        protected TSBGetUserDigestAuthInfoEvent FOnGetUserDigestAuthInfo;
        protected TSBVerifyUserAuthInfoEvent FOnVerifyUserAuthInfo;
        protected SBUtils.TSBReceiveEvent FOnReceive;
        protected SBUtils.TSBSendEvent FOnSend;
        protected SBUtils.TSBOpenConnectionEvent FOnOpenConnection;
        protected SBTypes.TNotifyEvent FOnCiphersNegotiated;
        protected SBUtils.TSBErrorEvent FOnSSLError;
        protected SBX509.TSBCertificateValidateEvent FOnCertificateValidate;
        protected SBSSLCommon.TSBExtensionsReceivedEvent FOnExtensionsReceived;
        protected SBSSLCommon.TSBExtensionsPreparedEvent FOnExtensionsPrepared;
        protected SBSSLServer.TSBServerKeyNeededEvent FOnKeyNeeded;
        protected SBSSLCommon.TSBRenegotiationStartEvent FOnRenegotiationStart;
        protected SBSSLServer.TSBCertificateURLsEvent FOnCertificateURLs;
        protected SBUtils.TSBCloseConnectionEvent FOnCloseConnection;
        protected TSBHTTPRequestHeadersEvent FOnRequestHeadersReceived;
        protected TSBHTTPAfterAuthorizationEvent FOnAfterAuthorization;
        protected TSBHTTPRequestBodyEvent FOnRequestBodyReceived;
        protected TSBHTTPBeforeWebSocketServerUsedEvent FOnBeforeWebSocketServerUsed;
        protected TSBHTTPWebSocketConnectionEstablishedEvent FOnWebSocketConnectionEstablished;
        protected SBHTTPSCommon.TSBHTTPHeadersEvent FOnPreparedHeaders;

        /// <summary>
        /// Holds unconsumed bytes between IntDoData calls, such as half of a header block. They are
        /// joined with the next decrypted chunk before parsing resumes.
        /// </summary>
        protected byte[] FInBuffer;

        /// <summary>
        /// Per-connection parser state. It moves from csHeader to csBody after headers, and back to
        /// csHeader when a body completes. In csWebSocket every byte is handed to DoData unparsed.
        /// </summary>
        protected TSBHTTPServerConnStage FConnStage;
        /// <summary>
        /// The TLS engine this component wraps. Every byte sent or received passes through it, and
        /// this class owns and frees it in Destroy.
        /// </summary>
        protected SBSSLServer.TElSSLServer FServer;
        /// <summary>
        /// Request-side decoders, reset with Initialize(false) per connection. The response-side
        /// pair below is reset with Initialize(true) each time a response header is composed.
        /// </summary>
        protected SBHTTPSCommon.TElHTTPChunkedProcessor FReqChunkedProcessor;
        protected SBHTTPSCommon.TElHTTPChunkedProcessor FRespChunkedProcessor;
        protected SBHTTPSCommon.TElHTTPCompressedProcessor FReqCompressedProcessor;
        protected SBHTTPSCommon.TElHTTPCompressedProcessor FRespCompressedProcessor;
        /// <summary>
        /// Created lazily by ProcessRawData for each request. It is freed when the body completes,
        /// or when an error reply closes the connection, so code must tolerate it being null
        /// between requests.
        /// </summary>
        protected TElHTTPServerRequestParams FCurrentRequestParams;
        /// <summary>
        /// Points at the object passed to SendResponseHeaders. ResponseComplete frees it and sets
        /// it back to null.
        /// </summary>
        protected TElHTTPServerResponseParams FCurrentResponseParams;

        /// <summary>
        /// Optional WebSocket server. When it is non-null, Close and Destroy shut it down before
        /// the TLS layer.
        /// </summary>
        protected SBWebSocketServer.TElWebSocketServer FWSServer;

        protected bool FSendForbiddenAuto;

        /// <summary>
        /// When assigned and FCollectReceivedData is true, the request body is parsed in
        /// DoRequestBodyReceived as a login form or an OAuth2 token request.
        /// </summary>
        protected TElHTTPCustomSessionManager FSessionManager;
        protected String FLoginURL;
        protected String FLogoutURL;
        protected bool FAuthWebForm;
        protected String FAuthFormTemplate;
        /// <summary>
        /// While true, DoData appends body bytes to FCollectedData, up to FLoginRequestSizeLimit
        /// bytes in total. DoRequestBodyReceived clears it once the body has been handled.
        /// </summary>
        protected bool FCollectReceivedData;
        protected byte[] FCollectedData;
        protected int FLoginRequestSizeLimit;
        /// <summary>
        /// Passed to TElHTTPSession.Generate for new sessions. A value greater than 0 also adds an
        /// Expires attribute to the session cookie.
        /// </summary>
        protected int FSessionTTL;
        /// <summary>
        /// Token lifetime in seconds: DoRequestBodyReceived multiplies it by 1000 for
        /// DateTimeAddMillis, and sends the raw value as expires_in.
        /// </summary>
        protected int FTokenTTL;
        protected String FSessionCookieName;
        /// <summary>
        /// Session bound to the current request. The web-form and OAuth2 paths dereference it
        /// without a null check, so it must be set before they run.
        /// </summary>
        protected TElHTTPSession FCurrentSession;
        /// <summary>
        /// Set-Cookie value waiting to be sent. The next SendPageWithStatusCode or
        /// SendAuthRequiredPage attaches it once and then releases it.
        /// </summary>
        protected String FCurrentCookie;
        protected TSBHTTPSessionCreateEvent FOnSessionCreate;
        protected TSBHTTPSessionEvent FOnSessionDestroy;
        protected TSBHTTPSessionEvent FOnSessionUpdate;
        protected TSBHTTPSessionEvent FOnAuthorizationDenied;
        protected TSBHTTPSessionEvent FOnAuthenticationSucceed;
        protected TSBOAuth2GrantTypeRequestedEvent FOnOAuth2PasswordGrantTypeRequested;
        protected TSBOAuth2GrantTypeRequestedEvent FOnOAuth2ClientCredentialsGrantTypeRequested;
        protected String FAuthFormLoginFieldName;
        protected String FAuthFormPasswordFieldName;
        protected String FCSRFFieldName;
        protected String FAfterLogoutPage;
        protected String FAuthorizationDeniedPage;
        /// <summary>
        /// Base URLs of the confirmation page buttons. The session's ConfirmPostfix is appended to
        /// each, making the links specific to one session.
        /// </summary>
        protected String FAuthDenyURL;
        protected String FAuthAllowURL;
        /// <summary>
        /// Scheme word used twice: as token_type in token replies, and as the expected first word
        /// of the Authorization header in ExtractAccessToken. Default Bearer.
        /// </summary>
        protected String FTokenType;
        /// <summary>
        /// Gates OnRequestBodyReceived. It is true after construction, and SendAuthRequiredPage
        /// clears it.
        /// </summary>
        protected bool FFireOnBodyEvent;
        /// <summary>
        /// Length passed to SBRndString for authorization codes, access tokens and refresh tokens.
        /// Default 40.
        /// </summary>
        protected int FTokenLength;
        /// <summary>
        /// Web-form login attempts allowed per session before DoRequestBodyReceived answers 403. A
        /// value of 0 turns the limit off.
        /// </summary>
        protected int FMaxLoginAttempts;

        protected bool FUseOAuth2;
        /// <summary>
        /// Registry of OAuth2 clients, looked up by client_id. It is dereferenced without a null
        /// check by every OAuth2 path, so it must be assigned before OAuth2 requests arrive.
        /// </summary>
        protected TElHTTPOAuth2CustomApplicationStorage FApplicationInfoStorage;
        protected String FAuthorizationURL;
        protected String FTokenURL;
        /// <summary>
        /// HTML for the OAuth2 consent page. PrepareConfirmationPage fills in %APPNAME%, %SCOPE%,
        /// %ALLOW_URL% and %DENY_URL%.
        /// </summary>
        protected String FConfirmPageTemplate;
        /// <summary>
        /// When true, the login form gets a per-session CSRF token, and a posted login whose token
        /// does not match is answered with 400.
        /// </summary>
        protected bool FUseCSRFAttacksProtection;

        /// <summary>
        /// Appends WWW-Authenticate lines to CustomHeaders for each enabled scheme. Stale adds
        /// stale=TRUE to the Digest challenge, which lets a client retry with the new nonce without
        /// asking the user again.
        /// </summary>
        protected void AddAuthHeaders(SBStringList.TElStringList CustomHeaders, bool Stale)
        {
            // Local alias for this, used throughout the class. It has no other role.
            TElHTTPSServer _ = this;
            // Basic is more important than Digest, so add it first.
            if (AuthBasic)
            {
                CustomHeaders.Add("WWW-Authenticate: Basic realm=\"" + AuthRealm + "\"");
            }

            if (AuthDigest)
            {
                // The nonce is the Base64-encoded current UTC time followed by 10 random hex digits.
                String HTTPTime;
                byte[] Nonce;
                // The Digest challenge always offers qop=auth. The nonce and opaque values are
                // appended below, and the closing quote is added at the end.
                string S = "WWW-Authenticate: Digest realm=\"" + AuthRealm + "\", qop=\"auth\", nonce=\"";

                // Five random bytes make up the nonce tail. SuffixString pads the tail with '0' up
                // to 10 characters if its text is shorter.
                Nonce = __Global.GenerateRandomArray(5);
                HTTPTime = SBStrUtils.__Global.LowerCase(SBUtils.__Global.BinaryToString(Nonce));
                // The timestamp has to come first: ValidateDigestNonce decodes only the first 20
                // characters as the time. If the length of this Base64 prefix changes, the expiry
                // check breaks.
                HTTPTime = SBEncoding.__Global.Base64EncodeString(SBUtils.__Global.DateTimeToUTCTime(SBUtils.__Global.DateTimeUtcNow(), false), true) +
                    SBStrUtils.__Global.SuffixString(HTTPTime, (int)(10 - HTTPTime.Length), '0');
                S = S + HTTPTime + "\", opaque=\"";
                // The nonce buffer and string are released so the same variables can hold the
                // opaque value next.
                SBUtils.__Global.ReleaseArray(ref Nonce);
                SBUtils.__Global.ReleaseString(ref HTTPTime);
                // Sixteen random bytes give the opaque value. PrefixString left-pads it with '0'
                // to 32 characters.
                Nonce = __Global.GenerateRandomArray(16);
                HTTPTime = SBStrUtils.__Global.LowerCase(SBUtils.__Global.BinaryToString(Nonce));
                HTTPTime = SBStrUtils.__Global.PrefixString(HTTPTime, (int)(32 - HTTPTime.Length), '0');
                S = S + HTTPTime + "\"";

                // Only ValidateDigestNonce passes true here, when a correct hash arrived with an
                // expired nonce.
                if (Stale)
                {
                    S += ", stale=TRUE";
                }

                CustomHeaders.Add(S);
                SBUtils.__Global.ReleaseArray(ref Nonce);
                SBUtils.__Global.ReleaseString(ref HTTPTime);
            }
        }

        // returns False if not authorized properly
        protected bool CheckAuthorization()
        {
            TElHTTPSServer _ = this;
            // Result starts false on every path that needs authentication. Each failing branch has
            // already sent its own reply (401 challenge, 403 or login page) before false is
            // returned, so the caller must not send another.
            bool Result;
            {
                // SkipAuth overrides RequireAuth, so a request marked to skip is passed without
                // any check.
                if (FCurrentRequestParams.RequireAuth && (!FCurrentRequestParams.SkipAuth))
                {
                    Result = false;
                    // Header schemes are used only when web-form authentication is off. If the
                    // header names a scheme that is disabled or unknown, no branch matches and
                    // false is returned without any reply being sent.
                    if (!AuthWebForm)
                    {
                        // No Authorization header at all gets a 401 challenge for every enabled
                        // scheme.
                        if (SBStrUtils.__Global.StringIsEmpty(FCurrentRequestParams.Authorization))
                        {
                            _.SendAuthRequired(false);
                        }
                        else if (AuthBasic && (SBStrUtils.__Global.StringStartsWith(SBStrUtils.__Global.StringToUpper(FCurrentRequestParams.Authorization), "BASIC")))
                        {
                            // The scheme test works on an upper-cased copy, so "basic" also
                            // matches. The first 6 characters ("Basic ") are skipped to leave the
                            // Base64 credentials.
                            Result = _.CheckBasicAuth(SBStrUtils.__Global.StringSubstring(FCurrentRequestParams.Authorization, 6));
                        }
                        else if (AuthDigest && (SBStrUtils.__Global.StringStartsWith(SBStrUtils.__Global.StringToUpper(FCurrentRequestParams.Authorization), "DIGEST")))
                        {
                            // The first 7 characters ("Digest ") are skipped, leaving the
                            // comma-separated Digest parameters for TElDigestAuth to parse.
                            Result = _.CheckDigestAuth(SBStrUtils.__Global.StringSubstring(FCurrentRequestParams.Authorization, 7));
                        }
                    }
                    else
                    {
                        // Web-form mode needs a session already bound by the request pipeline.
                        // Without one the client gets 403 rather than a login page.
                        if (FCurrentSession == null)
                        {
                            _.SendStatusCode(403);
                        }
                        else if (!FCurrentSession.Authenticated)
                        {
                            // A session exists but has not logged in, so the login form is sent
                            // with status 200 and the request is not processed.
                            _.SendAuthRequiredPage();
                        }
                        else
                        {
                            Result = true;
                        }
                    }
                }
                else
                {
                    Result = true;
                }
            }
            return Result;
        }

        /// <summary>
        /// Decodes "user:password" from Base64, stores the user name on the request even if it is
        /// rejected, and asks OnVerifyUserAuthInfo to decide. A rejection sends a fresh 401
        /// challenge.
        /// </summary>
        protected bool CheckBasicAuth(String UserParams)
        {
            TElHTTPSServer _ = this;
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlDisable))
            {
                // Only the length of the credentials is logged, as asterisks, never their text.
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "CheckBasicAuth", "UserParams: " + new String('*', UserParams != null ? UserParams.Length : 0));
            }
            String Decoded = SBEncoding.__Global.Base64DecodeString(UserParams);
            String User = "";
            String Pass = "";
            // The decoded text is split at ':' into user and password. For example, "alice:secret"
            // gives User "alice" and Pass "secret".
            SBStrUtils.__Global.StringSplitPV(Decoded, out User, out Pass, ':');
            FCurrentRequestParams.Username = User;

            bool Result = false;
            String Password;
            Password = Pass;
            // Result is passed in as false, so without an explicit Accept = true from the handler
            // the login fails.
            DoVerifyUserAuthInfo(TSBHTTPAuthMechanism.hamBasic, User, Password, ref Result);
            if (!Result)
            {
                _.SendAuthRequired(false);
            }

            SBUtils.__Global.ReleaseString(ref Password);
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlDisable))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "CheckBasicAuth", "Result: " + SBUtils.__Global.SBBoolToStr(Result));
            }
            return Result;
        }

        /// <summary>
        /// Checks a Digest Authorization header in four steps: the URI must equal the request URL,
        /// the stored secret comes from OnGetUserDigestAuthInfo, the computed hash must equal the
        /// client's response, and finally the nonce must not be expired. Every failing step sends a
        /// 401 challenge.
        /// </summary>
        protected bool CheckDigestAuth(String UserParams)
        {
            TElHTTPSServer _ = this;
            TElDigestAuth Params;
            String Hash;

            String Password = null;

            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlDisable))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "CheckDigestAuth", "UserParams: " + UserParams);
            }
            Params = new TElDigestAuth();
            bool Result;
            try
            {
                // The request method is set before Init, because the Digest hash includes the
                // method.
                Params.RequestMethod = FCurrentRequestParams.FMethodStr;
                Params.Init(UserParams);
                {
                    Result = false;
                    // A URI mismatch stops here with a 401, before the user-lookup event is ever
                    // raised.
                    if (Params.RequestURI == FCurrentRequestParams.URL)
                    {
                        FCurrentRequestParams.Username = Params.UserName;
                        // First lookup, with PasswordExpected false. The handler's answer goes
                        // into Password, which is later passed to CalcHash.
                        _.DoGetUserDigestAuthInfo(Params.UserName, false, ref Password, ref Result);
                        // If the first lookup was accepted but returned an empty string, a second
                        // lookup with PasswordExpected true is made. Its answer is stored in
                        // Params.FPassword, while CalcHash below still receives the empty first
                        // answer.
                        if (Result && (Password == ""))
                        {
                            string HA1 = "";
                            _.DoGetUserDigestAuthInfo(Params.UserName, true, ref HA1, ref Result);
                            if (Result)
                            {
                                Params.FPassword = HA1;
                            }
                        }

                        if (Result)
                        {
                            // The hash is computed from the parsed Digest fields and compared to
                            // the client's response value as exact strings.
                            Hash = Params.CalcHash(Password);
                            Result = Hash == Params.Response;
                            SBUtils.__Global.ReleaseString(ref Hash);
                            if (Result)
                            {
                                // The nonce age is checked only after the hash matches. On expiry,
                                // ValidateDigestNonce sends a stale challenge itself.
                                Result = _.ValidateDigestNonce(Params.Nonce);
                            }
                            else
                            {
                                _.SendAuthRequired(false);
                            }
                        }
                        else
                        {
                            _.SendAuthRequired(false);
                        }

                    }
                    else
                    {
                        _.SendAuthRequired(false);
                    }
                }
            }
            finally
            {
                // FreeAndNil takes an object by ref, so the typed variable is routed through an
                // object temporary and read back afterwards. The same pattern recurs throughout
                // the class.
                object TempObject = Params;
                SBUtils.__Global.FreeAndNil(ref TempObject);
                Params = (TElDigestAuth)TempObject;
            }
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlDisable))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "CheckDigestAuth", "Result: " + SBUtils.__Global.SBBoolToStr(Result));
            }
            return Result;
        }

        /// <summary>
        /// Checks OAuth2 client credentials sent as Basic authentication. A missing header returns
        /// true with an empty ClientID. A non-Basic scheme returns false. Otherwise the decoded
        /// secret must equal the ClientSecret stored for that client.
        /// </summary>
        protected bool CheckBasicAuthForOAuth2(out String ClientID)
        {
            ClientID = SBStrUtils.__Global.EmptyString;
            // An absent header counts as success. The client_credentials grant then rejects the
            // empty ClientID itself, while the password grant accepts it.
            if (SBStrUtils.__Global.StringIsEmpty(FCurrentRequestParams.Authorization))
            {
                bool Result;
                Result = true;
                return Result;
            }
            if (!SBStrUtils.__Global.StringStartsWith(SBStrUtils.__Global.StringToUpper(FCurrentRequestParams.Authorization), "BASIC"))
            {
                bool Result;
                Result = false;
                return Result;
            }
            String Encoded = SBStrUtils.__Global.StringSubstring(FCurrentRequestParams.Authorization, 6);
            String Decoded = SBEncoding.__Global.Base64DecodeString(Encoded);
            String Password;
            // Splits "client:secret" at ':'. For example, "app1:s3cr3t" gives ClientID "app1" and
            // Password "s3cr3t".
            SBStrUtils.__Global.StringSplitPV(Decoded, out ClientID, out Password, ':');

            TElHTTPOAuth2ApplicationInfo ActualAppInfo = FApplicationInfoStorage.Find(ClientID);

            // An unknown client and a wrong secret both give false.
            bool Result2 = ActualAppInfo != null && SBStrUtils.__Global.StringEquals(Password, ActualAppInfo.ClientSecret);

            SBUtils.__Global.ReleaseString(ref Encoded);
            SBUtils.__Global.ReleaseString(ref Decoded);
            SBUtils.__Global.ReleaseString(ref Password);
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlDisable))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "CheckBasicAuthForOAuth2", "ClientID: " + ClientID);
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "CheckBasicAuthForOAuth2", "Result: " + SBUtils.__Global.SBBoolToStr(Result2));
            }
            return Result2;
        }

        /// <summary>
        /// Forwards to OnGetUserDigestAuthInfo. With no handler it throws, so Digest authentication
        /// cannot work unless the event is assigned.
        /// </summary>
        protected virtual void DoGetUserDigestAuthInfo(String Username, bool PasswordExpected, ref String AuthInfo, ref bool Accept)
        {
            if (FOnGetUserDigestAuthInfo == null)
            {
                throw new EElHTTPSServerError(100358, "Unable to authorize the user using Digest authentication: OnGetUserDigestAuthInfo event handler has not been assigned.");
            }
            FOnGetUserDigestAuthInfo(this, FCurrentRequestParams, Username, PasswordExpected, ref AuthInfo, ref Accept);

            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlDisable))
            {
                // Only the lengths of the user name and the returned secret are logged, as
                // asterisks.
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "DoGetUserPassword", "Username: " + new String('*', Username != null ? Username.Length : 0) + ", Password: " + new String('*', AuthInfo != null ? AuthInfo.Length : 0));
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "DoGetUserPassword", "Accept: " + SBUtils.__Global.SBBoolToStr(Accept));
            }
        }

        /// <summary>
        /// Forwards to OnVerifyUserAuthInfo. With no handler it throws, so Basic, web-form and
        /// password-grant logins all require the event.
        /// </summary>
        protected virtual void DoVerifyUserAuthInfo(TSBHTTPAuthMechanism AuthMechanism, String Username, String AuthInfo, ref bool Accept)
        {
            if (FOnVerifyUserAuthInfo == null)
            {
                throw new EElHTTPSServerError(100358, "Unable to authorize the user: OnVerifyUserAuthInfo event handler has not been assigned.");
            }
            FOnVerifyUserAuthInfo(this, FCurrentRequestParams, AuthMechanism, Username, AuthInfo, ref Accept);

            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlDisable))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "DoVerifyUserAuthInfo", "Username: " + new String('*', Username != null ? Username.Length : 0) + ", AuthInfo: " + new String('*', AuthInfo != null ? AuthInfo.Length : 0));
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "DoVerifyUserAuthInfo", "Accept: " + SBUtils.__Global.SBBoolToStr(Accept));
            }
        }

        /// <summary>
        /// Last stop for decoded request-body bytes and for raw WebSocket bytes. It also
        /// accumulates the login body while collection is on, then raises OnData.
        /// </summary>
        protected void DoData(byte[] Buffer)
        {
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlDisable))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "DoData", "Buffer:");
                SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlTrace, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "DoData", Buffer, 0, Buffer != null ? Buffer.Length : 0);
            }
            // A buffer that would push the total over FLoginRequestSizeLimit is left out whole.
            // With the default 10240, if 10000 bytes are held, a 500-byte buffer (total 10500) is
            // not added, but a later 200-byte one would still fit.
            if (FCollectReceivedData && ((FCollectedData != null ? FCollectedData.Length : 0) + (Buffer != null ? Buffer.Length : 0) <= FLoginRequestSizeLimit))
            {
                FCollectedData = SBUtils.__Global.SBConcatArrays(FCollectedData, Buffer);
            }
            // OnData fires for every buffer, whether or not it was collected.
            if (FOnData != null)
            {
                FOnData(this, Buffer);
            }
        }

        /// <summary>
        /// Handler for FServer.OnData. It joins leftover bytes with the new plaintext, then calls
        /// ProcessRawData repeatedly; each call returns how many bytes it used. The loop stops when
        /// everything is used or a call makes no progress, and the rest is kept in FInBuffer.
        /// </summary>
        protected virtual void IntDoData(Object Sender, byte[] Buffer)
        {
            TElHTTPSServer _ = this;
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlDisable))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "IntDoData", "Buffer:");
                SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlTrace, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "IntDoData", Buffer, 0, Buffer != null ? Buffer.Length : 0);
            }
            byte[] InBuffer;
            int ABufferLength = 0;
            // With no leftovers, the loop works on Buffer directly and no copy is made.
            if ((FInBuffer != null ? FInBuffer.Length : 0) > 0)
            {
                FInBuffer = SBUtils.__Global.SBConcatArrays(FInBuffer, Buffer);
                InBuffer = FInBuffer;
                ABufferLength = (FInBuffer != null ? FInBuffer.Length : 0);
            }
            else
            {
                InBuffer = Buffer;
                ABufferLength = (Buffer != null ? Buffer.Length : 0);
            }

            int PropSize = 0;
            int RestSize = 0;
            int I = 0;
            while (true)
            {
                PropSize = _.ProcessRawData(InBuffer, I, ABufferLength);

                // A body of known length ends exactly when the received count reaches
                // ContentLength, for example 100 of 100. The request is then finished and the
                // stage returns to csHeader, so the following bytes are parsed as a new request. A
                // ContentLength of -1 never matches this test.
                if ((FConnStage == TSBHTTPServerConnStage.csBody) && (FCurrentRequestParams.ContentLength >= 0) && (FCurrentRequestParams.ContentLength == FCurrentRequestParams.FContentReceived))
                {
                    _.DoRequestBodyReceived(FCurrentRequestParams);
                    object TempObject = FCurrentRequestParams;
                    SBUtils.__Global.FreeAndNil(ref TempObject);
                    FCurrentRequestParams = (TElHTTPServerRequestParams)TempObject;
                    FConnStage = TSBHTTPServerConnStage.csHeader;
                }
                // RestSize is the number of bytes this pass did not use.
                RestSize = ABufferLength - PropSize;
                if (RestSize > 0)
                {
                    // Progress was made, so the offset moves on and the loop runs again. For
                    // example, 300 bytes where the headers take 120 leaves I = 120 and length 180
                    // for the body pass.
                    if (PropSize != 0)
                    {
                        I += PropSize;
                        ABufferLength = RestSize;
                        continue;
                    }
                    // No progress was made, for example on an incomplete header. The unused tail
                    // (which starts at offset I) is copied from the caller's buffer into FInBuffer
                    // to wait for more data.
                    if (InBuffer == Buffer)
                    {
                        SBUtils.__Global.SetLength(ref FInBuffer, RestSize);
                        SBUtils.__Global.SBMove(Buffer, (Buffer != null ? Buffer.Length : 0) - RestSize, FInBuffer, 0, RestSize);
                    }
                    else
                    {
                        // The tail already lives in FInBuffer. It is moved to the front and the
                        // array is cut to RestSize.
                        SBUtils.__Global.SBMove(FInBuffer, (FInBuffer != null ? FInBuffer.Length : 0) - RestSize, FInBuffer, 0, RestSize);
                        SBUtils.__Global.SetLength(ref FInBuffer, RestSize);
                    }
                }
                else if (InBuffer == FInBuffer)
                {
                    // Everything was consumed from the joined buffer, so it is emptied for the
                    // next call.
                    SBUtils.__Global.SetLength(ref FInBuffer, 0);
                }
                break;
            }
        }

        /// <summary>
        /// Looks for the cookie named FSessionCookieName among the request's Cookie values and
        /// returns the first value found. It returns false with an empty SessionID when there is
        /// none.
        /// </summary>
        protected bool ExtractSessionID(TElHTTPServerRequestParams RequestInfo, out String SessionID)
        {
            String Key = null;
            String Value = null;
            SessionID = SBStrUtils.__Global.EmptyString;

            bool Result = false;

            TElStringTokenizer CookieTokenizer = new TElStringTokenizer();
            try
            {
                // Cookie lines are split at both ';' and ',', with quoted parts kept whole and
                // surrounding spaces trimmed.
                CookieTokenizer.Delimiters = ";,";
                CookieTokenizer.OpeningQuote = '\"';
                CookieTokenizer.ClosingQuote = '\"';
                CookieTokenizer.TrimQuotes = false;
                CookieTokenizer.TrimSpaces = true;
                CookieTokenizer.ReturnEmptyTokens = false;


                TElStringTokenizer ParamTokenizer = new TElStringTokenizer();
                try
                {
                    // Each cookie is then split at '=', with quotes stripped. Empty tokens are
                    // kept, so "name=" still yields an empty value rather than no value.
                    ParamTokenizer.Delimiters = "=";
                    ParamTokenizer.TrimQuotes = true;
                    ParamTokenizer.ReturnEmptyTokens = true;

                    int LastCookie = (int)(RequestInfo.Cookies.Count - 1);
                    for (int I = 0; I <= LastCookie; I++)
                    {
                        {
                            CookieTokenizer.SourceString = RequestInfo.Cookies[I];
                            TElStringList Cookies = CookieTokenizer.GetAll();
                            try
                            {
                                int LastPart = (int)(Cookies.Count - 1);
                                for (int J = 0; J <= LastPart; J++)
                                {
                                    ParamTokenizer.SourceString = Cookies[J];
                                    // The first token is the name and the second the value. For
                                    // example, "SID=abc123" gives Key "SID" and Value "abc123".
                                    if (ParamTokenizer.GetNext(ref Key))
                                    {
                                        if (ParamTokenizer.GetNext(ref Value))
                                        {
                                            if (SBStrUtils.__Global.StringEquals(FSessionCookieName, Key))
                                            {
                                                SessionID = Value;
                                                Result = true;
                                                // An early return still runs the finally blocks that
                                                // free the list and both tokenizers, but it skips
                                                // the debug log below.
                                                return Result;
                                            }
                                        }
                                    } 
                                }
                            }
                            finally
                            {
                                object TempObject = Cookies;
                                SBUtils.__Global.FreeAndNil(ref TempObject);
                                Cookies = (TElStringList)TempObject;
                            }
                        }
                    }
                }
                finally
                {
                    object TempObject = ParamTokenizer;
                    SBUtils.__Global.FreeAndNil(ref TempObject);
                    ParamTokenizer = (TElStringTokenizer)TempObject;
                }
            }
            finally
            {
                object TempObject = CookieTokenizer;
                SBUtils.__Global.FreeAndNil(ref TempObject);
                CookieTokenizer = (TElStringTokenizer)TempObject;
            }
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlDisable))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "ExtractSessionID", "SessionID: " + new String('*', SessionID != null ? SessionID.Length : 0));
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "ExtractSessionID", "Result: " + SBUtils.__Global.SBBoolToStr(Result));
            }
            return Result;
        }

        /// <summary>
        /// Raises OnSessionCreate with the Set-Cookie text built for the new session. The cookie is
        /// logged only as asterisks.
        /// </summary>
        protected void DoSessionCreate(TElHTTPServerRequestParams RequestInfo, TElHTTPSession Session, String Cookie)
        {
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlDisable))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "DoSessionCreate", "RequestInfo URL: " + RequestInfo.URL);
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "DoSessionCreate", "Cookie: " + new String('*', Cookie != null ? Cookie.Length : 0));
            }
            if (FOnSessionCreate != null)
            {
                FOnSessionCreate(this, RequestInfo, Session, Cookie);
            }
        }

        /// <summary>
        /// Raised after a web-form login succeeds, before DoAuthenticationSucceed.
        /// </summary>
        protected void DoSessionUpdate(TElHTTPServerRequestParams RequestInfo, TElHTTPSession Session)
        {
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlDisable))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "DoSessionUpdate", "RequestInfo URL: " + RequestInfo.URL);
            }
            if (FOnSessionUpdate != null)
            {
                FOnSessionUpdate(this, RequestInfo, Session);
            }
        }

        protected void DoSessionDestroy(TElHTTPServerRequestParams RequestInfo, TElHTTPSession Session)
        {
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlDisable))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "DoSessionDestroy", "RequestInfo URL: " + RequestInfo.URL);
            }
            if (FOnSessionDestroy != null)
            {
                FOnSessionDestroy(this, RequestInfo, Session);
            }
        }

        /// <summary>
        /// Only the URL is logged here; the handler receives the full request and session.
        /// </summary>
        protected void DoAuthorizationDenied(TElHTTPServerRequestParams RequestInfo, TElHTTPSession Session)
        {
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlDisable))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "DoAuthorizationDenied", "RequestInfo URL: " + RequestInfo.URL);
            }
            if (FOnAuthorizationDenied != null)
            {
                FOnAuthorizationDenied(this, RequestInfo, Session);
            }
        }

        /// <summary>
        /// Raised right after DoSessionUpdate on a successful web-form login.
        /// </summary>
        protected void DoAuthenticationSucceed(TElHTTPServerRequestParams RequestInfo, TElHTTPSession Session)
        {
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlDisable))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "DoAuthenticationSucceed", "RequestInfo URL: " + RequestInfo.URL);
            }
            if (FOnAuthenticationSucceed != null)
            {
                FOnAuthenticationSucceed(this, RequestInfo, Session);
            }
        }

        /// <summary>
        /// Allow arrives preset by the caller (true in DoRequestBodyReceived), so with no handler
        /// attached the password grant goes ahead.
        /// </summary>
        protected void DoOAuth2PasswordGrantTypeRequested(String Login, String Scope, ref bool Allow)
        {
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlDisable))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "DoOAuth2PasswordGrantTypeRequested", "Login: " + Login);
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "DoOAuth2PasswordGrantTypeRequested", "Scope: " + Scope);
            }
            if (FOnOAuth2PasswordGrantTypeRequested != null)
            {
                FOnOAuth2PasswordGrantTypeRequested(this, Login, Scope, ref Allow);
            }
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlDisable))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "DoOAuth2PasswordGrantTypeRequested", "Allow: " + SBUtils.__Global.SBBoolToStr(Allow));
            }
        }

        /// <summary>
        /// Same contract as the password-grant hook: Allow is preset to true by the caller, and a
        /// handler only has to clear it to refuse.
        /// </summary>
        protected void DoOAuth2ClientCredentialsGrantTypeRequested(String ClientID, String Scope, ref bool Allow)
        {
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlDisable))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "DoOAuth2ClientCredentialsGrantTypeRequested", "ClientID: " + ClientID);
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "DoOAuth2ClientCredentialsGrantTypeRequested", "Scope: " + Scope);
            }
            if (FOnOAuth2ClientCredentialsGrantTypeRequested != null)
            {
                FOnOAuth2ClientCredentialsGrantTypeRequested(this, ClientID, Scope, ref Allow);
            }
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlDisable))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "DoOAuth2ClientCredentialsGrantTypeRequested", "Allow: " + SBUtils.__Global.SBBoolToStr(Allow));
            }
        }

        /// <summary>
        /// Removes gzip or deflate coding from request-body bytes and passes the plain result to
        /// DoData. It returns how many input bytes were consumed.
        /// </summary>
        protected int ProcessContentEncodedData(byte[] InBuffer, int Index, int Size)
        {
            TElHTTPSServer _ = this;
            byte[] PropBuffer = null;
            bool Finished = false;
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlDisable))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "ProcessContentEncodedData", "InBuffer:");
                SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlTrace, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "ProcessContentEncodedData", InBuffer, Index, Size);
            }
            int Result = 0;
            // For compressed bodies, the decoder sets Result to the number of input bytes it took.
            // Output bytes may be fewer or more than that.
            if (FCurrentRequestParams.FGZipped || FCurrentRequestParams.FDeflated)
            {
                PropBuffer = FReqCompressedProcessor.DecodeData(InBuffer, Index, Size, ref Result, ref Finished);
                if ((PropBuffer != null ? PropBuffer.Length : 0) > 0)
                {
                    _.DoData(PropBuffer);
                }
            }
            else
            {
                // When the slice is the whole array, it is passed without copying.
                if (Index == 0 && Size == (InBuffer != null ? InBuffer.Length : 0))
                {
                    _.DoData(InBuffer);
                }
                else
                {
                    SBUtils.__Global.SetLength(ref PropBuffer, Size);
                    SBUtils.__Global.SBMove(InBuffer, Index, PropBuffer, 0, Size);
                    _.DoData(PropBuffer);
                }
                // Uncompressed data is always consumed in full.
                Result = Size;
            }

            SBUtils.__Global.ReleaseArray(ref PropBuffer);
            return Result;
        }

        /// <summary>
        /// First decoding layer for request bodies. It removes chunked framing, or caps reading at
        /// Content-Length, then passes the bytes to ProcessContentEncodedData. It returns bytes
        /// consumed from InBuffer, so any remainder belongs to the next request.
        /// </summary>
        protected int ProcessTransferEncodedData(byte[] InBuffer, int Index, int Size)
        {
            TElHTTPSServer _ = this;
            byte[] PropBuffer = null;
            int Processed;
            bool Finished = false;
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlDisable))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "ProcessTransferEncodedData", "InBuffer:");
                SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlTrace, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "ProcessTransferEncodedData", InBuffer, Index, Size);
            }
            int Result = 0;
            if (FCurrentRequestParams.FChunked)
            {
                // The chunk decoder reports consumed bytes through Result, and sets Finished once
                // the terminating chunk has been read.
                PropBuffer = FReqChunkedProcessor.DecodeData(InBuffer, Index, Size, ref Result, ref Finished);
                if ((PropBuffer != null ? PropBuffer.Length : 0) > 0)
                {
                    _.ProcessContentEncodedData(PropBuffer, 0, (PropBuffer != null ? PropBuffer.Length : 0));
                }
                // End of a chunked body. This does the same completion work as IntDoData does for
                // Content-Length bodies: body event, free the request, back to csHeader.
                if (Finished)
                {
                    _.DoRequestBodyReceived(FCurrentRequestParams);
                    object TempObject = FCurrentRequestParams;
                    SBUtils.__Global.FreeAndNil(ref TempObject);
                    FCurrentRequestParams = (TElHTTPServerRequestParams)TempObject;
                    FConnStage = TSBHTTPServerConnStage.csHeader;
                }
            }
            else
            {
                if (FCurrentRequestParams.ContentLength != -1)
                {
                    // Never reads past the body. For example, with ContentLength 100, 70 already
                    // received and 50 bytes offered, Processed is 30 and the other 20 bytes go
                    // back to IntDoData as the start of the next request.
                    Processed = (int)SBUtils.__Global.Min(Size, FCurrentRequestParams.ContentLength - FCurrentRequestParams.FContentReceived);
                }
                else
                {
                    // A ContentLength of -1 means unknown length, so everything offered is taken
                    // as body.
                    Processed = Size;
                }
                if (Processed == 0)
                {
                    // A body already complete consumes nothing, which lets IntDoData stop looping.
                    Result = 0;
                }
                else
                {
                    Result = _.ProcessContentEncodedData(InBuffer, Index, Processed);
                    // The count added is what ProcessContentEncodedData reports, which for
                    // compressed data is input bytes consumed.
                    FCurrentRequestParams.FContentReceived = FCurrentRequestParams.FContentReceived + Result;
                }
            }
            SBUtils.__Global.ReleaseArray(ref PropBuffer);
            return Result;
        }

        /// <summary>
        /// Sends the slice to the handler for the current FConnStage and returns how many bytes
        /// were used. Zero means "need more data" or "nothing to do", and makes IntDoData keep the
        /// bytes.
        /// </summary>
        protected int ProcessRawData(byte[] InBuffer, int Index, int Size)
        {
            TElHTTPSServer _ = this;
            int Result;
            byte[] PropHeaders = null;
            if (FConnStage == TSBHTTPServerConnStage.csHeader)
            {
                // A new request object is created only when none exists, so a header block split
                // across calls keeps filling the same one.
                if (FCurrentRequestParams == null)
                {
                    FCurrentRequestParams = new TElHTTPServerRequestParams();
                }
                SBUtils.__Global.SetLength(ref PropHeaders, Size);
                SBUtils.__Global.SBMove(InBuffer, Index, PropHeaders, 0, Size);
                if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlDisable))
                {
                    SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "ProcessRawData", "InBuffer:");
                    SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlTrace, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "ProcessRawData", PropHeaders, 0, Size);
                }
                // The slice is copied but the original Index is still passed in. Subtracting Index
                // from a positive result gives bytes consumed; zero or less means the header block
                // is not yet complete.
                int Order = _.ParseHeader(PropHeaders, Index, Size);
                SBUtils.__Global.ReleaseArray(ref PropHeaders);
                if (Order > 0)
                {
                    Result = Order - Index;
                }
                else
                {
                    Result = 0;
                }
            }
            else
            {
                if (FConnStage == TSBHTTPServerConnStage.csWebSocket)
                {
                    // In WebSocket mode every byte goes to DoData untouched. A copy is made only
                    // when the slice is not the whole array.
                    if ((Index > 0) || ((InBuffer != null ? InBuffer.Length : 0) > (Index + Size)))
                    {
                        SBUtils.__Global.SetLength(ref PropHeaders, Size);
                        SBUtils.__Global.SBMove(InBuffer, Index, PropHeaders, 0, Size);
                        if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlDisable))
                        {
                            SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "ProcessRawData", "InBuffer:");
                            SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlTrace, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "ProcessRawData", PropHeaders, 0, Size);
                        }
                        _.DoData(PropHeaders);
                        SBUtils.__Global.ReleaseArray(ref PropHeaders);
                    }
                    else
                    {
                        _.DoData(InBuffer);
                    }
                    Result = Size;
                }
                else
                {
                    if (FConnStage == TSBHTTPServerConnStage.csBody)
                    {
                        Result = _.ProcessTransferEncodedData(InBuffer, Index, Size);
                    }
                    else
                    {
                        // Any other stage consumes nothing.
                        Result = 0;
                    }
                }
            }

            return Result;
        }

        /// <summary>
        /// Written starts at 0, so with no OnReceive handler the TLS layer receives no data.
        /// </summary>
        protected void DoReceive(Object Sender, ref byte[] Buffer, int MaxSize, out int Written)
        {
            Written = 0;
            if (FOnReceive != null)
                FOnReceive(this, ref Buffer, MaxSize, out Written);
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlDisable))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "DoReceive", "Buffer:");
                SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlTrace, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "DoReceive", Buffer, 0, Buffer != null ? Buffer.Length : 0);
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "DoReceive", "Written: " + SBStrUtils.__Global.IntToStr(Written));
            }
        }

        /// <summary>
        /// Receives TLS records from FServer and hands them to OnSend, which must write them to the
        /// transport.
        /// </summary>
        protected void DoSend(Object Sender, byte[] Buffer)
        {
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlDisable))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "DoSend", "Buffer:");
                SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlTrace, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "DoSend", Buffer, 0, Buffer != null ? Buffer.Length : 0);
            }
            if (FOnSend != null)
            {
                FOnSend(this, Buffer);
            }
        }

        /// <summary>
        /// Forwards TLS alerts and errors, with their fatal and remote flags, to OnSSLError.
        /// </summary>
        protected virtual void DoSSLError(Object Sender, int ErrorCode, bool Fatal, bool Remote)
        {
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlDisable))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "DoSSLError", "ErrorCode: " + SBStrUtils.__Global.IntToStr(ErrorCode));
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "DoSSLError", "Fatal: " + SBUtils.__Global.SBBoolToStr(Fatal));
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "DoSSLError", "Remote: " + SBUtils.__Global.SBBoolToStr(Remote));
            }
            if (FOnSSLError != null)
            {
                FOnSSLError(this, ErrorCode, Fatal, Remote);
            }
        }

        protected void DoOpenConnection(Object Sender)
        {
            if (FOnOpenConnection != null)
            {
                FOnOpenConnection(this);
            }
        }

        protected void DoExtensionsReceived(Object Sender, SBSSLCommon.TSBSSLExtensionDisposition Disp)
        {
            if (FOnExtensionsReceived != null)
            {
                FOnExtensionsReceived(this, Disp);
            }
        }

        protected void DoExtensionsPrepared(Object Sender, SBSSLCommon.TSBSSLExtensionDisposition Disp)
        {
            if (FOnExtensionsPrepared != null)
            {
                FOnExtensionsPrepared(this, Disp);
            }
        }

        /// <summary>
        /// Only the identity and the key length are logged, never the key bytes.
        /// </summary>
        protected void DoKeyNeeded(Object Sender, byte[] Identity, ref byte[] Key, ref int CipherSuite)
        {
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlDisable))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "DoKeyNeeded", "Identity:");
                SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "DoKeyNeeded", Identity, 0, Identity != null ? Identity.Length : 0);
            }
            if (FOnKeyNeeded != null)
            {
                FOnKeyNeeded(this, Identity, ref Key, ref CipherSuite);
            }
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlDisable))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "DoKeyNeeded", "Key length: " + SBStrUtils.__Global.IntToStr(Key != null ? Key.Length : 0));
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "DoKeyNeeded", "CipherSuite: " + SBStrUtils.__Global.IntToStr(CipherSuite));
            }
        }

        protected void DoCloseConnection(Object Sender, SBUtils.TSBCloseReason CloseReason)
        {
            if (FOnCloseConnection != null)
            {
                FOnCloseConnection(this, CloseReason);
            }
        }

        protected void DoRenegotiationStart(Object Sender, bool Safe, ref bool Allow)
        {
            if (FOnRenegotiationStart != null)
            {
                FOnRenegotiationStart(this, Safe, ref Allow);
            }
        }

        protected void DoCertificateURLs(Object Sender, SBSSLCommon.TElClientCertURLsSSLExtension URLs, SBCustomCertStorage.TElMemoryCertStorage Certificates)
        {
            if (FOnCertificateURLs != null)
            {
                FOnCertificateURLs(this, URLs, Certificates);
            }
        }

        protected void DoCiphersNegotiated(Object Sender)
        {
            if (FOnCiphersNegotiated != null)
            {
                FOnCiphersNegotiated(this);
            }
        }

        /// <summary>
        /// Validity is preset to cvInvalid, so with no handler every client certificate is
        /// rejected.
        /// </summary>
        protected void DoCertificateValidate(Object Sender, SBX509.TElX509Certificate Certificate, ref SBX509.TSBCertificateValidity Validity, ref int Reason)
        {
            Validity = SBX509.TSBCertificateValidity.cvInvalid;
            Reason = 0;
            if (FOnCertificateValidate != null)
            {
                FOnCertificateValidate(this, Certificate, ref Validity, ref Reason);
            }
        }

        /// <summary>
        /// Returns false when no handler is attached, which tells the TLS layer no SRP data exists
        /// for the user.
        /// </summary>
        protected bool DoGetSrpDb(Object Sender, String UserName, ref byte[] N, ref byte[] G, ref byte[] S, ref byte[] V)
        {
            if (FSRPDbNeeded != null)
                return FSRPDbNeeded(this, UserName, ref N, ref G, ref S, ref V);
            return false;
        }

        /// <summary>
        /// Accept is forced to true before the event, so the request is accepted unless a handler
        /// clears it.
        /// </summary>
        protected void DoRequestHeadersReceived(TElHTTPServerRequestParams RequestInfo, ref bool Accept)
        {
            Accept = true;
            if (FOnRequestHeadersReceived != null)
            {
                FOnRequestHeadersReceived(this, RequestInfo, ref Accept);
            }
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlDisable))
            {
                if (RequestInfo != null)
                {
                    SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "DoRequestHeadersReceived", "RequestInfo CustomMethod: " + RequestInfo.CustomMethod);
                    SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "DoRequestHeadersReceived", "RequestInfo Expects100Continue: " + SBUtils.__Global.SBBoolToStr(RequestInfo.Expects100Continue));
                    SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "DoRequestHeadersReceived", "RequestInfo HTTPVersion: " + SBStrUtils.__Global.IntToStr((int)RequestInfo.HTTPVersion));
                    SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "DoRequestHeadersReceived", "RequestInfo KeepAlive: " + SBUtils.__Global.SBBoolToStr(RequestInfo.KeepAlive));
                    SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "DoRequestHeadersReceived", "RequestInfo Method: " + SBStrUtils.__Global.IntToStr((int)RequestInfo.Method));
                    SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "DoRequestHeadersReceived", "RequestInfo URL: " + RequestInfo.URL);
                    SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "DoRequestHeadersReceived", "RequestInfo Chunked: " + SBUtils.__Global.SBBoolToStr(RequestInfo.Chunked));
                    SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "DoRequestHeadersReceived", "RequestInfo PreferGzip: " + SBUtils.__Global.SBBoolToStr(RequestInfo.PreferGzip));
                    SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "DoRequestHeadersReceived", "RequestInfo AcceptGZip: " + SBUtils.__Global.SBBoolToStr(RequestInfo.AcceptGZip));
                    SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "DoRequestHeadersReceived", "RequestInfo AcceptDeflate: " + SBUtils.__Global.SBBoolToStr(RequestInfo.AcceptDeflate));
                    SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "DoRequestHeadersReceived", "RequestInfo AcceptChunked: " + SBUtils.__Global.SBBoolToStr(RequestInfo.AcceptChunked));
                    SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "DoRequestHeadersReceived", "RequestInfo AcceptIdentity: " + SBUtils.__Global.SBBoolToStr(RequestInfo.AcceptIdentity));
                    SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "DoRequestHeadersReceived", "RequestInfo AuthMethod: " + RequestInfo.AuthMethod);
                    SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "DoRequestHeadersReceived", "RequestInfo RequireAuth: " + SBUtils.__Global.SBBoolToStr(RequestInfo.RequireAuth));
                    SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "DoRequestHeadersReceived", "RequestInfo SessionID: " + new String('*', RequestInfo.Session.SessionID != null ? RequestInfo.Session.SessionID.Length : 0));
                    SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "DoRequestHeadersReceived", "RequestInfo Session Username: " + RequestInfo.Session.Username);
                    SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "DoRequestHeadersReceived", "RequestInfo RequireOAuth2: " + SBUtils.__Global.SBBoolToStr(RequestInfo.RequireOAuth2));
                    SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "DoRequestHeadersReceived", "RequestInfo SkipAuth: " + SBUtils.__Global.SBBoolToStr(RequestInfo.SkipAuth));
                }
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "DoRequestHeadersReceived", "Accept: " + SBUtils.__Global.SBBoolToStr(Accept));
            }
        }

        /// <summary>
        /// Unlike DoRequestHeadersReceived, Accept is left as the caller set it before the event
        /// fires.
        /// </summary>
        protected void DoAfterAuthorization(TElHTTPServerRequestParams RequestInfo, ref bool Accept)
        {
            if (FOnAfterAuthorization != null)
            {
                FOnAfterAuthorization(this, RequestInfo, ref Accept);
            }
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlDisable))
            {
                if (RequestInfo != null)
                {
                    SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "DoAfterAuthorization", "RequestInfo CustomMethod: " + RequestInfo.CustomMethod);
                    SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "DoAfterAuthorization", "RequestInfo Expects100Continue: " + SBUtils.__Global.SBBoolToStr(RequestInfo.Expects100Continue));
                    SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "DoAfterAuthorization", "RequestInfo HTTPVersion: " + SBStrUtils.__Global.IntToStr((int)RequestInfo.HTTPVersion));
                    SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "DoAfterAuthorization", "RequestInfo KeepAlive: " + SBUtils.__Global.SBBoolToStr(RequestInfo.KeepAlive));
                    SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "DoAfterAuthorization", "RequestInfo Method: " + SBStrUtils.__Global.IntToStr((int)RequestInfo.Method));
                    SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "DoAfterAuthorization", "RequestInfo URL: " + RequestInfo.URL);
                    SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "DoAfterAuthorization", "RequestInfo Chunked: " + SBUtils.__Global.SBBoolToStr(RequestInfo.Chunked));
                    SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "DoAfterAuthorization", "RequestInfo PreferGzip: " + SBUtils.__Global.SBBoolToStr(RequestInfo.PreferGzip));
                    SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "DoAfterAuthorization", "RequestInfo AcceptGZip: " + SBUtils.__Global.SBBoolToStr(RequestInfo.AcceptGZip));
                    SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "DoAfterAuthorization", "RequestInfo AcceptDeflate: " + SBUtils.__Global.SBBoolToStr(RequestInfo.AcceptDeflate));
                    SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "DoAfterAuthorization", "RequestInfo AcceptChunked: " + SBUtils.__Global.SBBoolToStr(RequestInfo.AcceptChunked));
                    SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "DoAfterAuthorization", "RequestInfo AcceptIdentity: " + SBUtils.__Global.SBBoolToStr(RequestInfo.AcceptIdentity));
                    SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "DoAfterAuthorization", "RequestInfo AuthMethod: " + RequestInfo.AuthMethod);
                    SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "DoAfterAuthorization", "RequestInfo RequireAuth: " + SBUtils.__Global.SBBoolToStr(RequestInfo.RequireAuth));
                    SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "DoAfterAuthorization", "RequestInfo SessionID: " + new String('*', RequestInfo.Session.SessionID != null ? RequestInfo.Session.SessionID.Length : 0));
                    SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "DoAfterAuthorization", "RequestInfo Session Username: " + RequestInfo.Session.Username);
                    SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "DoAfterAuthorization", "RequestInfo RequireOAuth2: " + SBUtils.__Global.SBBoolToStr(RequestInfo.RequireOAuth2));
                    SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "DoAfterAuthorization", "RequestInfo SkipAuth: " + SBUtils.__Global.SBBoolToStr(RequestInfo.SkipAuth));
                }
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "DoAfterAuthorization", "Accept: " + SBUtils.__Global.SBBoolToStr(Accept));
            }
        }

        /// <summary>
        /// Runs when a request body ends. If a session manager exists and collection is on, the
        /// collected form is handled as a web-form login when grant_type is absent, or as an OAuth2
        /// token request otherwise. Each such branch replies and returns, so OnRequestBodyReceived
        /// is reached only when collection was off, a login succeeded without a redirect, or an
        /// exception was swallowed.
        /// </summary>
        protected void DoRequestBodyReceived(TElHTTPServerRequestParams RequestInfo)
        {
            TElHTTPSServer _ = this;
            if ((FSessionManager != null) && (FCollectReceivedData))
            {
                if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlDisable))
                {
                    SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "DoRequestBodyReceived", "CollectedData length: " + SBStrUtils.__Global.IntToStr(FCollectedData != null ? FCollectedData.Length : 0));
                }
                TElStringList LoginData;
                // The collected bytes become a string, the buffer is released, and collection is
                // switched off so later bodies on this connection are not collected.
                String LoginStr = SBUtils.__Global.StringOfBytes(FCollectedData);
                SBUtils.__Global.ReleaseArray(ref FCollectedData);
                FCollectReceivedData = false;
                try
                {
                    LoginData = new TElStringList();
                    try
                    {
                        // The body is parsed as name=value pairs, as sent by an HTML form or a
                        // token request.
                        SBHTTPSCommon.TElHTTPUtils.ParseHTTPParameters(LoginStr, LoginData);
                        SBUtils.__Global.ReleaseString(ref LoginStr);

                        String GrantType = LoginData.Value("grant_type");
                        if (SBStrUtils.__Global.StringIsEmpty(GrantType))
                        {
                            // Attempts are counted per session. With the default limit 3, after
                            // three posted logins the fourth is answered with 403 before the
                            // credentials are even checked.
                            if (FMaxLoginAttempts > 0 && FCurrentSession.AuthAttempts >= FMaxLoginAttempts)
                            {
                                _.SendStatusCode(403);
                                return;
                            }

                            if (FUseCSRFAttacksProtection)
                            {
                                String CSRFValue = LoginData.Value(FCSRFFieldName);
                                // The posted token must equal the one SendAuthRequiredPage put
                                // into this session's form. A missing or different value gets 400.
                                if (!SBStrUtils.__Global.StringEquals(CSRFValue, FCurrentSession.CSRFValue))
                                {
                                    _.SendStatusCode(400);
                                    return;
                                }
                            }

                            String Login = LoginData.Value(FAuthFormLoginFieldName);
                            String Password = LoginData.Value(FAuthFormPasswordFieldName);
                            bool Result = false;
                            FCurrentRequestParams.Username = Login;
                            // Web-form logins are reported to OnVerifyUserAuthInfo with mechanism
                            // hamOAuth2, the same value the password grant uses.
                            DoVerifyUserAuthInfo(TSBHTTPAuthMechanism.hamOAuth2, Login, Password, ref Result);

                            // The counter rises on every attempt, successful or not.
                            FCurrentSession.AuthAttempts = FCurrentSession.AuthAttempts + 1;
                            SBUtils.__Global.ReleaseString(ref Password);
                            if (Result)
                            {
                                FCurrentSession.Username = Login;
                                FCurrentSession.Authenticated = true;
                                _.DoSessionUpdate(RequestInfo, FCurrentSession);
                                _.DoAuthenticationSucceed(RequestInfo, FCurrentSession);

                                // A session that stored a RedirectURL in the authorize step sends
                                // the browser back there with a 302. Without one, execution falls
                                // through to the body event.
                                if (CurrentSession.RedirectURL != null && CurrentSession.RedirectURL.Length > 0)
                                {
                                    _.SendRedirectTo(FCurrentSession.RedirectURL);
                                    return;
                                }
                            }
                            else
                            {
                                // Bad credentials get the login form again, with status 200.
                                _.SendAuthRequiredPage();
                                return;
                            }
                        }
                        else if (SBStrUtils.__Global.StringEquals(GrantType, "authorization_code"))
                        {
                            // Authorization-code exchange. Only redirect_uri is URL-decoded; code,
                            // client_id and client_secret are used as posted.
                            String Code = LoginData.Value("code");
                            String RedirectURI = SBEncoding.__Global.URLDecode(LoginData.Value("redirect_uri"), false);
                            String ClientID = LoginData.Value("client_id");
                            String ClientSecret = LoginData.Value("client_secret");
                            
                            // An empty client_id gets the JSON error before any lookup is made.
                            if (SBStrUtils.__Global.StringEquals(ClientID, SBStrUtils.__Global.EmptyString))
                            {
                                _.SendJsonError();
                                return;
                            }

                            TElHTTPOAuth2ApplicationInfo ActualAppInfo = FApplicationInfoStorage.Find(ClientID);

                            if (ActualAppInfo == null)
                            {
                                _.SendJsonError();
                                return;
                            }

                            // Here the client secret comes from the form body, not from a Basic
                            // header.
                            if (!SBStrUtils.__Global.StringEquals(ClientSecret, ActualAppInfo.ClientSecret))
                            {
                                _.SendJsonError();
                                return;
                            }

                            // The code identifies the session created during the authorize step.
                            // Its access and refresh tokens were generated at that time.
                            TElHTTPSession ActiveSession = FSessionManager.FindByAuthCode(Code);
                            if (ActiveSession == null)
                            {
                                _.SendJsonError();
                                return;
                            }

                            // When the session stored a redirect URI, the exchange must repeat it
                            // exactly.
                            if (ActiveSession.RedirectURL != null && ActiveSession.RedirectURL.Length > 0 && !SBStrUtils.__Global.StringEquals(RedirectURI, ActiveSession.RedirectURL))
                            {
                                _.SendJsonError();
                                return;
                            }

                            // Only the expiry is renewed. With TokenTTL 3600 the tokens expire
                            // 3,600,000 ms from now, and the tokens from the authorize step are
                            // returned unchanged.
                            ActiveSession.TokenExpires = SBUtils.__Global.DateTimeAddMillis(SBUtils.__Global.UTCNow(), TokenTTL * 1000);
                            _.SendAccessToken(ActiveSession.AccessToken, ActiveSession.RefreshToken, FTokenTTL); 
                            SBUtils.__Global.ReleaseString(ref GrantType);
                            SBUtils.__Global.ReleaseString(ref Code);
                            SBUtils.__Global.ReleaseString(ref RedirectURI);
                            SBUtils.__Global.ReleaseString(ref ClientID);
                            SBUtils.__Global.ReleaseString(ref ClientSecret);
                            return;
                        }
                        else if (SBStrUtils.__Global.StringEquals(GrantType, "refresh_token"))
                        {
                            // Refresh grant: the session is found by its refresh token, and both
                            // tokens are then replaced with fresh random values of FTokenLength
                            // characters.
                            String RefreshToken = LoginData.Value("refresh_token");
                            TElHTTPSession ActiveSession = FSessionManager.FindByRefreshToken(RefreshToken);

                            if (ActiveSession == null)
                            {
                                _.SendJsonError();
                                return;
                            }

                            ActiveSession.AccessToken = SBRandom.__Global.SBRndString(FTokenLength);
                            ActiveSession.RefreshToken = SBRandom.__Global.SBRndString(FTokenLength);
                            ActiveSession.TokenExpires = SBUtils.__Global.DateTimeAddMillis(SBUtils.__Global.UTCNow(), TokenTTL * 1000);
                            _.SendAccessToken(ActiveSession.AccessToken, ActiveSession.RefreshToken, FTokenTTL);
                            SBUtils.__Global.ReleaseString(ref RefreshToken);
                            return;
                        }
                        else if (SBStrUtils.__Global.StringEquals(GrantType, "password"))
                        {
                            // Password grant: password and scope are URL-decoded, but username is
                            // used as posted.
                            String Username = LoginData.Value("username");
                            String Password = SBEncoding.__Global.URLDecode(LoginData.Value("password"), false);
                            String Scope = SBEncoding.__Global.URLDecode(LoginData.Value("scope"), false);

                            String ClientID;
                            // Client authentication is optional here. A request without an
                            // Authorization header passes with an empty ClientID.
                            if (!CheckBasicAuthForOAuth2(out ClientID))
                            {
                                _.SendJsonError();
                                return;
                            }

                            // Allow starts true, so the grant continues unless the
                            // OnOAuth2PasswordGrantTypeRequested handler clears it.
                            bool Allow = true;
                            DoOAuth2PasswordGrantTypeRequested(Username, Scope, ref Allow);
                            if (!Allow)
                            {
                                _.SendJsonError();
                                return;
                            }

                            bool Result = false;
                            FCurrentRequestParams.Username = Username;
                            DoVerifyUserAuthInfo(TSBHTTPAuthMechanism.hamOAuth2, Username, Password, ref Result);

                            if (Result)
                            {
                                // Each successful password grant creates a new authenticated
                                // session carrying fresh access and refresh tokens.
                                TElHTTPSession NewSession = new TElHTTPSession();
                                NewSession.Generate(FSessionTTL);
                                NewSession.AccessToken = SBRandom.__Global.SBRndString(FTokenLength);
                                NewSession.RefreshToken = SBRandom.__Global.SBRndString(FTokenLength);
                                NewSession.TokenExpires = SBUtils.__Global.DateTimeAddMillis(SBUtils.__Global.UTCNow(), TokenTTL * 1000);
                                NewSession.Authenticated = true;
                                // The cookie text looks like "NAME=<session id>; Path=/", plus ";
                                // Expires=<HTTP date>" when FSessionTTL > 0.
                                String Cookie = FSessionCookieName + "=" + NewSession.SessionID + "; Path=/";
                                if (FSessionTTL > 0)
                                {
                                    String ExpireDate = SBHTTPSCommon.TElHTTPUtils.DateTimeToHTTPTime(NewSession.Expires);
                                    Cookie = Cookie + "; Expires=" + ExpireDate;
                                    SBUtils.__Global.ReleaseString(ref ExpireDate);
                                }
                                // The order matters: the session is registered, made current, and
                                // its cookie stored as pending before SendAccessToken.
                                // SendPageWithStatusCode then attaches that cookie as Set-Cookie
                                // to the token reply.
                                FSessionManager.Add(NewSession);
                                FCurrentSession = NewSession;
                                FCurrentCookie = Cookie;
                                _.DoSessionCreate(FCurrentRequestParams, FCurrentSession, Cookie);
                                _.SendAccessToken(NewSession.AccessToken, NewSession.RefreshToken, FTokenTTL);
                            }
                            else
                            {
                                _.SendJsonError();
                            }
                            SBUtils.__Global.ReleaseString(ref Username);
                            SBUtils.__Global.ReleaseString(ref Scope);
                            SBUtils.__Global.ReleaseString(ref Password);
                            SBUtils.__Global.ReleaseString(ref ClientID);
                            return;
                        }
                        else if (SBStrUtils.__Global.StringEquals(GrantType, "client_credentials"))
                        {
                            // Client-credentials grant. Unlike the password grant, a Basic header
                            // naming a known client is mandatory, because an empty ClientID is
                            // rejected.
                            String Scope = SBEncoding.__Global.URLDecode(LoginData.Value("scope"), false);

                            String ClientID;
                            if (!CheckBasicAuthForOAuth2(out ClientID) || SBStrUtils.__Global.StringIsEmpty(ClientID))
                            {
                                _.SendJsonError();
                                return;
                            }

                            bool Allow = true;
                            DoOAuth2ClientCredentialsGrantTypeRequested(ClientID, Scope, ref Allow);
                            if (!Allow)
                            {
                                _.SendJsonError();
                                return;
                            }

                            // Session creation, cookie and reply follow the same steps and order
                            // as the password grant above.
                            TElHTTPSession NewSession = new TElHTTPSession();
                            NewSession.Generate(FSessionTTL);
                            NewSession.AccessToken = SBRandom.__Global.SBRndString(FTokenLength);
                            NewSession.RefreshToken = SBRandom.__Global.SBRndString(FTokenLength);
                            NewSession.TokenExpires = SBUtils.__Global.DateTimeAddMillis(SBUtils.__Global.UTCNow(), TokenTTL * 1000);
                            NewSession.Authenticated = true;
                            String Cookie = FSessionCookieName + "=" + NewSession.SessionID + "; Path=/";
                            if (FSessionTTL > 0)
                            {
                                String ExpireDate = SBHTTPSCommon.TElHTTPUtils.DateTimeToHTTPTime(NewSession.Expires);
                                Cookie = Cookie + "; Expires=" + ExpireDate;
                                SBUtils.__Global.ReleaseString(ref ExpireDate);
                            }
                            FSessionManager.Add(NewSession);
                            FCurrentSession = NewSession;
                            FCurrentCookie = Cookie;
                            _.DoSessionCreate(FCurrentRequestParams, FCurrentSession, Cookie);
                            _.SendAccessToken(NewSession.AccessToken, NewSession.RefreshToken, FTokenTTL);
                            SBUtils.__Global.ReleaseString(ref Scope);
                            SBUtils.__Global.ReleaseString(ref ClientID);
                            return;
                        }
                        else
                        {
                            // Any other grant_type value gets the JSON invalid_request error.
                            _.SendJsonError();
                            return;
                        }
                    }
                    finally
                    {
                        object TempObject = LoginData;
                        SBUtils.__Global.FreeAndNil(ref TempObject);
                        LoginData = (TElStringList)TempObject;
                    }
                }
                catch (Exception E)
                {
                    // DefaultExceptionHandler decides whether to rethrow. If it returns false, the
                    // exception is dropped and execution continues to the body event below.
                    if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
                        throw;
                }
            }
            // Reached only by the paths listed at the top of this method.
            if (FFireOnBodyEvent && FOnRequestBodyReceived != null)
            {
                FOnRequestBodyReceived(this, RequestInfo);
            }
        }

        /// <summary>
        /// Passes FWSServer, which may still be null, to OnBeforeWebSocketServerUsed.
        /// </summary>
        protected void DoBeforeWebSocketServerUsed()
        {
            if (FOnBeforeWebSocketServerUsed != null)
                FOnBeforeWebSocketServerUsed(this, FWSServer);
        }

        protected void DoWebSocketConnectionEstablished()
        {
            if (FOnWebSocketConnectionEstablished != null)
                FOnWebSocketConnectionEstablished(this, FWSServer);
        }

        /// <summary>
        /// Recognizes a WebSocket upgrade. It requires GET, HTTP/1.1 and a non-empty Host; Upgrade
        /// containing "websocket" and Connection containing "upgrade", both case-insensitive
        /// substrings; a non-empty Sec-WebSocket-Key; and Sec-WebSocket-Version exactly "13".
        /// </summary>
        protected bool CheckIfWebSocketRequest(TElHTTPServerRequestParams RequestInfo)
        {
            String Upgrade = SBHTTPSCommon.TElHTTPUtils.GetHeaderByName(RequestInfo.CustomHeaders, "Upgrade");
            String Connection = RequestInfo.Connection;
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlDisable))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "CheckIfWebSocketRequest", "Upgrade: " + Upgrade);
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "CheckIfWebSocketRequest", "Connection: " + Connection);
            }
            // Substring tests let list values pass. For example, "Connection: keep-alive, Upgrade"
            // satisfies the Connection check.
            bool Result = RequestInfo.Method == THTTPMethod.hmGET && RequestInfo.HTTPVersion == THTTPProtocolVersions.hv1_1 && (RequestInfo.Host != null ? RequestInfo.Host.Length : 0) > 0 && Upgrade.ToUpper().IndexOf("WEBSOCKET") >= 0 && Connection.ToUpper().IndexOf("UPGRADE") >= 0 && !SBStrUtils.__Global.StringEquals(SBHTTPSCommon.TElHTTPUtils.GetHeaderByName(RequestInfo.CustomHeaders, "Sec-WebSocket-Key"), "") && SBStrUtils.__Global.StringEquals(SBHTTPSCommon.TElHTTPUtils.GetHeaderByName(RequestInfo.CustomHeaders, "Sec-WebSocket-Version"), "13");
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlDisable))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "CheckIfWebSocketRequest", "Result: " + SBUtils.__Global.SBBoolToStr(Result));
            }
            return Result;
        }

        /// <summary>
        /// SSL mode is simply FServer.Enabled; this class keeps no copy of its own.
        /// </summary>
        protected bool GetSSLMode()
        {
            bool Result = FServer.Enabled;

            return Result;
        }

        protected void SetSSLMode(bool Value)
        {
            FServer.Enabled = Value;
        }

        protected void SetSSLVersions(short Value)
        {
            FServer.Versions = Value;
        }

        protected void SetCertStorage(SBCustomCertStorage.TElCustomCertStorage Value)
        {
            FServer.CertStorage = Value;
        }

        protected void SetClientCertStorage(SBCustomCertStorage.TElCustomCertStorage Value)
        {
            FServer.ClientCertStorage = Value;
        }

        protected void SetSRPCredentialStore(SBSRP.TElSRPCredentialStore Value)
        {
            FServer.SRPCredentialStore = Value;
        }

        /// <summary>
        /// Called from Open, so every connection starts at header parsing with an empty carry-over
        /// buffer and freshly reset request decoders.
        /// </summary>
        protected void InitializeFields()
        {
            TElHTTPSServer _ = this;
            FConnStage = TSBHTTPServerConnStage.csHeader;
            SBUtils.__Global.SetLength(ref FInBuffer, 0);
            _.InitializeRequestFields();
        }

        /// <summary>
        /// Request decoders are initialized with false. The response encoders get true in
        /// ComposeResponseHeader.
        /// </summary>
        protected void InitializeRequestFields()
        {
            FReqChunkedProcessor.Initialize(false);
            FReqCompressedProcessor.Initialize(false);
        }

        // Parses request header
        protected void ParseHeaderAcceptEncoding(String HeaderValue)
        {

            // Reads an Accept-Encoding value such as "gzip, deflate" and sets the AcceptGZip,
            // AcceptDeflate, AcceptIdentity and PreferGzip flags on the current request.
            String Params;
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlDisable))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "ParseHeaderAcceptEncoding", "HeaderValue: " + HeaderValue);
            }
            TElStringTokenizer Tokenizer = new TElStringTokenizer();
            TElStringList Parts;
            String CompressionAlg;
            int P;
            int LastPart;
            object TempObject;

            try
            {
                // Codings are separated by commas; empty entries are dropped and spaces trimmed.
                Tokenizer.ReturnEmptyTokens = false;
                Tokenizer.Delimiters = ",";
                Tokenizer.SourceString = HeaderValue;
                Tokenizer.TrimSpaces = true;
                Parts = Tokenizer.GetAll();
                try
                {
                    LastPart = (int)(Parts.Count - 1);
                    for (int I = 0; I <= LastPart; I++)
                    {
                        {
                            CompressionAlg = Parts[I];
                            Params = "";
                            P = SBStrUtils.__Global.StringIndexOf(CompressionAlg, ';');
                            // A ';' at position 0 is treated like no parameters at all.
                            if ((P > 0))
                            {
                                // Params receives the upper-cased, trimmed text from the ';'
                                // onward, and the name becomes the upper-cased, trimmed text
                                // before it.
                                Params = SBStrUtils.__Global.StringToUpper(SBStrUtils.__Global.StringTrim(SBStrUtils.__Global.StringSubstring(CompressionAlg, P)));
                                CompressionAlg = SBStrUtils.__Global.StringToUpper(SBStrUtils.__Global.StringTrim(SBStrUtils.__Global.StringSubstring(CompressionAlg, 0, P - 0)));
                            }
                            else
                            {
                                CompressionAlg = SBStrUtils.__Global.StringToUpper(CompressionAlg);
                            }


                            if ((CompressionAlg == "GZIP"))
                            {
                                // A coding counts as accepted unless Params equals exactly "Q=0".
                                // Any other parameter text leaves it accepted.
                                FCurrentRequestParams.FAcceptGZip = (Params != "Q=0");
                                // Only gzip listed first marks it preferred. "gzip, deflate" sets
                                // PreferGzip, while "deflate, gzip" does not, so a response would
                                // then use deflate.
                                if (I == 0)
                                {
                                    FCurrentRequestParams.FPreferGzip = true;
                                }
                            }
                            else if ((CompressionAlg == "DEFLATE"))
                            {
                                FCurrentRequestParams.FAcceptDeflate = (Params != "Q=0");
                            }
                            else if ((CompressionAlg == "IDENTITY"))
                            {
                                FCurrentRequestParams.FAcceptIdentity = (Params != "Q=0");
                            }

                            SBUtils.__Global.ReleaseString(ref Params);
                        }
                    }


                    // Identity is not counted, so compression is offered only when gzip or deflate
                    // is accepted.
                    FCurrentRequestParams.FAcceptCompression = FCurrentRequestParams.FAcceptGZip || FCurrentRequestParams.FAcceptDeflate;
                }
                finally
                {
                    TempObject = Parts;
                    SBUtils.__Global.FreeAndNil(ref TempObject);
                    Parts = (TElStringList)TempObject;
                }
            }
            finally
            {
                TempObject = Tokenizer;
                SBUtils.__Global.FreeAndNil(ref TempObject);
                Tokenizer = (TElStringTokenizer)TempObject;
                Params = "";
                CompressionAlg = "";
            }
        }

        // Parses request header
        protected void ParseHeaderTransferEncoding(String HeaderValue)
        {
            // Reads a Transfer-Encoding value and sets one flag per token. "gzip, chunked" sets
            // both FGZipped and FChunked, so the body is de-chunked and then decompressed. Any
            // unrecognized token sets FInvalidTransferEnc.
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlDisable))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "ParseHeaderTransferEncoding", "HeaderValue: " + HeaderValue);
            }
            TElStringTokenizer Tokenizer = new TElStringTokenizer();
            TElStringList Parts;
            String S;
            int LastPart;
            object TempObject;

            try
            {
                Tokenizer.ReturnEmptyTokens = false;
                Tokenizer.Delimiters = ",";
                Tokenizer.SourceString = HeaderValue;
                Tokenizer.TrimSpaces = true;
                Parts = Tokenizer.GetAll();
                try
                {
                    LastPart = (int)(Parts.Count - 1);
                    for (int I = 0; I <= LastPart; I++)
                    {
                        {
                            // Upper-casing makes the token match case-insensitive.
                            S = Parts[I].ToUpper();


                            if ((S == "CHUNKED"))
                            {
                                FCurrentRequestParams.FChunked = true;
                            }
                            else if ((S == "GZIP"))
                            {
                                FCurrentRequestParams.FGZipped = true;
                            }
                            else if ((S == "DEFLATE"))
                            {
                                FCurrentRequestParams.FDeflated = true;
                            }
                            else if ((S == "IDENTITY"))
                            {
                                FCurrentRequestParams.FIdentity = true;
                            }
                            else
                            {
                                FCurrentRequestParams.FInvalidTransferEnc = true;
                            }
                        }
                    }
                }
                finally
                {
                    TempObject = Parts;
                    SBUtils.__Global.FreeAndNil(ref TempObject);
                    Parts = (TElStringList)TempObject;
                }
            }
            finally
            {
                TempObject = Tokenizer;
                SBUtils.__Global.FreeAndNil(ref TempObject);
                Tokenizer = (TElStringTokenizer)TempObject;
                S = "";
            }
        }

        /// <summary>
        /// Parses a Range header into AcceptRanges, using -2 for an omitted bound. "bytes=0-499"
        /// gives 0 and 499, "bytes=500-" gives 500 and -2, and "bytes=-500" gives -2 and 500. It
        /// returns false only if a number fails to convert and the exception handler does not
        /// rethrow.
        /// </summary>
        protected bool ParseHeaderRange(String RangeValue)
        {
            TElStringTokenizer Ranges;
            TElStringList ParsedList;
            String SRange = null;
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlDisable))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "ParseHeaderRange", "RangeValue: " + RangeValue);
            }
            int I;
            long StartV;
            long EndV;
            int LastRange;
            object TempObject;
            bool Result;
            try
            {
                // Upper-casing lets "Bytes=" match. A header that does not start with BYTES= is
                // ignored, and the method still returns true.
                RangeValue = SBStrUtils.__Global.StringToUpper(RangeValue);
                if (SBStrUtils.__Global.StringStartsWith(RangeValue, "BYTES="))
                {
                    Ranges = new TElStringTokenizer();
                    try
                    {
                        Ranges.ReturnEmptyTokens = false;
                        Ranges.Delimiters = ",";
                        // Skips the 6 characters of "BYTES=" and splits the remainder at commas.
                        Ranges.SourceString = SBStrUtils.__Global.StringSubstring(RangeValue, 6);
                        Ranges.TrimSpaces = true;
                        ParsedList = Ranges.GetAll();
                        // RangeCount counts every token, including ones skipped below because they
                        // lack '-'.
                        FCurrentRequestParams.AcceptRanges.RangeCount = ParsedList.Count;
                        LastRange = (int)(ParsedList.Count - 1);
                        for (I = 0; I <= LastRange; I++)
                        {
                            {
                                SRange = ParsedList[I];
                                int Pos = SBStrUtils.__Global.StringIndexOf(SRange, '-');
                                if (Pos < 0)
                                {
                                    continue;
                                }
                                StartV = -2;
                                EndV = -2;
                                if (Pos > 0)
                                {
                                    StartV = Convert.ToInt64((SRange.Substring(0, Pos)));
                                }
                                if (Pos < SRange.Length - 1)
                                {
                                    EndV = Convert.ToInt64((SRange.Substring(Pos + 1, SRange.Length - Pos - 1)));
                                }
                                // The start goes through set_RangeStart and the end through the
                                // indexer.
                                FCurrentRequestParams.AcceptRanges.set_RangeStart(I, StartV);
                                FCurrentRequestParams.AcceptRanges[I] = EndV;
                            }
                        }
                        TempObject = ParsedList;
                        SBUtils.__Global.FreeAndNil(ref TempObject);
                        ParsedList = (TElStringList)TempObject;
                    }
                    finally
                    {
                        TempObject = Ranges;
                        SBUtils.__Global.FreeAndNil(ref TempObject);
                        Ranges = (TElStringTokenizer)TempObject;
                        SBUtils.__Global.ReleaseString(ref SRange);
                    }
                }
                Result = true;
            }
            catch (Exception E)
            {
                if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
                    throw;
                Result = false;
            }
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlDisable))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "ParseHeaderRange", "Result: " + SBUtils.__Global.SBBoolToStr(Result));
            }
            return Result;
        }

        /// <summary>
        /// Parses a Content-Range value such as "bytes 0-499/1234" into start 0, end 499 and full
        /// size 1234, by splitting at '-' and '/'. A "*" size becomes -2. Fewer than three parts, a
        /// non-bytes unit, or a bad number gives false.
        /// </summary>
        protected bool ParseHeaderContentRange(String RangeValue)
        {
            TElStringTokenizer Tokenizer;
            TElStringList ParsedList;
            bool Result = false;
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlDisable))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "ParseHeaderContentRange", "RangeValue: " + RangeValue);
            }
            RangeValue = RangeValue.ToUpper();
            if (SBStrUtils.__Global.StringStartsWith(RangeValue, "BYTES "))
            {
                Tokenizer = new TElStringTokenizer();
                object TempObject;
                try
                {
                    // Skips the 6 characters of "BYTES " before splitting.
                    Tokenizer.SourceString = SBStrUtils.__Global.StringSubstring(RangeValue, 6);
                    Tokenizer.ReturnEmptyTokens = false;
                    Tokenizer.Delimiters = "-/";
                    ParsedList = Tokenizer.GetAll();
                    if (ParsedList.Count < 3)
                    {
                        Result = false;
                    }
                    else
                    {
                        try
                        {
                            FCurrentRequestParams.ContentRangeStart = Convert.ToInt64((ParsedList[0]));
                            FCurrentRequestParams.ContentRangeEnd = Convert.ToInt64((ParsedList[1]));
                            if (ParsedList[2] == "*")
                            {
                                FCurrentRequestParams.ContentRangeFullSize = -2;
                            }
                            else
                            {
                                FCurrentRequestParams.ContentRangeFullSize = Convert.ToInt64((ParsedList[2]));
                            }
                            Result = true;
                        }
                        catch (Exception E)
                        {
                            if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
                                throw;
                            Result = false;
                        }
                    }
                    TempObject = ParsedList;
                    SBUtils.__Global.FreeAndNil(ref TempObject);
                    ParsedList = (TElStringList)TempObject;
                }
                finally
                {
                    TempObject = Tokenizer;
                    SBUtils.__Global.FreeAndNil(ref TempObject);
                    Tokenizer = (TElStringTokenizer)TempObject;
                }
            }
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlDisable))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "ParseHeaderContentRange", "Result: " + SBUtils.__Global.SBBoolToStr(Result));
            }
            return Result;
        }

        /// <summary>
        /// Splits a Cookie header at ';' into FCurrentRequestParams.Cookies. ExtractSessionID later
        /// splits each entry again at ';' and ','.
        /// </summary>
        protected void ParseHeaderCookie(String HeaderValue)
        {
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlDisable))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "ParseHeaderCookie", "HeaderValue: " + HeaderValue);
            }
            TElStringTokenizer Tokenizer = new TElStringTokenizer();
            try
            {
                Tokenizer.ReturnEmptyTokens = false;
                Tokenizer.Delimiters = ";";
                Tokenizer.SourceString = HeaderValue;
                Tokenizer.TrimSpaces = true;
                Tokenizer.GetAll(FCurrentRequestParams.Cookies);
            }
            finally
            {
                object TempObject = Tokenizer;
                SBUtils.__Global.FreeAndNil(ref TempObject);
                Tokenizer = (TElStringTokenizer)TempObject;
            }
        }

        /// <summary>
        /// Splits raw header bytes at each Delimiter into CustomHeaders, after clearing the list.
        /// The text after the last delimiter is also added, so "A\r\nB" gives "A","B" and "A\r\n"
        /// gives "A","" with an empty last entry.
        /// </summary>
        protected void SplitHeaders(byte[] Headers, byte[] Delimiter)
        {
            FCurrentRequestParams.CustomHeaders.Clear();
            int P;
            int PrevP;
            int Len = (Headers != null ? Headers.Length : 0);
            int DelimLen = (Delimiter != null ? Delimiter.Length : 0);

            String S;
            P = 0;
            do
            {
                PrevP = P;
                // SBPos searches from offset P and returns -1 when no delimiter remains, which
                // ends the loop.
                P = SBStrUtils.__Global.SBPos(Delimiter, Headers, P);
                if (P == -1)
                {
                    S = SBUtils.__Global.StringOfBytes(SBStrUtils.__Global.SBCopy(Headers, PrevP, Len - PrevP));
                }
                else
                {
                    S = SBUtils.__Global.StringOfBytes(SBStrUtils.__Global.SBCopy(Headers, PrevP, P - PrevP));
                    P += DelimLen;
                }
                FCurrentRequestParams.CustomHeaders.Add(S);
            }
            while (P != -1);
            SBUtils.__Global.ReleaseString(ref S);
        }

        // Composes response header
        protected byte[] ComposeResponseHeader(TElHTTPServerResponseParams ResponseParameters)
        {
            // Builds the status line and the standard headers from ResponseParameters, then adds
            // cookies and custom headers and lets OnPreparedHeaders edit the list. Returns the
            // header block as bytes ending with an extra CRLF.
            TElHTTPSServer _ = this;
            TElStringList sl = new TElStringList();
            String AdditionalHeaders;
            byte[] Result;
            try
            {
                String SetCookiesHeader;
                String StatusLine = ResponseParameters.ReasonPhrase;
                // An empty reason phrase is replaced by the default text for the status code.
                if (StatusLine == null || StatusLine.Length == 0)
                {
                    StatusLine = __Global.GetDefaultReasonPhrase(ResponseParameters.StatusCode);
                }
                // The protocol string is taken from a table indexed by the response's HTTP
                // version, which SendResponseHeaders copied from the request.
                sl.Add(SBHTTPSConstants.__Global.HTTPVersionStrings[(int)ResponseParameters.FHTTPVersion] + " " + ResponseParameters.StatusCode + " " + StatusLine);
                if (ResponseParameters.WebSocketResponse)
                {
                    sl.Add("Connection: Upgrade");
                    sl.Add("Upgrade: websocket");
                }
                else
                {
                    if (ResponseParameters.FRealKeepAlive)
                    {
                        sl.Add("Connection: keep-alive");
                    }
                    else
                    {
                        // An HTTP/1.0 reply without keep-alive gets no Connection header, since
                        // 1.0 closes by default.
                        if (ResponseParameters.FHTTPVersion != THTTPProtocolVersions.hv1_0)
                        {
                            sl.Add("Connection: close");
                        }
                    }
                }

                if ((ResponseParameters.Location != null ? ResponseParameters.Location.Length : 0) > 0)
                {
                    sl.Add("Location: " + ResponseParameters.Location);
                }
                if ((ResponseParameters.Server != null ? ResponseParameters.Server.Length : 0) > 0)
                {
                    sl.Add("Server: " + ResponseParameters.Server);
                }
                // A DateTime of 0 ticks means "not set", so the header is omitted.
                if (!(ResponseParameters.Date == new DateTime(0)))
                {
                    sl.Add("Date: " + SBHTTPSCommon.TElHTTPUtils.DateTimeToHTTPTime(ResponseParameters.Date));
                }
                if (!(ResponseParameters.LastModified == new DateTime(0)))
                {
                    sl.Add("Last-Modified: " + SBHTTPSCommon.TElHTTPUtils.DateTimeToHTTPTime(ResponseParameters.LastModified));
                }
                if (!(ResponseParameters.Expires == new DateTime(0)))
                {
                    sl.Add("Expires: " + SBHTTPSCommon.TElHTTPUtils.DateTimeToHTTPTime(ResponseParameters.Expires));
                }
                if ((ResponseParameters.ContentType != null ? ResponseParameters.ContentType.Length : 0) > 0)
                {
                    sl.Add("Content-Type: " + ResponseParameters.ContentType);
                }
                // Content-Length is omitted for chunked replies and for negative (unknown)
                // lengths.
                if (ResponseParameters.ContentLength >= 0 && !ResponseParameters.FRealChunked)
                {
                    sl.Add("Content-Length: " + SBStrUtils.__Global.IntToStr(ResponseParameters.ContentLength));
                }
                // Accept-Ranges is always sent, as either "bytes" or "none".
                if (ResponseParameters.AcceptRanges)
                {
                    sl.Add("Accept-Ranges: bytes");
                }
                else
                {
                    sl.Add("Accept-Ranges: none");
                }

                if (ResponseParameters.FRealChunked)
                {
                    sl.Add("Transfer-Encoding: chunked");
                }
                if (ResponseParameters.FRealCompressed)
                {
                    // Codec choice: if both gzip and deflate are accepted, PreferGzip decides;
                    // otherwise gzip is used if accepted, else deflate. SendResponseHeaders and
                    // ResponseComplete use the same rule.
                    if (ResponseParameters.FGZipped && ResponseParameters.FDeflated ? ResponseParameters.FPreferGzip : ResponseParameters.FGZipped)
                    {
                        sl.Add("Content-Encoding: gzip");
                    }
                    else
                    {
                        sl.Add("Content-Encoding: deflate");
                    }
                }
                // Emitted only when start >= 0 and end > 0. For example, start 0, end 499, full
                // size 1234 gives "Content-Range: bytes 0-499/1234", and a full size of -1 is
                // written as "*".
                if (ResponseParameters.ContentRangeStart >= 0 && ResponseParameters.ContentRangeEnd > 0)
                {
                    AdditionalHeaders = "Content-Range: bytes " + SBStrUtils.__Global.IntToStr(ResponseParameters.ContentRangeStart) + "-" + SBStrUtils.__Global.IntToStr(ResponseParameters.ContentRangeEnd) + "/";
                    if (ResponseParameters.ContentRangeFullSize == -1)
                    {
                        AdditionalHeaders += "*";
                    }
                    else
                    {
                        AdditionalHeaders += SBStrUtils.__Global.IntToStr(ResponseParameters.ContentRangeFullSize);
                    }
                    sl.Add(AdditionalHeaders);
                }

                // Reads FCurrentResponseParams, so SendResponseHeaders must set that field before
                // calling here. The cookie lines are inserted right after the status line.
                SetCookiesHeader = _.GetResponseCookies();
                if (SetCookiesHeader != null && SetCookiesHeader.Length > 0)
                {
                    sl.Insert(1, SetCookiesHeader);
                }
                // Custom headers follow the built-in ones and are not de-duplicated against them.
                int LastHeader = (int)(ResponseParameters.CustomHeaders.Count - 1);
                for (int i = 0; i <= LastHeader; i++)
                {
                    sl.Add(ResponseParameters.CustomHeaders[i]);
                }
                
                if (FOnPreparedHeaders != null)
                {
                    // Exceptions from the handler go to DefaultExceptionHandler. If it does not
                    // rethrow, the list is used as the handler left it.
                    try
                    {
                        FOnPreparedHeaders(this, sl);
                    }
                    catch (Exception E)
                    {
                        if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
                            throw;
                    }
                }

                // The extra CRLF after the joined lines ends the header block.
                Result = SBUtils.__Global.SBConcatArrays(SBUtils.__Global.BytesOfString(sl.Text), (byte[])SBConstants.__Global.CRLFByteArray);
            }
            finally
            {
                object TempObject = sl;
                SBUtils.__Global.FreeAndNil(ref TempObject);
                sl = (TElStringList)TempObject;
                AdditionalHeaders = "";
            }
            // The response encoders are reset here so every response starts a fresh compression
            // stream and chunk sequence.
            FRespCompressedProcessor.Initialize(true);
            FRespChunkedProcessor.Initialize(true);

            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlDisable))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "ComposeResponseHeader", "Result:");
                SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlTrace, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "ComposeResponseHeader", Result, 0, Result != null ? Result.Length : 0);
            }

            return Result;
        }

        /// <summary>
        /// Joins every response cookie into one string of "Set-Cookie:" lines separated by CRLF.
        /// When SSL mode is off, cookies whose text contains "secure" in any case are dropped; for
        /// example "id=1; Secure" is not sent over plain HTTP.
        /// </summary>
        protected String GetResponseCookies()
        {
            TElHTTPSServer _ = this;
            int I;
            System.Text.StringBuilder ResultBuf;
            String Result;
            if (FCurrentResponseParams.Cookies.Count > 0)
            {
                ResultBuf = new System.Text.StringBuilder();
                
                int LastCookie = (int)(FCurrentResponseParams.Cookies.Count - 1);
                for (I = 0; I <= LastCookie; I++)
                {
                    {
                        if (!_.SSLMode && (FCurrentResponseParams.Cookies[I].ToLower().IndexOf("secure") >= 0))
                        {
                            continue;
                        }
                        if (ResultBuf.Length > 0)
                        {
                            ResultBuf.Append("\r\n");
                        }
                        ResultBuf.Append("Set-Cookie: ");
                        ResultBuf.Append(FCurrentResponseParams.Cookies[I]);
                    }
                }
                Result = ResultBuf.ToString();
            }
            else
            {
                Result = "";
            }
            ResultBuf = null;
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlDisable))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "GetResponseCookies", "Result: " + Result);
            }
            return Result;
        }

        /// <summary>
        /// Sends a 401 with an empty body and the challenge headers for the enabled schemes. It
        /// then either closes the connection or prepares to skip the request's body on a kept-alive
        /// connection.
        /// </summary>
        protected void SendAuthRequired(bool Stale)
        {
            TElHTTPSServer _ = this;
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlDisable))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "SendAuthRequired", "Stale: " + SBUtils.__Global.SBBoolToStr(Stale));
            }
            // Digest and Basic challenges both need a realm, so an unset one is an error before
            // anything is sent.
            if (SBStrUtils.__Global.StringIsEmpty(AuthRealm))
            {
                throw new EElHTTPSServerError(100358, "Unable to authorize the user: AuthRealm property value not set");
            }
            TElHTTPServerResponseParams ResParams = new TElHTTPServerResponseParams();
            try
            {
                ResParams.StatusCode = 401;
                ResParams.ReasonPhrase = __Global.GetDefaultReasonPhrase(401);
                ResParams.ContentLength = 0;
                ResParams.UseChunkedTransfer = false;
                // With FCloseConnectionOnUnauthorizedData on, a request still carrying a body
                // (ContentLength > 0 or chunked) is answered without keep-alive, so the connection
                // closes instead of reading that body.
                if (FCloseConnectionOnUnauthorizedData && (FCurrentRequestParams.ContentLength > 0 || FCurrentRequestParams.Chunked))
                {
                    ResParams.UseKeepAlive = false;
                }
                else
                {
                    ResParams.UseKeepAlive = FCurrentRequestParams.KeepAlive;
                }
                _.AddAuthHeaders(ResParams.CustomHeaders, Stale);
            }
            catch (System.Exception)
            {
                object TempObject = ResParams;
                SBUtils.__Global.FreeAndNil(ref TempObject);
                ResParams = (TElHTTPServerResponseParams)TempObject;
                throw;
            }
            _.SendResponseHeaders(FCurrentRequestParams, ResParams);
            _.ResponseComplete();

            if (!ResParams.UseKeepAlive)
            {
                // A closed connection also drops the request object, so nothing else runs against
                // it.
                Close(true);
                object TempObject = FCurrentRequestParams;
                SBUtils.__Global.FreeAndNil(ref TempObject);
                FCurrentRequestParams = (TElHTTPServerRequestParams)TempObject;
            }
            else
            {
                // On a kept-alive connection the stage moves to csBody, so any body still arriving
                // is consumed before the next request's headers are parsed.
                FConnStage = TSBHTTPServerConnStage.csBody;
                if (FCurrentRequestParams.ContentLength < 0 && !FCurrentRequestParams.Chunked)
                {
                    FCurrentRequestParams.ContentLength = 0;
                } // So nothing will be read
            }
        }

        /// <summary>
        /// Checks the nonce age when FAuthDigestExpire &gt; 0. Any failure, including a malformed
        /// nonce, sends a stale 401 challenge and returns false.
        /// </summary>
        protected bool ValidateDigestNonce(String Nonce)
        {
            TElHTTPSServer _ = this;
            String NonceVal;
            DateTime NonceTime;
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlDisable))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "ValidateDigestNonce", "Nonce: " + Nonce);
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "ValidateDigestNonce", "AuthDigestExpire: " + SBStrUtils.__Global.IntToStr(FAuthDigestExpire));
            }
            bool Result = true;
            if (FAuthDigestExpire > 0)
            {
                try
                {
                    // The first 20 characters are the Base64 timestamp written by AddAuthHeaders.
                    NonceVal = SBStrUtils.__Global.StringSubstring(Nonce, 0, 20);
                    NonceVal = SBEncoding.__Global.Base64DecodeString(NonceVal);
                    NonceTime = SBUtils.__Global.UTCTimeToDateTime(NonceVal, false);
                    NonceTime = SBUtils.__Global.DateTimeAddSeconds(NonceTime, FAuthDigestExpire);
                    SBUtils.__Global.ReleaseString(ref NonceVal);
                    // Expiry is the mint time plus FAuthDigestExpire seconds. A nonce minted at
                    // 12:00:00 with expire 300 is valid until 12:05:00, and at 12:05:01 the
                    // compare is negative, so it fails.
                    if (SBUtils.__Global.DateTimeCompare(NonceTime, SBUtils.__Global.DateTimeUtcNow()) < 0)
                    {
                        Result = false;
                    }
                }
                catch (Exception E)
                {
                    if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlDisable))
                    {
                        SBDumper.__Global.Dumper.WriteException(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "ValidateDigestNonce", E);
                    }
                    Result = false;
                }
                if (!Result)
                {
                    _.SendAuthRequired(true);	// sends the error response itself
                }
            }
            else
            {
                Result = true;
            }
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlDisable))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "ValidateDigestNonce", "Result: " + SBUtils.__Global.SBBoolToStr(Result));
            }
            return Result;
        }

        /// <summary>
        /// Sends the status code with an empty body. Returns false if the connection was closed by
        /// the reply.
        /// </summary>
        protected bool SendStatusCode(int StatusCode)
        {
            TElHTTPSServer _ = this;
            bool Result = _.SendPageWithStatusCode(StatusCode, SBUtils.__Global.EmptyArray());
            return Result;
        }

        protected bool SendPageWithStatusCode(int StatusCode, byte[] Content)
        {
            TElHTTPSServer _ = this;
            bool Result = _.SendPageWithStatusCode(StatusCode, Content, SBStrUtils.__Global.EmptyString, SBStrUtils.__Global.EmptyString, SBStrUtils.__Global.EmptyString, SBStrUtils.__Global.EmptyString, TSBOAUTH2ErrorReportType.oerNone);
            return Result;
        }

        /// <summary>
        /// Common writer for error, redirect, JSON and HTML replies. It returns false when the
        /// reply turned keep-alive off and closed the connection, and true otherwise.
        /// </summary>
        protected bool SendPageWithStatusCode(int StatusCode, byte[] Content, String RedirectURL, String ContentType, String Error, String State, TSBOAUTH2ErrorReportType ErrorType)
        {
            TElHTTPSServer _ = this;
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlDisable))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "SendPageWithStatusCode", "StatusCode: " + SBStrUtils.__Global.IntToStr(StatusCode));
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "SendPageWithStatusCode", "Content:");
                SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlTrace, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "SendPageWithStatusCode", Content, 0, Content != null ? Content.Length : 0);
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "SendPageWithStatusCode", "RedirectURL: " + RedirectURL);
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "SendPageWithStatusCode", "ContentType: " + ContentType);
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "SendPageWithStatusCode", "Error: " + Error);
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "SendPageWithStatusCode", "State: " + State);
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "SendPageWithStatusCode", "ErrorType: " + SBStrUtils.__Global.IntToStr((int)ErrorType));
            }
            bool Result = true;
            TElHTTPServerResponseParams ResParams;
            ResParams = new TElHTTPServerResponseParams();
            ResParams.StatusCode = StatusCode;
            ResParams.ReasonPhrase = __Global.GetDefaultReasonPhrase(StatusCode);
            ResParams.ContentLength = (Content != null ? Content.Length : 0);
            ResParams.UseChunkedTransfer = false;
            ResParams.ContentType = ContentType;
            ResParams.Location = RedirectURL;
            if (SBStrUtils.__Global.StringIndexOf(ContentType, "application/json") >= 0)
            {
                ResParams.CustomHeaders.Add("Cache-Control: no-store");
                ResParams.CustomHeaders.Add("Pragma: no-cache");
            }
            // An OAuth2 error is added to the redirect target only when both RedirectURL and Error
            // are set. oerParam appends with '&', so "cb?x=1" with error invalid_scope and state
            // s1 becomes "cb?x=1&error=invalid_scope&state=s1". oerFragment appends "#error=..."
            // without state.
            if (RedirectURL != null && RedirectURL.Length > 0 && (Error != null && Error.Length > 0))
            {
                if (ErrorType == TSBOAUTH2ErrorReportType.oerParam)
                {
                    ResParams.Location = ResParams.Location + "&error=" + Error;
                    if (State != null && State.Length > 0)
                    {
                        ResParams.Location = ResParams.Location + "&state=" + State;
                    }
                }
                else if (ErrorType == TSBOAUTH2ErrorReportType.oerFragment)
                {
                    ResParams.Location = ResParams.Location + "#error=" + Error;
                }
            }
            // A pending session cookie is sent once with this reply and then cleared.
            if (FCurrentCookie != null && FCurrentCookie.Length > 0)
            {
                ResParams.Cookies.Add(FCurrentCookie);
                SBUtils.__Global.ReleaseString(ref FCurrentCookie);
            }
            if (FCloseConnectionOnUnauthorizedData && (FCurrentRequestParams.ContentLength > 0 || FCurrentRequestParams.Chunked))
            {
                ResParams.UseKeepAlive = false;
            }
            else
            {
                ResParams.UseKeepAlive = FCurrentRequestParams.KeepAlive;
            }
            // The order is headers, then body, then ResponseComplete, which frees ResParams as the
            // current response.
            _.SendResponseHeaders(FCurrentRequestParams, ResParams);
            if (Content != null && Content.Length > 0)
            {
                _.SendResponseData(Content);
            }
            _.ResponseComplete();
            if (!ResParams.UseKeepAlive)
            {
                Close(true);
                object TempObject = FCurrentRequestParams;
                SBUtils.__Global.FreeAndNil(ref TempObject);
                FCurrentRequestParams = (TElHTTPServerRequestParams)TempObject;
                Result = false;
            }
            else
            {
                // The kept-alive handling is the same as in SendAuthRequired: consume whatever
                // body remains before the next request.
                FConnStage = TSBHTTPServerConnStage.csBody;
                if (FCurrentRequestParams.ContentLength < 0 && !FCurrentRequestParams.Chunked)
                {
                    FCurrentRequestParams.ContentLength = 0;
                } // So nothing will be read
            }
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlDisable))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "SendPageWithStatusCode", "Result: " + SBUtils.__Global.SBBoolToStr(Result));
            }
            return Result;
        }

        /// <summary>
        /// Sends the login form with status 200. The form is built from FAuthFormTemplate with the
        /// login URL, field names and, if enabled, a per-session CSRF token.
        /// </summary>
        protected void SendAuthRequiredPage()
        {
            TElHTTPSServer _ = this;
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlDisable))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "SendAuthRequiredPage", "Sending authentication required page");
            }
            TElHTTPServerResponseParams ResParams = new TElHTTPServerResponseParams();
            byte[] Content;
            String TempContent;
            // The flag stays true only until ResponseComplete has freed ResParams. The finally
            // block therefore frees it only if an exception occurred before that point.
            bool TempContentInit = false;
            try
            {
                TempContentInit = true;
                ResParams.StatusCode = 200;
                ResParams.ReasonPhrase = __Global.GetDefaultReasonPhrase(200);
                ResParams.UseChunkedTransfer = false;
                if (FCloseConnectionOnUnauthorizedData && (FCurrentRequestParams.ContentLength > 0 || FCurrentRequestParams.Chunked))
                {
                    ResParams.UseKeepAlive = false;
                }
                else
                {
                    ResParams.UseKeepAlive = FCurrentRequestParams.KeepAlive;
                }

                if (FCurrentCookie != null && FCurrentCookie.Length > 0)
                {
                    ResParams.Cookies.Add(FCurrentCookie);
                    SBUtils.__Global.ReleaseString(ref FCurrentCookie);
                }

                // Replaces the %URL%, %LOGIN% and %PASSWORD% placeholders. The constructor's
                // default template contains all of them.
                TempContent = SBStrUtils.__Global.StringReplace(FAuthFormTemplate, "%URL%", FLoginURL);
                TempContent = SBStrUtils.__Global.StringReplace(TempContent, "%LOGIN%", FAuthFormLoginFieldName);
                TempContent = SBStrUtils.__Global.StringReplace(TempContent, "%PASSWORD%", FAuthFormPasswordFieldName);
                // The CSRF token is generated only when the session has none yet (32 random
                // characters), so repeated form displays reuse it. This needs FCurrentSession to
                // be non-null.
                if (FUseCSRFAttacksProtection && (FCurrentSession.CSRFValue != null ? FCurrentSession.CSRFValue.Length : 0) == 0)
                {
                    FCurrentSession.CSRFValue = SBRandom.__Global.SBRndString(32);
                }
                if (FUseCSRFAttacksProtection)
                {
                    TempContent = SBStrUtils.__Global.StringReplace(TempContent, "%CSRF%", FCSRFFieldName);
                    TempContent = SBStrUtils.__Global.StringReplace(TempContent, "%CSRF_TOKEN%", FCurrentSession.CSRFValue);
                }

                // The page is sent as UTF-8, and Content-Length is the byte count, not the
                // character count.
                Content = SBStrUtils.__Global.StrToUTF8(TempContent);

                ResParams.ContentLength = (Content != null ? Content.Length : 0);
                _.SendResponseHeaders(FCurrentRequestParams, ResParams);
                _.SendResponseData(Content);
                _.ResponseComplete();
                TempContentInit = false;
                SBUtils.__Global.ReleaseArray(ref Content);
                SBUtils.__Global.ReleaseString(ref TempContent);
                if (!ResParams.UseKeepAlive)
                {
                    Close(true);
                    object TempObject = FCurrentRequestParams;
                    SBUtils.__Global.FreeAndNil(ref TempObject);
                    FCurrentRequestParams = (TElHTTPServerRequestParams)TempObject;
                }
                else
                {
                    FConnStage = TSBHTTPServerConnStage.csBody;
                    // Clearing FFireOnBodyEvent keeps DoRequestBodyReceived from raising
                    // OnRequestBodyReceived. Only the constructor sets it to true in this class.
                    FFireOnBodyEvent = false;
                    if (FCurrentRequestParams.ContentLength < 0 && !FCurrentRequestParams.Chunked)
                    {
                        FCurrentRequestParams.ContentLength = 0;
                    } // So nothing will be read
                }
            }
            finally
            {
                object TempObject;
                if (TempContentInit)
                {
                    TempObject = ResParams;
                    SBUtils.__Global.FreeAndNil(ref TempObject);
                    ResParams = (TElHTTPServerResponseParams)TempObject;
                }
            }
        }

        /// <summary>
        /// Handles the OAuth2 authorization endpoint. It reads the query parameters and, from
        /// response_type, routes "code" to the code flow and "token" to the implicit flow. It
        /// throws if no session is bound, because both flows store their state in it.
        /// </summary>
        protected bool ProcessOAuth2Request()
        {
            String ResponseType = null;
            TElHTTPSServer _ = this;
            bool Result = true;

            if (FCurrentSession == null)
            {
                throw new EElHTTPSServerError("No session exists for current user to initialize OAuth2");
            }

            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlDisable))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "ProcessOAuth2Request", "Request Params URL: " + FCurrentRequestParams.URL);
            }

            TElStringList sl = new TElStringList();
            try
            {
                String URLParams = SBHTTPSCommon.TElHTTPUtils.ExtractURLParams(FCurrentRequestParams.URL);
                
                SBHTTPSCommon.TElHTTPUtils.ParseHTTPParameters(URLParams, sl);
                SBUtils.__Global.ReleaseString(ref URLParams);

                // A URL without query parameters gets a plain 400.
                if (sl.Count == 0)
                {
                    Result = _.SendStatusCode(400);
                    return Result;
                }

                ResponseType = sl.Value("response_type");

                String PossibleRedirect = SBEncoding.__Global.URLDecode(sl.Value("redirect_uri"), false);
                String State = sl.Value("state");

                if (SBStrUtils.__Global.StringEquals(ResponseType, "code"))
                {
                    Result = _.ProcessOAuth2CodeRequest(sl);
                }
                else if (SBStrUtils.__Global.StringEquals(ResponseType, "token"))
                {
                    Result = _.ProcessOAuth2TokenRequest(sl);
                }
                else if (PossibleRedirect != null && PossibleRedirect.Length > 0)
                {
                    Result = _.SendErrorViaRedirection(PossibleRedirect, "unsupported_response_type", State, TSBOAUTH2ErrorReportType.oerParam);
                }

                SBUtils.__Global.ReleaseString(ref PossibleRedirect);
                SBUtils.__Global.ReleaseString(ref State);
            }
            finally
            {
                object TempObject = sl;
                SBUtils.__Global.FreeAndNil(ref TempObject);
                sl = (TElStringList)TempObject;
                SBUtils.__Global.ReleaseString(ref ResponseType);
            }
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlDisable))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "ProcessOAuth2Request", "Result: " + SBUtils.__Global.SBBoolToStr(Result));
            }
            return Result;
        }

        /// <summary>
        /// Authorization-code step. It validates the client, redirect URI and scope, stores fresh
        /// code and tokens and the flow state in the current session, and sends the consent page.
        /// Errors go back by redirect with parameters, except a redirect URI that conflicts with
        /// the registered one, which gets a plain 400.
        /// </summary>
        protected bool ProcessOAuth2CodeRequest(TElStringList SL)
        {
            TElHTTPSServer _ = this;
            TElHTTPOAuth2ApplicationInfo ActualAppInfo;
            String ClientID = SL.Value("client_id");
            String RedirectURI = SBEncoding.__Global.URLDecode(SL.Value("redirect_uri"), false);
            String Scope = SBEncoding.__Global.URLDecode(SL.Value("scope"), false);
            String State = SL.Value("state");

            bool RedirectURIPresent = (RedirectURI != null ? RedirectURI.Length : 0) > 0;

            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlDisable))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "ProcessOAuth2CodeRequest", "ClientID: " + ClientID);
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "ProcessOAuth2CodeRequest", "RedirectURI: " + RedirectURI);
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "ProcessOAuth2CodeRequest", "Scope: " + Scope);
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "ProcessOAuth2CodeRequest", "State: " + State);
            }

            // The client is looked up before the empty-client_id check below, so whatever Find
            // returns for an empty id decides which of the two errors is sent.
            ActualAppInfo = FApplicationInfoStorage.Find(ClientID);

            if (ActualAppInfo == null)
            {
                bool Result;
                Result = _.SendErrorViaRedirection(RedirectURI, "unauthorized_client", State, TSBOAUTH2ErrorReportType.oerParam);
                return Result;
            }

            // A missing redirect_uri falls back to the one registered for the client. A given one
            // must equal the registered one whenever the client has one.
            if (!RedirectURIPresent)
            {
                RedirectURI = ActualAppInfo.RedirectURI;
                RedirectURIPresent = true;
            }
            else if (ActualAppInfo.RedirectURI != null && ActualAppInfo.RedirectURI.Length > 0 && !SBStrUtils.__Global.StringEquals(RedirectURI, ActualAppInfo.RedirectURI))
            {
                bool Result;
                Result = _.SendStatusCode(400);
                return Result;
            }

            if (SBStrUtils.__Global.StringEquals(ClientID, SBStrUtils.__Global.EmptyString))
            {
                bool Result;
                Result = _.SendErrorViaRedirection(RedirectURI, "invalid_request", State, TSBOAUTH2ErrorReportType.oerParam);
                return Result;
            }
            // A scope is checked only when both the request and the client have one. It must be a
            // name in the client's Scopes list.
            if (!SBStrUtils.__Global.StringEquals(Scope, SBStrUtils.__Global.EmptyString) && ActualAppInfo.Scopes.Count > 0 && !(ActualAppInfo.Scopes.IndexOfName(Scope) >= 0))
            {
                bool Result;
                Result = _.SendErrorViaRedirection(RedirectURI, "invalid_scope", State, TSBOAUTH2ErrorReportType.oerParam);
                return Result;
            }
            // The consent page shows the description stored for the scope, or the raw scope text
            // when none is stored.
            String ScopeDescriptions = ActualAppInfo.Scopes.Value(Scope);
            if (ScopeDescriptions == null || ScopeDescriptions.Length == 0)
            {
                ScopeDescriptions = Scope;
            }

            // The code and both tokens are created now. The token endpoint later finds this
            // session by AuthCode and returns these same tokens.
            FCurrentSession.AuthCode = SBRandom.__Global.SBRndString(FTokenLength);
            FCurrentSession.AccessToken = SBRandom.__Global.SBRndString(FTokenLength);
            FCurrentSession.RefreshToken = SBRandom.__Global.SBRndString(FTokenLength);
            // A 32-character suffix appended to the allow and deny URLs, so the consent buttons
            // point at this session.
            FCurrentSession.ConfirmPostfix = SBRandom.__Global.SBRndString(32);
            FCurrentSession.State = State;
            FCurrentSession.GrantType = SBOAuth2.TSBOAuth2GrantType.oauthAuthorizationCode;

            // At this point RedirectURIPresent is always true, so RedirectURL is always
            // overwritten, possibly with an empty registered value.
            if (RedirectURIPresent)
            {
                FCurrentSession.RedirectURL = RedirectURI;
            }

            byte[] Page = _.PrepareConfirmationPage(ActualAppInfo.Name, ScopeDescriptions);
            bool Result2 = _.SendPageWithStatusCode(200, Page);
            SBUtils.__Global.ReleaseArray(ref Page);
            SBUtils.__Global.ReleaseString(ref ClientID);
            SBUtils.__Global.ReleaseString(ref RedirectURI);
            SBUtils.__Global.ReleaseString(ref Scope);
            SBUtils.__Global.ReleaseString(ref ScopeDescriptions);
            SBUtils.__Global.ReleaseString(ref State);
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlDisable))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "ProcessOAuth2CodeRequest", "Result: " + SBUtils.__Global.SBBoolToStr(Result2));
            }
            return Result2;
        }

        /// <summary>
        /// Implicit-grant step. The checks and session setup are the same as in
        /// ProcessOAuth2CodeRequest, except that errors are reported in the URL fragment and the
        /// grant type recorded is oauthImplicit.
        /// </summary>
        protected bool ProcessOAuth2TokenRequest(TElStringList SL)
        {
            TElHTTPSServer _ = this;
            String ClientID = SL.Value("client_id");
            String RedirectURI = SBEncoding.__Global.URLDecode(SL.Value("redirect_uri"), false);
            String Scope = SBEncoding.__Global.URLDecode(SL.Value("scope"), false);
            String State = SL.Value("state");

            bool RedirectURIPresent = (RedirectURI != null ? RedirectURI.Length : 0) > 0;

            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlDisable))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "ProcessOAuth2TokenRequest", "ClientID: " + ClientID);
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "ProcessOAuth2TokenRequest", "RedirectURI: " + RedirectURI);
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "ProcessOAuth2TokenRequest", "Scope: " + Scope);
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "ProcessOAuth2TokenRequest", "State: " + State);
            }

            TElHTTPOAuth2ApplicationInfo ActualAppInfo = FApplicationInfoStorage.Find(ClientID);

            if (ActualAppInfo == null)
            {
                bool Result;
                // oerFragment puts the error after '#', where it is not sent back to the client's
                // server.
                Result = _.SendErrorViaRedirection(RedirectURI, "unauthorized_client", State, TSBOAUTH2ErrorReportType.oerFragment);
                return Result;
            }

            if (!RedirectURIPresent)
            {
                RedirectURI = ActualAppInfo.RedirectURI;
                RedirectURIPresent = true;
            }
            else if (ActualAppInfo.RedirectURI != null && ActualAppInfo.RedirectURI.Length > 0 && !SBStrUtils.__Global.StringEquals(RedirectURI, ActualAppInfo.RedirectURI))
            {
                bool Result;
                Result = _.SendStatusCode(400);
                return Result;
            }

            if (SBStrUtils.__Global.StringEquals(ClientID, SBStrUtils.__Global.EmptyString))
            {
                bool Result;
                Result = _.SendErrorViaRedirection(RedirectURI, "invalid_request", State, TSBOAUTH2ErrorReportType.oerFragment);
                return Result;
            }
            if (!SBStrUtils.__Global.StringEquals(Scope, SBStrUtils.__Global.EmptyString) && ActualAppInfo.Scopes.Count > 0 && !(ActualAppInfo.Scopes.IndexOfName(Scope) >= 0))
            {
                bool Result;
                Result = _.SendErrorViaRedirection(RedirectURI, "invalid_scope", State, TSBOAUTH2ErrorReportType.oerFragment);
                return Result;
            }

            String ScopeDescriptions = ActualAppInfo.Scopes.Value(Scope);
            if (ScopeDescriptions == null || ScopeDescriptions.Length == 0)
            {
                ScopeDescriptions = Scope;
            }

            // A code is generated here as well, although the implicit flow hands out tokens
            // without a code exchange.
            FCurrentSession.AuthCode = SBRandom.__Global.SBRndString(FTokenLength);
            FCurrentSession.AccessToken = SBRandom.__Global.SBRndString(FTokenLength);
            FCurrentSession.RefreshToken = SBRandom.__Global.SBRndString(FTokenLength);
            FCurrentSession.ConfirmPostfix = SBRandom.__Global.SBRndString(32);
            FCurrentSession.State = State;
            FCurrentSession.GrantType = SBOAuth2.TSBOAuth2GrantType.oauthImplicit;

            if (RedirectURIPresent)
            {
                FCurrentSession.RedirectURL = RedirectURI;
            }

            byte[] Page = _.PrepareConfirmationPage(ActualAppInfo.Name, ScopeDescriptions);
            bool Result2 = _.SendPageWithStatusCode(200, Page);
            SBUtils.__Global.ReleaseArray(ref Page);
            SBUtils.__Global.ReleaseString(ref ClientID);
            SBUtils.__Global.ReleaseString(ref RedirectURI);
            SBUtils.__Global.ReleaseString(ref Scope);
            SBUtils.__Global.ReleaseString(ref ScopeDescriptions);
            SBUtils.__Global.ReleaseString(ref State);
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlDisable))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "ProcessOAuth2TokenRequest", "Result: " + SBUtils.__Global.SBBoolToStr(Result2));
            }
            return Result2;
        }

        /// <summary>
        /// Fills the consent template. Scope passes through HtmlEncode, so characters such as
        /// '&lt;' appear as entities. The allow and deny links get the session's ConfirmPostfix
        /// appended.
        /// </summary>
        protected byte[] PrepareConfirmationPage(String AppName, String Scope)
        {
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlDisable))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "PrepareConfirmationPage", "AppName: " + AppName);
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "PrepareConfirmationPage", "Scope: " + Scope);
            }
            String TempContent = SBStrUtils.__Global.StringReplace(FConfirmPageTemplate, "%APPNAME%", AppName);
            TempContent = SBStrUtils.__Global.StringReplace(TempContent, "%SCOPE%", System.Net.WebUtility.HtmlEncode(Scope));
            // For example, "/oauth/deny" plus a 32-character postfix gives a deny link unique to
            // this session.
            TempContent = SBStrUtils.__Global.StringReplace(TempContent, "%DENY_URL%", FAuthDenyURL + FCurrentSession.ConfirmPostfix);
            TempContent = SBStrUtils.__Global.StringReplace(TempContent, "%ALLOW_URL%", FAuthAllowURL + FCurrentSession.ConfirmPostfix);
            byte[] Result = SBStrUtils.__Global.StrToUTF8(TempContent);
            SBUtils.__Global.ReleaseString(ref TempContent);
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlDisable))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "PrepareConfirmationPage", "Result:");
                SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlTrace, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "PrepareConfirmationPage", Result, 0, Result != null ? Result.Length : 0);
            }
            return Result;
        }

        /// <summary>
        /// Sends 400 with the fixed JSON body {"error":"invalid_request"} and no-store headers.
        /// Every failing token-endpoint branch uses it.
        /// </summary>
        protected bool SendJsonError()
        {
            TElHTTPSServer _ = this;
            byte[] Content = SBStrUtils.__Global.StrToUTF8("{\"error\":\"invalid_request\"}");
            bool Result = _.SendPageWithStatusCode(400, Content, SBStrUtils.__Global.EmptyString, "application/json", SBStrUtils.__Global.EmptyString, SBStrUtils.__Global.EmptyString, TSBOAUTH2ErrorReportType.oerNone);
            SBUtils.__Global.ReleaseArray(ref Content);
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlDisable))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "SendJsonError", "Result: " + SBUtils.__Global.SBBoolToStr(Result));
            }
            return Result;
        }

        /// <summary>
        /// Sends the token reply as JSON with status 200. expires_in carries ExpiresIn unchanged
        /// (callers pass FTokenTTL, in seconds), and token_type is FTokenType.
        /// </summary>
        protected bool SendAccessToken(String Token, String RefreshToken, int ExpiresIn)
        {
            TElHTTPSServer _ = this;
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlDisable))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "SendAccessToken", "Token: " + new String('*', Token != null ? Token.Length : 0));
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "SendAccessToken", "RefreshToken: " + new String('*', RefreshToken != null ? RefreshToken.Length : 0));
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "SendAccessToken", "ExpiresIn: " + SBStrUtils.__Global.IntToStr(ExpiresIn));
            }
            byte[] Content;
            // The braces are doubled because String.Format treats single braces as placeholders.
            // With ExpiresIn 3600 the text reads {"access_token":"…", "expires_in":3600,
            // "refresh_token":"…", "token_type":"Bearer"}.
            String Body = String.Format("{{\"access_token\":\"{0}\", \"expires_in\":{1}, \"refresh_token\":\"{2}\", \"token_type\":\"{3}\"}}", Token, ExpiresIn, RefreshToken, FTokenType);
            Content = SBStrUtils.__Global.StrToUTF8(Body);
            bool Result = _.SendPageWithStatusCode(200, Content, SBStrUtils.__Global.EmptyString, "application/json", SBStrUtils.__Global.EmptyString, SBStrUtils.__Global.EmptyString, TSBOAUTH2ErrorReportType.oerNone);
            SBUtils.__Global.ReleaseArray(ref Content);
            SBUtils.__Global.ReleaseString(ref Body);
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlDisable))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "SendAccessToken", "Result: " + SBUtils.__Global.SBBoolToStr(Result));
            }
            return Result;
        }

        /// <summary>
        /// Sends a 302 with Location set to URL and an empty body.
        /// </summary>
        protected bool SendRedirectTo(String URL)
        {
            TElHTTPSServer _ = this;
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlDisable))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "SendRedirectTo", "URL: " + URL);
            }
            bool Result = _.SendPageWithStatusCode(302, SBUtils.__Global.EmptyArray(), URL, SBStrUtils.__Global.EmptyString, SBStrUtils.__Global.EmptyString, SBStrUtils.__Global.EmptyString, TSBOAUTH2ErrorReportType.oerNone);
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlDisable))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "SendRedirectTo", "Result: " + SBUtils.__Global.SBBoolToStr(Result));
            }
            return Result;
        }

        /// <summary>
        /// Error is passed as empty, so SendPageWithStatusCode appends nothing to the Location and
        /// ErrorType has no visible effect here.
        /// </summary>
        protected bool SendRedirectTo(String URL, TSBOAUTH2ErrorReportType ErrorType)
        {
            TElHTTPSServer _ = this;
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlDisable))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "SendRedirectTo", "URL: " + URL);
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "SendRedirectTo", "ErrorType: " + SBStrUtils.__Global.IntToStr((int)ErrorType));
            }
            bool Result = _.SendPageWithStatusCode(302, SBUtils.__Global.EmptyArray(), URL, SBStrUtils.__Global.EmptyString, SBStrUtils.__Global.EmptyString, SBStrUtils.__Global.EmptyString, ErrorType);
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlDisable))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "SendRedirectTo", "Result: " + SBUtils.__Global.SBBoolToStr(Result));
            }
            return Result;
        }

        /// <summary>
        /// 302 to URL, with the OAuth2 error (and state, for oerParam) appended to the Location by
        /// SendPageWithStatusCode.
        /// </summary>
        protected bool SendErrorViaRedirection(String URL, String Error, String State, TSBOAUTH2ErrorReportType ErrorType)
        {
            TElHTTPSServer _ = this;
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlDisable))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "SendErrorViaRedirection", "URL: " + URL);
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "SendErrorViaRedirection", "Error: " + Error);
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "SendErrorViaRedirection", "State: " + State);
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "SendErrorViaRedirection", "ErrorType: " + SBStrUtils.__Global.IntToStr((int)ErrorType));
            }
            bool Result = _.SendPageWithStatusCode(302, SBUtils.__Global.EmptyArray(), URL, SBStrUtils.__Global.EmptyString, Error, State, ErrorType);
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlDisable))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "SendErrorViaRedirection", "Result: " + SBUtils.__Global.SBBoolToStr(Result));
            }
            return Result;
        }

        /// <summary>
        /// Takes the token from an Authorization header of the form "&lt;FTokenType&gt;
        /// &lt;token&gt;". It reads FCurrentRequestParams.Authorization, requires exactly two
        /// space-separated parts, and requires the first to equal FTokenType, so "Bearer abc" gives
        /// "abc".
        /// </summary>
        protected bool ExtractAccessToken(TElHTTPServerRequestParams RequestInfo, out String Token)
        {
            bool Result = false;
            Token = SBStrUtils.__Global.EmptyString;
            String TempString = FCurrentRequestParams.Authorization;
            String[] Parts = SBStrUtils.__Global.StringSplit(TempString, ' ');
            if (Parts == null || Parts.Length != 2 || !SBStrUtils.__Global.StringEquals(Parts[0], FTokenType))
            {
                return Result;
            }

            Token = Parts[1];
            Result = true;
            SBUtils.__Global.ReleaseString(ref TempString);
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlDisable))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "ExtractAccessToken", "Token: " + new String('*', Token != null ? Token.Length : 0));
            }
            return Result;
        }

        /// <summary>
        /// Lowest send layer: hands bytes to FServer for encryption. A partial slice is first
        /// copied into its own array, because SendData takes a whole array.
        /// </summary>
        protected void DoSendData(byte[] Buffer, int StartIndex, int Count)
        {
            byte[] TempData = null;
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlDisable))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "DoSendData", "Buffer:");
                SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlTrace, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "DoSendData", Buffer, StartIndex, Count);
            }
            if (StartIndex > 0 || Count < (Buffer != null ? Buffer.Length : 0))
            {
                SBUtils.__Global.SetLength(ref TempData, Count);
                SBUtils.__Global.SBMove(Buffer, StartIndex, TempData, 0, Count);
                FServer.SendData(TempData);
            }
            else
            {
                FServer.SendData(Buffer);
            }
            SBUtils.__Global.ReleaseArray(ref TempData);
        }

        /// <summary>
        /// Middle send layer: compresses when the current response is compressed, then passes the
        /// result on. Compression must come before chunking so chunk sizes describe the compressed
        /// bytes.
        /// </summary>
        protected void SendContentEncodedData(byte[] Buffer, int StartIndex, int Count)
        {
            TElHTTPSServer _ = this;
            byte[] TempData = null;
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlDisable))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "SendContentEncodedData", "Buffer:");
                SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlTrace, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "SendContentEncodedData", Buffer, StartIndex, Count);
            }
            if (FCurrentResponseParams != null && FCurrentResponseParams.FRealCompressed)
            {
                // The compression level is refreshed on every call, in case the response's level
                // was changed after the headers were sent.
                FRespCompressedProcessor.CompressionLevel = FCurrentResponseParams.CompressionLevel;
                TempData = FRespCompressedProcessor.EncodeData(Buffer, StartIndex, Count);
                _.SendTransferEncodedData(TempData, 0, (TempData != null ? TempData.Length : 0));
            }
            else
            {
                _.SendTransferEncodedData(Buffer, StartIndex, Count);
            }
            SBUtils.__Global.ReleaseArray(ref TempData);
        }

        /// <summary>
        /// Transfer layer: wraps bytes in chunk framing for chunked responses, otherwise sends them
        /// as they are.
        /// </summary>
        protected void SendTransferEncodedData(byte[] Buffer, int StartIndex, int Count)
        {
            TElHTTPSServer _ = this;
            byte[] TempData = null;
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlDisable))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "SendTransferEncodedData", "Buffer:");
                SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlTrace, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "SendTransferEncodedData", Buffer, StartIndex, Count);
            }
            if (FCurrentResponseParams != null && FCurrentResponseParams.FRealChunked)
            {
                TempData = FRespChunkedProcessor.EncodeData(Buffer, StartIndex, Count);
                _.DoSendData(TempData, 0, (TempData != null ? TempData.Length : 0));
            }
            else
            {
                _.DoSendData(Buffer, StartIndex, Count);
            }
            SBUtils.__Global.ReleaseArray(ref TempData);
        }

        /// <summary>
        /// Strips the query string. "/a?b=1" becomes "/a", and a URL without '?' is returned
        /// unchanged.
        /// </summary>
        protected String RemoveURLParams(String URL)
        {
            int I = SBStrUtils.__Global.StringIndexOf(URL, '?');
            String Result;
            if (I < 0)
            {
                Result = URL;
            }
            else
            {
                Result = SBStrUtils.__Global.StringRemove(URL, I);
            }
            return Result;
        }

        /// <summary>
        /// Writes straight through to FServer.Options; nothing is stored in this class.
        /// </summary>
        protected void SetSSLOptions(short Value)
        {
            FServer.Options = Value;
        }

        protected void SetSSLRenegotiationAttackPreventionMode(SBSSLCommon.TSBRenegotiationAttackPreventionMode Value)
        {
            FServer.RenegotiationAttackPreventionMode = Value;
        }

        /// <summary>
        /// Creates the TLS engine and routes its events to this class's forwarders. OnData goes to
        /// IntDoData, which is where decrypted bytes enter the HTTP parser. It also sets defaults
        /// for authentication, sessions and OAuth2.
        /// </summary>
        public TElHTTPSServer(SBBaseClasses.TSBComponentBase AOwner)
            : base()
        {
            // The engine has no owner component, so this class is responsible for freeing it in
            // Destroy.
            FServer = new SBSSLServer.TElSSLServer((SBBaseClasses.Component)null);
            FServer.OnSend += DoSend;
            FServer.OnReceive += DoReceive;
            FServer.OnData += IntDoData;
            FServer.OnOpenConnection += DoOpenConnection;
            FServer.OnCertificateValidate += DoCertificateValidate;
            FServer.OnCiphersNegotiated += DoCiphersNegotiated;
            FServer.OnError += DoSSLError;
            FServer.OnExtensionsReceived += DoExtensionsReceived;
            FServer.OnExtensionsPrepared += DoExtensionsPrepared;
            FServer.OnKeyNeeded += DoKeyNeeded;
            FServer.OnCloseConnection += DoCloseConnection;
            FServer.OnRenegotiationStart += DoRenegotiationStart;
            FServer.OnCertificateURLs += DoCertificateURLs;
            FServer.OnGetSrpDb += DoGetSrpDb;
            // One chunk processor and one compression processor for each direction, so decoding a
            // request never disturbs encoding a response.
            FReqChunkedProcessor = new SBHTTPSCommon.TElHTTPChunkedProcessor();
            FRespChunkedProcessor = new SBHTTPSCommon.TElHTTPChunkedProcessor();
            FReqCompressedProcessor = new SBHTTPSCommon.TElHTTPCompressedProcessor();
            FRespCompressedProcessor = new SBHTTPSCommon.TElHTTPCompressedProcessor();
            FWSServer = null;
            FSendForbiddenAuto = true;
            FAuthRealm = "ZalreNo";
            FCloseConnectionOnUnauthorizedData = true;
            FAuthWebForm = false;
            FLoginURL = "/sbb/login";
            FLogoutURL = "/sbb/logout";
            // The placeholders here are exactly those replaced by SendAuthRequiredPage. A custom
            // template must use the same names.
            FAuthFormTemplate = "<html><head><title>HTTP Login Page</title></head><body><center><h1>Enter login credentials</h2><form action=\"%URL%\" method=\"POST\">Login:<br/><input type=\"text\" name=\"%LOGIN%\"/><br/>Password:<br/><input type=\"password\" name=\"%PASSWORD%\"/><br/><input type=\"hidden\" name=\"%CSRF%\" value=\"%CSRF_TOKEN%\"/><input type=\"submit\" value=\"Login\"/></form></center></body></html>";
            // A 10240-byte cap on a collected login or token request body.
            FLoginRequestSizeLimit = 10240;
            FSessionTTL = 1800000;
            // 3600 seconds, sent as expires_in and converted to milliseconds for TokenExpires.
            FTokenTTL = 3600;
            FSessionCookieName = "ZALRENOSESSION";
            FCurrentSession = null;
            FAuthFormLoginFieldName = "login";
            FAuthFormPasswordFieldName = "password";
            FCSRFFieldName = "_csrf";
            FAfterLogoutPage = "/";
            FUseOAuth2 = false;
            FAuthorizationURL = "/oauth";
            FTokenURL = "/token";
            FAuthDenyURL = "/oauth/deny";
            FAuthAllowURL = "/oauth/allow";
            // The placeholders here are exactly those replaced by PrepareConfirmationPage.
            FConfirmPageTemplate = "<html><head><title>ZalreNo OAuth2 Confirmation Page</title></head><body><center><h1>An application would like to connect to your account!</h1><h2>The application %APPNAME% would like the ability to access:</h2><h3>%SCOPE%</h3><button type=\"button\" id=\"yes\">Yes</button><button type=\"button\" id=\"no\">No</button></center><script>document.getElementById('yes').onclick = function() {window.location = \"%ALLOW_URL%\";};document.getElementById('no').onclick = function() {window.location = \"%DENY_URL%\";};</script></body></html>";
            FCurrentCookie = SBStrUtils.__Global.EmptyString;
            FTokenType = "Bearer";
            FAuthorizationDeniedPage = SBStrUtils.__Global.EmptyString;
            FFireOnBodyEvent = true;
            FTokenLength = 40;
            FUseCSRFAttacksProtection = true;
            FMaxLoginAttempts = 3;
            FAllowOptionsResponseWithoutAuth = false;
        }

        public TElHTTPSServer()
            : this((SBBaseClasses.TSBComponentBase)(null))
        {
        }

        /// <summary>
        /// Frees the WebSocket server first, then the TLS engine, the current request and response,
        /// and the four processors. After that it releases the stored strings and calls the base
        /// last.
        /// </summary>
        public override void Destroy()
        {
            object TempObject;
            if (FWSServer != null)
            {
                TempObject = FWSServer;
                SBUtils.__Global.FreeAndNil(ref TempObject);
                FWSServer = (SBWebSocketServer.TElWebSocketServer)TempObject;
            }
            TempObject = FServer;
            SBUtils.__Global.FreeAndNil(ref TempObject);
            FServer = (SBSSLServer.TElSSLServer)TempObject;
            TempObject = FCurrentRequestParams;
            SBUtils.__Global.FreeAndNil(ref TempObject);
            FCurrentRequestParams = (TElHTTPServerRequestParams)TempObject;
            TempObject = FCurrentResponseParams;
            SBUtils.__Global.FreeAndNil(ref TempObject);
            FCurrentResponseParams = (TElHTTPServerResponseParams)TempObject;
            TempObject = FReqChunkedProcessor;
            SBUtils.__Global.FreeAndNil(ref TempObject);
            FReqChunkedProcessor = (SBHTTPSCommon.TElHTTPChunkedProcessor)TempObject;
            TempObject = FRespChunkedProcessor;
            SBUtils.__Global.FreeAndNil(ref TempObject);
            FRespChunkedProcessor = (SBHTTPSCommon.TElHTTPChunkedProcessor)TempObject;
            TempObject = FReqCompressedProcessor;
            SBUtils.__Global.FreeAndNil(ref TempObject);
            FReqCompressedProcessor = (SBHTTPSCommon.TElHTTPCompressedProcessor)TempObject;
            TempObject = FRespCompressedProcessor;
            SBUtils.__Global.FreeAndNil(ref TempObject);
            FRespCompressedProcessor = (SBHTTPSCommon.TElHTTPCompressedProcessor)TempObject;
            SBUtils.__Global.ReleaseArray(ref FInBuffer);
            SBUtils.__Global.ReleaseString(ref FLoginURL);
            SBUtils.__Global.ReleaseString(ref FLogoutURL);
            SBUtils.__Global.ReleaseString(ref FAuthFormTemplate);
            SBUtils.__Global.ReleaseString(ref FSessionCookieName);
            SBUtils.__Global.ReleaseString(ref FAuthFormLoginFieldName);
            SBUtils.__Global.ReleaseString(ref FAuthFormPasswordFieldName);
            SBUtils.__Global.ReleaseString(ref FAfterLogoutPage);
            SBUtils.__Global.ReleaseString(ref FAuthorizationURL);
            SBUtils.__Global.ReleaseString(ref FConfirmPageTemplate);
            SBUtils.__Global.ReleaseString(ref FAuthDenyURL);
            SBUtils.__Global.ReleaseString(ref FAuthAllowURL);
            SBUtils.__Global.ReleaseString(ref FCurrentCookie);
            SBUtils.__Global.ReleaseString(ref FTokenURL);
            SBUtils.__Global.ReleaseString(ref FTokenType);
            SBUtils.__Global.ReleaseString(ref FAuthorizationDeniedPage);
            SBUtils.__Global.ReleaseString(ref FCSRFFieldName);
            base.Destroy();
        }

        /// <summary>
        /// Resets the parser state before starting TLS, so the first decrypted bytes are read as a
        /// request header.
        /// </summary>
        public override void Open()
        {
            TElHTTPSServer _ = this;
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlDisable))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "Open", "Opening connection");
            }
            _.InitializeFields();
            FServer.Open();
        }

        /// <summary>
        /// Drives the TLS engine. The engine pulls input through DoReceive and pushes plaintext
        /// back through IntDoData.
        /// </summary>
        public override void DataAvailable()
        {
            FServer.DataAvailable();
        }

        public override bool GetActive()
        {
            bool Result = FServer.Active;
            return Result;
        }

        /// <summary>
        /// Sends the response status line and headers and makes ResponseParameters the current
        /// response. The object is then owned here: ResponseComplete frees it, so callers must not
        /// reuse it. SendResponseData and ResponseComplete must follow in that order.
        /// </summary>
        public void SendResponseHeaders(TElHTTPServerRequestParams RequestParameters, TElHTTPServerResponseParams ResponseParameters)
        {
            TElHTTPSServer _ = this;
            // The license key is checked before anything is sent. An exception is thrown when the
            // key does not enable this package.
            SBUtils.__Global.CheckLicenseKey();
            if (SBUtils.__Global.SwSLicenseKeySet() && !(SBUtils.__Global.SwSPackageIncluded(12)))
            {
                throw new SBBaseClasses.EElLicenseError("Your ZalreNo license key doesn't enable the requested functionality. Please check if you have a license for the components that you are trying to use.");
            }
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlDisable))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "SendResponseHeaders", "RequestParameters:");
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "SendResponseHeaders", "HTTPVersion: " + SBStrUtils.__Global.IntToStr((int)RequestParameters.FHTTPVersion));
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "SendResponseHeaders", "KeepAlive: " + SBUtils.__Global.SBBoolToStr(RequestParameters.KeepAlive));
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "SendResponseHeaders", "AcceptGzip: " + SBUtils.__Global.SBBoolToStr(RequestParameters.FAcceptGZip));
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "SendResponseHeaders", "AcceptDeflate: " + SBUtils.__Global.SBBoolToStr(RequestParameters.FAcceptDeflate));
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "SendResponseHeaders", "PreferGzip: " + SBUtils.__Global.SBBoolToStr(RequestParameters.FPreferGzip));
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "SendResponseHeaders", "AcceptCompression: " + SBUtils.__Global.SBBoolToStr(RequestParameters.FAcceptCompression));
            }
            FCurrentResponseParams = ResponseParameters;
            // The reply always uses the request's HTTP version.
            ResponseParameters.FHTTPVersion = RequestParameters.FHTTPVersion;
            // Keep-alive needs both the client and the response to ask for it.
            ResponseParameters.FRealKeepAlive = RequestParameters.KeepAlive && ResponseParameters.UseKeepAlive;
            // Chunking is never used for HTTP/1.0, even if requested.
            ResponseParameters.FRealChunked = ResponseParameters.FHTTPVersion != THTTPProtocolVersions.hv1_0 && ResponseParameters.UseChunkedTransfer;
            ResponseParameters.FGZipped = RequestParameters.FAcceptGZip;
            ResponseParameters.FDeflated = RequestParameters.FAcceptDeflate;
            ResponseParameters.FPreferGzip = RequestParameters.FPreferGzip;
            // Compression needs the client to accept gzip or deflate and the response to ask for
            // it.
            ResponseParameters.FRealCompressed = RequestParameters.FAcceptCompression && ResponseParameters.UseCompression;
            FRespCompressedProcessor.CompressionLevel = ResponseParameters.CompressionLevel;
            byte[] Headers = _.ComposeResponseHeader(ResponseParameters);
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlDisable))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "SendResponseHeaders", "Response:");
                SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlTrace, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "SendResponseHeaders", Headers, 0, Headers != null ? Headers.Length : 0);
            }
            // The encoder is set to gzip or deflate by the same rule ComposeResponseHeader used
            // for Content-Encoding. This happens even when the response is not compressed.
            if (ResponseParameters.FGZipped && ResponseParameters.FDeflated ? ResponseParameters.FPreferGzip : ResponseParameters.FGZipped)
            {
                FRespCompressedProcessor.Gzipped = true;
            }
            else
            {
                FRespCompressedProcessor.Deflated = true;
            }
            _.DoSendData(Headers, 0, (Headers != null ? Headers.Length : 0));
            SBUtils.__Global.ReleaseArray(ref Headers);
        }

        public void SendResponseData(byte[] Buffer)
        {
            TElHTTPSServer _ = this;
            _.SendContentEncodedData(Buffer, 0, (Buffer != null ? Buffer.Length : 0));
        }

        public void SendResponseData(byte[] Buffer, int StartIndex, int Count)
        {
            TElHTTPSServer _ = this;
            _.SendContentEncodedData(Buffer, StartIndex, Count);
        }

        /// <summary>
        /// Copies the stream in 102400-byte reads until Read returns 0 or the connection stops
        /// being active.
        /// </summary>
        public void SendResponseData(System.IO.Stream Strm)
        {
            TElHTTPSServer _ = this;
            byte[] Data = null;
            SBUtils.__Global.SetLength(ref Data, 102400);
            try
            {
                int Size;
                do
                {
                    Size = Strm.Read(Data, 0, (Data != null ? Data.Length : 0));
                    if (Size > 0)
                    {
                        _.SendContentEncodedData(Data, 0, Size);
                    }
                }
                while (!((Size <= 0) || (!_.Active)));
            }
            finally
            {
                SBUtils.__Global.ReleaseArray(ref Data);
            }
        }

        /// <summary>
        /// Finishes the current response and frees FCurrentResponseParams. Does nothing if no
        /// response is active.
        /// </summary>
        public void ResponseComplete()
        {
            TElHTTPSServer _ = this;
            byte[] EOFChunk = null;
            if (FCurrentResponseParams != null)
            {
                // The one-byte array is only a non-null placeholder; every call below passes a
                // count of 0.
                SBUtils.__Global.SetLength(ref EOFChunk, 1);
                if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlDisable))
                {
                    SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "ResponseComplete", "RealCompressed: " + SBUtils.__Global.SBBoolToStr(FCurrentResponseParams.FRealCompressed));
                }
                if (FCurrentResponseParams.FRealCompressed)
                {
                    // A zero-length call flushes the compressor's tail, which then passes through
                    // the chunk layer as usual.
                    _.SendContentEncodedData(EOFChunk, 0, 0);
                    // The separate zero-length chunk call happens only when gzip was chosen; for
                    // deflate the flush above is the only call.
                    if (FCurrentResponseParams.FRealChunked && (FCurrentResponseParams.FGZipped && FCurrentResponseParams.FDeflated ? FCurrentResponseParams.FPreferGzip : FCurrentResponseParams.FGZipped))
                    {
                        _.SendTransferEncodedData(EOFChunk, 0, 0);
                    }
                }
                else if (FCurrentResponseParams.FRealChunked)
                {
                    // Uncompressed chunked responses get one zero-length chunk call to end the
                    // chunk stream.
                    _.SendTransferEncodedData(EOFChunk, 0, 0);
                }
                SBUtils.__Global.ReleaseArray(ref EOFChunk);
                object TempObject = FCurrentResponseParams;
                SBUtils.__Global.FreeAndNil(ref TempObject);
                FCurrentResponseParams = (TElHTTPServerResponseParams)TempObject;
            }
        }

        /// <summary>
        /// Closes the WebSocket layer first, then TLS, and resets both compression processors. With
        /// Silent false, it keeps pumping FServer.DataAvailable until the WebSocket server reports
        /// inactive, which blocks the caller until the closing exchange completes.
        /// </summary>
        public override void Close(bool Silent)
        {
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlDisable))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "Close", "Silent: " + SBUtils.__Global.SBBoolToStr(Silent));
            }


            if (FWSServer != null)
            {
                FWSServer.Close(Silent);

                if (!Silent)
                {
                    while (FWSServer.Active)
                        FServer.DataAvailable();
                }
            }

            FServer.Close(Silent);

            FReqCompressedProcessor.Reset();
            FRespCompressedProcessor.Reset();
        }

        /// <summary>
        /// Parses a multipart/form-data body into a new list that the caller owns. If parsing
        /// throws, the list is freed and the exception rethrown.
        /// </summary>
        public SBHTTPSCommon.TElHTTPMultipartReaderList ParseMultipartFormData(String ContentType, byte[] Buffer)
        {
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlDisable))
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "ParseMultipartFormData", "ContentType: " + ContentType);
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "ParseMultipartFormData", "Buffer:");
                SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlTrace, "HTTPServer", "SBHTTPSServer", "TElHTTPSServer", "ParseMultipartFormData", Buffer, 0, Buffer != null ? Buffer.Length : 0);
            }
            SBHTTPSCommon.TElHTTPMultipartReaderList Result = new SBHTTPSCommon.TElHTTPMultipartReaderList();
            try
            {
                Result.Parse(ContentType, Buffer, 0, (Buffer != null ? Buffer.Length : 0));
            }
            catch (System.Exception)
            {
                object TempObject = Result;
                SBUtils.__Global.FreeAndNil(ref TempObject);
                Result = (SBHTTPSCommon.TElHTTPMultipartReaderList)TempObject;
                throw;
            }
            return Result;
        }

        /// <summary>
        /// Loads the whole stream into memory in a buffer sized from Strm.Length, then parses it,
        /// so the stream must support Length.
        /// </summary>
        public SBHTTPSCommon.TElHTTPMultipartReaderList ParseMultipartFormData(String ContentType, System.IO.Stream Strm)
        {
            TElHTTPSServer _ = this;
            byte[] Data = null;
            SBUtils.__Global.SetLength(ref Data, (int)Strm.Length);
            Strm.Read(Data, 0, (Data != null ? Data.Length : 0));

            SBHTTPSCommon.TElHTTPMultipartReaderList Result = _.ParseMultipartFormData(ContentType, Data);
            SBUtils.__Global.ReleaseArray(ref Data);
            return Result;
        }

        /// <summary>
        /// With LoadData false, the list reads parts straight from the stream instead of from a
        /// copy in memory.
        /// </summary>
        public SBHTTPSCommon.TElHTTPMultipartReaderList ParseMultipartFormData(String ContentType, System.IO.Stream Strm, bool LoadData)
        {
            TElHTTPSServer _ = this;
            SBHTTPSCommon.TElHTTPMultipartReaderList Result;
            if (LoadData)
            {
                Result = _.ParseMultipartFormData(ContentType, Strm);
            }
            else
            {
                Result = new SBHTTPSCommon.TElHTTPMultipartReaderList();
                try
                {
                    Result.ParseStream(ContentType, Strm);
                }
                catch (System.Exception)
                {
                    object TempObject = Result;
                    SBUtils.__Global.FreeAndNil(ref TempObject);
                    Result = (SBHTTPSCommon.TElHTTPMultipartReaderList)TempObject;
                    throw;
                }
            }
            return Result;
        }

        /// <summary>
        /// Exposes the underlying TLS engine as TElSSLClass.
        /// </summary>
        public SBSSLCommon.TElSSLClass GetControl()
        {
            SBSSLCommon.TElSSLClass Result = FServer;
            return Result;
        }

        /// <summary>
        /// Certificate-type handlers are managed entirely by the TLS engine.
        /// </summary>
        public void AddCertTypeHandler(SBSSLCommon.TElSSLCertificateTypeHandler Handler)
        {
            ((IElSSLCertificateHandlerContainer)(object)FServer).AddCertTypeHandler(Handler);
        }

        public void RemoveCertTypeHandler(SBSSLCommon.TElSSLCertificateTypeHandler Handler)
        {
            ((IElSSLCertificateHandlerContainer)(object)FServer).RemoveCertTypeHandler(Handler);
        }

        public SBSSLCommon.TElSSLCertificateTypeHandler GetCertTypeHandler(SBSSLConstants.TElSSLCertificateType CertType)
        {
            SBSSLCommon.TElSSLCertificateTypeHandler Result = ((IElSSLCertificateHandlerContainer)(object)FServer).GetCertTypeHandler(CertType);
            return Result;
        }

        /// <summary>
		/// Stores the base SSL server component.
	    /// </summary>
        public SBSSLServer.TElSSLServer SSLServer
        {
            get
            {
                // Gives direct access to the owned engine. Callers must not free it or replace its
                // event handlers, because this class relies on them.
                return FServer;
            }
        }

        public bool Active
        {
            get
            {
                // Activity is the TLS engine's state; this class keeps no flag of its own.
                return GetActive();
            }
        }

        public String AuthRealm
        {
            get
            {
                return FAuthRealm;
            }
            set
            {
                FAuthRealm = value;
            }
        }

        public bool AuthBasic
        {
            get
            {
                return FAuthBasic;
            }
            set
            {
                FAuthBasic = value;
            }
        }

        public bool AuthDigest
        {
            get
            {
                return FAuthDigest;
            }
            set
            {
                FAuthDigest = value;
            }
        }

        public int AuthDigestExpire
        {
            set
            {
                // Nonce lifetime in seconds for Digest authentication. Zero or less turns the
                // expiry check off in ValidateDigestNonce.
                FAuthDigestExpire = value;
            }
        }

        public bool AllowOptionsResponseWithoutAuth
        {
            set
            {
                FAllowOptionsResponseWithoutAuth = value;
            }
        }

        public bool SendForbiddenAuto
        {
            set
            {
                FSendForbiddenAuto = value;
            }
        }

        public bool SSLMode
        {
            get
            {
                TElHTTPSServer _ = this;
                // Also read by GetResponseCookies to decide whether Secure cookies are sent.
                return _.GetSSLMode();
            }
            set
            {
                TElHTTPSServer _ = this;
                _.SetSSLMode(value);
            }
        }

        public SBCustomCertStorage.TElCustomCertStorage CertStorage
        {
            set
            {
                TElHTTPSServer _ = this;
                _.SetCertStorage(value);
            }
        }

        public SBCustomCertStorage.TElCustomCertStorage ClientCertStorage
        {
            set
            {
                TElHTTPSServer _ = this;
                _.SetClientCertStorage(value);
            }
        }

        public short SSLVersions
        {
            set
            {
                TElHTTPSServer _ = this;
                _.SetSSLVersions(value);
            }
        }

        public short SSLOptions
        {
            set
            {
                TElHTTPSServer _ = this;
                _.SetSSLOptions(value);
            }
        }

        public SBSSLCommon.TSBRenegotiationAttackPreventionMode RenegotiationAttackPreventionMode
        {
            set
            {
                TElHTTPSServer _ = this;
                _.SetSSLRenegotiationAttackPreventionMode(value);
            }
        }

        public SBSRP.TElSRPCredentialStore SRPCredentialStore
        {
            set
            {
                TElHTTPSServer _ = this;
                _.SetSRPCredentialStore(value);
            }
        }

        public event SBSSLServer.TSBServerSrpDbNeededEvent OnGetSrpDb
        {
            add
            {
                // Delegate.Combine lets several handlers be attached. DoGetSrpDb returns the last
                // handler's result.
                FSRPDbNeeded = (SBSSLServer.TSBServerSrpDbNeededEvent)Delegate.Combine(FSRPDbNeeded, value);
            }
            remove
            {
                FSRPDbNeeded = (SBSSLServer.TSBServerSrpDbNeededEvent)Delegate.Remove(FSRPDbNeeded, value);
            }
        }

        public bool AuthWebForm
        {
            get
            {
                // Read-only here, so web-form mode stays at the constructor's false unless it is
                // changed elsewhere.
                return FAuthWebForm;
            }
        }

        public int TokenTTL
        {
            get
            {
                // Read by DoRequestBodyReceived to compute TokenExpires.
                return FTokenTTL;
            }
        }

        public TElHTTPSession CurrentSession
        {
            get
            {
                // The session bound to the current request, or null if none has been bound.
                return FCurrentSession;
            }
        }

        /** Event. 
         * Description:\ 
         * Occurs every time data are sent to the client.
         *
         * Use it to control/modify outgoing data.
         */
        public event SBUtils.TSBSendEvent OnSend
        {
            add
            {
                FOnSend = (SBUtils.TSBSendEvent)Delegate.Combine(FOnSend, value);
            }
            remove
            {
                FOnSend = (SBUtils.TSBSendEvent)Delegate.Remove(FOnSend, value);
            }
        }

        /** Event. 
         * Description:\ 
         * Occurs when the TElSSLServer component is about to read some data off 
         * the transport level.
         *
         * Assign OnReceive event handler to supply the incoming data to the component.
         * Assigning this event handler may be useful in non-socket scenarios, or when you want
         * to filter the incoming traffic, or wrap the component into some other protocol.
         * 
         * Sample Usage:
         * <code>
         * var
         *  BytesRead: integer;
         * begin
         *  BytesRead := SomeComponent.Read(Buffer, 0, MaxSize);
         *  Written := SSLServer.SendData(Buffer, 0, BytesRead);
         * end; 
         * </code>
         */
        public event SBUtils.TSBReceiveEvent OnReceive
        {
            add
            {
                FOnReceive = (SBUtils.TSBReceiveEvent)Delegate.Combine(FOnReceive, value);
            }
            remove
            {
                FOnReceive = (SBUtils.TSBReceiveEvent)Delegate.Remove(FOnReceive, value);
            }
        }

        /** Event.
         * Description:\ 
         * Occurs when incoming decrypted data are available.
         */
        public event SBUtils.TSBDataEvent OnData
        {
            add
            {
                FOnData = (SBUtils.TSBDataEvent)Delegate.Combine(FOnData, value);
            }
            remove
            {
                FOnData = (SBUtils.TSBDataEvent)Delegate.Remove(FOnData, value);
            }
        }

        /** Event.
         * Description:\ 
         * Occurs when new TCP connection is opened.
         *
         * Add code to this event handler to perform actions that you want to happen when data connection is established.  
         */
        public event SBUtils.TSBOpenConnectionEvent OnOpenConnection
        {
            add
            {
                FOnOpenConnection = (SBUtils.TSBOpenConnectionEvent)Delegate.Combine(FOnOpenConnection, value);
            }
            remove
            {
                FOnOpenConnection = (SBUtils.TSBOpenConnectionEvent)Delegate.Remove(FOnOpenConnection, value);
            }
        }

        /** Event.
         * Description:\ 
         * Occurs when peer TLS certificate is received.
         *
         * The handler is called when the chain certificate is received by TElSSLServer and is ready to be checked.
         *
         * You can specify the result of validation via the Validity parameter.
         * To accept the certificate (skip further validation steps), set the parameter to
         * cvOk.
         *
         * To make TElSSLServer perform regular PKCS#7-based validation, set the parameter to
         * cvUntrustedRoot.If the chain is indeed PKCS#7-valid, the server will proceed with hash
         * calculation. Otherwise, the cvUntrustedRoot error will be raised. 
         *
         * To reject the certificate, specify any of the other validation results provided.
         * You may use the Reason field to specify validation error that will be reported to 
         * the client if the connection is dropped. By default, the 
         * CertificateValidate event is not fired. 
         */
        public event SBX509.TSBCertificateValidateEvent OnCertificateValidate
        {
            add
            {
                FOnCertificateValidate = (SBX509.TSBCertificateValidateEvent)Delegate.Combine(FOnCertificateValidate, value);
            }
            remove
            {
                FOnCertificateValidate = (SBX509.TSBCertificateValidateEvent)Delegate.Remove(FOnCertificateValidate, value);
            }
        }

        /** Event.
         * Description:\ 
         * Occurs when cipher suites are negotiated with the client
         * and the exchange begins.
         *
         * You may use this event to check what algorithms the particular connection is using.
         */
        public event SBTypes.TNotifyEvent OnCiphersNegotiated
        {
            add
            {
                FOnCiphersNegotiated = (SBTypes.TNotifyEvent)Delegate.Combine(FOnCiphersNegotiated, value);
            }
            remove
            {
                FOnCiphersNegotiated = (SBTypes.TNotifyEvent)Delegate.Remove(FOnCiphersNegotiated, value);
            }
        }

        /** Event.
         * Description:\ 
         * Occurs when the component reports a warning or error condition.
         *
         * Normally, the component closes the connection immediately after the client has closed 
         * it, so you may not want to insert your cleanup code into the error handler, use the 
         * OnCloseConnection event handler instead. 
         */
        public event SBUtils.TSBErrorEvent OnSSLError
        {
            add
            {
                FOnSSLError = (SBUtils.TSBErrorEvent)Delegate.Combine(FOnSSLError, value);
            }
            remove
            {
                FOnSSLError = (SBUtils.TSBErrorEvent)Delegate.Remove(FOnSSLError, value);
            }
        }

        /** Event.
         * Description:\ 
         * Occurs when the extensions from the client Hello message are received.
         *
         * Assign the event handler to notify your code that the extensions have been 
         * received and processed by the server, so you could examine them if necessary.
         */
        public event SBSSLCommon.TSBExtensionsReceivedEvent OnExtensionsReceived
        {
            add
            {
                FOnExtensionsReceived = (SBSSLCommon.TSBExtensionsReceivedEvent)Delegate.Combine(FOnExtensionsReceived, value);
            }
            remove
            {
                FOnExtensionsReceived = (SBSSLCommon.TSBExtensionsReceivedEvent)Delegate.Remove(FOnExtensionsReceived, value);
            }
        }

        /** Event.
         * Description:\ 
         * Occurs before the extensions are sent via the server Hello message.
         *
         * Assign the event handler to notify your code that the extensions are ready
         * to be sent, so you could modify or add your own extensions. 
         */
        public event SBSSLCommon.TSBExtensionsPreparedEvent OnExtensionsPrepared
        {
            add
            {
                FOnExtensionsPrepared = (SBSSLCommon.TSBExtensionsPreparedEvent)Delegate.Combine(FOnExtensionsPrepared, value);
            }
            remove
            {
                FOnExtensionsPrepared = (SBSSLCommon.TSBExtensionsPreparedEvent)Delegate.Remove(FOnExtensionsPrepared, value);
            }
        }

        /**	Event. 
         * Description:\ 
         * Occurs when the PSK key value is needed by the server.
         *
         * This event handler carries information on the identity used by the client when connecting to the server.
         * 
         * Sample usage:
         * <code>
         *  procedure KeyNeeded(Sender: TObject; Identity: Pointer; IdentityLength: integer; var Key; 
         *    var KeyLength: integer; var CipherSuite: TSBCipherSuite);
         * const 
         *  PSKIdentity: string = 'MyIdentity'; 
         *  KeyValue: string = 'MyPassword';
         * begin
         *   if CompareMem(Identity, @PSKIdentity[1], IdentityLength) then
         *   begin
         *     CipherSuite := TSBCipherSuite.TLS_RSA_PSK_WITH_3DES_EDE_CBC_SHA;
         *     CopyMem(Key, @KeyValue[1], KeyLength);
         *   end
         *   else
         *     KeyLength := 0;
         * end; 
         * </code>
         */
        public event SBSSLServer.TSBServerKeyNeededEvent OnKeyNeeded
        {
            add
            {
                FOnKeyNeeded = (SBSSLServer.TSBServerKeyNeededEvent)Delegate.Combine(FOnKeyNeeded, value);
            }
            remove
            {
                FOnKeyNeeded = (SBSSLServer.TSBServerKeyNeededEvent)Delegate.Remove(FOnKeyNeeded, value);
            }
        }

        /** Event.
         * Description:\ 
         * Occurs when the TCP connection is about to close.
         *
         * The CloseReason parameter indicates why the connection is being closed.
         */
        public event SBUtils.TSBCloseConnectionEvent OnCloseConnection
        {
            add
            {
                FOnCloseConnection = (SBUtils.TSBCloseConnectionEvent)Delegate.Combine(FOnCloseConnection, value);
            }
            remove
            {
                FOnCloseConnection = (SBUtils.TSBCloseConnectionEvent)Delegate.Remove(FOnCloseConnection, value);
            }
        }

        /** Event
         * Description:\ 
         * Occurs when session is renegotiated.
         *
         * This event handler is called when renegotiation has started.
         * 
         * You may use the Allow parameter to control whether to allow renegotiation.
         */
        public event SBSSLCommon.TSBRenegotiationStartEvent OnRenegotiationStart
        {
            add
            {
                FOnRenegotiationStart = (SBSSLCommon.TSBRenegotiationStartEvent)Delegate.Combine(FOnRenegotiationStart, value);
            }
            remove
            {
                FOnRenegotiationStart = (SBSSLCommon.TSBRenegotiationStartEvent)Delegate.Remove(FOnRenegotiationStart, value);
            }
        }

        /** Event.
         * Description:\ 
         * This event handler is fired after the client has retrieved external client certificates.
         *
         * 
         * If you require only certificates, which fit your additional criteria, you can refuse to send
         * the remainder by clearing TElMemoryCertStorage parameter. The certificates, which the client
         * will send, are thus limited to the ones that were present in the storage.
         *
         */
        public event SBSSLServer.TSBCertificateURLsEvent OnCertificateURLs
        {
            add
            {
                FOnCertificateURLs = (SBSSLServer.TSBCertificateURLsEvent)Delegate.Combine(FOnCertificateURLs, value);
            }
            remove
            {
                FOnCertificateURLs = (SBSSLServer.TSBCertificateURLsEvent)Delegate.Remove(FOnCertificateURLs, value);
            }
        }

        /** Event.
         * Description:\ 
         * Occurs when HTTP request headers are received.
         *
         * The request headers are encapsulated into the RequestInfo parameter of the type 
         * TElHTTPServerRequestParams. This parameter contains all the fields of the HTTP
         * request header.
         *
         * Inspect this parameter's contents and use it to control the server's behaviour if 
         * necessary: you can set the 'Accept' field to False to reject the request. 
         *
         */
        public event TSBHTTPRequestHeadersEvent OnRequestHeadersReceived
        {
            // All event accessors combine handlers. For ref-parameter events such as this one,
            // every handler sees the value left by the one before, so the last handler to write
            // Accept decides.
            add
            {
                FOnRequestHeadersReceived = (TSBHTTPRequestHeadersEvent)Delegate.Combine(FOnRequestHeadersReceived, value);
            }
            remove
            {
                FOnRequestHeadersReceived = (TSBHTTPRequestHeadersEvent)Delegate.Remove(FOnRequestHeadersReceived, value);
            }
        }

        /** Event.
         * Description:\ 
         * This event handler is called after the client has been authorized.
         *
         * Use this event handler to examine the HTTP request, and prepare an HTTP response. 
         * Inspect this parameter's contents and use it to control the server's behaviour if 
         * necessary: you can set the 'accept' field to False to reject the request. 
         *
         */
        public event TSBHTTPAfterAuthorizationEvent OnAfterAuthorization
        {
            add
            {
                FOnAfterAuthorization = (TSBHTTPAfterAuthorizationEvent)Delegate.Combine(FOnAfterAuthorization, value);
            }
            remove
            {
                FOnAfterAuthorization = (TSBHTTPAfterAuthorizationEvent)Delegate.Remove(FOnAfterAuthorization, value);
            }
        }

        /** Event.
         * Description:\ 
         * This event handler is called when the HTTP request body is read off the 
         * client socket.
         *
         * Use this event handler to examine the HTTP request, and prepare an HTTP response. 
         *
         */
        public event TSBHTTPRequestBodyEvent OnRequestBodyReceived
        {
            add
            {
                FOnRequestBodyReceived = (TSBHTTPRequestBodyEvent)Delegate.Combine(FOnRequestBodyReceived, value);
            }
            remove
            {
                FOnRequestBodyReceived = (TSBHTTPRequestBodyEvent)Delegate.Remove(FOnRequestBodyReceived, value);
            }
        }

        /** Event. 
         * Description:\ 
         * Occurs when the component needs to verify user information (username and password) 
         * while performing Digest authentication.
         *
         * Assign this event handler to verify the user username and password. If you do not assign
         * this event handler, an exception is raised when Digest authentication is attempted.
         * If the URI in the received request header and in the Digest Auth info in Authorization
         * don't match, the OnGetUserDigestAuthInfo event won't be raised. 
         *
         * Typically, you will simply compare the username and password against some database, but 
         * you may employ any logic you wish.
         *
         * Sample usage:
         * <code>
         * const
         *   PreconfiguredUsername : string = 'TestUser'; 
         *   PreconfiguredPassword : string = 'TestPassword';
         * procedure GetUserDigestAuthInfo(Sender: TObject; RequestInfo: TElHTTPRequestHeader; 
         *          Username: string; PasswordExpected: Boolean; var Password: string; var Accept: boolean);
         * begin
         *   if Username = PreconfiguredUsername then
         *   begin
         *     if PasswordExpected then
         *       Password := PreconfiguredPassword
         *     else
         *       Password := HashMD5(PreconfiguredUsername + ':' + Config.AuthRealm + ':' + PreconfiguredPassword);
         *     Accept := true;
         *   end;  
         * end; 
         * </code>
         */
        public event TSBGetUserDigestAuthInfoEvent OnGetUserDigestAuthInfo
        {
            add
            {
                FOnGetUserDigestAuthInfo = (TSBGetUserDigestAuthInfoEvent)Delegate.Combine(FOnGetUserDigestAuthInfo, value);
            }
            remove
            {
                FOnGetUserDigestAuthInfo = (TSBGetUserDigestAuthInfoEvent)Delegate.Remove(FOnGetUserDigestAuthInfo, value);
            }
        }

        /** Event. 
         * Description:\ 
         * Occurs when the component needs to verify user information (username and password) 
         * while performing Basic, web form or OAuth2 password authentication.
         *
         * Assign this event handler to verify the user username and password. If you do not assign
         * this event handler, an exception is raised when such authentication is attempted.
         *
         * Typically, you will simply compare the username and password against some database, but 
         * you may employ any logic you wish.
         */
        public event TSBVerifyUserAuthInfoEvent OnVerifyUserAuthInfo
        {
            add
            {
                FOnVerifyUserAuthInfo = (TSBVerifyUserAuthInfoEvent)Delegate.Combine(FOnVerifyUserAuthInfo, value);
            }
            remove
            {
                FOnVerifyUserAuthInfo = (TSBVerifyUserAuthInfoEvent)Delegate.Remove(FOnVerifyUserAuthInfo, value);
            }
        }

        /// <summary>
        /// Handlers receive FWSServer as Object.
        /// </summary>
        public event TSBHTTPBeforeWebSocketServerUsedEvent OnBeforeWebSocketServerUsed
        {
            add
            {
                FOnBeforeWebSocketServerUsed = (TSBHTTPBeforeWebSocketServerUsedEvent)Delegate.Combine(FOnBeforeWebSocketServerUsed, value);
            }
            remove
            {
                FOnBeforeWebSocketServerUsed = (TSBHTTPBeforeWebSocketServerUsedEvent)Delegate.Remove(FOnBeforeWebSocketServerUsed, value);
            }
        }

        /// <summary>
        /// Also receives FWSServer as Object, which handlers cast as needed.
        /// </summary>
        public event TSBHTTPWebSocketConnectionEstablishedEvent OnWebSocketConnectionEstablished
        {
            add
            {
                FOnWebSocketConnectionEstablished = (TSBHTTPWebSocketConnectionEstablishedEvent)Delegate.Combine(FOnWebSocketConnectionEstablished, value);
            }
            remove
            {
                FOnWebSocketConnectionEstablished = (TSBHTTPWebSocketConnectionEstablishedEvent)Delegate.Remove(FOnWebSocketConnectionEstablished, value);
            }
        }
    }
}
