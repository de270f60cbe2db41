/*
 * Exposes a WebDAV client component whose public properties, events and operations each delegate
 * to one inner object, obj, created in the constructor, and turn that object's sbx200m exceptions
 * into ZalreNoException or ZalreNoWebdavclientException. Control runs both ways: application calls
 * go inward through obj, and obj calls back out through the public Fire* methods. Those methods
 * copy their arguments into event-args objects, run the handler, and copy back any by-reference
 * values held in single-element arrays. Every operation method first checks rtk_pass and, if it is
 * unset, calls sbx200b.a with the stored rtk before delegating. Dispose releases lob and obj.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Linq;
using nsoftware.async;

namespace nsoftware.ZalreNo {
/// <summary>
/// Public WebDAV client that forwards every property and operation to the wrapped obj instance and
/// converts its sbx200m failures into ZalreNo exceptions. It implements sbx200fr and sbx200o
/// so that obj can call back into the Fire* methods.
/// </summary>
public class Webdavclient : IDisposable
	, sbx200fr
	, sbx200o
	{

	// To extend SBB components
	private sbx200fs obj;
	/// <summary>
	/// Created in the constructor just before obj and handed to obj's constructor; nothing else in
	/// this class reads it.
	/// </summary>
	private object syncObj;


	[Category("WebDAVClient")]
	[Description("Runtime license key (derived automatically from the development license).")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	[DefaultValue("")]
	[Browsable(false)]
	public string RuntimeLicense {
		// Returns the cached key when it is non-empty; otherwise it asks sbx200b.a for one and
		// ignores any exception from that call. Null is never returned. For example, if rtk is
		// null and the lookup throws, rtk stays null and the getter returns "".
		get { 
			if ((this.rtk != null) && (this.rtk.Length > 0))
				return this.rtk;
			try {
				int rtLic = 0;
				// rtLic only receives the ref value from the call and is discarded afterwards.
				this.rtk = sbx200b.a(704, typeof(Webdavclient), ref rtLic);
			}
			catch (System.Exception) {
			}
			// Only a non-empty result is forwarded to sbx200e.a. An empty result is still cached,
			// but its length of 0 makes the next read try the lookup again.
			if(!String.IsNullOrEmpty(this.rtk)) 
				sbx200e.a(this.rtk);
			if (this.rtk != null)
				return this.rtk;
			return ""; 
		}
		set { 
			// "-" is the only value that clears the cached key, and it then passes "" to
			// sbx200e.a. Null or empty assignments are ignored, so the previous key stays in
			// place.
			if(value == "-") {
				this.rtk = null;
				sbx200e.a("");
			} else {
				if (value != null && value.Length > 0) {
					this.rtk = value;
					sbx200e.a(this.rtk);
				}
			}
		}
		}



	// Constructors and Destructors

	public Webdavclient() : this(null, null) {}
	/// <summary>
	/// The one-argument constructors both chain to the two-argument one, passing null for whichever
	/// argument they lack.
	/// </summary>
	public Webdavclient(String rtk) : this(null, rtk) {}
	public Webdavclient(IContainer container) : this(container, null) {}
	public Webdavclient(IContainer container, String rtk)
	{
		if (container != null)
			container.Add(this as IComponent);
		sbx200e.a();
		// If obj cannot be created or configured, the sbx200m is swallowed. obj may then be null,
		// and later members would fail with NullReferenceException instead of a ZalreNo
		// exception.
		try {
			// syncObj must exist before obj is built, because obj's constructor receives it
			// together with this.
			this.syncObj = new Object();
			obj = new sbx200fs(this, this.syncObj);
			// The setter calls that follow give obj the values named by the DefaultValue
			// attributes below, matched through the overloads the property setters use. h("") sets
			// CurrentLocks, a(true) EncodeURL, c(1000000) LockTimeout, b(true) MoveToRename,
			// c(false) OverwriteOnCopy, d(false) OverwriteOnMove, f("") Password, g("")
			// ResourceOwner and e("") Username.
			obj.h("");
			obj.a(true);
			obj.c(1000000);
			obj.b(true);
			obj.c(false);
			obj.d(false);
			obj.f("");
			obj.g("");
			obj.e("");
		}
		catch (sbx200m) {
		}
		// When sbx200q.a() returns true, rtk_pass is set at once and any rtk argument is neither
		// stored nor checked.
		if (sbx200q.a()) {
			this.rtk_pass = true;
			return;
		}
		// Otherwise a supplied key is stored, checked through sbx200b.a and forwarded to
		// sbx200e.a, and only then is rtk_pass set; if the check throws, the exception leaves the
		// constructor. With a null key, rtk_pass stays false, so the first operation call runs the
		// check with whatever rtk holds by then.
		if(rtk != null) {
		this.rtk = rtk;
		sbx200b.a(704, typeof(Webdavclient), rtk);
		this.rtk_pass = true;
		sbx200e.a(rtk);
		return;
		}
	}
	/// <summary>
	/// lob is set to null after disposal, so a repeated call skips it. obj stays assigned, so each
	/// call disposes it again, and later members still call into the disposed object.
	/// </summary>
	private void MyDispose()	{
		if (this.lob != null) {
		this.lob.Dispose();
		this.lob = null;
		}
		if (this.obj != null) this.obj.Dispose();
	}

	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly", Justification = "Current pattern allows MyDispose to also be callable from non-IDisposible containers such as .net 2.0 generic.")]
	protected virtual void Dispose(bool disposing)
	{
		// With disposing false nothing is released, so lob and obj are freed only through the
		// public Dispose().
		if (disposing) {
			MyDispose();
		}
	}

	/// <summary>
	/// Suppressing finalization after the managed release means the runtime does not also queue
	/// this instance for a finalizer pass.
	/// </summary>
	public void Dispose() {
		Dispose(true);
		GC.SuppressFinalize(this);
	}


	// SBB event handler delegates
	public delegate void OnCertificateValidateHandler(object sender, WebdavclientCertificateValidateEventArgs e);
	/// <summary>
	/// Each handler receives this Webdavclient as sender and an args object filled by the matching
	/// Fire method from obj's callback arguments.
	/// </summary>
	public delegate void OnErrorHandler(object sender, WebdavclientErrorEventArgs e);
	public delegate void OnExternalSignHandler(object sender, WebdavclientExternalSignEventArgs e);
	public delegate void OnListEntryHandler(object sender, WebdavclientListEntryEventArgs e);
	public delegate void OnNotificationHandler(object sender, WebdavclientNotificationEventArgs e);
	public delegate void OnOperationErrorHandler(object sender, WebdavclientOperationErrorEventArgs e);
	public delegate void OnProgressHandler(object sender, WebdavclientProgressEventArgs e);
	public delegate void OnSupercoreInterceptHandler(object sender, WebdavclientSupercoreInterceptEventArgs e);


	/// <summary>
	/// Raised by FireSupercoreIntercept with an operation id, a string id and the raw object
	/// supplied by obj.
	/// </summary>
	[Description("Allows to work with underlying SBB component.")]
	public event OnSupercoreInterceptHandler OnSupercoreIntercept;
	[Description("Fires when the server's TLS certificate has to be validated.")]
	public event OnCertificateValidateHandler OnCertificateValidate;
	[Description("Information about connection and request errors.")]
	public event OnErrorHandler OnError;
	[Description("Handles remote or external signing initiated by the SignExternal method or other source.")]
	public event OnExternalSignHandler OnExternalSign;
	[Description("Passes the next directory listing entry to the application.")]
	public event OnListEntryHandler OnListEntry;
	[Description("This event notifies the application about an underlying control flow event.")]
	public event OnNotificationHandler OnNotification;
	[Description("Reports a protocol error.")]
	public event OnOperationErrorHandler OnOperationError;
	[Description("Fires periodically during the data transfer.")]
	public event OnProgressHandler OnProgress;

	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[Description("Gets or sets an object that can be used to synchronize access to this component.")]
	[Browsable(false)]
	public Object SyncRoot {
		// Neither accessor catches sbx200m, so failures reach the caller unwrapped. The setter's
		// cast throws InvalidCastException if obj is not an sbx200s.
		get {
			return obj.du();
		}
		set {
			((sbx200s)obj).h(value);
		}
	}
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireSupercoreIntercept(int opId, string id, Object sbbObj) {
		if (this.OnSupercoreIntercept != null) {
			WebdavclientSupercoreInterceptEventArgs e = new WebdavclientSupercoreInterceptEventArgs();
			e.Charset = obj.l();
			e._opId = opId;
			e._id = id;
			e._obj = sbbObj;
			try {
				this.OnSupercoreIntercept(this, e);
			}
			catch (Exception ex_) {
				sbx200m ex = new sbx200m(ex_, -1, "An unhandled error occurred in the SupercoreIntercept event handler: " + ex_.Message);
				if (this.OnError != null) {
					WebdavclientErrorEventArgs ee = new WebdavclientErrorEventArgs();
					ee._ErrorCode = ex.a();
					ee._Description = ex.b();
					this.OnError(this, ee);
				}
				obj.a(ex);
			}
		}
	}
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireCertificateValidate(string address, Boolean[] accept) {
		if (this.OnCertificateValidate != null) {
			WebdavclientCertificateValidateEventArgs e = new WebdavclientCertificateValidateEventArgs();
			e.Charset = obj.l();
			e._Address = address;
			e._Accept = accept[0];
			try {
				this.OnCertificateValidate(this, e);
			}
			catch (Exception ex_) {
				sbx200m ex = new sbx200m(ex_, -1, "An unhandled error occurred in the CertificateValidate event handler: " + ex_.Message);
				if (this.OnError != null) {
					WebdavclientErrorEventArgs ee = new WebdavclientErrorEventArgs();
					ee._ErrorCode = ex.a();
					ee._Description = ex.b();
					this.OnError(this, ee);
				}
				obj.a(ex);
			}
			accept[0] = e._Accept;
		}
	}
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireError(int errorCode, string description) {
		if (this.OnError != null) {
			WebdavclientErrorEventArgs e = new WebdavclientErrorEventArgs();
			e.Charset = obj.l();
			e._ErrorCode = errorCode;
			e._Description = description;
			try {
				this.OnError(this, e);
			}
			catch (Exception ex_) {
				sbx200m ex = new sbx200m(ex_, -1, "An unhandled error occurred in the Error event handler: " + ex_.Message);
				obj.a(ex);
			}
		}
	}
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireExternalSign(string operationId, string hashAlgorithm, string pars, string data, string[] signedData) {
		if (this.OnExternalSign != null) {
			WebdavclientExternalSignEventArgs e = new WebdavclientExternalSignEventArgs();
			e.Charset = obj.l();
			e._OperationId = operationId;
			e._HashAlgorithm = hashAlgorithm;
			e._Pars = pars;
			e._Data = data;
			e._SignedData = signedData[0];
			try {
				this.OnExternalSign(this, e);
			}
			catch (Exception ex_) {
				sbx200m ex = new sbx200m(ex_, -1, "An unhandled error occurred in the ExternalSign event handler: " + ex_.Message);
				if (this.OnError != null) {
					WebdavclientErrorEventArgs ee = new WebdavclientErrorEventArgs();
					ee._ErrorCode = ex.a();
					ee._Description = ex.b();
					this.OnError(this, ee);
				}
				obj.a(ex);
			}
			signedData[0] = e._SignedData;
		}
	}
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireListEntry(string filename) {
		if (this.OnListEntry != null) {
			WebdavclientListEntryEventArgs e = new WebdavclientListEntryEventArgs();
			e.Charset = obj.l();
			e._Filename = filename;
			try {
				this.OnListEntry(this, e);
			}
			catch (Exception ex_) {
				sbx200m ex = new sbx200m(ex_, -1, "An unhandled error occurred in the ListEntry event handler: " + ex_.Message);
				if (this.OnError != null) {
					WebdavclientErrorEventArgs ee = new WebdavclientErrorEventArgs();
					ee._ErrorCode = ex.a();
					ee._Description = ex.b();
					this.OnError(this, ee);
				}
				obj.a(ex);
			}
		}
	}
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireNotification(string eventID, string eventParam) {
		if (this.OnNotification != null) {
			WebdavclientNotificationEventArgs e = new WebdavclientNotificationEventArgs();
			e.Charset = obj.l();
			e._EventID = eventID;
			e._EventParam = eventParam;
			try {
				this.OnNotification(this, e);
			}
			catch (Exception ex_) {
				sbx200m ex = new sbx200m(ex_, -1, "An unhandled error occurred in the Notification event handler: " + ex_.Message);
				if (this.OnError != null) {
					WebdavclientErrorEventArgs ee = new WebdavclientErrorEventArgs();
					ee._ErrorCode = ex.a();
					ee._Description = ex.b();
					this.OnError(this, ee);
				}
				obj.a(ex);
			}
		}
	}
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireOperationError(string URL, string status, string error, string description) {
		if (this.OnOperationError != null) {
			WebdavclientOperationErrorEventArgs e = new WebdavclientOperationErrorEventArgs();
			e.Charset = obj.l();
			e._URL = URL;
			e._Status = status;
			e._Error = error;
			e._Description = description;
			try {
				this.OnOperationError(this, e);
			}
			catch (Exception ex_) {
				sbx200m ex = new sbx200m(ex_, -1, "An unhandled error occurred in the OperationError event handler: " + ex_.Message);
				if (this.OnError != null) {
					WebdavclientErrorEventArgs ee = new WebdavclientErrorEventArgs();
					ee._ErrorCode = ex.a();
					ee._Description = ex.b();
					this.OnError(this, ee);
				}
				obj.a(ex);
			}
		}
	}
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireProgress(long total, long current, Boolean[] cancel) {
		if (this.OnProgress != null) {
			WebdavclientProgressEventArgs e = new WebdavclientProgressEventArgs();
			e.Charset = obj.l();
			e._Total = total;
			e._Current = current;
			e._Cancel = cancel[0];
			try {
				this.OnProgress(this, e);
			}
			catch (Exception ex_) {
				sbx200m ex = new sbx200m(ex_, -1, "An unhandled error occurred in the Progress event handler: " + ex_.Message);
				if (this.OnError != null) {
					WebdavclientErrorEventArgs ee = new WebdavclientErrorEventArgs();
					ee._ErrorCode = ex.a();
					ee._Description = ex.b();
					this.OnError(this, ee);
				}
				obj.a(ex);
			}
			cancel[0] = e._Cancel;
		}
	}
	[Category("WebDAVClient")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	[Description("The TLS client certificate chain.")]
	[Browsable(false)]
	public CertificateList ClientChain {
		// Each read builds a new CertificateList around obj's result, and a null result gives
		// null. Like the other certificate, CRL and OCSP lists, failures are rethrown as the
		// generic ZalreNoException.
		get {
			try {
				sbx200t retVal = obj.ag();
				return retVal != null ? new CertificateList(retVal, false, 0) : null;
			}
			catch (sbx200m e) {
				throw new ZalreNoException(e);
			}
		}
		set {
			try {
				// The list is unwrapped through GetUnderlyingObject and cast to sbx200t. Null
				// passes through as null, and an underlying object of another type raises an
				// InvalidCastException that this catch does not handle.
				obj.c(value != null ? (sbx200t)value.GetUnderlyingObject(): null);
			}
			catch (sbx200m e) {
				throw new ZalreNoException(e);
			}
		}
	}
	/// <summary>
	/// Returning false keeps the designer from persisting this read-only value.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	private Boolean ShouldSerializeConnectionInfo() { return false; }
	[Category("WebDAVClient")]
	[ReadOnly(true)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[Description("Returns the details of the underlying network connection.")]
	[Browsable(false)]
	public ConnectionInfo ConnectionInfo {
		get {
			try {
				// A new ConnectionInfo wrapper is built around obj's result on every read; a null
				// result gives null.
				sbx200bi retVal = obj.o();
				return retVal != null ? new ConnectionInfo(retVal) : null;
			}
			catch (sbx200m e) {
				// Read-only wrappers throw ZalreNoWebdavclientException, while the
				// certificate, CRL and OCSP list members throw the generic
				// ZalreNoException.
				throw new ZalreNoWebdavclientException(e);
			}
		}
	}
	[EditorBrowsable(EditorBrowsableState.Never)]
	private Boolean ShouldSerializeCurrentListEntry() { return false; }
	[Category("WebDAVClient")]
	[ReadOnly(true)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[Description("Populates the details of a list entry.")]
	[Browsable(false)]
	public WebDAVListEntry CurrentListEntry {
		get {
			try {
				// Each read wraps whatever obj.v() returns at that moment in a new
				// WebDAVListEntry, or returns null if obj returns null.
				sbx200ft retVal = obj.v();
				return retVal != null ? new WebDAVListEntry(retVal) : null;
			}
			catch (sbx200m e) {
				throw new ZalreNoWebdavclientException(e);
			}
		}
	}
	[EditorBrowsable(EditorBrowsableState.Never)]
	private Boolean ShouldSerializeExternalCrypto() { return false; }
	[ReadOnly(true)]
	[Category("WebDAVClient")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	[Description("Provides access to external signing and DC parameters.")]
	[Browsable(true)]
	public ExternalCrypto ExternalCrypto {
		get {
			try {
				// There is no setter; settings are changed through the returned wrapper, not by
				// replacing the object.
				sbx200aa retVal = obj.ay();
				return retVal != null ? new ExternalCrypto(retVal) : null;
			}
			catch (sbx200m e) {
				throw new ZalreNoWebdavclientException(e);
			}
		}
	}
	[Category("WebDAVClient")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	[Description("Additional certificates for chain validation.")]
	[Browsable(false)]
	public CertificateList KnownCertificates {
		get {
			try {
				// Follows the same wrap and unwrap scheme as ClientChain, using obj.aa() for reads
				// and obj.b for writes.
				sbx200t retVal = obj.aa();
				return retVal != null ? new CertificateList(retVal, false, 0) : null;
			}
			catch (sbx200m e) {
				throw new ZalreNoException(e);
			}
		}
		set {
			try {
				obj.b(value != null ? (sbx200t)value.GetUnderlyingObject(): null);
			}
			catch (sbx200m e) {
				throw new ZalreNoException(e);
			}
		}
	}
	[Category("WebDAVClient")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	[Description("Additional CRLs for chain validation.")]
	[Browsable(false)]
	public CRLList KnownCRLs {
		get {
			try {
				// The getter wraps obj.ab() in a CRLList; the setter casts the list's underlying
				// object to sbx200ab, and null clears it.
				sbx200ab retVal = obj.ab();
				return retVal != null ? new CRLList(retVal, false, 0) : null;
			}
			catch (sbx200m e) {
				throw new ZalreNoException(e);
			}
		}
		set {
			try {
				obj.a(value != null ? (sbx200ab)value.GetUnderlyingObject(): null);
			}
			catch (sbx200m e) {
				throw new ZalreNoException(e);
			}
		}
	}
	[Category("WebDAVClient")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	[Description("Additional OCSP responses for chain validation.")]
	[Browsable(false)]
	public OCSPResponseList KnownOCSPs {
		get {
			try {
				// The setter casts the list's underlying object to sbx200ac before passing it to
				// obj.a; a null list passes null.
				sbx200ac retVal = obj.ad();
				return retVal != null ? new OCSPResponseList(retVal, false, 0) : null;
			}
			catch (sbx200m e) {
				throw new ZalreNoException(e);
			}
		}
		set {
			try {
				obj.a(value != null ? (sbx200ac)value.GetUnderlyingObject(): null);
			}
			catch (sbx200m e) {
				throw new ZalreNoException(e);
			}
		}
	}
	[EditorBrowsable(EditorBrowsableState.Never)]
	private Boolean ShouldSerializeProxy() { return false; }
	[ReadOnly(true)]
	[Category("WebDAVClient")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	[Description("The proxy server settings.")]
	[Browsable(true)]
	public ProxySettings Proxy {
		get {
			try {
				// Read-only like the other settings objects: the wrapper is rebuilt from obj.i()
				// on each access.
				sbx200ad retVal = obj.i();
				return retVal != null ? new ProxySettings(retVal) : null;
			}
			catch (sbx200m e) {
				throw new ZalreNoWebdavclientException(e);
			}
		}
	}
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
	[Category("WebDAVClient")]
	[Description("The TLS server's certificate chain.")]
	[Browsable(false)]
	public CertificateList ServerChain {
		get {
			try {
				sbx200t retVal = obj.an();
				// The only list here built with true as the second constructor argument. It also
				// has no setter, so the chain can only be read.
				return retVal != null ? new CertificateList(retVal, true, 0) : null;
			}
			catch (sbx200m e) {
				throw new ZalreNoException(e);
			}
		}
	}
	[EditorBrowsable(EditorBrowsableState.Never)]
	private Boolean ShouldSerializeSocketSettings() { return false; }
	[ReadOnly(true)]
	[Category("WebDAVClient")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	[Description("Manages network connection settings.")]
	[Browsable(true)]
	public SocketSettings SocketSettings {
		get {
			try {
				// Each read wraps obj.m() in a new SocketSettings, or returns null when obj
				// returns null.
				sbx200ae retVal = obj.m();
				return retVal != null ? new SocketSettings(retVal) : null;
			}
			catch (sbx200m e) {
				throw new ZalreNoWebdavclientException(e);
			}
		}
	}
	[EditorBrowsable(EditorBrowsableState.Never)]
	private Boolean ShouldSerializeTLSSettings() { return false; }
	[Category("WebDAVClient")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	[Description("Manages TLS layer settings.")]
	[ReadOnly(true)]
	[Browsable(true)]
	public TLSSettings TLSSettings {
		get {
			try {
				// Each read wraps obj.n() in a new TLSSettings; there is no setter.
				sbx200af retVal = obj.n();
				return retVal != null ? new TLSSettings(retVal) : null;
			}
			catch (sbx200m e) {
				throw new ZalreNoWebdavclientException(e);
			}
		}
	}
	[Category("WebDAVClient")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	[Description("A list of trusted certificates for chain validation.")]
	[Browsable(false)]
	public CertificateList TrustedCertificates {
		get {
			try {
				// The setter uses the obj.a overload that takes an sbx200t, which is distinct from
				// the KnownCRLs and KnownOCSPs overloads only by parameter type.
				sbx200t retVal = obj.x();
				return retVal != null ? new CertificateList(retVal, false, 0) : null;
			}
			catch (sbx200m e) {
				throw new ZalreNoException(e);
			}
		}
		set {
			try {
				obj.a(value != null ? (sbx200t)value.GetUnderlyingObject(): null);
			}
			catch (sbx200m e) {
				throw new ZalreNoException(e);
			}
		}
	}
	[ReadOnly(true)]
	[Browsable(true)]
	[Category("WebDAVClient")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[DefaultValue("")]
	[Description("The base URL.")]
	public System.String BaseURL {
		get {
			try {
				// Read-only here; the value is whatever obj reports, with no caching in this
				// class.
				return obj.q();
			}
			catch (sbx200m e) {
				throw new ZalreNoWebdavclientException(e);
			}
		}
	}
	[Category("WebDAVClient")]
	[ReadOnly(true)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[DefaultValue(false)]
	[Description("Indicates whether the connection is active.")]
	[Browsable(false)]
	public System.Boolean Connected {
		get {
			try {
				// Reports obj's state at the time of the call; nothing in this class tracks
				// connection state.
				return obj.w();
			}
			catch (sbx200m e) {
				throw new ZalreNoWebdavclientException(e);
			}
		}
	}
	[Category("WebDAVClient")]
	[DefaultValue("")]
	[Description("The list of current object locks.")]
	[Browsable(true)]
	public System.String CurrentLocks {
		get {
			try {
				// The string is read and written unchanged; the constructor starts it as "".
				return obj.u();
			}
			catch (sbx200m e) {
				throw new ZalreNoWebdavclientException(e);
			}
		}
		set {
			try {
				obj.h(value);
			}
			catch (sbx200m e) {
				throw new ZalreNoWebdavclientException(e);
			}
		}
	}
	[Category("WebDAVClient")]
	[Description("Enables or disables URL encoding.")]
	[Browsable(true)]
	[DefaultValue(true)]
	public System.Boolean EncodeURL {
		get {
			try {
				// @as escapes the C# keyword so the member of that name can be called.
				return obj.@as();
			}
			catch (sbx200m e) {
				throw new ZalreNoWebdavclientException(e);
			}
		}
		set {
			try {
				obj.a(value);
			}
			catch (sbx200m e) {
				throw new ZalreNoWebdavclientException(e);
			}
		}
	}
	[ReadOnly(true)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[Category("WebDAVClient")]
	[Description("Specifies the depth of the current lock.")]
	[DefaultValue(WebdavclientLockDepths.cwddZero)]
	[Browsable(false)]
	public WebdavclientLockDepths LockDepth {
		get {
			try {
				// obj's integer is cast straight to the enum with no range check, so an undefined
				// value comes back as an unnamed enum value rather than an error.
				return (WebdavclientLockDepths)obj.s();
			}
			catch (sbx200m e) {
				throw new ZalreNoWebdavclientException(e);
			}
		}
	}
	[ReadOnly(true)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[Category("WebDAVClient")]
	[Description("Specifies the scope of the current lock.")]
	[DefaultValue(WebdavclientLockScopes.cwlsExclusive)]
	[Browsable(false)]
	public WebdavclientLockScopes LockScope {
		get {
			try {
				// Like LockDepth, the cast does not check that the value names a defined member.
				return (WebdavclientLockScopes)obj.r();
			}
			catch (sbx200m e) {
				throw new ZalreNoWebdavclientException(e);
			}
		}
	}
	[Category("WebDAVClient")]
	[Description("Specifies the timeout of the current lock.")]
	[Browsable(true)]
	[DefaultValue(1000000)]
	public System.Int32 LockTimeout {
		get {
			try {
				// The int is passed through in both directions with no range check; the
				// constructor sets 1000000, matching the DefaultValue attribute.
				return obj.t();
			}
			catch (sbx200m e) {
				throw new ZalreNoWebdavclientException(e);
			}
		}
		set {
			try {
				obj.c(value);
			}
			catch (sbx200m e) {
				throw new ZalreNoWebdavclientException(e);
			}
		}
	}
	[Category("WebDAVClient")]
	[Description("Enables move-to-rename operation handling mode.")]
	[Browsable(true)]
	[DefaultValue(true)]
	public System.Boolean MoveToRename {
		get {
			try {
				// The constructor sets this to true, matching its DefaultValue attribute.
				return obj.at();
			}
			catch (sbx200m e) {
				throw new ZalreNoWebdavclientException(e);
			}
		}
		set {
			try {
				obj.b(value);
			}
			catch (sbx200m e) {
				throw new ZalreNoWebdavclientException(e);
			}
		}
	}
	[Category("WebDAVClient")]
	[Description("Enables overwriting on copy.")]
	[Browsable(true)]
	[DefaultValue(false)]
	public System.Boolean OverwriteOnCopy {
		get {
			try {
				// The constructor sets this to false through obj.c(bool), the overload distinct
				// from LockTimeout's obj.c(int).
				return obj.au();
			}
			catch (sbx200m e) {
				throw new ZalreNoWebdavclientException(e);
			}
		}
		set {
			try {
				obj.c(value);
			}
			catch (sbx200m e) {
				throw new ZalreNoWebdavclientException(e);
			}
		}
	}
	[Category("WebDAVClient")]
	[Description("Enables overwriting on move.")]
	[Browsable(true)]
	[DefaultValue(false)]
	public System.Boolean OverwriteOnMove {
		get {
			try {
				// The constructor sets this to false through obj.d.
				return obj.av();
			}
			catch (sbx200m e) {
				throw new ZalreNoWebdavclientException(e);
			}
		}
		set {
			try {
				obj.d(value);
			}
			catch (sbx200m e) {
				throw new ZalreNoWebdavclientException(e);
			}
		}
	}
	[Category("WebDAVClient")]
	[Description("A password to authenticate to the server.")]
	[Browsable(true)]
	[DefaultValue("")]
	public System.String Password {
		get {
			try {
				// The value is read and stored by obj as given; this class keeps no copy.
				return obj.g();
			}
			catch (sbx200m e) {
				throw new ZalreNoWebdavclientException(e);
			}
		}
		set {
			try {
				obj.f(value);
			}
			catch (sbx200m e) {
				throw new ZalreNoWebdavclientException(e);
			}
		}
	}
	[Category("WebDAVClient")]
	[Description("Indicates the resource owner.")]
	[Browsable(true)]
	[DefaultValue("")]
	public System.String ResourceOwner {
		get {
			try {
				// The constructor starts this as "" through obj.g.
				return obj.p();
			}
			catch (sbx200m e) {
				throw new ZalreNoWebdavclientException(e);
			}
		}
		set {
			try {
				obj.g(value);
			}
			catch (sbx200m e) {
				throw new ZalreNoWebdavclientException(e);
			}
		}
	}
	[Category("WebDAVClient")]
	[Description("A username to authenticate to the server.")]
	[Browsable(true)]
	[DefaultValue("")]
	public System.String Username {
		get {
			try {
				// The getter and setter both use a member named e, told apart only by overload;
				// the constructor sets "".
				return obj.e();
			}
			catch (sbx200m e) {
				throw new ZalreNoWebdavclientException(e);
			}
		}
		set {
			try {
				obj.e(value);
			}
			catch (sbx200m e) {
				throw new ZalreNoWebdavclientException(e);
			}
		}
	}
	public string Config(string configurationString) {
		// This licence check runs at most once per instance: after the first call, or after the
		// constructor has set rtk_pass, it is skipped.
		if(!this.rtk_pass) {
			sbx200b.a(704, typeof(Webdavclient), this.rtk);
			this.rtk_pass = true;
		}
		// The exact, case-sensitive string "NodeID" is answered by sbx200c.a() without reaching
		// obj. Every other string goes to obj.bn.
		if(configurationString == "NodeID") return sbx200c.a();
		try {
			return obj.bn(configurationString);
		}
		catch (sbx200m e) {
			throw new ZalreNoWebdavclientException(e);
		}
	}

	/// <summary>
	/// Failures from obj come back as ZalreNoWebdavclientException, the same as for every operation
	/// method below.
	/// </summary>
	public void Connect(string URL) {
		if(!this.rtk_pass) {
			sbx200b.a(704, typeof(Webdavclient), this.rtk);
			this.rtk_pass = true;
		}
		try {
			obj.k(URL);
		}
		catch (sbx200m e) {
			throw new ZalreNoWebdavclientException(e);
		}
	}

	/// <summary>
	/// sourceURL and destURL are forwarded in that order to obj.f.
	/// </summary>
	public void Copy(string sourceURL, string destURL) {
		if(!this.rtk_pass) {
			sbx200b.a(704, typeof(Webdavclient), this.rtk);
			this.rtk_pass = true;
		}
		try {
			obj.f(sourceURL, destURL);
		}
		catch (sbx200m e) {
			throw new ZalreNoWebdavclientException(e);
		}
	}

	/// <summary>
	/// Returns obj's string result for the given URL, method and properties unchanged.
	/// </summary>
	public string CustomRequest(string URL, string method, string properties) {
		if(!this.rtk_pass) {
			sbx200b.a(704, typeof(Webdavclient), this.rtk);
			this.rtk_pass = true;
		}
		try {
			return obj.a(URL, method, properties);
		}
		catch (sbx200m e) {
			throw new ZalreNoWebdavclientException(e);
		}
	}

	/// <summary>
	/// Directory deletion uses obj.m, a member separate from the obj.l used by DeleteFile.
	/// </summary>
	public void DeleteDir(string URL) {
		if(!this.rtk_pass) {
			sbx200b.a(704, typeof(Webdavclient), this.rtk);
			this.rtk_pass = true;
		}
		try {
			obj.m(URL);
		}
		catch (sbx200m e) {
			throw new ZalreNoWebdavclientException(e);
		}
	}

	public void DeleteFile(string URL) {
		if(!this.rtk_pass) {
			sbx200b.a(704, typeof(Webdavclient), this.rtk);
			this.rtk_pass = true;
		}
		try {
			obj.l(URL);
		}
		catch (sbx200m e) {
			throw new ZalreNoWebdavclientException(e);
		}
	}

	/// <summary>
	/// The boolean comes straight from obj.n; failures raise exceptions rather than returning
	/// false.
	/// </summary>
	public bool DirExists(string URL) {
		if(!this.rtk_pass) {
			sbx200b.a(704, typeof(Webdavclient), this.rtk);
			this.rtk_pass = true;
		}
		try {
			return obj.n(URL);
		}
		catch (sbx200m e) {
			throw new ZalreNoWebdavclientException(e);
		}
	}

	/// <summary>
	/// Takes no URL; it is passed to obj.ba with no arguments.
	/// </summary>
	public void Disconnect() {
		if(!this.rtk_pass) {
			sbx200b.a(704, typeof(Webdavclient), this.rtk);
			this.rtk_pass = true;
		}
		try {
			obj.ba();
		}
		catch (sbx200m e) {
			throw new ZalreNoWebdavclientException(e);
		}
	}

	/// <summary>
	/// Remote and local paths are passed to obj.d in that order, the reverse of UploadFile's
	/// argument order.
	/// </summary>
	public void DownloadFile(string remoteFile, string localFile) {
		if(!this.rtk_pass) {
			sbx200b.a(704, typeof(Webdavclient), this.rtk);
			this.rtk_pass = true;
		}
		try {
			obj.d(remoteFile, localFile);
		}
		catch (sbx200m e) {
			throw new ZalreNoWebdavclientException(e);
		}
	}

	/// <summary>
	/// The stream is handed to obj as given; this method neither opens nor closes it.
	/// </summary>
	public void DownloadStream(string remoteFile, System.IO.Stream localStream) {
		if(!this.rtk_pass) {
			sbx200b.a(704, typeof(Webdavclient), this.rtk);
			this.rtk_pass = true;
		}
		try {
			obj.a(remoteFile, localStream);
		}
		catch (sbx200m e) {
			throw new ZalreNoWebdavclientException(e);
		}
	}

	/// <summary>
	/// Like DirExists, obj errors surface as exceptions, not as a false result.
	/// </summary>
	public bool FileExists(string URL) {
		if(!this.rtk_pass) {
			sbx200b.a(704, typeof(Webdavclient), this.rtk);
			this.rtk_pass = true;
		}
		try {
			return obj.o(URL);
		}
		catch (sbx200m e) {
			throw new ZalreNoWebdavclientException(e);
		}
	}

	/// <summary>
	/// Returns obj's long value unchanged.
	/// </summary>
	public long GetFileSize(string URL) {
		if(!this.rtk_pass) {
			sbx200b.a(704, typeof(Webdavclient), this.rtk);
			this.rtk_pass = true;
		}
		try {
			return obj.p(URL);
		}
		catch (sbx200m e) {
			throw new ZalreNoWebdavclientException(e);
		}
	}

	/// <summary>
	/// Uses the three-argument obj.a overload; ListDirRecursive differs only in calling obj.b.
	/// </summary>
	public string ListDir(string URL, bool includeFiles, bool includeDirectories) {
		if(!this.rtk_pass) {
			sbx200b.a(704, typeof(Webdavclient), this.rtk);
			this.rtk_pass = true;
		}
		try {
			return obj.a(URL, includeFiles, includeDirectories);
		}
		catch (sbx200m e) {
			throw new ZalreNoWebdavclientException(e);
		}
	}

	/// <summary>
	/// Same flags as ListDir, delegated to obj.b.
	/// </summary>
	public string ListDirRecursive(string URL, bool includeFiles, bool includeDirectories) {
		if(!this.rtk_pass) {
			sbx200b.a(704, typeof(Webdavclient), this.rtk);
			this.rtk_pass = true;
		}
		try {
			return obj.b(URL, includeFiles, includeDirectories);
		}
		catch (sbx200m e) {
			throw new ZalreNoWebdavclientException(e);
		}
	}

	/// <summary>
	/// Returns obj's string result unchanged.
	/// </summary>
	public string Lock(string URL) {
		if(!this.rtk_pass) {
			sbx200b.a(704, typeof(Webdavclient), this.rtk);
			this.rtk_pass = true;
		}
		try {
			return obj.r(URL);
		}
		catch (sbx200m e) {
			throw new ZalreNoWebdavclientException(e);
		}
	}

	public void MakeDir(string URL) {
		if(!this.rtk_pass) {
			sbx200b.a(704, typeof(Webdavclient), this.rtk);
			this.rtk_pass = true;
		}
		try {
			obj.q(URL);
		}
		catch (sbx200m e) {
			throw new ZalreNoWebdavclientException(e);
		}
	}

	/// <summary>
	/// Delegates to obj.g with source and destination in that order.
	/// </summary>
	public void MoveFile(string sourceURL, string destURL) {
		if(!this.rtk_pass) {
			sbx200b.a(704, typeof(Webdavclient), this.rtk);
			this.rtk_pass = true;
		}
		try {
			obj.g(sourceURL, destURL);
		}
		catch (sbx200m e) {
			throw new ZalreNoWebdavclientException(e);
		}
	}

	/// <summary>
	/// URL and lockStr are forwarded unchanged to obj.i.
	/// </summary>
	public void RefreshLock(string URL, string lockStr) {
		if(!this.rtk_pass) {
			sbx200b.a(704, typeof(Webdavclient), this.rtk);
			this.rtk_pass = true;
		}
		try {
			obj.i(URL, lockStr);
		}
		catch (sbx200m e) {
			throw new ZalreNoWebdavclientException(e);
		}
	}

	/// <summary>
	/// Delegates to obj.e, a member separate from the obj.g used by MoveFile.
	/// </summary>
	public void Rename(string sourceURL, string destURL) {
		if(!this.rtk_pass) {
			sbx200b.a(704, typeof(Webdavclient), this.rtk);
			this.rtk_pass = true;
		}
		try {
			obj.e(sourceURL, destURL);
		}
		catch (sbx200m e) {
			throw new ZalreNoWebdavclientException(e);
		}
	}

	/// <summary>
	/// URL and lockStr are forwarded unchanged to obj.h.
	/// </summary>
	public void Unlock(string URL, string lockStr) {
		if(!this.rtk_pass) {
			sbx200b.a(704, typeof(Webdavclient), this.rtk);
			this.rtk_pass = true;
		}
		try {
			obj.h(URL, lockStr);
		}
		catch (sbx200m e) {
			throw new ZalreNoWebdavclientException(e);
		}
	}

	/// <summary>
	/// Local path first, then remote, matching this method's own parameter order.
	/// </summary>
	public void UploadFile(string localFile, string remoteFile) {
		if(!this.rtk_pass) {
			sbx200b.a(704, typeof(Webdavclient), this.rtk);
			this.rtk_pass = true;
		}
		try {
			obj.c(localFile, remoteFile);
		}
		catch (sbx200m e) {
			throw new ZalreNoWebdavclientException(e);
		}
	}

	/// <summary>
	/// Stream first, then remote name, passed to the obj.a overload that takes a Stream and a
	/// string.
	/// </summary>
	public void UploadStream(System.IO.Stream localStream, string remoteFile) {
		if(!this.rtk_pass) {
			sbx200b.a(704, typeof(Webdavclient), this.rtk);
			this.rtk_pass = true;
		}
		try {
			obj.a(localStream, remoteFile);
		}
		catch (sbx200m e) {
			throw new ZalreNoWebdavclientException(e);
		}
	}

	private static readonly Object licenseManagerLock = new Object();
	/// <summary>
	/// Cached key: set by the constructor, by the RuntimeLicense setter, or by a successful lookup
	/// in the RuntimeLicense getter.
	/// </summary>
	private string rtk;
	/// <summary>
	/// Starts false and is only ever set to true, by the constructor or by the first operation
	/// call.
	/// </summary>
	private Boolean rtk_pass;
	/// <summary>
	/// Never assigned in this class. GetHttpContext therefore falls through to GetHttpContextBase,
	/// which returns null, so its result is null.
	/// </summary>
	private static object httpCtx = null;
	private static object GetHttpContextBase() {
		return null;
	}
	private static object GetHttpContext() {
		try {
			return httpCtx != null ? httpCtx : Webdavclient.GetHttpContextBase();
		}
		catch {
			return null;
		}
	}
	/// <summary>
	/// Starts null and is never assigned here; MyDispose disposes it only when it is non-null.
	/// </summary>
	private System.ComponentModel.License lob = null;
}
}
