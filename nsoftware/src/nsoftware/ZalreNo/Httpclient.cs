/*
 * Wraps a single inner sbx200bs object, held in obj, as an HTTP client component that sends
 * requests and reports what happens through events. Nearly every property and method forwards to
 * obj and turns its sbx200m exceptions into ZalreNoException or ZalreNoHttpclientException.
 * Collection and settings values are wrapped in new public wrapper objects on each read. The
 * public Fire methods fill an event-args object and invoke the event. A handler exception goes to
 * OnError and to obj, and writable fields are copied back into one-element arrays. Config and
 * every request method first run a one-time sbx200b.a call guarded by rtk_pass, and Dispose
 * releases obj.
 */
using System;
using System.Security.Cryptography;
using System.ComponentModel;
using System.IO;
using System.Diagnostics;

namespace nsoftware.ZalreNo {
/// <summary>
/// Passes itself to its inner object at construction and exposes the public Fire methods through
/// which events are raised.
/// </summary>
public class Httpclient : IDisposable, sbx200br, sbx200o {
	/// <summary>
	/// Each delegate below takes the sender and one event-specific args type whose fields the
	/// matching Fire method fills.
	/// </summary>
	public delegate void OnCertificateValidateHandler(object sender, HttpclientCertificateValidateEventArgs e);
	public delegate void OnCookieHandler(object sender, HttpclientCookieEventArgs e);
	public delegate void OnDocumentBeginHandler(object sender, HttpclientDocumentBeginEventArgs e);
	public delegate void OnDocumentEndHandler(object sender, HttpclientDocumentEndEventArgs e);
	public delegate void OnDynamicDataNeededHandler(object sender, HttpclientDynamicDataNeededEventArgs e);
	public delegate void OnErrorHandler(object sender, HttpclientErrorEventArgs e);
	public delegate void OnExternalSignHandler(object sender, HttpclientExternalSignEventArgs e);
	public delegate void OnHeadersPreparedHandler(object sender, HttpclientHeadersPreparedEventArgs e);
	public delegate void OnHeadersReceivedHandler(object sender, HttpclientHeadersReceivedEventArgs e);
	public delegate void OnNotificationHandler(object sender, HttpclientNotificationEventArgs e);
	public delegate void OnProgressHandler(object sender, HttpclientProgressEventArgs e);
	public delegate void OnRedirectionHandler(object sender, HttpclientRedirectionEventArgs e);
	public delegate void OnSupercoreInterceptHandler(object sender, HttpclientSupercoreInterceptEventArgs e);

	/// <summary>
	/// Created once in the constructor and disposed in MyDispose; every accessor and request method
	/// below calls into it.
	/// </summary>
	private sbx200bs obj;
	/// <summary>
	/// Lock object created in the constructor and handed to the inner object; SyncRoot reads and
	/// writes through obj, not through this field.
	/// </summary>
	private object syncObj;
	/// <summary>
	/// Always returns null, so GetHttpContext yields httpCtx when it is set and null otherwise.
	/// </summary>
	private static object GetHttpContextBase()
	{
		return null;
	}

	/// <summary>
	/// Any exception while reading the context is swallowed and reported as null.
	/// </summary>
	private static object GetHttpContext()
	{
		try
		{
			return httpCtx ?? GetHttpContextBase();
		}
		catch
		{
			return null;
		}
	}

	private static readonly object licenseManagerLock = new object();

	/// <summary>
	/// Key from the constructor or the RuntimeLicense setter, or fetched lazily by the getter; may
	/// stay null.
	/// </summary>
	private string rtk;
	/// <summary>
	/// Once true, Config and the request methods skip their sbx200b.a call, so that call runs at
	/// most once per instance from those paths.
	/// </summary>
	private bool rtk_pass = false;
	#pragma warning disable
	/// <summary>
	/// Disposed and cleared in MyDispose when it is non-null.
	/// </summary>
	private System.ComponentModel.License lob;
	#pragma warning restore
	/// <summary>
	/// Static, so one value is shared by every instance; GetHttpContext returns it when it is
	/// non-null.
	/// </summary>
	private static object httpCtx = null;

	/// <summary>
	/// The three short constructors all chain to the two-argument one, passing null for whatever
	/// they omit.
	/// </summary>
	public Httpclient() : this((System.ComponentModel.IContainer)null, (string)null) {}
	public Httpclient(string rtk) : this((System.ComponentModel.IContainer)null, rtk) {}
	public Httpclient(System.ComponentModel.IContainer container) : this(container, (string)null) {}
	
	/// <summary>
	/// Runs setup in a fixed order: container registration, sbx200e.a(), creation of the lock and
	/// inner object, three default settings, then key handling.
	/// </summary>
	public Httpclient(System.ComponentModel.IContainer container, string rtk) {
		// Registration happens before the inner object exists, so the container holds the instance
		// even if the later setup fails.
		if (container != null)
			container.Add(this as IComponent);

		// Runs before any inner object exists; the overload taking a string is used later, with
		// the key.
		sbx200e.a();
		// An sbx200m thrown during inner setup is caught and dropped, so construction still
		// completes.
		try {
		syncObj = new object();
		// The inner object receives this instance and the same lock object kept in syncObj.
		obj = new sbx200bs(this, syncObj);
		// These calls use the same overloads as the KeepAlivePolicy setter (value 0), the
		// UseDigestAuth setter (false) and the UseNTLMAuth setter (false).
		obj.a((int)0);
		obj.b(false);
		obj.a(false);

		}
		catch(sbx200m ex) {
		}
		// When sbx200q.a() holds, rtk_pass is set and any key passed in is neither stored nor sent
		// on.
		if (sbx200q.a()) {
			rtk_pass = true;
			return;
		}

		// With a key, the sbx200b.a call runs here instead of later. With null, rtk_pass stays
		// false, so the first Config or request call makes it with rtk still null.
		if (rtk != null) {
			this.rtk = rtk;
			sbx200b.a(601, typeof(Httpclient), rtk);
			rtk_pass = true;
			sbx200e.a(rtk);
			return;
			}
	}

	/// <summary>
	/// Disposes lob first, then the inner object; lob is cleared, obj is not.
	/// </summary>
	private void MyDispose() {
		if (lob != null) {
			lob.Dispose();
			lob = null;
		}
		if (obj != null)
			obj.Dispose();
	}

	[Description("Runtime license key (derived automatically from the development license).")]
	[DefaultValue("")]
	[Category("HTTPClient")]
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	public string RuntimeLicense {
		// Returns a stored non-empty key at once. Otherwise it fetches one from sbx200b.a, caches
		// it in rtk and passes it to sbx200e.a when non-empty. It returns "" rather than null, so
		// a caller never sees null.
		get {
			if (rtk != null && rtk.Length > 0)
				return rtk;
			
			try {
				// m is passed by reference, but its value after the call is not read.
				Int32 m = 0;
				// If this call throws, the exception is swallowed and rtk keeps its earlier value,
				// for example null, so the getter then returns "".
				rtk = (string)sbx200b.a(601, typeof(Httpclient), ref m);
			}
			catch(Exception ex) { }
			if ((!String.IsNullOrEmpty(rtk)))
				sbx200e.a(rtk);
			
			if (rtk != null)
				return rtk;

			return "";
		}
		// "-" clears the stored key and passes "" to sbx200e.a. Null or empty input is ignored and
		// keeps the old key. Any other value is stored and passed on. rtk_pass is left unchanged
		// either way.
		set {
			if (value == "-") {
				rtk = null;
				sbx200e.a("");
				return;
			}
			if (value != null && value.Length > 0) {
				this.rtk = value;
				sbx200e.a(rtk);
			}
		}
	}

	/// <summary>
	/// Only the disposing path releases resources; with false nothing happens.
	/// </summary>
	protected virtual void Dispose(bool disposing)
	{
		if (disposing) {
			MyDispose();
		}
	}

	/// <summary>
	/// Releases through Dispose(true) and then tells the runtime no finalization is needed for this
	/// instance.
	/// </summary>
	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// Each event below is raised only by its Fire method, which does nothing when the event has no
	/// subscribers.
	/// </summary>
	[Description("Allows to work with underlying SBB component.")]
	public event OnSupercoreInterceptHandler OnSupercoreIntercept;
	[Description("Fires when the server's TLS certificate has to be validated.")]
	public event OnCertificateValidateHandler OnCertificateValidate;
	[Description("Fired to report a received cookie.")]
	public event OnCookieHandler OnCookie;
	[Description("Marks the start of the incoming HTML document or file.")]
	public event OnDocumentBeginHandler OnDocumentBegin;
	[Description("Marks the successful receipt of the incoming HTML document or file.")]
	public event OnDocumentEndHandler OnDocumentEnd;
	[Description("Requests a portion of data to be uploaded from the application.")]
	public event OnDynamicDataNeededHandler OnDynamicDataNeeded;
	[Description("Information about errors during data delivery.")]
	public event OnErrorHandler OnError;
	[Description("Handles remote or external signing initiated by the SignExternal method or other source.")]
	public event OnExternalSignHandler OnExternalSign;
	[Description("Fires when the request headers have been formed and are about to be sent to the server.")]
	public event OnHeadersPreparedHandler OnHeadersPrepared;
	[Description("Fires when the HTTP response headers have just been received from the server.")]
	public event OnHeadersReceivedHandler OnHeadersReceived;
	[Description("This event notifies the application about an underlying control flow event.")]
	public event OnNotificationHandler OnNotification;
	[Description("Fires periodically during the data transfer.")]
	public event OnProgressHandler OnProgress;
	[Description("Fires when the server suggests a redirect.")]
	public event OnRedirectionHandler OnRedirection;

	/// <summary>
	/// Both accessors go to the inner object. Setting a new value does not change the syncObj field
	/// created in the constructor.
	/// </summary>
	[Description("Gets or sets an object that can be used to synchronize access to this component.")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[Browsable(false)]
	public object SyncRoot {
		get {
			return obj.du();
		}
		set {
			((sbx200s)obj).h(value);
		}
	}
	
	/// <summary>
	/// Pattern shared by the Fire methods. The args get their Charset from obj.l(). A handler
	/// exception is wrapped in an sbx200m with code -1 and a message naming the event. It is
	/// reported to OnError using the code and text read back from exc.a() and exc.b(), then passed
	/// to obj.a and not rethrown here. An exception thrown by that OnError handler itself escapes
	/// the method.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireSupercoreIntercept(int opId, string id, object sbbObj) {
		if (OnSupercoreIntercept != null) {
			HttpclientSupercoreInterceptEventArgs e = new HttpclientSupercoreInterceptEventArgs();
			e.Charset = obj.l();
			e._opId = opId;
			e._id = id;
			e._obj = sbbObj;
			try {
				OnSupercoreIntercept(this, e);
			}
			catch(Exception ex) {
				sbx200m exc = new sbx200m(ex, -1, "An unhandled error occurred in the SupercoreIntercept event handler: " + ex.Message);
				if (OnError != null) {
					HttpclientErrorEventArgs errEvent = new HttpclientErrorEventArgs();
					errEvent._ErrorCode = exc.a();
					errEvent._Description = exc.b();
					OnError(this, errEvent);
				}
				obj.a(exc);
			}
		}
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireCertificateValidate(string address, bool[] accept) {
		if (OnCertificateValidate != null) {
			HttpclientCertificateValidateEventArgs e = new HttpclientCertificateValidateEventArgs();
			e.Charset = obj.l();
			e._Address = address;
			e._Accept = accept[0];
			try {
				OnCertificateValidate(this, e);
			}
			catch(Exception ex) {
				sbx200m exc = new sbx200m(ex, -1, "An unhandled error occurred in the CertificateValidate event handler: " + ex.Message);
				if (OnError != null) {
					HttpclientErrorEventArgs errEvent = new HttpclientErrorEventArgs();
					errEvent._ErrorCode = exc.a();
					errEvent._Description = exc.b();
					OnError(this, errEvent);
				}
				obj.a(exc);
			}
			// Runs after the catch as well, so if the handler threw, whatever Accept held at that
			// point, often the original value, is written back.
			accept[0] = e._Accept;
		}
	}

	/// <summary>
	/// Passes the cookie text only; nothing is copied back to the caller.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireCookie(string cookieText) {
		if (OnCookie != null) {
			HttpclientCookieEventArgs e = new HttpclientCookieEventArgs();
			e.Charset = obj.l();
			e._CookieText = cookieText;
			try {
				OnCookie(this, e);
			}
			catch(Exception ex) {
				sbx200m exc = new sbx200m(ex, -1, "An unhandled error occurred in the Cookie event handler: " + ex.Message);
				if (OnError != null) {
					HttpclientErrorEventArgs errEvent = new HttpclientErrorEventArgs();
					errEvent._ErrorCode = exc.a();
					errEvent._Description = exc.b();
					OnError(this, errEvent);
				}
				obj.a(exc);
			}
		}
	}

	/// <summary>
	/// The args carry only Charset; begin and end differ only in which event is raised.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireDocumentBegin() {
		if (OnDocumentBegin != null) {
			HttpclientDocumentBeginEventArgs e = new HttpclientDocumentBeginEventArgs();
			e.Charset = obj.l();
			try {
				OnDocumentBegin(this, e);
			}
			catch(Exception ex) {
				sbx200m exc = new sbx200m(ex, -1, "An unhandled error occurred in the DocumentBegin event handler: " + ex.Message);
				if (OnError != null) {
					HttpclientErrorEventArgs errEvent = new HttpclientErrorEventArgs();
					errEvent._ErrorCode = exc.a();
					errEvent._Description = exc.b();
					OnError(this, errEvent);
				}
				obj.a(exc);
			}
		}
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireDocumentEnd() {
		if (OnDocumentEnd != null) {
			HttpclientDocumentEndEventArgs e = new HttpclientDocumentEndEventArgs();
			e.Charset = obj.l();
			try {
				OnDocumentEnd(this, e);
			}
			catch(Exception ex) {
				sbx200m exc = new sbx200m(ex, -1, "An unhandled error occurred in the DocumentEnd event handler: " + ex.Message);
				if (OnError != null) {
					HttpclientErrorEventArgs errEvent = new HttpclientErrorEventArgs();
					errEvent._ErrorCode = exc.a();
					errEvent._Description = exc.b();
					OnError(this, errEvent);
				}
				obj.a(exc);
			}
		}
	}

	/// <summary>
	/// bytesNeeded is passed to the handler, but nothing from the args is returned to the caller
	/// here.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireDynamicDataNeeded(int bytesNeeded) {
		if (OnDynamicDataNeeded != null) {
			HttpclientDynamicDataNeededEventArgs e = new HttpclientDynamicDataNeededEventArgs();
			e.Charset = obj.l();
			e._BytesNeeded = bytesNeeded;
			try {
				OnDynamicDataNeeded(this, e);
			}
			catch(Exception ex) {
				sbx200m exc = new sbx200m(ex, -1, "An unhandled error occurred in the DynamicDataNeeded event handler: " + ex.Message);
				if (OnError != null) {
					HttpclientErrorEventArgs errEvent = new HttpclientErrorEventArgs();
					errEvent._ErrorCode = exc.a();
					errEvent._Description = exc.b();
					OnError(this, errEvent);
				}
				obj.a(exc);
			}
		}
	}

	/// <summary>
	/// Unlike the other Fire methods, a throwing Error handler is not reported back to OnError, so
	/// it cannot re-enter itself. The wrapped exception goes only to obj.a.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireError(int errorCode, string description) {
		if (OnError != null) {
			HttpclientErrorEventArgs e = new HttpclientErrorEventArgs();
			e.Charset = obj.l();
			e._ErrorCode = errorCode;
			e._Description = description;
			try {
				OnError(this, e);
			}
			catch(Exception ex) {
				sbx200m exc = new sbx200m(ex, -1, "An unhandled error occurred in the Error event handler: " + ex.Message);
				obj.a(exc);
			}
		}
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireExternalSign(string operationId, string hashAlgorithm, string pars, string data, string[] signedData) {
		if (OnExternalSign != null) {
			HttpclientExternalSignEventArgs e = new HttpclientExternalSignEventArgs();
			e.Charset = obj.l();
			e._OperationId = operationId;
			e._HashAlgorithm = hashAlgorithm;
			e._Pars = pars;
			e._Data = data;
			e._SignedData = signedData[0];
			try {
				OnExternalSign(this, e);
			}
			catch(Exception ex) {
				sbx200m exc = new sbx200m(ex, -1, "An unhandled error occurred in the ExternalSign event handler: " + ex.Message);
				if (OnError != null) {
					HttpclientErrorEventArgs errEvent = new HttpclientErrorEventArgs();
					errEvent._ErrorCode = exc.a();
					errEvent._Description = exc.b();
					OnError(this, errEvent);
				}
				obj.a(exc);
			}
			signedData[0] = e._SignedData;
		}
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireHeadersPrepared() {
		if (OnHeadersPrepared != null) {
			HttpclientHeadersPreparedEventArgs e = new HttpclientHeadersPreparedEventArgs();
			e.Charset = obj.l();
			try {
				OnHeadersPrepared(this, e);
			}
			catch(Exception ex) {
				sbx200m exc = new sbx200m(ex, -1, "An unhandled error occurred in the HeadersPrepared event handler: " + ex.Message);
				if (OnError != null) {
					HttpclientErrorEventArgs errEvent = new HttpclientErrorEventArgs();
					errEvent._ErrorCode = exc.a();
					errEvent._Description = exc.b();
					OnError(this, errEvent);
				}
				obj.a(exc);
			}
		}
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireHeadersReceived() {
		if (OnHeadersReceived != null) {
			HttpclientHeadersReceivedEventArgs e = new HttpclientHeadersReceivedEventArgs();
			e.Charset = obj.l();
			try {
				OnHeadersReceived(this, e);
			}
			catch(Exception ex) {
				sbx200m exc = new sbx200m(ex, -1, "An unhandled error occurred in the HeadersReceived event handler: " + ex.Message);
				if (OnError != null) {
					HttpclientErrorEventArgs errEvent = new HttpclientErrorEventArgs();
					errEvent._ErrorCode = exc.a();
					errEvent._Description = exc.b();
					OnError(this, errEvent);
				}
				obj.a(exc);
			}
		}
	}

	/// <summary>
	/// Passes both strings to the handler and returns nothing to the caller.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireNotification(string eventID, string eventParam) {
		if (OnNotification != null) {
			HttpclientNotificationEventArgs e = new HttpclientNotificationEventArgs();
			e.Charset = obj.l();
			e._EventID = eventID;
			e._EventParam = eventParam;
			try {
				OnNotification(this, e);
			}
			catch(Exception ex) {
				sbx200m exc = new sbx200m(ex, -1, "An unhandled error occurred in the Notification event handler: " + ex.Message);
				if (OnError != null) {
					HttpclientErrorEventArgs errEvent = new HttpclientErrorEventArgs();
					errEvent._ErrorCode = exc.a();
					errEvent._Description = exc.b();
					OnError(this, errEvent);
				}
				obj.a(exc);
			}
		}
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireProgress(long total, long current, bool[] cancel) {
		if (OnProgress != null) {
			HttpclientProgressEventArgs e = new HttpclientProgressEventArgs();
			e.Charset = obj.l();
			e._Total = total;
			e._Current = current;
			e._Cancel = cancel[0];
			try {
				OnProgress(this, e);
			}
			catch(Exception ex) {
				sbx200m exc = new sbx200m(ex, -1, "An unhandled error occurred in the Progress event handler: " + ex.Message);
				if (OnError != null) {
					HttpclientErrorEventArgs errEvent = new HttpclientErrorEventArgs();
					errEvent._ErrorCode = exc.a();
					errEvent._Description = exc.b();
					OnError(this, errEvent);
				}
				obj.a(exc);
			}
			cancel[0] = e._Cancel;
		}
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireRedirection(string oldURL, string[] newURL, bool[] allowRedirection) {
		if (OnRedirection != null) {
			HttpclientRedirectionEventArgs e = new HttpclientRedirectionEventArgs();
			e.Charset = obj.l();
			e._OldURL = oldURL;
			e._NewURL = newURL[0];
			e._AllowRedirection = allowRedirection[0];
			try {
				OnRedirection(this, e);
			}
			catch(Exception ex) {
				sbx200m exc = new sbx200m(ex, -1, "An unhandled error occurred in the Redirection event handler: " + ex.Message);
				if (OnError != null) {
					HttpclientErrorEventArgs errEvent = new HttpclientErrorEventArgs();
					errEvent._ErrorCode = exc.a();
					errEvent._Description = exc.b();
					OnError(this, errEvent);
				}
				obj.a(exc);
			}
			newURL[0] = e._NewURL;
			allowRedirection[0] = e._AllowRedirection;
		}
	}

	/// <summary>
	/// Properties typed as certificate, CRL, OCSP or name-value lists turn sbx200m into
	/// ZalreNoException. The other properties and the methods use ZalreNoHttpclientException. Each
	/// read builds a new wrapper, and a null inner value gives null.
	/// </summary>
	[Browsable(false)]
	[Description("The certificates that must be rejected as trust anchors.")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	[Category("HTTPClient")]
	public CertificateList BlockedCertificates {
		get {
			try
			{
				sbx200t val = obj.ao();
				return val == null ? null : new CertificateList(val, false, 0);
			}
			catch(sbx200m ex)
			{
				throw new ZalreNoException((sbx200m)ex);
			}
		}

		set {
			try
			{
				// A null list is passed on as null; otherwise its underlying object is cast and
				// handed to the inner object.
				obj.c((sbx200t)(value == null ? null : value.GetUnderlyingObject()));
			}
			catch(sbx200m ex)
			{
				throw new ZalreNoException((sbx200m)ex);
			}
		}
	}


	[Category("HTTPClient")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	[Browsable(false)]
	[Description("The TLS client certificate chain.")]
	public CertificateList ClientChain {
		get {
			try
			{
				sbx200t val = obj.@as();
				return val == null ? null : new CertificateList(val, false, 0);
			}
			catch(sbx200m ex)
			{
				throw new ZalreNoException((sbx200m)ex);
			}
		}

		set {
			try
			{
				obj.d((sbx200t)(value == null ? null : value.GetUnderlyingObject()));
			}
			catch(sbx200m ex)
			{
				throw new ZalreNoException((sbx200m)ex);
			}
		}
	}


	[ReadOnly(true)]
	[Description("Returns the details of the underlying network connection.")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[Category("HTTPClient")]
	[Browsable(false)]
	public ConnectionInfo ConnectionInfo {
		get {
			try
			{
				sbx200bi val = obj.x();
				return val == null ? null : new ConnectionInfo(val);
			}
			catch(sbx200m ex)
			{
				throw new ZalreNoHttpclientException((sbx200m)ex);
			}
		}
	}

	/// <summary>
	/// Returning false keeps designer code generation from serializing this property; the other
	/// ShouldSerialize methods returning false work the same way.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	private bool ShouldSerializeConnectionInfo() { return false; }


	[Category("HTTPClient")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	[Browsable(true)]
	[Description("Provides access to external signing and DC parameters.")]
	[ReadOnly(true)]
	public ExternalCrypto ExternalCrypto {
		get {
			try
			{
				sbx200aa val = obj.bg();
				return val == null ? null : new ExternalCrypto(val);
			}
			catch(sbx200m ex)
			{
				throw new ZalreNoHttpclientException((sbx200m)ex);
			}
		}
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	private bool ShouldSerializeExternalCrypto() { return false; }


	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	[Category("HTTPClient")]
	[Description("Additional certificates for chain validation.")]
	public CertificateList KnownCertificates {
		get {
			try
			{
				sbx200t val = obj.an();
				return val == null ? null : new CertificateList(val, false, 0);
			}
			catch(sbx200m ex)
			{
				throw new ZalreNoException((sbx200m)ex);
			}
		}

		set {
			try
			{
				obj.b((sbx200t)(value == null ? null : value.GetUnderlyingObject()));
			}
			catch(sbx200m ex)
			{
				throw new ZalreNoException((sbx200m)ex);
			}
		}
	}
	

	[Description("Additional CRLs for chain validation.")]
	[Category("HTTPClient")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	[Browsable(false)]
	public CRLList KnownCRLs {
		get {
			try
			{
				sbx200ab val = obj.ap();
				return val == null ? null : new CRLList(val, false, 0);
			}
			catch(sbx200m ex)
			{
				throw new ZalreNoException((sbx200m)ex);
			}
		}

		set {
			try
			{
				obj.a((sbx200ab)(value == null ? null : value.GetUnderlyingObject()));
			}
			catch(sbx200m ex)
			{
				throw new ZalreNoException((sbx200m)ex);
			}
		}
	}


	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	[Description("Additional OCSP responses for chain validation.")]
	[Category("HTTPClient")]
	public OCSPResponseList KnownOCSPs {
		get {
			try
			{
				sbx200ac val = obj.aq();
				return val == null ? null : new OCSPResponseList(val, false, 0);
			}
			catch(sbx200m ex)
			{
				throw new ZalreNoException((sbx200m)ex);
			}
		}

		set {
			try
			{
				obj.a((sbx200ac)(value == null ? null : value.GetUnderlyingObject()));
			}
			catch(sbx200m ex)
			{
				throw new ZalreNoException((sbx200m)ex);
			}
		}
	}


	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	[ReadOnly(true)]
	[Category("HTTPClient")]
	[Browsable(true)]
	[Description("The proxy server settings.")]
	public ProxySettings Proxy {
		get {
			try
			{
				sbx200ad val = obj.u();
				return val == null ? null : new ProxySettings(val);
			}
			catch(sbx200m ex)
			{
				throw new ZalreNoHttpclientException((sbx200m)ex);
			}
		}
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	private bool ShouldSerializeProxy() { return false; }


	[Description("Contains HTTP request headers.")]
	[Category("HTTPClient")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
	[Browsable(false)]
	public StringNameValuePairList RequestHeaders {
		get {
			try
			{
				sbx200bt val = obj.s();
				return val == null ? null : new StringNameValuePairList(val, false, 0);
			}
			catch(sbx200m ex)
			{
				throw new ZalreNoException((sbx200m)ex);
			}
		}
	}


	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[Category("HTTPClient")]
	[Description("Provides access to common HTTP request properties.")]
	[Browsable(false)]
	public HTTPRequestParameters RequestParameters {
		get {
			try
			{
				sbx200bu val = obj.aa();
				return val == null ? null : new HTTPRequestParameters(val);
			}
			catch(sbx200m ex)
			{
				throw new ZalreNoHttpclientException((sbx200m)ex);
			}
		}

		set {
			try
			{
				obj.a(value == null ? null : value.Unwrap());
			}
			catch(sbx200m ex)
			{
				throw new ZalreNoHttpclientException((sbx200m)ex);
			}
		}
	}

	/// <summary>
	/// Calls the getter, and so the inner object, each time the designer asks; it returns true
	/// whenever that result is non-null.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	private bool ShouldSerializeRequestParameters() { return RequestParameters != null; }


	[Description("Contains the HTTP server's response headers.")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
	[Browsable(false)]
	[Category("HTTPClient")]
	public StringNameValuePairList ResponseHeaders {
		get {
			try
			{
				sbx200bt val = obj.t();
				return val == null ? null : new StringNameValuePairList(val, true, 0);
			}
			catch(sbx200m ex)
			{
				throw new ZalreNoException((sbx200m)ex);
			}
		}
	}


	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[Category("HTTPClient")]
	[Description("Contains the HTTP server's response parameters.")]
	[ReadOnly(true)]
	public HTTPResponseParameters ResponseParameters {
		get {
			try
			{
				sbx200bv val = obj.ab();
				return val == null ? null : new HTTPResponseParameters(val);
			}
			catch(sbx200m ex)
			{
				throw new ZalreNoHttpclientException((sbx200m)ex);
			}
		}
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	private bool ShouldSerializeResponseParameters() { return false; }


	[Browsable(false)]
	[Description("The TLS server's certificate chain.")]
	[Category("HTTPClient")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
	public CertificateList ServerChain {
		get {
			try
			{
				sbx200t val = obj.at();
				return val == null ? null : new CertificateList(val, true, 0);
			}
			catch(sbx200m ex)
			{
				throw new ZalreNoException((sbx200m)ex);
			}
		}
	}
	

	[Browsable(true)]
	[Category("HTTPClient")]
	[Description("Manages network connection settings.")]
	[ReadOnly(true)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	public SocketSettings SocketSettings {
		get {
			try
			{
				sbx200ae val = obj.v();
				return val == null ? null : new SocketSettings(val);
			}
			catch(sbx200m ex)
			{
				throw new ZalreNoHttpclientException((sbx200m)ex);
			}
		}
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	private bool ShouldSerializeSocketSettings() { return false; }


	[Category("HTTPClient")]
	[Browsable(true)]
	[ReadOnly(true)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	[Description("Manages TLS layer settings.")]
	public TLSSettings TLSSettings {
		get {
			try
			{
				sbx200af val = obj.w();
				return val == null ? null : new TLSSettings(val);
			}
			catch(sbx200m ex)
			{
				throw new ZalreNoHttpclientException((sbx200m)ex);
			}
		}
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	private bool ShouldSerializeTLSSettings() { return false; }


	[Description("A list of trusted certificates for chain validation.")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	[Category("HTTPClient")]
	[Browsable(false)]
	public CertificateList TrustedCertificates {
		get {
			try
			{
				sbx200t val = obj.ag();
				return val == null ? null : new CertificateList(val, false, 0);
			}
			catch(sbx200m ex)
			{
				throw new ZalreNoException((sbx200m)ex);
			}
		}

		set {
			try
			{
				// Uses the obj.a overload taking the certificate list type, which is separate from
				// the bool, int and other obj.a overloads.
				obj.a((sbx200t)(value == null ? null : value.GetUnderlyingObject()));
			}
			catch(sbx200m ex)
			{
				throw new ZalreNoException((sbx200m)ex);
			}
		}
	}


	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[Category("HTTPClient")]
	[DefaultValue("")]
	[Description("Specifies a custom request verb.")]
	[Browsable(false)]
	public string CustomRequest {
		get {
			try
			{
				return obj.bh();
			}
			catch(sbx200m ex)
			{
				throw new ZalreNoHttpclientException((sbx200m)ex);
			}
		}

		set {
			try
			{
				obj.f(value);
			}
			catch(sbx200m ex)
			{
				throw new ZalreNoHttpclientException((sbx200m)ex);
			}
		}
	}


	[Category("HTTPClient")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[Browsable(false)]
	[Description("Takes a piece of data to be sent to the server within a dynamic POST or PUT request.")]
	public byte[] DynamicData {
		get {
			try
			{
				return obj.bf();
			}
			catch(sbx200m ex)
			{
				throw new ZalreNoHttpclientException((sbx200m)ex);
			}
		}

		set {
			try
			{
				obj.b(value == null ? null : (byte[])value.Clone());
			}
			catch(sbx200m ex)
			{
				throw new ZalreNoHttpclientException((sbx200m)ex);
			}
		}
	}


	[DefaultValue(HttpclientKeepAlivePolicies.ckapStandardDefined)]
	[Description("Defines the keep-alive handling policy.")]
	[Category("HTTPClient")]
	[Browsable(true)]
	public HttpclientKeepAlivePolicies KeepAlivePolicy {
		get {
			try
			{
				return (HttpclientKeepAlivePolicies)obj.ad();
			}
			catch(sbx200m ex)
			{
				throw new ZalreNoHttpclientException((sbx200m)ex);
			}
		}

		set {
			try
			{
				obj.a((int)value);
			}
			catch(sbx200m ex)
			{
				throw new ZalreNoHttpclientException((sbx200m)ex);
			}
		}
	}


	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[Description("Contains the response content.")]
	[ReadOnly(true)]
	[Category("HTTPClient")]
	public byte[] OutputBytes {
		get {
			try
			{
				return obj.n();
			}
			catch(sbx200m ex)
			{
				throw new ZalreNoHttpclientException((sbx200m)ex);
			}
		}
	}

	
	[Description("Contains the response content.")]
	[DefaultValue("")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[Category("HTTPClient")]
	[Browsable(false)]
	[ReadOnly(true)]
	public string OutputString {
		get {
			try
			{
				return obj.m();
			}
			catch(sbx200m ex)
			{
				throw new ZalreNoHttpclientException((sbx200m)ex);
			}
		}
	}

	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[Browsable(false)]
	[DefaultValue("")]
	[Description("Contains the Reason Phrase element of the server's response.")]
	[Category("HTTPClient")]
	[ReadOnly(true)]
	public string ReasonPhrase {
		get {
			try
			{
				return obj.p();
			}
			catch(sbx200m ex)
			{
				throw new ZalreNoHttpclientException((sbx200m)ex);
			}
		}
	}

	[DefaultValue(0)]
	[Category("HTTPClient")]
	[ReadOnly(true)]
	[Description("Contains the Status Code element of the server's response.")]
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public int StatusCode {
		get {
			try
			{
				return obj.o();
			}
			catch(sbx200m ex)
			{
				throw new ZalreNoHttpclientException((sbx200m)ex);
			}
		}
	}

	[Description("Enables or disables the HTTP Digest authentication.")]
	[DefaultValue(false)]
	[Browsable(true)]
	[Category("HTTPClient")]
	public bool UseDigestAuth {
		get {
			try
			{
				return obj.r();
			}
			catch(sbx200m ex)
			{
				throw new ZalreNoHttpclientException((sbx200m)ex);
			}
		}

		set {
			try
			{
				obj.b(value);
			}
			catch(sbx200m ex)
			{
				throw new ZalreNoHttpclientException((sbx200m)ex);
			}
		}
	}


	[Description("Enables or disables NTLM authentication.")]
	[Category("HTTPClient")]
	[DefaultValue(false)]
	[Browsable(true)]
	public bool UseNTLMAuth {
		get {
			try
			{
				return obj.q();
			}
			catch(sbx200m ex)
			{
				throw new ZalreNoHttpclientException((sbx200m)ex);
			}
		}

		set {
			try
			{
				obj.a(value);
			}
			catch(sbx200m ex)
			{
				throw new ZalreNoHttpclientException((sbx200m)ex);
			}
		}
	}

	/// <summary>
	/// Runs the one-time sbx200b.a call first, so that call happens even for the "NodeID" query.
	/// "NodeID" is answered by sbx200c.a() without the inner object, and its exceptions are not
	/// converted. Every other string goes to obj.bn.
	/// </summary>
	public string Config(string configurationString) {
		if ((!rtk_pass)) {
			sbx200b.a(601, typeof(Httpclient), rtk);
			rtk_pass = true;
		}
		if (configurationString == "NodeID")
			return sbx200c.a ();
		try
		{
			return obj.bn(configurationString);
		}
		catch(sbx200m ex)
		{
			throw new ZalreNoHttpclientException((sbx200m)ex);
		}
	}

	/// <summary>
	/// Pattern for every request method: run the one-time sbx200b.a call with the current rtk, then
	/// delegate to the inner object. Only sbx200m is converted to ZalreNoHttpclientException; other
	/// exceptions pass through unchanged.
	/// </summary>
	public void Delete(string url) {
		if ((!rtk_pass)) {
			sbx200b.a(601, typeof(Httpclient), rtk);
			rtk_pass = true;
		}
		try
		{
			obj.l(url);

		}
		catch(sbx200m ex)
		{
			throw new ZalreNoHttpclientException((sbx200m)ex);
		}
	}

	/// <summary>
	/// Delegates to obj.h with the URL alone; Post uses the two-argument obj.h overload.
	/// </summary>
	public void Get(string url) {
		if ((!rtk_pass)) {
			sbx200b.a(601, typeof(Httpclient), rtk);
			rtk_pass = true;
		}
		try
		{
			obj.h(url);

		}
		catch(sbx200m ex)
		{
			throw new ZalreNoHttpclientException((sbx200m)ex);
		}
	}

	/// <summary>
	/// Returns the inner call's array directly instead of leaving it to be read back through a
	/// property.
	/// </summary>
	public byte[] GetBytes(string url) {
		if ((!rtk_pass)) {
			sbx200b.a(601, typeof(Httpclient), rtk);
			rtk_pass = true;
		}
		try
		{
			return obj.i(url);

		}
		catch(sbx200m ex)
		{
			throw new ZalreNoHttpclientException((sbx200m)ex);
		}
	}

	/// <summary>
	/// Passes the URL and the target file name to obj.e.
	/// </summary>
	public void GetFile(string url, string filename) {
		if ((!rtk_pass)) {
			sbx200b.a(601, typeof(Httpclient), rtk);
			rtk_pass = true;
		}
		try
		{
			obj.e(url, filename);

		}
		catch(sbx200m ex)
		{
			throw new ZalreNoHttpclientException((sbx200m)ex);
		}
	}

	/// <summary>
	/// The caller's stream goes straight to the inner object; this method neither opens nor closes
	/// it.
	/// </summary>
	public void GetStream(string url, Stream outputStream) {
		if ((!rtk_pass)) {
			sbx200b.a(601, typeof(Httpclient), rtk);
			rtk_pass = true;
		}
		try
		{
			obj.a(url, outputStream);

		}
		catch(sbx200m ex)
		{
			throw new ZalreNoHttpclientException((sbx200m)ex);
		}
	}

	/// <summary>
	/// Delegates to obj.j; the other bodiless verbs use obj.m for Options and obj.k for Trace.
	/// </summary>
	public void Head(string url) {
		if ((!rtk_pass)) {
			sbx200b.a(601, typeof(Httpclient), rtk);
			rtk_pass = true;
		}
		try
		{
			obj.j(url);

		}
		catch(sbx200m ex)
		{
			throw new ZalreNoHttpclientException((sbx200m)ex);
		}
	}

	public void Options(string url) {
		if ((!rtk_pass)) {
			sbx200b.a(601, typeof(Httpclient), rtk);
			rtk_pass = true;
		}
		try
		{
			obj.m(url);

		}
		catch(sbx200m ex)
		{
			throw new ZalreNoHttpclientException((sbx200m)ex);
		}
	}

	/// <summary>
	/// The string body goes to obj.h(url, content); Put uses obj.f for the same shape.
	/// </summary>
	public void Post(string url, string content) {
		if ((!rtk_pass)) {
			sbx200b.a(601, typeof(Httpclient), rtk);
			rtk_pass = true;
		}
		try
		{
			obj.h(url, content);

		}
		catch(sbx200m ex)
		{
			throw new ZalreNoHttpclientException((sbx200m)ex);
		}
	}

	/// <summary>
	/// Unlike the DynamicData setter, the byte array is passed on without cloning.
	/// </summary>
	public void PostBytes(string url, byte[] contentBytes) {
		if ((!rtk_pass)) {
			sbx200b.a(601, typeof(Httpclient), rtk);
			rtk_pass = true;
		}
		try
		{
			obj.b(url, contentBytes);

		}
		catch(sbx200m ex)
		{
			throw new ZalreNoHttpclientException((sbx200m)ex);
		}
	}

	/// <summary>
	/// Passes the URL and the name of the file holding the body to obj.i.
	/// </summary>
	public void PostFile(string url, string filename) {
		if ((!rtk_pass)) {
			sbx200b.a(601, typeof(Httpclient), rtk);
			rtk_pass = true;
		}
		try
		{
			obj.i(url, filename);

		}
		catch(sbx200m ex)
		{
			throw new ZalreNoHttpclientException((sbx200m)ex);
		}
	}

	/// <summary>
	/// The input stream is passed to obj.c as is; PutStream uses obj.b with the same arguments.
	/// </summary>
	public void PostStream(string url, Stream inputStream) {
		if ((!rtk_pass)) {
			sbx200b.a(601, typeof(Httpclient), rtk);
			rtk_pass = true;
		}
		try
		{
			obj.c(url, inputStream);

		}
		catch(sbx200m ex)
		{
			throw new ZalreNoHttpclientException((sbx200m)ex);
		}
	}

	/// <summary>
	/// Passes all five arguments unchanged, in order, to the five-argument obj.a overload.
	/// </summary>
	public void PostWebForm(string url, string fields, string fileField, string fileName, string contentType) {
		if ((!rtk_pass)) {
			sbx200b.a(601, typeof(Httpclient), rtk);
			rtk_pass = true;
		}
		try
		{
			obj.a(url, fields, fileField, fileName, contentType);

		}
		catch(sbx200m ex)
		{
			throw new ZalreNoHttpclientException((sbx200m)ex);
		}
	}

	/// <summary>
	/// Sends the string body through obj.f(url, content).
	/// </summary>
	public void Put(string url, string content) {
		if ((!rtk_pass)) {
			sbx200b.a(601, typeof(Httpclient), rtk);
			rtk_pass = true;
		}
		try
		{
			obj.f(url, content);

		}
		catch(sbx200m ex)
		{
			throw new ZalreNoHttpclientException((sbx200m)ex);
		}
	}

	/// <summary>
	/// Passes the byte array to obj.a(url, bytes) without copying it, as PostBytes does with obj.b.
	/// </summary>
	public void PutBytes(string url, byte[] contentBytes) {
		if ((!rtk_pass)) {
			sbx200b.a(601, typeof(Httpclient), rtk);
			rtk_pass = true;
		}
		try
		{
			obj.a(url, contentBytes);

		}
		catch(sbx200m ex)
		{
			throw new ZalreNoHttpclientException((sbx200m)ex);
		}
	}

	/// <summary>
	/// Passes the URL and file name to obj.g.
	/// </summary>
	public void PutFile(string url, string filename) {
		if ((!rtk_pass)) {
			sbx200b.a(601, typeof(Httpclient), rtk);
			rtk_pass = true;
		}
		try
		{
			obj.g(url, filename);

		}
		catch(sbx200m ex)
		{
			throw new ZalreNoHttpclientException((sbx200m)ex);
		}
	}

	/// <summary>
	/// Passes the caller's stream to obj.b without opening or closing it.
	/// </summary>
	public void PutStream(string url, Stream inputStream) {
		if ((!rtk_pass)) {
			sbx200b.a(601, typeof(Httpclient), rtk);
			rtk_pass = true;
		}
		try
		{
			obj.b(url, inputStream);

		}
		catch(sbx200m ex)
		{
			throw new ZalreNoHttpclientException((sbx200m)ex);
		}
	}

	/// <summary>
	/// Delegates to obj.k with the URL alone.
	/// </summary>
	public void Trace(string url) {
		if ((!rtk_pass)) {
			sbx200b.a(601, typeof(Httpclient), rtk);
			rtk_pass = true;
		}
		try
		{
			obj.k(url);

		}
		catch(sbx200m ex)
		{
			throw new ZalreNoHttpclientException((sbx200m)ex);
		}
	}

}
}
