/*
 * Keeps one working certificate, one CA certificate and one certificate request, and runs export,
 * import, validation and generation against them. Each of the three slots is either null or points
 * at an instance the constructor created. The setters copy incoming objects into those instances
 * through g and do not keep the caller's reference. Export and validation use the certificate when
 * one is attached and fall back to the request otherwise. Generation picks self-signed, CA-signed
 * or request-based issuance from which slots are filled, and static helpers share one
 * GenerateContext. Imports clear both slots first, retry password failures through the owner's
 * FirePasswordNeeded, and then try the input as a request.
 */
using System;
using System.IO;

namespace ZalreNo
{
	/// <summary>
	///   The component allows preparing, modifying and validating X509 certificates.
	/// </summary>
	[sbx200hn("CertificateManager", 260, "")]
	public class sbx200ay : sbx200hz
	{
		/// <summary>
		/// Backing instance created in the constructor; certificate is either null or this object.
		/// Setting certificate to null leaves this object's contents in place, so a later Generate
		/// or GetSampleCert works on them again.
		/// </summary>
		protected sbx200v ownCertificate;

		/// <summary>
		/// Backing instance for caCertificate, which is either null or this object.
		/// </summary>
		protected sbx200v ownCaCertificate;

		/// <summary>
		/// Backing instance for certificateRequest, which is either null or this object.
		/// </summary>
		protected sbx200az ownRequest;

		/// <summary>
		/// Attached certificate; while it is non-null, export and validation use it and ignore
		/// certificateRequest.
		/// </summary>
		protected sbx200v certificate;

		/// <summary>
		/// Attached CA certificate. Whether it is set decides if Generate makes a self-signed
		/// certificate and if Validate can check a certificate that is not self-signed.
		/// </summary>
		protected sbx200v caCertificate;

		/// <summary>
		/// Attached request. Export, key export and validation use it only when certificate is
		/// null, and GenerateFromRequest takes it as input.
		/// </summary>
		protected sbx200az certificateRequest;

		/// <summary>
		/// Set only when the constructor's owner object is an sbx200ax. While it is null,
		/// ImportFromStream does not prompt on password errors, and ImportFromFile retries without
		/// asking.
		/// </summary>
		protected sbx200ax owner;

		protected string tempPath;

		/// <summary>
		/// Created in the constructor, exposed through g and passed to sbx200hu.a in a9.
		/// </summary>
		protected sbx200aa externalCrypto;

		/// <summary>
		/// Fills algorithm-specific parameters on keyAlgId in place. An EC identifier gets a curve
		/// OID and a GOST3410 identifier gets a parameter-set OID; any other identifier is left
		/// unchanged.
		/// </summary>
		protected void SetupAlgorithmParameters(SBAlgorithmIdentifier.TElAlgorithmIdentifier keyAlgId, SBAlgorithmIdentifier.TElAlgorithmIdentifier sigAlgId, int keyAlgorithm)
		{
			// Stays 0 when neither a certificate nor a request is attached, so GetOIDByCurve(0) is
			// applied in that case.
			int curve = 0;
			if (keyAlgId is SBAlgorithmIdentifier.TElECAlgorithmIdentifier)
			{
				// The certificate's nq takes precedence over the request's zv, which is why
				// GenerateCSR sets the curve again afterwards.
				if (this.certificate != null)
				{
					curve = global::ZalreNo.sbx200h2.a(this.certificate.nq);
				}
				else if (this.certificateRequest != null)
				{
					curve = global::ZalreNo.sbx200h2.a(this.certificateRequest.zv);
				}
				(keyAlgId as SBAlgorithmIdentifier.TElECAlgorithmIdentifier).Curve = global::ZalreNo.SBECCommon.__Global.GetOIDByCurve(curve);
			}
			else if (keyAlgId is SBAlgorithmIdentifier.TElGOST3410AlgorithmIdentifier)
			{
				// keyAlgorithm 23 selects SB_OID_GOST_R3410_1994_PARAM_CP_A; every other value
				// gets SB_OID_EC_GOST_CP_A.
				if (keyAlgorithm == 23)
				{
					(keyAlgId as SBAlgorithmIdentifier.TElGOST3410AlgorithmIdentifier).PublicKeyParamSet = (byte[])global::ZalreNo.SBConstants.__Global.SB_OID_GOST_R3410_1994_PARAM_CP_A;
				}
				else
				{
					(keyAlgId as SBAlgorithmIdentifier.TElGOST3410AlgorithmIdentifier).PublicKeyParamSet = (byte[])global::ZalreNo.SBConstants.__Global.SB_OID_EC_GOST_CP_A;
				}
			}
		}

		public sbx200v b()
		{
			sbx200v result = this.certificate;
			return result;
		}

		/// <summary>
		/// Copies value into ownCertificate through g and attaches ownCertificate, not value
		/// itself. Passing the object already attached does nothing, and null detaches without
		/// clearing ownCertificate.
		/// </summary>
		public void a(sbx200v value)
		{
			if (value != this.certificate)
			{
				if (value != null)
				{
					this.ownCertificate.g((global::ZalreNo.sbx200ge)(object)value);
					this.certificate = this.ownCertificate;
				}
				else
				{
					this.certificate = null;
				}
			}
		}

		public sbx200v c()
		{
			sbx200v result = this.caCertificate;
			return result;
		}

		/// <summary>
		/// Same copy-into-owned-instance rule as the certificate setter, applied to
		/// ownCaCertificate.
		/// </summary>
		public void b(sbx200v value)
		{
			if (value != this.caCertificate)
			{
				if (value != null)
				{
					this.ownCaCertificate.g((global::ZalreNo.sbx200ge)(object)value);
					this.caCertificate = this.ownCaCertificate;
				}
				else
				{
					this.caCertificate = null;
				}
			}
		}

		public sbx200az d()
		{
			sbx200az result = this.certificateRequest;
			return result;
		}

		/// <summary>
		/// Same copy-into-owned-instance rule, applied to ownRequest.
		/// </summary>
		public void a(sbx200az value)
		{
			if (value != this.certificateRequest)
			{
				if (value != null)
				{
					this.ownRequest.g((global::ZalreNo.sbx200ge)(object)value);
					this.certificateRequest = this.ownRequest;
				}
				else
				{
					this.certificateRequest = null;
				}
			}
		}

		public string e()
		{
			string result = this.tempPath;
			return result;
		}

		public void a(string value)
		{
			this.tempPath = value;
		}

		public sbx200aa g()
		{
			sbx200aa result = this.externalCrypto;
			return result;
		}

		/// <summary>
		/// Reads KeyExchangePIN through certificate.no.KeyMaterial. Returns an empty string when
		/// the certificate, its no or its KeyMaterial is missing.
		/// </summary>
		public string i()
		{
			string result;
			if (((this.certificate != null) ? ((this.certificate.no == null) ? null : this.certificate.no.KeyMaterial) : null) == null)
			{
				result = "";
			}
			else
			{
				result = this.certificate.no.KeyMaterial.KeyExchangePIN;
			}
			return result;
		}

		/// <summary>
		/// Does nothing when that KeyMaterial chain is missing, so a PIN set before a certificate
		/// is attached is dropped.
		/// </summary>
		public void b(string value)
		{
			if (((this.certificate != null) ? ((this.certificate.no == null) ? null : this.certificate.no.KeyMaterial) : null) != null)
			{
				this.certificate.no.KeyMaterial.KeyExchangePIN = value;
			}
		}

		/// <summary>
		/// When the key is held by a TElPKCS11CryptoProvider, the signature PIN is that provider's
		/// options OperationPIN; otherwise it is KeyMaterial.SignaturePIN. Returns an empty string
		/// when certificate, no or KeyMaterial is null.
		/// </summary>
		public string m()
		{
			string result;
			if (((this.certificate != null) ? ((this.certificate.no == null) ? null : this.certificate.no.KeyMaterial) : null) == null)
			{
				result = "";
			}
			else if (this.certificate.no.KeyMaterial.CryptoKey != null && this.certificate.no.KeyMaterial.CryptoKey.CryptoProvider is global::ZalreNo.SBCryptoProvPKCS11.TElPKCS11CryptoProvider)
			{
				result = ((this.certificate.no.KeyMaterial.CryptoKey.CryptoProvider as global::ZalreNo.SBCryptoProvPKCS11.TElPKCS11CryptoProvider).Options as global::ZalreNo.SBCryptoProvPKCS11.TElPKCS11CryptoProviderOptions).OperationPIN;
			}
			else
			{
				result = this.certificate.no.KeyMaterial.SignaturePIN;
			}
			return result;
		}

		/// <summary>
		/// Writes to the same place m reads from, so the PIN goes to the PKCS#11 provider options
		/// when the key lives there. Ignored when no KeyMaterial is reachable.
		/// </summary>
		public void c(string value)
		{
			if (((this.certificate != null) ? ((this.certificate.no == null) ? null : this.certificate.no.KeyMaterial) : null) != null)
			{
				if (this.certificate.no.KeyMaterial.CryptoKey != null && this.certificate.no.KeyMaterial.CryptoKey.CryptoProvider is global::ZalreNo.SBCryptoProvPKCS11.TElPKCS11CryptoProvider)
				{
					((this.certificate.no.KeyMaterial.CryptoKey.CryptoProvider as global::ZalreNo.SBCryptoProvPKCS11.TElPKCS11CryptoProvider).Options as global::ZalreNo.SBCryptoProvPKCS11.TElPKCS11CryptoProviderOptions).OperationPIN = value;
				}
				else
				{
					this.certificate.no.KeyMaterial.SignaturePIN = value;
				}
			}
		}

		/// <summary>
		/// Name-based read access for three settings. TempPath is passed through bl, the two PINs
		/// come from i and m, and any other name is resolved by base.a7.
		/// </summary>
		protected override string a7(string name)
		{
			string result;
			if (SBStrUtils.__Global.StringEquals(name, "TempPath", true))
			{
				result = this.bl(this.GetTempPathValue());
			}
			else if (SBStrUtils.__Global.StringEquals(name, "KeyExchangePIN", true))
			{
				result = this.i();
			}
			else if (SBStrUtils.__Global.StringEquals(name, "SignaturePIN", true))
			{
				result = this.m();
			}
			else
			{
				result = base.a7(name);
			}
			return result;
		}

		/// <summary>
		/// Mirror of a7. TempPath is passed through bm before storing, the PINs go to the setters b
		/// and c, and other names go to base.a8.
		/// </summary>
		protected override void a8(string name, string value)
		{
			if (SBStrUtils.__Global.StringEquals(name, "TempPath", true))
			{
				this.SetTempPathValue(this.bm(value));
			}
			else if (SBStrUtils.__Global.StringEquals(name, "KeyExchangePIN", true))
			{
				this.b(value);
			}
			else if (SBStrUtils.__Global.StringEquals(name, "SignaturePIN", true))
			{
				this.c(value);
			}
			else
			{
				base.a8(name, value);
			}
		}

		/// <summary>
		/// Wrapper over e, used by a7.
		/// </summary>
		[global::System.Runtime.CompilerServices.SpecialName]
		protected string GetTempPathValue()
		{
			return this.e();
		}

		/// <summary>
		/// Wrapper over a(string), used by a8.
		/// </summary>
		[global::System.Runtime.CompilerServices.SpecialName]
		protected void SetTempPathValue(string value)
		{
			this.a(value);
		}

		/// <summary>
		/// Creates the three owned instances and externalCrypto up front so the setters always have
		/// a target to copy into; all three slots start detached.
		/// </summary>
		public sbx200ay(object ownerObject, object context)
			: base(ownerObject, context)
		{
			this.ownCertificate = new sbx200v();
			this.ownCaCertificate = new sbx200v();
			this.ownRequest = new sbx200az();
			this.externalCrypto = new sbx200aa();
			this.certificate = null;
			this.caCertificate = null;
			this.certificateRequest = null;
			if (ownerObject is sbx200ax)
			{
				this.owner = (sbx200ax)ownerObject;
			}
			sbx200id.a().h();
		}

		/// <summary>
		/// Passes each owned instance and externalCrypto to sbx200hu.a and stores back what comes
		/// out through the ref. Calls base.a9 only after these fields are handled.
		/// </summary>
		public override void a9()
		{
			object item = this.ownCertificate;
			sbx200hu.a(ref item);
			this.ownCertificate = (sbx200v)item;
			item = this.ownCaCertificate;
			sbx200hu.a(ref item);
			this.ownCaCertificate = (sbx200v)item;
			item = this.ownRequest;
			sbx200hu.a(ref item);
			this.ownRequest = (sbx200az)item;
			item = this.externalCrypto;
			sbx200hu.a(ref item);
			this.externalCrypto = (sbx200aa)item;
			base.a9();
		}

		/// <summary>
		/// Saves to a file, and the certificate wins when both a certificate and a request are
		/// attached. For a certificate, format is mapped through sbx200h2.j and a SaveToFile result
		/// of -1 is reported with code 28311573. The request branch uses format directly.
		/// </summary>
		[sbx200hr("ExportToFile")]
		public void a(string path, string password, int format, bool exportKey)
		{
			if (this.certificate != null)
			{
				int certFormat = sbx200h2.j(format);
				this.certificate.no.ExportKey = exportKey;
				this.a(0, "CertificateManager.BeforeSave.Certificate", this.certificate.bj());
				if (this.certificate.no.SaveToFile(path, password, certFormat) == -1)
				{
					sbx200hu.b(28311573, "Unsupported certificate request format");
				}
			}
			else if (this.certificateRequest != null)
			{
				this.a(0, "CertificateManager.BeforeSave.CertificateRequest", this.certificateRequest.u());
				// The file is opened before the request format is checked. The finally block hands
				// the stream to sbx200hu.a whether saving succeeds, fails or the format is
				// rejected.
				Stream stream = global::ZalreNo.sbx200hu.m(path);
				try
				{
					// Requests accept only format 1 (SaveToStream) and 2 (SaveToStreamPEM);
					// password and exportKey are not used on this branch.
					if (format == 1)
					{
						this.certificateRequest.u().SaveToStream(stream);
					}
					else if (format == 2)
					{
						this.certificateRequest.u().SaveToStreamPEM(stream);
					}
					else
					{
						sbx200hu.b(28311573, "Unsupported certificate request format");
					}
				}
				finally
				{
					object disposable = stream;
					sbx200hu.a(ref disposable);
					stream = (Stream)disposable;
				}
			}
			else
			{
				sbx200hu.b(1048578, "No certificate or certificate request object attached: nothing to export");
			}
		}

		/// <summary>
		/// Stream version of ExportToFile that checks the format codes itself instead of mapping
		/// them: 1 raw, 2 PEM, 3 PFX and 4 SPC for a certificate, and 1 and 2 for a request. The
		/// password reaches only the PEM and PFX calls, and nothing here releases the caller's
		/// stream.
		/// </summary>
		[sbx200hr("ExportToStream")]
		public void a(Stream stream, string password, int format, bool exportKey)
		{
			if (this.certificate != null)
			{
				this.certificate.no.ExportKey = exportKey;
				this.a(0, "CertificateManager.BeforeSave.Certificate", this.certificate.bj());
				if (format == 1)
				{
					this.certificate.no.SaveToStream(stream);
				}
				else if (format == 2)
				{
					this.certificate.no.SaveToStreamPEM(stream, password);
				}
				else if (format == 3)
				{
					this.certificate.no.SaveToStreamPFX(stream, password);
				}
				else if (format == 4)
				{
					this.certificate.no.SaveToStreamSPC(stream);
				}
				else
				{
					sbx200hu.b(28311562, "Unsupported certificate format");
				}
			}
			else if (this.certificateRequest != null)
			{
				this.a(0, "CertificateManager.BeforeSave.CertificateRequest", this.certificateRequest.u());
				if (format == 1)
				{
					this.certificateRequest.u().SaveToStream(stream);
				}
				else if (format == 2)
				{
					this.certificateRequest.u().SaveToStreamPEM(stream);
				}
				else
				{
					sbx200hu.b(28311573, "Unsupported certificate request format");
				}
			}
			else
			{
				sbx200hu.b(1048578, "No certificate or certificate request object attached: nothing to export");
			}
		}

		/// <summary>
		/// Buffer export for the certificate only; an attached request is not considered. The
		/// result keeps its default null unless the certificate branch runs.
		/// </summary>
		[sbx200hr("ExportCert")]
		public byte[] a(string password, int format, bool exportKey)
		{
			int certFormat;
			byte[] result = default(byte[]);
			if (this.certificate != null)
			{
				certFormat = sbx200h2.j(format);
				this.certificate.no.ExportKey = exportKey;
				this.a(0, "CertificateManager.BeforeSave.Certificate", this.certificate.bj());
				result = this.certificate.bj().SaveToBuffer(password, certFormat);
			}
			else
			{
				sbx200hu.b(1048578, "No certificate or certificate request object attached: nothing to export");
			}
			return result;
		}

		/// <summary>
		/// Request-only buffer export: format 1 uses SaveToBuffer and 2 uses SaveToBufferPEM. Any
		/// other format leaves the result null.
		/// </summary>
		[sbx200hr("ExportCSR")]
		public byte[] a(int format)
		{
			byte[] result = default(byte[]);
			if (this.certificateRequest != null)
			{
				this.a(0, "CertificateManager.BeforeSave.CertificateRequest", this.certificateRequest.u());
				if (format == 1)
				{
					result = this.certificateRequest.u().SaveToBuffer();
				}
				else if (format == 2)
				{
					result = this.certificateRequest.u().SaveToBufferPEM();
				}
				else
				{
					sbx200hu.b(28311573, "Unsupported certificate request format");
				}
			}
			else
			{
				sbx200hu.b(1048578, "No certificate or certificate request object attached: nothing to export");
			}
			return result;
		}

		/// <summary>
		/// Private key export. A certificate maps format through sbx200h2.i and passes the
		/// password. A request supports 1 without a password, and 2 (PEM) and 5 (PVK) with one.
		/// Example: with only a request attached, format 5 returns SaveKeyToBufferPVK(password).
		/// </summary>
		[sbx200hr("ExportKey")]
		public byte[] a(string password, int format)
		{
			int keyFormat;
			byte[] result = default(byte[]);
			if (this.certificate != null)
			{
				keyFormat = sbx200h2.i(format);
				result = this.certificate.no.SaveKeyToBuffer(password, keyFormat);
			}
			else if (this.certificateRequest != null)
			{
				if (format == 1)
				{
					result = this.certificateRequest.u().SaveKeyToBuffer();
				}
				else if (format == 2)
				{
					result = this.certificateRequest.u().SaveKeyToBufferPEM(password);
				}
				else if (format == 5)
				{
					result = this.certificateRequest.u().SaveKeyToBufferPVK(password);
				}
				else
				{
					sbx200hu.b(28311573, "Unsupported certificate request format");
				}
			}
			else
			{
				sbx200hu.b(1048578, "No certificate or certificate request object attached: nothing to export");
			}
			return result;
		}

		/// <summary>
		/// Gets the key bytes from ExportKey before the file is opened. A null result writes zero
		/// bytes, and the finally block hands the stream to sbx200hu.a.
		/// </summary>
		[sbx200hr("ExportKeyToFile")]
		public void a(string path, string password, int format)
		{
			byte[] keyData = this.a(password, format);
			try
			{
				Stream stream = global::ZalreNo.sbx200hu.m(path);
				try
				{
					stream.Write(keyData, 0, (keyData != null) ? keyData.Length : 0);
				}
				finally
				{
					object disposable = stream;
					sbx200hu.a(ref disposable);
					stream = (Stream)disposable;
				}
			}
			finally
			{
				keyData = null;
			}
		}

		/// <summary>
		/// Writes the ExportKey result to the caller's stream, writing nothing when the result is
		/// null.
		/// </summary>
		[sbx200hr("ExportKeyToStream")]
		public void a(Stream stream, string password, int format)
		{
			byte[] keyData = this.a(password, format);
			try
			{
				stream.Write(keyData, 0, (keyData != null) ? keyData.Length : 0);
			}
			finally
			{
				keyData = null;
			}
		}

		[sbx200hr("Download")]
		public void e(string url)
		{
		}

		/// <summary>
		/// Returns 0 when the check passes and 2 when it fails. Returns 3 when a certificate that
		/// is not self-signed has no CA attached; that case is decided before any signature check
		/// runs.
		/// </summary>
		[sbx200hr("Validate")]
		public int o()
		{
			int result = default(int);
			if (this.certificate != null)
			{
				this.a(0, "CertificateManager.BeforeValidate.Certificate", this.certificate.bj());
				// A self-signed certificate is checked on its own, and caCertificate is ignored.
				if (this.certificate.bj().SelfSigned)
				{
					if (this.certificate.bj().Validate())
					{
						result = 0;
					}
					else
					{
						result = 2;
					}
				}
				else if (this.caCertificate == null)
				{
					result = 3;
				}
				else
				{
					this.a(0, "CertificateManager.BeforeValidate.CACertificate", this.caCertificate.bj());
					if (this.certificate.bj().ValidateWithCA(this.caCertificate.bj()))
					{
						result = 0;
					}
					else
					{
						result = 2;
					}
				}
			}
			else if (this.certificateRequest != null)
			{
				// With no certificate attached, the request's own signature decides the result.
				this.a(0, "CertificateManager.BeforeValidate.CertificateRequest", this.certificateRequest.u());
				if (this.certificateRequest.u().ValidateSignature())
				{
					result = 0;
				}
				else
				{
					result = 2;
				}
			}
			else
			{
				sbx200hu.b(1048578, "No certificate or certificate request object attached: nothing to export");
			}
			return result;
		}

		/// <summary>
		/// Picks the issuance path from the filled slots. Without a CA the certificate is
		/// self-signed even if a request is attached; a CA plus a request issues from the request;
		/// a CA alone goes to GenerateSignedByCA. The target is ownCertificate when no certificate
		/// is attached.
		/// </summary>
		[sbx200hr("Generate")]
		public void b(int keyBits)
		{
			// The context carries the manager and keyBits into the static helpers, which fill in
			// the algorithm fields.
			GenerateContext context = default(GenerateContext);
			context.Manager = this;
			context.KeyBits = keyBits;
			if (this.certificate == null)
			{
				this.certificate = this.ownCertificate;
			}
			if (this.caCertificate == null)
			{
				GenerateSelfSigned(ref context);
			}
			else if (this.certificateRequest != null)
			{
				GenerateFromRequest(ref context);
			}
			else
			{
				GenerateSignedByCA(ref context);
			}
		}

		/// <summary>
		/// Calls sbx200hu.d and nothing else. The two async methods below do the same, and
		/// GenerateAsyncBegin returns null.
		/// </summary>
		[sbx200hr("GenerateExternal")]
		public void c(int keyBits)
		{
			sbx200hu.d();
		}

		[sbx200hr("GenerateAsyncBegin")]
		public string d(int keyBits)
		{
			sbx200hu.d();
			string result = default(string);
			return result;
		}

		[sbx200hr("GenerateAsyncEnd")]
		public void f(string asyncReply)
		{
			sbx200hu.d();
		}

		/// <summary>
		/// Builds the request in ownRequest when none is attached. The signature algorithm comes
		/// from the request's zr and zu, falling back to 8 when zr is empty, and the key algorithm
		/// is derived back from it.
		/// </summary>
		[sbx200hr("GenerateCSR")]
		public void f(int keyBits)
		{
			if (this.certificateRequest == null)
			{
				this.certificateRequest = this.ownRequest;
			}
			string keyAlgorithmName = this.certificateRequest.zr;
			int nameLength;
			if (keyAlgorithmName != null)
			{
				nameLength = keyAlgorithmName.Length;
			}
			else
			{
				nameLength = 0;
			}
			int sigAlgorithm;
			int keyAlgorithm;
			int hashAlgorithm;
			if (nameLength > 0)
			{
				hashAlgorithm = sbx200h2.d(this.certificateRequest.zu);
				// A hash value of 32767 is replaced with 28932 before combining. Example: zr names
				// a key algorithm and zu maps to 32767, so
				// GetCertAlgorithmFromNormalizedAlgorithms receives the normalized key algorithm
				// and 28932.
				if (hashAlgorithm == 32767)
				{
					hashAlgorithm = 28932;
				}
				sigAlgorithm = SBConstants.__Global.GetCertAlgorithmFromNormalizedAlgorithms(SBConstants.__Global.NormalizeAlgorithmConstant(sbx200h2.b(this.certificateRequest.zr)), hashAlgorithm);
			}
			else
			{
				sigAlgorithm = 8;
			}
			// Taken from the signature algorithm rather than read from zr, so keyAlgId and
			// sigAlgId come from one source.
			keyAlgorithm = SBConstants.__Global.GetKeyAlgorithmBySigAlgorithm(sigAlgorithm);
			SBAlgorithmIdentifier.TElAlgorithmIdentifier sigAlgId = SBAlgorithmIdentifier.TElAlgorithmIdentifier.CreateByAlgorithm(sigAlgorithm);
			object disposable;
			// Nested try blocks: keyAlgId is passed to sbx200hu.a before sigAlgId, and sigAlgId is
			// still handled when creating keyAlgId throws.
			try
			{
				SBAlgorithmIdentifier.TElAlgorithmIdentifier keyAlgId = SBAlgorithmIdentifier.TElAlgorithmIdentifier.CreateByAlgorithm(keyAlgorithm);
				try
				{
					this.SetupAlgorithmParameters(keyAlgId, sigAlgId, keyAlgorithm);
					// Sets the curve from the request's zv again, because SetupAlgorithmParameters
					// reads certificate.nq first whenever a certificate is also attached.
					if (keyAlgId is SBAlgorithmIdentifier.TElECAlgorithmIdentifier)
					{
						(keyAlgId as SBAlgorithmIdentifier.TElECAlgorithmIdentifier).Curve = global::ZalreNo.SBECCommon.__Global.GetOIDByCurve(global::ZalreNo.sbx200h2.a(this.certificateRequest.zv));
					}
					this.a(0, "CertificateManager.BeforeGenerateCSR.CertificateRequest", this.certificateRequest.u());
					this.certificateRequest.u().Generate(keyAlgId, keyBits, sigAlgId);
					this.a(0, "CertificateManager.AfterGenerateCSR.CertificateRequest", this.certificateRequest.u());
				}
				finally
				{
					disposable = keyAlgId;
					sbx200hu.a(ref disposable);
					keyAlgId = (SBAlgorithmIdentifier.TElAlgorithmIdentifier)disposable;
				}
			}
			finally
			{
				disposable = sigAlgId;
				sbx200hu.a(ref disposable);
				sigAlgId = (SBAlgorithmIdentifier.TElAlgorithmIdentifier)disposable;
			}
		}

		/// <summary>
		/// Copies data into a MemoryStream, rewinds it to 0 and hands it to ImportFromStream; null
		/// data gives an empty stream.
		/// </summary>
		[sbx200hr("ImportCert")]
		public void a(byte[] data, string password)
		{
			MemoryStream stream = new MemoryStream();
			try
			{
				stream.Write(data, 0, (data != null) ? data.Length : 0);
				stream.Position = 0L;
				this.a((Stream)stream, password);
			}
			finally
			{
				object disposable = stream;
				sbx200hu.a(ref disposable);
				stream = (MemoryStream)disposable;
			}
		}

		/// <summary>
		/// Tries the file as a certificate first, then as a request. Both slots are detached and
		/// ownCertificate's nq and np are emptied before loading, so a failed import leaves nothing
		/// attached.
		/// </summary>
		[sbx200hr("ImportFromFile")]
		public void a(string path, string password)
		{
			this.certificate = null;
			this.certificateRequest = null;
			bool cancel;
			string newPassword;
			string[] passwordHolder;
			bool[] cancelHolder;
			bool loaded = false;
			this.ownCertificate.nq = "";
			this.ownCertificate.np = "";
			try
			{
				global::ZalreNo.sbx200je.b(this.ownCertificate.bj(), path, password);
				this.a(0, "CertificateManager.AfterLoad.Certificate", this.ownCertificate.bj());
				loaded = true;
			}
			catch (global::ZalreNo.sbx200m error)
			{
				// Errors 7426 and 7955 lead to one retry with a password from the owner's
				// FirePasswordNeeded. The array holders let the handler write back the password
				// and the cancel flag. Without an owner the retry still runs, using the holder's
				// unchanged value.
				if (error.a() == 7426 || error.a() == 7955)
				{
					cancel = false;
					newPassword = "";
					passwordHolder = sbx200hu.o(newPassword);
					cancelHolder = sbx200hu.a(cancel);
					if (this.owner != null)
					{
						this.owner.FirePasswordNeeded(passwordHolder, cancelHolder);
					}
					newPassword = sbx200hu.a(passwordHolder);
					cancel = sbx200hu.a(cancelHolder);
					// An exception raised inside this handler, such as from the retry, is not
					// caught by the sibling catch below. It leaves the method without the request
					// attempt.
					if (!cancel)
					{
						global::ZalreNo.sbx200je.b(this.ownCertificate.bj(), path, newPassword);
						this.a(0, "CertificateManager.AfterLoad.Certificate", this.ownCertificate.bj());
						this.certificate = this.ownCertificate;
						loaded = true;
					}
					else
					{
						sbx200hu.b(1048582, "Cancelled by the user");
					}
				}
			}
			catch (global::System.Exception)
			{
			}
			// Other sbx200m codes and other exceptions end up here with loaded false, so the input
			// is then tried as a request.
			if (loaded)
			{
				this.certificate = this.ownCertificate;
			}
			else
			{
				try
				{
					// Any failure to parse the file as a request is reported with code 28311574 in
					// place of the original exception.
					sbx200je.a(this.ownRequest.u(), path);
					this.certificateRequest = this.ownRequest;
					this.a(0, "CertificateManager.AfterLoad.CertificateRequest", this.certificateRequest.u());
				}
				catch (global::System.Exception)
				{
					sbx200hu.b(28311574, "Unrecognized object format");
				}
			}
		}

		/// <summary>
		/// Stream version of ImportFromFile. The first attempt reads from the stream's current
		/// position; the stream is rewound to 0 with SetStreamPosition before the password retry
		/// and before the request attempt.
		/// </summary>
		[sbx200hr("ImportFromStream")]
		public void a(Stream stream, string password)
		{
			this.certificate = null;
			this.certificateRequest = null;
			bool cancel;
			string newPassword;
			string[] passwordHolder;
			bool[] cancelHolder;
			bool loaded = false;
			this.ownCertificate.nq = "";
			this.ownCertificate.np = "";
			try
			{
				global::ZalreNo.sbx200je.b(this.ownCertificate.bj(), stream, password);
				this.a(0, "CertificateManager.AfterLoad.Certificate", this.ownCertificate.bj());
				loaded = true;
			}
			catch (global::ZalreNo.sbx200m error)
			{
				// Unlike the file version, the retry needs an owner; without one, a password error
				// goes straight to the request attempt.
				if ((error.a() == 7426 || error.a() == 7955) && this.owner != null)
				{
					cancel = false;
					newPassword = "";
					passwordHolder = sbx200hu.o(newPassword);
					cancelHolder = sbx200hu.a(cancel);
					this.owner.FirePasswordNeeded(passwordHolder, cancelHolder);
					newPassword = sbx200hu.a(passwordHolder);
					cancel = sbx200hu.a(cancelHolder);
					if (!cancel)
					{
						SBStreams.__Global.SetStreamPosition(stream, 0L);
						global::ZalreNo.sbx200je.b(this.ownCertificate.bj(), stream, newPassword);
						this.a(0, "CertificateManager.AfterLoad.Certificate", this.ownCertificate.bj());
						loaded = true;
					}
					else
					{
						sbx200hu.b(1048582, "Cancelled by the user");
					}
				}
			}
			catch (global::System.Exception)
			{
			}
			if (loaded)
			{
				this.certificate = this.ownCertificate;
			}
			else
			{
				try
				{
					SBStreams.__Global.SetStreamPosition(stream, 0L);
					global::ZalreNo.sbx200je.a(this.ownRequest.u(), stream);
					this.certificateRequest = this.ownRequest;
					this.a(0, "CertificateManager.AfterLoad.CertificateRequest", this.certificateRequest.u());
				}
				catch (global::ZalreNo.sbx200m)
				{
					// sbx200m errors from the request parse propagate unchanged; other exceptions
					// go to sbx200h1.a with code 28311574.
					throw;
				}
				catch (global::System.Exception error)
				{
					sbx200h1.a(error, 28311574, "Unrecognized object format");
				}
			}
		}

		/// <summary>
		/// Loads a private key from data into the attached certificate's no; null data is passed
		/// with length 0. Key import has no request fallback.
		/// </summary>
		[sbx200hr("ImportKey")]
		public void b(byte[] data, string password)
		{
			if (this.certificate != null)
			{
				SBX509Ex.TElX509CertificateEx target = this.certificate.no;
				sbx200je.a(target, data, 0, (data != null) ? data.Length : 0, password);
			}
			else
			{
				sbx200hu.b(1048578, "No certificate provided");
			}
		}

		/// <summary>
		/// File variant of key import, with the same need for an attached certificate.
		/// </summary>
		[sbx200hr("ImportKeyFromFile")]
		public void b(string path, string password)
		{
			if (this.certificate != null)
			{
				global::ZalreNo.sbx200je.a(this.certificate.no, path, password);
			}
			else
			{
				sbx200hu.b(1048578, "No certificate provided");
			}
		}

		/// <summary>
		/// Stream variant of key import, with the same need for an attached certificate.
		/// </summary>
		[sbx200hr("ImportKeyFromStream")]
		public void b(Stream stream, string password)
		{
			if (this.certificate != null)
			{
				global::ZalreNo.sbx200je.a(this.certificate.no, stream, password);
			}
			else
			{
				sbx200hu.b(1048578, "No certificate provided");
			}
		}

		/// <summary>
		/// Re-signs the attached certificate: a self-signed one with its own private key, any other
		/// with caCertificate's. PreserveKeyMaterial is set, and Generate gets the existing
		/// PublicKeyAlgorithm and 0.
		/// </summary>
		[sbx200hr("Update")]
		public void p()
		{
			if (this.certificate == null)
			{
				sbx200hu.b(1048578, "No certificate provided");
			}
			if (this.certificate.no.SelfSigned)
			{
				if (!this.certificate.no.PrivateKeyExists)
				{
					sbx200hu.b(1048581, "Private key not found");
				}
				// A hash value of 32767 is replaced with 28932, as in certificate and request
				// generation.
				if (this.certificate.no.PreferredHashAlgorithm == 32767)
				{
					this.certificate.no.PreferredHashAlgorithm = 28932;
				}
				this.certificate.no.PreserveKeyMaterial = true;
				this.a(0, "CertificateManager.BeforeUpdate.Certificate", this.certificate.bj());
				this.certificate.bj().Generate(this.certificate.bj().PublicKeyAlgorithm, 0);
				this.a(0, "CertificateManager.AfterUpdate.Certificate", this.certificate.bj());
			}
			else if (this.caCertificate != null)
			{
				// On this branch the CA's private key is checked, not the certificate's.
				if (!this.caCertificate.no.PrivateKeyExists)
				{
					sbx200hu.b(1048581, "Private key not found");
				}
				if (this.certificate.no.PreferredHashAlgorithm == 32767)
				{
					this.certificate.no.PreferredHashAlgorithm = 28932;
				}
				this.certificate.no.PreserveKeyMaterial = true;
				this.a(0, "CertificateManager.BeforeUpdate.Certificate", this.certificate.bj());
				this.a(0, "CertificateManager.BeforeUpdate.CACertificate", this.caCertificate.bj());
				this.certificate.bj().Generate(this.caCertificate.no, this.certificate.bj().PublicKeyAlgorithm, 0);
				this.a(0, "CertificateManager.AfterUpdate.Certificate", this.certificate.bj());
			}
			else
			{
				sbx200hu.b(1048578, "No certificate provided");
			}
		}

		/// <summary>
		/// Fills the attached certificate, or ownCertificate, with a sample. certType is compared
		/// with ==, so the match is exact and case-sensitive. "tls", "tls-client" and "email" pick
		/// specific generators, and any other value, null included, gets GenerateSample.
		/// </summary>
		[sbx200hr("GetSampleCert")]
		public void c(string certType, string subject)
		{
			if (this.certificate == null)
			{
				this.certificate = this.ownCertificate;
			}
			if (certType == "tls")
			{
				this.certificate.no.GenerateSampleForTLSServer(subject);
			}
			else if (certType == "tls-client")
			{
				this.certificate.no.GenerateSampleForTLSClient(subject);
			}
			else if (certType == "email")
			{
				this.certificate.no.GenerateSampleForSMIME(subject);
			}
			else
			{
				this.certificate.no.GenerateSample(subject);
			}
		}

		/// <summary>
		/// Derives algorithms from the certificate's np and a7() the same way GenerateCSR does from
		/// zr and zu, using 8 as the signature algorithm when np is empty. Then calls Generate on
		/// the certificate with keyBits.
		/// </summary>
		private static void GenerateSelfSigned(ref GenerateContext context)
		{
			string keyAlgorithmName = context.Manager.certificate.np;
			int nameLength;
			if (keyAlgorithmName != null)
			{
				nameLength = keyAlgorithmName.Length;
			}
			else
			{
				nameLength = 0;
			}
			if (nameLength > 0)
			{
				context.HashAlgorithm = sbx200h2.d(context.Manager.certificate.a7());
				if (context.HashAlgorithm == 32767)
				{
					context.HashAlgorithm = 28932;
				}
				context.SigAlgorithm = SBConstants.__Global.GetCertAlgorithmFromNormalizedAlgorithms(SBConstants.__Global.NormalizeAlgorithmConstant(sbx200h2.b(context.Manager.certificate.np)), context.HashAlgorithm);
			}
			else
			{
				context.SigAlgorithm = 8;
			}
			context.KeyAlgorithm = SBConstants.__Global.GetKeyAlgorithmBySigAlgorithm(context.SigAlgorithm);
			context.SigAlgId = SBAlgorithmIdentifier.TElAlgorithmIdentifier.CreateByAlgorithm(context.SigAlgorithm);
			object disposable;
			try
			{
				context.KeyAlgId = SBAlgorithmIdentifier.TElAlgorithmIdentifier.CreateByAlgorithm(context.KeyAlgorithm);
				try
				{
					context.Manager.SetupAlgorithmParameters(context.KeyAlgId, context.SigAlgId, context.KeyAlgorithm);
					context.Manager.a(0, "CertificateManager.BeforeGenerate.Certificate", context.Manager.certificate.bj());
					context.Manager.certificate.bj().Generate(context.KeyAlgId, context.SigAlgId, context.KeyBits);
					context.Manager.a(0, "CertificateManager.AfterGenerate.Certificate", context.Manager.certificate.bj());
				}
				finally
				{
					disposable = context.KeyAlgId;
					sbx200hu.a(ref disposable);
					context.KeyAlgId = (SBAlgorithmIdentifier.TElAlgorithmIdentifier)disposable;
				}
			}
			finally
			{
				disposable = context.SigAlgId;
				sbx200hu.a(ref disposable);
				context.SigAlgId = (SBAlgorithmIdentifier.TElAlgorithmIdentifier)disposable;
			}
		}

		/// <summary>
		/// The key algorithm comes from np through sbx200h2.b, or 0 when np is empty. The signature
		/// algorithm follows the CA's PublicKeyAlgorithm, so the CA's key type decides how the new
		/// certificate is signed.
		/// </summary>
		private static void GenerateSignedByCA(ref GenerateContext context)
		{
			string keyAlgorithmName = context.Manager.certificate.np;
			int nameLength;
			if (keyAlgorithmName != null)
			{
				nameLength = keyAlgorithmName.Length;
			}
			else
			{
				nameLength = 0;
			}
			if (nameLength > 0)
			{
				context.KeyAlgorithm = sbx200h2.b(context.Manager.certificate.np);
			}
			else
			{
				context.KeyAlgorithm = 0;
			}
			context.SigAlgorithm = SBConstants.__Global.GetSigAlgorithmByKeyAlgorithm(context.Manager.caCertificate.bj().PublicKeyAlgorithm);
			context.SigAlgId = SBAlgorithmIdentifier.TElAlgorithmIdentifier.CreateByAlgorithm(context.SigAlgorithm);
			object disposable;
			try
			{
				context.KeyAlgId = SBAlgorithmIdentifier.TElAlgorithmIdentifier.CreateByAlgorithm(context.KeyAlgorithm);
				try
				{
					context.Manager.SetupAlgorithmParameters(context.KeyAlgId, context.SigAlgId, context.KeyAlgorithm);
					context.Manager.a(0, "CertificateManager.BeforeGenerate.CACertificate", context.Manager.caCertificate.bj());
					context.Manager.a(0, "CertificateManager.BeforeGenerate.Certificate", context.Manager.certificate.bj());
					context.Manager.certificate.bj().Generate(context.Manager.caCertificate.bj(), context.KeyAlgId, context.SigAlgId, context.KeyBits);
					context.Manager.a(0, "CertificateManager.AfterGenerate.Certificate", context.Manager.certificate.bj());
				}
				finally
				{
					disposable = context.KeyAlgId;
					sbx200hu.a(ref disposable);
					context.KeyAlgId = (SBAlgorithmIdentifier.TElAlgorithmIdentifier)disposable;
				}
			}
			finally
			{
				disposable = context.SigAlgId;
				sbx200hu.a(ref disposable);
				context.SigAlgId = (SBAlgorithmIdentifier.TElAlgorithmIdentifier)disposable;
			}
		}

		/// <summary>
		/// Has the CA's bj() issue the certificate from the request into the attached certificate's
		/// bj(). With np set, a signature identifier derived from np's key algorithm is passed;
		/// otherwise the overload without one is used. KeyBits and the hash and key fields are not
		/// used on this path.
		/// </summary>
		private static void GenerateFromRequest(ref GenerateContext context)
		{
			string keyAlgorithmName = context.Manager.certificate.np;
			int nameLength;
			if (keyAlgorithmName != null)
			{
				nameLength = keyAlgorithmName.Length;
			}
			else
			{
				nameLength = 0;
			}
			if (nameLength > 0)
			{
				context.SigAlgorithm = SBConstants.__Global.GetSigAlgorithmByKeyAlgorithm(sbx200h2.b(context.Manager.certificate.np));
				context.SigAlgId = SBAlgorithmIdentifier.TElAlgorithmIdentifier.CreateByAlgorithm(context.SigAlgorithm);
				try
				{
					context.Manager.a(0, "CertificateManager.BeforeGenerate.CertificateRequest", context.Manager.certificateRequest.u());
					context.Manager.a(0, "CertificateManager.BeforeGenerate.Certificate", context.Manager.certificate.bj());
					context.Manager.caCertificate.bj().Generate(context.Manager.certificateRequest.u(), context.Manager.certificate.bj(), context.SigAlgId, true);
					context.Manager.a(0, "CertificateManager.AfterGenerate.Certificate", context.Manager.certificate.bj());
				}
				finally
				{
					object disposable = context.SigAlgId;
					sbx200hu.a(ref disposable);
					context.SigAlgId = (SBAlgorithmIdentifier.TElAlgorithmIdentifier)disposable;
				}
			}
			else
			{
				context.Manager.a(0, "CertificateManager.BeforeGenerate.CertificateRequest", context.Manager.certificateRequest.u());
				context.Manager.a(0, "CertificateManager.BeforeGenerate.CACertificate", context.Manager.caCertificate.bj());
				context.Manager.a(0, "CertificateManager.BeforeGenerate.Certificate", context.Manager.certificate.bj());
				context.Manager.caCertificate.bj().Generate(context.Manager.certificateRequest.u(), context.Manager.certificate.bj(), true);
				context.Manager.a(0, "CertificateManager.AfterGenerate.Certificate", context.Manager.certificate.bj());
			}
		}

		/// <summary>
		/// Per-call state for the static Generate helpers, passed by ref. Manager gives them access
		/// to the instance's private slots; KeyBits comes from the caller, and the helpers fill in
		/// the other fields.
		/// </summary>
		private struct GenerateContext
		{
			public sbx200ay Manager;

			public int HashAlgorithm;

			public int SigAlgorithm;

			public int KeyAlgorithm;

			public SBAlgorithmIdentifier.TElAlgorithmIdentifier SigAlgId;

			public SBAlgorithmIdentifier.TElAlgorithmIdentifier KeyAlgId;

			public int KeyBits;
		}
	}
}
