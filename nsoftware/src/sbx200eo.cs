/*
 * Wraps a SAML identity provider server. The constructor builds the server with in-memory session,
 * artifact and password stores and hooks its accept, connect, disconnect, TLS error and session
 * events to handlers that forward to the owner component, if one was given. Most public methods
 * read or write a server property directly, while certificates live in owned wrapper fields whose
 * "Ref" twins record what the caller last assigned. b() pushes the single certificates to the
 * server before metadata is saved or the server starts. bd() starts the server, be() stops it and
 * empties the certificate stores, and a9() passes every owned object to sbx200hu.a. a7 and a8 read
 * and write configuration values by name.
 */
using System;
using static SBStrUtils.__Global;
using static SBSocket.__Global;
using static System.Runtime.CompilerServices.RuntimeHelpers;
using static System.Math;
using SBPortabilityUtils;
using System.Collections.Generic;
public partial class sbx200eo : sbx200hz
{
    /// <summary>
    /// The session handler compares TElSAMLIDPSession.Stage against these two values: 0 raises the
    /// established event and 13 the closed event.
    /// </summary>
    private const int InitialSessionStage = 0;
    private const int FinalSessionStage = 13;

    /// <summary>
    /// Set only when the constructor's first argument is an sbx200en; while it is null, every event
    /// handler returns without firing anything.
    /// </summary>
    protected sbx200en owner;
    protected SBSAMLIdentityProvider.TElSimpleSAMLIdPServer server;
    protected SBXMLSAMLCommon.TElCustomSessionManager sessionManager;
    protected SBSAMLIdentityProvider.TElSAMLIDPCustomAuthSource authSource;
    protected SBXMLSAMLCommon.TElCustomArtifactStorage artifactStorage;
    /// <summary>
    /// tlsCertificates is the owned list and is never replaced by a setter. tlsCertificatesRef
    /// either points at it or is null after the caller assigned null. The signing list pair below
    /// follows the same rule.
    /// </summary>
    protected sbx200t tlsCertificates;
    protected sbx200t tlsCertificatesRef;
    /// <summary>
    /// Loaded from tlsCertificates in bd() only when tlsCertificates.g() is above zero, and cleared
    /// again in be().
    /// </summary>
    protected SBCustomCertStorage.TElMemoryCertStorage tlsCertStorage;
    protected sbx200t signingCertificates;
    protected sbx200t signingCertificatesRef;
    protected SBCustomCertStorage.TElMemoryCertStorage signingCertStorage;
    /// <summary>
    /// Each single-certificate wrapper is created once in the constructor and reused by its setter.
    /// Its Ref twin is either that same object or null.
    /// </summary>
    protected sbx200v signingCertificate;
    protected sbx200v signingCertificateRef;
    protected sbx200v encryptionCertificate;
    protected sbx200v encryptionCertificateRef;
    protected sbx200v metaSigningCertificate;
    protected sbx200v metaSigningCertificateRef;
    protected sbx200v confirmationCertificate;
    protected sbx200v confirmationCertificateRef;
    /// <summary>
    /// The TLS error handler sets these fields to 1 or 2, and f(int) and g(int) can overwrite them.
    /// The constructor starts severity at 1 and leaves origin at 0.
    /// </summary>
    protected int lastErrorOrigin;
    protected int lastErrorSeverity;
    protected string tempPath;
    protected bool dualStack;
    protected sbx200ae socketSettings;
    protected sbx200i0 tlsSettings;
    protected sbx200aa additionalSettings;
    /// <summary>
    /// OnAccept handler: the accept flag is wrapped so the owner's handler can change it, then
    /// written back into A_2. Without an owner the server's own value stands.
    /// </summary>
    protected void a(object A_0, SBSocket.TElSocket A_1, ref bool A_2)
    {
        if (owner != null)
        {
            bool[] accept = sbx200hu.a(A_2);
            owner.FireAccept(A_1.RemoteIPAddress, A_1.Port, accept);
            A_2 = sbx200hu.a(accept);
        }

    }

    /// <summary>
    /// OnConnect handler: passes the connection id A_1 and the socket's remote address and port to
    /// the owner.
    /// </summary>
    protected void a(object A_0, long A_1, SBSocket.TElSocket A_2)
    {
        if (owner != null)
        {
            owner.FireConnect(A_1, A_2.RemoteIPAddress, A_2.Port);
        }

    }

    /// <summary>
    /// OnDisconnect handler: when the sender is not a session thread, the owner still gets an
    /// event, with -1 as the thread id.
    /// </summary>
    protected void a(object A_0)
    {
        if (owner != null)
        {
            long threadId;
            if (A_0 is SBSAMLIdentityProvider.TElSimpleSAMLIdPServerSessionThread)
            {
                threadId = (A_0 as SBSAMLIdentityProvider.TElSimpleSAMLIdPServerSessionThread).ThreadId;
            }
            else
            {
                threadId = -1L;
            }
            owner.FireDisconnect(threadId);
        }

    }

    /// <summary>
    /// OnSSLError handler: A_2 picks severity 2 over 1 and A_3 picks origin 2 over 1. For example,
    /// A_2 true and A_3 false gives severity 2 and origin 1. The owner receives the error code with
    /// empty text, and the fields are updated even without an owner.
    /// </summary>
    protected void a(object A_0, int A_1, bool A_2, bool A_3)
    {
        if (A_2)
        {
            lastErrorSeverity = 2;
        }
        else
        {
            lastErrorSeverity = 1;
        }

        if (A_3)
        {
            lastErrorOrigin = 2;
        }
        else
        {
            lastErrorOrigin = 1;
        }

        if (owner != null)
        {
            owner.FireError(A_1, "");
        }

    }

    /// <summary>
    /// This handler serves both session create and session destroy, and the session stage tells the
    /// two apart. Stages other than 0 and 13 raise no event. Without an owner no event is raised,
    /// as in the other handlers.
    /// </summary>
    protected void a(object A_0, SBXMLSAMLCommon.TElSAMLSession A_1)
    {
        // Both casts use "as", so they yield null when the sender or session has another type.
        var session = A_1 as SBSAMLIdentityProvider.TElSAMLIDPSession;
        var thread = A_0 as SBXMLSAMLCommon.TElSimpleSAMLServerSessionThread;
        if (owner == null)
        {
            return;
        }
        if ((int)session.Stage == InitialSessionStage)
        {
            owner.FireSessionEstablished(thread.ThreadId, session.Login);
        }
        else if ((int)session.Stage == FinalSessionStage)
        {
            owner.FireSessionClosed(thread.ThreadId);
        }

    }

    /// <summary>
    /// Checks the wrapper fields, not their Ref twins, so the value of bj() is assigned even after
    /// a null assignment has invalidated it. m, a(Stream) and bd call this before saving metadata
    /// or starting the server, so the server sees the certificates current at that moment.
    /// </summary>
    protected void b()
    {
        if (signingCertificate != null)
        {
            server.SigningCertificate = signingCertificate.bj();
        }

        if (encryptionCertificate != null)
        {
            server.EncryptionCertificate = encryptionCertificate.bj();
        }

        if (metaSigningCertificate != null)
        {
            server.MetaSigningCertificate = metaSigningCertificate.bj();
        }

        if (confirmationCertificate != null)
        {
            server.ConfirmationCertificate = confirmationCertificate.bj();
        }

    }

    /// <summary>
    /// This and the plain accessors that follow read or write the server property of the same name
    /// with no checks or caching, so a change reaches the server object at once.
    /// </summary>
    public bool c()
    {
        bool result =		 server.Active;
    return result;
    }

    public string d()
    {
        string result =		 server.Host;
    return result;
    }

    public void a(string A_0)
    {
        server.Host = A_0;

    }

    public string e()
    {
        string result =		 server.URL;
    return result;
    }

    public void b(string A_0)
    {
        server.URL = A_0;

    }

    public int g()
    {
        int result =		 server.Port;
    return result;
    }

    public void a(int A_0)
    {
        server.Port = A_0;

    }

    /// <summary>
    /// Returns null after a(null) even though the owned list still exists. Otherwise it returns the
    /// owned list itself, not the object the caller passed in.
    /// </summary>
    public sbx200t i()
    {
        sbx200t result = tlsCertificatesRef;
        return result;
    }

    /// <summary>
    /// Assigning the current Ref or the owned list itself does nothing, which keeps the list from
    /// being passed to its own a. A non-null value goes to tlsCertificates.a and Ref points back at
    /// the owned list. Null clears the owned list and sets Ref to null, so i() then returns null.
    /// </summary>
    public void a(sbx200t A_0)
    {
        if (!object.ReferenceEquals(A_0, tlsCertificatesRef) && !object.ReferenceEquals(A_0, tlsCertificates))
        {
            if (A_0 != null)
            {
                tlsCertificates.a(A_0);
                tlsCertificatesRef = tlsCertificates;
            }
            else
            {
                tlsCertificates.Clear();
                tlsCertificatesRef = null;
            }
        }

    }

    public sbx200t m()
    {
        sbx200t result = signingCertificatesRef;
        return result;
    }

    /// <summary>
    /// Same rules as the TLS list setter, applied to the signing list, which bd() loads into
    /// signingCertStorage.
    /// </summary>
    public void b(sbx200t A_0)
    {
        if (!object.ReferenceEquals(A_0, signingCertificatesRef) && !object.ReferenceEquals(A_0, signingCertificates))
        {
            if (A_0 != null)
            {
                signingCertificates.a(A_0);
                signingCertificatesRef = signingCertificates;
            }
            else
            {
                signingCertificates.Clear();
                signingCertificatesRef = null;
            }
        }

    }

    public sbx200v n()
    {
        sbx200v result = signingCertificateRef;
        return result;
    }

    /// <summary>
    /// A non-null value is cast to sbx200ge and passed to the owned wrapper's g, and Ref then
    /// points at that wrapper. Null invalidates the object returned by bj(), if there is one, and
    /// clears Ref. The wrapper stays in place, so b() still reaches it.
    /// </summary>
    public void a(sbx200v A_0)
    {
        if (!object.ReferenceEquals(A_0, signingCertificateRef))
        {
            if (A_0 != null)
            {
                signingCertificate.g((sbx200ge)A_0);
                signingCertificateRef = signingCertificate;
            }
            else
            {
                if (signingCertificate.bj() != null)
                {
                    signingCertificate.bj().Invalidate();
                }
                signingCertificateRef = null;
            }
        }

    }

    public sbx200v o()
    {
        sbx200v result = encryptionCertificateRef;
        return result;
    }

    /// <summary>
    /// Same pattern as the signing certificate setter, for the encryption certificate that b()
    /// assigns to server.EncryptionCertificate.
    /// </summary>
    public void b(sbx200v A_0)
    {
        if (!object.ReferenceEquals(A_0, encryptionCertificateRef))
        {
            if (A_0 != null)
            {
                encryptionCertificate.g((sbx200ge)A_0);
                encryptionCertificateRef = encryptionCertificate;
            }
            else
            {
                if (encryptionCertificate.bj() != null)
                {
                    encryptionCertificate.bj().Invalidate();
                }
                encryptionCertificateRef = null;
            }
        }

    }

    public sbx200v p()
    {
        sbx200v result = metaSigningCertificateRef;
        return result;
    }

    /// <summary>
    /// Same pattern for the metadata signing certificate, which b() assigns to
    /// server.MetaSigningCertificate.
    /// </summary>
    public void c(sbx200v A_0)
    {
        if (!object.ReferenceEquals(A_0, metaSigningCertificateRef))
        {
            if (A_0 != null)
            {
                metaSigningCertificate.g((sbx200ge)A_0);
                metaSigningCertificateRef = metaSigningCertificate;
            }
            else
            {
                if (metaSigningCertificate.bj() != null)
                {
                    metaSigningCertificate.bj().Invalidate();
                }
                metaSigningCertificateRef = null;
            }
        }

    }

    public string q()
    {
        string result =		 server.MetadataURL;
    return result;
    }

    public void c(string A_0)
    {
        server.MetadataURL = A_0;

    }

    public bool r()
    {
        bool result =		 server.SignMetadata;
    return result;
    }

    public void a(bool A_0)
    {
        server.SignMetadata = A_0;

    }

    public bool s()
    {
        bool result =		 server.UseTLS;
    return result;
    }

    public void b(bool A_0)
    {
        server.UseTLS = A_0;

    }

    public string t()
    {
        string result =		 server.SingleSignOnService;
    return result;
    }

    public void d(string A_0)
    {
        server.SingleSignOnService = A_0;

    }

    public string u()
    {
        string result =		 server.SingleLogoutService;
    return result;
    }

    public void e(string A_0)
    {
        server.SingleLogoutService = A_0;

    }

    public string v()
    {
        string result =		 server.ArtifactResolutionService;
    return result;
    }

    public void f(string A_0)
    {
        server.ArtifactResolutionService = A_0;

    }

    public string w()
    {
        string result =		 server.AttributeQueryService;
    return result;
    }

    public void g(string A_0)
    {
        server.AttributeQueryService = A_0;

    }

    public bool x()
    {
        bool result =		 server.SignResponse;
    return result;
    }

    public void c(bool A_0)
    {
        server.SignResponse = A_0;

    }

    public bool aa()
    {
        bool result =		 server.SignAssertions;
    return result;
    }

    public void d(bool A_0)
    {
        server.SignAssertions = A_0;

    }

    public bool ab()
    {
        bool result =		 server.EncryptAssertions;
    return result;
    }

    public void e(bool A_0)
    {
        server.EncryptAssertions = A_0;

    }

    public bool ad()
    {
        bool result =		 server.AllowIDPSSO;
    return result;
    }

    public void f(bool A_0)
    {
        server.AllowIDPSSO = A_0;

    }

    /// <summary>
    /// Bindings are exposed as a string and converted to and from the server's property type by
    /// sbx200jj.b and sbx200jj.a.
    /// </summary>
    public string ag()
    {
        string result =		 sbx200jj.b(server.SingleLogoutServiceBindings);
    return result;
    }

    public void h(string A_0)
    {
        server.SingleLogoutServiceBindings = sbx200jj.a(A_0);

    }

    public string an()
    {
        string result =		 sbx200jj.b(server.SingleSignOnServiceBindings);
    return result;
    }

    public void i(string A_0)
    {
        server.SingleSignOnServiceBindings = sbx200jj.a(A_0);

    }

    /// <summary>
    /// The preferred response bindings are exposed as int values and converted in both directions
    /// through sbx200jj.a overloads.
    /// </summary>
    public int ao()
    {
        int result =		 sbx200jj.a(server.PreferredSingleSignOnResponseBinding);
    return result;
    }

    public void b(int A_0)
    {
        server.PreferredSingleSignOnResponseBinding = sbx200jj.a(A_0);

    }

    public int ap()
    {
        int result =		 sbx200jj.a(server.PreferredSingleLogoutResponseBinding);
    return result;
    }

    public void c(int A_0)
    {
        server.PreferredSingleLogoutResponseBinding = sbx200jj.a(A_0);

    }

    public string aq()
    {
        string result =		 server.IDPSSOPage;
    return result;
    }

    public void j(string A_0)
    {
        server.IDPSSOPage = A_0;

    }

    public string @as()
    {
        string result =		 server.AuthFormTemplate;
    return result;
    }

    public void k(string A_0)
    {
        server.AuthFormTemplate = A_0;

    }

    public int at()
    {
        int result =		 server.LoginAttemptsLimit;
    return result;
    }

    public void d(int A_0)
    {
        server.LoginAttemptsLimit = A_0;

    }

    public string au()
    {
        string result =		 server.IDPSSOPageContent;
    return result;
    }

    public void l(string A_0)
    {
        server.IDPSSOPageContent = A_0;

    }

    /// <summary>
    /// Holds whatever the last TLS error set, unless the caller has overwritten it through f(int).
    /// </summary>
    public int av()
    {
        int result = lastErrorOrigin;
        return result;
    }

    public void f(int A_0)
    {
        lastErrorOrigin = A_0;

    }

    public int ay()
    {
        int result = lastErrorSeverity;
        return result;
    }

    public void g(int A_0)
    {
        lastErrorSeverity = A_0;

    }

    /// <summary>
    /// The three settings getters return the owned objects themselves. bd() reads
    /// socketSettings.w() and passes the server to tlsSettings.a, so changes made through them take
    /// effect at the next start.
    /// </summary>
    public sbx200ae a6()
    {
        sbx200ae result = socketSettings;
        return result;
    }

    public sbx200af a7()
    {
        sbx200af result = tlsSettings;
        return result;
    }

    public sbx200aa a8()
    {
        sbx200aa result = additionalSettings;
        return result;
    }

    /// <summary>
    /// Copied into server.SocketSettings.DualStack only in bd(), so a change made while the server
    /// runs applies from the next start.
    /// </summary>
    public bool ba()
    {
        bool result = dualStack;
        return result;
    }

    public void g(bool A_0)
    {
        dualStack = A_0;

    }

    /// <summary>
    /// Maps a configuration name to a string. Booleans go through ai, strings through bl and
    /// integers through base.f, and names not listed here go to base.a7. TempPath and DualStack
    /// come from local fields rather than the server. BoundPort is read here, but a8 has no branch
    /// for it, so setting it falls through to base.a8.
    /// </summary>
    protected override string a7(string A_0)
    {
        var self = this;
        string result;
        if (StringEquals(A_0, "AssertionsOneTimeUse", true))
        {
            result = self.ai(server.AssertionsOneTimeUse);
        }
        else if (StringEquals(A_0, "ServerName", true))
            {
                result = self.bl(server.ServerName);
            }
            else if (StringEquals(A_0, "MaxIssueInstantTimeDiff", true))
                {
                    result = base.f(server.MaxIssueInstantTimeDiff);
                }
                else if (StringEquals(A_0, "AssertionsTTL", true))
                    {
                        result = base.f(server.AssertionsTTL);
                    }
                    else if (StringEquals(A_0, "DefaultPassiveAuthnContextClassRef", true))
                        {
                            result = self.bl(server.DefaultPassiveAuthnContextClassRef);
                        }
                        else if (StringEquals(A_0, "SubjectConfirmationMethod", true))
                            {
                                result = self.bl(server.SubjectConfirmationMethod);
                            }
                            else if (StringEquals(A_0, "DefaultNameIDPolicyFormat", true))
                                {
                                    result = self.bl(server.DefaultNameIDPolicyFormat);
                                }
                                else if (StringEquals(A_0, "NotBeforeTimeout", true))
                                    {
                                        result = base.f(server.NotBeforeTimeout);
                                    }
                                    else if (StringEquals(A_0, "PortRangeFrom", true))
                                        {
                                            result = base.f(server.PortRangeFrom);
                                        }
                                        else if (StringEquals(A_0, "PortRangeTo", true))
                                            {
                                                result = base.f(server.PortRangeTo);
                                            }
                                            else if (StringEquals(A_0, "BoundPort", true))
                                                {
                                                    result = base.f(server.BoundPort);
                                                }
                                                else if (StringEquals(A_0, "SessionTTL", true))
                                                    {
                                                        result = base.f(server.SessionTTL);
                                                    }
                                                    else if (StringEquals(A_0, "SessionTimeout", true))
                                                        {
                                                            result = base.f(server.SessionTimeout);
                                                        }
                                                        else if (StringEquals(A_0, "HandshakeTimeout", true))
                                                            {
                                                                result = base.f(server.HandshakeTimeout);
                                                            }
                                                            else if (StringEquals(A_0, "TempPath", true))
                                                                {
                                                                    result = self.bl(tempPath);
                                                                }
                                                                else if (StringEquals(A_0, "DualStack", true))
                                                                    {
                                                                        // bb() returns ba(), which is the dualStack field.
                                                                        result = self.ai(self.bb());
                                                                    }
                                                                    else
                                                                    {
                                                                        result = base.a7(A_0);
                                                                    }

        return result;
    }

    /// <summary>
    /// Every conversion receives the property's current value as its second argument. Integer
    /// properties are widened to long for a and narrowed back to int. TempPath is stored only in
    /// the local field, and DualStack goes through h to g to the dualStack field.
    /// </summary>
    protected override void a8(string A_0, string A_1)
    {
        var self = this;
        if (StringEquals(A_0, "AssertionsOneTimeUse", true))
        {
            server.AssertionsOneTimeUse = self.b(A_1, server.AssertionsOneTimeUse);
        }
        else if (StringEquals(A_0, "ServerName", true))
            {
                server.ServerName = self.bm(A_1);
            }
            else if (StringEquals(A_0, "MaxIssueInstantTimeDiff", true))
                {
                    server.MaxIssueInstantTimeDiff = (int)self.a(A_1, (long)server.MaxIssueInstantTimeDiff);
                }
                else if (StringEquals(A_0, "AssertionsTTL", true))
                    {
                        server.AssertionsTTL = (int)self.a(A_1, (long)server.AssertionsTTL);
                    }
                    else if (StringEquals(A_0, "DefaultPassiveAuthnContextClassRef", true))
                        {
                            server.DefaultPassiveAuthnContextClassRef = self.bm(A_1);
                        }
                        else if (StringEquals(A_0, "SubjectConfirmationMethod", true))
                            {
                                server.SubjectConfirmationMethod = self.bm(A_1);
                            }
                            else if (StringEquals(A_0, "DefaultNameIDPolicyFormat", true))
                                {
                                    server.DefaultNameIDPolicyFormat = self.bm(A_1);
                                }
                                else if (StringEquals(A_0, "NotBeforeTimeout", true))
                                    {
                                        server.NotBeforeTimeout = (int)self.a(A_1, (long)server.NotBeforeTimeout);
                                    }
                                    else if (StringEquals(A_0, "PortRangeFrom", true))
                                        {
                                            server.PortRangeFrom = (int)self.a(A_1, (long)server.PortRangeFrom);
                                        }
                                        else if (StringEquals(A_0, "PortRangeTo", true))
                                            {
                                                server.PortRangeTo = (int)self.a(A_1, (long)server.PortRangeTo);
                                            }
                                            else if (StringEquals(A_0, "SessionTTL", true))
                                                {
                                                    server.SessionTTL = (int)self.a(A_1, (long)server.SessionTTL);
                                                }
                                                else if (StringEquals(A_0, "SessionTimeout", true))
                                                    {
                                                        server.SessionTimeout = (int)self.a(A_1, (long)server.SessionTimeout);
                                                    }
                                                    else if (StringEquals(A_0, "HandshakeTimeout", true))
                                                        {
                                                            server.HandshakeTimeout = (int)self.a(A_1, (long)server.HandshakeTimeout);
                                                        }
                                                        else if (StringEquals(A_0, "TempPath", true))
                                                            {
                                                                tempPath = self.bm(A_1);
                                                            }
                                                            else if (StringEquals(A_0, "DualStack", true))
                                                                {
                                                                    self.h(self.b(A_1, self.bb()));
                                                                }
                                                                else
                                                                {
                                                                    base.a8(A_0, A_1);
                                                                }


    }

    /// <summary>
    /// bb and h are thin wrappers over ba and g that a7 and a8 use for the DualStack value.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    protected bool bb()
    {
        var self = this;
        return self.ba();
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected void h(bool A_0)
    {
        var self = this;
        self.g(A_0);
    }

    /// <summary>
    /// When A_0 is not an sbx200en, owner stays null and no events reach any component.
    /// </summary>
    public sbx200eo(object A_0, object A_1) : base (A_0, A_1)
    {
        if (A_0 is sbx200en)
        {
            owner = (sbx200en)A_0;
        }

        // The SAML core is initialised before any SAML object below is created.
        SBXMLSAMLCore.__Global.Initialize();
        tempPath = "";
        dualStack = false;
        lastErrorSeverity = 1;
        // The stores are created before the server so they can be assigned to it right after it
        // exists. Each Ref starts equal to its owned object, so the getters return non-null values
        // until the caller assigns null.
        sessionManager = new SBXMLSAMLCommon.TElMemorySessionManager();
        authSource = new SBSAMLIdentityProvider.TElSAMLIDPPasswordMemoryAuthSource();
        artifactStorage = new SBXMLSAMLCommon.TElMemoryArtifactStorage();
        tlsCertificates = new sbx200t();
        tlsCertificatesRef = tlsCertificates;
        tlsCertStorage = new SBCustomCertStorage.TElMemoryCertStorage(null);
        signingCertificates = new sbx200t();
        signingCertificatesRef = signingCertificates;
        signingCertStorage = new SBCustomCertStorage.TElMemoryCertStorage(null);
        signingCertificate = new sbx200v();
        signingCertificateRef = signingCertificate;
        encryptionCertificate = new sbx200v();
        encryptionCertificateRef = encryptionCertificate;
        metaSigningCertificate = new sbx200v();
        metaSigningCertificateRef = metaSigningCertificate;
        confirmationCertificate = new sbx200v();
        confirmationCertificateRef = confirmationCertificate;
        server = new SBSAMLIdentityProvider.TElSimpleSAMLIdPServer();
        server.SessionManager = sessionManager;
        server.AuthSource = authSource;
        server.ArtifactStorage = artifactStorage;
        // Each event is bound to the overload of a whose signature matches the delegate type.
        server.OnAccept += new SBTCPServer.TSBTCPServerAcceptEvent(a);
        server.OnConnect += new SBTCPServer.TSBTCPServerConnectEvent(a);
        server.OnDisconnect += new SBTCPServer.TSBTCPServerDisconnectEvent(a);
        server.OnSSLError += new SBUtils.TSBErrorEvent(a);
        // OnSessionCreate and OnSessionDestroy share one handler, which tells them apart by
        // session stage.
        server.OnSessionCreate += new SBXMLSAMLCommon.TSBSAMLSessionEvent(a);
        server.OnSessionDestroy += new SBXMLSAMLCommon.TSBSAMLSessionEvent(a);
        socketSettings = new sbx200ae();
        tlsSettings = new sbx200i0();
        additionalSettings = new sbx200aa();
        sbx200id.a().h();
    }

    /// <summary>
    /// Each owned object is passed by reference to sbx200hu.a and the result is stored back into
    /// its field, with the server first and base.a9 last. The Ref fields are not touched here.
    /// </summary>
    public override void a9()
    {
        object item = server;
        sbx200hu.a(ref item);
        server = (SBSAMLIdentityProvider.TElSimpleSAMLIdPServer)item;
        item = sessionManager;
        sbx200hu.a(ref item);
        sessionManager = (SBXMLSAMLCommon.TElCustomSessionManager)item;
        item = artifactStorage;
        sbx200hu.a(ref item);
        artifactStorage = (SBXMLSAMLCommon.TElCustomArtifactStorage)item;
        item = tlsCertStorage;
        sbx200hu.a(ref item);
        tlsCertStorage = (SBCustomCertStorage.TElMemoryCertStorage)item;
        item = tlsCertificates;
        sbx200hu.a(ref item);
        tlsCertificates = (sbx200t)item;
        item = signingCertStorage;
        sbx200hu.a(ref item);
        signingCertStorage = (SBCustomCertStorage.TElMemoryCertStorage)item;
        item = signingCertificates;
        sbx200hu.a(ref item);
        signingCertificates = (sbx200t)item;
        item = signingCertificate;
        sbx200hu.a(ref item);
        signingCertificate = (sbx200v)item;
        item = encryptionCertificate;
        sbx200hu.a(ref item);
        encryptionCertificate = (sbx200v)item;
        item = metaSigningCertificate;
        sbx200hu.a(ref item);
        metaSigningCertificate = (sbx200v)item;
        item = confirmationCertificate;
        sbx200hu.a(ref item);
        confirmationCertificate = (sbx200v)item;
        item = authSource;
        sbx200hu.a(ref item);
        authSource = (SBSAMLIdentityProvider.TElSAMLIDPCustomAuthSource)item;
        item = socketSettings;
        sbx200hu.a(ref item);
        socketSettings = (sbx200ae)item;
        item = tlsSettings;
        sbx200hu.a(ref item);
        tlsSettings = (sbx200i0)item;
        item = additionalSettings;
        sbx200hu.a(ref item);
        additionalSettings = (sbx200aa)item;
        base.a9();
    }

    /// <summary>
    /// Calls b() first so the saved metadata reflects the current certificates. Any failure goes to
    /// sbx200h1.a together with the message.
    /// </summary>
    public void m(string A_0)
    {
    var self = this;
        try
        {
            self.b();
            server.SaveMetadata(A_0);
        }
        catch (Exception ex)
        {
            sbx200h1.a(ex, "Failed to save the SAMP SP metadata to a file");
        }

    }

    /// <summary>
    /// Loads a service provider's metadata from A_0, registers it with the server, and returns the
    /// index that AddServiceProvider gives. h(int) and the SSO link method use that index.
    /// </summary>
    public int n(string A_0)
    {
    SBSAMLIdentityProvider.TElSAMLServiceProviderInfo info;
    int index = -1;
        				info = new SBSAMLIdentityProvider.TElSAMLServiceProviderInfo();
        
        // info is created before the try so that on failure it can be passed to sbx200hu.a before
        // the exception is rethrown. On success, the server holds it.
        try
        {
            info.LoadMetadata(A_0);
            index = server.AddServiceProvider(info);
        }
        catch (Exception)
        {
            object item = info;
            sbx200hu.a(ref item);
            info = (SBSAMLIdentityProvider.TElSAMLServiceProviderInfo)item;
            throw ;
        }


    return index;
    }

    public void a(System.IO.Stream A_0)
    {
    var self = this;
        try
        {
            self.b();
            server.SaveMetadata(A_0);
        }
        catch (Exception ex)
        {
            sbx200h1.a(ex, "Failed to save the SAMP SP metadata to a file");
        }

    }

    /// <summary>
    /// A_0 is an index of the kind n(string) returns.
    /// </summary>
    public void h(int A_0)
    {
        server.RemoveServiceProvider(A_0);

    }

    /// <summary>
    /// Builds an IdP-initiated SSO link for the service provider at index A_0 with URL A_1 and
    /// relay state A_2, then returns the server's index for it, which i(int) accepts. On failure
    /// the link goes to sbx200hu.a and the exception is rethrown.
    /// </summary>
    public int a(int A_0, string A_1, string A_2)
    {
    SBSAMLIdentityProvider.TElSAMLIdPSSOLink link;
    int index = -1;
        				link = new SBSAMLIdentityProvider.TElSAMLIdPSSOLink();
        
        try
        {
            link.URL = A_1;
            link.RelayState = A_2;
            link.SPIndex = A_0;
            index = server.AddIdPSSOLink(link);
        }
        catch (Exception)
        {
            object item = link;
            sbx200hu.a(ref item);
            link = (SBSAMLIdentityProvider.TElSAMLIdPSSOLink)item;
            throw ;
        }


    return index;
    }

    public void i(int A_0)
    {
        server.RemoveIdPSSOLink(A_0);

    }

    /// <summary>
    /// Registers the user with an empty e-mail, so no identifier is set.
    /// </summary>
    public void a(string A_0, string A_1)
    {
    var self = this;
        { self.a(A_0, "", A_1);
        return; }

    }

    /// <summary>
    /// Adds user A_0 with A_2 to authSource. The e-mail A_1 is stored as the SAML 1.1 emailAddress
    /// name identifier only when it has at least one character. For example, a("u", "", "p") adds
    /// the user and nothing more.
    /// </summary>
    public void a(string A_0, string A_1, string A_2)
    {
        authSource.Add(A_0, A_2);
        string email = A_1;
        int length;
        // A null e-mail fails the string test and counts as length 0, so null and "" behave the
        // same.
        if (!((object)email is string)) {
            length = 0;
        } else {
            length = email.Length;
        }
        if (length > 0)
        {
            authSource.SetIdentifier(A_0, "urn:oasis:names:tc:SAML:1.1:nameid-format:emailAddress", A_1);
        }

    }

    public void o(string A_0)
    {
        authSource.Remove(A_0);

    }

    public void bc()
    {
        authSource.Clear();

    }

    public void bd()
    {
    var self = this;
        // Starting an active server is reported through sbx200hu.b.
        if (server.Active)
        {
            sbx200hu.b(1048579, "The server is already in active state");
        }

        // TLS, IPv6 and dual-stack settings are copied onto the server on each start, so changes
        // made since the last start are picked up here.
        tlsSettings.a(server);
        server.UseIPv6 = socketSettings.w();
        server.SocketSettings.DualStack = dualStack;
        // The certificate stores are filled and attached only when their lists are non-empty, so
        // an empty list leaves the server's previous store setting in place.
        if (tlsCertificates != null && tlsCertificates.g() > 0)
        {
            sbx200h3.a(tlsCertificates, tlsCertStorage, true);
            server.CertStorage = tlsCertStorage;
        }

        if (signingCertificates != null && signingCertificates.g() > 0)
        {
            sbx200h3.a(signingCertificates, signingCertStorage, true);
            server.SigningCertStorage = signingCertStorage;
        }

        // Single certificates are pushed after the stores and before activation, so the server
        // starts with the current set.
        self.b();
        try
        {
            // The hook receives the server before it becomes active. An exception from the hook or
            // from activation goes to sbx200h1.a.
            self.a(0, "SAMLIdPServer.BeforeStartServer.SAMLIdPServer", (object)server);
            server.Active = true;
        }
        catch (Exception ex)
        {
            sbx200h1.a(ex, "Failed to start the server");
        }

    }

    /// <summary>
    /// Stops the server only if it is active. A failure to stop goes to sbx200h1.a.
    /// </summary>
    public void be()
    {
        try
        {
            if (server.Active)
            {
                try
                {
                    server.Active = false;
                }
                catch (Exception ex)
                {
                    sbx200h1.a(ex, "Failed to stop the server");
                }

            }

        }
        finally
        {
            // The finally block empties both stores even when the server was not running or failed
            // to stop. bd() refills them from the lists on the next start.
            tlsCertStorage.Clear();
            signingCertStorage.Clear();
        }

    }

}
