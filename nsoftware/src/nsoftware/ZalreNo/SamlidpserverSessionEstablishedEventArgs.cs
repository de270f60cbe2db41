/*
 * Gives handlers the connection identifier and username when a session is established. Both values
 * are read-only and are filled in internally.
 */
namespace nsoftware.ZalreNo {
  using System;

  public class SamlidpserverSessionEstablishedEventArgs : EventArgs {
    internal String Charset;

    internal long _ConnectionID;

    internal string _Username;


    public long ConnectionID { get { return _ConnectionID; } }
    public string Username { get { return _Username; } }


    public SamlidpserverSessionEstablishedEventArgs() : base () { }
  }
}
