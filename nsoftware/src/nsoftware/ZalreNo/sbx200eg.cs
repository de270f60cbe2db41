/*
 * Holds a snapshot of a POP3 server's capabilities. The connecting class calls Load after Open and
 * after Login, and calls Reset on connect and disconnect; the getters expose the stored values. g
 * copies every field from another instance, so a snapshot can be duplicated without a client.
 */
namespace nsoftware.ZalreNo
{
  public class sbx200eg : sbx200ge
  {
    protected internal bool apopSupported;
    protected internal bool available;
    protected internal int expire;
    protected internal bool expireSupported;
    protected internal bool implementationSupported;
    protected internal int loginDelay;
    protected internal bool loginDelaySupported;
    protected internal bool respCodesSupported;
    protected internal bool saslSupported;
    protected internal string implementation;
    protected internal bool topSupported;
    protected internal bool uidlSupported;
    protected internal bool userSupported;
    /// <summary>
    /// Default state: every flag false, expire -1, loginDelay 0 and implementation taken from
    /// sbx200hu.h(). The constructor and Load both start from this state.
    /// </summary>
    protected internal void Reset()
    {
      apopSupported = false;
      available = false;
      expire = -1;
      expireSupported = false;
      implementationSupported = false;
      loginDelay = 0;
      loginDelaySupported = false;
      respCodesSupported = false;
      saslSupported = false;
      implementation = sbx200hu.h();
      topSupported = false;
      uidlSupported = false;
      userSupported = false;
    }

    /// <summary>
    /// Resets first, so a null client leaves the defaults with available false. Otherwise available
    /// becomes true, and each value is read from the client's Ext properties as they stand at the
    /// time of the call.
    /// </summary>
    protected internal void Load(SBPOP3Client.TElPOP3Client client)
    {
      Reset();
      if (client == null)
      {
        return;
      }

      available = true;
      apopSupported = client.ExtAPOPSupported;
      expire = client.ExtExpire;
      expireSupported = client.ExtEXPIRESupported;
      implementationSupported = client.ExtIMPLEMENTATIONSupported;
      loginDelay = client.ExtLoginDelay;
      loginDelaySupported = client.ExtLOGIN_DELAYSupported;
      respCodesSupported = client.ExtRESP_CODESSupported;
      saslSupported = client.ExtSASLSupported;
      implementation = client.ExtImplementation;
      topSupported = client.ExtTOPSupported;
      uidlSupported = client.ExtUIDLSupported;
      userSupported = client.ExtUSERSupported;
    }

    /// <summary>
    /// A null source resets this object, and a source of another type is reported through
    /// sbx200hu.c(). The base class copies its own part before the capability fields are copied.
    /// </summary>
    public override void g(sbx200ge source)
    {
      if (source == null)
      {
        Reset();
        return;
      }
      if (!(source is sbx200eg))
      {
        sbx200hu.c();
      }

      base.g(source);
      apopSupported = (source as sbx200eg).apopSupported;
      available = (source as sbx200eg).available;
      expire = (source as sbx200eg).expire;
      expireSupported = (source as sbx200eg).expireSupported;
      implementationSupported = (source as sbx200eg).implementationSupported;
      loginDelay = (source as sbx200eg).loginDelay;
      loginDelaySupported = (source as sbx200eg).loginDelaySupported;
      respCodesSupported = (source as sbx200eg).respCodesSupported;
      saslSupported = (source as sbx200eg).saslSupported;
      implementation = (source as sbx200eg).implementation;
      topSupported = (source as sbx200eg).topSupported;
      uidlSupported = (source as sbx200eg).uidlSupported;
      userSupported = (source as sbx200eg).userSupported;
    }

    /// <summary>
    /// Creates a blank instance of this type, holding the Reset defaults.
    /// </summary>
    public override sbx200ge f()
    {
      sbx200ge result = new sbx200eg();
      return result;
    }

    public sbx200eg()
    {
      Reset();
    }

    public override void a9()
    {
      base.a9();
    }

    /// <summary>
    /// Plain getters for the snapshot. d() is true only after Load received a non-null client, or
    /// after copying from a snapshot that did.
    /// </summary>
    public bool c()
    {
      bool result = apopSupported;
      return result;
    }

    public bool d()
    {
      bool result = available;
      return result;
    }

    public int e()
    {
      int result = expire;
      return result;
    }

    public bool g()
    {
      bool result = expireSupported;
      return result;
    }

    public bool i()
    {
      bool result = implementationSupported;
      return result;
    }

    public int m()
    {
      int result = loginDelay;
      return result;
    }

    public bool n()
    {
      bool result = loginDelaySupported;
      return result;
    }

    public bool o()
    {
      bool result = respCodesSupported;
      return result;
    }

    public bool p()
    {
      bool result = saslSupported;
      return result;
    }

    public string q()
    {
      string result = implementation;
      return result;
    }

    public bool r()
    {
      bool result = topSupported;
      return result;
    }

    public bool s()
    {
      bool result = uidlSupported;
      return result;
    }

    public bool t()
    {
      bool result = userSupported;
      return result;
    }
  }
}
