/*
 * Exposes an HTTP client as a designer-friendly component by forwarding every property and method
 * to one inner object (obj) created in the constructor. Before each call in the Methods region
 * forwards its arguments, it runs a one-time key step guarded by rtk_pass, using the key string
 * held in rtk. The inner object's sbx200m exceptions are rethrown as ZalreNoRestclientException,
 * or as ZalreNoException for the certificate, CRL, OCSP and header lists. Public Fire* methods
 * turn inner notifications into events: each builds an args object, calls the attached handler,
 * routes handler exceptions to OnError and then to the inner object, and copies any out values
 * back through one-element arrays. The constructor must finish first, since every other member
 * reaches obj, and Dispose releases obj at the end.
 */
namespace nsoftware.ZalreNo {
  using System;
  using System.IO;
  using System.ComponentModel;

  /// <summary>
  /// Almost all state lives in obj; the fields here only track the key string, whether the key step
  /// has run, and an optional License that disposal releases.
  /// </summary>
  public class Restclient: IDisposable, sbx200ej, sbx200br, sbx200o {
    /// <summary>
    /// Every property, method and Fire* Charset lookup goes through this field. MyDispose disposes
    /// it but does not null it, so members called after Dispose still reach the disposed object.
    /// </summary>
    private sbx200ek obj;
    /// <summary>
    /// Lock object created in the constructor and handed to the inner object there. SyncRoot reads
    /// and writes through the inner object rather than through this field.
    /// </summary>
    private object syncObj;
    /// <summary>
    /// Key string: null until a constructor argument, the RuntimeLicense setter or the
    /// RuntimeLicense getter supplies one. Assigning "-" to RuntimeLicense sets it back to null.
    /// </summary>
    private string rtk;
    /// <summary>
    /// Becomes true once the key step has run, or straight away in the constructor when sbx200q.a()
    /// returns true. Each method in the Methods region checks it, so the step runs on the first
    /// call only.
    /// </summary>
    private bool rtk_pass;
    /// <summary>
    /// Disposed and set to null by MyDispose when non-null.
    /// </summary>
    private License lob;
    private static readonly object licenseManagerLock = new object();

    private static object GetHttpContextBase() {
      return null;
    }

    /// <summary>
    /// Returns the static httpCtx when one is set, and otherwise falls back to GetHttpContextBase,
    /// which returns null. An exception on either path also yields null, so callers get null and
    /// never a throw.
    /// </summary>
    private static object GetHttpContext() {
      try {
        if (httpCtx != null) {
          return httpCtx;
        } else {
          return GetHttpContextBase();
        }
      } catch (Exception) {
        return null;
      }
    }

    /// <summary>
    /// Static, so it is shared by every instance and starts as null.
    /// </summary>
    private  static object httpCtx = null;

    /// <summary>
    /// The three short constructors all chain to the two-argument one, passing null for the
    /// container, the key, or both.
    /// </summary>
    public Restclient():this(null, null) {}

    public Restclient(string rtk):this(null, rtk) {}

    public Restclient(System.ComponentModel.IContainer container):this(container, null) {}

    public Restclient(System.ComponentModel.IContainer container, string rtk) {
      // Registering with a designer container lets the container track this instance and dispose
      // it along with its other components. A null container skips registration.
      if (container != null) {
        container.Add(this as IComponent);
      }
      // This static call runs before the inner object is created. The same class also receives the
      // key string whenever one becomes known.
      sbx200e.a();
      // An sbx200m thrown while creating or setting up the inner object is caught and ignored, so
      // construction itself does not fail on it.
      try {
        syncObj = new object();
        // The inner object receives both this instance and the lock object.
        this.obj = new sbx200ek(this, syncObj);
        obj.a(0);
        obj.b(false);
        obj.a(false);
      } catch (sbx200m e) {}

      // There are three outcomes here. If sbx200q.a() is true, rtk_pass is set with no key work.
      // If it is false and a key was given, the key is stored and passed to sbx200b.a and
      // sbx200e.a, then the flag is set. If it is false and no key was given, the flag stays
      // false, so the first method call runs the key step with rtk null.
      if (!sbx200q.a()) {
        if (rtk != null) {
          this.rtk = rtk;
          sbx200b.a(677, typeof(Restclient), rtk);
          rtk_pass = true;
          sbx200e.a(rtk);
          return;
        }
        return;
      } else {
        rtk_pass = true;
      }
    }

    /// <summary>
    /// Releases lob first and then obj. Because lob is nulled, a second call skips it, but obj is
    /// not nulled, so obj.Dispose runs again on a repeat call.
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
  
    [DefaultValue("")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [Category("RESTClient")]
    [Browsable(false)]
    [Description("Runtime license key (derived automatically from the development license).")]
    public string RuntimeLicense {
      // The cached key is returned only when it is non-empty. Otherwise it is fetched again from
      // sbx200b.a and any exception is ignored. For example, if the fetch returns "", rtk becomes
      // "", nothing reaches sbx200e.a and "" is returned; the next read sees length 0 and fetches
      // again. A fetched null also ends as "".
      get {
        if (this.rtk != null && this.rtk.Length > 0) {
          return rtk;
        }
        try {
          int ret_code = 0;
          rtk = sbx200b.a(677, typeof(Restclient), ref ret_code);
        } catch (System.Exception) {
        }
        // Only a non-empty fetched key is forwarded, so an empty result leaves sbx200e untouched.
        if (!string.IsNullOrEmpty(rtk)) {
          sbx200e.a(rtk);
        }
        if (rtk != null) {
          return rtk;
        }
        return "";
      }
      // The setter handles three cases. "-" clears rtk and forwards an empty string. A null or
      // empty value is ignored and keeps the earlier key. Any other value is stored and forwarded.
      // Setting a key does not reset rtk_pass, so if the key step already ran, later methods do
      // not repeat it with the new value.
      set { 
        if (value == "-") {
          rtk = null;
          sbx200e.a("");
        }
        else if (value != null && value.Length > 0) {
          rtk = value;
          sbx200e.a(rtk);
        }
      }
    }

    /// <summary>
    /// Only the disposing path releases anything; passing false does nothing. Subclasses overriding
    /// this need to call the base version to keep MyDispose running.
    /// </summary>
    protected virtual void Dispose(bool disposing) {
      if (disposing) {
        MyDispose();
      }
    }

    /// <summary>
    /// Calls Dispose(true) and then suppresses finalization for this instance.
    /// </summary>
    public void Dispose() {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Each event below is raised by its matching Fire* method. That method does no work at all,
    /// not even building the args, when no handler is attached.
    /// </summary>
    [Description("Allows to work with underlying SBB component.")]
    public event OnSupercoreInterceptHandler OnSupercoreIntercept;

    [Description("Fires when the server's TLS certificate has to be validated.")]
    public event OnCertificateValidateHandler OnCertificateValidate;

    [Description("Fired to report a received cookie.")]
    public event OnCookieHandler OnCookie;

    [Description("Marks the start of the incoming HTML document or file.")]
    public event OnDocumentBeginHandler OnDocumentBegin;

    [Description("Marks the successful receipt of the incoming HTML document or file.")]
    public event OnDocumentEndHandler OnDocumentEnd;

    [Description("Requests a portion of data to be uploaded from the application.")]
    public event OnDynamicDataNeededHandler OnDynamicDataNeeded;

    [Description("Information about errors during data delivery.")]
    public event OnErrorHandler OnError;

    [Description("Handles remote or external signing initiated by the SignExternal method or other source.")]
    public event OnExternalSignHandler OnExternalSign;

    [Description("Fires when the request headers have been formed and are about to be sent to the server.")]
    public event OnHeadersPreparedHandler OnHeadersPrepared;

    [Description("Fires when the HTTP response headers have just been received from the server.")]
    public event OnHeadersReceivedHandler OnHeadersReceived;

    [Description("This event notifies the application about an underlying control flow event.")]
    public event OnNotificationHandler OnNotification;

    [Description("Fires periodically during the data transfer.")]
    public event OnProgressHandler OnProgress;

    [Description("Fires when the server suggests a redirect.")]
    public event OnRedirectionHandler OnRedirection;

    #region Properties

    /// <summary>The certificates that must be rejected as trust anchors.</summary>
    [Category("RESTClient")]
    [Browsable(false)]
    [Description("The certificates that must be rejected as trust anchors.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public CertificateList BlockedCertificates {
      // Every read builds a new CertificateList wrapper around the list the inner object returns,
      // so two reads yield distinct wrapper objects. A null from the inner object becomes null.
      get {
        try {
          sbx200t v = (sbx200t) obj.ao();
          return (v == null ) ? null : new CertificateList(v, false, 0);
        } catch (sbx200m e) {
          throw new ZalreNoException(e);
        }
      }
      // The value is unwrapped with GetUnderlyingObject and cast to sbx200t, and null is passed
      // through as null. If the cast fails, it throws InvalidCastException, which the sbx200m
      // handler does not catch.
      set {
        try {
          obj.c(value == null ? null : (sbx200t)value.GetUnderlyingObject());
        } catch (sbx200m e) {
          throw new ZalreNoException(e);
        }
      }
    }

    /// <summary>The TLS client certificate chain.</summary>
    [Category("RESTClient")]
    [Browsable(false)]
    [Description("The TLS client certificate chain.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public CertificateList ClientChain {
      get {
        try {
          // The @ prefix lets the C# keyword as serve as a method name on the inner object.
          sbx200t v = (sbx200t) obj.@as();
          return (v == null ) ? null : new CertificateList(v, false, 0);
        } catch (sbx200m e) {
          throw new ZalreNoException(e);
        }
      }
      // The chain is passed to obj.d, while BlockedCertificates uses obj.c and TrustedCertificates
      // obj.a with the same argument type, so each list has its own setter on the inner object.
      set {
        try {
          obj.d(value == null ? null : (sbx200t)value.GetUnderlyingObject());
        } catch (sbx200m e) {
          throw new ZalreNoException(e);
        }
      }
    }
    
    /// <summary>Returns the details of the underlying network connection.</summary>
    [Category("RESTClient")]
    [Browsable(false)]
    [Description("Returns the details of the underlying network connection.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [ReadOnly(true)]
    public ConnectionInfo ConnectionInfo {
      // Read-only and designer-hidden; ShouldSerializeConnectionInfo returns false, so the
      // designer never persists it.
      get {
        try {
          sbx200bi v = (sbx200bi) obj.x();
          return (v == null ) ? null : new ConnectionInfo(v);
        } catch (sbx200m e) {
          // The network-settings wrappers rethrow as ZalreNoRestclientException; the
          // certificate and CRL lists use ZalreNoException instead.
          throw new ZalreNoRestclientException(e);
        }
      }
    }

    /// <summary>Provides access to external signing and DC parameters.</summary>
    [ReadOnly(true)]
    [Category("RESTClient")]
    [Browsable(true)]
    [Description("Provides access to external signing and DC parameters.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public ExternalCrypto ExternalCrypto {
      get {
        try {
          // There is no setter, so callers change external-signing options only through the
          // returned wrapper.
          sbx200aa v = (sbx200aa) obj.bg();
          return (v == null ) ? null : new ExternalCrypto(v);
        } catch (sbx200m e) {
          throw new ZalreNoRestclientException(e);
        }
      }
    }

    /// <summary>Additional certificates for chain validation.</summary>
    [Category("RESTClient")]
    [Browsable(false)]
    [Description("Additional certificates for chain validation.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public CertificateList KnownCertificates {
      get {
        try {
          sbx200t v = (sbx200t) obj.an();
          return (v == null ) ? null : new CertificateList(v, false, 0);
        } catch (sbx200m e) {
          throw new ZalreNoException(e);
        }
      }
      set {
        try {
          // The inner object's short method names are overloaded, so the argument type picks the
          // target. obj.b takes sbx200t here, byte[] in DynamicData, bool in UseDigestAuth, and
          // (string, Stream) in PutStream.
          obj.b(value == null ? null : (sbx200t)value.GetUnderlyingObject());
        } catch (sbx200m e) {
          throw new ZalreNoException(e);
        }
      }
    }

    /// <summary>Additional CRLs for chain validation.</summary>
    [Category("RESTClient")]
    [Browsable(false)]
    [Description("Additional CRLs for chain validation.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public CRLList KnownCRLs {
      get {
        try {
          sbx200ab v = (sbx200ab) obj.ap();
          return (v == null ) ? null : new CRLList(v, false, 0);
        } catch (sbx200m e) {
          throw new ZalreNoException(e);
        }
      }
      set {
        try {
          // obj.a with an sbx200ab goes to a different overload than obj.a with an sbx200ac in
          // KnownOCSPs. Changing the cast here would change which inner method is called.
          obj.a(value == null ? null : (sbx200ab)value.GetUnderlyingObject());
        } catch (sbx200m e) {
          throw new ZalreNoException(e);
        }
      }
    }

    /// <summary>Additional OCSP responses for chain validation.</summary>
    [Category("RESTClient")]
    [Browsable(false)]
    [Description("Additional OCSP responses for chain validation.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public OCSPResponseList KnownOCSPs {
      get {
        try {
          sbx200ac v = (sbx200ac) obj.aq();
          return (v == null ) ? null : new OCSPResponseList(v, false, 0);
        } catch (sbx200m e) {
          throw new ZalreNoException(e);
        }
      }
      set {
        try {
          obj.a(value == null ? null : (sbx200ac)value.GetUnderlyingObject());
        } catch (sbx200m e) {
          throw new ZalreNoException(e);
        }
      }
    }

    /// <summary>The proxy server settings.</summary>
    [Category("RESTClient")]
    [Browsable(true)]
    [ReadOnly(true)]
    [Description("The proxy server settings.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public ProxySettings Proxy {
      get {
        try {
          // The getter returns a wrapper and there is no setter; the designer's ReadOnly attribute
          // refers to replacing the object, not to its contents.
          sbx200ad v = (sbx200ad) obj.u();
          return (v == null ) ? null : new ProxySettings(v);
        } catch (sbx200m e) {
          throw new ZalreNoRestclientException(e);
        }
      }
    }

    /// <summary>Contains HTTP request headers.</summary>
    [Category("RESTClient")]
    [Browsable(false)]
    [Description("Contains HTTP request headers.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public StringNameValuePairList RequestHeaders {
      get {
        try {
          // The list wrapper is built with false, while ResponseHeaders and ServerChain pass true
          // for the same argument.
          sbx200bt v = (sbx200bt) obj.s();
          return (v == null ) ? null : new StringNameValuePairList(v, false, 0);
        } catch (sbx200m e) {
          throw new ZalreNoException(e);
        }
      }
    }

    /// <summary>Provides access to common HTTP request properties.</summary>
    [Category("RESTClient")]
    [Browsable(false)]
    [Description("Provides access to common HTTP request properties.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public HTTPRequestParameters RequestParameters {
      get {
        try {
          sbx200bu v = (sbx200bu) obj.aa();
          return (v == null ) ? null : new HTTPRequestParameters(v);
        } catch (sbx200m e) {
          throw new ZalreNoRestclientException(e);
        }
      }
      set {
        try {
          // Unlike the list setters, this one unwraps through Unwrap() rather than
          // GetUnderlyingObject with a cast.
          obj.a(value == null ? null : value.Unwrap());
        } catch (sbx200m e) {
          throw new ZalreNoRestclientException(e);
        }
      }
    }

    /// <summary>
    /// The designer finds ShouldSerialize methods by their naming convention and persists
    /// RequestParameters whenever this returns true, that is, whenever the getter yields a non-null
    /// object. An exception from the getter propagates out of this check.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    private bool ShouldSerializeRequestParameters() {
      return this.RequestParameters != null;
    }

    /// <summary>Contains the HTTP server's response headers.</summary>
    [Category("RESTClient")]
    [Browsable(false)]
    [Description("Contains the HTTP server's response headers.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public StringNameValuePairList ResponseHeaders {
      get {
        try {
          sbx200bt v = (sbx200bt) obj.t();
          // The response-side list is wrapped with true as its second argument, where
          // RequestHeaders passes false.
          return (v == null ) ? null : new StringNameValuePairList(v, true, 0);
        } catch (sbx200m e) {
          throw new ZalreNoException(e);
        }
      }
    }

    /// <summary>Contains the HTTP server's response parameters.</summary>
    [Category("RESTClient")]
    [Browsable(false)]
    [Description("Contains the HTTP server's response parameters.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [ReadOnly(true)]
    public HTTPResponseParameters ResponseParameters {
      get {
        try {
          sbx200bv v = (sbx200bv) obj.ab();
          return (v == null ) ? null : new HTTPResponseParameters(v);
        } catch (sbx200m e) {
          throw new ZalreNoRestclientException(e);
        }
      }
    }

    /// <summary>
    /// Always false, so response parameters are never written into designer code.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    private bool ShouldSerializeResponseParameters() {
      return false;
    }

    /// <summary>The TLS server's certificate chain.</summary>
    [Category("RESTClient")]
    [Browsable(false)]
    [Description("The TLS server's certificate chain.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public CertificateList ServerChain {
      get {
        try {
          sbx200t v = (sbx200t) obj.at();
          return (v == null ) ? null : new CertificateList(v, true, 0);
        } catch (sbx200m e) {
          throw new ZalreNoException(e);
        }
      }
    }

    /// <summary>Manages network connection settings.</summary>
    [Category("RESTClient")]
    [Browsable(true)]
    [Description("Manages network connection settings.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [ReadOnly(true)]
    public SocketSettings SocketSettings {
      get {
        try {
          // Read-only wrapper; ShouldSerializeSocketSettings returns false, so the designer does
          // not persist its settings.
          sbx200ae v = (sbx200ae) obj.v();
          return (v == null ) ? null : new SocketSettings(v);
        } catch (sbx200m e) {
          throw new ZalreNoRestclientException(e);
        }
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    private bool ShouldSerializeSocketSettings() {
      return false;
    }

    /// <summary>Manages TLS layer settings.</summary>
    [Category("RESTClient")]
    [Browsable(true)]
    [Description("Manages TLS layer settings.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [ReadOnly(true)]
    public TLSSettings TLSSettings {
      get {
        try {
          sbx200af v = (sbx200af) obj.w();
          return (v == null ) ? null : new TLSSettings(v);
        } catch (sbx200m e) {
          throw new ZalreNoRestclientException(e);
        }
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    private bool ShouldSerializeTLSSettings() {
      return false;
    }

    /// <summary>A list of trusted certificates for chain validation.</summary>
    [Category("RESTClient")]
    [Browsable(false)]
    [Description("A list of trusted certificates for chain validation.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public CertificateList TrustedCertificates {
      get {
        try {
          // The getter reads obj.ag while the setter writes through obj.a, so reading and writing
          // the same list use differently named inner members.
          sbx200t v = (sbx200t) obj.ag();
          return (v == null ) ? null : new CertificateList(v, false, 0);
        } catch (sbx200m e) {
          throw new ZalreNoException(e);
        }
      }
      set {
        try {
          obj.a(value == null ? null : (sbx200t)value.GetUnderlyingObject());
        } catch (sbx200m e) {
          throw new ZalreNoException(e);
        }
      }
    }

    /// <summary>Specifies a custom request verb.</summary>
    [Category("RESTClient")]
    [Browsable(false)]
    [DefaultValue("")]
    [Description("Specifies a custom request verb.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public string CustomRequest {
      get {
        try {
          // The result is cast to string, so a null from the inner object comes back as null.
          return (string) obj.bh();
        } catch (sbx200m e) {
          throw new ZalreNoRestclientException(e);
        }
      }
      set {
        try {
          // The value, including null, is passed through unchanged.
          obj.f(value);
        } catch (sbx200m e) {
          throw new ZalreNoRestclientException(e);
        }
      }
    }

    /// <summary>Takes a piece of data to be sent to the server within a dynamic POST or PUT request.</summary>
    [Category("RESTClient")]
    [Browsable(false)]
    [Description("Takes a piece of data to be sent to the server within a dynamic POST or PUT request.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public byte[] DynamicData {
      get {
        try {
          // Returned as the inner object produced it, without copying here.
          return (byte[]) obj.bf();
        } catch (sbx200m e) {
          throw new ZalreNoRestclientException(e);
        }
      }
      set {
        try {
          // Clone gives the inner object its own array, so changes the caller makes to its array
          // after the assignment do not reach the stored data.
          obj.b(value == null ? null : (byte[])value.Clone());
        } catch (sbx200m e) {
          throw new ZalreNoRestclientException(e);
        }
      }
    }

    /// <summary>Defines the keep-alive handling policy.</summary>
    [Category("RESTClient")]
    [Browsable(true)]
    [DefaultValue(RestclientKeepAlivePolicies.ckapStandardDefined)]
    [Description("Defines the keep-alive handling policy.")]
    public RestclientKeepAlivePolicies KeepAlivePolicy {
      get {
        try {
          // The int from the inner object is cast to the enum. A number with no defined member
          // still casts without error, so the getter can return a value outside the listed
          // policies.
          return (RestclientKeepAlivePolicies) obj.ad();
        } catch (sbx200m e) {
          throw new ZalreNoRestclientException(e);
        }
      }
      set {
        try {
          // The enum is sent as its underlying int value.
          obj.a((int)(value));
        } catch (sbx200m e) {
          throw new ZalreNoRestclientException(e);
        }
      }
    }

    /// <summary>Contains the response content.</summary>
    [Category("RESTClient")]
    [Browsable(false)]
    [Description("Contains the response content.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [ReadOnly(true)]
    public byte[] OutputBytes {
      get {
        try {
          // Read-only byte view of the response content; OutputString reads the same content
          // through a separate inner member.
          return (byte[]) obj.n();
        } catch (sbx200m e) {
          throw new ZalreNoRestclientException(e);
        }
      }
    }

    /// <summary>Contains the response content.</summary>
    [Category("RESTClient")]
    [Browsable(false)]
    [Description("Contains the response content.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [DefaultValue("")]
    [ReadOnly(true)]
    public string OutputString {
      get {
        try {
          return (string) obj.m();
        } catch (sbx200m e) {
          throw new ZalreNoRestclientException(e);
        }
      }
    }

    /// <summary>Contains the Reason Phrase element of the server's response.</summary>
    [Category("RESTClient")]
    [Browsable(false)]
    [Description("Contains the Reason Phrase element of the server's response.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [DefaultValue("")]
    [ReadOnly(true)]
    public string ReasonPhrase {
      get {
        try {
          // Read-only, like the other response fields; there is no way to set it from this class.
          return (string) obj.p();
        } catch (sbx200m e) {
          throw new ZalreNoRestclientException(e);
        }
      }
    }

    /// <summary>Contains the Status Code element of the server's response.</summary>
    [Category("RESTClient")]
    [Browsable(false)]
    [Description("Contains the Status Code element of the server's response.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [DefaultValue(0)]
    [ReadOnly(true)]
    public int StatusCode {
      get {
        try {
          return (int) obj.o();
        } catch (sbx200m e) {
          throw new ZalreNoRestclientException(e);
        }
      }
    }

    /// <summary>Enables or disables the HTTP Digest authentication.</summary>
    [Category("RESTClient")]
    [Browsable(true)]
    [DefaultValue(false)]
    [Description("Enables or disables the HTTP Digest authentication.")]
    public bool UseDigestAuth {
      get {
        try {
          return (bool) obj.r();
        } catch (sbx200m e) {
          throw new ZalreNoRestclientException(e);
        }
      }
      set {
        try {
          // Uses the bool overload of obj.b; UseNTLMAuth uses the bool overload of obj.a.
          obj.b(value);
        } catch (sbx200m e) {
          throw new ZalreNoRestclientException(e);
        }
      }
    }

    /// <summary>Enables or disables NTLM authentication.</summary>
    [Category("RESTClient")]
    [Browsable(true)]
    [DefaultValue(false)]
    [Description("Enables or disables NTLM authentication.")]
    public bool UseNTLMAuth {
      get {
        try {
          return (bool) obj.q();
        } catch (sbx200m e) {
          throw new ZalreNoRestclientException(e);
        }
      }
      set {
        try {
          obj.a(value);
        } catch (sbx200m e) {
          throw new ZalreNoRestclientException(e);
        }
      }
    }
    #endregion

    #region Methods
    /// <summary>
    /// Runs the key step first. Then the exact, case-sensitive string "NodeID" is answered by
    /// sbx200c.a() without touching obj, while any other string, such as "nodeid", goes to obj.bn.
    /// </summary>
    public string Config(string configurationString) {
      // The key step sits outside the try, so its exceptions are not converted. The flag is set
      // only after the call returns, so a throwing call is retried by the next method.
      if (!rtk_pass) {
        sbx200b.a(677, typeof(Restclient), rtk);
        rtk_pass = true;
      }
      if (configurationString == "NodeID") {
        return sbx200c.a();
      }
      try {
        return (string) obj.bn(configurationString);
      } catch (sbx200m e) {
        throw new ZalreNoRestclientException(e);
      }
    }

    /// <summary>Sends a DELETE request to the specified URL.</summary>
    public void Delete(string url) {
      // Same order as every verb method: the key step, then forwarding the URL, then converting
      // any sbx200m.
      if (!rtk_pass) {
        sbx200b.a(677, typeof(Restclient), rtk);
        rtk_pass = true;
      }
      try {
        obj.l(url);
      } catch (sbx200m e) {
        throw new ZalreNoRestclientException(e);
      }
    }

    /// <summary>Sends a GET request to the specified URL.</summary>
    public void Get(string url) {
      if (!rtk_pass) {
        sbx200b.a(677, typeof(Restclient), rtk);
        rtk_pass = true;
      }
      try {
        // obj.h with one string sends the GET, while obj.h with two strings is called by Post. The
        // argument count picks the overload.
        obj.h(url);
      } catch (sbx200m e) {
        throw new ZalreNoRestclientException(e);
      }
    }

    public byte[] GetBytes(string url) {
      if (!rtk_pass) {
        sbx200b.a(677, typeof(Restclient), rtk);
        rtk_pass = true;
      }
      try {
        // The result is cast to byte[]. Unlike Get, the response body comes back directly instead
        // of only through OutputBytes.
        return (byte[]) obj.i(url);
      } catch (sbx200m e) {
        throw new ZalreNoRestclientException(e);
      }
    }

    /// <summary>Sends a GET request to the specified URL and saves the response to the specified file.</summary>
    public void GetFile(string url, string filename) {
      if (!rtk_pass) {
        sbx200b.a(677, typeof(Restclient), rtk);
        rtk_pass = true;
      }
      try {
        // The URL and file name are forwarded unchanged; no path checks happen here.
        obj.e(url, filename);
      } catch (sbx200m e) {
        throw new ZalreNoRestclientException(e);
      }
    }

    /// <summary>Sends a GET request to the specified URL and saves the response to the specified stream.</summary>
    public void GetStream(string url, Stream outputStream) {
      if (!rtk_pass) {
        sbx200b.a(677, typeof(Restclient), rtk);
        rtk_pass = true;
      }
      try {
        // The stream is passed as given and is not opened, flushed or closed here.
        obj.a(url, outputStream);
      } catch (sbx200m e) {
        throw new ZalreNoRestclientException(e);
      }
    }

    /// <summary>Sends a HEAD request to the specified URL.</summary>
    public void Head(string url) {
      if (!rtk_pass) {
        sbx200b.a(677, typeof(Restclient), rtk);
        rtk_pass = true;
      }
      try {
        obj.j(url);
      } catch (sbx200m e) {
        throw new ZalreNoRestclientException(e);
      }
    }

    /// <summary>Sends an `OPTIONS' request.</summary>
    public void Options(string url) {
      if (!rtk_pass) {
        sbx200b.a(677, typeof(Restclient), rtk);
        rtk_pass = true;
      }
      try {
        // Same pattern with obj.m(string). This differs from the parameterless obj.m() that
        // OutputString reads.
        obj.m(url);
      } catch (sbx200m e) {
        throw new ZalreNoRestclientException(e);
      }
    }

    /// <summary>Sends a POST request to the specified URL.</summary>
    public void Post(string url, string content) {
      if (!rtk_pass) {
        sbx200b.a(677, typeof(Restclient), rtk);
        rtk_pass = true;
      }
      try {
        obj.h(url, content);
      } catch (sbx200m e) {
        throw new ZalreNoRestclientException(e);
      }
    }

    /// <summary>Sends a POST request to the specified URL along with the supplied content.</summary>
    public void PostBytes(string url, byte[] contentBytes) {
      if (!rtk_pass) {
        sbx200b.a(677, typeof(Restclient), rtk);
        rtk_pass = true;
      }
      try {
        // The byte array is passed without cloning, unlike the DynamicData setter.
        obj.b(url, contentBytes);
      } catch (sbx200m e) {
        throw new ZalreNoRestclientException(e);
      }
    }

    /// <summary>Sends a POST request to the specified URL along with the supplied file.  If no filename is specified, the file will be sent as a dynamic request.</summary>
    public void PostFile(string url, string filename) {
      if (!rtk_pass) {
        sbx200b.a(677, typeof(Restclient), rtk);
        rtk_pass = true;
      }
      try {
        // The file name is forwarded as is, including null or empty.
        obj.i(url, filename);
      } catch (sbx200m e) {
        throw new ZalreNoRestclientException(e);
      }
    }

    /// <summary>Composes and sends a POST request for a JavaScript Object Notation (JSON) web API.</summary>
    public void PostJSON(string url, string content) {
      if (!rtk_pass) {
        sbx200b.a(677, typeof(Restclient), rtk);
        rtk_pass = true;
      }
      try {
        // obj.b(string, string) sends the JSON post, and obj.b(string, byte[]) handles PostBytes.
        obj.b(url, content);
      } catch (sbx200m e) {
        throw new ZalreNoRestclientException(e);
      }
    }

    /// <summary>Sends a POST request to the specified URL, reading the supplied content from a stream.</summary>
    public void PostStream(string url, Stream inputStream) {
      if (!rtk_pass) {
        sbx200b.a(677, typeof(Restclient), rtk);
        rtk_pass = true;
      }
      try {
        obj.c(url, inputStream);
      } catch (sbx200m e) {
        throw new ZalreNoRestclientException(e);
      }
    }

    /// <summary>Composes and sends a POST request for a simple web form.</summary>
    public void PostWebForm(string url, string fields, string fileField, string fileName, string contentType) {
      if (!rtk_pass) {
        sbx200b.a(677, typeof(Restclient), rtk);
        rtk_pass = true;
      }
      try {
        // All five strings are forwarded unchanged and in order. This method does no parsing of
        // fields or checking of fileField.
        obj.a(url, fields, fileField, fileName, contentType);
      } catch (sbx200m e) {
        throw new ZalreNoRestclientException(e);
      }
    }

    /// <summary>Composes and sends a POST request for an XML web API.</summary>
    public void PostXML(string url, string content) {
      if (!rtk_pass) {
        sbx200b.a(677, typeof(Restclient), rtk);
        rtk_pass = true;
      }
      try {
        obj.d(url, content);
      } catch (sbx200m e) {
        throw new ZalreNoRestclientException(e);
      }
    }

    /// <summary>Sends a PUT request to the specified URL.</summary>
    public void Put(string url, string content) {
      if (!rtk_pass) {
        sbx200b.a(677, typeof(Restclient), rtk);
        rtk_pass = true;
      }
      try {
        // Put forwards to obj.f(string, string), while the CustomRequest setter uses the
        // one-string obj.f.
        obj.f(url, content);
      } catch (sbx200m e) {
        throw new ZalreNoRestclientException(e);
      }
    }

    /// <summary>Sends a PUT request to the specified URL along with the supplied content.</summary>
    public void PutBytes(string url, byte[] contentBytes) {
      if (!rtk_pass) {
        sbx200b.a(677, typeof(Restclient), rtk);
        rtk_pass = true;
      }
      try {
        obj.a(url, contentBytes);
      } catch (sbx200m e) {
        throw new ZalreNoRestclientException(e);
      }
    }

    /// <summary>Sends a PUT request to the specified URL along with the supplied file. If no filename is specified, the file will be sent as a dynamic request.</summary>
    public void PutFile(string url, string filename) {
      if (!rtk_pass) {
        sbx200b.a(677, typeof(Restclient), rtk);
        rtk_pass = true;
      }
      try {
        obj.g(url, filename);
      } catch (sbx200m e) {
        throw new ZalreNoRestclientException(e);
      }
    }

    /// <summary>Composes and sends a PUT request for a JavaScript Object Notation (JSON) web API.</summary>
    public void PutJSON(string url, string content) {
      if (!rtk_pass) {
        sbx200b.a(677, typeof(Restclient), rtk);
        rtk_pass = true;
      }
      try {
        // The JSON PUT is sent through obj.a with two strings, which is separate from the obj.a
        // overloads that take a stream or a byte array.
        obj.a(url, content);
      } catch (sbx200m e) {
        throw new ZalreNoRestclientException(e);
      }
    }

    /// <summary>Sends a PUT request to the specified URL, reading the supplied content from a stream.</summary>
    public void PutStream(string url, Stream inputStream) {
      if (!rtk_pass) {
        sbx200b.a(677, typeof(Restclient), rtk);
        rtk_pass = true;
      }
      try {
        obj.b(url, inputStream);
      } catch (sbx200m e) {
        throw new ZalreNoRestclientException(e);
      }
    }

    /// <summary>Composes and sends a PUT request for an XML web API.</summary>
    public void PutXML(string url, string content) {
      if (!rtk_pass) {
        sbx200b.a(677, typeof(Restclient), rtk);
        rtk_pass = true;
      }
      try {
        // obj.c with two strings sends the XML PUT, and obj.c with (string, Stream) backs
        // PostStream.
        obj.c(url, content);
      } catch (sbx200m e) {
        throw new ZalreNoRestclientException(e);
      }
    }

    /// <summary>Sends a `TRACE' request.</summary>
    public void Trace(string url) {
      if (!rtk_pass) {
        sbx200b.a(677, typeof(Restclient), rtk);
        rtk_pass = true;
      }
      try {
        // TRACE follows the same pattern as the other verbs: the key step, forwarding, then
        // conversion of sbx200m into ZalreNoRestclientException.
        obj.k(url);
      } catch (sbx200m e) {
        throw new ZalreNoRestclientException(e);
      }
    }
    #endregion
    #region Events

    /// <summary>Allows to work with underlying SBB component.</summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireSupercoreIntercept(int opId, string id, object sbbObj) {
      // Args get a Charset from obj.l() plus the given fields. If the handler throws, its
      // exception is wrapped in an sbx200m with code -1 and a message naming the event. Then
      // OnError gets the wrapper's a() and b() values as code and description, and the wrapper is
      // passed to obj.a.
      if (OnSupercoreIntercept != null) {
        RestclientSupercoreInterceptEventArgs e = new RestclientSupercoreInterceptEventArgs();
        e.Charset = obj.l();
        e._opId = opId;
        e._id = id;
        e._obj = sbbObj;
        try {
        OnSupercoreIntercept((object)this, e);
        } catch (System.Exception e1) {
          sbx200m e2 = new sbx200m(e1, -1, "An unhandled error occurred in the SupercoreIntercept event handler: " + e1.Message);
          if (OnError != null) {
            RestclientErrorEventArgs e3 = new RestclientErrorEventArgs();
            e3._ErrorCode = e2.a();
            e3._Description = e2.b();
            OnError((object)this, e3);
          }
          // If OnError's own handler throws, that exception escapes this method before this call
          // is reached.
          obj.a(e2);
        }
      }
    }

    /// <summary>Fires when the server's TLS certificate has to be validated.</summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireCertificateValidate(string address, bool[] accept) {
      // accept is an in/out value and must have at least one element. accept[0] seeds e._Accept,
      // and whatever the handler leaves there is written back. For example, false in and Accept
      // set true by the handler gives accept[0] == true. Without a handler, accept is left
      // untouched.
      if (OnCertificateValidate != null) {
        RestclientCertificateValidateEventArgs e = new RestclientCertificateValidateEventArgs();
        e.Charset = obj.l();
        e._Address = address;
        e._Accept = accept[0];
        try {
        OnCertificateValidate((object)this, e);
        } catch (System.Exception e1) {
          sbx200m e2 = new sbx200m(e1, -1, "An unhandled error occurred in the CertificateValidate event handler: " + e1.Message);
          if (OnError != null) {
            RestclientErrorEventArgs e3 = new RestclientErrorEventArgs();
            e3._ErrorCode = e2.a();
            e3._Description = e2.b();
            OnError((object)this, e3);
          }
          obj.a(e2);
        }
        // This runs after the try/catch, so a value set before the handler threw is still written
        // back, provided the catch block returns normally.
        accept[0] = e._Accept;
      }
    }

    /// <summary>Fired to report a received cookie.</summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireCookie(string cookieText) {
      if (OnCookie != null) {
        RestclientCookieEventArgs e = new RestclientCookieEventArgs();
        e.Charset = obj.l();
        // The cookie text is passed one way only; nothing is copied back from the args after the
        // handler returns.
        e._CookieText = cookieText;
        try {
        OnCookie((object)this, e);
        } catch (System.Exception e1) {
          sbx200m e2 = new sbx200m(e1, -1, "An unhandled error occurred in the Cookie event handler: " + e1.Message);
          if (OnError != null) {
            RestclientErrorEventArgs e3 = new RestclientErrorEventArgs();
            e3._ErrorCode = e2.a();
            e3._Description = e2.b();
            OnError((object)this, e3);
          }
          obj.a(e2);
        }
      }
    }

    /// <summary>Marks the start of the incoming HTML document or file.</summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireDocumentBegin() {
      if (OnDocumentBegin != null) {
        RestclientDocumentBeginEventArgs e = new RestclientDocumentBeginEventArgs();
        // Args carry only the Charset; DocumentEnd builds its args the same way.
        e.Charset = obj.l();
        try {
        OnDocumentBegin((object)this, e);
        } catch (System.Exception e1) {
          sbx200m e2 = new sbx200m(e1, -1, "An unhandled error occurred in the DocumentBegin event handler: " + e1.Message);
          if (OnError != null) {
            RestclientErrorEventArgs e3 = new RestclientErrorEventArgs();
            e3._ErrorCode = e2.a();
            e3._Description = e2.b();
            OnError((object)this, e3);
          }
          obj.a(e2);
        }
      }
    }

    /// <summary>Marks the successful receipt of the incoming HTML document or file.</summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireDocumentEnd() {
      if (OnDocumentEnd != null) {
        RestclientDocumentEndEventArgs e = new RestclientDocumentEndEventArgs();
        e.Charset = obj.l();
        try {
        OnDocumentEnd((object)this, e);
        } catch (System.Exception e1) {
          sbx200m e2 = new sbx200m(e1, -1, "An unhandled error occurred in the DocumentEnd event handler: " + e1.Message);
          if (OnError != null) {
            RestclientErrorEventArgs e3 = new RestclientErrorEventArgs();
            e3._ErrorCode = e2.a();
            e3._Description = e2.b();
            OnError((object)this, e3);
          }
          obj.a(e2);
        }
      }
    }

    /// <summary>Requests a portion of data to be uploaded from the application.</summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireDynamicDataNeeded(int bytesNeeded) {
      if (OnDynamicDataNeeded != null) {
        RestclientDynamicDataNeededEventArgs e = new RestclientDynamicDataNeededEventArgs();
        e.Charset = obj.l();
        // Only the requested size goes to the handler, and nothing is read back from e here.
        e._BytesNeeded = bytesNeeded;
        try {
        OnDynamicDataNeeded((object)this, e);
        } catch (System.Exception e1) {
          sbx200m e2 = new sbx200m(e1, -1, "An unhandled error occurred in the DynamicDataNeeded event handler: " + e1.Message);
          if (OnError != null) {
            RestclientErrorEventArgs e3 = new RestclientErrorEventArgs();
            e3._ErrorCode = e2.a();
            e3._Description = e2.b();
            OnError((object)this, e3);
          }
          obj.a(e2);
        }
      }
    }

    /// <summary>Information about errors during data delivery.</summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireError(int errorCode, string description) {
      // Handler errors are not sent back to OnError, since that would call the same handler that
      // just threw. The wrapped exception goes straight to obj.a.
      if (OnError != null) {
        RestclientErrorEventArgs e = new RestclientErrorEventArgs();
        e.Charset = obj.l();
        e._ErrorCode = errorCode;
        e._Description = description;
        try {
        OnError((object)this, e);
        } catch (System.Exception e1) {
          sbx200m e2 = new sbx200m(e1, -1, "An unhandled error occurred in the Error event handler: " + e1.Message);
          obj.a(e2);
        }
      }
    }

    /// <summary>Handles remote or external signing initiated by the SignExternal method or other source.</summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireExternalSign(string operationId, string hashAlgorithm, string pars, string data, string[] signedData) {
      // signedData is an in/out slot with at least one element. signedData[0] seeds e._SignedData,
      // and the handler's result replaces it. For example, null in and a signature string set by
      // the handler gives that string in signedData[0].
      if (OnExternalSign != null) {
        RestclientExternalSignEventArgs e = new RestclientExternalSignEventArgs();
        e.Charset = obj.l();
        e._OperationId = operationId;
        e._HashAlgorithm = hashAlgorithm;
        e._Pars = pars;
        e._Data = data;
        e._SignedData = signedData[0];
        try {
        OnExternalSign((object)this, e);
        } catch (System.Exception e1) {
          sbx200m e2 = new sbx200m(e1, -1, "An unhandled error occurred in the ExternalSign event handler: " + e1.Message);
          if (OnError != null) {
            RestclientErrorEventArgs e3 = new RestclientErrorEventArgs();
            e3._ErrorCode = e2.a();
            e3._Description = e2.b();
            OnError((object)this, e3);
          }
          obj.a(e2);
        }
        // Written back after the try/catch, like the other out values, so it runs even when the
        // handler threw.
        signedData[0] = e._SignedData;
      }
    }

    /// <summary>Fires when the request headers have been formed and are about to be sent to the server.</summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireHeadersPrepared() {
      if (OnHeadersPrepared != null) {
        RestclientHeadersPreparedEventArgs e = new RestclientHeadersPreparedEventArgs();
        e.Charset = obj.l();
        try {
        OnHeadersPrepared((object)this, e);
        } catch (System.Exception e1) {
          sbx200m e2 = new sbx200m(e1, -1, "An unhandled error occurred in the HeadersPrepared event handler: " + e1.Message);
          if (OnError != null) {
            RestclientErrorEventArgs e3 = new RestclientErrorEventArgs();
            e3._ErrorCode = e2.a();
            e3._Description = e2.b();
            OnError((object)this, e3);
          }
          obj.a(e2);
        }
      }
    }

    /// <summary>Fires when the HTTP response headers have just been received from the server.</summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireHeadersReceived() {
      if (OnHeadersReceived != null) {
        RestclientHeadersReceivedEventArgs e = new RestclientHeadersReceivedEventArgs();
        e.Charset = obj.l();
        try {
        OnHeadersReceived((object)this, e);
        } catch (System.Exception e1) {
          sbx200m e2 = new sbx200m(e1, -1, "An unhandled error occurred in the HeadersReceived event handler: " + e1.Message);
          if (OnError != null) {
            RestclientErrorEventArgs e3 = new RestclientErrorEventArgs();
            e3._ErrorCode = e2.a();
            e3._Description = e2.b();
            OnError((object)this, e3);
          }
          obj.a(e2);
        }
      }
    }

    /// <summary>This event notifies the application about an underlying control flow event.</summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireNotification(string eventID, string eventParam) {
      if (OnNotification != null) {
        RestclientNotificationEventArgs e = new RestclientNotificationEventArgs();
        // The event ID and parameter are copied into the args and not read back.
        e.Charset = obj.l();
        e._EventID = eventID;
        e._EventParam = eventParam;
        try {
        OnNotification((object)this, e);
        } catch (System.Exception e1) {
          sbx200m e2 = new sbx200m(e1, -1, "An unhandled error occurred in the Notification event handler: " + e1.Message);
          if (OnError != null) {
            RestclientErrorEventArgs e3 = new RestclientErrorEventArgs();
            e3._ErrorCode = e2.a();
            e3._Description = e2.b();
            OnError((object)this, e3);
          }
          obj.a(e2);
        }
      }
    }

    /// <summary>Fires periodically during the data transfer.</summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireProgress(long total, long current, bool[] cancel) {
      // cancel is in/out through its first element. If the handler sets Cancel to true, cancel[0]
      // becomes true for the caller to act on; without a handler, cancel[0] keeps its value.
      if (OnProgress != null) {
        RestclientProgressEventArgs e = new RestclientProgressEventArgs();
        e.Charset = obj.l();
        e._Total = total;
        e._Current = current;
        e._Cancel = cancel[0];
        try {
        OnProgress((object)this, e);
        } catch (System.Exception e1) {
          sbx200m e2 = new sbx200m(e1, -1, "An unhandled error occurred in the Progress event handler: " + e1.Message);
          if (OnError != null) {
            RestclientErrorEventArgs e3 = new RestclientErrorEventArgs();
            e3._ErrorCode = e2.a();
            e3._Description = e2.b();
            OnError((object)this, e3);
          }
          obj.a(e2);
        }
        cancel[0] = e._Cancel;
      }
    }

    /// <summary>Fires when the server suggests a redirect.</summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireRedirection(string oldURL, string[] newURL, bool[] allowRedirection) {
      // Two out values return here. For example, with newURL[0] set to the suggested target and
      // allowRedirection[0] true, a handler that sets AllowRedirection false and changes NewURL
      // has both changes written back into their first elements.
      if (OnRedirection != null) {
        RestclientRedirectionEventArgs e = new RestclientRedirectionEventArgs();
        e.Charset = obj.l();
        e._OldURL = oldURL;
        e._NewURL = newURL[0];
        e._AllowRedirection = allowRedirection[0];
        try {
        OnRedirection((object)this, e);
        } catch (System.Exception e1) {
          sbx200m e2 = new sbx200m(e1, -1, "An unhandled error occurred in the Redirection event handler: " + e1.Message);
          if (OnError != null) {
            RestclientErrorEventArgs e3 = new RestclientErrorEventArgs();
            e3._ErrorCode = e2.a();
            e3._Description = e2.b();
            OnError((object)this, e3);
          }
          obj.a(e2);
        }
        // Both write-backs happen after the try/catch, so values a failing handler set before
        // throwing are still returned.
        newURL[0] = e._NewURL;
        allowRedirection[0] = e._AllowRedirection;
      }
    }
    #endregion

    #region Event Handler Delegates
    /// <summary>
    /// Every handler type has the (sender, args) shape, and the Fire* methods pass this instance as
    /// the sender.
    /// </summary>
    public delegate void OnSupercoreInterceptHandler(object sender, RestclientSupercoreInterceptEventArgs e);

    public delegate void OnCertificateValidateHandler(object sender, RestclientCertificateValidateEventArgs e);

    public delegate void OnCookieHandler(object sender, RestclientCookieEventArgs e);

    public delegate void OnDocumentBeginHandler(object sender, RestclientDocumentBeginEventArgs e);

    public delegate void OnDocumentEndHandler(object sender, RestclientDocumentEndEventArgs e);

    public delegate void OnDynamicDataNeededHandler(object sender, RestclientDynamicDataNeededEventArgs e);

    public delegate void OnErrorHandler(object sender, RestclientErrorEventArgs e);

    public delegate void OnExternalSignHandler(object sender, RestclientExternalSignEventArgs e);

    public delegate void OnHeadersPreparedHandler(object sender, RestclientHeadersPreparedEventArgs e);

    public delegate void OnHeadersReceivedHandler(object sender, RestclientHeadersReceivedEventArgs e);

    public delegate void OnNotificationHandler(object sender, RestclientNotificationEventArgs e);

    public delegate void OnProgressHandler(object sender, RestclientProgressEventArgs e);

    public delegate void OnRedirectionHandler(object sender, RestclientRedirectionEventArgs e);
    #endregion

    #region Properties

    /// <summary>Gets or sets an object that can be used to synchronize access to this component.</summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Description("Gets or sets an object that can be used to synchronize access to this component.")]
    public object SyncRoot {
        // Neither accessor uses the syncObj field or converts sbx200m, so exceptions from the
        // inner object surface unchanged. The setter casts obj to sbx200s before calling h.
        get { return obj.du(); }
      set { ((sbx200s)obj).h(value); }
    }

    /// <summary>
    /// These three ShouldSerialize methods always return false, so the designer never writes
    /// ConnectionInfo, ExternalCrypto or Proxy into generated code.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    private bool ShouldSerializeConnectionInfo() {
      return false;
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    private bool ShouldSerializeExternalCrypto() {
      return false;
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    private bool ShouldSerializeProxy() {
      return false;
    }
    #endregion
  }
}
