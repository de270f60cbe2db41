/*
 * A component that encrypts a PDF document with passwords or certificates, built around an inner
 * sbx200dv object. Most properties pass straight to a getter or setter on obj, and turn any
 * sbx200m failure into a component exception. Encrypt then calls obj.aa() once the settings have
 * been pushed into obj. SBInit builds obj, applies default settings and records in rtk_pass
 * whether the runtime key check has already passed; if it has not, Config and Encrypt run the
 * check once. The public Fire methods raise the three events, and Dispose releases obj.
 */
using System;
using System.ComponentModel;

namespace nsoftware.ZalreNo {
  /**
 * <summary>The class used for the encryption of documents in the PDF format according to <A href="https://www.iso.org/standard/51502.html" target=_blank>ISO 32000-1</A>.</summary>
 *
 * <remarks>
 * The document is encrypted either with a user and an owner password or with one or more certificates,
 * using the algorithm specified via EncryptionAlgorithm.
 * </remarks>
 */
  public class Pdfencryptor : IDisposable, Pdfencryptor_iface, Pdfencryptor_iface_Touchless {

    /// <summary>Information about errors during encryption.</summary>
    [Description("Information about errors during encryption.")]
    public event OnErrorHandler OnError;

    /// <summary>
    /// Handlers get the encryptor as sender; FireError fills in the error code and description.
    /// </summary>
    public delegate void OnErrorHandler(object sender, PdfencryptorErrorEventArgs e);

    /// <summary>This event notifies the application about an underlying control flow event.</summary>
    [Description("This event notifies the application about an underlying control flow event.")]
    public event OnNotificationHandler OnNotification;

    /// <summary>
    /// FireNotification raises this with the event ID and parameter it was given.
    /// </summary>
    public delegate void OnNotificationHandler(object sender, PdfencryptorNotificationEventArgs e);

    /// <summary>Allows to work with underlying SBB component.</summary>
    [Description("Allows to work with underlying SBB component.")]
    public event OnSupercoreInterceptHandler OnSupercoreIntercept;

    /// <summary>
    /// FireSupercoreIntercept raises this with the operation id, object id and object it was given.
    /// </summary>
    public delegate void OnSupercoreInterceptHandler(object sender, PdfencryptorSupercoreInterceptEventArgs e);

    /// <summary>
    /// Inner object that every property setter below forwards to; SBInit creates it and MyDispose
    /// disposes it.
    /// </summary>
    private sbx200dv obj;
    private static readonly object licenseManagerLock = new object();
    /// <summary>
    /// Lock object made for each instance in SBInit and passed to the sbx200dv constructor.
    /// </summary>
    private object syncObj;
    /// <summary>
    /// Runtime key from the constructor or the RuntimeLicense setter, or fetched on demand by the
    /// RuntimeLicense getter; null while none is known.
    /// </summary>
    private string rtk;
    /// <summary>
    /// Becomes true once the key check has run, so after construction Config and Encrypt call
    /// sbx200b.a at most once per instance.
    /// </summary>
    private bool rtk_pass;

    /// <summary>
    /// The constructors differ only in the optional container and runtime key; either may be null,
    /// and all of them defer to SBInit.
    /// </summary>
    public Pdfencryptor() {
      this.SBInit(null, null);
    }

    public Pdfencryptor(string rtk) {
      this.SBInit(null, rtk);
    }

    public Pdfencryptor(System.ComponentModel.IContainer container) {
      this.SBInit(container, null);
    }

    public Pdfencryptor(System.ComponentModel.IContainer container, string rtk) {
      this.SBInit(container, rtk);
    }

    /// <summary>
    /// Order matters: register with the container, build obj and apply defaults, then settle
    /// rtk_pass.
    /// </summary>
    private void SBInit(System.ComponentModel.IContainer container, string rtk) {
      if (container != null) {
        container.Add(this as System.ComponentModel.IComponent);
      }

      // The parameterless sbx200e.a() runs before obj is built; its string overload is called
      // later whenever a key is stored.
      sbx200e.a();
      try {
        syncObj = new object();
  
        // The new object is given this instance and the lock made for this instance.
        this.obj = new sbx200dv(this, this.syncObj);
        // These defaults match the DefaultValue attributes below: AES256 through the
        // EncryptionAlgorithm setter, EncryptMetadata true, and empty InputFile, OutputFile,
        // OwnerPassword and UserPassword; obj.a(1) is the EncryptionType setter.
        this.obj.b("AES256");
        this.obj.a(1);
        this.obj.b(true);
        this.obj.j("");
        this.obj.a("");
        this.obj.e("");
        this.obj.d("");
      }
      catch (sbx200m) {
      }
      // If sbx200q.a() returns true, the check counts as passed, and a key given to the
      // constructor is not stored.
      if (sbx200q.a()) {
        rtk_pass = true;
        return;
      }

      // If a key was given, it is stored, checked through sbx200b.a and passed to sbx200e.a.
      // Otherwise rtk_pass stays false until the first Config or Encrypt call.
      if (rtk != null) {
        this.rtk = rtk;
        sbx200b.a(793, typeof(Pdfencryptor), rtk);
        rtk_pass = true;
        sbx200e.a(rtk);
        return;
      }
    }

    private static object GetHttpContextBase() {
      return null;
    }

    private static object httpCtx = null;

    /// <summary>
    /// Returns the static httpCtx when it is set, otherwise the base lookup, which returns null;
    /// any exception also gives null.
    /// </summary>
    private static object GetHttpContext() {
      try {
        object _httpCtx = httpCtx;
        if (_httpCtx == null) {
          return GetHttpContextBase();
        }
        return _httpCtx;
      } catch {return null;}
    }

    private System.ComponentModel.License lob;

    /// <summary>
    /// Disposes the license object if one is held and clears it, then disposes obj.
    /// </summary>
    private void MyDispose() {
      if (this.lob != null && lob != null) {
        lob.Dispose();
        lob = null;
      }

      if (this.obj != null) {
          this.obj.Dispose();
      }

    }

    /// <summary>Runtime license key (derived automatically from the development license).</summary>
    [Description("Runtime license key (derived automatically from the development license).")]
    [BrowsableAttribute(false)]
    [CategoryAttribute("PDFEncryptor")]
    [DefaultValueAttribute("")]
    [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Content)]
    public string RuntimeLicense {
      // A cached non-empty key is returned first. Only when rtk is null or empty does the getter
      // try sbx200b.a, and it ignores any exception. A non-empty result is cached and passed to
      // sbx200e.a, and a null key is returned to callers as an empty string.
      get {
        if (rtk != null && rtk.Length > 0) {
          return rtk;
        }

        try {

          int _r_type = 0;
          this.rtk = sbx200b.a(793, typeof(Pdfencryptor), ref _r_type);
        }
        catch (Exception) { /* fail silently */ }

        if (!String.IsNullOrEmpty(rtk)) {
          sbx200e.a(rtk);
        }
        if (this.rtk != null) {
          return this.rtk;
        }
        return "";
      }
      // Setting "-" clears the key and passes an empty string to sbx200e.a. Null or empty is
      // ignored and keeps the current key; any other value replaces it.
      set {
        if (value == "-") {
          rtk = null;
          sbx200e.a("");
          return;
        }

        if (value != null && value.Length > 0) {
          this.rtk = value;
          sbx200e.a(rtk);
        }
      }
    }

    // IDispose members
    protected virtual void Dispose (bool disposing)
    {
      // Only the disposing path releases anything; a call with false does nothing.
      if (disposing)
        MyDispose();
    }

    public void Dispose()
    {
      Dispose(true);
      // Tells the runtime that no finalizer work remains for this instance.
      GC.SuppressFinalize(this);
    }

    /// <summary>Specifies the document permissions associated with the encryption.</summary>
    [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Content)]
    [Description("Specifies the document permissions associated with the encryption.")]
    [CategoryAttribute("PDFEncryptor")]
    [ReadOnlyAttribute(true)]
    [BrowsableAttribute(true)]
    public PDFPermissions Permissions {
      get {
        try {

          // Each read wraps the current value in a new PDFPermissions, so two reads give different
          // wrapper objects; null stays null.
          sbx200dt _val = this.obj.q();
          return (_val == null ? null : new PDFPermissions(_val));
        }
        catch (sbx200m _ex) {
          throw new ZalreNoPdfencryptorException(_ex);
        }
      }
    }

    // Internal use only.
    [EditorBrowsable(EditorBrowsableState.Never)]
    private bool ShouldSerializePermissions() {
      // Returning false keeps the designer from serializing this read-only property.
      return false;
    }

    /// <summary>Allows working with the underlying ZalreNo component.</summary>
    /// <param name="opId">Passes the type of the operation being performed.</param>
    /// <param name="id">The internal ID of the SBB object the event is occurring on.</param>
    /// <param name="sbbObj">A pointer to the SBB object the event is occurring on.</param>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireSupercoreIntercept(int opId, string id, Object sbbObj) {
      // Arguments are built only when a handler is attached, so without one the call does nothing.
      if (OnSupercoreIntercept != null) {
        PdfencryptorSupercoreInterceptEventArgs _scia = new PdfencryptorSupercoreInterceptEventArgs();

        // Charset is read from obj each time an event is raised; FireError and FireNotification do
        // the same.
        _scia.Charset = this.obj.l();


        _scia._opId = opId;
        _scia._id = id;
        _scia._obj = sbbObj;

        try {
          OnSupercoreIntercept(this, _scia);
        }
        catch (Exception _ex) {
          // A handler exception is not rethrown. It is wrapped in sbx200m with code -1 and a
          // prefixed message, reported through OnError when a handler is attached, then passed to
          // obj.a.
          sbx200m _sbx_ex = new sbx200m(_ex, -1, "An unhandled error occurred in the SupercoreIntercept event handler: " + _ex.Message);
          if (OnError != null) {
            PdfencryptorErrorEventArgs _err = new PdfencryptorErrorEventArgs();
            _err._ErrorCode = _sbx_ex.a();
            _err._Description = _sbx_ex.b();
            OnError(this, _err);
          }
          this.obj.a(_sbx_ex);
        }
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireError(int errorCode, string description) {
      if (OnError != null) {
        PdfencryptorErrorEventArgs _errm = new PdfencryptorErrorEventArgs();

        _errm.Charset = this.obj.l();


        _errm._ErrorCode = errorCode;
        _errm._Description = description;

        try {
          OnError(this, _errm);
        } catch (Exception _ex) {
          // Unlike the other Fire methods, a failing OnError handler is not reported through
          // OnError again, since that would call the same handler; the wrapped exception goes only
          // to obj.a.
          sbx200m _sbx_ex = new sbx200m(_ex, -1, "An unhandled error occurred in the Error event handler: " + _ex.Message);
          this.obj.a(_sbx_ex);
        }
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireNotification(string eventID, string eventParam) {
      if (OnNotification != null) {
        PdfencryptorNotificationEventArgs _ntfm = new PdfencryptorNotificationEventArgs();

        _ntfm.Charset = this.obj.l();


        _ntfm._EventID = eventID;
        _ntfm._EventParam = eventParam;

        try {
          OnNotification(this, _ntfm);
        }
        catch (Exception _ex) {
          // Same handling as FireSupercoreIntercept: wrap with code -1, report through OnError if
          // attached, then pass to obj.a.
          sbx200m _sbx_ex = new sbx200m(_ex, -1, "An unhandled error occurred in the Notification event handler: " + _ex.Message);
          if (OnError != null) {
            PdfencryptorErrorEventArgs _err = new PdfencryptorErrorEventArgs();
            _err._ErrorCode = _sbx_ex.a();
            _err._Description = _sbx_ex.b();
            OnError(this, _err);
          }
          this.obj.a(_sbx_ex);
        }
      }
    }

    // Internal use only
    [EditorBrowsable(EditorBrowsableState.Never)]
    private bool ShouldSerializeEncryptionCertificate() {
      // The designer serializes the certificate only when one is set.
      return EncryptionCertificate != null;
    }

    /// <summary>The encryption certificate.</summary>
    [CategoryAttribute("PDFEncryptor")]
    [BrowsableAttribute(false)]
    [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
    [Description("The encryption certificate.")]
    public Certificate EncryptionCertificate {
      get {
        try {

          // A new Certificate wrapper is made on every read; null stays null.
          sbx200v _val = this.obj.t();
          return (_val == null ? null : new Certificate(_val));
        }
        catch (sbx200m _ex) {
          throw new ZalreNoPdfencryptorException(_ex);
        }
      }
      set {
        try {

          // The wrapper is unwrapped to its inner object before it reaches obj; assigning null
          // clears the certificate.
          this.obj.a(value == null ? null : value.Unwrap());
        }
        catch (sbx200m _ex) {
          throw new ZalreNoPdfencryptorException(_ex);
        }
      }
    }

    /// <summary>The encryption certificates.</summary>
    [CategoryAttribute("PDFEncryptor")]
    [BrowsableAttribute(false)]
    [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Content)]
    [Description("The encryption certificates.")]
    public CertificateList EncryptionCertificates {
      get {
        try {

          sbx200t _val = this.obj.u();
          // Getter failures throw the base ZalreNoException, not the encryptor-specific
          // exception used by the other properties.
          return (_val == null ? null : new CertificateList(_val, false, 0));
        }
        catch(sbx200m _ex) {
          throw new ZalreNoException(_ex);
        }
      }
      set {
        try {

          // The list must wrap an sbx200t; any other underlying object raises
          // InvalidCastException, which the catch below does not handle.
          this.obj.a(value == null ? null : (sbx200t)value.GetUnderlyingObject());
        }
        catch(sbx200m _ex) {
          throw new ZalreNoException(_ex);
        }
      }
    }

    /// <summary>The encryption algorithm to encrypt the document with.</summary>
    [DefaultValueAttribute("AES256")]
    [Description("The encryption algorithm to encrypt the document with.")]
    [CategoryAttribute("PDFEncryptor")]
    [BrowsableAttribute(true)]
    public string EncryptionAlgorithm {
      get {
        try {

          return this.obj.i();
        }
        catch (sbx200m _ex) {
          throw new ZalreNoPdfencryptorException(_ex);
        }
      }
      set {
        try {

          // The name is not checked here; any sbx200m raised by obj comes back as
          // ZalreNoPdfencryptorException.
          this.obj.b((string) value);
        }
        catch (sbx200m _ex) {
          throw new ZalreNoPdfencryptorException(_ex);
        }
      }
    }

    /// <summary>The encryption type.</summary>
    [DefaultValueAttribute(PdfencryptorEncryptionTypes.petPassword)]
    [Description("The encryption type.")]
    [CategoryAttribute("PDFEncryptor")]
    [BrowsableAttribute(true)]
    public PdfencryptorEncryptionTypes EncryptionType {
      get {
        try {

          // The integer from obj is cast to the enum without a range check, and the setter passes
          // the enum's integer value back.
          return (PdfencryptorEncryptionTypes)(this.obj.g());
        }
        catch (sbx200m _ex) {
          throw new ZalreNoPdfencryptorException(_ex);
        }
      }
      set {
        try {

          this.obj.a((int) value);
        }
        catch (sbx200m _ex) {
          throw new ZalreNoPdfencryptorException(_ex);
        }
      }
    }

    /// <summary>Specifies whether to encrypt the document metadata.</summary>
    [DefaultValueAttribute(true)]
    [Description("Specifies whether to encrypt the document metadata.")]
    [CategoryAttribute("PDFEncryptor")]
    [BrowsableAttribute(true)]
    public bool EncryptMetadata {
      get {
        try {

          return this.obj.m();
        }
        catch (sbx200m _ex) {
          throw new ZalreNoPdfencryptorException(_ex);
        }
      }
      set {
        try {

          this.obj.b((bool) value);
        }
        catch (sbx200m _ex) {
          throw new ZalreNoPdfencryptorException(_ex);
        }
      }
    }

    /// <summary>Use this property to pass the input to component in the byte array form.</summary>
    [BrowsableAttribute(false)]
    [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
    [Description("Use this property to pass the input to component in the byte array form.")]
    [CategoryAttribute("PDFEncryptor")]
    public byte[] InputBytes {
      get {
        try {

          return this.obj.co();
        }
        catch (sbx200m _ex) {
          throw new ZalreNoPdfencryptorException(_ex);
        }
      }
      set {
        try {

          // The array is cloned before it is handed over, so later changes to the caller's array
          // do not reach obj; null is passed as null.
          this.obj.b((byte[]) ((value == null ? null : (byte[]) value.Clone())));
        }
        catch (sbx200m _ex) {
          throw new ZalreNoPdfencryptorException(_ex);
        }
      }
    }

    /// <summary>The PDF file to be encrypted.</summary>
    [DefaultValueAttribute("")]
    [Description("The PDF file to be encrypted.")]
    [CategoryAttribute("PDFEncryptor")]
    [BrowsableAttribute(true)]
    public string InputFile {
      get {
        try {

          return this.obj.cm();
        }
        catch (sbx200m _ex) {
          throw new ZalreNoPdfencryptorException(_ex);
        }
      }
      set {
        try {

          this.obj.j((string) value);
        }
        catch (sbx200m _ex) {
          throw new ZalreNoPdfencryptorException(_ex);
        }
      }
    }

    /// <summary>A stream containing the PDF document.</summary>
    [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
    [BrowsableAttribute(false)]
    [Description("A stream containing the PDF document.")]
    [CategoryAttribute("PDFEncryptor")]
    [DefaultValue(null)]
    public System.IO.Stream InputStream {
      get {
        try {

          return this.obj.cn();
        }
        catch (sbx200m _ex) {
          throw new ZalreNoPdfencryptorException(_ex);
        }
      }
      set {
        try {

          this.obj.b(value);
        }
        catch (sbx200m _ex) {
          throw new ZalreNoPdfencryptorException(_ex);
        }
      }
    }

    /// <summary>Use this property to read the output the component object has produced.</summary>
    [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
    [CategoryAttribute("PDFEncryptor")]
    [BrowsableAttribute(false)]
    [Description("Use this property to read the output the component object has produced.")]
    [ReadOnlyAttribute(true)]
    public byte[] OutputBytes {
      get {
        try {

          return this.obj.e();
        }
        catch (sbx200m _ex) {
          throw new ZalreNoPdfencryptorException(_ex);
        }
      }
    }

    /// <summary>The file to save the encrypted document to.</summary>
    [DefaultValueAttribute("")]
    [Description("The file to save the encrypted document to.")]
    [CategoryAttribute("PDFEncryptor")]
    [BrowsableAttribute(true)]
    public string OutputFile {
      get {
        try {

          return this.obj.c();
        }
        catch (sbx200m _ex) {
          throw new ZalreNoPdfencryptorException(_ex);
        }
      }
      set {
        try {

          this.obj.a((string) value);
        }
        catch (sbx200m _ex) {
          throw new ZalreNoPdfencryptorException(_ex);
        }
      }
    }

    /// <summary>The stream to write the encrypted document to.</summary>
    [DefaultValue(null)]
    [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
    [BrowsableAttribute(false)]
    [CategoryAttribute("PDFEncryptor")]
    [Description("The stream to write the encrypted document to.")]
    public System.IO.Stream OutputStream {
      get {
        try {

          return this.obj.d();
        }
        catch (sbx200m _ex) {
          throw new ZalreNoPdfencryptorException(_ex);
        }
      }
      set {
        try {

          this.obj.a(value);
        }
        catch (sbx200m _ex) {
          throw new ZalreNoPdfencryptorException(_ex);
        }
      }
    }

    /// <summary>The owner password.</summary>
    [DefaultValueAttribute("")]
    [Description("The owner password.")]
    [CategoryAttribute("PDFEncryptor")]
    [BrowsableAttribute(true)]
    public string OwnerPassword {
      get {
        try {

          return this.obj.s();
        }
        catch (sbx200m _ex) {
          throw new ZalreNoPdfencryptorException(_ex);
        }
      }
      set {
        try {

          // The password goes to obj as given; SBInit sets an empty string as the default, and
          // UserPassword works the same way.
          this.obj.e((string) value);
        }
        catch (sbx200m _ex) {
          throw new ZalreNoPdfencryptorException(_ex);
        }
      }
    }

    /// <summary>The user password.</summary>
    [DefaultValueAttribute("")]
    [Description("The user password.")]
    [CategoryAttribute("PDFEncryptor")]
    [BrowsableAttribute(true)]
    public string UserPassword {
      get {
        try {

          return this.obj.r();
        }
        catch (sbx200m _ex) {
          throw new ZalreNoPdfencryptorException(_ex);
        }
      }
      set {
        try {

          this.obj.d((string) value);
        }
        catch (sbx200m _ex) {
          throw new ZalreNoPdfencryptorException(_ex);
        }
      }
    }

    /// <summary>Gets or sets an object that can be used to synchronize access to the this component.</summary>
    [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
    [BrowsableAttribute(false)]
    [Description("Gets or sets an object that can be used to synchronize access to this component.")]
    public object SyncRoot {
      get {
        // Unlike the other properties, SyncRoot does not turn sbx200m into a component exception.
        return this.obj.du();
      }
      set {
        this.obj.h(value);
      }
    }

    /// <summary>Gets the value of any configuration setting.</summary>
    /// <remarks>
    /// <para>
    /// Use this method to get the value of a configuration setting. An exception is thrown if <i>configurationString</i> is unrecognized.
    /// </para>
    /// </remarks>
    /// <exception cref="ZalreNoPdfencryptorException"/>
    /// <param name="configurationString">The configuration setting.</param>
    /// <returns>The value of the configuration setting.</returns>
    public string Config(string configurationString) {
      // The key check runs at most once per instance, here or in Encrypt, using whatever rtk holds
      // at that moment, which may be null.
      if (!rtk_pass) {
        sbx200b.a(793, typeof(Pdfencryptor), rtk);
        rtk_pass = true;
      }

      // "NodeID" is answered by sbx200c.a() and never reaches obj. Any other string goes to
      // obj.bn, and an unrecognized one ends in ZalreNoPdfencryptorException.
      if (configurationString == "NodeID") {
        return sbx200c.a();
      }

      try {

        return this.obj.bn(configurationString);
      }
      catch (sbx200m _ex) {
        throw new ZalreNoPdfencryptorException(_ex);
      }
    }

    /// <summary>Encrypts the document.</summary>
    /// <remarks>
    /// <para>
    /// Encrypts the PDF document.
    /// </para>
    /// </remarks>
    /// <exception cref="ZalreNoPdfencryptorException"/>
    public void Encrypt() {
      // Same one-time key check as Config, so whichever of the two is called first runs it.
      if (!rtk_pass) {
        sbx200b.a(793, typeof(Pdfencryptor), rtk);
        rtk_pass = true;
      }

      try {

        // The settings were pushed into obj as each property was set; this call only runs obj.aa()
        // and converts its failures.
        this.obj.aa();
      }
      catch (sbx200m _ex) {
        throw new ZalreNoPdfencryptorException(_ex);
      }
    }
  }

}
