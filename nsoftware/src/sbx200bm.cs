/*
 * Holds three kinds of settings objects and one hashing component built on the SecureBlackbox hash
 * and JWS classes. sbx200bm records one connection's id, address and port and passes its TLS
 * queries through to an owned sbx200bi, and sbx200bn is a list whose items are read as sbx200gu.
 * sbx200bp turns an algorithm name, an optional key and an encoding into either a TElHashFunction
 * or a TElJWSignature. It uses them either in one-shot calls (Hash, HashFile, HashStream) that
 * build and release the function inside the call, or across Reset, Update* and Finish calls that
 * share the live function between them. sbx200bq holds the JWS header settings that sbx200bp
 * copies onto each signature it builds.
 */
using System;
using System.IO;

	/// <summary>
	/// One connection's record: the constructor's id, address and port, plus a sbx200bi that every
	/// other getter in the class reads from.
	/// </summary>
	public class sbx200bm : sbx200ge
	{
		protected internal string address;

		protected internal int port;

		protected internal long id;

		/// <summary>
		/// Created by both constructors and replaced only in a9, so the getters reach it without
		/// null checks until a9 has run.
		/// </summary>
		protected internal sbx200bi tlsInfo;

		/// <summary>
		/// Copies into this instance; tlsInfo is filled in place through its own g instead of
		/// taking the source's reference.
		/// </summary>
		public override void g(sbx200ge source)
		{
			if (!(source is sbx200bm))
			{
				sbx200hu.c();
			}
			id = (source as sbx200bm).id;
			address = (source as sbx200bm).address;
			port = (source as sbx200bm).port;
			tlsInfo.g((source as sbx200bm).tlsInfo);
		}

		/// <summary>
		/// Returns a new empty instance of this type; following it with g on that instance produces
		/// a copy.
		/// </summary>
		public override sbx200ge f()
		{
			sbx200ge result = new sbx200bm();
			return result;
		}

		/// <summary>
		/// Fills tlsInfo from the server connection's ConnectionInfo; id, address and port keep
		/// their values.
		/// </summary>
		public void a(SBSSLServer.TElSimpleSSLServerConnectionInfo info)
		{
			tlsInfo.a(info.ConnectionInfo);
		}

		public string b()
		{
			string result = address;
			return result;
		}

		public long c()
		{
			long result = id;
			return result;
		}

		public int d()
		{
			int result = port;
			return result;
		}

		public int e()
		{
			int result = tlsInfo.bl();
			return result;
		}

		public int g()
		{
			int result = tlsInfo.bm();
			return result;
		}

		public string i()
		{
			string result = tlsInfo.au();
			return result;
		}

		public bool m()
		{
			bool result = tlsInfo.bg();
			return result;
		}

		public string n()
		{
			string result = tlsInfo.a7();
			return result;
		}

		public string o()
		{
			string result = tlsInfo.av();
			return result;
		}

		public string p()
		{
			string result = tlsInfo.ay();
			return result;
		}

		public int q()
		{
			int result = tlsInfo.bc();
			return result;
		}

		public string r()
		{
			string result = tlsInfo.bj();
			return result;
		}

		public bool s()
		{
			bool result = tlsInfo.bf();
			return result;
		}

		public int t()
		{
			int result = tlsInfo.bb();
			return result;
		}

		public bool u()
		{
			bool result = tlsInfo.be();
			return result;
		}

		public bool v()
		{
			bool result = tlsInfo.bi();
			return result;
		}

		public string w()
		{
			string result = tlsInfo.a6();
			return result;
		}

		public int x()
		{
			int result = tlsInfo.ba();
			return result;
		}

		public int aa()
		{
			int result = tlsInfo.bd();
			return result;
		}

		public long ab()
		{
			long result = tlsInfo.bn();
			return result;
		}

		public long ad()
		{
			long result = tlsInfo.bo();
			return result;
		}

		public string ag()
		{
			string result = tlsInfo.bk();
			return result;
		}

		public string an()
		{
			string result = tlsInfo.a8();
			return result;
		}

		public sbx200bm()
		{
			tlsInfo = new sbx200bi();
		}

		public sbx200bm(long connectionId, string remoteAddress, int remotePort)
		{
			id = connectionId;
			address = remoteAddress;
			port = remotePort;
			tlsInfo = new sbx200bi();
		}

		/// <summary>
		/// tlsInfo goes through sbx200hu.a by reference and the result is stored back before the
		/// base cleanup runs.
		/// </summary>
		public override void a9()
		{
			object obj = tlsInfo;
			sbx200hu.a(ref obj);
			tlsInfo = (sbx200bi) obj;
			base.a9();
		}
	}

	[sbx200hq("UserList", "UserAccount")]
	public class sbx200bn : sbx200hv, System.Collections.IList
	{
		/// <summary>
		/// Reads through the base g and casts to sbx200gu, so a non-null item of another type
		/// raises InvalidCastException.
		/// </summary>
		public sbx200gu a(int index)
		{
			sbx200bn self = this;
			sbx200gu result = (sbx200gu) self.g(index);
			return result;
		}

		public sbx200bn() : base()
		{
		}

		public override void a9()
		{
			base.a9();
		}

		/// <summary>
		/// Fills this list from source through the base c.
		/// </summary>
		public void a(sbx200bn source)
		{
			base.c(source);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public sbx200gu b(int index)
		{
			sbx200bn self = this;
			return self.a(index);
		}
	}

	[sbx200hn("HashFunction", 5383, "")]
	public class sbx200bp : sbx200hz
	{
		protected SBHashFunction.TElHashFunction hashFunction;

		protected SBHashFunction.TElHMACKeyMaterial hmacKey;

		protected SBJWCrypto.TElJWSignature signature;

		protected SBJWCrypto.TElJWKey jwKey;

		protected SBCryptoProv.TElCustomCryptoProvider cryptoProvider;

		/// <summary>
		/// Only three values change the output: 2 gives Base64 hash output, 3 compact JWS text, 4
		/// JSON JWS text; any other value keeps the hash function's default output.
		/// </summary>
		protected int encoding;

		protected string algorithm;

		/// <summary>
		/// Null selects a plain hash; otherwise HMAC, or the JWS signing key when the encoding is 3
		/// or 4.
		/// </summary>
		protected sbx200ba key;

		protected System.IO.Stream inputStream;

		protected sbx200bq jsonSettings;

		protected sbx200bo owner;

		protected string tempPath;

		/// <summary>
		/// Always starts by releasing any live function, so calling it mid-way through Update calls
		/// discards the partial hash. It builds exactly one of two setups: a signature and jwKey
		/// for encodings 3 and 4, or hashFunction for every other encoding.
		/// </summary>
		protected void InitializeFunction()
		{
			sbx200bp self = this;
			self.ReleaseFunction();
			int algorithmId;
			if (key != null)
			{
				if (!(key.x() is SBHashFunction.TElHMACKeyMaterial || key.x() is SBSymmetricCrypto.TElSymmetricKeyMaterial))
				{
					sbx200hu.b(1048578, "Invalid key type");
				}
				// Keyed and unkeyed names are resolved by different sbx200h2 lookups; both return
				// 32767 for a name they cannot resolve.
				algorithmId = sbx200h2.c(algorithm);
			}
			else
			{
				algorithmId = sbx200h2.d(algorithm);
			}
			if (algorithmId == 32767)
			{
				sbx200hu.b(1048578, "Unsupported hash algorithm");
			}
			// The JWS path needs a key and a MAC id. For example, a keyed "SHA384" that resolves
			// to 29444 signs as HS384; any id outside the three cases drops the new signature and
			// reports an unsupported algorithm.
			if (encoding == 3 || ((encoding == 4)))
			{
				if (key == null)
				{
					sbx200hu.b(1048578, "No key provided");
				}
				signature = new SBJWCrypto.TElJWSignature();
				object obj;
				switch (algorithmId)
				{
					case 29443:
						signature.Algorithm = SBJWCrypto.TSBJWSignAlgorithm.jwsalHS256;
						break;
					
					case 29444:
						signature.Algorithm = SBJWCrypto.TSBJWSignAlgorithm.jwsalHS384;
						break;
					
					case 29445:
						signature.Algorithm = SBJWCrypto.TSBJWSignAlgorithm.jwsalHS512;
						break;
					
					default:
						obj = (signature);
						sbx200hu.a(ref obj);
						signature = (SBJWCrypto.TElJWSignature) obj;
						signature = (SBJWCrypto.TElJWSignature) null;
						sbx200hu.b(1048578, "Unsupported hash algorithm");
						break;
					
				}
				jwKey = new SBJWCrypto.TElJWKey(signature);
				// Symmetric key material loads directly. HMAC key bytes from key.w() are wrapped
				// in a temporary symmetric material that the finally block releases even if
				// loading fails.
				if (key.x() is SBSymmetricCrypto.TElSymmetricKeyMaterial)
				{
					jwKey.LoadFromKeyMaterial(key.x());
				}
				else
				{
					SBSymmetricCrypto.TElSymmetricKeyMaterial keyMaterial = new SBSymmetricCrypto.TElSymmetricKeyMaterial(cryptoProvider);
					try
					{
						keyMaterial.Key = key.w();
						jwKey.LoadFromKeyMaterial(keyMaterial);
					}
					finally
					{
						obj = (keyMaterial);
						sbx200hu.a(ref obj);
						keyMaterial = (SBSymmetricCrypto.TElSymmetricKeyMaterial) obj;
					}
				}
				// A header is applied as a single header or as a header list, depending on whether
				// sbx200bq parsed it as a JSON object or array; a null header is skipped.
				if (jsonSettings.p() is SBJSON.TElJsonObject)
				{
					signature.ProtectedHeader = jsonSettings.p() as SBJSON.TElJsonObject;
				}
				else if (jsonSettings.p() is SBJSON.TElJsonArray)
				{
					signature.ProtectedHeaders = jsonSettings.p() as SBJSON.TElJsonArray;
				}
				if (jsonSettings.q() is SBJSON.TElJsonObject)
				{
					signature.UnprotectedHeader = jsonSettings.q() as SBJSON.TElJsonObject;
				}
				else if (jsonSettings.q() is SBJSON.TElJsonArray)
				{
					signature.UnprotectedHeaders = jsonSettings.q() as SBJSON.TElJsonArray;
				}
				signature.KeyHeaderParams = jsonSettings.i();
				signature.UnprotectedHeaderParams = jsonSettings.o();
			}
			else
			{
				// Example: key set, algorithm "SHA256", encoding 2 gives an HMAC whose Finish
				// returns Base64 text bytes; with no key, the same settings give a plain digest.
				if (key != null)
				{
					hmacKey = new SBHashFunction.TElHMACKeyMaterial(cryptoProvider);
					hmacKey.Key = key.w();
					hashFunction = new SBHashFunction.TElHashFunction(algorithmId, hmacKey);
				}
				else
				{
					hashFunction = new SBHashFunction.TElHashFunction(algorithmId, (SBCryptoProv.TElCustomCryptoProvider) null);
				}
				if (encoding == 2)
				{
					hashFunction.OutputEncoding = SBHashFunction.TSBHashEncoding.heBase64;
				}
			}
		}

		/// <summary>
		/// Each live object is handed to sbx200hu.a and its field is set to null. The null fields
		/// are what the Update and Finish guards and the encoding setter test to tell whether a
		/// function is active.
		/// </summary>
		protected void ReleaseFunction()
		{
			object obj;
			if (hmacKey != null)
			{
				obj = (hmacKey);
				sbx200hu.a(ref obj);
				hmacKey = (SBHashFunction.TElHMACKeyMaterial) obj;
				hmacKey = (SBHashFunction.TElHMACKeyMaterial) null;
			}
			if (hashFunction != null)
			{
				obj = (hashFunction);
				sbx200hu.a(ref obj);
				hashFunction = (SBHashFunction.TElHashFunction) obj;
				hashFunction = (SBHashFunction.TElHashFunction) null;
			}
			if (jwKey != null)
			{
				obj = (jwKey);
				sbx200hu.a(ref obj);
				jwKey = (SBJWCrypto.TElJWKey) obj;
				jwKey = (SBJWCrypto.TElJWKey) null;
			}
			if (signature != null)
			{
				obj = (signature);
				sbx200hu.a(ref obj);
				signature = (SBJWCrypto.TElJWSignature) obj;
				signature = (SBJWCrypto.TElJWSignature) null;
			}
		}

		public int d()
		{
			int result = encoding;
			return result;
		}

		/// <summary>
		/// Refused while either hashFunction or signature exists. The check compares ~value with
		/// 0..4, so it rejects -1 through -5: value -3 gives ~(-3) = 2 and fails, while value 2
		/// gives ~2 = -3 and is stored.
		/// </summary>
		public void a([sbx200ht("CryptoEncodingType")]
			int value)
		{
			if (hashFunction == null ? !(signature == null) : true)
			{
				sbx200hu.b(1048579, "Cannot change encoding for initialized function");
			}
			int inverted = ~(value);
			int matched;
			if (inverted != 0 && inverted != 1 && inverted != 2 && inverted != 3 && inverted != 4)
			{
				matched = 0;
			}
			else
			{
				matched = 1;
			}
			if (matched != 0)
			{
				sbx200hu.b(1048580, "Unsupported output encoding");
			}
			encoding = value;
		}

		public string e()
		{
			string result = algorithm;
			return result;
		}

		public void a(string value)
		{
			algorithm = value;
		}

		public sbx200ba g()
		{
			sbx200ba result = key;
			return result;
		}

		/// <summary>
		/// Assigning the instance already held does nothing. Otherwise the old key is released and
		/// cleared even if release throws, and a non-null value is stored as a new sbx200ba filled
		/// through g, never as the caller's instance.
		/// </summary>
		public void a(sbx200ba value)
		{
			if ((object) (value) != (object) (key))
			{
				if (key != null)
				{
					try
					{
						object obj = (key);
						sbx200hu.a(ref obj);
						key = (sbx200ba) obj;
					}
					finally
					{
						key = (sbx200ba) null;
					}
				}
				if (value != null)
				{
					key = new sbx200ba();
					key.g(value);
				}
			}
		}

		public System.IO.Stream i()
		{
			System.IO.Stream result = inputStream;
			return result;
		}

		/// <summary>
		/// The reference is stored as given; neither HashStream, UpdateStream nor a9 releases it.
		/// </summary>
		public void a(System.IO.Stream value)
		{
			inputStream = value;
		}

		public sbx200bq m()
		{
			sbx200bq result = jsonSettings;
			return result;
		}

		public string n()
		{
			string result = tempPath;
			return result;
		}

		public void b(string value)
		{
			tempPath = value;
		}

		/// <summary>
		/// Named-property read hook: "TempPath" is served from tempPath through bl, and any other
		/// name goes to the base.
		/// </summary>
		protected override string a7(string name)
		{
			sbx200bp self = this;
			string result;
			if (SBStrUtils.__Global.StringEquals(name, "TempPath", true))
			{
				result = self.bl(self.GetTempPathProperty());
			}
			else
			{
				result = base.a7(name);
			}
			return result;
		}

		/// <summary>
		/// Write counterpart of a7: "TempPath" is converted with bm and stored, and other names are
		/// passed to the base.
		/// </summary>
		protected override void a8(string name, string value)
		{
			sbx200bp self = this;
			if (SBStrUtils.__Global.StringEquals(name, "TempPath", true))
			{
				self.SetTempPathProperty(self.bm(value));
			}
			else
			{
				base.a8(name, value);
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		protected string GetTempPathProperty()
		{
			sbx200bp self = this;
			return self.n();
		}

		[System.Runtime.CompilerServices.SpecialName]
		protected void SetTempPathProperty(string value)
		{
			sbx200bp self = this;
			self.b(value);
		}

		/// <summary>
		/// Defaults: SHA256, encoding 0 (plain binary digest), no key, an empty temp path and a
		/// fresh sbx200bq. owner is set only when the owner object is an sbx200bo.
		/// </summary>
		public sbx200bp(object ownerObject, object parameter) : base(ownerObject, parameter)
		{
			if (ownerObject is sbx200bo)
			{
				owner = (sbx200bo) ownerObject;
			}
			hashFunction = (SBHashFunction.TElHashFunction) null;
			hmacKey = (SBHashFunction.TElHMACKeyMaterial) null;
			signature = (SBJWCrypto.TElJWSignature) null;
			jwKey = (SBJWCrypto.TElJWKey) null;
			cryptoProvider = (SBCryptoProv.TElCustomCryptoProvider) null;
			encoding = 0;
			algorithm = "SHA256";
			key = (sbx200ba) null;
			inputStream = (System.IO.Stream) null;
			jsonSettings = new sbx200bq();
			tempPath = "";
			sbx200id.a().h();
		}

		/// <summary>
		/// Releases any live function first, then the key copy and jsonSettings, and the base last.
		/// </summary>
		public override void a9()
		{
			sbx200bp self = this;
			self.ReleaseFunction();
			object obj = (key);
			sbx200hu.a(ref obj);
			key = (sbx200ba) obj;
			obj = (jsonSettings);
			sbx200hu.a(ref obj);
			jsonSettings = (sbx200bq) obj;
			base.a9();
		}

		/// <summary>
		/// One-shot: builds the function, uses it once and releases it in finally on every exit, so
		/// any partial hash from Reset is lost. With encoding 3 or 4, data becomes the JWS payload
		/// and the signed text is returned as UTF-8 bytes.
		/// </summary>
		[sbx200hr("Hash")]
		public byte[] a(byte[] data)
		{
			sbx200bp self = this;
			self.InitializeFunction();
			try
			{
				if (encoding == 3 || ((encoding == 4)))
				{
					self.signature.Payload = data;
					string text;
					if (self.encoding == 3)
					{
						text = self.signature.SignToCompact(self.jwKey);
					}
					else
					{
						text = self.signature.SignToJSON(self.jwKey).Text;
					}
					return SBStrUtils.__Global.StrToUTF8(text);
				}
				else
				{
					self.hashFunction.Update(data);
					return self.hashFunction.Finish();
				}
			}
			finally
			{
				self.ReleaseFunction();
			}
		}

		/// <summary>
		/// The file name is checked for empty and missing before InitializeFunction, so a bad name
		/// leaves any incremental hash untouched. The file stream is released before the function.
		/// </summary>
		[sbx200hr("HashFile")]
		public byte[] d(string fileName)
		{
			sbx200bp self = this;
			if (sbx200hu.u(fileName))
			{
				sbx200hu.b(1048577, "The source filename is empty");
			}
			if (!System.IO.File.Exists(fileName))
			{
				sbx200hu.b(42991618, "The source file does not exist");
			}
			self.InitializeFunction();
			try
			{
				string text;
				System.IO.Stream stream = sbx200h1.d(fileName);
				try
				{
					if (self.encoding == 3 || ((self.encoding == 4)))
					{
						// JWS signing needs the whole payload, so the file is read fully into
						// memory from the stream's current position.
						self.signature.Payload = SBStreams.__Global.StreamReadAllFromCurrentPosition(stream);
						if (self.encoding == 3)
						{
							text = self.signature.SignToCompact(self.jwKey);
						}
						else
						{
							text = self.signature.SignToJSON(self.jwKey).Text;
						}
						return SBStrUtils.__Global.StrToUTF8(text);
					}
					else
					{
						self.hashFunction.UpdateStream(stream, 0);
						return self.hashFunction.Finish();
					}
				}
				finally
				{
					object obj = stream;
					sbx200hu.a(ref obj);
					stream = (System.IO.Stream) obj;
				}
			}
			finally
			{
				self.ReleaseFunction();
			}
		}

		/// <summary>
		/// Like Hash, but reads the caller's inputStream from its current position, leaving it open
		/// and positioned where reading stopped.
		/// </summary>
		[sbx200hr("HashStream")]
		public byte[] p()
		{
			sbx200bp self = this;
			if (self.inputStream == null)
			{
				sbx200hu.b(1048578, "No input stream provided");
			}
			self.InitializeFunction();
			try
			{
				if (self.encoding == 3 || ((self.encoding == 4)))
				{
					self.signature.Payload = SBStreams.__Global.StreamReadAllFromCurrentPosition(self.inputStream);
					string text;
					if (self.encoding == 3)
					{
						text = self.signature.SignToCompact(self.jwKey);
					}
					else
					{
						text = self.signature.SignToJSON(self.jwKey).Text;
					}
					return SBStrUtils.__Global.StrToUTF8(text);
				}
				else
				{
					self.hashFunction.UpdateStream(self.inputStream, 0);
					return self.hashFunction.Finish();
				}
			}
			finally
			{
				self.ReleaseFunction();
			}
		}

		/// <summary>
		/// Starts an incremental hash. JWS encodings are refused here because only the one-shot
		/// calls can sign.
		/// </summary>
		[sbx200hr("Reset")]
		public void q()
		{
			sbx200bp self = this;
			if (self.encoding == 3 || ((self.encoding == 4)))
			{
				sbx200hu.b(1048578, "Partial hashing is not yet implemented for JSON encoding");
			}
			self.InitializeFunction();
		}

		/// <summary>
		/// Feeds the function created by Reset. In JWS mode hashFunction stays null, so this
		/// reports the function as uninitialized.
		/// </summary>
		[sbx200hr("Update")]
		public void b(byte[] data)
		{
			if (hashFunction == null)
			{
				sbx200hu.b(1048579, "The hash function is not initialized");
			}
			hashFunction.Update(data);
		}

		/// <summary>
		/// Same guards as HashFile, plus the live-function check. The temporary stream is released
		/// after hashing, but the function stays live for further updates.
		/// </summary>
		[sbx200hr("UpdateFile")]
		public void e(string fileName)
		{
			if (hashFunction == null)
			{
				sbx200hu.b(1048579, "The hash function is not initialized");
			}
			if (sbx200hu.u(fileName))
			{
				sbx200hu.b(1048577, "The source filename is empty");
			}
			if (!System.IO.File.Exists(fileName))
			{
				sbx200hu.b(42991618, "The source file does not exist");
			}
			System.IO.Stream stream = sbx200h1.d(fileName);
			try
			{
				hashFunction.UpdateStream(stream, 0);
			}
			finally
			{
				object obj = stream;
				sbx200hu.a(ref obj);
				stream = (System.IO.Stream) obj;
			}
		}

		/// <summary>
		/// Hashes inputStream from its current position and leaves it open for the caller.
		/// </summary>
		[sbx200hr("UpdateStream")]
		public void r()
		{
			if (hashFunction == null)
			{
				sbx200hu.b(1048579, "The hash function is not initialized");
			}
			if (inputStream == null)
			{
				sbx200hu.b(1048578, "No input stream provided");
			}
			hashFunction.UpdateStream(inputStream, 0);
		}

		/// <summary>
		/// Ends an incremental run: the result is read before ReleaseFunction, and afterwards the
		/// Update calls fail until Reset is called again.
		/// </summary>
		[sbx200hr("Finish")]
		public byte[] s()
		{
			sbx200bp self = this;
			if (self.hashFunction == null)
			{
				sbx200hu.b(1048579, "The hash function is not initialized");
			}
			byte[] result = self.hashFunction.Finish();
			self.ReleaseFunction();
			return result;
		}
	}

	/// <summary>
	/// JWS header settings. The two headers are stored as parsed JSON entities but read and written
	/// as JSON text, and the empty string means no header.
	/// </summary>
	[sbx200ho("JWSettings", 5380, "")]
	public class sbx200bq : sbx200ge
	{
		protected internal string keyHeaderParams;

		protected internal SBJSON.TElJsonEntity protectedHeader;

		protected internal SBJSON.TElJsonEntity unprotectedHeader;

		protected internal string unprotectedHeaderParams;

		protected internal void ReleaseHeaders()
		{
			object obj = (protectedHeader);
			sbx200hu.a(ref obj);
			protectedHeader = (SBJSON.TElJsonEntity) obj;
			obj = (unprotectedHeader);
			sbx200hu.a(ref obj);
			unprotectedHeader = (SBJSON.TElJsonEntity) obj;
		}

		/// <summary>
		/// Copies only the two headers, by writing the source's text and parsing it again, so this
		/// instance holds its own entities; keyHeaderParams and unprotectedHeaderParams keep their
		/// current values.
		/// </summary>
		public override void g(sbx200ge source)
		{
			sbx200bq self = this;
			if (!(source is sbx200bq))
			{
				sbx200hu.c();
			}
			self.ReleaseHeaders();
			self.b((source as sbx200bq).m());
			self.c((source as sbx200bq).n());
		}

		public override sbx200ge f()
		{
			sbx200ge result = new sbx200bq();
			return result;
		}

		public string c()
		{
			string result = keyHeaderParams;
			return result;
		}

		public void a(string value)
		{
			keyHeaderParams = value;
		}

		/// <summary>
		/// Returns "" when no header is set, which b treats as a request to clear, so the text
		/// round-trips.
		/// </summary>
		public string d()
		{
			string result;
			if (protectedHeader != null)
			{
				result = protectedHeader.Write();
			}
			else
			{
				result = "";
			}
			return result;
		}

		/// <summary>
		/// The old header is always dropped first. An empty string leaves none; other text must
		/// parse to a JSON object or array, for example "{\"typ\":\"JWT\"}" passes while "5" is
		/// reported as an invalid JSON value.
		/// </summary>
		public void b(string json)
		{
			if (protectedHeader != null)
			{
				try
				{
					object obj = (protectedHeader);
					sbx200hu.a(ref obj);
					protectedHeader = (SBJSON.TElJsonEntity) obj;
				}
				finally
				{
					protectedHeader = (SBJSON.TElJsonEntity) null;
				}
			}
			if (!SBStrUtils.__Global.StringIsEmpty(json))
			{
				try
				{
					protectedHeader = SBJSON.TElJsonEntity.Read(json);
					if (!(protectedHeader is SBJSON.TElJsonObject || protectedHeader is SBJSON.TElJsonArray))
					{
						sbx200hu.b(1048580, "Invalid JSON value");
					}
				}
				catch (System.Exception)
				{
					sbx200hu.b(1048580, "Invalid JSON value");
				}
			}
		}

		public string e()
		{
			string result;
			if (unprotectedHeader != null)
			{
				result = unprotectedHeader.Write();
			}
			else
			{
				result = "";
			}
			return result;
		}

		/// <summary>
		/// Mirrors b for the unprotected header, with the same clearing, parsing and
		/// object-or-array rule.
		/// </summary>
		public void c(string json)
		{
			if (unprotectedHeader != null)
			{
				try
				{
					object obj = (unprotectedHeader);
					sbx200hu.a(ref obj);
					unprotectedHeader = (SBJSON.TElJsonEntity) obj;
				}
				finally
				{
					unprotectedHeader = (SBJSON.TElJsonEntity) null;
				}
			}
			if (!SBStrUtils.__Global.StringIsEmpty(json))
			{
				try
				{
					unprotectedHeader = SBJSON.TElJsonEntity.Read(json);
					if (!(unprotectedHeader is SBJSON.TElJsonObject) && !((unprotectedHeader is SBJSON.TElJsonArray)))
					{
						sbx200hu.b(1048580, "Invalid JSON value");
					}
				}
				catch (System.Exception)
				{
					sbx200hu.b(1048580, "Invalid JSON value");
				}
			}
		}

		public string g()
		{
			string result = unprotectedHeaderParams;
			return result;
		}

		public void d(string value)
		{
			unprotectedHeaderParams = value;
		}

		/// <summary>
		/// kid is the default key header parameter; no headers and no unprotected parameters are
		/// set.
		/// </summary>
		public sbx200bq() : base()
		{
			keyHeaderParams = "kid";
			protectedHeader = (SBJSON.TElJsonEntity) null;
			unprotectedHeader = (SBJSON.TElJsonEntity) null;
			unprotectedHeaderParams = "";
		}

		public override void a9()
		{
			object obj = (protectedHeader);
			sbx200hu.a(ref obj);
			protectedHeader = (SBJSON.TElJsonEntity) obj;
			obj = (unprotectedHeader);
			sbx200hu.a(ref obj);
			unprotectedHeader = (SBJSON.TElJsonEntity) obj;
			base.a9();
		}

		[System.Runtime.CompilerServices.SpecialName]
		public string i()
		{
			sbx200bq self = this;
			return self.c();
		}

		[System.Runtime.CompilerServices.SpecialName]
		public string m()
		{
			sbx200bq self = this;
			return self.d();
		}

		[System.Runtime.CompilerServices.SpecialName]
		public string n()
		{
			sbx200bq self = this;
			return self.e();
		}

		[System.Runtime.CompilerServices.SpecialName]
		public string o()
		{
			sbx200bq self = this;
			return self.g();
		}

		/// <summary>
		/// Returns the stored entity itself, not a copy; sbx200bp assigns it to each signature it
		/// builds.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public SBJSON.TElJsonEntity p()
		{
			return protectedHeader;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public SBJSON.TElJsonEntity q()
		{
			return unprotectedHeader;
		}
	}
