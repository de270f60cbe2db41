using System;
using System.ComponentModel;
using System.Resources;
using System.IO;

namespace nsoftware.ZalreNo {
	/// <summary>Used to retrieve e-mail over POP3.</summary>
	/// <remarks>
	/// <para>The Pop3client component is used to retrieve e-mail messages from POP3 servers. Messages can be downloaded as raw data, saved to files or streams, or parsed into a <see cref="MailMessage"/> object.</para>
	/// </remarks>
public class Pop3client: IDisposable, sbx200ed, sbx200o {

	

	#region Event Handlers

	/// <summary>Fires before the authentication starts.</summary>
	[Description("Fires before the authentication starts.")]
	public event OnBeforeAuthHandler OnBeforeAuth;
	/// <summary>Fires when the server's TLS certificate has to be validated.</summary>
	/// <remarks><para>The event reports the address of the server. Set Accept to tell the component whether the certificate should be accepted.</para></remarks>
	[Description("Fires when the server's TLS certificate has to be validated.")]
	public event OnCertificateValidateHandler OnCertificateValidate;
	/// <summary>Reports a command sent to the server.</summary>
	[Description("Reports a command sent to the server.")]
	public event OnCommandHandler OnCommand;
	/// <summary>Reports the receipt of a reply to a command.</summary>
	/// <remarks><para>The event provides the command and the reply received from the server.</para></remarks>
	[Description("Reports the receipt of a reply to a command.")]
	public event OnCommandReplyHandler OnCommandReply;
	/// <summary>Returns the data that accompanies a reply to a command.</summary>
	/// <remarks><para>The event provides the command and the data that accompanies the server's reply.</para></remarks>
	[Description("Returns the data that accompanies a reply to a command.")]
	public event OnCommandReplyDataHandler OnCommandReplyData;
	/// <summary>Provides information about errors during POP3 operations.</summary>
	/// <remarks><para>ErrorCode contains an error code. Description contains a textual description of the error.</para></remarks>
	[Description("Provides information about errors during POP3 operations.")]
	public event OnErrorHandler OnError;
	/// <summary>Handles remote or external signing initiated by the SignExternal method or other source.</summary>
	/// <remarks><para>The event provides the operation identifier, the hash algorithm, the signing parameters and the data to be signed. The event handler should perform the signature and return the resulting value in the SignedData parameter.</para></remarks>
	[Description("Handles remote or external signing initiated by the SignExternal method or other source.")]
	public event OnExternalSignHandler OnExternalSign;
	/// <summary>This event notifies the application about an underlying control flow event.</summary>
	/// <remarks><para>This event notifies the application about an underlying control flow event.</para></remarks>
	[Description("This event notifies the application about an underlying control flow event.")]
	public event OnNotificationHandler OnNotification;
	/// <summary>Reports the progress of the data transfer operation.</summary>
	/// <remarks><para>Total and Current report the progress of the transfer. Set Cancel to abort the operation.</para></remarks>
	[Description("Reports the progress of the data transfer operation.")]
	public event OnProgressHandler OnProgress;
	/// <summary>Allows to work with underlying SBB component.</summary>
	/// <remarks>This event is not designed to be used directly; and it is entirely internal to the component.</remarks>
	[Description("Allows to work with underlying SBB component.")]
	public event OnSupercoreInterceptHandler OnSupercoreIntercept;

	#endregion

	#region Event Argument Subclasses

	/// <summary>Fires before the authentication starts.</summary>
	public delegate void OnBeforeAuthHandler(object sender, Pop3clientBeforeAuthEventArgs e);
	/// <summary>Fires when the server's TLS certificate has to be validated.</summary>
	public delegate void OnCertificateValidateHandler(object sender, Pop3clientCertificateValidateEventArgs e);
	/// <summary>Reports a command sent to the server.</summary>
	public delegate void OnCommandHandler(object sender, Pop3clientCommandEventArgs e);
	/// <summary>Reports the receipt of a reply to a command.</summary>
	public delegate void OnCommandReplyHandler(object sender, Pop3clientCommandReplyEventArgs e);
	/// <summary>Returns the data that accompanies a reply to a command.</summary>
	public delegate void OnCommandReplyDataHandler(object sender, Pop3clientCommandReplyDataEventArgs e);
	/// <summary>Provides information about errors during POP3 operations.</summary>
	public delegate void OnErrorHandler(object sender, Pop3clientErrorEventArgs e);
	/// <summary>Handles remote or external signing initiated by the SignExternal method or other source.</summary>
	public delegate void OnExternalSignHandler(object sender, Pop3clientExternalSignEventArgs e);
	/// <summary>This event notifies the application about an underlying control flow event.</summary>
	public delegate void OnNotificationHandler(object sender, Pop3clientNotificationEventArgs e);
	/// <summary>Reports the progress of the data transfer operation.</summary>
	public delegate void OnProgressHandler(object sender, Pop3clientProgressEventArgs e);
	/// <summary>Allows to work with underlying SBB component.</summary>
	/// <remarks>This event is not designed to be used directly; and it is entirely internal to the component.</remarks>
	public delegate void OnSupercoreInterceptHandler(object sender, Pop3clientSupercoreInterceptEventArgs e);

	#endregion

	#region Event Firing

	/// <summary>
	/// Wraps an exception thrown by an application event handler in sbx200m with code -1 and
	/// prefixes the message with the event name. It optionally raises OnError, then hands the
	/// wrapped exception to the underlying object instead of letting it propagate through the
	/// calling code.
	/// </summary>
	private void ReportHandlerException(Exception ex, string eventName, bool notifyError) {
		sbx200m error = new sbx200m(ex, -1, "An unhandled error occurred in the " + eventName + " event handler: " + ex.Message);
		// OnError is raised here with no catch around it, so an exception from the error handler
		// itself escapes this method.
		if (notifyError && OnError != null) {
			Pop3clientErrorEventArgs errorArgs = new Pop3clientErrorEventArgs();
			errorArgs._ErrorCode = error.a();
			errorArgs._Description = error.b();
			OnError(this, errorArgs);
		}
		((sbx200s)obj).a((Exception)error);
	}

	/// <exclude />
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireSupercoreIntercept(int opId, string id, object sbbObj) {
		// Each Fire method returns before allocating arguments when no handler is attached.
		// Out-style arrays are then left exactly as the caller supplied them.
		if (OnSupercoreIntercept == null) return;
		Pop3clientSupercoreInterceptEventArgs args = new Pop3clientSupercoreInterceptEventArgs();
		// Every event argument gets the charset currently configured on the underlying object, so
		// string conversions in handlers match the component's setting.
		args.Charset = obj.l();
		args._opId = opId;
		args._id = id;
		args._obj = sbbObj;
		try {
			OnSupercoreIntercept(this, args);
		} catch (Exception ex) {
			ReportHandlerException(ex, "SupercoreIntercept", true);
		}
	}

	/// <exclude />
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireBeforeAuth() {
		if (OnBeforeAuth == null) return;
		Pop3clientBeforeAuthEventArgs args = new Pop3clientBeforeAuthEventArgs();
		args.Charset = obj.l();
		try {
			OnBeforeAuth(this, args);
		} catch (Exception ex) {
			ReportHandlerException(ex, "BeforeAuth", true);
		}
	}

	/// <exclude />
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireCertificateValidate(string address, bool[] accept) {
		if (OnCertificateValidate == null) return;
		Pop3clientCertificateValidateEventArgs args = new Pop3clientCertificateValidateEventArgs();
		args.Charset = obj.l();
		args._Address = address;
		// Seeds the event argument with the caller's current value, so a handler that leaves
		// Accept untouched returns the incoming decision unchanged.
		args._Accept = accept[0];
		try {
			OnCertificateValidate(this, args);
		} catch (Exception ex) {
			ReportHandlerException(ex, "CertificateValidate", true);
		}
		// Copies the handler's decision back into the caller's one-element array, which serves as
		// an out parameter across the interop boundary. The write happens after the catch, so if
		// the handler throws, any value it set before throwing is still returned.
		accept[0] = args._Accept;
	}

	/// <exclude />
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireCommand(string cmd) {
		if (OnCommand == null) return;
		Pop3clientCommandEventArgs args = new Pop3clientCommandEventArgs();
		args.Charset = obj.l();
		args._Cmd = cmd;
		try {
			OnCommand(this, args);
		} catch (Exception ex) {
			ReportHandlerException(ex, "Command", true);
		}
	}

	/// <exclude />
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireCommandReply(string cmd, string reply) {
		if (OnCommandReply == null) return;
		Pop3clientCommandReplyEventArgs args = new Pop3clientCommandReplyEventArgs();
		args.Charset = obj.l();
		args._Cmd = cmd;
		args._Reply = reply;
		try {
			OnCommandReply(this, args);
		} catch (Exception ex) {
			ReportHandlerException(ex, "CommandReply", true);
		}
	}

	/// <exclude />
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireCommandReplyData(string cmd, string data) {
		if (OnCommandReplyData == null) return;
		Pop3clientCommandReplyDataEventArgs args = new Pop3clientCommandReplyDataEventArgs();
		args.Charset = obj.l();
		args._Cmd = cmd;
		args._Data = data;
		try {
			OnCommandReplyData(this, args);
		} catch (Exception ex) {
			ReportHandlerException(ex, "CommandReplyData", true);
		}
	}

	/// <exclude />
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireError(int errorCode, string description) {
		if (OnError == null) return;
		Pop3clientErrorEventArgs args = new Pop3clientErrorEventArgs();
		args.Charset = obj.l();
		args._ErrorCode = errorCode;
		args._Description = description;
		try {
			OnError(this, args);
		} catch (Exception ex) {
			// Passes notifyError as false so that an exception thrown from an OnError handler is
			// not reported through OnError again, which would recurse.
			ReportHandlerException(ex, "Error", false);
		}
	}

	/// <exclude />
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireExternalSign(string operationId, string hashAlgorithm, string pars, string data, string[] signedData) {
		if (OnExternalSign == null) return;
		Pop3clientExternalSignEventArgs args = new Pop3clientExternalSignEventArgs();
		args.Charset = obj.l();
		args._OperationId = operationId;
		args._HashAlgorithm = hashAlgorithm;
		args._Pars = pars;
		args._Data = data;
		args._SignedData = signedData[0];
		try {
			OnExternalSign(this, args);
		} catch (Exception ex) {
			ReportHandlerException(ex, "ExternalSign", true);
		}
		// Returns whatever the handler placed in SignedData through the one-element array. If no
		// handler is attached, the method returns early and signedData[0] keeps the value the
		// caller passed in.
		signedData[0] = args._SignedData;
	}

	/// <exclude />
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireNotification(string eventID, string eventParam) {
		if (OnNotification == null) return;
		Pop3clientNotificationEventArgs args = new Pop3clientNotificationEventArgs();
		args.Charset = obj.l();
		args._EventID = eventID;
		args._EventParam = eventParam;
		try {
			OnNotification(this, args);
		} catch (Exception ex) {
			ReportHandlerException(ex, "Notification", true);
		}
	}

	/// <exclude />
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireProgress(long total, long current, bool[] cancel) {
		if (OnProgress == null) return;
		Pop3clientProgressEventArgs args = new Pop3clientProgressEventArgs();
		args.Charset = obj.l();
		args._Total = total;
		args._Current = current;
		args._Cancel = cancel[0];
		try {
			OnProgress(this, args);
		} catch (Exception ex) {
			ReportHandlerException(ex, "Progress", true);
		}
		// Writes Cancel back to the caller's array even when the handler threw, so a cancel
		// request set before the exception still takes effect.
		cancel[0] = args._Cancel;
	}

	#endregion

	#region Properties

	/// <summary>Gets or sets an object that can be used to synchronize access to this component.</summary>
	[Description("Gets or sets an object that can be used to synchronize access to this component.")]
	[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public object SyncRoot {
		get {
			// Reads the lock object held by the underlying object; assigning replaces it there,
			// not in syncObj.
			return obj.du();
		}
		set {
			obj.h(value);
		}
	}

	/// <summary>The certificates that must be rejected as trust anchors.</summary>
	/// <remarks>This property contains the certificates that must be rejected as trust anchors during chain validation.</remarks>
	[Description("The certificates that must be rejected as trust anchors.")]
	[Category("POP3Client"), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	public CertificateList BlockedCertificates {
		get {
			try {
				sbx200t retVal = obj.m();
				// A new wrapper is built on each get. The second argument here is false, while
				// Messages and ServerChain pass true for their server-populated lists.
				return retVal == null ? null : new CertificateList(retVal, false, 0);
			} catch (sbx200m ex) {
				throw new ZalreNoException(ex);
			}
		}
		set {
			try {
				// Null clears the underlying list. Otherwise the wrapper's underlying object is
				// passed, so later changes to that list object are seen by the component.
				obj.a((value == null) ? null : (sbx200t)value.GetUnderlyingObject());
			} catch (sbx200m ex) {
				throw new ZalreNoException(ex);
			}
		}
	}

	/// <summary>The TLS client certificate chain.</summary>
	/// <remarks>This property contains the certificate chain that the client presents to the server during the TLS handshake.</remarks>
	[Description("The TLS client certificate chain.")]
	[Category("POP3Client"), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	public CertificateList ClientChain {
		get {
			try {
				sbx200t retVal = obj.n();
				return retVal == null ? null : new CertificateList(retVal, false, 0);
			} catch (sbx200m ex) {
				throw new ZalreNoException(ex);
			}
		}
		set {
			try {
				obj.b((value == null) ? null : (sbx200t)value.GetUnderlyingObject());
			} catch (sbx200m ex) {
				throw new ZalreNoException(ex);
			}
		}
	}

	/// <summary>Returns the details of the underlying network connection.</summary>
	/// <remarks>This property returns the details of the underlying network connection.</remarks>
	[Description("Returns the details of the underlying network connection.")]
	[Category("POP3Client"), Browsable(false), ReadOnly(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public ConnectionInfo ConnectionInfo {
		get {
			try {
				sbx200bi retVal = obj.o();
				return retVal == null ? null : new ConnectionInfo(retVal);
			} catch (sbx200m ex) {
				throw new ZalreNoPop3clientException(ex);
			}
		}
	}
	/// <summary>
	/// Returning false from ShouldSerialize keeps designers from serializing this read-only,
	/// runtime-only object.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	private bool ShouldSerializeConnectionInfo() { return false; }

	/// <summary>Provides access to external signing and DC parameters.</summary>
	/// <remarks>This property encapsulates the parameters controlling external cryptography and external signing.</remarks>
	[Description("Provides access to external signing and DC parameters.")]
	[Category("POP3Client"), Browsable(true), ReadOnly(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	public ExternalCrypto ExternalCrypto {
		get {
			try {
				sbx200aa retVal = obj.an();
				return retVal == null ? null : new ExternalCrypto(retVal);
			} catch (sbx200m ex) {
				throw new ZalreNoPop3clientException(ex);
			}
		}
	}
	[EditorBrowsable(EditorBrowsableState.Never)]
	private bool ShouldSerializeExternalCrypto() { return false; }

	/// <summary>Additional certificates for chain validation.</summary>
	/// <remarks>This property contains certificates that supplement the certificates available in the chain being validated.</remarks>
	[Description("Additional certificates for chain validation.")]
	[Category("POP3Client"), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	public CertificateList KnownCertificates {
		get {
			try {
				sbx200t retVal = obj.p();
				return retVal == null ? null : new CertificateList(retVal, false, 0);
			} catch (sbx200m ex) {
				throw new ZalreNoException(ex);
			}
		}
		set {
			try {
				obj.c((value == null) ? null : (sbx200t)value.GetUnderlyingObject());
			} catch (sbx200m ex) {
				throw new ZalreNoException(ex);
			}
		}
	}

	/// <summary>Additional CRLs for chain validation.</summary>
	/// <remarks>This property contains CRLs that supplement the CRLs available in the chain being validated.</remarks>
	[Description("Additional CRLs for chain validation.")]
	[Category("POP3Client"), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	public CRLList KnownCRLs {
		get {
			try {
				sbx200ab retVal = obj.q();
				return retVal == null ? null : new CRLList(retVal, false, 0);
			} catch (sbx200m ex) {
				throw new ZalreNoException(ex);
			}
		}
		set {
			try {
				obj.a((value == null) ? null : (sbx200ab)value.GetUnderlyingObject());
			} catch (sbx200m ex) {
				throw new ZalreNoException(ex);
			}
		}
	}

	/// <summary>Additional OCSP responses for chain validation.</summary>
	/// <remarks>This property contains OCSP responses that supplement the OCSP responses available in the chain being validated.</remarks>
	[Description("Additional OCSP responses for chain validation.")]
	[Category("POP3Client"), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	public OCSPResponseList KnownOCSPs {
		get {
			try {
				sbx200ac retVal = obj.r();
				return retVal == null ? null : new OCSPResponseList(retVal, false, 0);
			} catch (sbx200m ex) {
				throw new ZalreNoException(ex);
			}
		}
		set {
			try {
				obj.a((value == null) ? null : (sbx200ac)value.GetUnderlyingObject());
			} catch (sbx200m ex) {
				throw new ZalreNoException(ex);
			}
		}
	}

	/// <summary>Contains an e-mail message downloaded with ReceiveMessage call.</summary>
	/// <remarks>This property contains the e-mail message downloaded from the POP3 server with the last <see cref="ReceiveMessage"/> call.</remarks>
	[Description("Contains an e-mail message downloaded with ReceiveMessage call.")]
	[Category("POP3Client"), Browsable(false), ReadOnly(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public MailMessage Message {
		get {
			try {
				sbx200b4 retVal = obj.s();
				return retVal == null ? null : new MailMessage(retVal);
			} catch (sbx200m ex) {
				throw new ZalreNoPop3clientException(ex);
			}
		}
	}
	[EditorBrowsable(EditorBrowsableState.Never)]
	private bool ShouldSerializeMessage() { return false; }

	/// <summary>Populates a list of messages available on the server.</summary>
	/// <remarks><para>This property contains the list of messages available on the server, as obtained with the <see cref="ListMessages"/> method.</para></remarks>
	[Description("Populates a list of messages available on the server.")]
	[Category("POP3Client"), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
	public POP3MessageInfoList Messages {
		get {
			try {
				sbx200ef retVal = obj.t();
				// Wraps the list filled by ListMessages. Before ListMessages has run, its contents
				// depend on the underlying object.
				return retVal == null ? null : new POP3MessageInfoList(retVal, true, 0);
			} catch (sbx200m ex) {
				throw new ZalreNoException(ex);
			}
		}
	}

	/// <summary>The proxy server settings.</summary>
	/// <remarks>This property controls the proxy server settings.</remarks>
	[Description("The proxy server settings.")]
	[Category("POP3Client"), Browsable(true), ReadOnly(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	public ProxySettings Proxy {
		get {
			try {
				sbx200ad retVal = obj.v();
				return retVal == null ? null : new ProxySettings(retVal);
			} catch (sbx200m ex) {
				throw new ZalreNoPop3clientException(ex);
			}
		}
	}
	[EditorBrowsable(EditorBrowsableState.Never)]
	private bool ShouldSerializeProxy() { return false; }

	/// <summary>The TLS server's certificate chain.</summary>
	/// <remarks>This property contains the certificate chain that the server presented to the client during the TLS handshake.</remarks>
	[Description("The TLS server's certificate chain.")]
	[Category("POP3Client"), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
	public CertificateList ServerChain {
		get {
			try {
				sbx200t retVal = obj.w();
				return retVal == null ? null : new CertificateList(retVal, true, 0);
			} catch (sbx200m ex) {
				throw new ZalreNoException(ex);
			}
		}
	}

	/// <summary>Encapsulates information about the server.</summary>
	/// <remarks>This property exposes information about the POP3 server the component is connected to.</remarks>
	[Description("Encapsulates information about the server.")]
	[Category("POP3Client"), Browsable(true), ReadOnly(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	public POP3ServerInfo ServerInfo {
		get {
			try {
				sbx200eg retVal = obj.x();
				return retVal == null ? null : new POP3ServerInfo(retVal);
			} catch (sbx200m ex) {
				throw new ZalreNoPop3clientException(ex);
			}
		}
	}
	[EditorBrowsable(EditorBrowsableState.Never)]
	private bool ShouldSerializeServerInfo() { return false; }

	/// <summary>Manages network connection settings.</summary>
	/// <remarks>This property controls the usage of network sockets.</remarks>
	[Description("Manages network connection settings.")]
	[Category("POP3Client"), Browsable(true), ReadOnly(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	public SocketSettings SocketSettings {
		get {
			try {
				sbx200ae retVal = obj.aa();
				return retVal == null ? null : new SocketSettings(retVal);
			} catch (sbx200m ex) {
				throw new ZalreNoPop3clientException(ex);
			}
		}
	}
	[EditorBrowsable(EditorBrowsableState.Never)]
	private bool ShouldSerializeSocketSettings() { return false; }

	/// <summary>Manages TLS layer settings.</summary>
	/// <remarks>This property controls the parameters of the TLS connection.</remarks>
	[Description("Manages TLS layer settings.")]
	[Category("POP3Client"), Browsable(true), ReadOnly(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	public TLSSettings TLSSettings {
		get {
			try {
				sbx200af retVal = obj.ab();
				return retVal == null ? null : new TLSSettings(retVal);
			} catch (sbx200m ex) {
				throw new ZalreNoPop3clientException(ex);
			}
		}
	}
	[EditorBrowsable(EditorBrowsableState.Never)]
	private bool ShouldSerializeTLSSettings() { return false; }

	/// <summary>A list of trusted certificates for chain validation.</summary>
	/// <remarks>This property contains certificates that are used as trust anchors when validating the TLS server's certificate.</remarks>
	[Description("A list of trusted certificates for chain validation.")]
	[Category("POP3Client"), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	public CertificateList TrustedCertificates {
		get {
			try {
				sbx200t retVal = obj.ad();
				return retVal == null ? null : new CertificateList(retVal, false, 0);
			} catch (sbx200m ex) {
				throw new ZalreNoException(ex);
			}
		}
		set {
			try {
				obj.d((value == null) ? null : (sbx200t)value.GetUnderlyingObject());
			} catch (sbx200m ex) {
				throw new ZalreNoException(ex);
			}
		}
	}

	/// <summary>A password to authenticate to the POP3 server.</summary>
	/// <remarks>This property contains the user's password that is used to authenticate on the POP3 server.</remarks>
	[Description("A password to authenticate to the POP3 server.")]
	[Category("POP3Client"), Browsable(true), DefaultValue("")]
	public string Password {
		get {
			try {
				return obj.u();
			} catch (sbx200m ex) {
				throw new ZalreNoPop3clientException(ex);
			}
		}
		set {
			try {
				obj.a(value);
			} catch (sbx200m ex) {
				throw new ZalreNoPop3clientException(ex);
			}
		}
	}

	/// <summary>A username to authenticate to the POP3 server.</summary>
	/// <remarks>This property contains the user's name that is used to authenticate on the POP3 server.</remarks>
	[Description("A username to authenticate to the POP3 server.")]
	[Category("POP3Client"), Browsable(true), DefaultValue("")]
	public string Username {
		get {
			try {
				return obj.ag();
			} catch (sbx200m ex) {
				throw new ZalreNoPop3clientException(ex);
			}
		}
		set {
			try {
				obj.b(value);
			} catch (sbx200m ex) {
				throw new ZalreNoPop3clientException(ex);
			}
		}
	}
	#endregion


	/// <summary>
	/// Static members are shared by all instances of the component.
	/// </summary>
	private static readonly object licenseManagerLock = new object();
	private static object httpCtx = null;
	
	private static object GetHttpContextBase() {
		return null;
	}
	
	/// <summary>
	/// httpCtx is never assigned in this class and GetHttpContextBase returns null, so this method
	/// returns null. Any exception it raises is swallowed and also yields null.
	/// </summary>
	private static object GetHttpContext() {
		try {
			return httpCtx != null ? httpCtx : GetHttpContextBase();
		} catch {
			return null;
		}
	}
  
	/// <summary>
	/// Initializes an instance of this class.
	/// </summary>
  public Pop3client() : this((IContainer)null, (string)null) {
	}
  
	/// <summary>
	/// Initializes an instance of this class with the given runtime key.
	/// </summary>
	/// <param name="rtk">A valid runtime key.</param>
	public Pop3client(string rtk) : this((IContainer)null, rtk) {
	}
#region runtimeKeySupport

	private sbx200ee obj;
	private object syncObj;
	private string rtk;
	private bool rtk_pass = false;

	/// <summary>Runtime license key (derived automatically from the development license).</summary>
	/// <remarks>
	/// Forces the component to use a specific runtime license key.
	/// </remarks>
  [Description("Runtime license key (derived automatically from the development license).")]
  [Category("POP3Client"), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), DefaultValue("")] 
  	public string RuntimeLicense {
		get {
			// A cached key is returned directly. An empty or null key triggers derivation from the
			// license data.
			if (rtk != null && rtk.Length > 0) 
				return rtk;

			// A failure to derive the key is swallowed, and the getter then returns "" instead of
			// throwing.
			try {
				int state = 0;
				rtk = sbx200b.a(303, typeof(Pop3client), ref state);
        	} catch (Exception) {}

			if (!string.IsNullOrEmpty(rtk))
				sbx200e.a(rtk);

			// The getter never returns null; a missing key is reported as "".
			return rtk == null ? "" : rtk;
		}
		set {
			// "-" is a sentinel that clears both the cached key and the globally applied key. Null
			// or empty assignments are ignored and leave the current key in place.
			if (value == "-") {
				rtk = null;
				sbx200e.a("");
			}
			else if (value != null && value.Length > 0) {
				rtk = value;
				sbx200e.a(rtk);
			}
		}
	}
#endregion

	private License lob = null;
	
	/// <exclude />
	protected virtual void Dispose(bool disposing) {
		  // Only managed resources are released, and only on explicit disposal. There is no
		  // finalizer path.
		  if (disposing) MyDispose();
	}
	private void MyDispose() {
		if (lob != null) {
			lob.Dispose();
			lob = null;
		}
		// obj is disposed but not set to null, so members called after Dispose still reach the
		// disposed object.
		if (obj != null) {
			obj.Dispose();
		}
	}

	/// <exclude />
	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this); // Prevent the finalize from being called.
	}
	
	/// <summary>
	/// Initializes an instance of this class.
	/// </summary>
	public Pop3client(IContainer container) : this(container, (string)null) {
	}

	/// <summary>
	/// Initializes an instance of this class with the given runtime key.
	/// </summary>
	/// <param name="rtk">A valid runtime key</param>
	public Pop3client(IContainer container, string rtk) {
		// Registration with the container happens first, so the container can dispose the
		// component even if later setup fails.
		if (container != null) container.Add(this as IComponent);
		sbx200e.a();

		 
		// An sbx200m thrown while creating the underlying object is swallowed, which can leave obj
		// null. Any member accessed afterwards would then fail with NullReferenceException.
		try {
		  syncObj = new object();
		  obj = new sbx200ee(this, syncObj);

		  // Initializes Password and Username to empty strings, which matches their
		  // DefaultValue("") attributes.
		  obj.a(""); obj.b(""); 

		} catch (sbx200m) { 
		} 

		// When this check passes, license verification on first method call is skipped entirely.
		if (sbx200q.a())
		{
			rtk_pass = true;
		}
		else 
		{
			// An explicit runtime key is verified immediately and applied globally, so later
			// method calls skip the lazy check.
			if (rtk != null) { 
				this.rtk = rtk;
				sbx200b.a(303, typeof(Pop3client), rtk);
				rtk_pass = true;			
				sbx200e.a(rtk);
			} 
		}
	}


	/// <summary>Sets or retrieves a configuration setting.</summary>
	/// <param name="configurationString">The configuration setting to set or query.</param>
	public string Config(string configurationString) {
		// Every public method checks the license on first use when the constructor did not. The
		// flag is set even if this call returns without throwing, so the check runs at most once
		// per instance. It is not thread-safe: two threads may both run it.
		if (!rtk_pass) {
			sbx200b.a(303, typeof(Pop3client), rtk); 
			rtk_pass = true; 
		}

		// "NodeID" is answered locally without reaching the underlying object, and is not wrapped
		// in the exception translation below.
		if (configurationString == "NodeID")
			return sbx200c.a();

		try {
			return obj.bn(configurationString);
		} catch (sbx200m ex) {
			// Library exceptions are translated to the public exception type, so callers never see
			// sbx200m. Properties use either this type or ZalreNoException, depending on
			// the member.
			throw new ZalreNoPop3clientException(ex);
		}
	}


	/// <summary>Connects to the POP3 server and performs the authentication, using the parameters set.</summary>
	/// <param name="address">Address of the remote machine to connect to.</param>
	/// <param name="port">Port to connect to on the remote machine.</param>
	public void Connect(string address, int port) {
		if (!rtk_pass) {
			sbx200b.a(303, typeof(Pop3client), rtk); 
			rtk_pass = true; 
		}

		try {
			// Connects and authenticates in one call. OnBeforeAuth and OnCertificateValidate may
			// fire on this thread during the call.
			obj.b(address, port);
		} catch (sbx200m ex) {
			throw new ZalreNoPop3clientException(ex);
		}
	}

	/// <summary>Marks a specific message for deletion. <para>Messages marked for deletion are removed from the mailbox when the session is closed with <see cref="Disconnect"/>.</para>
	/// <para>You can call <see cref="Undelete"/> to remove the deletion marks from all messages.</para></summary>
	/// <param name="index">Zero based index of the message.</param>
	public void DeleteMessage(int index) {
		if (!rtk_pass) {
			sbx200b.a(303, typeof(Pop3client), rtk); 
			rtk_pass = true; 
		}

		try {
			// The index is zero based, as documented, and is passed unchanged. Deletion takes
			// effect only at Disconnect, and Undelete can reverse it.
			obj.a(index);
		} catch (sbx200m ex) {
			throw new ZalreNoPop3clientException(ex);
		}
	}

	/// <summary>Disconnects from the POP3 server. Messages marked for deletion with <see cref="DeleteMessage"/> are permanently deleted.</summary>
	public void Disconnect() {
		if (!rtk_pass) {
			sbx200b.a(303, typeof(Pop3client), rtk); 
			rtk_pass = true; 
		}

		try {
			// Messages marked with DeleteMessage are removed from the mailbox at this point, as
			// documented.
			obj.d();
		} catch (sbx200m ex) {
			throw new ZalreNoPop3clientException(ex);
		}
	}

	/// <summary>Obtains the list of messages available on the POP3 server. After successfully executing this method, the <see cref="Messages"/> property is populated with the available messages.</summary>
	public void ListMessages() {
		if (!rtk_pass) {
			sbx200b.a(303, typeof(Pop3client), rtk); 
			rtk_pass = true; 
		}

		try {
			// Refreshes the Messages list. Indices used by the receive and delete methods refer to
			// this list.
			obj.e();
		} catch (sbx200m ex) {
			throw new ZalreNoPop3clientException(ex);
		}
	}

	/// <summary>This method may be used to check whether the server is alive and responding to requests.</summary>
	public void Ping() {
		if (!rtk_pass) {
			sbx200b.a(303, typeof(Pop3client), rtk); 
			rtk_pass = true; 
		}

		try {
			obj.g();
		} catch (sbx200m ex) {
			throw new ZalreNoPop3clientException(ex);
		}
	}

	/// <summary>Receives a message from the POP3 server and returns its contents as a byte array.</summary>
	/// <param name="index">Zero based index of the message to receive.</param>
	public byte[] ReceiveBytes(int index) {
		if (!rtk_pass) {
			sbx200b.a(303, typeof(Pop3client), rtk); 
			rtk_pass = true; 
		}

		try {
			// The result is cast to byte[]. A returned object of any other type would raise
			// InvalidCastException, which is not translated by the catch.
			return (byte[])(obj.c(index));
		} catch (sbx200m ex) {
			throw new ZalreNoPop3clientException(ex);
		}
	}

	/// <summary>Downloads a specific message from the POP3 server and converts it to a MailMessage object.</summary>
	/// <param name="index">The zero based index of the message to download.</param>
	/// <remarks><para>When the method succeeds, the downloaded message can be accessed with the <see cref="Message"/> property.</para></remarks>
	public void ReceiveMessage(int index) {
		if (!rtk_pass) {
			sbx200b.a(303, typeof(Pop3client), rtk); 
			rtk_pass = true; 
		}

		try {
			// The parsed result is stored in the Message property instead of being returned; each
			// call replaces the previous message.
			obj.b(index);
		} catch (sbx200m ex) {
			throw new ZalreNoPop3clientException(ex);
		}
	}

	/// <summary>Receives a message from the POP3 server and saves it into a file.</summary>
	/// <param name="index">Zero based index of the message to save.</param>
	/// <param name="filename">The local path to save the message to.</param>
	/// <remarks><para>Unlike <see cref="ReceiveMessage"/> method, this method doesn't attempt to parse and decode retrieved message, and saves it &quot;as is&quot; to the output file.</para></remarks>
	public void ReceiveFile(int index, string filename) {
		if (!rtk_pass) {
			sbx200b.a(303, typeof(Pop3client), rtk); 
			rtk_pass = true; 
		}

		try {
			// Saves the raw message without parsing. Its content is exactly what ReceiveBytes
			// would return for the same index.
			obj.a(index, filename);
		} catch (sbx200m ex) {
			throw new ZalreNoPop3clientException(ex);
		}
	}

	/// <summary>Receives a message from the POP3 server and saves it into a stream.</summary>
	/// <param name="index">Zero based index of the message to save.</param>
	/// <param name="stream">Stream to save the message to.</param>
	/// <remarks><para>Contrary to <see cref="ReceiveMessage"/> method, this method doesn't attempt to parse and decode retrieved message, and saves it &quot;as is&quot; to the output stream.</para></remarks>
	public void ReceiveStream(int index, Stream stream) {
		if (!rtk_pass) {
			sbx200b.a(303, typeof(Pop3client), rtk); 
			rtk_pass = true; 
		}

		try {
			// The stream is written but not closed or rewound here; the caller keeps ownership of
			// it.
			obj.a(index, stream);
		} catch (sbx200m ex) {
			throw new ZalreNoPop3clientException(ex);
		}
	}

	/// <summary>Removes the deletion marks from all messages. <para>This method cancels the deletions requested with <see cref="DeleteMessage"/> during the current session.</para></summary>
	public void Undelete() {
		if (!rtk_pass) {
			sbx200b.a(303, typeof(Pop3client), rtk); 
			rtk_pass = true; 
		}

		try {
			// Clears the deletion marks for the current session only; deletions already committed
			// by Disconnect cannot be undone.
			obj.i();
		} catch (sbx200m ex) {
			throw new ZalreNoPop3clientException(ex);
		}
	}
}



}
