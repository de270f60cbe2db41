/*
 * Wraps an OfficequicksignerCore object and exposes its signing settings and operations as a
 * component with events. The constructor creates the core with a shared sync object and default
 * settings, then settles the license state. That state is settled in one of three ways: a
 * pre-licensed environment passes at once, a key given to the constructor is validated and
 * registered at once, and otherwise the first call to any operation method validates with whatever
 * key is in rtk. Each property and operation forwards to the core and turns a CoreException into
 * ZalreNoOfficequicksignerException; SigningChain turns it into ZalreNoException instead. The core
 * calls back into the Fire methods, which raise the public events; an exception from a handler is
 * wrapped with code -1, shown to OnError where that applies, and handed back to the core through
 * RaiseEventError.
 */
using System;
using System.ComponentModel;
using System.IO;
#pragma warning disable 1591

namespace nsoftware.ZalreNo {
	public class Officequicksigner : System.IDisposable, IOfficequicksignerEventSink, IZalreNoComponent {
		#region Object model

		/// <summary>
		/// Always returns null, so GetHttpContext yields null whenever httpCtx is unset.
		/// </summary>
		private static object GetHttpContextBase() {
			return null;
		}

		/// <summary>
		/// Returns the static httpCtx when it is set and otherwise the fallback; any exception on
		/// the way also yields null.
		/// </summary>
		private static object GetHttpContext() {
			try
			{
				return httpCtx ?? GetHttpContextBase();
			}
			catch 
			{
				return null;
			}
		}

		/// <summary>
		/// The core object that every property, event argument charset and operation goes through;
		/// it is assigned in the constructor.
		/// </summary>
		private OfficequicksignerCore obj;
		/// <summary>
		/// Created in the constructor and handed to the core; the SyncRoot property reads and
		/// writes the sync root through the core, not through this field.
		/// </summary>
		private Object syncObj;
		/// <summary>
		/// Runtime key taken from the constructor or from RuntimeLicense, and passed to
		/// LicenseValidator.Validate by the operation methods; it can still be null when they run.
		/// </summary>
		private string rtk;
		/// <summary>
		/// Set once a license check has passed; while it is false, each operation method validates
		/// before it forwards to the core.
		/// </summary>
		private bool rtk_pass;
		/// <summary>
		/// Released and set to null in MyDispose.
		/// </summary>
		private System.ComponentModel.License lob;

		/// <include file='Officequicksigner.xml' path='doc/class[@name="Officequicksigner"]/method[@name=".cctor"]/*' />
		private static readonly Object licenseManagerLock = new object();
		/// <summary>
		/// Static and shared by all instances; GetHttpContext reads it and it starts as null.
		/// </summary>
		private static object httpCtx = null;

		/// <summary>
		/// Handler signatures for the four public events; each receives this component as sender.
		/// </summary>
		public delegate void OnErrorHandler(object sender, OfficequicksignerErrorEventArgs e);
		public delegate void OnExternalSignHandler(object sender, OfficequicksignerExternalSignEventArgs e);
		public delegate void OnNotificationHandler(object sender, OfficequicksignerNotificationEventArgs e);
		public delegate void OnSupercoreInterceptHandler(object sender, OfficequicksignerSupercoreInterceptEventArgs e);

		/// <include file='Officequicksigner.xml' path='doc/class[@name="Officequicksigner"]/method[@name=".ctor"]/*' />
		public Officequicksigner() : this(null, null) {
		}

		/// <include file='Officequicksigner.xml' path='doc/class[@name="Officequicksigner"]/method[@name=".ctor(string)"]/*' />
		public Officequicksigner(string rtk) : this(null, rtk) {
		}

		/// <include file='Officequicksigner.xml' path='doc/class[@name="Officequicksigner"]/method[@name=".ctor(System.ComponentModel.IContainer)"]/*' />
		public Officequicksigner(System.ComponentModel.IContainer container) : this(container, null) {
		}

		/// <include file='Officequicksigner.xml' path='doc/class[@name="Officequicksigner"]/method[@name=".ctor(System.ComponentModel.IContainer,string)"]/*' />
			public Officequicksigner(System.ComponentModel.IContainer container, string rtk) {
			// Registers with a designer container only when one is given; the runtime-key
			// constructors pass null and skip this step.
			if (container != null) {
				container.Add((object)this as System.ComponentModel.IComponent);
			}
				// Runs before any key is stored, so the SetKey call further down finds the
				// registry already set up.
				RuntimeKeyRegistry.Initialize();
			
			try {
				// The sync object must exist before the core, because the core receives it in its
				// constructor.
				syncObj = new object();
				obj = new OfficequicksignerCore(this, syncObj);
				// These defaults match the DefaultValue attributes on HashAlgorithm, InputFile,
				// OutputFile, SignCoreProperties, SignDocument and SignSignatureOrigin. If a
				// CoreException occurs here it is caught, and construction goes on.
				obj.SetHashAlgorithm("SHA256");
				obj.SetInputFile("");
				obj.SetOutputFile("");
				obj.SetSignatureType(0);
				obj.SetSignCoreProperties(false);
				obj.SetSignDocument(true);
				obj.SetSignSignatureOrigin(false);
			} catch (CoreException) {
			}

			// In a pre-licensed environment the key argument is ignored and not stored, so a later
			// RuntimeLicense read has to look the key up.
			if (LicenseEnvironment.IsPreLicensed()) {
				rtk_pass = true;
				return;
			}
			
			// An explicit key is validated now, kept in rtk and registered; with a null key the
			// constructor ends with rtk_pass false, and validation moves to the first operation
			// call.
			if (rtk != null) {
				this.rtk = rtk;
				LicenseValidator.Validate(813, typeof(Officequicksigner), rtk);
				rtk_pass = true;
				RuntimeKeyRegistry.SetKey(rtk);
				return;
			}
				
		}

		/// <summary>
		/// The license object is set to null after disposal, so a second call skips it; obj is
		/// disposed but not cleared, so a second call disposes it again.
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

		/// <include file='Officequicksigner.xml' path='doc/class[@name="Officequicksigner"]/method[@name="RTK_get"]/*' />
		[DefaultValue("")]
		[Category("OfficeQuickSigner")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Description("Runtime license key (derived automatically from the development license).")]
		[Browsable(false)]
		public string RuntimeLicense {
			// A cached non-empty key is returned as it is. Otherwise a key is requested from
			// LicenseValidator, any exception is ignored, a non-empty result is registered, and
			// null becomes "", so callers never receive null.
			get {
				if (rtk != null && rtk.Length > 0) {
					return rtk;
				}
				try {
					int retVal = 0;
					rtk = LicenseValidator.GetRuntimeKey(813, typeof(Officequicksigner), ref retVal);
				}
				catch (Exception) {
				}

				if (!(String.IsNullOrEmpty(rtk))) {
				    RuntimeKeyRegistry.SetKey(rtk);
				}
				
				if (rtk != null)
					return rtk;
				return "";
			}
					// The value "-" clears the key and registers "". A null or empty value is
					// ignored and the old key stays. Any other value, for example "ABC", is stored
					// and registered.
					set {
				if (value == "-") {
					rtk = null;
					RuntimeKeyRegistry.SetKey("");
					return;
				}

				if (value != null && value.Length > 0) {
				        rtk = value;
				    RuntimeKeyRegistry.SetKey(rtk);
				    }
			}
		}

		/// <summary>
		/// Cleanup runs only when disposing is true; with false the method does nothing.
		/// </summary>
		protected virtual void Dispose(bool disposing){

			if(disposing){
				MyDispose();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			// Dispose has already released everything here, so a finalizer call for this object is
			// not needed.
			GC.SuppressFinalize(this);
		}
		

		/// <include file='Officequicksigner.xml' path='doc/class[@name="Officequicksigner"]/event[@name="OnSupercoreIntercept"]/*' />
		[Description("Allows to work with underlying SBB component.")]
		public event OnSupercoreInterceptHandler OnSupercoreIntercept;
		/// <include file='Officequicksigner.xml' path='doc/class[@name="Officequicksigner"]/event[@name="OnError"]/*' />
		[Description("Information about errors during signing.")]
		public event OnErrorHandler OnError;
		/// <include file='Officequicksigner.xml' path='doc/class[@name="Officequicksigner"]/event[@name="OnExternalSign"]/*' />
		[Description("Handles remote or external signing initiated by the SignExternal method or other source.")]
		public event OnExternalSignHandler OnExternalSign;
		/// <include file='Officequicksigner.xml' path='doc/class[@name="Officequicksigner"]/event[@name="OnNotification"]/*' />
		[Description("This event notifies the application about an underlying control flow event.")]
		public event OnNotificationHandler OnNotification;

		/// <summary>Gets or sets an object that can be used to synchronize access to this component.</summary>
		/// <include file='../include/general.xml' path='description[@name="sync"]/*'/>
		[Description("Gets or sets an object that can be used to synchronize access to this component.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object SyncRoot {
			// Both accessors pass through to the core, so the value comes from wherever the core
			// keeps it.
			get { return obj.GetSyncRoot(); }
			set { obj.SetSyncRoot(value); }
		}

		// Fire events
		/// <include file='Officequicksigner.xml' path='doc/class[@name="Officequicksigner"]/method[@name="FireSupercoreIntercept"]/*' />
			[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireSupercoreIntercept(int opId, string id, object sbbObj){
			// Event arguments are built only when there is a subscriber; with none the call does
			// nothing.
			if (OnSupercoreIntercept != null){
				OfficequicksignerSupercoreInterceptEventArgs e = new OfficequicksignerSupercoreInterceptEventArgs();
				e.Charset = obj.GetCharset();
				e._opId = opId;
				e._id = id;
				e._obj = sbbObj;
				// A handler exception is wrapped with code -1 and its message is added to the
				// description. OnError sees it first, then the core gets it through
				// RaiseEventError.
				try{
					OnSupercoreIntercept(this, e);
				}
				catch(Exception ex){
					CoreException tex;
					tex = new CoreException(ex, -1, "An unhandled error occurred in the SupercoreIntercept event handler: " + ex.Message);
					// OnError is invoked directly here, not through FireError, so an exception
					// thrown by that handler is not caught in this method.
					if (OnError != null){
						OfficequicksignerErrorEventArgs errEvent = new OfficequicksignerErrorEventArgs();
						errEvent._ErrorCode = tex.GetCode();
						errEvent._Description = tex.GetDescription();
						OnError(this, errEvent);
					}
					obj.RaiseEventError(tex);
				}
			}
		}
		/// <include file='Officequicksigner.xml' path='doc/class[@name="Officequicksigner"]/method[@name="FireError"]/*' />
			[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireError(int errorCode, string description){
			// A failing OnError handler goes straight to RaiseEventError and is not reported to
			// OnError again, which would call the same handler once more.
			if (OnError != null){
				OfficequicksignerErrorEventArgs e = new OfficequicksignerErrorEventArgs();
				e.Charset = obj.GetCharset();
				e._ErrorCode = errorCode;
				e._Description = description;
				try{
					OnError(this, e);
				}
				catch(Exception ex){
					CoreException tex;
					tex = new CoreException(ex, -1, "An unhandled error occurred in the Error event handler: " + ex.Message);
					obj.RaiseEventError(tex);
				}
			}
		}
		/// <include file='Officequicksigner.xml' path='doc/class[@name="Officequicksigner"]/method[@name="FireExternalSign"]/*' />
			[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireExternalSign(string operationId, string hashAlgorithm, string pars, string data, string[] signedData){
			// signedData is a one-element in/out array. Element 0 seeds e.SignedData, a handler
			// may replace it through the SignedData setter, and the result is written back. With
			// no subscriber the array is left untouched.
			if (OnExternalSign != null){
				OfficequicksignerExternalSignEventArgs e = new OfficequicksignerExternalSignEventArgs();
				e.Charset = obj.GetCharset();
				e._OperationId = operationId;
				e._HashAlgorithm = hashAlgorithm;
				e._Pars = pars;
				e._Data = data;
				// With a subscriber, signedData must be non-null and hold at least one element, or
				// this line throws before any handler runs.
				e._SignedData = signedData[0];
				try{
					OnExternalSign(this, e);
				}
				catch(Exception ex){
					CoreException tex;
					tex = new CoreException(ex, -1, "An unhandled error occurred in the ExternalSign event handler: " + ex.Message);
					if (OnError != null){
						OfficequicksignerErrorEventArgs errEvent = new OfficequicksignerErrorEventArgs();
						errEvent._ErrorCode = tex.GetCode();
						errEvent._Description = tex.GetDescription();
						OnError(this, errEvent);
					}
					obj.RaiseEventError(tex);
				}
				// This runs after the catch, so a value the handler set before it threw is still
				// returned to the core.
				signedData[0] = e._SignedData;
			}
		}
		/// <include file='Officequicksigner.xml' path='doc/class[@name="Officequicksigner"]/method[@name="FireNotification"]/*' />
			[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireNotification(string eventID, string eventParam){
			// Same pattern as the other events: arguments are built only for subscribers, and a
			// handler exception reaches OnError and then the core.
			if (OnNotification != null){
				OfficequicksignerNotificationEventArgs e = new OfficequicksignerNotificationEventArgs();
				e.Charset = obj.GetCharset();
				e._EventID = eventID;
				e._EventParam = eventParam;
				try{
					OnNotification(this, e);
				}
				catch(Exception ex){
					CoreException tex;
					tex = new CoreException(ex, -1, "An unhandled error occurred in the Notification event handler: " + ex.Message);
					if (OnError != null){
						OfficequicksignerErrorEventArgs errEvent = new OfficequicksignerErrorEventArgs();
						errEvent._ErrorCode = tex.GetCode();
						errEvent._Description = tex.GetDescription();
						OnError(this, errEvent);
					}
					obj.RaiseEventError(tex);
				}
			}
		}

		// Properties
		/// <include file='Officequicksigner.xml' path='doc/class[@name="Officequicksigner"]/property[@name="ExternalCrypto"]/*' />
		[Browsable(true)]
		[Category("OfficeQuickSigner")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Description("Provides access to external signing and DC parameters.")]
		[ReadOnly(true)]
		public ExternalCrypto ExternalCrypto{
			// Each read wraps the core object in a new ExternalCrypto; a null core value gives
			// null. There is no setter.
			get {
				try{
					ExternalCryptoCore tmp = obj.GetExternalCrypto();
					return (tmp != null) ? new ExternalCrypto(tmp) : null;
				} catch (CoreException ex) {
					throw new ZalreNoOfficequicksignerException(ex);
				}
			
			}
			}
		/// <summary>
		/// Tells the designer never to serialize this property.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeExternalCrypto() {
			return false;
		}

		/// <include file='Officequicksigner.xml' path='doc/class[@name="Officequicksigner"]/property[@name="SigningCertificate"]/*' />
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Category("OfficeQuickSigner")]
		[Description("The certificate to be used for signing.")]
		public Certificate SigningCertificate{
			// Each read builds a new Certificate wrapper, so two reads return different objects
			// around the same core certificate.
			get {
				try{
					CertificateCore tmp = obj.GetSigningCertificate();
					return (tmp != null) ? new Certificate(tmp) : null;
				} catch (CoreException ex) {
					throw new ZalreNoOfficequicksignerException(ex);
				}
			
			}
			set {
				try{
					// Stores the unwrapped core certificate; null clears the signing certificate.
					obj.SetSigningCertificate(((value != null) ?  value.Unwrap() : null));
				} catch (CoreException ex) {
					throw new ZalreNoOfficequicksignerException(ex);
				}
			
			}
			}
		/// <summary>
		/// Serialized only while a certificate is set; it reads the getter, which can throw
		/// ZalreNoOfficequicksignerException.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeSigningCertificate() {
			return (SigningCertificate != null);
		}

		/// <include file='Officequicksigner.xml' path='doc/class[@name="Officequicksigner"]/property[@name="SigningChain"]/*' />
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Browsable(false)]
		[Category("OfficeQuickSigner")]
		[Description("The signing certificate chain.")]
		public CertificateList SigningChain{
			// Each read wraps the core list in a new CertificateList; a null core list gives null.
			get {
				try{
					CertificateListCore tmp = obj.GetSigningChain();
					// Unlike the other properties, errors here are rethrown as the base
					// ZalreNoException.
					return (tmp != null) ? new CertificateList(tmp, false, 0) : null;
				} catch (CoreException ex) {
					throw new ZalreNoException(ex);
				}
			
			}
			set {
				try{
					// The wrapper's underlying object must be a CertificateListCore, or the cast
					// throws InvalidCastException, which is not turned into ZalreNoException.
					obj.SetSigningChain(((value != null) ?  (CertificateListCore)value.GetUnderlyingObject() : null));
				} catch (CoreException ex) {
					throw new ZalreNoException(ex);
				}
			
			}
			}

		/// <include file='Officequicksigner.xml' path='doc/class[@name="Officequicksigner"]/property[@name="DocumentFormat"]/*' />
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Category("OfficeQuickSigner")]
		[DefaultValue(OfficequicksignerDocumentFormats.odfUnknown)]
		[Description("Defines the format of the Office document.")]
		[ReadOnly(true)]
		public OfficequicksignerDocumentFormats DocumentFormat{
			get {
				try{
					// The core's integer is cast to the enum without any range check, so a value
					// with no named member passes through as it is.
					return (OfficequicksignerDocumentFormats) obj.GetDocumentFormat();
				} catch (CoreException ex) {
					throw new ZalreNoOfficequicksignerException(ex);
				}
			
			}
			}

		/// <include file='Officequicksigner.xml' path='doc/class[@name="Officequicksigner"]/property[@name="HashAlgorithm"]/*' />
		[Browsable(true)]
		[Category("OfficeQuickSigner")]
		[DefaultValue("SHA256")]
		[Description("Specifies the hash algorithm to be used.")]
		public string HashAlgorithm{
			get {
				try{
					return (string) obj.GetHashAlgorithm();
				} catch (CoreException ex) {
					throw new ZalreNoOfficequicksignerException(ex);
				}
			
			}
			set {
				try{
					obj.SetHashAlgorithm(value);
				} catch (CoreException ex) {
					throw new ZalreNoOfficequicksignerException(ex);
				}
			
			}
			}

		/// <include file='Officequicksigner.xml' path='doc/class[@name="Officequicksigner"]/property[@name="InputBytes"]/*' />
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Category("OfficeQuickSigner")]
		[Description("Use this property to pass the input to component in the byte array form.")]
		public byte[] InputBytes{
			get {
				try{
					return (byte[]) obj.GetInputBytes();
				} catch (CoreException ex) {
					throw new ZalreNoOfficequicksignerException(ex);
				}
			
			}
			set {
				try{
					// The setter stores a copy, so later changes to the caller's array do not
					// reach the core; null is passed on as null.
					obj.SetInputBytes((byte[]) ((value==null) ? null : ((byte[]) value.Clone())));
				} catch (CoreException ex) {
					throw new ZalreNoOfficequicksignerException(ex);
				}
			
			}
			}

		/// <include file='Officequicksigner.xml' path='doc/class[@name="Officequicksigner"]/property[@name="InputFile"]/*' />
		[Browsable(true)]
		[Category("OfficeQuickSigner")]
		[DefaultValue("")]
		[Description("The file to be signed.")]
		public string InputFile{
			get {
				try{
					return (string) obj.GetInputFile();
				} catch (CoreException ex) {
					throw new ZalreNoOfficequicksignerException(ex);
				}
			
			}
			set {
				try{
					obj.SetInputFile(value);
				} catch (CoreException ex) {
					throw new ZalreNoOfficequicksignerException(ex);
				}
			
			}
			}

		/// <include file='Officequicksigner.xml' path='doc/class[@name="Officequicksigner"]/property[@name="InputStream"]/*' />
		[Browsable(false)]
		[Category("OfficeQuickSigner")]
		[DefaultValue(null)]
		[Description("Stream containing the Office document.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Stream InputStream{
			get {
				try{
					return (Stream) obj.GetInputStream();
				} catch (CoreException ex) {
					throw new ZalreNoOfficequicksignerException(ex);
				}
			
			}
			set {
				try{
					obj.SetInputStream((Stream) value);
				} catch (CoreException ex) {
					throw new ZalreNoOfficequicksignerException(ex);
				}
			
			}
			}

		/// <include file='Officequicksigner.xml' path='doc/class[@name="Officequicksigner"]/property[@name="OutputBytes"]/*' />
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Category("OfficeQuickSigner")]
		[Description("Use this property to read the output the component object has produced.")]
		[ReadOnly(true)]
		public byte[] OutputBytes{
			get {
				try{
					// Read-only; the value comes from the core as it is.
					return (byte[]) obj.GetOutputBytes();
				} catch (CoreException ex) {
					throw new ZalreNoOfficequicksignerException(ex);
				}
			
			}
			}

		/// <include file='Officequicksigner.xml' path='doc/class[@name="Officequicksigner"]/property[@name="OutputFile"]/*' />
		[Browsable(true)]
		[Category("OfficeQuickSigner")]
		[DefaultValue("")]
		[Description("Defines where to save the signed document.")]
		public string OutputFile{
			get {
				try{
					return (string) obj.GetOutputFile();
				} catch (CoreException ex) {
					throw new ZalreNoOfficequicksignerException(ex);
				}
			
			}
			set {
				try{
					obj.SetOutputFile(value);
				} catch (CoreException ex) {
					throw new ZalreNoOfficequicksignerException(ex);
				}
			
			}
			}

		/// <include file='Officequicksigner.xml' path='doc/class[@name="Officequicksigner"]/property[@name="OutputStream"]/*' />
		[Browsable(false)]
		[Category("OfficeQuickSigner")]
		[DefaultValue(null)]
		[Description("The stream where the signed document would be saved.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Stream OutputStream{
			get {
				try{
					return (Stream) obj.GetOutputStream();
				} catch (CoreException ex) {
					throw new ZalreNoOfficequicksignerException(ex);
				}
			
			}
			set {
				try{
					obj.SetOutputStream((Stream) value);
				} catch (CoreException ex) {
					throw new ZalreNoOfficequicksignerException(ex);
				}
			
			}
			}

		/// <include file='Officequicksigner.xml' path='doc/class[@name="Officequicksigner"]/property[@name="SignatureType"]/*' />
		[Browsable(true)]
		[Category("OfficeQuickSigner")]
		[DefaultValue(OfficequicksignerSignatureTypes.ostDefault)]
		[Description("Specifies the type of the signature to be made.")]
		public OfficequicksignerSignatureTypes SignatureType{
			get {
				try{
					return (OfficequicksignerSignatureTypes) obj.GetSignatureType();
				} catch (CoreException ex) {
					throw new ZalreNoOfficequicksignerException(ex);
				}
			
			}
			set {
				try{
					// The enum is stored in the core as its integer value, and the getter casts it
					// back.
					obj.SetSignatureType((int) value);
				} catch (CoreException ex) {
					throw new ZalreNoOfficequicksignerException(ex);
				}
			
			}
			}

		/// <include file='Officequicksigner.xml' path='doc/class[@name="Officequicksigner"]/property[@name="SignCoreProperties"]/*' />
		[Browsable(true)]
		[Category("OfficeQuickSigner")]
		[DefaultValue(false)]
		[Description("Whether to sign the core properties of the document.")]
		public bool SignCoreProperties{
			get {
				try{
					return (bool) obj.GetSignCoreProperties();
				} catch (CoreException ex) {
					throw new ZalreNoOfficequicksignerException(ex);
				}
			
			}
			set {
				try{
					obj.SetSignCoreProperties(value);
				} catch (CoreException ex) {
					throw new ZalreNoOfficequicksignerException(ex);
				}
			
			}
			}

		/// <include file='Officequicksigner.xml' path='doc/class[@name="Officequicksigner"]/property[@name="SignDocument"]/*' />
		[Browsable(true)]
		[Category("OfficeQuickSigner")]
		[DefaultValue(true)]
		[Description("Whether to sign the document itself.")]
		public bool SignDocument{
			get {
				try{
					return (bool) obj.GetSignDocument();
				} catch (CoreException ex) {
					throw new ZalreNoOfficequicksignerException(ex);
				}
			
			}
			set {
				try{
					obj.SetSignDocument(value);
				} catch (CoreException ex) {
					throw new ZalreNoOfficequicksignerException(ex);
				}
			
			}
			}

		/// <include file='Officequicksigner.xml' path='doc/class[@name="Officequicksigner"]/property[@name="SignSignatureOrigin"]/*' />
		[Browsable(true)]
		[Category("OfficeQuickSigner")]
		[DefaultValue(false)]
		[Description("Whether to sign the signature origin.")]
		public bool SignSignatureOrigin{
			get {
				try{
					return (bool) obj.GetSignSignatureOrigin();
				} catch (CoreException ex) {
					throw new ZalreNoOfficequicksignerException(ex);
				}
			
			}
			set {
				try{
					obj.SetSignSignatureOrigin(value);
				} catch (CoreException ex) {
					throw new ZalreNoOfficequicksignerException(ex);
				}
			
			}
			}
	#endregion

				/// <summary>
				/// The license check runs before the "NodeID" shortcut, so even that query
				/// validates on the first call. Only the exact, case-sensitive string "NodeID" is
				/// answered by NodeIdProvider; any other string goes to the core.
				/// </summary>
				public string Config(string configurationString) {
// Same lazy check as in every operation method: validate once with rtk, which may be null, then
// set rtk_pass so later calls skip it.
if (!rtk_pass) {
					LicenseValidator.Validate(813, typeof(Officequicksigner), rtk);
					rtk_pass = true;
}

		if (configurationString == "NodeID")
			return NodeIdProvider.GetNodeId();
		try{
			return obj.Config(configurationString);
		}
		catch(CoreException ex){
			throw new ZalreNoOfficequicksignerException(ex);
		}
	}
	/// <summary>
	/// The asyncReply string is passed to the core unchanged, and the core's string result is
	/// returned.
	/// </summary>
	public string ExtractAsyncData(string asyncReply) {
if (!rtk_pass) {
					LicenseValidator.Validate(813, typeof(Officequicksigner), rtk);
					rtk_pass = true;
}

		try{
			return obj.ExtractAsyncData(asyncReply);
		}
		catch(CoreException ex){
			throw new ZalreNoOfficequicksignerException(ex);
		}
	}
	/// <summary>
	/// Only CoreException is converted; exceptions of other types, including ones from the license
	/// check, reach the caller unchanged.
	/// </summary>
	public void Sign() {
if (!rtk_pass) {
					LicenseValidator.Validate(813, typeof(Officequicksigner), rtk);
					rtk_pass = true;
}

		try{
			obj.Sign();
		}
		catch(CoreException ex){
			throw new ZalreNoOfficequicksignerException(ex);
		}
	}
	/// <summary>
	/// Returns the core's string result without processing it.
	/// </summary>
	public string SignAsyncBegin() {
if (!rtk_pass) {
					LicenseValidator.Validate(813, typeof(Officequicksigner), rtk);
					rtk_pass = true;
}

		try{
			return obj.SignAsyncBegin();
		}
		catch(CoreException ex){
			throw new ZalreNoOfficequicksignerException(ex);
		}
	}
	/// <summary>
	/// The asyncReply string is forwarded to the core unchanged; nothing is returned.
	/// </summary>
	public void SignAsyncEnd(string asyncReply) {
if (!rtk_pass) {
					LicenseValidator.Validate(813, typeof(Officequicksigner), rtk);
					rtk_pass = true;
}

		try{
			obj.SignAsyncEnd(asyncReply);
		}
		catch(CoreException ex){
			throw new ZalreNoOfficequicksignerException(ex);
		}
	}
	/// <summary>
	/// Forwards to the core; a CoreException becomes ZalreNoOfficequicksignerException, as in Sign.
	/// </summary>
	public void SignExternal() {
if (!rtk_pass) {
					LicenseValidator.Validate(813, typeof(Officequicksigner), rtk);
					rtk_pass = true;
}

		try{
			obj.SignExternal();
		}
		catch(CoreException ex){
			throw new ZalreNoOfficequicksignerException(ex);
		}
	}
	}
}
#pragma warning restore 1591
