/*
 * Defines two list types tagged for XML references and XML namespaces, and a SOAP signer that
 * keeps most of its XAdES settings in one helper object, bqw. The signer's constructor creates
 * that helper and hooks four callbacks into it; those callbacks raise events on the sbx200e8
 * handler that ad stores in bpj. Text-based settings go through a7 and a8, which match names
 * case-insensitively, convert values and pass them to the typed accessors, and hand any other name
 * to the base class. Timestamp and Upgrade follow the same sequence: check the input and output
 * settings, call b2, choose a signature handler by the index in bqx, wrap its XAdES processor in a
 * fresh verifier, apply the operation, call b3 when ag reports true, and release the verifier.
 */
namespace nsoftware.ZalreNo.XtnsStboolNet {

/// <summary>
/// A list tagged as "XMLReferenceList" with element name "XMLReference". It adds typed element
/// access on top of the base list.
/// </summary>
[sbx200hq("XMLReferenceList", "XMLReference")]
public class sbx200e6 : sbx200hv, System.Collections.IList {
	
	/// <summary>
	/// Reads the element through the base method g and casts it to sbx200hi, so an element of any
	/// other type throws InvalidCastException.
	/// </summary>
	public sbx200hi a(int index)
	{ sbx200e6 self = this; sbx200hi item = (sbx200hi) (self.g(index)); return item; }
	
	public sbx200e6() {}
	
	/// <summary>
	/// Does nothing beyond the base a9.
	/// </summary>
	public override void a9()
	{ base.a9(); }
	
	/// <summary>
	/// Copies from another list of the same type through the base method c. The typed parameter
	/// means only a reference list can be passed.
	/// </summary>
	public void a(sbx200e6 source)
	{ base.c((sbx200hv) (source)); }
	
	/// <summary>
	/// Indexer-style alias: it returns exactly what a(index) returns, including the same cast.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public sbx200hi b(int index)
	{ sbx200e6 self = this; return self.a(index); }
}


/// <summary>
/// The namespace counterpart of the reference list. It has no typed element accessor, so callers
/// get base-typed items.
/// </summary>
[sbx200hq("XMLNamespaceList", "XMLNamespace")]
public class sbx200e7 : sbx200hv, System.Collections.IList {
	
	public sbx200e7() {}
	
	public override void a9()
	{ base.a9(); }
	
	/// <summary>
	/// Copies from another namespace list through the base method c.
	/// </summary>
	public void a(sbx200e7 source)
	{ base.c((sbx200hv) (source)); }
}


/// <summary>
/// The SOAP signer component. Its public getters and setters mostly forward to bqw.
/// </summary>
[sbx200hn("SOAPSigner", 923, "")]
public class sbx200e9 : sbx200e5 {
	
	/// <summary>
	/// bqw holds most settings and is replaced during a9. bqx indexes bpl's signature handlers for
	/// Timestamp and Upgrade and must lie in [0, SignatureHandlerCount). bqy gates whether ae
	/// builds a XAdES signer. bqz is a local string that starts empty.
	/// </summary>
	protected sbx200h4 bqw; protected int bqx; protected bool bqy; protected string bqz;
	
	/// <summary>
	/// Any object that is not an sbx200e8 is ignored, and bpj keeps its previous value.
	/// </summary>
	protected override void ad(object events)
	{ if(events is sbx200e8) {bpj = (sbx200e8) events;} }
	
	/// <summary>
	/// Calls bqw.m before testing bqy, so that call happens even when no signer is built. When bqy
	/// is false the result is null. Otherwise the helper receives bpy and bpz, the signer is
	/// obtained, and bqg is applied. If applying bqg throws, the signer is passed to sbx200hu.a and
	/// the exception is rethrown, so the caller never receives it. A successful signer is handed to
	/// a under the tag "SOAPSigner.AfterPrepareSigner.XAdESSigner" before it is returned.
	/// </summary>
	protected override SBXMLAdESIntf.TElXAdESSigner ae()
	{ sbx200e9 self = this; bqw.m(); SBXMLAdESIntf.TElXAdESSigner signer;
		if(! (bqy)) {signer = null; return signer;}
		bqw.a(bpy, bpz); bqw.bv(); signer = bqw.a((bool) (false));
		try { bqw.b(bqg); } catch(System.Exception) { object obj = signer; sbx200hu.a(ref obj); signer = (SBXMLAdESIntf.TElXAdESSigner) (obj); throw; } self.a((int) (0), (string) ("SOAPSigner.AfterPrepareSigner.XAdESSigner"), (object) (signer));
		return signer;
	}
	
	protected override void af()
	{ bqw.bw(); }
	
	/// <summary>
	/// These four raisers are the targets of the constructor's callbacks. Each does nothing while
	/// no sbx200e8 handler is set. The arrays are passed by reference, so the handler can fill in
	/// details or accept values that the caller then sees.
	/// </summary>
	protected void a(byte[] data, string[] details)
	{ if(bpj != null) { ((sbx200e8) (bpj)).FireStoreCertificate(data, details); } }
	
	protected void b(byte[] data, string[] details)
	{ if(bpj != null) { ((sbx200e8) (bpj)).FireStoreCRL(data, details); } }
	
	protected void c(byte[] data, string[] details)
	{ if(bpj != null) { ((sbx200e8) (bpj)).FireStoreOCSPResponse(data, details); } }
	
	protected void a(string host, string address, bool[] accept)
	{ if(bpj != null) { ((sbx200e8) (bpj)).FireTLSCertValidate(host, address, accept); } }
	
	/// <summary>
	/// bqx is read here and set by a(int). It is used only when Timestamp or Upgrade runs, where
	/// out-of-range values are rejected.
	/// </summary>
	public int b() {int result;
		result = bqx;
		return result;
	}
	
	public void a(int value)
	{ bqx = value; }
	
	/// <summary>
	/// bqy is read here and set by a(bool). When false, ae returns null.
	/// </summary>
	public bool c() {bool result;
		result = bqy;
		return result;
	}
	
	public void a(bool value)
	{ bqy = value; }
	
	/// <summary>
	/// From here on, most getters and setters call bqw directly without checks; any validation
	/// happens inside the helper. The attribute on b(int) ties its value to XAdESVersionEnum.
	/// </summary>
	public int d() {int result;
		result = bqw.p();
		return result;
	}
	
	public void b([sbx200ht("XAdESVersionEnum")] int value)
	{ bqw.c(value); }
	
	public int e() {int result;
		result = bqw.q();
		return result;
	}
	
	/// <summary>
	/// The attribute ties this value to XAdESFormEnum.
	/// </summary>
	public void c([sbx200ht("XAdESFormEnum")] int value)
	{ bqw.d(value); }
	
	public string g() {string result;
		result = bqw.r();
		return result;
	}
	
	public void a(string value)
	{ bqw.c(value); }
	
	public string i() {string result;
		result = bqw.v();
		return result;
	}
	
	public void b(string value)
	{ bqw.e(value); }
	
	public bool m() {bool result;
		result = bqw.cd();
		return result;
	}
	
	/// <summary>
	/// The setter goes through the sbx200h5 view of bqw, while the matching getter m calls bqw.cd
	/// directly.
	/// </summary>
	public void b(bool value)
	{ ((sbx200h5) (bqw)).f(value); }
	
	public bool n() {bool result;
		result = bqw.ce();
		return result;
	}
	
	public void c(bool value)
	{ ((sbx200h5) (bqw)).g(value); }
	
	public int o() {int result;
		result = bqw.cc();
		return result;
	}
	
	public void d(int value)
	{ bqw.i(value); }
	
	public sbx200t p() {sbx200t result;
		result = bqw.b6();
		return result;
	}
	
	public void a(sbx200t value)
	{ bqw.f(value); }
	
	public sbx200t q() {sbx200t result;
		result = bqw.b8();
		return result;
	}
	
	public void b(sbx200t value)
	{ bqw.h(value); }
	
	public sbx200t r() {sbx200t result;
		result = bqw.b7();
		return result;
	}
	
	public void c(sbx200t value)
	{ bqw.g(value); }
	
	public sbx200ab s() {sbx200ab result;
		result = bqw.b9();
		return result;
	}
	
	public void a(sbx200ab value)
	{ ((sbx200h5) (bqw)).b(value); }
	
	public sbx200ac t() {sbx200ac result;
		result = bqw.ca();
		return result;
	}
	
	public void a(sbx200ac value)
	{ ((sbx200h5) (bqw)).b(value); }
	
	/// <summary>
	/// u, v and w are read-only, with no setter in this class.
	/// </summary>
	public int u() {int result;
		result = bqw.s();
		return result;
	}
	
	public int v() {int result;
		result = bqw.t();
		return result;
	}
	
	public string w() {string result;
		result = bqw.u();
		return result;
	}
	
	/// <summary>
	/// Unlike its neighbours, this value lives in bqz, not in the helper.
	/// </summary>
	public string x() {string result;
		result = bqz;
		return result;
	}
	
	public void c(string value)
	{ bqz = value; }
	
	public string aa() {string result;
		result = bqw.aa();
		return result;
	}
	
	public void d(string value)
	{ bqw.f(value); }
	
	public string ab() {string result;
		result = bqw.ab();
		return result;
	}
	
	public void e(string value)
	{ bqw.g(value); }
	
	public string ad() {string result;
		result = bqw.an();
		return result;
	}
	
	public void f(string value)
	{ bqw.j(value); }
	
	public string ag() {string result;
		result = bqw.ad();
		return result;
	}
	
	public void g(string value)
	{ bqw.h(value); }
	
	public string an() {string result;
		result = bqw.ag();
		return result;
	}
	
	public void h(string value)
	{ bqw.i(value); }
	
	/// <summary>
	/// Backed by the base field bqr rather than the helper. a7 and a8 reach it under the name
	/// "SignedPropertiesReferenceID" through bj and t.
	/// </summary>
	public string ao() {string result;
		result = bqr;
		return result;
	}
	
	public void i(string value)
	{ bqr = value; }
	
	public string ap() {string result;
		result = bqw.ao();
		return result;
	}
	
	public void j(string value)
	{ bqw.k(value); }
	
	public string aq() {string result;
		result = bqw.ap();
		return result;
	}
	
	public void k(string value)
	{ bqw.l(value); }
	
	/// <summary>
	/// The byte array is passed through unchanged. a7 and a8 convert it to and from text under
	/// "SigPolicyHash".
	/// </summary>
	public byte[] @as() {byte[] result;
		result = bqw.aq();
		return result;
	}
	
	public void a(byte[] value)
	{ bqw.b(value); }
	
	public string at() {string result;
		result = bqw.@as();
		return result;
	}
	
	public void l(string value)
	{ bqw.m(value); }
	
	public string au() {string result;
		result = bqw.at();
		return result;
	}
	
	public void m(string value)
	{ bqw.n(value); }
	
	public string av() {string result;
		result = bqw.au();
		return result;
	}
	
	public void n(string value)
	{ bqw.o(value); }
	
	public string ay() {string result;
		result = bqw.ay();
		return result;
	}
	
	public void o(string value)
	{ bqw.p(value); }
	
	public string a6() {string result;
		result = bqw.a6();
		return result;
	}
	
	public void p(string value)
	{ bqw.q(value); }
	
	public string a7() {string result;
		result = bqw.a7();
		return result;
	}
	
	public void q(string value)
	{ bqw.r(value); }
	
	public int a8() {int result;
		result = bqw.cb();
		return result;
	}
	
	public void f(int value)
	{ bqw.h(value); }
	
	public bool ba() {bool result;
		result = bqw.w();
		return result;
	}
	
	public void d(bool value)
	{ bqw.b(value); }
	
	public bool bb() {bool result;
		result = bqw.x();
		return result;
	}
	
	public void e(bool value)
	{ bqw.c(value); }
	
	/// <summary>
	/// bc, bd, be and bg expose helper objects without setters.
	/// </summary>
	public sbx200ad bc() {sbx200ad result;
		result = bqw.cf();
		return result;
	}
	
	public sbx200ae bd() {sbx200ae result;
		result = bqw.cg();
		return result;
	}
	
	public sbx200af be() {sbx200af result;
		result = bqw.ch();
		return result;
	}
	
	public sbx200t bf() {sbx200t result;
		result = bqw.ba();
		return result;
	}
	
	public void d(sbx200t value)
	{ bqw.b(value); }
	
	public sbx200t bg() {sbx200t result;
		result = bqw.bb();
		return result;
	}
	
	/// <summary>
	/// Resolves a setting name to text. Matching ignores case, so "sigpolicyhash" selects the
	/// SigPolicyHash branch, and g turns the stored byte array into a string. sbx200h6.a(name) is
	/// tested before IgnoreTimestampFailure and the later names, so any name it accepts is handled
	/// there first. The four TLS names read from bqw.bc() and have no branch in a8, so they cannot
	/// be set by name here. Unmatched names go to base.a7.
	/// </summary>
	protected override string a7(string name) {sbx200e9 self = this; string result;
		if(SBStrUtils.__Global.StringEquals(name, "XAdESPrefix", true)) {result = self.bl(self.bh());}
		else if(SBStrUtils.__Global.StringEquals(name, "XAdESv141Prefix", true)) {result = self.bl(self.bi());}
		else if(SBStrUtils.__Global.StringEquals(name, "SignedPropertiesReferenceID", true)) {result = self.bl(self.bj());}
		else if(SBStrUtils.__Global.StringEquals(name, "SignedPropertiesID", true)) {result = self.bl(self.bk());}
		else if(SBStrUtils.__Global.StringEquals(name, "SignedSignaturePropertiesID", true)) {result = self.bl(self.bl());}
		else if(SBStrUtils.__Global.StringEquals(name, "QualifyingPropertiesID", true)) {result = self.bl(self.bm());}
		else if(SBStrUtils.__Global.StringEquals(name, "ProductionPlace", true)) {result = self.bl(self.bn());}
		else if(SBStrUtils.__Global.StringEquals(name, "SigPolicyID", true)) {result = self.bl(self.bo());}
		else if(SBStrUtils.__Global.StringEquals(name, "SigPolicyHash", true)) {result = self.g(self.bp());}
		else if(SBStrUtils.__Global.StringEquals(name, "SigPolicyHashAlgorithm", true)) {result = self.bl(self.bq());}
		else if(SBStrUtils.__Global.StringEquals(name, "SigPolicyURI", true)) {result = self.bl(self.br());}
		else if(SBStrUtils.__Global.StringEquals(name, "SigPolicyExplicitText", true)) {result = self.bl(self.bs());}
		else if(SBStrUtils.__Global.StringEquals(name, "SigPolicyNoticeNumbers", true)) {result = self.a(bqw.av());}
		else if(SBStrUtils.__Global.StringEquals(name, "SigPolicyNoticeOrganization", true)) {result = self.bl(self.bt());}
		else if(SBStrUtils.__Global.StringEquals(name, "ClaimedRoleText", true)) {result = self.bl(self.bu());}
		else if(SBStrUtils.__Global.StringEquals(name, "ClaimedRolesXML", true)) {result = self.bl(self.bv());}
		else if(sbx200h6.a(name)) {result = self.bl(sbx200h6.a(bqw.a8(), name));}
		else if(SBStrUtils.__Global.StringEquals(name, "IgnoreTimestampFailure", true)) {result = self.ai(self.bw());}
		else if(SBStrUtils.__Global.StringEquals(name, "GracePeriod", true)) {result = ((sbx200s) (self)).f(self.bx());}
		else if(SBStrUtils.__Global.StringEquals(name, "ForceCompleteChainValidation", true)) {result = self.ai(self.by());}
		else if(SBStrUtils.__Global.StringEquals(name, "TLSClientAuthRequested", true)) {result = self.ai(bqw.bc().bh());}
		else if(SBStrUtils.__Global.StringEquals(name, "TLSValidationLog", true)) {result = self.bl(bqw.bc().bk());}
		else if(SBStrUtils.__Global.StringEquals(name, "TLSChainValidationResult", true)) {result = ((sbx200s) (self)).f(bqw.bc().bl());}
		else if(SBStrUtils.__Global.StringEquals(name, "TLSChainValidationDetails", true)) {result = ((sbx200s) (self)).f(bqw.bc().bm());}
		else {result = base.a7(name);}
		
		return result;
	}
	
	/// <summary>
	/// Mirror of a7 for writing. For SigPolicyHash, IgnoreTimestampFailure and GracePeriod, the
	/// current value is passed to the converter along with the text. GracePeriod is parsed as a
	/// long and then cast to int before it is stored. SigPolicyNoticeNumbers is parsed with an
	/// empty int array as the second argument and goes straight to bqw.a. Unmatched names go to
	/// base.a8.
	/// </summary>
	protected override void a8(string name, string value)
	{ sbx200e9 self = this;
		if(SBStrUtils.__Global.StringEquals(name, "XAdESPrefix", true)) {self.r(self.bm(value));}
		else if(SBStrUtils.__Global.StringEquals(name, "XAdESv141Prefix", true)) {self.s(self.bm(value));}
		else if(SBStrUtils.__Global.StringEquals(name, "SignedPropertiesReferenceID", true)) {self.t(self.bm(value));}
		else if(SBStrUtils.__Global.StringEquals(name, "SignedPropertiesID", true)) {self.u(self.bm(value));}
		else if(SBStrUtils.__Global.StringEquals(name, "SignedSignaturePropertiesID", true)) {self.v(self.bm(value));}
		else if(SBStrUtils.__Global.StringEquals(name, "QualifyingPropertiesID", true)) {self.w(self.bm(value));}
		else if(SBStrUtils.__Global.StringEquals(name, "ProductionPlace", true)) {self.x(self.bm(value));}
		else if(SBStrUtils.__Global.StringEquals(name, "SigPolicyID", true)) {self.y(self.bm(value));}
		else if(SBStrUtils.__Global.StringEquals(name, "SigPolicyHash", true)) {self.b(self.c(value, self.bp()));}
		else if(SBStrUtils.__Global.StringEquals(name, "SigPolicyHashAlgorithm", true)) {self.z(self.bm(value));}
		else if(SBStrUtils.__Global.StringEquals(name, "SigPolicyURI", true)) {self.aa(self.bm(value));}
		else if(SBStrUtils.__Global.StringEquals(name, "SigPolicyExplicitText", true)) {self.ab(self.bm(value));}
		else if(SBStrUtils.__Global.StringEquals(name, "SigPolicyNoticeNumbers", true)) {bqw.a(self.a(value, new int[0]));}
		else if(SBStrUtils.__Global.StringEquals(name, "SigPolicyNoticeOrganization", true)) {self.ac(self.bm(value));}
		else if(SBStrUtils.__Global.StringEquals(name, "ClaimedRoleText", true)) {self.ad(self.bm(value));}
		else if(SBStrUtils.__Global.StringEquals(name, "ClaimedRolesXML", true)) {self.ae(self.bm(value));}
		else if(sbx200h6.a(name)) {sbx200h6.a(bqw.a8(), name, self.bm(value));}
		else if(SBStrUtils.__Global.StringEquals(name, "IgnoreTimestampFailure", true)) {self.f(self.b(value, self.bw()));}
		else if(SBStrUtils.__Global.StringEquals(name, "GracePeriod", true)) {self.g((int) (((sbx200s) (self)).a(value, (long) (self.bx()))));}
		else if(SBStrUtils.__Global.StringEquals(name, "ForceCompleteChainValidation", true)) {self.g(self.b(value, self.by()));}
		else {base.a8(name, value);}
		
	}
	
	/// <summary>
	/// The protected pairs from here to by wrap the public accessors for a7 and a8. For example,
	/// XAdESPrefix reads through bh and aa to bqw.aa, and writes through r and d to bqw.f.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	protected string bh() {sbx200e9 self = this; return self.aa();
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	protected void r(string value) {sbx200e9 self = this; self.d(value);}
	
	[System.Runtime.CompilerServices.SpecialName]
	protected string bi() {sbx200e9 self = this; return self.ab();
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	protected void s(string value) {sbx200e9 self = this; self.e(value);}
	
	[System.Runtime.CompilerServices.SpecialName]
	protected string bj() {sbx200e9 self = this; return self.ao();
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	protected void t(string value) {sbx200e9 self = this; self.i(value);}
	
	[System.Runtime.CompilerServices.SpecialName]
	protected string bk() {sbx200e9 self = this; return self.ag();
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	protected void u(string value) {sbx200e9 self = this; self.g(value);}
	
	[System.Runtime.CompilerServices.SpecialName]
	protected string bl() {sbx200e9 self = this; return self.an();
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	protected void v(string value) {sbx200e9 self = this; self.h(value);}
	
	[System.Runtime.CompilerServices.SpecialName]
	protected string bm() {sbx200e9 self = this; return self.ad();
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	protected void w(string value) {sbx200e9 self = this; self.f(value);}
	
	[System.Runtime.CompilerServices.SpecialName]
	protected string bn() {sbx200e9 self = this; return self.ap();
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	protected void x(string value) {sbx200e9 self = this; self.j(value);}
	
	[System.Runtime.CompilerServices.SpecialName]
	protected string bo() {sbx200e9 self = this; return self.aq();
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	protected void y(string value) {sbx200e9 self = this; self.k(value);}
	
	[System.Runtime.CompilerServices.SpecialName]
	protected byte[] bp() {sbx200e9 self = this; return self.@as();
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	protected void b(byte[] value) {sbx200e9 self = this; self.a(value);}
	
	[System.Runtime.CompilerServices.SpecialName]
	protected string bq() {sbx200e9 self = this; return self.at();
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	protected void z(string value) {sbx200e9 self = this; self.l(value);}
	
	[System.Runtime.CompilerServices.SpecialName]
	protected string br() {sbx200e9 self = this; return self.au();
	}
	
	/// <summary>
	/// Used by a8 for the name "SigPolicyURI".
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	protected void aa(string value) {sbx200e9 self = this; self.m(value);
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	protected string bs() {sbx200e9 self = this; return self.av();
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	protected void ab(string value) {sbx200e9 self = this; self.n(value);
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	protected string bt() {sbx200e9 self = this; return self.ay();
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	protected void ac(string value) {sbx200e9 self = this; self.o(value);}
	
	[System.Runtime.CompilerServices.SpecialName]
	protected string bu() {sbx200e9 self = this; return self.a6();
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	protected void ad(string value) {sbx200e9 self = this; self.p(value);}
	
	[System.Runtime.CompilerServices.SpecialName]
	protected string bv() {sbx200e9 self = this; return self.a7();
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	protected void ae(string value) {sbx200e9 self = this; self.q(value);}
	
	/// <summary>
	/// bw, f(bool), by and g(bool) carry IgnoreTimestampFailure and ForceCompleteChainValidation.
	/// bx and g(int) carry GracePeriod.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	protected bool bw() {sbx200e9 self = this; return self.ba();
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	protected void f(bool value) {sbx200e9 self = this; self.d(value);}
	
	[System.Runtime.CompilerServices.SpecialName]
	protected int bx() {sbx200e9 self = this; return self.a8();
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	protected void g(int value) {sbx200e9 self = this; self.f(value);}
	
	[System.Runtime.CompilerServices.SpecialName]
	protected bool by() {sbx200e9 self = this; return self.bb();
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	protected void g(bool value) {sbx200e9 self = this; self.e(value);}
	
	/// <summary>
	/// Each callback wraps one of the raisers above; the a overload is picked by the delegate's
	/// signature. bqy starts false, so ae returns null until it is enabled, and bqz starts as an
	/// empty string.
	/// </summary>
	public sbx200e9(object owner, object handler) : base(owner, handler) {
		bqw = new sbx200h4(); bqw.a(new sbx200h9(a)); bqw.a(new sbx200ia(b)); bqw.a(new sbx200ib(c)); bqw.a(new sbx200ic(a)); bqy = false; bqz = "";
	}
	
	/// <summary>
	/// Releases the helper through sbx200hu.a, keeps the returned reference, and only then runs the
	/// base a9.
	/// </summary>
	public override void a9()
	{ object obj = bqw; sbx200hu.a(ref obj); bqw = (sbx200h4) (obj); base.a9(); }
	
	/// <summary>
	/// Adds a timestamp of the given type to an existing signature, selected by bqx.
	/// </summary>
	[sbx200hr("Timestamp")]
	public void h(int timestampType)
	{ sbx200e9 self = this;
		// Raises error 1048578 when bpn fails the sbx200hu.u test, bpp is null, and bpr is null or
		// has length zero. The next check raises the same code when bpn passes that test and bpp
		// is set.
		if((sbx200hu.u(bpn)) && (bpp == null) && ((bpr == null) || (((System.Array) (bpr)).Length == 0))) {sbx200hu.b(1048578, "Neither input filename nor an input stream have been provided");}
		if((! (sbx200hu.u(bpn))) && (! (bpp == null))) {sbx200hu.b(1048578, "Either input filename or input stream should be specified, but not both");}
		// File.Exists is consulted only when bpn is set.
		if((! (sbx200hu.u(bpn))) && (! (System.IO.File.Exists(bpn)))) {sbx200hu.b(33554433, "The input file does not exist");}
		if((! (sbx200hu.u(bpo))) && (! (bpq == null))) {sbx200hu.b(1048578, "Either output filename or output stream should be specified, but not both");}
		// bps is assigned and b2 runs before bpl is read, so the handler lookup depends on what b2
		// leaves in bpl.
		bps = sbx200hu.g();self.b2();
		// With two handlers, only 0 and 1 pass. Values such as -1 or 2 go to sbx200hu.t.
		if((bqx < 0) || (bqx >= bpl.SignatureHandlerCount)) {sbx200hu.t("Failed to load signature data");}
		object handler = bpl[bqx];
		if(! (handler is SBXMLSOAP.TElXMLSOAPBaseSignatureHandler)) {sbx200hu.b(33554436, "Unsupported signature type");}
		bpm = (SBXMLSOAP.TElXMLSOAPBaseSignatureHandler) (handler as SBXMLSOAP.TElXMLSOAPBaseSignatureHandler); sbx200ie verifier = new sbx200ie();
		// bqw is applied to the verifier through sbx200h5.a. The verifier then takes the handler's
		// XAdES processor, and error 1048579 is raised if au returns false.
		try { ((sbx200h5) (bqw)).a((sbx200h5) (verifier)); verifier.a((SBXMLAdESIntf.TElXAdESVerifier) ((object) (bpm.XAdESProcessor))); if(! (verifier.au())) {sbx200hu.b(1048579, "The signature is not a XAdES signature");}
			// The value from bz is passed along with the timestamp type. b3 runs only when ag
			// reports true afterwards.
			verifier.a(timestampType, self.bz()); if(verifier.ag()) {self.b3();}
		} finally { object obj = verifier; sbx200hu.a(ref obj); verifier = (sbx200ie) (obj); }
	}
	
	/// <summary>
	/// Converts the selected signature to the requested form. The checks and setup match Timestamp.
	/// </summary>
	[sbx200hr("Upgrade")]
	public void i(int toForm)
	{ sbx200e9 self = this;
		if((sbx200hu.u(bpn)) && (bpp == null) && ((bpr == null) || (((System.Array) (bpr)).Length == 0))) {sbx200hu.b(1048578, "Neither input filename nor an input stream have been provided");}
		if((! (sbx200hu.u(bpn))) && (! (bpp == null))) {sbx200hu.b(1048578, "Either input filename or input stream should be specified, but not both");}
		if((! (sbx200hu.u(bpn))) && (! (System.IO.File.Exists(bpn)))) {sbx200hu.b(33554433, "The input file does not exist");}
		if((! (sbx200hu.u(bpo))) && (! (bpq == null))) {sbx200hu.b(1048578, "Either output filename or output stream should be specified, but not both");}
		bps = sbx200hu.g();self.b2();
		if((bqx < 0) || (bqx >= bpl.SignatureHandlerCount)) {sbx200hu.t("Failed to load signature data");}
		object handler = bpl[bqx];
		if(! (handler is SBXMLSOAP.TElXMLSOAPBaseSignatureHandler)) {sbx200hu.b(33554436, "Unsupported signature type");}
		bpm = (SBXMLSOAP.TElXMLSOAPBaseSignatureHandler) (handler as SBXMLSOAP.TElXMLSOAPBaseSignatureHandler); sbx200ie verifier = new sbx200ie();
		// Same verifier setup as in Timestamp; the finally block releases the verifier even when
		// the form check fails.
		try { ((sbx200h5) (bqw)).a((sbx200h5) (verifier)); verifier.a((SBXMLAdESIntf.TElXAdESVerifier) ((object) (bpm.XAdESProcessor))); if(! (verifier.au())) {sbx200hu.b(1048579, "The signature is not a XAdES signature");}
			// Uses b with the target form in place of Timestamp's a. b3 again depends on ag.
			verifier.b(toForm, self.bz()); if(verifier.ag()) {self.b3();}
		} finally { object obj = verifier; sbx200hu.a(ref obj); verifier = (sbx200ie) (obj); }
	}
	
	/// <summary>
	/// Returns i(), which reads bqw.v. Timestamp and Upgrade use it as the second argument to the
	/// verifier.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public string bz() {sbx200e9 self = this; return self.i();
	}
}
}
