/*
 * Wraps an inner sbx200ah object, kept in obj, as a designer-friendly ASiC verification component.
 * Almost every property getter and setter forwards to obj and rethrows its sbx200m failures, as
 * ZalreNoException for list-valued properties and ZalreNoAsicverifierException for the rest;
 * Config and Verify are the two operations. The constructor creates obj with both `this` and
 * syncObj. The public Fire* methods, hidden from editors, copy their arguments into a new
 * event-args object, raise the matching event, route a throwing handler to OnError and obj, and
 * write editable fields back through one-element arrays. License state lives in rtk and rtk_pass:
 * the constructor may settle it, and otherwise the first Config or Verify call runs the sbx200b.a
 * check once.
 */
using System;
using System.ComponentModel;

namespace nsoftware.ZalreNo {
public class Asicverifier : IDisposable, sbx200ag, sbx200o {
	
	#region Constructors
	
	/// <summary>
	/// Each shorter constructor chains to the (container, rtk) form with null for what it omits, so
	/// all four share one setup path; a null rtk leaves the license check to the first Config or
	/// Verify call unless sbx200q.a() reports true.
	/// </summary>
	public Asicverifier() : this((IContainer) null, (string)null) {}
	
	public Asicverifier(string rtk) : this((IContainer) null, rtk) {}
	
	public Asicverifier(IContainer container) : this(container, null) {}
	
	public Asicverifier(IContainer container, string rtk) {
		// Registering with a container is optional; with null the instance is simply not added to
		// any container.
		if (container != null) {
			container.Add(this as IComponent);
		}
		
		sbx200e.a();
		// Any sbx200m thrown while obj is built or given its starting values is swallowed, so
		// construction goes on to the license steps even if one of those values was not applied.
		try {
			// syncObj must exist before obj because it is an argument to the sbx200ah constructor;
			// the same instance stays in the field.
			syncObj = new object();
			obj = new sbx200ah(this, syncObj);
			// These calls use the same overloads the property setters below use, with C# choosing
			// each overload by argument type: a(0) as in ExtractionMode, c(false) as in
			// IgnoreChainValidationErrors, d("") as in InputFile, a(false) as in OfflineMode,
			// e("") as in OutputPath, h("") as in Profile, c(1) as in RevocationCheck and g("") as
			// in ValidationMoment, so this block seeds those properties.
			obj.a(0);
			obj.c(false);
			obj.d("");
			obj.a(false);
			obj.e("");
			obj.h("");
			obj.c(1);
			obj.g("");
		} catch (sbx200m) {
		}
		
		// When sbx200q.a() is true the license is marked passed without storing a key, so rtk
		// stays null and RuntimeLicense's getter still runs its own lookup on first read.
		if (sbx200q.a()) {
			rtk_pass = true;
			return;
		}
		// A supplied key is stored, checked once through sbx200b.a, marked passed and handed to
		// sbx200e.a; only null is excluded here. With neither this branch nor the one above,
		// rtk_pass stays false and the check waits for Config or Verify.
		if (rtk != null) {
			this.rtk = rtk;
			sbx200b.a(912, typeof(Asicverifier), rtk);
			rtk_pass = true;
			sbx200e.a(rtk);
			return;
		}
		
	}
	
	#region MyDispose method
	/// <summary>
	/// Reached only through Dispose(true); lob is disposed and set to null so a repeated call skips
	/// it, and obj is disposed whenever it is non-null.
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
	#endregion
	
	#endregion
	
	#region Properties
	#region RuntimeLicense property
	/// <summary>
	/// Browsable(false) hides it from the property grid while Content visibility still lets the
	/// designer serialize it; unlike the other properties it never touches obj.
	/// </summary>
	[DefaultValue("")]
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	[Category("ASiCVerifier")]
	[Description("Runtime license key (derived automatically from the development license).")]
	public string RuntimeLicense { 
		// A non-empty cached key wins outright. Otherwise the key is looked up through sbx200b.a,
		// and any exception from that lookup is swallowed, leaving rtk as it was. For example,
		// with rtk null and the lookup throwing, the getter returns "" and repeats the lookup on
		// the next read, because nothing was cached.
		get {
			if (rtk != null && rtk.Length > 0) {
				return rtk;
			}
			
			try {
				int el = 0;
				rtk = sbx200b.a(912, typeof(Asicverifier), ref el);
			} catch (Exception) {}
			
			// Only a non-empty result is passed on to sbx200e.a; whatever the lookup returned is
			// still kept in rtk.
			if (!string.IsNullOrEmpty(rtk)) {
				sbx200e.a(rtk);
			}
			
			// Null is mapped to "", so this getter never returns null.
			if (rtk != null) {
				return rtk;
			}
			
			return "";
		}
		
		// "-" is the only way to drop a key: it nulls rtk and sends "" to sbx200e.a. A null or
		// empty value is ignored, so assigning "" leaves an earlier key in place. rtk_pass is not
		// touched, so a key set after the check has run is not checked again by Config or Verify.
		set {
			if (value == "-") {
				rtk = null;
				sbx200e.a("");
				return;
			}
			
			if (value != null && value.Length > 0) {
				rtk = value;
				sbx200e.a(rtk);
			}
		}		
	}
	#endregion
	#endregion
	
	#region Methods
	/// <summary>
	/// Only the disposing path releases anything, and this class declares no finalizer, so a call
	/// with false does nothing here.
	/// </summary>
	protected virtual void Dispose(bool disposing)
	{
		if (disposing)
		{
			MyDispose();
		}
	}
	/// <summary>
	/// Releases resources through the virtual overload, then suppresses finalization so the runtime
	/// skips any finalizer a derived type may add.
	/// </summary>
	public void Dispose()
	{
		Dispose(true);
		System.GC.SuppressFinalize(this);
	}
	
	/// <summary>
	/// Each event has its own handler type taking the sender and a type-specific args class; the
	/// Fire* methods below fill those args objects.
	/// </summary>
	public delegate void OnChainValidatedHandler(object sender, AsicverifierChainValidatedEventArgs e);
	public delegate void OnErrorHandler(object sender, AsicverifierErrorEventArgs e);
	public delegate void OnFileExtractionStartHandler(object sender, AsicverifierFileExtractionStartEventArgs e);
	public delegate void OnNotificationHandler(object sender, AsicverifierNotificationEventArgs e);
	public delegate void OnRetrieveCRLHandler(object sender, AsicverifierRetrieveCRLEventArgs e);
	public delegate void OnRetrieveCertificateHandler(object sender, AsicverifierRetrieveCertificateEventArgs e);
	public delegate void OnRetrieveOCSPResponseHandler(object sender, AsicverifierRetrieveOCSPResponseEventArgs e);
	public delegate void OnSignatureFoundHandler(object sender, AsicverifierSignatureFoundEventArgs e);
	public delegate void OnSignatureValidatedHandler(object sender, AsicverifierSignatureValidatedEventArgs e);
	public delegate void OnStoreCRLHandler(object sender, AsicverifierStoreCRLEventArgs e);
	public delegate void OnStoreCertificateHandler(object sender, AsicverifierStoreCertificateEventArgs e);
	public delegate void OnStoreOCSPResponseHandler(object sender, AsicverifierStoreOCSPResponseEventArgs e);
	public delegate void OnSupercoreInterceptHandler(object sender, AsicverifierSupercoreInterceptEventArgs e);
	public delegate void OnTLSCertValidateHandler(object sender, AsicverifierTLSCertValidateEventArgs e);
	public delegate void OnTimestampFoundHandler(object sender, AsicverifierTimestampFoundEventArgs e);
	public delegate void OnTimestampValidatedHandler(object sender, AsicverifierTimestampValidatedEventArgs e);
	
	[Description("Allows to work with underlying SBB component.")]
	public event OnSupercoreInterceptHandler OnSupercoreIntercept;
	
	[Description("Reports the completion of a certificate chain validation.")]
	public event OnChainValidatedHandler OnChainValidated;
	
	/// <summary>
	/// Most Fire* methods also raise OnError when a handler for another event throws, so
	/// subscribing here is how an application sees handler failures as well as verification errors.
	/// </summary>
	[Description("Information about errors during ASiC signature verification.")]
	public event OnErrorHandler OnError;
	
	[Description("Signifies the start of a file extraction process.")]
	public event OnFileExtractionStartHandler OnFileExtractionStart;
	
	[Description("This event notifies the application about an underlying control flow event.")]
	public event OnNotificationHandler OnNotification;
	
	/// <summary>
	/// The Retrieve* events carry only a URI in, and their Fire* methods read nothing back from the
	/// args afterwards, unlike the Store* events, whose URI is written back to the caller.
	/// </summary>
	[Description("This event is fired when a certificate should be retrieved.")]
	public event OnRetrieveCertificateHandler OnRetrieveCertificate;
	
	[Description("This event is fired when a CRL should be retrieved.")]
	public event OnRetrieveCRLHandler OnRetrieveCRL;
	
	[Description("This event is fired when a OCSP Response should be retrieved.")]
	public event OnRetrieveOCSPResponseHandler OnRetrieveOCSPResponse;
	
	[Description("Signifies the start of signature validation.")]
	public event OnSignatureFoundHandler OnSignatureFound;
	
	[Description("Marks the completion of the signature validation routine.")]
	public event OnSignatureValidatedHandler OnSignatureValidated;
	
	/// <summary>
	/// For the Store* events the URI in the args is copied back into the caller's array after the
	/// handler runs, so a handler can change it.
	/// </summary>
	[Description("This event is fired when a certificate should be stored along with a signature.")]
	public event OnStoreCertificateHandler OnStoreCertificate;
	
	[Description("This event is fired when a CRL should be stored along with a signature.")]
	public event OnStoreCRLHandler OnStoreCRL;
	
	[Description("This event is fired when a OCSP Response should be stored along with a signature.")]
	public event OnStoreOCSPResponseHandler OnStoreOCSPResponse;
	
	[Description("Signifies the start of a timestamp validation routine.")]
	public event OnTimestampFoundHandler OnTimestampFound;
	
	[Description("Reports the completion of the timestamp validation routine.")]
	public event OnTimestampValidatedHandler OnTimestampValidated;
	
	/// <summary>
	/// Accept starts from the caller's value and is written back afterwards, so a handler decides
	/// by changing it.
	/// </summary>
	[Description("This event is fired upon receipt of the TLS server's certificate, allowing the user to control its acceptance.")]
	public event OnTLSCertValidateHandler OnTLSCertValidate;
	
	#region SyncRoot Property
	/// <summary>
	/// Both accessors go to obj, the setter through obj's sbx200s interface. The constructor
	/// created obj with syncObj, but what the getter returns is up to obj.
	/// </summary>
	[Browsable(false)] 
	[Description("Gets or sets an object that can be used to synchronize access to this component.")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public object SyncRoot {
	    get {
	    	return obj.du();
	    }
	    set {
	        ((sbx200s)obj).h(value);
	    }
	}
	#endregion
	
	#region FireSupercoreIntercept event method
	/// <summary>
	/// Every Fire* method follows one shape. With no subscriber nothing happens; otherwise a new
	/// args object gets Charset from obj.l() plus the arguments, and the handler runs. If the
	/// handler throws, the exception is wrapped in an sbx200m built with -1 and a message naming
	/// the event. That wrapper is raised through OnError when subscribed and then passed to obj
	/// through sbx200s. The original exception is not rethrown to the caller.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireSupercoreIntercept(int opId, string id, object sbbObj) {
	if (OnSupercoreIntercept != null) {
		AsicverifierSupercoreInterceptEventArgs e = new AsicverifierSupercoreInterceptEventArgs();
		e.@Charset = obj.l();
		e._opId = opId;
		e._id = id;
		// sbbObj is handed to handlers as is, with no conversion or copy.
		e._obj = sbbObj;
		try {
			OnSupercoreIntercept(this, e);
		}
		catch (Exception ex2) {
			// For example, a handler throwing with message "boom" yields the text "An unhandled
			// error occurred in the SupercoreIntercept event handler: boom"; OnError receives
			// whatever ex2m.a() and ex2m.b() then report.
			sbx200m ex2m = new sbx200m(ex2, -1, "An unhandled error occurred in the SupercoreIntercept event handler: " + ex2.Message);
			if (OnError != null) {
				AsicverifierErrorEventArgs ef = new AsicverifierErrorEventArgs();
				ef._ErrorCode = ex2m.a();
				ef._Description = ex2m.b();
				// The call to OnError is not inside a try, so an exception thrown by the error
				// handler itself propagates from here and the call to obj below does not run.
				OnError(this, ef);
			}
			((sbx200s)obj).a(ex2m);
		}
	}
	}
	#endregion
	
	#region FireChainValidated event method
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireChainValidated(string subjectRDN, int validationResult, int validationDetails) {
	if (OnChainValidated != null) {
		AsicverifierChainValidatedEventArgs e = new AsicverifierChainValidatedEventArgs();
		e.@Charset = obj.l();
		e._SubjectRDN = subjectRDN;
		e._ValidationResult = validationResult;
		e._ValidationDetails = validationDetails;
		try {
			OnChainValidated(this, e);
		}
		catch (Exception ex2) {
			sbx200m ex2m = new sbx200m(ex2, -1, "An unhandled error occurred in the ChainValidated event handler: " + ex2.Message);
			if (OnError != null) {
				AsicverifierErrorEventArgs ef = new AsicverifierErrorEventArgs();
				ef._ErrorCode = ex2m.a();
				ef._Description = ex2m.b();
				OnError(this, ef);
			}
			((sbx200s)obj).a(ex2m);
		}
	}
	}
	#endregion
	
	#region FireError event method
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireError(int errorCode, string description) {
	if (OnError != null) {
		AsicverifierErrorEventArgs e = new AsicverifierErrorEventArgs();
		e.@Charset = obj.l();
		e._ErrorCode = errorCode;
		e._Description = description;
		try {
			OnError(this, e);
		}
		catch (Exception ex2) {
			sbx200m ex2m = new sbx200m(ex2, -1, "An unhandled error occurred in the Error event handler: " + ex2.Message);
			((sbx200s)obj).a(ex2m);
		}
	}
	}
	#endregion
	
	#region FireFileExtractionStart event method
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireFileExtractionStart(string fileName, long fileSize, string modDate, string[] destFile) {
	if (OnFileExtractionStart != null) {
		AsicverifierFileExtractionStartEventArgs e = new AsicverifierFileExtractionStartEventArgs();
		e.@Charset = obj.l();
		e._FileName = fileName;
		e._FileSize = fileSize;
		e._ModDate = modDate;
		e._DestFile = destFile[0];
		try {
			OnFileExtractionStart(this, e);
		}
		catch (Exception ex2) {
			sbx200m ex2m = new sbx200m(ex2, -1, "An unhandled error occurred in the FileExtractionStart event handler: " + ex2.Message);
			if (OnError != null) {
				AsicverifierErrorEventArgs ef = new AsicverifierErrorEventArgs();
				ef._ErrorCode = ex2m.a();
				ef._Description = ex2m.b();
				OnError(this, ef);
			}
			((sbx200s)obj).a(ex2m);
		}
		// The write-back sits after the catch, so it happens even if the handler threw, carrying
		// whatever value it had set before failing.
		destFile[0] = e._DestFile;
	}
	}
	#endregion
	
	#region FireNotification event method
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireNotification(string eventID, string eventParam) {
	if (OnNotification != null) {
		AsicverifierNotificationEventArgs e = new AsicverifierNotificationEventArgs();
		e.@Charset = obj.l();
		e._EventID = eventID;
		e._EventParam = eventParam;
		try {
			OnNotification(this, e);
		}
		catch (Exception ex2) {
			sbx200m ex2m = new sbx200m(ex2, -1, "An unhandled error occurred in the Notification event handler: " + ex2.Message);
			if (OnError != null) {
				AsicverifierErrorEventArgs ef = new AsicverifierErrorEventArgs();
				ef._ErrorCode = ex2m.a();
				ef._Description = ex2m.b();
				OnError(this, ef);
			}
			((sbx200s)obj).a(ex2m);
		}
	}
	}
	#endregion
	
	#region FireRetrieveCertificate event method
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireRetrieveCertificate(string URI) {
	if (OnRetrieveCertificate != null) {
		AsicverifierRetrieveCertificateEventArgs e = new AsicverifierRetrieveCertificateEventArgs();
		e.@Charset = obj.l();
		e._URI = URI;
		try {
			OnRetrieveCertificate(this, e);
		}
		catch (Exception ex2) {
			sbx200m ex2m = new sbx200m(ex2, -1, "An unhandled error occurred in the RetrieveCertificate event handler: " + ex2.Message);
			if (OnError != null) {
				AsicverifierErrorEventArgs ef = new AsicverifierErrorEventArgs();
				ef._ErrorCode = ex2m.a();
				ef._Description = ex2m.b();
				OnError(this, ef);
			}
			((sbx200s)obj).a(ex2m);
		}
	}
	}
	#endregion
	
	#region FireRetrieveCRL event method
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireRetrieveCRL(string URI) {
	if (OnRetrieveCRL != null) {
		AsicverifierRetrieveCRLEventArgs e = new AsicverifierRetrieveCRLEventArgs();
		e.@Charset = obj.l();
		e._URI = URI;
		try {
			OnRetrieveCRL(this, e);
		}
		catch (Exception ex2) {
			sbx200m ex2m = new sbx200m(ex2, -1, "An unhandled error occurred in the RetrieveCRL event handler: " + ex2.Message);
			if (OnError != null) {
				AsicverifierErrorEventArgs ef = new AsicverifierErrorEventArgs();
				ef._ErrorCode = ex2m.a();
				ef._Description = ex2m.b();
				OnError(this, ef);
			}
			((sbx200s)obj).a(ex2m);
		}
	}
	}
	#endregion
	
	#region FireRetrieveOCSPResponse event method
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireRetrieveOCSPResponse(string URI) {
	if (OnRetrieveOCSPResponse != null) {
		AsicverifierRetrieveOCSPResponseEventArgs e = new AsicverifierRetrieveOCSPResponseEventArgs();
		e.@Charset = obj.l();
		e._URI = URI;
		try {
			OnRetrieveOCSPResponse(this, e);
		}
		catch (Exception ex2) {
			sbx200m ex2m = new sbx200m(ex2, -1, "An unhandled error occurred in the RetrieveOCSPResponse event handler: " + ex2.Message);
			if (OnError != null) {
				AsicverifierErrorEventArgs ef = new AsicverifierErrorEventArgs();
				ef._ErrorCode = ex2m.a();
				ef._Description = ex2m.b();
				OnError(this, ef);
			}
			((sbx200s)obj).a(ex2m);
		}
	}
	}
	#endregion
	
	#region FireSignatureFound event method
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireSignatureFound(string issuerRDN, byte[] serialNumber, byte[] subjectKeyID, bool certFound, bool[] validateSignature, bool[] validateChain) {
	if (OnSignatureFound != null) {
		AsicverifierSignatureFoundEventArgs e = new AsicverifierSignatureFoundEventArgs();
		e.@Charset = obj.l();
		e._IssuerRDN = issuerRDN;
		e._SerialNumber = serialNumber;
		e._SubjectKeyID = subjectKeyID;
		e._CertFound = certFound;
		e._ValidateSignature = validateSignature[0];
		e._ValidateChain = validateChain[0];
		try {
			OnSignatureFound(this, e);
		}
		catch (Exception ex2) {
			sbx200m ex2m = new sbx200m(ex2, -1, "An unhandled error occurred in the SignatureFound event handler: " + ex2.Message);
			if (OnError != null) {
				AsicverifierErrorEventArgs ef = new AsicverifierErrorEventArgs();
				ef._ErrorCode = ex2m.a();
				ef._Description = ex2m.b();
				OnError(this, ef);
			}
			((sbx200s)obj).a(ex2m);
		}
		// As with the other in/out methods, copy-back follows the catch and so runs even when the
		// handler threw.
		validateSignature[0] = e._ValidateSignature;
		validateChain[0] = e._ValidateChain;
	}
	}
	#endregion
	
	#region FireSignatureValidated event method
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireSignatureValidated(string issuerRDN, byte[] serialNumber, byte[] subjectKeyID, int validationResult) {
	if (OnSignatureValidated != null) {
		AsicverifierSignatureValidatedEventArgs e = new AsicverifierSignatureValidatedEventArgs();
		e.@Charset = obj.l();
		e._IssuerRDN = issuerRDN;
		e._SerialNumber = serialNumber;
		e._SubjectKeyID = subjectKeyID;
		e._ValidationResult = validationResult;
		try {
			OnSignatureValidated(this, e);
		}
		catch (Exception ex2) {
			sbx200m ex2m = new sbx200m(ex2, -1, "An unhandled error occurred in the SignatureValidated event handler: " + ex2.Message);
			if (OnError != null) {
				AsicverifierErrorEventArgs ef = new AsicverifierErrorEventArgs();
				ef._ErrorCode = ex2m.a();
				ef._Description = ex2m.b();
				OnError(this, ef);
			}
			((sbx200s)obj).a(ex2m);
		}
	}
	}
	#endregion
	
	#region FireStoreCertificate event method
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireStoreCertificate(byte[] cert, string[] URI) {
	if (OnStoreCertificate != null) {
		AsicverifierStoreCertificateEventArgs e = new AsicverifierStoreCertificateEventArgs();
		e.@Charset = obj.l();
		e._Cert = cert;
		e._URI = URI[0];
		try {
			OnStoreCertificate(this, e);
		}
		catch (Exception ex2) {
			sbx200m ex2m = new sbx200m(ex2, -1, "An unhandled error occurred in the StoreCertificate event handler: " + ex2.Message);
			if (OnError != null) {
				AsicverifierErrorEventArgs ef = new AsicverifierErrorEventArgs();
				ef._ErrorCode = ex2m.a();
				ef._Description = ex2m.b();
				OnError(this, ef);
			}
			((sbx200s)obj).a(ex2m);
		}
		URI[0] = e._URI;
	}
	}
	#endregion
	
	#region FireStoreCRL event method
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireStoreCRL(byte[] CRL, string[] URI) {
	if (OnStoreCRL != null) {
		AsicverifierStoreCRLEventArgs e = new AsicverifierStoreCRLEventArgs();
		e.@Charset = obj.l();
		e._CRL = CRL;
		e._URI = URI[0];
		try {
			OnStoreCRL(this, e);
		}
		catch (Exception ex2) {
			sbx200m ex2m = new sbx200m(ex2, -1, "An unhandled error occurred in the StoreCRL event handler: " + ex2.Message);
			if (OnError != null) {
				AsicverifierErrorEventArgs ef = new AsicverifierErrorEventArgs();
				ef._ErrorCode = ex2m.a();
				ef._Description = ex2m.b();
				OnError(this, ef);
			}
			((sbx200s)obj).a(ex2m);
		}
		URI[0] = e._URI;
	}
	}
	#endregion
	
	#region FireStoreOCSPResponse event method
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireStoreOCSPResponse(byte[] OCSPResponse, string[] URI) {
	if (OnStoreOCSPResponse != null) {
		AsicverifierStoreOCSPResponseEventArgs e = new AsicverifierStoreOCSPResponseEventArgs();
		e.@Charset = obj.l();
		e._OCSPResponse = OCSPResponse;
		e._URI = URI[0];
		try {
			OnStoreOCSPResponse(this, e);
		}
		catch (Exception ex2) {
			sbx200m ex2m = new sbx200m(ex2, -1, "An unhandled error occurred in the StoreOCSPResponse event handler: " + ex2.Message);
			if (OnError != null) {
				AsicverifierErrorEventArgs ef = new AsicverifierErrorEventArgs();
				ef._ErrorCode = ex2m.a();
				ef._Description = ex2m.b();
				OnError(this, ef);
			}
			((sbx200s)obj).a(ex2m);
		}
		URI[0] = e._URI;
	}
	}
	#endregion
	
	#region FireTimestampFound event method
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireTimestampFound(string issuerRDN, byte[] serialNumber, byte[] subjectKeyID, bool certFound, bool[] validateTimestamp, bool[] validateChain) {
	if (OnTimestampFound != null) {
		AsicverifierTimestampFoundEventArgs e = new AsicverifierTimestampFoundEventArgs();
		e.@Charset = obj.l();
		e._IssuerRDN = issuerRDN;
		e._SerialNumber = serialNumber;
		e._SubjectKeyID = subjectKeyID;
		e._CertFound = certFound;
		e._ValidateTimestamp = validateTimestamp[0];
		e._ValidateChain = validateChain[0];
		try {
			OnTimestampFound(this, e);
		}
		catch (Exception ex2) {
			sbx200m ex2m = new sbx200m(ex2, -1, "An unhandled error occurred in the TimestampFound event handler: " + ex2.Message);
			if (OnError != null) {
				AsicverifierErrorEventArgs ef = new AsicverifierErrorEventArgs();
				ef._ErrorCode = ex2m.a();
				ef._Description = ex2m.b();
				OnError(this, ef);
			}
			((sbx200s)obj).a(ex2m);
		}
		validateTimestamp[0] = e._ValidateTimestamp;
		validateChain[0] = e._ValidateChain;
	}
	}
	#endregion
	
	#region FireTimestampValidated event method
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireTimestampValidated(string issuerRDN, byte[] serialNumber, byte[] subjectKeyID, string time, int validationResult, int chainValidationResult, int chainValidationDetails) {
	if (OnTimestampValidated != null) {
		AsicverifierTimestampValidatedEventArgs e = new AsicverifierTimestampValidatedEventArgs();
		e.@Charset = obj.l();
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
		catch (Exception ex2) {
			sbx200m ex2m = new sbx200m(ex2, -1, "An unhandled error occurred in the TimestampValidated event handler: " + ex2.Message);
			if (OnError != null) {
				AsicverifierErrorEventArgs ef = new AsicverifierErrorEventArgs();
				ef._ErrorCode = ex2m.a();
				ef._Description = ex2m.b();
				OnError(this, ef);
			}
			((sbx200s)obj).a(ex2m);
		}
	}
	}
	#endregion
	
	#region FireTLSCertValidate event method
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireTLSCertValidate(string serverHostname, string serverIP, bool[] accept) {
	if (OnTLSCertValidate != null) {
		AsicverifierTLSCertValidateEventArgs e = new AsicverifierTLSCertValidateEventArgs();
		e.@Charset = obj.l();
		e._ServerHostname = serverHostname;
		e._ServerIP = serverIP;
		e._Accept = accept[0];
		try {
			OnTLSCertValidate(this, e);
		}
		catch (Exception ex2) {
			sbx200m ex2m = new sbx200m(ex2, -1, "An unhandled error occurred in the TLSCertValidate event handler: " + ex2.Message);
			if (OnError != null) {
				AsicverifierErrorEventArgs ef = new AsicverifierErrorEventArgs();
				ef._ErrorCode = ex2m.a();
				ef._Description = ex2m.b();
				OnError(this, ef);
			}
			((sbx200s)obj).a(ex2m);
		}
		accept[0] = e._Accept;
	}
	}
	#endregion
	#endregion
	
	#region Propxml
	#region BlockedCertificates prop
	/// <summary>
	/// The settable list properties share one shape. The getter wraps obj's sbx200t in a new
	/// CertificateList with false as the second argument, so each read returns a distinct wrapper
	/// object. The setter unwraps the list with GetUnderlyingObject and passes null straight
	/// through.
	/// </summary>
	[Browsable(false)] 
	[Category("ASiCVerifier")]
	[Description("The certificates that must be rejected as trust anchors.")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	public CertificateList BlockedCertificates {
	    get {
	        try {
	            sbx200t tmp = obj.@as();
	            return tmp != null ? new CertificateList(tmp, false, 0) : null;
	        }
	        catch (sbx200m ex) {
	            throw new ZalreNoException(ex);
	        }
	    }
	    set { 
	        try {
	            // If the list's underlying object is not an sbx200t, the cast throws
	            // InvalidCastException, which is not among the sbx200m exceptions converted below.
	            obj.c(value != null ? (sbx200t) value.GetUnderlyingObject() : null);
	        }
	        catch (sbx200m ex) {
	            throw new ZalreNoException(ex);
	        }
	    }
	}
	#endregion
	
	#region Certificates prop
	/// <summary>
	/// The getter-only lists pass true as the second wrapper argument, where the settable lists
	/// pass false.
	/// </summary>
	[Browsable(false)] 
	[Category("ASiCVerifier")]
	[Description("A collection of certificates included in the electronic signature.")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
	public CertificateList Certificates {
	    get {
	        try {
	            sbx200t tmp = obj.bb();
	            return tmp != null ? new CertificateList(tmp, true, 0) : null;
	        }
	        catch (sbx200m ex) {
	            throw new ZalreNoException(ex);
	        }
	    }
	}
	#endregion
	
	#region CRLs prop
	/// <summary>
	/// Same getter-only shape, wrapping obj's sbx200ab in a new CRLList on each read.
	/// </summary>
	[Browsable(false)] 
	[Category("ASiCVerifier")]
	[Description("A collection of certificate revocation lists embedded into the signature by the signer.")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
	public CRLList CRLs {
	    get {
	        try {
	            sbx200ab tmp = obj.bc();
	            return tmp != null ? new CRLList(tmp, true, 0) : null;
	        }
	        catch (sbx200m ex) {
	            throw new ZalreNoException(ex);
	        }
	    }
	}
	#endregion
	
	#region KnownCertificates prop
	/// <summary>
	/// Same settable shape as BlockedCertificates, but the setter uses obj.b rather than obj.c.
	/// </summary>
	[Browsable(false)] 
	[Category("ASiCVerifier")]
	[Description("Additional certificates for chain validation.")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	public CertificateList KnownCertificates {
	    get {
	        try {
	            sbx200t tmp = obj.aq();
	            return tmp != null ? new CertificateList(tmp, false, 0) : null;
	        }
	        catch (sbx200m ex) {
	            throw new ZalreNoException(ex);
	        }
	    }
	    set { 
	        try {
	            obj.b(value != null ? (sbx200t) value.GetUnderlyingObject() : null);
	        }
	        catch (sbx200m ex) {
	            throw new ZalreNoException(ex);
	        }
	    }
	}
	#endregion
	
	#region KnownCRLs prop
	/// <summary>
	/// Settable CRL list, with the same null pass-through and unwrapping as the certificate lists.
	/// </summary>
	[Browsable(false)] 
	[Category("ASiCVerifier")]
	[Description("Additional CRLs for chain validation.")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	public CRLList KnownCRLs {
	    get {
	        try {
	            sbx200ab tmp = obj.at();
	            return tmp != null ? new CRLList(tmp, false, 0) : null;
	        }
	        catch (sbx200m ex) {
	            throw new ZalreNoException(ex);
	        }
	    }
	    set { 
	        try {
	            // Because the cast gives the conditional the type sbx200ab, a null value still
	            // resolves to the sbx200ab overload of obj.a; KnownOCSPs and TrustedCertificates
	            // reach other overloads of the same name through their own casts.
	            obj.a(value != null ? (sbx200ab) value.GetUnderlyingObject() : null);
	        }
	        catch (sbx200m ex) {
	            throw new ZalreNoException(ex);
	        }
	    }
	}
	#endregion
	
	#region KnownOCSPs prop
	/// <summary>
	/// Settable OCSP list; the getter wraps sbx200ac in a new OCSPResponseList with false.
	/// </summary>
	[Browsable(false)] 
	[Category("ASiCVerifier")]
	[Description("Additional OCSP responses for chain validation.")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	public OCSPResponseList KnownOCSPs {
	    get {
	        try {
	            sbx200ac tmp = obj.au();
	            return tmp != null ? new OCSPResponseList(tmp, false, 0) : null;
	        }
	        catch (sbx200m ex) {
	            throw new ZalreNoException(ex);
	        }
	    }
	    set { 
	        try {
	            obj.a(value != null ? (sbx200ac) value.GetUnderlyingObject() : null);
	        }
	        catch (sbx200m ex) {
	            throw new ZalreNoException(ex);
	        }
	    }
	}
	#endregion
	
	#region OCSPs prop
	/// <summary>
	/// Getter-only OCSP list, wrapped with true like the other read-only lists.
	/// </summary>
	[Browsable(false)] 
	[Category("ASiCVerifier")]
	[Description("A collection of OCSP responses embedded into the signature.")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
	public OCSPResponseList OCSPs {
	    get {
	        try {
	            sbx200ac tmp = obj.bd();
	            return tmp != null ? new OCSPResponseList(tmp, true, 0) : null;
	        }
	        catch (sbx200m ex) {
	            throw new ZalreNoException(ex);
	        }
	    }
	}
	#endregion
	
	#region Signature prop
	/// <summary>
	/// A single-object result, wrapped anew on each read; ShouldSerializeSignature keeps the
	/// designer from writing it out.
	/// </summary>
	[Browsable(false)] 
	[Category("ASiCVerifier")]
	[Description("Contains details of the signature that is being verified.")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[ReadOnly(true)]
	public ASiCSignature Signature {
	    get {
	        try {
	            sbx200ai tmp = obj.t();
	            return tmp != null ? new ASiCSignature(tmp) : null;
	        }
	        catch (sbx200m ex) {
	            // Single-object results throw ZalreNoAsicverifierException, while the list
	            // properties throw ZalreNoException.
	            throw new ZalreNoAsicverifierException(ex);
	        }
	    }
	}
	#endregion
	
	#region ShouldSerializeSignature method
	/// <summary>
	/// The component model finds ShouldSerialize&lt;Name&gt; methods by naming convention even when
	/// private; returning false keeps designer-generated code from serializing Signature.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	private bool ShouldSerializeSignature() {
		return false;
	}
	#endregion
	
	#region Signatures prop
	/// <summary>
	/// Getter-only list of signatures, wrapped with true and converting failures to
	/// ZalreNoException.
	/// </summary>
	[Browsable(false)] 
	[Category("ASiCVerifier")]
	[Description("Contains the list of signatures included in the ASiC container.")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
	public ASiCSignatureList Signatures {
	    get {
	        try {
	            sbx200aj tmp = obj.s();
	            return tmp != null ? new ASiCSignatureList(tmp, true, 0) : null;
	        }
	        catch (sbx200m ex) {
	            throw new ZalreNoException(ex);
	        }
	    }
	}
	#endregion
	
	#region SigningCertificate prop
	/// <summary>
	/// A new Certificate wrapper is built on each read; a null result from obj yields null here.
	/// </summary>
	[Browsable(false)] 
	[Category("ASiCVerifier")]
	[Description("The certificate of the signature creator.")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[ReadOnly(true)]
	public Certificate SigningCertificate {
	    get {
	        try {
	            sbx200v tmp = obj.v();
	            return tmp != null ? new Certificate(tmp) : null;
	        }
	        catch (sbx200m ex) {
	            throw new ZalreNoAsicverifierException(ex);
	        }
	    }
	}
	#endregion
	
	#region ShouldSerializeSigningCertificate method
	[EditorBrowsable(EditorBrowsableState.Never)]
	private bool ShouldSerializeSigningCertificate() {
		return false;
	}
	#endregion
	
	#region SocketSettings prop
	/// <summary>
	/// Shown in the grid but read-only and without a setter, so the wrapper returned here is this
	/// class's only handle on these settings; its ShouldSerialize method still returns false.
	/// </summary>
	[Browsable(true)] 
	[Category("ASiCVerifier")]
	[Description("Manages network connection settings.")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	[ReadOnly(true)]
	public SocketSettings SocketSettings {
	    get {
	        try {
	            sbx200ae tmp = obj.bo();
	            return tmp != null ? new SocketSettings(tmp) : null;
	        }
	        catch (sbx200m ex) {
	            throw new ZalreNoAsicverifierException(ex);
	        }
	    }
	}
	#endregion
	
	#region ShouldSerializeSocketSettings method
	[EditorBrowsable(EditorBrowsableState.Never)]
	private bool ShouldSerializeSocketSettings() {
		return false;
	}
	#endregion
	
	#region Timestamp prop
	/// <summary>
	/// Single-object result for the timestamp, wrapped anew on each read and excluded from designer
	/// serialization.
	/// </summary>
	[Browsable(false)] 
	[Category("ASiCVerifier")]
	[Description("Contains the timestamp which is being validated.")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[ReadOnly(true)]
	public TimestampInfo Timestamp {
	    get {
	        try {
	            sbx200ak tmp = obj.bg();
	            return tmp != null ? new TimestampInfo(tmp) : null;
	        }
	        catch (sbx200m ex) {
	            throw new ZalreNoAsicverifierException(ex);
	        }
	    }
	}
	#endregion
	
	#region ShouldSerializeTimestamp method
	[EditorBrowsable(EditorBrowsableState.Never)]
	private bool ShouldSerializeTimestamp() {
		return false;
	}
	#endregion
	
	#region TLSClientChain prop
	/// <summary>
	/// Settable like the other writable lists; the setter passes the unwrapped list to obj.d.
	/// </summary>
	[Browsable(false)] 
	[Category("ASiCVerifier")]
	[Description("The TLS client certificate chain.")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	public CertificateList TLSClientChain {
	    get {
	        try {
	            sbx200t tmp = obj.bq();
	            return tmp != null ? new CertificateList(tmp, false, 0) : null;
	        }
	        catch (sbx200m ex) {
	            throw new ZalreNoException(ex);
	        }
	    }
	    set { 
	        try {
	            obj.d(value != null ? (sbx200t) value.GetUnderlyingObject() : null);
	        }
	        catch (sbx200m ex) {
	            throw new ZalreNoException(ex);
	        }
	    }
	}
	#endregion
	
	#region TLSServerChain prop
	/// <summary>
	/// Getter-only chain, wrapped with true like the other read-only lists.
	/// </summary>
	[Browsable(false)] 
	[Category("ASiCVerifier")]
	[Description("The TLS server's certificate chain.")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
	public CertificateList TLSServerChain {
	    get {
	        try {
	            sbx200t tmp = obj.br();
	            return tmp != null ? new CertificateList(tmp, true, 0) : null;
	        }
	        catch (sbx200m ex) {
	            throw new ZalreNoException(ex);
	        }
	    }
	}
	#endregion
	
	#region TLSSettings prop
	/// <summary>
	/// Same arrangement as SocketSettings: browsable, read-only, no setter and not serialized.
	/// </summary>
	[Browsable(true)] 
	[Category("ASiCVerifier")]
	[Description("Manages TLS layer settings.")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	[ReadOnly(true)]
	public TLSSettings TLSSettings {
	    get {
	        try {
	            sbx200af tmp = obj.bp();
	            return tmp != null ? new TLSSettings(tmp) : null;
	        }
	        catch (sbx200m ex) {
	            throw new ZalreNoAsicverifierException(ex);
	        }
	    }
	}
	#endregion
	
	#region ShouldSerializeTLSSettings method
	[EditorBrowsable(EditorBrowsableState.Never)]
	private bool ShouldSerializeTLSSettings() {
		return false;
	}
	#endregion
	
	#region TrustedCertificates prop
	/// <summary>
	/// Settable list whose setter reaches the sbx200t overload of obj.a.
	/// </summary>
	[Browsable(false)] 
	[Category("ASiCVerifier")]
	[Description("A list of trusted certificates for chain validation.")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	public CertificateList TrustedCertificates {
	    get {
	        try {
	            sbx200t tmp = obj.ap();
	            return tmp != null ? new CertificateList(tmp, false, 0) : null;
	        }
	        catch (sbx200m ex) {
	            throw new ZalreNoException(ex);
	        }
	    }
	    set { 
	        try {
	            obj.a(value != null ? (sbx200t) value.GetUnderlyingObject() : null);
	        }
	        catch (sbx200m ex) {
	            throw new ZalreNoException(ex);
	        }
	    }
	}
	#endregion
	
	#region TSACertificate prop
	/// <summary>
	/// Read-only Certificate wrapper, null when obj returns null, excluded from designer
	/// serialization.
	/// </summary>
	[Browsable(false)] 
	[Category("ASiCVerifier")]
	[Description("The certificate of the Time Stamping Authority.")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[ReadOnly(true)]
	public Certificate TSACertificate {
	    get {
	        try {
	            sbx200v tmp = obj.be();
	            return tmp != null ? new Certificate(tmp) : null;
	        }
	        catch (sbx200m ex) {
	            throw new ZalreNoAsicverifierException(ex);
	        }
	    }
	}
	#endregion
	
	#region ShouldSerializeTSACertificate method
	[EditorBrowsable(EditorBrowsableState.Never)]
	private bool ShouldSerializeTSACertificate() {
		return false;
	}
	#endregion
	
	#region AllSignaturesValid prop
	/// <summary>
	/// Read-only scalar results are returned straight from obj with no caching here, so each read
	/// reflects obj's current state.
	/// </summary>
	[Browsable(false)] 
	[Category("ASiCVerifier")]
	[Description("The cumulative validity of all signatures.")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[DefaultValue(false)]
	[ReadOnly(true)]
	public bool AllSignaturesValid {
		get {
			try {
				return obj.w();
			}
			catch (sbx200m ex) {
				throw new ZalreNoAsicverifierException(ex);
			}
		}
	}
	#endregion
	#region ChainValidationDetails prop
	/// <summary>
	/// Returned as a raw int, with no enum mapping.
	/// </summary>
	[Browsable(false)] 
	[Category("ASiCVerifier")]
	[Description("The details of a certificate chain validation outcome.")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[DefaultValue(0)]
	[ReadOnly(true)]
	public int ChainValidationDetails {
		get {
			try {
				return obj.a8();
			}
			catch (sbx200m ex) {
				throw new ZalreNoAsicverifierException(ex);
			}
		}
	}
	#endregion
	#region ChainValidationResult prop
	/// <summary>
	/// The int from obj is cast to the enum without a range check, so a value with no named member
	/// still comes through as that number; the other enum properties below behave the same way.
	/// </summary>
	[Browsable(false)] 
	[Category("ASiCVerifier")]
	[Description("The general outcome of a certificate chain validation routine. Use ChainValidationDetails to get information about the reasons that contributed to the validation result.")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[DefaultValue(AsicverifierChainValidationResults.cvtValid)]
	[ReadOnly(true)]
	public AsicverifierChainValidationResults ChainValidationResult {
		get {
			try {
				return (AsicverifierChainValidationResults) obj.a7();
			}
			catch (sbx200m ex) {
				throw new ZalreNoAsicverifierException(ex);
			}
		}
	}
	#endregion
	#region ClaimedSigningTime prop
	/// <summary>
	/// Times are exposed as strings exactly as obj returns them; no parsing happens in this class.
	/// </summary>
	[Browsable(false)] 
	[Category("ASiCVerifier")]
	[Description("Returns a signature's claimed signing time.")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[DefaultValue("")]
	[ReadOnly(true)]
	public string ClaimedSigningTime {
		get {
			try {
				return obj.av();
			}
			catch (sbx200m ex) {
				throw new ZalreNoAsicverifierException(ex);
			}
		}
	}
	#endregion
	#region ContentType prop
	[Browsable(false)] 
	[Category("ASiCVerifier")]
	[Description("Returns the content type attribute of the container.")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[DefaultValue("")]
	[ReadOnly(true)]
	public string ContentType {
		get {
			try {
				return obj.r();
			}
			catch (sbx200m ex) {
				throw new ZalreNoAsicverifierException(ex);
			}
		}
	}
	#endregion
	#region ExtractionMode prop
	/// <summary>
	/// The setter converts the enum to its int and makes the same call the constructor made with 0.
	/// </summary>
	[Category("ASiCVerifier")]
	[Description("Specifies which entries should be extracted from the container upon verification.")]
	[Browsable(true)] 
	[DefaultValue(AsicverifierExtractionModes.aemNone)]
	public AsicverifierExtractionModes ExtractionMode {
	    get {
	        try {
	            return (AsicverifierExtractionModes) obj.o();
	        }
	        catch (sbx200m ex) {
	            throw new ZalreNoAsicverifierException(ex);
	        }
	    }
	    set { 
	        try {
	            obj.a((int) value);
	        }
	        catch (sbx200m ex) {
	            throw new ZalreNoAsicverifierException(ex);
	        }
	    }
	}
	#endregion
	#region HashAlgorithm prop
	[Browsable(false)] 
	[Category("ASiCVerifier")]
	[Description("Returns the hash algorithm that was used to generate the signature.")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[DefaultValue("")]
	[ReadOnly(true)]
	public string HashAlgorithm {
		get {
			try {
				return obj.q();
			}
			catch (sbx200m ex) {
				throw new ZalreNoAsicverifierException(ex);
			}
		}
	}
	#endregion
	#region IgnoreChainValidationErrors prop
	/// <summary>
	/// Bool setter reaches the same overload the constructor seeded with false.
	/// </summary>
	[Category("ASiCVerifier")]
	[Description("Makes the component tolerant to chain validation errors.")]
	[Browsable(true)] 
	[DefaultValue(false)]
	public bool IgnoreChainValidationErrors {
	    get {
	        try {
	            return obj.an();
	        }
	        catch (sbx200m ex) {
	            throw new ZalreNoAsicverifierException(ex);
	        }
	    }
	    set { 
	        try {
	            obj.c(value);
	        }
	        catch (sbx200m ex) {
	            throw new ZalreNoAsicverifierException(ex);
	        }
	    }
	}
	#endregion
	#region InputBytes prop
	/// <summary>
	/// Hidden from the grid and from designer serialization, as input data is set at run time.
	/// </summary>
	[Browsable(false)] 
	[Category("ASiCVerifier")]
	[Description("Use this property to pass the input to component in the byte array form.")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public byte[] InputBytes {
	    get {
	        try {
	            return obj.i();
	        }
	        catch (sbx200m ex) {
	            throw new ZalreNoAsicverifierException(ex);
	        }
	    }
	    set {
	        try {
	            // Cloning means later changes to the caller's array do not reach obj; a null value
	            // is passed as null without cloning.
	            obj.a(value != null ? (byte[]) value.Clone() : null);
	        }
	        catch (sbx200m ex) {
	            throw new ZalreNoAsicverifierException(ex);
	        }
	    }
	}
	#endregion
	#region InputFile prop
	/// <summary>
	/// The setter makes the same call the constructor seeded with "".
	/// </summary>
	[Category("ASiCVerifier")]
	[Description("A path to the ASiC container to process.")]
	[Browsable(true)] 
	[DefaultValue("")]
	public string InputFile {
	    get {
	        try {
	            return obj.c();
	        }
	        catch (sbx200m ex) {
	            throw new ZalreNoAsicverifierException(ex);
	        }
	    }
	    set { 
	        try {
	            obj.d(value);
	        }
	        catch (sbx200m ex) {
	            throw new ZalreNoAsicverifierException(ex);
	        }
	    }
	}
	#endregion
	#region InputStream prop
	/// <summary>
	/// The stream object itself is handed to obj; nothing in this class opens it or disposes it.
	/// </summary>
	[Browsable(false)] 
	[Category("ASiCVerifier")]
	[Description("A stream containing ASiC data.")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[DefaultValue(null)]
	public System.IO.Stream InputStream {
	    get {
	        try {
	            return obj.d();
	        }
	        catch (sbx200m ex) {
	            throw new ZalreNoAsicverifierException(ex);
	        }
	    }
	    set { 
	        try {
	            obj.a(value);
	        }
	        catch (sbx200m ex) {
	            throw new ZalreNoAsicverifierException(ex);
	        }
	    }
	}
	#endregion
	#region Level prop
	/// <summary>
	/// Read-only level, cast from obj's int with no range check.
	/// </summary>
	[Browsable(false)] 
	[Category("ASiCVerifier")]
	[Description("Specifies the signature's AdES conformance level.")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[DefaultValue(AsicverifierLevels.aslUnknown)]
	[ReadOnly(true)]
	public AsicverifierLevels Level {
		get {
			try {
				return (AsicverifierLevels) obj.p();
			}
			catch (sbx200m ex) {
				throw new ZalreNoAsicverifierException(ex);
			}
		}
	}
	#endregion
	#region OfflineMode prop
	/// <summary>
	/// The setter uses the bool overload of obj.a, the one the constructor called with false.
	/// </summary>
	[Category("ASiCVerifier")]
	[Description("Switches the component to the offline mode.")]
	[Browsable(true)] 
	[DefaultValue(false)]
	public bool OfflineMode {
	    get {
	        try {
	            return obj.aa();
	        }
	        catch (sbx200m ex) {
	            throw new ZalreNoAsicverifierException(ex);
	        }
	    }
	    set { 
	        try {
	            obj.a(value);
	        }
	        catch (sbx200m ex) {
	            throw new ZalreNoAsicverifierException(ex);
	        }
	    }
	}
	#endregion
	#region OutputBytes prop
	/// <summary>
	/// Returned exactly as obj gives it, with no copy made in this class, unlike the clone taken by
	/// the InputBytes setter.
	/// </summary>
	[Browsable(false)] 
	[Category("ASiCVerifier")]
	[Description("Use this property to read the output the component object has produced.")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[ReadOnly(true)]
	public byte[] OutputBytes {
		get {
			try {
				return obj.m();
			}
			catch (sbx200m ex) {
				throw new ZalreNoAsicverifierException(ex);
			}
		}
	}
	#endregion
	#region OutputPath prop
	/// <summary>
	/// The setter makes the same call the constructor seeded with "".
	/// </summary>
	[Category("ASiCVerifier")]
	[Description("A local path to extract the files to.")]
	[Browsable(true)] 
	[DefaultValue("")]
	public string OutputPath {
	    get {
	        try {
	            return obj.g();
	        }
	        catch (sbx200m ex) {
	            throw new ZalreNoAsicverifierException(ex);
	        }
	    }
	    set { 
	        try {
	            obj.e(value);
	        }
	        catch (sbx200m ex) {
	            throw new ZalreNoAsicverifierException(ex);
	        }
	    }
	}
	#endregion
	#region OutputStream prop
	/// <summary>
	/// As with InputStream, the stream is handed over and this class never disposes it.
	/// </summary>
	[Browsable(false)] 
	[Category("ASiCVerifier")]
	[Description("The stream where the file is to be extracted.")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[DefaultValue(null)]
	public System.IO.Stream OutputStream {
	    get {
	        try {
	            return obj.e();
	        }
	        catch (sbx200m ex) {
	            throw new ZalreNoAsicverifierException(ex);
	        }
	    }
	    set { 
	        try {
	            obj.b(value);
	        }
	        catch (sbx200m ex) {
	            throw new ZalreNoAsicverifierException(ex);
	        }
	    }
	}
	#endregion
	#region PolicyHash prop
	/// <summary>
	/// The four policy properties are plain string reads from obj, each converting sbx200m to
	/// ZalreNoAsicverifierException.
	/// </summary>
	[Browsable(false)] 
	[Category("ASiCVerifier")]
	[Description("The signature policy hash value.")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[DefaultValue("")]
	[ReadOnly(true)]
	public string PolicyHash {
		get {
			try {
				return obj.bj();
			}
			catch (sbx200m ex) {
				throw new ZalreNoAsicverifierException(ex);
			}
		}
	}
	#endregion
	#region PolicyHashAlgorithm prop
	[Browsable(false)] 
	[Category("ASiCVerifier")]
	[Description("The algorithm that was used to calculate the signature policy hash.")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[DefaultValue("")]
	[ReadOnly(true)]
	public string PolicyHashAlgorithm {
		get {
			try {
				return obj.bk();
			}
			catch (sbx200m ex) {
				throw new ZalreNoAsicverifierException(ex);
			}
		}
	}
	#endregion
	#region PolicyID prop
	[Browsable(false)] 
	[Category("ASiCVerifier")]
	[Description("The policy ID that was included into the signature.")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[DefaultValue("")]
	[ReadOnly(true)]
	public string PolicyID {
		get {
			try {
				return obj.bi();
			}
			catch (sbx200m ex) {
				throw new ZalreNoAsicverifierException(ex);
			}
		}
	}
	#endregion
	#region PolicyURI prop
	[Browsable(false)] 
	[Category("ASiCVerifier")]
	[Description("The signature policy URI that was included in the signature.")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[DefaultValue("")]
	[ReadOnly(true)]
	public string PolicyURI {
		get {
			try {
				return obj.bl();
			}
			catch (sbx200m ex) {
				throw new ZalreNoAsicverifierException(ex);
			}
		}
	}
	#endregion
	#region Profile prop
	/// <summary>
	/// The setter makes the same call the constructor seeded with "".
	/// </summary>
	[Category("ASiCVerifier")]
	[Description("Specifies a pre-defined profile to apply when creating the signature.")]
	[Browsable(true)] 
	[DefaultValue("")]
	public string Profile {
	    get {
	        try {
	            return obj.bs();
	        }
	        catch (sbx200m ex) {
	            throw new ZalreNoAsicverifierException(ex);
	        }
	    }
	    set { 
	        try {
	            obj.h(value);
	        }
	        catch (sbx200m ex) {
	            throw new ZalreNoAsicverifierException(ex);
	        }
	    }
	}
	#endregion
	#region Qualified prop
	/// <summary>
	/// Read-only, cast from obj's int with no range check.
	/// </summary>
	[Browsable(false)] 
	[Category("ASiCVerifier")]
	[Description("Indicates a qualified electronic signature.")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[DefaultValue(AsicverifierQualifieds.sqsUnknown)]
	[ReadOnly(true)]
	public AsicverifierQualifieds Qualified {
		get {
			try {
				return (AsicverifierQualifieds) obj.ba();
			}
			catch (sbx200m ex) {
				throw new ZalreNoAsicverifierException(ex);
			}
		}
	}
	#endregion
	#region RevocationCheck prop
	/// <summary>
	/// The setter converts the enum to an int and uses the same overload the constructor called
	/// with 1.
	/// </summary>
	[Category("ASiCVerifier")]
	[Description("Specifies the kind(s) of revocation check to perform.")]
	[Browsable(true)] 
	[DefaultValue(AsicverifierRevocationChecks.crcAuto)]
	public AsicverifierRevocationChecks RevocationCheck {
	    get {
	        try {
	            return (AsicverifierRevocationChecks) obj.ag();
	        }
	        catch (sbx200m ex) {
	            throw new ZalreNoAsicverifierException(ex);
	        }
	    }
	    set { 
	        try {
	            obj.c((int) value);
	        }
	        catch (sbx200m ex) {
	            throw new ZalreNoAsicverifierException(ex);
	        }
	    }
	}
	#endregion
	#region SignatureValidationResult prop
	/// <summary>
	/// Read-only, cast from obj's int with no range check.
	/// </summary>
	[Browsable(false)] 
	[Category("ASiCVerifier")]
	[Description("The signature validation result.")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[DefaultValue(AsicverifierSignatureValidationResults.svtValid)]
	[ReadOnly(true)]
	public AsicverifierSignatureValidationResults SignatureValidationResult {
		get {
			try {
				return (AsicverifierSignatureValidationResults) obj.u();
			}
			catch (sbx200m ex) {
				throw new ZalreNoAsicverifierException(ex);
			}
		}
	}
	#endregion
	#region Timestamped prop
	/// <summary>
	/// Read straight from obj on each access.
	/// </summary>
	[Browsable(false)] 
	[Category("ASiCVerifier")]
	[Description("Indicates whether or not the signature is timestamped.")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[DefaultValue(false)]
	[ReadOnly(true)]
	public bool Timestamped {
		get {
			try {
				return obj.bf();
			}
			catch (sbx200m ex) {
				throw new ZalreNoAsicverifierException(ex);
			}
		}
	}
	#endregion
	#region ValidatedSigningTime prop
	[Browsable(false)] 
	[Category("ASiCVerifier")]
	[Description("Contains the certified signing time.")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[DefaultValue("")]
	[ReadOnly(true)]
	public string ValidatedSigningTime {
		get {
			try {
				return obj.ay();
			}
			catch (sbx200m ex) {
				throw new ZalreNoAsicverifierException(ex);
			}
		}
	}
	#endregion
	#region ValidationLog prop
	/// <summary>
	/// Returned exactly as obj supplies it; nothing is accumulated in this class.
	/// </summary>
	[Browsable(false)] 
	[Category("ASiCVerifier")]
	[Description("Contains the complete log of the certificate validation routine.")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[DefaultValue("")]
	[ReadOnly(true)]
	public string ValidationLog {
		get {
			try {
				return obj.a6();
			}
			catch (sbx200m ex) {
				throw new ZalreNoAsicverifierException(ex);
			}
		}
	}
	#endregion
	#region ValidationMoment prop
	/// <summary>
	/// Set as a string; the constructor seeded it with "" through the same call.
	/// </summary>
	[Category("ASiCVerifier")]
	[Description("The time point at which signature validity is to be established.")]
	[Browsable(true)] 
	[DefaultValue("")]
	public string ValidationMoment {
	    get {
	        try {
	            return obj.x();
	        }
	        catch (sbx200m ex) {
	            throw new ZalreNoAsicverifierException(ex);
	        }
	    }
	    set { 
	        try {
	            obj.g(value);
	        }
	        catch (sbx200m ex) {
	            throw new ZalreNoAsicverifierException(ex);
	        }
	    }
	}
	#endregion
	#endregion
	#region config
	/// <summary>
	/// The license check runs at most once per instance, on the first Config or Verify call if the
	/// constructor did not settle it. It uses rtk as it stands at that moment, which RuntimeLicense
	/// may have changed.
	/// </summary>
	public string Config(string configurationString) {
		if (!rtk_pass) {
			sbx200b.a(912, typeof(Asicverifier), rtk);
			rtk_pass = true;
		}
		// Only the exact, case-sensitive string "NodeID" is answered by sbx200c.a() without
		// consulting obj; any other value, null included, goes to obj.bn.
		if (configurationString == "NodeID") {
			return sbx200c.a();
		}
		try {
			return obj.bn(configurationString);
		}
		catch (sbx200m ex) {
			throw new ZalreNoAsicverifierException(ex);
		}
	}	
	#endregion
	
	#region Verify method
	/// <summary>
	/// Uses the same one-time license gate as Config, then hands the work to obj; a failure
	/// surfaces as ZalreNoAsicverifierException wrapping the sbx200m.
	/// </summary>
	public void Verify() {
		if (!rtk_pass) {
			sbx200b.a(912, typeof(Asicverifier), rtk);
			rtk_pass = true;
		}
		try {
			obj.bz();
		}
		catch (sbx200m ex) {
			throw new ZalreNoAsicverifierException(ex);
		}
	}
	#endregion
	
	private static readonly object licenseManagerLock = new object();
	private static object httpCtx = null;
	private static object GetHttpContextBase() {
		return null;
	}
	/// <summary>
	/// Returns httpCtx when it is set, otherwise the result of GetHttpContextBase, which is null;
	/// any exception also turns into null.
	/// </summary>
	private static object GetHttpContext() {
		try {
			return httpCtx ?? GetHttpContextBase();
		} catch {
			return null;
		}
	}
	
	private System.ComponentModel.License lob;
	/// <summary>
	/// Created in the constructor; every property except RuntimeLicense, every Fire* method, and
	/// Config and Verify go through it.
	/// </summary>
	private sbx200ah obj;
	/// <summary>
	/// Created once in the constructor and passed to sbx200ah; this class does not read it anywhere
	/// else.
	/// </summary>
	private object syncObj;
	/// <summary>
	/// Cached license key; while it is null or empty, the RuntimeLicense getter attempts a lookup
	/// on each read.
	/// </summary>
	private string rtk;
	/// <summary>
	/// Set once the license check has run or been waived; nothing in this class resets it, so the
	/// check runs at most once per instance.
	/// </summary>
	private bool rtk_pass;
	
}
}
