/*
 * Reports a tag's type, number, size, data and bit rest; the handler sets Valid.
 */
namespace SBASN1
{
    public delegate void TSBASN1TagEvent(object Sender, short TagType, bool TagConstrained, uint Tag, long Size, byte[] Data, int BitRest, ref bool Valid);
}
