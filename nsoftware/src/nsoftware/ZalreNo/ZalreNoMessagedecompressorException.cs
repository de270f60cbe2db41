/*
 * Exception that the decompressor wrapper throws; besides the standard constructors, an internal
 * one wraps an sbx200m from the inner object.
 */
using System;

namespace nsoftware.ZalreNo {
  [Serializable()]
  public class ZalreNoMessagedecompressorException : ZalreNoException {
    public ZalreNoMessagedecompressorException() : base() {}
    public ZalreNoMessagedecompressorException(string msg) : base(msg) {}
    public ZalreNoMessagedecompressorException(string msg, Exception e) : base(msg, e) {}
    internal ZalreNoMessagedecompressorException(sbx200m e) : base(e) {}
  }
}
