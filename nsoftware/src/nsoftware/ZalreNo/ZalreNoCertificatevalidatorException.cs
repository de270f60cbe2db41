using System;

namespace nsoftware.ZalreNo {
  /// <summary>
  /// Represents the exception object that Certificatevalidator component types can throw.
  /// </summary>
  [Serializable]
  public class ZalreNoCertificatevalidatorException : ZalreNoException {

    /// <summary>
    /// These constructors mirror the standard exception constructors. The sbx200m overload is
    /// internal so that only this assembly wraps inner failures.
    /// </summary>
    public ZalreNoCertificatevalidatorException() : base() { }
    public ZalreNoCertificatevalidatorException(string msg) : base(msg) { }

    public ZalreNoCertificatevalidatorException(string msg, Exception e) : base(msg, e) { }
    internal ZalreNoCertificatevalidatorException(sbx200m e) : base(e) { }
  }

}
