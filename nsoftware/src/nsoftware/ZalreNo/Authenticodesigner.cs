/*
 * Wraps an internal engine held in obj behind a component-style class. The constructor creates
 * that engine, passing it this instance and a lock object, and pushes starting values into it.
 * Every property and method then forwards to the engine and turns its sbx200m failures into public
 * exception types. The public Fire* methods raise the matching .NET events and return by-reference
 * results through one-element arrays. A runtime key in rtk is checked through sbx200b.a either in
 * the constructor or by the first public method call, with rtk_pass recording that the check has
 * run.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.IO;

namespace nsoftware.ZalreNo {
public class Authenticodesigner : System.IDisposable, sbx200al, sbx200o {
  /// <summary>
  /// Each delegate pairs with one event declared below and with the Fire* method that raises it.
  /// </summary>
  public delegate void OnErrorHandler(object sender, AuthenticodesignerErrorEventArgs e);
  public delegate void OnExternalSignHandler(object sender, AuthenticodesignerExternalSignEventArgs e);
  public delegate void OnNotificationHandler(object sender, AuthenticodesignerNotificationEventArgs e);
  public delegate void OnStartHandler(object sender, AuthenticodesignerStartEventArgs e);
  public delegate void OnSupercoreInterceptHandler(object sender, AuthenticodesignerSupercoreInterceptEventArgs e);
  public delegate void OnTLSCertValidateHandler(object sender, AuthenticodesignerTLSCertValidateEventArgs e);

  /// <summary>
  /// Engine that every property, method and Fire* method forwards to; created once in the
  /// constructor and disposed in MyDispose.
  /// </summary>
  private sbx200am obj;
  /// <summary>
  /// Lock object created in the constructor and handed to the engine with this instance; the
  /// SyncRoot property reads and writes through the engine, not through this field.
  /// </summary>
  private object syncObj;
  /// <summary>
  /// Runtime key, filled from the constructor argument, from the RuntimeLicense setter, or by the
  /// RuntimeLicense getter, and passed to each deferred sbx200b.a check.
  /// </summary>
  private string rtk;
  /// <summary>
  /// True once the key check has run or the constructor skipped it; every public method tests it
  /// first, so that path runs the check at most once per instance.
  /// </summary>
  private bool rtk_pass;
  private static readonly object licenseManagerLock = new object();
  /// <summary>
  /// Disposed and cleared in MyDispose when set.
  /// </summary>
  private global::System.ComponentModel.License lob;
  /// <summary>
  /// Static, so one value is shared by all instances; GetHttpContext prefers it over
  /// GetHttpContextBase.
  /// </summary>
  private static object httpCtx = null;
  
  /// <summary>
  /// Always returns null, so GetHttpContext yields httpCtx or null.
  /// </summary>
  private static object GetHttpContextBase() {
    return null;
  }

  /// <summary>
  /// Any exception raised while resolving the context is swallowed and becomes null.
  /// </summary>
  private static object GetHttpContext() {
    try {
      return httpCtx ?? GetHttpContextBase();
    }
    catch { return null;  }
  }

  /// <summary>
  /// Chains to the two-argument constructor with no container and no key, so the check is left to
  /// sbx200q.a or to the first public method call.
  /// </summary>
  public Authenticodesigner() : this((IContainer)null, (string)null) {
  }

  public Authenticodesigner(string rtk) : this((IContainer)null, rtk) {
  }

  public Authenticodesigner(IContainer container) : this(container, (string)null) {
  }

  /// <summary>
  /// All other constructors end here with null for whichever argument they lack.
  /// </summary>
  public Authenticodesigner(IContainer container, string rtk) {
  
    // Registration happens before the engine is built, so the container holds this instance even
    // if engine setup below fails.
    if (container != null) {
      container.Add(this as IComponent);
    }

    sbx200e.a();

    try {
      // The same lock object is kept in syncObj and given to the engine along with this instance.
      syncObj = new object();
      obj = new sbx200am(this, syncObj);
      // Each call below uses the same overload as a public property setter and passes the literal
      // that property's [DefaultValue] lists: d(string) with "SHA256" as HashAlgorithm, b(bool) as
      // IgnoreChainValidationErrors, e and f(string) as InputFile and OutputFile. The three int
      // calls use the overloads of RevocationCheck, StatementType and TimestampType.
      obj.c("");
      obj.d("SHA256");
      obj.b(false);
      obj.e("");
      obj.c(false);
      obj.f("");
      obj.j("");
      obj.a(false);
      obj.c(1);
      obj.g("");
      obj.h("");
      obj.a(1);
      obj.i("");
      obj.b(2);
    } catch (sbx200m e) {
    }

    // An sbx200m thrown during setup is caught and ignored, so construction goes on with whichever
    // values were set before it. When sbx200q.a() returns true the check counts as passed and the
    // constructor returns at once, leaving this.rtk unset even if a key was given.
    if (sbx200q.a()) {
      rtk_pass = true;
      return;
    }
    // With a key, the check runs now and the key also goes to sbx200e.a. Without one, rtk_pass
    // stays false, and the first public method call runs the check with a null key.
    if (rtk != null) {
      this.rtk = rtk;
      sbx200b.a(218, typeof(Authenticodesigner), rtk);
      rtk_pass = true;
      sbx200e.a(rtk);
      
    }
  
  }

  /// <summary>
  /// Releases lob first and clears it, so a repeated call skips it, then disposes the engine.
  /// </summary>
  private void MyDispose() {
    if (lob != null) {
      lob.Dispose();
      lob = null;
    }
    if (obj != null) obj.Dispose();
  }

  [Description("Runtime license key (derived automatically from the development license).")]
  [DefaultValue("")]
  [Category("AuthenticodeSigner")]
  [Browsable(false)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
  public string RuntimeLicense {
    // A non-empty stored key is returned as is. An empty one goes through the lookup again on
    // every read. Exceptions from sbx200b.a are ignored, a non-empty result is passed on to
    // sbx200e.a, and a null key is returned as "".
    get {
      if (rtk != null && rtk.Length > 0)
        return rtk;
      try {
        int loc_err = 0;
        rtk = sbx200b.a(218, typeof(Authenticodesigner), ref loc_err);
      } catch (Exception) {
      }
      if (!string.IsNullOrEmpty(rtk))
        sbx200e.a(rtk);
      if (rtk != null)
        return rtk;
      return "";
    }
    // The literal "-" clears the key and calls sbx200e.a with an empty string. Null or empty
    // values leave the current key in place, and anything else replaces it. None of these branches
    // touches rtk_pass.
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
  /// With disposing false nothing is released.
  /// </summary>
  protected virtual void Dispose(bool disposing) {
    if (disposing) {
      MyDispose();
    }
  }

  /// <summary>
  /// Runs the managed cleanup, then tells the garbage collector no finalization is needed for this
  /// instance.
  /// </summary>
  public void Dispose() {
    Dispose(true);
    GC.SuppressFinalize(this);
  }

  [Description("Allows to work with underlying SBB component.")]
  public event OnSupercoreInterceptHandler OnSupercoreIntercept;

  [Description("Information about errors during Authenticode signing.")]
  public event OnErrorHandler OnError;

  [Description("Handles remote or external signing initiated by the SignExternal method or other source.")]
  public event OnExternalSignHandler OnExternalSign;

  [Description("This event notifies the application about an underlying control flow event.")]
  public event OnNotificationHandler OnNotification;

  [Description("This event is fired when the component is about to start the signing process.")]
  public event OnStartHandler OnStart;

  [Description("This event is fired upon receipt of the TLS server's certificate, allowing the user to control its acceptance.")]
  public event OnTLSCertValidateHandler OnTLSCertValidate;

  [Description("Gets or sets an object that can be used to synchronize access to this component.")]
  [Browsable(false)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  public object SyncRoot {
    // Both accessors go to the engine rather than to syncObj; the setter reaches it through the
    // sbx200s view of obj.
    get { return obj.du(); }
    set { ((sbx200s)obj).h(value); }
  }

  /// <summary>
  /// The handler gets opId, id and sbbObj unchanged, and nothing is copied back afterwards. A
  /// handler exception follows the pattern of every Fire* method except FireError: it is wrapped in
  /// an sbx200m with code -1 and a message naming the event, passed to OnError if attached, then
  /// handed to the engine through sbx200s.a.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public void FireSupercoreIntercept(int opId, string id, object sbbObj) {
    // Without a subscriber no event args are built and no engine call is made.
    if (OnSupercoreIntercept != null) {
    AuthenticodesignerSupercoreInterceptEventArgs e = new AuthenticodesignerSupercoreInterceptEventArgs();
    // Charset is read from the engine on every raise rather than cached.
    e.Charset = obj.l();
    e._opId = opId;
    e._id = id;
    e._obj = sbbObj;
    try {
      OnSupercoreIntercept(this, e);
    } catch (Exception ex) {
      sbx200m _ex = new sbx200m(ex, -1, "An unhandled error occurred in the SupercoreIntercept event handler: " + ex.Message);
      if (OnError != null) {
        AuthenticodesignerErrorEventArgs error = new AuthenticodesignerErrorEventArgs();
        error._ErrorCode = _ex.a();
        error._Description = _ex.b();
        OnError(this, error);
      }
      
      ((sbx200s)obj).a(_ex);
    }
    }
  }

  /// <summary>
  /// Unlike the other Fire* methods, a failure inside the OnError handler is not reported to
  /// OnError again, so the handler that just threw is not re-entered; the wrapped exception only
  /// goes to the engine.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public void FireError(int errorCode, string description) {
    if (OnError != null) {
    AuthenticodesignerErrorEventArgs e = new AuthenticodesignerErrorEventArgs();
    e.Charset = obj.l();
    e._ErrorCode = errorCode;
    e._Description = description;
    try {
      OnError(this, e);
    } catch (Exception ex) {
      sbx200m _ex = new sbx200m(ex, -1, "An unhandled error occurred in the Error event handler: " + ex.Message);
      ((sbx200s)obj).a(_ex);
    }
    }
  }

  /// <summary>
  /// Whenever a handler is attached, signedData must be a non-null array of at least one element.
  /// Element 0 seeds SignedData and receives whatever the handler leaves there. With no handler the
  /// array is not touched.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public void FireExternalSign(string operationId, string hashAlgorithm, string pars, string data, string[] signedData) {
    if (OnExternalSign != null) {
    AuthenticodesignerExternalSignEventArgs e = new AuthenticodesignerExternalSignEventArgs();
    e.Charset = obj.l();
    e._OperationId = operationId;
    e._HashAlgorithm = hashAlgorithm;
    e._Pars = pars;
    e._Data = data;
    e._SignedData = signedData[0];
    try {
      OnExternalSign(this, e);
    } catch (Exception ex) {
      sbx200m _ex = new sbx200m(ex, -1, "An unhandled error occurred in the ExternalSign event handler: " + ex.Message);
      if (OnError != null) {
        AuthenticodesignerErrorEventArgs error = new AuthenticodesignerErrorEventArgs();
        error._ErrorCode = _ex.a();
        error._Description = _ex.b();
        OnError(this, error);
      }
      
      ((sbx200s)obj).a(_ex);
    }
    // Runs after the catch, so a handler that set SignedData and then threw still returns that
    // value to the caller.
    signedData[0] = e._SignedData;
    }
  }

  [EditorBrowsable(EditorBrowsableState.Never)]
  public void FireNotification(string eventID, string eventParam) {
    if (OnNotification != null) {
    AuthenticodesignerNotificationEventArgs e = new AuthenticodesignerNotificationEventArgs();
    e.Charset = obj.l();
    e._EventID = eventID;
    e._EventParam = eventParam;
    try {
      OnNotification(this, e);
    } catch (Exception ex) {
      sbx200m _ex = new sbx200m(ex, -1, "An unhandled error occurred in the Notification event handler: " + ex.Message);
      if (OnError != null) {
        AuthenticodesignerErrorEventArgs error = new AuthenticodesignerErrorEventArgs();
        error._ErrorCode = _ex.a();
        error._Description = _ex.b();
        OnError(this, error);
      }
      
      ((sbx200s)obj).a(_ex);
    }
    }
  }

  /// <summary>
  /// cancel is a one-element in/out array. For example, cancel[0] is false going in, and a handler
  /// that sets Cancel to true leaves cancel[0] true. With no subscriber the caller's value stays as
  /// it was.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public void FireStart(int specifiedChecksum, int actualChecksum, bool signed, bool[] cancel) {
    if (OnStart != null) {
    AuthenticodesignerStartEventArgs e = new AuthenticodesignerStartEventArgs();
    e.Charset = obj.l();
    e._SpecifiedChecksum = specifiedChecksum;
    e._ActualChecksum = actualChecksum;
    e._Signed = signed;
    e._Cancel = cancel[0];
    try {
      OnStart(this, e);
    } catch (Exception ex) {
      sbx200m _ex = new sbx200m(ex, -1, "An unhandled error occurred in the Start event handler: " + ex.Message);
      if (OnError != null) {
        AuthenticodesignerErrorEventArgs error = new AuthenticodesignerErrorEventArgs();
        error._ErrorCode = _ex.a();
        error._Description = _ex.b();
        OnError(this, error);
      }
      
      ((sbx200s)obj).a(_ex);
    }
    // Copied back after the catch, so a Cancel set before a handler exception still takes effect.
    cancel[0] = e._Cancel;
    }
  }

  /// <summary>
  /// accept[0] seeds Accept and receives the handler's final choice; with no subscriber it keeps
  /// whatever the caller put there.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public void FireTLSCertValidate(string serverHostname, string serverIP, bool[] accept) {
    if (OnTLSCertValidate != null) {
    AuthenticodesignerTLSCertValidateEventArgs e = new AuthenticodesignerTLSCertValidateEventArgs();
    e.Charset = obj.l();
    e._ServerHostname = serverHostname;
    e._ServerIP = serverIP;
    e._Accept = accept[0];
    try {
      OnTLSCertValidate(this, e);
    } catch (Exception ex) {
      sbx200m _ex = new sbx200m(ex, -1, "An unhandled error occurred in the TLSCertValidate event handler: " + ex.Message);
      if (OnError != null) {
        AuthenticodesignerErrorEventArgs error = new AuthenticodesignerErrorEventArgs();
        error._ErrorCode = _ex.a();
        error._Description = _ex.b();
        OnError(this, error);
      }
      
      ((sbx200s)obj).a(_ex);
    }
    accept[0] = e._Accept;
    }
  }

  /// <summary>
  /// Every read builds a new CertificateList wrapper around what obj.i() returns, so two reads give
  /// different wrapper objects; a null from the engine gives null.
  /// </summary>
  [Description("The certificates that must be rejected as trust anchors.")]
  [Category("AuthenticodeSigner")]
  [Browsable(false)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
  public CertificateList BlockedCertificates {
    // List properties wrap failures in ZalreNoException, while scalar properties use
    // ZalreNoAuthenticodesignerException. Callers catching only the latter will miss errors
    // from lists.
    get { try { sbx200t list = obj.i(); return list != null ? new CertificateList(list, false, 0) : null; }
      catch (sbx200m e) { throw new ZalreNoException(e); } }
    // Null is passed on as null; otherwise the wrapper's underlying object is cast to sbx200t, and
    // a failed cast throws InvalidCastException, which the sbx200m handler does not catch.
    set { try { obj.a((value != null) ? (sbx200t)value.GetUnderlyingObject() : null); }
      catch (sbx200m e) { throw new ZalreNoException(e); } }
  }

  [Description("Provides access to external signing and DC parameters.")]
  [Category("AuthenticodeSigner")]
  [Browsable(true)]
  [ReadOnly(true)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
  public ExternalCrypto ExternalCrypto {
    // Read-only; each read wraps obj.bb() in a new ExternalCrypto, or returns null when the engine
    // gives null.
    get { try { sbx200aa crypto = obj.bb(); return crypto != null ? new ExternalCrypto(crypto) : null; } catch (sbx200m e) { throw new ZalreNoAuthenticodesignerException(e); } }
  }
  /// <summary>
  /// Returning false keeps the designer from writing this property into generated code, although it
  /// is marked Content.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  private bool ShouldSerializeExternalCrypto() { return false; }

  [Description("Additional certificates for chain validation.")]
  [Category("AuthenticodeSigner")]
  [Browsable(false)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
  public CertificateList KnownCertificates {
    get { try { sbx200t list = obj.r(); return list != null ? new CertificateList(list, false, 0) : null; }
      catch (sbx200m e) { throw new ZalreNoException(e); } }
    // Uses the b(sbx200t) overload, while BlockedCertificates uses a(sbx200t) and
    // TrustedCertificates d(sbx200t); which engine list is written depends on the overload name.
    set { try { obj.b((value != null) ? (sbx200t)value.GetUnderlyingObject() : null); }
      catch (sbx200m e) { throw new ZalreNoException(e); } }
  }

  [Description("Additional CRLs for chain validation.")]
  [Category("AuthenticodeSigner")]
  [Browsable(false)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
  public CRLList KnownCRLs {
    get { try { sbx200ab list = obj.s(); return list != null ? new CRLList(list, false, 0) : null; }
      catch (sbx200m e) { throw new ZalreNoException(e); } }
    // The a overloads are told apart only by parameter type, so this sbx200ab cast picks the CRL
    // setter over the sbx200t and sbx200ac ones.
    set { try { obj.a((value != null) ? (sbx200ab)value.GetUnderlyingObject() : null); }
      catch (sbx200m e) { throw new ZalreNoException(e); } }
  }

  [Description("Additional OCSP responses for chain validation.")]
  [Category("AuthenticodeSigner")]
  [Browsable(false)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
  public OCSPResponseList KnownOCSPs {
    get { try { sbx200ac list = obj.t(); return list != null ? new OCSPResponseList(list, false, 0) : null; }
      catch (sbx200m e) { throw new ZalreNoException(e); } }
    // The sbx200ac cast selects yet another overload of a.
    set { try { obj.a((value != null) ? (sbx200ac)value.GetUnderlyingObject() : null); }
      catch (sbx200m e) { throw new ZalreNoException(e); } }
  }

  [Description("The proxy server settings.")]
  [Category("AuthenticodeSigner")]
  [Browsable(true)]
  [ReadOnly(true)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
  public ProxySettings Proxy {
    // @as escapes the C# keyword as; the getter builds a new ProxySettings per read.
    get { try { sbx200ad proxy = obj.@as(); return proxy != null ? new ProxySettings(proxy) : null; } catch (sbx200m e) { throw new ZalreNoAuthenticodesignerException(e); } }
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  private bool ShouldSerializeProxy() { return false; }

  [Description("The certificate to be used for signing.")]
  [Category("AuthenticodeSigner")]
  [Browsable(false)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  public Certificate SigningCertificate {
    // The getter wraps the engine value in a new Certificate; the setter passes value.Unwrap(), or
    // null.
    get { try { sbx200v cert = obj.ad(); return cert != null ? new Certificate(cert) : null; } catch (sbx200m e) { throw new ZalreNoAuthenticodesignerException(e); } }
    set { try { obj.a((value != null) ? value.Unwrap() : null); }
      catch (sbx200m e) { throw new ZalreNoAuthenticodesignerException(e); } }
  }
  /// <summary>
  /// Calls the getter, so it builds a wrapper and can throw ZalreNoAuthenticodesignerException.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  private bool ShouldSerializeSigningCertificate() { return SigningCertificate != null; }

  [Description("The signing certificate chain.")]
  [Category("AuthenticodeSigner")]
  [Browsable(false)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
  public CertificateList SigningChain {
    get { try { sbx200t list = obj.ag(); return list != null ? new CertificateList(list, false, 0) : null; }
      catch (sbx200m e) { throw new ZalreNoException(e); } }
    // Writes through the c(sbx200t) overload.
    set { try { obj.c((value != null) ? (sbx200t)value.GetUnderlyingObject() : null); }
      catch (sbx200m e) { throw new ZalreNoException(e); } }
  }

  [Description("Manages network connection settings.")]
  [Category("AuthenticodeSigner")]
  [Browsable(true)]
  [ReadOnly(true)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
  public SocketSettings SocketSettings {
    // Read-only; a new SocketSettings per read.
    get { try { sbx200ae settings = obj.at(); return settings != null ? new SocketSettings(settings) : null; } catch (sbx200m e) { throw new ZalreNoAuthenticodesignerException(e); } }
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  private bool ShouldSerializeSocketSettings() { return false; }

  [Description("The TLS client certificate chain.")]
  [Category("AuthenticodeSigner")]
  [Browsable(false)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
  public CertificateList TLSClientChain {
    get { try { sbx200t list = obj.av(); return list != null ? new CertificateList(list, false, 0) : null; }
      catch (sbx200m e) { throw new ZalreNoException(e); } }
    // Writes through the e(sbx200t) overload.
    set { try { obj.e((value != null) ? (sbx200t)value.GetUnderlyingObject() : null); }
      catch (sbx200m e) { throw new ZalreNoException(e); } }
  }

  [Description("The TLS server's certificate chain.")]
  [Category("AuthenticodeSigner")]
  [Browsable(false)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
  public CertificateList TLSServerChain {
    // Get-only, and the only list wrapper here built with true as its second argument where the
    // others pass false.
    get { try { sbx200t list = obj.ay(); return list != null ? new CertificateList(list, true, 0) : null; }
      catch (sbx200m e) { throw new ZalreNoException(e); } }
  }

  [Description("Manages TLS layer settings.")]
  [Category("AuthenticodeSigner")]
  [Browsable(true)]
  [ReadOnly(true)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
  public TLSSettings TLSSettings {
    // Read-only; a new TLSSettings per read.
    get { try { sbx200af settings = obj.au(); return settings != null ? new TLSSettings(settings) : null; } catch (sbx200m e) { throw new ZalreNoAuthenticodesignerException(e); } }
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  private bool ShouldSerializeTLSSettings() { return false; }

  [Description("A list of trusted certificates for chain validation.")]
  [Category("AuthenticodeSigner")]
  [Browsable(false)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
  public CertificateList TrustedCertificates {
    get { try { sbx200t list = obj.aq(); return list != null ? new CertificateList(list, false, 0) : null; }
      catch (sbx200m e) { throw new ZalreNoException(e); } }
    // Writes through the d(sbx200t) overload.
    set { try { obj.d((value != null) ? (sbx200t)value.GetUnderlyingObject() : null); }
      catch (sbx200m e) { throw new ZalreNoException(e); } }
  }

  [Description("The signing time from the signer's computer.")]
  [Category("AuthenticodeSigner")]
  [Browsable(true)]
  [DefaultValue("")]
  public string ClaimedSigningTime {
    // The constructor seeds "" through the same c(string) overload.
    get { try { return obj.m(); }
      catch (sbx200m e) { throw new ZalreNoAuthenticodesignerException(e); } }
    set { try { obj.c(value); }
      catch (sbx200m e) { throw new ZalreNoAuthenticodesignerException(e); } }
  }

  [Description("The hash algorithm to be used for signing.")]
  [Category("AuthenticodeSigner")]
  [Browsable(true)]
  [DefaultValue("SHA256")]
  public string HashAlgorithm {
    // The constructor seeds "SHA256" through the same d(string) overload.
    get { try { return obj.n(); }
      catch (sbx200m e) { throw new ZalreNoAuthenticodesignerException(e); } }
    set { try { obj.d(value); }
      catch (sbx200m e) { throw new ZalreNoAuthenticodesignerException(e); } }
  }

  [Description("Makes the component tolerant to chain validation errors.")]
  [Category("AuthenticodeSigner")]
  [Browsable(true)]
  [DefaultValue(false)]
  public bool IgnoreChainValidationErrors {
    // The constructor seeds false through the same b(bool) overload.
    get { try { return obj.a6(); }
      catch (sbx200m e) { throw new ZalreNoAuthenticodesignerException(e); } }
    set { try { obj.b(value); }
      catch (sbx200m e) { throw new ZalreNoAuthenticodesignerException(e); } }
  }

  [Description("Use this property to pass the input to component in the byte array form.")]
  [Category("AuthenticodeSigner")]
  [Browsable(false)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  public byte[] InputBytes {
    // The setter stores a clone, so changing the caller's array afterwards does not alter the
    // input; the getter returns obj.o() directly.
    get { try { return obj.o(); }
      catch (sbx200m e) { throw new ZalreNoAuthenticodesignerException(e); } }
    set { try { obj.c((value != null) ? (byte[])value.Clone() : null); }
      catch (sbx200m e) { throw new ZalreNoAuthenticodesignerException(e); } }
  }

  [Description("A path to the executable to be signed.")]
  [Category("AuthenticodeSigner")]
  [Browsable(true)]
  [DefaultValue("")]
  public string InputFile {
    get { try { return obj.p(); }
      catch (sbx200m e) { throw new ZalreNoAuthenticodesignerException(e); } }
    // The constructor seeds "" through the same e(string) overload.
    set { try { obj.e(value); }
      catch (sbx200m e) { throw new ZalreNoAuthenticodesignerException(e); } }
  }

  [Description("Stream containing the executable to be signed.")]
  [Category("AuthenticodeSigner")]
  [Browsable(false)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  [DefaultValue(null)]
  public Stream InputStream {
    get { try { return obj.q(); }
      catch (sbx200m e) { throw new ZalreNoAuthenticodesignerException(e); } }
    // The caller's stream is passed to the engine as given, and null is passed through as null.
    set { try { obj.a(value); }
      catch (sbx200m e) { throw new ZalreNoAuthenticodesignerException(e); } }
  }

  [Description("Switches the component to the offline mode.")]
  [Category("AuthenticodeSigner")]
  [Browsable(true)]
  [DefaultValue(false)]
  public bool OfflineMode {
    // The constructor seeds false through the same c(bool) overload.
    get { try { return obj.a7(); }
      catch (sbx200m e) { throw new ZalreNoAuthenticodesignerException(e); } }
    set { try { obj.c(value); }
      catch (sbx200m e) { throw new ZalreNoAuthenticodesignerException(e); } }
  }

  [Description("Use this property to read the output the component object has produced.")]
  [Category("AuthenticodeSigner")]
  [Browsable(false)]
  [ReadOnly(true)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  public byte[] OutputBytes {
    // Read-only; the engine fills it and this getter only reads obj.u().
    get { try { return obj.u(); }
      catch (sbx200m e) { throw new ZalreNoAuthenticodesignerException(e); } }
  }

  [Description("The file to save the signed executable to.")]
  [Category("AuthenticodeSigner")]
  [Browsable(true)]
  [DefaultValue("")]
  public string OutputFile {
    get { try { return obj.v(); }
      catch (sbx200m e) { throw new ZalreNoAuthenticodesignerException(e); } }
    // The constructor seeds "" through the same f(string) overload.
    set { try { obj.f(value); }
      catch (sbx200m e) { throw new ZalreNoAuthenticodesignerException(e); } }
  }

  [Description("The stream where the signed executable should be written to.")]
  [Category("AuthenticodeSigner")]
  [Browsable(false)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  [DefaultValue(null)]
  public Stream OutputStream {
    get { try { return obj.w(); }
      catch (sbx200m e) { throw new ZalreNoAuthenticodesignerException(e); } }
    // The stream is handed to the engine as given.
    set { try { obj.b(value); }
      catch (sbx200m e) { throw new ZalreNoAuthenticodesignerException(e); } }
  }

  [Description("Specifies a pre-defined profile to apply when creating the signature.")]
  [Category("AuthenticodeSigner")]
  [Browsable(true)]
  [DefaultValue("")]
  public string Profile {
    get { try { return obj.bc(); }
      catch (sbx200m e) { throw new ZalreNoAuthenticodesignerException(e); } }
    // The constructor seeds "" through the same j(string) overload.
    set { try { obj.j(value); }
      catch (sbx200m e) { throw new ZalreNoAuthenticodesignerException(e); } }
  }

  [Description("Specifies whether to remove any existing signatures before signing.")]
  [Category("AuthenticodeSigner")]
  [Browsable(true)]
  [DefaultValue(false)]
  public bool RemoveExistingSignatures {
    get { try { return obj.x(); }
      catch (sbx200m e) { throw new ZalreNoAuthenticodesignerException(e); } }
    // The constructor seeds false through the same a(bool) overload.
    set { try { obj.a(value); }
      catch (sbx200m e) { throw new ZalreNoAuthenticodesignerException(e); } }
  }

  [Description("Specifies the kind(s) of revocation check to perform.")]
  [Category("AuthenticodeSigner")]
  [Browsable(true)]
  [DefaultValue(AuthenticodesignerRevocationChecks.crcAuto)]
  public AuthenticodesignerRevocationChecks RevocationCheck {
    // The engine keeps an int, and the getter casts it straight to the enum, so an int with no
    // named member comes back as an unnamed enum value rather than an error.
    get { try { return (AuthenticodesignerRevocationChecks) obj.a8(); }
      catch (sbx200m e) { throw new ZalreNoAuthenticodesignerException(e); } }
    // Any enum value, named or not, reaches the engine as its int.
    set { try { obj.c((int)value); }
      catch (sbx200m e) { throw new ZalreNoAuthenticodesignerException(e); } }
  }

  [Description("Sets human-readable signature description.")]
  [Category("AuthenticodeSigner")]
  [Browsable(true)]
  [DefaultValue("")]
  public string SignatureDescription {
    get { try { return obj.aa(); }
      catch (sbx200m e) { throw new ZalreNoAuthenticodesignerException(e); } }
    // The constructor seeds "" through g(string).
    set { try { obj.g(value); }
      catch (sbx200m e) { throw new ZalreNoAuthenticodesignerException(e); } }
  }

  [Description("Sets the URL to include in the signature.")]
  [Category("AuthenticodeSigner")]
  [Browsable(true)]
  [DefaultValue("")]
  public string SignatureURL {
    get { try { return obj.ab(); }
      catch (sbx200m e) { throw new ZalreNoAuthenticodesignerException(e); } }
    // The constructor seeds "" through h(string).
    set { try { obj.h(value); }
      catch (sbx200m e) { throw new ZalreNoAuthenticodesignerException(e); } }
  }

  [Description("Sets the signature statement type.")]
  [Category("AuthenticodeSigner")]
  [Browsable(true)]
  [DefaultValue(AuthenticodesignerStatementTypes.acsIndividual)]
  public AuthenticodesignerStatementTypes StatementType {
    // The cast back to the enum accepts any int the engine holds.
    get { try { return (AuthenticodesignerStatementTypes) obj.an(); }
      catch (sbx200m e) { throw new ZalreNoAuthenticodesignerException(e); } }
    // The constructor calls this a(int) overload with 1.
    set { try { obj.a((int)value); }
      catch (sbx200m e) { throw new ZalreNoAuthenticodesignerException(e); } }
  }

  [Description("The address of the timestamping server.")]
  [Category("AuthenticodeSigner")]
  [Browsable(true)]
  [DefaultValue("")]
  public string TimestampServer {
    get { try { return obj.ao(); }
      catch (sbx200m e) { throw new ZalreNoAuthenticodesignerException(e); } }
    // The constructor seeds "" through i(string).
    set { try { obj.i(value); }
      catch (sbx200m e) { throw new ZalreNoAuthenticodesignerException(e); } }
  }

  [Description("Sets the signature timestamp type.")]
  [Category("AuthenticodeSigner")]
  [Browsable(true)]
  [DefaultValue(AuthenticodesignerTimestampTypes.actTrusted)]
  public AuthenticodesignerTimestampTypes TimestampType {
    get { try { return (AuthenticodesignerTimestampTypes) obj.ap(); }
      catch (sbx200m e) { throw new ZalreNoAuthenticodesignerException(e); } }
    // The constructor calls this b(int) overload with 2.
    set { try { obj.b((int)value); }
      catch (sbx200m e) { throw new ZalreNoAuthenticodesignerException(e); } }
  }

  [Description("Contains the complete log of the certificate validation routine.")]
  [Category("AuthenticodeSigner")]
  [Browsable(false)]
  [ReadOnly(true)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  [DefaultValue("")]
  public string ValidationLog {
    // Read-only; the text comes from obj.ba().
    get { try { return obj.ba(); }
      catch (sbx200m e) { throw new ZalreNoAuthenticodesignerException(e); } }
  }

  // methods

  public string Config(string configurationString) {
    // The deferred key check shared by every public method runs sbx200b.a with the stored key
    // once, when neither the constructor nor an earlier call has done so.
    if (!rtk_pass) {
      sbx200b.a(218, typeof(Authenticodesigner), rtk);
      rtk_pass = true;
    }
    // "NodeID" is answered by sbx200c.a() without reaching the engine, so exceptions from that
    // call are not converted. Every other string goes to obj.bn.
    if (configurationString == "NodeID") return sbx200c.a();
    try { return obj.bn(configurationString); }
    catch (sbx200m e) { throw new ZalreNoAuthenticodesignerException(e); }
  }

  public string ExtractAsyncData(string asyncReply) {
    if (!rtk_pass) {
      sbx200b.a(218, typeof(Authenticodesigner), rtk);
      rtk_pass = true;
    }
    // asyncReply is forwarded to obj.b(string), and engine errors surface as
    // ZalreNoAuthenticodesignerException.
    try { return obj.b(asyncReply); }
    catch (sbx200m e) { throw new ZalreNoAuthenticodesignerException(e); }
  }

  public void Sign() {
    if (!rtk_pass) {
      sbx200b.a(218, typeof(Authenticodesigner), rtk);
      rtk_pass = true;
    }
    // Takes no arguments, so it reads nothing from this wrapper itself; its inputs are whatever
    // the property setters have already pushed to the engine.
    try { obj.d(); }
    catch (sbx200m e) { throw new ZalreNoAuthenticodesignerException(e); }
  }

  public string SignAsyncBegin() {
    if (!rtk_pass) {
      sbx200b.a(218, typeof(Authenticodesigner), rtk);
      rtk_pass = true;
    }
    // Returns the engine's string from obj.g() as is.
    try { return obj.g(); }
    catch (sbx200m e) { throw new ZalreNoAuthenticodesignerException(e); }
  }

  public void SignAsyncEnd(string asyncReply) {
    if (!rtk_pass) {
      sbx200b.a(218, typeof(Authenticodesigner), rtk);
      rtk_pass = true;
    }
    // The reply string goes to obj.a(string), an overload distinct from the bool, int and stream
    // forms of a.
    try { obj.a(asyncReply); }
    catch (sbx200m e) { throw new ZalreNoAuthenticodesignerException(e); }
  }

  public void SignExternal() {
    if (!rtk_pass) {
      sbx200b.a(218, typeof(Authenticodesigner), rtk);
      rtk_pass = true;
    }
    // Forwards to obj.e(), and an sbx200m from the engine becomes
    // ZalreNoAuthenticodesignerException like every other method here.
    try { obj.e(); }
    catch (sbx200m e) { throw new ZalreNoAuthenticodesignerException(e); }
  }
}

}
