/*
 * Encrypts data taken from a file name, a caller's stream or a byte array, and writes it to a
 * file, a caller's stream or an in-memory byte array. Some getter and setter pairs keep the
 * source, destination, key, certificate and temp path in fields. The others pass straight through
 * to the wrapped encryptor, and a7 and a8 expose five of those options by name as text. Encrypt
 * checks the chosen sources, builds a memory certificate store around the stored certificate, and
 * opens the streams. It then picks key-based or certificate-based encryption by whether the key is
 * non-empty, and a9 releases the encryptor and certificate before the base class does its own
 * release.
 */
using System;
using System.IO;

namespace ZalreNo.MessageEncryptor
{

	/// <summary>
	/// Most settings live on the wrapped encryptor, so reading them reflects its current state;
	/// only the file names, streams, byte arrays, key, certificate and temp path are held by this
	/// class.
	/// </summary>
	[sbx200hn("MessageEncryptor", 279, "")]
	public class MessageEncryptorComponent : sbx200hz
	{
        /// <summary>
        /// Created once in the constructor and handed to sbx200hu.a in a9; every encryption option
        /// getter and setter reads or writes it directly.
        /// </summary>
        protected SBMessages.TElMessageEncryptor encryptor;
        /// <summary>
        /// When non-empty, Encrypt passes this key to the key-based Encrypt overload, though a set
        /// certificate is still put into the store.
        /// </summary>
        protected byte[] key;
        protected string inputFile;
        protected string outputFile;
        /// <summary>
        /// Caller-owned streams: Encrypt reads or writes through them but, unlike the streams it
        /// opens itself, never passes them to sbx200hu.a in its cleanup.
        /// </summary>
        protected Stream inputStream;
        protected Stream outputStream;
        protected byte[] inputBytes;
        /// <summary>
        /// Holds the result of the last Encrypt call only when neither an output file nor an output
        /// stream was chosen.
        /// </summary>
        protected byte[] outputBytes;
        protected string tempPath;
        /// <summary>
        /// The component's own object made in SetEncryptionCertificate, so it can be handed to
        /// sbx200hu.a without touching the caller's object.
        /// </summary>
        protected sbx200v certificate;
        public bool GetUseUndefSize()
        {
            bool result = this.encryptor.UseUndefSize;
            return result;
        }

        public void SetUseUndefSize(bool A_0)
        {
            this.encryptor.UseUndefSize = A_0;
        }

        public bool GetNoOuterContentInfo()
        {
            // Value 2 of EncryptionOptions carries this flag; for example options 3 gives 3 & 2 =
            // 2, so true, while options 1 gives 0, so false.
            bool result = ((int)this.encryptor.EncryptionOptions & 2) == 2;
            return result;
        }

        public void SetNoOuterContentInfo(bool A_0)
        {
            if (A_0)
            {
                // ORing sets value 2 without disturbing other option bits, e.g. 1 becomes 3.
                this.encryptor.EncryptionOptions = (short)((int)this.encryptor.EncryptionOptions | 2);
            }
            else
            {
                // -3 in two's complement has every bit set except value 2, so ANDing clears only
                // that bit: options 3 becomes 1.
                this.encryptor.EncryptionOptions = (short)((int)this.encryptor.EncryptionOptions & -3);
            }
        }

        public bool GetUseOAEP()
        {
            bool result = this.encryptor.UseOAEP;
            return result;
        }

        public void SetUseOAEP(bool A_0)
        {
            this.encryptor.UseOAEP = A_0;
        }

        public string GetOAEPHashAlgorithm()
        {
            // The same name sbx200h2.d is used for both directions here; the overload is chosen by
            // argument type.
            string result = sbx200h2.d(this.encryptor.OAEPHashAlgorithm);
            return result;
        }

        public void SetOAEPHashAlgorithm(string A_0)
        {
            this.encryptor.OAEPHashAlgorithm = sbx200h2.d(A_0);
        }

        public string GetTempPath()
        {
            string result = this.tempPath;
            return result;
        }

        public void SetTempPath(string A_0)
        {
            this.tempPath = A_0;
        }

        /// <summary>
        /// Returns one of five properties as text, with booleans going through ai and strings
        /// through bl. Names are tried in a fixed order with StringEquals, and any name not listed
        /// falls through to base.a7.
        /// </summary>
        protected override string a7(string A_0)
        {
            string result;
            if (SBStrUtils.__Global.StringEquals(A_0, "UseUndefSize", true))
            {
                result = this.ai(this.ReadUseUndefSize());
            }
            else if (SBStrUtils.__Global.StringEquals(A_0, "NoOuterContentInfo", true))
            {
                result = this.ai(this.ReadNoOuterContentInfo());
            }
            else if (SBStrUtils.__Global.StringEquals(A_0, "UseOAEP", true))
            {
                result = this.ai(this.ReadUseOAEP());
            }
            else if (SBStrUtils.__Global.StringEquals(A_0, "OAEPHashAlgorithm", true))
            {
                result = this.bl(this.ReadOAEPHashAlgorithm());
            }
            else if (SBStrUtils.__Global.StringEquals(A_0, "TempPath", true))
            {
                result = this.bl(this.ReadTempPath());
            }
            else
            {
                result = base.a7(A_0);
            }
            return result;
        }

        /// <summary>
        /// Counterpart of a7 that sets a property from text. For booleans, b receives the text
        /// together with the current value; strings go through bm; unmatched names go to base.a8.
        /// </summary>
        protected override void a8(string A_0, string A_1)
        {
            if (SBStrUtils.__Global.StringEquals(A_0, "UseUndefSize", true))
            {
                this.WriteUseUndefSize(this.b(A_1, this.ReadUseUndefSize()));
            }
            else if (SBStrUtils.__Global.StringEquals(A_0, "NoOuterContentInfo", true))
            {
                this.WriteNoOuterContentInfo(this.b(A_1, this.ReadNoOuterContentInfo()));
            }
            else if (SBStrUtils.__Global.StringEquals(A_0, "UseOAEP", true))
            {
                this.WriteUseOAEP(this.b(A_1, this.ReadUseOAEP()));
            }
            else if (SBStrUtils.__Global.StringEquals(A_0, "OAEPHashAlgorithm", true))
            {
                this.WriteOAEPHashAlgorithm(this.bm(A_1));
            }
            else if (SBStrUtils.__Global.StringEquals(A_0, "TempPath", true))
            {
                this.WriteTempPath(this.bm(A_1));
            }
            else
            {
                base.a8(A_0, A_1);
            }
        }

        /// <summary>
        /// The Read and Write pairs below are the path a7 and a8 take; each forwards to the
        /// matching public getter or setter.
        /// </summary>
        protected bool ReadUseUndefSize()
        {
            return this.GetUseUndefSize();
        }

        protected void WriteUseUndefSize(bool A_0)
        {
            this.SetUseUndefSize(A_0);
        }

        protected bool ReadNoOuterContentInfo()
        {
            return this.GetNoOuterContentInfo();
        }

        protected void WriteNoOuterContentInfo(bool A_0)
        {
            this.SetNoOuterContentInfo(A_0);
        }

        protected bool ReadUseOAEP()
        {
            return this.GetUseOAEP();
        }

        protected void WriteUseOAEP(bool A_0)
        {
            this.SetUseOAEP(A_0);
        }

        protected string ReadOAEPHashAlgorithm()
        {
            return this.GetOAEPHashAlgorithm();
        }

        protected void WriteOAEPHashAlgorithm(string A_0)
        {
            this.SetOAEPHashAlgorithm(A_0);
        }

        protected string ReadTempPath()
        {
            return this.GetTempPath();
        }

        protected void WriteTempPath(string A_0)
        {
            this.SetTempPath(A_0);
        }

        public string GetInputFile()
        {
            return this.inputFile;
        }

        public void SetInputFile(string A_0)
        {
            this.inputFile = A_0;
        }
        public string GetOutputFile()
        {
            return this.outputFile;
        }

        public void SetOutputFile(string A_0)
        {
            this.outputFile = A_0;
        }

        public Stream GetInputStream()
        {
            return this.inputStream;
        }

        public void SetInputStream(Stream A_0)
        {
            this.inputStream = A_0;
        }

        public Stream GetOutputStream()
        {
            return this.outputStream;
        }

        public void SetOutputStream(Stream A_0)
        {
            this.outputStream = A_0;
        }

        public byte[] GetInputBytes()
        {
            return this.inputBytes;
        }

        public void SetInputBytes(byte[] A_0)
        {
            this.inputBytes = sbx200hu.a(A_0);
        }
        public byte[] GetOutputBytes()
        {
            return this.outputBytes;
        }

        public string GetEncryptionAlgorithm()
        {
            string result = sbx200h2.e(this.encryptor.Algorithm);
            return result;
        }

        public void SetEncryptionAlgorithm(string A_0)
        {
            this.encryptor.Algorithm = sbx200h2.f(A_0);
        }

        public int GetBitsInKey()
        {
            int result = this.encryptor.BitsInKey;
            return result;
        }

        public void SetBitsInKey(int A_0)
        {
            this.encryptor.BitsInKey = A_0;
        }

        public sbx200v GetEncryptionCertificate()
        {
            return this.certificate;
        }

        public void SetEncryptionCertificate(sbx200v A_0)
        {
            // Without this return, passing the current certificate would send it to sbx200hu.a and
            // then clone from that same object.
            if ((object)A_0 == (object)this.certificate) return;
            // The previous object is released first, so a null argument leaves certificate as
            // whatever sbx200hu.a leaves in the ref variable.
            object temp = this.certificate;
            sbx200hu.a(ref temp);
            this.certificate = (sbx200v)temp;
            if (A_0 != null)
            {
                // A fresh sbx200v receives a clone of the caller's certificate, so this field
                // never refers to the caller's object.
                this.certificate = new sbx200v();
                A_0.bj().Clone((SBX509.TElX509Certificate)this.certificate.bj(), true);
            }
        }

        public byte[] GetKey()
        {
            return this.key;
        }

        public void SetKey(byte[] A_0)
        {
            this.key = sbx200hw.a(A_0);
        }

        /// <summary>
        /// Starts with empty file names and temp path, no streams and no certificate; key,
        /// inputBytes and outputBytes keep their default null.
        /// </summary>
        public MessageEncryptorComponent(object A_0, object A_1) : base(A_0, A_1)
        {
            this.inputFile = "";
            this.outputFile = "";
            this.inputStream = null;
            this.outputStream = null;
            this.tempPath = "";
            this.encryptor = new SBMessages.TElMessageEncryptor(null);
            this.certificate = null;
            sbx200id.a().h();
        }

		/// <summary>
		/// Hands this class's two owned objects to sbx200hu.a, storing back whatever each ref
		/// leaves, and only then calls base.a9.
		/// </summary>
		public override void a9()
		{
			object temp = this.encryptor;
			sbx200hu.a(ref temp);
			this.encryptor = (SBMessages.TElMessageEncryptor)temp;
			temp = this.certificate;
			sbx200hu.a(ref temp);
			this.certificate = (sbx200v)temp;
			base.a9();
		}

		/// <summary>
		/// Encrypts the data.
		/// </summary>
		[sbx200hr("Encrypt")]
		public void Encrypt()
		{
			// flag is true only when the inputFile check passes, inputStream is null, and
			// inputBytes is null or has length zero; a zero-length array counts as missing input.
			bool flag;
			if (sbx200hu.u(this.inputFile) && this.inputStream == null)
			{
				byte[] h = this.inputBytes;
				if (h != null)
				{
					flag = ((Array)h).Length == 0;
				}
				else
				{
					flag = true;
				}
			}
			else
			{
				flag = false;
			}
			if (flag)
			{
				sbx200hu.b(1048578, "Neither input filename nor an input stream have been provided");
			}
			// A file name and a stream together are rejected; inputBytes alongside either is not,
			// since it is only read when both are absent.
			if (!sbx200hu.u(this.inputFile) && this.inputStream != null)
			{
				sbx200hu.b(1048578, "Either input filename or input stream should be specified, but not both");
			}
			// The input file's existence is checked before any stream is opened.
			if (!sbx200hu.u(this.inputFile) && !File.Exists(this.inputFile))
			{
				sbx200hu.b(28311553, "The input file does not exist");
			}
			// Output has no byte-array case to validate: with neither a file name nor a stream the
			// result goes to outputBytes.
			if (!sbx200hu.u(this.outputFile) && this.outputStream != null)
			{
				sbx200hu.b(1048578, "Either output filename or output stream should be specified, but not both");
			}
			byte[] ab = this.key;
			int value;
			if (ab != null)
			{
				value = ((Array)ab).Length;
			}
			else
			{
				value = 0;
			}
			// A zero-length key counts as no key, so either a non-empty key or a certificate must
			// be present.
			if (value == 0 && this.certificate == null)
			{
				sbx200hu.b(1048578, "No encryption certificate or symmetric key provided");
			}
			// Replaces any result from an earlier call before work begins, so outputBytes does not
			// keep an earlier call's result into a file or stream run.
			this.outputBytes = sbx200hu.g();
			// Created on each call and handed to sbx200hu.a in the outermost finally; it is
			// attached to the encryptor only when a certificate is set.
			SBCustomCertStorage.TElMemoryCertStorage telMemoryCertStorage = new SBCustomCertStorage.TElMemoryCertStorage((SBBaseClasses.Component)null);
			try
			{
				if (this.certificate != null)
				{
					telMemoryCertStorage.Add((SBX509.TElX509Certificate)this.certificate.bj(), true);
					this.encryptor.CertStorage = telMemoryCertStorage;
				}
				Stream stream;
				// Input precedence: file name first, then inputBytes when no stream is set,
				// otherwise the caller's stream.
				if (!sbx200hu.u(this.inputFile))
				{
					stream = sbx200h1.d(this.inputFile);
				}
				else if (this.inputStream == null)
				{
					stream = sbx200h1.b(this.inputBytes);
				}
				else
				{
					stream = this.inputStream;
				}
				try
				{
					Stream stream2;
					// Output precedence mirrors input: file name, then a new MemoryStream when no
					// stream is set, otherwise the caller's stream.
					if (!sbx200hu.u(this.outputFile))
					{
						stream2 = sbx200h1.c(this.outputFile);
					}
					else if (this.outputStream == null)
					{
						stream2 = new MemoryStream();
					}
					else
					{
						stream2 = this.outputStream;
					}
					try
					{
						// The encryptor itself is passed to a under this name with 0 before any
						// data is encrypted.
						this.a(0, "MessageEncryptor.BeforeEncrypt.MessageEncryptor", (object)this.encryptor);
						byte[] ab2 = this.key;
						int value2;
						if (ab2 != null)
						{
							value2 = ((Array)ab2).Length;
						}
						else
						{
							value2 = 0;
						}
						int num;
						// A non-empty key selects the overload taking GetEncryptionKey();
						// otherwise the certificate-based overload runs. Both pass 0L as the last
						// argument.
						if (value2 > 0)
						{
							num = this.encryptor.Encrypt(stream, stream2, this.GetEncryptionKey(), 0L);
						}
						else
						{
							num = this.encryptor.Encrypt(stream, stream2, 0L);
						}
						// A non-zero return is passed to sbx200hu.b as the code, together with the
						// message.
						if (num != 0)
						{
							sbx200hu.b(num, "Failed to encrypt the file");
						}
						// Only the in-memory case copies stream2 into outputBytes; with a file or
						// caller stream the result stays there.
						if (sbx200hu.u(this.outputFile) && this.outputStream == null)
						{
							this.outputBytes = sbx200h1.b(stream2);
						}
					}
					finally
					{
						// Streams opened here go to sbx200hu.a, but the caller's output stream is
						// left alone; the input stream follows the same rule below.
						if ((object)stream2 != (object)this.outputStream)
						{
							object temp = stream2;
							sbx200hu.a(ref temp);
							stream2 = (Stream)temp;
						}
					}
				}
				finally
				{
					if ((object)stream != (object)this.inputStream)
					{
						object temp = stream;
						sbx200hu.a(ref temp);
						stream = (Stream)temp;
					}
				}
			}
			finally
			{
				object temp = telMemoryCertStorage;
				sbx200hu.a(ref temp);
				telMemoryCertStorage = (SBCustomCertStorage.TElMemoryCertStorage)temp;
			}
		}

		/// <summary>
		/// Used by Encrypt when the key is non-empty; it returns the stored key exactly as GetKey
		/// does.
		/// </summary>
		public byte[] GetEncryptionKey()
		{
			return this.GetKey();
		}
    }
}
