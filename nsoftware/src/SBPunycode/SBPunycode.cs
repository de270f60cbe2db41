/*
 * Converts domain names between Unicode and ASCII form. ToASCII splits a name on dots and turns
 * each label containing characters other than letters, digits, '-', ':' and '_' into "xn--" plus
 * its Punycode encoding; ToUnicode strips that prefix and decodes. The string wrappers
 * PunycodeEncode and PunycodeDecode copy data into 256-slot char buffers and call the internal
 * routines, which share Adapt and the digit helpers and report the used length back through
 * OutLen. Strings accepted by the IPv4 or IPv6 checks pass through ToASCII unchanged. Failures
 * raise EElPunycodeError with code 1 (invalid input), 2 (buffer too small) or 3 (arithmetic
 * overflow).
 */
using System;

using SBUtils;
using SBStrUtils;
using SBBaseClasses;
using SBPunycode;

namespace SBPunycode
{
    public partial class __Global
    {
        /// <summary>
        /// Returns "" for null or empty input and for input longer than 255 characters; otherwise
        /// returns the encoded label without the "xn--" prefix. The case-flag array has length 0,
        /// so the encoder copies basic characters as they are.
        /// </summary>
        public static string PunycodeEncode(string Input)
        {
            int m_InpLen, m_OutLen, i;
            char[] m_Output = null;
            bool[] m_CaseFlags = null;
            string Result = "";
            SBUtils.__Global.SetLength(ref m_CaseFlags, 0);
            int iqr = Input != null ? Input.Length : 0;
            m_InpLen = iqr;
            if (m_InpLen < 1 | m_InpLen > 255)
                return Result;
            try
            {
                // The encoder throws code 2 when its output would exceed these 256 slots, and the
                // exception leaves this method after the finally releases the buffer.
                m_OutLen = 256;
                SBUtils.__Global.SetLength(ref m_Output, m_OutLen);
                PunycodeEncodeInternal(Input, m_InpLen, m_CaseFlags, ref m_Output, ref m_OutLen);
                // OutLen now holds the count the encoder actually wrote, so only that prefix of
                // the buffer becomes the result.
                iqr = m_OutLen - 1;
                for (i = 0; i <= iqr; i++)
                    Result += (new string(m_Output[i], 1));
            }
            finally
            {
                SBUtils.__Global.ReleaseArray(ref m_Output);
            }
            return Result;
        }

        /// <summary>
        /// There is no input-length limit here. Null or empty input gives "", and decoded output is
        /// capped at 256 characters, beyond which the decoder throws code 2.
        /// </summary>
        public static string PunycodeDecode(string Input)
        {
            int m_InpLen, m_OutLen, i;
            char[] m_Input = null;
            char[] m_Output = null;
            bool[] m_CaseFlags = null;
            string Result = "";
            int iqr = Input != null ? Input.Length : 0;
            m_InpLen = iqr;
            SBUtils.__Global.SetLength(ref m_CaseFlags, 0);
            try
            {
                // The internal decoder takes a char array, so the string is copied into one first.
                SBUtils.__Global.SetLength(ref m_Input, m_InpLen);
                int iqr2 = m_InpLen - 1;
                for (i = 0; i <= iqr2; i++)
                    m_Input[i - 0] = Input[i];
                m_OutLen = 256;
                SBUtils.__Global.SetLength(ref m_Output, m_OutLen);
                PunycodeDecodeInternal(m_Input, m_InpLen, m_CaseFlags, ref m_Output, ref m_OutLen);
                iqr2 = m_OutLen - 1;
                for (i = 0; i <= iqr2; i++)
                    Result += (new string(m_Output[i], 1));
            }
            finally { SBUtils.__Global.ReleaseArray(ref m_Input); SBUtils.__Global.ReleaseArray(ref m_Output); }
            return Result;
        }

        /// <summary>
        /// Each label is handled on its own and the labels are rejoined with dots, so "münchen.de"
        /// becomes "xn--" plus the encoding of "münchen", followed by ".de".
        /// </summary>
        public static string ToASCII(string Domain)
        {
            string[] Tokens = null;
            string Result = "";
            if (IsIPAddress(Domain))
            {
                Result = Domain;
                return Result;
            }

            try
            {
                Tokens = SBStrUtils.__Global.WideStringSplit(Domain, '.');
                if (Tokens != null)
                {
                    for (int i = 0; i < Tokens.Length; i++)
                    {
                        // Labels that pass IsAnsiStr, including empty ones from doubled dots, are
                        // kept verbatim.
                        if (!IsAnsiStr(Tokens[i]))
                            Tokens[i] = "xn--" + PunycodeEncode(Tokens[i]);
                    }
                }

                if (Tokens != null)
                {
                    for (int i = 0; i < Tokens.Length; i++)
                    {
                        // A dot is placed between tokens but not after the last one, so the token
                        // count and order are preserved.
                        Result += Tokens[i];
                        if (i < (Tokens == null ? 0 : Tokens.Length) - 1)
                            Result += ".";
                    }
                }
            }
            finally
            {
                SBUtils.__Global.ReleaseArray(ref Tokens);
            }
            return Result;
        }

        /// <summary>
        /// Reverses ToASCII label by label. Labels without the lowercase "xn--" prefix, or
        /// consisting of the prefix alone, are left untouched.
        /// </summary>
        public static string ToUnicode(string Domain)
        {
            string[] Tokens = null;
            string Result = "";

            try
            {
                Tokens = SBStrUtils.__Global.StringSplit(Domain, '.');
                if (Tokens != null)
                {
                    for (int i = 0; i < Tokens.Length; i++)
                    {
                        if (IsEncoded(Tokens[i]))
                        {
                            // Drops the four prefix characters so that only the Punycode body
                            // reaches the decoder.
                            Tokens[i] = SBStrUtils.__Global.StringRemove(Tokens[i], 0, 4);
                            Tokens[i] = PunycodeDecode(Tokens[i]);
                        }
                    }
                }

                if (Tokens != null)
                {
                    for (int i = 0; i < Tokens.Length; i++)
                    {
                        Result += Tokens[i];
                        if (i < (Tokens == null ? 0 : Tokens.Length) - 1)
                            Result += ".";
                    }
                }
            }
            finally
            {
                SBUtils.__Global.ReleaseArray(ref Tokens);
            }
            return Result;
        }

        internal static int BoolToInt(bool Value)
        {
            if (Value)
                return 1;
            else
                return 0;
        }

        internal static bool Basic(int c)
        {
            return c < 128;
        }

        internal static bool Delim(int c)
        {
            return (c == 45);
        }

        /// <summary>
        /// Maps '0'..'9' to 26..35 and 'A'..'Z' or 'a'..'z' to 0..25; anything else gives 36, which
        /// the decoder rejects. The unsigned cast makes values below each range wrap to large
        /// numbers, so one comparison checks both bounds. For example, '7' (55) gives 55-48=7,
        /// which is below 10, so the result is 55-22=33.
        /// </summary>
        internal static int DecodeDigit(int c)
        {
            if ((uint)(c - 48) < 10)
                return c - 22;
            else if ((uint)(c - 65) < 26)
                return c - 65;
            else if ((uint)(c - 97) < 26)
                return c - 97;
            else
                return 36;
        }

        internal static bool Flagged(int c)
        {
            return (c - 65 < 26);
        }

        /// <summary>
        /// Recomputes the bias that sets digit thresholds after each code point, using base 36,
        /// tmin 1, tmax 26, skew 38 and damp 700. Example: Adapt(1400, 2, true) scales 1400 to 2,
        /// adds 2/2 to get 3, skips the loop and returns 36*3/41 = 2.
        /// </summary>
        internal static int Adapt(int Delta, int NumPoints, bool FirstTime)
        {
            int k;
            if (FirstTime)
                Delta = Delta / 700;
            else
                Delta = Delta >> 1;
            Delta = Delta + (Delta / NumPoints);
            k = 0;
            // 455 is ((36-1)*26)/2. Each pass divides by 35 and adds 36 to k until delta falls to
            // that size.
            while (Delta > 455)
            {
                Delta = Delta / 35;
                k = k + 36;
            }
            return k + (36 * Delta / (Delta + 38));
        }

        /// <summary>
        /// Returns true for null or empty strings, since the loop then never runs.
        /// </summary>
        internal static bool IsAnsiStr(string s)
        {
            int i;
            int iqr;
            bool Result = true;
            iqr = (s == null ? 0 : s.Length) - 1;
            for (i = 0; i <= iqr; i++) {
                if (s[i] != '-' && s[i] != ':' && s[i] != '_' && !(s[i] >= 97 && s[i] <= 122) && !(s[i] >= 65 && s[i] <= 90) && !(s[i] >= 48 && s[i] <= 57)) { Result = false;
					return Result; }
            }
            return Result;
        }

        /// <summary>
        /// Requires more than four characters, so a bare "xn--" is not decoded. The prefix
        /// comparison is case-sensitive.
        /// </summary>
        internal static bool IsEncoded(string s)
        {
            int iqr;
            bool Result = (iqr = s != null ? s.Length : 0) > 4 && s[0] == 'x' && s[1] == 'n' && s[2] == '-' && s[3] == '-';
            return Result;
        }

        /// <summary>
        /// Writes the basic (below 128) characters first, then for each higher code point in
        /// ascending order emits the distance to its insertion state as a variable-length base-36
        /// integer. OutLen is the buffer capacity on entry and the written length on exit.
        /// </summary>
        internal static void PunycodeEncodeInternal(string Input, int InputLen, bool[] CaseFlags, ref char[] Output, ref int OutLen)
        {
            int n, delta, bias, b, h, OutPos, MaxOut, j, q, m, k, t;
            // 128 is the first non-basic code point and 72 is the initial bias.
            n = 128;
            delta = 0;
            OutPos = 0;
            MaxOut = OutLen;
            bias = 72;
            int iqr = InputLen - 1;
            for (j = 0; j <= iqr; j++)
            {
                if (Basic(Input[j]))
                {
                    // Requiring two free slots keeps room for the '-' written after the basic
                    // characters.
                    if (MaxOut - OutPos < 2)
                        throw new EElPunycodeError(2, "Input or output is too large, recompile sources with larger limits");
                    if ((CaseFlags == null ? 0 : CaseFlags.Length) > 0)
                        Output[OutPos] = EncodeBasic(Input[j], CaseFlags[j]);
                    else
                        Output[OutPos] = Input[j];
                    OutPos++;
                }
            }
            h = OutPos;
            b = OutPos;
            // The delimiter appears only when at least one basic character exists, so a lone "ü"
            // encodes with no '-'.
            if (b > 0)
            {
                Output[OutPos] = '-';
                OutPos++;
            }

            // h counts the characters already represented; the loop runs until every input
            // character has been emitted.
            while (h < InputLen)
            {
                m = System.Int32.MaxValue;
                iqr = InputLen - 1;
                // m becomes the smallest code point not below n, which is the next one to encode.
                for (j = 0; j <= iqr; j++)
                {
                    if (Input[j] >= (uint)n && Input[j] < (uint)m)
                        m = Input[j];
                }
                // Guarantees that delta + (m-n)*(h+1) still fits in an int before it is added.
                if (m - n > (System.Int32.MaxValue - delta) / (h + 1))
                    throw new EElPunycodeError(3, "Arithmetic overflow");
                delta = delta + (m - n) * (h + 1);
                n = m;
                iqr = InputLen - 1;
                for (j = 0; j <= iqr; j++)
                {
                    // Each already-handled smaller character moves the insertion state forward by
                    // one.
                    if (Input[j] < (uint)n)
                    {
                        delta = delta + 1;
                        if (delta == 0)
                            throw new EElPunycodeError(3, "Arithmetic overflow");
                    }

                    if (!(Input[j] == n))
                        continue;
                    // Example with bias 72 and q=5. At k=36, t=1, so digit 1+4%35=5 is emitted and
                    // q becomes 4/35=0. At k=72, t is still 1, q<t, and digit 0 ends the number.
                    q = delta;
                    k = 36;
                    while (true) {
                        if (!(OutPos < MaxOut))
                            throw new EElPunycodeError(2, "Input or output is too large, recompile sources with larger limits");
                        // The threshold is clamped to 1..26 depending on how far k lies past the
                        // bias.
                        if (k <= bias)
                            t = 1;
                        else if (k >= bias + 26)
                            t = 26;
                        else
                            t = k - bias;
                        if (q < t)
                            break;
                        Output[OutPos] = EncodeDigit((t + ((q - t) % (36 - t))), false);
                        OutPos++;
                        q = (q - t) / (36 - t);
                        k = k + 36;
                    }

                    if ((CaseFlags == null ? 0 : CaseFlags.Length) > 0)
                        Output[OutPos] = EncodeDigit(q, CaseFlags[j]);
                    else
                        Output[OutPos] = EncodeDigit(q, false);
                    OutPos++;
                    // Passing h==b marks the first non-basic character, which Adapt divides by 700
                    // instead of 2.
                    bias = Adapt(delta, (h + 1), h == b);
                    delta = 0;
                    h++;
                }

                // After each pass, delta and n step past the handled code point so the next search
                // starts above it.
                delta = delta + 1;
                n = n + 1;
            }

            OutLen = OutPos;
        }

        /// <summary>
        /// Copies the basic prefix before the last '-' into Output, then decodes each
        /// variable-length integer into a code point and insert position and shifts later
        /// characters right to insert it. OutLen is the capacity on entry and the decoded length on
        /// exit.
        /// </summary>
        internal static void PunycodeDecodeInternal(char[] Input, int InputLen, bool[] CaseFlags, ref char[] Output, ref int OutLen)
        {
            int n, i, bias, b, NumPoints, j, w, k, t;
            char[] TempPoints = null;
            bool[] TempCaseFlags;
            int iqr, TmpLeng;
            n = 128;
            i = 0;
            b = 0;
            bias = 72;
            NumPoints = 0;
            iqr = InputLen - 1;
            // NumPoints ends as the index of the last '-', which equals the number of basic
            // characters. A '-' only at index 0 leaves it 0, meaning no basic part.
            for (j = 0; j <= iqr; j++)
            {
                if (Delim(Input[j]))
                    NumPoints = j;
            }

            if (NumPoints > OutLen)
                throw new EElPunycodeError(2, "Input or output is too large, recompile sources with larger limits");
            if (NumPoints > 0)
            {
                iqr = NumPoints - 1;
                for (j = 0; j <= iqr; j++)
                {
                    if ((CaseFlags == null ? 0 : CaseFlags.Length) > 0)
                        CaseFlags[b] = Flagged(Input[j]);
                    // Anything at or above 128 before the delimiter is rejected with code 1.
                    if (Basic(Input[j]))
                    {
                        Output[b] = (char)Input[j];
                        b++;
                    }
                    else
                        throw new EElPunycodeError(1, "Invalid input");
                }
            }

            // Digits start just after the delimiter, or at index 0 when there is no basic part.
            if (NumPoints > 0)
                w = NumPoints + 1;
            else
                w = 0;
            while (w < InputLen)
            {
                // OldI is kept so Adapt receives only the amount this integer added.
                int OldI = i;
                int o = 1;
                k = 36;
                // Reads digits until one falls below its threshold t; the weight o grows by (36-t)
                // after each digit, with both multiplications guarded against int overflow.
                while (true) {
                    if (w >= InputLen)
                        throw new EElPunycodeError(1, "Invalid input");
                    j = DecodeDigit(Input[w]);
                    w++;
                    if (j >= 36)
                        throw new EElPunycodeError(1, "Invalid input");
                    if (j > (System.Int32.MaxValue - i) / o)
                        throw new EElPunycodeError(3, "Arithmetic overflow");
                    i = i + j * o;
                    if (k <= bias)
                        t = 1;
                    else if (k >= bias + 26)
                        t = 26;
                    else
                        t = k - bias;
                    if (j < t)
                        break;
                    if (o > System.Int32.MaxValue / (36 - t))
                        throw new EElPunycodeError(3, "Arithmetic overflow");
                    o = o * (36 - t);
                    k = k + 36;
                }

                // OldI == 0 marks the first decoded integer, matching the encoder's first-time
                // case.
                bias = Adapt(i - OldI, (b + 1), OldI == 0);
                if (i / (b + 1) > System.Int32.MaxValue - n)
                    throw new EElPunycodeError(3, "Arithmetic overflow");
                // i encodes both the code-point step and the position. With b=2 and i=5, n grows
                // by 5/3=1 and the character is inserted at index 5%3=2.
                n = n + i / (b + 1);
                i = i % (b + 1);
                if (b >= OutLen)
                    throw new EElPunycodeError(2, "Input or output is too large, recompile sources with larger limits");
                if ((CaseFlags == null ? 0 : CaseFlags.Length) > 0) {
                    try {
                        TmpLeng = b - i;
                        TempCaseFlags = new bool[TmpLeng];
                        Array.Copy(CaseFlags, i, TempCaseFlags, 0, TmpLeng);
                        Array.Copy(TempCaseFlags, 0, CaseFlags, i + 1, TmpLeng);
                    }
                    finally { CaseFlags = null; }
                    CaseFlags[i] = Flagged(Input[w - 1]); }
                // Output[i..b-1] moves one slot right through a temporary array, opening index i
                // for the new code point.
                try {
                    TmpLeng = b - i;
                    TempPoints = new char[TmpLeng];
                    Array.Copy(Output, i, TempPoints, 0, TmpLeng);
                    Array.Copy(TempPoints, 0, Output, i + 1, TmpLeng);
                }
                finally { SBUtils.__Global.ReleaseArray(ref TempPoints); }
                // i advances past the inserted character because the next delta counts from there,
                // and b grows by one.
                Output[i] = (char)n;
                i++;
                b++;
            }

            OutLen = b;
        }

        /// <summary>
        /// True only when StrToInt parses S without throwing.
        /// </summary>
        internal static bool CheckIfInt(string S)
        {
            bool Result = false;
            try
            {
                SBStrUtils.__Global.StrToInt(S);
            }
            catch (Exception)
            {
                return Result;
            }
            Result = true;
            return Result;
        }

        /// <summary>
        /// Checks only that there are exactly four dot-separated parts and that each parses as an
        /// integer.
        /// </summary>
        internal static bool IsIPv4Address(string S)
        {
            string[] Tokens;
            int i;
            bool Result = false;
            Tokens = SBStrUtils.__Global.WideStringSplit(S, '.');
            if ((Tokens == null ? 0 : Tokens.Length) != 4)
                return Result;
            int iqr = 3;
            for (i = 0; i <= iqr; i++)
            {
                if (!CheckIfInt(Tokens[i]))
                    return Result;
            }
            Result = true;
            return Result;
        }

        /// <summary>
        /// Lowercases first so that 'A'..'F' also pass; an empty string returns true.
        /// </summary>
        internal static bool IsHexStr(string S)
        {
            int i;
            int iqr;
            bool Result = true;
            S = SBStrUtils.__Global.StringToLower(S);
            iqr = (S == null ? 0 : S.Length) - 1;
            for (i = 0; i <= iqr; i++)
            {
                if (S[i] != 'a' && S[i] != 'b' && S[i] != 'c' && S[i] != 'd' && S[i] != 'e' && S[i] != 'f' && S[i] != '0' && S[i] != '1' && S[i] != '2' && S[i] != '3' && S[i] != '4' && S[i] != '5' && S[i] != '6' && S[i] != '7' && S[i] != '8' && S[i] != '9')
                {
                    Result = false;
                    return Result;
                }
            }
            return Result;
        }

        /// <summary>
        /// Accepts an optional "/n" suffix, whose n must parse as an integer, and a "%zone" suffix,
        /// then requires every non-empty colon-separated part to be hex. Empty parts from "::" are
        /// allowed, and a string with no colons, such as "cafe", also passes.
        /// </summary>
        internal static bool IsIPv6Address(string S)
        {
            string[] Tokens;
            int i;
            string NewS;
            bool Result = false;
            NewS = S;
            Tokens = SBStrUtils.__Global.WideStringSplit(S, '/');
            if ((Tokens == null ? 0 : Tokens.Length) == 2)
            {
                if (!CheckIfInt(Tokens[1]))
                    return Result;
                NewS = Tokens[0];
            }

            Tokens = SBStrUtils.__Global.WideStringSplit(S, '%');
            if ((Tokens == null ? 0 : Tokens.Length) == 2)
                NewS = Tokens[0];
            Tokens = SBStrUtils.__Global.WideStringSplit(NewS, ':');
            if (Tokens != null)
            {
                for (i = 0; i < Tokens.Length; i++)
                {
                    if ((Tokens[i] == null ? 0 : Tokens[i].Length) > 0 && !IsHexStr(Tokens[i]))
                        return Result;
                }
            }
            Result = true;
            return Result;
        }

        internal static bool IsIPAddress(string S)
        {
            bool Result = !IsIPv4Address(S) ? IsIPv6Address(S) : true;
            return Result;
        }

    }

    /// <summary>
    /// Carries the numeric code and message that the Punycode routines raise: 1 for invalid input,
    /// 2 for a full buffer and 3 for overflow.
    /// </summary>
    public class EElPunycodeError : EZalreNoError
    {
        public EElPunycodeError(int AErrorCode, string AMessage) : base(AErrorCode, AMessage){}
    }
}
