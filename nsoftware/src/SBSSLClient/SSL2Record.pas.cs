/*
 * Runs the SSL 2.0 side of the client's record layer. It sends alerts in the format of the
 * negotiated protocol version, builds the client's suite list and picks the server's cipher suite.
 * It derives the read and write keys and cipher objects from the master key, challenge and
 * connection ID, and checks and strips the MAC and padding of incoming records. SSL2Initialize
 * resets the shared state and rebuilds FSSL2ClientCipherSuites. SSL2GenerateKeys reads
 * FSSL2CurrentCipherSuite, so SSL2ChooseCipherSuite must run first. SSL2ParseOnRecordLayer bumps
 * FSSL2ServerSequenceNumber for every record, and SSL2CalcMACData folds that counter into each MAC
 * it checks.
 */
using System;
using System.Collections;
using System.Text;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using SBCustomCertStorage;
using SBHTTPConnectionServer;
using SBUtils;

namespace SBSSLClient
{
partial class TElSSLClient
{
	/// <summary>
	/// Picks the alert format from FSSLVersion. Versions 3.1 to 3.4 and the two DTLS cases use the
	/// TLS format, 3.0 uses SSL3, and any major version 2 uses SSL2, which sends only the
	/// description. Any other version sends nothing.
	/// </summary>
	protected internal void SSLSendAlert(SBSSLCommon.TSBAlertLevel AlertLevel, SBSSLCommon.TSBAlertDescription AlertDescription)
	{
		// The && groups bind tighter than ||, so each DTLS case also needs FUseDTLS. The 1.0 case
		// additionally needs bit 2 of Options.
		if ((FSSLVersion.Major == 3) &&
			((FSSLVersion.Minor == 1) || (FSSLVersion.Minor == 2) || (FSSLVersion.Minor == 3) || (FSSLVersion.Minor == 4)) ||
			(FUseDTLS && (0 != (Options & 2)) && (FSSLVersion.Major == 1) && (FSSLVersion.Minor == 0)) ||
			(FUseDTLS && (FSSLVersion.Major == 0xFE) && (FSSLVersion.Minor == 0xFF)))
		{
			TLS1SendAlert(AlertLevel, AlertDescription);
		}
		else
		{
			if ((FSSLVersion.Major == 3) && (FSSLVersion.Minor == 0))
			{
				SSL3SendAlert(AlertLevel, AlertDescription);
			}
			else if (FSSLVersion.Major == 2)
			{
				SSL2SendAlert(AlertDescription);
			}
		}
	}

	/// <summary>
	/// Sends the alert, then reports the matching error code, then closes with crError. The alert
	/// goes out before DoCloseConnection runs.
	/// </summary>
	protected internal void SSLSendAlertAndClose(SBSSLCommon.TSBAlertLevel AlertLevel, SBSSLCommon.TSBAlertDescription AlertDescription, bool Fatal, bool Remote)
	{
		SSLSendAlert(AlertLevel, AlertDescription);
		DoError((int)((uint)(SBSSLCommon.__Global.ConvertAlertDescriptionToErrorCode(AlertDescription))), Fatal, Remote);
		DoCloseConnection(SBUtils.TSBCloseReason.crError);
	}

	/// <summary>
	/// Builds the MAC as a digest of the direction key, the record bytes
	/// Buffer[StartIndex..StartIndex+Size) and a 4-byte sequence number, in that order. It copies
	/// the digest into the start of MACBuffer, which must be at least as long as the digest.
	/// </summary>
	protected internal void SSL2CalcMACData(byte[] Buffer, int StartIndex, int Size, TSSL2SequenceNumberOwner Owner, ref byte[] MACBuffer)
	{
		SBHashFunction.TElHashFunction Hash = null;
		byte[] Result = null;
		byte[] SeqNum = null;
		try
		{
			Hash = new SBHashFunction.TElHashFunction(28930, (SBCryptoProv.TElCustomCryptoProvider)null);
			try
			{
				// For records that come from the server, the key is FSSL2ClientReadKey. Otherwise
				// it is FSSL2ClientWriteKey.
				if (Owner == SBSSLClient.TSSL2SequenceNumberOwner.snServer)
				{
					Hash.Update(FSSL2ClientReadKey, 0, (FSSL2ClientReadKey != null) ? (FSSL2ClientReadKey).Length : 0);
				}
				else
				{
					Hash.Update(FSSL2ClientWriteKey, 0, (FSSL2ClientWriteKey != null) ? (FSSL2ClientWriteKey).Length : 0);
				}
				Hash.Update(Buffer, StartIndex, Size);
				uint SeqNumLong;
				if (Owner == TSSL2SequenceNumberOwner.snServer)
				{
					// SwapInt32 reverses the byte order, so on a little-endian host
					// BitConverter.GetBytes yields the counter most significant byte first. For
					// example, counter 1 becomes 00 00 00 01.
					SeqNumLong = (uint)(SBUtils.__Global.SwapInt32((int)(FSSL2ServerSequenceNumber)));
				}
				else
				{
					SeqNumLong = (uint)(SBUtils.__Global.SwapInt32((int)(FSSL2ClientSequenceNumber)));
				}
				SeqNum = BitConverter.GetBytes(SeqNumLong);
				
				Hash.Update(SeqNum, 0, (SeqNum != null) ? (SeqNum).Length : 0);
				Result = Hash.Finish();
			}
			finally
			{
				// FreeAndNil works on an object reference, so the hash is passed through a
				// temporary and the cleared value is read back.
				object TmpHash = Hash;
				SBUtils.__Global.FreeAndNil(ref TmpHash);
				Hash = (SBHashFunction.TElHashFunction)TmpHash;
			}
			SBUtils.__Global.SBMove(Result, 0, MACBuffer, 0, (Result != null) ? (Result).Length : 0);
		}
		finally
		{
			SBUtils.__Global.ReleaseArray(ref Result);
			SBUtils.__Global.ReleaseArray(ref SeqNum);
		}
	}

	/// <summary>
	/// Considers only the server's first listed suite. It scans the seven table entries for one
	/// that is enabled in this client and whose First, Second and Third bytes match that suite. The
	/// matching entry's algorithm, export flag, hash size and index are copied into
	/// FSSL2CurrentCipherSuite.
	/// </summary>
	protected internal void SSL2ChooseCipherSuite()
	{
		int i = 0;
		int j = -1;
		// An empty or null server list marks the negotiation as failed, raises a fatal
		// handshake-failure error and closes the connection.
		if ((FSSL2ServerCipherSuites != null ? ((uint)((FSSL2ServerCipherSuites).Length)) : ((uint)(0))) < 1)
		{
			FNegotiationFailed = true;
			DoError((int)((uint)(SBSSLCommon.__Global.ConvertAlertDescriptionToErrorCode(SBSSLCommon.TSBAlertDescription.adHandshakeFailure))), true, false);
			DoCloseConnection(SBUtils.TSBCloseReason.crError);
			return;
		}
		for (i = 0; i <= 6; ++i)
		{
			if ((this)[__Global.SSL2Suites[i]] && (__Global.SSL2SuitesFirsts[i] == FSSL2ServerCipherSuites[0].First) && (__Global.SSL2SuitesSeconds[i] == FSSL2ServerCipherSuites[0].Second) && (__Global.SSL2SuitesThirds[i] == FSSL2ServerCipherSuites[0].Third))
			{
				j = i;
				break;
			}
		}
		// If no enabled entry matches, the method raises the same fatal error and closes, but
		// leaves FNegotiationFailed unchanged.
		if (j < 0)
		{
			DoError((int)((uint)(SBSSLCommon.__Global.ConvertAlertDescriptionToErrorCode(SBSSLCommon.TSBAlertDescription.adHandshakeFailure))), true, false);
			DoCloseConnection(SBUtils.TSBCloseReason.crError);
			return;
		}
		FSSL2CurrentCipherSuite.First = __Global.SSL2SuitesFirsts[j];
		FSSL2CurrentCipherSuite.Second = __Global.SSL2SuitesSeconds[j];
		FSSL2CurrentCipherSuite.Third = __Global.SSL2SuitesThirds[j];
		FSSL2CurrentCipherSuite.EncryptAlgorithm = __Global.SSL2SuitesEncryptions[j];
		FSSL2CurrentCipherSuite.Exportable = __Global.SSL2SuitesExportables[j];
		FSSL2CurrentCipherSuite.HashSize = ((byte)(__Global.SSL2SuitesHashSizes[j]));
		FSSL2CurrentCipherSuite.Index = __Global.SSL2Suites[j];
	}

	/// <summary>
	/// Decrypts the whole record in place. The plaintext layout is a HashSize-byte MAC, then the
	/// data, then FSSL2PaddingLength bytes of padding. Any failed check raises bad_record_mac,
	/// closes the connection and sets Buffer to null, which the caller tests for.
	/// </summary>
	protected internal void SSL2DecryptRecord(ref byte[] Buffer)
	{
		int OutSize = 0;
		uint BufferSize = 0;
		byte[] NewMAC = null;
		byte[] OutBuf = null;
		try
		{
			BufferSize = (Buffer != null) ? ((uint)((Buffer).Length)) : ((uint)(0));
			NewMAC = new byte[16];
			OutSize = (int)(BufferSize);
			OutBuf = new byte[OutSize];
			FInputCrypto.DecryptUpdate(Buffer, 0, (int)(BufferSize), ref OutBuf, 0, ref OutSize);
			SBUtils.__Global.SBMove(OutBuf, 0, Buffer, 0, OutSize);
			// Only a 16-byte MAC is accepted, because the comparison below always checks exactly
			// 16 bytes.
			if (FSSL2CurrentCipherSuite.HashSize != 16)
			{
				SSL2Error(SBSSLCommon.TSBAlertDescription.adBadRecordMac, false);
				DoCloseConnection(SBUtils.TSBCloseReason.crError);
				Buffer = null;
				return;
			}
			// Rejects a record too short to hold the MAC and the padding. For example, with 8
			// bytes of padding, any record under 24 bytes fails here.
			if (OutSize < FSSL2CurrentCipherSuite.HashSize + FSSL2PaddingLength)
			{
				SSL2Error(SBSSLCommon.TSBAlertDescription.adBadRecordMac, false);
				DoCloseConnection(SBUtils.TSBCloseReason.crError);
				Buffer = null;
				return;
			}
			// The MAC covers everything after the MAC field, padding included, and uses the server
			// sequence number. For a 40-byte record that is bytes 16 to 39.
			SSL2CalcMACData(Buffer, FSSL2CurrentCipherSuite.HashSize, (int)(BufferSize - FSSL2CurrentCipherSuite.HashSize), SBSSLClient.TSSL2SequenceNumberOwner.snServer, ref NewMAC);
			if (!(SBUtils.__Global.CompareMem(Buffer, 0, NewMAC, 0, 16)))
			{
				SSL2Error(SBSSLCommon.TSBAlertDescription.adBadRecordMac, false);
				DoCloseConnection(SBUtils.TSBCloseReason.crError);
				Buffer = null;
				return;
			}
			if (FSSL2State == TSSL2State.stEstablished)
			{
				// Passes only the data to DoData, skipping the MAC and the padding. For example, a
				// 40-byte record with 8 bytes of padding delivers offset 16, length 40 - 8 - 16 =
				// 16.
				DoData(Buffer, FSSL2CurrentCipherSuite.HashSize, (int)(BufferSize - FSSL2PaddingLength - FSSL2CurrentCipherSuite.HashSize));
			}
		}
		finally
		{
			SBUtils.__Global.ReleaseArray(ref NewMAC);
			SBUtils.__Global.ReleaseArray(ref OutBuf);
		}
	}

	/// <summary>
	/// Every SSL2 error is reported as fatal. Remote says which side raised it.
	/// </summary>
	protected internal void SSL2Error(SBSSLCommon.TSBAlertDescription Desc, bool Remote)
	{
		uint ErrorCode = (uint)(SBSSLCommon.__Global.ConvertAlertDescriptionToErrorCode(Desc));
		DoError((int)(ErrorCode), true, Remote);
	}

	/// <summary>
	/// Marks the session as closed before closing with crClose, which is a normal close rather than
	/// an error close.
	/// </summary>
	protected internal void SSL2Finalize()
	{
		FSessionClosed = true;
		DoCloseConnection(SBUtils.TSBCloseReason.crClose);
	}

	/// <summary>
	/// Derives each key by hashing the master key, a one-byte counter (0x30, 0x31 or 0x32), the
	/// challenge and the connection ID. It then builds the input and output cipher objects over
	/// these keys with a shared IV. An algorithm not handled by the switch leaves FInputCrypto and
	/// FOutputCrypto unchanged.
	/// </summary>
	protected internal void SSL2GenerateKeys()
	{
		SBHashFunction.TElHashFunction Hash = null;
		SBSymmetricCrypto.TElSymmetricCryptoFactory CryptoFactory = null;
		object Tmp = null;
		byte[] KM = null;
		byte[] Key = null;
		byte[] IV = null;
		try
		{
			// Block ciphers get an 8-byte all-zero IV. RC4 gets an empty IV.
			if (FSSL2CurrentCipherSuite.EncryptAlgorithm != SBSSLCommon.TSBEncryptAlgorithm.eaRC4)
			{
				SBUtils.__Global.SetLength(ref IV, 8);
				SBUtils.__Global.FillChar(IV, (IV != null) ? (IV).Length : 0, 0, 0);
			}
			else
			{
				// RC4 does not use IV.
				IV = new byte[0];
			}
			CryptoFactory = new SBSymmetricCrypto.TElSymmetricCryptoFactory();
			try
			{
				CryptoFactory.CryptoProviderManager = FCryptoProviderManager;
				switch (FSSL2CurrentCipherSuite.EncryptAlgorithm)
				{
					// For these three ciphers each key is a whole digest: counter 0x30 gives the
					// read key and counter 0x31 gives the write key.
					case SBSSLCommon.TSBEncryptAlgorithm.eaRC4:
					case SBSSLCommon.TSBEncryptAlgorithm.eaRC2:
					case SBSSLCommon.TSBEncryptAlgorithm.eaIDEA:
						Hash = new SBHashFunction.TElHashFunction(28930, (SBCryptoProv.TElCustomCryptoProvider)null);
						try
						{
							Hash.Update(FSSL2MasterKey, 0, (FSSL2MasterKey != null) ? (FSSL2MasterKey).Length : 0);
							Hash.Update(SBUtils.__Global.GetByteArrayFromByte((byte)(0x30)), 0, 1);
							Hash.Update(FSSL2Challenge, 0, (FSSL2Challenge != null) ? (FSSL2Challenge).Length : 0);
							Hash.Update(FSSL2ConnectionID, 0, (FSSL2ConnectionID != null) ? (FSSL2ConnectionID).Length : 0);
							KM = Hash.Finish();
						}
						finally
						{
							Tmp = Hash;
							SBUtils.__Global.FreeAndNil(ref Tmp);
							Hash = (SBHashFunction.TElHashFunction)Tmp;
						}
						SBUtils.__Global.SetLength(ref FSSL2ClientReadKey, (KM != null) ? (KM).Length : 0);
						SBUtils.__Global.SBMove(KM, 0, FSSL2ClientReadKey, 0, (KM != null) ? (KM).Length : 0);
						Hash = new SBHashFunction.TElHashFunction(28930, (SBCryptoProv.TElCustomCryptoProvider)null);
						try
						{
							Hash.Update(FSSL2MasterKey, 0, (FSSL2MasterKey != null) ? (FSSL2MasterKey).Length : 0);
							Hash.Update(SBUtils.__Global.GetByteArrayFromByte((byte)(0x31)), 0, 1);
							Hash.Update(FSSL2Challenge, 0, (FSSL2Challenge != null) ? (FSSL2Challenge).Length : 0);
							Hash.Update(FSSL2ConnectionID, 0, (FSSL2ConnectionID != null) ? (FSSL2ConnectionID).Length : 0);
							KM = Hash.Finish();
						}
						finally
						{
							Tmp = Hash;
							SBUtils.__Global.FreeAndNil(ref Tmp);
							Hash = (SBHashFunction.TElHashFunction)Tmp;
						}
						SBUtils.__Global.SetLength(ref FSSL2ClientWriteKey, (KM != null) ? (KM).Length : 0);
						SBUtils.__Global.SBMove(KM, 0, FSSL2ClientWriteKey, 0, (KM != null) ? (KM).Length : 0);
						FOutputKeyMaterial = new SBSymmetricCrypto.TElSymmetricKeyMaterial(FCryptoProviderManager, (SBCryptoProv.TElCustomCryptoProvider)null);
						FOutputKeyMaterial.Key = FSSL2ClientWriteKey;
						FOutputKeyMaterial.IV = IV;
						FInputKeyMaterial = new SBSymmetricCrypto.TElSymmetricKeyMaterial(FCryptoProviderManager, (SBCryptoProv.TElCustomCryptoProvider)null);
						FInputKeyMaterial.Key = FSSL2ClientReadKey;
						FInputKeyMaterial.IV = IV;
						SBSSLCommon.TSBEncryptAlgorithm tmpSBEncryptAlgorithm2;
						tmpSBEncryptAlgorithm2 = FSSL2CurrentCipherSuite.EncryptAlgorithm;
						if (tmpSBEncryptAlgorithm2 == SBSSLCommon.TSBEncryptAlgorithm.eaRC4)
						{
							FOutputCrypto = CryptoFactory.CreateInstance(28673, SBSymmetricCrypto.TSBSymmetricCryptoMode.cmDefault);
							FOutputCrypto.KeyMaterial = FOutputKeyMaterial;
							
							FInputCrypto = CryptoFactory.CreateInstance(28673, SBSymmetricCrypto.TSBSymmetricCryptoMode.cmDefault);
							FInputCrypto.KeyMaterial = FInputKeyMaterial;
						}
						else if (tmpSBEncryptAlgorithm2 == SBSSLCommon.TSBEncryptAlgorithm.eaRC2)
						{
							FOutputCrypto = CryptoFactory.CreateInstance(28676, SBSymmetricCrypto.TSBSymmetricCryptoMode.cmCBC);
							FOutputCrypto.KeyMaterial = FOutputKeyMaterial;
							
							FInputCrypto = CryptoFactory.CreateInstance(28676, SBSymmetricCrypto.TSBSymmetricCryptoMode.cmCBC);
							FInputCrypto.KeyMaterial = FInputKeyMaterial;
						}
						else if (tmpSBEncryptAlgorithm2 == SBSSLCommon.TSBEncryptAlgorithm.eaIDEA)
						{
							FOutputCrypto = CryptoFactory.CreateInstance(28692, SBSymmetricCrypto.TSBSymmetricCryptoMode.cmCBC);
							FOutputCrypto.KeyMaterial = FOutputKeyMaterial;
							
							FInputCrypto = CryptoFactory.CreateInstance(28692, SBSymmetricCrypto.TSBSymmetricCryptoMode.cmCBC);
							FInputCrypto.KeyMaterial = FInputKeyMaterial;
						}
						break;
					// A single digest with counter 0x30 supplies both 8-byte keys: bytes 0 to 7
					// form the read key and bytes 8 to 15 the write key. The digest must therefore
					// be at least 16 bytes long.
					case SBSSLCommon.TSBEncryptAlgorithm.eaDES:
						SBUtils.__Global.SetLength(ref FSSL2ClientReadKey, 8);
						SBUtils.__Global.SetLength(ref FSSL2ClientWriteKey, 8);
						Hash = new SBHashFunction.TElHashFunction(28930, (SBCryptoProv.TElCustomCryptoProvider)null);
						try
						{
							Hash.Update(FSSL2MasterKey, 0, (FSSL2MasterKey != null) ? (FSSL2MasterKey).Length : 0);
							Hash.Update(SBUtils.__Global.GetByteArrayFromByte((byte)(0x30)), 0, 1);
							Hash.Update(FSSL2Challenge, 0, (FSSL2Challenge != null) ? (FSSL2Challenge).Length : 0);
							Hash.Update(FSSL2ConnectionID, 0, (FSSL2ConnectionID != null) ? (FSSL2ConnectionID).Length : 0);
							KM = Hash.Finish();
						}
						finally
						{
							Tmp = Hash;
							SBUtils.__Global.FreeAndNil(ref Tmp);
							Hash = (SBHashFunction.TElHashFunction)Tmp;
						}
						SBUtils.__Global.SBMove(KM, 0, FSSL2ClientReadKey, 0, 8);
						SBUtils.__Global.SBMove(KM, 8, FSSL2ClientWriteKey, 0, 8);
						FOutputKeyMaterial = new SBSymmetricCrypto.TElSymmetricKeyMaterial(FCryptoProviderManager, (SBCryptoProv.TElCustomCryptoProvider)null);
						FOutputKeyMaterial.Key = FSSL2ClientWriteKey;
						FOutputKeyMaterial.IV = IV;
						FInputKeyMaterial = new SBSymmetricCrypto.TElSymmetricKeyMaterial(FCryptoProviderManager, (SBCryptoProv.TElCustomCryptoProvider)null);
						FInputKeyMaterial.Key = FSSL2ClientReadKey;
						FInputKeyMaterial.IV = IV;
						
						FOutputCrypto = CryptoFactory.CreateInstance(28674, SBSymmetricCrypto.TSBSymmetricCryptoMode.cmCBC);
						FOutputCrypto.KeyMaterial = FOutputKeyMaterial;
						
						FInputCrypto = CryptoFactory.CreateInstance(28674, SBSymmetricCrypto.TSBSymmetricCryptoMode.cmCBC);
						FInputCrypto.KeyMaterial = FInputKeyMaterial;
						break;
					// Builds two 24-byte keys from three digests. Digest 0x30 fills read-key bytes
					// 0 to 15. Digest 0x31 fills read-key bytes 16 to 23 from its first 8 bytes
					// and write-key bytes 0 to 7 from its next 8. Digest 0x32 fills write-key
					// bytes 8 to 23.
					case SBSSLCommon.TSBEncryptAlgorithm.ea3DES:
						SBUtils.__Global.SetLength(ref FSSL2ClientReadKey, 24);
						SBUtils.__Global.SetLength(ref FSSL2ClientWriteKey, 24);
						Hash = new SBHashFunction.TElHashFunction(28930, (SBCryptoProv.TElCustomCryptoProvider)null);
						try
						{
							Hash.Update(FSSL2MasterKey, 0, (FSSL2MasterKey != null) ? (FSSL2MasterKey).Length : 0);
							Hash.Update(SBUtils.__Global.GetByteArrayFromByte((byte)(0x30)), 0, 1);
							Hash.Update(FSSL2Challenge, 0, (FSSL2Challenge != null) ? (FSSL2Challenge).Length : 0);
							Hash.Update(FSSL2ConnectionID, 0, (FSSL2ConnectionID != null) ? (FSSL2ConnectionID).Length : 0);
							KM = Hash.Finish();
						}
						finally
						{
							Tmp = Hash;
							SBUtils.__Global.FreeAndNil(ref Tmp);
							Hash = (SBHashFunction.TElHashFunction)Tmp;
						}
						SBUtils.__Global.SBMove(KM, 0, FSSL2ClientReadKey, 0, 16);
						Hash = new SBHashFunction.TElHashFunction(28930, (SBCryptoProv.TElCustomCryptoProvider)null);
						try
						{
							Hash.Update(FSSL2MasterKey, 0, (FSSL2MasterKey != null) ? (FSSL2MasterKey).Length : 0);
							Hash.Update(SBUtils.__Global.GetByteArrayFromByte((byte)(0x31)), 0, 1);
							Hash.Update(FSSL2Challenge, 0, (FSSL2Challenge != null) ? (FSSL2Challenge).Length : 0);
							Hash.Update(FSSL2ConnectionID, 0, (FSSL2ConnectionID != null) ? (FSSL2ConnectionID).Length : 0);
							KM = Hash.Finish();
						}
						finally
						{
							Tmp = Hash;
							SBUtils.__Global.FreeAndNil(ref Tmp);
							Hash = (SBHashFunction.TElHashFunction)Tmp;
						}
						SBUtils.__Global.SBMove(KM, 0, FSSL2ClientReadKey, 16, 8);
						SBUtils.__Global.SBMove(KM, 8, FSSL2ClientWriteKey, 0, 8);
						Hash = new SBHashFunction.TElHashFunction(28930, (SBCryptoProv.TElCustomCryptoProvider)null);
						try
						{
							Hash.Update(FSSL2MasterKey, 0, (FSSL2MasterKey != null) ? (FSSL2MasterKey).Length : 0);
							Hash.Update(SBUtils.__Global.GetByteArrayFromByte((byte)(0x32)), 0, 1);
							Hash.Update(FSSL2Challenge, 0, (FSSL2Challenge != null) ? (FSSL2Challenge).Length : 0);
							Hash.Update(FSSL2ConnectionID, 0, (FSSL2ConnectionID != null) ? (FSSL2ConnectionID).Length : 0);
							KM = Hash.Finish();
						}
						finally
						{
							Tmp = Hash;
							SBUtils.__Global.FreeAndNil(ref Tmp);
							Hash = (SBHashFunction.TElHashFunction)Tmp;
						}
						SBUtils.__Global.SBMove(KM, 0, FSSL2ClientWriteKey, 8, 16);
						FOutputKeyMaterial = new SBSymmetricCrypto.TElSymmetricKeyMaterial(FCryptoProviderManager, (SBCryptoProv.TElCustomCryptoProvider)null);
						FOutputKeyMaterial.Key = FSSL2ClientWriteKey;
						FOutputKeyMaterial.IV = IV;
						FInputKeyMaterial = new SBSymmetricCrypto.TElSymmetricKeyMaterial(FCryptoProviderManager, (SBCryptoProv.TElCustomCryptoProvider)null);
						FInputKeyMaterial.Key = FSSL2ClientReadKey;
						FInputKeyMaterial.IV = IV;
						// TripleDES IV length is 8
						
						FOutputCrypto = CryptoFactory.CreateInstance(28675, SBSymmetricCrypto.TSBSymmetricCryptoMode.cmCBC);
						FOutputCrypto.KeyMaterial = FOutputKeyMaterial;
						
						FInputCrypto = CryptoFactory.CreateInstance(28675, SBSymmetricCrypto.TSBSymmetricCryptoMode.cmCBC);
						FInputCrypto.KeyMaterial = FInputKeyMaterial;
						break;
				}
			}
			finally
			{
				Tmp = CryptoFactory;
				SBUtils.__Global.FreeAndNil(ref Tmp);
				CryptoFactory = (SBSymmetricCrypto.TElSymmetricCryptoFactory)Tmp;
			}
			// Cipher padding is turned off because SSL2 records carry their own padding, of length
			// FSSL2PaddingLength, which the record code strips.
			if (FOutputCrypto != null)
			{
				FOutputCrypto.InitializeEncryption();
				FOutputCrypto.Padding = SBSymmetricCrypto.TSBSymmetricCipherPadding.cpNone;
			}
			if (FInputCrypto != null)
			{
				FInputCrypto.InitializeDecryption();
				FInputCrypto.Padding = SBSymmetricCrypto.TSBSymmetricCipherPadding.cpNone;
			}
			// Restarts both counters after new keys are set: the server counter at 0 and the
			// client counter at 1.
			FSSL2ServerSequenceNumber = 0;
			FSSL2ClientSequenceNumber = 1;
		}
		finally
		{
			SBUtils.__Global.ReleaseArray(ref KM);
			SBUtils.__Global.ReleaseArray(ref Key);
			SBUtils.__Global.ReleaseArray(ref IV);
		}
	}

	/// <summary>
	/// Counts the enabled suites to size the array. It then keeps only those the crypto provider
	/// supports, sorts them with TCipherSuiteSortFuncClass, copies their three identifier bytes in
	/// sorted order, and finally shrinks the array to the number kept.
	/// </summary>
	protected internal void SSL2GetCipherSuites()
	{
		int i = 0;
		int Count = 0;
		SBLists.ArrayList Cyphers = null;
		TElCipherSuiteSortHelper tmpCipher = null;
		object Tmp = null;
		for (i = 0; i <= 6; ++i)
		{
			if ((this)[__Global.SSL2Suites[i]])
			{
				Count++;
			}
		}
		FSSL2ClientCipherSuites = new TSSL2CipherSuite[Count];
		try
		{
			if (Count > 0)
			{
				Cyphers = new SBLists.ArrayList();
				for (i = 0; i <= 6; ++i)
				{
					// The provider check can drop suites, which is why the array is trimmed
					// afterwards. For example, four suites may be enabled but only three kept.
					if ((this)[__Global.SSL2Suites[i]] && IsCipherSuiteSupportedByCryptoProvider(__Global.SSL2SuitesEncryptions[i], SBSSLCommon.TSBDigestAlgorithm.daMD5, SBSSLCommon.TSBKeyExchangeAlgorithm.kaNULL, SBSSLCommon.TSBSignatureAlgorithm.saRSA))
					{
						// FPrivateIndex holds the table position i, so after sorting the loop
						// below can still find each suite's bytes.
						tmpCipher = new TElCipherSuiteSortHelper(__Global.SSL2Suites[i], i, this);
						Cyphers.Add(tmpCipher);
					}
				}
				Cyphers.Sort(new TCipherSuiteSortFuncClass());
				for (i = 0; i <= (Cyphers.Count - 1); ++i)
				{
					FSSL2ClientCipherSuites[i].First = __Global.SSL2SuitesFirsts[(Cyphers[i] as TElCipherSuiteSortHelper).FPrivateIndex];
					FSSL2ClientCipherSuites[i].Second = __Global.SSL2SuitesSeconds[(Cyphers[i] as TElCipherSuiteSortHelper).FPrivateIndex];
					FSSL2ClientCipherSuites[i].Third = __Global.SSL2SuitesThirds[(Cyphers[i] as TElCipherSuiteSortHelper).FPrivateIndex];
				}
				Tmp = FSSL2ClientCipherSuites;
				// SetLength works on an object reference, so the array is resized through a
				// temporary.
				SBUtils.__Global.SetLength(ref Tmp, Cyphers.Count);
				FSSL2ClientCipherSuites = (TSSL2CipherSuite[])Tmp;
			}
		}
		finally
		{
			Tmp = Cyphers;
			SBUtils.__Global.FreeAndNil(ref Tmp);
			Cyphers = (SBLists.ArrayList)Tmp;
		}
	}

	/// <summary>
	/// Resets the session to SSL 2.0 with no handshake state for SSL2, SSL3 or TLS1 and both
	/// sequence counters at 0. It rebuilds the client suite list, and the receiver starts out
	/// waiting for a record header with 2 bytes needed.
	/// </summary>
	protected internal void SSL2Initialize()
	{
		SBSSLConstants.TSSLVersion NewVersion = new SBSSLConstants.TSSLVersion();
		NewVersion.Major = 2;
		NewVersion.Minor = 0;
		FSSLVersion = NewVersion;
		FSSL2ClientSequenceNumber = 0;
		FSSL2ReceiveState = SBSSLCommon.TSBReceiveState.rsRecordHeaderWanted;
		FSSL2ServerSequenceNumber = 0;
		FSSL2State = TSSL2State.stAlone;
		FSSL3State = TSSL3State.st3Alone;
		FTLS1State = TSSL3State.st3Alone;
		SSL2GetCipherSuites();
		FByteBufferIndex = 0;
		FByteBufferNeeded = 2;
		FVersion = 1;
		FKeyAvailable = false;
	}

	protected internal void SSL2Negotiate()
	{
		// If either bit in mask 6 of FVersions is set, the method builds the SSL3 and TLS1 suite
		// lists and sends an SSL23 hello. Otherwise it sends a plain SSL2 hello.
		if ((FVersions & 6) != 0)
		{
			SSL3GetCipherSuites();
			TLS1GetCipherSuites();
			SSL23SendClientHello();
		}
		else
		{
			SSL2SendClientHello();
		}
	}

	/// <summary>
	/// Takes the first Size bytes of Buffer as one record. During the handshake they go straight to
	/// SSL2ParseRecord. In any other state they are decrypted and checked, the MAC and padding are
	/// stripped, and the rest is parsed.
	/// </summary>
	protected internal void SSL2ParseOnRecordLayer(byte[] Buffer, int Size)
	{
		byte[] Dummy = null;
		try
		{
			// The counter is bumped for every incoming record, handshake records included, and
			// before the MAC check, so the MAC is checked against the bumped value.
			FSSL2ServerSequenceNumber++;
			if (FSSL2State == TSSL2State.stHandshake)
			{
				SSL2ParseRecord(SBStrUtils.__Global.Copy(Buffer, 0, Size));
			}
			else
			{
				Dummy = SBStrUtils.__Global.Copy(Buffer, 0, Size);
				SSL2DecryptRecord(ref Dummy);
				// A null result means decryption or the MAC check failed and the connection has
				// already been closed.
				if (Dummy == null)
				{
					return;
				}
				// Moves the data down over the MAC and cuts off the padding. For example, with
				// Size 40, a 16-byte MAC and 8 bytes of padding, TmpSize is 16 and bytes 16 to 31
				// become the record.
				int TmpSize = Size - FSSL2CurrentCipherSuite.HashSize - FSSL2PaddingLength;
				SBUtils.__Global.SBMove(Dummy, FSSL2CurrentCipherSuite.HashSize, Dummy, 0, TmpSize);
				SBUtils.__Global.SetLength(ref Dummy, TmpSize);
				SSL2ParseRecord(Dummy);
			}
		}
		finally
		{
			SBUtils.__Global.ReleaseArray(ref Dummy);
		}
	}

}  // TElSSLClient

} // namespace SBSSLClient
