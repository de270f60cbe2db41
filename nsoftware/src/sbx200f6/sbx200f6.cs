/*
 * Verifies an existing XML signature as XAdES and can extend it with timestamps or validation
 * data, then save the result. It does this by driving one sbx200ie instance (byw). The constructor
 * registers ten callbacks on byw that route back to the protected forwarders here, which pass them
 * on to the owning sbx200f4 when there is one. Each public Add* method first calls b(), which
 * checks the input and output settings, loads the signature element from bzd into bzf and sets
 * bza. After byw does its work, a4 writes the document to byx, to byy, or to a byte array exposed
 * by e(). Most other public members pass straight through to byw, and a7/a8 map property names
 * onto them.
 */
using System;
using sbx000a;
using sbx0009;
using sbx0004;
using sbx000e;
using sbx0019;
using sbx000f;
using sbx0015;
using sbx0002;

namespace sbx200f6
{
	using sbx0052;
	using sbx0041;
	using sbx0064;

	[sbx200hn("XAdESVerifier", 1797, "")]
	public class sbx200f6 : sbx200f7
	{

		/// <summary>
		/// Created in the constructor and released in a9. Nearly every getter and setter below
		/// forwards to it.
		/// </summary>
		protected sbx200ie byw;

		/// <summary>
		/// Output file path. b rejects it when byy is also set, and a4 writes to it in preference
		/// to any stream.
		/// </summary>
		protected string byx;

		/// <summary>
		/// Caller-supplied output stream. a4 writes to it but never releases it.
		/// </summary>
		protected System.IO.Stream byy;

		/// <summary>
		/// Filled by a4 only when neither byx nor byy is given. Until then it stays null.
		/// </summary>
		protected byte[] byz;

		/// <summary>
		/// Set by b once the input has been loaded and cleared by a4, so each Add* method saves at
		/// most once per load.
		/// </summary>
		protected bool bza;

		/// <summary>
		/// Held only for bl() and f(string). The constructor sets it to an empty string.
		/// </summary>
		protected string bzb;


		/// <summary>
		/// bzc changes only when owner is an sbx200f4. Otherwise it keeps its prior value, and the
		/// event forwarders below do nothing while it is null.
		/// </summary>
		protected override void ay(object owner)
		{
			if (owner is sbx200f4)
			{
				bzc = (sbx200f4)owner;
			}
		}

		/// <summary>
		/// Runs the base preparation, then reassigns bzf.XAdESProcessor from byw.a(true) between
		/// byw.u() and byw.t(). It sets caa, which a1 later reads, and finally raises the
		/// after-prepare notification with the new processor.
		/// </summary>
		protected override void az()
		{
			sbx200f6 self = this;
			base.az();
			byw.u();
			caa = true;
			bzf.XAdESProcessor = byw.a(true);
			byw.t();
			self.a(0, "XAdESVerifier.AfterPrepareVerifier.XAdESVerifier", (object)bzf.XAdESProcessor);
		}

		/// <summary>
		/// When b1 reports an XAdES signature, the result comes from byw.a(false, false) after
		/// byw.v(). For any other signature this step returns true without consulting byw.
		/// </summary>
		protected override bool a0()
		{
			sbx200f6 self = this;
			bool result;
			if (self.b1())
			{
				byw.v();
				result = byw.a(false, false);
			}
			else
			{
				result = true;
			}
			return result;
		}

		/// <summary>
		/// XAdES signatures go through byw.a(caa, true) after two notifications. Otherwise, when
		/// caa is set, the certificates from the signature's KeyInfo are gathered into a temporary
		/// memory storage and passed to byw with the signer certificate. The final byw.a(signer)
		/// call runs on every path.
		/// </summary>
		protected override void a1()
		{
			sbx200f6 self = this;
			if (byw.au())
			{
				self.a(0, "XAdESVerifier.BeforeVerifyXAdES.XMLVerifier", (object)bzf);
				self.a(0, "XAdESVerifier.BeforeVerifyXAdES.XAdESVerifier", (object)byw.ad());
				byw.bv();
				// byw.bw() sits in finally so the bv/bw pairing holds even if validation throws.
				try
				{
					byw.a(caa, true);
				}
				finally
				{
					byw.bw();
				}
			}
			else if (caa)
			{
				byw.bv();
				SBCustomCertStorage.TElMemoryCertStorage certStorage = new SBCustomCertStorage.TElMemoryCertStorage((SBBaseClasses.Component)null);
				try
				{
					bzf.Signature.KeyInfo.ExtractAllCertificates(certStorage);
					byw.a(bzf.SignerCertificate, (SBCustomCertStorage.TElCustomCertStorage)certStorage);
				}
				finally
				{
					object storageObject = certStorage;
					sbx200hu.a(ref storageObject);
					certStorage = (SBCustomCertStorage.TElMemoryCertStorage)storageObject;
					byw.bw();
				}
			}
			byw.a(bzf.SignerCertificate);
		}

		/// <summary>
		/// byw.bx() must run before the storage is read from byw.b2().
		/// </summary>
		protected override SBCustomCertStorage.TElCustomCertStorage a2()
		{
			byw.bx();
			SBCustomCertStorage.TElCustomCertStorage result = byw.b2();
			return result;
		}

		/// <summary>
		/// Checks input and output settings, then parses and loads the signature. It is called by
		/// every Add* method before byw is asked to change anything.
		/// </summary>
		protected void b()
		{
			// Fails when a file name is given (u reports byx as set) and byy is non-null at the
			// same time.
			if (sbx200hu.u(byx) ? false : !(byy == null))
			{
				sbx200hu.b(1048578, "Either output filename or output stream should be specified, but not both");
			}
			// When cab is set, nothing is loaded and bza keeps its previous value, so the caller's
			// later save step depends on that earlier state.
			if (cab)
			{
				return;
			}
			bool inputMissing;
			// Input counts as missing only when bzg is not set, bzi is null and bzk is null or
			// empty. For example, bzk = new byte[0] with no file or stream is rejected.
			if (!sbx200hu.u(bzg) ? false : bzi == null)
			{
				byte[] inputBytes = bzk;
				int inputLength;
				if (inputBytes != null)
				{
					inputLength = ((System.Array)inputBytes).Length;
				}
				else
				{
					inputLength = 0;
				}
				inputMissing = inputLength == 0;
			}
			else
			{
				inputMissing = false;
			}
			if (inputMissing)
			{
				sbx200hu.b(1048578, "Neither input filename nor an input stream have been provided");
			}
			if (sbx200hu.u(bzg) ? false : !(bzi == null))
			{
				sbx200hu.b(1048578, "Either input filename or input stream should be specified, but not both");
			}
			// File existence is checked only when a file name was given.
			if (sbx200hu.u(bzg) ? false : !System.IO.File.Exists(bzg))
			{
				sbx200hu.b(39845889, "The input file does not exist");
			}
			// a3 also resets byw through byw.b(false). bza is set before parsing, so it stays true
			// even if parsing fails.
			a3();
			bza = true;
			SBXMLCore.TElXMLDOMElement signatureElement;
			// Without bzt the signature element comes from bzd alone. Otherwise bzt and bzu select
			// it.
			if (sbx200hu.u(bzt))
			{
				signatureElement = sbx200h6.a(bzd);
			}
			else
			{
				signatureElement = sbx200h6.c(bzd, bzt, bzu);
			}
			if (signatureElement == null)
			{
				sbx200hu.t("Failed to load signature data");
			}
			// az runs before Load, so bzf already holds the processor freshly taken from byw.
			az();
			try
			{
				bzf.Load(signatureElement);
				if (!byw.au())
				{
					sbx200hu.b(1048579, "The signature is not a XAdES signature");
				}
				byw.v();
			}
			catch (System.Exception exception)
			{
				sbx200h1.a(exception, "Failed to load signature data");
			}
		}

		protected override void a3()
		{
			base.a3();
			byw.b(false);
		}

		/// <summary>
		/// Clears bza first. It saves nothing when byw.ag() is false, and otherwise picks one
		/// destination: byx, then byy, then an in-memory stream copied into byz.
		/// </summary>
		protected override void a4()
		{
			sbx200f6 self = this;
			bza = false;
			if (!byw.ag())
			{
				return;
			}
			try
			{
				byw.b(false);
				self.a(0, "XAdESVerifier.BeforeSaveDocument.XMLDocument", (object)bzd);
				if (!sbx200hu.u(byx))
				{
					bzd.SaveToFile(byx, 0, bzn);
				}
				else
				{
					// The temporary MemoryStream is used only when no caller stream was supplied.
					// Its contents become byz.
					System.IO.Stream outputStream;
					if (byy == null)
					{
						outputStream = new System.IO.MemoryStream();
					}
					else
					{
						outputStream = byy;
					}
					try
					{
						bzd.SaveToStream(outputStream, (short)0, bzn);
						if (byy == null)
						{
							byz = sbx200h1.b(outputStream);
						}
					}
					finally
					{
						// Only the temporary stream is released, so the caller's byy stays open
						// after saving.
						if ((object)outputStream != (object)byy)
						{
							object streamObject = outputStream;
							sbx200hu.a(ref streamObject);
							outputStream = (System.IO.Stream)streamObject;
						}
					}
				}
			}
			catch (System.Exception exception)
			{
				sbx200h1.a(exception, "Failed to save the file");
			}
		}

		/// <summary>
		/// This and the following forwarders are the targets of the delegates registered in the
		/// constructor. Each one calls the matching Fire method on bzc and is silently skipped when
		/// bzc is null.
		/// </summary>
		protected void a(string subjectRdn, int validationResult, int validationDetails)
		{
			if (bzc != null)
			{
				((object)bzc as sbx200f4).FireChainValidated(subjectRdn, validationResult, validationDetails);
			}
		}

		/// <summary>
		/// The bool arrays reach the handler as the same instances, so values the handler writes
		/// into them are visible to the code that raised the event.
		/// </summary>
		protected void a(string timestampId, byte[] issuerRdn, byte[] serialNumber, bool flag, bool[] validate, bool[] extract)
		{
			if (bzc != null)
			{
				((object)bzc as sbx200f4).FireTimestampFound(timestampId, issuerRdn, serialNumber, flag, validate, extract);
			}
		}

		protected void a(string timestampId, byte[] issuerRdn, byte[] serialNumber, string time, int validationResult, int chainValidationResult, int chainValidationDetails)
		{
			if (bzc != null)
			{
				((object)bzc as sbx200f4).FireTimestampValidated(timestampId, issuerRdn, serialNumber, time, validationResult, chainValidationResult, chainValidationDetails);
			}
		}

		protected void a(byte[] certificateBytes, string[] uri)
		{
			if (bzc != null)
			{
				((object)bzc as sbx200f4).FireStoreCertificate(certificateBytes, uri);
			}
		}

		protected void b(byte[] crlBytes, string[] uri)
		{
			if (bzc != null)
			{
				((object)bzc as sbx200f4).FireStoreCRL(crlBytes, uri);
			}
		}

		protected void c(byte[] ocspResponseBytes, string[] uri)
		{
			if (bzc != null)
			{
				((object)bzc as sbx200f4).FireStoreOCSPResponse(ocspResponseBytes, uri);
			}
		}

		protected void a(string uri)
		{
			if (bzc != null)
			{
				((object)bzc as sbx200f4).FireRetrieveCertificate(uri);
			}
		}

		protected void b(string uri)
		{
			if (bzc != null)
			{
				((object)bzc as sbx200f4).FireRetrieveCRL(uri);
			}
		}

		protected void c(string uri)
		{
			if (bzc != null)
			{
				((object)bzc as sbx200f4).FireRetrieveOCSPResponse(uri);
			}
		}

		/// <summary>
		/// accept is shared with the handler in the same way, so the handler's choice is visible to
		/// the caller.
		/// </summary>
		protected void a(string serverHostname, string serverIp, bool[] accept)
		{
			if (bzc != null)
			{
				((object)bzc as sbx200f4).FireTLSCertValidate(serverHostname, serverIp, accept);
			}
		}

		public string c()
		{
			string result = byx;
			return result;
		}

		public void d(string value)
		{
			byx = value;
		}

		public System.IO.Stream d()
		{
			System.IO.Stream result = byy;
			return result;
		}

		public void a(System.IO.Stream value)
		{
			byy = value;
		}

		/// <summary>
		/// Null until a4 has saved without a file name or stream.
		/// </summary>
		public byte[] e()
		{
			byte[] result = byz;
			return result;
		}

		public string g()
		{
			string result = byw.ba();
			return result;
		}

		public void e(string value)
		{
			byw.d(value);
		}

		public bool i()
		{
			bool result = byw.cd();
			return result;
		}

		public void a(bool value)
		{
			byw.f(value);
		}

		public int m()
		{
			int result = byw.cb();
			return result;
		}

		public void a(int value)
		{
			byw.h(value);
		}

		public bool n()
		{
			bool result = byw.bc();
			return result;
		}

		public void b(bool value)
		{
			byw.e(value);
		}

		public int o()
		{
			int result = byw.cc();
			return result;
		}

		/// <summary>
		/// The attribute tags the parameter with the RevocationCheckOption enumeration, but the
		/// value is stored as a plain int through byw.i.
		/// </summary>
		public void b([sbx200ht("RevocationCheckOption")] int value)
		{
			byw.i(value);
		}

		public bool p()
		{
			bool result = byw.ce();
			return result;
		}

		public void c(bool value)
		{
			byw.g(value);
		}

		public sbx200t q()
		{
			sbx200t result = byw.b6();
			return result;
		}

		public void a(sbx200t value)
		{
			byw.f(value);
		}

		public override sbx200t a5()
		{
			sbx200t result = byw.b8();
			return result;
		}

		public override void a6(sbx200t value)
		{
			byw.h(value);
		}

		public sbx200t r()
		{
			sbx200t result = byw.b7();
			return result;
		}

		public void b(sbx200t value)
		{
			byw.g(value);
		}

		public sbx200ab s()
		{
			sbx200ab result = byw.b9();
			return result;
		}

		public void a(sbx200ab value)
		{
			((sbx200h5)byw).b(value);
		}

		public sbx200ac t()
		{
			sbx200ac result = byw.ca();
			return result;
		}

		public void a(sbx200ac value)
		{
			((sbx200h5)byw).b(value);
		}

		public bool u()
		{
			bool result = byw.au();
			return result;
		}

		public int v()
		{
			int result = byw.av();
			return result;
		}

		/// <summary>
		/// The attribute tags the parameter with the XAdESVersionEnum enumeration. The value goes
		/// to byw.b(int).
		/// </summary>
		public void c([sbx200ht("XAdESVersionEnum")] int value)
		{
			byw.b(value);
		}

		public int w()
		{
			int result = byw.ay();
			return result;
		}

		public string x()
		{
			string result = byw.a7();
			return result;
		}

		public string aa()
		{
			string result = byw.a6();
			return result;
		}

		public string ab()
		{
			string result = byw.a8();
			return result;
		}

		public string ad()
		{
			string result = byw.bf();
			return result;
		}

		public int ag()
		{
			int result = byw.bd();
			return result;
		}

		public int an()
		{
			int result = byw.be();
			return result;
		}

		/// <summary>
		/// Reads from the same byw.bg() object that a7 and a8 use for the TSL-related properties.
		/// </summary>
		public int ao()
		{
			int result = byw.bg().g();
			return result;
		}

		public sbx200t ap()
		{
			sbx200t result = byw.an();
			return result;
		}

		public sbx200ab aq()
		{
			sbx200ab result = byw.ao();
			return result;
		}

		public sbx200ac @as()
		{
			sbx200ac result = byw.ap();
			return result;
		}

		public sbx200v at()
		{
			sbx200v result = byw.aq();
			return result;
		}

		public bool au()
		{
			bool result = byw.at();
			return result;
		}

		public sbx200ak av()
		{
			sbx200ak result = byw.@as();
			return result;
		}

		public string ay()
		{
			string result = byw.bh();
			return result;
		}

		public string a6()
		{
			string result = byw.bi();
			return result;
		}

		public byte[] a7()
		{
			byte[] result = byw.bj();
			return result;
		}

		public string a8()
		{
			string result = byw.bk();
			return result;
		}

		public string ba()
		{
			string result = byw.bl();
			return result;
		}

		public string bb()
		{
			string result = byw.bm();
			return result;
		}

		public string bc()
		{
			string result = byw.bo();
			return result;
		}

		public string bd()
		{
			string result = byw.bp();
			return result;
		}

		public string be()
		{
			string result = byw.bq();
			return result;
		}

		/// <summary>
		/// Falls back to true when bzd is null.
		/// </summary>
		public bool bf()
		{
			bool result;
			if (bzd != null)
			{
				result = bzd.WriteBOM;
			}
			else
			{
				result = true;
			}
			return result;
		}

		/// <summary>
		/// A value set while bzd is null is dropped, and bf() will then still report true.
		/// </summary>
		public void d(bool value)
		{
			if (bzd != null)
			{
				bzd.WriteBOM = value;
			}
		}

		public sbx200ad bg()
		{
			sbx200ad result = byw.cf();
			return result;
		}

		public sbx200ae bh()
		{
			sbx200ae result = byw.cg();
			return result;
		}

		public sbx200af bi()
		{
			sbx200af result = byw.ch();
			return result;
		}

		public sbx200t bj()
		{
			sbx200t result = byw.bs();
			return result;
		}

		public void c(sbx200t value)
		{
			byw.b(value);
		}

		public sbx200t bk()
		{
			sbx200t result = byw.bt();
			return result;
		}

		public string bl()
		{
			string result = bzb;
			return result;
		}

		public void f(string value)
		{
			bzb = value;
		}

		/// <summary>
		/// Resolves a named property to its string form by testing the names in order. The
		/// sbx200h6.a and sbx200ig.a predicates decide the two families handled by helpers, and any
		/// unmatched name goes to base.a7.
		/// </summary>
		protected override string a7(string propertyName)
		{
			sbx200f6 self = this;
			string result;
			if (SBStrUtils.__Global.StringEquals(propertyName, "ProductionPlace", true))
			{
				result = self.bl(self.bm());
			}
			else if (SBStrUtils.__Global.StringEquals(propertyName, "SigPolicyID", true))
			{
				result = self.bl(self.bn());
			}
			else if (SBStrUtils.__Global.StringEquals(propertyName, "SigPolicyHash", true))
			{
				result = self.g(self.bo());
			}
			else if (SBStrUtils.__Global.StringEquals(propertyName, "SigPolicyHashAlgorithm", true))
			{
				result = self.bl(self.bp());
			}
			else if (SBStrUtils.__Global.StringEquals(propertyName, "SigPolicyURI", true))
			{
				result = self.bl(self.bq());
			}
			else if (SBStrUtils.__Global.StringEquals(propertyName, "SigPolicyExplicitText", true))
			{
				result = self.bl(self.br());
			}
			else if (SBStrUtils.__Global.StringEquals(propertyName, "SigPolicyNoticeNumbers", true))
			{
				result = self.a(byw.bn());
			}
			else if (SBStrUtils.__Global.StringEquals(propertyName, "SigPolicyNoticeOrganization", true))
			{
				result = self.bl(self.bs());
			}
			else if (SBStrUtils.__Global.StringEquals(propertyName, "ClaimedRoleText", true))
			{
				result = self.bl(self.bt());
			}
			else if (SBStrUtils.__Global.StringEquals(propertyName, "ClaimedRolesXML", true))
			{
				result = self.bl(self.bu());
			}
			else if (sbx200h6.a(propertyName))
			{
				result = self.bl(sbx200h6.a(byw.br(), propertyName));
			}
			else if (SBStrUtils.__Global.StringEquals(propertyName, "GracePeriod", true))
			{
				result = self.f(self.bv());
			}
			else if (SBStrUtils.__Global.StringEquals(propertyName, "ForceCompleteChainValidation", true))
			{
				result = self.ai(self.bw());
			}
			else if (SBStrUtils.__Global.StringEquals(propertyName, "WriteBOM", true))
			{
				result = self.ai(self.bx());
			}
			else if (SBStrUtils.__Global.StringEquals(propertyName, "UseDefaultTSLs", true))
			{
				result = self.ai(byw.bg().i());
			}
			else if (SBStrUtils.__Global.StringEquals(propertyName, "CustomTSLs", true))
			{
				result = self.bl(byw.bg().m());
			}
			else if (sbx200ig.a(propertyName))
			{
				result = byw.bg().b(propertyName);
			}
			else if (SBStrUtils.__Global.StringEquals(propertyName, "TLSClientAuthRequested", true))
			{
				result = self.ai(byw.bu().bh());
			}
			else if (SBStrUtils.__Global.StringEquals(propertyName, "TLSValidationLog", true))
			{
				result = self.bl(byw.bu().bk());
			}
			else if (SBStrUtils.__Global.StringEquals(propertyName, "TLSChainValidationResult", true))
			{
				result = self.f(byw.bu().bl());
			}
			else if (SBStrUtils.__Global.StringEquals(propertyName, "TLSChainValidationDetails", true))
			{
				result = self.f(byw.bu().bm());
			}
			else
			{
				result = base.a7(propertyName);
			}
			return result;
		}

		/// <summary>
		/// Only GracePeriod, ForceCompleteChainValidation, WriteBOM, UseDefaultTSLs and CustomTSLs
		/// are writable here. Every other name is delegated to base.a8.
		/// </summary>
		protected override void a8(string propertyName, string value)
		{
			sbx200f6 self = this;
			if (SBStrUtils.__Global.StringEquals(propertyName, "GracePeriod", true))
			{
				self.d((int)self.a(value, 0L));
			}
			else if (SBStrUtils.__Global.StringEquals(propertyName, "ForceCompleteChainValidation", true))
			{
				self.e(self.b(value, true));
			}
			else if (SBStrUtils.__Global.StringEquals(propertyName, "WriteBOM", true))
			{
				// Goes through f(bool) to d(bool), so a WriteBOM value given before bzd exists is
				// lost.
				self.f(self.b(value, self.bx()));
			}
			else if (SBStrUtils.__Global.StringEquals(propertyName, "UseDefaultTSLs", true))
			{
				byw.bg().a(self.b(value, true));
			}
			else if (SBStrUtils.__Global.StringEquals(propertyName, "CustomTSLs", true))
			{
				byw.bg().c(self.bm(value));
			}
			else
			{
				base.a8(propertyName, value);
			}
		}

		/// <summary>
		/// These protected members are thin aliases of the public accessors above, and a7/a8 reach
		/// those accessors through them.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		protected string bm()
		{
			sbx200f6 self = this;
			return self.ay();
		}

		[System.Runtime.CompilerServices.SpecialName]
		protected string bn()
		{
			sbx200f6 self = this;
			return self.a6();
		}

		[System.Runtime.CompilerServices.SpecialName]
		protected byte[] bo()
		{
			sbx200f6 self = this;
			return self.a7();
		}

		[System.Runtime.CompilerServices.SpecialName]
		protected string bp()
		{
			sbx200f6 self = this;
			return self.a8();
		}

		[System.Runtime.CompilerServices.SpecialName]
		protected string bq()
		{
			sbx200f6 self = this;
			return self.ba();
		}

		[System.Runtime.CompilerServices.SpecialName]
		protected string br()
		{
			sbx200f6 self = this;
			return self.bb();
		}

		[System.Runtime.CompilerServices.SpecialName]
		protected string bs()
		{
			sbx200f6 self = this;
			return self.bc();
		}

		[System.Runtime.CompilerServices.SpecialName]
		protected string bt()
		{
			sbx200f6 self = this;
			return self.bd();
		}

		[System.Runtime.CompilerServices.SpecialName]
		protected string bu()
		{
			sbx200f6 self = this;
			return self.be();
		}

		[System.Runtime.CompilerServices.SpecialName]
		protected int bv()
		{
			sbx200f6 self = this;
			return self.m();
		}

		[System.Runtime.CompilerServices.SpecialName]
		protected void d(int value)
		{
			sbx200f6 self = this;
			self.a(value);
		}

		[System.Runtime.CompilerServices.SpecialName]
		protected bool bw()
		{
			sbx200f6 self = this;
			return self.n();
		}

		[System.Runtime.CompilerServices.SpecialName]
		protected void e(bool value)
		{
			sbx200f6 self = this;
			self.b(value);
		}

		[System.Runtime.CompilerServices.SpecialName]
		protected bool bx()
		{
			sbx200f6 self = this;
			return self.bf();
		}

		[System.Runtime.CompilerServices.SpecialName]
		protected void f(bool value)
		{
			sbx200f6 self = this;
			self.d(value);
		}

		/// <summary>
		/// ay runs first so bzc is set before any callback can fire. The ten delegates registered
		/// next are bound to the forwarders above, with the overload chosen by each delegate type.
		/// XAdESProcessor is then assigned once here, and az assigns it again before each load.
		/// </summary>
		public sbx200f6(object owner, object context) : base(owner, context)
		{
			ay(owner);
			byw = new sbx200ie();
			byw.a(new sbx200ih(a));
			byw.a(new sbx200ii(a));
			byw.a(new sbx200ij(a));
			byw.a(new sbx200h9(a));
			byw.a(new sbx200ia(b));
			byw.a(new sbx200ib(c));
			byw.a(new sbx200ik(a));
			byw.a(new sbx200il(b));
			byw.a(new sbx200im(c));
			byw.a(new sbx200ic(a));
			bzf.XAdESProcessor = byw.a(true);
			byx = "";
			byy = null;
			bzb = "";
			bza = false;
		}

		/// <summary>
		/// byw is released through sbx200hu.a and the returned value stored back before the base
		/// cleanup runs.
		/// </summary>
		public override void a9()
		{
			object processorObject = byw;
			sbx200hu.a(ref processorObject);
			byw = (sbx200ie)processorObject;
			base.a9();
		}

		/// <summary>
		/// Unlike the other Add* methods, this one calls byw without a bv/bw bracket. It saves only
		/// if bza is still set after b().
		/// </summary>
		[sbx200hr("AddTimestamp")]
		public void a(int timestampType, string timestampServer)
		{
			sbx200f6 self = this;
			self.b();
			byw.a(timestampType, timestampServer);
			if (bza)
			{
				a4();
			}
		}

		/// <summary>
		/// The save runs inside the bv/bw bracket, so byw.bw() follows it even when saving throws.
		/// </summary>
		[sbx200hr("AddValidationDataRefs")]
		public void by()
		{
			sbx200f6 self = this;
			self.b();
			byw.bv();
			try
			{
				byw.x();
				if (bza)
				{
					a4();
				}
			}
			finally
			{
				byw.bw();
			}
		}

		[sbx200hr("AddValidationDataValues")]
		public void bz()
		{
			sbx200f6 self = this;
			self.b();
			byw.bv();
			try
			{
				byw.aa();
				if (bza)
				{
					a4();
				}
			}
			finally
			{
				byw.bw();
			}
		}

		/// <summary>
		/// Same load, bracket and save sequence as by() and bz(), with byw.ab() as the work step.
		/// </summary>
		[sbx200hr("AddTimestampValidationData")]
		public void b0()
		{
			sbx200f6 self = this;
			self.b();
			byw.bv();
			try
			{
				byw.ab();
				if (bza)
				{
					a4();
				}
			}
			finally
			{
				byw.bw();
			}
		}

		/// <summary>
		/// Reports whether the loaded signature is XAdES. a0 uses it to decide whether byw takes
		/// part in verification.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public bool b1()
		{
			sbx200f6 self = this;
			return self.u();
		}
	}
}
