/*
 * Wraps an internal sbx200f2 object, held in obj, in a designer-friendly component: every public
 * property and method forwards to obj and rethrows any sbx200m from it as ZalreNoException or
 * ZalreNoXadessignerException. The constructor builds obj from this instance and a lock object,
 * writes a fixed set of starting values, and then settles the rtk_pass flag that gates the public
 * methods. The public Fire methods are the only places in the class that raise its events. Each
 * one packs its arguments into an event-args object, runs the subscribed handler, and copies
 * results back through one-element arrays. Dispose releases lob and then obj.
 */
using System;
using System.ComponentModel;
namespace nsoftware.ZalreNo
{
	/// <summary>
	/// Besides IDisposable, the class lists sbx200f0, sbx200f1 and sbx200o, and the constructor
	/// hands this instance to obj.
	/// </summary>
	public class Xadessigner : IDisposable, sbx200f0, sbx200f1, sbx200o
	{
		private static readonly object licenseManagerLock = new object();

		#region INTERFACE BOILERPLATE

		/// <summary>
		/// Every property, public method and Fire method reads obj. It is created in the
		/// constructor and disposed, but not cleared, in MyDispose. It stays null if the sbx200f2
		/// constructor throws an sbx200m, because that catch lets construction finish.
		/// </summary>
		private sbx200f2 obj;
		/// <summary>
		/// Created once per instance and passed to the sbx200f2 constructor. No other member of
		/// this class reads it.
		/// </summary>
		private object syncObj;


		#region Runtime license
		/// <summary>
		/// Holds a key passed to the constructor (stored only when sbx200q.a() returned false), a
		/// key assigned through RuntimeLicense, or one fetched by the RuntimeLicense getter. Null
		/// means no key is held.
		/// </summary>
		private string rtk;
		/// <summary>
		/// Starts false. The constructor sets it when sbx200q.a() is true or a key is passed;
		/// otherwise the first public method call runs sbx200b.a with the current rtk and sets it.
		/// Nothing resets it, so changing RuntimeLicense afterwards does not rerun that call.
		/// </summary>
		private bool rtk_pass;
		#endregion

		#region License Management
		/// <summary>
		/// Disposed and set to null in MyDispose; no other member of this class assigns it.
		/// </summary>
		private System.ComponentModel.License lob;
		#endregion

		#region Http Context
		private static object httpCtx = null;
		private static object GetHttpContextBase() { return null; }

		/// <summary>
		/// Returns httpCtx when it is set, otherwise GetHttpContextBase(); any exception during
		/// that returns null instead of propagating.
		/// </summary>
		private static object GetHttpContext()
		{
			try
			{
				return httpCtx ?? GetHttpContextBase();
			}
			catch
			{
				return null;
			}
		}
#endregion

		/// <summary>
		/// All four constructors funnel into the (IContainer, string) one. A null container skips
		/// registration, and a null key leaves licensing to sbx200q.a() or to the first public
		/// method call.
		/// </summary>
		public Xadessigner() : this((IContainer)null, (string)null)
		{
		}

		public Xadessigner(string rtk) : this((IContainer)null, rtk)
		{
		}

		public Xadessigner(IContainer container) : this(container, (string)null)
		{
		}

		public Xadessigner(IContainer container, string rtk)
		{
			if (container != null)
			{
				container.Add(this as IComponent);
			}

			// Runs before obj exists and takes no argument, unlike the sbx200e.a(string) calls
			// made later with a key.
			sbx200e.a();

			try
			{
				syncObj = new object();
				// The calls that follow go through the same obj members the property setters use,
				// with the same argument types, so the string and bool values match the
				// DefaultValue attributes: ah("") for Encoding, aj("SHA256") for HashAlgorithm,
				// c(false) for IgnoreChainValidationErrors, a(true) for EnableXAdES, af("") and
				// ag("") for InputFile and OutputFile.
				obj = new sbx200f2(this, syncObj);
				obj.j(1);
				obj.a("");
				obj.a(true);
				obj.ah("");
				obj.aj("SHA256");
				obj.c(false);
				obj.af("");
				obj.b(false);
				obj.ag("");
				obj.q("");
				// c(1), i(4), b(2), a(3) and j(1) above use the int overloads that
				// RevocationCheck, SignatureType, XAdESForm, XAdESVersion and
				// CanonicalizationMethod cast their enums to, so each number is read as that
				// enum's underlying value.
				obj.c(1);
				obj.i(4);
				obj.b("");
				obj.b(2);
				obj.a(3);
				obj.ai("");


			}
			catch (sbx200m)
			{
			}
			// When sbx200q.a() is true, the rtk argument is not stored, so a later RuntimeLicense
			// read looks a key up instead of returning the one passed in. When it is false and no
			// key was passed, rtk_pass stays false and the check moves to the first public call.
			if (sbx200q.a())
			{
				rtk_pass = true;
			}
			else if (rtk != null)
			{
				this.rtk = rtk;
				// sbx200b.a runs before rtk_pass is set and before sbx200e.a receives the key, so
				// an exception from it leaves the constructor before either step.
				sbx200b.a(782, typeof(Xadessigner), rtk); rtk_pass = true; sbx200e.a(rtk);
			}
		}

		/// <summary>
		/// Releases lob first and then obj. lob is nulled, so a repeated call skips it; obj is
		/// kept, so every repeated Dispose reaches obj.Dispose again.
		/// </summary>
		private void MyDispose()
		{
			if (lob != null)
			{
				lob.Dispose();
				lob = null;
			}
			
			if (obj != null)
			{
				obj.Dispose();
			}
		}

		[Browsable(false)]
		[DefaultValue("")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Description("Runtime license key (derived automatically from the development license).")]
		[Category("XAdESSigner")]
		public string RuntimeLicense
		{
			get
			{
				// A non-empty cached key short-circuits the lookup, so once a key is held this
				// getter never calls sbx200b.a again.
				if (rtk != null && rtk.Length > 0)
				{
					return rtk;
				}
				try
				{
					// Any exception from the lookup is discarded, and rtk keeps whatever null or
					// empty value it had before.
					int licenseStatus = 0; rtk = sbx200b.a(782, typeof(Xadessigner), ref licenseStatus);
				}
				catch (Exception)
				{
				}
				// Only a non-empty result goes on to sbx200e.a. For example, a lookup that yields
				// "" is returned as "" without that call.
				if (!string.IsNullOrEmpty(rtk))
				{
					sbx200e.a(rtk);
				}
				if (rtk != null)
				{
					return rtk;
				}
				// Reached only while rtk is still null, so this getter never returns null.
				return "";
			}
			set
			{
				// "-" acts as a reset: rtk becomes null and sbx200e.a receives "", so the next
				// read runs the lookup again. Null or empty input matches neither branch and
				// changes nothing. rtk_pass is left as it was in every case.
				if (value == "-")
				{
					rtk = null;
					sbx200e.a("");
				}
				else if (value != null && value.Length > 0)
				{
					rtk = value;
					sbx200e.a(rtk);
				}
			}
		}

		protected virtual void Dispose(bool disposing)
		{
			// Only the disposing path releases anything; a false argument returns at once.
			if (!disposing)
			{
				return;
			}
			
			MyDispose();
		}

		public void Dispose()
		{
			Dispose(true);
			// Tells the runtime to skip finalization for this instance. Dispose(bool) is virtual,
			// so a subclass can extend cleanup and call the base version.
			GC.SuppressFinalize(this);
		}

		#region Events

		/// <summary>
		/// Within this class, each event is raised only by its matching Fire method below. OnError
		/// is also raised from the catch blocks of the other Fire methods.
		/// </summary>
		[Description("Allows to work with underlying SBB component.")]
		public event OnSupercoreInterceptHandler OnSupercoreIntercept;
		[Description("Information about errors during signing.")]
		public event OnErrorHandler OnError;
		[Description("Handles remote or external signing initiated by the SignExternal method or other source.")]
		public event OnExternalSignHandler OnExternalSign;
		[Description("Reports the XML element that is currently being processed.")]
		public event OnFormatElementHandler OnFormatElement;
		[Description("Reports XML text that is currently being processed.")]
		public event OnFormatTextHandler OnFormatText;
		[Description("This event notifies the application about an underlying control flow event.")]
		public event OnNotificationHandler OnNotification;
		[Description("Asks the application to resolve a reference.")]
		public event OnResolveReferenceHandler OnResolveReference;
		[Description("This event is fired when a certificate should be stored along with a signature.")]
		public event OnStoreCertificateHandler OnStoreCertificate;
		[Description("This event is fired when a CRL should be stored along with a signature.")]
		public event OnStoreCRLHandler OnStoreCRL;
		[Description("This event is fired when a OCSP Response should be stored along with a signature.")]
		public event OnStoreOCSPResponseHandler OnStoreOCSPResponse;
		[Description("This event is fired upon receipt of the TLS server's certificate, allowing the user to control its acceptance.")]
		public event OnTLSCertValidateHandler OnTLSCertValidate;
		#endregion

		#region Event Wrappers
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Description("Gets or sets an object that can be used to synchronize access to this component.")]
		public object SyncRoot
		{
			get
			{
				// Reads and writes go through obj, not through the syncObj field, so after a set
				// the field still holds the object created in the constructor.
				return obj.du();
			}
			set
			{
				obj.h(value);
			}
		}

		/// <summary>
		/// Every Fire method has the same shape. With no handler attached it does nothing.
		/// Otherwise it fills an args object (Charset from obj.l()) and runs the handler. If the
		/// handler throws, it builds an sbx200m carrying the handler's message, reports it through
		/// OnError when subscribed, and passes it to obj.a. Here sbbObj is placed on the args
		/// unchanged.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireSupercoreIntercept(int opId, string id, object sbbObj)
		{
			if (OnSupercoreIntercept != null)
			{
				XadessignerSupercoreInterceptEventArgs e = new XadessignerSupercoreInterceptEventArgs();
				e.Charset = obj.l();
				e._opId = opId; e._id = id; e._obj = sbbObj;

				try
				{
					OnSupercoreIntercept(this, e);
				}
				catch (Exception exc)
				{
					// The wrapper keeps the original exception and adds the event name to its
					// message. OnError then receives ex.a() and ex.b() taken from that wrapper.
					sbx200m ex = new sbx200m(exc, -1, "An unhandled error occurred in the SupercoreIntercept event handler: " + exc.Message);
					if (OnError != null)
					{
						XadessignerErrorEventArgs err = new XadessignerErrorEventArgs();
						err._ErrorCode = ex.a(); err._Description = ex.b();
						OnError(this, err);
					}
					// Called whether or not OnError has handlers, so obj receives the wrapped
					// exception in both cases.
					obj.a(ex);
				}
				
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireError(int errorCode, string description)
		{
			// Unlike the other Fire methods, a throwing Error handler is not reported back through
			// OnError, which would run the same handler again. The wrapper goes only to obj.a.
			if (OnError != null)
			{
				XadessignerErrorEventArgs e = new XadessignerErrorEventArgs();
				e.Charset = obj.l();
				e._ErrorCode = errorCode; e._Description = description;

				try
				{
					OnError(this, e);
				}
				catch (Exception exc)
				{
					sbx200m ex = new sbx200m(exc, -1, "An unhandled error occurred in the Error event handler: " + exc.Message);
					obj.a(ex);
				}
				
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireExternalSign(string operationId, string hashAlgorithm, string pars, string data, string[] signedData)
		{
			if (OnExternalSign != null)
			{
				XadessignerExternalSignEventArgs e = new XadessignerExternalSignEventArgs();
				e.Charset = obj.l();
				// signedData carries a value in both directions through element 0: it seeds
				// _SignedData and later receives the handler's result. With a handler attached, a
				// null array throws NullReferenceException and an empty one throws
				// IndexOutOfRangeException before the handler runs.
				e._OperationId = operationId; e._HashAlgorithm = hashAlgorithm; e._Pars = pars; e._Data = data; e._SignedData = signedData[0];

				try
				{
					OnExternalSign(this, e);
				}
				catch (Exception exc)
				{
					sbx200m ex = new sbx200m(exc, -1, "An unhandled error occurred in the ExternalSign event handler: " + exc.Message);
					if (OnError != null)
					{
						XadessignerErrorEventArgs err = new XadessignerErrorEventArgs();
						err._ErrorCode = ex.a(); err._Description = ex.b();
						OnError(this, err);
					}
					obj.a(ex);
				}
				
				// The write-back sits after the try/catch, so a value the handler set before
				// throwing still reaches signedData[0] once obj.a(ex) returns. With no handler
				// attached, the array is not touched.
				signedData[0] = e._SignedData;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireFormatElement(string[] startTagWhitespace, string[] endTagWhitespace, int level, string path, bool hasChildElements)
		{
			if (OnFormatElement != null)
			{
				XadessignerFormatElementEventArgs e = new XadessignerFormatElementEventArgs();
				e.Charset = obj.l();
				// Both whitespace arrays pass element 0 in and out; level, path and
				// hasChildElements go in only.
				e._StartTagWhitespace = startTagWhitespace[0]; e._EndTagWhitespace = endTagWhitespace[0]; e._Level = level; e._Path = path; e._HasChildElements = hasChildElements;

				try
				{
					OnFormatElement(this, e);
				}
				catch (Exception exc)
				{
					sbx200m ex = new sbx200m(exc, -1, "An unhandled error occurred in the FormatElement event handler: " + exc.Message);
					if (OnError != null)
					{
						XadessignerErrorEventArgs err = new XadessignerErrorEventArgs();
						err._ErrorCode = ex.a(); err._Description = ex.b();
						OnError(this, err);
					}
					obj.a(ex);
				}
				
				// Copied back even after a handler exception, as in FireExternalSign, and skipped
				// entirely when no handler is attached.
				startTagWhitespace[0] = e._StartTagWhitespace;
				endTagWhitespace[0] = e._EndTagWhitespace;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireFormatText(string[] text, int textType, int level, string path)
		{
			if (OnFormatText != null)
			{
				XadessignerFormatTextEventArgs e = new XadessignerFormatTextEventArgs();
				e.Charset = obj.l();
				// text[0] goes in and may come back changed; textType, level and path go in only.
				e._Text = text[0]; e._TextType = textType; e._Level = level; e._Path = path;

				try
				{
					OnFormatText(this, e);
				}
				catch (Exception exc)
				{
					sbx200m ex = new sbx200m(exc, -1, "An unhandled error occurred in the FormatText event handler: " + exc.Message);
					if (OnError != null)
					{
						XadessignerErrorEventArgs err = new XadessignerErrorEventArgs();
						err._ErrorCode = ex.a(); err._Description = ex.b();
						OnError(this, err);
					}
					obj.a(ex);
				}
				
				// A handler that leaves _Text alone writes the original text back unchanged.
				text[0] = e._Text;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireNotification(string eventID, string eventParam)
		{
			if (OnNotification != null)
			{
				XadessignerNotificationEventArgs e = new XadessignerNotificationEventArgs();
				e.Charset = obj.l();
				// Input only: nothing from the args object is copied back to the caller.
				e._EventID = eventID; e._EventParam = eventParam;

				try
				{
					OnNotification(this, e);
				}
				catch (Exception exc)
				{
					sbx200m ex = new sbx200m(exc, -1, "An unhandled error occurred in the Notification event handler: " + exc.Message);
					if (OnError != null)
					{
						XadessignerErrorEventArgs err = new XadessignerErrorEventArgs();
						err._ErrorCode = ex.a(); err._Description = ex.b();
						OnError(this, err);
					}
					obj.a(ex);
				}
				
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireResolveReference(string URI, int referenceIndex)
		{
			if (OnResolveReference != null)
			{
				XadessignerResolveReferenceEventArgs e = new XadessignerResolveReferenceEventArgs();
				e.Charset = obj.l();
				// Input only here: the args object is dropped after the handler runs, and nothing
				// is copied back to the caller.
				e._URI = URI; e._ReferenceIndex = referenceIndex;

				try
				{
					OnResolveReference(this, e);
				}
				catch (Exception exc)
				{
					sbx200m ex = new sbx200m(exc, -1, "An unhandled error occurred in the ResolveReference event handler: " + exc.Message);
					if (OnError != null)
					{
						XadessignerErrorEventArgs err = new XadessignerErrorEventArgs();
						err._ErrorCode = ex.a(); err._Description = ex.b();
						OnError(this, err);
					}
					obj.a(ex);
				}
				
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireStoreCertificate(byte[] cert, string[] URI)
		{
			if (OnStoreCertificate != null)
			{
				XadessignerStoreCertificateEventArgs e = new XadessignerStoreCertificateEventArgs();
				e.Charset = obj.l();
				// cert is assigned by reference, so the handler sees the caller's own array. Only
				// URI[0] is an in/out value.
				e._Cert = cert; e._URI = URI[0];

				try
				{
					OnStoreCertificate(this, e);
				}
				catch (Exception exc)
				{
					sbx200m ex = new sbx200m(exc, -1, "An unhandled error occurred in the StoreCertificate event handler: " + exc.Message);
					if (OnError != null)
					{
						XadessignerErrorEventArgs err = new XadessignerErrorEventArgs();
						err._ErrorCode = ex.a(); err._Description = ex.b();
						OnError(this, err);
					}
					obj.a(ex);
				}
				
				// A handler that leaves _URI unchanged writes the original URI[0] back.
				URI[0] = e._URI;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireStoreCRL(byte[] CRL, string[] URI)
		{
			if (OnStoreCRL != null)
			{
				XadessignerStoreCRLEventArgs e = new XadessignerStoreCRLEventArgs();
				e.Charset = obj.l();
				// As in FireStoreCertificate, the byte array is shared with the handler and only
				// URI[0] is copied back.
				e._CRL = CRL; e._URI = URI[0];

				try
				{
					OnStoreCRL(this, e);
				}
				catch (Exception exc)
				{
					sbx200m ex = new sbx200m(exc, -1, "An unhandled error occurred in the StoreCRL event handler: " + exc.Message);
					if (OnError != null)
					{
						XadessignerErrorEventArgs err = new XadessignerErrorEventArgs();
						err._ErrorCode = ex.a(); err._Description = ex.b();
						OnError(this, err);
					}
					obj.a(ex);
				}
				
				URI[0] = e._URI;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireStoreOCSPResponse(byte[] OCSPResponse, string[] URI)
		{
			if (OnStoreOCSPResponse != null)
			{
				XadessignerStoreOCSPResponseEventArgs e = new XadessignerStoreOCSPResponseEventArgs();
				e.Charset = obj.l();
				// Same pattern again: OCSPResponse is shared by reference, and URI[0] travels both
				// ways.
				e._OCSPResponse = OCSPResponse; e._URI = URI[0];

				try
				{
					OnStoreOCSPResponse(this, e);
				}
				catch (Exception exc)
				{
					sbx200m ex = new sbx200m(exc, -1, "An unhandled error occurred in the StoreOCSPResponse event handler: " + exc.Message);
					if (OnError != null)
					{
						XadessignerErrorEventArgs err = new XadessignerErrorEventArgs();
						err._ErrorCode = ex.a(); err._Description = ex.b();
						OnError(this, err);
					}
					obj.a(ex);
				}
				
				URI[0] = e._URI;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireTLSCertValidate(string serverHostname, string serverIP, bool[] accept)
		{
			if (OnTLSCertValidate != null)
			{
				XadessignerTLSCertValidateEventArgs e = new XadessignerTLSCertValidateEventArgs();
				e.Charset = obj.l();
				// accept[0] seeds _Accept, so with a handler attached the caller's starting value
				// stands unless the handler changes it. With no handler attached, the array is
				// left as passed.
				e._ServerHostname = serverHostname; e._ServerIP = serverIP; e._Accept = accept[0];

				try
				{
					OnTLSCertValidate(this, e);
				}
				catch (Exception exc)
				{
					sbx200m ex = new sbx200m(exc, -1, "An unhandled error occurred in the TLSCertValidate event handler: " + exc.Message);
					if (OnError != null)
					{
						XadessignerErrorEventArgs err = new XadessignerErrorEventArgs();
						err._ErrorCode = ex.a(); err._Description = ex.b();
						OnError(this, err);
					}
					obj.a(ex);
				}
				
				accept[0] = e._Accept;
			}
		}
		#endregion
		#endregion BOILERPLATE

		#region Public Properties
		/// <summary>
		/// The certificates that must be rejected as trust anchors.
		/// </summary>
		[Category("XAdESSigner")]
		[Description("The certificates that must be rejected as trust anchors.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Browsable(false)]
		public CertificateList BlockedCertificates
		{
			get
			{
				try
				{
					// Each read wraps the current sbx200t in a new CertificateList, so two reads
					// give two distinct wrapper objects. A null from obj comes back as null.
					sbx200t retVal = obj.q(); return retVal == null ? null : new CertificateList(retVal, false, 0);
				}
				catch (sbx200m ex)
				{
					// The list-typed properties rethrow core errors as ZalreNoException, while the
					// scalar, enum and settings properties use ZalreNoXadessignerException. A
					// catch block must name the right type.
					throw new ZalreNoException(ex);
				}
			}
			set
			{
				try
				{
					// Null is passed straight to obj. Otherwise the list is unwrapped with
					// GetUnderlyingObject and cast to sbx200t; a failed cast throws
					// InvalidCastException, which this catch does not wrap.
					obj.c(value == null ? null : (sbx200t)value.GetUnderlyingObject());
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoException(ex);
				}
			}
		}
		
		/// <summary>
		/// Provides access to external signing and DC parameters.
		/// </summary>
		[Category("XAdESSigner")]
		[Description("Provides access to external signing and DC parameters.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Browsable(true)]
		[ReadOnly(true)]
		public ExternalCrypto ExternalCrypto
		{
			get
			{
				try
				{
					// No setter exists. Each read builds a new ExternalCrypto around obj.c4(), or
					// returns null when that is null.
					sbx200aa retVal = obj.c4(); return retVal == null ? null : new ExternalCrypto(retVal);
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoXadessignerException(ex);
				}
			}
		}

		/// <summary>
		/// Used to serialize the property
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeExternalCrypto()
		{
			// Always false, so the designer never writes ExternalCrypto into generated code.
			// Proxy, SocketSettings and TLSSettings follow the same rule.
			return false;
		}

		/// <summary>
		/// Additional certificates for chain validation.
		/// </summary>
		[Category("XAdESSigner")]
		[Description("Additional certificates for chain validation.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Browsable(false)]
		public CertificateList KnownCertificates
		{
			get
			{
				try
				{
					// Same wrapping as BlockedCertificates, over obj.p() instead of obj.q().
					sbx200t retVal = obj.p(); return retVal == null ? null : new CertificateList(retVal, false, 0);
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
					obj.b(value == null ? null : (sbx200t)value.GetUnderlyingObject());
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoException(ex);
				}
			}
		}
		
		/// <summary>
		/// Additional CRLs for chain validation.
		/// </summary>
		[Category("XAdESSigner")]
		[Description("Additional CRLs for chain validation.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Browsable(false)]
		public CRLList KnownCRLs
		{
			get
			{
				try
				{
					// CRLList wraps sbx200ab the same way CertificateList wraps sbx200t, with
					// false and 0 as the other arguments.
					sbx200ab retVal = obj.r(); return retVal == null ? null : new CRLList(retVal, false, 0);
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
					obj.a(value == null ? null : (sbx200ab)value.GetUnderlyingObject());
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoException(ex);
				}
			}
		}
		
		/// <summary>
		/// Additional OCSP responses for chain validation.
		/// </summary>
		[Category("XAdESSigner")]
		[Description("Additional OCSP responses for chain validation.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Browsable(false)]
		public OCSPResponseList KnownOCSPs
		{
			get
			{
				try
				{
					// OCSPResponseList over sbx200ac; the setter below casts to sbx200ac, which
					// selects the matching obj.a overload.
					sbx200ac retVal = obj.s(); return retVal == null ? null : new OCSPResponseList(retVal, false, 0);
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
					obj.a(value == null ? null : (sbx200ac)value.GetUnderlyingObject());
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoException(ex);
				}
			}
		}
		
		/// <summary>
		/// The proxy server settings.
		/// </summary>
		[Category("XAdESSigner")]
		[Description("The proxy server settings.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Browsable(true)]
		[ReadOnly(true)]
		public ProxySettings Proxy
		{
			get
			{
				try
				{
					sbx200ad retVal = obj.ba(); return retVal == null ? null : new ProxySettings(retVal);
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoXadessignerException(ex);
				}
			}
		}

		/// <summary>
		/// Used to serialize the property
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeProxy()
		{
			return false;
		}

		/// <summary>
		/// A list of references to the data to be signed.
		/// </summary>
		[Category("XAdESSigner")]
		[Description("A list of references to the data to be signed.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Browsable(false)]
		public XMLReferenceList References
		{
			get
			{
				try
				{
					// References and its setter use sbx200e6. obj.a is overloaded many times in
					// this class, so the cast type decides which member runs.
					sbx200e6 retVal = obj.cj(); return retVal == null ? null : new XMLReferenceList(retVal, false, 0);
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
					obj.a(value == null ? null : (sbx200e6)value.GetUnderlyingObject());
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoException(ex);
				}
			}
		}
		
		/// <summary>
		/// The certificate to be used for signing.
		/// </summary>
		[Category("XAdESSigner")]
		[Description("The certificate to be used for signing.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public Certificate SigningCertificate
		{
			get
			{
				try
				{
					sbx200v retVal = obj.ce(); return retVal == null ? null : new Certificate(retVal);
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoXadessignerException(ex);
				}
			}
			set
			{
				try
				{
					// Uses Unwrap() rather than GetUnderlyingObject(); null is passed to obj
					// unchanged.
					obj.a(value == null ? null : value.Unwrap());
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoXadessignerException(ex);
				}
			}
		}

		/// <summary>
		/// Used to serialize the property
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeSigningCertificate()
		{
			// Serialized only when a certificate is set. The check calls the getter, which can
			// throw ZalreNoXadessignerException.
			return SigningCertificate != null;
		}

		/// <summary>
		/// The signing certificate chain.
		/// </summary>
		[Category("XAdESSigner")]
		[Description("The signing certificate chain.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Browsable(false)]
		public CertificateList SigningChain
		{
			get
			{
				try
				{
					sbx200t retVal = obj.cf(); return retVal == null ? null : new CertificateList(retVal, false, 0);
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
					// Goes through obj.e with an sbx200t. The getter reads from obj.cf.
					obj.e(value == null ? null : (sbx200t)value.GetUnderlyingObject());
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoException(ex);
				}
			}
		}
		
		/// <summary>
		/// Manages network connection settings.
		/// </summary>
		[Category("XAdESSigner")]
		[Description("Manages network connection settings.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Browsable(true)]
		[ReadOnly(true)]
		public SocketSettings SocketSettings
		{
			get
			{
				try
				{
					sbx200ae retVal = obj.bb(); return retVal == null ? null : new SocketSettings(retVal);
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoXadessignerException(ex);
				}
			}
		}

		/// <summary>
		/// Used to serialize the property
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeSocketSettings()
		{
			return false;
		}

		/// <summary>
		/// The TLS client certificate chain.
		/// </summary>
		[Category("XAdESSigner")]
		[Description("The TLS client certificate chain.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Browsable(false)]
		public CertificateList TLSClientChain
		{
			get
			{
				try
				{
					sbx200t retVal = obj.bd(); return retVal == null ? null : new CertificateList(retVal, false, 0);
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
					// TLSClientChain uses obj.d with an sbx200t; the same name with a byte[]
					// argument is the InputBytes setter.
					obj.d(value == null ? null : (sbx200t)value.GetUnderlyingObject());
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoException(ex);
				}
			}
		}
		
		/// <summary>
		/// The TLS server's certificate chain.
		/// </summary>
		[Category("XAdESSigner")]
		[Description("The TLS server's certificate chain.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Browsable(false)]
		public CertificateList TLSServerChain
		{
			get
			{
				try
				{
					// Read-only, and the only list getter here that passes true as the
					// CertificateList's second argument.
					sbx200t retVal = obj.be(); return retVal == null ? null : new CertificateList(retVal, true, 0);
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoException(ex);
				}
			}
		}
		
		/// <summary>
		/// Manages TLS layer settings.
		/// </summary>
		[Category("XAdESSigner")]
		[Description("Manages TLS layer settings.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Browsable(true)]
		[ReadOnly(true)]
		public TLSSettings TLSSettings
		{
			get
			{
				try
				{
					sbx200af retVal = obj.bc(); return retVal == null ? null : new TLSSettings(retVal);
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoXadessignerException(ex);
				}
			}
		}

		/// <summary>
		/// Used to serialize the property
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeTLSSettings()
		{
			return false;
		}

		/// <summary>
		/// A list of trusted certificates for chain validation.
		/// </summary>
		[Category("XAdESSigner")]
		[Description("A list of trusted certificates for chain validation.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Browsable(false)]
		public CertificateList TrustedCertificates
		{
			get
			{
				try
				{
					// TrustedCertificates uses the sbx200t overload of obj.a, so a null value
					// still selects it through the conditional's typed branch.
					sbx200t retVal = obj.o(); return retVal == null ? null : new CertificateList(retVal, false, 0);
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
					obj.a(value == null ? null : (sbx200t)value.GetUnderlyingObject());
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoException(ex);
				}
			}
		}
		
		/// <summary>
		/// Specifies namespaces for the XPath expression.
		/// </summary>
		[Category("XAdESSigner")]
		[Description("Specifies namespaces for the XPath expression.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Browsable(false)]
		public XMLNamespaceList XPathNamespaces
		{
			get
			{
				try
				{
					sbx200e7 retVal = obj.cc(); return retVal == null ? null : new XMLNamespaceList(retVal, false, 0);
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
					obj.a(value == null ? null : (sbx200e7)value.GetUnderlyingObject());
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoException(ex);
				}
			}
		}
		
		/// <summary>
		/// Specifies XML canonicalization method to use.
		/// </summary>
		[Category("XAdESSigner")]
		[Description("Specifies XML canonicalization method to use.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Browsable(true)]
		[DefaultValue(XadessignerCanonicalizationMethods.cxcmCanon)]
		public XadessignerCanonicalizationMethods CanonicalizationMethod
		{
			get
			{
				try
				{
					// Casts obj's int straight to the enum with no range check, so a number
					// outside the declared members comes back as an unnamed enum value.
					return (XadessignerCanonicalizationMethods)obj.cg();
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoXadessignerException(ex);
				}
			}
			set
			{
				try
				{
					// Any enum value, including one cast from an arbitrary int, is passed on as
					// its number. No check happens in this class.
					obj.j((int)value);
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoXadessignerException(ex);
				}
			}
		}
		
		/// <summary>
		/// The details of a certificate chain validation outcome.
		/// </summary>
		[Category("XAdESSigner")]
		[Description("The details of a certificate chain validation outcome.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[DefaultValue(0)]
		[ReadOnly(true)]
		public int ChainValidationDetails
		{
			get
			{
				try
				{
					// A raw int from obj, passed through with no decoding.
					return obj.u();
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoXadessignerException(ex);
				}
			}
		}
		
		/// <summary>
		/// The general outcome of a certificate chain validation routine. Use ChainValidationDetails to get information about the reasons that contributed to the validation result.
		/// </summary>
		[Category("XAdESSigner")]
		[Description("The general outcome of a certificate chain validation routine. Use ChainValidationDetails to get information about the reasons that contributed to the validation result.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[DefaultValue(XadessignerChainValidationResults.cvtValid)]
		[ReadOnly(true)]
		public XadessignerChainValidationResults ChainValidationResult
		{
			get
			{
				try
				{
					// Like the other enum getters, an unknown number is not rejected here.
					return (XadessignerChainValidationResults)obj.t();
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoXadessignerException(ex);
				}
			}
		}
		
		/// <summary>
		/// The signing time from the signer's computer.
		/// </summary>
		[Category("XAdESSigner")]
		[Description("The signing time from the signer's computer.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Browsable(true)]
		[DefaultValue("")]
		public string ClaimedSigningTime
		{
			get
			{
				try
				{
					return obj.e();
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoXadessignerException(ex);
				}
			}
			set
			{
				try
				{
					// The string is passed through unchanged; this class does no parsing or format
					// check on the time text.
					obj.a(value);
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoXadessignerException(ex);
				}
			}
		}
		
		/// <summary>
		/// Specifies if an advanced signature (XAdES) will be produced.
		/// </summary>
		[Category("XAdESSigner")]
		[Description("Specifies if an advanced signature (XAdES) will be produced.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Browsable(true)]
		[DefaultValue(true)]
		public bool EnableXAdES
		{
			get
			{
				try
				{
					return obj.b();
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoXadessignerException(ex);
				}
			}
			set
			{
				try
				{
					// Selects the bool overload of obj.a, the same one the constructor's a(true)
					// uses.
					obj.a(value);
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoXadessignerException(ex);
				}
			}
		}
		
		/// <summary>
		/// Specifies XML encoding.
		/// </summary>
		[Category("XAdESSigner")]
		[Description("Specifies XML encoding.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Browsable(true)]
		[DefaultValue("")]
		public string Encoding
		{
			get
			{
				try
				{
					return obj.ca();
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoXadessignerException(ex);
				}
			}
			set
			{
				try
				{
					obj.ah(value);
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoXadessignerException(ex);
				}
			}
		}
		
		/// <summary>
		/// Specifies the hash algorithm to be used.
		/// </summary>
		[Category("XAdESSigner")]
		[Description("Specifies the hash algorithm to be used.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Browsable(true)]
		[DefaultValue("SHA256")]
		public string HashAlgorithm
		{
			get
			{
				try
				{
					return obj.ch();
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoXadessignerException(ex);
				}
			}
			set
			{
				try
				{
					// The name is forwarded unchecked; the constructor's aj("SHA256") matches the
					// DefaultValue above.
					obj.aj(value);
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoXadessignerException(ex);
				}
			}
		}
		
		/// <summary>
		/// Makes the component tolerant to chain validation errors.
		/// </summary>
		[Category("XAdESSigner")]
		[Description("Makes the component tolerant to chain validation errors.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Browsable(true)]
		[DefaultValue(false)]
		public bool IgnoreChainValidationErrors
		{
			get
			{
				try
				{
					return obj.m();
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoXadessignerException(ex);
				}
			}
			set
			{
				try
				{
					// The bool overload of obj.c. RevocationCheck uses the int overload, so the
					// argument type alone tells the two apart.
					obj.c(value);
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoXadessignerException(ex);
				}
			}
		}
		
		/// <summary>
		/// Use this property to pass the input to component in the byte array form.
		/// </summary>
		[Category("XAdESSigner")]
		[Description("Use this property to pass the input to component in the byte array form.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public byte[] InputBytes
		{
			get
			{
				try
				{
					return obj.b8();
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoXadessignerException(ex);
				}
			}
			set
			{
				try
				{
					// The array is cloned first, so later changes to the caller's array do not
					// reach obj; null passes through as null. The getter returns obj.b8() without
					// a clone made here.
					obj.d(value == null ? null : (byte[])value.Clone());
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoXadessignerException(ex);
				}
			}
		}
		
		/// <summary>
		/// The XML document to sign.
		/// </summary>
		[Category("XAdESSigner")]
		[Description("The XML document to sign.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Browsable(true)]
		[DefaultValue("")]
		public string InputFile
		{
			get
			{
				try
				{
					return obj.b4();
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoXadessignerException(ex);
				}
			}
			set
			{
				try
				{
					// Forwarded as given; this class does no path check.
					obj.af(value);
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoXadessignerException(ex);
				}
			}
		}
		
		/// <summary>
		/// A stream containing the document to sign.
		/// </summary>
		[Category("XAdESSigner")]
		[Description("A stream containing the document to sign.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[DefaultValue(null)]
		public System.IO.Stream InputStream
		{
			get
			{
				try
				{
					return obj.b6();
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoXadessignerException(ex);
				}
			}
			set
			{
				try
				{
					// The stream is handed over unchanged. This class never opens, rewinds or
					// disposes it, including in MyDispose.
					obj.a(value);
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoXadessignerException(ex);
				}
			}
		}
		
		/// <summary>
		/// Switches the component to the offline mode.
		/// </summary>
		[Category("XAdESSigner")]
		[Description("Switches the component to the offline mode.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Browsable(true)]
		[DefaultValue(false)]
		public bool OfflineMode
		{
			get
			{
				try
				{
					return obj.i();
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoXadessignerException(ex);
				}
			}
			set
			{
				try
				{
					// obj.b is overloaded: bool here, Stream for OutputStream, string for
					// TimestampServer, int for XAdESForm. Changing a property's type would
					// silently route it to a different member.
					obj.b(value);
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoXadessignerException(ex);
				}
			}
		}
		
		/// <summary>
		/// Use this property to read the output the component object has produced.
		/// </summary>
		[Category("XAdESSigner")]
		[Description("Use this property to read the output the component object has produced.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[ReadOnly(true)]
		public byte[] OutputBytes
		{
			get
			{
				try
				{
					// Read-only, and returned as obj.b9() gives it, with no clone made here.
					return obj.b9();
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoXadessignerException(ex);
				}
			}
		}
		
		/// <summary>
		/// Specifies the file where the signed document will be saved.
		/// </summary>
		[Category("XAdESSigner")]
		[Description("Specifies the file where the signed document will be saved.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Browsable(true)]
		[DefaultValue("")]
		public string OutputFile
		{
			get
			{
				try
				{
					return obj.b5();
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoXadessignerException(ex);
				}
			}
			set
			{
				try
				{
					obj.ag(value);
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoXadessignerException(ex);
				}
			}
		}
		
		/// <summary>
		/// The stream where the signed document is saved.
		/// </summary>
		[Category("XAdESSigner")]
		[Description("The stream where the signed document is saved.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[DefaultValue(null)]
		public System.IO.Stream OutputStream
		{
			get
			{
				try
				{
					return obj.b7();
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoXadessignerException(ex);
				}
			}
			set
			{
				try
				{
					// Selects the Stream overload of obj.b. As with InputStream, this class does
					// not dispose the stream.
					obj.b(value);
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoXadessignerException(ex);
				}
			}
		}
		
		/// <summary>
		/// Specifies a pre-defined profile to apply when creating the signature.
		/// </summary>
		[Category("XAdESSigner")]
		[Description("Specifies a pre-defined profile to apply when creating the signature.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Browsable(true)]
		[DefaultValue("")]
		public string Profile
		{
			get
			{
				try
				{
					return obj.bf();
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoXadessignerException(ex);
				}
			}
			set
			{
				try
				{
					// Forwarded unchecked; the constructor's q("") matches the DefaultValue of "".
					obj.q(value);
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoXadessignerException(ex);
				}
			}
		}
		
		/// <summary>
		/// Specifies the kind(s) of revocation check to perform.
		/// </summary>
		[Category("XAdESSigner")]
		[Description("Specifies the kind(s) of revocation check to perform.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Browsable(true)]
		[DefaultValue(XadessignerRevocationChecks.crcAuto)]
		public XadessignerRevocationChecks RevocationCheck
		{
			get
			{
				try
				{
					return (XadessignerRevocationChecks)obj.n();
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoXadessignerException(ex);
				}
			}
			set
			{
				try
				{
					// The int cast selects this overload of obj.c over the bool one that
					// IgnoreChainValidationErrors uses.
					obj.c((int)value);
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoXadessignerException(ex);
				}
			}
		}
		
		/// <summary>
		/// The signature type to employ when signing the document.
		/// </summary>
		[Category("XAdESSigner")]
		[Description("The signature type to employ when signing the document.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Browsable(true)]
		[DefaultValue(XadessignerSignatureTypes.cxstEnveloped)]
		public XadessignerSignatureTypes SignatureType
		{
			get
			{
				try
				{
					return (XadessignerSignatureTypes)obj.cd();
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoXadessignerException(ex);
				}
			}
			set
			{
				try
				{
					// obj.i(int) is the setter here, while the parameterless obj.i() is the
					// OfflineMode getter.
					obj.i((int)value);
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoXadessignerException(ex);
				}
			}
		}
		
		/// <summary>
		/// The address of the timestamping server.
		/// </summary>
		[Category("XAdESSigner")]
		[Description("The address of the timestamping server.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Browsable(true)]
		[DefaultValue("")]
		public string TimestampServer
		{
			get
			{
				try
				{
					return obj.g();
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoXadessignerException(ex);
				}
			}
			set
			{
				try
				{
					// The string overload of obj.b; the address text is not checked here.
					obj.b(value);
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoXadessignerException(ex);
				}
			}
		}
		
		/// <summary>
		/// Contains the complete log of the certificate validation routine.
		/// </summary>
		[Category("XAdESSigner")]
		[Description("Contains the complete log of the certificate validation routine.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[DefaultValue("")]
		[ReadOnly(true)]
		public string ValidationLog
		{
			get
			{
				try
				{
					// Read-only text from obj.v(), returned as given.
					return obj.v();
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoXadessignerException(ex);
				}
			}
		}
		
		/// <summary>
		/// Specifies which form of XAdES should be produced.
		/// </summary>
		[Category("XAdESSigner")]
		[Description("Specifies which form of XAdES should be produced.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Browsable(true)]
		[DefaultValue(XadessignerXAdESForms.xafBES)]
		public XadessignerXAdESForms XAdESForm
		{
			get
			{
				try
				{
					return (XadessignerXAdESForms)obj.d();
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoXadessignerException(ex);
				}
			}
			set
			{
				try
				{
					// Int overload of obj.b; the constructor's b(2) uses the same one.
					obj.b((int)value);
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoXadessignerException(ex);
				}
			}
		}
		
		/// <summary>
		/// Specifies XAdES version.
		/// </summary>
		[Category("XAdESSigner")]
		[Description("Specifies XAdES version.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Browsable(true)]
		[DefaultValue(XadessignerXAdESVersions.xav132)]
		public XadessignerXAdESVersions XAdESVersion
		{
			get
			{
				try
				{
					return (XadessignerXAdESVersions)obj.c();
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoXadessignerException(ex);
				}
			}
			set
			{
				try
				{
					// Int overload of obj.a; the constructor's a(3) uses the same one.
					obj.a((int)value);
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoXadessignerException(ex);
				}
			}
		}
		
		/// <summary>
		/// Specifies the XML element where to save the signature data.
		/// </summary>
		[Category("XAdESSigner")]
		[Description("Specifies the XML element where to save the signature data.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Browsable(true)]
		[DefaultValue("")]
		public string XMLElement
		{
			get
			{
				try
				{
					return obj.cb();
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoXadessignerException(ex);
				}
			}
			set
			{
				try
				{
					// Forwarded unchecked; the constructor's ai("") matches the DefaultValue.
					obj.ai(value);
				}
				catch (sbx200m ex)
				{
					throw new ZalreNoXadessignerException(ex);
				}
			}
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Like every public method below, this runs the license check once, if construction did
		/// not already pass it, then sets rtk_pass so later calls skip it. Core errors are rethrown
		/// as ZalreNoXadessignerException.
		/// </summary>
		public void AddDataReference(string dataURI, byte[] data)
		{
			// sbx200b.a sits outside the try, so its exception is not wrapped. If it throws,
			// rtk_pass stays false and the next public call runs it again.
			if (!rtk_pass)
			{
				sbx200b.a(782, typeof(Xadessigner), rtk); rtk_pass = true;
			}
			try
			{
				// data is passed without cloning, unlike the InputBytes setter, so later changes
				// to the caller's array are not isolated here.
				obj.a(dataURI, data);
			}
			catch (sbx200m ex)
			{
				throw new ZalreNoXadessignerException(ex);
			}
		}
		
		public void AddReference(string targetXmlElement, string customId, bool autoGenerateId)
		{
			if (!rtk_pass)
			{
				sbx200b.a(782, typeof(Xadessigner), rtk); rtk_pass = true;
			}
			try
			{
				// All three arguments are forwarded unchanged; this class does not check
				// targetXmlElement or customId.
				obj.a(targetXmlElement, customId, autoGenerateId);
			}
			catch (sbx200m ex)
			{
				throw new ZalreNoXadessignerException(ex);
			}
		}
		
		public string Config(string configurationString)
		{
			if (!rtk_pass)
			{
				sbx200b.a(782, typeof(Xadessigner), rtk); rtk_pass = true;
			}
			// Only the exact, case-sensitive string "NodeID" is answered by sbx200c.a() without
			// reaching obj. For example, "nodeid" goes to obj.bn. The license step above runs
			// first even on this path.
			if (configurationString == "NodeID")
			{
				return sbx200c.a();
			}
			try
			{
				return obj.bn(configurationString);
			}
			catch (sbx200m ex)
			{
				throw new ZalreNoXadessignerException(ex);
			}
		}
		
		public string ExtractAsyncData(string asyncReply)
		{
			if (!rtk_pass)
			{
				sbx200b.a(782, typeof(Xadessigner), rtk); rtk_pass = true;
			}
			try
			{
				// asyncReply is forwarded unchanged, and obj.bk's string is returned as is.
				return obj.bk(asyncReply);
			}
			catch (sbx200m ex)
			{
				throw new ZalreNoXadessignerException(ex);
			}
		}
		
		public void Sign()
		{
			if (!rtk_pass)
			{
				sbx200b.a(782, typeof(Xadessigner), rtk); rtk_pass = true;
			}
			try
			{
				// Takes no arguments, so everything it works from must already be set on this
				// instance through the properties above.
				obj.dp();
			}
			catch (sbx200m ex)
			{
				throw new ZalreNoXadessignerException(ex);
			}
		}
		
		public string SignAsyncBegin()
		{
			if (!rtk_pass)
			{
				sbx200b.a(782, typeof(Xadessigner), rtk); rtk_pass = true;
			}
			try
			{
				// The returned string comes from obj.dr(). SignAsyncEnd and ExtractAsyncData each
				// take a reply string back as their input.
				return obj.dr();
			}
			catch (sbx200m ex)
			{
				throw new ZalreNoXadessignerException(ex);
			}
		}
		
		public void SignAsyncEnd(string asyncReply)
		{
			if (!rtk_pass)
			{
				sbx200b.a(782, typeof(Xadessigner), rtk); rtk_pass = true;
			}
			try
			{
				// The reply is forwarded to obj.bj unchanged; nothing is returned.
				obj.bj(asyncReply);
			}
			catch (sbx200m ex)
			{
				throw new ZalreNoXadessignerException(ex);
			}
		}
		
		public void SignExternal()
		{
			if (!rtk_pass)
			{
				sbx200b.a(782, typeof(Xadessigner), rtk); rtk_pass = true;
			}
			try
			{
				// Like Sign, it passes no arguments and relies on state already set on this
				// instance.
				obj.dq();
			}
			catch (sbx200m ex)
			{
				throw new ZalreNoXadessignerException(ex);
			}
		}
		
		public void Timestamp(int timestampType)
		{
			if (!rtk_pass)
			{
				sbx200b.a(782, typeof(Xadessigner), rtk); rtk_pass = true;
			}
			try
			{
				// timestampType is a plain int rather than an enum, so any number reaches obj.g
				// unchecked here.
				obj.g(timestampType);
			}
			catch (sbx200m ex)
			{
				throw new ZalreNoXadessignerException(ex);
			}
		}
		
		public void Upgrade(int toForm)
		{
			if (!rtk_pass)
			{
				sbx200b.a(782, typeof(Xadessigner), rtk); rtk_pass = true;
			}
			try
			{
				// toForm is likewise a plain int, forwarded to obj.h with no range check in this
				// class.
				obj.h(toForm);
			}
			catch (sbx200m ex)
			{
				throw new ZalreNoXadessignerException(ex);
			}
		}
		#endregion

		#region Event Handler Delegates

		#region OnErrorHandler
		/// <summary>
		/// Each delegate matches one event above and its Fire method; every Fire method passes this
		/// instance as sender.
		/// </summary>
		public delegate void OnErrorHandler(object sender, XadessignerErrorEventArgs e);
		#endregion

		#region OnExternalSignHandler
		public delegate void OnExternalSignHandler(object sender, XadessignerExternalSignEventArgs e);
		#endregion

		#region OnFormatElementHandler
		public delegate void OnFormatElementHandler(object sender, XadessignerFormatElementEventArgs e);
		#endregion

		#region OnFormatTextHandler
		public delegate void OnFormatTextHandler(object sender, XadessignerFormatTextEventArgs e);
		#endregion

		#region OnNotificationHandler
		public delegate void OnNotificationHandler(object sender, XadessignerNotificationEventArgs e);
		#endregion

		#region OnResolveReferenceHandler
		public delegate void OnResolveReferenceHandler(object sender, XadessignerResolveReferenceEventArgs e);
		#endregion

		#region OnStoreCRLHandler
		public delegate void OnStoreCRLHandler(object sender, XadessignerStoreCRLEventArgs e);
		#endregion

		#region OnStoreCertificateHandler
		public delegate void OnStoreCertificateHandler(object sender, XadessignerStoreCertificateEventArgs e);
		#endregion

		#region OnStoreOCSPResponseHandler
		public delegate void OnStoreOCSPResponseHandler(object sender, XadessignerStoreOCSPResponseEventArgs e);
		#endregion

		#region OnSupercoreInterceptHandler
		public delegate void OnSupercoreInterceptHandler(object sender, XadessignerSupercoreInterceptEventArgs e);
		#endregion

		#region OnTLSCertValidateHandler
		public delegate void OnTLSCertValidateHandler(object sender, XadessignerTLSCertValidateEventArgs e);
		#endregion

		#endregion
	}
}
