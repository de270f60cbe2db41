/*
 * Receives a path and tag information; the handler writes an Action back by reference.
 */
using System;


namespace SBASN1Tree
{
    public delegate void TSBASN1TagPathHandler(object Sender, TElASN1TagPath Path, TElASN1TagInfo TagInfo, ref TSBASN1TagPathAction Action);

}
