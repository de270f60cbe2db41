/*
 * Runs a SAML 2.0 service provider on top of an embedded HTTP server. Each request flows from the
 * server's events into ProcessHeaders, which resets per-request fields and finds or creates a
 * session. ProcessRequest then dispatches on the session stage and the request path, and
 * SendResponse writes cookies and either streams a resource through the resource events or sends
 * the buffered FResponse body. Outgoing AuthnRequests and LogoutRequests use the redirect, POST or
 * artifact binding; LoadResponse parses and checks responses coming back, and LoadRequest does the
 * same for SOAP requests from the identity provider. Identity provider endpoints, certificates and
 * name formats come from properties or from ConfigureFromMetadata. All request state lives in
 * instance fields, so the methods assume one request in flight per instance.
 */
using System;

using SBTypes;
using SBBaseClasses;
using SBCustomCertStorage;
using SBX509;
using SBXMLSAMLProtocol;
using SBStringList;
using SBXMLCore;
using SBHTTPSServer;
using SBHTTPSCommon;
using SBXMLSAMLMetadata;
using SBHTTPSClient;
using SBXMLSAMLBind;
using SBXMLSAMLCore;
using SBLists;
using SBXMLSAMLCommon;
using SBUtils;
using TSBUtils = SBUtils.__Global;
using StrUtils = SBStrUtils.__Global;

namespace SBSAMLServiceProvider
{
	/// <summary>
	/// Owns its HTTP server, memory streams, string lists and certificate fields, and frees them in
	/// Destroy. The session manager, artifact storage, one-time-use cache and certificate storage
	/// are only referenced and never freed here.
	/// </summary>
	[PopulateAsyncMethods(true)]
	public class TElSAMLServiceProvider : TSBDisposableBase
	{
		/// <summary>
		/// Embedded server whose events drive every request; the constructor wires its handlers to
		/// the Do* methods below.
		/// </summary>
		protected internal TElHTTPSServer FHTTPSServer;
		protected internal string FServerName;
		/// <summary>
		/// Request and response of the request being handled. ProcessHeaders replaces both at the
		/// start of every request, so they are valid only within one request's chain of calls.
		/// </summary>
		protected internal TElHTTPServerRequestParams FCurrentRequest;
		protected internal TElHTTPServerResponseParams FCurrentResponse;
		/// <summary>
		/// Request body as appended by DoData. ProcessHeaders clears it, and it is rewound before
		/// the binding detectors and loaders read it.
		/// </summary>
		protected internal System.IO.MemoryStream FData;
		/// <summary>
		/// Outgoing body: SOAP XML, HTML form, metadata or status text. SendResponse sends it only
		/// when no resource is being supplied, and always truncates it afterwards.
		/// </summary>
		protected internal System.IO.MemoryStream FResponse;
		/// <summary>
		/// Size of the buffer handed to OnResourceRead on each loop pass in SendResponse.
		/// </summary>
		protected internal int FSendBufferSize;
		/// <summary>
		/// Binding code for messages sent to the identity provider. The branches treat 8 as
		/// redirect, 16 as a POST form and 32 as an artifact carried by the redirect binding.
		/// </summary>
		protected internal short FSPToIDPBinding;
		/// <summary>
		/// Written into AuthnRequest.ProtocolBinding, and in SaveMetadata it marks the matching
		/// AssertionConsumerService entry as the default.
		/// </summary>
		protected internal short FPreferredIDPToSPBinding;
		protected internal TElCustomSessionManager FSessionMgr;
		/// <summary>
		/// Optional replay guard: when assigned, ProcessResponse answers 400 to an assertion it
		/// already holds and adds every new one.
		/// </summary>
		protected internal TElSAMLCustomOneTimeUseCache FAssertionsOneTimeUseCache;
		/// <summary>
		/// Session of the current request. ProcessHeaders always sets it before ProcessRequest
		/// runs; DestroySession and the logout path reset it to null.
		/// </summary>
		protected internal TElSAMLSPSession FCurrentSession;
		/// <summary>
		/// Absolute prefix joined to FACS, FSLS, FARS and FMetadataURL wherever a full URL is
		/// needed, such as Issuer, Destination and the entity ID, and stripped from relay states.
		/// </summary>
		protected internal string FURL;
		/// <summary>
		/// Request paths that need a SAML login, compared by exact string equality in
		/// IsResourceProtected.
		/// </summary>
		protected internal TElStringList FProtectedResources;
		protected internal string FIssuer;
		protected internal ArrayList FIDPSingleSignOnServices;
		protected internal ArrayList FIDPSingleLogoutServices;
		protected internal ArrayList FIDPArtifactResolutionServices;
		protected internal ArrayList FIDPAttributeQueryServices;
		/// <summary>
		/// Service paths compared with the request path; the constructor defaults them to paths
		/// under /sp/.
		/// </summary>
		protected internal string FACS;
		protected internal string FSLS;
		protected internal string FARS;
		protected internal string FMetadataURL;
		/// <summary>
		/// Bit sets of binding codes that SaveMetadata advertises for the logout and assertion
		/// consumer services.
		/// </summary>
		protected internal short FSLSBindings;
		protected internal short FACSBindings;
		protected internal short FARSBindings;
		protected internal string FLogoutPage;
		/// <summary>
		/// Set per request by IsResourceProtected. Paths that are neither protected nor service
		/// paths are served without any SAML exchange.
		/// </summary>
		protected internal bool FProtected;
		/// <summary>
		/// Cookie names that ProcessCookies looks for and that SendResponse and DestroySession
		/// write.
		/// </summary>
		protected internal string FSessionCookieName;
		protected internal string FSAMLSessionCookieName;
		protected internal TElX509Certificate FIDPSigningCertificate;
		protected internal TElX509Certificate FIDPEncryptionCertificate;
		protected internal TElX509Certificate FIDPMetaSigningCertificate;
		protected internal TElStringList FIDPNameIDFormats;
		/// <summary>
		/// Index into FIDPNameIDFormats used by ChooseNameIDFormat. A negative value makes it fall
		/// back to the transient format.
		/// </summary>
		protected internal int FIDPNameIDFormatIndex;
		protected internal string FIDPPreferredNameIDFormat;
		/// <summary>
		/// salDomain gives the SAML session cookie Path=/; otherwise the cookie is scoped to the
		/// session's first URL. salResource also makes SupplyResource require the cookie Path to
		/// match.
		/// </summary>
		protected internal TSBSAMLAccessLevel FAccessLevel;
		/// <summary>
		/// When positive it is passed to session generation and adds an Expires attribute to both
		/// cookies. Zero or less leaves them as browser-session cookies.
		/// </summary>
		protected internal int FSessionTTL;
		/// <summary>
		/// Largest accepted absolute gap between a message's IssueInstant and now, in the units
		/// DateTimeToUnixTime returns.
		/// </summary>
		protected internal int FMaxIssueInstantTimeDiff;
		protected internal bool FSignAuthnRequests;
		protected internal bool FSignLogoutRequests;
		protected internal bool FSignArtifactResolveRequests;
		protected internal TElSAMLMetadata FMetadata;
		/// <summary>
		/// True only when this object must free FMetadata. SetMetadata always clears it, so
		/// assigned metadata stays owned by the caller.
		/// </summary>
		protected internal bool FOwnMetadata;
		protected internal TElCustomCertStorage FCertStorage;
		protected internal TElX509Certificate FSigningCertificate;
		protected internal TElX509Certificate FEncryptionCertificate;
		protected internal TElX509Certificate FMetaSigningCertificate;
		/// <summary>
		/// Set by SupplyResource during ProcessRequest and read by SendResponse to choose between
		/// streaming a resource and sending FResponse.
		/// </summary>
		protected internal bool FSupplyResource;
		/// <summary>
		/// When true, the first supplied request is answered with a redirect and only later
		/// requests get the content; see SendResponse.
		/// </summary>
		protected internal bool FRedirectToSuppliedResource;
		/// <summary>
		/// Relay state taken from the incoming binding in LoadResponse. SendResponse and
		/// GetRequestedResourceURL prefer it over the request URL.
		/// </summary>
		protected internal string FRelayState;
		protected internal bool FIDPAllowCreateIdentifier;
		protected internal string FRedirectOnLogoutPage;
		protected internal string FRequireAuthnContextClass;
		/// <summary>
		/// Identity provider source ID that artifacts in incoming responses must carry. When
		/// FAutoIDPSourceID is set, an empty value is computed from FIDPEntityID.
		/// </summary>
		protected internal byte[] FIDPSourceID;
		protected internal bool FAutoIDPSourceID;
		protected internal TElCustomArtifactStorage FArtifactStorage;
		/// <summary>
		/// Asks SendResponse to end the session. SetResponseStatus overwrites it on every call.
		/// </summary>
		protected internal bool FDestroySession;
		/// <summary>
		/// Stored message XML looked up for an incoming ArtifactResolve; CreateResponse embeds it
		/// into the ArtifactResponse.
		/// </summary>
		protected internal string FArtifact;
		/// <summary>
		/// Own source ID override. When empty, GetSourceID derives one from the entity ID.
		/// </summary>
		protected internal byte[] FSourceID;
		protected internal bool FSignMetadata;
		protected internal string FIDPEntityID;
		/// <summary>
		/// Redirect target chosen by an OnResponderError handler. When non-empty, SendResponse
		/// redirects there and destroys the session instead of answering normally.
		/// </summary>
		protected internal string FErrorRedirectLocation;
		/// <summary>
		/// Value of a "Path" token found in the request cookies, compared in SupplyResource under
		/// salResource.
		/// </summary>
		protected internal string FRequestedPath;
		protected internal TSBSAMLResourceOpenEvent FOnResourceOpen;
		protected internal TSBSAMLResourceReadEvent FOnResourceRead;
		protected internal TSBSAMLResourceCloseEvent FOnResourceClose;
		protected internal TSBSendEvent FOnSend;
		protected internal TSBReceiveEvent FOnReceive;
		protected internal TSBOpenConnectionEvent FOnOpenConnection;
		protected internal TSBErrorEvent FOnSSLError;
		protected internal TSBCloseConnectionEvent FOnCloseConnection;
		protected internal TSBSAMLSessionEvent FOnSessionCreate;
		protected internal TSBSAMLSessionEvent FOnSessionDestroy;
		protected internal TSBSAMLBeforeHTTPSServerUseEvent FOnBeforeHTTPSServerUse;
		protected internal TSBSAMLBeforeHTTPSClientUseEvent FOnBeforeHTTPSClientUse;
		protected internal TSBSAMLRequestPreparedEvent FOnRequestPrepared;
		protected internal TSBSAMLResponsePreparedEvent FOnResponsePrepared;
		protected internal TSBSAMLResponseReceivedEvent FOnResponseReceived;
		protected internal TSBSAMLRequestReceivedEvent FOnRequestReceived;
		protected internal TSBSAMLLogoutEvent FOnLogout;
		protected internal TSBSAMLChangeSPSessionStageEvent FOnChangeSessionStage;
		protected internal TSBSAMLMetadataPreparedEvent FOnMetadataPrepared;
		protected internal TSBSAMLChooseMetadataDescriptorEvent FOnChooseMetadataIDPDescriptor;
		protected internal TSBSAMLBindingXMLPreparedEvent FOnBindingXMLPreparedEvent;
		protected internal TSBSAMLBeforeBindingUseEvent FOnBeforeBindingUse;
		protected internal TSBSAMLChooseNameIDPolicyEvent FOnChooseNameIDPolicy;
		protected internal TSBSAMLResponderErrorEvent FOnResponderError;
		protected internal TSBSAMLResponseStatusCodeEvent FOnResponseStatusCode;
		/// <summary>
		/// Decides whether Destroy also frees the endpoint objects inside the four identity
		/// provider endpoint lists.
		/// </summary>
		protected internal bool FOwnLists;

		/// <summary>
		/// Ends the current session. It removes the session from the manager, sends expired copies
		/// of both cookies, marks stage spsFinish, raises OnSessionDestroy and frees the object. It
		/// returns false, changing nothing, when the manager does not hold the session key.
		/// </summary>
		protected internal bool DestroySession()
		{
			bool Result = true;
			RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "DestroySession", "Destroying Session");
			TElSAMLSession Session = FSessionMgr.Remove(FCurrentSession.Session);

			if (Session == null)
			{
				RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "DestroySession", "Result: false");
				Result = false;
				return Result;
			}

			// Expires is set to the Unix epoch, which is in the past, so the browser discards both
			// cookies.
			DateTime ExpiredCookieTime = TSBUtils.UnixTimeToDateTime(0);

			string Cookie = FSessionCookieName + "=" + FCurrentSession.Session + "; Path=/; Expires=" + TElHTTPUtils.DateTimeToHTTPTime(ExpiredCookieTime);
			FCurrentResponse.Cookies.Add(Cookie);

			Cookie = FSAMLSessionCookieName + "=" + FCurrentSession.SAMLSession + "; Path=/; Expires=" + TElHTTPUtils.DateTimeToHTTPTime(ExpiredCookieTime);
			FCurrentResponse.Cookies.Add(Cookie);
			
			// Cookie is released twice here; the second call runs on an already released string
			// and adds nothing.
			TSBUtils.ReleaseString(ref Cookie);
			TSBUtils.ReleaseString(ref Cookie);

			// The stage change must come before FCurrentSession is cleared, because
			// ChangeSessionStage writes to FCurrentSession.
			ChangeSessionStage(TSBSAMLSPStage.spsFinish);

			if (FOnSessionDestroy != null)
			{
				FOnSessionDestroy(this, Session as TElSAMLSPSession);
			}

			// With the field now null, SendResponse skips its cookie block, so the expired cookies
			// above are the only ones sent.
			FCurrentSession = null;

			{
				object disposable = Session; TSBUtils.FreeAndNil(ref disposable); Session = (TElSAMLSession)disposable;
			}

			return Result;
		}

		/// <summary>
		/// Builds a signed SAML status response to the request that LoadRequest stored in
		/// FCurrentSession.Request and writes it as a SOAP envelope into FResponse with status 200.
		/// Afterwards it frees the response, its handler, the stored request and both objects' Tag
		/// documents. It therefore needs a loaded request and can run only once per request.
		/// </summary>
		protected internal void CreateResponse(string StatusCode, string SubStatusCode)
		{
			RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "CreateResponse", "StatusCode: " + StatusCode);
			RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "CreateResponse", "SubStatusCode: " + SubStatusCode);

			// Any status other than Success asks SendResponse to end the session, but the
			// SetResponseStatus(200) call below resets the flag.
			if (!StrUtils.StringEquals(StatusCode, "urn:oasis:names:tc:SAML:2.0:status:Success"))
			{
				FDestroySession = true;
			}

			// CreateByRequest picks the response class from the request's class. The type tests
			// below depend on it: an ArtifactResolve yields an ArtifactResponse, which receives
			// the stored message.
			TElSAMLStatusResponseType Resp = TElSAMLStatusResponseType.CreateByRequest(FCurrentSession.Request);
			TElSAMLSignatureHandler Handler = null;
			try
			{
				Resp.Version = "2.0";
				Resp.ID = SBXMLSAMLCore.__Global.GenerateID();
				Resp.InResponseTo = FCurrentSession.Request.ID;
				Resp.IssueInstant = SBXMLSAMLCore.__Global.CurrentDateTime();
				Resp.Issuer = new TElSAMLIssuerElement();
				// Issuer is the same entity ID that SaveMetadata publishes, the prefix joined with
				// the metadata path.
				Resp.Issuer.Value = FURL + FMetadataURL;
				Resp.Status = new TElSAMLStatusElement();
				Resp.Status.StatusCode = new TElSAMLStatusCodeElement();
				Resp.Status.StatusCode.Value = StatusCode;
				Resp.Status.StatusCode.SubValue = SubStatusCode;

				Handler = new TElSAMLSignatureHandler();
				// Responses are always signed with FSigningCertificate; the Sign* flags only
				// govern outgoing requests.
				Resp.Signed = true;
				Resp.Handler = Handler;
				Handler.Certificate = FSigningCertificate;

				if (FOnResponsePrepared != null)
				{
					FOnResponsePrepared(this, Resp);
				}

				TElXMLDOMDocument Doc = new TElXMLDOMDocument();
				try
				{
					if (Resp is TElSAMLArtifactResponseElement)
					{
						// The stored message is parsed into the same document being saved, so the
						// embedded element can be appended under the response.
						TElXMLDOMElement El = SBXMLUtils.__Global.ParseElementFromXMLString(FArtifact, Doc);
						(Resp as TElSAMLArtifactResponseElement).Optional = El;
					}
					else if (Resp is TElSAMLLogoutResponseElement)
					{
					}

					TElXMLDOMElement DOMElement = Resp.SaveToXML(Doc);
					Doc.AppendChild(DOMElement);

					string Res = null;
					byte[] ResB = null;
					TElSAMLBinding Binding = new TElSAMLSOAPBinding();
					try
					{
						Binding.OnXMLPrepared += FOnBindingXMLPreparedEvent;

						if (FOnBeforeBindingUse != null)
						{
							FOnBeforeBindingUse(this, Binding, TSBSAMLBindingMode.sbmOutgoingResponse);
						}

						// The SOAP binding wraps the document in an envelope. It is written as
						// UTF-8, matching the charset in the content type set below.
						Res = Binding.SaveResponse(Doc);
						ResB = StrUtils.StrToUTF8(Res);
						FResponse.Write(ResB, 0, ResB != null ? ResB.Length : 0);
						FCurrentResponse.CustomHeaders.Add("Cache-Control: no-cache, no-store, must-revalidate, private");
						FCurrentResponse.CustomHeaders.Add("Pragma: no-cache");
						FCurrentResponse.ContentType = "application/soap+xml; charset=utf-8";
						// Because SetResponseStatus assigns FDestroySession from its SendReason,
						// this 200 leaves the flag false even after a non-success status code set
						// it above.
						SetResponseStatus(200);
					}
					finally
					{
						{
							object disposable = Binding; TSBUtils.FreeAndNil(ref disposable); Binding = (TElSAMLBinding)disposable;
						}
					}

					TSBUtils.ReleaseString(ref Res);
					TSBUtils.ReleaseArray(ref ResB);
				}
				finally
				{
					{
						object disposable = Doc; TSBUtils.FreeAndNil(ref disposable); Doc = (TElXMLDOMDocument)disposable;
					}
				}
			}
			finally
			{
				// The handler is freed only when the response still references one, so a handler
				// that OnResponsePrepared cleared is not freed here.
				if (Resp.Handler != null)
				{
					{
						object disposable = Handler; TSBUtils.FreeAndNil(ref disposable); Handler = (TElSAMLSignatureHandler)disposable;
					}
				}

				if (Resp.Tag != null)
				{
					object disposable = Resp.Tag; TSBUtils.FreeAndNil(ref disposable); Resp.Tag = (object)disposable;
				}
				{
					object disposable = Resp; TSBUtils.FreeAndNil(ref disposable); Resp = (TElSAMLStatusResponseType)disposable;
				}

				// The request and its Tag DOM document, which LoadRequest created, are freed here,
				// so the request's lifetime ends with the response built for it.
				TElSAMLRequestAbstractType Req = FCurrentSession.Request;
				if (Req.Tag != null)
				{
					object disposable = Req.Tag; TSBUtils.FreeAndNil(ref disposable); Req.Tag = (object)disposable;
				}
				{
					object disposable = Req; TSBUtils.FreeAndNil(ref disposable); Req = (TElSAMLRequestAbstractType)disposable;
				}
			}
		}

		/// <summary>
		/// Same as the two-argument form with an empty sub-status.
		/// </summary>
		protected internal void CreateResponse(string StatusCode)
		{
			CreateResponse(StatusCode, "");
		}

		/// <summary>
		/// Finishes the HTTP exchange for the current request. It sets cookies for a live session,
		/// then either streams the resource through OnResourceOpen, OnResourceRead and
		/// OnResourceClose, redirects to it, or sends FResponse. It ends the session when a status
		/// asks for that, and always completes the response and empties FResponse in the closing
		/// finally block.
		/// </summary>
		protected internal void SendResponse()
		{
			object Resource = null;
			string S = "";
			string P = null;
			int NBytes = 0;
			byte[] D = null;
			// The Server header is set only for a non-empty name; otherwise the server's own
			// default stays.
			if (FServerName != null && FServerName.Length > 0)
			{
				FCurrentResponse.Server = FServerName;
			}

			RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "SendResponse", "FServerName: " + FServerName);

			// A location set by OnResponderError wins over everything else: 301 to it, end the
			// session, headers only. This return exits before the try below, so that finally block
			// does not run on this path.
			if (FErrorRedirectLocation != null && FErrorRedirectLocation.Length > 0)
			{
				FCurrentResponse.Location = FErrorRedirectLocation;
				SetResponseStatus(301);
				DestroySession();
				FHTTPSServer.SendResponseHeaders(FCurrentRequest, FCurrentResponse);
				return;
			}

			RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "SendResponse", ("FDestroySession: " + TSBUtils.SBBoolToStr(FDestroySession)));

			// Cookies are written only while a session survives this request; a pending destroy
			// skips them.
			if (!FDestroySession && FCurrentSession != null)
			{
				RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "SendResponse", ("FCurrentSession CookieSet: " + TSBUtils.SBBoolToStr(FCurrentSession.CookieSet)));
				RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "SendResponse", ("FCurrentSession Stage: " + StrUtils.IntToStr((int)FCurrentSession.Stage)));
				RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "SendResponse", ("FCurrentSession SAMLCookieSet: " + TSBUtils.SBBoolToStr(FCurrentSession.SAMLCookieSet)));
				RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "SendResponse", ("FCurrentSession SAMLSession: " + FCurrentSession.SAMLSession));

				// CookieSet ensures the plain session cookie is sent once per session, not on
				// every response.
				if (!FCurrentSession.CookieSet)
				{
					FCurrentSession.CookieSet = true;

					if (FCurrentSession.Session != null && FCurrentSession.Session.Length > 0)
					{
						S = FSessionCookieName + "=" + FCurrentSession.Session + "; Path=/";

						// With FSessionTTL at 0 no Expires is written, and the cookie lasts only
						// for the browser session.
						if (FSessionTTL > 0)
						{
							P = TElHTTPUtils.DateTimeToHTTPTime(FCurrentSession.Expires);
							S = S + "; Expires=" + P;
							TSBUtils.ReleaseString(ref P);
						}

						FCurrentResponse.Cookies.Add(S);
						TSBUtils.ReleaseString(ref S);
					}
				}

				// The SAML session cookie is sent only once the login finished
				// (spsResourceSupplied), once per session. ProcessHeaders uses it to find the
				// session before trying the plain cookie.
				if ((FCurrentSession.Stage == TSBSAMLSPStage.spsResourceSupplied) && !FCurrentSession.SAMLCookieSet && FCurrentSession.SAMLSession != null && FCurrentSession.SAMLSession.Length > 0)
				{
					FCurrentSession.SAMLCookieSet = true;

					S = FSAMLSessionCookieName + "=" + FCurrentSession.SAMLSession;

					// Under salDomain the cookie covers every path; otherwise it is limited to the
					// URL the session started on.
					if (FAccessLevel == TSBSAMLAccessLevel.salDomain)
					{
						S = S + "; Path=/";
					}
					else
					{
						S = S + "; Path=" + FCurrentSession.URL;
					}

					if (FSessionTTL > 0)
					{
						P = TElHTTPUtils.DateTimeToHTTPTime(FCurrentSession.Expires);
						S = S + "; Expires=" + P;
						TSBUtils.ReleaseString(ref P);
					}

					FCurrentResponse.Cookies.Add(S);
					TSBUtils.ReleaseString(ref S);
				}
			}

			RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "SendResponse", ("FSupplyResource: " + TSBUtils.SBBoolToStr(FSupplyResource)));

			try
			{
				if (FSupplyResource)
				{
					// On the first supplied request with redirecting enabled, the else branch
					// answers 301 and sets Redirected. The browser's follow-up request then
					// reaches this branch and gets the content. With redirecting off, content is
					// served at once.
					if (!FRedirectToSuppliedResource || FCurrentSession.Redirected)
					{
						if (FOnResourceOpen != null)
						{
							P = GetRequestedResourceURL();
							RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "SendResponse", ("URL: " + P));
							// The handler maps the URL to an application object. A null object
							// means not found, giving 404 and no body.
							FOnResourceOpen(this, P, ref Resource);

							if (Resource == null)
							{
								SetResponseStatus(404);
							}
							else
							{
								SetResponseStatus(200);
							}

							// Integer division makes StatusCode / 300 equal 1 for every code from
							// 300 to 599. So 301 or 403 keep the session here, while 400 and 500
							// still end it through the FDestroySession that SetResponseStatus set.
							// Only codes below 300 other than 200, and codes from 600 up, trigger
							// the second half.
							if (FDestroySession || !(FCurrentResponse.StatusCode == 200 || FCurrentResponse.StatusCode / 300 == 1 || FCurrentResponse.StatusCode == 404))
							{
								DestroySession();
							}

							// Chunked transfer is used because the resource length is not known
							// before the read loop.
							FCurrentResponse.UseChunkedTransfer = true;
							FHTTPSServer.SendResponseHeaders(FCurrentRequest, FCurrentResponse);

							if (Resource == null)
							{
								return;
							}

							// Each pass offers the full buffer size in NBytes. The handler returns
							// how many bytes it filled, and 0 ends the loop. The close handler
							// runs even if a read or send throws.
							TSBUtils.SetLength(ref D, FSendBufferSize);
							try
							{
								do
								{
									NBytes = FSendBufferSize;
									FOnResourceRead(this, Resource, ref D, ref NBytes);

									if (NBytes > 0)
									{
										FHTTPSServer.SendResponseData(D, 0, NBytes);
									}
								}
								while (!(NBytes == 0));
							}
							finally
							{
								FOnResourceClose(this, Resource);

								TSBUtils.ReleaseArray(ref D);
							}
						}
						else
						{
							// With no OnResourceOpen handler, every supplied resource is answered
							// 404 with an empty body.
							SetResponseStatus(404);
							FCurrentResponse.ContentLength = 0;

							if (FDestroySession || !(FCurrentResponse.StatusCode == 200 || FCurrentResponse.StatusCode / 300 == 1 || FCurrentResponse.StatusCode == 404))
							{
								DestroySession();
							}

							FHTTPSServer.SendResponseHeaders(FCurrentRequest, FCurrentResponse);
						}
					}
					else
					{
						// The relay state is used as the redirect target only when, URL-decoded,
						// it passes IsLocalRedirectTarget; any other value falls back to the
						// current request path.
						if (FRelayState != null && FRelayState.Length > 0 && IsLocalRedirectTarget(SBEncoding.__Global.URLDecode(FRelayState, false)))
						{
							P = FRelayState;
						}
						else
						{
							P = FCurrentRequest.URL;
						}

						RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "SendResponse", ("URL: " + P));

						SetResponseStatus(301);
						// The Location header carries the decoded form of the target.
						FCurrentResponse.Location = SBEncoding.__Global.URLDecode(P, false);
						FCurrentSession.Redirected = true;

						if (FDestroySession || !(FCurrentResponse.StatusCode == 200 || FCurrentResponse.StatusCode / 300 == 1 || FCurrentResponse.StatusCode == 404))
						{
							DestroySession();
						}

						FHTTPSServer.SendResponseHeaders(FCurrentRequest, FCurrentResponse);
					}
				}
				else
				{
					// Rewinds FResponse so it is sent from the start, and its length becomes
					// Content-Length.
					FResponse.Position = 0;
					FCurrentResponse.ContentLength = FResponse.Length;
					RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "SendResponse", ("FCurrentResponse StatusCode: " + StrUtils.IntToStr(FCurrentResponse.StatusCode)));

					if (FDestroySession || !(FCurrentResponse.StatusCode == 200 || FCurrentResponse.StatusCode / 300 == 1 || FCurrentResponse.StatusCode == 404))
					{
						DestroySession();
					}

					FHTTPSServer.SendResponseHeaders(FCurrentRequest, FCurrentResponse);

					if (FCurrentResponse.ContentLength > 0)
					{
						FHTTPSServer.SendResponseData(FResponse);
					}
				}
			}
			finally
			{
				// Runs on every path after the try: FResponse is emptied for the next request and
				// the server is told the response is complete.
				TSBUtils.ReleaseString(ref P);
				FResponse.SetLength(0);
				FHTTPSServer.ResponseComplete();
			}
		}

		/// <summary>
		/// Routes the current request. Metadata and unprotected ordinary paths are answered
		/// directly. Everything else goes by the session stage: at spsStart the ACS, ARS and SLS
		/// paths are handled, and any other path starts a login. Later stages await the login
		/// response, serve resources or run logout, and an unknown stage gets 400.
		/// </summary>
		protected internal void ProcessRequest()
		{
			TElXMLDOMDocument Doc;
			TElXMLDOMElement Node;
			TElSAMLLogoutRequestElement Req;
			TElSAMLRequestAbstractType Req1;
			TElSAMLStatusResponseType Resp1;
			TElSAMLLogoutResponseElement Resp;
			TElSAMLArtifactResolveElement Req2;
			TElSAMLNameIDElement NameID;
			TElSAMLBinding Binding;
			TElSAMLSignatureHandler Handler = null;
			TElSAMLEncryptionHandler DecHandler = null;
			TElSAMLEndpoint IDPEndpoint;
			string S = null;
			string[] Destinations = null;
			byte[] D = null;
			int I;
			int J = 0;
			RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "ProcessRequest", "FCurrentRequest URL: " + FCurrentRequest.URL);
			DecHandler = null;
			Handler = null;

			// A path that is neither protected nor a service path is served directly with no
			// session check.
			if (!FProtected && ! IsResourceSpecial(FCurrentRequest.URL))
			{
				SupplyResource();
				return;
			}

			// The metadata path is served before any stage check, so it needs no login.
			if (StrUtils.StringEquals(FMetadataURL, FCurrentRequest.URL))
			{
				SupplyMetadata();
				return;
			}

			RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "ProcessRequest", ("FProtected: " + TSBUtils.SBBoolToStr(FProtected)));
			RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "ProcessRequest", ("FCurrentSession Stage: " + StrUtils.IntToStr((int)FCurrentSession.Stage)));

			if (FCurrentSession.Stage == TSBSAMLSPStage.spsStart)
			{
				// A response posted to the ACS path with no AuthnRequest sent yet is still
				// processed. LoadResponse only checks InResponseTo when one is present, so such a
				// response can pass.
				if (StrUtils.StringEquals(FACS, FCurrentRequest.URL))
				{
					ProcessResponse();
				}
				else if (StrUtils.StringEquals(FARS, FCurrentRequest.URL))
				{
					// Artifact resolution needs the storage that SendAuthnRequest or logout
					// filled; without it this throws out of the server event.
					if (FArtifactStorage == null)
					{
						throw new EElSAMLSPError("ArtifactStorage property is not assigned");
					}

					// The request's Destination must be empty or equal this absolute ARS URL;
					// LoadRequest checks it.
					TSBUtils.SetLength(ref Destinations, 1);
					Destinations[0] = FURL + FARS;
					Req1 = LoadRequest(Destinations, ref J);

					// LoadRequest returns null both for a binding failure, with J at 400, and
					// after it has already written a SAML error response, with J at 0. Either way
					// the status becomes J or 400.
					if (Req1 == null)
					{
						if (J > 0)
						{
							SetResponseStatus(J);
						}
						else
						{
							SetResponseStatus(400);
						}

						return;
					}

					try
					{
						if (!(Req1 is TElSAMLArtifactResolveElement))
						{
							SetResponseStatus(400);
							return;
						}

						ChangeSessionStage(TSBSAMLSPStage.spsArtifactResolveRecv);
						Req2 = Req1 as TElSAMLArtifactResolveElement;
						TElSAMLArtifact ArtifactV = new TElSAMLArtifact();
						try
						{
							RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "ProcessRequest", ("ArtifactResolve Artifact: " + Req2.Artifact));
							byte[] AB = TSBUtils.BytesOfString(Req2.Artifact);
							ArtifactV.LoadFromBuffer(AB);
							TSBUtils.ReleaseArray(ref AB);

							// The artifact must carry this provider's own source ID; otherwise the
							// answer is a Requester/UnknownPrincipal status response.
							if (!TSBUtils.CompareContent(ArtifactV.SourceID, SourceID))
							{
								CreateResponse("urn:oasis:names:tc:SAML:2.0:status:Requester", "urn:oasis:names:tc:SAML:2.0:status:UnknownPrincipal");
								return;
							}

							// Looks up the message stored under the artifact's message handle.
							// CreateResponse then embeds it in the ArtifactResponse.
							FArtifact = FArtifactStorage.Get(ArtifactV.MessageHandle);
							RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "ProcessRequest", ("FArtifact: " + FArtifact));
						}
						finally
						{
							{
								object disposable = ArtifactV; TSBUtils.FreeAndNil(ref disposable); ArtifactV = (TElSAMLArtifact)disposable;
							}
						}

						CreateResponse("urn:oasis:names:tc:SAML:2.0:status:Success");
						ChangeSessionStage(TSBSAMLSPStage.spsArtifactResponseSent);
					}
					finally
					{
						// Frees the signature handler that LoadRequest attached. The request
						// object itself was freed by CreateResponse, or not created.
						Handler = Req1.Handler as TElSAMLSignatureHandler;

						if (Handler != null)
						{
							{
								object disposable = Handler; TSBUtils.FreeAndNil(ref disposable); Handler = (TElSAMLSignatureHandler)disposable;
							}
						}
					}
				}
				else if (StrUtils.StringEquals(FSLS, FCurrentRequest.URL))
				{
					TSBUtils.SetLength(ref Destinations, 1); 
					Destinations[0] = FURL + FSLS;
					Req1 = LoadRequest(Destinations, ref J);
					
					if (Req1 == null)
					{
						if (J > 0)
						{
							SetResponseStatus(J);
						}
						else
						{
							SetResponseStatus(400);
						}

						return;
					}

					try
					{
						if (!(Req1 is TElSAMLLogoutRequestElement))
						{
							SetResponseStatus(400);
							return;
						}

						ChangeSessionStage(TSBSAMLSPStage.spsLogoutRequestRecv);
						Req = Req1 as TElSAMLLogoutRequestElement;
						I = 0;

						for (J = 0; J <= (Req.SessionIndexes.Count - 1); J++)
						{
							TElSAMLSession Session2 = FSessionMgr.Remove(Req.SessionIndexes[J]);
							if (Session2 != null)
							{
								{
									object disposable = Session2; TSBUtils.FreeAndNil(ref disposable); Session2 = (TElSAMLSession)disposable;
								}

								I++;
							}
						}

						// For example, 3 indexes with 2 found give I = 2, so the answer is
						// Responder/PartialLogout. An empty list gives I = 0 = Count, which is
						// Success.
						if (I == Req.SessionIndexes.Count)
						{
							CreateResponse("urn:oasis:names:tc:SAML:2.0:status:Success");
						}
						else if (I < Req.SessionIndexes.Count)
						{
							CreateResponse("urn:oasis:names:tc:SAML:2.0:status:Responder", "urn:oasis:names:tc:SAML:2.0:status:PartialLogout");
						}

						ChangeSessionStage(TSBSAMLSPStage.spsLogoutResponseSent);
					}
					finally
					{
						Handler = Req1.Handler as TElSAMLSignatureHandler;

						if (Handler != null)
						{
							{
								object disposable = Handler; TSBUtils.FreeAndNil(ref disposable); Handler = (TElSAMLSignatureHandler)disposable;
							}
						}
					}
				}
				else
				{
					// Any other path at the start stage, which at this point is protected or the
					// logout page, triggers a new AuthnRequest.
					SendAuthnRequest();
				}
			}
			else if ((FProtected) && (FCurrentSession.Stage == TSBSAMLSPStage.spsAuthnRequestSent))
			{
				SendAuthnRequest();
			}
			else if (FCurrentSession.Stage == TSBSAMLSPStage.spsAuthnRequestSent)
			{
				ProcessResponse();
			}
			else if (FCurrentSession.Stage == TSBSAMLSPStage.spsResourceSupplied)
			{
				// After login, the logout page starts an SP-initiated logout; every other path
				// goes to SupplyResource.
				if (StrUtils.StringEquals(FLogoutPage, FCurrentRequest.URL))
				{
					// The logout endpoint must use the same binding code as FSPToIDPBinding; if
					// metadata lists none, the answer is 500.
					IDPEndpoint = GetIDPSLO(FSPToIDPBinding);
					if (IDPEndpoint == null)
					{
						SetResponseStatus(500);
						return;
					}

					Req = new TElSAMLLogoutRequestElement();
					try
					{
						// The ID is kept on the session so the later LogoutResponse's InResponseTo
						// can be checked against it.
						FCurrentSession.LogoutRequestID = SBXMLSAMLCore.__Global.GenerateID();
						Req.Version = "2.0";
						Req.ID = FCurrentSession.LogoutRequestID;
						Req.IssueInstant = SBXMLSAMLCore.__Global.CurrentDateTime();
						Req.Destination = IDPEndpoint.Location;
						Req.Issuer = new TElSAMLIssuerElement();

						if (FIssuer != null && FIssuer.Length > 0)
						{
							Req.Issuer.Value = FIssuer;
						}
						else
						{
							Req.Issuer.Value = FURL + FMetadataURL;
						}

						// A fresh NameID element is filled from the session's one by Assign and
						// handed to Req. An encrypted ID leaves the request without a NameID.
						if (FCurrentSession.NameID is TElSAMLNameIDElement)
						{
							NameID = new TElSAMLNameIDElement();
							NameID.Assign(FCurrentSession.NameID);
							Req.NameID = NameID;
						}
						else if (FCurrentSession.NameID is TElSAMLEncryptedIDElement)
						{
						}

						// Copies the session indexes that ProcessResponse collected from the
						// AuthnStatements.
						for (J = 0; J <= (FCurrentSession.SessionIndexes.Count - 1); J++)
						{
							Req.SessionIndexes.Add(FCurrentSession.SessionIndexes[J]);
						}

						if (FSignLogoutRequests)
						{
							Handler = new TElSAMLSignatureHandler();
							Req.Signed = true;
							Req.Handler = Handler;
							Handler.Certificate = FSigningCertificate;
							Handler.CertStorage = FCertStorage;
						}

						if (FOnRequestPrepared != null)
						{
							FOnRequestPrepared(this, Req);
						}

						Doc = new TElXMLDOMDocument();
						try
						{
							Node = Req.SaveToXML(Doc);
							Doc.AppendChild(Node);
							RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "ProcessRequest", ("FSPToIDPBinding: " + StrUtils.IntToStr((int)FSPToIDPBinding)));

							// Redirect binding: SaveRequest returns the full URL with the encoded
							// request, sent as a 302 Location.
							if (FSPToIDPBinding == 8)
							{
								Binding = new TElSAMLRedirectBinding();
								try
								{
									Binding.OnXMLPrepared += FOnBindingXMLPreparedEvent;
									(Binding as TElSAMLRedirectBinding).URL = IDPEndpoint.Location;

									if (FOnBeforeBindingUse != null)
									{
										FOnBeforeBindingUse(this, Binding, TSBSAMLBindingMode.sbmOutgoingRequest);
									}

									S = Binding.SaveRequest(Doc);
									SetResponseStatus(302);
									FCurrentResponse.Location = S;
								}
								finally
								{
									{
										object disposable = Binding; TSBUtils.FreeAndNil(ref disposable); Binding = (TElSAMLBinding)disposable;
									}
								}
							}
							else if (FSPToIDPBinding == 16)
							{
								Binding = new TElSAMLPOSTBinding();
								try
								{
									Binding.OnXMLPrepared += FOnBindingXMLPreparedEvent;
									(Binding as TElSAMLPOSTBinding).URL = IDPEndpoint.Location;
									(Binding as TElSAMLPOSTBinding).Mode = TSBSAMLPOSTBindingMode.spmServer;

									if (FOnBeforeBindingUse != null)
									{
										FOnBeforeBindingUse(this, Binding, TSBSAMLBindingMode.sbmOutgoingRequest);
									}

									S = Binding.SaveRequest(Doc);
									RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "ProcessRequest", ("Res: " + S));
									D = StrUtils.StrToUTF8(S);
									FResponse.Write(D, 0, D != null ? D.Length : 0);
									FCurrentResponse.ContentType = "text/html";
									SetResponseStatus(200);
								}
								finally
								{
									{
										object disposable = Binding; TSBUtils.FreeAndNil(ref disposable); Binding = (TElSAMLBinding)disposable;
									}
								}
							}
							else if (FSPToIDPBinding == 32)
							{
								// Artifact binding: the document is stored under the artifact's
								// message handle, and the browser carries only the artifact in a
								// redirect.
								if (FArtifactStorage == null)
								{
									throw new EElSAMLSPError("ArtifactStorage property is not assigned");
								}

								TElSAMLArtifact ArtifactV = new TElSAMLArtifact();
								try
								{
									// The artifact is initialized from this provider's entity ID.
									// The first SaveToBuffer call, with an empty buffer, leaves
									// the needed size in BufOffset, and the buffer is sized to it
									// before the second call.
									ArtifactV.Initialize(FURL + FMetadataURL);
									ArtifactV.EndPointIndex = 1;
									int BufOffset = 0;
									byte[] AB = TSBUtils.EmptyArray();
									ArtifactV.SaveToBuffer(ref AB, ref BufOffset);
									TSBUtils.SetLength(ref AB, BufOffset);
									ArtifactV.SaveToBuffer(ref AB, ref BufOffset);

									RES_ddlTrace("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "ProcessRequest", "Artifact Value:");
									RES_ddlTrace("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "ProcessRequest", AB, 0, AB != null ? AB.Length : 0);

									Binding = new TElSAMLRedirectBinding();
									try
									{
										Binding.OnXMLPrepared += FOnBindingXMLPreparedEvent;
										(Binding as TElSAMLRedirectBinding).URL = IDPEndpoint.Location;
										(Binding as TElSAMLRedirectBinding).RelayState = FURL + FCurrentRequest.URL;

										if (FOnBeforeBindingUse != null)
										{
											FOnBeforeBindingUse(this, Binding, TSBSAMLBindingMode.sbmOutgoingRequest);
										}

										S = Binding.SaveArtifact(AB);
										TSBUtils.ReleaseArray(ref AB);
										RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "ProcessRequest", ("Res: " + S));
										// The identity provider later fetches this XML with an
										// ArtifactResolve to FARS, which reads it back by the same
										// handle.
										FArtifactStorage.Add(ArtifactV.MessageHandle, SBXMLSAMLCommon.__Global.XMLDocToStr(Doc));
										SetResponseStatus(302);
										FCurrentResponse.Location = S;
									}
									finally
									{
										{
											object disposable = Binding; TSBUtils.FreeAndNil(ref disposable); Binding = (TElSAMLBinding)disposable;
										}
									}
								}
								finally
								{
									{
										object disposable = ArtifactV; TSBUtils.FreeAndNil(ref disposable); ArtifactV = (TElSAMLArtifact)disposable;
									}
								}
							}

							TSBUtils.ReleaseString(ref S);
							TSBUtils.ReleaseArray(ref D);
						}
						finally
						{
							{
								object disposable = Doc; TSBUtils.FreeAndNil(ref disposable); Doc = (TElXMLDOMDocument)disposable;
							}
						}
					}
					finally
					{
						if (Req.Handler != null)
						{
							{
								object disposable = Handler; TSBUtils.FreeAndNil(ref disposable); Handler = (TElSAMLSignatureHandler)disposable;
							}
						}

						{
							object disposable = Req; TSBUtils.FreeAndNil(ref disposable); Req = (TElSAMLLogoutRequestElement)disposable;
						}
					}

					// The stage changes only after the request was built without an exception. A
					// missing endpoint returned earlier and keeps spsResourceSupplied.
					ChangeSessionStage(TSBSAMLSPStage.spsLogoutRequestSent);
					return;
				}

				SupplyResource();
			}
			else if (FCurrentSession.Stage == TSBSAMLSPStage.spsLogoutRequestSent)
			{
				// At spsLogoutRequestSent only the SLS path, compared without its query string, is
				// accepted; anything else gets 400.
				string URI = FCurrentRequest.URL;
				RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "ProcessRequest", ("URL: " + URI));
				I = StrUtils.StringIndexOf(URI, '?');
				if (I >= 0)
				{
					URI = StrUtils.StringSubstring(URI, 0, I);
				}

				if (!StrUtils.StringEquals(FSLS, URI))
				{
					SetResponseStatus(400);
					return;
				}

				ChangeSessionStage(TSBSAMLSPStage.spsLogoutResponseReceived);
				// LoadResponse rejects a response whose InResponseTo differs from the stored
				// LogoutRequestID, and one whose Destination differs from the absolute SLS URL.
				Resp1 = LoadResponse(FCurrentSession.LogoutRequestID, (FURL + FSLS), ref J);

				if ((Resp1 == null || !(Resp1 is TElSAMLLogoutResponseElement)))
				{
					if (J > 0)
					{
						SetResponseStatus(J);
					}
					else
					{
						SetResponseStatus(400);
					}

					return;
				}

				Resp = Resp1 as TElSAMLLogoutResponseElement;
				try
				{
					bool Valid = true;

					if (FOnResponseReceived != null)
					{
						FOnResponseReceived(this, Resp, ref Valid);
					}

					// OnResponseReceived can veto the logout; the session then stays at
					// spsLogoutResponseReceived and the answer is 400.
					if (!Valid)
					{
						SetResponseStatus(400);
						return;
					}
				}
				finally
				{
					{
						object disposable = Resp; TSBUtils.FreeAndNil(ref disposable); Resp = (TElSAMLLogoutResponseElement)disposable;
					}
				}

				// Without a redirect page the answer is a bare 200; otherwise 302 to that page.
				if (FRedirectOnLogoutPage == null || FRedirectOnLogoutPage.Length == 0)
				{
					SetResponseStatus(200);
				}
				else
				{
					FCurrentResponse.Location = FRedirectOnLogoutPage;
					SetResponseStatus(302);
				}

				if (FOnLogout != null)
				{
					FOnLogout(this, FCurrentSession, FCurrentResponse);
				}

				if (FOnSessionDestroy != null)
				{
					FOnSessionDestroy(this, FCurrentSession);
				}

				// The session is removed from the manager only after OnLogout and OnSessionDestroy
				// had it. If the manager no longer holds it, the answer is 500 and the object is
				// not freed.
				TElSAMLSession Session = FSessionMgr.Remove(FCurrentSession.Session);
				if (Session == null)
				{
					SetResponseStatus(500);
					return;
				}

				{
					object disposable = FCurrentSession; TSBUtils.FreeAndNil(ref disposable); FCurrentSession = (TElSAMLSPSession)disposable;
				}
			}
			else
			{
				SetResponseStatus(400);
				return;
			}
		}

		/// <summary>
		/// Handles a SAML Response arriving at the ACS path. It loads and checks it through
		/// LoadResponse against the stored AuthnRequest ID. From a single assertion it decrypts if
		/// needed, checks replay, copies the NameID and collects session indexes. It then lets
		/// OnResponseReceived veto, and finally marks the session logged in and supplies the
		/// resource.
		/// </summary>
		protected internal void ProcessResponse()
		{
			RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "ProcessResponse", ("FCurrentRequest URL: " + FCurrentRequest.URL));
			int I = StrUtils.StringIndexOf(FCurrentRequest.URL, '?');
			string URI = null;
			int J = 0;
			TElSAMLStatusResponseType Res;
			TElSAMLResponseElement Resp;
			TElSAMLAssertionElement Assertion;
			TElSAMLAuthnStatementElement AuthnStatement;
			TElSAMLEncryptedAssertionElement Enc;
			TElSAMLEncryptionHandler DecHandler = null;
			TElSAMLNameIDElement NameID;
			bool Valid;

			if (I >= 0)
			{
				URI = StrUtils.StringSubstring(FCurrentRequest.URL, 0, I);
			}
			else
			{
				URI = FCurrentRequest.URL;
			}

			// The query string is cut off first, so a redirect-binding response such as
			// "/sp/AssertionConsumerService?SAMLResponse=..." still matches FACS.
			if (!StrUtils.StringEquals(FACS, URI))
			{
				SetResponseStatus(400);
				return;
			}

			ChangeSessionStage(TSBSAMLSPStage.spsResponseReceived);
			RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "ProcessResponse", ("FCurrentSession AuthnRequestID: " + FCurrentSession.AuthnRequestID));
			// The stage moves to spsResponseReceived before loading, so it stays there if loading
			// or validation fails.
			Res = LoadResponse(FCurrentSession.AuthnRequestID, (FURL + FACS), ref J);
			if ((Res == null || !(Res is TElSAMLResponseElement)))
			{
				if (J > 0)
				{
					SetResponseStatus(J);
				}
				else
				{
					SetResponseStatus(400);
				}

				return;
			}

			Resp = Res as TElSAMLResponseElement;
			try
			{
				RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "ProcessResponse", ("Response AssertionCount: " + StrUtils.IntToStr(Resp.AssertionCount)));

				// No assertion gives 400. More than one skips all assertion handling below and
				// goes straight to the OnResponseReceived check.
				if (Resp.AssertionCount == 0)
				{
					SetResponseStatus(400);
					return;
				}

				if (Resp.AssertionCount == 1)
				{
					if (Resp[0] is TElSAMLEncryptedAssertionElement)
					{
						Enc = Resp[0] as TElSAMLEncryptedAssertionElement;
						DecHandler = new TElSAMLEncryptionHandler();
						try
						{
							// Decrypts with the provider's own encryption certificate. The
							// decrypted element itself is then used as the assertion, since the
							// encrypted-assertion class derives from the assertion class.
							DecHandler.Certificate = FEncryptionCertificate;
							Enc.Handler = DecHandler;
							Enc.Decrypt();

							if (Enc.Decrypted)
							{
								Assertion = Enc;
							}
							else
							{
								throw new EElSAMLSPError("Decryption error {0}");
							}
						}
						finally
						{
							{
								object disposable = DecHandler; TSBUtils.FreeAndNil(ref disposable); DecHandler = (TElSAMLEncryptionHandler)disposable;
							}
							// The handler is detached after being freed, so the element never
							// refers to a freed handler.
							Enc.Handler = null;
						}
					}
					else
					{
						Assertion = Resp[0] as TElSAMLAssertionElement;
					}

					// Replay check: an assertion the cache already holds is rejected with 400; a
					// new one is added before any further use.
					if (FAssertionsOneTimeUseCache != null)
					{
						if (FAssertionsOneTimeUseCache.Find(Assertion))
						{
							SetResponseStatus(400);
							return;
						}
						else
						{
							FAssertionsOneTimeUseCache.Add(Assertion);
						}
					}

					// Only a plain NameID is kept on the session, as a fresh copy made by Assign;
					// an encrypted ID leaves the session's NameID unchanged.
					if (Assertion.Subject.ID is TElSAMLNameIDElement)
					{
						NameID = new TElSAMLNameIDElement();
						NameID.Assign(Assertion.Subject.ID);
						FCurrentSession.NameID = NameID;
					}
					else if (Assertion.Subject.ID is TElSAMLEncryptedIDElement)
					{
					}

					// This log line reads FCurrentSession.NameID.TextValue and runs only when the
					// dumper is active.
					if (SBDumper.__Global.Dumper != null && (int)SBDumper.__Global.Dumper.Level != 0)
					{
						RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "ProcessResponse", ("FCurrentSession NameID: " + FCurrentSession.NameID.TextValue));
					}
					// Session indexes from every AuthnStatement are added to the session;
					// SP-initiated logout later sends them.
					for (I = 0; I <= (Assertion.StatementCount - 1); I++)
					{
						if (Assertion[I] is TElSAMLAuthnStatementElement)
						{
							AuthnStatement = Assertion[I] as TElSAMLAuthnStatementElement;
							FCurrentSession.SessionIndexes.Add(AuthnStatement.SessionIndex);
							RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "ProcessResponse", ("Added SessionIndex: " + AuthnStatement.SessionIndex));
						}
					}
				}

				Valid = true;
				if (FOnResponseReceived != null)
				{
					FOnResponseReceived(this, Resp, ref Valid);
				}

				// A veto answers 400 and skips the stage change and SupplyResource after the
				// finally block.
				if (!Valid)
				{
					SetResponseStatus(400);
					return;
				}
			}
			finally
			{
				// Frees the DOM document that LoadResponse stored in Tag, then the response
				// itself.
				if (Resp.Tag != null)
				{
					object disposable = Resp.Tag; TSBUtils.FreeAndNil(ref disposable); Resp.Tag = (object)disposable;
				}
				{
					object disposable = Resp; TSBUtils.FreeAndNil(ref disposable); Resp = (TElSAMLResponseElement)disposable;
				}
			}

			// Only here does a session reach spsResourceSupplied, which enables the SAML cookie
			// and logout.
			ChangeSessionStage(TSBSAMLSPStage.spsResourceSupplied);
			SupplyResource();
		}

		/// <summary>
		/// Builds an AuthnRequest to the identity provider's single sign-on endpoint for
		/// FSPToIDPBinding and sends it as a 302 redirect, an HTML POST form or an artifact
		/// redirect. It stores the request ID on the session so LoadResponse can match
		/// InResponseTo, then sets stage spsAuthnRequestSent.
		/// </summary>
		protected internal void SendAuthnRequest()
		{
			TElXMLDOMDocument Doc;
			TElXMLDOMElement Node;
			TElSAMLAuthnRequestElement Req;
			TElSAMLBinding Binding;
			TElSAMLSignatureHandler Handler = null;
			TElSAMLEndpoint Endpoint;
			string S = null;
			byte[] B = null;
			RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "SendAuthnRequest", ("FSPToIDPBinding: " + StrUtils.IntToStr((int)FSPToIDPBinding)));
			// No single sign-on endpoint with the chosen binding code gives 500 and leaves the
			// stage unchanged.
			Endpoint = GetIDPSSO(FSPToIDPBinding);
			if (Endpoint == null)
			{
				SetResponseStatus(500);
				return;
			}

			Req = new TElSAMLAuthnRequestElement();
			try
			{
				FCurrentSession.AuthnRequestID = SBXMLSAMLCore.__Global.GenerateID();
				Req.ID = FCurrentSession.AuthnRequestID;
				Req.IssueInstant = SBXMLSAMLCore.__Global.CurrentDateTime();
				Req.Destination = Endpoint.Location;
				Req.AssertionConsumerServiceURL = FURL + FACS;
				// Tells the identity provider which binding to answer with, and the ACS URL built
				// from the prefix.
				Req.ProtocolBinding = TElSAMLBinding.BindingToStr(FPreferredIDPToSPBinding);

				RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "SendAuthnRequest", ("AuthnRequest ID: " + Req.ID));
				RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "SendAuthnRequest", ("AuthnRequest Destination: " + Req.Destination));
				Req.Issuer = new TElSAMLIssuerElement();

				// A configured Issuer wins; otherwise the entity ID from SaveMetadata is used.
				if (FIssuer != null && FIssuer.Length > 0)
				{
					Req.Issuer.Value = FIssuer;
				}
				else
				{
					Req.Issuer.Value = (FURL + FMetadataURL);
				}

				Req.NameIDPolicy = new TElSAMLNameIDPolicyElement();
				// UseAllowCreate makes the AllowCreate flag be written even when false.
				Req.NameIDPolicy.AllowCreate = FIDPAllowCreateIdentifier;
				Req.NameIDPolicy.UseAllowCreate = true;
				// ChooseNameIDFormat fills Format and lets OnChooseNameIDPolicy change the policy
				// before signing.
				ChooseNameIDFormat(Req.NameIDPolicy);

				// A requested authentication context is added only when a class is configured;
				// RefType and Comparison are fixed to 1.
				if (FRequireAuthnContextClass != null && FRequireAuthnContextClass.Length > 0)
				{
					Req.RequestedAuthnContext = new TElSAMLRequestedAuthnContextElement();
					Req.RequestedAuthnContext.RefType = 1;
					Req.RequestedAuthnContext.Comparison = 1;
					Req.RequestedAuthnContext.List.Add(FRequireAuthnContextClass);
				}

				// Signing uses the provider's certificate, and the handler is freed in the outer
				// finally block.
				if (FSignAuthnRequests)
				{
					Handler = new TElSAMLSignatureHandler();
					Req.Signed = true;
					Req.Handler = Handler;
					Handler.Certificate = FSigningCertificate;
					Handler.CertStorage = FCertStorage;
				}

				if (FOnRequestPrepared != null)
				{
					FOnRequestPrepared(this, Req);
				}

				Doc = new TElXMLDOMDocument();
				try
				{
					Node = Req.SaveToXML(Doc);
					Doc.AppendChild(Node);

					if (FSPToIDPBinding == 8)
					{
						Binding = new TElSAMLRedirectBinding();
						try
						{
							// The relay state is the absolute URL of the requested path. It comes
							// back with the response, and SendResponse redirects to it.
							Binding.OnXMLPrepared += FOnBindingXMLPreparedEvent;
							(Binding as TElSAMLRedirectBinding).URL = Endpoint.Location;
							(Binding as TElSAMLRedirectBinding).RelayState = FURL + FCurrentRequest.URL;

							if (FOnBeforeBindingUse != null)
							{
								FOnBeforeBindingUse(this, Binding, TSBSAMLBindingMode.sbmOutgoingRequest);
							}

							S = Binding.SaveRequest(Doc);
							RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "SendAuthnRequest", ("Res: " + S));
							SetResponseStatus(302);
							FCurrentResponse.Location = S;
						}
						finally
						{
							{
								object disposable = Binding; TSBUtils.FreeAndNil(ref disposable); Binding = (TElSAMLBinding)disposable;
							}
						}
					}
					else if (FSPToIDPBinding == 16)
					{
						Binding = new TElSAMLPOSTBinding();
						try
						{
							Binding.OnXMLPrepared += FOnBindingXMLPreparedEvent;
							(Binding as TElSAMLPOSTBinding).URL = Endpoint.Location;
							(Binding as TElSAMLPOSTBinding).Mode = TSBSAMLPOSTBindingMode.spmServer;
							(Binding as TElSAMLPOSTBinding).RelayState = FURL + FCurrentRequest.URL;

							if (FOnBeforeBindingUse != null)
							{
								FOnBeforeBindingUse(this, Binding, TSBSAMLBindingMode.sbmOutgoingRequest);
							}

							S = Binding.SaveRequest(Doc);

							RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "SendAuthnRequest", ("Res: " + S));
							// The HTML form page is written to FResponse, and SendResponse sends
							// it with status 200.
							B = StrUtils.StrToUTF8(S);
							FResponse.Write(B, 0, B != null ? B.Length : 0);
							FCurrentResponse.ContentType = "text/html";
							SetResponseStatus(200);
						}
						finally
						{
							{
								object disposable = Binding; TSBUtils.FreeAndNil(ref disposable); Binding = (TElSAMLBinding)disposable;
							}
						}
					}
					else if (FSPToIDPBinding == 32)
					{
						// Artifact binding needs ArtifactStorage, or this throws.
						if (FArtifactStorage == null)
						{
							throw new EElSAMLSPError("ArtifactStorage property is not assigned");
						}

						TElSAMLArtifact Artifact = new TElSAMLArtifact();
						try
						{
							Artifact.Initialize(FURL + FMetadataURL);
							Artifact.EndPointIndex = 1;

							// A configured source ID replaces the one derived from the entity ID,
							// so the identity provider can match it.
							if (FSourceID != null && FSourceID.Length > 0)
							{
								Artifact.SourceID = FSourceID;
							}

							int BufOffset = 0;
							byte[] AB = TSBUtils.EmptyArray();
							Artifact.SaveToBuffer(ref AB, ref BufOffset);
							TSBUtils.SetLength(ref AB, BufOffset);
							Artifact.SaveToBuffer(ref AB, ref BufOffset);

							RES_ddlTrace("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "SendAuthnRequest", "Artifact:");
							RES_ddlTrace("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "SendAuthnRequest", AB, 0, AB != null ? AB.Length : 0);

							Binding = new TElSAMLRedirectBinding();
							try
							{
								Binding.OnXMLPrepared += FOnBindingXMLPreparedEvent;
								(Binding as TElSAMLRedirectBinding).URL = Endpoint.Location;
								(Binding as TElSAMLRedirectBinding).RelayState = FURL + FCurrentRequest.URL;

								if (FOnBeforeBindingUse != null)
								{
									FOnBeforeBindingUse(this, Binding, TSBSAMLBindingMode.sbmOutgoingRequest);
								}

								S = Binding.SaveArtifact(AB);

								TSBUtils.ReleaseArray(ref AB);
								RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "SendAuthnRequest", ("Res: " + S));

								string Body = SBXMLSAMLCommon.__Global.XMLDocToStr(Doc);

								RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "SendAuthnRequest", "BodyS: " + Body);
								RES_ddlTrace("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "SendAuthnRequest", "Artifact.MessageHandle:");
								RES_ddlTrace("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "SendAuthnRequest", Artifact.MessageHandle, 0, Artifact.MessageHandle != null ? Artifact.MessageHandle.Length : 0);

								// Stores the AuthnRequest XML under the artifact's message handle
								// for the identity provider's later ArtifactResolve.
								FArtifactStorage.Add(Artifact.MessageHandle, Body);
								TSBUtils.ReleaseString(ref Body);

								SetResponseStatus(302);
								FCurrentResponse.Location = S;
							}
							finally
							{
								{
									object disposable = Binding; TSBUtils.FreeAndNil(ref disposable); Binding = (TElSAMLBinding)disposable;
								}
							}
						}
						finally
						{
							{
								object disposable = Artifact; TSBUtils.FreeAndNil(ref disposable); Artifact = (TElSAMLArtifact)disposable;
							}
						}
					}

					TSBUtils.ReleaseString(ref S);
					TSBUtils.ReleaseArray(ref B);
				}
				finally
				{
					{
						object disposable = Doc; TSBUtils.FreeAndNil(ref disposable); Doc = (TElXMLDOMDocument)disposable;
					}
				}
			}
			finally
			{
				// The handler exists only when signing was on; Req.Handler tells whether it was
				// created.
				if (Req.Handler != null)
				{
					{
						object disposable = Handler; TSBUtils.FreeAndNil(ref disposable); Handler = (TElSAMLSignatureHandler)disposable;
					}
				}

				{
					object disposable = Req; TSBUtils.FreeAndNil(ref disposable); Req = (TElSAMLAuthnRequestElement)disposable;
				}
			}

			// Reached only when no exception occurred; the next request for this session is then
			// treated as the login response, or as a protected request that resends.
			ChangeSessionStage(TSBSAMLSPStage.spsAuthnRequestSent);
		}

		/// <summary>
		/// Server callback for received headers; all work happens in ProcessHeaders.
		/// </summary>
		protected internal void DoRequestHeadersReceived(object Sender, TElHTTPServerRequestParams RequestInfo, ref bool Accepted)
		{
			ProcessHeaders(RequestInfo, ref Accepted);
		}

		/// <summary>
		/// Written starts at 0, so the server gets no extra data when no OnReceive handler is set.
		/// </summary>
		protected internal void DoReceive(object Sender, ref byte[] Buffer, int MaxSize, out int Written)
		{
			RES_ddlTrace("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "DoReceive", "Buffer:");
			RES_ddlTrace("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "DoReceive", Buffer, 0, MaxSize);

			Written = 0;

			if (FOnReceive != null)
			{
				FOnReceive(this, ref Buffer, MaxSize, out Written);
			}
		}

		protected internal void DoSend(object Sender, byte[] Buffer)
		{
			RES_ddlTrace("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "DoSend", "Buffer:");
			RES_ddlTrace("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "DoSend", Buffer, 0, Buffer != null ? Buffer.Length : 0);

			if (FOnSend != null)
			{
				FOnSend(this, Buffer);
			}
		}

		protected internal virtual void DoSSLError(object Sender, int ErrorCode, bool Fatal, bool Remote)
		{
			RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "DoSSLError", "ErrorCode: " + SBStrUtils.__Global.IntToStr(ErrorCode));

			if (FOnSSLError != null)
			{
				FOnSSLError(this, ErrorCode, Fatal, Remote);
			}
		}

		protected internal void DoOpenConnection(object Sender)
		{
			if (FOnOpenConnection != null)
			{
				FOnOpenConnection(this);
			}
		}

		protected internal void DoCloseConnection(object Sender, TSBCloseReason CloseDescription)
		{
			if (FOnCloseConnection != null)
			{
				FOnCloseConnection(this, CloseDescription);
			}
		}

		/// <summary>
		/// Appends each body chunk to FData; the body is processed only when DoRequestBodyReceived
		/// fires.
		/// </summary>
		protected internal void DoData(object Sender, byte[] Buffer)
		{
			RES_ddlTrace("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "DoData", "Buffer:");
			RES_ddlTrace("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "DoData", Buffer, 0, Buffer != null ? Buffer.Length : 0);
			FData.Write(Buffer, 0, Buffer != null ? Buffer.Length : 0);
		}

		/// <summary>
		/// FData is rewound before ProcessRequest, because DoData left its position at the end of
		/// the appended data.
		/// </summary>
		protected internal void DoRequestBodyReceived(object Sender, TElHTTPServerRequestParams RequestInfo)
		{
			FData.Position = 0;
			ProcessRequest();
			SendResponse();
		}

		protected internal void DoCertificateValidate(object Sender, TElX509Certificate X509Certificate, ref TSBCertificateValidity Validity, ref int Reason)
		{
			Validity = TSBCertificateValidity.cvOk;
		}

		/// <summary>
		/// Starts handling a request. It checks the license key, resets every per-request field,
		/// reads cookies, and finds the session by SAML cookie first and plain cookie second. It
		/// replaces an expired session with a new one. A request without a body is processed at
		/// once; otherwise DoRequestBodyReceived does it after the body arrives.
		/// </summary>
		protected internal void ProcessHeaders(TElHTTPServerRequestParams RequestInfo, ref bool Accepted)
		{
			TSBUtils.CheckLicenseKey();

			// Throws when a license key is set but does not include package 25.
			if (TSBUtils.SwSLicenseKeySet() && !TSBUtils.SwSPackageIncluded(25))
			{
				throw new EElLicenseError("Your ZalreNo license key doesn't enable the requested functionality. Please check if you have a license for the components that you are trying to use.");
			}

			RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "ProcessHeaders", ("RequestInfo URL: " + RequestInfo.URL));
			RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "ProcessHeaders", ("RequestInfo CustomMethod: " + RequestInfo.CustomMethod));
			RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "ProcessHeaders", ("RequestInfo AuthMethod: " + RequestInfo.AuthMethod));
			RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "ProcessHeaders", ("RequestInfo Method: " + StrUtils.IntToStr((int)RequestInfo.Method)));
			RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "ProcessHeaders", ("RequestInfo RequireAuth: " + TSBUtils.SBBoolToStr(RequestInfo.RequireAuth)));
			RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "ProcessHeaders", ("RequestInfo RequireOAuth2: " + TSBUtils.SBBoolToStr(RequestInfo.RequireOAuth2)));

			int I;
			string Session;
			string SAMLSession;

			// A session manager must be assigned before the first request.
			if (FSessionMgr == null)
			{
				throw new EElSAMLSPError("SessionManager property is not assigned");
			}

			FCurrentRequest = RequestInfo;
			FCurrentResponse = new TElHTTPServerResponseParams();
			// The URL is replaced with what URLExtractPath returns, and every later comparison
			// with the service paths uses that value.
			FCurrentRequest.URL = __Global.URLExtractPath(FCurrentRequest.URL);
			FCurrentResponse.ContentLength = 0;
			FCurrentResponse.UseChunkedTransfer = false;
			FData.SetLength(0);
			FResponse.SetLength(0);
			Accepted = true;
			// Starts at 500, so a request that no branch answers gets 500.
			FCurrentResponse.StatusCode = 500;
			FProtected = IsResourceProtected(FCurrentRequest.URL);
			// Per-request flags and the relay state are reset here because they are instance
			// fields shared across requests.
			FSupplyResource = false;
			FRelayState = "";
			FErrorRedirectLocation = "";
			ProcessCookies(out Session, out SAMLSession, out FRequestedPath);
			FCurrentSession = null;
			FDestroySession = false;

			// The SAML session cookie is tried first, as it is set only after login. For example,
			// a request with both cookies resolves through the SAML cookie, and the plain cookie
			// is used only when no session holds that SAML value.
			I = -1;
			if (SAMLSession != null && SAMLSession.Length > 0)
			{
				I = FindBySAMLSession(SAMLSession);
				if (I >= 0)
				{
					FCurrentSession = FSessionMgr[I] as TElSAMLSPSession;
				}
			}

			if (I < 0 && Session != null && Session.Length > 0)
			{
				FCurrentSession = FSessionMgr.Find(Session) as TElSAMLSPSession;
			}

			if (FCurrentSession != null)
			{
				// A session past its expiry is destroyed; DestroySession sets FCurrentSession to
				// null, so a new one is created just below.
				if (TSBUtils.DateTimeCompare(TSBUtils.UTCNow(), FCurrentSession.Expires) > 0)
				{
					DestroySession();
				}
			}

			// A new session stores the first path requested, which the SAML cookie's Path uses
			// when the access level is not salDomain.
			if (FCurrentSession == null)
			{
				TElSAMLSPSession NewSession1 = new TElSAMLSPSession();
				NewSession1.Generate(FSessionTTL);
				NewSession1.URL = FCurrentRequest.URL;
				FSessionMgr.Add(NewSession1);
				FCurrentSession = NewSession1;
				ChangeSessionStage(TSBSAMLSPStage.spsStart);

				if (FOnSessionCreate != null)
				{
					FOnSessionCreate(this, NewSession1);
				}
			}

			// With no body announced, processing and sending happen right here; otherwise they
			// wait for DoRequestBodyReceived.
			if (FCurrentRequest.ContentLength <= 0)
			{
				ProcessRequest();
				SendResponse();
			}

			RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "ProcessHeaders", ("Accepted: " + TSBUtils.SBBoolToStr(Accepted)));
		}

		/// <summary>
		/// Returns true when the current request path equals a protected resource entry exactly. It
		/// compares FCurrentRequest.URL, which ProcessHeaders passes in as URL.
		/// </summary>
		protected internal bool IsResourceProtected(string URL)
		{
			RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "IsResourceProtected", "URL: " + URL);
			int I;
			bool Result = false;
			for (I = 0; I <= (FProtectedResources.Count - 1); I++)
			{
				if (StrUtils.StringEquals(FCurrentRequest.URL, FProtectedResources[I]))
				{
					Result = true;
					return Result;
				}
			}

			RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "IsResourceProtected", ("Result: " + TSBUtils.SBBoolToStr(Result)));
			return Result;
		}

		/// <summary>
		/// Tells whether the path, with any query string cut off, is one of the service endpoints:
		/// logout page, ACS, SLS, metadata or ARS. The logout page counts when its path ends with
		/// the given URL.
		/// </summary>
		protected internal bool IsResourceSpecial(string URL)
		{
			RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "IsResourceSpecial", "URL: " + URL);
			int I = StrUtils.StringIndexOf(URL, '?');

			if (I >= 0)
			{
				URL = StrUtils.StringSubstring(URL, 0, I);
			}

			bool Result = StrUtils.StringEndsWith(FLogoutPage, URL) || StrUtils.StringEquals(FACS, URL) || StrUtils.StringEquals(FSLS, URL) || StrUtils.StringEquals(FMetadataURL, URL) || StrUtils.StringEquals(FARS, URL);
			RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "IsResourceSpecial", ("Result: " + TSBUtils.SBBoolToStr(Result)));
			return Result;
		}

		/// <summary>
		/// Reads both session cookies and a "Path" value from the request's Cookie headers. Each
		/// header is split on ';' and ',' with spaces trimmed, then each piece is split at '='. A
		/// later match overwrites an earlier one. For example, "SBBSESSION=abc; Path=/x" gives
		/// Session "abc" and Path "/x".
		/// </summary>
		protected internal void ProcessCookies(out string Session, out string SAMLSession, out string Path)
		{
			TElStringTokenizer T;
			TElStringTokenizer T1;
			TElStringList L1;

			string P = null;
			string V = null;
			Session = "";
			SAMLSession = "";
			Path = "";
			T = new TElStringTokenizer();
			try
			{
				T.Delimiters = ";,";
				T.OpeningQuote = '"';
				T.ClosingQuote = '"';
				T.TrimQuotes = false;
				T.TrimSpaces = true;
				T.ReturnEmptyTokens = false;
				T1 = new TElStringTokenizer();
				try
				{
					T1.Delimiters = "=";
					T1.TrimQuotes = true;
					T1.ReturnEmptyTokens = true;
					for (int I = 0; I <= (FCurrentRequest.Cookies.Count - 1); I++)
					{
						T.SourceString = FCurrentRequest.Cookies[I];
						L1 = T.GetAll();
						try
						{
							for (int J = 0; J <= (L1.Count - 1); J++)
							{
								T1.SourceString = L1[J];
								// A piece needs both a name and a value token; a piece without '='
								// is skipped.
								if (T1.GetNext(ref P) && T1.GetNext(ref V))
								{
									if (StrUtils.StringEquals(FSessionCookieName, P))
									{
										Session = V;
									}
									else if (StrUtils.StringEquals(FSAMLSessionCookieName, P))
									{
										SAMLSession = V;
									}
									else if (StrUtils.StringEquals("Path", P))
									{
										Path = V;
									}
								}
							}
						}
						finally
						{
							{
								object disposable = L1; TSBUtils.FreeAndNil(ref disposable); L1 = (TElStringList)disposable;
							}
						}
					}
				}
				finally
				{
					{
						object disposable = T1; TSBUtils.FreeAndNil(ref disposable); T1 = (TElStringTokenizer)disposable;
					}
				}
			}
			finally
			{
				{
					object disposable = T; TSBUtils.FreeAndNil(ref disposable); T = (TElStringTokenizer)disposable;
				}
			}

			RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "ProcessCookies", ("Session: " + Session));
			RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "ProcessCookies", ("SAMLSession: " + SAMLSession));
			RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "ProcessCookies", ("Path: " + Path));
		}

		/// <summary>
		/// Returns the manager index of the session whose SAML session value equals S, or -1. The
		/// scan runs under the manager's lock, and the index is read by the caller after unlock.
		/// </summary>
		protected internal int FindBySAMLSession(string S)
		{
			RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "FindBySAMLSession", ("S: " + S));
			int I;
			int J;
			int Result = -1;
			FSessionMgr.Lock();
			try
			{
				J = FSessionMgr.Count;
				for (I = 0; I <= (J - 1); I++)
				{
					if (StrUtils.StringEquals(S, (FSessionMgr[I] as TElSAMLSPSession).SAMLSession))
					{
						Result = I;
						return Result;
					}
				}
			}
			finally
			{
				FSessionMgr.Unlock();
			}

			RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "FindBySAMLSession", ("Result: " + StrUtils.IntToStr(Result)));
			return Result;
		}

		/// <summary>
		/// Returns the path of the resource to serve: the relay state when present, else the
		/// request path. It is URL-decoded and has the prefix removed, so an absolute relay state
		/// like prefix + "/docs/a" becomes "/docs/a".
		/// </summary>
		protected internal string GetRequestedResourceURL()
		{
			string Result = FRelayState != null && FRelayState.Length > 0 ? FRelayState : FCurrentRequest.URL;

			Result = SBEncoding.__Global.URLDecode(Result, false);

			if (StrUtils.StringStartsWith(Result, FURL))
			{
				Result = StrUtils.StringSubstring(Result, 0 + (FURL != null ? FURL.Length : 0));
			}

			RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "GetRequestedResourceURL", "Result: " + Result);
			return Result;
		}

		/// <summary>
		/// Accepts a redirect target only when, after an optional leading prefix is removed, it has
		/// no control characters and starts with a single "/". For example, prefix + "/docs" gives
		/// "/docs" and passes, while "//host/x" and "/\host" fail, as does any target not starting
		/// with "/".
		/// </summary>
		private bool IsLocalRedirectTarget(string Target)
		{
			string Rest = Target;
			if (Rest == null)
			{
				return false;
			}

			if (FURL != null && FURL.Length > 0 && StrUtils.StringStartsWith(Rest, FURL))
			{
				Rest = StrUtils.StringSubstring(Rest, FURL.Length);
			}

			for (int i = 0; i < Rest.Length; i++)
			{
				if (Rest[i] < ' ')
				{
					return false;
				}
			}

			return StrUtils.StringStartsWith(Rest, "/") && !StrUtils.StringStartsWith(Rest, "//") && !StrUtils.StringStartsWith(Rest, "/\\");
		}

		/// <summary>
		/// Reads an incoming SOAP request from FData, parses it into a request object with an IdP
		/// signature handler, and checks version, issue time, destination and OnRequestReceived. It
		/// stores the request on the session for CreateResponse. Failed checks send a SAML error
		/// response and return null with StatusCode 0; a wrong binding returns null with 400.
		/// </summary>
		protected internal TElSAMLRequestAbstractType LoadRequest(string[] Destinations, ref int StatusCode)
		{
			if (SBDumper.__Global.Dumper != null && (int)SBDumper.__Global.Dumper.Level != 0)
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "LoadRequest", "Destinations:");
				if (Destinations != null)
				{
					for (int i = 0; i < Destinations.Length; i++)
					{
						SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "LoadRequest", Destinations[i]);
					}
				}
			}
			System.IO.MemoryStream M;
			byte[] AB;
			TElSAMLBinding Binding;
			string Res;
			TElSAMLRequestAbstractType Result = null;
			StatusCode = 0;
			bool FreeResult = true;
			// Only the SOAP binding (code 2) is accepted here; redirect and POST requests get 400.
			// A body matching no binding makes the detector throw.
			short BindingType = DetectRequestBindingType();
			if (BindingType == 2)
			{
				Binding = new TElSAMLSOAPBinding();
				try
				{
					Binding.OnXMLPrepared += FOnBindingXMLPreparedEvent;

					if (FOnBeforeBindingUse != null)
					{
						FOnBeforeBindingUse(this, Binding, TSBSAMLBindingMode.sbmIncomingRequest);
					}

					string S = SBXMLSAMLCore.__Global.StreamToStr(FData);
					Res = Binding.LoadRequest(S);
					TSBUtils.ReleaseString(ref S);
				}
				finally
				{
					{
						object disposable = Binding; TSBUtils.FreeAndNil(ref disposable); Binding = (TElSAMLBinding)disposable;
					}
				}
			}
			else
			{
				StatusCode = 400;
				RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "LoadRequest", "StatusCode: " + StrUtils.IntToStr(StatusCode));
				return Result;
			}

			RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "LoadRequest", ("Res: " + Res));
			TElXMLDOMDocument Doc = new TElXMLDOMDocument();
			try
			{
				M = new System.IO.MemoryStream();
				try
				{
					AB = TSBUtils.BytesOfString(Res);
					M.Write(AB, 0, AB != null ? AB.Length : 0);
					M.Position = 0;
					TSBUtils.ReleaseArray(ref AB);
					Doc.LoadFromStream(M);
				}
				finally
				{
					{
						object disposable = M; TSBUtils.FreeAndNil(ref disposable); M = (System.IO.MemoryStream)disposable;
					}
				}

				Result = TElSAMLRequestAbstractType.GetInstance(Doc);
				if (Result == null)
				{
					StatusCode = 400;
					RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "LoadRequest", "StatusCode: " + StrUtils.IntToStr(StatusCode));
					return Result;
				}

				// The DOM document rides along in Tag and the request goes onto the session, so
				// CreateResponse can answer it and free both.
				Result.Tag = Doc;
				FCurrentSession.Request = Result;
				try
				{
					// Incoming requests are verified against the identity provider's signing
					// certificate, with references validated.
					Result.Handler = new TElSAMLSignatureHandler();
					(Result.Handler as TElSAMLSignatureHandler).Certificate = FIDPSigningCertificate;
					(Result.Handler as TElSAMLSignatureHandler).ValidateReferences = true;
					Result.LoadFromXML(Doc.DocumentElement);
					RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "LoadRequest", ("Result Version: " + Result.Version));
					RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "LoadRequest", ("Result IssueInstant: " + TSBUtils.DateTimeToString(Result.IssueInstant)));
					RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "LoadRequest", ("Result Destination: " + Result.Destination));

					// Non-2.0 messages get a Responder/VersionMismatch status response.
					if (!StrUtils.StringEquals(Result.Version, "2.0"))
					{
						CreateResponse("urn:oasis:names:tc:SAML:2.0:status:Responder", "urn:oasis:names:tc:SAML:2.0:status:VersionMismatch");
						return null;
					}

					// Both instants go through DateTimeToUnixTime. Only the absolute gap counts,
					// so a request issued slightly in the future is judged like one slightly in
					// the past.
					long Diff = TSBUtils.DateTimeToUnixTime(Result.IssueInstant) - TSBUtils.DateTimeToUnixTime(SBXMLSAMLCore.__Global.CurrentDateTime());

					if (Math.Abs(Diff) > FMaxIssueInstantTimeDiff)
					{
						CreateResponse("urn:oasis:names:tc:SAML:2.0:status:Responder", "urn:oasis:names:tc:SAML:2.0:status:RequestDenied");
						return null;
					}

					// An empty Destination is accepted; otherwise it must equal one of the
					// expected absolute URLs exactly.
					bool Matched = (Result.Destination == null || Result.Destination.Length == 0);
					if (!Matched && Destinations != null)
					{
						for (int i = 0; i < Destinations.Length; i++)
						{
							if (StrUtils.StringEquals(Result.Destination, Destinations[i]))
							{
								Matched = true;
								break;
							}
						}
					}

					if (!Matched)
					{
						CreateResponse("urn:oasis:names:tc:SAML:2.0:status:Responder", "urn:oasis:names:tc:SAML:2.0:status:RequestDenied");
						return null;
					}

					bool Valid = true;

					if (FOnRequestReceived != null)
					{
						FOnRequestReceived(this, Result, ref Valid);
					}

					if (!Valid)
					{
						CreateResponse("urn:oasis:names:tc:SAML:2.0:status:Responder", "urn:oasis:names:tc:SAML:2.0:status:RequestDenied");
						return null;
					}

					// Clearing FreeResult hands ownership to the caller; every earlier return
					// leaves it set so the finally block frees the request.
					FreeResult = false;
				}
				finally
				{
					RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "LoadRequest", ("FreeResult: " + TSBUtils.SBBoolToStr(FreeResult)));
					if (FreeResult)
					{
						{
							object disposable = Result; TSBUtils.FreeAndNil(ref disposable); Result = (TElSAMLRequestAbstractType)disposable;
						}
					}
				}
			}
			catch (Exception)
			{
				{
					// On an exception the document is freed here and the exception is rethrown; on
					// success it lives on in Result.Tag.
					object disposable = Doc; TSBUtils.FreeAndNil(ref disposable); Doc = (TElXMLDOMDocument)disposable;
				}
				throw;
			}
			return Result;
		}

		/// <summary>
		/// Loads a SAML response from the redirect URL, the POST body or, for an artifact, by
		/// resolving it over SOAP, and records the relay state. It checks version, issue time, and
		/// InResponseTo and Destination when present. A non-success status still returns the
		/// response, with StatusCode set by OnResponderError, or 0 without a handler.
		/// </summary>
		protected internal TElSAMLStatusResponseType LoadResponse(string RequestID, string Destination, ref int StatusCode)
		{		
			RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "LoadResponse", ("RequestID: " + RequestID));
			RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "LoadResponse", ("Destination: " + Destination));
			System.IO.MemoryStream M;
			byte[] AB;
			TElSAMLBinding Binding;
			TElSAMLStatusResponseType Result = null;
			StatusCode = 0;
			bool FreeResult = true;
			string S;
			string Res;
			// The detector returns 8 for a redirect response, 32 for a redirect artifact and 16
			// for a POSTed response, and throws when none matches.
			short BindingType = DetectResponseBindingType();

			if (BindingType == 32)
			{
				Binding = new TElSAMLRedirectBinding();
				try
				{
					Binding.OnXMLPrepared += FOnBindingXMLPreparedEvent;

					if (FOnBeforeBindingUse != null)
					{
						FOnBeforeBindingUse(this, Binding, TSBSAMLBindingMode.sbmIncomingResponse);
					}

					AB = Binding.LoadArtifact(FCurrentRequest.URL);
					FRelayState = (Binding as TElSAMLRedirectBinding).RelayState;
				}
				finally
				{
					{
						object disposable = Binding; TSBUtils.FreeAndNil(ref disposable); Binding = (TElSAMLBinding)disposable;
					}
				}

				TElSAMLArtifact ArtifactV = new TElSAMLArtifact();
				try
				{
					ArtifactV.LoadFromBuffer(AB);
					// The artifact's source ID must equal the identity provider's; on a mismatch
					// the answer is 500 and nothing is resolved.
					CalculateIDPSourceID();

					if (!TSBUtils.CompareMem(ArtifactV.SourceID, IDPSourceID))
					{
						StatusCode = 500;
						return Result;
					}
				}
				finally
				{
					{
						object disposable = ArtifactV; TSBUtils.FreeAndNil(ref disposable); ArtifactV = (TElSAMLArtifact)disposable;
					}
				}

				// The raw artifact bytes are turned back into the string form that ResolveArtifact
				// sends in its ArtifactResolve.
				S = TSBUtils.StringOfBytes(AB);
				Res = ResolveArtifact(S);
				TSBUtils.ReleaseString(ref S);
				TSBUtils.ReleaseArray(ref AB);
			}
			else if (BindingType == 16)
			{
				Binding = new TElSAMLPOSTBinding();
				try
				{
					Binding.OnXMLPrepared += FOnBindingXMLPreparedEvent;
					(Binding as TElSAMLPOSTBinding).Mode = TSBSAMLPOSTBindingMode.spmServer;

					if (FOnBeforeBindingUse != null)
					{
						FOnBeforeBindingUse(this, Binding, TSBSAMLBindingMode.sbmIncomingResponse);
					}

					// The POST body is read from FData, which DetectResponseBindingType rewound.
					S = SBXMLSAMLCore.__Global.StreamToStr(FData);
					Res = Binding.LoadResponse(S);
					TSBUtils.ReleaseString(ref S);
					FRelayState = (Binding as TElSAMLPOSTBinding).RelayState;
				}
				finally
				{
					{
						object disposable = Binding; TSBUtils.FreeAndNil(ref disposable); Binding = (TElSAMLBinding)disposable;
					}
				}
			}
			else if (BindingType == 8)
			{
				Binding = new TElSAMLRedirectBinding();
				try
				{
					Binding.OnXMLPrepared += FOnBindingXMLPreparedEvent;

					if (FOnBeforeBindingUse != null)
					{
						FOnBeforeBindingUse(this, Binding, TSBSAMLBindingMode.sbmIncomingResponse);
					}

					Res = Binding.LoadResponse(FCurrentRequest.URL);
					FRelayState = (Binding as TElSAMLRedirectBinding).RelayState;
				}
				finally
				{
					{
						object disposable = Binding; TSBUtils.FreeAndNil(ref disposable); Binding = (TElSAMLBinding)disposable;
					}
				}
			}
			else
			{
				StatusCode = 400;
				return Result;
			}

			RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "LoadResponse", ("Res: " + Res));
			TElXMLDOMDocument Doc = new TElXMLDOMDocument();
			try
			{
				M = new System.IO.MemoryStream();
				try
				{
					AB = TSBUtils.BytesOfString(Res);
					M.Write(AB, 0, AB != null ? AB.Length : 0);
					M.Position = 0;
					TSBUtils.ReleaseArray(ref AB);
					Doc.LoadFromStream(M);
				}
				finally
				{
					{
						object disposable = M; TSBUtils.FreeAndNil(ref disposable); M = (System.IO.MemoryStream)disposable;
					}
				}

				// A document that is not a response gives 400.
				Result = TElSAMLResponseElement.GetInstance(Doc);
				if (Result == null)
				{
					StatusCode = 400;
					return Result;
				}

				try
				{
					int MarkInvalidStatusCode = 0;
					Result.Tag = Doc;
					// Incoming responses are verified against the identity provider's signing
					// certificate with references validated; the handler stays attached for the
					// caller.
					Result.Handler = new TElSAMLSignatureHandler();
					(Result.Handler as TElSAMLSignatureHandler).Certificate = FIDPSigningCertificate;
					(Result.Handler as TElSAMLSignatureHandler).ValidateReferences = true;
					Result.LoadFromXML(Doc.DocumentElement);
					if (SBDumper.__Global.Dumper != null && (int)SBDumper.__Global.Dumper.Level != 0)
					{
						RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "LoadResponse", ("Result Version: " + Result.Version));
						RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "LoadResponse", ("Result IssueInstant: " + TSBUtils.DateTimeToString(Result.IssueInstant)));
						RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "LoadResponse", ("Result InResponseTo: " + Result.InResponseTo));
						RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "LoadResponse", ("Result Status: " + Result.Status.StatusCode.Value));
					}

					if (!StrUtils.StringEquals(Result.Version, "2.0"))
					{
						StatusCode = 400;
						return null;
					}

					long Diff = TSBUtils.DateTimeToUnixTime(Result.IssueInstant) - TSBUtils.DateTimeToUnixTime(SBXMLSAMLCore.__Global.CurrentDateTime());
					if (Math.Abs(Diff) > FMaxIssueInstantTimeDiff)
					{
						StatusCode = 400;
						return null;
					}

					// InResponseTo and Destination are compared only when present, so an
					// unsolicited response without them passes these checks.
					if (Result.InResponseTo != null && Result.InResponseTo.Length > 0 && !StrUtils.StringEquals(Result.InResponseTo, RequestID))
					{
						StatusCode = 400;
						return null;
					}

					if (Result.Destination != null && Result.Destination.Length > 0 && !StrUtils.StringEquals(Result.Destination, Destination))
					{
						StatusCode = 400;
						return null;
					}

					// A non-success status lets OnResponderError choose the HTTP status and an
					// error redirect target; SendResponse acts on that target.
					if (!StrUtils.StringEquals(Result.Status.StatusCode.Value, "urn:oasis:names:tc:SAML:2.0:status:Success"))
					{
						if (FOnResponderError != null)
						{
							MarkInvalidStatusCode = 400;
							FErrorRedirectLocation = "";
							FOnResponderError(this, Result.Status, ref MarkInvalidStatusCode, ref FErrorRedirectLocation);
						}

						StatusCode = MarkInvalidStatusCode;
					}

					FreeResult = false;
				}
				finally
				{
					RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "LoadResponse", ("FreeResult: " + TSBUtils.SBBoolToStr(FreeResult)));
					if (FreeResult)
					{
						{
							object disposable = Result; TSBUtils.FreeAndNil(ref disposable); Result = (TElSAMLStatusResponseType)disposable;
						}
					}
				}
			}
			catch (Exception)
			{
				{
					object disposable = Doc; TSBUtils.FreeAndNil(ref disposable); Doc = (TElXMLDOMDocument)disposable;
				}
				throw;
			}
			return Result;
		}

		/// <summary>
		/// Detects how an incoming response was delivered: the redirect binding's query wins, then
		/// a POST body in FData. Any other form throws.
		/// </summary>
		protected internal short DetectResponseBindingType()
		{
			RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "DetectResponseBindingType", "FCurrentRequest URL: " + FCurrentRequest.URL);
			string Res;
			byte[] B;
			short Result = 1;

			TSBSAMLDataType DataType;
			DataType = TElSAMLRedirectBinding.Detect(FCurrentRequest.URL, out Res);
			RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "DetectResponseBindingType", "DataType: " + StrUtils.IntToStr((int)DataType));
			if (DataType == TSBSAMLDataType.dtResponse)
			{
				Result = 8;
				return Result;
			}
			else if (DataType == TSBSAMLDataType.dtArtifact)
			{
				Result = 32;
				return Result;
			}

			B = SBXMLSAMLCore.__Global.StreamToArray(FData);
			try
			{
				// FData is rewound so the loader that runs next reads the body from the start.
				FData.Position = 0;
				if (TElSAMLPOSTBinding.Detect(B, out Res) == TSBSAMLDataType.dtResponse)
				{
					Result = 16;
					return Result;
				}
			}
			finally
			{
				TSBUtils.ReleaseArray(ref B);
			}

			if (Result == 1)
			{
				throw new EElSAMLSPError("Wrong binding type");
			}

			RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "DetectResponseBindingType", "Result: " + StrUtils.IntToStr((int)Result));

			return Result;
		}

		/// <summary>
		/// Detects how an incoming request was delivered: redirect query first, then a POST form in
		/// the body, then a SOAP envelope. It returns 8, 16 or 2, or throws.
		/// </summary>
		protected internal short DetectRequestBindingType()
		{
			RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "DetectRequestBindingType", ("FCurrentRequest URL: " + FCurrentRequest.URL));
			string Res, Body;
			byte[] B;
			short Result = 1;

			if (TElSAMLRedirectBinding.Detect(FCurrentRequest.URL, out Res) == TSBSAMLDataType.dtRequest)
			{
				Result = 8;
			}
			else
			{
				B = SBXMLSAMLCore.__Global.StreamToArray(FData);
				try
				{
					FData.Position = 0;

					if (TElSAMLPOSTBinding.Detect(B, out Res) == TSBSAMLDataType.dtRequest)
					{
						Result = 16;
					}
					else
					{
						Body = TSBUtils.StringOfBytes(B);

						if (TElSAMLSOAPBinding.Detect(Body, out Res) == TSBSAMLDataType.dtRequest)
						{
							Result = 2;
						}

						TSBUtils.ReleaseString(ref Body);
					}
				}
				finally
				{
					TSBUtils.ReleaseArray(ref B);
				}
			}

			if (Result == 1)
			{
				throw new EElSAMLSPError("Wrong binding type");
			}

			RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "DetectRequestBindingType", ("Result: " + StrUtils.IntToStr((int)Result)));

			return Result;
		}

		/// <summary>
		/// The single place where the session stage changes; it always raises OnChangeSessionStage,
		/// so handlers see every transition.
		/// </summary>
		protected internal void ChangeSessionStage(TSBSAMLSPStage Stage)
		{
			RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "ChangeSessionStage", ("Stage: " + StrUtils.IntToStr((int)Stage)));
			FCurrentSession.Stage = Stage;

			if (FOnChangeSessionStage != null)
			{
				FOnChangeSessionStage(this, FCurrentSession, Stage);
			}
		}

		/// <summary>
		/// Marks the resource to be supplied by SendResponse. Under salResource the requested path
		/// must equal the "Path" cookie value, or the answer is 403 and nothing is supplied.
		/// </summary>
		protected internal void SupplyResource()
		{
			RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "SupplyResource", "Supply Resource");

			if (FAccessLevel == TSBSAMLAccessLevel.salResource)
			{
				string URL = GetRequestedResourceURL();
				try
				{
					if (!StrUtils.StringEquals(URL, FRequestedPath))
					{
						SetResponseStatus(403);
						return;
					}
				}
				finally
				{
					TSBUtils.ReleaseString(ref URL);
				}
			}

			FSupplyResource = true;
		}

		/// <summary>
		/// Writes the provider's metadata XML into FResponse as a 200 application/xml response.
		/// </summary>
		protected internal void SupplyMetadata()
		{
			RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "SupplyMetadata", "Supply Metadata");
			SaveMetadata(FResponse);
			FCurrentResponse.ContentType = "application/xml";
			SetResponseStatus(200);
		}

		/// <summary>
		/// Loads identity provider settings from FMetadata. It picks one entity descriptor,
		/// directly or through OnChooseMetadataIDPDescriptor, then its IdP SSO descriptor. From
		/// these it takes certificates, logout, sign-on and artifact endpoints, and name ID
		/// formats, plus attribute services when an attribute authority is present. Incomplete or
		/// expired metadata throws.
		/// </summary>
		protected internal void ConfigureFromMetadata()
		{
			int I, J, K;
			TElSAMLEntityDescriptorElement E = null;
			I = -1;
			K = -1;

			if (FMetadata.RootElement is TElSAMLEntityDescriptorElement)
			{
				E = FMetadata.RootElement as TElSAMLEntityDescriptorElement;
			}
			else if (FMetadata.RootElement is TElSAMLEntitiesDescriptorElement)
			{
				if (FOnChooseMetadataIDPDescriptor == null)
				{
					throw new EElSAMLSPError("Multiple descriptors are stored in metadata file. Please assign OnChooseMetadataIDPDescriptor event handler to choose the one to use.");
				}

				// With a group of entities, the handler is asked about each entity in turn, and
				// the first it accepts is used; none accepted throws.
				SBParseAllEntityDescriptors(this, FMetadata.RootElement as TElSAMLEntitiesDescriptorElement, ref E);
				if (E == null)
				{
					throw new EElSAMLSPError("Multiple descriptors are stored in metadata file. Please assign OnChooseMetadataIDPDescriptor event handler to choose the one to use.");
				}
			}
			else
			{
				throw new EElSAMLSPError("Metadata is incomplete");
			}

			FIDPEntityID = E.EntityID;
			RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "ConfigureFromMetadata", "EntityDescriptor EntityID: " + E.EntityID);
			TElSAMLIDPSSODescriptorElement IDPSSODescriptor;
			TElSAMLAttributeAuthorityDescriptorElement AttributeAuthority;
			TElSAMLKeyDescriptorElement KeyDescriptor;
			TElMemoryCertStorage Storage;
			TElSAMLSingleLogoutServiceElement SingleLogoutService;
			TElSAMLSingleSignOnServiceElement SingleSignOnService;
			TElSAMLArtifactResolutionServiceElement ArtifactResolutionService;
			TElSAMLAttributeServiceElement AttributeService;
			TElSAMLEndpoint Endpoint;
			object Descriptor;

			// When several descriptors of one kind exist, the last one found wins.
			for (J = 0; J <= (E.Descriptors.Count - 1); J++)
			{
				Descriptor = E.Descriptors[J];
				if (Descriptor is TElSAMLIDPSSODescriptorElement)
				{
					I = J;
				}
				else if (Descriptor is TElSAMLAttributeAuthorityDescriptorElement)
				{
					K = J;
				}
			}

			if (I == -1)
			{
				throw new EElSAMLSPError("Metadata is incomplete");
			}

			IDPSSODescriptor = (E.Descriptors[I] as TElSAMLIDPSSODescriptorElement);

			// An empty ValidUntil means no expiry; otherwise metadata past that instant throws.
			if (!TSBUtils.DateTimeEquals(IDPSSODescriptor.ValidUntil, TSBUtils.EmptyDateTime()) && TSBUtils.DateTimeAfter(SBXMLSAMLCore.__Global.CurrentDateTime(), IDPSSODescriptor.ValidUntil))
			{
				throw new EElSAMLSPError("Matadata expired");
			}

			// Each key descriptor must hold at least one certificate, and only the first is used.
			// An unspecified use sets both the encryption and the signing certificate.
			for (J = 0; J <= (IDPSSODescriptor.KeyDescriptors.Count - 1); J++)
			{
				KeyDescriptor = (IDPSSODescriptor.KeyDescriptors[J] as TElSAMLKeyDescriptorElement);
				Storage = new TElMemoryCertStorage();
				try
				{
					KeyDescriptor.KeyInfo.ExtractAllCertificates(Storage);

					if (Storage.Count == 0)
					{
						throw new EElSAMLSPError("Metadata: wrong KeyDescriptor element");
					}

					if (KeyDescriptor.Use == TSBSAMLKeyUse.skuEncryption)
					{
						SetIDPEncryptionCertificate(Storage[0]);
					}
					else if (KeyDescriptor.Use == TSBSAMLKeyUse.skuSigning)
					{
						SetIDPSigningCertificate(Storage[0]);
					}
					else if (KeyDescriptor.Use == TSBSAMLKeyUse.skuUnspecified)
					{
						SetIDPEncryptionCertificate(Storage[0]);
						SetIDPSigningCertificate(Storage[0]);
					}
					else
					{
						throw new EElSAMLSPError("Metadata: wrong KeyDescriptor element");
					}
				}
				finally
				{
					{
						object disposable = Storage; TSBUtils.FreeAndNil(ref disposable); Storage = (TElMemoryCertStorage)disposable;
					}
				}
			}

			// Each endpoint list is cleared and rebuilt, so metadata replaces any endpoints added
			// before through the Add* methods.
			FIDPSingleLogoutServices.Clear();
			for (J = 0; J <= (IDPSSODescriptor.SingleLogoutServices.Count - 1); J++)
			{
				SingleLogoutService = (IDPSSODescriptor.SingleLogoutServices[J] as TElSAMLSingleLogoutServiceElement);
				Endpoint = new TElSAMLEndpoint();
				Endpoint.Binding = TElSAMLBinding.StrToBinding(SingleLogoutService.Binding);
				Endpoint.Location = SingleLogoutService.Location;
				FIDPSingleLogoutServices.Add(Endpoint);
			}

			FIDPSingleSignOnServices.Clear();
			for (J = 0; J <= (IDPSSODescriptor.SingleSignOnServices.Count - 1); J++)
			{
				SingleSignOnService = (IDPSSODescriptor.SingleSignOnServices[J] as TElSAMLSingleSignOnServiceElement);
				Endpoint = new TElSAMLEndpoint();
				Endpoint.Binding = TElSAMLBinding.StrToBinding(SingleSignOnService.Binding);
				Endpoint.Location = SingleSignOnService.Location;
				FIDPSingleSignOnServices.Add(Endpoint);
			}

			FIDPArtifactResolutionServices.Clear();
			for (J = 0; J <= (IDPSSODescriptor.ArtifactResolutionServices.Count - 1); J++)
			{
				ArtifactResolutionService = (IDPSSODescriptor.ArtifactResolutionServices[J] as TElSAMLArtifactResolutionServiceElement);
				Endpoint = new TElSAMLEndpoint();
				Endpoint.Binding = TElSAMLBinding.StrToBinding(ArtifactResolutionService.Binding);
				Endpoint.Location = ArtifactResolutionService.Location;
				FIDPArtifactResolutionServices.Add(Endpoint);
			}

			FIDPNameIDFormats.Clear();
			for (J = 0; J <= (IDPSSODescriptor.NameIDFormats.Count - 1); J++)
			{
				FIDPNameIDFormats.Add(IDPSSODescriptor.NameIDFormats[J]);
			}

			// With no formats listed, transient becomes the only one. Otherwise the preferred
			// format's index is looked up; a format not in the list gives -1, which makes
			// ChooseNameIDFormat fall back to transient.
			if (FIDPNameIDFormats.Count == 0)
			{
				FIDPNameIDFormats.Add("urn:oasis:names:tc:SAML:2.0:nameid-format:transient");
				FIDPNameIDFormatIndex = 0;
				FIDPPreferredNameIDFormat = "urn:oasis:names:tc:SAML:2.0:nameid-format:transient";
			}
			else
			{
				if (FIDPPreferredNameIDFormat != null && FIDPPreferredNameIDFormat.Length > 0)
				{
					FIDPNameIDFormatIndex = FIDPNameIDFormats.IndexOf(FIDPPreferredNameIDFormat);
				}
			}

			// The attribute query endpoints are refreshed only when an attribute authority
			// descriptor exists.
			if (K < 0)
			{
				return;
			}
			AttributeAuthority = (E.Descriptors[K] as TElSAMLAttributeAuthorityDescriptorElement);

			FIDPAttributeQueryServices.Clear();
			for (I = 0; I <= (AttributeAuthority.AttributeServices.Count - 1); I++)
			{
				AttributeService = (AttributeAuthority.AttributeServices[I] as TElSAMLAttributeServiceElement);
				Endpoint = new TElSAMLEndpoint();
				Endpoint.Binding = TElSAMLBinding.StrToBinding(AttributeService.Binding);
				Endpoint.Location = AttributeService.Location;
				FIDPAttributeQueryServices.Add(Endpoint);
			}
		}

		/// <summary>
		/// Sets the requested NameID format: the entry at FIDPNameIDFormatIndex when the list is
		/// non-empty and the index is not negative, else transient. OnChooseNameIDPolicy may change
		/// the whole policy afterwards.
		/// </summary>
		protected internal void ChooseNameIDFormat(TElSAMLNameIDPolicyElement NameIDPolicy)
		{
			if (FIDPNameIDFormats.Count > 0 && FIDPNameIDFormatIndex >= 0)
			{
				NameIDPolicy.Format = FIDPNameIDFormats[FIDPNameIDFormatIndex];
			}
			else
			{
				NameIDPolicy.Format = "urn:oasis:names:tc:SAML:2.0:nameid-format:transient";
			}

			if (FOnChooseNameIDPolicy != null)
			{
				FOnChooseNameIDPolicy(this, FCurrentSession, NameIDPolicy);
			}

			RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "ChooseNameIDFormat", "NameIDPolicy Format: " + NameIDPolicy.Format);
			RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "ChooseNameIDFormat", "NameIDPolicy SPNameQualifier: " + NameIDPolicy.SPNameQualifier);
			RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "ChooseNameIDFormat", "NameIDPolicy AllowCreate: " + TSBUtils.SBBoolToStr(NameIDPolicy.AllowCreate));
			RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "ChooseNameIDFormat", "NameIDPolicy UseAllowCreate: " + TSBUtils.SBBoolToStr(NameIDPolicy.UseAllowCreate));
		}

		/// <summary>
		/// Builds an ArtifactResolve for the given artifact and endpoint. The caller owns the
		/// result, and its signature handler if signing is on. Signing uses canonicalization method
		/// 3.
		/// </summary>
		protected internal TElSAMLArtifactResolveElement CreateArtifactResolveRequest(string Artifact, string Location)
		{
			RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "CreateArtifactResolveRequest", "Artifact: " + Artifact);
			RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "CreateArtifactResolveRequest", "Location: " + Location);
			TElSAMLArtifactResolveElement Res = new TElSAMLArtifactResolveElement();
			Res.Version = "2.0";
			Res.ID = SBXMLSAMLCore.__Global.GenerateID();
			Res.IssueInstant = SBXMLSAMLCore.__Global.CurrentDateTime();
			Res.Destination = Location;
			Res.Issuer = new TElSAMLIssuerElement();
			Res.Issuer.Value = FURL + FMetadataURL;
			Res.Artifact = Artifact;

			if (FSignArtifactResolveRequests)
			{
				TElSAMLSignatureHandler H = new TElSAMLSignatureHandler();
				Res.Signed = true;
				Res.Handler = H;
				H.Certificate = FSigningCertificate;
				H.CertStorage = FCertStorage;
				H.CanonicalizationMethod = 3;
			}

			return Res;
		}

		/// <summary>
		/// Resolves an artifact over the SOAP back channel. It posts an ArtifactResolve to the
		/// identity provider's SOAP artifact resolution endpoint, checks the ArtifactResponse, and
		/// returns the XML of the message embedded in it. Every failure, from a missing endpoint to
		/// an HTTP error or a failed check, returns an empty string.
		/// </summary>
		protected internal string ResolveArtifact(string Artifact)
		{
			RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "ResolveArtifact", "Artifact: " + Artifact);
			TElHTTPSClient Client;
			TElSAMLBinding Binding;
			TElSAMLArtifactResolveElement Req;
			TElSAMLArtifactResponseElement Resp;
			TElSAMLSecurityHandler Handler;
			TElSAMLEndpoint Endpoint;
			int HTTPCode;
			string Req1, Res, Res1;
			TElXMLDOMDocument Doc;
			System.IO.MemoryStream M;
			byte[] AB;
			string RequestID;
			int StatusCode;
			string StatusMessage;
			long Diff;
			string Result = "";
			// Only an artifact resolution endpoint with binding code 2 (SOAP) is used.
			Endpoint = GetIDPARS(2);
			if (Endpoint == null)
			{
				return Result;
			}

			Req = CreateArtifactResolveRequest(Artifact, Endpoint.Location);

			try
			{
				// The request ID is copied before Req is freed in the finally block below, because
				// it is compared with InResponseTo later.
				RequestID = SBStrUtils.__Global.StringSubstring(Req.ID, 0);
				RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "ResolveArtifact", ("RequestID: " + RequestID));

				if (FOnRequestPrepared != null)
				{
					FOnRequestPrepared(this, Req);
				}

				Doc = new TElXMLDOMDocument();
				try
				{
					Doc.AppendChild(Req.SaveToXML(Doc));
					Binding = new TElSAMLSOAPBinding();
					try
					{
						Binding.OnXMLPrepared += FOnBindingXMLPreparedEvent;

						if (FOnBeforeBindingUse != null)
						{
							FOnBeforeBindingUse(this, Binding, TSBSAMLBindingMode.sbmOutgoingRequest);
						}

						Req1 = Binding.SaveRequest(Doc);
					}
					finally
					{
						{
							object disposable = Binding; TSBUtils.FreeAndNil(ref disposable); Binding = (TElSAMLBinding)disposable;
						}
					}
				}
				finally
				{
					{
						object disposable = Doc; TSBUtils.FreeAndNil(ref disposable); Doc = (TElXMLDOMDocument)disposable;
					}
				}
			}
			finally
			{
				if (Req.Handler != null)
				{
					Handler = Req.Handler;
					{
						object disposable = Handler; TSBUtils.FreeAndNil(ref disposable); Handler = (TElSAMLSecurityHandler)disposable;
					}
				}
				{
					object disposable = Req; TSBUtils.FreeAndNil(ref disposable); Req = (TElSAMLArtifactResolveElement)disposable;
				}
			}

			RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "ResolveArtifact", ("Req: " + Req1));

			Client = new TElHTTPSClient();
			try
			{
				M = new System.IO.MemoryStream();
				try
				{
					Client.OutputStream = M;
					Client.RequestHeaders.Add("SOAPAction: http://www.oasis-open.org/committees/security");
					Client.RequestHeaders.Add("Cache-Control: no-cache, no-store");
					Client.RequestHeaders.Add("Pragma: no-cache");
					Client.RequestParameters.ContentType = "application/soap+xml; charset=utf-8";

					if (FOnBeforeHTTPSClientUse != null)
					{
						FOnBeforeHTTPSClientUse(this, Client);
					}

					HTTPCode = Client.Post(Endpoint.Location, Req1);
					TSBUtils.ReleaseString(ref Req1);
					// Integer division accepts codes 200 to 399; for example, 404 / 200 = 2
					// returns empty.
					if ((HTTPCode / 200 != 1))
					{
						return Result;
					}

					Binding = new TElSAMLSOAPBinding();
					try
					{
						Binding.OnXMLPrepared += FOnBindingXMLPreparedEvent;

						if (FOnBeforeBindingUse != null)
						{
							FOnBeforeBindingUse(this, Binding, TSBSAMLBindingMode.sbmIncomingResponse);
						}

						M.Position = 0;
						Res = SBXMLSAMLCore.__Global.StreamToStr(M);
						// The SOAP binding's LoadRequest unwraps the envelope of the reply, giving
						// the ArtifactResponse XML.
						Res1 = Binding.LoadRequest(Res);
						TSBUtils.ReleaseString(ref Res);
					}
					finally
					{
						{
							object disposable = Binding; TSBUtils.FreeAndNil(ref disposable); Binding = (TElSAMLBinding)disposable;
						}
					}
				}
				finally
				{
					{
						object disposable = M; TSBUtils.FreeAndNil(ref disposable); M = (System.IO.MemoryStream)disposable;
					}
				}
			}
			finally
			{
				{
					object disposable = Client; TSBUtils.FreeAndNil(ref disposable); Client = (TElHTTPSClient)disposable;
				}
			}

			RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "ResolveArtifact", ("Resp: " + Res1));

			Doc = new TElXMLDOMDocument();
			try
			{
				M = new System.IO.MemoryStream();
				try
				{
					AB = TSBUtils.BytesOfString(Res1);
					M.Write(AB, 0, AB != null ? AB.Length : 0);
					M.Position = 0;
					TSBUtils.ReleaseArray(ref AB);
					TSBUtils.ReleaseString(ref Res1);
					Doc.LoadFromStream(M);
					Resp = new TElSAMLArtifactResponseElement();
					try
					{
						// The signature is checked only when an IdP signing certificate is set;
						// otherwise the response is parsed without a handler.
						if (FIDPSigningCertificate != null)
						{
							Resp.Handler = new TElSAMLSignatureHandler();

							(Resp.Handler as TElSAMLSignatureHandler).Certificate = FIDPSigningCertificate;
							(Resp.Handler as TElSAMLSignatureHandler).ValidateReferences = true;
						}

						Resp.LoadFromXML(Doc.DocumentElement);

						if (!StrUtils.StringEquals(Resp.Version, "2.0"))
						{
							return Result;
						}

						Diff = TSBUtils.DateTimeToUnixTime(Resp.IssueInstant) - TSBUtils.DateTimeToUnixTime(SBXMLSAMLCore.__Global.CurrentDateTime());

						if (Math.Abs(Diff) > FMaxIssueInstantTimeDiff)
						{
							return Result;
						}

						if (Resp.InResponseTo != null && Resp.InResponseTo.Length > 0 && !StrUtils.StringEquals(Resp.InResponseTo, RequestID))
						{
							return Result;
						}

						// A non-success status is reported to OnResponderError with throwaway
						// values; the handler's choices are not used, and the result is empty.
						if (!StrUtils.StringEquals(Resp.Status.StatusCode.Value, "urn:oasis:names:tc:SAML:2.0:status:Success"))
						{
							if (FOnResponderError != null)
							{
								StatusCode = 0;
								StatusMessage = "";
								FOnResponderError(this, Resp.Status, ref StatusCode, ref StatusMessage);
							}

							return Result;
						}

						// Returns the embedded message as XML text, which LoadResponse then parses
						// as the actual response.
						Result = Resp.Optional.OuterXML;
					}
					finally
					{
						{
							object disposable = Resp; TSBUtils.FreeAndNil(ref disposable); Resp = (TElSAMLArtifactResponseElement)disposable;
						}
					}
				}
				finally
				{
					{
						object disposable = M; TSBUtils.FreeAndNil(ref disposable); M = (System.IO.MemoryStream)disposable;
					}
				}
			}
			finally
			{
				{
					object disposable = Doc; TSBUtils.FreeAndNil(ref disposable); Doc = (TElXMLDOMDocument)disposable;
				}
				TSBUtils.ReleaseString(ref RequestID);
			}

			RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "ResolveArtifact", "Result: " + Result);
			return Result;
		}

		/// <summary>
		/// Returns the configured source ID, or, when none is set, one computed from the entity ID
		/// that the metadata publishes.
		/// </summary>
		protected internal byte[] GetSourceID()
		{
			if (FSourceID == null || FSourceID.Length == 0)
			{
				return SBXMLSAMLCommon.__Global.CalculateSourceID(FURL + FMetadataURL);
			}
			else
			{
				return FSourceID;
			}
		}

		protected internal void SetSourceID(byte[] Value)
		{
			FSourceID = SBStrUtils.__Global.SBCopy(Value);
		}

		/// <summary>
		/// Fills an empty IdP source ID from FIDPEntityID when auto mode is on; a value set
		/// explicitly is kept.
		/// </summary>
		protected internal void CalculateIDPSourceID()
		{
			if (FAutoIDPSourceID && (FIDPSourceID == null || FIDPSourceID.Length == 0))
			{
				FIDPSourceID = SBXMLSAMLCommon.__Global.CalculateSourceID(FIDPEntityID);
			}

			RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "CalculateIDPSourceID", "FIDPSourceID:");
			RES_ddlDebug("SAMLSP", "SBSAMLServiceProvider", "TElSAMLServiceProvider", "CalculateIDPSourceID", FIDPSourceID, 0, FIDPSourceID != null ? FIDPSourceID.Length : 0);
		}

		/// <summary>
		/// These three lookups return the first endpoint with exactly the given binding code, or
		/// null when there is none.
		/// </summary>
		protected internal TElSAMLEndpoint GetIDPSSO(short Binding)
		{
			int I;
			TElSAMLEndpoint Result = null;
			for (I = 0; I <= (FIDPSingleSignOnServices.Count - 1); I++)
			{
				if ((FIDPSingleSignOnServices[I] as TElSAMLEndpoint).Binding == Binding)
				{
					Result = FIDPSingleSignOnServices[I] as TElSAMLEndpoint;
					return Result;
				}
			}

			return Result;
		}

		protected internal TElSAMLEndpoint GetIDPSLO(short Binding)
		{
			int I;
			TElSAMLEndpoint Result = null;
			for (I = 0; I <= (FIDPSingleLogoutServices.Count - 1); I++)
			{
				if ((FIDPSingleLogoutServices[I] as TElSAMLEndpoint).Binding == Binding)
				{
					Result = FIDPSingleLogoutServices[I] as TElSAMLEndpoint;
					return Result;
				}
			}

			return Result;
		}

		protected internal TElSAMLEndpoint GetIDPARS(short Binding)
		{
			int I;
			TElSAMLEndpoint Result = null;
			for (I = 0; I <= (FIDPArtifactResolutionServices.Count - 1); I++)
			{
				if ((FIDPArtifactResolutionServices[I] as TElSAMLEndpoint).Binding == Binding)
				{
					Result = FIDPArtifactResolutionServices[I] as TElSAMLEndpoint;
					return Result;
				}
			}

			return Result;
		}

		/// <summary>
		/// The certificate setters go through SetCertificate, and Destroy frees each field, so the
		/// fields are held as this object's own references.
		/// </summary>
		protected internal void SetIDPSigningCertificate(TElX509Certificate Cert)
		{
			SBXMLSAMLCommon.__Global.SetCertificate(ref FIDPSigningCertificate, Cert);
		}

		protected internal void SetIDPEncryptionCertificate(TElX509Certificate Cert)
		{
			SBXMLSAMLCommon.__Global.SetCertificate(ref FIDPEncryptionCertificate, Cert);
		}

		protected internal void SetIDPMetaSigningCertificate(TElX509Certificate Cert)
		{
			SBXMLSAMLCommon.__Global.SetCertificate(ref FIDPMetaSigningCertificate, Cert);
		}

		protected internal void SetSigningCertificate(TElX509Certificate Cert)
		{
			SBXMLSAMLCommon.__Global.SetCertificate(ref FSigningCertificate, Cert);
		}

		protected internal void SetEncryptionCertificate(TElX509Certificate Cert)
		{
			SBXMLSAMLCommon.__Global.SetCertificate(ref FEncryptionCertificate, Cert);
		}

		protected internal void SetMetaSigningCertificate(TElX509Certificate Cert)
		{
			SBXMLSAMLCommon.__Global.SetCertificate(ref FMetaSigningCertificate, Cert);
		}

		protected internal void SetIDPSourceID(byte[] Value)
		{
			FIDPSourceID = SBStrUtils.__Global.SBCopy(Value);
		}

		/// <summary>
		/// Frees any metadata this object owns, keeps the new one without taking ownership, and
		/// immediately reconfigures the identity provider settings from it, so errors in the
		/// metadata surface here.
		/// </summary>
		protected internal void SetMetadata(TElSAMLMetadata Meta)
		{
			if (FMetadata != null && FOwnMetadata)
			{
				{
					object disposable = FMetadata; TSBUtils.FreeAndNil(ref disposable); FMetadata = (TElSAMLMetadata)disposable;
				}
			}

			FMetadata = Meta;
			FOwnMetadata = false;
			ConfigureFromMetadata();
		}

		/// <summary>
		/// Sets the HTTP status. For 400 and 500 it also writes a reason text, "Internal error" by
		/// default, into FResponse and asks for the session to end. OnResponseStatusCode may change
		/// the code, the text and whether a reason is sent. FDestroySession is assigned rather than
		/// combined, so the last status set decides it.
		/// </summary>
		protected internal void SetResponseStatus(int Value)
		{
			int StatusCode = Value;
			bool SendReason = (Value == 400 || Value == 500);
			string StatusText = "Internal error";

			if (FOnResponseStatusCode != null)
			{
				FOnResponseStatusCode(this, ref StatusCode, ref StatusText, ref SendReason);
			}

			byte[] MessageBody;
			if (SendReason && StatusText != null && StatusText.Length > 0)
			{
				MessageBody = StrUtils.StrToUTF8(StatusText);
				FResponse.Write(MessageBody, 0, MessageBody != null ? MessageBody.Length : 0);
				TSBUtils.ReleaseArray(ref MessageBody);
				TSBUtils.ReleaseString(ref StatusText);
			}

			FCurrentResponse.StatusCode = StatusCode;
			FDestroySession = SendReason;
		}

		/// <summary>
		/// Setting this false keeps Destroy from freeing endpoint objects that the caller added and
		/// still owns.
		/// </summary>
		protected internal bool OwnLists
		{
			set
			{
				FOwnLists = value;
			}
		}



		/// <summary>
		/// Creates the buffers and server, wires the server events to the Do* handlers with SSL
		/// off, and sets defaults. The defaults are service paths under /sp/, redirect binding out,
		/// POST binding preferred back, transient name IDs, salDomain access and no signing.
		/// </summary>
		public TElSAMLServiceProvider() : base()
		{
			FData = new System.IO.MemoryStream();
			FResponse = new System.IO.MemoryStream();
			FHTTPSServer = new TElHTTPSServer();
			FHTTPSServer.SendForbiddenAuto = false;
			// 1 * 1048576 = 1048576 bytes per resource read.
			FSendBufferSize = 1 * 1048576;
			FServerName = "ZalreNo SAML SP";
			FHTTPSServer.OnRequestHeadersReceived += DoRequestHeadersReceived;
			FHTTPSServer.OnData += DoData;
			FHTTPSServer.OnRequestBodyReceived += DoRequestBodyReceived;
			FHTTPSServer.OnSend += DoSend;
			FHTTPSServer.OnReceive += DoReceive;
			FHTTPSServer.OnOpenConnection += DoOpenConnection;
			FHTTPSServer.OnSSLError += DoSSLError;
			FHTTPSServer.OnCloseConnection += DoCloseConnection;
			FHTTPSServer.SSLMode = false;
			FProtectedResources = new TElStringList();
			FIDPSingleSignOnServices = new ArrayList();
			FIDPSingleLogoutServices = new ArrayList();
			FIDPArtifactResolutionServices = new ArrayList();
			FIDPAttributeQueryServices = new ArrayList();
			FACS = "/sp/AssertionConsumerService";
			FSLS = "/sp/SingleLogoutService";
			FARS = "/sp/ArtifactResolutionService";
			FLogoutPage = "/sp/logout";
			FMetadataURL = "/sp/metadata";
			FRedirectOnLogoutPage = "";
			FIDPSourceID = TSBUtils.EmptyArray();
			FArtifact = "";
			FSourceID = TSBUtils.EmptyArray();
			FRequestedPath = "";
			FAutoIDPSourceID = true;
			FRedirectToSuppliedResource = true;
			FURL = "";
			FSessionCookieName = "SBBSESSION";
			FSAMLSessionCookieName = "SBBSAMLSESSION";
			FIDPNameIDFormats = new TElStringList();
			FIDPNameIDFormats.Add("urn:oasis:names:tc:SAML:2.0:nameid-format:transient");
			FIDPNameIDFormatIndex = 0;
			FIDPPreferredNameIDFormat = "urn:oasis:names:tc:SAML:2.0:nameid-format:transient";
			FSPToIDPBinding = 8;
			FPreferredIDPToSPBinding = 16;
			FAccessLevel = TSBSAMLAccessLevel.salDomain;
			FSessionTTL = 7200000;
			FMaxIssueInstantTimeDiff = 30000;
			// Advertise redirect (8), POST (16) and artifact (32) for logout and assertion
			// consumer services, and SOAP (2) for artifact resolution.
			FSLSBindings = 8 + 16 + 32;
			FACSBindings = 8 + 16 + 32;
			FARSBindings = 2;
			FRequireAuthnContextClass = "";
			FSignMetadata = false;
			FSignAuthnRequests = false;
			FSignLogoutRequests = false;
			FSignArtifactResolveRequests = false;
			FIDPAllowCreateIdentifier = true;
			FOwnMetadata = false;
			FOwnLists = true;
		}

		/// <summary>
		/// Frees owned objects and releases strings. The endpoint objects inside the lists are
		/// freed only when FOwnLists is true, but the lists themselves always are.
		/// </summary>
		public override void Destroy()
		{
			object disposable;
			disposable = FHTTPSServer; TSBUtils.FreeAndNil(ref disposable); FHTTPSServer = (TElHTTPSServer)disposable;
			disposable = FData; TSBUtils.FreeAndNil(ref disposable); FData = (System.IO.MemoryStream)disposable;
			disposable = FResponse; TSBUtils.FreeAndNil(ref disposable); FResponse = (System.IO.MemoryStream)disposable;
			disposable = FProtectedResources; TSBUtils.FreeAndNil(ref disposable); FProtectedResources = (TElStringList)disposable;
			disposable = FIDPNameIDFormats; TSBUtils.FreeAndNil(ref disposable); FIDPNameIDFormats = (TElStringList)disposable;

			if (FMetadata != null && FOwnMetadata)
			{
				disposable = FMetadata; TSBUtils.FreeAndNil(ref disposable); FMetadata = (TElSAMLMetadata)disposable;
			}

			TSBUtils.ReleaseString(ref FURL);
			TSBUtils.ReleaseString(ref FACS);
			TSBUtils.ReleaseString(ref FSLS);
			TSBUtils.ReleaseString(ref FARS);
			TSBUtils.ReleaseString(ref FLogoutPage);
			TSBUtils.ReleaseString(ref FSessionCookieName);
			TSBUtils.ReleaseString(ref FSAMLSessionCookieName);
			TSBUtils.ReleaseString(ref FRequireAuthnContextClass);
			TSBUtils.ReleaseString(ref FArtifact);
			TSBUtils.ReleaseString(ref FIDPPreferredNameIDFormat);
			TSBUtils.ReleaseString(ref FRequestedPath);
			TSBUtils.ReleaseArray(ref FIDPSourceID);
			TSBUtils.ReleaseArray(ref FSourceID);

			if (FOwnLists)
			{
				SBXMLSAMLCore.__Global.FreeList(FIDPSingleSignOnServices);
				SBXMLSAMLCore.__Global.FreeList(FIDPSingleLogoutServices);
				SBXMLSAMLCore.__Global.FreeList(FIDPArtifactResolutionServices);
				SBXMLSAMLCore.__Global.FreeList(FIDPAttributeQueryServices);
			}
			disposable = FIDPSingleSignOnServices; TSBUtils.FreeAndNil(ref disposable); FIDPSingleSignOnServices = (ArrayList)disposable;
			disposable = FIDPSingleLogoutServices; TSBUtils.FreeAndNil(ref disposable); FIDPSingleLogoutServices = (ArrayList)disposable;
			disposable = FIDPArtifactResolutionServices; TSBUtils.FreeAndNil(ref disposable); FIDPArtifactResolutionServices = (ArrayList)disposable;
			disposable = FIDPAttributeQueryServices; TSBUtils.FreeAndNil(ref disposable); FIDPAttributeQueryServices = (ArrayList)disposable;
			disposable = FIDPSigningCertificate; TSBUtils.FreeAndNil(ref disposable); FIDPSigningCertificate = (TElX509Certificate)disposable;
			disposable = FIDPEncryptionCertificate; TSBUtils.FreeAndNil(ref disposable); FIDPEncryptionCertificate = (TElX509Certificate)disposable;
			disposable = FIDPMetaSigningCertificate; TSBUtils.FreeAndNil(ref disposable); FIDPMetaSigningCertificate = (TElX509Certificate)disposable;
			disposable = FSigningCertificate; TSBUtils.FreeAndNil(ref disposable); FSigningCertificate = (TElX509Certificate)disposable;
			disposable = FEncryptionCertificate; TSBUtils.FreeAndNil(ref disposable); FEncryptionCertificate = (TElX509Certificate)disposable;
			disposable = FMetaSigningCertificate; TSBUtils.FreeAndNil(ref disposable); FMetaSigningCertificate = (TElX509Certificate)disposable;
			base.Destroy();
		}

		/// <summary>
		/// Builds this provider's metadata: an entity descriptor whose entity ID is the prefix plus
		/// the metadata path, with key descriptors, logout, assertion consumer and artifact
		/// resolution endpoints. It lets OnMetadataPrepared adjust it, then writes it to Strm.
		/// </summary>
		public void SaveMetadata(System.IO.Stream Strm)
		{
			TElSAMLMetadata SP = new TElSAMLMetadata(true);
			try
			{
				TElSAMLSPSSODescriptorElement SPSSODescriptor = new TElSAMLSPSSODescriptorElement();
				// AuthnRequestsSigned is written only when signing is on; otherwise the attribute
				// is left out.
				if (FSignAuthnRequests)
				{
					SPSSODescriptor.AuthnRequestsSigned = FSignAuthnRequests;
					SPSSODescriptor.UseAuthnRequestsSigned = true;
				}

				TElSAMLKeyDescriptorElement KeyDescriptor;

				if (FSigningCertificate != null)
				{
					KeyDescriptor = new TElSAMLKeyDescriptorElement();
					KeyDescriptor.Use = TSBSAMLKeyUse.skuSigning;
					KeyDescriptor.Init(FSigningCertificate);
					SPSSODescriptor.KeyDescriptors.Add(KeyDescriptor);
				}

				if (FEncryptionCertificate != null)
				{
					KeyDescriptor = new TElSAMLKeyDescriptorElement();
					KeyDescriptor.Use = TSBSAMLKeyUse.skuEncryption;
					KeyDescriptor.Init(FEncryptionCertificate);
					SPSSODescriptor.KeyDescriptors.Add(KeyDescriptor);
				}

				TElSAMLSingleLogoutServiceElement SingleLogoutService;

				// Only bits 8 and 16 of the logout binding set are read, so the 32 bit included in
				// the default has no effect on metadata.
				if ((FSLSBindings & 8) > 0)
				{
					SingleLogoutService = new TElSAMLSingleLogoutServiceElement();
					SingleLogoutService.Location = FURL + FSLS;
					SingleLogoutService.Binding = TElSAMLBinding.BindingToStr(8);
					SPSSODescriptor.SingleLogoutServices.Add(SingleLogoutService);
				}

				if ((FSLSBindings & 16) > 0)
				{
					SingleLogoutService = new TElSAMLSingleLogoutServiceElement();
					SingleLogoutService.Location = FURL + FSLS;
					SingleLogoutService.Binding = TElSAMLBinding.BindingToStr(16);
					SPSSODescriptor.SingleLogoutServices.Add(SingleLogoutService);
				}

				TElSAMLAssertionConsumerServiceElement AssertionConsumerService;

				// For each ACS binding bit set, one entry is added, and the entry whose code
				// equals the preferred binding is flagged as the default.
				if ((FACSBindings & 8) > 0)
				{
					AssertionConsumerService = new TElSAMLAssertionConsumerServiceElement();
					AssertionConsumerService.Location = FURL + FACS;
					AssertionConsumerService.Binding = TElSAMLBinding.BindingToStr(8);

					if (FPreferredIDPToSPBinding == 8)
					{
						AssertionConsumerService.IsDefault = true;
						AssertionConsumerService.UseDefault = true;
					}

					SPSSODescriptor.AssertionConsumerServices.Add(AssertionConsumerService);
				}

				if ((FACSBindings & 16) > 0)
				{
					AssertionConsumerService = new TElSAMLAssertionConsumerServiceElement();
					AssertionConsumerService.Location = FURL + FACS;
					AssertionConsumerService.Binding = TElSAMLBinding.BindingToStr(16);

					if (FPreferredIDPToSPBinding == 16)
					{
						AssertionConsumerService.IsDefault = true;
						AssertionConsumerService.UseDefault = true;
					}

					SPSSODescriptor.AssertionConsumerServices.Add(AssertionConsumerService);
				}

				if ((FACSBindings & 32) > 0)
				{
					AssertionConsumerService = new TElSAMLAssertionConsumerServiceElement();
					AssertionConsumerService.Location = FURL + FACS;
					AssertionConsumerService.Binding = TElSAMLBinding.BindingToStr(32);

					if (FPreferredIDPToSPBinding == 32)
					{
						AssertionConsumerService.IsDefault = true;
						AssertionConsumerService.UseDefault = true;
					}

					SPSSODescriptor.AssertionConsumerServices.Add(AssertionConsumerService);
				}

				// An ARS entry with the SOAP binding is published whenever the ARS path is
				// non-empty.
				if (FARS != null && FARS.Length > 0)
				{
					TElSAMLArtifactResolutionServiceElement ArtifactResolutionService = new TElSAMLArtifactResolutionServiceElement();
					ArtifactResolutionService.Location = FURL + FARS;
					ArtifactResolutionService.Binding = TElSAMLBinding.BindingToStr(2);
					SPSSODescriptor.ArtifactResolutionServices.Add(ArtifactResolutionService);
				}

				SP.RootElement = new TElSAMLEntityDescriptorElement();
				(SP.RootElement as TElSAMLEntityDescriptorElement).EntityID = FURL + FMetadataURL;
				(SP.RootElement as TElSAMLEntityDescriptorElement).Descriptors.Add(SPSSODescriptor);

				// Metadata is signed only when signing is requested and a metadata signing
				// certificate is set.
				if (FSignMetadata && FMetaSigningCertificate != null)
				{
					SP.Handler = new TElSAMLSignatureHandler();
					(SP.Handler as TElSAMLSignatureHandler).Certificate = FMetaSigningCertificate;
					(SP.RootElement as TElSAMLEntityDescriptorElement).Signed = true;
				}

				if (FOnMetadataPrepared != null)
				{
					FOnMetadataPrepared(this, SP);
				}

				SP.SaveToStream(Strm);
			}
			finally
			{
				{
					object disposable = SP; TSBUtils.FreeAndNil(ref disposable); SP = (TElSAMLMetadata)disposable;
				}
			}
		}

		/// <summary>
		/// These Add* methods append to the endpoint lists used by the GetIDP* lookups; a later
		/// ConfigureFromMetadata clears the first three lists.
		/// </summary>
		public int AddIDPSingleSignOnService(TElSAMLEndpoint Endpoint)
		{
			int Result = FIDPSingleSignOnServices.Add(Endpoint);
			return Result;
		}

		public int AddIDPSingleLogoutService(TElSAMLEndpoint Endpoint)
		{
			int Result = FIDPSingleLogoutServices.Add(Endpoint);
			return Result;
		}

		public int AddIDPArtifactResolutionService(TElSAMLEndpoint Endpoint)
		{
			int Result = FIDPArtifactResolutionServices.Add(Endpoint);
			return Result;
		}

		public int AddIDPAttributeQueryService(TElSAMLEndpoint Endpoint)
		{
			int Result = FIDPAttributeQueryServices.Add(Endpoint);
			return Result;
		}

		public TElHTTPSServer Control
		{
			get
			{
				return FHTTPSServer;
			}
		}

		public TElStringList ProtectedResources
		{
			get
			{
				return FProtectedResources;
			}
		}

		/// <summary>
		/// Reading returns the derived source ID when none is set; writing stores a copy made by
		/// SBCopy.
		/// </summary>
		public byte[] SourceID
		{
			get
			{
				return this.GetSourceID();
			}
			set
			{
				this.SetSourceID(value);
			}
		}

		public byte[] IDPSourceID
		{
			get
			{
				return FIDPSourceID;
			}
			set
			{
				this.SetIDPSourceID(value);
			}
		}

		public bool AutoIDPSourceID
		{
			set
			{
				FAutoIDPSourceID = value;
			}
		}

		/// <summary>
		/// Assigning metadata immediately configures the identity provider settings through
		/// SetMetadata.
		/// </summary>
		public TElSAMLMetadata Metadata
		{
			set
			{
				this.SetMetadata(value);
			}
		}

		public int SendBufferSize
		{
			set
			{
				FSendBufferSize = value;
			}
		}

		public string ServerName
		{
			set
			{
				FServerName = value;
			}
		}

		/// <summary>
		/// Must be set before the first request, or ProcessHeaders throws.
		/// </summary>
		public TElCustomSessionManager SessionManager
		{
			set
			{
				FSessionMgr = value;
			}
		}

		public TElSAMLCustomOneTimeUseCache AssertionsOneTimeUseCache
		{
			set
			{
				FAssertionsOneTimeUseCache = value;
			}
		}

		public string URL
		{
			set
			{
				FURL = value;
			}
		}

		public short SPToIDPBinding
		{
			set
			{
				FSPToIDPBinding = value;
			}
		}

		public short PreferredIDPToSPBinding
		{
			set
			{
				FPreferredIDPToSPBinding = value;
			}
		}

		public short SingleLogoutServiceBindings
		{
			set
			{
				FSLSBindings = value;
			}
		}

		public short AssertionConsumerServiceBindings
		{
			set
			{
				FACSBindings = value;
			}
		}

		public string MetadataURL
		{
			set
			{
				FMetadataURL = value;
			}
		}

		public string AssertionConsumerService
		{
			set
			{
				FACS = value;
			}
		}

		public string SingleLogoutService
		{
			set
			{
				FSLS = value;
			}
		}

		public string ArtifactResolutionService
		{
			set
			{
				FARS = value;
			}
		}

		public string LogoutPage
		{
			set
			{
				FLogoutPage = value;
			}
		}

		public string Issuer
		{
			set
			{
				FIssuer = value;
			}
		}

		public string SessionCookieName
		{
			set
			{
				FSessionCookieName = value;
			}
		}

		public string SAMLSessionCookieName
		{
			set
			{
				FSAMLSessionCookieName = value;
			}
		}

		public TElX509Certificate IDPSigningCertificate
		{
			set
			{
				this.SetIDPSigningCertificate(value);
			}
		}

		public TElX509Certificate IDPEncryptionCertificate
		{
			set
			{
				this.SetIDPEncryptionCertificate(value);
			}
		}

		public TElX509Certificate IDPMetaSigningCertificate
		{
			set
			{
				this.SetIDPMetaSigningCertificate(value);
			}
		}

		public bool IDPAllowCreateIdentifier
		{
			set
			{
				FIDPAllowCreateIdentifier = value;
			}
		}

		public TElStringList IDPNameIDFormats
		{
			get
			{
				return FIDPNameIDFormats;
			}
		}

		public int IDPNameIDFormatIndex
		{
			set
			{
				FIDPNameIDFormatIndex = value;
			}
		}

		public string IDPPreferredNameIDFormat
		{
			set
			{
				FIDPPreferredNameIDFormat = value;
			}
		}

		public TSBSAMLAccessLevel AccessLevel
		{
			set
			{
				FAccessLevel = value;
			}
		}

		public int SessionTTL
		{
			set
			{
				FSessionTTL = value;
			}
		}

		public int MaxIssueInstantTimeDiff
		{
			set
			{
				FMaxIssueInstantTimeDiff = value;
			}
		}

		public bool SignAuthnRequests
		{
			set
			{
				FSignAuthnRequests = value;
			}
		}

		public bool SignLogoutRequests
		{
			set
			{
				FSignLogoutRequests = value;
			}
		}

		public bool SignArtifactResolveRequests
		{
			set
			{
				FSignArtifactResolveRequests = value;
			}
		}

		public TElCustomCertStorage CertStorage
		{
			set
			{
				FCertStorage = value;
			}
		}

		public TElX509Certificate SigningCertificate
		{
			set
			{
				this.SetSigningCertificate(value);
			}
		}

		public TElX509Certificate EncryptionCertificate
		{
			set
			{
				this.SetEncryptionCertificate(value);
			}
		}

		public TElX509Certificate MetaSigningCertificate
		{
			set
			{
				this.SetMetaSigningCertificate(value);
			}
		}

		public string RedirectOnLogoutPage
		{
			set
			{
				FRedirectOnLogoutPage = value;
			}
		}

		/// <summary>
		/// Required for the artifact binding (32) and for requests to the ARS path, which throw
		/// without it.
		/// </summary>
		public TElCustomArtifactStorage ArtifactStorage
		{
			set
			{
				FArtifactStorage = value;
			}
		}

		public bool RedirectToSuppliedResource
		{
			set
			{
				FRedirectToSuppliedResource = value;
			}
		}

		public bool SignMetadata
		{
			set
			{
				FSignMetadata = value;
			}
		}

		public string IDPEntityID
		{
			set
			{
				FIDPEntityID = value;
			}
		}



		/// <summary>
		/// Each event keeps its handlers in the matching field through MulticastDelegate.Combine
		/// and Remove, and the Do* methods invoke that field directly.
		/// </summary>
		public event TSBSAMLSessionEvent OnSessionCreate
		{
			add
			{
				FOnSessionCreate = (TSBSAMLSessionEvent)MulticastDelegate.Combine(FOnSessionCreate, value);
			}
			remove
			{
				FOnSessionCreate = (TSBSAMLSessionEvent)MulticastDelegate.Remove(FOnSessionCreate, value);
			}
		}
		public event TSBSAMLSessionEvent OnSessionDestroy
		{
			add
			{
				FOnSessionDestroy = (TSBSAMLSessionEvent)MulticastDelegate.Combine(FOnSessionDestroy, value);
			}
			remove
			{
				FOnSessionDestroy = (TSBSAMLSessionEvent)MulticastDelegate.Remove(FOnSessionDestroy, value);
			}
		}
		public event TSBSAMLLogoutEvent OnLogout
		{
			add
			{
				FOnLogout = (TSBSAMLLogoutEvent)MulticastDelegate.Combine(FOnLogout, value);
			}
			remove
			{
				FOnLogout = (TSBSAMLLogoutEvent)MulticastDelegate.Remove(FOnLogout, value);
			}
		}
		public event TSBSAMLBeforeHTTPSServerUseEvent OnBeforeHTTPSServerUse
		{
			add
			{
				FOnBeforeHTTPSServerUse = (TSBSAMLBeforeHTTPSServerUseEvent)MulticastDelegate.Combine(FOnBeforeHTTPSServerUse, value);
			}
			remove
			{
				FOnBeforeHTTPSServerUse = (TSBSAMLBeforeHTTPSServerUseEvent)MulticastDelegate.Remove(FOnBeforeHTTPSServerUse, value);
			}
		}
		public event TSBSAMLBeforeHTTPSClientUseEvent OnBeforeHTTPSClientUse
		{
			add
			{
				FOnBeforeHTTPSClientUse = (TSBSAMLBeforeHTTPSClientUseEvent)MulticastDelegate.Combine(FOnBeforeHTTPSClientUse, value);
			}
			remove
			{
				FOnBeforeHTTPSClientUse = (TSBSAMLBeforeHTTPSClientUseEvent)MulticastDelegate.Remove(FOnBeforeHTTPSClientUse, value);
			}
		}
		public event TSBSAMLRequestPreparedEvent OnRequestPrepared
		{
			add
			{
				FOnRequestPrepared = (TSBSAMLRequestPreparedEvent)MulticastDelegate.Combine(FOnRequestPrepared, value);
			}
			remove
			{
				FOnRequestPrepared = (TSBSAMLRequestPreparedEvent)MulticastDelegate.Remove(FOnRequestPrepared, value);
			}
		}
		public event TSBSAMLResponsePreparedEvent OnResponsePrepared
		{
			add
			{
				FOnResponsePrepared = (TSBSAMLResponsePreparedEvent)MulticastDelegate.Combine(FOnResponsePrepared, value);
			}
			remove
			{
				FOnResponsePrepared = (TSBSAMLResponsePreparedEvent)MulticastDelegate.Remove(FOnResponsePrepared, value);
			}
		}
		public event TSBSAMLResponseReceivedEvent OnResponseReceived
		{
			add
			{
				FOnResponseReceived = (TSBSAMLResponseReceivedEvent)MulticastDelegate.Combine(FOnResponseReceived, value);
			}
			remove
			{
				FOnResponseReceived = (TSBSAMLResponseReceivedEvent)MulticastDelegate.Remove(FOnResponseReceived, value);
			}
		}
		public event TSBSAMLRequestReceivedEvent OnRequestReceived
		{
			add
			{
				FOnRequestReceived = (TSBSAMLRequestReceivedEvent)MulticastDelegate.Combine(FOnRequestReceived, value);
			}
			remove
			{
				FOnRequestReceived = (TSBSAMLRequestReceivedEvent)MulticastDelegate.Remove(FOnRequestReceived, value);
			}
		}
		public event TSBSAMLChangeSPSessionStageEvent OnChangeSessionStage
		{
			add
			{
				FOnChangeSessionStage = (TSBSAMLChangeSPSessionStageEvent)MulticastDelegate.Combine(FOnChangeSessionStage, value);
			}
			remove
			{
				FOnChangeSessionStage = (TSBSAMLChangeSPSessionStageEvent)MulticastDelegate.Remove(FOnChangeSessionStage, value);
			}
		}
		public event TSBSAMLMetadataPreparedEvent OnMetadataPrepared
		{
			add
			{
				FOnMetadataPrepared = (TSBSAMLMetadataPreparedEvent)MulticastDelegate.Combine(FOnMetadataPrepared, value);
			}
			remove
			{
				FOnMetadataPrepared = (TSBSAMLMetadataPreparedEvent)MulticastDelegate.Remove(FOnMetadataPrepared, value);
			}
		}
		public event TSBSAMLResourceOpenEvent OnResourceOpen
		{
			add
			{
				FOnResourceOpen = (TSBSAMLResourceOpenEvent)MulticastDelegate.Combine(FOnResourceOpen, value);
			}
			remove
			{
				FOnResourceOpen = (TSBSAMLResourceOpenEvent)MulticastDelegate.Remove(FOnResourceOpen, value);
			}
		}
		public event TSBSAMLResourceReadEvent OnResourceRead
		{
			add
			{
				FOnResourceRead = (TSBSAMLResourceReadEvent)MulticastDelegate.Combine(FOnResourceRead, value);
			}
			remove
			{
				FOnResourceRead = (TSBSAMLResourceReadEvent)MulticastDelegate.Remove(FOnResourceRead, value);
			}
		}
		public event TSBSAMLResourceCloseEvent OnResourceClose
		{
			add
			{
				FOnResourceClose = (TSBSAMLResourceCloseEvent)MulticastDelegate.Combine(FOnResourceClose, value);
			}
			remove
			{
				FOnResourceClose = (TSBSAMLResourceCloseEvent)MulticastDelegate.Remove(FOnResourceClose, value);
			}
		}
		public event TSBSendEvent OnSend
		{
			add
			{
				FOnSend = (TSBSendEvent)MulticastDelegate.Combine(FOnSend, value);
			}
			remove
			{
				FOnSend = (TSBSendEvent)MulticastDelegate.Remove(FOnSend, value);
			}
		}
		public event TSBReceiveEvent OnReceive
		{
			add
			{
				FOnReceive = (TSBReceiveEvent)MulticastDelegate.Combine(FOnReceive, value);
			}
			remove
			{
				FOnReceive = (TSBReceiveEvent)MulticastDelegate.Remove(FOnReceive, value);
			}
		}
		public event TSBOpenConnectionEvent OnOpenConnection
		{
			add
			{
				FOnOpenConnection = (TSBOpenConnectionEvent)MulticastDelegate.Combine(FOnOpenConnection, value);
			}
			remove
			{
				FOnOpenConnection = (TSBOpenConnectionEvent)MulticastDelegate.Remove(FOnOpenConnection, value);
			}
		}
		public event TSBErrorEvent OnSSLError
		{
			add
			{
				FOnSSLError = (TSBErrorEvent)MulticastDelegate.Combine(FOnSSLError, value);
			}
			remove
			{
				FOnSSLError = (TSBErrorEvent)MulticastDelegate.Remove(FOnSSLError, value);
			}
		}
		public event TSBCloseConnectionEvent OnCloseConnection
		{
			add
			{
				FOnCloseConnection = (TSBCloseConnectionEvent)MulticastDelegate.Combine(FOnCloseConnection, value);
			}
			remove
			{
				FOnCloseConnection = (TSBCloseConnectionEvent)MulticastDelegate.Remove(FOnCloseConnection, value);
			}
		}
		public event TSBSAMLBindingXMLPreparedEvent OnBindingXMLPrepared
		{
			add
			{
				FOnBindingXMLPreparedEvent = (TSBSAMLBindingXMLPreparedEvent)MulticastDelegate.Combine(FOnBindingXMLPreparedEvent, value);
			}
			remove
			{
				FOnBindingXMLPreparedEvent = (TSBSAMLBindingXMLPreparedEvent)MulticastDelegate.Remove(FOnBindingXMLPreparedEvent, value);
			}
		}
		public event TSBSAMLBeforeBindingUseEvent OnBeforeBindingUse
		{
			add
			{
				FOnBeforeBindingUse = (TSBSAMLBeforeBindingUseEvent)MulticastDelegate.Combine(FOnBeforeBindingUse, value);
			}
			remove
			{
				FOnBeforeBindingUse = (TSBSAMLBeforeBindingUseEvent)MulticastDelegate.Remove(FOnBeforeBindingUse, value);
			}
		}
		public event TSBSAMLChooseMetadataDescriptorEvent OnChooseMetadataIDPDescriptor
		{
			add
			{
				FOnChooseMetadataIDPDescriptor = (TSBSAMLChooseMetadataDescriptorEvent)MulticastDelegate.Combine(FOnChooseMetadataIDPDescriptor, value);
			}
			remove
			{
				FOnChooseMetadataIDPDescriptor = (TSBSAMLChooseMetadataDescriptorEvent)MulticastDelegate.Remove(FOnChooseMetadataIDPDescriptor, value);
			}
		}
		public event TSBSAMLChooseNameIDPolicyEvent OnChooseNameIDPolicy
		{
			add
			{
				FOnChooseNameIDPolicy = (TSBSAMLChooseNameIDPolicyEvent)MulticastDelegate.Combine(FOnChooseNameIDPolicy, value);
			}
			remove
			{
				FOnChooseNameIDPolicy = (TSBSAMLChooseNameIDPolicyEvent)MulticastDelegate.Remove(FOnChooseNameIDPolicy, value);
			}
		}
		public event TSBSAMLResponderErrorEvent OnResponderError
		{
			add
			{
				FOnResponderError = (TSBSAMLResponderErrorEvent)MulticastDelegate.Combine(FOnResponderError, value);
			}
			remove
			{
				FOnResponderError = (TSBSAMLResponderErrorEvent)MulticastDelegate.Remove(FOnResponderError, value);
			}
		}
		public event TSBSAMLResponseStatusCodeEvent OnResponseStatusCode
		{
			add
			{
				FOnResponseStatusCode = (TSBSAMLResponseStatusCodeEvent)MulticastDelegate.Combine(FOnResponseStatusCode, value);
			}
			remove
			{
				FOnResponseStatusCode = (TSBSAMLResponseStatusCodeEvent)MulticastDelegate.Remove(FOnResponseStatusCode, value);
			}
		}


		/// <summary>
		/// Walks an entities group depth-first, asking OnChooseMetadataIDPDescriptor about each
		/// entity descriptor and keeping the first it accepts in Res. Nested groups are searched
		/// recursively; any other child throws as incomplete metadata.
		/// </summary>
		public void SBParseAllEntityDescriptors(object Sender, TElSAMLEntitiesDescriptorElement Root, ref TElSAMLEntityDescriptorElement Res)
		{
			bool DescriptorMatched = false;
			int J;
			for (J = 0; J <= (Root.Entities.Count - 1); J++)
			{
				if (Root.Entities[J] is TElSAMLEntityDescriptorElement)
				{
					FOnChooseMetadataIDPDescriptor(Sender, Root.Entities[J] as TElSAMLEntityDescriptorElement, ref DescriptorMatched);
					if (DescriptorMatched)
					{
						Res = Root.Entities[J] as TElSAMLEntityDescriptorElement;
						return;
					}
				}
				else if (Root.Entities[J] is TElSAMLEntitiesDescriptorElement)
				{
					SBParseAllEntityDescriptors(Sender, Root.Entities[J] as TElSAMLEntitiesDescriptorElement, ref Res);
				}
				else
				{
					throw new EElSAMLSPError("Metadata is incomplete");
				}
			}
		}

		/// <summary>
		/// Logging helpers: each writes to the global dumper only when one exists and its level is
		/// nonzero, tagging the entry as debug or trace.
		/// </summary>
		private static void RES_ddlDebug(string Category, string UnitName, string ClassName, string MethodName, string Message)
		{
			if (SBDumper.__Global.Dumper != null && (int)SBDumper.__Global.Dumper.Level != 0)
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, Category, UnitName, ClassName, MethodName, Message);
			}
		}

		private static void RES_ddlDebug(string Category, string UnitName, string ClassName, string MethodName, byte[] Buffer, int Offset, int Count)
		{
			if (SBDumper.__Global.Dumper != null && (int)SBDumper.__Global.Dumper.Level != 0)
			{
				SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlDebug, Category, UnitName, ClassName, MethodName, Buffer, Offset, Count);
			}
		}

		private static void RES_ddlTrace(string Category, string UnitName, string ClassName, string MethodName, string Message)
		{
			if (SBDumper.__Global.Dumper != null && (int)SBDumper.__Global.Dumper.Level != 0)
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, Category, UnitName, ClassName, MethodName, Message);
			}
		}

		private static void RES_ddlTrace(string Category, string UnitName, string ClassName, string MethodName, byte[] Buffer, int Offset, int Count)
		{
			if (SBDumper.__Global.Dumper != null && (int)SBDumper.__Global.Dumper.Level != 0)
			{
				SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlTrace, Category, UnitName, ClassName, MethodName, Buffer, Offset, Count);
			}
		}

	}

}
