/*
 * Exposes the terminal and environment settings of a TElSimpleSSHClient through paired getter and
 * setter methods that read and write straight through to the client and its TerminalInfo. Every
 * accessor tolerates a missing client: getters return 0, an empty string or false, and setters do
 * nothing. a9 drops both references before calling the base, so the accessors fall back to those
 * defaults afterwards. The byte buffer is held only in this object and starts empty.
 */
using SBSimpleSSH;
using SBSSHTerm;

public class sbx200jq : sbx200r, sbx200js
{
    protected SBSimpleSSH.TElSimpleSSHClient FClient;
    protected SBSSHTerm.TElTerminalInfo FTerminalInfo;
    protected byte[] FData;

    public sbx200jq(SBSimpleSSH.TElSimpleSSHClient client)
    {
        FData = new byte[0];
        FClient = client;
        if (FClient != null)
        {
            // TerminalInfo is read once here, so later accessors use this object rather than
            // reading the client's property again.
            FTerminalInfo = FClient.TerminalInfo;
        }
        else
        {
            FTerminalInfo = null;
        }
    }

    public override void a9()
    {
        FClient = null;
        FTerminalInfo = null;
        base.a9();
    }

    public int ba()
    {
        return (FTerminalInfo != null) ? FTerminalInfo.Cols : 0;
    }

    public void bb(int value)
    {
        if (FTerminalInfo != null)
        {
            FTerminalInfo.Cols = value;
        }
    }

    public int bc()
    {
        return (FTerminalInfo != null) ? FTerminalInfo.Rows : 0;
    }

    public void bd(int value)
    {
        if (FTerminalInfo != null)
        {
            FTerminalInfo.Rows = value;
        }
    }

    public int be()
    {
        return (FTerminalInfo != null) ? FTerminalInfo.Width : 0;
    }

    public void bf(int value)
    {
        if (FTerminalInfo != null)
        {
            FTerminalInfo.Width = value;
        }
    }

    public int bg()
    {
        return (FTerminalInfo != null) ? FTerminalInfo.Height : 0;
    }

    public void bh(int value)
    {
        if (FTerminalInfo != null)
        {
            FTerminalInfo.Height = value;
        }
    }

    public string bi()
    {
        return (FClient != null) ? FClient.Environment.Text : "";
    }

    public void bj(string value)
    {
        if (FClient != null)
        {
            FClient.Environment.Text = value;
        }
    }

    /// <summary>
    /// Always returns null, and bl ignores its value, whereas the other string getters return an
    /// empty string when nothing is attached.
    /// </summary>
    public string bk()
    {
        return null;
    }

    public void bl(string value)
    {
    }

    public string bm()
    {
        return (FTerminalInfo != null) ? FTerminalInfo.TerminalType : "";
    }

    public void bn(string value)
    {
        if (FTerminalInfo != null)
        {
            FTerminalInfo.TerminalType = value;
        }
    }

    public bool bo()
    {
        return (FClient != null) ? FClient.RequestTerminal : false;
    }

    public void bp(bool value)
    {
        if (FClient != null)
        {
            FClient.RequestTerminal = value;
        }
    }

    public byte[] bq()
    {
        return FData;
    }

    public void br(byte[] value)
    {
        // The stored buffer is whatever sbx200hu.a returns for value, which need not be the array
        // passed in.
        FData = sbx200hu.a(value);
    }
}
