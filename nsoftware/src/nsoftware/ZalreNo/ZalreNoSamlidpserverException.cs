/*
 * Exception type for this server, built on ZalreNoException with the standard message and
 * inner-exception constructors.
 */
namespace nsoftware.ZalreNo {
  using System;

  [Serializable()]
  public class ZalreNoSamlidpserverException : ZalreNoException {
    public ZalreNoSamlidpserverException() : base() { }

    public ZalreNoSamlidpserverException(string msg) : base(msg) { }
    public ZalreNoSamlidpserverException(string msg, Exception e) : base(msg, e) { }

    /// <summary>
    /// This internal constructor passes an sbx200m straight to the base class.
    /// </summary>
    internal ZalreNoSamlidpserverException(sbx200m e) : base (e) { }
  }
}
