using System;
using System.ComponentModel;

#pragma warning disable 0219, 1591, 618

namespace nsoftware.ZalreNo
{
	/// <summary>
	/// Tspserver allows applications to listen for incoming TSA connections and process client requests.
	/// 
	/// Tspserver is a TSA server (authority) implementation. Incoming requests are processed using the existing signing certificate.
	/// </summary>
	/// <remarks>
	/// <para><b>Opening a Port:</b></para>
	/// 
	/// <para>To listen for connections, set the <see cref="Tspserver.Port"/> to some free port your application has access to,
	/// then call <see cref="Tspserver.Start"/>. Each connection is reported via the <see cref="Tspserver.OnConnect"/> event.</para>
	/// 
	/// <para><b>Accepting requests:</b></para>
	/// 
	/// <para>The <see cref="Tspserver.OnTimestampRequest"/> event allows the application to analyze the timestamp request received, and instruct Tspserver to accept or reject the request.</para>
	/// 
	/// <para><b>Securing connections:</b></para>
	/// 
	/// <para>If <see cref="Tspserver.UseTLS"/> is set to true, server certificates are supplied via the <see cref="Tspserver.ServerCertificates"/> collection, and the TLS-level settings are configured via the <see cref="Tspserver.TLSSettings"/> object.
	/// The <see cref="Tspserver.OnTLSEstablished"/> event is fired once a TLS session is set up.</para>
	/// 
	/// <para><b>Authenticating users:</b></para>
	/// 
	/// <para>Basic and Digest authentication are enabled with <see cref="Tspserver.AuthBasic"/> and <see cref="Tspserver.AuthDigest"/>. Authentication attempts are reported
	/// via the <see cref="Tspserver.OnAuthAttempt"/> event.</para>
	/// 
	/// <para><b>Receiving and processing requests:</b></para>
	/// 
	/// <para>The raw request data can be obtained with the <see cref="Tspserver.GetRequestBytes"/> method and processed with <see cref="Tspserver.ProcessGenericRequest"/>.</para>
	/// 
	/// <para><b>Dropping connections:</b></para>
	/// 
	/// <para>The server may drop a connection at any time by calling <see cref="Tspserver.DropClient"/>. Once the client is dropped, the <see cref="Tspserver.OnDisconnect"/> event will be fired.</para>
	/// 
	/// <para><b>Stopping the server:</b></para>
	/// 
	/// <para>To stop the server, call the <see cref="Tspserver.Stop"/> method.</para>
	/// </remarks>
	public class Tspserver : IDisposable, sbx200fn, sbx200o {

		static object GetHttpContextBase()
		{
			return null;
		}

		/// <summary>
		/// Returns the static httpCtx when one has been set. Otherwise it falls back to the base
		/// lookup, which always returns null here. Any exception also yields null.
		/// </summary>
		static object GetHttpContext()
		{
			try
			{
				return httpCtx != null ? httpCtx : GetHttpContextBase();
			}
			catch
			{
				return null;
			}
		}

		private static readonly object licenseManagerLock = new object();
		private sbx200fo obj = null;

		private object syncObj = null;

		/// <summary>
		/// Static, so this value is shared by every Tspserver instance in the process.
		/// </summary>
		private static object httpCtx = null;

		private System.ComponentModel.License lob = null;
        private string rtk = null;
        private bool rtk_pass = false;

		public Tspserver() : this(null, null) {}
		
		public Tspserver(string rtk) : this(null, rtk) {}

		
		public Tspserver(System.ComponentModel.IContainer container) : this(container,null) {}
		public Tspserver(System.ComponentModel.IContainer container, string rtk)
		{
			// Joining a container lets the container dispose this component together with its
			// other components.
			if (container != null)
			  container.Add(this as System.ComponentModel.IComponent);

			sbx200e.a();
			// These calls set the starting values that match the DefaultValue attributes on the
			// properties: Accuracy 0, AuthBasic and AuthDigest false, AuthDigestExpire 20,
			// AuthRealm "ZalreNo", DefaultPolicy "", Endpoint "/", Host "", Port 80, both
			// PortRange bounds 0, SessionTimeout 360000, TSAName "", UseTLS false, WebsiteName
			// "ZalreNo". Keep them in step with the attributes, or the designer will
			// persist values wrongly.
			try
			{
				// syncObj is created before the wrapped object because it is passed to that
				// object's constructor.
				syncObj = new object();
				obj = new sbx200fo(this, syncObj);
				obj.a(0L);
				obj.b(false);
				obj.c(false);
				// Which setter runs depends on the argument type, so passing 20 instead of false
				// reaches a different member. Changing a literal's type changes the setting.
				obj.b(20);
				obj.h("ZalreNo");
				obj.b("");
				obj.a("/");
				obj.i("");
				((sbx200bz)obj).d(80);
				obj.f(0);
				obj.g(0);
				obj.h(360000);
				obj.c("");
				obj.f(false);
				obj.j("ZalreNo");
			}
			catch (sbx200m)
			{
			}

            // When this check passes, the constructor returns early and a key passed in is neither
            // stored nor registered.
            if (sbx200q.a()) { rtk_pass = true; return; } 
            
            
			// A key given to the constructor is registered right away and marks the instance as
			// checked, so later method calls skip the guard.
			if (rtk != null)
			{
                this.rtk = rtk;
				sbx200b.a (913, typeof (Tspserver), rtk);
				rtk_pass = true;
				sbx200e.a(rtk);
            }
		}

		/// <summary>
		/// Releases the license object and the wrapped object. Properties and methods must not be
		/// used after this.
		/// </summary>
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

#region Properties

#region User visible properties
		
		/// <summary>
		/// The server's TLS certificates.
		///  
		/// The TLS protocol requires the server to deliver a certificate chain (most often just the server certificate itself) to the client.
		/// Use this property to supply the certificates for the server.
		/// </summary>
		[ 
		Category("TSPServer"),
		Description("The server's TLS certificates.")
		]
		[DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
		[Browsable(false)]
		public CertificateList ServerCertificates 
		{
			get 
			{
				try
				{
				sbx200t retVal___ = obj.@as();
				// Each read builds a new wrapper around the current list. The false flag differs
				// from PinnedClientChain, which passes true. A null from the wrapped object is
				// passed on as null.
				return retVal___ != null ? new CertificateList(retVal___, false, 0) : null;
				}
				catch (sbx200m exc)
				{
					throw new ZalreNoException(exc);
				}
			}
			set
			{
				try
				{
				// Assigning null clears the server certificates.
				obj.b(value != null ? (sbx200t) value.GetUnderlyingObject() : null);
				}
				catch (sbx200m exc)
				{
					throw new ZalreNoException(exc);
				}
			}
		}

		/// <summary>
		/// The certificate to be used for signing.
		///  
		/// </summary>
		[ 
		Category("TSPServer"),
		Description("The certificate to be used for signing.")
		]
        [DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public Certificate SigningCertificate 
		{
			get 
			{
				try
				{
				// Errors on certificate and collection properties surface as different exception
				// types: ZalreNoException for the lists and
				// ZalreNoTspserverException for this certificate.
				sbx200v retVal___ = obj.b();
				return retVal___ != null ? new Certificate(retVal___) : null;
				}
				catch (sbx200m exc)
				{
					throw new ZalreNoTspserverException(exc);
				}
			}
			set
			{
				try
				{
				// Null clears the signing certificate.
				obj.a(value != null ? value.Unwrap() : null);
				}
				catch (sbx200m exc)
				{
					throw new ZalreNoTspserverException(exc);
				}
			}
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		private bool ShouldSerializeSigningCertificate()
		{
		  // The designer persists SigningCertificate only when one is assigned.
		  return (this.SigningCertificate != null);
		}


		/// <summary>
		/// The signing certificate chain.
		///  
		/// </summary>
		[ 
		Category("TSPServer"),
		Description("The signing certificate chain.")
		]
		[DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
		[Browsable(false)]
		public CertificateList SigningChain 
		{
			get 
			{
				try
				{
				sbx200t retVal___ = obj.c();
				return retVal___ != null ? new CertificateList(retVal___, false, 0) : null;
				}
				catch (sbx200m exc)
				{
					throw new ZalreNoException(exc);
				}
			}
			set
			{
				try
				{
				// The same overloaded setter name as the signing certificate, chosen here by the
				// list type.
				obj.a(value != null ? (sbx200t) value.GetUnderlyingObject() : null);
				}
				catch (sbx200m exc)
				{
					throw new ZalreNoException(exc);
				}
			}
		}

		/// <summary>
		/// Manages network connection settings.
		///  
		/// </summary>
		[ 
		Category("TSPServer"),
		Description("Manages network connection settings."),
		Browsable(true),
		ReadOnly(true)
		]
		[DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
		public SocketSettings SocketSettings 
		{
			get 
			{
				try
				{
				sbx200ae retVal___ = obj.a8();
				return retVal___ != null ? new SocketSettings(retVal___) : null;
				}
				catch (sbx200m exc)
				{
					throw new ZalreNoTspserverException(exc);
				}
			}
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		private bool ShouldSerializeSocketSettings()
		{
		  // Always false: the settings object is read-only, and its contents are serialized
		  // through the Content visibility instead of as a whole value.
		  return false;
		}

		/// <summary>
		/// Manages TLS layer settings.
		///  
		/// </summary>
		[ 
		Category("TSPServer"),
		Description("Manages TLS layer settings."),
		Browsable(true),
		ReadOnly(true)
		]
		[DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
		public TLSSettings TLSSettings 
		{
			get 
			{
				try
				{
				sbx200af retVal___ = obj.a7();
				return retVal___ != null ? new TLSSettings(retVal___) : null;
				}
				catch (sbx200m exc)
				{
					throw new ZalreNoTspserverException(exc);
				}
			}
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		private bool ShouldSerializeTLSSettings()
		{
		  return false;
		}

		/// <summary>
		/// Populates the pinned client details.
		///  
		/// </summary>
		[ 
		Category("TSPServer"),
		Description("Populates the pinned client details."),
		Browsable(false),
		ReadOnly(true)
		]
		[DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
		public TLSClientEntry PinnedClient 
		{
			get 
			{
				try
				{
				sbx200bm retVal___ = obj.bc();
				return retVal___ != null ? new TLSClientEntry(retVal___) : null;
				}
				catch (sbx200m exc)
				{
					throw new ZalreNoTspserverException(exc);
				}
			}
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		private bool ShouldSerializePinnedClient()
		{
		  return false;
		}

		/// <summary>
		/// <para>Contains the certificate chain of the pinned client.</para>
		///  
		/// </summary>
		[ 
		Category("TSPServer"),
		Description("Contains the certificate chain of the pinned client.")
		]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Browsable(false)]
		public CertificateList PinnedClientChain 
		{
			get 
			{
				try
				{
				sbx200t retVal___ = obj.bd();
				// Built with true rather than false, unlike the other certificate lists.
				return retVal___ != null ? new CertificateList(retVal___, true, 0) : null;
				}
				catch (sbx200m exc)
				{
					throw new ZalreNoException(exc);
				}
			}
		}

		/// <summary>
		/// Provides a list of registered users.
		///  
		/// </summary>
		[ 
		Category("TSPServer"),
		Description("Provides a list of registered users.")
		]
		[DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
		[Browsable(false)]
		public UserAccountList Users 
		{
			get 
			{
				try
				{
				sbx200bn retVal___ = obj.p();
				return retVal___ != null ? new UserAccountList(retVal___, false, 0) : null;
				}
				catch (sbx200m exc)
				{
					throw new ZalreNoException(exc);
				}
			}
			set
			{
				try
				{
				// Null clears the user list.
				obj.a(value != null ? (sbx200bn) value.GetUnderlyingObject() : null);
				}
				catch (sbx200m exc)
				{
					throw new ZalreNoException(exc);
				}
			}
		}

		/// <summary>
		/// The accuracy of the server time, in microseconds.
		///  
		/// 
		/// Use this setting to announce the server timekeeping accuracy.
		/// </summary>
		[Category("TSPServer")]
		[DefaultValue(0L)]
		[Browsable(true)]
		[Description("The accuracy of the server time, in microseconds.")]
		public long Accuracy 
		{
			get 
			{
				try
				{
				return obj.i();
				}
				catch (sbx200m exc)
				{
					throw new ZalreNoTspserverException(exc);
				}
			}
			set
			{
				try
				{
				obj.a(value);
				}
				catch (sbx200m exc)
				{
					throw new ZalreNoTspserverException(exc);
				}
			}
		}

		/// <summary>
		/// Indicates whether the server is active and is listening to new connections.
		///  
		/// 
		/// This property is read-only and not available at design time.
		/// </summary>
		[Category("TSPServer")]
		[ReadOnly(true)]
		[Browsable(false)]
		[DefaultValue(false)]
		[Description("Indicates whether the server is active and is listening to new connections.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool Active 
		{
			get 
			{
				try
				{
				return obj.ag();
				}
				catch (sbx200m exc)
				{
					throw new ZalreNoTspserverException(exc);
				}
			}
		}

		/// <summary>
		/// Enables or disables basic authentication.
		///  
		/// </summary>
		[Category("TSPServer")]
		[Browsable(true)]
		[DefaultValue(false)]
		[Description("Enables or disables basic authentication.")]
		public bool AuthBasic 
		{
			get 
			{
				try
				{
				return obj.u();
				}
				catch (sbx200m exc)
				{
					throw new ZalreNoTspserverException(exc);
				}
			}
			set
			{
				try
				{
				obj.b(value);
				}
				catch (sbx200m exc)
				{
					throw new ZalreNoTspserverException(exc);
				}
			}
		}

		/// <summary>
		/// Enables or disables digest authentication.
		///  
		/// </summary>
		[Category("TSPServer")]
		[Browsable(true)]
		[DefaultValue(false)]
		[Description("Enables or disables digest authentication.")]
		public bool AuthDigest 
		{
			get 
			{
				try
				{
				return obj.v();
				}
				catch (sbx200m exc)
				{
					throw new ZalreNoTspserverException(exc);
				}
			}
			set
			{
				try
				{
				obj.c(value);
				}
				catch (sbx200m exc)
				{
					throw new ZalreNoTspserverException(exc);
				}
			}
		}

		/// <summary>
		/// Specifies digest expiration time for digest authentication.
		///  
		/// </summary>
		[Category("TSPServer")]
		[Browsable(true)]
		[DefaultValue(20)]
		[Description("Specifies digest expiration time for digest authentication.")]
		public int AuthDigestExpire 
		{
			get 
			{
				try
				{
				return obj.aa();
				}
				catch (sbx200m exc)
				{
					throw new ZalreNoTspserverException(exc);
				}
			}
			set
			{
				try
				{
				obj.b(value);
				}
				catch (sbx200m exc)
				{
					throw new ZalreNoTspserverException(exc);
				}
			}
		}

		/// <summary>
		/// Specifies authentication realm for digest and NTLM authentication.
		///  
		/// 
		/// Use this property to set the realm which the client will see when requested to authenticate itself.
		/// </summary>
		[Category("TSPServer")]
		[Browsable(true)]
		[DefaultValue("ZalreNo")]
		[Description("Specifies authentication realm for digest and NTLM authentication.")]
		public string AuthRealm 
		{
			get 
			{
				try
				{
				return obj.s();
				}
				catch (sbx200m exc)
				{
					throw new ZalreNoTspserverException(exc);
				}
			}
			set
			{
				try
				{
				obj.h(value);
				}
				catch (sbx200m exc)
				{
					throw new ZalreNoTspserverException(exc);
				}
			}
		}

		/// <summary>
		/// Indicates the bound listening port.
		///  
		/// 
		/// This property is set to the currently bound port number after a call to the Start method succeeds. Use this property
		/// to find out what listening port was assigned by the OS if the <see cref="Tspserver.PortRangeFrom"/> and <see cref="Tspserver.PortRangeTo"/> were both set to 0 before a call to Start was made.
		/// </summary>
		[Category("TSPServer")]
		[ReadOnly(true)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(0)]
		[Description("Indicates the bound listening port.")]
		public int BoundPort 
		{
			get 
			{
				try
				{
				return obj.aq();
				}
				catch (sbx200m exc)
				{
					throw new ZalreNoTspserverException(exc);
				}
			}
		}

		/// <summary>
		/// Specifies the default TSA policy.
		///  
		/// </summary>
		[Category("TSPServer")]
		[Browsable(true)]
		[DefaultValue("")]
		[Description("Specifies the default TSA policy.")]
		public string DefaultPolicy 
		{
			get 
			{
				try
				{
				return obj.e();
				}
				catch (sbx200m exc)
				{
					throw new ZalreNoTspserverException(exc);
				}
			}
			set
			{
				try
				{
				obj.b(value);
				}
				catch (sbx200m exc)
				{
					throw new ZalreNoTspserverException(exc);
				}
			}
		}

		/// <summary>
		/// Specifies the resource address of the TSA endpoint.
		///  
		/// </summary>
		[Category("TSPServer")]
		[Browsable(true)]
		[DefaultValue("/")]
		[Description("Specifies the resource address of the TSA endpoint.")]
		public string Endpoint 
		{
			get 
			{
				try
				{
				return obj.d();
				}
				catch (sbx200m exc)
				{
					throw new ZalreNoTspserverException(exc);
				}
			}
			set
			{
				try
				{
				obj.a(value);
				}
				catch (sbx200m exc)
				{
					throw new ZalreNoTspserverException(exc);
				}
			}
		}

		/// <summary>
		/// Indicates the endpoint where the error originates from.
		///  
		/// </summary>
		[Category("TSPServer")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(TspserverErrorOrigins.eoLocal)]
		[Description("Indicates the endpoint where the error originates from.")]
		public TspserverErrorOrigins ErrorOrigin 
		{
			get 
			{
				try
				{
				 // The integer from the wrapped object is cast straight to the enum without a
				 // range check.
				 return (TspserverErrorOrigins) obj.ba();
				}
				catch (sbx200m exc)
				{
					throw new ZalreNoTspserverException(exc);
				}
			}
			set
			{
				try
				{
				// The enum is stored as its integer value. The round trip depends on the enum's
				// numbering matching the wrapped object.
				obj.j((int) value);
				}
				catch (sbx200m exc)
				{
					throw new ZalreNoTspserverException(exc);
				}
			}
		}

		/// <summary>
		/// The severity of the error that happened.
		///  
		/// </summary>
		[Category("TSPServer")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(TspserverErrorSeverities.esWarning)]
		[Description("The severity of the error that happened.")]
		public TspserverErrorSeverities ErrorSeverity 
		{
			get 
			{
				try
				{
				 return (TspserverErrorSeverities) obj.bb();
				}
				catch (sbx200m exc)
				{
					throw new ZalreNoTspserverException(exc);
				}
			}
			set
			{
				try
				{
				obj.k((int) value);
				}
				catch (sbx200m exc)
				{
					throw new ZalreNoTspserverException(exc);
				}
			}
		}

		/// <summary>
		/// The host to bind the listening port to.
		///  
		/// 
		/// This is an IP address. If left empty, the server will bind to all available addresses. This property allows you to run multiple
		/// Tspserver-based servers on different network addresses, even if their ports are the same.
		/// </summary>
		[Category("TSPServer")]
		[Browsable(true)]
		[DefaultValue("")]
		[Description("The host to bind the listening port to.")]
		public string Host 
		{
			get 
			{
				try
				{
				return obj.an();
				}
				catch (sbx200m exc)
				{
					throw new ZalreNoTspserverException(exc);
				}
			}
			set
			{
				try
				{
				obj.i(value);
				}
				catch (sbx200m exc)
				{
					throw new ZalreNoTspserverException(exc);
				}
			}
		}

		/// <summary>
		/// Specifies the port number to listen for connections on.
		///  
		/// 
		///                  The port number is in the range of 0 to 65535. Clients use this value to connect to the server.
		/// </summary>
		[Category("TSPServer")]
		[Browsable(true)]
		[DefaultValue(80)]
		[Description("Specifies the port number to listen for connections on.")]
		public int Port 
		{
			get 
			{
				try
				{
				return obj.ap();
				}
				catch (sbx200m exc)
				{
					throw new ZalreNoTspserverException(exc);
				}
			}
			set
			{
				try
				{
				((sbx200bz)obj).d(value);
				}
				catch (sbx200m exc)
				{
					throw new ZalreNoTspserverException(exc);
				}
			}
		}

		/// <summary>
		/// Specifies the lower limit of the listening port range for incoming connections.
		///  
		/// 
		/// When the PortRangeFrom and PortRangeTo are left 0 (the default value), the operating system assigns the port.
		/// The assigned port can be read with the <see cref="Tspserver.BoundPort"/> property.
		/// </summary>
		[Category("TSPServer")]
		[Browsable(true)]
		[DefaultValue(0)]
		[Description("Specifies the lower limit of the listening port range for incoming connections.")]
		public int PortRangeFrom 
		{
			get 
			{
				try
				{
				return obj.au();
				}
				catch (sbx200m exc)
				{
					throw new ZalreNoTspserverException(exc);
				}
			}
			set
			{
				try
				{
				// When both range bounds are 0, the OS chooses the port, and BoundPort reports it
				// after Start.
				obj.f(value);
				}
				catch (sbx200m exc)
				{
					throw new ZalreNoTspserverException(exc);
				}
			}
		}

		/// <summary>
		/// Specifies the upper limit of the listening port range for incoming connections.
		///  
		/// 
		/// When the PortRangeFrom and PortRangeTo are left 0 (the default value), the operating system assigns the port.
		/// The assigned port can be read with the <see cref="Tspserver.BoundPort"/> property.
		/// </summary>
		[Category("TSPServer")]
		[Browsable(true)]
		[DefaultValue(0)]
		[Description("Specifies the upper limit of the listening port range for incoming connections.")]
		public int PortRangeTo 
		{
			get 
			{
				try
				{
				return obj.av();
				}
				catch (sbx200m exc)
				{
					throw new ZalreNoTspserverException(exc);
				}
			}
			set
			{
				try
				{
				obj.g(value);
				}
				catch (sbx200m exc)
				{
					throw new ZalreNoTspserverException(exc);
				}
			}
		}

		/// <summary>
		/// Specifies the default session timeout value in milliseconds.
		///  
		/// </summary>
		[Category("TSPServer")]
		[Browsable(true)]
		[DefaultValue(360000)]
		[Description("Specifies the default session timeout value in milliseconds.")]
		public int SessionTimeout 
		{
			get 
			{
				try
				{
				return obj.ay();
				}
				catch (sbx200m exc)
				{
					throw new ZalreNoTspserverException(exc);
				}
			}
			set
			{
				try
				{
				obj.h(value);
				}
				catch (sbx200m exc)
				{
					throw new ZalreNoTspserverException(exc);
				}
			}
		}

		/// <summary>
		/// Specifies the name of TSA.
		///  
		/// </summary>
		[Category("TSPServer")]
		[Browsable(true)]
		[DefaultValue("")]
		[Description("Specifies the name of TSA.")]
		public string TSAName 
		{
			get 
			{
				try
				{
				return obj.g();
				}
				catch (sbx200m exc)
				{
					throw new ZalreNoTspserverException(exc);
				}
			}
			set
			{
				try
				{
				obj.c(value);
				}
				catch (sbx200m exc)
				{
					throw new ZalreNoTspserverException(exc);
				}
			}
		}

		/// <summary>
		/// Enables or disables the TLS requirement.
		///  
		/// </summary>
		[Category("TSPServer")]
		[Browsable(true)]
		[DefaultValue(false)]
		[Description("Enables or disables the TLS requirement.")]
		public bool UseTLS 
		{
			get 
			{
				try
				{
				return obj.at();
				}
				catch (sbx200m exc)
				{
					throw new ZalreNoTspserverException(exc);
				}
			}
			set
			{
				try
				{
				obj.f(value);
				}
				catch (sbx200m exc)
				{
					throw new ZalreNoTspserverException(exc);
				}
			}
		}

		/// <summary>
		/// Specifies the web site name to use in the certificate.
		///  
		/// </summary>
		[Category("TSPServer")]
		[Browsable(true)]
		[DefaultValue("ZalreNo")]
		[Description("Specifies the web site name to use in the certificate.")]
		public string WebsiteName 
		{
			get 
			{
				try
				{
				return obj.ao();
				}
				catch (sbx200m exc)
				{
					throw new ZalreNoTspserverException(exc);
				}
			}
			set
			{
				try
				{
				obj.j(value);
				}
				catch (sbx200m exc)
				{
					throw new ZalreNoTspserverException(exc);
				}
			}
		}

#endregion

		/// <summary>
		/// Provides access to external signing and DC parameters.
		///  
		/// </summary>
		[ 
		Category("TSPServer"),
		Description("Provides access to external signing and DC parameters."),
		Browsable(true),
		ReadOnly(true)
		]
		[DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
		public ExternalCrypto ExternalCrypto 
		{
			get 
			{
				try
				{
				sbx200aa retVal___ = obj.be();
				return retVal___ != null ? new ExternalCrypto(retVal___) : null;
				}
				catch (sbx200m exc)
				{
					throw new ZalreNoTspserverException(exc);
				}
			}
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		private bool ShouldSerializeExternalCrypto()
		{
		  return false;
		}


        [ DescriptionAttribute("Allows to work with underlying SBB component.") ]
        public event OnSupercoreInterceptHandler OnSupercoreIntercept;


		[ DescriptionAttribute("Reports an incoming connection.") ]
		public event OnAcceptHandler OnAccept;
		[ DescriptionAttribute("Fires when a connected client makes an authentication attempt.") ]
		public event OnAuthAttemptHandler OnAuthAttempt;
		[ DescriptionAttribute("Fires when a client certificate needs to be validated.") ]
		public event OnCertificateValidateHandler OnCertificateValidate;
		[ DescriptionAttribute("Reports an accepted connection.") ]
		public event OnConnectHandler OnConnect;
		[ DescriptionAttribute("Fires to report a disconnected client.") ]
		public event OnDisconnectHandler OnDisconnect;
		[ DescriptionAttribute("Information about errors during data delivery.") ]
		public event OnErrorHandler OnError;
		[ DescriptionAttribute("Handles remote or external signing initiated by the server protocol.") ]
		public event OnExternalSignHandler OnExternalSign;
		[ DescriptionAttribute("This event notifies the application about an underlying control flow event.") ]
		public event OnNotificationHandler OnNotification;
		[ DescriptionAttribute("Reports an incoming timestamp request.") ]
		public event OnTimestampRequestHandler OnTimestampRequest;
		[ DescriptionAttribute("Reports the setup of a TLS session.") ]
		public event OnTLSEstablishedHandler OnTLSEstablished;
		[ DescriptionAttribute("Requests a pre-shared key for TLS-PSK.") ]
		public event OnTLSPSKHandler OnTLSPSK;
		[ DescriptionAttribute("Reports closure of a TLS session.") ]
		public event OnTLSShutdownHandler OnTLSShutdown;

        /// <summary>
        /// Gets or sets an object that can be used to synchronize access to this component.
        /// </summary>
		[ 
		Browsable(false),
		Description("Gets or sets an object that can be used to synchronize access to this component."),
		DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)
		]
		public object SyncRoot
		{
			get 
			{ 
				// SyncRoot is not wrapped in try/catch, so its errors propagate without
				// conversion.
				return obj.du();
			}
			set
			{
				((sbx200s)obj).h(value);
			}
		}

#endregion

#region Methods
        /// <summary>
        /// Skipped when nothing is subscribed. The same pattern is used by every Fire method below:
        /// build the args, call the handler, and turn any exception into an error report instead of
        /// letting it escape.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)] public void FireSupercoreIntercept(int opId, string id, object sbbObj) {
            if (OnSupercoreIntercept != null) {
                TspserverSupercoreInterceptEventArgs e = new TspserverSupercoreInterceptEventArgs();
                e.Charset = obj.l();
e._opId = opId;
e._id = id;
e._obj = sbbObj;

                try {
                    OnSupercoreIntercept(this, e);

                } catch (Exception exc) {
                    // A throwing handler is reported through OnError and then passed back to the
                    // wrapped object, so an intercept failure never escapes this method.
                    sbx200m emsg = new sbx200m(exc, -1, "An unhandled error occurred in the SupercoreIntercept event handler: " + exc.Message);
                    if (OnError != null) {
                        TspserverErrorEventArgs errArgs = new TspserverErrorEventArgs();
                        { errArgs._ErrorCode = emsg.a(); errArgs._Description = emsg.b(); };
                        OnError(this, errArgs);
                    }
                    ((sbx200s)obj).a(emsg);
                }
            }
        }

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public void FireAccept(string remoteAddress, int remotePort, bool[] accept)
		{
			// With no subscriber, accept[0] is left exactly as the caller passed it, so the
			// caller's default decides the connection.
			if (OnAccept != null)
			{
				TspserverAcceptEventArgs e = new TspserverAcceptEventArgs();
				e.Charset = obj.l();
e._RemoteAddress = remoteAddress;
e._RemotePort = remotePort;
e._Accept = accept[0];

				try
				{
					OnAccept (this, e);
				}
				catch (Exception exc)
				{
					sbx200m emsg = new sbx200m(exc, -1, "An unhandled error occurred in the Accept event handler: " + exc.Message);
					if (OnError != null)
					{
						TspserverErrorEventArgs errArgs = new TspserverErrorEventArgs();
						{ errArgs._ErrorCode = emsg.a(); errArgs._Description = emsg.b(); };
						OnError (this, errArgs);
					}
					((sbx200s)obj).a(emsg);
				}
				// Copied back even when the handler threw, so the caller sees whatever the handler
				// set before failing, or else the value it passed in.
				accept[0] = e._Accept;
			}
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public void FireAuthAttempt(long connectionID, string username, string password, bool[] allow)
		{
			if (OnAuthAttempt != null)
			{
				TspserverAuthAttemptEventArgs e = new TspserverAuthAttemptEventArgs();
				e.Charset = obj.l();
e._ConnectionID = connectionID;
e._Username = username;
e._Password = password;
e._Allow = allow[0];

				try
				{
					OnAuthAttempt (this, e);
				}
				catch (Exception exc)
				{
					sbx200m emsg = new sbx200m(exc, -1, "An unhandled error occurred in the AuthAttempt event handler: " + exc.Message);
					if (OnError != null)
					{
						TspserverErrorEventArgs errArgs = new TspserverErrorEventArgs();
						{ errArgs._ErrorCode = emsg.a(); errArgs._Description = emsg.b(); };
						OnError (this, errArgs);
					}
					((sbx200s)obj).a(emsg);
				}
				// The handler's decision replaces the caller's default. A handler that threw
				// before setting Allow leaves the incoming value in place.
				allow[0] = e._Allow;
			}
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public void FireCertificateValidate(long connectionID, bool[] accept)
		{
			if (OnCertificateValidate != null)
			{
				TspserverCertificateValidateEventArgs e = new TspserverCertificateValidateEventArgs();
				e.Charset = obj.l();
e._ConnectionID = connectionID;
e._Accept = accept[0];

				try
				{
					OnCertificateValidate (this, e);
				}
				catch (Exception exc)
				{
					sbx200m emsg = new sbx200m(exc, -1, "An unhandled error occurred in the CertificateValidate event handler: " + exc.Message);
					if (OnError != null)
					{
						TspserverErrorEventArgs errArgs = new TspserverErrorEventArgs();
						{ errArgs._ErrorCode = emsg.a(); errArgs._Description = emsg.b(); };
						OnError (this, errArgs);
					}
					((sbx200s)obj).a(emsg);
				}
				// With no subscriber, the caller's initial accept value stands unchanged.
				accept[0] = e._Accept;
			}
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public void FireConnect(long connectionID, string remoteAddress, int remotePort)
		{
			if (OnConnect != null)
			{
				TspserverConnectEventArgs e = new TspserverConnectEventArgs();
				e.Charset = obj.l();
e._ConnectionID = connectionID;
e._RemoteAddress = remoteAddress;
e._RemotePort = remotePort;

				try
				{
					OnConnect (this, e);
				}
				catch (Exception exc)
				{
					sbx200m emsg = new sbx200m(exc, -1, "An unhandled error occurred in the Connect event handler: " + exc.Message);
					if (OnError != null)
					{
						TspserverErrorEventArgs errArgs = new TspserverErrorEventArgs();
						{ errArgs._ErrorCode = emsg.a(); errArgs._Description = emsg.b(); };
						OnError (this, errArgs);
					}
					((sbx200s)obj).a(emsg);
				}
			}
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public void FireDisconnect(long connectionID)
		{
			if (OnDisconnect != null)
			{
				TspserverDisconnectEventArgs e = new TspserverDisconnectEventArgs();
				e.Charset = obj.l();
e._ConnectionID = connectionID;

				try
				{
					OnDisconnect (this, e);
				}
				catch (Exception exc)
				{
					sbx200m emsg = new sbx200m(exc, -1, "An unhandled error occurred in the Disconnect event handler: " + exc.Message);
					if (OnError != null)
					{
						TspserverErrorEventArgs errArgs = new TspserverErrorEventArgs();
						{ errArgs._ErrorCode = emsg.a(); errArgs._Description = emsg.b(); };
						OnError (this, errArgs);
					}
					((sbx200s)obj).a(emsg);
				}
			}
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public void FireError(long connectionId, int errorCode, string description)
		{
			if (OnError != null)
			{
				TspserverErrorEventArgs e = new TspserverErrorEventArgs();
				e.Charset = obj.l();
e._ConnectionId = connectionId;
e._ErrorCode = errorCode;
e._Description = description;

				try
				{
					OnError (this, e);
				}
				catch (Exception exc)
				{
					// Unlike the other Fire methods, an OnError failure is not routed back into
					// OnError, since that would call the same failing handler again. It goes
					// straight to the wrapped object.
					sbx200m emsg = new sbx200m(exc, -1, "An unhandled error occurred in the Error event handler: " + exc.Message);
					((sbx200s)obj).a(emsg);
				}
			}
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public void FireExternalSign(string connectionID, string operationId, string hashAlgorithm, string pars, string data, string[] signedData)
		{
			if (OnExternalSign != null)
			{
				TspserverExternalSignEventArgs e = new TspserverExternalSignEventArgs();
				e.Charset = obj.l();
e._ConnectionID = connectionID;
e._OperationId = operationId;
e._HashAlgorithm = hashAlgorithm;
e._Pars = pars;
e._Data = data;
e._SignedData = signedData[0];

				try
				{
					OnExternalSign (this, e);
				}
				catch (Exception exc)
				{
					sbx200m emsg = new sbx200m(exc, -1, "An unhandled error occurred in the ExternalSign event handler: " + exc.Message);
					if (OnError != null)
					{
						TspserverErrorEventArgs errArgs = new TspserverErrorEventArgs();
						{ errArgs._ErrorCode = emsg.a(); errArgs._Description = emsg.b(); };
						OnError (this, errArgs);
					}
					((sbx200s)obj).a(emsg);
				}
				// signedData[0] receives the handler's output. If nothing is subscribed, the
				// caller's initial value is kept.
				signedData[0] = e._SignedData;
			}
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public void FireNotification(string eventID, string eventParam)
		{
			if (OnNotification != null)
			{
				TspserverNotificationEventArgs e = new TspserverNotificationEventArgs();
				e.Charset = obj.l();
e._EventID = eventID;
e._EventParam = eventParam;

				try
				{
					OnNotification (this, e);
				}
				catch (Exception exc)
				{
					sbx200m emsg = new sbx200m(exc, -1, "An unhandled error occurred in the Notification event handler: " + exc.Message);
					if (OnError != null)
					{
						TspserverErrorEventArgs errArgs = new TspserverErrorEventArgs();
						{ errArgs._ErrorCode = emsg.a(); errArgs._Description = emsg.b(); };
						OnError (this, errArgs);
					}
					((sbx200s)obj).a(emsg);
				}
			}
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public void FireTimestampRequest(long connectionId, string hashAlgorithm, byte[] messageImprint, string[] time, bool[] accept)
		{
			if (OnTimestampRequest != null)
			{
				TspserverTimestampRequestEventArgs e = new TspserverTimestampRequestEventArgs();
				e.Charset = obj.l();
e._ConnectionId = connectionId;
e._HashAlgorithm = hashAlgorithm;
e._MessageImprint = messageImprint;
e._Time = time[0];
e._Accept = accept[0];

				try
				{
					OnTimestampRequest (this, e);
				}
				catch (Exception exc)
				{
					sbx200m emsg = new sbx200m(exc, -1, "An unhandled error occurred in the TimestampRequest event handler: " + exc.Message);
					if (OnError != null)
					{
						TspserverErrorEventArgs errArgs = new TspserverErrorEventArgs();
						{ errArgs._ErrorCode = emsg.a(); errArgs._Description = emsg.b(); };
						OnError (this, errArgs);
					}
					((sbx200s)obj).a(emsg);
				}
				// Time and Accept are both written back, so one handler can change the timestamp
				// time and also reject the request.
				time[0] = e._Time;
				accept[0] = e._Accept;
			}
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public void FireTLSEstablished(long connectionID)
		{
			if (OnTLSEstablished != null)
			{
				TspserverTLSEstablishedEventArgs e = new TspserverTLSEstablishedEventArgs();
				e.Charset = obj.l();
e._ConnectionID = connectionID;

				try
				{
					OnTLSEstablished (this, e);
				}
				catch (Exception exc)
				{
					sbx200m emsg = new sbx200m(exc, -1, "An unhandled error occurred in the TLSEstablished event handler: " + exc.Message);
					if (OnError != null)
					{
						TspserverErrorEventArgs errArgs = new TspserverErrorEventArgs();
						{ errArgs._ErrorCode = emsg.a(); errArgs._Description = emsg.b(); };
						OnError (this, errArgs);
					}
					((sbx200s)obj).a(emsg);
				}
			}
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public void FireTLSPSK(long connectionID, string identity, string[] PSK, string[] ciphersuite)
		{
			if (OnTLSPSK != null)
			{
				TspserverTLSPSKEventArgs e = new TspserverTLSPSKEventArgs();
				e.Charset = obj.l();
e._ConnectionID = connectionID;
e._Identity = identity;
e._PSK = PSK[0];
e._Ciphersuite = ciphersuite[0];

				try
				{
					OnTLSPSK (this, e);
				}
				catch (Exception exc)
				{
					sbx200m emsg = new sbx200m(exc, -1, "An unhandled error occurred in the TLSPSK event handler: " + exc.Message);
					if (OnError != null)
					{
						TspserverErrorEventArgs errArgs = new TspserverErrorEventArgs();
						{ errArgs._ErrorCode = emsg.a(); errArgs._Description = emsg.b(); };
						OnError (this, errArgs);
					}
					((sbx200s)obj).a(emsg);
				}
				// The PSK and the ciphersuite chosen by the handler are returned through index 0
				// of their arrays.
				PSK[0] = e._PSK;
				ciphersuite[0] = e._Ciphersuite;
			}
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public void FireTLSShutdown(long connectionID)
		{
			if (OnTLSShutdown != null)
			{
				TspserverTLSShutdownEventArgs e = new TspserverTLSShutdownEventArgs();
				e.Charset = obj.l();
e._ConnectionID = connectionID;

				try
				{
					OnTLSShutdown (this, e);
				}
				catch (Exception exc)
				{
					sbx200m emsg = new sbx200m(exc, -1, "An unhandled error occurred in the TLSShutdown event handler: " + exc.Message);
					if (OnError != null)
					{
						TspserverErrorEventArgs errArgs = new TspserverErrorEventArgs();
						{ errArgs._ErrorCode = emsg.a(); errArgs._Description = emsg.b(); };
						OnError (this, errArgs);
					}
					((sbx200s)obj).a(emsg);
				}
			}
		}


        public string Config(string configurationString)
		{

// This guard runs at the top of every public method. Once it passes, rtk_pass stays true, so the
// call is made at most once per instance unless a constructor already set the flag.
if (!rtk_pass) { sbx200b.a (913, typeof (Tspserver), rtk); rtk_pass = true; }

            // "NodeID" is answered locally and never forwarded to the wrapped object's
            // configuration handler.
            if (configurationString == "NodeID")
            {
                return sbx200c.a();
            }
            
			try
			{
			// Any other string goes to the wrapped object, and its errors surface as
			// ZalreNoTspserverException.
			return obj.bn(configurationString);
			}
			catch (sbx200m exc)
			{
				throw new ZalreNoTspserverException(exc);
			}
		}


		/// <summary>
		/// Drops the client connection.
		///  
		/// 
		/// When a client drops the connection, <see cref="Tspserver.OnDisconnect"/> is fired. If forced is False, the server tries closing the connection gracefully,
		/// otherwise the connection gets dropped instantaneously.
		/// </summary>
		/// <param name="connectionId">Connection ID</param>
		/// <param name="forced">Whether the connection is dropped instantaneously.</param>
		public void DropClient(long connectionId, bool forced)
		{

if (!rtk_pass) { sbx200b.a (913, typeof (Tspserver), rtk); rtk_pass = true; }

			
			try
			{
			
			((sbx200bz)obj).a(connectionId, forced);
			
			}
			catch (sbx200m exc)
			{
				throw new ZalreNoTspserverException(exc);
			}
		}
		/// <summary>
		/// Accesses the raw data of the incoming request from the client.
		///  
		/// 
		/// This method allows accessing the raw HTTP(S) request data received from the client.
		/// </summary>
		/// <param name="connectionId">Connection ID</param>
		public byte[] GetRequestBytes(long connectionId)
		{

if (!rtk_pass) { sbx200b.a (913, typeof (Tspserver), rtk); rtk_pass = true; }

			
			try
			{
			return obj.b(connectionId);
			}
			catch (sbx200m exc)
			{
				throw new ZalreNoTspserverException(exc);
			}
		}
		/// <summary>
		/// Reads the current value of any HTTP header.
		///  
		/// </summary>
		/// <param name="connectionId">Connection ID</param>
		/// <param name="headerName">HTTP header name to query for.</param>
		public string GetRequestHeader(long connectionId, string headerName)
		{

if (!rtk_pass) { sbx200b.a (913, typeof (Tspserver), rtk); rtk_pass = true; }

			
			try
			{
			return obj.c(connectionId, headerName);
			}
			catch (sbx200m exc)
			{
				throw new ZalreNoTspserverException(exc);
			}
		}
		/// <summary>
		/// Returns the current username.
		///  
		/// </summary>
		/// <param name="connectionId">Connection ID</param>
		public string GetRequestUsername(long connectionId)
		{

if (!rtk_pass) { sbx200b.a (913, typeof (Tspserver), rtk); rtk_pass = true; }

			
			try
			{
			return obj.d(connectionId);
			}
			catch (sbx200m exc)
			{
				throw new ZalreNoTspserverException(exc);
			}
		}
		/// <summary>
		/// Lists the currently connected clients.
		///  
		/// 
		/// This method returns a newline-delimited list of currently connected clients.
		/// </summary>
		public string ListClients()
		{

if (!rtk_pass) { sbx200b.a (913, typeof (Tspserver), rtk); rtk_pass = true; }

			
			try
			{
			return obj.bj();
			}
			catch (sbx200m exc)
			{
				throw new ZalreNoTspserverException(exc);
			}
		}
		/// <summary>
		/// Copies the client certificate to the PinnedClient property.
		///  
		///  After copying the client certificate, the certificate chain is also copied to the PinnedClientChain property.
		/// </summary>
		/// <param name="connectionId">Connection ID</param>
		public void PinClient(long connectionId)
		{

if (!rtk_pass) { sbx200b.a (913, typeof (Tspserver), rtk); rtk_pass = true; }

			
			try
			{
			
			((sbx200bz)obj).e(connectionId);
			
			}
			catch (sbx200m exc)
			{
				throw new ZalreNoTspserverException(exc);
			}
		}
		/// <summary>
		/// Fallback request processing function.
		/// </summary>
		/// <param name="requestBytes">The raw timestamp request.</param>
		/// <param name="timeTokenOnly">Whether only the time token is returned.</param>
		public byte[] ProcessGenericRequest(byte[] requestBytes, bool timeTokenOnly)
		{

if (!rtk_pass) { sbx200b.a (913, typeof (Tspserver), rtk); rtk_pass = true; }

			
			try
			{
			// Processes raw request bytes that did not arrive through a connection. timeTokenOnly
			// asks for only the time token in the result.
			return obj.a(requestBytes, timeTokenOnly);
			}
			catch (sbx200m exc)
			{
				throw new ZalreNoTspserverException(exc);
			}
		}
		/// <summary>
		/// Opens a listening socket.
		///  
		///           The method begins listening for incoming TLS or HTTP connections depending on the UseTLS property value.
		/// </summary>
		public void Start()
		{

if (!rtk_pass) { sbx200b.a (913, typeof (Tspserver), rtk); rtk_pass = true; }

			
			try
			{
			
			// Whether the server listens for TLS or plain HTTP depends on UseTLS at the moment
			// Start is called.
			obj.j();
			
			}
			catch (sbx200m exc)
			{
				throw new ZalreNoTspserverException(exc);
			}
		}
		/// <summary>
		/// Stops the server.
		///  
		/// Call this method to stop the server.
		/// </summary>
		public void Stop()
		{

if (!rtk_pass) { sbx200b.a (913, typeof (Tspserver), rtk); rtk_pass = true; }

			
			try
			{
			
			obj.k();
			
			}
			catch (sbx200m exc)
			{
				throw new ZalreNoTspserverException(exc);
			}
		}
#endregion

#region Runtime License
		/// <summary>
		/// Runtime license key (derived automatically from the development license).
		///  
		/// 
		/// Setting the value "-" clears the key.
		/// </summary>
		[ 
		Category("TSPServer"),
		Description("Runtime license key (derived automatically from the development license)."),
		Browsable(false),
		DefaultValue(""),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
		]
		public string RuntimeLicense
		{
			get 
			{
                // A key that was set earlier is returned as is. An empty key falls through and a
                // new one is requested.
                if ((rtk != null) && (rtk.Length > 0)) { return rtk; }
                // Any failure while getting the key is swallowed, so this getter never throws and
                // rtk simply stays unset.
                try { int i0 = 0; rtk = sbx200b.a(913, typeof(nsoftware.ZalreNo.Tspserver), ref i0); } catch (Exception ) { }
				if ((!String.IsNullOrEmpty(rtk))) { sbx200e.a(rtk); }
				// Callers get "" instead of null when no key could be obtained.
				if (rtk != null) return rtk; else return "";
			}
			
			set
			{
				// "-" is the only way to clear the key. It also resets the registered key to an
				// empty string.
				if (value == @"-") { rtk = null; sbx200e.a(@""); return; }
				// Null or empty values are ignored, so they never replace a stored key.
				if ((value != null) && (value.Length > 0)) { rtk = value; sbx200e.a(rtk); }
			}
		}
#endregion

#region IDisposable Implementation
		/// <summary>
		/// Dispose implementation.
		///  
		/// Frees the resources associated with the specified object.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			// Only the explicit Dispose path releases anything. The finalizer path does nothing,
			// since only managed objects are held.
			if (disposing)
			  MyDispose();
		}

		/// <summary>
		/// Explicit dispose method.
		///  
		/// Frees the resources associated with the specified object.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			// No finalizer work is left once Dispose has run.
			GC.SuppressFinalize(this);
		}
#endregion

		/// <summary>
		/// This event reports an incoming connection.
		///  
		/// 
		///              The RemoteAddress parameter holds the remote address. If the application
		/// wishes to reject the connection, it should set Accept to false.
		/// </summary>
		public delegate void OnAcceptHandler(object sender, TspserverAcceptEventArgs e);

		/// <summary>
		/// This event is fired when a connected client makes an authentication attempt.
		///  
		/// </summary>
		public delegate void OnAuthAttemptHandler(object sender, TspserverAuthAttemptEventArgs e);

		/// <summary>
		/// This event is fired when a client certificate needs to be validated.
		///  
		///              If the application finds the certificate acceptable, it may set Accept to true.
		/// </summary>
		public delegate void OnCertificateValidateHandler(object sender, TspserverCertificateValidateEventArgs e);

		/// <summary>
		/// This event reports an accepted connection.
		///  
		///              All the events related to the same client carry the same ConnectionID value, so connection and authentication can be easily traced.
		/// </summary>
		public delegate void OnConnectHandler(object sender, TspserverConnectEventArgs e);

		/// <summary>
		/// This event fires to report a disconnected client.
		///  
		/// 
		///              The ConnectionID parameter specifies the client's connection ID.
		/// </summary>
		public delegate void OnDisconnectHandler(object sender, TspserverDisconnectEventArgs e);

		/// <summary>
		/// This event is fired in case of syntax, protocol, authorization and other errors.
		///  
		/// 
		///              Exceptions thrown by an OnError handler are not passed back to the caller of the event.
		/// </summary>
		public delegate void OnErrorHandler(object sender, TspserverErrorEventArgs e);

		/// <summary>
		/// Handles remote or external signing initiated by the server protocol.
		///  
		/// </summary>
		public delegate void OnExternalSignHandler(object sender, TspserverExternalSignEventArgs e);

		/// <summary>
		/// This event notifies the application about an underlying control flow event.
		///  
		/// </summary>
		public delegate void OnNotificationHandler(object sender, TspserverNotificationEventArgs e);

		/// <summary>
		/// Allows to work with the underlying component.
		/// </summary>
		public delegate void OnSupercoreInterceptHandler(object sender, TspserverSupercoreInterceptEventArgs e);

		/// <summary>
		/// This event reports the setup of a TLS session.
		///  
		///Fires when the TLS connection is established.
		/// </summary>
		public delegate void OnTLSEstablishedHandler(object sender, TspserverTLSEstablishedEventArgs e);

		/// <summary>
		/// Requests a pre-shared key for TLS-PSK.
		///  
		/// 
		///Fired when a PSK for TLS negotiation is needed.
		/// </summary>
		public delegate void OnTLSPSKHandler(object sender, TspserverTLSPSKEventArgs e);

		/// <summary>
		/// Reports closure of a TLS session.
		///  
		/// 
		///Fired when the TLS layer regularly shuts down.
		/// </summary>
		public delegate void OnTLSShutdownHandler(object sender, TspserverTLSShutdownEventArgs e);

		/// <summary>
		/// Reports an incoming timestamp request.
		///  
		/// 
		///              The application may set the timestamp time or reject the request.
		/// </summary>
		public delegate void OnTimestampRequestHandler(object sender, TspserverTimestampRequestEventArgs e);

	}


	/// <summary>
	/// Parameters of the Accept event.
	///</summary>
	public class TspserverAcceptEventArgs : EventArgs
	{
        /// <summary>
        /// Filled from the component's charset each time an event fires.
        /// </summary>
        public string Charset;
		/// <summary>
		/// The internal constructor means only this assembly creates these args. Handlers only read
		/// them, apart from their settable outputs.
		/// </summary>
		internal TspserverAcceptEventArgs() {}


		/// <summary>
		/// IP address of the incoming connection.
		///  
		/// </summary>
		public string RemoteAddress
		{
			get
			{
				return _RemoteAddress;
			}
		}
		internal string _RemoteAddress;

		/// <summary>
		/// The port the incoming connection originates from.
		///  
		/// 
		/// </summary>
		public int RemotePort
		{
			get
			{
				return _RemotePort;
			}
		}
		internal int _RemotePort;

		/// <summary>
		/// If set to false, will cause the pending connection to drop.
		///  
		/// </summary>
		public bool Accept
		{
			get
			{
				return _Accept;
			}
			set
			{
				_Accept = value;
			}
		}
		internal bool _Accept;

	}
	
	/// <summary>
	/// Parameters of the AuthAttempt event.
	///</summary>
	public class TspserverAuthAttemptEventArgs : EventArgs
	{
        public string Charset;
		internal TspserverAuthAttemptEventArgs() {}


		/// <summary>
		/// Connection ID
		///  
		/// 
		/// Connection ID is a numeric handle unique to this connection. The application can use this connection ID to identify the client in some methods.
		/// </summary>
		public long ConnectionID
		{
			get
			{
				return _ConnectionID;
			}
		}
		internal long _ConnectionID;

		/// <summary>
		/// The client-supplied username.
		///  
		/// 
		/// </summary>
		public string Username
		{
			get
			{
				return _Username;
			}
		}
		internal string _Username;

		/// <summary>
		/// The client-supplied password.
		///  
		/// </summary>
		public string Password
		{
			get
			{
				return _Password;
			}
		}
		internal string _Password;

		/// <summary>
		/// Specifies whether the client is allowed access.
		///  
		/// 
		/// The application can inspect the credentials and decide whether the client is authorized, then set this parameter to true or false accordingly.
		/// </summary>
		public bool Allow
		{
			get
			{
				return _Allow;
			}
			set
			{
				_Allow = value;
			}
		}
		internal bool _Allow;

	}
	
	/// <summary>
	/// Parameters of the CertificateValidate event.
	///</summary>
	public class TspserverCertificateValidateEventArgs : EventArgs
	{
        public string Charset;
		internal TspserverCertificateValidateEventArgs() {}


		/// <summary>
		/// Connection ID
		///  
		/// 
		/// Connection ID is a numeric handle unique to this connection. The application can use this connection ID to identify the client in some methods.
		/// </summary>
		public long ConnectionID
		{
			get
			{
				return _ConnectionID;
			}
		}
		internal long _ConnectionID;

		/// <summary>
		/// Whether the certificate is acceptable
		///  
		/// </summary>
		public bool Accept
		{
			get
			{
				return _Accept;
			}
			set
			{
				_Accept = value;
			}
		}
		internal bool _Accept;

	}
	
	/// <summary>
	/// Parameters of the Connect event.
	///</summary>
	public class TspserverConnectEventArgs : EventArgs
	{
        public string Charset;
		internal TspserverConnectEventArgs() {}


		/// <summary>
		/// Connection ID
		///  
		/// 
		/// Connection ID is a numeric handle unique to this connection. The application can use this connection ID to identify the client in some methods.
		/// </summary>
		public long ConnectionID
		{
			get
			{
				return _ConnectionID;
			}
		}
		internal long _ConnectionID;

		/// <summary>
		/// IP address of the connected client.
		///  
		/// 
		/// </summary>
		public string RemoteAddress
		{
			get
			{
				return _RemoteAddress;
			}
		}
		internal string _RemoteAddress;

		/// <summary>
		/// The port of the connected client.
		///  
		/// </summary>
		public int RemotePort
		{
			get
			{
				return _RemotePort;
			}
		}
		internal int _RemotePort;

	}
	
	/// <summary>
	/// Parameters of the Disconnect event.
	///</summary>
	public class TspserverDisconnectEventArgs : EventArgs
	{
        public string Charset;
		internal TspserverDisconnectEventArgs() {}


		/// <summary>
		/// Connection ID
		///  
		/// 
		/// Connection ID is a numeric handle unique to this connection. The application can use this connection ID to identify the client in some methods.
		/// </summary>
		public long ConnectionID
		{
			get
			{
				return _ConnectionID;
			}
		}
		internal long _ConnectionID;

	}

	/// <summary>
	/// Parameters of the Error event.
	///</summary>
	public class TspserverErrorEventArgs : EventArgs
	{
        public string Charset;
		internal TspserverErrorEventArgs() {}


		/// <summary>
		/// Connection ID
		///  
		/// 
		/// Connection ID is a numeric handle unique to this connection. The application can use this connection ID to identify the client in some methods.
		/// </summary>
		public long ConnectionId
		{
			get
			{
				return _ConnectionId;
			}
		}
		internal long _ConnectionId;

		/// <summary>
		/// Provides the error code for error conditions that happen while the component is running.
		///  
		/// </summary>
		public int ErrorCode
		{
			get
			{
				return _ErrorCode;
			}
		}
		internal int _ErrorCode;

		/// <summary>
		/// A human-readable explanation of the error or event described in the event's ErrorCode parameter.
		///  
		/// 
		/// </summary>
		public string Description
		{
			get
			{
				return _Description;
			}
		}
		internal string _Description;

	}
	
	/// <summary>
	/// Parameters of the ExternalSign event.
	///</summary>
	public class TspserverExternalSignEventArgs : EventArgs
	{
        public string Charset;
		internal TspserverExternalSignEventArgs() {}


		/// <summary>
		/// Connection ID
		///  
		/// 
		/// Connection ID is a handle unique to this connection.
		/// </summary>
		public string ConnectionID
		{
			get
			{
				return _ConnectionID;
			}
		}
		internal string _ConnectionID;

		/// <summary>
		/// The operation type associated with the event.
		///  
		/// 
		/// </summary>
		public string OperationId
		{
			get
			{
				return _OperationId;
			}
		}
		internal string _OperationId;

		/// <summary>
		/// The hash algorithm associated with the data being signed.
		///  
		/// </summary>
		public string HashAlgorithm
		{
			get
			{
				return _HashAlgorithm;
			}
		}
		internal string _HashAlgorithm;

		/// <summary>
		/// Additional parameters that are used in the cryptographic operation.
		///  
		/// 
		/// </summary>
		public string Pars
		{
			get
			{
				return _Pars;
			}
		}
		internal string _Pars;

		/// <summary>
		/// The data to be signed externally.
		///  
		/// </summary>
		public string Data
		{
			get
			{
				return _Data;
			}
		}
		internal string _Data;

		/// <summary>
		/// The signed data.
		///  
		/// 
		/// This parameter returns the signed data back to the component.
		/// </summary>
		public string SignedData
		{
			get
			{
				return _SignedData;
			}
			set
			{
				_SignedData = value;
			}
		}
		internal string _SignedData;

	}
	
	/// <summary>
	/// Parameters of the Notification event.
	///</summary>
	public class TspserverNotificationEventArgs : EventArgs
	{
        public string Charset;
		internal TspserverNotificationEventArgs() {}


		/// <summary>
		/// The event ID.
		///  
		/// </summary>
		public string EventID
		{
			get
			{
				return _EventID;
			}
		}
		internal string _EventID;

		/// <summary>
		/// Additional information about the event.
		///  
		/// 
		/// </summary>
		public string EventParam
		{
			get
			{
				return _EventParam;
			}
		}
		internal string _EventParam;

	}
	
	/// <summary>
	/// Parameters of the TimestampRequest event.
	///</summary>
	public class TspserverTimestampRequestEventArgs : EventArgs
	{
        public string Charset;
		internal TspserverTimestampRequestEventArgs() {}


		/// <summary>
		/// Connection ID
		///  
		/// 
		/// Connection ID is a numeric handle unique to this connection. The application can use this connection ID to identify the client in some methods.
		/// </summary>
		public long ConnectionId
		{
			get
			{
				return _ConnectionId;
			}
		}
		internal long _ConnectionId;

		/// <summary>
		/// Message imprint hash algorithm ID.
		///  
		/// </summary>
		public string HashAlgorithm
		{
			get
			{
				return _HashAlgorithm;
			}
		}
		internal string _HashAlgorithm;

		/// <summary>
		/// Message hash.
		///  
		/// </summary>
		public byte[] MessageImprint
		{
			get
			{
				return _MessageImprint;
			}
		}
		internal byte[] _MessageImprint;

		/// <summary>
		/// The time in UTC.
		///  
		/// </summary>
		public string Time
		{
			get
			{
				return _Time;
			}
			set
			{
				_Time = value;
			}
		}
		internal string _Time;

		/// <summary>
		/// If set to false, will cause the timestamp request to be rejected.
		///  
		/// </summary>
		public bool Accept
		{
			get
			{
				return _Accept;
			}
			set
			{
				_Accept = value;
			}
		}
		internal bool _Accept;

	}
	
	/// <summary>
	/// Parameters of the TLSEstablished event.
	///</summary>
	public class TspserverTLSEstablishedEventArgs : EventArgs
	{
        public string Charset;
		internal TspserverTLSEstablishedEventArgs() {}


		/// <summary>
		/// Connection ID
		///  
		/// 
		/// Connection ID is a numeric handle unique to this connection. The application can use this connection ID to identify the client in some methods.
		/// </summary>
		public long ConnectionID
		{
			get
			{
				return _ConnectionID;
			}
		}
		internal long _ConnectionID;

	}
	
	/// <summary>
	/// Parameters of the TLSPSK event.
	///</summary>
	public class TspserverTLSPSKEventArgs : EventArgs
	{
        public string Charset;
		internal TspserverTLSPSKEventArgs() {}


		/// <summary>
		/// Connection ID
		///  
		/// 
		/// Connection ID is a numeric handle unique to this connection. The application can use this connection ID to identify the client in some methods.
		/// </summary>
		public long ConnectionID
		{
			get
			{
				return _ConnectionID;
			}
		}
		internal long _ConnectionID;

		/// <summary>
		/// Client's identity.
		///  
		/// 
		///                During the connection to a TLS-PSK enabled server, the client supplies its identity. Tspserver makes this identity available to the
		/// application via this parameter.
		/// </summary>
		public string Identity
		{
			get
			{
				return _Identity;
			}
		}
		internal string _Identity;

		/// <summary>
		/// Pre-shared key, by client's identity.
		///  
		/// 
		/// This parameter must be assigned a PSK value based on the associated client's identity.
		/// </summary>
		public string PSK
		{
			get
			{
				return _PSK;
			}
			set
			{
				_PSK = value;
			}
		}
		internal string _PSK;

		/// <summary>
		/// The key-associated preferred ciphersuite.
		///  
		/// </summary>
		public string Ciphersuite
		{
			get
			{
				return _Ciphersuite;
			}
			set
			{
				_Ciphersuite = value;
			}
		}
		internal string _Ciphersuite;

	}
	
	/// <summary>
	/// Parameters of the TLSShutdown event.
	///</summary>
	public class TspserverTLSShutdownEventArgs : EventArgs
	{
        public string Charset;
		internal TspserverTLSShutdownEventArgs() {}


		/// <summary>
		/// Connection ID
		///  
		/// 
		/// Connection ID is a numeric handle unique to this connection. The application can use this connection ID to identify the client in some methods.
		/// </summary>
		public long ConnectionID
		{
			get
			{
				return _ConnectionID;
			}
		}
		internal long _ConnectionID;

	}
	
	/// <summary>
	/// Parameters of the SupercoreIntercept event.
	///</summary>
	public class TspserverSupercoreInterceptEventArgs : EventArgs
	{
        public string Charset;
        internal TspserverSupercoreInterceptEventArgs() { }



        public int opId
        {

            get
            {
                return _opId;
            }

        }
        /// <summary>
        /// Defaults stay in place unless FireSupercoreIntercept sets them.
        /// </summary>
        internal int _opId = 0;



        public string id
        {

            get
            {
                return _id;
            }

        }
        internal string _id = null;

        public object obj
        {

            get
            {
                return _obj;
            }

        }
        internal object _obj = null;

}
	
}

#pragma warning restore 0219, 1591, 618
