/*
 * Presents a TLS client component whose state and behaviour sit in an sbx200fm. The constructor
 * creates that object and passes it this instance and a private lock object. Callers configure it
 * through list and settings properties, and each read of those properties builds a fresh wrapper
 * around the object the core returns. They then drive a session with Connect, the Send and Receive
 * methods and Disconnect. Every operation first runs a one-time sbx200b.a call guarded by
 * rtk_pass, which the constructor can settle in advance. Events are raised by the public Fire*
 * methods, which pass values back through one-element arrays and hand handler exceptions to the
 * core, and also to OnError except in FireError.
 */
using System;
using System.IO;
using System.ComponentModel;
using nsoftware.ZalreNo;

namespace nsoftware.ZalreNo {
	/// <summary>
	/// Wraps an sbx200fm core object; every public member forwards to it and turns an sbx200m
	/// thrown by the core into a ZalreNo exception type.
	/// </summary>
	public class Tlsclient: IDisposable, sbx200fl, sbx200o {
		private static readonly object licenseManagerLock = new object();

		/// <summary>
		/// Core object that every property and operation forwards to. It stays null if its
		/// construction threw sbx200m, because the constructor swallows that exception.
		/// </summary>
		private sbx200fm obj;
		/// <summary>
		/// Lock object handed to the core at construction and not read again by this class.
		/// SyncRoot goes through obj instead.
		/// </summary>
		private object syncObj;
		/// <summary>
		/// Runtime key taken from the constructor, the RuntimeLicense setter or the lookup in the
		/// RuntimeLicense getter. It is null until one of these supplies a non-empty value.
		/// </summary>
		private string rtk;
		/// <summary>
		/// Becomes true once the deferred sbx200b.a call has returned, or once sbx200q.a() reported
		/// it unnecessary. It is never reset, so later operations skip that call.
		/// </summary>
		private bool rtk_pass;
		private static object httpCtx = null;
		private static object GetHttpContextBase() {
			return (null);
		}
	
		private static object GetHttpContext() {
			try {
				return httpCtx != null ? httpCtx : GetHttpContextBase();
			} catch {
				return (null);
			}
		}

		/// <summary>
		/// Every constructor funnels into the (container, rtk) overload. A null container skips
		/// registration, and a null key leaves licensing to the first operation.
		/// </summary>
		public Tlsclient() : this(null, null) {
		}

		public Tlsclient(string rtk) : this(null, rtk) {
		}

		public Tlsclient(IContainer container) : this(container, null) {
		}

		public Tlsclient(IContainer container, string rtk) {
			if (container != null) {
				// Adds this instance to the supplied container through an IComponent cast.
				container.Add(this as IComponent);
			}

			sbx200e.a();
			try {
				syncObj = new object();
				// The same syncObj reference is given to the core. Only the core sees later
				// SyncRoot assignments; this field is not updated.
				obj = new sbx200fm(this, syncObj);
			} catch (sbx200m) {
			}
							
			// When sbx200q.a() returns true, rtk_pass is set at once, so the guarded sbx200b.a
			// call in the operation methods never runs.
			if (sbx200q.a()) {
				rtk_pass = true;
			} else {
				// A key passed to the constructor is stored and sent to sbx200b.a right away, so
				// operations skip the deferred call. With a null key, rtk_pass stays false and the
				// first operation makes that call with whatever rtk holds then.
				if(rtk != null) {
					this.rtk = rtk;
					sbx200b.a(859, typeof(Tlsclient), rtk);
					rtk_pass = true;
					// The key is also passed to sbx200e.a, as the RuntimeLicense setter does.
					sbx200e.a(rtk);
				}
			}
		}

		System.ComponentModel.License lob;

		/// <summary>
		/// Disposes lob and clears it so a repeated call does not dispose it twice. It then
		/// disposes the core only if construction created it.
		/// </summary>
		private void MyDispose() {
			if (lob != null) {
				lob.Dispose();
				lob = null;
			}
			if (obj != null) {
				obj.Dispose();
			}
		}

		/// <summary>
		/// Gets or sets the runtime key used for licensing.
		/// </summary>
		/// <remarks>
		/// You can assign your product's runtime key to this property at design time through the
		/// Properties Window.  Setting it at runtime is optional.
		/// </remarks>
		[Description("Runtime license key (derived automatically from the development license).")]
		[Category("TLSClient")]
		[DefaultValue("")]
		[Browsable(false)]
		[DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
		public string RuntimeLicense {
			// A cached non-empty key is returned directly. Otherwise sbx200b.a is asked for one,
			// its ret_code output is ignored, and any exception is swallowed. The result is cached
			// in rtk, so a lookup that yields nothing is repeated on the next read.
			get { 
				if (rtk != null && rtk.Length > 0) {
					return rtk;
				}
				try {
					int ret_code = 0;
					rtk = sbx200b.a(859, typeof(Tlsclient), ref ret_code);
				} catch (Exception) { }
				// A non-empty key found by the lookup is also passed to sbx200e.a, matching the
				// setter.
				if (!string.IsNullOrEmpty(rtk)) {
					sbx200e.a(rtk);
				}
				// Never returns null. A missing key comes back as the empty string, which matches
				// the DefaultValue attribute.
				return rtk != null ? rtk : "";
			}
			// The literal "-" clears the stored key and passes the empty string to sbx200e.a. Null
			// or empty values are ignored, so they cannot clear an existing key. rtk_pass is
			// untouched, so a key set after the first operation does not reach sbx200b.a through
			// the operation guard.
			set {
				if (value == "-") {
					this.rtk = null;
					sbx200e.a("");
				} else if (value != null && value.Length > 0) {
					this.rtk = value;
					sbx200e.a(rtk);
				}
			}
		}

		#region Dispose

		/// <summary>
		/// Only the disposing path releases anything. A call with false does nothing.
		/// </summary>
		protected virtual void Dispose(bool disposing) {
			if (disposing) {
				MyDispose();
			}
		}

		/// <summary>
		/// Standard dispose pattern: after releasing resources, GC.SuppressFinalize removes this
		/// instance from finalization.
		/// </summary>
		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		#endregion

		/// <summary>
		/// Handler signatures for the five events. Each matching Fire* method fills its own
		/// event-args type before invoking the handler.
		/// </summary>
		public delegate void OnCertificateValidateHandler(object sender, TlsclientCertificateValidateEventArgs e);
		public delegate void OnErrorHandler(object sender, TlsclientErrorEventArgs e);
		public delegate void OnExternalSignHandler(object sender, TlsclientExternalSignEventArgs e);
		public delegate void OnNotificationHandler(object sender, TlsclientNotificationEventArgs e);
		public delegate void OnSupercoreInterceptHandler(object sender, TlsclientSupercoreInterceptEventArgs e);

		/// <summary>
		/// Allows to work with underlying SBB component.
		/// </summary>
		[Description("Allows to work with underlying SBB component.")]
		public event OnSupercoreInterceptHandler OnSupercoreIntercept;
		/// <summary>
		/// Fires when the server's TLS certificate has to be validated.
		/// </summary>
		[Description("Fires when the server's TLS certificate has to be validated.")]
		public event OnCertificateValidateHandler OnCertificateValidate;
		/// <summary>
		/// Information about errors during data delivery.
		/// </summary>
		[Description("Information about errors during data delivery.")]
		public event OnErrorHandler OnError;
		/// <summary>
		/// Handles remote or external signing initiated by the SignExternal method or other source.
		/// </summary>
		[Description("Handles remote or external signing initiated by the SignExternal method or other source.")]
		public event OnExternalSignHandler OnExternalSign;
		/// <summary>
		/// This event notifies the application about an underlying control flow event.
		/// </summary>
		[Description("This event notifies the application about an underlying control flow event.")]
		public event OnNotificationHandler OnNotification;

		/// <summary>
		/// Gets or sets an object that can be used to synchronize access to this component.
		/// </summary>
		[Description("Gets or sets an object that can be used to synchronize access to this component.")]
		[DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public object SyncRoot {
			// Both accessors go through the core and not the syncObj field. Assigning a new lock
			// object here leaves that field as it was.
			get {
				return obj.du();
			}
			set {
				obj.h(value);
			}
		}


		/// <summary>
		/// Returns immediately when no handler is attached, so no args object is built. A handler
		/// exception is wrapped in an sbx200m with code -1 and a message naming the event. It is
		/// reported through OnError if one is attached, then handed to the core through the sbx200s
		/// cast instead of propagating to the caller. The other Fire* methods follow this same
		/// shape.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireSupercoreIntercept(int opId, string id, object sbbObj) {
			if (OnSupercoreIntercept == null) {
				return;
			}

			TlsclientSupercoreInterceptEventArgs e = new TlsclientSupercoreInterceptEventArgs();
			e.Charset = obj.l();
			e._opId = opId;
			e._id = id;
			e._obj = sbbObj;

			try {
				OnSupercoreIntercept(this, e);
			}
			catch (Exception ex) {
				sbx200m ue = new sbx200m(ex, -1, "An unhandled error occurred in the SupercoreIntercept event handler: " + ex.Message);
				// OnError is invoked directly here, not through FireError, so an exception thrown
				// by the OnError handler itself is not caught by this block.
				if (OnError != null) {
					TlsclientErrorEventArgs errArgs = new TlsclientErrorEventArgs();
					errArgs._ErrorCode = ue.a();
					errArgs._Description = ue.b();
					OnError(this, errArgs);
				}

				((sbx200s) obj).a(ue);
			}
		}

		/// <summary>
		/// accept is a one-element in/out slot: accept[0] seeds e.Accept and receives the handler's
		/// final choice. With no handler the method returns early and the caller's value stays
		/// unchanged. Example: with accept[0] = false and a handler that sets e.Accept = true,
		/// accept[0] ends up true.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireCertificateValidate(string address, bool[] accept) {
			if (OnCertificateValidate == null) {
				return;
			}

			TlsclientCertificateValidateEventArgs e = new TlsclientCertificateValidateEventArgs();
			e.Charset = obj.l();
			e._Address = address;
			e._Accept = accept[0];

			try {
				OnCertificateValidate(this, e);
			}
			catch (Exception ex) {
				sbx200m ue = new sbx200m(ex, -1, "An unhandled error occurred in the CertificateValidate event handler: " + ex.Message);
				if (OnError != null) {
					TlsclientErrorEventArgs errArgs = new TlsclientErrorEventArgs();
					errArgs._ErrorCode = ue.a();
					errArgs._Description = ue.b();
					OnError(this, errArgs);
				}

				((sbx200s) obj).a(ue);
			}
			// This runs after the catch block too, so a value the handler set before throwing is
			// still written back.
			accept[0] = e._Accept;
		}

		/// <summary>
		/// An exception from the OnError handler is not reported to OnError again. It is only
		/// wrapped and handed to the core.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireError(int errorCode, string description) {
			if (OnError == null) {
				return;
			}

			TlsclientErrorEventArgs e = new TlsclientErrorEventArgs();
			e.Charset = obj.l();
			e._ErrorCode = errorCode;
			e._Description = description;

			try {
				OnError(this, e);
			}
			catch (Exception ex) {
				sbx200m ue = new sbx200m(ex, -1, "An unhandled error occurred in the Error event handler: " + ex.Message);
				((sbx200s) obj).a(ue);
			}
		}

		/// <summary>
		/// signedData works like the accept slot in FireCertificateValidate. Element 0 seeds
		/// e.SignedData and receives the handler's value afterwards, even after a handler
		/// exception. When a handler is attached, an empty array throws IndexOutOfRangeException
		/// before the handler runs.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireExternalSign(string operationId, string hashAlgorithm, string pars, string data, string[] signedData) {
			if (OnExternalSign == null) {
				return;
			}

			TlsclientExternalSignEventArgs e = new TlsclientExternalSignEventArgs();
			e.Charset = obj.l();
			e._OperationId = operationId;
			e._HashAlgorithm = hashAlgorithm;
			e._Pars = pars;
			e._Data = data;
			e._SignedData = signedData[0];

			try {
				OnExternalSign(this, e);
			}
			catch (Exception ex) {
				sbx200m ue = new sbx200m(ex, -1, "An unhandled error occurred in the ExternalSign event handler: " + ex.Message);
				if (OnError != null) {
					TlsclientErrorEventArgs errArgs = new TlsclientErrorEventArgs();
					errArgs._ErrorCode = ue.a();
					errArgs._Description = ue.b();
					OnError(this, errArgs);
				}

				((sbx200s) obj).a(ue);
			}
			signedData[0] = e._SignedData;
		}

		/// <summary>
		/// Values flow only toward the handler; nothing is written back to the caller.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireNotification(string eventID, string eventParam) {
			if (OnNotification == null) {
				return;
			}

			TlsclientNotificationEventArgs e = new TlsclientNotificationEventArgs();
			e.Charset = obj.l();
			e._EventID = eventID;
			e._EventParam = eventParam;

			try {
				OnNotification(this, e);
			}
			catch (Exception ex) {
				sbx200m ue = new sbx200m(ex, -1, "An unhandled error occurred in the Notification event handler: " + ex.Message);
				if (OnError != null) {
					TlsclientErrorEventArgs errArgs = new TlsclientErrorEventArgs();
					errArgs._ErrorCode = ue.a();
					errArgs._Description = ue.b();
					OnError(this, errArgs);
				}

				((sbx200s) obj).a(ue);
			}
		}

		/// <summary>
		/// The certificates that must be rejected as trust anchors.
		/// </summary>
		[Category("TLSClient")]
		[Description("The certificates that must be rejected as trust anchors.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
		public CertificateList BlockedCertificates {
			// A null core list maps to null. Otherwise each read builds a new CertificateList
			// wrapper with the arguments false and 0, whereas ServerChain passes true.
			get {
				try {
				sbx200t val = obj.r();
				return val == null ? null : new CertificateList(val, false, 0);}
				catch (sbx200m e) {
					// List-valued properties rethrow as the base ZalreNoException. State
					// properties, settings properties and operations throw
					// ZalreNoTlsclientException, so catch the base type to cover both.
					throw new ZalreNoException(e);
				}
			}
			set {
				try {
				// Null is passed through as null. Otherwise the wrapper's GetUnderlyingObject
				// result is cast to sbx200t, so a wrapper over another type throws
				// InvalidCastException here and not inside the core.
				obj.c(value == null ? null : (sbx200t) value.GetUnderlyingObject());}
				catch (sbx200m e) {
					throw new ZalreNoException(e);
				}
			}
		}

		/// <summary>
		/// The TLS client certificate chain.
		/// </summary>
		[Category("TLSClient")]
		[Description("The TLS client certificate chain.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
		public CertificateList ClientChain {
			get {
				try {
				// ClientChain, KnownCertificates and TrustedCertificates follow the same read and
				// write pattern, each through its own core accessor.
				sbx200t val = obj.u();
				return val == null ? null : new CertificateList(val, false, 0);}
				catch (sbx200m e) {
					throw new ZalreNoException(e);
				}
			}
			set {
				try {
				obj.d(value == null ? null : (sbx200t) value.GetUnderlyingObject());}
				catch (sbx200m e) {
					throw new ZalreNoException(e);
				}
			}
		}

		/// <summary>
		/// Returns the details of the underlying network connection.
		/// </summary>
		[Category("TLSClient")]
		[Description("Returns the details of the underlying network connection.")]
		[Browsable(false)]
		[ReadOnly(true)]
		[DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
		public ConnectionInfo ConnectionInfo {
			get {
				try {
				sbx200bi val = obj.o();
				return val == null ? null : new ConnectionInfo(val);}
				catch (sbx200m e) {
					throw new ZalreNoTlsclientException(e);
				}
			}
		}
		/// <summary>
		/// Designer convention: returning false keeps ConnectionInfo out of generated designer
		/// code. The other private ShouldSerialize methods do the same for their read-only
		/// properties.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeConnectionInfo() {
			return false;
		}
		/// <summary>
		/// Provides access to external signing and DC parameters.
		/// </summary>
		[Category("TLSClient")]
		[Description("Provides access to external signing and DC parameters.")]
		[Browsable(true)]
		[ReadOnly(true)]
		[DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
		public ExternalCrypto ExternalCrypto {
			get {
				try {
				sbx200aa val = obj.aa();
				return val == null ? null : new ExternalCrypto(val);}
				catch (sbx200m e) {
					throw new ZalreNoTlsclientException(e);
				}
			}
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeExternalCrypto() {
			return false;
		}
		/// <summary>
		/// Additional certificates for chain validation.
		/// </summary>
		[Category("TLSClient")]
		[Description("Additional certificates for chain validation.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
		public CertificateList KnownCertificates {
			get {
				try {
				sbx200t val = obj.q();
				return val == null ? null : new CertificateList(val, false, 0);}
				catch (sbx200m e) {
					throw new ZalreNoException(e);
				}
			}
			set {
				try {
				obj.b(value == null ? null : (sbx200t) value.GetUnderlyingObject());}
				catch (sbx200m e) {
					throw new ZalreNoException(e);
				}
			}
		}

		/// <summary>
		/// Additional CRLs for chain validation.
		/// </summary>
		[Category("TLSClient")]
		[Description("Additional CRLs for chain validation.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
		public CRLList KnownCRLs {
			get {
				try {
				sbx200ab val = obj.s();
				return val == null ? null : new CRLList(val, false, 0);}
				catch (sbx200m e) {
					throw new ZalreNoException(e);
				}
			}
			set {
				try {
				// The cast to sbx200ab selects the matching obj.a overload. KnownOCSPs and
				// TrustedCertificates reach other a overloads through their own casts, and a null
				// argument still resolves because the conditional expression is typed by the cast.
				obj.a(value == null ? null : (sbx200ab) value.GetUnderlyingObject());}
				catch (sbx200m e) {
					throw new ZalreNoException(e);
				}
			}
		}

		/// <summary>
		/// Additional OCSP responses for chain validation.
		/// </summary>
		[Category("TLSClient")]
		[Description("Additional OCSP responses for chain validation.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
		public OCSPResponseList KnownOCSPs {
			get {
				try {
				sbx200ac val = obj.t();
				return val == null ? null : new OCSPResponseList(val, false, 0);}
				catch (sbx200m e) {
					throw new ZalreNoException(e);
				}
			}
			set {
				try {
				obj.a(value == null ? null : (sbx200ac) value.GetUnderlyingObject());}
				catch (sbx200m e) {
					throw new ZalreNoException(e);
				}
			}
		}

		/// <summary>
		/// The proxy server settings.
		/// </summary>
		[Category("TLSClient")]
		[Description("The proxy server settings.")]
		[Browsable(true)]
		[ReadOnly(true)]
		[DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
		public ProxySettings Proxy {
			get {
				try {
				sbx200ad val = obj.i();
				return val == null ? null : new ProxySettings(val);}
				catch (sbx200m e) {
					throw new ZalreNoTlsclientException(e);
				}
			}
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeProxy() {
			return false;
		}
		/// <summary>
		/// The TLS server's certificate chain.
		/// </summary>
		[Category("TLSClient")]
		[Description("The TLS server's certificate chain.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
		public CertificateList ServerChain {
			get {
				try {
				sbx200t val = obj.v();
				// ServerChain is the only list wrapper built with true as the second argument, and
				// it has no setter.
				return val == null ? null : new CertificateList(val, true, 0);}
				catch (sbx200m e) {
					throw new ZalreNoException(e);
				}
			}
		}

		/// <summary>
		/// Manages network connection settings.
		/// </summary>
		[Category("TLSClient")]
		[Description("Manages network connection settings.")]
		[Browsable(true)]
		[ReadOnly(true)]
		[DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
		public SocketSettings SocketSettings {
			get {
				try {
				sbx200ae val = obj.m();
				return val == null ? null : new SocketSettings(val);}
				catch (sbx200m e) {
					throw new ZalreNoTlsclientException(e);
				}
			}
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeSocketSettings() {
			return false;
		}
		/// <summary>
		/// Manages TLS layer settings.
		/// </summary>
		[Category("TLSClient")]
		[Description("Manages TLS layer settings.")]
		[Browsable(true)]
		[ReadOnly(true)]
		[DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
		public TLSSettings TLSSettings {
			get {
				try {
				sbx200af val = obj.n();
				return val == null ? null : new TLSSettings(val);}
				catch (sbx200m e) {
					throw new ZalreNoTlsclientException(e);
				}
			}
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeTLSSettings() {
			return false;
		}
		/// <summary>
		/// A list of trusted certificates for chain validation.
		/// </summary>
		[Category("TLSClient")]
		[Description("A list of trusted certificates for chain validation.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
		public CertificateList TrustedCertificates {
			get {
				try {
				sbx200t val = obj.p();
				return val == null ? null : new CertificateList(val, false, 0);}
				catch (sbx200m e) {
					throw new ZalreNoException(e);
				}
			}
			set {
				try {
				obj.a(value == null ? null : (sbx200t) value.GetUnderlyingObject());}
				catch (sbx200m e) {
					throw new ZalreNoException(e);
				}
			}
		}

		/// <summary>
		/// Indicates whether the connection is active.
		/// </summary>
		[Category("TLSClient")]
		[Description("Indicates whether the connection is active.")]
		[Browsable(false)]
		[ReadOnly(true)]
		[DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
		[DefaultValue(false)]
		public bool Connected {
			get {
				try {
				return obj.d();}
				catch (sbx200m e) {
					throw new ZalreNoTlsclientException(e);
				}
			}
		}

		/// <summary>
		/// Indicates the endpoint where the error originates from.
		/// </summary>
		[Category("TLSClient")]
		[Description("Indicates the endpoint where the error originates from.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
		[DefaultValue(TlsclientErrorOrigins.eoLocal)]
		public TlsclientErrorOrigins ErrorOrigin {
			get {
				try {
				// The core's int is cast straight to the enum without a range check. An
				// unrecognised value therefore comes back as an undefined TlsclientErrorOrigins
				// value instead of failing.
				return (TlsclientErrorOrigins) obj.w();}
				catch (sbx200m e) {
					throw new ZalreNoTlsclientException(e);
				}
			}
			set {
				try {
				// The setter passes the enum as an int to an obj.a overload, and ErrorSeverity
				// does the same through obj.b.
				obj.a((int) value);}
				catch (sbx200m e) {
					throw new ZalreNoTlsclientException(e);
				}
			}
		}

		/// <summary>
		/// The severity of the error that happened.
		/// </summary>
		[Category("TLSClient")]
		[Description("The severity of the error that happened.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
		[DefaultValue(TlsclientErrorSeverities.esWarning)]
		public TlsclientErrorSeverities ErrorSeverity {
			get {
				try {
				return (TlsclientErrorSeverities) obj.x();}
				catch (sbx200m e) {
					throw new ZalreNoTlsclientException(e);
				}
			}
			set {
				try {
				obj.b((int) value);}
				catch (sbx200m e) {
					throw new ZalreNoTlsclientException(e);
				}
			}
		}

		/// <summary>
		/// A memory buffer where the incoming data is collected.
		/// </summary>
		[Category("TLSClient")]
		[Description("A memory buffer where the incoming data is collected.")]
		[Browsable(false)]
		[ReadOnly(true)]
		[DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
		public byte[] OutputBytes {
			get {
				try {
				return obj.g();}
				catch (sbx200m e) {
					throw new ZalreNoTlsclientException(e);
				}
			}
		}

		/// <summary>
		/// A string where the incoming data is collected.
		/// </summary>
		[Category("TLSClient")]
		[Description("A string where the incoming data is collected.")]
		[Browsable(false)]
		[ReadOnly(true)]
		[DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
		[DefaultValue("")]
		public string OutputString {
			get {
				try {
				return obj.e();}
				catch (sbx200m e) {
					throw new ZalreNoTlsclientException(e);
				}
			}
		}

		/// <summary>
		/// The exact, case-sensitive string "NodeID" is answered by sbx200c.a() without reaching
		/// the core. Any other string goes to obj.bn. The deferred sbx200b.a call still runs first,
		/// even for NodeID.
		/// </summary>
		public string Config(string configurationString) {
			if(!rtk_pass) {
				sbx200b.a(859, typeof(Tlsclient), rtk);
				rtk_pass = true;
			}
			if (configurationString == "NodeID") { return sbx200c.a(); }
			try {
				return obj.bn(configurationString);}
			catch (sbx200m e) {
				throw new ZalreNoTlsclientException(e);
			}
		}


		/// <summary>
		/// Connects to the remote server.
		/// </summary>
		public void Connect(string address, int port) {
			// This guard is repeated in each operation. If rtk_pass is still false, sbx200b.a runs
			// with the current rtk, which may be null. The flag is set only after that call
			// returns, so a throwing call is retried by the next operation. Its exception escapes
			// unwrapped because it sits outside the sbx200m translation.
			if(!rtk_pass) {
				sbx200b.a(859, typeof(Tlsclient), rtk);
				rtk_pass = true;
			}
			try {
				obj.a(address, port);}
			catch (sbx200m e) {
				throw new ZalreNoTlsclientException(e);
			}
		}

		/// <summary>
		/// Disconnects from the remote host.
		/// </summary>
		public void Disconnect() {
			if(!rtk_pass) {
				sbx200b.a(859, typeof(Tlsclient), rtk);
				rtk_pass = true;
			}
			try {
				obj.ab();}
			catch (sbx200m e) {
				throw new ZalreNoTlsclientException(e);
			}
		}

		/// <summary>
		/// Receives all the remaining data.
		/// </summary>
		public void ReceiveAllData(int size) {
			if(!rtk_pass) {
				sbx200b.a(859, typeof(Tlsclient), rtk);
				rtk_pass = true;
			}
			try {
				// size is passed to the core unchanged; this layer does no range check.
				// ReceiveData passes it to obj.c instead of obj.d.
				obj.d(size);}
			catch (sbx200m e) {
				throw new ZalreNoTlsclientException(e);
			}
		}

		/// <summary>
		/// Attempts to receive a portion of data from the server.
		/// </summary>
		public void ReceiveData(int size) {
			if(!rtk_pass) {
				sbx200b.a(859, typeof(Tlsclient), rtk);
				rtk_pass = true;
			}
			try {
				obj.c(size);}
			catch (sbx200m e) {
				throw new ZalreNoTlsclientException(e);
			}
		}

		/// <summary>
		/// Sends data to the remote host.
		/// </summary>
		public void SendData(byte[] buffer) {
			if(!rtk_pass) {
				sbx200b.a(859, typeof(Tlsclient), rtk);
				rtk_pass = true;
			}
			try {
				// The buffer is forwarded without null or length checks in this layer. SendStream
				// and SendText reach their own core overloads by argument type.
				obj.a(buffer);}
			catch (sbx200m e) {
				throw new ZalreNoTlsclientException(e);
			}
		}

		/// <summary>
		/// Attempts to send keep-alive message.
		/// </summary>
		public bool SendKeepAlive() {
			if(!rtk_pass) {
				sbx200b.a(859, typeof(Tlsclient), rtk);
				rtk_pass = true;
			}
			try {
				// The core's boolean result is returned to the caller as-is.
				return obj.ad();}
			catch (sbx200m e) {
				throw new ZalreNoTlsclientException(e);
			}
		}

		/// <summary>
		/// Sends data to the remote host.
		/// </summary>
		public void SendStream(Stream stream) {
			if(!rtk_pass) {
				sbx200b.a(859, typeof(Tlsclient), rtk);
				rtk_pass = true;
			}
			try {
				obj.a(stream);}
			catch (sbx200m e) {
				throw new ZalreNoTlsclientException(e);
			}
		}

		/// <summary>
		/// Sends a string of bytes to the remote host.
		/// </summary>
		public void SendText(string text) {
			if(!rtk_pass) {
				sbx200b.a(859, typeof(Tlsclient), rtk);
				rtk_pass = true;
			}
			try {
				obj.c(text);}
			catch (sbx200m e) {
				throw new ZalreNoTlsclientException(e);
			}
		}
	}//class
}//namespace
