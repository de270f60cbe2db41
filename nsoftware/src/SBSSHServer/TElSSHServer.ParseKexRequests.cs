/*
 * Handles the server side of incoming SSH key exchange messages: Curve25519 and Curve448 init
 * messages, and the two forms of the Diffie-Hellman group exchange request. For the curve
 * messages, the host key is looked up in KeyStorage by PublicKeyAlgorithm and the client's public
 * value is read and length-checked. SSH2KexC*Generate and SSH2KexC*Power then fill the curve
 * parameters. From these an exchange hash is built, which drives SSH2GenerateKeys, the signature
 * and the reply. The group-exchange parsers only store requested values in dhNMi, dhN, dhNMa and
 * FOldGexUsed before calling SSH2ProcessKexDHGexRequest. On failure, each method reports through
 * DoError and closes via CloseByError unless DefaultExceptionHandler asks for a rethrow.
 */
using System;

namespace SBSSHServer
{
	public partial class TElSSHServer : SBSSHCommon.TElSSHClass
	{
		/// <summary>
		/// Order matters here: host key lookup, client value check, SSH2KexC25519Generate, then
		/// SSH2KexC25519Power(remKey). After that, FC25519Params.PublicKey and K hold values before
		/// they are hashed. Each failing step returns after closing the connection, and no reply is
		/// sent.
		/// </summary>
		protected internal void SSH2ParseKexC25519Init(byte[] Buffer, int Size)
		{
			byte[] key = null;
			byte[] pubKey = null, remKey = null, verHash = null;
			byte[] sig = null;
			byte[] tmp = null;
			SBHashFunction.TElHashFunction hash = null;
			byte[] hashResult;
			SBTypes.TMessageDigest256 exchangeHash = new SBTypes.TMessageDigest256();
			byte[] signBlob = null;
			SBSSHKeyStorage.TElSSHKey fKey;
			int index;
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != 0)
			{
				DoDebug("Executing SSH2ParseKexC25519Init", 2);
				SBDumper.__Global.Dumper.WriteString("TElSSHServer.SSH2ParseKexC25519Init()");
			}
			
			// Without a key storage no host key can be found, so the exchange ends before any
			// parsing.
			if (KeyStorage == null)
			{
				DoError(103);
				CloseByError(3, "Key exchange failed");
				return;
			}
			try
			{
				// Any exception from the lookup or the KeyStorage indexer lands in the catch
				// below. index is kept because SSH2CalculateSignature later signs with the key at
				// that same index.
				index = FindKeyByAlgorithm(PublicKeyAlgorithm);
				fKey = KeyStorage[index];
			}
			catch (System.Exception E)
			{
				// DefaultExceptionHandler decides whether the exception propagates to the caller.
				// When it returns false, the error is reported and the connection is closed
				// instead.
				if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
					throw;
				DoError(103);
				CloseByError(3, "Key exchange failed");
				return;
			}
			// The finally at the end of this block releases the byte arrays on every path,
			// including the early returns from the inner catch blocks.
			try
			{
				try
				{
					// The client's value is read starting at offset 1, past the first byte of the
					// packet. It must be exactly 32 bytes. For example, a 31-byte value gives
					// length 31 and a null result gives 0. Either way the thrown error is caught
					// just below and reported as an invalid packet.
					remKey = SBSSHUtils.__Global.ReadBuffer(Buffer, 1, Size);
					if ((remKey != null ? remKey.Length : 0) != 32)
					{
						throw new SBSSHCommon.EElSSHError("Unsupported key type");
					}
				}
				catch (System.Exception E_1)
				{
					if (SBBaseClasses.__Global.DefaultExceptionHandler(E_1))
						throw;
					DoError(6);
					CloseByError(2, "Invalid packet");
					return;
				}
				// key is the host key blob. It enters the exchange hash after the two KEXINIT
				// payloads.
				key = GetKeyBlob(fKey);
				try
				{
					// A failure reading the host key blob is also reported as an invalid packet.
					pubKey = SBSSHUtils.__Global.ReadBuffer(key, 0, (key != null ? key.Length : 0));
				}
				catch (System.Exception E_2)
				{
					if (SBBaseClasses.__Global.DefaultExceptionHandler(E_2))
						throw;
					DoError(6);
					CloseByError(2, "Invalid packet");
					return;
				}
				SSH2KexC25519Generate();
				SSH2KexC25519Power(remKey);
				try
				{
					// The finished hash is converted into a 256-bit digest, which sets the 32-byte
					// size used for SessionID and tmp below.
					hash = new SBHashFunction.TElHashFunction(28932, (SBCryptoProv.TElCPParameters) null, FCryptoProviderManager, (SBCryptoProv.TElCustomCryptoProvider) null);
					try
					{
						// Hash input order: client version, server version, client KEXINIT, server
						// KEXINIT, host key blob, client value, server value, and finally K. Each
						// of the first seven is a 4-byte length from GetBytes32 followed by its
						// bytes, and a null field gets length 0. Changing the order or encoding
						// yields a hash the client will not reproduce.
						verHash = SBUtils.__Global.GetBytes32((System.Array) FHandshakeParams.ClientVersionString != null ? (uint) ((System.Array) FHandshakeParams.ClientVersionString).Length : 0);
						hash.Update(verHash, 0, 4);
						hash.Update(FHandshakeParams.ClientVersionString, 0, (System.Array) FHandshakeParams.ClientVersionString != null ? ((System.Array) FHandshakeParams.ClientVersionString).Length : 0);
						// verHash is reused for every length prefix, so it is released before each
						// reassignment.
						SBUtils.__Global.ReleaseArray(ref(verHash));
						verHash = SBUtils.__Global.GetBytes32((System.Array) FHandshakeParams.ServerVersionString != null ? (uint) ((System.Array) FHandshakeParams.ServerVersionString).Length : 0);
						hash.Update(verHash, 0, 4);
						hash.Update(FHandshakeParams.ServerVersionString, 0, (System.Array) FHandshakeParams.ServerVersionString != null ? ((System.Array) FHandshakeParams.ServerVersionString).Length : 0);
						SBUtils.__Global.ReleaseArray(ref(verHash));
						verHash = SBUtils.__Global.GetBytes32((System.Array) FHandshakeParams.ClientKexInit != null ? (uint) ((System.Array) FHandshakeParams.ClientKexInit).Length : 0);
						hash.Update(verHash, 0, 4);
						hash.Update(FHandshakeParams.ClientKexInit, 0, (System.Array) FHandshakeParams.ClientKexInit != null ? ((System.Array) FHandshakeParams.ClientKexInit).Length : 0);
						SBUtils.__Global.ReleaseArray(ref(verHash));
						verHash = SBUtils.__Global.GetBytes32((System.Array) FHandshakeParams.ServerKexInit != null ? (uint) ((System.Array) FHandshakeParams.ServerKexInit).Length : 0);
						hash.Update(verHash, 0, 4);
						hash.Update(FHandshakeParams.ServerKexInit, 0, (System.Array) FHandshakeParams.ServerKexInit != null ? ((System.Array) FHandshakeParams.ServerKexInit).Length : 0);
						SBUtils.__Global.ReleaseArray(ref(verHash));
						verHash = SBUtils.__Global.GetBytes32((System.Array) key != null ? (uint) ((System.Array) key).Length : 0);
						hash.Update(verHash, 0, 4);
						hash.Update(key, 0, (System.Array) key != null ? ((System.Array) key).Length : 0);
						SBUtils.__Global.ReleaseArray(ref(verHash));
						verHash = SBUtils.__Global.GetBytes32((System.Array) remKey != null ? (uint) ((System.Array) remKey).Length : 0);
						hash.Update(verHash, 0, 4);
						hash.Update(remKey, 0, (System.Array) remKey != null ? ((System.Array) remKey).Length : 0);
						SBUtils.__Global.ReleaseArray(ref(verHash));
						verHash = SBUtils.__Global.GetBytes32((System.Array) FC25519Params.PublicKey != null ? (uint) ((System.Array) FC25519Params.PublicKey).Length : 0);
						hash.Update(verHash, 0, 4);
						hash.Update(FC25519Params.PublicKey, 0, (System.Array) FC25519Params.PublicKey != null ? ((System.Array) FC25519Params.PublicKey).Length : 0);
						SBUtils.__Global.ReleaseArray(ref(verHash));
						// K is encoded with WriteSSH2MPInt rather than a plain length prefix. This
						// encoding stays in verHash after the block and is what SSH2GenerateKeys
						// receives.
						verHash = SBSSHUtils.__Global.WriteSSH2MPInt(FC25519Params.K, (System.Array) FC25519Params.K != null ? ((System.Array) FC25519Params.K).Length : 0);
						hash.Update(verHash, 0, (System.Array) verHash != null ? ((System.Array) verHash).Length : 0);
						hashResult = hash.Finish();
						SBUtils.__Global.ByteArrayToDigest256(hashResult, 0, ref(exchangeHash));
					}
					finally
					{
						// FreeAndNil takes an object by ref, and a ref argument must match the
						// parameter type exactly. So the hash goes through an object local, and
						// the nulled result is copied back.
						object hashObj = hash;
						SBUtils.__Global.FreeAndNil(ref(hashObj));
						hash = (SBHashFunction.TElHashFunction) hashObj;
					}
				}
				catch (System.Exception E_3)
				{
					if (SBBaseClasses.__Global.DefaultExceptionHandler(E_3))
						throw;
					DoError(103);
					CloseByError(3, "Key exchange failed");
					return;
				}
				// SessionID is resized and overwritten only when FSSH2State is not 1. In state 1
				// the existing session ID is kept, while tmp still receives this exchange's hash.
				if ((int) FSSH2State != 1)
				{
					SBUtils.__Global.SetLength(ref(FSSH2Params.SessionID), 32);
				}
				SBUtils.__Global.SetLength(ref(tmp), 32);
				if ((int) FSSH2State != 1)
					SBUtils.__Global.SBMove(SBUtils.__Global.DigestToByteArray256(exchangeHash), 0, FSSH2Params.SessionID, 0, 32);
				// tmp is the copy of the exchange hash that gets signed with the host key at
				// index.
				SBUtils.__Global.SBMove(SBUtils.__Global.DigestToByteArray256(exchangeHash), 0, tmp, 0, 32);
				// verHash here is the mpint encoding of K from the hash step.
				SSH2GenerateKeys(verHash, SBUtils.__Global.DigestToByteArray256(exchangeHash), 32);
				sig = SSH2CalculateSignature(tmp, index);
				SSH2SendKexC25519Reply(GetKeyBlob(fKey), sig, 31);
			}
			finally
			{
				// This runs after the reply is sent or after any early return inside the try. Some
				// of these arrays may still be null at that point.
				SBUtils.__Global.ReleaseArray(ref(key));
				SBUtils.__Global.ReleaseArray(ref(remKey));
				SBUtils.__Global.ReleaseArray(ref(verHash));
				SBUtils.__Global.ReleaseArray(ref(pubKey));
				SBUtils.__Global.ReleaseArray(ref(sig));
				SBUtils.__Global.ReleaseArray(ref(tmp));
				SBUtils.__Global.ReleaseArray(ref(signBlob));
			}
		}
		
		/// <summary>
		/// Same flow as the Curve25519 handler with Curve448 sizes. The client value must be 56
		/// bytes, and FC448Params supplies the server value and K. The exchange hash, SessionID and
		/// the signed copy are 64 bytes.
		/// </summary>
		protected internal void SSH2ParseKexC448Init(byte[] Buffer, int Size)
		{
			byte[] key = null;
			byte[] pubKey = null, remKey = null, verHash = null;
			byte[] sig = null;
			byte[] tmp = null;
			SBHashFunction.TElHashFunction hash = null;
			byte[] hashResult;
			SBTypes.TMessageDigest512 exchangeHash = new SBTypes.TMessageDigest512();
			byte[] signBlob = null;
			SBSSHKeyStorage.TElSSHKey fKey;
			int index;
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != 0)
			{
				DoDebug("Executing SSH2ParseKexC448Init", 2);
				SBDumper.__Global.Dumper.WriteString("TElSSHServer.SSH2ParseKexC448Init()");
			}
			
			if (KeyStorage == null)
			{
				DoError(103);
				CloseByError(3, "Key exchange failed");
				return;
			}
			try
			{
				index = FindKeyByAlgorithm(PublicKeyAlgorithm);
				fKey = KeyStorage[index];
			}
			catch (System.Exception E)
			{
				if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
					throw;
				DoError(103);
				CloseByError(3, "Key exchange failed");
				return;
			}
			try
			{
				try
				{
					remKey = SBSSHUtils.__Global.ReadBuffer(Buffer, 1, Size);
					// For example, a 32-byte Curve25519 value sent here fails this check and is
					// reported as an invalid packet.
					if ((remKey != null ? remKey.Length : 0) != 56)
					{
						throw new SBSSHCommon.EElSSHError("Unsupported key type");
					}
				}
				catch (System.Exception E_1)
				{
					if (SBBaseClasses.__Global.DefaultExceptionHandler(E_1))
						throw;
					DoError(6);
					CloseByError(2, "Invalid packet");
					return;
				}
				key = GetKeyBlob(fKey);
				try
				{
					pubKey = SBSSHUtils.__Global.ReadBuffer(key, 0, (key != null ? key.Length : 0));
				}
				catch (System.Exception E_2)
				{
					if (SBBaseClasses.__Global.DefaultExceptionHandler(E_2))
						throw;
					DoError(6);
					CloseByError(2, "Invalid packet");
					return;
				}
				SSH2KexC448Generate();
				SSH2KexC448Power(remKey);
				try
				{
					// A different algorithm number is used than in the Curve25519 path. The result
					// is converted into a 512-bit digest, giving the 64-byte sizes below.
					hash = new SBHashFunction.TElHashFunction(28934, (SBCryptoProv.TElCPParameters) null, FCryptoProviderManager, (SBCryptoProv.TElCustomCryptoProvider) null);
					try
					{
						verHash = SBUtils.__Global.GetBytes32((System.Array) FHandshakeParams.ClientVersionString != null ? (uint) ((System.Array) FHandshakeParams.ClientVersionString).Length : 0);
						hash.Update(verHash, 0, 4);
						hash.Update(FHandshakeParams.ClientVersionString, 0, (System.Array) FHandshakeParams.ClientVersionString != null ? ((System.Array) FHandshakeParams.ClientVersionString).Length : 0);
						SBUtils.__Global.ReleaseArray(ref(verHash));
						verHash = SBUtils.__Global.GetBytes32((System.Array) FHandshakeParams.ServerVersionString != null ? (uint) ((System.Array) FHandshakeParams.ServerVersionString).Length : 0);
						hash.Update(verHash, 0, 4);
						hash.Update(FHandshakeParams.ServerVersionString, 0, (System.Array) FHandshakeParams.ServerVersionString != null ? ((System.Array) FHandshakeParams.ServerVersionString).Length : 0);
						SBUtils.__Global.ReleaseArray(ref(verHash));
						verHash = SBUtils.__Global.GetBytes32((System.Array) FHandshakeParams.ClientKexInit != null ? (uint) ((System.Array) FHandshakeParams.ClientKexInit).Length : 0);
						hash.Update(verHash, 0, 4);
						hash.Update(FHandshakeParams.ClientKexInit, 0, (System.Array) FHandshakeParams.ClientKexInit != null ? ((System.Array) FHandshakeParams.ClientKexInit).Length : 0);
						SBUtils.__Global.ReleaseArray(ref(verHash));
						verHash = SBUtils.__Global.GetBytes32((System.Array) FHandshakeParams.ServerKexInit != null ? (uint) ((System.Array) FHandshakeParams.ServerKexInit).Length : 0);
						hash.Update(verHash, 0, 4);
						hash.Update(FHandshakeParams.ServerKexInit, 0, (System.Array) FHandshakeParams.ServerKexInit != null ? ((System.Array) FHandshakeParams.ServerKexInit).Length : 0);
						SBUtils.__Global.ReleaseArray(ref(verHash));
						verHash = SBUtils.__Global.GetBytes32((System.Array) key != null ? (uint) ((System.Array) key).Length : 0);
						hash.Update(verHash, 0, 4);
						hash.Update(key, 0, (System.Array) key != null ? ((System.Array) key).Length : 0);
						SBUtils.__Global.ReleaseArray(ref(verHash));
						verHash = SBUtils.__Global.GetBytes32((System.Array) remKey != null ? (uint) ((System.Array) remKey).Length : 0);
						hash.Update(verHash, 0, 4);
						hash.Update(remKey, 0, (System.Array) remKey != null ? ((System.Array) remKey).Length : 0);
						SBUtils.__Global.ReleaseArray(ref(verHash));
						verHash = SBUtils.__Global.GetBytes32((System.Array) FC448Params.PublicKey != null ? (uint) ((System.Array) FC448Params.PublicKey).Length : 0);
						hash.Update(verHash, 0, 4);
						hash.Update(FC448Params.PublicKey, 0, (System.Array) FC448Params.PublicKey != null ? ((System.Array) FC448Params.PublicKey).Length : 0);
						SBUtils.__Global.ReleaseArray(ref(verHash));
						// As in the Curve25519 path, the mpint encoding of K stays in verHash and
						// is later passed to SSH2GenerateKeys.
						verHash = SBSSHUtils.__Global.WriteSSH2MPInt(FC448Params.K, (System.Array) FC448Params.K != null ? ((System.Array) FC448Params.K).Length : 0);
						hash.Update(verHash, 0, (System.Array) verHash != null ? ((System.Array) verHash).Length : 0);
						hashResult = hash.Finish();
						SBUtils.__Global.ByteArrayToDigest512(hashResult, 0, ref(exchangeHash));
					}
					finally
					{
						object hashObj = hash;
						SBUtils.__Global.FreeAndNil(ref(hashObj));
						hash = (SBHashFunction.TElHashFunction) hashObj;
					}
				}
				catch (System.Exception E_3)
				{
					if (SBBaseClasses.__Global.DefaultExceptionHandler(E_3))
						throw;
					DoError(103);
					CloseByError(3, "Key exchange failed");
					return;
				}
				// Same state rule as the Curve25519 path, with 64 bytes.
				if ((int) FSSH2State != 1)
				{
					SBUtils.__Global.SetLength(ref(FSSH2Params.SessionID), 64);
				}
				SBUtils.__Global.SetLength(ref(tmp), 64);
				if ((int) FSSH2State != 1)
					SBUtils.__Global.SBMove(SBUtils.__Global.DigestToByteArray512(exchangeHash), 0, FSSH2Params.SessionID, 0, 64);
				SBUtils.__Global.SBMove(SBUtils.__Global.DigestToByteArray512(exchangeHash), 0, tmp, 0, 64);
				SSH2GenerateKeys(verHash, SBUtils.__Global.DigestToByteArray512(exchangeHash), 64);
				// The 64-byte tmp, not SessionID, is what gets signed, so a kept SessionID in
				// state 1 does not affect the signature.
				sig = SSH2CalculateSignature(tmp, index);
				SSH2SendKexC448Reply(GetKeyBlob(fKey), sig, 31);
			}
			finally
			{
				SBUtils.__Global.ReleaseArray(ref(key));
				SBUtils.__Global.ReleaseArray(ref(remKey));
				SBUtils.__Global.ReleaseArray(ref(verHash));
				SBUtils.__Global.ReleaseArray(ref(pubKey));
				SBUtils.__Global.ReleaseArray(ref(sig));
				SBUtils.__Global.ReleaseArray(ref(tmp));
				SBUtils.__Global.ReleaseArray(ref(signBlob));
			}
		}

		/// <summary>
		/// Reads three 4-byte values at offsets 1, 5 and 9, each starting 4 bytes after the
		/// previous one, into dhNMi, dhN and dhNMa. It also clears FOldGexUsed.
		/// SSH2ProcessKexDHGexRequest runs only if all reads succeed.
		/// </summary>
		protected internal void SSH2ParseKexDHGexRequest(byte[] Buffer, int Size)
		{
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != 0)
			{
				DoDebug("Executing SSH2ParseKexDHGexRequest", 2);
				SBDumper.__Global.Dumper.WriteString("TElSSHServer.SSH2ParseKexDHGexRequest()");
			}
			
			try
			{
				// Any exception from a read, such as on a packet too short for the offset, is
				// handled below as an invalid packet, and nothing is processed.
				dhNMi = (int) SBSSHUtils.__Global.ReadLength(Buffer, 1, Size);
				dhN = (int) SBSSHUtils.__Global.ReadLength(Buffer, 5, Size);
				dhNMa = (int) SBSSHUtils.__Global.ReadLength(Buffer, 9, Size);
				// The fields are assigned in order, so a failure on a later read leaves earlier
				// fields already updated.
				FOldGexUsed = false;
			}
			catch (System.Exception E)
			{
				if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
					throw;
				DoError(6);
				CloseByError(2, "Invalid packet");
				return;
			}
			SSH2ProcessKexDHGexRequest();
		}
		
		/// <summary>
		/// Handles the single-value request form. Only dhN is read, from offset 1, after which the
		/// same SSH2ProcessKexDHGexRequest runs.
		/// </summary>
		protected internal void SSH2ParseKexDHGexRequestOld(byte[] Buffer, int Size)
		{
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != 0)
			{
				SBDumper.__Global.Dumper.WriteString("TElSSHServer.SSH2ParseKexDHGexRequestOld()");
				DoDebug("Executing SSH2ParseKexDHGexRequest", 2);
			}
			
			try
			{
				dhN = (int) SBSSHUtils.__Global.ReadLength(Buffer, 1, Size);
				// Zeroing both bounds overwrites any values left by an earlier request of the
				// three-value form. FOldGexUsed records which form arrived.
				dhNMi = 0;
				dhNMa = 0;
				FOldGexUsed = true;
			}
			catch (System.Exception E)
			{
				if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
					throw;
				DoError(6);
				CloseByError(2, "Invalid packet");
				return;
			}
			SSH2ProcessKexDHGexRequest();
		}
	}
}
