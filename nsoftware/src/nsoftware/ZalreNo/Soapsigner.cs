/*
 * Exposes a signing engine held in obj as a component. The constructor builds the engine with a
 * per-instance sync object, pushes starting values into it, then decides whether rtk_pass is
 * already satisfied. Every property reads or writes engine state directly, wrapping engine lists
 * and objects in fresh wrapper instances and turning sbx200m failures into ZalreNoException or
 * ZalreNoSoapsignerException. Every public operation first makes a one-time sbx200b.a call while
 * rtk_pass is false, then forwards to the engine. The Fire methods carry values the other way:
 * they pack their arguments into event-args objects, run the handlers, report handler exceptions
 * through OnError and the engine, and copy edited values back through one-element arrays.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Security.Cryptography.X509Certificates;
using System.IO;
using System.Security.Cryptography;

namespace nsoftware.ZalreNo {
	/// <summary>Creates SOAP signatures.</summary>
	public class Soapsigner : IDisposable, sbx200e8, sbx200e4, sbx200o {
		/// <summary>
		/// Becomes true when one of the constructor's checks succeeds, or after an operation method
		/// runs its deferred sbx200b.a call. While it is false, each public operation method makes
		/// that call with the current rtk before doing any work.
		/// </summary>
		bool rtk_pass;
		/// <summary>
		/// Holds the key given to the constructor or to RuntimeLicense. Null means none was
		/// supplied, and the RuntimeLicense getter fills it in on a read when it is null or empty.
		/// </summary>
		string rtk;
		
		/// <summary>
		/// The engine that every property and operation delegates to. It is created in the
		/// constructor and disposed by MyDispose; if its construction throws sbx200m, the
		/// constructor swallows that and this field stays null.
		/// </summary>
		private sbx200e9 obj;
		/// <summary>
		/// Created once per instance and handed to the engine at construction. SyncRoot reads and
		/// writes go through the engine, not through this field.
		/// </summary>
		private Object syncObj;

		private static readonly Object licenseManagerLock = new Object();
		private static Object httpCtx = null;
		private static Object GetHttpContextBase() { return null; }
		/// <summary>
		/// Returns httpCtx when it has been set, otherwise whatever GetHttpContextBase yields,
		/// which is null as written. Any exception on the way is swallowed and reported as null.
		/// </summary>
		private static Object GetHttpContext() {
			try {
				if (httpCtx != null)
					{ return httpCtx; }
				else
					{ return GetHttpContextBase(); }
			} catch { return null; }
		}


		/// <summary>Creates a new instance of Soapsigner.</summary>
		public Soapsigner() : this(null, null) {}
		/// <summary>Creates a new instance of Soapsigner.</summary>
		public Soapsigner(string rtk) : this(null, rtk) {}
		/// <summary>Creates a new instance of Soapsigner.</summary>
		public Soapsigner(IContainer container) : this(container, null) {}
		/// <summary>Creates a new instance of Soapsigner.</summary>
		public Soapsigner(IContainer container, string rtk) {
			// Builds the component in this order: join the optional designer container, run
			// sbx200e.a, create and seed the engine, then settle rtk_pass. A null container is
			// simply skipped. The shorter constructors all funnel here, passing null for whichever
			// of container and rtk they omit.
			if (container != null) container.Add(this as IComponent);
			sbx200e.a();
			// Any sbx200m thrown while the engine is built or seeded is swallowed, so construction
			// still reaches the rtk checks below. Seeding stops at the failing call, and the
			// values after it are left unapplied.
			try {
				syncObj = new Object();
				// The engine receives this component and the sync object created just above, so
				// syncObj has to exist before this line runs.
				obj = new sbx200e9(this, syncObj);
				
				// These seed calls use the same engine setters as the properties below, so they
				// act as starting values. Here l is CanonicalizationMethod, the string overload of
				// a is ClaimedSigningTime, k is EmbedCertificateMethod and the bool overload of a
				// is EnableXAdES. Keep each value in step with its property's DefaultValue
				// attribute, which the designer compares against.
				obj.l(1);
				obj.a("");
				
				obj.k(1);
				obj.a(false);
				
				// Continuing the mapping: ah is Encoding, ai is HashAlgorithm, bool c is
				// IgnoreChainValidationErrors, af is InputFile, bool b is OfflineMode, ag is
				// OutputFile and string c is Profile. Int d is RevocationCheck, int a is
				// SignatureIndex, j is SignatureType and string b is TimestampServer. The
				// "SHA256", empty-string, false and 0 values match the DefaultValue attributes
				// declared on those properties.
				obj.ah("");
				obj.ai("SHA256");
				obj.c(false);
				obj.af("");
				obj.b(false);
				obj.ag("");
				obj.c("");
				obj.d(1);
				obj.a(0);
				obj.j(1);
				obj.b("");
				
				// Int c is XAdESForm and int b is XAdESVersion. The engine also has c and b
				// overloads taking bool, string and list arguments, so the int literal is what
				// selects these two.
				obj.c(2);
				obj.b(3);
			} catch (sbx200m) {}
			// When sbx200q.a() reports true, rtk_pass is set and the constructor returns before
			// storing rtk. A key passed in this case is dropped, and RuntimeLicense computes its
			// own on the first read.
			if (sbx200q.a())  {
				rtk_pass = true;
				return;
			}
			// Otherwise a non-null key, including an empty string, is stored, passed to sbx200b.a
			// and handed to sbx200e.a. If neither case applies, rtk_pass stays false and the check
			// is deferred to the first operation call, which passes rtk as null.
			if (rtk != null) {
				this.rtk = rtk;
				sbx200b.a(923, typeof(Soapsigner), rtk);
				rtk_pass = true;
				sbx200e.a(rtk);
				return;
			}
			
		}

		/// <summary>
		/// Released and cleared by MyDispose, so a second disposal skips it.
		/// </summary>
		License lob = null;

		/// <summary>
		/// Releases lob first, then the engine. A null engine, left by a construction that failed,
		/// is tolerated.
		/// </summary>
		private void MyDispose() {
			if (lob != null) {
				lob.Dispose();
				lob = null;
			}

			if (obj != null) obj.Dispose();
		}

		/// <summary>Runtime license key (derived automatically from the development license).</summary>
		[Browsable(false)]
		[DefaultValue("")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Category("SOAPSigner")]
		[Description("Runtime license key (derived automatically from the development license).")]
		public string RuntimeLicense {
			// Returns a cached non-empty key as it is. Otherwise it asks sbx200b.a for one,
			// discarding the ref value dr and swallowing any exception, forwards a non-empty
			// result to sbx200e.a and maps null to "". Example: rtk is null and the call throws,
			// so rtk stays null and the caller gets "".
			get {
				if (rtk != null && rtk.Length > 0) return rtk;
				try {
					int dr = 0;
					
					rtk = sbx200b.a(923, typeof(Soapsigner), ref dr);
				} catch (Exception) { }
				if (!String.IsNullOrEmpty(rtk)) sbx200e.a(rtk);
				return rtk != null ? rtk : "";
			}
			// A value of "-" clears the key and forwards an empty string to sbx200e.a. Null or
			// empty values are ignored and keep the current key; anything else is stored and
			// forwarded. Setting this property never changes rtk_pass.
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

		/// <summary>
		/// Standard dispose pattern: managed resources are released through Dispose(true), then
		/// finalization is suppressed for this object.
		/// </summary>
		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Only the disposing path releases anything. Subclasses that override this should call the
		/// base method so that lob and the engine still get released.
		/// </summary>
		protected virtual void Dispose(bool disposing) {
			if (disposing) {
			  MyDispose();
			}
		}


		//:event:OnSupercoreIntercept
		/// <summary>Allows to work with underlying SBB component.</summary>
		[Description("Allows to work with underlying SBB component.")]
		public event OnSupercoreInterceptHandler OnSupercoreIntercept;
		//:event:OnError
		/// <summary>Information about errors during signing.</summary>
		[Description("Information about errors during signing.")]
		public event OnErrorHandler OnError;
		//:event:OnExternalSign
		/// <summary>Handles remote or external signing initiated by the SignExternal method or other source.</summary>
		[Description("Handles remote or external signing initiated by the SignExternal method or other source.")]
		public event OnExternalSignHandler OnExternalSign;
		//:event:OnFormatElement
		/// <summary>Reports the XML element that is currently being processed.</summary>
		[Description("Reports the XML element that is currently being processed.")]
		public event OnFormatElementHandler OnFormatElement;
		//:event:OnFormatText
		/// <summary>Reports XML text that is currently being processed.</summary>
		[Description("Reports XML text that is currently being processed.")]
		public event OnFormatTextHandler OnFormatText;
		//:event:OnNotification
		/// <summary>This event notifies the application about an underlying control flow event.</summary>
		[Description("This event notifies the application about an underlying control flow event.")]
		public event OnNotificationHandler OnNotification;
		//:event:OnResolveReference
		/// <summary>Asks the application to resolve a reference.</summary>
		[Description("Asks the application to resolve a reference.")]
		public event OnResolveReferenceHandler OnResolveReference;
		//:event:OnStoreCertificate
		/// <summary>This event is fired when a certificate should be stored along with a signature.</summary>
		[Description("This event is fired when a certificate should be stored along with a signature.")]
		public event OnStoreCertificateHandler OnStoreCertificate;
		//:event:OnStoreCRL
		/// <summary>This event is fired when a CRL should be stored along with a signature.</summary>
		[Description("This event is fired when a CRL should be stored along with a signature.")]
		public event OnStoreCRLHandler OnStoreCRL;
		//:event:OnStoreOCSPResponse
		/// <summary>This event is fired when a OCSP Response should be stored along with a signature.</summary>
		[Description("This event is fired when a OCSP Response should be stored along with a signature.")]
		public event OnStoreOCSPResponseHandler OnStoreOCSPResponse;
		//:event:OnTLSCertValidate
		/// <summary>This event is fired upon receipt of the TLS server's certificate, allowing the user to control its acceptance.</summary>
		[Description("This event is fired upon receipt of the TLS server's certificate, allowing the user to control its acceptance.")]
		public event OnTLSCertValidateHandler OnTLSCertValidate;

		/// <summary>Gets or sets an object that can be used to synchronize access to this component.</summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Description("Gets or sets an object that can be used to synchronize access to this component.")]
		public Object SyncRoot {
			// The sync root is held by the engine rather than in syncObj. The setter needs the
			// sbx200s view of the engine to reach h.
			get { return obj.du(); }
			set { ((sbx200s) obj).h(value); }
		}

		/// <summary>
		/// Template for every Fire method below. Nothing happens when no handler is attached, so
		/// by-reference arrays stay untouched. Otherwise an event-args object is filled, with
		/// Charset taken from the engine, and the handlers run with this component as sender. A
		/// handler exception is wrapped in sbx200m with code -1 and the event name in its message.
		/// It is raised through OnError with that code and description, then handed to the engine
		/// through sbx200s.a. An exception thrown by an OnError handler during that report is not
		/// caught here.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireSupercoreIntercept(int opId, string id, Object sbbObj) {
			if (OnSupercoreIntercept != null) {
				SoapsignerSupercoreInterceptEventArgs e = new SoapsignerSupercoreInterceptEventArgs();
				e.Charset = obj.l();
				e._opId = opId;
				e._id = id;
				e._obj = sbbObj;
				try {
					OnSupercoreIntercept(this, e);
				} catch (Exception ex) {
				sbx200m x = new sbx200m(ex, -1, "An unhandled error occurred in the SupercoreIntercept event handler: " + ex.Message);
					if (OnError != null) {
						SoapsignerErrorEventArgs f = new SoapsignerErrorEventArgs();
						f._ErrorCode = x.a();
						f._Description = x.b();
						OnError(this, f);
					}
				 ((sbx200s)obj).a((Exception)x); }
			}
		}

		/// <summary>
		/// Unlike the other Fire methods, a failing Error handler is not reported through OnError
		/// again, which would re-enter the same handler. The wrapped exception goes only to the
		/// engine.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireError(int errorCode, string description) {
			if (OnError != null) {
				SoapsignerErrorEventArgs e = new SoapsignerErrorEventArgs();
				e.Charset = obj.l();
				e._ErrorCode = errorCode;
				e._Description = description;
				try {
					OnError(this, e);
				} catch (Exception ex) {
				sbx200m x = new sbx200m(ex, -1, "An unhandled error occurred in the Error event handler: " + ex.Message);
				 ((sbx200s)obj).a((Exception)x); }
			}
		}

		/// <summary>
		/// signedData is a one-element in/out slot: element 0 seeds e.SignedData and is then
		/// overwritten with the handler's result. With a handler attached, a zero-length array
		/// throws IndexOutOfRangeException before any handler runs.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireExternalSign(string operationId, string hashAlgorithm, string pars, string data, string[] signedData) {
			if (OnExternalSign != null) {
				SoapsignerExternalSignEventArgs e = new SoapsignerExternalSignEventArgs();
				e.Charset = obj.l();
				e._OperationId = operationId;
				e._HashAlgorithm = hashAlgorithm;
				e._Pars = pars;
				e._Data = data;
				e._SignedData = signedData[0];
				try {
					OnExternalSign(this, e);
				} catch (Exception ex) {
				sbx200m x = new sbx200m(ex, -1, "An unhandled error occurred in the ExternalSign event handler: " + ex.Message);
					if (OnError != null) {
						SoapsignerErrorEventArgs f = new SoapsignerErrorEventArgs();
						f._ErrorCode = x.a();
						f._Description = x.b();
						OnError(this, f);
					}
				 ((sbx200s)obj).a((Exception)x); }
				// Runs after the handlers return, or after the catch block completes if a handler
				// threw. A value the handler set before throwing is therefore still copied back.
				signedData[0] = e._SignedData;
			}
		}

		/// <summary>
		/// Both whitespace arrays act as one-element in/out slots. Level, path and hasChildElements
		/// are passed in only and are not copied back.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireFormatElement(string[] startTagWhitespace, string[] endTagWhitespace, int level, string path, bool hasChildElements) {
			if (OnFormatElement != null) {
				SoapsignerFormatElementEventArgs e = new SoapsignerFormatElementEventArgs();
				e.Charset = obj.l();
				e._StartTagWhitespace = startTagWhitespace[0];
				e._EndTagWhitespace = endTagWhitespace[0];
				e._Level = level;
				e._Path = path;
				e._HasChildElements = hasChildElements;
				try {
					OnFormatElement(this, e);
				} catch (Exception ex) {
				sbx200m x = new sbx200m(ex, -1, "An unhandled error occurred in the FormatElement event handler: " + ex.Message);
					if (OnError != null) {
						SoapsignerErrorEventArgs f = new SoapsignerErrorEventArgs();
						f._ErrorCode = x.a();
						f._Description = x.b();
						OnError(this, f);
					}
				 ((sbx200s)obj).a((Exception)x); }
				// Both slots are written back even when unchanged, so after a call with a handler
				// attached, element 0 of each always holds e's final value.
				startTagWhitespace[0] = e._StartTagWhitespace;
				endTagWhitespace[0] = e._EndTagWhitespace;
			}
		}

		/// <summary>
		/// text[0] is the only value copied back; textType, level and path go in only.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireFormatText(string[] text, int textType, int level, string path) {
			if (OnFormatText != null) {
				SoapsignerFormatTextEventArgs e = new SoapsignerFormatTextEventArgs();
				e.Charset = obj.l();
				e._Text = text[0];
				e._TextType = textType;
				e._Level = level;
				e._Path = path;
				try {
					OnFormatText(this, e);
				} catch (Exception ex) {
				sbx200m x = new sbx200m(ex, -1, "An unhandled error occurred in the FormatText event handler: " + ex.Message);
					if (OnError != null) {
						SoapsignerErrorEventArgs f = new SoapsignerErrorEventArgs();
						f._ErrorCode = x.a();
						f._Description = x.b();
						OnError(this, f);
					}
				 ((sbx200s)obj).a((Exception)x); }
				text[0] = e._Text;
			}
		}

		/// <summary>
		/// Nothing is copied back from e after the handlers run, so this method has no in/out
		/// arrays.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireNotification(string eventID, string eventParam) {
			if (OnNotification != null) {
				SoapsignerNotificationEventArgs e = new SoapsignerNotificationEventArgs();
				e.Charset = obj.l();
				e._EventID = eventID;
				e._EventParam = eventParam;
				try {
					OnNotification(this, e);
				} catch (Exception ex) {
				sbx200m x = new sbx200m(ex, -1, "An unhandled error occurred in the Notification event handler: " + ex.Message);
					if (OnError != null) {
						SoapsignerErrorEventArgs f = new SoapsignerErrorEventArgs();
						f._ErrorCode = x.a();
						f._Description = x.b();
						OnError(this, f);
					}
				 ((sbx200s)obj).a((Exception)x); }
			}
		}

		/// <summary>
		/// URI and referenceIndex go in only, and no field of e is copied back after the handlers
		/// run.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireResolveReference(string URI, int referenceIndex) {
			if (OnResolveReference != null) {
				SoapsignerResolveReferenceEventArgs e = new SoapsignerResolveReferenceEventArgs();
				e.Charset = obj.l();
				e._URI = URI;
				e._ReferenceIndex = referenceIndex;
				try {
					OnResolveReference(this, e);
				} catch (Exception ex) {
				sbx200m x = new sbx200m(ex, -1, "An unhandled error occurred in the ResolveReference event handler: " + ex.Message);
					if (OnError != null) {
						SoapsignerErrorEventArgs f = new SoapsignerErrorEventArgs();
						f._ErrorCode = x.a();
						f._Description = x.b();
						OnError(this, f);
					}
				 ((sbx200s)obj).a((Exception)x); }
			}
		}

		/// <summary>
		/// The certificate bytes are passed into e without cloning, unlike the InputBytes setter,
		/// so handlers get the caller's own array. URI[0] seeds e.URI and receives its final value
		/// after the handlers.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireStoreCertificate(byte[] cert, string[] URI) {
			if (OnStoreCertificate != null) {
				SoapsignerStoreCertificateEventArgs e = new SoapsignerStoreCertificateEventArgs();
				e.Charset = obj.l();
				e._Cert = cert;
				e._URI = URI[0];
				try {
					OnStoreCertificate(this, e);
				} catch (Exception ex) {
				sbx200m x = new sbx200m(ex, -1, "An unhandled error occurred in the StoreCertificate event handler: " + ex.Message);
					if (OnError != null) {
						SoapsignerErrorEventArgs f = new SoapsignerErrorEventArgs();
						f._ErrorCode = x.a();
						f._Description = x.b();
						OnError(this, f);
					}
				 ((sbx200s)obj).a((Exception)x); }
				URI[0] = e._URI;
			}
		}

		/// <summary>
		/// Same shape as FireStoreCertificate, with CRL bytes passed uncloned and URI[0] as the
		/// in/out slot.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireStoreCRL(byte[] CRL, string[] URI) {
			if (OnStoreCRL != null) {
				SoapsignerStoreCRLEventArgs e = new SoapsignerStoreCRLEventArgs();
				e.Charset = obj.l();
				e._CRL = CRL;
				e._URI = URI[0];
				try {
					OnStoreCRL(this, e);
				} catch (Exception ex) {
				sbx200m x = new sbx200m(ex, -1, "An unhandled error occurred in the StoreCRL event handler: " + ex.Message);
					if (OnError != null) {
						SoapsignerErrorEventArgs f = new SoapsignerErrorEventArgs();
						f._ErrorCode = x.a();
						f._Description = x.b();
						OnError(this, f);
					}
				 ((sbx200s)obj).a((Exception)x); }
				URI[0] = e._URI;
			}
		}

		/// <summary>
		/// Same shape as FireStoreCertificate, with the OCSP response bytes passed uncloned and
		/// URI[0] as the in/out slot.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireStoreOCSPResponse(byte[] OCSPResponse, string[] URI) {
			if (OnStoreOCSPResponse != null) {
				SoapsignerStoreOCSPResponseEventArgs e = new SoapsignerStoreOCSPResponseEventArgs();
				e.Charset = obj.l();
				e._OCSPResponse = OCSPResponse;
				e._URI = URI[0];
				try {
					OnStoreOCSPResponse(this, e);
				} catch (Exception ex) {
				sbx200m x = new sbx200m(ex, -1, "An unhandled error occurred in the StoreOCSPResponse event handler: " + ex.Message);
					if (OnError != null) {
						SoapsignerErrorEventArgs f = new SoapsignerErrorEventArgs();
						f._ErrorCode = x.a();
						f._Description = x.b();
						OnError(this, f);
					}
				 ((sbx200s)obj).a((Exception)x); }
				URI[0] = e._URI;
			}
		}

		/// <summary>
		/// accept[0] seeds e.Accept, so if the handlers leave it alone, the incoming decision is
		/// returned unchanged. The final e.Accept is written back to accept[0].
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireTLSCertValidate(string serverHostname, string serverIP, bool[] accept) {
			if (OnTLSCertValidate != null) {
				SoapsignerTLSCertValidateEventArgs e = new SoapsignerTLSCertValidateEventArgs();
				e.Charset = obj.l();
				e._ServerHostname = serverHostname;
				e._ServerIP = serverIP;
				e._Accept = accept[0];
				try {
					OnTLSCertValidate(this, e);
				} catch (Exception ex) {
				sbx200m x = new sbx200m(ex, -1, "An unhandled error occurred in the TLSCertValidate event handler: " + ex.Message);
					if (OnError != null) {
						SoapsignerErrorEventArgs f = new SoapsignerErrorEventArgs();
						f._ErrorCode = x.a();
						f._Description = x.b();
						OnError(this, f);
					}
				 ((sbx200s)obj).a((Exception)x); }
				accept[0] = e._Accept;
			}
		}

		//:property:BlockedCertificates:nsoftware.ZalreNo.CertificateList
		/// <summary>The certificates that must be rejected as trust anchors.</summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Category("SOAPSigner")]
		[Description("The certificates that must be rejected as trust anchors.")]
		public CertificateList BlockedCertificates {
			// Each read wraps the engine's list in a new CertificateList, so two reads return
			// different wrapper objects; a null engine value yields null. Writes pass the
			// wrapper's underlying object, or null for null. List properties like this one report
			// sbx200m failures as ZalreNoException, while scalar and single-object properties use
			// ZalreNoSoapsignerException.
			get {
			  try {
				sbx200t val = obj.r();
				return val == null ? null : new CertificateList(val, false, 0);
			  }catch(sbx200m ex) {
				throw new ZalreNoException((sbx200m)ex);
			} }
			set {
			  try {
				// If a wrapper's underlying object is not an sbx200t, the cast throws
				// InvalidCastException, which the sbx200m catch does not convert.
				obj.c((value != null) ? (sbx200t) value.GetUnderlyingObject() : null);
			  }catch(sbx200m ex) {
				throw new ZalreNoException((sbx200m)ex);
			} }
		}


		//:property:ExternalCrypto:nsoftware.ZalreNo.ExternalCrypto
		/// <summary>Provides access to external signing and DC parameters.</summary>
		[Browsable(true)]
		[ReadOnly(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Category("SOAPSigner")]
		[Description("Provides access to external signing and DC parameters.")]
		public ExternalCrypto ExternalCrypto {
			// There is no setter, so the ExternalCrypto instance cannot be replaced. Each read
			// builds a new wrapper around the engine's current object, or returns null.
			get {
			  try {
				sbx200aa val = obj.cw();
				return val == null ? null : new ExternalCrypto(val);
			  }catch(sbx200m ex) {
				throw new ZalreNoSoapsignerException((sbx200m)ex);
			} }
		}
		/// <summary>
		/// Returning false tells the designer never to serialize this property into generated code.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeExternalCrypto() { return false; }

		//:property:KnownCertificates:nsoftware.ZalreNo.CertificateList
		/// <summary>Additional certificates for chain validation.</summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Category("SOAPSigner")]
		[Description("Additional certificates for chain validation.")]
		public CertificateList KnownCertificates {
			// Same wrapping, null and exception rules as BlockedCertificates, backed by the
			// engine's q getter and b(sbx200t) setter.
			get {
			  try {
				sbx200t val = obj.q();
				return val == null ? null : new CertificateList(val, false, 0);
			  }catch(sbx200m ex) {
				throw new ZalreNoException((sbx200m)ex);
			} }
			set {
			  try {
				obj.b((value != null) ? (sbx200t) value.GetUnderlyingObject() : null);
			  }catch(sbx200m ex) {
				throw new ZalreNoException((sbx200m)ex);
			} }
		}


		//:property:KnownCRLs:nsoftware.ZalreNo.CRLList
		/// <summary>Additional CRLs for chain validation.</summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Category("SOAPSigner")]
		[Description("Additional CRLs for chain validation.")]
		public CRLList KnownCRLs {
			// Same pattern as the certificate lists, using CRLList over sbx200ab values. The
			// setter's a overload is chosen by that argument type.
			get {
			  try {
				sbx200ab val = obj.s();
				return val == null ? null : new CRLList(val, false, 0);
			  }catch(sbx200m ex) {
				throw new ZalreNoException((sbx200m)ex);
			} }
			set {
			  try {
				obj.a((value != null) ? (sbx200ab) value.GetUnderlyingObject() : null);
			  }catch(sbx200m ex) {
				throw new ZalreNoException((sbx200m)ex);
			} }
		}


		//:property:KnownOCSPs:nsoftware.ZalreNo.OCSPResponseList
		/// <summary>Additional OCSP responses for chain validation.</summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Category("SOAPSigner")]
		[Description("Additional OCSP responses for chain validation.")]
		public OCSPResponseList KnownOCSPs {
			// Same pattern using OCSPResponseList over sbx200ac. It shares the setter name a with
			// KnownCRLs and TrustedCertificates, and only the cast type picks the overload.
			get {
			  try {
				sbx200ac val = obj.t();
				return val == null ? null : new OCSPResponseList(val, false, 0);
			  }catch(sbx200m ex) {
				throw new ZalreNoException((sbx200m)ex);
			} }
			set {
			  try {
				obj.a((value != null) ? (sbx200ac) value.GetUnderlyingObject() : null);
			  }catch(sbx200m ex) {
				throw new ZalreNoException((sbx200m)ex);
			} }
		}


		//:property:Proxy:nsoftware.ZalreNo.ProxySettings
		/// <summary>The proxy server settings.</summary>
		[Browsable(true)]
		[ReadOnly(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Category("SOAPSigner")]
		[Description("The proxy server settings.")]
		public ProxySettings Proxy {
			// Read-only, and each read builds a new ProxySettings around the engine's object.
			// Failures map to ZalreNoSoapsignerException.
			get {
			  try {
				sbx200ad val = obj.bc();
				return val == null ? null : new ProxySettings(val);
			  }catch(sbx200m ex) {
				throw new ZalreNoSoapsignerException((sbx200m)ex);
			} }
		}
		/// <summary>
		/// Keeps the designer from serializing proxy settings.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeProxy() { return false; }

		//:property:References:nsoftware.ZalreNo.XMLReferenceList
		/// <summary>A list of references to the data to be signed.</summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Category("SOAPSigner")]
		[Description("A list of references to the data to be signed.")]
		public XMLReferenceList References {
			// The getter wraps sbx200e6 values in a new XMLReferenceList on every read. The setter
			// has to go through the sbx200e5 view of the engine to reach its a overload.
			get {
			  try {
				sbx200e6 val = obj.cj();
				return val == null ? null : new XMLReferenceList(val, false, 0);
			  }catch(sbx200m ex) {
				throw new ZalreNoException((sbx200m)ex);
			} }
			set {
			  try {
				((sbx200e5)obj).a((value != null) ? (sbx200e6) value.GetUnderlyingObject() : null);
			  }catch(sbx200m ex) {
				throw new ZalreNoException((sbx200m)ex);
			} }
		}


		//:property:SigningCertificate:nsoftware.ZalreNo.Certificate
		/// <summary>The certificate to be used for signing.</summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Category("SOAPSigner")]
		[Description("The certificate to be used for signing.")]
		public Certificate SigningCertificate {
			// Each read builds a new Certificate around the engine's value. The setter passes
			// value.Unwrap() rather than GetUnderlyingObject, and a null certificate is forwarded
			// as null.
			get {
			  try {
				sbx200v val = obj.ce();
				return val == null ? null : new Certificate(val);
			  }catch(sbx200m ex) {
				throw new ZalreNoSoapsignerException((sbx200m)ex);
			} }
			set {
			  try {
				((sbx200e5)obj).a((value != null) ? value.Unwrap() : null);
			  }catch(sbx200m ex) {
				throw new ZalreNoSoapsignerException((sbx200m)ex);
			} }
		}
		/// <summary>
		/// Serialized only when a certificate is set. Each check runs the getter, which reads the
		/// engine and builds a throwaway wrapper.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeSigningCertificate() { return this.SigningCertificate != null; }

		//:property:SigningChain:nsoftware.ZalreNo.CertificateList
		/// <summary>The signing certificate chain.</summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Category("SOAPSigner")]
		[Description("The signing certificate chain.")]
		public CertificateList SigningChain {
			// Same list pattern as the other certificate lists, backed by the engine's cf getter
			// and e(sbx200t) setter.
			get {
			  try {
				sbx200t val = obj.cf();
				return val == null ? null : new CertificateList(val, false, 0);
			  }catch(sbx200m ex) {
				throw new ZalreNoException((sbx200m)ex);
			} }
			set {
			  try {
				obj.e((value != null) ? (sbx200t) value.GetUnderlyingObject() : null);
			  }catch(sbx200m ex) {
				throw new ZalreNoException((sbx200m)ex);
			} }
		}


		//:property:SocketSettings:nsoftware.ZalreNo.SocketSettings
		/// <summary>Manages network connection settings.</summary>
		[Browsable(true)]
		[ReadOnly(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Category("SOAPSigner")]
		[Description("Manages network connection settings.")]
		public SocketSettings SocketSettings {
			// Read-only; each read builds a new SocketSettings around the engine's object.
			get {
			  try {
				sbx200ae val = obj.bd();
				return val == null ? null : new SocketSettings(val);
			  }catch(sbx200m ex) {
				throw new ZalreNoSoapsignerException((sbx200m)ex);
			} }
		}
		/// <summary>
		/// Keeps the designer from serializing socket settings.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeSocketSettings() { return false; }

		//:property:TLSClientChain:nsoftware.ZalreNo.CertificateList
		/// <summary>The TLS client certificate chain.</summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Category("SOAPSigner")]
		[Description("The TLS client certificate chain.")]
		public CertificateList TLSClientChain {
			// Same list pattern, backed by the engine's bf getter and d(sbx200t) setter.
			get {
			  try {
				sbx200t val = obj.bf();
				return val == null ? null : new CertificateList(val, false, 0);
			  }catch(sbx200m ex) {
				throw new ZalreNoException((sbx200m)ex);
			} }
			set {
			  try {
				obj.d((value != null) ? (sbx200t) value.GetUnderlyingObject() : null);
			  }catch(sbx200m ex) {
				throw new ZalreNoException((sbx200m)ex);
			} }
		}


		//:property:TLSServerChain:nsoftware.ZalreNo.CertificateList
		/// <summary>The TLS server's certificate chain.</summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Category("SOAPSigner")]
		[Description("The TLS server's certificate chain.")]
		public CertificateList TLSServerChain {
			// Read-only, and the only list wrapper in this class created with true as its second
			// argument. Its designer visibility is Visible rather than Content.
			get {
			  try {
				sbx200t val = obj.bg();
				return val == null ? null : new CertificateList(val, true, 0);
			  }catch(sbx200m ex) {
				throw new ZalreNoException((sbx200m)ex);
			} }
		}


		//:property:TLSSettings:nsoftware.ZalreNo.TLSSettings
		/// <summary>Manages TLS layer settings.</summary>
		[Browsable(true)]
		[ReadOnly(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Category("SOAPSigner")]
		[Description("Manages TLS layer settings.")]
		public TLSSettings TLSSettings {
			// Read-only; each read builds a new TLSSettings around the engine's object.
			get {
			  try {
				sbx200af val = obj.be();
				return val == null ? null : new TLSSettings(val);
			  }catch(sbx200m ex) {
				throw new ZalreNoSoapsignerException((sbx200m)ex);
			} }
		}
		/// <summary>
		/// Keeps the designer from serializing TLS settings.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeTLSSettings() { return false; }

		//:property:TrustedCertificates:nsoftware.ZalreNo.CertificateList
		/// <summary>A list of trusted certificates for chain validation.</summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Category("SOAPSigner")]
		[Description("A list of trusted certificates for chain validation.")]
		public CertificateList TrustedCertificates {
			// Same list pattern, backed by the engine's p getter and the sbx200t overload of a.
			get {
			  try {
				sbx200t val = obj.p();
				return val == null ? null : new CertificateList(val, false, 0);
			  }catch(sbx200m ex) {
				throw new ZalreNoException((sbx200m)ex);
			} }
			set {
			  try {
				obj.a((value != null) ? (sbx200t) value.GetUnderlyingObject() : null);
			  }catch(sbx200m ex) {
				throw new ZalreNoException((sbx200m)ex);
			} }
		}


		//:property:XPathNamespaces:nsoftware.ZalreNo.XMLNamespaceList
		/// <summary>Specifies namespaces for XPath expression.</summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Category("SOAPSigner")]
		[Description("Specifies namespaces for XPath expression.")]
		public XMLNamespaceList XPathNamespaces {
			// Wraps sbx200e7 values in a new XMLNamespaceList on each read. The setter goes
			// through the sbx200e5 view of the engine, like References.
			get {
			  try {
				sbx200e7 val = obj.cb();
				return val == null ? null : new XMLNamespaceList(val, false, 0);
			  }catch(sbx200m ex) {
				throw new ZalreNoException((sbx200m)ex);
			} }
			set {
			  try {
				((sbx200e5)obj).a((value != null) ? (sbx200e7) value.GetUnderlyingObject() : null);
			  }catch(sbx200m ex) {
				throw new ZalreNoException((sbx200m)ex);
			} }
		}


		//:property:CanonicalizationMethod:int
		/// <summary>Specifies XML canonicalization method to use.</summary>
		[Browsable(true)]
		[DefaultValue(SoapsignerCanonicalizationMethods.cxcmCanon)]
		[Category("SOAPSigner")]
		[Description("Specifies XML canonicalization method to use.")]
		public SoapsignerCanonicalizationMethods CanonicalizationMethod {
			// The engine stores a plain int. C# enum casts in both directions do not validate, so
			// an int that the enum does not name passes through unchanged.
			get {
			  try {
			    return (SoapsignerCanonicalizationMethods)obj.cg();
			  }catch(sbx200m ex) {
				throw new ZalreNoSoapsignerException((sbx200m)ex);
			} }
			set {
			  try {
				obj.l(((int)value));
			  }catch(sbx200m ex) {
				throw new ZalreNoSoapsignerException((sbx200m)ex);
			} }
		}

		//:property:ChainValidationDetails:int
		/// <summary>The details of a certificate chain validation outcome.</summary>
		[Browsable(false)]
		[ReadOnly(true)]
		[DefaultValue(0)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Category("SOAPSigner")]
		[Description("The details of a certificate chain validation outcome.")]
		public int ChainValidationDetails {
			// Read-only, with no setter. The value is whatever the engine's v getter returns at
			// the time of the read.
			get {
			  try {
				return obj.v();
			  }catch(sbx200m ex) {
				throw new ZalreNoSoapsignerException((sbx200m)ex);
			} }
		}

		//:property:ChainValidationResult:int
		/// <summary>The general outcome of a certificate chain validation routine. Use ChainValidationDetails to get information about the reasons that contributed to the validation result.</summary>
		[Browsable(false)]
		[ReadOnly(true)]
		[DefaultValue(SoapsignerChainValidationResults.cvtValid)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Category("SOAPSigner")]
		[Description("The general outcome of a certificate chain validation routine. Use ChainValidationDetails to get information about the reasons that contributed to the validation result.")]
		public SoapsignerChainValidationResults ChainValidationResult {
			// Uses the same unchecked int-to-enum cast as CanonicalizationMethod, so unnamed
			// values come back as raw numbers.
			get {
			  try {
			    return (SoapsignerChainValidationResults)obj.u();
			  }catch(sbx200m ex) {
				throw new ZalreNoSoapsignerException((sbx200m)ex);
			} }
		}

		//:property:ClaimedSigningTime:string
		/// <summary>The signing time from the signer's computer.</summary>
		[Browsable(true)]
		[DefaultValue("")]
		[Category("SOAPSigner")]
		[Description("The signing time from the signer's computer.")]
		public string ClaimedSigningTime {
			// The text is forwarded as given; nothing here parses or checks its format.
			get {
			  try {
				return obj.g();
			  }catch(sbx200m ex) {
				throw new ZalreNoSoapsignerException((sbx200m)ex);
			} }
			set {
			  try {
				obj.a((string)value);
			  }catch(sbx200m ex) {
				throw new ZalreNoSoapsignerException((sbx200m)ex);
			} }
		}

		//:property:EmbedCertificateMethod:int
		/// <summary>Controls the certificate disposition within the signature.</summary>
		[Browsable(true)]
		[DefaultValue(SoapsignerEmbedCertificateMethods.cwecInBinarySecurityToken)]
		[Category("SOAPSigner")]
		[Description("Controls the certificate disposition within the signature.")]
		public SoapsignerEmbedCertificateMethods EmbedCertificateMethod {
			// Unchecked int casts in both directions, matching the constructor's k(1) seed.
			get {
			  try {
			    return (SoapsignerEmbedCertificateMethods)obj.cd();
			  }catch(sbx200m ex) {
				throw new ZalreNoSoapsignerException((sbx200m)ex);
			} }
			set {
			  try {
				obj.k(((int)value));
			  }catch(sbx200m ex) {
				throw new ZalreNoSoapsignerException((sbx200m)ex);
			} }
		}

		//:property:EnableXAdES:bool
		/// <summary>Specifies if an advanced signature (XAdES) will be produced.</summary>
		[Browsable(true)]
		[DefaultValue(false)]
		[Category("SOAPSigner")]
		[Description("Specifies if an advanced signature (XAdES) will be produced.")]
		public bool EnableXAdES {
			// Backed by the engine's c getter and bool a setter, the same call the constructor
			// seeds with false.
			get {
			  try {
				return obj.c();
			  }catch(sbx200m ex) {
				throw new ZalreNoSoapsignerException((sbx200m)ex);
			} }
			set {
			  try {
				obj.a((bool)value);
			  }catch(sbx200m ex) {
				throw new ZalreNoSoapsignerException((sbx200m)ex);
			} }
		}

		//:property:Encoding:string
		/// <summary>Specifies XML encoding.</summary>
		[Browsable(true)]
		[DefaultValue("")]
		[Category("SOAPSigner")]
		[Description("Specifies XML encoding.")]
		public string Encoding {
			// The encoding name is forwarded as given, with no validation here.
			get {
			  try {
				return obj.ca();
			  }catch(sbx200m ex) {
				throw new ZalreNoSoapsignerException((sbx200m)ex);
			} }
			set {
			  try {
				obj.ah((string)value);
			  }catch(sbx200m ex) {
				throw new ZalreNoSoapsignerException((sbx200m)ex);
			} }
		}

		//:property:HashAlgorithm:string
		/// <summary>Specifies the hash algorithm to be used.</summary>
		[Browsable(true)]
		[DefaultValue("SHA256")]
		[Category("SOAPSigner")]
		[Description("Specifies the hash algorithm to be used.")]
		public string HashAlgorithm {
			// The name is passed as given, with no check here against any list of algorithms. The
			// constructor seeds it with "SHA256".
			get {
			  try {
				return obj.ch();
			  }catch(sbx200m ex) {
				throw new ZalreNoSoapsignerException((sbx200m)ex);
			} }
			set {
			  try {
				obj.ai((string)value);
			  }catch(sbx200m ex) {
				throw new ZalreNoSoapsignerException((sbx200m)ex);
			} }
		}

		//:property:IgnoreChainValidationErrors:bool
		/// <summary>Makes the component tolerant to chain validation errors.</summary>
		[Browsable(true)]
		[DefaultValue(false)]
		[Category("SOAPSigner")]
		[Description("Makes the component tolerant to chain validation errors.")]
		public bool IgnoreChainValidationErrors {
			// Backed by the engine's n getter and bool c setter.
			get {
			  try {
				return obj.n();
			  }catch(sbx200m ex) {
				throw new ZalreNoSoapsignerException((sbx200m)ex);
			} }
			set {
			  try {
				obj.c((bool)value);
			  }catch(sbx200m ex) {
				throw new ZalreNoSoapsignerException((sbx200m)ex);
			} }
		}

		//:property:InputBytes:byte[]
		/// <summary>Use this property to pass the input to component in the byte array form.</summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Category("SOAPSigner")]
		[Description("Use this property to pass the input to component in the byte array form.")]
		public byte[] InputBytes {
			// The setter clones the array, so later edits by the caller do not reach the engine;
			// null stays null. The getter returns what the engine gives back, without cloning
			// here.
			get {
			  try {
				return obj.b8();
			  }catch(sbx200m ex) {
				throw new ZalreNoSoapsignerException((sbx200m)ex);
			} }
			set {
			  try {
				obj.d((byte[])(value != null ? (byte[]) value.Clone() : null));
			  }catch(sbx200m ex) {
				throw new ZalreNoSoapsignerException((sbx200m)ex);
			} }
		}

		//:property:InputFile:string
		/// <summary>Specifies the SOAP message to be signed.</summary>
		[Browsable(true)]
		[DefaultValue("")]
		[Category("SOAPSigner")]
		[Description("Specifies the SOAP message to be signed.")]
		public string InputFile {
			// A file path string forwarded as given; nothing here checks that the file exists.
			get {
			  try {
				return obj.b4();
			  }catch(sbx200m ex) {
				throw new ZalreNoSoapsignerException((sbx200m)ex);
			} }
			set {
			  try {
				obj.af((string)value);
			  }catch(sbx200m ex) {
				throw new ZalreNoSoapsignerException((sbx200m)ex);
			} }
		}

		//:property:InputStream:Stream
		/// <summary>A stream containing the SOAP message to be signed.</summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(null)]
		[Category("SOAPSigner")]
		[Description("A stream containing the SOAP message to be signed.")]
		public Stream InputStream {
			// The stream object itself is handed to the engine, not copied. The getter returns the
			// engine's stored reference.
			get {
			  try {
				return obj.b6();
			  }catch(sbx200m ex) {
				throw new ZalreNoSoapsignerException((sbx200m)ex);
			} }
			set {
			  try {
				((sbx200e5)obj).a((Stream)value);
			  }catch(sbx200m ex) {
				throw new ZalreNoSoapsignerException((sbx200m)ex);
			} }
		}

		//:property:OfflineMode:bool
		/// <summary>Switches the component to the offline mode.</summary>
		[Browsable(true)]
		[DefaultValue(false)]
		[Category("SOAPSigner")]
		[Description("Switches the component to the offline mode.")]
		public bool OfflineMode {
			// Backed by the engine's m getter and bool b setter, seeded false by the constructor.
			get {
			  try {
				return obj.m();
			  }catch(sbx200m ex) {
				throw new ZalreNoSoapsignerException((sbx200m)ex);
			} }
			set {
			  try {
				obj.b((bool)value);
			  }catch(sbx200m ex) {
				throw new ZalreNoSoapsignerException((sbx200m)ex);
			} }
		}

		//:property:OutputBytes:byte[]
		/// <summary>Use this property to read the output the component object has produced.</summary>
		[Browsable(false)]
		[ReadOnly(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Category("SOAPSigner")]
		[Description("Use this property to read the output the component object has produced.")]
		public byte[] OutputBytes {
			// Read-only; the array is returned as the engine's b9 supplies it.
			get {
			  try {
				return obj.b9();
			  }catch(sbx200m ex) {
				throw new ZalreNoSoapsignerException((sbx200m)ex);
			} }
		}

		//:property:OutputFile:string
		/// <summary>A file where the signed SOAP message will be saved.</summary>
		[Browsable(true)]
		[DefaultValue("")]
		[Category("SOAPSigner")]
		[Description("A file where the signed SOAP message will be saved.")]
		public string OutputFile {
			// A file path forwarded as given, seeded with "" by the constructor.
			get {
			  try {
				return obj.b5();
			  }catch(sbx200m ex) {
				throw new ZalreNoSoapsignerException((sbx200m)ex);
			} }
			set {
			  try {
				obj.ag((string)value);
			  }catch(sbx200m ex) {
				throw new ZalreNoSoapsignerException((sbx200m)ex);
			} }
		}

		//:property:OutputStream:Stream
		/// <summary>A stream to write the signed SOAP message to.</summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(null)]
		[Category("SOAPSigner")]
		[Description("A stream to write the signed SOAP message to.")]
		public Stream OutputStream {
			// As with InputStream, the stream object itself is passed through the sbx200e5 view of
			// the engine.
			get {
			  try {
				return obj.b7();
			  }catch(sbx200m ex) {
				throw new ZalreNoSoapsignerException((sbx200m)ex);
			} }
			set {
			  try {
				((sbx200e5)obj).b((Stream)value);
			  }catch(sbx200m ex) {
				throw new ZalreNoSoapsignerException((sbx200m)ex);
			} }
		}

		//:property:Profile:string
		/// <summary>Specifies a pre-defined profile to apply when creating the signature.</summary>
		[Browsable(true)]
		[DefaultValue("")]
		[Category("SOAPSigner")]
		[Description("Specifies a pre-defined profile to apply when creating the signature.")]
		public string Profile {
			// The profile name is forwarded as given; empty is the seeded starting value.
			get {
			  try {
				return obj.x();
			  }catch(sbx200m ex) {
				throw new ZalreNoSoapsignerException((sbx200m)ex);
			} }
			set {
			  try {
				obj.c((string)value);
			  }catch(sbx200m ex) {
				throw new ZalreNoSoapsignerException((sbx200m)ex);
			} }
		}

		//:property:RevocationCheck:int
		/// <summary>Specifies the kind(s) of revocation check to perform.</summary>
		[Browsable(true)]
		[DefaultValue(SoapsignerRevocationChecks.crcAuto)]
		[Category("SOAPSigner")]
		[Description("Specifies the kind(s) of revocation check to perform.")]
		public SoapsignerRevocationChecks RevocationCheck {
			// Unchecked enum casts, so combined or unnamed int values pass through as they are.
			get {
			  try {
			    return (SoapsignerRevocationChecks)obj.o();
			  }catch(sbx200m ex) {
				throw new ZalreNoSoapsignerException((sbx200m)ex);
			} }
			set {
			  try {
				obj.d(((int)value));
			  }catch(sbx200m ex) {
				throw new ZalreNoSoapsignerException((sbx200m)ex);
			} }
		}

		//:property:SignatureIndex:int
		/// <summary>The index of the signature to update.</summary>
		[Browsable(true)]
		[DefaultValue(0)]
		[Category("SOAPSigner")]
		[Description("The index of the signature to update.")]
		public int SignatureIndex {
			// There is no range check here; any int, including a negative one, is forwarded to the
			// engine's a(int).
			get {
			  try {
				return obj.b();
			  }catch(sbx200m ex) {
				throw new ZalreNoSoapsignerException((sbx200m)ex);
			} }
			set {
			  try {
				obj.a((int)value);
			  }catch(sbx200m ex) {
				throw new ZalreNoSoapsignerException((sbx200m)ex);
			} }
		}

		//:property:SignatureType:int
		/// <summary>The SOAP signature type to use.</summary>
		[Browsable(true)]
		[DefaultValue(SoapsignerSignatureTypes.sstWSSSignature)]
		[Category("SOAPSigner")]
		[Description("The SOAP signature type to use.")]
		public SoapsignerSignatureTypes SignatureType {
			// Unchecked enum casts around the engine's cc getter and j setter.
			get {
			  try {
			    return (SoapsignerSignatureTypes)obj.cc();
			  }catch(sbx200m ex) {
				throw new ZalreNoSoapsignerException((sbx200m)ex);
			} }
			set {
			  try {
				obj.j(((int)value));
			  }catch(sbx200m ex) {
				throw new ZalreNoSoapsignerException((sbx200m)ex);
			} }
		}

		//:property:TimestampServer:string
		/// <summary>The address of the timestamping server.</summary>
		[Browsable(true)]
		[DefaultValue("")]
		[Category("SOAPSigner")]
		[Description("The address of the timestamping server.")]
		public string TimestampServer {
			// The text is forwarded without parsing, so any format checks happen in the engine, if
			// at all.
			get {
			  try {
				return obj.i();
			  }catch(sbx200m ex) {
				throw new ZalreNoSoapsignerException((sbx200m)ex);
			} }
			set {
			  try {
				obj.b((string)value);
			  }catch(sbx200m ex) {
				throw new ZalreNoSoapsignerException((sbx200m)ex);
			} }
		}

		//:property:ValidationLog:string
		/// <summary>Contains the complete log of the certificate validation routine.</summary>
		[Browsable(false)]
		[ReadOnly(true)]
		[DefaultValue("")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Category("SOAPSigner")]
		[Description("Contains the complete log of the certificate validation routine.")]
		public string ValidationLog {
			// Read-only text from the engine's w getter.
			get {
			  try {
				return obj.w();
			  }catch(sbx200m ex) {
				throw new ZalreNoSoapsignerException((sbx200m)ex);
			} }
		}

		//:property:XAdESForm:int
		/// <summary>Specifies which form of XAdES should be produced.</summary>
		[Browsable(true)]
		[DefaultValue(SoapsignerXAdESForms.xafBES)]
		[Category("SOAPSigner")]
		[Description("Specifies which form of XAdES should be produced.")]
		public SoapsignerXAdESForms XAdESForm {
			// Unchecked enum casts around the engine's e getter and int c setter.
			get {
			  try {
			    return (SoapsignerXAdESForms)obj.e();
			  }catch(sbx200m ex) {
				throw new ZalreNoSoapsignerException((sbx200m)ex);
			} }
			set {
			  try {
				obj.c(((int)value));
			  }catch(sbx200m ex) {
				throw new ZalreNoSoapsignerException((sbx200m)ex);
			} }
		}

		//:property:XAdESVersion:int
		/// <summary>Specifies XAdES version.</summary>
		[Browsable(true)]
		[DefaultValue(SoapsignerXAdESVersions.xav132)]
		[Category("SOAPSigner")]
		[Description("Specifies XAdES version.")]
		public SoapsignerXAdESVersions XAdESVersion {
			// Unchecked enum casts around the engine's d getter and int b setter.
			get {
			  try {
			    return (SoapsignerXAdESVersions)obj.d();
			  }catch(sbx200m ex) {
				throw new ZalreNoSoapsignerException((sbx200m)ex);
			} }
			set {
			  try {
				obj.b(((int)value));
			  }catch(sbx200m ex) {
				throw new ZalreNoSoapsignerException((sbx200m)ex);
			} }
		}


	
		/// <summary>Adds an additional reference for the whole body.</summary>
		public void AddBodyReference(string customId, bool autoGenerateId) {
			// The deferred check shared by every operation method: while rtk_pass is false,
			// sbx200b.a runs with the stored rtk. The flag is set only after that call returns, so
			// a call that throws leaves the flag false and is retried on the next operation. The
			// arguments then go to the engine through its sbx200e5 view, and sbx200m failures
			// surface as ZalreNoSoapsignerException.
			if (!rtk_pass) {
				sbx200b.a(923, typeof(Soapsigner), rtk);
				rtk_pass = true;
			}
	
			try {
				((sbx200e5) obj).a((string) customId, (bool) autoGenerateId);
			} catch (sbx200m e) {
				throw new ZalreNoSoapsignerException((sbx200m) e);
			}
		}

		/// <summary>Adds an additional reference to an external data chunk.</summary>
		public void AddDataReference(string dataURI, byte[] data) {
			// The data array is passed on without cloning, unlike the InputBytes setter, so it
			// should not be changed by the caller while it is in use.
			if (!rtk_pass) {
				sbx200b.a(923, typeof(Soapsigner), rtk);
				rtk_pass = true;
			}
	
			try {
				((sbx200e5) obj).a((string) dataURI, (byte[]) data);
			} catch (sbx200m e) {
				throw new ZalreNoSoapsignerException((sbx200m) e);
			}
		}

		/// <summary>Adds an additional reference to the specified XML element.</summary>
		public void AddReference(string targetXmlElement, string customId, bool autoGenerateId) {
			// The (string, string, bool) argument types select this engine overload, distinct from
			// AddBodyReference's (string, bool).
			if (!rtk_pass) {
				sbx200b.a(923, typeof(Soapsigner), rtk);
				rtk_pass = true;
			}
	
			try {
				((sbx200e5) obj).a((string) targetXmlElement, (string) customId, (bool) autoGenerateId);
			} catch (sbx200m e) {
				throw new ZalreNoSoapsignerException((sbx200m) e);
			}
		}

		/// <summary>Sets or retrieves a configuration setting.</summary>
		public string Config(string configurationString) {
			// The deferred check runs even when only the NodeID value is being queried.
			if (!rtk_pass) {
				sbx200b.a(923, typeof(Soapsigner), rtk);
				rtk_pass = true;
			}
	
			// Only the exact, case-sensitive string "NodeID" is answered by sbx200c.a() without
			// consulting the engine. Any other text, including "nodeid", goes to the engine.
			if (configurationString == "NodeID") return sbx200c.a();
			try {
				// Other configuration strings are passed through unchanged; errors come back as
				// ZalreNoSoapsignerException.
				return obj.bn((string) configurationString);
			} catch (sbx200m e) {
				throw new ZalreNoSoapsignerException((sbx200m) e);
			}
		}

		/// <summary>Extracts the up-to-date operation state from the reply returned by the external entity.</summary>
		public string ExtractAsyncData(string asyncReply) {
			// Returns the engine's string for the given reply; null or empty input is not checked
			// here.
			if (!rtk_pass) {
				sbx200b.a(923, typeof(Soapsigner), rtk);
				rtk_pass = true;
			}
	
			try {
				return obj.a2((string) asyncReply);
			} catch (sbx200m e) {
				throw new ZalreNoSoapsignerException((sbx200m) e);
			}
		}

		/// <summary>Creates a signed SOAP message.</summary>
		public void Sign() {
			// Takes no arguments, so everything the engine's c9 works from is the state set
			// beforehand through the properties and Add methods.
			if (!rtk_pass) {
				sbx200b.a(923, typeof(Soapsigner), rtk);
				rtk_pass = true;
			}
	
			try {
				obj.c9();
			} catch (sbx200m e) {
				throw new ZalreNoSoapsignerException((sbx200m) e);
			}
		}

		/// <summary>Starts signing in an asynchronous (non-blocking) manner.</summary>
		public string SignAsyncBegin() {
			// Returns the engine's string without keeping it. Nothing here ties it to a later
			// SignAsyncEnd call, so the caller must carry it.
			if (!rtk_pass) {
				sbx200b.a(923, typeof(Soapsigner), rtk);
				rtk_pass = true;
			}
	
			try {
				return obj.db();
			} catch (sbx200m e) {
				throw new ZalreNoSoapsignerException((sbx200m) e);
			}
		}

		/// <summary>Finished the asynchronous signing operation using the response received from the external entity.</summary>
		public void SignAsyncEnd(string asyncReply) {
			// Nothing here checks that SignAsyncBegin ran first; the reply is forwarded to the
			// engine's a1 as given.
			if (!rtk_pass) {
				sbx200b.a(923, typeof(Soapsigner), rtk);
				rtk_pass = true;
			}
	
			try {
				obj.a1((string) asyncReply);
			} catch (sbx200m e) {
				throw new ZalreNoSoapsignerException((sbx200m) e);
			}
		}

		/// <summary>Signs using an external signing method.</summary>
		public void SignExternal() {
			// Forwards to the engine's da with no arguments, using the same prepared state as
			// Sign.
			if (!rtk_pass) {
				sbx200b.a(923, typeof(Soapsigner), rtk);
				rtk_pass = true;
			}
	
			try {
				obj.da();
			} catch (sbx200m e) {
				throw new ZalreNoSoapsignerException((sbx200m) e);
			}
		}

		/// <summary>Updates an existing SOAP signature by attaching another timestamp to it.</summary>
		public void Timestamp(int timestampType) {
			// Takes a raw int rather than an enum and forwards it unchecked.
			if (!rtk_pass) {
				sbx200b.a(923, typeof(Soapsigner), rtk);
				rtk_pass = true;
			}
	
			try {
				obj.h((int) timestampType);
			} catch (sbx200m e) {
				throw new ZalreNoSoapsignerException((sbx200m) e);
			}
		}

		/// <summary>Upgrades the existing signature to another form.</summary>
		public void Upgrade(int toForm) {
			// Like Timestamp, the target form is a raw int forwarded unchecked to the engine.
			if (!rtk_pass) {
				sbx200b.a(923, typeof(Soapsigner), rtk);
				rtk_pass = true;
			}
	
			try {
				obj.i((int) toForm);
			} catch (sbx200m e) {
				throw new ZalreNoSoapsignerException((sbx200m) e);
			}
		}

		/// <summary>
		/// Handler signatures for the events above follow the (sender, args) convention, and every
		/// Fire method passes this component as the sender.
		/// </summary>
		public delegate void OnErrorHandler(object sender, SoapsignerErrorEventArgs e);
		public delegate void OnExternalSignHandler(object sender, SoapsignerExternalSignEventArgs e);
		public delegate void OnFormatElementHandler(object sender, SoapsignerFormatElementEventArgs e);
		public delegate void OnFormatTextHandler(object sender, SoapsignerFormatTextEventArgs e);
		public delegate void OnNotificationHandler(object sender, SoapsignerNotificationEventArgs e);
		public delegate void OnResolveReferenceHandler(object sender, SoapsignerResolveReferenceEventArgs e);
		public delegate void OnStoreCRLHandler(object sender, SoapsignerStoreCRLEventArgs e);
		public delegate void OnStoreCertificateHandler(object sender, SoapsignerStoreCertificateEventArgs e);
		public delegate void OnStoreOCSPResponseHandler(object sender, SoapsignerStoreOCSPResponseEventArgs e);
		public delegate void OnSupercoreInterceptHandler(object sender, SoapsignerSupercoreInterceptEventArgs e);
		public delegate void OnTLSCertValidateHandler(object sender, SoapsignerTLSCertValidateEventArgs e);
	}
}
