/*
 * Verifies signed messages with a TElMessageVerifier and exposes the outcome as a numeric validity
 * code, the extracted certificates, signed and unsigned attributes, and signing and timestamp
 * times. a6 handles enveloping signatures and a7 handles detached ones; a8 only reports the
 * detected signature type. Input comes from one of a file name, a stream or a byte array. Each
 * entry point checks that choice, opens a stream, and passes only the streams it created itself to
 * sbx200hu.a. A PKCS#7 run goes Reset, PrepareVerification, the verifier call,
 * ExtractCertificates, ExtractAttributes, then ProcessVerificationResult; the later steps read
 * state that the verifier call fills. While the verifier runs it calls HandleCertIDs, which lets
 * the owner adjust validateSignature and validateChain.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;

#pragma warning disable 1591,619,472,626,372,168,435,109,67,465

namespace sbx200
{
	[sbx200hn("MessageVerifier", 278, "")]
	public class sbx200c0 : sbx200hz
	{
		/// <summary>
		/// Set to 1 by PrepareVerification. Afterwards it is 0 on success, 2 for an invalid
		/// signature, 3 when the key or certificate is not found, and 4 for any other outcome.
		/// Returned by n().
		/// </summary>
		protected int signatureValidity;
		/// <summary>
		/// Created in the constructor with certStorage as its CertStorage and HandleCertIDs
		/// subscribed to OnCertIDs.
		/// </summary>
		protected SBMessages.TElMessageVerifier verifier;
		/// <summary>
		/// Rebuilt from trustedCertificates by LoadTrustedCertificates. The verifier searches it,
		/// and ExtractCertificates uses it as the fallback source for the signer certificate.
		/// </summary>
		protected SBCustomCertStorage.TElMemoryCertStorage certStorage;
		/// <summary>
		/// Assigned only when the constructor's owner argument is an sbx200cz; while it is null,
		/// HandleCertIDs does nothing.
		/// </summary>
		protected sbx200cz owner;
		protected string inputFile;
		protected string outputFile;
		protected string dataFile;
		protected Stream inputStream;
		protected Stream outputStream;
		protected Stream dataStream;
		protected byte[] inputBytes;
		/// <summary>
		/// Filled by a6 only when neither outputFile nor outputStream is set.
		/// </summary>
		protected byte[] outputBytes;
		protected byte[] dataBytes;
		protected int hashAlgorithm;
		protected sbx200t certificates;
		protected sbx200au signedAttributes;
		protected sbx200au unsignedAttributes;
		/// <summary>
		/// Each holder is allocated once. signerCertificate and timestampCertificate are either
		/// null or point at their holder, so the next verification overwrites what an earlier
		/// caller received.
		/// </summary>
		protected sbx200v signerCertificateHolder;
		protected sbx200v signerCertificate;
		protected sbx200v timestampCertificateHolder;
		protected sbx200v timestampCertificate;
		protected sbx200ak crls;
		/// <summary>
		/// trustedCertificates is either null or the same object as trustedCertificateList; the
		/// constructor and the setter a(sbx200t) keep it that way.
		/// </summary>
		protected sbx200t trustedCertificateList;
		protected sbx200t trustedCertificates;
		protected string tempPath;
		protected bool validateSignature;
		protected bool validateChain;
		/// <summary>
		/// Clears certStorage before adding, so repeated calls do not pile up duplicates. Each
		/// trusted certificate is then added in list order.
		/// </summary>
		protected void LoadTrustedCertificates()
		{
			certStorage.Clear();
			if (trustedCertificates != null)
			{
				var lastIndex = (int)(trustedCertificates .get_Count() - 1);
				for (int index = (int)0; index <= lastIndex; index++)
				{
					certStorage.Add((SBX509.TElX509Certificate)trustedCertificates .a(index).bj(), false);
				}
			}
		}
		/// <summary>
		/// Runs before each PKCS#7 verification so that certStorage matches the current trusted
		/// list and the validity code starts at 1.
		/// </summary>
		protected void PrepareVerification()
		{
			var self = this;
			self.LoadTrustedCertificates();
			signatureValidity = (int)1;
		}
		/// <summary>
		/// Called by the verifier through OnCertIDs with the signer IDs of the message. For each ID
		/// it builds a lookup: issuer plus serial with criteria 1025, or subject key identifier
		/// with criteria 128. It records whether certStorage holds a match and reports the ID to
		/// the owner through FireSignatureFound.
		/// </summary>
		protected void HandleCertIDs(object sender, SBLists.ArrayList certIDs)
		{
			var self = this;
			// Without an owner there is nobody to notify, so no lookups are made either.
			if (owner == null)
			{
				return;
			}

			SBCustomCertStorage.TElCertificateLookup lookup = new SBCustomCertStorage.TElCertificateLookup((SBBaseClasses.Component)null);
			// The finally hands the lookup to sbx200hu.a even if a cast or the owner's handler
			// throws.
			try
			{
				int foundIndex;
				bool found;
				bool[] signatureCheck;
				bool[] chainCheck;
				var lastIndex = (int)(certIDs .Count - 1);
				for (int index = (int)0; index <= lastIndex; index++)
				{
					if ((certIDs [index] as SBPKCS7Utils.TElPKCS7Issuer ).IssuerType == SBPKCS7Utils.TSBPKCS7IssuerType.itIssuerAndSerialNumber)
					{
						lookup.SerialNumber = (certIDs [index] as SBPKCS7Utils.TElPKCS7Issuer ).SerialNumber;
						lookup.IssuerRDN.Assign((certIDs [index] as SBPKCS7Utils.TElPKCS7Issuer ).Issuer);
						lookup.Criteria = (int)1025;
					}
					else
					{
						lookup.SubjectKeyIdentifier = (certIDs [index] as SBPKCS7Utils.TElPKCS7Issuer ).SubjectKeyIdentifier;
						lookup.Criteria = (int)128;
					}

					foundIndex = certStorage.FindFirst(lookup);
					found = foundIndex >= (int)0;
					if (owner != null)
					{
						// signatureCheck starts from true and chainCheck from false. Both are
						// passed to the owner and read back afterwards.
						signatureCheck = sbx200hu.a(true);
						chainCheck = sbx200hu.a(false);
						owner.FireSignatureFound((certIDs [index] as SBPKCS7Utils.TElPKCS7Issuer ).Issuer.SaveToDNString(), (certIDs [index] as SBPKCS7Utils.TElPKCS7Issuer ).SerialNumber, (certIDs [index] as SBPKCS7Utils.TElPKCS7Issuer ).SubjectKeyIdentifier, found, signatureCheck, chainCheck);
						// Combined with AND. If the owner answers false for any signer,
						// validateSignature stays false for the rest of the run, until Reset sets
						// it back to true.
						validateSignature = validateSignature && sbx200hu.a(signatureCheck);
						// Replaced rather than combined, so the answer given for the last signer
						// ID decides validateChain.
						validateChain = sbx200hu.a(chainCheck);
					}

					// Reloads the store after each event, so that any change to
					// trustedCertificates made in the handler is seen by the next lookup and by
					// the verifier.
					self.LoadTrustedCertificates();
				}
			}
			finally
			{
				object obj = lookup;
				sbx200hu.a(ref obj);
				lookup = (SBCustomCertStorage.TElCertificateLookup)obj;
			}
		}
		/// <summary>
		/// Takes the data stream first and the signature stream second. It follows the same order
		/// as a6: prepare, verify, extract certificates and attributes, then map the result code.
		/// </summary>
		protected void VerifyPkcs7Detached(Stream data, Stream signature)
		{
			var self = this;
			self.PrepareVerification();
			self.a((int)0, "MessageVerifier.BeforeVerify.MessageVerifier", (object)verifier);
			int result = (int)verifier.VerifyDetached(data, signature, (long)0L, (long)0L);
			self.a((int)0, "MessageVerifier.AfterVerify.MessageVerifier", (object)verifier);
			self.ExtractCertificates();
			self.ExtractAttributes();
			self.ProcessVerificationResult(result);
		}
		/// <summary>
		/// Checks a bare signature with RSA, using the key of the first trusted certificate. If
		/// trustedCertificates is null or the list is empty, it sets validity 3, clears the signer
		/// and returns without verifying.
		/// </summary>
		protected void VerifyRawDetached(Stream data, Stream signature)
		{
			var self = this;
			if (trustedCertificates != null ? (int)trustedCertificateList.get_Count() < (int)1 : true)
			{
				signatureValidity = (int)3;
				signerCertificate = null;
				return;
			}

			SBPublicKeyCrypto.TElRSAPublicKeyCrypto crypto = new SBPublicKeyCrypto.TElRSAPublicKeyCrypto();
			try
			{
				// InputIsHash is false, so the data stream is hashed with hashAlgorithm. That
				// value comes from a(string), from an earlier ExtractAttributes, or from the
				// constructor default.
				crypto.InputIsHash = (bool)false;
				crypto.KeyMaterial = trustedCertificates.b((int)0).bj().KeyMaterial;
				crypto.HashAlgorithm = (int)hashAlgorithm;
				self.a((int)0, "MessageVerifier.BeforeVerify.RSAPublicKeyCrypto", (object)crypto);
				SBPublicKeyCrypto.TSBPublicKeyVerificationResult result = crypto.VerifyDetached(data, signature, (int)0, (int)0);
				// Maps the public-key result onto the same codes as ProcessVerificationResult. For
				// example, pkvrInvalidSignature gives 2, and any value not listed gives 4.
				switch (result)
				{
					case SBPublicKeyCrypto.TSBPublicKeyVerificationResult.pkvrSuccess:
						signatureValidity = (int)0;
						break;
					case SBPublicKeyCrypto.TSBPublicKeyVerificationResult.pkvrInvalidSignature:
						signatureValidity = (int)2;
						break;
					case SBPublicKeyCrypto.TSBPublicKeyVerificationResult.pkvrKeyNotFound:
						signatureValidity = (int)3;
						break;

					default:
						signatureValidity = (int)4;
						break;
				}
			}
			finally
			{
				object obj = crypto;
				sbx200hu.a(ref obj);
				crypto = (SBPublicKeyCrypto.TElRSAPublicKeyCrypto)obj;
			}

			// Runs whatever the result was: the first trusted certificate is cloned into the
			// signer holder and reported as the signer.
			trustedCertificateList .b((int)0).bj().Clone((SBX509.TElX509Certificate )signerCertificateHolder.bj(), (bool)true);
			signerCertificate = signerCertificateHolder;
		}
		/// <summary>
		/// Returns 1 when the stream does not load as a PKCS#7 message, 2 when it loads but its
		/// signed data carries no content, and 3 when content is embedded.
		/// </summary>
		protected int DetectSignatureType(Stream source)
		{
			int signatureType = (int)1;
			
			try
			{
				SBPKCS7.TElPKCS7Message message = new SBPKCS7.TElPKCS7Message();
				try
				{
					// Any exception from loading or reading the message is swallowed below, so
					// malformed input yields 1 instead of an error.
					int loadResult = message.LoadFromStream(source, (bool)true, (int)0);
					if (loadResult == (int)0)
					{
						if (message.SignedData.DataSource.Size == (long)0L)
						{
							signatureType = (int)2;
						}
						else
						{
							signatureType = (int)3;
						}
					}
				}
				finally
				{
					object obj = message;
					sbx200hu.a(ref obj);
					message = (SBPKCS7.TElPKCS7Message)obj;
				}
			}
			catch (Exception)
			{
			}

			// Rewinds the stream so the caller can read it again from the start, which requires a
			// seekable stream.
			source.Position = (long)0L;
			return signatureType;
		}
		/// <summary>
		/// Clears the results of the previous run. Setting validateSignature to true and
		/// validateChain to false gives HandleCertIDs a fresh starting point.
		/// </summary>
		protected void Reset()
		{
			var self = this;
			self.ClearCertificates();
			self.ClearAttributes();
			signerCertificate = null;
			timestampCertificate = null;
			validateSignature = (bool)true;
			validateChain = (bool)false;
			outputBytes = sbx200hu.g();
		}
		protected void ClearCertificates()
		{
			certificates.Clear();
		}
		protected void ClearAttributes()
		{
			signedAttributes.Clear();
			unsignedAttributes.Clear();
		}
		/// <summary>
		/// Copies every certificate carried by the message into certificates. It then resolves the
		/// signer of the first cert ID, looking first among the message's certificates and then in
		/// certStorage.
		/// </summary>
		protected void ExtractCertificates()
		{
			sbx200h3.a((SBCustomCertStorage.TElCustomCertStorage )verifier.Certificates, (sbx200t)certificates, (bool)false, (bool)false);
			signerCertificate = null;
			if (verifier .CertIDCount > 0)
			{
				SBCustomCertStorage.TElCertificateLookup lookup = new SBCustomCertStorage.TElCertificateLookup((SBBaseClasses.Component)null);
				try
				{
					// Only index 0 is resolved; further signer IDs do not change
					// signerCertificate.
					SBPKCS7Utils.TElPKCS7Issuer issuer = (SBPKCS7Utils.TElPKCS7Issuer )verifier[(int)0];
					if (issuer.IssuerType == SBPKCS7Utils.TSBPKCS7IssuerType.itIssuerAndSerialNumber)
					{
						lookup.IssuerRDN.Assign(issuer.Issuer);
						lookup.SerialNumber = issuer.SerialNumber;
						lookup.Criteria = (int)1025;
					}
					else
					{
						lookup.SubjectKeyIdentifier = issuer.SubjectKeyIdentifier;
						lookup.Criteria = (int)128;
					}

					SBX509.TElX509Certificate certificate = null;
					int index = verifier.Certificates.FindFirst(lookup);
					if (index >= (int)0)
					{
						certificate = verifier .Certificates[index];
					}
					else
					{
						index = certStorage.FindFirst(lookup);
						if (index >= (int)0)
						{
							certificate = certStorage[index];
						}
					}

					// If neither store has a match, the signer stays null even though verification
					// may have succeeded.
					if (certificate != null)
					{
						((SBX509.TElX509Certificate )certificate).Clone((SBX509.TElX509Certificate )signerCertificateHolder.bj(), (bool)false);
						signerCertificate = signerCertificateHolder;
					}
					else
					{
						signerCertificate = null;
					}
				}
				finally
				{
					object obj = lookup;
					sbx200hu.a(ref obj);
					lookup = (SBCustomCertStorage.TElCertificateLookup)obj;
				}
			}

			// The first timestamp's certificates are appended to the same certificates list. Its
			// signer, when present, becomes timestampCertificate.
			if (verifier.TimestampCount > 0)
			{
				SBTSPClient.TElClientTSPInfo tspInfo = verifier.get_Timestamps((int)0);
				sbx200h3.a((SBCustomCertStorage.TElCustomCertStorage )tspInfo.Certificates, (sbx200t)certificates, (bool)false, (bool)false);
				SBX509.TElX509Certificate certificate = tspInfo.GetSignerCertificate();
				if (certificate != null)
				{
					((SBX509.TElX509Certificate )certificate).Clone((SBX509.TElX509Certificate )timestampCertificateHolder.bj(), (bool)false);
					timestampCertificate = timestampCertificateHolder;
				}
				else
				{
					timestampCertificate = null;
				}
			}
		}
		/// <summary>
		/// Each attribute value becomes its own entry, with the OID in text form and a cloned
		/// value. An attribute with two values therefore yields two entries with the same OID.
		/// </summary>
		protected void ExtractAttributes()
		{
			int attrIndex;
			int valueIndex;
			sbx200gp attribute;
			var lastAttribute = (int)(verifier .AuthenticatedAttributes.Count - 1);
			for (attrIndex = (int)0; attrIndex <= lastAttribute; attrIndex++)
			{
				var lastValue = (int)(verifier .AuthenticatedAttributes.get_Values(attrIndex).Count - 1);
				for (valueIndex = (int)0; valueIndex <= lastValue; valueIndex++)
				{
					attribute = new sbx200gp();
					attribute.b(SBStrUtils.__Global.OIDToStr((byte[] )verifier.AuthenticatedAttributes[attrIndex]));
					attribute.b(SBUtils.__Global.CloneArray((byte[] )verifier.AuthenticatedAttributes.get_Values(attrIndex)[valueIndex]));
					signedAttributes.e((object)attribute);
				}
			}

			var lastUnsignedAttribute = (int)(verifier .UnauthenticatedAttributes.Count - 1);
			for (attrIndex = (int)0; attrIndex <= lastUnsignedAttribute; attrIndex++)
			{
				var lastValue = (int)(verifier .UnauthenticatedAttributes.get_Values(attrIndex).Count - 1);
				for (valueIndex = (int)0; valueIndex <= lastValue; valueIndex++)
				{
					attribute = new sbx200gp();
					attribute.b(SBStrUtils.__Global.OIDToStr((byte[] )verifier.UnauthenticatedAttributes[attrIndex]));
					attribute.b(SBUtils.__Global.CloneArray((byte[] )verifier.UnauthenticatedAttributes.get_Values(attrIndex)[valueIndex]));
					unsignedAttributes.e((object)attribute);
				}
			}

			// Overwrites any hash algorithm set through a(string), so r() reports the algorithm
			// the message actually used.
			hashAlgorithm = (int)verifier.HashAlgorithm;
		}
		/// <summary>
		/// Does nothing when the owner has turned validateSignature off, and then signatureValidity
		/// keeps the 1 set by PrepareVerification.
		/// </summary>
		protected void ProcessVerificationResult(int errorCode)
		{
			if (validateSignature)
			{
				if (errorCode == (int)0)
				{
					signatureValidity = (int)0;
				}
				else if (errorCode == (int)8194)
				{
					signatureValidity = (int)3;
				}
				else if ((errorCode == (int)8204) || (errorCode == (int)8205))
				{
					signatureValidity = (int)2;
				}
				else
				{
					signatureValidity = (int)4;
					sbx200hu.b(errorCode, "Failed to verify the file");
				}

				// Reached when the owner set validateChain during HandleCertIDs; the code and
				// message go to sbx200hu.b.
				if (validateChain)
				{
					sbx200hu.b((int)28311568, "Certificate chain validation is not supported");
				}
			}
		}

		public int n()
		{
			int result = signatureValidity;
			return result;
		}

		public sbx200t o()
		{
			sbx200t result = certificates;
			return result;
		}

		public sbx200au p()
		{
			sbx200au result = signedAttributes;
			return result;
		}

		public sbx200au q()
		{
			sbx200au result = unsignedAttributes;
			return result;
		}

		/// <summary>
		/// Both directions convert between the text name and the numeric code through sbx200h2.d.
		/// </summary>
		public string r()
		{
			string result = sbx200h2.d(hashAlgorithm);
			return result;
		}

		public void a(string value)
		{
			hashAlgorithm = (int)sbx200h2.d(value);
		}

		/// <summary>
		/// Returns the first value of the content-type signed attribute as an OID string, or an
		/// empty string when the attribute is absent or has no values.
		/// </summary>
		public string s()
		{
			int index = (int)verifier.AuthenticatedAttributes.FindAttribute((byte[] )SBConstants.__Global.SB_OID_CONTENT_TYPE);
			string result;
			if (index >= (int)0 ? (int)verifier.AuthenticatedAttributes.get_Values(index).Count > 0 : false)
			{
				result = SBStrUtils.__Global.OIDToStr((byte[] )verifier.AuthenticatedAttributes.get_Values(index)[(int)0]);
			}
			else
			{
				result = "";
			}

			return result;
		}

		public string t()
		{
			string result = sbx200hu.b((DateTime )verifier.SigningTime);
			return result;
		}

		/// <summary>
		/// Uses only the first timestamp. Without timestamps it returns an empty string.
		/// </summary>
		public string u()
		{
			string result;
			if (verifier.TimestampCount > 0)
			{
				result = sbx200hu.b((DateTime )verifier.get_Timestamps((int)0).Time);
			}
			else
			{
				result = "";
			}

			return result;
		}

		public string v()
		{
			string result = inputFile;
			return result;
		}

		public void b(string value)
		{
			inputFile = value;
		}

		public string w()
		{
			string result = outputFile;
			return result;
		}

		public void c(string value)
		{
			outputFile = value;
		}

		public string x()
		{
			string result = dataFile;
			return result;
		}

		public void d(string value)
		{
			dataFile = value;
		}

		public Stream aa()
		{
			Stream result = inputStream;
			return result;
		}

		public void b(Stream value)
		{
			inputStream = value;
		}

		public Stream ab()
		{
			Stream result = outputStream;
			return result;
		}

		public void c(Stream value)
		{
			outputStream = value;
		}

		public Stream ad()
		{
			Stream result = dataStream;
			return result;
		}

		public void d(Stream value)
		{
			dataStream = value;
		}

		public byte[] ag()
		{
			byte[] result = inputBytes;
			return result;
		}

		public void a(byte[] value)
		{
			inputBytes = (byte[] )sbx200hu.a(value);
		}

		public byte[] an()
		{
			byte[] result = outputBytes;
			return result;
		}

		public byte[] ao()
		{
			byte[] result = dataBytes;
			return result;
		}

		public void b(byte[] value)
		{
			dataBytes = (byte[] )sbx200hu.a(value);
		}

		public sbx200t ap()
		{
			sbx200t result = trustedCertificates;
			return result;
		}

		/// <summary>
		/// Setting the same reference again does nothing. A non-null value is passed to
		/// trustedCertificateList.a, and trustedCertificates then points at the internal list,
		/// never at the caller's object. Null clears only the reference and leaves the list as it
		/// was.
		/// </summary>
		public void a(sbx200t value)
		{
			if (((object)value != (object)trustedCertificates))
			{
				if (value != null)
				{
					trustedCertificateList.a(value);
					trustedCertificates = trustedCertificateList;
				}
				else
				{
					trustedCertificates = null;
				}
			}
		}

		public sbx200v aq()
		{
			sbx200v result = signerCertificate;
			return result;
		}

		public sbx200v @as()
		{
			sbx200v result = timestampCertificate;
			return result;
		}

		/// <summary>
		/// True only after ExtractCertificates found a signer for the first timestamp.
		/// </summary>
		public bool at()
		{
			bool result = timestampCertificate != null;
			return result;
		}

		public sbx200ak au()
		{
			sbx200ak result = crls;
			return result;
		}

		public string av()
		{
			string result = tempPath;
			return result;
		}

		public void e(string value)
		{
			tempPath = value;
		}

		/// <summary>
		/// The name TempPath is answered through GetTempPath with the result passed to bl; every
		/// other name goes to the base class.
		/// </summary>
		protected override string a7(string name)
		{
			var self = this;
			string result;
			if (SBStrUtils.__Global.StringEquals(name, "TempPath", (bool)true))
			{
				result = self.bl(self.GetTempPath());
			}
			else
			{
				result = base.a7(name);
			}

			return result;
		}

		/// <summary>
		/// The counterpart of a7(string): TempPath is stored through bm and SetTempPath, and other
		/// names go to the base class.
		/// </summary>
		protected override void a8(string name, string value)
		{
			var self = this;
			if (SBStrUtils.__Global.StringEquals(name, "TempPath", (bool)true))
			{
				self.SetTempPath(self.bm(value));
			}
			else
			{
				base.a8(name, value);
			}
		}

		[SpecialName]
		protected string GetTempPath()
		{
			var self = this;
			return self.av();
		}

		[SpecialName]
		protected void SetTempPath(string value)
		{
			var self = this;
			self.e(value);
		}

		/// <summary>
		/// The verifier is created and subscribed before certStorage is linked, so every
		/// verification searches the internal store. trustedCertificates starts as the empty
		/// internal list, so raw detached checks report 3 until certificates are added.
		/// </summary>
		public sbx200c0(object owner, object parent) : base(owner, parent)
		{
			if (owner is sbx200cz)
			{
				this.owner = (sbx200cz)owner;
			}

			inputFile = "";
			outputFile = "";
			dataFile = "";
			tempPath = "";
			inputStream = null;
			outputStream = null;
			dataStream = null;
			hashAlgorithm = (int)32767;
			verifier = new SBMessages.TElMessageVerifier(null);
			verifier.OnCertIDs += new SBMessages.TSBCertIDsEvent(HandleCertIDs);
			trustedCertificateList = new sbx200t();
			certStorage = new SBCustomCertStorage.TElMemoryCertStorage((SBBaseClasses.Component)null);
			verifier.CertStorage = certStorage;
			certificates = new sbx200t();
			signedAttributes = new sbx200au();
			unsignedAttributes = new sbx200au();
			signerCertificateHolder = new sbx200v();
			timestampCertificateHolder = new sbx200v();
			crls = new sbx200ak();
			trustedCertificateList = new sbx200t();
			signerCertificate = null;
			trustedCertificates = trustedCertificateList;
			timestampCertificate = null;
			sbx200id.a().h();
		}

		/// <summary>
		/// Passes each owned object to sbx200hu.a, after clearing the certificate and attribute
		/// lists, and then lets the base class finish.
		/// </summary>
		public override void a9()
		{
			var self = this;
			object obj = verifier;
			sbx200hu.a(ref obj);
			verifier = (SBMessages.TElMessageVerifier)obj;
			obj = crls;
			sbx200hu.a(ref obj);
			crls = (sbx200ak)obj;
			obj = certStorage;
			sbx200hu.a(ref obj);
			certStorage = (SBCustomCertStorage.TElMemoryCertStorage)obj;
			self.ClearCertificates();
			obj = certificates;
			sbx200hu.a(ref obj);
			certificates = (sbx200t)obj;
			obj = trustedCertificateList;
			sbx200hu.a(ref obj);
			trustedCertificateList = (sbx200t)obj;
			self.ClearAttributes();
			obj = signedAttributes;
			sbx200hu.a(ref obj);
			signedAttributes = (sbx200au)obj;
			obj = unsignedAttributes;
			sbx200hu.a(ref obj);
			unsignedAttributes = (sbx200au)obj;
			obj = signerCertificateHolder;
			sbx200hu.a(ref obj);
			signerCertificateHolder = (sbx200v)obj;
			obj = timestampCertificateHolder;
			sbx200hu.a(ref obj);
			timestampCertificateHolder = (sbx200v)obj;
			obj = trustedCertificateList;
			sbx200hu.a(ref obj);
			trustedCertificateList = (sbx200t)obj;
			base.a9();
		}

		/// <summary>
		/// The checks run in order: no input at all (null or empty inputBytes counts as none), both
		/// input file and stream, missing input file, and both output file and stream. Having
		/// inputBytes alongside a file is not an error; the file wins.
		/// </summary>
		[sbx200hr("Verify")]
		public void a6()
		{
			var self = this;
			bool noInput;
			if (sbx200hu.u(inputFile) ? (bool)(inputStream == null) : false)
			{
				byte[] bytes = inputBytes;
				int length;
				if (bytes != null)
				{
					length = ((System.Array )bytes).Length;
				}
				else
				{
					length = (int)0;
				}

				noInput = length == (int)0;
			}
			else
			{
				noInput = false;
			}

			if (noInput)
			{
				sbx200hu.b((int)1048578, "Neither input filename nor an input stream have been provided");
			}

			if ((!sbx200hu.u(inputFile) ? (bool)(inputStream != null) : false))
			{
				sbx200hu.b((int)1048578, "Either input filename or input stream should be specified, but not both");
			}

			if ((!sbx200hu.u(inputFile) ? !File.Exists(inputFile) : false))
			{
				sbx200hu.b((int)28311553, "The input file does not exist");
			}

			if ((!sbx200hu.u(outputFile) ? (bool)(outputStream != null) : false))
			{
				sbx200hu.b((int)1048578, "Either output filename or output stream should be specified, but not both");
			}

			self.Reset();
			self.PrepareVerification();
			Stream input;
			// Priority is file, then bytes when no stream is set, then the caller's stream.
			if (!sbx200hu.u(inputFile))
			{
				input = sbx200h1.d(inputFile);
			}
			else if (inputStream == null)
			{
				input = sbx200h1.b(inputBytes);
			}
			else
			{
				input = inputStream;
			}

			try
			{
				Stream output;
				// Without an output file or stream, output goes to a MemoryStream whose contents
				// are copied into outputBytes after verification.
				if (!sbx200hu.u(outputFile))
				{
					output = sbx200h1.c(outputFile);
				}
				else if (outputStream == null)
				{
					output = new MemoryStream();
				}
				else
				{
					output = outputStream;
				}

				try
				{
					self.a((int)0, "MessageVerifier.BeforeVerify.MessageVerifier", (object)verifier);
					int result = (int)verifier.Verify(input, output, (long)0L);
					self.a((int)0, "MessageVerifier.AfterVerify.MessageVerifier", (object)verifier);
					if (((sbx200hu.u(outputFile)) && (outputStream == null)))
					{
						outputBytes = sbx200h1.b(output);
					}

					self.ExtractCertificates();
					self.ExtractAttributes();
					self.ProcessVerificationResult(result);
				}
				finally
				{
					// Only streams created here are passed to sbx200hu.a; caller-supplied streams
					// are left for the caller.
					if ((output != outputStream))
					{
						object obj = output;
						sbx200hu.a(ref obj);
						output = (Stream)obj;
					}
				}
			}
			finally
			{
				if ((input != inputStream))
				{
					object obj = input;
					sbx200hu.a(ref obj);
					input = (Stream)obj;
				}
			}
		}

		/// <summary>
		/// Runs the same input checks as a6, plus the same checks for the data source. Note that
		/// PrepareVerification runs only on the PKCS#7 path, inside VerifyPkcs7Detached.
		/// </summary>
		[sbx200hr("VerifyDetached")]
		public void a7()
		{
			var self = this;
			bool noInput;
			if (sbx200hu.u(inputFile) ? (bool)(inputStream == null) : false)
			{
				byte[] bytes = inputBytes;
				int length;
				if (bytes != null)
				{
					length = ((System.Array )bytes).Length;
				}
				else
				{
					length = (int)0;
				}

				noInput = length == (int)0;
			}
			else
			{
				noInput = false;
			}

			if (noInput)
			{
				sbx200hu.b((int)1048578, "Neither input filename nor an input stream have been provided");
			}

			if ((!sbx200hu.u(inputFile) ? (bool)(inputStream != null) : false))
			{
				sbx200hu.b((int)1048578, "Either input filename or input stream should be specified, but not both");
			}

			if ((!sbx200hu.u(inputFile) ? !File.Exists(inputFile) : false))
			{
				sbx200hu.b((int)28311553, "The input file does not exist");
			}

			bool noData;
			if (sbx200hu.u(dataFile) ? (bool)(dataStream == null) : false)
			{
				byte[] bytes = dataBytes;
				int length;
				if (bytes != null)
				{
					length = ((System.Array )bytes).Length;
				}
				else
				{
					length = (int)0;
				}

				noData = length == (int)0;
			}
			else
			{
				noData = false;
			}

			if (noData)
			{
				sbx200hu.b((int)1048578, "Neither data filename nor a data stream have been provided");
			}

			if ((!sbx200hu.u(dataFile) ? (bool)(dataStream != null) : false))
			{
				sbx200hu.b((int)1048578, "Either data filename or data stream should be specified, but not both");
			}

			if ((!sbx200hu.u(dataFile) ? !File.Exists(dataFile) : false))
			{
				sbx200hu.b((int)28311554, "Data file does not exist");
			}

			self.Reset();
			Stream input;
			if (!sbx200hu.u(inputFile))
			{
				input = sbx200h1.d(inputFile);
			}
			else if (inputStream == null)
			{
				input = sbx200h1.b(inputBytes);
			}
			else
			{
				input = inputStream;
			}

			try
			{
				int signatureType = self.DetectSignatureType(input);
				// Only type 2 is a PKCS#7 detached signature. Types 1 and 3 both fall through to
				// the raw RSA check.
				if (signatureType == (int)2)
				{
					Stream data;
					if (!sbx200hu.u(dataFile))
					{
						data = sbx200h1.d(dataFile);
					}
					else if (dataStream == null)
					{
						data = sbx200h1.b(dataBytes);
					}
					else
					{
						data = dataStream;
					}

					try
					{
						self.VerifyPkcs7Detached(data, input);
					}
					finally
					{
						if ((data != dataStream))
						{
							object obj = data;
							sbx200hu.a(ref obj);
							data = (Stream)obj;
						}
					}
				}
				else
				{
					Stream signature;
					// For a file input, the stream opened for detection is passed to sbx200hu.a
					// and the file is reopened through sbx200hu.n. For byte input, a second stream
					// is created and the detection stream is left for the outer finally.
					if (!sbx200hu.u(inputFile))
					{
						object obj = input;
						sbx200hu.a(ref obj);
						input = (Stream)obj;
						signature = sbx200hu.n(inputFile);
					}
					else if (inputStream == null)
					{
						signature = sbx200h1.a(inputBytes);
					}
					else
					{
						signature = inputStream;
					}

					try
					{
						Stream rawData;
						if (!sbx200hu.u(dataFile))
						{
							rawData = sbx200hu.n(dataFile);
						}
						else if (dataStream == null)
						{
							rawData = sbx200h1.a(dataBytes);
						}
						else
						{
							rawData = dataStream;
						}

						try
						{
							self.VerifyRawDetached(rawData, signature);
						}
						finally
						{
							if ((rawData != dataStream))
							{
								object obj = rawData;
								sbx200hu.a(ref obj);
								rawData = (Stream)obj;
							}
						}
					}
					finally
					{
						if ((signature != inputStream))
						{
							object obj = signature;
							sbx200hu.a(ref obj);
							signature = (Stream)obj;
						}
					}
				}
			}
			finally
			{
				// The null check covers input having been replaced at the call to sbx200hu.a
				// above.
				if ((input != null ? !((object )input == inputStream) : false))
				{
					object obj = input;
					sbx200hu.a(ref obj);
					input = (Stream)obj;
				}
			}
		}

		/// <summary>
		/// Reports DetectSignatureType's result (1, 2 or 3) without calling Reset or touching any
		/// verification state.
		/// </summary>
		[sbx200hr("GetSignatureType")]
		[return: sbx200ht("SignatureType")]
		public int a8()
		{
			var self = this;
			bool noInput;
			if (sbx200hu.u(inputFile) ? (bool)(inputStream == null) : false)
			{
				byte[] bytes = inputBytes;
				int length;
				if (bytes != null)
				{
					length = ((System.Array )bytes).Length;
				}
				else
				{
					length = (int)0;
				}

				noInput = length == (int)0;
			}
			else
			{
				noInput = false;
			}

			if (noInput)
			{
				sbx200hu.b((int)1048578, "Neither input filename nor an input stream have been provided");
			}

			if ((!sbx200hu.u(inputFile) ? (bool)(inputStream != null) : false))
			{
				sbx200hu.b((int)1048578, "Either input filename or input stream should be specified, but not both");
			}

			if ((!sbx200hu.u(inputFile) ? !File.Exists(inputFile) : false))
			{
				sbx200hu.b((int)28311553, "The input file does not exist");
			}

			Stream input;
			if (!sbx200hu.u(inputFile))
			{
				input = sbx200h1.d(inputFile);
			}
			else if (inputStream == null)
			{
				input = sbx200h1.b(inputBytes);
			}
			else
			{
				input = inputStream;
			}

			try
			{
				return self.DetectSignatureType(input);
			}
			finally
			{
				if ((input != inputStream))
				{
					object obj = input;
					sbx200hu.a(ref obj);
					input = (Stream)obj;
				}
			}
		}
	}
}
