/*
 * Wraps an archive-reading object, obj of type sbx200p, in a component with properties, methods
 * and events, and turns its sbx200m errors into ZalreNoArchivereaderException or ZalreNoException.
 * Properties and methods forward to obj inside try/catch blocks. Close, Config, Extract,
 * ExtractAll and the three Open methods first make a one-time sbx200b.a call when the constructor
 * did not already set rtk_pass. The Fire methods take event data as parameters, copy it into the
 * matching EventArgs class, raise the event and copy any settable values back through one-element
 * arrays. A handler exception is wrapped with code -1, reported through OnError where one is
 * attached, and handed to obj cast as sbx200s.
 */
using System;
using System.ComponentModel;

namespace nsoftware.ZalreNo {
  /// <summary>
  /// Error type thrown by most scalar properties and by Close, Config, Extract, ExtractAll and the
  /// Open methods; the internal constructor wraps an sbx200m caught from obj, and the public ones
  /// take a message and an optional inner exception.
  /// </summary>
  [Serializable()]
  public class ZalreNoArchivereaderException : ZalreNoException {
    public ZalreNoArchivereaderException() : base() { }
    public ZalreNoArchivereaderException(string msg) : base(msg) { }
    public ZalreNoArchivereaderException(String msg, Exception e) : base(msg, e) { }
    internal ZalreNoArchivereaderException(sbx200m e) : base(e) { }
  }
  /// <summary>
  /// Carries an operation id, a string id and an object from FireSupercoreIntercept; only Charset
  /// can be set, and FireSupercoreIntercept does not read it back after the handler runs.
  /// </summary>
  public class ArchivereaderSupercoreInterceptEventArgs : EventArgs {
    internal String _charset;
    internal int _opId;
    internal String _id;
    internal Object _obj;
    public int OpId { get { return _opId; } }
    public String Id { get { return _id; } }
    public Object Obj { get { return _obj; } }
    public String Charset { get {return _charset;} set {_charset = value;} }
  }
  /// <summary>
  /// Read-only data for OnAfterExtractFile; the internal Charset field is filled by
  /// FireAfterExtractFile but has no public accessor.
  /// </summary>
  public class ArchivereaderAfterExtractFileEventArgs : EventArgs {
    internal String Charset;
    internal String _Path;
    internal long _FileSize;
    internal int _DataSource;
    public String Path { get { return _Path; } }
    public long FileSize { get { return _FileSize; } }
    public int DataSource { get { return _DataSource; } }
  }
  /// <summary>
  /// Path and FileSize are read-only. DataSource, ExtractionPath and Skip start from the first
  /// element of the arrays passed to FireBeforeExtractFile and are copied back into those arrays
  /// after the handler returns, so a handler that sets Skip to true makes skip[0] true for the
  /// caller.
  /// </summary>
  public class ArchivereaderBeforeExtractFileEventArgs : EventArgs {
    internal String Charset;
    internal String _Path;
    internal long _FileSize;
    internal int _DataSource;
    internal String _ExtractionPath;
    internal bool _Skip;
    public String Path { get { return _Path; } }
    public long FileSize { get { return _FileSize; } }
    public int DataSource { get { return _DataSource; } set { _DataSource = value; } }
    public String ExtractionPath { get { return _ExtractionPath; } set { _ExtractionPath = value; } }
    public bool Skip { get { return _Skip; } set { _Skip = value; } }
  }
  /// <summary>
  /// Cancel starts from cancel[0] and is written back to it after the handler; PasswordTarget is
  /// read-only.
  /// </summary>
  public class ArchivereaderDecryptionPasswordNeededEventArgs : EventArgs {
    internal String Charset;
    internal String _PasswordTarget;
    internal bool _Cancel;
    public String PasswordTarget { get { return _PasswordTarget; } }
    public bool Cancel { get { return _Cancel; } set { _Cancel = value; } }
  }
  /// <summary>
  /// Used both for events raised through FireError and for the reports the other Fire methods build
  /// when a handler throws; in the latter case ErrorCode and Description are read from the sbx200m
  /// wrapper and Charset is left unset.
  /// </summary>
  public class ArchivereaderErrorEventArgs : EventArgs {
    internal String Charset;
    internal int _ErrorCode;
    internal String _Description;
    public int ErrorCode { get { return _ErrorCode; } }
    public String Description { get { return _Description; } }
  }
  /// <summary>
  /// EventID and EventParam reach the handler exactly as FireNotification received them.
  /// </summary>
  public class ArchivereaderNotificationEventArgs : EventArgs {
    internal String Charset;
    internal String _EventID;
    internal String _EventParam;
    public String EventID { get { return _EventID; } }
    public String EventParam { get { return _EventParam; } }
  }
  /// <summary>
  /// The four counters are passed in as given, with no check that a processed value stays at or
  /// below its total; only Cancel flows back, into cancel[0].
  /// </summary>
  public class ArchivereaderProgressEventArgs : EventArgs {
    internal String Charset;
    internal long _Processed;
    internal long _Total;
    internal long _OverallProcessed;
    internal long _OverallTotal;
    internal bool _Cancel;
    public long Processed { get { return _Processed; } }
    public long Total { get { return _Total; } }
    public long OverallProcessed { get { return _OverallProcessed; } }
    public long OverallTotal { get { return _OverallTotal; } }
    public bool Cancel { get { return _Cancel; } set { _Cancel = value; } }
  }
  /// <summary>
  /// RecipientHash is the caller's array itself, not a copy, so a handler that changes its bytes
  /// changes the array FireRecipientFound received.
  /// </summary>
  public class ArchivereaderRecipientFoundEventArgs : EventArgs {
    internal String Charset;
    internal byte[] _RecipientHash;
    internal bool _CertFound;
    public byte[] RecipientHash { get { return _RecipientHash; } }
    public bool CertFound { get { return _CertFound; } }
  }
  /// <summary>
  /// SerialNumber and SubjectKeyID share the caller's arrays; ValidateSignature and ValidateChain
  /// start from the first element of their arrays and are copied back after the handler.
  /// </summary>
  public class ArchivereaderSignatureFoundEventArgs : EventArgs {
    internal String Charset;
    internal String _IssuerRDN;
    internal byte[] _SerialNumber;
    internal byte[] _SubjectKeyID;
    internal bool _CertFound;
    internal bool _ValidateSignature;
    internal bool _ValidateChain;
    public String IssuerRDN { get { return _IssuerRDN; } }
    public byte[] SerialNumber { get { return _SerialNumber; } }
    public byte[] SubjectKeyID { get { return _SubjectKeyID; } }
    public bool CertFound { get { return _CertFound; } }
    public bool ValidateSignature { get { return _ValidateSignature; } set { _ValidateSignature = value; } }
    public bool ValidateChain { get { return _ValidateChain; } set { _ValidateChain = value; } }
  }
  /// <summary>
  /// Delegates all archive work to obj; the class itself keeps only the rtk value, the rtk_pass
  /// flag, lob and the event subscriptions.
  /// </summary>
  public class Archivereader : IDisposable, sbx200n, sbx200o {
    public delegate void OnAfterExtractFileHandler(object sender, ArchivereaderAfterExtractFileEventArgs e);
    public delegate void OnBeforeExtractFileHandler(object sender, ArchivereaderBeforeExtractFileEventArgs e);
    public delegate void OnDecryptionPasswordNeededHandler(object sender, ArchivereaderDecryptionPasswordNeededEventArgs e);
    public delegate void OnErrorHandler(object sender, ArchivereaderErrorEventArgs e);
    public delegate void OnNotificationHandler(object sender, ArchivereaderNotificationEventArgs e);
    public delegate void OnProgressHandler(object sender, ArchivereaderProgressEventArgs e);
    public delegate void OnRecipientFoundHandler(object sender, ArchivereaderRecipientFoundEventArgs e);
    public delegate void OnSignatureFoundHandler(object sender, ArchivereaderSignatureFoundEventArgs e);
    public delegate void OnSupercoreInterceptHandler(object sender, ArchivereaderSupercoreInterceptEventArgs e);
    /// <summary>
    /// Created in the constructor with this component and syncObj; every property, method and Fire
    /// method forwards to it.
    /// </summary>
    private sbx200p obj;
    /// <summary>
    /// Lock object made per instance and passed to obj at construction.
    /// </summary>
    private object syncObj;
    /// <summary>
    /// Holds the value given to the constructor or to RuntimeLicense, and is what the deferred
    /// sbx200b.a call in the methods receives.
    /// </summary>
    private String rtk;
    /// <summary>
    /// Turns true once the sbx200b.a call has been made or skipped, so the deferred check in the
    /// methods runs that call at most once per instance.
    /// </summary>
    private bool rtk_pass;
    private static readonly object licenseManagerLock = new object();
    /// <summary>
    /// Disposed and cleared in MyDispose when set.
    /// </summary>
    private System.ComponentModel.License lob;
    private static object httpCtx = null;
    private static object GetHttpContextBase() {
      return null;
    }
    private static object GetHttpContext() {
      try {
        if (httpCtx != null) return httpCtx;
        return GetHttpContextBase();
      }
      catch {
        return null;
      }
    }
    /// <summary>
    /// The shorter constructors all forward to the container-and-rtk constructor, passing null for
    /// whatever they omit.
    /// </summary>
    public Archivereader() : this((IContainer) null, (String) null) { }
    public Archivereader(String rtk) : this((IContainer) null, rtk) { }
    public Archivereader(IContainer container) : this (container, (String) null) {}
    public Archivereader(IContainer container, String rtk) {
      // When a container is given, the component is added to it before any other setup.
      if (container != null) container.Add(this as IComponent);
      sbx200e.a();
      // An sbx200m thrown while creating obj or by its first call is swallowed, so construction
      // still reaches the checks below.
      try {
        // syncObj must exist before obj because obj receives it in its constructor.
        syncObj = new object();
        obj = new sbx200p(this, syncObj);
        obj.a("");
      }
      catch (sbx200m) {}
      // If sbx200q.a() is true, rtk_pass is set without storing rtk; otherwise a non-null rtk is
      // stored, handed to sbx200b.a and sbx200e.a, and marks rtk_pass. With neither, rtk_pass
      // stays false and the first call to Close, Config, Extract, ExtractAll or an Open method
      // makes the sbx200b.a call with rtk still null.
      if (sbx200q.a()) { rtk_pass = true; return; }
      else if (rtk != null) { this.rtk = rtk; sbx200b.a(822, typeof(Archivereader), rtk); rtk_pass = true; sbx200e.a(rtk); return; }
    }
    /// <summary>
    /// Releases lob and clears the field so a repeat call skips it, then disposes obj; obj keeps
    /// its reference, so a second Dispose reaches obj.Dispose again.
    /// </summary>
    private void MyDispose() {
      if (lob != null) { lob.Dispose(); lob = null; }
      if (obj != null)
        obj.Dispose();
    }
    /// <summary>
    /// Releases only when disposing is true, which is the value the public Dispose passes.
    /// </summary>
    protected virtual void Dispose(bool disposing) {
      if (disposing) MyDispose();
    }
    /// <summary>
    /// GC.SuppressFinalize follows Dispose(true) so the runtime skips finalization for this
    /// instance.
    /// </summary>
    public void Dispose() {
      Dispose(true);
      GC.SuppressFinalize(this);
    }
    #region Events
    
    /// <summary>
    /// Each event is raised only by its Fire method below; when an event has no subscribers, that
    /// Fire method does nothing and leaves any in-out arrays untouched.
    /// </summary>
    [Description("Allows to work with underlying SBB component.")]
    public event OnSupercoreInterceptHandler OnSupercoreIntercept;
    [Description("Marks the completion of extraction of an archived file.")]
    public event OnAfterExtractFileHandler OnAfterExtractFile;
    [Description("Marks the start of extraction of an archived file.")]
    public event OnBeforeExtractFileHandler OnBeforeExtractFile;
    [Description("Requests a decryption password, when needed.")]
    public event OnDecryptionPasswordNeededHandler OnDecryptionPasswordNeeded;
    [Description("Reports information about errors during archive processing.")]
    public event OnErrorHandler OnError;
    [Description("This event notifies the application about an underlying control flow event.")]
    public event OnNotificationHandler OnNotification;
    [Description("Reports the progress of data extraction.")]
    public event OnProgressHandler OnProgress;
    [Description("Informs the application that an archive is encrypted with a digital certificate.")]
    public event OnRecipientFoundHandler OnRecipientFound;
    [Description("Signifies the start of signature validation.")]
    public event OnSignatureFoundHandler OnSignatureFound;
    #endregion
    #region Properties
    [Category("ArchiveReader")]
    [DefaultValue("")]
    [Description("Runtime license key (derived automatically from the development license).")]
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public string RuntimeLicense {
      // A non-empty cached rtk is returned at once. Otherwise sbx200b.a is asked for a value with
      // flags starting at 0, any exception from it is swallowed, a non-empty result is passed to
      // sbx200e.a, and null becomes an empty string for the caller. Because the result lands in
      // rtk, only a non-empty one is reused; a null or empty result makes the next get repeat the
      // lookup.
      get {
        if (rtk != null && rtk.Length > 0) return rtk; 
        try {
          int flags = 0;
          rtk = sbx200b.a(822, typeof(Archivereader), ref flags);
        } catch (Exception) {}
        if (!String.IsNullOrEmpty(rtk)) sbx200e.a(rtk);
        if (rtk != null) return rtk; 
        return "";
      }
      // The value "-" clears rtk and passes an empty string to sbx200e.a; null or empty values are
      // ignored and leave rtk unchanged; any other value replaces rtk. Setting never changes
      // rtk_pass.
      set {
        if (value == "-") { rtk = null; sbx200e.a(""); return; }
        if (value != null && value.Length > 0) { rtk = value; sbx200e.a(rtk); }
      }
    }
    
    /// <summary>
    /// Reads and writes go through obj rather than the syncObj field.
    /// </summary>
    [Description("Gets or sets an object that can be used to synchronize access to this component.")]
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public object SyncRoot {
      get { return obj.du(); }
      set { obj.h(value); }
    }
    /// <summary>
    /// Charset is set through the public property here, while the other Fire methods set the
    /// internal field directly, and nothing is copied back after the handler.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireSupercoreIntercept(int opId, String id, Object sbbObj) { 
        if (OnSupercoreIntercept != null) {
          ArchivereaderSupercoreInterceptEventArgs e = new ArchivereaderSupercoreInterceptEventArgs();
          e.Charset = obj.l();
          e._opId = opId; e._id = id; e._obj = sbbObj; 
          // A handler exception is not rethrown: it is wrapped in sbx200m with code -1 and a
          // message naming the event, reported through OnError when one is attached, and then
          // passed to obj cast as sbx200s.
          try {
            OnSupercoreIntercept(this, e);
          }
          catch (Exception ex) {
            sbx200m sbb_ex = new sbx200m(ex, -1, "An unhandled error occurred in the SupercoreIntercept event handler: " + ex.Message);
            if (OnError != null) {
              ArchivereaderErrorEventArgs args = new ArchivereaderErrorEventArgs();
              args._ErrorCode = sbb_ex.a();
              args._Description = sbb_ex.b();
              OnError(this, args);
            }
            ((sbx200s) obj).a((Exception) sbb_ex);
          }
        }
    }
    /// <summary>
    /// Every value here is read-only, so nothing returns to the caller beyond the handler's side
    /// effects.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireAfterExtractFile(String path, long fileSize, int dataSource) { 
        if (OnAfterExtractFile != null) {
          ArchivereaderAfterExtractFileEventArgs e = new ArchivereaderAfterExtractFileEventArgs();
          e.Charset = obj.l();
          e._Path = path; e._FileSize = fileSize; e._DataSource = dataSource; 
          try {
            OnAfterExtractFile(this, e);
          }
          catch (Exception ex) {
            sbx200m sbb_ex = new sbx200m(ex, -1, "An unhandled error occurred in the AfterExtractFile event handler: " + ex.Message);
            if (OnError != null) {
              ArchivereaderErrorEventArgs args = new ArchivereaderErrorEventArgs();
              args._ErrorCode = sbb_ex.a();
              args._Description = sbb_ex.b();
              OnError(this, args);
            }
            ((sbx200s) obj).a((Exception) sbb_ex);
          }
        }
    }
    /// <summary>
    /// dataSource, extractionPath and skip act as in-out parameters: only index 0 is read and
    /// written, so each array must hold at least one element whenever a handler is attached.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireBeforeExtractFile(String path, long fileSize, int[] dataSource, String[] extractionPath, bool[] skip) { 
        if (OnBeforeExtractFile != null) {
          ArchivereaderBeforeExtractFileEventArgs e = new ArchivereaderBeforeExtractFileEventArgs();
          e.Charset = obj.l();
          e._Path = path; e._FileSize = fileSize; e._DataSource = dataSource[0]; e._ExtractionPath = extractionPath[0]; e._Skip = skip[0]; 
          try {
            OnBeforeExtractFile(this, e);
          }
          catch (Exception ex) {
            sbx200m sbb_ex = new sbx200m(ex, -1, "An unhandled error occurred in the BeforeExtractFile event handler: " + ex.Message);
            if (OnError != null) {
              ArchivereaderErrorEventArgs args = new ArchivereaderErrorEventArgs();
              args._ErrorCode = sbb_ex.a();
              args._Description = sbb_ex.b();
              OnError(this, args);
            }
            ((sbx200s) obj).a((Exception) sbb_ex);
          }
          // The copy-back runs after the catch block, so values a handler set before throwing
          // still reach the caller; for example, a handler that sets Skip to true and then throws
          // leaves skip[0] true after OnError has fired.
          dataSource[0] = e._DataSource; extractionPath[0] = e._ExtractionPath; skip[0] = e._Skip; 
        }
    }
    /// <summary>
    /// cancel[0] is both the starting value of Cancel and where the handler's choice comes back;
    /// with no handler it keeps whatever the caller put in.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireDecryptionPasswordNeeded(String passwordTarget, bool[] cancel) { 
        if (OnDecryptionPasswordNeeded != null) {
          ArchivereaderDecryptionPasswordNeededEventArgs e = new ArchivereaderDecryptionPasswordNeededEventArgs();
          e.Charset = obj.l();
          e._PasswordTarget = passwordTarget; e._Cancel = cancel[0]; 
          try {
            OnDecryptionPasswordNeeded(this, e);
          }
          catch (Exception ex) {
            sbx200m sbb_ex = new sbx200m(ex, -1, "An unhandled error occurred in the DecryptionPasswordNeeded event handler: " + ex.Message);
            if (OnError != null) {
              ArchivereaderErrorEventArgs args = new ArchivereaderErrorEventArgs();
              args._ErrorCode = sbb_ex.a();
              args._Description = sbb_ex.b();
              OnError(this, args);
            }
            ((sbx200s) obj).a((Exception) sbb_ex);
          }
          cancel[0] = e._Cancel; 
        }
    }
    /// <summary>
    /// Unlike the other Fire methods, a throwing OnError handler is not reported through OnError
    /// again, since that would call the same failing handler; the wrapped exception still goes to
    /// obj.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireError(int errorCode, String description) { 
        if (OnError != null) {
          ArchivereaderErrorEventArgs e = new ArchivereaderErrorEventArgs();
          e.Charset = obj.l();
          e._ErrorCode = errorCode; e._Description = description; 
          try {
            OnError(this, e);
          }
          catch (Exception ex) {
          sbx200m sbb_ex = new sbx200m(ex, -1, "An unhandled error occurred in the Error event handler: " + ex.Message);
            ((sbx200s) obj).a((Exception) sbb_ex);
          }
        }
    }
    /// <summary>
    /// Nothing flows back from this event; the handler only observes eventID and eventParam.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireNotification(String eventID, String eventParam) { 
        if (OnNotification != null) {
          ArchivereaderNotificationEventArgs e = new ArchivereaderNotificationEventArgs();
          e.Charset = obj.l();
          e._EventID = eventID; e._EventParam = eventParam; 
          try {
            OnNotification(this, e);
          }
          catch (Exception ex) {
            sbx200m sbb_ex = new sbx200m(ex, -1, "An unhandled error occurred in the Notification event handler: " + ex.Message);
            if (OnError != null) {
              ArchivereaderErrorEventArgs args = new ArchivereaderErrorEventArgs();
              args._ErrorCode = sbb_ex.a();
              args._Description = sbb_ex.b();
              OnError(this, args);
            }
            ((sbx200s) obj).a((Exception) sbb_ex);
          }
        }
    }
    /// <summary>
    /// A handler sets Cancel to write true into cancel[0], which the caller can read once this
    /// method returns; the counters go to the handler unchecked.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireProgress(long processed, long total, long overallProcessed, long overallTotal, bool[] cancel) { 
        if (OnProgress != null) {
          ArchivereaderProgressEventArgs e = new ArchivereaderProgressEventArgs();
          e.Charset = obj.l();
          e._Processed = processed; e._Total = total; e._OverallProcessed = overallProcessed; e._OverallTotal = overallTotal; e._Cancel = cancel[0]; 
          try {
            OnProgress(this, e);
          }
          catch (Exception ex) {
            sbx200m sbb_ex = new sbx200m(ex, -1, "An unhandled error occurred in the Progress event handler: " + ex.Message);
            if (OnError != null) {
              ArchivereaderErrorEventArgs args = new ArchivereaderErrorEventArgs();
              args._ErrorCode = sbb_ex.a();
              args._Description = sbb_ex.b();
              OnError(this, args);
            }
            ((sbx200s) obj).a((Exception) sbb_ex);
          }
          cancel[0] = e._Cancel; 
        }
    }
    /// <summary>
    /// Passes the caller's hash array and certFound flag to the handler; nothing flows back.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireRecipientFound(byte[] recipientHash, bool certFound) { 
        if (OnRecipientFound != null) {
          ArchivereaderRecipientFoundEventArgs e = new ArchivereaderRecipientFoundEventArgs();
          e.Charset = obj.l();
          e._RecipientHash = recipientHash; e._CertFound = certFound; 
          try {
            OnRecipientFound(this, e);
          }
          catch (Exception ex) {
            sbx200m sbb_ex = new sbx200m(ex, -1, "An unhandled error occurred in the RecipientFound event handler: " + ex.Message);
            if (OnError != null) {
              ArchivereaderErrorEventArgs args = new ArchivereaderErrorEventArgs();
              args._ErrorCode = sbb_ex.a();
              args._Description = sbb_ex.b();
              OnError(this, args);
            }
            ((sbx200s) obj).a((Exception) sbb_ex);
          }
        }
    }
    /// <summary>
    /// validateSignature and validateChain use index 0 as in-out values in the same way as the
    /// arrays in FireBeforeExtractFile, while the byte arrays are shared, not copied.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireSignatureFound(String issuerRDN, byte[] serialNumber, byte[] subjectKeyID, bool certFound, bool[] validateSignature, bool[] validateChain) { 
        if (OnSignatureFound != null) {
          ArchivereaderSignatureFoundEventArgs e = new ArchivereaderSignatureFoundEventArgs();
          e.Charset = obj.l();
          e._IssuerRDN = issuerRDN; e._SerialNumber = serialNumber; e._SubjectKeyID = subjectKeyID; e._CertFound = certFound; e._ValidateSignature = validateSignature[0]; e._ValidateChain = validateChain[0]; 
          try {
            OnSignatureFound(this, e);
          }
          catch (Exception ex) {
            sbx200m sbb_ex = new sbx200m(ex, -1, "An unhandled error occurred in the SignatureFound event handler: " + ex.Message);
            if (OnError != null) {
              ArchivereaderErrorEventArgs args = new ArchivereaderErrorEventArgs();
              args._ErrorCode = sbb_ex.a();
              args._Description = sbb_ex.b();
              OnError(this, args);
            }
            ((sbx200s) obj).a((Exception) sbb_ex);
          }
          validateSignature[0] = e._ValidateSignature; validateChain[0] = e._ValidateChain; 
        }
    }
    
    /// <summary>
    /// Each get wraps the current sbx200t from obj in a new CertificateList, so two reads give two
    /// wrapper objects, and a null from obj gives null. The setter unwraps with
    /// GetUnderlyingObject; a result that is not an sbx200t throws InvalidCastException, which the
    /// sbx200m catch does not handle.
    /// </summary>
    [Browsable(false)]
    [Category("ArchiveReader")]
    [Description("A collection of decryption certificates.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public CertificateList DecryptionCertificates {
      get {
        try {
          sbx200t retVal = obj.m();
          return retVal == null ? null : new CertificateList(retVal, false, 0);
        }
        catch (sbx200m e) {
          // This property wraps errors in ZalreNoException, while most scalar properties
          // use ZalreNoArchivereaderException. Callers catching only the narrower type will
          // miss these.
          throw new ZalreNoException(e);
        }
      }
      set {
        try {
          obj.a(value != null ? (sbx200t) value.GetUnderlyingObject() : null);
        }
        catch (sbx200m e) {
          throw new ZalreNoException(e);
        }
      }
    }
    
    /// <summary>
    /// Read-only; like the certificate lists, every get builds a new ArchivedFileList around obj's
    /// current value, or returns null.
    /// </summary>
    [Browsable(false)]
    [Category("ArchiveReader")]
    [Description("Lists all files contained in the archive.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public ArchivedFileList Files {
      get {
        try {
          sbx200u retVal = obj.d();
          return retVal == null ? null : new ArchivedFileList(retVal, false, 0);
        }
        catch (sbx200m e) {
          throw new ZalreNoException(e);
        }
      }
    }
    
    /// <summary>
    /// Follows the same get and set wrapping as DecryptionCertificates, including the exception
    /// type.
    /// </summary>
    [Browsable(false)]
    [Category("ArchiveReader")]
    [Description("A collection of certificates to be used for signature validation.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public CertificateList KnownCertificates {
      get {
        try {
          sbx200t retVal = obj.n();
          return retVal == null ? null : new CertificateList(retVal, false, 0);
        }
        catch (sbx200m e) {
          throw new ZalreNoException(e);
        }
      }
      set {
        try {
          obj.b(value != null ? (sbx200t) value.GetUnderlyingObject() : null);
        }
        catch (sbx200m e) {
          throw new ZalreNoException(e);
        }
      }
    }
    /// <summary>
    /// Builds a new Certificate around obj's value on each read, or returns null.
    /// </summary>
    [Browsable(false)]
    [Category("ArchiveReader")]
    [Description("The certificate of the signature creator.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [ReadOnly(true)]
    public Certificate SigningCertificate {
      get {
        try {
          sbx200v retVal = obj.o();
          return retVal == null ? null : new Certificate(retVal);
        }
        catch (sbx200m e) {
          // Unlike the collection properties, errors here surface as
          // ZalreNoArchivereaderException.
          throw new ZalreNoArchivereaderException(e);
        }
      }
    }

    /// <summary>
    /// The designer finds ShouldSerializeSigningCertificate by naming convention; returning false
    /// keeps the property out of generated code.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    private bool ShouldSerializeSigningCertificate() {
      return false;
    }
    
    /// <summary>
    /// The integer from obj is cast straight to the enum, so a value with no named member still
    /// comes back without error.
    /// </summary>
    [Category("ArchiveReader")]
    [DefaultValue(ArchivereaderArchiveTypes.aftUnknown)]
    [Browsable(true)]
    [Description("The type of the archive file.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [ReadOnly(true)]
    public ArchivereaderArchiveTypes ArchiveType {
      get {
        try {
          return (ArchivereaderArchiveTypes) obj.b();
        }
        catch (sbx200m e) {
          throw new ZalreNoArchivereaderException(e);
        }
      }
    }
    /// <summary>
    /// Get and set pass straight through to obj; no local copy is kept.
    /// </summary>
    [Category("ArchiveReader")]
    [DefaultValue("")]
    [Browsable(true)]
    [Description("The decryption password.")]
    public string DecryptionPassword {
      get {
        try {
          return obj.i();
        }
        catch (sbx200m e) {
          throw new ZalreNoArchivereaderException(e);
        }
      }
      set {
        try {
          obj.a(value);
        }
        catch (sbx200m e) {
          throw new ZalreNoArchivereaderException(e);
        }
      }
    }
    
    /// <summary>
    /// The setter passes obj a clone, so later changes to the caller's array do not reach obj; the
    /// getter returns obj's result as given, and a null set passes null through.
    /// </summary>
    [Browsable(false)]
    [Category("ArchiveReader")]
    [Description("The contents of the last extracted file.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public byte[] FileData {
      get {
        try {
          return obj.g();
        }
        catch (sbx200m e) {
          throw new ZalreNoArchivereaderException(e);
        }
      }
      set {
        try {
          obj.a(value != null ? (byte[]) value.Clone() : null);
        }
        catch (sbx200m e) {
          throw new ZalreNoArchivereaderException(e);
        }
      }
    }
    
    /// <summary>
    /// The stream is handed to obj as given, with no wrapping.
    /// </summary>
    [Browsable(false)]
    [Category("ArchiveReader")]
    [Description("The stream to extract the compressed file contents to.")]
    [DefaultValue(null)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public System.IO.Stream FileStream {
      get {
        try {
          return obj.e();
        }
        catch (sbx200m e) {
          throw new ZalreNoArchivereaderException(e);
        }
      }
      set {
        try {
          obj.a(value);
        }
        catch (sbx200m e) {
          throw new ZalreNoArchivereaderException(e);
        }
      }
    }
    /// <summary>
    /// Read-only pass-through from obj on every access.
    /// </summary>
    [Category("ArchiveReader")]
    [DefaultValue("")]
    [Browsable(false)]
    [Description("Returns the hash algorithm that was used to generate the signature.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [ReadOnly(true)]
    public string HashAlgorithm {
      get {
        try {
          return obj.p();
        }
        catch (sbx200m e) {
          throw new ZalreNoArchivereaderException(e);
        }
      }
    }
    /// <summary>
    /// Read-only; obj is queried on each access rather than cached here.
    /// </summary>
    [Category("ArchiveReader")]
    [DefaultValue(false)]
    [Browsable(true)]
    [Description("Indicates if the component is in the open state.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [ReadOnly(true)]
    public bool Opened {
      get {
        try {
          return obj.c();
        }
        catch (sbx200m e) {
          throw new ZalreNoArchivereaderException(e);
        }
      }
    }
    
    /// <summary>
    /// Cast from obj's integer as in ArchiveType; the DefaultValue attribute names svtValid, but
    /// the value read is whatever obj returns.
    /// </summary>
    [Browsable(false)]
    [Category("ArchiveReader")]
    [DefaultValue(ArchivereaderSignatureValidationResults.svtValid)]
    [Description("The signature validation result.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [ReadOnly(true)]
    public ArchivereaderSignatureValidationResults SignatureValidationResult {
      get {
        try {
          return (ArchivereaderSignatureValidationResults) obj.q();
        }
        catch (sbx200m e) {
          throw new ZalreNoArchivereaderException(e);
        }
      }
    }
    
    #endregion
    #region Methods
    /// <summary>
    /// Every method in this region starts with the same deferred check: when the constructor left
    /// rtk_pass false, sbx200b.a runs with the stored rtk and the flag is set, so later calls skip
    /// it. Properties never make this check.
    /// </summary>
    public void Close() {
      if (!rtk_pass) { sbx200b.a(822, typeof(Archivereader), rtk); rtk_pass = true; }
      try {
        obj.v();
      }
      catch (sbx200m e) {
        throw new ZalreNoArchivereaderException(e);
      }
    }
    /// <summary>
    /// The exact, case-sensitive string "NodeID" returns sbx200c.a() without reaching obj, so that
    /// path never throws ZalreNoArchivereaderException; any other string, null included, goes to
    /// obj.bn.
    /// </summary>
    public String Config(String configurationString) {
      if (!rtk_pass) { sbx200b.a(822, typeof(Archivereader), rtk); rtk_pass = true; }
      if (configurationString == "NodeID") return sbx200c.a();
      try {
        return obj.bn(configurationString);
      }
      catch (sbx200m e) {
        throw new ZalreNoArchivereaderException(e);
      }
    }
    public void Extract(String path, String localPath, bool preserveFullPath) {
      if (!rtk_pass) { sbx200b.a(822, typeof(Archivereader), rtk); rtk_pass = true; }
      try {
        obj.a(path, localPath, preserveFullPath);
      }
      catch (sbx200m e) {
        throw new ZalreNoArchivereaderException(e);
      }
    }
    public void ExtractAll(String outputPath) {
      if (!rtk_pass) { sbx200b.a(822, typeof(Archivereader), rtk); rtk_pass = true; }
      try {
        obj.d(outputPath);
      }
      catch (sbx200m e) {
        throw new ZalreNoArchivereaderException(e);
      }
    }
    /// <summary>
    /// archiveType is an int rather than ArchivereaderArchiveTypes, so a caller holding the enum
    /// must cast it; the value is forwarded without any range check here.
    /// </summary>
    public void Open(int archiveType, String archivePath) {
      if (!rtk_pass) { sbx200b.a(822, typeof(Archivereader), rtk); rtk_pass = true; }
      try {
        obj.a(archiveType, archivePath);
      }
      catch (sbx200m e) {
        throw new ZalreNoArchivereaderException(e);
      }
    }
    /// <summary>
    /// Unlike the FileData setter, archiveBytes is passed without cloning, so obj receives the
    /// caller's own array.
    /// </summary>
    public void OpenBytes(int archiveType, byte[] archiveBytes) {
      if (!rtk_pass) { sbx200b.a(822, typeof(Archivereader), rtk); rtk_pass = true; }
      try {
        obj.a(archiveType, archiveBytes);
      }
      catch (sbx200m e) {
        throw new ZalreNoArchivereaderException(e);
      }
    }
    /// <summary>
    /// The stream goes to obj as given, with the same deferred check and exception wrapping as
    /// Open.
    /// </summary>
    public void OpenStream(int archiveType, System.IO.Stream archiveStream) {
      if (!rtk_pass) { sbx200b.a(822, typeof(Archivereader), rtk); rtk_pass = true; }
      try {
        obj.a(archiveType, archiveStream);
      }
      catch (sbx200m e) {
        throw new ZalreNoArchivereaderException(e);
      }
    }
    #endregion
  }
}
