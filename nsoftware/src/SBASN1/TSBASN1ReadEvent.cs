/*
 * The handler fills Buffer; Size is passed by reference, so the handler can change it.
 */
using System;

namespace SBASN1
{
    public delegate void TSBASN1ReadEvent(object Sender, byte[] Buffer, ref int Size);
}
