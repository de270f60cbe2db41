/*
 * Receives the information of a tag whose processing has ended.
 */
namespace SBASN1Tree
{
    public delegate void TSBASN1StreamProcessorTagEndEvent(object Sender, TElASN1TagInfo TagInfo);
}
