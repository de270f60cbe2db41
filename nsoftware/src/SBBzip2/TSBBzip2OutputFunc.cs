/*
 * Output callback for Size bytes from StartIndex plus a Param; it returns a bool.
 */
using System;

namespace SBBzip2
{
    public delegate bool TSBBzip2OutputFunc(byte[] Buffer, int StartIndex, int Size, object Param);
}
