/*
 * Hands over Size bytes of Buffer, starting at Index, to be written.
 */
using System;

namespace SBArcBase
{
    public delegate void TSBArcWriteEvent(object Sender, byte[] Buffer, int Index, int Size);
}
