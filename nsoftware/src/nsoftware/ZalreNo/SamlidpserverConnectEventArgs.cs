/*
 * Gives handlers the connection identifier, remote address and remote port for a connect event.
 * All three are read-only and are filled through internal fields.
 */
namespace nsoftware.ZalreNo {
  using System;

  public class SamlidpserverConnectEventArgs : EventArgs {
    internal String Charset;

    internal long _ConnectionId;

    internal string _RemoteAddress;

    internal int _RemotePort;


    public long ConnectionId { get { return _ConnectionId; } }
    public string RemoteAddress { get { return _RemoteAddress; } }
    public int RemotePort { get { return _RemotePort; } }


    public SamlidpserverConnectEventArgs() : base () { }
  }
}
