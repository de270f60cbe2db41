/*
 * Presents a SAML service provider server as a component that wraps one sbx200eq instance held in
 * obj: each property reads or writes one setting on it and turns sbx200m failures into ZalreNo
 * exceptions. The constructor applies initial values for most settings, then settles the rtk key
 * and the rtk_pass flag. LoadIDPMetadata, the SaveMetadata methods, Start, Stop and Config each
 * run a one-time gate on rtk_pass before delegating, so a key set through RuntimeLicense before
 * the first such call is the one passed on. The Fire methods turn callbacks into events, return
 * out-values through one-element arrays, and route handler exceptions to OnError and to the
 * wrapped object.
 */
using System;
using System.ComponentModel;

namespace nsoftware.ZalreNo {
    /// <summary>The SAMLSPServer class provides a minimalistic SP server API</summary>
    public class Samlspserver : IDisposable, sbx200ep, sbx200o {
        /// <summary>Allows to work with underlying SBB component.</summary>
        public delegate void OnSupercoreInterceptHandler(object sender, SamlspserverSupercoreInterceptEventArgs e);
        /// <summary>Reports an incoming connection.</summary>
        public delegate void OnAcceptHandler(object sender, SamlspserverAcceptEventArgs e);
        /// <summary>Reports an accepted connection.</summary>
        public delegate void OnConnectHandler(object sender, SamlspserverConnectEventArgs e);
        /// <summary>Fires to report a disconnected client.</summary>
        public delegate void OnDisconnectHandler(object sender, SamlspserverDisconnectEventArgs e);
        /// <summary>Information about errors during data delivery.</summary>
        public delegate void OnErrorHandler(object sender, SamlspserverErrorEventArgs e);
        /// <summary>Handles remote or external signing initiated by the server protocol.</summary>
        public delegate void OnExternalSignHandler(object sender, SamlspserverExternalSignEventArgs e);
        /// <summary>This event notifies the application about an underlying control flow event.</summary>
        public delegate void OnNotificationHandler(object sender, SamlspserverNotificationEventArgs e);
        /// <summary>This event is fired when the SP server has closed a session.</summary>
        public delegate void OnSessionClosedHandler(object sender, SamlspserverSessionClosedEventArgs e);
        /// <summary>This event is fired when a new session has been established.</summary>
        public delegate void OnSessionEstablishedHandler(object sender, SamlspserverSessionEstablishedEventArgs e);

    /// <summary>
    /// Each event below is raised only from its matching Fire method further down. OnError is also
    /// raised from the catch block of every Fire method other than FireError when a handler throws.
    /// </summary>
    [Description("Allows to work with underlying SBB component.")]
    public event OnSupercoreInterceptHandler OnSupercoreIntercept;
    [Description("Reports an incoming connection.")]
    public event OnAcceptHandler OnAccept;
    [Description("Reports an accepted connection.")]
    public event OnConnectHandler OnConnect;
    [Description("Fires to report a disconnected client.")]
    public event OnDisconnectHandler OnDisconnect;
    [Description("Information about errors during data delivery.")]
    public event OnErrorHandler OnError;
    [Description("Handles remote or external signing initiated by the server protocol.")]
    public event OnExternalSignHandler OnExternalSign;
    [Description("This event notifies the application about an underlying control flow event.")]
    public event OnNotificationHandler OnNotification;
    [Description("This event is fired when the SP server has closed a session.")]
    public event OnSessionClosedHandler OnSessionClosed;
    [Description("This event is fired when a new session has been established.")]
    public event OnSessionEstablishedHandler OnSessionEstablished;
        /// <summary>Gets or sets an object that can be used to synchronize access to
        /// this component.</summary>
        [Browsable(false)]
        [Description("Gets or sets an object that can be used to synchronize access to this component.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object SyncRoot {
            // Neither accessor of SyncRoot has a try block, so an sbx200m from the wrapped
            // instance reaches the caller as is, not as a ZalreNo exception.
            get {
                    return obj.du();
            }
            // The setter works through the sbx200s view of the wrapped instance rather than
            // sbx200eq directly, so obj must support that cast or an InvalidCastException results.
            set {
                    ((sbx200s)obj).h(value);
            }
        }
    /// <summary>The server's TLS certificates.</summary>
    /// <remarks>
    /// <para>This property specifies a list of keypair certificates the server will use for authentication to clients.</para>
    /// </remarks>
    [Browsable(false)]
    [Category("SAMLSPServer")]
    [Description("The server's TLS certificates.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public CertificateList ServerCertificates {
      // Each read builds a new CertificateList around what the wrapped instance returns, so two
      // reads give two distinct wrapper objects. A null result stays null.
      get {
        try {
          sbx200t val = obj.n();
          return val != null ? new CertificateList(val, false, 0) : null;
        }
        catch (sbx200m ex) {
          // This property and SigningChain wrap failures in ZalreNoException, while most other
          // settings use ZalreNoSamlspserverException, so code catching errors from this class has
          // to allow for both types.
          throw new ZalreNoException(ex);
        }
      }
      set {
        try {
          // Null is passed through to clear the list. Otherwise the object underneath the wrapper
          // is handed over, not the wrapper itself.
          obj.a(value != null ? (sbx200t) value.GetUnderlyingObject() : (sbx200t) null);
        }
        catch (sbx200m ex) {
          throw new ZalreNoException(ex);
        }
      }
    }

    /// <summary>Name identifier of the issuer of the SP's requests.</summary>
    [Browsable(true)]
    [Category("SAMLSPServer")]
    [DefaultValue("")]
    [Description("Name identifier of the issuer of the SP's requests.")]
    public string Issuer {
      get {
        try {
          // The constructor sets this to an empty string through the same j call the setter uses.
          return obj.ab();
        }
        catch (sbx200m ex) {
          throw new ZalreNoSamlspserverException(ex);
        }
      }
      set {
        try {
          obj.j(value);
        }
        catch (sbx200m ex) {
          throw new ZalreNoSamlspserverException(ex);
        }
      }
    }

    /// <summary>The certificate for signing the SP requests.</summary>
    /// <remarks>
    /// <para>Use this property to specify the certificate to be used to sign the SP server's requests to the IdP. 
    /// </para>
    /// </remarks>
    [Browsable(false)]
    [Category("SAMLSPServer")]
    [Description("The certificate for signing the SP requests.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Certificate SigningCertificate {
      get {
        try {
          sbx200v ret89 = obj.p();
          // A new Certificate wrapper is made on every read, or null is returned when none is set.
          // ShouldSerializeSigningCertificate relies on that null.
          return ret89 != null ? new Certificate(ret89) : null;
        }
        catch (sbx200m ex) {
          throw new ZalreNoSamlspserverException(ex);
        }
      }
      set {
        try {
          // The cast on null selects the overload taking sbx200v, which is distinct from the a
          // overloads taking a string, int, bool or sbx200t used by other settings. The argument
          // type alone decides which setting is written.
          obj.a(value != null ? value.Unwrap() : (sbx200v) null);
        }
        catch (sbx200m ex) {
          throw new ZalreNoSamlspserverException(ex);
        }
      }
    }
    /// <summary>
    /// Under the ShouldSerialize naming convention of the component designer, this returns true
    /// only while a certificate is set, so an unset property is left out of generated code.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    private bool ShouldSerializeSigningCertificate()
    {
      return (this.SigningCertificate != null);
    }

    /// <summary>The signing certificate chain.</summary>
    [Browsable(false)]
    [Category("SAMLSPServer")]
    [Description("The signing certificate chain.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public CertificateList SigningChain {
      get {
        try {
          sbx200t val = obj.o();
          // Read the same way as ServerCertificates, but through a different call on the wrapped
          // instance, so the two lists are kept apart.
          return val != null ? new CertificateList(val, false, 0) : null;
        }
        catch (sbx200m ex) {
          throw new ZalreNoException(ex);
        }
      }
      set {
        try {
          // Null clears the chain. Errors surface as ZalreNoException, matching
          // ServerCertificates.
          obj.b(value != null ? (sbx200t) value.GetUnderlyingObject() : (sbx200t) null);
        }
        catch (sbx200m ex) {
          throw new ZalreNoException(ex);
        }
      }
    }



    /// <summary>Tells whether the server is active and ready to process requests.</summary>
    [Browsable(false)]
    [Category("SAMLSPServer")]
    [DefaultValue(false)]
    [Description("Tells whether the server is active and ready to process requests.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [ReadOnly(true)]
    public bool Active {
      // Active has no setter, so callers change the server's state with Start and Stop rather than
      // by assignment.
      get {
        try {
          return obj.c();
        }
        catch (sbx200m ex) {
          throw new ZalreNoSamlspserverException(ex);
        }
      }
    }

    /// <summary>The location of the artifact resolution service.</summary>
    /// <remarks>
    /// <para>Use this property to specify the SP server's artifact resolution location (URL).</para>
    /// </remarks>
    [Browsable(true)]
    [Category("SAMLSPServer")]
    [DefaultValue("/sp/ArtifactResolutionService")]
    [Description("The location of the artifact resolution service.")]
    public string ArtifactResolutionService {
      get {
        try {
          // The constructor seeds this with the same path as its DefaultValue attribute, through
          // the h(string) overload the setter uses.
          return obj.x();
        }
        catch (sbx200m ex) {
          throw new ZalreNoSamlspserverException(ex);
        }
      }
      set {
        try {
          obj.h(value);
        }
        catch (sbx200m ex) {
          throw new ZalreNoSamlspserverException(ex);
        }
      }
    }


    /// <summary>The location of the Assertion Consumer Service.</summary>
    /// <remarks>
    /// <para>Use this property to specify the SP server's Assertion Consumer Service location (URL).</para>
    /// </remarks>
    [Browsable(true)]
    [Category("SAMLSPServer")]
    [DefaultValue("/sp/AssertionConsumerService")]
    [Description("The location of the Assertion Consumer Service.")]
    public string AssertionConsumerService {
      get {
        try {
          // Seeded by the constructor through f(string), to the same path as the DefaultValue
          // attribute.
          return obj.v();
        }
        catch (sbx200m ex) {
          throw new ZalreNoSamlspserverException(ex);
        }
      }
      set {
        try {
          obj.f(value);
        }
        catch (sbx200m ex) {
          throw new ZalreNoSamlspserverException(ex);
        }
      }
    }


    /// <summary>Bindings supported by the Assertion Consumer Service.</summary>
    [Browsable(true)]
    [Category("SAMLSPServer")]
    [DefaultValue("+Artifact,+POST,+Redirect")]
    [Description("Bindings supported by the Assertion Consumer Service.")]
    public string AssertionConsumerServiceBindings {
      get {
        try {
          // The bindings travel as one unparsed string in this class. The default names three
          // entries, each prefixed with a plus sign and separated by commas.
          return obj.at();
        }
        catch (sbx200m ex) {
          throw new ZalreNoSamlspserverException(ex);
        }
      }
      set {
        try {
          obj.m(value);
        }
        catch (sbx200m ex) {
          throw new ZalreNoSamlspserverException(ex);
        }
      }
    }

    /// <summary>Base directory on the server.</summary>
    [Browsable(true)]
    [Category("SAMLSPServer")]
    [DefaultValue("")]
    [Description("Base directory on the server.")]
    public string BaseDir {
      get {
        try {
          // Seeded to an empty string by the constructor's a("") call, whose string literal
          // selects the string overload.
          return obj.d();
        }
        catch (sbx200m ex) {
          throw new ZalreNoSamlspserverException(ex);
        }
      }
      set {
        try {
          obj.a(value);
        }
        catch (sbx200m ex) {
          throw new ZalreNoSamlspserverException(ex);
        }
      }
    }

    /// <summary>Indicates the endpoint where the error originates from.</summary>
    [Browsable(false)]
    [Category("SAMLSPServer")]
    [DefaultValue(SamlspserverErrorOrigins.eoLocal)]
    [Description("Indicates the endpoint where the error originates from.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public SamlspserverErrorOrigins ErrorOrigin {
      get {
        try {
          // The int from the wrapped instance is cast straight to the enum with no range check, so
          // an undefined number still comes back as an enum value rather than an exception. The
          // constructor does not set this property.
          return (SamlspserverErrorOrigins) obj.au();
        }
        catch (sbx200m ex) {
          throw new ZalreNoSamlspserverException(ex);
        }
      }
      set {
        try {
          obj.d((int) value);
        }
        catch (sbx200m ex) {
          throw new ZalreNoSamlspserverException(ex);
        }
      }
    }

    /// <summary>The severity of the error that happened.</summary>
    [Browsable(false)]
    [Category("SAMLSPServer")]
    [DefaultValue(SamlspserverErrorSeverities.esWarning)]
    [Description("The severity of the error that happened.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public SamlspserverErrorSeverities ErrorSeverity {
      get {
        try {
          // Cast the same unchecked way as ErrorOrigin. The setter sends the enum's underlying int
          // back through the f(int) overload, distinct from f(string) used by
          // AssertionConsumerService.
          return (SamlspserverErrorSeverities) obj.av();
        }
        catch (sbx200m ex) {
          throw new ZalreNoSamlspserverException(ex);
        }
      }
      set {
        try {
          obj.f((int) value);
        }
        catch (sbx200m ex) {
          throw new ZalreNoSamlspserverException(ex);
        }
      }
    }
    /// <summary>Specifies the host address of the SP server.</summary>
    [Browsable(true)]
    [Category("SAMLSPServer")]
    [DefaultValue("")]
    [Description("Specifies the host address of the SP server.")]
    public string Host {
      get {
        try {
          // Seeded to an empty string by the constructor through b(string).
          return obj.e();
        }
        catch (sbx200m ex) {
          throw new ZalreNoSamlspserverException(ex);
        }
      }
      set {
        try {
          obj.b(value);
        }
        catch (sbx200m ex) {
          throw new ZalreNoSamlspserverException(ex);
        }
      }
    }

    /// <summary>Specifies the location of the logout page.</summary>
    [Browsable(true)]
    [Category("SAMLSPServer")]
    [DefaultValue("/sp/logout")]
    [Description("Specifies the location of the logout page.")]
    public string LogoutPage {
      get {
        try {
          // Seeded by the constructor through i(string) to the same path as the DefaultValue
          // attribute.
          return obj.aa();
        }
        catch (sbx200m ex) {
          throw new ZalreNoSamlspserverException(ex);
        }
      }
      set {
        try {
          obj.i(value);
        }
        catch (sbx200m ex) {
          throw new ZalreNoSamlspserverException(ex);
        }
      }
    }

    /// <summary>The SP's metadata location.</summary>
    /// <remarks>
    /// <para>Use this property to specify the SP server's metadata location.</para>
    /// </remarks>
    [Browsable(true)]
    [Category("SAMLSPServer")]
    [DefaultValue("/sp/metadata")]
    [Description("The SP's metadata location.")]
    public string MetadataURL {
      get {
        try {
          // Seeded by the constructor through e(string). The bool overload of e belongs to
          // SignArtifactResolveRequests instead.
          return obj.s();
        }
        catch (sbx200m ex) {
          throw new ZalreNoSamlspserverException(ex);
        }
      }
      set {
        try {
          obj.e(value);
        }
        catch (sbx200m ex) {
          throw new ZalreNoSamlspserverException(ex);
        }
      }
    }

    /// <summary>Specifies the listening port number.</summary>
    /// <remarks>
    /// <para>Use this property to specify the port your server will listen for service access.</para>
    /// </remarks>
    [Browsable(true)]
    [Category("SAMLSPServer")]
    [DefaultValue(80)]
    [Description("Specifies the listening port number.")]
    public int Port {
      get {
        try {
          // No range check is made in this class. The constructor sets 80 through the a(int)
          // overload, matching the DefaultValue attribute.
          return obj.m();
        }
        catch (sbx200m ex) {
          throw new ZalreNoSamlspserverException(ex);
        }
      }
      set {
        try {
          obj.a(value);
        }
        catch (sbx200m ex) {
          throw new ZalreNoSamlspserverException(ex);
        }
      }
    }

    /// <summary>Specifies the preferred IdP to SP binding.</summary>
    [Browsable(true)]
    [Category("SAMLSPServer")]
    [DefaultValue(SamlspserverPreferredIDPToSPBindings.csbtPOST)]
    [Description("Specifies the preferred IdP to SP binding.")]
    public SamlspserverPreferredIDPToSPBindings PreferredIDPToSPBinding {
      get {
        try {
          // The constructor sets this through the same c(int) overload with the int 4, so it does
          // not rely on the enum's default.
          return (SamlspserverPreferredIDPToSPBindings) obj.aq();
        }
        catch (sbx200m ex) {
          throw new ZalreNoSamlspserverException(ex);
        }
      }
      set {
        try {
          obj.c((int) value);
        }
        catch (sbx200m ex) {
          throw new ZalreNoSamlspserverException(ex);
        }
      }
    }

    /// <summary>Specifies the list of protected resources.</summary>
    [Browsable(true)]
    [Category("SAMLSPServer")]
    [DefaultValue("")]
    [Description("Specifies the list of protected resources.")]
    public string ProtectedResources {
      get {
        try {
          // Passed as a single string with no parsing in this class. It starts empty via the
          // constructor's d(string) call.
          return obj.i();
        }
        catch (sbx200m ex) {
          throw new ZalreNoSamlspserverException(ex);
        }
      }
      set {
        try {
          obj.d(value);
        }
        catch (sbx200m ex) {
          throw new ZalreNoSamlspserverException(ex);
        }
      }
    }

    /// <summary>Specifies the location to redirect the user on logout.</summary>
    /// <remarks>
    /// <para>Use this property to specify the location the user will be redirected to upon logging out.</para>
    /// </remarks>
    [Browsable(true)]
    [Category("SAMLSPServer")]
    [DefaultValue("https://sp-home.example")]
    [Description("Specifies the location to redirect the user on logout.")]
    public string RedirectOnLogoutPage {
      get {
        try {
          // Seeded by the constructor through k(string) to the same address as the DefaultValue
          // attribute.
          return obj.ao();
        }
        catch (sbx200m ex) {
          throw new ZalreNoSamlspserverException(ex);
        }
      }
      set {
        try {
          obj.k(value);
        }
        catch (sbx200m ex) {
          throw new ZalreNoSamlspserverException(ex);
        }
      }
    }

    /// <summary>Specifies whether to sign artifact resolution requests.</summary>
    [Browsable(true)]
    [Category("SAMLSPServer")]
    [DefaultValue(false)]
    [Description("Specifies whether to sign artifact resolution requests.")]
    public bool SignArtifactResolveRequests {
      get {
        try {
          // Starts false through the constructor's e(false) call.
          return obj.an();
        }
        catch (sbx200m ex) {
          throw new ZalreNoSamlspserverException(ex);
        }
      }
      set {
        try {
          obj.e(value);
        }
        catch (sbx200m ex) {
          throw new ZalreNoSamlspserverException(ex);
        }
      }
    }

    /// <summary>Specifies whether to sign Authn requests.</summary>
    [Browsable(true)]
    [Category("SAMLSPServer")]
    [DefaultValue(false)]
    [Description("Specifies whether to sign Authn requests.")]
    public bool SignAuthnRequests {
      get {
        try {
          // Starts false through the constructor's c(false) call. The int and string overloads of
          // c serve other settings.
          return obj.ad();
        }
        catch (sbx200m ex) {
          throw new ZalreNoSamlspserverException(ex);
        }
      }
      set {
        try {
          obj.c(value);
        }
        catch (sbx200m ex) {
          throw new ZalreNoSamlspserverException(ex);
        }
      }
    }

    /// <summary>Specifies whether to sign Logout requests.</summary>
    [Browsable(true)]
    [Category("SAMLSPServer")]
    [DefaultValue(false)]
    [Description("Specifies whether to sign Logout requests.")]
    public bool SignLogoutRequests {
      get {
        try {
          // Starts false through the constructor's d(false) call.
          return obj.ag();
        }
        catch (sbx200m ex) {
          throw new ZalreNoSamlspserverException(ex);
        }
      }
      set {
        try {
          obj.d(value);
        }
        catch (sbx200m ex) {
          throw new ZalreNoSamlspserverException(ex);
        }
      }
    }

    /// <summary>Specifies whether to sign the metadata.</summary>
    [Browsable(true)]
    [Category("SAMLSPServer")]
    [DefaultValue(false)]
    [Description("Specifies whether to sign the metadata.")]
    public bool SignMetadata {
      get {
        try {
          // Starts false through the constructor's a(false) call.
          return obj.t();
        }
        catch (sbx200m ex) {
          throw new ZalreNoSamlspserverException(ex);
        }
      }
      set {
        try {
          obj.a(value);
        }
        catch (sbx200m ex) {
          throw new ZalreNoSamlspserverException(ex);
        }
      }
    }

    /// <summary>The URL of the single logout service.</summary>
    /// <remarks>
    /// <para>Use this property to specify the URL of the single logout service provided by the SP.</para>
    /// </remarks>
    [Browsable(true)]
    [Category("SAMLSPServer")]
    [DefaultValue("/sp/SingleLogoutService")]
    [Description("The URL of the single logout service.")]
    public string SingleLogoutService {
      get {
        try {
          // Seeded by the constructor through g(string) to the same path as the DefaultValue
          // attribute.
          return obj.w();
        }
        catch (sbx200m ex) {
          throw new ZalreNoSamlspserverException(ex);
        }
      }
      set {
        try {
          obj.g(value);
        }
        catch (sbx200m ex) {
          throw new ZalreNoSamlspserverException(ex);
        }
      }
    }

    /// <summary>Defines single logout service bindings.</summary>
    /// <remarks>
    /// <para>Use this property to define Single Logout Service bindings.</para>
    /// </remarks>
    [Browsable(true)]
    [Category("SAMLSPServer")]
    [DefaultValue("+Artifact,+POST,+Redirect")]
    [Description("Defines single logout service bindings.")]
    public string SingleLogoutServiceBindings {
      get {
        try {
          // The @ prefix lets the C# keyword as serve as a member name. This is an ordinary method
          // call.
          return obj.@as();
        }
        catch (sbx200m ex) {
          throw new ZalreNoSamlspserverException(ex);
        }
      }
      set {
        try {
          // Seeded by the constructor with the same three-entry string as
          // AssertionConsumerServiceBindings, through l(string).
          obj.l(value);
        }
        catch (sbx200m ex) {
          throw new ZalreNoSamlspserverException(ex);
        }
      }
    }

    /// <summary>Specifies the IdP to SP binding to use.</summary>
    [Browsable(true)]
    [Category("SAMLSPServer")]
    [DefaultValue(SamlspserverSPToIDPBindings.csbtRedirect)]
    [Description("Specifies the IdP to SP binding to use.")]
    public SamlspserverSPToIDPBindings SPToIDPBinding {
      get {
        try {
          // Cast without a range check. The constructor sets this through the same b(int) overload
          // with the int 3.
          return (SamlspserverSPToIDPBindings) obj.ap();
        }
        catch (sbx200m ex) {
          throw new ZalreNoSamlspserverException(ex);
        }
      }
      set {
        try {
          obj.b((int) value);
        }
        catch (sbx200m ex) {
          throw new ZalreNoSamlspserverException(ex);
        }
      }
    }

    /// <summary>Specifies the base URL of this SP server.</summary>
    /// <remarks>
    /// <para>Use this property to specify the this SP server's base URL.</para>
    /// </remarks>
    [Browsable(true)]
    [Category("SAMLSPServer")]
    [DefaultValue("")]
    [Description("Specifies the base URL of this SP server.")]
    public string URL {
      get {
        try {
          // Starts empty via the constructor's c("") call.
          return obj.g();
        }
        catch (sbx200m ex) {
          throw new ZalreNoSamlspserverException(ex);
        }
      }
      set {
        try {
          obj.c(value);
        }
        catch (sbx200m ex) {
          throw new ZalreNoSamlspserverException(ex);
        }
      }
    }

    /// <summary>Enables or disables the secure connection requirement.</summary>
    [Browsable(true)]
    [Category("SAMLSPServer")]
    [DefaultValue(false)]
    [Description("Enables or disables the secure connection requirement.")]
    public bool UseTLS {
      get {
        try {
          // Starts false through the constructor's b(false) call.
          return obj.u();
        }
        catch (sbx200m ex) {
          throw new ZalreNoSamlspserverException(ex);
        }
      }
      set {
        try {
          obj.b(value);
        }
        catch (sbx200m ex) {
          throw new ZalreNoSamlspserverException(ex);
        }
      }
    }

    /// <summary>Manages TLS layer settings.</summary>
    [Browsable(true)]
    [Category("SAMLSPServer")]
    [Description("Manages TLS layer settings.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [ReadOnly(true)]
    public TLSSettings TLSSettings {
      get {
        try {
          // A new TLSSettings wrapper is built around the returned object on each read. There is
          // no setter, so settings change only through that wrapper.
          sbx200af val = obj.a6();
          return val != null ? new TLSSettings(val) : null;
        }
        catch (sbx200m ex) {
          throw new ZalreNoSamlspserverException(ex);
        }
      }
    }
    [EditorBrowsable(EditorBrowsableState.Never)]
    private bool ShouldSerializeTLSSettings() {
      // Always false, so the designer never writes TLSSettings into generated code despite its
      // Content visibility attribute.
      return false;
    }

    /// <summary>Manages network connection settings.</summary>
    [Browsable(true)]
    [Category("SAMLSPServer")]
    [Description("Manages network connection settings.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [ReadOnly(true)]
    public SocketSettings SocketSettings {
      get {
        try {
          sbx200ae val = obj.ay();
          // Built fresh on each read around the returned object, the same way as TLSSettings.
          return val != null ? new SocketSettings(val) : null;
        }
        catch (sbx200m ex) {
          throw new ZalreNoSamlspserverException(ex);
        }
      }
    }
    [EditorBrowsable(EditorBrowsableState.Never)]
    private bool ShouldSerializeSocketSettings() {
      // Always false, so the designer never writes SocketSettings.
      return false;
    }

    /// <summary>The certificate to be used to decrypt assertions.</summary>
    /// <remarks>
    /// <para>Use this property to specify the certificate for assertion decryption.</para>
    /// </remarks>
    [Browsable(false)]
    [Category("SAMLSPServer")]
    [Description("The certificate to be used to decrypt assertions.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Certificate EncryptionCertificate {
      get {
        try {
          sbx200v ret64 = obj.q();
          // Null means no certificate is set. Otherwise a new Certificate wrapper is returned on
          // each read.
          return ret64 != null ? new Certificate(ret64) : null;
        }
        catch (sbx200m ex) {
          throw new ZalreNoSamlspserverException(ex);
        }
      }
      set {
        try {
          // Uses the b(sbx200v) overload. SigningCertificate uses a and MetaSigningCertificate
          // uses c, so the three certificates stay separate.
          obj.b(value != null ? value.Unwrap() : (sbx200v) null);
        }
        catch (sbx200m ex) {
          throw new ZalreNoSamlspserverException(ex);
        }
      }
    }
    [EditorBrowsable(EditorBrowsableState.Never)]
    private bool ShouldSerializeEncryptionCertificate()
    {
      // True only while a certificate is set, so the designer omits an unset one.
      return (this.EncryptionCertificate != null);
    }

    /// <summary>Provides access to external signing and DC parameters.</summary>
    [Browsable(true)]
    [Category("SAMLSPServer")]
    [Description("Provides access to external signing and DC parameters.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [ReadOnly(true)]
    public ExternalCrypto ExternalCrypto {
      get {
        try {
          sbx200aa val = obj.a7();
          // Read-only wrapper, rebuilt on each read. The object that the ExternalSign event works
          // with is reached through it.
          return val != null ? new ExternalCrypto(val) : null;
        }
        catch (sbx200m ex) {
          throw new ZalreNoSamlspserverException(ex);
        }
      }
    }
    [EditorBrowsable(EditorBrowsableState.Never)]
    private bool ShouldSerializeExternalCrypto() {
      // Always false, so the designer never writes ExternalCrypto.
      return false;
    }

    /// <summary>Specifies the metadata signing certificate.</summary>
    /// <remarks>
    /// <para>Use this property to specify the certificate for SP metadata signing.</para>
    /// </remarks>
    [Browsable(false)]
    [Category("SAMLSPServer")]
    [Description("Specifies the metadata signing certificate.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Certificate MetaSigningCertificate {
      get {
        try {
          sbx200v ret107 = obj.r();
          // Same null-to-null mapping as the other certificate properties.
          return ret107 != null ? new Certificate(ret107) : null;
        }
        catch (sbx200m ex) {
          throw new ZalreNoSamlspserverException(ex);
        }
      }
      set {
        try {
          obj.c(value != null ? value.Unwrap() : (sbx200v) null);
        }
        catch (sbx200m ex) {
          throw new ZalreNoSamlspserverException(ex);
        }
      }
    }
    [EditorBrowsable(EditorBrowsableState.Never)]
    private bool ShouldSerializeMetaSigningCertificate()
    {
      // True only while a certificate is set, so the designer omits an unset one.
      return (this.MetaSigningCertificate != null);
    }

    /// <summary>Loads the IdP's metadata from a local file.</summary>
    /// <remarks>
    /// <para>Use this method to load IdP's metadata from a local file and use it to configure the SP server.</para>
    /// </remarks>
    public void LoadIDPMetadata(string fileName) {
      // On the first gated call, the stored rtk is passed with 802 and this type to sbx200b.a, and
      // rtk_pass is then set so later calls skip the step. The stored rtk may be null or may have
      // been set later through RuntimeLicense. The gate sits outside the try, so anything it
      // throws is not converted and rtk_pass stays false, making the next gated call try again.
      if (!rtk_pass) { sbx200b.a(802, typeof(Samlspserver), rtk); rtk_pass = true; }
      try {
        // The file name is passed through unchanged. Any sbx200m raised while loading becomes a
        // ZalreNoSamlspserverException.
        obj.o(fileName);
      }
      catch (sbx200m ex) {
        throw new ZalreNoSamlspserverException(ex);
      }
    }

    /// <summary>Loads the IdP's metadata from a stream.</summary>
    /// <remarks>
    /// <para>Use this method to load IdP's metadata from a stream and use it to configure the SP server.</para>
    /// </remarks>
    public void LoadIDPMetadataFromStream(System.IO.Stream stream) {
      // Runs the same one-time gate as LoadIDPMetadata, shared through rtk_pass.
      if (!rtk_pass) { sbx200b.a(802, typeof(Samlspserver), rtk); rtk_pass = true; }
      try {
        // The stream is handed over as given. This method does not open, rewind or close it.
        obj.b(stream);
      }
      catch (sbx200m ex) {
        throw new ZalreNoSamlspserverException(ex);
      }
    }

    /// <summary>Saves the SP's metadata to a local file.</summary>
    /// <remarks>
    /// <para>Use this method to save the SP's metadata to a local file.</para>
    /// </remarks>
    public void SaveMetadata(string fileName) {
      // Same shared one-time gate as the other methods.
      if (!rtk_pass) { sbx200b.a(802, typeof(Samlspserver), rtk); rtk_pass = true; }
      try {
        obj.n(fileName);
      }
      catch (sbx200m ex) {
        throw new ZalreNoSamlspserverException(ex);
      }
    }

    /// <summary>Saves the SP's metadata to a stream.</summary>
    /// <remarks>
    /// <para>Use this method to save the SP's metadata to a stream.</para>
    /// </remarks>
    public void SaveMetadataToStream(System.IO.Stream stream) {
      // Same shared one-time gate as the other methods.
      if (!rtk_pass) { sbx200b.a(802, typeof(Samlspserver), rtk); rtk_pass = true; }
      try {
        // The stream is written as given. This method does not flush or close it.
        obj.a(stream);
      }
      catch (sbx200m ex) {
        throw new ZalreNoSamlspserverException(ex);
      }
    }

    /// <summary>Starts SAMLSPServer.</summary>
    public void Start() {
      // Same shared one-time gate. Setting RuntimeLicense after it has run does not make it run
      // again.
      if (!rtk_pass) { sbx200b.a(802, typeof(Samlspserver), rtk); rtk_pass = true; }
      try {
        obj.bb();
      }
      catch (sbx200m ex) {
        throw new ZalreNoSamlspserverException(ex);
      }
    }

    /// <summary>Stops SAMLSPServer.</summary>
    public void Stop() {
      // Same shared one-time gate as Start.
      if (!rtk_pass) { sbx200b.a(802, typeof(Samlspserver), rtk); rtk_pass = true; }
      try {
        obj.bc();
      }
      catch (sbx200m ex) {
        throw new ZalreNoSamlspserverException(ex);
      }
    }
    private static readonly object licenseManagerLock = new object();

    /// <summary>Performs extended configuration of the component.</summary>
    /// <remarks>Using this method, you can get and set extended configuration settings for the component.</remarks>
    /// <exception cref="ZalreNoSamlspserverException">A ZalreNoSamlspserverException is thrown if there
    /// is an error while executing this method.</exception>
    public string Config(string configurationString) {
      // The gate runs even for the NodeID query below.
      if (!rtk_pass) { sbx200b.a(802, typeof(Samlspserver), rtk); rtk_pass = true; }
      // The == comparison is exact and case-sensitive. Only the literal NodeID is answered here by
      // sbx200c.a(), outside the try, so it never reaches obj. Any other string, null included,
      // goes to obj.bn.
      if (configurationString == "NodeID") {
	return sbx200c.a();
      }
      try {
        return obj.bn(configurationString);
      }
      catch (sbx200m ex) {
        throw new ZalreNoSamlspserverException(ex);
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireSupercoreIntercept(int opId, string id, object sbbObj) {
      // Like every Fire method, this does nothing when no handler is attached, so no event args
      // are built in that case.
      if (OnSupercoreIntercept != null) {
        SamlspserverSupercoreInterceptEventArgs e = new SamlspserverSupercoreInterceptEventArgs();
        // Charset is copied from the wrapped instance on every raise, so a change made between
        // events shows up in the next one.
        e.Charset = obj.l();
        e._opId = opId;
        e._id = id;
        e._obj = sbbObj;
        
        try {
          // The handler receives the raw object and operation id as given, with no conversion in
          // this class.
          OnSupercoreIntercept(this, e);
        }
        catch (Exception ex) {
          // Any handler exception is wrapped in an sbx200m with code -1, and its message is
          // prefixed with the event name.
          sbx200m ex2 = new sbx200m(ex, -1, "An unhandled error occurred in the SupercoreIntercept event handler: " + ex.Message);

          // The error args are raised directly rather than through FireError, so they carry no
          // Charset. The exception is then passed to the wrapped object through its sbx200s view.
          if (OnError != null) {
            SamlspserverErrorEventArgs err = new SamlspserverErrorEventArgs();
            err._ErrorCode = ex2.a();
            err._Description = ex2.b();
            OnError(this, err);
          }
          ((sbx200s)obj).a(ex2);
        }
      }
    }


    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireAccept(string remoteAddress, int remotePort, bool[] accept) {
      if (OnAccept != null) {
        SamlspserverAcceptEventArgs e = new SamlspserverAcceptEventArgs();
        e.Charset = obj.l();
        e._RemoteAddress = remoteAddress;
        e._RemotePort = remotePort;
        // The accept array must have at least one element, or the read here throws
        // IndexOutOfRangeException. Its first slot seeds the args so the handler sees the incoming
        // choice.
        e._Accept = accept[0];
        
        try {
          OnAccept(this, e);
        }
        catch (Exception ex) {
          sbx200m ex2 = new sbx200m(ex, -1, "An unhandled error occurred in the Accept event handler: " + ex.Message);

          if (OnError != null) {
            SamlspserverErrorEventArgs err = new SamlspserverErrorEventArgs();
            err._ErrorCode = ex2.a();
            err._Description = ex2.b();
            OnError(this, err);
          }
          ((sbx200s)obj).a(ex2);
        }
        // Runs after the catch, so whatever the handler left in the args is copied back even if it
        // threw. With no handler attached, accept[0] is left untouched.
        accept[0] = e._Accept;
      }
    }


    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireConnect(long connectionId, string remoteAddress, int remotePort) {
      // Reports the connection id together with the remote address and port of the connection.
      if (OnConnect != null) {
        SamlspserverConnectEventArgs e = new SamlspserverConnectEventArgs();
        e.Charset = obj.l();
        e._ConnectionId = connectionId;
        e._RemoteAddress = remoteAddress;
        e._RemotePort = remotePort;
        
        try {
          // Handler failures are turned into OnError and passed to the wrapped object, the same
          // way as in FireAccept.
          OnConnect(this, e);
        }
        catch (Exception ex) {
          sbx200m ex2 = new sbx200m(ex, -1, "An unhandled error occurred in the Connect event handler: " + ex.Message);

          if (OnError != null) {
            SamlspserverErrorEventArgs err = new SamlspserverErrorEventArgs();
            err._ErrorCode = ex2.a();
            err._Description = ex2.b();
            OnError(this, err);
          }
          ((sbx200s)obj).a(ex2);
        }
      }
    }


    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireDisconnect(long connectionID) {
      if (OnDisconnect != null) {
        SamlspserverDisconnectEventArgs e = new SamlspserverDisconnectEventArgs();
        e.Charset = obj.l();
        // Only the connection id is reported. The address given to FireConnect is not repeated
        // here.
        e._ConnectionID = connectionID;
        
        try {
          OnDisconnect(this, e);
        }
        catch (Exception ex) {
          sbx200m ex2 = new sbx200m(ex, -1, "An unhandled error occurred in the Disconnect event handler: " + ex.Message);

          if (OnError != null) {
            SamlspserverErrorEventArgs err = new SamlspserverErrorEventArgs();
            err._ErrorCode = ex2.a();
            err._Description = ex2.b();
            OnError(this, err);
          }
          ((sbx200s)obj).a(ex2);
        }
      }
    }


    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireError(int errorCode, string description) {
      // Raises the error event with the Charset that the other Fire methods leave unset on their
      // own error args.
      if (OnError != null) {
        SamlspserverErrorEventArgs e = new SamlspserverErrorEventArgs();
        e.Charset = obj.l();
        e._ErrorCode = errorCode;
        e._Description = description;
        
        try {
          OnError(this, e);
        }
        catch (Exception ex) {
          // Unlike the other Fire methods, a failure here is not reported through OnError, so a
          // throwing error handler is never called again for its own exception. It goes to the
          // wrapped object only.
          sbx200m ex2 = new sbx200m(ex, -1, "An unhandled error occurred in the Error event handler: " + ex.Message);

          ((sbx200s)obj).a(ex2);
        }
      }
    }


    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireExternalSign(string connectionID, string operationId, string hashAlgorithm, string pars, string data, string[] signedData) {
      if (OnExternalSign != null) {
        SamlspserverExternalSignEventArgs e = new SamlspserverExternalSignEventArgs();
        e.Charset = obj.l();
        e._ConnectionID = connectionID;
        e._OperationId = operationId;
        e._HashAlgorithm = hashAlgorithm;
        e._Pars = pars;
        e._Data = data;
        // signedData must have at least one element. Its first slot seeds the args, so the handler
        // sees any value already there.
        e._SignedData = signedData[0];
        
        try {
          // The handler is expected to place its result in the args. Hash algorithm, parameters
          // and data arrive as strings exactly as received.
          OnExternalSign(this, e);
        }
        catch (Exception ex) {
          sbx200m ex2 = new sbx200m(ex, -1, "An unhandled error occurred in the ExternalSign event handler: " + ex.Message);

          if (OnError != null) {
            SamlspserverErrorEventArgs err = new SamlspserverErrorEventArgs();
            err._ErrorCode = ex2.a();
            err._Description = ex2.b();
            OnError(this, err);
          }
          ((sbx200s)obj).a(ex2);
        }
        // Copied back after the catch, so signedData[0] carries whatever the args hold even when
        // the handler threw. With no handler attached, the slot is unchanged.
        signedData[0] = e._SignedData;
      }
    }


    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireNotification(string eventID, string eventParam) {
      if (OnNotification != null) {
        SamlspserverNotificationEventArgs e = new SamlspserverNotificationEventArgs();
        e.Charset = obj.l();
        // The event id and its parameter are passed through as strings, with no interpretation in
        // this class.
        e._EventID = eventID;
        e._EventParam = eventParam;
        
        try {
          OnNotification(this, e);
        }
        catch (Exception ex) {
          sbx200m ex2 = new sbx200m(ex, -1, "An unhandled error occurred in the Notification event handler: " + ex.Message);

          if (OnError != null) {
            SamlspserverErrorEventArgs err = new SamlspserverErrorEventArgs();
            err._ErrorCode = ex2.a();
            err._Description = ex2.b();
            OnError(this, err);
          }
          ((sbx200s)obj).a(ex2);
        }
      }
    }


    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireSessionClosed(long connectionID) {
      if (OnSessionClosed != null) {
        SamlspserverSessionClosedEventArgs e = new SamlspserverSessionClosedEventArgs();
        e.Charset = obj.l();
        // Carries only the connection id of the closed session.
        e._ConnectionID = connectionID;
        
        try {
          OnSessionClosed(this, e);
        }
        catch (Exception ex) {
          sbx200m ex2 = new sbx200m(ex, -1, "An unhandled error occurred in the SessionClosed event handler: " + ex.Message);

          if (OnError != null) {
            SamlspserverErrorEventArgs err = new SamlspserverErrorEventArgs();
            err._ErrorCode = ex2.a();
            err._Description = ex2.b();
            OnError(this, err);
          }
          ((sbx200s)obj).a(ex2);
        }
      }
    }


    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FireSessionEstablished(long connectionID, string username) {
      if (OnSessionEstablished != null) {
        SamlspserverSessionEstablishedEventArgs e = new SamlspserverSessionEstablishedEventArgs();
        e.Charset = obj.l();
        e._ConnectionID = connectionID;
        // Carries the connection id and the user name the session was established for.
        e._Username = username;
        
        try {
          OnSessionEstablished(this, e);
        }
        catch (Exception ex) {
          sbx200m ex2 = new sbx200m(ex, -1, "An unhandled error occurred in the SessionEstablished event handler: " + ex.Message);

          if (OnError != null) {
            SamlspserverErrorEventArgs err = new SamlspserverErrorEventArgs();
            err._ErrorCode = ex2.a();
            err._Description = ex2.b();
            OnError(this, err);
          }
          ((sbx200s)obj).a(ex2);
        }
      }
    }


    /// <summary>
    /// Holds the key given to the constructor or through RuntimeLicense. The one-time gate passes
    /// it on, and it may be null.
    /// </summary>
    private string rtk;
    /// <summary>
    /// Set once the gate has run, or at construction when sbx200q.a() is true or a key was given.
    /// It is never reset in this class.
    /// </summary>
    private bool rtk_pass;
    /// <summary>
    /// The sbx200eq instance that every property, method and Fire method works through. It is
    /// created once in the constructor.
    /// </summary>
    private sbx200eq obj;
    /// <summary>
    /// Created in the constructor and handed to sbx200eq together with this.
    /// </summary>
    private object syncObj;
    /// <summary>
    /// Disposed and cleared in MyDispose.
    /// </summary>
    private System.ComponentModel.License lob;
    private static object GetHttpContext() {
      try {
        return httpCtx != null ? httpCtx : GetHttpContextBase();
      }
      catch (Exception) {
        return null;
      }
    }
    private static object GetHttpContextBase() {
      return (object) null;
    }
    private static object httpCtx = (object)null;

    /// <summary>
    /// Every constructor funnels into the two-argument form. This one and the container-only form
    /// pass a null key, which leaves the gate to run on the first gated call.
    /// </summary>
    public Samlspserver() : this((IContainer)null) { }

    public Samlspserver(string rtk) : this((IContainer)null, rtk) { }

    public Samlspserver(IContainer container) : this(container, null) { }

    public Samlspserver(IContainer container, string rtk) {
      // Registers with the container when one is given, so the container can manage the
      // component's lifetime.
      if (container != null) container.Add(this as IComponent);

      // Called before the wrapped instance exists, ahead of every other step.
      sbx200e.a();

      // An sbx200m thrown while these values are applied is caught and discarded. Construction
      // then completes, and any setting after the failing call keeps whatever the wrapped instance
      // started with.
      try {
        // syncObj has to exist before obj, because the sbx200eq constructor receives it along with
        // this.
        this.syncObj = new object();
        this.obj = new sbx200eq(this, this.syncObj);
        // Each call uses the same overload as the matching property setter. For example, a(80)
        // sets Port while a("") sets BaseDir, and the argument type picks the setting.
        this.obj.h("/sp/ArtifactResolutionService");
        this.obj.f("/sp/AssertionConsumerService");
        this.obj.m("+Artifact,+POST,+Redirect");
        this.obj.a("");
        this.obj.b("");
        this.obj.j("");
        this.obj.i("/sp/logout");
        this.obj.e("/sp/metadata");
        this.obj.a(80);
        // Uses the int overload that PreferredIDPToSPBinding writes through.
        this.obj.c(4);
        this.obj.d("");
        this.obj.k("https://sp-home.example");
        this.obj.e(false);
        this.obj.c(false);
        this.obj.d(false);
        this.obj.a(false);
        this.obj.g("/sp/SingleLogoutService");
        this.obj.l("+Artifact,+POST,+Redirect");
        // Uses the int overload that SPToIDPBinding writes through.
        this.obj.b(3);
        this.obj.c("");
        this.obj.b(false);

      }
      catch (sbx200m) {
      }
      // When sbx200q.a() is true, the gate is marked passed without storing the key. Otherwise a
      // non-null key is stored and run through sbx200b.a right away, outside any try, so a failure
      // escapes the constructor before rtk_pass is set.
      if (sbx200q.a()) {
        this.rtk_pass = true;
      }
      else if (rtk != null) {
        this.rtk = rtk;
        sbx200b.a(802, typeof(Samlspserver), rtk);
        this.rtk_pass = true;
        // The same key is then passed to sbx200e.a, as RuntimeLicense also does when a key is set.
        sbx200e.a(rtk);
      }
    }
    /// <summary>
    /// lob is nulled after disposal, so a repeated call skips it.
    /// </summary>
    void MyDispose() {
      if (this.lob != null) {
        lob.Dispose();
        this.lob = null;
      }
      if (this.obj != null) {
        // obj is disposed but the field keeps the reference. Properties used after disposal still
        // reach the disposed instance.
        this.obj.Dispose();
      }
    }

    [Browsable(false), DefaultValue(""), Category("SAMLSPServer"), Description("Runtime license key (derived automatically from the development license)."), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public string RuntimeLicense {
      get {
        // A non-empty stored key is returned at once, with no further calls.
        if (rtk != null && rtk.Length > 0) { return rtk; }

        try {
          int offset = 0;
          // Otherwise sbx200b.a is asked for a key through its ref-offset overload. Any exception
          // is swallowed, leaving rtk as it was.
          rtk = sbx200b.a(802, typeof(Samlspserver), ref offset);
        }
        catch (Exception) {
        }
        // Only a non-empty result is passed on to sbx200e.a. A null result makes the getter return
        // an empty string, as the next two lines show.
        if (!String.IsNullOrEmpty(rtk)) { sbx200e.a(rtk); }
        if (rtk != null) { return rtk; }
        return "";
      }
      set {
        // A single dash clears the stored key and passes an empty string to sbx200e.a. Null or
        // empty input is ignored, so neither clears a key.
        if (value == "-") { rtk = null; sbx200e.a(""); return; }
        // This does not touch rtk_pass, so a key set after the gate has run is not passed to
        // sbx200b.a.
        if (value != null && value.Length > 0) { rtk = value; sbx200e.a(rtk); }
      }
    }

    protected virtual void Dispose(bool disposing) {
      // Cleanup happens only when disposing is true. A false argument does nothing here.
      if (disposing) { MyDispose(); }
    }

    #region  IDisposable Members

    public void Dispose() {
      // Calls Dispose(true) so that MyDispose runs, then asks the runtime to skip finalization of
      // this object.
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    #endregion
  }
}
