/*
 * Wraps a single sbx200fc instance, created in the constructor, as a designer-friendly component.
 * Its properties forward reads and writes to that instance. Its operations run a one-time check
 * gated by rtk_pass and then call into it. Callbacks arrive through the public Fire methods, which
 * pack arguments into event-args objects and raise the matching .NET events. Every sbx200m thrown
 * by the inner object is rewrapped as ZalreNoException or ZalreNoSoapverifierException. The
 * expected order is to construct the component, set inputs and lists, attach handlers, call Verify
 * or another operation, read the results, and then call Dispose so the inner object is released.
 */
using System;
using System.IO;
using System.Text;
using System.ComponentModel;
namespace nsoftware.ZalreNo {
/// <summary>
/// Component facade over obj. It holds little state of its own: the runtime key, the flag recording
/// whether the check has run, the sync object handed to obj, and a License reference. Everything
/// else is read from or written to obj on each access.
/// </summary>
public class Soapverifier : IDisposable, sbx200fa, sbx200fb, sbx200o
{
  /// <summary>
  /// Created once in the constructor with this instance and syncObj, and disposed in MyDispose. If
  /// the sbx200fc constructor itself throws sbx200m, the empty catch leaves this null, and every
  /// later property or operation then throws NullReferenceException.
  /// </summary>
  private sbx200fc obj;
  /// <summary>
  /// A fresh lock object per instance, created before obj because the sbx200fc constructor receives
  /// it. This class never locks on it directly.
  /// </summary>
  private object syncObj;
  /// <summary>
  /// Runtime key. It comes from the constructor argument or the RuntimeLicense setter, or is filled
  /// lazily by the RuntimeLicense getter. A null value means no key is stored.
  /// </summary>
  private string rtk;
  /// <summary>
  /// Once true, operations skip the sbx200b.a check. The constructor sets it when sbx200q.a()
  /// returns true or when a key is supplied. Otherwise the first operation whose check returns
  /// without throwing sets it.
  /// </summary>
  private bool rtk_pass;

  #region Runtime license handling

  /// <summary>
  /// Static, so one instance is shared by every Soapverifier in the process.
  /// </summary>
  private static readonly object licenseManagerLock = new object();
  /// <summary>
  /// Released and set to null in MyDispose when it is non-null.
  /// </summary>
  private global::System.ComponentModel.License lob;

  #endregion

  #region HttpContext adapter

  /// <summary>
  /// Static, so a value stored here is returned to every instance by GetHttpContext.
  /// </summary>
  private static object httpCtx = null;            // if defined, this object receives HttpContext methods calls

  /// <summary>
  /// Always returns null; GetHttpContext falls back to it when httpCtx is unset.
  /// </summary>
  private static object GetHttpContextBase()
  {
    return null;
  }

  /// <summary>
  /// Returns httpCtx when it is set, otherwise the base result, which is null. Any exception also
  /// yields null, so a caller only ever has to handle null.
  /// </summary>
  private static object GetHttpContext()
  {
    try
    {
      if (httpCtx != null)
        return httpCtx;
      else
        return GetHttpContextBase();
    }
    catch
    {
      return null;
    }
  }

  #endregion

  /// <summary>
  /// The three shorter constructors all chain to the four-argument one, passing null for whatever
  /// they omit. A null rtk means no key is recorded at construction.
  /// </summary>
  public Soapverifier() : this(null, null) {}

  public Soapverifier(string rtk) : this(null, rtk) {}

  public Soapverifier(System.ComponentModel.IContainer container) : this(container, null) {}

  /// <summary>
  /// Order matters here. It registers with the container, calls sbx200e.a(), creates obj and seeds
  /// its defaults, then decides rtk_pass. It either returns early when sbx200q.a() is true, or
  /// stores and checks the given key.
  /// </summary>
  public Soapverifier(System.ComponentModel.IContainer container, string rtk)
  {
    // IContainer.Dispose disposes the components added to it, so a container-owned instance is
    // released along with its container.
    if (container != null)
      container.Add(this);

    // Called with no argument before obj exists. The key-taking overload is used later, once a key
    // is known.
    sbx200e.a();

    try
    {
      // Must precede the next line, since sbx200fc receives this lock object in its constructor.
      syncObj = new object();
      obj = new sbx200fc(this, syncObj);
      // These calls match, by overload, the calls made by the Encoding,
      // IgnoreChainValidationErrors, InputFile, OfflineMode, OutputFile, Profile, RevocationCheck
      // and SignatureIndex setters. A new component therefore starts with empty strings, false
      // flags, 1 through RevocationCheck's path and 0 through SignatureIndex's path.
      obj.h("");
      obj.c(false);
      obj.g("");
      obj.a(false);
      obj.d("");
      obj.f("");
      obj.b(1);
      obj.f(0);
      
      // The same call the ValidationMoment setter makes, seeded empty. An sbx200m from any seeding
      // call is swallowed, so construction carries on with whatever was set before it.
      obj.e("");
    }
    catch (sbx200m)
    {
    }


    // In this branch the constructor returns before this.rtk is stored, so a supplied key is not
    // kept. A later RuntimeLicense read then attempts the lazy lookup instead.
    if (sbx200q.a()) {
      rtk_pass = true;
      return;
    }

    // With a key, the constructor stores it and runs the check immediately. If sbx200b.a throws,
    // the exception leaves the constructor and rtk_pass stays false. If neither branch runs,
    // rtk_pass stays false and the first operation performs the check with a null rtk.
    if (rtk != null)
    {
      this.rtk = rtk;
      sbx200b.a(924, typeof(Soapverifier), rtk);
      rtk_pass = true;
      sbx200e.a(rtk);
      return;
    }

  }

  /// <summary>
  /// Reached only through Dispose(true). It releases lob if set and then disposes obj.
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

  /// <summary>
  /// Reading the property returns a cached non-empty key or tries a lookup. Writing stores a key,
  /// and the special value "-" clears it. The DefaultValue of "" reflects that the getter never
  /// returns null.
  /// </summary>
  [Description("Runtime license key (derived automatically from the development license).")]
  [Browsable(false)]
  [DefaultValue("")]
  [Category("SOAPVerifier")]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
  public string RuntimeLicense
  {
    get
    {
      // An empty string counts as absent, so a stored "" still triggers the lookup below.
      if (rtk != null && rtk.Length > 0)
        return rtk;

      try
      {
        // Passed by reference to the lookup; its value is not read afterwards.
        int r = 0;
        // Any exception here is swallowed, and rtk keeps its previous value, null or empty, so the
        // property then returns "".
        rtk = sbx200b.a(924, typeof(Soapverifier), ref r);
      }
      catch (Exception ex) {}       
      // Only a non-empty result is forwarded to sbx200e.a.
      if (!string.IsNullOrEmpty(rtk))
        sbx200e.a(rtk);

      return rtk ?? "";            // ?? is supported since C# 2.0 / Visual Studio 2005
    }

    set
    {
      // "-" clears the stored key and passes "" to sbx200e.a. rtk_pass is left unchanged, so
      // operations do not repeat the check after this. For example, setting "-" and then reading
      // the property runs the lookup again.
      if (value == "-")
      {
        this.rtk = null;
        sbx200e.a("");
        return;
      }
      // A null or empty value is ignored and the previous key stays in place.
      if (value != null && value.Length > 0)
      {
        this.rtk = value;
        sbx200e.a(rtk);
      } 
    }
  }

  /// <summary>
  /// With disposing false nothing is released; only the explicit Dispose path reaches MyDispose.
  /// </summary>
  protected virtual void Dispose(bool disposing)
  {
    if (disposing)
      MyDispose();     
  }

  /// <summary>
  /// Runs managed cleanup and then tells the garbage collector not to call a finalizer for this
  /// instance.
  /// </summary>
  public void Dispose()
  {
    Dispose(true);
    GC.SuppressFinalize(this);
  }

  /// <summary>
  /// Each event has its own delegate type, pairing the sender with that event's args class. The
  /// Fire methods always pass this component as sender.
  /// </summary>
  public delegate void OnSupercoreInterceptHandler(object sender, SoapverifierSupercoreInterceptEventArgs e);

  public delegate void OnChainValidatedHandler(object sender, SoapverifierChainValidatedEventArgs e);

  public delegate void OnErrorHandler(object sender, SoapverifierErrorEventArgs e);

  public delegate void OnNotificationHandler(object sender, SoapverifierNotificationEventArgs e);

  public delegate void OnReferenceValidatedHandler(object sender, SoapverifierReferenceValidatedEventArgs e);

  public delegate void OnResolveReferenceHandler(object sender, SoapverifierResolveReferenceEventArgs e);

  public delegate void OnRetrieveCertificateHandler(object sender, SoapverifierRetrieveCertificateEventArgs e);

  public delegate void OnRetrieveCRLHandler(object sender, SoapverifierRetrieveCRLEventArgs e);

  public delegate void OnRetrieveOCSPResponseHandler(object sender, SoapverifierRetrieveOCSPResponseEventArgs e);

  public delegate void OnSignatureFoundHandler(object sender, SoapverifierSignatureFoundEventArgs e);

  public delegate void OnSignatureValidatedHandler(object sender, SoapverifierSignatureValidatedEventArgs e);

  public delegate void OnStoreCertificateHandler(object sender, SoapverifierStoreCertificateEventArgs e);

  public delegate void OnStoreCRLHandler(object sender, SoapverifierStoreCRLEventArgs e);

  public delegate void OnStoreOCSPResponseHandler(object sender, SoapverifierStoreOCSPResponseEventArgs e);

  public delegate void OnTimestampFoundHandler(object sender, SoapverifierTimestampFoundEventArgs e);

  public delegate void OnTimestampValidatedHandler(object sender, SoapverifierTimestampValidatedEventArgs e);

  public delegate void OnTLSCertValidateHandler(object sender, SoapverifierTLSCertValidateEventArgs e);

  /// <summary>
  /// Each event below is raised only by its same-named Fire method, and only when at least one
  /// handler is attached at that moment. A handler added afterwards misses the call.
  /// </summary>
  [Description("Allows to work with underlying SBB component.")]
  public event OnSupercoreInterceptHandler OnSupercoreIntercept;

  [Description("Reports the end of the validation process.")]
  public event OnChainValidatedHandler OnChainValidated;

  /// <summary>
  /// Besides errors reported through FireError, this also receives exceptions thrown by the other
  /// event handlers, wrapped with code -1.
  /// </summary>
  [Description("Information about errors during signature verification.")]
  public event OnErrorHandler OnError;

  [Description("This event notifies the application about an underlying control flow event.")]
  public event OnNotificationHandler OnNotification;

  [Description("Marks the end of a reference validation.")]
  public event OnReferenceValidatedHandler OnReferenceValidated;

  [Description("Asks the application to resolve a reference.")]
  public event OnResolveReferenceHandler OnResolveReference;

  [Description("This event is fired when a certificate should be retrieved.")]
  public event OnRetrieveCertificateHandler OnRetrieveCertificate;

  [Description("This event is fired when a CRL should be retrieved.")]
  public event OnRetrieveCRLHandler OnRetrieveCRL;

  [Description("This event is fired when a OCSP Response should be retrieved.")]
  public event OnRetrieveOCSPResponseHandler OnRetrieveOCSPResponse;

  /// <summary>
  /// Handlers can change ValidateSignature and ValidateChain on the args; FireSignatureFound copies
  /// both back to the caller.
  /// </summary>
  [Description("Signifies the start of signature validation.")]
  public event OnSignatureFoundHandler OnSignatureFound;

  [Description("Reports the signature validation result.")]
  public event OnSignatureValidatedHandler OnSignatureValidated;

  /// <summary>
  /// Handlers for this and the other two Store events can replace URI on the args, and the Fire
  /// method copies it back.
  /// </summary>
  [Description("This event is fired when a certificate should be stored along with a signature.")]
  public event OnStoreCertificateHandler OnStoreCertificate;

  [Description("This event is fired when a CRL should be stored along with a signature.")]
  public event OnStoreCRLHandler OnStoreCRL;

  [Description("This event is fired when a OCSP Response should be stored along with a signature.")]
  public event OnStoreOCSPResponseHandler OnStoreOCSPResponse;

  [Description("Signifies the start of a timestamp validation routine.")]
  public event OnTimestampFoundHandler OnTimestampFound;

  [Description("Reports the completion of the timestamp validation routine.")]
  public event OnTimestampValidatedHandler OnTimestampValidated;

  /// <summary>
  /// Handlers decide the outcome through Accept on the args, which FireTLSCertValidate copies back.
  /// </summary>
  [Description("This event is fired upon receipt of the TLS server's certificate, allowing the user to control its acceptance.")]
  public event OnTLSCertValidateHandler OnTLSCertValidate;

  /// <summary>
  /// The getter returns whatever obj.du() gives, and the setter passes the object to obj.h. The
  /// syncObj field is not updated by the setter.
  /// </summary>
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  [Description("Gets or sets an object that can be used to synchronize access to this component.")]
  [Browsable(false)]
  public object SyncRoot
  {
    get { return obj.du(); }
    set { obj.h(value); }
  }

  /// <summary>
  /// Template for the Fire methods. If the event has handlers, it builds the args, stamps Charset
  /// from obj.l(), and invokes the delegate. A handler exception is turned into an sbx200m with
  /// code -1, reported to OnError, and then passed to obj.a. The exception does not propagate to
  /// the caller.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public void FireSupercoreIntercept(int opId, string id, object sbbObj)
  {
    // With no handler, nothing is built and the call returns immediately.
    if (OnSupercoreIntercept != null)
    {
      SoapverifierSupercoreInterceptEventArgs e = new SoapverifierSupercoreInterceptEventArgs();
      // Each args object gets its Charset from obj at the time of the call.
      e.Charset = obj.l();
      e._opId = opId;
      e._id = id;
      e._obj = sbbObj;
      try
      {
        
        // This is a multicast invocation: if one handler throws, the handlers after it are not run
        // for this call.
        OnSupercoreIntercept(this, e);
        
      }
      catch (Exception ex)
      {
        // The message prefix names the event, so a failure in a SupercoreIntercept handler reads
        // as "An unhandled error occurred in the SupercoreIntercept event handler: " followed by
        // the original message.
        sbx200m oe = new sbx200m(ex, -1, "An unhandled error occurred in the SupercoreIntercept event handler: " + ex.Message);
        // OnError is raised only when subscribed, with a fresh args object carrying the wrapped
        // code and text. If the OnError handler itself throws, that exception is not caught here.
        if (OnError != null)
        {
          SoapverifierErrorEventArgs errArgs = new SoapverifierErrorEventArgs();
          errArgs._ErrorCode = oe.a();
          errArgs._Description = oe.b();
          OnError(this, errArgs);
        }
        
        // The wrapped exception is handed to obj whether or not OnError handled it.
        obj.a(oe);
      }
    }
  }

  [EditorBrowsable(EditorBrowsableState.Never)]
  public void FireChainValidated(string subjectRDN, int validationResult, int validationDetails)
  {
    if (OnChainValidated != null)
    {
      SoapverifierChainValidatedEventArgs e = new SoapverifierChainValidatedEventArgs();
      e.Charset = obj.l();
      e._SubjectRDN = subjectRDN;
      e._ValidationResult = validationResult;
      e._ValidationDetails = validationDetails;
      try
      {
        
        OnChainValidated(this, e);
        
      }
      catch (Exception ex)
      {
        sbx200m oe = new sbx200m(ex, -1, "An unhandled error occurred in the ChainValidated event handler: " + ex.Message);
        if (OnError != null)
        {
          SoapverifierErrorEventArgs errArgs = new SoapverifierErrorEventArgs();
          errArgs._ErrorCode = oe.a();
          errArgs._Description = oe.b();
          OnError(this, errArgs);
        }
        
        obj.a(oe);
      }
    }
  }

  [EditorBrowsable(EditorBrowsableState.Never)]
  public void FireError(int errorCode, string description)
  {
    if (OnError != null)
    {
      SoapverifierErrorEventArgs e = new SoapverifierErrorEventArgs();
      e.Charset = obj.l();
      e._ErrorCode = errorCode;
      e._Description = description;
      try
      {
        
        OnError(this, e);
        
      }
      catch (Exception ex)
      {
        sbx200m oe = new sbx200m(ex, -1, "An unhandled error occurred in the Error event handler: " + ex.Message);
        obj.a(oe);
      }
    }
  }

  [EditorBrowsable(EditorBrowsableState.Never)]
  public void FireNotification(string eventID, string eventParam)
  {
    if (OnNotification != null)
    {
      SoapverifierNotificationEventArgs e = new SoapverifierNotificationEventArgs();
      e.Charset = obj.l();
      e._EventID = eventID;
      e._EventParam = eventParam;
      try
      {
        
        OnNotification(this, e);
        
      }
      catch (Exception ex)
      {
        sbx200m oe = new sbx200m(ex, -1, "An unhandled error occurred in the Notification event handler: " + ex.Message);
        if (OnError != null)
        {
          SoapverifierErrorEventArgs errArgs = new SoapverifierErrorEventArgs();
          errArgs._ErrorCode = oe.a();
          errArgs._Description = oe.b();
          OnError(this, errArgs);
        }
        
        obj.a(oe);
      }
    }
  }

  [EditorBrowsable(EditorBrowsableState.Never)]
  public void FireReferenceValidated(string ID, string URI, string refType, int referenceIndex, bool digestValid)
  {
    if (OnReferenceValidated != null)
    {
      SoapverifierReferenceValidatedEventArgs e = new SoapverifierReferenceValidatedEventArgs();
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
        sbx200m oe = new sbx200m(ex, -1, "An unhandled error occurred in the ReferenceValidated event handler: " + ex.Message);
        if (OnError != null)
        {
          SoapverifierErrorEventArgs errArgs = new SoapverifierErrorEventArgs();
          errArgs._ErrorCode = oe.a();
          errArgs._Description = oe.b();
          OnError(this, errArgs);
        }
        
        obj.a(oe);
      }
    }
  }

  [EditorBrowsable(EditorBrowsableState.Never)]
  public void FireResolveReference(string URI, int referenceIndex)
  {
    if (OnResolveReference != null)
    {
      SoapverifierResolveReferenceEventArgs e = new SoapverifierResolveReferenceEventArgs();
      e.Charset = obj.l();
      e._URI = URI;
      e._ReferenceIndex = referenceIndex;
      try
      {
        
        OnResolveReference(this, e);
        
      }
      catch (Exception ex)
      {
        sbx200m oe = new sbx200m(ex, -1, "An unhandled error occurred in the ResolveReference event handler: " + ex.Message);
        if (OnError != null)
        {
          SoapverifierErrorEventArgs errArgs = new SoapverifierErrorEventArgs();
          errArgs._ErrorCode = oe.a();
          errArgs._Description = oe.b();
          OnError(this, errArgs);
        }
        
        obj.a(oe);
      }
    }
  }

  [EditorBrowsable(EditorBrowsableState.Never)]
  public void FireRetrieveCertificate(string URI)
  {
    if (OnRetrieveCertificate != null)
    {
      SoapverifierRetrieveCertificateEventArgs e = new SoapverifierRetrieveCertificateEventArgs();
      e.Charset = obj.l();
      e._URI = URI;
      try
      {
        
        OnRetrieveCertificate(this, e);
        
      }
      catch (Exception ex)
      {
        sbx200m oe = new sbx200m(ex, -1, "An unhandled error occurred in the RetrieveCertificate event handler: " + ex.Message);
        if (OnError != null)
        {
          SoapverifierErrorEventArgs errArgs = new SoapverifierErrorEventArgs();
          errArgs._ErrorCode = oe.a();
          errArgs._Description = oe.b();
          OnError(this, errArgs);
        }
        
        obj.a(oe);
      }
    }
  }

  [EditorBrowsable(EditorBrowsableState.Never)]
  public void FireRetrieveCRL(string URI)
  {
    if (OnRetrieveCRL != null)
    {
      SoapverifierRetrieveCRLEventArgs e = new SoapverifierRetrieveCRLEventArgs();
      e.Charset = obj.l();
      e._URI = URI;
      try
      {
        
        OnRetrieveCRL(this, e);
        
      }
      catch (Exception ex)
      {
        sbx200m oe = new sbx200m(ex, -1, "An unhandled error occurred in the RetrieveCRL event handler: " + ex.Message);
        if (OnError != null)
        {
          SoapverifierErrorEventArgs errArgs = new SoapverifierErrorEventArgs();
          errArgs._ErrorCode = oe.a();
          errArgs._Description = oe.b();
          OnError(this, errArgs);
        }
        
        obj.a(oe);
      }
    }
  }

  [EditorBrowsable(EditorBrowsableState.Never)]
  public void FireRetrieveOCSPResponse(string URI)
  {
    if (OnRetrieveOCSPResponse != null)
    {
      SoapverifierRetrieveOCSPResponseEventArgs e = new SoapverifierRetrieveOCSPResponseEventArgs();
      e.Charset = obj.l();
      e._URI = URI;
      try
      {
        
        OnRetrieveOCSPResponse(this, e);
        
      }
      catch (Exception ex)
      {
        sbx200m oe = new sbx200m(ex, -1, "An unhandled error occurred in the RetrieveOCSPResponse event handler: " + ex.Message);
        if (OnError != null)
        {
          SoapverifierErrorEventArgs errArgs = new SoapverifierErrorEventArgs();
          errArgs._ErrorCode = oe.a();
          errArgs._Description = oe.b();
          OnError(this, errArgs);
        }
        
        obj.a(oe);
      }
    }
  }

  [EditorBrowsable(EditorBrowsableState.Never)]
  public void FireSignatureFound(string issuerRDN, byte[] serialNumber, byte[] subjectKeyID, bool certFound, bool[] validateSignature, bool[] validateChain)
  {
    if (OnSignatureFound != null)
    {
      SoapverifierSignatureFoundEventArgs e = new SoapverifierSignatureFoundEventArgs();
      e.Charset = obj.l();
      e._IssuerRDN = issuerRDN;
      e._SerialNumber = serialNumber;
      e._SubjectKeyID = subjectKeyID;
      e._CertFound = certFound;
      // Element 0 is read only when a handler is attached. A null or empty array therefore throws
      // only in that case, and the exception is not caught.
      e._ValidateSignature = validateSignature[0];
      e._ValidateChain = validateChain[0];
      try
      {
        
        OnSignatureFound(this, e);
        
      }
      catch (Exception ex)
      {
        sbx200m oe = new sbx200m(ex, -1, "An unhandled error occurred in the SignatureFound event handler: " + ex.Message);
        if (OnError != null)
        {
          SoapverifierErrorEventArgs errArgs = new SoapverifierErrorEventArgs();
          errArgs._ErrorCode = oe.a();
          errArgs._Description = oe.b();
          OnError(this, errArgs);
        }
        
        obj.a(oe);
      }
      // The copy-back sits after the try/catch, so values a handler set before throwing still
      // reach the caller. With no handler, both arrays are left untouched.
      validateSignature[0] = e._ValidateSignature;
      validateChain[0] = e._ValidateChain;
    }
  }

  [EditorBrowsable(EditorBrowsableState.Never)]
  public void FireSignatureValidated(string issuerRDN, byte[] serialNumber, byte[] subjectKeyID, int validationResult)
  {
    if (OnSignatureValidated != null)
    {
      SoapverifierSignatureValidatedEventArgs e = new SoapverifierSignatureValidatedEventArgs();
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
        sbx200m oe = new sbx200m(ex, -1, "An unhandled error occurred in the SignatureValidated event handler: " + ex.Message);
        if (OnError != null)
        {
          SoapverifierErrorEventArgs errArgs = new SoapverifierErrorEventArgs();
          errArgs._ErrorCode = oe.a();
          errArgs._Description = oe.b();
          OnError(this, errArgs);
        }
        
        obj.a(oe);
      }
    }
  }

  [EditorBrowsable(EditorBrowsableState.Never)]
  public void FireStoreCertificate(byte[] cert, string[] URI)
  {
    if (OnStoreCertificate != null)
    {
      SoapverifierStoreCertificateEventArgs e = new SoapverifierStoreCertificateEventArgs();
      e.Charset = obj.l();
      e._Cert = cert;
      e._URI = URI[0];
      try
      {
        
        OnStoreCertificate(this, e);
        
      }
      catch (Exception ex)
      {
        sbx200m oe = new sbx200m(ex, -1, "An unhandled error occurred in the StoreCertificate event handler: " + ex.Message);
        if (OnError != null)
        {
          SoapverifierErrorEventArgs errArgs = new SoapverifierErrorEventArgs();
          errArgs._ErrorCode = oe.a();
          errArgs._Description = oe.b();
          OnError(this, errArgs);
        }
        
        obj.a(oe);
      }
      URI[0] = e._URI;
    }
  }

  [EditorBrowsable(EditorBrowsableState.Never)]
  public void FireStoreCRL(byte[] CRL, string[] URI)
  {
    if (OnStoreCRL != null)
    {
      SoapverifierStoreCRLEventArgs e = new SoapverifierStoreCRLEventArgs();
      e.Charset = obj.l();
      e._CRL = CRL;
      e._URI = URI[0];
      try
      {
        
        OnStoreCRL(this, e);
        
      }
      catch (Exception ex)
      {
        sbx200m oe = new sbx200m(ex, -1, "An unhandled error occurred in the StoreCRL event handler: " + ex.Message);
        if (OnError != null)
        {
          SoapverifierErrorEventArgs errArgs = new SoapverifierErrorEventArgs();
          errArgs._ErrorCode = oe.a();
          errArgs._Description = oe.b();
          OnError(this, errArgs);
        }
        
        obj.a(oe);
      }
      URI[0] = e._URI;
    }
  }

  [EditorBrowsable(EditorBrowsableState.Never)]
  public void FireStoreOCSPResponse(byte[] OCSPResponse, string[] URI)
  {
    if (OnStoreOCSPResponse != null)
    {
      SoapverifierStoreOCSPResponseEventArgs e = new SoapverifierStoreOCSPResponseEventArgs();
      e.Charset = obj.l();
      e._OCSPResponse = OCSPResponse;
      e._URI = URI[0];
      try
      {
        
        OnStoreOCSPResponse(this, e);
        
      }
      catch (Exception ex)
      {
        sbx200m oe = new sbx200m(ex, -1, "An unhandled error occurred in the StoreOCSPResponse event handler: " + ex.Message);
        if (OnError != null)
        {
          SoapverifierErrorEventArgs errArgs = new SoapverifierErrorEventArgs();
          errArgs._ErrorCode = oe.a();
          errArgs._Description = oe.b();
          OnError(this, errArgs);
        }
        
        obj.a(oe);
      }
      URI[0] = e._URI;
    }
  }

  [EditorBrowsable(EditorBrowsableState.Never)]
  public void FireTimestampFound(string issuerRDN, byte[] serialNumber, byte[] subjectKeyID, bool certFound, bool[] validateTimestamp, bool[] validateChain)
  {
    if (OnTimestampFound != null)
    {
      SoapverifierTimestampFoundEventArgs e = new SoapverifierTimestampFoundEventArgs();
      e.Charset = obj.l();
      e._IssuerRDN = issuerRDN;
      e._SerialNumber = serialNumber;
      e._SubjectKeyID = subjectKeyID;
      e._CertFound = certFound;
      e._ValidateTimestamp = validateTimestamp[0];
      e._ValidateChain = validateChain[0];
      try
      {
        
        OnTimestampFound(this, e);
        
      }
      catch (Exception ex)
      {
        sbx200m oe = new sbx200m(ex, -1, "An unhandled error occurred in the TimestampFound event handler: " + ex.Message);
        if (OnError != null)
        {
          SoapverifierErrorEventArgs errArgs = new SoapverifierErrorEventArgs();
          errArgs._ErrorCode = oe.a();
          errArgs._Description = oe.b();
          OnError(this, errArgs);
        }
        
        obj.a(oe);
      }
      validateTimestamp[0] = e._ValidateTimestamp;
      validateChain[0] = e._ValidateChain;
    }
  }

  [EditorBrowsable(EditorBrowsableState.Never)]
  public void FireTimestampValidated(string issuerRDN, byte[] serialNumber, byte[] subjectKeyID, string time, int validationResult, int chainValidationResult, int chainValidationDetails)
  {
    if (OnTimestampValidated != null)
    {
      SoapverifierTimestampValidatedEventArgs e = new SoapverifierTimestampValidatedEventArgs();
      e.Charset = obj.l();
      e._IssuerRDN = issuerRDN;
      e._SerialNumber = serialNumber;
      e._SubjectKeyID = subjectKeyID;
      e._Time = time;
      e._ValidationResult = validationResult;
      e._ChainValidationResult = chainValidationResult;
      e._ChainValidationDetails = chainValidationDetails;
      try
      {
        
        OnTimestampValidated(this, e);
        
      }
      catch (Exception ex)
      {
        sbx200m oe = new sbx200m(ex, -1, "An unhandled error occurred in the TimestampValidated event handler: " + ex.Message);
        if (OnError != null)
        {
          SoapverifierErrorEventArgs errArgs = new SoapverifierErrorEventArgs();
          errArgs._ErrorCode = oe.a();
          errArgs._Description = oe.b();
          OnError(this, errArgs);
        }
        
        obj.a(oe);
      }
    }
  }

  [EditorBrowsable(EditorBrowsableState.Never)]
  public void FireTLSCertValidate(string serverHostname, string serverIP, bool[] accept)
  {
    if (OnTLSCertValidate != null)
    {
      SoapverifierTLSCertValidateEventArgs e = new SoapverifierTLSCertValidateEventArgs();
      e.Charset = obj.l();
      e._ServerHostname = serverHostname;
      e._ServerIP = serverIP;
      e._Accept = accept[0];
      try
      {
        
        OnTLSCertValidate(this, e);
        
      }
      catch (Exception ex)
      {
        sbx200m oe = new sbx200m(ex, -1, "An unhandled error occurred in the TLSCertValidate event handler: " + ex.Message);
        if (OnError != null)
        {
          SoapverifierErrorEventArgs errArgs = new SoapverifierErrorEventArgs();
          errArgs._ErrorCode = oe.a();
          errArgs._Description = oe.b();
          OnError(this, errArgs);
        }
        
        obj.a(oe);
      }
      accept[0] = e._Accept;
    }
  }

  /// <summary>
  /// List properties share one shape. The getter returns null when obj has no list, otherwise a new
  /// wrapper on every read. Settable lists pass false as the wrapper's second argument, and
  /// read-only lists pass true. Only sbx200m is translated.
  /// </summary>
  [Description("The certificates that must be rejected as trust anchors.")]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
  [Category("SOAPVerifier")]
  [Browsable(false)]
  public CertificateList BlockedCertificates
  {
    get
    {
      try
      {
        sbx200t r = obj.s();
        return (r != null) ? new CertificateList(r, false, 0) : null;
      }
      catch(sbx200m ex)
      {
        // List-valued properties rethrow as ZalreNoException, while scalar properties below
        // use ZalreNoSoapverifierException. Callers catching one type will miss the other.
        throw new ZalreNoException(ex);
      }
    }
    set
    {
      try
      {
        
        // A null value passes null through. Otherwise the wrapper's underlying object is cast to
        // sbx200t, and a mismatched type raises InvalidCastException, which is not translated.
        obj.c((value != null) ? (sbx200t)value.GetUnderlyingObject() : null);
        
      }
      catch(sbx200m ex)
      {
        throw new ZalreNoException(ex);
      }
    }
  }

  /// <summary>
  /// Read-only list, so it is built with true.
  /// </summary>
  [Description("A collection of certificates included in the electronic signature.")]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
  [Browsable(false)]
  [Category("SOAPVerifier")]
  public CertificateList Certificates
  {
    get
    {
      try
      {
        sbx200t r = obj.aq();
        return (r != null) ? new CertificateList(r, true, 0) : null;
      }
      catch(sbx200m ex)
      {
        throw new ZalreNoException(ex);
      }
    }
  }

  /// <summary>
  /// Read-only CRL list wrapped with true; the getter returns null when obj.@as() has none.
  /// </summary>
  [Description("A collection of certificate revocation lists embedded into the signature by the signer.")]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
  [Browsable(false)]
  [Category("SOAPVerifier")]
  public CRLList CRLs
  {
    get
    {
      try
      {
        sbx200ab r = obj.@as();
        return (r != null) ? new CRLList(r, true, 0) : null;
      }
      catch(sbx200m ex)
      {
        throw new ZalreNoException(ex);
      }
    }
  }

  /// <summary>
  /// Settable; the setter passes the sbx200t through the b overload.
  /// </summary>
  [Description("Additional certificates for chain validation.")]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
  [Category("SOAPVerifier")]
  [Browsable(false)]
  public CertificateList KnownCertificates
  {
    get
    {
      try
      {
        sbx200t r = obj.r();
        return (r != null) ? new CertificateList(r, false, 0) : null;
      }
      catch(sbx200m ex)
      {
        throw new ZalreNoException(ex);
      }
    }
    set
    {
      try
      {
        
        obj.b((value != null) ? (sbx200t)value.GetUnderlyingObject() : null);
        
      }
      catch(sbx200m ex)
      {
        throw new ZalreNoException(ex);
      }
    }
  }

  /// <summary>
  /// Settable CRL list; the setter casts to sbx200ab and uses the a overload that takes that type.
  /// </summary>
  [Description("Additional CRLs for chain validation.")]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
  [Category("SOAPVerifier")]
  [Browsable(false)]
  public CRLList KnownCRLs
  {
    get
    {
      try
      {
        sbx200ab r = obj.t();
        return (r != null) ? new CRLList(r, false, 0) : null;
      }
      catch(sbx200m ex)
      {
        throw new ZalreNoException(ex);
      }
    }
    set
    {
      try
      {
        
        obj.a((value != null) ? (sbx200ab)value.GetUnderlyingObject() : null);
        
      }
      catch(sbx200m ex)
      {
        throw new ZalreNoException(ex);
      }
    }
  }

  /// <summary>
  /// Settable OCSP list; the setter casts to sbx200ac.
  /// </summary>
  [Description("Additional OCSP responses for chain validation.")]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
  [Category("SOAPVerifier")]
  [Browsable(false)]
  public OCSPResponseList KnownOCSPs
  {
    get
    {
      try
      {
        sbx200ac r = obj.u();
        return (r != null) ? new OCSPResponseList(r, false, 0) : null;
      }
      catch(sbx200m ex)
      {
        throw new ZalreNoException(ex);
      }
    }
    set
    {
      try
      {
        
        obj.a((value != null) ? (sbx200ac)value.GetUnderlyingObject() : null);
        
      }
      catch(sbx200m ex)
      {
        throw new ZalreNoException(ex);
      }
    }
  }

  /// <summary>
  /// Read-only OCSP list built with true.
  /// </summary>
  [Description("A collection of OCSP responses embedded into the signature.")]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
  [Browsable(false)]
  [Category("SOAPVerifier")]
  public OCSPResponseList OCSPs
  {
    get
    {
      try
      {
        sbx200ac r = obj.at();
        return (r != null) ? new OCSPResponseList(r, true, 0) : null;
      }
      catch(sbx200m ex)
      {
        throw new ZalreNoException(ex);
      }
    }
  }

  /// <summary>
  /// Getter-only; a new ProxySettings wrapper is built around obj.bg() on each read.
  /// </summary>
  [Description("The proxy server settings.")]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
  [Category("SOAPVerifier")]
  [Browsable(true)]
  [ReadOnly(true)]
  public ProxySettings Proxy
  {
    get
    {
      try
      {
        sbx200ad r = obj.bg();
        return (r != null) ? new ProxySettings(r) : null;
      }
      catch(sbx200m ex)
      {
        throw new ZalreNoSoapverifierException(ex);
      }
    }
  }

  /// <summary>
  /// The Windows Forms designer consults ShouldSerialize methods of this name. Returning false
  /// keeps Proxy out of generated designer code.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  private bool ShouldSerializeProxy()
  {
    return false;
  }

  /// <summary>
  /// Read-only reference list built with true.
  /// </summary>
  [Description("References covered by the signature.")]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
  [Browsable(false)]
  [Category("SOAPVerifier")]
  public XMLReferenceList References
  {
    get
    {
      try
      {
        sbx200e6 r = obj.cd();
        return (r != null) ? new XMLReferenceList(r, true, 0) : null;
      }
      catch(sbx200m ex)
      {
        throw new ZalreNoException(ex);
      }
    }
  }

  /// <summary>
  /// Returns null when obj.b7() has no certificate, otherwise a new Certificate wrapper.
  /// </summary>
  [Description("The certificate of the signature creator.")]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  [Browsable(false)]
  [Category("SOAPVerifier")]
  [ReadOnly(true)]
  public Certificate SigningCertificate
  {
    get
    {
      try
      {
        sbx200v r = obj.b7();
        return (r != null) ? new Certificate(r) : null;
      }
      catch(sbx200m ex)
      {
        throw new ZalreNoSoapverifierException(ex);
      }
    }
  }

  /// <summary>
  /// Keeps SigningCertificate out of designer serialization.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  private bool ShouldSerializeSigningCertificate()
  {
    return false;
  }

  /// <summary>
  /// A new SocketSettings wrapper is built on each read.
  /// </summary>
  [Description("Manages network connection settings.")]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
  [Category("SOAPVerifier")]
  [Browsable(true)]
  [ReadOnly(true)]
  public SocketSettings SocketSettings
  {
    get
    {
      try
      {
        sbx200ae r = obj.bh();
        return (r != null) ? new SocketSettings(r) : null;
      }
      catch(sbx200m ex)
      {
        throw new ZalreNoSoapverifierException(ex);
      }
    }
  }

  /// <summary>
  /// Keeps SocketSettings out of designer serialization.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  private bool ShouldSerializeSocketSettings()
  {
    return false;
  }

  /// <summary>
  /// Returns null when obj.ay() has no timestamp, otherwise a new TimestampInfo.
  /// </summary>
  [Description("Contains the timestamp which is being validated.")]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  [Browsable(false)]
  [Category("SOAPVerifier")]
  [ReadOnly(true)]
  public TimestampInfo Timestamp
  {
    get
    {
      try
      {
        sbx200ak r = obj.ay();
        return (r != null) ? new TimestampInfo(r) : null;
      }
      catch(sbx200m ex)
      {
        throw new ZalreNoSoapverifierException(ex);
      }
    }
  }

  /// <summary>
  /// Keeps Timestamp out of designer serialization.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  private bool ShouldSerializeTimestamp()
  {
    return false;
  }

  /// <summary>
  /// Settable certificate list; the setter uses obj.d with an sbx200t.
  /// </summary>
  [Description("The TLS client certificate chain.")]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
  [Category("SOAPVerifier")]
  [Browsable(false)]
  public CertificateList TLSClientChain
  {
    get
    {
      try
      {
        sbx200t r = obj.bj();
        return (r != null) ? new CertificateList(r, false, 0) : null;
      }
      catch(sbx200m ex)
      {
        throw new ZalreNoException(ex);
      }
    }
    set
    {
      try
      {
        
        obj.d((value != null) ? (sbx200t)value.GetUnderlyingObject() : null);
        
      }
      catch(sbx200m ex)
      {
        throw new ZalreNoException(ex);
      }
    }
  }

  /// <summary>
  /// Read-only certificate list built with true.
  /// </summary>
  [Description("The TLS server's certificate chain.")]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
  [Browsable(false)]
  [Category("SOAPVerifier")]
  public CertificateList TLSServerChain
  {
    get
    {
      try
      {
        sbx200t r = obj.bk();
        return (r != null) ? new CertificateList(r, true, 0) : null;
      }
      catch(sbx200m ex)
      {
        throw new ZalreNoException(ex);
      }
    }
  }

  /// <summary>
  /// A new TLSSettings wrapper is built on each read.
  /// </summary>
  [Description("Manages TLS layer settings.")]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
  [Category("SOAPVerifier")]
  [Browsable(true)]
  [ReadOnly(true)]
  public TLSSettings TLSSettings
  {
    get
    {
      try
      {
        sbx200af r = obj.bi();
        return (r != null) ? new TLSSettings(r) : null;
      }
      catch(sbx200m ex)
      {
        throw new ZalreNoSoapverifierException(ex);
      }
    }
  }

  /// <summary>
  /// Keeps TLSSettings out of designer serialization.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  private bool ShouldSerializeTLSSettings()
  {
    return false;
  }

  /// <summary>
  /// Settable certificate list; the setter uses the a overload taking sbx200t.
  /// </summary>
  [Description("A list of trusted certificates for chain validation.")]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
  [Category("SOAPVerifier")]
  [Browsable(false)]
  public CertificateList TrustedCertificates
  {
    get
    {
      try
      {
        sbx200t r = obj.q();
        return (r != null) ? new CertificateList(r, false, 0) : null;
      }
      catch(sbx200m ex)
      {
        throw new ZalreNoException(ex);
      }
    }
    set
    {
      try
      {
        
        obj.a((value != null) ? (sbx200t)value.GetUnderlyingObject() : null);
        
      }
      catch(sbx200m ex)
      {
        throw new ZalreNoException(ex);
      }
    }
  }

  /// <summary>
  /// Returns null when obj.au() has no certificate.
  /// </summary>
  [Description("The certificate of the Time Stamping Authority.")]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  [Browsable(false)]
  [Category("SOAPVerifier")]
  [ReadOnly(true)]
  public Certificate TSACertificate
  {
    get
    {
      try
      {
        sbx200v r = obj.au();
        return (r != null) ? new Certificate(r) : null;
      }
      catch(sbx200m ex)
      {
        throw new ZalreNoSoapverifierException(ex);
      }
    }
  }

  /// <summary>
  /// Keeps TSACertificate out of designer serialization.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  private bool ShouldSerializeTSACertificate()
  {
    return false;
  }

  /// <summary>
  /// Settable namespace list; the setter casts to sbx200e7.
  /// </summary>
  [Description("Specifies namespaces for an XPath expression.")]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
  [Category("SOAPVerifier")]
  [Browsable(false)]
  public XMLNamespaceList XPathNamespaces
  {
    get
    {
      try
      {
        sbx200e7 r = obj.ch();
        return (r != null) ? new XMLNamespaceList(r, false, 0) : null;
      }
      catch(sbx200m ex)
      {
        throw new ZalreNoException(ex);
      }
    }
    set
    {
      try
      {
        
        obj.a((value != null) ? (sbx200e7)value.GetUnderlyingObject() : null);
        
      }
      catch(sbx200m ex)
      {
        throw new ZalreNoException(ex);
      }
    }
  }


  /// <summary>
  /// Scalar properties translate sbx200m into ZalreNoSoapverifierException, while the list
  /// properties use ZalreNoException.
  /// </summary>
  [Description("The cumulative validity of all signatures.")]
  [DefaultValue(false)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  [Browsable(false)]
  [Category("SOAPVerifier")]
  [ReadOnly(true)]
  public bool AllSignaturesValid
  {
    get
    {
      try
      {
        return obj.cf();
      }
      catch(sbx200m ex)
      {
        throw new ZalreNoSoapverifierException(ex);
      }
    }
  }

  /// <summary>
  /// The int from obj is cast straight to the enum, so a value with no named member still comes
  /// through without error.
  /// </summary>
  [Description("The XML canonicalization method that was used for signing.")]
  [DefaultValue(SoapverifierCanonicalizationMethods.cxcmNone)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  [Browsable(false)]
  [Category("SOAPVerifier")]
  [ReadOnly(true)]
  public SoapverifierCanonicalizationMethods CanonicalizationMethod
  {
    get
    {
      try
      {
        return (SoapverifierCanonicalizationMethods)obj.b9();
      }
      catch(sbx200m ex)
      {
        throw new ZalreNoSoapverifierException(ex);
      }
    }
  }

  /// <summary>
  /// Exposed as a raw int, with no enum mapping applied here.
  /// </summary>
  [Description("The details of a certificate chain validation outcome.")]
  [DefaultValue(0)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  [Browsable(false)]
  [Category("SOAPVerifier")]
  [ReadOnly(true)]
  public int ChainValidationDetails
  {
    get
    {
      try
      {
        return obj.ao();
      }
      catch(sbx200m ex)
      {
        throw new ZalreNoSoapverifierException(ex);
      }
    }
  }

  /// <summary>
  /// The int from obj.an() is cast to the enum without range checking.
  /// </summary>
  [Description("The general outcome of a certificate chain validation routine. Use ChainValidationDetails to get information about the reasons that contributed to the validation result.")]
  [DefaultValue(SoapverifierChainValidationResults.cvtValid)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  [Browsable(false)]
  [Category("SOAPVerifier")]
  [ReadOnly(true)]
  public SoapverifierChainValidationResults ChainValidationResult
  {
    get
    {
      try
      {
        return (SoapverifierChainValidationResults)obj.an();
      }
      catch(sbx200m ex)
      {
        throw new ZalreNoSoapverifierException(ex);
      }
    }
  }

  /// <summary>
  /// Returned as obj's string, unparsed.
  /// </summary>
  [Description("Returns a signature's claimed signing time.")]
  [DefaultValue("")]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  [Browsable(false)]
  [Category("SOAPVerifier")]
  [ReadOnly(true)]
  public string ClaimedSigningTime
  {
    get
    {
      try
      {
        return obj.aa();
      }
      catch(sbx200m ex)
      {
        throw new ZalreNoSoapverifierException(ex);
      }
    }
  }

  /// <summary>
  /// The setter makes the same h(string) call the constructor seeded with "".
  /// </summary>
  [Description("Specifies XML encoding.")]
  [DefaultValue("")]
  [Browsable(true)]
  [Category("SOAPVerifier")]
  public string Encoding
  {
    get
    {
      try
      {
        return obj.b6();
      }
      catch(sbx200m ex)
      {
        throw new ZalreNoSoapverifierException(ex);
      }
    }
    set
    {
      try
      {
        
        obj.h(value);
        
      }
      catch(sbx200m ex)
      {
        throw new ZalreNoSoapverifierException(ex);
      }
    }
  }

  /// <summary>
  /// Returned as obj's string.
  /// </summary>
  [Description("The hash algorithm used for signing.")]
  [DefaultValue("Unknown")]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  [Browsable(false)]
  [Category("SOAPVerifier")]
  [ReadOnly(true)]
  public string HashAlgorithm
  {
    get
    {
      try
      {
        return obj.cb();
      }
      catch(sbx200m ex)
      {
        throw new ZalreNoSoapverifierException(ex);
      }
    }
  }

  /// <summary>
  /// The setter is the same c(bool) call the constructor seeded with false.
  /// </summary>
  [Description("Makes the component tolerant to chain validation errors.")]
  [DefaultValue(false)]
  [Browsable(true)]
  [Category("SOAPVerifier")]
  public bool IgnoreChainValidationErrors
  {
    get
    {
      try
      {
        return obj.p();
      }
      catch(sbx200m ex)
      {
        throw new ZalreNoSoapverifierException(ex);
      }
    }
    set
    {
      try
      {
        
        obj.c(value);
        
      }
      catch(sbx200m ex)
      {
        throw new ZalreNoSoapverifierException(ex);
      }
    }
  }

  /// <summary>
  /// The getter returns obj.b5() as it comes.
  /// </summary>
  [Description("Use this property to pass the input to component in the byte array form.")]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  [Browsable(false)]
  [Category("SOAPVerifier")]
  public byte[] InputBytes
  {
    get
    {
      try
      {
        return obj.b5();
      }
      catch(sbx200m ex)
      {
        throw new ZalreNoSoapverifierException(ex);
      }
    }
    set
    {
      try
      {
        
        // Cloning means changes the caller makes to its array after assignment do not alter the
        // stored input. Null passes through.
        obj.a((value != null) ? (byte[])(value.Clone()) : null);
        
      }
      catch(sbx200m ex)
      {
        throw new ZalreNoSoapverifierException(ex);
      }
    }
  }

  /// <summary>
  /// The setter is the same g(string) call the constructor seeded with "".
  /// </summary>
  [Description("A path to the signed SOAP message.")]
  [DefaultValue("")]
  [Browsable(true)]
  [Category("SOAPVerifier")]
  public string InputFile
  {
    get
    {
      try
      {
        return obj.b3();
      }
      catch(sbx200m ex)
      {
        throw new ZalreNoSoapverifierException(ex);
      }
    }
    set
    {
      try
      {
        
        obj.g(value);
        
      }
      catch(sbx200m ex)
      {
        throw new ZalreNoSoapverifierException(ex);
      }
    }
  }

  /// <summary>
  /// The stream is handed over as is; this class neither copies nor disposes it.
  /// </summary>
  [Description("Stream containing the signed SOAP message.")]
  [DefaultValue(null)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  [Browsable(false)]
  [Category("SOAPVerifier")]
  public System.IO.Stream InputStream
  {
    get
    {
      try
      {
        return obj.b4();
      }
      catch(sbx200m ex)
      {
        throw new ZalreNoSoapverifierException(ex);
      }
    }
    set
    {
      try
      {
        
        obj.b(value);
        
      }
      catch(sbx200m ex)
      {
        throw new ZalreNoSoapverifierException(ex);
      }
    }
  }

  /// <summary>
  /// Returned as obj's string.
  /// </summary>
  [Description("Indicates the most recent archival time of an archived signature.")]
  [DefaultValue("")]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  [Browsable(false)]
  [Category("SOAPVerifier")]
  [ReadOnly(true)]
  public string LastArchivalTime
  {
    get
    {
      try
      {
        return obj.ad();
      }
      catch(sbx200m ex)
      {
        throw new ZalreNoSoapverifierException(ex);
      }
    }
  }

  /// <summary>
  /// The setter is the same a(bool) call the constructor seeded with false.
  /// </summary>
  [Description("Switches the component to the offline mode.")]
  [DefaultValue(false)]
  [Browsable(true)]
  [Category("SOAPVerifier")]
  public bool OfflineMode
  {
    get
    {
      try
      {
        return obj.i();
      }
      catch(sbx200m ex)
      {
        throw new ZalreNoSoapverifierException(ex);
      }
    }
    set
    {
      try
      {
        
        obj.a(value);
        
      }
      catch(sbx200m ex)
      {
        throw new ZalreNoSoapverifierException(ex);
      }
    }
  }

  /// <summary>
  /// Returned as obj.e() gives it, with no clone here, unlike the InputBytes setter.
  /// </summary>
  [Description("Use this property to read the output the component object has produced.")]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  [Browsable(false)]
  [Category("SOAPVerifier")]
  [ReadOnly(true)]
  public byte[] OutputBytes
  {
    get
    {
      try
      {
        return obj.e();
      }
      catch(sbx200m ex)
      {
        throw new ZalreNoSoapverifierException(ex);
      }
    }
  }

  /// <summary>
  /// The setter is the same d(string) call the constructor seeded with "".
  /// </summary>
  [Description("A file where the extracted SOAP message is to be saved.")]
  [DefaultValue("")]
  [Browsable(true)]
  [Category("SOAPVerifier")]
  public string OutputFile
  {
    get
    {
      try
      {
        return obj.c();
      }
      catch(sbx200m ex)
      {
        throw new ZalreNoSoapverifierException(ex);
      }
    }
    set
    {
      try
      {
        
        obj.d(value);
        
      }
      catch(sbx200m ex)
      {
        throw new ZalreNoSoapverifierException(ex);
      }
    }
  }

  /// <summary>
  /// Passed to obj as is and not disposed by this class.
  /// </summary>
  [Description("The stream where the modified SOAP message should be saved.")]
  [DefaultValue(null)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  [Browsable(false)]
  [Category("SOAPVerifier")]
  public System.IO.Stream OutputStream
  {
    get
    {
      try
      {
        return obj.d();
      }
      catch(sbx200m ex)
      {
        throw new ZalreNoSoapverifierException(ex);
      }
    }
    set
    {
      try
      {
        
        obj.a(value);
        
      }
      catch(sbx200m ex)
      {
        throw new ZalreNoSoapverifierException(ex);
      }
    }
  }

  /// <summary>
  /// The setter is the same f(string) call the constructor seeded with "".
  /// </summary>
  [Description("Specifies a pre-defined profile to apply when creating the signature.")]
  [DefaultValue("")]
  [Browsable(true)]
  [Category("SOAPVerifier")]
  public string Profile
  {
    get
    {
      try
      {
        return obj.bl();
      }
      catch(sbx200m ex)
      {
        throw new ZalreNoSoapverifierException(ex);
      }
    }
    set
    {
      try
      {
        
        obj.f(value);
        
      }
      catch(sbx200m ex)
      {
        throw new ZalreNoSoapverifierException(ex);
      }
    }
  }

  /// <summary>
  /// The int from obj.ap() is cast to the enum without checking.
  /// </summary>
  [Description("Indicates a qualified electronic signature.")]
  [DefaultValue(SoapverifierQualifieds.sqsUnknown)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  [Browsable(false)]
  [Category("SOAPVerifier")]
  [ReadOnly(true)]
  public SoapverifierQualifieds Qualified
  {
    get
    {
      try
      {
        return (SoapverifierQualifieds)obj.ap();
      }
      catch(sbx200m ex)
      {
        throw new ZalreNoSoapverifierException(ex);
      }
    }
  }

  /// <summary>
  /// The enum is cast to int on write and back on read. The constructor seeded this path with 1.
  /// </summary>
  [Description("Specifies the kind(s) of revocation check to perform.")]
  [DefaultValue(SoapverifierRevocationChecks.crcAuto)]
  [Browsable(true)]
  [Category("SOAPVerifier")]
  public SoapverifierRevocationChecks RevocationCheck
  {
    get
    {
      try
      {
        return (SoapverifierRevocationChecks)obj.o();
      }
      catch(sbx200m ex)
      {
        throw new ZalreNoSoapverifierException(ex);
      }
    }
    set
    {
      try
      {
        
        obj.b((int)(value));
        
      }
      catch(sbx200m ex)
      {
        throw new ZalreNoSoapverifierException(ex);
      }
    }
  }

  /// <summary>
  /// The value goes to obj.f(int) with no range check here, and the constructor seeded it with 0.
  /// </summary>
  [Description("The index of the signature to update.")]
  [DefaultValue(0)]
  [Browsable(true)]
  [Category("SOAPVerifier")]
  public int SignatureIndex
  {
    get
    {
      try
      {
        return obj.cg();
      }
      catch(sbx200m ex)
      {
        throw new ZalreNoSoapverifierException(ex);
      }
    }
    set
    {
      try
      {
        
        obj.f(value);
        
      }
      catch(sbx200m ex)
      {
        throw new ZalreNoSoapverifierException(ex);
      }
    }
  }

  /// <summary>
  /// The int from obj.b8() is cast to the enum.
  /// </summary>
  [Description("The signature type that was used to sign the SOAP message.")]
  [DefaultValue(SoapverifierSignatureTypes.sstUnknown)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  [Browsable(false)]
  [Category("SOAPVerifier")]
  [ReadOnly(true)]
  public SoapverifierSignatureTypes SignatureType
  {
    get
    {
      try
      {
        return (SoapverifierSignatureTypes)obj.b8();
      }
      catch(sbx200m ex)
      {
        throw new ZalreNoSoapverifierException(ex);
      }
    }
  }

  /// <summary>
  /// The int from obj.ce() is cast to the enum.
  /// </summary>
  [Description("Contains the signature validation result.")]
  [DefaultValue(SoapverifierSignatureValidationResults.xsvValid)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  [Browsable(false)]
  [Category("SOAPVerifier")]
  [ReadOnly(true)]
  public SoapverifierSignatureValidationResults SignatureValidationResult
  {
    get
    {
      try
      {
        return (SoapverifierSignatureValidationResults)obj.ce();
      }
      catch(sbx200m ex)
      {
        throw new ZalreNoSoapverifierException(ex);
      }
    }
  }

  [Description("Indicates whether or not the signature is timestamped.")]
  [DefaultValue(false)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  [Browsable(false)]
  [Category("SOAPVerifier")]
  [ReadOnly(true)]
  public bool Timestamped
  {
    get
    {
      try
      {
        return obj.av();
      }
      catch(sbx200m ex)
      {
        throw new ZalreNoSoapverifierException(ex);
      }
    }
  }

  /// <summary>
  /// Returned as obj's string.
  /// </summary>
  [Description("Contains the certified signing time.")]
  [DefaultValue("")]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  [Browsable(false)]
  [Category("SOAPVerifier")]
  [ReadOnly(true)]
  public string ValidatedSigningTime
  {
    get
    {
      try
      {
        return obj.ab();
      }
      catch(sbx200m ex)
      {
        throw new ZalreNoSoapverifierException(ex);
      }
    }
  }

  /// <summary>
  /// Returned as obj's string.
  /// </summary>
  [Description("Contains the complete log of the certificate validation routine.")]
  [DefaultValue("")]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  [Browsable(false)]
  [Category("SOAPVerifier")]
  [ReadOnly(true)]
  public string ValidationLog
  {
    get
    {
      try
      {
        return obj.ag();
      }
      catch(sbx200m ex)
      {
        throw new ZalreNoSoapverifierException(ex);
      }
    }
  }

  /// <summary>
  /// The setter is the same e(string) call the constructor seeded with "".
  /// </summary>
  [Description("The time point at which signature validity is to be established.")]
  [DefaultValue("")]
  [Browsable(true)]
  [Category("SOAPVerifier")]
  public string ValidationMoment
  {
    get
    {
      try
      {
        return obj.g();
      }
      catch(sbx200m ex)
      {
        throw new ZalreNoSoapverifierException(ex);
      }
    }
    set
    {
      try
      {
        
        obj.e(value);
        
      }
      catch(sbx200m ex)
      {
        throw new ZalreNoSoapverifierException(ex);
      }
    }
  }

  /// <summary>
  /// Read-only flag forwarded from obj.v().
  /// </summary>
  [Description("Specifies whether the document contains an advanced signature (XAdES).")]
  [DefaultValue(false)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  [Browsable(false)]
  [Category("SOAPVerifier")]
  [ReadOnly(true)]
  public bool XAdESEnabled
  {
    get
    {
      try
      {
        return obj.v();
      }
      catch(sbx200m ex)
      {
        throw new ZalreNoSoapverifierException(ex);
      }
    }
  }

  [Description("Specifies which form of XAdES has been used.")]
  [DefaultValue(SoapverifierXAdESForms.xafUnknown)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  [Browsable(false)]
  [Category("SOAPVerifier")]
  [ReadOnly(true)]
  public SoapverifierXAdESForms XAdESForm
  {
    get
    {
      try
      {
        return (SoapverifierXAdESForms)obj.x();
      }
      catch(sbx200m ex)
      {
        throw new ZalreNoSoapverifierException(ex);
      }
    }
  }

  /// <summary>
  /// Hidden from the designer yet settable; the enum is cast to int via obj.c(int).
  /// </summary>
  [Description("Specifies XAdES version.")]
  [DefaultValue(SoapverifierXAdESVersions.xavUnknown)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  [Browsable(false)]
  [Category("SOAPVerifier")]
  public SoapverifierXAdESVersions XAdESVersion
  {
    get
    {
      try
      {
        return (SoapverifierXAdESVersions)obj.w();
      }
      catch(sbx200m ex)
      {
        throw new ZalreNoSoapverifierException(ex);
      }
    }
    set
    {
      try
      {
        
        obj.c((int)(value));
        
      }
      catch(sbx200m ex)
      {
        throw new ZalreNoSoapverifierException(ex);
      }
    }
  }

  /// <summary>
  /// Operations share one shape: the one-time check, then a single call into obj, with sbx200m
  /// rethrown as ZalreNoSoapverifierException.
  /// </summary>
  public void AddTimestamp(int timestampType, string timestampServer)
  {
// Runs sbx200b.a with the stored key, which may be null, only until it first succeeds. If it
// throws, rtk_pass stays false and the next operation repeats the check.
if (!rtk_pass) {
    sbx200b.a(924, typeof(Soapverifier), rtk);
    rtk_pass = true;
}
    try
    {
      // timestampType is forwarded as a plain int, unchecked here.
      obj.a(timestampType, timestampServer);
    }
    catch(sbx200m ex)
    {
      throw new ZalreNoSoapverifierException(ex);
    }
  }

  /// <summary>
  /// Same gate and translation; the call takes no arguments.
  /// </summary>
  public void AddTimestampValidationData()
  {
if (!rtk_pass) {
    sbx200b.a(924, typeof(Soapverifier), rtk);
    rtk_pass = true;
}
    try
    {
      obj.bz();
    }
    catch(sbx200m ex)
    {
      throw new ZalreNoSoapverifierException(ex);
    }
  }

  /// <summary>
  /// Same gate and translation, forwarding to obj.bx().
  /// </summary>
  public void AddValidationDataRefs()
  {
if (!rtk_pass) {
    sbx200b.a(924, typeof(Soapverifier), rtk);
    rtk_pass = true;
}
    try
    {
      obj.bx();
    }
    catch(sbx200m ex)
    {
      throw new ZalreNoSoapverifierException(ex);
    }
  }

  /// <summary>
  /// Same gate and translation, forwarding to obj.by().
  /// </summary>
  public void AddValidationDataValues()
  {
if (!rtk_pass) {
    sbx200b.a(924, typeof(Soapverifier), rtk);
    rtk_pass = true;
}
    try
    {
      obj.by();
    }
    catch(sbx200m ex)
    {
      throw new ZalreNoSoapverifierException(ex);
    }
  }

  /// <summary>
  /// Passes a configuration string to obj and returns its reply. The one exception is the exact,
  /// case-sensitive key "NodeID", which is answered locally.
  /// </summary>
  public string Config(string configurationString)
  {
if (!rtk_pass) {
    sbx200b.a(924, typeof(Soapverifier), rtk);
    rtk_pass = true;
}
    // "NodeID" is answered by sbx200c.a() without reaching obj, but only after the gate above has
    // run.
    if (configurationString == "NodeID") {
      return sbx200c.a();
    }
    try
    {
      // Any sbx200m from obj is rethrown as ZalreNoSoapverifierException, like the other
      // operations.
      return obj.bn(configurationString);
    }
    catch(sbx200m ex)
    {
      throw new ZalreNoSoapverifierException(ex);
    }
  }

  /// <summary>
  /// Same gate and translation; the whole verification runs inside obj.cp(), which raises the Fire
  /// callbacks through this component.
  /// </summary>
  public void Verify()
  {
if (!rtk_pass) {
    sbx200b.a(924, typeof(Soapverifier), rtk);
    rtk_pass = true;
}
    try
    {
      obj.cp();
    }
    catch(sbx200m ex)
    {
      throw new ZalreNoSoapverifierException(ex);
    }
  }
}
}
