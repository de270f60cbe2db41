/*
 * Encrypts a loaded office document with a password, choosing an encryption handler from the
 * document's format and the selected encryption type. Settings live in protected fields. They are
 * exposed both as properties and by name through GetConfigProperty/SetConfigProperty, and Encrypt
 * applies them to a newly created handler. Encrypt checks the output target and document state,
 * attaches the handler to FOfficeDocument and fires a BeforeEncrypt event. It then writes to
 * OutputFileName, to OutputStream, or to an in-memory buffer exposed as OutputBytes, with
 * BeforeTransaction/AfterTransaction bracketing the work.
 */
using System;
using ZalreNo.Base;
#pragma warning disable 109


namespace ZalreNo.OfficeEncryptor
{
	[SBComponentAttribute("OfficeEncryptor", 4357, "")]
	public class TSBOfficeEncryptor : TSBOfficeEncryptorComponentBase
	{
		/// <summary>
		/// Values accepted by EncryptionType. With 0, Encrypt picks the handler from the document
		/// format alone: a binary document gets the RC4 CryptoAPI handler and an OpenXML document
		/// gets the standard handler.
		/// </summary>
		private const int ENCRYPTION_TYPE_DEFAULT = 0;
		private const int ENCRYPTION_TYPE_BINARY_RC4 = 1;
		private const int ENCRYPTION_TYPE_BINARY_RC4_CRYPTOAPI = 2;
		private const int ENCRYPTION_TYPE_OPENXML_STANDARD = 3;
		private const int ENCRYPTION_TYPE_OPENXML_AGILE = 4;
		private const int ENCRYPTION_TYPE_OPENDOCUMENT = 5;

		/// <summary>
		/// Set by the constructor only when the owner is an SBOfficeEncryptorComponentBase;
		/// otherwise it stays null.
		/// </summary>
		protected SBOfficeEncryptorComponentBase FInstance;
		protected string FOutputFileName;
		protected System.IO.Stream FOutputStream;
		/// <summary>
		/// Filled only when Encrypt writes to neither a file nor a caller stream, and reset at the
		/// start of every Encrypt call.
		/// </summary>
		protected byte[] FOutputBytes;
		protected string FPassword;
		protected int FEncryptionType;
		/// <summary>
		/// 0 means no explicit choice, and Encrypt then substitutes a per-format default cipher id.
		/// This field is not read for binary documents.
		/// </summary>
		protected int FEncryptionAlgorithm;
		/// <summary>
		/// Read only by the binary RC4 CryptoAPI branch of Encrypt, together with
		/// FHardenedKeyGeneration.
		/// </summary>
		protected bool FEncryptDocumentProperties;
		protected bool FHardenedKeyGeneration;
		/// <summary>
		/// Backs RC4KeyBits and is passed only to the binary RC4 CryptoAPI handler as KeyLength.
		/// </summary>
		protected int FKeyLength;
		/// <summary>
		/// Hash id given to both the OpenXML agile handler and its password key encryptor.
		/// </summary>
		protected int FHashAlgorithm;
		/// <summary>
		/// Applied to both the agile handler and its password key encryptor.
		/// </summary>
		protected int FSaltSize;
		/// <summary>
		/// Used only by the agile password key encryptor.
		/// </summary>
		protected int FSpinCount;
		/// <summary>
		/// The checksum and start-key hash ids are used only for OpenDocument output.
		/// </summary>
		protected int FChecksumAlgorithm;
		protected int FStartKeyGenerationAlgorithm;

		/// <summary>
		/// Pairs each explicit encryption type with the one document format it supports. Type 0
		/// returns true for any format, so only explicit types can fail; for example, type 4 on a
		/// binary document returns false and Encrypt raises.
		/// </summary>
		protected bool IsEncryptionTypeCompatible()
		{
			switch (FEncryptionType)
			{
				case ENCRYPTION_TYPE_BINARY_RC4:
				case ENCRYPTION_TYPE_BINARY_RC4_CRYPTOAPI:
					return FOfficeDocument.DocumentFormat == SBTypes.TSBOfficeDocFormat.Binary;
				case ENCRYPTION_TYPE_OPENXML_STANDARD:
				case ENCRYPTION_TYPE_OPENXML_AGILE:
					return FOfficeDocument.DocumentFormat == SBTypes.TSBOfficeDocFormat.OpenXml;
				case ENCRYPTION_TYPE_OPENDOCUMENT:
					return FOfficeDocument.DocumentFormat == SBTypes.TSBOfficeDocFormat.OpenDocument;
				default:
					return true;
			}
		}

		public string OutputFileName
		{
			get { return FOutputFileName; }
			set { FOutputFileName = value; }
		}

		public System.IO.Stream OutputStream
		{
			get { return FOutputStream; }
			set { FOutputStream = value; }
		}

		public byte[] OutputBytes
		{
			get { return FOutputBytes; }
		}

		public string Password
		{
			get { return FPassword; }
			set { FPassword = value; }
		}

		public int EncryptionType
		{
			get { return FEncryptionType; }
			// Out-of-range values, such as -1 or 6, silently reset the type to 0 instead of
			// raising.
			set
			{
				if (value >= 0 && value <= ENCRYPTION_TYPE_OPENDOCUMENT)
				{
					FEncryptionType = value;
				}
				else
				{
					FEncryptionType = ENCRYPTION_TYPE_DEFAULT;
				}
			}
		}

		public string EncryptionAlgorithm
		{
			// A stored 0 is reported as "Default" rather than passed to CipherToName.
			get
			{
				if (FEncryptionAlgorithm != 0)
				{
					return SBOfficeAlgorithms.CipherToName(FEncryptionAlgorithm);
				}
				return "Default";
			}
			set
			{
				// Null, empty or "default" (checked via StringCompareIgnoreCase) store 0, so
				// Encrypt falls back to the format's default cipher; any other name goes through
				// NameToCipher.
				if (string.IsNullOrEmpty(value) || SBStrUtils.__Global.StringCompareIgnoreCase(value, "default") == 0)
				{
					FEncryptionAlgorithm = 0;
				}
				else
				{
					FEncryptionAlgorithm = SBOfficeAlgorithms.NameToCipher(value);
				}
			}
		}

		public bool EncryptDocumentProperties
		{
			get { return FEncryptDocumentProperties; }
			set { FEncryptDocumentProperties = value; }
		}

		public int RC4KeyBits
		{
			get { return FKeyLength; }
			set { FKeyLength = value; }
		}

		public bool HardenedKeyGeneration
		{
			get { return FHardenedKeyGeneration; }
			set { FHardenedKeyGeneration = value; }
		}

		/// <summary>
		/// Unlike EncryptionAlgorithm, hash-valued properties have no "Default" sentinel, and the
		/// stored id always goes through HashToName/NameToHash.
		/// </summary>
		public string HashAlgorithm
		{
			get { return SBOfficeAlgorithms.HashToName(FHashAlgorithm); }
			set { FHashAlgorithm = SBOfficeAlgorithms.NameToHash(value); }
		}

		public int SaltSize
		{
			get { return FSaltSize; }
			set { FSaltSize = value; }
		}

		public int SpinCount
		{
			get { return FSpinCount; }
			set { FSpinCount = value; }
		}

		public string ChecksumAlgorithm
		{
			get { return SBOfficeAlgorithms.HashToName(FChecksumAlgorithm); }
			set { FChecksumAlgorithm = SBOfficeAlgorithms.NameToHash(value); }
		}

		public string StartKeyGenerationAlgorithm
		{
			get { return SBOfficeAlgorithms.HashToName(FStartKeyGenerationAlgorithm); }
			set { FStartKeyGenerationAlgorithm = SBOfficeAlgorithms.NameToHash(value); }
		}

		/// <summary>
		/// Exposes the advanced settings by name, and the algorithm-valued ones pass through
		/// AlgorithmToConfigStr. Any unrecognised name falls through to the base class.
		/// </summary>
		protected override string GetConfigProperty(string Name)
		{
			if (SBStrUtils.__Global.StringEquals(Name, "EncryptDocumentProperties", true))
			{
				return BoolToStr(EncryptDocumentProperties);
			}
			else if (SBStrUtils.__Global.StringEquals(Name, "HardenedKeyGeneration", true))
			{
				return BoolToStr(HardenedKeyGeneration);
			}
			else if (SBStrUtils.__Global.StringEquals(Name, "RC4KeyBits", true))
			{
				return IntToStr(RC4KeyBits);
			}
			else if (SBStrUtils.__Global.StringEquals(Name, "HashAlgorithm", true))
			{
				return AlgorithmToConfigStr(HashAlgorithm);
			}
			else if (SBStrUtils.__Global.StringEquals(Name, "SaltSize", true))
			{
				return IntToStr(SaltSize);
			}
			else if (SBStrUtils.__Global.StringEquals(Name, "SpinCount", true))
			{
				return IntToStr(SpinCount);
			}
			else if (SBStrUtils.__Global.StringEquals(Name, "ChecksumAlgorithm", true))
			{
				return AlgorithmToConfigStr(ChecksumAlgorithm);
			}
			else if (SBStrUtils.__Global.StringEquals(Name, "StartKeyGenerationAlgorithm", true))
			{
				return AlgorithmToConfigStr(StartKeyGenerationAlgorithm);
			}
			return base.GetConfigProperty(Name);
		}

		/// <summary>
		/// Mirrors GetConfigProperty. The boolean and integer parsers receive the current value as
		/// their fallback argument, and integer settings are parsed as 64-bit before being cast to
		/// int.
		/// </summary>
		protected override void SetConfigProperty(string Name, string Value)
		{
			if (SBStrUtils.__Global.StringEquals(Name, "EncryptDocumentProperties", true))
			{
				EncryptDocumentProperties = StrToBool(Value, EncryptDocumentProperties);
			}
			else if (SBStrUtils.__Global.StringEquals(Name, "HardenedKeyGeneration", true))
			{
				HardenedKeyGeneration = StrToBool(Value, HardenedKeyGeneration);
			}
			else if (SBStrUtils.__Global.StringEquals(Name, "RC4KeyBits", true))
			{
				RC4KeyBits = (int)StrToInt64(Value, RC4KeyBits);
			}
			else if (SBStrUtils.__Global.StringEquals(Name, "HashAlgorithm", true))
			{
				HashAlgorithm = ConfigStrToAlgorithm(Value);
			}
			else if (SBStrUtils.__Global.StringEquals(Name, "SaltSize", true))
			{
				SaltSize = (int)StrToInt64(Value, SaltSize);
			}
			else if (SBStrUtils.__Global.StringEquals(Name, "SpinCount", true))
			{
				SpinCount = (int)StrToInt64(Value, SpinCount);
			}
			else if (SBStrUtils.__Global.StringEquals(Name, "ChecksumAlgorithm", true))
			{
				ChecksumAlgorithm = ConfigStrToAlgorithm(Value);
			}
			else if (SBStrUtils.__Global.StringEquals(Name, "StartKeyGenerationAlgorithm", true))
			{
				StartKeyGenerationAlgorithm = ConfigStrToAlgorithm(Value);
			}
			else
			{
				base.SetConfigProperty(Name, Value);
			}
		}

		/// <summary>
		/// Defaults are type and cipher 0 (resolved per format in Encrypt), a 128-bit RC4 key, a
		/// 16-byte salt and 100000 spins. One hash id is shared by the hash, checksum and start-key
		/// settings.
		/// </summary>
		public TSBOfficeEncryptor(object AOwner, object AHost) : base(AOwner, AHost)
		{
			if (AOwner is SBOfficeEncryptorComponentBase)
			{
				FInstance = (SBOfficeEncryptorComponentBase)AOwner;
			}
			OutputFileName = "";
			OutputStream = null;
			FEncryptionType = (int)(0);
			FEncryptionAlgorithm = (int)(0);
			FPassword = "";
			FEncryptDocumentProperties = true;
			FHardenedKeyGeneration = true;
			FKeyLength = (int)(128);
			FSaltSize = 16;
			FSpinCount = 100000;
			FHashAlgorithm = 28932;
			FChecksumAlgorithm = 28932;
			FStartKeyGenerationAlgorithm = 28932;
			TSBTaggedTrialInfo.Instance().CheckExpired();
		}

		public override void Dispose()
		{
			base.Dispose();
		}

		/// <summary>
		/// Boxes the reference into an object so SBUtils.FreeAndNil can be called on any class
		/// type. It then writes whatever that call leaves back into the caller's variable.
		/// </summary>
		private static void FreeAndNil<T>(ref T Obj) where T : class
		{
			object Temp = Obj;
			SBUtils.FreeAndNil(ref Temp);
			Obj = (T)Temp;
		}


		[SBMethodAttribute("Encrypt")]
		public void Encrypt()
		{
			TSBOfficeEncryptor thisObj = (TSBOfficeEncryptor)(this);
			// Setting both targets is rejected before BeforeTransaction, so this error does not
			// reach the AfterTransaction in the finally below.
			if (!SBUtils.IsEmpty(OutputFileName) && OutputStream != null)
			{
				SBUtils.RaiseError(1048578, "Either output filename or output stream should be specified, but not both");
			}
			System.IO.Stream FStr;
			SBOfficeSecurity.TElOfficeBinaryRC4EncryptionHandler FOfficeBinaryRC4EncryptionHandler = null;
			SBOfficeSecurity.TElOfficeBinaryRC4CryptoAPIEncryptionHandler FOfficeBinaryRC4CryptoAPIEncryptionHandler = null;
			SBOfficeSecurity.TElOfficeOpenXMLStandardEncryptionHandler FOpenXMLStandardEncryptionHandler = null;
			SBOfficeSecurity.TElOfficeOpenXMLAgileEncryptionHandler FOpenXMLAgileEncryptionHandler = null;
			SBOfficeSecurity.TElOpenOfficeEncryptionHandler FOpenOfficeEncryptionHandler = null;
			int i = 0;
			SBOfficeSecurity.TElOfficeOpenXMLPasswordKeyEncryptor TempKeyEncryptor = null;
			// Cleared first so that a failed call, or one targeting a file or stream, does not
			// leave bytes from an earlier call.
			this.FOutputBytes = SBUtils.EmptyBuffer();
			thisObj.BeforeTransaction();
			try
			{
				// Errors raised from here to the handler setup propagate out, but the outer
				// finally still runs AfterTransaction and frees the handlers.
				if (FOfficeDocument.IsEncrypted)
				{
					SBUtils.RaiseError(24117253, "The document is already encrypted");
				}
				if (!FOfficeDocument.Encryptable)
				{
					SBUtils.RaiseError(24117254, "The document cannot be encrypted");
				}
				if (!thisObj.IsEncryptionTypeCompatible())
				{
					SBUtils.RaiseError(1048578, "Selected encryption type cannot be used with the document format");
				}
				if (FOfficeDocument.DocumentFormat == SBTypes.TSBOfficeDocFormat.Binary)
				{
					// Any other type reaching here, including 0, uses the CryptoAPI handler. Only
					// that handler takes the key length, document-properties and hardened-key
					// settings.
					if (FEncryptionType == ENCRYPTION_TYPE_BINARY_RC4)
					{
						FOfficeBinaryRC4EncryptionHandler = new SBOfficeSecurity.TElOfficeBinaryRC4EncryptionHandler((SBBaseClasses.TSBComponentBase)null);
						FOfficeBinaryRC4EncryptionHandler.Password = FPassword;
						FOfficeDocument.EncryptionHandler = FOfficeBinaryRC4EncryptionHandler;
					}
					else
					{
						FOfficeBinaryRC4CryptoAPIEncryptionHandler = new SBOfficeSecurity.TElOfficeBinaryRC4CryptoAPIEncryptionHandler((SBBaseClasses.TSBComponentBase)null);
						FOfficeBinaryRC4CryptoAPIEncryptionHandler.KeyLength = FKeyLength;
						FOfficeBinaryRC4CryptoAPIEncryptionHandler.EncryptDocumentProperties = FEncryptDocumentProperties;
						FOfficeBinaryRC4CryptoAPIEncryptionHandler.HardenedKeyGeneration = FHardenedKeyGeneration;
						FOfficeBinaryRC4CryptoAPIEncryptionHandler.Password = FPassword;
						FOfficeDocument.EncryptionHandler = FOfficeBinaryRC4CryptoAPIEncryptionHandler;
					}
				}
				else if (FOfficeDocument.DocumentFormat == SBTypes.TSBOfficeDocFormat.OpenXml)
				{

					// Only an explicit agile type selects the agile handler; both 0 and the
					// standard type use the standard handler.
					if (FEncryptionType == ENCRYPTION_TYPE_OPENXML_AGILE)
					{
						FOpenXMLAgileEncryptionHandler = new SBOfficeSecurity.TElOfficeOpenXMLAgileEncryptionHandler((SBBaseClasses.TSBComponentBase)null);
						if (FEncryptionAlgorithm == (int)(0))
						{
							FOpenXMLAgileEncryptionHandler.CipherAlgorithm = 28679;
						}
						else
						{
							FOpenXMLAgileEncryptionHandler.CipherAlgorithm = FEncryptionAlgorithm;
						}
						FOpenXMLAgileEncryptionHandler.HashAlgorithm = FHashAlgorithm;
						FOpenXMLAgileEncryptionHandler.SaltSize = FSaltSize;

						// The password is attached as a key encryptor at the returned index. Its
						// cipher copies the handler's already resolved cipher, so CipherAlgorithm
						// must be set before this point.
						i = FOpenXMLAgileEncryptionHandler.AddPasswordKeyEncryptor(FPassword);
						TempKeyEncryptor = (SBOfficeSecurity.TElOfficeOpenXMLPasswordKeyEncryptor)(FOpenXMLAgileEncryptionHandler[i] as SBOfficeSecurity.TElOfficeOpenXMLPasswordKeyEncryptor);
						TempKeyEncryptor.CipherAlgorithm = FOpenXMLAgileEncryptionHandler.CipherAlgorithm;
						TempKeyEncryptor.HashAlgorithm = FHashAlgorithm;
						TempKeyEncryptor.SpinCount = FSpinCount;
						TempKeyEncryptor.SaltSize = FSaltSize;
						FOfficeDocument.EncryptionHandler = FOpenXMLAgileEncryptionHandler;
					}
					else
					{
						FOpenXMLStandardEncryptionHandler = new SBOfficeSecurity.TElOfficeOpenXMLStandardEncryptionHandler((SBBaseClasses.TSBComponentBase)null);
						if (FEncryptionAlgorithm == (int)(0))
						{
							FOpenXMLStandardEncryptionHandler.EncryptionAlgorithm = 28679;
						}
						else
						{
							FOpenXMLStandardEncryptionHandler.EncryptionAlgorithm = FEncryptionAlgorithm;
						}
						FOpenXMLStandardEncryptionHandler.Password = FPassword;
						FOfficeDocument.EncryptionHandler = FOpenXMLStandardEncryptionHandler;
					}
				}
				else if (FOfficeDocument.DocumentFormat == SBTypes.TSBOfficeDocFormat.OpenDocument)
				{
					// For OpenDocument, the encryption type is consulted only by the compatibility
					// check. A cipher of 0 maps to this format's own default id.
					FOpenOfficeEncryptionHandler = new SBOfficeSecurity.TElOpenOfficeEncryptionHandler((SBBaseClasses.TSBComponentBase)null);
					if (FEncryptionAlgorithm == (int)(0))
					{
						FOpenOfficeEncryptionHandler.EncryptionAlgorithm = 28688;
					}
					else
					{
						FOpenOfficeEncryptionHandler.EncryptionAlgorithm = FEncryptionAlgorithm;
					}
					FOpenOfficeEncryptionHandler.ChecksumAlgorithm = FChecksumAlgorithm;
					FOpenOfficeEncryptionHandler.StartKeyGenerationAlgorithm = FStartKeyGenerationAlgorithm;
					FOpenOfficeEncryptionHandler.Password = FPassword;
					FOfficeDocument.EncryptionHandler = FOpenOfficeEncryptionHandler;
				}
				else
				{
					// Reached for any format other than the three handled above.
					SBUtils.RaiseError(24117250, "Unsupported document format");
				}

				// Errors from the event or from encryption are caught below and passed to
				// ShowError instead of propagating. The event fires after the handler is attached,
				// so listeners see the configured document.
				try
        {
          thisObj.FireEvent(0, "OfficeEncryptor.BeforeEncrypt.OfficeDocument", FOfficeDocument);

          // A file name takes priority; its stream is created here and freed once encryption ends.
          if (!SBUtils.IsEmpty(OutputFileName))
					{
						FStr = SBComponentUtils.CreateFileStream(OutputFileName);
						try
						{
							FOfficeDocument.EncryptTo(FStr);
						}
						finally
						{
							FreeAndNil(ref FStr);
						}
					}
					else
					{
						// With neither a file name nor a stream set, the document is encrypted
						// into a temporary MemoryStream whose bytes are copied to OutputBytes
						// before it is freed.
						if (OutputStream == null)
						{
							FStr = new System.IO.MemoryStream();
						}
						else
						{
							FStr = OutputStream;
						}
						try
						{
							FOfficeDocument.EncryptTo(FStr);
							// The cast holds because, with no OutputStream, FStr is the
							// MemoryStream created above.
							if (OutputStream == null)
							{
								this.FOutputBytes = ((System.IO.MemoryStream)FStr).ToArray();
							}
						}
						finally
						{
							// The caller's OutputStream is left open for the caller; only the
							// temporary MemoryStream is freed.
							if (FStr != null && FStr != OutputStream)
							{
								FreeAndNil(ref FStr);
							}
						}
					}
				}
				catch (Exception E)
				{
					SBComponentUtils.ShowError(E);
				}
			}
			finally
			{
				// Handlers that were never created are still null when passed to FreeAndNil here.
				thisObj.AfterTransaction();
				FreeAndNil(ref FOfficeBinaryRC4EncryptionHandler);
				FreeAndNil(ref FOfficeBinaryRC4CryptoAPIEncryptionHandler);
				FreeAndNil(ref FOpenXMLStandardEncryptionHandler);
				FreeAndNil(ref FOpenXMLAgileEncryptionHandler);
				FreeAndNil(ref FOpenOfficeEncryptionHandler);
			}
		}

	}
}
