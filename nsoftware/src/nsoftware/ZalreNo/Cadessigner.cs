/*
 * Exposes CAdES signing as a component by forwarding every property and operation to a
 * CadesSignerCore kept in obj. The constructor creates that core with this instance and the
 * syncObj lock object, then loads default settings into it. The core can reach the public Fire
 * methods, which raise the matching events and route handler exceptions to OnError and to
 * ReportError. Core failures arrive as CoreException and are rethrown as ZalreNoException or
 * ZalreNoCadessignerException. License state lives in rtk and rtk_pass. The constructor settles it
 * when the environment is exempt or a key is supplied; otherwise each operation method validates
 * on its first call. Properties only store values in the core, and the operations run on that same
 * core, so the settings an operation sees are the ones assigned before it is called.
 */
namespace nsoftware.ZalreNo {
    using System;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.ComponentModel.Design.Serialization;
    using nsoftware.ZalreNo;
using Certificate = nsoftware.ZalreNo.Certificate;

    public class Cadessigner : IDisposable, ICadesSignerEventSink, ISupercore {

        /// <summary>
        /// Always returns null; GetHttpContext reaches it only when the static httpCtx is null.
        /// </summary>
        private static object GetHttpContextBase() {
            return null;
        }

        /// <summary>
        /// Prefers the static httpCtx and falls back to GetHttpContextBase. Any exception on the
        /// way is caught and turned into a null result, so callers never see an exception from
        /// here.
        /// </summary>
        private static object GetHttpContext() {
            try {
                return Cadessigner.httpCtx ?? Cadessigner.GetHttpContextBase();
            } catch { return null; }
        }

        /// <summary>
        /// Creates new instance of Cadessigner.
        /// </summary>
        public Cadessigner() : this(null, null) { }

        /// <summary>
        /// Creates new instance of Cadessigner.
        /// </summary>
        public Cadessigner(String rtk) : this(null, rtk) { }

        /// <summary>
        /// Designer-style constructor with no runtime key, so license validation waits for the
        /// first operation call unless the environment is exempt.
        /// </summary>
        public Cadessigner(IContainer container) : this(container, null) { }

        /// <summary>
        /// Every public constructor ends up here. License state is initialised first, then the core
        /// is built and given defaults, and only then is a runtime key checked, so the core
        /// settings are in place before any license check runs.
        /// </summary>
        public Cadessigner(IContainer container, String rtk)
        {
            // A null container skips the Add call, and construction otherwise continues the same
            // way.
            if (container != null)
                container.Add(this as IComponent);

            // Runs on every construction, before the core exists and before any SetKey call later
            // in this constructor.
            ZalreNo.RuntimeLicenseState.Init();
            try {
                // The core gets this same lock object. SyncRoot later reads the value back through
                // the core, not from this field.
                syncObj = new Object();
                // The core is given this instance, which is how it can reach the Fire methods
                // below and raise the public events. If this constructor throws a CoreException,
                // the catch below swallows it and obj stays null.
                obj = new ZalreNo.CadesSignerCore(this, syncObj);
                    // These starting values match the DefaultValue attributes on the properties,
                    // such as SHA256 for HashAlgorithm and false for OfflineMode. Designers
                    // compare a property with its DefaultValue to decide whether to persist it, so
                    // both sides must change together.
                    obj.SetClaimedSigningTime("");
                    obj.SetDataFile("");
                    obj.SetHashAlgorithm("SHA256");
                    obj.SetIgnoreChainValidationErrors(false);
                    obj.SetInputFile("");
                    obj.SetOfflineMode(false);
                    obj.SetOutputFile("");
                    obj.SetPolicyHash("");
                    obj.SetPolicyHashAlgorithm("SHA256");
                    obj.SetPolicyID("");
                    obj.SetPolicyURI("");
                    obj.SetProfile("");
                    // Stored as a plain int; RevocationCheck casts it to
                    // CadessignerRevocationChecks when read.
                    obj.SetRevocationCheck(1);
                    obj.SetSignatureIndex(0);
                    obj.SetTimestampServer("");
            } catch (ZalreNo.CoreException ) {}

            // In an exempt environment no key is validated and rtk is left as it was, so the
            // operation methods skip validation for this instance's whole life.
            if (ZalreNo.LicenseEnvironment.IsExempt()) {
                rtk_pass = true;
                return;
            }

            // When a key is given it is cached before Validate runs. If Validate throws, the
            // exception leaves the constructor and rtk_pass stays false. On success the key is
            // also published to RuntimeLicenseState. With a null key nothing happens here, and
            // validation is left to the operation methods.
            if (rtk != null) {
                this.rtk = rtk;
                    // 281 is the same constant passed to every Validate and GetRuntimeKey call in
                    // this class.
                    ZalreNo.LicenseValidator.Validate(281, typeof(Cadessigner), rtk);
                rtk_pass = true;
                ZalreNo.RuntimeLicenseState.SetKey(rtk);
                return;
            }
        }

        /// <summary>
        /// Disposes lob and clears it so a repeat call skips it, then disposes the core when one
        /// exists.
        /// </summary>
        private void MyDispose() {
            if (lob != null) {
                lob.Dispose();
                lob = null;
            }
                // obj can be null here because the constructor swallows a CoreException thrown
                // while creating the core.
                if (obj != null)
                    obj.Dispose();
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
                [DefaultValue("")]
        [Browsable(false)]
        [Description("Runtime license key (derived automatically from the development license).")]
        [Category("CAdESSigner")]
        public String RuntimeLicense {
            // A cached non-empty key is returned at once. Otherwise the getter asks
            // LicenseValidator for a key, ignores any exception, publishes a non-empty result and
            // returns it. A null result comes back as an empty string, so this getter never
            // returns null.
            get {
                if (rtk != null && rtk.Length > 0)
                    return rtk;
                try {
                    // Receives the ref output of GetRuntimeKey, which this getter never reads
                    // afterwards.
                    Int32 rtk_dummy = 0;
                    rtk = ZalreNo.LicenseValidator.GetRuntimeKey(281, typeof(Cadessigner), ref rtk_dummy);
                } catch (System.Exception) {}

                // An empty result is still cached in rtk but not published. Because the first
                // check needs a non-empty rtk, the next read asks the validator again.
                if (!String.IsNullOrEmpty(rtk))
                    ZalreNo.RuntimeLicenseState.SetKey(rtk);

                if (rtk != null)
                    return rtk;
                return "";
            }
            // There are three cases. "-" clears the cached key and publishes an empty one. Any
            // other non-empty string is cached and published. Null or empty is ignored, so setting
            // "" after "k1" keeps "k1". None of these cases changes rtk_pass, so a new key is not
            // validated here.
            set {
                if (value == "-") {
                    rtk = null;
                    ZalreNo.RuntimeLicenseState.SetKey("");
                    return;
                }

                if (value != null && value.Length > 0) {
                    rtk = value;
                    ZalreNo.RuntimeLicenseState.SetKey(rtk);
                }
            }
        }

        private static readonly object licenseManagerLock = new object();

        /// <summary>
        /// Only the disposing path releases anything; with disposing false this method does
        /// nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            if (disposing) {
                MyDispose();
            }
        }

        /// <summary>
        /// Runs the disposing path and tells the garbage collector not to finalize this instance.
        /// </summary>
        public void Dispose() {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Each event below is raised only through its matching Fire method further down.
        /// </summary>
        public delegate void OnSupercoreInterceptHandler(object sender, CadessignerSupercoreInterceptEventArgs e);
        [Description("Allows to work with underlying SBB component.")]
        public event OnSupercoreInterceptHandler OnSupercoreIntercept;

        public delegate void OnErrorHandler(object sender, CadessignerErrorEventArgs e);
        [Description("Information about errors during CAdES signing.")]
        public event OnErrorHandler OnError;

        public delegate void OnExternalSignHandler(object sender, CadessignerExternalSignEventArgs e);
        [Description("Handles remote or external signing initiated by the SignExternal method or other source.")]
        public event OnExternalSignHandler OnExternalSign;

        public delegate void OnNotificationHandler(object sender, CadessignerNotificationEventArgs e);
        [Description("This event notifies the application about an underlying control flow event.")]
        public event OnNotificationHandler OnNotification;

        public delegate void OnTLSCertValidateHandler(object sender, CadessignerTLSCertValidateEventArgs e);
        [Description("This event is fired upon receipt of the TLS server's certificate, allowing the user to control its acceptance.")]
        public event OnTLSCertValidateHandler OnTLSCertValidate;

        /// <summary>Gets or sets an object that can be used to synchronize access to this component.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("Gets or sets an object that can be used to synchronize access to this component.")]
                [Browsable(false)]
            public Object SyncRoot {
            // The getter returns whatever the core holds. The setter reaches the core through a
            // ComponentCore cast and leaves the syncObj field unchanged.
            get { return obj.GetSyncRoot(); }
            set { ((ComponentCore) obj).SetSyncRoot(value); }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void FireSupercoreIntercept(int opId, String id, Object sbbObj) {
            if (OnSupercoreIntercept != null) {
                CadessignerSupercoreInterceptEventArgs e = new CadessignerSupercoreInterceptEventArgs();
                // Each args object takes the core's current charset, read at the moment the event
                // fires.
                e.Charset = obj.GetCharset();
                e._opId = opId;
                e._id = id;
                e._obj = sbbObj;
                try {
                    this.OnSupercoreIntercept(this, e);
                } catch (System.Exception oe) {
                ZalreNo.CoreException ose = new ZalreNo.CoreException(oe, -1, "An unhandled error occurred in the SupercoreIntercept event handler: " + oe.Message);
                    if (OnError != null) {
                        CadessignerErrorEventArgs e1 = new CadessignerErrorEventArgs();
                        e1._ErrorCode = ose.GetCode();
                        e1._Description = ose.GetDescription();
                        this.OnError(this, e1);
                    }
                ((ComponentCore) obj).ReportError(ose);
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void FireError(int errorCode, String description) {
            if (OnError != null) {
                CadessignerErrorEventArgs e = new CadessignerErrorEventArgs();
                e.Charset = obj.GetCharset();
                e._ErrorCode = errorCode;
                e._Description = description;
                try {
                    this.OnError(this, e);
                } catch (System.Exception oe) {
                ZalreNo.CoreException ose = new ZalreNo.CoreException(oe, -1, "An unhandled error occurred in the Error event handler: " + oe.Message);
                ((ComponentCore) obj).ReportError(ose);
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void FireExternalSign(String operationId, String hashAlgorithm, String pars, String data, String[] signedData) {
            if (OnExternalSign != null) {
                CadessignerExternalSignEventArgs e = new CadessignerExternalSignEventArgs();
                e.Charset = obj.GetCharset();
                e._OperationId = operationId;
                e._HashAlgorithm = hashAlgorithm;
                e._Pars = pars;
                e._Data = data;
                // Only element 0 is used. A null array would throw a NullReferenceException here,
                // and an empty one an IndexOutOfRangeException, before any handler runs.
                e._SignedData = signedData[0];
                try {
                    this.OnExternalSign(this, e);
                } catch (System.Exception oe) {
                ZalreNo.CoreException ose = new ZalreNo.CoreException(oe, -1, "An unhandled error occurred in the ExternalSign event handler: " + oe.Message);
                    if (OnError != null) {
                        CadessignerErrorEventArgs e1 = new CadessignerErrorEventArgs();
                        e1._ErrorCode = ose.GetCode();
                        e1._Description = ose.GetDescription();
                        this.OnError(this, e1);
                    }
                ((ComponentCore) obj).ReportError(ose);
                }
                // Runs after the try/catch, so the write-back also happens when the handler threw.
                // A handler that sets SignedData and then fails still returns that value. It is
                // skipped only if the Error handler itself throws.
                signedData[0] = e._SignedData;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void FireNotification(String eventID, String eventParam) {
            if (OnNotification != null) {
                CadessignerNotificationEventArgs e = new CadessignerNotificationEventArgs();
                e.Charset = obj.GetCharset();
                e._EventID = eventID;
                e._EventParam = eventParam;
                try {
                    this.OnNotification(this, e);
                } catch (System.Exception oe) {
                ZalreNo.CoreException ose = new ZalreNo.CoreException(oe, -1, "An unhandled error occurred in the Notification event handler: " + oe.Message);
                    if (OnError != null) {
                        CadessignerErrorEventArgs e1 = new CadessignerErrorEventArgs();
                        e1._ErrorCode = ose.GetCode();
                        e1._Description = ose.GetDescription();
                        this.OnError(this, e1);
                    }
                ((ComponentCore) obj).ReportError(ose);
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void FireTLSCertValidate(String serverHostname, String serverIP, bool[] accept) {
            if (OnTLSCertValidate != null) {
                CadessignerTLSCertValidateEventArgs e = new CadessignerTLSCertValidateEventArgs();
                e.Charset = obj.GetCharset();
                e._ServerHostname = serverHostname;
                e._ServerIP = serverIP;
                e._Accept = accept[0];
                try {
                    this.OnTLSCertValidate(this, e);
                } catch (System.Exception oe) {
                ZalreNo.CoreException ose = new ZalreNo.CoreException(oe, -1, "An unhandled error occurred in the TLSCertValidate event handler: " + oe.Message);
                    if (OnError != null) {
                        CadessignerErrorEventArgs e1 = new CadessignerErrorEventArgs();
                        e1._ErrorCode = ose.GetCode();
                        e1._Description = ose.GetDescription();
                        this.OnError(this, e1);
                    }
                ((ComponentCore) obj).ReportError(ose);
                }
                // Like the write-back in FireExternalSign, this runs even when the handler threw
                // and the error was reported.
                accept[0] = e._Accept;
            }
        }

        [Category("CAdESSigner")]
                [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
                [Browsable(false)]
        [Description("The certificates that must be rejected as trust anchors.")]
        public CertificateList BlockedCertificates {
            // Every read builds a new CertificateList around the core's current list, and a null
            // core list yields null. Core failures surface as the base ZalreNoException.
            get {
                try {
                ZalreNo.CoreCertificateList sbbret = obj.GetBlockedCertificates();
                    return sbbret == null ? null : new CertificateList(sbbret, false, 0);
                } catch (ZalreNo.CoreException se) {
                    ZalreNoException e = new ZalreNoException(se);
                    throw e;
                }
            }
            // Hands the core the object returned by GetUnderlyingObject, or null when value is
            // null.
            set {
                try {
                    obj.SetBlockedCertificates(value == null ? null : (ZalreNo.CoreCertificateList) value.GetUnderlyingObject());
                } catch (ZalreNo.CoreException se) {
                    ZalreNoException e = new ZalreNoException(se);
                    throw e;
                }
            }
        }

        [Category("CAdESSigner")]
                [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
                [ReadOnly(true)]
                [Browsable(true)]
        [Description("Provides access to external signing and DC parameters.")]
        public ExternalCrypto ExternalCrypto {
            // A new ExternalCrypto wrapper is created on each read around whatever object the core
            // returns.
            get {
                try {
                ZalreNo.CoreExternalCrypto sbbret = obj.GetExternalCrypto();
                    return sbbret == null ? null : new ExternalCrypto(sbbret);
                } catch (ZalreNo.CoreException se) {
                    // Read-only settings objects such as ExternalCrypto, Proxy, SocketSettings and
                    // TLSSettings wrap failures as ZalreNoCadessignerException. Most list
                    // properties use the base ZalreNoException.
                    ZalreNoException e = new ZalreNoCadessignerException(se);
                    throw e;
                }
            }
        }

        /// <summary>
        /// Designers find this ShouldSerialize method by naming convention. Returning false keeps
        /// ExternalCrypto out of generated code even though its visibility is Content.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        private bool ShouldSerializeExternalCrypto() {
            return false;
        }

        [Category("CAdESSigner")]
                [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
                [Browsable(false)]
        [Description("Additional certificates for chain validation.")]
        public CertificateList KnownCertificates {
            // Same shape as BlockedCertificates: a new wrapper on each read, null passed through,
            // and core failures rethrown as ZalreNoException.
            get {
                try {
                ZalreNo.CoreCertificateList sbbret = obj.GetKnownCertificates();
                    return sbbret == null ? null : new CertificateList(sbbret, false, 0);
                } catch (ZalreNo.CoreException se) {
                    ZalreNoException e = new ZalreNoException(se);
                    throw e;
                }
            }
            // Unwraps the list for the core, or passes null when no list is given.
            set {
                try {
                    obj.SetKnownCertificates(value == null ? null : (ZalreNo.CoreCertificateList) value.GetUnderlyingObject());
                } catch (ZalreNo.CoreException se) {
                    ZalreNoException e = new ZalreNoException(se);
                    throw e;
                }
            }
        }

        [Category("CAdESSigner")]
                [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
                [Browsable(false)]
        [Description("Additional CRLs for chain validation.")]
        public CRLList KnownCRLs {
            // Wraps the core's CRL list in a new CRLList on each read; a null core list gives
            // null.
            get {
                try {
                ZalreNo.CoreCRLList sbbret = obj.GetKnownCRLs();
                    return sbbret == null ? null : new CRLList(sbbret, false, 0);
                } catch (ZalreNo.CoreException se) {
                    ZalreNoException e = new ZalreNoException(se);
                    throw e;
                }
            }
            // Unlike the BlockedCertificates and KnownCertificates setters, this call is made
            // through a ChainValidatingCore cast of obj.
            set {
                try {
                    ((ChainValidatingCore) obj).SetKnownCRLs(value == null ? null : (ZalreNo.CoreCRLList) value.GetUnderlyingObject());
                } catch (ZalreNo.CoreException se) {
                    ZalreNoException e = new ZalreNoException(se);
                    throw e;
                }
            }
        }

        [Category("CAdESSigner")]
                [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
                [Browsable(false)]
        [Description("Additional OCSP responses for chain validation.")]
        public OCSPResponseList KnownOCSPs {
            // Wraps the core's OCSP response list in a new OCSPResponseList on each read; a null
            // core list gives null.
            get {
                try {
                ZalreNo.CoreOCSPResponseList sbbret = obj.GetKnownOCSPs();
                    return sbbret == null ? null : new OCSPResponseList(sbbret, false, 0);
                } catch (ZalreNo.CoreException se) {
                    ZalreNoException e = new ZalreNoException(se);
                    throw e;
                }
            }
            // Like the KnownCRLs setter, this goes through a ChainValidatingCore cast and passes
            // null through unchanged.
            set {
                try {
                    ((ChainValidatingCore) obj).SetKnownOCSPs(value == null ? null : (ZalreNo.CoreOCSPResponseList) value.GetUnderlyingObject());
                } catch (ZalreNo.CoreException se) {
                    ZalreNoException e = new ZalreNoException(se);
                    throw e;
                }
            }
        }

        [Category("CAdESSigner")]
                [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
                [ReadOnly(true)]
                [Browsable(true)]
        [Description("The proxy server settings.")]
        public ProxySettings Proxy {
            // Read-only, with a fresh ProxySettings wrapper on each read. Failures use
            // ZalreNoCadessignerException.
            get {
                try {
                ZalreNo.CoreProxySettings sbbret = obj.GetProxy();
                    return sbbret == null ? null : new ProxySettings(sbbret);
                } catch (ZalreNo.CoreException se) {
                    ZalreNoException e = new ZalreNoCadessignerException(se);
                    throw e;
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        private bool ShouldSerializeProxy() {
            return false;
        }

        [Category("CAdESSigner")]
                [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
                [Browsable(false)]
        [Description("Custom signature attributes to be covered by the electronic signature.")]
        public SignatureAttributeList SignedAttributes {
            // No setter exists, so the list object cannot be replaced from here. Only the wrapper
            // this getter returns can be reached.
            get {
                try {
                ZalreNo.CoreSignatureAttributeList sbbret = obj.GetSignedAttributes();
                    return sbbret == null ? null : new SignatureAttributeList(sbbret, false, 0);
                } catch (ZalreNo.CoreException se) {
                    ZalreNoException e = new ZalreNoException(se);
                    throw e;
                }
            }
        }

        [Category("CAdESSigner")]
                [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
                [Browsable(false)]
        [Description("The certificate to be used for signing.")]
        public Certificate SigningCertificate {
            // Unlike the certificate lists, a failure here surfaces as
            // ZalreNoCadessignerException.
            get {
                try {
                ZalreNo.CoreCertificate sbbret = obj.GetSigningCertificate();
                    return sbbret == null ? null : new Certificate(sbbret);
                } catch (ZalreNo.CoreException se) {
                    ZalreNoException e = new ZalreNoCadessignerException(se);
                    throw e;
                }
            }
            set {
                try {
                    // Unwrap gives the core the certificate object held by the wrapper, and a null
                    // value clears the core's signing certificate.
                    obj.SetSigningCertificate(value == null ? null : ((Certificate) value).Unwrap());
                } catch (ZalreNo.CoreException se) {
                    ZalreNoException e = new ZalreNoCadessignerException(se);
                    throw e;
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        private bool ShouldSerializeSigningCertificate() {
            return SigningCertificate != null;
        }

        [Category("CAdESSigner")]
                [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
                [Browsable(false)]
        [Description("The signing certificate chain.")]
        public CertificateList SigningChain {
            // A fresh CertificateList wrapper on each read; a null core chain gives null.
            get {
                try {
                ZalreNo.CoreCertificateList sbbret = obj.GetSigningChain();
                    return sbbret == null ? null : new CertificateList(sbbret, false, 0);
                } catch (ZalreNo.CoreException se) {
                    ZalreNoException e = new ZalreNoException(se);
                    throw e;
                }
            }
            // Passes the underlying core list or null, and rethrows core failures as
            // ZalreNoException.
            set {
                try {
                    obj.SetSigningChain(value == null ? null : (ZalreNo.CoreCertificateList) value.GetUnderlyingObject());
                } catch (ZalreNo.CoreException se) {
                    ZalreNoException e = new ZalreNoException(se);
                    throw e;
                }
            }
        }

        [Category("CAdESSigner")]
                [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
                [ReadOnly(true)]
                [Browsable(true)]
        [Description("Manages network connection settings.")]
        public SocketSettings SocketSettings {
            // Read-only, with a new SocketSettings wrapper on each read.
            get {
                try {
                ZalreNo.CoreSocketSettings sbbret = obj.GetSocketSettings();
                    return sbbret == null ? null : new SocketSettings(sbbret);
                } catch (ZalreNo.CoreException se) {
                    ZalreNoException e = new ZalreNoCadessignerException(se);
                    throw e;
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        private bool ShouldSerializeSocketSettings() {
            return false;
        }

        [Category("CAdESSigner")]
                [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
                [Browsable(false)]
        [Description("The TLS client certificate chain.")]
        public CertificateList TLSClientChain {
            // Same wrapping as SigningChain, with a new list object on every read.
            get {
                try {
                ZalreNo.CoreCertificateList sbbret = obj.GetTLSClientChain();
                    return sbbret == null ? null : new CertificateList(sbbret, false, 0);
                } catch (ZalreNo.CoreException se) {
                    ZalreNoException e = new ZalreNoException(se);
                    throw e;
                }
            }
            // Passes the underlying list or null to the core.
            set {
                try {
                    obj.SetTLSClientChain(value == null ? null : (ZalreNo.CoreCertificateList) value.GetUnderlyingObject());
                } catch (ZalreNo.CoreException se) {
                    ZalreNoException e = new ZalreNoException(se);
                    throw e;
                }
            }
        }

        [Category("CAdESSigner")]
                [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
                [Browsable(false)]
        [Description("The TLS server's certificate chain.")]
        public CertificateList TLSServerChain {
            // Getter only, and the only list in this class built with true as the second
            // CertificateList argument.
            get {
                try {
                ZalreNo.CoreCertificateList sbbret = obj.GetTLSServerChain();
                    return sbbret == null ? null : new CertificateList(sbbret, true, 0);
                } catch (ZalreNo.CoreException se) {
                    ZalreNoException e = new ZalreNoException(se);
                    throw e;
                }
            }
        }

        [Category("CAdESSigner")]
                [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
                [ReadOnly(true)]
                [Browsable(true)]
        [Description("Manages TLS layer settings.")]
        public TLSSettings TLSSettings {
            // Read-only, with a new TLSSettings wrapper on each read.
            get {
                try {
                ZalreNo.CoreTLSSettings sbbret = obj.GetTLSSettings();
                    return sbbret == null ? null : new TLSSettings(sbbret);
                } catch (ZalreNo.CoreException se) {
                    ZalreNoException e = new ZalreNoCadessignerException(se);
                    throw e;
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        private bool ShouldSerializeTLSSettings() {
            return false;
        }

        [Category("CAdESSigner")]
                [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
                [Browsable(false)]
        [Description("A list of trusted certificates for chain validation.")]
        public CertificateList TrustedCertificates {
            // A new CertificateList wrapper on each read; a null core list gives null.
            get {
                try {
                ZalreNo.CoreCertificateList sbbret = obj.GetTrustedCertificates();
                    return sbbret == null ? null : new CertificateList(sbbret, false, 0);
                } catch (ZalreNo.CoreException se) {
                    ZalreNoException e = new ZalreNoException(se);
                    throw e;
                }
            }
            // Like KnownCRLs and KnownOCSPs, this setter reaches the core through a
            // ChainValidatingCore cast.
            set {
                try {
                    ((ChainValidatingCore) obj).SetTrustedCertificates(value == null ? null : (ZalreNo.CoreCertificateList) value.GetUnderlyingObject());
                } catch (ZalreNo.CoreException se) {
                    ZalreNoException e = new ZalreNoException(se);
                    throw e;
                }
            }
        }

        [Category("CAdESSigner")]
                [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
                [Browsable(false)]
        [Description("Custom unsigned attributes to be included in the electronic signature.")]
        public SignatureAttributeList UnsignedAttributes {
            // Getter only, like SignedAttributes, so the list cannot be replaced through this
            // class.
            get {
                try {
                ZalreNo.CoreSignatureAttributeList sbbret = obj.GetUnsignedAttributes();
                    return sbbret == null ? null : new SignatureAttributeList(sbbret, false, 0);
                } catch (ZalreNo.CoreException se) {
                    ZalreNoException e = new ZalreNoException(se);
                    throw e;
                }
            }
        }

        [Category("CAdESSigner")]
                [DefaultValue(0)]
                [ReadOnly(true)]
                [Browsable(false)]
                [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("The details of a certificate chain validation outcome.")]
        public int ChainValidationDetails {
            // Returns the core's raw int unchanged; no decoding happens here.
            get {
                try {
                return obj.GetChainValidationDetails();
                } catch (ZalreNo.CoreException se) {
                    ZalreNoException e = new ZalreNoCadessignerException(se);
                    throw e;
                }
            }
        }

        [Category("CAdESSigner")]
                [DefaultValue(CadessignerChainValidationResults.cvtValid)]
                [ReadOnly(true)]
                [Browsable(false)]
                [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("The general outcome of a certificate chain validation routine. Use ChainValidationDetails to get information about the reasons that contributed to the validation result.")]
        public CadessignerChainValidationResults ChainValidationResult {
            // The core's int is cast straight to CadessignerChainValidationResults. An int that
            // matches no member is still returned, as an unnamed enum value.
            get {
                try {
                return (CadessignerChainValidationResults) obj.GetChainValidationResult();
                } catch (ZalreNo.CoreException se) {
                    ZalreNoException e = new ZalreNoCadessignerException(se);
                    throw e;
                }
            }
        }

        [Category("CAdESSigner")]
                [Browsable(true)]
                [DefaultValue("")]
        [Description("The signing time from the signer's computer.")]
        public String ClaimedSigningTime {
            // Starts as "" because the constructor sets it; values are passed to the core as
            // given.
            get {
                try {
                return obj.GetClaimedSigningTime();
                } catch (ZalreNo.CoreException se) {
                    ZalreNoException e = new ZalreNoCadessignerException(se);
                    throw e;
                }
            }
            set {
                try {
                    // No format check happens here; the core decides what to accept and reports
                    // failures as CoreException.
                    obj.SetClaimedSigningTime(value);
                } catch (ZalreNo.CoreException se) {
                    ZalreNoException e = new ZalreNoCadessignerException(se);
                    throw e;
                }
            }
        }

        [Category("CAdESSigner")]
                [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
                [Browsable(false)]
        [Description("A byte array containing the external data source.")]
        public byte[] DataBytes {
            get {
                try {
                return obj.GetDataBytes();
                } catch (ZalreNo.CoreException se) {
                    ZalreNoException e = new ZalreNoCadessignerException(se);
                    throw e;
                }
            }
            set {
                try {
                    // Cloning means later edits to the caller's array do not reach the core. Null
                    // is passed through as null.
                    obj.SetDataBytes(value == null ? null : (byte[]) value.Clone());
                } catch (ZalreNo.CoreException se) {
                    ZalreNoException e = new ZalreNoCadessignerException(se);
                    throw e;
                }
            }
        }

        [Category("CAdESSigner")]
                [Browsable(true)]
                [DefaultValue("")]
        [Description("A path to a file containing an external data source.")]
        public String DataFile {
            // Starts as "" from the constructor; the path is passed through without checks here.
            get {
                try {
                return obj.GetDataFile();
                } catch (ZalreNo.CoreException se) {
                    ZalreNoException e = new ZalreNoCadessignerException(se);
                    throw e;
                }
            }
            set {
                try {
                    obj.SetDataFile(value);
                } catch (ZalreNo.CoreException se) {
                    ZalreNoException e = new ZalreNoCadessignerException(se);
                    throw e;
                }
            }
        }

        [Category("CAdESSigner")]
                [DefaultValue(null)]
                [Browsable(false)]
                [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("A stream containing an external data source.")]
        public System.IO.Stream DataStream {
            // The stream object itself is exchanged with the core. This wrapper neither opens,
            // copies nor disposes it.
            get {
                try {
                return obj.GetDataStream();
                } catch (ZalreNo.CoreException se) {
                    ZalreNoException e = new ZalreNoCadessignerException(se);
                    throw e;
                }
            }
            set {
                try {
                    obj.SetDataStream(value);
                } catch (ZalreNo.CoreException se) {
                    ZalreNoException e = new ZalreNoCadessignerException(se);
                    throw e;
                }
            }
        }

        [Category("CAdESSigner")]
                [Browsable(true)]
                [DefaultValue("SHA256")]
        [Description("Specifies the hash algorithm to be used.")]
        public String HashAlgorithm {
            // Defaults to SHA256 from the constructor. Any string is forwarded, and rejections
            // come back as ZalreNoCadessignerException.
            get {
                try {
                return obj.GetHashAlgorithm();
                } catch (ZalreNo.CoreException se) {
                    ZalreNoException e = new ZalreNoCadessignerException(se);
                    throw e;
                }
            }
            set {
                try {
                    obj.SetHashAlgorithm(value);
                } catch (ZalreNo.CoreException se) {
                    ZalreNoException e = new ZalreNoCadessignerException(se);
                    throw e;
                }
            }
        }

        [Category("CAdESSigner")]
                [Browsable(true)]
                [DefaultValue(false)]
        [Description("Makes the component tolerant to chain validation errors.")]
        public bool IgnoreChainValidationErrors {
            // Starts false from the constructor; it only stores the flag in the core.
            get {
                try {
                return obj.GetIgnoreChainValidationErrors();
                } catch (ZalreNo.CoreException se) {
                    ZalreNoException e = new ZalreNoCadessignerException(se);
                    throw e;
                }
            }
            set {
                try {
                    obj.SetIgnoreChainValidationErrors(value);
                } catch (ZalreNo.CoreException se) {
                    ZalreNoException e = new ZalreNoCadessignerException(se);
                    throw e;
                }
            }
        }

        [Category("CAdESSigner")]
                [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
                [Browsable(false)]
        [Description("Use this property to pass the input to component in the byte array form.")]
        public byte[] InputBytes {
            get {
                try {
                return obj.GetInputBytes();
                } catch (ZalreNo.CoreException se) {
                    ZalreNoException e = new ZalreNoCadessignerException(se);
                    throw e;
                }
            }
            set {
                try {
                    // Cloned for the same reason as DataBytes, so the caller's later changes to
                    // its array do not affect the input.
                    obj.SetInputBytes(value == null ? null : (byte[]) value.Clone());
                } catch (ZalreNo.CoreException se) {
                    ZalreNoException e = new ZalreNoCadessignerException(se);
                    throw e;
                }
            }
        }

        [Category("CAdESSigner")]
                [Browsable(true)]
                [DefaultValue("")]
        [Description("A path to a file containing the data to be signed or updated.")]
        public String InputFile {
            // Starts as "" from the constructor; the path is forwarded unchanged.
            get {
                try {
                return obj.GetInputFile();
                } catch (ZalreNo.CoreException se) {
                    ZalreNoException e = new ZalreNoCadessignerException(se);
                    throw e;
                }
            }
            set {
                try {
                    obj.SetInputFile(value);
                } catch (ZalreNo.CoreException se) {
                    ZalreNoException e = new ZalreNoCadessignerException(se);
                    throw e;
                }
            }
        }

        [Category("CAdESSigner")]
                [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
                [Browsable(false)]
                [DefaultValue(null)]
        [Description("A stream containing the data to be signed.")]
        public System.IO.Stream InputStream {
            // The stream is handed to the core as is; this class never closes it.
            get {
                try {
                return obj.GetInputStream();
                } catch (ZalreNo.CoreException se) {
                    ZalreNoException e = new ZalreNoCadessignerException(se);
                    throw e;
                }
            }
            set {
                try {
                    obj.SetInputStream(value);
                } catch (ZalreNo.CoreException se) {
                    ZalreNoException e = new ZalreNoCadessignerException(se);
                    throw e;
                }
            }
        }

        [Category("CAdESSigner")]
                [Browsable(true)]
                [DefaultValue(false)]
        [Description("Switches the component to the offline mode.")]
        public bool OfflineMode {
            // Starts false from the constructor; the flag is forwarded without further action
            // here.
            get {
                try {
                return obj.GetOfflineMode();
                } catch (ZalreNo.CoreException se) {
                    ZalreNoException e = new ZalreNoCadessignerException(se);
                    throw e;
                }
            }
            set {
                try {
                    obj.SetOfflineMode(value);
                } catch (ZalreNo.CoreException se) {
                    ZalreNoException e = new ZalreNoCadessignerException(se);
                    throw e;
                }
            }
        }

        [Category("CAdESSigner")]
                [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
                [ReadOnly(true)]
                [Browsable(false)]
        [Description("Use this property to read the output the component object has produced.")]
        public byte[] OutputBytes {
            // Getter only; the result comes directly from the core.
            get {
                try {
                return obj.GetOutputBytes();
                } catch (ZalreNo.CoreException se) {
                    ZalreNoException e = new ZalreNoCadessignerException(se);
                    throw e;
                }
            }
        }

        [Category("CAdESSigner")]
                [Browsable(true)]
                [DefaultValue("")]
        [Description("A file where the signed data is to be saved.")]
        public String OutputFile {
            // Starts as "" from the constructor; the path is forwarded unchanged.
            get {
                try {
                return obj.GetOutputFile();
                } catch (ZalreNo.CoreException se) {
                    ZalreNoException e = new ZalreNoCadessignerException(se);
                    throw e;
                }
            }
            set {
                try {
                    obj.SetOutputFile(value);
                } catch (ZalreNo.CoreException se) {
                    ZalreNoException e = new ZalreNoCadessignerException(se);
                    throw e;
                }
            }
        }

        [Category("CAdESSigner")]
                [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
                [Browsable(false)]
                [DefaultValue(null)]
        [Description("A stream where the signed data is to be written to.")]
        public System.IO.Stream OutputStream {
            // Like InputStream, the stream object is passed through and not managed by this class.
            get {
                try {
                return obj.GetOutputStream();
                } catch (ZalreNo.CoreException se) {
                    ZalreNoException e = new ZalreNoCadessignerException(se);
                    throw e;
                }
            }
            set {
                try {
                    obj.SetOutputStream(value);
                } catch (ZalreNo.CoreException se) {
                    ZalreNoException e = new ZalreNoCadessignerException(se);
                    throw e;
                }
            }
        }

        [Category("CAdESSigner")]
                [Browsable(true)]
                [DefaultValue("")]
        [Description("The signature policy hash value.")]
        public String PolicyHash {
            // Starts as "" from the constructor; the value is stored in the core without parsing
            // here.
            get {
                try {
                return obj.GetPolicyHash();
                } catch (ZalreNo.CoreException se) {
                    ZalreNoException e = new ZalreNoCadessignerException(se);
                    throw e;
                }
            }
            set {
                try {
                    obj.SetPolicyHash(value);
                } catch (ZalreNo.CoreException se) {
                    ZalreNoException e = new ZalreNoCadessignerException(se);
                    throw e;
                }
            }
        }

        [Category("CAdESSigner")]
                [Browsable(true)]
                [DefaultValue("SHA256")]
        [Description("The algorithm that was used to calculate the signature policy hash.")]
        public String PolicyHashAlgorithm {
            // Defaults to SHA256 from the constructor, matching HashAlgorithm's starting value.
            get {
                try {
                return obj.GetPolicyHashAlgorithm();
                } catch (ZalreNo.CoreException se) {
                    ZalreNoException e = new ZalreNoCadessignerException(se);
                    throw e;
                }
            }
            set {
                try {
                    obj.SetPolicyHashAlgorithm(value);
                } catch (ZalreNo.CoreException se) {
                    ZalreNoException e = new ZalreNoCadessignerException(se);
                    throw e;
                }
            }
        }

        [Category("CAdESSigner")]
                [Browsable(true)]
                [DefaultValue("")]
        [Description("The policy ID to be included into the signature.")]
        public String PolicyID {
            // Starts as "" from the constructor and is forwarded unchanged.
            get {
                try {
                return obj.GetPolicyID();
                } catch (ZalreNo.CoreException se) {
                    ZalreNoException e = new ZalreNoCadessignerException(se);
                    throw e;
                }
            }
            set {
                try {
                    obj.SetPolicyID(value);
                } catch (ZalreNo.CoreException se) {
                    ZalreNoException e = new ZalreNoCadessignerException(se);
                    throw e;
                }
            }
        }

        [Category("CAdESSigner")]
                [Browsable(true)]
                [DefaultValue("")]
        [Description("The signature policy URI to be included in the signature.")]
        public String PolicyURI {
            // Starts as "" from the constructor and is forwarded unchanged.
            get {
                try {
                return obj.GetPolicyURI();
                } catch (ZalreNo.CoreException se) {
                    ZalreNoException e = new ZalreNoCadessignerException(se);
                    throw e;
                }
            }
            set {
                try {
                    obj.SetPolicyURI(value);
                } catch (ZalreNo.CoreException se) {
                    ZalreNoException e = new ZalreNoCadessignerException(se);
                    throw e;
                }
            }
        }

        [Category("CAdESSigner")]
                [Browsable(true)]
                [DefaultValue("")]
        [Description("Specifies a pre-defined profile to apply when creating the signature.")]
        public String Profile {
            // Starts as "" from the constructor; the name is checked only by the core, if at all.
            get {
                try {
                return obj.GetProfile();
                } catch (ZalreNo.CoreException se) {
                    ZalreNoException e = new ZalreNoCadessignerException(se);
                    throw e;
                }
            }
            set {
                try {
                    obj.SetProfile(value);
                } catch (ZalreNo.CoreException se) {
                    ZalreNoException e = new ZalreNoCadessignerException(se);
                    throw e;
                }
            }
        }

        [Category("CAdESSigner")]
                [Browsable(true)]
                [DefaultValue(CadessignerRevocationChecks.crcAuto)]
        [Description("Specifies the kind(s) of revocation check to perform.")]
        public CadessignerRevocationChecks RevocationCheck {
            // Cast both ways between the enum and int; the constructor stores 1 directly as an
            // int.
            get {
                try {
                return (CadessignerRevocationChecks) obj.GetRevocationCheck();
                } catch (ZalreNo.CoreException se) {
                    ZalreNoException e = new ZalreNoCadessignerException(se);
                    throw e;
                }
            }
            set {
                try {
                    obj.SetRevocationCheck((int) value);
                } catch (ZalreNo.CoreException se) {
                    ZalreNoException e = new ZalreNoCadessignerException(se);
                    throw e;
                }
            }
        }

        [Category("CAdESSigner")]
                [Browsable(true)]
                [DefaultValue(0)]
        [Description("The index of the signature to update.")]
        public int SignatureIndex {
            // Starts at 0 from the constructor. There is no range check here, so negative or large
            // values reach the core as given.
            get {
                try {
                return obj.GetSignatureIndex();
                } catch (ZalreNo.CoreException se) {
                    ZalreNoException e = new ZalreNoCadessignerException(se);
                    throw e;
                }
            }
            set {
                try {
                    obj.SetSignatureIndex(value);
                } catch (ZalreNo.CoreException se) {
                    ZalreNoException e = new ZalreNoCadessignerException(se);
                    throw e;
                }
            }
        }

        [Category("CAdESSigner")]
                [Browsable(true)]
                [DefaultValue("")]
        [Description("The address of the timestamping server.")]
        public String TimestampServer {
            // Starts as "" from the constructor; the address is forwarded unchanged.
            get {
                try {
                return obj.GetTimestampServer();
                } catch (ZalreNo.CoreException se) {
                    ZalreNoException e = new ZalreNoCadessignerException(se);
                    throw e;
                }
            }
            set {
                try {
                    obj.SetTimestampServer(value);
                } catch (ZalreNo.CoreException se) {
                    ZalreNoException e = new ZalreNoCadessignerException(se);
                    throw e;
                }
            }
        }

        [Category("CAdESSigner")]
                [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
                [Browsable(false)]
                [ReadOnly(true)]
                [DefaultValue("")]
        [Description("Contains the complete log of the certificate validation routine.")]
        public String ValidationLog {
            // Read-only text taken from the core on each read.
            get {
                try {
                return obj.GetValidationLog();
                } catch (ZalreNo.CoreException se) {
                    ZalreNoException e = new ZalreNoCadessignerException(se);
                    throw e;
                }
            }
        }

        /// <summary>
        /// Every operation method shares this shape: a one-time license check, then a single core
        /// call whose CoreException is rethrown as ZalreNoCadessignerException.
        /// </summary>
        public void Archive(bool baseline) {
            // rtk may still be null here when no key was supplied, and Validate receives it as is.
            // rtk_pass is set only when Validate returns normally, so a throwing Validate leaves
            // the next call to try again.
            if (!rtk_pass) {
                    ZalreNo.LicenseValidator.Validate(281, typeof(Cadessigner), rtk);
                rtk_pass = true;
            }
            try {
            obj.Archive(baseline);
            } catch (ZalreNo.CoreException se) {
                ZalreNoException e = new ZalreNoCadessignerException(se);
                throw e;
            }
        }

        public string Config(string configurationString) {
            // The license check runs before the NodeID shortcut, so even that query needs a
            // passing check.
            if (!rtk_pass) {
                    ZalreNo.LicenseValidator.Validate(281, typeof(Cadessigner), rtk);
                rtk_pass = true;
            }
                // An exact, case-sensitive match: "NodeID" is answered from NodeInfo without
                // reaching the core, while "nodeid" goes to obj.Config. The shortcut is outside
                // the try, so its exceptions are not rewrapped.
                if (configurationString == "NodeID")
                    return ZalreNo.NodeInfo.GetNodeId();
            try {
            return obj.Config(configurationString);
            } catch (ZalreNo.CoreException se) {
                ZalreNoException e = new ZalreNoCadessignerException(se);
                throw e;
            }
        }

        /// <summary>
        /// level and serialSignature are forwarded unchanged after the shared license check.
        /// </summary>
        public void Countersign(int level, bool serialSignature) {
            if (!rtk_pass) {
                    ZalreNo.LicenseValidator.Validate(281, typeof(Cadessigner), rtk);
                rtk_pass = true;
            }
            try {
            obj.Countersign(level, serialSignature);
            } catch (ZalreNo.CoreException se) {
                ZalreNoException e = new ZalreNoCadessignerException(se);
                throw e;
            }
        }

        /// <summary>
        /// Same guard and rewrapping as Countersign, with the arguments forwarded unchanged.
        /// </summary>
        public void CountersignExternal(int level, bool serialSignature) {
            if (!rtk_pass) {
                    ZalreNo.LicenseValidator.Validate(281, typeof(Cadessigner), rtk);
                rtk_pass = true;
            }
            try {
            obj.CountersignExternal(level, serialSignature);
            } catch (ZalreNo.CoreException se) {
                ZalreNoException e = new ZalreNoCadessignerException(se);
                throw e;
            }
        }

        /// <summary>
        /// Failures from the core come back as ZalreNoCadessignerException with the core
        /// error attached.
        /// </summary>
        public string ExtractAsyncData(string asyncReply) {
            // Uses the same one-time license guard as every other operation method.
            if (!rtk_pass) {
                    ZalreNo.LicenseValidator.Validate(281, typeof(Cadessigner), rtk);
                rtk_pass = true;
            }
            try {
            return obj.ExtractAsyncData(asyncReply);
            } catch (ZalreNo.CoreException se) {
                ZalreNoException e = new ZalreNoCadessignerException(se);
                throw e;
            }
        }

        /// <summary>
        /// level and detached are passed straight to the core; no range check is done here.
        /// </summary>
        public void Sign(int level, bool detached) {
            if (!rtk_pass) {
                    ZalreNo.LicenseValidator.Validate(281, typeof(Cadessigner), rtk);
                rtk_pass = true;
            }
            try {
            obj.Sign(level, detached);
            } catch (ZalreNo.CoreException se) {
                ZalreNoException e = new ZalreNoCadessignerException(se);
                throw e;
            }
        }

        /// <summary>
        /// Returns the core's result string unchanged; this class keeps no record of it between
        /// calls.
        /// </summary>
        public string SignAsyncBegin(int level, bool detached) {
            if (!rtk_pass) {
                    ZalreNo.LicenseValidator.Validate(281, typeof(Cadessigner), rtk);
                rtk_pass = true;
            }
            try {
            return obj.SignAsyncBegin(level, detached);
            } catch (ZalreNo.CoreException se) {
                ZalreNoException e = new ZalreNoCadessignerException(se);
                throw e;
            }
        }

        /// <summary>
        /// The reply string is forwarded unchanged after the license guard.
        /// </summary>
        public void SignAsyncEnd(string asyncReply) {
            if (!rtk_pass) {
                    ZalreNo.LicenseValidator.Validate(281, typeof(Cadessigner), rtk);
                rtk_pass = true;
            }
            try {
            obj.SignAsyncEnd(asyncReply);
            } catch (ZalreNo.CoreException se) {
                ZalreNoException e = new ZalreNoCadessignerException(se);
                throw e;
            }
        }

        /// <summary>
        /// Same guard and rewrapping as Sign, with the arguments forwarded unchanged.
        /// </summary>
        public void SignExternal(int level, bool detached) {
            if (!rtk_pass) {
                    ZalreNo.LicenseValidator.Validate(281, typeof(Cadessigner), rtk);
                rtk_pass = true;
            }
            try {
            obj.SignExternal(level, detached);
            } catch (ZalreNo.CoreException se) {
                ZalreNoException e = new ZalreNoCadessignerException(se);
                throw e;
            }
        }

        /// <summary>
        /// tspType is a raw int forwarded without checks.
        /// </summary>
        public void Timestamp(int tspType) {
            if (!rtk_pass) {
                    ZalreNo.LicenseValidator.Validate(281, typeof(Cadessigner), rtk);
                rtk_pass = true;
            }
            try {
            obj.Timestamp(tspType);
            } catch (ZalreNo.CoreException se) {
                ZalreNoException e = new ZalreNoCadessignerException(se);
                throw e;
            }
        }

        /// <summary>
        /// toLevel is forwarded unchanged after the license guard.
        /// </summary>
        public void Upgrade(int toLevel) {
            if (!rtk_pass) {
                    ZalreNo.LicenseValidator.Validate(281, typeof(Cadessigner), rtk);
                rtk_pass = true;
            }
            try {
            obj.Upgrade(toLevel);
            } catch (ZalreNo.CoreException se) {
                ZalreNoException e = new ZalreNoCadessignerException(se);
                throw e;
            }
        }

        /// <summary>
        /// Assigned once, in the constructor. It stays null if creating the core threw a
        /// CoreException.
        /// </summary>
        private CadesSignerCore obj;
        /// <summary>
        /// Lock object given to the core at construction; SyncRoot reads the core's value, not this
        /// field.
        /// </summary>
        private Object syncObj;
        /// <summary>
        /// Static, so shared by every instance; GetHttpContext prefers it over GetHttpContextBase.
        /// </summary>
        private static object httpCtx = null;
        /// <summary>
        /// Cached runtime key, written by the constructor and by both RuntimeLicense accessors, and
        /// passed to every Validate call in the operation methods.
        /// </summary>
        private String rtk;
        /// <summary>
        /// Once true, it is never reset in this class, so an instance needs only one successful
        /// validation.
        /// </summary>
        private bool rtk_pass;
        /// <summary>
        /// Disposed and cleared in MyDispose when it is non-null.
        /// </summary>
        private System.ComponentModel.License lob;
    }
}
