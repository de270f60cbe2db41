/*
 * Connects a TLS-capable server component to an owner object. The constructor creates the server
 * and subscribes handlers to its events. Each handler turns a server callback into an owner Fire
 * call, keyed by a connection id taken from the client thread that sent it. Settings are kept in
 * fields and plain getters and setters, and can also be read and written by name through the
 * overridden a7 and a8 string accessors. j() pushes the stored settings onto the server and
 * activates it, k() deactivates it and empties the certificate store, and the per-connection calls
 * need an active server in between. Error flags, plus the last queried connection's details and
 * certificates, are kept as shared state that the owner reads back afterwards.
 */
using System;

/// <summary>
/// Wraps a ZalreNo TElSimpleSSLServer and forwards its events to an sbx200bx owner. Settings
/// held here (certificates, client auth mode, extensions, dual stack, socket and TLS settings) only
/// reach the server when j() starts it, so changing them while the server is active has no effect
/// until the next start.
/// </summary>
public class sbx200bz : sbx200hz
{
  /// <summary>
  /// The wrapped server. Every host, port, timeout and UseTLS getter and setter reads or writes it
  /// directly, so those values apply at once, unlike the fields below.
  /// </summary>
  protected SBSSLServer.TElSimpleSSLServer server;
  /// <summary>
  /// Handed to the server in j() only when tlsSettings.ad() returns true; otherwise the server gets
  /// a null pool.
  /// </summary>
  protected SBSessionPool.TElSessionPool sessionPool;
  protected sbx200bx owner;
  /// <summary>
  /// Certificates given to the b(sbx200t) setter are passed to this object's a() method. On start,
  /// j() loads them into certStorage when serverCertificates.g() is positive.
  /// </summary>
  protected sbx200t serverCertificates;
  protected sbx200t currentCertificates;
  /// <summary>
  /// Filled from serverCertificates on each start and emptied by k() on every stop attempt.
  /// </summary>
  protected SBCustomCertStorage.TElMemoryCertStorage certStorage;
  protected sbx200i0 tlsSettings;
  protected sbx200ae socketSettings;
  protected sbx200aa ipv6Settings;
  /// <summary>
  /// Copied to the server's socket settings in j(), and also exposed as the DualStack property
  /// through DualStackSockets.
  /// </summary>
  protected bool dualStack;
  /// <summary>
  /// A list of signed extension names, separated by semicolons or commas, that
  /// HandleExtensionsPrepared parses for every client thread.
  /// </summary>
  protected string tlsExtensions;
  /// <summary>
  /// 0 turns client authentication off, 1 requests a certificate, and any other value requires one;
  /// j() applies the mapping.
  /// </summary>
  protected int clientAuth;
  /// <summary>
  /// 0 until the first error; after that, 1 for a local error and 2 for a remote one.
  /// </summary>
  protected int errorRemote;
  /// <summary>
  /// Starts at 1; HandleError sets it to 2 for a fatal error and back to 1 otherwise.
  /// </summary>
  protected int errorFatal;
  /// <summary>
  /// Null until e() queries a connection; each query replaces it.
  /// </summary>
  protected sbx200bm connectionInfo;
  /// <summary>
  /// Rebuilt by e() from the certificates the server reports for the queried connection.
  /// </summary>
  protected sbx200t clientCertificates;

  protected virtual void HandleOpenConnection(object sender)
  {
    // Every handler checks owner for null because AttachOwner leaves it unset when the
    // constructor's owner object is not an sbx200bx. With no owner, events are simply dropped.
    if (owner != null)
      owner.FireTLSEstablished(GetConnectionId(sender));
  }

  /// <summary>
  /// The close reason is not forwarded; the owner learns only the connection id.
  /// </summary>
  protected virtual void HandleCloseConnection(object sender, SBUtils.TSBCloseReason reason)
  {
    if (owner != null)
      owner.FireTLSShutdown(GetConnectionId(sender));
  }

  protected virtual void HandleAccept(object sender, SBSocket.TElSocket socket, ref bool accept)
  {
    if (owner != null)
    {
      // The ref flag is wrapped in a bool array so the owner can change it inside FireAccept. The
      // possibly changed value is then written back to accept, so the owner's answer is what the
      // server sees.
      bool[] acceptRef = sbx200hu.a(accept);
      owner.FireAccept(socket.RemoteIPAddress, socket.Port, acceptRef);
      accept = sbx200hu.a(acceptRef);
    }
  }

  protected virtual void HandleConnect(object sender, long threadId, SBSocket.TElSocket socket)
  {
    // Unlike most handlers here, the id comes from the threadId argument the server passes, not
    // from GetConnectionId.
    if (owner != null)
      owner.FireConnect(threadId, socket.RemoteIPAddress, socket.Port);
  }

  protected virtual void HandleDisconnect(object sender)
  {
    // Senders that are not client threads reach the owner with id -1.
    if (owner != null)
      owner.FireDisconnect(GetConnectionId(sender));
  }

  protected virtual void HandleError(object sender, int errorCode, bool fatal, bool remote)
  {
    // Records the kind of the last error so that bb() and ba() can report it after FireError
    // returns. For example, a fatal remote error leaves both errorFatal and errorRemote at 2, and
    // a later local non-fatal error sets both to 1.
    if (fatal)
      errorFatal = 2;
    else
      errorFatal = 1;
    if (remote)
      errorRemote = 2;
    else
      errorRemote = 1;
    if (owner != null)
      owner.FireError(GetConnectionId(sender), errorCode, "");
  }

  protected virtual void HandleDataFromClient(object sender, long connectionId, byte[] data)
  {
    // The connection id comes straight from the event arguments.
    if (owner != null)
      owner.FireData(connectionId, data);
  }

  protected virtual void HandleCertificateValidate(object sender, SBX509.TElX509Certificate certificate, ref SBX509.TSBCertificateValidity validity, ref int reason)
  {
    // True when the certificate has no chain or is the chain's first element. Any other chain
    // member is marked cvOk without asking the owner, so the owner decides once per presented
    // chain, on its first certificate.
    if (((certificate.Chain != null) ? certificate.Chain[0].Equals(certificate) : true))
    {
      // Starts as false, so with no owner, or an owner that leaves the flag unchanged, the
      // certificate is marked cvInvalid.
      bool[] acceptRef = sbx200hu.a(false);
      if (owner != null)
        owner.FireCertificateValidate(GetConnectionId(sender), acceptRef);
      if (sbx200hu.a(acceptRef))
        validity = SBX509.TSBCertificateValidity.cvOk;
      else
        validity = SBX509.TSBCertificateValidity.cvInvalid;
    }
    else
      validity = SBX509.TSBCertificateValidity.cvOk;
  }

  protected void HandleException(object sender, Exception exception)
  {
    // Exceptions raised inside the server's own processing go to the same sbx200h1.a call, with
    // the same message, that j() uses when activation fails.
    sbx200h1.a(exception, "Failed to start the server");
  }

  protected virtual void HandleKeyNeeded(object sender, byte[] identity, ref byte[] keyData, ref int keyInfo)
  {
    // Lets the owner supply a pre-shared key and key info for the identity the client sent. Both
    // are offered as string arrays that the owner may change.
    if (owner != null)
    {
      byte[] keyBytes = keyData;
      int keyLength;
      // A null keyData is treated as length zero, so the owner still receives arrays to fill.
      if ((keyBytes != null))
      {
        keyLength = keyBytes.Length;
      }
      else
      {
        keyLength = 0;
      }
      string[] keyStrings = sbx200hu.o(sbx200hu.a(keyBytes, 0, keyLength));
      string[] infoStrings = sbx200hu.o(sbx200ix.a(keyInfo));
      // The identity bytes are decoded as UTF-8 before the owner sees them.
      owner.FireTLSPSK(GetConnectionId(sender), SBStrUtils.__Global.UTF8ToStr(identity), keyStrings, infoStrings);
      // Whatever the owner left in the two arrays is converted back into keyData and keyInfo. If
      // that conversion throws, the handshake gets an empty key and info 0 instead of the
      // exception.
      try
      {
        keyData = sbx200hu.e(sbx200hu.a(keyStrings));
        keyInfo = sbx200ix.a(sbx200hu.a(infoStrings));
      }
      catch (Exception)
      {
        keyData = SBUtils.__Global.EmptyArray();
        keyInfo = 0;
      }
    }
  }

  protected void HandleExtensionsPrepared(object sender, SBSSLCommon.TSBSSLExtensionDisposition disposition)
  {
    // Only client-thread senders carry an SSLServer whose extensions can be adjusted; other
    // senders return without changes.
    if(!(sender is SBSSLServer.TElSimpleSSLServerThread))
    {
      return;
    }
    string extensions = tlsExtensions;
    int extensionsLength;
    if((extensions != null))
    {
      extensionsLength = extensions.Length;
    }
    else
    {
      extensionsLength = 0;
    }
    // A null or empty setting leaves the engine's extension flags as they are.
    if(extensionsLength == 0)
    {
      return;
    }
    string item;
    string[] items;
    int index, bracket, action;
    SBSSLServer.TElSSLServer sslServer = (sender as SBSSLServer.TElSimpleSSLServerThread).SSLServer;
    if(sslServer == null)
    {
      return;
    }
    // Commas are treated like semicolons, so "+ems,-mfl" and "+ems;-mfl" parse the same way.
    item = SBStrUtils.__Global.StringReplace(tlsExtensions, ",", ";");
    items = SBStrUtils.__Global.StringSplit(item, ';', true);
    if(items != null)
    {
      for(index = 0; index < items.Length; index++)
      {
        item = items[index];
        // The first character, read at the index sbx200hu.j() returns, selects the action: '-'
        // gives -1 (disable), '+' gives 1 (enable) and '*' gives 0. An entry starting with any
        // other character is skipped.
        if(item[sbx200hu.j()] == '-')
        {
          action = -1;
        }
        else
        {
          if(item[sbx200hu.j()] == '+')
          {
            action = 1;
          }
          else
          {
            if(item[sbx200hu.j()] == '*')
            {
              action = 0;
            }
            else
            {
              continue;
            }
          }
        }
        // Drops the action character and any text from the first '(' onward, then lowercases the
        // rest. For example, "+MFL(x)" becomes "mfl".
        item = SBStrUtils.__Global.StringSubstring(item, 1);
        bracket = SBStrUtils.__Global.StringIndexOf(item, '(');
        if(bracket >= 0)
        {
          item = SBStrUtils.__Global.StringSubstring(item, 0, bracket);
        }
        item = SBStrUtils.__Global.StringToLower(item);
        // Each recognised name maps to one switch on sslServer.Extensions. Action 0 ('*') matches
        // a name but changes nothing, and unlisted names are ignored. Entries apply in order, so
        // "+ems;-ems" leaves ems disabled.
        if(SBStrUtils.__Global.StringEquals(item, "ecpoints"))
        {
          if(action == 1)
          {
            sslServer.Extensions.ECPoints.Enabled = true;
          }
          else
          {
            if(action == -1)
            {
              sslServer.Extensions.ECPoints.Enabled = false;
            }
          }
        }
        else
        {
          if(SBStrUtils.__Global.StringEquals(item, "reninfo"))
          {
            if(action == 1)
            {
              sslServer.Extensions.RenegotiationInfo.Enabled = true;
            }
            else
            {
              if(action == -1)
              {
                sslServer.Extensions.RenegotiationInfo.Enabled = false;
              }
            }
          }
          else
          {
            if(SBStrUtils.__Global.StringEquals(item, "mfl"))
            {
              if(action == 1)
              {
                sslServer.Extensions.MaxFragmentLength.Enabled = true;
              }
              else
              {
                if(action == -1)
                {
                  sslServer.Extensions.MaxFragmentLength.Enabled = false;
                }
              }
            }
            else
            {
              // strictcert, like stateless further down, sets a plain boolean property rather than
              // an Enabled flag.
              if(SBStrUtils.__Global.StringEquals(item, "strictcert"))
              {
                if(action == 1)
                {
                  sslServer.Extensions.StrictCertRequest = true;
                }
                else
                {
                  if(action == -1)
                  {
                    sslServer.Extensions.StrictCertRequest = false;
                  }
                }
              }
              else
              {
                if(SBStrUtils.__Global.StringEquals(item, "psk"))
                {
                  if(action == 1)
                  {
                    sslServer.Extensions.PreSharedKey.Enabled = true;
                  }
                  else
                  {
                    if(action == -1)
                    {
                      sslServer.Extensions.PreSharedKey.Enabled = false;
                    }
                  }
                }
                else
                {
                  if(SBStrUtils.__Global.StringEquals(item, "keyshare"))
                  {
                    if(action == 1)
                    {
                      sslServer.Extensions.KeyShare.Enabled = true;
                    }
                    else
                    {
                      if(action == -1)
                      {
                        sslServer.Extensions.KeyShare.Enabled = false;
                      }
                    }
                  }
                  else
                  {
                    if(SBStrUtils.__Global.StringEquals(item, "cas"))
                    {
                      if(action == 1)
                      {
                        sslServer.Extensions.CertificateAuthorities.Enabled = true;
                      }
                      else
                      {
                        if(action == -1)
                        {
                          sslServer.Extensions.CertificateAuthorities.Enabled = false;
                        }
                      }
                    }
                    else
                    {
                      if(SBStrUtils.__Global.StringEquals(item, "certstatus"))
                      {
                        if(action == 1)
                        {
                          sslServer.Extensions.CertificateStatus.Enabled = true;
                        }
                        else
                        {
                          if(action == -1)
                          {
                            sslServer.Extensions.CertificateStatus.Enabled = false;
                          }
                        }
                      }
                      else
                      {
                        if(SBStrUtils.__Global.StringEquals(item, "trunchmac"))
                        {
                          if(action == 1)
                          {
                            sslServer.Extensions.TruncatedHMAC.Enabled = true;
                          }
                          else
                          {
                            if(action == -1)
                            {
                              sslServer.Extensions.TruncatedHMAC.Enabled = false;
                            }
                          }
                        }
                        else
                        {
                          if(SBStrUtils.__Global.StringEquals(item, "eccurves"))
                          {
                            if(action == 1)
                            {
                              sslServer.Extensions.ECCurves.Enabled = true;
                            }
                            else
                            {
                              if(action == -1)
                              {
                                sslServer.Extensions.ECCurves.Enabled = false;
                              }
                            }
                          }
                          else
                          {
                            if(SBStrUtils.__Global.StringEquals(item, "stateless"))
                            {
                              if(action == 1)
                              {
                                sslServer.Extensions.StatelessTLS = true;
                              }
                              else
                              {
                                if(action == -1)
                                {
                                  sslServer.Extensions.StatelessTLS = false;
                                }
                              }
                            }
                            else
                            {
                              if(SBStrUtils.__Global.StringEquals(item, "hashtypes"))
                              {
                                if(action == 1)
                                {
                                  sslServer.Extensions.CertHashTypes.Enabled = true;
                                }
                                else
                                {
                                  if(action == -1)
                                  {
                                    sslServer.Extensions.CertHashTypes.Enabled = false;
                                  }
                                }
                              }
                              else
                              {
                                if(SBStrUtils.__Global.StringEquals(item, "heartbeat"))
                                {
                                  if(action == 1)
                                  {
                                    sslServer.Extensions.Heartbeat.Enabled = true;
                                  }
                                  else
                                  {
                                    if(action == -1)
                                    {
                                      sslServer.Extensions.Heartbeat.Enabled = false;
                                    }
                                  }
                                }
                                else
                                {
                                  if(SBStrUtils.__Global.StringEquals(item, "sigalgs"))
                                  {
                                    if(action == 1)
                                    {
                                      sslServer.Extensions.SignatureAlgorithms.Enabled = true;
                                    }
                                    else
                                    {
                                      if(action == -1)
                                      {
                                        sslServer.Extensions.SignatureAlgorithms.Enabled = false;
                                      }
                                    }
                                  }
                                  else
                                  {
                                    if(SBStrUtils.__Global.StringEquals(item, "srp"))
                                    {
                                      if(action == 1)
                                      {
                                        sslServer.Extensions.SRP.Enabled = true;
                                      }
                                      else
                                      {
                                        if(action == -1)
                                        {
                                          sslServer.Extensions.SRP.Enabled = false;
                                        }
                                      }
                                    }
                                    else
                                    {
                                      if(SBStrUtils.__Global.StringEquals(item, "ems"))
                                      {
                                        if(action == 1)
                                        {
                                          sslServer.Extensions.ExtendedMasterSecret.Enabled = true;
                                        }
                                        else
                                        {
                                          if(action == -1)
                                          {
                                            sslServer.Extensions.ExtendedMasterSecret.Enabled = false;
                                          }
                                        }
                                      }
                                      else
                                      {
                                        if(SBStrUtils.__Global.StringEquals(item, "versions"))
                                        {
                                          if(action == 1)
                                          {
                                            sslServer.Extensions.SupportedVersions.Enabled = true;
                                          }
                                          else
                                          {
                                            if(action == -1)
                                            {
                                              sslServer.Extensions.SupportedVersions.Enabled = false;
                                            }
                                          }
                                        }
                                        else
                                        {
                                          if(SBStrUtils.__Global.StringEquals(item, "cookie"))
                                          {
                                            if(action == 1)
                                            {
                                              sslServer.Extensions.Cookie.Enabled = true;
                                            }
                                            else
                                            {
                                              if(action == -1)
                                              {
                                                sslServer.Extensions.Cookie.Enabled = false;
                                              }
                                            }
                                          }
                                          else
                                          {
                                            if(SBStrUtils.__Global.StringEquals(item, "appproto"))
                                            {
                                              if(action == 1)
                                              {
                                                sslServer.Extensions.AppLayerProtocolNegotiation.Enabled = true;
                                              }
                                              else
                                              {
                                                if(action == -1)
                                                {
                                                  sslServer.Extensions.AppLayerProtocolNegotiation.Enabled = false;
                                                }
                                              }
                                            }
                                            else
                                            {
                                              if(SBStrUtils.__Global.StringEquals(item, "oidfilters"))
                                              {
                                                if(action == 1)
                                                {
                                                  sslServer.Extensions.OIDFilters.Enabled = true;
                                                }
                                                else
                                                {
                                                  if(action == -1)
                                                  {
                                                    sslServer.Extensions.OIDFilters.Enabled = false;
                                                  }
                                                }
                                              }
                                            }
                                          }
                                        }
                                      }
                                    }
                                  }
                                }
                              }
                            }
                          }
                        }
                      }
                    }
                  }
                }
              }
            }
          }
        }
      }
    }
  }

  protected long GetConnectionId(object sender)
  {
    long connectionId;
    // Client-thread senders yield their ThreadId, which is the id type the per-connection methods
    // below take; any other sender yields -1.
    if((sender is SBTCPServer.TElTCPServerClientThread))
    {
      connectionId = (sender as SBTCPServer.TElTCPServerClientThread).ThreadId;
    }
    else
    {
      connectionId = -1L;
    }
    return connectionId;
  }

  protected void CheckActive()
  {
    // The first step of every per-connection method. When the server is inactive, it passes code
    // 1048579 and a message to sbx200hu.b, the same code j() uses for the opposite case.
    if(!(server.Active))
    {
      sbx200hu.b(1048579, "The server is not active");
    }
  }

  /// <summary>
  /// Virtual so that a derived class can supply a different server. The constructor calls it before
  /// subscribing handlers, so the returned object receives all of them.
  /// </summary>
  protected virtual SBSSLServer.TElSimpleSSLServer CreateServer()
  {
    SBSSLServer.TElSimpleSSLServer newServer = new SBSSLServer.TElSimpleSSLServer();
    return newServer;
  }

  protected virtual void AttachOwner(object ownerObject, object options)
  {
    // owner stays null unless the object is an sbx200bx.
    if((ownerObject is sbx200bx))
      owner = (sbx200bx) ownerObject;
  }

  public bool ag()
  {
    bool active = server.Active;
    return active;
  }

  public string an()
  {
    string host = server.Host;
    return host;
  }

  public void i(string host)
  {
    server.Host = host;
  }

  public string ao()
  {
    string websiteName = server.CommonName;
    return websiteName;
  }

  /// <summary>
  /// The WebsiteName property maps to the server's CommonName, which the constructor presets.
  /// </summary>
  public void j(string websiteName)
  {
    server.CommonName = websiteName;
  }

  public int ap()
  {
    int port = server.Port;
    return port;
  }

  public void d(int port)
  {
    server.Port = port;
  }

  public int aq()
  {
    // Reads the port the server reports as bound, which can differ from the configured Port that
    // ap() returns.
    int boundPort = server.BoundPort;
    return boundPort;
  }

  public sbx200t @as()
  {
    sbx200t certificates = currentCertificates;
    return certificates;
  }

  public void b(sbx200t certificates)
  {
    // Passing serverCertificates itself, or the object @as() returned, does nothing, so
    // serverCertificates is never passed to its own a() method.
    if(!ReferenceEquals(certificates, currentCertificates) && !ReferenceEquals(certificates, serverCertificates))
    {
      if((certificates != null))
      {
        // Non-null input is passed to serverCertificates.a, and currentCertificates points back at
        // serverCertificates. Null input clears serverCertificates and makes @as() return null
        // until a later non-null call.
        serverCertificates.a(certificates);
        currentCertificates = serverCertificates;
      }
      else
      {
        serverCertificates.Clear();
        currentCertificates = null;
      }
    }
  }

  public bool at()
  {
    bool useTls = server.UseTLS;
    return useTls;
  }

  public void f(bool useTls)
  {
    server.UseTLS = useTls;
  }

  public int au()
  {
    int portRangeFrom = server.PortRangeFrom;
    return portRangeFrom;
  }

  public void f(int portRangeFrom)
  {
    server.PortRangeFrom = portRangeFrom;
  }

  public int av()
  {
    int portRangeTo = server.PortRangeTo;
    return portRangeTo;
  }

  public void g(int portRangeTo)
  {
    server.PortRangeTo = portRangeTo;
  }

  public int ay()
  {
    int sessionTimeout = server.SessionTimeout;
    return sessionTimeout;
  }

  public void h(int sessionTimeout)
  {
    server.SessionTimeout = sessionTimeout;
  }

  public int a6()
  {
    int handshakeTimeout = server.HandshakeTimeout;
    return handshakeTimeout;
  }

  public void i(int handshakeTimeout)
  {
    server.HandshakeTimeout = handshakeTimeout;
  }

  public sbx200af a7()
  {
    sbx200af settings = tlsSettings;
    return settings;
  }

  public sbx200ae a8()
  {
    sbx200ae settings = socketSettings;
    return settings;
  }

  public int ba()
  {
    // Lets the owner read the flags HandleError writes; j(int) and k(int) let it reset them, using
    // the 0/1/2 values described on the fields.
    int remote = errorRemote;
    return remote;
  }

  public void j(int remote)
  {
    errorRemote = remote;
  }

  public int bb()
  {
    int fatal = errorFatal;
    return fatal;
  }

  public void k(int fatal)
  {
    errorFatal = fatal;
  }

  public sbx200bm bc()
  {
    sbx200bm connection = connectionInfo;
    return connection;
  }

  public sbx200t bd()
  {
    sbx200t certificates = clientCertificates;
    return certificates;
  }

  public sbx200aa be()
  {
    sbx200aa settings = ipv6Settings;
    return settings;
  }

  public bool bf()
  {
    bool enabled = dualStack;
    return enabled;
  }

  public void g(bool enabled)
  {
    dualStack = enabled;
  }

  public string bg()
  {
    string extensions = tlsExtensions;
    return extensions;
  }

  public void k(string extensions)
  {
    tlsExtensions = extensions;
  }

  public int bh()
  {
    int authMode = clientAuth;
    return authMode;
  }

  public void l(int authMode)
  {
    clientAuth = authMode;
  }

  protected override string a7(string propName)
  {
    // Reads a property by name for the base class's string interface. String values go through bl,
    // integers through base.f and booleans through ai, and any unmatched name falls through to
    // base.a7.
    string result;
    if(SBStrUtils.__Global.StringEquals(propName, "Host", true))
    {
      result = bl(an());
    }
    else
    {
      if(SBStrUtils.__Global.StringEquals(propName, "WebsiteName", true))
      {
        result = bl(ao());
      }
      else
      {
        if(SBStrUtils.__Global.StringEquals(propName, "Port", true))
        {
          result = base.f(ap());
        }
        else
        {
          if(SBStrUtils.__Global.StringEquals(propName, "UseTLS", true))
          {
            result = ai(at());
          }
          else
          {
            if(SBStrUtils.__Global.StringEquals(propName, "PortRangeFrom", true))
            {
              result = base.f(au());
            }
            else
            {
              if(SBStrUtils.__Global.StringEquals(propName, "PortRangeTo", true))
              {
                result = base.f(av());
              }
              else
              {
                if(SBStrUtils.__Global.StringEquals(propName, "SessionTimeout", true))
                {
                  result = base.f(ay());
                }
                else
                {
                  if(SBStrUtils.__Global.StringEquals(propName, "HandshakeTimeout", true))
                  {
                    result = base.f(a6());
                  }
                  else
                  {
                    if(SBStrUtils.__Global.StringEquals(propName, "TLSExtensions", true))
                    {
                      result = bl(bg());
                    }
                    else
                    {
                      if(SBStrUtils.__Global.StringEquals(propName, "ClientAuth", true))
                      {
                        result = base.f(bh());
                      }
                      else
                      {
                        if(SBStrUtils.__Global.StringEquals(propName, "DualStack", true))
                        {
                          // DualStack reads the dualStack field through the DualStackSockets
                          // property.
                          result = ai(DualStackSockets);
                        }
                        else
                        {
                          result = base.a7(propName);
                        }
                      }
                    }
                  }
                }
              }
            }
          }
        }
      }
    }
    return result;
  }

  protected override void a8(string propName, string propValue)
  {
    // Writes a property by name from a string value. Numeric values are parsed with the current
    // value as the fallback, except Port, whose fallback is 443.
    if(SBStrUtils.__Global.StringEquals(propName, "Host", true))
    {
      i(bm(propValue));
    }
    else
    {
      if(SBStrUtils.__Global.StringEquals(propName, "WebsiteName", true))
      {
        j(bm(propValue));
      }
      else
      {
        if(SBStrUtils.__Global.StringEquals(propName, "Port", true))
        {
          // The parsed long is cast to int before it reaches the server.
          d((int) ((sbx200s) this).a(propValue, 443L));
        }
        else
        {
          if(SBStrUtils.__Global.StringEquals(propName, "UseTLS", true))
          {
            f(b(propValue, true));
          }
          else
          {
            if(SBStrUtils.__Global.StringEquals(propName, "PortRangeFrom", true))
            {
              f((int) ((sbx200s) this).a(propValue, (long) server.PortRangeFrom));
            }
            else
            {
              if(SBStrUtils.__Global.StringEquals(propName, "PortRangeTo", true))
              {
                g((int) ((sbx200s) this).a(propValue, (long) server.PortRangeTo));
              }
              else
              {
                if(SBStrUtils.__Global.StringEquals(propName, "SessionTimeout", true))
                {
                  h((int) ((sbx200s) this).a(propValue, (long) server.SessionTimeout));
                }
                else
                {
                  if(SBStrUtils.__Global.StringEquals(propName, "HandshakeTimeout", true))
                  {
                    i((int) ((sbx200s) this).a(propValue, (long) server.HandshakeTimeout));
                  }
                  else
                  {
                    if(SBStrUtils.__Global.StringEquals(propName, "TLSExtensions", true))
                    {
                      k(bm(propValue));
                    }
                    else
                    {
                      if(SBStrUtils.__Global.StringEquals(propName, "ClientAuth", true))
                      {
                        // The fallback for ClientAuth is the current mode, so it stays unchanged
                        // in that case.
                        l((int) ((sbx200s) this).a(propValue, (long) bh()));
                      }
                      else
                      {
                        if(SBStrUtils.__Global.StringEquals(propName, "DualStack", true))
                        {
                          // The current dualStack value is the fallback passed to b.
                          DualStackSockets = b(propValue, DualStackSockets);
                        }
                        else
                        {
                          base.a8(propName, propValue);
                        }
                      }
                    }
                  }
                }
              }
            }
          }
        }
      }
    }
  }

  /// <summary>
  /// Wraps bf() and g(bool) so the name-based accessors handle the dualStack field through one
  /// property.
  /// </summary>
  protected bool DualStackSockets
  {
    get { return bf(); }
    set { g(value); }
  }

  public sbx200bz(object ownerObject, object options) : base(ownerObject, options)
  {
    // The owner is attached first, then CreateServer runs, and the remaining objects are created
    // before any handler is subscribed.
    AttachOwner(ownerObject, options);
    server = CreateServer();
    sessionPool = new SBSessionPool.TElSessionPool();
    serverCertificates = new sbx200t();
    // Starts as an alias for serverCertificates, so @as() returns a usable object before any
    // setter call.
    currentCertificates = serverCertificates;
    certStorage = new SBCustomCertStorage.TElMemoryCertStorage((SBBaseClasses.Component) null);
    tlsSettings = new sbx200i0();
    socketSettings = new sbx200ae();
    clientCertificates = new sbx200t();
    connectionInfo = null;
    dualStack = false;
    clientAuth = 0;
    // errorRemote keeps its default of 0, so before any error bb() returns 1 and ba() returns 0.
    errorFatal = 1;
    // The default CommonName, which j(string) or the WebsiteName property can replace.
    server.CommonName = "ZalreNo";
    ipv6Settings = new sbx200aa();
    // Handlers are subscribed once for the life of this object; k() does not remove them, so a
    // restarted server still reports to the same owner.
    server.OnAccept += new SBTCPServer.TSBTCPServerAcceptEvent(this.HandleAccept);
    server.OnConnect += new SBTCPServer.TSBTCPServerConnectEvent(this.HandleConnect);
    server.OnDisconnect += new SBTCPServer.TSBTCPServerDisconnectEvent(this.HandleDisconnect);
    server.OnOpenConnection += new SBUtils.TSBOpenConnectionEvent(this.HandleOpenConnection);
    server.OnCloseConnection += new SBUtils.TSBCloseConnectionEvent(this.HandleCloseConnection);
    server.OnSSLError += new SBUtils.TSBErrorEvent(this.HandleError);
    server.OnDataFromClient += new SBSSLServer.TSBSimpleSSLServerDataEvent(this.HandleDataFromClient);
    server.OnCertificateValidate += new SBX509.TSBCertificateValidateEvent(this.HandleCertificateValidate);
    server.OnException += new SBTCPServer.TSBTCPServerInternalExceptionEvent(this.HandleException);
    server.OnKeyNeeded += new SBSSLServer.TSBServerKeyNeededEvent(this.HandleKeyNeeded);
    server.OnExtensionsPrepared += new SBSSLCommon.TSBExtensionsPreparedEvent(this.HandleExtensionsPrepared);
    sbx200id.a().h();
  }

  public override void a9()
  {
    // Each owned object is passed by reference to sbx200hu.a, and the returned reference is stored
    // back in its field before base.a9 runs. owner and currentCertificates are not passed.
    object temp = server;
    sbx200hu.a(ref temp);
    server = (SBSSLServer.TElSimpleSSLServer) temp;
    temp = sessionPool;
    sbx200hu.a(ref temp);
    sessionPool = (SBSessionPool.TElSessionPool) temp;
    temp = tlsSettings;
    sbx200hu.a(ref temp);
    tlsSettings = (sbx200i0) temp;
    temp = socketSettings;
    sbx200hu.a(ref temp);
    socketSettings = (sbx200ae) temp;
    temp = certStorage;
    sbx200hu.a(ref temp);
    certStorage = (SBCustomCertStorage.TElMemoryCertStorage) temp;
    temp = serverCertificates;
    sbx200hu.a(ref temp);
    serverCertificates = (sbx200t) temp;
    temp = connectionInfo;
    sbx200hu.a(ref temp);
    connectionInfo = (sbx200bm) temp;
    temp = clientCertificates;
    sbx200hu.a(ref temp);
    clientCertificates = (sbx200t) temp;
    temp = ipv6Settings;
    sbx200hu.a(ref temp);
    ipv6Settings = (sbx200aa) temp;
    base.a9();
  }

  public virtual void j()
  {
    // The active check runs before any setting is applied to the server.
    if(server.Active)
    {
      sbx200hu.b(1048579, "The server is already in active state");
    }
    // Certificates are loaded into certStorage on every start. Because k() clears the store,
    // serverCertificates is the copy that survives a restart.
    if((serverCertificates != null ? serverCertificates.g() > 0 : false))
    {
      sbx200h3.a(serverCertificates, certStorage, true);
      server.CertStorage = certStorage;
    }
    // TLS options are applied first; tlsSettings.ad() is read again below to decide on the session
    // pool.
    tlsSettings.a(server);
    // UseIPv6 comes from socketSettings.w(), while the dual-stack flag comes from this class's own
    // field.
    server.UseIPv6 = socketSettings.w();
    server.SocketSettings.DualStack = dualStack;
    // Worked cases: clientAuth 0 disables client authentication; 1 enables it with alRequestCert;
    // 2, or any other non-zero value, enables it with alRequireCert.
    if(clientAuth == 0)
    {
      server.ClientAuthentication = false;
    }
    else
    {
      server.ClientAuthentication = true;
      if(clientAuth == 1)
      {
        server.AuthenticationLevel = SBSSLServer.TSBAuthenticationLevel.alRequestCert;
      }
      else
      {
        server.AuthenticationLevel = SBSSLServer.TSBAuthenticationLevel.alRequireCert;
      }
    }
    if(tlsSettings.ad())
    {
      server.SessionPool = sessionPool;
    }
    else
    {
      server.SessionPool = null;
    }
    try
    {
      // The configured server is passed to a(0, ...) with a named hook string just before
      // activation, so code running there sees every setting j() applied.
      a(0, "CTLSServer.BeforeStartServer.TLSServer", (object) server);
      server.Active = true;
    }
    catch(Exception ex)
    {
      // Activation failures are passed to sbx200h1.a with a fixed message.
      sbx200h1.a(ex, "Failed to start the server");
    }
  }

  public virtual void k()
  {
    try
    {
      // Deactivation and its hook call run only for an active server; stopping an inactive one
      // just clears the store.
      if(server.Active)
      {
        try
        {
          a(0, "CTLSServer.BeforeStopServer.TLSServer", (object) server);
          server.Active = false;
        }
        catch(Exception ex)
        {
          sbx200h1.a(ex, "Failed to stop the server");
        }
      }
    }
    finally
    {
      // Runs even when the server was inactive or deactivation threw, so the store is empty after
      // every k() call and the next j() refills it.
      certStorage.Clear();
    }
  }

  public string bj()
  {
    // Returns one line per client the server lists, each ending in "\r\n". With clients "a" and
    // "b" the result is "a\r\nb\r\n"; with none it is "".
    SBStringList.TElStringList clients;
    int index;
    string result = "";
    clients = new SBStringList.TElStringList();
    try
    {
      server.ListClients(clients);
      // last is raised to Count after the check, so the do-while stops once index equals Count.
      // With Count 0 the check fails and the loop body never runs.
      int last = clients.Count - 1;
      index = 0;
      if(index <= last)
      {
        last++;
        do
        {
          result = result + clients[index] + "\r\n";
          index++;
        }
        while(!(index == last));
      }
    }
    finally
    {
      // The temporary list goes to sbx200hu.a in finally, so this also happens when ListClients
      // throws.
      object temp = clients;
      sbx200hu.a(ref temp);
      clients = (SBStringList.TElStringList) temp;
    }
    return result;
  }

  public void e(long connectionId)
  {
    // Loads one connection's details into connectionInfo and clientCertificates, which bc() and
    // bd() then return. The long id is cast to int for the server call.
    CheckActive();
    SBSSLServer.TElSimpleSSLServerConnectionInfo info = new SBSSLServer.TElSimpleSSLServerConnectionInfo();
    SBCustomCertStorage.TElMemoryCertStorage certificates = new SBCustomCertStorage.TElMemoryCertStorage();
    SBX509.TElX509Certificate certificate;
    sbx200v entry;
    byte[] buffer;
    int index;
    object temp;
    try
    {
      server.GetConnectionInfo((int) connectionId, info, certificates);
      // The previous connectionInfo is passed to sbx200hu.a before it is replaced.
      if(connectionInfo != null)
      {
        temp = connectionInfo;
        sbx200hu.a(ref temp);
        connectionInfo = (sbx200bm) temp;
      }
      connectionInfo = new sbx200bm(connectionId, info.Address, info.Port);
      // Cleared before refilling, so only the queried connection's certificates remain. If
      // GetConnectionInfo throws, both fields keep the previous connection's data because they are
      // touched only after it returns.
      clientCertificates.Clear();
      int last = certificates.Count - 1;
      index = 0;
      if(index <= last)
      {
        last++;
        do
        {
          certificate = certificates[index];
          // Each certificate is saved to a byte buffer and wrapped in an sbx200v covering the
          // whole buffer; a null buffer gives length 0.
          buffer = certificate.SaveToBuffer("", 1);
          int bufferLength;
          if((buffer != null))
          {
            bufferLength = buffer.Length;
          }
          else
          {
            bufferLength = 0;
          }
          entry = new sbx200v(buffer, 0, bufferLength);
          clientCertificates.e((object) entry);
          index++;
        }
        while(!(index == last));
      }
    }
    finally
    {
      // Both temporary objects go through sbx200hu.a in finally, whether the query succeeded or
      // not.
      temp = certificates;
      sbx200hu.a(ref temp);
      certificates = (SBCustomCertStorage.TElMemoryCertStorage) temp;
      temp = info;
      sbx200hu.a(ref temp);
      info = (SBSSLServer.TElSimpleSSLServerConnectionInfo) temp;
    }
  }

  public virtual void @as(long connectionId, string text)
  {
    // CheckActive runs outside the try, so its outcome never reaches the sbx200h1.a call labelled
    // "Failed to send data".
    CheckActive();
    try
    {
      server.SendText((int) connectionId, text);
    }
    catch(Exception ex)
    {
      sbx200h1.a(ex, "Failed to send data");
    }
  }

  public virtual void at(long connectionId, byte[] data)
  {
    // Binary counterpart of @as(long, string), with the same guard, cast and error message.
    CheckActive();
    try
    {
      server.SendData((int) connectionId, data);
    }
    catch(Exception ex)
    {
      sbx200h1.a(ex, "Failed to send data");
    }
  }

  public virtual bool au(long connectionId)
  {
    CheckActive();
    // Stays false unless SendKeepAlive returns; the same pattern holds for CloseClient in a(long,
    // bool).
    bool result = default;
    try
    {
      result = server.SendKeepAlive((int) connectionId);
    }
    catch(Exception ex)
    {
      sbx200h1.a(ex, "Failed to send data");
    }
    return result;
  }

  public virtual bool a(long connectionId, bool forced)
  {
    CheckActive();
    bool result = default;
    try
    {
      // forced is passed to CloseClient unchanged, and errors from the call are labelled
      // "Disconnect failed".
      result = server.CloseClient((int) connectionId, forced);
    }
    catch(Exception ex)
    {
      sbx200h1.a(ex, "Disconnect failed");
    }
    return result;
  }
}
