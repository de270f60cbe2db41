using System;
using System.IO;
using System.ComponentModel;
using System.Security.Permissions;
using System.Runtime.InteropServices;
using nsoftware.ZalreNo;

namespace nsoftware.ZalreNo
{
    /// <summary>
    /// The ArchiveWriter class is the primary tool to create, process and unpack archives.
    /// </summary>
    ///<remarks>
    /// ArchiveWriter provides methods to open archives and work with their contents. Moreover,
    /// it allows to build new archives and alter existing ones.
    /// </remarks>
    [PermissionSet(SecurityAction.InheritanceDemand, Name="FullTrust"), PermissionSet(SecurityAction.LinkDemand, Name="FullTrust")]
    public class Archivewriter : IDisposable, sbx200w, sbx200o
    {
    	private sbx200x obj = null;
    	private object syncObj;
    	private string rtk;
    	private bool rtk_pass;


        /// <summary>
        /// Always returns null. GetHttpContext falls back to it when no context has been stored.
        /// </summary>
        private static object GetHttpContextBase()
        {
            return null;
        }

        private static object GetHttpContext()
        {
            // Any exception while reading the context is turned into null, so callers only have to
            // handle a null result.
            try
            {
                return httpCtx == null ? GetHttpContextBase() : httpCtx;
            }
            catch
            {
                return null;
            }
        }

    #region Constructors and Finalizers
       /// <summary>
        /// Creates a new Archivewriter object.
        /// </summary>
        ///
        public Archivewriter() : this(null, (string)null)
        {
        }

        public Archivewriter(string rtk) : this(null, rtk)
        {
        }

        /// <summary>
        /// Creates a new Archivewriter object.
        /// </summary>
        /// <param name="container"> Holds the component.</param>
        ///
        public Archivewriter(IContainer container) : this(container, (string)null)
        {
        }

        public Archivewriter(IContainer container, string rtk)
        {
            // The container is added first, so it already holds this instance if the rest of the
            // constructor throws.
            if (container != null) container.Add(this as IComponent);

            sbx200e.a();
            // Errors from the inner object while applying defaults are swallowed, so the
            // constructor still finishes. The properties then report whatever state the inner
            // object holds.
            try
            {
                syncObj = new object();
                // The inner object and this wrapper share syncObj. Replacing SyncRoot later goes
                // through the inner object, not this field.
                obj = new sbx200x(this, syncObj);
                // These calls apply the designer defaults: compression level 6, empty decryption
                // password, empty encryption algorithm, empty encryption password, and encryption
                // type 0. They must stay in step with the DefaultValue attributes on the matching
                // properties.
                obj.b(6);
                obj.e("");
                obj.c("");
                obj.d("");
                obj.c(0);
            }
            catch (sbx200m)
            {
            }

            // When this check succeeds, the instance is marked licensed and the key argument is
            // ignored.
            if (sbx200q.a())
            {
                this.rtk_pass = true;
                return;
            }

            // A non-null key is checked right away and the instance is marked licensed. A null key
            // leaves rtk_pass false, so the first method call runs the check instead.
            if (rtk != null)
            {
                this.rtk = rtk;
                sbx200b.a(821, typeof(Archivewriter), rtk);
                this.rtk_pass = true;
                sbx200e.a(rtk);
                return;
            }
        }

        /// <summary>
        /// Disposes the licence object first and clears it, so a second call skips it. The inner
        /// object is disposed on every call, because its field is never cleared.
        /// </summary>
        private void MyDispose()
        {
            if (this.lob != null)
            {
            	this.lob.Dispose();
            	this.lob = null;
            }
            if (this.obj != null) this.obj.Dispose();
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Category("ArchiveWriter"), Description("Runtime license key (derived automatically from the development license).")]
        [DefaultValue("")]
        public string RuntimeLicense
        {
        	get
            {
                // A non-empty cached key is returned as is. Otherwise a key is looked up once and
                // cached, and any failure of that lookup is swallowed.
                if (rtk != null && !(rtk.Length == 0)) return rtk;
                try
                {
                    int retval = 0;
                    rtk = sbx200b.a(821, typeof(Archivewriter), ref retval);
                }
                catch (Exception)
                {
                }
                if (!string.IsNullOrEmpty(rtk)) sbx200e.a(rtk);
                // Null is never returned; a missing key comes back as an empty string.
                return rtk == null ? "" : rtk;
            }
            set
            {
                // Assigning "-" clears both the cached key and the applied key. A null or empty
                // value is ignored and keeps the current key.
                if (value == "-")
                {
                    rtk = null;
                    sbx200e.a("");
                    return;
                }
                if (value != null && !(value.Length == 0))
                {
                    rtk = value;
                    sbx200e.a(rtk);
                }
            }
        }

    	protected virtual void Dispose(bool disposing)
    	{
    		// Managed resources are released only on an explicit Dispose. The finalizer path, with
    		// disposing set to false, does nothing.
    		if (disposing)
    		{
    			// Dispose of resources held by this instance.
    			MyDispose();
    		}
    	}

    	// Follow the Dispose pattern -- public nonvirtual.
    	public void Dispose()
    	{
    		Dispose(true);
    		// Stops the runtime from finalizing this object, since its resources are already
    		// released.
    		GC.SuppressFinalize(this);
    	}
    #endregion


    #region Events

    /// <summary>
    /// Allows to work with underlying SBB component.
    /// </summary>
    [Description("Allows to work with underlying SBB component.")]
    public event OnSupercoreInterceptHandler OnSupercoreIntercept;
    public delegate void OnSupercoreInterceptHandler(object sender, ArchivewriterSupercoreInterceptEventArgs e);

    /// <summary>
    /// Marks the completion of compression of a file.
    /// </summary>
    [Description("Marks the completion of compression of a file.")]
    public event OnAfterCompressFileHandler OnAfterCompressFile;
    public delegate void OnAfterCompressFileHandler(object sender, ArchivewriterAfterCompressFileEventArgs e);

    /// <summary>
    /// Marks the start of compression of a file.
    /// </summary>
    [Description("Marks the start of compression of a file.")]
    public event OnBeforeCompressFileHandler OnBeforeCompressFile;
    public delegate void OnBeforeCompressFileHandler(object sender, ArchivewriterBeforeCompressFileEventArgs e);

    /// <summary>
    /// Fires when the component needs a password to decrypt the archive.
    /// </summary>
    [Description("Fires when the component needs a password to decrypt the archive.")]
    public event OnDecryptionPasswordNeededHandler OnDecryptionPasswordNeeded;
    public delegate void OnDecryptionPasswordNeededHandler(object sender, ArchivewriterDecryptionPasswordNeededEventArgs e);

    /// <summary>
    /// Reports information about errors during archive assembling.
    /// </summary>
    [Description("Reports information about errors during archive assembling.")]
    public event OnErrorHandler OnError;
    public delegate void OnErrorHandler(object sender, ArchivewriterErrorEventArgs e);

    /// <summary>
    /// This event notifies the application about an underlying control flow event.
    /// </summary>
    [Description("This event notifies the application about an underlying control flow event.")]
    public event OnNotificationHandler OnNotification;
    public delegate void OnNotificationHandler(object sender, ArchivewriterNotificationEventArgs e);

    /// <summary>
    /// Fires for every file to be compressed before the compression starts.
    /// </summary>
    [Description("Fires for every file to be compressed before the compression starts.")]
    public event OnPrepareFileHandler OnPrepareFile;
    public delegate void OnPrepareFileHandler(object sender, ArchivewriterPrepareFileEventArgs e);

    /// <summary>
    /// Reports the progress of data compression.
    /// </summary>
    [Description("Reports the progress of data compression.")]
    public event OnProgressHandler OnProgress;
    public delegate void OnProgressHandler(object sender, ArchivewriterProgressEventArgs e);

    /// <summary>
    /// Signifies that the archive was found to be encrypted with a digital certificate.
    /// </summary>
    [Description("Signifies that the archive was found to be encrypted with a digital certificate.")]
    public event OnRecipientFoundHandler OnRecipientFound;
    public delegate void OnRecipientFoundHandler(object sender, ArchivewriterRecipientFoundEventArgs e);

    #endregion

    #region Properties

    /// <value>
    /// Gets or sets an object that can be used to synchronize access to this component.
    /// </value>
    /// <summary>
    ///  Gets or sets an object that can be used to synchronize access to this component.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Description("Gets or sets an object that can be used to synchronize access to this component.")]
    public object SyncRoot
    {
        get { return obj.du(); }
        set { ((sbx200s)obj).h(value); }
    }

    /// <exclude/>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireSupercoreIntercept(int opId, string id, object sbbObj)
    {
        // The pattern below is shared by every Fire method. Event args are built only when a
        // handler is attached. A handler's exception is never rethrown to the caller. Instead it
        // is wrapped with code -1, reported through OnError when one is attached, and handed to
        // the inner object.
        if (OnSupercoreIntercept != null)
        {
            ArchivewriterSupercoreInterceptEventArgs e = new ArchivewriterSupercoreInterceptEventArgs();
            e.Charset = obj.l();
            e._opId = opId;
            e._id = id;
            e._obj = sbbObj;
            try
            {
                OnSupercoreIntercept(this, e);
            }
            catch(Exception ex)
            {
                sbx200m sbbException;
                sbbException = new sbx200m(ex, -1, "An unhandled error occurred in the SupercoreIntercept event handler: " + ex.Message);

                if (OnError != null)
                {
                    ArchivewriterErrorEventArgs errorArgs = new ArchivewriterErrorEventArgs();
                    errorArgs._ErrorCode = sbbException.a();
                    errorArgs._Description = sbbException.b();
                    OnError(this, errorArgs);
                }
                // Deliberately silenced: we cannot fire the exception outside of an event
                ((sbx200s)obj).a(sbbException);
            }
        }
    }

    /// <exclude/>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireAfterCompressFile(string path, long fileSize, int dataSource)
    {
        if (OnAfterCompressFile != null)
        {
            ArchivewriterAfterCompressFileEventArgs e = new ArchivewriterAfterCompressFileEventArgs();
            e.Charset = obj.l();
            e._Path = path;
            e._FileSize = fileSize;
            e._DataSource = dataSource;
            try
            {
                OnAfterCompressFile(this, e);
            }
            catch(Exception ex)
            {
                sbx200m sbbException;
                sbbException = new sbx200m(ex, -1, "An unhandled error occurred in the AfterCompressFile event handler: " + ex.Message);

                if (OnError != null)
                {
                    ArchivewriterErrorEventArgs errorArgs = new ArchivewriterErrorEventArgs();
                    errorArgs._ErrorCode = sbbException.a();
                    errorArgs._Description = sbbException.b();
                    OnError(this, errorArgs);
                }
                // Deliberately silenced: we cannot fire the exception outside of an event
                ((sbx200s)obj).a(sbbException);
            }
        }
    }

    /// <exclude/>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireBeforeCompressFile(string path, long fileSize, int dataSource)
    {
        if (OnBeforeCompressFile != null)
        {
            ArchivewriterBeforeCompressFileEventArgs e = new ArchivewriterBeforeCompressFileEventArgs();
            e.Charset = obj.l();
            e._Path = path;
            e._FileSize = fileSize;
            e._DataSource = dataSource;
            try
            {
                OnBeforeCompressFile(this, e);
            }
            catch(Exception ex)
            {
                sbx200m sbbException;
                sbbException = new sbx200m(ex, -1, "An unhandled error occurred in the BeforeCompressFile event handler: " + ex.Message);

                if (OnError != null)
                {
                    ArchivewriterErrorEventArgs errorArgs = new ArchivewriterErrorEventArgs();
                    errorArgs._ErrorCode = sbbException.a();
                    errorArgs._Description = sbbException.b();
                    OnError(this, errorArgs);
                }
                // Deliberately silenced: we cannot fire the exception outside of an event
                ((sbx200s)obj).a(sbbException);
            }
        }
    }

    /// <exclude/>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireDecryptionPasswordNeeded(string passwordTarget, bool[] cancel)
    {
        if (OnDecryptionPasswordNeeded != null)
        {
            ArchivewriterDecryptionPasswordNeededEventArgs e = new ArchivewriterDecryptionPasswordNeededEventArgs();
            e.Charset = obj.l();
            e._PasswordTarget = passwordTarget;
            // Only element 0 is read. The caller must pass an array of at least one element, or an
            // IndexOutOfRangeException is thrown before the handler runs.
            e._Cancel = cancel[0];
            try
            {
                OnDecryptionPasswordNeeded(this, e);
            }
            catch(Exception ex)
            {
                sbx200m sbbException;
                sbbException = new sbx200m(ex, -1, "An unhandled error occurred in the DecryptionPasswordNeeded event handler: " + ex.Message);

                if (OnError != null)
                {
                    ArchivewriterErrorEventArgs errorArgs = new ArchivewriterErrorEventArgs();
                    errorArgs._ErrorCode = sbbException.a();
                    errorArgs._Description = sbbException.b();
                    OnError(this, errorArgs);
                }
                // Deliberately silenced: we cannot fire the exception outside of an event
                ((sbx200s)obj).a(sbbException);
            }
            // Cancel is copied back even when the handler threw, so a flag set before the throw
            // still takes effect. Callers pass a one-element array and read element 0 back as the
            // result.
            cancel[0] = e._Cancel;
        }
    }

    /// <exclude/>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireError(int errorCode, string description)
    {
        if (OnError != null)
        {
            ArchivewriterErrorEventArgs e = new ArchivewriterErrorEventArgs();
            e.Charset = obj.l();
            e._ErrorCode = errorCode;
            e._Description = description;
            try
            {
                // Unlike the other Fire methods, a failure here is not reported through OnError
                // again. Reporting it would call the same failing handler recursively.
                OnError(this, e);
            }
            catch(Exception ex)
            {
                sbx200m sbbException;
                sbbException = new sbx200m(ex, -1, "An unhandled error occurred in the Error event handler: " + ex.Message);

                // Deliberately silenced: we cannot fire the exception outside of an event
                ((sbx200s)obj).a(sbbException);
            }
        }
    }

    /// <exclude/>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireNotification(string eventID, string eventParam)
    {
        if (OnNotification != null)
        {
            ArchivewriterNotificationEventArgs e = new ArchivewriterNotificationEventArgs();
            e.Charset = obj.l();
            e._EventID = eventID;
            e._EventParam = eventParam;
            try
            {
                OnNotification(this, e);
            }
            catch(Exception ex)
            {
                sbx200m sbbException;
                sbbException = new sbx200m(ex, -1, "An unhandled error occurred in the Notification event handler: " + ex.Message);

                if (OnError != null)
                {
                    ArchivewriterErrorEventArgs errorArgs = new ArchivewriterErrorEventArgs();
                    errorArgs._ErrorCode = sbbException.a();
                    errorArgs._Description = sbbException.b();
                    OnError(this, errorArgs);
                }
                // Deliberately silenced: we cannot fire the exception outside of an event
                ((sbx200s)obj).a(sbbException);
            }
        }
    }

    /// <exclude/>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FirePrepareFile(string path, long fileSize, int[] dataSource, string[] localPath, int[] action)
    {
        if (OnPrepareFile != null)
        {
            ArchivewriterPrepareFileEventArgs e = new ArchivewriterPrepareFileEventArgs();
            e.Charset = obj.l();
            e._Path = path;
            e._FileSize = fileSize;
            // dataSource, localPath and action are in-out values in one-element arrays. The
            // handler may change them, and they are written back after it returns or throws.
            e._DataSource = dataSource[0];
            e._LocalPath = localPath[0];
            e._Action = action[0];
            try
            {
                OnPrepareFile(this, e);
            }
            catch(Exception ex)
            {
                sbx200m sbbException;
                sbbException = new sbx200m(ex, -1, "An unhandled error occurred in the PrepareFile event handler: " + ex.Message);

                if (OnError != null)
                {
                    ArchivewriterErrorEventArgs errorArgs = new ArchivewriterErrorEventArgs();
                    errorArgs._ErrorCode = sbbException.a();
                    errorArgs._Description = sbbException.b();
                    OnError(this, errorArgs);
                }
                // Deliberately silenced: we cannot fire the exception outside of an event
                ((sbx200s)obj).a(sbbException);
            }
            // Written back unconditionally. With no handler attached, the arrays keep their
            // incoming values.
            dataSource[0] = e._DataSource;
            localPath[0] = e._LocalPath;
            action[0] = e._Action;
        }
    }

    /// <exclude/>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireProgress(long processed, long total, long overallProcessed, long overallTotal, bool[] cancel)
    {
        if (OnProgress != null)
        {
            ArchivewriterProgressEventArgs e = new ArchivewriterProgressEventArgs();
            e.Charset = obj.l();
            e._Processed = processed;
            e._Total = total;
            e._OverallProcessed = overallProcessed;
            e._OverallTotal = overallTotal;
            e._Cancel = cancel[0];
            try
            {
                OnProgress(this, e);
            }
            catch(Exception ex)
            {
                sbx200m sbbException;
                sbbException = new sbx200m(ex, -1, "An unhandled error occurred in the Progress event handler: " + ex.Message);

                if (OnError != null)
                {
                    ArchivewriterErrorEventArgs errorArgs = new ArchivewriterErrorEventArgs();
                    errorArgs._ErrorCode = sbbException.a();
                    errorArgs._Description = sbbException.b();
                    OnError(this, errorArgs);
                }
                // Deliberately silenced: we cannot fire the exception outside of an event
                ((sbx200s)obj).a(sbbException);
            }
            // Same in-out rule as for the decryption password: element 0 carries the handler's
            // decision back, whether the handler finished normally or threw.
            cancel[0] = e._Cancel;
        }
    }

    /// <exclude/>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireRecipientFound(byte[] publicKeyHash, bool certFound)
    {
        if (OnRecipientFound != null)
        {
            ArchivewriterRecipientFoundEventArgs e = new ArchivewriterRecipientFoundEventArgs();
            e.Charset = obj.l();
            // The caller's array is passed to the handler as is, so changes made by the handler
            // are visible to the caller.
            e._PublicKeyHash = publicKeyHash;
            e._CertFound = certFound;
            try
            {
                OnRecipientFound(this, e);
            }
            catch(Exception ex)
            {
                sbx200m sbbException;
                sbbException = new sbx200m(ex, -1, "An unhandled error occurred in the RecipientFound event handler: " + ex.Message);

                if (OnError != null)
                {
                    ArchivewriterErrorEventArgs errorArgs = new ArchivewriterErrorEventArgs();
                    errorArgs._ErrorCode = sbbException.a();
                    errorArgs._Description = sbbException.b();
                    OnError(this, errorArgs);
                }
                // Deliberately silenced: we cannot fire the exception outside of an event
                ((sbx200s)obj).a(sbbException);
            }
        }
    }

    /// <value>
    /// A collection of decryption certificates.
    /// </value>
    /// <summary>
    /// A collection of decryption certificates.
    /// </summary>
    ///
    /// <remarks>
    /// A collection of certificates to use for decryption, in
    /// <see cref="nsoftware.ZalreNo.CertificateList"></see> format.
    /// </remarks>
    [Category("ArchiveWriter"), Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [Description("A collection of decryption certificates.")]
    public CertificateList DecryptionCertificates
    {
        get
        {
            try
            {
                sbx200t ret = obj.t();
                // Each read wraps the current inner list in a new CertificateList, so two reads
                // give different wrapper objects over the same underlying list.
                return ret == null ? null : new nsoftware.ZalreNo.CertificateList(ret, false, 0);
            }
            catch(sbx200m exception)
            {
                // The list properties wrap inner errors in the general ZalreNoException.
                // Scalar properties and methods use ZalreNoArchivewriterException instead,
                // so code catching these errors has to expect both types.
                throw new ZalreNoException(exception);
            }
        }
        set
        {
            try
            {
                // A null value clears the underlying list.
                obj.b(value == null ? null : (sbx200t) value.GetUnderlyingObject());
            }
            catch(sbx200m exception)
            {
                throw new ZalreNoException(exception);
            }
        }
    }

    /// <value>
    /// The encryption certificate.
    /// </value>
    /// <summary>
    /// The encryption certificate.
    /// </summary>
    ///
    /// <remarks>
    /// A <c>Certificate</c> object that represents the digital certificate
    /// that should be used to encrypt the archive.
    /// </remarks>
    [Browsable(false)]
    [Category("ArchiveWriter")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Description("The encryption certificate.")]
    public Certificate EncryptionCertificate
    {
        get
        {
            try
            {
                sbx200v ret = obj.n();
                return ret == null ? null : new nsoftware.ZalreNo.Certificate(ret);
            }
            catch(sbx200m exception)
            {
                throw new ZalreNoArchivewriterException(exception);
            }
        }
        set
        {
            try
            {
                obj.a(value == null ? null : value.Unwrap());
            }
            catch(sbx200m exception)
            {
                throw new ZalreNoArchivewriterException(exception);
            }
        }
    }

    /// <summary>
    /// Used by the designer to decide whether to persist the property. It persists only when a
    /// certificate is set.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    private bool ShouldSerializeEncryptionCertificate()
    {
        // This reads the property getter, which can throw if the inner object fails.
        return EncryptionCertificate != null;
    }

    /// <value>
    /// Lists the contents of the archive.
    /// </value>
    /// <summary>
    /// Lists the contents of the archive.
    /// </summary>
    ///
    /// <remarks>
    /// A collection of <c>ArchivedFile</c> objects that represent the
    /// archived files and directories.
    /// </remarks>
    [Description("Lists the contents of the archive.")]
    [Category("ArchiveWriter"), Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public ArchivedFileList Files
    {
        get
        {
            try
            {
                sbx200u ret = obj.w();
                // The list cannot be replaced through this property, only read. Each read gives a
                // new wrapper over the inner list.
                return ret == null ? null : new nsoftware.ZalreNo.ArchivedFileList(ret, false, 0);
            }
            catch(sbx200m exception)
            {
                throw new ZalreNoException(exception);
            }
        }
    }

    /// <value>
    /// The certificate to be used for signing.
    /// </value>
    /// <summary>
    /// The certificate to be used for signing.
    /// </summary>
    [Category("ArchiveWriter")]
    [Description("The certificate to be used for signing.")]
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Certificate SigningCertificate
    {
        get
        {
            try
            {
                sbx200v ret = obj.q();
                return ret == null ? null : new nsoftware.ZalreNo.Certificate(ret);
            }
            catch(sbx200m exception)
            {
                throw new ZalreNoArchivewriterException(exception);
            }
        }
        set
        {
            try
            {
                obj.b(value == null ? null : value.Unwrap());
            }
            catch(sbx200m exception)
            {
                throw new ZalreNoArchivewriterException(exception);
            }
        }
    }

    /// <summary>
    /// Same designer rule as for the encryption certificate: the property is persisted only when it
    /// is non-null.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    private bool ShouldSerializeSigningCertificate()
    {
        return SigningCertificate != null;
    }

    /// <value>
    /// The signing certificate chain.
    /// </value>
    /// <summary>
    /// The signing certificate chain.
    /// </summary>
    [Browsable(false)]
    [Description("The signing certificate chain.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [Category("ArchiveWriter")]
    public CertificateList SigningChain
    {
        get
        {
            try
            {
                sbx200t ret = obj.r();
                return ret == null ? null : new nsoftware.ZalreNo.CertificateList(ret, false, 0);
            }
            catch(sbx200m exception)
            {
                throw new ZalreNoException(exception);
            }
        }
        set
        {
            try
            {
                obj.a(value == null ? null : (sbx200t) value.GetUnderlyingObject());
            }
            catch(sbx200m exception)
            {
                throw new ZalreNoException(exception);
            }
        }
    }

    /// <value>
    /// The type of archive.
    /// </value>
    /// <summary>
    /// The type of archive.
    /// </summary>
    ///
    /// <remarks>
    /// This property indicates open archive's type.
    /// </remarks>
    [DefaultValue(ArchivewriterArchiveTypes.aftUnknown)]
    [Category("ArchiveWriter"), Browsable(true)]
    [ReadOnly(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Description("The type of archive.")]
    public ArchivewriterArchiveTypes ArchiveType
    {
        get
        {
            try
            {
                // The raw integer is cast without range checking. A value that has no named member
                // still comes back as an enum value.
                return (ArchivewriterArchiveTypes) obj.d();
            }
            catch(sbx200m exception)
            {
                throw new ZalreNoArchivewriterException(exception);
            }
        }
    }

    /// <value>
    /// The compression level to apply to the archived data.
    /// </value>
    /// <summary>
    /// The compression level to apply to the archived data.
    /// </summary>
    [Browsable(true)]
    [DefaultValue(6)]
    [Category("ArchiveWriter")]
    [Description("The compression level to apply to the archived data.")]
    public int CompressionLevel
    {
        get
        {
            try
            {
                return obj.e();
            }
            catch(sbx200m exception)
            {
                throw new ZalreNoArchivewriterException(exception);
            }
        }
        set
        {
            try
            {
                // The range of the level is checked by the inner object, not here. Its errors come
                // back as ZalreNoArchivewriterException.
                obj.b(value);
            }
            catch(sbx200m exception)
            {
                throw new ZalreNoArchivewriterException(exception);
            }
        }
    }

    /// <value>
    /// The decryption password.
    /// </value>
    /// <summary>
    /// The decryption password.
    /// </summary>
    [Browsable(true)]
    [DefaultValue("")]
    [Description("The decryption password.")]
    [Category("ArchiveWriter")]
    public string DecryptionPassword
    {
        get
        {
            try
            {
                return obj.s();
            }
            catch(sbx200m exception)
            {
                throw new ZalreNoArchivewriterException(exception);
            }
        }
        set
        {
            try
            {
                obj.e(value);
            }
            catch(sbx200m exception)
            {
                throw new ZalreNoArchivewriterException(exception);
            }
        }
    }

    /// <value>
    /// Specifies the encryption algorithm to apply to the archive.
    /// </value>
    /// <summary>
    /// Specifies the encryption algorithm to apply to the archive.
    /// </summary>
    [Category("ArchiveWriter")]
    [Description("Specifies the encryption algorithm to apply to the archive.")]
    [DefaultValue("")]
    [Browsable(true)]
    public string EncryptionAlgorithm
    {
        get
        {
            try
            {
                return obj.i();
            }
            catch(sbx200m exception)
            {
                throw new ZalreNoArchivewriterException(exception);
            }
        }
        set
        {
            try
            {
                obj.c(value);
            }
            catch(sbx200m exception)
            {
                throw new ZalreNoArchivewriterException(exception);
            }
        }
    }

    /// <value>
    /// Specifies the archive encryption password.
    /// </value>
    /// <summary>
    /// Specifies the archive encryption password.
    /// </summary>
    [Category("ArchiveWriter"), Browsable(true)]
    [DefaultValue("")]
    [Description("Specifies the archive encryption password.")]
    public string EncryptionPassword
    {
        get
        {
            try
            {
                return obj.m();
            }
            catch(sbx200m exception)
            {
                throw new ZalreNoArchivewriterException(exception);
            }
        }
        set
        {
            try
            {
                obj.d(value);
            }
            catch(sbx200m exception)
            {
                throw new ZalreNoArchivewriterException(exception);
            }
        }
    }

    /// <value>
    /// The type of encryption to apply to the archive.
    /// </value>
    /// <summary>
    /// The type of encryption to apply to the archive.
    /// </summary>
    [Category("ArchiveWriter")]
    [Browsable(true)]
    [DefaultValue(ArchivewriterEncryptionTypes.aetDefault)]
    [Description("The type of encryption to apply to the archive.")]
    public ArchivewriterEncryptionTypes EncryptionType
    {
        get
        {
            try
            {
                // The same unchecked cast applies here. On set, the enum is passed on as its
                // underlying integer.
                return (ArchivewriterEncryptionTypes) obj.g();
            }
            catch(sbx200m exception)
            {
                throw new ZalreNoArchivewriterException(exception);
            }
        }
        set
        {
            try
            {
                obj.c((int) value);
            }
            catch(sbx200m exception)
            {
                throw new ZalreNoArchivewriterException(exception);
            }
        }
    }

    /// <value>
    /// The contents of the file being added to the archive.
    /// </value>
    /// <summary>
    /// The contents of the file being added to the archive.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    [Category("ArchiveWriter")]
    [Description("The contents of the file being added to the archive.")]
    public byte[] FileData
    {
        get
        {
            try
            {
                return obj.p();
            }
            catch(sbx200m exception)
            {
                throw new ZalreNoArchivewriterException(exception);
            }
        }
        set
        {
            try
            {
                // The array is cloned before it is stored, so later changes to the caller's array
                // do not affect the data being archived. A null value is passed through as null.
                obj.a(value == null ? null : (byte[]) value.Clone());
            }
            catch(sbx200m exception)
            {
                throw new ZalreNoArchivewriterException(exception);
            }
        }
    }

    /// <value>
    /// The contents of the file being added to the archive, in a stream.
    /// </value>
    /// <summary>
    /// The contents of the file being added to the archive, in a stream.
    /// </summary>
    [Category("ArchiveWriter")]
    [Browsable(false)]
    [Description("The contents of the file being added to the archive, in a stream.")]
    [DefaultValue(null)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Stream FileStream
    {
        get
        {
            try
            {
                return obj.o();
            }
            catch(sbx200m exception)
            {
                throw new ZalreNoArchivewriterException(exception);
            }
        }
        set
        {
            try
            {
                // The stream is stored without being copied. It has to stay open and readable
                // until the archive operation that uses it has finished.
                obj.a(value);
            }
            catch(sbx200m exception)
            {
                throw new ZalreNoArchivewriterException(exception);
            }
        }
    }

    /// <value>
    /// Indicates whether the archive object represents a new (rather than opened) archive.
    /// </value>
    /// <summary>
    /// Indicates whether the archive object represents a new (rather than opened) archive.
    /// </summary>
    [DefaultValue(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [ReadOnly(true)]
    [Category("ArchiveWriter"), Browsable(true)]
    [Description("Indicates whether the archive object represents a new (rather than opened) archive.")]
    public bool NewArchive
    {
        get
        {
            try
            {
                return obj.u();
            }
            catch(sbx200m exception)
            {
                throw new ZalreNoArchivewriterException(exception);
            }
        }
    }

    /// <value>
    /// Indicates whether component is currently in edit mode.
    /// </value>
    /// <summary>
    /// Indicates whether component is currently in edit mode.
    /// </summary>
    [DefaultValue(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [ReadOnly(true)]
    [Category("ArchiveWriter"), Browsable(true)]
    [Description("Indicates whether component is currently in edit mode.")]
    public bool Opened
    {
        get
        {
            try
            {
                return obj.v();
            }
            catch(sbx200m exception)
            {
                throw new ZalreNoArchivewriterException(exception);
            }
        }
    }


    #endregion

    #region Methods

    /// <summary>
    /// Adds an empty directory to the archive.
    /// </summary>
    /// <param name='path'>
    /// Path to the directory that should be added.
    /// </param>
    public int AddEmptyDir(string path)
    {
        // Licence gate, repeated in every public method. The key check runs only while rtk_pass is
        // false. It is set right after the check, so the check runs at most once per instance,
        // unless the check throws before the flag is set.
        if (!this.rtk_pass)
        {
           sbx200b.a(821, typeof(Archivewriter), rtk);
           this.rtk_pass = true;
        }
        try
        {
            return obj.i(path);
        }
        catch(sbx200m exception)
        {
            throw new ZalreNoArchivewriterException(exception);
        }
    }

    /// <summary>
    /// Adds a file to the archive.
    /// </summary>
    /// <param name='path'>
    /// Path in the archive where to add the file.
    /// </param>
    /// <param name='localPath'>
    /// Path to the file to add.
    /// </param>
    public int AddFile(string path, string localPath)
    {
        if (!this.rtk_pass)
        {
           sbx200b.a(821, typeof(Archivewriter), rtk);
           this.rtk_pass = true;
        }
        try
        {
            return obj.a(path, localPath);
        }
        catch(sbx200m exception)
        {
            throw new ZalreNoArchivewriterException(exception);
        }
    }

    /// <summary>
    /// Adds one or several files to the archive.
    /// </summary>
    /// <param name='folder'>
    /// The path in the archive where to add the file(s).
    /// </param>
    /// <param name='localPath'>
    /// The path(s) to the file(s) to add.
    /// </param>
    /// <param name='recursive'>
    /// Whether to include the subfolders or not.
    /// </param>
    public void AddFiles(string folder, string localPath, bool recursive)
    {
        if (!this.rtk_pass)
        {
           sbx200b.a(821, typeof(Archivewriter), rtk);
           this.rtk_pass = true;
        }
        try
        {
            obj.a(folder, localPath, recursive);
        }
        catch(sbx200m exception)
        {
            throw new ZalreNoArchivewriterException(exception);
        }
    }

    /// <summary>
    /// Adds a virtual file entry to the archive.
    /// </summary>
    /// <param name='path'>
    /// The path to add to.
    /// </param>
    public int AddVirtual(string path)
    {
        if (!this.rtk_pass)
        {
           sbx200b.a(821, typeof(Archivewriter), rtk);
           this.rtk_pass = true;
        }
        try
        {
            return obj.h(path);
        }
        catch(sbx200m exception)
        {
            throw new ZalreNoArchivewriterException(exception);
        }
    }

    /// <summary>
    /// Closes the archive.
    /// </summary>
    public void Close()
    {
        if (!this.rtk_pass)
        {
           sbx200b.a(821, typeof(Archivewriter), rtk);
           this.rtk_pass = true;
        }
        try
        {
            obj.an();
        }
        catch(sbx200m exception)
        {
            throw new ZalreNoArchivewriterException(exception);
        }
    }

    /// <summary>
    /// Sets or retrieves a configuration setting.
    /// </summary>
    /// <param name='configurationString'>
    /// A string comprising the configuration command.
    /// </param>
    public string Config(string configurationString)
    {
        if (!this.rtk_pass)
        {
           sbx200b.a(821, typeof(Archivewriter), rtk);
           this.rtk_pass = true;
        }
        // The "NodeID" query is answered here without reaching the inner object. It must match
        // exactly, case included; any other string, including a null one, is passed on below.
        if (configurationString == "NodeID")
        {
            // Returned before the try block, so failures here are not wrapped in
            // ZalreNoArchivewriterException.
            return sbx200c.a();
        }
        try
        {
            return obj.bn(configurationString);
        }
        catch(sbx200m exception)
        {
            throw new ZalreNoArchivewriterException(exception);
        }
    }

    /// <summary>
    /// Creates a new archive of the given format.
    /// </summary>
    /// <param name='archiveType'>
    /// The new archive's type.
    /// </param>
    public void CreateNew(int archiveType)
    {
        if (!this.rtk_pass)
        {
           sbx200b.a(821, typeof(Archivewriter), rtk);
           this.rtk_pass = true;
        }
        try
        {
            // archiveType is a plain int rather than the enum. Any value is passed on, and the
            // inner object decides whether it is accepted.
            obj.g(archiveType);
        }
        catch(sbx200m exception)
        {
            throw new ZalreNoArchivewriterException(exception);
        }
    }

    /// <summary>
    /// Opens the specified archive file.
    /// </summary>
    /// <param name='archiveType'>
    /// The type of archive.
    /// </param>
    /// <param name='archiveName'>
    /// The path to the archive data together with its name.
    /// </param>
    public void Open(int archiveType, string archiveName)
    {
        if (!this.rtk_pass)
        {
           sbx200b.a(821, typeof(Archivewriter), rtk);
           this.rtk_pass = true;
        }
        try
        {
            // Open, OpenBytes and OpenStream differ only in their source argument. They use the
            // same archiveType rule as CreateNew.
            obj.a(archiveType, archiveName);
        }
        catch(sbx200m exception)
        {
            throw new ZalreNoArchivewriterException(exception);
        }
    }

    /// <summary>
    /// Opens the specified archive from a byte array.
    /// </summary>
    /// <param name='archiveType'>
    /// The type of archive.
    /// </param>
    /// <param name='archiveBytes'>
    /// A byte array that contains the archive data.
    /// </param>
    public void OpenBytes(int archiveType, byte[] archiveBytes)
    {
        if (!this.rtk_pass)
        {
           sbx200b.a(821, typeof(Archivewriter), rtk);
           this.rtk_pass = true;
        }
        try
        {
            obj.a(archiveType, archiveBytes);
        }
        catch(sbx200m exception)
        {
            throw new ZalreNoArchivewriterException(exception);
        }
    }

    /// <summary>
    /// Opens an archive located in a <see cref="System.IO.Stream">Stream</see> object.
    /// </summary>
    /// <param name='archiveType'>
    /// The type of archive.
    /// </param>
    /// <param name='archiveStream'>
    /// A <c>Stream</c> object assigned to the archive data stream.
    /// </param>
    public void OpenStream(int archiveType, Stream archiveStream)
    {
        if (!this.rtk_pass)
        {
           sbx200b.a(821, typeof(Archivewriter), rtk);
           this.rtk_pass = true;
        }
        try
        {
            obj.a(archiveType, archiveStream);
        }
        catch(sbx200m exception)
        {
            throw new ZalreNoArchivewriterException(exception);
        }
    }

    /// <summary>
    /// Removes a file or directory from the archive.
    /// </summary>
    /// <param name='path'>
    /// Full path to the file or directory to remove.
    /// </param>
    public void Remove(string path)
    {
        if (!this.rtk_pass)
        {
           sbx200b.a(821, typeof(Archivewriter), rtk);
           this.rtk_pass = true;
        }
        try
        {
            obj.k(path);
        }
        catch(sbx200m exception)
        {
            throw new ZalreNoArchivewriterException(exception);
        }
    }

    /// <summary>
    /// Stores the archive to a file on the disk.
    /// </summary>
    /// <param name='archiveName'>
    /// Full path where to store the archive.
    /// </param>
    public void Save(string archiveName)
    {
        if (!this.rtk_pass)
        {
           sbx200b.a(821, typeof(Archivewriter), rtk);
           this.rtk_pass = true;
        }
        try
        {
            obj.l(archiveName);
        }
        catch(sbx200m exception)
        {
            throw new ZalreNoArchivewriterException(exception);
        }
    }

    /// <summary>
    /// Stores the archive to a byte array.
    /// </summary>
    /// <returns>
    /// A byte array containing the archive data.
    /// </returns>
    public byte[] SaveBytes()
    {
        if (!this.rtk_pass)
        {
           sbx200b.a(821, typeof(Archivewriter), rtk);
           this.rtk_pass = true;
        }
        try
        {
            // Returns the whole archive in memory, so its size is limited by the memory available.
            return obj.ag();
        }
        catch(sbx200m exception)
        {
            throw new ZalreNoArchivewriterException(exception);
        }
    }

    /// <summary>
    /// Saves the archive in a <see cref="System.IO.Stream">Stream</see> object.
    /// </summary>
    /// <param name='archiveStream'>
    /// The stream object to store the archive in.
    /// </param>
    public void SaveStream(Stream archiveStream)
    {
        if (!this.rtk_pass)
        {
           sbx200b.a(821, typeof(Archivewriter), rtk);
           this.rtk_pass = true;
        }
        try
        {
            // The archive is written to the stream the caller supplies. The stream is not created
            // here.
            obj.b(archiveStream);
        }
        catch(sbx200m exception)
        {
            throw new ZalreNoArchivewriterException(exception);
        }
    }

    /// <summary>
    /// Updates a file in the archive.
    /// </summary>
    /// <param name='path'>
    /// The path in the archive to update.
    /// </param>
    /// <param name='localPath'>
    /// The path to the file to assign to.
    /// </param>
    public void UpdateFile(string path, string localPath)
    {
        if (!this.rtk_pass)
        {
           sbx200b.a(821, typeof(Archivewriter), rtk);
           this.rtk_pass = true;
        }
        try
        {
            obj.b(path, localPath);
        }
        catch(sbx200m exception)
        {
            throw new ZalreNoArchivewriterException(exception);
        }
    }

    /// <summary>
    /// Updates one or several files or directories in the archive.
    /// </summary>
    /// <param name='folder'>
    /// The path in the archive where to add the file(s).
    /// </param>
    /// <param name='localPath'>
    /// The path(s) to the file(s) to add.
    /// </param>
    /// <param name='addMissingFiles'>
    /// Indicates whether the missing (in archive) files found in the filesystem should be added.
    /// </param>
    /// <param name='removeMissingFiles'>
    /// Indicates whether the archived files found to be missing in the filesystem should be removed from the archive.
    /// </param>
    /// <param name='recursive'>
    /// Whether to include the subfolders or not.
    /// </param>
    public void UpdateFiles(string folder, string localPath, bool addMissingFiles, bool removeMissingFiles, bool recursive)
    {
        if (!this.rtk_pass)
        {
           sbx200b.a(821, typeof(Archivewriter), rtk);
           this.rtk_pass = true;
        }
        try
        {
            // The add and remove flags are passed straight through. The meaning of setting both at
            // once is decided by the inner object.
            obj.a(folder, localPath, addMissingFiles, removeMissingFiles, recursive);
        }
        catch(sbx200m exception)
        {
            throw new ZalreNoArchivewriterException(exception);
        }
    }

    /// <summary>
    /// Updates a virtual file in the archive.
    /// </summary>
    /// <param name='path'>
    /// The path in the archive to update.
    /// </param>
    public void UpdateVirtual(string path)
    {
        if (!this.rtk_pass)
        {
           sbx200b.a(821, typeof(Archivewriter), rtk);
           this.rtk_pass = true;
        }
        try
        {
            obj.j(path);
        }
        catch(sbx200m exception)
        {
            throw new ZalreNoArchivewriterException(exception);
        }
    }

    #endregion

	/// <summary>
	/// Shared by all instances. Nothing shown here ever assigns it, so GetHttpContext falls through
	/// to GetHttpContextBase.
	/// </summary>
	private static object httpCtx = null;
	private static readonly object licenseManagerLock = new object();
	/// <summary>
	/// Released and cleared in MyDispose; it is null until some other code assigns it.
	/// </summary>
	private License lob = null;
   }

    [ComVisible(false)]
    public class AboutArchivewriterTypeEditor : sbx200a
    {
        public AboutArchivewriterTypeEditor() : base() {}
    }

    [Serializable]
    public class ZalreNoAsicsignerException : ZalreNoException
    {
    #region Constructors, Destructors
        public ZalreNoAsicsignerException() : base() {}
        public ZalreNoAsicsignerException(string msg) : base(msg) {}
        public ZalreNoAsicsignerException(string msg, Exception e) : base(msg, e) {}
        /// <summary>
        /// This constructor is internal so that only library code can build the exception from an
        /// inner error.
        /// </summary>
        internal ZalreNoAsicsignerException(sbx200m e) : base(e){}
        #endregion
    }

    public class AsicsignerSupercoreInterceptEventArgs : EventArgs
    {
        internal string _charset;
        internal int _opId;
        internal string _id;
        internal object _obj;
        /// <summary>
        ///  For internal use only.
        /// </summary>
        public int OpId
        {
            get { return _opId; }
        }

        /// <summary>
        ///  For internal use only.
        /// </summary>
        public string Id
        {
            get { return _id; }
        }

        /// <summary>
        ///  For internal use only.
        /// </summary>
        public object Obj
        {
            get { return _obj; }
        }

        /// <summary>
        /// The charset for the event parameter data
        /// </summary>
        public string Charset
        {
            get {return _charset;}
            set {_charset = value;}
        }

        #region Constructors, Destructors
        public AsicsignerSupercoreInterceptEventArgs() : base() {}
        #endregion
    }

    public class AsicsignerErrorEventArgs : EventArgs
    {
        /// <summary>
        /// Unlike the other event args class, Charset is an internal field here, not a public
        /// property. Handlers cannot read it.
        /// </summary>
        internal string Charset;
        internal int _ErrorCode;
        internal string _Description;
        /// <summary>
        /// The code of the error that has occurred.
        /// </summary>
        public int ErrorCode
        {
            get {return _ErrorCode;}
        }

        /// <summary>
        /// Human-readable description of the error.
        /// </summary>
        public string Description
        {
            get {return _Description;}
        }

        #region Constructors, Destructors
        public AsicsignerErrorEventArgs() : base() {}
        #endregion
    }
}
