/*
 * Builds the server's SSH2 algorithm-negotiation name-lists, runs the server half of each key
 * exchange, and routes authentication requests to user event handlers. The Write* methods turn the
 * enabled-algorithm flag arrays into comma-joined SSH strings. The name lookups map negotiated
 * names back to table indices. The Kex* generators fill FDHParams, FECDHParams, FC25519Params or
 * FC448Params with the server's private and public values, and the Power methods later derive the
 * shared secret from the client's value. The DoAuth* wrappers default to rejection and accept only
 * when a handler sets its accept flag.
 */
using System;

using SBSSHKeyStorage;

using SBBaseClasses;
using SBUtils;
using SBRandom;
using SBSSHTerm;
using SBEdMath;

using SBPublicKeyCrypto;
using SBStrUtils;
using SBSSHConstants;
using SBMath;
using SBDumper;
using SBSSHUtils;

using SBCustomCertStorage;
using SBOCSPStorage;
using SBSSHCommon;
using SBConstants;
using SBStringList;

namespace SBSSHServer
{
	// Represents a TCP/IP SSH2 server.
	public partial class TElSSHServer : SBSSHCommon.TElSSHClass
	{
		/// <summary>
		/// Joins the names of every enabled MAC, in table order, into one comma-separated list and
		/// wraps it as an SSH string. For example, if only entries 0 and 3 are enabled, TempBuf
		/// becomes "name0,name3," and the trailing comma is then trimmed.
		/// </summary>
		protected internal byte[] WriteMACAlgorithmsSC()
		{
			byte[] CA;
			int i, count;
			byte[] TempBuf;
			
			// The inclusive bound of 20 means flags 0 through 20 are read, so FMACAlgorithms and
			// SSH2MacStrings both need at least 21 entries.
			count = 20;
			TempBuf = SBUtils.__Global.EmptyArray();
			for (i = 0; i <= count; i++)
			{
				if (FMACAlgorithms[i])
				{
					CA = SBUtils.__Global.BytesOfString(SBSSHConstants.__Global.SSH2MacStrings[i]);
					TempBuf = SBUtils.__Global.SBConcatArrays(TempBuf, CA, (byte[])SBConstants.__Global.CommaByteArray);
					SBUtils.__Global.ReleaseArray(ref CA);
				}
			}
			
			// Drops the comma that follows the last name. If nothing is enabled, the buffer stays
			// empty and an empty SSH string is written.
			if ((TempBuf != null ? TempBuf.Length : 0) != 0)
			    SBUtils.__Global.SetLength(ref TempBuf, TempBuf.Length - 1);
			
			CA = TempBuf;
			// The joined list is copied into its length-prefixed SSH form, so the raw list is
			// released.
			TempBuf = SBSSHUtils.__Global.WriteString(CA, false);
			SBUtils.__Global.ReleaseArray(ref CA);
			
			return TempBuf;
		}

		/// <summary>
		/// Builds the client-to-server compression name-list. The order of the list is the order of
		/// preference, so the direction of the loop matters.
		/// </summary>
		protected internal byte[] WriteCompAlgorithmsCS()
		{
			byte[] CA;
			byte[] TempBuf;
			int i;
			
			TempBuf = SBUtils.__Global.EmptyArray();
			// When compression is requested, the list runs from index 2 down to 0, putting the
			// higher-indexed entries first. Otherwise it runs from index 0 upward. Both branches
			// list the same enabled set.
			if (FRequestCompression) {
				for (i = 2; i >= 0; i--)
				{
					if (FCompressionAlgorithms[i])
					{
						CA = SBUtils.__Global.BytesOfString(SBSSHConstants.__Global.SSH2CompStrings[i]);
						TempBuf = SBUtils.__Global.SBConcatArrays(TempBuf, CA, 
							(byte[])SBConstants.__Global.CommaByteArray);
						SBUtils.__Global.ReleaseArray(ref CA);
					}
				}
			} else {
				for (i = 0; i <= 2; i++) {
					if (FCompressionAlgorithms[i])
					{
						CA = SBUtils.__Global.BytesOfString(SBSSHConstants.__Global.SSH2CompStrings[i]);
						TempBuf = SBUtils.__Global.SBConcatArrays(TempBuf, CA, 
							(byte[])SBConstants.__Global.CommaByteArray);
						SBUtils.__Global.ReleaseArray(ref CA);
					}
				}
			}
			
			if ((TempBuf != null ? TempBuf.Length : 0) != 0)
			    SBUtils.__Global.SetLength(ref TempBuf, TempBuf.Length - 1);
			
			CA = TempBuf;
			TempBuf = SBSSHUtils.__Global.WriteString(CA, false);
			SBUtils.__Global.ReleaseArray(ref CA);
			
			return TempBuf;
		}

		/// <summary>
		/// Same as WriteCompAlgorithmsCS, but for server-to-client. The two methods share the same
		/// flags and preference rule, so changing one without the other makes the two directions
		/// advertise different orders.
		/// </summary>
		protected internal byte[] WriteCompAlgorithmsSC()
		{
			byte[] CA;
			byte[] TempBuf;
			int i;
			
			TempBuf = SBUtils.__Global.EmptyArray();
			if (FRequestCompression) {
				for (i = 2; i >= 0; i--) {
					if (FCompressionAlgorithms[i])
					{
						CA = SBUtils.__Global.BytesOfString(SBSSHConstants.__Global.SSH2CompStrings[i]);
						TempBuf = SBUtils.__Global.SBConcatArrays(TempBuf, CA, 
							(byte[])SBConstants.__Global.CommaByteArray);
						SBUtils.__Global.ReleaseArray(ref CA);
					}
				}
			} else {
				for (i = 0; i <= 2; i++) {
					if (FCompressionAlgorithms[i])
					{
						CA = SBUtils.__Global.BytesOfString(SBSSHConstants.__Global.SSH2CompStrings[i]);
						TempBuf = SBUtils.__Global.SBConcatArrays(TempBuf, CA, 
							(byte[])SBConstants.__Global.CommaByteArray);
						SBUtils.__Global.ReleaseArray(ref CA);
					}
				}
			}
			
			if ((TempBuf != null ? TempBuf.Length : 0) != 0)
			    SBUtils.__Global.SetLength(ref TempBuf, TempBuf.Length - 1);
			
			CA = TempBuf;
			TempBuf = SBSSHUtils.__Global.WriteString(CA, false);
			SBUtils.__Global.ReleaseArray(ref CA);
			
			return TempBuf;
		}

		/// <summary>
		/// Returns a 4-byte zero length, which is an empty SSH name-list, so no languages are
		/// advertised.
		/// </summary>
		protected internal byte[] WriteLanguagesCS()
		{
			return SBUtils.__Global.GetBytes32(0);
		}

		protected internal byte[] WriteLanguagesSC()
		{
			return SBUtils.__Global.GetBytes32(0);
		}

		/// <summary>
		/// Prepares the server side of fixed-group Diffie-Hellman. It picks the modulus P by
		/// KexAlgorithm, sets generator G to 2, derives Q from P, draws a random exponent X, and
		/// computes E = G^X mod P for sending to the client.
		/// </summary>
		protected internal void SSH2KexDHGroupGenerate()
		{
			TElSSHServer _Self = this;
			
			if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlError)) {
				DoDebug("Executing SSH2KexDHGroupGenerate", 2);
				SBDumper.__Global.Dumper.WriteString("TElSSHServer.SSH2KexDHGroupGenerate()");
			}

			// Only KexAlgorithm values 1 and 2 assign P. For any other value, P keeps whatever it
			// already held.
			if (FSSH2Params.KexAlgorithm == 1) {
				SBMath.__Global.LInit(ref FDHParams.P, "FFFFFFFFFFFFFFFFC90FDAA22168C234C4C6628B80DC1CD129024E088A67CC74020BBEA63B139B22514A08798E3404DDEF9519B3CD3A431B302B0A6DF25F14374FE1356D6D51C245E485B576625E7EC6F44C42E9A637ED6B0BFF5CB6F406B7EDEE386BFB5A899FA5AE9F24117C4B1FE649286651ECE65381FFFFFFFFFFFFFFFF");
			} else if (FSSH2Params.KexAlgorithm == 2) {
				SBMath.__Global.LInit(ref FDHParams.P, "FFFFFFFFFFFFFFFFC90FDAA22168C234C4C6628B80DC1CD129024E088A67CC74020BBEA63B139B22514A08798E3404DDEF9519B3CD3A431B302B0A6DF25F14374FE1356D6D51C245E485B576625E7EC6F44C42E9A637ED6B0BFF5CB6F406B7EDEE386BFB5A899FA5AE9F24117C4B1FE649286651ECE45B3DC2007CB8A163BF0598DA48361C55D39A69163FA8FD24CF5F83655D23DCA3AD961C62F356208552BB9ED529077096966D670C354E4ABC9804F1746C08CA18217C32905E462E36CE3BE39E772C180E86039B2783A2EC07A28FB5C55DF06F4C52C9DE2BCBF6955817183995497CEA956AE515D2261898FA051015728E5A8AACAA68FFFFFFFFFFFFFFFF");
			}

			SBMath.__Global.LInit(ref FDHParams.G, "02");

			SBMath.TLInt TempI;

			// TempI comes straight from LCreate and is subtracted from P. The result is then
			// halved by a single right shift to give Q.
			SBMath.__Global.LCreate(out TempI);
			SBMath.__Global.LSub(FDHParams.P, TempI, ref FDHParams.Q);
			SBMath.__Global.LShr(ref FDHParams.Q);

			SBMath.__Global.LDestroy(ref TempI);

			// X must be generated before the modular power, because E depends on it.
			_Self.GenerateDHX();
			SBMath.__Global.LMModPower(FDHParams.G, FDHParams.X, FDHParams.P, ref FDHParams.E, null, null, false);
		}

		/// <summary>
		/// Prepares the server side of elliptic-curve Diffie-Hellman. It finds the curve for the
		/// negotiated algorithm, generates a key pair, and stores the private scalar D and the
		/// public point Q as fixed-width coordinates.
		/// </summary>
		protected internal void SSH2KexECDHGroupGenerate()
		{
			int b;

			TElSSHServer _Self = this;
			
			if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlError)) {
				DoDebug("Executing SSH2KexECDHGroupGenerate", 2);
				SBDumper.__Global.Dumper.WriteString("TElSSHServer.SSH2KexECDHGroupGenerate()");
			}

			// Scans the 14 table entries for the negotiated algorithm. If none matches, CurveID
			// keeps its previous value.
			for (int i = 0; i <= 13; i++) {
				if (SBSSHConstants.__Global.SSH2EllipticCurvesKexTable[i] == FSSH2Params.KexAlgorithm) {
					FECDHParams.CurveID = i;
					break;
				}
			}

			SBPublicKeyCrypto.TElECKeyMaterial k = new SBPublicKeyCrypto.TElECKeyMaterial();
			try {
				k.Curve = SBSSHConstants.__Global.SSH2EllipticCurvesConversionTable[FECDHParams.CurveID];
				// b is the coordinate width in bytes. Field type 24577 rounds the bit count up,
				// and other fields use (bits + 6) >> 3. For a 521-bit P, the first rule gives (521
				// + 7) >> 3 = 66 and the second gives 65. For 256 bits, both give 32.
				if (k.FieldType == 24577) {
					b = (SBUtils.__Global.BufferBitCount(k.P, 0, k.P.Length) + 7) >> 3;
				} else {
					b = (SBUtils.__Global.BufferBitCount(k.P, 0, k.P.Length) + 7 - 1) >> 3;
				}
				k.Generate();
				SBUtils.__Global.SetLength(ref FECDHParams.D, k.D.Length);
				Buffer.BlockCopy(k.D, 0, FECDHParams.D, 0, k.D.Length);
				// Right-aligns QX in a b-byte buffer and zero-fills the leading bytes, so a
				// coordinate with a short encoding keeps a fixed width. For example, with b = 32
				// and a 31-byte QX, only byte 0 is zeroed.
				SBUtils.__Global.SetLength(ref FECDHParams.QX, b);
				Buffer.BlockCopy(k.QX, 0, FECDHParams.QX, b - k.QX.Length, k.QX.Length);
				for (int i = 0; i <= b - k.QX.Length - 1; i++) {
					FECDHParams.QX[i] = 0;
				}
				SBUtils.__Global.SetLength(ref FECDHParams.QY, b);
				Buffer.BlockCopy(k.QY, 0, FECDHParams.QY, b - k.QY.Length, k.QY.Length);
				for (int i = 0; i <= b - k.QY.Length - 1; i++) {
					FECDHParams.QY[i] = 0;
				}
				// Q is 0x04 followed by X and then Y, the uncompressed point encoding from SEC 1.
				FECDHParams.Q = SBUtils.__Global.SBConcatMultipleArrays(new byte[][] {
                    SBUtils.__Global.GetByteArrayFromByte(4), 
                    FECDHParams.QX,
                    FECDHParams.QY });
			} catch (System.Exception E) {
				if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlError)) {
					SBDumper.__Global.Dumper.WriteException(SBDumper.TSBDumperDetailLevel.ddlDebug, 
						"SSHServer", "SBSSHServer", "TElSSHServer", "SSH2KexECDHGroupGenerate", E);
				}
				return;
			} finally {
                object keyObj = k;
                SBUtils.__Global.FreeAndNil(ref keyObj);
                k = null;
			}
        }

		/// <summary>
		/// Creates an X25519 key pair. It fills a 32-byte private key from SBRndGenerate, then
		/// multiplies it by the base point to produce the 32-byte public key sent to the client.
		/// </summary>
		protected internal void SSH2KexC25519Generate()
		{
			TElSSHServer _Self = this;
			
			if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlError)) {
				DoDebug("Executing SSH2KexC25519Generate", 2);
				SBDumper.__Global.Dumper.WriteString("TElSSHServer.SSH2KexC25519Generate()");
			}

			SBUtils.__Global.SetLength(ref FC25519Params.PrivateKey, 32);
			for (int i = 0; i <= 31; i++) {
				FC25519Params.PrivateKey[i] = (byte)SBRandom.__Global.SBRndGenerate(255);
			}
			byte[] BP = null;
			try {
				SBUtils.__Global.SetLength(ref BP, 32);
				// The base point is u = 9 in little-endian form, which is byte 0 set to 9 and
				// every other byte zero.
				BP[0] = 9;
				for (int i = 1; i <= 31; i++) {
					BP[i] = 0;
				}
				SBUtils.__Global.SetLength(ref FC25519Params.PublicKey, 32);
                SBEdMath.__Global.CryptoScalarMult25519(FC25519Params.PrivateKey, BP, FC25519Params.PublicKey);
			} finally {
				SBUtils.__Global.ReleaseArray(ref BP);
			}
		}

		/// <summary>
		/// Derives the 32-byte shared secret K from the server's private key and the client's
		/// public value QC. SSH2KexC25519Generate must run first so that PrivateKey is set.
		/// </summary>
		protected internal void SSH2KexC25519Power(byte[] QC)
		{
			TElSSHServer _Self = this;
			
			if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlError)) {
				DoDebug("Executing SSH2KexC25519Power", 2);
				SBDumper.__Global.Dumper.WriteString("TElSSHServer.SSH2KexC25519Power()");
			}

			SBUtils.__Global.SetLength(ref FC25519Params.K, 32);
            SBEdMath.__Global.CryptoScalarMult25519(FC25519Params.PrivateKey, QC, FC25519Params.K);
		}

		/// <summary>
		/// Creates an X448 key pair in the same way as the X25519 version, using 56-byte keys and
		/// base point u = 5.
		/// </summary>
		protected internal void SSH2KexC448Generate()
		{
			TElSSHServer _Self = this;
			
			if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlError)) {
				DoDebug("Executing SSH2KexC448Generate", 2);
				SBDumper.__Global.Dumper.WriteString("TElSSHServer.SSH2KexC448Generate()");
			}

			SBUtils.__Global.SetLength(ref FC448Params.PrivateKey, 56);
			for (int i = 0; i <= 55; i++) {
				FC448Params.PrivateKey[i] = (byte)SBRandom.__Global.SBRndGenerate(255);
			}
			byte[] BP = null;
			try {
				SBUtils.__Global.SetLength(ref BP, 56);
				BP[0] = 5;
				for (int i = 1; i <= 55; i++) {
					BP[i] = 0;
				}
				SBUtils.__Global.SetLength(ref FC448Params.PublicKey, 56);
                SBEdMath.__Global.CryptoScalarMult448(FC448Params.PrivateKey, BP, FC448Params.PublicKey);
			} finally {
				SBUtils.__Global.ReleaseArray(ref BP);
			}
		}

		/// <summary>
		/// Derives the 56-byte X448 shared secret K from the stored private key and the client's
		/// value QC. SSH2KexC448Generate must run first.
		/// </summary>
		protected internal void SSH2KexC448Power(byte[] QC)
		{
			TElSSHServer _Self = this;
			
			if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlError)) {
				DoDebug("Executing SSH2KexC448Power", 2);
				SBDumper.__Global.Dumper.WriteString("TElSSHServer.SSH2KexC448Power()");
			}

			SBUtils.__Global.SetLength(ref FC448Params.K, 56);
            SBEdMath.__Global.CryptoScalarMult448(FC448Params.PrivateKey, QC, FC448Params.K);
		}

		/// <summary>
		/// Does the same work as SSH2KexDHGroupGenerate, but keeps the existing P and G instead of
		/// choosing them. FDHParams.P and G must already hold the group, which
		/// SSH2ProcessKexDHGexRequest sets through FindSuitableDHGroup.
		/// </summary>
		protected internal void SSH2KexGexDHGroupGenerate()
		{
			TElSSHServer _Self = this;
			
			if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlError)) {
				DoDebug("Executing SSH2KexGexDHGroupGenerate", 2);
			}

			if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlError)) {
				SBDumper.__Global.Dumper.WriteString("TElSSHServer.SSH2KexGexDHGroupGenerate()");
			}

			SBMath.TLInt TempI;

			SBMath.__Global.LCreate(out TempI);
			SBMath.__Global.LSub(FDHParams.P, TempI, ref FDHParams.Q);
			SBMath.__Global.LShr(ref FDHParams.Q);

			SBMath.__Global.LDestroy(ref TempI);

			_Self.GenerateDHX();
			SBMath.__Global.LMModPower(FDHParams.G, FDHParams.X, FDHParams.P, ref FDHParams.E, null, null, false);
		}

		/// <summary>
		/// Fills the private exponent X with random data. P.Length is passed as the size, so X is
		/// sized to the modulus and P must be set before this is called.
		/// </summary>
		protected internal void GenerateDHX()
		{
			if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlError)) {
				SBDumper.__Global.Dumper.WriteString("TElSSHServer.GenerateDHX()");
			}
			SBRandom.__Global.SBRndGenerateLInt(FDHParams.X, FDHParams.P.Length);
		}

		/// <summary>
		/// Returns the index of the first of the 21 kex names that equals KexStr, or -1 if none
		/// does. The name lookups below follow the same pattern, over 37 cipher, 39 public-key, 21
		/// MAC and 3 compression entries.
		/// </summary>
		protected internal int SSH2GetKexByName(string KexStr)
		{
			int i, count;
			int Result = -1;
			count = 20;
			for (i = 0; i <= count; i++) {
				if (SBUtils.__Global.CompareStr(SBSSHConstants.__Global.SSH2KexStrings[i], KexStr) == 0) {
					Result = i;
					break;
				}
			}
			return Result;
		}

		protected internal int SSH2GetEncryptionAlgorithmByName(string EncStr)
		{
			int i, count;
			int Result = -1;
			count = 36;
			for (i = 0; i <= count; i++) {
				if (SBUtils.__Global.CompareStr(SBSSHConstants.__Global.SSH2CipherStrings[i], EncStr) == 0) {
					Result = i;
					break;
				}
			}
			return Result;
		}

		protected internal int SSH2GetPublicKeyAlgorithmByName(string PubStr)
		{
			int i, count;
			int Result = -1;
			count = 38;
			for (i = 0; i <= count; i++) {
				if (SBUtils.__Global.CompareStr(SBSSHConstants.__Global.SSH2PublicStrings[i], PubStr) == 0) {
					Result = i;
					break;
				}
			}
			return Result;
		}

		protected internal int SSH2GetMacAlgorithmByName(string MacStr)
		{
			int i, count;
			int Result = -1;
			count = 20;
			for (i = 0; i <= count; i++) {
				if (SBUtils.__Global.CompareStr(SBSSHConstants.__Global.SSH2MacStrings[i], MacStr) == 0) {
					Result = i;
					break;
				}
			}
			return Result;
		}

		protected internal int SSH2GetCompressionAlgorithmByName(string CompStr)
		{
			int i, count;
			int Result = -1;
			count = 2;
			for (i = 0; i <= count; i++) {
				if (SBUtils.__Global.CompareStr(SBSSHConstants.__Global.SSH2CompStrings[i], CompStr) == 0) {
					Result = i;
					break;
				}
			}
			return Result;
		}

		/// <summary>
		/// Answers a group-exchange request. It chooses a group, records its size, and sends P and
		/// G as two mpints in one transport packet. If no group is found, it reports error 103 and
		/// disconnects with code 3.
		/// </summary>
		protected internal void SSH2ProcessKexDHGexRequest()
		{
			TElSSHServer _Self = this;

			int offset;
			byte[] TempBuf1, TempBuf2;
			
			byte[] BA = null;

			if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlError)) {
				SBDumper.__Global.Dumper.WriteString("TElSSHServer.SSH2ProcessKexDHGexRequest()");
			}

			if (!(FindSuitableDHGroup(FDHParams.P, FDHParams.G))) {
				DoError(103);
				CloseByError(3, "Key exchange failed");
				return;
			}

			// FKexBits is derived as P.Length * 32, so a Length of 64 yields 2048.
			FKexBits = FDHParams.P.Length * 32;

			// Byte 5 of FOutBuffer holds the message code, and the payload starts at byte 6. The
			// send length therefore counts one code byte plus the payload.
			FOutBuffer[5] = 31;

			TempBuf1 = null;

			// LLength is both the buffer capacity and the returned byte count, so it is reset to
			// 10000 before each LIntToPointer call.
			int LLength = 10000;
			SBUtils.__Global.SetLength(ref TempBuf1, LLength);
			SBUtils.__Global.LIntToPointer(FDHParams.P, ref TempBuf1, ref LLength);
			BA = SBSSHUtils.__Global.WriteSSH2MPInt(TempBuf1, LLength);

			LLength = 10000;
			SBUtils.__Global.LIntToPointer(FDHParams.G, ref TempBuf1, ref LLength);
			TempBuf2 = SBSSHUtils.__Global.WriteSSH2MPInt(TempBuf1, LLength);

			int TempBuf2Length = (TempBuf2 != null) ? TempBuf2.Length : 0;
			offset = (BA != null) ? BA.Length : 0;
			// Appends the G mpint after the P mpint in BA, so the payload is the encoded P
			// followed by the encoded G.
			SBUtils.__Global.SetLength(ref BA, offset + TempBuf2Length);

			Buffer.BlockCopy(TempBuf2, 0, BA, offset, TempBuf2Length);
			Buffer.BlockCopy(BA, 0, FOutBuffer, 6, BA.Length);
			int outBufferLength = BA.Length;

			SBUtils.__Global.ReleaseArray(ref TempBuf1);
			SBUtils.__Global.ReleaseArray(ref BA);
			SBUtils.__Global.ReleaseArray(ref TempBuf2);

			_Self.SSH2SendOnTransportLayer(1 + outBufferLength);
		}

		/// <summary>
		/// Parses encoded terminal modes into TermInfo after clearing it. Each entry is one opcode
		/// byte followed by a 4-byte argument read by ReadLength. For example, the bytes 01 00 00
		/// 00 03 00 set opcode 1 to 3 and then stop at the 0 opcode.
		/// </summary>
		protected internal void SSH2DecodePtyModes(byte[] Modes, TElTerminalInfo TermInfo)
		{
			TermInfo.ClearOpcodes();
			int count = Modes != null ? Modes.Length : 0;

			int i = 0;
            try
            {
                while (i < count)
                {
                    byte opcode = Modes[i];
                    // Opcode 0, or any opcode of 159 or above, ends parsing. Any remaining bytes
                    // are ignored.
                    if (opcode == 0 || opcode >= 159)
                    {
                        break;
                    }
                    i++;
                    int arg = (int)(SBSSHUtils.__Global.ReadLength(Modes, i, count));
                    i += sizeof(int);
                    try
                    {
                        // The argument is narrowed to short before it is stored.
                        TermInfo[opcode] = (short)arg;
                    }
                    catch (System.Exception E)
                    {
                        // Exceptions are passed to DefaultExceptionHandler, and they are rethrown
                        // only when it returns true. Otherwise a bad opcode is skipped, and the
                        // outer handler ends the parse.
                        if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
                            throw;
                    }
                }
            }
            catch (System.Exception E)
            {
                if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
                    throw;
            }
        }

		/// <summary>
		/// Sends a disconnect with ErrorCode and ReasonLine, closes every channel with the error
		/// close type, and finally closes the connection.
		/// </summary>
		protected internal void CloseByError(int ErrorCode, string ReasonLine)
		{
			TElSSHServer _Self = this;
			
			if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlError)) {
				SBDumper.__Global.Dumper.WriteString("TElSSHServer.CloseByError(" + SBStrUtils.__Global.IntToStr(ErrorCode) + ", " + ReasonLine + ")");
			}

			// The disconnect is sent before the channels are torn down.
			_Self.SSH2SendDisconnect(ErrorCode, _Self.EncodeString(ReasonLine));

			int i = 0;
			while (i < FChannels.Count)
			{
				var c = (FChannels[ i ] as TElSSHServerTunnelConnection);
				if (c != null)
					c.DoClose(SBSSHCommon.TSSHCloseType.ctError);
				// DoClose may remove the channel from FChannels, so i advances only if the same
				// object still sits at i. Otherwise the next channel has shifted into slot i.
				if ((i < FChannels.Count) && ReferenceEquals(FChannels[ i ], c))
					i++;
			}

			DoCloseConnection();
		}

		/// <summary>
		/// Reports whether a server key exists for algorithm Id. FindKeyByAlgorithm returns -1 when
		/// there is none.
		/// </summary>
		protected internal bool PublicKeyAvailable(int Id)
		{
			TElSSHServer _Self = this;
			return _Self.FindKeyByAlgorithm((short)Id) != -1;
		}

		/// <summary>
		/// FUserName is recorded even when the attempt is not offered to the handler. The handler
		/// is asked only if AuthType has a bit set in the FAuthenticationTypes mask, and the result
		/// defaults to false.
		/// </summary>
		protected internal bool DoAuthAttempt(string Username, int AuthType)
		{
			bool Accept = false;
			FUserName = Username;
			if (((FAuthenticationTypes & AuthType) > 0) && (FOnAuthAttempt != null))
			{
				FOnAuthAttempt(this, Username, AuthType, ref Accept);
			}
			return Accept;
		}

		/// <summary>
		/// Validates a public key once per user and key. The cache key is Username followed by the
		/// key's MD5 fingerprint. A repeat of a cached pair is accepted without calling the handler
		/// or checking certificates again.
		/// </summary>
		protected internal bool DoAuthPublicKey(string Username, byte[] KeyBlob)
		{
			TElSSHServer _Self = this;
			bool Result = false;

			string key = Username + SBUtils.__Global.DigestToStr128(_Self.KeyFingerprintMD5(KeyBlob), true);
			var accept = false;
			var chainAccept = true;
			TElSSHKey K = null;
			object obj;
			if (FPassedKeys.IndexOf(key) < 0)
			{
				if (FOnAuthPublicKey != null)
				{
					var certStorage = new TElMemoryCertStorage((SBBaseClasses.Component)null);
					var ocspResponseStorage = new TElOCSPResponseStorage();
					try
					{
						try
						{
							try
							{
								// If the blob cannot be parsed, the method returns false, unless
								// DefaultExceptionHandler asks for a rethrow. The outer finally
								// blocks still free both storages.
								K = _Self.KeyBlob2Key(KeyBlob, certStorage, ocspResponseStorage);
							}
							catch (System.Exception E)
							{
								if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
									throw;
								return Result;
							}

							// The key object is valid only during this call, because it is freed
							// in the finally block that follows.
							FOnAuthPublicKey(this, Username, K, ref accept);
						}
						finally
						{
							if (K != null)
							{
								obj = K;
								SBUtils.__Global.FreeAndNil(ref obj);
								K = null;
							}
						}
						// Certificates gathered while parsing the blob are validated after the
						// handler runs. The pair is cached and the peer certificate is saved only
						// when both the handler and the chain accept.
						_Self.DoCertificateValidate(certStorage, ocspResponseStorage, ref chainAccept);
						if (accept && chainAccept)
						{
							FPassedKeys.Add(key);
							_Self.SavePeerCertificate(certStorage);
						}
					}
					finally
					{
						obj = ocspResponseStorage;
						SBUtils.__Global.FreeAndNil(ref obj);
						ocspResponseStorage = null;
						obj = certStorage;
						SBUtils.__Global.FreeAndNil(ref obj);
						certStorage = null;
					}
				}
			}
			else
			{
				// A cached pair needs no new check, and chainAccept keeps its initial value of
				// true.
				accept = true;
			}
			Result = accept && chainAccept;
			return Result;
		}

		/// <summary>
		/// Returns true only if a handler sets it. ForceChangePassword is cleared first so a
		/// previous value is not carried over.
		/// </summary>
		protected internal bool DoAuthPassword(string Username, string Password, ref bool ForceChangePassword)
		{
			bool Result = false;
			ForceChangePassword = false;
			if (FOnAuthPassword != null)
				FOnAuthPassword(this, Username, Password, ref Result, ref ForceChangePassword);

			return Result;
		}

		/// <summary>
		/// Checks host-based authentication through FOnAuthHostbased in the same way as
		/// DoAuthPublicKey, but nothing is cached. The peer certificate is saved whenever the chain
		/// is accepted, even if the handler rejects.
		/// </summary>
		protected internal bool DoAuthHostbased(string Username, string ClientUsername, string ClientHostname, byte[] KeyBlob)
		{
			SBSSHKeyStorage.TElSSHKey K = default(SBSSHKeyStorage.TElSSHKey);
			TElSSHServer _Self = this;
			bool Result = false;
			bool Accept = false;
			bool chainAccept = true;
			object obj;

			Accept = false;

			if (FOnAuthHostbased != null)
			{
				var certStorage = new TElMemoryCertStorage((SBBaseClasses.Component)null);
				var ocspResponseStorage = new TElOCSPResponseStorage();
				try
				{
					try
					{
						try
						{
							K = _Self.KeyBlob2Key(KeyBlob, certStorage, ocspResponseStorage);
						}
						catch (System.Exception E)
						{
							if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
								throw;
							return Result;
						}
						FOnAuthHostbased(this, Username, ClientUsername, ClientHostname, K, ref Accept);
					}
					finally
					{
						if (K != null)
						{
							obj = K;
							SBUtils.__Global.FreeAndNil(ref obj);
							K = null;
						}
					}
					_Self.DoCertificateValidate(certStorage, ocspResponseStorage, ref chainAccept);
					if (chainAccept)
					{
						_Self.SavePeerCertificate(certStorage);
					}
				}
				finally
				{
					obj = ocspResponseStorage;
					SBUtils.__Global.FreeAndNil(ref obj);
					ocspResponseStorage = null;
					obj = certStorage;
					SBUtils.__Global.FreeAndNil(ref obj);
					certStorage = null;
				}
			}

			Result = Accept && chainAccept;
			return Result;
		}

		/// <summary>
		/// Passes a keyboard-interactive round to the handler, which may change Name and
		/// Instruction and fill NewRequests and Echoes. The result is false when no handler is set.
		/// </summary>
		protected internal bool DoAuthKeyboardResponse(TElStringList Requests, TElStringList Responses, 
			ref string Name, ref string Instruction, TElStringList NewRequests, SBUtils.TElBits Echoes)
		{
			var accept = false;
			if (FOnAuthKeyboardResponse != null)
				FOnAuthKeyboardResponse(this,
					Requests,
					Responses,
					ref Name,
					ref Instruction,
					NewRequests,
					Echoes,
					ref accept);

			return accept;
		}

		/// <summary>
		/// Without a handler, password changes are refused.
		/// </summary>
		protected internal bool DoAuthPasswordChange(string Username, string OldPassword, string NewPassword)
		{
			bool accept = false;
			if (FOnAuthPasswordChange != null)
				FOnAuthPasswordChange(this, Username, OldPassword, NewPassword, ref accept);
			return accept;
		}
	}
}
