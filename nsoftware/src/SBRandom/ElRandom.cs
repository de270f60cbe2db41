/*
 * Keeps one process-wide random generator behind static helpers and defines that generator: a
 * 256-byte permutation stepped as in the RC4 keystream, optionally mixed with bytes from the
 * platform RandomNumberGenerator. The first seed or generate call creates the shared instance
 * under the global lock. It then seeds the instance with a fixed byte string, followed by
 * tick-count and clock bytes. While G_UseSystemRandom is set, each SBRndSeed call also folds in 64
 * system bytes. Seed and generate helpers lock the shared instance, so its permutation and indices
 * change for one caller at a time.
 */
using System;

using SBLists;	
using SBDH;	
using SBEC;	
using SBDSA;	
using SBRSA;	
#pragma warning disable 1591, 0168
using SBUtils;
using SBConstants;
using SBASN1;
using SBASN1Tree;
using SBAlgorithmIdentifier;
using SBPKCS8;
using SBX509;
using SBECCommon;
using SBGOST;
using SBSPKI;
using SBMath;
using SBCustomCrypto;
using SBStrUtils;
using SBBaseClasses;
using System.Security.Cryptography;
using SBRndUtils;
using SBRandom;
namespace SBRandom
{
	public class __Global
	{

        /// <summary>
        /// Read by every TElRandom constructor and by each SeedSystem call, so a change affects
        /// instances created and seeds taken afterwards.
        /// </summary>
        public static bool G_UseSystemRandom = true;
        
        internal static TElRandom FGlobalRandom = null;

        /// <summary>
        /// Read without the lock as a fast path. It becomes true only after SBRndInit finishes both
        /// seed steps, and SBRndDestroy clears it.
        /// </summary>
        private static volatile bool FGlobalRandomSeeded = false;
		
        /// <summary>
        /// SBRndCreate must set FGlobalRandom before the seeding calls. Each of those calls runs
        /// SBRndInitOnDemand, which skips SBRndInit only once FGlobalRandom is non-null.
        /// </summary>
        public static void SBRndInit()
        {
            byte[] Init_string = new byte[] {105, 110, 105, 116, 105, 97, 108, 105, 122, 97, 116, 105, 111, 110 };

            SBRndCreate();
            SBRndSeed(Init_string);
            SBRndSeedTime();
            FGlobalRandomSeeded = true;
        }


        public static void SBRndInitOnDemand()
        {
            if (!FGlobalRandomSeeded)
            {
                SBUtils.__Global.AcquireGlobalLock();
                try
                {
                    // Tests the instance rather than the flag. During SBRndInit the flag is still
                    // false while the instance already exists, and this check stops the nested
                    // seed calls from starting another init.
                    if (FGlobalRandom == null) 
                        SBRndInit();
                }
                finally
                {
                    SBUtils.__Global.ReleaseGlobalLock();
                }
            }
        }


        public static void SBRndCreate()
        {
            SBUtils.__Global.AcquireGlobalLock();
            try
            {
                if (FGlobalRandom != null)
                    SBRndDestroy();
                FGlobalRandom = new TElRandom();
                SBUtils.__Global.RegisterGlobalObject(FGlobalRandom);
            }
            finally
            {
                SBUtils.__Global.ReleaseGlobalLock();
            }
        }


        /// <summary>
        /// Clears both the flag and the instance, so the next helper call creates and seeds a fresh
        /// generator.
        /// </summary>
        public static void SBRndDestroy()
        {
            SBUtils.__Global.AcquireGlobalLock();
            try
            {
                FGlobalRandomSeeded = false;
                SBUtils.__Global.UnregisterGlobalObject(FGlobalRandom);
                FGlobalRandom = null;
            }
            finally
            {
                SBUtils.__Global.ReleaseGlobalLock();
            }
        }


        public static void SBRndSeed(byte[] Buffer)
        {
            SBRndSeed(Buffer, 0, (Buffer != null) ? (Buffer.Length) : (0));
        }
            

        /// <summary>
        /// A Size of zero skips the caller's bytes but still mixes in system bytes.
        /// </summary>
        public static void SBRndSeed(byte[] Buffer, int StartIndex, int Size)
        {
            SBRndInitOnDemand();
            lock (FGlobalRandom)
            {
                if (Size > 0)
                    FGlobalRandom.Seed(Buffer, StartIndex, Size);
                FGlobalRandom.SeedSystem();
            }
        }


        public static void SBRndSeedTime()
        {
            // Holds four copies of a 12-byte block, 48 bytes in all. The 4-byte tick count sits at
            // offsets 0, 12, 24 and 36, and each is followed by the 8-byte OLE date value at 4,
            // 16, 28 and 40.
            byte[] ubt = new byte[48];

            SBRndInitOnDemand();
            uint kks = SBUtils.__Global.GetTickCount();
            double kkd = SBUtils.__Global.DateTimeToOADate(DateTime.Now);

            byte[] tmp_bts = BitConverter.GetBytes(kks);
            SBUtils.__Global.SBMove(tmp_bts, 0, ubt, 0, 4);
            SBUtils.__Global.SBMove(tmp_bts, 0, ubt, 12, 4);
            SBUtils.__Global.SBMove(tmp_bts, 0, ubt, 24, 4);
            SBUtils.__Global.SBMove(tmp_bts, 0, ubt, 36, 4);
            
            tmp_bts = BitConverter.GetBytes(kkd);

            SBUtils.__Global.SBMove(tmp_bts, 0, ubt, 4, 8);
            SBUtils.__Global.SBMove(tmp_bts, 0, ubt, 16, 8);
            SBUtils.__Global.SBMove(tmp_bts, 0, ubt, 28, 8);
            SBUtils.__Global.SBMove(tmp_bts, 0, ubt, 40, 8);

            SBRndSeed(ubt);
        }


        public static void SBRndGenerate(ref byte[] Buffer, int Size)
        {
            SBRndInitOnDemand();
            lock (FGlobalRandom)
            {
                FGlobalRandom.Generate(ref Buffer, Size);
            }
        }


        public static void SBRndGenerate(byte[] Buffer, int Offset, int Count)
        {
            SBRndInitOnDemand();
            lock (FGlobalRandom)
            {
                FGlobalRandom.Generate(Buffer, Offset, Count);
            }
        }


        /// <summary>
        /// Draws four bytes and reads them as a uint in the platform's byte order. A nonzero
        /// UpperBound reduces the value by modulo, so 1000 with UpperBound 7 gives 6; zero returns
        /// the full 32-bit range.
        /// </summary>
        public static uint SBRndGenerate(uint UpperBound = 0u)
        {
            byte[] buff = new byte[4];
            SBRndGenerate(ref buff, 4);
            uint i = BitConverter.ToUInt32(buff, 0);
            if (UpperBound != 0)
                i %= UpperBound;
            return i;
        }


        public static string SBRndString(int Len)
        {
            string str;
            str = SBRndString(Len, "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789");
            return str;
        }


        /// <summary>
        /// Each random byte picks Alphabet[byte % Alphabet.Length], so Alphabet must be non-empty.
        /// With the 62-character default, a byte of 200 gives index 200 % 62 = 14, the letter 'o'.
        /// </summary>
        public static string SBRndString(int Len, string Alphabet)        
        {
            int alphLen = 0, k = 0;
            byte[] buff = null;
            string res;
            SBUtils.__Global.SetLength(ref buff, Len);
            SBRndGenerate(buff, 0, Len);
            
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            alphLen = (Alphabet != null) ? (Alphabet.Length) : (0);
            for (k = 0; k < Len; k++){
							
                sb.Append(Alphabet[(int)(0 + (buff[(int)(k)] % alphLen))]);
            
            }
            
            res = sb.ToString();
			

            return res;
        }
    }

    public class TElRandom
    {
        
        /// <summary>
        /// S is the 256-entry permutation, and CI and CJ are the two indices that walk it; both
        /// indices are reset to 0 after every key schedule.
        /// </summary>
        private byte[] S;
        private int CI;
        private int CJ;
        /// <summary>
        /// Created only while G_UseSystemRandom is on, either at construction or in SeedSystem.
        /// </summary>
        private RandomNumberGenerator FProv = null;


        /// <summary>
        /// Runs a first key schedule from the tick count's four bytes, so the instance can generate
        /// before any explicit seeding.
        /// </summary>
        protected internal virtual void Init()
        {
            TElRandom self = this;
            SBUtils.__Global.SetLength(ref S, 256);
            uint timer = SBUtils.__Global.GetTickCount();
            self.Randomize(BitConverter.GetBytes(timer));
        }


        protected internal void OptionallyInitSystemRandom()
        {
            if (FProv == null)
                FProv = RandomNumberGenerator.Create();
        }


        public TElRandom() : base()
        {
            TElRandom self = this;
            if (__Global.G_UseSystemRandom)
                self.OptionallyInitSystemRandom();
            else
                FProv = null;
            self.Init();
        }


        /// <summary>
        /// Resets S to the identity and then runs the RC4 key schedule, so earlier state is
        /// discarded. Each seed byte fills four table entries, shifted right by 0, 1, 2 and 3 bits,
        /// and the seed wraps back to its start; for example, 180 yields 180, 90, 45 and 22.
        /// Because the 256 entries take four per byte, only the first 64 seed bytes have any
        /// effect. Seed must be non-empty.
        /// </summary>
        public void Randomize(byte[] Seed)
        {
            int i = 0;

            byte m = 0;
            byte[] seedTable = new byte[256];
            ushort jj, ii = 0;
            byte t = 0;


            for (i = 0; i <= 255; i++) 
            {
                S[i] = (byte)(i);
            }

            jj = 0;
            ii = 0;

            m = 0;
            for (; ; )
            {
                if (ii == 256)
                    break;

                seedTable[(int)(ii)] = (byte)((Seed[(int)(jj)] >> (int)(m)) & 0xFF);
                m++;

                if (m > 3)
                {
                    jj++;
                    m = 0;
                }

                if (jj >= (Seed != null ? ((uint)Seed.Length) : 0))
                    jj = 0;

                ii++;
            }

            CJ = 0;

            for (i = 0; i <= 255; i++)
            {
                CJ = (CJ + S[(int)(i)] + seedTable[(int)(i)]) % 256;
                t = S[(int)(i)];
                S[(int)(i)] = S[(int)(CJ)];
                S[(int)(CJ)] = t;
            }
            
            CJ = 0;
            CI = 0;
            
        }


        /// <summary>
        /// Writes Count bytes starting at index 0, so Buffer must hold at least Count bytes.
        /// </summary>
        public void Generate(ref byte[] Buffer, int Count)
        {
            int i = 0;
            
            byte t;
            ushort k;
            i = 0;
            for (; Count > 0; Count--)
            {

                // One keystream step: advance CI, add S[CI] to CJ, swap the two entries, and
                // output the entry of S at their sum mod 256.
                CI = (ushort)(CI + 1) % 256;

                CJ = (ushort)(CJ + S[(int)(CI)]) % 256;

                t = S[(int)(CJ)];
                S[(int)(CJ)] = S[(int)(CI)];
                S[(int)(CI)] = t;

                k = (ushort)((S[(int)(CI)] + S[CJ]) % 256);

                Buffer[i] = S[(int)(k)];
                i += 1;
            }
        }


        /// <summary>
        /// Generates into a temporary array and copies the result into Buffer starting at Offset.
        /// </summary>
        public void Generate(byte[] Buffer, int Offset, int Count)
        {
            TElRandom self = this;
            byte[] tmp = new byte[Count];
            self.Generate(ref tmp, Count);
            SBUtils.__Global.SBMove(tmp, 0, Buffer, Offset, Count);
            SBUtils.__Global.ReleaseArray(ref tmp);
        }

        /// <summary>
        /// Unlike Randomize, this does not reset S first, so the new bytes are mixed into the
        /// current permutation instead of replacing it. A Count of 0 returns with no change.
        /// Otherwise bytes StartIndex through StartIndex + Count - 1 are read, and again at most
        /// the first 64 of them count.
        /// </summary>
        public void Seed(byte[] Buffer, int StartIndex, int Count)
        {
            int i = 0;
            byte t = 0;
            byte m = 0;
            byte[] seedTable = new byte[256];
            ushort k, n;

            if (Count == 0)
                return;
            n = 0;
            k = 0;
            m = 0;
            for (; ; )
            {
                if (n == 256)
                    break;
                seedTable[(int)(n)] = (byte)((Buffer[(int)(StartIndex + k)] >> (int)(m)) & 0xFF);
                m += 1;
                if (m > 3)
                {
                    k += 1;
                    m = 0;
                }

                if (k >= Count)
                    k = 0;

                n += 1;
            }

            CJ = 0;

            for (i = 0; i <= 255; i++)
            {
                CJ = (CJ + S[(int)(i)] + seedTable[(int)(i)]) % 256;
                t = S[(int)(i)];
                S[(int)(i)] = S[(int)(CJ)];
                S[(int)(CJ)] = t;
            }
            CJ = 0;
            CI = 0;
        }


        /// <summary>
        /// Returns without reseeding when G_UseSystemRandom is off. Otherwise it creates the
        /// provider if needed, fills 64 bytes from it under a lock on the provider, and passes them
        /// to Seed.
        /// </summary>
        public void SeedSystem()
        {
            TElRandom self = this;
            byte[] arr = null;
            if (__Global.G_UseSystemRandom)
                self.OptionallyInitSystemRandom();
            else
                return;
            SBUtils.__Global.SetLength(ref arr, 64);
            if (FProv != null)
            lock (FProv)
                FProv.GetBytes(arr);
            self.Seed(arr, 0, (arr != null) ? (arr.Length) : (0));
        }
        
    }
}
