/*
 * Reports a notification as two strings, an event identifier and its parameter. Both are read-only
 * to handlers and are set internally.
 */
namespace nsoftware.ZalreNo {
  using System;

  public class SamlidpserverNotificationEventArgs : EventArgs {
    internal String Charset;

    internal string _EventID;

    internal string _EventParam;


    public string EventID { get { return _EventID; } }
    public string EventParam { get { return _EventParam; } }


    public SamlidpserverNotificationEventArgs() : base () { }
  }
}
