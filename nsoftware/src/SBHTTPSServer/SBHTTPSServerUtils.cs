/*
 * Holds the state an HTTP server keeps for each request and each response, a user list that
 * produces HTTP user entries, and two server exception types. The request parameters carry the
 * parsed method, URL, version and transfer and compression flags, plus the authentication state
 * that IsAuthenticated combines with the attached session. The response parameters carry the
 * status line, header values and transfer choices, with chunked transfer and range support turned
 * on by default. The user list overrides the base collection's user factory so that new entries
 * are TElHTTPSUser objects, which FindHTTPSUser then casts back to that type.
 */
using System;

using SBUtils;
using SBUsers;
using SBHTTPSCommon;
using SBHTTPSConstants;
using SBSSLServer;

namespace SBHTTPSServer
{
	/// <summary>
	/// Per-request state; most flags are public only as getters, so code outside this class changes
	/// them through the protected internal fields.
	/// </summary>
	public class TElHTTPServerRequestParams : TElHTTPCustomRequestParams
	{
		protected internal string FAuthMethod;
		protected internal SBHTTPSConstants.TSBHTTPVersion FHTTPVersion;
		protected internal TSBHTTPMethod FMethod;
		protected internal string FMethodStr;
		protected internal string FCustomMethod;
		protected internal string FURL;
		protected internal long FContentReceived;
		protected internal bool FTransferEncSet;
		protected internal bool FInvalidTransferEnc;
		protected internal bool FChunked;
		protected internal bool FGZipped;
		protected internal bool FDeflated;
		protected internal bool FIdentity;
		protected internal bool FAcceptCompression;
		protected internal bool FAcceptChunked;
		protected internal bool FAcceptGZip;
		protected internal bool FAcceptDeflate;
		protected internal bool FPreferGzip;
		protected internal bool FAcceptIdentity;
		protected internal bool FExpects100Continue;
		protected internal bool FKeepAlive;
		protected internal bool FRequireAuth;
		protected internal bool FSkipAuth;
		protected internal bool FWebSocketRequest;
		protected internal bool FAuthenticated;
		protected internal TElHTTPSession FSession;
		protected internal bool FRequireOAuth2;

		/// <summary>
		/// Fields not set here keep the language default, so every other flag starts false and the
		/// method and version start at their enum's zero value.
		/// </summary>
		public TElHTTPServerRequestParams() : base()
		{
			FURL = "";
			FCustomMethod = "";
			FWebSocketRequest = false;
			FSession = null;
			FRequireOAuth2 = false;
			FSkipAuth = false;
			FAuthenticated = false;
		}

		/// <summary>
		/// The string fields are reset before the base Destroy runs.
		/// </summary>
		public override void Destroy()
		{
			FURL = "";
			FCustomMethod = "";
			base.Destroy();
		}

		/// <summary>
		/// Decides whether the request may proceed. SkipAuth overrides everything else; otherwise
		/// RequireAuth is met either by the request's own Authenticated flag or by an authenticated
		/// session.
		/// </summary>
		public bool IsAuthenticated()
		{
			TElHTTPServerRequestParams self = this;

			// FSkipAuth is true on this path, so this always returns true, even when RequireOAuth2
			// is set.
			if (FSkipAuth)
				return FSkipAuth;

			// Example: with RequireAuth true, Authenticated false and a session whose
			// Authenticated is true, the result is true. With RequireAuth false the result is true
			// whatever the session holds. The null check keeps a request with no session from
			// dereferencing FSession.
			bool result = (self.RequireAuth && FAuthenticated) || (self.RequireAuth && FSession != null && FSession.Authenticated) || !self.RequireAuth;
			// OAuth2 is checked only after the basic test passes. When RequireOAuth2 is set, a
			// request with no session attached fails the OAuth2 check.
			if (result && FRequireOAuth2)
			{
				// Example: with RequireAuth false, RequireOAuth2 true and no session, the result
				// changes from true to false.
				result = result && FSession != null && FSession.OAuth2Authenticated;
			}

			return result;
		}
		public string CustomMethod 
		{
			get { return FCustomMethod; }
			set { FCustomMethod = value; }
}

		public bool Expects100Continue 
		{
			get { return FExpects100Continue; }
			set { FExpects100Continue = value; }
}

		public SBHTTPSConstants.TSBHTTPVersion HTTPVersion 
		{
			get { return FHTTPVersion; }
			set { FHTTPVersion = value; }
}

		public bool KeepAlive 
		{
			get { return FKeepAlive; }
			set { FKeepAlive = value; }
}

		public TSBHTTPMethod Method 
		{
			get { return FMethod; }
			set { FMethod = value; }
}

		public string URL 
		{
			get { return FURL; }
			set { FURL = value; }
}

		/// <summary>
		/// Read-only here; the value is written through FChunked, and the Accept and Prefer getters
		/// below follow the same pattern.
		/// </summary>
		public bool Chunked
		{
			get { return FChunked; }
		}

		public bool PreferGzip
		{
			get { return FPreferGzip; }
		}

		public bool AcceptGZip
		{
			get { return FAcceptGZip; }
		}

		public bool AcceptDeflate
		{
			get { return FAcceptDeflate; }
		}

		public bool AcceptChunked
		{
			get { return FAcceptChunked; }
		}

		public bool AcceptIdentity
		{
			get { return FAcceptIdentity; }
		}

		/// <summary>
		/// Read-only; FAuthMethod is not set in this class, so it stays null until other code
		/// writes the field.
		/// </summary>
		public string AuthMethod 
		{
			get { return FAuthMethod; }
		}

		public bool RequireAuth 
		{
			get { return FRequireAuth; }
			set { FRequireAuth = value; }
		}

		public bool Authenticated 
		{
			get { return FAuthenticated; }
			set { FAuthenticated = value; }
		}

		public bool WebSocketRequest
		{
			get { return FWebSocketRequest; }
		}

		/// <summary>
		/// The session is stored as a reference and is not released by Destroy.
		/// </summary>
		public TElHTTPSession Session
		{
			get { return FSession; }
			set { FSession = value; }
		}

		public bool RequireOAuth2
		{
			get { return FRequireOAuth2; }
			set { FRequireOAuth2 = value; }
		}

		public bool SkipAuth
		{
			get { return FSkipAuth; }
			set { FSkipAuth = value; }
		}
	}

	/// <summary>
	/// Per-response state; FContentType used below comes from the TElHTTPParams base class.
	/// </summary>
	public class TElHTTPServerResponseParams : TElHTTPParams
	{
		/// <summary>
		/// These fields have no property in this class and are reached only through their protected
		/// internal access.
		/// </summary>
		protected internal bool FRealKeepAlive;
		protected internal bool FRealChunked;
		protected internal bool FRealCompressed;
		protected internal bool FGZipped;
		protected internal bool FDeflated;
        protected internal bool FPreferGzip;

		protected internal int FCompLevel;

		protected internal SBHTTPSConstants.TSBHTTPVersion FHTTPVersion;

		protected internal bool FAcceptRanges;

		protected internal string FLocation;
		protected internal int FStatusCode;
		protected internal bool FUseKeepAlive;
		protected internal string FServer;
		protected internal DateTime FExpires;

		protected internal bool FUseCompression;
		protected internal bool FUseChunkedTransfer;

		protected internal DateTime FLastModified;

		protected internal string FReasonPhrase;

		protected internal bool FWebSocketResponse;


		public TElHTTPServerResponseParams() : base()
		{
			// new DateTime(0) is zero ticks, the same value as DateTime.MinValue.
			FLastModified = new System.DateTime(0);
			FExpires = new System.DateTime(0);
			// Chunked transfer and range support start on, and compression starts off because
			// FUseCompression keeps its default of false.
			FUseChunkedTransfer = true;
			FAcceptRanges = true;
			FCompLevel = -1;
			FLocation = "";
			FContentType = "";
			FServer = "";
			FReasonPhrase = "";
			FWebSocketResponse = false;
		}

		/// <summary>
		/// Clears the string fields, including the inherited content type, before the base Destroy.
		/// </summary>
		public override void Destroy()
		{
			FLocation = "";
			FContentType = "";
			FServer = "";
			FReasonPhrase = "";
			base.Destroy();
		}

		public bool AcceptRanges 
		{
			get { return FAcceptRanges; }
			set { FAcceptRanges = value; }
		}

		public string Location 
		{
			get { return FLocation; }
			set { FLocation = value; }
		}

		public int StatusCode 
		{
			get { return FStatusCode; }
			set { FStatusCode = value; }
		}

		public DateTime Expires 
		{
			get { return FExpires; }
			set { FExpires = value; }
		}

		public DateTime LastModified
		{
			get { return FLastModified; }
			set { FLastModified = value; }
		}

		public string ReasonPhrase 
		{
			get { return FReasonPhrase; }
			set { FReasonPhrase = value; }
		}

		public string Server 
		{
			get { return FServer; }
			set { FServer = value; }
		}

		public bool UseChunkedTransfer 
		{
			get { return FUseChunkedTransfer; }
			set { FUseChunkedTransfer = value; }
		}

		public bool UseCompression 
		{
			get { return FUseCompression; }
			set { FUseCompression = value; }
		}

        /// <summary>
        /// Returns whatever was stored, starting from the -1 set in the constructor; no range check
        /// is applied here.
        /// </summary>
        public int CompressionLevel
        {
            get { return FCompLevel; }
            set { FCompLevel = value; }
        }

		public bool UseKeepAlive 
		{
			get { return FUseKeepAlive; }
			set { FUseKeepAlive = value; }
		}

		public bool WebSocketResponse
		{
			get { return FWebSocketResponse; }
			set { FWebSocketResponse = value; }
		}
	}

	/// <summary>
	/// The Owner object is kept in FOwner rather than passed to the base constructor, which
	/// receives null.
	/// </summary>
	public class TElHTTPSUsers : TElUsers
	{
		protected internal object FOwner;
		protected internal string FAuthRealm;

		/// <summary>
		/// The base collection calls this factory to create a new user, so its entries are
		/// TElHTTPSUser objects with an empty name.
		/// </summary>
		protected internal override TElCustomUser DoCreateNewUser()
		{
			TElCustomUser instance = new TElHTTPSUser("");
			return instance;
		}


		public TElHTTPSUsers(object Owner) : base(null)
		{
			FOwner = Owner;
			// The realm starts as a fixed string literal and can be replaced through AuthRealm.
			FAuthRealm = "ZalreNo";
		}

		/// <summary>
		/// Releases the realm string and drops the owner reference before the base Destroy.
		/// </summary>
		public override void Destroy()
		{
			SBUtils.__Global.ReleaseString(ref FAuthRealm);
			FOwner = null;
			base.Destroy();
		}

		/// <summary>
		/// Returns null both when no user has that name and when the match is some other
		/// TElCustomUser type, because the is test fails for null and for other types.
		/// </summary>
		public TElHTTPSUser FindHTTPSUser(string UserName)
        {
			TElHTTPSUsers self = this;

			TElCustomUser usr = self.FindUser(UserName);
            TElHTTPSUser result;
            if (usr is TElHTTPSUser)
            {
                result = (usr as TElHTTPSUser);
            }
            else
            {
                result = null;
            }
            return result;
        }

		/// <summary>
		/// Copies a universal user into a new TElHTTPSUser and adds it. The salt and stored
		/// password go through SetHashedPassword, and the HA1 value is copied directly into the
		/// field.
		/// </summary>
		public override void AddUniversalUser(TElUniversalUser User)
		{
			TElHTTPSUsers self = this;

			TElHTTPSUser sub = new TElHTTPSUser(User.Name);
			sub.SetHashedPassword(User.Salt, User.Password);
			sub.FPasswordHA1 = User.PasswordHA1;
			self.AddUser(sub);
		}

		public string AuthRealm 
		{
			get { return FAuthRealm; }
			set { FAuthRealm = value; }
		}
	}

	/// <summary>
	/// Error class for server-related errors.
	/// </summary>
	public class EElHTTPSServerError : SBBaseClasses.EZalreNoError
	{
		/// <summary>
		/// Creates the exception without the error code.
		/// </summary>
		/// <param name="AMessage">A descriptive message.</param>
		public EElHTTPSServerError(string AMessage) : base(AMessage)
		{ 
		}

		/// <summary>
		/// Creates the exception with the specified error code.
		/// </summary>
		/// <param name="AErrorCode">The error code.</param>
		/// <param name="AMessage">A descriptive message.</param>
		public EElHTTPSServerError(int AErrorCode, string AMessage) : base(AErrorCode, AMessage)
		{

		}
	}


	/// <summary>
	/// Error class for simple server-related errors.
	/// </summary>
	public class EElSimpleHTTPSServerError : SBSSLServer.EElSimpleSSLServerError
	{
		/// <summary>
		/// Creates the exception without the error code.
		/// </summary>
		/// <param name="AMessage">A descriptive message.</param>
		public EElSimpleHTTPSServerError(string AMessage) : base(AMessage)
		{
		}
	}
}
