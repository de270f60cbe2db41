/*
 * Passes the identifier of a connection whose session has closed to handlers as a read-only long.
 */
namespace nsoftware.ZalreNo {
  using System;

  public class SamlidpserverSessionClosedEventArgs : EventArgs {
    internal String Charset;

    internal long _ConnectionID;


    public long ConnectionID { get { return _ConnectionID; } }


    public SamlidpserverSessionClosedEventArgs() : base () { }
  }
}
