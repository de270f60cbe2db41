/*
 * Provides an Authenticode signature verification component whose properties, events and methods
 * forward to one wrapped sbx200ao instance built in the constructor. Callers supply input through
 * InputFile, InputBytes or InputStream, along with certificate, CRL and OCSP lists and validation
 * settings, then call Verify. Result properties such as Signed, AllSignaturesValid and
 * ChainValidationResult read from the wrapped object on each access. The wrapped object receives
 * this instance when it is built. The public Fire methods raise the events: each fills an event
 * args class from the bottom of the file, calls the subscribed handler and copies any flags the
 * handler may change back into single-element arrays. A license step, tracked by rtk_pass, runs in
 * the constructor or otherwise on the first Config or Verify call.
 */
using System;
using System.ComponentModel;
using nsoftware.ZalreNo;

namespace nsoftware.ZalreNo {
	/// <summary>
	/// Keeps only license state, the sync object and the event delegates itself. All other state
	/// sits in the wrapped object, so a new member follows the same pattern: forward to obj and
	/// convert sbx200m into one of the two ZalreNo exception types.
	/// </summary>
	public class Authenticodeverifier : IDisposable, sbx200an, sbx200o {

		private static readonly object licenseManagerLock = new object();
		private static object httpCtx = null;
		private static object GetHttpContextBase() {
			return null;
		}
		private static object GetHttpContext() {
			try {
				if (httpCtx != null)
					return httpCtx;
				return GetHttpContextBase();
			} catch {
				return null;
			}
		}
		/// <summary>
		/// The single wrapped instance that every property, Config and Verify forward to. It is
		/// created in the constructor and never reassigned in this class, and it is released in
		/// MyDispose.
		/// </summary>
		private sbx200ao obj;
		/// <summary>
		/// Created before obj and passed into its constructor. The SyncRoot property does not read
		/// or update this field; it goes through obj instead.
		/// </summary>
		private object syncObj;
		/// <summary>
		/// Key text taken from the constructor argument or the RuntimeLicense setter, or filled
		/// lazily by the RuntimeLicense getter. Config and Verify pass it to the deferred license
		/// call, even when it is null.
		/// </summary>
		private string rtk;
		/// <summary>
		/// Records whether the license call has already been made for this instance. Once true,
		/// Config and Verify skip the call, so it happens at most once per instance through those
		/// paths.
		/// </summary>
		private bool rtk_pass;
		private License lob;
		/// <summary>
		/// The three shorter constructors forward to the two-argument one, passing null for the
		/// missing container or key.
		/// </summary>
		public Authenticodeverifier() : this((IContainer)null, (string)null) {
		}

		public Authenticodeverifier(string rtk) : this((IContainer)null, rtk) {
		}

		public Authenticodeverifier(IContainer container) : this(container, (string)null) {
		}

		/// <summary>
		/// Registers with the container first if one is given, then builds and configures the
		/// wrapped object, then settles the license state. When a container is passed, it holds a
		/// reference to this instance.
		/// </summary>
		public Authenticodeverifier(IContainer container, string rtk) {
			if (container != null) {
				container.Add((object)this as IComponent);
			}
			sbx200e.a();
			// An sbx200m thrown while building or configuring the wrapped object is caught and
			// dropped here. Construction still completes and the license branch below still runs.
			try {
				syncObj = new object();
				// The wrapped object takes this instance and the sync object, so syncObj must
				// exist before this line.
				obj = new sbx200ao(this, syncObj);
				// These six calls use the same overloads as the IgnoreChainValidationErrors,
				// InputFile, OfflineMode, Profile, RevocationCheck and ValidationMoment setters.
				// The component therefore starts with the values that those properties'
				// DefaultValue attributes declare. Keep the two in step when a default changes.
				obj.b(false);
				obj.a("");
				obj.a(false);
				obj.c("");
				obj.a((int)AuthenticodeverifierRevocationChecks.crcAuto);
				obj.b("");
			} catch (sbx200m) {
			}
			// When sbx200q.a() returns true, the key argument is ignored and no license call is
			// made here. Setting rtk_pass also stops Config and Verify from making one later.
			if (sbx200q.a()) {
				rtk_pass = true;
				return;
			}
			// With a key, the license call runs at once, the key is stored and it is passed to
			// sbx200e.a. With neither condition met, rtk_pass stays false and the call waits for
			// the first Config or Verify.
			if (rtk != null) {
				this.rtk = rtk;
				sbx200b.a(217, typeof(Authenticodeverifier), rtk);
				rtk_pass = true;
				sbx200e.a(rtk);
				return;
			}
		}

		/// <summary>
		/// Disposes lob when it is set and clears it, so a repeated dispose skips it. Then disposes
		/// the wrapped object.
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

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
[DefaultValue("")]
 [Category("AuthenticodeVerifier")] [Browsable(false)] [Description("Runtime license key (derived automatically from the development license).")]
		public string RuntimeLicense {
			// Returns a non-empty stored key at once. Otherwise it asks sbx200b.a for a key and
			// caches any result in rtk. The second read of a successfully derived key therefore
			// takes the early return and makes no further call.
			get {
				if ((this.rtk != null) && (this.rtk.Length > 0)) {
					return this.rtk;
				}
				try {
				int rtkret = 0;
				// An exception here is swallowed and rtk keeps its previous value, so the getter
				// does not throw for a failed lookup.
				this.rtk = sbx200b.a(217, typeof(Authenticodeverifier), ref rtkret);
				}
				catch (Exception ) {
				}
				// Only a non-empty derived key is passed on to sbx200e.a. A null or empty result
				// is not forwarded.
				if (!String.IsNullOrEmpty(this.rtk)) {
					sbx200e.a(this.rtk);
				}
				// A null key is reported as an empty string, so this getter never returns null.
				if (rtk == null) {
					return "";
				}
				return rtk;
				}
			// The exact string "-" drops the stored key and passes an empty string to sbx200e.a.
			// Any other non-empty value replaces the key. Null and empty assignments are ignored,
			// so the previous key stays in place.
			set {
				if (value == "-") {
					this.rtk = null;
					sbx200e.a("");
				}
				else if ((value != null) && (value.Length > 0)) {
					this.rtk = value;
					sbx200e.a(rtk);
				}
			}
		}
		/// <summary>
		/// With disposing false, nothing is released. The whole cleanup runs only through MyDispose
		/// on the true path.
		/// </summary>
		protected virtual void Dispose(bool disposing) {
			if (disposing) {
				MyDispose();
			}
		}
		/// <summary>
		/// After Dispose(true) has done the cleanup, GC.SuppressFinalize tells the runtime not to
		/// finalize this instance.
		/// </summary>
		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		/// <summary>
		/// Each event has its own delegate type and is raised from the Fire method with the
		/// matching name. OnError is also raised from the catch blocks of every Fire method except
		/// FireError when their handler throws.
		/// </summary>
		public delegate void OnErrorHandler(object sender, AuthenticodeverifierErrorEventArgs e);
		[Description("Information about errors during ASiC signature verification.")]
		public event OnErrorHandler OnError;
		public delegate void OnNotificationHandler(object sender, AuthenticodeverifierNotificationEventArgs e);
		[Description("This event notifies the application about an underlying control flow event.")]
		public event OnNotificationHandler OnNotification;
		public delegate void OnSupercoreInterceptHandler(object sender, AuthenticodeverifierSupercoreInterceptEventArgs e);
		[Description("Allows to work with underlying SBB component.")]
		public event OnSupercoreInterceptHandler OnSupercoreIntercept;
		public delegate void OnChainValidatedHandler(object sender, AuthenticodeverifierChainValidatedEventArgs e);
		[Description("Reports the completion of a certificate chain validation.")]
		public event OnChainValidatedHandler OnChainValidated;
		public delegate void OnSignatureFoundHandler(object sender, AuthenticodeverifierSignatureFoundEventArgs e);
		[Description("Signifies the start of signature validation.")]
		public event OnSignatureFoundHandler OnSignatureFound;
		public delegate void OnSignatureValidatedHandler(object sender, AuthenticodeverifierSignatureValidatedEventArgs e);
		[Description("Marks the completion of the signature validation routine.")]
		public event OnSignatureValidatedHandler OnSignatureValidated;
		public delegate void OnTimestampFoundHandler(object sender, AuthenticodeverifierTimestampFoundEventArgs e);
		[Description("Signifies the start of a timestamp validation routine.")]
		public event OnTimestampFoundHandler OnTimestampFound;
		public delegate void OnTimestampValidatedHandler(object sender, AuthenticodeverifierTimestampValidatedEventArgs e);
		[Description("Reports the completion of the timestamp validation routine.")]
		public event OnTimestampValidatedHandler OnTimestampValidated;
		public delegate void OnTLSCertValidateHandler(object sender, AuthenticodeverifierTLSCertValidateEventArgs e);
		[Description("This event is fired upon receipt of the TLS server's certificate, allowing the user to control its acceptance.")]
		public event OnTLSCertValidateHandler OnTLSCertValidate;
		[Description("Gets or sets an object that can be used to synchronize access to this component.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public object SyncRoot {
			// Both accessors go through the wrapped object. The syncObj field is neither read nor
			// changed here.
			get {
				return this.obj.du();
			}
			set {
				this.obj.h(value);
			}
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireSupercoreIntercept(int opId, string id, object sbbObj) {
			if (OnSupercoreIntercept != null) {
				AuthenticodeverifierSupercoreInterceptEventArgs args = new AuthenticodeverifierSupercoreInterceptEventArgs();
				// This replaces the ISO-8859-1 field default with the value from the wrapped
				// object before the handler sees the args.
				args.Charset = obj.l();
				args._opId = opId;
				args._id = id;
				args._obj = sbbObj;
				try {
					OnSupercoreIntercept(this, args);
				}
				catch (Exception __ex__) {
// A handler exception is caught instead of reaching the caller. It is wrapped with code -1 and a
// message naming the event, reported to OnError if subscribed, then passed to the wrapped object
// cast to sbx200s. An exception thrown by the OnError handler itself is not caught here.
sbx200m __ex = new sbx200m(__ex__, -1, "An unhandled error occurred in the SupercoreIntercept event handler: " + __ex__.Message);
				if (OnError != null) {
					AuthenticodeverifierErrorEventArgs __args = new AuthenticodeverifierErrorEventArgs();
						__args._ErrorCode = __ex.a();
						__args._Description = __ex.b();
					OnError(this, __args);
				}
((sbx200s)this.obj).a(__ex);}
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireChainValidated(string subjectRDN, int validationResult, int validationDetails) {
			if (OnChainValidated != null) {
				AuthenticodeverifierChainValidatedEventArgs args = new AuthenticodeverifierChainValidatedEventArgs();
				args.Charset = obj.l();
				args._SubjectRDN = subjectRDN;
				args._ValidationResult = validationResult;
				args._ValidationDetails = validationDetails;
				try {
					OnChainValidated(this, args);
				}
				catch (Exception __ex__) {
sbx200m __ex = new sbx200m(__ex__, -1, "An unhandled error occurred in the ChainValidated event handler: " + __ex__.Message);
				if (OnError != null) {
					AuthenticodeverifierErrorEventArgs __args = new AuthenticodeverifierErrorEventArgs();
						__args._ErrorCode = __ex.a();
						__args._Description = __ex.b();
					OnError(this, __args);
				}
((sbx200s)this.obj).a(__ex);}
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireError(int errorCode, string description) {
			// A failing Error handler is not sent back to OnError, which would call the same
			// handler again. The wrapped exception goes straight to the wrapped object instead.
			if (OnError != null) {
				AuthenticodeverifierErrorEventArgs args = new AuthenticodeverifierErrorEventArgs();
				args.Charset = obj.l();
				args._ErrorCode = errorCode;
				args._Description = description;
				try {
					OnError(this, args);
				}
				catch (Exception __ex__) {
sbx200m __ex = new sbx200m(__ex__, -1, "An unhandled error occurred in the Error event handler: " + __ex__.Message);
((sbx200s)this.obj).a(__ex);}
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireNotification(string eventID, string eventParam) {
			if (OnNotification != null) {
				AuthenticodeverifierNotificationEventArgs args = new AuthenticodeverifierNotificationEventArgs();
				args.Charset = obj.l();
				args._EventID = eventID;
				args._EventParam = eventParam;
				try {
					OnNotification(this, args);
				}
				catch (Exception __ex__) {
sbx200m __ex = new sbx200m(__ex__, -1, "An unhandled error occurred in the Notification event handler: " + __ex__.Message);
				if (OnError != null) {
					AuthenticodeverifierErrorEventArgs __args = new AuthenticodeverifierErrorEventArgs();
						__args._ErrorCode = __ex.a();
						__args._Description = __ex.b();
					OnError(this, __args);
				}
((sbx200s)this.obj).a(__ex);}
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireSignatureFound(string issuerRDN, byte[] serialNumber, byte[] subjectKeyID, bool certFound, bool[] validateSignature, bool[] validateChain) {
			if (OnSignatureFound != null) {
				AuthenticodeverifierSignatureFoundEventArgs args = new AuthenticodeverifierSignatureFoundEventArgs();
				args.Charset = obj.l();
				args._IssuerRDN = issuerRDN;
				args._SerialNumber = serialNumber;
				args._SubjectKeyID = subjectKeyID;
				args._CertFound = certFound;
				// Only element 0 is read, so callers must pass arrays with at least one element. A
				// null or empty array throws here, before the handler runs.
				args._ValidateSignature = validateSignature[0];
				args._ValidateChain = validateChain[0];
				try {
					OnSignatureFound(this, args);
				}
				catch (Exception __ex__) {
sbx200m __ex = new sbx200m(__ex__, -1, "An unhandled error occurred in the SignatureFound event handler: " + __ex__.Message);
				if (OnError != null) {
					AuthenticodeverifierErrorEventArgs __args = new AuthenticodeverifierErrorEventArgs();
						__args._ErrorCode = __ex.a();
						__args._Description = __ex.b();
					OnError(this, __args);
				}
((sbx200s)this.obj).a(__ex);}
				// The write-back comes after the try/catch, so a flag the handler set before
				// throwing still reaches the caller. Example: validateSignature[0] is true, the
				// handler sets ValidateSignature to false and then throws; the caller still sees
				// false. With no subscriber, both arrays are left untouched.
				validateSignature[0] = args._ValidateSignature;
				validateChain[0] = args._ValidateChain;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireSignatureValidated(string issuerRDN, byte[] serialNumber, byte[] subjectKeyID, int validationResult) {
			if (OnSignatureValidated != null) {
				AuthenticodeverifierSignatureValidatedEventArgs args = new AuthenticodeverifierSignatureValidatedEventArgs();
				args.Charset = obj.l();
				args._IssuerRDN = issuerRDN;
				args._SerialNumber = serialNumber;
				args._SubjectKeyID = subjectKeyID;
				args._ValidationResult = validationResult;
				try {
					OnSignatureValidated(this, args);
				}
				catch (Exception __ex__) {
sbx200m __ex = new sbx200m(__ex__, -1, "An unhandled error occurred in the SignatureValidated event handler: " + __ex__.Message);
				if (OnError != null) {
					AuthenticodeverifierErrorEventArgs __args = new AuthenticodeverifierErrorEventArgs();
						__args._ErrorCode = __ex.a();
						__args._Description = __ex.b();
					OnError(this, __args);
				}
((sbx200s)this.obj).a(__ex);}
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireTimestampFound(string issuerRDN, byte[] serialNumber, byte[] subjectKeyID, bool certFound, bool[] validateTimestamp, bool[] validateChain) {
			if (OnTimestampFound != null) {
				AuthenticodeverifierTimestampFoundEventArgs args = new AuthenticodeverifierTimestampFoundEventArgs();
				args.Charset = obj.l();
				args._IssuerRDN = issuerRDN;
				args._SerialNumber = serialNumber;
				args._SubjectKeyID = subjectKeyID;
				args._CertFound = certFound;
				args._ValidateTimestamp = validateTimestamp[0];
				args._ValidateChain = validateChain[0];
				try {
					OnTimestampFound(this, args);
				}
				catch (Exception __ex__) {
sbx200m __ex = new sbx200m(__ex__, -1, "An unhandled error occurred in the TimestampFound event handler: " + __ex__.Message);
				if (OnError != null) {
					AuthenticodeverifierErrorEventArgs __args = new AuthenticodeverifierErrorEventArgs();
						__args._ErrorCode = __ex.a();
						__args._Description = __ex.b();
					OnError(this, __args);
				}
((sbx200s)this.obj).a(__ex);}
				// Copied back unconditionally once a handler exists, so an unchanged flag is
				// written back with its own value.
				validateTimestamp[0] = args._ValidateTimestamp;
				validateChain[0] = args._ValidateChain;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireTimestampValidated(string issuerRDN, byte[] serialNumber, byte[] subjectKeyID, string time, int validationResult, int chainValidationResult, int chainValidationDetails) {
			if (OnTimestampValidated != null) {
				AuthenticodeverifierTimestampValidatedEventArgs args = new AuthenticodeverifierTimestampValidatedEventArgs();
				args.Charset = obj.l();
				args._IssuerRDN = issuerRDN;
				args._SerialNumber = serialNumber;
				args._SubjectKeyID = subjectKeyID;
				args._Time = time;
				args._ValidationResult = validationResult;
				args._ChainValidationResult = chainValidationResult;
				args._ChainValidationDetails = chainValidationDetails;
				try {
					OnTimestampValidated(this, args);
				}
				catch (Exception __ex__) {
sbx200m __ex = new sbx200m(__ex__, -1, "An unhandled error occurred in the TimestampValidated event handler: " + __ex__.Message);
				if (OnError != null) {
					AuthenticodeverifierErrorEventArgs __args = new AuthenticodeverifierErrorEventArgs();
						__args._ErrorCode = __ex.a();
						__args._Description = __ex.b();
					OnError(this, __args);
				}
((sbx200s)this.obj).a(__ex);}
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireTLSCertValidate(string serverHostname, string serverIP, bool[] accept) {
			if (OnTLSCertValidate != null) {
				AuthenticodeverifierTLSCertValidateEventArgs args = new AuthenticodeverifierTLSCertValidateEventArgs();
				args.Charset = obj.l();
				args._ServerHostname = serverHostname;
				args._ServerIP = serverIP;
				args._Accept = accept[0];
				try {
					OnTLSCertValidate(this, args);
				}
				catch (Exception __ex__) {
sbx200m __ex = new sbx200m(__ex__, -1, "An unhandled error occurred in the TLSCertValidate event handler: " + __ex__.Message);
				if (OnError != null) {
					AuthenticodeverifierErrorEventArgs __args = new AuthenticodeverifierErrorEventArgs();
						__args._ErrorCode = __ex.a();
						__args._Description = __ex.b();
					OnError(this, __args);
				}
((sbx200s)this.obj).a(__ex);}
				// With no subscriber, this line is not reached, so the caller's original accept[0]
				// value stands.
				accept[0] = args._Accept;
			}
		}

		[Description("The certificates that must be rejected as trust anchors.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Category("AuthenticodeVerifier")]
		public CertificateList BlockedCertificates {
			// Each read builds a new CertificateList around what the wrapped object returns,
			// passing false as the second argument as the other settable lists do. A null result
			// gives null.
			get {
				try {
					sbx200t value = obj.g();
					return (value == null) ? null : new CertificateList(value, false, 0);
				}
				catch(sbx200m __ex) {
					throw new ZalreNoException(__ex);
				}
			}
			// Hands over the list's underlying object rather than the wrapper. Assigning null
			// passes null through to the wrapped object.
			set {
				try {
					obj.a((value == null) ? (sbx200t) null : (sbx200t)value.GetUnderlyingObject());
				}
				catch(sbx200m __ex) {
					throw new ZalreNoException(__ex);
				}
			}
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Browsable(false)]
		[Description("A collection of certificates included in the electronic signature.")]
		[Category("AuthenticodeVerifier")]
		public CertificateList Certificates {
			// Has no setter. Like the other lists taken from the verified signature (CRLs, OCSPs,
			// Signatures, TLSServerChain), it is built with true as the second argument.
			get {
				try {
					sbx200t value = obj.i();
					return (value == null) ? null : new CertificateList(value, true, 0);
				}
				catch(sbx200m __ex) {
					throw new ZalreNoException(__ex);
				}
			}
		}
		[Description("A collection of certificate revocation lists embedded into the signature by the signer.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Browsable(false)]
		[Category("AuthenticodeVerifier")]
		public CRLList CRLs {
			// Read-only counterpart of KnownCRLs. A new CRLList wrapper is created on each read,
			// so two reads return different wrapper instances.
			get {
				try {
					sbx200ab value = obj.bd();
					return (value == null) ? null : new CRLList(value, true, 0);
				}
				catch(sbx200m __ex) {
					throw new ZalreNoException(__ex);
				}
			}
		}
		[Description("Additional certificates for chain validation.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Category("AuthenticodeVerifier")]
		[Browsable(false)]
		public CertificateList KnownCertificates {
			// Settable list that passes false when wrapped, like BlockedCertificates and
			// TrustedCertificates. Errors become ZalreNoException.
			get {
				try {
					sbx200t value = obj.s();
					return (value == null) ? null : new CertificateList(value, false, 0);
				}
				catch(sbx200m __ex) {
					throw new ZalreNoException(__ex);
				}
			}
			// Uses the sbx200t overload that differs from the BlockedCertificates and
			// TrustedCertificates setters. When adding a list property, match its setter to its
			// own overload.
			set {
				try {
					obj.b((value == null) ? (sbx200t) null : (sbx200t)value.GetUnderlyingObject());
				}
				catch(sbx200m __ex) {
					throw new ZalreNoException(__ex);
				}
			}
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Category("AuthenticodeVerifier")]
		[Browsable(false)]
		[Description("Additional CRLs for chain validation.")]
		public CRLList KnownCRLs {
			// A new CRLList wrapper is built on each read, so identity comparisons between two
			// reads fail even when both refer to the same underlying list.
			get {
				try {
					sbx200ab value = obj.t();
					return (value == null) ? null : new CRLList(value, false, 0);
				}
				catch(sbx200m __ex) {
					throw new ZalreNoException(__ex);
				}
			}
			// Assigning null passes null through. Otherwise the list's underlying sbx200ab object
			// is handed to the wrapped object.
			set {
				try {
					obj.a((value == null) ? (sbx200ab) null : (sbx200ab)value.GetUnderlyingObject());
				}
				catch(sbx200m __ex) {
					throw new ZalreNoException(__ex);
				}
			}
		}
		[Category("AuthenticodeVerifier")]
		[Description("Additional OCSP responses for chain validation.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Browsable(false)]
		public OCSPResponseList KnownOCSPs {
			// Wraps the wrapped object's response list with false as the flag, the same as the
			// other settable lists.
			get {
				try {
					sbx200ac value = obj.u();
					return (value == null) ? null : new OCSPResponseList(value, false, 0);
				}
				catch(sbx200m __ex) {
					throw new ZalreNoException(__ex);
				}
			}
			set {
				try {
					// Selects the sbx200ac overload by the cast type, so the null branch must keep
					// its explicit cast to resolve to the right overload.
					obj.a((value == null) ? (sbx200ac) null : (sbx200ac)value.GetUnderlyingObject());
				}
				catch(sbx200m __ex) {
					throw new ZalreNoException(__ex);
				}
			}
		}
		[Category("AuthenticodeVerifier")]
		[Browsable(false)]
		[Description("A collection of OCSP responses embedded into the signature.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public OCSPResponseList OCSPs {
			// Read-only list built with true as the flag. Errors become ZalreNoException, like the
			// other list properties.
			get {
				try {
					sbx200ac value = obj.be();
					return (value == null) ? null : new OCSPResponseList(value, true, 0);
				}
				catch(sbx200m __ex) {
					throw new ZalreNoException(__ex);
				}
			}
		}
		[Category("AuthenticodeVerifier")]
		[Browsable(true)]
		[Description("The proxy server settings.")]
		[ReadOnly(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ProxySettings Proxy {
			// Unlike the list properties, errors from this settings object become
			// ZalreNoAuthenticodeverifierException.
			get {
				try {
					sbx200ad value = obj.at();
					return (value == null) ? null : new ProxySettings(value);
				}
				catch(sbx200m __ex) {
					throw new ZalreNoAuthenticodeverifierException(__ex);
				}
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeProxy() {
			return false;
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[ReadOnly(true)]
		[Browsable(false)]
		[Description("Contains the signature which is currently being validated.")]
		[Category("AuthenticodeVerifier")]
		public AuthenticodeSignature Signature {
			// Each read wraps the current value in a new AuthenticodeSignature, so two reads
			// return distinct wrapper objects. Null passes through as null.
			get {
				try {
					sbx200ap value = obj.v();
					return (value == null) ? null : new AuthenticodeSignature(value);
				}
				catch(sbx200m __ex) {
					throw new ZalreNoAuthenticodeverifierException(__ex);
				}
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeSignature() {
			return false;
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Description("All signatures found in the executable file.")]
		[Category("AuthenticodeVerifier")]
		[Browsable(true)]
		public AuthenticodeSignatureList Signatures {
			// Read-only list flagged with true. It is rebuilt around the wrapped object's current
			// value on every access.
			get {
				try {
					sbx200aq value = obj.w();
					return (value == null) ? null : new AuthenticodeSignatureList(value, true, 0);
				}
				catch(sbx200m __ex) {
					throw new ZalreNoException(__ex);
				}
			}
		}
		[Category("AuthenticodeVerifier")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Description("The certificate of the signature creator.")]
		[ReadOnly(true)]
		public Certificate SigningCertificate {
			// A new Certificate wrapper is created per read, so two reads are never the same
			// reference.
			get {
				try {
					sbx200v value = obj.ad();
					return (value == null) ? null : new Certificate(value);
				}
				catch(sbx200m __ex) {
					throw new ZalreNoAuthenticodeverifierException(__ex);
				}
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeSigningCertificate() {
			return false;
		}
		[Category("AuthenticodeVerifier")]
		[ReadOnly(true)]
		[Browsable(true)]
		[Description("Manages network connection settings.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public SocketSettings SocketSettings {
			// Settings wrapper rebuilt on each read. Its ShouldSerialize method below keeps it out
			// of designer output.
			get {
				try {
					sbx200ae value = obj.au();
					return (value == null) ? null : new SocketSettings(value);
				}
				catch(sbx200m __ex) {
					throw new ZalreNoAuthenticodeverifierException(__ex);
				}
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeSocketSettings() {
			return false;
		}
		[Browsable(false)]
		[Category("AuthenticodeVerifier")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[ReadOnly(true)]
		[Description("Contains the timestamp which is being validated.")]
		public TimestampInfo Timestamp {
			// Wraps the current timestamp value. Null is returned unchanged when the wrapped
			// object has none.
			get {
				try {
					sbx200ak value = obj.aq();
					return (value == null) ? null : new TimestampInfo(value);
				}
				catch(sbx200m __ex) {
					throw new ZalreNoAuthenticodeverifierException(__ex);
				}
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeTimestamp() {
			return false;
		}
		[Browsable(false)]
		[Category("AuthenticodeVerifier")]
		[Description("The TLS client certificate chain.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public CertificateList TLSClientChain {
			// Both directions use false as the flag and the list's underlying object, as the other
			// settable certificate lists do.
			get {
				try {
					sbx200t value = obj.ay();
					return (value == null) ? null : new CertificateList(value, false, 0);
				}
				catch(sbx200m __ex) {
					throw new ZalreNoException(__ex);
				}
			}
			set {
				try {
					// Uses the sbx200t overload that is distinct from the Blocked, Known and
					// Trusted certificate setters.
					obj.d((value == null) ? (sbx200t) null : (sbx200t)value.GetUnderlyingObject());
				}
				catch(sbx200m __ex) {
					throw new ZalreNoException(__ex);
				}
			}
		}
		[Category("AuthenticodeVerifier")]
		[Description("The TLS server's certificate chain.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Browsable(false)]
		public CertificateList TLSServerChain {
			// Read-only, flagged with true, with no setter. Errors become ZalreNoException.
			get {
				try {
					sbx200t value = obj.a6();
					return (value == null) ? null : new CertificateList(value, true, 0);
				}
				catch(sbx200m __ex) {
					throw new ZalreNoException(__ex);
				}
			}
		}
		[Category("AuthenticodeVerifier")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Browsable(true)]
		[Description("Manages TLS layer settings.")]
		[ReadOnly(true)]
		public TLSSettings TLSSettings {
			// Settings wrapper rebuilt on each read. Errors become
			// ZalreNoAuthenticodeverifierException.
			get {
				try {
					sbx200af value = obj.av();
					return (value == null) ? null : new TLSSettings(value);
				}
				catch(sbx200m __ex) {
					throw new ZalreNoAuthenticodeverifierException(__ex);
				}
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeTLSSettings() {
			return false;
		}
		[Browsable(false)]
		[Category("AuthenticodeVerifier")]
		[Description("A list of trusted certificates for chain validation.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public CertificateList TrustedCertificates {
			// Wrapped with false as the flag, like the other settable certificate lists.
			get {
				try {
					sbx200t value = obj.an();
					return (value == null) ? null : new CertificateList(value, false, 0);
				}
				catch(sbx200m __ex) {
					throw new ZalreNoException(__ex);
				}
			}
			// Hands over the underlying object, or null, using the sbx200t overload specific to
			// this list.
			set {
				try {
					obj.c((value == null) ? (sbx200t) null : (sbx200t)value.GetUnderlyingObject());
				}
				catch(sbx200m __ex) {
					throw new ZalreNoException(__ex);
				}
			}
		}
		[Category("AuthenticodeVerifier")]
		[Browsable(false)]
		[Description("The certificate of the Time Stamping Authority.")]
		[ReadOnly(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Certificate TSACertificate {
			// A new Certificate wrapper is built on each read. Null is returned when the wrapped
			// object has none.
			get {
				try {
					sbx200v value = obj.ao();
					return (value == null) ? null : new Certificate(value);
				}
				catch(sbx200m __ex) {
					throw new ZalreNoAuthenticodeverifierException(__ex);
				}
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeTSACertificate() {
			return false;
		}
		[ReadOnly(true)]
		[Description("Returns the executable's checksum computed during signature verification.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(0)]
		[Category("AuthenticodeVerifier")]
		public int ActualChecksum {
			// This and the scalar result properties below read the wrapped object on every access
			// without caching anything here. They convert its sbx200m errors into
			// ZalreNoAuthenticodeverifierException.
			get {
				try {
					return obj.e();
				}
				catch(sbx200m __ex) {
					throw new ZalreNoAuthenticodeverifierException(__ex);
				}
			}
		}
		[Browsable(false)]
		[Description("The cumulative validity of all signatures.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Category("AuthenticodeVerifier")]
		[DefaultValue(false)]
		[ReadOnly(true)]
		public bool AllSignaturesValid {
			get {
				try {
					return obj.ab();
				}
				catch(sbx200m __ex) {
					throw new ZalreNoAuthenticodeverifierException(__ex);
				}
			}
		}
		[Description("The details of a certificate chain validation outcome.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[ReadOnly(true)]
		[Browsable(false)]
		[DefaultValue(0)]
		[Category("AuthenticodeVerifier")]
		public int ChainValidationDetails {
			get {
				try {
					return obj.m();
				}
				catch(sbx200m __ex) {
					throw new ZalreNoAuthenticodeverifierException(__ex);
				}
			}
		}
		[Category("AuthenticodeVerifier")]
		[Browsable(false)]
		[ReadOnly(true)]
		[DefaultValue(AuthenticodeverifierChainValidationResults.cvtValid)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Description("The general outcome of a certificate chain validation routine. Use ChainValidationDetails to get information about the reasons that contributed to the validation result.")]
		public AuthenticodeverifierChainValidationResults ChainValidationResult {
			get {
				try {
					// The integer is cast without checking it against the enum's defined members,
					// so an undefined code comes back as an unnamed enum value instead of failing.
					return (AuthenticodeverifierChainValidationResults) obj.n();
				}
				catch(sbx200m __ex) {
					throw new ZalreNoAuthenticodeverifierException(__ex);
				}
			}
		}
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Description("Returns a signature's claimed signing time.")]
		[ReadOnly(true)]
		[DefaultValue("")]
		[Category("AuthenticodeVerifier")]
		public string ClaimedSigningTime {
			get {
				try {
					return obj.bb();
				}
				catch(sbx200m __ex) {
					throw new ZalreNoAuthenticodeverifierException(__ex);
				}
			}
		}
		[Category("AuthenticodeVerifier")]
		[Browsable(true)]
		[Description("Makes the component tolerant to chain validation errors.")]
		[DefaultValue(false)]
		public bool IgnoreChainValidationErrors {
			get {
				try {
					return obj.ba();
				}
				catch(sbx200m __ex) {
					throw new ZalreNoAuthenticodeverifierException(__ex);
				}
			}
			set {
				try {
					// This is the same bool overload that the constructor calls with false.
					obj.b(value);
				}
				catch(sbx200m __ex) {
					throw new ZalreNoAuthenticodeverifierException(__ex);
				}
			}
		}
		[Description("Use this property to pass the input to component in the byte array form.")]
		[Browsable(false)]
		[Category("AuthenticodeVerifier")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public byte[] InputBytes {
			get {
				try {
					return obj.p();
				}
				catch(sbx200m __ex) {
					throw new ZalreNoAuthenticodeverifierException(__ex);
				}
			}
			set {
				try {
					// Stores a clone, so later changes to the caller's array do not alter the
					// stored input. Null passes through as null.
					obj.a((value == null) ? (byte[]) null : (byte[])value.Clone());
				}
				catch(sbx200m __ex) {
					throw new ZalreNoAuthenticodeverifierException(__ex);
				}
			}
		}
		[Description("A path to the signed executable.")]
		[DefaultValue("")]
		[Category("AuthenticodeVerifier")]
		[Browsable(true)]
		public string InputFile {
			get {
				try {
					return obj.q();
				}
				catch(sbx200m __ex) {
					throw new ZalreNoAuthenticodeverifierException(__ex);
				}
			}
			set {
				try {
					obj.a(value);
				}
				catch(sbx200m __ex) {
					throw new ZalreNoAuthenticodeverifierException(__ex);
				}
			}
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Description("A stream containing the signed executable.")]
		[DefaultValue((object)null)]
		[Browsable(false)]
		[Category("AuthenticodeVerifier")]
		public System.IO.Stream InputStream {
			get {
				try {
					return obj.r();
				}
				catch(sbx200m __ex) {
					throw new ZalreNoAuthenticodeverifierException(__ex);
				}
			}
			set {
				try {
					// Passes the caller's stream instance itself, unlike InputBytes, which clones
					// its array before passing it on.
					obj.a(value);
				}
				catch(sbx200m __ex) {
					throw new ZalreNoAuthenticodeverifierException(__ex);
				}
			}
		}
		[DefaultValue(false)]
		[Category("AuthenticodeVerifier")]
		[Description("Switches the component to the offline mode.")]
		[Browsable(true)]
		public bool OfflineMode {
			get {
				try {
					return obj.a8();
				}
				catch(sbx200m __ex) {
					throw new ZalreNoAuthenticodeverifierException(__ex);
				}
			}
			set {
				try {
					// The bool overload that the constructor uses to apply the false default.
					obj.a(value);
				}
				catch(sbx200m __ex) {
					throw new ZalreNoAuthenticodeverifierException(__ex);
				}
			}
		}
		[Category("AuthenticodeVerifier")]
		[DefaultValue("")]
		[Browsable(true)]
		[Description("Specifies a pre-defined profile to apply when creating the signature.")]
		public string Profile {
			get {
				try {
					return obj.bf();
				}
				catch(sbx200m __ex) {
					throw new ZalreNoAuthenticodeverifierException(__ex);
				}
			}
			set {
				try {
					// The string overload that the constructor uses to apply this property's
					// default.
					obj.c(value);
				}
				catch(sbx200m __ex) {
					throw new ZalreNoAuthenticodeverifierException(__ex);
				}
			}
		}
		[Category("AuthenticodeVerifier")]
		[Browsable(true)]
		[DefaultValue(AuthenticodeverifierRevocationChecks.crcAuto)]
		[Description("Specifies the kind(s) of revocation check to perform.")]
		public AuthenticodeverifierRevocationChecks RevocationCheck {
			get {
				try {
					// Cast from int without validation, so an unknown stored value returns as an
					// unnamed enum member.
					return (AuthenticodeverifierRevocationChecks) obj.a7();
				}
				catch(sbx200m __ex) {
					throw new ZalreNoAuthenticodeverifierException(__ex);
				}
			}
			set {
				try {
					// Sent as its underlying int. The constructor applies crcAuto through this
					// same overload.
					obj.a((int)value);
				}
				catch(sbx200m __ex) {
					throw new ZalreNoAuthenticodeverifierException(__ex);
				}
			}
		}
		[DefaultValue(AuthenticodeverifierSignatureValidationResults.svtValid)]
		[Category("AuthenticodeVerifier")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[ReadOnly(true)]
		[Description("The signature validation result.")]
		public AuthenticodeverifierSignatureValidationResults SignatureValidationResult {
			get {
				try {
					// The enum cast does not check the integer, so a code outside the defined
					// members is passed through as is.
					return (AuthenticodeverifierSignatureValidationResults) obj.x();
				}
				catch(sbx200m __ex) {
					throw new ZalreNoAuthenticodeverifierException(__ex);
				}
			}
		}
		[DefaultValue(false)]
		[Description("Indicates whether the executable is signed.")]
		[ReadOnly(true)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Category("AuthenticodeVerifier")]
		public bool Signed {
			get {
				try {
					return obj.aa();
				}
				catch(sbx200m __ex) {
					throw new ZalreNoAuthenticodeverifierException(__ex);
				}
			}
		}
		[Category("AuthenticodeVerifier")]
		[ReadOnly(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Description("Returns the checksum of the executable.")]
		[DefaultValue(0)]
		public int SpecifiedChecksum {
			get {
				try {
					return obj.ag();
				}
				catch(sbx200m __ex) {
					throw new ZalreNoAuthenticodeverifierException(__ex);
				}
			}
		}
		[ReadOnly(true)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Category("AuthenticodeVerifier")]
		[DefaultValue(false)]
		[Description("Indicates whether or not the signature is timestamped.")]
		public bool Timestamped {
			get {
				try {
					return obj.ap();
				}
				catch(sbx200m __ex) {
					throw new ZalreNoAuthenticodeverifierException(__ex);
				}
			}
		}
		[Browsable(false)]
		[ReadOnly(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Category("AuthenticodeVerifier")]
		[DefaultValue("")]
		[Description("Contains the certified signing time.")]
		public string ValidatedSigningTime {
			get {
				try {
					return obj.bc();
				}
				catch(sbx200m __ex) {
					throw new ZalreNoAuthenticodeverifierException(__ex);
				}
			}
		}
		[Browsable(false)]
		[ReadOnly(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Category("AuthenticodeVerifier")]
		[DefaultValue("")]
		[Description("Contains the complete log of the certificate validation routine.")]
		public string ValidationLog {
			get {
				try {
					return obj.o();
				}
				catch(sbx200m __ex) {
					throw new ZalreNoAuthenticodeverifierException(__ex);
				}
			}
		}
		[Description("The time point at which signature validity is to be established.")]
		[Browsable(true)]
		[DefaultValue("")]
		[Category("AuthenticodeVerifier")]
		public string ValidationMoment {
			get {
				try {
					return obj.@as();
				}
				catch(sbx200m __ex) {
					throw new ZalreNoAuthenticodeverifierException(__ex);
				}
			}
			set {
				try {
					// The string overload that the constructor also calls during setup.
					obj.b(value);
				}
				catch(sbx200m __ex) {
					throw new ZalreNoAuthenticodeverifierException(__ex);
				}
			}
		}
		/// <summary>
		/// Makes the deferred license call once if it has not yet happened. The exact string
		/// "NodeID" is answered by sbx200c.a() without consulting the wrapped object. Every other
		/// string goes to the wrapped object, and its sbx200m errors become
		/// ZalreNoAuthenticodeverifierException.
		/// </summary>
		public string Config(string configurationString) {
			if (!rtk_pass) {
				sbx200b.a(217, typeof(Authenticodeverifier), rtk);
				rtk_pass = true;
			}
			if (configurationString == "NodeID") {
				return sbx200c.a();
			}
			try {
				return obj.bn(configurationString);
			}
			catch(sbx200m __ex) {
				throw new ZalreNoAuthenticodeverifierException(__ex);
			}
		}
		/// <summary>
		/// Applies the same one-time license guard as Config before handing control to the wrapped
		/// object, whose sbx200m errors become ZalreNoAuthenticodeverifierException.
		/// </summary>
		public void Verify() {
			if (!rtk_pass) {
				sbx200b.a(217, typeof(Authenticodeverifier), rtk);
				rtk_pass = true;
			}
			try {
				obj.d();
			}
			catch(sbx200m __ex) {
				throw new ZalreNoAuthenticodeverifierException(__ex);
			}
		}
	} // class


	  #region Event Args classes

	/// <summary>
	/// The public getters expose only internal fields, so these values can be set only from within
	/// this assembly, as the Fire methods do.
	/// </summary>
	public sealed class AuthenticodeverifierChainValidatedEventArgs : EventArgs {
		public string SubjectRDN { get { return this._SubjectRDN; } }
		public int ValidationResult { get { return this._ValidationResult; } }
		public int ValidationDetails { get { return this._ValidationDetails; } }
		internal string _SubjectRDN = null;
		/// <summary>
		/// Public writable field. FireChainValidated overwrites this default with the wrapped
		/// object's value before the handler runs.
		/// </summary>
		public String Charset = "ISO-8859-1";
		internal int _ValidationResult = 0;
		internal int _ValidationDetails = 0;
	} // class AuthenticodeverifierChainValidatedEventArgs



	/// <summary>
	/// Filled both by FireError and by the catch blocks of the other Fire methods. The catch blocks
	/// set only ErrorCode and Description, so Charset keeps its ISO-8859-1 default there.
	/// </summary>
	public sealed class AuthenticodeverifierErrorEventArgs : EventArgs {
		public int ErrorCode { get { return this._ErrorCode; } }
		public string Description { get { return this._Description; } }
		internal int _ErrorCode = 0;
		public String Charset = "ISO-8859-1";
		internal string _Description = null;
	} // class AuthenticodeverifierErrorEventArgs



	public sealed class AuthenticodeverifierNotificationEventArgs : EventArgs {
		public string EventID { get { return this._EventID; } }
		public string EventParam { get { return this._EventParam; } }
		internal string _EventID = null;
		public String Charset = "ISO-8859-1";
		internal string _EventParam = null;
	} // class AuthenticodeverifierNotificationEventArgs

	/// <summary>
	/// SbbObj returns the object given to FireSupercoreIntercept as is, so the handler and the
	/// caller share the same instance.
	/// </summary>
	public sealed class AuthenticodeverifierSupercoreInterceptEventArgs : EventArgs {
		public int OpId { get { return this._opId; } }
		public string Id { get { return this._id; } }
		public object SbbObj { get { return this._obj; } }
		internal int _opId = 0;
		internal string _id = null;
		internal object _obj = null;
		public String Charset = "ISO-8859-1";
	} // class AuthenticodeverifierSupercoreInterceptEventArgs


	/// <summary>
	/// ValidateSignature and ValidateChain are the only settable members. Their final values are
	/// copied back into the caller's arrays by FireSignatureFound.
	/// </summary>
	public sealed class AuthenticodeverifierSignatureFoundEventArgs : EventArgs {
		public string IssuerRDN { get { return this._IssuerRDN; } }
		/// <summary>
		/// Returns a clone, so a handler cannot change the bytes that the component holds. A null
		/// array stays null.
		/// </summary>
		public byte[] SerialNumber { 
			get { 
				if (_SerialNumber == null)
					return null; else 
				return (byte[])this._SerialNumber.Clone();
			} 
		}

		public byte[] SubjectKeyID { 
			get { 
				if (_SubjectKeyID == null)
					return null; else 
				return (byte[])this._SubjectKeyID.Clone();
			} 
		}

		public bool CertFound { get { return this._CertFound; } }
		/// <summary>
		/// Starts as validateSignature[0] and is written back to that element after the handler
		/// returns.
		/// </summary>
		public bool ValidateSignature { 
			get { 
				return this._ValidateSignature; 
			} 
			set { 
				this._ValidateSignature = value;
			} 
		}

		public bool ValidateChain { 
			get { 
				return this._ValidateChain; 
			} 
			set { 
				this._ValidateChain = value;
			} 
		}

		public String Charset = "ISO-8859-1";
		internal string _IssuerRDN = null;
		internal byte[] _SerialNumber = null;
		internal byte[] _SubjectKeyID = null;
		internal bool _CertFound = false;
		internal bool _ValidateSignature = false;
		internal bool _ValidateChain = false;
	} // class AuthenticodeverifierSignatureFoundEventArgs



	/// <summary>
	/// Read-only view of a completed signature check. The byte arrays are cloned on each read, as
	/// in the other args classes.
	/// </summary>
	public sealed class AuthenticodeverifierSignatureValidatedEventArgs : EventArgs {
		public string IssuerRDN { get { return this._IssuerRDN; } }
		public byte[] SerialNumber { 
			get { 
				if (_SerialNumber == null)
					return null; else 
				return (byte[])this._SerialNumber.Clone();
			} 
		}

		public byte[] SubjectKeyID { 
			get { 
				if (_SubjectKeyID == null)
					return null; else 
				return (byte[])this._SubjectKeyID.Clone();
			} 
		}

		public int ValidationResult { get { return this._ValidationResult; } }
		public String Charset = "ISO-8859-1";
		internal string _IssuerRDN = null;
		internal byte[] _SerialNumber = null;
		internal byte[] _SubjectKeyID = null;
		internal int _ValidationResult = 0;
	} // class AuthenticodeverifierSignatureValidatedEventArgs



	/// <summary>
	/// ValidateTimestamp and ValidateChain are copied back into the caller's arrays by
	/// FireTimestampFound after the handler runs.
	/// </summary>
	public sealed class AuthenticodeverifierTimestampFoundEventArgs : EventArgs {
		public string IssuerRDN { get { return this._IssuerRDN; } }
		public byte[] SerialNumber { 
			get { 
				if (_SerialNumber == null)
					return null; else 
				return (byte[])this._SerialNumber.Clone();
			} 
		}

		public byte[] SubjectKeyID { 
			get { 
				if (_SubjectKeyID == null)
					return null; else 
				return (byte[])this._SubjectKeyID.Clone();
			} 
		}

		public bool CertFound { get { return this._CertFound; } }
		/// <summary>
		/// Starts as validateTimestamp[0] and is written back to that element afterwards.
		/// </summary>
		public bool ValidateTimestamp { 
			get { 
				return this._ValidateTimestamp; 
			} 
			set { 
				this._ValidateTimestamp = value;
			} 
		}

		public bool ValidateChain { 
			get { 
				return this._ValidateChain; 
			} 
			set { 
				this._ValidateChain = value;
			} 
		}

		public String Charset = "ISO-8859-1";
		internal string _IssuerRDN = null;
		internal byte[] _SerialNumber = null;
		internal byte[] _SubjectKeyID = null;
		internal bool _CertFound = false;
		internal bool _ValidateTimestamp = false;
		internal bool _ValidateChain = false;
	} // class AuthenticodeverifierTimestampFoundEventArgs



	/// <summary>
	/// Every member is read-only. The time is kept as the string passed in, with no parsing.
	/// </summary>
	public sealed class AuthenticodeverifierTimestampValidatedEventArgs : EventArgs {
		public string IssuerRDN { get { return this._IssuerRDN; } }
		public byte[] SerialNumber { 
			get { 
				if (_SerialNumber == null)
					return null; else 
				return (byte[])this._SerialNumber.Clone();
			} 
		}

		public byte[] SubjectKeyID { 
			get { 
				if (_SubjectKeyID == null)
					return null; else 
				return (byte[])this._SubjectKeyID.Clone();
			} 
		}

		public string Time { get { return this._Time; } }
		public int ValidationResult { get { return this._ValidationResult; } }
		public int ChainValidationResult { get { return this._ChainValidationResult; } }
		public int ChainValidationDetails { get { return this._ChainValidationDetails; } }
		public String Charset = "ISO-8859-1";
		internal string _IssuerRDN = null;
		internal byte[] _SerialNumber = null;
		internal byte[] _SubjectKeyID = null;
		internal string _Time = null;
		internal int _ValidationResult = 0;
		internal int _ChainValidationResult = 0;
		internal int _ChainValidationDetails = 0;
	} // class AuthenticodeverifierTimestampValidatedEventArgs



	/// <summary>
	/// Accept is the only value that flows back: FireTLSCertValidate copies it into accept[0] after
	/// the handler.
	/// </summary>
	public sealed class AuthenticodeverifierTLSCertValidateEventArgs : EventArgs {
		public string ServerHostname { get { return this._ServerHostname; } }
		public string ServerIP { get { return this._ServerIP; } }
		public bool Accept { 
			get { 
				return this._Accept; 
			} 
			set { 
				this._Accept = value;
			} 
		}
		internal string _ServerHostname = null;
		public String Charset = "ISO-8859-1";
		internal string _ServerIP = null;
		internal bool _Accept = false;
	} // class AuthenticodeverifierTLSCertValidateEventArgs

	#endregion

}
