/*
 * Offers signed-message verification by forwarding most properties and all four public methods to
 * one inner sbx200c0 object, and turning its sbx200m failures into ZalreNoException or
 * ZalreNoMessageverifierException. License and disposal state stay in this wrapper. rtk and
 * rtk_pass drive a one-time sbx200b.a check, which Config, GetSignatureType, Verify and
 * VerifyDetached run first if the constructor did not. The inner object receives this instance
 * when it is built. The public Fire methods copy their arguments into event-args objects, raise
 * the matching event, and report any handler exception back to obj.
 */
using System;
using System.Web;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.IO;
using System.Security;

namespace nsoftware.ZalreNo {
/// <summary>
///   The Messageverifier component is used to verify PKCS#7/CMS signed messages.
/// </summary>
public class Messageverifier : IDisposable, sbx200cz, sbx200o {
  /// <summary>
  /// Inner object that holds the verification state. It is created once in the constructor with
  /// this instance and syncObj, and disposed in MyDispose.
  /// </summary>
  private sbx200c0 obj;
  /// <summary>
  /// Lock object handed to the inner object when it is built. SyncRoot reads and writes through
  /// obj, not through this field.
  /// </summary>
  private object syncObj;

  #region static routines
  private static readonly object licenseManagerLock = new object();

  /// <summary>
  /// Always returns null, so GetHttpContext yields null unless httpCtx has been set.
  /// </summary>
  private static object GetHttpContextBase() {
    return null;
  }

  /// <summary>
  /// Returns httpCtx when it is non-null, otherwise the base lookup. Any exception from either path
  /// is swallowed and turned into null.
  /// </summary>
  private static object GetHttpContext () {
    // In complex medium trust apps GetHttpContext may throw an exception, we need to process it
    try {
      return httpCtx != null ? httpCtx : GetHttpContextBase ();
    } catch {
      return null;
    }
  }

  /// <summary>
  /// Static, so one value is shared by every instance. It starts as null, which sends
  /// GetHttpContext to GetHttpContextBase.
  /// </summary>
  private static object httpCtx = null;

  #endregion
  
  ///<summary>Runtime license key (derived automatically from the development license).</summary>
  [Browsable(false)]
  [DefaultValue("")]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
  [Category("MessageVerifier")]
  [Description("Runtime license key (derived automatically from the development license).")]
  public string RuntimeLicense {
    // Returns the cached key when it is non-empty. Otherwise it asks sbx200b.a with the constant
    // 278 and this type, and caches the answer. For example, when rtk is null and the lookup
    // throws, rtk stays null and the caller gets an empty string rather than null.
    get {
      if (rtk != null && rtk.Length > 0) {
        return rtk;
      }
      try {
        // Passed by reference as the lookup requires; its value afterwards is not used.
        int keyint = 0;
        rtk = sbx200b.a(278, typeof(Messageverifier), ref keyint);
      } catch (Exception) { }
      // Only a non-empty result is forwarded to sbx200e.a, so a failed or empty lookup skips that
      // call.
      if (!String.IsNullOrEmpty(rtk)) {
        sbx200e.a(rtk);
      }
      if (rtk != null) {
        return rtk;
      }
      return "";
    }
    set {
      // A single dash acts as a reset: the cached key is dropped, sbx200e.a gets an empty string,
      // and the next getter read repeats the lookup.
      if (value == "-") {
        rtk = null;
        sbx200e.a("");
        return;
      }
      // Null or empty values are ignored, so assigning them keeps the previous key instead of
      // clearing it; only the dash clears it.
      if (value != null && value.Length > 0) {
        rtk = value;
        sbx200e.a(rtk);
      }
    }
  }

  /// <summary>
  /// Cached license key. It is filled by the constructor argument, the setter or the getter's
  /// lookup, and handed to sbx200b.a by the deferred check.
  /// </summary>
  private string rtk;
  /// <summary>
  /// Becomes true once the license check has run or sbx200q.a() reported true. While it is false,
  /// the next call to Config, GetSignatureType, Verify or VerifyDetached runs sbx200b.a(278, ...)
  /// with rtk and then sets it, so later calls skip the check.
  /// </summary>
  private bool rtk_pass;
  /// <summary>
  /// Released and cleared in MyDispose.
  /// </summary>
  private License lob;

  #region Constructors and destructors.

  /// <summary>
  /// Creates a new Messageverifier instance.
  /// </summary>
  public Messageverifier() : this((IContainer)null, (String)null) {
  }

  /// <summary>
  /// Same as the two-argument constructor with no container. A non-null key is checked at once
  /// instead of on first use.
  /// </summary>
  public Messageverifier(String rtk) : this((IContainer)null, rtk) {
  }

  ///<summary>Creates a new Messageverifier instance.</summary>
  public Messageverifier(IContainer container) : this(container, (String)null) {
  }

  ///<summary>Creates a new Messageverifier instance.</summary>
  public Messageverifier(IContainer container, String rtk) {
    // Adds this instance to a supplied container; a null container leaves the component
    // standalone.
    if (container != null) {
      container.Add((object)this as IComponent);
    }

    sbx200e.a();

    // Builds the sync object and the inner object, then passes empty strings through the same
    // calls the DataFile, HashAlgorithm, InputFile and OutputFile setters use. An sbx200m thrown
    // here is swallowed, so construction finishes even if this block stops part-way.
    try {
      syncObj = new object();
      obj = new sbx200c0(this, syncObj);
      obj.d("");
      obj.a("");
      obj.b("");
      obj.c("");
    } catch (sbx200m) {
    }

    // Decides whether the license check is already met. When sbx200q.a() is true, no key is
    // needed. Otherwise a non-null key is cached, checked through sbx200b.a and forwarded to
    // sbx200e.a. With neither, rtk_pass stays false and the check waits for the first public
    // method call, using whatever rtk holds then.
    if (sbx200q.a()) {
      rtk_pass = true;
    } else if (rtk != null) {
      this.rtk = rtk;
      sbx200b.a(278, typeof(Messageverifier), rtk);
      rtk_pass = true;
      sbx200e.a(rtk);
    }
  }

  /// <summary>
  /// Disposes lob and clears it, so a repeated call skips it. obj is disposed but the field is not
  /// cleared.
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

  /// <summary>
  /// Only the disposing path does any work; a call with false releases nothing here.
  /// </summary>
  protected virtual void Dispose(bool disposing) {
    if (disposing) {
      MyDispose();
    }
  }

  public void Dispose() {
    Dispose(true);

    // Finalization is suppressed because the cleanup has already run.
    GC.SuppressFinalize(this);
  }

  /// <summary>Information about errors during PKCS#7 message verification.</summary>
  [Description("Information about errors during PKCS#7 message verification.")]
  public event OnErrorHandler OnError;

  public delegate void OnErrorHandler (object sender, MessageverifierErrorEventArgs e);
  
  /// <summary>This event notifies the application about an underlying control flow event.</summary>
  [Description("This event notifies the application about an underlying control flow event.")]
  public event OnNotificationHandler OnNotification;

  public delegate void OnNotificationHandler (object sender, MessageverifierNotificationEventArgs e);
  
  /// <summary>Allows to work with underlying SBB component.</summary>
  [Description("Allows to work with underlying SBB component.")]
  public event OnSupercoreInterceptHandler OnSupercoreIntercept;

  public delegate void OnSupercoreInterceptHandler (object sender, MessageverifierSupercoreInterceptEventArgs e);
  
  /// <summary>Signifies the start of signature validation.</summary>
  [Description("Signifies the start of signature validation.")]
  public event OnSignatureFoundHandler OnSignatureFound;

  public delegate void OnSignatureFoundHandler (object sender, MessageverifierSignatureFoundEventArgs e);
  
  /// <summary>Marks the completion of the signature validation routine.</summary>
  [Description("Marks the completion of the signature validation routine.")]
  public event OnSignatureValidatedHandler OnSignatureValidated;

  public delegate void OnSignatureValidatedHandler (object sender, MessageverifierSignatureValidatedEventArgs e);
  
  /// <summary>Signifies the start of a timestamp validation routine.</summary>
  [Description("Signifies the start of a timestamp validation routine.")]
  public event OnTimestampFoundHandler OnTimestampFound;

  public delegate void OnTimestampFoundHandler (object sender, MessageverifierTimestampFoundEventArgs e);
  
  /// <summary>Reports the completion of the timestamp validation routine.</summary>
  [Description("Reports the completion of the timestamp validation routine.")]
  public event OnTimestampValidatedHandler OnTimestampValidated;

  public delegate void OnTimestampValidatedHandler (object sender, MessageverifierTimestampValidatedEventArgs e);
  
  /// <summary>Gets or sets an object that can be used to synchronize access to this component.</summary>
  [Browsable(false)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  [Description("Gets or sets an object that can be used to synchronize access to this component.")]
  public Object SyncRoot {
    // Both directions are delegated to the inner object; this wrapper keeps no copy of an assigned
    // value.
    get {
      return obj.du ();
    }
    set {
      obj.h (value);
    }
  }

  /// <summary>
  /// Raises OnSupercoreIntercept with the operation id, identifier and underlying object; no args
  /// are built when no handler is attached. A handler exception is not rethrown. It is wrapped in
  /// an sbx200m built with -1 and a message naming the event, reported to any OnError handler with
  /// that wrapper's code and description, then handed to obj. For example, a handler throwing
  /// "boom" yields a wrapper message ending "event handler: boom".
  /// </summary>
  [EditorBrowsable (EditorBrowsableState.Never)]
  public void FireSupercoreIntercept(int opId, string id, object sbbObj) {
    if (OnSupercoreIntercept != null) {
      MessageverifierSupercoreInterceptEventArgs e = new MessageverifierSupercoreInterceptEventArgs();
      // Every Fire method copies Charset from obj.l() into its args before the handler runs.
      e.Charset = obj.l();
      e._opId = opId;
      e._id = id;
      e._obj = sbbObj;
      try {
        OnSupercoreIntercept(this, e);
      } catch (Exception ex) {
        sbx200m xex = new sbx200m(ex, -1, "An unhandled error occurred in the SupercoreIntercept event handler: " + ex.Message);
        if (OnError !=null) { 
          MessageverifierErrorEventArgs errorEventArgs = new MessageverifierErrorEventArgs();
          errorEventArgs._ErrorCode = xex.a();
          errorEventArgs._Description = xex.b();
          OnError(this, errorEventArgs);
        }
        ((sbx200s)obj).a(xex);
      }
    }
  }

  /// <summary>
  /// Raises OnError with the given code and description. If that handler throws, the wrapped
  /// exception goes only to obj and not back to OnError, so a failing error handler is not
  /// re-entered.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public void FireError(int errorCode, string description) {
    if (OnError != null) {
      MessageverifierErrorEventArgs e = new MessageverifierErrorEventArgs();
      e.Charset = obj.l();
      e._ErrorCode = errorCode;
      e._Description = description;
      try {
        OnError(this, e);
      } catch (Exception ex) {
        sbx200m xex = new sbx200m(ex, -1, "An unhandled error occurred in the Error event handler: " + ex.Message);
        ((sbx200s)obj).a(xex);
      }
    }
  }

  /// <summary>
  /// Raises OnNotification with the event id and parameter. Handler failures follow the same
  /// OnError-then-obj path as FireSupercoreIntercept.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public void FireNotification(string eventID, string eventParam) {
    if (OnNotification != null) {
      MessageverifierNotificationEventArgs e = new MessageverifierNotificationEventArgs();
      e.Charset = obj.l();
      e._EventID = eventID;
      e._EventParam = eventParam;
      try {
        OnNotification(this, e);
      } catch (Exception ex) {
        sbx200m xex = new sbx200m(ex, -1, "An unhandled error occurred in the Notification event handler: " + ex.Message);
        if (OnError !=null) { 
          MessageverifierErrorEventArgs errorEventArgs = new MessageverifierErrorEventArgs();
          errorEventArgs._ErrorCode = xex.a();
          errorEventArgs._Description = xex.b();
          OnError(this, errorEventArgs);
        }
        ((sbx200s)obj).a(xex);
      }
    }
  }

  /// <summary>
  /// Raises OnSignatureFound. validateSignature and validateChain are one-element in/out arrays, so
  /// each must hold at least one element when a handler is attached. Element 0 of each seeds the
  /// args.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public void FireSignatureFound(string issuerRDN, byte[] serialNumber, byte[] subjectKeyID, bool certFound, bool[] validateSignature, bool[] validateChain) {
    if (OnSignatureFound != null) {
      MessageverifierSignatureFoundEventArgs e = new MessageverifierSignatureFoundEventArgs();
      e.Charset = obj.l();
      e._IssuerRDN = issuerRDN;
      e._SerialNumber = serialNumber;
      e._SubjectKeyID = subjectKeyID;
      e._CertFound = certFound;
      e._ValidateSignature = validateSignature[0];
      e._ValidateChain = validateChain[0];
      try {
        OnSignatureFound(this, e);
      } catch (Exception ex) {
        sbx200m xex = new sbx200m(ex, -1, "An unhandled error occurred in the SignatureFound event handler: " + ex.Message);
        if (OnError !=null) { 
          MessageverifierErrorEventArgs errorEventArgs = new MessageverifierErrorEventArgs();
          errorEventArgs._ErrorCode = xex.a();
          errorEventArgs._Description = xex.b();
          OnError(this, errorEventArgs);
        }
        ((sbx200s)obj).a(xex);
      }
      // The write-back runs after the try/catch, so values left in e before a handler threw are
      // still returned. With no handler, the arrays are left as passed. For example, an input of
      // {true} comes back as {false} when e holds false afterwards.
      validateSignature[0] = e._ValidateSignature;
      validateChain[0] = e._ValidateChain;
    }
  }

  /// <summary>
  /// Raises OnSignatureValidated with the signer's identity and the numeric result, copied
  /// unchanged. Nothing flows back to the caller.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public void FireSignatureValidated(string issuerRDN, byte[] serialNumber, byte[] subjectKeyID, int validationResult) {
    if (OnSignatureValidated != null) {
      MessageverifierSignatureValidatedEventArgs e = new MessageverifierSignatureValidatedEventArgs();
      e.Charset = obj.l();
      e._IssuerRDN = issuerRDN;
      e._SerialNumber = serialNumber;
      e._SubjectKeyID = subjectKeyID;
      e._ValidationResult = validationResult;
      try {
        OnSignatureValidated(this, e);
      } catch (Exception ex) {
        sbx200m xex = new sbx200m(ex, -1, "An unhandled error occurred in the SignatureValidated event handler: " + ex.Message);
        if (OnError !=null) { 
          MessageverifierErrorEventArgs errorEventArgs = new MessageverifierErrorEventArgs();
          errorEventArgs._ErrorCode = xex.a();
          errorEventArgs._Description = xex.b();
          OnError(this, errorEventArgs);
        }
        ((sbx200s)obj).a(xex);
      }
    }
  }

  /// <summary>
  /// Works like FireSignatureFound for a timestamp: validateTimestamp and validateChain are
  /// one-element in/out arrays, seeded from element 0.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public void FireTimestampFound(string issuerRDN, byte[] serialNumber, byte[] subjectKeyID, bool certFound, bool[] validateTimestamp, bool[] validateChain) {
    if (OnTimestampFound != null) {
      MessageverifierTimestampFoundEventArgs e = new MessageverifierTimestampFoundEventArgs();
      e.Charset = obj.l();
      e._IssuerRDN = issuerRDN;
      e._SerialNumber = serialNumber;
      e._SubjectKeyID = subjectKeyID;
      e._CertFound = certFound;
      e._ValidateTimestamp = validateTimestamp[0];
      e._ValidateChain = validateChain[0];
      try {
        OnTimestampFound(this, e);
      } catch (Exception ex) {
        sbx200m xex = new sbx200m(ex, -1, "An unhandled error occurred in the TimestampFound event handler: " + ex.Message);
        if (OnError !=null) { 
          MessageverifierErrorEventArgs errorEventArgs = new MessageverifierErrorEventArgs();
          errorEventArgs._ErrorCode = xex.a();
          errorEventArgs._Description = xex.b();
          OnError(this, errorEventArgs);
        }
        ((sbx200s)obj).a(xex);
      }
      // Written back even when the handler threw, and only when a handler is attached.
      validateTimestamp[0] = e._ValidateTimestamp;
      validateChain[0] = e._ValidateChain;
    }
  }

  /// <summary>
  /// Raises OnTimestampValidated with the time string and the three integer results copied
  /// unchanged. Handler failures take the OnError-then-obj path.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public void FireTimestampValidated(string issuerRDN, byte[] serialNumber, byte[] subjectKeyID, string time, int validationResult, int chainValidationResult, int chainValidationDetails) {
    if (OnTimestampValidated != null) {
      MessageverifierTimestampValidatedEventArgs e = new MessageverifierTimestampValidatedEventArgs();
      e.Charset = obj.l();
      e._IssuerRDN = issuerRDN;
      e._SerialNumber = serialNumber;
      e._SubjectKeyID = subjectKeyID;
      e._Time = time;
      e._ValidationResult = validationResult;
      e._ChainValidationResult = chainValidationResult;
      e._ChainValidationDetails = chainValidationDetails;
      try {
        OnTimestampValidated(this, e);
      } catch (Exception ex) {
        sbx200m xex = new sbx200m(ex, -1, "An unhandled error occurred in the TimestampValidated event handler: " + ex.Message);
        if (OnError !=null) { 
          MessageverifierErrorEventArgs errorEventArgs = new MessageverifierErrorEventArgs();
          errorEventArgs._ErrorCode = xex.a();
          errorEventArgs._Description = xex.b();
          OnError(this, errorEventArgs);
        }
        ((sbx200s)obj).a(xex);
      }
    }
  }

  #endregion

  #region Public properties

///<summary>A collection of certificates included in the electronic signature.</summary>
[Browsable(false)]
[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
[Category("MessageVerifier")]
[Description("A collection of certificates included in the electronic signature.")]
public CertificateList Certificates {
  get {
    try {
      // A null from the inner object gives null rather than an empty list. A non-null one is
      // wrapped with flag true, while KnownCertificates passes false.
      sbx200t ret = obj.o();
      return ret != null ? new CertificateList(ret, true, 0) : null;
    } catch (sbx200m ex) {
      // The four collection properties rethrow as the base ZalreNoException. The other properties
      // rethrow as ZalreNoMessageverifierException.
      throw new ZalreNoException(ex);
    }
  }
}

///<summary>Additional certificates for chain validation.</summary>
[Category("MessageVerifier")]
[Browsable(false)]
[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
[Description("Additional certificates for chain validation.")]
public CertificateList KnownCertificates {
  get {
    try {
      sbx200t ret = obj.ap();
      return ret != null ? new CertificateList(ret, false, 0) : null;
    } catch (sbx200m ex) {
      throw new ZalreNoException(ex);
    }
  }
  set {
    try {
      // Stores the list's underlying object, not the wrapper; null is passed through as null.
      obj.a(value != null ? (sbx200t) value.GetUnderlyingObject() : null);
    } catch (sbx200m ex) {
      throw new ZalreNoException(ex);
    }
  }
}

///<summary>Custom signature attributes that are covered by the electronic signature.</summary>
[Category("MessageVerifier")]
[Browsable(false)]
[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
[Description("Custom signature attributes that are covered by the electronic signature.")]
public SignatureAttributeList SignedAttributes {
  get {
    try {
      sbx200au ret = obj.p();
      // Wrapped with flag true, like UnsignedAttributes; null stays null.
      return ret != null ? new SignatureAttributeList(ret, true, 0) : null;
    } catch (sbx200m ex) {
      throw new ZalreNoException(ex);
    }
  }
}

///<summary>The certificate that was used to create the signature.</summary>
[Browsable(false)]
[Category("MessageVerifier")]
[ReadOnly(true)]
[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
[Description("The certificate that was used to create the signature.")]
public Certificate SigningCertificate {
  get {
    try {
      sbx200v ret = obj.aq();
      return ret != null ? new Certificate(ret) : null;
    } catch (sbx200m ex) {
      throw new ZalreNoMessageverifierException(ex);
    }
  }
}

/// <summary>
/// Returning false tells the designer not to persist SigningCertificate; Timestamp and
/// TSACertificate do the same below.
/// </summary>
[EditorBrowsable(EditorBrowsableState.Never)]
private bool ShouldSerializeSigningCertificate() {
  return false;
}

///<summary>Contains the timestamp which is being validated.</summary>
[Browsable(false)]
[Category("MessageVerifier")]
[ReadOnly(true)]
[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
[Description("Contains the timestamp which is being validated.")]
public TimestampInfo Timestamp {
  get {
    try {
      sbx200ak ret = obj.au();
      return ret != null ? new TimestampInfo(ret) : null;
    } catch (sbx200m ex) {
      throw new ZalreNoMessageverifierException(ex);
    }
  }
}

[EditorBrowsable(EditorBrowsableState.Never)]
private bool ShouldSerializeTimestamp() {
  return false;
}

///<summary>The certificate of the Time Stamping Authority.</summary>
[Browsable(false)]
[Category("MessageVerifier")]
[ReadOnly(true)]
[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
[Description("The certificate of the Time Stamping Authority.")]
public Certificate TSACertificate {
  get {
    try {
      // The @ prefix lets the C# keyword "as" name the inner member.
      sbx200v ret = obj.@as();
      return ret != null ? new Certificate(ret) : null;
    } catch (sbx200m ex) {
      throw new ZalreNoMessageverifierException(ex);
    }
  }
}

[EditorBrowsable(EditorBrowsableState.Never)]
private bool ShouldSerializeTSACertificate() {
  return false;
}

///<summary>Custom unsigned attributes included in the electronic signature.</summary>
[Browsable(false)]
[Category("MessageVerifier")]
[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
[Description("Custom unsigned attributes included in the electronic signature.")]
public SignatureAttributeList UnsignedAttributes {
  get {
    try {
      sbx200au ret = obj.q();
      return ret != null ? new SignatureAttributeList(ret, true, 0) : null;
    } catch (sbx200m ex) {
      throw new ZalreNoException(ex);
    }
  }
}

///<summary>Returns a signature's claimed signing time.</summary>
[Browsable(false)]
[Category("MessageVerifier")]
[DefaultValue("")]
[ReadOnly(true)]
[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
[Description("Returns a signature's claimed signing time.")]
public string ClaimedSigningTime {
  get {
    try {
      return obj.t();
    } catch (sbx200m ex) {
      throw new ZalreNoMessageverifierException(ex);
    }
  }
}

///<summary>A content type property of the signed message.</summary>
[Browsable(false)]
[Category("MessageVerifier")]
[DefaultValue("")]
[ReadOnly(true)]
[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
[Description("A content type property of the signed message.")]
public string ContentType {
  get {
    try {
      return obj.s();
    } catch (sbx200m ex) {
      throw new ZalreNoMessageverifierException(ex);
    }
  }
}

///<summary>Use this property to pass the original signed data to component in the byte array form.</summary>
[Browsable(false)]
[Category("MessageVerifier")]
[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
[Description("Use this property to pass the original signed data to component in the byte array form.")]
public byte[] DataBytes {
  get {
    try {
      return obj.ao();
    } catch (sbx200m ex) {
      throw new ZalreNoMessageverifierException(ex);
    }
  }
  set {
    try {
      // The array is cloned before it is handed over, so later edits to the caller's array do not
      // reach the component. Null is forwarded as null.
      obj.b((value != null) ? (byte[]) value.Clone() : null);
    } catch (sbx200m ex) {
      throw new ZalreNoMessageverifierException(ex);
    }
  }
}

///<summary>The name of the file containing the original signed data.</summary>
[Browsable(true)]
[Category("MessageVerifier")]
[DefaultValue("")]
[Description("The name of the file containing the original signed data.")]
public string DataFile {
  get {
    try {
      return obj.x();
    } catch (sbx200m ex) {
      throw new ZalreNoMessageverifierException(ex);
    }
  }
  set {
    try {
      // The constructor resets this value through the same call with an empty string.
      obj.d(value);
    } catch (sbx200m ex) {
      throw new ZalreNoMessageverifierException(ex);
    }
  }
}

///<summary>A stream containing the originally signed data.</summary>
[Browsable(false)]
[Category("MessageVerifier")]
[DefaultValue(null)]
[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
[Description("A stream containing the originally signed data.")]
public Stream DataStream {
  get {
    try {
      return obj.ad();
    } catch (sbx200m ex) {
      throw new ZalreNoMessageverifierException(ex);
    }
  }
  set {
    try {
      // The wrapper passes the caller's stream object itself, unlike the byte-array setters, which
      // clone.
      obj.d(value);
    } catch (sbx200m ex) {
      throw new ZalreNoMessageverifierException(ex);
    }
  }
}

///<summary>Hash algorithm which was used to calculate the signature.</summary>
[Browsable(true)]
[Category("MessageVerifier")]
[DefaultValue("")]
[Description("Hash algorithm which was used to calculate the signature.")]
public string HashAlgorithm {
  get {
    try {
      return obj.r();
    } catch (sbx200m ex) {
      throw new ZalreNoMessageverifierException(ex);
    }
  }
  set {
    try {
      obj.a(value);
    } catch (sbx200m ex) {
      throw new ZalreNoMessageverifierException(ex);
    }
  }
}

///<summary>Use this property to pass the input to component in the byte array form.</summary>
[Browsable(false)]
[Category("MessageVerifier")]
[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
[Description("Use this property to pass the input to component in the byte array form.")]
public byte[] InputBytes {
  get {
    try {
      return obj.ag();
    } catch (sbx200m ex) {
      throw new ZalreNoMessageverifierException(ex);
    }
  }
  set {
    try {
      // Cloned like DataBytes, so the caller can reuse its buffer after assignment.
      obj.a((value != null) ? (byte[]) value.Clone() : null);
    } catch (sbx200m ex) {
      throw new ZalreNoMessageverifierException(ex);
    }
  }
}

///<summary>Path to the file containing the signed message.</summary>
[Browsable(true)]
[Category("MessageVerifier")]
[DefaultValue("")]
[Description("Path to the file containing the signed message.")]
public string InputFile {
  get {
    try {
      return obj.v();
    } catch (sbx200m ex) {
      throw new ZalreNoMessageverifierException(ex);
    }
  }
  set {
    try {
      obj.b(value);
    } catch (sbx200m ex) {
      throw new ZalreNoMessageverifierException(ex);
    }
  }
}

///<summary>The stream containing the signed message.</summary>
[Browsable(false)]
[Category("MessageVerifier")]
[DefaultValue(null)]
[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
[Description("The stream containing the signed message.")]
public Stream InputStream {
  get {
    try {
      return obj.aa();
    } catch (sbx200m ex) {
      throw new ZalreNoMessageverifierException(ex);
    }
  }
  set {
    try {
      obj.b(value);
    } catch (sbx200m ex) {
      throw new ZalreNoMessageverifierException(ex);
    }
  }
}

///<summary>Use this property to read the output the component object has produced.</summary>
[Browsable(false)]
[Category("MessageVerifier")]
[ReadOnly(true)]
[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
[Description("Use this property to read the output the component object has produced.")]
public byte[] OutputBytes {
  get {
    try {
      // Returned as the inner object gives it; the wrapper adds no copy here.
      return obj.an();
    } catch (sbx200m ex) {
      throw new ZalreNoMessageverifierException(ex);
    }
  }
}

///<summary>Path to the file to save the extracted data to.</summary>
[Browsable(true)]
[Category("MessageVerifier")]
[DefaultValue("")]
[Description("Path to the file to save the extracted data to.")]
public string OutputFile {
  get {
    try {
      return obj.w();
    } catch (sbx200m ex) {
      throw new ZalreNoMessageverifierException(ex);
    }
  }
  set {
    try {
      obj.c(value);
    } catch (sbx200m ex) {
      throw new ZalreNoMessageverifierException(ex);
    }
  }
}

///<summary>The stream to save the extracted data to.</summary>
[Browsable(false)]
[Category("MessageVerifier")]
[DefaultValue(null)]
[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
[Description("The stream to save the extracted data to.")]
public Stream OutputStream {
  get {
    try {
      return obj.ab();
    } catch (sbx200m ex) {
      throw new ZalreNoMessageverifierException(ex);
    }
  }
  set {
    try {
      obj.c(value);
    } catch (sbx200m ex) {
      throw new ZalreNoMessageverifierException(ex);
    }
  }
}

///<summary>The signature validation result.</summary>
[Browsable(false)]
[Category("MessageVerifier")]
[DefaultValue(MessageverifierSignatureValidationResults.svtValid)]
[ReadOnly(true)]
[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
[Description("The signature validation result.")]
public MessageverifierSignatureValidationResults SignatureValidationResult {
  get {
    try {
      // The inner integer is cast straight to the enum, so a value with no named member comes
      // through as an unnamed enum value, not an error.
      return (MessageverifierSignatureValidationResults) obj.n();
    } catch (sbx200m ex) {
      throw new ZalreNoMessageverifierException(ex);
    }
  }
}

///<summary>Indicates whether or not the signature is timestamped.</summary>
[Browsable(false)]
[Category("MessageVerifier")]
[DefaultValue(false)]
[ReadOnly(true)]
[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
[Description("Indicates whether or not the signature is timestamped.")]
public bool Timestamped {
  get {
    try {
      return obj.at();
    } catch (sbx200m ex) {
      throw new ZalreNoMessageverifierException(ex);
    }
  }
}

///<summary>Contains the certified signing time.</summary>
[Browsable(false)]
[Category("MessageVerifier")]
[DefaultValue("")]
[ReadOnly(true)]
[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
[Description("Contains the certified signing time.")]
public string ValidatedSigningTime {
  get {
    try {
      return obj.u();
    } catch (sbx200m ex) {
      throw new ZalreNoMessageverifierException(ex);
    }
  }
}

  #endregion

  #region Public methods

///<summary>Returns the value of the requested configuration setting.</summary>
public string Config(string configurationString) {
  // Whichever of the four public methods runs first performs the deferred license check with the
  // current rtk, unless the constructor already did.
  if (rtk_pass == false) {
    sbx200b.a(278, typeof(Messageverifier), rtk);
    rtk_pass = true;
  }
  // "NodeID" is matched exactly and case-sensitively, and answered by sbx200c.a() without reaching
  // obj. Any other string, including a differently cased one, goes to obj.bn.
  if (configurationString == "NodeID") {
    return sbx200c.a();
  }

  try {
    return obj.bn(configurationString);
  } catch (sbx200m ex) {
    throw new ZalreNoMessageverifierException(ex);
  }
}

///<summary>Returns the detected type of the input message.</summary>
public int GetSignatureType() {
  if (rtk_pass == false) {
    sbx200b.a(278, typeof(Messageverifier), rtk);
    rtk_pass = true;
  }
  try {
    // Returns the inner object's detected type as a raw int, with no enum cast.
    return obj.a8();
  } catch (sbx200m ex) {
    throw new ZalreNoMessageverifierException(ex);
  }
}

///<summary>Validates the signatures and timestamps in the input message.</summary>
public void Verify() {
  if (rtk_pass == false) {
    sbx200b.a(278, typeof(Messageverifier), rtk);
    rtk_pass = true;
  }
  try {
    // Only sbx200m is converted to ZalreNoMessageverifierException; other exception types pass
    // through unwrapped.
    obj.a6();
  } catch (sbx200m ex) {
    throw new ZalreNoMessageverifierException(ex);
  }
}

/// <summary>
/// Same check-then-forward steps as Verify, but calls obj.a7 instead of obj.a6.
/// </summary>
public void VerifyDetached() {
  if (rtk_pass == false) {
    sbx200b.a(278, typeof(Messageverifier), rtk);
    rtk_pass = true;
  }
  try {
    obj.a7();
  } catch (sbx200m ex) {
    throw new ZalreNoMessageverifierException(ex);
  }
}

  #endregion

}
}
