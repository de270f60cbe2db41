/*
 * Runs the server side of an SSH2 RSA key exchange and then the steps that follow it: the
 * negotiated keys are made active and the client's service request is answered.
 * SSH2ParseKexRSASecret decrypts the client's secret, builds the exchange hash, signs it and
 * records the session ID on the first exchange. It then calls SSH2GenerateKeys, which uses
 * SSH2ProduceKeyData to derive six keys into FPendingKeys. Those keys stay pending until
 * SSH2ParseClientNewkeys calls SSH2ActualizeKeys and sets the state to stEncrypted. On a repeat
 * exchange the session ID is kept and channels that cached data are flushed.
 */
using System;

using SBUtils;

using SBPublicKeyCrypto;

using SBSSHUtils;

using SBSSHCommon;

using SBSSHConstants;

using SBSSHKeyStorage;

using SBHashFunction;

using SBDumper;

namespace SBSSHServer

{
	/* TElSSHServer */
	public partial class TElSSHServer : SBSSHCommon.TElSSHClass
	{
	
	protected internal void SSH2ParseKexRSASecret(byte[] Buffer, int Size)
	{
		if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level > 0))
			SBDumper.__Global.Dumper.WriteString("TElSSHServer.SSH2ParseKexRSASecret()");

		byte[] EBuf = SBUtils.__Global.EmptyArray();
		SBSSHKeyStorage.TElSSHKey Ckey;
		byte[] KeyBlob = SBUtils.__Global.EmptyArray();
		SBPublicKeyCrypto.TElRSAPublicKeyCrypto PCRSA;
		SBPublicKeyCrypto.TElRSAKeyMaterial MAT;
		int PSize;
		byte[] Z = SBUtils.__Global.EmptyArray();
		int HashAlg;
		int I;
		SBHashFunction.TElHashFunction Hasher;
		byte[] TBuf = SBUtils.__Global.EmptyArray();
		byte[] Hash = SBUtils.__Global.EmptyArray();
		byte[] Sign = SBUtils.__Global.EmptyArray();
		TSBSSHKeyFormat save;
		byte[] sec = null;

		try
		{
			try
			{
				// Reads the client's encrypted secret, starting at offset 1 of Buffer; EBuf is
				// both decrypted and hashed below.
				EBuf = SBSSHUtils.__Global.ReadBuffer(Buffer, 1, Size);

				Ckey = KexKeyStorage[FKexKeyIndex];
				save = Ckey.KeyFormat;
				// Temporarily switches the stored key to OpenSSH format to export its private
				// part. The finally block restores the original format even if saving fails, so
				// the key in KexKeyStorage keeps its own setting.
				try
				{
					Ckey.KeyFormat = TSBSSHKeyFormat.kfOpenSSH;
					// Two-pass export: the first call with I = 0 only reports the needed size in
					// I, the buffer is sized to it, and the second call writes the key.
					I = 0;
					Ckey.SavePrivateKey(ref sec, ref I, "");

					SBUtils.__Global.SetLength(ref sec, I);

					Ckey.SavePrivateKey(ref sec, ref I, "");
				}
				finally
				{
					Ckey.KeyFormat = save;
				}

				KeyBlob = GetKeyBlob(Ckey);

				PCRSA = new TElRSAPublicKeyCrypto();
				try
				{
					MAT = new TElRSAKeyMaterial();

					try
					{
						MAT.LoadSecret(sec, 0, I);

						PCRSA.CryptoType = TSBRSAPublicKeyCryptoType.rsapktOAEP;
						// The chosen digest serves both as the OAEP hash for decryption and as the
						// exchange-hash algorithm below, so the two always match.
						if (FSSH2Params.KexAlgorithm == 4)
							HashAlg = SBConstants.__Global.SB_ALGORITHM_DGST_SHA1;
						else
							HashAlg = SBConstants.__Global.SB_ALGORITHM_DGST_SHA256;
						PCRSA.HashAlgorithm = HashAlg;
						PCRSA.KeyMaterial = MAT;

						// Same two-pass pattern as the key export: the first Decrypt sizes PSize,
						// the second fills Z, and the final SetLength trims Z to the actual
						// plaintext length.
						PSize = 0;
						PCRSA.Decrypt(EBuf, 0, EBuf != null ? ((System.Array)EBuf).Length : 0, ref Z, 0, ref PSize);
						
						SBUtils.__Global.SetLength(ref Z, PSize);
						PCRSA.Decrypt(EBuf, 0, EBuf != null ? ((System.Array)EBuf).Length : 0, ref Z, 0, ref PSize);

						SBUtils.__Global.SetLength(ref Z, PSize);
					}
					finally
					{
						object TempObj_2 = MAT;
						SBUtils.__Global.FreeAndNil(ref TempObj_2);
						MAT = (TElRSAKeyMaterial)TempObj_2;
					}
				}
				finally
				{
					object TempObj_3 = PCRSA;
					SBUtils.__Global.FreeAndNil(ref TempObj_3);
					PCRSA = (TElRSAPublicKeyCrypto)TempObj_3;
				}

				Hasher = new SBHashFunction.TElHashFunction(HashAlg);
				try
				{
					// Each variable-length field is preceded by its length as 4 bytes from
					// GetBytes32. Example: a 21-byte client version string is hashed as its 4-byte
					// length and then the 21 bytes.
					TBuf = SBUtils.__Global.GetBytes32((uint)(FHandshakeParams.ClientVersionString != null ? ((System.Array)FHandshakeParams.ClientVersionString).Length : 0));

					Hasher.Update(TBuf, 0, 4);
					Hasher.Update(FHandshakeParams.ClientVersionString, 0, FHandshakeParams.ClientVersionString != null ? ((System.Array)FHandshakeParams.ClientVersionString).Length : 0);

					SBUtils.__Global.ReleaseArray(ref TBuf);
					TBuf = SBUtils.__Global.GetBytes32((uint)(FHandshakeParams.ServerVersionString != null ? ((System.Array)FHandshakeParams.ServerVersionString).Length : 0));

					Hasher.Update(TBuf, 0, 4);
					Hasher.Update(FHandshakeParams.ServerVersionString, 0, FHandshakeParams.ServerVersionString != null ? ((System.Array)FHandshakeParams.ServerVersionString).Length : 0);

					SBUtils.__Global.ReleaseArray(ref TBuf);
					TBuf = SBUtils.__Global.GetBytes32((uint)(FHandshakeParams.ClientKexInit != null ? ((System.Array)FHandshakeParams.ClientKexInit).Length : 0));

					Hasher.Update(TBuf, 0, 4);
					Hasher.Update(FHandshakeParams.ClientKexInit, 0, FHandshakeParams.ClientKexInit != null ? ((System.Array)FHandshakeParams.ClientKexInit).Length : 0);

					SBUtils.__Global.ReleaseArray(ref TBuf);
					TBuf = SBUtils.__Global.GetBytes32((uint)(FHandshakeParams.ServerKexInit != null ? ((System.Array)FHandshakeParams.ServerKexInit).Length : 0));

					Hasher.Update(TBuf, 0, 4);
					Hasher.Update(FHandshakeParams.ServerKexInit, 0, FHandshakeParams.ServerKexInit != null ? ((System.Array)FHandshakeParams.ServerKexInit).Length : 0);

					// PubHostKey is hashed as stored, with no length prefix added here, and Z is
					// also hashed raw. KeyBlob and EBuf do get prefixes, so changing any field's
					// framing changes the hash the client checks.
					Hasher.Update(FHandshakeParams.PubHostKey, 0, FHandshakeParams.PubHostKey != null ? ((System.Array)FHandshakeParams.PubHostKey).Length : 0);

					SBUtils.__Global.ReleaseArray(ref TBuf);
					TBuf = SBUtils.__Global.GetBytes32((uint)(KeyBlob != null ? ((System.Array)KeyBlob).Length : 0));

					Hasher.Update(TBuf, 0, 4);
					Hasher.Update(KeyBlob, 0, KeyBlob != null ? ((System.Array)KeyBlob).Length : 0);

					SBUtils.__Global.ReleaseArray(ref TBuf);
					TBuf = SBUtils.__Global.GetBytes32((uint)(EBuf != null ? ((System.Array)EBuf).Length : 0));

					Hasher.Update(TBuf, 0, 4);
					Hasher.Update(EBuf, 0, EBuf != null ? ((System.Array)EBuf).Length : 0);

					Hasher.Update(Z, 0, Z != null ? ((System.Array)Z).Length : 0);

					SBUtils.__Global.ReleaseArray(ref TBuf);

					Hash = Hasher.Finish();
				}
				finally
				{
					object TempObj_4 = Hasher;
					SBUtils.__Global.FreeAndNil(ref TempObj_4);
					Hasher = (SBHashFunction.TElHashFunction)TempObj_4;
				}

				// The hash is signed with the key at FAuthKeyIndex, which is a different index
				// from FKexKeyIndex used to decrypt.
				Sign = SSH2CalculateSignature(Hash, FAuthKeyIndex);

				// The session ID is set only before the connection is first encrypted; on a repeat
				// exchange the original ID is kept, and SSH2ProduceKeyData keeps using it.
				if (!FSSH2State.Equals(TSSH1State.stEncrypted))
				{
					SBUtils.__Global.SetLength(ref FSSH2Params.SessionID, Hash != null ? ((System.Array)Hash).Length : 0);
				}
				if (!FSSH2State.Equals(TSSH1State.stEncrypted))
					SBUtils.__Global.SBMove(Hash, 0, FSSH2Params.SessionID, 0, Hash != null ? ((System.Array)Hash).Length : 0);

				SSH2GenerateKeys(Z, Hash, Hash != null ? ((System.Array)Hash).Length : 0);
				SSH2SendKexRSADone(Sign);
			}
			catch (System.Exception E)
			{
				// DefaultExceptionHandler decides whether the exception propagates; otherwise the
				// error is reported and the connection closed, and the finally block still
				// releases every buffer, including the exported private key in sec.
				if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
					throw;
				DoError(6);
				CloseByError(3, "Key exchange failed");
				return;
			}
		}
		finally
		{
			SBUtils.__Global.ReleaseArray(ref EBuf);
			SBUtils.__Global.ReleaseArray(ref Z);
			SBUtils.__Global.ReleaseArray(ref TBuf);
			SBUtils.__Global.ReleaseArray(ref KeyBlob);
			SBUtils.__Global.ReleaseArray(ref Hash);
			SBUtils.__Global.ReleaseArray(ref Sign);
			SBUtils.__Global.ReleaseArray(ref sec);
		}
	}

	/// <summary>
	/// Derives Needed bytes of key material. The first block is the hash of K, the first HSize
	/// bytes of H, Salt and the session ID. Each further block hashes K, H and all bytes produced
	/// so far, and the blocks are joined and cut to Needed. Example with a 32-byte digest and
	/// Needed = 40: the first block gives 32 bytes, one loop pass adds 32 to make 64, and the
	/// result is cut to 40. With Needed = 16 the loop is skipped and the first block is cut to 16.
	/// </summary>
	protected internal byte[] SSH2ProduceKeyData(byte[] K, byte[] H, int HSize, byte[] Salt, int Needed)
	{
		byte[] result = SBUtils.__Global.EmptyArray();

		SBHashFunction.TElHashFunction Hash;
		byte[] HBuf = SBUtils.__Global.EmptyArray();
		byte[] TmpBuf = SBUtils.__Global.EmptyArray();
		byte[] TBuf = SBUtils.__Global.EmptyArray();
		Hash = new SBHashFunction.TElHashFunction(FSSH2Params.HashAlgorithm);
		try
		{
			// K is hashed exactly as passed, with no length prefix or other encoding added here.
			Hash.Update(K, 0, K != null ? ((System.Array)K).Length : 0);
			Hash.Update(H, 0, HSize);
			Hash.Update(Salt, 0, Salt != null ? ((System.Array)Salt).Length : 0);
			Hash.Update(FSSH2Params.SessionID, 0, FSSH2Params.SessionID != null ? ((System.Array)FSSH2Params.SessionID).Length : 0);

			HBuf = Hash.Finish();
		}
		finally
		{
			object TempObj_5 = Hash;
			SBUtils.__Global.FreeAndNil(ref TempObj_5);
			Hash = (SBHashFunction.TElHashFunction)TempObj_5;
		}

		SBUtils.__Global.SetLength(ref result, HBuf != null ? ((System.Array)HBuf).Length : 0);
		SBUtils.__Global.SBMove(HBuf, 0, result, 0, result != null ? ((System.Array)result).Length : 0);

		SBUtils.__Global.ReleaseArray(ref HBuf);
		// The loop needs a non-empty digest to make progress.
		while ((result != null ? ((System.Array)result).Length : 0) < Needed)
		{
			Hash = new SBHashFunction.TElHashFunction(FSSH2Params.HashAlgorithm);
			try
			{
				Hash.Update(K, 0, K != null ? ((System.Array)K).Length : 0);
				Hash.Update(H, 0, HSize);
				Hash.Update(result, 0, result != null ? ((System.Array)result).Length : 0);
				HBuf = Hash.Finish();
			}
			finally
			{
				object TempObj_6 = Hash;
				SBUtils.__Global.FreeAndNil(ref TempObj_6);
				Hash = (SBHashFunction.TElHashFunction)TempObj_6;
			}

			TmpBuf = result;
			TBuf = HBuf;
			result = SBUtils.__Global.SBConcatArrays(TmpBuf, TBuf);

			SBUtils.__Global.ReleaseArray(ref TmpBuf);
			SBUtils.__Global.ReleaseArray(ref TBuf);
		}

		// SetLength truncates to Needed.
		SBUtils.__Global.SetLength(ref result, Needed);
		return result;
	}

	/// <summary>
	/// Derives the IVs, encryption keys and MAC keys for each direction, sized from tables indexed
	/// by the negotiated algorithms.
	/// </summary>
	protected internal void SSH2GenerateKeys(byte[] K, byte[] H, int HSize)
	{
		if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level > 0))
		{
			DoDebug("Executing SSH2GenerateKeys", 2);
			SBDumper.__Global.Dumper.WriteString("TElSSHServer.SSH2GenerateKeys()");
		}

		byte[] IVCS = SBUtils.__Global.EmptyArray();
		byte[] IVSC = SBUtils.__Global.EmptyArray();
		byte[] EKCS = SBUtils.__Global.EmptyArray();
		byte[] EKSC = SBUtils.__Global.EmptyArray();
		byte[] IKCS = SBUtils.__Global.EmptyArray();
		byte[] IKSC = SBUtils.__Global.EmptyArray();
		byte[] Salt = null;
		
		// A single salt byte is reused and changed before each call, so all six outputs come from
		// the same K and H but differ only by that byte.
		SBUtils.__Global.SetLength(ref Salt, 1);
		Salt[0] = 65;
		IVCS = SSH2ProduceKeyData(K, H, HSize, Salt, SBSSHConstants.__Global.SSH2CipherBlockSizes[FSSH2Params.EncryptionAlgorithmCS]);
		Salt[0] = 66;
		IVSC = SSH2ProduceKeyData(K, H, HSize, Salt, SBSSHConstants.__Global.SSH2CipherBlockSizes[FSSH2Params.EncryptionAlgorithmSC]);

		Salt[0] = 67;
		EKCS = SSH2ProduceKeyData(K, H, HSize, Salt, SBSSHConstants.__Global.SSH2CipherKeyLengths[FSSH2Params.EncryptionAlgorithmCS]);
		Salt[0] = 68;
		EKSC = SSH2ProduceKeyData(K, H, HSize, Salt, SBSSHConstants.__Global.SSH2CipherKeyLengths[FSSH2Params.EncryptionAlgorithmSC]);

		Salt[0] = 69;
		IKCS = SSH2ProduceKeyData(K, H, HSize, Salt, SBSSHConstants.__Global.SSH2MacKeySizes[FSSH2Params.MacAlgorithmCS]);
		Salt[0] = 70;
		IKSC = SSH2ProduceKeyData(K, H, HSize, Salt, SBSSHConstants.__Global.SSH2MacKeySizes[FSSH2Params.MacAlgorithmSC]);

		if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level > 0))
		{
			DoDebug("Keys", 3);
			DoDebug("IVCS: " + (IVCS != null ? ((System.Array)IVCS).Length : 0).ToString() + " bytes", 3);
			DoDebug("IVSC: " + (IVSC != null ? ((System.Array)IVSC).Length : 0).ToString() + " bytes", 3);
			DoDebug("EKCS: " + (EKCS != null ? ((System.Array)EKCS).Length : 0).ToString() + " bytes", 3);
			DoDebug("EKSC: " + (EKSC != null ? ((System.Array)EKSC).Length : 0).ToString() + " bytes", 3);
			DoDebug("IKCS: " + (IKCS != null ? ((System.Array)IKCS).Length : 0).ToString() + " bytes", 3);
			DoDebug("IKSC: " + (IKSC != null ? ((System.Array)IKSC).Length : 0).ToString() + " bytes", 3);
		}

		// The keys are only staged here. FPendingKeys must hold a TElSSHPendingKeys, and the keys
		// take effect when SSH2ParseClientNewkeys calls SSH2ActualizeKeys.
		TElSSHPendingKeys KSet = FPendingKeys as TElSSHPendingKeys;

		KSet.IVCS = IVCS;
		KSet.IVSC = IVSC;
		KSet.EKCS = EKCS;
		KSet.EKSC = EKSC;
		KSet.IKCS = IKCS;
		KSet.IKSC = IKSC;
	}


	protected internal void SSH2ParseClientNewkeys(byte[] Buffer, int Size)
	{
		if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level > 0))
			SBDumper.__Global.Dumper.WriteString("TElSSHServer.SSH2ParseClientNewkeys()");
		
		if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level > 0))
			DoDebug("Executing SSH2ParseClientNewKeys", 2);

		// The server's own reply is sent before the pending keys from SSH2GenerateKeys are made
		// active.
		SSH2SendNewKeys();
		SSH2ActualizeKeys();
		
		FNegotiationInProgress = false;
		
		// A state that is already stEncrypted means this was a repeat key exchange. Only in that
		// case are DoCiphersNegotiated fired and channels flushed. On the first exchange the state
		// is set below without either step.
		if (FSSH2State.Equals(TSSH1State.stEncrypted))
		{
			DoCiphersNegotiated();
			// Every channel is cast to TElSSHServerTunnelConnection. A channel that held back data
			// during the exchange has its flag cleared first, then gets empty extended and normal
			// data sends to push the cached data out.
			for (int i = 0; i <= FChannels.Count - 1; i++)
			{
				if ((FChannels[i] as TElSSHServerTunnelConnection).FAppDataCachedDuringKeyRenegotiation)
				{
					TElSSHServerTunnelConnection channel = FChannels[i] as TElSSHServerTunnelConnection;
					channel.FAppDataCachedDuringKeyRenegotiation = false;
					channel.SendExtendedData(SBUtils.__Global.EmptyArray());
					channel.SendData(SBUtils.__Global.EmptyArray());
				}
			}
		}
		
		FSSH2State = TSSH1State.stEncrypted;
	
		if (FObfuscatePackets)
			FinalizeObfuscation();
	}
	

	
	/// <summary>
	/// Handles a service request: only the user-authentication service is accepted, and only once.
	/// </summary>
	protected internal void SSH2ParseClientServiceRequest(byte[] Buffer, int Size)
	{
		if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level > 0))
		{
			DoDebug("Executing SSH2ParseClientServiceRequest", 2);
			SBDumper.__Global.Dumper.WriteString("TElSSHServer.SSH2ParseClientServiceRequest()");
		}

		byte[] P = SBUtils.__Global.EmptyArray();
		try
		{
			try
			{
				P = SBSSHUtils.__Global.ReadBuffer(Buffer, 1, Size);
			}
			catch (System.Exception E)
			{
				// An unreadable packet closes the connection; the early return still runs the
				// outer finally, which releases P.
				if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
					throw;
				DoError(6);
				CloseByError(2, "Invalid packet"); return;
			}

			// The comparison with spsAuth rejects a second user-auth request once that service is
			// active, as well as any other service name; both cases close with "Bad service id".
			if (SBUtils.__Global.CompareContent(P, SBSSHConstants.__Global.SSH_CONST_BUF_SSH_USERAUTH) && ((int)FActiveService < (int)TSSHServerProtService.spsAuth))
			{
				FActiveService = TSSHServerProtService.spsAuth;
				SSH2SendClientServiceAccept(SBSSHConstants.__Global.SSH_CONST_BUF_SSH_USERAUTH);
			}
			else
			{
				DoError(107);
				CloseByError(7, "Bad service id");
			}
		}
		finally
		{
			SBUtils.__Global.ReleaseArray(ref P);
		}
	}
	
	}
}
