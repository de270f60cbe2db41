/*
 * Writes a buffer to a stream and throws when the stream's position does not advance by exactly
 * the requested count.
 */
using System;
using System.Runtime.CompilerServices;

using System.IO;


namespace SBChSConvBase
{
    public class TElNativeStreamHelper
    {
        /// <summary>
        /// Counts bytes written as the change in Position, so the stream must support Position; for
        /// example, 100 before a 16-byte write and 116 after gives 16.
        /// </summary>
        public static int WriteEx(System.IO.Stream Stream, byte[] Buffer, int Offset, int Count)
        {
            System.Int64 OldPos = Stream.Position;
            Stream.Write(Buffer, Offset, Count);
            int Result = (int)(Stream.Position - OldPos);
            return Result;
        }
            public static void WriteBuffer(System.IO.Stream Stream, byte[] Buffer, int Offset, int Count)
            {
                // A zero or negative Count writes nothing and never throws.
                if (Count > 0)
                {
                    int BytesWritten;
                    BytesWritten = WriteEx(Stream, Buffer, Offset, Count);
                    if (BytesWritten != Count)
                        throw new Exception("Stream write error");
                }
            }
        }
    }
