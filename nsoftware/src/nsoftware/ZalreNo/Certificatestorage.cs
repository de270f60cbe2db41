/*
 * Wraps a certificate store behind a component: the constructors register with an optional
 * container, create the inner object obj with a shared lock object, and settle the run-time key.
 * The properties and operation methods then forward to obj, converting its sbx200m exceptions into
 * ZalreNo exception types. Before its first forward, each operation runs a one-time key call
 * guarded by rtk_pass, unless the constructor has already set that flag. Four events are raised
 * through the public Fire methods, which build event args, call the subscribed handler, and route
 * any handler exception through OnError and back into obj. Dispose releases lob and then obj.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.IO;
using System.Runtime.InteropServices;
using nsoftware.ZalreNo;
namespace nsoftware.ZalreNo {
    public class Certificatestorage : IDisposable, sbx200a0, sbx200o {
      /// <summary>
      /// Inner object created by the constructor from this instance and syncObj; the properties,
      /// operation methods and Fire methods all call into it, and it is disposed with the
      /// component.
      /// </summary>
      private sbx200a1 obj = null;
      /// <summary>
      /// Created together with obj and passed to its constructor; this class never locks on it
      /// itself.
      /// </summary>
      private object syncObj = null;
      /* 
       If a run-time key was not specified, use development licensing.
       Otherwise, just check the run-time key that was entered. 
     */
      private string rtk = null;
      /// <summary>
      /// Becomes true once the sbx200b.a(262, ...) call has completed for this instance, or when
      /// the constructor takes one of its early returns. While it is false, the next operation
      /// method makes that call first; if the call throws, the flag stays false and the call is
      /// repeated on the next operation.
      /// </summary>
      private bool rtk_pass = false;

      private static readonly object licenseManagerLock = new object();

      /* Initialization/uninitialization methods */
      private System.ComponentModel.License lob = null;
      private static object httpCtx = null;
      private static object GetHttpContextBase() {
        return null;
      }
      /// <summary>
      /// Returns httpCtx when it is non-null, otherwise the result of GetHttpContextBase, which is
      /// null; an exception from either path also yields null.
      /// </summary>
      private static object GetHttpContext() {
        try {
          return httpCtx ?? GetHttpContextBase();
        } catch {
          return null;
        }
      }
      
      /// <summary>
      /// The shorter constructors pass null for the missing container or key to the two-argument
      /// constructor, so all construction runs through it.
      /// </summary>
      public Certificatestorage()
        : this(null, null) {
      }
      
      public Certificatestorage(string rtk)
        : this(null, rtk) {
      }

      public Certificatestorage(IContainer container)
        : this(container, null) {
      }

      /// <summary>
      /// Container registration, the sbx200e.a() call and creation of obj all happen before key
      /// handling, so they are done even when the key step returns early.
      /// </summary>
      public Certificatestorage(IContainer container, string rtk) {
        if (container != null) {
          // Registration comes first, so the container already holds this instance if a later step
          // throws.
          container.Add(this as IComponent);
        }

        sbx200e.a();

        try {
          syncObj = new object();
          // obj receives this instance and the shared syncObj; an sbx200m thrown while building it
          // is caught, construction goes on, and obj stays null.
          obj = new sbx200a1(this, syncObj);
        }
        catch (sbx200m) {}
        

        // When sbx200q.a() returns true, the key is never examined: rtk_pass is set and a supplied
        // rtk is not even stored, so a later RuntimeLicense get tries to derive its own value.
        if (sbx200q.a()) {
          rtk_pass = true;
          return;
        }
        // A supplied key is stored and run through sbx200b.a(262, ...) at once, so an exception
        // from that call comes out of the constructor rather than the first operation. With no
        // key, rtk_pass stays false and the call waits for the first operation method.
        if (rtk != null) {
          this.rtk = rtk;
          sbx200b.a(262, typeof(Certificatestorage), rtk);
          rtk_pass = true;
          sbx200e.a(rtk);
          return;
        }
        
      }

      /* Dispose */
      private void MyDispose() {
        // lob is set to null after disposal so a second Dispose skips it; obj is released after
        // lob.
        if (lob != null) {
          lob.Dispose();
          lob = null;
        }
        if (obj != null) {
          ((IDisposable) obj).Dispose();
        }
      }

      /* Configuration Settings access */
      /// <summary>
      /// Runtime license key (derived automatically from the development license).
      /// </summary>
      [Browsable(false)]
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
      [Category("CertificateStorage")]
      [DefaultValue("")]
      [Description("Runtime license key (derived automatically from the development license).")]
      public string RuntimeLicense {
        get {
          // A stored non-empty key is returned as is; a null or empty rtk falls through to
          // derivation.
          if (rtk != null && rtk.Length > 0) {
            return rtk;
          }

            try {
              int r = 0;
              // The value written to r is not used; if the call throws, the exception is discarded
              // and rtk keeps whatever it held before.
              rtk = sbx200b.a(262, typeof(Certificatestorage), ref r);
            } catch (Exception){}
            // A derived non-empty key stays cached in rtk, so later gets return it from the first
            // check without repeating the call; it is also handed to sbx200e.a.
            if (!string.IsNullOrEmpty(rtk)) {
              sbx200e.a(rtk);
            }
            // Null is mapped to an empty string, so this getter never returns null.
            if (rtk != null) {
              return rtk;
            }
            return "";
        }
        set {
          // The single character "-" acts as a reset: it drops the stored key and clears the value
          // held by sbx200e, so the next get derives a key again.
          if (value == "-") {
            this.rtk = null;
            sbx200e.a("");
          }
          else if (value != null && value.Length > 0) {
            this.rtk = value;
            sbx200e.a(rtk);
          }
        }

      }

      /* Dispose */
      protected virtual void Dispose(bool disposing) {
        // Only the disposing path releases lob and obj; Dispose(false) does nothing.
        if (disposing) {
          MyDispose();
        }
      }

      public void Dispose() {
        Dispose(true);
        GC.SuppressFinalize(this);
      }

      /* Events */

      #region CertificatestorageEventDelegates
  /// <summary>
  /// Information about errors during certificate loading or saving.
  /// </summary>
  public delegate void OnErrorHandler(object sender, CertificatestorageErrorEventArgs e);
  /// <summary>
  /// This event notifies the application about an underlying control flow event.
  /// </summary>
  public delegate void OnNotificationHandler(object sender, CertificatestorageNotificationEventArgs e);
  /// <summary>
  /// This event is fired when a decryption password is needed.
  /// </summary>
  public delegate void OnPasswordNeededHandler(object sender, CertificatestoragePasswordNeededEventArgs e);
  /// <summary>
  /// Allows to work with underlying SBB component.
  /// </summary>
  public delegate void OnSupercoreInterceptHandler(object sender, CertificatestorageSupercoreInterceptEventArgs e);

      #endregion

      #region CertificatestorageEvents
      [Description("Allows to work with underlying SBB component.")]
      public event OnSupercoreInterceptHandler OnSupercoreIntercept;
      [Description("Information about errors during certificate loading or saving.")]
      public event OnErrorHandler OnError;
      [Description("This event notifies the application about an underlying control flow event.")]
      public event OnNotificationHandler OnNotification;
      [Description("This event is fired when a decryption password is needed.")]
      public event OnPasswordNeededHandler OnPasswordNeeded;

      #endregion

      /* Properties Access */
      

			/// <summary>
			/// Gets or sets an object that can be used to synchronize access to this component.
			/// </summary>
			[Browsable(false)]
			[Description("Gets or sets an object that can be used to synchronize access to this component.")]
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public Object SyncRoot {
			  // Reads come from obj.du() and writes go to obj through its sbx200s interface;
			  // syncObj is neither read nor written here.
			  get { return obj.du(); }
			  set { ((sbx200s)obj).h(value); }
			}

      
      

      /* Event Firing Methods */
      [EditorBrowsable(EditorBrowsableState.Never)]
      public void FireSupercoreIntercept(int opId, string id, Object sbbObj) {
        // Args are built and the handler invoked only when someone has subscribed; sbbObj is
        // passed through unchanged as Obj.
        if (OnSupercoreIntercept != null) {
          CertificatestorageSupercoreInterceptEventArgs e = new CertificatestorageSupercoreInterceptEventArgs();
          e.Charset = obj.l();
          e._opId = opId;
          e._id = id;
          e._obj = sbbObj;
          try {
            OnSupercoreIntercept(this, e);
          } catch (Exception ex) {
            // A handler exception is wrapped in an sbx200m with code -1 and a message naming the
            // event. It is not rethrown here: it is reported through OnError when that event has a
            // subscriber, and then passed to obj through sbx200s.
            sbx200m ex2 = new sbx200m(ex, -1, "An unhandled error occurred in the SupercoreIntercept event handler: " + ex.Message);
            if (OnError != null) {
              // A fresh args object is filled from ex2 instead of reusing e; its Charset is left
              // null.
              CertificatestorageErrorEventArgs e3 = new CertificatestorageErrorEventArgs();
              e3._ErrorCode = ex2.a();
              e3._Description = ex2.b();
              OnError(this, e3);
            }
            ((sbx200s)obj).a(ex2);
          }
        }

      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public void FireError(int errorCode, string description) {
        // Same pattern as FireSupercoreIntercept, except that a failing OnError handler is not
        // reported through OnError again, since that would call the handler that just failed from
        // inside its own catch.
        if (OnError != null) {
          CertificatestorageErrorEventArgs e = new CertificatestorageErrorEventArgs();
          e.Charset = obj.l();
          e._ErrorCode = errorCode;
          e._Description = description;
          try {
            OnError(this, e);
          } catch (Exception ex) {
            sbx200m ex2 = new sbx200m(ex, -1, "An unhandled error occurred in the Error event handler: " + ex.Message);
            ((sbx200s)obj).a(ex2);
          }
        }

      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public void FireNotification(string eventID, string eventParam) {
        if (OnNotification != null) {
          CertificatestorageNotificationEventArgs e = new CertificatestorageNotificationEventArgs();
          e.Charset = obj.l();
          e._EventID = eventID;
          e._EventParam = eventParam;
          try {
            OnNotification(this, e);
          } catch (Exception ex) {
            sbx200m ex2 = new sbx200m(ex, -1, "An unhandled error occurred in the Notification event handler: " + ex.Message);
            if (OnError != null) {
              CertificatestorageErrorEventArgs e3 = new CertificatestorageErrorEventArgs();
              e3._ErrorCode = ex2.a();
              e3._Description = ex2.b();
              OnError(this, e3);
            }
            ((sbx200s)obj).a(ex2);
          }
        }

      }

      /// <summary>
      /// password and cancel are one-element in/out arrays: element 0 seeds the args and receives
      /// the handler's values afterwards. When a handler is subscribed, both arrays need at least
      /// one element; with no subscriber they are neither read nor written.
      /// </summary>
      [EditorBrowsable(EditorBrowsableState.Never)]
      public void FirePasswordNeeded(string neededFor, string[] password, bool[] cancel) {
        if (OnPasswordNeeded != null) {
          CertificatestoragePasswordNeededEventArgs e = new CertificatestoragePasswordNeededEventArgs();
          e.Charset = obj.l();
          e._NeededFor = neededFor;
          e._Password = password[0];
          e._Cancel = cancel[0];
          try {
            OnPasswordNeeded(this, e);
          } catch (Exception ex) {
            sbx200m ex2 = new sbx200m(ex, -1, "An unhandled error occurred in the PasswordNeeded event handler: " + ex.Message);
            if (OnError != null) {
              CertificatestorageErrorEventArgs e3 = new CertificatestorageErrorEventArgs();
              e3._ErrorCode = ex2.a();
              e3._Description = ex2.b();
              OnError(this, e3);
            }
            ((sbx200s)obj).a(ex2);
          }
          // The copy-back sits outside the try, so values a handler set before throwing still
          // reach the caller.
          password[0] = e._Password;
          cancel[0] = e._Cancel;
        }

      }

      
      
      
      /// <summary>
      /// A collection of certificates contained in the storage.
      /// </summary>
      [Category("CertificateStorage")]
      [Browsable(false)]
      [Description("A collection of certificates contained in the storage.")]
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
      public CertificateList Certificates {
        // Each get wraps the current result of obj.ad() in a new CertificateList, so two reads
        // return different wrapper objects; a null result stays null.
        get {
          try {
            sbx200t __val = obj.ad();
            return (__val != null) ? new CertificateList(__val, true, 0) : null;
          } catch (sbx200m ex) {
            // This getter and SelectedCertificates convert sbx200m to the general
            // ZalreNoException, while the other members use ZalreNoCertificatestorageException.
            throw new ZalreNoException(ex);
          }
        }
        
      }
      
      
      /// <summary>
      /// A pinned certificate.
      /// </summary>
      [Category("CertificateStorage")]
      [Browsable(false)]
      [Description("A pinned certificate.")]
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public Certificate PinnedCert {
        get {
          try {
            sbx200v __val = obj.ap();
            return (__val != null) ? new Certificate(__val) : null;
          } catch (sbx200m ex) {
            throw new ZalreNoCertificatestorageException(ex);
          }
        }
        
        set {
          try {
            // A null value is forwarded as null rather than rejected; a non-null one is passed as
            // its Unwrap() result.
            obj.a((value != null) ? value.Unwrap() : null);
          } catch (sbx200m ex) {
            throw new ZalreNoCertificatestorageException(ex);
          }
        }
      }
      /// <returns>True if value property should be stored at design-time; otherwise false.</returns>
      [EditorBrowsable(EditorBrowsableState.Never)]
      private bool ShouldSerializePinnedCert() {
        // Design-time serializers find this method by its ShouldSerialize name; it calls the
        // PinnedCert getter, so it can throw ZalreNoCertificatestorageException.
        return (PinnedCert != null);
      }

      /// <summary>
      /// A collection of selected certificates.
      /// </summary>
      [Category("CertificateStorage")]
      [Browsable(false)]
      [Description("A collection of selected certificates.")]
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
      public CertificateList SelectedCertificates {
        get {
          try {
            sbx200t __val = obj.ag();
            return (__val != null) ? new CertificateList(__val, true, 0) : null;
          } catch (sbx200m ex) {
            throw new ZalreNoException(ex);
          }
        }
        
      }
      
      
      /// <summary>
      /// Indicates whether the storage is in the open state.
      /// </summary>
      [ReadOnly(true)]
      [Category("CertificateStorage")]
      [Browsable(false)]
      [Description("Indicates whether the storage is in the open state.")]
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      [DefaultValue(false)]
      public bool Opened {
        get {
          try {
            return obj.ab();
          } catch (sbx200m ex) {
            throw new ZalreNoCertificatestorageException(ex);
          }
        }
        
      }
      
      
      /// <summary>
      /// A unique identifier of this storage.
      /// </summary>
      [ReadOnly(true)]
      [Browsable(true)]
      [Category("CertificateStorage")]
      [Description("A unique identifier of this storage.")]
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      [DefaultValue("")]
      public string StorageID {
        get {
          try {
            return obj.an();
          } catch (sbx200m ex) {
            throw new ZalreNoCertificatestorageException(ex);
          }
        }
        
      }
      
      
      /// <summary>
      /// Specifies the location of the currently opened storage.
      /// </summary>
      [Category("CertificateStorage")]
      [ReadOnly(true)]
      [Browsable(true)]
      [Description("Specifies the location of the currently opened storage.")]
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      [DefaultValue("")]
      public string StorageLocation {
        get {
          try {
            return obj.ao();
          } catch (sbx200m ex) {
            throw new ZalreNoCertificatestorageException(ex);
          }
        }
        
      }
      
      // Methods
      public void Add(byte[] data) {
        // Each operation method starts with this guard. If neither the constructor nor an earlier
        // operation has made the sbx200b.a(262, ...) call, it is made now with the current rtk,
        // which is null when no key was ever given; the flag then skips it on later calls.
        if (!rtk_pass) {
          sbx200b.a(262, typeof(Certificatestorage), rtk);
          rtk_pass = true;
        }
        
        try {
          // obj.a is overloaded and is reached from Add, AddFromStream, Close, CreateNew, Select
          // and the PinnedCert setter. The argument types alone pick the overload, so changing a
          // parameter type here changes which one runs.
          obj.a(data);
        } catch (sbx200m ex) {
          throw new ZalreNoCertificatestorageException(ex);
        }
      }
      
      public void AddFromFile(string filename) {
        if (!rtk_pass) {
          sbx200b.a(262, typeof(Certificatestorage), rtk);
          rtk_pass = true;
        }
        
        try {
          // obj.o takes a string here and an int in Remove; obj.n likewise serves Open with a
          // string and SelectChain with an int.
          obj.o(filename);
        } catch (sbx200m ex) {
          throw new ZalreNoCertificatestorageException(ex);
        }
      }
      
      public void AddFromStream(System.IO.Stream stream) {
        if (!rtk_pass) {
          sbx200b.a(262, typeof(Certificatestorage), rtk);
          rtk_pass = true;
        }
        
        try {
          obj.a(stream);
        } catch (sbx200m ex) {
          throw new ZalreNoCertificatestorageException(ex);
        }
      }
      
      public void AddPinned() {
        if (!rtk_pass) {
          sbx200b.a(262, typeof(Certificatestorage), rtk);
          rtk_pass = true;
        }
        
        try {
          obj.@as();
        } catch (sbx200m ex) {
          throw new ZalreNoCertificatestorageException(ex);
        }
      }
      
      public void Clear() {
        if (!rtk_pass) {
          sbx200b.a(262, typeof(Certificatestorage), rtk);
          rtk_pass = true;
        }
        
        try {
          obj.at();
        } catch (sbx200m ex) {
          throw new ZalreNoCertificatestorageException(ex);
        }
      }
      
      public void Close(bool save) {
        if (!rtk_pass) {
          sbx200b.a(262, typeof(Certificatestorage), rtk);
          rtk_pass = true;
        }
        
        try {
          obj.a(save);
        } catch (sbx200m ex) {
          throw new ZalreNoCertificatestorageException(ex);
        }
      }
      
      public string Config(string configurationString) {
        if (!rtk_pass) {
          sbx200b.a(262, typeof(Certificatestorage), rtk);
          rtk_pass = true;
        }
        

        // Only the exact, case-sensitive string "NodeID" is answered by sbx200c.a() without
        // reaching obj; every other string, including null, goes to obj.bn.
        if (configurationString == "NodeID") {
          return sbx200c.a();
        }
        
        try {
          return obj.bn(configurationString);
        } catch (sbx200m ex) {
          throw new ZalreNoCertificatestorageException(ex);
        }
      }
      
      public void CreateNew(string storageLocation, string storageID) {
        if (!rtk_pass) {
          sbx200b.a(262, typeof(Certificatestorage), rtk);
          rtk_pass = true;
        }
        
        try {
          obj.a(storageLocation, storageID);
        } catch (sbx200m ex) {
          throw new ZalreNoCertificatestorageException(ex);
        }
      }
      
      public void Open(string storageID) {
        if (!rtk_pass) {
          sbx200b.a(262, typeof(Certificatestorage), rtk);
          rtk_pass = true;
        }
        
        try {
          obj.n(storageID);
        } catch (sbx200m ex) {
          throw new ZalreNoCertificatestorageException(ex);
        }
      }
      
      public void Refresh() {
        if (!rtk_pass) {
          sbx200b.a(262, typeof(Certificatestorage), rtk);
          rtk_pass = true;
        }
        
        try {
          obj.aq();
        } catch (sbx200m ex) {
          throw new ZalreNoCertificatestorageException(ex);
        }
      }
      
      public void Remove(int index) {
        if (!rtk_pass) {
          sbx200b.a(262, typeof(Certificatestorage), rtk);
          rtk_pass = true;
        }
        
        try {
          // The index is not range-checked at this level; whatever obj.o throws as sbx200m comes
          // back as ZalreNoCertificatestorageException.
          obj.o(index);
        } catch (sbx200m ex) {
          throw new ZalreNoCertificatestorageException(ex);
        }
      }
      
      public void Select(string filter, bool privateKeyNeeded, int maxCount) {
        if (!rtk_pass) {
          sbx200b.a(262, typeof(Certificatestorage), rtk);
          rtk_pass = true;
        }
        
        try {
          // filter, privateKeyNeeded and maxCount are passed through unchanged, with no checks
          // here.
          obj.a(filter, privateKeyNeeded, maxCount);
        } catch (sbx200m ex) {
          throw new ZalreNoCertificatestorageException(ex);
        }
      }
      
      public void SelectChain(int index) {
        if (!rtk_pass) {
          sbx200b.a(262, typeof(Certificatestorage), rtk);
          rtk_pass = true;
        }
        
        try {
          obj.n(index);
        } catch (sbx200m ex) {
          throw new ZalreNoCertificatestorageException(ex);
        }
      }
      

      

    }
    // AboutCertificatestorageTypeEditor
    [ComVisible(false)]
    public class AboutCertificatestorageTypeEditor : sbx200a {
      /// <summary>
      /// Empty constructor; all behaviour of this editor comes from sbx200a.
      /// </summary>
      public AboutCertificatestorageTypeEditor() {
      }
    }
}
