/*
 * Reports a tag header's length, header length and undefined-length flag.
 */
namespace SBASN1
{
    public delegate void TSBASN1TagHeaderEvent(object Sender, byte TagID, long TagLen, int HeaderLen, bool UndefLen);
}
