using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using nsoftware.ZalreNo.Internal;
using System.IO;

namespace nsoftware.ZalreNo {
	/// <summary>
	///   The Kmipclient component is a client implementation of the KMIP protocol.
	///   
	/// <para>
	///   The Kmipclient component implements communication with KMIP servers. Key and certificate objects stored on the server can be added, generated, listed and removed, and used for encryption, decryption, signing and verification.
	///   </para>
	/// </summary>
	public class Kmipclient : IDisposable, sbx200b7, sbx200o
	{
		private sbx200b8 obj;

		private object syncObj;
		private string rtk;
		private bool rtk_pass;
		private License lob;
		private static readonly object licenseManagerLock = new object();
		private static object httpCtx = null;

		private static object GetHttpContextBase()
		{
			return null;
		}

		private static object GetHttpContext()
		{
			try
			{
				// httpCtx is never assigned in this class and GetHttpContextBase always returns
				// null, so this method always returns null.
				return httpCtx != null ? httpCtx : Kmipclient.GetHttpContextBase();
			}
			catch
			{
				return null;
			}
		}

		public Kmipclient() : this((IContainer)null, (string)null)
		{
		}

		public Kmipclient(string rtk) : this((IContainer)null, rtk)
		{
		}

		public Kmipclient(IContainer container) : this(container, (string)null)
		{
		}

		public Kmipclient(IContainer container, string rtk)
		{
			if (container != null) container.Add(this as IComponent);

			sbx200e.a();

			try
			{
				this.syncObj = new object();

				// The inner object shares syncObj with this wrapper. SyncRoot later reads and
				// replaces the lock object through the inner object, not through this field.
				this.obj = new sbx200b8(this, this.syncObj);
				// The string and numeric settings are set to empty and zero in turn, so the inner
				// object starts from known defaults. These match the DefaultValue attributes on
				// DataFile, EncoderType, Host, InputFile, OutputFile, Password, Port and Username.
				this.obj.e("");
				this.obj.c(0);
				this.obj.a("");
				this.obj.d("");
				this.obj.f("");
				this.obj.c("");
				this.obj.b(0);
				this.obj.b("");
			}
			catch (sbx200m)
			{
			}

			// When sbx200q.a() returns true, the runtime key check is marked as done and any rtk
			// passed in is ignored.
			if (sbx200q.a())
			{
				this.rtk_pass = true;
				return;
			}

			// A null rtk leaves rtk_pass false, so the check is put off until the first public
			// operation. An empty string is not null and is stored and checked at once.
			if (rtk != null)
			{
				this.rtk = rtk;

				sbx200b.a(211, typeof(Kmipclient), rtk);

				this.rtk_pass = true;

				sbx200e.a(rtk);

				return;
			}
		}


		/// <summary>
		/// lob is released before obj, and lob is set to null so a second Dispose skips it. obj is
		/// disposed but keeps its reference, so a repeated Dispose calls obj.Dispose again.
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

		/// <include file='RuntimeLicense.xml' path='doc/prop/*' />
		[Browsable(false)]
		[Description("Runtime license key (derived automatically from the development license).")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[DefaultValue("")]
		[Category("KMIPClient")]
		public string RuntimeLicense
		{
			get
			{
				// Only a non-empty stored key is returned as is. A null or empty key triggers a
				// lookup on every get until one succeeds.
				if (this.rtk != null && this.rtk.Length > 0)
				{
					return this.rtk;
				}
				else
				{
					try
					{
						int mc = 0;
						this.rtk = (string)sbx200b.a(211, typeof(Kmipclient), ref mc);
					}
					catch (System.Exception)
					{
					}

					if (!string.IsNullOrEmpty(this.rtk))
					{
						sbx200e.a(this.rtk);
					}

					// The getter never returns null; a missing key comes back as "".
					return (this.rtk != null ? this.rtk : "");
				}
			}
			set
			{
				// "-" is a special value that clears the stored key and passes an empty key to
				// sbx200e.a. Any other value that is null or empty is ignored, so assigning ""
				// does not clear the key.
				if (value == "-")
				{
					this.rtk = null;
					sbx200e.a("");
					return;
				}
				if (value != null && value.Length > 0)
				{
					this.rtk = value;
					sbx200e.a(this.rtk);
				}
			}
		}

		protected virtual void Dispose(bool disposing)
		{
			// Managed resources are released only on explicit disposal. There is no finalizer
			// here, so the disposing == false path does nothing.
			if (disposing) this.MyDispose();
		}

		public void Dispose()
		{
			this.Dispose(true);
			// This matters only for a derived class that adds a finalizer.
			GC.SuppressFinalize(this);
		}


		/// <summary>
		///   Allows to work with underlying SBB component.
		/// </summary>
		[Description("Allows to work with underlying SBB component.")]
		public event OnSupercoreInterceptHandler OnSupercoreIntercept;
		public delegate void OnSupercoreInterceptHandler(object sender, KmipclientSupercoreInterceptEventArgs e);

		/// <summary>
		///   Provides information about errors during KMIP operations.
		/// </summary>
		[Description("Provides information about errors during KMIP operations.")]
		public event OnErrorHandler OnError;
		public delegate void OnErrorHandler(object sender, KmipclientErrorEventArgs e);

		/// <summary>
		///   Handles remote or external signing initiated by the SignExternal method or other source.
		/// </summary>
		[Description("Handles remote or external signing initiated by the SignExternal method or other source.")]
		public event OnExternalSignHandler OnExternalSign;
		public delegate void OnExternalSignHandler(object sender, KmipclientExternalSignEventArgs e);

		/// <summary>
		///   This event notifies the application about an underlying control flow event.
		/// </summary>
		[Description("This event notifies the application about an underlying control flow event.")]
		public event OnNotificationHandler OnNotification;
		public delegate void OnNotificationHandler(object sender, KmipclientNotificationEventArgs e);

		/// <summary>
		///   This event is fired upon receipt of the TLS server's certificate, allowing the user to control its acceptance.
		/// </summary>
		[Description("This event is fired upon receipt of the TLS server's certificate, allowing the user to control its acceptance.")]
		public event OnTLSCertValidateHandler OnTLSCertValidate;
		public delegate void OnTLSCertValidateHandler(object sender, KmipclientTLSCertValidateEventArgs e);


		/// <summary>
		///   Gets or sets an object that can be used to synchronize access to this component.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Description("Gets or sets an object that can be used to synchronize access to this component.")]
		[Browsable(false)]
		public object SyncRoot
		{
			// The setter casts obj to sbx200s to reach the lock setter, while the getter uses
			// sbx200b8 directly. Both act on the same instance.
			set { ((sbx200s)this.obj).h(value); }
			get { return obj.du(); }
		}

		/// <summary>
		///   Allows to work with underlying SBB component.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireSupercoreIntercept(int opId, string id, object sbbObj)
		{
			// Each Fire method builds event args only when a handler is attached. Without one,
			// nothing is reported, and for ExternalSign and TLSCertValidate the array arguments
			// stay as they are.
			if ( this.OnSupercoreIntercept != null )
			{
				KmipclientSupercoreInterceptEventArgs e = new KmipclientSupercoreInterceptEventArgs();
				// The args take their Charset from the inner object so that handlers decode
				// strings with the component's current setting.
				e.Charset = this.obj.l();

				e._opId = opId;
				e._id = id;
				e._obj = sbbObj;

				try
				{
					this.OnSupercoreIntercept(this, e);
				}
				catch (System.Exception ex)
				{
					// A failure in a handler becomes an sbx200m with code -1. It is reported
					// through OnError when a handler is attached, then passed to the inner object
					// instead of being rethrown to the code that raised the event.
					sbx200m err = new sbx200m( ex, -1, "An unhandled error occurred in the SupercoreIntercept event handler: " + ex.Message );

					if (this.OnError != null)
					{
						KmipclientErrorEventArgs errArgs = new KmipclientErrorEventArgs();
						errArgs._ErrorCode = err.a();
						errArgs._Description = err.b();

						this.OnError(this, errArgs);
					}

					((sbx200s)this.obj).a((System.Exception)err);
				}
			}
		}

		/// <summary>
		///   Provides information about errors during KMIP operations.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireError(int errorCode, string description)
		{
			if ( this.OnError != null )
			{
				KmipclientErrorEventArgs e = new KmipclientErrorEventArgs();
				e.Charset = this.obj.l();

				e._ErrorCode = errorCode;
				e._Description = description;

				try
				{
					this.OnError(this, e);
				}
				catch (System.Exception ex)
				{
					// OnError is not raised again here, because a throwing Error handler would
					// call itself again without end. The failure only goes to the inner object.
					sbx200m err = new sbx200m( ex, -1, "An unhandled error occurred in the Error event handler: " + ex.Message );

					((sbx200s)this.obj).a((System.Exception)err);
				}
			}
		}

		/// <summary>
		///   Handles remote or external signing initiated by the SignExternal method or other source.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireExternalSign(string operationId, string hashAlgorithm, string pars, string data, string[] signedData)
		{
			if ( this.OnExternalSign != null )
			{
				KmipclientExternalSignEventArgs e = new KmipclientExternalSignEventArgs();
				e.Charset = this.obj.l();

				e._OperationId = operationId;
				e._HashAlgorithm = hashAlgorithm;
				e._Pars = pars;
				e._Data = data;
				// Only the first element of signedData is read and written back. The caller must
				// pass an array with at least one element, or this line throws
				// IndexOutOfRangeException.
				e._SignedData = signedData[0];

				try
				{
					this.OnExternalSign(this, e);
				}
				catch (System.Exception ex)
				{
					sbx200m err = new sbx200m( ex, -1, "An unhandled error occurred in the ExternalSign event handler: " + ex.Message );

					if (this.OnError != null)
					{
						KmipclientErrorEventArgs errArgs = new KmipclientErrorEventArgs();
						errArgs._ErrorCode = err.a();
						errArgs._Description = err.b();

						this.OnError(this, errArgs);
					}

					((sbx200s)this.obj).a((System.Exception)err);
				}

				// The handler's result is copied back even when the handler threw. In that case
				// signedData[0] keeps whatever e._SignedData held at the moment of the exception.
				signedData[0] = e._SignedData;
			}
		}

		/// <summary>
		///   This event notifies the application about an underlying control flow event.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireNotification(string eventID, string eventParam)
		{
			if ( this.OnNotification != null )
			{
				KmipclientNotificationEventArgs e = new KmipclientNotificationEventArgs();
				e.Charset = this.obj.l();

				e._EventID = eventID;
				e._EventParam = eventParam;

				try
				{
					this.OnNotification(this, e);
				}
				catch (System.Exception ex)
				{
					sbx200m err = new sbx200m( ex, -1, "An unhandled error occurred in the Notification event handler: " + ex.Message );

					if (this.OnError != null)
					{
						KmipclientErrorEventArgs errArgs = new KmipclientErrorEventArgs();
						errArgs._ErrorCode = err.a();
						errArgs._Description = err.b();

						this.OnError(this, errArgs);
					}

					((sbx200s)this.obj).a((System.Exception)err);
				}
			}
		}

		/// <summary>
		///   This event is fired upon receipt of the TLS server's certificate, allowing the user to control its acceptance.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FireTLSCertValidate(string serverHostname, string serverIP, bool[] accept)
		{
			if ( this.OnTLSCertValidate != null )
			{
				KmipclientTLSCertValidateEventArgs e = new KmipclientTLSCertValidateEventArgs();
				e.Charset = this.obj.l();

				e._ServerHostname = serverHostname;
				e._ServerIP = serverIP;
				// The accept array works as an in/out parameter. Element 0 carries the incoming
				// decision to the handler, and the handler's choice comes back through it.
				e._Accept = accept[0];

				try
				{
					this.OnTLSCertValidate(this, e);
				}
				catch (System.Exception ex)
				{
					sbx200m err = new sbx200m( ex, -1, "An unhandled error occurred in the TLSCertValidate event handler: " + ex.Message );

					if (this.OnError != null)
					{
						KmipclientErrorEventArgs errArgs = new KmipclientErrorEventArgs();
						errArgs._ErrorCode = err.a();
						errArgs._Description = err.b();

						this.OnError(this, errArgs);
					}

					((sbx200s)this.obj).a((System.Exception)err);
				}

				// This runs after the catch as well, so a handler that throws still returns the
				// last value it assigned to Accept.
				accept[0] = e._Accept;
			}
		}

		/// <summary>
		///   Provides access to external signing and DC parameters.
		/// </summary>
		[Category("KMIPClient")]
		[Description("Provides access to external signing and DC parameters.")]
		[Browsable(true)]
		[ReadOnly(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ExternalCrypto ExternalCrypto
		{
			get
			{
				try
				{
					sbx200aa inner = this.obj.bc();
					// Each read creates a new wrapper around the inner object. Reference equality
					// between reads is not guaranteed, but changes go to the same inner settings.
					return inner != null ? new ExternalCrypto(inner) : null;
				}
				catch(sbx200m ex)
				{
					throw new ZalreNoKmipclientException(ex);
				}
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeExternalCrypto()
		{
			return false;
		}

		/// <summary>
		///   A list of objects returned by <see cref="GetList">GetList</see>.
		/// </summary>
		[Category("KMIPClient")]
		[Description("A list of objects returned by GetList .")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public KMIPObjectList Objects
		{
			get
			{
				try
				{
					sbx200b9 inner = this.obj.w();
					// The Objects list is created with true as its second argument, while the
					// client chain uses false. Whatever that flag controls, this list and the
					// server chain are handled differently from the settable client chain.
					return inner != null ? new KMIPObjectList(inner, true, 0) : null;
				}
				catch(sbx200m ex)
				{
					// Objects, TLSClientChain and TLSServerChain wrap failures as
					// ZalreNoException. Every other member wraps them as
					// ZalreNoKmipclientException, so callers catching only the latter will
					// miss errors from these three.
					throw new ZalreNoException(ex);
				}
			}
		}

		/// <summary>
		///   The certificate to perform operations on.
		/// </summary>
		[Category("KMIPClient")]
		[Description("The certificate to perform operations on.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Certificate PinnedCert
		{
			get
			{
				try
				{
					sbx200v inner = this.obj.u();
					return inner != null ? new Certificate(inner) : null;
				}
				catch(sbx200m ex)
				{
					throw new ZalreNoKmipclientException(ex);
				}
			}

			set
			{
				try
				{
					// Assigning null is passed on as null, which clears the pinned certificate
					// instead of throwing.
					this.obj.a((value != null ? (sbx200v) value.Unwrap() : null));
				}
				catch(sbx200m ex)
				{
					throw new ZalreNoKmipclientException(ex);
				}
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializePinnedCert()
		{
			// The certificate is serialized only when one is set. Reading PinnedCert creates a new
			// wrapper each time this check runs.
			return PinnedCert != null;
		}

		/// <summary>
		///   The certificate request to perform operations on.
		/// </summary>
		[Category("KMIPClient")]
		[Description("The certificate request to perform operations on.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CertificateRequest PinnedCertRequest
		{
			get
			{
				try
				{
					sbx200az inner = this.obj.v();
					return inner != null ? new CertificateRequest(inner) : null;
				}
				catch(sbx200m ex)
				{
					throw new ZalreNoKmipclientException(ex);
				}
			}

			set
			{
				try
				{
					this.obj.a((value != null ? (sbx200az) value.Unwrap() : null));
				}
				catch(sbx200m ex)
				{
					throw new ZalreNoKmipclientException(ex);
				}
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializePinnedCertRequest()
		{
			return PinnedCertRequest != null;
		}

		/// <summary>
		///   The proxy server settings.
		/// </summary>
		[Category("KMIPClient")]
		[Description("The proxy server settings.")]
		[Browsable(true)]
		[ReadOnly(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ProxySettings Proxy
		{
			get
			{
				try
				{
					sbx200ad inner = this.obj.a6();
					return inner != null ? new ProxySettings(inner) : null;
				}
				catch(sbx200m ex)
				{
					throw new ZalreNoKmipclientException(ex);
				}
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeProxy()
		{
			return false;
		}

		/// <summary>
		///   Manages network connection settings.
		/// </summary>
		[Category("KMIPClient")]
		[Description("Manages network connection settings.")]
		[Browsable(true)]
		[ReadOnly(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public SocketSettings SocketSettings
		{
			get
			{
				try
				{
					sbx200ae inner = this.obj.a7();
					return inner != null ? new SocketSettings(inner) : null;
				}
				catch(sbx200m ex)
				{
					throw new ZalreNoKmipclientException(ex);
				}
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeSocketSettings()
		{
			return false;
		}

		/// <summary>
		///   The TLS client certificate chain.
		/// </summary>
		[Category("KMIPClient")]
		[Description("The TLS client certificate chain.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public CertificateList TLSClientChain
		{
			get
			{
				try
				{
					sbx200t inner = this.obj.ba();
					return inner != null ? new CertificateList(inner, false, 0) : null;
				}
				catch(sbx200m ex)
				{
					throw new ZalreNoException(ex);
				}
			}

			set
			{
				try
				{
                    // This setter uses GetUnderlyingObject, while the pinned certificate and
                    // request setters use Unwrap. Null clears the chain.
                    this.obj.a((value != null ? (sbx200t)value.GetUnderlyingObject() : null));
				}
				catch(sbx200m ex)
				{
					throw new ZalreNoException(ex);
				}
			}
		}

		/// <summary>
		///   The TLS server's certificate chain.
		/// </summary>
		[Category("KMIPClient")]
		[Description("The TLS server's certificate chain.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public CertificateList TLSServerChain
		{
			get
			{
				try
				{
					sbx200t inner = this.obj.bb();
					return inner != null ? new CertificateList(inner, true, 0) : null;
				}
				catch(sbx200m ex)
				{
					throw new ZalreNoException(ex);
				}
			}
		}

		/// <summary>
		///   Manages TLS layer settings.
		/// </summary>
		[Category("KMIPClient")]
		[Description("Manages TLS layer settings.")]
		[Browsable(true)]
		[ReadOnly(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public TLSSettings TLSSettings
		{
			get
			{
				try
				{
					sbx200af inner = this.obj.a8();
					return inner != null ? new TLSSettings(inner) : null;
				}
				catch(sbx200m ex)
				{
					throw new ZalreNoKmipclientException(ex);
				}
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeTLSSettings()
		{
			return false;
		}

		/// <summary>
		///   A path to the file containing the unsigned data.
		/// </summary>
		[Category("KMIPClient")]
		[Description("A path to the file containing the unsigned data.")]
		[Browsable(true)]
		[DefaultValue("")]
		public string DataFile
		{
			get
			{
				try
				{
					return this.obj.p();
				}
				catch(sbx200m ex)
				{
					throw new ZalreNoKmipclientException(ex);
				}
			}

			set
			{
				try
				{
					this.obj.e(value);
				}
				catch(sbx200m ex)
				{
					throw new ZalreNoKmipclientException(ex);
				}
			}
		}

		/// <summary>
		///   A stream containing the unsigned data.
		/// </summary>
		[Category("KMIPClient")]
		[Description("A stream containing the unsigned data.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(null)]
		public System.IO.Stream DataStream
		{
			get
			{
				try
				{
					return this.obj.s();
				}
				catch(sbx200m ex)
				{
					throw new ZalreNoKmipclientException(ex);
				}
			}

			set
			{
				try
				{
					this.obj.b(value);
				}
				catch(sbx200m ex)
				{
					throw new ZalreNoKmipclientException(ex);
				}
			}
		}

		/// <summary>
		///   Specifies the KMIP encoder type.
		/// </summary>
		[Category("KMIPClient")]
		[Description("Specifies the KMIP encoder type.")]
		[Browsable(true)]
		[DefaultValue(KmipclientEncoderTypes.etTTLV)]
		public KmipclientEncoderTypes EncoderType
		{
			get
			{
				try
				{
					return (KmipclientEncoderTypes) (this.obj.n());
				}
				catch(sbx200m ex)
				{
					throw new ZalreNoKmipclientException(ex);
				}
			}

			set
			{
				try
				{
					this.obj.c((int) value);
				}
				catch(sbx200m ex)
				{
					throw new ZalreNoKmipclientException(ex);
				}
			}
		}

		/// <summary>
		///   Specifies the host name of the KMIP server.
		/// </summary>
		[Category("KMIPClient")]
		[Description("Specifies the host name of the KMIP server.")]
		[Browsable(true)]
		[DefaultValue("")]
		public string Host
		{
			get
			{
				try
				{
					return this.obj.e();
				}
				catch(sbx200m ex)
				{
					throw new ZalreNoKmipclientException(ex);
				}
			}

			set
			{
				try
				{
					this.obj.a(value);
				}
				catch(sbx200m ex)
				{
					throw new ZalreNoKmipclientException(ex);
				}
			}
		}

		/// <summary>
		///   Path to the file containing data to be signed, verified, encrypted or decrypted.
		/// </summary>
		[Category("KMIPClient")]
		[Description("Path to the file containing data to be signed, verified, encrypted or decrypted.")]
		[Browsable(true)]
		[DefaultValue("")]
		public string InputFile
		{
			get
			{
				try
				{
					return this.obj.o();
				}
				catch(sbx200m ex)
				{
					throw new ZalreNoKmipclientException(ex);
				}
			}

			set
			{
				try
				{
					this.obj.d(value);
				}
				catch(sbx200m ex)
				{
					throw new ZalreNoKmipclientException(ex);
				}
			}
		}

		/// <summary>
		///   A stream containing data to be signed, verified, encrypted or decrypted.
		/// </summary>
		[Category("KMIPClient")]
		[Description("A stream containing data to be signed, verified, encrypted or decrypted.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(null)]
		public System.IO.Stream InputStream
		{
			get
			{
				try
				{
					return this.obj.r();
				}
				catch(sbx200m ex)
				{
					throw new ZalreNoKmipclientException(ex);
				}
			}

			set
			{
				try
				{
					this.obj.a(value);
				}
				catch(sbx200m ex)
				{
					throw new ZalreNoKmipclientException(ex);
				}
			}
		}

		/// <summary>
		///   Specifies the file where the signed, encrypted, or decrypted data should be saved.
		/// </summary>
		[Category("KMIPClient")]
		[Description("Specifies the file where the signed, encrypted, or decrypted data should be saved.")]
		[Browsable(true)]
		[DefaultValue("")]
		public string OutputFile
		{
			get
			{
				try
				{
					return this.obj.q();
				}
				catch(sbx200m ex)
				{
					throw new ZalreNoKmipclientException(ex);
				}
			}

			set
			{
				try
				{
					this.obj.f(value);
				}
				catch(sbx200m ex)
				{
					throw new ZalreNoKmipclientException(ex);
				}
			}
		}

		/// <summary>
		///   The stream where the signed, encrypted, or decrypted document should be saved.
		/// </summary>
		[Category("KMIPClient")]
		[Description("The stream where the signed, encrypted, or decrypted document should be saved.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(null)]
		public System.IO.Stream OutputStream
		{
			get
			{
				try
				{
					return this.obj.t();
				}
				catch(sbx200m ex)
				{
					throw new ZalreNoKmipclientException(ex);
				}
			}

			set
			{
				try
				{
					this.obj.c(value);
				}
				catch(sbx200m ex)
				{
					throw new ZalreNoKmipclientException(ex);
				}
			}
		}

		/// <summary>
		///   Specifies a password to authenticate to the KMIP server.
		/// </summary>
		[Category("KMIPClient")]
		[Description("Specifies a password to authenticate to the KMIP server.")]
		[Browsable(true)]
		[DefaultValue("")]
		public string Password
		{
			get
			{
				try
				{
					return this.obj.m();
				}
				catch(sbx200m ex)
				{
					throw new ZalreNoKmipclientException(ex);
				}
			}

			set
			{
				try
				{
					this.obj.c(value);
				}
				catch(sbx200m ex)
				{
					throw new ZalreNoKmipclientException(ex);
				}
			}
		}

		/// <summary>
		///   Specifies the port on the KMIP server to connect to.
		/// 
		/// <para>
		///   The default value for Port is 0.
		///   </para>
		/// 
		/// <para>
		///   The Port property specifies the port on the KMIP server to connect to.
		///   </para>
		/// </summary>
		[Category("KMIPClient")]
		[Description("Specifies the port on the KMIP server to connect to.")]
		[Browsable(true)]
		[DefaultValue(0)]
		public int Port
		{
			get
			{
				try
				{
					return this.obj.g();
				}
				catch(sbx200m ex)
				{
					throw new ZalreNoKmipclientException(ex);
				}
			}

			set
			{
				try
				{
					this.obj.b(value);
				}
				catch(sbx200m ex)
				{
					throw new ZalreNoKmipclientException(ex);
				}
			}
		}

		/// <summary>
		///   The signature validation result.
		/// </summary>
		[Category("KMIPClient")]
		[Description("The signature validation result.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[ReadOnly(true)]
		[DefaultValue(KmipclientSignatureValidationResults.svtValid)]
		public KmipclientSignatureValidationResults SignatureValidationResult
		{
			get
			{
				try
				{
					return (KmipclientSignatureValidationResults) (this.obj.x());
				}
				catch(sbx200m ex)
				{
					throw new ZalreNoKmipclientException(ex);
				}
			}
		}

		/// <summary>
		///   The username to authenticate to the KMIP server.
		/// </summary>
		[Category("KMIPClient")]
		[Description("The username to authenticate to the KMIP server.")]
		[Browsable(true)]
		[DefaultValue("")]
		public string Username
		{
			get
			{
				try
				{
					return this.obj.i();
				}
				catch(sbx200m ex)
				{
					throw new ZalreNoKmipclientException(ex);
				}
			}

			set
			{
				try
				{
					this.obj.b(value);
				}
				catch(sbx200m ex)
				{
					throw new ZalreNoKmipclientException(ex);
				}
			}
		}


		/// <summary>
		///   Adds a certificate to the KMIP server.
		/// </summary>
		public string AddCertificate(string certPassword, bool addPrivateKey, string id)
		{
			// Every public operation starts with this check, so the sbx200b.a(211, ...) call runs
			// at most once per instance. It is skipped when the constructor already set rtk_pass,
			// either because sbx200q.a() returned true or because a key was passed in.
			if (!this.rtk_pass)
			{
				sbx200b.a(211, typeof(Kmipclient), this.rtk);
				// Setting the flag after the first call means later operations on the same
				// instance go straight to the inner object.
				this.rtk_pass = true;
			}

			try
			{
				return (this.obj.a(certPassword, addPrivateKey, id));
			}
			catch(sbx200m ex)
			{
				throw new ZalreNoKmipclientException(ex);
			}
		}

		/// <summary>
		///   Adds a key to the KMIP server.
		/// </summary>
		public string AddKey(string id)
		{
			if (!this.rtk_pass)
			{
				sbx200b.a(211, typeof(Kmipclient), this.rtk);
				this.rtk_pass = true;
			}

			try
			{
				return (this.obj.r(id));
			}
			catch(sbx200m ex)
			{
				throw new ZalreNoKmipclientException(ex);
			}
		}

		/// <summary>
		///   Adds the pinned certificate to the KMIP server.
		/// </summary>
		public string AddPinned(bool addPrivateKey, string id)
		{
			if (!this.rtk_pass)
			{
				sbx200b.a(211, typeof(Kmipclient), this.rtk);
				this.rtk_pass = true;
			}

			try
			{
				// Unlike AddCertificate, this method takes no certificate password, because it
				// works on the certificate already set in PinnedCert.
				return (this.obj.a(addPrivateKey, id));
			}
			catch(sbx200m ex)
			{
				throw new ZalreNoKmipclientException(ex);
			}
		}

		/// <summary>
		///   Sets or retrieves a configuration setting.
		/// </summary>
		public string Config(string configurationString)
		{
			if (!this.rtk_pass)
			{
				sbx200b.a(211, typeof(Kmipclient), this.rtk);
				this.rtk_pass = true;
			}

			// "NodeID" is answered by sbx200c.a() and never reaches the inner object. The
			// comparison is case-sensitive, so any other spelling is passed through to bn.
			if (configurationString == "NodeID")
			{
				return sbx200c.a();
			}

			try
			{
				return (this.obj.bn(configurationString));
			}
			catch(sbx200m ex)
			{
				throw new ZalreNoKmipclientException(ex);
			}
		}

		/// <summary>
		///   Decrypts the input data using the key with the given unique identifier on the KMIP server.
		/// </summary>
		public void Decrypt(string uniqueIdentifier)
		{
			if (!this.rtk_pass)
			{
				sbx200b.a(211, typeof(Kmipclient), this.rtk);
				this.rtk_pass = true;
			}

			try
			{
				this.obj.w(uniqueIdentifier);
			}
			catch(sbx200m ex)
			{
				throw new ZalreNoKmipclientException(ex);
			}
		}

		/// <summary>
		///   Encrypts the input data using the key with the given unique identifier on the KMIP server.
		/// </summary>
		public void Encrypt(string uniqueIdentifier)
		{
			if (!this.rtk_pass)
			{
				sbx200b.a(211, typeof(Kmipclient), this.rtk);
				this.rtk_pass = true;
			}

			try
			{
				this.obj.v(uniqueIdentifier);
			}
			catch(sbx200m ex)
			{
				throw new ZalreNoKmipclientException(ex);
			}
		}

		/// <summary>
		///   Generates a certificate on the KMIP server.
		/// </summary>
		public string GenerateCert(string publicKeyUniqueIdentifier, string keyAlgorithm, string hashAlgorithm, int keyLength, string subjectRDN, string id)
		{
			if (!this.rtk_pass)
			{
				sbx200b.a(211, typeof(Kmipclient), this.rtk);
				this.rtk_pass = true;
			}

			try
			{
				return (this.obj.a(publicKeyUniqueIdentifier, keyAlgorithm, hashAlgorithm, keyLength, subjectRDN, id));
			}
			catch(sbx200m ex)
			{
				throw new ZalreNoKmipclientException(ex);
			}
		}

		/// <summary>
		///   Generates a certificate on the KMIP server based on the pinned certificate.
		/// </summary>
		public string GenerateCertFromPinned(string publicKeyUniqueIdentifier, string id)
		{
			if (!this.rtk_pass)
			{
				sbx200b.a(211, typeof(Kmipclient), this.rtk);
				this.rtk_pass = true;
			}

			try
			{
				// The result depends on PinnedCert being set before the call.
				return (this.obj.a(publicKeyUniqueIdentifier, id));
			}
			catch(sbx200m ex)
			{
				throw new ZalreNoKmipclientException(ex);
			}
		}

		/// <summary>
		///   Generates a certificate on the KMIP server from the pinned certificate request.
		/// </summary>
		public string GenerateCertFromRequest(string id)
		{
			if (!this.rtk_pass)
			{
				sbx200b.a(211, typeof(Kmipclient), this.rtk);
				this.rtk_pass = true;
			}

			try
			{
				// The result depends on PinnedCertRequest being set before the call.
				return (this.obj.q(id));
			}
			catch(sbx200m ex)
			{
				throw new ZalreNoKmipclientException(ex);
			}
		}

		/// <summary>
		///   Generates a key on the KMIP server.
		/// </summary>
		public string GenerateKey(string keyAlgorithm, int keyLength, string id)
		{
			if (!this.rtk_pass)
			{
				sbx200b.a(211, typeof(Kmipclient), this.rtk);
				this.rtk_pass = true;
			}

			try
			{
				return (this.obj.a(keyAlgorithm, keyLength, id));
			}
			catch(sbx200m ex)
			{
				throw new ZalreNoKmipclientException(ex);
			}
		}

		/// <summary>
		///   Requests the list of objects of the given types from the KMIP server; the result is available in <see cref="Objects">Objects</see>.
		/// </summary>
		public void GetList(int objectTypes)
		{
			if (!this.rtk_pass)
			{
				sbx200b.a(211, typeof(Kmipclient), this.rtk);
				this.rtk_pass = true;
			}

			try
			{
				// objectTypes is passed to the inner object as a raw int with no checking here.
				// The list it fetches is read back through Objects.
				this.obj.q(objectTypes);
			}
			catch(sbx200m ex)
			{
				throw new ZalreNoKmipclientException(ex);
			}
		}

		/// <summary>
		///   Removes the object with the given unique identifier from the KMIP server.
		/// </summary>
		public void Remove(string uniqueIdentifier)
		{
			if (!this.rtk_pass)
			{
				sbx200b.a(211, typeof(Kmipclient), this.rtk);
				this.rtk_pass = true;
			}

			try
			{
				this.obj.s(uniqueIdentifier);
			}
			catch(sbx200m ex)
			{
				throw new ZalreNoKmipclientException(ex);
			}
		}

		/// <summary>
		///   Signs the input data using the key with the given unique identifier on the KMIP server.
		/// </summary>
		public void Sign(string uniqueIdentifier)
		{
			if (!this.rtk_pass)
			{
				sbx200b.a(211, typeof(Kmipclient), this.rtk);
				this.rtk_pass = true;
			}

			try
			{
				this.obj.t(uniqueIdentifier);
			}
			catch(sbx200m ex)
			{
				throw new ZalreNoKmipclientException(ex);
			}
		}

		/// <summary>
		///   Verifies a signature using the key with the given unique identifier on the KMIP server.
		/// </summary>
		public void Verify(string uniqueIdentifier)
		{
			if (!this.rtk_pass)
			{
				sbx200b.a(211, typeof(Kmipclient), this.rtk);
				this.rtk_pass = true;
			}

			try
			{
				// The outcome of verification is read afterwards from SignatureValidationResult
				// rather than returned from this method.
				this.obj.u(uniqueIdentifier);
			}
			catch(sbx200m ex)
			{
				throw new ZalreNoKmipclientException(ex);
			}
		}
	}
}
