/*
 * Wraps an OfficeSignerCore instance in a designer-friendly component that configures, runs and
 * reports on document signing. The constructor adds the component to an optional container and
 * creates the core with a shared lock object. It then pushes default settings into the core and
 * decides whether the runtime license has already passed. Every property forwards to a getter or
 * setter on the core, wrapping returned core objects in fresh wrapper instances and turning
 * ComponentException into the component's own exception types. Each public method runs the license
 * check at most once per instance and then delegates to a Do* call on the core, while the Fire*
 * methods turn core callbacks into .NET events and pass results back through one-element arrays.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;


namespace nsoftware.ZalreNo {
	// The Office Signer component for creating digital signatures with Microsoft Office(OOXML) and Open Office (ODF) documents.
	public class Officesigner: IDisposable, IOfficeSignerEvents, ISignerEvents, IComponentEvents {

		/// <summary>
		/// Event signatures for the callbacks the core raises; each receives this component as
		/// sender and a dedicated args object that the matching Fire method fills in.
		/// </summary>
		public delegate void OnSupercoreInterceptHandler(object sender, OfficesignerSupercoreInterceptEventArgs e);
		public delegate void OnErrorHandler(object sender, OfficesignerErrorEventArgs e);
		public delegate void OnExternalSignHandler(object sender, OfficesignerExternalSignEventArgs e);
		public delegate void OnNotificationHandler(object sender, OfficesignerNotificationEventArgs e);
		public delegate void OnStoreCertificateHandler(object sender, OfficesignerStoreCertificateEventArgs e);
		public delegate void OnStoreCRLHandler(object sender, OfficesignerStoreCRLEventArgs e);
		public delegate void OnStoreOCSPResponseHandler(object sender, OfficesignerStoreOCSPResponseEventArgs e);
		public delegate void OnTLSCertValidateHandler(object sender, OfficesignerTLSCertValidateEventArgs e);

		/// <summary>
		/// The core that holds all settings and does the work; every property and method below goes
		/// through it.
		/// </summary>
		private OfficeSignerCore obj;
		/// <summary>
		/// Lock object created in the constructor and handed to the core, so the wrapper and core
		/// agree on one synchronization object from the start.
		/// </summary>
		private object syncObj;
		/// <summary>
		/// Runtime key given to the constructor or the RuntimeLicense setter, or fetched lazily by
		/// the RuntimeLicense getter; it is what each method's license check uses.
		/// </summary>
		private string rtk;
		/// <summary>
		/// Set once a license check has succeeded or the environment reports a pre-licensed state;
		/// while false, the next public method call runs LicenseValidator.Check again.
		/// </summary>
		private bool rtk_pass;

		private static readonly object licenseManagerLock = new object();
		private static object httpCtx = null;
		private static object GetHttpContextBase() {
			return null;
		}
		/// <summary>
		/// Returns the cached httpCtx if set, otherwise whatever GetHttpContextBase yields; any
		/// exception during that lookup is swallowed and reported as null.
		/// </summary>
		private static object GetHttpContext() {
			try {
				return httpCtx ?? GetHttpContextBase();
			}
			catch {
				return null;
			}
		}
		/// <summary>
		/// License object released in MyDispose; it is nulled there so a second dispose does not
		/// touch it again.
		/// </summary>
		private System.ComponentModel.License lob;

		/// <summary>
		/// The three shorter constructors all funnel into the (container, rtk) overload, passing
		/// null for whatever they omit.
		/// </summary>
		public Officesigner(): this(null, null) {}

		public Officesigner(string rtk): this (null, rtk) {}

		public Officesigner(System.ComponentModel.IContainer container): this (container, null) {}

		/// <summary>
		/// Registration with the container happens first, before the core exists, so the container
		/// sees the component even if later setup throws.
		/// </summary>
		public Officesigner(System.ComponentModel.IContainer container, string rtk) {
			if (container != null) container.Add(this as System.ComponentModel.IComponent);
			// Runtime license state is initialized before the core is built, so the core is
			// constructed after that initialization has run.
			RuntimeLicenseManager.Initialize();
			try {
				syncObj = new object();
				// The core is given this instance and the shared lock; the Fire* methods below are
				// the callbacks it can use to report back.
				this.obj = new OfficeSignerCore(this, syncObj);
				// Pushes the starting values for the scalar settings into the core. Enum-backed
				// settings are passed as raw integers here, the same form the enum property
				// setters cast to. A ComponentException from any one setter abandons the remaining
				// defaults silently but does not fail construction.
				this.obj.SetClaimedSigningTime("");
				this.obj.SetEnableXAdES(false);
				this.obj.SetHashAlgorithm("SHA256");
				this.obj.SetIgnoreChainValidationErrors(false);
				this.obj.SetInputFile("");
				this.obj.SetOfflineMode(false);
				this.obj.SetOutputFile("");
				this.obj.SetProfile("");
				this.obj.SetRevocationCheck(1);
				this.obj.SetSignatureIndex(0);
				this.obj.SetSignatureType(0);
				this.obj.SetSignCoreProperties(false);
				this.obj.SetSignDocument(true);
				this.obj.SetSignSignatureOrigin(false);
				this.obj.SetTimestampServer("");
				this.obj.SetXAdESForm(2);
				this.obj.SetXAdESVersion(3);
			} catch (ComponentException e) {}

			// A pre-licensed environment skips key checking entirely. Otherwise a non-null key is
			// checked immediately and applied; with no key, rtk_pass stays false and the first
			// public method call performs the check using whatever rtk holds by then.
			if (LicenseEnvironment.IsPreLicensed()) {
				this.rtk_pass = true;
			} else {
				if (rtk != null)
				{
					this.rtk = rtk;
					// If this check does not return normally, the exception leaves the constructor
					// before rtk_pass is set or the key is applied.
					LicenseValidator.Check(811, typeof(Officesigner), rtk);
					this.rtk_pass = true;
					RuntimeLicenseManager.Apply(rtk);
				}
			}

		}

		/// <summary>
		/// The getter prefers a key already stored; only when none is stored does it ask the
		/// validator for one, then applies it and caches it in rtk. Assigning a key here does not
		/// set rtk_pass, so the next public method call still checks the new key.
		/// </summary>
		[Category("OfficeSigner")]
		[DefaultValue("")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Description("Runtime license key (derived automatically from the development license).")]
		public string RuntimeLicense {
			get {
				// A non-empty stored key short-circuits the lookup, so the validator is consulted
				// at most until it first yields a non-empty key.
				if (rtk != null && rtk.Length > 0) return rtk;
				// rtkLen is passed by reference but its result is not used; a failure during
				// lookup is swallowed and leaves rtk as it was.
				try {
					int rtkLen = 0;
					rtk = LicenseValidator.GetRuntimeKey(811, typeof(Officesigner), ref rtkLen);
				}
				catch (Exception e) {}
				// Only a non-empty key is applied, so an empty or null result leaves the manager's
				// current key in place.
				if (!string.IsNullOrEmpty(rtk)) RuntimeLicenseManager.Apply(rtk);
				// Never returns null: a missing key reads as the empty string.
				if (rtk != null) return rtk; else return "";
			}
			set {
				// The literal "-" clears the stored key and applies an empty key; null or empty
				// assignments are ignored and keep the current key, so "-" is the only way to
				// clear it through this property.
				if (value == "-") {
					this.rtk = null;
					RuntimeLicenseManager.Apply("");
				} else if (value != null && value.Length > 0) {
					rtk = value;
					RuntimeLicenseManager.Apply(rtk);
				}
			}
		}

		/// <summary>
		/// Standard dispose pattern: only the disposing path releases anything, so a call with
		/// false does nothing.
		/// </summary>
		protected virtual void Dispose(bool disposing) {
			if (disposing)
				MyDispose();
		}

		/// <summary>
		/// Suppressing finalization after the managed cleanup keeps the runtime from finalizing an
		/// object that has already released its resources.
		/// </summary>
		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Releases the license object once, then disposes the core. obj is not nulled, so repeated
		/// Dispose calls reach obj.Dispose each time.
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

		// An event handler that allows to work with underlying SBB component.
		[Description("Allows to work with underlying SBB component.")]
		public event OnSupercoreInterceptHandler OnSupercoreIntercept;

		// An event handler for errors during signing.
		[Description("Information about errors during signing.")]
		public event OnErrorHandler OnError;

		// An event handler for remote or external signing.
		[Description("Handles remote or external signing initiated by the SignExternal method or other source.")]
		public event OnExternalSignHandler OnExternalSign;

		// An event handler for application level events of the component internal flow.
		[Description("This event notifies the application about an underlying control flow event.")]
		public event OnNotificationHandler OnNotification;

		// An event handler for storing a certificate.
		[Description("This event is fired when a certificate should be stored along with a signature.")]
		public event OnStoreCertificateHandler OnStoreCertificate;

		// An event handler for storing a CRL.
		[Description("This event is fired when a CRL should be stored along with a signature.")]
		public event OnStoreCRLHandler OnStoreCRL;

		// An event handler for storing an OCSP Response.
		[Description("This event is fired when a OCSP Response should be stored along with a signature.")]
		public event OnStoreOCSPResponseHandler OnStoreOCSPResponse;

		// An event handler for cert validation.
		[Description("This event is fired upon receipt of the TLS server's certificate, allowing the user to control its acceptance.")]
		public event OnTLSCertValidateHandler OnTLSCertValidate;

		// An object that can be used to synchronize access to this component.
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Description("Gets or sets an object that can be used to synchronize access to this component.")]
		[Browsable(false)]
		public object SyncRoot {
			// Reads the lock the core currently uses, which starts as the syncObj passed in the
			// constructor; the setter replaces it through the ComponentCore-level setter.
			get {
				return obj.GetSyncRoot();
			}
			set {
				((ComponentCore)obj).SetSyncRoot(value);
			}
		}

		/// <summary>
		/// Raises OnError, without setting Charset, for an exception thrown inside another event
		/// handler, and then records the error on the core with SetEventError whether or not anyone
		/// subscribed. No try block surrounds the OnError call, so an OnError handler that throws
		/// here propagates out of the Fire method and skips SetEventError.
		/// </summary>
		private void ReportHandlerError(ComponentException error) {
			if (OnError != null) {
				OfficesignerErrorEventArgs errorArgs = new OfficesignerErrorEventArgs();
				errorArgs._ErrorCode = error.GetErrorCode();
				errorArgs._Description = error.GetDescription();
				OnError(this, errorArgs);
			}
			((ComponentCore)obj).SetEventError(error);
		}

		/// <summary>
		/// These public Fire methods are hidden from IntelliSense by EditorBrowsable(Never). Each
		/// does nothing when no handler is subscribed, so the cost of building args is paid only
		/// when someone listens.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireSupercoreIntercept(int opId, string id, object sbbObj) {
			if (OnSupercoreIntercept != null) {
				OfficesignerSupercoreInterceptEventArgs args = new OfficesignerSupercoreInterceptEventArgs();
				// Every args object copies the core's current charset before the handler runs, so
				// handlers see the encoding setting in force at the moment of the call.
				args.Charset = obj.GetCharset();
				args._opId = opId;
				args._id = id;
				// The core-side object is passed through untouched, so a handler works directly on
				// the live object rather than a copy.
				args._obj = sbbObj;
				try {
					OnSupercoreIntercept(this, args);
				}
				catch (Exception ex) {
					// A handler exception never reaches the core directly: it is wrapped with code
					// -1 and the handler name, then routed through ReportHandlerError.
					ReportHandlerError(new ComponentException(ex, -1, "An unhandled error occurred in the SupercoreIntercept event handler: " + ex.Message));
				}
			}
		}

		/// <summary>
		/// Reports an error from the core to subscribers; nothing is raised when OnError has no
		/// subscriber.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireError(int errorCode, string description) {
			if (OnError != null) {
				OfficesignerErrorEventArgs args = new OfficesignerErrorEventArgs();
				args.Charset = obj.GetCharset();
				args._ErrorCode = errorCode;
				args._Description = description;
				try {
					OnError(this, args);
				}
				catch (Exception ex) {
					// Unlike the other Fire methods, a failing OnError handler is recorded with
					// SetEventError directly rather than through ReportHandlerError, so a throwing
					// error handler is not invoked again for its own failure.
					ComponentException error = new ComponentException(ex, -1, "An unhandled error occurred in the Error event handler: " + ex.Message);
					((ComponentCore)obj).SetEventError(error);
				}
			}
		}

		/// <summary>
		/// signedData is a one-element in/out slot: element 0 seeds the args and receives the
		/// handler's result. The array must be non-null with at least one element whenever a
		/// handler is subscribed; without a subscriber it is left untouched.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireExternalSign(string operationId, string hashAlgorithm, string pars, string data, string[] signedData) {
			if (OnExternalSign != null) {
				OfficesignerExternalSignEventArgs args = new OfficesignerExternalSignEventArgs();
				args.Charset = obj.GetCharset();
				args._OperationId = operationId;
				args._HashAlgorithm = hashAlgorithm;
				args._Pars = pars;
				args._Data = data;
				// Only element 0 is read, so any further elements in signedData are ignored.
				args._SignedData = signedData[0];
				try {
					OnExternalSign(this, args);
				}
				catch (Exception ex) {
					ReportHandlerError(new ComponentException(ex, -1, "An unhandled error occurred in the ExternalSign event handler: " + ex.Message));
				}
				// The write-back runs even after a handler exception, so whatever the handler set
				// before throwing still reaches the core.
				signedData[0] = args._SignedData;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireNotification(string eventID, string eventParam) {
			if (OnNotification != null) {
				OfficesignerNotificationEventArgs args = new OfficesignerNotificationEventArgs();
				args.Charset = obj.GetCharset();
				args._EventID = eventID;
				args._EventParam = eventParam;
				try {
					OnNotification(this, args);
				}
				catch (Exception ex) {
					ReportHandlerError(new ComponentException(ex, -1, "An unhandled error occurred in the Notification event handler: " + ex.Message));
				}
			}
		}

		/// <summary>
		/// URI follows the same one-element in/out convention: a handler can replace the URI, and
		/// element 0 carries the change back to the caller after the handler returns or throws.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireStoreCertificate(byte[] cert, string[] URI) {
			if (OnStoreCertificate != null) {
				OfficesignerStoreCertificateEventArgs args = new OfficesignerStoreCertificateEventArgs();
				args.Charset = obj.GetCharset();
				args._Cert = cert;
				args._URI = URI[0];
				try {
					OnStoreCertificate(this, args);
				}
				catch (Exception ex) {
					ReportHandlerError(new ComponentException(ex, -1, "An unhandled error occurred in the StoreCertificate event handler: " + ex.Message));
				}
				// With no subscriber this line is skipped and URI[0] keeps the caller's original
				// value.
				URI[0] = args._URI;
			}
		}

		/// <summary>
		/// Same in/out handling as FireStoreCertificate, applied to CRL data.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireStoreCRL(byte[] CRL, string[] URI) {
			if (OnStoreCRL != null) {
				OfficesignerStoreCRLEventArgs args = new OfficesignerStoreCRLEventArgs();
				args.Charset = obj.GetCharset();
				args._CRL = CRL;
				args._URI = URI[0];
				try {
					OnStoreCRL(this, args);
				}
				catch (Exception ex) {
					ReportHandlerError(new ComponentException(ex, -1, "An unhandled error occurred in the StoreCRL event handler: " + ex.Message));
				}
				URI[0] = args._URI;
			}
		}

		/// <summary>
		/// Same in/out handling as FireStoreCertificate, applied to OCSP response data.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireStoreOCSPResponse(byte[] OCSPResponse, string[] URI) {
			if (OnStoreOCSPResponse != null) {
				OfficesignerStoreOCSPResponseEventArgs args = new OfficesignerStoreOCSPResponseEventArgs();
				args.Charset = obj.GetCharset();
				args._OCSPResponse = OCSPResponse;
				args._URI = URI[0];
				try {
					OnStoreOCSPResponse(this, args);
				}
				catch (Exception ex) {
					ReportHandlerError(new ComponentException(ex, -1, "An unhandled error occurred in the StoreOCSPResponse event handler: " + ex.Message));
				}
				URI[0] = args._URI;
			}
		}

		/// <summary>
		/// accept[0] holds the caller's initial decision and is copied into the args, so a handler
		/// that leaves Accept alone keeps that decision. For example, a core passing false gets
		/// false back unless a handler sets Accept to true; with no subscriber the array is not
		/// touched at all.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireTLSCertValidate(string serverHostname, string serverIP, bool[] accept) {
			if (OnTLSCertValidate != null) {
				OfficesignerTLSCertValidateEventArgs args = new OfficesignerTLSCertValidateEventArgs();
				args.Charset = obj.GetCharset();
				args._ServerHostname = serverHostname;
				args._ServerIP = serverIP;
				args._Accept = accept[0];
				try {
					OnTLSCertValidate(this, args);
				}
				catch (Exception ex) {
					ReportHandlerError(new ComponentException(ex, -1, "An unhandled error occurred in the TLSCertValidate event handler: " + ex.Message));
				}
				// Runs even if the handler threw, so the last Accept value the handler set before
				// failing is the one returned.
				accept[0] = args._Accept;
			}
		}


		#region Object Model
		
		// The certificates that must be rejected as trust anchors.
		[Description("The certificates that must be rejected as trust anchors.")]
		[Category("OfficeSigner")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public CertificateList BlockedCertificates {
			// Each get builds a new CertificateList around the core list, so two reads give
			// distinct wrapper objects over the same core data; a null core list reads as null.
			get {
				try {
					CertificateListCore retval_ = obj.GetBlockedCertificates();
					return retval_ != null ? new CertificateList(retval_, false, 0) : null;
				}
				catch (ComponentException e) {
					// List-valued properties surface failures as ZalreNoException, whereas the
					// scalar and settings properties use ZalreNoOfficesignerException; callers
					// catching only one of these miss the other.
					throw new ZalreNoException(e);
				}
			}
			set {
				try {
					// The setter hands the wrapper's underlying core list to the core; assigning
					// null passes null straight through.
					this.obj.SetBlockedCertificates(value != null ? (CertificateListCore) value.GetUnderlyingObject() : null);
				}
				catch (ComponentException e) {
					throw new ZalreNoException(e);
				}
			}
		}
		
		// Provides access to external signing and DC parameters.
		[Description("Provides access to external signing and DC parameters.")]
		[Category("OfficeSigner")]
		[Browsable(true)]
		[ReadOnly(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ExternalCrypto ExternalCrypto {
			// ExternalCrypto has no setter: callers change its settings through the returned
			// wrapper, which is rebuilt around the core's object on every read.
			get {
				try {
					ExternalCryptoCore retval_ = obj.GetExternalCrypto();
					return retval_ != null ? new ExternalCrypto(retval_) : null;
				}
				catch (ComponentException e) {
					throw new ZalreNoOfficesignerException(e);
				}
			}
		}
		/// <summary>
		/// The designer calls ShouldSerializeExternalCrypto to decide persistence; returning false
		/// keeps this property out of generated designer code.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeExternalCrypto() { return false; }
		
		// Additional certificates for chain validation.
		[Description("Additional certificates for chain validation.")]
		[Category("OfficeSigner")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public CertificateList KnownCertificates {
			// Follows the BlockedCertificates pattern: fresh wrapper on each read, underlying core
			// list on write, null passed through both ways.
			get {
				try {
					CertificateListCore retval_ = obj.GetKnownCertificates();
					return retval_ != null ? new CertificateList(retval_, false, 0) : null;
				}
				catch (ComponentException e) {
					throw new ZalreNoException(e);
				}
			}
			set {
				try {
					this.obj.SetKnownCertificates(value != null ? (CertificateListCore) value.GetUnderlyingObject() : null);
				}
				catch (ComponentException e) {
					throw new ZalreNoException(e);
				}
			}
		}
		
		// Additional CRLs for chain validation.
		[Description("Additional CRLs for chain validation.")]
		[Category("OfficeSigner")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public CRLList KnownCRLs {
			// Same wrapping pattern for CRLs, with CRLList and CRLListCore in place of the
			// certificate types.
			get {
				try {
					CRLListCore retval_ = obj.GetKnownCRLs();
					return retval_ != null ? new CRLList(retval_, false, 0) : null;
				}
				catch (ComponentException e) {
					throw new ZalreNoException(e);
				}
			}
			set {
				try {
					this.obj.SetKnownCRLs(value != null ? (CRLListCore) value.GetUnderlyingObject() : null);
				}
				catch (ComponentException e) {
					throw new ZalreNoException(e);
				}
			}
		}
		
		// Additional OCSP responses for chain validation.
		[Description("Additional OCSP responses for chain validation.")]
		[Category("OfficeSigner")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public OCSPResponseList KnownOCSPs {
			// Same wrapping pattern for OCSP responses, with OCSPResponseList and
			// OCSPResponseListCore.
			get {
				try {
					OCSPResponseListCore retval_ = obj.GetKnownOCSPs();
					return retval_ != null ? new OCSPResponseList(retval_, false, 0) : null;
				}
				catch (ComponentException e) {
					throw new ZalreNoException(e);
				}
			}
			set {
				try {
					this.obj.SetKnownOCSPs(value != null ? (OCSPResponseListCore) value.GetUnderlyingObject() : null);
				}
				catch (ComponentException e) {
					throw new ZalreNoException(e);
				}
			}
		}
		
		// The proxy server settings.
		[Description("The proxy server settings.")]
		[Category("OfficeSigner")]
		[Browsable(true)]
		[ReadOnly(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ProxySettings Proxy {
			// Read-only like ExternalCrypto: proxy settings are changed through the returned
			// wrapper, not by assigning a new object.
			get {
				try {
					ProxySettingsCore retval_ = obj.GetProxy();
					return retval_ != null ? new ProxySettings(retval_) : null;
				}
				catch (ComponentException e) {
					throw new ZalreNoOfficesignerException(e);
				}
			}
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeProxy() { return false; }
		
		// The certificate to be used for signing.
		[Description("The certificate to be used for signing.")]
		[Category("OfficeSigner")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Certificate SigningCertificate {
			// Wraps the core certificate in a new Certificate on each read; a null core
			// certificate reads as null.
			get {
				try {
					CertificateCore retval_ = obj.GetSigningCertificate();
					return retval_ != null ? new Certificate(retval_) : null;
				}
				catch (ComponentException e) {
					throw new ZalreNoOfficesignerException(e);
				}
			}
			// Unwraps the given Certificate to its core form and calls the setter declared on
			// SignerCore; null clears it.
			set {
				try {
					((SignerCore)obj).SetSigningCertificate(value != null ? (CertificateCore) value.Unwrap() : null);
				}
				catch (ComponentException e) {
					throw new ZalreNoOfficesignerException(e);
				}
			}
		}
		/// <summary>
		/// Persists the certificate only when one is set. This calls the getter, so a core failure
		/// here surfaces as ZalreNoOfficesignerException during designer serialization.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeSigningCertificate() { return SigningCertificate != null; }
		
		// The signing certificate chain.
		[Description("The signing certificate chain.")]
		[Category("OfficeSigner")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public CertificateList SigningChain {
			// Same list pattern as KnownCertificates, covering the signing chain.
			get {
				try {
					CertificateListCore retval_ = obj.GetSigningChain();
					return retval_ != null ? new CertificateList(retval_, false, 0) : null;
				}
				catch (ComponentException e) {
					throw new ZalreNoException(e);
				}
			}
			set {
				try {
					this.obj.SetSigningChain(value != null ? (CertificateListCore) value.GetUnderlyingObject() : null);
				}
				catch (ComponentException e) {
					throw new ZalreNoException(e);
				}
			}
		}
		
		// Manages network connection settings.
		[Description("Manages network connection settings.")]
		[Category("OfficeSigner")]
		[Browsable(true)]
		[ReadOnly(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public SocketSettings SocketSettings {
			// Read-only wrapper over the core's socket settings; ShouldSerializeSocketSettings
			// below keeps it out of designer output.
			get {
				try {
					SocketSettingsCore retval_ = obj.GetSocketSettings();
					return retval_ != null ? new SocketSettings(retval_) : null;
				}
				catch (ComponentException e) {
					throw new ZalreNoOfficesignerException(e);
				}
			}
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeSocketSettings() { return false; }
		
		// The TLS client certificate chain.
		[Description("The TLS client certificate chain.")]
		[Category("OfficeSigner")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public CertificateList TLSClientChain {
			// Same list pattern as KnownCertificates, covering the TLS client chain.
			get {
				try {
					CertificateListCore retval_ = obj.GetTLSClientChain();
					return retval_ != null ? new CertificateList(retval_, false, 0) : null;
				}
				catch (ComponentException e) {
					throw new ZalreNoException(e);
				}
			}
			set {
				try {
					this.obj.SetTLSClientChain(value != null ? (CertificateListCore) value.GetUnderlyingObject() : null);
				}
				catch (ComponentException e) {
					throw new ZalreNoException(e);
				}
			}
		}
		
		// The TLS server's certificate chain.
		[Description("The TLS server's certificate chain.")]
		[Category("OfficeSigner")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public CertificateList TLSServerChain {
			// Has no setter, and is the only list here whose wrapper is built with true as the
			// second constructor argument.
			get {
				try {
					CertificateListCore retval_ = obj.GetTLSServerChain();
					return retval_ != null ? new CertificateList(retval_, true, 0) : null;
				}
				catch (ComponentException e) {
					throw new ZalreNoException(e);
				}
			}
		}
		
		// Manages TLS layer settings.
		[Description("Manages TLS layer settings.")]
		[Category("OfficeSigner")]
		[Browsable(true)]
		[ReadOnly(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public TLSSettings TLSSettings {
			// Read-only wrapper over the core's TLS settings, kept out of designer output by
			// ShouldSerializeTLSSettings.
			get {
				try {
					TLSSettingsCore retval_ = obj.GetTLSSettings();
					return retval_ != null ? new TLSSettings(retval_) : null;
				}
				catch (ComponentException e) {
					throw new ZalreNoOfficesignerException(e);
				}
			}
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeTLSSettings() { return false; }
		
		// A list of trusted certificates for chain validation.
		[Description("A list of trusted certificates for chain validation.")]
		[Category("OfficeSigner")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public CertificateList TrustedCertificates {
			// Same list pattern as KnownCertificates, covering trusted certificates.
			get {
				try {
					CertificateListCore retval_ = obj.GetTrustedCertificates();
					return retval_ != null ? new CertificateList(retval_, false, 0) : null;
				}
				catch (ComponentException e) {
					throw new ZalreNoException(e);
				}
			}
			set {
				try {
					this.obj.SetTrustedCertificates(value != null ? (CertificateListCore) value.GetUnderlyingObject() : null);
				}
				catch (ComponentException e) {
					throw new ZalreNoException(e);
				}
			}
		}
		
		// The details of a certificate chain validation outcome.
		[Description("The details of a certificate chain validation outcome.")]
		[Category("OfficeSigner")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[ReadOnly(true)]
		[DefaultValue(0)]
		public int ChainValidationDetails {
			// Returns the core's integer as is; no decoding of the value happens in this wrapper.
			get {
				try {
					return obj.GetChainValidationDetails();
				}
				catch (ComponentException e) {
					throw new ZalreNoOfficesignerException(e);
				}
			}
		}
		
		// The general outcome of a certificate chain validation routine. Use ChainValidationDetails to get information about the reasons that contributed to the validation result.
		[Description("The general outcome of a certificate chain validation routine. Use ChainValidationDetails to get information about the reasons that contributed to the validation result.")]
		[Category("OfficeSigner")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[ReadOnly(true)]
		[DefaultValue(OfficesignerChainValidationResults.cvtValid)]
		public OfficesignerChainValidationResults ChainValidationResult {
			// Casts the core's integer to the enum without a range check, so a value outside the
			// declared members comes back as an unnamed enum value.
			get {
				try {
					return (OfficesignerChainValidationResults) obj.GetChainValidationResult();
				}
				catch (ComponentException e) {
					throw new ZalreNoOfficesignerException(e);
				}
			}
		}
		
		// The signing time from the signer's computer.
		[Description("The signing time from the signer's computer.")]
		[Category("OfficeSigner")]
		[Browsable(true)]
		[DefaultValue("")]
		public string ClaimedSigningTime {
			// Pass-through to the core; the constructor starts it as the empty string.
			get {
				try {
					return obj.GetClaimedSigningTime();
				}
				catch (ComponentException e) {
					throw new ZalreNoOfficesignerException(e);
				}
			} set {
				try {
					obj.SetClaimedSigningTime(value);
				}
				catch (ComponentException e) {
					throw new ZalreNoOfficesignerException(e);
				}
			}
		}
		
		// Defines the format of the Office document.
		[Description("Defines the format of the Office document.")]
		[Category("OfficeSigner")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[ReadOnly(true)]
		[DefaultValue(OfficesignerDocumentFormats.odfUnknown)]
		public OfficesignerDocumentFormats DocumentFormat {
			// Read-only; like ChainValidationResult, the core's integer is cast to the enum
			// unchecked.
			get {
				try {
					return (OfficesignerDocumentFormats) obj.GetDocumentFormat();
				}
				catch (ComponentException e) {
					throw new ZalreNoOfficesignerException(e);
				}
			}
		}
		
		// Specifies if an advanced signature (XAdES) will be produced.
		[Description("Specifies if an advanced signature (XAdES) will be produced.")]
		[Category("OfficeSigner")]
		[Browsable(true)]
		[DefaultValue(false)]
		public bool EnableXAdES {
			// The constructor starts this as false.
			get {
				try {
					return obj.GetEnableXAdES();
				}
				catch (ComponentException e) {
					throw new ZalreNoOfficesignerException(e);
				}
			} set {
				try {
					obj.SetEnableXAdES(value);
				}
				catch (ComponentException e) {
					throw new ZalreNoOfficesignerException(e);
				}
			}
		}
		
		// Specifies the hash algorithm to be used.
		[Description("Specifies the hash algorithm to be used.")]
		[Category("OfficeSigner")]
		[Browsable(true)]
		[DefaultValue("SHA256")]
		public string HashAlgorithm {
			// Passed to the core as a string; the constructor sets it to "SHA256", matching the
			// DefaultValue attribute.
			get {
				try {
					return obj.GetHashAlgorithm();
				}
				catch (ComponentException e) {
					throw new ZalreNoOfficesignerException(e);
				}
			} set {
				try {
					obj.SetHashAlgorithm(value);
				}
				catch (ComponentException e) {
					throw new ZalreNoOfficesignerException(e);
				}
			}
		}
		
		// Makes the component tolerant to chain validation errors.
		[Description("Makes the component tolerant to chain validation errors.")]
		[Category("OfficeSigner")]
		[Browsable(true)]
		[DefaultValue(false)]
		public bool IgnoreChainValidationErrors {
			// The constructor starts this as false.
			get {
				try {
					return obj.GetIgnoreChainValidationErrors();
				}
				catch (ComponentException e) {
					throw new ZalreNoOfficesignerException(e);
				}
			} set {
				try {
					obj.SetIgnoreChainValidationErrors(value);
				}
				catch (ComponentException e) {
					throw new ZalreNoOfficesignerException(e);
				}
			}
		}
		
		// Use this property to pass the input to component in the byte array form.
		[Description("Use this property to pass the input to component in the byte array form.")]
		[Category("OfficeSigner")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public byte[] InputBytes {
			// The setter stores a clone of the caller's array, so later edits to that array do not
			// change the core's input; null is passed through as null.
			get {
				try {
					return obj.GetInputBytes();
				}
				catch (ComponentException e) {
					throw new ZalreNoOfficesignerException(e);
				}
			} set {
				try {
					obj.SetInputBytes(value != null ? (byte[]) value.Clone() : null);
				}
				catch (ComponentException e) {
					throw new ZalreNoOfficesignerException(e);
				}
			}
		}
		
		// The file to be signed.
		[Description("The file to be signed.")]
		[Category("OfficeSigner")]
		[Browsable(true)]
		[DefaultValue("")]
		public string InputFile {
			// The constructor sets this to the empty string.
			get {
				try {
					return obj.GetInputFile();
				}
				catch (ComponentException e) {
					throw new ZalreNoOfficesignerException(e);
				}
			} set {
				try {
					obj.SetInputFile(value);
				}
				catch (ComponentException e) {
					throw new ZalreNoOfficesignerException(e);
				}
			}
		}
		
		// Stream containing the Office document.
		[Description("Stream containing the Office document.")]
		[Category("OfficeSigner")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(null)]
		public Stream InputStream {
			// The setter passes the stream itself, not a copy, through the setter declared on
			// DocumentSignerCore.
			get {
				try {
					return obj.GetInputStream();
				}
				catch (ComponentException e) {
					throw new ZalreNoOfficesignerException(e);
				}
			} set {
				try {
					((DocumentSignerCore)obj).SetInputStream(value);
				}
				catch (ComponentException e) {
					throw new ZalreNoOfficesignerException(e);
				}
			}
		}
		
		// Switches the component to the offline mode.
		[Description("Switches the component to the offline mode.")]
		[Category("OfficeSigner")]
		[Browsable(true)]
		[DefaultValue(false)]
		public bool OfflineMode {
			// The constructor starts this as false.
			get {
				try {
					return obj.GetOfflineMode();
				}
				catch (ComponentException e) {
					throw new ZalreNoOfficesignerException(e);
				}
			} set {
				try {
					obj.SetOfflineMode(value);
				}
				catch (ComponentException e) {
					throw new ZalreNoOfficesignerException(e);
				}
			}
		}
		
		// Use this property to read the output the component object has produced.
		[Description("Use this property to read the output the component object has produced.")]
		[Category("OfficeSigner")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[ReadOnly(true)]
		public byte[] OutputBytes {
			// Read-only and returned straight from the core without cloning in this wrapper.
			get {
				try {
					return obj.GetOutputBytes();
				}
				catch (ComponentException e) {
					throw new ZalreNoOfficesignerException(e);
				}
			}
		}
		
		// Defines where to save the signed document.
		[Description("Defines where to save the signed document.")]
		[Category("OfficeSigner")]
		[Browsable(true)]
		[DefaultValue("")]
		public string OutputFile {
			// The constructor sets this to the empty string.
			get {
				try {
					return obj.GetOutputFile();
				}
				catch (ComponentException e) {
					throw new ZalreNoOfficesignerException(e);
				}
			} set {
				try {
					obj.SetOutputFile(value);
				}
				catch (ComponentException e) {
					throw new ZalreNoOfficesignerException(e);
				}
			}
		}
		
		// The stream where the signed document would be saved.
		[Description("The stream where the signed document would be saved.")]
		[Category("OfficeSigner")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(null)]
		public Stream OutputStream {
			// The stream is passed through the setter declared on SignerCore; no copy is made
			// here.
			get {
				try {
					return obj.GetOutputStream();
				}
				catch (ComponentException e) {
					throw new ZalreNoOfficesignerException(e);
				}
			} set {
				try {
					((SignerCore)obj).SetOutputStream(value);
				}
				catch (ComponentException e) {
					throw new ZalreNoOfficesignerException(e);
				}
			}
		}
		
		// Specifies a pre-defined profile to apply when creating the signature.
		[Description("Specifies a pre-defined profile to apply when creating the signature.")]
		[Category("OfficeSigner")]
		[Browsable(true)]
		[DefaultValue("")]
		public string Profile {
			// The constructor sets this to the empty string.
			get {
				try {
					return obj.GetProfile();
				}
				catch (ComponentException e) {
					throw new ZalreNoOfficesignerException(e);
				}
			} set {
				try {
					obj.SetProfile(value);
				}
				catch (ComponentException e) {
					throw new ZalreNoOfficesignerException(e);
				}
			}
		}
		
		// Specifies the kind(s) of revocation check to perform.
		[Description("Specifies the kind(s) of revocation check to perform.")]
		[Category("OfficeSigner")]
		[Browsable(true)]
		[DefaultValue(OfficesignerRevocationChecks.crcAuto)]
		public OfficesignerRevocationChecks RevocationCheck {
			// Converts between the enum and the core's integer with plain casts in both
			// directions, so any integer value, named or not, reaches the core unchanged.
			get {
				try {
					return (OfficesignerRevocationChecks) obj.GetRevocationCheck();
				}
				catch (ComponentException e) {
					throw new ZalreNoOfficesignerException(e);
				}
			} set {
				try {
					this.obj.SetRevocationCheck((int) value);
				}
				catch (ComponentException e) {
					throw new ZalreNoOfficesignerException(e);
				}
			}
		}
		
		// The index of the signature to update.
		[Description("The index of the signature to update.")]
		[Category("OfficeSigner")]
		[Browsable(true)]
		[DefaultValue(0)]
		public int SignatureIndex {
			// Passed to the core without range checking here; the constructor starts it at 0.
			get {
				try {
					return obj.GetSignatureIndex();
				}
				catch (ComponentException e) {
					throw new ZalreNoOfficesignerException(e);
				}
			} set {
				try {
					obj.SetSignatureIndex(value);
				}
				catch (ComponentException e) {
					throw new ZalreNoOfficesignerException(e);
				}
			}
		}
		
		// Specifies the type of the signature to be made.
		[Description("Specifies the type of the signature to be made.")]
		[Category("OfficeSigner")]
		[Browsable(true)]
		[DefaultValue(OfficesignerSignatureTypes.ostDefault)]
		public OfficesignerSignatureTypes SignatureType {
			// Plain integer casts both ways, as with RevocationCheck; the constructor starts the
			// core value at 0.
			get {
				try {
					return (OfficesignerSignatureTypes) obj.GetSignatureType();
				}
				catch (ComponentException e) {
					throw new ZalreNoOfficesignerException(e);
				}
			} set {
				try {
					this.obj.SetSignatureType((int) value);
				}
				catch (ComponentException e) {
					throw new ZalreNoOfficesignerException(e);
				}
			}
		}
		
		// Whether to sign the core properties of the document.
		[Description("Whether to sign the core properties of the document.")]
		[Category("OfficeSigner")]
		[Browsable(true)]
		[DefaultValue(false)]
		public bool SignCoreProperties {
			// The constructor starts this as false.
			get {
				try {
					return obj.GetSignCoreProperties();
				}
				catch (ComponentException e) {
					throw new ZalreNoOfficesignerException(e);
				}
			} set {
				try {
					obj.SetSignCoreProperties(value);
				}
				catch (ComponentException e) {
					throw new ZalreNoOfficesignerException(e);
				}
			}
		}
		
		// Whether to sign the document itself.
		[Description("Whether to sign the document itself.")]
		[Category("OfficeSigner")]
		[Browsable(true)]
		[DefaultValue(true)]
		public bool SignDocument {
			// The constructor starts this as true, the only boolean default set to true.
			get {
				try {
					return obj.GetSignDocument();
				}
				catch (ComponentException e) {
					throw new ZalreNoOfficesignerException(e);
				}
			} set {
				try {
					obj.SetSignDocument(value);
				}
				catch (ComponentException e) {
					throw new ZalreNoOfficesignerException(e);
				}
			}
		}
		
		// Whether to sign the signature origin.
		[Description("Whether to sign the signature origin.")]
		[Category("OfficeSigner")]
		[Browsable(true)]
		[DefaultValue(false)]
		public bool SignSignatureOrigin {
			// The constructor starts this as false.
			get {
				try {
					return obj.GetSignSignatureOrigin();
				}
				catch (ComponentException e) {
					throw new ZalreNoOfficesignerException(e);
				}
			} set {
				try {
					obj.SetSignSignatureOrigin(value);
				}
				catch (ComponentException e) {
					throw new ZalreNoOfficesignerException(e);
				}
			}
		}
		
		// The address of the timestamping server.
		[Description("The address of the timestamping server.")]
		[Category("OfficeSigner")]
		[Browsable(true)]
		[DefaultValue("")]
		public string TimestampServer {
			// The constructor sets this to the empty string.
			get {
				try {
					return obj.GetTimestampServer();
				}
				catch (ComponentException e) {
					throw new ZalreNoOfficesignerException(e);
				}
			} set {
				try {
					obj.SetTimestampServer(value);
				}
				catch (ComponentException e) {
					throw new ZalreNoOfficesignerException(e);
				}
			}
		}
		
		// Contains the complete log of the certificate validation routine.
		[Description("Contains the complete log of the certificate validation routine.")]
		[Category("OfficeSigner")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[ReadOnly(true)]
		[DefaultValue("")]
		public string ValidationLog {
			// Read-only text supplied by the core.
			get {
				try {
					return obj.GetValidationLog();
				}
				catch (ComponentException e) {
					throw new ZalreNoOfficesignerException(e);
				}
			}
		}
		
		// Specifies which form of XAdES should be produced.
		[Description("Specifies which form of XAdES should be produced.")]
		[Category("OfficeSigner")]
		[Browsable(true)]
		[DefaultValue(OfficesignerXAdESForms.xafBES)]
		public OfficesignerXAdESForms XAdESForm {
			// Plain integer casts both ways; the constructor writes the raw value 2 to the core.
			get {
				try {
					return (OfficesignerXAdESForms) obj.GetXAdESForm();
				}
				catch (ComponentException e) {
					throw new ZalreNoOfficesignerException(e);
				}
			} set {
				try {
					this.obj.SetXAdESForm((int) value);
				}
				catch (ComponentException e) {
					throw new ZalreNoOfficesignerException(e);
				}
			}
		}
		
		// Specifies XAdES version.
		[Description("Specifies XAdES version.")]
		[Category("OfficeSigner")]
		[Browsable(true)]
		[DefaultValue(OfficesignerXAdESVersions.xav132)]
		public OfficesignerXAdESVersions XAdESVersion {
			// Plain integer casts both ways; the constructor writes the raw value 3 to the core.
			get {
				try {
					return (OfficesignerXAdESVersions) obj.GetXAdESVersion();
				}
				catch (ComponentException e) {
					throw new ZalreNoOfficesignerException(e);
				}
			} set {
				try {
					this.obj.SetXAdESVersion((int) value);
				}
				catch (ComponentException e) {
					throw new ZalreNoOfficesignerException(e);
				}
			}
		}
		
		#endregion

		// Manages some of component's settings.
		public string Config(string configurationString) {
			// License gate shared by every public method: on first use it checks rtk, which may be
			// null or set later through RuntimeLicense, and then marks the instance as passed so
			// later calls skip the check.
			if(!this.rtk_pass) {
				LicenseValidator.Check(811, typeof(Officesigner), this.rtk);
				this.rtk_pass = true;
			}
			// The exact, case-sensitive string "NodeID" is answered locally from MachineIdentity
			// and never reaches the core; every other string goes to DoConfig.
			if(configurationString == "NodeID") return MachineIdentity.GetNodeId();
			try {
				// Only ComponentException is translated below; any other exception from the core
				// propagates unchanged.
				string uLocal = this.obj.DoConfig(configurationString);
				return uLocal;
			}
			catch(ComponentException e) {
				throw new ZalreNoOfficesignerException(e);
			}
		}


		/// <summary>
		/// Passes the reply string to the core and returns the core's extracted result as is.
		/// </summary>
		public string ExtractAsyncData(string asyncReply) {
			if(!this.rtk_pass) {
				LicenseValidator.Check(811, typeof(Officesigner), this.rtk);
				this.rtk_pass = true;
			}
			try {
				string uLocal = this.obj.DoExtractAsyncData(asyncReply);
				return uLocal;
			}
			catch(ComponentException e) {
				throw new ZalreNoOfficesignerException(e);
			}
		}


		// Signs the document using a local certificate.
		public void Sign() {
			// License gate first, then the core signs using its current settings; a
			// ComponentException becomes ZalreNoOfficesignerException.
			if(!this.rtk_pass) {
				LicenseValidator.Check(811, typeof(Officesigner), this.rtk);
				this.rtk_pass = true;
			}
			try {
				this.obj.DoSign();
			}
			catch(ComponentException e) {
				throw new ZalreNoOfficesignerException(e);
			}
		}


		// Prepares the digest for external signing.
		public string SignAsyncBegin() {
			// Returns the string produced by the core's async-begin step unchanged.
			if(!this.rtk_pass) {
				LicenseValidator.Check(811, typeof(Officesigner), this.rtk);
				this.rtk_pass = true;
			}
			try {
				string uLocal = this.obj.DoSignAsyncBegin();
				return uLocal;
			}
			catch(ComponentException e) {
				throw new ZalreNoOfficesignerException(e);
			}
		}


		// Completes async sign procedure.
		public void SignAsyncEnd(string asyncReply) {
			// Hands the reply string to the core, which finishes the operation with its current
			// settings.
			if(!this.rtk_pass) {
				LicenseValidator.Check(811, typeof(Officesigner), this.rtk);
				this.rtk_pass = true;
			}
			try {
				this.obj.DoSignAsyncEnd(asyncReply);
			}
			catch(ComponentException e) {
				throw new ZalreNoOfficesignerException(e);
			}
		}


		// Performs external signing.
		public void SignExternal() {
			// The core's external signing path is where FireExternalSign can be raised, letting a
			// subscribed handler supply signed data through the in/out slot.
			if(!this.rtk_pass) {
				LicenseValidator.Check(811, typeof(Officesigner), this.rtk);
				this.rtk_pass = true;
			}
			try {
				this.obj.DoSignExternal();
			}
			catch(ComponentException e) {
				throw new ZalreNoOfficesignerException(e);
			}
		}


		// Adds a timestamp to document signature.
		public void Timestamp(int timestampType) {
			// timestampType is passed to the core as a raw integer, with no validation in this
			// wrapper.
			if(!this.rtk_pass) {
				LicenseValidator.Check(811, typeof(Officesigner), this.rtk);
				this.rtk_pass = true;
			}
			try {
				this.obj.DoTimestamp(timestampType);
			}
			catch(ComponentException e) {
				throw new ZalreNoOfficesignerException(e);
			}
		}


		// Upgrades the document's signature to the advanced (XAdES/PAdES/CAdES) form.
		public void Upgrade(int toForm) {
			// toForm is passed to the core as a raw integer, with no mapping or range check in
			// this wrapper.
			if(!this.rtk_pass) {
				LicenseValidator.Check(811, typeof(Officesigner), this.rtk);
				this.rtk_pass = true;
			}
			try {
				this.obj.DoUpgrade(toForm);
			}
			catch(ComponentException e) {
				throw new ZalreNoOfficesignerException(e);
			}
		}


	}
}
