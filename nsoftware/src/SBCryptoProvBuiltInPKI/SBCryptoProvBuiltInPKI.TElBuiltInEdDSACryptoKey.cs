/*
 * Holds an EdDSA key pair as raw public and secret byte blobs, where 32 bytes means Ed25519 and 57
 * bytes means Ed448, and lets the built-in provider generate, import, export, compare and validate
 * them. Blobs can be filled by Generate, the Import methods or SetKeyProp, and none of these check
 * the length on entry. The checks happen later, in GetIsPublic, GetIsSecret and GetIsValid. With
 * the strict-validation flag set, GetIsValid also re-derives the public key from the secret one.
 */
using System;

using SBCryptoProvBuiltIn;
using SBUtils;
using SBConstants;
using SBStrUtils;
using SBBlowfish;
using SBHMAC;
using SBCrypto;
using SBCryptoProv;
using SBECC;
using SBMath;
using SBRandom;
using SBX509;
using SBASN1Tree;

namespace SBCryptoProvBuiltInPKI
{
	internal class TElBuiltInEdDSACryptoKey : SBCryptoProvBuiltIn.TElBuiltInCryptoKey
	{
		
		internal byte[] FPublicKeyBlob;
		internal byte[] FSecretKeyBlob;
		/// <summary>
		/// When true, GetIsValid derives the public key from the secret blob and requires it to
		/// match the stored public blob; it starts false in the constructor and can be set through
		/// SetKeyProp or Generate parameters.
		/// </summary>
		internal bool FStrictKeyValidation;
		protected internal override bool GetIsPublic()
		{
			bool Result;
			// A null blob counts as length 0, so a missing or wrongly sized public blob (e.g. 31
			// bytes) gives false rather than an exception.
			Result = (FPublicKeyBlob != null ? FPublicKeyBlob.Length : 0) == 32 || (FPublicKeyBlob != null ? FPublicKeyBlob.Length : 0) == 57;
			return Result;
		}
		
		protected internal override bool GetIsSecret()
		{
			bool Result;
			Result = (FSecretKeyBlob != null ? FSecretKeyBlob.Length : 0) == 32 || (FSecretKeyBlob != null ? FSecretKeyBlob.Length : 0) == 57;
			return Result;
		}
		
		protected internal override bool GetIsExportable()
		{
			bool Result;
			Result = true;
			return Result;
		}
		
		protected internal override bool GetIsValid()
		{
			bool Result;
			byte[] Pub = null;
			// An empty key passes: each length check only runs when its blob is non-empty.
			Result = true;
			if ((FPublicKeyBlob != null ? FPublicKeyBlob.Length : 0) > 0)
			{
				Result = Result && ((FPublicKeyBlob != null ? FPublicKeyBlob.Length : 0) == 32 || (FPublicKeyBlob != null ? FPublicKeyBlob.Length : 0) == 57);
			}
			if ((FSecretKeyBlob != null ? FSecretKeyBlob.Length : 0) > 0)
			{
				Result = Result && ((FSecretKeyBlob != null ? FSecretKeyBlob.Length : 0) == 32 || (FSecretKeyBlob != null ? FSecretKeyBlob.Length : 0) == 57);
				if ((FPublicKeyBlob != null ? FPublicKeyBlob.Length : 0) > 0)
				{
					// Both halves must belong to the same curve; a 32-byte public blob with a
					// 57-byte secret blob fails here before any derivation.
					Result = Result && ((FSecretKeyBlob != null ? FSecretKeyBlob.Length : 0) == (FPublicKeyBlob != null ? FPublicKeyBlob.Length : 0));
				}
			}
			// Strict validation needs both halves present, so a public-only key is never
			// re-derived.
			if ((Result) && (FStrictKeyValidation) && (FPublicKeyBlob != null ? FPublicKeyBlob.Length : 0) > 0 && (FSecretKeyBlob != null ? FSecretKeyBlob.Length : 0) > 0)
			{
				if ((FPublicKeyBlob != null ? FPublicKeyBlob.Length : 0) == 32)
				{
					SBUtils.__Global.SetLength(ref Pub, 32);
					SBEdDSA.__Global.Ed25519_DerivePublicFromPrivateKey(FSecretKeyBlob, Pub);
					Result = SBUtils.__Global.CompareMem(FPublicKeyBlob, Pub);
				}
				else
				{
					if ((FPublicKeyBlob != null ? FPublicKeyBlob.Length : 0) == 57)
					{
						SBUtils.__Global.SetLength(ref Pub, 57);
						SBEdDSA.__Global.Ed448_DerivePublicFromPrivateKey(FSecretKeyBlob, Pub);
						Result = SBUtils.__Global.CompareMem(FPublicKeyBlob, Pub);
					}
					else
					{
						// Cannot be reached once the length checks above pass, since a public
						// length of 32 or 57 is already required.
						Result = false;
					}
				}
			}
			return Result;
		}
		
		protected internal override int GetAlgorithm()
		{
			int Result;
			Result = 29707;
			return Result;
		}
		
		public TElBuiltInEdDSACryptoKey(SBCryptoProv.TElCustomCryptoProvider CryptoProvider) : base(CryptoProvider)
		{
			FStrictKeyValidation = false;
			// Reset leaves both blobs empty, so a new key reports neither public nor secret until
			// it is generated or imported.
			Reset();
		}
		
		public override void Destroy()
		{
			// The blobs are released before the base destructor runs.
			SBUtils.__Global.ReleaseArray(ref FPublicKeyBlob);
			SBUtils.__Global.ReleaseArray(ref FSecretKeyBlob);
			base.Destroy();
		}
		
		public override void Reset()
		{
			base.Reset();
			SBUtils.__Global.SetLength(ref FPublicKeyBlob, 0);
			SBUtils.__Global.SetLength(ref FSecretKeyBlob, 0);
		}
		
		public override void Generate(int Bits, SBCryptoProv.TElCPParameters Params = null, SBTypes.TSBProgressFunc ProgressFunc = null, object ProgressData = null)
		{
			int i = 0;
			bool UsePing = false;
			if (Params != null)
			{
				// Parameters are applied through SetKeyProp before generation, so they can set the
				// strict-validation flag; any public or secret blob they supply is overwritten
				// below.
				for (i = 0; i <= Params.Count - 1; i++)
				{
					SetKeyProp(Params.get_OIDs(i), Params[i]);
				}
			}
			// Both blobs are emptied first, so if Bits is unsupported and an error is thrown, the
			// previous key material is already gone.
			SBUtils.__Global.SetLength(ref FPublicKeyBlob, 0);
			SBUtils.__Global.SetLength(ref FSecretKeyBlob, 0);
			if (FCryptoProvider is SBCryptoProvBuiltIn.TElBuiltInCryptoProvider)
			{
				UsePing = (FCryptoProvider as SBCryptoProvBuiltIn.TElBuiltInCryptoProvider).Options.UsePlatformKeyGeneration && (!(SBECDSA.__Global.ExternalGenerationSupported()) || (FCryptoProvider as SBCryptoProvBuiltIn.TElBuiltInCryptoProvider).Options.RollbackToBuiltInKeyGeneration);
			}
			else
			{
				UsePing = false;
			}
			// Bits selects the curve by blob size: 256 gives a 32-byte Ed25519 pair and 456 gives
			// a 57-byte Ed448 pair; any other value raises the key-generation error.
			if (Bits == 256)
			{
				SBUtils.__Global.SetLength(ref FPublicKeyBlob, 32);
				SBUtils.__Global.SetLength(ref FSecretKeyBlob, 32);
				SBEdDSA.__Global.Ed25519_GenerateKeys(FPublicKeyBlob, FSecretKeyBlob);
			}
			else
			{
				if (Bits == 456)
				{
					SBUtils.__Global.SetLength(ref FPublicKeyBlob, 57);
					SBUtils.__Global.SetLength(ref FSecretKeyBlob, 57);
					SBEdDSA.__Global.Ed448_GenerateKeys(FPublicKeyBlob, FSecretKeyBlob);
				}
				else
				{
					throw new SBCryptoProvBuiltIn.EElBuiltInCryptoProviderError((int)(SBCryptoProvBuiltIn.__Global.SB_CPBI_ERROR_KEY_GENERATION_FAILED), SBStrUtils.__Global.GetString(SBCryptoProvBuiltIn.__Global.SInvalidKeyBits));
				}
			}
		}
		
		public override void ImportPublic(byte[] Buffer, int StartIndex, int Size, SBCryptoProv.TElCPParameters Params = null)
		{
			// Stores the bytes without checking their length; a wrong size only shows up later as
			// GetIsPublic or GetIsValid returning false.
			FPublicKeyBlob = SBUtils.__Global.CloneArray(Buffer, StartIndex, Size);
		}
		
		public override void ImportSecret(byte[] Buffer, int StartIndex, int Size, SBCryptoProv.TElCPParameters Params = null)
		{
			FSecretKeyBlob = SBUtils.__Global.CloneArray(Buffer, StartIndex, Size);
		}
		
		public override void ExportPublic(ref byte[] Buffer, int StartIndex, ref int Size, SBCryptoProv.TElCPParameters Params = null)
		{
			// A Size of 0 is a length query: it returns the blob length (32 for Ed25519) without
			// touching Buffer, so a caller can allocate and then call again.
			if (Size == 0)
			{
				Size = FPublicKeyBlob != null ? FPublicKeyBlob.Length : 0;
			}
			else
			{
				// Any nonzero Size below the blob length is rejected; on success Size is
				// overwritten with the number of bytes actually written.
				if (Size < (FPublicKeyBlob != null ? FPublicKeyBlob.Length : 0))
				{
					throw new SBCryptoProv.EElCryptoKeyError(88080, "Buffer too small");
				}
				Size = FPublicKeyBlob != null ? FPublicKeyBlob.Length : 0;
				SBUtils.__Global.SBMove(FPublicKeyBlob, 0, Buffer, StartIndex, Size);
			}
		}
		
		public override void ExportSecret(ref byte[] Buffer, int StartIndex, ref int Size, SBCryptoProv.TElCPParameters Params = null)
		{
			if (Size == 0)
			{
				Size = FSecretKeyBlob != null ? FSecretKeyBlob.Length : 0;
			}
			else
			{
				// Same size-query and buffer-check rules as ExportPublic, applied to the secret
				// blob.
				if (Size < (FSecretKeyBlob != null ? FSecretKeyBlob.Length : 0))
				{
					throw new SBCryptoProv.EElCryptoKeyError(88080, "Buffer too small");
				}
				Size = FSecretKeyBlob != null ? FSecretKeyBlob.Length : 0;
				SBUtils.__Global.SBMove(FSecretKeyBlob, 0, Buffer, StartIndex, Size);
			}
		}
		
		public override SBCryptoProv.TElCustomCryptoKey Clone(SBCryptoProv.TElCPParameters Params = null)
		{
			SBCryptoProv.TElCustomCryptoKey Result;
			TElBuiltInEdDSACryptoKey result = new TElBuiltInEdDSACryptoKey(FCryptoProvider);
			// The strict-validation flag is carried over so the clone validates the same way as
			// the original.
			result.FStrictKeyValidation = FStrictKeyValidation;
			result.FPublicKeyBlob = SBUtils.__Global.CloneArray(FPublicKeyBlob);
			result.FSecretKeyBlob = SBUtils.__Global.CloneArray(FSecretKeyBlob);
			Result = result;
			return Result;
		}
		
		public override void ClearPublic()
		{
			SBUtils.__Global.SetLength(ref FPublicKeyBlob, 0);
		}
		
		public override void ClearSecret()
		{
			SBUtils.__Global.SetLength(ref FSecretKeyBlob, 0);
		}
		
		public override byte[] GetKeyProp(byte[] PropID, byte[] Default = null)
		{
			byte[] Result;
			// The default value is returned for an unknown or empty key part, and an empty array
			// is returned when no default is given.
			Result = (Default != null ? Default.Length : 0) > 0 ? SBUtils.__Global.CloneArray(Default) : SBUtils.__Global.EmptyArray();
			if (SBUtils.__Global.CompareContent(PropID, SBCryptoProv.__Global.SB_KEYPROP_EDDSA_STRICT_VALIDATION))
			{
				Result = SBCryptoProvUtils.__Global.GetBufferFromBool(FStrictKeyValidation);
			}
			else
			{
				if (SBUtils.__Global.CompareContent(PropID, SBCryptoProv.__Global.SB_KEYPROP_EDDSA_PUBLIC_KEY))
				{
					// An empty public blob leaves the default in place instead of returning an
					// empty array.
					if ((FPublicKeyBlob != null ? FPublicKeyBlob.Length : 0) > 0)
					{
						Result = SBUtils.__Global.CloneArray(FPublicKeyBlob);
					}
				}
				else
				{
					if (SBUtils.__Global.CompareContent(PropID, SBCryptoProv.__Global.SB_KEYPROP_EDDSA_SECRET_KEY))
					{
						if ((FSecretKeyBlob != null ? FSecretKeyBlob.Length : 0) > 0)
						{
							Result = SBUtils.__Global.CloneArray(FSecretKeyBlob);
						}
					}
					else
					{
						Result = base.GetKeyProp(PropID, Default);
					}
				}
			}
			return Result;
		}
		
		public override void SetKeyProp(byte[] PropID, byte[] Value)
		{
			if (SBUtils.__Global.CompareContent(PropID, SBCryptoProv.__Global.SB_KEYPROP_EDDSA_STRICT_VALIDATION))
			{
				// An unreadable buffer falls back to false through the GetBoolFromBuffer default.
				FStrictKeyValidation = SBCryptoProvUtils.__Global.GetBoolFromBuffer(Value, false);
			}
			else
			{
				if (SBUtils.__Global.CompareContent(PropID, SBCryptoProv.__Global.SB_KEYPROP_EDDSA_PUBLIC_KEY))
				{
					// No size check here either; GetIsValid reports a bad length afterwards.
					FPublicKeyBlob = SBUtils.__Global.CloneArray(Value);
				}
				else
				{
					if (SBUtils.__Global.CompareContent(PropID, SBCryptoProv.__Global.SB_KEYPROP_EDDSA_SECRET_KEY))
					{
						FSecretKeyBlob = SBUtils.__Global.CloneArray(Value);
					}
					else
					{
						base.SetKeyProp(PropID, Value);
					}
				}
			}
		}
		
		public override bool Equals(SBCryptoProv.TElCustomCryptoKey Source, bool PublicOnly, SBCryptoProv.TElCPParameters Params = null)
		{
			bool Result;
			byte[] Buf = default(byte[]);
			try
			{
				Result = false;
				// Keys of different algorithms never compare equal, whatever their bytes.
				if (Algorithm != Source.Algorithm)
				{
					return Result;
				}
				// The other key's blobs are read through GetKeyProp, so the comparison works for
				// any key class that exposes these EdDSA properties, not only this one.
				Buf = (byte[])Source.GetKeyProp((byte[])(SBCryptoProv.__Global.SB_KEYPROP_EDDSA_PUBLIC_KEY), null);
				// Lengths are compared first, so the byte comparison only runs over buffers of the
				// same size.
				Result = (FPublicKeyBlob != null ? FPublicKeyBlob.Length : 0) == (Buf != null ? Buf.Length : 0) && SBUtils.__Global.CompareMem(FPublicKeyBlob, 0, Buf, 0, FPublicKeyBlob != null ? FPublicKeyBlob.Length : 0);
				// When PublicOnly is false, the secret blobs must match as well, and a mismatch
				// there overrides an equal public part.
				if (!PublicOnly)
				{
					Buf = (byte[])Source.GetKeyProp((byte[])(SBCryptoProv.__Global.SB_KEYPROP_EDDSA_SECRET_KEY), null);
					Result = Result && (FSecretKeyBlob != null ? FSecretKeyBlob.Length : 0) == (Buf != null ? Buf.Length : 0) && SBUtils.__Global.CompareMem(FSecretKeyBlob, 0, Buf, 0, FSecretKeyBlob != null ? FSecretKeyBlob.Length : 0);
				}
			}
			finally
			{
				// The temporary buffer is released even when GetKeyProp throws.
				SBUtils.__Global.ReleaseArray(ref Buf);
			}
			return Result;
		}
	}
	
}
