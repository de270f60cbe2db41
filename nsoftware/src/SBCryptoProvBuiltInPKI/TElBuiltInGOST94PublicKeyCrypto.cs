/*
 * Implements GOST R 34.10-94 signing and signature verification over the built-in public-key
 * provider, with no encryption support. The caller sets key material, calls SignInit or
 * VerifyInit, feeds data through the Update methods, then calls the matching Final method. When
 * FInputIsHash is true, the input bytes are collected in FSpool and used as the hash. Otherwise,
 * Init creates a hash function from the key's digest parameter set and the input is streamed into
 * it. Final reverses the hash byte order, loads P, Q, A and either x or Y from the key properties,
 * and passes them to TElGOSTSigner.
 */
using System;

using SBMath;
using SBCryptoProv;
using SBGOST341094;
using SBCryptoProvBuiltIn;
using SBCryptoProvBuiltInHash;

/*
 * Built-in GOST R 34.10-94
 * implementation
 */
 
namespace SBCryptoProvBuiltInPKI
{
	public class TElBuiltInGOST94PublicKeyCrypto: TElBuiltInPublicKeyCrypto
	{
		/// <summary>
		/// Numeric algorithm identifiers; only the public-key one is accepted, both by the
		/// constructor and by SetKeyMaterial.
		/// </summary>
		private const int SB_ALGORITHM_PKEY_GOSTR3410_94 = 29700;
		private const int SB_ALGORITHM_DGST_GOSTR3411_94 = 28940;
		private const int SB_BUILTIN_ERROR_NOT_SUPPORTED = 88070;
		private const int SB_BUILTIN_ERROR_OUTPUT_BUFFER_TOO_SMALL = 88080;
		private const int SB_BUILTIN_ERROR_WRONG_ALGORITHM = 88081;
		/// <summary>
		/// Result codes returned by VerifyFinal.
		/// </summary>
		private const int SB_CERT_VERIFY_SUCCESS = 0;
		private const int SB_CERT_VERIFY_SIGNATURE_INVALID = 1;

		/// <summary>
		/// Singleton metaclass whose support checks forward to the static DoIsAlgorithmSupported
		/// overloads, so the constructor can validate an identifier before the object exists.
		/// </summary>
		public class MetaClass:TElBuiltInPublicKeyCrypto.MetaClass
		{
			public static readonly TElBuiltInGOST94PublicKeyCrypto.MetaClass Instance = new TElBuiltInGOST94PublicKeyCrypto.MetaClass();
			protected MetaClass()
			{
			}
			protected internal override bool IsAlgorithmSupported(int Alg)
			{
				return TElBuiltInGOST94PublicKeyCrypto.DoIsAlgorithmSupported(this, Alg);
			}
			protected internal override bool IsAlgorithmSupported(byte[] OID)
			{
				return TElBuiltInGOST94PublicKeyCrypto.DoIsAlgorithmSupported(this, OID);
			}
		}
		/// <summary>
		/// Returns true only for the GOST R 34.10-94 identifier; Meta is not consulted.
		/// </summary>
		protected internal static bool DoIsAlgorithmSupported( TElBuiltInPublicKeyCrypto.MetaClass Meta, int Alg)
		{
			bool Result = Alg == SB_ALGORITHM_PKEY_GOSTR3410_94;
			return Result;
		}
		
		/// <summary>
		/// Always false, so this class cannot be selected by OID.
		/// </summary>
		protected internal static bool DoIsAlgorithmSupported( TElBuiltInPublicKeyCrypto.MetaClass Meta, byte[] OID)
		{
			bool Result = false;
			return Result;
		}

		/// <summary>
		/// FSpool collects raw input in hash-input mode. FHashFunction lives from Init until Final
		/// when hashing is internal. FSignature holds the copy taken in VerifyInit.
		/// </summary>
		private byte[] FSpool;
		private TElBuiltInHashFunction FHashFunction;
		private byte[] FSignature;
		private int FHashAlgorithm;
		
		/// <summary>
		/// Reads one key property, with an empty array as the default, and converts it into Res;
		/// the temporary byte array is released afterwards.
		/// </summary>
		protected internal void Param_to_PLInt(byte[] PropID, ref TLInt Res)
		{
			TElBuiltInGOST94PublicKeyCrypto Self = this;
			byte[] Value = Self.KeyMaterial.GetKeyProp(PropID, SBUtils.__Global.EmptyArray());
			SBUtils.__Global.PointerToLInt(ref Res, Value);
			SBUtils.__Global.ReleaseArray(ref Value);
		}

		protected internal override bool GetSupportsEncryption()
		{
			bool Result = false;
			return Result;
		}

		/// <summary>
		/// Rejects key material of any other algorithm before storing it.
		/// </summary>
		protected internal override void SetKeyMaterial( TElCustomCryptoKey Material)
		{
			if (Material.Algorithm != SB_ALGORITHM_PKEY_GOSTR3410_94)
			{
				throw new EElBuiltInCryptoProviderError(SB_BUILTIN_ERROR_NOT_SUPPORTED, "Bad key material");
			}
			FKeyMaterial = Material;
		}

		protected internal override void WriteToOutput(byte[] Buffer, int Index, int Size)
		{
			base.WriteToOutput(Buffer, Index, Size);
		}

		/// <summary>
		/// After a reset, input is again treated as a ready hash and the digest goes back to GOST R
		/// 34.11-94, dropping any value set through HashAlgorithm.
		/// </summary>
		protected internal override void Reset()
		{
			base.Reset();
			FInputIsHash = true;
			FHashAlgorithm = SB_ALGORITHM_DGST_GOSTR3411_94;
		}

		/// <summary>
		/// Throws for any identifier other than GOST R 34.10-94; the parameterless constructor
		/// passes exactly that one.
		/// </summary>
		public TElBuiltInGOST94PublicKeyCrypto(int Alg):base()
		{
			if (!MetaClass.Instance.IsAlgorithmSupported(Alg))
			{
				throw new EElBuiltInCryptoProviderError(SB_BUILTIN_ERROR_WRONG_ALGORITHM, "Unsupported algorithm ({0})", Alg);
			}
			FHashAlgorithm = SB_ALGORITHM_DGST_GOSTR3411_94;
		}
		
		public TElBuiltInGOST94PublicKeyCrypto():this(SB_ALGORITHM_PKEY_GOSTR3410_94)
		{
		}
		
		/// <summary>
		/// Releases the spool, the stored signature and any live hash function before the base
		/// cleanup.
		/// </summary>
		public override void Destroy()
		{
			object tempObject;
			SBUtils.__Global.ReleaseArray(ref FSpool);
			SBUtils.__Global.ReleaseArray(ref FSignature);
			if (FHashFunction != null)
			{
				tempObject = FHashFunction;
				SBUtils.__Global.FreeAndNil(ref tempObject);
				FHashFunction = (TElBuiltInHashFunction)tempObject;
			}
			base.Destroy();
		}
		
		/// <summary>
		/// Needs secret key material. The spool is emptied so data from an earlier operation is not
		/// reused. Params is freed on both the success and the failure path; when an exception
		/// occurs it is rethrown after Params is freed.
		/// </summary>
		public override void SignInit(bool Detached)
		{
			object tempObject;
			if (FKeyMaterial == null)
			{
				throw new EElBuiltInCryptoProviderError(SB_BUILTIN_ERROR_NOT_SUPPORTED, "Bad key material");
			}

			if (!FKeyMaterial.IsSecret)
			{
				throw new EElBuiltInCryptoProviderError(SB_BUILTIN_ERROR_NOT_SUPPORTED, "Bad key material");
			}
			SBUtils.__Global.SetLength(ref FSpool, 0);
			if (!FInputIsHash)
			{
				TElCPParameters Params = new TElCPParameters();
				try
				{
					Params.Add((byte[])SBCryptoProv.__Global.SB_CTXPROP_GOSTR3411_1994_PARAMSET, ((TElBuiltInGOST341094CryptoKey)FKeyMaterial).FDigestParamSet, 0);
					FHashFunction = new TElBuiltInHashFunction(FHashAlgorithm, FHardwareCryptoUsePolicy, Params, (TElCustomCryptoKey)null);
				}
				catch
				{
					object tempObject1;
					tempObject1 = Params;
					SBUtils.__Global.FreeAndNil(ref tempObject1);
					Params = (TElCPParameters)tempObject1;
					throw;
				}
				tempObject = Params;
				SBUtils.__Global.FreeAndNil(ref tempObject);
				Params = (TElCPParameters)tempObject;
			}
		}

		/// <summary>
		/// In hash-input mode, the spool grows by Size and the new bytes are appended; for example,
		/// 20 spooled bytes plus an Update of 12 gives a 32-byte spool.
		/// </summary>
		public override void SignUpdate(byte[] Buffer, int Index, int Size)
		{
			if (FInputIsHash)
			{
				int OldLen;
				OldLen = ((FSpool != null) ? FSpool.Length : 0);
				SBUtils.__Global.SetLength(ref FSpool, OldLen + Size);
				SBUtils.__Global.SBMove(Buffer, Index, FSpool, OldLen, Size);
			}
			else
			{
				FHashFunction.Update(Buffer, Index, Size);
			}
		}

		/// <summary>
		/// Computes the signature once and writes it to output. Buffer set to null acts as a size
		/// query. For example, with a 64-byte FOutput, a Size of 100 becomes 64 and the bytes are
		/// copied, while a Size of 50 throws.
		/// </summary>
		public override void SignFinal(ref byte[] Buffer, int StartIndex, ref int Size)
		{
			TElBuiltInGOST94PublicKeyCrypto Self = this;
			object tempObject;
			int SigLen;
			byte[] Hash = null;
			byte[] Sig = null;
			try
			{
				SBUtils.__Global.SetLength(ref Sig, 0);
				if (!FFinished)
				{
					TLInt P, Q, A, x;
					if (FInputIsHash)
					{
						SBUtils.__Global.SetLength(ref Hash, FSpool != null ? FSpool.Length : 0);
						SBUtils.__Global.SBMove(FSpool, 0, Hash, 0, (Hash != null ? Hash.Length : 0));
					}
					else
					{
						// The hash function is freed once finished, so another Final in
						// internal-hash mode needs a new SignInit.
						Hash = FHashFunction.Finish();
						tempObject = FHashFunction;
						SBUtils.__Global.FreeAndNil(ref tempObject);
						FHashFunction = (TElBuiltInHashFunction)tempObject;
					}

					// The hash bytes are reversed before signing; VerifyFinal does the same, so
					// both sides use the same integer interpretation.
					Hash = SBUtils.__Global.ChangeByteOrder(Hash);
					SBMath.__Global.LCreate(out P);
					SBMath.__Global.LCreate(out Q);
					SBMath.__Global.LCreate(out A);
					SBMath.__Global.LCreate(out x);
					try
					{
						Self.Param_to_PLInt((byte[])SBCryptoProv.__Global.SB_KEYPROP_GOST_R3410_1994_P, ref P);
						Self.Param_to_PLInt((byte[])SBCryptoProv.__Global.SB_KEYPROP_GOST_R3410_1994_Q, ref Q);
						Self.Param_to_PLInt((byte[])SBCryptoProv.__Global.SB_KEYPROP_GOST_R3410_1994_A, ref A);
						Self.Param_to_PLInt((byte[])SBCryptoProv.__Global.SB_KEYPROP_GOST_R3410_1994_X, ref x);
						// x is the private value, which is why SignInit requires secret key
						// material.
						Sig = TElGOSTSigner.Sign(Hash, P, Q, A, x);
						SigLen = (Sig != null) ? Sig.Length : 0;
						WriteToOutput(Sig, 0, SigLen);
					}
					finally
					{
						SBMath.__Global.LDestroy(ref P);
						SBMath.__Global.LDestroy(ref Q);
						SBMath.__Global.LDestroy(ref A);
						SBMath.__Global.LDestroy(ref x);
					}
					// Later calls skip signing and only copy the existing output again.
					FFinished = true;
				}

				// With stream output, the signature went through WriteToOutput and nothing is
				// copied into Buffer.
				if (!FOutputIsStream)
				{
					if (Buffer == null)
					{
						Size = (FOutput != null) ? FOutput.Length : 0;
					}
					else if (Size >= ((FOutput != null) ? FOutput.Length : 0))
					{
						Size = (FOutput != null) ? FOutput.Length : 0;
						SBUtils.__Global.SBMove(FOutput, 0, Buffer, StartIndex, Size);
					}
					else
					{
						throw new EElBuiltInCryptoProviderError(SB_BUILTIN_ERROR_OUTPUT_BUFFER_TOO_SMALL, "Buffer too small");
					}
				}
			}
			finally
			{
				SBUtils.__Global.ReleaseArrays(ref Hash, ref Sig);
			}
		}

		/// <summary>
		/// Needs public key material. SigSize bytes from Signature starting at Index are copied so
		/// the caller's array may change before VerifyFinal. The hash setup matches SignInit.
		/// </summary>
		public override void VerifyInit(bool Detached, byte[] Signature, int Index, int SigSize)
		{
			object tempObject;
			if (FKeyMaterial == null)
			{
				throw new EElBuiltInCryptoProviderError(SB_BUILTIN_ERROR_NOT_SUPPORTED, "Bad key material");
			}
			if (!FKeyMaterial.IsPublic)
			{
				throw new EElBuiltInCryptoProviderError(SB_BUILTIN_ERROR_NOT_SUPPORTED, "Bad key material");
			}
			SBUtils.__Global.SetLength(ref FSpool, 0);
			SBUtils.__Global.SetLength(ref FSignature, SigSize);

			SBUtils.__Global.SBMove(Signature, Index, FSignature, 0, SigSize);

			if (!FInputIsHash)
			{
				TElCPParameters Params = new TElCPParameters();
				try
				{
					Params.Add((byte[])SBCryptoProv.__Global.SB_CTXPROP_GOSTR3411_1994_PARAMSET, ((TElBuiltInGOST341094CryptoKey)FKeyMaterial).FDigestParamSet, 0);
					FHashFunction = new TElBuiltInHashFunction(FHashAlgorithm, FHardwareCryptoUsePolicy, Params, (TElCustomCryptoKey)null);
				}
				catch
				{
					object tempObject1;
					tempObject1 = Params;
					SBUtils.__Global.FreeAndNil(ref tempObject1);
					Params = (TElCPParameters)tempObject1;
					throw;
				}
				tempObject = Params;
				SBUtils.__Global.FreeAndNil(ref tempObject);
				Params = (TElCPParameters)tempObject;
			}
		}
		
		/// <summary>
		/// Buffers or hashes data exactly as SignUpdate does.
		/// </summary>
		public override void VerifyUpdate(byte[] Buffer, int Index, int Size)
		{
			if (FInputIsHash)
			{
				int OldLen;
				OldLen = ((FSpool != null) ? FSpool.Length : 0);
				SBUtils.__Global.SetLength(ref FSpool, OldLen + Size);
				SBUtils.__Global.SBMove(Buffer, Index, FSpool, OldLen, Size);
			}
			else
			{
				FHashFunction.Update(Buffer, Index, Size);
			}
		}
		
		/// <summary>
		/// Returns SB_CERT_VERIFY_SUCCESS or SB_CERT_VERIFY_SIGNATURE_INVALID. Unlike SignFinal it
		/// has no finished flag, but in internal-hash mode the hash function is freed here.
		/// </summary>
		public override int VerifyFinal()
		{
			TElBuiltInGOST94PublicKeyCrypto Self = this;
			object tempObject;
			byte[] Hash = null;
			try
			{
				TLInt P, Q, A, Y;
				if (!FInputIsHash)
				{
					Hash = FHashFunction.Finish();
					tempObject = FHashFunction;
					SBUtils.__Global.FreeAndNil(ref tempObject);
					FHashFunction = (TElBuiltInHashFunction)tempObject;
				}
				else
				{
					SBUtils.__Global.SetLength(ref Hash, FSpool != null ? FSpool.Length : 0);
					SBUtils.__Global.SBMove(FSpool, 0, Hash, 0, (FSpool != null ? FSpool.Length : 0));
				}

				Hash = SBUtils.__Global.ChangeByteOrder(Hash);
				SBMath.__Global.LCreate(out P);
				SBMath.__Global.LCreate(out Q);
				SBMath.__Global.LCreate(out A);
				SBMath.__Global.LCreate(out Y);
				try
				{
					Self.Param_to_PLInt((byte[])SBCryptoProv.__Global.SB_KEYPROP_GOST_R3410_1994_P, ref P);
					Self.Param_to_PLInt((byte[])SBCryptoProv.__Global.SB_KEYPROP_GOST_R3410_1994_Q, ref Q);
					Self.Param_to_PLInt((byte[])SBCryptoProv.__Global.SB_KEYPROP_GOST_R3410_1994_A, ref A);
					Self.Param_to_PLInt((byte[])SBCryptoProv.__Global.SB_KEYPROP_GOST_R3410_1994_Y, ref Y);
					// Y is the public value matching the private x used by SignFinal.
					if (TElGOSTSigner.Verify(Hash, FSignature, P, Q, A, Y))
					{
						return SB_CERT_VERIFY_SUCCESS;
					}
					else
					{
						return SB_CERT_VERIFY_SIGNATURE_INVALID;
					}
				}
				finally
				{
					SBMath.__Global.LDestroy(ref P);
					SBMath.__Global.LDestroy(ref Q);
					SBMath.__Global.LDestroy(ref A);
					SBMath.__Global.LDestroy(ref Y);
				}
			}
			finally
			{
				SBUtils.__Global.ReleaseArray(ref Hash);
			}
		}
		
		/// <summary>
		/// Size estimate based on key length in bytes. KeyLen is Bits shifted right by 3, so a
		/// 1024-bit key gives 128. Both signing operations return that figure; encrypt, decrypt and
		/// verify return 0.
		/// </summary>
		public override long EstimateOutputSize(byte[] InBuffer, long InIndex, long InSize, TSBBuiltInPublicKeyOperation Operation)
		{
			TElBuiltInGOST94PublicKeyCrypto Self = this;
			int KeyLen;
			long Result = 0;
			if (Self.KeyMaterial.Algorithm != SB_ALGORITHM_PKEY_GOSTR3410_94)
			{
				throw new EElBuiltInCryptoProviderError(SB_BUILTIN_ERROR_NOT_SUPPORTED, "Bad key material");
			}
			KeyLen = Self.KeyMaterial.Bits >> 3;
			switch (Operation)
			{
				case TSBBuiltInPublicKeyOperation.pkoEncrypt:
					{
						Result = 0;
						break;
					}
				case TSBBuiltInPublicKeyOperation.pkoSignDetached:
					{
						Result = KeyLen;
						break;
					}
				case TSBBuiltInPublicKeyOperation.pkoSign:
					{
						Result = KeyLen;
						break;
					}
				case TSBBuiltInPublicKeyOperation.pkoDecrypt:
					{
						Result = 0;
						break;
					}
				case TSBBuiltInPublicKeyOperation.pkoVerify:
					{
						Result = 0;
						break;
					}
			}
			return Result;
		}

		/// <summary>
		/// Write-only. It takes effect at the next SignInit or VerifyInit in internal-hash mode,
		/// and Reset overwrites it.
		/// </summary>
		public int HashAlgorithm { set {
			FHashAlgorithm = value;
		} }
	}
}
