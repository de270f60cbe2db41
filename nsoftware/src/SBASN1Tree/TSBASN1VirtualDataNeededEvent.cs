/*
 * The handler writes at most MaxSize bytes into Buffer at Offset and sets Read.
 */
using System;

namespace SBASN1Tree
{
    public delegate void TSBASN1VirtualDataNeededEvent(object Sender, long StartIndex, byte[] Buffer, int Offset, int MaxSize, ref int Read);
}
