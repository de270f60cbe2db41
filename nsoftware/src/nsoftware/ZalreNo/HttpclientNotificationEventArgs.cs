using System;
using System.Security;

namespace nsoftware.ZalreNo {
  /// <summary>
  /// Handlers only read these values; they are set before the event is raised.
  /// </summary>
  public class HttpclientNotificationEventArgs : EventArgs {
    /// <summary>Notifies the application about underlying information messages.</summary>
    internal string Charset;
    internal string _EventID;
    /// <summary>A unique ID of the event.</summary>
    public string EventID {
      get { return _EventID; }
    }
    internal string _EventParam;
    /// <summary>A parameter of the event.</summary>
    public string EventParam {
      get { return _EventParam; }
    }
  }
}
