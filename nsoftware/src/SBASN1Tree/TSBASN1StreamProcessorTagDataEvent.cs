/*
 * Passes Count bytes of a tag's data from StartIndex; the handler may set SkipRest.
 */
using System;


namespace SBASN1Tree
{
    public delegate void TSBASN1StreamProcessorTagDataEvent(object Sender, TElASN1TagInfo TagInfo, byte[] Buffer, int StartIndex, int Count, ref bool SkipRest);
}
