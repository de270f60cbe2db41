/*
 * Carries the remote address and port of an incoming connection to handlers. Accept is the only
 * writable property, so a handler's choice can be read back after the event returns.
 */
namespace nsoftware.ZalreNo {
  using System;

  public class SamlidpserverAcceptEventArgs : EventArgs {
    /// <summary>
    /// Internal only; no public property exposes it in this class.
    /// </summary>
    internal String Charset;

    internal string _RemoteAddress;

    internal int _RemotePort;

    internal bool _Accept;


    public string RemoteAddress { get { return _RemoteAddress; } }
    public int RemotePort { get { return _RemotePort; } }
    public bool Accept { get { return _Accept; } set { _Accept = value; } }


    public SamlidpserverAcceptEventArgs() : base () { }
  }
}
