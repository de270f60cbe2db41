/*
 * Delegate that takes a byte buffer and returns an integer.
 */
using System;

public delegate int BufferSizeFunc(byte[] Buffer);
