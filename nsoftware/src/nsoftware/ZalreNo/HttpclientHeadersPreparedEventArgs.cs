using System;
using System.Security;

namespace nsoftware.ZalreNo {
  /// <summary>
  /// This carries no public data; the event only marks the point in the flow.
  /// </summary>
  public class HttpclientHeadersPreparedEventArgs : EventArgs {
    /// <summary>Called after the request has been composed</summary>
    internal string Charset;
  }
}
