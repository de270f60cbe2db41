/*
 * Hashes byte arrays, files and streams through one wrapped sbx200bp instance, obj, which the
 * constructor builds from this component and a private lock object, then seeds with "SHA256" and
 * 0. Properties read and write obj directly. Each operation method first runs a one-time sbx200b.a
 * step, guarded by rtk_pass, and then forwards to obj. The Fire methods raise the public events
 * and pass any handler failure back to obj as an sbx200m. Dispose releases lob and obj.
 */
using System;
using System.Xml.Serialization;
using System.ComponentModel;
using Microsoft.Win32;
using System.IO;


namespace nsoftware.ZalreNo {
/// <summary>
/// This is a thin wrapper: each member forwards to sbx200bp and rethrows sbx200m as
/// ZalreNoHashfunctionException, while other exceptions pass through unchanged.
/// </summary>
public class Hashfunction :  IDisposable, sbx200bo, sbx200o {
    private sbx200bp obj;
    private static object GetHttpContextBase() { 
            return null;
        }
        private static object GetHttpContext() {
            try {
                return httpCtx == null ? GetHttpContextBase() : httpCtx;
            }
            catch {
                return null;
            }
        }
        public delegate void OnNotificationHandler(object sender, HashfunctionNotificationEventArgs e);
    public delegate void OnSupercoreInterceptHandler(object sender, HashfunctionSupercoreInterceptEventArgs e);
        public delegate void OnErrorHandler(object sender, HashfunctionErrorEventArgs e);

                                static readonly object licenseManagerLock = new object();
        /// <summary>
        /// Created in the constructor and handed to sbx200bp together with this component.
        /// </summary>
        private object syncObj;
        private string rtk = null;
        private bool rtk_pass = false;
        /// <summary>
        /// Static, so one value serves every Hashfunction instance; GetHttpContext returns it when
        /// it is set.
        /// </summary>
        private static Object httpCtx = null;
        private System.ComponentModel.License lob = null;
    
    public Hashfunction()
            : this(null, null) {
    }

    public Hashfunction(string rtk) : this(null, rtk) {
    }
    
    public Hashfunction(IContainer container)
            : this(container, null) {
    }

    /// <summary>
    /// Every other constructor chains here. rtk_pass becomes true at construction only when
    /// sbx200q.a() is true or an rtk is supplied. Otherwise the first call to an operation method
    /// runs the deferred sbx200b.a step.
    /// </summary>
    public Hashfunction(IContainer container, string rtk) {
      if (container != null)
              container.Add(this as IComponent);
      sbx200e.a();
      try {
        syncObj = new Object();
        this.obj = new sbx200bp(this, syncObj);
        // Uses the same string and int overloads as the Algorithm and OutputEncoding setters, so
        // the initial algorithm matches the Algorithm DefaultValue attribute.
        this.obj.a((string)"SHA256");
        this.obj.a((int)0);
      } catch (sbx200m) {}
      // When this is true, the method returns before storing the argument, so rtk stays null even
      // if one was passed.
      if (sbx200q.a()) {
          this.rtk_pass = true;
          return;
      }
      // Only null is tested, so an empty string counts as supplied here; the RuntimeLicense
      // setter, by contrast, ignores empty values.
      if (rtk != null) {
        this.rtk = rtk;
        sbx200b.a(406, typeof(Hashfunction), rtk);
        this.rtk_pass = true;
        sbx200e.a(rtk);
    return;
      }
    }
        
        
        /// <summary>
        /// lob is set to null after disposal, so a repeated call skips it.
        /// </summary>
        private void MyDispose() 
        {
          if (lob != null) 
          {
             lob.Dispose();
             lob = null;
          }
          if (obj != null) obj.Dispose();
        }

        /// <summary>
        /// Runtime license key (derived automatically from the development license).
        /// </summary>
        [Category("HashFunction")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Browsable(false)]
        [Description("Runtime license key (derived automatically from the development license).")]
        [DefaultValue("")]
        public string RuntimeLicense {
            // A cached non-empty rtk is returned first. Otherwise the value is fetched from
            // sbx200b.a, and any exception is swallowed. A non-empty result is passed to
            // sbx200e.a, and a null result reads as an empty string. For example, after the setter
            // receives "-", the next read fetches the value again.
            get { 
                if (rtk != null && rtk.Length > 0)
                    return rtk;
                try {
                    int pass = 0;
                    rtk = sbx200b.a(406, typeof(Hashfunction), ref pass);
                } catch (Exception) {}
                if (!string.IsNullOrEmpty(rtk))
                    sbx200e.a(rtk);
                if (rtk != null)
                    return rtk;
                return ""; 
            }
            // "-" clears rtk and passes an empty string to sbx200e.a, while null or empty values
            // are ignored. rtk_pass is left unchanged, so a key set after the first operation call
            // never reaches the deferred sbx200b.a step.
            set {
                if (value == "-") {
                  rtk = null;
                  sbx200e.a("");
                  return;
                }
                if (value != null && value.Length > 0) {
                    rtk = value;
                    sbx200e.a(this.rtk);
                }
            }
        }
        
        /// <summary>
        /// Only the disposing path does any work; a false argument leaves lob and obj untouched.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
                    
                    
                   if (disposing) {
                        MyDispose();
                    }
        }

        public void Dispose() {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

                /// <summary>Allows to work with underlying SBB component.</summary>
                [Description("Allows to work with underlying SBB component.")]
                public event OnSupercoreInterceptHandler OnSupercoreIntercept;
    /// <summary>Informs about errors during cryptographic operations.</summary>
    [Description("Informs about errors during cryptographic operations.")]
    public event OnErrorHandler OnError;
    /// <summary>This event notifies the application about an underlying control flow event.</summary>
    [Description("This event notifies the application about an underlying control flow event.")]
    public event OnNotificationHandler OnNotification;

    /// <summary>Gets or sets an object that can be used to synchronize access to this component.</summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Description("Gets or sets an object that can be used to synchronize access to this component.")]
    public object SyncRoot {
      // Unlike the other properties, SyncRoot does not catch sbx200m, so those errors surface
      // untranslated.
      get {
        return obj.du();
      }
      set { 
        obj.h(value);
      }
    }

    /// <summary>
    /// ShouldSerialize hook for the designer; returning false keeps JsonSettings out of generated
    /// code.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    private bool ShouldSerializeJsonSettings() {
      return false;
    }
    /// <summary>
    /// Reads Key, so an sbx200m from obj surfaces here as ZalreNoHashfunctionException; a null key
    /// is not serialized.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    private bool ShouldSerializeKey() {
      return this.Key != null;
    }

        #region Properties
        
        /// <summary>
        /// Provides a container for JSON settings.
        /// </summary>
  		[Browsable(true)]
  		[Category("HashFunction")]  
  		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
  		[Description("Provides a container for JSON settings.")]
  		[ReadOnly(true)]
    	public JWSettings JsonSettings {
    		// Each read wraps obj's result in a new JWSettings, so two reads return different
    		// wrapper instances; a null result stays null.
    		get { 
    			try {
    				sbx200bq _retVal = obj.m(  );
    				return _retVal != null ? new JWSettings( _retVal ) : null;
    			}
    			catch(sbx200m _ex) {
    				throw new ZalreNoHashfunctionException(_ex);
    			}
    		}
    	}
    	
    	/// <summary>
        /// The key to use during the hashing.
        /// </summary>
  		[Category("HashFunction")]  
  		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    	[Browsable(false)]
  		[Description("The key to use during the hashing.")]
    	public CryptoKey Key {
    		// Same per-read wrapping as JsonSettings, but with CryptoKey.
    		get { 
    			try {
    				sbx200ba _retVal = obj.g(  );
    				return _retVal != null ? new CryptoKey( _retVal ) : null;
    			}
    			catch(sbx200m _ex) {
    				throw new ZalreNoHashfunctionException(_ex);
    			}
    		}
    		// The unwrapped key goes to obj, and null is passed through as null.
    		set { 
    			try {
    				obj.a( value != null ? value.Unwrap() : null ); 
    			}
    			catch(sbx200m _ex) {
    				throw new ZalreNoHashfunctionException(_ex);
    			}
    		}
    	}
    	
    	/// <summary>
        /// The hash algorithm to use when hashing data.
        /// </summary>
  		[DefaultValue("SHA256")]  
  		[Browsable(true)]
  		[Category("HashFunction")]  
  		[Description("The hash algorithm to use when hashing data.")]
    	public string Algorithm {
    		get { 
    			try {
    				return obj.e(  );
    			}
    			catch(sbx200m _ex) {
    				throw new ZalreNoHashfunctionException(_ex);
    			}
    		}
    		// No check is made here on the name; obj receives the string as given.
    		set { 
    			try {
    				obj.a( value ); 
    			}
    			catch(sbx200m _ex) {
    				throw new ZalreNoHashfunctionException(_ex);
    			}
    		}
    	}
    	
    	/// <summary>
        /// A stream containing the input data.
        /// </summary>
    	[Browsable(false)]
  		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  		[Category("HashFunction")]  
    	[DefaultValue(null)]
  		[Description("A stream containing the input data.")]
    	public Stream InputStream {
    		get { 
    			try {
    				return obj.i(  );
    			}
    			catch(sbx200m _ex) {
    				throw new ZalreNoHashfunctionException(_ex);
    			}
    		}
    		set { 
    			try {
    				obj.a( value ); 
    			}
    			catch(sbx200m _ex) {
    				throw new ZalreNoHashfunctionException(_ex);
    			}
    		}
    	}
    	
    	/// <summary>
        /// The encoding to use for the output data.
        /// </summary>
  		[DefaultValue(HashfunctionOutputEncodings.cetDefault)]  
  		[Browsable(true)]
  		[Description("The encoding to use for the output data.")]
  		[Category("HashFunction")] 
    	public HashfunctionOutputEncodings OutputEncoding {
    		// The int from obj is cast without validation, so a value with no matching
    		// HashfunctionOutputEncodings member comes back as an unnamed enum value rather than
    		// an error.
    		get { 
    			try {
    				return (HashfunctionOutputEncodings) obj.d(  );
    			}
    			catch(sbx200m _ex) {
    				throw new ZalreNoHashfunctionException(_ex);
    			}
    		}
    		set { 
    			try {
    				obj.a( (int)value ); 
    			}
    			catch(sbx200m _ex) {
    				throw new ZalreNoHashfunctionException(_ex);
    			}
    		}
    	}
   	
        /// <summary>
        /// An interface for configuring or querying advanced product configuration options.
        /// </summary>
        public string Config(string configurationString) {
        // This deferred step is repeated in every operation method. While rtk_pass is false, the
        // current rtk, possibly null, goes to sbx200b.a. rtk_pass is set only after that call
        // returns, so if it throws, the next call tries again.
        if (!this.rtk_pass) {
            sbx200b.a(406, typeof(Hashfunction), this.rtk);
            this.rtk_pass = true;
          }
            
        // The comparison is exact and case-sensitive. "NodeID" is answered by sbx200c.a() without
        // reaching obj. Any other string, null included, goes to obj.bn.
        if(configurationString == "NodeID") {
            return sbx200c.a();
        }
    		try {
    			return obj.bn( (string) configurationString );
    		}
    		catch(sbx200m _ex) {
    			throw new ZalreNoHashfunctionException(_ex);
    		}
    	}

    	public byte[] Finish() {
            if (!this.rtk_pass) {
            sbx200b.a(406, typeof(Hashfunction), this.rtk);
            this.rtk_pass = true;
          }
    		try {
    			return (byte[]) (object) obj.s(  );
    		}
    		catch(sbx200m _ex) {
    			throw new ZalreNoHashfunctionException(_ex);
    		}
    	}

    	public byte[] Hash(byte[] buffer) {
            if (!this.rtk_pass) {
            sbx200b.a(406, typeof(Hashfunction), this.rtk);
            this.rtk_pass = true;
          }
    		try {
    			return (byte[]) (object) obj.a( (byte[]) buffer );
    		}
    		catch(sbx200m _ex) {
    			throw new ZalreNoHashfunctionException(_ex);
    		}
    	}

    	public byte[] HashFile(string sourceFile) {
            if (!this.rtk_pass) {
            sbx200b.a(406, typeof(Hashfunction), this.rtk);
            this.rtk_pass = true;
          }
    		try {
    			return (byte[]) (object) obj.d( (string) sourceFile );
    		}
    		catch(sbx200m _ex) {
    			throw new ZalreNoHashfunctionException(_ex);
    		}
    	}

    	/// <summary>
    	/// Takes no argument, so its input comes from state already held by obj rather than from
    	/// this call.
    	/// </summary>
    	public byte[] HashStream() {
            if (!this.rtk_pass) {
            sbx200b.a(406, typeof(Hashfunction), this.rtk);
            this.rtk_pass = true;
          }
    		try {
    			return (byte[]) (object) obj.p(  );
    		}
    		catch(sbx200m _ex) {
    			throw new ZalreNoHashfunctionException(_ex);
    		}
    	}

    	public void Reset() {
            if (!this.rtk_pass) {
            sbx200b.a(406, typeof(Hashfunction), this.rtk);
            this.rtk_pass = true;
          }
    		try {
    			obj.q(  );
    		}
    		catch(sbx200m _ex) {
    			throw new ZalreNoHashfunctionException(_ex);
    		}
    	}

    	/// <summary>
    	/// No state is kept in this class, so whatever links Update, UpdateFile and UpdateStream to
    	/// a later Finish or Reset lives inside obj.
    	/// </summary>
    	public void Update(byte[] buffer) {
            if (!this.rtk_pass) {
            sbx200b.a(406, typeof(Hashfunction), this.rtk);
            this.rtk_pass = true;
          }
    		try {
    			obj.b( (byte[]) buffer );
    		}
    		catch(sbx200m _ex) {
    			throw new ZalreNoHashfunctionException(_ex);
    		}
    	}

    	public void UpdateFile(string sourceFile) {
            if (!this.rtk_pass) {
            sbx200b.a(406, typeof(Hashfunction), this.rtk);
            this.rtk_pass = true;
          }
    		try {
    			obj.e( (string) sourceFile );
    		}
    		catch(sbx200m _ex) {
    			throw new ZalreNoHashfunctionException(_ex);
    		}
    	}

    	public void UpdateStream() {
            if (!this.rtk_pass) {
            sbx200b.a(406, typeof(Hashfunction), this.rtk);
            this.rtk_pass = true;
          }
    		try {
    			obj.r(  );
    		}
    		catch(sbx200m _ex) {
    			throw new ZalreNoHashfunctionException(_ex);
    		}
    	}

        [EditorBrowsable(EditorBrowsableState.Never)]
        /// <summary>Enables the component to fire an SupercoreIntercept event.</summary>
        public void FireSupercoreIntercept(int opId, string id, object sbbObj) {
          // With no handler attached, nothing happens and obj.l() is not read. A throwing handler
          // is wrapped as an sbx200m with code -1, reported through OnError if subscribed, and
          // then passed to obj. If the OnError handler itself throws, that exception leaves this
          // method and obj does not receive err.
          if (OnSupercoreIntercept != null) {
            HashfunctionSupercoreInterceptEventArgs e = new HashfunctionSupercoreInterceptEventArgs();

            // Set through the public Charset property, which a handler may overwrite; the value is
            // not read back afterwards.
            e.Charset = this.obj.l();

            e._opId = opId;
            e._id = id;
            e._obj = sbbObj;
        
            try {
              OnSupercoreIntercept(this, e);
            }
            catch (Exception ex) {
              sbx200m err = new sbx200m(ex, -1, "An unhandled error occurred in the SupercoreIntercept event handler: " + ex.Message);
              if (OnError != null) {
                HashfunctionErrorEventArgs e2 = new HashfunctionErrorEventArgs();
                e2._ErrorCode = err.a();
                e2._Description = err.b();
                OnError(this, e2);
              }
              ((sbx200s)this.obj).a(err);
            }
          
          }
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        /// <summary>Enables the component to fire an Error event.</summary>
        public void FireError(int errorCode, string description) {
          // A failing Error handler is wrapped and passed only to obj. It is not sent back to
          // OnError, because that is the handler that just failed.
          if (OnError != null) {
            HashfunctionErrorEventArgs e = new HashfunctionErrorEventArgs();

            e.Charset = this.obj.l();

            e._ErrorCode = errorCode;
            e._Description = description;
        
            try {
              OnError(this, e);
            }
            catch (Exception ex) {
              sbx200m err = new sbx200m(ex, -1, "An unhandled error occurred in the Error event handler: " + ex.Message);
              ((sbx200s)this.obj).a(err);
            }
          
          }
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        /// <summary>Enables the component to fire an Notification event.</summary>
        public void FireNotification(string eventID, string eventParam) {
          // Follows the same pattern as FireSupercoreIntercept: a failing Notification handler is
          // reported through OnError before obj receives the wrapped error.
          if (OnNotification != null) {
            HashfunctionNotificationEventArgs e = new HashfunctionNotificationEventArgs();

            e.Charset = this.obj.l();

            e._EventID = eventID;
            e._EventParam = eventParam;
        
            try {
              OnNotification(this, e);
            }
            catch (Exception ex) {
              sbx200m err = new sbx200m(ex, -1, "An unhandled error occurred in the Notification event handler: " + ex.Message);
              if (OnError != null) {
                HashfunctionErrorEventArgs e2 = new HashfunctionErrorEventArgs();
                e2._ErrorCode = err.a();
                e2._Description = err.b();
                OnError(this, e2);
              }
              ((sbx200s)this.obj).a(err);
            }
          
          }
        }
    
        #endregion
    }
}
