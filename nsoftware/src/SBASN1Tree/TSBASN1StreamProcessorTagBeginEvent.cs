/*
 * Receives a tag's information; the handler may set Skip by reference.
 */
namespace SBASN1Tree
{
    public delegate void TSBASN1StreamProcessorTagBeginEvent(object Sender, TElASN1TagInfo TagInfo, ref bool Skip);
}
