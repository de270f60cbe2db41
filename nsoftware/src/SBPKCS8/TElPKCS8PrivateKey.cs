/*
 * Reads and writes PKCS#8 private keys, plain or encrypted, optionally in PEM armour. Loading
 * strips a PEM envelope if there is one, tries the bytes as a plain key info, and if that fails
 * parses them as an encrypted wrapper and decrypts it with the passphrase, through PKCS#5 PBE or
 * an MD5-keyed RC4 scheme, into the same FKeyInfo. Saving reverses this: a non-empty passphrase
 * encrypts the encoded key info with the algorithm held in FAlgorithm, an empty one writes it
 * plainly, and the result is PEM-encoded unless told otherwise. FAlgorithm and FUseNewFeatures are
 * set by loading or by the setters, and they decide how the next save encrypts.
 */
using System;

using SBBaseClasses;
using SBPKCS5;
using SBRC4;
using static SBBaseClasses.__Global;
using static SBPKCS8.__Global;
using static SBUtils.__Global;

namespace SBPKCS8
{

	
	/// <summary>
	/// This class represents the complete PKCS#8 Private key. 
	/// </summary>
	public class TElPKCS8PrivateKey : TSBDisposableBase
	{
		/// <summary>
		/// RC4Algorithm is matched against GetAlgorithmByOID; UnencryptedAlgorithm is recorded
		/// after a plain load; UnknownAlgorithm is the reset value at the start of a load;
		/// PBEHashAlgorithm is passed to TElPKCS5PBE; PEMInvalidFormatError is the SBPEM.Decode
		/// result that LoadFromBuffer treats as input that isn't PEM.
		/// </summary>
		private const int RC4Algorithm = 28673;
		private const int UnencryptedAlgorithm = 28682;
		private const int UnknownAlgorithm = 65535;
		private const int PBEHashAlgorithm = 28929;
		private const int PEMInvalidFormatError = 7425;
		
		/// <summary>
		/// The plain key info: decrypted data is loaded into it, and it is what gets encrypted on
		/// save.
		/// </summary>
		private TElPKCS8PrivateKeyInfo FKeyInfo;
		/// <summary>
		/// The encrypted wrapper from the last load or encrypted save; the encryption paths write
		/// its fields directly.
		/// </summary>
		private TElPKCS8EncryptedPrivateKeyInfo FEncryptedKeyInfo;
		/// <summary>
		/// Algorithm for the next encrypted save, set by a load (the PBE algorithm, RC4Algorithm,
		/// UnencryptedAlgorithm, or UnknownAlgorithm if the load stopped early) or through
		/// SymmetricAlgorithm.
		/// </summary>
		private int FAlgorithm;
		/// <summary>
		/// Passed to TElPKCS5PBE on save; after loading a PBE-encrypted key it is true only for
		/// PBEv2.
		/// </summary>
		private bool FUseNewFeatures;
		
		
		/// <summary>
		/// Processed encrypted information.
		/// </summary>
		/// <param name="Password">Password to access encrypted PKCS#8.</param>
		/// <returns> Returns 0 on success or error number otherwise. </returns>
		private int ProcessEncryptedInfo(string Password)
		{
			int res;
			byte[] Buf2 = EmptyArray(), Key = null, Dest = null;
			TRC4Context RC4Context = default(TRC4Context);
			uint DecryptedSize;
			TElPKCS5PBE PBE = null;
			res = 0;
			// PBE algorithms are checked first; only OIDs that TElPKCS5PBE does not support are
			// compared with RC4.
			if (TElPKCS5PBE.IsAlgorithmSupported(FEncryptedKeyInfo.FEncryptionAlgorithm))
			{
				try
				{
					PBE = new TElPKCS5PBE(FEncryptedKeyInfo.FEncryptionAlgorithm, FEncryptedKeyInfo.FEncryptionAlgorithmParams);
					try
					{
						int DecryptedSize2 = 0;
						// The first Decrypt call, with no destination and a zero size, only
						// reports the needed size; the second decrypts into the sized buffer, and
						// Dest is then trimmed to the length the second call reports.
						PBE.Decrypt(FEncryptedKeyInfo.FEncryptedData, 0, FEncryptedKeyInfo.FEncryptedData == null ? 0 : FEncryptedKeyInfo.FEncryptedData.Length, Dest, 0, ref DecryptedSize2, Password);
						SetLength(ref Dest, DecryptedSize2);
						PBE.Decrypt(FEncryptedKeyInfo.FEncryptedData, 0, FEncryptedKeyInfo.FEncryptedData == null ? 0 : FEncryptedKeyInfo.FEncryptedData.Length, Dest, 0, ref DecryptedSize2, Password);
						SetLength(ref Dest, DecryptedSize2);
						// Remembering the algorithm and PBE version lets a later SaveToBuffer
						// re-encrypt with the same scheme.
						FAlgorithm = PBE.Algorithm;
						FUseNewFeatures = (int)PBE.Version == (int)TPBEVERSION.PBEv2;
					}
					finally
					{
						object PBEObj = PBE;
						FreeAndNil(ref PBEObj);
					}
				}
				catch (EElPKCS5UnsupportedError)
				{
					// Each PKCS#5 exception maps to its own PKCS#8 code; in these cases Dest stays
					// empty and FKeyInfo is not loaded.
					res = SB_PKCS8_ERROR_UNSUPPORTED_ALGORITHM;
				}
				catch (EElPKCS5InvalidParameterError)
				{
					res = SB_PKCS8_ERROR_INVALID_INTERNAL_PARAMS;
				}
				catch (EElPKCS5InvalidPasswordError)
				{
					res = SB_PKCS8_ERROR_INCORRECT_PASSWORD;
				}
				catch (Exception E)
				{
					// An exception that DefaultExceptionHandler flags is rethrown; any other
					// becomes SB_PKCS8_ERROR_UNKNOWN.
					if (DefaultExceptionHandler(E))
						throw;
					res = SB_PKCS8_ERROR_UNKNOWN;
				}
			}
			else if (SBConstants.__Global.GetAlgorithmByOID(FEncryptedKeyInfo.FEncryptionAlgorithm, false) == RC4Algorithm)
			{
				// The RC4 key is the 16-byte MD5 digest of the password's bytes; RC4 output is as
				// long as its input, so Dest is sized to the ciphertext.
				Buf2 = DigestToBinary128(SBMD.__Global.HashMD5(BytesOfString(Password)));
				SetLength(ref Key, 16);
				SBMove(Buf2, 0, Key, 0, 16);
				SBRC4.__Global.Initialize(ref RC4Context, Key);
				SetLength(ref Dest, FEncryptedKeyInfo.FEncryptedData == null ? 0 : FEncryptedKeyInfo.FEncryptedData.Length);
				DecryptedSize = (uint)(FEncryptedKeyInfo.FEncryptedData == null ? 0 : FEncryptedKeyInfo.FEncryptedData.Length);
				SBRC4.__Global.Decrypt(ref RC4Context, FEncryptedKeyInfo.FEncryptedData, ref Dest, DecryptedSize);
				FAlgorithm = RC4Algorithm;
			}
			else
			{
				// An unrecognised algorithm returns before FKeyInfo is touched.
				res = SB_PKCS8_ERROR_UNSUPPORTED_ALGORITHM;
				return res;
			}
		
			if (res == 0)
			{
				// The plaintext is parsed as a plain key info; a result that isn't ASN.1 at all is
				// reported as an incorrect password, because a wrong key yields bytes that don't
				// parse, while other parse errors such as INVALID_FORMAT pass through unchanged.
				res = FKeyInfo.LoadFromBuffer(Dest, 0, Dest == null ? 0 : Dest.Length);
				if (res == SB_PKCS8_ERROR_INVALID_ASN_SEQUENCE) 
					res = SB_PKCS8_ERROR_INCORRECT_PASSWORD;
			}
			ReleaseArray(ref Dest);
			return res;
		}
		
		private void SetSymmetricAlgorithm(int Value)
		{
			FAlgorithm = Value;
		}
		
		private void SetUseNewFeatures(bool Value)
		{
			FUseNewFeatures = Value;
		}
		
		private byte[] GetKeyMaterial()
		{
		    byte[] result;
			result = FKeyInfo.FPrivateKey;
			return result;
		}
		
		private void SetKeyMaterial(byte[] Value)
		{
			FKeyInfo.FPrivateKey = CloneArray(Value);
		}
		
		private byte[] GetKeyAlgorithm()
		{
		    byte[] result;
			result = FKeyInfo.FPrivateKeyAlgorithm;
			return result;
		}
		
		private void SetKeyAlgorithm(byte[] Value)
		{
			FKeyInfo.FPrivateKeyAlgorithm = CloneArray(Value);
		}
		
		private byte[] GetKeyAlgorithmParams()
		{
		    byte[] Result;
			Result = FKeyInfo.FPrivateKeyAlgorithmParams;
			return Result;
		}
		
		private void SetKeyAlgorithmParams(byte[] Value)
		{
			FKeyInfo.FPrivateKeyAlgorithmParams = CloneArray(Value);
		}
		
		
		/// <summary>
		/// Both inner objects are created here and owned by this instance; FAlgorithm keeps its
		/// default zero until a load or SymmetricAlgorithm sets it, and that zero is what GetPKCS5
		/// would receive.
		/// </summary>
		public TElPKCS8PrivateKey() : base()
		{
			FKeyInfo = new TElPKCS8PrivateKeyInfo();
			FEncryptedKeyInfo = new TElPKCS8EncryptedPrivateKeyInfo();
			FUseNewFeatures = false;
		}
		
		public override void Destroy()
		{
			// FreeAndNil takes an object reference, so each field is copied into Alg and the
			// nulled result is cast back into the field.
			object Alg = FKeyInfo;
			FreeAndNil(ref Alg);
			FKeyInfo = (TElPKCS8PrivateKeyInfo)Alg;
			Alg = FEncryptedKeyInfo;
			FreeAndNil(ref Alg);
			FEncryptedKeyInfo = (TElPKCS8EncryptedPrivateKeyInfo)Alg;
			base.Destroy();
		}
		

		/// <summary>
		/// Loads PKCS#8 from memory buffer.
		/// </summary>
		/// <param name="Buffer">Buffer to load from.</param>
		/// <param name="StartIndex">Index to start reading from.</param>
		/// <param name="Count">Number of bytes to read.</param>
		/// <param name="Passphrase">Passphrase to access encrypted PKCS#8.</param>
		/// <returns>Returns 0 on success or error number otherwise.</returns>
		public int LoadFromBuffer(byte[] Buffer, int StartIndex, int Count, string Passphrase="")
		{
			var res = 0;
			byte[] Buf = null;
			string Header = null;
			byte[] Buff;
			byte[] Decoded = null;
			// Reset so that an early failure leaves no algorithm from an earlier load.
			FAlgorithm = UnknownAlgorithm;
			var SourceCount = Count;
			// Buf gets the full input length, which is enough for any PEM decoding of it because
			// the base64 body decodes to fewer bytes than it occupies.
			SetLength(ref Buf, Count);
			Buff = CloneArray(Buffer, StartIndex, Count);
			Count = 0;
			
			// Two-pass PEM decode: the first call only reports the decoded size in Count, the
			// second fills Decoded.
			SBPEM.__Global.Decode(Buff, ref Decoded, Passphrase, ref Count, ref Header);
			SetLength(ref Decoded, Count);
			res = SBPEM.__Global.Decode(Buff, ref Decoded, Passphrase, ref Count, ref Header);
			SBMove(Decoded, 0, Buf, 0, Count);
			ReleaseArrays(ref Buff, ref Decoded);
			
			// 0 means a PEM envelope was removed; PEMInvalidFormatError means the input is not
			// PEM, so the raw bytes are used as they are; any other PEM error is returned at once.
			switch (res)
			{
				case 0:
					break;
				case PEMInvalidFormatError:
					Count = SourceCount;
					SetLength(ref Buf, Count);
					SBMove(Buffer, StartIndex, Buf, 0, Buf == null ? 0 : Buf.Length);
					break;
				default:
					return res;
			}
			try
			{
				// The plain format is tried first; if it fails for any reason the same bytes are
				// tried as an encrypted wrapper, and if that also fails its error is returned
				// instead of the first one.
				res = FKeyInfo.LoadFromBuffer(Buf, 0, Count);
				if (res != 0)
				{
					// Encrypted PKCS...
					res = FEncryptedKeyInfo.LoadFromBuffer(Buf, 0, Count);
					if (res != 0)
						return res;
					// On success this loads the decrypted key into FKeyInfo and sets FAlgorithm
					// and, for PBE, FUseNewFeatures.
					res = ProcessEncryptedInfo(Passphrase);
				}
				else
					FAlgorithm = UnencryptedAlgorithm;
			}
			finally
			{
				ReleaseArray(ref Buf);
			}
			
			return res;
		}
		
		/// <summary>
		/// Writes PKCS#8 to memory buffer.
		/// </summary>
		/// <param name="Buffer">Buffer to save into.</param>
		/// <param name="StartIndex">Index to start writing from.</param>
		/// <param name="Count">Number of bytes to be written.</param>
		/// <param name="Passphrase">Passphrase to access encrypted PKCS#8.</param>
		/// <param name="UsePEMEnvelope">Defines whether output data must be in PEM envelope.</param>
		/// <returns>Returns 0 on success or error number otherwise.</returns>
		public int SaveToBuffer(byte[] Buffer, int StartIndex, ref int Count, string Passphrase="", bool UsePEMEnvelope=true)
		{
			int Len, res;
			bool encrypted;
			TElPKCS5PBE Alg = null;
			byte[] Buf = null;
			byte[] Buf1 = null;
			string AHeaderString;
			byte[] Buf2;
			TRC4Context RC4Context2 = default(TRC4Context);
			Buf2 = EmptyArray();
			// Nothing is saved if the key info has no algorithm OID.
			if ((FKeyInfo.FPrivateKeyAlgorithm == null ? 0 : FKeyInfo.FPrivateKeyAlgorithm.Length) == 0)
				return SB_PKCS8_ERROR_UNSUPPORTED_ALGORITHM;
			// Only a non-empty passphrase turns on encryption; a null or empty passphrase writes
			// the key unencrypted whatever FAlgorithm holds.
			encrypted = (Passphrase == null ? 0 : Passphrase.Length) > 0;
			if (encrypted)
			{
				// RC4 is used only when FAlgorithm equals RC4Algorithm, e.g. after loading an
				// RC4-encrypted key; every other value goes through PKCS#5.
				if (FAlgorithm == RC4Algorithm)
				{
					Len = 0;
					// Two-pass encode: with Len 0 the key info's SaveToBuffer returns false and
					// reports the required size in Len, and the second call fills the sized
					// buffer.
					FKeyInfo.SaveToBuffer(Buf, 0, ref Len);
					SetLength(ref Buf, Len);
					FKeyInfo.SaveToBuffer(Buf, 0, ref Len);
					SetLength(ref Buf, Len);
					// Same MD5-of-passphrase key as the RC4 branch of ProcessEncryptedInfo, so the
					// output loads back with the same passphrase.
					Buf2 = DigestToBinary128(SBMD.__Global.HashMD5(BytesOfString(Passphrase)));
					SBRC4.__Global.Initialize(ref RC4Context2, Buf2);
					SetLength(ref FEncryptedKeyInfo.FEncryptedData, Len);
					SetLength(ref Buf1, Len);
					// symmetric encryption...
					SBRC4.__Global.Encrypt(ref RC4Context2, Buf, ref Buf1, (uint)Len);
					SBMove(Buf1, 0, FEncryptedKeyInfo.FEncryptedData, 0, Len);
					ReleaseArray(ref Buf1, true);
					// The RC4 identifier is stored with an empty parameter array.
					FEncryptedKeyInfo.FEncryptionAlgorithmParams = EmptyArray();
					FEncryptedKeyInfo.FEncryptionAlgorithm = (byte[])SBConstants.__Global.SB_OID_RC4;
				}
				else
				{
					// embedded PKCS#8...
					// encrypt as PKCS8
					Len = 0;
					FKeyInfo.SaveToBuffer(Buf, 0, ref Len);
					SetLength(ref Buf, Len);
					// now save the data...
					FKeyInfo.SaveToBuffer(Buf, 0, ref Len);
					SetLength(ref Buf, Len);
					// GetPKCS5 builds the PBE object from FAlgorithm and FUseNewFeatures; null
					// means that combination was rejected.
					Alg = this.GetPKCS5();
					if (Alg == null)
						return SB_PKCS8_ERROR_UNSUPPORTED_ALGORITHM;
					try
					{
						try
						{
							// call encryption to calculate size...
							int Size2 = 0;
							// As when decrypting, the first Encrypt call only measures and the
							// second fills Buf1.
							Alg.Encrypt(Buf, 0, Len, Buf1, 0, ref Size2, Passphrase);
							SetLength(ref Buf1, Size2);
							Alg.Encrypt(Buf, 0, Len, Buf1, 0, ref Size2, Passphrase);
							SetLength(ref Buf1, Size2);
							// The OID and parameters are read from the PBE object after encrypting
							// and stored with the ciphertext in the wrapper.
							FEncryptedKeyInfo.FEncryptionAlgorithm = CloneArray(Alg.EncryptionAlgorithmOID);
							FEncryptedKeyInfo.FEncryptionAlgorithmParams = CloneArray(Alg.EncryptionAlgorithmParams);
							FEncryptedKeyInfo.FEncryptedData = CloneArray(Buf1);
						}
						finally
						{
							object AlgObj = Alg;
							FreeAndNil(ref AlgObj);
						}
					}
					catch (Exception E)
					{
						// An encryption exception that DefaultExceptionHandler doesn't flag for
						// rethrow is reported as an unsupported algorithm.
						if (DefaultExceptionHandler(E))
							throw;
						return SB_PKCS8_ERROR_UNSUPPORTED_ALGORITHM;
					}
				}
			
				// The filled wrapper is encoded into Buf1 with the same measure-then-fill pattern,
				// and the PEM label is chosen to match.
				Len = 0;
				FEncryptedKeyInfo.SaveToBuffer(Buf1, 0, ref Len);
				SetLength(ref Buf1, Len);
				FEncryptedKeyInfo.SaveToBuffer(Buf1, 0, ref Len);				
				AHeaderString = "ENCRYPTED PRIVATE KEY";
			}
			else
			{
				Len = 0;
				FKeyInfo.SaveToBuffer(Buf1, 0, ref Len);
				SetLength(ref Buf1, Len);
				FKeyInfo.SaveToBuffer(Buf1, 0, ref Len);
				SetLength(ref Buf1, Len);
				AHeaderString = "PRIVATE KEY";
			}
			// now wrap it if needed...
			if (UsePEMEnvelope)
			{
				// PEM-encodes the encoded bytes in Buf1 into Buf, measuring first, then checks the
				// final length against the caller's Count.
				Len = 0;
				SBPEM.__Global.Encode(Buf1, ref Buf, ref Len, AHeaderString, false, "");
				SetLength(ref Buf, Len);
				SBPEM.__Global.Encode(Buf1, ref Buf, ref Len, AHeaderString, false, "");
				// Count always receives the needed length, so after
				// SB_PKCS8_ERROR_BUFFER_TOO_SMALL the caller can resize and call again; e.g. Count
				// 500 with 700 bytes of PEM returns the error and sets Count to 700.
				if (Len > Count)
					res = SB_PKCS8_ERROR_BUFFER_TOO_SMALL;
				else
				{
					SBMove(Buf, 0, Buffer, StartIndex, Len);
					ReleaseArray(ref Buf);
					res = 0;
				}
				Count = Len;
			}
			else
			{
				// Without PEM, Len still holds the length from the last encode into Buf1, and that
				// is what is checked and copied.
				if (Len > Count)
					res = SB_PKCS8_ERROR_BUFFER_TOO_SMALL;
				else
				{
					SBMove(Buf1, 0, Buffer, StartIndex, Len);
					ReleaseArray(ref Buf1);
					res = 0;
				}
				Count = Len;
			}
			return res;
		}
		
		

		/// <summary>
		/// Sets symmetric algorithm used to encrypt the private key.
		/// </summary>
		public int SymmetricAlgorithm
		{
			// Write-only; on save the value is compared with RC4Algorithm and otherwise passed to
			// TElPKCS5PBE, and loading an encrypted key overwrites it.
			set
			{
			    TElPKCS8PrivateKey Stub = this;
				Stub.SetSymmetricAlgorithm(value);
			}
		}
		
		/// <summary>
		/// Sets flag that defines which API will be used to encrypt PKCS#8.
		/// </summary>
		public bool UseNewFeatures
		{
			// Write-only; loading a PBE-encrypted key overwrites it with whether that key used
			// PBEv2.
			set
			{
			    TElPKCS8PrivateKey Stub = this;
				Stub.SetUseNewFeatures(value);
			}
		}
		
		/// <summary>
		/// Raw private key.
		/// </summary>
		public byte[] KeyMaterial
		{
			// Reads and writes the OCTET STRING content of FKeyInfo; a later load replaces it.
			get
			{
			    TElPKCS8PrivateKey Stub = this;
				return Stub.GetKeyMaterial();
			}
			set
			{
			    TElPKCS8PrivateKey Stub = this;
				Stub.SetKeyMaterial(value);
			}
		}
		
		/// <summary>
		/// 	Stores algorithm identifier associated with the private key.
		/// </summary> 
		public byte[] KeyAlgorithm
		{
			get
			{
			    TElPKCS8PrivateKey Stub = this;
				return Stub.GetKeyAlgorithm();
			}
			set
			{
				TElPKCS8PrivateKey Stub = this;
				Stub.SetKeyAlgorithm(value);
			}
		}
		
		/// <summary>
		///  Stores algorithm identifier parameters associated with the private key.
		/// </summary>
		public byte[] KeyAlgorithmParams
		{
			get
			{
			    TElPKCS8PrivateKey Stub = this;
				return Stub.GetKeyAlgorithmParams();
			}
			set
			{
				TElPKCS8PrivateKey Stub = this;
				Stub.SetKeyAlgorithmParams(value);
			}
		}
		/// <summary>
		/// Builds a PBE object from FAlgorithm with the fixed PBEHashAlgorithm; it returns null
		/// when construction throws an exception that DefaultExceptionHandler does not flag, and
		/// the caller must free the object returned.
		/// </summary>
		public TElPKCS5PBE GetPKCS5()
		{
			TElPKCS5PBE result = null;
			try
			{
				result = new TElPKCS5PBE(FAlgorithm, PBEHashAlgorithm, FUseNewFeatures);
			}
			catch (Exception E)
			{
				if (DefaultExceptionHandler(E))
					throw;
				else
					return null;
			}
			return result;
		}
		
	}

    
}
