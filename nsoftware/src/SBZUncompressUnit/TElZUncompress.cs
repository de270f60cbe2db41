/*
 * Declares the data types used in inflate decoding. The code type is a small value type that pairs
 * an operation byte and a bit count with a 32-bit value. The inflate_state_s class holds the
 * decoder's mode, bit buffer, window and table arrays as fields.
 */
using SBUtils;

using SBCompressionCommon;

using SBBaseClasses;

using SBZUncompressUnit;

using SBInflate64Unit;



namespace SBZUncompressUnit
{
  public struct code
  {
    public byte op;
    public byte bits;
    public uint val;

    /// <summary>
    /// Stores the arguments unchanged. Since code is a struct, arrays of it hold the values inline,
    /// and a default element has all three fields zero.
    /// </summary>
    public code(byte aOP, byte aBits, uint aVal)
    {
      op = aOP;
      bits = aBits;
      val = aVal;
    }
  }
  /// <summary>
  /// All fields are internal, so only code in this assembly reads or sets them. The arrays stay
  /// null until something assigns them.
  /// </summary>
  public class inflate_state_s
  {
    internal inflate_mode mode;
    internal int last;
    internal int wrap;
    internal int havedict;
    internal uint check;
    internal uint total;
    internal uint wbits;
    internal uint wsize;
    internal uint whave;
    internal uint Write;
    internal uint hold;
    internal uint bits;
    internal uint Length;
    internal uint offset;
    internal uint extra;
    internal byte[] window;
    internal code[] lencode;
    internal code[] distcode;
    internal uint distcodeoffset;
    internal uint lenbits;
    internal uint distbits;
    internal uint ncode;
    internal uint nlen;
    internal uint ndist;
    internal uint have;
    internal int next;
    internal uint[] lens;
    internal uint[] work;
    internal code[] codes;
  }
}
