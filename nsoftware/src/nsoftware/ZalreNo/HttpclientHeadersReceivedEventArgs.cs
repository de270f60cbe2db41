using System;
using System.Security;

namespace nsoftware.ZalreNo {
  /// <summary>
  /// This carries no public data; the event only marks the point in the flow.
  /// </summary>
  public class HttpclientHeadersReceivedEventArgs : EventArgs {
  /// <summary>Called when the component has parsed the document headers.</summary>
    internal string Charset;
  }
}
