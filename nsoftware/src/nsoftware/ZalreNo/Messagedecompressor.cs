/*
 * Wraps a decompression component the same way the compressor is wrapped. The properties,
 * Decompress and Config forward to one inner sbx200co object, built in the constructor with this
 * instance and a private lock object. Every member but SyncRoot rethrows an sbx200m from it as
 * ZalreNoMessagedecompressorException. There is no compression level, so the constructor sets only
 * the input and output paths. The key steps use 276 where the compressor uses 275, and rtk_pass
 * lets Decompress and Config make the sbx200b.a call only until it first returns. The Fire methods
 * raise the events and send a throwing handler's exception to OnError and then to obj.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using nsoftware.ZalreNo;

namespace nsoftware.ZalreNo {
  public class Messagedecompressor : IDisposable, sbx200cn, sbx200o {
    #region Private fields

    /// <summary>
    /// Target of every forwarded call; created in the constructor, disposed in MyDispose, and left
    /// null if its constructor throws.
    /// </summary>
    sbx200co obj;
    /// <summary>
    /// Passed to the inner object at construction; SyncRoot works through obj rather than this
    /// field.
    /// </summary>
    object syncObj;

    #endregion

    #region Private methods
    /// <summary>
    /// Key supplied to the constructor or RuntimeLicense, or found by the getter; the setter value
    /// "-" resets it to null.
    /// </summary>
    private string rtk;
    /// <summary>
    /// Set once the sbx200b.a step no longer needs to run: when sbx200q.a() is true, after the
    /// constructor's call with a key, or after the first call from Decompress or Config returns.
    /// </summary>
    private bool rtk_pass;
    /// <summary>
    /// Released and set to null in MyDispose, so repeated disposal skips it.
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
    /// Yields httpCtx if set, else GetHttpContextBase's null, and null on any exception.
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
    /// The shorter constructors pass null for the container or key they leave out.
    /// </summary>
    public Messagedecompressor() : this(null, null){}

    public Messagedecompressor(string rtk) : this(null, rtk){}

    public Messagedecompressor(IContainer container) : this(container, null){}

    public Messagedecompressor(IContainer container, string rtk) {
      if (container != null) container.Add(this as IComponent);

      sbx200e.a();
      try {
        syncObj = new object();
        obj = new sbx200co(this, syncObj);
        // These match the InputFile and OutputFile setters, so both paths start as "", as their
        // DefaultValue attributes state.
        obj.c("");
        obj.d("");
        
      }
      catch (sbx200m e) {}
      // An sbx200m from the lines above is swallowed and construction continues. If sbx200q.a() is
      // true, the key steps are marked done.
      if (sbx200q.a()) {rtk_pass = true; return;}
      
      // Without a key, the sbx200b.a call waits for the first Decompress or Config; with any
      // non-null key it runs here and is marked done.
      if (rtk != null) {
        this.rtk = rtk;
        sbx200b.a(276, typeof(Messagedecompressor), rtk);
        rtk_pass = true;
        
      sbx200e.a(rtk);
      return;
      }
      
      
    }

    /// <summary>
    /// Disposes the license object at most once, then obj if it was created.
    /// </summary>
    private void MyDispose() {
      if (this.lob != null) {
        this.lob.Dispose();
        this.lob = null;
      }
      if (obj != null) obj.Dispose();
    }

    [Category("MessageDecompressor")]
    [DefaultValueAttribute("")]
    [DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
    [Description("Runtime license key (derived automatically from the development license).")]
    [Browsable(false)]
    public string RuntimeLicense {
      // Returns a non-empty cached key directly; otherwise it tries the ref-state lookup and
      // ignores any exception from it.
      get {
        if (rtk != null && rtk.Length > 0) return rtk;

        try {
                int state = 0;
                rtk = sbx200b.a(276, typeof(Messagedecompressor), ref state);
              }
        catch (Exception ex) {}

        // Only a non-empty key is passed to sbx200e.a, and only such a key ends the lookups on
        // later reads; null becomes "".
        if (!string.IsNullOrEmpty(rtk)) sbx200e.a(rtk);
        return rtk != null? rtk : "";
      }
      // "-" clears the key; null and "" are ignored and leave any current key in place.
      set {
        if (value == "-") {rtk = null; sbx200e.a(""); return;} // special value to erase key from memory; needed by .NET component model
        if (value != null && value.Length > 0) {rtk = value; sbx200e.a(rtk);}
        
      }
    }

    /// <summary>
    /// Does nothing when disposing is false.
    /// </summary>
    protected virtual void Dispose(bool disposing) {
      if (disposing) MyDispose();
    }

    /// <summary>
    /// Runs the disposing path, then tells the runtime not to finalize this instance.
    /// </summary>
    public void Dispose() {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    #endregion

    /// <summary>
    /// Occurs when SupercoreIntercepts intercept parameters.
    /// </summary>
    [Description("Allows to work with underlying SBB component.")]    public event OnSupercoreInterceptHandler OnSupercoreIntercept;
    public delegate void OnSupercoreInterceptHandler(object sender, MessagedecompressorSupercoreInterceptEventArgs e);
    
    /// <summary>
    /// Fired when information is available about errors during PKCS#7 message encryption.
    /// </summary>
    [Description("Information about errors during PKCS#7 message encryption.")]    public event OnErrorHandler OnError;
    public delegate void OnErrorHandler(object sender, MessagedecompressorErrorEventArgs e);
    
    /// <summary>
    /// This event notifies the application about an underlying control flow event.
    /// </summary>
    [Description("This event notifies the application about an underlying control flow event.")]    public event OnNotificationHandler OnNotification;
    public delegate void OnNotificationHandler(object sender, MessagedecompressorNotificationEventArgs e);
    
    /// <summary>
    /// An object that can be used to synchronize access to this instance.
    /// </summary>
    [Description("Gets or sets an object that can be used to synchronize access to this component.")]    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public object SyncRoot {
      // Both accessors call obj with no sbx200m translation, unlike the other properties.
      get { return obj.du(); }
      set { obj.h(value); }
    }


    
    [EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
    public void FireSupercoreIntercept(int opId, string id, object sbbObj) {
      // Returns without building arguments when no handler is attached.
      if (OnSupercoreIntercept != null) {
        MessagedecompressorSupercoreInterceptEventArgs e = new MessagedecompressorSupercoreInterceptEventArgs();        e.Charset = obj.l();
        e._opId = opId;
        e._id = id;
        e._obj = (object)sbbObj;
        // A throwing handler's exception becomes an sbx200m with -1 and "An unhandled error
        // occurred in the SupercoreIntercept event handler: " plus its message. The sbx200m's code
        // and text go to OnError if subscribed, and then the sbx200m goes to obj via sbx200s.a; an
        // exception from the OnError handler escapes before that.
        try {OnSupercoreIntercept(this, e);}
        catch (Exception ex) {
          sbx200m ecp = new sbx200m((object)ex, -1, "An unhandled error occurred in the SupercoreIntercept event handler: " + ex.Message);
          if (OnError != null) {
            MessagedecompressorErrorEventArgs errorEvent = new MessagedecompressorErrorEventArgs();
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
      // If the Error handler throws, OnError is not raised again; the wrapped exception goes
      // directly to obj.
      if (OnError != null) {
        MessagedecompressorErrorEventArgs e = new MessagedecompressorErrorEventArgs();        e.Charset = obj.l();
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
        MessagedecompressorNotificationEventArgs e = new MessagedecompressorNotificationEventArgs();        e.Charset = obj.l();
        e._EventID = (string)eventID;
        e._EventParam = (string)eventParam;
        // Same handling as in FireSupercoreIntercept, with a message naming the Notification
        // event.
        try {OnNotification(this, e);}
        catch (Exception ex) {
          sbx200m ecp = new sbx200m((object)ex, -1, "An unhandled error occurred in the Notification event handler: " + ex.Message);
          if (OnError != null) {
            MessagedecompressorErrorEventArgs errorEvent = new MessagedecompressorErrorEventArgs();
            errorEvent._ErrorCode = (int)ecp.a();
            errorEvent._Description = ecp.b();
            OnError(this, errorEvent);
          }
          ((sbx200s)obj).a((Exception)ecp);
        }
      }
    }
    
    /// <summary>
    /// Property to tranfer input data to the component in byte array form.
    /// </summary>
    [Browsable(false)]
    [Category("MessageDecompressor")]
    [Description("Use this property to pass the input to component in the byte array form.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public byte[] InputBytes {
      get {
        try {
          // Other exception types from obj are not caught here or in the properties below.
          return obj.o();
        } catch(sbx200m e) {
          throw new ZalreNoMessagedecompressorException((sbx200m)e);
        }
      }
      set {
        try {
          // Copies a non-null array before handing it over, so the caller may reuse its own array;
          // null stays null.
          obj.a(((value != null) ? ((value is ICloneable) ? (byte[])((ICloneable)value).Clone() : (byte[])value) : null));
        } catch(sbx200m e) {
          throw new ZalreNoMessagedecompressorException((sbx200m)e);
        }
      }
    }
    
    /// <summary>
    /// Specifies the path to the file containing compressed data.
    /// </summary>
    [DefaultValueAttribute("")]
    [Description("Path to the file containing the compressed data.")]
    [Category("MessageDecompressor")]
    [Browsable(true)]
    public string InputFile {
      get {
        try {
          return obj.g();
        } catch(sbx200m e) {
          throw new ZalreNoMessagedecompressorException((sbx200m)e);
        }
      }
      set {
        try {
          obj.c((string)value);
        } catch(sbx200m e) {
          throw new ZalreNoMessagedecompressorException((sbx200m)e);
        }
      }
    }
    
    /// <summary>
    /// Points at the source stream containing the compressed data.
    /// </summary>
    [DefaultValue(null)]
    [Category("MessageDecompressor")]
    [Description("A stream to read compressed data from.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public System.IO.Stream InputStream {
      get {
        try {
          return obj.m();
        } catch(sbx200m e) {
          throw new ZalreNoMessagedecompressorException((sbx200m)e);
        }
      }
      set {
        try {
          // Hands over the caller's stream object without copying it.
          obj.a(value);
        } catch(sbx200m e) {
          throw new ZalreNoMessagedecompressorException((sbx200m)e);
        }
      }
    }
    
    /// <summary>
    /// Property to retrieve the output data from the component in byte array form.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [ReadOnly(true)]
    [Category("MessageDecompressor")]
    [Description("Use this property to read the output the component object has produced.")]
    [Browsable(false)]
    public byte[] OutputBytes {
      get {
        try {
          // Read-only; the array comes back from obj without a copy being made here.
          return obj.p();
        } catch(sbx200m e) {
          throw new ZalreNoMessagedecompressorException((sbx200m)e);
        }
      }
    }
    
    /// <summary>
    /// Specifies the path to a file to write the decompressed data to.
    /// </summary>
    [Category("MessageDecompressor")]
    [Description("Path to a file to write the decompressed data to.")]
    [Browsable(true)]
    [DefaultValueAttribute("")]
    public string OutputFile {
      get {
        try {
          return obj.i();
        } catch(sbx200m e) {
          throw new ZalreNoMessagedecompressorException((sbx200m)e);
        }
      }
      set {
        try {
          obj.d((string)value);
        } catch(sbx200m e) {
          throw new ZalreNoMessagedecompressorException((sbx200m)e);
        }
      }
    }
    
    /// <summary>
    /// Points at the destination stream to save the decompressed data to.
    /// </summary>
    [DefaultValue(null)]
    [Category("MessageDecompressor")]
    [Description("The stream to write the decompressed data to.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public System.IO.Stream OutputStream {
      get {
        try {
          return obj.n();
        } catch(sbx200m e) {
          throw new ZalreNoMessagedecompressorException((sbx200m)e);
        }
      }
      set {
        try {
          // Passes the caller's stream object straight to obj.
          obj.b(value);
        } catch(sbx200m e) {
          throw new ZalreNoMessagedecompressorException((sbx200m)e);
        }
      }
    }
    
    /// <summary>
    /// Sets or retrieves a configuration setting.
    /// </summary>
    public string Config(string configurationString) {if (!rtk_pass) {sbx200b.a(276, typeof(Messagedecompressor), rtk); rtk_pass = true;}
      // Only the exact string "NodeID" bypasses obj and is answered by sbx200c.a(); any other
      // string is forwarded to obj.bn.
      if (configurationString == "NodeID") return sbx200c.a();
      try { return obj.bn(configurationString);}
      catch(sbx200m e) {
        throw new ZalreNoMessagedecompressorException((sbx200m)e);
      }
    }
    
    /// <summary>
    /// Processes an input file or stream, decompresses its contents, and returns an output file or stream that contains the decompressed data.
    /// </summary>
    public void Decompress() {if (!rtk_pass) {sbx200b.a(276, typeof(Messagedecompressor), rtk); rtk_pass = true;}
      // If the sbx200b.a check on the line above throws, rtk_pass stays false and the exception is
      // not wrapped, so the next call repeats the check.
      try {obj.q();}
      catch(sbx200m e) {
        throw new ZalreNoMessagedecompressorException((sbx200m)e);
      }
    }
    
}
}
