/*
 * Wraps a symmetric key object made by a crypto provider, with its key bytes, IV, algorithm and
 * bit length. Each constructor picks a provider, from the default manager when none is given, gets
 * a key from it and turns length checks on. Key and IV setters store copies, while the getters
 * pass on what the key object returns. Password-based derivation goes through MetaClass.Instance
 * into the static cst methods, which dispatch on the derivation algorithm. Destroy and the
 * finalizer both call Reset to release the two Win32 handles.
 */
using System;
using SBCustomCrypto;
using SBTypes;

#nullable disable
namespace SBSymmetricCrypto
{


    /// <summary>
    /// Key material used for symmetric encryption.
    /// </summary>
    [PopulateAsyncMethods(true)]
    public class TElSymmetricKeyMaterial : TElKeyMaterial
    {
        /// <summary>
        /// Released and zeroed by Reset; zero means there is nothing to release.
        /// </summary>
        internal IntPtr FWin32Handle;
        internal IntPtr FWin32Prov;

        internal void SetNoLengthChecks(bool Value)
        {
          FCryptoKey.SetKeyProp(SBCryptoProv.__Global.SB_KEYPROP_NO_LENGTH_CHECKS, SBCryptoProvUtils.__Global.GetBufferFromBool(Value));
        }

       /// <summary>
       /// Stores a copy, so later changes to the caller's array do not alter the key.
       /// </summary>
       internal void SetKey(byte[] Value)
      {
          FCryptoKey.Value = SBUtils.__Global.CloneArray(Value);
      }

      /// <summary>
      /// Stores a copy of the IV, as SetKey does for the key.
      /// </summary>
      internal void SetIV(byte[] Value)
      {
          FCryptoKey.IV = SBUtils.__Global.CloneArray(Value);
      }

        internal byte[] GetKey()
        {
          byte[] tempVar = FCryptoKey.Value;
          return tempVar;
        }

        internal byte[] GetIV()
        {
          byte[] tempVar = FCryptoKey.IV;
          return tempVar;
        }

        /// <summary>
        /// Each handle is zeroed after release, so a second call, such as from the finalizer after
        /// Destroy, skips both branches.
        /// </summary>
        protected internal void Reset()
        {
          if (FWin32Handle != IntPtr.Zero)
          {
              SBWinCrypt.__Global.CryptDestroyKey(FWin32Handle);
              FWin32Handle = IntPtr.Zero;
          }

          if (FWin32Prov != IntPtr.Zero)
          {
              SBWinCrypt.__Global.CryptReleaseContext(FWin32Prov, 0);
              FWin32Prov = IntPtr.Zero;
          }
        }

        protected internal override int GetBits()
        {
          int tempVar = FCryptoKey.Bits;
          return tempVar;
        }

        protected internal override int GetAlgorithm()
        {
          int tempVar = FCryptoKey.Algorithm;
          return tempVar;
        }

        /// <summary>
        /// Reports the material as valid whatever the key holds, even before any key is set or
        /// generated.
        /// </summary>
        protected internal override bool GetValid()
        {
          bool tempVar = true;
          return tempVar;
        }

        protected internal void SetAlgorithm(int Value)
        {
            FCryptoKey.ChangeAlgorithm(Value);
        }

        /// <summary>
        /// The key starts with length checks on, via NoLengthChecks set to false; the
        /// NoLengthChecks property can turn them off later.
        /// </summary>
        public TElSymmetricKeyMaterial(SBCryptoProv.TElCustomCryptoProvider Prov = null)
        {
          FWin32Handle = IntPtr.Zero;
          FWin32Prov = IntPtr.Zero;
          if (Prov == null)
          {
            Prov = SBCryptoProvManager.__Global.DefaultCryptoProviderManager().GetSuitableProvider3(28706, 0);
          }
          FCryptoKey = Prov.CreateKey(28706, 0, null);
          FCryptoKey.SetKeyProp(SBCryptoProv.__Global.SB_KEYPROP_NO_LENGTH_CHECKS, SBCryptoProvUtils.__Global.GetBufferFromBool(false));
          FProvider = Prov;
        }

        /// <summary>
        /// Stores the given key object itself rather than a copy, and Destroy later releases it.
        /// When no provider is given, the key's own provider is used.
        /// </summary>
        public TElSymmetricKeyMaterial(SBCryptoProv.TElCustomCryptoKey Key, SBCryptoProv.TElCustomCryptoProvider Prov = null)
        {
          FWin32Handle = IntPtr.Zero;
          FWin32Prov = IntPtr.Zero;
          if (Prov == null)
          {
            Prov = Key.CryptoProvider;
          }
          FCryptoKey = Key;
          FCryptoKey.SetKeyProp(SBCryptoProv.__Global.SB_KEYPROP_NO_LENGTH_CHECKS, SBCryptoProvUtils.__Global.GetBufferFromBool(false));
          FProvider = Prov;
        }

        /// <summary>
        /// Manager is consulted only when Prov is null; a null Manager falls back to the default
        /// manager.
        /// </summary>
        public TElSymmetricKeyMaterial(SBCryptoProv.TElCustomCryptoProviderManager Manager, SBCryptoProv.TElCustomCryptoProvider Prov)
        {
          FWin32Handle = IntPtr.Zero;
          FWin32Prov = IntPtr.Zero;
          if (Prov == null)
          {
            if (Manager == null)
            {
              Manager = SBCryptoProvManager.__Global.DefaultCryptoProviderManager();
            }
            Prov = Manager.GetSuitableProvider3(28706, 0);
          }
          FCryptoKey = Prov.CreateKey(28706, 0, null);
          FCryptoKey.SetKeyProp(SBCryptoProv.__Global.SB_KEYPROP_NO_LENGTH_CHECKS, SBCryptoProvUtils.__Global.GetBufferFromBool(false));
          FProvider = Prov;
        }

        /// <summary>
        /// The provider is chosen by the same fixed lookup as the other constructors, but the key
        /// is created for the requested Algorithm.
        /// </summary>
        public TElSymmetricKeyMaterial(int Algorithm, SBCryptoProv.TElCustomCryptoProvider Prov = null)
        {
          FWin32Handle = IntPtr.Zero;
          FWin32Prov = IntPtr.Zero;
          if (Prov == null)
          {
            Prov = SBCryptoProvManager.__Global.DefaultCryptoProviderManager().GetSuitableProvider3(28706, 0);
          }
          FCryptoKey = Prov.CreateKey(Algorithm, 0, null);
          FCryptoKey.SetKeyProp(SBCryptoProv.__Global.SB_KEYPROP_NO_LENGTH_CHECKS, SBCryptoProvUtils.__Global.GetBufferFromBool(false));
          FProvider = Prov;
        }

        /// <summary>
        /// The key is released through its own CryptoProvider, which can differ from FProvider when
        /// both were passed to the constructor.
        /// </summary>
        public override void Destroy()
        {
          Reset();
          if (FCryptoKey != null)
          {
            FCryptoKey.CryptoProvider.ReleaseKey(ref FCryptoKey);
          }
          FProvider = null;
          base.Destroy();
        }

        /// <summary>
        /// Only the Win32 handles are freed here. Exceptions are swallowed because one escaping a
        /// finalizer would end the process.
        /// </summary>
        ~TElSymmetricKeyMaterial()
        {
            try
            {
                Reset();
            } catch(Exception)
            {

            }
        }

        public override void Generate(int Bits)
        {
          FCryptoKey.Generate(Bits, null, null, null);
        }

        /// <summary>
        /// Bits must be a multiple of 8. For example, 128 gives 16 random bytes, stored through the
        /// IV property, which copies them.
        /// </summary>
        public virtual void GenerateIV(int Bits)
        {
            byte[] IV = null;
          if (Bits % 8 != 0)
          {
            throw new EElSymmetricCryptoError("Invalid input block size");
          }
          SBUtils.__Global.SetLength(ref IV,  Bits >> 3);
          SBRandom.__Global.SBRndGenerate(IV, 0, Bits >> 3);
          this.IV = IV;
        }

        /// <summary>
        /// The salt is encoded as UTF-8 and its buffer is released once derivation is done.
        /// </summary>
        public void DeriveKey(int Bits, string Password, string Salt)
        {
            byte[] SaltBuf = SBStrUtils.__Global.StrToUTF8( Salt);
          DeriveKey(Bits, Password, SaltBuf);
          SBUtils.__Global.ReleaseArray(ref SaltBuf);
        }

        /// <summary>
        /// Uses the global default iteration count.
        /// </summary>
        public void DeriveKey(int Bits, string Password, byte[] Salt)
        {
          DeriveKey(Bits, Password, Salt, __Global.G_DefDeriveKeyIterations);
        }

        /// <summary>
        /// Always uses PKCS#5 v2. SetKey keeps its own copy, so releasing Buf afterwards leaves the
        /// key intact.
        /// </summary>
        public void DeriveKey(int Bits, string Password, byte[] Salt, int Iterations)
        {
            byte[] Buf = MetaClass.Instance.DeriveKeyMaterial(Bits, Password, Salt, Iterations, TSBKeyDerivationAlgorithm.kdaPKCS5v2);
          SetKey(Buf);
          SBUtils.__Global.ReleaseArray(ref Buf);
        }

        public virtual void Load(byte[] Buffer, int Index, int Size)
        {
          FCryptoKey.ImportSecret(Buffer, Index, Size, null);
        }

        public virtual void Save(ref byte[] Buffer, int Index, ref int Size)
        {
          FCryptoKey.ExportSecret(ref Buffer, Index, ref Size, null);
        }

        /// <summary>
        /// Two passes. The first Save, with an empty buffer and Size 0, is used to learn Size. The
        /// buffer is then sized to match, and the second pass fills it.
        /// </summary>
        public override void Save(System.IO.Stream Stream)
        {
            byte[] Buf = null;
            int Size = 0;
          Save(ref Buf, 0, ref Size);
          SBUtils.__Global.SetLength(ref Buf, Size);
          Save(ref Buf, 0, ref Size);
          Stream.Write(Buf, 0, Size);
          SBUtils.__Global.ReleaseArray(ref Buf);
        }

        public byte[] Key { get { return GetKey();}  set { SetKey(value); } }
        public byte[] IV { get { return GetIV();}  set { SetIV(value); } }
        public int Algorithm { get { return GetAlgorithm();}  set { SetAlgorithm(value); } }
        /// <summary>
        /// Write-only; the key object keeps the setting.
        /// </summary>
        public bool NoLengthChecks { set { SetNoLengthChecks(value); } }

        /// <summary>
        /// Singleton reached through Instance, with a protected constructor. Its virtual methods
        /// forward to the static cst overloads, so a subclass can replace derivation.
        /// </summary>
        public class MetaClass
        {
            public static readonly TElSymmetricKeyMaterial.MetaClass Instance = new TElSymmetricKeyMaterial.MetaClass();

            protected MetaClass()
            {
            }

            public virtual byte[] DeriveKeyMaterial(int Bits, string Password, byte[] Salt, int Iterations, TSBKeyDerivationAlgorithm Algorithm)
            {

                return cst(this, Bits, Password, Salt, Iterations, Algorithm);
            }

            public virtual byte[] DeriveKeyMaterial(int Bits, string Password, byte[] Salt, int Iterations, TSBKeyDerivationAlgorithm Algorithm, int HMACAlgorithm)
            {

                return cst(this, Bits, Password, Salt, Iterations, Algorithm, HMACAlgorithm);
            }
        }

        /// <summary>
        /// Calls the six-argument form on Instance with a fixed HMAC algorithm constant. An
        /// override of that form on a subclass instance is not reached, since Instance is always
        /// the base MetaClass.
        /// </summary>
        public static byte[] cst(TElSymmetricKeyMaterial.MetaClass Self, int Bits, string Password, byte[] Salt, int Iterations, TSBKeyDerivationAlgorithm Algorithm)
        {
            byte[] Result = TElSymmetricKeyMaterial.MetaClass.Instance.DeriveKeyMaterial(Bits, Password, Salt, Iterations, Algorithm, 29441);

            return Result;
        }

        /// <summary>
        /// An Algorithm value that matches no case leaves Result at its default, so null is
        /// returned.
        /// </summary>
        public static byte[] cst(TElSymmetricKeyMaterial.MetaClass Self, int Bits, string Password, byte[] Salt, int Iterations, TSBKeyDerivationAlgorithm Algorithm, int HMACAlgorithm)
        {
            byte[] Result = default;

            switch (Algorithm)
            {
                case TSBKeyDerivationAlgorithm.kdaPKCS5v2:
                    {
                        // Prf is freed in the finally block even if DeriveKey throws.
                        SBPKCS5.TElPKCS5PBE Prf = new SBPKCS5.TElPKCS5PBE(28677, 28932, true);
                        try
                        {
                            Prf.Salt = Salt;
                            Prf.IterationCount = Iterations;
                            Prf.PseudoRandomFunction = HMACAlgorithm;
                            Result = Prf.DeriveKey(Password, Bits);
                        }
                        finally
                        {
                          object _tempobj_22 = Prf;
                          SBUtils.__Global.FreeAndNil(ref _tempobj_22);
                          Prf = (SBPKCS5.TElPKCS5PBE)_tempobj_22;
                        }

                        break;
                    }

                case TSBKeyDerivationAlgorithm.kdaBCrypt:
                    {
                        // Requests over 192 bits are refused before any work is done.
                        if (Bits > 192)
                        {
                            throw new SBBCrypt.EElBCryptException("BCrypt key derivation function output length is limited to 192 bits");
                        }

                        byte[] PassBuf = SBStrUtils.__Global.StrToUTF8(Password);
                        Result = SBBCrypt.TElBCrypt.EncryptRaw(Iterations, PassBuf, Salt);

                        SBUtils.__Global.ReleaseArray(ref PassBuf);
                        // Integer division rounds down. For example, Bits 100 gives 12 bytes, and
                        // a longer BCrypt output is cut to its first 12 bytes; output no longer
                        // than Bytes is kept whole.
                        int Bytes = Bits / 8;

                        if (Bytes < (Result != null ? Result.Length : 0))
                        {
                            Result = SBStrUtils.__Global.SBCopy(Result, 0, Bytes);
                        }

                        break;
                    }

                case TSBKeyDerivationAlgorithm.kdaSCrypt:
                    {
                        // Iterations is passed as the scrypt cost parameter N, with r = 8 and p =
                        // 1. The output length is Bits / 8 bytes, so 256 bits gives 32 bytes.
                        Result = SBScrypt.__Global.scrypt(Password, Salt, (UInt64)Iterations, (UInt64)8, (UInt64)1, (uint)(Bits / 8));

                        break;
                    }
            }

            return Result;
        }
    }
}
