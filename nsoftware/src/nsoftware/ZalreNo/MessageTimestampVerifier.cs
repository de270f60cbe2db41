/*
 * Wraps the sbx200cy engine in a public component that verifies timestamped messages. The input,
 * data and output properties pass straight through to the engine, and any sbx200m the engine
 * throws becomes a public ZalreNo exception. The engine calls back through the Fire methods to
 * raise the public events. A handler that throws is turned into an sbx200m, reported through
 * OnError where that is safe, and handed back to the engine. Verify, VerifyDetached and Config
 * each run a deferred runtime-license check before their first real call, unless the constructor
 * already set rtk_pass.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.ComponentModel.Design;
using nsoftware.ZalreNo;

namespace nsoftware.ZalreNo {
  /// <summary>
  /// Declares no members beyond a public parameterless constructor, so all its behaviour comes from
  /// sbx200a.
  /// </summary>
  [ComVisible(false)]
  public class AboutMessagetimestampverifierTypeEditor : sbx200a
  {
    public AboutMessagetimestampverifierTypeEditor()
      {}
  }

  /// <summary>Exception class for ZalreNo.</summary>
  [Serializable]
  public class ZalreNoMessageverifierException : ZalreNoException
  {
    public ZalreNoMessageverifierException() : base() {}
    public ZalreNoMessageverifierException(string msg) : base(msg) {}
    public ZalreNoMessageverifierException(string msg, Exception e) : base(msg, e) {}

    /// <summary>
    /// Internal, so only code in this assembly can build the exception from an sbx200m; the sbx200m
    /// is passed unchanged to the ZalreNoException base.
    /// </summary>
    internal ZalreNoMessageverifierException(sbx200m e) : base(e) {}
  }

	/// <summary>Allows to work with underlying SBB component.</summary>
  public class MessageverifierSupercoreInterceptEventArgs : EventArgs 
  {
    /// <summary>
    /// The component fills this field before raising the event. Unlike in the other args classes,
    /// handlers can also replace it through the public Charset setter.
    /// </summary>
    internal string _charset;
    public int OpId 
    { 
      get { return _opId; } 
    }
    /// <summary>
    /// Backing fields are internal so the component can fill them, while the public properties stay
    /// read-only to handlers.
    /// </summary>
    internal int _opId;
     
    public string Id 
    { 
      get { return _id; } 
    }
    internal string _id;
     
    public Object Obj 
    { 
      get { return _obj; } 
    }
    internal object _obj;
     
	  /// <summary>Specifies the charset (codepage) to use when returning strings.</summary>
    public string Charset
    {
      get { return _charset; }
      set { _charset = value; }
    }
     
    public MessageverifierSupercoreInterceptEventArgs() {
    }
  }

	/// <summary>Information about errors during PKCS#7 message encryption.</summary>
  public class MessageverifierErrorEventArgs : EventArgs 
  {
    internal string Charset;
     
    public int ErrorCode 
    { 
      get { return _ErrorCode; } 
    }
    internal int _ErrorCode;
     
    public string Description 
    { 
      get { return _Description; } 
    }
    internal string _Description;
     
    public MessageverifierErrorEventArgs() {
    }
  }

	/// <summary>This event notifies the application about an underlying control flow event.</summary>
  public class MessageverifierNotificationEventArgs : EventArgs 
  {
    internal string Charset;
     
    public string EventID 
    { 
      get { return _EventID; } 
    }
    internal string _EventID;
     
    public string EventParam 
    { 
      get { return _EventParam; } 
    }
    internal string _EventParam;
     
    public MessageverifierNotificationEventArgs() {
    }
  }

  public class MessageverifierSignatureFoundEventArgs : EventArgs
  {
    public String IssuerRDN { get { return _IssuerRDN; } }
    internal String _IssuerRDN;

    public byte[] SerialNumber { get { return _SerialNumber; } }
    internal byte[] _SerialNumber;

    public byte[] SubjectKeyID { get { return _SubjectKeyID; } }
    internal byte[] _SubjectKeyID;

    public bool CertFound { get { return _CertFound; } }
    internal bool _CertFound;

    /// <summary>
    /// Unlike the identifying fields, this flag and ValidateChain have public setters, so a handler
    /// can change them on the args instance it receives.
    /// </summary>
    public bool ValidateSignature { get { return _ValidateSignature; } set { _ValidateSignature = value; } }
    internal bool _ValidateSignature;

    public bool ValidateChain { get { return _ValidateChain; } set { _ValidateChain = value; } }
    internal bool _ValidateChain;

    internal string Charset;
    public MessageverifierSignatureFoundEventArgs() {
    }
  }

  public class MessageverifierSignatureValidatedEventArgs : EventArgs
  {
    public String IssuerRDN { get { return _IssuerRDN; } }
    internal String _IssuerRDN;

    public byte[] SerialNumber { get { return _SerialNumber; } }
    internal byte[] _SerialNumber;

    public byte[] SubjectKeyID { get { return _SubjectKeyID; } }
    internal byte[] _SubjectKeyID;

    public int ValidationResult { get { return _ValidationResult; } }
    internal int _ValidationResult;

    internal string Charset;
    public MessageverifierSignatureValidatedEventArgs() {
    }
  }

  public class MessageverifierTimestampFoundEventArgs : EventArgs
  {
    public String IssuerRDN { get { return _IssuerRDN; } }
    internal String _IssuerRDN;

    public byte[] SerialNumber { get { return _SerialNumber; } }
    internal byte[] _SerialNumber;

    public byte[] SubjectKeyID { get { return _SubjectKeyID; } }
    internal byte[] _SubjectKeyID;

    public bool CertFound { get { return _CertFound; } }
    internal bool _CertFound;

    /// <summary>
    /// Settable by handlers, like ValidateChain below, while IssuerRDN, SerialNumber, SubjectKeyID
    /// and CertFound stay read-only.
    /// </summary>
    public bool ValidateTimestamp { get { return _ValidateTimestamp; } set { _ValidateTimestamp = value; } }
    internal bool _ValidateTimestamp;

    public bool ValidateChain { get { return _ValidateChain; } set { _ValidateChain = value; } }
    internal bool _ValidateChain;

    internal string Charset;

    public MessageverifierTimestampFoundEventArgs() {
    }
  }

  public class MessageverifierTimestampValidatedEventArgs : EventArgs
  {
    public String IssuerRDN { get { return _IssuerRDN; } }
    internal String _IssuerRDN;

    public byte[] SerialNumber { get { return _SerialNumber; } }
    internal byte[] _SerialNumber;

    public byte[] SubjectKeyID { get { return _SubjectKeyID; } }
    internal byte[] _SubjectKeyID;

    /// <summary>
    /// Time is passed as a string and is not parsed here.
    /// </summary>
    public String Time { get { return _Time; } }
    internal String _Time;

    public int ValidationResult { get { return _ValidationResult; } }
    internal int _ValidationResult;

    public int ChainValidationResult { get { return _ChainValidationResult; } }
    internal int _ChainValidationResult;

    public int ChainValidationDetails { get { return _ChainValidationDetails; } }
    internal int _ChainValidationDetails;

    internal string Charset;

    public MessageverifierTimestampValidatedEventArgs() {
    }
  }

  public class Messagetimestampverifier : IDisposable, sbx200cx, sbx200o {
    public delegate void OnSupercoreInterceptHandler(object sender, MessagetimestampverifierSupercoreInterceptEventArgs e);
		/// <summary>Allows to work with underlying SBB component.</summary>
    [Description("Allows to work with underlying SBB component.")]
    public event OnSupercoreInterceptHandler OnSupercoreIntercept;
    /// <summary>
    /// The engine that every property and method forwards to. It is created in the constructor, and
    /// it stays null if that creation throws sbx200m, because the constructor swallows that
    /// exception.
    /// </summary>
    private sbx200cy obj;
    /// <summary>
    /// Passed to the engine's constructor. SyncRoot reads and writes through the engine, not
    /// through this field.
    /// </summary>
    private object syncObj;
    public delegate void OnErrorHandler(object sender, MessagetimestampverifierErrorEventArgs e);
    [Description("Information about errors during PKCS#7 message encryption.")]
    public event OnErrorHandler OnError;
    public delegate void OnNotificationHandler(object sender, MessagetimestampverifierNotificationEventArgs e);
    [Description("This event notifies the application about an underlying control flow event.")]
    public event OnNotificationHandler OnNotification;
    private static readonly object licenseManagerLock = new object();
    private static Object httpCtx = null;
    private string rtk;
    /// <summary>
    /// Set to true once a license check has run or is not needed. Verify, VerifyDetached and Config
    /// test it so the sbx200b check runs at most once per successful pass.
    /// </summary>
    private bool rtk_pass = false;
    private License licenseContext;

    private static Object GetHttpContextBase() {
      return null;
    }

    /// <summary>
    /// Returns httpCtx when it is set, else GetHttpContextBase, which returns null. Any exception
    /// also gives null, so callers get null instead of a throw.
    /// </summary>
    private static Object GetHttpContext() {
      try {
        return httpCtx ?? GetHttpContextBase();
      } catch {
        return null;
      }
    }

		/// <summary>Gets or sets an object that can be used to synchronize access to this component.</summary>
    [Browsable(false)]
    [Description("Gets or sets an object that can be used to synchronize access to this component.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public object SyncRoot {
      // Both accessors delegate to the engine, so the value lives there and not in syncObj.
      get { return obj.du(); }
      set { obj.h(value); }
    }
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireSupercoreIntercept(int opId, string id, object sbbObj)
    {
      // Builds args only when a handler is attached, so with no subscriber the call is a no-op.
      if (OnSupercoreIntercept != null) {
        MessagetimestampverifierSupercoreInterceptEventArgs e = new MessagetimestampverifierSupercoreInterceptEventArgs();
          e.Charset = obj.l();
          e._opId = opId;
          e._id = id;
          e._obj = sbbObj;
        try {
          OnSupercoreIntercept(this, e);
        }
        catch (Exception ex) {
          // A handler exception is wrapped with code -1 and a prefixed message. It is shown to
          // OnError subscribers first and then passed to the engine through the sbx200s cast.
          sbx200m se = new sbx200m(ex, -1, "An unhandled error occurred in the SupercoreIntercept event handler: " + ex.Message);
          if (OnError != null) {
            MessagetimestampverifierErrorEventArgs errorEventArgs = new MessagetimestampverifierErrorEventArgs();
            errorEventArgs._ErrorCode = se.a();
            errorEventArgs._Description = se.b();
            OnError(this, errorEventArgs);
          }
          ((sbx200s)this.obj).a(se);
        }
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireError(int errorCode, string description)
    {
      // With no handler attached, the error is dropped here and nothing reaches the engine.
      if (OnError != null) {
       	MessagetimestampverifierErrorEventArgs e = new MessagetimestampverifierErrorEventArgs();
          e.Charset = obj.l();
         e._ErrorCode = errorCode;
         e._Description = description;
       try {
         OnError(this, e);
       }
       catch (System.Exception ex) {
         // Unlike the other Fire methods, this one does not raise OnError again for its own
         // handler's exception, which avoids re-entering the same throwing handler. The wrapped
         // exception goes only to the engine.
         sbx200m se = new sbx200m(ex, -1, "An unhandled error occurred in the Error event handler: " + ex.Message);
         ((sbx200s)this.obj).a(se);
       }
     }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireNotification(string eventID, string eventParam)
    {
      // Same pattern as FireSupercoreIntercept: raise the event only if there are subscribers,
      // then turn a handler exception into an sbx200m, tell OnError, and pass it to the engine.
      if (OnNotification != null) {
       	MessagetimestampverifierNotificationEventArgs e = new MessagetimestampverifierNotificationEventArgs();
          e.Charset = obj.l();
         e._EventID = eventID;
         e._EventParam = eventParam;
       try {
         OnNotification(this, e);
       }
       catch (Exception ex) {
         sbx200m se = new sbx200m(ex, -1, "An unhandled error occurred in the Notification event handler: " + ex.Message);
         if (OnError != null) {
          MessagetimestampverifierErrorEventArgs errorEventArgs = new MessagetimestampverifierErrorEventArgs();
          errorEventArgs._ErrorCode = se.a();
          errorEventArgs._Description = se.b();
          OnError(this, errorEventArgs);
         }
         ((sbx200s)this.obj).a(se);
       }
     }
    }

    /// <summary>
    /// Initializes the Messagetimestampverifier instance.
    /// </summary>
    public Messagetimestampverifier() : this((IContainer)null)
    {
    }

    /// <summary>
    /// Passes the key on with no container; the four-argument constructor does all the work.
    /// </summary>
    public Messagetimestampverifier(string rtk) : this((IContainer)null, rtk)
    {
    }

    /// <summary>
    /// Initializes the Messagetimestampverifier instance.
    /// </summary>
    public Messagetimestampverifier(IContainer container) : this(container, null)
    {
    }

    /// <summary>
    /// The other constructors all chain to this one, so container registration, engine creation and
    /// the license decision happen in one place.
    /// </summary>
    public Messagetimestampverifier(IContainer container, string rtk)
    {
      if (container != null)
      {
        container.Add(this as IComponent);
      }
      // Called before the engine exists, and outside the try, so an exception from it leaves the
      // constructor.
      sbx200e.a();
      try {
        syncObj = new Object();
        this.obj = new sbx200cy(this, syncObj);
        // Per the property setters, d, c and e with a string set DataFile, InputFile and
        // OutputFile. So all three file paths start as empty strings.
        this.obj.d("");
        this.obj.c("");
        this.obj.e("");
      } catch (sbx200m) {
      }
      // When sbx200q.a() is true, the check is marked done and the rtk argument is neither stored
      // nor checked.
      if (sbx200q.a()) {
        rtk_pass = true;
        return;
      }
      // A null rtk leaves rtk_pass false, which defers the check to the first Verify,
      // VerifyDetached or Config call. That call uses whatever RuntimeLicense holds then.
      if (rtk != null) {
        this.rtk = rtk;
        sbx200b.a(274, typeof(nsoftware.ZalreNo.Messagetimestampverifier), rtk);
        rtk_pass = true;
        sbx200e.a(rtk);
        return;
      }
    }

    /// <summary>
    /// Releases licenseContext if set, then the engine. The null check on obj covers a constructor
    /// whose engine creation failed.
    /// </summary>
    private void MyDispose()
    {
      if (licenseContext != null)
      {
        licenseContext.Dispose();
        licenseContext = null;
      }
      if (obj != null) obj.Dispose();
    }

    [Category("MessageTimestampVerifier")]
    [Description("Runtime license key (derived automatically from the development license).")]
    [DefaultValue("")]
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public string RuntimeLicense {
      // Returns a cached non-empty key first. Otherwise it asks sbx200b.a for one, ignoring the
      // ref value and any exception, and gives "" instead of null. An empty cached key is fetched
      // again on each read.
      get { if (this.rtk != null && this.rtk.Length > 0) return this.rtk;
          int dontcare = 0;
          try {
            this.rtk = sbx200b.a(274, typeof(nsoftware.ZalreNo.Messagetimestampverifier), ref dontcare);
          }catch (Exception) { }
          if (!String.IsNullOrEmpty(this.rtk)) {
            sbx200e.a(this.rtk);
          }
          if (this.rtk != null) {
            return this.rtk; }
          return "";
      }
      // Does not touch rtk_pass, so a key set here only affects the deferred check if that check
      // has not yet run.
      set {
          // The literal "-" clears the stored key and passes "" to sbx200e.a. A null or empty
          // value is ignored and keeps the previous key.
          if (value == "-") {
            this.rtk = null;
            sbx200e.a("");
            return;
          }
          if (value != null && value.Length > 0) {
            this.rtk = value;
            sbx200e.a(this.rtk);
          }
        }
    }

    /// <summary>
    /// Does nothing when disposing is false, so unmanaged cleanup is not attempted on that path.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
      if (disposing)
        MyDispose();
    }

    public void Dispose() 
    {
      // SuppressFinalize follows the standard dispose pattern once Dispose(true) has released the
      // engine.
      Dispose(true);
      System.GC.SuppressFinalize(this);
    }


		/// <summary>A collection of certificates included in the electronic signature.</summary>
    [Category("MessageTimestampVerifier")]
    [Description("A collection of certificates included in the electronic signature.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [Browsable(false)]
    public CertificateList Certificates {
      // Builds a fresh CertificateList wrapper on each read, or returns null when the engine has
      // no collection. Unlike the other properties, it turns sbx200m into the base
      // ZalreNoException.
      get {
        try {
          sbx200t coll = obj.ad();
          return coll==null ? null : new CertificateList(coll, true, 0);
        }
        catch (sbx200m ex) {
          throw new ZalreNoException(ex);
        }
      }
    }
    /// <summary>
    /// The certificate that was used to create the signature.
    /// </summary>
    [Browsable(false)]
    [Category("MessageTimestampVerifier")]
    [Description("The certificate that was used to create the signature.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [ReadOnly(true)]
    public Certificate SigningCertificate {
      // Wraps the engine's certificate in a new Certificate on each read; null means the engine
      // returned no signer.
      get {
        try {
          sbx200v retval = this.obj.ab();
          return retval == null ? null : new Certificate(retval);
         }
        catch (sbx200m ex) {
          throw new ZalreNoMessagetimestampverifierException(ex);
        }
      }
    }
    /// <summary>
    /// Follows the ComponentModel ShouldSerialize naming rule; returning false keeps this property
    /// out of designer-generated code.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    private bool ShouldSerializeSigningCertificate() { return false; }


    /// <summary>
    /// Use this property to pass the timestamped data to component in the byte array form.
    /// </summary>
    [Category("MessageTimestampVerifier")]
    [Description("Use this property to pass the timestamped data to component in the byte array form.")]
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public byte[] DataBytes {
	    // Returns the array the engine gives, without a copy.
	    get {
        try {
          return this.obj.u();
        }
        catch (sbx200m ex) {
          throw new ZalreNoMessagetimestampverifierException(ex);
        }
      }
      // The setter clones the array, so changing the caller's array later does not change what the
      // engine holds. Null is passed as null.
      set {
        try {
          this.obj.b(value == null ? null : (byte[])value.Clone());
        }
        catch (sbx200m ex) {
          throw new ZalreNoMessagetimestampverifierException(ex);
        }
      }
    }
    /// <summary>
    /// The name of the file containing the originally timestamped data.
    /// </summary>
    [Category("MessageTimestampVerifier")]
    [Description("The name of the file containing the originally timestamped data.")]
    [Browsable(true)]
    [DefaultValue("")]
    public string DataFile 
    {
      get {
        try {
          return this.obj.o();
        }
        catch (sbx200m ex) {
          throw new ZalreNoMessagetimestampverifierException(ex);
        }
      }
      set {
        try {
          // The same engine member d receives the empty string in the constructor, which is why
          // DataFile starts as "".
          this.obj.d(value);
        }
        catch (sbx200m ex) {
          throw new ZalreNoMessagetimestampverifierException(ex);
        }
      }
    }
    /// <summary>
    /// Returns the data filename as recorded in the timestamp.
    /// </summary>
    [Browsable(true)]
    [ReadOnly(true)]
    [Category("MessageTimestampVerifier")]
    [Description("Returns the data filename as recorded in the timestamp.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [DefaultValue("")]
    public string DataFileName 
    {
      get {
        try {
          return this.obj.x();
        }
        catch (sbx200m ex) {
          throw new ZalreNoMessagetimestampverifierException(ex);
        }
      }
    }
    /// <summary>
    /// A stream containing the originally timestamped data.
    /// </summary>
    [Category("MessageTimestampVerifier")]
    [Description("A stream containing the originally timestamped data.")]
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [DefaultValue(null)]
    public Stream DataStream 
    {
      get {
        try {
          return this.obj.r();
        }
        catch (sbx200m ex) {
          throw new ZalreNoMessagetimestampverifierException(ex);
        }
      }
      // Uses the b overload that takes a Stream. DataBytes uses the one that takes a byte array,
      // and the value's static type picks between them.
      set {
        try {
          this.obj.b(value);
        }
        catch (sbx200m ex) {
          throw new ZalreNoMessagetimestampverifierException(ex);
        }
      }
    }
    /// <summary>
    /// Returns the data URI as recorded in the timestamp.
    /// </summary>
    [Browsable(true)]
    [ReadOnly(true)]
    [Category("MessageTimestampVerifier")]
    [Description("Returns the data URI as recorded in the timestamp.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [DefaultValue("")]
    public string DataURI 
    {
      get {
        try {
          return this.obj.w();
        }
        catch (sbx200m ex) {
          throw new ZalreNoMessagetimestampverifierException(ex);
        }
      }
    }
    /// <summary>
    /// Use this property to pass the input to component in the byte array form.
    /// </summary>
    [Category("MessageTimestampVerifier")]
    [Description("Use this property to pass the input to component in the byte array form.")]
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public byte[] InputBytes {
	    get {
        try {
          return this.obj.t();
        }
        catch (sbx200m ex) {
          throw new ZalreNoMessagetimestampverifierException(ex);
        }
      }
      // Clones like DataBytes, so the engine keeps its own copy. The a overload here takes a byte
      // array; InputStream uses the Stream overload.
      set {
        try {
          this.obj.a(value == null ? null : (byte[])value.Clone());
        }
        catch (sbx200m ex) {
          throw new ZalreNoMessagetimestampverifierException(ex);
        }
      }
    }
    /// <summary>
    /// Path to the file containing the timestamped message.
    /// </summary>
    [Category("MessageTimestampVerifier")]
    [Description("Path to the file containing the timestamped message.")]
    [Browsable(true)]
    [DefaultValue("")]
    public string InputFile 
    {
      get {
        try {
          return this.obj.n();
        }
        catch (sbx200m ex) {
          throw new ZalreNoMessagetimestampverifierException(ex);
        }
      }
      set {
        try {
          // c with a string sets InputFile. c with a Stream is the OutputStream setter, and the
          // argument type picks between them.
          this.obj.c(value);
        }
        catch (sbx200m ex) {
          throw new ZalreNoMessagetimestampverifierException(ex);
        }
      }
    }
    /// <summary>
    /// The stream containing the timestamped message.
    /// </summary>
    [Category("MessageTimestampVerifier")]
    [Description("The stream containing the timestamped message.")]
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [DefaultValue(null)]
    public Stream InputStream 
    {
      get {
        try {
          return this.obj.q();
        }
        catch (sbx200m ex) {
          throw new ZalreNoMessagetimestampverifierException(ex);
        }
      }
      set {
        try {
          this.obj.a(value);
        }
        catch (sbx200m ex) {
          throw new ZalreNoMessagetimestampverifierException(ex);
        }
      }
    }

    /// <summary>
    /// Use this property to read the output the component object has produced.
    /// </summary>
    [Category("MessageTimestampVerifier")]
    [Description("Use this property to read the output the component object has produced.")]
    [ReadOnly(true)]
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public byte[] OutputBytes {
	    // Read-only: output is produced by the engine, and the array it returns is given back
	    // without a copy.
	    get {
        try {
          return this.obj.v();
        }
        catch (sbx200m ex) {
          throw new ZalreNoMessagetimestampverifierException(ex);
        }
      }
    }
    /// <summary>
    /// Path to the file to save the extracted data to.
    /// </summary>
    [Category("MessageTimestampVerifier")]
    [Description("Path to the file to save the extracted data to.")]
    [Browsable(true)]
    [DefaultValue("")]
    public string OutputFile 
    {
      get {
        try {
          return this.obj.p();
        }
        catch (sbx200m ex) {
          throw new ZalreNoMessagetimestampverifierException(ex);
        }
      }
      set {
        try {
          // The constructor calls e with "", so OutputFile starts empty.
          this.obj.e(value);
        }
        catch (sbx200m ex) {
          throw new ZalreNoMessagetimestampverifierException(ex);
        }
      }
    }
    /// <summary>
    /// The stream to save the extracted data to.
    /// </summary>
    [Category("MessageTimestampVerifier")]
    [Description("The stream to save the extracted data to.")]
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [DefaultValue(null)]
    public Stream OutputStream 
    {
      get {
        try {
          return this.obj.s();
        }
        catch (sbx200m ex) {
          throw new ZalreNoMessagetimestampverifierException(ex);
        }
      }
      set {
        try {
          this.obj.c(value);
        }
        catch (sbx200m ex) {
          throw new ZalreNoMessagetimestampverifierException(ex);
        }
      }
    }

    /// <summary>
    /// Verifies standalone signature, detects included timestamp (if any), and returns results.
    /// </summary>
    public void Verify() {
      // Deferred license check: runs with the current rtk, which may be null, then marks it done.
      // If sbx200b.a throws, rtk_pass stays false and the next call tries again.
      if (!this.rtk_pass) {
        sbx200b.a(274, typeof(nsoftware.ZalreNo.Messagetimestampverifier), this.rtk);
        rtk_pass = true;
      }
      try {
        // Any sbx200m from the engine is rethrown as the public exception type, with the original
        // as its source.
        this.obj.an();
      }
      catch (sbx200m ex) {
        throw new ZalreNoMessagetimestampverifierException(ex);
      }
    }

    /// <summary>
    /// Checks detached signature over an external document and returns results.
    /// </summary>
    public void VerifyDetached() {
      // Same one-time license check as Verify, sharing the rtk_pass flag, so a check that passed
      // in either method covers both.
      if (!this.rtk_pass) {
        sbx200b.a(274, typeof(nsoftware.ZalreNo.Messagetimestampverifier), this.rtk);
        rtk_pass = true;
      }
      try {
        // Calls a different engine member from Verify (ao rather than an); errors are converted
        // the same way.
        this.obj.ao();
      }
      catch (sbx200m ex) {
        throw new ZalreNoMessagetimestampverifierException(ex);
      }
    }

    /// <summary>
    /// The signature validation result.
    /// </summary>
    [Browsable(false)]
    [Category("MessageTimestampVerifier")]
    [Description("The signature validation result.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [DefaultValue(MessagetimestampverifierSignatureValidationResults.svtValid)]
    [ReadOnly(true)]
    public MessagetimestampverifierSignatureValidationResults SignatureValidationResult 
    {
      get {
        try {
          // The engine's integer is cast straight to the enum; C# does not check that the value is
          // a defined member.
          return (MessagetimestampverifierSignatureValidationResults) this.obj.aa();
        }
        catch (sbx200m ex) {
          throw new ZalreNoMessagetimestampverifierException(ex);
        }
      }
    }
    /// <summary>
    /// Contains the certified signing time.
    /// </summary>
    [Browsable(false)]
    [ReadOnly(true)]
    [Category("MessageTimestampVerifier")]
    [Description("Contains the certified signing time.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [DefaultValue("")]
    public string ValidatedSigningTime 
    {
      // Returned as the engine's string, with no date parsing here.
      get {
        try {
          return this.obj.ag();
        }
        catch (sbx200m ex) {
          throw new ZalreNoMessagetimestampverifierException(ex);
        }
      }
    }

    /// <summary>
    /// Runs the license check before looking at the setting, so even the NodeID query triggers it.
    /// </summary>
    public string Config(string configurationString) {
      if (! this.rtk_pass) {
        sbx200b.a(274, typeof(nsoftware.ZalreNo.Messagetimestampverifier), this.rtk);
        rtk_pass = true;
      }
      // Exact, case-sensitive match: only the string "NodeID" is answered locally by sbx200c.a();
      // any other string goes to the engine's bn.
      if ("NodeID" == configurationString) {
        return nsoftware.ZalreNo.sbx200c.a();
      }
      try {
        return this.obj.bn(configurationString);
      }
      catch (sbx200m ex) {
        throw new ZalreNoMessagetimestampverifierException(ex);
      }
    }
  }

}
