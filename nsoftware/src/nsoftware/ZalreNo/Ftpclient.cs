using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Runtime.CompilerServices;
using System.Security.Permissions;
using System.Runtime.Versioning;
using System.Security;
using System.IO;
using System.Net.Sockets;

namespace nsoftware.ZalreNo {
///<summary>
///  <para>The FTP client component is ready to help download and upload files from and to FTP and FTPS servers.</para>
///  <para>The FTPClient component allows the programmers to establish secure connections to FTP and FTPS servers and transfer both text and binary files.</para>
///
///  <para> The features offered by the FTP client component include: </para>
///  <list type=" ">
///     <item>Upload one or more local files at once.</item>
///     <item>Download a remote file to a local one.</item>
///     <item>Upload bytes or stream into a remote file.</item>
///     <item>Upload local file into a remote file.</item>
///     <item>Download a remote file into an array of bytes.</item>
///     <item>Download remote files into a local directory.</item>
///     <item>Download a remote file into a stream.</item>
///     <item>Retrieve a directory listing.</item>
///     <item>Append a local file to the end of a remote file.</item>
///     <item>Append a stream to the end of a remote file.</item>
///     <item>Append bytes to the end of a remote file.</item>
///     <item>Create a directory.</item>
///     <item>Change the current directory on the remote host.</item>
///     <item>Check for file and directory existence.</item>
///     <item>Delete a remote file.</item>
///     <item>Delete a remote directory.</item>
///     <item>Return the number of bytes in a remote file.</item>
///     <item>Rename a remote file.</item>
///     <item>Perform an account (ACCT) command.</item>
///     <item>Dispatch raw commands.</item>
///     <item>Abort connection.</item>
///     <item>Disconnect from a remote host.</item>
///  </list>
/// </summary>
public class Ftpclient : System.IDisposable, sbx200bg, sbx200o {

  private static readonly Object licenseManagerLock = new Object();

  private sbx200bh obj;

  /// <summary>
  /// This object is created once per instance and handed to obj at construction.
  /// </summary>
  private Object syncObj;

  /// <summary>
  /// Once rtk_pass is true, it stays true for the life of the instance, because no code here sets
  /// it back to false.
  /// </summary>
  string rtk; bool rtk_pass; 
  private System.ComponentModel.License lob = null;

 
 /// <summary>
 /// This field is static, so one cached context is shared by every Ftpclient in the process.
 /// </summary>
 private static object httpCtx = null;
 /// <summary>
 /// This method returns the current HTTP Context.
 /// </summary>
 private static object GetHttpContextBase()
 {
  return (null);
 }

 /// <summary>
 /// This method returns the HTTP Context.
 /// </summary>
 private static object GetHttpContext()
 {
  // Any exception during the lookup yields null instead of propagating.
  try
  {
   // A cached context takes precedence over the base lookup.
   if (httpCtx != null)
    return httpCtx;
   return GetHttpContextBase();
  }
  catch
  {
   return null;
  }
 }

  ///<summary>Creates a new Ftpclient instance (without a design container).</summary>
  public Ftpclient() : this((IContainer)null, (string)null) { }

  ///<summary>Creates a new Ftpclient instance (without a design container).</summary>
  public Ftpclient(String rtk) : this((IContainer)null, rtk) { }

  ///<summary>Creates a new Ftpclient instance (with a design container).</summary>
  public Ftpclient(IContainer container) : this(container, (string)null) { }

  ///<summary>Creates a new Ftpclient instance (with a design container).</summary>
  public Ftpclient(IContainer container, String rtk) {
    if (container != null) 
      container.Add((object)this as IComponent);
    sbx200e.a();
    // Only sbx200m failures while applying defaults are swallowed here, so construction still
    // reaches the license handling below. Any other exception type escapes the constructor.
    try {
      syncObj = new Object();
      // syncObj must exist before this line because obj receives it, together with this instance,
      // at construction.
      obj = new sbx200bh(this, syncObj);
      // These calls match the setters of AdjustPasvAddress (c, false), EncryptDataChannel (b,
      // true), PassiveMode (a, true), Password (g, ""), RestartAt (a, -1), TransferType (a with an
      // int) and Username (f, ""). Each initial value must stay in step with that property's
      // DefaultValue attribute. Otherwise the designer treats the property as changed and writes
      // it out.
      obj.c(false);
      obj.b(true);
      obj.a(true);
      obj.g("");
      obj.a(-1L);
      obj.a(1);
      obj.f("");
    } catch(sbx200m) {} 
    // When this check succeeds, the constructor returns without storing any key, and every method
    // gate counts as already passed.
    if (sbx200q.a()) { rtk_pass = true; return; }
    // A key passed here is stored and rtk_pass is set, so later methods skip their gate. With a
    // null key, rtk_pass stays false and the first gated call runs the check with whatever rtk
    // holds at that time.
    if (rtk != null) { this.rtk = rtk; sbx200b.a(701, typeof(Ftpclient), rtk); rtk_pass = true; sbx200e.a(rtk); return; }

   }

 #region "Run-time license and cleanup"

  private void MyDispose()
  {
   // lob is released and cleared before obj is disposed. Clearing it makes a repeated call skip
   // this block.
   if (lob != null) {
    lob.Dispose();
    lob = null;
   }
   if (obj != null)
    obj.Dispose();
  }

  ///<summary>Runtime license key (derived automatically from the development license).</summary>
  [Browsable(false), DefaultValue(""), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Category("FTPClient"), Description("Runtime license key (derived automatically from the development license).")]
  public string RuntimeLicense {
   get { 
    // A stored non-empty key wins. Only a null or empty key leads to the lookup below.
    if (rtk != null && rtk.Length > 0)  { return rtk;} 
    // A failing lookup is swallowed and leaves rtk as it was, so reading this property does not
    // throw from here. The value written to ss is not used.
    try {int ss = 0; rtk = sbx200b.a(701, typeof(Ftpclient), ref ss); } catch (Exception) {}
    if (!string.IsNullOrEmpty(rtk)) { sbx200e.a(rtk);}
    // Never returns null: with no key found, the caller gets an empty string.
    if (rtk != null) { return rtk; } return "";
   }
   set { 
    // "-" is the only value that clears the stored key. It also passes an empty string to
    // sbx200e.a.
    if (value == "-") { rtk = null; sbx200e.a(""); return;}
    // Null or empty values are ignored, so assigning "" leaves the current key in place. Setting a
    // key does not touch rtk_pass. The new rtk reaches a method gate only if that gate has not yet
    // run on this instance.
    if ((value != null) && (value.Length > 0)) { rtk = value; sbx200e.a(rtk); }
   }
  }

  protected virtual void Dispose(bool disposing) {
   // Only the explicit Dispose path releases resources. With disposing false, nothing is touched,
   // because managed objects may already have been finalized.
   if (disposing)
    MyDispose();
  }

  public void Dispose() {
   Dispose(true);
   // Tells the runtime that no finalization is needed once Dispose has run.
   System.GC.SuppressFinalize(this);
  }

 #endregion

 #region "Events"

  ///<summary>Fires when the server's TLS certificate has to be validated.</summary>
  public delegate void OnCertificateValidateHandler(object sender, FtpclientCertificateValidateEventArgs e);

  ///<summary>Allows to work with underlying SBB component.</summary>
  public delegate void OnSupercoreInterceptHandler(object sender, FtpclientSupercoreInterceptEventArgs e);

  ///<summary>Fires when data is received via the control channel.</summary>
  public delegate void OnControlReceiveHandler(object sender, FtpclientControlReceiveEventArgs e);

  ///<summary>Fires when data is about to be set via the control channel.</summary>
  public delegate void OnControlSendHandler(object sender, FtpclientControlSendEventArgs e);

  ///<summary>Information about errors during data delivery.</summary>
  public delegate void OnErrorHandler(object sender, FtpclientErrorEventArgs e);

  ///<summary>Handles remote or external signing initiated by the SignExternal method or other source.</summary>
  public delegate void OnExternalSignHandler(object sender, FtpclientExternalSignEventArgs e);

  ///<summary>Marks the start of a file transfer.</summary>
  public delegate void OnFileOperationHandler(object sender, FtpclientFileOperationEventArgs e);

  ///<summary>Reports the result of a file transfer operation.</summary>
  public delegate void OnFileOperationResultHandler(object sender, FtpclientFileOperationResultEventArgs e);

  ///<summary>Reports a single entry from the requested directory listing.</summary>
  public delegate void OnListEntryHandler(object sender, FtpclientListEntryEventArgs e);

  ///<summary>This event notifies the application about an underlying control flow event.</summary>
  public delegate void OnNotificationHandler(object sender, FtpclientNotificationEventArgs e);

  ///<summary>Reports the data transfer progress.</summary>
  public delegate void OnProgressHandler(object sender, FtpclientProgressEventArgs e);

  ///<summary>Reports next transferred data line.</summary>
  public delegate void OnTextDataLineHandler(object sender, FtpclientTextDataLineEventArgs e);


  ///<summary>Fires when the server's TLS certificate has to be validated.</summary>
  [Description("Fires when the server's TLS certificate has to be validated.")]
  public event OnCertificateValidateHandler OnCertificateValidate;

  ///<summary>Allows to work with underlying SBB component.</summary>
  [Description("Allows to work with underlying SBB component.")]
  public event OnSupercoreInterceptHandler OnSupercoreIntercept;

  ///<summary>Fires when data is received via the control channel.</summary>
  [Description("Fires when data is received via the control channel.")]
  public event OnControlReceiveHandler OnControlReceive;

  ///<summary>Fires when data is about to be set via the control channel.</summary>
  [Description("Fires when data is about to be set via the control channel.")]
  public event OnControlSendHandler OnControlSend;

  ///<summary>Information about errors during data delivery.</summary>
  [Description("Information about errors during data delivery.")]
  public event OnErrorHandler OnError;

  ///<summary>Handles remote or external signing initiated by the SignExternal method or other source.</summary>
  [Description("Handles remote or external signing initiated by the SignExternal method or other source.")]
  public event OnExternalSignHandler OnExternalSign;

  ///<summary>Marks the start of a file transfer.</summary>
  [Description("Marks the start of a file transfer.")]
  public event OnFileOperationHandler OnFileOperation;

  ///<summary>Reports the result of a file transfer operation.</summary>
  [Description("Reports the result of a file transfer operation.")]
  public event OnFileOperationResultHandler OnFileOperationResult;

  ///<summary>Reports a single entry from the requested directory listing.</summary>
  [Description("Reports a single entry from the requested directory listing.")]
  public event OnListEntryHandler OnListEntry;

  ///<summary>This event notifies the application about an underlying control flow event.</summary>
  [Description("This event notifies the application about an underlying control flow event.")]
  public event OnNotificationHandler OnNotification;

  ///<summary>Reports the data transfer progress.</summary>
  [Description("Reports the data transfer progress.")]
  public event OnProgressHandler OnProgress;

  ///<summary>Reports next transferred data line.</summary>
  [Description("Reports next transferred data line.")]
  public event OnTextDataLineHandler OnTextDataLine;


///<summary>Gets or sets an object that can be used to synchronize access to this component.</summary>
[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Description("Gets or sets an object that can be used to synchronize access to this component.")]
public object SyncRoot {
// The getter reads through obj, and the setter goes through the sbx200s view of the same object. A
// null value is not filtered here.
get { return obj.du(); }
set { ((sbx200s)obj).h(value); }
}

 
 [EditorBrowsable(EditorBrowsableState.Never)]
 public void FireSupercoreIntercept(int opId, string id, object sbbObj) {
   // With no handler attached, no event args are built and nothing is raised.
   if (OnSupercoreIntercept != null) {
    FtpclientSupercoreInterceptEventArgs e = new FtpclientSupercoreInterceptEventArgs();
    e.Charset = this.obj.l();
    e._opId = opId;
    e._id = id;
    e._obj = sbbObj;
    // A throwing handler never escapes to the caller. Its exception is wrapped with code -1 and
    // the handler's message, reported through OnError when one is attached, and then passed to the
    // sbx200s view of obj. The other Fire methods follow the same path.
    try {
     OnSupercoreIntercept(this, e);
    }catch (Exception exc) {
     sbx200m ex = new sbx200m(exc, -1, "An unhandled error occurred in the SupercoreIntercept event handler: " + exc.Message);
     if (this.OnError != null) {
      FtpclientErrorEventArgs ee = new FtpclientErrorEventArgs();
      ee._ErrorCode = ex.a();
      ee._Description = ex.b();
      OnError(this, ee);
     }
     ((sbx200s)this.obj).a(ex);
    }
   }
 }

 
 [EditorBrowsable(EditorBrowsableState.Never)]
 public void FireCertificateValidate(string address, bool[] accept) {
   if (OnCertificateValidate != null) {
    FtpclientCertificateValidateEventArgs e = new FtpclientCertificateValidateEventArgs();
    e.Charset = this.obj.l();
    e._Address = address;
    // accept is a one-element array that works as an in/out parameter. The handler starts from
    // accept[0], and its choice is written back. The array must hold at least one element, or this
    // line throws IndexOutOfRangeException.
    e._Accept = accept[0];
    try {
     OnCertificateValidate(this, e);
    }catch (Exception exc) {
     sbx200m ex = new sbx200m(exc, -1, "An unhandled error occurred in the CertificateValidate event handler: " + exc.Message);
     if (this.OnError != null) {
      FtpclientErrorEventArgs ee = new FtpclientErrorEventArgs();
      ee._ErrorCode = ex.a();
      ee._Description = ex.b();
      OnError(this, ee);
     }
     ((sbx200s)this.obj).a(ex);
    }
    // This runs even after the handler threw, so a value set before the throw is kept. With no
    // handler attached, this block is skipped and accept[0] stays as the caller passed it.
    accept[0] = e._Accept;
   }
 }

 
 [EditorBrowsable(EditorBrowsableState.Never)]
 public void FireControlReceive(string textLine) {
   if (OnControlReceive != null) {
    FtpclientControlReceiveEventArgs e = new FtpclientControlReceiveEventArgs();
    e.Charset = this.obj.l();
    e._TextLine = textLine;
    try {
     OnControlReceive(this, e);
    }catch (Exception exc) {
     sbx200m ex = new sbx200m(exc, -1, "An unhandled error occurred in the ControlReceive event handler: " + exc.Message);
     if (this.OnError != null) {
      FtpclientErrorEventArgs ee = new FtpclientErrorEventArgs();
      ee._ErrorCode = ex.a();
      ee._Description = ex.b();
      OnError(this, ee);
     }
     ((sbx200s)this.obj).a(ex);
    }
   }
 }

 
 [EditorBrowsable(EditorBrowsableState.Never)]
 public void FireControlSend(string textLine) {
   if (OnControlSend != null) {
    FtpclientControlSendEventArgs e = new FtpclientControlSendEventArgs();
    e.Charset = this.obj.l();
    e._TextLine = textLine;
    try {
     OnControlSend(this, e);
    }catch (Exception exc) {
     sbx200m ex = new sbx200m(exc, -1, "An unhandled error occurred in the ControlSend event handler: " + exc.Message);
     if (this.OnError != null) {
      FtpclientErrorEventArgs ee = new FtpclientErrorEventArgs();
      ee._ErrorCode = ex.a();
      ee._Description = ex.b();
      OnError(this, ee);
     }
     ((sbx200s)this.obj).a(ex);
    }
   }
 }

 
 [EditorBrowsable(EditorBrowsableState.Never)]
 public void FireError(int errorCode, string description) {
   if (OnError != null) {
    FtpclientErrorEventArgs e = new FtpclientErrorEventArgs();
    e.Charset = this.obj.l();
    e._ErrorCode = errorCode;
    e._Description = description;
    try {
     OnError(this, e);
    }catch (Exception exc) {
     // A failure inside the OnError handler is not reported back to OnError, because that would
     // re-enter the handler that just failed.
     sbx200m ex = new sbx200m(exc, -1, "An unhandled error occurred in the Error event handler: " + exc.Message);
     ((sbx200s)this.obj).a(ex);
    }
   }
 }

 
 [EditorBrowsable(EditorBrowsableState.Never)]
 public void FireExternalSign(string operationId, string hashAlgorithm, string pars, string data, string[] signedData) {
   if (OnExternalSign != null) {
    FtpclientExternalSignEventArgs e = new FtpclientExternalSignEventArgs();
    e.Charset = this.obj.l();
    e._OperationId = operationId;
    e._HashAlgorithm = hashAlgorithm;
    e._Pars = pars;
    e._Data = data;
    // signedData[0] seeds the event args and later receives the handler's result. The array must
    // hold at least one element.
    e._SignedData = signedData[0];
    try {
     OnExternalSign(this, e);
    }catch (Exception exc) {
     sbx200m ex = new sbx200m(exc, -1, "An unhandled error occurred in the ExternalSign event handler: " + exc.Message);
     if (this.OnError != null) {
      FtpclientErrorEventArgs ee = new FtpclientErrorEventArgs();
      ee._ErrorCode = ex.a();
      ee._Description = ex.b();
      OnError(this, ee);
     }
     ((sbx200s)this.obj).a(ex);
    }
    // The result is written back even if the handler threw. Without a handler, signedData[0] is
    // left unchanged.
    signedData[0] = e._SignedData;
   }
 }

 
 [EditorBrowsable(EditorBrowsableState.Never)]
 public void FireFileOperation(int operation, string remotePath, string localPath, bool[] skip, bool[] cancel) {
   if (OnFileOperation != null) {
    FtpclientFileOperationEventArgs e = new FtpclientFileOperationEventArgs();
    e.Charset = this.obj.l();
    e._Operation = operation;
    e._RemotePath = remotePath;
    e._LocalPath = localPath;
    // skip and cancel are separate one-element in/out arrays. Each is read before the handler runs
    // and written back after it.
    e._Skip = skip[0];
    e._Cancel = cancel[0];
    try {
     OnFileOperation(this, e);
    }catch (Exception exc) {
     sbx200m ex = new sbx200m(exc, -1, "An unhandled error occurred in the FileOperation event handler: " + exc.Message);
     if (this.OnError != null) {
      FtpclientErrorEventArgs ee = new FtpclientErrorEventArgs();
      ee._ErrorCode = ex.a();
      ee._Description = ex.b();
      OnError(this, ee);
     }
     ((sbx200s)this.obj).a(ex);
    }
    // Both flags are written back after the handler, including after a failed one. Values the
    // handler set before throwing still reach the caller.
    skip[0] = e._Skip;
    cancel[0] = e._Cancel;
   }
 }

 
 [EditorBrowsable(EditorBrowsableState.Never)]
 public void FireFileOperationResult(int operation, string remotePath, string localPath, int errorCode, string comment, bool[] cancel) {
   if (OnFileOperationResult != null) {
    FtpclientFileOperationResultEventArgs e = new FtpclientFileOperationResultEventArgs();
    e.Charset = this.obj.l();
    e._Operation = operation;
    e._RemotePath = remotePath;
    e._LocalPath = localPath;
    e._ErrorCode = errorCode;
    e._Comment = comment;
    // Only cancel flows back from this event. errorCode and comment reach the handler one way.
    e._Cancel = cancel[0];
    try {
     OnFileOperationResult(this, e);
    }catch (Exception exc) {
     sbx200m ex = new sbx200m(exc, -1, "An unhandled error occurred in the FileOperationResult event handler: " + exc.Message);
     if (this.OnError != null) {
      FtpclientErrorEventArgs ee = new FtpclientErrorEventArgs();
      ee._ErrorCode = ex.a();
      ee._Description = ex.b();
      OnError(this, ee);
     }
     ((sbx200s)this.obj).a(ex);
    }
    // Without a handler, cancel[0] keeps the caller's value.
    cancel[0] = e._Cancel;
   }
 }

 
 [EditorBrowsable(EditorBrowsableState.Never)]
 public void FireListEntry(string filename) {
   if (OnListEntry != null) {
    FtpclientListEntryEventArgs e = new FtpclientListEntryEventArgs();
    e.Charset = this.obj.l();
    e._Filename = filename;
    try {
     OnListEntry(this, e);
    }catch (Exception exc) {
     sbx200m ex = new sbx200m(exc, -1, "An unhandled error occurred in the ListEntry event handler: " + exc.Message);
     if (this.OnError != null) {
      FtpclientErrorEventArgs ee = new FtpclientErrorEventArgs();
      ee._ErrorCode = ex.a();
      ee._Description = ex.b();
      OnError(this, ee);
     }
     ((sbx200s)this.obj).a(ex);
    }
   }
 }

 
 [EditorBrowsable(EditorBrowsableState.Never)]
 public void FireNotification(string eventID, string eventParam) {
   if (OnNotification != null) {
    FtpclientNotificationEventArgs e = new FtpclientNotificationEventArgs();
    e.Charset = this.obj.l();
    e._EventID = eventID;
    e._EventParam = eventParam;
    try {
     OnNotification(this, e);
    }catch (Exception exc) {
     sbx200m ex = new sbx200m(exc, -1, "An unhandled error occurred in the Notification event handler: " + exc.Message);
     if (this.OnError != null) {
      FtpclientErrorEventArgs ee = new FtpclientErrorEventArgs();
      ee._ErrorCode = ex.a();
      ee._Description = ex.b();
      OnError(this, ee);
     }
     ((sbx200s)this.obj).a(ex);
    }
   }
 }

 
 [EditorBrowsable(EditorBrowsableState.Never)]
 public void FireProgress(long total, long current, bool[] cancel) {
   if (OnProgress != null) {
    FtpclientProgressEventArgs e = new FtpclientProgressEventArgs();
    e.Charset = this.obj.l();
    // total and current are passed on unchanged, and no ratio is computed here. For example, 1000
    // and 250 reach the handler as they are, and any 25% figure is for the handler to derive.
    e._Total = total;
    e._Current = current;
    // Setting Cancel in a Progress handler reaches the caller only through cancel[0], written back
    // below.
    e._Cancel = cancel[0];
    try {
     OnProgress(this, e);
    }catch (Exception exc) {
     sbx200m ex = new sbx200m(exc, -1, "An unhandled error occurred in the Progress event handler: " + exc.Message);
     if (this.OnError != null) {
      FtpclientErrorEventArgs ee = new FtpclientErrorEventArgs();
      ee._ErrorCode = ex.a();
      ee._Description = ex.b();
      OnError(this, ee);
     }
     ((sbx200s)this.obj).a(ex);
    }
    // Written back whether or not the handler threw.
    cancel[0] = e._Cancel;
   }
 }

 
 [EditorBrowsable(EditorBrowsableState.Never)]
 public void FireTextDataLine(string textLine) {
   if (OnTextDataLine != null) {
    FtpclientTextDataLineEventArgs e = new FtpclientTextDataLineEventArgs();
    e.Charset = this.obj.l();
    e._TextLine = textLine;
    try {
     OnTextDataLine(this, e);
    }catch (Exception exc) {
     sbx200m ex = new sbx200m(exc, -1, "An unhandled error occurred in the TextDataLine event handler: " + exc.Message);
     if (this.OnError != null) {
      FtpclientErrorEventArgs ee = new FtpclientErrorEventArgs();
      ee._ErrorCode = ex.a();
      ee._Description = ex.b();
      OnError(this, ee);
     }
     ((sbx200s)this.obj).a(ex);
    }
   }
 }


 #endregion

  #region "Properties"


  ///<summary>The certificates that must be rejected as trust anchors.</summary>
  [Browsable(false), Category("FTPClient"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Description("The certificates that must be rejected as trust anchors.")]
  public CertificateList BlockedCertificates {
    get {
     try {
      // Each read wraps the result in a new CertificateList, so two reads return different wrapper
      // objects. A null underlying list gives null.
      sbx200t retVal = obj.aa();
      return (retVal == null) ? null : new CertificateList(retVal, false, 0);
     }catch (sbx200m ex) {
      // The list properties raise ZalreNoException, while the other properties and the
      // methods raise ZalreNoFtpclientException. A handler that catches only the latter
      // type does not see these failures.
      throw new ZalreNoException(ex);
     }
    }
    set {
     try {
      // null passes straight through. Otherwise the wrapper's underlying object is cast to
      // sbx200t, and a mismatch raises InvalidCastException, which this catch does not translate.
      obj.c(value == null ? null : (sbx200t)value.GetUnderlyingObject());
     }catch (sbx200m ex) {
      throw new ZalreNoException(ex);
     }
    }
  }

  ///<summary>The TLS client certificate chain.</summary>
  [Browsable(false), Category("FTPClient"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Description("The TLS client certificate chain.")]
  public CertificateList ClientChain {
    get {
     try {
      sbx200t retVal = obj.ag();
      return (retVal == null) ? null : new CertificateList(retVal, false, 0);
     }catch (sbx200m ex) {
      throw new ZalreNoException(ex);
     }
    }
    set {
     try {
      // Same rule as the other list setters: null passes through, and any other value must wrap an
      // sbx200t.
      obj.d(value == null ? null : (sbx200t)value.GetUnderlyingObject());
     }catch (sbx200m ex) {
      throw new ZalreNoException(ex);
     }
    }
  }

  ///<summary>Returns the details of the control connection setup.</summary>
  [Browsable(true), ReadOnly(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Category("FTPClient"), Description("Returns the details of the control connection setup.")]
  public ConnectionInfo ControlConnectionInfo {
    get {
     try {
      sbx200bi retVal = obj.o();
      return (retVal == null) ? null : new ConnectionInfo(retVal);
     }catch (sbx200m ex) {
      throw new ZalreNoFtpclientException(ex);
     }
    }
  }
  /// <summary>
  /// The designer looks up ShouldSerializeControlConnectionInfo by name. Returning false keeps it
  /// from writing this read-only object even though its visibility is Content.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  private bool ShouldSerializeControlConnectionInfo() { return false; }

  ///<summary>Contains the details of the file entry reported by <see cref="OnListEntry"/> .</summary>
  [Browsable(false), ReadOnly(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Category("FTPClient"), Description("Contains the details of the file entry reported by ListEntry .")]
  public FTPListEntry CurrentListEntry {
    get {
     try {
      sbx200bj retVal = obj.u();
      return (retVal == null) ? null : new FTPListEntry(retVal);
     }catch (sbx200m ex) {
      throw new ZalreNoFtpclientException(ex);
     }
    }
  }
  /// <summary>
  /// Returning false keeps the designer from serializing this entry object.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  private bool ShouldSerializeCurrentListEntry() { return false; }

  ///<summary>Returns the details of the data connection setup.</summary>
  [Browsable(true), ReadOnly(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Category("FTPClient"), Description("Returns the details of the data connection setup.")]
  public ConnectionInfo DataConnectionInfo {
    get {
     try {
      sbx200bi retVal = obj.p();
      return (retVal == null) ? null : new ConnectionInfo(retVal);
     }catch (sbx200m ex) {
      throw new ZalreNoFtpclientException(ex);
     }
    }
  }
  /// <summary>
  /// Returning false keeps the designer from serializing this read-only connection object.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  private bool ShouldSerializeDataConnectionInfo() { return false; }

  ///<summary>Provides access to external signing and DC parameters.</summary>
  [Browsable(true), ReadOnly(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Category("FTPClient"), Description("Provides access to external signing and DC parameters.")]
  public ExternalCrypto ExternalCrypto {
    get {
     try {
      sbx200aa retVal = obj.bu();
      return (retVal == null) ? null : new ExternalCrypto(retVal);
     }catch (sbx200m ex) {
      throw new ZalreNoFtpclientException(ex);
     }
    }
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  private bool ShouldSerializeExternalCrypto() { return false; }

  ///<summary>Additional certificates for chain validation.</summary>
  [Browsable(false), Category("FTPClient"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Description("Additional certificates for chain validation.")]
  public CertificateList KnownCertificates {
    get {
     try {
      sbx200t retVal = obj.x();
      return (retVal == null) ? null : new CertificateList(retVal, false, 0);
     }catch (sbx200m ex) {
      throw new ZalreNoException(ex);
     }
    }
    set {
     try {
      obj.b(value == null ? null : (sbx200t)value.GetUnderlyingObject());
     }catch (sbx200m ex) {
      throw new ZalreNoException(ex);
     }
    }
  }

  ///<summary>Additional CRLs for chain validation.</summary>
  [Browsable(false), Category("FTPClient"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Description("Additional CRLs for chain validation.")]
  public CRLList KnownCRLs {
    get {
     try {
      sbx200ab retVal = obj.ab();
      return (retVal == null) ? null : new CRLList(retVal, false, 0);
     }catch (sbx200m ex) {
      throw new ZalreNoException(ex);
     }
    }
    set {
     try {
      // The underlying object must be an sbx200ab, or the cast throws before obj is reached.
      obj.a(value == null ? null : (sbx200ab)value.GetUnderlyingObject());
     }catch (sbx200m ex) {
      throw new ZalreNoException(ex);
     }
    }
  }

  ///<summary>Additional OCSP responses for chain validation.</summary>
  [Browsable(false), Category("FTPClient"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Description("Additional OCSP responses for chain validation.")]
  public OCSPResponseList KnownOCSPs {
    get {
     try {
      sbx200ac retVal = obj.ad();
      return (retVal == null) ? null : new OCSPResponseList(retVal, false, 0);
     }catch (sbx200m ex) {
      throw new ZalreNoException(ex);
     }
    }
    set {
     try {
      // The underlying object must be an sbx200ac, or the cast throws before obj is reached.
      obj.a(value == null ? null : (sbx200ac)value.GetUnderlyingObject());
     }catch (sbx200m ex) {
      throw new ZalreNoException(ex);
     }
    }
  }

  ///<summary>The proxy server settings.</summary>
  [Browsable(true), ReadOnly(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Category("FTPClient"), Description("The proxy server settings.")]
  public ProxySettings Proxy {
    get {
     try {
      sbx200ad retVal = obj.i();
      return (retVal == null) ? null : new ProxySettings(retVal);
     }catch (sbx200m ex) {
      throw new ZalreNoFtpclientException(ex);
     }
    }
  }
  /// <summary>
  /// Proxy has no setter, and returning false here keeps the designer from writing its contents.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  private bool ShouldSerializeProxy() { return false; }

  ///<summary>The TLS server's certificate chain.</summary>
  [Browsable(false), Category("FTPClient"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Description("The TLS server's certificate chain.")]
  public CertificateList ServerChain {
    get {
     try {
      sbx200t retVal = obj.an();
      // Unlike the other certificate lists, this property has no setter. It also passes true, not
      // false, as the second wrapper argument.
      return (retVal == null) ? null : new CertificateList(retVal, true, 0);
     }catch (sbx200m ex) {
      throw new ZalreNoException(ex);
     }
    }
  }

  ///<summary>Manages network connection settings.</summary>
  [Browsable(true), ReadOnly(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Category("FTPClient"), Description("Manages network connection settings.")]
  public SocketSettings SocketSettings {
    get {
     try {
      sbx200ae retVal = obj.m();
      return (retVal == null) ? null : new SocketSettings(retVal);
     }catch (sbx200m ex) {
      throw new ZalreNoFtpclientException(ex);
     }
    }
  }
  /// <summary>
  /// Returning false keeps the designer from serializing these settings.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  private bool ShouldSerializeSocketSettings() { return false; }

  ///<summary>Manages TLS layer settings.</summary>
  [Browsable(true), ReadOnly(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Category("FTPClient"), Description("Manages TLS layer settings.")]
  public TLSSettings TLSSettings {
    get {
     try {
      sbx200af retVal = obj.n();
      return (retVal == null) ? null : new TLSSettings(retVal);
     }catch (sbx200m ex) {
      throw new ZalreNoFtpclientException(ex);
     }
    }
  }
  /// <summary>
  /// Returning false keeps the designer from serializing these settings.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  private bool ShouldSerializeTLSSettings() { return false; }

  ///<summary>A list of trusted certificates for chain validation.</summary>
  [Browsable(false), Category("FTPClient"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Description("A list of trusted certificates for chain validation.")]
  public CertificateList TrustedCertificates {
    get {
     try {
      sbx200t retVal = obj.w();
      return (retVal == null) ? null : new CertificateList(retVal, false, 0);
     }catch (sbx200m ex) {
      throw new ZalreNoException(ex);
     }
    }
    set {
     try {
      obj.a(value == null ? null : (sbx200t)value.GetUnderlyingObject());
     }catch (sbx200m ex) {
      throw new ZalreNoException(ex);
     }
    }
  }

  ///<summary>Enables or disables automatic adjustment of passive-mode addresses.</summary>
  [Browsable(true), DefaultValue(false), Category("FTPClient"), Description("Enables or disables automatic adjustment of passive-mode addresses.")]
  public Boolean AdjustPasvAddress {
    get {
     try {
      return obj.s();
     }catch (sbx200m ex) {
      throw new ZalreNoFtpclientException(ex);
     }
    }
    set {
     try {
      obj.c(value);
     }catch (sbx200m ex) {
      throw new ZalreNoFtpclientException(ex);
     }
    }
  }

  ///<summary>Indicates whether the component is connected to the server.</summary>
  [Browsable(false), DefaultValue(false), ReadOnly(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Category("FTPClient"), Description("Indicates whether the component is connected to the server.")]
  public Boolean Connected {
    get {
     try {
      return obj.v();
     }catch (sbx200m ex) {
      throw new ZalreNoFtpclientException(ex);
     }
    }
  }

  ///<summary>Enables or disables data channel encryption.</summary>
  [Browsable(true), DefaultValue(true), Category("FTPClient"), Description("Enables or disables data channel encryption.")]
  public Boolean EncryptDataChannel {
    get {
     try {
      return obj.r();
     }catch (sbx200m ex) {
      throw new ZalreNoFtpclientException(ex);
     }
    }
    set {
     try {
      obj.b(value);
     }catch (sbx200m ex) {
      throw new ZalreNoFtpclientException(ex);
     }
    }
  }

  ///<summary>Enables or disables passive transfer mode.</summary>
  [Browsable(true), DefaultValue(true), Category("FTPClient"), Description("Enables or disables passive transfer mode.")]
  public Boolean PassiveMode {
    get {
     try {
      return obj.g();
     }catch (sbx200m ex) {
      throw new ZalreNoFtpclientException(ex);
     }
    }
    set {
     try {
      obj.a(value);
     }catch (sbx200m ex) {
      throw new ZalreNoFtpclientException(ex);
     }
    }
  }

  ///<summary>The connecting user's authentication password.</summary>
  [Browsable(true), DefaultValue(""), Category("FTPClient"), Description("The connecting user's authentication password.")]
  public String Password {
    get {
     try {
      return obj.e();
     }catch (sbx200m ex) {
      throw new ZalreNoFtpclientException(ex);
     }
    }
    set {
     try {
      obj.g(value);
     }catch (sbx200m ex) {
      throw new ZalreNoFtpclientException(ex);
     }
    }
  }

  ///<summary>The offset to restart the file transfer from.</summary>
  [Browsable(true), DefaultValue(-1L), Category("FTPClient"), Description("The offset to restart the file transfer from.")]
  public Int64 RestartAt {
    get {
     try {
      // Starts at -1, the value the constructor applies.
      return obj.t();
     }catch (sbx200m ex) {
      throw new ZalreNoFtpclientException(ex);
     }
    }
    set {
     try {
      obj.a(value);
     }catch (sbx200m ex) {
      throw new ZalreNoFtpclientException(ex);
     }
    }
  }

  ///<summary>Sets the file transfer mode.</summary>
  [Browsable(true), DefaultValue(FtpclientTransferTypes.cttBinary), Category("FTPClient"), Description("Sets the file transfer mode.")]
  public FtpclientTransferTypes TransferType {
    get {
     try {
      // The cast accepts any int from obj.q(). A value with no named FtpclientTransferTypes member
      // comes through as a bare number, not as an error.
      return (FtpclientTransferTypes)obj.q();
     }catch (sbx200m ex) {
      throw new ZalreNoFtpclientException(ex);
     }
    }
    set {
     try {
      // The enum is passed as its integer value, through the same call the constructor uses for
      // its initial transfer type.
      obj.a((int)value);
     }catch (sbx200m ex) {
      throw new ZalreNoFtpclientException(ex);
     }
    }
  }

  ///<summary>The connecting user's username (login name).</summary>
  [Browsable(true), DefaultValue(""), Category("FTPClient"), Description("The connecting user's username (login name).")]
  public String Username {
    get {
     try {
      return obj.d();
     }catch (sbx200m ex) {
      throw new ZalreNoFtpclientException(ex);
     }
    }
    set {
     try {
      obj.f(value);
     }catch (sbx200m ex) {
      throw new ZalreNoFtpclientException(ex);
     }
    }
  }

  #endregion

  #region "Methods"


  
  ///<summary>
  ///  <para> This method immediately aborts the connection to the server.</para>
  /// </summary>
  public void Abort() {
   // Each method starts with this gate, and it runs at most once per instance. rtk_pass flips only
   // after sbx200b.a returns, so if the check throws, the next call repeats it. The gate sits
   // outside the try, so its exceptions reach the caller as they are, not wrapped in
   // ZalreNoFtpclientException.
   if (!rtk_pass) { sbx200b.a(701, typeof(Ftpclient), rtk); rtk_pass = true; }
   try {
    obj.cs();
   }catch (sbx200m ex) {
    throw new ZalreNoFtpclientException(ex);
   }
  }

  
  ///<summary>
  ///  <para> This method sends an account information string in order to gain additional access for the account.</para>
  /// </summary>
  public void Acct(String acctInfo) {
   if (!rtk_pass) { sbx200b.a(701, typeof(Ftpclient), rtk); rtk_pass = true; }
   try {
    obj.t(acctInfo);
   }catch (sbx200m ex) {
    throw new ZalreNoFtpclientException(ex);
   }
  }

  
  ///<summary>
  ///  <para> This method is used to send the content of a byte array to a remote file.</para>
  ///  <para>The bytes provided in the input byte array are added to the end of the specified file.</para>
  /// </summary>
  public void AppendBytes(Byte[] bytes, String remoteFile) {
   if (!rtk_pass) { sbx200b.a(701, typeof(Ftpclient), rtk); rtk_pass = true; }
   try {
    obj.b(bytes, remoteFile);
   }catch (sbx200m ex) {
    throw new ZalreNoFtpclientException(ex);
   }
  }

  
  ///<summary>
  ///  <para> This method appends a local file to a remote file.</para>
  ///  <para>The content of the local file is sent to the server and added to the end of the file on that server.</para>
  /// </summary>
  public void AppendFile(String localFile, String remoteFile) {
   if (!rtk_pass) { sbx200b.a(701, typeof(Ftpclient), rtk); rtk_pass = true; }
   try {
    obj.c(localFile, remoteFile);
   }catch (sbx200m ex) {
    throw new ZalreNoFtpclientException(ex);
   }
  }

  
  ///<summary>
  ///  <para> This method appends a stream to a remote file using data from the input Stream object.</para>
  ///  <para>The content of the input Stream is sent to the server in binary mode or ASCII mode depending on the value of TransferType, and data is added to the end of the remote file.</para>
  /// </summary>
  public void AppendStream(Stream localStream, String remoteFile) {
   if (!rtk_pass) { sbx200b.a(701, typeof(Ftpclient), rtk); rtk_pass = true; }
   try {
    obj.b(localStream, remoteFile);
   }catch (sbx200m ex) {
    throw new ZalreNoFtpclientException(ex);
   }
  }

  
  ///<summary>
  ///  <para> This method changes the current working directory.</para>
  /// </summary>
  public void ChangeDir(String remoteDir) {
   if (!rtk_pass) { sbx200b.a(701, typeof(Ftpclient), rtk); rtk_pass = true; }
   try {
    obj.m(remoteDir);
   }catch (sbx200m ex) {
    throw new ZalreNoFtpclientException(ex);
   }
  }

  
  ///<summary>
  ///  <para> Call this method to clear command channel protection after secure data transmission.</para>
  /// </summary>
  public void ClearCommandChannel(Boolean gracefulSSLClosure) {
   if (!rtk_pass) { sbx200b.a(701, typeof(Ftpclient), rtk); rtk_pass = true; }
   try {
    // The flag is passed through unchanged to choose how the TLS layer on the command channel is
    // closed.
    obj.n(gracefulSSLClosure);
   }catch (sbx200m ex) {
    throw new ZalreNoFtpclientException(ex);
   }
  }

  ///    <summary>Performs various tweaks with the component via string commands.</summary>
  
  public string Config(String configurationString) {
   if (!rtk_pass) { sbx200b.a(701, typeof(Ftpclient), rtk); rtk_pass = true; }
   // This is an exact, case-sensitive match. "NodeID" is answered by sbx200c.a() without reaching
   // obj, but only after the license gate above has run.
   if (configurationString == "NodeID") return sbx200c.a();
   try {
    // Every other string goes to obj, and its failures surface as
    // ZalreNoFtpclientException.
    return obj.bn(configurationString);
   }catch (sbx200m ex) {
    throw new ZalreNoFtpclientException(ex);
   }
  }

  
  ///<summary>
  ///  <para> This method connects the component to a remote FTP or FTPS server.</para>
  /// </summary>
  public void Connect(String address, Int32 port) {
   if (!rtk_pass) { sbx200b.a(701, typeof(Ftpclient), rtk); rtk_pass = true; }
   try {
    // Address and port are passed through unchanged. Range or null checks, if any, happen in obj.
    obj.a(address, port);
   }catch (sbx200m ex) {
    throw new ZalreNoFtpclientException(ex);
   }
  }

  
  ///<summary>
  ///  <para> This method deletes a remote directory if permissions allow.</para>
  /// </summary>
  public void DeleteDir(String remoteDir) {
   if (!rtk_pass) { sbx200b.a(701, typeof(Ftpclient), rtk); rtk_pass = true; }
   try {
    obj.o(remoteDir);
   }catch (sbx200m ex) {
    throw new ZalreNoFtpclientException(ex);
   }
  }

  
  ///<summary>
  ///  <para> This method deletes a remote file if permissions allow.</para>
  /// </summary>
  public void DeleteFile(String remoteFile) {
   if (!rtk_pass) { sbx200b.a(701, typeof(Ftpclient), rtk); rtk_pass = true; }
   try {
    // Failures from obj are translated to ZalreNoFtpclientException, like every other
    // method here.
    obj.n(remoteFile);
   }catch (sbx200m ex) {
    throw new ZalreNoFtpclientException(ex);
   }
  }

  
  ///<summary>
  ///  <para> This method checks whether or not a remote directory exists.</para>
  /// </summary>
  public Boolean DirExists(String remoteDir) {
   if (!rtk_pass) { sbx200b.a(701, typeof(Ftpclient), rtk); rtk_pass = true; }
   try {
    return obj.p(remoteDir);
   }catch (sbx200m ex) {
    throw new ZalreNoFtpclientException(ex);
   }
  }

  
  ///<summary>
  ///  <para> This method closes the connection to the remote server.</para>
  /// </summary>
  public void Disconnect() {
   if (!rtk_pass) { sbx200b.a(701, typeof(Ftpclient), rtk); rtk_pass = true; }
   try {
    obj.cq();
   }catch (sbx200m ex) {
    throw new ZalreNoFtpclientException(ex);
   }
  }

  
  ///<summary>
  ///  <para> This method downloads a remote file into a byte array.</para>
  /// </summary>
  public Byte[] DownloadBytes(String remoteFile) {
   if (!rtk_pass) { sbx200b.a(701, typeof(Ftpclient), rtk); rtk_pass = true; }
   try {
    return obj.l(remoteFile);
   }catch (sbx200m ex) {
    throw new ZalreNoFtpclientException(ex);
   }
  }

  
  ///<summary>
  ///  <para> This method downloads a remote file to a local file.</para>
  ///  <para>The content of the remote file is retrieved from the FTP server in binary mode or ASCII mode depending on the value of TransferType and is stored to a local file that can be accessed via the specified path.</para>
  /// </summary>
  public void DownloadFile(String remoteFile, String localFile) {
   if (!rtk_pass) { sbx200b.a(701, typeof(Ftpclient), rtk); rtk_pass = true; }
   try {
    obj.d(remoteFile, localFile);
   }catch (sbx200m ex) {
    throw new ZalreNoFtpclientException(ex);
   }
  }

  
  ///<summary>
  ///  <para> This method downloads files from the remote path to a local directory.</para>
  /// </summary>
  public void DownloadFiles(String remotePath, String localDir) {
   if (!rtk_pass) { sbx200b.a(701, typeof(Ftpclient), rtk); rtk_pass = true; }
   try {
    obj.e(remotePath, localDir);
   }catch (sbx200m ex) {
    throw new ZalreNoFtpclientException(ex);
   }
  }

  
  ///<summary>
  ///  <para> This method downloads a remote file to a stream of arbitrary type.</para>
  /// </summary>
  public void DownloadStream(String remoteFile, Stream localStream) {
   if (!rtk_pass) { sbx200b.a(701, typeof(Ftpclient), rtk); rtk_pass = true; }
   try {
    // The stream is handed to obj as it is. This method neither checks nor closes it.
    obj.a(remoteFile, localStream);
   }catch (sbx200m ex) {
    throw new ZalreNoFtpclientException(ex);
   }
  }

  
  ///<summary>
  ///  <para> This method checks whether or not a remote file exists.</para>
  /// </summary>
  public Boolean FileExists(String remoteFile) {
   if (!rtk_pass) { sbx200b.a(701, typeof(Ftpclient), rtk); rtk_pass = true; }
   try {
    return obj.q(remoteFile);
   }catch (sbx200m ex) {
    throw new ZalreNoFtpclientException(ex);
   }
  }

  
  ///<summary>
  ///  <para> This method returns the path to the directory that is currently selected (the current working directory).</para>
  /// </summary>
  public string GetCurrentDir() {
   if (!rtk_pass) { sbx200b.a(701, typeof(Ftpclient), rtk); rtk_pass = true; }
   try {
    return obj.cr();
   }catch (sbx200m ex) {
    throw new ZalreNoFtpclientException(ex);
   }
  }

  
  ///<summary>
  ///  <para> This method obtains the size of a remote file.</para>
  ///  <para>The size of the remote file is retrieved and returned to the caller.</para>
  /// </summary>
  public Int64 GetFileSize(String remoteFile) {
   if (!rtk_pass) { sbx200b.a(701, typeof(Ftpclient), rtk); rtk_pass = true; }
   try {
    return obj.r(remoteFile);
   }catch (sbx200m ex) {
    throw new ZalreNoFtpclientException(ex);
   }
  }

  
  ///<summary>
  ///  <para> This method lists the contents of the current remote directory.</para>
  ///  <para>The includeFiles parameter specifies whether the individual files are enumerated, while includeDirectories controls whether the underlying subdirectories are included into the output.</para>
  ///  <para>The ListEntry event can be handled to receive the directory listing entries.</para>
  /// </summary>
  public string ListDir(Boolean includeFiles, Boolean includeDirectories) {
   if (!rtk_pass) { sbx200b.a(701, typeof(Ftpclient), rtk); rtk_pass = true; }
   try {
    // The two flags are passed through unchanged. Passing false for both is not rejected at this
    // level.
    return obj.a(includeFiles, includeDirectories);
   }catch (sbx200m ex) {
    throw new ZalreNoFtpclientException(ex);
   }
  }

  
  ///<summary>
  ///  <para> This method makes a new remote directory.</para>
  /// </summary>
  public void MakeDir(String remoteDir) {
   if (!rtk_pass) { sbx200b.a(701, typeof(Ftpclient), rtk); rtk_pass = true; }
   try {
    obj.s(remoteDir);
   }catch (sbx200m ex) {
    throw new ZalreNoFtpclientException(ex);
   }
  }

  
  ///<summary>
  ///  <para> This method sends a NOOP command to the server to ensure the connection is alive.</para>
  /// </summary>
  public void Noop() {
   if (!rtk_pass) { sbx200b.a(701, typeof(Ftpclient), rtk); rtk_pass = true; }
   try {
    obj.ct();
   }catch (sbx200m ex) {
    throw new ZalreNoFtpclientException(ex);
   }
  }

  
  ///<summary>
  ///  <para> This method renames a remote file.</para>
  /// </summary>
  public void Rename(String sourceFile, String destFile) {
   if (!rtk_pass) { sbx200b.a(701, typeof(Ftpclient), rtk); rtk_pass = true; }
   try {
    obj.f(sourceFile, destFile);
   }catch (sbx200m ex) {
    throw new ZalreNoFtpclientException(ex);
   }
  }

  
  ///<summary>
  ///  <para> This method dispatches a custom command string and returns the associated FTP status code.</para>
  /// </summary>
  public Int32 SendCommand(String command) {
   if (!rtk_pass) { sbx200b.a(701, typeof(Ftpclient), rtk); rtk_pass = true; }
   try {
    // The int returned is the value obj reports for the command. No check on its range is made
    // here.
    return obj.u(command);
   }catch (sbx200m ex) {
    throw new ZalreNoFtpclientException(ex);
   }
  }

  
  ///<summary>
  ///  <para> This method uploads the content of an array of bytes to a remote file.</para>
  ///  <para>Transferred data is interpreted according to TransferType.</para>
  /// </summary>
  public void UploadBytes(Byte[] bytes, String remoteFile) {
   if (!rtk_pass) { sbx200b.a(701, typeof(Ftpclient), rtk); rtk_pass = true; }
   try {
    obj.a(bytes, remoteFile);
   }catch (sbx200m ex) {
    throw new ZalreNoFtpclientException(ex);
   }
  }

  
  ///<summary>
  ///  <para> This method uploads a local file to a remote file.</para>
  ///  <para>The content of the file is sent in binary mode or ASCII mode depending on the value of TransferType and is stored to the file at the remote host that can then be accessed via the specified path.</para>
  /// </summary>
  public void UploadFile(String localFile, String remoteFile) {
   if (!rtk_pass) { sbx200b.a(701, typeof(Ftpclient), rtk); rtk_pass = true; }
   try {
    obj.a(localFile, remoteFile);
   }catch (sbx200m ex) {
    throw new ZalreNoFtpclientException(ex);
   }
  }

  
  ///<summary>
  ///  <para> This method sends files and/or subdirectories from the specified local path to a directory on the remote host.</para>
  /// </summary>
  public void UploadFiles(String localPath, String remoteDir) {
   if (!rtk_pass) { sbx200b.a(701, typeof(Ftpclient), rtk); rtk_pass = true; }
   try {
    obj.b(localPath, remoteDir);
   }catch (sbx200m ex) {
    throw new ZalreNoFtpclientException(ex);
   }
  }

  
  ///<summary>
  ///  <para> This method uploads the content of an arbitrary stream input into a remote file.</para>
  ///  <para>The content of the stream is sent to the server in binary mode or ASCII mode depending on the value of TransferType.</para>
  /// </summary>
  public void UploadStream(Stream localStream, String remoteFile) {
   if (!rtk_pass) { sbx200b.a(701, typeof(Ftpclient), rtk); rtk_pass = true; }
   try {
    // The stream is handed to obj as it is. This method neither checks nor closes it.
    obj.a(localStream, remoteFile);
   }catch (sbx200m ex) {
    throw new ZalreNoFtpclientException(ex);
   }
  }

#endregion

}

}
