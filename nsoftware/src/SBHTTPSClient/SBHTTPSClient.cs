/*
 * Implements an HTTP and HTTPS client on top of the SSL client base class. The public calls (Get,
 * Head, Options, Delete, Trace, Post, Put, PostWebForm and CustomRequest) queue the request body
 * in FDataStreams and pass a numeric method code to PerformRequest. PerformRequest repeats
 * InitBeforeSending, InitiateRequest, Open and PerformExchange for as long as redirects or
 * authentication challenges set FDoReconnect. PerformExchange sends the queued streams in
 * SendBufferSize pieces and polls the socket; HandleIncomingData parses the response head and
 * passes the body through ProcessDataBlock's transfer and content decoders to HandleReadyData.
 * Per-request state lives in shared instance fields, so the reset methods must run before each
 * attempt; StartWS runs the same machinery on a second client to perform a WebSocket upgrade.
 */
using System;
using System.IO;
using System.Text;
using SBBaseClasses;
using SBLists;
using SBSimpleSSL;
using SBTypes;
using SBWebSocketClient;
using SBCookieMgr;
using SBHTTPSConstants;
using SBHTTPSCommon;
using SBStreams;
using SBSocket;
using SBStringList;
using SBDumper;

namespace SBHTTPSClient
{
    [PopulateAsyncMethodsAttribute(true)]
    public partial class TElHTTPSClient : TElCustomSimpleSSLClient
	{
		/// <summary>
		/// Verb text sent on the request line when the method code is 0. Each CustomRequest
		/// overload sets it, and ComposeRequest reads it instead of the command table.
		/// </summary>
		protected internal string FCustomRequestMethod;
		/// <summary>
		/// Holds received bytes that have not been consumed yet. HandleIncomingData appends every
		/// incoming block; after the head is parsed, the bytes before FContentStart are cut off,
		/// and ProcessDataBlock then empties the buffer as it decodes.
		/// </summary>
		protected internal byte[] FBuffer;

		/// <summary>
		/// HTTP version written on the request line. HTTP 1.0 also changes the keep-alive choice in
		/// SetUpHeaders.
		/// </summary>
		protected internal TSBHTTPVersion FVersion;

		/// <summary>
		/// User-set request values that SetUpHeaders turns into headers. A ContentLength of -1
		/// means no length was given.
		/// </summary>
		protected internal TElHTTPRequestParams FRequestParameters;
		/// <summary>
		/// Header lines of the request being built. SetUpHeaders clears and refills this list, then
		/// ComposeRequest inserts the request line at index 0 and the Cookie line at index 1.
		/// </summary>
		protected internal TElStringList FRequestHeaders;
		/// <summary>
		/// Header lines of the latest response. InitBeforeSending clears them before each attempt.
		/// </summary>
		protected internal TElStringList FResponseHeaders;
		/// <summary>
		/// Extra cookie strings from the caller. AGetRequestCookies appends each one to the Cookie
		/// header, after the cookie manager's cookies and the request parameter cookies.
		/// </summary>
		protected internal TElStringList FRequestCookies;
		/// <summary>
		/// Cookies received in the current response. DoCookie adds them, and InitBeforeSending
		/// clears them before each attempt.
		/// </summary>
		protected internal TElStringList FResponseCookies;

		protected internal string FHTTPProxyHost;
		protected internal int FHTTPProxyPort;
		protected internal string FHTTPProxyUsername;
		protected internal string FHTTPProxyPassword;
		/// <summary>
		/// Proxy authentication mode. In this file, value 1 adds a Basic Proxy-Authorization
		/// header, value 2 is handled together with Digest challenges and value 3 together with
		/// NTLM challenges.
		/// </summary>
		protected internal int FHTTPProxyAuthentication;
		/// <summary>
		/// Extra headers meant only for the proxy. GetWebTunnelSettings copies them into the tunnel
		/// setup.
		/// </summary>
		protected internal TElStringList FHTTPProxyRequestHeaders;

		protected internal bool FUseHTTPProxy;
		/// <summary>
		/// True when the URL scheme is https or wss. InitiateRequest sets it. When a proxy is used,
		/// it decides between a tunnel through GetWebTunnelSettings and a plain request that
		/// carries the full URL.
		/// </summary>
		protected internal bool FUseEncryption;

		protected internal TSBHTTPVersion FServerVersion;
		/// <summary>
		/// Status code of the latest parsed response head. Interim 1xx codes other than 101 and 102
		/// make HandleIncomingData parse a new head.
		/// </summary>
		protected internal int FServerStatusCode;
		protected internal string FServerReasonPhrase;
		/// <summary>
		/// True once a final response head has been parsed. While it is false, incoming bytes are
		/// treated as header text.
		/// </summary>
		protected internal bool FHeaderParsed;
		/// <summary>
		/// Offset in FBuffer where the body begins. The header parser sets it, and
		/// HandleIncomingData uses it to strip the head.
		/// </summary>
		protected internal int   FContentStart;
		/// <summary>
		/// Length of the response body, or -1 when the length is not known. The end-of-document
		/// check compares it against FPassedLength.
		/// </summary>
		protected internal long FContentLength;
		protected internal DateTime FDate;

		protected internal TElCustomSAMLAdapter FSAMLAdapter;
		protected internal bool FUseCompression;
		/// <summary>
		/// Decoder for gzip or deflate body content. It runs after all transfer encodings have been
		/// removed.
		/// </summary>
		protected internal TElHTTPCompressedProcessor FRespCompressedProcessor;
		/// <summary>
		/// Decoder for gzip or deflate when these appear inside Transfer-Encoding rather than
		/// Content-Encoding.
		/// </summary>
		protected internal TElHTTPCompressedProcessor FRespTransCompressedProcessor;
		/// <summary>
		/// Compressor for the outgoing body. InitBeforeSending configures it when UseCompression is
		/// on and RequestCompressionLevel is above zero.
		/// </summary>
		protected internal TElHTTPCompressedProcessor FRequCompressedProcessor;

		/// <summary>
		/// Transfer encodings of the current response, in header order. DoDocumentEnd frees the
		/// list, so each response starts without one.
		/// </summary>
		protected internal TElStringList FTransferEncodings;
		protected internal byte[][] FTransferEncodingStates;
		protected internal bool FIgnoreUnknownTransferEncodings;

		/// <summary>
		/// When true, the body comes from the OnDynamicDataNeeded event instead of preset streams.
		/// PerformRequest clears it when it ends.
		/// </summary>
		protected internal bool FReadUsingEvent;
		protected internal bool FChunked;
		/// <summary>
		/// True when the request body is sent with chunked transfer coding. InitiateRequest decides
		/// this for each attempt.
		/// </summary>
		protected internal bool FChunkedReq;
		protected internal TElHTTPChunkedProcessor FReqChunkedProcessor;
		protected internal TElHTTPChunkedProcessor FRespChunkedProcessor;
		protected internal TSBHTTPKeepAlivePolicy FKeepAlivePolicy;
		/// <summary>
		/// Whether the connection is expected to stay open after this response. SetUpHeaders sets
		/// it from the policy, and PerformRequest closes the connection when it is false.
		/// </summary>
		protected internal bool FCurrentKeepAlive;
		/// <summary>
		/// Ends PerformExchange's loop. HandleIncomingData sets it when the response is complete,
		/// or when a no-body status is seen.
		/// </summary>
		protected internal bool FEndOfDocument;
		protected internal bool FFatalIOError;

		/// <summary>
		/// Host and port of the last exchange. InitiateRequest closes a kept-alive connection when
		/// the next target differs.
		/// </summary>
		protected internal string FPrevHost;
		protected internal ushort FPrevPort;

		protected internal bool FNTLMAuth;
		protected internal bool FForceNTLMAuth;
		protected internal bool FDigestAuth;
		/// <summary>
		/// Counters for NTLM, Digest and Basic challenge rounds. HandleIncomingData uses them to
		/// limit retries and resets them when a document completes.
		/// </summary>
		protected internal int FNTLMStep;
		protected internal int FDigestStep;
		protected internal int FBasicStep;

		/// <summary>
		/// Backing lists for AuthorizationRequest and ProxyAuthRequest. ResetAuth clears both.
		/// </summary>
		protected internal TElStringList FDoAuthor;
		protected internal TElStringList FPDoAuthor;
		/// <summary>
		/// Preferred authentication schemes. The constructor adds NTLM and then Digest.
		/// </summary>
		protected internal TElStringList FAuthPrefs;
		protected internal bool FInAuth;
		/// <summary>
		/// Set while an authentication round is still pending. During such a round, InitiateRequest
		/// sends a zero-length body, and PerformExchange stops sending after the request head.
		/// </summary>
		protected internal bool FMoreAuth;
		/// <summary>
		/// Suppresses delivery of a response body, for challenge responses and for statuses that
		/// carry no body.
		/// </summary>
		protected internal bool FSkipData;

		protected internal bool FUseOAuth2;

		/// <summary>
		/// Set when a redirect must resend a request body. Finished streams are then kept, so
		/// ReturnSentStreams can rewind and requeue them.
		/// </summary>
		protected internal bool FIntoDataRedirection;

		/// <summary>
		/// Stage of the current exchange. In csResponse, PerformExchange waits up to 200 ms for
		/// data instead of polling without waiting.
		/// </summary>
		protected internal TSBHTTPClientConnStage FConnStage;

		protected internal string FTargetHost;
		protected internal int    FTargetPort;
		/// <summary>
		/// Original URL of the request. It is passed to redirection handlers and SAML parameters.
		/// </summary>
		protected internal string FURL;
		protected internal string FURLBase;
		protected internal string FURLBase2;

		/// <summary>
		/// Streams still to send, with the request head at index 0. Finished streams move to
		/// FSentStreams.
		/// </summary>
		protected internal TSBObjectList FDataStreams;
		protected internal TSBObjectList FSentStreams;

		/// <summary>
		/// Size of the send buffer in bytes. The default is 4194304, and only positive values are
		/// accepted.
		/// </summary>
		protected internal int FSendBufferSize;

		/// <summary>
		/// Target of a redirect that has been accepted. When it is not empty, PerformRequest uses
		/// it instead of the caller's URL on the next pass.
		/// </summary>
		protected internal string FRelocationURL;
		protected internal int FRelocationCount;
		/// <summary>
		/// Upper limit for FRelocationCount. A value of -1 means no limit.
		/// </summary>
		protected internal int FMaxRedirections;
		/// <summary>
		/// Raw body bytes that ProcessDataBlock has consumed from FBuffer. When FContentLength is
		/// known, the two are compared to detect the end of the body.
		/// </summary>
		protected internal long FPassedLength;
		/// <summary>
		/// True between DoDocumentBegin and DoDocumentEnd, so the end event fires only for a
		/// document that began.
		/// </summary>
		protected internal bool FDocumentStarted;

		protected internal TNotifyEvent FOnDocumentBegin;
		protected internal TNotifyEvent FOnDocumentEnd;

		/// <summary>
		/// Method code of the current request. The public wrappers pass 0 for custom, 1 for Get, 2
		/// for Post, 3 for Head, 4 for Options, 5 for Delete, 6 for Trace and 7 for Put.
		/// </summary>
		protected internal int FRequestMethod;
		/// <summary>
		/// Compression level for the request body. Zero or less turns request compression off.
		/// </summary>
		protected internal int FRequestCompressionLevel;
		protected internal bool FRequestCompressionGZip;

		protected internal Stream FOutputStream;

		protected internal SBUtils.TSBDataEvent FOnData;
		protected internal TSBHTTPHeadersEvent FOnReceivingHeaders;
		protected internal TSBHTTPHeadersEvent FOnPreparedHeaders;
		protected internal TSBHTTPRedirectionEvent FOnRedirection;
		protected internal TSBHTTPCookieEvent FOnCookie;
		protected internal TSBProgressEvent FOnProgress;
		protected internal SBUtils.TSBDataEvent FOnSendData;
		protected internal TSBHTTPDynamicDataNeededEvent FOnDynamicDataNeeded;

		protected internal TSBHTTPUnsupportedTransferEncoding FOnUnsupportedTransferEncoding;

		/// <summary>
		/// Set when the exchange must be repeated because of a redirect or an authentication
		/// challenge. PerformRequest's loop runs again while it is true.
		/// </summary>
		protected internal bool FDoReconnect;

		protected internal byte[] FDelimiter;

		/// <summary>
		/// Byte counters reported through OnProgress. FToUpload is -1 when the body is chunked and
		/// its size is unknown.
		/// </summary>
		protected internal long FToUpload;
		protected internal long FDownloaded;
		protected internal long FUploaded;

		/// <summary>
		/// Credentials taken from the URL, or from RequestParameters when the URL has none. They
		/// are used for Basic authorization.
		/// </summary>
		protected internal string FCurUsername;
		protected internal string FCurPassword;

		protected internal bool FUse100Continue;
		/// <summary>
		/// FUsing100Continue is set when an Expect header was sent, and F100ContinueReceived is set
		/// once status 100 arrives. PerformExchange waits on these before sending the rest of the
		/// body.
		/// </summary>
		protected internal bool FUsing100Continue;
		protected internal bool F100ContinueReceived;

		protected internal bool FSuppressRedirectionContent;
		protected internal bool FAllowHashSignInURL;

		protected internal bool FSSLEnabled;

		/// <summary>
		/// Set once any bytes have been sent in this attempt. It blocks the silent retry in
		/// PerformRequest.
		/// </summary>
		protected internal bool FDataSentInRequest;

		protected internal TElCookieManager FCookieManager;
		protected internal TSBHTTPBeforeWebSocketClientUsedEvent FOnBeforeWebSocketClientUsed;
		protected internal TSBHTTPWebSocketConnectionEstablishedEvent FOnWebSocketConnectionEstablished;

		/// <summary>
		/// Multipart reader list; SetOutputStream and Destroy free it.
		/// </summary>
		protected internal TElHTTPMultipartReaderList FMultipartResponse;
		protected internal bool FParseResponse;
		
		/// <summary>
		/// Runs one request to completion and returns the final status code. A reused connection
		/// that fails before any byte is sent gets one more try, and redirects and authentication
		/// rounds loop through InitiateRequest and PerformExchange. It throws when no response head
		/// is obtained.
		/// </summary>
		protected internal int PerformRequest(int Method, string URL)
		{
			// Logging calls are guarded by the dumper level check, so nothing is formatted when
			// dumping is off.
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "PerformRequest", "Method: " + Method.ToString());
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "PerformRequest", "URL: " + URL);
			}
			
			// Throws EElLicenseError when a key is set but neither package 11 nor package 12 is
			// included. This happens before any connection state changes.
			SBUtils.__Global.CheckLicenseKey();
            if (SBUtils.__Global.SwSLicenseKeySet() && !SBUtils.__Global.SwSPackageIncluded(11) && !SBUtils.__Global.SwSPackageIncluded(12))
                throw new EElLicenseError("Your ZalreNo license key doesn't enable the requested functionality. Please check if you have a license for the components that you are trying to use.");

			SBRandom.__Global.SBRndSeed(SBUtils.__Global.EmptyArray());
			FDocumentStarted = false;
			// Clears relocation and 100-continue state along with the per-exchange fields, so a
			// new call starts its redirect count at zero.
			ResetConnectionComplete();
			ResetAuth();
			string req;
			int result;
			int exchangeResult;
			bool isOpen;
			// Allows only one silent retry per call, however many redirects follow.
			bool retried = false;

			FRequestMethod = Method;
			bool fatalError = false;
			try
			{
				try
				{
					do
					{
						// -1 stays as the result when no head is parsed, and the code after the
						// loop turns that into an exception.
						result = -1;
						if (!SBStrUtils.__Global.StringIsEmpty(FRelocationURL))
							req = FRelocationURL;
						else
							req = SBStrUtils.__Global.StringTrim(URL);

						// The zero timeout makes this a poll, so stray bytes from a kept-alive
						// connection are not read as the next response.
						if (Active && FSocket.CanReceive(0))
							// server has sent us something between requests
							CloseWithoutReport();

						// InitBeforeSending clears everything left from the previous response
						// and prepares the request compressor. InitiateRequest then builds the
						// headers and queues the request head.
						InitBeforeSending();
						InitiateRequest(FRequestMethod, req);
						// Records whether the connection was reused. Only a reused connection
						// qualifies for the retry below.
						isOpen = Active;
						// Cleared before the exchange, so only the handlers that run during this
						// attempt can ask for another pass.
						FDoReconnect = false;
						if (!Active)
						{
							try
							{
								Open();
							}
							catch (EElSSLClientConnectionLostError conclos)
							{
								if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone)
								{
									SBDumper.__Global.Dumper.WriteException(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "PerformRequest", conclos);
								}
								Close(true);
								fatalError = true;
								// fatalError stops the outer catch from closing the connection a
								// second time.
								throw new EElHTTPSConnectionShutdownError(100353, "Connection failed due to error %d", conclos.ErrorCode);
							}
							catch (EElSimpleSSLClientError sslerr)
							{
								if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone)
								{
									SBDumper.__Global.Dumper.WriteException(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "PerformRequest", sslerr);
								}
								Close(true);
								fatalError = true;
								string mes;
								// Picks a certificate-specific message when the SSL error code is
								// a validation failure; the error code is passed on in both cases.
								if (SBSSLCommon.__Global.IsCertificateValidationError(sslerr.ErrorCode))
								{
									mes = "TLS certificate validation failed: error %d; the connection will be terminated";
								}
								else
								{
									mes = "Connection failed due to error %d";
								}
								throw new EElHTTPSConnectionShutdownError(100353, mes, sslerr.ErrorCode);
							}
						}

						// The connection is open at this point, so the exchange starts in the
						// request stage. The current target is remembered for the host check in
						// the next InitiateRequest.
						FConnStage = TSBHTTPClientConnStage.csRequest;
						FPrevHost = FTargetHost;
						FPrevPort = (ushort)FTargetPort;
						// Returns 0 when the response finished, or an error code when the
						// connection failed before the response was complete.
						exchangeResult = PerformExchange();
						if (exchangeResult != 0)
						{
							// A retry only makes sense when a kept-alive connection died before
							// any byte of this request was written.
							if (isOpen && !retried && !FDataSentInRequest)
							{
								retried = true;
								ResetConnectionPartial();
								// The lost connection disposed the body streams, so only a request
								// without a body (not POST, PUT or custom) is sent again.
								FDoReconnect = FRequestMethod != 2 && FRequestMethod != 7 && FRequestMethod != 0;
								continue;
							}
							else
								break;
						}

						// A parsed head yields the status code, even when the connection then
						// dropped during the body.
						if (FHeaderParsed)
							result = FServerStatusCode;

						// Closes a non-keep-alive connection. A pending reconnect keeps the
						// redirect count, so the limit is still enforced, while a finished request
						// clears everything.
						if (!FCurrentKeepAlive && Active)
							Close(false);
						else if (FDoReconnect)
							ResetConnectionPartial();
						else
							ResetConnectionComplete();

						// A SAML adapter may change FDoReconnect, FRelocationURL or the method
						// through ApplySAMLParams, and so may start another pass of the loop.
						if (FSAMLAdapter != null)
						{
							TElHTTPSClientParams Params = new TElHTTPSClientParams();
							try
							{
								CreateSAMLParams(Params);
								FSAMLAdapter.HandlePerformExchange(Params);
								ApplySAMLParams(Params);
							}
							finally
							{
								object obj = Params;
								SBUtils.__Global.FreeAndNil(ref obj);
								Params = (TElHTTPSClientParams)obj;
							}
						}
					}
					while (FDoReconnect);

					// No final status was obtained. The exchange error code is reported if there
					// was one; otherwise a generic shutdown error is raised.
					if (result == -1)
					{
						if (exchangeResult != 0)
							throw new EElSSLClientConnectionLostError(100363, "Connection lost due to error %d", exchangeResult);
						else
							throw new EElHTTPSConnectionShutdownError(100363, "Connection lost due to error %d", 100354);
					}
				}
				finally
				{
					// Body streams are freed on every path. FreeDataStreams only frees wrappers
					// that are still queued.
					FreeDataStreams();
					FReadUsingEvent = false;
					req = "";
				}
			}
			catch (Exception)
			{
				// Closes the connection on unexpected errors, so the next call starts on a fresh
				// socket.
				if (!fatalError)
					Close(true);
				throw;
			}

			return result;
		}

		/// <summary>
		/// Hook that PerformExchange calls once the whole request has been written. Its body is
		/// empty here.
		/// </summary>
		protected internal void DataRequestSent()
		{
		}

		/// <summary>
		/// Clears what the previous response left behind and prepares the compressors before
		/// InitiateRequest builds the next request. It also sets the stage back to csHandshake.
		/// </summary>
		protected internal void InitBeforeSending()
		{
			FHeaderParsed = false;
			FDownloaded = 0;
			FUploaded = 0;
			FContentStart = 0;
			// -1 marks the body length as unknown until the header parser reads a Content-Length.
			FContentLength = -1;
			SBUtils.__Global.SetLength(ref FBuffer, 0);
			FResponseHeaders.Clear();
			FResponseCookies.Clear();
			FPassedLength = 0;
			FFatalIOError = false;
			FChunked = false;
			// true sets up the request-side (encoding) processor and false the response-side
			// (decoding) one, as in the constructor.
			FReqChunkedProcessor.Initialize(true);
			FRespChunkedProcessor.Initialize(false);
			FRespCompressedProcessor.Reset();
			FRespTransCompressedProcessor.Reset();
			FRequCompressedProcessor.Reset();
			// Request compression needs both UseCompression and a positive level. The format flag
			// picks gzip or deflate.
			if (UseCompression && RequestCompressionLevel > 0)
			{
				FRequCompressedProcessor.Initialize(true);
				if (FRequestCompressionGZip)
					FRequCompressedProcessor.Gzipped = true;
				else
					FRequCompressedProcessor.Deflated = true;
				FRequCompressedProcessor.CompressionLevel = RequestCompressionLevel;
			}
			FEndOfDocument = false;
			FPassedLength = 0;
			FRelocationURL = "";
			F100ContinueReceived = false;
			FParseResponse = true;
			FConnStage = TSBHTTPClientConnStage.csHandshake;
		}

		/// <summary>
		/// Hook called after a response or on failure; its body is empty here.
		/// </summary>
		protected internal void FreeAfterReceiving()
		{
		}

		/// <summary>
		/// Sizes FTransferEncodingStates to Count empty buffers. ProcessDataBlock writes up to
		/// index FTransferEncodings.Count, so Count must be at least one more than the number of
		/// encodings; for example, two encodings need three entries.
		/// </summary>
		protected internal void InitTransferEncodingStates(int Count)
		{
			SBUtils.__Global.SetLength(ref FTransferEncodingStates, Count);
			for (int K = 0; K < (FTransferEncodingStates != null ? FTransferEncodingStates.Length : 0); K++)
			{
				FTransferEncodingStates[K] = SBUtils.__Global.EmptyArray();
			}
		}

		/// <summary>
		/// Puts the request line at the top of RequestHeaders and the Cookie line right under it.
		/// SetUpHeaders must already have filled the list, because it starts by clearing it.
		/// </summary>
		protected internal void ComposeRequest(int Method, string Path)
		{
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "ComposeRequest", "Method: " + Method.ToString());
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "ComposeRequest", "Path: " + Path);
			}
			string request;
			
			string method;
			// Codes 1 and up index the command table at Method - 1, and 0 uses the stored custom
			// verb.
			if (Method != 0)
				method = SBHTTPSConstants.__Global.HTTPCommandStrings[Method - 1];
			else
				method = FCustomRequestMethod;

			// SafePath is applied to the path before it is joined with the verb and the version
			// string, separated by spaces.
			request = method + " " + __Global.SafePath(Path) + " " + SBHTTPSConstants.__Global.HTTPVersionStrings[(int)FVersion];
			RequestHeaders.Insert(0, request);
			SBUtils.__Global.ReleaseString(ref request);
			SBUtils.__Global.ReleaseString(ref method);

			int format;
			// An empty result means no cookies, and no Cookie line is inserted then.
			string cookies = AGetRequestCookies(Path, out format);
			if ((cookies != null ? cookies.Length : 0) > 0)
			{
				RequestHeaders.Insert(1, cookies);
				SBUtils.__Global.ReleaseString(ref cookies);
			}
		}

		/// <summary>
		/// Frees every TElDataStream wrapper that is still queued and empties the queue. Unlike
		/// MoveStreamsToSent, it does not look at FreeOnSent.
		/// </summary>
		protected internal void FreeDataStreams()
		{
			if (FDataStreams != null && FDataStreams.Count > 0)
			{
				for (int i = 0; i < FDataStreams.Count; i++)
				{
					if (FDataStreams[i] is TElDataStream)
					{
						object ds = FDataStreams[i] as TElDataStream;
						SBUtils.__Global.FreeAndNil(ref ds);
					}
				}
				FDataStreams.Clear();
			}
		}

		/// <summary>
		/// Moves finished streams from FDataStreams to FSentStreams, or moves all of them when
		/// ForceToSent is set. With DisposeSent, the sent wrappers are then freed, and streams
		/// marked FreeOnSent are disposed.
		/// </summary>
		protected internal void MoveStreamsToSent(bool ForceToSent, bool DisposeSent)
		{
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "ComposeRequest", "ForceToSent: " + SBUtils.__Global.SBBoolToStr(ForceToSent));
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "ComposeRequest", "DisposeSent: " + SBUtils.__Global.SBBoolToStr(DisposeSent));
			}

			int i = 0;
			// The index only advances when a stream stays, because RemoveAt shifts the next stream
			// into slot i. For example, with queue [done, partial, done], the first and third
			// streams move and the partial one stays.
			while (i < FDataStreams.Count)
			{
				TElDataStream ds = FDataStreams[i] as TElDataStream;
				// Position equal to Length means the stream has been read to its end.
				if (!ForceToSent && ds.Stream.Position != ds.Stream.Length)
					i++;
				else
				{
					FDataStreams.RemoveAt(i);
					FSentStreams.Add(ds);
				}
			}

			if (DisposeSent)
			{
				for (int j = 0; j < FSentStreams.Count; j++)
				{
					TElDataStream ds = FSentStreams[j] as TElDataStream;
					// Streams the caller still owns (FreeOnSent false) are detached but not
					// disposed.
					if (ds.FreeOnSent)
						ds.Stream.Dispose();
					ds.Stream = null;
					object obj = ds;
					SBUtils.__Global.FreeAndNil(ref obj);
					FSentStreams[j] = null;
				}
				FSentStreams.Clear();
			}
		}

		/// <summary>
		/// Builds one multipart field part. For Name "a", Value "1" and boundary B it returns B,
		/// CRLF, the Content-Disposition line with name="a", an empty line, then 1 and CRLF.
		/// </summary>
		protected internal string EncodeFormData(string Name, string Value, string Boundary)
		{
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "EncodeFormData", "Name: " + Name);
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "EncodeFormData", "Value: " + Value);
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "EncodeFormData", "Boundary: " + Boundary);
			}

			string result = string.Format("{0}\r\nContent-Disposition: form-data; name=\"{1}\"\r\n\r\n{2}\r\n", Boundary, Name, Value);
			
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone)
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "EncodeFormData", "Result: " + result);

			return result;
		}

		/// <summary>
		/// Splits a form entry with StringSplitPV. When no value is found, the whole entry becomes
		/// the name and ValueExists is false, so callers can tell "flag" apart from "flag=".
		/// </summary>
		protected internal void SplitParam(string Param, ref string ParamName, ref string ParamValue, ref bool ValueExists)
		{
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "SplitParam", "Param: " + Param);
			}
			ValueExists = SBStrUtils.__Global.StringSplitPV(Param, out ParamName, out ParamValue);
			if (!ValueExists)
				ParamName = Param;
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "SplitParam", "ParamName: " + ParamName);
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "SplitParam", "ParamValue: " + ParamValue);
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "SplitParam", "ValueExists: " + SBUtils.__Global.SBBoolToStr(ValueExists));
			}
		}

		/// <summary>
		/// Rebuilds RequestHeaders from RequestParameters, credentials, proxy settings and the
		/// keep-alive policy. InitiateRequest calls it before adding body headers and the request
		/// line.
		/// </summary>
		protected internal void SetUpHeaders()
		{
			FRequestHeaders.Clear();
			if (!SBStrUtils.__Global.StringIsEmpty(FRequestParameters.Accept))
				SetRequestHeader("Accept", FRequestParameters.Accept);
			if (!SBStrUtils.__Global.StringIsEmpty(FRequestParameters.AcceptCharset))
				SetRequestHeader("Accept-Charset", FRequestParameters.AcceptCharset);
			if (!SBStrUtils.__Global.StringIsEmpty(FRequestParameters.AcceptLanguage))
				SetRequestHeader("Accept-Language", FRequestParameters.AcceptLanguage);
			// Content-Type is only sent for method codes 2, 7 and 0, the ones that can carry a
			// body.
			if (!SBStrUtils.__Global.StringIsEmpty(FRequestParameters.ContentType) && (FRequestMethod == 2 || FRequestMethod == 7 || FRequestMethod == 0))
				SetRequestHeader("Content-Type", FRequestParameters.ContentType);
			// An explicit length is written here. When it is -1, InitiateRequest may compute one
			// from the streams.
			if (FRequestParameters.ContentLength != -1)
				SetRequestHeader("Content-Length", FRequestParameters.ContentLength.ToString());
			if (FRequestParameters.ContentRangeStart >= 0 && FRequestParameters.ContentRangeEnd > 0)
			{
				string range = "bytes " + SBStrUtils.__Global.IntToStr(FRequestParameters.ContentRangeStart) + "-" + SBStrUtils.__Global.IntToStr(FRequestParameters.ContentRangeEnd) + "/";
				if (FRequestParameters.ContentRangeFullSize == -1)
				{
					range += "*";
				}
				else
				{
					range += SBStrUtils.__Global.IntToStr(FRequestParameters.ContentRangeFullSize);
				}

				SetRequestHeader("Content-Range", range);
				range = "";
			}
			
			// A default DateTime of tick 0 means no Date was set.
			if (!new DateTime(0).Equals(FRequestParameters.Date))
			{
				SetRequestHeader("Date", TElHTTPUtils.DateTimeToHTTPTime(FRequestParameters.Date));
			}
			
			// An explicit Host wins. Otherwise the port is added only when it is not the default
			// for the active mode: plain HTTP on 8080 gives "host:8080", while SSL on 443 gives
			// just "host".
			if (!SBStrUtils.__Global.StringIsEmpty(FRequestParameters.Host))
				SetRequestHeader("Host", FRequestParameters.Host);
			else
				if (!this.Enabled && (FTargetPort != 80) || this.Enabled && (FTargetPort != 443))
				SetRequestHeader("Host", FTargetHost + ":" + SBStrUtils.__Global.IntToStr(FTargetPort));
			else
				SetRequestHeader("Host", FTargetHost);

			if (!SBStrUtils.__Global.StringIsEmpty(FRequestParameters.From))
				SetRequestHeader("From", FRequestParameters.From);
			// Authorization precedence is an explicit header value, then a Bearer token taken from
			// Password when OAuth2 is on, then Basic from the current credentials.
			if (FRequestParameters.Authorization != null && FRequestParameters.Authorization.Length != 0)
				SetRequestHeader("Authorization", FRequestParameters.Authorization);
			else
				if (FUseOAuth2 && !SBStrUtils.__Global.StringIsEmpty(FRequestParameters.Password))
				SetRequestHeader("Authorization", "Bearer " + FRequestParameters.Password);
			else
				if (((FCurUsername != null ? FCurUsername.Length : 0) > 0 || (FCurPassword != null ? FCurPassword.Length : 0) > 0) && !((FNTLMAuth || FDigestAuth) && FBasicStep == 0))
				SetRequestHeader("Authorization", "Basic " + EncodeUsername(FCurUsername, FCurPassword));

			// A Basic proxy header is only added in proxy authentication mode 1 and when a proxy
			// user name is set.
			if (!SBStrUtils.__Global.StringIsEmpty(FHTTPProxyUsername) && UseHTTPProxy && FHTTPProxyAuthentication == 1)
				SetRequestHeader("Proxy-Authorization", "Basic " + EncodeUsername(FHTTPProxyUsername, FHTTPProxyPassword));

			if (!SBStrUtils.__Global.StringIsEmpty(FRequestParameters.Referer))
				SetRequestHeader("Referer", FRequestParameters.Referer);

			// Whenever GetTimeLen returns anything other than 1, the configured UserAgent is
			// replaced with a fixed text that includes the remaining days.
			if (SBUtils.__Global.GetTimeLen() != 1)
			{
				FRequestParameters.UserAgent = string.Format("Mozilla/5.0 (ZalreNo; This is a TIME-LIMITED version that will expire in {0} days)", SBUtils.__Global.GetRemainingDays());
			}
			if (!SBStrUtils.__Global.StringIsEmpty(FRequestParameters.UserAgent))
				SetRequestHeader("User-Agent", FRequestParameters.UserAgent);
			if (UseCompression)
				SetRequestHeader("Accept-Encoding", "gzip, deflate");

			// Changes the public KeepAlivePolicy property itself, so the change lasts beyond this
			// request.
			if (FNTLMAuth || FDigestAuth)
				KeepAlivePolicy = TSBHTTPKeepAlivePolicy.kapPreferKeepAlive;

			// An explicit Connection value is written as given. In this branch FCurrentKeepAlive
			// keeps the value it had before.
			if (!SBStrUtils.__Global.StringIsEmpty(FRequestParameters.Connection))
				SetRequestHeader("Connection", FRequestParameters.Connection);
			else
				switch (FKeepAlivePolicy)
			{
				case TSBHTTPKeepAlivePolicy.kapKeepAlivesDisabled:
					{
						SetRequestHeader("Connection", "Close");
						FCurrentKeepAlive = false;
						break;
					}
				// No Connection header is sent, and keep-alive is assumed for every version except
				// HTTP 1.0.
				case TSBHTTPKeepAlivePolicy.kapRelyOnServer:
					{
						if (FVersion == TSBHTTPVersion.hvHTTP10)
							FCurrentKeepAlive = false;
						else
							FCurrentKeepAlive = true;
						break;
					}
				case TSBHTTPKeepAlivePolicy.kapPreferKeepAlive:
					{
						SetRequestHeader("Connection", "keep-alive");
						FCurrentKeepAlive = true;
						break;
					}
				// Any other policy follows the version default: Close for HTTP 1.0 and keep-alive
				// otherwise.
				default:
					{
						if (FVersion == TSBHTTPVersion.hvHTTP10)
						{
							SetRequestHeader("Connection", "Close");
							FCurrentKeepAlive = false;
						}
						else
						{
							SetRequestHeader("Connection", "keep-alive");
							FCurrentKeepAlive = true;
						}
						break;
					}
			}
			if (!SBStrUtils.__Global.StringIsEmpty(FRequestParameters.IfMatch))
				SetRequestHeader("If-Match", FRequestParameters.IfMatch);
			if (!SBStrUtils.__Global.StringIsEmpty(FRequestParameters.IfNoneMatch))
				SetRequestHeader("If-None-Match", FRequestParameters.IfNoneMatch);
			// Custom headers are merged last, after all built-in headers.
			if (FRequestParameters.CustomHeaders.Count > 0)
				TElHTTPUtils.MergeHeaders(FRequestParameters.CustomHeaders, FRequestHeaders);
		}

		/// <summary>
		/// Decodes one block of raw body bytes and passes the result to HandleReadyData. Transfer
		/// encodings are removed in reverse header order, and then the content encoding. NoMoreData
		/// reports whether the decoders have seen the end of the body, and bytes left over are kept
		/// between calls.
		/// </summary>
		protected internal void ProcessDataBlock(ref byte[] Buffer, ref bool NoMoreData)
		{
			if ((Buffer != null ? Buffer.Length : 0) == 0)
				return;

			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "ProcessDataBlock", "Buffer:");
				SBDumper.__Global.Dumper.WriteBinary(TSBDumperDetailLevel.ddlTrace, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "ProcessDataBlock", Buffer, 0, (Buffer != null ? Buffer.Length : 0));
			}

			byte[] inputBuffer = null;
			byte[] resultBuffer;
			int count;
			int passed = 0;
			bool encodingusupp;
			TElHTTPEncodingProcessor transferprocessor = null;

			// dotransfer is set when the response listed transfer encodings, and dodecode when a
			// content decoder was configured for gzip or deflate.
			bool dotransfer = FTransferEncodings != null && FTransferEncodings.Count > 0;
			bool dodecode = FRespCompressedProcessor.Gzipped || FRespCompressedProcessor.Deflated;
			bool nomoredata = false;
			if (dotransfer)
			{
				// New bytes join any leftovers in stage 0, so a chunk header split across two
				// reads is still decoded whole.
				FTransferEncodingStates[0] = SBUtils.__Global.SBConcatArrays(FTransferEncodingStates[0], Buffer);
				for (int I = 1, J = FTransferEncodings.Count - 1; J >= 0; J--, I++)
				{
					inputBuffer = FTransferEncodingStates[I - 1];
					count = (inputBuffer != null ? inputBuffer.Length : 0);
					if (SBStrUtils.__Global.StringEquals(FTransferEncodings[J], "CHUNKED"))
					{
						resultBuffer = FRespChunkedProcessor.DecodeData(inputBuffer, 0, count, ref passed, ref nomoredata);
					}
					else
						if (SBStrUtils.__Global.StringEquals(FTransferEncodings[J], "GZIP") || SBStrUtils.__Global.StringEquals(FTransferEncodings[J], "DEFLATED"))
					{
						// A compressed transfer encoding needs the transfer decoder to have been
						// set up as gzip or deflate; otherwise decoding fails with an error.
						if (FRespTransCompressedProcessor.Gzipped || FRespTransCompressedProcessor.Deflated)
						{
							resultBuffer = FRespTransCompressedProcessor.DecodeData(inputBuffer, 0, count, ref passed, ref nomoredata);
						}
						else
							throw new EElHTTPSClientError(100362, "Error while decoding response Transfer-Encoding");
					}
					else
					{
						encodingusupp = false;
						// For an unknown encoding, the event handler may supply a processor. If it
						// does not, the data passes unchanged or an error is thrown, depending on
						// IgnoreUnknownTransferEncodings.
						DoUnsupportedTransferEncoding(FTransferEncodings[J], ref transferprocessor, ref encodingusupp);
						if (encodingusupp && transferprocessor != null)
						{
							resultBuffer = transferprocessor.DecodeData(inputBuffer, 0, count, ref passed, ref nomoredata);
						}
						else
							if (FIgnoreUnknownTransferEncodings)
						{
							resultBuffer = SBStrUtils.__Global.SBCopy(inputBuffer);
							passed = ((inputBuffer != null ? inputBuffer.Length : 0));
						}
						else
							throw new EElHTTPSClientError(100361, "Unknown encoding in Transfer-Encoding header");
					}

					// Bytes the stage did not consume move to the front of its own buffer and wait
					// for more input. For example, count 100 with passed 90 leaves 10 bytes.
					if (passed < count)
					{
						SBUtils.__Global.SBMove(inputBuffer, passed, inputBuffer, 0, count - passed);
						SBUtils.__Global.SetLength(ref inputBuffer, count - passed);
					}
					else
						SBUtils.__Global.SetLength(ref inputBuffer, 0);
					FTransferEncodingStates[I - 1] = inputBuffer;
					FTransferEncodingStates[I] = SBUtils.__Global.SBConcatArrays(FTransferEncodingStates[I], resultBuffer);
					// After the first stage has taken the input, the caller's buffer is emptied,
					// which tells HandleIncomingData how many bytes were consumed.
					if (J == FTransferEncodings.Count - 1)
						SBUtils.__Global.SetLength(ref Buffer, 0);
				}
			}
			if (dotransfer)
			{
				// The last stage buffer holds the fully transfer-decoded output and is emptied
				// once it has been taken.
				resultBuffer = FTransferEncodingStates[FTransferEncodingStates.Length - 1];
				FTransferEncodingStates[FTransferEncodingStates.Length - 1] = SBUtils.__Global.EmptyArray();
			}
			else
				resultBuffer = Buffer;

			// With no output yet, only the end flag of the last transfer stage is reported.
			if ((resultBuffer != null ? resultBuffer.Length : 0) == 0)
			{
				NoMoreData = nomoredata;
				if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone)
				{
					SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "ProcessDataBlock", "NoMoreData: " + SBUtils.__Global.SBBoolToStr(NoMoreData));
				}
				return;
			}

			// This flag is reused as the content decoder's end flag. Without content decoding it
			// starts as true, so the transfer stage alone decides NoMoreData.
			encodingusupp = !dodecode;
			if (dodecode)
			{
				inputBuffer = resultBuffer;
				count = (inputBuffer != null ? inputBuffer.Length : 0);
				resultBuffer = FRespCompressedProcessor.DecodeData(inputBuffer, 0, count, ref passed, ref encodingusupp);
				if (!dotransfer)
					SBUtils.__Global.SetLength(ref Buffer, 0);
			}
			// Only non-empty output reaches the consumers.
			if ((resultBuffer != null ? resultBuffer.Length : 0) > 0)
				HandleReadyData(resultBuffer);
			if (!dodecode && !dotransfer)
				SBUtils.__Global.SetLength(ref Buffer, 0);
			// The body is finished only when both the transfer stage and the content decoder
			// report the end.
			NoMoreData = nomoredata && encodingusupp;

			SBUtils.__Global.ReleaseArray(ref inputBuffer);
			SBUtils.__Global.ReleaseArray(ref resultBuffer);
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "ProcessDataBlock", "NoMoreData: " + SBUtils.__Global.SBBoolToStr(NoMoreData));
			}
		}

		/// <summary>
		/// Joins the name and password with a colon and Base64-encodes the result. "user" and "pw"
		/// give "dXNlcjpwdw==".
		/// </summary>
		protected internal string EncodeUsername(string AUsername, string APassword)
		{
			string result = SBEncoding.__Global.Base64EncodeString(AUsername + ":" + APassword, false);
			return result;
		}

		/// <summary>
		/// Returns a header parameter value, turned into an encoded-word when it contains
		/// characters outside printable ASCII (32 to 126). "report.pdf" comes back unchanged, while
		/// a name with an accented letter and no charset becomes "=?utf-8?b?" followed by Base64 of
		/// its UTF-8 bytes and "?=".
		/// </summary>
		protected internal string EncodeFieldValue(string Value, string Charset)
		{
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "EncodeFieldValue", "Value: " + Value);
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "EncodeFieldValue", "Charset: " + Charset);
			}
			bool stringok = false;
			for (int I = 0; I < (Value != null ? Value.Length : 0); I++)
			{
				if (Value[I] < 32 || Value[I] > 126)
				{
					stringok = true;
					break;
				}
			}
			string result;
			if (!stringok)
				result = Value;
			else
			{
				byte[] encvalue;
				string tocharset;
				// With no charset, the value is encoded as UTF-8 and labelled "utf-8"; otherwise
				// the given charset is used for both the bytes and the label.
				if ((Charset != null ? Charset.Length : 0) == 0)
				{
					encvalue = SBStrUtils.__Global.StrToUTF8(Value);
					tocharset = "utf-8";
				}
				else
				{
					encvalue = SBStrUtils.__Global.EncodeString(Value, Charset);
					tocharset = Charset;
				}
				result = "=?" + tocharset + "?b?" + SBEncoding.__Global.Base64EncodeArray(encvalue, false) + "?=";
				SBUtils.__Global.ReleaseArray(ref encvalue);
			}
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone)
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "EncodeFieldValue", "Result: " + result);

			return result;
		}

		/// <summary>
		/// Runs once a document ends. It finally sets FInAuth from FMoreAuth, whatever the first
		/// check decided.
		/// </summary>
		protected internal void AuthHeaderLoaded()
		{
			if (((AuthorizationRequest.Count > 0 && SBStrUtils.__Global.StringIndexOf(AuthorizationRequest[0], ' ') < 0) || (ProxyAuthRequest.Count > 0 && SBStrUtils.__Global.StringIndexOf(ProxyAuthRequest[0], ' ') < 0)) && FInAuth)
			{
				FInAuth = false;
			}
			FInAuth = FMoreAuth;
		}

		/// <summary>
		/// Handles every block received. It keeps parsing until a final head is found, handles
		/// redirects and authentication challenges, passes body bytes to ProcessDataBlock and
		/// decides when the document has ended. PerformExchange also calls it with an empty buffer
		/// to re-check completion.
		/// </summary>
		protected internal override void HandleIncomingData(Object Sender, byte[] Buffer)
		{
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "HandleIncomingData", "Buffer:");
				SBDumper.__Global.Dumper.WriteBinary(TSBDumperDetailLevel.ddlTrace, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "HandleIncomingData", Buffer, 0, (Buffer != null ? Buffer.Length : 0));
			}
			// Updates the last-activity tick on each arrival.
			FLastOpTick = SBUtils.__Global.GetTickCount();
			bool isData;
			int count;

			if ((Buffer != null ? Buffer.Length : 0) > 0)
			{
				FBuffer = SBUtils.__Global.SBConcatArrays(FBuffer, Buffer);
				if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone)
				{
					SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "HandleIncomingData", "FHeaderParsed: " + SBUtils.__Global.SBBoolToStr(FHeaderParsed));
					SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "HandleIncomingData", "FServerStatusCode: " + FServerStatusCode.ToString());
				}
				// Header parsing goes on while no head is parsed, or while the last status was
				// interim, so a final head after 100 Continue is also read.
				if (!FHeaderParsed || FServerStatusCode < 200)
				{
					// We will try and parse the header here
					ParseHeader(FBuffer);

					if (FHeaderParsed)
					{
						// Interim 1xx responses other than 101 and 102 clear FHeaderParsed, so the
						// next head is parsed. For 100, the code below still records the continue
						// and strips its bytes.
						if (FServerStatusCode < 200 && FServerStatusCode != 101 && FServerStatusCode != 102)
							FHeaderParsed = false;
						else
							if (FServerStatusCode == 301 || FServerStatusCode == 302 || FServerStatusCode == 303 || FServerStatusCode == 307 || FServerStatusCode == 308)
						{
							if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone)
							{
								SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "HandleIncomingData", "FRelocationCount: " + FRelocationCount.ToString());
								SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "HandleIncomingData", "FRequestMethod: " + FRequestMethod.ToString());
							}
							// A relative Location is resolved against the current URL's base
							// before it is offered to handlers.
							string NewURL = ExpandRelocationURL(TElHTTPUtils.GetHeaderByName(FResponseHeaders, "Location"));
							bool allowRedirection;
							// FRelocationCount counts the redirects followed in this call. With
							// the default limit of 10, an eleventh redirect is refused.
							if (FMaxRedirections == -1 || FRelocationCount < FMaxRedirections)
							{
								// Without a handler, 303 and requests with method code 1 or 3 are
								// redirected. Other methods need the handler to set
								// AllowRedirection.
								allowRedirection = FServerStatusCode == 303 || FRequestMethod == 1 || FRequestMethod == 3;
								DoRedirection(FURL, ref NewURL, ref allowRedirection);
							}
							else
								allowRedirection = false;

							if (allowRedirection)
							{
								// A 303 turns any other method into method code 1 for the next
								// request.
								if ((FServerStatusCode == 303) && (FRequestMethod != 1) && (FRequestMethod != 3))
									FRequestMethod = 1;
								// Other redirects keep the body of method codes 2, 7 and 0. The
								// streams go to the sent list undisposed, so ReturnSentStreams can
								// rewind them later.
								if (FServerStatusCode != 303 && (FRequestMethod == 2 || FRequestMethod == 7 || FRequestMethod == 0))
								{
									FIntoDataRedirection = true;
									MoveStreamsToSent(true, false);
								}
								FDoReconnect = true;
								FRelocationURL = NewURL;
								FRelocationCount++;
							}
						}
						// 304, 204 and 205 responses carry no body, so the document ends as soon
						// as the head is parsed.
						if (FServerStatusCode == 304 || FServerStatusCode == 204 || FServerStatusCode == 205)
						{
							FSkipData = true;
							FEndOfDocument = true;
						}
						if (FServerStatusCode == 100)
							F100ContinueReceived = true;
						// The body of an NTLM challenge is skipped during the first two NTLM
						// steps.
						if ((FNTLMAuth || FHTTPProxyAuthentication == 3) && ((FServerStatusCode == 401 && IsHeaderByValue(FResponseHeaders, "www-authenticate: ntlm")) || (FServerStatusCode == 407 && IsHeaderByValue(FResponseHeaders, "proxy-authenticate: ntlm"))) && FNTLMStep < 2)
						{
							FSkipData = true;
						}
						// The body of a Digest challenge is skipped before the first Digest retry.
						if ((FDigestAuth || FHTTPProxyAuthentication == 2) &&
							((FServerStatusCode == 401 && IsHeaderByValue(FResponseHeaders, "www-authenticate: digest")) || 
							(FServerStatusCode == 407 && IsHeaderByValue(FResponseHeaders, "proxy-authenticate: digest"))) && FDigestStep < 1)
						{
							FSkipData = true;
						}
						// The body of a Basic challenge is skipped the first time, while NTLM,
						// Digest or proxy modes 2 or 3 are in use.
						if ((FNTLMAuth || FDigestAuth || FHTTPProxyAuthentication == 2 || FHTTPProxyAuthentication == 3) &&
							((FServerStatusCode == 401 && IsHeaderByValue(FResponseHeaders, "www-authenticate: basic")) || (FServerStatusCode == 407 && IsHeaderByValue(FResponseHeaders, "proxy-authenticate: basic"))) && FBasicStep < 1)
						{
							FSkipData = true;
						}
						// Method codes 3, 7 and 4, and statuses 204 and 205, produce no document
						// events.
						isData = FRequestMethod != 3 && FRequestMethod != 7 && FRequestMethod != 4 && FServerStatusCode != 204 && FServerStatusCode != 205;

						if (!FSkipData && (FServerStatusCode >= 200) && isData)
						{
							FDocumentStarted = true;
							DoDocumentBegin();
						}
						// Strips the head so FBuffer starts at the first body byte.
						SBUtils.__Global.SBMove(FBuffer, FContentStart, FBuffer, 0, (FBuffer != null ? FBuffer.Length : 0) - FContentStart);
						SBUtils.__Global.SetLength(ref FBuffer, (FBuffer != null ? FBuffer.Length : 0) - FContentStart);
					}
				}
			}
			if (FHeaderParsed)
			{
				isData = false;
				count = (FBuffer != null ? FBuffer.Length : 0);
				if ((FBuffer != null ? FBuffer.Length : 0) > 0)
				{
					ProcessDataBlock(ref FBuffer, ref isData);
					// Adds the consumed bytes to FPassedLength. If FBuffer held 1000 bytes and
					// ProcessDataBlock left 200 pending, 800 is added.
					FPassedLength = FPassedLength + count - (FBuffer != null ? FBuffer.Length : 0);
				}
				// Operator precedence reads this as code 3, or code 4, or code 5 with no length.
				// These responses end right after the head, and an unknown length is set to 0.
				if (FRequestMethod == 3 || FRequestMethod == 4 || FRequestMethod == 5 && FContentLength == -1)
				{
					if (FContentLength == -1)
						FContentLength = 0;
					isData = true;
				}
				// While a challenge body is being skipped with streams still queued, completion
				// waits. Otherwise the decoder's end flag, or a known length that has been
				// reached, ends the document.
				if (!FSkipData || FMoreAuth || FDataStreams.Count == 0)
				{
					// For example, with a Content-Length of 500 and 500 bytes passed, the document
					// ends.
					if (isData || (FContentLength != -1 && !(FPassedLength < FContentLength)))
						FEndOfDocument = true;
				}
			}
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "HandleIncomingData", "FEndOfDocument: " + SBUtils.__Global.SBBoolToStr(FEndOfDocument));
			}
			if (FEndOfDocument)
			{
				FSkipData = false;
				AuthHeaderLoaded();
				// An NTLM challenge rewinds the body and schedules another pass. FNTLMStep is not
				// changed here.
				if ((FNTLMAuth || FHTTPProxyAuthentication == 3) && ((FServerStatusCode == 401 && IsHeaderByValue(FResponseHeaders, "www-authenticate: ntlm")) || (FServerStatusCode == 407 && IsHeaderByValue(FResponseHeaders, "proxy-authenticate: ntlm"))))
				{
					RepeatRequest();
					return;
				}
				if ((FDigestAuth || FHTTPProxyAuthentication == 2) && ((FServerStatusCode == 401 && IsHeaderByValue(FResponseHeaders, "www-authenticate: digest")) || (FServerStatusCode == 407 && IsHeaderByValue(FResponseHeaders, "proxy-authenticate: digest"))))
				{
					// Digest rounds are capped: the fourth challenge in one exchange raises
					// FDigestStep to 4, and an error is thrown.
					FDigestStep++;
					if (FDigestStep > 3)
						throw new EElHTTPSClientError(100358, "Cannot get valid Digest response from server.");
					RepeatRequest();
					return;
				}
				if ((FNTLMAuth || FDigestAuth || FHTTPProxyAuthentication == 2 ||
					FHTTPProxyAuthentication == 3) && ((FServerStatusCode == 401 && IsHeaderByValue(FResponseHeaders, "www-authenticate: basic")) || (FServerStatusCode == 407 && IsHeaderByValue(FResponseHeaders, "proxy-authenticate: basic"))))
				{
					// Only the first Basic challenge is retried. A second one is returned to the
					// caller as an ordinary 401 or 407 response.
					FBasicStep++;
					if (FBasicStep <= 1)
					{
						RepeatRequest();
						return;
					}
				}
			}
			// On completion or a fatal I/O error, the auth counters are reset and the end event
			// fires. FEndOfDocument is also set, so PerformExchange stops.
			if (FEndOfDocument || FFatalIOError)
			{
				// Streams are kept only while a body redirect is pending.
				if (!FIntoDataRedirection)
					MoveStreamsToSent(true, true);
				FNTLMStep = 0;
				FDigestStep = 0;
				FBasicStep = 0;
				if (FDocumentStarted)
					DoDocumentEnd();
				FDocumentStarted = false;
				FEndOfDocument = true;
			}
		}

		/// <summary>
		/// Sends the queued streams and reads the response until FEndOfDocument, or until a 101
		/// switch. Returns 0 on success. A failed message loop returns 73729 without an exception,
		/// and a lost connection returns its error code unless the data already counts as complete.
		/// </summary>
		protected internal int PerformExchange()
		{
			int result = 0;
			byte[] buffer = null;
			byte[] dat;
			int toRead, count, read;
			int readyLen;
			int dynamicLen = 0;
			TElDataStream stream;
			bool abort = false;
			bool writeHandle, rHandle, stopReading;
			MemoryStream newStream;
			long contentPart;
			bool dataDownloaded, specialCondition;
			int waitTime;
			DateTime startTime;
			int timedOutRead = 0;
			contentPart = 0;
			dat = SBUtils.__Global.EmptyArray();
			writeHandle = false;
			rHandle = false;
			stopReading = false;

			// One buffer of SendBufferSize bytes is reused for every read from the outgoing
			// streams.
			SBUtils.__Global.SetLength(ref buffer, SendBufferSize);
			FLastOpTick = SBUtils.__Global.GetTickCount();
			try
			{
				readyLen = 0;
				// Reports progress 0 before sending; a cancel here ends the exchange at once with
				// result 0.
				DoProgress(FToUpload, 0, ref abort);
				if (abort)
				{
					CancelRequest();
					return result;
				}
				while (!FEndOfDocument)
				{
					// DoMessageLoop returns false when the connection can no longer be served,
					// which ends the exchange with an error code.
					if (DoMessageLoop(true))
					{
						if (FEndOfDocument)
							break;

						if (FHeaderParsed && FServerStatusCode == 101)
							// Switching Protocols.
							break;

						// New data is needed in the event.
						if (FReadUsingEvent && rHandle && !stopReading)
						{
							DoDynamicDataNeeded(buffer, (buffer != null ? buffer.Length : 0), ref dynamicLen);
							stopReading = dynamicLen == 0;
							newStream = new MemoryStream();
							if (dynamicLen > 0)
							{
								newStream.Write(buffer, 0, dynamicLen);
								newStream.Position = 0;
							}
							FDataStreams.Add(new TElDataStream(newStream, true));
						}
						try
						{
							// Sending stops after a write failure. During an authentication round,
							// only the head is sent, until its stream finishes and sets rHandle.
							if ((FDataStreams.Count > 0) && !writeHandle && (!FMoreAuth || !rHandle))
							{
								stream = FDataStreams[0] as TElDataStream;
								// A fixed-length body reads no more than is left in the stream:
								// with 100 bytes already buffered and 50 left in the stream,
								// toRead is 50. Chunked bodies just ask for the free space.
								if (!FChunkedReq)
									toRead = (int)SBUtils.__Global.Min((long)(SendBufferSize - readyLen), SBStreams.__Global.StreamSize(stream.Stream) - stream.Stream.Position);
								else
									toRead = SendBufferSize - readyLen;
								read = stream.Stream.Read(buffer, readyLen, toRead);
								readyLen += read;
								// A used-up stream moves to the sent list. contentPart counts the
								// finished streams, with the request head counted first.
								if (SBStreams.__Global.StreamSize(stream.Stream) == SBStreams.__Global.StreamPosition(stream.Stream))
								{
									MoveStreamsToSent(false, false);
									rHandle = true;
									contentPart++;
								}
								// Keeps filling the buffer from the next stream before writing, so
								// a short head and a short body go out in one send. 100-continue
								// and authentication rounds send right away.
								if (FDataStreams.Count > 0 && !FMoreAuth && readyLen < SendBufferSize && !FUsing100Continue && !(FChunkedReq && stopReading))
									continue;

								try
								{
									dat = buffer;
									count = readyLen;
									// Compression and chunk framing apply only after contentPart
									// has passed 1. The last chunk marker is written once the
									// queue is empty and the event has stopped.
									if (FChunkedReq && contentPart > 1)
									{
										if (UseCompression && (FRequCompressedProcessor.Deflated || FRequCompressedProcessor.Gzipped) && count > 0)
										{
											dat = FRequCompressedProcessor.EncodeData(dat, 0, count);
											count = (dat != null ? dat.Length : 0);
										}
										if (FDataStreams.Count == 0 && stopReading)
											dat = FReqChunkedProcessor.EncodeLastData(dat, 0, count);
										else
											dat = FReqChunkedProcessor.EncodeData(dat, 0, count);
										count = (dat != null ? dat.Length : 0);
									}
									if (count > 0)
									{
										DoSendData(dat, 0, count);
										SendData(dat, 0, count);
										// Only arrays created by the encoders are released; the
										// shared buffer is reused.
										if (dat != buffer)
											SBUtils.__Global.ReleaseArray(ref dat);
										// From here on a failure can no longer be retried
										// silently, because the server may have received part of
										// the request.
										FDataSentInRequest = true;
										FUploaded = FUploaded + count;
										DoProgress(FToUpload, FUploaded, ref abort);
										if (abort)
											CancelRequest();
									}
									readyLen = 0;
								}
								catch (EZalreNoError ex)
								{
									if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone)
										SBDumper.__Global.Dumper.WriteException(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "PerformExchange", ex);
									result = ex.ErrorCode;
									writeHandle = true;
								}
								catch (Exception E)
								{
									if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
										throw;
									writeHandle = true;
								}
								// Waits for status 100 in 200 ms polls, until the accumulated time
								// reaches SocketTimeout, or without limit when it is 0. With a
								// timeout of 1000, about five polls run before the body is sent
								// anyway. timedOutRead is not reset inside one exchange.
								if (FUsing100Continue)
								{
									while (!F100ContinueReceived && (timedOutRead < SocketTimeout || SocketTimeout == 0))
									{
										startTime = DateTime.UtcNow;
										if (!DoMessageLoop(true))
										{
											throw new EElSSLClientConnectionLostError(73729, "");
										}
										if (FSocket.CanReceive(200))
										{
											FClient.DataAvailable();
										}
										else
											if (writeHandle)
										{
											throw new EElSSLClientConnectionLostError(result, "");
										}
										timedOutRead += (int)Math.Round((DateTime.UtcNow - startTime).TotalMilliseconds + 0.5);
									}
								}
								// Once every stream is sent (or the event has stopped), the
								// exchange switches to reading. If the server answered early, the
								// empty call re-checks the buffered data for completion.
								if (FDataStreams.Count == 0 && (FReadUsingEvent && stopReading || !FReadUsingEvent))
								{
									DataRequestSent();
									FConnStage = TSBHTTPClientConnStage.csResponse;
									if (FHeaderParsed)
										HandleIncomingData(FClient, SBUtils.__Global.EmptyArray());
								}
							}
							// A zero wait keeps the send loop going during the request stage;
							// while awaiting the response, it blocks up to 200 ms per pass.
							if (FConnStage == TSBHTTPClientConnStage.csResponse)
								waitTime = 200;
							else
								waitTime = 0;

							if (FSocket.CanReceive(waitTime))
							{
								FClient.DataAvailable();
							}
							else
								if (writeHandle)
							{
								throw new EElSSLClientConnectionLostError(result, "");
							}
						}
						catch (EElSSLClientConnectionLostError E)
						{
							if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone)
							{
								SBDumper.__Global.Dumper.WriteException(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "PerformExchange", E);
							}
							// specialCondition is true for bodies that end only with their data.
							// dataDownloaded treats a closed connection as a normal end when a
							// non-keep-alive body had no length, when a bodyless method's head
							// arrived, or when a redirect is already scheduled.
							specialCondition = FRequestMethod != 3 && FRequestMethod != 7 && FRequestMethod != 4;
							dataDownloaded = (!FCurrentKeepAlive && (FContentLength == -1 || !specialCondition)) ||
								(FCurrentKeepAlive && !specialCondition && FHeaderParsed) ||
								(FDoReconnect && FRelocationURL != "");
							if (dataDownloaded)
							{
								FEndOfDocument = true;
								FNTLMStep = 0;
								FDigestStep = 0;
								FBasicStep = 0;
								if (FDocumentStarted)
									DoDocumentEnd();
								FDocumentStarted = false;
							}
							if (!FIntoDataRedirection)
								MoveStreamsToSent(true, true);
							FreeAfterReceiving();
							Close(true);
							// The error code is returned only when the response was incomplete,
							// which lets PerformRequest retry or throw.
							if (!FEndOfDocument)
								result = E.ErrorCode;
							break;
						}
						catch (Exception)
						{
							// Any other failure disposes the streams and closes the connection
							// before rethrowing.
							MoveStreamsToSent(true, true);
							FreeAfterReceiving();
							Close(true);
							throw;
						}
					}
					else
					{
						result = 73729;
						return result;
					}
				}

				// After a body redirect, the sent streams are rewound for the next pass.
				if (FIntoDataRedirection)
					ReturnSentStreams();
			}
			finally
			{
				SBUtils.__Global.ReleaseArray(ref buffer);
			}

			return result;
		}

		/// <summary>
		/// Resets the per-exchange parser, encoder and counter state between passes of one request.
		/// Redirect count, relocation URL and 100-continue flags are kept, so a redirect or
		/// authentication chain can continue; FDate is stamped with the current UTC time.
		/// </summary>
		protected internal void ResetConnectionPartial()
		{
			FChunked = false;
			FChunkedReq = false;
			FReqChunkedProcessor.Initialize(true);
			FRespChunkedProcessor.Initialize(false);
			SBUtils.__Global.SetLength(ref FBuffer, 0);
			FRespCompressedProcessor.Reset();
			FRespTransCompressedProcessor.Reset();
			FRequCompressedProcessor.Reset();
			FDataSentInRequest = false;
			FHeaderParsed = false;
			FContentStart = 0;
			FPassedLength = 0;
			FEndOfDocument = false;
			FDownloaded = 0;
			FUploaded = 0;
			FMoreAuth = false;
			FIntoDataRedirection = false;
			FDate = DateTime.UtcNow;
		}
		/// <summary>
		/// Clears everything that ResetConnectionPartial keeps, ending any redirect chain and
		/// 100-continue state.
		/// </summary>
		protected internal void ResetConnectionComplete()
		{
			ResetConnectionPartial();
			FRelocationCount = 0;
			FRelocationURL = "";
			F100ContinueReceived = false;
			FUsing100Continue = false;
		}

		/// <summary>
		/// Requeues the body of method codes 2, 7 and 0 for another pass. Queued and sent streams
		/// are merged, the first entry (the request head from InitiateRequest) is dropped, and the
		/// rest are rewound to their Start. Sent [head, part1] with queued [part2] becomes queued
		/// [part1, part2]. FSentStreams must not be empty.
		/// </summary>
		protected internal void ReturnSentStreams()
		{
			switch (FRequestMethod)
			{
				case 2:
				case 7:
				case 0:
					for (int i = 0; i < FDataStreams.Count; i++)
						FSentStreams.Add(FDataStreams[i]);
					FDataStreams.Clear();
					TElDataStream ss = FSentStreams[0] as TElDataStream;
					if (ss.FreeOnSent)
						ss.Stream.Dispose();
					FSentStreams.RemoveAt(0);
					for (int i = 0; i < FSentStreams.Count; i++)
					{
						TElDataStream fds = FSentStreams[i] as TElDataStream;
						fds.Stream.Position = fds.Start;
						FDataStreams.Add(fds);
					}
					FSentStreams.Clear();
					break;
			}
		}

		/// <summary>
		/// Passes decoded body bytes to the SAML adapter, the OnData event and OutputStream, in
		/// that order, then reports progress against FContentLength, which may be -1. Skipped
		/// bodies and, when suppressed, redirect bodies are dropped.
		/// </summary>
		protected internal void HandleReadyData(byte[] Buf)
		{
			bool NeedAbort = false;
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "HandleReadyData", "Buf:");
				SBDumper.__Global.Dumper.WriteBinary(TSBDumperDetailLevel.ddlTrace, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "HandleReadyData", Buf, 0, (Buf != null ? Buf.Length : 0));
			}
			if (!FSkipData)
			{
				if ((FSuppressRedirectionContent) && ((FServerStatusCode == 301) || (FServerStatusCode == 302) || (FServerStatusCode == 303) || (FServerStatusCode == 307) || (FServerStatusCode == 308)))
					return;

				if (FSAMLAdapter != null)
					FSAMLAdapter.HandleReadyData(Buf);
				if (FOnData != null)
					FOnData(this, Buf);
				if (FOutputStream != null)
					FOutputStream.Write(Buf, 0, (Buf != null ? Buf.Length : 0));
				FDownloaded += (Buf != null ? Buf.Length : 0);
				DoProgress(FContentLength, FDownloaded, ref NeedAbort);
				if (NeedAbort)
					CancelRequest();
			}
		}

		/// <summary>
		/// Parses the URL, picks SSL, target host and port, builds all headers and the body
		/// framing, and queues the serialized head as the first data stream. It also closes a
		/// kept-alive connection to another host and sets Address and Port for Open.
		/// </summary>
		protected internal virtual void InitiateRequest(int Method, string URL)
		{
			string URLScheme = null, Host = null, Path = null, Fragment = null, Query = null;
			ushort Port = 0;
			string DefaultScheme;
			bool UseSSL;
			bool IsHttpOrHttpsUrl;

			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "InitiateRequest", "Method: " + Method.ToString());
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "InitiateRequest", "URL: " + URL);
			}
			if (FSAMLAdapter != null)
				FSAMLAdapter.Reset();

			// Used by ParseURL as the scheme when the URL has none.
			if (SSLEnabled)
				DefaultScheme = "https";
			else
				DefaultScheme = "http";

			// User name and password from the URL are written straight into FCurUsername and
			// FCurPassword.
			SBStrUtils.__Global.ParseURL(URL, false, ref URLScheme, ref FCurUsername, ref FCurPassword, ref Host, ref Port, ref Path, ref Fragment, ref Query, DefaultScheme);
			// wss counts as secure and ws as plain, so WebSocket URLs follow the same connection
			// path as http and https.
			UseSSL = SBStrUtils.__Global.StringEquals(URLScheme, "https", true) || SBStrUtils.__Global.StringEquals(URLScheme, "wss", true);
			IsHttpOrHttpsUrl = (SBStrUtils.__Global.StringEquals(URLScheme, "http", true) || SBStrUtils.__Global.StringEquals(URLScheme, "ws", true)) || UseSSL;
			// Schemes other than http, https, ws and wss are accepted only when a proxy is used.
			if (!IsHttpOrHttpsUrl && !UseHTTPProxy)
				throw new EElHTTPSClientError(100355, "Unsupported protocol name ({0}) specified in URL", URLScheme);
			// Credentials in URLs are percent-decoded. Empty ones fall back to RequestParameters.
			FCurUsername = SBEncoding.__Global.URLDecode(FCurUsername, false);
			FCurPassword = SBEncoding.__Global.URLDecode(FCurPassword, false);
			if (SBStrUtils.__Global.StringIsEmpty(FCurUsername))
				FCurUsername = FRequestParameters.Username;
			if (SBStrUtils.__Global.StringIsEmpty(FCurPassword))
				FCurPassword = FRequestParameters.Password;

			FUseEncryption = UseSSL;
			// Sets the base SSL switch. Secure schemes through a proxy and explicit schemes follow
			// the scheme; a scheme that is not HTTP, or an empty scheme, follows SSLEnabled.
			if (UseSSL && UseHTTPProxy)
				base.Enabled = FUseEncryption;
			else
				if (!IsHttpOrHttpsUrl)
				base.Enabled = FSSLEnabled;
			else
				if (SBStrUtils.__Global.StringIsEmpty(URLScheme))
				base.Enabled = FSSLEnabled;
			else
				base.Enabled = FUseEncryption;

			// Default ports are 443 for secure, 80 for plain or no scheme and 21 for ftp. Other
			// schemes keep port 0.
			if (Port == 0)
			{
				if (UseSSL)
					Port = 443;
				else
					if (IsHttpOrHttpsUrl || SBStrUtils.__Global.StringIsEmpty(URLScheme))
					Port = 80;
				else
					if (SBStrUtils.__Global.StringEquals(URLScheme, "ftp", true))
					Port = 21;
			}

			if (SBStrUtils.__Global.StringIsEmpty(Path))
				Path = "/";

			FTargetHost = Host;
			FTargetPort = Port;
			FURL = URL;
			if (Port != 0)
				FURLBase = URLScheme + "://" + Host + ":" + Port.ToString();
			else
				FURLBase = URLScheme + "://" + Host;
			if (Path == "/")
				FURLBase2 = FURLBase + Path;
			else
				FURLBase2 = FURLBase + ExtractPathPrefix(Path);


			bool allowHashSignInURL;
			// The fragment stays in the request path only when AllowHashSignInURL is set and a
			// fragment exists.
			if (FAllowHashSignInURL)
			{
				allowHashSignInURL = (Fragment != null ? Fragment.Length : 0) > 0;
			}
			else
			{
				allowHashSignInURL = false;
			}
			if (allowHashSignInURL)
				Path = Path + "#" + Fragment;
			// Query is appended to the path with no separator added here.
			Path += Query;
			SetUpHeaders();
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "InitiateRequest", "RequestMethod: " + FRequestMethod.ToString());
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "InitiateRequest", "MoreAuth: " + SBUtils.__Global.SBBoolToStr(FMoreAuth));
			}
			FChunkedReq = false;

			// Body framing is set up only for method codes 2, 7 and 0 with queued streams or event
			// data.
			if ((FRequestMethod == 2 || FRequestMethod == 7 || FRequestMethod == 0) && (FDataStreams.Count > 0 || FReadUsingEvent))
			{// POST-requests are empty for auth since content length equals 0.
				if (!FMoreAuth)
				{
					// Chunked framing is used when event data has no declared length, or when any
					// stream cannot seek.
					FChunkedReq = FReadUsingEvent && FRequestParameters.ContentLength == -1 || HasUnseekableStreams();
					// Request compression always uses chunked framing, because the compressed size
					// is unknown. The header then reads "chunked,gzip" or "chunked,deflate".
					if (UseCompression && (FRequCompressedProcessor.Deflated || FRequCompressedProcessor.Gzipped))
					{
						FChunkedReq = true;
						FToUpload = -1;
						if (FRequCompressedProcessor.Deflated)
							SetRequestHeader("Transfer-Encoding", "chunked,deflate");
						else
							SetRequestHeader("Transfer-Encoding", "chunked,gzip");
					}
					else
						if (FChunkedReq)
					{
						FToUpload = -1;
						SetRequestHeader("Transfer-Encoding", "chunked");
					}
					else
						if (FRequestParameters.ContentLength == -1)
					{
						FToUpload = 0;
						for (int i = 0; i < FDataStreams.Count; i++)
						{
							long sLen = SBStreams.__Global.StreamSize((FDataStreams[i] as TElDataStream).Stream) - (FDataStreams[i] as TElDataStream).Start;
							FToUpload += sLen;
						}
						SetRequestHeader("Content-Length", FToUpload.ToString());
					}
					else
					{
						// With a given length, SetUpHeaders has already written Content-Length
						// except in event mode, which adds it here.
						FToUpload = FRequestParameters.ContentLength;
						if (FReadUsingEvent)
							SetRequestHeader("Content-Length", FRequestParameters.ContentLength.ToString());
					}
					if (FUse100Continue)
					{
						SetRequestHeader("Expect", "100-continue");
						FUsing100Continue = true;
					}
				}
				else
				{
					// During an authentication round, the body is withheld and an explicit zero
					// length is declared.
					FToUpload = 0;
					SetRequestHeader("Content-Length", FToUpload.ToString());
				}
			}
			// Plain requests through a proxy connect to the proxy and send the full URL as the
			// target. Encrypted ones go through the tunnel settings instead.
			if (FUseHTTPProxy && !FUseEncryption && !UseWebTunneling)
			{
				Host = FHTTPProxyHost;
				Port = (ushort)FHTTPProxyPort;
				Path = URL;
			}
			// Must run after SetUpHeaders, which clears the list that the request line is inserted
			// into.
			ComposeRequest(Method, Path);
			// Handlers may edit the header list here, before it is serialized.
			DoPreparedHeaders(FRequestHeaders);
			// An extra CRLF follows the joined header lines to end the head.
			byte[] request = SBUtils.__Global.SBConcatArrays(SBStrUtils.__Global.StrToUTF8(RequestHeaders.Text), SBConstants.__Global.CRLFByteArray);
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone)
			{
				StringBuilder dumpText = new StringBuilder();
				for (int i = 0; i < RequestHeaders.Count; i++)
				{
					string line = RequestHeaders[i];
					if (line != null && (line.StartsWith("Authorization:", StringComparison.OrdinalIgnoreCase) || line.StartsWith("Proxy-Authorization:", StringComparison.OrdinalIgnoreCase)))
						line = line.Substring(0, line.IndexOf(':') + 1) + " ***";
					dumpText.Append(line).Append("\r\n");
				}
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "InitiateRequest", "Request: " + dumpText.ToString());
			}
			FRequestMethod = Method;

			MemoryStream newStream = new MemoryStream();

			newStream.Write(request, 0, (request != null ? request.Length : 0));
			newStream.Position = 0;
			// The head goes in front, so it is sent first, and ReturnSentStreams drops it on a
			// retry.
			FDataStreams.Insert(0,
				new TElDataStream(newStream, true));
			// Upload size includes the head bytes, except for chunked bodies, which keep -1.
			if (!FChunkedReq)
				FToUpload += newStream.Length;

			// Host names are compared case-insensitively; a different host or port closes the
			// kept-alive connection first.
			if (Active && (!FPrevHost.ToUpper().Equals(FTargetHost.ToUpper()) || (FPrevPort != FTargetPort)))
			{
				Close(false);
				FPrevHost = "";
				FPrevPort = 0;
			}


			// Address and Port point at the proxy when the plain-proxy branch above replaced them.
			Address = Host;
			this.Port = Port;
			URLScheme = "";
			Host = "";
			Path = "";
			Fragment = "";
			Query = "";
			SBUtils.__Global.ReleaseArray(ref request);
		}

		/// <summary>
		/// Reports whether any header line starts with HeaderStr, ignoring case. "WWW-Authenticate:
		/// NTLM xyz" matches "www-authenticate: ntlm", but "WWW-Authenticate:NTLM" without the
		/// space does not. Lines shorter than HeaderStr are skipped.
		/// </summary>
		protected internal bool IsHeaderByValue(TElStringList Headers, string HeaderStr)
		{
			string comphead;
			string head = null;
			bool result = false;
			comphead = SBStrUtils.__Global.StringToUpper(HeaderStr);
			for (int i = 0; i < Headers.Count; i++)
			{
				string str = Headers[i];
				if ((comphead != null ? comphead.Length : 0) <= (str != null ? str.Length : 0))
				{
					head = SBStrUtils.__Global.StringToUpper(SBStrUtils.__Global.StringSubstring(str, 0, (comphead != null ? comphead.Length : 0)));
				}
				else
					continue;
				result = comphead == head;
				if (result)
					break;
			}
			comphead = "";
			head = "";
			return result;
		}

		/// <summary>
		/// Clears the Digest and Basic counters, the pending-auth and skip flags and both lists of
		/// unrecognized challenges. FNTLMStep is left as it is.
		/// </summary>
		protected internal void ResetAuth()
		{
			FDigestStep = 0;
			FBasicStep = 0;
			FMoreAuth = false;
			FSkipData = false;
			AuthorizationRequest.Clear();
			ProxyAuthRequest.Clear();
		}

		/// <summary>This property contains unrecognized authorization requests.<br /></summary>
		protected internal TElStringList AuthorizationRequest
		{
			get
			{
				return FDoAuthor;
			}
		}

		/// <summary>This property contains unrecognized proxy authorization requests.<br /></summary>
		protected internal TElStringList ProxyAuthRequest
		{
			get
			{
				return FPDoAuthor;
			}
		}

		/// <summary>
		/// Builds the Cookie header line from the cookie manager, the request parameter cookies and
		/// FRequestCookies, joined with "; ". It returns an empty string when none exist. Format 2
		/// or 3 from the manager adds a $Version prefix, for example: Cookie: $Version="1"; a=1.
		/// </summary>
		protected internal string AGetRequestCookies(string Path, out int Format)
		{
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "AGetRequestCookies", "Path: " + Path);
			}
			Format = 0;
			int i;
			StringBuilder sb = new StringBuilder();
			string Cookie;
			int written = 0;

			if (FCookieManager != null)
			{
				// The manager is asked for cookies matching the directory URL and the SSL setting.
				Cookie = FCookieManager.GetCookiesForURL(FURLBase2, this.SSLEnabled, out Format);
				if (!SBStrUtils.__Global.StringIsEmpty(Cookie))
				{
					if (written > 0)
						sb.Append("; ");
					sb.Append(Cookie);
					written++;
				}
			}

			if (FRequestParameters.Cookies.Count > 0)
			{
				if (written > 0)
					sb.Append("; ");
				sb.Append(FRequestParameters.Cookie);
				written++;
			}

			if (FRequestCookies.Count > 0)
			{
				for (i = 0; i < FRequestCookies.Count; i++)
				{
					if (written > 0)
						sb.Append("; ");
					sb.Append(FRequestCookies[i]);
					written++;
				}
			}
			string result;
			if (written > 0)
			{
				if (Format > 1 && Format < 4)
					result = "Cookie: $Version=\"1\"; " + sb.ToString();
				else
					result = "Cookie: " + sb.ToString();
			}
			else
				result = "";

			sb = null;
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "AGetRequestCookies", "Format: " + SBStrUtils.__Global.IntToStr(Format));
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "AGetRequestCookies", "Result: " + result);
			}

			return result;
		}

		/// <summary>
		/// Lets the OnUnsupportedTransferEncoding handler supply a decoder for an unknown encoding.
		/// Success stays as the caller set it when no handler is attached.
		/// </summary>
		protected internal void DoUnsupportedTransferEncoding(string Encoding, ref TElHTTPEncodingProcessor Processor, ref bool Success)
		{
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "DoUnsupportedTransferEncoding", "Encoding: " + Encoding);
			}

			if (FOnUnsupportedTransferEncoding != null)
				FOnUnsupportedTransferEncoding(this, Encoding, ref Processor, ref Success);
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "DoUnsupportedTransferEncoding", "Success: " + SBUtils.__Global.SBBoolToStr(Success));
			}
		}

		/// <summary>
		/// Supplies the HTTP proxy as the tunnel endpoint when an encrypted request goes through a
		/// proxy and web tunneling is not set. Otherwise the base settings are used. The password
		/// is logged only as asterisks.
		/// </summary>
		protected internal override bool GetWebTunnelSettings(out string Address, out int Port, out int Auth, out string UserId, out string Password, TElStringList Headers)
		{
			bool result;
			if (FUseHTTPProxy && FUseEncryption && !UseWebTunneling)
			{
				result = true;
				Address = HTTPProxyHost;
				Port = HTTPProxyPort;
				Auth = HTTPProxyAuthentication;
				UserId = HTTPProxyUsername;
				Password = HTTPProxyPassword;
				if (Headers != null)
					Headers.Assign(HTTPProxyRequestHeaders);
			}
			else
				result = base.GetWebTunnelSettings(out Address, out Port, out Auth, out UserId, out Password, Headers);

			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "GetWebTunnelSettings", "Address: " + Address);
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "GetWebTunnelSettings", "Port: " + SBStrUtils.__Global.IntToStr(Port));
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "GetWebTunnelSettings", "Auth: " + SBStrUtils.__Global.IntToStr(Auth));
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "GetWebTunnelSettings", "UserId: " + UserId);
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "GetWebTunnelSettings", "Password: " + new string('*', (Password != null ? Password.Length : 0)));
				if (Headers != null)
				{
					SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "GetWebTunnelSettings", "Headers:");
					for (int I = 0; I < Headers.Count; I++)
					{
						SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "GetWebTunnelSettings", Headers[I]);
					}
				}
			}
			return result;
		}
		// setter method
		protected internal void SetCookieManager(TElCookieManager AManager)
		{
			if (AManager != FCookieManager)
			{
				FCookieManager = AManager;
			}
		}
		// setter method
		protected internal void SetSendBufferSize(int Value)
		{
			if (FSendBufferSize != Value && Value > 0)
				FSendBufferSize = Value;
		}

		/// <summary>
		/// Only ports from 1 to 65535 are accepted; other values leave the setting unchanged.
		/// </summary>
		protected internal void SetHTTPProxyPort(int Value)
		{
			if (FHTTPProxyPort != Value && Value > 0 && Value < 65536)
				FHTTPProxyPort = Value;
		}

		/// <summary>
		/// Accepts -1 (no limit) or any non-negative count.
		/// </summary>
		protected internal void SetMaxRedirections(int Value)
		{
			if (FMaxRedirections != Value && Value >= -1)
				FMaxRedirections = Value;
		}

		/// <summary>
		/// Setting a new output stream also frees any multipart reader list from before.
		/// </summary>
		protected internal virtual void SetOutputStream(Stream Stream)
		{
			FOutputStream = Stream;
			object obj = FMultipartResponse;
			SBUtils.__Global.FreeAndNil(ref obj);
			FMultipartResponse = (TElHTTPMultipartReaderList)obj;
		}
		// helper method
		protected internal void DoCookie(string Cookie)
		{
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "DoCookie", "Cookie: " + Cookie);
			}

			FResponseCookies.Add(Cookie);
			if (FOnCookie != null)
			{
				try
				{
					FOnCookie(this, Cookie);
				}
				catch (Exception E)
				{
					if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
						throw;
				}
			}
		}
		// helper method
		protected internal void DoDocumentBegin()
		{
			if (FOnDocumentBegin != null)
			{
				try
				{
					FOnDocumentBegin(this);
				}
				catch (Exception E)
				{
					if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
						throw;
				}
			}
		}
		// helper method
		protected internal void DoDocumentEnd()
		{
			if (FOnDocumentEnd != null)
			{
				try
				{
					FOnDocumentEnd(this);
				}
				catch (Exception E)
				{
					if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
						throw;
				}
			}

			object obj;
			if (FTransferEncodings != null)
			{
				obj = FTransferEncodings;
				SBUtils.__Global.FreeAndNil(ref obj);
				FTransferEncodings = (TElStringList)obj;
			}

			if (FSAMLAdapter != null)
			{
				TElHTTPSClientParams Params = new TElHTTPSClientParams();
				try
				{
					CreateSAMLParams(Params);
					FSAMLAdapter.HandleDocumentEnd(Params);
					ApplySAMLParams(Params);
				}
				finally
				{
					obj = Params;
					SBUtils.__Global.FreeAndNil(ref obj);
					Params = (TElHTTPSClientParams)obj;
				}
			}
		}
		// helper method
		protected internal void DoDynamicDataNeeded(byte[] Buffer, int ToRead, ref int Read)
		{
			Read = 0;
			if (FOnDynamicDataNeeded != null)
				FOnDynamicDataNeeded(this, Buffer, ToRead, ref Read);
		}
		// helper method
		protected internal void DoProgress(long Total, long Current, ref bool Cancel)
		{
			Cancel = false;
			if (FOnProgress != null)
				FOnProgress(this, Total, Current, ref Cancel);
		}
		// helper method
		protected internal void DoRedirection(string OldURL, ref string NewURL, ref bool AllowRedirection)
		{
			if (FSAMLAdapter != null)
			{
				TElHTTPSClientParams Params = new TElHTTPSClientParams();
				try
				{
					CreateSAMLParams(Params);
					Params.NewURL = NewURL;
					Params.AllowRedirection = AllowRedirection;
					FSAMLAdapter.HandleRedirection(Params);
					ApplySAMLParams(Params);
					NewURL = Params.NewURL;
					AllowRedirection = Params.AllowRedirection;
				}
				finally
				{
					object obj = Params;
					SBUtils.__Global.FreeAndNil(ref obj);
					Params = (TElHTTPSClientParams)obj;
				}
			}
			if (FOnRedirection != null)
				FOnRedirection(this, OldURL, ref NewURL, ref AllowRedirection);
		}
		// helper method
		protected internal void DoSendData(byte[] Buffer, int StartIndex, int Size)
		{
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "DoSendData", "Buffer:");
				SBDumper.__Global.Dumper.WriteBinary(TSBDumperDetailLevel.ddlTrace, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "DoSendData", Buffer, StartIndex, Size);
			}
			if (FOnSendData != null)
				FOnSendData(this, SBUtils.__Global.CloneArray(Buffer, StartIndex, Size));
		}
		// helper method
		protected internal void DoPreparedHeaders(TElStringList Headers)
		{
			if (FOnPreparedHeaders != null)
			{
				try
				{
					FOnPreparedHeaders(this, Headers);
				}
				catch (Exception E)
				{
					if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
						throw;
				}
			}
		}
		// helper method
		protected internal void DoReceivingHeaders(TElStringList Headers)
		{
			if (FOnReceivingHeaders != null)
			{
				try
				{
					FOnReceivingHeaders(this, Headers);
				}
				catch (Exception E)
				{
					if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
						throw;
				}
			}
		}
		// helper method
		protected internal void DoBeforeWebSocketClientUsed(TElWebSocketClient Client, TElHTTPSClient HTTPClient)
		{
			if (FOnBeforeWebSocketClientUsed != null)
				FOnBeforeWebSocketClientUsed(this, Client, HTTPClient);
		}
		// helper method
		protected internal void DoWebSocketConnectionEstablished(TElWebSocketClient Client)
		{
			if (FOnWebSocketConnectionEstablished != null)
				FOnWebSocketConnectionEstablished(this, Client);
		}

		/// <summary>
		/// Copies request state into the parameter object for the SAML adapter. The stream lists
		/// are shared by reference, so the adapter sees the live queues.
		/// </summary>
		protected internal void CreateSAMLParams(TElHTTPSClientParams Params)
		{
			Params.DoReconnect = FDoReconnect;
			Params.IntoDataRedirection = FIntoDataRedirection;
			Params.RelocationURL = FRelocationURL;
			Params.RequestMethod = FRequestMethod;
			Params.ContentLength = FRequestParameters.ContentLength;
			Params.ContentType = FRequestParameters.ContentType;
			Params.SentStreams = FSentStreams;
			Params.DataStreams = FDataStreams;
			Params.ServerStatusCode = FServerStatusCode;
			Params.URL = FURL;
		}

		/// <summary>
		/// Copies back the fields an adapter may change. The stream lists were shared, so they need
		/// no copy.
		/// </summary>
		protected internal void ApplySAMLParams(TElHTTPSClientParams Params)
		{
			FDoReconnect = Params.DoReconnect;
			FIntoDataRedirection = Params.IntoDataRedirection;
			FRelocationURL = Params.RelocationURL;
			FRequestMethod = Params.RequestMethod;
			FRequestParameters.ContentLength = Params.ContentLength;
			FRequestParameters.ContentType = Params.ContentType;
		}

		/// <summary>
		/// Event accessors in this group combine and remove delegates on the backing fields, so
		/// several handlers can be attached.
		/// </summary>
		public event TSBHTTPBeforeWebSocketClientUsedEvent OnBeforeWebSocketClientUsed
		{
			add
			{
				FOnBeforeWebSocketClientUsed = System.Delegate.Combine(FOnBeforeWebSocketClientUsed, value) as TSBHTTPBeforeWebSocketClientUsedEvent;
			}
			remove
			{
				FOnBeforeWebSocketClientUsed = System.Delegate.Remove(FOnBeforeWebSocketClientUsed, value) as TSBHTTPBeforeWebSocketClientUsedEvent;
			}
		}

		public event TSBHTTPWebSocketConnectionEstablishedEvent OnWebSocketConnectionEstablished
		{
			add
			{
				FOnWebSocketConnectionEstablished = System.Delegate.Combine(FOnWebSocketConnectionEstablished, value) as TSBHTTPWebSocketConnectionEstablishedEvent;
			}
			remove
			{
				FOnWebSocketConnectionEstablished = System.Delegate.Remove(FOnWebSocketConnectionEstablished, value) as TSBHTTPWebSocketConnectionEstablishedEvent;
			}
		}

		public event TSBHTTPCookieEvent OnCookie
		{
			add
			{
				FOnCookie = System.Delegate.Combine(FOnCookie, value) as TSBHTTPCookieEvent;
			}
			remove
			{
				FOnCookie = System.Delegate.Remove(FOnCookie, value) as TSBHTTPCookieEvent;
			}
		}

		public event SBUtils.TSBDataEvent OnData
		{
			add
			{
				FOnData = System.Delegate.Combine(FOnData, value) as SBUtils.TSBDataEvent;
			}
			remove
			{
				FOnData = System.Delegate.Remove(FOnData, value) as SBUtils.TSBDataEvent;
			}
		}

		public event TNotifyEvent OnDocumentBegin
		{
			add
			{
				FOnDocumentBegin = System.Delegate.Combine(FOnDocumentBegin, value) as TNotifyEvent;
			}
			remove
			{
				FOnDocumentBegin = System.Delegate.Remove(FOnDocumentBegin, value) as TNotifyEvent;
			}
		}

		public event TNotifyEvent OnDocumentEnd
		{
			add
			{
				FOnDocumentEnd = System.Delegate.Combine(FOnDocumentEnd, value) as TNotifyEvent;
			}
			remove
			{
				FOnDocumentEnd = System.Delegate.Remove(FOnDocumentEnd, value) as TNotifyEvent;
			}
		}

		public event TSBHTTPHeadersEvent OnReceivingHeaders
		{
			add
			{
				FOnReceivingHeaders = System.Delegate.Combine(FOnReceivingHeaders, value) as TSBHTTPHeadersEvent;
			}
			remove
			{
				FOnReceivingHeaders = System.Delegate.Remove(FOnReceivingHeaders, value) as TSBHTTPHeadersEvent;
			}
		}

		public event TSBHTTPRedirectionEvent OnRedirection
		{
			add
			{
				FOnRedirection = System.Delegate.Combine(FOnRedirection, value) as TSBHTTPRedirectionEvent;
			}
			remove
			{
				FOnRedirection = System.Delegate.Remove(FOnRedirection, value) as TSBHTTPRedirectionEvent;
			}
		}

		public event TSBHTTPHeadersEvent OnPreparedHeaders
		{
			add
			{
				FOnPreparedHeaders = System.Delegate.Combine(FOnPreparedHeaders, value) as TSBHTTPHeadersEvent;
			}
			remove
			{
				FOnPreparedHeaders = System.Delegate.Remove(FOnPreparedHeaders, value) as TSBHTTPHeadersEvent;
			}
		}

		public event TSBProgressEvent OnProgress
		{
			add
			{
				FOnProgress = System.Delegate.Combine(FOnProgress, value) as TSBProgressEvent;
			}
			remove
			{
				FOnProgress = System.Delegate.Remove(FOnProgress, value) as TSBProgressEvent;
			}
		}

		public event TSBHTTPDynamicDataNeededEvent OnDynamicDataNeeded
		{
			add
			{
				FOnDynamicDataNeeded = System.Delegate.Combine(FOnDynamicDataNeeded, value) as TSBHTTPDynamicDataNeededEvent;
			}
			remove
			{
				FOnDynamicDataNeeded = System.Delegate.Remove(FOnDynamicDataNeeded, value) as TSBHTTPDynamicDataNeededEvent;
			}
		}

		/// <summary>
		/// Sets defaults: port 80, HTTP 1.1, compression on, a 4194304-byte send buffer, 10
		/// redirects and proxy port 3128. ResetAuth is called only after the lists it clears have
		/// been created.
		/// </summary>
		public TElHTTPSClient(TSBComponentBase AOwner)
            : base(AOwner)
        {
			FUseOAuth2 = false;
			FHTTPProxyHost = "";
			FHTTPProxyPort = 3128;
			FHTTPProxyUsername = "";
			FHTTPProxyPassword = "";
			FHTTPProxyAuthentication = 0;
			FUseHTTPProxy = false;
			FRequestHeaders = new TElStringList();
			FResponseHeaders = new TElStringList();
			FRequestCookies = new TElStringList();
			FResponseCookies = new TElStringList();
			FDataStreams = new TSBObjectList();
			FSentStreams = new TSBObjectList();
			Port = 80;
			FDate = DateTime.UtcNow;
			SBUtils.__Global.SetLength(ref FBuffer, 0);
			FDelimiter = SBConstants.__Global.CRLFByteArray;
			FRequestParameters = new TElHTTPRequestParams();
			FKeepAlivePolicy = TSBHTTPKeepAlivePolicy.kapStandardDefined;
			FReqChunkedProcessor = new TElHTTPChunkedProcessor();
			FRespChunkedProcessor = new TElHTTPChunkedProcessor();
			FReadUsingEvent = false;
			FChunked = false;
			FChunkedReq = false;
			FReqChunkedProcessor.Initialize(true);
			FRespChunkedProcessor.Initialize(false);
			FUseCompression = true;
			FRespCompressedProcessor = new TElHTTPCompressedProcessor();
			FRespCompressedProcessor.Initialize(false);
			FRespTransCompressedProcessor = new TElHTTPCompressedProcessor();
			FRespTransCompressedProcessor.Initialize(false);
			FRequCompressedProcessor = new TElHTTPCompressedProcessor();
			FRequCompressedProcessor.Initialize(true);
			FSendBufferSize = 4194304;
			FMaxRedirections = 10;
			FAuthPrefs = new TElStringList();
			FDoAuthor = new TElStringList();
			FPDoAuthor = new TElStringList();
			FUse100Continue = false;
			ResetAuth();
			FAuthPrefs.Add("NTLM");
			FAuthPrefs.Add("Digest");
			FOnPreparedHeaders = null;
			FOnReceivingHeaders = null;
			FCustomRequestMethod = "";
			FHTTPProxyRequestHeaders = new TElStringList();
			FSuppressRedirectionContent = true;
			FVersion = TSBHTTPVersion.hvHTTP11;
			FIgnoreUnknownTransferEncodings = false;
			FParseResponse = false;
			FMultipartResponse = null;
			FAllowHashSignInURL = false;
        }

		/// <summary>
		/// Creates a client with no owner.
		/// </summary>
		public TElHTTPSClient() : this(null)
		{

		}
		/// <summary>Frees all resources allocated</summary>
		public override void Destroy()
		{
			object obj;
			obj = FHTTPProxyRequestHeaders;
			SBUtils.__Global.FreeAndNil(ref obj);
			FHTTPProxyRequestHeaders = (TElStringList)obj;
			obj = FRequestHeaders;
			SBUtils.__Global.FreeAndNil(ref obj);
			FRequestHeaders = (TElStringList)obj;
			obj = FResponseHeaders;
			SBUtils.__Global.FreeAndNil(ref obj);
			FResponseHeaders = (TElStringList)obj;
			obj = FRequestCookies;
			SBUtils.__Global.FreeAndNil(ref obj);
			FRequestCookies = (TElStringList)obj;
			obj = FResponseCookies;
			SBUtils.__Global.FreeAndNil(ref obj);
			FResponseCookies = (TElStringList)obj;
			obj = FDoAuthor;
			SBUtils.__Global.FreeAndNil(ref obj);
			FDoAuthor = (TElStringList)obj;
			obj = FPDoAuthor;
			SBUtils.__Global.FreeAndNil(ref obj);
			FPDoAuthor = (TElStringList)obj;
			obj = FAuthPrefs;
			SBUtils.__Global.FreeAndNil(ref obj);
			FAuthPrefs = (TElStringList)obj;
			MoveStreamsToSent(true, true);
			obj = FDataStreams;
			SBUtils.__Global.FreeAndNil(ref obj);
			FDataStreams = (TSBObjectList)obj;
			obj = FSentStreams;
			SBUtils.__Global.FreeAndNil(ref obj);
			FSentStreams = (TSBObjectList)obj;
			obj = FRequestParameters;
			SBUtils.__Global.FreeAndNil(ref obj);
			FRequestParameters = (TElHTTPRequestParams)obj;
			obj = FReqChunkedProcessor;
			SBUtils.__Global.FreeAndNil(ref obj);
			FReqChunkedProcessor = (TElHTTPChunkedProcessor)obj;
			obj = FRespChunkedProcessor;
			SBUtils.__Global.FreeAndNil(ref obj);
			FRespChunkedProcessor = (TElHTTPChunkedProcessor)obj;
			obj = FRespCompressedProcessor;
			SBUtils.__Global.FreeAndNil(ref obj);
			FRespCompressedProcessor = (TElHTTPCompressedProcessor)obj;
			obj = FRespTransCompressedProcessor;
			SBUtils.__Global.FreeAndNil(ref obj);
			FRespTransCompressedProcessor = (TElHTTPCompressedProcessor)obj;
			obj = FRequCompressedProcessor;
			SBUtils.__Global.FreeAndNil(ref obj);
			FRequCompressedProcessor = (TElHTTPCompressedProcessor)obj;
			obj = FMultipartResponse;
			SBUtils.__Global.FreeAndNil(ref obj);
			FMultipartResponse = (TElHTTPMultipartReaderList)obj;
			if (FTransferEncodings != null)
			{
				obj = FTransferEncodings;
				SBUtils.__Global.FreeAndNil(ref obj);
				FTransferEncodings = (TElStringList)obj;
			}
			FCustomRequestMethod = "";
			SBUtils.__Global.ReleaseArray(ref FBuffer);
			FHTTPProxyHost = "";
			FHTTPProxyUsername = "";
			FHTTPProxyPassword = "";
			FServerReasonPhrase = "";
			FPrevHost = "";
			FTargetHost = "";
			FURL = "";
			FURLBase = "";
			FURLBase2 = "";
			FRelocationURL = "";
			FOutputStream = null;
			SBUtils.__Global.ReleaseArray(ref FDelimiter);
			base.Destroy();
		}

		/// <summary>
		/// This method retrieves the websocket endpoint accessible at the specified URI
		/// </summary>
		/// <param name="URL">The websocket endpoint URI</param>
		/// <param name="WSClient">The instance of the websocket client that will be returned from the call.</param>
		/// <param name="Socket">The instance of the socket that contains a connection to the server.</param>
		/// <returns>The HTTP response code. 101 in case the websocket endpoint has been retrieved successfully.</returns>
		public int StartWS(string URL, out TElWebSocketClient WSClient, out TElSocket Socket)
		{
			string key;

			WSClient = null;
			Socket = null;
			int result = -1;
			TElWebSocketClient client = null;
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "StartWS", "URL: " + URL);
			}

			TElHTTPSClient HTTPClient = new TElHTTPSClient();
			try
			{
				HTTPClient.CertStorage = CertStorage;
				HTTPClient.ClientCertStorage = this.ClientCertStorage;
				HTTPClient.CookieManager = CookieManager;
				HTTPClient.AutoValidateCertificates = AutoValidateCertificates;

				HTTPClient.HTTPProxyAuthentication = HTTPProxyAuthentication;
				HTTPClient.HTTPProxyHost = HTTPProxyHost;
				HTTPClient.HTTPProxyPassword = HTTPProxyPassword;
				HTTPClient.HTTPProxyPort = HTTPProxyPort;
				HTTPClient.HTTPProxyUsername = HTTPProxyUsername;
				HTTPClient.HTTPProxyRequestHeaders.Assign(HTTPProxyRequestHeaders);
				HTTPClient.UseHTTPProxy = UseHTTPProxy;
				HTTPClient.HTTPVersion = TSBHTTPVersion.hvHTTP11;
				HTTPClient.LocalAddress = LocalAddress;
				HTTPClient.LocalPort = LocalPort;
				HTTPClient.MaxRedirections = MaxRedirections;
				HTTPClient.RenegotiationAttackPreventionMode = this.RenegotiationAttackPreventionMode;
				HTTPClient.RequestParameters.UserAgent = RequestParameters.UserAgent;
				HTTPClient.SocketBinding.Assign(SocketBinding);
				HTTPClient.SocketTimeout = SocketTimeout;
				HTTPClient.SocksAuthentication = SocksAuthentication;
				HTTPClient.SocksPassword = SocksPassword;
				HTTPClient.SocksPort = SocksPort;
				HTTPClient.SocksServer = SocksServer;
				HTTPClient.SocksUseIPv6 = SocksUseIPv6;
				HTTPClient.SocksUserCode = SocksUserCode;
				HTTPClient.SocksVersion = SocksVersion;
				HTTPClient.UseSocks = UseSocks;
				HTTPClient.SSLEnabled = SSLEnabled;
				HTTPClient.SuppressRedirectionContent = SuppressRedirectionContent;
				HTTPClient.UseDigestAuth = UseDigestAuth;
				HTTPClient.UseIPv6 = UseIPv6;
				HTTPClient.UseNTLMAuth = UseNTLMAuth;
				HTTPClient.Versions = Versions;
				HTTPClient.WebTunnelAddress = WebTunnelAddress;
				HTTPClient.WebTunnelAuthentication = WebTunnelAuthentication;
				HTTPClient.WebTunnelPassword = WebTunnelPassword;
				HTTPClient.WebTunnelPort = WebTunnelPort;
				HTTPClient.WebTunnelRequestHeaders.Assign(WebTunnelRequestHeaders);
				HTTPClient.WebTunnelUserId = WebTunnelUserId;
				HTTPClient.UseWebTunneling = UseWebTunneling;
				HTTPClient.OnCertificateChoose += FOnCertificateChoose;
				HTTPClient.OnCertificateNeededEx += FOnCertificateNeededEx;
				HTTPClient.OnCertificateStatus += FOnCertificateStatus;
				HTTPClient.OnCertificateValidate += FOnCertificateValidate;
				HTTPClient.OnBeforeWebSocketClientUsed += FOnBeforeWebSocketClientUsed;
				HTTPClient.OnWebSocketConnectionEstablished += FOnWebSocketConnectionEstablished;

				client = new TElWebSocketClient();
				client.ParentObject = HTTPClient;
				DoBeforeWebSocketClientUsed(client, HTTPClient);

				// The key is kept, so the server's Sec-WebSocket-Accept can be checked against
				// CreateWebSocketAccept of the same key.
				key = TElWebSocketClient.MetaClass.Instance.CreateWebSocketKey();
				HTTPClient.RequestParameters.Connection = "Upgrade";
				HTTPClient.RequestParameters.CustomHeaders.Add("Upgrade: websocket");
				HTTPClient.RequestParameters.CustomHeaders.Add("Sec-WebSocket-Version: 13");
				HTTPClient.RequestParameters.CustomHeaders.Add("Sec-WebSocket-Key: " + key);

				string WSProtocol = client.ProtocolStr;
				if ((WSProtocol != null ? WSProtocol.Length : 0) > 0)
					HTTPClient.RequestParameters.CustomHeaders.Add("Sec-WebSocket-Protocol: " + WSProtocol);

				string WSExtensions = client.ExtensionsStr;
				if ((WSExtensions != null ? WSExtensions.Length : 0) > 0)
					HTTPClient.RequestParameters.CustomHeaders.Add("Sec-WebSocket-Extensions: " + WSExtensions);

				// PerformExchange stops at a 101 head, so Get returns before reading any body.
				result = HTTPClient.Get(URL);
				if (result != 101)
				{
					return result;
				}

				string upgradeHeader = TElHTTPUtils.GetHeaderByName(HTTPClient.ResponseHeaders, "Upgrade");
				string connectionHeader = TElHTTPUtils.GetHeaderByName(HTTPClient.ResponseHeaders, "Connection");

				// The upgrade is accepted only when Upgrade contains WEBSOCKET, Connection
				// contains UPGRADE and the accept value matches; otherwise the result becomes -1.
				if ((upgradeHeader.ToUpper().IndexOf("WEBSOCKET") < 0 ||
					connectionHeader.ToUpper().IndexOf("UPGRADE") < 0 ||
					!SBStrUtils.__Global.StringEquals(TElHTTPUtils.GetHeaderByName(HTTPClient.ResponseHeaders, "Sec-WebSocket-Accept"), TElWebSocketClient.MetaClass.Instance.CreateWebSocketAccept(key))))
				{
					result = -1;
					return result;
				}

				client.PeerSubProtocolStr = TElHTTPUtils.GetHeaderByName(HTTPClient.ResponseHeaders, "Sec-WebSocket-Protocol");
				client.PeerExtensionsStr = TElHTTPUtils.GetHeaderByName(HTTPClient.ResponseHeaders, "Sec-WebSocket-Extensions");

				// The HTTP parser stops taking data before the connection goes to the WebSocket
				// client, so frames are not read as HTTP.
				HTTPClient.RemoveInputDataHandler();
				client.SetControl(HTTPClient.Client);
				DoWebSocketConnectionEstablished(client);
				WSClient = client;
				Socket = HTTPClient.InternalSocket;
			}
			finally
			{
				// Cleanup runs on failure only; a successful result leaves the helper client open.
				if (result != 101)
				{
					HTTPClient.Close(true);
					object obj = client;
					SBUtils.__Global.FreeAndNil(ref obj);
					client = (TElWebSocketClient)obj;
				}
			}

			return result;
		}

		/// <summary>
		/// This method performs a custom request (with a user-defined request method and no content)
		/// </summary>
		/// <param name="URL">The URL to perform the request on.</param>
		/// <param name="Method">A custom method (request method) to use when performing the request</param>
		/// <returns>The HTTP response code.</returns>
		/// <remarks>
		///    This method is intended for calling non-standard HTTP functions and accessing
		///    non-standard resources ("extensions" of the original HTTP specification).
		/// </remarks>
		public int CustomRequest(string URL, string Method)
		{
			int Result = 0;
			FDataStreams.Clear();
			FRequestParameters.ContentLength = -1;
			FCustomRequestMethod = Method;
			Result = PerformRequest(0, URL);
			return Result;
		}

		/// <summary>
		/// This method performs a custom request (with a user-defined request method and content)
		/// </summary>
		/// <param name="URL">The URL to perform the request on.</param>
		/// <param name="Method">A custom method (request method) to use when performing the request</param>
		/// <param name="Content">Content of the request. The content will be uploaded to the server along with the request itself.</param>
		/// <param name="CloseStream">set to true to close the content stream after upload</param>
		/// <returns>The HTTP response code.</returns>
		public int CustomRequest(string URL, string Method, Stream Content, bool CloseStream = false)
		{
			int Result = 0;
			FDataStreams.Clear();
			FDataStreams.Add(new TElDataStream(Content, CloseStream));
			FRequestParameters.ContentLength = Content.Length;
			FCustomRequestMethod = Method;
			Result = PerformRequest(0, URL);
			return Result;
		}

		/// <summary>
		/// This method performs a custom request (with a user-defined request method and content)
		/// </summary>
		/// <param name="URL">The URL to perform the request on.</param>
		/// <param name="Method">A custom method (request method) to use when performing the request</param>
		/// <param name="Content">Content of the request. The content will be uploaded to the server along with the request itself.</param>
		/// <returns>The HTTP response code.</returns>
		public int CustomRequest(string URL, string Method, string Content)
		{
			int Result = 0;
			byte[] dat = SBStrUtils.__Global.StrToUTF8(Content);
			FDataStreams.Clear();
			FDataStreams.Add(new TElDataStream(dat));
			FRequestParameters.ContentLength = (dat != null ? dat.Length : 0);
			FCustomRequestMethod = Method;
			Result = PerformRequest(0, URL);
			return Result;
		}

		/// <summary>
		/// This method performs a custom request (with a user-defined request method and content)
		/// </summary>
		/// <param name="URL">The URL to perform the request on.</param>
		/// <param name="Method">A custom method (request method) to use when performing the request</param>
		/// <param name="Content">Content of the request. The content will be uploaded to the server along with the request itself.</param>
		/// <returns>The HTTP response code.</returns>
		public int CustomRequest(string URL, string Method, byte[] Content)
		{
			int Result = 0;
			FDataStreams.Clear();
			FDataStreams.Add(new TElDataStream(Content));
			FRequestParameters.ContentLength = (Content != null ? Content.Length : 0);
			FCustomRequestMethod = Method;
			Result = PerformRequest(0, URL);
			return Result;
		}

		/// <summary>
		/// Performs a GET request on the specified URL.
		/// </summary>
		/// <param name="URL">Target URL</param>
		public int Get(string URL)
		{
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "Get", "URL: " + URL);
			}
			FDataStreams.Clear();
			FRequestParameters.ContentLength = -1;
			int ret = PerformRequest(1, URL);
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "Get", "Result: " + SBStrUtils.__Global.IntToStr(ret));
			}
			return ret;
		}

		/// <summary>
		/// Performs a HEAD request on the specified URL.
		/// </summary>
		/// <param name="URL">Target URL</param>
		public int Head(string URL)
		{
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "Head", "URL: " + URL);
			}
			FDataStreams.Clear();
			FRequestParameters.ContentLength = -1;
			int ret = PerformRequest(3, URL);
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "Head", "Result: " + SBStrUtils.__Global.IntToStr(ret));
			}
			return ret;
		}

		/// <summary>
		/// Performs an OPTIONS request on the specified URL.
		/// </summary>
		/// <param name="URL">target URL</param>
		public int Options(string URL)
		{
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "Options", "URL: " + URL);
			}
			FDataStreams.Clear();
			FRequestParameters.ContentLength = -1;
			int ret = PerformRequest(4, URL);
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "Options", "Result: " + SBStrUtils.__Global.IntToStr(ret));
			}
			return ret;
		}

		/// <summary>
		/// Performs a DELETE request on the specified URL.
		/// </summary>
		/// <param name="URL">target URL</param>
		public int Delete(string URL)
		{
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "Delete", "URL: " + URL);
			}
			FDataStreams.Clear();
			FRequestParameters.ContentLength = -1;
			int ret = PerformRequest(5, URL);
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "Delete", "Result: " + SBStrUtils.__Global.IntToStr(ret));
			}
			return ret;
		}

		/// <summary>
		/// Performs a TRACE request on the specified URL.
		/// </summary>
		/// <param name="URL">target URL</param>
		public int Trace(string URL)
		{
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "Trace", "URL: " + URL);
			}
			FDataStreams.Clear();
			FRequestParameters.ContentLength = -1;
			int ret = PerformRequest(6, URL);
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "Trace", "Result: " + SBStrUtils.__Global.IntToStr(ret));
			}
			return ret;
		}

		/// <summary>
		/// Performs a POST request on the specified URL, uploading the specified content to it.
		/// </summary>
		/// <param name="URL">target URL</param>
		/// <param name="Content">string containing the content to upload</param>
		public int Post(string URL, string Content)
		{
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "Post", "URL: " + URL);
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "Post", "Content: " + Content);
			}
			MemoryStream newStream = new MemoryStream();
			byte[] tmp = SBStrUtils.__Global.StrToUTF8(Content);
			newStream.Write(tmp, 0, (tmp != null ? tmp.Length : 0));
			SBUtils.__Global.ReleaseArray(ref tmp);
			newStream.Position = 0;
			FDataStreams.Clear();
			FDataStreams.Add(new TElDataStream(newStream, true));
			FRequestParameters.ContentLength = -1;
			int result = PerformRequest(2, URL);
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "Post", "Result: " + SBStrUtils.__Global.IntToStr(result));
			}
			return result;
		}

		/// <summary>
		/// <p>Performs a POST request on the specified URL, uploading the specified content to it.</p>
		/// </summary>
		/// <param name="URL">target URL</param>
		/// <param name="Content">binary content to upload</param>
		public int Post(string URL, byte[] Content)
		{
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "Post", "URL: " + URL);
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "Post", "Content:");
				SBDumper.__Global.Dumper.WriteBinary(TSBDumperDetailLevel.ddlTrace, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "Post", Content, 0, (Content != null ? Content.Length : 0));
			}
			MemoryStream newStream = new MemoryStream();
			newStream.Write(Content, 0, (Content != null ? Content.Length : 0));
			newStream.Position = 0;
			FDataStreams.Clear();
			FDataStreams.Add(new TElDataStream(newStream, true));
			FRequestParameters.ContentLength = -1;
			int result = PerformRequest(2, URL);
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "Post", "Result: " + SBStrUtils.__Global.IntToStr(result));
			}
			return result;
		}

		/// <summary>
		/// Performs a POST request on the specified URL, uploading the specified content to it.
		/// </summary>
		/// <param name="URL">target URL</param>
		/// <param name="Content">content to upload</param>
		/// <param name="CloseStream">set to true to close the content stream after upload</param>
		public int Post(string URL, Stream Content, bool CloseStream = false)
		{
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "Post", "URL: " + URL);
				if (Content != null)
				{
					SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "Post", "Content:");
					SBDumper.__Global.Dumper.WriteBinary(TSBDumperDetailLevel.ddlTrace, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "Post", Content);
				}
				else
				{
					SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "Post", "Content: empty");
				}
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "Post", "CloseStream: " + SBUtils.__Global.SBBoolToStr(CloseStream));
			}

			FDataStreams.Clear();
			FDataStreams.Add(new TElDataStream(Content, CloseStream));
			FRequestParameters.ContentLength = -1;
			int result = PerformRequest(2, URL);
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "Post", "Result: " + SBStrUtils.__Global.IntToStr(result));
			}
			return result;
		}

		/// <summary>
		/// Performs a POST request as if it was posted by submitting a Web form, optionally with a file (multipart form).
		/// </summary>
		/// <param name="URL">target URL</param>
		/// <param name="Fields">list of strings, one per form field, containing name=value pairs</param>
		/// <param name="FileField"></param>
		/// <param name="FileName"></param>
		/// <param name="FileStream"></param>
		/// <param name="ContentType"></param>
		/// <param name="CloseStream"></param>
		public int PostWebForm(string URL, TElStringList Fields, string FileField = "", string FileName = "", Stream FileStream = null, string ContentType = "", bool CloseStream = false)
		{
			int result = PostWebForm(URL, Fields, FileField, FileName, FileStream, ContentType, CloseStream, "");
			return result;
		}

		/// <summary>
		/// <p>Variant of PostWebForm method for posting multipart forms (forms that contain a file).</p>
		/// </summary>
		/// <param name="URL"></param>
		/// <param name="Fields"></param>
		/// <param name="FileField"></param>
		/// <param name="FileName"></param>
		/// <param name="FileStream"></param>
		/// <param name="ContentType"></param>
		/// <param name="CloseStream"></param>
		/// <param name="Charset"></param>
		/// <returns></returns>
		public int PostWebForm(string URL, TElStringList Fields, string FileField, string FileName, Stream FileStream, string ContentType, bool CloseStream, string Charset)
		{
			string boundary = null;
			string ParamName = null, ParamValue = null;
			byte[] all = null;
			MemoryStream newStream;
			int i, desc;
			bool paramExists = false;
			string temp = null; string stemp;
			byte[] tmparr, tmpres;

			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "PostWebForm", "URL: " + URL);
				if (Fields != null)
				{
					SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "PostWebForm", "Fields:");
					for (i = 0, desc = Fields.Count - 1; i <= desc; i++)
					{
						SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "PostWebForm", Fields[i]);
					}
				}
				else
				{
					SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "PostWebForm", "Fields: empty");
				}
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "PostWebForm", "FileField: " + FileField);
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "PostWebForm", "FileName: " + FileName);
				if (FileStream != null)
				{
					SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "PostWebForm", "FileStream:");
					SBDumper.__Global.Dumper.WriteBinary(TSBDumperDetailLevel.ddlTrace, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "PostWebForm", FileStream);
				}
				else
				{
					SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "PostWebForm", "Content: empty");
				}
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "PostWebForm", "ContentType: " + ContentType);
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "PostWebForm", "Charset: " + Charset);
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "PostWebForm", "CloseStream: " + SBUtils.__Global.SBBoolToStr(CloseStream));
			}
			FDataStreams.Clear();
			FRequestParameters.ContentLength = -1;
			if (FileStream != null)
			{
				if (SBStrUtils.__Global.StringIsEmpty(ContentType))
					ContentType = "application/octet-stream";
				// A fixed boundary token is used. The Content-Type parameter drops its first two
				// dashes, because multipart delimiter lines are written as "--" followed by the
				// parameter.
				boundary = "-----------------------------114782935826962";
				FRequestParameters.ContentType = "multipart/form-data; boundary=" + SBStrUtils.__Global.StringSubstring(boundary, 2, (boundary != null ? boundary.Length : 0) - 2);
				SBUtils.__Global.SetLength(ref all, 0);
				if (Fields != null && Fields.Count > 0)
				{
					for (i = 0, desc = (Fields.Count - 1); i <= desc; i++)
					{
						// Entries without a value are sent as empty fields.
						SplitParam(Fields[i], ref ParamName, ref ParamValue, ref paramExists);
						if (!paramExists)
							ParamValue = "";
						temp = EncodeFormData(ParamName, ParamValue, boundary);

						tmparr = all;
						tmpres = SBStrUtils.__Global.StrToUTF8(temp);
						all = SBUtils.__Global.SBConcatArrays(tmparr, tmpres);
						SBUtils.__Global.ReleaseArray(ref tmparr);
						SBUtils.__Global.ReleaseArray(ref tmpres);
					}
				}

				newStream = new MemoryStream();
				newStream.Write(all, 0, (all != null ? all.Length : 0));
				SBUtils.__Global.ReleaseArray(ref all);
				newStream.Position = 0;
				FDataStreams.Add(new TElDataStream(newStream, true));

				newStream = new MemoryStream();
				// Non-ASCII field and file names become encoded-words through EncodeFieldValue
				// before the part header is built.
				all = SBUtils.__Global.BytesOfString(boundary + "\r\nContent-Disposition: form-data; name=\"" + EncodeFieldValue(FileField, Charset) + "\"; filename=\"" + EncodeFieldValue(FileName, Charset) + "\"" + "\r\n" + "Content-Type: " + ContentType + "\r\n\r\n");
				newStream.Write(all, 0, (all != null ? all.Length : 0));
				newStream.Position = 0;
				FDataStreams.Add(new TElDataStream(newStream, true));
				// The file stream sits between its part header and the closing delimiter, and is
				// closed afterwards only when CloseStream is set.
				FDataStreams.Add(new TElDataStream(FileStream, CloseStream));
				// The closing delimiter adds "--" after the boundary, marking the last part.
				all = SBUtils.__Global.BytesOfString("\r\n" + boundary + "--" + "\r\n");
				newStream = new MemoryStream();
				newStream.Write(all, 0, (all != null ? all.Length : 0));
				SBUtils.__Global.ReleaseArray(ref all);
				newStream.Position = 0;
				FDataStreams.Add(new TElDataStream(newStream, true));
			}
			else
			{ // if FileStream = nil
				if (SBStrUtils.__Global.StringIsEmpty(ContentType))
					FRequestParameters.ContentType = "application/x-www-form-urlencoded";
				else
					FRequestParameters.ContentType = ContentType;

				// generating: Application/x-www-urlencoded content
				if (Fields != null)
				{
					SBUtils.__Global.SetLength(ref all, 0);
					for (i = 0, desc = Fields.Count - 1; i <= desc; i++)
					{
						SplitParam(Fields[i], ref ParamName, ref ParamValue, ref paramExists);
						// "a=b c" becomes "a=" plus the encoded value. "flag" stays a bare encoded
						// name, and a name ending in '=' keeps an empty value. Entries after the
						// first are joined with '&'.
						if (paramExists)
							temp = SBEncoding.__Global.URLEncode(ParamName, Charset) + "=" + SBEncoding.__Global.URLEncode(ParamValue, Charset);
						else
						{
							if ((ParamName != null ? ParamName.Length : 0) > 0 && ParamName[(ParamName != null ? ParamName.Length : 0) - 1] == '=')
							{
								stemp = SBStrUtils.__Global.StringSubstring(ParamName, 0, (ParamName != null ? ParamName.Length : 0) - 1);
								temp = SBEncoding.__Global.URLEncode(stemp, Charset) + "=";
								SBUtils.__Global.ReleaseString(ref stemp);
							}
							else
								temp = SBEncoding.__Global.URLEncode(ParamName, Charset);
						}

						tmparr = all;
						if (i == 0)
							tmpres = SBUtils.__Global.BytesOfString(temp);
						else
							tmpres = SBUtils.__Global.BytesOfString("&" + temp);
						all = SBUtils.__Global.SBConcatArrays(tmparr, tmpres);
						SBUtils.__Global.ReleaseArray(ref tmparr);
						SBUtils.__Global.ReleaseArray(ref tmpres);
					}

					// With null Fields no stream is queued and the POST has no body.
					newStream = new MemoryStream();
					newStream.Write(all, 0, (all != null ? all.Length : 0));
					SBUtils.__Global.ReleaseArray(ref all);
					newStream.Position = 0;
					FDataStreams.Add(new TElDataStream(newStream, true));
				}
			}
			int result = PerformRequest(2, URL);
			SBUtils.__Global.ReleaseString(ref boundary);
			SBUtils.__Global.ReleaseString(ref ParamName);
			SBUtils.__Global.ReleaseString(ref ParamValue);
			SBUtils.__Global.ReleaseString(ref temp);
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "PostWebForm", "Result: " + SBStrUtils.__Global.IntToStr(result));
			}
			return result;
		}

		/// <summary>
		/// Performs a PUT request, uploading the specified string content to it. Not all servers support the PUT method.
		/// </summary>
		/// <param name="URL">target URL</param>
		/// <param name="Content">string content to upload</param>
		public int Put(string URL, string Content)
		{
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "Put", "URL: " + URL);
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "Put", "Content: " + Content);
			}
			MemoryStream newStream = new MemoryStream();
			byte[] tmp = SBStrUtils.__Global.StrToUTF8(Content);
			newStream.Write(tmp, 0, (tmp != null ? tmp.Length : 0));
			SBUtils.__Global.ReleaseArray(ref tmp);
			newStream.Position = 0;
			FDataStreams.Clear();
			FRequestParameters.ContentLength = -1;
			FDataStreams.Add(new TElDataStream(newStream, true));
			int result = PerformRequest(7, URL);
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "Put", "Result: " + SBStrUtils.__Global.IntToStr(result));
			}
			return result;
		}

		/// <summary>
		/// Performs a PUT request, uploading the specified content to it. Not all servers support the PUT method.
		/// </summary>
		/// <param name="URL">target URL</param>
		/// <param name="Content">content to upload</param>
		public int Put(string URL, byte[] Content)
		{
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "Put", "URL: " + URL);
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "Put", "Content:");
				SBDumper.__Global.Dumper.WriteBinary(TSBDumperDetailLevel.ddlTrace, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "Put", Content, 0, (Content != null ? Content.Length : 0));
			}
			MemoryStream newStream = new MemoryStream();
			newStream.Write(Content, 0, (Content != null ? Content.Length : 0));
			newStream.Position = 0;
			FDataStreams.Clear();
			FRequestParameters.ContentLength = -1;
			FDataStreams.Add(new TElDataStream(newStream, true));
			int result = PerformRequest(7, URL);
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "Put", "Result: " + SBStrUtils.__Global.IntToStr(result));
			}
			return result;
		}

		/// <summary>
		/// Performs a PUT request, uploading the specified content to it. Not all servers support the PUT method.
		/// </summary>
		/// <param name="URL">target URL</param>
		/// <param name="Content">content to upload</param>
		/// <param name="CloseStream">set to true to close the content stream after upload</param>
		public int Put(string URL, Stream Content, bool CloseStream = false)
		{
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "Put", "URL: " + URL);
				if (Content != null)
				{
					SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "Put", "Content:");
					SBDumper.__Global.Dumper.WriteBinary(TSBDumperDetailLevel.ddlTrace, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "Put", Content);
				}
				else
				{
					SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "Put", "Content: empty");
				}
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "Put", "CloseStream: " + SBUtils.__Global.SBBoolToStr(CloseStream));
			}
			FRequestParameters.ContentLength = -1;
			FDataStreams.Clear();
			FDataStreams.Add(new TElDataStream(Content, CloseStream));
			int result = PerformRequest(7, URL);
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "Put", "Result: " + SBStrUtils.__Global.IntToStr(result));
			}
			return result;
		}

		/// <summary>Sends a cancel message to halt all communications</summary>
		/// <remarks>This method is automatically called from the OnProgress event if you have set the Cancel parameter to True.</remarks>
		public void CancelRequest()
		{
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "HTTPClient", "SBHTTPSClient", "TElHTTPSClient", "CancelRequest", "Canceling request");
			}
			MoveStreamsToSent(true, true);
			FreeAfterReceiving();
			Close(false);
			FDoReconnect = false;
		}

		/// <summary>
		/// Returns a value of a HTTP header from a list of headers of a HTTP message.
		/// </summary>
		/// <param name="Headers">a list of headers</param>
		/// <param name="Header">"canonical" name of a header</param>
		/// <returns>value of the header</returns>
		public string GetHeaderByName(TElStringList Headers, string Header)
		{
			string result = TElHTTPUtils.GetHeaderByName(Headers, Header);
			return result;
		}

		/// <summary>
		/// Returns value of HTTP headers from a list of headers of a HTTP message.
		/// </summary>
		/// <param name="Headers">a list of headers</param>
		/// <param name="Header">"canonical" name of a header</param>
		/// <param name="Res">receives the header's values</param>
		public void GetHeadersByName(TElStringList Headers, string Header, TElStringList Res)
		{
			TElHTTPUtils.GetHeadersByName(Headers, Header, Res);
		}

		/// <summary>Sets a header</summary>
		/// <param name="Headers">List of headers which the new header is to be added to</param>
		/// <param name="Header">Header that is being added</param>
		/// <param name="Value">Header value</param>
		/// <remarks>
		/// <p>The procedure cares about uniqueness of a header in a list - if the list already contains the header the value of the header will be changed, if there is no such a header in the list it will be added.</p>
		/// </remarks>
		public void SetHeaderByName(TElStringList Headers, string Header, string Value)
		{
			TElHTTPUtils.SetHeaderByName(Headers, Header, Value);
		}

		/// <summary>Sets value of a HTTP request header</summary>
		/// <param name="Header">"canonical" name of a header</param>
		/// <param name="Value">a value to set</param>
		/// <remarks>
		/// <p>
		/// The procedure cares about uniqueness of a header in a list - if the list already contains the header the value of the header will be
		/// changed, if there is no such a header in the list it will be added.
		/// </p>
		/// </remarks>
		public void SetRequestHeader(string Header, string Value)
		{
			SetHeaderByName(FRequestHeaders, Header, Value);
		}

		/// <summary>List of the request headers</summary>
		/// <remarks>
		/// <p>
		/// Contains the request headers of the last request, this list is accessed directly by HTTP client engine and some event handlers of the component
		/// such as OnPreparedHeaders.
		/// </p>
		/// </remarks>
		public TElStringList RequestHeaders
		{
			get
			{
				return FRequestHeaders;
			}
		}

		/// <summary>Response headers list</summary>
		/// <remarks>
		/// <p>
		/// Contains the headers received in response to the last request, this list is accessed directly by the HTTP client. When a new request is sent
		/// this list is cleared.
		/// </p>
		/// </remarks>
		public TElStringList ResponseHeaders
		{
			get
			{
				return FResponseHeaders;
			}
		}

		/// <summary>HTTP status code</summary>
		/// <remarks>
		/// Contains the HTTP status code of the last response from the HTTP server
		/// </remarks>
		public int ServerStatusCode
		{
			get
			{
				return FServerStatusCode;
			}
		}

		/// <summary>Textual message corresponding to the HTTP status code</summary>
		/// <remarks>
		/// Contains the textual message corresponding to the HTTP status code received in response to the last request
		/// </remarks>
		/// <seealso cref="ServerStatusCode">Response status code</seealso>
		public string ServerReasonPhrase
		{
			get
			{
				return FServerReasonPhrase;
			}
		}

		/// <summary>Length of the response content</summary>
		/// <remarks>
		/// Contains the length of the content of the last response in bytes, or -1 if it is not known.
		/// </remarks>
		public long ContentLength
		{
			get
			{
				return FContentLength;
			}
		}

		/// <summary>Date of last message received</summary>
		/// <remarks>
		/// Containes the date of the last HTTP message received from the server
		/// </remarks>
		public DateTime Date
		{
			get
			{
				return FDate;
			}
		}

		/// <summary>Output stream for storing a document downloaded.</summary>
		public Stream OutputStream
		{
			set
			{
				SetOutputStream(value);
			}
		}

		/// <summary>Turns SSL mode of a HTTP connection on or off</summary>
		/// <remarks>
		/// Specifies whether HTTPS is used for URLs that do not specify a scheme
		/// </remarks>
		public bool SSLEnabled
		{
			set
			{
				FSSLEnabled = value;
			}
			get
			{
				return FSSLEnabled;
			}
		}

		/// <summary>Parameters of a HTTP request</summary>
		/// <remarks>
		/// <p>
		/// Contains more specific parameters of HTTP requests such as Content-Length, or Content-Type headers, this parameters are to be used if you need to
		/// control HTTP headers more closely than it's desired with other simplified properties. Values of the header properties will be used to set up
		/// corresponding headers to a request.
		/// </p>
		/// </remarks>
		public TElHTTPRequestParams RequestParameters
		{
			get
			{
				return FRequestParameters;
			}
		}

		/// <summary>Level of HTTP request content compression</summary>
		/// <remarks>
		/// <p>
		/// If more than 0 the content of HTTP requests will be compressed with GZip or Deflate algorithm to the specified degree,
		/// the value should be in range of [0, 9],
		/// where 0 will result in no compression and 9 in highest compression grade possible with specified compression type,
		/// by default RequestCompressionLevel equates 0, that means no compression will be performed.
		/// </p>
		/// </remarks>
		///
		/// <seealso cref="RequestCompressionGZip"></seealso>
		public int RequestCompressionLevel
		{
			get
			{
				return FRequestCompressionLevel;
			}
			set
			{
				FRequestCompressionLevel = value;
			}
		}

		/// <summary>Type of compression to use for HTTP request content</summary>
		/// <remarks>
		///    If set to true the content of HTTP requests will be compressed with classic Gzip algorithm.
		///    If set to false Deflate algorithm will be used instead.
		/// </remarks>
		public bool RequestCompressionGZip
		{
			get
			{
				return FRequestCompressionGZip;
			}
			set
			{
				FRequestCompressionGZip = value;
			}
		}

		/// <summary>Keep-alive policy</summary>
		public TSBHTTPKeepAlivePolicy KeepAlivePolicy
		{
			get
			{
				return FKeepAlivePolicy;
			}
			set
			{
				FKeepAlivePolicy = value;
			}
		}

		/// <summary>Maximum number of redirections to follow</summary>
		/// <remarks>
		/// The maximum number of consecutive redirections the components follows when it gets a document that has been moved, a positive number restricts the number of consecutive redirections  -1 effectively means no limit on redirection count (this
		///  is the countdown starts at 10 by default)
		/// </remarks>
		public int MaxRedirections
		{
			set
			{
				SetMaxRedirections(value);
			}
			get
			{
				return FMaxRedirections;
			}
		}

		/// <summary>Specifies whether to receive the content of relocation messages or not</summary>
		/// <remarks>
		/// Set it to False if you do not want to receive unnecessary content of relocation files such as "The document has moved to a new location"
		/// </remarks>
		public bool SuppressRedirectionContent
		{
			get
			{
				return FSuppressRedirectionContent;
			}
			set
			{
				FSuppressRedirectionContent = value;
			}
		}

		/// <summary>HTTP protocol version to use</summary>
		/// <remarks>
		///    Specifies the HTTP protocol version to use when issuing HTTP requests
		/// </remarks>
		public TSBHTTPVersion HTTPVersion
		{
			set
			{
				FVersion = value;
			}
			get
			{
				return FVersion;
			}
		}

		/// <summary>
		/// Turns use of NTLM authentication mechanism
		/// </summary>
		public bool UseNTLMAuth
		{
			get
			{
				return FNTLMAuth;
			}
			set
			{
				FNTLMAuth = value;
			}
		}

		/// <summary>
		/// Allows to enable authentication using Digest scheme (RFC 2617).
		/// </summary>
		public bool UseDigestAuth
		{
			get
			{
				return FDigestAuth;
			}
			set
			{
				FDigestAuth = value;
			}
		}

		/// <summary>
		/// Forces the client to use NTLM auth.
		/// </summary>
		public bool ForceNTLMAuth
		{
			get
			{
				return FForceNTLMAuth;
			}
			set
			{
				FForceNTLMAuth = value;
			}
		}

		/// <summary>
		/// Makes HTTP client use Bearer authorization when accessing OAuth-protected resources.
		/// </summary>
		/// <remarks>
		/// <p>When it's set, the client interprets the value of the Password request parameter as an OAuth token, and<br></br>
		/// inserts it in Authorization header in a form "Bearer <i>token</i>", rather than Basic auth.</p>
		/// </remarks>
		public bool UseOAuth2
		{
			// Write-only. When set, a non-empty RequestParameters.Password is sent as a Bearer
			// token, unless an explicit Authorization value is given.
			set
			{
				FUseOAuth2 = value;
			}
		}

		/// <summary>Size of the HTTP request send buffer.</summary>
		/// <remarks>HTTP requests are issued by quantums of size no greater than SendBufferSize.</remarks>
		public int SendBufferSize
		{
			get
			{
				return FSendBufferSize;
			}
			set
			{
				SetSendBufferSize(value);
			}
		}

		/// <summary>
		/// Enables content compression for HTTP messages that it transfers.
		/// </summary>
		public bool UseCompression
		{
			get
			{
				return FUseCompression;
			}
			set
			{
				FUseCompression = value;
			}
		}

		/// <summary>
		/// Turns use of IPv6 addressing scheme for connections.
		/// </summary>
		public override bool UseIPv6
		{
			get
			{
				return GetUseIPv6();
			}
			set
			{
				SetUseIPv6(value);
			}
		}

		/// <summary>User-defined cookie manager.</summary>
		/// <remarks>
		/// <p>If the value of this property is not NULL, it is used as default cookie manager ("cookie jar").<br></br>
		/// It is used to retrieve and send cookies to remote HTTP server.</p>
		/// </remarks>
		public TElCookieManager CookieManager
		{
			get
			{
				return FCookieManager;
			}
			set
			{
				SetCookieManager(value);
			}
		}

		/// <summary>
		/// Allows to send data after receiving "100-continue" response from the server
		/// </summary>
		/// <remarks>
		/// <p>If this property is set to TRUE, the client will send "Expect: 100-continue" and wait for the "100-continue" response from the server when sending request content.<br></br>
		/// Please note that not all servers support Continue response and the client will wait for a certain timeout. When setting the property to TRUE,
		/// please take this into account.</p>
		/// </remarks>
		public bool Use100Continue
		{
			get
			{
				return FUse100Continue;
			}
			set
			{
				FUse100Continue = value;
			}
		}

		/// <summary>
		/// This property contains a username that will be sent to a proxy.
		/// </summary>
		/// <remarks>
		/// <p>If the HTTPProxyUsername is empty no authentication is performed with the proxy on nested HTTP connections.</p>
		/// </remarks>
		public string HTTPProxyUsername
		{
			get
			{
				return FHTTPProxyUsername;
			}
			set
			{
				FHTTPProxyUsername = value;
			}
		}

		/// <summary>
		/// If HTTPProxyUsername property is not empty this property containes proxy server password, otherwise it is not used.
		/// </summary>
		public string HTTPProxyPassword
		{
			get
			{
				return FHTTPProxyPassword;
			}
			set
			{
				FHTTPProxyPassword = value;
			}
		}

		/// <summary>
		/// Contains the host name of a intermediary proxy HTTP server used for opening the nested HTTP/HTTPS connections.
		/// </summary>
		public string HTTPProxyHost
		{
			get
			{
				return FHTTPProxyHost;
			}
			set
			{
				FHTTPProxyHost = value;
			}
		}

		/// <summary>
		/// Specifies the port of a host where a intermediary proxy HTTP server is running on.
		/// </summary>
		public int HTTPProxyPort
		{
			get
			{
				return FHTTPProxyPort;
			}
			set
			{
				SetHTTPProxyPort(value);
			}
		}

		/// <summary>
		/// Container for the additional headers to be sent to the proxy server.
		/// </summary>
		/// <remarks>
		/// <p>This property contains the list of additional headers that are essential for the HTTP proxy server only and must not be sent to the final HTTP<br></br>
		/// server.<br></br>
		/// Headers are in "HeaderName: Value" format, one per string.</p>
		/// </remarks>
		public TElStringList HTTPProxyRequestHeaders
		{
			get
			{
				return FHTTPProxyRequestHeaders;
			}
		}

		/// <summary>
		/// The property controls the authentication of the client at the proxy level.
		/// </summary>
		public int HTTPProxyAuthentication
		{
			get
			{
				return FHTTPProxyAuthentication;
			}
			set
			{
				FHTTPProxyAuthentication = value;
			}
		}

		/// <summary>
		/// Toggles the use of the HTTP proxy.
		/// </summary>
		public bool UseHTTPProxy
		{
			get
			{
				return FUseHTTPProxy;
			}
			set
			{
				FUseHTTPProxy = value;
			}
		}

		/// <summary>
		/// If set to TRUE, the component will ignore unknown Transfer-Encodings and won't try to work with them.
		/// </summary>
		public bool IgnoreUnknownTransferEncodings
		{
			get
			{
				return FIgnoreUnknownTransferEncodings;
			}
			set
			{
				FIgnoreUnknownTransferEncodings = value;
			}
		}

		/// <summary>
		/// Write-only. When true, InitiateRequest keeps a URL fragment in the request path and
		/// ExpandRelocationURL keeps it in relative redirect targets.
		/// </summary>
		public bool AllowHashSignInURL
		{
			set
			{
				FAllowHashSignInURL = value;
			}
		}
	}


}

namespace SBHTTPSClient
{
	public partial class TElHTTPSClient
	{
		/// <summary>
		/// Closes with FReportClosing turned off, so the close is not reported. PerformRequest uses
		/// it to drop a kept-alive connection that sent stray data.
		/// </summary>
		public void CloseWithoutReport()
		{
			FReportClosing = false;
			try
			{
				Close(false);
			}
			catch (Exception E)
			{
				if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
					throw;
			}
			FReportClosing = true;
		}

		public string ExpandRelocationURL(string URL)
		{
			string Scheme, Path, Query, Fragment, Host, Password, UserName;
			ushort Port = 0;
			string CheckURL;
			Scheme = null;
			Path = null;
			Query = null;
			Fragment = null;
			Password = null;
			UserName = null;
			Host = null;
			SBStrUtils.__Global.ParseURL(URL, true, ref Scheme, ref UserName, ref Password, ref Host, ref Port, ref Path, ref Fragment, ref Query);

			if ((Host != null ? Host.Length : 0) == 0)
			{
				if (FAllowHashSignInURL && (Fragment != null ? Fragment.Length : 0) > 0)
				{
					if (SBStrUtils.__Global.StringIndexOf(Path, '/') < 0)
						CheckURL = FURLBase2 + Path + "#" + Fragment + Query;
					else
						CheckURL = FURLBase + Path + "#" + Fragment + Query;
				}
				else
				{
					if (SBStrUtils.__Global.StringIndexOf(Path, '/') < 0)
						CheckURL = FURLBase2 + Path + Query;
					else
						CheckURL = FURLBase + Path + Query;
				}
			}
			else
				CheckURL = URL;
			Scheme = "";
			Path = "";
			Query = "";
			Fragment = "";
			Password = "";
			UserName = "";
			Host = "";
			return CheckURL;
		}

		/// <summary>
		/// Schedules another pass for an authentication challenge. It rewinds any body streams and
		/// closes a non-keep-alive connection so Open reconnects, and it sets FDoReconnect for
		/// PerformRequest's loop.
		/// </summary>
		public void RepeatRequest()
		{
			ReturnSentStreams();
			if (!FCurrentKeepAlive)
			{
				base.DoClose(false);
			}

			FDoReconnect = true;
		}

		/// <summary>
		/// Returns the path up to and including its last '/': "/a/b.html" gives "/a/", and a path
		/// with no '/' gives "".
		/// </summary>
		public string ExtractPathPrefix(string Path)
		{
			int pos1;
			string prefix;

			pos1 = SBStrUtils.__Global.SBRightPos("/", Path);
			if (pos1 >= 0)
				prefix = SBStrUtils.__Global.StringSubstring(Path, 0, pos1 + 1);
			else
				prefix = "";
			return prefix;
		}

		/// <summary>
		/// True when any queued stream cannot seek, or when reading its properties throws an
		/// exception that DefaultExceptionHandler does not rethrow. Such a body is then sent
		/// chunked.
		/// </summary>
		public bool HasUnseekableStreams()
		{
			int i;
			long Sizes = 0;
			bool Result;
			Result = false;
			for (i = 0; i <= FDataStreams.Count - 1; i++)
			{
				try
				{
					if (!(FDataStreams[i] as TElDataStream).Stream.CanSeek)
					{
						Result = true;
						break;
					}
					else
					{
						Sizes = Sizes + (FDataStreams[i] as TElDataStream).Stream.Length;
					}
				}
				catch (Exception E)
				{
					if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
						throw;
					Result = true;
					break;
				}
			}
			return Result;
		}

	}
}
