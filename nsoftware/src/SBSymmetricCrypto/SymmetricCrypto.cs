using SBCryptoProvManager;
using SBCryptoProv;
using SBCryptoProvUtils;
using SBConstants;

namespace SBSymmetricCrypto
{
	/// <summary>
	/// This class is called to produce new symmetric crypto instances.
	/// </summary>
	[SBTypes.PopulateAsyncMethods(true)]
	public class TElSymmetricCryptoFactory
	{
		private SBCryptoProv.TElCustomCryptoProvider FCryptoProvider;		
		private TElCustomCryptoProviderManager FCryptoProviderManager;		

		/// <summary>
		/// This method creates a new instance of symmetric cryptography object.
		/// </summary>
		/// <param name="OID">OID of the algorithm to use.</param>
		/// <param name="Mode">Algorithm mode to use.</param>
		public TElSymmetricCrypto CreateInstance(byte[] OID, TSBSymmetricCryptoMode Mode = TSBSymmetricCryptoMode.cmDefault)
		{
			SBCryptoProv.TElCustomCryptoProvider prov;
			TElCustomCryptoProviderManager man;
			// An explicitly assigned provider takes precedence over any manager and is used as is;
			// otherwise the manager picks a provider for this OID and mode.
			if (FCryptoProvider != null)
				prov = FCryptoProvider;
			else
			{
				if (FCryptoProviderManager == null)
					man = SBCryptoProvManager.__Global.DefaultCryptoProviderManager();
				else
					man = FCryptoProviderManager;
				prov = man.GetSuitableProvider4(OID, SBUtils.__Global.EmptyArray(), __Global.ConvertSymmetricCryptoMode(Mode));
			}
			// The chosen provider is asked again whether it handles the OID in this mode, so an
			// assigned provider that cannot serve the request yields null rather than an instance.
			if (prov != null && prov.IsAlgorithmSupported(OID, SBUtils.__Global.EmptyArray(), __Global.ConvertSymmetricCryptoMode(Mode)))
			{
				// GOST and RC4 get dedicated subclasses so that their extra properties (parameter
				// set, key meshing, keystream skipping) are available; every other OID gets the
				// generic class.
				if (SBUtils.__Global.CompareContent(OID, SBConstants.__Global.SB_OID_GOST_28147_1989))
					return new TElGOST28147SymmetricCrypto(OID, Mode, FCryptoProvider);
				else
				{
					if (SBUtils.__Global.CompareContent(OID, SBConstants.__Global.SB_OID_RC4))
						return new TElRC4SymmetricCrypto(OID, Mode, FCryptoProvider);
					else
						return new TElSymmetricCrypto(OID, Mode, FCryptoProvider);
				}
			}
			else
				return null;
		}

		/// <summary>
		/// This method is used internally to create new instances of symmetric cryptography algorithms.
		/// </summary>
		/// <param name="Alg">Identifier of the algorithm to use.</param>
		/// <param name="Mode">Algorithm mode to use.</param>
		public TElSymmetricCrypto CreateInstance(int Alg, TSBSymmetricCryptoMode Mode = TSBSymmetricCryptoMode.cmDefault)
		{
			SBCryptoProv.TElCustomCryptoProvider prov;
			// The manager starts as null so that when an explicit provider is set, the instance
			// receives no manager and relies on the provider alone.
			TElCustomCryptoProviderManager man = null;
			if (FCryptoProvider != null)
				prov = FCryptoProvider;
			else
			{
				if (FCryptoProviderManager == null)
					man = SBCryptoProvManager.__Global.DefaultCryptoProviderManager();
				else
					man = FCryptoProviderManager;
				// Unlike the OID overload, the manager and the selected provider are both passed
				// to the constructed instance below.
				prov = man.GetSuitableProvider3(Alg, __Global.ConvertSymmetricCryptoMode(Mode));
			}
			if (prov != null && prov.IsAlgorithmSupported(Alg, __Global.ConvertSymmetricCryptoMode(Mode)))
			{
				// GOST and RC4 are mapped to their subclasses by numeric identifier; all other
				// identifiers fall through to the generic class.
				if (Alg == (int)TSBSymmetricEncryptionAlgorithm.seaGostR28147_89)
					return new TElGOST28147SymmetricCrypto(Alg, Mode, man, prov);
				else
				{
					if (Alg == (int)TSBSymmetricEncryptionAlgorithm.seaRC4)
						return new TElRC4SymmetricCrypto(Alg, Mode, man, prov);
					else
						return new TElSymmetricCrypto(Alg, Mode, man, prov);
				}
			}
			else
				return null;
		}

		/// <summary>
		/// This method is used internally to create new instances of  symmetric cryptography algorithms.
		/// </summary>
		/// <param name="Alg">Identifier of the algorithm to use.</param>
		/// <param name="Mac">Identifier of the MAC to use.</param>
		/// <param name="Mode">Algorithm mode to use.</param>
		public TElSymmetricCrypto CreateInstance(int Alg, int Mac, TSBSymmetricCryptoMode Mode = TSBSymmetricCryptoMode.cmDefault)
		{
			// Same provider selection as the two-argument overload; the MAC identifier plays no
			// part in choosing or checking the provider.
			SBCryptoProv.TElCustomCryptoProvider prov;
			TElCustomCryptoProviderManager man = null;
			if (FCryptoProvider != null)
				prov = FCryptoProvider;
			else
			{
				if (FCryptoProviderManager == null)
					man = SBCryptoProvManager.__Global.DefaultCryptoProviderManager();
				else
					man = FCryptoProviderManager;
				prov = man.GetSuitableProvider3(Alg, __Global.ConvertSymmetricCryptoMode(Mode));
			}
			if (prov != null && prov.IsAlgorithmSupported(Alg, __Global.ConvertSymmetricCryptoMode(Mode)))
			{
				if (Alg == (int)TSBSymmetricEncryptionAlgorithm.seaGostR28147_89)
					return new TElGOST28147SymmetricCrypto(Alg, Mode, man, prov);
				else
				{
					if (Alg == (int)TSBSymmetricEncryptionAlgorithm.seaRC4)
						return new TElRC4SymmetricCrypto(Alg, Mode, man, prov);
					else
					{
						// The AEAD class is returned only for ChaCha20 paired with Poly1305;
						// ChaCha20 with any other MAC value gets the generic class.
						if ( (Alg == (int)TSBSymmetricEncryptionAlgorithm.seaChaCha20_Poly1305) && (Mac == (int)TSBAEADMode.amPoly1305))
							return new TElAEADChaCha20Poly1305SymmetricCrypto(Alg, Mode, man, prov);
						else
							return new TElSymmetricCrypto(Alg, Mode, man, prov);
					}
				}
			}
			else
				return null;
		}

		/// <summary>
		/// This method retrieves default parameters for the specified algorithm.
		/// </summary>
		public bool GetDefaultKeyAndBlockLengths(int Alg, ref int KeyLen, ref int BlockLen)
		{
			SBCryptoProv.TElCustomCryptoProvider prov;
			if (FCryptoProvider != null)
				prov = FCryptoProvider;
			else
			{
				// Falls back to the default manager when none is assigned, as in CreateInstance.
				TElCustomCryptoProviderManager man = (FCryptoProviderManager != null  ? FCryptoProviderManager : SBCryptoProvManager.__Global.DefaultCryptoProviderManager());
				// Mode 0 is passed to both the provider lookup and the property queries, so the
				// lengths do not depend on any cipher mode.
				prov = man.GetSuitableProvider3(Alg, 0);
			}
			// Both lengths are read from provider-reported algorithm properties; the 0 passed last
			// is the value used if the property buffer holds no integer.
			KeyLen = SBCryptoProvUtils.__Global.GetIntegerPropFromBuffer(prov.GetAlgorithmProperty(Alg, 0, (byte[])SBCryptoProv.__Global.SB_ALGPROP_DEFAULT_KEY_SIZE), 0);
			BlockLen = SBCryptoProvUtils.__Global.GetIntegerPropFromBuffer(prov.GetAlgorithmProperty(Alg, 0, (byte[])SBCryptoProv.__Global.SB_ALGPROP_BLOCK_SIZE), 0);
			bool result = true;
			return result;
		}

		/// <summary>
		/// Write-only; once set, it overrides any manager in every CreateInstance overload.
		/// </summary>
		public SBCryptoProv.TElCustomCryptoProvider CryptoProvider
		{
			set
			{
				FCryptoProvider = value;
			}
		}

		/// <summary>
		/// Write-only; consulted only while no explicit provider is assigned.
		/// </summary>
		public TElCustomCryptoProviderManager CryptoProviderManager
		{
			set
			{
				FCryptoProviderManager = value;
			}
		}

	}
	/// <summary>
	/// This class implements AES symmetric cipher.
	/// </summary>
	public partial class TElAESSymmetricCrypto : TElSymmetricCrypto
	{
		#region Class TElAESSymmetricCrypto_MetaClass
		/// <exclude/>
		public class MetaClass : TElSymmetricCrypto.MetaClass
		{
			public static readonly TElAESSymmetricCrypto.MetaClass Instance;

			protected MetaClass() { }
			static MetaClass()
			{
				Instance = new TElAESSymmetricCrypto.MetaClass();
			}

			/// <summary>
			/// This function returns the default initialization vector for key wrapping.
			/// </summary>
			public virtual byte[] GetDefaultKeyWrapIV()
			{
				byte[] result = new byte[0];
				SBUtils.__Global.SetLength(ref result, 8);
				SBUtils.__Global.FillByteArray(result, 0xA6 /* $A6 */);
				return result;
			}

			/// <summary>
			/// This method invokes the AES Key Wrap algorithm.
			/// </summary>
			/// <param name="Algorithm">Algorithm of the key being wrapped.</param>
			/// <param name="WrappedKey">Key to be wrapped.</param>
			/// <param name="KeyEncryptionKey">Key Encryption Key, used to wrap.</param>
			/// <param name="IV">Initialization vector.</param>
			/// <param name="Manager">Crypto provider manager.</param>
			public virtual byte[] KeyWrapEncrypt(int Algorithm, byte[] WrappedKey, byte[] KeyEncryptionKey, byte[] IV, TElCustomCryptoProviderManager Manager = null)
			{
				return TElAESSymmetricCrypto.DoKeyWrapEncrypt(this, Algorithm, WrappedKey, KeyEncryptionKey, IV, Manager);
			}

			/// <summary>
			/// This method invokes the AES Key Wrap algorithm.
			/// </summary>
			/// <param name="Algorithm">Algorithm of the key being wrapped.</param>
			/// <param name="EncryptedWrappedKey">Encrypted key to be unwrapped.</param>
			/// <param name="KeyEncryptionKey">Key Encryption Key, used to unwrap.</param>
			/// <param name="IV">Initialization vector.</param>
			/// <param name="Manager">Crypto provider manager.</param>
			public virtual byte[] KeyWrapDecrypt(int Algorithm, byte[] EncryptedWrappedKey, byte[] KeyEncryptionKey, byte[] IV, TElCustomCryptoProviderManager Manager = null)
			{
				return TElAESSymmetricCrypto.DoKeyWrapDecrypt(this, Algorithm, EncryptedWrappedKey, KeyEncryptionKey, IV, Manager);
			}
		}
		#endregion        
		

		public TElAESSymmetricCrypto( int AlgID, TSBSymmetricCryptoMode Mode = TSBSymmetricCryptoMode.cmDefault, SBCryptoProv.TElCustomCryptoProvider CryptoProvider = null) : base(AlgID, Mode, CryptoProvider)
		{
		}

		public TElAESSymmetricCrypto(int AlgID, TSBSymmetricCryptoMode Mode, TElCustomCryptoProviderManager Manager, SBCryptoProv.TElCustomCryptoProvider CryptoProvider) : base(AlgID, Mode, Manager, CryptoProvider)
		{
		}

	}

	/// <summary>
	/// This class implements the GOST 28147-89 symmetric block cipher.
	/// </summary>
	public class TElGOST28147SymmetricCrypto : TElSymmetricCrypto
	{
		private byte[] FParamSet;
		private byte[] FSBoxes;
		private bool FUseKeyMeshing;
		/// <summary>
		/// Stores a copy so later changes to the caller's array cannot reach this instance. A live
		/// context is updated at once, but only with a non-empty set; an empty or null value is
		/// kept for the next initialization and leaves the context's current set in place.
		/// </summary>
		private void SetParamSet(byte[] Value)
		{
			FParamSet = SBUtils.__Global.CloneArray(Value);
			if (FContext != null && (FParamSet != null  ? FParamSet.Length : 0) > 0)
				FContext.SetContextProp(SBCryptoProv.__Global.SB_CTXPROP_GOST28147_1989_PARAMSET, FParamSet);
		}

		/// <summary>
		/// Pushed to a live context immediately, and also used in the parameters for the next
		/// initialization.
		/// </summary>
		private void SetUseKeyMeshing(bool Value)
		{
			FUseKeyMeshing = Value;
			if (FContext != null)
				FContext.SetContextProp(SBCryptoProv.__Global.SB_CTXPROP_GOST28147_1989_USE_KEY_MESHING, SBCryptoProvUtils.__Global.GetBufferFromBool(FUseKeyMeshing));
		}

		/// <summary>
		/// Empty arrays, not null, so the length checks in the initializers see "not configured".
		/// </summary>
		protected override void Init()
		{
			base.Init();
			FParamSet = new byte[0];
			FSBoxes = new byte[0];
			FUseKeyMeshing = false;
		}

		/// <summary>
		/// Guarded by IsDestroying so the teardown is not run twice; base disposal runs even if
		/// clearing the fields throws.
		/// </summary>
		protected override void Dispose(bool Disposing)
		{
			if (!this.IsDestroying())
			{
				try
				{
					if (Disposing)
					{
						FParamSet = null;
						FSBoxes = null;
					}
				}
				finally
				{
					base.Dispose(Disposing);
				}
			}
		}
    
		public TElGOST28147SymmetricCrypto( byte[] AlgOID, TSBSymmetricCryptoMode Mode = TSBSymmetricCryptoMode.cmDefault, SBCryptoProv.TElCustomCryptoProvider CryptoProvider = null) : base(AlgOID, Mode, CryptoProvider)
		{
		}

		public TElGOST28147SymmetricCrypto( TSBSymmetricCryptoMode Mode = TSBSymmetricCryptoMode.cmDefault, SBCryptoProv.TElCustomCryptoProvider CryptoProvider = null) : base(Mode, CryptoProvider)
		{
			FAlgID = (int)TSBSymmetricEncryptionAlgorithm.seaGostR28147_89;
		}

		public TElGOST28147SymmetricCrypto(int AlgID, TSBSymmetricCryptoMode Mode, TElCustomCryptoProviderManager Manager, SBCryptoProv.TElCustomCryptoProvider CryptoProvider) : base(AlgID, Mode, Manager, CryptoProvider)
		{
		}

		/// <summary>
		/// This method initializes the symmetric encryption engine.
		/// </summary>
		public override void InitializeEncryption()
		{
			if (FContext != null && FContext.CryptoProvider != null)
				FContext.CryptoProvider.ReleaseCryptoContext(ref FContext);

			// Checked only after the old context has been released, so a failed call still leaves
			// no active context.
			if (FKeyMaterial == null)
				throw new EElSymmetricCryptoError("Key material is not set");

			SBCryptoProv.TElCPParameters Parameters = new SBCryptoProv.TElCPParameters();
			// The parameter set and S-boxes are passed only when non-empty, leaving the provider
			// to its defaults otherwise. Key meshing is always passed explicitly.
			if ((FParamSet != null  ? FParamSet.Length : 0) > 0)
				Parameters.Add(SBCryptoProv.__Global.SB_CTXPROP_GOST28147_1989_PARAMSET, FParamSet, 0);
			if ((FSBoxes != null  ? FSBoxes.Length : 0) > 0)
				Parameters.Add(SBCryptoProv.__Global.SB_CTXPROP_GOST28147_1989_PARAMETERS, FSBoxes, 0);
			Parameters.Add(SBCryptoProv.__Global.SB_CTXPROP_GOST28147_1989_USE_KEY_MESHING, SBCryptoProvUtils.__Global.GetBufferFromBool(FUseKeyMeshing), 0);
			try
			{
				// An instance built from an OID is initialized by OID; one built from a numeric
				// identifier has an empty OID and is initialized by that identifier.
				if ((FAlgOID != null ? FAlgOID.Length : 0) == 0)
					FContext = GetSuitableCryptoProvider().EncryptInit(FAlgID, __Global.ConvertSymmetricCryptoMode(FMode), FKeyMaterial.FCryptoKey, Parameters, null, null);
				else
					FContext = GetSuitableCryptoProvider().EncryptInit(FAlgOID, SBUtils.__Global.EmptyArray(), __Global.ConvertSymmetricCryptoMode(FMode), FKeyMaterial.FCryptoKey, Parameters, null, null);
				// Padding is applied inside the try, so it is skipped if EncryptInit throws;
				// Parameters is freed on both paths.
				FContext.Padding = __Global.ConvertSymmetricCipherPadding(FPadding);
			}
			finally
			{
				object TempObj = Parameters;
				SBUtils.__Global.FreeAndNil(ref TempObj);
				Parameters = (SBCryptoProv.TElCPParameters)TempObj;
			}
		}

		/// <summary>
		/// This method initializes the symmetric decryption engine.
		/// </summary>
		public override void InitializeDecryption()
		{
			if (FContext != null && FContext.CryptoProvider != null)
				FContext.CryptoProvider.ReleaseCryptoContext(ref FContext);

			if (FKeyMaterial == null)
				throw new EElSymmetricCryptoError("Key material is not set");

			SBCryptoProv.TElCPParameters Parameters = new SBCryptoProv.TElCPParameters();
			if ((FParamSet != null  ? FParamSet.Length : 0) > 0)
				Parameters.Add(SBCryptoProv.__Global.SB_CTXPROP_GOST28147_1989_PARAMSET, FParamSet, 0);
			if ((FSBoxes != null  ? FSBoxes.Length : 0) > 0)
				Parameters.Add(SBCryptoProv.__Global.SB_CTXPROP_GOST28147_1989_PARAMETERS, FSBoxes, 0);
			Parameters.Add(SBCryptoProv.__Global.SB_CTXPROP_GOST28147_1989_USE_KEY_MESHING, SBCryptoProvUtils.__Global.GetBufferFromBool(FUseKeyMeshing), 0);
			try
			{
				if ((FAlgOID != null ? FAlgOID.Length : 0) == 0)
					FContext = GetSuitableCryptoProvider().DecryptInit(FAlgID, __Global.ConvertSymmetricCryptoMode(FMode), FKeyMaterial.FCryptoKey, Parameters, null, null);
				else
					FContext = GetSuitableCryptoProvider().DecryptInit(FAlgOID, SBUtils.__Global.EmptyArray(), __Global.ConvertSymmetricCryptoMode(FMode), FKeyMaterial.FCryptoKey, Parameters, null, null);
			}
			finally
			{
				object TempObj = Parameters;
				SBUtils.__Global.FreeAndNil(ref TempObj);
				Parameters = (SBCryptoProv.TElCPParameters)TempObj;
			}
			// Here padding is set after the finally block, so it runs only if DecryptInit returned
			// without throwing.
			FContext.Padding = __Global.ConvertSymmetricCipherPadding(FPadding);
		}
		
		/// <summary>
		/// Specifies the GOST 28147-89 parameter set to use.
		/// </summary>
		public byte[] ParamSet
		{
			set
			{
				this.SetParamSet(value);
			}
		}

		/// <summary>
		/// Write-only; the value is read only by the initializers and the setter.
		/// </summary>
		public bool UseKeyMeshing
		{
			set
			{
				this.SetUseKeyMeshing(value);
			}
		}
	}

	/// <summary>
	/// This exception is raised on symmetric cryptography errors.
	/// </summary>
	public class EElSymmetricCryptoError : SBBaseClasses.EZalreNoError
	{
		public EElSymmetricCryptoError(string AMessage) : base(AMessage)
		{
		}

		public EElSymmetricCryptoError(int AErrorCode, string AMessage) : base(AErrorCode, AMessage)
		{
		}
	}
    
	/// <summary>
	/// This class implements the RC4 stream cipher.
	/// </summary>
	public class TElRC4SymmetricCrypto : TElSymmetricCrypto
	{
		/// <summary>
		/// Stored only; nothing shown here acts on this count, and the overrides below simply call
		/// the base class.
		/// </summary>
		private int FSkipKeystreamBytes;

		private int GetSkipKeystreamBytes()
		{
			int result = FSkipKeystreamBytes;
			return result;
		}
    
		private void SetSkipKeystreamBytes(int Value)
		{
			FSkipKeystreamBytes = Value;
		}
    
		protected override void Init()
		{
			base.Init();
			FSkipKeystreamBytes = 0;
		}

		public TElRC4SymmetricCrypto( byte[] AlgOID, TSBSymmetricCryptoMode Mode = TSBSymmetricCryptoMode.cmDefault, SBCryptoProv.TElCustomCryptoProvider CryptoProvider = null) : base(AlgOID, Mode, CryptoProvider)
		{
		}

		public TElRC4SymmetricCrypto( TSBSymmetricCryptoMode Mode = TSBSymmetricCryptoMode.cmDefault, SBCryptoProv.TElCustomCryptoProvider CryptoProvider = null) : base(Mode, CryptoProvider)
		{
			FAlgID = (int)TSBSymmetricEncryptionAlgorithm.seaRC4;
			// The mode is forced to cmDefault because RC4 is a stream cipher and has no block
			// mode.
			FMode = TSBSymmetricCryptoMode.cmDefault;
		}

		public TElRC4SymmetricCrypto(int AlgID, TSBSymmetricCryptoMode Mode, TElCustomCryptoProviderManager Manager, SBCryptoProv.TElCustomCryptoProvider CryptoProvider) : base(AlgID, Mode, Manager, CryptoProvider)
		{
		}

		/// <summary>
		/// This method initializes the symmetric encryption engine.
		/// </summary>
		public override void InitializeEncryption()
		{
			base.InitializeEncryption();
		}

		/// <summary>
		/// This method initializes the symmetric decryption engine.
		/// </summary>
		public override void InitializeDecryption()
		{
			base.InitializeDecryption();
		}

		/// <summary>
		/// The value of this property specifies number of keystream bytes to skip during any (de)encryption operation.
		/// </summary>
		public int SkipKeystreamBytes
		{
			get
			{
				return this.GetSkipKeystreamBytes();
			}
			set
			{
				this.SetSkipKeystreamBytes(value);
			}
		}
	}

    /// <summary>
    /// This class implements the AEAD ChaCha20 + Poly1305 mode (RFC 7539).
    /// </summary>
    public class TElAEADChaCha20Poly1305SymmetricCrypto : TElSymmetricCrypto
    {
        private byte[] FAAD;
        /// <summary>
        /// Cached tag, always 16 bytes. It is returned when no context exists and overwritten by
        /// each SetTag call.
        /// </summary>
        private byte[] FTag = new byte[16];
        private SBPoly1305.TSBPoly1305Mode FPoly1305Mode;

        /// <summary>
        /// The context receives the caller's array, while the field keeps a separate copy.
        /// </summary>
        private void SetAAD(byte[] Value)
        {
            FAAD = SBUtils.__Global.CloneArray(Value);
            if (FContext != null)
                FContext.SetContextProp(SBCryptoProv.__Global.SB_CTXPROP_AEADCHACHA20POLY1305_AAD, Value);
        }

        /// <summary>
        /// Read from the live context when one exists, otherwise from the cached copy. Either way a
        /// new 16-byte array is returned, and only the first 16 bytes of the source are copied.
        /// </summary>
        private byte[] GetTag()
        {
            byte[] result = new byte [16];
            if (FContext != null)
            {
                byte[] Temp = FContext.GetContextProp(SBCryptoProv.__Global.SB_CTXPROP_AEADCHACHA20POLY1305_TAG, null);
                for (int i = 0; i < 16; i++)
                    result[i] = Temp[i];
                SBUtils.__Global.ReleaseArray(ref Temp);
            }
            else
            {
                for (int i = 0; i < 16; i++)
                    result[i] = FTag[i];
            }
            return result;
        }

        /// <summary>
        /// Value must hold at least 16 bytes or indexing throws; anything beyond 16 is ignored. The
        /// context receives its own 16-byte copy, which is released once the property has been set.
        /// </summary>
        private void SetTag(byte[] Value)
        {
            for (int i = 0; i < 16; i++)
                FTag[i] = Value[i];
            if (FContext != null)
            {
                byte[] LocalTag = new byte[0];
                SBUtils.__Global.SetLength(ref LocalTag, 16);
                for (int i = 0; i < 16; i++)
                    LocalTag[i] = Value[i];
                FContext.SetContextProp(SBCryptoProv.__Global.SB_CTXPROP_AEADCHACHA20POLY1305_TAG, LocalTag);
                SBUtils.__Global.ReleaseArray(ref LocalTag);
            }
        }

        /// <summary>
        /// The enumeration is turned into the provider's integers (SSL = 2, OpenSSH = 1, anything
        /// else = 0). Without a context the value is only stored.
        /// </summary>
        private void SetPoly1305Mode(SBPoly1305.TSBPoly1305Mode Value)
        {
            FPoly1305Mode = Value;
            if (FContext != null)
            {
                int PolyMode;
                switch (Value)
                {
                    case SBPoly1305.TSBPoly1305Mode.pmSSL:
                        PolyMode = 2;
                        break;
                    case SBPoly1305.TSBPoly1305Mode.pmOpenSSH:
                        PolyMode = 1;
                        break;
                    default:
                        PolyMode = 0;
                        break;
                }
                FContext.SetContextProp(SBCryptoProv.__Global.SB_CTXPROP_AEADCHACHA20POLY1305_POLY1305MODE, SBCryptoProvUtils.__Global.GetBufferFromInteger(PolyMode));
            }
        }

        protected override void Init()
        {
            base.Init();
            FAAD = new byte[0];
        }

        public TElAEADChaCha20Poly1305SymmetricCrypto(int AlgID, TSBSymmetricCryptoMode Mode, TElCustomCryptoProviderManager Manager, SBCryptoProv.TElCustomCryptoProvider CryptoProvider)
            : base((int)TSBSymmetricEncryptionAlgorithm.seaChaCha20_Poly1305, (int) TSBAEADMode.amPoly1305, Mode, Manager, CryptoProvider)
        {
            FMode = Mode;
            FPoly1305Mode  = SBPoly1305.TSBPoly1305Mode.pmDefault;
        }

        public override void Destroy()
        {
            // AAD is released before the base teardown runs.
            SBUtils.__Global.ReleaseArray(ref FAAD);
            base.Destroy();
        }

        /// <summary>
        /// This propertry is used to assign the AAD for AEAD cryptographic mode.
        /// </summary>
		public byte[] AAD
        {
            set
            {
                this.SetAAD(value);
            }
        }


        /// <summary>
        /// This property contains the authentication tag value for the AEAD mode. To be valid when the engine in inactive.
        /// </summary>
        public byte[] Tag
        {
            get
            {
                return this.GetTag();
            }
            
			set
            {
                this.SetTag(value);
            }
        }

        /// <summary>
        /// This property selects the variation of Poly1305 MAC used.
        /// </summary>
		public SBPoly1305.TSBPoly1305Mode Poly1305Mode
        {
            set
            {
                this.SetPoly1305Mode(value);
            }
        }
    }

	/// <summary>
	/// This class implements the RC2 cipher.
	/// </summary>
	public class TElRC2SymmetricCrypto : TElSymmetricCrypto
	{
		
		
		public TElRC2SymmetricCrypto( TSBSymmetricCryptoMode Mode = TSBSymmetricCryptoMode.cmDefault, SBCryptoProv.TElCustomCryptoProvider CryptoProvider = null) : base(Mode, CryptoProvider)
		{
			FAlgID = (int)TSBSymmetricEncryptionAlgorithm.seaRC2;
		}
	}

	/// <summary>
	/// This class implements the 3DES cipher.
	/// </summary>
	public class TEl3DESSymmetricCrypto : TElSymmetricCrypto
	{
		public TEl3DESSymmetricCrypto( TSBSymmetricCryptoMode Mode = TSBSymmetricCryptoMode.cmDefault, SBCryptoProv.TElCustomCryptoProvider CryptoProvider = null) : base(Mode, CryptoProvider)
		{
			FAlgID = (int)TSBSymmetricEncryptionAlgorithm.seaTripleDES;
		}

		public TEl3DESSymmetricCrypto(int AlgID, TSBSymmetricCryptoMode Mode, TElCustomCryptoProviderManager Manager, SBCryptoProv.TElCustomCryptoProvider CryptoProvider) : base(AlgID, Mode, Manager, CryptoProvider)
		{
		}
	}
}

namespace SBSSLCommon
{

	/// <summary>
	/// This class stores garbage collectable data required for proper operation of the TLS engine.
	/// </summary>
	public class TElSSLEnvironment : SBBaseClasses.TSBDisposableBase
	{
		protected SBBaseClasses.TElByteArrayManager FMemoryManager;
		protected TElSSLKeyShareProvider FKeyShareProvider;
		protected bool FEnableClientSideFFDHE;

		/// <summary>
		/// The memory manager and key-share provider are owned by this environment and freed in
		/// Destroy; client-side FFDHE starts disabled.
		/// </summary>
		public TElSSLEnvironment()
		{
			FMemoryManager = new SBBaseClasses.TElByteArrayManager();
			FKeyShareProvider = new TElSSLKeyShareProvider();
		    FEnableClientSideFFDHE = false;
		}

		public override void Destroy()
		{
			// FreeAndNil takes an object reference, so each field goes through a temporary and
			// gets the resulting null back.
			object TempObj = FMemoryManager;
			SBUtils.__Global.FreeAndNil(ref TempObj);
			FMemoryManager = (SBBaseClasses.TElByteArrayManager)TempObj;
			TempObj = FKeyShareProvider;
			SBUtils.__Global.FreeAndNil(ref TempObj);
			FKeyShareProvider = (TElSSLKeyShareProvider)TempObj;
			base.Destroy();
		}
		
		/// <summary>
		/// This property is an internal object used to manage key shares.
		/// </summary>
		public TElSSLKeyShareProvider KeyShareProvider
		{
			get
			{
				return FKeyShareProvider;
			}
		}
		
		/// <summary>
		/// Provides a mechanism for memory management.
		/// </summary>
		public SBBaseClasses.TElByteArrayManager MemoryManager
		{
			get
			{
				return FMemoryManager;
			}
		}
		
		/// <summary>
		/// If set to true, the client offers FFDHE suites. Enabling this option is discouraged.
		/// </summary>
		public bool EnableClientSideFFDHE
		{
		    get
		    {
		        return FEnableClientSideFFDHE;
		    }
		    set
		    {
		        FEnableClientSideFFDHE = value;
		    }
		}
	}
}
