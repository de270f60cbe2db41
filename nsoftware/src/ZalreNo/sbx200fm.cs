/*
 * Wraps a TLS client object in a connection component that turns stored settings into client
 * configuration, opens and closes sessions, and moves data in both directions. A connect call runs
 * PrepareClient, which copies the certificate, CRL and OCSP lists into the client's storages and
 * applies the proxy, socket and TLS settings, then opens the session and records its parameters
 * into connectionInfo. While the handshake runs, the client raises the handler methods. They
 * record server certificates, let the owner accept or reject them, and supply client certificates
 * and keys. Received bytes are kept in outputBytes until the next receive; disconnecting clears
 * the storages so the next connect reloads them.
 */
using System;
using System.IO;
namespace zalreno
{

public class sbx200fm: 
    sbx200hz
{
    /// <summary>
    /// The wrapped client; the constructor subscribes every Handle method to its events, so they
    /// run inside Open and the data calls.
    /// </summary>
    protected SBSimpleSSL.TElSimpleSSLClient sslClient;
    /// <summary>
    /// Set only when the constructor's owner object is an sbx200fl; every event forward checks it
    /// for null first.
    /// </summary>
    protected sbx200fl owner;
    /// <summary>
    /// Holds the bytes of the last successful receive; e() and g() read it.
    /// </summary>
    protected byte[] outputBytes;
    protected sbx200ad proxySettings;
    protected sbx200ae socketSettings;
    /// <summary>
    /// Position of the next certificate HandleCertificateNeeded hands out; PrepareClient resets it
    /// to 0 before each connect.
    /// </summary>
    protected int clientCertIndex;
    protected sbx200af tlsSettings;
    protected sbx200h8 validationHelper;
    protected sbx200bi connectionInfo;
    /// <summary>
    /// Each list has a paired Value field that points either to the owned list or to null, so a
    /// getter can report null while the owned list stays allocated and only gets cleared.
    /// </summary>
    protected sbx200t knownCerts;
    protected sbx200t knownCertsValue;
    protected sbx200t trustedCerts;
    protected sbx200t trustedCertsValue;
    protected sbx200t extraCerts;
    protected sbx200t extraCertsValue;
    protected sbx200ab knownCrls;
    protected sbx200ab knownCrlsValue;
    protected sbx200ac knownOcsps;
    protected sbx200ac knownOcspsValue;
    protected sbx200t clientCerts;
    protected sbx200t clientCertsValue;
    protected sbx200t serverCerts;
    /// <summary>
    /// The storages are filled from the lists in PrepareClient and cleared in ab, so changes to the
    /// lists take effect only at the next connect.
    /// </summary>
    protected SBCustomCertStorage.TElMemoryCertStorage knownCertStorage;
    protected SBCustomCertStorage.TElMemoryCertStorage trustedCertStorage;
    protected SBCustomCertStorage.TElMemoryCertStorage extraCertStorage;
    protected SBCRLStorage.TElMemoryCRLStorage crlStorage;
    protected SBOCSPStorage.TElOCSPResponseStorage ocspStorage;
    protected SBCustomCertStorage.TElMemoryCertStorage clientCertStorage;
    protected sbx200aa auxSettings;
    /// <summary>
    /// Set to 2 for a remote error and 1 otherwise by HandleError; also writable through a(int).
    /// </summary>
    protected int errorOrigin;
    /// <summary>
    /// Starts at 1 in the constructor; HandleError sets 2 for fatal errors and 1 otherwise; also
    /// writable through b(int).
    /// </summary>
    protected int errorFatality;

    /// <summary>
    /// Passes the object to sbx200hu.a by reference and returns what that call leaves in the
    /// reference, cast back to T, so callers can assign the result to the same field.
    /// </summary>
    private static T Release<T>(T value) where T : class
    {
        object item = value;
        sbx200hu.a(ref item);
        return item as T;
    }

    /// <summary>
    /// Records how fatal the error is and where it came from before forwarding the code to the
    /// owner with an empty message, so both values can be read from w() and x() while the owner
    /// handles the error.
    /// </summary>
    protected void HandleError(object sender, int errorCode, bool fatal, bool remote)
    {
        if (fatal)
            errorFatality = 2;
        else
            errorFatality = 1;
        if (remote)
            errorOrigin = 2;
        else
            errorOrigin = 1;
        if (owner != null)
        {
            owner.FireError(errorCode, "");
        }
    }

    /// <summary>
    /// Only the chain's first certificate, or a certificate with no chain, is recorded and put to
    /// the owner; every other certificate in the chain is passed as cvOk without a check.
    /// </summary>
    protected void HandleCertificateValidate(object sender, SBX509.TElX509Certificate certificate, ref SBX509.TSBCertificateValidity validity, ref int reason)
    {
        // Copied on every call so connectionInfo reflects whether the server asked for a client
        // certificate even if the session later fails.
        connectionInfo.afp = sslClient.ConnectionInfo.ClientAuthRequested;
        if ((certificate.Chain != null)?certificate.Chain[0].Equals(certificate):true)
        {
            sbx200h3.a(certificate, serverCerts, true);
            // Starts as not accepted: the owner's handler has to change the flag inside this array
            // to accept the server.
            bool[] accepted = sbx200hu.a(false);
            string host = "";
            // The host shown to the owner is the remote host name, or the remote IP when the name
            // is null or empty; with another sender type it stays empty.
            if (sender is SBSimpleSSL.TElCustomSimpleSSLClient)
            {
                host = (sender as SBSimpleSSL.TElCustomSimpleSSLClient).RemoteHost;
                int hostLength;
                if (host != null)
                    hostLength = host.Length;
                else
                    hostLength = 0;
                if (hostLength == 0)
                {
                    host = (sender as SBSimpleSSL.TElCustomSimpleSSLClient).RemoteIP;
                }
            }
            if (owner != null)
            {
                owner.FireCertificateValidate(host, accepted);
            }
            // On acceptance the client certificate storage is refreshed here, since the server may
            // ask for a certificate next; with no client list set, the storage is emptied.
            if (sbx200hu.a(accepted))
            {
                validity = SBX509.TSBCertificateValidity.cvOk;
                if (clientCertsValue != null)
                    sbx200h3.a(clientCertsValue, clientCertStorage, true);
                else
                    clientCertStorage.Clear();
            }
            else
                validity = SBX509.TSBCertificateValidity.cvInvalid;
        }
        else
        {
            validity = SBX509.TSBCertificateValidity.cvOk;
        }
    }

    /// <summary>
    /// Loads the validator with the current TLS settings and the five storages filled by
    /// PrepareClient, then lets validationHelper adjust it; the storages must already be loaded,
    /// which a(string,int) makes sure of by calling PrepareClient before Open.
    /// </summary>
    protected void HandleCertValidatorPrepared(object sender, ref SBCertValidator.TElX509CertificateValidator validator, SBX509.TElX509Certificate certificate)
    {
        sbx200h2.a(validator, tlsSettings.at(), false, false, 0, knownCertStorage, trustedCertStorage, crlStorage, ocspStorage, extraCertStorage);
        validationHelper.a(validator);
    }

    /// <summary>
    /// Runs after chain validation: appends the validator's log to the existing text in
    /// connectionInfo, records the outcome and reason, and adds the certificate to serverCerts.
    /// </summary>
    protected void HandleCertValidatorFinished(object sender, SBCertValidator.TElX509CertificateValidator validator, SBX509.TElX509Certificate certificate, ref SBX509.TSBCertificateValidity validity, ref int reason)
    {
        connectionInfo.e(connectionInfo.bk() + validator.InternalLogger.Log.Text);
        connectionInfo.l(sbx200h2.a(validity));
        connectionInfo.m(sbx200h2.q(reason));
        connectionInfo.afp = sslClient.ConnectionInfo.ClientAuthRequested;
        sbx200h3.a(certificate, serverCerts, true);
        // The owner is asked only when automatic validation is on; otherwise the validator's
        // verdict stands unchanged.
        if ((sslClient.AutoValidateCertificates) && (owner != null))
        {
            bool[] accepted;
            string host = sslClient.RemoteHost;
            int hostLength;
            if (host != null)
                hostLength = host.Length;
            else
                hostLength = 0;
            if (hostLength == 0)
            {
                host = sslClient.RemoteIP;
            }
            // The flag given to the owner starts from the validator's verdict, so an owner that
            // leaves it alone keeps that verdict; for example, cvOk gives true and stays cvOk,
            // while any other value gives false and becomes cvInvalid.
            if (validity == SBX509.TSBCertificateValidity.cvOk)
            {
                accepted = sbx200hu.a(true);
            }
            else
            {
                accepted = sbx200hu.a(false);
            }
            if (owner != null)
            {
                owner.FireCertificateValidate(host, accepted);
            }
            if (sbx200hu.a(accepted))
            {
                validity = SBX509.TSBCertificateValidity.cvOk;
                if (clientCertsValue != null)
                    sbx200h3.a(clientCerts, clientCertStorage, true);
                else
                    clientCertStorage.Clear();
            }
            else
                validity = SBX509.TSBCertificateValidity.cvInvalid;
        }
        // Called after the owner's decision, whether or not the owner was consulted.
        validationHelper.b(validator);
    }

    /// <summary>
    /// Records the identity the client reports, then answers with the identity from
    /// tlsSettings.an() encoded as UTF-8, a copy of the key from ao(), and the suite number mapped
    /// from ap() by sbx200ix.a.
    /// </summary>
    protected void HandleKeyNeeded(object sender, string identity, ref byte[] identityBytes, ref byte[] key, ref int cipherSuite)
    {
        connectionInfo.f(identity);
        identityBytes = SBStrUtils.__Global.StrToUTF8(tlsSettings.an());
        // The key is cloned, so changes the client makes to it do not reach the stored setting.
        key = SBUtils.__Global.CloneArray(tlsSettings.ao());
        cipherSuite = sbx200ix.a(tlsSettings.ap());
    }

    /// <summary>
    /// Returns the stored client certificates one per call in storage order, then null and a reset
    /// to index 0; with two certificates, the calls give the first, the second, null, then the
    /// first again.
    /// </summary>
    protected void HandleCertificateNeeded(object sender, ref SBX509.TElX509Certificate certificate)
    {
        if ((clientCertStorage != null)?clientCertIndex < clientCertStorage.Count:false)
        {
            certificate = clientCertStorage[clientCertIndex];
            clientCertIndex++;
        }
        else
        {
            certificate = null;
            clientCertIndex = 0;
        }
    }

    /// <summary>
    /// Must run before Open: it resets the certificate cursor, empties serverCerts so only this
    /// session's server certificates remain, and loads each list into its storage.
    /// </summary>
    protected void PrepareClient()
    {
        clientCertIndex = 0;
        serverCerts.Clear();
        sbx200h3.a(knownCerts, knownCertStorage, true);
        sbx200h3.a(trustedCerts, trustedCertStorage, true);
        sbx200h3.a(extraCerts, extraCertStorage, true);
        sbx200h3.a(knownCrls, crlStorage, true);
        sbx200h3.a(knownOcsps, ocspStorage, true);
        sbx200h3.a(clientCerts, clientCertStorage, true);
        // Proxy mode from proxySettings.ad(): 1 and 2 set the socks fields, 3 sets the web tunnel
        // fields, and any other value clears both groups.
        switch (proxySettings.ad())
        {
            case 1:
            case 2:
                {
                    sslClient.UseSocks = proxySettings.ab();
                    sslClient.SocksUserCode = proxySettings.s();
                    sslClient.SocksPassword = proxySettings.t();
                    sslClient.SocksServer = proxySettings.u();
                    sslClient.SocksPort = proxySettings.v();
                    // Socks authentication is switched on only when a user code is set; the
                    // password alone does not turn it on.
                    if (!SBStrUtils.__Global.StringIsEmpty(proxySettings.s()))
                        sslClient.SocksAuthentication = 1;
                    else
                        sslClient.SocksAuthentication = 0;
                    sslClient.SocksUseIPv6 = proxySettings.ag();
                    // Mode 2 selects socks version value 1 and mode 1 selects 0.
                    if (proxySettings.ad() == 2)
                        sslClient.SocksVersion = 1;
                    else
                        sslClient.SocksVersion = 0;
                }
                break;
            case 3:
                {
                    sslClient.WebTunnelUserId = proxySettings.s();
                    sslClient.WebTunnelPassword = proxySettings.t();
                    sslClient.WebTunnelAddress = proxySettings.u();
                    sslClient.WebTunnelPort = proxySettings.v();
                    sslClient.WebTunnelRequestHeaders.Text = proxySettings.w();
                    sslClient.WebTunnelAuthentication = proxySettings.x();
                }
                break;
            default:
                {
                    sslClient.UseSocks = false;
                    sslClient.SocksUserCode = "";
                    sslClient.SocksPassword = "";
                    sslClient.SocksServer = "";
                    sslClient.SocksPort = 0;
                    sslClient.SocksAuthentication = 0;
                    sslClient.SocksUseIPv6 = false;
                    sslClient.WebTunnelUserId = "";
                    sslClient.WebTunnelPassword = "";
                    sslClient.WebTunnelAddress = "";
                    sslClient.WebTunnelPort = 0;
                    sslClient.WebTunnelRequestHeaders.Text = "";
                    sslClient.WebTunnelResponseHeaders.Text = "";
                    sslClient.WebTunnelAuthentication = 0;
                }
                break;
        }
        sslClient.SocketTimeout = socketSettings.r();
        sslClient.LocalAddress = socketSettings.s();
        sslClient.LocalPort = socketSettings.t();
        sslClient.IncomingSpeedLimit = socketSettings.u();
        sslClient.OutgoingSpeedLimit = socketSettings.v();
        sslClient.UseIPv6 = socketSettings.w();
        // Configure runs before the individual suite, curve and version settings, so the settings
        // applied after it override whatever it sets.
        sslClient.Configure(tlsSettings.v());
        ApplyCipherSuites(tlsSettings.ab());
        ApplyCurves(tlsSettings.@as());
        sslClient.Versions = tlsSettings.w();
        sslClient.UseSSLSessionResumption = tlsSettings.ad();
        sslClient.ForceResumeIfDestinationChanges = tlsSettings.ag();
        sslClient.UseExtendedMasterSecret = tlsSettings.aq();
        sslClient.SSLOptions = tlsSettings.x();
        sslClient.RenegotiationAttackPreventionMode = tlsSettings.aa();
        sslClient.AutoValidateCertificates = tlsSettings.av();
        // A zero in tlsSettings.au() is written back as 3 before the test; the client ends up
        // disabled only when au() returns 1.
        if (tlsSettings.au() == 0)
        {
            tlsSettings.h(3);
        }
        sslClient.Enabled = !(tlsSettings.au() == 1);
        // Passes the configured client, with this name, to the inherited a method once all
        // settings are in place.
        a(0, "TLSClient.BeforeOpenSession.TLSClient", sslClient);
    }

    /// <summary>
    /// Called only after a successful Open; in web tunnel mode it also saves the proxy's response
    /// headers and body into proxySettings.
    /// </summary>
    protected void ReadConnectionInfo()
    {
        if (proxySettings.ad() == 3)
        {
            proxySettings.g(sslClient.WebTunnelResponseHeaders.Text);
            proxySettings.h(sslClient.WebTunnelResponseBody);
        }
        connectionInfo.c(sslClient.ConnectionInfo.CiphersuiteName);
        connectionInfo.a(sslClient.ConnectionInfo.EncryptionAlgorithm);
        connectionInfo.a(sslClient.ConnectionInfo.KeyExchangeAlgorithm);
        connectionInfo.a(sslClient.ConnectionInfo.SignatureAlgorithm);
        connectionInfo.a(sslClient.ConnectionInfo.DigestAlgorithm);
        connectionInfo.a(sslClient.ConnectionInfo.Version);
        connectionInfo.i(sslClient.ConnectionInfo.Exportable);
        connectionInfo.h(sslClient.ConnectionInfo.SymmetricKeyBits);
        connectionInfo.i(sslClient.ConnectionInfo.PublicKeyBits);
        connectionInfo.j(sslClient.ConnectionInfo.KeyExchangeKeyBits);
        connectionInfo.k(sslClient.ConnectionInfo.SymmetricBlockSize);
        connectionInfo.j(sslClient.ConnectionInfo.AEADCipher);
        // The session ID is cloned so the recorded value does not share an array with the client.
        connectionInfo.b(SBUtils.__Global.CloneArray(sslClient.ConnectionInfo.SessionID));
        connectionInfo.k(sslClient.ConnectionInfo.ResumedSession);
        connectionInfo.l(sslClient.ConnectionInfo.ConnectionEstablished);
        connectionInfo.m(sslClient.ConnectionInfo.PFSCipher);
        connectionInfo.n(sslClient.ConnectionInfo.ClientAuthenticated);
        connectionInfo.o(sslClient.ConnectionInfo.ServerAuthenticated);
        connectionInfo.p(sslClient.ConnectionInfo.SecureConnection);
        connectionInfo.d(sslClient.ConnectionInfo.NamedECCurveName);
    }

    /// <summary>
    /// Registered with connectionInfo in the constructor, so the sent total is read from the client
    /// at the time it is asked for, not copied once.
    /// </summary>
    protected long GetBytesSent(object sender)
    {
        long result = sslClient.TotalBytesSent;
        return result;
    }

    /// <summary>
    /// Same live delegate as GetBytesSent, for the received total.
    /// </summary>
    protected long GetBytesReceived(object sender)
    {
        long result = sslClient.TotalBytesReceived;
        return result;
    }

    /// <summary>
    /// Allocates a buffer of maxSize through sbx200hu.a and passes size by reference so the client
    /// reports how many bytes it filled; only those bytes are copied to outputBytes.
    /// </summary>
    protected void ReceiveInternal(int maxSize, bool readAll)
    {
        byte[] buffer = null;
        buffer = sbx200hu.a(buffer, maxSize);
        int size = maxSize;
        try
        {
            sslClient.ReceiveData(ref buffer, ref size, readAll);
            // Reached only when ReceiveData returns, so a failed receive leaves outputBytes
            // holding the previous data.
            outputBytes = SBStrUtils.__Global.SBCopy(buffer, 0, size);
        }
        catch (System.Exception ex)
        {
            sbx200h1.a(ex, "Failed to receive data");
        }
    }

    /// <summary>
    /// Parses a list separated by commas or semicolons. A leading '-' disables an entry and a
    /// leading '+' or none enables it; the sign is stripped before matching. Names match
    /// case-insensitively against suite numbers 0 to 241.
    /// </summary>
    protected void ApplyCipherSuites(string suites)
    {
        // Each enabled match takes the current priority and lowers it by one, so earlier entries
        // rank higher; "A;B;-C" gives A 10000 and B 9999, and C is disabled without a priority.
        int priority = 10000;
        string[] entries;
        string entry = SBStrUtils.__Global.StringReplace(suites, ",", ";");
        entries = SBStrUtils.__Global.StringSplit(entry, ';', true);
        if (entries != null)
        {
            for (int i = 0; i < entries.Length; i++)
            {
                entry = entries[i];
                bool enable = true;
                // The sign test reads the character at the index sbx200hu.j() returns, while the
                // removal below always starts at 0.
                if (entry[sbx200hu.j()] == '-')
                {
                    enable = false;
                }
                if ((entry[sbx200hu.j()] == '-')?true:entry[sbx200hu.j()] == '+')
                {
                    entry = SBStrUtils.__Global.StringRemove(entry, 0, 1);
                }
                // "all" switches every suite to the entry's flag without setting priorities, so a
                // list such as "-all;X" disables all suites and then enables X alone.
                if (entry == "all")
                {
                    for (int suite = 0; suite <= 241; suite++)
                    {
                        sslClient[(short)suite] = enable;
                    }
                }
                // Stops at the first name that matches; an entry that matches no name is ignored
                // silently.
                for (int suite = 0; suite <= 241; suite++)
                {
                    if (SBStrUtils.__Global.StringEquals(entry, SBSSLConstants.__Global.SSLCipherSuiteNames[suite], true))
                    {
                        sslClient[(short)suite] = enable;
                        if (enable)
                        {
                            sslClient.set_CipherSuitePriorities((short)suite, priority);
                            priority--;
                        }
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same parsing as ApplyCipherSuites, but for curves 1 to 30 and with no priorities; the name
    /// table is zero-based, hence curve - 1.
    /// </summary>
    protected void ApplyCurves(string curves)
    {
        string[] entries;
        string entry = SBStrUtils.__Global.StringReplace(curves, ",", ";");
        entries = SBStrUtils.__Global.StringSplit(entry, ';', true);
        if (entries != null)
        {
            for (int i = 0; i < entries.Length; i++)
            {
                entry = entries[i];
                bool enable = true;
                if (entry[sbx200hu.j()] == '-')
                {
                    enable = false;
                }
                if ((entry[sbx200hu.j()] == '-')?true:entry[sbx200hu.j()] == '+')
                {
                    entry = SBStrUtils.__Global.StringRemove(entry, 0, 1);
                }
                // "all" sets curves 1 to 30 to the entry's flag, and later entries can change
                // single curves again.
                if (entry == "all")
                {
                    for (int curve = 1; curve <= 30; curve++)
                    {
                        sslClient.set_ECCurves(curve, enable);
                    }
                }
                for (int curve = 1; curve <= 30; curve++)
                {
                    if (SBStrUtils.__Global.StringEquals(entry, SBSSLConstants.__Global.SSLEllipticCurvesNames[curve - 1], true))
                    {
                        sslClient.set_ECCurves(curve, enable);
                        break;
                    }
                }
            }
        }
    }

    public bool d()
    {
        bool result = sslClient.Active;
        return result;
    }

    /// <summary>
    /// Turns the last received bytes into a string with StringOfBytes; g() gives the raw bytes
    /// instead.
    /// </summary>
    public string e()
    {
        string result = SBUtils.__Global.StringOfBytes(outputBytes);
        return result;
    }

    public byte[] g()
    {
        // Returns a copy, so callers cannot change the stored receive buffer.
        byte[] result = SBUtils.__Global.CloneArray(outputBytes);
        return result;
    }

    public sbx200ad i()
    {
        sbx200ad result = proxySettings;
        return result;
    }

    public sbx200ae m()
    {
        sbx200ae result = socketSettings;
        return result;
    }

    public sbx200af n()
    {
        sbx200af result = tlsSettings;
        return result;
    }

    public sbx200bi o()
    {
        sbx200bi result = connectionInfo;
        return result;
    }

    public sbx200t p()
    {
        sbx200t result = knownCertsValue;
        return result;
    }

    /// <summary>
    /// Does nothing when the value is the object the getter returns, so setting the getter's result
    /// back is a no-op. Any other list is copied into the owned list, and null empties the owned
    /// list and makes the getter return null.
    /// </summary>
    public void a(sbx200t value)
    {
        if (value != knownCertsValue)
        {
            if (value != null)
            {
                knownCerts.a(value);
                knownCertsValue = knownCerts;
            }
            else
            {
                knownCerts.Clear();
                knownCertsValue = null;
            }
        }
    }

    public sbx200t q()
    {
        sbx200t result = trustedCertsValue;
        return result;
    }

    /// <summary>
    /// Same rules as the known certificate setter, for trusted certificates.
    /// </summary>
    public void b(sbx200t value)
    {
        if (value != trustedCertsValue)
        {
            if (value != null)
            {
                trustedCerts.a(value);
                trustedCertsValue = trustedCerts;
            }
            else
            {
                trustedCerts.Clear();
                trustedCertsValue = null;
            }
        }
    }

    public sbx200t r()
    {
        sbx200t result = extraCertsValue;
        return result;
    }

    /// <summary>
    /// Same rules, for the extra certificates loaded into the extra storage.
    /// </summary>
    public void c(sbx200t value)
    {
        if (value != extraCertsValue)
        {
            if (value != null)
            {
                extraCerts.a(value);
                extraCertsValue = extraCerts;
            }
            else
            {
                extraCerts.Clear();
                extraCertsValue = null;
            }
        }
    }

    public sbx200ab s()
    {
        sbx200ab result = knownCrlsValue;
        return result;
    }

    /// <summary>
    /// Same rules, for CRLs.
    /// </summary>
    public void a(sbx200ab value)
    {
        if (value != knownCrlsValue)
        {
            if (value != null)
            {
                knownCrls.a(value);
                knownCrlsValue = knownCrls;
            }
            else
            {
                knownCrls.Clear();
                knownCrlsValue = null;
            }
        }
    }

    public sbx200ac t()
    {
        sbx200ac result = knownOcspsValue;
        return result;
    }

    /// <summary>
    /// Same rules, for OCSP responses.
    /// </summary>
    public void a(sbx200ac value)
    {
        if (value != knownOcspsValue)
        {
            if (value != null)
            {
                knownOcsps.a(value);
                knownOcspsValue = knownOcsps;
            }
            else
            {
                knownOcsps.Clear();
                knownOcspsValue = null;
            }
        }
    }

    public sbx200t u()
    {
        sbx200t result = clientCertsValue;
        return result;
    }

    /// <summary>
    /// Same rules, for client certificates; the list reaches clientCertStorage at the next
    /// PrepareClient or when a server certificate is accepted.
    /// </summary>
    public void d(sbx200t value)
    {
        if (value != clientCertsValue)
        {
            if (value != null)
            {
                clientCerts.a(value);
                clientCertsValue = clientCerts;
            }
            else
            {
                clientCerts.Clear();
                clientCertsValue = null;
            }
        }
    }

    /// <summary>
    /// Returns the owned list itself, filled during the handshake and emptied by each
    /// PrepareClient.
    /// </summary>
    public sbx200t v()
    {
        sbx200t result = serverCerts;
        return result;
    }

    public int w()
    {
        int result = errorOrigin;
        return result;
    }

    public void a(int value)
    {
        errorOrigin = value;
    }

    public int x()
    {
        int result = errorFatality;
        return result;
    }

    public void b(int value)
    {
        errorFatality = value;
    }

    public sbx200aa aa()
    {
        sbx200aa result = auxSettings;
        return result;
    }

    protected override string a7(string name)
    {
        string result = base.a7(name);
        return result;
    }

    protected override void a8(string name, string value)
    {
        base.a8(name, value);
    }
    /// <summary>
    /// Creates the client and wires every event handler before building the settings objects, the
    /// lists and the storages.
    /// </summary>
    public sbx200fm(object ownerObject, object context)
        : base(ownerObject, context)
    {
        if (ownerObject is sbx200fl)
        {
            owner = (sbx200fl)ownerObject;
        }
        sslClient = new SBSimpleSSL.TElSimpleSSLClient((SBBaseClasses.TSBComponentBase)null);
        sslClient.OnCertificateValidate += new SBX509.TSBCertificateValidateEvent(HandleCertificateValidate);
        sslClient.OnCertValidatorPrepared += new SBSSLClient.TSBSSLCertValidatorPreparedEvent(HandleCertValidatorPrepared);
        sslClient.OnCertValidatorFinished += new SBSSLClient.TSBSSLCertValidatorFinishedEvent(HandleCertValidatorFinished);
        sslClient.OnKeyNeeded += new SBSSLClient.TSBClientKeyNeededEvent(HandleKeyNeeded);
        sslClient.OnCertificateNeededEx += new SBSSLClient.TSBCertificateNeededExEvent(HandleCertificateNeeded);
        sslClient.OnError += new SBUtils.TSBErrorEvent(HandleError);
        errorFatality = 1;
        proxySettings = new sbx200ad();
        socketSettings = new sbx200ae();
        tlsSettings = new sbx200af();
        auxSettings = new sbx200aa();
        validationHelper = new sbx200h8(socketSettings, proxySettings, tlsSettings);
        connectionInfo = new sbx200bi();
        // The byte counters are supplied as delegates rather than values, so connectionInfo always
        // asks the client for current totals.
        connectionInfo.a(new sbx200iu(GetBytesSent));
        connectionInfo.c(new sbx200iu(GetBytesReceived));
        knownCerts = new sbx200t();
        trustedCerts = new sbx200t();
        extraCerts = new sbx200t();
        knownCrls = new sbx200ab();
        knownOcsps = new sbx200ac();
        clientCerts = new sbx200t();
        // Each Value field starts as an alias of its owned list, so the getters return non-null
        // lists until null is set.
        knownCertsValue = knownCerts;
        trustedCertsValue = trustedCerts;
        extraCertsValue = extraCerts;
        knownCrlsValue = knownCrls;
        knownOcspsValue = knownOcsps;
        clientCertsValue = clientCerts;
        knownCertStorage = new SBCustomCertStorage.TElMemoryCertStorage((SBBaseClasses.Component)null);
        trustedCertStorage = new SBCustomCertStorage.TElMemoryCertStorage((SBBaseClasses.Component)null);
        extraCertStorage = new SBCustomCertStorage.TElMemoryCertStorage((SBBaseClasses.Component)null);
        crlStorage = new SBCRLStorage.TElMemoryCRLStorage();
        ocspStorage = new SBOCSPStorage.TElOCSPResponseStorage();
        clientCertStorage = new SBCustomCertStorage.TElMemoryCertStorage((SBBaseClasses.Component)null);
        serverCerts = new sbx200t();
        clientCertIndex = 0;
        sbx200id.a().h();
    }

    /// <summary>
    /// Releases the client first, then the settings, the lists and the storages, each through
    /// Release, and calls the base cleanup last.
    /// </summary>
    public override void a9()
    {
        sslClient = Release(sslClient);
        proxySettings = Release(proxySettings);
        socketSettings = Release(socketSettings);
        tlsSettings = Release(tlsSettings);
        validationHelper = Release(validationHelper);
        connectionInfo = Release(connectionInfo);
        knownCerts = Release(knownCerts);
        trustedCerts = Release(trustedCerts);
        extraCerts = Release(extraCerts);
        knownCrls = Release(knownCrls);
        knownOcsps = Release(knownOcsps);
        clientCerts = Release(clientCerts);
        knownCertStorage = Release(knownCertStorage);
        trustedCertStorage = Release(trustedCertStorage);
        extraCertStorage = Release(extraCertStorage);
        crlStorage = Release(crlStorage);
        ocspStorage = Release(ocspStorage);
        clientCertStorage = Release(clientCertStorage);
        serverCerts = Release(serverCerts);
        auxSettings = Release(auxSettings);
        base.a9();
    }

    /// <summary>
    /// An empty address goes to sbx200hu.b with code 1048577 before any client setting is touched.
    /// </summary>
    public void a(string address, int port)
    {
        if (sbx200hu.u(address))
        {
            sbx200hu.b(1048577, "No address specified");
        }
        // Configuration has to come before Open, because the handshake events read the storages
        // and settings it loads.
        PrepareClient();
        try
        {
            sslClient.Address = address;
            sslClient.Port = port;
            sslClient.Open();
            // Runs only when Open returns without an exception; failures go to sbx200h1.a with the
            // message "Connection failed".
            ReadConnectionInfo();
        }
        catch (System.Exception ex)
        {
            sbx200h1.a(ex, "Connection failed");
        }
    }

    /// <summary>
    /// The storages are cleared in finally, so they are emptied even when Close fails, and the next
    /// connect reloads them from the lists.
    /// </summary>
    public void ab()
    {
        try
        {
            sslClient.Close(false);
        }
        catch (System.Exception ex)
        {
            sbx200h1.a(ex, "Disconnect failed");
        }
        finally
        {
            knownCertStorage.Clear();
            trustedCertStorage.Clear();
            extraCertStorage.Clear();
            crlStorage.Clear();
            ocspStorage.Clear();
            clientCertStorage.Clear();
        }
    }

    /// <summary>
    /// Sends the text through the client's SendText; exceptions go to sbx200h1.a.
    /// </summary>
    public void c(string text)
    {
        try
        {
            sslClient.SendText(text);
        }
        catch (System.Exception ex)
        {
            sbx200h1.a(ex, "Failed to send data");
        }
    }

    /// <summary>
    /// A null array is sent with length 0 instead of reading Length from null.
    /// </summary>
    public void a(byte[] data)
    {
        try
        {
            SBSimpleSSL.TElSimpleSSLClient client = sslClient;
            int length;
            if (data != null)
                length = data.Length;
            else
                length = 0;
            client.SendData(data, length);
        }
        catch (System.Exception ex)
        {
            sbx200h1.a(ex, "Failed to send data");
        }
    }

    /// <summary>
    /// Sends the stream in chunks of up to 102400 bytes until Read returns 0, so a 250000-byte
    /// stream goes as 102400, 102400 and 45200 bytes.
    /// </summary>
    public void a(Stream stream)
    {
        int read;
        byte[] buffer = null;
        try
        {
            buffer = sbx200hu.a(buffer, 102400);
            do
            {
                int size;
                if (buffer != null)
                    size = buffer.Length;
                else
                    size = 0;
                read = stream.Read(buffer, 0, size);
                if (read > 0)
                {
                    sslClient.SendData(buffer, read);
                }
            }
            while (read > 0);
        }
        catch (System.Exception ex)
        {
            sbx200h1.a(ex, "Failed to send data");
        }
    }

    /// <summary>
    /// The result stays false if SendKeepAlive throws and the exception is handed to sbx200h1.a.
    /// </summary>
    public bool ad()
    {
        bool result = false;
        try
        {
            result = sslClient.SendKeepAlive();
        }
        catch (System.Exception ex)
        {
            sbx200h1.a(ex, "Operation failed");
        }
        return result;
    }

    /// <summary>
    /// Receives up to maxSize bytes with readAll false.
    /// </summary>
    public void c(int maxSize)
    {
        ReceiveInternal(maxSize, false);
    }

    /// <summary>
    /// Same as c(int) but passes readAll as true to the client.
    /// </summary>
    public void d(int maxSize)
    {
        ReceiveInternal(maxSize, true);
    }
}

}
