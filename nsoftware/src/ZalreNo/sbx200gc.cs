using System;
using System.IO;

namespace ZalreNo
{
	/// <summary>
	/// Wraps the XML encryptor: loads the input document, encrypts one element, its content or
	/// external bytes with a symmetric key, optionally protects that key, and writes the result to
	/// a file, stream or buffer.
	/// </summary>
	[sbx200hn("XMLEncryptor", 1800, "")]
	public class sbx200gc : sbx200hz
	{
		/// <summary>
		/// Matches the DOM node type of an element; used to tell child elements apart from text and
		/// other nodes.
		/// </summary>
		private const short NodeTypeElement = 1;

		/// <summary>
		/// Data type codes are handed to the encryptor unchanged, so they have to stay in step with
		/// its encrypted data type values.
		/// </summary>
		private const short DataTypeElement = 0;
		private const short DataTypeContent = 1;
		private const short DataTypeExternal = 2;

		private const short KeyEncryptionTypeKeyTransport = 0;
		private const short KeyEncryptionTypeKeyWrap = 1;

		/// <summary>
		/// Method codes are passed as the encryptor's encryption method; AES-GCM is never selected
		/// directly but only reached through the GCM flag on an AES algorithm.
		/// </summary>
		private const short MethodTripleDES = 0;
		private const short MethodAES = 1;
		private const short MethodCamellia = 2;
		private const short MethodDES = 3;
		private const short MethodRC4 = 4;
		private const short MethodSEED = 5;
		private const short MethodAESGCM = 6;

		/// <summary>
		/// Algorithm identifiers that the EncryptionMethod string converts to and from; any other
		/// value is rejected when encrypting.
		/// </summary>
		private const int AlgorithmRC4 = 28673;
		private const int AlgorithmDES = 28674;
		private const int AlgorithmTripleDES = 28675;
		private const int AlgorithmAES128 = 28677;
		private const int AlgorithmAES192 = 28678;
		private const int AlgorithmAES256 = 28679;
		private const int AlgorithmCamellia128 = 28697;
		private const int AlgorithmCamellia192 = 28698;
		private const int AlgorithmCamellia256 = 28699;
		private const int AlgorithmSEED = 28704;

		protected sbx200gb eventSource;
		
		/// <summary>
		/// Stores the XMLDocument instance.
		/// </summary>
		protected SBXMLCore.TElXMLDOMDocument document;
		
		/// <summary>
		/// Stores the value of InFile.
		/// </summary>
		protected string inFile;
		
		/// <summary>
		/// Stores the value of OutFile.
		/// </summary>
		protected string outFile;
		
		/// <summary>
		/// Stores the value of InStream.
		/// </summary>
		protected System.IO.Stream inStream;
		
		/// <summary>
		/// Stores the value of OutStream.
		/// </summary>
		protected System.IO.Stream outStream;
		
		/// <summary>
		/// Stores the value of InBuffer.
		/// </summary>
		protected byte[] inBuffer;
		
		/// <summary>
		/// Stores the value of OutBuffer.
		/// </summary>
		protected byte[] outBuffer;
		
		/// <summary>
		/// Stores the value of KeyName.
		/// </summary>
		protected string keyName;
		
		/// <summary>
		/// Stores the value of MimeType.
		/// </summary>
		protected string mimeType;
		
		/// <summary>
		/// Stores the value of WriteBOM.
		/// </summary>
		protected bool writeBOM;
		
		/// <summary>
		/// Stores the value of TempPath.
		/// </summary>
		protected string tempPath;
		
		/// <summary>
		/// Stores the value of Charset.
		/// </summary>
		protected string charset;
		
		/// <summary>
		/// Stores the external data to encrypt.
		/// </summary>
		protected byte[] externalData;
		
		/// <summary>
		/// Stores the value of TargetElement.
		/// </summary>
		protected string targetElement;
		
		/// <summary>
		/// Stores the namespace map.
		/// </summary>
		protected sbx200e7 namespaceMap;
		
		/// <summary>
		/// Stores the namespace map returned to callers, or null when none is set.
		/// </summary>
		protected sbx200e7 namespaceMapReference;
		
		/// <summary>
		/// Stores the value of EncryptionMethod.
		/// </summary>
		protected int encryptionAlgorithm;
		
		/// <summary>
		/// Stores the value of EncryptedDataType.
		/// </summary>
		protected short encryptedDataType;
		
		/// <summary>
		/// Stores the value of GCM.
		/// </summary>
		protected bool useGCM;
		
		/// <summary>
		/// Stores the value of EncryptKey.
		/// </summary>
		protected bool encryptKey;
		
		/// <summary>
		/// Stores the value of KeyEncryptionType.
		/// </summary>
		protected short keyEncryptionType;
		
		/// <summary>
		/// Stores the value of KeyTransportMethod.
		/// </summary>
		protected short keyTransportMethod;
		
		/// <summary>
		/// Stores the value of KeyWrapMethod.
		/// </summary>
		protected short keyWrapMethod;

		/// <summary>
		/// Session key; empty means a fresh key is generated on encryption and stored back here.
		/// </summary>
		protected byte[] key;

		/// <summary>
		/// Used only when the key is encrypted with key wrap.
		/// </summary>
		protected byte[] keyEncryptionKey;

		/// <summary>
		/// Owned copy of the certificate for key transport; released on replacement and in a9.
		/// </summary>
		protected sbx200v keyEncryptionCertificate;

		// Methods.
		/// <summary>
		/// Stores the owner as the event source when it provides one.
		/// </summary>
		protected void SetEventSource(object owner)
		{
			// Owners that do not provide events are ignored, which leaves the format callbacks as
			// no-ops.
			if (owner is sbx200gb)
			{
				eventSource = (sbx200gb)owner;
			}
		}
		
		/// <summary>
		/// Called before saving formatted text data into the encrypted XML.
		/// </summary>
		protected void HandleFormatText(object sender, ref string text, short textType, int level, string path)
		{
			if (eventSource != null)
			{
				// Obtain a string reference to work with.
				string[] textHolder = sbx200hu.o(text);
				eventSource.FireFormatText(textHolder, textType, level, path);
				text = sbx200hu.a(textHolder);
			}
		}
		
		/// <summary>
		/// Called before saving formatted XML element into the encrypted XML output.
		/// </summary>
		protected void HandleFormatElement(object sender, SBXMLCore.TElXMLDOMElement element, int level, string path, ref string startTagWhitespace, ref string endTagWhitespace)
		{
			if (eventSource != null)
			{
				// Obtain string references to work with.
				string[] startHolder;
				string[] endHolder;
				
				SBXMLCore.TElXMLDOMNode child;
				
				// Handlers are told whether the element has element children, which lets them lay
				// out nested tags apart from text-only ones; text and other node kinds do not
				// count.
				bool hasChildElements = false;
				if (element.FirstChild != null)
				{
					for (child = element.FirstChild; child != null; child = child.NextSibling)
					{
						if (child.NodeType == NodeTypeElement)
						{
							hasChildElements = true;
							break;
						};
					};
				}
				
				startHolder = sbx200hu.o(startTagWhitespace);
				endHolder = sbx200hu.o(endTagWhitespace);
				eventSource.FireFormatElement(startHolder, endHolder, level, path, hasChildElements);
				startTagWhitespace = sbx200hu.a(startHolder);
				endTagWhitespace = sbx200hu.a(endHolder);
			}
		}
		
		/// <summary>
		/// Reads an XMLDocument from a file or stream.
		/// </summary>
		protected void LoadDocument()
		{
			// Hooks run before and after loading so listeners can look at or change the document.
			sbx200gc self = this;
			try
			{
				self.a(0, "XMLEncryptor.BeforeOpenDocument.XMLDocument", document);
				// A file path takes precedence; otherwise the stream is used, and the input buffer
				// only when no stream is set.
				if ( !sbx200hu.u(inFile) )
					document.LoadFromFile(inFile, charset, true);
				else
				{
					System.IO.Stream source;
					if (inStream == null)
						source = sbx200h1.b(inBuffer);
					else
						source = inStream;
					try
					{
						document.LoadFromStream(source, charset, true);
					}
					finally
					{
						// Only a stream made here from the buffer is released; a caller's stream
						// is left open.
						if ((object)source != (object)inStream)
						{
							// Immediately destroys a local disposable object reference here.
							object disposable = source;
							sbx200hu.a(ref disposable);
							source = (System.IO.Stream)disposable;
						};
					}
				}

				self.a(0, "XMLEncryptor.AfterLoadDocument.XMLDocument", document);
			}
			catch (Exception error)
			{
				// Any load failure is reported under one message.
				sbx200h1.a(error, "Failed to load the file");
			}
		}
		
		/// <summary>
		/// Saves an XMLDocument to a file or stream or buffer.
		/// </summary>
		protected void SaveDocument()
		{
			sbx200gc self = this;
			try
			{
				self.a(0, "XMLEncryptor.BeforeSaveDocument.XMLDocument", document);
				// The BOM setting has to be copied onto the document before writing or it has no
				// effect.
				document.WriteBOM = writeBOM;
				if ( !sbx200hu.u(outFile) )
					document.SaveToFile(outFile, 0, charset);
				else
				{
					System.IO.Stream target;
					// Without a file or stream the output is collected in memory and then copied
					// to the output buffer.
					if (outStream == null)
						target = new System.IO.MemoryStream();
					else
						target = outStream;

					try
					{
						document.SaveToStream(target, (short)0, charset);
						if (outStream == null)
							outBuffer = sbx200h1.b(target);
					}
					finally
					{
						// Releases the temporary memory stream only; a caller's output stream
						// stays open.
						if ((object)target != (object)outStream)
						{
							// Immediately destroys a local disposable object reference here.
							object disposable = target;
							sbx200hu.a(ref disposable);
							target = (System.IO.Stream)disposable;
						};
					}
				}
			}
			catch (Exception error)
			{
				sbx200h1.a(error, "Failed to save the file");
			}
		}

		// Property access methods.
		/// <summary>
		/// Gets the path to the input XML file.
		/// </summary>
		public string d()
		{
			string result = inFile;
			return result;
		}

		/// <summary>
		/// Sets the value of InFile.
		/// </summary>
		public void a(string value)
		{
			inFile = value;
		}

		/// <summary>
		/// Gets the path to the output XML file.
		/// </summary>
		public string e()
		{
			string result = outFile;
			return result;
		}

		/// <summary>
		/// Sets the value of OutFile.
		/// </summary>
		public void b(string value)
		{
			outFile = value;
		}

		/// <summary>
		/// Gets the input data stream.
		/// </summary>
		public System.IO.Stream g()
		{
			System.IO.Stream result = inStream;
			return result;
		}

		/// <summary>
		/// Sets the value of InStream.
		/// </summary>
		public void a(System.IO.Stream value)
		{
			inStream = value;
		}

		/// <summary>
		/// Gets the output data stream.
		/// </summary>
		public System.IO.Stream i()
		{
			System.IO.Stream result = outStream;
			return result;
		}

		/// <summary>
		/// Sets the value of OutStream.
		/// </summary>
		public void b(System.IO.Stream value)
		{
			outStream = value;
		}

		/// <summary>
		/// Gets the input buffer.
		/// </summary>
		public byte[] m()
		{
			byte[] result = inBuffer;
			return result;
		}

		/// <summary>
		/// Sets the value of InBuffer.
		/// </summary>
		public void a(byte[] value)
		{
			// Stores what the helper returns for the value rather than the caller's array
			// reference.
			inBuffer = sbx200hu.a(value);
		}

		/// <summary>
		/// Gets the output buffer.
		/// </summary>
		public byte[] n()
		{
			byte[] result = outBuffer;
			return result;
		}

		/// <summary>
		/// Gets the value of KeyName.
		/// </summary>
		public string o()
		{
			string result = keyName;
			return result;
		}

		/// <summary>
		/// Sets the value of KeyName.
		/// </summary>
		public void c(string value)
		{
			keyName = value;
		}

		/// <summary>
		/// Gets the value of MimeType.
		/// </summary>
		public string p()
		{
			string result = mimeType;
			return result;
		}

		/// <summary>
		/// Sets the value of MimeType.
		/// </summary>
		public void d(string value)
		{
			mimeType = value;
		}

		/// <summary>
		/// Gets the value of WriteBOM.
		/// </summary>
		public bool q()
		{
			bool result = writeBOM;
			return result;
		}

		/// <summary>
		/// Sets the value of WriteBOM.
		/// </summary>
		public void a(bool value)
		{
			writeBOM = value;
		}

		/// <summary>
		/// Gets the value of TempPath.
		/// </summary>
		public string r()
		{
			string result = tempPath;
			return result;
		}

		/// <summary>
		/// Sets the value of TempPath.
		/// </summary>
		public void e(string value)
		{
			tempPath = value;
		}

		/// <summary>
		/// Gets the external data to encrypt.
		/// </summary>
		public byte[] s()
		{
			byte[] result = externalData;
			return result;
		}

		/// <summary>
		/// Sets the external data to encrypt.
		/// </summary>
		public void b(byte[] value)
		{
			externalData = sbx200hw.a(value);
		}

		/// <summary>
		/// Gets the value of Charset.
		/// </summary>
		public string t()
		{
			string result = charset;
			return result;
		}

		/// <summary>
		/// Sets the value of Charset.
		/// </summary>
		public void f(string value)
		{
			charset = value;
		}

		/// <summary>
		/// Gets the name of the element that has to be encrypted.
		/// </summary>
		public string u()
		{
			string result = targetElement;
			return result;
		}

		/// <summary>
		/// Sets the value of TargetElement.
		/// </summary>
		public void g(string value)
		{
			targetElement = value;
		}

		/// <summary>
		/// Gets the namespace map.
		/// </summary>
		public sbx200e7 v()
		{
			// Returns null until a map is set, even though the internal map object always exists.
			sbx200e7 result = namespaceMapReference;
			return result;
		}

		/// <summary>
		/// Sets the namespace map.
		/// </summary>
		public void a(sbx200e7 value)
		{
			// Protects from self-assignment.
			if (value != namespaceMapReference)
			{
				// A non-null value is copied into the owned map, so later changes to the caller's
				// map have no effect here.
				if (value != null)
				{
					namespaceMap.a(value);
					namespaceMapReference = namespaceMap;
				}
				else
				{
					// Clearing keeps the owned map object alive for lookups while callers see
					// null.
					namespaceMap.Clear();
					namespaceMapReference = null;
				};
			}
		}

		/// <summary>
		/// Gets the value of EncryptedDataType.
		/// </summary>
		public int w()
		{
			int result;
			switch (encryptedDataType)
			{
				case DataTypeContent:
					result = DataTypeContent;
					break;
				case DataTypeExternal:
					result = DataTypeExternal;
					break;
				default:
					result = DataTypeElement;
					break;
			}
			return result;
		}
		
		/// <summary>
		/// Sets the value of EncryptedDataType.
		/// </summary>
		public void a([sbx200ht("XMLEncryptedDataType")] int value)
		{
			// Out-of-range values are mapped to element encryption and are not rejected.
			switch (value)
			{
				case DataTypeContent:
					encryptedDataType = DataTypeContent;
					break;
				case DataTypeExternal:
					encryptedDataType = DataTypeExternal;
					break;
				default:
					encryptedDataType = DataTypeElement;
					break;
			}
		}
		
		/// <summary>
		/// Gets the value of EncryptionMethod.
		/// </summary>
		public string x()
		{
			string result = sbx200h2.e(encryptionAlgorithm);
			return result;
		}

		/// <summary>
		/// Sets the value of EncryptionMethod.
		/// </summary>
		public void h(string value)
		{
			encryptionAlgorithm = sbx200h2.f(value);
		}

		/// <summary>
		/// Gets the value of GCM.
		/// </summary>
		public bool aa()
		{
			bool result = useGCM;
			return result;
		}

		/// <summary>
		/// Sets the value of GCM.
		/// </summary>
		public void b(bool value)
		{
			useGCM = value;
		}

		/// <summary>
		/// Gets the value of EncryptKey.
		/// </summary>
		public bool ab()
		{
			bool result = encryptKey;
			return result;
		}

		/// <summary>
		/// Sets the value of EncryptKey.
		/// </summary>
		public void c(bool value)
		{
			encryptKey = value;
		}

		/// <summary>
		/// Gets the value of KeyEncryptionType.
		/// </summary>
		public int ad()
		{
			int result;
			if (keyEncryptionType == KeyEncryptionTypeKeyWrap)
				result = KeyEncryptionTypeKeyWrap;
			else
				result = KeyEncryptionTypeKeyTransport;
			return result;
		}
		
		/// <summary>
		/// Sets the value of KeyEncryptionType.
		/// </summary>
		public void b([sbx200ht("XMLKeyEncryptionType")] int value)
		{
			// Anything other than key wrap falls back to key transport.
			int type = value;
			switch (type)
			{
				case 0:
					keyEncryptionType = 0;
					break;
				case 1:
					keyEncryptionType = 1;
					break;
				default:
					keyEncryptionType = 0;
					break;
			}
		}
		
		/// <summary>
		/// Gets the value of KeyTransportMethod.
		/// </summary>
		public int ag()
		{
			int result;
			if (keyTransportMethod == 1)
				result = 1;
			else
				result = 0;
			return result;
		}
		
		/// <summary>
		/// Sets the value of KeyTransportMethod.
		/// </summary>
		public void c([sbx200ht("XMLKeyTransportMethod")] int value)
		{
			// Only 0 and 1 are kept; other values become 0.
			int method = value;
			switch (method)
			{
				case 0:
					keyTransportMethod = 0;
					break;
				case 1:
					keyTransportMethod = 1;
					break;
				default:
					keyTransportMethod = 0;
					break;
			}
		}
		
		/// <summary>
		/// Gets the value of KeyWrapMethod.
		/// </summary>
		public string an()
		{
			string result = sbx200h6.g(keyWrapMethod);
			return result;
		}

		/// <summary>
		/// Sets the value of KeyWrapMethod.
		/// </summary>
		public void i(string value)
		{
			keyWrapMethod = sbx200h6.c(value);
		}

		/// <summary>
		/// Gets the encryption key.
		/// </summary>
		public byte[] ao()
		{
			byte[] result = key;
			return result;
		}

		/// <summary>
		/// Sets the encryption key.
		/// </summary>
		public void c(byte[] value)
		{
			key = sbx200hw.a(value);
		}
		
		/// <summary>
		/// Gets the key transport certificate.
		/// </summary>
		public sbx200v ap()
		{
			sbx200v result = keyEncryptionCertificate;
			return result;
		}

		/// <summary>
		/// Sets the key transport certificate.
		/// </summary>
		public void a(sbx200v value)
		{
			// Protects from self-assignment.
			if ((object)value == (object)keyEncryptionCertificate)
				return;
			// The previous certificate is released before the new copy is made.
			object disposable = keyEncryptionCertificate;
			sbx200hu.a(ref disposable);
			keyEncryptionCertificate = (sbx200v)disposable;
			if (value != null)
			{
				// A deep copy is kept so the caller may dispose of its own certificate.
				keyEncryptionCertificate = new sbx200v();
				value.bj().Clone((SBX509.TElX509Certificate)keyEncryptionCertificate.bj(), true);
			};
		}

		/// <summary>
		/// Gets the key encryption key.
		/// </summary>
		public byte[] aq()
		{
			byte[] result = keyEncryptionKey;
			return result;
		}

		/// <summary>
		/// Sets the key encryption key.
		/// </summary>
		public void d(byte[] value)
		{
			keyEncryptionKey = sbx200hw.a(value);
		}

		// Property routing methods.
		protected override string a7(string A_0)
		{
			sbx200gc self = this;
			string result;
			// Setting names are matched without regard to case; unknown names fall through to the
			// base class.
			if (SBStrUtils.__Global.StringEquals(A_0, "KeyName", true))
			{
				result = self.bl(self.GetKeyNameSetting());
			}
			else
			{
				if (SBStrUtils.__Global.StringEquals(A_0, "MimeType", true))
				{
					result = self.bl(self.GetMimeTypeSetting());
				}
				else
				{
					if (SBStrUtils.__Global.StringEquals(A_0, "WriteBOM", true))
					{
						result = self.ai(self.GetWriteBOMSetting());
					}
					else
					{
						if (SBStrUtils.__Global.StringEquals(A_0, "TempPath", true))
						{
							result = self.bl(self.GetTempPathSetting());
						}
						else
						{
							result = base.a7(A_0);
						}
					}
				}
			}
			return result;
		}
		
		protected override void a8(string A_0, string A_1)
		{
			sbx200gc self = this;
			if (SBStrUtils.__Global.StringEquals(A_0, "KeyName", true))
			{
				self.SetKeyNameSetting(self.bm(A_1));
			}
			else
			{
				if (SBStrUtils.__Global.StringEquals(A_0, "MimeType", true))
				{
					self.SetMimeTypeSetting(self.bm(A_1));
				}
				else
				{
					if (SBStrUtils.__Global.StringEquals(A_0, "WriteBOM", true))
					{
						// The current WriteBOM value is passed as the fallback, so text that
						// cannot be parsed leaves it unchanged.
						self.SetWriteBOMSetting(self.b(A_1, self.GetWriteBOMSetting()));
					}
					else
					{
						if (SBStrUtils.__Global.StringEquals(A_0, "TempPath", true))
						{
							self.SetTempPathSetting(self.bm(A_1));
						}
						else
						{
							base.a8(A_0, A_1);
						}
					}
				}
			}
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		protected string GetKeyNameSetting()
		{
			sbx200gc self = this;
			return self.o();
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		protected void SetKeyNameSetting(string value)
		{
			sbx200gc self = this;
			self.c(value);
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		protected string GetMimeTypeSetting()
		{
			sbx200gc self = this;
			return self.p();
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		protected void SetMimeTypeSetting(string value)
		{
			sbx200gc self = this;
			self.d(value);
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		protected bool GetWriteBOMSetting()
		{
			sbx200gc self = this;
			return self.q();
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		protected void SetWriteBOMSetting(bool value)
		{
			sbx200gc self = this;
			self.a(value);
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		protected string GetTempPathSetting()
		{
			sbx200gc self = this;
			return self.r();
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		protected void SetTempPathSetting(string value)
		{
			sbx200gc self = this;
			self.e(value);
		}
		
		// Constructor.
		public sbx200gc(object notificationHandler, object container) : base(notificationHandler, container)
		{
			sbx200gc self = this;

			// Initializes the events.
			self.SetEventSource(notificationHandler);
			inFile = "";
			outFile = "";
			inStream = null;
			outStream = null;
			externalData = sbx200hu.g();
			targetElement = "";
			charset = "";
			keyName = "";
			mimeType = "";
			writeBOM = true;
			tempPath = "";
			encryptionAlgorithm = AlgorithmAES256;
			useGCM = false;
			encryptedDataType = DataTypeElement;
			encryptKey = true;
			keyEncryptionType = 0;
			keyTransportMethod = 0;
			// Default key wrap method code, converted to and from its name through the
			// KeyWrapMethod accessors.
			keyWrapMethod = 6;
			key = sbx200hu.g();
			keyEncryptionKey = sbx200hu.g();
			keyEncryptionCertificate = null;
			namespaceMap = new sbx200e7();
			namespaceMapReference = null;
			document = null;
			// Runs after every field is set, so the object is fully initialised first.
			sbx200id.a().h();
		}
		
		// Releases the owned objects.
		public override void a9()
		{
			// Each owned object is released and its field set to whatever the helper leaves there,
			// so a second call finds nothing to release.
			object disposable = document;
			sbx200hu.a(ref disposable);
			document = (SBXMLCore.TElXMLDOMDocument)disposable;
			disposable = namespaceMap;
			sbx200hu.a(ref disposable);
			namespaceMap = (sbx200e7)disposable;
			disposable = keyEncryptionCertificate;
			sbx200hu.a(ref disposable);
			keyEncryptionCertificate = (sbx200v)disposable;
			base.a9();
		}
		
		// Methods of the type.
		/// <summary>
		/// Encrypts an XML file.
		/// </summary>
		[sbx200hr("Encrypt")]
		public void ay()
		{
			sbx200gc self = this;
			
			SBXMLEnc.TElXMLEncryptor encryptor = null;
			SBXMLSec.TElXMLKeyInfoSymmetricData keyData = null;
			SBXMLSec.TElXMLKeyInfoSymmetricData kekData = null;
			SBXMLSec.TElXMLKeyInfoX509Data certificateData = null;
			int keyLength = 0;
			int ivLength;
			short method = (short)0;
			SBXMLCore.TElXMLDOMNode targetNode;
			SBXMLCore.TElXMLDOMElement encryptedElement;
			// Any document left from an earlier call is released first so every run starts from a
			// fresh load.
			object disposable = document;
			sbx200hu.a(ref disposable);
			document = (SBXMLCore.TElXMLDOMDocument)disposable;
			
			// Performs required validation checks.
			if (encryptedDataType != DataTypeExternal || !sbx200hu.u(targetElement))
			{
				bool noInput;
				if (sbx200hu.u(inFile) && inStream == null)
					noInput = (inBuffer != null ? inBuffer.Length : 0) == 0;
				else
					noInput = false;
				if (noInput)
				{
					sbx200hu.b(1048578, "Neither input filename nor an input stream have been provided");
				}
				if (( !sbx200hu.u(inFile) && (inStream != null) ))
				{
					sbx200hu.b(1048578, "Either input filename or input stream should be specified, but not both");
				}
			}
			// A missing input file is reported before the algorithm and key are checked.
			if (( !sbx200hu.u(inFile) && !System.IO.File.Exists(inFile) ))
			{
				sbx200hu.b(39845889, "The input file does not exist");
			}
			if (( !sbx200hu.u(outFile) && (outStream != null) ))
			{
				sbx200hu.b(1048578, "Either output filename or output stream should be specified, but not both");
			}
			
			// Maps the algorithm to the encryptor method and the key size in bytes; for example
			// AES-192 needs a 24-byte key and Triple DES also 24.
			switch (encryptionAlgorithm)
			{
				case AlgorithmAES128:
					method = MethodAES;
					keyLength = 16;
					break;
				case AlgorithmAES192:
					method = MethodAES;
					keyLength = 24;
					break;
				case AlgorithmAES256:
					method = MethodAES;
					keyLength = 32;
					break;
				case AlgorithmCamellia128:
					method = MethodCamellia;
					keyLength = 16;
					break;
				case AlgorithmCamellia192:
					method = MethodCamellia;
					keyLength = 24;
					break;
				case AlgorithmCamellia256:
					method = MethodCamellia;
					keyLength = 32;
					break;
				case AlgorithmDES:
					method = MethodDES;
					keyLength = 8;
					break;
				case AlgorithmTripleDES:
					method = MethodTripleDES;
					keyLength = 24;
					break;
				case AlgorithmRC4:
					method = MethodRC4;
					keyLength = 16;
					break;
				case AlgorithmSEED:
					method = MethodSEED;
					keyLength = 16;
					break;
				default:
					sbx200hu.b(1048578, "Unsupported encryption algorithm");
					break;
			}
			// DES-family ciphers use 8-byte blocks, so their IV is 8 bytes; all the others get 16.
			if (( method == MethodTripleDES || method == MethodDES ))
			{
				ivLength = 8;
			}
			else
			{
				ivLength = 16;
			};
			// An empty key is allowed only when the key gets encrypted, because a generated key is
			// then sent in encrypted form.
			if ((key != null ? key.Length : 0) == 0)
			{
				if ( !encryptKey )
				{
					sbx200hu.b(1048578, "No encryption key provided");
				};
			}
			else
			{
				if (method == MethodRC4)
				{
					// RC4 accepts any key from 1 to 32 bytes; every other cipher needs exactly
					// keyLength.
					if ((key != null ? key.Length : 0) > 32)
					{
						sbx200hu.b(1048578, "Encryption key has invalid length, or invalid encryption method is used");
					}
				}
				else
				{
					if ((key != null ? key.Length : 0) != keyLength)
					{
						sbx200hu.b(1048578, "Encryption key has invalid length, or invalid encryption method is used");
					}
				};
			}
			// GCM is an AES mode only; it is switched on here after the key length has been
			// checked against plain AES.
			if (useGCM)
			{
				if (( method == MethodAES ))
				{
					method = MethodAESGCM;
				}
				else
				{
					sbx200hu.b(1048578, "The chosen encryption method does not support GCM");
				};
			}
			// Key transport needs the certificate and key wrap needs a non-empty key encryption
			// key.
			if (encryptKey)
			{
				if ((keyEncryptionType == KeyEncryptionTypeKeyTransport))
				{
					if (keyEncryptionCertificate == null)
					{
						sbx200hu.b(1048578, "No key encryption certificate has been provided");
					}
				}
				else
				{
					if ((keyEncryptionKey != null ? keyEncryptionKey.Length : 0) == 0)
					{
						sbx200hu.b(1048578, "Key encryption key is empty");
					};
				};
			}
			
			// Prepares variables.
			outBuffer = sbx200hu.g();
			kekData = null;
			certificateData = null;

			document = new SBXMLCore.TElXMLDOMDocument();
			keyData = new SBXMLSec.TElXMLKeyInfoSymmetricData(true);
			encryptor = new SBXMLEnc.TElXMLEncryptor((SBBaseClasses.Component)null);
			try
			{
				encryptor.EncryptionMethod = method;
				encryptor.EncryptKey = encryptKey;
				encryptor.KeyName = keyName;
				encryptor.EncryptedDataType = encryptedDataType;
				if ((key != null ? key.Length : 0) == 0)
				{
					// The generated key is kept in the key field, so callers can read the session
					// key used.
					keyData.Key.Generate(keyLength * 8);
					key = keyData.Key.Key;
				}
				else
				{
					keyData.Key.Key = key;
				};
				// A new IV is made on every call, so the same key gives different ciphertext each
				// time.
				keyData.Key.GenerateIV(ivLength * 8);
				encryptor.KeyData = keyData;
				
				if (encryptKey)
				{
					encryptor.KeyEncryptionType = keyEncryptionType;
					encryptor.KeyTransportMethod = keyTransportMethod;
					encryptor.KeyWrapMethod = keyWrapMethod;
					if ((keyEncryptionType == KeyEncryptionTypeKeyTransport))
					{
						certificateData = new SBXMLSec.TElXMLKeyInfoX509Data(true);
						certificateData.Certificate = new SBX509.TElX509Certificate((SBBaseClasses.TSBComponentBase)null);
						// The encryptor gets its own copy of the certificate, so releasing
						// certificateData later leaves the stored certificate intact.
						keyEncryptionCertificate.bj().Clone(certificateData.Certificate, true);
						encryptor.KeyEncryptionKeyData = certificateData;
					}
					else
					{
						kekData = new SBXMLSec.TElXMLKeyInfoSymmetricData(true);
						kekData.Key.Key = keyEncryptionKey;
						encryptor.KeyEncryptionKeyData = kekData;
					};
				}
				encryptor.OnFormatText += HandleFormatText;
				encryptor.OnFormatElement += HandleFormatElement;
				bool loadDocument;
				// External data with no target and no input is written into an empty new document.
				if ((encryptedDataType != DataTypeExternal || !sbx200hu.u(targetElement)) || !sbx200hu.u(inFile) || inStream != null)
				{
					loadDocument = true;
				}
				else
				{
					loadDocument = (inBuffer != null ? inBuffer.Length : 0) != 0;
				}
				if (loadDocument)
				{
					self.LoadDocument();
				}
				try
				{
					if ((encryptor.EncryptedDataType == DataTypeExternal))
					{
						if ( !sbx200hu.u(targetElement) )
						{
							targetNode = sbx200h6.c(document, targetElement, namespaceMap);
							if ((targetNode == null))
							{
								sbx200hu.b(39845896, "XML element not found: " + targetElement);
							};
						}
						else
						{
							// Without a target, the encrypted element is appended under the root,
							// or to the document itself when there is no root.
							targetNode = document.DocumentElement;
						};
						encryptor.MimeType = mimeType;
						encryptor.Encrypt(externalData);
						// Sets the namespace prefix used for the encrypted data elements in the
						// output.
						encryptor.EncryptedData.EncryptionPrefix = "xenc";
						encryptedElement = encryptor.Save(document);
						if ((targetNode == null))
						{
							document.AppendChild(encryptedElement);
						}
						else
						{
							targetNode.AppendChild(encryptedElement);
						}
					}
					else
					{
						if ((encryptor.EncryptedDataType == DataTypeElement))
						{
							targetNode = sbx200h6.c(document, targetElement, namespaceMap);
							if ((targetNode == null))
							{
								sbx200hu.b(39845896, "XML element not found: " + targetElement);
							};
						}
						else
						{
							targetNode = sbx200h6.b(document, targetElement, namespaceMap);
							if ((targetNode == null))
							{
								sbx200hu.b(39845896, "XML node not found: " + targetElement);
							};
						};
						encryptor.Encrypt(targetNode);
						encryptor.EncryptedData.EncryptionPrefix = "xenc";
						encryptedElement = encryptor.Save(document);
						if ((encryptor.EncryptedDataType == DataTypeElement))
						{
							// Element mode swaps the whole element for the EncryptedData element.
							targetNode.ParentNode.ReplaceChild(encryptedElement, targetNode);
						}
						else
						{
							if (targetNode is SBXMLCore.TElXMLDOMElement)
							{
								// Content mode removes all children and leaves the encrypted
								// element as the only child; a non-element node is replaced
								// instead.
								while (targetNode.LastChild != null)
								{
									targetNode.RemoveChild(targetNode.LastChild);
								};
								targetNode.AppendChild(encryptedElement);
							}
							else
							{
								targetNode.ParentNode.ReplaceChild(encryptedElement, targetNode);
							}
						}
					}
				}
				catch (sbx200m)
				{
					// Library exceptions pass through unchanged; others are reported as an
					// encryption failure.
					throw;
				}
				catch (Exception error)
				{
					sbx200h1.a(error, "Failed to encrypt data");
				}
				// Saving happens only after encryption succeeds, so nothing is written on failure.
				self.SaveDocument();
			}
			finally
			{
				// Immediately destroys the local disposable object references here.
				disposable = keyData;
				sbx200hu.a(ref disposable);
				keyData = (SBXMLSec.TElXMLKeyInfoSymmetricData)disposable;
				disposable = kekData;
				sbx200hu.a(ref disposable);
				kekData = (SBXMLSec.TElXMLKeyInfoSymmetricData)disposable;
				disposable = certificateData;
				sbx200hu.a(ref disposable);
				certificateData = (SBXMLSec.TElXMLKeyInfoX509Data)disposable;
				disposable = encryptor;
				sbx200hu.a(ref disposable);
				encryptor = (SBXMLEnc.TElXMLEncryptor)disposable;
				// The document is released after saving, so it is not kept between calls.
				disposable = document;
				sbx200hu.a(ref disposable);
				document = (SBXMLCore.TElXMLDOMDocument)disposable;
			}
		}
	}
}
