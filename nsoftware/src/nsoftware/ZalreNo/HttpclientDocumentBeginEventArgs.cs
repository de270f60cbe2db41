using System;
using System.Security;

namespace nsoftware.ZalreNo {
  /// <summary>
  /// This carries no public data; the event only marks the point in the flow.
  /// </summary>
  public class HttpclientDocumentBeginEventArgs : EventArgs {
    /// <summary>Notifies the application about beginning of document.</summary>
    internal string Charset;
  }
}
