/*
 * Keeps a static tick counter and a string splitter that breaks text on one delimiter while
 * dropping chosen characters.
 */
using System;
using System.Collections.Generic;

using MemoryStream = System.IO.MemoryStream;
using Exception = System.Exception;

namespace SBLDAPSClient
{
    public class __Global
    {
        internal static long G_TickCounter = 0;

        internal static void TickCounter()
        {
            G_TickCounter ++;
        }

        /// <summary>
        /// Appends pieces to the caller's List, which must be non-null. Characters in Skip are
        /// dropped before the delimiter test, so a skipped delimiter never splits. Empty pieces
        /// between adjacent delimiters are kept: "a,,b" gives "a", "", "b". A trailing delimiter
        /// adds no empty piece, so "a," gives only "a".
        /// </summary>
        internal static void Split(string InStr, char Delim, char[] Skip, ref SBStringList.TElStringList List)
        {
            string Buf;
            int Len;

            string __with1 = InStr;

            if (InStr != null)
                Len = __with1.Length;
            else
                Len = 0;
            Buf = "";

            int __d2 = Len - 1;
            int i = 0;

            if (i <= __d2)
            {
                __d2 ++;
                do
                {
                    if (!InCharArray(InStr[i], Skip))
                    {
                        if (InStr[i] == Delim)
                        {
                            List.Add(Buf);
                            Buf = "";
                        }
                        else
                        {
                            Buf += new string(InStr[i], 1);
                            // The last non-delimiter character flushes the piece at once, leaving
                            // Buf empty for the check after the loop.
                            if (i == Len - 1)
                            {
                                List.Add(Buf);
                                Buf = "";
                            }
                        }
                    }
                    i ++;
                } while (!(i == __d2));
                // Catches a piece still pending when the final character was skipped.
                if (Buf != "")
                    List.Add(Buf);
            }
        }

        /// <summary>
        /// A null or empty Arr matches nothing.
        /// </summary>
        private static bool InCharArray(char C, char[] Arr)
        {
            int Len;

            if (Arr != null)
                Len = Arr.Length;
            else
                Len = 0;

            int __d1 = Len - 1;
            int i = 0;

            if (i <= __d1)
            {
                __d1 ++;
                do
                {
                    if (Arr[i] == C)
                        return true;
                    i ++;
                } while (!(i == __d1));
            }

            return false;
        }
    }
}
