/*
 * Exposes an sbx200aw engine as a designer-aware component whose properties, events and methods
 * all pass through to that engine. The constructor builds the engine, handing it this instance and
 * a private lock object, then seeds its default settings. Each property forwards its get and set
 * to one engine member, wraps returned engine objects in public list or certificate types, and
 * rethrows sbx200m as a ZalreNo exception. The public Fire methods raise the events, send handler
 * exceptions to OnError and back to the engine, and copy bool[] flags back to the caller. A
 * runtime key in rtk is registered once, at construction or lazily before the first Config, Verify
 * or VerifyDetached call, as tracked by rtk_pass.
 */
using System;
using System.ComponentModel;

namespace nsoftware.ZalreNo {
	#pragma warning disable
	public class Cadesverifier : IDisposable, sbx200av, sbx200o {
		private static readonly object licenseManagerLock = new object();
		
		/// <summary>
		/// Engine that every property, event and method delegates to. It is created once in the
		/// constructor and disposed in MyDispose, and it is never replaced afterwards.
		/// </summary>
		private sbx200aw obj;
		/// <summary>
		/// Fresh lock object handed to the engine at construction. SyncRoot reads and writes the
		/// engine's own value, not this field.
		/// </summary>
		private object syncObj;

		/// <summary>
		/// Runtime license key. It may come from the constructor, the RuntimeLicense setter or a
		/// lookup in the RuntimeLicense getter. A null value means no key is known yet.
		/// </summary>
		private string rtk;
		/// <summary>
		/// Records whether the key registration step has already run. Config, Verify and
		/// VerifyDetached check it so that sbx200b.a runs at most once per instance through those
		/// paths. The RuntimeLicense setter does not change it.
		/// </summary>
		private bool rtk_pass;
		
		private static object httpCtx = null;
		
		private System.ComponentModel.License lob;
		
		private static object GetHttpContextBase() {
			return null;
		}
		
		private static object GetHttpContext() {
			try {
				return httpCtx ?? GetHttpContextBase();
			} catch {
				return null;
			}
		}

		/// <summary>
		/// The three shorter constructors all forward to the two-argument one, passing null for the
		/// container, the key, or both.
		/// </summary>
		public Cadesverifier() : this(null, null) {
		}

		public Cadesverifier(string rtk) : this(null, rtk) {
		}

		public Cadesverifier(IContainer container) : this(container, null) {
		}

		/// <summary>
		/// Main constructor, which does four things in order. It registers with an optional
		/// designer container, calls sbx200e.a(), builds and seeds the engine, and then settles the
		/// license state.
		/// </summary>
		public Cadesverifier(IContainer container, string rtk) {
			// required for Visual Designer support
			if (container != null)
				container.Add(this);
				
			sbx200e.a();

			// The engine must exist before any property or Fire method is used, because every one
			// of them dereferences obj without a null check.
			try {
				syncObj = new object();
				// The engine receives this instance and the lock object, so it is tied to this
				// component from the start.
				obj = new sbx200aw(this, syncObj);
				// These calls use the same engine members as the DataFile,
				// IgnoreChainValidationErrors, InputFile, OfflineMode, OutputFile, Profile,
				// RevocationCheck and ValidationMoment setters. They seed empty strings, false and
				// 1 as the starting values. The string literal in obj.c("") and obj.b("") selects
				// the string overloads, not the Stream ones.
				obj.c("");
				obj.v(false);
				obj.a("");
				obj.w(false);
				obj.b("");
				obj.f("");
				obj.d(1);
				obj.d("");
			}
			catch(sbx200m ex) { }
			
			
			// If sbx200q.a() returns true, the instance counts as already registered, and any rtk
			// argument is ignored and not stored. Otherwise a non-null key is stored, registered
			// once here with sbx200b.a and also passed to sbx200e.a. With a null key and a false
			// check, rtk_pass stays false, so registration is deferred to the first Config, Verify
			// or VerifyDetached call.
			if (sbx200q.a()) {
				rtk_pass = true;
				return;
			}
			else if (rtk != null) {
				this.rtk = rtk;
				sbx200b.a( 282, typeof(Cadesverifier), rtk);
				rtk_pass = true;
				sbx200e.a(rtk);
			}
		}
		
		/// <summary>
		/// Releases lob if it is set, and then the engine. The obj field is not cleared, so after
		/// disposal the properties and methods still reach the disposed engine.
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

		[Browsable(false)]
		[DefaultValue("")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Category("CAdESVerifier")]
		[Description("Runtime license key (derived automatically from the development license).")]
		public string RuntimeLicense {
			// Returns a cached non-empty key straight away. Otherwise it asks sbx200b.a for one
			// and ignores any exception from that lookup. It returns "" rather than null when no
			// key is found, so callers can treat the result as a non-null string.
			get {
				if (rtk != null && rtk.Length > 0) {
					return rtk;
				}
				try {
					int apiresult = 0;
					// apiresult is passed by ref only to satisfy the call signature; its value is
					// not examined afterwards. If the call throws, rtk keeps its previous value,
					// which may be null or "".
					this.rtk = sbx200b.a( 282, typeof(Cadesverifier), ref apiresult);
				}
				catch (System.Exception) {
				}
				// A key that was found is also passed to sbx200e.a, the same as in the constructor
				// and the setter. An empty result skips that call.
				if (!string.IsNullOrEmpty(this.rtk)) {
					sbx200e.a(this.rtk);
				}
				if (rtk != null) {
					return rtk;
				}
				return "";
			}
			// The value "-" clears the stored key and passes "" to sbx200e.a. Any other non-empty
			// value replaces the key. Null or "" is ignored, so the previous key stays; for
			// example, assigning "" after "ABC" leaves "ABC" in place. The setter does not change
			// rtk_pass.
			set {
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
		
		// Dispose
		protected virtual void Dispose(bool disposing) {
			// Only the explicit Dispose path (disposing == true) releases resources;
			// Dispose(false) does nothing here.
			if (disposing) {
				MyDispose();
			}
		}
		
		/// <summary>
		/// Standard dispose pattern. It releases the managed resources and then tells the GC to
		/// skip finalization of this instance.
		/// </summary>
		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		
		[Description("Allows to work with underlying SBB component.")]
		public event OnSupercoreInterceptHandler OnSupercoreIntercept;
		public delegate void OnSupercoreInterceptHandler(object sender, CadesverifierSupercoreInterceptEventArgs e);
		
		[Description("Reports the completion of a certificate chain validation.")]
		public event OnChainValidatedHandler OnChainValidated;
		public delegate void OnChainValidatedHandler(object sender, CadesverifierChainValidatedEventArgs e);
		
		[Description("Signifies the start of countersignature validation.")]
		public event OnCountersignatureFoundHandler OnCountersignatureFound;
		public delegate void OnCountersignatureFoundHandler(object sender, CadesverifierCountersignatureFoundEventArgs e);
		
		[Description("Reports the completion of countersignature validation.")]
		public event OnCountersignatureValidatedHandler OnCountersignatureValidated;
		public delegate void OnCountersignatureValidatedHandler(object sender, CadesverifierCountersignatureValidatedEventArgs e);
		
		[Description("Information about errors during CAdES verification.")]
		public event OnErrorHandler OnError;
		public delegate void OnErrorHandler(object sender, CadesverifierErrorEventArgs e);
		
		[Description("This event notifies the application about an underlying control flow event.")]
		public event OnNotificationHandler OnNotification;
		public delegate void OnNotificationHandler(object sender, CadesverifierNotificationEventArgs e);
		
		[Description("Signifies the start of signature validation.")]
		public event OnSignatureFoundHandler OnSignatureFound;
		public delegate void OnSignatureFoundHandler(object sender, CadesverifierSignatureFoundEventArgs e);
		
		[Description("Marks the completion of the signature validation routine.")]
		public event OnSignatureValidatedHandler OnSignatureValidated;
		public delegate void OnSignatureValidatedHandler(object sender, CadesverifierSignatureValidatedEventArgs e);
		
		[Description("Signifies the start of a timestamp validation routine.")]
		public event OnTimestampFoundHandler OnTimestampFound;
		public delegate void OnTimestampFoundHandler(object sender, CadesverifierTimestampFoundEventArgs e);
		
		[Description("Reports the completion of the timestamp validation routine.")]
		public event OnTimestampValidatedHandler OnTimestampValidated;
		public delegate void OnTimestampValidatedHandler(object sender, CadesverifierTimestampValidatedEventArgs e);
		
		[Description("This event is fired upon receipt of the TLS server's certificate, allowing the user to control its acceptance.")]
		public event OnTLSCertValidateHandler OnTLSCertValidate;
		public delegate void OnTLSCertValidateHandler(object sender, CadesverifierTLSCertValidateEventArgs e);
		
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Description("Gets or sets an object that can be used to synchronize access to this component.")]
		public Object SyncRoot {
			// Both accessors pass straight to the engine, so the object returned is whatever the
			// engine currently holds. It is not necessarily the syncObj created in the
			// constructor.
			get { return obj.du(); }
			set { obj.h(value); }
		}
		
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireSupercoreIntercept(int opId, string id, Object sbbObj) {
			// With no subscribers the method returns before building event args, so no engine call
			// such as obj.l() is made. Every Fire method below begins with the same guard.
			if (OnSupercoreIntercept == null) return;
			CadesverifierSupercoreInterceptEventArgs e = new CadesverifierSupercoreInterceptEventArgs();
			
			// Each event args object gets the engine's current Charset before the handler runs.
			e.Charset = obj.l();
			e._opId = opId;
			e._id = id;
			e._obj = sbbObj;
			// An exception thrown by a handler does not leave this method. It is wrapped in an
			// sbx200m with code -1 and a message naming the event, raised as OnError if anyone
			// subscribes, and then handed to the engine through its sbx200s view. All Fire methods
			// except FireError follow this pattern.
			try {
				OnSupercoreIntercept(this, e);
			}
			catch (Exception ex) {
				sbx200m tEx = new sbx200m(ex, -1, "An unhandled error occurred in the SupercoreIntercept event handler: " + ex.Message);
				if (OnError != null) {
					// The OnError args built here take their code and text from the wrapped
					// exception, so OnError subscribers see -1 and the prefixed message.
					CadesverifierErrorEventArgs err = new CadesverifierErrorEventArgs();
					err._ErrorCode = tEx.a();
					err._Description = tEx.b();
					OnError(this, err);
				}
				((sbx200s)obj).a(tEx);
			}
		}
		
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireChainValidated(string subjectRDN, int validationResult, int validationDetails) {
			if (OnChainValidated == null) return;
			CadesverifierChainValidatedEventArgs e = new CadesverifierChainValidatedEventArgs();
			
			e.Charset = obj.l();
			e._SubjectRDN = subjectRDN;
			e._ValidationResult = validationResult;
			e._ValidationDetails = validationDetails;
			try {
				OnChainValidated(this, e);
			}
			catch (Exception ex) {
				sbx200m tEx = new sbx200m(ex, -1, "An unhandled error occurred in the ChainValidated event handler: " + ex.Message);
				if (OnError != null) {
					CadesverifierErrorEventArgs err = new CadesverifierErrorEventArgs();
					err._ErrorCode = tEx.a();
					err._Description = tEx.b();
					OnError(this, err);
				}
				((sbx200s)obj).a(tEx);
			}
		}
		
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireCountersignatureFound(string issuerRDN, Byte[] serialNumber, Byte[] subjectKeyID, bool certFound, bool[] validateSignature, bool[] validateChain) {
			if (OnCountersignatureFound == null) return;
			CadesverifierCountersignatureFoundEventArgs e = new CadesverifierCountersignatureFoundEventArgs();
			
			e.Charset = obj.l();
			e._IssuerRDN = issuerRDN;
			e._SerialNumber = serialNumber;
			e._SubjectKeyID = subjectKeyID;
			e._CertFound = certFound;
			// The handler sees the caller's current flags as its starting values and may change
			// them.
			e._ValidateSignature = validateSignature[0];
			e._ValidateChain = validateChain[0];
			try {
				OnCountersignatureFound(this, e);
			}
			catch (Exception ex) {
				sbx200m tEx = new sbx200m(ex, -1, "An unhandled error occurred in the CountersignatureFound event handler: " + ex.Message);
				if (OnError != null) {
					CadesverifierErrorEventArgs err = new CadesverifierErrorEventArgs();
					err._ErrorCode = tEx.a();
					err._Description = tEx.b();
					OnError(this, err);
				}
				((sbx200s)obj).a(tEx);
			}
			// The flags are copied back even when the handler threw. Any change it made before
			// throwing is therefore kept. If it threw before changing anything, the original
			// values are written back.
			validateSignature[0] = e._ValidateSignature;
			validateChain[0] = e._ValidateChain;
		}
		
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireCountersignatureValidated(string issuerRDN, Byte[] serialNumber, Byte[] subjectKeyID, int validationResult) {
			if (OnCountersignatureValidated == null) return;
			CadesverifierCountersignatureValidatedEventArgs e = new CadesverifierCountersignatureValidatedEventArgs();
			
			e.Charset = obj.l();
			e._IssuerRDN = issuerRDN;
			e._SerialNumber = serialNumber;
			e._SubjectKeyID = subjectKeyID;
			e._ValidationResult = validationResult;
			try {
				OnCountersignatureValidated(this, e);
			}
			catch (Exception ex) {
				sbx200m tEx = new sbx200m(ex, -1, "An unhandled error occurred in the CountersignatureValidated event handler: " + ex.Message);
				if (OnError != null) {
					CadesverifierErrorEventArgs err = new CadesverifierErrorEventArgs();
					err._ErrorCode = tEx.a();
					err._Description = tEx.b();
					OnError(this, err);
				}
				((sbx200s)obj).a(tEx);
			}
		}
		
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireError(int errorCode, string description) {
			if (OnError == null) return;
			CadesverifierErrorEventArgs e = new CadesverifierErrorEventArgs();
			
			e.Charset = obj.l();
			e._ErrorCode = errorCode;
			e._Description = description;
			try {
				OnError(this, e);
			}
			catch (Exception ex) {
				// The wrapped exception still carries code -1 and a message naming the Error
				// event.
				sbx200m tEx = new sbx200m(ex, -1, "An unhandled error occurred in the Error event handler: " + ex.Message);
				((sbx200s)obj).a(tEx);
			}
		}
		
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireNotification(string eventID, string eventParam) {
			if (OnNotification == null) return;
			CadesverifierNotificationEventArgs e = new CadesverifierNotificationEventArgs();
			
			e.Charset = obj.l();
			e._EventID = eventID;
			e._EventParam = eventParam;
			try {
				OnNotification(this, e);
			}
			catch (Exception ex) {
				sbx200m tEx = new sbx200m(ex, -1, "An unhandled error occurred in the Notification event handler: " + ex.Message);
				if (OnError != null) {
					CadesverifierErrorEventArgs err = new CadesverifierErrorEventArgs();
					err._ErrorCode = tEx.a();
					err._Description = tEx.b();
					OnError(this, err);
				}
				((sbx200s)obj).a(tEx);
			}
		}
		
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireSignatureFound(string issuerRDN, Byte[] serialNumber, Byte[] subjectKeyID, bool certFound, bool[] validateSignature, bool[] validateChain) {
			if (OnSignatureFound == null) return;
			CadesverifierSignatureFoundEventArgs e = new CadesverifierSignatureFoundEventArgs();
			
			e.Charset = obj.l();
			e._IssuerRDN = issuerRDN;
			e._SerialNumber = serialNumber;
			e._SubjectKeyID = subjectKeyID;
			e._CertFound = certFound;
			e._ValidateSignature = validateSignature[0];
			e._ValidateChain = validateChain[0];
			try {
				OnSignatureFound(this, e);
			}
			catch (Exception ex) {
				sbx200m tEx = new sbx200m(ex, -1, "An unhandled error occurred in the SignatureFound event handler: " + ex.Message);
				if (OnError != null) {
					CadesverifierErrorEventArgs err = new CadesverifierErrorEventArgs();
					err._ErrorCode = tEx.a();
					err._Description = tEx.b();
					OnError(this, err);
				}
				((sbx200s)obj).a(tEx);
			}
			// Written back unconditionally once a handler exists, including after a handler
			// exception.
			validateSignature[0] = e._ValidateSignature;
			validateChain[0] = e._ValidateChain;
		}
		
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireSignatureValidated(string issuerRDN, Byte[] serialNumber, Byte[] subjectKeyID, int validationResult) {
			if (OnSignatureValidated == null) return;
			CadesverifierSignatureValidatedEventArgs e = new CadesverifierSignatureValidatedEventArgs();
			
			e.Charset = obj.l();
			e._IssuerRDN = issuerRDN;
			e._SerialNumber = serialNumber;
			e._SubjectKeyID = subjectKeyID;
			e._ValidationResult = validationResult;
			try {
				OnSignatureValidated(this, e);
			}
			catch (Exception ex) {
				sbx200m tEx = new sbx200m(ex, -1, "An unhandled error occurred in the SignatureValidated event handler: " + ex.Message);
				if (OnError != null) {
					CadesverifierErrorEventArgs err = new CadesverifierErrorEventArgs();
					err._ErrorCode = tEx.a();
					err._Description = tEx.b();
					OnError(this, err);
				}
				((sbx200s)obj).a(tEx);
			}
		}
		
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireTimestampFound(string issuerRDN, Byte[] serialNumber, Byte[] subjectKeyID, bool certFound, bool[] validateTimestamp, bool[] validateChain) {
			if (OnTimestampFound == null) return;
			CadesverifierTimestampFoundEventArgs e = new CadesverifierTimestampFoundEventArgs();
			
			e.Charset = obj.l();
			e._IssuerRDN = issuerRDN;
			e._SerialNumber = serialNumber;
			e._SubjectKeyID = subjectKeyID;
			e._CertFound = certFound;
			e._ValidateTimestamp = validateTimestamp[0];
			e._ValidateChain = validateChain[0];
			try {
				OnTimestampFound(this, e);
			}
			catch (Exception ex) {
				sbx200m tEx = new sbx200m(ex, -1, "An unhandled error occurred in the TimestampFound event handler: " + ex.Message);
				if (OnError != null) {
					CadesverifierErrorEventArgs err = new CadesverifierErrorEventArgs();
					err._ErrorCode = tEx.a();
					err._Description = tEx.b();
					OnError(this, err);
				}
				((sbx200s)obj).a(tEx);
			}
			// Copied back even when the handler threw, as in the other Found events.
			validateTimestamp[0] = e._ValidateTimestamp;
			validateChain[0] = e._ValidateChain;
		}
		
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireTimestampValidated(string issuerRDN, Byte[] serialNumber, Byte[] subjectKeyID, string time, int validationResult, int chainValidationResult, int chainValidationDetails) {
			if (OnTimestampValidated == null) return;
			CadesverifierTimestampValidatedEventArgs e = new CadesverifierTimestampValidatedEventArgs();
			
			e.Charset = obj.l();
			e._IssuerRDN = issuerRDN;
			e._SerialNumber = serialNumber;
			e._SubjectKeyID = subjectKeyID;
			e._Time = time;
			e._ValidationResult = validationResult;
			e._ChainValidationResult = chainValidationResult;
			e._ChainValidationDetails = chainValidationDetails;
			try {
				OnTimestampValidated(this, e);
			}
			catch (Exception ex) {
				sbx200m tEx = new sbx200m(ex, -1, "An unhandled error occurred in the TimestampValidated event handler: " + ex.Message);
				if (OnError != null) {
					CadesverifierErrorEventArgs err = new CadesverifierErrorEventArgs();
					err._ErrorCode = tEx.a();
					err._Description = tEx.b();
					OnError(this, err);
				}
				((sbx200s)obj).a(tEx);
			}
		}
		
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireTLSCertValidate(string serverHostname, string serverIP, bool[] accept) {
			if (OnTLSCertValidate == null) return;
			CadesverifierTLSCertValidateEventArgs e = new CadesverifierTLSCertValidateEventArgs();
			
			e.Charset = obj.l();
			e._ServerHostname = serverHostname;
			e._ServerIP = serverIP;
			e._Accept = accept[0];
			try {
				OnTLSCertValidate(this, e);
			}
			catch (Exception ex) {
				sbx200m tEx = new sbx200m(ex, -1, "An unhandled error occurred in the TLSCertValidate event handler: " + ex.Message);
				if (OnError != null) {
					CadesverifierErrorEventArgs err = new CadesverifierErrorEventArgs();
					err._ErrorCode = tEx.a();
					err._Description = tEx.b();
					OnError(this, err);
				}
				((sbx200s)obj).a(tEx);
			}
			accept[0] = e._Accept;
		}
		
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Category("CAdESVerifier")]
		[Description("The certificates that must be rejected as trust anchors.")]
		public CertificateList BlockedCertificates {
			// A null engine list yields null; otherwise a new CertificateList wrapper is built on
			// each get. Lists with a setter pass false as the second wrapper argument, and
			// read-only lists pass true.
			get {
				try {
					sbx200t ret = obj.b6();
					return (ret == null) ? null : new CertificateList(ret, false, 0);
				}
				catch(sbx200m ex) { throw new ZalreNoException(ex); }
			}
			set {
				try {
					// The setter unwraps the wrapper's underlying engine object and casts it to
					// sbx200t. Assigning null passes null to the engine. The same unwrap pattern
					// is used by KnownCertificates, TLSClientChain and TrustedCertificates.
					obj.e(value == null ? null : ((sbx200t) value.GetUnderlyingObject()));
				}
				catch(sbx200m ex) { throw new ZalreNoException(ex); }
			}
		}

		
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Category("CAdESVerifier")]
		[Description("A collection of certificates included in the electronic signature.")]
		public CertificateList Certificates {
			// Get-only. Each read builds a new CertificateList over the engine's list with true as
			// the second argument, or returns null when the engine has none.
			get {
				try {
					sbx200t ret = obj.ad();
					return (ret == null) ? null : new CertificateList(ret, true, 0);
				}
				catch(sbx200m ex) { throw new ZalreNoException(ex); }
			}
		}
		
		[Description("The certificate that was used to countersign the signature.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Category("CAdESVerifier")]
		[ReadOnly(true)]
		public Certificate CountersigningCertificate {
			// Returns a new Certificate wrapper on each read, or null. Engine errors here become
			// ZalreNoCadesverifierException, while the list properties throw ZalreNoException.
			get {
				try {
					sbx200v ret = obj.aq();
					return (ret == null) ? null : new Certificate(ret);
				}
				catch(sbx200m ex) { throw new ZalreNoCadesverifierException(ex); }
			}
		}
		
		/// <summary>
		/// The designer's ShouldSerialize naming convention keeps this read-only value out of
		/// generated designer code. The same applies to the other ShouldSerialize methods returning
		/// false.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeCountersigningCertificate() {
			return false;
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Category("CAdESVerifier")]
		[Description("A collection of certificate revocation lists embedded into the signature by the signer.")]
		public CRLList CRLs {
			// Read-only CRL list, wrapped with true as the second argument and rebuilt on each
			// read.
			get {
				try {
					sbx200ab ret = obj.ag();
					return (ret == null) ? null : new CRLList(ret, true, 0);
				}
				catch(sbx200m ex) { throw new ZalreNoException(ex); }
			}
		}
		
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Browsable(false)]
		[Category("CAdESVerifier")]
		[Description("Additional certificates for chain validation.")]
		public CertificateList KnownCertificates {
			// Settable counterpart of Certificates, wrapped with false as the second argument.
			get {
				try {
					sbx200t ret = obj.b5();
					return (ret == null) ? null : new CertificateList(ret, false, 0);
				}
				catch(sbx200m ex) { throw new ZalreNoException(ex); }
			}
			set {
				try {
					obj.d(value == null ? null : ((sbx200t) value.GetUnderlyingObject()));
				}
				catch(sbx200m ex) { throw new ZalreNoException(ex); }
			}
		}
		
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Category("CAdESVerifier")]
		[Description("Additional CRLs for chain validation.")]
		public CRLList KnownCRLs {
			get {
				try {
					sbx200ab ret = obj.b7();
					return (ret == null) ? null : new CRLList(ret, false, 0);
				}
				catch(sbx200m ex) { throw new ZalreNoException(ex); }
			}
			set {
				// The engine is accessed through its sbx200at view to reach the a(...) overload
				// that takes an sbx200ab. KnownOCSPs does the same with sbx200ac.
				try {
					((sbx200at) obj).a(value == null ? null : ((sbx200ab) value.GetUnderlyingObject()));
				}
				catch(sbx200m ex) { throw new ZalreNoException(ex); }
			}
		}
		
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Category("CAdESVerifier")]
		[Description("Additional OCSP responses for chain validation.")]
		public OCSPResponseList KnownOCSPs {
			get {
				try {
					sbx200ac ret = obj.b8();
					return (ret == null) ? null : new OCSPResponseList(ret, false, 0);
				}
				catch(sbx200m ex) { throw new ZalreNoException(ex); }
			}
			set {
				// Same sbx200at route as KnownCRLs, with the OCSP list type deciding the overload.
				try {
					((sbx200at) obj).a(value == null ? null : ((sbx200ac) value.GetUnderlyingObject()));
				}
				catch(sbx200m ex) { throw new ZalreNoException(ex); }
			}
		}
		
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Category("CAdESVerifier")]
		[Description("A collection of OCSP responses embedded into the signature.")]
		public OCSPResponseList OCSPs {
			// Read-only OCSP list, wrapped with true as the second argument.
			get {
				try {
					sbx200ac ret = obj.an();
					return (ret == null) ? null : new OCSPResponseList(ret, true, 0);
				}
				catch(sbx200m ex) { throw new ZalreNoException(ex); }
			}
		}
		
		[Browsable(true)]
		[ReadOnly(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Category("CAdESVerifier")]
		[Description("The proxy server settings.")]
		public ProxySettings Proxy {
			// Returns a new ProxySettings wrapper over the engine's settings object on each read.
			// The property itself has no setter, so changes go through the wrapper.
			get {
				try {
					sbx200ad ret = obj.cd();
					return (ret == null) ? null : new ProxySettings(ret);
				}
				catch(sbx200m ex) { throw new ZalreNoCadesverifierException(ex); }
			}
		}
		
		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeProxy() {
			return false;
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Category("CAdESVerifier")]
		[Description("Custom signature attributes that are covered by the electronic signature.")]
		public SignatureAttributeList SignedAttributes {
			// Read-only attribute list, wrapped with true as the second argument and rebuilt on
			// each read. UnsignedAttributes follows the same pattern.
			get {
				try {
					sbx200au ret = obj.@as();
					return (ret == null) ? null : new SignatureAttributeList(ret, true, 0);
				}
				catch(sbx200m ex) { throw new ZalreNoException(ex); }
			}
		}
		
		[Description("The certificate that was used to create the signature.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Category("CAdESVerifier")]
		[ReadOnly(true)]
		public Certificate SigningCertificate {
			// Returns a new Certificate wrapper on each read, or null when the engine has none.
			get {
				try {
					sbx200v ret = obj.ao();
					return (ret == null) ? null : new Certificate(ret);
				}
				catch(sbx200m ex) { throw new ZalreNoCadesverifierException(ex); }
			}
		}
		
		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeSigningCertificate() {
			return false;
		}

		[ReadOnly(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Browsable(true)]
		[Category("CAdESVerifier")]
		[Description("Manages network connection settings.")]
		public SocketSettings SocketSettings {
			// The returned wrapper is the only way to change socket settings, since there is no
			// setter. TLSSettings works the same way.
			get {
				try {
					sbx200ae ret = obj.ce();
					return (ret == null) ? null : new SocketSettings(ret);
				}
				catch(sbx200m ex) { throw new ZalreNoCadesverifierException(ex); }
			}
		}
		
		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeSocketSettings() {
			return false;
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Category("CAdESVerifier")]
		[ReadOnly(true)]
		[Description("Contains the timestamp which is being validated.")]
		public TimestampInfo Timestamp {
			// Wraps the engine's sbx200ak object in a new TimestampInfo on each read, or returns
			// null.
			get {
				try {
					sbx200ak ret = obj.r();
					return (ret == null) ? null : new TimestampInfo(ret);
				}
				catch(sbx200m ex) { throw new ZalreNoCadesverifierException(ex); }
			}
		}
		
		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeTimestamp() {
			return false;
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Category("CAdESVerifier")]
		[Description("The TLS client certificate chain.")]
		public CertificateList TLSClientChain {
			// Settable list, wrapped with false as the second argument; the setter unwraps it back
			// to sbx200t.
			get {
				try {
					sbx200t ret = obj.cg();
					return (ret == null) ? null : new CertificateList(ret, false, 0);
				}
				catch(sbx200m ex) { throw new ZalreNoException(ex); }
			}
			set {
				try {
					obj.f(value == null ? null : ((sbx200t) value.GetUnderlyingObject()));
				}
				catch(sbx200m ex) { throw new ZalreNoException(ex); }
			}
		}
		
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Category("CAdESVerifier")]
		[Description("The TLS server's certificate chain.")]
		public CertificateList TLSServerChain {
			// Get-only list, wrapped with true as the second argument.
			get {
				try {
					sbx200t ret = obj.ch();
					return (ret == null) ? null : new CertificateList(ret, true, 0);
				}
				catch(sbx200m ex) { throw new ZalreNoException(ex); }
			}
		}
		
		[ReadOnly(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Browsable(true)]
		[Category("CAdESVerifier")]
		[Description("Manages TLS layer settings.")]
		public TLSSettings TLSSettings {
			get {
				try {
					sbx200af ret = obj.cf();
					return (ret == null) ? null : new TLSSettings(ret);
				}
				catch(sbx200m ex) { throw new ZalreNoCadesverifierException(ex); }
			}
		}
		
		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeTLSSettings() {
			return false;
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Browsable(false)]
		[Category("CAdESVerifier")]
		[Description("A list of trusted certificates for chain validation.")]
		public CertificateList TrustedCertificates {
			// Settable list; null clears it on the engine side by passing null.
			get {
				try {
					sbx200t ret = obj.b4();
					return (ret == null) ? null : new CertificateList(ret, false, 0);
				}
				catch(sbx200m ex) { throw new ZalreNoException(ex); }
			}
			set {
				try {
					obj.c(value == null ? null : ((sbx200t) value.GetUnderlyingObject()));
				}
				catch(sbx200m ex) { throw new ZalreNoException(ex); }
			}
		}
		
		[ReadOnly(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Category("CAdESVerifier")]
		[Description("The certificate of the Time Stamping Authority.")]
		public Certificate TSACertificate {
			// Returns a new Certificate wrapper on each read, or null.
			get {
				try {
					sbx200v ret = obj.ap();
					return (ret == null) ? null : new Certificate(ret);
				}
				catch(sbx200m ex) { throw new ZalreNoCadesverifierException(ex); }
			}
		}
		
		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeTSACertificate() {
			return false;
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Category("CAdESVerifier")]
		[Description("Custom unsigned attributes included in the electronic signature.")]
		public SignatureAttributeList UnsignedAttributes {
			get {
				try {
					sbx200au ret = obj.at();
					return (ret == null) ? null : new SignatureAttributeList(ret, true, 0);
				}
				catch(sbx200m ex) { throw new ZalreNoException(ex); }
			}
		}
		
		[Browsable(false)]
		[DefaultValue(false)]
		[ReadOnly(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Category("CAdESVerifier")]
		[Description("The cumulative validity of all signatures.")]
		public bool AllSignaturesValid {
			// Plain pass-through of the engine's boolean, with engine errors rethrown as
			// ZalreNoCadesverifierException. The scalar properties below use the same pattern.
			get {
				try {
					return obj.v();
				}
				catch(sbx200m ex) { throw new ZalreNoCadesverifierException(ex); }
			}
		}
		
		[Browsable(false)]
		[ReadOnly(true)]
		[DefaultValue(0)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Category("CAdESVerifier")]
		[Description("The details of a certificate chain validation outcome.")]
		public int ChainValidationDetails {
			get {
				try {
					return obj.cc();
				}
				catch(sbx200m ex) { throw new ZalreNoCadesverifierException(ex); }
			}
		}
		
		[Browsable(false)]
		[ReadOnly(true)]
		[DefaultValue(CadesverifierChainValidationResults.cvtValid)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Category("CAdESVerifier")]
		[Description("The general outcome of a certificate chain validation routine. Use ChainValidationDetails to get information about the reasons that contributed to the validation result.")]
		public CadesverifierChainValidationResults ChainValidationResult {
			get {
				try {
					// The engine's integer is cast to the enum without a range check. A value with
					// no matching enum member still comes through as that number. Level,
					// Qualified, RevocationCheck and SignatureValidationResult cast the same way.
					return (CadesverifierChainValidationResults) obj.cb();
				}
				catch(sbx200m ex) { throw new ZalreNoCadesverifierException(ex); }
			}
		}
		
		[ReadOnly(true)]
		[DefaultValue("")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Category("CAdESVerifier")]
		[Description("Returns a signature's claimed signing time.")]
		public string ClaimedSigningTime {
			get {
				try {
					return obj.w();
				}
				catch(sbx200m ex) { throw new ZalreNoCadesverifierException(ex); }
			}
		}
		
		[Browsable(false)]
		[ReadOnly(true)]
		[DefaultValue(0)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Category("CAdESVerifier")]
		[Description("Returns compatibility errors encountered during validation.")]
		public int CompatibilityErrors {
			get {
				try {
					return obj.ay();
				}
				catch(sbx200m ex) { throw new ZalreNoCadesverifierException(ex); }
			}
		}
		
		[Browsable(false)]
		[ReadOnly(true)]
		[DefaultValue("")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Category("CAdESVerifier")]
		[Description("Returns the signed message's content type.")]
		public string ContentType {
			get {
				try {
					return obj.t();
				}
				catch(sbx200m ex) { throw new ZalreNoCadesverifierException(ex); }
			}
		}
		
		[Browsable(false)]
		[ReadOnly(true)]
		[DefaultValue(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Category("CAdESVerifier")]
		[Description("Indicates if the signature is countersigned.")]
		public bool Countersigned {
			get {
				try {
					return obj.s();
				}
				catch(sbx200m ex) { throw new ZalreNoCadesverifierException(ex); }
			}
		}
		

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Category("CAdESVerifier")]
		[Description("Use this property to pass the signed data to component in the byte array form.")]
		public byte[] DataBytes {
			// The getter returns whatever array the engine holds. The setter passes a clone, so
			// later changes to the caller's array do not reach the engine. Null is passed through
			// as null.
			get {
				try {
					return obj.o();
				}
				catch(sbx200m ex) { throw new ZalreNoCadesverifierException(ex); }
			}
			set {
				try {
					obj.b(value == null ? null : (byte[]) value.Clone());
				}
				catch(sbx200m ex) { throw new ZalreNoCadesverifierException(ex); }
			}
		}
		
		[Browsable(true)]
		[DefaultValue("")]
		[Category("CAdESVerifier")]
		[Description("A path to the file containing the originally signed data.")]
		public string DataFile {
			// DataFile and DataStream use overloads of the same engine setter, c(string) and
			// c(Stream). InputFile/InputStream and OutputFile/OutputStream pair up the same way
			// with a(...) and b(...).
			get {
				try {
					return obj.d();
				}
				catch(sbx200m ex) { throw new ZalreNoCadesverifierException(ex); }
			}
			set {
				try {
					obj.c(value);
				}
				catch(sbx200m ex) { throw new ZalreNoCadesverifierException(ex); }
			}
		}
		
		[Browsable(false)]
		[DefaultValue(null)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Category("CAdESVerifier")]
		[Description("A stream containing the originally signed data.")]
		public System.IO.Stream DataStream {
			get {
				try {
					return obj.i();
				}
				catch(sbx200m ex) { throw new ZalreNoCadesverifierException(ex); }
			}
			set {
				try {
					obj.c(value);
				}
				catch(sbx200m ex) { throw new ZalreNoCadesverifierException(ex); }
			}
		}
		
		[Browsable(false)]
		[ReadOnly(true)]
		[DefaultValue("")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Category("CAdESVerifier")]
		[Description("Returns the hash algorithm that was used to calculate the signature.")]
		public string HashAlgorithm {
			get {
				try {
					return obj.ab();
				}
				catch(sbx200m ex) { throw new ZalreNoCadesverifierException(ex); }
			}
		}
		
		[Browsable(true)]
		[DefaultValue(false)]
		[Category("CAdESVerifier")]
		[Description("Makes the component tolerant to chain validation errors.")]
		public bool IgnoreChainValidationErrors {
			get {
				try {
					return obj.b2();
				}
				catch(sbx200m ex) { throw new ZalreNoCadesverifierException(ex); }
			}
			set {
				try {
					obj.v(value);
				}
				catch(sbx200m ex) { throw new ZalreNoCadesverifierException(ex); }
			}
		}
		
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Category("CAdESVerifier")]
		[Description("Use this property to pass the input to component in the byte array form.")]
		public byte[] InputBytes {
			// Same copy-on-set rule as DataBytes: the setter clones the array, and the getter
			// returns the engine's array as is.
			get {
				try {
					return obj.m();
				}
				catch(sbx200m ex) { throw new ZalreNoCadesverifierException(ex); }
			}
			set {
				try {
					obj.a(value == null ? null : (byte[]) value.Clone());
				}
				catch(sbx200m ex) { throw new ZalreNoCadesverifierException(ex); }
			}
		}
		
		[Browsable(true)]
		[DefaultValue("")]
		[Category("CAdESVerifier")]
		[Description("A path to the file containing the signature blob.")]
		public string InputFile {
			get {
				try {
					return obj.b();
				}
				catch(sbx200m ex) { throw new ZalreNoCadesverifierException(ex); }
			}
			set {
				try {
					obj.a(value);
				}
				catch(sbx200m ex) { throw new ZalreNoCadesverifierException(ex); }
			}
		}
		
		[Browsable(false)]
		[DefaultValue(null)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Category("CAdESVerifier")]
		[Description("A stream containing the signature blob.")]
		public System.IO.Stream InputStream {
			get {
				try {
					return obj.e();
				}
				catch(sbx200m ex) { throw new ZalreNoCadesverifierException(ex); }
			}
			set {
				try {
					obj.a(value);
				}
				catch(sbx200m ex) { throw new ZalreNoCadesverifierException(ex); }
			}
		}
		
		[Browsable(false)]
		[ReadOnly(true)]
		[DefaultValue("")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Category("CAdESVerifier")]
		[Description("Indicates the most recent archival time of an archived signature.")]
		public string LastArchivalTime {
			get {
				try {
					return obj.a6();
				}
				catch(sbx200m ex) { throw new ZalreNoCadesverifierException(ex); }
			}
		}
		
		[Browsable(false)]
		[ReadOnly(true)]
		[DefaultValue(CadesverifierLevels.cslUnknown)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Category("CAdESVerifier")]
		[Description("Returns the CAdES signature level.")]
		public CadesverifierLevels Level {
			get {
				try {
					return (CadesverifierLevels) obj.au();
				}
				catch(sbx200m ex) { throw new ZalreNoCadesverifierException(ex); }
			}
		}
		
		[Browsable(false)]
		[ReadOnly(true)]
		[DefaultValue("")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Category("CAdESVerifier")]
		[Description("The binary of the signature's message digest.")]
		public string MessageDigest {
			get {
				try {
					return obj.aa();
				}
				catch(sbx200m ex) { throw new ZalreNoCadesverifierException(ex); }
			}
		}
		
		[Browsable(true)]
		[DefaultValue(false)]
		[Category("CAdESVerifier")]
		[Description("Switches the component to the offline mode.")]
		public bool OfflineMode {
			get {
				try {
					return obj.b3();
				}
				catch(sbx200m ex) { throw new ZalreNoCadesverifierException(ex); }
			}
			set {
				try {
					obj.w(value);
				}
				catch(sbx200m ex) { throw new ZalreNoCadesverifierException(ex); }
			}
		}
		
		[Browsable(false)]
		[ReadOnly(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Category("CAdESVerifier")]
		[Description("Use this property to read the output the component object has produced.")]
		public byte[] OutputBytes {
			// Read-only; it exposes the engine's output array without cloning it.
			get {
				try {
					return obj.n();
				}
				catch(sbx200m ex) { throw new ZalreNoCadesverifierException(ex); }
			}
		}
		
		[Browsable(true)]
		[DefaultValue("")]
		[Category("CAdESVerifier")]
		[Description("A path to the file to write the extracted data to.")]
		public string OutputFile {
			get {
				try {
					return obj.c();
				}
				catch(sbx200m ex) { throw new ZalreNoCadesverifierException(ex); }
			}
			set {
				try {
					obj.b(value);
				}
				catch(sbx200m ex) { throw new ZalreNoCadesverifierException(ex); }
			}
		}
		
		[Browsable(false)]
		[DefaultValue(null)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Category("CAdESVerifier")]
		[Description("A stream where the verified and extracted data should be saved.")]
		public System.IO.Stream OutputStream {
			get {
				try {
					return obj.g();
				}
				catch(sbx200m ex) { throw new ZalreNoCadesverifierException(ex); }
			}
			set {
				try {
					obj.b(value);
				}
				catch(sbx200m ex) { throw new ZalreNoCadesverifierException(ex); }
			}
		}
		
		[Browsable(false)]
		[ReadOnly(true)]
		[DefaultValue("")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Category("CAdESVerifier")]
		[Description("The signature policy hash value.")]
		public string PolicyHash {
			get {
				try {
					return obj.ba();
				}
				catch(sbx200m ex) { throw new ZalreNoCadesverifierException(ex); }
			}
		}
		
		[Browsable(false)]
		[ReadOnly(true)]
		[DefaultValue("")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Category("CAdESVerifier")]
		[Description("The policy ID that was included into the signature.")]
		public string PolicyID {
			get {
				try {
					return obj.a8();
				}
				catch(sbx200m ex) { throw new ZalreNoCadesverifierException(ex); }
			}
		}
		
		[Browsable(false)]
		[ReadOnly(true)]
		[DefaultValue("")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Category("CAdESVerifier")]
		[Description("The signature policy URI that was included in the signature.")]
		public string PolicyURI {
			get {
				try {
					return obj.bb();
				}
				catch(sbx200m ex) { throw new ZalreNoCadesverifierException(ex); }
			}
		}
		
		[Browsable(true)]
		[DefaultValue("")]
		[Category("CAdESVerifier")]
		[Description("Specifies a pre-defined profile to apply when creating the signature.")]
		public string Profile {
			get {
				try {
					return obj.bd();
				}
				catch(sbx200m ex) { throw new ZalreNoCadesverifierException(ex); }
			}
			set {
				try {
					obj.f(value);
				}
				catch(sbx200m ex) { throw new ZalreNoCadesverifierException(ex); }
			}
		}
		
		[Browsable(false)]
		[ReadOnly(true)]
		[DefaultValue("")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Category("CAdESVerifier")]
		[Description("Returns the public key algorithm that was used to create the signature.")]
		public string PublicKeyAlgorithm {
			get {
				try {
					return obj.p();
				}
				catch(sbx200m ex) { throw new ZalreNoCadesverifierException(ex); }
			}
		}
		
		[Browsable(false)]
		[ReadOnly(true)]
		[DefaultValue(CadesverifierQualifieds.sqsUnknown)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Category("CAdESVerifier")]
		[Description("Indicates a qualified electronic signature.")]
		public CadesverifierQualifieds Qualified {
			get {
				try {
					return (CadesverifierQualifieds) obj.a7();
				}
				catch(sbx200m ex) { throw new ZalreNoCadesverifierException(ex); }
			}
		}
		
		[Browsable(true)]
		[DefaultValue(CadesverifierRevocationChecks.crcAuto)]
		[Category("CAdESVerifier")]
		[Description("Specifies the kind(s) of revocation check to perform.")]
		public CadesverifierRevocationChecks RevocationCheck {
			get {
				try {
					return (CadesverifierRevocationChecks) obj.b1();
				}
				catch(sbx200m ex) { throw new ZalreNoCadesverifierException(ex); }
			}
			// The enum is cast to int for the engine, so any int stored in the enum passes through
			// unchecked.
			set {
				try {
					obj.d((int) value);
				}
				catch(sbx200m ex) { throw new ZalreNoCadesverifierException(ex); }
			}
		}
		
		[Browsable(false)]
		[ReadOnly(true)]
		[DefaultValue(CadesverifierSignatureValidationResults.svtValid)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Category("CAdESVerifier")]
		[Description("The signature validation result.")]
		public CadesverifierSignatureValidationResults SignatureValidationResult {
			get {
				try {
					return (CadesverifierSignatureValidationResults) obj.u();
				}
				catch(sbx200m ex) { throw new ZalreNoCadesverifierException(ex); }
			}
		}
		
		[Browsable(false)]
		[ReadOnly(true)]
		[DefaultValue(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Category("CAdESVerifier")]
		[Description("Indicates whether or not the signature is timestamped.")]
		public bool Timestamped {
			get {
				try {
					return obj.q();
				}
				catch(sbx200m ex) { throw new ZalreNoCadesverifierException(ex); }
			}
		}
		
		[Browsable(false)]
		[ReadOnly(true)]
		[DefaultValue("")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Category("CAdESVerifier")]
		[Description("Contains the certified signing time.")]
		public string ValidatedSigningTime {
			get {
				try {
					return obj.x();
				}
				catch(sbx200m ex) { throw new ZalreNoCadesverifierException(ex); }
			}
		}
		
		[Browsable(false)]
		[ReadOnly(true)]
		[DefaultValue("")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Category("CAdESVerifier")]
		[Description("Contains the complete log of the certificate validation routine.")]
		public string ValidationLog {
			get {
				try {
					return obj.ca();
				}
				catch(sbx200m ex) { throw new ZalreNoCadesverifierException(ex); }
			}
		}
		
		[Browsable(true)]
		[DefaultValue("")]
		[Category("CAdESVerifier")]
		[Description("The time point at which signature validity is to be established.")]
		public string ValidationMoment {
			get {
				try {
					return obj.av();
				}
				catch(sbx200m ex) { throw new ZalreNoCadesverifierException(ex); }
			}
			set {
				try {
					obj.d(value);
				}
				catch(sbx200m ex) { throw new ZalreNoCadesverifierException(ex); }
			}
		}
		
		/// <summary>
		/// Runs the deferred key registration first if the constructor did not do it. "NodeID" is
		/// matched by exact, case-sensitive comparison and answered by sbx200c.a() without calling
		/// the engine. Every other string goes to the engine, and engine errors are rethrown as
		/// ZalreNoCadesverifierException.
		/// </summary>
		public string Config(string configurationString) {
			if (!rtk_pass) {
				sbx200b.a( 282, typeof(Cadesverifier), rtk);
				rtk_pass = true;
			}
			if (configurationString == "NodeID")
				return sbx200c.a();
			try {
				return obj.bn(configurationString);
			}
			catch(sbx200m ex) { throw new ZalreNoCadesverifierException(ex); }
		}
		
		/// <summary>
		/// Registers the runtime key on first use if needed, then runs the engine's bf() operation.
		/// Engine exceptions are rethrown as ZalreNoCadesverifierException; event handler
		/// exceptions raised during the run are handled inside the Fire methods.
		/// </summary>
		public void Verify() {
			if (!rtk_pass) {
				sbx200b.a( 282, typeof(Cadesverifier), rtk);
				rtk_pass = true;
			}
			try {
				obj.bf();
			}
			catch(sbx200m ex) { throw new ZalreNoCadesverifierException(ex); }
		}
		
		/// <summary>
		/// Same preamble and exception mapping as Verify, but it runs the engine's bg() operation
		/// instead.
		/// </summary>
		public void VerifyDetached() {
			if (!rtk_pass) {
				sbx200b.a( 282, typeof(Cadesverifier), rtk);
				rtk_pass = true;
			}
			try {
				obj.bg();
			}
			catch(sbx200m ex) { throw new ZalreNoCadesverifierException(ex); }
		}
	}
	#pragma warning restore
}
