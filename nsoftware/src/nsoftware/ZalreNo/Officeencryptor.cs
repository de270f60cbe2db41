/*
 * Wraps one inner sbx200db object, obj, behind a component-style API. The format, algorithm, type,
 * input, output and password properties, Config and Encrypt all forward to obj and turn any
 * sbx200m it throws into ZalreNoOfficeencryptorException. The constructor creates obj and seeds it
 * using the same calls the setters use. It then settles the runtime key state, and if that is left
 * open, Config and Encrypt run the deferred sbx200b.a call once. The Fire methods raise the public
 * events; a handler's exception is wrapped, reported through OnError unless OnError itself failed,
 * and handed to obj. Dispose releases the held license object and obj.
 */
using System;
using System.ComponentModel;
using System.IO;
using nsoftware.ZalreNo;

namespace nsoftware.ZalreNo {
    public class Officeencryptor : IDisposable, sbx200da, sbx200o {
/// Runtime License Properties
        [DescriptionAttribute("Runtime license key (derived automatically from the development license).")]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Content),Browsable(false),Category("OfficeEncryptor"),DefaultValue("")]
        public string RuntimeLicense {
            // Returns the cached key when it is non-empty. Otherwise it calls sbx200b.a on every
            // read, so an empty result is retried on the next read instead of being kept as final.
            get {
                if (rtk != null && rtk.Length > 0) {
                    return rtk;
                }
                try {
                    int errorCode = 0;
                    // Any exception from this call is swallowed and errorCode is ignored, so rtk
                    // keeps its earlier value, which by this point is null or empty.
                    rtk = sbx200b.a(815, typeof(Officeencryptor) ,  ref errorCode);
                } catch (Exception) {}
                if (!string.IsNullOrEmpty(rtk)) { sbx200e.a(rtk); }
                // The getter never returns null: a null key comes back as the empty string.
                if (rtk != null) { return rtk; }
                return "";
            }
            // The value "-" clears the key and passes an empty string to sbx200e.a, while null or
            // empty values are ignored and leave the current key in place. Setting a key here does
            // not touch rtk_pass.
            set {
                if (value == "-") { rtk = null; sbx200e.a(""); }
                else if (value != null && value.Length > 0) { rtk = value; sbx200e.a(rtk); }
            }
        }
        private static readonly object licenseManagerLock = new object();
        private System.ComponentModel.License lob;
        private static object httpCtx = null;

        private static object GetHttpContextBase() {
            return null;
        }
        private static object GetHttpContext() {
            try { 
                return httpCtx??GetHttpContextBase();
            } catch {
                return null;
            }
        }
        /// <summary>
        /// Inner object behind every forwarding property, Config and Encrypt. It is created once in
        /// the constructor from this instance and syncObj.
        /// </summary>
        private sbx200db obj;
        /// <summary>
        /// Fresh object made in the constructor and handed to obj. SyncRoot does not read this
        /// field but asks obj.
        /// </summary>
        private object syncObj;
        private string rtk;
        /// <summary>
        /// True once sbx200q.a() has returned true in the constructor, or once the sbx200b.a call
        /// has returned in the constructor, Config or Encrypt. Later Config and Encrypt calls then
        /// skip that call.
        /// </summary>
        private bool rtk_pass = false;

        /// <summary>Creates instance of Officeencryptor class.</summary>
        public Officeencryptor() : this(null, null) {}

        /// <summary>Creates instance of the component class with the specified runtime license key.</summary>
        /// <param name='rtk'>Runtime license key for the component.</param>
        public Officeencryptor(string rtk) : this(null, rtk) {}
    
        /// <summary>Creates instance of Officeencryptor class.</summary>
        /// <param name='container'>Container for the component.</param>
        public Officeencryptor(IContainer container) : this(container, null) {}

        /// <summary>Creates instance of the component class with the specified container and runtime license key.</summary>
        /// <param name='container'>Container for the component.</param>
        /// <param name='rtk'>Runtime license key for the component.</param>
        public Officeencryptor(IContainer container, string rtk) {
            if (container != null) { container.Add(this as IComponent); }
            sbx200e.a();
            // Seeds obj with "Default", 0 and three empty strings through the same calls the
            // EncryptionAlgorithm, EncryptionType, InputFile, OutputFile and Password setters
            // make. An sbx200m thrown here is swallowed so construction still finishes.
            try {
                syncObj = new Object();
                obj = new sbx200db(this, syncObj);
                obj.c("Default");
                obj.a(0);
                obj.af("");
                obj.a("");
                obj.b("");
            } catch (sbx200m) {
            }
            // When sbx200q.a() returns true, the rtk argument is ignored entirely.
            if(sbx200q.a()) { rtk_pass = true; return; }
            // A non-null key, even an empty one, is stored and checked right away, so later Config
            // and Encrypt calls skip the check. With a null key, rtk_pass stays false and the
            // check waits for the first of those calls.
            if(rtk != null) {
                this.rtk = rtk;
                sbx200b.a(815, typeof(Officeencryptor), rtk);
                rtk_pass = true;
                sbx200e.a(rtk);
                return;
            }
        }

        private void MyDispose() {
            // Clears lob after disposing it, so a repeated call does not dispose it again.
            if (lob != null) { lob.Dispose(); lob = null; }
            if (obj != null) { obj.Dispose(); }
        }

        /// <summary>Release all resources used by this object.</summary>
        protected virtual void Dispose(Boolean disposing) {
            // Only the disposing path does any work; a call with false releases nothing.
            if (disposing) { MyDispose(); }
        }

        /// <summary>Release all resources used by this object.</summary>
        public void Dispose() {
            Dispose(true);
            // Tells the runtime not to finalize this instance, because cleanup has already run.
            System.GC.SuppressFinalize(this);
        }

        #region Events

        public delegate void OnSupercoreInterceptHandler(object sender, OfficeencryptorSupercoreInterceptEventArgs e);
        /// <summary>Allows to work with underlying SBB component.</summary>
        [Description("Allows to work with underlying SBB component.")]
        public event OnSupercoreInterceptHandler OnSupercoreIntercept;

        public delegate void OnErrorHandler(object sender, OfficeencryptorErrorEventArgs e);
        /// <summary>Information about errors during signing.</summary>
        [Description("Information about errors during signing.")]
        public event OnErrorHandler OnError;

        public delegate void OnNotificationHandler(object sender, OfficeencryptorNotificationEventArgs e);
        /// <summary>This event notifies the application about an underlying control flow event.</summary>
        [Description("This event notifies the application about an underlying control flow event.")]
        public event OnNotificationHandler OnNotification;
        /// <summary>Gets or sets an object that can be used to synchronize access to this component.</summary>
        [Browsable(false)]
        [Description("Gets or sets an object that can be used to synchronize access to this component.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Object SyncRoot {
            // Both accessors go straight to obj without the sbx200m wrapping the other properties
            // use. The setter reaches obj through its sbx200s view.
            get { return obj.du(); }
            set { ((sbx200s)obj).h(value); }
        }

        /// <summary>This event is fired when SupercoreIntercept event happens.</summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void FireSupercoreIntercept(int opId, string id, object sbbObj) {
            // Event args are built only when there is a subscriber, and Charset is read from
            // obj.l() before the handler runs.
            if (OnSupercoreIntercept != null) {
                OfficeencryptorSupercoreInterceptEventArgs e = new OfficeencryptorSupercoreInterceptEventArgs();
                e.Charset = obj.l();
                e._opId = opId;e._id = id;e._obj = sbbObj;
                try {
                    OnSupercoreIntercept(this, e);
                } catch (Exception ex) {
                  // The handler's exception is wrapped with code -1 and this message prefix,
                  // reported through OnError when that has subscribers, then passed to obj.a. It
                  // is not rethrown here.
                  sbx200m es = new sbx200m(ex, -1, "An unhandled error occurred in the SupercoreIntercept event handler: " + ex.Message);
                    if (OnError != null) {
                        OfficeencryptorErrorEventArgs errorArgs = new OfficeencryptorErrorEventArgs();
                        errorArgs._ErrorCode = es.a();errorArgs._Description = es.b();
                        OnError(this, errorArgs);
                    }
                    obj.a(es);
                }
            }
        }

        /// <summary>This event is fired when Error event happens.</summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void FireError(int errorCode, string description) {
            if (OnError != null) {
                OfficeencryptorErrorEventArgs e = new OfficeencryptorErrorEventArgs();
                e.Charset = obj.l();
                e._ErrorCode = errorCode;e._Description = description;
                try {
                    OnError(this, e);
                } catch (Exception ex) {
                  // Unlike the other Fire methods, this one does not report a failing handler
                  // through OnError, because that would call the same failing handler again.
                  sbx200m es = new sbx200m(ex, -1, "An unhandled error occurred in the Error event handler: " + ex.Message);
                    obj.a(es);
                }
            }
        }

        /// <summary>This event is fired when Notification event happens.</summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void FireNotification(string eventID, string eventParam) {
            if (OnNotification != null) {
                OfficeencryptorNotificationEventArgs e = new OfficeencryptorNotificationEventArgs();
                e.Charset = obj.l();
                e._EventID = eventID;e._EventParam = eventParam;
                try {
                    OnNotification(this, e);
                } catch (Exception ex) {
                  // Same handling as FireSupercoreIntercept: wrap with code -1, report through
                  // OnError if present, then hand it to obj.a.
                  sbx200m es = new sbx200m(ex, -1, "An unhandled error occurred in the Notification event handler: " + ex.Message);
                    if (OnError != null) {
                        OfficeencryptorErrorEventArgs errorArgs = new OfficeencryptorErrorEventArgs();
                        errorArgs._ErrorCode = es.a();errorArgs._Description = es.b();
                        OnError(this, errorArgs);
                    }
                    obj.a(es);
                }
            }
        }

        #endregion
		#region Properties

        /// <summary>Defines the format of the Office document.</summary>
        [Browsable(false),ReadOnly(true),DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Category("OfficeEncryptor"), DefaultValue(OfficeencryptorDocumentFormats.odfUnknown), Description("Defines the format of the Office document.")]
        public OfficeencryptorDocumentFormats DocumentFormat  {
            get {
                // This try/catch shape repeats in every property below. Only sbx200m is turned
                // into ZalreNoOfficeencryptorException; any other exception type passes through
                // unchanged.
                try {
                    // The int from obj.cl() is cast straight to the enum, so a number with no
                    // named member comes back as an unnamed enum value, not an error.
                    return (OfficeencryptorDocumentFormats) obj.cl();
                } catch (sbx200m e) {
                    throw new ZalreNoOfficeencryptorException(e);
                }
            }
        }

        /// <summary>The encryption algorithm used to encrypt the document.</summary>
        [Browsable(true),Category("OfficeEncryptor"),DefaultValue("Default"),Description("The encryption algorithm used to encrypt the document.")]
        public string EncryptionAlgorithm  {
            get {
                try {
                    return obj.m();
                } catch (sbx200m e) {
                    throw new ZalreNoOfficeencryptorException(e);
                }
            }
            set {
                try {
                    // Any string, null included, goes to obj.c unchecked; the constructor seeds it
                    // with "Default".
                    obj.c(value);
                } catch (sbx200m e) {
                    throw new ZalreNoOfficeencryptorException(e);
                }
            }
        }

        /// <summary>The encryption type used to encrypt the document.</summary>
        [Browsable(true),Category("OfficeEncryptor"),DefaultValue(OfficeencryptorEncryptionTypes.oetDefault),Description("The encryption type used to encrypt the document.")]
        public OfficeencryptorEncryptionTypes EncryptionType  {
            get {
                try {
                    return (OfficeencryptorEncryptionTypes) obj.i();
                } catch (sbx200m e) {
                    throw new ZalreNoOfficeencryptorException(e);
                }
            }
            set {
                try {
                    // The enum is sent as its underlying int, with no range check in this class.
                    obj.a((int) value);
                } catch (sbx200m e) {
                    throw new ZalreNoOfficeencryptorException(e);
                }
            }
        }

        /// <summary>Use this property to pass the input to component in the byte array form.</summary>
        [Browsable(false),DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Category("OfficeEncryptor"), Description("Use this property to pass the input to component in the byte array form.")]
        public byte[] InputBytes  {
            get {
                try {
                    // Returns what obj.cj() gives as is; only the setter makes a copy.
                    return obj.cj();
                } catch (sbx200m e) {
                    throw new ZalreNoOfficeencryptorException(e);
                }
            }
            set {
                try {
                    // Clones the caller's array so later changes to it do not reach obj; null is
                    // passed on as null.
                    obj.d(value!=null?(byte[]) value.Clone():null);
                } catch (sbx200m e) {
                    throw new ZalreNoOfficeencryptorException(e);
                }
            }
        }

        /// <summary>The Office file to be encrypted.</summary>
        [Browsable(true),Category("OfficeEncryptor"),DefaultValue(""),Description("The Office file to be encrypted.")]
        public string InputFile  {
            get {
                try {
                    return obj.ch();
                } catch (sbx200m e) {
                    throw new ZalreNoOfficeencryptorException(e);
                }
            }
            set {
                try {
                    obj.af(value);
                } catch (sbx200m e) {
                    throw new ZalreNoOfficeencryptorException(e);
                }
            }
        }

        /// <summary>Stream containing the Office document.</summary>
        [Browsable(false),Category("OfficeEncryptor"),DefaultValue((object)null),DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Description("Stream containing the Office document.")]
        public Stream InputStream  {
            get {
                try {
                    return obj.ci();
                } catch (sbx200m e) {
                    throw new ZalreNoOfficeencryptorException(e);
                }
            }
            set {
                try {
                    // The stream is handed to obj as is, and nothing in this class opens, rewinds
                    // or closes it.
                    obj.b(value);
                } catch (sbx200m e) {
                    throw new ZalreNoOfficeencryptorException(e);
                }
            }
        }

        /// <summary>Use this property to read the output the component object has produced.</summary>
        [Browsable(false),ReadOnly(true),DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Category("OfficeEncryptor"), Description("Use this property to read the output the component object has produced.")]
        public byte[] OutputBytes  {
            get {
                try {
                    // The value is whatever obj.e() returns, with no copy made in this class.
                    return obj.e();
                } catch (sbx200m e) {
                    throw new ZalreNoOfficeencryptorException(e);
                }
            }
        }

        /// <summary>Defines where to save the encrypted document.</summary>
        [Browsable(true),Category("OfficeEncryptor"),DefaultValue(""),Description("Defines where to save the encrypted document.")]
        public string OutputFile  {
            get {
                try {
                    return obj.c();
                } catch (sbx200m e) {
                    throw new ZalreNoOfficeencryptorException(e);
                }
            }
            set {
                try {
                    // Uses the string overload of obj.a, the same name the OutputStream setter
                    // calls with a Stream.
                    obj.a(value);
                } catch (sbx200m e) {
                    throw new ZalreNoOfficeencryptorException(e);
                }
            }
        }

        /// <summary>The stream where the encrypted document would be saved.</summary>
        [Browsable(false),Category("OfficeEncryptor"),DefaultValue((object)null),DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Description("The stream where the encrypted document would be saved.")]
        public Stream OutputStream  {
            get {
                try {
                    return obj.d();
                } catch (sbx200m e) {
                    throw new ZalreNoOfficeencryptorException(e);
                }
            }
            set {
                try {
                    // Calls the Stream overload of obj.a; the OutputFile setter uses the string
                    // overload of the same name.
                    obj.a(value);
                } catch (sbx200m e) {
                    throw new ZalreNoOfficeencryptorException(e);
                }
            }
        }

        /// <summary>The password used for decryption.</summary>
        [Browsable(true),Category("OfficeEncryptor"),DefaultValue(""),Description("The password used for decryption.")]
        public string Password  {
            get {
                try {
                    return obj.g();
                } catch (sbx200m e) {
                    throw new ZalreNoOfficeencryptorException(e);
                }
            }
            set {
                try {
                    // Uses the string overload of obj.b, while the InputStream setter calls the
                    // Stream overload.
                    obj.b(value);
                } catch (sbx200m e) {
                    throw new ZalreNoOfficeencryptorException(e);
                }
            }
        }


        #endregion
		#region Methods

        public string Config(string configurationString) {
            // Runs the deferred sbx200b.a call with the stored key. rtk_pass is set only after
            // that call returns, so if it throws, the next Config or Encrypt call tries again.
            if (!rtk_pass) { sbx200b.a(815, typeof(Officeencryptor), rtk); rtk_pass = true; }
            // Only an exact, case-sensitive "NodeID" is answered by sbx200c.a() without consulting
            // obj. Any other string, null included, goes to obj.bn.
            if(configurationString == "NodeID") return nsoftware.ZalreNo.sbx200c.a(); 
            try {
                return obj.bn(configurationString);
            } catch (sbx200m e) {
                throw new ZalreNoOfficeencryptorException(e);
            }
        }

        /// <summary>Encrypts the specified Office document.</summary>
        public void Encrypt() {
            // Same one-time deferred call as in Config, so Encrypt works without a Config call
            // first.
            if (!rtk_pass) { sbx200b.a(815, typeof(Officeencryptor), rtk); rtk_pass = true; }
            try {
                // Inner errors are rethrown as ZalreNoOfficeencryptorException so callers
                // only need to catch the public exception type.
                obj.ao();
            } catch (sbx200m e) {
                throw new ZalreNoOfficeencryptorException(e);
            }
        }


        #endregion
    }
}
