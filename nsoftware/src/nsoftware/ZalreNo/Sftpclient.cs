/*
 * Presents an SFTP client as a component-style class whose properties and methods forward to one
 * inner sbx200es object, obj, which the constructor creates with this and syncObj. Calls in the
 * other direction come in through the public Fire methods, which raise the matching events, copy
 * handler answers back through one-element arrays and send handler exceptions to OnError and to
 * the inner object. Each public method from AbsolutePath to UploadStream first makes a one-time
 * call to sbx200b.a with the stored rtk, gated by rtk_pass, then forwards the call and rethrows
 * any sbx200m as ZalreNoSftpclientException. Dispose releases lob and obj.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.IO;

namespace nsoftware.ZalreNo {
  /// <summary>
  /// Besides IDisposable it implements sbx200er and sbx200o. obj receives this at construction,
  /// which gives the inner object a reference back to this instance and to its public Fire methods.
  /// </summary>
  public class Sftpclient :  IDisposable , sbx200er, sbx200o   {
    private static readonly object licenseManagerLock = new object();
    /// <summary>
    /// The inner object every property and method delegates to. It is created once in the
    /// constructor, disposed by MyDispose and never replaced.
    /// </summary>
    private sbx200es obj;

    /// <summary>
    /// Lock object created before obj and passed to its constructor. SyncRoot reads and writes go
    /// through obj instead, so assigning SyncRoot never changes this field.
    /// </summary>
    private Object syncObj;

    /// <summary>
    /// Key string taken from the constructor argument, the RuntimeLicense setter or the
    /// RuntimeLicense getter's lookup. The operation methods pass it to sbx200b.a on their
    /// first-call check, even while it is still null.
    /// </summary>
    private string rtk;

    /// <summary>
    /// Becomes true once the check has run, or when sbx200q.a() returned true in the constructor.
    /// Nothing resets it, so a key set later through RuntimeLicense is not passed to sbx200b.a by
    /// the operation methods.
    /// </summary>
    private bool rtk_pass;


    /// <summary>
    /// Static holder read by GetHttpContext; it starts out null.
    /// </summary>
    private static object httpCtx = null;

    /// <summary>
    /// Fallback for GetHttpContext when httpCtx is null; it returns null.
    /// </summary>
    private static object GetHttpContextBase()
    {
      return null;
    }

    /// <summary>
    /// Gives back httpCtx when it is set, otherwise the null from GetHttpContextBase. Any exception
    /// during the lookup also yields null, so a caller gets either an object or null and never an
    /// exception.
    /// </summary>
    private static object GetHttpContext()
    {
          try
          {
              // Directly access HttpContext, if its available.
              return httpCtx ?? GetHttpContextBase();
          }
          catch
          {
              // Otherwise, HttpContext support is not needed.
              return null;
          }
    }

    /// <summary>
    /// Disposed by MyDispose and then reset to null, so a second Dispose skips it.
    /// </summary>
    private System.ComponentModel.License lob = null;

    /// <summary>
    /// The three shorter constructors all lead to the (container, rtk) constructor, passing null
    /// for whatever they leave out.
    /// </summary>
    public Sftpclient() : this(null, null)
    {
    }
    public Sftpclient(string rtk) : this(null, rtk)
    {
    }
    public Sftpclient(IContainer container) : this(container, null)
    {
    }
    /// <summary>
    /// Registers with the container, applies default settings to a new inner object, then either
    /// marks the first-call check as done or runs it at once when an rtk is given.
    /// </summary>
    public Sftpclient(IContainer container, string rtk)
    {
        // Registration is skipped when container is null. Otherwise this instance is added as an
        // IComponent, so the container tracks it.
        if (container != null)
        {
          container.Add(this as IComponent);
        }
          // This is the parameterless sbx200e.a overload. It runs before obj exists, unlike the
          // sbx200e.a(rtk) calls further down and in RuntimeLicense.
          sbx200e.a();

      try
      {
        // The lock must exist before obj because it is an argument of the sbx200es constructor.
        syncObj = new Object();
        obj = new sbx200es(this, syncObj);
        // Each call below writes the value the matching property setter would: g is AuthAttempts
        // 1, a(bool) is AutoAdjustTransferBlock true, f is DownloadBlockSize 65536, b(bool) is
        // ForceCompression false, b(int) is MaxSFTPVersion 6, a(int) is MinSFTPVersion 0, k is
        // Password, c(int) is PipelineLength 32, l is TrustedKeysFile, d is UploadBlockSize 32256,
        // j is Username and c(bool) is UseUTF8 false. This keeps the starting state equal to each
        // DefaultValue attribute, so designers treat untouched properties as defaults.
        obj.g(1);
        // a, b and c are overloaded on the inner object, and the literal's type picks the
        // overload. Writing 1 instead of true here would set MinSFTPVersion instead of
        // AutoAdjustTransferBlock.
        obj.a(true);
        obj.f(65536);
        obj.b(false);
        // The int overload of b sets MaxSFTPVersion, while b(false) two lines up sets
        // ForceCompression.
        obj.b(6);
        obj.a(0);
        obj.k("");
        obj.c(32);
        obj.l("");
        obj.d(32256);
        obj.j("");
        obj.c(false);
      }
      catch (sbx200m)
      {
      }
      // An sbx200m thrown while the defaults are applied is swallowed, so construction still
      // finishes but the remaining defaults stay unset. When sbx200q.a() is true, the check is
      // marked done and the rtk argument is ignored without being stored.
      if (sbx200q.a())
      {
        this.rtk_pass = true;
        return;
      }
      // With an explicit rtk the check runs here, so any exception from sbx200b.a comes out of the
      // constructor. With a null rtk, rtk_pass stays false and the check waits for the first
      // operation method.
      if(rtk != null)
      {
        this.rtk = rtk;
        sbx200b.a(801, typeof(Sftpclient), rtk);
        this.rtk_pass = true;
        // sbx200e.a receives the key only after sbx200b.a has returned. rtk_pass is set before it
        // so the operation methods skip their own call.
        sbx200e.a(rtk);
        return;
      }
    }

    /// <summary>
    /// Disposes lob and clears it, then disposes obj. obj is not cleared, so later property or
    /// method calls still reach the disposed inner object, and a second Dispose calls obj.Dispose
    /// again.
    /// </summary>
    private void MyDispose() {
      if (lob != null)
      {
        lob.Dispose();
        lob = null;
      }
      if (obj != null) obj.Dispose();
    }




    /// <summary>
    /// Hidden from the property grid but serialized by content. Reading it can change rtk as a side
    /// effect.
    /// </summary>
    [Category("SFTPClient")]
    [Browsable(false)]
    [DefaultValue("")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [Description("Runtime license key (derived automatically from the development license).")]
    public string RuntimeLicense {
      // Returns the cached rtk when it is not empty. Otherwise it asks sbx200b.a for a value
      // through its ref overload, ignores any exception, stores the result in rtk, passes a
      // non-empty result to sbx200e.a and returns the result, or "" when it is null. An empty
      // result is cached but still fails the first test, so the next read asks again.
      get {
        if(rtk != null && rtk.Length > 0) return rtk;
        try
        {
          int ec = 0;
          rtk = sbx200b.a(801, typeof(Sftpclient), ref ec);
        }
        catch (System.Exception)
        {
        }

        if(!string.IsNullOrEmpty(rtk))
        {
          sbx200e.a(rtk);
        }

        if(rtk != null) return rtk;
        return "";
      }
      // "-" clears rtk and calls sbx200e.a with "". A null or empty value is ignored and keeps the
      // current key. Any other value replaces rtk and is passed to sbx200e.a. rtk_pass is left as
      // it is.
      set {
          if(value == "-")
          {
            this.rtk = null;
            sbx200e.a("");
            return;
          }
        if(value != null && value.Length > 0)
        {
          rtk = value;
          sbx200e.a(rtk);
        }
      }
    }


    /// <summary>
    /// With disposing false nothing is released; only Dispose() passes true, so a subclass override
    /// must call this base method to keep MyDispose running.
    /// </summary>
    protected virtual void Dispose(bool disposing){
      if (disposing){
        MyDispose();
      }
    }

    /// <summary>
    /// Runs the cleanup first and then tells the runtime not to finalize this instance.
    /// </summary>
    public void Dispose() {
      Dispose(true);
      GC.SuppressFinalize(this);
    }
  
    #region Event Declarations
        /// <summary>
        /// Each handler delegate backs exactly one event below, raised by the Fire method of the
        /// same name. OnError is also raised from the catch blocks of the other Fire methods.
        /// </summary>
        public delegate void OnSupercoreInterceptHandler(object sender, SftpclientSupercoreInterceptEventArgs e);
        public delegate void OnAuthAttemptHandler(object sender, SftpclientAuthAttemptEventArgs e);
        public delegate void OnAuthFailedHandler(object sender, SftpclientAuthFailedEventArgs e);
        public delegate void OnAuthSucceededHandler(object sender, SftpclientAuthSucceededEventArgs e);
        public delegate void OnBannerHandler(object sender, SftpclientBannerEventArgs e);
        public delegate void OnDisconnectHandler(object sender, SftpclientDisconnectEventArgs e);
        public delegate void OnErrorHandler(object sender, SftpclientErrorEventArgs e);
        public delegate void OnExternalSignHandler(object sender, SftpclientExternalSignEventArgs e);
        public delegate void OnFileOperationHandler(object sender, SftpclientFileOperationEventArgs e);
        public delegate void OnFileOperationResultHandler(object sender, SftpclientFileOperationResultEventArgs e);
        public delegate void OnKnownKeyReceivedHandler(object sender, SftpclientKnownKeyReceivedEventArgs e);
        public delegate void OnListEntryHandler(object sender, SftpclientListEntryEventArgs e);
        public delegate void OnNotificationHandler(object sender, SftpclientNotificationEventArgs e);
        public delegate void OnPasswordChangeRequestHandler(object sender, SftpclientPasswordChangeRequestEventArgs e);
        public delegate void OnPrivateKeyNeededHandler(object sender, SftpclientPrivateKeyNeededEventArgs e);
        public delegate void OnProgressHandler(object sender, SftpclientProgressEventArgs e);
        public delegate void OnUnknownKeyReceivedHandler(object sender, SftpclientUnknownKeyReceivedEventArgs e);

    /// <summary>
    /// The Fire methods build event args only when at least one handler is attached. With no
    /// handler the one-element arrays they receive keep the values the caller put in them.
    /// </summary>
    [Description("Allows to work with underlying SBB component.")]
    public event OnSupercoreInterceptHandler OnSupercoreIntercept;
    [Description("Fires when an authentication attempt is performed.")]
    public event OnAuthAttemptHandler OnAuthAttempt;
    [Description("Fires if an authentication attempt fails.")]
    public event OnAuthFailedHandler OnAuthFailed;
    [Description("Reports a successful authentication.")]
    public event OnAuthSucceededHandler OnAuthSucceeded;
    [Description("Reports the receipt of the Welcome message from the server.")]
    public event OnBannerHandler OnBanner;
    [Description("Reports SFTP connection closure.")]
    public event OnDisconnectHandler OnDisconnect;
    [Description("Information about errors during SFTP connection.")]
    public event OnErrorHandler OnError;
    [Description("Handles remote or external signing initiated by the SignExternal method or other source.")]
    public event OnExternalSignHandler OnExternalSign;
    [Description("Signifies the start of a file transfer operation.")]
    public event OnFileOperationHandler OnFileOperation;
    [Description("Signifies the completion of a file transfer operation.")]
    public event OnFileOperationResultHandler OnFileOperationResult;
    [Description("Signals that the server has introduced itself with a known key.")]
    public event OnKnownKeyReceivedHandler OnKnownKeyReceived;
    [Description("Reports a directory listing entry to the application.")]
    public event OnListEntryHandler OnListEntry;
    [Description("This event notifies the application about an underlying control flow event.")]
    public event OnNotificationHandler OnNotification;
    [Description("Signals that the server requests a password change.")]
    public event OnPasswordChangeRequestHandler OnPasswordChangeRequest;
    [Description("Asks the application for the client's private key.")]
    public event OnPrivateKeyNeededHandler OnPrivateKeyNeeded;
    [Description("Fires periodically during the data transfer.")]
    public event OnProgressHandler OnProgress;
    [Description("Signals that the server has introduced itself with an unknown key.")]
    public event OnUnknownKeyReceivedHandler OnUnknownKeyReceived;

        /// <summary>
        /// Reads come from obj.du() and writes go to h on the inner object's sbx200s view, so this
        /// class keeps no copy of the value.
        /// </summary>
        [Description("Gets or sets an object that can be used to synchronize access to this component.")]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object SyncRoot {
            get { return obj.du(); }
            set { ((sbx200s)obj).h(value); }
        }
        [EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void FireSupercoreIntercept(int opId, string id, object sbbObj) {
          // When no handler is attached nothing is allocated and the method returns at once.
          if (OnSupercoreIntercept != null) {
            SftpclientSupercoreInterceptEventArgs e = new SftpclientSupercoreInterceptEventArgs();
            // Charset is read from the no-argument l() at raise time. That is a different overload
            // from the l(string) that sets TrustedKeysFile.
            e.Charset = obj.l();

            e._opId = opId;
            e._id = id;
            e._obj = sbbObj;
            
            // A handler exception is caught and wrapped in an sbx200m with code -1 and a message
            // naming the event. It is reported through OnError when a handler is attached and then
            // handed to the inner object through ((sbx200s)obj).a.
            try { OnSupercoreIntercept(this, e); }
            catch (Exception ex) {
              // Every Fire method uses -1 as the code for a handler failure. OnError receives that
              // code through _ex2.a() and the message through _ex2.b().
              sbx200m _ex2 = new sbx200m(ex, -1, "An unhandled error occurred in the SupercoreIntercept event handler: " + ex.Message);
              if (OnError != null) {
                  SftpclientErrorEventArgs e1 = new SftpclientErrorEventArgs();
                  e1._ErrorCode = _ex2.a();
                  e1._Description = _ex2.b();
                  // If the Error handler throws here, that exception is not caught by this block
                  // and leaves the method before the sbx200s call.
                  OnError(this, e1);
              }
              ((sbx200s)obj).a(_ex2);
            }
          }
        }

        [EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void FireAuthAttempt(int authType) {
          if (OnAuthAttempt != null) {
            SftpclientAuthAttemptEventArgs e = new SftpclientAuthAttemptEventArgs();
            e.Charset = obj.l();

            e._AuthType = authType;
            
            try { OnAuthAttempt(this, e); }
            catch (Exception ex) {
              sbx200m _ex2 = new sbx200m(ex, -1, "An unhandled error occurred in the AuthAttempt event handler: " + ex.Message);
              if (OnError != null) {
                  SftpclientErrorEventArgs e1 = new SftpclientErrorEventArgs();
                  e1._ErrorCode = _ex2.a();
                  e1._Description = _ex2.b();
                  OnError(this, e1);
              }
              ((sbx200s)obj).a(_ex2);
            }
          }
        }

        [EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void FireAuthFailed(int authType) {
          if (OnAuthFailed != null) {
            SftpclientAuthFailedEventArgs e = new SftpclientAuthFailedEventArgs();
            e.Charset = obj.l();

            e._AuthType = authType;
            
            try { OnAuthFailed(this, e); }
            catch (Exception ex) {
              sbx200m _ex2 = new sbx200m(ex, -1, "An unhandled error occurred in the AuthFailed event handler: " + ex.Message);
              if (OnError != null) {
                  SftpclientErrorEventArgs e1 = new SftpclientErrorEventArgs();
                  e1._ErrorCode = _ex2.a();
                  e1._Description = _ex2.b();
                  OnError(this, e1);
              }
              ((sbx200s)obj).a(_ex2);
            }
          }
        }

        [EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void FireAuthSucceeded() {
          if (OnAuthSucceeded != null) {
            SftpclientAuthSucceededEventArgs e = new SftpclientAuthSucceededEventArgs();
            e.Charset = obj.l();

            
            try { OnAuthSucceeded(this, e); }
            catch (Exception ex) {
              sbx200m _ex2 = new sbx200m(ex, -1, "An unhandled error occurred in the AuthSucceeded event handler: " + ex.Message);
              if (OnError != null) {
                  SftpclientErrorEventArgs e1 = new SftpclientErrorEventArgs();
                  e1._ErrorCode = _ex2.a();
                  e1._Description = _ex2.b();
                  OnError(this, e1);
              }
              ((sbx200s)obj).a(_ex2);
            }
          }
        }

        [EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void FireBanner(byte[] text, byte[] language) {
          if (OnBanner != null) {
            SftpclientBannerEventArgs e = new SftpclientBannerEventArgs();
            e.Charset = obj.l();

            e._Text = text;
            e._Language = language;
            
            try { OnBanner(this, e); }
            catch (Exception ex) {
              sbx200m _ex2 = new sbx200m(ex, -1, "An unhandled error occurred in the Banner event handler: " + ex.Message);
              if (OnError != null) {
                  SftpclientErrorEventArgs e1 = new SftpclientErrorEventArgs();
                  e1._ErrorCode = _ex2.a();
                  e1._Description = _ex2.b();
                  OnError(this, e1);
              }
              ((sbx200s)obj).a(_ex2);
            }
          }
        }

        [EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void FireDisconnect(int closeReason) {
          if (OnDisconnect != null) {
            SftpclientDisconnectEventArgs e = new SftpclientDisconnectEventArgs();
            e.Charset = obj.l();

            e._CloseReason = closeReason;
            
            try { OnDisconnect(this, e); }
            catch (Exception ex) {
              sbx200m _ex2 = new sbx200m(ex, -1, "An unhandled error occurred in the Disconnect event handler: " + ex.Message);
              if (OnError != null) {
                  SftpclientErrorEventArgs e1 = new SftpclientErrorEventArgs();
                  e1._ErrorCode = _ex2.a();
                  e1._Description = _ex2.b();
                  OnError(this, e1);
              }
              ((sbx200s)obj).a(_ex2);
            }
          }
        }

    [EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public void FireError(int errorCode, string description) {
      if (OnError != null) {
        SftpclientErrorEventArgs e = new SftpclientErrorEventArgs();
        e.Charset = obj.l();

        e._ErrorCode = errorCode;
        e._Description = description;
        try { OnError(this, e); }
        catch (Exception ex) {
          sbx200m _ex = new sbx200m(ex, -1, "An unhandled error occurred in the Error event handler: " + ex.Message);
          ((sbx200s)obj).a(_ex);
        }
      }
    }
        [EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void FireExternalSign(string operationId, string hashAlgorithm, string pars, string data, string[] signedData) {
          if (OnExternalSign != null) {
            SftpclientExternalSignEventArgs e = new SftpclientExternalSignEventArgs();
            e.Charset = obj.l();

            e._OperationId = operationId;
            e._HashAlgorithm = hashAlgorithm;
            e._Pars = pars;
            e._Data = data;
            e._SignedData = signedData[0];
            
            try { OnExternalSign(this, e); }
            catch (Exception ex) {
              sbx200m _ex2 = new sbx200m(ex, -1, "An unhandled error occurred in the ExternalSign event handler: " + ex.Message);
              if (OnError != null) {
                  SftpclientErrorEventArgs e1 = new SftpclientErrorEventArgs();
                  e1._ErrorCode = _ex2.a();
                  e1._Description = _ex2.b();
                  OnError(this, e1);
              }
              ((sbx200s)obj).a(_ex2);
            }

            // The write-back comes after the catch, so a value the handler set before throwing is
            // still returned, provided the sbx200s call in the catch returns normally.
            signedData[0] = e._SignedData;
          }
        }

        [EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void FireFileOperation(int operation, string remotePath, string localPath, bool[] skip, bool[] cancel) {
          if (OnFileOperation != null) {
            SftpclientFileOperationEventArgs e = new SftpclientFileOperationEventArgs();
            e.Charset = obj.l();

            e._Operation = operation;
            e._RemotePath = remotePath;
            e._LocalPath = localPath;
            e._Skip = skip[0];
            e._Cancel = cancel[0];
            
            try { OnFileOperation(this, e); }
            catch (Exception ex) {
              sbx200m _ex2 = new sbx200m(ex, -1, "An unhandled error occurred in the FileOperation event handler: " + ex.Message);
              if (OnError != null) {
                  SftpclientErrorEventArgs e1 = new SftpclientErrorEventArgs();
                  e1._ErrorCode = _ex2.a();
                  e1._Description = _ex2.b();
                  OnError(this, e1);
              }
              ((sbx200s)obj).a(_ex2);
            }

            // Both flags are copied back, so a handler that sets only Skip still returns the
            // caller's original Cancel value unchanged.
            skip[0] = e._Skip;
            cancel[0] = e._Cancel;
          }
        }

        [EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void FireFileOperationResult(int operation, string remotePath, string localPath, int errorCode, string comment, bool[] cancel) {
          if (OnFileOperationResult != null) {
            SftpclientFileOperationResultEventArgs e = new SftpclientFileOperationResultEventArgs();
            e.Charset = obj.l();

            e._Operation = operation;
            e._RemotePath = remotePath;
            e._LocalPath = localPath;
            e._ErrorCode = errorCode;
            e._Comment = comment;
            e._Cancel = cancel[0];
            
            try { OnFileOperationResult(this, e); }
            catch (Exception ex) {
              sbx200m _ex2 = new sbx200m(ex, -1, "An unhandled error occurred in the FileOperationResult event handler: " + ex.Message);
              if (OnError != null) {
                  SftpclientErrorEventArgs e1 = new SftpclientErrorEventArgs();
                  e1._ErrorCode = _ex2.a();
                  e1._Description = _ex2.b();
                  OnError(this, e1);
              }
              ((sbx200s)obj).a(_ex2);
            }

            cancel[0] = e._Cancel;
          }
        }

        [EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void FireKnownKeyReceived(string algorithm, int bits, string fingerprintSHA256) {
          if (OnKnownKeyReceived != null) {
            SftpclientKnownKeyReceivedEventArgs e = new SftpclientKnownKeyReceivedEventArgs();
            e.Charset = obj.l();

            e._Algorithm = algorithm;
            e._Bits = bits;
            e._FingerprintSHA256 = fingerprintSHA256;
            
            try { OnKnownKeyReceived(this, e); }
            catch (Exception ex) {
              sbx200m _ex2 = new sbx200m(ex, -1, "An unhandled error occurred in the KnownKeyReceived event handler: " + ex.Message);
              if (OnError != null) {
                  SftpclientErrorEventArgs e1 = new SftpclientErrorEventArgs();
                  e1._ErrorCode = _ex2.a();
                  e1._Description = _ex2.b();
                  OnError(this, e1);
              }
              ((sbx200s)obj).a(_ex2);
            }
          }
        }

        [EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void FireListEntry(string filename) {
          if (OnListEntry != null) {
            SftpclientListEntryEventArgs e = new SftpclientListEntryEventArgs();
            e.Charset = obj.l();

            e._Filename = filename;
            
            try { OnListEntry(this, e); }
            catch (Exception ex) {
              sbx200m _ex2 = new sbx200m(ex, -1, "An unhandled error occurred in the ListEntry event handler: " + ex.Message);
              if (OnError != null) {
                  SftpclientErrorEventArgs e1 = new SftpclientErrorEventArgs();
                  e1._ErrorCode = _ex2.a();
                  e1._Description = _ex2.b();
                  OnError(this, e1);
              }
              ((sbx200s)obj).a(_ex2);
            }
          }
        }

        [EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void FireNotification(string eventID, string eventParam) {
          if (OnNotification != null) {
            SftpclientNotificationEventArgs e = new SftpclientNotificationEventArgs();
            e.Charset = obj.l();

            e._EventID = eventID;
            e._EventParam = eventParam;
            
            try { OnNotification(this, e); }
            catch (Exception ex) {
              sbx200m _ex2 = new sbx200m(ex, -1, "An unhandled error occurred in the Notification event handler: " + ex.Message);
              if (OnError != null) {
                  SftpclientErrorEventArgs e1 = new SftpclientErrorEventArgs();
                  e1._ErrorCode = _ex2.a();
                  e1._Description = _ex2.b();
                  OnError(this, e1);
              }
              ((sbx200s)obj).a(_ex2);
            }
          }
        }

        [EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void FirePasswordChangeRequest(string prompt, string[] newPassword, bool[] cancel) {
          if (OnPasswordChangeRequest != null) {
            SftpclientPasswordChangeRequestEventArgs e = new SftpclientPasswordChangeRequestEventArgs();
            e.Charset = obj.l();

            e._Prompt = prompt;
            e._NewPassword = newPassword[0];
            e._Cancel = cancel[0];
            
            try { OnPasswordChangeRequest(this, e); }
            catch (Exception ex) {
              sbx200m _ex2 = new sbx200m(ex, -1, "An unhandled error occurred in the PasswordChangeRequest event handler: " + ex.Message);
              if (OnError != null) {
                  SftpclientErrorEventArgs e1 = new SftpclientErrorEventArgs();
                  e1._ErrorCode = _ex2.a();
                  e1._Description = _ex2.b();
                  OnError(this, e1);
              }
              ((sbx200s)obj).a(_ex2);
            }

            newPassword[0] = e._NewPassword;
            cancel[0] = e._Cancel;
          }
        }

        [EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void FirePrivateKeyNeeded(bool[] skip) {
          if (OnPrivateKeyNeeded != null) {
            SftpclientPrivateKeyNeededEventArgs e = new SftpclientPrivateKeyNeededEventArgs();
            e.Charset = obj.l();

            e._Skip = skip[0];
            
            try { OnPrivateKeyNeeded(this, e); }
            catch (Exception ex) {
              sbx200m _ex2 = new sbx200m(ex, -1, "An unhandled error occurred in the PrivateKeyNeeded event handler: " + ex.Message);
              if (OnError != null) {
                  SftpclientErrorEventArgs e1 = new SftpclientErrorEventArgs();
                  e1._ErrorCode = _ex2.a();
                  e1._Description = _ex2.b();
                  OnError(this, e1);
              }
              ((sbx200s)obj).a(_ex2);
            }

            skip[0] = e._Skip;
          }
        }

        [EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void FireProgress(long total, long current, bool[] cancel) {
          if (OnProgress != null) {
            SftpclientProgressEventArgs e = new SftpclientProgressEventArgs();
            e.Charset = obj.l();

            e._Total = total;
            e._Current = current;
            e._Cancel = cancel[0];
            
            try { OnProgress(this, e); }
            catch (Exception ex) {
              sbx200m _ex2 = new sbx200m(ex, -1, "An unhandled error occurred in the Progress event handler: " + ex.Message);
              if (OnError != null) {
                  SftpclientErrorEventArgs e1 = new SftpclientErrorEventArgs();
                  e1._ErrorCode = _ex2.a();
                  e1._Description = _ex2.b();
                  OnError(this, e1);
              }
              ((sbx200s)obj).a(_ex2);
            }

            cancel[0] = e._Cancel;
          }
        }

        [EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void FireUnknownKeyReceived(string algorithm, int bits, string fingerprintSHA256, int[] action) {
          if (OnUnknownKeyReceived != null) {
            SftpclientUnknownKeyReceivedEventArgs e = new SftpclientUnknownKeyReceivedEventArgs();
            e.Charset = obj.l();

            e._Algorithm = algorithm;
            e._Bits = bits;
            e._FingerprintSHA256 = fingerprintSHA256;
            e._Action = action[0];
            
            try { OnUnknownKeyReceived(this, e); }
            catch (Exception ex) {
              sbx200m _ex2 = new sbx200m(ex, -1, "An unhandled error occurred in the UnknownKeyReceived event handler: " + ex.Message);
              if (OnError != null) {
                  SftpclientErrorEventArgs e1 = new SftpclientErrorEventArgs();
                  e1._ErrorCode = _ex2.a();
                  e1._Description = _ex2.b();
                  OnError(this, e1);
              }
              ((sbx200s)obj).a(_ex2);
            }

            action[0] = e._Action;
          }
        }

    #endregion



    [Category("SFTPClient")]
    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [ReadOnly(true)]
    [Description("Contains the secure connection info.")]
    public SSHInfo ConnectionInfo {
      // Each read wraps the inner sbx200et in a new SSHInfo, so two reads give distinct wrapper
      // objects over what the inner object returns; a null inner value gives null.
      get {
        try {
          sbx200et retVal = obj.o();
          return retVal != null ? new SSHInfo(retVal) : null;
        } catch (sbx200m _ex) {
          // Library errors are rethrown as ZalreNoSftpclientException; other exception
          // types pass through unchanged.
          throw new ZalreNoSftpclientException(_ex);
        }
      }
    }
    /// <summary>
    /// Designers find ShouldSerialize methods by the property name. Returning false keeps
    /// ConnectionInfo out of generated code despite its Content serialization attribute.
    /// </summary>
    [EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    private bool ShouldSerializeConnectionInfo() {
      return false;
    }

    [Category("SFTPClient")]
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [ReadOnly(true)]
    [Description("Contains the current entry returned by ListDir .")]
    public SFTPListEntry CurrentListEntry {
      // Wraps obj.ab() in a new SFTPListEntry on each read. The no-argument ab is not the
      // ab(string) that GetFileSize calls.
      get {
        try {
          sbx200eu retVal = obj.ab();
          return retVal != null ? new SFTPListEntry(retVal) : null;
        } catch (sbx200m _ex) {
          throw new ZalreNoSftpclientException(_ex);
        }
      }
    }
    /// <summary>
    /// Always false, so the designer never writes CurrentListEntry.
    /// </summary>
    [EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    private bool ShouldSerializeCurrentListEntry() {
      return false;
    }

    [Category("SFTPClient")]
    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [ReadOnly(true)]
    [Description("Provides access to external signing and DC parameters.")]
    public ExternalCrypto ExternalCrypto {
      // Wraps obj.bn(). This no-argument bn is separate from the bn(string) that Config forwards
      // to.
      get {
        try {
          sbx200aa retVal = obj.bn();
          return retVal != null ? new ExternalCrypto(retVal) : null;
        } catch (sbx200m _ex) {
          throw new ZalreNoSftpclientException(_ex);
        }
      }
    }
    /// <summary>
    /// The property stays visible in the grid, but this returns false so nothing is serialized for
    /// it.
    /// </summary>
    [EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    private bool ShouldSerializeExternalCrypto() {
      return false;
    }

    [Category("SFTPClient")]
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Description("Contains the client's SSH key.")]
    public SSHKey Key {
      // Reads obj.e() and wraps the result in a new SSHKey, or returns null when the inner key is
      // null.
      get {
        try {
          sbx200ev retVal = obj.e();
          return retVal != null ? new SSHKey(retVal) : null;
        } catch (sbx200m _ex) {
          throw new ZalreNoSftpclientException(_ex);
        }
      }
      // A non-null SSHKey is unwrapped to its inner object before it is stored, and null is passed
      // on as null to clear the key.
      set {
        try {
          obj.a(value != null ? ((SSHKey)value).Unwrap() : null);
        } catch (sbx200m _ex) {
          throw new ZalreNoSftpclientException(_ex);
        }
      }
    }
    /// <summary>
    /// Serializes only when a key is present. This calls the getter, so an inner failure reaches
    /// the designer as ZalreNoSftpclientException.
    /// </summary>
    [EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    private bool ShouldSerializeKey() { 
      return Key != null;
    }

    [Category("SFTPClient")]
    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [ReadOnly(true)]
    [Description("The proxy server settings.")]
    public ProxySettings Proxy {
      // Wraps obj.i() in a new ProxySettings on each read. The grid edits the wrapper's members,
      // because the property itself is read-only.
      get {
        try {
          sbx200ad retVal = obj.i();
          return retVal != null ? new ProxySettings(retVal) : null;
        } catch (sbx200m _ex) {
          throw new ZalreNoSftpclientException(_ex);
        }
      }
    }
    [EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    private bool ShouldSerializeProxy() {
      return false;
    }

    /// <summary>
    /// Wraps obj.g(), the no-argument overload and not the g(int) that sets AuthAttempts. The value
    /// is null when the inner object has no server key.
    /// </summary>
    [Category("SFTPClient")]
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [ReadOnly(true)]
    [Description("Returns the server's public key.")]
    public SSHKey ServerKey {
      get {
        try {
          sbx200ev retVal = obj.g();
          return retVal != null ? new SSHKey(retVal) : null;
        } catch (sbx200m _ex) {
          throw new ZalreNoSftpclientException(_ex);
        }
      }
    }
    [EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    private bool ShouldSerializeServerKey() {
      return false;
    }

    /// <summary>
    /// Wraps obj.m() in a new SocketSettings each time. ShouldSerializeSocketSettings below keeps
    /// it out of designer output.
    /// </summary>
    [Category("SFTPClient")]
    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [ReadOnly(true)]
    [Description("Manages network connection settings.")]
    public SocketSettings SocketSettings {
      get {
        try {
          sbx200ae retVal = obj.m();
          return retVal != null ? new SocketSettings(retVal) : null;
        } catch (sbx200m _ex) {
          throw new ZalreNoSftpclientException(_ex);
        }
      }
    }
    [EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    private bool ShouldSerializeSocketSettings() {
      return false;
    }

    /// <summary>
    /// Wraps obj.n() in a new SSHSettings. The wrapper is recreated on every read, the same as for
    /// the other settings objects.
    /// </summary>
    [Category("SFTPClient")]
    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [ReadOnly(true)]
    [Description("The SSH connection settings.")]
    public SSHSettings SSHSettings {
      get {
        try {
          sbx200ew retVal = obj.n();
          return retVal != null ? new SSHSettings(retVal) : null;
        } catch (sbx200m _ex) {
          throw new ZalreNoSftpclientException(_ex);
        }
      }
    }
    [EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    private bool ShouldSerializeSSHSettings() {
      return false;
    }

    /// <summary>
    /// Reads obj.x() and writes obj.g(value), the same setter the constructor uses for the default
    /// of 1. This class does no range check, so any int goes to the inner object.
    /// </summary>
    [Category("SFTPClient")]
    [Browsable(true)]
    [DefaultValue(1)]
    [Description("Specifies the number of SSH authentication attempts.")]
    public int AuthAttempts {
      get {
        try {
          return obj.x();
        } catch (sbx200m _ex) {
          throw new ZalreNoSftpclientException(_ex);
        }
      }
      set {
        try {
          obj.g(value);
        } catch (sbx200m _ex) {
          throw new ZalreNoSftpclientException(_ex);
        }
      }
    }

    /// <summary>
    /// Reads obj.r() and writes through the bool overload of a, which the constructor also uses for
    /// the default of true.
    /// </summary>
    [Category("SFTPClient")]
    [Browsable(true)]
    [DefaultValue(true)]
    [Description("Specifies whether to adjust the send and receive buffer sizes automatically.")]
    public bool AutoAdjustTransferBlock {
      get {
        try {
          return obj.r();
        } catch (sbx200m _ex) {
          throw new ZalreNoSftpclientException(_ex);
        }
      }
      set {
        try {
          obj.a(value);
        } catch (sbx200m _ex) {
          throw new ZalreNoSftpclientException(_ex);
        }
      }
    }

    /// <summary>
    /// Read-only view of obj.ad(). The no-argument ad is not the ad(string) that ExecuteSSHCommand
    /// calls.
    /// </summary>
    [Category("SFTPClient")]
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [ReadOnly(true)]
    [DefaultValue(false)]
    [Description("Indicates if the client is connected to the SFTP server.")]
    public bool Connected {
      get {
        try {
          return obj.ad();
        } catch (sbx200m _ex) {
          throw new ZalreNoSftpclientException(_ex);
        }
      }
    }

    /// <summary>
    /// Reads obj.u() and writes obj.f(value). The default is 65536 bytes, compared with 32256 for
    /// UploadBlockSize.
    /// </summary>
    [Category("SFTPClient")]
    [Browsable(true)]
    [DefaultValue(65536)]
    [Description("The download block size in bytes.")]
    public int DownloadBlockSize {
      get {
        try {
          return obj.u();
        } catch (sbx200m _ex) {
          throw new ZalreNoSftpclientException(_ex);
        }
      }
      set {
        try {
          obj.f(value);
        } catch (sbx200m _ex) {
          throw new ZalreNoSftpclientException(_ex);
        }
      }
    }

    /// <summary>
    /// Uses the bool overload of b. Passing an int to obj.b would set MaxSFTPVersion instead.
    /// </summary>
    [Category("SFTPClient")]
    [Browsable(true)]
    [DefaultValue(false)]
    [Description("Enforces compression for the SSH layer.")]
    public bool ForceCompression {
      get {
        try {
          return obj.v();
        } catch (sbx200m _ex) {
          throw new ZalreNoSftpclientException(_ex);
        }
      }
      set {
        try {
          obj.b(value);
        } catch (sbx200m _ex) {
          throw new ZalreNoSftpclientException(_ex);
        }
      }
    }

    /// <summary>
    /// Writes through the int overload of b. Nothing here compares it with MinSFTPVersion, so the
    /// two limits reach the inner object independently.
    /// </summary>
    [Category("SFTPClient")]
    [Browsable(true)]
    [DefaultValue(6)]
    [Description("Higher SFTP version to support.")]
    public int MaxSFTPVersion {
      get {
        try {
          return obj.q();
        } catch (sbx200m _ex) {
          throw new ZalreNoSftpclientException(_ex);
        }
      }
      set {
        try {
          obj.b(value);
        } catch (sbx200m _ex) {
          throw new ZalreNoSftpclientException(_ex);
        }
      }
    }

    /// <summary>
    /// Writes through the int overload of a, with a default of 0. As with MaxSFTPVersion, no
    /// ordering between the two limits is enforced in this class.
    /// </summary>
    [Category("SFTPClient")]
    [Browsable(true)]
    [DefaultValue(0)]
    [Description("Lower SFTP version to support.")]
    public int MinSFTPVersion {
      get {
        try {
          return obj.p();
        } catch (sbx200m _ex) {
          throw new ZalreNoSftpclientException(_ex);
        }
      }
      set {
        try {
          obj.a(value);
        } catch (sbx200m _ex) {
          throw new ZalreNoSftpclientException(_ex);
        }
      }
    }

    /// <summary>
    /// Reads obj.d() and writes obj.k(value). The no-argument d returns the password, while d(int)
    /// sets UploadBlockSize.
    /// </summary>
    [Category("SFTPClient")]
    [Browsable(true)]
    [DefaultValue("")]
    [Description("Specifies user's authentication password.")]
    public string Password {
      get {
        try {
          return obj.d();
        } catch (sbx200m _ex) {
          throw new ZalreNoSftpclientException(_ex);
        }
      }
      set {
        try {
          obj.k(value);
        } catch (sbx200m _ex) {
          throw new ZalreNoSftpclientException(_ex);
        }
      }
    }

    /// <summary>
    /// Reads obj.s() and writes through the int overload of c. The default is 32 requests.
    /// </summary>
    [Category("SFTPClient")]
    [Browsable(true)]
    [DefaultValue(32)]
    [Description("The number of parallelized transfer requests.")]
    public int PipelineLength {
      get {
        try {
          return obj.s();
        } catch (sbx200m _ex) {
          throw new ZalreNoSftpclientException(_ex);
        }
      }
      set {
        try {
          obj.c(value);
        } catch (sbx200m _ex) {
          throw new ZalreNoSftpclientException(_ex);
        }
      }
    }

    /// <summary>
    /// Reads obj.ag() and writes obj.l(value), the string overload that the constructor sets to "".
    /// </summary>
    [Category("SFTPClient")]
    [Browsable(true)]
    [DefaultValue("")]
    [Description("A file containing the keys of authorized servers.")]
    public string TrustedKeysFile {
      get {
        try {
          return obj.ag();
        } catch (sbx200m _ex) {
          throw new ZalreNoSftpclientException(_ex);
        }
      }
      set {
        try {
          obj.l(value);
        } catch (sbx200m _ex) {
          throw new ZalreNoSftpclientException(_ex);
        }
      }
    }

    /// <summary>
    /// Reads obj.t() and writes obj.d(value). The constructor applies the default of 32256 through
    /// the same setter.
    /// </summary>
    [Category("SFTPClient")]
    [Browsable(true)]
    [DefaultValue(32256)]
    [Description("The upload block size in bytes.")]
    public int UploadBlockSize {
      get {
        try {
          return obj.t();
        } catch (sbx200m _ex) {
          throw new ZalreNoSftpclientException(_ex);
        }
      }
      set {
        try {
          obj.d(value);
        } catch (sbx200m _ex) {
          throw new ZalreNoSftpclientException(_ex);
        }
      }
    }

    /// <summary>
    /// Reads obj.c() and writes obj.j(value). Both are plain string pass-throughs with no checks
    /// here.
    /// </summary>
    [Category("SFTPClient")]
    [Browsable(true)]
    [DefaultValue("")]
    [Description("The client's username to authenticate to the server.")]
    public string Username {
      get {
        try {
          return obj.c();
        } catch (sbx200m _ex) {
          throw new ZalreNoSftpclientException(_ex);
        }
      }
      set {
        try {
          obj.j(value);
        } catch (sbx200m _ex) {
          throw new ZalreNoSftpclientException(_ex);
        }
      }
    }

    /// <summary>
    /// Uses the bool overload of c, so the constructor's c(false) sets this and its c(32) sets
    /// PipelineLength.
    /// </summary>
    [Category("SFTPClient")]
    [Browsable(true)]
    [DefaultValue(false)]
    [Description("Enables UTF8 for all string content.")]
    public bool UseUTF8 {
      get {
        try {
          return obj.w();
        } catch (sbx200m _ex) {
          throw new ZalreNoSftpclientException(_ex);
        }
      }
      set {
        try {
          obj.c(value);
        } catch (sbx200m _ex) {
          throw new ZalreNoSftpclientException(_ex);
        }
      }
    }

    /// <summary>
    /// Read-only result of obj.aa(). The DefaultValue of 0 marks the value before any version has
    /// been negotiated.
    /// </summary>
    [Category("SFTPClient")]
    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [ReadOnly(true)]
    [DefaultValue(0)]
    [Description("The SFTP version negotiated.")]
    public int Version {
      get {
        try {
          return obj.aa();
        } catch (sbx200m _ex) {
          throw new ZalreNoSftpclientException(_ex);
        }
      }
    }

    /// <summary>
    /// Returns the inner object's absolute form of remotePath from y(remotePath).
    /// </summary>
    public string AbsolutePath(string remotePath) {
    // First-call gate: if neither the constructor nor an earlier method has run the check,
    // sbx200b.a gets the current rtk, which is null when no key was ever set. If it throws,
    // rtk_pass stays false and the next method call tries again. Every operation method below
    // repeats this block.
    if(!rtk_pass) {
      sbx200b.a(801, typeof(Sftpclient), this.rtk);
      rtk_pass = true;
    }
      try {
        return obj.y(remotePath);
      } catch (sbx200m _ex) {
        throw new ZalreNoSftpclientException(_ex);
      }
    }

    /// <summary>
    /// Forwards to v(string), which is not the no-argument v() read by ForceCompression.
    /// </summary>
    public void ChangeDir(string remoteDir) {
    if(!rtk_pass) {
      sbx200b.a(801, typeof(Sftpclient), this.rtk);
      rtk_pass = true;
    }
      try {
        obj.v(remoteDir);
      } catch (sbx200m _ex) {
        throw new ZalreNoSftpclientException(_ex);
      }
    }

    /// <summary>
    /// Case-sensitive match: only the exact string "NodeID" is answered locally by sbx200c.a(), and
    /// any other string goes to obj.bn.
    /// </summary>
    public string Config(string configurationString) {
    if(!rtk_pass) {
      sbx200b.a(801, typeof(Sftpclient), this.rtk);
      rtk_pass = true;
    }
      // This branch sits outside the try, so an exception from sbx200c.a reaches the caller
      // unwrapped.
      if (configurationString == "NodeID") {
        return sbx200c.a();
      }
      try {
        return obj.bn(configurationString);
      } catch (sbx200m _ex) {
        throw new ZalreNoSftpclientException(_ex);
      }
    }

    /// <summary>
    /// Passes address and port straight to the inner object. Defaults such as SSHSettings and Proxy
    /// should be set before this call, since this method reads none of them.
    /// </summary>
    public void Connect(string address, int port) {
    if(!rtk_pass) {
      sbx200b.a(801, typeof(Sftpclient), this.rtk);
      rtk_pass = true;
    }
      try {
        obj.a(address, port);
      } catch (sbx200m _ex) {
        throw new ZalreNoSftpclientException(_ex);
      }
    }

    /// <summary>
    /// hardLink picks between a hard and a symbolic link inside the inner object's three-argument a
    /// overload.
    /// </summary>
    public void CreateLink(string linkPath, string targetPath, bool hardLink) {
    if(!rtk_pass) {
      sbx200b.a(801, typeof(Sftpclient), this.rtk);
      rtk_pass = true;
    }
      try {
        obj.a(linkPath, targetPath, hardLink);
      } catch (sbx200m _ex) {
        throw new ZalreNoSftpclientException(_ex);
      }
    }

    /// <summary>
    /// Forwards to x(string), which is not the no-argument x() behind AuthAttempts.
    /// </summary>
    public void DeleteDir(string remoteDir) {
    if(!rtk_pass) {
      sbx200b.a(801, typeof(Sftpclient), this.rtk);
      rtk_pass = true;
    }
      try {
        obj.x(remoteDir);
      } catch (sbx200m _ex) {
        throw new ZalreNoSftpclientException(_ex);
      }
    }

    /// <summary>
    /// Deletes a single remote file through w(string); the bulk variant with a mask is DeleteFiles.
    /// </summary>
    public void DeleteFile(string remoteFile) {
    if(!rtk_pass) {
      sbx200b.a(801, typeof(Sftpclient), this.rtk);
      rtk_pass = true;
    }
      try {
        obj.w(remoteFile);
      } catch (sbx200m _ex) {
        throw new ZalreNoSftpclientException(_ex);
      }
    }

    /// <summary>
    /// mask, caseSensitive and recursive go unchanged to the four-argument a overload. This class
    /// does no pattern matching of its own.
    /// </summary>
    public void DeleteFiles(string remotePath, string mask, bool caseSensitive, bool recursive) {
    if(!rtk_pass) {
      sbx200b.a(801, typeof(Sftpclient), this.rtk);
      rtk_pass = true;
    }
      try {
        obj.a(remotePath, mask, caseSensitive, recursive);
      } catch (sbx200m _ex) {
        throw new ZalreNoSftpclientException(_ex);
      }
    }

    /// <summary>
    /// Returns the inner object's answer from z(remoteDir). An sbx200m is rethrown, not turned into
    /// false.
    /// </summary>
    public bool DirExists(string remoteDir) {
    if(!rtk_pass) {
      sbx200b.a(801, typeof(Sftpclient), this.rtk);
      rtk_pass = true;
    }
      try {
        return obj.z(remoteDir);
      } catch (sbx200m _ex) {
        throw new ZalreNoSftpclientException(_ex);
      }
    }

    /// <summary>
    /// Passes the same gate as every other operation, so even a disconnect can trigger the
    /// first-call check.
    /// </summary>
    public void Disconnect() {
    if(!rtk_pass) {
      sbx200b.a(801, typeof(Sftpclient), this.rtk);
      rtk_pass = true;
    }
      try {
        obj.cd();
      } catch (sbx200m _ex) {
        throw new ZalreNoSftpclientException(_ex);
      }
    }

    /// <summary>
    /// Returns the whole remote file as the byte array produced by u(remoteFile).
    /// </summary>
    public byte[] DownloadBytes(string remoteFile) {
    if(!rtk_pass) {
      sbx200b.a(801, typeof(Sftpclient), this.rtk);
      rtk_pass = true;
    }
      try {
        return obj.u(remoteFile);
      } catch (sbx200m _ex) {
        throw new ZalreNoSftpclientException(_ex);
      }
    }

    /// <summary>
    /// Uses the two-string c overload, with the remote path first and the local path second.
    /// </summary>
    public void DownloadFile(string remoteFile, string localFile) {
    if(!rtk_pass) {
      sbx200b.a(801, typeof(Sftpclient), this.rtk);
      rtk_pass = true;
    }
      try {
        obj.c(remoteFile, localFile);
      } catch (sbx200m _ex) {
        throw new ZalreNoSftpclientException(_ex);
      }
    }

    /// <summary>
    /// Forwards to d(string, string), which is not the d(int) behind UploadBlockSize.
    /// </summary>
    public void DownloadFiles(string remotePath, string localDir) {
    if(!rtk_pass) {
      sbx200b.a(801, typeof(Sftpclient), this.rtk);
      rtk_pass = true;
    }
      try {
        obj.d(remotePath, localDir);
      } catch (sbx200m _ex) {
        throw new ZalreNoSftpclientException(_ex);
      }
    }

    /// <summary>
    /// Argument order selects the overload: a(string, Stream) downloads here, while UploadStream
    /// calls a(Stream, string).
    /// </summary>
    public void DownloadStream(string remoteFile, Stream localStream) {
    if(!rtk_pass) {
      sbx200b.a(801, typeof(Sftpclient), this.rtk);
      rtk_pass = true;
    }
      try {
        obj.a(remoteFile, localStream);
      } catch (sbx200m _ex) {
        throw new ZalreNoSftpclientException(_ex);
      }
    }

    /// <summary>
    /// Returns the command's output bytes as produced by ad(command).
    /// </summary>
    public byte[] ExecuteSSHCommand(string command) {
    if(!rtk_pass) {
      sbx200b.a(801, typeof(Sftpclient), this.rtk);
      rtk_pass = true;
    }
      try {
        return obj.ad(command);
      } catch (sbx200m _ex) {
        throw new ZalreNoSftpclientException(_ex);
      }
    }

    /// <summary>
    /// Sends dataBuffer with the extension name through a(string, byte[]) and returns the inner
    /// object's reply bytes.
    /// </summary>
    public byte[] ExtensionCmd(string extension, byte[] dataBuffer) {
    if(!rtk_pass) {
      sbx200b.a(801, typeof(Sftpclient), this.rtk);
      rtk_pass = true;
    }
      try {
        return obj.a(extension, dataBuffer);
      } catch (sbx200m _ex) {
        throw new ZalreNoSftpclientException(_ex);
      }
    }

    /// <summary>
    /// Returns aa(remoteFile). The no-argument aa is the Version getter.
    /// </summary>
    public bool FileExists(string remoteFile) {
    if(!rtk_pass) {
      sbx200b.a(801, typeof(Sftpclient), this.rtk);
      rtk_pass = true;
    }
      try {
        return obj.aa(remoteFile);
      } catch (sbx200m _ex) {
        throw new ZalreNoSftpclientException(_ex);
      }
    }

    /// <summary>
    /// Returns the inner object's current remote directory from ce().
    /// </summary>
    public string GetCurrentDir() {
    if(!rtk_pass) {
      sbx200b.a(801, typeof(Sftpclient), this.rtk);
      rtk_pass = true;
    }
      try {
        return obj.ce();
      } catch (sbx200m _ex) {
        throw new ZalreNoSftpclientException(_ex);
      }
    }

    /// <summary>
    /// Returns ab(remoteFile) as a long. The no-argument ab feeds CurrentListEntry.
    /// </summary>
    public long GetFileSize(string remoteFile) {
    if(!rtk_pass) {
      sbx200b.a(801, typeof(Sftpclient), this.rtk);
      rtk_pass = true;
    }
      try {
        return obj.ab(remoteFile);
      } catch (sbx200m _ex) {
        throw new ZalreNoSftpclientException(_ex);
      }
    }

    /// <summary>
    /// The two flags go to a(bool, bool), and the string it produces is returned as is.
    /// </summary>
    public string ListDir(bool includeFiles, bool includeDirectories) {
    if(!rtk_pass) {
      sbx200b.a(801, typeof(Sftpclient), this.rtk);
      rtk_pass = true;
    }
      try {
        return obj.a(includeFiles, includeDirectories);
      } catch (sbx200m _ex) {
        throw new ZalreNoSftpclientException(_ex);
      }
    }

    /// <summary>
    /// Creates the directory through ac(remoteDir), rethrowing inner failures as
    /// ZalreNoSftpclientException.
    /// </summary>
    public void MakeDir(string remoteDir) {
    if(!rtk_pass) {
      sbx200b.a(801, typeof(Sftpclient), this.rtk);
      rtk_pass = true;
    }
      try {
        obj.ac(remoteDir);
      } catch (sbx200m _ex) {
        throw new ZalreNoSftpclientException(_ex);
      }
    }

    /// <summary>
    /// Passes sourceFile and destFile in that order to e(string, string).
    /// </summary>
    public void RenameFile(string sourceFile, string destFile) {
    if(!rtk_pass) {
      sbx200b.a(801, typeof(Sftpclient), this.rtk);
      rtk_pass = true;
    }
      try {
        obj.e(sourceFile, destFile);
      } catch (sbx200m _ex) {
        throw new ZalreNoSftpclientException(_ex);
      }
    }

    /// <summary>
    /// a(string, bool) is chosen by the bool argument, unlike UploadFile's a(string, string). The
    /// attribute string is returned unparsed.
    /// </summary>
    public string RequestAttributes(string remotePath, bool followSymLinks) {
    if(!rtk_pass) {
      sbx200b.a(801, typeof(Sftpclient), this.rtk);
      rtk_pass = true;
    }
      try {
        return obj.a(remotePath, followSymLinks);
      } catch (sbx200m _ex) {
        throw new ZalreNoSftpclientException(_ex);
      }
    }

    /// <summary>
    /// Passes the attribute string to f(string, string) without parsing it here.
    /// </summary>
    public void SetAttributes(string remotePath, string attributes) {
    if(!rtk_pass) {
      sbx200b.a(801, typeof(Sftpclient), this.rtk);
      rtk_pass = true;
    }
      try {
        obj.f(remotePath, attributes);
      } catch (sbx200m _ex) {
        throw new ZalreNoSftpclientException(_ex);
      }
    }

    /// <summary>
    /// a(byte[], string) is picked by the array type, with the data first and the remote path
    /// second.
    /// </summary>
    public void UploadBytes(byte[] bytes, string remoteFile) {
    if(!rtk_pass) {
      sbx200b.a(801, typeof(Sftpclient), this.rtk);
      rtk_pass = true;
    }
      try {
        obj.a(bytes, remoteFile);
      } catch (sbx200m _ex) {
        throw new ZalreNoSftpclientException(_ex);
      }
    }

    /// <summary>
    /// Local path first, remote second. The two-string a overload is shared with no other method in
    /// this class, so swapping the arguments would not change which overload runs.
    /// </summary>
    public void UploadFile(string localFile, string remoteFile) {
    if(!rtk_pass) {
      sbx200b.a(801, typeof(Sftpclient), this.rtk);
      rtk_pass = true;
    }
      try {
        obj.a(localFile, remoteFile);
      } catch (sbx200m _ex) {
        throw new ZalreNoSftpclientException(_ex);
      }
    }

    /// <summary>
    /// Forwards to b(string, string), which is separate from the b(bool) and b(int) setters used by
    /// ForceCompression and MaxSFTPVersion.
    /// </summary>
    public void UploadFiles(string localPath, string remoteDir) {
    if(!rtk_pass) {
      sbx200b.a(801, typeof(Sftpclient), this.rtk);
      rtk_pass = true;
    }
      try {
        obj.b(localPath, remoteDir);
      } catch (sbx200m _ex) {
        throw new ZalreNoSftpclientException(_ex);
      }
    }

    /// <summary>
    /// Stream comes first and the remote path second, which selects a(Stream, string) rather than
    /// the a(string, Stream) used by DownloadStream.
    /// </summary>
    public void UploadStream(Stream localStream, string remoteFile) {
    if(!rtk_pass) {
      sbx200b.a(801, typeof(Sftpclient), this.rtk);
      rtk_pass = true;
    }
      try {
        obj.a(localStream, remoteFile);
      } catch (sbx200m _ex) {
        throw new ZalreNoSftpclientException(_ex);
      }
    }

  }

}
