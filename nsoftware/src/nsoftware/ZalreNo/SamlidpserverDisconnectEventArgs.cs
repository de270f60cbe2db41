/*
 * Passes the long identifier of a disconnected connection to handlers through a read-only
 * ConnectionID property.
 */
namespace nsoftware.ZalreNo {
  using System;

  public class SamlidpserverDisconnectEventArgs : EventArgs {
    internal String Charset;

    internal long _ConnectionID;


    public long ConnectionID { get { return _ConnectionID; } }


    public SamlidpserverDisconnectEventArgs() : base () { }
  }
}
