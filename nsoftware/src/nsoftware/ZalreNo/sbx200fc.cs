/*
 * Loads a signature from a SOAP message, checks that it is XAdES, and lets callers read its XAdES
 * details or add timestamps and validation data to it before saving the message again.
 * LoadSignature checks the input and output settings, takes the signature handler at index bru
 * from bri, stores it in brj and passes it to ah, which binds it to the inner xadesVerifier. Each
 * Add* operation loads the signature, makes its change between xadesVerifier.bv and bw, and then
 * calls am to write the message to a file, a caller's stream, or the outputMessage byte array.
 * Most public accessors pass straight through to xadesVerifier. The constructor registers the
 * Fire* methods as verifier callbacks, and they forward to the owner held in brg.
 */
using System;

namespace nsoftware.ZalreNo {
/// <summary>
/// SOAPVerifier class.
/// </summary>
[sbx200hn("SOAPVerifier", 924, "")]
public class sbx200fc : sbx200fd {
	/// <summary>
	/// Created in the constructor and released in a9; every forwarding accessor goes through it, so
	/// none of them may be used after a9.
	/// </summary>
	protected sbx200ie xadesVerifier;
	/// <summary>
	/// am gives a non-empty outputFile priority over outputStream; LoadSignature rejects a
	/// non-empty file name combined with a non-null stream.
	/// </summary>
	protected string outputFile;
	protected System.IO.Stream outputStream;
	/// <summary>
	/// Filled only when am saves with both outputFile empty and outputStream null; other save paths
	/// leave the earlier value in place.
	/// </summary>
	protected byte[] outputMessage;
	/// <summary>
	/// Set by LoadSignature once the input checks pass, and cleared at the start of am; the Add*
	/// operations call bw and am only while it is true.
	/// </summary>
	protected bool saveRequired;
	/// <summary>
	/// Only stored and returned through bl and f; nothing else in this class reads it.
	/// </summary>
	protected string customData;

	/// <summary>
	/// brg is assigned only when owner is an sbx200fa; otherwise it is left alone here, and the
	/// Fire* methods then forward nothing while it is null.
	/// </summary>
	protected override void ag(object owner) {
		if (owner is sbx200fa) {
			brg = owner as sbx200fa;
		}
	}

	/// <summary>
	/// Branches on brj. With no handler, runs q, r, s and bg().c() on the verifier. With a handler,
	/// it sets brt, hands the handler's XAdESProcessor to the verifier as a TElXAdESVerifier, and
	/// publishes xadesVerifier.ad() under the AfterPrepareVerifier name. LoadSignature assigns brj
	/// just before calling this, so that path takes the handler branch.
	/// </summary>
	protected override void ah() {
		sbx200fc self = this;
		base.ah();
		self.xadesVerifier.u();
		if (self.brj == null) {
			self.xadesVerifier.q();
			self.xadesVerifier.r();
			self.xadesVerifier.s();
			self.xadesVerifier.bg().c();
		} else {
			self.brt = true;
			self.xadesVerifier.a((SBXMLAdESIntf.TElXAdESVerifier) self.brj.XAdESProcessor);
			self.a(0, "SOAPVerifier.AfterPrepareVerifier.XAdESVerifier", (object) self.xadesVerifier.ad());
		}
	}

	/// <summary>
	/// When b0 reports a XAdES signature, calls v and returns a(false, false); otherwise it returns
	/// true without touching the verifier.
	/// </summary>
	protected override bool ai() {
		sbx200fc self = this;
		bool result;
		if (self.b0()) {
			self.xadesVerifier.v();
			result = self.xadesVerifier.a(false, false);
		}
		else {
			result = true;
		}
		return result;
	}

	/// <summary>
	/// For a XAdES signature, it publishes the handler and verifier under the BeforeVerifyXAdES
	/// names and then calls a(brt, true). Otherwise, when brt is set, it passes the handler's
	/// signer certificate and certificates. Both calls sit between bv and bw, and the finally block
	/// runs bw even when the call throws. The final line dereferences brj on every path, so a
	/// handler must already be loaded.
	/// </summary>
	protected override void aj() {
		sbx200fc self = this;
		if (self.b0()) {
			self.a(0, "SOAPVerifier.BeforeVerifyXAdES.SOAPSignatureHandler", (object) self.brj);
			self.a(0, "SOAPVerifier.BeforeVerifyXAdES.XAdESVerifier", (object) self.xadesVerifier.ad());
			self.xadesVerifier.bv();
			try {
				self.xadesVerifier.a(self.brt, true);
			}
			finally {
				self.xadesVerifier.bw();
			}
		}
		else if (self.brt) {
			self.xadesVerifier.bv();
			try {
				self.xadesVerifier.a(self.brj.SignerCertificate, self.brj.Certificates);
			}
			finally {
				self.xadesVerifier.bw();
			}
		}
		self.xadesVerifier.a(self.brj.SignerCertificate);
	}

	/// <summary>
	/// Calls bx on the verifier before reading the storage from b2.
	/// </summary>
	protected override SBCustomCertStorage.TElCustomCertStorage ak() {
		sbx200fc self = this;
		self.xadesVerifier.bx();
		SBCustomCertStorage.TElCustomCertStorage result = self.xadesVerifier.b2();
		return result;
	}

	/// <summary>
	/// The output conflict check runs before the brv early return, so a file and stream set
	/// together are rejected even when brv is set. After that return, saveRequired is not set in
	/// this call.
	/// </summary>
	protected void LoadSignature() {
		sbx200fc self = this;
		if ((!sbx200hu.u(self.outputFile)) && (self.outputStream != null)) {
			sbx200hu.b(1048578, "Either output filename or output stream should be specified, but not both");
		}
		if (self.brv) {
			return;
		}
		// Input may come from the brk file name, the brl stream or the brm bytes; brk empty, brl
		// null and brm a zero-length array all count as no input.
		if ((sbx200hu.u(self.brk)) && ((self.brl == null) && ((self.brm == null) || (((System.Array) self.brm).Length == 0)))) {
			sbx200hu.b(1048578, "Neither input filename nor an input stream have been provided");
		}
		// A non-empty brk combined with a non-null brl is a conflict. brm is not part of this
		// check.
		if ((!sbx200hu.u(self.brk)) && (self.brl != null)) {
			sbx200hu.b(1048578, "Either input filename or input stream should be specified, but not both");
		}
		if ((!sbx200hu.u(self.brk)) && (!System.IO.File.Exists(self.brk))) {
			sbx200hu.b(39845889, "The input file does not exist");
		}
		// saveRequired is set only after al has run.
		self.al();
		self.saveRequired = true;
		// bru must index an existing handler: with SignatureHandlerCount 2, only 0 and 1 pass, and
		// -1 or 2 hit the load failure.
		if ((self.bru < 0) || (self.bru >= self.bri.SignatureHandlerCount)) {
			sbx200hu.t("Failed to load signature data");
		}
		SBXMLSOAP.TElXMLSOAPCustomSignatureHandler handler = self.bri[self.bru];
		// brj is typed as TElXMLSOAPBaseSignatureHandler, and ah reads its XAdESProcessor, so
		// other handler kinds are rejected.
		if (!(handler is SBXMLSOAP.TElXMLSOAPBaseSignatureHandler)) {
			sbx200hu.b(33554436, "Unsupported signature type");
		}
		self.brj = handler as SBXMLSOAP.TElXMLSOAPBaseSignatureHandler;
		// ah must come after brj is assigned, because it chooses its branch by whether brj is
		// null.
		self.ah();
		// au is the same check that v and b0 report, so after a successful load b0 selects the
		// XAdES paths in ai and aj.
		if (!self.xadesVerifier.au()) {
			sbx200hu.b(1048579, "The signature is not a XAdES signature");
		}
		self.xadesVerifier.v();
	}

	/// <summary>
	/// Runs the base step first, then calls b(false) on the verifier.
	/// </summary>
	protected override void al() {
		sbx200fc self = this;
		base.al();
		self.xadesVerifier.b(false);
	}

	/// <summary>
	/// saveRequired is cleared before the ag() check, so it ends up false even when nothing is
	/// saved or the save fails.
	/// </summary>
	protected override void am() {
		sbx200fc self = this;
		self.saveRequired = false;
		if (!self.xadesVerifier.ag()) {
			return;
		}
		try {
			self.xadesVerifier.b(false);
			// These publish names use the SOAPSigner prefix rather than SOAPVerifier.
			self.a(0, "SOAPSigner.BeforeSaveMessage.SOAPMessage", (object) self.bri);
			self.a(0, "SOAPSigner.BeforeSaveDocument.XMLDocument", (object) self.brh);
			// A non-empty outputFile goes straight to SaveToFile, and outputStream is then
			// ignored.
			if (!sbx200hu.u(self.outputFile)) {
				self.brh.SaveToFile(self.outputFile, ((short) (0)), self.bro);
			}
			else {
				System.IO.Stream stream;
				if (self.outputStream == null) {
					// With no caller stream, the message is saved into a temporary MemoryStream so
					// it can be copied into outputMessage.
					stream = new System.IO.MemoryStream();
				}
				else {
					stream = self.outputStream;
				}
				try {
					self.brh.SaveToStream(stream, ((short) (0)), self.bro);
					if ((self.outputStream == null)) {
						self.outputMessage = sbx200h1.b(stream);
					}
				}
				finally {
					// Only the temporary MemoryStream matches this test and is handed to
					// sbx200hu.a. A caller's outputStream is the same reference, so it is left to
					// the caller.
					if ((!object.ReferenceEquals(stream, self.outputStream))) {
						object streamObject = stream;
						sbx200hu.a(ref streamObject);
						stream = (System.IO.Stream) streamObject;
					}
				}
			}
		}
		catch (System.Exception ex) {
			// Any exception from the save steps goes to sbx200h1.a together with the save-failure
			// message.
			sbx200h1.a(ex, "Failed to save the message");
		}
	}

	/// <summary>
	/// Each Fire* method is registered as a verifier callback in the constructor and forwards its
	/// arguments to the matching brg event when brg is set. The delegate types select the overload
	/// by parameter list.
	/// </summary>
	protected void FireEvent(string id, int validationResult, int validationDetails) {
		sbx200fc self = this;
		if (self.brg != null) {
			(self.brg as sbx200fa).FireChainValidated(id, validationResult, validationDetails);
		}
	}

	protected void FireEvent(string id, byte[] data, byte[] extraData, bool flag, bool[] firstResult, bool[] secondResult) {
		sbx200fc self = this;
		if (self.brg != null) {
			(self.brg as sbx200fa).FireTimestampFound(id, data, extraData, flag, firstResult, secondResult);
		}
	}

	protected void FireEvent(string id, byte[] data, byte[] extraData, string text, int kind, int validationResult, int validationDetails) {
		sbx200fc self = this;
		if (self.brg != null) {
			(self.brg as sbx200fa).FireTimestampValidated(id, data, extraData, text, kind, validationResult, validationDetails);
		}
	}

	protected void FireEvent(byte[] data, string[] names) {
		sbx200fc self = this;
		if (self.brg != null) {
			(self.brg as sbx200fa).FireStoreCertificate(data, names);
		}
	}

	/// <summary>
	/// Has the same parameter list as the byte[] and string[] FireEvent overload, so it needs its
	/// own name to reach FireStoreCRL.
	/// </summary>
	protected void FireCRLEvent(byte[] data, string[] names) {
		sbx200fc self = this;
		if (self.brg != null) {
			(self.brg as sbx200fa).FireStoreCRL(data, names);
		}
	}

	/// <summary>
	/// Has the same parameter list as FireEvent and FireCRLEvent, so it needs its own name to reach
	/// FireStoreOCSPResponse.
	/// </summary>
	protected void FireOCSPEvent(byte[] data, string[] names) {
		sbx200fc self = this;
		if (self.brg != null) {
			(self.brg as sbx200fa).FireStoreOCSPResponse(data, names);
		}
	}

	protected void FireEvent(string uri) {
		sbx200fc self = this;
		if (self.brg != null) {
			(self.brg as sbx200fa).FireRetrieveCertificate(uri);
		}
	}

	/// <summary>
	/// Has the same single string parameter as FireEvent(string uri), so it has its own name for
	/// the CRL retrieval event.
	/// </summary>
	protected void FireCRLEvent(string uri) {
		sbx200fc self = this;
		if (self.brg != null) {
			(self.brg as sbx200fa).FireRetrieveCRL(uri);
		}
	}

	protected void FireOCSPEvent(string uri) {
		sbx200fc self = this;
		if (self.brg != null) {
			(self.brg as sbx200fa).FireRetrieveOCSPResponse(uri);
		}
	}

	protected void FireEvent(string serverHost, string serverIP, bool[] accept) {
		sbx200fc self = this;
		if (self.brg != null) {
			(self.brg as sbx200fa).FireTLSCertValidate(serverHost, serverIP, accept);
		}
	}

	/// <summary>
	/// The output accessors below only read and write fields; am applies them at save time.
	/// </summary>
	public string c() {
		sbx200fc self = this;
		string result = self.outputFile;
		return result;
	}

	public void d(string value) {
		sbx200fc self = this;
		self.outputFile = value;
	}

	public System.IO.Stream d() {
		sbx200fc self = this;
		System.IO.Stream result = self.outputStream;
		return result;
	}

	public void a(System.IO.Stream value) {
		sbx200fc self = this;
		self.outputStream = value;
	}

	/// <summary>
	/// Holds the bytes from the last in-memory save, and stays null until one happens.
	/// </summary>
	public byte[] e() {
		sbx200fc self = this;
		byte[] result = self.outputMessage;
		return result;
	}

	/// <summary>
	/// From here on, most accessors forward to one xadesVerifier member and keep no state of their
	/// own.
	/// </summary>
	public string g() {
		sbx200fc self = this;
		string result = self.xadesVerifier.ba();
		return result;
	}

	public void e(string value) {
		sbx200fc self = this;
		self.xadesVerifier.d(value);
	}

	public bool i() {
		sbx200fc self = this;
		bool result = self.xadesVerifier.cd();
		return result;
	}

	public void a(bool value) {
		sbx200fc self = this;
		self.xadesVerifier.f(value);
	}

	public int m() {
		sbx200fc self = this;
		int result = self.xadesVerifier.cb();
		return result;
	}

	public void a(int value) {
		sbx200fc self = this;
		self.xadesVerifier.h(value);
	}

	public bool n() {
		sbx200fc self = this;
		bool result = self.xadesVerifier.bc();
		return result;
	}

	public void b(bool value) {
		sbx200fc self = this;
		self.xadesVerifier.e(value);
	}

	public int o() {
		sbx200fc self = this;
		int result = self.xadesVerifier.cc();
		return result;
	}

	public void b([sbx200ht("RevocationCheckOption")] int value) {
		sbx200fc self = this;
		self.xadesVerifier.i(value);
	}

	public bool p() {
		sbx200fc self = this;
		bool result = self.xadesVerifier.ce();
		return result;
	}

	public void c(bool value) {
		sbx200fc self = this;
		self.xadesVerifier.g(value);
	}

	public sbx200t q() {
		sbx200fc self = this;
		sbx200t result = self.xadesVerifier.b6();
		return result;
	}

	public void a(sbx200t value) {
		sbx200fc self = this;
		self.xadesVerifier.f(value);
	}

	public sbx200t r() {
		sbx200fc self = this;
		sbx200t result = self.xadesVerifier.b8();
		return result;
	}

	public void b(sbx200t value) {
		sbx200fc self = this;
		self.xadesVerifier.h(value);
	}

	public sbx200t s() {
		sbx200fc self = this;
		sbx200t result = self.xadesVerifier.b7();
		return result;
	}

	public void c(sbx200t value) {
		sbx200fc self = this;
		self.xadesVerifier.g(value);
	}

	public sbx200ab t() {
		sbx200fc self = this;
		sbx200ab result = self.xadesVerifier.b9();
		return result;
	}

	public void a(sbx200ab value) {
		sbx200fc self = this;
		((sbx200h5) self.xadesVerifier).b(value);
	}

	public sbx200ac u() {
		sbx200fc self = this;
		sbx200ac result = self.xadesVerifier.ca();
		return result;
	}

	public void a(sbx200ac value) {
		sbx200fc self = this;
		((sbx200h5) self.xadesVerifier).b(value);
	}

	/// <summary>
	/// Reports xadesVerifier.au, the same check that LoadSignature requires to pass.
	/// </summary>
	public bool v() {
		sbx200fc self = this;
		bool result = self.xadesVerifier.au();
		return result;
	}

	public int w() {
		sbx200fc self = this;
		int result = self.xadesVerifier.av();
		return result;
	}

	public void c([sbx200ht("XAdESVersionEnum")] int value) {
		sbx200fc self = this;
		self.xadesVerifier.b(value);
	}

	public int x() {
		sbx200fc self = this;
		int result = self.xadesVerifier.ay();
		return result;
	}

	public string aa() {
		sbx200fc self = this;
		string result = self.xadesVerifier.a7();
		return result;
	}

	public string ab() {
		sbx200fc self = this;
		string result = self.xadesVerifier.a6();
		return result;
	}

	public string ad() {
		sbx200fc self = this;
		string result = self.xadesVerifier.a8();
		return result;
	}

	public string ag() {
		sbx200fc self = this;
		string result = self.xadesVerifier.bf();
		return result;
	}

	public int an() {
		sbx200fc self = this;
		int result = self.xadesVerifier.bd();
		return result;
	}

	public int ao() {
		sbx200fc self = this;
		int result = self.xadesVerifier.be();
		return result;
	}

	/// <summary>
	/// Reads through bg(), the same verifier object whose c() runs in ah and whose TSL settings a7
	/// and a8 read and write.
	/// </summary>
	public int ap() {
		sbx200fc self = this;
		int result = self.xadesVerifier.bg().g();
		return result;
	}

	public sbx200t aq() {
		sbx200fc self = this;
		sbx200t result = self.xadesVerifier.an();
		return result;
	}

	public sbx200ab @as() {
		sbx200fc self = this;
		sbx200ab result = self.xadesVerifier.ao();
		return result;
	}

	public sbx200ac at() {
		sbx200fc self = this;
		sbx200ac result = self.xadesVerifier.ap();
		return result;
	}

	public sbx200v au() {
		sbx200fc self = this;
		sbx200v result = self.xadesVerifier.aq();
		return result;
	}

	public bool av() {
		sbx200fc self = this;
		bool result = self.xadesVerifier.at();
		return result;
	}

	public sbx200ak ay() {
		sbx200fc self = this;
		sbx200ak result = self.xadesVerifier.@as();
		return result;
	}

	public string a6() {
		sbx200fc self = this;
		string result = self.xadesVerifier.bh();
		return result;
	}

	public string a7() {
		sbx200fc self = this;
		string result = self.xadesVerifier.bi();
		return result;
	}

	public byte[] a8() {
		sbx200fc self = this;
		byte[] result = self.xadesVerifier.bj();
		return result;
	}

	public string ba() {
		sbx200fc self = this;
		string result = self.xadesVerifier.bk();
		return result;
	}

	public string bb() {
		sbx200fc self = this;
		string result = self.xadesVerifier.bl();
		return result;
	}

	public string bc() {
		sbx200fc self = this;
		string result = self.xadesVerifier.bm();
		return result;
	}

	public string bd() {
		sbx200fc self = this;
		string result = self.xadesVerifier.bo();
		return result;
	}

	public string be() {
		sbx200fc self = this;
		string result = self.xadesVerifier.bp();
		return result;
	}

	public string bf() {
		sbx200fc self = this;
		string result = self.xadesVerifier.bq();
		return result;
	}

	public sbx200ad bg() {
		sbx200fc self = this;
		sbx200ad result = self.xadesVerifier.cf();
		return result;
	}

	public sbx200ae bh() {
		sbx200fc self = this;
		sbx200ae result = self.xadesVerifier.cg();
		return result;
	}

	public sbx200af bi() {
		sbx200fc self = this;
		sbx200af result = self.xadesVerifier.ch();
		return result;
	}

	public sbx200t bj() {
		sbx200fc self = this;
		sbx200t result = self.xadesVerifier.bs();
		return result;
	}

	public void d(sbx200t value) {
		sbx200fc self = this;
		self.xadesVerifier.b(value);
	}

	public sbx200t bk() {
		sbx200fc self = this;
		sbx200t result = self.xadesVerifier.bt();
		return result;
	}

	/// <summary>
	/// Returns the field set by f; it is separate from the named settings handled in a7.
	/// </summary>
	public string bl() {
		sbx200fc self = this;
		string result = self.customData;
		return result;
	}

	public void f(string value) {
		sbx200fc self = this;
		self.customData = value;
	}

	/// <summary>
	/// Each name is compared in turn and the first match wins, so the sbx200h6 and sbx200ig checks
	/// only see names that the earlier comparisons did not take. Results are turned into strings
	/// with bl, g, f, ai or a, depending on the value type, and unmatched names go to base.a7.
	/// </summary>
	protected override string a7(string name) {
		sbx200fc self = this;
		if (SBStrUtils.__Global.StringEquals(name, "ProductionPlace", true)) {
			return self.bl(self.GetProductionPlace());
		}
		if (SBStrUtils.__Global.StringEquals(name, "SigPolicyID", true)) {
			return self.bl(self.GetSigPolicyID());
		}
		if (SBStrUtils.__Global.StringEquals(name, "SigPolicyHash", true)) {
			return self.g(self.GetSigPolicyHash());
		}
		if (SBStrUtils.__Global.StringEquals(name, "SigPolicyHashAlgorithm", true)) {
			return self.bl(self.GetSigPolicyHashAlgorithm());
		}
		if (SBStrUtils.__Global.StringEquals(name, "SigPolicyURI", true)) {
			return self.bl(self.GetSigPolicyURI());
		}
		if (SBStrUtils.__Global.StringEquals(name, "SigPolicyExplicitText", true)) {
			return self.bl(self.GetSigPolicyExplicitText());
		}
		if (SBStrUtils.__Global.StringEquals(name, "SigPolicyNoticeNumbers", true)) {
			// The notice numbers come straight from xadesVerifier.bn and go through the a
			// overload, unlike the other policy fields, which use Get* wrappers.
			return self.a(self.xadesVerifier.bn());
		}
		if (SBStrUtils.__Global.StringEquals(name, "SigPolicyNoticeOrganization", true)) {
			return self.bl(self.GetSigPolicyNoticeOrganization());
		}
		if (SBStrUtils.__Global.StringEquals(name, "ClaimedRoleText", true)) {
			return self.bl(self.GetClaimedRoleText());
		}
		if (SBStrUtils.__Global.StringEquals(name, "ClaimedRolesXML", true)) {
			return self.bl(self.GetClaimedRolesXML());
		}
		if (sbx200h6.a(name)) {
			return self.bl(sbx200h6.a(self.xadesVerifier.br(), name));
		}
		if (SBStrUtils.__Global.StringEquals(name, "GracePeriod", true)) {
			return self.f(self.GetGracePeriod());
		}
		if (SBStrUtils.__Global.StringEquals(name, "ForceCompleteChainValidation", true)) {
			return self.ai(self.GetForceCompleteChainValidation());
		}
		if (SBStrUtils.__Global.StringEquals(name, "UseDefaultTSLs", true)) {
			return self.ai(self.xadesVerifier.bg().i());
		}
		if (SBStrUtils.__Global.StringEquals(name, "CustomTSLs", true)) {
			return self.bl(self.xadesVerifier.bg().m());
		}
		// For these names, the string from bg().b(name) is returned as is, with no conversion.
		if (sbx200ig.a(name)) {
			return self.xadesVerifier.bg().b(name);
		}
		if (SBStrUtils.__Global.StringEquals(name, "TLSClientAuthRequested", true)) {
			return self.ai(self.xadesVerifier.bu().bh());
		}
		if (SBStrUtils.__Global.StringEquals(name, "TLSValidationLog", true)) {
			return self.bl(self.xadesVerifier.bu().bk());
		}
		if (SBStrUtils.__Global.StringEquals(name, "TLSChainValidationResult", true)) {
			return self.f(self.xadesVerifier.bu().bl());
		}
		if (SBStrUtils.__Global.StringEquals(name, "TLSChainValidationDetails", true)) {
			return self.f(self.xadesVerifier.bu().bm());
		}
		return base.a7(name);
	}

	/// <summary>
	/// Only these four names can be written here; every other name goes to base.a8.
	/// </summary>
	protected override void a8(string name, string value) {
		sbx200fc self = this;
		if (SBStrUtils.__Global.StringEquals(name, "GracePeriod", true)) {
			// The value converted by a(value, 0L) is cast to int before being stored as the grace
			// period.
			self.SetGracePeriod((int) self.a(value, 0L));
		}
		else if (SBStrUtils.__Global.StringEquals(name, "ForceCompleteChainValidation", true)) {
			self.SetForceCompleteChainValidation(self.b(value, true));
		}
		else if (SBStrUtils.__Global.StringEquals(name, "UseDefaultTSLs", true)) {
			self.xadesVerifier.bg().a(self.b(value, true));
		}
		else if (SBStrUtils.__Global.StringEquals(name, "CustomTSLs", true)) {
			self.xadesVerifier.bg().c(self.bm(value));
		}
		else {
			base.a8(name, value);
		}
	}

	/// <summary>
	/// The protected Get* and Set* methods below exist so that a7 and a8 can reach the public
	/// short-named accessors.
	/// </summary>
	protected string GetProductionPlace() {
		sbx200fc self = this;
		return self.a6();
	}

	protected string GetSigPolicyID() {
		sbx200fc self = this;
		return self.a7();
	}

	protected byte[] GetSigPolicyHash() {
		sbx200fc self = this;
		return self.a8();
	}

	protected string GetSigPolicyHashAlgorithm() {
		sbx200fc self = this;
		return self.ba();
	}

	protected string GetSigPolicyURI() {
		sbx200fc self = this;
		return self.bb();
	}

	protected string GetSigPolicyExplicitText() {
		sbx200fc self = this;
		return self.bc();
	}

	protected string GetSigPolicyNoticeOrganization() {
		sbx200fc self = this;
		return self.bd();
	}

	protected string GetClaimedRoleText() {
		sbx200fc self = this;
		return self.be();
	}

	protected string GetClaimedRolesXML() {
		sbx200fc self = this;
		return self.bf();
	}

	protected int GetGracePeriod() {
		sbx200fc self = this;
		return self.m();
	}

	protected void SetGracePeriod(int value) {
		sbx200fc self = this;
		self.a(value);
	}

	protected bool GetForceCompleteChainValidation() {
		sbx200fc self = this;
		return self.n();
	}

	protected void SetForceCompleteChainValidation(bool value) {
		sbx200fc self = this;
		self.b(value);
	}

	/// <summary>
	/// ag runs before the verifier exists and touches only brg. The ten callbacks are registered
	/// right after the verifier is created, so events raised by it can reach the owner.
	/// </summary>
	public sbx200fc(object owner, object component) : base(owner, component) {
		ag(owner);
		xadesVerifier = new sbx200ie();
		xadesVerifier.a(new sbx200ih(FireEvent));
		xadesVerifier.a(new sbx200ii(FireEvent));
		xadesVerifier.a(new sbx200ij(FireEvent));
		xadesVerifier.a(new sbx200h9(FireEvent));
		xadesVerifier.a(new sbx200ia(FireCRLEvent));
		xadesVerifier.a(new sbx200ib(FireOCSPEvent));
		xadesVerifier.a(new sbx200ik(FireEvent));
		xadesVerifier.a(new sbx200il(FireCRLEvent));
		xadesVerifier.a(new sbx200im(FireOCSPEvent));
		xadesVerifier.a(new sbx200ic(FireEvent));
		// Output and custom data start as empty strings, so the sbx200hu.u check in am and
		// LoadSignature sees no file name until one is set.
		outputFile = "";
		outputStream = null;
		customData = "";
		saveRequired = false;
	}

	/// <summary>
	/// The verifier is passed by ref to sbx200hu.a, and whatever comes back is stored before the
	/// base cleanup runs.
	/// </summary>
	public override void a9() {
		object verifierObject = xadesVerifier;
		sbx200hu.a(ref verifierObject);
		xadesVerifier = (sbx200ie) verifierObject;
		base.a9();
	}

	/// <summary>
	/// AddTimestamp loads the signature and checks it, then adds the timestamp of the given type
	/// from the given server and saves the result.
	/// </summary>
	[sbx200hr("AddTimestamp")]
	public void a(int timestampType, string timestampServer) {
		sbx200fc self = this;
		self.LoadSignature();
		// Like the other Add* operations, AddTimestamp calls bv before the change and bw before
		// saving.
		self.xadesVerifier.bv();
		self.xadesVerifier.a(timestampType, timestampServer);
		if (self.saveRequired) {
			self.xadesVerifier.bw();
			self.am();
		}
	}

	/// <summary>
	/// Follows the same load, bv, change, bw and save pattern as AddTimestamp, calling x on the
	/// verifier.
	/// </summary>
	[sbx200hr("AddValidationDataRefs")]
	public void bx() {
		sbx200fc self = this;
		self.LoadSignature();
		self.xadesVerifier.bv();
		self.xadesVerifier.x();
		if (self.saveRequired) {
			self.xadesVerifier.bw();
			self.am();
		}
	}

	/// <summary>
	/// Follows the same pattern, calling aa on the verifier.
	/// </summary>
	[sbx200hr("AddValidationDataValues")]
	public void by() {
		sbx200fc self = this;
		self.LoadSignature();
		self.xadesVerifier.bv();
		self.xadesVerifier.aa();
		if (self.saveRequired) {
			self.xadesVerifier.bw();
			self.am();
		}
	}

	/// <summary>
	/// Follows the same pattern, calling ab on the verifier.
	/// </summary>
	[sbx200hr("AddTimestampValidationData")]
	public void bz() {
		sbx200fc self = this;
		self.LoadSignature();
		self.xadesVerifier.bv();
		self.xadesVerifier.ab();
		if (self.saveRequired) {
			self.xadesVerifier.bw();
			self.am();
		}
	}

	/// <summary>
	/// Returns v(), meaning xadesVerifier.au; ai and aj use it to choose between the XAdES and
	/// non-XAdES paths.
	/// </summary>
	public bool b0() {
		sbx200fc self = this;
		return self.v();
	}
}
}
