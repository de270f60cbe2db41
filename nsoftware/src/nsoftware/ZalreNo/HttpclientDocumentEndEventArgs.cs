using System;
using System.Security;

namespace nsoftware.ZalreNo {
  /// <summary>
  /// This carries no public data; the event only marks the point in the flow.
  /// </summary>
  public class HttpclientDocumentEndEventArgs : EventArgs {
    /// <summary>Notifies the application about end of document.</summary>
    internal string Charset;
  }
}
