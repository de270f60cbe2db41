#pragma warning disable CS1591
using System;
using System.ComponentModel;
using System.IO;
using System.Text;
namespace nsoftware.ZalreNo {
/// <summary>
/// Provides information about SupercoreIntercept event.
/// </summary>
public class XmlsignerSupercoreInterceptEventArgs: EventArgs {
	/// <summary>
	/// This field backs the public Charset property. The Fire methods set it from obj.l().
	/// </summary>
	internal string _charset;
	public int OpId{
		get {
			return _opId;
		}
	}
	internal int _opId;
	public string Id{
		get {
			return _id;
		}
	}
	internal string _id;
	public object Obj{
		get {
			return _obj;
		}
	}
	internal object _obj;
	/// <summary>
	/// The encoding to be applied to string properties and event parameters.
	/// </summary>
	public string Charset{
		get {
			return _charset;
		}
		set {
			_charset = value;
		}
	}
}
/// <summary>
/// Lists errors that have occurred during the operation.
/// </summary>
public class XmlsignerErrorEventArgs: EventArgs {
	internal string Charset;
	/// <summary>
	///	The error code. Zero on success, or set by SBB.
	/// </summary>
	public int ErrorCode{
		get {
			return _ErrorCode;
		}
	}
	internal int _ErrorCode;
	/// <summary>
	///	The error description.
	/// </summary>
	public string Description{
		get {
			return _Description;
		}
	}
	internal string _Description;
}
/// <summary>
/// Handles remote or external signing initiated by the SignExternal method or other source.
/// </summary>
public class XmlsignerExternalSignEventArgs: EventArgs {
	internal string Charset;
	/// <summary>
	///	Operation ID. Do not generate this, just pass the value of OperationId supplied by the calling code.
	/// </summary>
	public string OperationId{
		get {
			return _OperationId;
		}
	}
	internal string _OperationId;
	/// <summary>
	///	Requested hash algorithm.
	/// </summary>
	public string HashAlgorithm{
		get {
			return _HashAlgorithm;
		}
	}
	internal string _HashAlgorithm;
	/// <summary>
	///	Algorithm-specific parameters.
	/// </summary>
	public string Pars{
		get {
			return _Pars;
		}
	}
	internal string _Pars;
	/// <summary>
	///	Data to sign.
	/// </summary>
	public string Data{
		get {
			return _Data;
		}
	}
	internal string _Data;
	/// <summary>
	///	PKCS #7/CMS-formatted digital signature. 
	/// </summary>

	public string SignedData {
		get {
			return _SignedData;
		}
		set {
			_SignedData = value;
		}
	}
	internal string _SignedData;
}
/// <summary>
/// Reports the XML element that is currently being processed.
/// </summary>
public class XmlsignerFormatElementEventArgs: EventArgs {
	internal string Charset;
	/// <summary>
	///	Whitespace between the element's start tag and the previous text. You can modify it. 
	/// </summary>

	public string StartTagWhitespace {
		get {
			return _StartTagWhitespace;
		}
		set {
			_StartTagWhitespace = value;
		}
	}
	internal string _StartTagWhitespace;
	/// <summary>
	///	Whitespace between the element's end tag and the previous text. You can modify it. 
	/// </summary>

	public string EndTagWhitespace {
		get {
			return _EndTagWhitespace;
		}
		set {
			_EndTagWhitespace = value;
		}
	}
	internal string _EndTagWhitespace;
	/// <summary>
	///	The depth of the current element in the XML tree, starting from 1 for the root element, 2 for its children, and so on.
	/// </summary>
	public int Level{
		get {
			return _Level;
		}
	}
	internal int _Level;
	/// <summary>
	///	The path to the element in the XML tree.
	/// </summary>
	public string Path{
		get {
			return _Path;
		}
	}
	internal string _Path;
	/// <summary>
	///	Contains information indicating whether the element has child elements.
	/// </summary>
	public bool HasChildElements{
		get {
			return _HasChildElements;
		}
	}
	internal bool _HasChildElements;
}
/// <summary>
/// Reports XML text that is currently being processed.
/// </summary>
public class XmlsignerFormatTextEventArgs: EventArgs {
	internal string Charset;
	/// <summary>
	///	The accompanying text. You can modify it. 
	/// </summary>

	public string Text {
		get {
			return _Text;
		}
		set {
			_Text = value;
		}
	}
	internal string _Text;
	/// <summary>
	///	The type of the text. Can be xttStartTag, xttEndTag, lttAttrName, lttAttrValue, lttCDATA, or lttComment.
	/// </summary>
	public int TextType{
		get {
			return _TextType;
		}
	}
	internal int _TextType;
	/// <summary>
	///	The depth of the current element in the XML tree, starting from 1 for the root element, 2 for its children, and so on.
	/// </summary>
	public int Level{
		get {
			return _Level;
		}
	}
	internal int _Level;
	/// <summary>
	///	The path to the element in the XML tree.
	/// </summary>
	public string Path{
		get {
			return _Path;
		}
	}
	internal string _Path;
}
/// <summary>
/// This event notifies the application about an underlying control flow event.
/// </summary>
public class XmlsignerNotificationEventArgs: EventArgs {
	internal string Charset;
	/// <summary>
	///	An identifier of the event.
	/// </summary>
	public string EventID{
		get {
			return _EventID;
		}
	}
	internal string _EventID;
	/// <summary>
	///	A binary blob of data provided along with the event.
	/// </summary>
	public string EventParam{
		get {
			return _EventParam;
		}
	}
	internal string _EventParam;
}
/// <summary>
/// Asks the application to resolve a reference.
/// </summary>
public class XmlsignerResolveReferenceEventArgs: EventArgs {
	internal string Charset;
	/// <summary>
	///	The reference URI.
	/// </summary>
	public string URI{
		get {
			return _URI;
		}
	}
	internal string _URI;
	/// <summary>
	///	The index of the reference in the list of references.
	/// </summary>
	public int ReferenceIndex{
		get {
			return _ReferenceIndex;
		}
	}
	internal int _ReferenceIndex;
}
/// <summary>
///   The Xmlsigner component implements XML signing functionality.
/// </summary>
public class Xmlsigner : IDisposable
, sbx200f1, sbx200o {
	private static object GetHttpContextBase(){
		return null;
	}
	private static object GetHttpContext(){
		// Any exception while reading the context gives null.
		try{ return httpCtx ?? GetHttpContextBase();
		}catch{return null;}
	}


	/// <summary>
	/// The constructors chain down to the (container, rtk) overload. A null container skips
	/// registration, and a null rtk defers licensing.
	/// </summary>
	public Xmlsigner() : this(null, null) { }
	public Xmlsigner(string rtk) : this(null, rtk) { }
	public Xmlsigner(IContainer container) : this(container, null) {}
	public Xmlsigner(IContainer container, string rtk) {
		if (container != null) {
			// The component is added to the container as an IComponent.
			container.Add(this as IComponent);
		}
		// This call runs outside the try, so an exception from it leaves the constructor uncaught.
		sbx200e.a();
		// Defaults are pushed through the same setters the public properties use. For example,
		// j(1) feeds CanonicalizationMethod, ah("") feeds Encoding, aj("SHA256") feeds
		// HashAlgorithm, af/ag("") feed InputFile/OutputFile, i(4) feeds SignatureType, and ai("")
		// feeds XMLElement. Keep these in step with the DefaultValue attributes.
		try{
			// The sync object is created before obj and passed into it.
			syncObj = new object();
			obj = new sbx200f3(this, syncObj);
			obj.j(1);
			obj.ah("");
			obj.aj("SHA256");
			obj.af("");
			obj.ag("");
			obj.i(4);
			obj.ai("");
		}catch(sbx200m sbb_e){
			

		}
		// If sbx200q.a() returns true, rtk_pass is set with no key. Otherwise it is set only when
		// a key is passed in. With a null key, the check is deferred to the first method call.
		if (!sbx200q.a()) {
			if(rtk != null) {
				this.rtk = rtk;
				sbx200b.a(781, typeof(Xmlsigner), rtk);
				rtk_pass = true;
				sbx200e.a(rtk);
				return;
			}
							
		} else {
			rtk_pass = true;
			return;
		}
	}

	private void MyDispose() {
		// lob is set to null after Dispose, so a second Dispose call skips it.
		if (lob != null) {
			lob.Dispose();
			lob = null;
		}
		if(obj != null){
			obj.Dispose();
		}
	}

	#region " RuntimeLicense "

		[Category("XMLSigner")]
		[Browsable(false)]
		[Description("Runtime license key (derived automatically from the development license).")]
		[DefaultValue("")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public string RuntimeLicense {
			get {
				// A non-empty cached key is returned without another lookup.
				if(rtk != null && rtk.Length > 0){
					return rtk; 
				}
				// Lookup failures are swallowed. The getter then returns "" and never null.
				try{
					int pass = 0;
					rtk = sbx200b.a(781, typeof(Xmlsigner), ref pass);
				}catch(Exception){}
				if(!string.IsNullOrEmpty(rtk)){
					sbx200e.a(rtk);
				}
				return (rtk != null?rtk:"");
			}
			set {
				// The value "-" clears the key. Null or empty values are ignored and leave the
				// current key in place.
				if (value == "-"){
					rtk = null;
					sbx200e.a("");
				}
      	else if(value != null && value.Length > 0){
			rtk = value;
			sbx200e.a(rtk);
		}
			}
		}
	#endregion " RuntimeLicense "


/// <summary>
/// Resources are released only on an explicit Dispose(true). Passing false does nothing here.
/// </summary>
protected virtual void Dispose(bool disposing) {
    if (disposing) {
        MyDispose();
    }
}

public void Dispose() {
    Dispose(true);
    // SuppressFinalize is called after the managed release, so finalization is skipped for a
    // disposed instance.
    GC.SuppressFinalize(this);
}

		static readonly object licenseManagerLock = new object();
		static object httpCtx = null;
	
		private License lob;
		private sbx200f3 obj;
		private string rtk;
		private bool rtk_pass;

	#region " Events "

	/// <summary>
	/// Allows to work with underlying SBB component.
	/// </summary>
	[Description("Allows to work with underlying SBB component.")] 
	public event OnSupercoreInterceptHandler OnSupercoreIntercept;

	public delegate void OnSupercoreInterceptHandler(object sender, XmlsignerSupercoreInterceptEventArgs e);
	/// <summary>
	/// Reports the details of signing errors.
	/// </summary>
	[Description("Reports the details of signing errors.")] 
	public event OnErrorHandler OnError;

	public delegate void OnErrorHandler(object sender, XmlsignerErrorEventArgs e);
	/// <summary>
	/// Handles remote or external signing initiated by the SignExternal method or other source.
	/// </summary>
	[Description("Handles remote or external signing initiated by the SignExternal method or other source.")] 
	public event OnExternalSignHandler OnExternalSign;

	public delegate void OnExternalSignHandler(object sender, XmlsignerExternalSignEventArgs e);
	/// <summary>
	/// Reports the XML element that is currently being processed.
	/// </summary>
	[Description("Reports the XML element that is currently being processed.")] 
	public event OnFormatElementHandler OnFormatElement;

	public delegate void OnFormatElementHandler(object sender, XmlsignerFormatElementEventArgs e);
	/// <summary>
	/// Reports XML text that is currently being processed.
	/// </summary>
	[Description("Reports XML text that is currently being processed.")] 
	public event OnFormatTextHandler OnFormatText;

	public delegate void OnFormatTextHandler(object sender, XmlsignerFormatTextEventArgs e);
	/// <summary>
	/// This event notifies the application about an underlying control flow event.
	/// </summary>
	[Description("This event notifies the application about an underlying control flow event.")] 
	public event OnNotificationHandler OnNotification;

	public delegate void OnNotificationHandler(object sender, XmlsignerNotificationEventArgs e);
	/// <summary>
	/// Asks the application to resolve a reference.
	/// </summary>
	[Description("Asks the application to resolve a reference.")] 
	public event OnResolveReferenceHandler OnResolveReference;

	public delegate void OnResolveReferenceHandler(object sender, XmlsignerResolveReferenceEventArgs e);
	#endregion

	#region " SyncRoot "

	
	private object syncObj;
	[Browsable(false)]
	[Description("Gets or sets an object that can be used to synchronize access to this component.")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public object SyncRoot {
		get{
			// Reads and writes go through obj, not through the syncObj field.
			return obj.du();
		}
		set{
			obj.h(value);
		}
	}
	#endregion " SyncRoot "

	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireSupercoreIntercept(int opId, string id, object sbbObj) {
		// With no subscriber, no event args are built and the in/out arrays keep their values.
		if (OnSupercoreIntercept != null) {
			XmlsignerSupercoreInterceptEventArgs e = new XmlsignerSupercoreInterceptEventArgs();
			e.Charset = obj.l();
			e._opId = opId;
			e._id = id;
			e._obj = sbbObj;
			try {
				OnSupercoreIntercept(this, e);
			}catch (Exception ex) {
				// A handler exception is wrapped with error code -1, shown to OnError, then handed
				// to obj.ServiceUnhandledException. It is not rethrown from here.
				var ex_sbb = new sbx200m(ex, -1, "An unhandled error occurred in the SupercoreIntercept event handler: " + ex.Message);
				if(OnError != null){
					XmlsignerErrorEventArgs err = new XmlsignerErrorEventArgs();
					err._ErrorCode = ex_sbb.ErrorCode;
					err._Description = ex_sbb.Message;
					OnError(this, err);
				}
				obj.ServiceUnhandledException(ex_sbb);
			}
		}
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireError(int errorCode, string description) {
		if (OnError != null) {
			XmlsignerErrorEventArgs e = new XmlsignerErrorEventArgs();
			e.Charset = obj.l();
			e._ErrorCode = errorCode;
			e._Description = description;
			try {
				OnError(this, e);
			}catch (Exception ex) {
				// A failure inside an OnError handler is not sent back to OnError, so a failing
				// error handler cannot call itself over and over.
				var ex_sbb = new sbx200m(ex, -1, "An unhandled error occurred in the Error event handler: " + ex.Message);
				obj.ServiceUnhandledException(ex_sbb);
			}
		}
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireExternalSign(string operationId, string hashAlgorithm, string pars, string data, string[] signedData) {
		if (OnExternalSign != null) {
			XmlsignerExternalSignEventArgs e = new XmlsignerExternalSignEventArgs();
			e.Charset = obj.l();
			e._OperationId = operationId;
			e._HashAlgorithm = hashAlgorithm;
			e._Pars = pars;
			e._Data = data;
			// The single-element arrays act as in/out parameters. Element 0 is read before the
			// handler runs and written back after it. Passing a null or empty array throws before
			// any handler is called.
			e._SignedData = signedData[0];
			try {
				OnExternalSign(this, e);
			}catch (Exception ex) {
				var ex_sbb = new sbx200m(ex, -1, "An unhandled error occurred in the ExternalSign event handler: " + ex.Message);
				if(OnError != null){
					XmlsignerErrorEventArgs err = new XmlsignerErrorEventArgs();
					err._ErrorCode = ex_sbb.ErrorCode;
					err._Description = ex_sbb.Message;
					OnError(this, err);
				}
				obj.ServiceUnhandledException(ex_sbb);
			}
			// This runs after the try/catch, so a value the handler set before throwing is still
			// passed back to the caller.
			signedData[0] = e._SignedData;
		}
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireFormatElement(string[] startTagWhitespace, string[] endTagWhitespace, int level, string path, bool hasChildElements) {
		if (OnFormatElement != null) {
			XmlsignerFormatElementEventArgs e = new XmlsignerFormatElementEventArgs();
			e.Charset = obj.l();
			e._StartTagWhitespace = startTagWhitespace[0];
			e._EndTagWhitespace = endTagWhitespace[0];
			e._Level = level;
			e._Path = path;
			e._HasChildElements = hasChildElements;
			try {
				OnFormatElement(this, e);
			}catch (Exception ex) {
				var ex_sbb = new sbx200m(ex, -1, "An unhandled error occurred in the FormatElement event handler: " + ex.Message);
				if(OnError != null){
					XmlsignerErrorEventArgs err = new XmlsignerErrorEventArgs();
					err._ErrorCode = ex_sbb.ErrorCode;
					err._Description = ex_sbb.Message;
					OnError(this, err);
				}
				obj.ServiceUnhandledException(ex_sbb);
			}
			// Both whitespace values are copied back even if the handler left them unchanged, so
			// each array ends up holding what the event args hold.
			startTagWhitespace[0] = e._StartTagWhitespace;
			endTagWhitespace[0] = e._EndTagWhitespace;
		}
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireFormatText(string[] text, int textType, int level, string path) {
		if (OnFormatText != null) {
			XmlsignerFormatTextEventArgs e = new XmlsignerFormatTextEventArgs();
			e.Charset = obj.l();
			e._Text = text[0];
			e._TextType = textType;
			e._Level = level;
			e._Path = path;
			try {
				OnFormatText(this, e);
			}catch (Exception ex) {
				var ex_sbb = new sbx200m(ex, -1, "An unhandled error occurred in the FormatText event handler: " + ex.Message);
				if(OnError != null){
					XmlsignerErrorEventArgs err = new XmlsignerErrorEventArgs();
					err._ErrorCode = ex_sbb.ErrorCode;
					err._Description = ex_sbb.Message;
					OnError(this, err);
				}
				obj.ServiceUnhandledException(ex_sbb);
			}
			// The handler's edited text replaces element 0. When there is no subscriber, the text
			// stays as passed in.
			text[0] = e._Text;
		}
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireNotification(string eventID, string eventParam) {
		if (OnNotification != null) {
			XmlsignerNotificationEventArgs e = new XmlsignerNotificationEventArgs();
			e.Charset = obj.l();
			e._EventID = eventID;
			e._EventParam = eventParam;
			try {
				OnNotification(this, e);
			}catch (Exception ex) {
				var ex_sbb = new sbx200m(ex, -1, "An unhandled error occurred in the Notification event handler: " + ex.Message);
				if(OnError != null){
					XmlsignerErrorEventArgs err = new XmlsignerErrorEventArgs();
					err._ErrorCode = ex_sbb.ErrorCode;
					err._Description = ex_sbb.Message;
					OnError(this, err);
				}
				obj.ServiceUnhandledException(ex_sbb);
			}
		}
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public void FireResolveReference(string URI, int referenceIndex) {
		if (OnResolveReference != null) {
			XmlsignerResolveReferenceEventArgs e = new XmlsignerResolveReferenceEventArgs();
			e.Charset = obj.l();
			e._URI = URI;
			e._ReferenceIndex = referenceIndex;
			try {
				OnResolveReference(this, e);
			}catch (Exception ex) {
				var ex_sbb = new sbx200m(ex, -1, "An unhandled error occurred in the ResolveReference event handler: " + ex.Message);
				if(OnError != null){
					XmlsignerErrorEventArgs err = new XmlsignerErrorEventArgs();
					err._ErrorCode = ex_sbb.ErrorCode;
					err._Description = ex_sbb.Message;
					OnError(this, err);
				}
				obj.ServiceUnhandledException(ex_sbb);
			}
		}
	}

	[Category("XMLSigner")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	[ReadOnly(true)]
	[Description("Provides access to external signing and DC parameters.")] 
	[Browsable(true)] 
	public ExternalCrypto ExternalCrypto {
		get{
			try{
				var retval_sbb = obj.c4();
				// Each read builds a new wrapper. A null underlying object gives null.
				return retval_sbb == null? null: new ExternalCrypto(retval_sbb);
			}catch(sbx200m sbb_e){
				throw new ZalreNoXmlsignerException(sbb_e);
			}
		}
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	private bool ShouldSerializeExternalCrypto() {
		// Always returns false, so the designer never serializes ExternalCrypto.
		return false;
	}

	[Browsable(false)]
	[Category("XMLSigner")]
	[Description("A list of references to the data to be signed.")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	public XMLReferenceList References{
		get{
			try{
				var retval_sbb = obj.cj();
				// Each read wraps the underlying list again. Failures here throw the generic
				// ZalreNoException, not the Xmlsigner-specific one.
				return retval_sbb == null? null: new XMLReferenceList(retval_sbb, false, 0);
			}catch(sbx200m sbb_e){
				throw new ZalreNoException(sbb_e);
			}
		}
		set{
			try{
				// Null is passed through, and a non-null value is unwrapped to the underlying list
				// object.
				obj.a(value == null ? null : (sbx200e6) value.GetUnderlyingObject());
			}catch(sbx200m sbb_e){
				throw new ZalreNoException(sbb_e);
			}
		}
	}
	[Category("XMLSigner")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[Browsable(false)]
	[Description("The certificate to be used for signing.")]
	public Certificate SigningCertificate{
		get{
			try{
				var retval_sbb = obj.ce();
				return retval_sbb == null? null: new Certificate(retval_sbb);
			}catch(sbx200m sbb_e){
				throw new ZalreNoXmlsignerException(sbb_e);
			}
		}
		set{
			try{
				// Null clears the certificate. Otherwise the unwrapped underlying certificate is
				// stored.
				obj.a(value == null ? null : value.Unwrap());
			}catch(sbx200m sbb_e){
				throw new ZalreNoXmlsignerException(sbb_e);
			}
		}
	}
	[EditorBrowsable(EditorBrowsableState.Never)]
	private bool ShouldSerializeSigningCertificate() {
		// Serialized only while a signing certificate is set.
		return this.SigningCertificate != null;
	}

	[Description("The signing certificate chain.")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	[Category("XMLSigner")]
	[Browsable(false)]
	public CertificateList SigningChain{
		get{
			try{
				var retval_sbb = obj.cf();
				// A new wrapper is built on every read, as with References.
				return retval_sbb == null? null: new CertificateList(retval_sbb, false, 0);
			}catch(sbx200m sbb_e){
				throw new ZalreNoException(sbb_e);
			}
		}
		set{
			try{
				obj.e(value == null ? null : (sbx200t) value.GetUnderlyingObject());
			}catch(sbx200m sbb_e){
				throw new ZalreNoException(sbb_e);
			}
		}
	}

	[Category("XMLSigner")]
	[Browsable(false)]
	[Description("Specifies namespaces for the XPath expression.")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	public XMLNamespaceList XPathNamespaces{
		get{
			try{
				var retval_sbb = obj.cc();
				return retval_sbb == null? null: new XMLNamespaceList(retval_sbb, false, 0);
			}catch(sbx200m sbb_e){
				throw new ZalreNoException(sbb_e);
			}
		}
		set{
			try{
				obj.a(value == null ? null : (sbx200e7) value.GetUnderlyingObject());
			}catch(sbx200m sbb_e){
				throw new ZalreNoException(sbb_e);
			}
		}
	}
	[Category("XMLSigner")]
	[Description("Specifies XML canonicalization method to use.")]
	[DefaultValue(XmlsignerCanonicalizationMethods.cxcmCanon)]
	[Browsable(true)]
	public XmlsignerCanonicalizationMethods CanonicalizationMethod {
		get {
			try {
				// The stored integer is cast straight to the enum. A value with no named member is
				// returned as a bare number.
				return (XmlsignerCanonicalizationMethods) obj.cg();
			}catch(sbx200m sbb_e){
				throw new ZalreNoXmlsignerException(sbb_e);
			}
		}
		set {
			try{
				obj.j( (int) value );
			}catch(sbx200m sbb_e){
				throw new ZalreNoXmlsignerException(sbb_e);
			}
		}
	}
	[DefaultValue("")]
	[Description("Specifies XML encoding.")]
	[Browsable(true)]
	[Category("XMLSigner")]
	public string Encoding {
		get {
			try {
				return obj.ca();
			}catch(sbx200m sbb_e){
				throw new ZalreNoXmlsignerException(sbb_e);
			}
		}
		set {
			try{
				obj.ah( value );
			}catch(sbx200m sbb_e){
				throw new ZalreNoXmlsignerException(sbb_e);
			}
		}
	}
	[Browsable(true)]
	[Category("XMLSigner")]
	[Description("Specifies the hash algorithm to be used.")]
	[DefaultValue("SHA256")]
	public string HashAlgorithm {
		get {
			try {
				return obj.ch();
			}catch(sbx200m sbb_e){
				throw new ZalreNoXmlsignerException(sbb_e);
			}
		}
		set {
			try{
				obj.aj( value );
			}catch(sbx200m sbb_e){
				throw new ZalreNoXmlsignerException(sbb_e);
			}
		}
	}
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[Browsable(false)]
	[Category("XMLSigner")]
	[Description("Use this property to pass the input to component in the byte array form.")]
	public byte[] InputBytes {
		get {
			try {
				return obj.b8();
			}catch(sbx200m sbb_e){
				throw new ZalreNoXmlsignerException(sbb_e);
			}
		}
		set {
			try{
				// The array is cloned on set, so later changes by the caller do not reach the
				// component. The getter does not clone.
				obj.d( value == null ? null : (byte[]) value.Clone() );
			}catch(sbx200m sbb_e){
				throw new ZalreNoXmlsignerException(sbb_e);
			}
		}
	}
	[Description("Specifies the XML document to be signed.")]
	[Category("XMLSigner")]
	[DefaultValue("")]
	[Browsable(true)]
	public string InputFile {
		get {
			try {
				return obj.b4();
			}catch(sbx200m sbb_e){
				throw new ZalreNoXmlsignerException(sbb_e);
			}
		}
		set {
			try{
				obj.af( value );
			}catch(sbx200m sbb_e){
				throw new ZalreNoXmlsignerException(sbb_e);
			}
		}
	}
	[Browsable(false)]
	[Description("A stream containing the document to be signed.")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[DefaultValue(null)]
	[Category("XMLSigner")]
	public Stream InputStream {
		get {
			try {
				return obj.b6();
			}catch(sbx200m sbb_e){
				throw new ZalreNoXmlsignerException(sbb_e);
			}
		}
		set {
			try{
				obj.a( value );
			}catch(sbx200m sbb_e){
				throw new ZalreNoXmlsignerException(sbb_e);
			}
		}
	}
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[Category("XMLSigner")]
	[Browsable(false)]
	[Description("Use this property to read the output the component object has produced.")]
	[ReadOnly(true)]
	public byte[] OutputBytes {
		get {
			try{
				return obj.b9();
			}catch(sbx200m sbb_e){
				throw new ZalreNoXmlsignerException(sbb_e);
			}
		}
	}
	[DefaultValue("")]
	[Browsable(true)]
	[Category("XMLSigner")]
	[Description("A file where the signed document is to be saved.")]
	public string OutputFile {
		get {
			try {
				return obj.b5();
			}catch(sbx200m sbb_e){
				throw new ZalreNoXmlsignerException(sbb_e);
			}
		}
		set {
			try{
				obj.ag( value );
			}catch(sbx200m sbb_e){
				throw new ZalreNoXmlsignerException(sbb_e);
			}
		}
	}
	[Category("XMLSigner")]
	[Description("The stream where the signed document is saved.")]
	[DefaultValue(null)]
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public Stream OutputStream {
		get {
			try {
				return obj.b7();
			}catch(sbx200m sbb_e){
				throw new ZalreNoXmlsignerException(sbb_e);
			}
		}
		set {
			try{
				obj.b( value );
			}catch(sbx200m sbb_e){
				throw new ZalreNoXmlsignerException(sbb_e);
			}
		}
	}
	[Description("The signature type to employ when signing the document.")]
	[Browsable(true)]
	[Category("XMLSigner")]
	[DefaultValue(XmlsignerSignatureTypes.cxstEnveloped)]
	public XmlsignerSignatureTypes SignatureType {
		get {
			try {
				return (XmlsignerSignatureTypes) obj.cd();
			}catch(sbx200m sbb_e){
				throw new ZalreNoXmlsignerException(sbb_e);
			}
		}
		set {
			try{
				// The enum is stored as an int, and the default of 4 set in the constructor
				// corresponds to cxstEnveloped.
				obj.i( (int) value );
			}catch(sbx200m sbb_e){
				throw new ZalreNoXmlsignerException(sbb_e);
			}
		}
	}
	[Browsable(true)]
	[Description("Specifies the XML element where to save the signature data.")]
	[Category("XMLSigner")]
	[DefaultValue("")]
	public string XMLElement {
		get {
			try {
				return obj.cb();
			}catch(sbx200m sbb_e){
				throw new ZalreNoXmlsignerException(sbb_e);
			}
		}
		set {
			try{
				obj.ai( value );
			}catch(sbx200m sbb_e){
				throw new ZalreNoXmlsignerException(sbb_e);
			}
		}
	}

	///<summary>
	///  Adds a reference to XML data.
	///</summary>
	///<remarks>
	///  Adds a URI-dereferenceable reference to data to be signed.
	///</remarks>
	public void AddDataReference (string dataURI, byte[] data) {

		// The deferred check runs once per instance. The flag is set only after the call returns,
		// so if the call throws, the check runs again on the next method call.
		if (!rtk_pass) {
			sbx200b.a(781, typeof(Xmlsigner), rtk);
			rtk_pass = true;
		}

		try{
			obj.a( dataURI,  data );
		}catch(sbx200m sbb_e){
			throw new ZalreNoXmlsignerException(sbb_e);
		}
	}

	///<summary>
	///  Adds a reference to XML element.
	///</summary>
	///<remarks>
	///  Adds a reference to an XML element to be canonicalized and signed.
	///</remarks>
	public void AddReference (string targetXmlElement, string customId, bool autoGenerateId) {

		if (!rtk_pass) {
			sbx200b.a(781, typeof(Xmlsigner), rtk);
			rtk_pass = true;
		}

		try{
			obj.a( targetXmlElement,  customId,  autoGenerateId );
		}catch(sbx200m sbb_e){
			throw new ZalreNoXmlsignerException(sbb_e);
		}
	}

	///<summary>
	///  Sets or retrieves a configuration parameter.
	///</summary>
	///<remarks>
	///  Sets or retrieves a configuration parameter.
	///</remarks>
	public string Config (string configurationString) {

		if (!rtk_pass) {
			sbx200b.a(781, typeof(Xmlsigner), rtk);
			rtk_pass = true;
		}

		// "NodeID" is matched exactly (case-sensitive) and answered without going through obj. Any
		// other string is passed to obj.bn.
		if (configurationString == "NodeID") {
			return sbx200c.a();
		}
		try{
			// Library failures surface as ZalreNoXmlsignerException.
			return obj.bn( configurationString);
		}catch(sbx200m sbb_e){
			throw new ZalreNoXmlsignerException(sbb_e);
		}
	}

	///<summary>
	///  Extracts a BLOB resulting from an asynchronous operation.
	///</summary>
	///<remarks>
	///  Extracts a BLOB resulting from an asynchronous operation.
	///</remarks>
	public string ExtractAsyncData (string asyncReply) {

		if (!rtk_pass) {
			sbx200b.a(781, typeof(Xmlsigner), rtk);
			rtk_pass = true;
		}

		try{
			return obj.bk( asyncReply);
		}catch(sbx200m sbb_e){
			throw new ZalreNoXmlsignerException(sbb_e);
		}
	}

	///<summary>
	///  Performs XML signing.
	///</summary>
	///<remarks>
	///  Performs XML signing operation.
	///</remarks>
	public void Sign () {

		if (!rtk_pass) {
			sbx200b.a(781, typeof(Xmlsigner), rtk);
			rtk_pass = true;
		}

		try{
			// Input, output and signing settings must be set before this call, because Sign takes
			// no arguments.
			obj.dp();
		}catch(sbx200m sbb_e){
			throw new ZalreNoXmlsignerException(sbb_e);
		}
	}

	///<summary>
	///  Prepares an asynchronous request.
	///</summary>
	///<remarks>
	///  Prepares an asynchronous request.
	///</remarks>
	public string SignAsyncBegin () {

		if (!rtk_pass) {
			sbx200b.a(781, typeof(Xmlsigner), rtk);
			rtk_pass = true;
		}

		try{
			// The returned string is the request that is later completed through SignAsyncEnd.
			return obj.dr();
		}catch(sbx200m sbb_e){
			throw new ZalreNoXmlsignerException(sbb_e);
		}
	}

	///<summary>
	///  Feeds an asynchronous response back to the component.
	///</summary>
	///<remarks>
	///  Feeds an asynchronous response back to the component.
	///</remarks>
	public void SignAsyncEnd (string asyncReply) {

		if (!rtk_pass) {
			sbx200b.a(781, typeof(Xmlsigner), rtk);
			rtk_pass = true;
		}

		try{
			// asyncReply is the reply to the request produced by SignAsyncBegin.
			obj.bj( asyncReply);
		}catch(sbx200m sbb_e){
			throw new ZalreNoXmlsignerException(sbb_e);
		}
	}

	///<summary>
	///  This method begins asynchronous signing or authentication.
	///</summary>
	///<remarks>
	///  This method begins asynchronous signing or authentication.
	///</remarks>
	public void SignExternal () {

		if (!rtk_pass) {
			sbx200b.a(781, typeof(Xmlsigner), rtk);
			rtk_pass = true;
		}

		try{
			// Signing values are exchanged through the OnExternalSign event while this call runs.
			obj.dq();
		}catch(sbx200m sbb_e){
			throw new ZalreNoXmlsignerException(sbb_e);
		}
	}

} // class Xmlsigner
} // namespace nsoftware.ZalreNo
#pragma warning restore CS1591
