/*
 * Holds plain data types: TLInt keeps digits in a fixed 768-entry array with a length and sign,
 * TRC4RandomContext a state array and two indices, and EElMathException a message.
 */
using System;

namespace SBMath
{
    #pragma warning disable 414
    #pragma warning disable 219

    public class TLInt
    {
        public uint[] Digits = new uint[768];
        public int Length;
        public bool Sign;
        public bool Disposed;
    }

    public struct TRC4RandomContext
    {
        public byte[] S;
        public int I, J;
        public bool RandomInit;

        /// <summary>
        /// S is null in a default struct until this runs, so call it before touching S.
        /// </summary>
        public void Initialize()
        {
            S = new byte[256];
        }
    }

    public class EElMathException : Exception
    {
        public EElMathException(string message) : base(message)
        {
        }
    }

    #pragma warning restore 414
    #pragma warning restore 219
}
