using System;
using System.Text;
using System.Runtime.InteropServices;
using System.ComponentModel;

using System.Security.Cryptography.X509Certificates;

namespace nsoftware.ZalreNo
{
	#region Delegates
	
	public class XmlverifierErrorEventArgs : EventArgs
	{
		internal string Charset;
		
		internal int _ErrorCode;
		
		internal string _Description;
		
		public int ErrorCode { get { return _ErrorCode; }  }
		
		public string Description { get { return _Description; }  }
		
	}
	
	public class XmlverifierNotificationEventArgs : EventArgs
	{
		internal string Charset;
		
		internal string _EventID;
		
		internal string _EventParam;
		
		public string EventID { get { return _EventID; }  }
		
		public string EventParam { get { return _EventParam; }  }
		
	}
	
	public class XmlverifierReferenceValidatedEventArgs : EventArgs
	{
		internal string Charset;
		
		internal string _ID;
		
		internal string _URI;
		
		internal string _RefType;
		
		internal int _ReferenceIndex;
		
		internal bool _DigestValid;
		
		public string ID { get { return _ID; }  }
		
		public string URI { get { return _URI; }  }
		
		public string RefType { get { return _RefType; }  }
		
		public int ReferenceIndex { get { return _ReferenceIndex; }  }
		
		public bool DigestValid { get { return _DigestValid; }  }
		
	}
	
	public class XmlverifierResolveReferenceEventArgs : EventArgs
	{
		internal string Charset;
		
		internal string _URI;
		
		internal int _ReferenceIndex;
		
		public string URI { get { return _URI; }  }
		
		public int ReferenceIndex { get { return _ReferenceIndex; }  }
		
	}
	
	public class XmlverifierSignatureFoundEventArgs : EventArgs
	{
		internal string Charset;
		
		internal string _IssuerRDN;
		
		internal byte[] _SerialNumber;
		
		internal byte[] _SubjectKeyID;
		
		internal bool _CertFound;
		
		internal bool _ValidateSignature;
		
		internal bool _ValidateChain;
		
		public string IssuerRDN { get { return _IssuerRDN; }  }
		
		public byte[] SerialNumber { get { return _SerialNumber; }  }
		
		public byte[] SubjectKeyID { get { return _SubjectKeyID; }  }
		
		public bool CertFound { get { return _CertFound; }  }
		
		public bool ValidateSignature { get { return _ValidateSignature; } set { _ValidateSignature = value; } }
		
		public bool ValidateChain { get { return _ValidateChain; } set { _ValidateChain = value; } }
		
	}
	
	public class XmlverifierSignatureValidatedEventArgs : EventArgs
	{
		internal string Charset;
		
		internal string _IssuerRDN;
		
		internal byte[] _SerialNumber;
		
		internal byte[] _SubjectKeyID;
		
		internal int _ValidationResult;
		
		public string IssuerRDN { get { return _IssuerRDN; }  }
		
		public byte[] SerialNumber { get { return _SerialNumber; }  }
		
		public byte[] SubjectKeyID { get { return _SubjectKeyID; }  }
		
		public int ValidationResult { get { return _ValidationResult; }  }
		
	}
	
	public class XmlverifierSupercoreInterceptEventArgs : EventArgs
	{
		internal string Charset;
		
		internal int _opId;
		
		internal string _id;
		
		internal object _obj;
		
		public int opId { get { return _opId; }  }
		
		public string id { get { return _id; }  }
		
		public object obj { get { return _obj; }  }
		
	}
	#endregion
	
	/// <summary>
	///   <para>The class represents a simple to use XMLVerifier.</para>
	/// </summary>
	/// <remarks>
	///  <para>The class implements the logic of XMLVerifier.</para>
	///  <para>Use the class for signature verification.</para>
	/// </remarks>
	public class Xmlverifier : IDisposable, sbx200f5, sbx200o
	{
		private sbx200f7 obj;
		
		private object syncObj;
		
		private string rtk;
		private bool rtk_pass;
		private System.ComponentModel.License lob;
		
		#region License
		private static readonly Object licenseManagerLock = new Object();
		
		private static object httpCtx;
		
		private static object GetHttpContextBase()
		{
			return null;
		}
		
		private static object GetHttpContext()
		{
			try
			{
				object ctx = httpCtx;
				if (ctx != null)
					return ctx;
				return GetHttpContextBase();
			}
			catch (Exception)
			{
			}
			return null;
		}
		#endregion
		
		#region Constructors
		
		public Xmlverifier() : this(null, null)
		{
		}
		
		public Xmlverifier(string rtk) : this(null, rtk)
		{
		}
		
		public Xmlverifier(IContainer container) : this(container, null)
		{
		}
		
		/// <summary>
		/// All other constructors delegate here; container and rtk may each be null.
		/// </summary>
		public Xmlverifier(IContainer container, string rtk)
		{
			// Registering with the container means disposing the container also disposes this
			// component.
			if (container != null) container.Add(this);
			
			sbx200e.a();
			
			try {
				syncObj = new object();
				obj = new sbx200f7(this, syncObj);
				 
// Each setter is called with an empty string so the four string properties start out as empty
// strings, matching their DefaultValue("") attributes. A failure from the underlying object during
// this setup is swallowed, so construction still completes.
obj.h("");
                 
obj.i("");
                 
obj.g("");
                 
obj.j("");
            } catch (sbx200m ) {}
			// When this check passes the key is never examined; otherwise a supplied key is
			// checked at once and later calls to Config, Verify and VerifyDetached skip the check.
			// With no key, the check is deferred to the first of those calls.
			if (sbx200q.a()) {
			
				rtk_pass = true;
			
			} else {
			
				if (rtk != null) {
					this.rtk = rtk;
					sbx200b.a(783, typeof(Xmlverifier), rtk);
					rtk_pass = true;
					sbx200e.a(rtk);
                }
			}
		}
		
		/// <summary>
		/// Releases the license object once and nulls it so a second call does nothing for it. The
		/// underlying object is disposed on every call.
		/// </summary>
		private void MyDispose()
		{
			if (lob != null)
			{
				lob.Dispose();
				lob = null;
			}
			if (obj != null)
				obj.Dispose();
		}
		
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Category("XMLVerifier")]
		[DefaultValue("")]
		[Description("Runtime license key (derived automatically from the development license).")]
		public string RuntimeLicense
		{
			// A key set explicitly or already obtained is returned as is; otherwise one is derived
			// and cached in rtk. Failures while deriving are ignored, and the getter then returns
			// an empty string rather than null.
			get
			{
				if (rtk != null && rtk.Length > 0)
				{
					return rtk;
				}
				try
				{
					int cs = 0;
					rtk = sbx200b.a(783, typeof(Xmlverifier), ref cs);
				}
				catch(Exception)
				{
				}
				if (!string.IsNullOrEmpty(rtk))
				{
					sbx200e.a(rtk);
				}
				if (rtk != null)
				{
					return rtk;
				}
				return "";
			}
			set
			{
				// The value "-" clears the stored key. A null or empty value is ignored and leaves
				// the current key in place.
				if (value == "-")
				{
					rtk = null;
					sbx200e.a("");
					return;
				}
				if (value != null && value.Length > 0)
				{
					rtk = value;
					sbx200e.a(rtk);
				}
			}
		}
		#endregion

		/// <summary>
		/// Resources are released only on an explicit Dispose; with disposing false nothing is
		/// done.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
				MyDispose();
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		
		/// <summary>
		/// Allows to work with the underlying SBB component.
		/// </summary>
		[Description("Allows to work with underlying SBB component.")]
		public event OnSupercoreInterceptHandler OnSupercoreIntercept;
		
		public delegate void OnSupercoreInterceptHandler(object sender, XmlverifierSupercoreInterceptEventArgs e);

		/// <summary>
		/// Information about errors during signature verification.
		/// </summary>
		/// <remarks>
		/// <para>The event is fired in case an exception occurs during the verification operation.</para>
		/// <para>See the parameters and the exception message for the details on the problem.</para>
		/// </remarks>
		[Description("Information about errors during signature verification.")]
		public event OnErrorHandler OnError;
		
		public delegate void OnErrorHandler(object sender, XmlverifierErrorEventArgs e);

		/// <summary>
		/// This event notifies the application about an underlying control flow event.
		/// </summary>
		/// <remarks>
		/// <para>The event is commonly fired during <see cref="Verify">XMLVerifier.Verify</see> to notify the callee application about specific steps performed as part of the current verification operation.</para>
		/// </remarks>
		[Description("This event notifies the application about an underlying control flow event.")]
		public event OnNotificationHandler OnNotification;
		
		public delegate void OnNotificationHandler(object sender, XmlverifierNotificationEventArgs e);

		/// <summary>
		/// Marks the end of a reference validation.
		/// </summary>
		/// <remarks>
		/// <para>This event is fired upon completion of the validation of a reference.</para>
		/// <para>The parameter <i>DigestValid</i> belonging to the <b>ReferenceValidated</b> event contains the end result of the reference validation.</para>
		/// </remarks>
		[Description("Marks the end of a reference validation.")]
		public event OnReferenceValidatedHandler OnReferenceValidated;
		
		public delegate void OnReferenceValidatedHandler(object sender, XmlverifierReferenceValidatedEventArgs e);

		/// <summary>
		/// Asks the application to resolve a reference.
		/// </summary>
		/// <remarks>
		/// <para>This event is fired when the XMLVerifier processes references that point to external resources. </para>
		/// </remarks>
		[Description("Asks the application to resolve a reference.")]
		public event OnResolveReferenceHandler OnResolveReference;
		
		public delegate void OnResolveReferenceHandler(object sender, XmlverifierResolveReferenceEventArgs e);

		/// <summary>
		/// Signifies the start of signature validation.
		/// </summary>
		/// <remarks>
		/// <para>This event is fired when the XMLVerifier object is about to perform signature validation. Application can use its <i>ValidateSignature</i> and <i>ValidateChain</i> parameters to control validation flow.</para>
		/// </remarks>
		[Description("Signifies the start of signature validation.")]
		public event OnSignatureFoundHandler OnSignatureFound;
		
		public delegate void OnSignatureFoundHandler(object sender, XmlverifierSignatureFoundEventArgs e);

		/// <summary>
		/// Reports the signature validation result.
		/// </summary>
		/// <remarks>
		/// <para>This event notifies the application about the signature validation results after the XMLVerifier object has completed the signature verification.</para>
		/// <para>See the parameters for the details on the validation results.</para>
		/// </remarks>
		[Description("Reports the signature validation result.")]
		public event OnSignatureValidatedHandler OnSignatureValidated;
		
		public delegate void OnSignatureValidatedHandler(object sender, XmlverifierSignatureValidatedEventArgs e);

		#region Event firing
		
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Description("Gets or sets an object that can be used to synchronize access to this component.")]
		[Browsable(false)]
		public object SyncRoot
		{
			get
			{
				return obj.du();
			}
			set
			{
				((sbx200s)obj).h(value);
			}
		}
		
		/// <summary>
		/// Raises OnError for a failure inside another event handler, then passes the same
		/// exception to the underlying object. OnError is raised directly rather than through
		/// FireError, so an exception thrown by this OnError handler is not caught here.
		/// </summary>
		private void ReportHandlerError(sbx200m err)
		{
			if (OnError != null)
			{
				XmlverifierErrorEventArgs errArgs = new XmlverifierErrorEventArgs();
				errArgs._ErrorCode = err.a();
				errArgs._Description = err.b();
				OnError(this, errArgs);
			}
			((sbx200s)obj).a((Exception)err);
		}
		
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireSupercoreIntercept(int opId, string id, object sbbObj)
		{
			if (OnSupercoreIntercept != null)
			{
				XmlverifierSupercoreInterceptEventArgs e = new XmlverifierSupercoreInterceptEventArgs();
				e.Charset = obj.l();
				e._opId = opId;
				e._id = id;
				e._obj = sbbObj;
				try
				{
					OnSupercoreIntercept(this, e);
				}
				catch (Exception ex)
				{
					ReportHandlerError(new sbx200m(ex, -1, "An unhandled error occurred in the SupercoreIntercept event handler: " + ex.Message));
				}
			}
		}
		
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireError(int errorCode, string description)
		{
			if (OnError != null)
			{
				XmlverifierErrorEventArgs e = new XmlverifierErrorEventArgs();
				e.Charset = obj.l();
				e._ErrorCode = errorCode;
				e._Description = description;
				try
				{
					OnError(this, e);
				}
				catch (Exception ex)
				{
					// Handler failures here are not routed through ReportHandlerError, because
					// that would raise OnError again from inside the failing OnError handler.
					sbx200m err = new sbx200m(ex, -1, "An unhandled error occurred in the Error event handler: " + ex.Message);
					((sbx200s)obj).a((Exception)err);
				}
			}
		}
		
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireNotification(string eventID, string eventParam)
		{
			if (OnNotification != null)
			{
				XmlverifierNotificationEventArgs e = new XmlverifierNotificationEventArgs();
				e.Charset = obj.l();
				e._EventID = eventID;
				e._EventParam = eventParam;
				try
				{
					OnNotification(this, e);
				}
				catch (Exception ex)
				{
					ReportHandlerError(new sbx200m(ex, -1, "An unhandled error occurred in the Notification event handler: " + ex.Message));
				}
			}
		}
		
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireReferenceValidated(string ID, string URI, string refType, int referenceIndex, bool digestValid)
		{
			if (OnReferenceValidated != null)
			{
				XmlverifierReferenceValidatedEventArgs e = new XmlverifierReferenceValidatedEventArgs();
				e.Charset = obj.l();
				e._ID = ID;
				e._URI = URI;
				e._RefType = refType;
				e._ReferenceIndex = referenceIndex;
				e._DigestValid = digestValid;
				try
				{
					OnReferenceValidated(this, e);
				}
				catch (Exception ex)
				{
					ReportHandlerError(new sbx200m(ex, -1, "An unhandled error occurred in the ReferenceValidated event handler: " + ex.Message));
				}
			}
		}
		
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireResolveReference(string URI, int referenceIndex)
		{
			if (OnResolveReference != null)
			{
				XmlverifierResolveReferenceEventArgs e = new XmlverifierResolveReferenceEventArgs();
				e.Charset = obj.l();
				e._URI = URI;
				e._ReferenceIndex = referenceIndex;
				try
				{
					OnResolveReference(this, e);
				}
				catch (Exception ex)
				{
					ReportHandlerError(new sbx200m(ex, -1, "An unhandled error occurred in the ResolveReference event handler: " + ex.Message));
				}
			}
		}
		
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireSignatureFound(string issuerRDN, byte[] serialNumber, byte[] subjectKeyID, bool certFound, bool[] validateSignature, bool[] validateChain)
		{
			if (OnSignatureFound != null)
			{
				XmlverifierSignatureFoundEventArgs e = new XmlverifierSignatureFoundEventArgs();
				e.Charset = obj.l();
				e._IssuerRDN = issuerRDN;
				e._SerialNumber = serialNumber;
				e._SubjectKeyID = subjectKeyID;
				e._CertFound = certFound;
				// The handler sees the values passed in slot 0 of each array as its starting
				// defaults; both arrays must hold at least one element or this line throws.
				e._ValidateSignature = validateSignature[0];
				e._ValidateChain = validateChain[0];
				try
				{
					OnSignatureFound(this, e);
				}
				catch (Exception ex)
				{
					ReportHandlerError(new sbx200m(ex, -1, "An unhandled error occurred in the SignatureFound event handler: " + ex.Message));
				}
				// The handler's choices are copied back into the caller's arrays even when the
				// handler threw, so a partial change made before the exception still takes effect.
				// These arrays are the only way the decision reaches the caller; with no
				// subscriber the arrays are left untouched.
				validateSignature[0] = e._ValidateSignature;
				validateChain[0] = e._ValidateChain;
			}
		}
		
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireSignatureValidated(string issuerRDN, byte[] serialNumber, byte[] subjectKeyID, int validationResult)
		{
			if (OnSignatureValidated != null)
			{
				XmlverifierSignatureValidatedEventArgs e = new XmlverifierSignatureValidatedEventArgs();
				e.Charset = obj.l();
				e._IssuerRDN = issuerRDN;
				e._SerialNumber = serialNumber;
				e._SubjectKeyID = subjectKeyID;
				e._ValidationResult = validationResult;
				try
				{
					OnSignatureValidated(this, e);
				}
				catch (Exception ex)
				{
					ReportHandlerError(new sbx200m(ex, -1, "An unhandled error occurred in the SignatureValidated event handler: " + ex.Message));
				}
			}
		}
		#endregion

		#region Properties
		
		/// <summary>
		///   <para>Additional certificates for chain validation.</para>
		/// </summary>
		/// <remarks>
		/// <para>If the signing certificate can not be found during automatic certificate discovery, the components will start using the certificates specified in the KnownCertificates collection.</para>
		/// <para>If certificate chain validation is enabled, the component will attempt to build a chain for every certificate in the list. It is not necessary to arrange the certificates in chains in any specific order.</para>
		/// </remarks>
		[Category("XMLVerifier")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Description("Additional certificates for chain validation.")]
		public CertificateList KnownCertificates { 
			get
			{
				try
				{
					sbx200t val = obj.a5();
					// The wrapper is built around the underlying list rather than a copy.
					return (val == null) ? null : (new CertificateList(val, false, 0));
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoException(ex);
				}
			}
			set
			{
				try
				{
					// A null value is passed through as null.
					obj.a6((value == null) ? null : ((sbx200t)(value.GetUnderlyingObject())));
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoException(ex);
				}
			}
		}
		
		/// <summary>
		///   <para>References covered by the signature.</para>
		/// </summary>
		/// <remarks>
		/// <para>The References property contains the list of references and links covered by a XML digital signature.</para>
		/// <para>The reference IDs give the application read access to the reference properties.</para>
		/// </remarks>
		[Category("XMLVerifier")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Description("References covered by the signature.")]
		public XMLReferenceList References { 
			get
			{
				try
				{
					sbx200e6 val = obj.ci();
					// This wrapper is created with true where KnownCertificates and
					// XPathNamespaces pass false.
					return (val == null) ? null : (new XMLReferenceList(val, true, 0));
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoException(ex);
				}
			}
		}
		
		/// <summary>
		///   <para>The certificate of the signature creator.</para>
		/// </summary>
		/// <remarks>
		/// <para><span style="font-style: italic;">Read-only.</span></para>
		/// <para>The specified signature is always checked against the signer's certificate.</para>
		/// <para>The certificate is available right after the signature validation procedure and can be used to examine the information about the signer, their public key and the signing certificate. Note that if no signing certificate was supplied, the component will attempt to locate the certificate using all available sources, and it's up to the developer to check if the certificate was found.</para>
		/// </remarks>
		[Category("XMLVerifier")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Description("The certificate of the signature creator.")]
		[ReadOnly(true)]
		public Certificate SigningCertificate { 
			get
			{
				try
				{
					sbx200v val = obj.cb();
					return (val == null) ? null : (new Certificate(val));
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoXmlverifierException(ex);
				}
			}
		}
		
		/// <summary>
		/// Returning false keeps the designer from writing this read-only, run-time value into
		/// generated code.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeSigningCertificate()
		{
			return false;
		}
		
		/// <summary>
		///   <para>Specifies namespaces for the XPath expression.</para>
		/// </summary>
		/// <remarks>
		/// <para>This collection specifies the namespaces that will be used in XPath expressions evaluated by <see cref="Verify">Verify</see>.</para>
		/// </remarks>
		[Category("XMLVerifier")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Description("Specifies namespaces for the XPath expression.")]
		public XMLNamespaceList XPathNamespaces { 
			get
			{
				try
				{
					sbx200e7 val = obj.cd();
					return (val == null) ? null : (new XMLNamespaceList(val, false, 0));
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoException(ex);
				}
			}
			set
			{
				try
				{
					obj.a((value == null) ? null : ((sbx200e7)(value.GetUnderlyingObject())));
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoException(ex);
				}
			}
		}
		
		/// <summary>
		///   <para>The cumulative validity of all signatures.</para>
		/// </summary>
		/// <remarks>
		/// <para><span style="font-style: italic;">Read-only.</span></para>
		/// <para>The AllSignaturesValid property indicates whether ALL of the signatures are valid. It takes true if every signature is valid, and false if at least one signature is invalid.</para>
		/// </remarks>
		[Category("XMLVerifier")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Description("The cumulative validity of all signatures.")]
		[ReadOnly(true)]
		[DefaultValue(false)]
		public bool AllSignaturesValid { 
			get
			{
				try
				{
					return obj.ck();
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoXmlverifierException(ex);
				}
			}
		}
		
		/// <summary>
		///   <para>The XML canonicalization method that was used for signing.</para>
		/// </summary>
		/// <remarks>
		/// <para><span style="font-style: italic;">Read-only.</span></para>
		/// <para>This property informs the application about the XML canonicalization method that was used during signing and is determined automatically from the XML data.</para>
		/// </remarks>
		[Category("XMLVerifier")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[ReadOnly(true)]
		[DefaultValue(XmlverifierCanonicalizationMethods.cxcmNone)]
		[Description("The XML canonicalization method that was used for signing.")]
		public XmlverifierCanonicalizationMethods CanonicalizationMethod { 
			get
			{
				try
				{
					return (XmlverifierCanonicalizationMethods)obj.ce();
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoXmlverifierException(ex);
				}
			}
		}
		
		/// <summary>
		///   <para>A file containing the external data covered by a detached signature.</para>
		/// </summary>
		/// <remarks>
		/// <para>Use this property to specify a file with the data that has been used for signing and is not contained within the InputBytes or InputFile itself.</para>
		/// <para>If the data is provided as a stream you can alternatively use the DataStream property to assign a source stream.</para>
		/// </remarks>
		[Category("XMLVerifier")]
		[Browsable(true)]
		[DefaultValue("")]
		[Description("A file containing the external data covered by a detached signature.")]
		public string DataFile { 
			get
			{
				try
				{
					return obj.b6();
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoXmlverifierException(ex);
				}
			}
			set
			{
				try
				{
					obj.h(value);
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoXmlverifierException(ex);
				}
			}
		}
		
		/// <summary>
		///   <para>Standalone data covered by the signature.</para>
		/// </summary>
		/// <remarks>
		/// <para>Use this property to specify the data that was used for calculating the signature. It can be either data that is encapsulated into the signed envelope or the external data supplied in a detached signature.</para>
		/// <para>Since streams are not directly supported by some development environments, the component provides an alternate property, DataFile, that can be used to specify the input data at design-time. If both the DataStream and the alternate property are assigned, the component uses the DataStream as the data source.</para>
		/// </remarks>
		[Category("XMLVerifier")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(null)]
		[Description("Standalone data covered by the signature.")]
		public System.IO.Stream DataStream { 
			get
			{
				try
				{
					return obj.b8();
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoXmlverifierException(ex);
				}
			}
			set
			{
				try
				{
					obj.c(value);
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoXmlverifierException(ex);
				}
			}
		}
		
		/// <summary>
		///   <para>Specifies XML encoding.</para>
		/// </summary>
		/// <remarks>
		/// <para>This optional property specifies XML character encoding to use.</para>
		/// <para>If left empty, the encoding is determined from the document itself.</para>
		/// </remarks>
		[Browsable(true)]
		[Category("XMLVerifier")]
		[DefaultValue("")]
		[Description("Specifies XML encoding.")]
		public string Encoding { 
			get
			{
				try
				{
					return obj.ca();
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoXmlverifierException(ex);
				}
			}
			set
			{
				try
				{
					obj.i(value);
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoXmlverifierException(ex);
				}
			}
		}
		
		/// <summary>
		///   <para>The hash algorithm used for signing.</para>
		/// </summary>
		/// <remarks>
		/// <para><span style="font-style: italic;">Read-only.</span></para>
		/// <para>This property informs the application about the hash algorithm used for signing. Check SignatureValidationResult to be informed if the hash algorithm is not secure enough.</para>
		/// </remarks>
		[Category("XMLVerifier")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[ReadOnly(true)]
		[DefaultValue("Unknown")]
		[Description("The hash algorithm used for signing.")]
		public string HashAlgorithm { 
			get
			{
				try
				{
					return obj.cg();
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoXmlverifierException(ex);
				}
			}
		}
		
		/// <summary>
		///   <para>Use this property to pass the input to component in the byte array form.</para>
		/// </summary>
		/// <remarks>
		/// <para>Normally components operate on the input as a stream, which can't be represented at design-time. This property provides a simple way to assign a data source from designer.</para>
		/// <para>When both InputBytes and InputStream are specified, the InputStream has priority.</para>
		/// </remarks>
		[Category("XMLVerifier")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Description("Use this property to pass the input to component in the byte array form.")]
		public byte[] InputBytes { 
			get
			{
				try
				{
					return obj.b9();
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoXmlverifierException(ex);
				}
			}
			set
			{
				try
				{
					// The array is cloned, so changing the caller's array after assignment does
					// not affect the input.
					obj.a((value == null) ? null : ((byte[])(value.Clone())));
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoXmlverifierException(ex);
				}
			}
		}
		
		/// <summary>
		///   <para>A signed XML file.</para>
		/// </summary>
		/// <remarks>
		/// <para>Use this property to specify a file containing an XML digital signature.</para>
		/// <para>If the signature data is provided as a stream you can alternatively use the InputStream property to assign a source stream.</para>
		/// </remarks>
		[Category("XMLVerifier")]
		[Browsable(true)]
		[DefaultValue("")]
		[Description("A signed XML file.")]
		public string InputFile { 
			get
			{
				try
				{
					return obj.b5();
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoXmlverifierException(ex);
				}
			}
			set
			{
				try
				{
					obj.g(value);
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoXmlverifierException(ex);
				}
			}
		}
		
		/// <summary>
		///   <para>A stream containing the signed XML document.</para>
		/// </summary>
		/// <remarks>
		/// <para>Since streams are not directly supported by some development environments, the component provides two alternate properties: InputBytes and InputFile, that can be used to specify the input data at design-time. If both the InputStream and one of the alternate properties are assigned, the component use the InputStream as the data source.</para>
		/// </remarks>
		[Category("XMLVerifier")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(null)]
		[Description("A stream containing the signed XML document.")]
		public System.IO.Stream InputStream { 
			get
			{
				try
				{
					return obj.b7();
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoXmlverifierException(ex);
				}
			}
			set
			{
				try
				{
					obj.b(value);
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoXmlverifierException(ex);
				}
			}
		}
		
		/// <summary>
		///   <para>Contains the signature validation result.</para>
		/// </summary>
		/// <remarks>
		/// <para>This property provides a succinct description of the signature validation result. It could be used to quickly evaluate the signature validity.</para>
		/// </remarks>
		[Category("XMLVerifier")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[ReadOnly(true)]
		[DefaultValue(XmlverifierSignatureValidationResults.xsvValid)]
		[Description("Contains the signature validation result.")]
		public XmlverifierSignatureValidationResults SignatureValidationResult { 
			get
			{
				try
				{
					return (XmlverifierSignatureValidationResults)obj.cj();
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoXmlverifierException(ex);
				}
			}
		}
		
		/// <summary>
		///   <para>Specifies the XML element containing the signature.</para>
		/// </summary>
		/// <remarks>
		/// <para>Use this optional property to specify the name of the root element containing the XML signature.</para>
		/// </remarks>
		[Category("XMLVerifier")]
		[Browsable(true)]
		[Description("Specifies the XML element containing the signature.")]
		[DefaultValue("")]
		public string XMLElement {
			get
			{
				try
				{
					return obj.cc();
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoXmlverifierException(ex);
				}
			}
			set
			{
				try
				{
					obj.j(value);
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoXmlverifierException(ex);
				}
			}
		}
		#endregion
		#region Methods
		
		/// <summary>
		/// The license check runs before any configuration request, even one that fails later.
		/// </summary>
		public string Config(string configurationString)
		{
			if (!rtk_pass) {
				sbx200b.a(783, typeof(Xmlverifier), rtk);
				rtk_pass = true;
			}
			// This key is answered locally and never reaches the underlying object.
			if (configurationString == "NodeID") {
				return sbx200c.a();
			}
			
			try
			{
				return obj.bn(configurationString);
			}
			catch (sbx200m ex)
			{
				throw new ZalreNoXmlverifierException(ex);
			}
		}
		
		/// <summary>
		///   <para>Verifies the signature on a digitally signed XML document.</para>
		/// </summary>
		/// <remarks>
		/// <para>The method takes an XML document using the <b>InputBytes</b>,<b>InputFile</b> or <b>InputStream</b> properties and then verifies
		/// the signatures present in the document. </para>
		/// <para>Use the <b>SigningCertificate</b> property to retrieve details about the signing certificate.
		///  Use the <b>KnownCertificates</b> to specify additional certificates to verify the signature.</para>
		/// </remarks>
		public void Verify()
		 {
			if (!rtk_pass) {
				sbx200b.a(783, typeof(Xmlverifier), rtk);
				rtk_pass = true;
			}
			
			try
			{
				obj.c2();
			}
			catch (sbx200m ex)
			{
				throw new ZalreNoXmlverifierException(ex);
			}
		}

		/// <summary>
		///   <para>Verifies a detached digital XML signature.</para>
		/// </summary>
		/// <remarks>
		/// <para>This method validates a detached digital XML signature.</para>
		/// <para>Specify the signature to verify using <b>InputBytes</b>, <b>InputFile</b> or <b>InputStream</b> properties.</para>
		/// </remarks>
		public void VerifyDetached()
		 {
			if (!rtk_pass) {
				sbx200b.a(783, typeof(Xmlverifier), rtk);
				rtk_pass = true;
			}
			
			try
			{
				obj.c3();
			}
			catch (sbx200m ex)
			{
				throw new ZalreNoXmlverifierException(ex);
			}
		}
		#endregion
	}

	[ComVisible(false)]
	public class AboutXmlverifierTypeEditor : sbx200a
	{
		public AboutXmlverifierTypeEditor() : base()
		{
		}
	}

}


	#pragma warning restore 1591
