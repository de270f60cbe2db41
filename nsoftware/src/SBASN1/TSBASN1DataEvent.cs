/*
 * Passes Count bytes from StartIndex; the handler may set SkipRest.
 */
using System;

namespace SBASN1
{
    public delegate void TSBASN1DataEvent(object Sender, object UserData, byte[] Buffer, int StartIndex, int Count, ref bool SkipRest);
}
