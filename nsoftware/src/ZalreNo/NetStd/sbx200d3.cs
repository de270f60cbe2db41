/*
 * Manages one PGP key held in the beq field: it generates keys and subkeys, imports and exports
 * them through files, streams and byte arrays, edits user IDs, passphrases and protection, checks
 * subkey binding signatures and issues revocations. Most operations first check beq, then branch
 * on whether beq.bk() is a TElPGPSecretKey or beq.bl() is a TElPGPPublicKey, trying the secret
 * form first. When the key in beq has only a public form, signing operations take the signing key
 * from ber.bk() instead. Temporary keys, keyrings, signatures and buffers are passed through
 * sbx200hu.a by reference in finally blocks. Named property access for "TempPath" reaches the bes
 * field through a7 and a8.
 */
using System;

#pragma warning disable 1591

namespace ZalreNo.NetStd
{
	using System.IO;


	/// <summary>
	/// Wraps the PGP key operations around two sbx200d4 holders. beq is the key being worked on.
	/// ber supplies a secret key when beq carries only a public key.
	/// </summary>
	[sbx200hn("PGPKeyManager", 515, "")]
	public class sbx200d3 : sbx200hz
	{
		/// <summary>
		/// The key every operation reads or changes. It is null until it is set, generated or
		/// imported, and it is reset through sbx200hu.a in a9.
		/// </summary>
		protected sbx200d4 beq;
		/// <summary>
		/// Second holder, read only through ber.bk(). BindUser and the revoke methods use it as the
		/// signer when beq has no TElPGPSecretKey.
		/// </summary>
		protected sbx200d4 ber;
		/// <summary>
		/// Backing value for the "TempPath" named property. It is reached through c(), a(string),
		/// d() and b(string).
		/// </summary>
		protected string bes;
		/// <summary>
		/// Holds the constructor's parent when that parent is an sbx200d2, and null otherwise.
		/// </summary>
		protected sbx200d2 bet;

		public sbx200d4 b()
		{
			sbx200d4 key = this.beq;
			return key;
		}

		/// <summary>
		/// Setting null does not just drop the reference: the existing beq goes through sbx200hu.a
		/// and the result is written back. A non-null value is handed to beq.g, creating beq first
		/// if needed. The caller's object is never stored as beq.
		/// </summary>
		public void a(sbx200d4 value)
		{
			if (value == null)
			{
				if (this.beq != null)
				{
					object key = this.beq;
					sbx200hu.a(ref key);
					this.beq = (sbx200d4)key;
				}
			}
			else
			{
				if (this.beq == null)
				{
					this.beq = new sbx200d4();
				}
				this.beq.g((sbx200ge)(value));
			}
		}

		public string c()
		{
			string path = this.bes;
			return path;
		}

		public void a(string value)
		{
			this.bes = value;
		}

		/// <summary>
		/// Case-matched lookup of named properties. Only "TempPath" is handled here: it reads bes
		/// through d(), and the result is passed through bl. Every other name falls through to the
		/// base class.
		/// </summary>
		protected override string a7(string name)
		{
			sbx200d3 self = this;
			string result;
			if (SBStrUtils.__Global.StringEquals(name, ("TempPath"), true))
			{
				result = self.bl(self.d());
			}
			else
			{
				result = base.a7(name);
			}
			return result;
		}

		/// <summary>
		/// Write counterpart of a7. For "TempPath" the value is passed through bm and then stored
		/// in bes through b(string). Other names go to the base class.
		/// </summary>
		protected override void a8(string name, string value)
		{
			sbx200d3 self = this;
			if (SBStrUtils.__Global.StringEquals(name, ("TempPath"), true))
			{
				self.b(self.bm(value));
			}
			else
			{
				base.a8(name, value);
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		protected string d()
		{
			sbx200d3 self = this;
			return self.c();
		}

		[System.Runtime.CompilerServices.SpecialName]
		protected void b(string value)
		{
			sbx200d3 self = this;
			self.a(value);
		}

		/// <summary>
		/// bet is assigned only when parent is an sbx200d2. Both key holders start as null, so
		/// every key operation fails its "No key provided" check until beq is filled.
		/// </summary>
		public sbx200d3(object parent, object context) : base(parent, context)
		{
			if (parent is sbx200d2)
			{
				this.bet = (sbx200d2)(parent);
			}
			this.beq = null;
			this.ber = null;
		}

		/// <summary>
		/// Both holders are reset through sbx200hu.a before base.a9 runs, so this class's own state
		/// is handled before the base class.
		/// </summary>
		public override void a9()
		{
			object key = this.beq;
			sbx200hu.a(ref key);
			this.beq = (sbx200d4)key;

			key = this.ber;
			sbx200hu.a(ref key);
			this.ber = (sbx200d4)key;

			base.a9();
		}

		/// <summary>
		/// Builds a new secret key from the settings stored in beq and then puts the result back
		/// into beq. beq must already exist and must carry a user name (beq.ay()).
		/// </summary>
		[sbx200hr("Generate")]
		public void e()
		{
			if (this.beq == null)
			{
				sbx200hu.b(1048578, ("No key provided"));
			}

			if (sbx200hu.u(this.beq.ay()))
			{
				sbx200hu.b(1048578, ("No user name is included in the key"));
			}

			// Curve, QBits, hash algorithm, timestamp and the old-packet flag are set on the fresh
			// key before Generate, so they are in place when generation runs.
			SBPGPKeys.TElPGPSecretKey secretKey = new SBPGPKeys.TElPGPSecretKey();

      try {
        secretKey.Curve = this.beq.k;
        secretKey.QBits = this.beq.bc();
        secretKey.KeyHashAlgorithm = sbx200ja.c(this.beq.bb());
        secretKey.Timestamp = sbx200hu.s(this.beq.bd());
        secretKey.UseOldPackets = this.beq.be();

        secretKey.Generate(this.beq.bj(), this.beq.a8(), sbx200ja.d(this.beq.ba()), this.beq.ay(), this.beq.be(), this.beq.a7());
        // The passphrase is set on the key after generation, and then ChangeProtection applies
        // beq's protection, encryption and hash choices. These choices are converted through
        // sbx200ja.e, .b and .c, the same as in the ChangeProtection method below.
        secretKey.Passphrase = this.beq.bj();
        secretKey.ChangeProtection(this.beq.bj(), sbx200ja.e(this.beq.bi()), sbx200ja.b(this.beq.bh()), sbx200ja.c(this.beq.bg()));

        this.beq.a(secretKey);
      } catch (System.Exception ex) {
        sbx200h1.a(ex, "Failed to generate a key");
      } finally {
        object tmp = secretKey;
        sbx200hu.a(ref tmp);
        secretKey = (SBPGPKeys.TElPGPSecretKey)tmp;
      }
		}

		/// <summary>
		/// Generates a key pair from explicit arguments. The algorithm names are converted with
		/// sbx200ja.d. An expires value of 0 is accepted; only negative values are rejected.
		/// </summary>
		[sbx200hr("GeneratePair")]
		public void a(string userName, string keyAlgorithm, int keyBits, string subkeyAlgorithm, int subkeyBits, string passphrase, int expires)
		{
			if (sbx200hu.u(userName))
			{
				sbx200hu.b(1048577, ("The user name is empty"));
			}

			if (expires < 0)
			{
				sbx200hu.b(1048577, ("The value of expires must not be negative"));
			}

			SBPGPKeys.TElPGPSecretKey secretKey = new SBPGPKeys.TElPGPSecretKey();

      try {
        secretKey.Generate(passphrase, keyBits, sbx200ja.d(keyAlgorithm), subkeyBits, sbx200ja.d(subkeyAlgorithm), userName, expires);

        // beq is created only after Generate returns. A generation that throws leaves beq exactly
        // as it was.
        if (this.beq == null) {
          this.beq = new sbx200d4();
        }

        this.beq.a(secretKey);
      } finally {
        object tmp = secretKey;
        sbx200hu.a(ref tmp);
        secretKey = (SBPGPKeys.TElPGPSecretKey)tmp;
      }
		}

		/// <summary>
		/// Same flow as GeneratePair, but with a single bits value and fixed algorithm and flag
		/// arguments to Generate.
		/// </summary>
		[sbx200hr("GenerateLegacy")]
		public void a(string userName, int bits, string passphrase, int expires)
		{
			if (sbx200hu.u(userName))
			{
				sbx200hu.b(1048577, ("The user name is empty"));
			}

			if (expires < 0)
			{
				sbx200hu.b(1048577, ("The value of expires must not be negative"));
			}

			SBPGPKeys.TElPGPSecretKey secretKey = new SBPGPKeys.TElPGPSecretKey();

      try {
        secretKey.Generate(passphrase, bits, 1, userName, true, expires);

        if (this.beq == null) {
          this.beq = new sbx200d4();
        }

        this.beq.a(secretKey);
      } finally {
        object tmp = secretKey;
        sbx200hu.a(ref tmp);
        secretKey = (SBPGPKeys.TElPGPSecretKey)tmp;
      }
		}

		/// <summary>
		/// Writes the full key to a file. When beq.bk() is a TElPGPSecretKey, that key is saved and
		/// the public form is not consulted. The public form is saved only when there is no secret
		/// key. beq is checked before the file name, so a missing key is the error reported when
		/// both are missing.
		/// </summary>
		[sbx200hr("ExportToFile")]
		public void c(string fileName)
		{
			if (this.beq == null)
			{
				sbx200hu.b(1048578, ("No key provided"));
			}

			if (sbx200hu.u(fileName))
			{
				sbx200hu.b(1048577, ("The filename is not set"));
			}

			// a6() marks keys that file, stream and edit operations refuse to work on.
			if (this.beq.a6())
			{
				sbx200hu.b(27262982, ("The operation is not supported on a subkey"));
			}

			if ((this.beq.bk()) is SBPGPKeys.TElPGPSecretKey)
			{
				((this.beq.bk()) as SBPGPKeys.TElPGPSecretKey).SaveToFile(fileName, false);
			}
			else
			{
				if ((this.beq.bl()) is SBPGPKeys.TElPGPPublicKey)
				{
					((this.beq.bl()) as SBPGPKeys.TElPGPPublicKey).SaveToFile(fileName, false);
				}
				else
				{
					sbx200hu.b(27262978, ("Invalid key"));
				}
			}
		}

		/// <summary>
		/// Unlike ExportToFile, the file name is checked before beq. Whichever key forms exist are
		/// put into a temporary keyring, and entry 0 of that keyring is what gets written.
		/// </summary>
		[sbx200hr("ExportPublicToFile")]
		public void d(string fileName)
		{
			if (sbx200hu.u(fileName))
			{
				sbx200hu.b(1048577, ("The filename is not set"));
			}

			if (this.beq == null)
			{
				sbx200hu.b(1048578, ("No key provided"));
			}

			SBPGPKeys.TElPGPKeyring keyring = new SBPGPKeys.TElPGPKeyring(null);

      try {
        if ((this.beq.bk()) is SBPGPKeys.TElPGPSecretKey)
        {
          keyring.AddSecretKey((this.beq.bk()) as SBPGPKeys.TElPGPSecretKey);
        }

        if ((this.beq.bl()) is SBPGPKeys.TElPGPPublicKey)
        {
          keyring.AddPublicKey((this.beq.bl()) as SBPGPKeys.TElPGPPublicKey);
        }

        // The outcome depends on PublicCount after both additions. Only entry 0 is saved, so any
        // further public entries are not written.
        if (keyring.PublicCount > 0)
        {
          keyring[0].SaveToFile(fileName, false);
        }
        else
        {
          sbx200hu.b(27262979, ("No public key is available"));
        }
      } finally {
        object tmp = keyring;
        sbx200hu.a(ref tmp);
        keyring = (SBPGPKeys.TElPGPKeyring)tmp;
      }
		}

		/// <summary>
		/// Tries the file as a secret key first, then as a public key. A failure in the first
		/// attempt is swallowed, and that includes a failure in beq.a, so the public attempt still
		/// runs. Only if both attempts fail is "Invalid key data" reported.
		/// </summary>
		[sbx200hr("ImportFromFile")]
		public void e(string fileName)
		{
			if (sbx200hu.u(fileName))
			{
				sbx200hu.b(1048577, ("The filename is not set"));
			}

			SBPGPKeys.TElPGPSecretKey secretKey;
			SBPGPKeys.TElPGPPublicKey publicKey;

			// loaded is set only after the key has been stored in beq. A file that parses but
			// cannot be stored therefore counts as not loaded.
			bool loaded = false;

      secretKey = new SBPGPKeys.TElPGPSecretKey();
      try {
        secretKey.LoadFromFile(fileName);

        if (this.beq == null)
        {
          this.beq = new sbx200d4();
        }

        this.beq.a(secretKey);

        loaded = true;
      } catch (System.Exception) {
      } finally {
        object tmp = secretKey;
        sbx200hu.a(ref tmp);
        secretKey = (SBPGPKeys.TElPGPSecretKey)tmp;
      }

			if (!(loaded))
			{
				publicKey = new SBPGPKeys.TElPGPPublicKey();
        try {
          publicKey.LoadFromFile(fileName);

          if (this.beq == null)
          {
            this.beq = new sbx200d4();
          }

          this.beq.b(publicKey);

          loaded = true;
        } catch (System.Exception) {
        } finally {
          object tmp = publicKey;
          sbx200hu.a(ref tmp);
          publicKey = (SBPGPKeys.TElPGPPublicKey)tmp;
        }
			}

			if (!(loaded))
			{
				sbx200hu.b(27262978, ("Invalid key data"));
			}
		}

		/// <summary>
		/// Same precedence as ExportToFile: a secret key is written when present, otherwise the
		/// public key. The stream is written from its current position and is not closed here.
		/// </summary>
		[sbx200hr("ExportToStream")]
		public void a(System.IO.Stream stream)
		{
			if (stream == null)
			{
				sbx200hu.b(1048577, ("No output stream provided"));
			}

			if (this.beq == null)
			{
				sbx200hu.b(1048578, ("No key provided"));
			}

			if (this.beq.a6())
			{
				sbx200hu.b(27262982, ("The operation is not supported on a subkey"));
			}

			if (!((this.beq.bk()) is SBPGPKeys.TElPGPSecretKey) && !((this.beq.bl()) is SBPGPKeys.TElPGPPublicKey))
			{
				sbx200hu.b(27262978, ("Invalid key"));
			}
			else
			{
				System.IO.Stream output = stream;
				if ((this.beq.bk()) is SBPGPKeys.TElPGPSecretKey)
				{
					((this.beq.bk()) as SBPGPKeys.TElPGPSecretKey).SaveToStream(output, false);
				}
				else
				{
					((this.beq.bl()) as SBPGPKeys.TElPGPPublicKey).SaveToStream(output, false);
				}
			}
		}

		/// <summary>
		/// Stream form of ExportPublicToFile. A temporary keyring gathers whichever forms exist,
		/// and entry 0 is written to the caller's stream.
		/// </summary>
		[sbx200hr("ExportPublicToStream")]
		public void b(System.IO.Stream stream)
		{
			if (stream == null)
			{
				sbx200hu.b(1048577, ("No output stream provided"));
			}

			if (this.beq == null)
			{
				sbx200hu.b(1048578, ("No key provided"));
			}

			SBPGPKeys.TElPGPKeyring keyring = new SBPGPKeys.TElPGPKeyring(null);

      try {
        if ((this.beq.bk()) is SBPGPKeys.TElPGPSecretKey)
        {
          keyring.AddSecretKey((this.beq.bk()) as SBPGPKeys.TElPGPSecretKey);
        }

        if ((this.beq.bl()) is SBPGPKeys.TElPGPPublicKey)
        {
          keyring.AddPublicKey((this.beq.bl()) as SBPGPKeys.TElPGPPublicKey);
        }

        if (keyring.PublicCount == 0)
        {
          sbx200hu.b(27262979, ("No public key is available"));
        }

        System.IO.Stream output = stream;
        keyring[0].SaveToStream(output, false);
      } finally {
        object tmp = keyring;
        sbx200hu.a(ref tmp);
        keyring = (SBPGPKeys.TElPGPKeyring)tmp;
      }
		}

		/// <summary>
		/// Both attempts rewind the input to position 0. The public attempt therefore sees the same
		/// bytes the secret attempt read, whatever position the caller left the stream at.
		/// </summary>
		[sbx200hr("ImportFromStream")]
		public void c(System.IO.Stream stream)
		{
			if (stream == null)
			{
				sbx200hu.b(1048577, ("No input stream provided"));
			}

			SBPGPKeys.TElPGPSecretKey secretKey;
			SBPGPKeys.TElPGPPublicKey publicKey;

			bool loaded = false;
			System.IO.Stream input = stream;

      secretKey = new SBPGPKeys.TElPGPSecretKey();
      try {
        // Reading starts at the beginning even if the caller had already advanced the stream.
        SBStreams.__Global.SetStreamPosition(input, 0);
        secretKey.LoadFromStream(input);

        if (this.beq == null)
        {
          this.beq = new sbx200d4();
        }

        this.beq.a(secretKey);

        loaded = true;
      } catch (System.Exception) {
      } finally {
        object tmp = secretKey;
        sbx200hu.a(ref tmp);
        secretKey = (SBPGPKeys.TElPGPSecretKey)tmp;
      }

			if (!(loaded))
			{
				publicKey = new SBPGPKeys.TElPGPPublicKey();
        try {
          // The failed secret-key read may have consumed part of the stream, so it is rewound
          // again before reading.
          SBStreams.__Global.SetStreamPosition(input, 0);

          publicKey.LoadFromStream(input);

          if (this.beq == null)
          {
            this.beq = new sbx200d4();
          }

          this.beq.b(publicKey);

          loaded = true;
        } catch (System.Exception) {
        } finally {
          object tmp = publicKey;
          sbx200hu.a(ref tmp);
          publicKey = (SBPGPKeys.TElPGPPublicKey)tmp;
        }
			}

			if (!(loaded))
			{
				sbx200hu.b(27262978, ("Invalid key data"));
			}
		}

		/// <summary>
		/// Byte-array form of ExportToStream. The chosen key is serialized into a MemoryStream, and
		/// that stream's contents are read back with StreamReadAll.
		/// </summary>
		[sbx200hr("Export")]
		public byte[] g()
		{
			if (this.beq == null)
			{
				sbx200hu.b(1048578, ("No key provided"));
			}

			System.IO.MemoryStream buffer = null;
			byte[] result = default(byte[]);

      buffer = new System.IO.MemoryStream();
      try {
        if (this.beq.a6())
        {
          sbx200hu.b(27262982, ("The operation is not supported on a subkey"));
        }

        if ((this.beq.bk()) is SBPGPKeys.TElPGPSecretKey)
        {
          ((this.beq.bk()) as SBPGPKeys.TElPGPSecretKey).SaveToStream(buffer, false);
          result = SBStreams.__Global.StreamReadAll(buffer);
        }
        else
        {
          if ((this.beq.bl()) is SBPGPKeys.TElPGPPublicKey)
          {
            ((this.beq.bl()) as SBPGPKeys.TElPGPPublicKey).SaveToStream(buffer, false);
            result = SBStreams.__Global.StreamReadAll(buffer);
          }
          else
          {
            sbx200hu.b(27262978, ("Invalid key"));
          }
        }
      } finally {
        object tmp = buffer;
        sbx200hu.a(ref tmp);
        buffer = (System.IO.MemoryStream)tmp;
      }

      return result;
		}

		/// <summary>
		/// The return statement sits inside the try block. The bytes are therefore read from the
		/// buffer before the finally block hands the keyring and buffer to sbx200hu.a.
		/// </summary>
		[sbx200hr("ExportPublic")]
		public byte[] i()
		{
			if (this.beq == null)
			{
				sbx200hu.b(1048578, ("No key provided"));
			}

			SBPGPKeys.TElPGPKeyring keyring = new SBPGPKeys.TElPGPKeyring(null);
			System.IO.MemoryStream buffer = new System.IO.MemoryStream();

      try {
        if ((this.beq.bk()) is SBPGPKeys.TElPGPSecretKey)
        {
          keyring.AddSecretKey((this.beq.bk()) as SBPGPKeys.TElPGPSecretKey);
        }

        if ((this.beq.bl()) is SBPGPKeys.TElPGPPublicKey)
        {
          keyring.AddPublicKey((this.beq.bl()) as SBPGPKeys.TElPGPPublicKey);
        }


        if (keyring.PublicCount == 0)
        {
          sbx200hu.b(27262979, ("No public key is available"));
        }


        keyring[0].SaveToStream(buffer, false);


        return SBStreams.__Global.StreamReadAll(buffer);
      } finally {
        object tmp = keyring;
        sbx200hu.a(ref tmp);
        keyring = (SBPGPKeys.TElPGPKeyring)tmp;
        tmp = buffer;
        sbx200hu.a(ref tmp);
        buffer = (System.IO.MemoryStream)tmp;
      }
		}

		/// <summary>
		/// Copies keyData into a MemoryStream, rewinds it, and then follows the same
		/// secret-then-public fallback as ImportFromStream. The buffer is released in the outer
		/// finally block, and only after that is the "Invalid key data" check made.
		/// </summary>
		[sbx200hr("Import")]
		public void a(byte[] keyData)
		{
      System.IO.MemoryStream buffer = null;
      bool loaded = false;

      buffer = new System.IO.MemoryStream();
      try {
        SBStreams.__Global.StreamWrite(buffer, keyData);
        SBStreams.__Global.SetStreamPosition(buffer, 0);

        SBPGPKeys.TElPGPSecretKey secretKey;
        secretKey = new SBPGPKeys.TElPGPSecretKey();
        try {
          secretKey.LoadFromStream(buffer);

          if (this.beq == null)
          {
            this.beq = new sbx200d4();
          }

          this.beq.a(secretKey);

          loaded = true;
        } catch (System.Exception) {
        } finally {
          object tmp1 = secretKey;
          sbx200hu.a(ref tmp1);
          secretKey = (SBPGPKeys.TElPGPSecretKey)tmp1;
        }

        if (!(loaded))
        {
          SBPGPKeys.TElPGPPublicKey publicKey;
          publicKey = new SBPGPKeys.TElPGPPublicKey();
          try {
            // Rewinds the buffer so the public-key read starts at byte 0 after a partial
            // secret-key read.
            SBStreams.__Global.SetStreamPosition(buffer, 0);

            publicKey.LoadFromStream(buffer);

            if (this.beq == null)
            {
              this.beq = new sbx200d4();
            }

            this.beq.b(publicKey);

            loaded = true;
          } catch (System.Exception) {
          } finally {
            object tmp2 = publicKey;
            sbx200hu.a(ref tmp2);
            publicKey = (SBPGPKeys.TElPGPPublicKey)tmp2;
          }
        }
      } finally {
        object tmp3 = buffer;
        sbx200hu.a(ref tmp3);
        buffer = (System.IO.MemoryStream)tmp3;
      }

      if (!(loaded))
      {
        sbx200hu.b(27262978, ("Invalid key data"));
      }
		}

		/// <summary>
		/// Adds a user ID named userName. A secret key binds the ID itself. A public-only key needs
		/// ber.bk() to certify the new ID.
		/// </summary>
		[sbx200hr("BindUser")]
		public void f(string userName)
		{
			if (sbx200hu.u(userName))
			{
				sbx200hu.b(1048577, ("The user name is empty"));
			}

			if (this.beq == null)
			{
				sbx200hu.b(1048578, ("No key provided"));
			}

			SBPGPKeys.TElPGPUserID user = null;
			SBPGPKeys.TElPGPSignature signature = null;

      user = new SBPGPKeys.TElPGPUserID();
      try {
        user.Name = userName;


        if (this.beq.a6())
        {
          sbx200hu.b(27262982, ("The operation is not supported on a subkey"));
        }


        if ((this.beq.bk()) is SBPGPKeys.TElPGPSecretKey)
        {
          ((this.beq.bk()) as SBPGPKeys.TElPGPSecretKey).BindUser(user);
        }
        else
        {
          if ((this.beq.bl()) is SBPGPKeys.TElPGPPublicKey)
          {
            if (this.ber == null || this.ber.bk() == null)
            {
              sbx200hu.b(27262980, ("No secret key is available"));
            }

            // The certification signature is stamped with the current UTC time before signing.
            signature = new SBPGPKeys.TElPGPSignature();
            signature.CreationTime = SBUtils.__Global.DateTimeUtcNow();

            try {
              SBPGPKeys.TElPGPPublicKey publicKey = (this.beq.bl()) as SBPGPKeys.TElPGPPublicKey;
              // The ID is added first so that its index is known. ber.bk() then signs that ID on
              // beq's public key using the signature's own CertificationType. The filled signature
              // is attached to the ID only after Sign returns.
              int userIndex = publicKey.AddUserID(user);

              this.ber.bk().Sign(publicKey, publicKey.get_UserIDs(userIndex), signature, signature.CertificationType);
              publicKey.get_UserIDs(userIndex).AddSignature(signature);
            } finally {
              object tmp1 = signature;
              sbx200hu.a(ref tmp1);
              signature = (SBPGPKeys.TElPGPSignature)tmp1;
            }
          }
          else
          {
            sbx200hu.b(27262978, ("Invalid key"));
          }
        }
      } finally {
        object tmp2 = user;
        sbx200hu.a(ref tmp2);
        user = (SBPGPKeys.TElPGPUserID)tmp2;
      }
		}

		/// <summary>
		/// Adds a newly generated subkey. For a secret key the subkey is generated under the main
		/// key's current Passphrase and added whole. For a public-only key, only the PublicKey part
		/// of the generated subkey is added.
		/// </summary>
		[sbx200hr("AddSubkey")]
		public void a(int bits, string algorithm, int expires)
		{
			if (this.beq == null)
			{
				sbx200hu.b(1048578, ("No key provided"));
			}

			if (this.beq.a6())
			{
				sbx200hu.b(27262982, ("The operation is not supported on a subkey"));
			}

			if ((this.beq.bk()) is SBPGPKeys.TElPGPSecretKey)
			{
				SBPGPKeys.TElPGPSecretSubkey subkey = new SBPGPKeys.TElPGPSecretSubkey();

        try {
          subkey.Generate(this.beq.bk().Passphrase, bits, sbx200ja.d(algorithm), true, expires);
          ((this.beq.bk()) as SBPGPKeys.TElPGPSecretKey).AddSubkey(subkey);
        } finally {
          object tmp1 = subkey;
          sbx200hu.a(ref tmp1);
          subkey = (SBPGPKeys.TElPGPSecretSubkey)tmp1;
        }
			}
			else
			{
				if ((this.beq.bl()) is SBPGPKeys.TElPGPPublicKey)
				{
					SBPGPKeys.TElPGPSecretSubkey subkey = new SBPGPKeys.TElPGPSecretSubkey();

          try {
            subkey.Generate("", bits, sbx200ja.d(algorithm), true, expires);
            ((this.beq.bl()) as SBPGPKeys.TElPGPPublicKey).AddSubkey(subkey.PublicKey);
          } finally {
            object tmp2 = subkey;
            sbx200hu.a(ref tmp2);
            subkey = (SBPGPKeys.TElPGPSecretSubkey)tmp2;
          }
				}
				else
				{
					sbx200hu.b(27262978, ("Invalid key"));
				}
			}
		}

		/// <summary>
		/// The index is passed unchecked to the library's RemoveSubkey, so its range is whatever
		/// that method enforces.
		/// </summary>
		[sbx200hr("RemoveSubkey")]
		public void a(int index)
		{
			if (this.beq == null)
			{
				sbx200hu.b(1048578, ("No key provided"));
			}

			if (this.beq.a6())
			{
				sbx200hu.b(27262982, ("The operation is not supported on a subkey"));
			}

			if ((this.beq.bk()) is SBPGPKeys.TElPGPSecretKey)
			{
				((this.beq.bk()) as SBPGPKeys.TElPGPSecretKey).RemoveSubkey(index);
			}
			else
			{
				if ((this.beq.bl()) is SBPGPKeys.TElPGPPublicKey)
				{
					((this.beq.bl()) as SBPGPKeys.TElPGPPublicKey).RemoveSubkey(index);
				}
				else
				{
					sbx200hu.b(27262978, ("Invalid key"));
				}
			}
		}

		/// <summary>
		/// For a secret key the user ID is removed from its PublicKey, which must not be null. A
		/// public-only key removes it directly. The index is not range-checked here.
		/// </summary>
		[sbx200hr("RemoveUser")]
		public void b(int index)
		{
			if (this.beq == null)
			{
				sbx200hu.b(1048578, ("No key provided"));
			}

			if (this.beq.a6())
			{
				sbx200hu.b(27262982, ("The operation is not supported on a subkey"));
			}

			if ((this.beq.bk()) is SBPGPKeys.TElPGPSecretKey)
			{
				if (((this.beq.bk()) as SBPGPKeys.TElPGPSecretKey).PublicKey == null)
				{
					sbx200hu.b(27262979, ("No public key is available"));
				}

				((this.beq.bk()) as SBPGPKeys.TElPGPSecretKey).PublicKey.RemoveUserID(index);
			}
			else
			{
				if ((this.beq.bl()) is SBPGPKeys.TElPGPPublicKey)
				{
					((this.beq.bl()) as SBPGPKeys.TElPGPPublicKey).RemoveUserID(index);
				}
				else
				{
					sbx200hu.b(27262978, ("Invalid key"));
				}
			}
		}

		/// <summary>
		/// Tries a passphrase without changing the key. The current passphrase is saved, the
		/// candidate is set, and PassphraseValid is evaluated. The finally block restores the saved
		/// passphrase, even if validation throws, after the return value has been computed.
		/// </summary>
		[sbx200hr("CheckPassphrase")]
		public bool g(string passphrase)
		{
			if (this.beq == null)
			{
				sbx200hu.b(1048578, ("No key provided"));
			}

			if (this.beq.bk() == null)
			{
				sbx200hu.b(27262980, ("No secret key is available"));
			}

			string previous = this.beq.bk().Passphrase;

			try
			{
				this.beq.bk().Passphrase = passphrase;

				return this.beq.bk().PassphraseValid();
			}
			finally
			{
				this.beq.bk().Passphrase = previous;
			}
		}

		/// <summary>
		/// The old passphrase is stored on the key before ChangePassphrase runs, and it remains
		/// stored there if that call throws. The protection type is fixed to ptNormal.
		/// </summary>
		[sbx200hr("ChangePassphrase")]
		public void a(string oldPassphrase, string newPassphrase)
		{
			if (this.beq == null)
			{
				sbx200hu.b(1048578, ("No key provided"));
			}

			if (this.beq.bk() == null)
			{
				sbx200hu.b(27262980, ("No secret key is available"));
			}

			this.beq.bk().Passphrase = oldPassphrase;
			this.beq.bk().ChangePassphrase(newPassphrase, SBPGPConstants.TSBPGPProtectionType.ptNormal);
		}

		/// <summary>
		/// Like ChangePassphrase, but the caller picks the protection type, encryption algorithm
		/// and hash algorithm. These are converted through sbx200ja.e, .b and .c before
		/// ChangeProtection is called.
		/// </summary>
		[sbx200hr("ChangeProtection")]
		public void a(string oldPassphrase, string newPassphrase, [sbx200ht("PGPProtectionType")] int protection, string encAlgorithm, string hashAlgorithm)
		{
			if (this.beq == null)
			{
				sbx200hu.b(1048578, ("No key provided"));
			}

			if (this.beq.bk() == null)
			{
				sbx200hu.b(27262980, ("No secret key is available"));
			}

			this.beq.bk().Passphrase = oldPassphrase;
			this.beq.bk().ChangeProtection(newPassphrase, sbx200ja.e(protection), sbx200ja.b(encAlgorithm), sbx200ja.c(hashAlgorithm));
		}

		/// <summary>
		/// Starts from beq.bf(). It scans subkey binding signatures only when a6() is false and
		/// that value is 0 or 1; any other starting value is returned unchanged. Unlike the
		/// exports, this prefers beq.bl() over the secret key's PublicKey.
		/// </summary>
		[sbx200hr("Validate")]
		public int m()
		{
			if (this.beq == null)
			{
				sbx200hu.b(1048578, ("No key provided"));
			}

			int subkeyIndex;
			int sigIndex;
			var publicKey = default(SBPGPKeys.TElPGPPublicKey);
			int validity = default(int);
			if (this.beq.bk() != null || this.beq.bl() != null)
			{
				validity = this.beq.bf();
				if (!(this.beq.a6()))
				{
					if (validity == 1 || validity == 0)
					{
						if (this.beq.bl() != null )
						{
							publicKey = (this.beq.bl()) as SBPGPKeys.TElPGPPublicKey;
						}
						else
						{
							publicKey = ((this.beq.bk()) as SBPGPKeys.TElPGPSecretKey).PublicKey;
						}

						if (publicKey != null)
						{
							// Loop bounds follow an end-plus-one do/while pattern. For example,
							// SubkeyCount 2 gives subkeyEnd 1, raised to 2, so indices 0 and 1 are
							// visited. SubkeyCount 0 gives -1, and the loop is skipped.
							int subkeyEnd = publicKey.SubkeyCount - 1;

							subkeyIndex = 0;
							if (subkeyIndex <= subkeyEnd)
							{
								subkeyEnd++;
								do
								{
									int sigEnd = publicKey[subkeyIndex].SignatureCount - 1;

									sigIndex = 0;
									if (sigIndex <= sigEnd)
									{
										sigEnd++;
										do
										{
											if (publicKey[subkeyIndex][sigIndex].IsSubkeyBinding())
											{
												try
												{
													// Verify runs before the validity test, so it is
													// called even when validity is already 0. A verified
													// binding turns 1 into 0 only if StrictlyValid is
													// true. Once validity is 0, it stays 0 unless an
													// exception occurs.
													if (publicKey.Verify(publicKey[subkeyIndex], publicKey[subkeyIndex][sigIndex]) && validity != 0)
													{
														validity = 1;
														if (publicKey[subkeyIndex][sigIndex].StrictlyValid)
														{
															validity = 0;
														}
													}
												}
												catch (System.Exception)
												{
													// Any exception from Verify sets 3. The break leaves
													// only the signature loop; the check after it stops
													// the subkey loop too.
													validity = 3;
													break;
												}
											}
											sigIndex = sigIndex + 1;
										}
										while (!(sigIndex == sigEnd));
									}

									if (validity == 3)
									{
										break;
									}
									subkeyIndex = subkeyIndex + 1;
								}
								while (!(subkeyIndex == subkeyEnd));
							}
						}
					}
				}
			}
			else
			{
				sbx200hu.b(27262978, ("Invalid key"));
			}

			return validity;
		}

		/// <summary>
		/// Revokes the whole key. A secret key signs its own PublicKey. A public-only key is
		/// revoked with ber.bk() as the signer. Each revocation signature is stamped with the
		/// current UTC time.
		/// </summary>
		[sbx200hr("RevokeKey")]
		public void n()
		{
			if (this.beq == null)
			{
				sbx200hu.b(1048578, ("No key provided"));
			}

			if (this.beq.a6())
			{
				sbx200hu.b(27262982, ("The operation is not supported on a subkey"));
			}

			if ((this.beq.bk()) is SBPGPKeys.TElPGPSecretKey)
			{
				SBPGPKeys.TElPGPSignature signature = new SBPGPKeys.TElPGPSignature();
				signature.CreationTime = SBUtils.__Global.DateTimeUtcNow();

        try {
          this.beq.bk().Revoke(((this.beq.bk()) as SBPGPKeys.TElPGPSecretKey).PublicKey, signature);
        } finally {
          object tmp1 = signature;
          sbx200hu.a(ref tmp1);
          signature = (SBPGPKeys.TElPGPSignature)tmp1;
        }
			}
			else
			{
				if ((this.beq.bl()) is SBPGPKeys.TElPGPPublicKey)
				{
					if (this.ber == null || this.ber.bk() == null)
					{
						sbx200hu.b(27262980, ("No secret key is available"));
					}

					SBPGPKeys.TElPGPSignature signature = new SBPGPKeys.TElPGPSignature();
					signature.CreationTime = SBUtils.__Global.DateTimeUtcNow();

          try {
            this.ber.bk().Revoke(this.beq.bl(), signature);
          } finally {
            object tmp2 = signature;
            sbx200hu.a(ref tmp2);
            signature = (SBPGPKeys.TElPGPSignature)tmp2;
          }
				}
				else
				{
					sbx200hu.b(27262978, ("Invalid key"));
				}
			}
		}

		/// <summary>
		/// Revokes the subkey at index. The index must satisfy 0 ≤ index &lt; SubkeyCount; for
		/// example, with 3 subkeys, 0 to 2 pass and 3 is rejected. In the public branch this check
		/// comes before the ber check.
		/// </summary>
		[sbx200hr("RevokeSubkey")]
		public void c(int index)
		{
			if (this.beq == null)
			{
				sbx200hu.b(1048578, ("No key provided"));
			}

			if (this.beq.a6())
			{
				sbx200hu.b(27262982, ("The operation is not supported on a subkey"));
			}

			if ((this.beq.bk()) is SBPGPKeys.TElPGPSecretKey)
			{
				if (index < 0 || index >= ((this.beq.bk()) as SBPGPKeys.TElPGPSecretKey).PublicKey.SubkeyCount)
				{
					sbx200hu.b(1048577, ("Invalid subkey index"));
				}

				SBPGPKeys.TElPGPSignature signature = new SBPGPKeys.TElPGPSignature();
				signature.CreationTime = SBUtils.__Global.DateTimeUtcNow();

        try {
          this.beq.bk().Revoke(((this.beq.bk()) as SBPGPKeys.TElPGPSecretKey).PublicKey[index], signature);
        } finally {
          object tmp1 = signature;
          sbx200hu.a(ref tmp1);
          signature = (SBPGPKeys.TElPGPSignature)tmp1;
        }
			}
			else
			{
				if ((this.beq.bl()) is SBPGPKeys.TElPGPPublicKey)
				{
					if (index < 0 || index >= ((this.beq.bl()) as SBPGPKeys.TElPGPPublicKey).SubkeyCount)
					{
						sbx200hu.b(1048577, ("Invalid subkey index"));
					}

					if (this.ber == null || this.ber.bk() == null)
					{
						sbx200hu.b(27262980, ("No secret key is available"));
					}

					SBPGPKeys.TElPGPSignature signature = new SBPGPKeys.TElPGPSignature();
					signature.CreationTime = SBUtils.__Global.DateTimeUtcNow();

          try {
            this.ber.bk().Revoke(((this.beq.bl()) as SBPGPKeys.TElPGPPublicKey)[index], signature);
          } finally {
            object tmp2 = signature;
            sbx200hu.a(ref tmp2);
            signature = (SBPGPKeys.TElPGPSignature)tmp2;
          }
				}
				else
				{
					sbx200hu.b(27262978, ("Invalid key"));
				}
			}
		}

		/// <summary>
		/// Finds the subkey whose KeyID, converted by KeyID2Str, equals keyID, and revokes it. The
		/// comparison uses the two-argument StringEquals, not the three-argument form used in a7.
		/// </summary>
		[sbx200hr("RevokeSubkeybyID")]
		public void h(string keyID)
		{
			if (this.beq == null)
			{
				sbx200hu.b(1048578, ("No key provided"));
			}

			if (this.beq.a6())
			{
				sbx200hu.b(27262982, ("The operation is not supported on a subkey"));
			}

			int found = default(int);
			int index = default(int);
			string currentID = default(string);
			int end = default(int);

			if ((this.beq.bk()) is SBPGPKeys.TElPGPSecretKey)
			{
				// found starts at -1 and is set only on a match. The first matching subkey wins.
				// With no subkeys, end is -1 and the loop never runs.
				found = -1;
				end = ((this.beq.bk()) as SBPGPKeys.TElPGPSecretKey).PublicKey.SubkeyCount - 1;
				index = 0;
				if (index <= end)
				{
					end++;
					do
					{
						currentID = SBPGPUtils.__Global.KeyID2Str(((this.beq.bk()) as SBPGPKeys.TElPGPSecretKey).PublicKey[index].KeyID(), true);
						if (SBStrUtils.__Global.StringEquals(currentID, keyID))
						{
							found = index;
							break;
						}
						index = index + 1;
					}
					while (!(index == end));
				}

				if (found == -1)
				{
					sbx200hu.b(27262981, ("No subkey found with the specified key ID"));
				}

				SBPGPKeys.TElPGPSignature signature = new SBPGPKeys.TElPGPSignature();
				signature.CreationTime = SBUtils.__Global.DateTimeUtcNow();

        try {
          this.beq.bk().Revoke(((this.beq.bk()) as SBPGPKeys.TElPGPSecretKey).PublicKey[found], signature);
        } finally {
          object tmp1 = signature;
          sbx200hu.a(ref tmp1);
          signature = (SBPGPKeys.TElPGPSignature)tmp1;
        }
			}
			else
			{
				if ((this.beq.bl()) is SBPGPKeys.TElPGPPublicKey)
				{
					found = -1;
					end = ((this.beq.bl()) as SBPGPKeys.TElPGPPublicKey).SubkeyCount - 1;
					index = 0;
					if (index <= end)
					{
						end++;
						do
						{
							currentID = SBPGPUtils.__Global.KeyID2Str(((this.beq.bl()) as SBPGPKeys.TElPGPPublicKey)[index].KeyID(), true);
							if (SBStrUtils.__Global.StringEquals(currentID, keyID))
							{
								found = index;
								break;
							}
							index = index + 1;
						}
						while (!(index == end));
					}

					if (found == -1)
					{
						sbx200hu.b(27262981, ("No subkey found with the specified key ID"));
					}

					if (this.ber == null || this.ber.bk() == null)
					{
						sbx200hu.b(27262980, ("No secret key is available"));
					}

					SBPGPKeys.TElPGPSignature signature = new SBPGPKeys.TElPGPSignature();
					signature.CreationTime = SBUtils.__Global.DateTimeUtcNow();

          try {
            this.ber.bk().Revoke(((this.beq.bl()) as SBPGPKeys.TElPGPPublicKey)[found], signature);
          } finally {
            object tmp2 = signature;
            sbx200hu.a(ref tmp2);
            signature = (SBPGPKeys.TElPGPSignature)tmp2;
          }
				}
				else
				{
					sbx200hu.b(27262978, ("Invalid key"));
				}
			}
		}

		/// <summary>
		/// Revokes the user ID at index, which must satisfy 0 ≤ index &lt; UserIDCount. The fourth
		/// Revoke argument is passed as null. As elsewhere, a public-only key needs ber.bk() to
		/// sign.
		/// </summary>
		[sbx200hr("RevokeUser")]
		public void d(int index)
		{
			if (this.beq == null)
			{
				sbx200hu.b(1048578, ("No key provided"));
			}

			if (this.beq.a6())
			{
				sbx200hu.b(27262982, ("The operation is not supported on a subkey"));
			}

			if ((this.beq.bk()) is SBPGPKeys.TElPGPSecretKey)
			{
				if (index < 0 || index >= ((this.beq.bk()) as SBPGPKeys.TElPGPSecretKey).PublicKey.UserIDCount)
				{
					sbx200hu.b(1048577, ("Invalid user index"));
				}

				SBPGPKeys.TElPGPSignature signature = new SBPGPKeys.TElPGPSignature();
				signature.CreationTime = SBUtils.__Global.DateTimeUtcNow();

        try {
          SBPGPKeys.TElPGPPublicKey publicKey = ((this.beq.bk()) as SBPGPKeys.TElPGPSecretKey).PublicKey;
          this.beq.bk().Revoke(publicKey, publicKey.get_UserIDs(index), signature, (SBPGPKeys.TElPGPSignature)null);
        } finally {
          object tmp1 = signature;
          sbx200hu.a(ref tmp1);
          signature = (SBPGPKeys.TElPGPSignature)tmp1;
        }
			}
			else
			{
				if ((this.beq.bl()) is SBPGPKeys.TElPGPPublicKey)
				{
					if (index < 0 || index >= ((this.beq.bl()) as SBPGPKeys.TElPGPPublicKey).UserIDCount)
					{
						sbx200hu.b(1048577, ("Invalid user index"));
					}

					if (this.ber == null || this.ber.bk() == null)
					{
						sbx200hu.b(27262980, ("No secret key is available"));
					}

					SBPGPKeys.TElPGPSignature signature = new SBPGPKeys.TElPGPSignature();
					signature.CreationTime = SBUtils.__Global.DateTimeUtcNow();

          try {
            SBPGPKeys.TElPGPPublicKey publicKey = (this.beq.bl()) as SBPGPKeys.TElPGPPublicKey;
            this.ber.bk().Revoke(publicKey, publicKey.get_UserIDs(index), signature, (SBPGPKeys.TElPGPSignature)null);
          } finally {
            object tmp2 = signature;
            sbx200hu.a(ref tmp2);
            signature = (SBPGPKeys.TElPGPSignature)tmp2;
          }
				}
				else
				{
					sbx200hu.b(27262978, ("Invalid key"));
				}
			}
		}

		/// <summary>
		/// Finds the first user ID whose Name equals userName. If two IDs share a name, only the
		/// earlier one is revoked.
		/// </summary>
		[sbx200hr("RevokeUserByName")]
		public void i(string userName)
		{
			if (this.beq == null)
			{
				sbx200hu.b(1048578, ("No key provided"));
			}

			if (this.beq.a6())
			{
				sbx200hu.b(27262982, ("The operation is not supported on a subkey"));
			}

			int index = default(int);
			int found = default(int);
			int end = default(int);

			if ((this.beq.bk()) is SBPGPKeys.TElPGPSecretKey)
			{
				found = -1;
				end = ((this.beq.bk()) as SBPGPKeys.TElPGPSecretKey).PublicKey.UserIDCount - 1;
				index = 0;
				if (index <= end)
				{
					end++;
					do
					{
						if (SBStrUtils.__Global.StringEquals(((this.beq.bk()) as SBPGPKeys.TElPGPSecretKey).PublicKey.get_UserIDs(index).Name, userName))
						{
							found = index;
							break;
						}
						index = index + 1;
					}
					while (!(index == end));
				}

				if (found == -1)
				{
					sbx200hu.b(27262981, ("The user with the specified name was not found"));
				}

				SBPGPKeys.TElPGPSignature signature = new SBPGPKeys.TElPGPSignature();
				signature.CreationTime = SBUtils.__Global.DateTimeUtcNow();

        try {
          SBPGPKeys.TElPGPPublicKey publicKey = ((this.beq.bk()) as SBPGPKeys.TElPGPSecretKey).PublicKey;
          this.beq.bk().Revoke(publicKey, publicKey.get_UserIDs(found), signature, (SBPGPKeys.TElPGPSignature)null);
        } finally {
          object tmp1 = signature;
          sbx200hu.a(ref tmp1);
          signature = (SBPGPKeys.TElPGPSignature)tmp1;
        }
			}
			else
			{
				if ((this.beq.bl()) is SBPGPKeys.TElPGPPublicKey)
				{
					found = -1;
					end = ((this.beq.bl()) as SBPGPKeys.TElPGPPublicKey).UserIDCount - 1;
					index = 0;
					if (index <= end)
					{
						end++;
						do
						{
							if (SBStrUtils.__Global.StringEquals(((this.beq.bl()) as SBPGPKeys.TElPGPPublicKey).get_UserIDs(index).Name, userName))
							{
								found = index;
								break;
							}
							index = index + 1;
						}
						while (!(index == end));
					}


					if (found == -1)
					{
						sbx200hu.b(27262981, ("The user with the specified name was not found"));
					}

					if (this.ber == null || this.ber.bk() == null)
					{
						sbx200hu.b(27262980, ("No secret key is available"));
					}

					SBPGPKeys.TElPGPSignature signature = new SBPGPKeys.TElPGPSignature();
					signature.CreationTime = SBUtils.__Global.DateTimeUtcNow();

          try {
            SBPGPKeys.TElPGPPublicKey publicKey = (this.beq.bl()) as SBPGPKeys.TElPGPPublicKey;
            this.ber.bk().Revoke(publicKey, publicKey.get_UserIDs(found), signature, (SBPGPKeys.TElPGPSignature)null);
          } finally {
            object tmp2 = signature;
            sbx200hu.a(ref tmp2);
            signature = (SBPGPKeys.TElPGPSignature)tmp2;
          }
				}
				else
				{
					sbx200hu.b(27262978, ("Invalid key"));
				}
			}
		}

		/// <summary>
		/// Returns the same beq reference as b().
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public sbx200d4 o()
		{
			sbx200d3 self = this;
			return self.b();
		}
	}
}

#pragma warning restore 1591
