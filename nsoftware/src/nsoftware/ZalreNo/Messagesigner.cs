/*
 * Wraps an inner sbx200cu object and exposes its settings, operations and callbacks as a
 * designer-friendly component with properties, events and methods. The constructor builds that
 * inner object around a per-instance lock, seeds its defaults and settles the runtime key state.
 * Almost every property and public method forwards to the inner object and rethrows its sbx200m
 * failures as ZalreNoMessagesignerException or ZalreNoException. The Fire methods raise the public
 * events. When a handler throws, the Fire method wraps the exception, reports it through OnError
 * and passes it to the inner object. Each public method first runs a deferred key check, guarded
 * by rtk_pass.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.IO;

namespace nsoftware.ZalreNo {
	public class Messagesigner : IDisposable, sbx200ct, sbx200o {
        /// <summary>
        /// Inner object that the properties, operations and Fire methods rely on; created once in
        /// the constructor and disposed by MyDispose.
        /// </summary>
        private sbx200cu obj;
        /// <summary>
        /// Lock created per instance and handed to the inner object; SyncRoot works through the
        /// inner object and never reads or updates this field.
        /// </summary>
        private object syncObj;

        private static readonly object licenseManagerLock = new object();
        
        /// <summary>
        /// Runtime key from the constructor or RuntimeLicense; null until one is supplied or
        /// fetched, and passed to the deferred check in the public methods.
        /// </summary>
        private string rtk;
        /// <summary>
        /// True once the key check has run, or once sbx200q.a() returned true at construction; if
        /// the check throws, the flag stays false and the next call repeats it.
        /// </summary>
        private bool rtk_pass;
        
        private static object httpCtx = null;
        
        /// <summary>
        /// License object released by MyDispose; nulling it there keeps a second dispose from
        /// touching it again.
        /// </summary>
        private System.ComponentModel.License lob;

        private static object GetHttpContextBase() {
          return null;
        }

        /// <summary>
        /// Returns httpCtx when it has been set, otherwise GetHttpContextBase(), which returns null
        /// here; any exception also yields null.
        /// </summary>
        private static object GetHttpContext() {
          try {
            return httpCtx != null ? httpCtx : GetHttpContextBase();
          }
          catch {
            return null;
          }
        }
        /// <summary>
        /// All constructors funnel into the (container, rtk) overload; null for either means no
        /// container registration or no key.
        /// </summary>
        public Messagesigner() : this(null, null) { }

		public Messagesigner(string rtk) : this(null, rtk) { }

		public Messagesigner(IContainer container) : this(container, null) { }
        
        /// <summary>
        /// Adds itself to the container first, then builds and seeds the inner object and settles
        /// the key state in one of three ways: sbx200q.a() true marks the check passed without
        /// storing a key; a non-null rtk is stored, checked at once and forwarded to sbx200e.a;
        /// otherwise rtk_pass stays false and the check waits for the first method call.
        /// </summary>
        public Messagesigner(IContainer container, string rtk) {
			if(container != null) container.Add(this);


			sbx200e .a();
			// A failure while seeding is swallowed so construction still completes; any default
			// after the failing call is then left unset.
			try {
				syncObj = new object();
				
				// The inner object receives this instance and the lock object.
				obj = new sbx200cu(this, syncObj);
                
                // These go through the same inner setters as ClaimedSigningTime (i), HashAlgorithm
                // (h), InputFile (f), OutputFile (g), SignatureType (a with an int) and
                // TimestampServer (j), so those properties start at their declared defaults and
                // the signature type starts at the value 2.
                obj.i("");
				obj.h("SHA256");
				obj.f("");
				obj.g("");
				obj.a(2);
				obj.j("");
			} catch (sbx200m ex) {
				// continue
			}
			// When this returns true, any rtk argument is ignored and not stored.
			if (sbx200q.a()) {
				rtk_pass = true;
				return;
			}
			if (rtk != null) {
				this.rtk = rtk;
				// Checking here means later method calls skip the deferred check for this
				// instance.
				sbx200b .a(277, typeof(Messagesigner), rtk);
				rtk_pass = true;
				sbx200e .a(rtk);
				return;
			}
		}
        /// <summary>
        /// Releases the license object, then the inner object; obj itself is not nulled, so a later
        /// member call reaches a disposed inner object.
        /// </summary>
        private void MyDispose() {
			if (lob != null) {
				lob.Dispose();
				lob = null;
			}
			if (obj != null) obj.Dispose();
			return;
		}

		[Category("MessageSigner")]
		[Description("Runtime license key (derived automatically from the development license).")]
		[DefaultValue("")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public string RuntimeLicense {
			// A cached non-empty key is returned as is. Otherwise a key is fetched from sbx200b.a
			// with the status and any exception ignored, cached in rtk, and forwarded to sbx200e.a
			// when non-empty; null becomes "". Example: rtk null and a fetch returning null give
			// "", and the next read fetches again.
			get {
				if (rtk != null && rtk.Length > 0) return rtk;
				try {
					int rtkstatus = 0;
					rtk = sbx200b .a(277, typeof(Messagesigner), ref rtkstatus);
				} catch (Exception e) {
					
				}
				if (!String.IsNullOrEmpty(rtk)) sbx200e .a(rtk);
				if (rtk != null) return rtk;
				else return "";
			}
			// Setting "-" clears the key and forwards an empty string; null or "" is ignored and
			// the current key kept. Setting a key leaves rtk_pass alone, so once the check has
			// run, a new key is not checked again by later calls.
			set {
                if (value == "-") {
					rtk = null;
					sbx200e .a("");
					return;
				}
				if (value != null && value.Length > 0) {
					rtk = value;
					sbx200e .a(rtk);
				}
			}
		}
		/// <summary>
		/// Only the disposing path releases anything; with false it does nothing, and an override
		/// must call this base so MyDispose still runs.
		/// </summary>
		protected virtual void Dispose(bool disposing) {
			if (disposing) {
				MyDispose();
			}
		}

		/// <summary>
		/// SuppressFinalize tells the runtime that no finalizer needs to run for this
		/// already-disposed instance.
		/// </summary>
		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		
        /// <summary>
        /// Each event has its own delegate type and is raised by the matching Fire method below.
        /// </summary>
        public delegate void OnSupercoreInterceptHandler(object sender, MessagesignerSupercoreInterceptEventArgs e);

        [Description("Allows to work with underlying SBB component.")]
		public event OnSupercoreInterceptHandler OnSupercoreIntercept;

        /// <summary>
        /// Besides FireError, OnError is also raised directly from the other Fire methods when
        /// their handlers throw.
        /// </summary>
        public delegate void OnErrorHandler(object sender, MessagesignerErrorEventArgs e);

        [Description("Information about errors during PKCS#7 message signing.")]
		public event OnErrorHandler OnError;

        public delegate void OnExternalSignHandler(object sender, MessagesignerExternalSignEventArgs e);

        [Description("Handles remote or external signing initiated by the SignExternal method or other source.")]
		public event OnExternalSignHandler OnExternalSign;

        public delegate void OnNotificationHandler(object sender, MessagesignerNotificationEventArgs e);

        [Description("This event notifies the application about an underlying control flow event.")]
		public event OnNotificationHandler OnNotification;

        public delegate void OnTLSCertValidateHandler(object sender, MessagesignerTLSCertValidateEventArgs e);

        [Description("This event is fired upon receipt of the TLS server's certificate, allowing the user to control its acceptance.")]
		public event OnTLSCertValidateHandler OnTLSCertValidate;

		[Description("Gets or sets an object that can be used to synchronize access to this component.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object SyncRoot {
			// Reads through the inner du() and writes through the inner object's sbx200s view.
			get {
				return obj.du();
			}
			set { ((sbx200s)obj).h(value); }
		}
		/// <summary>
		/// Builds the args only when a handler is attached and stamps them with the inner object's
		/// charset. A handler exception is wrapped as sbx200m with code -1 and a message naming the
		/// event, raised through OnError if attached, then handed to the inner object; OnError is
		/// invoked directly, so those args carry no Charset.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		
        public void FireSupercoreIntercept(int opId, string id, object sbbObj) {
			if(OnSupercoreIntercept != null) {
                MessagesignerSupercoreInterceptEventArgs e = new MessagesignerSupercoreInterceptEventArgs();
                e.Charset = obj.l();
                e._opId = opId;
                e._id = id;
                e._obj = sbbObj;
                try {
                    OnSupercoreIntercept(this, e);
                } catch (Exception ex) {
                    sbx200m sbbEx = new sbx200m(ex, -1, "An unhandled error occurred in the SupercoreIntercept event handler: " + ex.Message);
                    if (OnError != null) {
                        MessagesignerErrorEventArgs err = new MessagesignerErrorEventArgs();
                        err._ErrorCode = sbbEx.a();
                        err._Description = sbbEx.b();
                        OnError(this, err);
                    }
                    ((sbx200s)obj).a(sbbEx);
                }
			}
		}
        /// <summary>
        /// An exception from an OnError handler is only handed to the inner object and not raised
        /// through OnError again, so a failing error handler is not re-entered.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
		
        public void FireError(int errorCode, string description) {
			if(OnError != null) {
                MessagesignerErrorEventArgs e = new MessagesignerErrorEventArgs();
                e.Charset = obj.l();
                e._ErrorCode = errorCode;
                e._Description = description;
                try {
                    OnError(this, e);
                } catch (Exception ex) {
                    sbx200m sbbEx = new sbx200m(ex, -1, "An unhandled error occurred in the Error event handler: " + ex.Message);
                    ((sbx200s)obj).a(sbbEx);
                }
			}
		}
        /// <summary>
        /// signedData is a one-element in/out array: element 0 seeds the args and receives their
        /// value back after the handler and any error reporting. With no handler the array is
        /// untouched; an empty array throws IndexOutOfRangeException once a handler is attached.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
		
        public void FireExternalSign(string operationId, string hashAlgorithm, string pars, string data, string[] signedData) {
			if(OnExternalSign != null) {
                MessagesignerExternalSignEventArgs e = new MessagesignerExternalSignEventArgs();
                e.Charset = obj.l();
                e._OperationId = operationId;
                e._HashAlgorithm = hashAlgorithm;
                e._Pars = pars;
                e._Data = data;
                e._SignedData = signedData[0];
                try {
                    OnExternalSign(this, e);
                } catch (Exception ex) {
                    sbx200m sbbEx = new sbx200m(ex, -1, "An unhandled error occurred in the ExternalSign event handler: " + ex.Message);
                    if (OnError != null) {
                        MessagesignerErrorEventArgs err = new MessagesignerErrorEventArgs();
                        err._ErrorCode = sbbEx.a();
                        err._Description = sbbEx.b();
                        OnError(this, err);
                    }
                    ((sbx200s)obj).a(sbbEx);
                }
                signedData[0] = e._SignedData;
			}
		}
        /// <summary>
        /// Same pattern as FireSupercoreIntercept, carrying the event ID and its parameter.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
		
        public void FireNotification(string eventID, string eventParam) {
			if(OnNotification != null) {
                MessagesignerNotificationEventArgs e = new MessagesignerNotificationEventArgs();
                e.Charset = obj.l();
                e._EventID = eventID;
                e._EventParam = eventParam;
                try {
                    OnNotification(this, e);
                } catch (Exception ex) {
                    sbx200m sbbEx = new sbx200m(ex, -1, "An unhandled error occurred in the Notification event handler: " + ex.Message);
                    if (OnError != null) {
                        MessagesignerErrorEventArgs err = new MessagesignerErrorEventArgs();
                        err._ErrorCode = sbbEx.a();
                        err._Description = sbbEx.b();
                        OnError(this, err);
                    }
                    ((sbx200s)obj).a(sbbEx);
                }
			}
		}
        /// <summary>
        /// accept[0] goes into the args and is copied back afterwards, so with no handler the
        /// caller's preset value decides. Example: accept = {false} and a handler that turns
        /// acceptance on leaves {true}.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
		
        public void FireTLSCertValidate(string serverHostname, string serverIP, bool[] accept) {
			if(OnTLSCertValidate != null) {
                MessagesignerTLSCertValidateEventArgs e = new MessagesignerTLSCertValidateEventArgs();
                e.Charset = obj.l();
                e._ServerHostname = serverHostname;
                e._ServerIP = serverIP;
                e._Accept = accept[0];
                try {
                    OnTLSCertValidate(this, e);
                } catch (Exception ex) {
                    sbx200m sbbEx = new sbx200m(ex, -1, "An unhandled error occurred in the TLSCertValidate event handler: " + ex.Message);
                    if (OnError != null) {
                        MessagesignerErrorEventArgs err = new MessagesignerErrorEventArgs();
                        err._ErrorCode = sbbEx.a();
                        err._Description = sbbEx.b();
                        OnError(this, err);
                    }
                    ((sbx200s)obj).a(sbbEx);
                }
                accept[0] = e._Accept;
			}
		}

		[Description("Provides access to external signing and DC parameters.")]
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[ReadOnly(true)]
		[Category("MessageSigner")]
		public ExternalCrypto ExternalCrypto {
			// Each read wraps the inner value in a new ExternalCrypto, so two reads give distinct
			// instances; null stays null.
			get {
				try {
					sbx200aa val = obj.o();
					return (val != null ? new ExternalCrypto(val) : null);
				} catch (sbx200m ex) {
					throw new ZalreNoMessagesignerException(ex);
				}
			}
		}

		/// <summary>
		/// Returning false keeps the designer from serializing this read-only group; Proxy,
		/// SocketSettings and TLSSettings do the same.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeExternalCrypto() { return false; }

		[Description("The proxy server settings.")]
		[ReadOnly(true)]
		[Category("MessageSigner")]
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ProxySettings Proxy {
			get {
				try {
					sbx200ad val = obj.p();
					return (val != null ? new ProxySettings(val) : null);
				} catch (sbx200m ex) {
					throw new ZalreNoMessagesignerException(ex);
				}
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeProxy() { return false; }

		[Browsable(false)]
		[Description("Custom signature attributes to be covered by the electronic signature.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Category("MessageSigner")]
		public SignatureAttributeList SignedAttributes {
			// The attribute and certificate lists rethrow inner failures as ZalreNoException
			// rather than ZalreNoMessagesignerException, so a catch for the latter alone does not
			// see them.
			get {
				try {
					sbx200au val = obj.ay();
					return (val != null ? new SignatureAttributeList(val, false, 0) : null);
				} catch (sbx200m ex) {
					throw new ZalreNoException(ex);
				}
			}
		}

		[Browsable(false)]
		[Category("MessageSigner")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Description("The certificate to be used for signing.")]
		public Certificate SigningCertificate {
			get {
				try {
					sbx200v val = obj.ap();
					return (val != null ? new Certificate(val) : null);
				} catch (sbx200m ex) {
					throw new ZalreNoMessagesignerException(ex);
				}
			}
			// Unwrap() hands the inner certificate to the inner object; null is passed through as
			// null.
			set {
				try {
					obj.a(value != null ? value.Unwrap() : null); } catch (sbx200m ex) {
					throw new ZalreNoMessagesignerException(ex);
				}
			}
		}
		/// <summary>
		/// The designer writes the certificate only when one is set; a failure reading it surfaces
		/// as ZalreNoMessagesignerException.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeSigningCertificate() { return SigningCertificate != null; }

		[Description("The signing certificate chain.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Browsable(false)]
		[Category("MessageSigner")]
		public CertificateList SigningChain {
			get {
				try {
					sbx200t val = obj.aq();
					return (val != null ? new CertificateList(val, false, 0) : null);
				} catch (sbx200m ex) {
					throw new ZalreNoException(ex);
				}
			}
			// The list's underlying object is cast to sbx200t; a list backed by another type
			// throws InvalidCastException, which the sbx200m catch does not wrap.
			set {
				try {
					obj.b(value != null ? (sbx200t)value.GetUnderlyingObject() : null);
				} catch (sbx200m ex) {
					throw new ZalreNoException(ex);
				}
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Browsable(true)]
		[Category("MessageSigner")]
		[Description("Manages network connection settings.")]
		[ReadOnly(true)]
		public SocketSettings SocketSettings {
			get {
				try {
					sbx200ae val = obj.q();
					return (val != null ? new SocketSettings(val) : null);
				} catch (sbx200m ex) {
					throw new ZalreNoMessagesignerException(ex);
				}
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeSocketSettings() { return false; }

		[Category("MessageSigner")]
		[Browsable(false)]
		[Description("The TLS client certificate chain.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public CertificateList TLSClientChain {
			get {
				try {
					sbx200t val = obj.s();
					return (val != null ? new CertificateList(val, false, 0) : null);
				} catch (sbx200m ex) {
					throw new ZalreNoException(ex);
				}
			}
			set {
				try {
					// Uses the inner a(...) overload, while SigningChain uses b(...), so the two
					// chain setters reach different inner members.
					obj.a(value != null ? (sbx200t)value.GetUnderlyingObject() : null);
				} catch (sbx200m ex) {
					throw new ZalreNoException(ex);
				}
			}
		}

		[Browsable(false)]
		[Description("The TLS server's certificate chain.")]
		[Category("MessageSigner")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public CertificateList TLSServerChain {
			get {
				try {
					sbx200t val = obj.t();
					// Passes true as the second CertificateList argument, unlike the other lists
					// here, and has no setter.
					return (val != null ? new CertificateList(val, true, 0) : null);
				} catch (sbx200m ex) {
					throw new ZalreNoException(ex);
				}
			}
		}

		[Description("Manages TLS layer settings.")]
		[Category("MessageSigner")]
		[ReadOnly(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Browsable(true)]
		public TLSSettings TLSSettings {
			get {
				try {
					sbx200af val = obj.r();
					return (val != null ? new TLSSettings(val) : null);
				} catch (sbx200m ex) {
					throw new ZalreNoMessagesignerException(ex);
				}
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeTLSSettings() { return false; }

		[Browsable(false)]
		[Category("MessageSigner")]
		[Description("Custom unsigned attributes to be included in the electronic signature.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public SignatureAttributeList UnsignedAttributes {
			get {
				try {
					sbx200au val = obj.a6();
					return (val != null ? new SignatureAttributeList(val, false, 0) : null);
				} catch (sbx200m ex) {
					throw new ZalreNoException(ex);
				}
			}
		}

		[Browsable(true)]
		[DefaultValue("")]
		[Description("The signing time from the signer's computer.")]
		[Category("MessageSigner")]
		public string ClaimedSigningTime {
			get {
				try {
					return obj.au();
				} catch (sbx200m ex) {
					throw new ZalreNoMessagesignerException(ex);
				}
			}
			set {
				try {
					obj.i(value);
				} catch (sbx200m ex) {
					throw new ZalreNoMessagesignerException(ex);
				}
			}
		}

		[DefaultValue("SHA256")]
		[Category("MessageSigner")]
		[Browsable(true)]
		[Description("Specifies the hash algorithm to be used.")]
		public string HashAlgorithm {
			get {
				try {
					return obj.at();
				} catch (sbx200m ex) {
					throw new ZalreNoMessagesignerException(ex);
				}
			}
			set {
				try {
					obj.h(value);
				} catch (sbx200m ex) {
					throw new ZalreNoMessagesignerException(ex);
				}
			}
		}

		[Description("Use this property to pass the input to component in the byte array form.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Category("MessageSigner")]
		public byte[] InputBytes {
			get {
				try {
					return obj.an();
				} catch (sbx200m ex) {
					throw new ZalreNoMessagesignerException(ex);
				}
			}
			set {
				try {
					// The array is cloned on the way in, so later edits to the caller's array do
					// not change the stored input; the getter does no cloning of its own.
					obj.a(value != null ? (byte[])value.Clone() : null);
				} catch (sbx200m ex) {
					throw new ZalreNoMessagesignerException(ex);
				}
			}
		}

		[DefaultValue("")]
		[Category("MessageSigner")]
		[Browsable(true)]
		[Description("A path to the source file.")]
		public string InputFile {
			get {
				try {
					return obj.aa();
				} catch (sbx200m ex) {
					throw new ZalreNoMessagesignerException(ex);
				}
			}
			set {
				try {
					obj.f(value);
				} catch (sbx200m ex) {
					throw new ZalreNoMessagesignerException(ex);
				}
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(null)]
		[Category("MessageSigner")]
		[Browsable(false)]
		[Description("A stream containing the data to be signed.")]
		public Stream InputStream {
			get {
				try {
					return obj.ad();
				} catch (sbx200m ex) {
					throw new ZalreNoMessagesignerException(ex);
				}
			}
			set {
				try {
					// The stream reference is handed over as is, with no copy or disposal here.
					obj.a(value);
				} catch (sbx200m ex) {
					throw new ZalreNoMessagesignerException(ex);
				}
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Category("MessageSigner")]
		[Browsable(false)]
		[Description("Use this property to read the output the component object has produced.")]
		[ReadOnly(true)]
		public byte[] OutputBytes {
			get {
				try {
					return obj.ao();
				} catch (sbx200m ex) {
					throw new ZalreNoMessagesignerException(ex);
				}
			}
		}

		[Browsable(true)]
		[DefaultValue("")]
		[Description("A path to the output file.")]
		[Category("MessageSigner")]
		public string OutputFile {
			get {
				try {
					return obj.ab();
				} catch (sbx200m ex) {
					throw new ZalreNoMessagesignerException(ex);
				}
			}
			set {
				try {
					obj.g(value);
				} catch (sbx200m ex) {
					throw new ZalreNoMessagesignerException(ex);
				}
			}
		}

		[Category("MessageSigner")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Description("A stream where the signed data should be written.")]
		[DefaultValue(null)]
		[Browsable(false)]
		public Stream OutputStream {
			get {
				try {
					return obj.ag();
				} catch (sbx200m ex) {
					throw new ZalreNoMessagesignerException(ex);
				}
			}
			set {
				try {
					obj.b(value);
				} catch (sbx200m ex) {
					throw new ZalreNoMessagesignerException(ex);
				}
			}
		}

		[Description("Specifies the kind of signature to create.")]
		[DefaultValue(MessagesignerSignatureTypes.stPKCS7Detached)]
		[Browsable(true)]
		[Category("MessageSigner")]
		public MessagesignerSignatureTypes SignatureType {
			get {
				try {
					// Stored as an int in the inner object; an int the enum does not define comes
					// back as an undefined enum value rather than an error.
					return (MessagesignerSignatureTypes)obj.@as();
				} catch (sbx200m ex) {
					throw new ZalreNoMessagesignerException(ex);
				}
			}
			set {
				try {
					obj.a((int)(value));
				} catch (sbx200m ex) {
					throw new ZalreNoMessagesignerException(ex);
				}
			}
		}

		[Description("The address of the timestamping server.")]
		[Browsable(true)]
		[Category("MessageSigner")]
		[DefaultValue("")]
		public string TimestampServer {
			get {
				try {
					return obj.av();
				} catch (sbx200m ex) {
					throw new ZalreNoMessagesignerException(ex);
				}
			}
			set {
				try {
					obj.j(value);
				} catch (sbx200m ex) {
					throw new ZalreNoMessagesignerException(ex);
				}
			}
		}

		
		/// <summary>
		/// Every public operation first runs the deferred key check once, using the current rtk,
		/// which may be null or whatever RuntimeLicense last set or fetched. Only the exact,
		/// case-sensitive "NodeID" is answered by sbx200c.a() without reaching the inner object;
		/// other strings go to obj.bn.
		/// </summary>
		public string Config(string configurationString) {
			if (!rtk_pass) {
				sbx200b .a(277, typeof(Messagesigner), rtk);
				rtk_pass = true;
			}
			if (configurationString == "NodeID") return sbx200c.a();
			try {
				return obj.bn(configurationString);
			} catch (sbx200m ex) {
				throw new ZalreNoMessagesignerException(ex);
			}
		}

		
		/// <summary>
		/// Runs the once-only check, then the inner ba(); inner failures become
		/// ZalreNoMessagesignerException.
		/// </summary>
		public void Countersign() {
			if (!rtk_pass) {
				sbx200b.a(277, typeof(Messagesigner), rtk);
				rtk_pass = true;
			}
			try {
				obj.ba();
			} catch (sbx200m ex) {
				throw new ZalreNoMessagesignerException(ex);
			}
		}

		
		/// <summary>
		/// Passes the reply to the inner m(...) and returns its string unchanged.
		/// </summary>
		public string ExtractAsyncData(string asyncReply) {
			if (!rtk_pass) {
				sbx200b.a(277, typeof(Messagesigner), rtk);
				rtk_pass = true;
			}
			try {
				return obj.m(asyncReply);
			} catch (sbx200m ex) {
				throw new ZalreNoMessagesignerException(ex);
			}
		}

		
		/// <summary>
		/// Takes no arguments, so everything obj.a7() uses must already be set on the inner object
		/// through the properties above.
		/// </summary>
		public void Sign() {
			if (!rtk_pass) {
				sbx200b.a(277, typeof(Messagesigner), rtk);
				rtk_pass = true;
			}
			try {
				obj.a7();
			} catch (sbx200m ex) {
				throw new ZalreNoMessagesignerException(ex);
			}
		}

		
		/// <summary>
		/// Returns the string produced by the inner a8() as is.
		/// </summary>
		public string SignAsyncBegin() {
			if (!rtk_pass) {
				sbx200b.a(277, typeof(Messagesigner), rtk);
				rtk_pass = true;
			}
			try {
				return obj.a8();
			} catch (sbx200m ex) {
				throw new ZalreNoMessagesignerException(ex);
			}
		}

		
		/// <summary>
		/// Hands the reply string to the inner k(...); nothing is returned.
		/// </summary>
		public void SignAsyncEnd(string asyncReply) {
			if (!rtk_pass) {
				sbx200b.a(277, typeof(Messagesigner), rtk);
				rtk_pass = true;
			}
			try {
				obj.k(asyncReply);
			} catch (sbx200m ex) {
				throw new ZalreNoMessagesignerException(ex);
			}
		}

		
		/// <summary>
		/// The TSA argument goes to the inner l(string), separately from the TimestampServer
		/// property that the inner j(...) sets.
		/// </summary>
		public void Timestamp(string TSA) {
			if (!rtk_pass) {
				sbx200b.a(277, typeof(Messagesigner), rtk);
				rtk_pass = true;
			}
			try {
				obj.l(TSA);
			} catch (sbx200m ex) {
				throw new ZalreNoMessagesignerException(ex);
			}
		}

    }
}
