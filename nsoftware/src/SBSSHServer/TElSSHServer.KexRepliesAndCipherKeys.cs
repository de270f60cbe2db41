/*
 * Builds the server's outgoing SSH2 key exchange messages in FOutBuffer and installs the symmetric
 * ciphers for each direction once keys are known. Each send method writes its message code at
 * offset 5, appends its length-prefixed fields, and passes SSH2SendOnTransportLayer the payload
 * length counted from that code byte. SSH2SetEncryptionKeys covers server-to-client traffic and
 * SSH2SetDecryptionKeys client-to-server; both free and replace the previous key material and
 * cipher objects. For algorithm codes 35 and 36 they split the key between a main cipher and a
 * second ChaCha20 cipher.
 */
using System;

namespace SBSSHServer
{
	public partial class TElSSHServer : SBSSHCommon.TElSSHClass
	{
		/// <summary>
		/// Writes message code n, then key, FC448Params.PublicKey and sign, each encoded by
		/// WriteString and copied in that order.
		/// </summary>
		protected internal void SSH2SendKexC448Reply(byte[] key, byte[] sign, int n)
		{
			int a = 0;
			byte[] s = null;
			if (((object)SBDumper.__Global.Dumper != (object)null) && ((int)SBDumper.__Global.Dumper.Level != 0))
			{
				DoDebug("Executing SSH2SendKexC448Reply", 2);
				SBDumper.__Global.Dumper.WriteString("TElSSHServer.SSH2SendKexC448Reply()");
			}
			// The payload starts at offset 5; nothing here writes the bytes before it.
			a = 5;
			FOutBuffer[a] = (byte) n;
			a++;
			s = SBSSHUtils.__Global.WriteString(key, false);
			SBUtils.__Global.SBMove(s, 0, FOutBuffer, a, (s == null) ? 0 : ((Array)s).Length);
			a += ((s == null) ? 0 : ((Array)s).Length);
			SBUtils.__Global.ReleaseArray(ref s);
			s = SBSSHUtils.__Global.WriteString(FC448Params.PublicKey, false);
			SBUtils.__Global.SBMove(s, 0, FOutBuffer, a, (s == null) ? 0 : ((Array)s).Length);
			a += ((s == null) ? 0 : ((Array)s).Length);
			SBUtils.__Global.ReleaseArray(ref s);
			s = SBSSHUtils.__Global.WriteString(sign, false);
			SBUtils.__Global.SBMove(s, 0, FOutBuffer, a, (s == null) ? 0 : ((Array)s).Length);
			// Subtracting 6 here and adding 1 below turns the end offset into the payload length:
			// if the three encoded strings total 100 bytes, a reaches 106, drops to 100, and 101
			// is sent, covering the code byte plus the strings.
			a += ((s == null) ? 0 : ((Array)s).Length) - 6;
			SBUtils.__Global.ReleaseArray(ref s);
			SSH2SendOnTransportLayer(a + 1);
		}

		/// <summary>
		/// Sends message code 32 carrying Sig as a 4-byte length from GetBytes32 followed by its
		/// bytes; a null Sig gives length zero and no bytes.
		/// </summary>
		protected internal void SSH2SendKexRSADone(byte[] Sig)
		{
			byte[] a = null;
			if (((object)SBDumper.__Global.Dumper != (object)null) && ((int)SBDumper.__Global.Dumper.Level != 0))
				SBDumper.__Global.Dumper.WriteString("TElSSHServer.SSH2SendKexRSADone()");
			FOutBuffer[5] = 32;
			a = SBUtils.__Global.GetBytes32((uint)(((object)Sig == (object)null) ? 0 : ((Array)Sig).Length));
			SBUtils.__Global.SBMove(a, 0, FOutBuffer, 6, 4);
			SBUtils.__Global.SBMove(Sig, 0, FOutBuffer, 10, (Sig == null) ? 0 : ((Array)Sig).Length);
			SBUtils.__Global.ReleaseArray(ref a);
			// 5 counts the code byte and the 4-byte length prefix.
			SSH2SendOnTransportLayer(5 + ((Sig == null) ? 0 : ((Array)Sig).Length));
		}

		/// <summary>
		/// Sends message code 30 with Key and KexKey, each preceded by a 4-byte length, laid out
		/// back to back after the code byte.
		/// </summary>
		protected internal void SSH2SendKexRSAPubKey(byte[] Key, byte[] KexKey)
		{
			byte[] a = null;
			int n = 0;
			if (((object)SBDumper.__Global.Dumper != (object)null) && ((int)SBDumper.__Global.Dumper.Level != 0))
				SBDumper.__Global.Dumper.WriteString("TElSSHServer.SSH2SendKexRSAPubKey()");
			FOutBuffer[5] = 30;
			a = SBUtils.__Global.GetBytes32((uint)(((object)Key == (object)null) ? 0 : ((Array)Key).Length));
			SBUtils.__Global.SBMove(a, 0, FOutBuffer, 6, 4);
			SBUtils.__Global.SBMove(Key, 0, FOutBuffer, 10, (Key == null) ? 0 : ((Array)Key).Length);
			SBUtils.__Global.ReleaseArray(ref a);
			// n is the offset just past Key, so KexKey's length prefix follows it directly.
			n = 10 + ((Key == null) ? 0 : ((Array)Key).Length);
			a = SBUtils.__Global.GetBytes32((uint)(((object)KexKey == (object)null) ? 0 : ((Array)KexKey).Length));
			SBUtils.__Global.SBMove(a, 0, FOutBuffer, n, 4);
			n += 4;
			SBUtils.__Global.ReleaseArray(ref a);
			SBUtils.__Global.SBMove(KexKey, 0, FOutBuffer, n, (KexKey == null) ? 0 : ((Array)KexKey).Length);
			// 9 counts the code byte and both 4-byte prefixes; a 20-byte Key and a 30-byte KexKey
			// give 59.
			SSH2SendOnTransportLayer(9 + ((Key == null) ? 0 : ((Array)Key).Length) + ((KexKey == null) ? 0 : ((Array)KexKey).Length));
		}

		protected internal void SSH2SetEncryptionKeys(byte[] Key, byte[] IV)
		{
			byte[] a1 = null;
			byte[] a2 = null;
			object d = null;
			if (((object)SBDumper.__Global.Dumper != (object)null) && ((int)SBDumper.__Global.Dumper.Level != 0))
				SBDumper.__Global.Dumper.WriteString("TElSSHServer.SSH2SetEncryptionKeys()");
			if (FOutputKeyMaterial != null)
			{
				// FreeAndNil takes an object reference, so the field passes through d and is
				// assigned back, leaving it null before the new instance replaces it.
				d = FOutputKeyMaterial;
				SBUtils.__Global.FreeAndNil(ref d);
				FOutputKeyMaterial = (SBSymmetricCrypto.TElSymmetricKeyMaterial)d;
			}
			FOutputKeyMaterial = new SBSymmetricCrypto.TElSymmetricKeyMaterial((SBCryptoProv.TElCustomCryptoProvider)null);
			if ((FEncryptionAlgorithmSC == 35) ||
				(FEncryptionAlgorithmSC == 36))
			{
				if (FOutputKeyMaterial1 != null)
				{
					d = FOutputKeyMaterial1;
					SBUtils.__Global.FreeAndNil(ref d);
					FOutputKeyMaterial1 = (SBSymmetricCrypto.TElSymmetricKeyMaterial)d;
				}
				FOutputKeyMaterial1 = new SBSymmetricCrypto.TElSymmetricKeyMaterial((SBCryptoProv.TElCustomCryptoProvider)null);
				// Integer halving: a 64-byte key gives 32 bytes to each half, and an odd length
				// drops the last byte; an empty or null key leaves both halves empty.
				int n_ = ((Key == null) ? 0 : ((Array)Key).Length) / 2;
				SBUtils.__Global.SetLength(ref a2, n_);
				SBUtils.__Global.SetLength(ref a1, n_);
				if (n_ > 0)
				{
					SBUtils.__Global.SBMove(Key, 0, a1, 0, n_);
					SBUtils.__Global.SBMove(Key, n_, a2, 0, n_);
				}
				// The second half goes to FOutputKeyMaterial1, which FOutputCrypto1 uses below;
				// the first half stays with the main cipher.
				FOutputKeyMaterial1.Key = a2;
				FOutputKeyMaterial.Key = a1;
			}
			else
				FOutputKeyMaterial.Key = Key;
			if ((FEncryptionAlgorithmSC == 31) ||
				(FEncryptionAlgorithmSC == 32) ||
				(FEncryptionAlgorithmSC == 33) ||
				(FEncryptionAlgorithmSC == 34) ||
				(FEncryptionAlgorithmSC == 35) ||
				(FEncryptionAlgorithmSC == 36))
			{
				// For these codes the IV is not put into the key material; a copy is kept and the
				// counters are reset and marked unset, so no counter state from earlier keys
				// carries over.
				FServerIV = SBUtils.__Global.CloneArray(IV);
				FServerCounterLow = 0;
				FServerCounterHigh = 0;
				FServerCounterSet = false;
			}
			else
				FOutputKeyMaterial.IV = IV;
			if (FOutputCrypto != null)
			{
				d = FOutputCrypto;
				SBUtils.__Global.FreeAndNil(ref d);
				FOutputCrypto = (SBSymmetricCrypto.TElSymmetricCrypto)d;
			}
			// Key material is attached before InitializeEncryption so the cipher starts with the
			// new keys; if no cipher is returned, FOutputCrypto stays null and nothing is
			// initialized.
			FOutputCrypto = SSH2GetSymmetricCrypto(FSSH2Params.EncryptionAlgorithmSC);
			if (FOutputCrypto != null)
			{
				FOutputCrypto.KeyMaterial = FOutputKeyMaterial;
				FOutputCrypto.InitializeEncryption();
			}
			if ((FEncryptionAlgorithmSC == 35) ||
				(FEncryptionAlgorithmSC == 36))
			{
				if (FOutputCrypto1 != null)
				{
					d = FOutputCrypto1;
					SBUtils.__Global.FreeAndNil(ref d);
					FOutputCrypto1 = (SBSymmetricCrypto.TElSymmetricCrypto)d;
				}
				// The second cipher comes from SSH2GetChaCha20SymmetricCrypto and is keyed with
				// the second half of Key.
				FOutputCrypto1 = SSH2GetChaCha20SymmetricCrypto();
				if (FOutputCrypto1 != null)
				{
					FOutputCrypto1.KeyMaterial = FOutputKeyMaterial1;
					FOutputCrypto1.InitializeEncryption();
				}
			}
		}

		/// <summary>
		/// Mirrors SSH2SetEncryptionKeys for client-to-server traffic, using the CS algorithm code,
		/// the input fields and decryption initialization.
		/// </summary>
		protected internal void SSH2SetDecryptionKeys(byte[] Key, byte[] IV)
		{
			byte[] a1 = null;
			byte[] a2 = null;
			object d = null;
			if (((object)SBDumper.__Global.Dumper != (object)null) && ((int)SBDumper.__Global.Dumper.Level != 0))
			{
				SBDumper.__Global.Dumper.WriteString("TElSSHServer.SSH2SetDecryptionKeys()");
			}
			if (FInputKeyMaterial != null)
			{
				d = FInputKeyMaterial;
				SBUtils.__Global.FreeAndNil(ref d);
				FInputKeyMaterial = (SBSymmetricCrypto.TElSymmetricKeyMaterial)d;
			}
			FInputKeyMaterial = new SBSymmetricCrypto.TElSymmetricKeyMaterial((SBCryptoProv.TElCustomCryptoProvider)null);
			if ((FEncryptionAlgorithmCS == 35) ||
				(FEncryptionAlgorithmCS == 36))
			{
				if (FInputKeyMaterial1 != null)
				{
					d = FInputKeyMaterial1;
					SBUtils.__Global.FreeAndNil(ref d);
					FInputKeyMaterial1 = (SBSymmetricCrypto.TElSymmetricKeyMaterial)d;
				}
				FInputKeyMaterial1 = new SBSymmetricCrypto.TElSymmetricKeyMaterial((SBCryptoProv.TElCustomCryptoProvider)null);
				// Same split as on the output side: first half to FInputKeyMaterial, second half
				// to FInputKeyMaterial1.
				int n_ = ((Key == null) ? 0 : ((Array)Key).Length) / 2;
				SBUtils.__Global.SetLength(ref a1, n_);
				SBUtils.__Global.SetLength(ref a2, n_);
				if (n_ > 0)
				{
					SBUtils.__Global.SBMove(Key, 0, a1, 0, n_);
					SBUtils.__Global.SBMove(Key, n_, a2, 0, n_);
				}
				FInputKeyMaterial1.Key = a2;
				FInputKeyMaterial.Key = a1;
			}
			else
				FInputKeyMaterial.Key = Key;
			if ((FEncryptionAlgorithmCS == 31) ||
				(FEncryptionAlgorithmCS == 32) ||
				(FEncryptionAlgorithmCS == 33) ||
				(FEncryptionAlgorithmCS == 34) ||
				(FEncryptionAlgorithmCS == 35) ||
				(FEncryptionAlgorithmCS == 36))
			{
				// The client IV copy and counters are reset the same way, independently of the
				// server-side ones.
				FClientIV = SBUtils.__Global.CloneArray(IV);
				FClientCounterLow = 0;
				FClientCounterHigh = 0;
				FClientCounterSet = false;
			}
			else
				FInputKeyMaterial.IV = IV;
			if (FInputCrypto != null)
			{
				d = FInputCrypto;
				SBUtils.__Global.FreeAndNil(ref d);
				FInputCrypto = (SBSymmetricCrypto.TElSymmetricCrypto)d;
			}
			// The input cipher is freed and rebuilt each call, so decryption state from earlier
			// keys is dropped.
			FInputCrypto = SSH2GetSymmetricCrypto(FSSH2Params.EncryptionAlgorithmCS);
			if (FInputCrypto != null)
			{
				FInputCrypto.KeyMaterial = FInputKeyMaterial;
				FInputCrypto.InitializeDecryption();
			}
			if ((FEncryptionAlgorithmCS == 35) ||
				(FEncryptionAlgorithmCS == 36))
			{
				if (FInputCrypto1 != null)
				{
					d = FInputCrypto1;
					SBUtils.__Global.FreeAndNil(ref d);
					FInputCrypto1 = (SBSymmetricCrypto.TElSymmetricCrypto)d;
				}
				FInputCrypto1 = SSH2GetChaCha20SymmetricCrypto();
				if (FInputCrypto1 != null)
				{
					FInputCrypto1.KeyMaterial = FInputKeyMaterial1;
					FInputCrypto1.InitializeDecryption();
				}
			}
		}
	}
}
