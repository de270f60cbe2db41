/*
 * Exposes a compression component as a thin public wrapper. Its properties, Compress and Config
 * forward to one inner sbx200cm object, which the constructor builds with this instance and a
 * private lock object. Every member but SyncRoot rethrows an sbx200m from that object as
 * ZalreNoMessagecompressorException. The constructor gives the inner object the level and paths
 * that the DefaultValue attributes name. A runtime key can come through the constructor or
 * RuntimeLicense, or be looked up on read; rtk_pass records that the sbx200b.a call with 275 has
 * run, so Compress and Config repeat it only until it first returns. The Fire methods raise the
 * public events and pass a throwing handler's exception to OnError and then to the inner object.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using nsoftware.ZalreNo;

namespace nsoftware.ZalreNo {
  /// <summary>
  /// Public wrapper that forwards every property and method to an inner sbx200cm object and
  /// converts its sbx200m exceptions into ZalreNoMessagecompressorException.
  /// </summary>
  public class Messagecompressor : IDisposable, sbx200cl, sbx200o {
    #region Private fields

    /// <summary>
    /// Inner object that all the forwarding goes to; it is created once in the constructor and
    /// disposed in MyDispose, and stays null if its own constructor threw.
    /// </summary>
    sbx200cm obj;
    /// <summary>
    /// Lock object handed to the inner object at construction; SyncRoot reads and replaces through
    /// obj, not through this field.
    /// </summary>
    object syncObj;

    #endregion

    #region Private methods
    /// <summary>
    /// Runtime key: null until the constructor, the RuntimeLicense setter or the getter's lookup
    /// fills it, and set back to null only by the setter value "-".
    /// </summary>
    private string rtk;
    /// <summary>
    /// True once the key step needs no further run: after sbx200q.a() returns true, after the
    /// constructor's sbx200b.a call, or after the first such call in Compress or Config returns.
    /// </summary>
    private bool rtk_pass;
    /// <summary>
    /// Disposed and then nulled in MyDispose, so a second Dispose skips it.
    /// </summary>
    private License lob; // license object -- used to check design-time licenses

#pragma warning disable CS0169
    private static readonly object licenseManagerLock = new object();

    private static object httpCtx = null;

    private static object GetHttpContextBase()
    {
      return null;
    }

    /// <summary>
    /// Returns httpCtx when it is set, otherwise the result of GetHttpContextBase, which is null;
    /// any exception also yields null.
    /// </summary>
    private static object GetHttpContext() {
      try {
        return httpCtx != null
                 ? httpCtx
                 : GetHttpContextBase();
      } catch {
        return null;
      }
    }
#pragma warning restore CS0169
    #endregion
    #region Constructor/Destructor

    /// <summary>
    /// Each shorter constructor forwards to the two-argument one, passing null for whatever it
    /// omits.
    /// </summary>
    public Messagecompressor() : this(null, null){}

    public Messagecompressor(string rtk) : this(null, rtk){}

    public Messagecompressor(IContainer container) : this(container, null){}

    public Messagecompressor(IContainer container, string rtk) {
      if (container != null) container.Add(this as IComponent);

      sbx200e.a();
      try {
        syncObj = new object();
        obj = new sbx200cm(this, syncObj);
        // These are the calls the CompressionLevel, InputFile and OutputFile setters make, so the
        // inner object starts with level 6 and empty input and output paths, the values in the
        // DefaultValue attributes.
        obj.c(6);
        obj.e("");
        obj.f("");
        
      }
      catch (sbx200m e) {}
      // An sbx200m thrown while building or seeding obj is swallowed, so construction still
      // reaches the key steps. When sbx200q.a() is true, those steps are marked done and never run
      // for this instance.
      if (sbx200q.a()) {rtk_pass = true; return;}
      
      // A null key leaves rtk_pass false, which defers the sbx200b.a call to the first Compress or
      // Config. Any non-null key, even an empty one, is stored and checked right away.
      if (rtk != null) {
        this.rtk = rtk;
        sbx200b.a(275, typeof(Messagecompressor), rtk);
        rtk_pass = true;
        
      sbx200e.a(rtk);
      return;
      }
      
      
    }

    /// <summary>
    /// Releases the license object once, then disposes obj only if construction produced one.
    /// </summary>
    private void MyDispose() {
      if (this.lob != null) {
        this.lob.Dispose();
        this.lob = null;
      }
      if (obj != null) obj.Dispose();
    }

    [Browsable(false)]
    [DefaultValueAttribute("")]
    [DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
    [Category("MessageCompressor")]
    [Description("Runtime license key (derived automatically from the development license).")]
    public string RuntimeLicense {
      // A non-empty cached key returns at once. Otherwise the ref-state overload of sbx200b.a is
      // asked for one; if it throws, the exception is ignored and rtk keeps its null or empty
      // value.
      get {
        if (rtk != null && rtk.Length > 0) return rtk;

        try {
                int state = 0;
                rtk = sbx200b.a(275, typeof(Messagecompressor), ref state);
              }
        catch (Exception ex) {}

        // Only a non-empty result reaches sbx200e.a. An empty result is stored but fails the
        // length check above, so the next read looks the key up again. A null result comes back as
        // "".
        if (!string.IsNullOrEmpty(rtk)) sbx200e.a(rtk);
        return rtk != null? rtk : "";
      }
      // Null or empty values are ignored, so they never clear an existing key; only "-" does.
      set {
        if (value == "-") {rtk = null; sbx200e.a(""); return;} // special value to erase key from memory; needed by .NET component model
        if (value != null && value.Length > 0) {rtk = value; sbx200e.a(rtk);}
        
      }
    }

    /// <summary>
    /// Only the disposing path releases anything; a call with false does nothing.
    /// </summary>
    protected virtual void Dispose(bool disposing) {
      if (disposing) MyDispose();
    }

    public void Dispose() {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    #endregion

    /// <summary>
    /// Occurs when SupercoreIntercepts intercept parameters.
    /// </summary>
    [Description("Allows to work with underlying SBB component.")]    public event OnSupercoreInterceptHandler OnSupercoreIntercept;
    /// <summary>
    /// Handlers get this wrapper as sender, because each Fire method passes this.
    /// </summary>
    public delegate void OnSupercoreInterceptHandler(object sender, MessagecompressorSupercoreInterceptEventArgs e);
    
    /// <summary>
    /// Fired when information is available about errors during PKCS#7 message encryption.
    /// </summary>
    [Description("Information about errors during PKCS#7 message encryption.")]    public event OnErrorHandler OnError;
    /// <summary>
    /// Besides FireError, the other two Fire methods raise this event when their handlers throw,
    /// using the wrapped exception's code and text.
    /// </summary>
    public delegate void OnErrorHandler(object sender, MessagecompressorErrorEventArgs e);
    
    /// <summary>
    /// This event notifies the application about an underlying control flow event.
    /// </summary>
    [Description("This event notifies the application about an underlying control flow event.")]    public event OnNotificationHandler OnNotification;
    public delegate void OnNotificationHandler(object sender, MessagecompressorNotificationEventArgs e);
    
    /// <summary>
    /// An object that can be used to synchronize access to this instance.
    /// </summary>
    [Description("Gets or sets an object that can be used to synchronize access to this component.")]    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public object SyncRoot {
      // Unlike the other properties, neither accessor here catches sbx200m, so one thrown by obj
      // reaches the caller unwrapped.
      get { return obj.du(); }
      set { obj.h(value); }
    }


    
    [EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
    public void FireSupercoreIntercept(int opId, string id, object sbbObj) {
      // Without a subscriber, nothing is built or raised; otherwise the arguments carry obj's
      // charset plus the given id values and object.
      if (OnSupercoreIntercept != null) {
        MessagecompressorSupercoreInterceptEventArgs e = new MessagecompressorSupercoreInterceptEventArgs();        e.Charset = obj.l();
        e._opId = opId;
        e._id = id;
        e._obj = (object)sbbObj;
        // A handler exception is wrapped in an sbx200m built with -1 and a message naming the
        // event. For example, a handler throwing "boom" yields "An unhandled error occurred in the
        // SupercoreIntercept event handler: boom". OnError then receives that sbx200m's code and
        // text, and the sbx200m is passed to obj through sbx200s.a. If the OnError handler itself
        // throws, that exception escapes and sbx200s.a is skipped.
        try {OnSupercoreIntercept(this, e);}
        catch (Exception ex) {
          sbx200m ecp = new sbx200m((object)ex, -1, "An unhandled error occurred in the SupercoreIntercept event handler: " + ex.Message);
          if (OnError != null) {
            MessagecompressorErrorEventArgs errorEvent = new MessagecompressorErrorEventArgs();
            errorEvent._ErrorCode = (int)ecp.a();
            errorEvent._Description = ecp.b();
            OnError(this, errorEvent);
          }
          ((sbx200s)obj).a((Exception)ecp);
        }
      }
    }

    [EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
    public void FireError(int errorCode, string description) {
      // A failure in the Error handler is not reported to OnError again, which keeps a throwing
      // Error handler from being called for its own exception; the sbx200m goes straight to obj.
      if (OnError != null) {
        MessagecompressorErrorEventArgs e = new MessagecompressorErrorEventArgs();        e.Charset = obj.l();
        e._ErrorCode = (int)errorCode;
        e._Description = (string)description;
        try {OnError(this, e);}
        catch (Exception ex) {
          sbx200m ecp = new sbx200m((object)ex, -1, "An unhandled error occurred in the Error event handler: " + ex.Message);
          ((sbx200s)obj).a((Exception)ecp);
        }
      }
    }

    [EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
    public void FireNotification(string eventID, string eventParam) {
      if (OnNotification != null) {
        MessagecompressorNotificationEventArgs e = new MessagecompressorNotificationEventArgs();        e.Charset = obj.l();
        e._EventID = (string)eventID;
        e._EventParam = (string)eventParam;
        // Handler failures follow the same path as in FireSupercoreIntercept, with "Notification"
        // in the message.
        try {OnNotification(this, e);}
        catch (Exception ex) {
          sbx200m ecp = new sbx200m((object)ex, -1, "An unhandled error occurred in the Notification event handler: " + ex.Message);
          if (OnError != null) {
            MessagecompressorErrorEventArgs errorEvent = new MessagecompressorErrorEventArgs();
            errorEvent._ErrorCode = (int)ecp.a();
            errorEvent._Description = ecp.b();
            OnError(this, errorEvent);
          }
          ((sbx200s)obj).a((Exception)ecp);
        }
      }
    }
    
    /// <summary>
    /// Specifies the compression level to apply (1-9).
    /// </summary>
    [DefaultValueAttribute(6)]
    [Category("MessageCompressor")]
    [Description("Compression level to apply (1-9).")]
    [Browsable(true)]
    public int CompressionLevel {
      get {
        try {
          // Only sbx200m is translated here and in the properties below; any other exception from
          // obj passes through unchanged. This wrapper does not check the value against 1-9.
          return obj.u();
        } catch(sbx200m e) {
          throw new ZalreNoMessagecompressorException((sbx200m)e);
        }
      }
      set {
        try {
          obj.c((int)value);
        } catch(sbx200m e) {
          throw new ZalreNoMessagecompressorException((sbx200m)e);
        }
      }
    }
    
    /// <summary>
    /// Property to tranfer input data to the component in byte array form.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Category("MessageCompressor")]
    [Description("Use this property to pass the input to component in the byte array form.")]
    public byte[] InputBytes {
      get {
        try {
          return obj.s();
        } catch(sbx200m e) {
          throw new ZalreNoMessagecompressorException((sbx200m)e);
        }
      }
      set {
        try {
          // A non-null array is cloned, so later changes to the caller's array do not reach what
          // obj holds; null is passed on as null.
          obj.a(((value != null) ? ((value is ICloneable) ? (byte[])((ICloneable)value).Clone() : (byte[])value) : null));
        } catch(sbx200m e) {
          throw new ZalreNoMessagecompressorException((sbx200m)e);
        }
      }
    }
    
    /// <summary>
    /// Specifies the path to the source uncompressed file.
    /// </summary>
    [DefaultValueAttribute("")]
    [Browsable(true)]
    [Description("Path to the source (uncompressed) file.")]
    [Category("MessageCompressor")]
    public string InputFile {
      get {
        try {
          return obj.o();
        } catch(sbx200m e) {
          throw new ZalreNoMessagecompressorException((sbx200m)e);
        }
      }
      set {
        try {
          obj.e((string)value);
        } catch(sbx200m e) {
          throw new ZalreNoMessagecompressorException((sbx200m)e);
        }
      }
    }
    
    /// <summary>
    /// Points to the source stream containing the uncompressed data.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [DefaultValue(null)]
    [Category("MessageCompressor")]
    [Description("A stream containing the source data.")]
    public System.IO.Stream InputStream {
      get {
        try {
          return obj.q();
        } catch(sbx200m e) {
          throw new ZalreNoMessagecompressorException((sbx200m)e);
        }
      }
      set {
        try {
          // The stream object itself is handed over, with no copy made here.
          obj.a(value);
        } catch(sbx200m e) {
          throw new ZalreNoMessagecompressorException((sbx200m)e);
        }
      }
    }
    
    /// <summary>
    /// Property to retrieve the output data from the component in byte array form.
    /// </summary>
    [Browsable(false)]
    [Category("MessageCompressor")]
    [Description("Use this property to read the output the component object has produced.")]
    [ReadOnly(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public byte[] OutputBytes {
      get {
        try {
          // Returns obj's array as is; this getter makes no copy.
          return obj.t();
        } catch(sbx200m e) {
          throw new ZalreNoMessagecompressorException((sbx200m)e);
        }
      }
    }
    
    /// <summary>
    /// Specifies the path to the destination compressed file.
    /// </summary>
    [Browsable(true)]
    [DefaultValueAttribute("")]
    [Description("Path to the destination (compressed) file.")]
    [Category("MessageCompressor")]
    public string OutputFile {
      get {
        try {
          return obj.p();
        } catch(sbx200m e) {
          throw new ZalreNoMessagecompressorException((sbx200m)e);
        }
      }
      set {
        try {
          obj.f((string)value);
        } catch(sbx200m e) {
          throw new ZalreNoMessagecompressorException((sbx200m)e);
        }
      }
    }
    
    /// <summary>
    /// Points to the destination stream to save the compressed output.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [DefaultValue(null)]
    [Description("A stream to save the compressed data.")]
    [Category("MessageCompressor")]
    [Browsable(false)]
    public System.IO.Stream OutputStream {
      get {
        try {
          return obj.r();
        } catch(sbx200m e) {
          throw new ZalreNoMessagecompressorException((sbx200m)e);
        }
      }
      set {
        try {
          // As with InputStream, the caller's stream object is passed on directly.
          obj.b(value);
        } catch(sbx200m e) {
          throw new ZalreNoMessagecompressorException((sbx200m)e);
        }
      }
    }
    
    /// <summary>
    /// Processes an input file or stream, compress its contents and returns an output file or stream containing the compressed data.
    /// </summary>
    public void Compress() {if (!rtk_pass) {sbx200b.a(275, typeof(Messagecompressor), rtk); rtk_pass = true;}
      // If sbx200b.a throws in the check just before this line, it leaves rtk_pass false and
      // escapes untranslated, so the next call retries it.
      try {obj.v();}
      catch(sbx200m e) {
        throw new ZalreNoMessagecompressorException((sbx200m)e);
      }
    }
    
    /// <summary>
    /// Sets or retrieves a configuration setting.
    /// </summary>
    public string Config(string configurationString) {if (!rtk_pass) {sbx200b.a(275, typeof(Messagecompressor), rtk); rtk_pass = true;}
      // Only the exact, case-sensitive string "NodeID" is answered by sbx200c.a() without
      // consulting obj or wrapping errors; every other string goes to obj.bn.
      if (configurationString == "NodeID") return sbx200c.a();
      try { return obj.bn(configurationString);}
      catch(sbx200m e) {
        throw new ZalreNoMessagecompressorException((sbx200m)e);
      }
    }
    
}
}
