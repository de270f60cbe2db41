/*
 * Extends the built-in crypto provider with an IDEA block cipher, and adds small helpers for PKI
 * parameters, IDEA key scheduling and hash context state. BuiltInCryptoProviderEx creates one
 * extended provider on first use. Its symmetric factory registers the base classes and then, if
 * SBIDEA.IdeaEnabled is set, the IDEA class, whose MetaClass singleton builds cipher instances by
 * algorithm id. An IDEA instance checks its key material and expands the 16-byte key into a subkey
 * schedule when encryption or decryption starts; for ECB and CBC decryption it swaps in the
 * inverted schedule, so one block routine serves both directions. The SHA-1 routines keep partial
 * input in the context between calls and process whole 64-byte blocks, so InitializeSHA1 must run
 * before HashSHA1.
 */
using System;
using SBConstants;
using SBBinaryTreeStructures;
using SBStrUtils;
using SBASN1Tree;
using SBASN1;
using SBCryptoProv;
using SBMath;
using SBPointerUtils;
using SBUtils;
using SBPKCS7;
using SBTypes;
using SBX509;
using SBCustomCertStorage;
using SBCryptoProvBuiltIn;
using SBX509Subject;
using SBCustomCrypto;
using SBUtilsBaseTypes;

namespace SBCryptoProvBuiltInPKI
{
    public static class __Global
    {
        internal static readonly TByteArrayConst SB_KEYPROP_RSA_KEYFORMAT_PKCS1 = (TByteArrayConst)"pkcs#1";
        internal static readonly TByteArrayConst SB_KEYPROP_RSA_KEYFORMAT_OAEP = (TByteArrayConst)"oaep";
        internal static readonly TByteArrayConst SB_KEYPROP_RSA_KEYFORMAT_PSS = (TByteArrayConst)"pss";

        /// <summary>
        /// Strips leading zero bytes, so {0,0,1,2} becomes {1,2}; if nothing is left, as with an
        /// all-zero input, the single byte {0} is returned rather than an empty array, so the value
        /// zero still has one byte.
        /// </summary>
        internal static byte[] TrimParam(byte[] Par)
        {
            int i;

            i = 0;

            while ((i < ((Par != null) ? Par.Length : 0)) && (Par[i] == 0))
                i++;

            byte[] Result = SBStrUtils.__Global.Copy(Par, i, ((Par != null) ? Par.Length : 0) - i);

            if (((Result != null) ? Result.Length : 0) == 0)
            {
                SBUtils.__Global.SetLength(ref Result,1);
                Result[0] = 0;
            }

            return Result;
        }

        /// <summary>
        /// True when the MGF id fits the hash id: 513 fits any hash, and each of 514 to 520 fits
        /// exactly one hash id; any other MGF id gives false. For example (515, 28935) is true but
        /// (515, 28929) is false.
        /// </summary>
        internal static bool IsConsistentMGF(int MGFAlg, int HashAlg)
        {
            bool Result = (MGFAlg == 513) ||
                ((MGFAlg == 514) && (HashAlg == 28929)) ||
                ((MGFAlg == 515) && (HashAlg == 28935)) ||
                ((MGFAlg == 516) && (HashAlg == 28932)) ||
                ((MGFAlg == 517) && (HashAlg == 28933)) ||
                ((MGFAlg == 518) && (HashAlg == 28934)) ||
                ((MGFAlg == 519) && (HashAlg == 28937)) ||
                ((MGFAlg == 520) && (HashAlg == 28941));
            return Result;
        }

        /// <summary>
        /// Forwards to LIntToPointer; Arr is passed by ref so the callee can resize or replace it.
        /// </summary>
        internal static void LIntToByteArray(SBMath.TLInt V, ref byte[] Arr)
        {
            SBUtils.__Global.LIntToPointer(V, ref Arr);
        }
    }
}

namespace SBCryptoProvBuiltInEx
{
    /// <summary>
    /// Differs from the base provider only in the symmetric factory it creates, which adds IDEA to
    /// the default algorithm set.
    /// </summary>
    public class TElBuiltInExtendedCryptoProvider : SBCryptoProvBuiltIn.TElBuiltInCryptoProvider
    {
        public TElBuiltInExtendedCryptoProvider()
            : base()
        {
        }

        protected internal override object CreateSymmetricCryptoFactory()
        {
            // The hardware crypto policy comes from the provider options, so the new factory
            // follows the same policy as the base provider.
            object Result = new TElBuiltInExtendedSymmetricCryptoFactory(((FOptions as SBCryptoProvBuiltIn.TElBuiltInCryptoProviderOptions)).HardwareCryptoUsePolicy);
            return Result;
        }
    }

    internal class TElBuiltInExtendedSymmetricCryptoFactory : SBCryptoProvBuiltInSym.TElBuiltInSymmetricCryptoFactory
    {
        public TElBuiltInExtendedSymmetricCryptoFactory(SBCryptoProvBuiltIn.TSBHardwareCryptoUsePolicy HardwareCryptoUsePolicy)
            : base(HardwareCryptoUsePolicy)
        {
        }

        /// <summary>
        /// Base classes are registered first, then IDEA; IdeaEnabled is read at the time this runs,
        /// so it must be set before the factory registers its classes.
        /// </summary>
        protected internal override void RegisterDefaultClasses()
        {
            base.RegisterDefaultClasses();
            if (SBIDEA.__Global.IdeaEnabled)
                RegisterClass(TElBuiltInIDEASymmetricCrypto.MetaClass.Instance);
        }
    }

    public static class __Global
    {
        /// <summary>
        /// Cached provider, null until BuiltInCryptoProviderEx first runs.
        /// </summary>
        internal static SBCryptoProv.TElCustomCryptoProvider BuiltInCryptoProvEx;

        /// <summary>
        /// Creates the extended provider on the first call and registers it as a global object;
        /// later calls return the same instance.
        /// </summary>
        public static SBCryptoProv.TElCustomCryptoProvider BuiltInCryptoProviderEx()
        {
            if (BuiltInCryptoProvEx == null)
            {
                BuiltInCryptoProvEx = new TElBuiltInExtendedCryptoProvider();
                SBUtils.__Global.RegisterGlobalObject(BuiltInCryptoProvEx);
            }

            SBCryptoProv.TElCustomCryptoProvider Result = BuiltInCryptoProvEx;
            return Result;
        }
    }

    public class TElBuiltInIDEASymmetricCrypto : SBCryptoProvBuiltInSym.TElBuiltInSymmetricCrypto
    {
        /// <summary>
        /// Expanded subkey schedule: encryption subkeys after InitializeEncryption, and for ECB and
        /// CBC the inverted decryption subkeys after InitializeDecryption.
        /// </summary>
        protected internal ushort[] FKey;
        /// <summary>
        /// Rejects the material unless the IV is empty or 8 bytes (one block) and the key is
        /// exactly 16 bytes; both checks run before the base class stores the material and raise
        /// the same error.
        /// </summary>
        protected internal override void SetKeyMaterial(SBCryptoProv.TElCustomCryptoKey Material)
        {
            int i;

            i = ((Material.IV != null) ? Material.IV.Length : 0);
            if (!((i == 0) || (i == 8)))
                throw new SBCryptoProvBuiltInSym.EElSymmetricCryptoError("Invalid key material");

            if (!(((Material.Value != null) ? Material.Value.Length : 0) == 16))
                throw new SBCryptoProvBuiltInSym.EElSymmetricCryptoError("Invalid key material");

            base.SetKeyMaterial(Material);
        }

        protected internal override void EncryptBlock8(ref uint B0, ref uint B1)
        {
            SBIDEA.__Global.Encrypt(ref B0, ref B1, FKey);
        }

        /// <summary>
        /// Uses the same IDEA routine as encryption; only FKey sets the direction, and
        /// InitializeDecryption replaces it with the inverted schedule in ECB and CBC.
        /// </summary>
        protected internal override void DecryptBlock8(ref uint B0, ref uint B1)
        {
            SBIDEA.__Global.Encrypt(ref B0, ref B1, FKey);
        }

        /// <summary>
        /// Only algorithm id 28692 is accepted, which fixes an 8-byte block and a 16-byte key; any
        /// other id throws.
        /// </summary>
        public TElBuiltInIDEASymmetricCrypto(int AlgID, SBCryptoProvBuiltInSym.TSBBuiltInSymmetricCryptoMode Mode = SBCryptoProvBuiltInSym.TSBBuiltInSymmetricCryptoMode.cmDefault)
            : base(Mode)
        {
            if (AlgID == 28692)
            {
                FBlockSize = 8;
                FKeySize = 16;
            }
            else
                throw new SBCryptoProvBuiltInSym.EElSymmetricCryptoError(string.Format("Unsupported algorithm ({0})", new object[] { AlgID }));
        }

        /// <summary>
        /// Always throws, since no OID maps to this cipher, in line with the OID overload of
        /// DoIsAlgorithmSupported returning false. Mode is never used.
        /// </summary>
        public TElBuiltInIDEASymmetricCrypto(byte[] AlgOID, SBCryptoProvBuiltInSym.TSBBuiltInSymmetricCryptoMode Mode = SBCryptoProvBuiltInSym.TSBBuiltInSymmetricCryptoMode.cmDefault)
            : base(SBCryptoProvBuiltInSym.TSBBuiltInSymmetricCryptoMode.cmDefault)
        {
            throw new SBCryptoProvBuiltInSym.EElSymmetricCryptoError(string.Format("Unsupported algorithm ({0})", new object[] { SBStrUtils.__Global.OIDToStr(AlgOID) }));
        }

        public override void InitializeEncryption()
        {
            base.InitializeEncryption();
            // Expansion reads FKeyMaterial, so SetKeyMaterial must have been called first.
            SBIDEA.__Global.ExpandKeyForEncryption(FKeyMaterial.Value, ref FKey);
        }

        public override void InitializeDecryption()
        {
            ushort[] TmpKey;

            TmpKey = null;
            base.InitializeDecryption();
            SBIDEA.__Global.ExpandKeyForEncryption(FKeyMaterial.Value, ref FKey);

            // Only ECB and CBC get the inverted schedule; other modes keep the encryption
            // schedule. The inverse is built in a fresh array that then replaces FKey.
            if ((FMode == SBCryptoProvBuiltInSym.TSBBuiltInSymmetricCryptoMode.cmECB) || (FMode == SBCryptoProvBuiltInSym.TSBBuiltInSymmetricCryptoMode.cmCBC))
            {
                SBIDEA.__Global.ExpandKeyForDecryption(FKey, ref TmpKey);
                FKey = TmpKey;
            }
        }

        public class MetaClass : SBCryptoProvBuiltInSym.TElBuiltInSymmetricCrypto.MetaClass
        {
            public static readonly SBCryptoProvBuiltInEx.TElBuiltInIDEASymmetricCrypto.MetaClass Instance;
            protected MetaClass()
                : base()
            {
            }

            static MetaClass()
            {
                // The single instance is created once by the static constructor;
                // RegisterDefaultClasses registers this object.
                SBCryptoProvBuiltInEx.TElBuiltInIDEASymmetricCrypto.MetaClass.Instance = new SBCryptoProvBuiltInEx.TElBuiltInIDEASymmetricCrypto.MetaClass();

            }

            protected internal override bool IsAlgorithmSupported(int AlgID)
            {
                return TElBuiltInIDEASymmetricCrypto.DoIsAlgorithmSupported(this, AlgID);
            }

            protected internal override bool IsAlgorithmSupported(byte[] AlgOID)
            {
                return TElBuiltInIDEASymmetricCrypto.DoIsAlgorithmSupported(this, AlgOID);
            }

            protected internal override void GetDefaultKeyAndBlockLengths(int AlgID, ref int KeyLen, ref int BlockLen)
            {
                TElBuiltInIDEASymmetricCrypto.DoGetDefaultKeyAndBlockLengths(this, AlgID, ref KeyLen, ref BlockLen);
            }

            /// <summary>
            /// Forwards to the matching constructor, so an unsupported id or any OID throws there
            /// rather than here.
            /// </summary>
            public override object @new(int AlgID, SBCryptoProvBuiltInSym.TSBBuiltInSymmetricCryptoMode Mode)
            {
                return new SBCryptoProvBuiltInEx.TElBuiltInIDEASymmetricCrypto(AlgID, Mode);
            }

            public override object @new(byte[] AlgOID, SBCryptoProvBuiltInSym.TSBBuiltInSymmetricCryptoMode Mode)
            {
                return new SBCryptoProvBuiltInEx.TElBuiltInIDEASymmetricCrypto(AlgOID, Mode);
            }
        }

        protected internal static bool DoIsAlgorithmSupported(SBCryptoProvBuiltInSym.TElBuiltInSymmetricCrypto.MetaClass Meta, int AlgID)
        {
            bool Result;

            if (AlgID == 28692)
                Result = true;
            else
                Result = false;

            return Result;
        }

        protected internal static bool DoIsAlgorithmSupported(SBCryptoProvBuiltInSym.TElBuiltInSymmetricCrypto.MetaClass Meta, byte[] AlgOID)
        {
            bool Result = false;

            return Result;
        }

        /// <summary>
        /// Gives 16 and 8 whatever AlgID is.
        /// </summary>
        protected internal static void DoGetDefaultKeyAndBlockLengths(SBCryptoProvBuiltInSym.TElBuiltInSymmetricCrypto.MetaClass Meta, int AlgID, ref int KeyLen, ref int BlockLen)
        {
            KeyLen = 16;
            BlockLen = 8;
        }
    }
}

namespace SBIDEA
{
    public class __Global
    {
        /// <summary>
        /// Builds the 52 IDEA decryption subkeys by reading the encryption schedule forwards and
        /// filling the output backwards. Multiplicative keys become their inverses mod 65537 and
        /// additive keys their negations mod 65536, while each pair of MA keys is copied unchanged.
        /// DecipherKey is reused if it already has 52 entries; otherwise a new array is made.
        /// </summary>
        public static void ExpandKeyForDecryption(ushort[] CipherKey, ref ushort[] DecipherKey)
        {
            ushort k0, k1, k2;
            int i, j = 4;

            if (((DecipherKey != null) ? DecipherKey.Length : 0) != 52)
                DecipherKey = new ushort[52];

            // The last output group comes from the first four encryption keys, with its two
            // additive keys kept in order, not swapped.
            k0 = Invert(CipherKey[0]);
            // 0x10000 - x negates modulo 2^16; for x = 0 the cast yields 0.
            k1 = (ushort)(0x10000 - CipherKey[1]);
            k2 = (ushort)(0x10000 - CipherKey[2]);

            DecipherKey[51] = Invert(CipherKey[3]);
            DecipherKey[50] = k2;
            DecipherKey[49] = k1;
            DecipherKey[48] = k0;

            i = 48;

            // Eight passes, each moving i down by 6: pass 0 writes slots 42..47 from
            // CipherKey[4..9], and pass 7 writes slots 0..5 from CipherKey[46..51].
            for (int Round = 0; Round <= 7; Round++)
            {
                i -= 6;

                k0 = CipherKey[j];
                DecipherKey[i + 5] = CipherKey[j + 1];
                DecipherKey[i + 4] = k0;

                k0 = Invert(CipherKey[j + 2]);
                k1 = (ushort)(0x10000 - CipherKey[j + 3]);
                k2 = (ushort)(0x10000 - CipherKey[j + 4]);

                DecipherKey[i + 3] = Invert(CipherKey[j + 5]);
                // In the middle groups the two additive keys go in swapped positions.
                DecipherKey[i + 2] = k1;
                DecipherKey[i + 1] = k2;
                DecipherKey[i] = k0;

                j += 6;
            }

            // Swap k1 and k2

            k0 = DecipherKey[i + 2];
            // After the loop i is 0, so this undoes the swap for the first group, which, like the
            // last group, keeps its additive keys in order.
            DecipherKey[i + 2] = DecipherKey[i + 1];
            DecipherKey[i + 1] = k0;
        }

        /// <summary>
        /// Read by RegisterDefaultClasses; clearing it before the factory registers its classes
        /// leaves IDEA out.
        /// </summary>
        public static bool IdeaEnabled = true;

        /// <summary>
        /// Multiplicative inverse modulo 65537 by the extended Euclidean algorithm, with 0 standing
        /// for 65536; 0 and 1 are their own inverses and return at once. Example: X = 2 gives V1 =
        /// 32768 and V2 = 1, so the loop is skipped, and 1 - 32768 wraps to 32769; 2 * 32769 =
        /// 65538, which is 1 mod 65537.
        /// </summary>
        internal static ushort Invert(ushort X)
        {
            ushort Result;
            ushort Y;
            ushort V1, V2, Q;

            if (X <= 1)
                return X;

            Y = 1;
            // 0x10001 does not fit in ushort, so this first step is done in int before narrowing;
            // the quotient fits because X is at least 2.
            V1 = (ushort)(0x10001 / X);
            V2 = (ushort)(0x10001 % X);

            while (V2 != 1)
            {
                Q = (ushort)(X / V2);
                X = (ushort)(X % V2);
                // The coefficients wrap at 2^16; the inverse comes out either as Y directly or as
                // 1 - V1 at the end.
                Y += (ushort)(V1 * Q);

                if (X == 1)
                    return Y;

                Q = (ushort)(V2 / X);
                V2 = (ushort)(V2 % X);
                V1 += (ushort)(Y * Q);
            }

            Result = (ushort)(1 - V1);
            return Result;
        }
    }
}

namespace SBMD
{
    /// <summary>
    /// Initialize only allocates the three 16-byte arrays and does not reset Size or BufSize;
    /// copying the struct copies the array references, so copies share the same buffers.
    /// </summary>
    public struct TMD2Context
    {
        public long Size;
        public byte[] Checksum;
        public byte[] Buffer;
        public int BufSize;
        public byte[] State;
        public void Initialize()
        {
            Checksum = new byte[16];
            Buffer = new byte[16];
            State = new byte[16];
        }
    }

    /// <summary>
    /// Initialize allocates only the 64-byte block buffer and leaves the counters and A to D as
    /// they were.
    /// </summary>
    public struct TMD5Context
    {
        public long Size;
        public byte[] Buffer;
        public uint BufSize;
        public uint A;
        public uint B;
        public uint C;
        public uint D;
        public void Initialize()
        {
            Buffer = new byte[64];
        }
    }
}

namespace SBSHA
{
    /// <summary>
    /// Carried between HashSHA1 calls: Buffer holds up to 63 bytes of pending input, BufSize counts
    /// them, and Size is the total number of bytes hashed.
    /// </summary>
    public struct TSHA1Context
    {
        public long Size;
        public byte[] Buffer;
        public uint[] LChunk;
        public uint BufSize;
        public uint A;
        public uint B;
        public uint C;
        public uint D;
        public uint E;

        public void Initialize()
        {
            Buffer = new byte[64];
            LChunk = new uint[80];
        }
    }

    public partial class __Global
    {
        /// <summary>
        /// Starts a new context with zero length and an empty 64-byte buffer, and loads the
        /// standard SHA-1 initial chaining values into A to E. Because the context is newly built,
        /// Buffer is null and the first branch always allocates; LChunk is not allocated here.
        /// </summary>
        public static void InitializeSHA1(out SBSHA.TSHA1Context Context)
        {
            Context = new TSHA1Context();
            Context.Size = 0;

            if (((Context.Buffer != null) ? Context.Buffer.Length : 0) != 64)
                Context.Buffer = new byte[64];
            else
                SBUtils.__Global.ZeroMemory(Context.Buffer, 0, ((Context.Buffer != null) ? Context.Buffer.Length : 0));

            Context.BufSize = 0;

            Context.A = 0x67452301u;
            Context.B = 0xEFCDAB89u;
            Context.C = 0x98BADCFEu;
            Context.D = 0x10325476u;
            Context.E = 0xC3D2E1F0u;
        }

        /// <summary>
        /// Adds Size bytes of Chunk starting at Index. Pending bytes are topped up to a full block
        /// and processed first, whole 64-byte blocks are then processed straight from Chunk, and
        /// any tail is copied into Buffer. Example: with 10 bytes pending and Size 100, 54 bytes
        /// complete the block and the other 46 become the new pending data.
        /// </summary>
        public static void HashSHA1(ref SBSHA.TSHA1Context Context, byte[] Chunk, uint Index, uint Size)
        {
            // Zero-length input leaves the context, including Size, unchanged.
            if (Size == 0u)
                return;

            long tmpSize = Context.Size + Size;
            Context.Size = tmpSize;

            uint sizeToCopy;

            if (Context.BufSize > 0)
            {
                sizeToCopy = 64 - Context.BufSize;

                // Strictly greater: when the input exactly fills the block, the else branch
                // processes it and BufSize returns to 0.
                if (sizeToCopy > Size)
                {
                    SBUtils.__Global.SBMove(Chunk, (int)Index, Context.Buffer, (int)Context.BufSize, (int)Size);
                    Context.BufSize = Context.BufSize + Size;
                    return;
                }
                else
                {
                    SBUtils.__Global.SBMove(Chunk, (int)Index, Context.Buffer, (int)Context.BufSize, (int)sizeToCopy);
                    Index = Index + sizeToCopy;
                    Size = Size - sizeToCopy;
                    SBSHA.__Global.ProcessBlockSHA1(Context.Buffer, 0, ref Context);
                    Context.BufSize = 0;
                }
            }

            uint blockPos = 0;
            while (Size >= 64)
            {
                ProcessBlockSHA1(Chunk, (int)(Index + blockPos), ref Context);
                blockPos = blockPos + 64;
                Size = Size - 64;
            }

            if (Size > 0)
            {
                SBUtils.__Global.SBMove(Chunk, (int)(Index + blockPos), Context.Buffer, 0, (int)Size);
                Context.BufSize = Size;
            }
        }

        public static void HashSHA1(ref TSHA1Context Context, byte[] Chunk, uint Size)
        {
            HashSHA1(ref Context, Chunk, 0, Size);
        }

        /// <summary>
        /// One-shot digest of the first Size bytes of Buffer: initialize, hash, then finalize.
        /// </summary>
        public static SBTypes.TMessageDigest160 HashSHA1(byte[] Buffer, uint Size)
        {
            SBTypes.TMessageDigest160 Result;
            TSHA1Context CC;
            SBSHA.__Global.InitializeSHA1(out CC);
            SBSHA.__Global.HashSHA1(ref CC, Buffer, Size);
            Result = SBSHA.__Global.FinalizeSHA1(ref CC);
            return Result;
        }

        /// <summary>
        /// A null Buffer counts as length 0, so HashSHA1 returns early and reads no bytes from it.
        /// </summary>
        public static SBTypes.TMessageDigest160 HashSHA1(byte[] Buffer)
        {
            SBTypes.TMessageDigest160 Result = SBSHA.__Global.HashSHA1(Buffer, (uint)((Buffer != null) ? Buffer.Length : 0));
            return Result;
        }
    }
}

namespace SBSHA3
{
    /// <summary>
    /// Initialize sizes Buffer to 144 bytes, the largest SHA-3 block rate, A and B to 25 entries
    /// and C and D to 5; it sets no other field.
    /// </summary>
    public struct TSHA3Context
    {
        public long Size;
        public int HashLength;
        public int BlockLen;
        public byte[] Buffer;
        public uint BufSize;
        public long[] A;
        public long[] B;
        public long[] C;
        public long[] D;
        public void Initialize()
        {
            SBUtils.__Global.SetLength(ref Buffer, 144);
            A = new long[25];
            B = new long[25];
            C = new long[5];
            D = new long[5];
        }
    }
}
