/*
 * Runs a POP3 session through a TElPOP3Client. b(address, port) builds the client with
 * CreateClient, wires its events to the Handle methods, opens the connection and logs in; d()
 * closes the connection and releases the client and its certificate stores. While connected, e()
 * fills messageList with each message's server number and size, and the delete and download
 * methods turn a list position into that number. The TLS handlers pass certificates, pre-shared
 * keys and validation results between the client, the owner's Fire events and connectionInfo.
 * Settings, certificate collections and credentials live in fields that outlast a connection, and
 * each connect copies them into new stores.
 */
using System;
namespace nsoftware.ZalreNo
{
  public class sbx200ee : sbx200hz
  {
    protected sbx200ed owner;
    protected sbx200b4 message;
    protected sbx200ef messageList;
    protected string lastCommand;
    protected bool replyStarted;
    protected string password;
    protected sbx200eg serverInfo;
    protected string username;
    protected int maxLineLength;
    protected bool requestUIDs;
    protected string tempPath;
    protected sbx200bi connectionInfo;
    protected sbx200ad proxySettings;
    protected sbx200t serverCertificates;
    protected sbx200ae socketSettings;
    protected sbx200af tlsSettings;
    protected sbx200h8 validationHelper;
    protected sbx200aa additionalSettings;
    protected sbx200t knownCertificates;
    protected sbx200t clientChain;
    protected sbx200t trustedCertificates;
    protected sbx200ab knownCRLs;
    protected sbx200ac knownOCSPs;
    protected sbx200t additionalCertificates;
    protected SBPOP3Client.TElPOP3Client
    client;
    protected int clientCertIndex;
    protected SBCustomCertStorage.TElMemoryCertStorage
    knownCertStorage;
    protected SBCustomCertStorage.TElMemoryCertStorage
    clientCertStorage;
    protected SBCustomCertStorage.TElMemoryCertStorage
    trustedCertStorage;
    protected SBCRLStorage.TElMemoryCRLStorage
    crlStorage;
    protected SBOCSPStorage.TElOCSPResponseStorage
    ocspStorage;
    protected SBCustomCertStorage.TElMemoryCertStorage
    additionalCertStorage;

    /// <summary>
    /// Passes value to sbx200hu.a by reference and returns whatever is left in that reference, cast
    /// back to T. Callers assign the result back to the field they are releasing.
    /// </summary>
    private static T Release<T>(T value) where T : class
    {
      object released = value;
      sbx200hu.a(ref released);
      return (T) released;
    }

    /// <summary>
    /// Of the values proxySettings.ad() can return, only 3 makes this copy the tunnel's response
    /// headers and body from the client. sbx200iv.a then fills connectionInfo from the client;
    /// b(address, port) calls this right after Open.
    /// </summary>
    protected void UpdateConnectionInfo()
    {
      if (proxySettings.ad() == 3)
      {
        proxySettings.g(client.WebTunnelResponseHeaders.Text);
        proxySettings.h(client.WebTunnelResponseBody);
      }

      sbx200iv.a(client, connectionInfo);
    }

    /// <summary>
    /// Each connect starts from a new client and new stores. The previous parsed message is
    /// released, serverInfo is reset and the list emptied, so no state from an earlier session
    /// remains. clientCertIndex restarts at 0 so HandleCertificateNeededEx begins again at the
    /// first certificate of the chain.
    /// </summary>
    protected void CreateClient(string address, int port)
    {
      message = Release(message);
      serverInfo.Reset();
      messageList.Clear();
      clientCertIndex = 0;
      client = new SBPOP3Client.TElPOP3Client();
      client.OnCertificateNeededEx += new SBSSLClient.TSBCertificateNeededExEvent(HandleCertificateNeededEx);
      client.OnCertificateValidate += new SBX509.TSBCertificateValidateEvent(HandleCertificateValidate);
      client.OnCertValidatorPrepared += new SBSSLClient.TSBSSLCertValidatorPreparedEvent(HandleCertValidatorPrepared);
      client.OnCertValidatorFinished += new SBSSLClient.TSBSSLCertValidatorFinishedEvent(HandleCertValidatorFinished);
      client.OnKeyNeeded += new SBSSLClient.TSBClientKeyNeededEvent(HandleKeyNeeded);
      client.OnError += new SBUtils.TSBErrorEvent(HandleError);
      client.OnLog += new SBPOP3Client.TSBPOP3LogEvent(HandleLog);
      client.OnProgress += new SBTypes.TSBProgressEvent(HandleProgress);
      client.Address = address;
      client.AutoCAPA = SBPOP3Client.TSBPOP3AutoCAPAMode.capaBoth;
      client.MaxLineLength = maxLineLength;
      client.Port = port;
      // sbx200ix.a applies the socket, proxy and TLS settings first, and the switch below then
      // overrides UseSSL and SSLMode from tlsSettings.au().
      sbx200ix.a((SBSimpleSSL.TElCustomSimpleSSLClient) client, socketSettings, proxySettings, tlsSettings);
      // Values 0 and 1 both turn TLS off, 2 selects explicit TLS and 3 implicit TLS; any other
      // value keeps what sbx200ix.a set.
      switch (tlsSettings.au())
      {
        case 0:
        case 1:
          client.UseSSL = false;
          break;
        case 2:
          client.UseSSL = true;
          client.SSLMode = SBSSLCommon.TSBSSLMode.smExplicit;
          break;
        case 3:
          client.UseSSL = true;
          client.SSLMode = SBSSLCommon.TSBSSLMode.smImplicit;
          break;
      }

      // Each collection is loaded into a new memory store, and the handshake handlers read those
      // stores. additionalCertificates is the only one loaded with true as the last argument.
      knownCertStorage = new SBCustomCertStorage.TElMemoryCertStorage();
      sbx200h3.a(knownCertificates, (SBCustomCertStorage.TElCustomCertStorage) knownCertStorage, false);
      clientCertStorage = new SBCustomCertStorage.TElMemoryCertStorage();
      sbx200h3.a(clientChain, (SBCustomCertStorage.TElCustomCertStorage) clientCertStorage, false);
      trustedCertStorage = new SBCustomCertStorage.TElMemoryCertStorage();
      sbx200h3.a(trustedCertificates, (SBCustomCertStorage.TElCustomCertStorage) trustedCertStorage, false);
      crlStorage = new SBCRLStorage.TElMemoryCRLStorage();
      sbx200h3.a(knownCRLs, (SBCRLStorage.TElCustomCRLStorage) crlStorage, false);
      ocspStorage = new SBOCSPStorage.TElOCSPResponseStorage();
      sbx200h3.a(knownOCSPs, ocspStorage, false);
      additionalCertStorage = new SBCustomCertStorage.TElMemoryCertStorage();
      sbx200h3.a(additionalCertificates, (SBCustomCertStorage.TElCustomCertStorage) additionalCertStorage, true);
    }

    /// <summary>
    /// Guard called before operations that need a session. client is null until b(address, port)
    /// creates it, and the null case is reported to sbx200hu.b with code 1048579.
    /// </summary>
    protected void CheckConnected()
    {
      if (client == null)
      {
        sbx200hu.b(1048579, "The client is not connected");
      }
    }

    /// <summary>
    /// The constructor installs this as a delegate on connectionInfo. It reports 0 while no client
    /// exists, so the counter can be read at any time.
    /// </summary>
    protected long GetTotalBytesSent(object sender)
    {
      return client == null ? 0 : client.TotalBytesSent;
    }

    /// <summary>
    /// Counterpart of GetTotalBytesSent for received bytes; it also returns 0 without a client.
    /// </summary>
    protected long GetTotalBytesReceived(object sender)
    {
      return client == null ? 0 : client.TotalBytesReceived;
    }

    /// <summary>
    /// Hands out the client chain one certificate per call, in stored order. Past the end, or with
    /// no storage, it returns null and rewinds. Example: with two stored certificates, calls yield
    /// [0], then [1], then null, and the next call yields [0] again.
    /// </summary>
    protected void HandleCertificateNeededEx(object sender, ref SBX509.TElX509Certificate certificate)
    {
      if (clientCertStorage != null && clientCertIndex < clientCertStorage.Count)
      {
        certificate = clientCertStorage[clientCertIndex];
        clientCertIndex = clientCertIndex + 1;
      }
      else
      {
        certificate = null;
        clientCertIndex = 0;
      }
    }

    /// <summary>
    /// Only a certificate that has no chain, or is the first certificate of its chain, is put to
    /// the owner. Any other certificate is marked cvOk here, so the decision rests on that first
    /// one.
    /// </summary>
    protected void HandleCertificateValidate(object sender, SBX509.TElX509Certificate certificate, ref SBX509.TSBCertificateValidity validity, ref int reason)
    {
      connectionInfo.afp = client.ConnectionInfo.ClientAuthRequested;
      if (certificate.Chain == null || certificate.Chain[0].Equals(certificate))
      {
        // The certificate is added to serverCertificates, which w() exposes and d() clears.
        sbx200h3.a(certificate, serverCertificates, true);
        // The owner's answer comes back through a bool array that starts as false. Without an
        // owner nothing changes it, so the certificate ends up cvInvalid.
        var accept = sbx200hu.a(false);
        if (owner != null)
        {
          string host = string.IsNullOrEmpty(client.RemoteHost) ? client.RemoteIP : client.RemoteHost;
          owner.FireCertificateValidate(host, accept);
        }

        // On acceptance clientCertStorage is reloaded from clientChain, or cleared when
        // clientChain is null.
        if (sbx200hu.a(accept))
        {
          validity = SBX509.TSBCertificateValidity.cvOk;
          if (clientChain != null)
          {
            sbx200h3.a(clientChain, (SBCustomCertStorage.TElCustomCertStorage) clientCertStorage, true);
          }
          else
          {
            clientCertStorage.Clear();
          }
        }
        else
        {
          validity = SBX509.TSBCertificateValidity.cvInvalid;
        }
      }
      else
      {
        validity = SBX509.TSBCertificateValidity.cvOk;
      }
    }

    /// <summary>
    /// Pre-shared-key callback. It records the server's identity hint on connectionInfo. It then
    /// answers with three values from tlsSettings: the identity as UTF-8 bytes, the key passed
    /// through CloneArray, and the cipher suite mapped by sbx200ix.a.
    /// </summary>
    protected void HandleKeyNeeded(object sender, string identityHint, ref byte[] identity, ref byte[] key, ref int cipherSuite)
    {
      connectionInfo.f(identityHint);
      identity = SBStrUtils.__Global.StrToUTF8(tlsSettings.an());
      key = SBUtils.__Global.CloneArray(tlsSettings.ao());
      cipherSuite = sbx200ix.a(tlsSettings.ap());
    }

    /// <summary>
    /// Without an owner, cancel keeps the value the client passed. Otherwise the flag is wrapped in
    /// a bool array so FireProgress can set it, and the result is written back to cancel.
    /// </summary>
    protected void HandleProgress(object sender, long total, long current, ref bool cancel)
    {
      if (owner == null)
      {
        return;
      }

      bool[] cancelFlag = sbx200hu.a(cancel);
      owner.FireProgress(total, current, cancelFlag);
      cancel = sbx200hu.a(cancelFlag);
    }

    /// <summary>
    /// Runs before the validator checks the server chain. sbx200h2.a configures it with
    /// tlsSettings.at() and the additional, trusted, CRL, OCSP and known stores built in
    /// CreateClient, and validationHelper.a then receives it. HandleCertValidatorFinished later
    /// calls validationHelper.b on the same validator.
    /// </summary>
    protected void HandleCertValidatorPrepared(object sender, ref SBCertValidator.TElX509CertificateValidator validator, SBX509.TElX509Certificate certificate)
    {
      sbx200h2.a(validator, tlsSettings.at(), false, false, 0, (SBCustomCertStorage.TElCustomCertStorage) additionalCertStorage,
        (SBCustomCertStorage.TElCustomCertStorage) trustedCertStorage, (SBCRLStorage.TElCustomCRLStorage) crlStorage, ocspStorage,
        (SBCustomCertStorage.TElCustomCertStorage) knownCertStorage);
      validationHelper.a(validator);
    }

    /// <summary>
    /// Only the error code reaches the owner, with an empty message. fatal and remote are not
    /// passed on, and nothing happens without an owner.
    /// </summary>
    protected void HandleError(object sender, int errorCode, bool fatal, bool remote)
    {
      if (owner != null)
      {
        owner.FireError(errorCode, "");
      }
    }

    /// <summary>
    /// The validator's log text is appended to connectionInfo's existing log, its result and reason
    /// are stored in converted form, and the certificate joins serverCertificates. If
    /// AutoValidateCertificates is on and an owner exists, the owner starts from the validator's
    /// verdict and may override it. Otherwise validity stays as the validator left it.
    /// </summary>
    protected void HandleCertValidatorFinished(object sender, SBCertValidator.TElX509CertificateValidator validator, SBX509.TElX509Certificate certificate, ref SBX509.TSBCertificateValidity validity, ref int reason)
    {
      connectionInfo.e(connectionInfo.bk() + validator.InternalLogger.Log.Text);
      connectionInfo.l(sbx200h2.a(validity));
      connectionInfo.m(sbx200h2.q(reason));
      connectionInfo.afp = client.ConnectionInfo.ClientAuthRequested;
      sbx200h3.a(certificate, serverCertificates, true);
      if (client.AutoValidateCertificates && !(owner == null))
      {
        bool[] accept;
        if (validity == SBX509.TSBCertificateValidity.cvOk)
        {
          accept = sbx200hu.a(true);
        }
        else
        {
          accept = sbx200hu.a(false);
        }

        string host = string.IsNullOrEmpty(client.RemoteHost) ? client.RemoteIP : client.RemoteHost;
        owner.FireCertificateValidate(host, accept);
        if (sbx200hu.a(accept))
        {
          validity = SBX509.TSBCertificateValidity.cvOk;
          if (clientChain != null)
          {
            sbx200h3.a(clientChain, (SBCustomCertStorage.TElCustomCertStorage) clientCertStorage, true);
          }
          else
          {
            clientCertStorage.Clear();
          }
        }
        else
        {
          validity = SBX509.TSBCertificateValidity.cvInvalid;
        }
      }

      // This runs whether or not the owner was asked, and pairs with the validationHelper.a call
      // in HandleCertValidatorPrepared.
      validationHelper.b(validator);
    }

    /// <summary>
    /// Turns the client's log into command and reply events. Direction value 0 is taken as a sent
    /// command. After it, the first received line is the reply and any later lines are data, each
    /// tagged with that command. Example: sending LIST and then receiving "+OK 2 messages" and "1
    /// 120" fires FireCommand("LIST"), then FireCommandReply("LIST", "+OK 2 messages"), then
    /// FireCommandReplyData("LIST", "1 120").
    /// </summary>
    protected void HandleLog(object sender, SBPOP3Client.TSBPOP3LogDirection direction, string line)
    {
      // Returning here also skips the updates to lastCommand and replyStarted, so command tracking
      // runs only while an owner exists.
      if (owner == null)
      {
        return;
      }

      if ((int) direction == 0)
      {
        lastCommand = line;
        replyStarted = false;
        owner.FireCommand(line);
      }
      else if (!replyStarted)
      {
        replyStarted = true;
        owner.FireCommandReply(lastCommand, line);
      }
      else
      {
        owner.FireCommandReplyData(lastCommand, line);
      }
    }

    /// <summary>
    /// Reads three settings by name, compared case-insensitively, and converts each value to a
    /// string with f, ai or bl. Any other name goes to the base class.
    /// </summary>
    protected override string a7(string name)
    {
      return SBStrUtils.__Global.StringEqualsIgnoreCase(name, "MaxLineLength")
        ? this.f(maxLineLength)
        : (SBStrUtils.__Global.StringEqualsIgnoreCase(name, "RequestUIDs")
          ? this.ai(requestUIDs)
          : (SBStrUtils.__Global.StringEqualsIgnoreCase(name, "TempPath")
            ? this.bl(tempPath)
            : base.a7(name)));
    }

    /// <summary>
    /// Writes the same three settings, and other names go to the base class. MaxLineLength is
    /// parsed with its current value as the second argument, and the long result is cast to int.
    /// maxLineLength reaches a client only in CreateClient, so a change takes effect on the next
    /// connect.
    /// </summary>
    protected override void a8(string name, string value)
    {
      if (SBStrUtils.__Global.StringEqualsIgnoreCase(name, "MaxLineLength"))
      {
        maxLineLength = (int) this.a(value, (long) maxLineLength);
      }
      else if (SBStrUtils.__Global.StringEqualsIgnoreCase(name, "RequestUIDs"))
      {
        // requestUIDs is read by e() when the list is rebuilt.
        requestUIDs = this.b(value, requestUIDs);
      }
      else if (SBStrUtils.__Global.StringEqualsIgnoreCase(name, "TempPath"))
      {
        // A non-empty tempPath makes b(int index) download through a temporary file instead of
        // memory.
        tempPath = this.bm(value);
      }
      else
      {
        base.a8(name, value);
      }
    }

    /// <summary>
    /// owner is set only when ownerObject is an sbx200ed; in any other case it stays null and every
    /// Fire call in this class is skipped. The settings and collections created here outlast
    /// connections, while client and the stores stay null until CreateClient.
    /// </summary>
    public sbx200ee(object ownerObject, object context) : base(ownerObject, context)
    {
      if (ownerObject is sbx200ed)
      {
        owner = (sbx200ed) ownerObject;
      }

      client = null;
      clientCertIndex = 0;
      knownCertStorage = null;
      clientCertStorage = null;
      trustedCertStorage = null;
      crlStorage = null;
      ocspStorage = null;
      additionalCertStorage = null;
      message = null;
      messageList = new sbx200ef();
      lastCommand = sbx200hu.h();
      replyStarted = false;
      password = sbx200hu.h();
      serverInfo = new sbx200eg();
      username = sbx200hu.h();
      // Default line-length limit, copied to the client on each connect.
      maxLineLength = 10000;
      requestUIDs = false;
      tempPath = sbx200hu.h();
      connectionInfo = new sbx200bi();
      // connectionInfo reads byte counts through these delegates, which return 0 while no client
      // exists.
      connectionInfo.a(new sbx200iu(GetTotalBytesSent));
      connectionInfo.c(new sbx200iu(GetTotalBytesReceived));
      proxySettings = new sbx200ad();
      socketSettings = new sbx200ae();
      tlsSettings = new sbx200af();
      // validationHelper receives the socket, proxy and TLS settings objects created just above.
      validationHelper = new sbx200h8(socketSettings, proxySettings, tlsSettings);
      knownCertificates = new sbx200t();
      clientChain = new sbx200t();
      trustedCertificates = new sbx200t();
      knownCRLs = new sbx200ab();
      knownOCSPs = new sbx200ac();
      additionalCertificates = new sbx200t();
      serverCertificates = new sbx200t();
      additionalSettings = new sbx200aa();
      sbx200id.a().h();
    }

    /// <summary>
    /// d() runs inside try, so the fields are still released in finally even if disconnecting
    /// fails. base.a9() runs last, after this class's own fields.
    /// </summary>
    public override void a9()
    {
      try
      {
        d();
      }
      finally
      {
        serverInfo = Release(serverInfo);
        message = Release(message);
        messageList = Release(messageList);
        serverCertificates = Release(serverCertificates);
        additionalCertificates = Release(additionalCertificates);
        knownOCSPs = Release(knownOCSPs);
        knownCRLs = Release(knownCRLs);
        trustedCertificates = Release(trustedCertificates);
        clientChain = Release(clientChain);
        knownCertificates = Release(knownCertificates);
        tlsSettings = Release(tlsSettings);
        socketSettings = Release(socketSettings);
        proxySettings = Release(proxySettings);
        validationHelper = Release(validationHelper);
        connectionInfo = Release(connectionInfo);
        additionalSettings = Release(additionalSettings);

        base.a9();
      }
    }

    /// <summary>
    /// The order matters: the client must exist before the base hooks receive it, and credentials
    /// and FireBeforeAuth must come before Login. Capabilities are loaded both after Open and after
    /// Login.
    /// </summary>
    public void b(string address, int port)
    {
      // An address that sbx200hu.u rejects is reported as 1048577, and an existing client as
      // 1048579.
      if (sbx200hu.u(address))
      {
        sbx200hu.b(1048577, "No address specified");
      }

      if (client != null)
      {
        sbx200hu.b(1048579, "The component is already connected");
      }

      CreateClient(address, port);
      a(0, "POP3Client.BeforeConnect.Client", (object) client);

      try
      {
        // Open failures go to sbx200h1.a; the steps after this block run only if that call
        // returns.
        client.Open();
      }
      catch (Exception ex)
      {
        sbx200h1.a(ex);
      }

      UpdateConnectionInfo();
      // Capabilities are read now and read again after Login, because the client is set to request
      // CAPA both before and after login.
      serverInfo.Load(client);
      a(0, "POP3Client.AfterConnect.Client", (object) client);
      client.Username = username;
      // A password starting with "oauth:" switches to XOAUTH2: the mechanism is enabled and given
      // priority 100, and the text after the six-character prefix is sent as the token.
      if (!SBStrUtils.__Global.StringStartsWith(password, "oauth:", true))
      {
        client.Password = password;
      }
      else
      {
        client.set_Authorization(4, true);
        client["XOAUTH2"] = true;
        client.set_SASLMechanismPriorities("XOAUTH2", 100);
        client.Password = SBStrUtils.__Global.StringSubstring(password, sbx200hu.j() + 6);
      }

      if (owner != null)
      {
        // FireBeforeAuth fires after the credentials are set and before Login. An owner can still
        // change them here through a(string) and b(string), which also update the live client.
        owner.FireBeforeAuth();
      }

      try
      {
        client.Login();
      }
      catch (Exception ex)
      {
        sbx200h1.a(ex);
      }

      serverInfo.Load(client);
      a(0, "POP3Client.AfterLogin.Client", (object) client);
    }

    /// <summary>
    /// Deletes by list position. The entry's server message number from g() is used for the delete,
    /// and then the entry is removed, so later positions shift down by one. Example: with entries
    /// for messages 1, 2 and 3, a(0) deletes message 1 and message 2 moves to position 0.
    /// </summary>
    public void a(int index)
    {
      CheckConnected();
      int messageIndex = messageList.a(index).g();
      client.DeleteMessage(messageIndex);
      messageList.RemoveAt(index);
    }

    /// <summary>
    /// Returns at once when there is no client. serverInfo and the list are reset before Close so
    /// they are empty even if Close fails. The finally block releases the client and all six stores
    /// from CreateClient.
    /// </summary>
    public void d()
    {
      if (client == null)
      {
        return;
      }

      serverInfo.Reset();
      messageList.Clear();
      try
      {
        try
        {
          serverCertificates.Clear();
          client.Close(false);
        }
        catch (Exception ex)
        {
          sbx200h1.a(ex);
        }
      }
      finally
      {
        client = Release(client);
        additionalCertStorage = Release(additionalCertStorage);
        trustedCertStorage = Release(trustedCertStorage);
        crlStorage = Release(crlStorage);
        ocspStorage = Release(ocspStorage);
        clientCertStorage = Release(clientCertStorage);
        knownCertStorage = Release(knownCertStorage);
      }
    }

    /// <summary>
    /// The list is emptied before the connection check and the request, so after any failure it
    /// stays empty. Each entry gets the server's message number and size, in the order the server
    /// lists them.
    /// </summary>
    public void e()
    {
      SBPOP3Client.TSBPOP3MessageSize[] sizes = null;
      SBPOP3Client.TSBPOP3MessageID[] ids = null;
      messageList.Clear();
      CheckConnected();
      int i;
      sbx200hb info;
      try
      {
        client.GetMessageList(ref sizes);
      }
      catch (Exception ex)
      {
        sbx200h1.a(ex);
      }

      if (sizes != null)
      {
        i = 0;
        while (i < sizes.Length)
        {
          info = new sbx200hb();
          info.a(sizes[i].Index);
          info.a(sizes[i].Size);
          messageList.e(info);
          i++;
        }
      }

      // UIDs are fetched only when RequestUIDs is set and the server supports UIDL. Each ID is
      // attached to the list entry at the same position.
      if (requestUIDs && client.ExtUIDLSupported)
      {
        client.GetMessageIDList(ref ids);
        if (ids != null)
        {
          i = 0;
          while (i < ids.Length)
          {
            messageList.a(i).a(ids[i].ID);
            i++;
          }
        }
      }
    }

    /// <summary>
    /// Ping errors are not routed through sbx200h1.a here, unlike the other requests.
    /// </summary>
    public void g()
    {
      CheckConnected();
      client.Ping();
    }

    /// <summary>
    /// Downloads the message at list position index into the stream sbx200h1.c opens for fileName,
    /// and releases that stream whether or not the download fails. sbx200m exceptions pass through
    /// unchanged; any other exception goes to sbx200h1.a.
    /// </summary>
    public void a(int index, string fileName)
    {
      CheckConnected();
      try
      {
        System.IO.Stream stream = sbx200h1.c(fileName);
        try
        {
          client.ReceiveMessage(messageList.a(index).g(), stream);
        }
        finally
        {
          stream = Release(stream);
        }
      }
      catch (sbx200m)
      {
        throw;
      }
      catch (Exception ex)
      {
        sbx200h1.a(ex);
      }
    }

    public void b(int index)
    {
      // The previous parsed message is released first, before the connection check.
      message = Release(message);
      CheckConnected();
      // With TempPath set, the message is saved to a GUID-named file under that folder, and the
      // file is handed to sbx200hu.k in finally even if parsing fails. Without TempPath, the
      // message is buffered in memory.
      if (!sbx200hu.u(tempPath))
      {
        string tempFile = SBStrUtils.__Global.PathConcatenate(tempPath, SBUtils.__Global.GenerateGUID());
        try
        {
          a(index, tempFile);
          sbx200cd loader = new sbx200cd(null, null);
          try
          {
            loader.b(tempFile);
            // a(sbx200b4) passes the parsed result to message.g instead of storing the loader's
            // own instance, and the loader is released afterwards.
            a(loader.ay());
          }
          finally
          {
            loader = Release(loader);
          }
        }
        finally
        {
          sbx200hu.k(tempFile);
        }
      }
      else
      {
        System.IO.Stream stream = new System.IO.MemoryStream();
        try
        {
          a(index, stream);
          // Writing leaves the MemoryStream positioned after the data, so it is rewound for the
          // loader to read from the start.
          SBStreams.__Global.StreamRewind(stream);
          sbx200cd loader = new sbx200cd(null, null);
          try
          {
            loader.b(stream);
            a(loader.ay());
          }
          finally
          {
            loader = Release(loader);
          }
        }
        finally
        {
          stream = Release(stream);
        }
      }
    }

    /// <summary>
    /// Writes into a stream the caller owns; the stream is neither rewound nor released here. Every
    /// exception, sbx200m included, goes to sbx200h1.a.
    /// </summary>
    public void a(int index, System.IO.Stream stream)
    {
      CheckConnected();
      try
      {
        client.ReceiveMessage(messageList.a(index).g(), stream);
      }
      catch (Exception ex)
      {
        sbx200h1.a(ex);
      }
    }

    /// <summary>
    /// The bytes come from the memory buffer through sbx200h1.b. If a non-sbx200m exception goes to
    /// sbx200h1.a and that call returns, the result stays null.
    /// </summary>
    public byte[] c(int index)
    {
      CheckConnected();
      System.IO.Stream stream;
      byte[] result = null;
      try
      {
        stream = new System.IO.MemoryStream();
        try
        {
          client.ReceiveMessage(messageList.a(index).g(), stream);
          result = sbx200h1.b(stream);
        }
        finally
        {
          stream = Release(stream);
        }
      }
      catch (sbx200m)
      {
        throw;
      }
      catch (Exception ex)
      {
        sbx200h1.a(ex);
      }

      return result;
    }

    /// <summary>
    /// Restores messages marked for deletion on the server. a(int) has already removed their
    /// entries, so the list is rebuilt with e().
    /// </summary>
    public void i()
    {
      CheckConnected();
      client.Undelete();
      e();
    }

    /// <summary>
    /// These getters return the live field objects, so callers change the component's own
    /// collections and settings.
    /// </summary>
    public sbx200t m()
    {
      sbx200t result = knownCertificates;
      return result;
    }

    public sbx200t n()
    {
      sbx200t result = clientChain;
      return result;
    }

    public sbx200bi o()
    {
      sbx200bi result = connectionInfo;
      return result;
    }

    public sbx200t p()
    {
      sbx200t result = trustedCertificates;
      return result;
    }

    public sbx200ab q()
    {
      sbx200ab result = knownCRLs;
      return result;
    }

    public sbx200ac r()
    {
      sbx200ac result = knownOCSPs;
      return result;
    }

    public sbx200b4 s()
    {
      sbx200b4 result = message;
      return result;
    }

    public sbx200ef t()
    {
      sbx200ef result = messageList;
      return result;
    }

    /// <summary>
    /// Returns the password as it was set, including any "oauth:" prefix.
    /// </summary>
    public string u()
    {
      string result = password;
      return result;
    }

    public sbx200ad v()
    {
      sbx200ad result = proxySettings;
      return result;
    }

    public sbx200t w()
    {
      sbx200t result = serverCertificates;
      return result;
    }

    public sbx200eg x()
    {
      sbx200eg result = serverInfo;
      return result;
    }

    public sbx200ae aa()
    {
      sbx200ae result = socketSettings;
      return result;
    }

    public sbx200af ab()
    {
      sbx200af result = tlsSettings;
      return result;
    }

    public sbx200t ad()
    {
      sbx200t result = additionalCertificates;
      return result;
    }

    public string ag()
    {
      string result = username;
      return result;
    }

    public sbx200aa an()
    {
      sbx200aa result = additionalSettings;
      return result;
    }

    /// <summary>
    /// Every collection setter below follows this pattern. Passing the current instance does
    /// nothing, and null releases the field. Any other value is loaded into the field's own object
    /// through a, creating that object first if the field is null, so the field never refers to
    /// value itself.
    /// </summary>
    public void a(sbx200t value)
    {
      if ((object) value == (object) knownCertificates)
      {
        return;
      }

      if (value == null)
      {
        knownCertificates = Release(knownCertificates);
      }
      else
      {
        if (knownCertificates == null)
        {
          knownCertificates = new sbx200t();
        }

        knownCertificates.a(value);
      }
    }

    public void b(sbx200t value)
    {
      if ((object) value == (object) clientChain)
      {
        return;
      }

      if (value == null)
      {
        clientChain = Release(clientChain);
      }
      else
      {
        if (clientChain == null)
        {
          clientChain = new sbx200t();
        }

        clientChain.a(value);
      }
    }

    public void c(sbx200t value)
    {
      if ((object) value == (object) trustedCertificates)
      {
        return;
      }

      if (value == null)
      {
        trustedCertificates = Release(trustedCertificates);
      }
      else
      {
        if (trustedCertificates == null)
        {
          trustedCertificates = new sbx200t();
        }

        trustedCertificates.a(value);
      }
    }

    public void a(sbx200ab value)
    {
      if ((object) value == (object) knownCRLs)
      {
        return;
      }

      if (value == null)
      {
        knownCRLs = Release(knownCRLs);
      }
      else
      {
        if (knownCRLs == null)
        {
          knownCRLs = new sbx200ab();
        }

        knownCRLs.a(value);
      }
    }

    public void a(sbx200ac value)
    {
      if ((object) value == (object) knownOCSPs)
      {
        return;
      }

      if (value == null)
      {
        knownOCSPs = Release(knownOCSPs);
      }
      else
      {
        if (knownOCSPs == null)
        {
          knownOCSPs = new sbx200ac();
        }

        knownOCSPs.a(value);
      }
    }

    /// <summary>
    /// Same pattern as the collection setters, but the value is loaded through g, the copy method
    /// that sbx200eg also overrides.
    /// </summary>
    public void a(sbx200b4 value)
    {
      if ((object) value == (object) message)
      {
        return;
      }

      if (value == null)
      {
        message = Release(message);
      }
      else
      {
        if (message == null)
        {
          message = new sbx200b4();
        }

        message.g((sbx200ge) value);
      }
    }

    /// <summary>
    /// The password goes straight to a live client. The "oauth:" check in b(address, port) runs
    /// only at connect, so a prefixed value set while connected is passed on as is.
    /// </summary>
    public void a(string value)
    {
      password = value;
      if (client != null)
      {
        client.Password = value;
      }
    }

    public void d(sbx200t value)
    {
      if ((object) value == (object) additionalCertificates)
      {
        return;
      }

      if (value == null)
      {
        additionalCertificates = Release(additionalCertificates);
      }
      else
      {
        if (additionalCertificates == null)
        {
          additionalCertificates = new sbx200t();
        }

        additionalCertificates.a(value);
      }
    }

    /// <summary>
    /// The username goes to a live client at once and is used again on the next connect.
    /// </summary>
    public void b(string value)
    {
      username = value;
      if (client != null)
      {
        client.Username = value;
      }
    }
  }
}
