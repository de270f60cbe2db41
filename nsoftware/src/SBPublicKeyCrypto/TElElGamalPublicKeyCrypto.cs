/*
 * Wraps ElGamal encryption, decryption, signing and verification around a crypto provider that is
 * looked up for each operation. Each operation runs as Init, then any number of Update calls, then
 * Final. Init checks the key material, empties FSpool and opens FContext with the chosen provider.
 * Update and Final append provider output to FSpool, and Final then releases the context. Update
 * and Final read FContext.CryptoProvider, so they need a prior Init. EncodeResult and DecodeResult
 * convert between two byte values and a single blob, and MetaClass creates and validates
 * instances.
 */
namespace SBPublicKeyCrypto
{
	using System;
	using Microsoft.Win32;
	using SBStrUtils;
	using SBCryptoProv;
	using SBConstants;
	using SBUtils;
	using SBPublicKeyCrypto;
	using SBSRP;
	using SBElgamal;
	using SBStringList;
	using SBX509;
	using SBTypes;
	using SBPKCS8;
	using SBASN1Tree;
	using SBASN1;

	[PopulateAsyncMethodsAttribute(true)]
	public class TElElGamalPublicKeyCrypto : TElPublicKeyCrypto
	{
		/// <summary>
		/// Output gathered across the Update and Final calls of the current operation. Every Init
		/// resets it to empty, and the encrypt, decrypt and sign Final methods write all of it out
		/// in one call.
		/// </summary>
		protected internal byte[] FSpool;

		protected internal override void AdjustContextProps(TElCPParameters Params)
		{
			base.AdjustContextProps(Params);
			// Adds the OID of FHashAlg (28929 unless changed) to the base properties. Every Init
			// calls this before looking up a provider, so both the provider choice and the new
			// context see the hash algorithm.
			Params.Add(((byte[])SBCryptoProv.__Global.SB_CTXPROP_HASH_ALGORITHM), SBConstants.__Global.GetOIDByHashAlgorithm(FHashAlg), 0);
		}

		protected internal override void SignInit(bool Detached)
		{
			if (FKeyMaterial == null)
			{
				throw new EElPublicKeyCryptoError("Bad key material");
			}
			SBUtils.__Global.SetLength(ref FSpool, 0);
			TElCPParameters LParams = null;
			try
			{
				LParams = new TElCPParameters();
				AdjustContextProps(LParams);
				TSBPublicKeyOperation LOp;
				// Detached and attached signing are passed as distinct operations to the provider
				// lookup, so the provider chosen may differ between them.
				if (Detached)
				{
					LOp = TSBPublicKeyOperation.pkoSignDetached;
				}
				else
				{
					LOp = TSBPublicKeyOperation.pkoSign;
				}
				// Every operation here uses algorithm 29699, whatever Alg was given to the
				// constructor, because the constructor only validates Alg and does not store it.
				FContext = GetSuitableCryptoProvider(LOp, 29699, LParams).SignInit(29699, FKeyMaterial.FCryptoKey, Detached, LParams);
			}
			finally
			{
				object LObj = LParams;
				// The parameter list is only needed while the context is created, so it is freed
				// here even when the provider lookup or SignInit throws. If either throws,
				// FContext is not assigned.
				SBUtils.__Global.FreeAndNil(ref LObj);
				LParams = (TElCPParameters)LObj;
			}
		}

		protected internal override void SignUpdate(byte[] Buffer, int Index, int Size)
		{
			int LOffs;
			byte[] LTemp = null;
			int LDestSize;
			TElCustomCryptoProvider LProvider = FContext.CryptoProvider;
			LDestSize = 0;
			// The first pass, with a null target and size 0, asks the provider how many bytes this
			// chunk yields. The second pass writes them at the end of FSpool. For example, with 40
			// bytes already spooled and 16 reported, FSpool grows to 56 and the output lands at
			// offset 40.
			LProvider.SignUpdate(FContext, Buffer, Index, Size, ref LTemp, 0, ref LDestSize);
			LOffs = ((FSpool != null ? FSpool.Length : 0));
			SBUtils.__Global.SetLength(ref FSpool, (LOffs + LDestSize));
			LProvider.SignUpdate(FContext, Buffer, Index, Size, ref FSpool, LOffs, ref LDestSize);
			// The second call sets LDestSize to the bytes actually written, which may be fewer
			// than reported, so the spool is trimmed to match.
			SBUtils.__Global.SetLength(ref FSpool, (LOffs + LDestSize));
		}

		protected internal override void SignFinal()
		{
			int LOffs;
			byte[] LTemp = null;
			int LDestSize;
			TElCustomCryptoProvider LProvider = FContext.CryptoProvider;
			LDestSize = 0;
			// Same size query, then write pattern as SignUpdate, applied to the trailing output of
			// the operation.
			LProvider.SignFinal(FContext, ref LTemp, 0, ref LDestSize);
			LOffs = ((FSpool != null ? FSpool.Length : 0));
			SBUtils.__Global.SetLength(ref FSpool, (LOffs + LDestSize));
			LProvider.SignFinal(FContext, ref FSpool, LOffs, ref LDestSize);
			SBUtils.__Global.SetLength(ref FSpool, (LOffs + LDestSize));
			// The whole spool is written, not just the final chunk. The context is then released,
			// so the next operation needs a new Init.
			WriteToOutput(FSpool, 0, ((FSpool != null ? FSpool.Length : 0)));
			FContext.CryptoProvider.ReleaseCryptoContext(ref FContext);
		}

		protected internal override void EncryptInit()
		{
			if (FKeyMaterial == null)
			{
				throw new EElPublicKeyCryptoError("Bad key material");
			}
			// Material whose PublicKey flag is false is rejected with the same message as missing
			// material.
			if (!FKeyMaterial.PublicKey)
			{
				throw new EElPublicKeyCryptoError("Bad key material");
			}
			SBUtils.__Global.SetLength(ref FSpool, 0);
			TElCPParameters LParams = null;
			try
			{
				LParams = new TElCPParameters();
				AdjustContextProps(LParams);
				FContext = GetSuitableCryptoProvider(TSBPublicKeyOperation.pkoEncrypt, 29699, LParams).EncryptInit(29699, 0, FKeyMaterial.FCryptoKey, LParams, null, null);
			}
			finally
			{
				object LObj = LParams;
				SBUtils.__Global.FreeAndNil(ref LObj);
				LParams = (TElCPParameters)LObj;
			}
		}

		protected internal override void EncryptUpdate(byte[] Buffer, int Index, int Size)
		{
			int LOffs;
			byte[] LTemp = null;
			int LDestSize;
			TElCustomCryptoProvider LProvider = FContext.CryptoProvider;
			LDestSize = 0;
			// Same two-pass size query and append as SignUpdate.
			LProvider.EncryptUpdate(FContext, Buffer, Index, Size, ref LTemp, 0, ref LDestSize);
			LOffs = ((FSpool != null ? FSpool.Length : 0));
			SBUtils.__Global.SetLength(ref FSpool, (LOffs + LDestSize));
			LProvider.EncryptUpdate(FContext, Buffer, Index, Size, ref FSpool, LOffs, ref LDestSize);
			SBUtils.__Global.SetLength(ref FSpool, (LOffs + LDestSize));
		}

		protected internal override void EncryptFinal()
		{
			int LOffs;
			byte[] LTemp = null;
			int LDestSize;
			TElCustomCryptoProvider LProvider = FContext.CryptoProvider;
			LDestSize = 0;
			LProvider.EncryptFinal(FContext, ref LTemp, 0, ref LDestSize);
			LOffs = ((FSpool != null ? FSpool.Length : 0));
			SBUtils.__Global.SetLength(ref FSpool, (LOffs + LDestSize));
			LProvider.EncryptFinal(FContext, ref FSpool, LOffs, ref LDestSize);
			SBUtils.__Global.SetLength(ref FSpool, (LOffs + LDestSize));
			// Emits all spooled ciphertext, then releases the context.
			WriteToOutput(FSpool, 0, ((FSpool != null ? FSpool.Length : 0)));
			FContext.CryptoProvider.ReleaseCryptoContext(ref FContext);
		}

		protected internal override void DecryptInit()
		{
			if (FKeyMaterial == null)
			{
				throw new EElPublicKeyCryptoError("Bad key material");
			}
			// Decryption requires material with SecretKey set.
			if (!FKeyMaterial.SecretKey)
			{
				throw new EElPublicKeyCryptoError("Bad key material");
			}
			SBUtils.__Global.SetLength(ref FSpool, 0);
			TElCPParameters LParams = null;
			try
			{
				LParams = new TElCPParameters();
				AdjustContextProps(LParams);
				FContext = GetSuitableCryptoProvider(TSBPublicKeyOperation.pkoDecrypt, 29699, LParams).DecryptInit(29699, 0, FKeyMaterial.FCryptoKey, LParams, null, null);
			}
			finally
			{
				object LObj = LParams;
				SBUtils.__Global.FreeAndNil(ref LObj);
				LParams = (TElCPParameters)LObj;
			}
		}

		protected internal override void DecryptUpdate(byte[] Buffer, int Index, int Size)
		{
			int LOffs;
			byte[] LTemp = null;
			int LDestSize;
			TElCustomCryptoProvider LProvider = FContext.CryptoProvider;
			LDestSize = 0;
			// Same two-pass size query and append as SignUpdate.
			LProvider.DecryptUpdate(FContext, Buffer, Index, Size, ref LTemp, 0, ref LDestSize);
			LOffs = ((FSpool != null ? FSpool.Length : 0));
			SBUtils.__Global.SetLength(ref FSpool, (LOffs + LDestSize));
			LProvider.DecryptUpdate(FContext, Buffer, Index, Size, ref FSpool, LOffs, ref LDestSize);
			SBUtils.__Global.SetLength(ref FSpool, (LOffs + LDestSize));
		}

		protected internal override void DecryptFinal()
		{
			int LOffs;
			byte[] LTemp = null;
			int LDestSize;
			TElCustomCryptoProvider LProvider = FContext.CryptoProvider;
			LDestSize = 0;
			LProvider.DecryptFinal(FContext, ref LTemp, 0, ref LDestSize);
			LOffs = ((FSpool != null ? FSpool.Length : 0));
			SBUtils.__Global.SetLength(ref FSpool, (LOffs + LDestSize));
			LProvider.DecryptFinal(FContext, ref FSpool, LOffs, ref LDestSize);
			SBUtils.__Global.SetLength(ref FSpool, (LOffs + LDestSize));
			// Emits all spooled plaintext, then releases the context.
			WriteToOutput(FSpool, 0, ((FSpool != null ? FSpool.Length : 0)));
			FContext.CryptoProvider.ReleaseCryptoContext(ref FContext);
		}

		protected internal override void VerifyInit(bool Detached, byte[] Signature, int Index, int SigSize)
		{
			if (FKeyMaterial == null)
			{
				throw new EElPublicKeyCryptoError("Bad key material");
			}
			if (!FKeyMaterial.PublicKey)
			{
				throw new EElPublicKeyCryptoError("Bad key material");
			}
			SBUtils.__Global.SetLength(ref FSpool, 0);
			TElCPParameters LParams = null;
			try
			{
				LParams = new TElCPParameters();
				AdjustContextProps(LParams);
				TSBPublicKeyOperation LOp;
				if (Detached)
				{
					LOp = TSBPublicKeyOperation.pkoVerifyDetached;
				}
				else
				{
					LOp = TSBPublicKeyOperation.pkoVerify;
				}
				// The signature is handed to the provider here at Init, and VerifyUpdate then
				// feeds the data it covers.
				FContext = GetSuitableCryptoProvider(LOp, 29699, LParams).VerifyInit(29699, FKeyMaterial.FCryptoKey, Signature, Index, SigSize, LParams);
			}
			finally
			{
				object LObj = LParams;
				SBUtils.__Global.FreeAndNil(ref LObj);
				LParams = (TElCPParameters)LObj;
			}
		}

		protected internal override void VerifyUpdate(byte[] Buffer, int Index, int Size)
		{
			int LOffs;
			byte[] LTemp = null;
			int LDestSize;
			TElCustomCryptoProvider LProvider = FContext.CryptoProvider;
			LDestSize = 0;
			LProvider.VerifyUpdate(FContext, Buffer, Index, Size, ref LTemp, 0, ref LDestSize);
			LOffs = ((FSpool != null ? FSpool.Length : 0));
			SBUtils.__Global.SetLength(ref FSpool, (LOffs + LDestSize));
			LProvider.VerifyUpdate(FContext, Buffer, Index, Size, ref FSpool, LOffs, ref LDestSize);
			SBUtils.__Global.SetLength(ref FSpool, (LOffs + LDestSize));
		}

		protected internal override TSBPublicKeyVerificationResult VerifyFinal()
		{
			TSBPublicKeyVerificationResult result = default(TSBPublicKeyVerificationResult);
			int LOffs;
			byte[] LTemp = null;
			int LDestSize;
			TElCustomCryptoProvider LProvider = FContext.CryptoProvider;
			LDestSize = 0;
			LProvider.VerifyFinal(FContext, ref LTemp, 0, ref LDestSize);
			LOffs = ((FSpool != null ? FSpool.Length : 0));
			SBUtils.__Global.SetLength(ref FSpool, (LOffs + LDestSize));
			// The provider's integer result is taken from the writing pass, not from the size
			// query.
			int LRes = LProvider.VerifyFinal(FContext, ref FSpool, LOffs, ref LDestSize);
			SBUtils.__Global.SetLength(ref FSpool, (LOffs + LDestSize));
			// Codes 0, 1 and 2 map to success, invalid signature and key not found. Any other
			// value, including negatives, becomes pkvrFailure.
			switch (LRes)
			{
				case 0 :
				{
					result = TSBPublicKeyVerificationResult.pkvrSuccess;
					break;
				}
				case 1 :
				{
					result = TSBPublicKeyVerificationResult.pkvrInvalidSignature;
					break;
				}
				case 2 :
				{
					result = TSBPublicKeyVerificationResult.pkvrKeyNotFound;
					break;
				}
				default:
				{
					result = TSBPublicKeyVerificationResult.pkvrFailure;
					break;
				}
			}
			// Unlike the other Final methods, this one does not pass the spool to WriteToOutput.
			// The context is released after the result is mapped.
			FContext.CryptoProvider.ReleaseCryptoContext(ref FContext);
			return result;
		}

		protected internal override bool GetSupportsEncryption()
		{
			bool result = false;
			result = true;
			return result;
		}

		protected internal override bool GetSupportsSigning()
		{
			bool result = false;
			result = true;
			return result;
		}

		protected internal override void SetKeyMaterial(TElPublicKeyMaterial Material)
		{
			// While an operation is running, the call returns without error and leaves the current
			// key in place, so material set mid-operation is silently dropped.
			if (FBusy)
			{
				return;
			}
			// Only ElGamal material passes this test. A null Material also fails it and throws.
			if (!(Material is TElElGamalKeyMaterial))
			{
				throw new EElPublicKeyCryptoError("Invalid key material type");
			}
			FKeyMaterial = Material;
		}

		public TElElGamalPublicKeyCrypto(int Alg, TElCustomCryptoProvider CryptoProvider = null) : base(CryptoProvider)
		{
			// Alg is checked against MetaClass, which accepts 14 or 29699, and is then discarded.
			if (!TElElGamalPublicKeyCrypto.MetaClass.Instance.IsAlgorithmSupported(Alg))
			{
				throw new EElPublicKeyCryptoError("Unsupported algorithm: {0}");
			}
			// Default hash algorithm code, read later by AdjustContextProps.
			FHashAlg = 28929;
		}

		/// <summary>
		/// Uses algorithm code 14 as the default, which MetaClass accepts.
		/// </summary>
		public TElElGamalPublicKeyCrypto(TElCustomCryptoProvider CryptoProvider) : this(14, CryptoProvider)
		{
		}

		public TElElGamalPublicKeyCrypto(byte[] OID, TElCustomCryptoProviderManager Manager, TElCustomCryptoProvider CryptoProvider) : base(Manager, CryptoProvider)
		{
			// MetaClass accepts no OID, so this constructor throws for every OID, and so does
			// MetaClass.@new when given an OID.
			if (!TElElGamalPublicKeyCrypto.MetaClass.Instance.IsAlgorithmSupported(OID))
			{
				throw new EElPublicKeyCryptoError("Unsupported algorithm: {0}");
			}
			FHashAlg = 28929;
		}

		public TElElGamalPublicKeyCrypto(int Alg, TElCustomCryptoProviderManager Manager, TElCustomCryptoProvider CryptoProvider) : base(Manager, CryptoProvider)
		{
			if (!TElElGamalPublicKeyCrypto.MetaClass.Instance.IsAlgorithmSupported(Alg))
			{
				throw new EElPublicKeyCryptoError("Unsupported algorithm: {0}");
			}
			FHashAlg = 28929;
		}

		public override void Destroy()
		{
			base.Destroy();
		}

		/// <summary>
		/// Copies the A and B slices, lets SBElgamal encode them into a temporary buffer of
		/// BlobSize bytes, and copies the result into Blob at BlobIndex only when it fits. BlobSize
		/// is always set to the size SBElgamal reports. For example, BlobSize 10 with 70 needed
		/// copies nothing and returns 70, so the caller can allocate and retry.
		/// </summary>
		public void EncodeResult(byte[] A, int AIndex, int ASize, byte[] B, int BIndex, int BSize, ref byte[] Blob, int BlobIndex, ref int BlobSize)
		{
			byte[] a;
			byte[] b;
			byte[] lBlob = null;
			int lBlobSize = 0;
			a = SBStrUtils.__Global.Copy(A, AIndex, ASize);
			b = SBStrUtils.__Global.Copy(B, BIndex, BSize);
			SBUtils.__Global.SetLength(ref lBlob, BlobSize);
			lBlobSize = BlobSize;
			SBElgamal.__Global.EncodeResult(a, b, ref lBlob, ref lBlobSize);
			if ((lBlobSize <= BlobSize))
			{
				SBUtils.__Global.SBMove(lBlob, 0, Blob, BlobIndex, lBlobSize);
			}
			BlobSize = lBlobSize;
			SBUtils.__Global.ReleaseArrays(ref a, ref b, ref lBlob);
		}

		/// <summary>
		/// Mirror of EncodeResult. On entry, ASize and BSize give the caller's capacities; on
		/// return, they hold the decoded sizes. A and B are written only if both parts fit, so if
		/// either is too large, neither is copied.
		/// </summary>
		public void DecodeResult(byte[] Blob, int BlobIndex, int BlobSize, ref byte[] A, int AIndex, ref int ASize, ref byte[] B, int BIndex, ref int BSize)
		{
			int lASize;
			int lBSize;
			byte[] lA = null;
			byte[] lB = null;
			byte[] lBlob = null;
			lBlob = SBStrUtils.__Global.Copy(Blob, BlobIndex, BlobSize);
			SBUtils.__Global.SetLength(ref lA, ASize);
			SBUtils.__Global.SetLength(ref lB, BSize);
			lASize = ASize;
			lBSize = BSize;
			SBElgamal.__Global.DecodeResult(lBlob, ref lA, ref lASize, ref lB, ref lBSize);
			if ((lASize <= ASize) && (lBSize <= BSize))
			{
				SBUtils.__Global.SBMove(lA, 0, A, AIndex, lASize);
				SBUtils.__Global.SBMove(lB, 0, B, BIndex, lBSize);
			}
			ASize = lASize;
			BSize = lBSize;
			SBUtils.__Global.ReleaseArrays(ref lA, ref lB, ref lBlob);
		}

		/// <summary>
		/// Singleton factory and algorithm check for this class. The constructors call
		/// Instance.IsAlgorithmSupported, so construction accepts exactly the codes listed here.
		/// </summary>
		public class MetaClass : TElPublicKeyCrypto.MetaClass
		{
			public static readonly MetaClass Instance;

			protected MetaClass()
			{
			}

			static MetaClass()
			{
				Instance = new MetaClass();
			}

			protected internal override bool IsAlgorithmSupported(int Alg)
			{
				return (((Alg == 14) || (Alg == 29699)));
			}

			protected internal override bool IsAlgorithmSupported(byte[] OID)
			{
				return false;
			}

			public override object @new(byte[] OID, TElCustomCryptoProviderManager Manager, TElCustomCryptoProvider CryptoProvider)
			{
				return new TElElGamalPublicKeyCrypto(OID, Manager, CryptoProvider);
			}

			public override object @new(int Alg, TElCustomCryptoProviderManager Manager, TElCustomCryptoProvider CryptoProvider)
			{
				return new TElElGamalPublicKeyCrypto(Alg, Manager, CryptoProvider);
			}
		}
	}
}
