/*
 * Exposes an SMTP client component that keeps a single core object in `obj` and forwards most
 * properties and methods to it. Each forwarded call converts a CoreException into ZalreNoException
 * or ZalreNoSmtpclientException. Core objects that the core returns are wrapped in the public
 * list, settings and message types, and those wrappers are unwrapped again on the way back in. The
 * core receives this instance at construction through the sink interface that the class
 * implements. The Fire* methods raise the public events and send any exception a handler throws to
 * OnError and then to the core. Before its core call, every public method runs a one-time key
 * registration if the constructor did not already set `rtk_pass`.
 */
using System;
using System.ComponentModel;
using System.IO;
namespace nsoftware.ZalreNo {
    using ISmtpClientEventSink = sbx200e1;
    using SmtpClientCore = sbx200e2;
    using IComponentCore = sbx200o;
    using CoreErrorReporter = sbx200s;
    using RuntimeKeyGuard = sbx200e;
    using CoreException = sbx200m;
    using DesignTimeCheck = sbx200q;
    using LicenseKeyRegistry = sbx200b;
    using NodeIdProvider = sbx200c;
    using CoreCertificateList = sbx200t;
    using CoreCRLList = sbx200ab;
    using CoreOCSPResponseList = sbx200ac;
    using CoreConnectionInfo = sbx200bi;
    using CoreExternalCrypto = sbx200aa;
    using CoreMailMessage = sbx200b4;
    using CoreProxySettings = sbx200ad;
    using CoreSMTPServerInfo = sbx200e3;
    using CoreSocketSettings = sbx200ae;
    using CoreTLSSettings = sbx200af;
    #pragma warning disable

    public class Smtpclient : IDisposable, ISmtpClientEventSink, IComponentCore {
        /// <summary>
        /// The core instance that the properties, methods and Fire wrappers all read. It is
        /// assigned in the constructor, so every member assumes that construction reached the core
        /// constructor without a CoreException.
        /// </summary>
        private SmtpClientCore obj;
        /// <summary>
        /// A per-instance object that is handed to the core constructor. SyncRoot does not read
        /// this field; it goes through the core's getter and setter instead.
        /// </summary>
        private Object syncObj;
        private static readonly object licenseManagerLock = new object();
        /// <summary>
        /// The key string. It is set by the constructor when a non-null key is given, by the
        /// RuntimeLicense setter, or lazily by the RuntimeLicense getter from the registry.
        /// </summary>
        private string rtk;
        /// <summary>
        /// Once this flag is true, public methods skip the registry call at their start. The
        /// constructor sets it when DesignTimeCheck.a() is true or a key is passed; otherwise the
        /// first public method call sets it.
        /// </summary>
        private bool rtk_pass;
        private static object httpCtx = null;
        private System.ComponentModel.License lob;

        private static object GetHttpContextBase() {
            return null;
        }

        private static object GetHttpContext() {
            try {
                return httpCtx ?? GetHttpContextBase();
            } catch {
                return null;
            }
        }

        // 
        // Constructors
        // 
        public Smtpclient() : this((IContainer)null, (String)null) {
        }

        /// <summary>
        /// Chains to the full constructor with no container, so only the key handling differs from
        /// the parameterless form.
        /// </summary>
        public Smtpclient(string rtk) : this((IContainer)null, rtk) {
        }

        public Smtpclient(IContainer container) : this(container, (String)null) {
        }

        /// <summary>
        /// All other constructors end here. Both the container and the key may be null, and each
        /// null case is handled separately below.
        /// </summary>
        public Smtpclient(IContainer container, string rtk) {
            // Container registration happens before the core exists. With a null container nothing
            // is registered, and construction continues.
            if (container != null) container.Add(this as IComponent);
            RuntimeKeyGuard.a();
            try {
                syncObj = new object();
                // The core gets this instance as its event sink, together with the shared lock
                // object. From then on, core activity can reach the Fire* methods and the Charset
                // reads they make through obj.l().
                obj = new SmtpClientCore(this, syncObj);
                // These three string calls use the same core overloads as the Domain, Password and
                // Username setters, so those three properties start as empty strings, which
                // matches their DefaultValue("") attributes.
                obj.b("");
                obj.c("");
                obj.d("");
            } catch (CoreException) {
            }
            #region License validation
            // In design-time mode the flag is set without registering anything. With a supplied
            // key, the key is stored, registered under 302 and this type, and passed to
            // RuntimeKeyGuard.a. With a null key the flag stays false, so registration is deferred
            // to the first public method call.
            if(DesignTimeCheck.a())
                rtk_pass = true;
            else if(rtk != null)
            {
                this.rtk = rtk;
                LicenseKeyRegistry.a((int)302, typeof(Smtpclient), rtk);
                rtk_pass = true;
                RuntimeKeyGuard.a(rtk);
            }
            #endregion
        }

        /// <summary>
        /// Disposes and clears `lob`, so a repeated call skips it. `obj` is disposed but left
        /// assigned, so every Dispose call reaches obj.Dispose again.
        /// </summary>
        private void MyDispose() {
            if(lob != null) { lob.Dispose(); lob = null; }
            if(obj != null) obj.Dispose();
        }

        // 
        // Properties
        // 
        #region RuntimeLicense
        [Category("SMTPClient")]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [DefaultValue("")]
        [Description("Runtime license key (derived automatically from the development license).")]
        public string RuntimeLicense {
            // Returns a cached non-empty key directly. Otherwise it asks the registry for one,
            // ignores any exception from that lookup, and passes any non-empty result to
            // RuntimeKeyGuard.a. For example, with rtk null and no registry key, rtk stays null
            // and "" is returned instead of null.
            get {
                if(rtk != null && rtk.Length > 0)
                  return rtk;
                // The `rtkCheck` value filled in by the lookup is not read afterwards; only the
                // returned string is kept.
                try { int rtkCheck = 0; rtk = LicenseKeyRegistry.a(302, typeof(Smtpclient), ref rtkCheck); } catch (System.Exception) {}
                if (!String.IsNullOrEmpty(rtk))
                  RuntimeKeyGuard.a(rtk);
                return rtk != null ? rtk : "";
            }
            // This setter never changes `rtk_pass`, so replacing the key after the first method
            // call does not rerun the registry step in the public methods.
            set
            {
                if (value == "-") // magic value to clear a conflicting/existing key
                {
                    // Clearing sets `rtk` to null and passes an empty string to the guard. The
                    // next getter call will then consult the registry again.
                    rtk = null;
                    RuntimeKeyGuard.a("");
                }
                else if(value != null && value.Length > 0)
                {
                    // A null or empty value matches neither branch and leaves the current key
                    // unchanged. Only a non-empty string other than "-" replaces it.
                    rtk = value;
                    RuntimeKeyGuard.a(rtk);
                }
            }
        }
        #endregion

        /// <summary>
        /// Resources are released only when `disposing` is true; a call with false does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            if (disposing) {
                MyDispose();
            }
        }

        /// <summary>
        /// Releases the core and `lob` and then suppresses finalization, following the standard
        /// IDisposable pattern.
        /// </summary>
        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        // 
        // Events
        // 
        [Description("Allows to work with underlying SBB component.")]
        public event OnSupercoreInterceptHandler OnSupercoreIntercept;
        /// <summary>
        /// Each event has its own delegate type that takes the sender and a typed args object. The
        /// Fire method with the matching name raises it.
        /// </summary>
        public delegate void OnSupercoreInterceptHandler(object sender, SmtpclientSupercoreInterceptEventArgs e);

        [Description("Fires before the authentication starts.")]
        public event OnBeforeAuthHandler OnBeforeAuth;
        public delegate void OnBeforeAuthHandler(object sender, SmtpclientBeforeAuthEventArgs e);

        [Description("Fires when the server's TLS certificate has to be validated.")]
        public event OnCertificateValidateHandler OnCertificateValidate;
        public delegate void OnCertificateValidateHandler(object sender, SmtpclientCertificateValidateEventArgs e);

        [Description("Reports a command sent to the server.")]
        public event OnCommandHandler OnCommand;
        public delegate void OnCommandHandler(object sender, SmtpclientCommandEventArgs e);

        [Description("Returns the data that accompanies the command.")]
        public event OnCommandDataHandler OnCommandData;
        public delegate void OnCommandDataHandler(object sender, SmtpclientCommandDataEventArgs e);

        [Description("Reports the receipt of a reply to a command.")]
        public event OnCommandReplyHandler OnCommandReply;
        public delegate void OnCommandReplyHandler(object sender, SmtpclientCommandReplyEventArgs e);

        [Description("Provides information about errors during SMTP operations.")]
        public event OnErrorHandler OnError;
        public delegate void OnErrorHandler(object sender, SmtpclientErrorEventArgs e);

        [Description("Handles remote or external signing initiated by the SignExternal method or other source.")]
        public event OnExternalSignHandler OnExternalSign;
        public delegate void OnExternalSignHandler(object sender, SmtpclientExternalSignEventArgs e);

        [Description("This event notifies the application about an underlying control flow event.")]
        public event OnNotificationHandler OnNotification;
        public delegate void OnNotificationHandler(object sender, SmtpclientNotificationEventArgs e);

        [Description("Reports the progress of the data transfer operation.")]
        public event OnProgressHandler OnProgress;
        public delegate void OnProgressHandler(object sender, SmtpclientProgressEventArgs e);

        // 
        // Fire wrappers
        // 
        #region SyncRoot
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("Gets or sets an object that can be used to synchronize access to this component.")]
        public object SyncRoot {
            // Both accessors go through the core rather than the `syncObj` field, so a value set
            // here replaces whatever the core reports, not the field.
            get { return obj.du(); }
            set { obj.h(value); }
        }
        #endregion

        /// <summary>
        /// Reached with an operation id, an id and an object that are copied unchanged into the
        /// args. No result is written back to the caller.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void FireSupercoreIntercept(int opId, string id, object sbbObj) {
            // When no handler is attached, nothing is built and the core's charset is not read.
            // This early-out is the same in every Fire method.
            if(OnSupercoreIntercept != null) {
                SmtpclientSupercoreInterceptEventArgs e = new SmtpclientSupercoreInterceptEventArgs();
                // Every args object gets its Charset from obj.l() before the handler sees it.
                e.Charset = obj.l();
                e._opId = opId;
                e._id = id;
                e._obj = sbbObj;

                try {
                    this.OnSupercoreIntercept(this, e);
                } catch(System.Exception ex) {
                    // A handler exception is wrapped with code -1 and a message prefix naming the
                    // event. OnError receives the code and description read back through a() and
                    // b(). The wrapper is then passed to the core through the CoreErrorReporter
                    // cast and is not rethrown here. An exception thrown by the OnError handler
                    // itself is not caught and leaves this method before the core call.
                    CoreException sbbException = new CoreException(ex, -1, "An unhandled error occurred in the SupercoreIntercept event handler: " + ex.Message);
                    if(OnError != null) {
                        SmtpclientErrorEventArgs errArgs = new SmtpclientErrorEventArgs();
                        errArgs._ErrorCode = sbbException.a();
                        errArgs._Description = sbbException.b();
                        OnError(this, errArgs);
                    }
                    ((CoreErrorReporter)obj).a((System.Exception)sbbException);
                }
            }
        }

        /// <summary>
        /// Carries no data to or from the handler apart from the Charset. The handler is only given
        /// a chance to act before authentication.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void FireBeforeAuth() {
            if(OnBeforeAuth != null) {
                SmtpclientBeforeAuthEventArgs e = new SmtpclientBeforeAuthEventArgs();
                e.Charset = obj.l();

                try {
                    this.OnBeforeAuth(this, e);
                } catch(System.Exception ex) {
                    CoreException sbbException = new CoreException(ex, -1, "An unhandled error occurred in the BeforeAuth event handler: " + ex.Message);
                    if(OnError != null) {
                        SmtpclientErrorEventArgs errArgs = new SmtpclientErrorEventArgs();
                        errArgs._ErrorCode = sbbException.a();
                        errArgs._Description = sbbException.b();
                        OnError(this, errArgs);
                    }
                    ((CoreErrorReporter)obj).a((System.Exception)sbbException);
                }
            }
        }

        /// <summary>
        /// `accept` is a one-element array used as an in/out parameter. Its first element seeds the
        /// args, and whatever the handler leaves there is copied back. With no handler attached,
        /// `accept[0]` keeps the caller's value.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void FireCertificateValidate(string address, Boolean[] accept) {
            if(OnCertificateValidate != null) {
                SmtpclientCertificateValidateEventArgs e = new SmtpclientCertificateValidateEventArgs();
                e.Charset = obj.l();
                e._Address = address;
                // Assumes `accept` has at least one element. An empty array throws
                // IndexOutOfRangeException here, before the handler runs.
                e._Accept = accept[0];

                try {
                    this.OnCertificateValidate(this, e);
                } catch(System.Exception ex) {
                    CoreException sbbException = new CoreException(ex, -1, "An unhandled error occurred in the CertificateValidate event handler: " + ex.Message);
                    if(OnError != null) {
                        SmtpclientErrorEventArgs errArgs = new SmtpclientErrorEventArgs();
                        errArgs._ErrorCode = sbbException.a();
                        errArgs._Description = sbbException.b();
                        OnError(this, errArgs);
                    }
                    ((CoreErrorReporter)obj).a((System.Exception)sbbException);
                }
                // Runs after the try/catch, so even when the handler throws, any Accept value it
                // set before throwing is returned. For example, a core value of false with a
                // handler that sets true yields `accept[0] == true`.
                accept[0] = e._Accept;
            }
        }

        /// <summary>
        /// Passes the command text to the handler one way; nothing the handler changes flows back.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void FireCommand(string cmd) {
            if(OnCommand != null) {
                SmtpclientCommandEventArgs e = new SmtpclientCommandEventArgs();
                e.Charset = obj.l();
                e._Cmd = cmd;

                try {
                    this.OnCommand(this, e);
                } catch(System.Exception ex) {
                    CoreException sbbException = new CoreException(ex, -1, "An unhandled error occurred in the Command event handler: " + ex.Message);
                    if(OnError != null) {
                        SmtpclientErrorEventArgs errArgs = new SmtpclientErrorEventArgs();
                        errArgs._ErrorCode = sbbException.a();
                        errArgs._Description = sbbException.b();
                        OnError(this, errArgs);
                    }
                    ((CoreErrorReporter)obj).a((System.Exception)sbbException);
                }
            }
        }

        /// <summary>
        /// Copies both the command and its data into the args; the handler's changes are not
        /// returned to the caller.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void FireCommandData(string cmd, string data) {
            if(OnCommandData != null) {
                SmtpclientCommandDataEventArgs e = new SmtpclientCommandDataEventArgs();
                e.Charset = obj.l();
                e._Cmd = cmd;
                e._Data = data;

                try {
                    this.OnCommandData(this, e);
                } catch(System.Exception ex) {
                    CoreException sbbException = new CoreException(ex, -1, "An unhandled error occurred in the CommandData event handler: " + ex.Message);
                    if(OnError != null) {
                        SmtpclientErrorEventArgs errArgs = new SmtpclientErrorEventArgs();
                        errArgs._ErrorCode = sbbException.a();
                        errArgs._Description = sbbException.b();
                        OnError(this, errArgs);
                    }
                    ((CoreErrorReporter)obj).a((System.Exception)sbbException);
                }
            }
        }

        /// <summary>
        /// Same pattern as FireCommandData, except that the second value is the reply to the
        /// command.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void FireCommandReply(string cmd, string reply) {
            if(OnCommandReply != null) {
                SmtpclientCommandReplyEventArgs e = new SmtpclientCommandReplyEventArgs();
                e.Charset = obj.l();
                e._Cmd = cmd;
                e._Reply = reply;

                try {
                    this.OnCommandReply(this, e);
                } catch(System.Exception ex) {
                    CoreException sbbException = new CoreException(ex, -1, "An unhandled error occurred in the CommandReply event handler: " + ex.Message);
                    if(OnError != null) {
                        SmtpclientErrorEventArgs errArgs = new SmtpclientErrorEventArgs();
                        errArgs._ErrorCode = sbbException.a();
                        errArgs._Description = sbbException.b();
                        OnError(this, errArgs);
                    }
                    ((CoreErrorReporter)obj).a((System.Exception)sbbException);
                }
            }
        }

        /// <summary>
        /// Unlike the other wrappers, the catch here does not raise OnError again, so a throwing
        /// Error handler is not invoked a second time. Its exception goes straight to the core as a
        /// CoreException with code -1.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void FireError(int errorCode, string description) {
            if(OnError != null) {
                SmtpclientErrorEventArgs e = new SmtpclientErrorEventArgs();
                e.Charset = obj.l();
                e._ErrorCode = errorCode;
                e._Description = description;

                try {
                    this.OnError(this, e);
                } catch(System.Exception ex) {
                    CoreException sbbException = new CoreException(ex, -1, "An unhandled error occurred in the Error event handler: " + ex.Message);
                    ((CoreErrorReporter)obj).a((System.Exception)sbbException);
                }
            }
        }

        /// <summary>
        /// `signedData` is a one-element in/out array. The element seeds SignedData and receives
        /// the handler's value afterwards, even if the handler threw. An empty array throws
        /// IndexOutOfRangeException before the handler runs.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void FireExternalSign(string operationId, string hashAlgorithm, string pars, string data, String[] signedData) {
            if(OnExternalSign != null) {
                SmtpclientExternalSignEventArgs e = new SmtpclientExternalSignEventArgs();
                e.Charset = obj.l();
                e._OperationId = operationId;
                e._HashAlgorithm = hashAlgorithm;
                e._Pars = pars;
                e._Data = data;
                e._SignedData = signedData[0];

                try {
                    this.OnExternalSign(this, e);
                } catch(System.Exception ex) {
                    CoreException sbbException = new CoreException(ex, -1, "An unhandled error occurred in the ExternalSign event handler: " + ex.Message);
                    if(OnError != null) {
                        SmtpclientErrorEventArgs errArgs = new SmtpclientErrorEventArgs();
                        errArgs._ErrorCode = sbbException.a();
                        errArgs._Description = sbbException.b();
                        OnError(this, errArgs);
                    }
                    ((CoreErrorReporter)obj).a((System.Exception)sbbException);
                }
                // Copying back after the catch means a null SignedData left by the handler
                // overwrites the caller's element with null.
                signedData[0] = e._SignedData;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void FireNotification(string eventID, string eventParam) {
            if(OnNotification != null) {
                SmtpclientNotificationEventArgs e = new SmtpclientNotificationEventArgs();
                e.Charset = obj.l();
                e._EventID = eventID;
                e._EventParam = eventParam;

                try {
                    this.OnNotification(this, e);
                } catch(System.Exception ex) {
                    CoreException sbbException = new CoreException(ex, -1, "An unhandled error occurred in the Notification event handler: " + ex.Message);
                    if(OnError != null) {
                        SmtpclientErrorEventArgs errArgs = new SmtpclientErrorEventArgs();
                        errArgs._ErrorCode = sbbException.a();
                        errArgs._Description = sbbException.b();
                        OnError(this, errArgs);
                    }
                    ((CoreErrorReporter)obj).a((System.Exception)sbbException);
                }
            }
        }

        /// <summary>
        /// `total` and `current` are passed through unchanged. Only `cancel` is two-way, so a
        /// handler that sets Cancel to true turns a caller value of {false} into {true}.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void FireProgress(long total, long current, Boolean[] cancel) {
            if(OnProgress != null) {
                SmtpclientProgressEventArgs e = new SmtpclientProgressEventArgs();
                e.Charset = obj.l();
                e._Total = total;
                e._Current = current;
                // Assumes `cancel` holds at least one element; its current value is what the
                // handler sees in Cancel.
                e._Cancel = cancel[0];

                try {
                    this.OnProgress(this, e);
                } catch(System.Exception ex) {
                    CoreException sbbException = new CoreException(ex, -1, "An unhandled error occurred in the Progress event handler: " + ex.Message);
                    if(OnError != null) {
                        SmtpclientErrorEventArgs errArgs = new SmtpclientErrorEventArgs();
                        errArgs._ErrorCode = sbbException.a();
                        errArgs._Description = sbbException.b();
                        OnError(this, errArgs);
                    }
                    ((CoreErrorReporter)obj).a((System.Exception)sbbException);
                }
                // Written back even when the handler threw, so a Cancel value set before the
                // exception still reaches the caller.
                cancel[0] = e._Cancel;
            }
        }

        // 
        // Properties
        // 
        #region BlockedCertificates

        [Description("The certificates that must be rejected as trust anchors.")]
        [Category("SMTPClient")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Browsable(false)]
        public CertificateList BlockedCertificates {
            // Each read creates a new CertificateList around the core's list, with false and 0 as
            // the remaining arguments. A null from the core is returned as null instead of an
            // empty wrapper.
            get {
                try {
                    CoreCertificateList retVal = obj.g();
                    return retVal == null ? null : new CertificateList(retVal, false, 0);
                } catch(CoreException ex) {
                    throw new ZalreNoException(ex);
                }
            }
            // A null value is passed to the core as null. Otherwise the wrapper's underlying
            // object is cast back to the core list type.
            set {
                try {
                    // The core setter is chosen by overload: a(list) here, b(list) for
                    // ClientChain, c(list) for KnownCertificates and d(list) for
                    // TrustedCertificates. Changing an argument's type can therefore route it to a
                    // different core member.
                    obj.a(value == null ? null : (CoreCertificateList)value.GetUnderlyingObject());
                } catch(CoreException ex) {
                    throw new ZalreNoException(ex);
                }
            }
        }
        #endregion
        #region ClientChain

        [Category("SMTPClient")]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Description("The TLS client certificate chain.")]
        public CertificateList ClientChain {
            get {
                try {
                    // Mirrors BlockedCertificates but uses the core's i() getter and b(list)
                    // setter.
                    CoreCertificateList retVal = obj.i();
                    return retVal == null ? null : new CertificateList(retVal, false, 0);
                } catch(CoreException ex) {
                    throw new ZalreNoException(ex);
                }
            }
            set {
                try {
                    obj.b(value == null ? null : (CoreCertificateList)value.GetUnderlyingObject());
                } catch(CoreException ex) {
                    throw new ZalreNoException(ex);
                }
            }
        }
        #endregion

    #region ConnectionInfo

        [Browsable(false)]
        [Category("SMTPClient")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [ReadOnly(true)]
        [Description("Returns the details of the underlying network connection.")]
        public ConnectionInfo ConnectionInfo {
            get {
                try {
                    // A new ConnectionInfo wrapper is built on every read, so two reads give
                    // different wrapper objects around what the core returns.
                    CoreConnectionInfo retVal = obj.m();
                    return retVal == null ? null : new ConnectionInfo(retVal);
                } catch(CoreException ex) {
                    // The read-only settings and info properties throw
                    // ZalreNoSmtpclientException, while the certificate, CRL and OCSP list
                    // properties throw the general ZalreNoException.
                    throw new ZalreNoSmtpclientException(ex);
                }
            }
        }

        /// <summary>
        /// Returning false tells the designer never to serialize this property.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        private bool ShouldSerializeConnectionInfo()
        {
            return false;
        }
        #endregion
        #region ExternalCrypto

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Description("Provides access to external signing and DC parameters.")]
        [Category("SMTPClient")]
        [ReadOnly(true)]
        public ExternalCrypto ExternalCrypto {
            get {
                try {
                    // Read-only here: callers change the returned wrapper rather than replacing
                    // the object. A new wrapper is created on every read.
                    CoreExternalCrypto retVal = obj.ad();
                    return retVal == null ? null : new ExternalCrypto(retVal);
                } catch(CoreException ex) {
                    throw new ZalreNoSmtpclientException(ex);
                }
            }
        }

        /// <summary>
        /// Keeps the designer from serializing this object, even though the property is marked
        /// Content and Browsable.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        private bool ShouldSerializeExternalCrypto()
        {
            return false;
        }
        #endregion
        #region KnownCertificates

        [Description("Additional certificates for chain validation.")]
        [Category("SMTPClient")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Browsable(false)]
        public CertificateList KnownCertificates {
            get {
                try {
                    // Same wrapping and null handling as the other certificate lists, using the
                    // core's o() getter and c(list) setter.
                    CoreCertificateList retVal = obj.o();
                    return retVal == null ? null : new CertificateList(retVal, false, 0);
                } catch(CoreException ex) {
                    throw new ZalreNoException(ex);
                }
            }
            set {
                try {
                    obj.c(value == null ? null : (CoreCertificateList)value.GetUnderlyingObject());
                } catch(CoreException ex) {
                    throw new ZalreNoException(ex);
                }
            }
        }
        #endregion
        #region KnownCRLs

        [Description("Additional CRLs for chain validation.")]
        [Browsable(false)]
        [Category("SMTPClient")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public CRLList KnownCRLs {
            get {
                try {
                    // Wraps the core CRL list with false and 0. The setter below passes a null
                    // value through as null and reaches the core's a() overload for CRL lists.
                    CoreCRLList retVal = obj.p();
                    return retVal == null ? null : new CRLList(retVal, false, 0);
                } catch(CoreException ex) {
                    throw new ZalreNoException(ex);
                }
            }
            set {
                try {
                    obj.a(value == null ? null : (CoreCRLList)value.GetUnderlyingObject());
                } catch(CoreException ex) {
                    throw new ZalreNoException(ex);
                }
            }
        }
        #endregion
        #region KnownOCSPs

        [Category("SMTPClient")]
        [Description("Additional OCSP responses for chain validation.")]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public OCSPResponseList KnownOCSPs {
            get {
                try {
                    // Wraps the core OCSP list with false and 0. The setter below uses the a()
                    // overload for OCSP lists, chosen by argument type.
                    CoreOCSPResponseList retVal = obj.q();
                    return retVal == null ? null : new OCSPResponseList(retVal, false, 0);
                } catch(CoreException ex) {
                    throw new ZalreNoException(ex);
                }
            }
            set {
                try {
                    obj.a(value == null ? null : (CoreOCSPResponseList)value.GetUnderlyingObject());
                } catch(CoreException ex) {
                    throw new ZalreNoException(ex);
                }
            }
        }
        #endregion

    #region Message

        [Category("SMTPClient")]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("Contains an e-mail message.")]
        public MailMessage Message {
            get {
                try {
                    // The message getter and setter throw ZalreNoSmtpclientException, unlike the
                    // certificate list properties. Each read wraps the core message in a new
                    // MailMessage.
                    CoreMailMessage retVal = obj.r();
                    return retVal == null ? null : new MailMessage(retVal);
                } catch(CoreException ex) {
                    throw new ZalreNoSmtpclientException(ex);
                }
            }
            set {
                try {
                    // Unwrap() supplies the core message object; a null value is passed to the
                    // core as null.
                    obj.a(value == null ? null : value.Unwrap());
                } catch(CoreException ex) {
                    throw new ZalreNoSmtpclientException(ex);
                }
            }
        }

        /// <summary>
        /// Calls the getter, so a core failure during designer serialization surfaces as
        /// ZalreNoSmtpclientException. The property is serialized only when the core has a message.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        private bool ShouldSerializeMessage() {
            return Message != null;
        }
        #endregion
        #region Proxy

        [Category("SMTPClient")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Description("The proxy server settings.")]
        [Browsable(true)]
        [ReadOnly(true)]
        public ProxySettings Proxy {
            get {
                try {
                    // Get-only: the proxy configuration is changed through the returned wrapper,
                    // which is rebuilt on every read.
                    CoreProxySettings retVal = obj.t();
                    return retVal == null ? null : new ProxySettings(retVal);
                } catch(CoreException ex) {
                    throw new ZalreNoSmtpclientException(ex);
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        private bool ShouldSerializeProxy()
        {
            return false;
        }
        #endregion
        #region ServerChain

        [Browsable(false)]
        [Category("SMTPClient")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Description("The TLS server's certificate chain.")]
        public CertificateList ServerChain {
            get {
                try {
                    // The only certificate list here built with true as its second argument. The
                    // property is get-only, and the core's list is exposed through u().
                    CoreCertificateList retVal = obj.u();
                    return retVal == null ? null : new CertificateList(retVal, true, 0);
                } catch(CoreException ex) {
                    throw new ZalreNoException(ex);
                }
            }
        }
        #endregion

    #region ServerInfo

        [Category("SMTPClient")]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("Encapsulates information about the server.")]
        [ReadOnly(true)]
        public SMTPServerInfo ServerInfo {
            get {
                try {
                    // Read-only server details come from the core's v() getter and are wrapped
                    // anew on each access.
                    CoreSMTPServerInfo retVal = obj.v();
                    return retVal == null ? null : new SMTPServerInfo(retVal);
                } catch(CoreException ex) {
                    throw new ZalreNoSmtpclientException(ex);
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        private bool ShouldSerializeServerInfo()
        {
            return false;
        }
        #endregion

    #region SocketSettings

        [Browsable(true)]
        [Description("Manages network connection settings.")]
        [Category("SMTPClient")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [ReadOnly(true)]
        public SocketSettings SocketSettings {
            get {
                try {
                    // Get-only, like Proxy and TLSSettings. A designer will not serialize it
                    // because ShouldSerializeSocketSettings returns false.
                    CoreSocketSettings retVal = obj.w();
                    return retVal == null ? null : new SocketSettings(retVal);
                } catch(CoreException ex) {
                    throw new ZalreNoSmtpclientException(ex);
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        private bool ShouldSerializeSocketSettings()
        {
            return false;
        }
        #endregion
        #region TLSSettings

        [Browsable(true)]
        [Description("Manages TLS layer settings.")]
        [ReadOnly(true)]
        [Category("SMTPClient")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public TLSSettings TLSSettings {
            get {
                try {
                    // Returns a new TLSSettings wrapper over the core's x() result on every read.
                    // A null result gives null.
                    CoreTLSSettings retVal = obj.x();
                    return retVal == null ? null : new TLSSettings(retVal);
                } catch(CoreException ex) {
                    throw new ZalreNoSmtpclientException(ex);
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        private bool ShouldSerializeTLSSettings()
        {
            return false;
        }
        #endregion
        #region TrustedCertificates

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Description("A list of trusted certificates for chain validation.")]
        [Category("SMTPClient")]
        public CertificateList TrustedCertificates {
            get {
                try {
                    // Uses the core's aa() getter and d(list) setter. Null handling is the same as
                    // for the other certificate lists.
                    CoreCertificateList retVal = obj.aa();
                    return retVal == null ? null : new CertificateList(retVal, false, 0);
                } catch(CoreException ex) {
                    throw new ZalreNoException(ex);
                }
            }
            set {
                try {
                    obj.d(value == null ? null : (CoreCertificateList)value.GetUnderlyingObject());
                } catch(CoreException ex) {
                    throw new ZalreNoException(ex);
                }
            }
        }
        #endregion

    #region Domain

        [Category("SMTPClient")]
        [Description("The sender host's domain name for HELO/EHLO.")]
        [DefaultValue("")]
        [Browsable(true)]
        public string Domain {
            get {
                try {
                    // Starts as "" because the constructor calls the same core b(string) overload
                    // that the setter uses.
                    return obj.n();
                } catch(CoreException ex) {
                    throw new ZalreNoSmtpclientException(ex);
                }
            }
            set {
                try {
                    obj.b(value);
                } catch(CoreException ex) {
                    throw new ZalreNoSmtpclientException(ex);
                }
            }
        }
        #endregion
        #region Password

        [DefaultValue("")]
        [Category("SMTPClient")]
        [Description("The authentication password.")]
        [Browsable(true)]
        public string Password {
            get {
                try {
                    // Read through s() and written through the c(string) overload, which the
                    // constructor also calls with "".
                    return obj.s();
                } catch(CoreException ex) {
                    throw new ZalreNoSmtpclientException(ex);
                }
            }
            set {
                try {
                    obj.c(value);
                } catch(CoreException ex) {
                    throw new ZalreNoSmtpclientException(ex);
                }
            }
        }
        #endregion
        #region Username

        [Category("SMTPClient")]
        [DefaultValue("")]
        [Description("The authentication username.")]
        [Browsable(true)]
        public string Username {
            get {
                try {
                    // Read through ab() and written through the d(string) overload, which the
                    // constructor also initializes with "".
                    return obj.ab();
                } catch(CoreException ex) {
                    throw new ZalreNoSmtpclientException(ex);
                }
            }
            set {
                try {
                    obj.d(value);
                } catch(CoreException ex) {
                    throw new ZalreNoSmtpclientException(ex);
                }
            }
        }
        #endregion
        // 
        // Methods
        // 
        public string Config(string configurationString) {
            // If the constructor left the flag false, the first call to any public method
            // registers `rtk`, possibly null, under 302 and this type, then sets the flag so later
            // calls skip this step. If registration throws, the flag stays false and the core is
            // not reached.
            if (!rtk_pass)
            {
                LicenseKeyRegistry.a((int)302, typeof(Smtpclient), rtk);
                rtk_pass = true;
            }
            // An exact, case-sensitive "NodeID" is answered by NodeIdProvider.a() without
            // consulting the core. Every other string goes to obj.bn.
            if(configurationString == "NodeID")
                return NodeIdProvider.a();
            try { return obj.bn(configurationString); } catch(CoreException ex) {
                throw new ZalreNoSmtpclientException(ex);
            }
        }

        /// <summary>
        /// The address and port go to the core unchanged. Any CoreException from the connection
        /// attempt is surfaced as ZalreNoSmtpclientException.
        /// </summary>
        public void Connect(string address, int port) {
            // Performs the same one-time registration as Config before any connection is
            // attempted.
            if (!rtk_pass)
            {
                LicenseKeyRegistry.a((int)302, typeof(Smtpclient), rtk);
                rtk_pass = true;
            }
            try { obj.b(address, port); } catch(CoreException ex) {
                throw new ZalreNoSmtpclientException(ex);
            }
        }

        /// <summary>
        /// Runs the one-time registration step and then the core's parameterless d(). A core
        /// failure is reported as ZalreNoSmtpclientException.
        /// </summary>
        public void Disconnect() {
            if (!rtk_pass)
            {
                LicenseKeyRegistry.a((int)302, typeof(Smtpclient), rtk);
                rtk_pass = true;
            }
            try { obj.d(); } catch(CoreException ex) {
                throw new ZalreNoSmtpclientException(ex);
            }
        }

        /// <summary>
        /// Passes the byte array to the core's a(byte[]) overload unchanged, after the one-time
        /// registration step.
        /// </summary>
        public void SendBytes(byte[] bytes) {
            if (!rtk_pass)
            {
                LicenseKeyRegistry.a((int)302, typeof(Smtpclient), rtk);
                rtk_pass = true;
            }
            try { obj.a(bytes); } catch(CoreException ex) {
                throw new ZalreNoSmtpclientException(ex);
            }
        }

        /// <summary>
        /// The string argument selects the core's a(string) overload. The file name is not checked
        /// here before it is handed over.
        /// </summary>
        public void SendFile(string filename) {
            if (!rtk_pass)
            {
                LicenseKeyRegistry.a((int)302, typeof(Smtpclient), rtk);
                rtk_pass = true;
            }
            try { obj.a(filename); } catch(CoreException ex) {
                throw new ZalreNoSmtpclientException(ex);
            }
        }

        /// <summary>
        /// Calls the core's parameterless e() with no data argument, after the one-time
        /// registration step.
        /// </summary>
        public void SendMessage() {
            if (!rtk_pass)
            {
                LicenseKeyRegistry.a((int)302, typeof(Smtpclient), rtk);
                rtk_pass = true;
            }
            try { obj.e(); } catch(CoreException ex) {
                throw new ZalreNoSmtpclientException(ex);
            }
        }

        /// <summary>
        /// The Stream selects the core's a(Stream) overload. The stream is passed as given, and
        /// this wrapper does not dispose it.
        /// </summary>
        public void SendStream(Stream stream) {
            if (!rtk_pass)
            {
                LicenseKeyRegistry.a((int)302, typeof(Smtpclient), rtk);
                rtk_pass = true;
            }
            try { obj.a(stream); } catch(CoreException ex) {
                throw new ZalreNoSmtpclientException(ex);
            }
        }
    }
}
