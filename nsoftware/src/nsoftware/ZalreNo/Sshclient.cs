namespace nsoftware.ZalreNo {
	using System;
    using System.ComponentModel;

    public class Sshclient : System.IDisposable, ISshclientEventSink, IComponentEventSink
    {
        private SshclientCore obj;
        private object syncObj;
        private string rtk;
        private bool rtk_pass;

        private System.ComponentModel.License lob = null;
        private readonly static object licenseManagerLock = new object();
        private static object httpCtx = null;
        private static object GetHttpContextBase() { return null; }
        private static object GetHttpContext()
        {
            try
            {
               return httpCtx ?? GetHttpContextBase();
            }
            catch
            {
               return null;
            }
        }

        public Sshclient() : this(null,null)
        {
        }
        public Sshclient(string rtk) : this(null,rtk)
        {
        }
        public Sshclient(System.ComponentModel.IContainer container) : this(container,null)
        {
        }
        public Sshclient(System.ComponentModel.IContainer container, string rtk)
        {
            if (container != null)
                container.Add(this as System.ComponentModel.IComponent);
            
            RuntimeKeyStore.Initialize();

            try {
                syncObj = new object();
                obj = new SshclientCore(this, syncObj);
                obj.SetAsyncMode(false);
                obj.SetAuthAttempts(1);
                obj.SetCommands("");
                obj.SetPassword("");
                obj.SetSubsystem("");
                obj.SetTrustedKeysFile("");
                obj.SetUsername("");
            }
            catch(CoreException) {
            }

            if (LicenseEnvironment.IsExempt())
            {
                rtk_pass = true;
            } else if (rtk != null)
            {
                this.rtk = rtk;
                LicenseChecker.Check(917, typeof(Sshclient), rtk);
                rtk_pass = true;
                RuntimeKeyStore.SetRuntimeKey(rtk);
            }
        }

        private void MyDispose()
        {
            if (lob != null)
            {
                lob.Dispose();
                lob = null;
            }

            if (obj != null)
                obj.Dispose();
        }

        [DefaultValue("")]
        [Category("SSHClient")]
        [Description("Runtime license key (derived automatically from the development license).")]
#if !MONODROID
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Content)]
#endif
        [Browsable(false)]
        public string RuntimeLicense
        {
            get {
                if (rtk != null && rtk.Length > 0) {
                    return rtk;
                }

                try {
                    int code = 0;
                    rtk = LicenseChecker.GetRuntimeKey(917, typeof(Sshclient), ref code);
                } catch (Exception) {}

                if (!String.IsNullOrEmpty(rtk)) {
                    RuntimeKeyStore.SetRuntimeKey(rtk);
                }

                return (rtk == null) ? "" : rtk;
            }
            set {
                if (value == "-") {
                    rtk = null;
                    RuntimeKeyStore.SetRuntimeKey("");
                } else if ((value != null) && (value.Length > 0)) {
                    rtk = value;
                    RuntimeKeyStore.SetRuntimeKey(rtk);
                }
            }
        }

        protected virtual void Dispose(bool disposing)
        {
	        if (disposing)
                MyDispose();
        }

	    public void Dispose()
        {
		    Dispose(true);
		    System.GC.SuppressFinalize(this);
	    }

        [Description("Allows to work with underlying SBB component.")]
        public event OnSupercoreInterceptHandler OnSupercoreIntercept;
        public delegate void OnSupercoreInterceptHandler(object sender, SshclientSupercoreInterceptEventArgs e);

        [Description("Fires when a single authentication attempt is performed.")]
        public event OnAuthAttemptHandler OnAuthAttempt;
        public delegate void OnAuthAttemptHandler(object sender, SshclientAuthAttemptEventArgs e);

        [Description("Fires when a single authentication attempt is failed.")]
        public event OnAuthFailedHandler OnAuthFailed;
        public delegate void OnAuthFailedHandler(object sender, SshclientAuthFailedEventArgs e);

        [Description("Reports a successful authentication.")]
        public event OnAuthSucceededHandler OnAuthSucceeded;
        public delegate void OnAuthSucceededHandler(object sender, SshclientAuthSucceededEventArgs e);

        [Description("Reports the receipt of the Hello message from the server.")]
        public event OnBannerHandler OnBanner;
        public delegate void OnBannerHandler(object sender, SshclientBannerEventArgs e);

        [Description("Signifies completion of the command execution.")]
        public event OnCommandCompletedHandler OnCommandCompleted;
        public delegate void OnCommandCompletedHandler(object sender, SshclientCommandCompletedEventArgs e);

        [Description("Marks the commencement of a command execution.")]
        public event OnCommandStartHandler OnCommandStart;
        public delegate void OnCommandStartHandler(object sender, SshclientCommandStartEventArgs e);

        [Description("This event is fired when an SSH session has been established.")]
        public event OnConnectHandler OnConnect;
        public delegate void OnConnectHandler(object sender, SshclientConnectEventArgs e);

        [Description("Reports receipt of another chunk of data from the server.")]
        public event OnDataReceivedHandler OnDataReceived;
        public delegate void OnDataReceivedHandler(object sender, SshclientDataReceivedEventArgs e);

        [Description("Notifies the application that a piece of data has been sent to the server.")]
        public event OnDataSentHandler OnDataSent;
        public delegate void OnDataSentHandler(object sender, SshclientDataSentEventArgs e);

        [Description("This event is fired when the SFTP subsystem connection is closed.")]
        public event OnDisconnectHandler OnDisconnect;
        public delegate void OnDisconnectHandler(object sender, SshclientDisconnectEventArgs e);

        [Description("Information about errors during SFTP connection.")]
        public event OnErrorHandler OnError;
        public delegate void OnErrorHandler(object sender, SshclientErrorEventArgs e);

        [Description("Handles remote or external signing initiated by the SignExternal method or other source.")]
        public event OnExternalSignHandler OnExternalSign;
        public delegate void OnExternalSignHandler(object sender, SshclientExternalSignEventArgs e);

        [Description("This event is fired when a known SSH key is received from the server.")]
        public event OnKnownKeyReceivedHandler OnKnownKeyReceived;
        public delegate void OnKnownKeyReceivedHandler(object sender, SshclientKnownKeyReceivedEventArgs e);

        [Description("This event notifies the application about an underlying control flow event.")]
        public event OnNotificationHandler OnNotification;
        public delegate void OnNotificationHandler(object sender, SshclientNotificationEventArgs e);

        [Description("This event is fired when a password change is requested.")]
        public event OnPasswordChangeRequestHandler OnPasswordChangeRequest;
        public delegate void OnPasswordChangeRequestHandler(object sender, SshclientPasswordChangeRequestEventArgs e);

        [Description("This event is fired when client's public key was accepted by the  server, but the corresponding secret key is not available.")]
        public event OnPrivateKeyNeededHandler OnPrivateKeyNeeded;
        public delegate void OnPrivateKeyNeededHandler(object sender, SshclientPrivateKeyNeededEventArgs e);

        [Description("This event is fired when an unknown SSH key is received from the server.")]
        public event OnUnknownKeyReceivedHandler OnUnknownKeyReceived;
        public delegate void OnUnknownKeyReceivedHandler(object sender, SshclientUnknownKeyReceivedEventArgs e);

#if !MONODROID
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden), Browsable(false), Description("Gets or sets an object that can be used to synchronize access to this component.")]
#endif
        public object SyncRoot
        {
            get {
                return obj.GetSyncRoot();
            }
            set {
                ((ComponentCore)obj).SetSyncRoot(value);
            }
        }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireSupercoreIntercept(int opId, string id, object sbbObj) {
        if (OnSupercoreIntercept != null) {
            SshclientSupercoreInterceptEventArgs e = new SshclientSupercoreInterceptEventArgs();
            e.Charset = obj.GetCharset();
            // set event params
            e._opId = opId;
            e._id = id;

            e._obj = sbbObj;

            try {
                OnSupercoreIntercept(this, e);
            }
            catch(Exception e2) {
                CoreException e3 = new CoreException(e2, -1, "An unhandled error occurred in the SupercoreIntercept event handler: " + e2.Message);
                if (OnError != null) {
                    SshclientErrorEventArgs e4 = new SshclientErrorEventArgs();
                    e4._ErrorCode = e3.GetCode();
                    e4._Description = e3.GetDescription();
                    OnError(this, e4);
                }
                ((ComponentCore)obj).ReportException(e3);
            }
        }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireAuthAttempt(int authType) {
        if (OnAuthAttempt != null) {
            SshclientAuthAttemptEventArgs e = new SshclientAuthAttemptEventArgs();
            e.Charset = obj.GetCharset();
            // set event params
            e._AuthType = authType;

            try {
                OnAuthAttempt(this, e);
            }
            catch(Exception e2) {
                CoreException e3 = new CoreException(e2, -1, "An unhandled error occurred in the AuthAttempt event handler: " + e2.Message);
                if (OnError != null) {
                    SshclientErrorEventArgs e4 = new SshclientErrorEventArgs();
                    e4._ErrorCode = e3.GetCode();
                    e4._Description = e3.GetDescription();
                    OnError(this, e4);
                }
                ((ComponentCore)obj).ReportException(e3);
            }
        }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireAuthFailed(int authenticationType) {
        if (OnAuthFailed != null) {
            SshclientAuthFailedEventArgs e = new SshclientAuthFailedEventArgs();
            e.Charset = obj.GetCharset();
            // set event params
            e._AuthenticationType = authenticationType;

            try {
                OnAuthFailed(this, e);
            }
            catch(Exception e2) {
                CoreException e3 = new CoreException(e2, -1, "An unhandled error occurred in the AuthFailed event handler: " + e2.Message);
                if (OnError != null) {
                    SshclientErrorEventArgs e4 = new SshclientErrorEventArgs();
                    e4._ErrorCode = e3.GetCode();
                    e4._Description = e3.GetDescription();
                    OnError(this, e4);
                }
                ((ComponentCore)obj).ReportException(e3);
            }
        }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireAuthSucceeded() {
        if (OnAuthSucceeded != null) {
            SshclientAuthSucceededEventArgs e = new SshclientAuthSucceededEventArgs();
            e.Charset = obj.GetCharset();
            try {
                OnAuthSucceeded(this, e);
            }
            catch(Exception e2) {
                CoreException e3 = new CoreException(e2, -1, "An unhandled error occurred in the AuthSucceeded event handler: " + e2.Message);
                if (OnError != null) {
                    SshclientErrorEventArgs e4 = new SshclientErrorEventArgs();
                    e4._ErrorCode = e3.GetCode();
                    e4._Description = e3.GetDescription();
                    OnError(this, e4);
                }
                ((ComponentCore)obj).ReportException(e3);
            }
        }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireBanner(byte[] text, byte[] language) {
        if (OnBanner != null) {
            SshclientBannerEventArgs e = new SshclientBannerEventArgs();
            e.Charset = obj.GetCharset();
            // set event params
            e._TextB = text;
            e._LanguageB = language;

            try {
                OnBanner(this, e);
            }
            catch(Exception e2) {
                CoreException e3 = new CoreException(e2, -1, "An unhandled error occurred in the Banner event handler: " + e2.Message);
                if (OnError != null) {
                    SshclientErrorEventArgs e4 = new SshclientErrorEventArgs();
                    e4._ErrorCode = e3.GetCode();
                    e4._Description = e3.GetDescription();
                    OnError(this, e4);
                }
                ((ComponentCore)obj).ReportException(e3);
            }
        }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireCommandCompleted(string command, int exitStatus, string exitMessage, string exitSignal) {
        if (OnCommandCompleted != null) {
            SshclientCommandCompletedEventArgs e = new SshclientCommandCompletedEventArgs();
            e.Charset = obj.GetCharset();
            // set event params
            e._Command = command;
            e._ExitStatus = exitStatus;
            e._ExitMessage = exitMessage;
            e._ExitSignal = exitSignal;

            try {
                OnCommandCompleted(this, e);
            }
            catch(Exception e2) {
                CoreException e3 = new CoreException(e2, -1, "An unhandled error occurred in the CommandCompleted event handler: " + e2.Message);
                if (OnError != null) {
                    SshclientErrorEventArgs e4 = new SshclientErrorEventArgs();
                    e4._ErrorCode = e3.GetCode();
                    e4._Description = e3.GetDescription();
                    OnError(this, e4);
                }
                ((ComponentCore)obj).ReportException(e3);
            }
        }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireCommandStart(string command) {
        if (OnCommandStart != null) {
            SshclientCommandStartEventArgs e = new SshclientCommandStartEventArgs();
            e.Charset = obj.GetCharset();
            // set event params
            e._Command = command;

            try {
                OnCommandStart(this, e);
            }
            catch(Exception e2) {
                CoreException e3 = new CoreException(e2, -1, "An unhandled error occurred in the CommandStart event handler: " + e2.Message);
                if (OnError != null) {
                    SshclientErrorEventArgs e4 = new SshclientErrorEventArgs();
                    e4._ErrorCode = e3.GetCode();
                    e4._Description = e3.GetDescription();
                    OnError(this, e4);
                }
                ((ComponentCore)obj).ReportException(e3);
            }
        }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireConnect() {
        if (OnConnect != null) {
            SshclientConnectEventArgs e = new SshclientConnectEventArgs();
            e.Charset = obj.GetCharset();
            try {
                OnConnect(this, e);
            }
            catch(Exception e2) {
                CoreException e3 = new CoreException(e2, -1, "An unhandled error occurred in the Connect event handler: " + e2.Message);
                if (OnError != null) {
                    SshclientErrorEventArgs e4 = new SshclientErrorEventArgs();
                    e4._ErrorCode = e3.GetCode();
                    e4._Description = e3.GetDescription();
                    OnError(this, e4);
                }
                ((ComponentCore)obj).ReportException(e3);
            }
        }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireDataReceived(int channel, int bytesReceived, int totalBytesPending) {
        if (OnDataReceived != null) {
            SshclientDataReceivedEventArgs e = new SshclientDataReceivedEventArgs();
            e.Charset = obj.GetCharset();
            // set event params
            e._Channel = channel;
            e._BytesReceived = bytesReceived;
            e._TotalBytesPending = totalBytesPending;

            try {
                OnDataReceived(this, e);
            }
            catch(Exception e2) {
                CoreException e3 = new CoreException(e2, -1, "An unhandled error occurred in the DataReceived event handler: " + e2.Message);
                if (OnError != null) {
                    SshclientErrorEventArgs e4 = new SshclientErrorEventArgs();
                    e4._ErrorCode = e3.GetCode();
                    e4._Description = e3.GetDescription();
                    OnError(this, e4);
                }
                ((ComponentCore)obj).ReportException(e3);
            }
        }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireDataSent(int bytesSent, int bytesPending) {
        if (OnDataSent != null) {
            SshclientDataSentEventArgs e = new SshclientDataSentEventArgs();
            e.Charset = obj.GetCharset();
            // set event params
            e._BytesSent = bytesSent;
            e._BytesPending = bytesPending;

            try {
                OnDataSent(this, e);
            }
            catch(Exception e2) {
                CoreException e3 = new CoreException(e2, -1, "An unhandled error occurred in the DataSent event handler: " + e2.Message);
                if (OnError != null) {
                    SshclientErrorEventArgs e4 = new SshclientErrorEventArgs();
                    e4._ErrorCode = e3.GetCode();
                    e4._Description = e3.GetDescription();
                    OnError(this, e4);
                }
                ((ComponentCore)obj).ReportException(e3);
            }
        }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireDisconnect(int closeReason) {
        if (OnDisconnect != null) {
            SshclientDisconnectEventArgs e = new SshclientDisconnectEventArgs();
            e.Charset = obj.GetCharset();
            // set event params
            e._CloseReason = closeReason;

            try {
                OnDisconnect(this, e);
            }
            catch(Exception e2) {
                CoreException e3 = new CoreException(e2, -1, "An unhandled error occurred in the Disconnect event handler: " + e2.Message);
                if (OnError != null) {
                    SshclientErrorEventArgs e4 = new SshclientErrorEventArgs();
                    e4._ErrorCode = e3.GetCode();
                    e4._Description = e3.GetDescription();
                    OnError(this, e4);
                }
                ((ComponentCore)obj).ReportException(e3);
            }
        }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireError(int errorCode, string description) {
        if (OnError != null) {
            SshclientErrorEventArgs e = new SshclientErrorEventArgs();
            e.Charset = obj.GetCharset();
            // set event params
            e._ErrorCode = errorCode;
            e._Description = description;

            try {
                OnError(this, e);
            }
            catch(Exception e2) {
                CoreException e3 = new CoreException(e2, -1, "An unhandled error occurred in the Error event handler: " + e2.Message);
                ((ComponentCore)obj).ReportException(e3);
            }
        }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireExternalSign(string operationId, string hashAlgorithm, string pars, string data, string[] signedData) {
        if (OnExternalSign != null) {
            SshclientExternalSignEventArgs e = new SshclientExternalSignEventArgs();
            e.Charset = obj.GetCharset();
            // set event params
            e._OperationId = operationId;
            e._HashAlgorithm = hashAlgorithm;
            e._Pars = pars;
            e._Data = data;
            e._SignedData = signedData[0];

            try {
                OnExternalSign(this, e);
            }
            catch(Exception e2) {
                CoreException e3 = new CoreException(e2, -1, "An unhandled error occurred in the ExternalSign event handler: " + e2.Message);
                if (OnError != null) {
                    SshclientErrorEventArgs e4 = new SshclientErrorEventArgs();
                    e4._ErrorCode = e3.GetCode();
                    e4._Description = e3.GetDescription();
                    OnError(this, e4);
                }
                ((ComponentCore)obj).ReportException(e3);
            }

            // set event out params
            signedData[0] = e._SignedData;
        }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireKnownKeyReceived(int algorithm, int bits, string fingerprintSHA256) {
        if (OnKnownKeyReceived != null) {
            SshclientKnownKeyReceivedEventArgs e = new SshclientKnownKeyReceivedEventArgs();
            e.Charset = obj.GetCharset();
            // set event params
            e._Algorithm = algorithm;
            e._Bits = bits;
            e._FingerprintSHA256 = fingerprintSHA256;

            try {
                OnKnownKeyReceived(this, e);
            }
            catch(Exception e2) {
                CoreException e3 = new CoreException(e2, -1, "An unhandled error occurred in the KnownKeyReceived event handler: " + e2.Message);
                if (OnError != null) {
                    SshclientErrorEventArgs e4 = new SshclientErrorEventArgs();
                    e4._ErrorCode = e3.GetCode();
                    e4._Description = e3.GetDescription();
                    OnError(this, e4);
                }
                ((ComponentCore)obj).ReportException(e3);
            }
        }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireNotification(string eventID, string eventParam) {
        if (OnNotification != null) {
            SshclientNotificationEventArgs e = new SshclientNotificationEventArgs();
            e.Charset = obj.GetCharset();
            // set event params
            e._EventID = eventID;
            e._EventParam = eventParam;

            try {
                OnNotification(this, e);
            }
            catch(Exception e2) {
                CoreException e3 = new CoreException(e2, -1, "An unhandled error occurred in the Notification event handler: " + e2.Message);
                if (OnError != null) {
                    SshclientErrorEventArgs e4 = new SshclientErrorEventArgs();
                    e4._ErrorCode = e3.GetCode();
                    e4._Description = e3.GetDescription();
                    OnError(this, e4);
                }
                ((ComponentCore)obj).ReportException(e3);
            }
        }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FirePasswordChangeRequest(string prompt, string[] newPassword, bool[] cancel) {
        if (OnPasswordChangeRequest != null) {
            SshclientPasswordChangeRequestEventArgs e = new SshclientPasswordChangeRequestEventArgs();
            e.Charset = obj.GetCharset();
            // set event params
            e._Prompt = prompt;
            e._NewPassword = newPassword[0];
            e._Cancel = cancel[0];

            try {
                OnPasswordChangeRequest(this, e);
            }
            catch(Exception e2) {
                CoreException e3 = new CoreException(e2, -1, "An unhandled error occurred in the PasswordChangeRequest event handler: " + e2.Message);
                if (OnError != null) {
                    SshclientErrorEventArgs e4 = new SshclientErrorEventArgs();
                    e4._ErrorCode = e3.GetCode();
                    e4._Description = e3.GetDescription();
                    OnError(this, e4);
                }
                ((ComponentCore)obj).ReportException(e3);
            }

            // set event out params
            newPassword[0] = e._NewPassword;
            cancel[0] = e._Cancel;
        }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FirePrivateKeyNeeded(bool[] skip) {
        if (OnPrivateKeyNeeded != null) {
            SshclientPrivateKeyNeededEventArgs e = new SshclientPrivateKeyNeededEventArgs();
            e.Charset = obj.GetCharset();
            // set event params
            e._Skip = skip[0];

            try {
                OnPrivateKeyNeeded(this, e);
            }
            catch(Exception e2) {
                CoreException e3 = new CoreException(e2, -1, "An unhandled error occurred in the PrivateKeyNeeded event handler: " + e2.Message);
                if (OnError != null) {
                    SshclientErrorEventArgs e4 = new SshclientErrorEventArgs();
                    e4._ErrorCode = e3.GetCode();
                    e4._Description = e3.GetDescription();
                    OnError(this, e4);
                }
                ((ComponentCore)obj).ReportException(e3);
            }

            // set event out params
            skip[0] = e._Skip;
        }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireUnknownKeyReceived(int algorithm, int bits, string fingerprintSHA256, int[] action) {
        if (OnUnknownKeyReceived != null) {
            SshclientUnknownKeyReceivedEventArgs e = new SshclientUnknownKeyReceivedEventArgs();
            e.Charset = obj.GetCharset();
            // set event params
            e._Algorithm = algorithm;
            e._Bits = bits;
            e._FingerprintSHA256 = fingerprintSHA256;
            e._Action = action[0];

            try {
                OnUnknownKeyReceived(this, e);
            }
            catch(Exception e2) {
                CoreException e3 = new CoreException(e2, -1, "An unhandled error occurred in the UnknownKeyReceived event handler: " + e2.Message);
                if (OnError != null) {
                    SshclientErrorEventArgs e4 = new SshclientErrorEventArgs();
                    e4._ErrorCode = e3.GetCode();
                    e4._Description = e3.GetDescription();
                    OnError(this, e4);
                }
                ((ComponentCore)obj).ReportException(e3);
            }

            // set event out params
            action[0] = e._Action;
        }
    }

        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Content)]
        [Browsable(true)]
        [ReadOnly(true)]
        [Category("SSHClient")]
        [Description("Contains the secure connection info.")]
        public SSHInfo ConnectionInfo
        {
            get
            {
                try {
                    SshInfoCore e = obj.GetConnectionInfo();
                    return e != null ? new SSHInfo(e) : null;
                }
                catch(CoreException e) {
                    throw new ZalreNoSshclientException(e);
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        private bool ShouldSerializeConnectionInfo()
        {
            return false;
        }

        [Browsable(true)]
        [ReadOnly(true)]
        [Category("SSHClient")]
        [Description("Provides access to external signing and DC parameters.")]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Content)]
        public ExternalCrypto ExternalCrypto
        {
            get
            {
                try {
                    ExternalCryptoCore e = obj.GetExternalCrypto();
                    return e != null ? new ExternalCrypto(e) : null;
                }
                catch(CoreException e) {
                    throw new ZalreNoSshclientException(e);
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        private bool ShouldSerializeExternalCrypto()
        {
            return false;
        }

        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Content)]
        [Browsable(true)]
        [Category("SSHClient")]
        [Description("Contains client's SSH key.")]
        public SSHKey Key
        {
            get
            {
                try {
                    SshKeyCore e = obj.GetKey();
                    return e != null ? new SSHKey(e) : null;
                }
                catch(CoreException e) {
                    throw new ZalreNoSshclientException(e);
                }
            }
            set
            {
                try {
                    obj.SetKey(value != null ? value.Unwrap() : null);
                }
                catch(CoreException e) {
                    throw new ZalreNoSshclientException(e);
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        private bool ShouldSerializeKey()
        {
            return (Key != null);
        }

        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Content)]
        [Browsable(true)]
        [ReadOnly(true)]
        [Category("SSHClient")]
        [Description("Allows connection through a proxy server.")]
        public ProxySettings Proxy
        {
            get
            {
                try {
                    ProxySettingsCore e = obj.GetProxy();
                    return e != null ? new ProxySettings(e) : null;
                }
                catch(CoreException e) {
                    throw new ZalreNoSshclientException(e);
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        private bool ShouldSerializeProxy()
        {
            return false;
        }

        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Content)]
        [Browsable(true)]
        [ReadOnly(true)]
        [Category("SSHClient")]
        [Description("Returns server's public key.")]
        public SSHKey ServerKey
        {
            get
            {
                try {
                    SshKeyCore e = obj.GetServerKey();
                    return e != null ? new SSHKey(e) : null;
                }
                catch(CoreException e) {
                    throw new ZalreNoSshclientException(e);
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        private bool ShouldSerializeServerKey()
        {
            return false;
        }

        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Content)]
        [Browsable(true)]
        [ReadOnly(true)]
        [Category("SSHClient")]
        [Description("Manages network connection settings.")]
        public SocketSettings SocketSettings
        {
            get
            {
                try {
                    SocketSettingsCore e = obj.GetSocketSettings();
                    return e != null ? new SocketSettings(e) : null;
                }
                catch(CoreException e) {
                    throw new ZalreNoSshclientException(e);
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        private bool ShouldSerializeSocketSettings()
        {
            return false;
        }

        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Content)]
        [Browsable(true)]
        [ReadOnly(true)]
        [Category("SSHClient")]
        [Description("Provides access to SSH connection settings.")]
        public SSHSettings SSHSettings
        {
            get
            {
                try {
                    SshSettingsCore e = obj.GetSSHSettings();
                    return e != null ? new SSHSettings(e) : null;
                }
                catch(CoreException e) {
                    throw new ZalreNoSshclientException(e);
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        private bool ShouldSerializeSSHSettings()
        {
            return false;
        }

        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Content)]
        [Browsable(true)]
        [ReadOnly(true)]
        [Category("SSHClient")]
        [Description("Provides access to SSH terminal settings object.")]
        public SSHTerm Terminal
        {
            get
            {
                try {
                    SshTermCore e = obj.GetTerminal();
                    return e != null ? new SSHTerm(e) : null;
                }
                catch(CoreException e) {
                    throw new ZalreNoSshclientException(e);
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        private bool ShouldSerializeTerminal()
        {
            return false;
        }


        /**
         * Controls the SSH clients mode of work.
         */
        [DefaultValue(false)]
        [Category("SSHClient")]
        [Description("Controls the SSH clients mode of work.")]
        [Browsable(true)]
        public bool AsyncMode
        {
            get
            {
                try {
                    return obj.GetAsyncMode();
                }
                catch(CoreException e) {
                    throw new ZalreNoSshclientException(e);
                }
            }
            set
            {
                try {
                    obj.SetAsyncMode(value);
                }
                catch(CoreException e) {
                    throw new ZalreNoSshclientException(e);
                }
            }
        }

        /**
         * Specifies the number of SSH password authentication attempts.
         */
        [DefaultValue(1)]
        [Category("SSHClient")]
        [Description("Specifies the number of SSH password authentication attempts.")]
        [Browsable(true)]
        public int AuthAttempts
        {
            get
            {
                try {
                    return obj.GetAuthAttempts();
                }
                catch(CoreException e) {
                    throw new ZalreNoSshclientException(e);
                }
            }
            set
            {
                try {
                    obj.SetAuthAttempts(value);
                }
                catch(CoreException e) {
                    throw new ZalreNoSshclientException(e);
                }
            }
        }

        /**
         * Specifies the list of commands to execute.
         */
        [DefaultValue("")]
        [Category("SSHClient")]
        [Description("Specifies the list of commands to execute.")]
        [Browsable(true)]
        public string Commands
        {
            get
            {
                try {
                    return obj.GetCommands();
                }
                catch(CoreException e) {
                    throw new ZalreNoSshclientException(e);
                }
            }
            set
            {
                try {
                    obj.SetCommands(value);
                }
                catch(CoreException e) {
                    throw new ZalreNoSshclientException(e);
                }
            }
        }

        /**
         * Specifies whether the client is connected to the SFTP server.
         *
         * Use this property to detect whether the client is connected to the server.
         */
        [DefaultValue(false)]
        [Category("SSHClient")]
        [Description("Specifies whether the client is connected to the SFTP server.")]
        [Browsable(true)]
#if !MONODROID
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
#endif
        [ReadOnly(true)]
        public bool Connected
        {
            get
            {
                try {
                    return obj.GetConnected();
                }
                catch(CoreException e) {
                    throw new ZalreNoSshclientException(e);
                }
            }
        }

        /**
         * Contains the last commands exit message.
         */
        [DefaultValue("")]
        [Category("SSHClient")]
        [Description("Contains the last commands exit message.")]
        [Browsable(false)]
#if !MONODROID
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
#endif
        [ReadOnly(true)]
        public string ExitMessage
        {
            get
            {
                try {
                    return obj.GetExitMessage();
                }
                catch(CoreException e) {
                    throw new ZalreNoSshclientException(e);
                }
            }
        }

        /**
         * Contains the last commands exit signal.
         */
        [DefaultValue("")]
        [Category("SSHClient")]
        [Description("Contains the last commands exit signal.")]
        [Browsable(false)]
#if !MONODROID
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
#endif
        [ReadOnly(true)]
        public string ExitSignal
        {
            get
            {
                try {
                    return obj.GetExitSignal();
                }
                catch(CoreException e) {
                    throw new ZalreNoSshclientException(e);
                }
            }
        }

        /**
         * Contains the last commands exit status.
         */
        [DefaultValue(0)]
        [Category("SSHClient")]
        [Description("Contains the last commands exit status.")]
        [Browsable(false)]
#if !MONODROID
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
#endif
        [ReadOnly(true)]
        public int ExitStatus
        {
            get
            {
                try {
                    return obj.GetExitStatus();
                }
                catch(CoreException e) {
                    throw new ZalreNoSshclientException(e);
                }
            }
        }

        /**
         * Specifies user's password on the server.
         *
         * Use this property to specify the password to use for logging into the server.
         */
        [DefaultValue("")]
        [Category("SSHClient")]
        [Description("Specifies user's password on the server.")]
        [Browsable(true)]
        public string Password
        {
            get
            {
                try {
                    return obj.GetPassword();
                }
                catch(CoreException e) {
                    throw new ZalreNoSshclientException(e);
                }
            }
            set
            {
                try {
                    obj.SetPassword(value);
                }
                catch(CoreException e) {
                    throw new ZalreNoSshclientException(e);
                }
            }
        }

        /**
         * Specifies the subsystem to request from the server.
         */
        [DefaultValue("")]
        [Category("SSHClient")]
        [Description("Specifies the subsystem to request from the server.")]
        [Browsable(true)]
        public string Subsystem
        {
            get
            {
                try {
                    return obj.GetSubsystem();
                }
                catch(CoreException e) {
                    throw new ZalreNoSshclientException(e);
                }
            }
            set
            {
                try {
                    obj.SetSubsystem(value);
                }
                catch(CoreException e) {
                    throw new ZalreNoSshclientException(e);
                }
            }
        }

        /**
         * Path to the file containing public keys of authorized servers.
         */
        [DefaultValue("")]
        [Category("SSHClient")]
        [Description("Path to the file containing public keys of authorized servers.")]
        [Browsable(true)]
        public string TrustedKeysFile
        {
            get
            {
                try {
                    return obj.GetTrustedKeysFile();
                }
                catch(CoreException e) {
                    throw new ZalreNoSshclientException(e);
                }
            }
            set
            {
                try {
                    obj.SetTrustedKeysFile(value);
                }
                catch(CoreException e) {
                    throw new ZalreNoSshclientException(e);
                }
            }
        }

        /**
         * Specifies client's username on the server.
         *
         * Use this property to specify the account's username to log into the server.
         */
        [DefaultValue("")]
        [Category("SSHClient")]
        [Description("Specifies client's username on the server.")]
        [Browsable(true)]
        public string Username
        {
            get
            {
                try {
                    return obj.GetUsername();
                }
                catch(CoreException e) {
                    throw new ZalreNoSshclientException(e);
                }
            }
            set
            {
                try {
                    obj.SetUsername(value);
                }
                catch(CoreException e) {
                    throw new ZalreNoSshclientException(e);
                }
            }
        }

        /**
         * Sets or retrieves a configuration value.
         */
        public string Config(string configurationString)
        {
            if (!rtk_pass) {
                LicenseChecker.Check(917, typeof(Sshclient), rtk);
                rtk_pass = true;
            }

            if (configurationString == "NodeID") {
                return NodeInfo.GetNodeId();
            }

            try {
                return obj.Config(configurationString);
            }
            catch(CoreException e) {
                throw new ZalreNoSshclientException(e);
            }
        }

        /**
         * Connects and authenticates to the server.
         */
        public void Connect(string address, int port)
        {
            if (!rtk_pass) {
                LicenseChecker.Check(917, typeof(Sshclient), rtk);
                rtk_pass = true;
            }

            try {
                obj.Connect(address, port);
            }
            catch(CoreException e) {
                throw new ZalreNoSshclientException(e);
            }
        }

        /**
         * Connects and authenticates, executes a command and disconnects (single-shot execution method).
         */
        public byte[] ConnectAndExec(string address, int port, string command, bool wantStdout, bool wantStdErr)
        {
            if (!rtk_pass) {
                LicenseChecker.Check(917, typeof(Sshclient), rtk);
                rtk_pass = true;
            }

            try {
                return obj.ConnectAndExec(address, port, command, wantStdout, wantStdErr);
            }
            catch(CoreException e) {
                throw new ZalreNoSshclientException(e);
            }
        }

        /**
         * Drops the existing connection to the server.
         */
        public void Disconnect()
        {
            if (!rtk_pass) {
                LicenseChecker.Check(917, typeof(Sshclient), rtk);
                rtk_pass = true;
            }

            try {
                obj.Disconnect();
            }
            catch(CoreException e) {
                throw new ZalreNoSshclientException(e);
            }
        }

        /**
         * Sends an SSH Ping to the server.
         */
        public void Ping()
        {
            if (!rtk_pass) {
                LicenseChecker.Check(917, typeof(Sshclient), rtk);
                rtk_pass = true;
            }

            try {
                obj.Ping();
            }
            catch(CoreException e) {
                throw new ZalreNoSshclientException(e);
            }
        }

        /**
         * Polls the client and reports whether data can be read from the connection.
         */
        public bool Poll(int milliseconds)
        {
            if (!rtk_pass) {
                LicenseChecker.Check(917, typeof(Sshclient), rtk);
                rtk_pass = true;
            }

            try {
                return obj.Poll(milliseconds);
            }
            catch(CoreException e) {
                throw new ZalreNoSshclientException(e);
            }
        }

        /**
         * Receives another chunk of data from the remote host.
         */
        public string Receive()
        {
            if (!rtk_pass) {
                LicenseChecker.Check(917, typeof(Sshclient), rtk);
                rtk_pass = true;
            }

            try {
                return obj.Receive();
            }
            catch(CoreException e) {
                throw new ZalreNoSshclientException(e);
            }
        }

        /**
         * Receives another chunk of binary data from the remote host.
         */
        public byte[] ReceiveBytes(int maxLen)
        {
            if (!rtk_pass) {
                LicenseChecker.Check(917, typeof(Sshclient), rtk);
                rtk_pass = true;
            }

            try {
                return obj.ReceiveBytes(maxLen);
            }
            catch(CoreException e) {
                throw new ZalreNoSshclientException(e);
            }
        }

        /**
         * Receives binary data from the specified logical channel.
         */
        public byte[] ReceiveBytesFrom(int channel, int maxLen)
        {
            if (!rtk_pass) {
                LicenseChecker.Check(917, typeof(Sshclient), rtk);
                rtk_pass = true;
            }

            try {
                return obj.ReceiveBytesFrom(channel, maxLen);
            }
            catch(CoreException e) {
                throw new ZalreNoSshclientException(e);
            }
        }

        /**
         * Receives data from the specified logical channel.
         */
        public string ReceiveFrom(int channel)
        {
            if (!rtk_pass) {
                LicenseChecker.Check(917, typeof(Sshclient), rtk);
                rtk_pass = true;
            }

            try {
                return obj.ReceiveFrom(channel);
            }
            catch(CoreException e) {
                throw new ZalreNoSshclientException(e);
            }
        }

        /**
         * Sends another chunk of data to the remote host.
         */
        public void Send(string dataStr, bool addEOL)
        {
            if (!rtk_pass) {
                LicenseChecker.Check(917, typeof(Sshclient), rtk);
                rtk_pass = true;
            }

            try {
                obj.Send(dataStr, addEOL);
            }
            catch(CoreException e) {
                throw new ZalreNoSshclientException(e);
            }
        }

        /**
         * Sends another chunk of binary data to the remote host.
         */
        public void SendBytes(byte[] data)
        {
            if (!rtk_pass) {
                LicenseChecker.Check(917, typeof(Sshclient), rtk);
                rtk_pass = true;
            }

            try {
                obj.SendBytes(data);
            }
            catch(CoreException e) {
                throw new ZalreNoSshclientException(e);
            }
        }

        /**
         * Sends a special character to the remote host.
         */
        public void SendSpecial(string specialChar)
        {
            if (!rtk_pass) {
                LicenseChecker.Check(917, typeof(Sshclient), rtk);
                rtk_pass = true;
            }

            try {
                obj.SendSpecial(specialChar);
            }
            catch(CoreException e) {
                throw new ZalreNoSshclientException(e);
            }
        }
    }
}
