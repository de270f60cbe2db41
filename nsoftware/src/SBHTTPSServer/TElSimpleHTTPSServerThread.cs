/*
 * Serves one client connection of the simple HTTPS server. It builds a TElHTTPSServer transport,
 * copies the owning TElSimpleHTTPSServer's TLS and authentication settings onto it, and subscribes
 * this thread's handlers. For each request, DoRequestHeadersReceived resets the per-request state
 * and opens a temporary body stream, which DoData fills. ProcessRequest then runs, either at once
 * for a bodiless request or from DoRequestBodyReceived. It calls the owner's OnRequest handler,
 * picks a response body from what the handler set (or from the owner's file lookup, or a 404), and
 * sends headers and data. Once a WebSocket connection is established, HTTP body setters throw and
 * WebSocket frames are forwarded to owner events instead.
 */
using System;
using SBUtils;
using SBStrUtils;
using SBHTTPServer;
using SBHTTPSUtils;
using SBRandom;
#pragma warning disable 1591
namespace SBHTTPSServer
{
		public class TElSimpleHTTPSServerThread : SBSSLServer.TElSimpleSSLServerThread
	{
		/// <summary>
		/// Created by CreateTransport. Setup configures it and ProcessRequest sends through it, so
		/// CreateTransport must run before either.
		/// </summary>
		private TElHTTPSServer FServer;
		/// <summary>
		/// Stays null until DoWebSocketConnectionEstablished stores the server. Whether it is null
		/// is the whole test behind IsWebSocket.
		/// </summary>
		protected internal SBWebSocketServer.TElWebSocketServer FWSServer;
		/// <summary>
		/// Holds the request body for the current request: a MemoryStream when the owner has no
		/// TempDir, otherwise a file under TempDir. It is recreated per request and released once
		/// the handler returns.
		/// </summary>
		protected internal System.IO.Stream FTempStream;
		/// <summary>
		/// Empty for a memory-backed body. Otherwise it is the file that ReleaseTempStream deletes.
		/// </summary>
		protected internal string FTempFileName;
		/// <summary>
		/// CreateDataStream checks the response sources in this order: bytes, string, file, stream.
		/// The first one that is set becomes the body.
		/// </summary>
		protected internal byte[] FResponseBytes;
		protected internal string FResponseString;
		protected internal string FResponseFile;
		protected internal System.IO.Stream FResponseStream;
		protected internal string FResponseContentType;
		/// <summary>
		/// The stream actually sent as the response body. CreateDataStream builds it and
		/// ProcessRequest frees it when FCloseStream is true.
		/// </summary>
		protected internal System.IO.Stream FDataStream;
		protected internal string FUsername;
		/// <summary>
		/// Tells ProcessRequest whether to free FDataStream after sending. Streams created here set
		/// it true; SetResponseStream takes it from the caller.
		/// </summary>
		protected internal bool FCloseStream;
		protected internal string FRequestFilter;
		/// <summary>
		/// Reset to 200 per request. It is copied into the response after the handler returns,
		/// unless an error path overwrites it.
		/// </summary>
		protected internal int FResponseStatusCode;
		protected internal TElHTTPServerRequestParams FCurrentRequest;
		protected internal TElHTTPServerResponseParams FCurrentResponse;
		
		/// <summary>
		/// Uses an "as" cast, so it returns null if the owner is another kind of server. Callers
		/// dereference the result without checking.
		/// </summary>
		private TElSimpleHTTPSServer GetOwner()
		{
			TElSimpleHTTPSServer result = FOwner as TElSimpleHTTPSServer;
			return result;
		}
		
		/// <summary>
		/// Appends each received body chunk to the temporary stream after the base handling. A null
		/// buffer writes zero bytes.
		/// </summary>
		protected internal override void DoData(System.Object Sender, byte[] Buffer)
		{
			base.DoData(Sender, Buffer);
			FTempStream.Write(Buffer, 0, (Buffer != null) ? ((System.Array)Buffer).Length : ((int)0));
		}
		
		/// <summary>
		/// Runs once per request, including each request on a keep-alive connection, so it clears
		/// every response field left over from the previous request.
		/// </summary>
		protected internal void DoRequestHeadersReceived(System.Object Sender, TElHTTPServerRequestParams RequestInfo, ref bool Accepted)
		{
			FCurrentRequest = RequestInfo;
			// A URL starting with "/" is kept as is. An absolute URL is reduced to its path part,
			// and a bare "/" is replaced by the owner's HomePage.
			FCurrentRequest.URL = URLExtractPath(FCurrentRequest.URL);
			if (FCurrentRequest.URL == "/")
			{
				FCurrentRequest.URL = GetOwner().HomePage;
			}
			FResponseString = SBStrUtils.__Global.EmptyString;
			FResponseFile = SBStrUtils.__Global.EmptyString;
			FResponseBytes = SBUtils.__Global.EmptyArray();
			FResponseStream = null;
			FResponseContentType = SBStrUtils.__Global.EmptyString;
			FResponseStatusCode = 200;
			FDataStream = null;
			// The old temp stream and its file are released before a fresh one is created, so a
			// body from the previous keep-alive request is never mixed into this one.
			ReleaseTempStream();
			CreateTempStream();
			FCurrentResponse = new TElHTTPServerResponseParams();
			// The response starts from the owner's transfer and compression settings, with
			// keep-alive mirroring what the client asked for.
			FCurrentResponse.UseKeepAlive = FCurrentRequest.KeepAlive;
			FCurrentResponse.UseChunkedTransfer = GetOwner().UseChunkedTransfer;
			FCurrentResponse.UseCompression = GetOwner().UseCompression;
			FCurrentResponse.CompressionLevel = GetOwner().CompressionLevel;
			FCurrentResponse.StatusCode = 200;
			// Only an authenticated request with no body (ContentLength <= 0 and not chunked) that
			// is not a WebSocket upgrade is processed here. For example, a GET with ContentLength
			// 0 runs now, while a POST with ContentLength 12 waits for DoRequestBodyReceived.
			if (RequestInfo.IsAuthenticated() && FCurrentRequest.ContentLength <= 0 && !FCurrentRequest.Chunked && !FCurrentRequest.WebSocketRequest)
			{
				ProcessRequest();
			}
		}
		
		/// <summary>
		/// By the time this runs, DoData has written the full body into FTempStream, so
		/// ProcessRequest can rewind it and hand it to the handler.
		/// </summary>
		protected internal void DoRequestBodyReceived(System.Object Sender, TElHTTPServerRequestParams RequestInfo)
		{
			if (RequestInfo.IsAuthenticated())
			{
				ProcessRequest();
			}
		}
		
		/// <summary>
		/// Accept starts true only when the user exists and the password is valid. The owner's
		/// OnAuthAttempt may then flip it either way. The username is recorded only if the final
		/// answer is accept.
		/// </summary>
		protected internal void DoVerifyUserAuthInfo(System.Object Sender, TElHTTPServerRequestParams ReqParams, SBHTTPSCommon.TSBHTTPAuthMechanism AuthMechanism, string Username, string AuthInfo, ref bool Accept)
		{
			TElHTTPSUser LHTTPSUser = GetOwner().Users.FindHTTPSUser(Username);
			Accept = LHTTPSUser != null && LHTTPSUser.IsValidPassword(AuthInfo);
			if (GetOwner().FOnAuthAttempt != null)
			{
				GetOwner().FOnAuthAttempt(this, this.ThreadId, Username, AuthInfo, ref Accept);
			}
			if (Accept)
			{
				FUsername = Username;
			}
		}
		
		/// <summary>
		/// Supplies the stored digest hash for a user rather than checking a password, so a request
		/// that expects a password is refused outright.
		/// </summary>
		protected internal void DoGetDigestAuthInfo(System.Object Sender, TElHTTPServerRequestParams ReqParams, string Username, bool PasswordExpected, ref string AuthInfo, ref bool Accept)
		{
			if (PasswordExpected)
			{
				Accept = false;
				return ;
			}
			// Here the user only has to exist. The owner's OnAuthAttempt can still overrule the
			// answer.
			var LHTTPSUser = GetOwner().Users.FindHTTPSUser(Username);
			Accept = LHTTPSUser != null;
			if (GetOwner().FOnAuthAttempt != null)
			{
				GetOwner().FOnAuthAttempt(this, this.ThreadId, Username, AuthInfo, ref Accept);
			}
			if (Accept)
			{
				// If the handler accepts a user missing from the list, AuthInfo keeps whatever
				// value the handler left in it. On rejection it is cleared.
				AuthInfo = (LHTTPSUser != null) ? LHTTPSUser.PasswordHA1 : AuthInfo;
				FUsername = Username;
			}
			else
			{
				AuthInfo = "";
			}
		}
		
		/// <summary>
		/// Wires WebSocket frame events to the forwarders below. Setup subscribes this only when
		/// the owner allows WebSockets.
		/// </summary>
		protected internal void DoBeforeWebSocketServerUsed(System.Object Sender, SBWebSocketServer.TElWebSocketServer WSServer)
		{
			WSServer.OnTextData += DoWebSocketTextData;
			WSServer.OnBinaryData += DoWebSocketBinaryData;
			WSServer.OnPong += DoWebSocketPong;
			WSServer.OnCloseConnection += DoWebSocketCloseConnection;
		}
		
		/// <summary>
		/// Storing the server switches the thread into WebSocket mode. IsWebSocket turns true, the
		/// HTTP body setters throw, the SendWS methods work, and Close goes to the WebSocket
		/// server.
		/// </summary>
		protected internal void DoWebSocketConnectionEstablished(System.Object Sender, SBWebSocketServer.TElWebSocketServer WSServer)
		{
			FWSServer = WSServer;
		}
		
		/// <summary>
		/// This and the following handlers forward WebSocket events to the owner's events, adding
		/// ThreadId so the handler can tell connections apart. Nothing happens when no owner event
		/// is assigned.
		/// </summary>
		protected internal void DoWebSocketPong(System.Object Sender)
		{
			if (GetOwner().FOnWebSocketPong != null)
			{
				GetOwner().FOnWebSocketPong(this, this.ThreadId);
			}
		}
		
		protected internal void DoWebSocketCloseConnection(System.Object Sender, bool Remote, int CloseDescription)
		{
			if (GetOwner().FOnWebSocketCloseConnection != null)
			{
				GetOwner().FOnWebSocketCloseConnection(this, this.ThreadId, Remote, CloseDescription);
			}
		}
		
		protected internal void DoWebSocketTextData(System.Object Sender, string Text, bool Last)
		{
			if (GetOwner().FOnWebSocketTextData != null)
			{
				GetOwner().FOnWebSocketTextData(this, this.ThreadId, Text, Last);
			}
		}
		
		protected internal void DoWebSocketBinaryData(System.Object Sender, byte[] Buffer, bool Last)
		{
			if (GetOwner().FOnWebSocketBinaryData != null)
			{
				GetOwner().FOnWebSocketBinaryData(this, this.ThreadId, Buffer, Last);
			}
		}
		
		/// <summary>
		/// Runs one request to completion: handler, body selection, header and data sending, stream
		/// cleanup and, without keep-alive, closing the connection.
		/// </summary>
		protected internal void ProcessRequest()
		{
			bool LHandled;
			bool LUseKeepAlive;
			LHandled = false;
			// Keep-alive is read before the handler runs. Whether the connection closes at the end
			// depends on this captured value, not on later changes to Response.UseKeepAlive.
			LUseKeepAlive = FCurrentResponse.UseKeepAlive;
			// Rewinds the body that DoData wrote, so the handler reads it from the start.
			FTempStream.Position = 0;
			// The handler runs only if one is assigned and either custom requests are allowed or
			// the method is neither MKCOL nor SEARCH. Every other case, including a missing
			// handler, becomes a 405 that counts as handled.
			if (GetOwner().FOnRequest != null && (GetOwner().AllowCustomRequests || (FCurrentRequest.Method != SBHTTPCommon.THTTPMethod.htmMKCOL && FCurrentRequest.Method != SBHTTPCommon.THTTPMethod.htmSEARCH)))
			{
				GetOwner().FOnRequest(this, this.ThreadId, FCurrentRequest, FCurrentResponse, ref LHandled);
			}
			else
			{
				SetErrorStatusCode(405);
				LHandled = true;
			}
			// The request body is released right after the handler, so the body accessors are only
			// usable while the handler runs.
			ReleaseTempStream();
			FCurrentResponse.StatusCode = FResponseStatusCode;
			FCurrentResponse.ContentType = FResponseContentType;
			// When the handler did not mark the request handled, CreateDataStream asks the owner
			// to open a file for the URL.
			CreateDataStream(LHandled);
			if (FDataStream == null)
			{
				// A null stream means nothing was found. SetErrorStatusCode puts the reason phrase
				// into FResponseString, and the second call, now with Handled true, sends that
				// phrase as the body.
				SetErrorStatusCode(404);
				LHandled = true;
				CreateDataStream(LHandled);
			}
			try
			{
				try
				{
					// Reading Length throws for streams that don't support it. The catch falls
					// back to chunked transfer with ContentLength -1, so the body can still be
					// sent without a known size.
					if (!FCurrentResponse.UseChunkedTransfer)
					{
						FCurrentResponse.ContentLength = FDataStream.Length;
					}
				}
				catch (System.Exception)
				{
					FCurrentResponse.UseChunkedTransfer = true;
					FCurrentResponse.ContentLength = -1;
				}
				FServer.SendResponseHeaders(FCurrentRequest, FCurrentResponse);
				try
				{
					FServer.SendResponseData(FDataStream);
				}
				finally
				{
					// ResponseComplete runs even if sending the data throws.
					FServer.ResponseComplete();
				}
			}
			finally
			{
				// A stream passed to SetResponseStream with CloseStream false is left open for its
				// owner. Every stream created here is freed.
				if (FCloseStream)
				{
					System.Object tempRefParam2 = FDataStream;
					SBUtils.__Global.FreeAndNil(ref tempRefParam2);
					FDataStream = (System.IO.Stream) tempRefParam2;
				}
			}
			// Without keep-alive, both the HTTP layer and the socket are closed after the
			// response.
			if (!LUseKeepAlive)
			{
				FServer.Close(false);
				FSocket.Close(false);
			}
		}
		
		/// <summary>
		/// A URL starting with "/" is returned unchanged. Anything else, including null or empty,
		/// goes through ParseURL and only its path part is kept.
		/// </summary>
		protected internal string URLExtractPath(string URL)
		{
			string Result = null;
			string LSchemeName = null;
			string LUserName = null;
			string LPassword = null;
			string LHost = null;
			ushort LPort = 0;
			string LPath = null;
			string LRequest = null;
			string LAnchor = null;
			if (URL != null && URL.Length > 0 && URL[0] == '/')
			{
				Result = URL;
			}
			else
			{
				SBStrUtils.__Global.ParseURL(URL, true, ref LSchemeName, ref LUserName, ref LPassword, ref LHost, ref LPort, ref LPath, ref LRequest, ref LAnchor);
				Result = LPath;
			}
			return Result;
		}
		
		protected internal void FileDelete(string FileName)
		{
			// Errors from the deletion are swallowed, so a file that cannot be removed doesn't
			// abort request handling.
			try
			{
				System.IO.File.Delete(FTempFileName);
			}
			catch (System.Exception)
			{
			}
		}
		
		private void ReleaseTempStream()
		{
			// The stream is freed before the file is deleted, because the FileStream holds the
			// file open without allowing deletion.
			if (FTempStream != null)
			{
				System.Object tempRefParam = FTempStream;
				SBUtils.__Global.FreeAndNil(ref tempRefParam);
				FTempStream = (System.IO.Stream) tempRefParam;
			}
			if (!SBStrUtils.__Global.StringIsEmpty(FTempFileName))
			{
				FileDelete(FTempFileName);
				// Clearing the name keeps a later call from trying to delete the file again.
				SBUtils.__Global.ReleaseString(ref FTempFileName);
			}
		}
		
		protected internal void CreateTempStream()
		{
			// With no TempDir set, the body is kept in memory. Otherwise it goes to a file named
			// TempDir + "SBB" + 20 random characters, created or truncated, writable here and
			// readable by others.
			if (SBStrUtils.__Global.StringIsEmpty(GetOwner().TempDir))
			{
				FTempFileName = SBStrUtils.__Global.EmptyString;
				FTempStream = new System.IO.MemoryStream();
			}
			else
			{
				FTempFileName = GetOwner().AppendSlash(GetOwner().TempDir) + "SBB" + SBRandom.__Global.SBRndString(20);
				FTempStream = new System.IO.FileStream(FTempFileName, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite, System.IO.FileShare.Read);
			}
		}
		
		/// <summary>
		/// With Handled true, the body comes from the first source set: bytes, then string, then
		/// file, then stream, else an empty stream. For example, if the handler calls both
		/// SetResponseString("hi") and SetResponseStream(s, ...), "hi" is sent and s is not.
		/// </summary>
		protected internal void CreateDataStream(bool Handled)
		{
			if (Handled)
			{
				if ((this.FResponseBytes != null && ((System.Array)this.FResponseBytes).Length > 0))
				{
					FDataStream = new System.IO.MemoryStream();
					FCloseStream = true;
					FDataStream.Write(FResponseBytes, 0, (FResponseBytes != null) ? ((System.Array)FResponseBytes).Length : ((int)0));
					FDataStream.Position = 0;
				}
				else if (!SBStrUtils.__Global.StringIsEmpty(FResponseString))
				{
					FDataStream = new System.IO.MemoryStream();
					FCloseStream = true;
					// The string is sent as its UTF-8 bytes, and the buffer is released once
					// copied into the stream.
					var LBuf = SBStrUtils.__Global.StrToUTF8(FResponseString);
					FDataStream.Write(LBuf, 0, (LBuf != null) ? ((System.Array)LBuf).Length : ((int)0));
					FDataStream.Position = 0;
					SBUtils.__Global.ReleaseArray(ref LBuf);
				}
				else if (!SBStrUtils.__Global.StringIsEmpty(FResponseFile))
				{
					// A missing or unreadable file throws here, before any response headers are
					// sent.
					FDataStream = new System.IO.FileStream(FResponseFile, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
					FCloseStream = true;
				}
				else if (FResponseStream != null)
				{
					// The caller's stream is used as is. FCloseStream keeps the value
					// SetResponseStream gave it.
					FDataStream = FResponseStream;
				}
				else
				{
					FDataStream = new System.IO.MemoryStream();
					FCloseStream = true;
				}
			}
			else
			{
				// A null from the owner's OpenFileStream leads ProcessRequest to the 404 path.
				FDataStream = GetOwner().OpenFileStream(this.ThreadId, FCurrentRequest.URL);
				FCloseStream = true;
			}
		}
		
		/// <summary>
		/// Turns off chunking and compression, so the short error body goes out with a plain
		/// length. It sets the status on both the response and FResponseStatusCode, and uses the
		/// default reason phrase for the code as the body.
		/// </summary>
		protected internal void SetErrorStatusCode(int StatusCode)
		{
			FCurrentResponse.UseChunkedTransfer = false;
			FCurrentResponse.UseCompression = false;
			FCurrentResponse.StatusCode = StatusCode;
			FResponseStatusCode = StatusCode;
			FResponseString = __Global.GetDefaultReasonPhrase(StatusCode);
		}
		
		/// <summary>
		/// Copies every owner setting onto the SSL server control and the HTTPS server, then
		/// subscribes this thread's handlers to the server events.
		/// </summary>
		protected internal override void Setup()
		{
			SBSSLServer.TElSSLServer LServerControl = FServer.GetControl() as SBSSLServer.TElSSLServer;
			LServerControl.ClientAuthentication = GetOwner().ClientAuthentication;
			LServerControl.AuthenticationLevel = GetOwner().AuthenticationLevel;
			LServerControl.ForceCertificateChain = GetOwner().ForceCertificateChain;
			LServerControl.IgnoreServerNameExtension = GetOwner().IgnoreServerNameExtension;
			LServerControl.AllowPSKOnly = GetOwner().AllowPSKOnly;
			LServerControl.ForceFullAuthWithPSK = GetOwner().ForceFullAuthWithPSK;
			LServerControl.SessionTicketLifetime = GetOwner().SessionTicketLifetime;
			LServerControl.KeyStorage = GetOwner().KeyStorage;
			LServerControl.SessionPool = GetOwner().SessionPool;
			LServerControl.OnlyWithExtendedMasterSecret = GetOwner().OnlyWithExtendedMasterSecret;
			LServerControl.Configure(GetOwner().Configuration);
			LServerControl.Extensions.Assign(GetOwner().Extensions);
			// Copies indexed settings from the owner: the short-indexed entries 0 to 241, curve
			// entries 1 to 30, and three point-format entries.
			for (int I = 0; I <= 241; I++)
			{
				LServerControl[(short) I] = GetOwner()[(short) I];
			}
			for (int I = 1; I <= 30; I++)
			{
				LServerControl[I] = GetOwner().get_ECCurves(I);
			}
			for (int I = 0; I <= 2; I++)
			{
				LServerControl.set_ECPoints(I, GetOwner().get_ECPoints(I));
			}
			LServerControl.ECCurveType = GetOwner().ECCurveType;
			// Curve entries 29 and 30, already copied by the loop above, are then forced off, so
			// the owner's values for them do not take effect.
			LServerControl[29] = false;
			LServerControl[30] = false;
			FServer.SSLMode = GetOwner().UseTLS;
			FServer.CertStorage = GetOwner().CertStorage;
			FServer.ClientCertStorage = GetOwner().ClientCertStorage;
			FServer.SSLVersions = GetOwner().Versions;
			FServer.SSLOptions = GetOwner().Options;
			FServer.RenegotiationAttackPreventionMode = GetOwner().RenegotiationAttackPreventionMode;
			FServer.AuthBasic = GetOwner().AuthBasic;
			FServer.AuthDigest = GetOwner().AuthDigest;
			FServer.AuthRealm = GetOwner().AuthRealm;
			FServer.AuthDigestExpire = GetOwner().AuthDigestExpire;
			FServer.AllowOptionsResponseWithoutAuth = GetOwner().AllowOptionsResponseWithoutAuth;
			FServer.SRPCredentialStore = GetOwner().SRPCredentialStore;
			FServer.OnGetSrpDb += DoGetSrpDb;
			FServer.OnSend += DoSrvSend;
			FServer.OnReceive += DoSrvReceive;
			FServer.OnOpenConnection += DoSrvOpen;
			FServer.OnCloseConnection += DoSrvClose;
			FServer.OnData += DoData;
			FServer.OnSSLError += DoSSLError;
			FServer.OnCertificateValidate += DoCertificateValidate;
			FServer.OnCiphersNegotiated += DoCiphersNegotiated;
			FServer.OnExtensionsReceived += DoExtensionsReceived;
			FServer.OnExtensionsPrepared += DoExtensionsPrepared;
			FServer.OnKeyNeeded += DoKeyNeeded;
			FServer.OnRenegotiationStart += DoRenegotiationStart;
			FServer.OnCertificateURLs += DoCertificateURLs;
			FServer.OnRequestHeadersReceived += DoRequestHeadersReceived;
			FServer.OnRequestBodyReceived += DoRequestBodyReceived;
			FServer.OnGetUserDigestAuthInfo += DoGetDigestAuthInfo;
			FServer.OnVerifyUserAuthInfo += DoVerifyUserAuthInfo;
			// Without these subscriptions FWSServer never gets set, and the connection stays in
			// HTTP mode.
			if (GetOwner().AllowWebSockets)
			{
				FServer.OnBeforeWebSocketServerUsed += DoBeforeWebSocketServerUsed;
				FServer.OnWebSocketConnectionEstablished += DoWebSocketConnectionEstablished;
			}
		}
		
		/// <summary>
		/// Creates the transport the base class drives. Setup, GetSSLServer and ProcessRequest all
		/// use the FServer stored here.
		/// </summary>
		protected internal override SBBaseClasses.TElTransportControlBase CreateTransport()
		{
			FServer = new TElHTTPSServer();
			SBBaseClasses.TElTransportControlBase result = FServer;
			return result;
		}
		
		protected internal override SBSSLServer.TElSSLServer GetSSLServer()
		{
			// Returns null before CreateTransport has run.
			SBSSLServer.TElSSLServer result = (FServer != null) ? FServer.SSLServer : (SBSSLServer.TElSSLServer)null;
			return result;
		}
		
		/// <summary>
		/// Indicates if the current session is a WebSocket session.
		/// </summary>
		public bool GetIsWebSocket()
		{
			bool result = FWSServer != null;
			return result;
		}
		
		public TElSimpleHTTPSServerThread() : base()
		{
			// A new thread starts in HTTP mode with no authenticated user and no filter.
			FWSServer = null;
			FUsername = SBStrUtils.__Global.EmptyString;
			FRequestFilter = SBStrUtils.__Global.EmptyString;
		}
		
		/// <summary>
		/// Returns a stream containing the request entity body.
		/// </summary>
		public System.IO.Stream GetRequestStream()
		{
			if (IsWebSocket)
			{
				throw new EElSimpleHTTPSServerError("The method can not be invoked in WebSockets mode");
			}
			// Returned as is. ProcessRequest rewinds it before the handler runs, and it is
			// released after the handler returns.
			var result = FTempStream;
			return result;
		}
		
		/// <summary>
		/// Returns the request entity body as a byte array.
		/// </summary>
		public byte[] GetRequestBytes()
		{
			if (IsWebSocket)
			{
				throw new EElSimpleHTTPSServerError("The method can not be invoked in WebSockets mode");
			}
			// The stream is rewound before and after reading, so repeated calls, and
			// GetRequestStream afterwards, start from the beginning.
			FTempStream.Position = 0;
			byte[] Result = null;
			SBUtils.__Global.SetLength(ref Result, (int) FTempStream.Length);
			FTempStream.Read(Result, 0, (Result != null) ? ((System.Array)Result).Length : ((int)0));
			FTempStream.Position = 0;
			return Result;
		}
		
		/// <summary>
		/// Returns the request entity body as a string.
		/// </summary>
		public string GetRequestString()
		{
			if (IsWebSocket)
			{
				throw new EElSimpleHTTPSServerError("The method can not be invoked in WebSockets mode");
			}
			// Decodes the body bytes as UTF-8, then releases the temporary buffer.
			var LBuf = GetRequestBytes();
			string Result = SBStrUtils.__Global.UTF8ToStr(LBuf);
			SBUtils.__Global.ReleaseArray(ref LBuf);
			return Result;
		}
		
		/// <summary>
		/// Returns a request header value.
		/// </summary>
		/// <param name="Header">Header name.</param>
		public string GetRequestHeader(string Header)
		{
			// An empty name returns the raw header block. Known names, matched without regard to
			// case, come from parsed fields: numbers as decimal text and dates through
			// DateTimeToUTCTime. "custom" and "cookies" return the text of those lists, and any
			// other name is looked up among the custom headers. For example, "Content-Length" with
			// a 12-byte body gives "12".
			string Result = SBStrUtils.__Global.EmptyString;
			if (SBStrUtils.__Global.StringIsEmpty(Header))
			{
				Result = Request.RawHeaders;
			}
			else if (SBStrUtils.__Global.StringEquals(SBStrUtils.__Global.StringToLower(Header), "content-length"))
			{
				Result = SBStrUtils.__Global.IntToStr(Request.ContentLength);
			}
			else if (SBStrUtils.__Global.StringEquals(SBStrUtils.__Global.StringToLower(Header), "content-range-start"))
			{
				Result = SBStrUtils.__Global.IntToStr(Request.ContentRangeStart);
			}
			else if (SBStrUtils.__Global.StringEquals(SBStrUtils.__Global.StringToLower(Header), "content-range-end"))
			{
				Result = SBStrUtils.__Global.IntToStr(Request.ContentRangeEnd);
			}
			else if (SBStrUtils.__Global.StringEquals(SBStrUtils.__Global.StringToLower(Header), "content-range-fullsize"))
			{
				Result = SBStrUtils.__Global.IntToStr(Request.ContentRangeFullSize);
			}
			else if (SBStrUtils.__Global.StringEquals(SBStrUtils.__Global.StringToLower(Header), "content-type"))
			{
				Result = Request.ContentType;
			}
			else if (SBStrUtils.__Global.StringEquals(SBStrUtils.__Global.StringToLower(Header), "custom"))
			{
				Result = Request.CustomHeaders.Text;
			}
			else if (SBStrUtils.__Global.StringEquals(SBStrUtils.__Global.StringToLower(Header), "cookies"))
			{
				Result = Request.Cookies.Text;
			}
			else if (SBStrUtils.__Global.StringEquals(SBStrUtils.__Global.StringToLower(Header), "date"))
			{
				Result = SBUtils.__Global.DateTimeToUTCTime(Request.Date, true);
			}
			else if (SBStrUtils.__Global.StringEquals(SBStrUtils.__Global.StringToLower(Header), "accept"))
			{
				Result = Request.Accept;
			}
			else if (SBStrUtils.__Global.StringEquals(SBStrUtils.__Global.StringToLower(Header), "accept-charset"))
			{
				Result = Request.AcceptCharset;
			}
			else if (SBStrUtils.__Global.StringEquals(SBStrUtils.__Global.StringToLower(Header), "accept-language"))
			{
				Result = Request.AcceptLanguage;
			}
			else if (SBStrUtils.__Global.StringEquals(SBStrUtils.__Global.StringToLower(Header), "authorization"))
			{
				Result = Request.Authorization;
			}
			else if (SBStrUtils.__Global.StringEquals(SBStrUtils.__Global.StringToLower(Header), "connection"))
			{
				Result = Request.Connection;
			}
			else if (SBStrUtils.__Global.StringEquals(SBStrUtils.__Global.StringToLower(Header), "if-match"))
			{
				Result = Request.IfMatch;
			}
			else if (SBStrUtils.__Global.StringEquals(SBStrUtils.__Global.StringToLower(Header), "if-modified-since"))
			{
				Result = SBUtils.__Global.DateTimeToUTCTime(Request.IfModifiedSince, true);
			}
			else if (SBStrUtils.__Global.StringEquals(SBStrUtils.__Global.StringToLower(Header), "if-none-match"))
			{
				Result = Request.IfNoneMatch;
			}
			else if (SBStrUtils.__Global.StringEquals(SBStrUtils.__Global.StringToLower(Header), "if-unmodified-since"))
			{
				Result = SBUtils.__Global.DateTimeToUTCTime(Request.IfUnmodifiedSince, true);
			}
			else if (SBStrUtils.__Global.StringEquals(SBStrUtils.__Global.StringToLower(Header), "from"))
			{
				Result = Request.From;
			}
			else if (SBStrUtils.__Global.StringEquals(SBStrUtils.__Global.StringToLower(Header), "referer"))
			{
				Result = Request.Referer;
			}
			else if (SBStrUtils.__Global.StringEquals(SBStrUtils.__Global.StringToLower(Header), "user-agent"))
			{
				Result = Request.UserAgent;
			}
			else if (SBStrUtils.__Global.StringEquals(SBStrUtils.__Global.StringToLower(Header), "host"))
			{
				Result = Request.Host;
			}
			else
			{
				Result = SBHTTPSCommon.TElHTTPUtils.GetHeaderByName(Request.CustomHeaders, Header);
			}
			return Result;
		}
		
		/// <summary>
		/// Sets a custom response header value.
		/// </summary>
		/// <param name="Header">Header name.</param>
		/// <param name="Value">Header value.</param>
		public bool SetResponseHeader(string Header, string Value)
        {
            // Known names set typed response fields. The result is false only when a date, expires
            // or last-modified value fails to parse, and then that field is left unchanged.
            DateTime LDate = new DateTime();
			bool Result = true;
			if (SBStrUtils.__Global.StringEquals(SBStrUtils.__Global.StringToLower(Header), "content-range-start"))
			{
				Response.ContentRangeStart = SBStrUtils.__Global.StrToInt64(Value);
			}
			else if (SBStrUtils.__Global.StringEquals(SBStrUtils.__Global.StringToLower(Header), "content-range-end"))
			{
				Response.ContentRangeEnd = SBStrUtils.__Global.StrToInt64(Value);
			}
			else if (SBStrUtils.__Global.StringEquals(SBStrUtils.__Global.StringToLower(Header), "content-range-fullsize"))
			{
				Response.ContentRangeFullSize = SBStrUtils.__Global.StrToInt64(Value);
			}
			else if (SBStrUtils.__Global.StringEquals(SBStrUtils.__Global.StringToLower(Header), "cookies"))
			{
				Response.Cookies.Text = Value;
			}
			else if (SBStrUtils.__Global.StringEquals(SBStrUtils.__Global.StringToLower(Header), "location"))
			{
				Response.Location = Value;
			}
			else if (SBStrUtils.__Global.StringEquals(SBStrUtils.__Global.StringToLower(Header), "accept-ranges"))
			{
				// Accept-Ranges becomes true only for the value "bytes", in any case.
				Response.AcceptRanges = SBStrUtils.__Global.StringEquals(SBStrUtils.__Global.StringToLower(Value), "bytes");
			}
			else if (SBStrUtils.__Global.StringEquals(SBStrUtils.__Global.StringToLower(Header), "server"))
			{
				Response.Server = Value;
			}
			else if (SBStrUtils.__Global.StringEquals(SBStrUtils.__Global.StringToLower(Header), "date"))
			{
				Result = SBUtils.__Global.DateStrToDate(Value, ref LDate);
				if (Result)
				{
					Response.Date = LDate;
				}
			}
			else if (SBStrUtils.__Global.StringEquals(SBStrUtils.__Global.StringToLower(Header), "expires"))
			{
				Result = SBUtils.__Global.DateStrToDate(Value, ref LDate);
				if (Result)
				{
					Response.Expires = LDate;
				}
			}
			else if (SBStrUtils.__Global.StringEquals(SBStrUtils.__Global.StringToLower(Header), "last-modified"))
			{
				Result = SBUtils.__Global.DateStrToDate(Value, ref LDate);
				if (Result)
				{
					Response.LastModified = LDate;
				}
			}
			else
			{
				// Any other name is appended as a "Name: Value" line, so ("X-Id", "7") adds "X-Id:
				// 7". Setting the same name twice adds a second line.
				Response.CustomHeaders.Add(Header + ": " + Value);
			}
			return Result;
		}
		
		/// <summary>
		/// Sets the response from a string.
		/// </summary>
		/// <param name="Data">String containing the response data.</param>
		/// <param name="ContentType">MIME type.</param>
		public void SetResponseString(string Data, string ContentType)
		{
			if (IsWebSocket)
			{
				throw new EElSimpleHTTPSServerError("The method can not be invoked in WebSockets mode");
			}
			// Only sent if no response bytes were set, because CreateDataStream prefers bytes over
			// the string.
			FResponseString = Data;
			FResponseContentType = ContentType;
		}
		
		/// <summary>
		/// Takes the response from the specified file.
		/// </summary>
		/// <param name="FilePath">Path to the file.</param>
		/// <param name="ContentType">MIME type.</param>
		public void SetResponseFile(string FilePath, string ContentType)
		{
			if (IsWebSocket)
			{
				throw new EElSimpleHTTPSServerError("The method can not be invoked in WebSockets mode");
			}
			// The file is opened only in ProcessRequest, after the handler returns, and only if no
			// bytes or string were set.
			FResponseFile = FilePath;
			FResponseContentType = ContentType;
		}
		
		/// <summary>
		/// Sets the response from a byte array.
		/// </summary>
		/// <param name="Data">Array containing the response data.</param>
		/// <param name="ContentType">MIME type.</param>
		public void SetResponseBytes(byte[] Data, string ContentType)
		{
			if (IsWebSocket)
			{
				throw new EElSimpleHTTPSServerError("The method can not be invoked in WebSockets mode");
			}
			FResponseBytes = SBStrUtils.__Global.SBCopy(Data);
			FResponseContentType = ContentType;
		}
		
		/// <summary>
		/// Sets the response from a stream.
		/// </summary>
		/// <param name="Data">Stream containing the response data.</param>
		/// <param name="CloseStream">If True, stream will be closed after the response is sent.</param>
		/// <param name="ContentType">MIME type.</param>
		public void SetResponseStream(System.IO.Stream Data, bool CloseStream, string ContentType)
		{
			if (IsWebSocket)
			{
				throw new EElSimpleHTTPSServerError("The method can not be invoked in WebSockets mode");
			}
			FResponseStream = Data;
			// With CloseStream true, ProcessRequest frees the stream after sending. With false,
			// the caller keeps ownership.
			FCloseStream = CloseStream;
			FResponseContentType = ContentType;
		}
		
		/// <summary>
		/// Sets the response status code.
		/// </summary>
		/// <param name="StatusCode">Status code.</param>
		public void SetResponseStatus(int StatusCode)
		{
			if (IsWebSocket)
			{
				throw new EElSimpleHTTPSServerError("The method can not be invoked in WebSockets mode");
			}
			// Copied into the response after the handler returns. A 405 or 404 error path replaces
			// it.
			FResponseStatusCode = StatusCode;
		}
		
		/// <summary>
		/// Sets the filtering mask for requested files.
		/// </summary>
		/// <param name="Filter"><para>Filtering mask in form 
		/// CONTROLLER:ACTION[===EQUAL_TO] [CONTROLLER:ACTION[===EQUAL_TO]] [CONTROLLER:ACTION[===EQUAL_TO]] [CONTROLLER:ACTION[===EQUAL_TO]].
		/// </para>
		/// <para>If set to empty or nil, no filtering is performed</para></param>
		public void SetRequestFilter(string Filter)
		{
			if (IsWebSocket)
			{
				throw new EElSimpleHTTPSServerError("The method can not be invoked in WebSockets mode");
			}
			// Only stored here; RequestFilter returns it.
			FRequestFilter = Filter;
		}
		
		/// <summary>
		/// Sends a WebSockets data message fragment.
		/// </summary>
		public void SendWSData(byte[] Buf)
		{
			// These senders need an established WebSocket connection and throw otherwise.
			if (!IsWebSocket)
			{
				throw new EElSimpleHTTPSServerError("The method can be invoked only in WebSockets mode");
			}
			FWSServer.SendData(Buf);
		}
		
		/// <summary>
		/// Sends a WebSockets text message fragment.
		/// </summary>
		public void SendWSText(string Text)
		{
			if (!IsWebSocket)
			{
				throw new EElSimpleHTTPSServerError("The method can be invoked only in WebSockets mode");
			}
			FWSServer.SendText(Text);
		}
		
		/// <summary>
		/// Sends a WebSockets Ping message.
		/// </summary>
		public void SendWSPing()
		{
			if (!IsWebSocket)
			{
				throw new EElSimpleHTTPSServerError("The method can be invoked only in WebSockets mode");
			}
			FWSServer.Ping();
		}
		
		/// <summary>
		/// In WebSocket mode only the WebSocket server is closed, with the same Silent flag.
		/// Otherwise the base class closes the connection.
		/// </summary>
		public override void Close(bool Silent)
		{
			if (IsWebSocket)
			{
				FWSServer.Close(Silent);
			}
			else
			{
				base.Close(Silent);
			}
		}
		/// <summary>
		/// Provides access to the connection info and request headers.
		/// </summary>
		public TElHTTPServerRequestParams Request
		{
			get
			{
				return this.FCurrentRequest;
			}
		}
		
		/// <summary>
		/// Provides access to the response parameters and response headers.
		/// </summary>
		public TElHTTPServerResponseParams Response
		{
			get
			{
				return this.FCurrentResponse;
			}
		}
		
		/// <summary>
		/// Returns the login name of the user being authenticated.
		/// </summary>
		public string Username
		{
			get
			{
				return this.FUsername;
			}
		}
		
		/// <summary>
		/// Returns the request filter mask in form 
		/// CONTROLLER:ACTION[===EQUAL_TO] [CONTROLLER:ACTION[===EQUAL_TO]] [CONTROLLER:ACTION[===EQUAL_TO]] [CONTROLLER:ACTION[===EQUAL_TO]].
		/// </summary>
		public string RequestFilter
		{
			get
			{
				return this.FRequestFilter;
			}
		}
		
		/// <summary>
		/// Returns the HTTPS server that processes the current request.
		/// </summary>
		public TElHTTPSServer HTTPSServer
		{
			get
			{
				return this.FServer;
			}
		}
		
		/// <summary>
		/// Indicates if the current session is a WebSocket session.
		/// </summary>
		public bool IsWebSocket
		{
			get
			{
				return this.GetIsWebSocket();
			}
		}
	}
}
