/*
 * Presents a certificate-validation component as a thin layer over one sbx200a3 instance held in
 * obj. Each property getter and setter forwards to one of obj's members and turns sbx200m failures
 * into exceptions: ZalreNoException for the list-valued properties and
 * ZalreNoCertificatevalidatorException for the rest. The constructor builds obj with this instance
 * and a private lock, seeds obj's initial settings and records the runtime key. Each public
 * operation first makes sure the key check behind rtk_pass has run once. The public Fire* methods
 * package raw arguments into event-args objects, raise the matching event, and send any handler
 * exception to OnError and then back to obj. Dispose releases lob and obj.
 */
using System;
using System.ComponentModel;

namespace nsoftware.ZalreNo {
	/// <summary>
	/// Holds no validation logic of its own. State lives in obj, and this class adds event
	/// dispatch, key bookkeeping in rtk and rtk_pass, and exception translation around obj's
	/// members.
	/// </summary>
	public class Certificatevalidator : IDisposable, sbx200a2, sbx200o {
		/// <summary>
		/// Created once in the constructor with this instance and syncObj. Every property,
		/// operation and Charset lookup goes through it, and MyDispose releases it.
		/// </summary>
		private sbx200a3 obj;

		private static readonly Object licenseManagerLock = new Object();

		/// <summary>
		/// A separate lock object for each instance. It is passed to the sbx200a3 constructor when
		/// obj is built.
		/// </summary>
		private object syncObj;
		
		/// <summary>
		/// The stored runtime key, or null when there is none. It comes from the constructor
		/// argument, the RuntimeLicense setter, or the lazy lookup in the RuntimeLicense getter.
		/// </summary>
		private string rtk;
		/// <summary>
		/// Set to true once the key check has been done for this instance. Each public operation
		/// tests it, so sbx200b.a(265, ...) is repeated from those operations only until one call
		/// returns without throwing.
		/// </summary>
		private bool rtk_pass = false;
		/// <summary>
		/// Released and cleared by MyDispose before obj is disposed.
		/// </summary>
		private System.ComponentModel.License lob;
		
		/// <summary>
		/// Fallback used by GetHttpContext when httpCtx is unset. It returns null.
		/// </summary>
		static Object GetHttpContextBase() {
			return null;
		}
		
		/// <summary>
		/// Static, so it is one value shared by every instance. GetHttpContext prefers it over the
		/// fallback.
		/// </summary>
		static Object httpCtx = null;

		/// <summary>
		/// Returns httpCtx when it is non-null and otherwise the fallback. Any exception on either
		/// path turns into a null result instead of escaping to the caller.
		/// </summary>
		static Object GetHttpContext(){
			try {
				return httpCtx ?? GetHttpContextBase();
			} catch {
				return null;
			}
		}
		
		/// <summary>
		/// lob is disposed and then set to null, so a second call skips it. obj is disposed
		/// whenever the field is non-null.
		/// </summary>
		private void MyDispose() {
			
			if (lob != null) {
				lob.Dispose();
				lob = null;
			}
			
			if (obj != null) 
				obj.Dispose();
		}
		
		/// <summary>
		/// Chains to the full constructor with no container and no runtime key. The key check is
		/// then left to the first public operation, unless sbx200q.a() reports true.
		/// </summary>
		public Certificatevalidator() : this((IContainer) null, (string) null) {
			
		}

		/// <summary>
		/// Chains to the full constructor without a container. A non-null rtk is stored and checked
		/// during construction.
		/// </summary>
		public Certificatevalidator(string rtk) : this((IContainer) null, rtk) {
			
		}

		/// <summary>
		/// Chains to the full constructor with a null key, so only the container registration
		/// differs from the parameterless form.
		/// </summary>
		public Certificatevalidator(IContainer container) : this(container, (string) null) {
			
		}

		/// <summary>
		/// Order matters here: obj must exist before the key handling runs, and the key handling
		/// decides whether later operations still need to run the check themselves.
		/// </summary>
		public Certificatevalidator(IContainer container, string rtk) {
			// A null container skips registration. Otherwise the container receives this instance
			// through an IComponent cast.
			if (container != null) container.Add(this as IComponent);
			
			sbx200e.a();
			// An sbx200m thrown while building or seeding obj is swallowed here, so construction
			// always reaches the key handling below. Exceptions of any other type still leave the
			// constructor.
			try {
				// Created before obj because sbx200a3 takes it as a constructor argument.
				syncObj = new Object();
				obj = new sbx200a3(this, syncObj);
				// These calls reach the same obj members the property setters use. In order, they
				// seed CacheValidationResults, GracePeriod, MaxValidationTime, OfflineMode,
				// RevocationCheck (integer 1), UseDefaultTSLs, UseSystemCertificates and
				// ValidationMoment. Apart from RevocationCheck, whose enum mapping is not shown,
				// each value equals the DefaultValue attribute on that property.
				obj.c(false);
				// The literal 0 binds to obj.h(int), the overload GracePeriod uses. It does not
				// bind to the object overload that the SyncRoot setter calls.
				obj.h(0);
				obj.b(0);
				obj.b(false);
				obj.a(1);
				obj.s(false);
				obj.a(false);
				obj.a("");
			} catch (sbx200m) {}
		
			// If sbx200q.a() returns true, the instance is marked as passed and no key is stored.
			// Otherwise a non-null rtk is stored, passed to sbx200b.a with code 265 and this type,
			// and then to sbx200e.a. If sbx200b.a throws, the exception leaves the constructor
			// before rtk_pass is set.
			if (sbx200q.a()) rtk_pass = true;
			else {
				// With a null rtk nothing happens here and rtk_pass stays false, so the first
				// public operation performs the check with whatever rtk holds then.
				if (rtk != null) {
					this.rtk = rtk;
					sbx200b.a(265, typeof(Certificatevalidator), rtk);
					rtk_pass = true;
					sbx200e.a(rtk);
				}
			}
		}

		/// <summary>
		/// Browsable(false) hides the property from a property grid. DefaultValue("") marks the
		/// empty string as its unchanged state for designers.
		/// </summary>
		[Browsable(false)]
		[Category("CertificateValidator")]
		[Description("Runtime license key (derived automatically from the development license).")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[DefaultValue("")]

		public string RuntimeLicense {
			// A stored non-empty key is returned as is, with no lookup. Only a null or empty rtk
			// triggers the fetch through sbx200b.a with the same code 265 and this type.
			get {
				if ((rtk != null) && (rtk.Length > 0)) {
					return rtk;
				}
				else {
					// Any exception from the lookup is swallowed, so rtk keeps its earlier null or
					// empty value. rtCode exists only to satisfy the ref parameter and is never
					// read afterwards.
					try {
						int rtCode = 0;
						rtk = sbx200b.a(265, typeof(Certificatevalidator), ref rtCode);
					}
					catch (Exception){}
					// Only a non-empty fetched key is forwarded to sbx200e.a. A lookup that
					// returns "" or null forwards nothing.
					if (!String.IsNullOrEmpty(rtk)) {
						sbx200e.a(rtk);
					}
					// Callers never receive null. A missing key reads as the empty string, which
					// matches the DefaultValue attribute.
					if (rtk != null) {
						return rtk;
					}
					else {
						return "";
					}
				}    
			}
			// Setting the property does not touch rtk_pass, so it does not repeat or replace a
			// check that has already run.
			set {
				// The single character "-" clears the key: rtk becomes null and sbx200e.a receives
				// an empty string. A null or empty value falls through both branches and leaves
				// any earlier key in place.
				if (value == "-") {
					rtk = null;
					sbx200e.a("");
				}
				else {
					if ((value != null) && (value.Length > 0))
					{
						// The value is stored before it is forwarded, so a later read of
						// RuntimeLicense returns it without another lookup.
						rtk = value;
						sbx200e.a(rtk);
					}
				}
			}
		}

		/// <summary>
		/// Standard dispose pattern. Only the disposing path releases anything, and a call with
		/// false does nothing.
		/// </summary>
		protected virtual void Dispose(bool disposing) {
			if (disposing)
				MyDispose();

		}

		/// <summary>
		/// Releases resources first, then tells the garbage collector that finalization for this
		/// object is no longer needed.
		/// </summary>
		public void Dispose() {
			Dispose(true);
			System.GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Unlike the other events it has no XML summary. Its args carry an operation id, a string
		/// id and a raw object, as filled in by FireSupercoreIntercept.
		/// </summary>
		[Description("Allows to work with underlying SBB component.")]
		public event OnSupercoreInterceptHandler OnSupercoreIntercept;

		///<summary>Marks the end of a single certificate processing step.</summary>
		[Description("Marks the end of a single certificate processing step.")]
		public event OnAfterCertificateProcessingHandler OnAfterCertificateProcessing;

		///<summary>Marks the end of a single certificate validation step.</summary>
		[Description("Marks the end of a single certificate validation step.")]
		public event OnAfterCertificateValidationHandler OnAfterCertificateValidation;

		///<summary>Fires when a CA certificate is about to be downloaded.</summary>
		[Description("Fires when a CA certificate is about to be downloaded.")]
		public event OnBeforeCACertificateDownloadHandler OnBeforeCACertificateDownload;

		///<summary>Reports the start of certificate processing.</summary>
		[Description("Reports the start of certificate processing.")]
		public event OnBeforeCertificateProcessingHandler OnBeforeCertificateProcessing;

		///<summary>Reports the start of certificate validation.</summary>
		[Description("Reports the start of certificate validation.")]
		public event OnBeforeCertificateValidationHandler OnBeforeCertificateValidation;

		///<summary>Fires when a CRL is about to be downloaded.</summary>
		[Description("Fires when a CRL is about to be downloaded.")]
		public event OnBeforeCRLDownloadHandler OnBeforeCRLDownload;

		///<summary>Fires when a certificate's OCSP status is about to be requested.</summary>
		[Description("Fires when a certificate's OCSP status is about to be requested.")]
		public event OnBeforeOCSPDownloadHandler OnBeforeOCSPDownload;

		///<summary>Marks the success of a certificate download.</summary>
		[Description("Marks the success of a certificate download.")]
		public event OnCACertificateDownloadedHandler OnCACertificateDownloaded;

		///<summary>Requests a missing certificate from the user.</summary>
		[Description("Requests a missing certificate from the user.")]
		public event OnCACertificateNeededHandler OnCACertificateNeeded;

		///<summary>Marks the success of a CRL download.</summary>
		[Description("Marks the success of a CRL download.")]
		public event OnCRLDownloadedHandler OnCRLDownloaded;

		///<summary>Requests a missing CRL from the user.</summary>
		[Description("Requests a missing CRL from the user.")]
		public event OnCRLNeededHandler OnCRLNeeded;

		///<summary>Information about errors during certificate validation.</summary>
		[Description("Information about errors during certificate validation.")]
		public event OnErrorHandler OnError;

		///<summary>This event notifies the application about an underlying control flow event.</summary>
		[Description("This event notifies the application about an underlying control flow event.")]
		public event OnNotificationHandler OnNotification;

		///<summary>Marks the success of an OCSP request.</summary>
		[Description("Marks the success of an OCSP request.")]
		public event OnOCSPDownloadedHandler OnOCSPDownloaded;

		///<summary>This event is fired upon receipt of the TLS server's certificate, allowing the user to control its acceptance.</summary>
		[Description("This event is fired upon receipt of the TLS server's certificate, allowing the user to control its acceptance.")]
		public event OnTLSCertValidateHandler OnTLSCertValidate;
		
		///<summary>Gets or sets an object that can be used to synchronize access to this component.</summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Description("Gets or sets an object that can be used to synchronize access to this component.")]
		public Object SyncRoot {
			// Both directions go straight to obj. The getter returns whatever obj.du() reports,
			// and the setter hands the value to obj.h without updating the syncObj field of this
			// class.
			get {
				return obj.du();
			}
			set {
				obj.h(value);
			}
		}

		/// <summary>
		/// Template for every Fire method below. Build args only when a handler exists, copy
		/// Charset from obj.l(), invoke the handler, and convert a handler exception into an
		/// sbx200m report instead of letting it escape.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireSupercoreIntercept(int opId, string id, object sbbObj){
			// With no handler attached, nothing is allocated and obj is never told anything.
			if (OnSupercoreIntercept != null) {
				CertificatevalidatorSupercoreInterceptEventArgs e = new CertificatevalidatorSupercoreInterceptEventArgs();
				// Charset is read from obj at the moment the event is raised, so each event's args
				// reflect obj's current value.
				e.Charset = this.obj.l();
				e._opId = opId;
				e._id = id;
				e._obj = sbbObj;
				try {
					OnSupercoreIntercept(this, e);
				} catch (Exception ex) {
					// The exception is wrapped with code -1 and a message naming the event. For
					// example, a handler throwing "boom" yields "An unhandled error occurred in
					// the SupercoreIntercept event handler: boom". ErrorCode and Description in
					// the OnError args are taken from err.a() and err.b().
					sbx200m err = new sbx200m(ex, -1, "An unhandled error occurred in the SupercoreIntercept event handler: " + ex.Message);
					if (OnError != null) {
						CertificatevalidatorErrorEventArgs ee = new CertificatevalidatorErrorEventArgs();
						ee._ErrorCode = err.a();
						ee._Description = err.b();
						OnError(this, ee);
					}
					// obj.a(err) runs whether or not an OnError handler exists, so obj always
					// learns of the failure. Nothing is rethrown to the caller of the Fire method.
					this.obj.a(err);
				}
			}			
		}
		
		/// <summary>
		/// Raises OnAfterCertificateProcessing with the certificate string and two integers passed
		/// through unchanged. Failures are handled as in FireSupercoreIntercept.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireAfterCertificateProcessing(string cert, int validity, int validationDetails){
			if (OnAfterCertificateProcessing != null) {
				CertificatevalidatorAfterCertificateProcessingEventArgs e = new CertificatevalidatorAfterCertificateProcessingEventArgs();
				e.Charset = this.obj.l();
				e._Cert = cert;
				e._Validity = validity;
				e._ValidationDetails = validationDetails;
				try {
					OnAfterCertificateProcessing(this, e);
				} catch (Exception ex) {
					sbx200m err = new sbx200m(ex, -1, "An unhandled error occurred in the AfterCertificateProcessing event handler: " + ex.Message);
					if (OnError != null) {
						CertificatevalidatorErrorEventArgs ee = new CertificatevalidatorErrorEventArgs();
						ee._ErrorCode = err.a();
						ee._Description = err.b();
						OnError(this, ee);
					}
					this.obj.a(err);
				}
			}			
		}
		
		/// <summary>
		/// Same pattern, adding the CA certificate string to the certificate, validity and details
		/// values.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireAfterCertificateValidation(string cert, string CACert, int validity, int validationDetails){
			if (OnAfterCertificateValidation != null) {
				CertificatevalidatorAfterCertificateValidationEventArgs e = new CertificatevalidatorAfterCertificateValidationEventArgs();
				e.Charset = this.obj.l();
				e._Cert = cert;
				e._CACert = CACert;
				e._Validity = validity;
				e._ValidationDetails = validationDetails;
				try {
					OnAfterCertificateValidation(this, e);
				} catch (Exception ex) {
					sbx200m err = new sbx200m(ex, -1, "An unhandled error occurred in the AfterCertificateValidation event handler: " + ex.Message);
					if (OnError != null) {
						CertificatevalidatorErrorEventArgs ee = new CertificatevalidatorErrorEventArgs();
						ee._ErrorCode = err.a();
						ee._Description = err.b();
						OnError(this, ee);
					}
					this.obj.a(err);
				}
			}			
		}
		
		/// <summary>
		/// Passes the certificate and location strings to OnBeforeCACertificateDownload before
		/// anything is fetched.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireBeforeCACertificateDownload(string cert, string location){
			if (OnBeforeCACertificateDownload != null) {
				CertificatevalidatorBeforeCACertificateDownloadEventArgs e = new CertificatevalidatorBeforeCACertificateDownloadEventArgs();
				e.Charset = this.obj.l();
				e._Cert = cert;
				e._Location = location;
				try {
					OnBeforeCACertificateDownload(this, e);
				} catch (Exception ex) {
					sbx200m err = new sbx200m(ex, -1, "An unhandled error occurred in the BeforeCACertificateDownload event handler: " + ex.Message);
					if (OnError != null) {
						CertificatevalidatorErrorEventArgs ee = new CertificatevalidatorErrorEventArgs();
						ee._ErrorCode = err.a();
						ee._Description = err.b();
						OnError(this, ee);
					}
					this.obj.a(err);
				}
			}			
		}
		
		/// <summary>
		/// Same argument shape as FireAfterCertificateProcessing, raised through
		/// OnBeforeCertificateProcessing instead.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireBeforeCertificateProcessing(string cert, int validity, int validationDetails){
			if (OnBeforeCertificateProcessing != null) {
				CertificatevalidatorBeforeCertificateProcessingEventArgs e = new CertificatevalidatorBeforeCertificateProcessingEventArgs();
				e.Charset = this.obj.l();
				e._Cert = cert;
				e._Validity = validity;
				e._ValidationDetails = validationDetails;
				try {
					OnBeforeCertificateProcessing(this, e);
				} catch (Exception ex) {
					sbx200m err = new sbx200m(ex, -1, "An unhandled error occurred in the BeforeCertificateProcessing event handler: " + ex.Message);
					if (OnError != null) {
						CertificatevalidatorErrorEventArgs ee = new CertificatevalidatorErrorEventArgs();
						ee._ErrorCode = err.a();
						ee._Description = err.b();
						OnError(this, ee);
					}
					this.obj.a(err);
				}
			}			
		}
		
		/// <summary>
		/// Carries only the certificate and CA certificate strings, with no result values yet.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireBeforeCertificateValidation(string cert, string CACert){
			if (OnBeforeCertificateValidation != null) {
				CertificatevalidatorBeforeCertificateValidationEventArgs e = new CertificatevalidatorBeforeCertificateValidationEventArgs();
				e.Charset = this.obj.l();
				e._Cert = cert;
				e._CACert = CACert;
				try {
					OnBeforeCertificateValidation(this, e);
				} catch (Exception ex) {
					sbx200m err = new sbx200m(ex, -1, "An unhandled error occurred in the BeforeCertificateValidation event handler: " + ex.Message);
					if (OnError != null) {
						CertificatevalidatorErrorEventArgs ee = new CertificatevalidatorErrorEventArgs();
						ee._ErrorCode = err.a();
						ee._Description = err.b();
						OnError(this, ee);
					}
					this.obj.a(err);
				}
			}			
		}
		
		/// <summary>
		/// Passes certificate, CA certificate and location to OnBeforeCRLDownload. The args object
		/// is discarded after the handler returns.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireBeforeCRLDownload(string cert, string CACert, string location){
			if (OnBeforeCRLDownload != null) {
				CertificatevalidatorBeforeCRLDownloadEventArgs e = new CertificatevalidatorBeforeCRLDownloadEventArgs();
				e.Charset = this.obj.l();
				e._Cert = cert;
				e._CACert = CACert;
				e._Location = location;
				try {
					OnBeforeCRLDownload(this, e);
				} catch (Exception ex) {
					sbx200m err = new sbx200m(ex, -1, "An unhandled error occurred in the BeforeCRLDownload event handler: " + ex.Message);
					if (OnError != null) {
						CertificatevalidatorErrorEventArgs ee = new CertificatevalidatorErrorEventArgs();
						ee._ErrorCode = err.a();
						ee._Description = err.b();
						OnError(this, ee);
					}
					this.obj.a(err);
				}
			}			
		}
		
		/// <summary>
		/// Same three strings as FireBeforeCRLDownload, raised through OnBeforeOCSPDownload.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireBeforeOCSPDownload(string cert, string CACert, string location){
			if (OnBeforeOCSPDownload != null) {
				CertificatevalidatorBeforeOCSPDownloadEventArgs e = new CertificatevalidatorBeforeOCSPDownloadEventArgs();
				e.Charset = this.obj.l();
				e._Cert = cert;
				e._CACert = CACert;
				e._Location = location;
				try {
					OnBeforeOCSPDownload(this, e);
				} catch (Exception ex) {
					sbx200m err = new sbx200m(ex, -1, "An unhandled error occurred in the BeforeOCSPDownload event handler: " + ex.Message);
					if (OnError != null) {
						CertificatevalidatorErrorEventArgs ee = new CertificatevalidatorErrorEventArgs();
						ee._ErrorCode = err.a();
						ee._Description = err.b();
						OnError(this, ee);
					}
					this.obj.a(err);
				}
			}			
		}
		
		/// <summary>
		/// Reports a finished CA certificate download with the same certificate and location
		/// strings as FireBeforeCACertificateDownload.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireCACertificateDownloaded(string cert, string location){
			if (OnCACertificateDownloaded != null) {
				CertificatevalidatorCACertificateDownloadedEventArgs e = new CertificatevalidatorCACertificateDownloadedEventArgs();
				e.Charset = this.obj.l();
				e._Cert = cert;
				e._Location = location;
				try {
					OnCACertificateDownloaded(this, e);
				} catch (Exception ex) {
					sbx200m err = new sbx200m(ex, -1, "An unhandled error occurred in the CACertificateDownloaded event handler: " + ex.Message);
					if (OnError != null) {
						CertificatevalidatorErrorEventArgs ee = new CertificatevalidatorErrorEventArgs();
						ee._ErrorCode = err.a();
						ee._Description = err.b();
						OnError(this, ee);
					}
					this.obj.a(err);
				}
			}			
		}
		
		/// <summary>
		/// Gives handlers the certificate whose issuer is missing. Nothing is read back from the
		/// args afterwards.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireCACertificateNeeded(string cert){
			if (OnCACertificateNeeded != null) {
				CertificatevalidatorCACertificateNeededEventArgs e = new CertificatevalidatorCACertificateNeededEventArgs();
				e.Charset = this.obj.l();
				e._Cert = cert;
				try {
					OnCACertificateNeeded(this, e);
				} catch (Exception ex) {
					sbx200m err = new sbx200m(ex, -1, "An unhandled error occurred in the CACertificateNeeded event handler: " + ex.Message);
					if (OnError != null) {
						CertificatevalidatorErrorEventArgs ee = new CertificatevalidatorErrorEventArgs();
						ee._ErrorCode = err.a();
						ee._Description = err.b();
						OnError(this, ee);
					}
					this.obj.a(err);
				}
			}			
		}
		
		/// <summary>
		/// Reports a finished CRL download with the certificate, CA certificate and location
		/// strings.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireCRLDownloaded(string cert, string CACert, string location){
			if (OnCRLDownloaded != null) {
				CertificatevalidatorCRLDownloadedEventArgs e = new CertificatevalidatorCRLDownloadedEventArgs();
				e.Charset = this.obj.l();
				e._Cert = cert;
				e._CACert = CACert;
				e._Location = location;
				try {
					OnCRLDownloaded(this, e);
				} catch (Exception ex) {
					sbx200m err = new sbx200m(ex, -1, "An unhandled error occurred in the CRLDownloaded event handler: " + ex.Message);
					if (OnError != null) {
						CertificatevalidatorErrorEventArgs ee = new CertificatevalidatorErrorEventArgs();
						ee._ErrorCode = err.a();
						ee._Description = err.b();
						OnError(this, ee);
					}
					this.obj.a(err);
				}
			}			
		}
		
		/// <summary>
		/// Gives handlers the certificate and CA certificate for which a CRL is missing. Nothing is
		/// read back after the call.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireCRLNeeded(string cert, string CACert){
			if (OnCRLNeeded != null) {
				CertificatevalidatorCRLNeededEventArgs e = new CertificatevalidatorCRLNeededEventArgs();
				e.Charset = this.obj.l();
				e._Cert = cert;
				e._CACert = CACert;
				try {
					OnCRLNeeded(this, e);
				} catch (Exception ex) {
					sbx200m err = new sbx200m(ex, -1, "An unhandled error occurred in the CRLNeeded event handler: " + ex.Message);
					if (OnError != null) {
						CertificatevalidatorErrorEventArgs ee = new CertificatevalidatorErrorEventArgs();
						ee._ErrorCode = err.a();
						ee._Description = err.b();
						OnError(this, ee);
					}
					this.obj.a(err);
				}
			}			
		}
		
		/// <summary>
		/// Unlike the other Fire methods, an exception from an OnError handler is not reported
		/// through OnError again, which would re-enter the same failing handler. The wrapped error
		/// goes only to obj.a.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireError(int errorCode, string description){
			if (OnError != null) {
				CertificatevalidatorErrorEventArgs e = new CertificatevalidatorErrorEventArgs();
				e.Charset = this.obj.l();
				e._ErrorCode = errorCode;
				e._Description = description;
				try {
					OnError(this, e);
				} catch (Exception ex) {
					sbx200m err = new sbx200m(ex, -1, "An unhandled error occurred in the Error event handler: " + ex.Message);
					this.obj.a(err);
				}
			}
		}
		
		/// <summary>
		/// Forwards an event id and parameter string unchanged. Failures follow the same path as
		/// FireSupercoreIntercept.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireNotification(string eventID, string eventParam){
			if (OnNotification != null) {
				CertificatevalidatorNotificationEventArgs e = new CertificatevalidatorNotificationEventArgs();
				e.Charset = this.obj.l();
				e._EventID = eventID;
				e._EventParam = eventParam;
				try {
					OnNotification(this, e);
				} catch (Exception ex) {
					sbx200m err = new sbx200m(ex, -1, "An unhandled error occurred in the Notification event handler: " + ex.Message);
					if (OnError != null) {
						CertificatevalidatorErrorEventArgs ee = new CertificatevalidatorErrorEventArgs();
						ee._ErrorCode = err.a();
						ee._Description = err.b();
						OnError(this, ee);
					}
					this.obj.a(err);
				}
			}			
		}
		
		/// <summary>
		/// Reports a finished OCSP request with the certificate, CA certificate and location
		/// strings.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireOCSPDownloaded(string cert, string CACert, string location){
			if (OnOCSPDownloaded != null) {
				CertificatevalidatorOCSPDownloadedEventArgs e = new CertificatevalidatorOCSPDownloadedEventArgs();
				e.Charset = this.obj.l();
				e._Cert = cert;
				e._CACert = CACert;
				e._Location = location;
				try {
					OnOCSPDownloaded(this, e);
				} catch (Exception ex) {
					sbx200m err = new sbx200m(ex, -1, "An unhandled error occurred in the OCSPDownloaded event handler: " + ex.Message);
					if (OnError != null) {
						CertificatevalidatorErrorEventArgs ee = new CertificatevalidatorErrorEventArgs();
						ee._ErrorCode = err.a();
						ee._Description = err.b();
						OnError(this, ee);
					}
					this.obj.a(err);
				}
			}			
		}
		
		/// <summary>
		/// accept works as an in/out parameter: element 0 carries the current decision in and the
		/// handler's decision out. It is the only Fire method here that reads a result back from
		/// its args.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireTLSCertValidate(string serverHostname, string serverIP, bool[] accept){
			if (OnTLSCertValidate != null) {
				CertificatevalidatorTLSCertValidateEventArgs e = new CertificatevalidatorTLSCertValidateEventArgs();
				e.Charset = this.obj.l();
				e._ServerHostname = serverHostname;
				e._ServerIP = serverIP;
				// When a handler is attached, accept must hold at least one element. Its current
				// value seeds e._Accept, so the handler sees the prior decision.
				e._Accept = accept[0];
				try {
					OnTLSCertValidate(this, e);
				} catch (Exception ex) {
					sbx200m err = new sbx200m(ex, -1, "An unhandled error occurred in the TLSCertValidate event handler: " + ex.Message);
					if (OnError != null) {
						CertificatevalidatorErrorEventArgs ee = new CertificatevalidatorErrorEventArgs();
						ee._ErrorCode = err.a();
						ee._Description = err.b();
						OnError(this, ee);
					}
					this.obj.a(err);
				}
				// Written back after the try block, so even when the handler threw, accept[0]
				// receives whatever e._Accept held at that point. Without a handler the array is
				// left untouched.
				accept[0] = e._Accept;
			}			
		}
		
		///<summary>The certificates that must be rejected as trust anchors.</summary>
		[Browsable(false)]
		[Category("CertificateValidator")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Description("The certificates that must be rejected as trust anchors.")]
		public CertificateList BlockedCertificates {
			// Each read builds a new CertificateList around obj.br()'s list, passing false and 0
			// as the extra arguments. A null list reads as null.
			get {
				try {
					sbx200t val = obj.br();
					return val != null ? new CertificateList(val, false, 0) : null;
				} catch (sbx200m e) {
					throw new ZalreNoException(e);
				}
			}
			// Assigning null passes null to obj.c. Otherwise the underlying object is cast to
			// sbx200t, and a failed cast raises InvalidCastException, which is not translated.
			set {
				try {
					obj.c(value != null ? (sbx200t) value.GetUnderlyingObject() : null);
				} catch (sbx200m e) {
					throw new ZalreNoException(e);
				}
			}
		}

		///<summary>The certificate to be validated.</summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Category("CertificateValidator")]
		[Description("The certificate to be validated.")]
		public Certificate Certificate {
			// Each read wraps obj.bo() in a new Certificate. Errors surface as
			// ZalreNoCertificatevalidatorException, unlike the ZalreNoException used by the list
			// properties.
			get {
				try {
					sbx200v val = obj.bo();
					return val != null ? new Certificate(val) : null;
				} catch (sbx200m e) {
					throw new ZalreNoCertificatevalidatorException(e);
				}
			}
			set {
				try {
					// obj receives the unwrapped inner object, and null clears the certificate.
					obj.a(value != null ? value.Unwrap() : null);
				} catch (sbx200m e) {
					throw new ZalreNoCertificatevalidatorException(e);
				}
			}
		}

		/// <summary>
		/// Designer serialization convention: the certificate is persisted only when one is set.
		/// Because this reads the getter, a getter failure also appears here.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeCertificate() {
			return this.Certificate != null;
		}

		///<summary>The CA of the currently processed certificate.</summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[ReadOnly(true)]
		[Category("CertificateValidator")]
		[Description("The CA of the currently processed certificate.")]
		public Certificate CurrentCACertificate {
			// Read-only view of obj.b0(), wrapped anew on each read. There is no setter.
			get {
				try {
					sbx200v val = obj.b0();
					return val != null ? new Certificate(val) : null;
				} catch (sbx200m e) {
					throw new ZalreNoCertificatevalidatorException(e);
				}
			}
		}

		/// <summary>
		/// Always false, so a designer never persists this runtime-only value.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeCurrentCACertificate() {
			return false;
		}

		///<summary>The certificate that is currently being processed.</summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[ReadOnly(true)]
		[Category("CertificateValidator")]
		[Description("The certificate that is currently being processed.")]
		public Certificate CurrentCertificate {
			// Read-only view of obj.bz(), wrapped the same way as CurrentCACertificate.
			get {
				try {
					sbx200v val = obj.bz();
					return val != null ? new Certificate(val) : null;
				} catch (sbx200m e) {
					throw new ZalreNoCertificatevalidatorException(e);
				}
			}
		}

		/// <summary>
		/// Always false for the same reason as ShouldSerializeCurrentCACertificate.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeCurrentCertificate() {
			return false;
		}

		///<summary>Additional certificates for chain validation.</summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Category("CertificateValidator")]
		[Description("Additional certificates for chain validation.")]
		public CertificateList KnownCertificates {
			// Same wrapping rules as BlockedCertificates, reading through obj.bp and writing
			// through obj.a.
			get {
				try {
					sbx200t val = obj.bp();
					return val != null ? new CertificateList(val, false, 0) : null;
				} catch (sbx200m e) {
					throw new ZalreNoException(e);
				}
			}
			set {
				try {
					obj.a(value != null ? (sbx200t) value.GetUnderlyingObject() : null);
				} catch (sbx200m e) {
					throw new ZalreNoException(e);
				}
			}
		}

		///<summary>Additional CRLs for chain validation.</summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Category("CertificateValidator")]
		[Description("Additional CRLs for chain validation.")]
		public CRLList KnownCRLs {
			// Same pattern for CRLs. obj.bs supplies an sbx200ab list, and the setter casts the
			// underlying object to sbx200ab.
			get {
				try {
					sbx200ab val = obj.bs();
					return val != null ? new CRLList(val, false, 0) : null;
				} catch (sbx200m e) {
					throw new ZalreNoException(e);
				}
			}
			set {
				try {
					obj.a(value != null ? (sbx200ab) value.GetUnderlyingObject() : null);
				} catch (sbx200m e) {
					throw new ZalreNoException(e);
				}
			}
		}

		///<summary>Additional OCSP responses for chain validation.</summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Category("CertificateValidator")]
		[Description("Additional OCSP responses for chain validation.")]
		public OCSPResponseList KnownOCSPs {
			// Same pattern for OCSP responses, with sbx200ac as the underlying type for both
			// directions.
			get {
				try {
					sbx200ac val = obj.bt();
					return val != null ? new OCSPResponseList(val, false, 0) : null;
				} catch (sbx200m e) {
					throw new ZalreNoException(e);
				}
			}
			set {
				try {
					obj.a(value != null ? (sbx200ac) value.GetUnderlyingObject() : null);
				} catch (sbx200m e) {
					throw new ZalreNoException(e);
				}
			}
		}

		///<summary>The proxy server settings.</summary>
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[ReadOnly(true)]
		[Category("CertificateValidator")]
		[Description("The proxy server settings.")]
		public ProxySettings Proxy {
			// No setter. Each read returns a new ProxySettings around obj.b4(), or null.
			get {
				try {
					sbx200ad val = obj.b4();
					return val != null ? new ProxySettings(val) : null;
				} catch (sbx200m e) {
					throw new ZalreNoCertificatevalidatorException(e);
				}
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeProxy() {
			return false;
		}

		///<summary>Manages network connection settings.</summary>
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[ReadOnly(true)]
		[Category("CertificateValidator")]
		[Description("Manages network connection settings.")]
		public SocketSettings SocketSettings {
			// Read-only like Proxy, wrapping obj.b5() in a new SocketSettings on every access.
			get {
				try {
					sbx200ae val = obj.b5();
					return val != null ? new SocketSettings(val) : null;
				} catch (sbx200m e) {
					throw new ZalreNoCertificatevalidatorException(e);
				}
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeSocketSettings() {
			return false;
		}

		///<summary>The TLS client certificate chain.</summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Category("CertificateValidator")]
		[Description("The TLS client certificate chain.")]
		public CertificateList TLSClientChain {
			// Writable list like KnownCertificates, but the setter goes through obj.d.
			get {
				try {
					sbx200t val = obj.b7();
					return val != null ? new CertificateList(val, false, 0) : null;
				} catch (sbx200m e) {
					throw new ZalreNoException(e);
				}
			}
			set {
				try {
					obj.d(value != null ? (sbx200t) value.GetUnderlyingObject() : null);
				} catch (sbx200m e) {
					throw new ZalreNoException(e);
				}
			}
		}

		///<summary>The TLS server's certificate chain.</summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Category("CertificateValidator")]
		[Description("The TLS server's certificate chain.")]
		public CertificateList TLSServerChain {
			// Wrapped with true as the second CertificateList argument instead of false, and there
			// is no setter.
			get {
				try {
					sbx200t val = obj.b8();
					return val != null ? new CertificateList(val, true, 0) : null;
				} catch (sbx200m e) {
					throw new ZalreNoException(e);
				}
			}
		}

		///<summary>Manages TLS layer settings.</summary>
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[ReadOnly(true)]
		[Category("CertificateValidator")]
		[Description("Manages TLS layer settings.")]
		public TLSSettings TLSSettings {
			// Read-only wrapper, new on each read, around obj.b6().
			get {
				try {
					sbx200af val = obj.b6();
					return val != null ? new TLSSettings(val) : null;
				} catch (sbx200m e) {
					throw new ZalreNoCertificatevalidatorException(e);
				}
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeTLSSettings() {
			return false;
		}

		///<summary>A list of trusted certificates for chain validation.</summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Category("CertificateValidator")]
		[Description("A list of trusted certificates for chain validation.")]
		public CertificateList TrustedCertificates {
			// Same wrapping as the other writable certificate lists. Reads come from obj.bq and
			// writes go to obj.b.
			get {
				try {
					sbx200t val = obj.bq();
					return val != null ? new CertificateList(val, false, 0) : null;
				} catch (sbx200m e) {
					throw new ZalreNoException(e);
				}
			}
			set {
				try {
					obj.b(value != null ? (sbx200t) value.GetUnderlyingObject() : null);
				} catch (sbx200m e) {
					throw new ZalreNoException(e);
				}
			}
		}

		///<summary>Contains a list of certificates used during the chain validation routine.</summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Category("CertificateValidator")]
		[Description("Contains a list of certificates used during the chain validation routine.")]
		public CertificateList UsedCertificates {
			// Like TLSServerChain, wrapped with true and read-only.
			get {
				try {
					sbx200t val = obj.bw();
					return val != null ? new CertificateList(val, true, 0) : null;
				} catch (sbx200m e) {
					throw new ZalreNoException(e);
				}
			}
		}

		///<summary>Contains a list of CRLs used during the chain validation routine.</summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Category("CertificateValidator")]
		[Description("Contains a list of CRLs used during the chain validation routine.")]
		public CRLList UsedCRLs {
			// Read-only CRL list wrapped with true, following the same rule as UsedCertificates.
			get {
				try {
					sbx200ab val = obj.bx();
					return val != null ? new CRLList(val, true, 0) : null;
				} catch (sbx200m e) {
					throw new ZalreNoException(e);
				}
			}
		}

		///<summary>Contains a list of OCSP responses used during the chain validation routine.</summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Category("CertificateValidator")]
		[Description("Contains a list of OCSP responses used during the chain validation routine.")]
		public OCSPResponseList UsedOCSPs {
			// Read-only OCSP list wrapped with true.
			get {
				try {
					sbx200ac val = obj.by();
					return val != null ? new OCSPResponseList(val, true, 0) : null;
				} catch (sbx200m e) {
					throw new ZalreNoException(e);
				}
			}
		}

		///<summary>Enables or disables validation result caching.</summary>
		[Browsable(true)]
		[DefaultValue(false)]
		[Category("CertificateValidator")]
		[Description("Enables or disables validation result caching.")]
		public bool CacheValidationResults {
			// The constructor sets this to false through the same obj.c(bool) call the setter
			// uses.
			get {
				try {
					return obj.m();
				} catch (sbx200m e) {
					throw new ZalreNoCertificatevalidatorException(e);
				}
			}
			set {
				try {
					obj.c(value);
				} catch (sbx200m e) {
					throw new ZalreNoCertificatevalidatorException(e);
				}
			}
		}

		///<summary>The details of a certificate chain validation outcome.</summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(0)]
		[ReadOnly(true)]
		[Category("CertificateValidator")]
		[Description("The details of a certificate chain validation outcome.")]
		public int ChainValidationDetails {
			// Returned as the raw int from obj.bu(), with no conversion.
			get {
				try {
					return obj.bu();
				} catch (sbx200m e) {
					throw new ZalreNoCertificatevalidatorException(e);
				}
			}
		}

		///<summary>The general outcome of a certificate chain validation routine. Use ChainValidationDetails to get information about the reasons that contributed to the validation result.</summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(CertificatevalidatorChainValidationResults.cvtValid)]
		[ReadOnly(true)]
		[Category("CertificateValidator")]
		[Description("The general outcome of a certificate chain validation routine. Use ChainValidationDetails to get information about the reasons that contributed to the validation result.")]
		public CertificatevalidatorChainValidationResults ChainValidationResult {
			// The int from obj.bv() is cast directly. A value with no matching enum member still
			// converts, because C# enum casts are unchecked.
			get {
				try {
					return (CertificatevalidatorChainValidationResults) obj.bv();
				} catch (sbx200m e) {
					throw new ZalreNoCertificatevalidatorException(e);
				}
			}
		}

		///<summary>Specifies a grace period to apply during certificate validation.</summary>
		[Browsable(true)]
		[DefaultValue(0)]
		[Category("CertificateValidator")]
		[Description("Specifies a grace period to apply during certificate validation.")]
		public int GracePeriod {
			get {
				try {
					// @as escapes the C# keyword so the call reaches obj's member named as.
					return obj.@as();
				} catch (sbx200m e) {
					throw new ZalreNoCertificatevalidatorException(e);
				}
			}
			set {
				try {
					obj.h(value);
				} catch (sbx200m e) {
					throw new ZalreNoCertificatevalidatorException(e);
				}
			}
		}

		///<summary>Contains the validation details of the moment.</summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(0)]
		[Category("CertificateValidator")]
		[Description("Contains the validation details of the moment.")]
		public int InterimValidationDetails {
			// Settable as well as readable. Writes go to obj.n and reads come from obj.b2.
			get {
				try {
					return obj.b2();
				} catch (sbx200m e) {
					throw new ZalreNoCertificatevalidatorException(e);
				}
			}
			set {
				try {
					obj.n(value);
				} catch (sbx200m e) {
					throw new ZalreNoCertificatevalidatorException(e);
				}
			}
		}

		///<summary>Contains the validation status of the moment.</summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(CertificatevalidatorInterimValidationResults.cvtValid)]
		[Category("CertificateValidator")]
		[Description("Contains the validation status of the moment.")]
		public CertificatevalidatorInterimValidationResults InterimValidationResult {
			// Reads cast obj.b1()'s int to the enum unchecked, and writes pass the enum's integer
			// value to obj.m.
			get {
				try {
					return (CertificatevalidatorInterimValidationResults) obj.b1();
				} catch (sbx200m e) {
					throw new ZalreNoCertificatevalidatorException(e);
				}
			}
			set {
				try {
					obj.m((int) value);
				} catch (sbx200m e) {
					throw new ZalreNoCertificatevalidatorException(e);
				}
			}
		}

		///<summary>Specifies the maximum time the validation process may take.</summary>
		[Browsable(true)]
		[DefaultValue(0)]
		[Category("CertificateValidator")]
		[Description("Specifies the maximum time the validation process may take.")]
		public int MaxValidationTime {
			// The constructor seeds it with obj.b(0), the same int overload the setter calls.
			get {
				try {
					return obj.i();
				} catch (sbx200m e) {
					throw new ZalreNoCertificatevalidatorException(e);
				}
			}
			set {
				try {
					obj.b(value);
				} catch (sbx200m e) {
					throw new ZalreNoCertificatevalidatorException(e);
				}
			}
		}

		///<summary>Switches the component to the offline mode.</summary>
		[Browsable(true)]
		[DefaultValue(false)]
		[Category("CertificateValidator")]
		[Description("Switches the component to the offline mode.")]
		public bool OfflineMode {
			// The getter reads obj.g(), and the setter shares obj.b with MaxValidationTime,
			// choosing the overload by bool versus int.
			get {
				try {
					return obj.g();
				} catch (sbx200m e) {
					throw new ZalreNoCertificatevalidatorException(e);
				}
			}
			set {
				try {
					obj.b(value);
				} catch (sbx200m e) {
					throw new ZalreNoCertificatevalidatorException(e);
				}
			}
		}

		///<summary>Indicates a qualified electronic signature.</summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(CertificatevalidatorQualifieds.sqsUnknown)]
		[ReadOnly(true)]
		[Category("CertificateValidator")]
		[Description("Indicates a qualified electronic signature.")]
		public CertificatevalidatorQualifieds Qualified {
			// Read-only, with an unchecked cast from obj.at().
			get {
				try {
					return (CertificatevalidatorQualifieds) obj.at();
				} catch (sbx200m e) {
					throw new ZalreNoCertificatevalidatorException(e);
				}
			}
		}

		///<summary>Specifies the kind(s) of revocation check to perform.</summary>
		[Browsable(true)]
		[DefaultValue(CertificatevalidatorRevocationChecks.crcAuto)]
		[Category("CertificateValidator")]
		[Description("Specifies the kind(s) of revocation check to perform.")]
		public CertificatevalidatorRevocationChecks RevocationCheck {
			// The constructor calls obj.a(1), the same int overload this setter uses with the
			// enum's integer value.
			get {
				try {
					return (CertificatevalidatorRevocationChecks) obj.e();
				} catch (sbx200m e) {
					throw new ZalreNoCertificatevalidatorException(e);
				}
			}
			set {
				try {
					obj.a((int) value);
				} catch (sbx200m e) {
					throw new ZalreNoCertificatevalidatorException(e);
				}
			}
		}

		///<summary>Enables or disables the use of the default TSLs.</summary>
		[Browsable(true)]
		[DefaultValue(false)]
		[Category("CertificateValidator")]
		[Description("Enables or disables the use of the default TSLs.")]
		public bool UseDefaultTSLs {
			// Seeded to false by the constructor through obj.s.
			get {
				try {
					return obj.au();
				} catch (sbx200m e) {
					throw new ZalreNoCertificatevalidatorException(e);
				}
			}
			set {
				try {
					obj.s(value);
				} catch (sbx200m e) {
					throw new ZalreNoCertificatevalidatorException(e);
				}
			}
		}

		///<summary>Enables or disables the use of the system certificates.</summary>
		[Browsable(true)]
		[DefaultValue(false)]
		[Category("CertificateValidator")]
		[Description("Enables or disables the use of the system certificates.")]
		public bool UseSystemCertificates {
			// Seeded to false by the constructor through obj.a(bool), an overload separate from
			// the int and string forms of obj.a.
			get {
				try {
					return obj.c();
				} catch (sbx200m e) {
					throw new ZalreNoCertificatevalidatorException(e);
				}
			}
			set {
				try {
					obj.a(value);
				} catch (sbx200m e) {
					throw new ZalreNoCertificatevalidatorException(e);
				}
			}
		}

		///<summary>Contains the complete log of the certificate validation routine.</summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue("")]
		[ReadOnly(true)]
		[Category("CertificateValidator")]
		[Description("Contains the complete log of the certificate validation routine.")]
		public string ValidationLog {
			// Read-only string from obj.b3(), with no setter.
			get {
				try {
					return obj.b3();
				} catch (sbx200m e) {
					throw new ZalreNoCertificatevalidatorException(e);
				}
			}
		}

		///<summary>The time point at which chain validity is to be established.</summary>
		[Browsable(true)]
		[DefaultValue("")]
		[Category("CertificateValidator")]
		[Description("The time point at which chain validity is to be established.")]
		public string ValidationMoment {
			// Passed through as a plain string with no parsing here. The constructor seeds it with
			// an empty string through obj.a(string).
			get {
				try {
					return obj.d();
				} catch (sbx200m e) {
					throw new ZalreNoCertificatevalidatorException(e);
				}
			}
			set {
				try {
					obj.a(value);
				} catch (sbx200m e) {
					throw new ZalreNoCertificatevalidatorException(e);
				}
			}
		}
		
		/// <summary>
		/// Before answering, runs the pending key check. The key "NodeID", matched exactly and
		/// case-sensitively, is answered by sbx200c.a() without consulting obj.
		/// </summary>
		public string Config(string configurationString) { 
			// Only runs when the constructor did not mark the instance as passed. It then calls
			// sbx200b.a with whatever rtk holds, possibly null, and sets the flag. If that call
			// throws, the flag stays false and the next operation tries again.
			if (!rtk_pass) {
				sbx200b.a(265, typeof(Certificatevalidator), rtk);
				rtk_pass = true;
			};
			if (configurationString == "NodeID") return sbx200c.a();
			try {
				// Any other key goes to obj; its failures surface as
				// ZalreNoCertificatevalidatorException.
				return obj.bn(configurationString);
			}
			catch (sbx200m e) {
			throw new ZalreNoCertificatevalidatorException(e);
			}
		}

			/// <summary>
			/// Same key-check preamble, then delegates to obj.cc().
			/// </summary>
			public void RefreshCache() { 
			if (!rtk_pass) {
				sbx200b.a(265, typeof(Certificatevalidator), rtk);
				rtk_pass = true;
			};
			try {
				obj.cc();
			}
			catch (sbx200m e) {
			throw new ZalreNoCertificatevalidatorException(e);
			}
		}

			/// <summary>
			/// Same preamble, then delegates to obj.cb(). Only sbx200m failures are translated.
			/// </summary>
			public void ResetCache() { 
			if (!rtk_pass) {
				sbx200b.a(265, typeof(Certificatevalidator), rtk);
				rtk_pass = true;
			};
			try {
				obj.cb();
			}
			catch (sbx200m e) {
			throw new ZalreNoCertificatevalidatorException(e);
			}
		}

			/// <summary>
			/// Same preamble, then delegates to obj.ca().
			/// </summary>
			public void Terminate() { 
			if (!rtk_pass) {
				sbx200b.a(265, typeof(Certificatevalidator), rtk);
				rtk_pass = true;
			};
			try {
				obj.ca();
			}
			catch (sbx200m e) {
			throw new ZalreNoCertificatevalidatorException(e);
			}
		}

			/// <summary>
			/// Same preamble, then returns obj.b9()'s int unchanged.
			/// </summary>
			public int Validate() { 
			if (!rtk_pass) {
				sbx200b.a(265, typeof(Certificatevalidator), rtk);
				rtk_pass = true;
			};
			try {
				return obj.b9();
			}
			catch (sbx200m e) {
			throw new ZalreNoCertificatevalidatorException(e);
			}
		}

			/// <summary>
			/// Passes emailAddress unchanged to obj.b(string) and returns its int result.
			/// </summary>
			public int ValidateForSMIME(string emailAddress) { 
			if (!rtk_pass) {
				sbx200b.a(265, typeof(Certificatevalidator), rtk);
				rtk_pass = true;
			};
			try {
				return obj.b(emailAddress);
			}
			catch (sbx200m e) {
			throw new ZalreNoCertificatevalidatorException(e);
			}
		}

			/// <summary>
			/// Passes URL and IPAddress unchanged, in that order, to obj.a(string, string) and
			/// returns its int result.
			/// </summary>
			public int ValidateForSSL(string URL, string IPAddress) { 
			if (!rtk_pass) {
				sbx200b.a(265, typeof(Certificatevalidator), rtk);
				rtk_pass = true;
			};
			try {
				return obj.a(URL, IPAddress);
			}
			catch (sbx200m e) {
			throw new ZalreNoCertificatevalidatorException(e);
			}
		}

		/// <summary>
		/// Each handler receives the sender, which is this component whenever a Fire method raises
		/// the event, and the matching args type. The same shape repeats for every delegate below.
		/// </summary>
		public delegate void OnAfterCertificateProcessingHandler(object sender, CertificatevalidatorAfterCertificateProcessingEventArgs e);
		public delegate void OnAfterCertificateValidationHandler(object sender, CertificatevalidatorAfterCertificateValidationEventArgs e);
		public delegate void OnBeforeCACertificateDownloadHandler(object sender, CertificatevalidatorBeforeCACertificateDownloadEventArgs e);
		public delegate void OnBeforeCRLDownloadHandler(object sender, CertificatevalidatorBeforeCRLDownloadEventArgs e);
		public delegate void OnBeforeCertificateProcessingHandler(object sender, CertificatevalidatorBeforeCertificateProcessingEventArgs e);
		public delegate void OnBeforeCertificateValidationHandler(object sender, CertificatevalidatorBeforeCertificateValidationEventArgs e);
		public delegate void OnBeforeOCSPDownloadHandler(object sender, CertificatevalidatorBeforeOCSPDownloadEventArgs e);
		public delegate void OnCACertificateDownloadedHandler(object sender, CertificatevalidatorCACertificateDownloadedEventArgs e);
		public delegate void OnCACertificateNeededHandler(object sender, CertificatevalidatorCACertificateNeededEventArgs e);
		public delegate void OnCRLDownloadedHandler(object sender, CertificatevalidatorCRLDownloadedEventArgs e);
		public delegate void OnCRLNeededHandler(object sender, CertificatevalidatorCRLNeededEventArgs e);
		public delegate void OnErrorHandler(object sender, CertificatevalidatorErrorEventArgs e);
		public delegate void OnNotificationHandler(object sender, CertificatevalidatorNotificationEventArgs e);
		public delegate void OnOCSPDownloadedHandler(object sender, CertificatevalidatorOCSPDownloadedEventArgs e);
		public delegate void OnSupercoreInterceptHandler(object sender, CertificatevalidatorSupercoreInterceptEventArgs e);
		public delegate void OnTLSCertValidateHandler(object sender, CertificatevalidatorTLSCertValidateEventArgs e);
	}
}
