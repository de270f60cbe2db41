/*
 * The handler signs Hash and returns the result through SignedHash.
 */
namespace SBCAdES
{
    public delegate void TSBCAdESRemoteSignEvent(object Sender, byte[] Hash, ref byte[] SignedHash);
}
