/*
 * Wraps one internal object, `obj`, behind a component that verifies signed Office documents and
 * exposes the results. The main constructor creates `obj`, handing it this instance and a lock
 * object, and seeds it with the same calls the property setters make. Properties forward each read
 * and write to `obj`. They turn its `sbx200m` failures into `ZalreNoOfficeverifierException`, or
 * into `ZalreNoException` for the list-valued properties. The editor-hidden `Fire` methods raise
 * the matching public events and pass handler changes back through single-slot arrays. Public
 * operations such as `Verify` run a license call first, once per instance while it succeeds,
 * guarded by `rtk_pass`, and then delegate to `obj`.
 */
using System;
using System.IO;
using System.ComponentModel;
namespace nsoftware.ZalreNo {
  public class Officeverifier : IDisposable, sbx200dg, sbx200o {
    /// <summary>
    /// Always returns null here; `GetHttpContext` uses it only as the fallback when `httpCtx` holds
    /// nothing.
    /// </summary>
    private static object GetHttpContextBase() {
      return null;
      }
    /// <summary>
    /// Prefers the static `httpCtx` when it is non-null and otherwise asks `GetHttpContextBase`.
    /// Any exception on the way is swallowed, so callers see null instead of a throw.
    /// </summary>
    private static object GetHttpContext() {
      try {
        return (httpCtx != null) ? httpCtx : GetHttpContextBase();
      } catch {}
      return null;
      }
    /// <summary>
    /// The wrapped object that does the work. Every property getter and setter and every public
    /// operation calls into it, so it must exist before any member other than the constructors is
    /// used.
    /// </summary>
    private sbx200dh obj;
    /// <summary>
    /// Lock object created in the constructor and passed to `obj`'s constructor. The `SyncRoot`
    /// property goes through `obj` and does not return this field directly.
    /// </summary>
    private object syncObj;
    /// <summary>
    /// Cached runtime license key, set by the constructor, by the `RuntimeLicense` setter, or
    /// lazily by the `RuntimeLicense` getter. The first guarded operation passes it to `sbx200b.a`
    /// when `rtk_pass` is still false, and there it may be null.
    /// </summary>
    private string rtk;
    /// <summary>
    /// Once true, the guard at the top of each public operation skips the `sbx200b.a` call. It is
    /// set in the constructor or after the first guarded call that returns normally, and nothing
    /// here resets it.
    /// </summary>
    private bool rtk_pass;
    /// <summary>
    /// Released and cleared in `MyDispose`; clearing it means a second dispose skips it.
    /// </summary>
    private License lob;
private static readonly object licenseManagerLock = new object();
    /// <summary>
    /// Consulted first by `GetHttpContext`; a non-null value short-circuits the fallback.
    /// </summary>
    private static object httpCtx = null;
    /// <summary>
    /// Raises `OnSupercoreIntercept` with the operation id, id string and object it is given.
    /// Arguments are built only when a handler is attached, so with no subscribers the call does
    /// nothing. A handler exception is wrapped in an `sbx200m` whose message names this event. That
    /// error is raised to `OnError` when it has subscribers and is then passed to `obj.a`, so the
    /// exception never leaves this method through the normal path.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireSupercoreIntercept(int opId, String id, object sbbObj) {
      if (OnSupercoreIntercept != null) {
        OfficeverifierSupercoreInterceptEventArgs e = new OfficeverifierSupercoreInterceptEventArgs();
        // `Charset` is taken from `obj` on every raise rather than cached, so a handler sees the
        // value current at the moment the event fires.
        e.Charset = obj.l();
        e._opId = opId;
        e._id = id;
        e._obj = sbbObj;
        try {
          OnSupercoreIntercept(this, e);
        } catch (Exception ex) {
          // The message prefix names the failing event, so an `OnError` subscriber can tell which
          // handler threw; the original exception and the -1 are passed to `sbx200m` as they
          // stand.
          sbx200m sbb_ex = new sbx200m(ex, -1, "An unhandled error occurred in the SupercoreIntercept event handler: " + ex.Message);
          // `OnError` is invoked directly inside the catch block rather than through `FireError`.
          // If an `OnError` handler throws here, that exception leaves this method and the `obj.a`
          // call below is skipped.
          if (OnError != null) {
            OfficeverifierErrorEventArgs error = new OfficeverifierErrorEventArgs();
            // Code and text come from the wrapped exception's `a()` and `b()` accessors, so the
            // error event carries the same values `obj` receives next.
            error._ErrorCode = sbb_ex.a();
            error._Description = sbb_ex.b();
            OnError(this, error);
          }
          // Runs whether or not `OnError` had subscribers, so the wrapped handler failure always
          // reaches `obj` unless the `OnError` handler itself threw.
          obj.a(sbb_ex);
        }
      }
    }
    /// <summary>
    /// Raises `OnChainValidated` with the subject RDN and the result and details codes as plain
    /// ints. It follows the same guard, wrap and report pattern as the other `Fire` methods.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireChainValidated(String subjectRDN, int validationResult, int validationDetails) {
      if (OnChainValidated != null) {
        OfficeverifierChainValidatedEventArgs e = new OfficeverifierChainValidatedEventArgs();
        e.Charset = obj.l();
        e._SubjectRDN = subjectRDN;
        // Stored as a raw int; the `ChainValidationResult` property is where an int from `obj` is
        // cast to `OfficeverifierChainValidationResults`, and that cast is not applied here.
        e._ValidationResult = validationResult;
        e._ValidationDetails = validationDetails;
        try {
          OnChainValidated(this, e);
        } catch (Exception ex) {
          sbx200m sbb_ex = new sbx200m(ex, -1, "An unhandled error occurred in the ChainValidated event handler: " + ex.Message);
          if (OnError != null) {
            OfficeverifierErrorEventArgs error = new OfficeverifierErrorEventArgs();
            error._ErrorCode = sbb_ex.a();
            error._Description = sbb_ex.b();
            OnError(this, error);
          }
          obj.a(sbb_ex);
        }
      }
    }
    /// <summary>
    /// Raises `OnError` itself. When that handler throws, the wrapped exception goes straight to
    /// `obj.a` without a second `OnError` raise, because raising it again would re-enter the
    /// handler that just failed.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireError(int errorCode, String description) {
      if (OnError != null) {
        OfficeverifierErrorEventArgs e = new OfficeverifierErrorEventArgs();
        e.Charset = obj.l();
        e._ErrorCode = errorCode;
        e._Description = description;
        try {
          OnError(this, e);
        } catch (Exception ex) {
          sbx200m sbb_ex = new sbx200m(ex, -1, "An unhandled error occurred in the Error event handler: " + ex.Message);
          // The only catch block that reports to `obj` without touching `OnError`; compare with
          // the other `Fire` methods.
          obj.a(sbb_ex);
        }
      }
    }
    /// <summary>
    /// Forwards an event id and parameter string to `OnNotification` unchanged. On handler failure
    /// it reports through `OnError` and `obj.a` like the other event raisers.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireNotification(String eventID, String eventParam) {
      if (OnNotification != null) {
        OfficeverifierNotificationEventArgs e = new OfficeverifierNotificationEventArgs();
        e.Charset = obj.l();
        e._EventID = eventID;
        e._EventParam = eventParam;
        try {
          OnNotification(this, e);
        } catch (Exception ex) {
          sbx200m sbb_ex = new sbx200m(ex, -1, "An unhandled error occurred in the Notification event handler: " + ex.Message);
          if (OnError != null) {
            OfficeverifierErrorEventArgs error = new OfficeverifierErrorEventArgs();
            error._ErrorCode = sbb_ex.a();
            error._Description = sbb_ex.b();
            OnError(this, error);
          }
          obj.a(sbb_ex);
        }
      }
    }
    /// <summary>
    /// Raises `OnRetrieveCertificate` with the URI. No field of `e` is read after the handler
    /// returns, so this method hands nothing back to its caller.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireRetrieveCertificate(String URI) {
      if (OnRetrieveCertificate != null) {
        OfficeverifierRetrieveCertificateEventArgs e = new OfficeverifierRetrieveCertificateEventArgs();
        e.Charset = obj.l();
        e._URI = URI;
        try {
          OnRetrieveCertificate(this, e);
        } catch (Exception ex) {
          sbx200m sbb_ex = new sbx200m(ex, -1, "An unhandled error occurred in the RetrieveCertificate event handler: " + ex.Message);
          if (OnError != null) {
            OfficeverifierErrorEventArgs error = new OfficeverifierErrorEventArgs();
            error._ErrorCode = sbb_ex.a();
            error._Description = sbb_ex.b();
            OnError(this, error);
          }
          obj.a(sbb_ex);
        }
      }
    }
    /// <summary>
    /// Same shape as `FireRetrieveCertificate`, for a CRL URI; nothing is read back from the
    /// arguments after the handler runs.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireRetrieveCRL(String URI) {
      if (OnRetrieveCRL != null) {
        OfficeverifierRetrieveCRLEventArgs e = new OfficeverifierRetrieveCRLEventArgs();
        e.Charset = obj.l();
        e._URI = URI;
        try {
          OnRetrieveCRL(this, e);
        } catch (Exception ex) {
          sbx200m sbb_ex = new sbx200m(ex, -1, "An unhandled error occurred in the RetrieveCRL event handler: " + ex.Message);
          if (OnError != null) {
            OfficeverifierErrorEventArgs error = new OfficeverifierErrorEventArgs();
            error._ErrorCode = sbb_ex.a();
            error._Description = sbb_ex.b();
            OnError(this, error);
          }
          obj.a(sbb_ex);
        }
      }
    }
    /// <summary>
    /// Same shape as `FireRetrieveCertificate`, for an OCSP response URI; nothing is read back from
    /// the arguments after the handler runs.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireRetrieveOCSPResponse(String URI) {
      if (OnRetrieveOCSPResponse != null) {
        OfficeverifierRetrieveOCSPResponseEventArgs e = new OfficeverifierRetrieveOCSPResponseEventArgs();
        e.Charset = obj.l();
        e._URI = URI;
        try {
          OnRetrieveOCSPResponse(this, e);
        } catch (Exception ex) {
          sbx200m sbb_ex = new sbx200m(ex, -1, "An unhandled error occurred in the RetrieveOCSPResponse event handler: " + ex.Message);
          if (OnError != null) {
            OfficeverifierErrorEventArgs error = new OfficeverifierErrorEventArgs();
            error._ErrorCode = sbb_ex.a();
            error._Description = sbb_ex.b();
            OnError(this, error);
          }
          obj.a(sbb_ex);
        }
      }
    }
    /// <summary>
    /// The two bool arrays act as single-slot in/out parameters. Element 0 seeds the event
    /// arguments, and whatever the handler leaves in them is written back to element 0. For
    /// example, a caller passing `validateSignature = {true}` whose handler sets
    /// `ValidateSignature` to false finds false in slot 0 afterwards. With no handler attached,
    /// both arrays are left untouched.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireSignatureFound(String issuerRDN, byte[] serialNumber, byte[] subjectKeyID, bool certFound, bool[] validateSignature, bool[] validateChain) {
      if (OnSignatureFound != null) {
        OfficeverifierSignatureFoundEventArgs e = new OfficeverifierSignatureFoundEventArgs();
        e.Charset = obj.l();
        e._IssuerRDN = issuerRDN;
        e._SerialNumber = serialNumber;
        e._SubjectKeyID = subjectKeyID;
        e._CertFound = certFound;
        // A null or empty array fails here with a .NET exception before the handler runs; that
        // exception is not caught by the try below.
        e._ValidateSignature = validateSignature[0];
        e._ValidateChain = validateChain[0];
        try {
          OnSignatureFound(this, e);
        } catch (Exception ex) {
          sbx200m sbb_ex = new sbx200m(ex, -1, "An unhandled error occurred in the SignatureFound event handler: " + ex.Message);
          if (OnError != null) {
            OfficeverifierErrorEventArgs error = new OfficeverifierErrorEventArgs();
            error._ErrorCode = sbb_ex.a();
            error._Description = sbb_ex.b();
            OnError(this, error);
          }
          obj.a(sbb_ex);
        }
        // The write-back sits after the try/catch, so values a handler set before throwing still
        // reach the caller, unless an `OnError` handler threw and ended the method early.
        validateSignature[0] = e._ValidateSignature;
        validateChain[0] = e._ValidateChain;
      }
    }
    /// <summary>
    /// Reports a signature's issuer RDN, serial number, key id and integer result to
    /// `OnSignatureValidated`. The byte arrays are placed on the arguments as given, and nothing is
    /// read back.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireSignatureValidated(String issuerRDN, byte[] serialNumber, byte[] subjectKeyID, int validationResult) {
      if (OnSignatureValidated != null) {
        OfficeverifierSignatureValidatedEventArgs e = new OfficeverifierSignatureValidatedEventArgs();
        e.Charset = obj.l();
        e._IssuerRDN = issuerRDN;
        e._SerialNumber = serialNumber;
        e._SubjectKeyID = subjectKeyID;
        e._ValidationResult = validationResult;
        try {
          OnSignatureValidated(this, e);
        } catch (Exception ex) {
          sbx200m sbb_ex = new sbx200m(ex, -1, "An unhandled error occurred in the SignatureValidated event handler: " + ex.Message);
          if (OnError != null) {
            OfficeverifierErrorEventArgs error = new OfficeverifierErrorEventArgs();
            error._ErrorCode = sbb_ex.a();
            error._Description = sbb_ex.b();
            OnError(this, error);
          }
          obj.a(sbb_ex);
        }
      }
    }
    /// <summary>
    /// `URI` is a single-slot in/out array: element 0 seeds `e._URI`, and the handler's final value
    /// is copied back. This lets a handler supply or change the location recorded for the stored
    /// certificate.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireStoreCertificate(byte[] cert, String[] URI) {
      if (OnStoreCertificate != null) {
        OfficeverifierStoreCertificateEventArgs e = new OfficeverifierStoreCertificateEventArgs();
        e.Charset = obj.l();
        e._Cert = cert;
        // Reading `URI[0]` happens before the try, so a null or empty array throws out of this
        // method rather than being reported through `OnError`.
        e._URI = URI[0];
        try {
          OnStoreCertificate(this, e);
        } catch (Exception ex) {
          sbx200m sbb_ex = new sbx200m(ex, -1, "An unhandled error occurred in the StoreCertificate event handler: " + ex.Message);
          if (OnError != null) {
            OfficeverifierErrorEventArgs error = new OfficeverifierErrorEventArgs();
            error._ErrorCode = sbb_ex.a();
            error._Description = sbb_ex.b();
            OnError(this, error);
          }
          obj.a(sbb_ex);
        }
        // Runs even when the handler threw and `OnError` did not, so a partly updated `URI` still
        // reaches the caller.
        URI[0] = e._URI;
      }
    }
    /// <summary>
    /// Same in/out `URI` contract as `FireStoreCertificate`, carrying CRL bytes instead of a
    /// certificate.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireStoreCRL(byte[] CRL, String[] URI) {
      if (OnStoreCRL != null) {
        OfficeverifierStoreCRLEventArgs e = new OfficeverifierStoreCRLEventArgs();
        e.Charset = obj.l();
        e._CRL = CRL;
        e._URI = URI[0];
        try {
          OnStoreCRL(this, e);
        } catch (Exception ex) {
          sbx200m sbb_ex = new sbx200m(ex, -1, "An unhandled error occurred in the StoreCRL event handler: " + ex.Message);
          if (OnError != null) {
            OfficeverifierErrorEventArgs error = new OfficeverifierErrorEventArgs();
            error._ErrorCode = sbb_ex.a();
            error._Description = sbb_ex.b();
            OnError(this, error);
          }
          obj.a(sbb_ex);
        }
        URI[0] = e._URI;
      }
    }
    /// <summary>
    /// Same in/out `URI` contract as `FireStoreCertificate`, carrying OCSP response bytes.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireStoreOCSPResponse(byte[] OCSPResponse, String[] URI) {
      if (OnStoreOCSPResponse != null) {
        OfficeverifierStoreOCSPResponseEventArgs e = new OfficeverifierStoreOCSPResponseEventArgs();
        e.Charset = obj.l();
        e._OCSPResponse = OCSPResponse;
        e._URI = URI[0];
        try {
          OnStoreOCSPResponse(this, e);
        } catch (Exception ex) {
          sbx200m sbb_ex = new sbx200m(ex, -1, "An unhandled error occurred in the StoreOCSPResponse event handler: " + ex.Message);
          if (OnError != null) {
            OfficeverifierErrorEventArgs error = new OfficeverifierErrorEventArgs();
            error._ErrorCode = sbb_ex.a();
            error._Description = sbb_ex.b();
            OnError(this, error);
          }
          obj.a(sbb_ex);
        }
        URI[0] = e._URI;
      }
    }
    /// <summary>
    /// Mirrors `FireSignatureFound` for timestamps. `validateTimestamp[0]` and `validateChain[0]`
    /// go into the handler and are copied back after it, including after a handler exception that
    /// was reported. A caller that passes `{true}`, `{true}` to a handler that clears
    /// `ValidateChain` receives `{true}`, `{false}`.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireTimestampFound(String issuerRDN, byte[] serialNumber, byte[] subjectKeyID, bool certFound, bool[] validateTimestamp, bool[] validateChain) {
      if (OnTimestampFound != null) {
        OfficeverifierTimestampFoundEventArgs e = new OfficeverifierTimestampFoundEventArgs();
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
          sbx200m sbb_ex = new sbx200m(ex, -1, "An unhandled error occurred in the TimestampFound event handler: " + ex.Message);
          if (OnError != null) {
            OfficeverifierErrorEventArgs error = new OfficeverifierErrorEventArgs();
            error._ErrorCode = sbb_ex.a();
            error._Description = sbb_ex.b();
            OnError(this, error);
          }
          obj.a(sbb_ex);
        }
        validateTimestamp[0] = e._ValidateTimestamp;
        validateChain[0] = e._ValidateChain;
      }
    }
    /// <summary>
    /// Reports timestamp results. The time arrives as a string and is passed through without
    /// parsing, and the three integers are forwarded unconverted.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireTimestampValidated(String issuerRDN, byte[] serialNumber, byte[] subjectKeyID, String time, int validationResult, int chainValidationResult, int chainValidationDetails) {
      if (OnTimestampValidated != null) {
        OfficeverifierTimestampValidatedEventArgs e = new OfficeverifierTimestampValidatedEventArgs();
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
          sbx200m sbb_ex = new sbx200m(ex, -1, "An unhandled error occurred in the TimestampValidated event handler: " + ex.Message);
          if (OnError != null) {
            OfficeverifierErrorEventArgs error = new OfficeverifierErrorEventArgs();
            error._ErrorCode = sbb_ex.a();
            error._Description = sbb_ex.b();
            OnError(this, error);
          }
          obj.a(sbb_ex);
        }
      }
    }
    /// <summary>
    /// `accept[0]` carries the caller's default into the event, and the handler's decision comes
    /// back in the same slot. With no handler attached the default stands unchanged; for example, a
    /// caller that passes `{false}` keeps false.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireTLSCertValidate(String serverHostname, String serverIP, bool[] accept) {
      if (OnTLSCertValidate != null) {
        OfficeverifierTLSCertValidateEventArgs e = new OfficeverifierTLSCertValidateEventArgs();
        e.Charset = obj.l();
        e._ServerHostname = serverHostname;
        e._ServerIP = serverIP;
        e._Accept = accept[0];
        try {
          OnTLSCertValidate(this, e);
        } catch (Exception ex) {
          sbx200m sbb_ex = new sbx200m(ex, -1, "An unhandled error occurred in the TLSCertValidate event handler: " + ex.Message);
          if (OnError != null) {
            OfficeverifierErrorEventArgs error = new OfficeverifierErrorEventArgs();
            error._ErrorCode = sbb_ex.a();
            error._Description = sbb_ex.b();
            OnError(this, error);
          }
          obj.a(sbb_ex);
        }
        // Copied back after the catch, so a handler that sets `Accept` and then throws still has
        // its choice applied when `OnError` does not throw.
        accept[0] = e._Accept;
      }
    }
    /// <summary>
    /// Each event has its own delegate type taking the sender and a typed argument object; every
    /// `Fire` method passes `this` as the sender.
    /// </summary>
    public delegate void OnSupercoreInterceptHandler(object sender, OfficeverifierSupercoreInterceptEventArgs e);
    [Description("Allows to work with underlying SBB component.")]
    public event OnSupercoreInterceptHandler OnSupercoreIntercept;
    public delegate void OnChainValidatedHandler(object sender, OfficeverifierChainValidatedEventArgs e);
    [Description("Reports the completion of a certificate chain validation.")]
    public event OnChainValidatedHandler OnChainValidated;
    /// <summary>
    /// Besides `FireError`, each other `Fire` method raises this event when its own handler throws,
    /// so subscribers see failures in application handler code as well as errors reported through
    /// `FireError`.
    /// </summary>
    public delegate void OnErrorHandler(object sender, OfficeverifierErrorEventArgs e);
    [Description("Information about errors during the signature validation.")]
    public event OnErrorHandler OnError;
    public delegate void OnNotificationHandler(object sender, OfficeverifierNotificationEventArgs e);
    [Description("This event notifies the application about an underlying control flow event.")]
    public event OnNotificationHandler OnNotification;
    public delegate void OnRetrieveCertificateHandler(object sender, OfficeverifierRetrieveCertificateEventArgs e);
    [Description("This event is fired when a certificate should be retrieved.")]
    public event OnRetrieveCertificateHandler OnRetrieveCertificate;
    public delegate void OnRetrieveCRLHandler(object sender, OfficeverifierRetrieveCRLEventArgs e);
    [Description("This event is fired when a CRL should be retrieved.")]
    public event OnRetrieveCRLHandler OnRetrieveCRL;
    public delegate void OnRetrieveOCSPResponseHandler(object sender, OfficeverifierRetrieveOCSPResponseEventArgs e);
    [Description("This event is fired when a OCSP Response should be retrieved.")]
    public event OnRetrieveOCSPResponseHandler OnRetrieveOCSPResponse;
    public delegate void OnSignatureFoundHandler(object sender, OfficeverifierSignatureFoundEventArgs e);
    /// <summary>
    /// Subscribers can switch off signature or chain checking for the current signature through the
    /// writable argument fields that `FireSignatureFound` copies back.
    /// </summary>
    [Description("Signifies the start of signature validation.")]
    public event OnSignatureFoundHandler OnSignatureFound;
    public delegate void OnSignatureValidatedHandler(object sender, OfficeverifierSignatureValidatedEventArgs e);
    [Description("Marks the completion of the signature validation routine.")]
    public event OnSignatureValidatedHandler OnSignatureValidated;
    public delegate void OnStoreCertificateHandler(object sender, OfficeverifierStoreCertificateEventArgs e);
    [Description("This event is fired when a certificate should be stored along with a signature.")]
    public event OnStoreCertificateHandler OnStoreCertificate;
    public delegate void OnStoreCRLHandler(object sender, OfficeverifierStoreCRLEventArgs e);
    [Description("This event is fired when a CRL should be stored along with a signature.")]
    public event OnStoreCRLHandler OnStoreCRL;
    public delegate void OnStoreOCSPResponseHandler(object sender, OfficeverifierStoreOCSPResponseEventArgs e);
    [Description("This event is fired when a OCSP Response should be stored along with a signature.")]
    public event OnStoreOCSPResponseHandler OnStoreOCSPResponse;
    public delegate void OnTimestampFoundHandler(object sender, OfficeverifierTimestampFoundEventArgs e);
    [Description("Signifies the start of a timestamp validation routine.")]
    public event OnTimestampFoundHandler OnTimestampFound;
    public delegate void OnTimestampValidatedHandler(object sender, OfficeverifierTimestampValidatedEventArgs e);
    [Description("Reports the completion of the timestamp validation routine.")]
    public event OnTimestampValidatedHandler OnTimestampValidated;
    public delegate void OnTLSCertValidateHandler(object sender, OfficeverifierTLSCertValidateEventArgs e);
    /// <summary>
    /// The handler's `Accept` value is returned to the caller of `FireTLSCertValidate` through its
    /// array parameter.
    /// </summary>
    [Description("This event is fired upon receipt of the TLS server's certificate, allowing the user to control its acceptance.")]
    public event OnTLSCertValidateHandler OnTLSCertValidate;
    // default constructor
    public Officeverifier() : this((IContainer)null, (string)null) {
    }
    /// <summary>
    /// Supplies a runtime key without a container; the key handling happens in the two-argument
    /// constructor.
    /// </summary>
    public Officeverifier(string rtk) : this((IContainer)null, rtk) {
    }
    /// <summary>
    /// Registers with a container but leaves the key to be found later through the guard or
    /// `RuntimeLicense`.
    /// </summary>
    public Officeverifier(IContainer container) : this(container, (string)null) {
    }
    /// <summary>
    /// Every other constructor chains here. Container registration comes first, then `sbx200e.a()`
    /// outside any try, then creation and seeding of `obj`, and finally the license decision that
    /// sets `rtk_pass`.
    /// </summary>
    public Officeverifier(IContainer container, string rtk) {
      if (container != null) container.Add(this as IComponent);
      sbx200e.a();
      try {
        // Created before `obj` because `sbx200dh`'s constructor receives it together with this
        // instance.
        syncObj = new object();
        obj = new sbx200dh(this,syncObj);
        // These calls match the property setters, because each setter calls the same `obj` method
        // with the same argument type. `e(false)` sets `IgnoreChainValidationErrors`, `af("")`
        // sets `InputFile`, `c(false)` sets `OfflineMode`, `d("")` sets `OutputFile`, `f("")` sets
        // `Profile`, `c(1)` sets `RevocationCheck`, `a(0)` sets `SignatureIndex`, and `e("")` sets
        // `ValidationMoment`.
        obj.e(false);
        obj.af("");
        obj.c(false);
        obj.d("");
        obj.f("");
        // `c` here takes an int, unlike `c(false)` above, so the argument type alone picks
        // `RevocationCheck` rather than `OfflineMode`.
        obj.c(1);
        obj.a(0);
        obj.e("");
      } catch (sbx200m e) {}
      // When `sbx200q.a()` is true, the instance is marked as passed without any key. Otherwise, a
      // non-null key is checked now; a null key leaves `rtk_pass` false, so the first guarded
      // operation does the check.
      if (sbx200q.a()) {
        rtk_pass = true;
      } else {
        if (rtk != null) {
          this.rtk = rtk;
          // Not inside a try: if this call throws, the constructor fails and `rtk_pass` is never
          // set.
          sbx200b.a(812, typeof(Officeverifier), rtk);
          rtk_pass = true;
          // Reached only after `sbx200b.a` returned normally, so `rtk_pass` and the key are
          // recorded together.
          sbx200e.a(rtk);
        }
      }
    }
    /// <summary>
    /// Disposes the license object and the wrapped object. `lob` is cleared so a repeated call
    /// skips it, while `obj` keeps its reference and gets `Dispose` again on each call.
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
    /// No finalizer is declared in this class, so a call with `disposing` false does nothing.
    /// </summary>
    protected virtual void Dispose(bool disposing) {
      if (disposing) {
        MyDispose();
      }
    }
    public void Dispose() {
      Dispose(true);
      // Tells the runtime no finalization is needed once resources have been released explicitly.
      GC.SuppressFinalize(this);
    }
    /// <summary>
    /// Casts `obj`'s integer to the enum without a range check, so a value with no named member
    /// still comes back as a value of that enum type. Like the other scalar properties, it turns an
    /// `sbx200m` into `ZalreNoOfficeverifierException` and lets other exception types pass
    /// unchanged.
    /// </summary>
    [Description("The signature validation result.")]
    [Category("OfficeVerifier")]
    [Browsable(false)]
    [DefaultValue(OfficeverifierSignatureValidationResults.svtValid)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [ReadOnly(true)]
    public OfficeverifierSignatureValidationResults SignatureValidationResult { get {
        try {
          return (OfficeverifierSignatureValidationResults) obj.r();
        }catch(sbx200m e) {
          throw new ZalreNoOfficeverifierException(e);
        }
      }
    }
    /// <summary>
    /// Returns `obj`'s log string as it stands; it is read-only here.
    /// </summary>
    [Description("Contains the complete log of the certificate validation routine.")]
    [Category("OfficeVerifier")]
    [Browsable(false)]
    [DefaultValue("")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [ReadOnly(true)]
    public string ValidationLog { get {
        try {
          return obj.a6();
        }catch(sbx200m e) {
          throw new ZalreNoOfficeverifierException(e);
        }
      }
    }
    /// <summary>
    /// Same unchecked cast as `SignatureValidationResult`; pair it with `ChainValidationDetails`
    /// for the reasons behind the result.
    /// </summary>
    [Description("The general outcome of a certificate chain validation routine. Use ChainValidationDetails to get information about the reasons that contributed to the validation result.")]
    [Category("OfficeVerifier")]
    [Browsable(false)]
    [DefaultValue(OfficeverifierChainValidationResults.cvtValid)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [ReadOnly(true)]
    public OfficeverifierChainValidationResults ChainValidationResult { get {
        try {
          return (OfficeverifierChainValidationResults) obj.a7();
        }catch(sbx200m e) {
          throw new ZalreNoOfficeverifierException(e);
        }
      }
    }
    /// <summary>
    /// Read straight from `obj`; this class does not combine the results of individual signatures
    /// itself.
    /// </summary>
    [Description("The cumulative validity of all signatures.")]
    [Category("OfficeVerifier")]
    [Browsable(false)]
    [DefaultValue(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [ReadOnly(true)]
    public bool AllSignaturesValid { get {
        try {
          return obj.s();
        }catch(sbx200m e) {
          throw new ZalreNoOfficeverifierException(e);
        }
      }
    }
    /// <summary>
    /// Returned as a raw int rather than an enum, so callers interpret the bits or codes
    /// themselves.
    /// </summary>
    [Description("The details of a certificate chain validation outcome.")]
    [Category("OfficeVerifier")]
    [Browsable(false)]
    [DefaultValue(0)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [ReadOnly(true)]
    public int ChainValidationDetails { get {
        try {
          return obj.a8();
        }catch(sbx200m e) {
          throw new ZalreNoOfficeverifierException(e);
        }
      }
    }
    /// <summary>
    /// The setter calls `obj.e` with a bool; `ValidationMoment` calls `obj.e` with a string, so
    /// changing the value's type would route the call to the other setting.
    /// </summary>
    [Description("Makes the component tolerant to chain validation errors.")]
    [Category("OfficeVerifier")]
    [Browsable(true)]
    [DefaultValue(false)]
    public bool IgnoreChainValidationErrors { get {
        try {
          return obj.ab();
        }catch(sbx200m e) {
          throw new ZalreNoOfficeverifierException(e);
        }
      } set {
        try {
          obj.e(value);
        }catch(sbx200m e) {
          throw new ZalreNoOfficeverifierException(e);
        }
      }
    }
    /// <summary>
    /// The setter stores a clone, so later changes to the caller's array do not reach `obj`, and
    /// null is forwarded as null. The getter returns `obj`'s array as is, with no clone in this
    /// class.
    /// </summary>
    [Description("Use this property to pass the input to component in the byte array form.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Category("OfficeVerifier")]
    [Browsable(false)]
    public byte[] InputBytes { get {
        try {
          return obj.cj();
        }catch(sbx200m e) {
          throw new ZalreNoOfficeverifierException(e);
        }
      } set {
        try {
          obj.d((value != null) ? (byte[]) value.Clone() : null);
        }catch(sbx200m e) {
          throw new ZalreNoOfficeverifierException(e);
        }
      }
    }
    /// <summary>
    /// Sets `obj` through `af(string)`; the constructor seeds it with the empty string.
    /// </summary>
    [Description("The path to the signed office document.")]
    [Category("OfficeVerifier")]
    [Browsable(true)]
    [DefaultValue("")]
    public string InputFile { get {
        try {
          return obj.ch();
        }catch(sbx200m e) {
          throw new ZalreNoOfficeverifierException(e);
        }
      } set {
        try {
          obj.af(value);
        }catch(sbx200m e) {
          throw new ZalreNoOfficeverifierException(e);
        }
      }
    }
    /// <summary>
    /// The stream object is handed over as given; this class neither opens nor closes it.
    /// </summary>
    [Description("The stream containing the signed document.")]
    [Category("OfficeVerifier")]
    [Browsable(false)]
    [DefaultValue(null)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public System.IO.Stream InputStream { get {
        try {
          return obj.ci();
        }catch(sbx200m e) {
          throw new ZalreNoOfficeverifierException(e);
        }
      } set {
        try {
          obj.b(value);
        }catch(sbx200m e) {
          throw new ZalreNoOfficeverifierException(e);
        }
      }
    }
    /// <summary>
    /// Returned as a string, with no parsing here.
    /// </summary>
    [Description("Indicates the most recent archival time of an archived signature.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    [ReadOnly(true)]
    [DefaultValue("")]
    [Category("OfficeVerifier")]
    public string LastArchivalTime { get {
        try {
          return obj.ay();
        }catch(sbx200m e) {
          throw new ZalreNoOfficeverifierException(e);
        }
      }
    }
    /// <summary>
    /// Stored through `obj.c(bool)`, a different overload from the `obj.c(int)` used by
    /// `RevocationCheck`.
    /// </summary>
    [Description("Switches the component to the offline mode.")]
    [Category("OfficeVerifier")]
    [Browsable(true)]
    [DefaultValue(false)]
    public bool OfflineMode { get {
        try {
          return obj.v();
        }catch(sbx200m e) {
          throw new ZalreNoOfficeverifierException(e);
        }
      } set {
        try {
          obj.c(value);
        }catch(sbx200m e) {
          throw new ZalreNoOfficeverifierException(e);
        }
      }
    }
    /// <summary>
    /// Read-only here; whatever `obj.m()` returns is passed through without cloning, unlike the
    /// `InputBytes` setter.
    /// </summary>
    [Description("Use this property to read the output the component object has produced.")]
    [Category("OfficeVerifier")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [ReadOnly(true)]
    [Browsable(false)]
    public byte[] OutputBytes { get {
        try {
          return obj.m();
        }catch(sbx200m e) {
          throw new ZalreNoOfficeverifierException(e);
        }
      }
    }
    /// <summary>
    /// Uses `obj.d(string)`; the `obj.d` overloads for bytes, ints and certificate lists back other
    /// properties, so the argument type is what keeps them apart.
    /// </summary>
    [Description("Defines where to save the modified signed document.")]
    [Category("OfficeVerifier")]
    [Browsable(true)]
    [DefaultValue("")]
    public string OutputFile { get {
        try {
          return obj.g();
        }catch(sbx200m e) {
          throw new ZalreNoOfficeverifierException(e);
        }
      } set {
        try {
          obj.d(value);
        }catch(sbx200m e) {
          throw new ZalreNoOfficeverifierException(e);
        }
      }
    }
    /// <summary>
    /// The stream is passed to `obj.a(Stream)` unchanged, and this class does not dispose it.
    /// </summary>
    [Description("The stream where the modified signed document would be saved.")]
    [Category("OfficeVerifier")]
    [DefaultValue(null)]
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public System.IO.Stream OutputStream { get {
        try {
          return obj.i();
        }catch(sbx200m e) {
          throw new ZalreNoOfficeverifierException(e);
        }
      } set {
        try {
          obj.a(value);
        }catch(sbx200m e) {
          throw new ZalreNoOfficeverifierException(e);
        }
      }
    }
    /// <summary>
    /// Forwarded as given; any check of the profile name happens in `obj`, not here.
    /// </summary>
    [Description("Specifies a pre-defined profile to apply when creating the signature.")]
    [Category("OfficeVerifier")]
    [Browsable(true)]
    [DefaultValue("")]
    public string Profile { get {
        try {
          return obj.bv();
        }catch(sbx200m e) {
          throw new ZalreNoOfficeverifierException(e);
        }
      } set {
        try {
          obj.f(value);
        }catch(sbx200m e) {
          throw new ZalreNoOfficeverifierException(e);
        }
      }
    }
    /// <summary>
    /// Unchecked int-to-enum cast, as in the other enum getters.
    /// </summary>
    [Description("Indicates a qualified electronic signature.")]
    [Category("OfficeVerifier")]
    [Browsable(false)]
    [DefaultValue(OfficeverifierQualifieds.sqsUnknown)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [ReadOnly(true)]
    public OfficeverifierQualifieds Qualified { get {
        try {
          return (OfficeverifierQualifieds) obj.ba();
        }catch(sbx200m e) {
          throw new ZalreNoOfficeverifierException(e);
        }
      }
    }
    /// <summary>
    /// The setter casts the enum to int with no range check, so any int value cast to this enum
    /// reaches `obj.c(int)`.
    /// </summary>
    [Description("Specifies the kind(s) of revocation check to perform.")]
    [Category("OfficeVerifier")]
    [Browsable(true)]
    [DefaultValue(OfficeverifierRevocationChecks.crcAuto)]
    public OfficeverifierRevocationChecks RevocationCheck { get {
        try {
          return (OfficeverifierRevocationChecks) obj.aa();
        }catch(sbx200m e) {
          throw new ZalreNoOfficeverifierException(e);
        }
      } set {
        try {
          obj.c((int) value);
        }catch(sbx200m e) {
          throw new ZalreNoOfficeverifierException(e);
        }
      }
    }
    /// <summary>
    /// Forwarded to `obj.a(int)` without bounds checking here; the constructor seeds it with 0.
    /// </summary>
    [Description("The index of the signature to update.")]
    [Category("OfficeVerifier")]
    [Browsable(true)]
    [DefaultValue(0)]
    public int SignatureIndex { get {
        try {
          return obj.t();
        }catch(sbx200m e) {
          throw new ZalreNoOfficeverifierException(e);
        }
      } set {
        try {
          obj.a(value);
        }catch(sbx200m e) {
          throw new ZalreNoOfficeverifierException(e);
        }
      }
    }
    /// <summary>
    /// Read straight from `obj`, with no caching.
    /// </summary>
    [Description("Indicates whether or not the signature is timestamped.")]
    [Category("OfficeVerifier")]
    [Browsable(false)]
    [DefaultValue(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [ReadOnly(true)]
    public bool Timestamped { get {
        try {
          return obj.bf();
        }catch(sbx200m e) {
          throw new ZalreNoOfficeverifierException(e);
        }
      }
    }
    /// <summary>
    /// Returned as a string from `obj`, separate from `ClaimedSigningTime`, which comes from a
    /// different accessor.
    /// </summary>
    [Description("Contains the certified signing time.")]
    [Category("OfficeVerifier")]
    [Browsable(false)]
    [DefaultValue("")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [ReadOnly(true)]
    public string ValidatedSigningTime { get {
        try {
          return obj.av();
        }catch(sbx200m e) {
          throw new ZalreNoOfficeverifierException(e);
        }
      }
    }
    /// <summary>
    /// Passed to `obj.e(string)` without parsing; the constructor seeds it with the empty string.
    /// </summary>
    [Description("Specifies the validation moment.")]
    [Category("OfficeVerifier")]
    [Browsable(true)]
    [DefaultValue("")]
    public string ValidationMoment { get {
        try {
          return obj.u();
        }catch(sbx200m e) {
          throw new ZalreNoOfficeverifierException(e);
        }
      } set {
        try {
          obj.e(value);
        }catch(sbx200m e) {
          throw new ZalreNoOfficeverifierException(e);
        }
      }
    }
    /// <summary>
    /// Read-only view of `obj`'s flag.
    /// </summary>
    [Description("Specifies whether the document contains an advanced signature (XAdES).")]
    [Category("OfficeVerifier")]
    [Browsable(false)]
    [DefaultValue(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [ReadOnly(true)]
    public bool XAdESEnabled { get {
        try {
          return obj.aq();
        }catch(sbx200m e) {
          throw new ZalreNoOfficeverifierException(e);
        }
      }
    }
    /// <summary>
    /// Uses `obj.@as`, where the `@` is needed because `as` is a C# keyword. The setter casts the
    /// enum to int with no range check.
    /// </summary>
    [Description("Specifies XAdES version.")]
    [Category("OfficeVerifier")]
    [DefaultValue(OfficeverifierXAdESVersions.xavUnknown)]
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public OfficeverifierXAdESVersions XAdESVersion { get {
        try {
          return (OfficeverifierXAdESVersions) obj.@as();
        }catch(sbx200m e) {
          throw new ZalreNoOfficeverifierException(e);
        }
      } set {
        try {
          obj.d((int) value);
        }catch(sbx200m e) {
          throw new ZalreNoOfficeverifierException(e);
        }
      }
    }
    /// <summary>
    /// Wraps `obj`'s certificate in a new `Certificate` on every read, so two reads give different
    /// wrapper objects, and a null from `obj` comes back as null.
    /// </summary>
    [Description("The certificate of the signature creator.")]
    [Category("OfficeVerifier")]
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [ReadOnly(true)]
    public Certificate SigningCertificate { get {
        try {
          sbx200v tmp; tmp = obj.q();
          return (tmp == null) ? null : new Certificate(tmp);
        }catch(sbx200m e) {
          throw new ZalreNoOfficeverifierException(e);
        }
      }
    }
    /// <summary>
    /// Always false, which keeps designer code generation from serializing this read-only value
    /// under the `ShouldSerialize` naming convention.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    private bool ShouldSerializeSigningCertificate() {
      return false;
    }
    /// <summary>
    /// List wrappers get false as their second argument when the property also has a setter and
    /// true when it is get-only, as with `TLSServerChain`, `Certificates`, `CRLs`, `OCSPs`,
    /// `Signatures` and `SignedParts`.
    /// </summary>
    [Description("The TLS client certificate chain.")]
    [Category("OfficeVerifier")]
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public CertificateList TLSClientChain { get {
        try {
          sbx200t tmp; tmp = obj.bt();
          return (tmp == null) ? null : new CertificateList(tmp, false, 0);
        }catch(sbx200m e) {
          // These list properties throw ZalreNoException rather than
          // ZalreNoOfficeverifierException, unlike the scalar properties.
          throw new ZalreNoException(e);
        }
      } set {
        try {
          // Passes the list's underlying object cast to `sbx200t`, and null as null. A failed cast
          // raises `InvalidCastException`, which the `sbx200m` catch does not handle.
          obj.d((value != null) ? (sbx200t) value.GetUnderlyingObject() : null);
        }catch(sbx200m e) {
          throw new ZalreNoException(e);
        }
      }
    }
    /// <summary>
    /// Get-only; each read builds a new list wrapper around what `obj.bu()` returns.
    /// </summary>
    [Description("The TLS server's certificate chain.")]
    [Category("OfficeVerifier")]
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public CertificateList TLSServerChain { get {
        try {
          sbx200t tmp; tmp = obj.bu();
          return (tmp == null) ? null : new CertificateList(tmp, true, 0);
        }catch(sbx200m e) {
          throw new ZalreNoException(e);
        }
      }
    }
    /// <summary>
    /// Has no setter; settings can only be reached through the wrapper returned, which is created
    /// anew on every read.
    /// </summary>
    [Description("Manages TLS layer settings.")]
    [Category("OfficeVerifier")]
    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [ReadOnly(true)]
    public TLSSettings TLSSettings { get {
        try {
          sbx200af tmp; tmp = obj.bs();
          return (tmp == null) ? null : new TLSSettings(tmp);
        }catch(sbx200m e) {
          throw new ZalreNoOfficeverifierException(e);
        }
      }
    }
    /// <summary>
    /// Returns false so designers skip serializing `TLSSettings`.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    private bool ShouldSerializeTLSSettings() {
      return false;
    }
    /// <summary>
    /// Same pattern as `TLSSettings`: a new wrapper per read, and null passed through.
    /// </summary>
    [Description("Manages network connection settings.")]
    [Category("OfficeVerifier")]
    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [ReadOnly(true)]
    public SocketSettings SocketSettings { get {
        try {
          sbx200ae tmp; tmp = obj.br();
          return (tmp == null) ? null : new SocketSettings(tmp);
        }catch(sbx200m e) {
          throw new ZalreNoOfficeverifierException(e);
        }
      }
    }
    [EditorBrowsable(EditorBrowsableState.Never)]
    private bool ShouldSerializeSocketSettings() {
      return false;
    }
    /// <summary>
    /// Same pattern as `TLSSettings`, around `obj`'s proxy object.
    /// </summary>
    [Description("The proxy server settings.")]
    [Category("OfficeVerifier")]
    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [ReadOnly(true)]
    public ProxySettings Proxy { get {
        try {
          sbx200ad tmp; tmp = obj.bq();
          return (tmp == null) ? null : new ProxySettings(tmp);
        }catch(sbx200m e) {
          throw new ZalreNoOfficeverifierException(e);
        }
      }
    }
    [EditorBrowsable(EditorBrowsableState.Never)]
    private bool ShouldSerializeProxy() {
      return false;
    }
    /// <summary>
    /// Null when `obj` has no current timestamp; otherwise a new `TimestampInfo` on each read.
    /// </summary>
    [Description("Contains the timestamp which is being validated.")]
    [Category("OfficeVerifier")]
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [ReadOnly(true)]
    public TimestampInfo Timestamp { get {
        try {
          sbx200ak tmp; tmp = obj.bg();
          return (tmp == null) ? null : new TimestampInfo(tmp);
        }catch(sbx200m e) {
          throw new ZalreNoOfficeverifierException(e);
        }
      }
    }
    [EditorBrowsable(EditorBrowsableState.Never)]
    private bool ShouldSerializeTimestamp() {
      return false;
    }
    /// <summary>
    /// Null when `obj` has no current signature; otherwise a new `OfficeSignature` on each read.
    /// </summary>
    [Description("Contains the signature which is being validated.")]
    [Category("OfficeVerifier")]
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [ReadOnly(true)]
    public OfficeSignature Signature { get {
        try {
          sbx200di tmp; tmp = obj.p();
          return (tmp == null) ? null : new OfficeSignature(tmp);
        }catch(sbx200m e) {
          throw new ZalreNoOfficeverifierException(e);
        }
      }
    }
    [EditorBrowsable(EditorBrowsableState.Never)]
    private bool ShouldSerializeSignature() {
      return false;
    }
    /// <summary>
    /// Same wrapping as `SigningCertificate`, for the certificate from `obj.be()`.
    /// </summary>
    [Description("The certificate of the Time Stamping Authority.")]
    [Category("OfficeVerifier")]
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [ReadOnly(true)]
    public Certificate TSACertificate { get {
        try {
          sbx200v tmp; tmp = obj.be();
          return (tmp == null) ? null : new Certificate(tmp);
        }catch(sbx200m e) {
          throw new ZalreNoOfficeverifierException(e);
        }
      }
    }
    [EditorBrowsable(EditorBrowsableState.Never)]
    private bool ShouldSerializeTSACertificate() {
      return false;
    }
    /// <summary>
    /// The setter goes through `obj.a(sbx200t)`; `obj.a` overloads also serve `SignatureIndex`,
    /// `OutputStream`, `KnownCRLs`, `KnownOCSPs`, `AddTimestamp` and error reporting.
    /// </summary>
    [Description("A list of trusted certificates for chain validation.")]
    [Category("OfficeVerifier")]
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public CertificateList TrustedCertificates { get {
        try {
          sbx200t tmp; tmp = obj.ad();
          return (tmp == null) ? null : new CertificateList(tmp, false, 0);
        }catch(sbx200m e) {
          throw new ZalreNoException(e);
        }
      } set {
        try {
          obj.a((value != null) ? (sbx200t) value.GetUnderlyingObject() : null);
        }catch(sbx200m e) {
          throw new ZalreNoException(e);
        }
      }
    }
    /// <summary>
    /// Set through `obj.c(sbx200t)`, a third `obj.c` overload next to the bool and int ones.
    /// </summary>
    [Description("The certificates that must be rejected as trust anchors.")]
    [Category("OfficeVerifier")]
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public CertificateList BlockedCertificates { get {
        try {
          sbx200t tmp; tmp = obj.an();
          return (tmp == null) ? null : new CertificateList(tmp, false, 0);
        }catch(sbx200m e) {
          throw new ZalreNoException(e);
        }
      } set {
        try {
          obj.c((value != null) ? (sbx200t) value.GetUnderlyingObject() : null);
        }catch(sbx200m e) {
          throw new ZalreNoException(e);
        }
      }
    }
    /// <summary>
    /// Set through `obj.b(sbx200t)`; the `InputStream` setter uses `obj.b` with a stream.
    /// </summary>
    [Description("Additional certificates for chain validation.")]
    [Category("OfficeVerifier")]
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public CertificateList KnownCertificates { get {
        try {
          sbx200t tmp; tmp = obj.ag();
          return (tmp == null) ? null : new CertificateList(tmp, false, 0);
        }catch(sbx200m e) {
          throw new ZalreNoException(e);
        }
      } set {
        try {
          obj.b((value != null) ? (sbx200t) value.GetUnderlyingObject() : null);
        }catch(sbx200m e) {
          throw new ZalreNoException(e);
        }
      }
    }
    /// <summary>
    /// Set through `obj.a(sbx200ab)`; a null value is forwarded as null.
    /// </summary>
    [Description("Additional CRLs for chain validation.")]
    [Category("OfficeVerifier")]
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public CRLList KnownCRLs { get {
        try {
          sbx200ab tmp; tmp = obj.ao();
          return (tmp == null) ? null : new CRLList(tmp, false, 0);
        }catch(sbx200m e) {
          throw new ZalreNoException(e);
        }
      } set {
        try {
          obj.a((value != null) ? (sbx200ab) value.GetUnderlyingObject() : null);
        }catch(sbx200m e) {
          throw new ZalreNoException(e);
        }
      }
    }
    /// <summary>
    /// Set through `obj.a(sbx200ac)`; the cast from `GetUnderlyingObject` must match that type.
    /// </summary>
    [Description("Additional OCSP responses for chain validation.")]
    [Category("OfficeVerifier")]
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public OCSPResponseList KnownOCSPs { get {
        try {
          sbx200ac tmp; tmp = obj.ap();
          return (tmp == null) ? null : new OCSPResponseList(tmp, false, 0);
        }catch(sbx200m e) {
          throw new ZalreNoException(e);
        }
      } set {
        try {
          obj.a((value != null) ? (sbx200ac) value.GetUnderlyingObject() : null);
        }catch(sbx200m e) {
          throw new ZalreNoException(e);
        }
      }
    }
    /// <summary>
    /// Get-only list built with true as its second argument, like the other lists without a setter.
    /// </summary>
    [Description("A collection of certificates included in the electronic signature.")]
    [Category("OfficeVerifier")]
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public CertificateList Certificates { get {
        try {
          sbx200t tmp; tmp = obj.bb();
          return (tmp == null) ? null : new CertificateList(tmp, true, 0);
        }catch(sbx200m e) {
          throw new ZalreNoException(e);
        }
      }
    }
    /// <summary>
    /// Get-only; a fresh `CRLList` wraps `obj.bc()` on each read.
    /// </summary>
    [Description("A collection of certificate revocation lists embedded into the signature by the signer.")]
    [Category("OfficeVerifier")]
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public CRLList CRLs { get {
        try {
          sbx200ab tmp; tmp = obj.bc();
          return (tmp == null) ? null : new CRLList(tmp, true, 0);
        }catch(sbx200m e) {
          throw new ZalreNoException(e);
        }
      }
    }
    /// <summary>
    /// Get-only; a fresh `OCSPResponseList` wraps `obj.bd()` on each read.
    /// </summary>
    [Description("A collection of OCSP responses embedded into the signature.")]
    [Category("OfficeVerifier")]
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public OCSPResponseList OCSPs { get {
        try {
          sbx200ac tmp; tmp = obj.bd();
          return (tmp == null) ? null : new OCSPResponseList(tmp, true, 0);
        }catch(sbx200m e) {
          throw new ZalreNoException(e);
        }
      }
    }
    /// <summary>
    /// Read from `obj.au()` as a string; `ValidatedSigningTime` holds the value from a different
    /// accessor.
    /// </summary>
    [Description("Returns a signature's claimed signing time.")]
    [Category("OfficeVerifier")]
    [Browsable(false)]
    [DefaultValue("")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [ReadOnly(true)]
    public string ClaimedSigningTime { get {
        try {
          return obj.au();
        }catch(sbx200m e) {
          throw new ZalreNoOfficeverifierException(e);
        }
      }
    }
    /// <summary>
    /// Unchecked cast from `obj.cl()`'s integer to the enum.
    /// </summary>
    [Description("Defines the format of the Office document.")]
    [Category("OfficeVerifier")]
    [Browsable(false)]
    [DefaultValue(OfficeverifierDocumentFormats.odfUnknown)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [ReadOnly(true)]
    public OfficeverifierDocumentFormats DocumentFormat { get {
        try {
          return (OfficeverifierDocumentFormats) obj.cl();
        }catch(sbx200m e) {
          throw new ZalreNoOfficeverifierException(e);
        }
      }
    }
    /// <summary>
    /// Get-only list of signatures; each read wraps `obj.n()` anew.
    /// </summary>
    [Description("All signatures found in the Office document.")]
    [Category("OfficeVerifier")]
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public OfficeSignatureList Signatures { get {
        try {
          sbx200dj tmp; tmp = obj.n();
          return (tmp == null) ? null : new OfficeSignatureList(tmp, true, 0);
        }catch(sbx200m e) {
          throw new ZalreNoException(e);
        }
      }
    }
    /// <summary>
    /// Get-only list; each read wraps `obj.o()` anew.
    /// </summary>
    [Description("All signed parts or entries found in the Office signatures.")]
    [Category("OfficeVerifier")]
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public OfficeSignedPartList SignedParts { get {
        try {
          sbx200dk tmp; tmp = obj.o();
          return (tmp == null) ? null : new OfficeSignedPartList(tmp, true, 0);
        }catch(sbx200m e) {
          throw new ZalreNoException(e);
        }
      }
    }
    /// <summary>
    /// The getter returns a cached non-empty key. Otherwise it asks `sbx200b.a` with a `ref`
    /// counter whose result is discarded, swallows any exception from that call, and hands a
    /// non-empty result to `sbx200e.a`. A null key is reported as "". The setter treats "-" as a
    /// request to clear the key, ignores null and empty, and stores anything else. Neither path
    /// changes `rtk_pass`.
    /// </summary>
    [Description("Runtime license key (derived automatically from the development license).")]
    [Category("OfficeVerifier")]
    [Browsable(false)]
    [DefaultValue("")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public string RuntimeLicense { get {
        if (rtk != null && rtk.Length > 0) return rtk;
        try {
          int rtp=0;
          // Any exception here is caught below, so reading the property never throws from this
          // call and leaves `rtk` unchanged.
          rtk = sbx200b.a(812, typeof(Officeverifier), ref rtp);
        } catch (Exception e) {}
        if (!String.IsNullOrEmpty(rtk)) {
          sbx200e.a(rtk);
        }
        if (rtk != null) return rtk;
        return ""; }
      // Setting "-" clears `rtk` and passes "" to `sbx200e.a`, so the next read goes back to
      // `sbx200b.a`. Setting a real key stores it and forwards it at once.
      set { if (value == "-") { rtk = null; sbx200e.a(""); } else if (value != null && value.Length > 0) { rtk = value; sbx200e.a(rtk); } }
    }
    /// <summary>
    /// Unchecked int-to-enum cast from `obj.at()`.
    /// </summary>
    [Description("Specifies which form of XAdES has been used.")]
    [Category("OfficeVerifier")]
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [DefaultValue(OfficeverifierXAdESForms.xafUnknown)]
    [ReadOnly(true)]
    public OfficeverifierXAdESForms XAdESForm { get {
        try {
          return (OfficeverifierXAdESForms) obj.at();
        }catch(sbx200m e) {
          throw new ZalreNoOfficeverifierException(e);
        }
      }
    }
    /// <summary>
    /// Reads and writes go through `obj.du()` and `obj.h`, not through the `syncObj` field. Neither
    /// accessor is wrapped in a try, so errors from `obj` escape unconverted.
    /// </summary>
    [Description("Gets or sets an object that can be used to synchronize access to this component.")]
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public object SyncRoot { get {
        return obj.du();
      } set {
        obj.h(value);
      }
    }
    // methods
    public void AddTimestamp(int timestampType, String timestampServer) {
      // The guard shared by every public operation. When the constructor did not set `rtk_pass`,
      // the first call runs `sbx200b.a` with the stored key, which may be null. A normal return
      // sets the flag so later calls skip this step. If the call throws, the flag stays false and
      // the next call tries again.
      if (!rtk_pass) {
        sbx200b.a(812, typeof(Officeverifier), rtk);
        rtk_pass = true;
      }
      try {
        // `timestampType` and `timestampServer` go to `obj` unchecked; only `sbx200m` failures are
        // converted.
        obj.a(timestampType, timestampServer);
      }catch(sbx200m e) {
        throw new ZalreNoOfficeverifierException(e);
      }
    }
    /// <summary>
    /// Runs the license guard, then delegates to `obj.ca()` with no arguments.
    /// </summary>
    public void AddTimestampValidationData() {
      if (!rtk_pass) {
        sbx200b.a(812, typeof(Officeverifier), rtk);
        rtk_pass = true;
      }
      try {
        obj.ca();
      }catch(sbx200m e) {
        throw new ZalreNoOfficeverifierException(e);
      }
    }
    /// <summary>
    /// Runs the license guard, then delegates to `obj.b8()`.
    /// </summary>
    public void AddValidationDataRefs() {
      if (!rtk_pass) {
        sbx200b.a(812, typeof(Officeverifier), rtk);
        rtk_pass = true;
      }
      try {
        obj.b8();
      }catch(sbx200m e) {
        throw new ZalreNoOfficeverifierException(e);
      }
    }
    /// <summary>
    /// Runs the license guard, then delegates to `obj.b9()`.
    /// </summary>
    public void AddValidationDataValues() {
      if (!rtk_pass) {
        sbx200b.a(812, typeof(Officeverifier), rtk);
        rtk_pass = true;
      }
      try {
        obj.b9();
      }catch(sbx200m e) {
        throw new ZalreNoOfficeverifierException(e);
      }
    }
    /// <summary>
    /// The license guard runs even for the locally answered "NodeID" query.
    /// </summary>
    public String Config(String configurationString) {
      if (!rtk_pass) {
        sbx200b.a(812, typeof(Officeverifier), rtk);
        rtk_pass = true;
      }
      // Only an exact, case-sensitive "NodeID" is answered here from `sbx200c.a()`; any other
      // string, including "nodeid", goes to `obj`.
      if (configurationString=="NodeID") return sbx200c.a();
      try {
        // The cast to `String` sits inside the try but raises `InvalidCastException` if `obj`
        // returns another type, and that exception is not converted.
        return ((String) (obj.bn(configurationString)));
      }catch(sbx200m e) {
        throw new ZalreNoOfficeverifierException(e);
      }
    }
    /// <summary>
    /// The main operation: runs the license guard, then `obj.b7()`. Result properties such as
    /// `AllSignaturesValid` read `obj` afterwards and are not computed in this class.
    /// </summary>
    public void Verify() {
      if (!rtk_pass) {
        sbx200b.a(812, typeof(Officeverifier), rtk);
        rtk_pass = true;
      }
      try {
        // Only `sbx200m` failures become `ZalreNoOfficeverifierException`; failures thrown by
        // event handlers during the call are handled inside the `Fire` methods.
        obj.b7();
      }catch(sbx200m e) {
        throw new ZalreNoOfficeverifierException(e);
      }
    }
  }
}
