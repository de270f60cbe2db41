/*
 * Checks a pre-shared-key request signature by recomputing it from the request hash, a salt and a
 * secret looked up by key ID. The secret comes from the KeyID/KeySecret properties when the
 * request's KeyID matches them, otherwise from OnKeySecretNeeded. The expected value is the output
 * of 1024 chained HMAC rounds, compared with the supplied signature bytes.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

using SBDumper;
using SBDCEnc;
using SBDC;
using SBLists;
using SBCryptoProv;
using SBX509;
using SBPublicKeyCrypto;
using SBPKCS7;
using SBCMSUtils;
using SBStringList;
using SBHashFunction;
using SBTypes;
using SBSymmetricCrypto;
using SBRandom;
using SBHMAC;
using SBCustomCertStorage;
using SBEncoding;
using SBStrUtils;
using SBUtils;
using SBConstants;

namespace SBDCServer
{
	using BytesArray = System.Byte[];
	using VariantArray = System.Object[];

	public class TElDCServerPSKRequestSignatureHandler : TElDCServerRequestSignatureHandler
	{
		protected string FKeyID;
		protected string FKeySecret;

		protected TSBDCServerPSKRequestSignatureHandlerKeySecretNeededEvent FOnKeySecretNeeded;

		public override void ValidateSignature(BytesArray Signature, BytesArray Hash, int HashAlgorithm, TElStringList SigParams)
		{
			string keyId, keySecret;

			keySecret = "";
			keyId = "";
			BytesArray salt = SBUtils.__Global.EmptyArray();
			int i;
			for (i = 0; i <= SigParams.Count - 1; i++)
			{
				// The first non-empty KeyID and the first non-empty decoded Salt win; an empty
				// value lets a later entry of the same name replace it.
				if (SBStrUtils.__Global.StringEquals(SigParams.Name(i), "KeyID") && ((keyId == null) || (keyId.Length == 0)))
				{
					keyId = SigParams.Value(i);
				}
				else if (SBStrUtils.__Global.StringEquals(SigParams.Name(i), "Salt") && ((salt == null) || (salt.Length == 0)))
				{
					salt = SBEncoding.__Global.Base16DecodeString(SigParams.Value(i));
				}
			}

			// The configured pair is used only when FKeyID is non-empty and matches. Otherwise the
			// event is asked, and with no subscriber the request fails. A handler may leave
			// keySecret empty, which is rejected below.
			if (((FKeyID != null) && (FKeyID.Length > 0)) && SBStrUtils.__Global.StringEquals(FKeyID, keyId))
			{
				keySecret = FKeySecret;
			}
			else if (FOnKeySecretNeeded != null)
			{
				FOnKeySecretNeeded(this, keyId, ref keySecret);
			}
			else
			{
				throw new EElDCServerError("Unknown KeyID");
			}

			// Salt is hex-decoded, so at least 16 hex characters (8 bytes) are required; a request
			// with no Salt parameter also fails here.
			if ((salt == null) || (salt.Length < 8))
			{
				throw new EElDCServerError("Salt is too short");
			}
			if ((keySecret == null) || (keySecret.Length == 0))
			{
				throw new EElDCServerError("Unknown key secret");
			}

			TElHMACKeyMaterial key = new TElHMACKeyMaterial(null);
			try
			{
				// The secret string becomes the HMAC key through BytesOfString. The HMAC algorithm
				// is the one paired with the request's hash algorithm.
				key.Key = SBUtils.__Global.BytesOfString(keySecret);
				int alg = SBConstants.__Global.GetHMACAlgorithmByHashAlgorithm(HashAlgorithm);
				BytesArray calcd = SBUtils.__Global.CloneArray(Hash);
				TElHashFunction hfunc;
				// Each of the 1024 rounds computes HMAC(key, salt || previous), starting from a
				// copy of Hash: round 0 uses Hash, round 1 uses round 0's output, and so on. The
				// final output must equal Signature byte for byte.
				for (i = 0; i <= 1023; i++)
				{
					hfunc = new TElHashFunction(alg, key);
					try
					{
						hfunc.Update(salt, 0, salt == null ? 0 : salt.Length);
						hfunc.Update(calcd, 0, calcd == null ? 0 : calcd.Length);
						calcd = hfunc.Finish();
					}
					finally
					{
						object dummy;
						dummy = hfunc;
						SBUtils.__Global.FreeAndNil(ref dummy);
						hfunc = (TElHashFunction)dummy;
					}
				}
				if (!SBUtils.__Global.CompareContent(calcd, Signature))
				{
					throw new EElDCServerError("Invalid originator\'s signature");
				}
			}
			finally
			{
				object dummy;
				dummy = key;
				SBUtils.__Global.FreeAndNil(ref dummy);
				key = (TElHMACKeyMaterial)dummy;
			}
		}

		public override string GetName()
		{
			string result = "psk";
			return result;
		}

		public string KeyID
		{
			get
			{
				return FKeyID;
			}

			set
			{
				FKeyID = value;
			}
		}

		public string KeySecret
		{
			get
			{
				return FKeySecret;
			}

			set
			{
				FKeySecret = value;
			}
		}

		public event TSBDCServerPSKRequestSignatureHandlerKeySecretNeededEvent OnKeySecretNeeded
		{
			add
			{
				FOnKeySecretNeeded = Delegate.Combine(FOnKeySecretNeeded, value) as TSBDCServerPSKRequestSignatureHandlerKeySecretNeededEvent;
			}

			remove
			{
				FOnKeySecretNeeded = Delegate.Remove(FOnKeySecretNeeded, value) as TSBDCServerPSKRequestSignatureHandlerKeySecretNeededEvent;
			}
		}
	}
}
