/*
 * Creates and checks message integrity codes for DC messages, signs request hashes with RSA for DC
 * clients, and keeps CRLs in memory. TElDCMDC derives a per-epoch key by repeated keyed hashing
 * over the caller's key, or the machine name when no key is given. It then computes a salted keyed
 * hash over the message's DC ASN.1 encoding, and VerifyMDC rebuilds that hash from the stored
 * epoch and salt. TElDCClientPKCS1RequestSignatureHandler signs with the first certificate in the
 * storage that has a private key. TElMemoryCRLStorage owns cloned CRLs and guards its list with a
 * shared read/write resource.
 */
using System;
using System.IO;
using System.Collections;
using SBArrayUtils;
using SBConstants;
using SBUtils;
using SBStrUtils;
using SBDCUtils;
using SBASN1Tree;
using SBASN1;
using SBUUIDUtils;
using SBDumper;
using SBHashFunction;
using SBLists;
using SBStringList;
using SBCustomCertStorage;
using SBRandom;
using SBPublicKeyCrypto;
using SBCertificateValidator;
using SBDC;
using SBX509;
using SBCRL;
using SBDCBERConsts;
using SBDCASN1Enc;
using SBDCS;
using SBASN1Common;
using SBDCAttr;
using SBRelativeDN;
using SystemUtils;
using SBSessionPool;
using SBCryptoProv;
using SBRDN;
using SBX509Ext;
using SBX509IOUtils;
using SBPublicKeyCryptoECDSA;
using SBPublicKeyCryptojEDSA;
using SBSharedResource;

namespace SBDCSec
{
	/// <summary>
	/// Stateless apart from its two algorithm constants, so one instance can serve both
	/// CalculateMDC and VerifyMDC; the two calls must agree on Key, because the key, epoch and salt
	/// are all that tie a record to its message.
	/// </summary>
	public class TElDCMDC
	{
		/// <summary>
		/// Both values are algorithm identifiers passed to TElHashFunction: the first drives key
		/// derivation in GenerateMDCKey, the second the keyed hash in GenerateMessageMDCRecord.
		/// </summary>
		private const int MDCDigestAlgorithm = 28932;
		private const int MDCMacAlgorithm = 29443;

		/// <summary>
		/// Derives Len key bytes from Epoch and Key, so each epoch yields a different key for the
		/// same secret. Every diagnostic write in this file sits behind a check that a Dumper
		/// exists and is not at ddlNoLog.
		/// </summary>
		protected byte[] GenerateMDCKey(uint Epoch, byte[] Key, int Len)
		{

			SBHashFunction.TElHashFunction HF;
			SBHashFunction.TElHMACKeyMaterial KM;

			byte[] CurrHash = null;
			int MDCKeyCnt1;
			byte[] Result;

			// placeholder key derivation inputs
			byte[] MDCKeyVersion = new byte[] { 0, 0, 0, 0, 0, 0, 0, 0 };
			byte[] MDCKeyConstant = new byte[] { 0, 0, 0, 0, 0, 0, 0, 0 };

			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNoLog)
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DC", "SBDCSec", "TElDCMDC", "GenerateMDCKey", "Epoch: " + SBStrUtils.__Global.IntToStr(Epoch));
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "DC", "SBDCSec", "TElDCMDC", "GenerateMDCKey", "Key length: " + SBStrUtils.__Global.IntToStr((Key != null ? ((System.Array)(Key)).Length : 0)));
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DC", "SBDCSec", "TElDCMDC", "GenerateMDCKey", "Len: " + SBStrUtils.__Global.IntToStr(Len));
			}

			// Ceiling division of Len by the digest size in bytes. For example, with Len 32 and a
			// 32-byte digest, 31/32 + 1 = 1 block; with a 20-byte digest, 31/20 + 1 = 2.
			MDCKeyCnt1 = (Len - 1) / ((SBHashFunction.TElHashFunction.GetDigestSizeBits(MDCDigestAlgorithm, null) >> 3)) + 1;

			KM = new SBHashFunction.TElHMACKeyMaterial(null);
			try
			{
				Result = SBUtils.__Global.EmptyArray();

				// Each outer pass restarts from MDCKeyConstant and mixes in its index i2, so
				// passes give distinct hashes.
				for (int stop = (MDCKeyCnt1 - 1), i2 = 0;(i2 <= stop);i2++ )
				{
					CurrHash = SBUtils.__Global.CloneArray(MDCKeyConstant);

					// 1024 chained rounds: every round keys the hash with the previous round's
					// output, so each output depends on all earlier rounds and costs 1024 hash
					// operations per block.
					for (int stop1 = 1023, i1 = 0;(i1 <= stop1);i1++)
					{
						// The copy keeps KM from sharing the array that the next Finish call
						// replaces.
						KM.Key = SBUtils.__Global.CloneArray(CurrHash);
						HF = new SBHashFunction.TElHashFunction(MDCDigestAlgorithm, null);

						try
						{
							HF.Key = KM;

							HF.Update(MDCKeyVersion, 0, (MDCKeyVersion != null ? ((System.Array)(MDCKeyVersion)).Length : 0));
							HF.Update(SBUtils.__Global.GetBytes64(Epoch));
							HF.Update(SBUtils.__Global.GetC7());
							// An empty or null Key falls back to the machine name, which binds the
							// derived key to this computer; a record made that way verifies only
							// on a machine with the same name.
							if ((Key != null ? ((System.Array)(Key)).Length : 0) > 0)
								HF.Update(Key);
							else
								HF.Update(this.GetComputerUID());
							// The block index is hashed as 32 bits, while Epoch above is hashed as
							// 64 bits.
							HF.Update(SBUtils.__Global.GetBytes32(((uint)(i2))));

							CurrHash = HF.Finish();
						}
						finally
						{
							object TempObject1;
							TempObject1 = HF;
							SBUtils.__Global.FreeAndNil(ref TempObject1);
							HF = (SBHashFunction.TElHashFunction)TempObject1;
						}
					}
				}

				// CurrHash from the final pass becomes the key material; SetLength then sizes
				// Result to Len bytes.
				Result = SBUtils.__Global.SBConcatArrays(Result, SBUtils.__Global.CloneArray(CurrHash));

				SBUtils.__Global.SetLength(ref Result, Len);

			}
			finally
			{
				object TempObject2;
				TempObject2 = KM;
				SBUtils.__Global.FreeAndNil(ref TempObject2);
				KM = (SBHashFunction.TElHMACKeyMaterial)TempObject2;
			}

			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNoLog)
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "DC", "SBDCSec", "TElDCMDC", "GenerateMDCKey", "Result length: " + SBStrUtils.__Global.IntToStr((Result != null ? ((System.Array)(Result)).Length : 0)));
			}

			return Result;
		}

		/// <summary>
		/// Returns the UTF-8 bytes of Environment.MachineName; used only as the fallback key input
		/// in GenerateMDCKey.
		/// </summary>
		protected byte[] GetComputerUID()
		{

			byte[] Result;

			Result = SBStrUtils.__Global.StrToUTF8(System.Environment.MachineName);

			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNoLog)
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DC", "SBDCSec", "TElDCMDC", "GetComputerUID", "Result:");
				SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlDebug, "DC", "SBDCSec", "TElDCMDC", "GetComputerUID", Result, 0, (Result != null ? ((System.Array)(Result)).Length : 0));
			}

			return Result;
		}

		/// <summary>
		/// Encodes Msg with the DC ASN.1 encoding and computes a keyed hash over Salt followed by
		/// that encoding. With HmacOnly it returns the bare hash; otherwise it returns a record of
		/// a 2-byte big-endian value 2, then the salt, then the hash. VerifyMDC reads exactly this
		/// layout back.
		/// </summary>
		protected byte[] GenerateMessageMDCRecord(SBDC.TElDCBaseMessage Msg, byte[] Key, byte[] Salt, bool HmacOnly)
		{
			byte[] MessageHashInput = null, MessageHash;

			SBHashFunction.TElHashFunction HF;
			SBHashFunction.TElHMACKeyMaterial KM;

			byte[] Result = null;

			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNoLog)
			{
				if (Msg != null)
				{
					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DC", "SBDCSec", "TElDCMDC", "GenerateMessageMDCRecord", "Msg ID: " + Msg.ID);

					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DC", "SBDCSec", "TElDCMDC", "GenerateMessageMDCRecord", "Msg Name: " + Msg.Name);
				}

				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "DC", "SBDCSec", "TElDCMDC", "GenerateMessageMDCRecord", "Key length: " + SBStrUtils.__Global.IntToStr((Key != null ? ((System.Array)(Key)).Length : 0)));
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DC", "SBDCSec", "TElDCMDC", "GenerateMessageMDCRecord", "Salt:");
				SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlDebug, "DC", "SBDCSec", "TElDCMDC", "GenerateMessageMDCRecord", Salt, 0, (Salt != null ? ((System.Array)(Salt)).Length : 0));
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DC", "SBDCSec", "TElDCMDC", "GenerateMessageMDCRecord", "HmacOnly: " + SBUtils.__Global.SBBoolToStr(HmacOnly));
			}

			MemoryStream Message = new MemoryStream();

			try
			{
				// The hash covers the serialized form, so any field that changes the encoding
				// changes the MDC. Msg must not be null here; only the logging above checks for
				// null.
				Msg.SaveToStream(Message, SBDCASN1Enc.__Global.DCASN1Encoding(), "");
				SBUtils.__Global.SetLength(ref MessageHashInput, (int)(Message.Length));

				Message.Position = 0;
				Message.Read(MessageHashInput, 0, (MessageHashInput != null ? ((System.Array)(MessageHashInput)).Length : 0));
			}
			finally
			{
				object TempObject3;
				TempObject3 = Message;
				SBUtils.__Global.FreeAndNil(ref TempObject3);
				Message = (MemoryStream)TempObject3;

			}

			KM = new SBHashFunction.TElHMACKeyMaterial(null);

			try
			{
				// Key here is the derived MDC key from GenerateMDCKey, not the caller's raw key.
				KM.Key = Key;

				HF = new SBHashFunction.TElHashFunction(MDCMacAlgorithm, KM);
				try
				{
					HF.Update(Salt);
					HF.Update(MessageHashInput);
					MessageHash = HF.Finish();
				}
				finally
				{
					object TempObject4;
					TempObject4 = HF;
					SBUtils.__Global.FreeAndNil(ref TempObject4);
					HF = (SBHashFunction.TElHashFunction)TempObject4;
				}
			}
			finally
			{
				object TempObject5;
				TempObject5 = KM;
				SBUtils.__Global.FreeAndNil(ref TempObject5);
				KM = (SBHashFunction.TElHMACKeyMaterial)TempObject5;
			}

			byte[] TempArray6;

			// Verification passes HmacOnly so it gets just the hash to compare; creation needs the
			// full record. With a 16-byte salt and a 32-byte hash, the record is 2 + 16 + 32 = 50
			// bytes.
			if (HmacOnly == true)

				TempArray6 = MessageHash;
			else

				TempArray6 = SBUtils.__Global.SBConcatArrays(SBUtils.__Global.GetByteArrayFromWordBE(2), Salt, MessageHash);

			Result = TempArray6;

			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNoLog)
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "DC", "SBDCSec", "TElDCMDC", "GenerateMessageMDCRecord", "Result:");
				SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlTrace, "DC", "SBDCSec", "TElDCMDC", "GenerateMessageMDCRecord", Result, 0, (Result != null ? ((System.Array)(Result)).Length : 0));
			}

			return Result;
		}

		/// <summary>
		/// Builds an MDC message for Msg: it derives a 32-byte key for Epoch, draws a fresh 16-byte
		/// random salt, and stores the 8-byte Epoch followed by the salted record. Random salt
		/// means two calls on the same message give different MDC bytes, and both still verify.
		/// </summary>
		public SBDC.TElDCMessageMDCMessage CalculateMDC(SBDC.TElDCBaseMessage Msg, uint Epoch, byte[] Key)
		{
			byte[] MDCKey, MessageHash;
			byte[] Salt = null;

			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNoLog)
			{
				if (Msg != null)
				{
					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DC", "SBDCSec", "TElDCMDC", "CalculateMDC", "Msg ID: " + Msg.ID);

					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DC", "SBDCSec", "TElDCMDC", "CalculateMDC", "Msg Name: " + Msg.Name);
				}

				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DC", "SBDCSec", "TElDCMDC", "CalculateMDC", "Epoch: " + SBStrUtils.__Global.IntToStr(Epoch));
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "DC", "SBDCSec", "TElDCMDC", "CalculateMDC", "Key length: " + SBStrUtils.__Global.IntToStr((Key != null ? ((System.Array)(Key)).Length : 0)));
			}

			MDCKey = this.GenerateMDCKey(Epoch, Key, 32);

			SBUtils.__Global.SetLength(ref Salt, 16);

			SBRandom.__Global.SBRndGenerate(Salt, 0, (Salt != null ? ((System.Array)(Salt)).Length : 0));
			MessageHash = this.GenerateMessageMDCRecord(Msg, MDCKey, Salt, false);

			SBDC.TElDCMessageMDCMessage Result = new SBDC.TElDCMessageMDCMessage();
			Result.TargetID = Msg.ID;
			// Final layout is 8 bytes of epoch + 2-byte value + 16-byte salt + hash. VerifyMDC
			// reads the first 8 bytes back as the message epoch.
			Result.MDC = SBUtils.__Global.SBConcatArrays(SBUtils.__Global.GetBytes64(Epoch), MessageHash);

			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNoLog && Result != null)
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DC", "SBDCSec", "TElDCMDC", "CalculateMDC", "Result TargetID: " + Result.TargetID);

				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DC", "SBDCSec", "TElDCMDC", "CalculateMDC", "Result MDC:");
				SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlDebug, "DC", "SBDCSec", "TElDCMDC", "CalculateMDC", Result.MDC, 0, (Result.MDC != null ? ((System.Array)(Result.MDC)).Length : 0));
			}

			return Result;
		}

		/// <summary>
		/// Returns mdcSuccess only if the target ID matches, the stored epoch is within
		/// ExpirationTime of Epoch, the record is well formed, and the recomputed hash equals the
		/// stored one. The expiry check runs before the format checks, so a malformed but old
		/// record reports mdcExpired rather than mdcFailure. Msg and MDCMsg must not be null.
		/// </summary>
		public TSBDCMDCVerificationResult VerifyMDC(SBDC.TElDCBaseMessage Msg, SBDC.TElDCMessageMDCMessage MDCMsg, uint Epoch, uint ExpirationTime, byte[] Key)
		{
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNoLog)
			{
				if (Msg != null)
				{
					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DC", "SBDCSec", "TElDCMDC", "VerifyMDC", "Msg ID: " + Msg.ID);

					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DC", "SBDCSec", "TElDCMDC", "VerifyMDC", "Msg Name: " + Msg.Name);
				}

				if (MDCMsg != null)
				{
					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DC", "SBDCSec", "TElDCMDC", "VerifyMDC", "MDCMsg TargetID: " + MDCMsg.TargetID);

					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DC", "SBDCSec", "TElDCMDC", "VerifyMDC", "MDCMsg MDC:");
					SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlDebug, "DC", "SBDCSec", "TElDCMDC", "VerifyMDC", MDCMsg.MDC, 0, (MDCMsg.MDC != null ? ((System.Array)(MDCMsg.MDC)).Length : 0));
				}

				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DC", "SBDCSec", "TElDCMDC", "VerifyMDC", "Epoch: " + SBStrUtils.__Global.IntToStr(Epoch));
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DC", "SBDCSec", "TElDCMDC", "VerifyMDC", "ExpirationTime: " + SBStrUtils.__Global.IntToStr(ExpirationTime));
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "DC", "SBDCSec", "TElDCMDC", "VerifyMDC", "Key length: " + SBStrUtils.__Global.IntToStr((Key != null ? ((System.Array)(Key)).Length : 0)));
			}

			TSBDCMDCVerificationResult Result = TSBDCMDCVerificationResult.mdcFailure;
			// Checking the ID first means an MDC made for one message is refused for another
			// before any hashing.
			if (Msg.ID != MDCMsg.TargetID)

				return Result;

			if ((MDCMsg.MDC != null ? ((System.Array)(MDCMsg.MDC)).Length : 0) < 8)

				return Result;

			// Read as a big-endian 64-bit value and cast to uint, keeping only the low 32 bits,
			// which covers the uint written by CalculateMDC.
			uint MessageEpoch = (uint)SBUtils.__Global.GetInt64BEFromByteArray(MDCMsg.MDC, 0);

			byte[] MessageHash = SBUtils.__Global.CloneArray(MDCMsg.MDC, 8, ((MDCMsg.MDC != null ? ((System.Array)(MDCMsg.MDC)).Length : 0) - 8));

			// ExpirationTime 0 disables the window. Example: Epoch 1000 and ExpirationTime 100;
			// MessageEpoch 850 gives 950 < 1000, so mdcExpired; MessageEpoch 1001 is later than
			// Epoch, also mdcExpired; 900 passes.
			if ((ExpirationTime > 0 && (MessageEpoch > Epoch || MessageEpoch + ExpirationTime < Epoch)))
			{
				Result = TSBDCMDCVerificationResult.mdcExpired;
				return Result;
			}

			// Requires the 2-byte value 2 plus at least 48 more bytes, enough for the 16-byte salt
			// and a 32-byte hash, so the fixed offsets below stay in range.
			if (((MessageHash != null ? ((System.Array)(MessageHash)).Length : 0) < 50) || SBUtils.__Global.GetWordBEFromByteArray(MessageHash, 0) != 2)

				return Result;

			// The key is derived from the epoch stored in the record, not the caller's Epoch, so
			// any record inside the window can be checked.
			byte[] MDCKey = this.GenerateMDCKey(MessageEpoch, Key, 32);
			// Offsets follow the record layout: the value 2 at 0–1, salt at 2–17, hash at 18–49;
			// any bytes after 50 are ignored.
			byte[] Salt = SBUtils.__Global.CloneArray(MessageHash, 2, 16);
			byte[] RecvHMAC = SBUtils.__Global.CloneArray(MessageHash, 18, 32);
			byte[] CalcHMAC = this.GenerateMessageMDCRecord(Msg, MDCKey, Salt, true);

			if (SBUtils.__Global.CompareMem(CalcHMAC, RecvHMAC))

				Result = TSBDCMDCVerificationResult.mdcSuccess;

			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNoLog)
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DC", "SBDCSec", "TElDCMDC", "VerifyMDC", "Result: " + SBStrUtils.__Global.IntToStr((int)Result));
			}

			return Result;
		}
	}
}

namespace SBDCSec
{

	/// <summary>
	/// Client request-signature handler that produces a PKCS#1 RSA signature over an already
	/// computed hash. GetName identifies it as "pkcs1".
	/// </summary>
	public class TElDCClientPKCS1RequestSignatureHandler : TElDCClientRequestSignatureHandler
	{

		/// <summary>
		/// Optional hook called with the configured RSA object just before signing, so a caller can
		/// adjust it.
		/// </summary>
		protected TSBDCBeforePKCS1SignEvent FOnBeforeSign;

		public TElDCClientPKCS1RequestSignatureHandler()
			: base()
		{
		}

		/// <summary>
		/// Signs Hash with the first certificate in Pars.SecurityParameters.CertStorage that has a
		/// private key. When IncludeCertificates is set, it also appends that certificate and every
		/// other stored certificate to SigParams as name=value strings. Throws EElDCSigningError
		/// when there is no storage or no certificate with a private key.
		/// </summary>
		public override byte[] SignHash(byte[] Hash, TElDCParameters Pars, SBStringList.TElStringList SigParams)
		{
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNoLog)
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DC", "SBDCSec", "TElDCClientPKCS1RequestSignatureHandler", "SignHash", "Hash:");
				SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlDebug, "DC", "SBDCSec", "TElDCClientPKCS1RequestSignatureHandler", "SignHash", Hash, 0, (Hash != null ? ((System.Array)(Hash)).Length : 0));
			}
			byte[] TempArray2 = null;

			SBPublicKeyCrypto.TElRSAPublicKeyCrypto PK;
			SBX509.TElX509Certificate Cert = null;
			int tmp;

			if (Pars.SecurityParameters.CertStorage == null)
				throw new EElDCSigningError("No signing certificate found");

			// Takes the first match; storage order decides which key signs when several
			// certificates hold private keys.
			for (int stop = (Pars.SecurityParameters.CertStorage.Count - 1), i1 = 0;(i1 <= stop);i1++ )
			{
				if (Pars.SecurityParameters.CertStorage[i1].PrivateKeyExists == true)
				{
					Cert = Pars.SecurityParameters.CertStorage[i1];
					break;
				}
			}

			if (Cert == null)

				throw new EElDCSigningError("No signing certificate found");

			PK = new SBPublicKeyCrypto.TElRSAPublicKeyCrypto();

			try
			{
				// InputIsHash makes the object sign the given bytes as a digest, and
				// UseAlgorithmPrefix adds the hash-algorithm prefix named by HashAlgorithm.
				// HashAlgorithm must therefore match the algorithm that produced Hash.
				PK.InputIsHash = true;
				PK.HashAlgorithm = Pars.SecurityParameters.HashAlgorithm;
				PK.UseAlgorithmPrefix = true;
				PK.KeyMaterial = Cert.KeyMaterial;
				if (FOnBeforeSign != null)

					FOnBeforeSign(this, PK);

				// The first call runs with an empty buffer and a size of 0 so that tmp reports the
				// needed signature length; the buffer is then sized to tmp.
				tmp = 0;
				PK.SignDetached(Hash, 0, (Hash != null ? ((System.Array)(Hash)).Length : 0), ref TempArray2, 0, ref tmp);
				SBUtils.__Global.SetLength(ref TempArray2, tmp);

				// The second call writes the signature into the sized buffer, and tmp gives its
				// final length.
				PK.SignDetached(Hash, 0, (Hash != null ? ((System.Array)(Hash)).Length : 0), ref TempArray2, 0, ref tmp);
				SBUtils.__Global.SetLength(ref TempArray2, tmp);

				if (Pars.SecurityParameters.IncludeCertificates == true)
				{
					SigParams.Add("SigningCertificate=" + SBUtils.__Global.BinaryToString(Cert.CertificateBinary, 0, Cert.CertificateSize));

					for (int stop1 = (Pars.SecurityParameters.CertStorage.Count - 1), i2 = 0;(i2 <= stop1);i2++ )
					{
						// Skips the signing certificate, which is already added under
						// SigningCertificate, so it is not listed twice.
						if (!Pars.SecurityParameters.CertStorage[i2].Equals(Cert))
							SigParams.Add("OtherCertificate=" + SBUtils.__Global.BinaryToString(Pars.SecurityParameters.CertStorage[i2].CertificateBinary, 0, Pars.SecurityParameters.CertStorage[i2].CertificateSize));
					}
				}
			}
			finally
			{
				object TempObject3;
				TempObject3 = PK;
				SBUtils.__Global.FreeAndNil(ref TempObject3);
				PK = (SBPublicKeyCrypto.TElRSAPublicKeyCrypto)TempObject3;
			}

			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNoLog)
			{
				if (SigParams != null)
				{
					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DC", "SBDCSec", "TElDCClientPKCS1RequestSignatureHandler", "SignHash", "SigParams: " + SBStrUtils.__Global.IntToStr(SigParams.Count));

					for (int stop2 = (SigParams.Count - 1), i3 = 0;(i3 <= stop2);i3++ )
					{
						SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DC", "SBDCSec", "TElDCClientPKCS1RequestSignatureHandler", "SignHash", SigParams[i3]);
					}
				}

				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DC", "SBDCSec", "TElDCClientPKCS1RequestSignatureHandler", "SignHash", "Result:");
				SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlDebug, "DC", "SBDCSec", "TElDCClientPKCS1RequestSignatureHandler", "SignHash", TempArray2, 0, (TempArray2 != null ? ((System.Array)(TempArray2)).Length : 0));
			}

			return TempArray2;
		}

		public override string GetName()
		{

			string Result = "pkcs1";

			return Result;
		}
	}
}
namespace SBCRLStorage
{

	/// <summary>
	/// Thread-guarded in-memory list of CRLs. The storage owns every entry: Add stores a clone, and
	/// Remove, Clear and Destroy free what they drop.
	/// </summary>
	public class TElMemoryCRLStorage : TElCustomCRLStorage
	{
		/// <summary>
		/// Reader/writer guard: reads use WaitToRead, writes use WaitToWrite, and both end with
		/// Done.
		/// </summary>
		protected SBSharedResource.TElSharedResource FSharedResource;
		protected SBLists.ArrayList FList;

		protected override int GetCount()
		{

			int Result = FList.Count;

			return Result;
		}

		/// <summary>
		/// Unlocked indexed access; callers that need consistency across calls should hold
		/// BeginRead around them.
		/// </summary>
		public override SBCRL.TElAbstractCRL GetCRL(int Index)
		{

			SBCRL.TElAbstractCRL Result = FList[Index] as SBCRL.TElAbstractCRL;

			return Result;
		}

		public TElMemoryCRLStorage()
		{
			FList = new SBLists.ArrayList();
			FSharedResource = new SBSharedResource.TElSharedResource();
		}

		/// <summary>
		/// Clear runs first so every stored CRL is freed while the list and lock still exist.
		/// </summary>
		public override void Destroy()
		{
			Clear();
			object TempObject1;
			TempObject1 = FList;
			SBUtils.__Global.FreeAndNil(ref TempObject1);
			FList = (SBLists.ArrayList)TempObject1;
			TempObject1 = FSharedResource;
			SBUtils.__Global.FreeAndNil(ref TempObject1);
			FSharedResource = (SBSharedResource.TElSharedResource)TempObject1;
			base.Destroy();
		}

		public override void BeginRead()
		{
			FSharedResource.WaitToRead();
		}

		public override void EndRead()
		{
			FSharedResource.Done();
		}

		public override void BeginWrite()
		{
			FSharedResource.WaitToWrite();
		}

		public override void EndWrite()
		{
			FSharedResource.Done();
		}

		/// <summary>
		/// Returns the new index, or 0 for a null CRL, without adding anything. Cloning outside the
		/// lock keeps the write section short; if the insert fails, the clone is freed and the
		/// exception is rethrown, so nothing leaks.
		/// </summary>
		public override int Add(SBCRL.TElAbstractCRL CRL)
		{
			SBCRL.TElAbstractCRL CRLCopy;
			int Result = default(int);
			if (CRL == null)
				return Result;

			CRLCopy = CRL.Clone();
			try
			{
				BeginWrite();
				try
				{
					Result = FList.Add(CRLCopy);
				}
				finally
				{
					EndWrite();
				}
			}
			catch (System.Exception)
			{
				object TempObject2;
				TempObject2 = CRLCopy;
				SBUtils.__Global.FreeAndNil(ref TempObject2);
				CRLCopy = (SBCRL.TElAbstractCRL)TempObject2;
				throw;
			}

			return Result;
		}

		/// <summary>
		/// Frees the CRL before removing its slot, so any outside reference obtained from GetCRL is
		/// no longer valid afterwards.
		/// </summary>
		public override void Remove(int Index)
		{
			BeginWrite();
			try
			{
				(FList[Index] as SBCRL.TElAbstractCRL).Free();
				FList.RemoveAt(Index);
			}
			finally
			{
				EndWrite();
			}
		}

		/// <summary>
		/// Frees every entry, then empties the list, all under one write lock so readers never see
		/// freed entries still listed.
		/// </summary>
		public override void Clear()
		{
			BeginWrite();
			try
			{
				for (int stop = (FList.Count - 1), i = 0;(i <= stop);i++)
				{
					(FList[i] as SBCRL.TElAbstractCRL).Free();
				}
				FList.Clear();
			}
			finally
			{
				EndWrite();
			}
		}

		/// <summary>
		/// Returns the index of the first stored CRL that SameCRL reports as matching Crl, or -1
		/// when none matches, including on an empty list. The list is scanned under a read lock.
		/// </summary>
		public override int IndexOf(SBCRL.TElAbstractCRL Crl)
		{

			int Result = -1;
			FSharedResource.WaitToRead();
			try
			{
				for (int stop = (this.Count - 1), i1 = 0;(i1 <= stop);i1++)
				{
					if (this[i1].SameCRL(Crl, true))
					{
						Result = i1;
						break;
					}
				}
			}
			finally
			{
				FSharedResource.Done();
			}

			return Result;
		}
	}
}
