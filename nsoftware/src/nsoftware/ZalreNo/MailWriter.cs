using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

using nsoftware.ZalreNo;

// MailWriter Component for .NET/mono

namespace nsoftware.ZalreNo {
	/// <summary>
	/// Mailwriter is a component that helps a developer create a plain or secured S/MIME mail message in memory.
	///
	/// <p>The user can specify the sender, recipients, headers, encodings, attachments and signing and encryption
	/// certificates directly in a single object, after which the component generates the MIME representation
	/// of the message and saves it to a byte array, a file or a stream.</p>
	///
	/// <p>Error Handing: errors are reported through the OnError event and the exceptions thrown by the component.</p>
	/// </summary>
	public class Mailwriter : System.IDisposable, sbx200ci, sbx200o {
		private sbx200cj obj;
		private object syncObj;
		private static readonly object licenseManagerLock = new object();
        private string rtk;
        private bool rtk_pass;
        private License lob = null;
        
        private static Object httpCtx = null;
        
        static Object GetHttpContextBase() {
            return null;
        }
        static Object GetHttpContext() {
            try {
                return httpCtx ?? GetHttpContextBase();
            } catch {
                return null;
            }
        }
		public Mailwriter() : this((System.ComponentModel.IContainer)null, null)
		{
        }

        public Mailwriter(string rtk) : this((System.ComponentModel.IContainer)null, rtk)
		{
        }

		public Mailwriter(System.ComponentModel.IContainer container) : this(container, null)
		{
        }
        
        /// <summary>
        /// Adds the component to the container before anything else, so it is registered even if
        /// the setup below fails.
        /// </summary>
        public Mailwriter(System.ComponentModel.IContainer container, string rtk)
		{
            if (container != null)
                container.Add(this as System.ComponentModel.IComponent);
            sbx200e.a();
            // Applies the defaults that the designer attributes advertise, such as the "utf-8"
            // Charset and empty Mailer and Profile. A failure here is swallowed, so the object is
            // still created but may lack some defaults.
            try {
                this.syncObj = new Object();
                obj = new sbx200cj(this, syncObj);
                obj.a(0);
                obj.c("utf-8");
                obj.b(0);
                obj.d("");
                obj.e("");
                obj.c(0);
            } catch (sbx200m) {
            }
            
            // When this check succeeds, the key is considered settled at once and any rtk argument
            // is not stored.
            if (sbx200q.a()) {
                rtk_pass = true;
                return;
            }
            
            // A non-null key is stored and marks the check as done. With a null key rtk_pass stays
            // false, so the first attach, Config or save call runs the check instead.
            if (rtk != null) {
                this.rtk = rtk;
                sbx200b.a(300, typeof(Mailwriter), rtk);
                rtk_pass = true;
                sbx200e.a(rtk);
                return;
            }            
		}
		
		/// <summary>
		/// Releases the license object before the inner object. Only lob is cleared, so obj is
		/// still referenced afterwards.
		/// </summary>
		private void MyDispose() {
			if (lob != null) {
			    lob.Dispose();
			    lob = null;
			}

            if (obj != null) obj.Dispose();
		}

        /// <summary>
        /// Allows to provide the runtime license key without editing application config.
        /// </summary>
        /// <include file='MailWriter.xml' path='MailWriter.doc/MailWriter[@name="RuntimeLicense.Set"]/*' />
		[Category("MailWriter"), Description("Runtime license key (derived automatically from the development license).")]
        [DefaultValue(""), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Browsable(false)]
        public string RuntimeLicense
        {
            get
            {
                // A non-empty key is returned from the field without querying again. An empty or
                // null key causes a fresh lookup on every read.
                if (rtk != null && rtk.Length > 0) return rtk;
                
                // A failed lookup is swallowed and leaves rtk as it was, so the getter itself does
                // not throw.
                try {
                int flags = 0;
                rtk = sbx200b.a(300, typeof(Mailwriter), ref flags);
                } catch (Exception) {}
                
                if (!String.IsNullOrEmpty(rtk)) sbx200e.a(rtk);
                
                // The getter never returns null; a missing key reads as an empty string.
                if (rtk != null) return rtk;
                return "";
            }
            set
            {
                // The value "-" clears the stored key and passes an empty key on.
                if (value == "-") {
                	rtk = null; 
                	sbx200e.a("");
                	return;
                }                
                
                // A null or empty value is ignored and the current key is kept. Use "-" to clear
                // the key.
                if (value != null && value.Length > 0) {
                    rtk = value;
                	sbx200e.a(rtk);
                } 
            }
        }
		
		/// <summary>
		/// This function finalizes the object.
		/// </summary>
		/// <param name="disposing">Whether this function is actually being called as a result of a call to Dispose.</param>
		protected virtual void Dispose(bool disposing)
		{
			// Nothing is released when disposing is false.
			if (disposing)
			{
				MyDispose();
			}
		}

		/// <summary>
		/// The destructor frees the memory allocated when the component was created.
		/// This should be the last called method before dereferencing.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			// Suppresses finalization because the managed resources were already released by
			// MyDispose.
			GC.SuppressFinalize(this);
		}
		
		/// <summary>
		/// Provides low level access to the library.
		/// </summary>		
		[Description("Allows to work with underlying SBB component.")]
		public event OnSupercoreInterceptHandler OnSupercoreIntercept;
		
		/// <summary>
		/// Fires on errors during message composition or saving.
		/// </summary>
		[Description("Reports information about errors during e-mail message assembling or saving.")]
		public event OnErrorHandler OnError;
		
		/// <summary>
		/// Fires when a signing operation should be executed externally.
		/// </summary>
		[Description("Handles remote or external signing initiated by the SignExternal method or other source.")]
		public event OnExternalSignHandler OnExternalSign;
		
		/// <summary>
		/// Fires when a control flow event occurs.
		/// 
		/// Events of this type are fired in response to one-way control flow events, usually notices and warnings.
		/// </summary>
		[Description("This event notifies the application about an underlying control flow event.")]
		public event OnNotificationHandler OnNotification;
        
        /// <summary>
        /// An reference to an object that can be used to synchronize access to this component.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Description("Gets or sets an object that can be used to synchronize access to this component.")]
        public object SyncRoot {
        	// Reads and writes go to the inner object, not to the syncObj field created in the
        	// constructor.
        	get { return obj.du(); }
        	set { obj.h(value); }
        }

		/// <summary>
		/// Invokes the low level SupercoreIntercept event. Fires on each sbb notificatoin.
		/// </summary>
		[EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public void FireSupercoreIntercept(int opId, string id, object sbbObj) {
		    // With no subscriber, no event arguments are built and nothing is reported.
		    if (OnSupercoreIntercept != null) {
		        MailwriterSupercoreInterceptEventArgs e = new MailwriterSupercoreInterceptEventArgs();
                		        
		        // Every event argument gets the current Charset property value, so string
		        // parameters are read in the message charset.
		        e.Charset = obj.l();
		        e._opId = opId;
		        e._id = id;
		        e._obj = sbbObj;
		        // An exception from the handler does not propagate to the caller. It is wrapped
		        // with code -1, shown to OnError if anyone subscribes, and then handed to the
		        // inner object.
		        try
		        {
		            OnSupercoreIntercept(this, e);
		        }
		        catch (Exception ex) 	        
		        {
		            sbx200m err = new sbx200m(ex, -1, "An unhandled error occurred in the SupercoreIntercept event handler: " + ex.Message);
		            if (this.OnError != null) {
                        MailwriterErrorEventArgs errArgs = new MailwriterErrorEventArgs();
                        errArgs._ErrorCode = err.a();
                        errArgs._Description = err.b();
                        // This OnError call sits inside the catch without its own try, so an
                        // exception thrown by the error handler leaves this method.
                        this.OnError(this, errArgs);    
                    }
		            ((sbx200s)obj).a(err);
		        }
		    }
		}
		
		/// <summary>
		/// Invokes the Error event. This is part of the low-level event mechanism.
		/// </summary>
		[EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public void FireError(int errorCode, string description) {
		    if (OnError != null) {
		        MailwriterErrorEventArgs e = new MailwriterErrorEventArgs();
                		        
		        e.Charset = obj.l();
		        e._ErrorCode = errorCode;
		        e._Description = description;
		        // A failing error handler is not reported back through OnError, which keeps the
		        // event from recursing. It goes to the inner object only.
		        try
		        {
		            OnError(this, e);
		        }
		        catch (Exception ex) 	        
		        {
		            sbx200m err = new sbx200m(ex, -1, "An unhandled error occurred in the Error event handler: " + ex.Message);
		            ((sbx200s)obj).a(err);
		        }
		    }
		}
		
		/// <summary>
		/// Invokes the ExternalSign event. This is part of the low-level event mechanism.
		/// </summary>
		[EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public void FireExternalSign(string operationId, string hashAlgorithm, string pars, string data, string[] signedData) {
		    if (OnExternalSign != null) {
		        MailwriterExternalSignEventArgs e = new MailwriterExternalSignEventArgs();
                		        
		        e.Charset = obj.l();
		        e._OperationId = operationId;
		        e._HashAlgorithm = hashAlgorithm;
		        e._Pars = pars;
		        e._Data = data;
		        // signedData is an in/out cell. It must hold at least one element, and element 0
		        // carries the value in and out of the handler.
		        e._SignedData = signedData[0];
		        try
		        {
		            OnExternalSign(this, e);
		        }
		        catch (Exception ex) 	        
		        {
		            // Same reporting path as the other events: error code -1, OnError if
		            // subscribed, then the inner object.
		            sbx200m err = new sbx200m(ex, -1, "An unhandled error occurred in the ExternalSign event handler: " + ex.Message);
		            if (this.OnError != null) {
                        MailwriterErrorEventArgs errArgs = new MailwriterErrorEventArgs();
                        errArgs._ErrorCode = err.a();
                        errArgs._Description = err.b();
                        this.OnError(this, errArgs);    
                    }
		            ((sbx200s)obj).a(err);
		        }
		        // The handler's result is copied back even when the handler threw, so whatever it
		        // set before failing is returned.
		        signedData[0] = e._SignedData;
		    }
		}
		
		/// <summary>
		/// Invokes the Notification event. This is part of the low-level event mechanism.
		/// </summary>
		[EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public void FireNotification(string eventID, string eventParam) {
		    // With no subscriber, notifications are dropped silently.
		    if (OnNotification != null) {
		        MailwriterNotificationEventArgs e = new MailwriterNotificationEventArgs();
                		        
		        e.Charset = obj.l();
		        e._EventID = eventID;
		        e._EventParam = eventParam;
		        try
		        {
		            OnNotification(this, e);
		        }
		        catch (Exception ex) 	        
		        {
		            sbx200m err = new sbx200m(ex, -1, "An unhandled error occurred in the Notification event handler: " + ex.Message);
		            if (this.OnError != null) {
                        MailwriterErrorEventArgs errArgs = new MailwriterErrorEventArgs();
                        errArgs._ErrorCode = err.a();
                        errArgs._Description = err.b();
                        this.OnError(this, errArgs);    
                    }
		            ((sbx200s)obj).a(err);
		        }
		    }
		}
		
		/// <summary>
		/// Message attachments.
		/// 
		/// This property contains a list of file attachments, or embedded files, that should accompany the message.
		/// </summary>
		[Description("Contains a list of attachments to the message."), Category("MailWriter"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Browsable(false)]
		public MailAttachmentList Attachments {
			// Each read wraps the inner list in a new MailAttachmentList object. A null inner list
			// comes back as null instead of an empty list.
			get {
				
				try {
                    sbx200ce ret = obj.i();
                    return ret != null ? new MailAttachmentList(ret, false, 0) : null;
                } catch (sbx200m e) {
                    throw new ZalreNoException(e);
                }
			}
			// Null passes a null list to the inner object. Otherwise the wrapper's underlying list
			// object is passed, not a list built here.
			set {
				
				try {
                    obj.a(value != null ? (sbx200ce) value.GetUnderlyingObject() : null);
                } catch (sbx200m e) {
                    throw new ZalreNoException(e);
                }
			}
		}
		
		/// <summary>
		/// BCC (blind carbon copy) headers.
		/// 
		/// This property allows to provide blind copy (BCC) addresses you wish to be included in the message. A blind copy recipient 
		/// will not be seen by the main recipient(s) of the message or by any other recipient.
		/// </summary>
		[Description("The BCC header of the Message."), Category("MailWriter"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Browsable(false)]
		public MailAddressList Bcc {
			// Returns a new wrapper on every read, like the other list properties.
			get {
				
				try {
                    sbx200cf ret = obj.m();
                    return ret != null ? new MailAddressList(ret, false, 0) : null;
                } catch (sbx200m e) {
                    throw new ZalreNoException(e);
                }
			}
			set {
				
				try {
                    obj.a(value != null ? (sbx200cf) value.GetUnderlyingObject() : null);
                } catch (sbx200m e) {
                    throw new ZalreNoException(e);
                }
			}
		}
		
		/// <summary>
		/// CC (carbon copy) headers.
		/// 
		/// This property allows to provide carbon copy (CC) addresses you wish to be included in the message. A carbon copy recipient will be visible
		/// to other message recipients, and each recipient will be able to perceive that the message was copied to someone else.
		/// </summary>
		[Description("The CC header of the Message."), Category("MailWriter"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Browsable(false)]
		public MailAddressList Cc {
			// Returns a new wrapper on every read. Null is preserved in both directions.
			get {
				
				try {
                    sbx200cf ret = obj.n();
                    return ret != null ? new MailAddressList(ret, false, 0) : null;
                } catch (sbx200m e) {
                    throw new ZalreNoException(e);
                }
			}
			set {
				
				try {
                    obj.b(value != null ? (sbx200cf) value.GetUnderlyingObject() : null);
                } catch (sbx200m e) {
                    throw new ZalreNoException(e);
                }
			}
		}

		/// <summary>
		/// Contains the certificates of the recipients of the encrypted data.
		/// </summary>
		[Description("The recipients' encryption certificates."), Category("MailWriter"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Browsable(false)]
		public CertificateList EncryptionCertificates {
			// Errors from the list properties come back as ZalreNoException, not the
			// Mailwriter-specific exception the scalar properties use.
			get {
				
				try {
                    sbx200t ret = obj.o();
                    return ret != null ? new CertificateList(ret, false, 0) : null;
                } catch (sbx200m e) {
                    throw new ZalreNoException(e);
                }
			}
			set {
				
				try {
                    obj.a(value != null ? (sbx200t) value.GetUnderlyingObject() : null);
                } catch (sbx200m e) {
                    throw new ZalreNoException(e);
                }
			}
		}

		/// <summary>
		/// Entry point to external signing and DC parameters.
		/// </summary>
		[Description("Provides access to external signing and DC parameters."), Category("MailWriter"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), ReadOnly(true)]
		public ExternalCrypto ExternalCrypto {
			// Read-only. Designer serialization is turned off below, so the settings are never
			// persisted.
			get {
				
				try {
                    sbx200aa ret = obj.ag();
                    return ret != null ? new ExternalCrypto(ret) : null;
                } catch (sbx200m e) {
                    throw new ZalreNoMailwriterException(e);
                }
			}
		}
        
        /// <summary>
        /// This property is not relevant for this type.
        /// </summary>
		[EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        private bool ShouldSerializeExternalCrypto()  {
            // Always false, so the designer never writes ExternalCrypto even though it is
            // browsable.
            return false;
        }
		
		/// <summary>
		/// From header.
		/// 
		/// This property specifies the sender's address for the message.
		/// </summary>
		[Description("The From header of the Message."), Category("MailWriter"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public MailAddressList From {
			// From is a list, so more than one address can be set.
			get {
				
				try {
                    sbx200cf ret = obj.p();
                    return ret != null ? new MailAddressList(ret, false, 0) : null;
                } catch (sbx200m e) {
                    throw new ZalreNoException(e);
                }
			}
			set {
				
				try {
                    obj.c(value != null ? (sbx200cf) value.GetUnderlyingObject() : null);
                } catch (sbx200m e) {
                    throw new ZalreNoException(e);
                }
			}
		}
		
		/// <summary>
		/// The message that is currently being composed.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Description("The message that is currently being composed."), Category("MailWriter")]
		public MailMessage Message {
			// Hidden from the designer. ShouldSerializeMessage still reports true whenever a
			// message exists.
			get {
				
				try {
                    sbx200b4 ret = obj.s();
                    return ret != null ? new MailMessage(ret) : null;
                } catch (sbx200m e) {
                    throw new ZalreNoMailwriterException(e);
                }
			}
			set {
				
				try {
                    // The setter passes the unwrapped inner object, and null clears the message.
                    obj.a(value != null ? value.Unwrap() : null);
                } catch (sbx200m e) {
                    throw new ZalreNoMailwriterException(e);
                }
			}
		}
        
        /// <summary>
        /// This property is not relevant for this type.
        /// </summary>
		[EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        private bool ShouldSerializeMessage()  {
            // Reading Message here builds a new wrapper each time the designer asks.
            return Message != null;
        }
		
		/// <summary>
		/// Additional message headers.
		/// 
		/// This property contains free-form message headers to be added into the generated message.
		/// </summary>
		[Description("Provides access to secondary message headers."), Category("MailWriter"), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public StringNameValuePairList OtherHeaders {
			get {
				
				try {
                    sbx200bt ret = obj.t();
                    return ret != null ? new StringNameValuePairList(ret, false, 0) : null;
                } catch (sbx200m e) {
                    throw new ZalreNoException(e);
                }
			}
			set {
				
				try {
                    obj.a(value != null ? (sbx200bt) value.GetUnderlyingObject() : null);
                } catch (sbx200m e) {
                    throw new ZalreNoException(e);
                }
			}
		}
		
		/// <summary>
		/// Reply-To header.
		/// 
		/// This property specifies and address to be included into the Reply-To header of the message, thus instructing the recipients on what address to
		/// use when replying to the message.
		/// </summary>
		[Description("The value of the Reply-To header field of the Message."), Category("MailWriter"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public MailAddressList ReplyTo {
			get {
				
				try {
                    sbx200cf ret = obj.u();
                    return ret != null ? new MailAddressList(ret, false, 0) : null;
                } catch (sbx200m e) {
                    throw new ZalreNoException(e);
                }
			}
			set {
				
				try {
                    obj.d(value != null ? (sbx200cf) value.GetUnderlyingObject() : null);
                } catch (sbx200m e) {
                    throw new ZalreNoException(e);
                }
			}
		}
		
		/// <summary>
		/// Security settings.
		/// 
		/// This property provides access to the security settings of the Writer.
		/// </summary>
		[Description("A container for the message's security settings."), Category("MailWriter"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), ReadOnly(true)]
		public MailSecuritySettings SecuritySettings {
			// Read-only. The returned wrapper refers to the inner settings object, so changes are
			// made through it.
			get {
				
				try {
                    sbx200ck ret = obj.v();
                    return ret != null ? new MailSecuritySettings(ret) : null;
                } catch (sbx200m e) {
                    throw new ZalreNoMailwriterException(e);
                }
			}
		}
        
        /// <summary>
        /// This property is not relevant for this type.
        /// </summary>
		[EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        private bool ShouldSerializeSecuritySettings()  {
            // Always false, so the security settings are never written by the designer.
            return false;
        }
		
		/// <summary>
		/// Sender header.
		/// 
		/// This property specifies the sender of the message. sender may be different from the contents of the from property, for example
		/// when sending a message on behalf of someone else.
		/// </summary>
		[Description("The value of the Sender header field of the Message."), Category("MailWriter"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public MailAddress Sender {
			// Sender is a single address, unlike From, which is a list.
			get {
				
				try {
                    sbx200ch ret = obj.w();
                    return ret != null ? new MailAddress(ret) : null;
                } catch (sbx200m e) {
                    throw new ZalreNoMailwriterException(e);
                }
			}
			set {
				
				try {
                    obj.a(value != null ? value.Unwrap() : null);
                } catch (sbx200m e) {
                    throw new ZalreNoMailwriterException(e);
                }
			}
		}
        
        /// <summary>
        /// This property is not relevant for this type.
        /// </summary>
		[EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        private bool ShouldSerializeSender()  {
            // The designer persists Sender only when one is set.
            return Sender != null;
        }
		
		/// <summary>
		/// TO header.
		/// 
		/// This property specifies one or more recipients for the message.
		/// </summary>
		[Description("The value of the To header field of the Message."), Category("MailWriter"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public MailAddressList SendTo {
			get {
				
				try {
                    sbx200cf ret = obj.x();
                    return ret != null ? new MailAddressList(ret, false, 0) : null;
                } catch (sbx200m e) {
                    throw new ZalreNoException(e);
                }
			}
			set {
				
				try {
                    obj.e(value != null ? (sbx200cf) value.GetUnderlyingObject() : null);
                } catch (sbx200m e) {
                    throw new ZalreNoException(e);
                }
			}
		}
		
		/// <summary>
		/// The certificate to be used for signing.
		/// 
		/// This property tells the component the certificate it should use to sign the message being composed.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Description("The certificate to be used for signing."), Category("MailWriter")]
		public Certificate SigningCertificate {
			// Hidden and not browsable, yet ShouldSerializeSigningCertificate still lets the
			// designer persist a set certificate.
			get {
				
				try {
                    sbx200v ret = obj.aa();
                    return ret != null ? new Certificate(ret) : null;
                } catch (sbx200m e) {
                    throw new ZalreNoMailwriterException(e);
                }
			}
			set {
				
				try {
                    obj.a(value != null ? value.Unwrap() : null);
                } catch (sbx200m e) {
                    throw new ZalreNoMailwriterException(e);
                }
			}
		}
        
        /// <summary>
        /// This property is not relevant for this type.
        /// </summary>
		[EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        private bool ShouldSerializeSigningCertificate()  {
            return SigningCertificate != null;
        }
		
		/// <summary>
		/// The signing certificate chain.
		/// 
		/// This property contains a list of certificates that form the chain of trust that begins at the 
		/// signing certificate and ends at the root CA certificate.
		/// </summary>
		[Description("The signing certificate chain."), Category("MailWriter"), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public CertificateList SigningChain {
			get {
				
				try {
                    sbx200t ret = obj.ab();
                    return ret != null ? new CertificateList(ret, false, 0) : null;
                } catch (sbx200m e) {
                    throw new ZalreNoException(e);
                }
			}
			set {
				
				try {
                    obj.b(value != null ? (sbx200t) value.GetUnderlyingObject() : null);
                } catch (sbx200m e) {
                    throw new ZalreNoException(e);
                }
			}
		}
		
		/// <summary>
		/// The encoding to be applied to the attachments.
		/// 
		/// This property specifies transfer encoding to be applied to attachments.
		/// </summary>
		[Description("The encoding to be applied to the attachments."), Category("MailWriter"), Browsable(true), DefaultValue(MailwriterAttachEncodings.meAuto)]
		public MailwriterAttachEncodings AttachEncoding {
			get {
				try {
                    // The stored integer is cast straight to the enum, so an unlisted value is
                    // passed through unchecked.
                    return (MailwriterAttachEncodings) obj.g();
                } catch (sbx200m e) {
                    throw new ZalreNoMailwriterException(e);
                }
			}
			set {
				try {
                    // The enum's integer value is passed through unchecked.
                    obj.a((int) value);
                } catch (sbx200m e) {
                    throw new ZalreNoMailwriterException(e);
                }
			}
		}
		
		/// <summary>
		/// The charset to apply to Message .
		/// 
		/// The property specifies the charset that will be applied to the message text.
		/// </summary>
		[Description("The charset to apply to Message ."), Category("MailWriter"), Browsable(true), DefaultValue("utf-8")]
		public string Charset {
			get {
				try {
                    // This is also the charset copied into every event argument.
                    return obj.l();
                } catch (sbx200m e) {
                    throw new ZalreNoMailwriterException(e);
                }
			}
			set {
				try {
                    obj.c(value);
                } catch (sbx200m e) {
                    throw new ZalreNoMailwriterException(e);
                }
			}
		}
		
		/// <summary>
		/// The encoding to be applied to the message header.
		/// 
		/// This property specifies transfer encoding to be applied to the message header.
		/// </summary>
		[Description("The encoding to be applied to the message header."), Category("MailWriter"), Browsable(true), DefaultValue(MailwriterHeaderEncodings.meAuto)]
		public MailwriterHeaderEncodings HeaderEncoding {
			get {
				try {
                    // Same unchecked integer-to-enum cast as AttachEncoding.
                    return (MailwriterHeaderEncodings) obj.q();
                } catch (sbx200m e) {
                    throw new ZalreNoMailwriterException(e);
                }
			}
			set {
				try {
                    obj.b((int) value);
                } catch (sbx200m e) {
                    throw new ZalreNoMailwriterException(e);
                }
			}
		}
		
		/// <summary>
		/// The name of the software used to compose and/or send the message.
		/// </summary>
		[Description("The name of the software used to compose and/or send the message."), Category("MailWriter"), Browsable(true), DefaultValue("")]
		public string Mailer {
			get {
				try {
                    // Defaults to an empty string, which the constructor sets.
                    return obj.r();
                } catch (sbx200m e) {
                    throw new ZalreNoMailwriterException(e);
                }
			}
			set {
				try {
                    obj.d(value);
                } catch (sbx200m e) {
                    throw new ZalreNoMailwriterException(e);
                }
			}
		}
		
		/// <summary>
		/// Selected profile.
		/// 
		/// This property allows to select one of the pre-defined combinations of operations, events and parameters referred to as profiles.
		/// </summary>
		[Description("Specifies a pre-defined profile to apply when creating the signature."), Category("MailWriter"), Browsable(true), DefaultValue("")]
		public string Profile {
			get {
				try {
                    // An empty string, the constructor default, means no profile is selected.
                    return obj.an();
                } catch (sbx200m e) {
                    throw new ZalreNoMailwriterException(e);
                }
			}
			set {
				try {
                    obj.e(value);
                } catch (sbx200m e) {
                    throw new ZalreNoMailwriterException(e);
                }
			}
		}
		
		/// <summary>
		/// The encoding to be applied to the message.
		/// 
		/// This property specifies transfer encoding to be applied to message body.
		/// </summary>
		[Description("The encoding to be applied to the message."), Category("MailWriter"), Browsable(true), DefaultValue(MailwriterTextEncodings.meAuto)]
		public MailwriterTextEncodings TextEncoding {
			get {
				try {
                    // Same unchecked integer-to-enum cast as the other encodings.
                    return (MailwriterTextEncodings) obj.ad();
                } catch (sbx200m e) {
                    throw new ZalreNoMailwriterException(e);
                }
			}
			set {
				try {
                    obj.c((int) value);
                } catch (sbx200m e) {
                    throw new ZalreNoMailwriterException(e);
                }
			}
		}
		
		/// <summary>
		/// Attaches a file.
		/// 
		/// Call this method with an array of bytes containing attachment data to include it into the message.
		/// This method provides an alternative way to attach files, and can be used in cases where local filenames cannot be used.
		/// </summary>
		/// <param name="data">The attachment data.</param>
		public int AttachBytes(byte[] data) {
			// The first attach, Config or save call runs the check left pending by the constructor
			// when no key was given. rtk_pass is then set so the check runs only once per
			// instance.
			if (!rtk_pass) {
                sbx200b.a(300, typeof(Mailwriter), rtk);
                rtk_pass = true;
            }
		
			try {
                // Returns the integer result of the inner call unchanged.
                return obj.a(data);
            } catch (sbx200m e) {
                throw new ZalreNoMailwriterException(e);
            }
		}

		/// <summary>
		/// Attaches a file.
		/// 
		/// Call this method to attach a local file.
		/// </summary>
		/// <param name="filename">Local name of the file</param>
		public int AttachFile(string filename) {
			if (!rtk_pass) {
                sbx200b.a(300, typeof(Mailwriter), rtk);
                rtk_pass = true;
            }
		
			try {
                // The file name goes to the inner object as given.
                return obj.a(filename);
            } catch (sbx200m e) {
                throw new ZalreNoMailwriterException(e);
            }
		}
		
		/// <summary>
		/// Attach an image.
		/// 
		/// The image data is supplied in a byte array.
		/// </summary>
		/// <param name="ID">Attachment ID. Must be specified in the HTML body in order for the image to be linked correctly.</param>
		/// <param name="data">Image data.</param>
		public int AttachImage(string ID, byte[] data) {
			if (!rtk_pass) {
                sbx200b.a(300, typeof(Mailwriter), rtk);
                rtk_pass = true;
            }
		
			try {
                // Returns the integer result of the inner call unchanged, as the other attach
                // methods do.
                return obj.a(ID, data);
            } catch (sbx200m e) {
                throw new ZalreNoMailwriterException(e);
            }
		}
		
#line hidden
		/// <summary>
		/// This method provides access to underlying library specific configuration and tuning settings.
		/// </summary>
		/// <param name="configurationString">A string containing configuration command and its parameters.</param>
		/// <returns>This method returns a string containing implementation specific information, or an empty string.</returns>
		public string Config(string configurationString)
		{
			if (!rtk_pass) {
                sbx200b.a(300, typeof(Mailwriter), rtk);
                rtk_pass = true;
            }
        
            // "NodeID" is answered without the inner object, and the exact string is matched
            // case-sensitively.
            if (configurationString == "NodeID") return sbx200c.a();    
            try {
                // Any other configuration string is passed to the inner object unchanged.
                return obj.bn(configurationString);
            } catch (sbx200m e) {
                throw new ZalreNoMailwriterException(e);
            }
		}
		
		/// <summary>
		/// Initiates message saving.
		/// 
		/// Use this method to construct a new message based on the values assigned to the properties and to obtain the message
		/// representation as a byte array.
		/// </summary>
		public byte[] SaveToBytes() {
			// Composes the message from the current property values at the moment of the call, so
			// later property changes need another save.
			if (!rtk_pass) {
                sbx200b.a(300, typeof(Mailwriter), rtk);
                rtk_pass = true;
            }
		
			try {
                return obj.e();
            } catch (sbx200m e) {
                throw new ZalreNoMailwriterException(e);
            }
		}

		/// <summary>
		/// Saves the composed message to file.
		/// </summary>
		/// <param name="filename">Local name of the file to save as.</param>
		public void SaveToFile(string filename) {
			if (!rtk_pass) {
                sbx200b.a(300, typeof(Mailwriter), rtk);
                rtk_pass = true;
            }
		
			try {
                // Same composition as SaveToBytes, with the result written to the named file.
                obj.b(filename);
            } catch (sbx200m e) {
                throw new ZalreNoMailwriterException(e);
            }
		}

		/// <summary>
		/// Saves the composed message to an IO stream.
		/// </summary>
		/// <param name="stream">The stream to write the message to.</param>
		public void SaveToStream(System.IO.Stream stream) {
			if (!rtk_pass) {
                sbx200b.a(300, typeof(Mailwriter), rtk);
                rtk_pass = true;
            }
		
			try {
                // Same composition as SaveToBytes, with the result written to the stream passed
                // in.
                obj.b(stream);
            } catch (sbx200m e) {
                throw new ZalreNoMailwriterException(e);
            }
		}
		
#line default

		/// <summary>
		/// Every handler gets this component as sender, as the Fire methods show.
		/// </summary>
		public delegate void OnErrorHandler(object sender, MailwriterErrorEventArgs e);
		public delegate void OnExternalSignHandler(object sender, MailwriterExternalSignEventArgs e);
		public delegate void OnNotificationHandler(object sender, MailwriterNotificationEventArgs e);
		public delegate void OnSupercoreInterceptHandler(object sender, MailwriterSupercoreInterceptEventArgs e);
	}
	
	/// <include file='MailWriter.xml' path='MailWriter.doc/AboutMailwriterTypeEditor/AboutMailwriterTypeEditor/class/*' />
	[ComVisible(false)]
	public class AboutMailwriterTypeEditor : sbx200a {
	    /// <include file='MailWriter.xml' path='MailWriter.doc/AboutMailwriterTypeEditor/AboutMailwriterTypeEditor/constructor/*' />
		public AboutMailwriterTypeEditor() : base() {}
	}
}
