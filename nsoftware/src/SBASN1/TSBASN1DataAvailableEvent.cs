/*
 * Tag callback; the handler sets ReturnData and may replace UserData.
 */
namespace SBASN1
{
    public delegate void TSBASN1DataAvailableEvent(object Sender, byte TagID, long DataLen, ref bool ReturnData, ref object UserData);
}
