/*
 * Verifies the signatures in a SOAP message. b2 needs input as a file path in brk, a stream in brl
 * or bytes in brm, and rejects a path given together with a stream. al loads that input into the
 * DOM document brh and the message bri. b2 then passes each signature handler of bri to
 * a(handler), which stores it in brj, validates it, turns the outcome into a result code in brr
 * and reports to the optional event sink brg. Getters such as b9, ca, cb, ci and cj read brj, so
 * they describe only the handler checked last.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace nsoftware.ZalreNo.NetStd
{
        [sbx200hn("SOAPBasicVerifier", 922, "")]
        public class sbx200fd : sbx200hz
    {
        /// <summary>
        /// Keeps the owner in brg only when ag finds it is an sbx200fb. brr starts at 1, the code
        /// a(handler) keeps when a signature is not checked. k is created here and l points at it,
        /// so ch returns k until a(sbx200e7) is given null.
        /// </summary>
        public sbx200fd(Object A_0,Object A_1) : base(A_0,A_1)
        {
            ag(A_0);
            brk = "";
            brl = (Stream) null;
            brn = "";
            bro = "";
            brp = (sbx200v) null;
            brq = new sbx200e6();
            k = new sbx200e7();
            l = k;
            brr = 1;
            brs = false;
            brt = false;
            bru = 0;
            // brh and bri are created once and reused by every b2 call; a9 passes them to
            // sbx200hu.a.
            brh = new SBXMLCore.TElXMLDOMDocument();
            bri = new SBXMLSOAP.TElXMLSOAPMessage(null);
            brj = (SBXMLSOAP.TElXMLSOAPBaseSignatureHandler) null;
            brv = false;
            sbx200id.a().h();
            SBXMLSOAPSecurity.__Global.Initialize();
        }

        protected virtual void ag(Object A_0)
        {
            // Any other owner type leaves brg null, and then no events fire anywhere in this
            // class.
            if (A_0 is sbx200fb)
            {
                this.brg = (sbx200fb) A_0;
                return;
            }
        }

        public string b3()
        {
            string result = this.brk;
            return result;
        }

        public void g(string A_0)
        {
            this.brk = A_0;
        }

        public Stream b4()
        {
            Stream result = this.brl;
            return result;
        }

        public void b(Stream A_0)
        {
            this.brl = A_0;
        }

        public byte[] b5()
        {
            byte[] result = this.brm;
            return result;
        }

        public void a(byte[] A_0)
        {
            this.brm = sbx200hu.a((byte[]) A_0);
        }

        public string b6()
        {
            string result = this.bro;
            return result;
        }

        public void h(string A_0)
        {
            this.bro = A_0;
        }

        public sbx200v b7()
        {
            sbx200v result = this.brp;
            return result;
        }

        /// <summary>
        /// Returns 1 when the last checked handler is a TElXMLWSSSignatureHandler and 2 otherwise,
        /// also while brj is still null, because an is-test on null is false.
        /// </summary>
        public int b8()
        {
            int result=0;
            if (this.brj is SBXMLSOAPSecurity.TElXMLWSSSignatureHandler) {
                result = 1;
            }

            else {
                result = 2;
            }

            return result;
        }

        /// <summary>
        /// Returns 0 when there is no handler or no verifier; otherwise sbx200h6.f converts the
        /// verifier's canonicalization method text.
        /// </summary>
        public int b9()
        {
            int result=0;
            if ((this.brj != (SBXMLSOAP.TElXMLSOAPBaseSignatureHandler) null) && (this.brj.Verifier != null)) {
              result = sbx200h6.f((string) this.brj.Verifier.CanonicalizationMethod);
            }

            else {
              result = 0;
            }

            return result;
        }

        public string ca()
        {
            string result="";
            if ((this.brj != (SBXMLSOAP.TElXMLSOAPBaseSignatureHandler) null) && (this.brj.Verifier != null)) {
              result = (string) this.brj.Verifier.InclusiveNamespacesPrefixList;
            }

            else {
              result = "";
            }

            return result;
        }

        /// <summary>
        /// Combines the verifier's signature method with the signer certificate of brj; returns an
        /// empty string while no verifier exists.
        /// </summary>
        public string cb()
        {
            string result="";
            if ((this.brj != (SBXMLSOAP.TElXMLSOAPBaseSignatureHandler) null) && (this.brj.Verifier != null)) {
              result = sbx200h2.d(sbx200h6.a((string) this.brj.Verifier.SignatureMethod, this.brj.SignerCertificate));
            }

            else {
              result = "";
            }

            return result;
        }

        /// <summary>
        /// Backs the PSSUsed property through cq; returns false before any handler with a verifier
        /// has been checked.
        /// </summary>
        public bool cc()
        {
            bool result=false;
            if ((this.brj != (SBXMLSOAP.TElXMLSOAPBaseSignatureHandler) null) && (this.brj.Verifier != null)) {
              result = sbx200h6.h((string) this.brj.Verifier.SignatureMethod);
            }

            else {
              result = false;
            }

            return result;
        }

        public sbx200e6 cd()
        {
            sbx200e6 result = this.brq;
            return result;
        }

        /// <summary>
        /// Result code of the last handler checked; a(handler) shows how each value arises.
        /// </summary>
        public int ce()
        {
            int result = this.brr;
            return result;
        }

        /// <summary>
        /// After b2, true when no checked handler ended with a code other than 0, including a
        /// message with no handlers; false before b2 has run.
        /// </summary>
        public bool cf()
        {
            bool result = this.brs;
            return result;
        }

        public int cg()
        {
            int result = this.bru;
            return result;
        }

        public void f(int A_0)
        {
            this.bru = A_0;
        }

        public sbx200e7 ch()
        {
            sbx200e7 result = this.l;
            return result;
        }

        /// <summary>
        /// Passes A_0 to the owned collection k through k.a instead of storing A_0 itself, so the
        /// resolver always reads k. Null clears k and makes ch return null, while k stays
        /// allocated. Passing the value l already holds does nothing.
        /// </summary>
        public void a(sbx200e7 A_0)
        {
            if (A_0 != this.l) {
              if (A_0 != (sbx200e7) null) {
                this.k.a(A_0);
                this.l = this.k;
              }

              else {
                this.k.Clear();
                this.l = (sbx200e7) null;
              }
            }
        }

        public string ci()
        {
            string result="";
            if (this.brj != (SBXMLSOAP.TElXMLSOAPBaseSignatureHandler) null) {
              result = (string) this.brj.KeyName;
            }

            else {
              result = "";
            }

            return result;
        }

        public string cj()
        {
            string result="";
            if ((this.brj != (SBXMLSOAP.TElXMLSOAPBaseSignatureHandler) null) && (this.brj.Verifier != null) && (this.brj.Verifier.Signature != null)) {
              result = (string) this.brj.Verifier.Signature.ID;
            }

            else {
              result = "";
            }

            return result;
        }

        public string ck()
        {
            string result = this.brn;
            return result;
        }

        public void i(string A_0)
        {
            this.brn = A_0;
        }

        /// <summary>
        /// Maps the names KeyName, SignatureID, InclusiveNamespacesPrefixList, TempPath and PSSUsed
        /// to text through bl or ai; every other name goes to the base class.
        /// </summary>
        protected override string a7(string A_0)
        {
            string result;
            if (SBStrUtils.__Global.StringEquals(A_0, "KeyName", true)) {
              result = this.bl(this.cl());
              return result;
            }

            else if (SBStrUtils.__Global.StringEquals(A_0, "SignatureID", true)) {
              result = this.bl(this.cm());
              return result;
            }

            else if (SBStrUtils.__Global.StringEquals(A_0, "InclusiveNamespacesPrefixList", true)) {
              result = this.bl(this.cn());
              return result;
            }

            else if (SBStrUtils.__Global.StringEquals(A_0, "TempPath", true)) {
              result = this.bl(this.co());
              return result;
            }

            else if (SBStrUtils.__Global.StringEquals(A_0, "PSSUsed", true)) {
              result = this.ai(this.cq());
              return result;
            }

            else {
              result = base.a7(A_0);
              return result;
            }
        }

        /// <summary>
        /// Only TempPath is handled here: bm converts the text, and j stores the result in brn
        /// through i. Every other name goes to the base class.
        /// </summary>
        protected override void a8(string A_0,string A_1)
        {
            if (SBStrUtils.__Global.StringEquals(A_0, "TempPath", true)) {
              this.j(this.bm(A_1));
              return;
            }

            else {
              base.a8(A_0, A_1);
              return;
            }
        }

        [System.Runtime.CompilerServices.SpecialName]
        protected string cl()
        {
            return this.ci();
        }

        [System.Runtime.CompilerServices.SpecialName]
        protected string cm()
        {
            return this.cj();
        }

        [System.Runtime.CompilerServices.SpecialName]
        protected string cn()
        {
            return this.ca();
        }

        [System.Runtime.CompilerServices.SpecialName]
        protected string co()
        {
            return this.ck();
        }

        [System.Runtime.CompilerServices.SpecialName]
        protected void j(string A_0)
        {
            this.i(A_0);
        }

        /// <summary>
        /// Passes bri, brh, brp (when not null), brq and k through sbx200hu.a by reference and
        /// stores back what it returns. brj is only set to null because it comes from bri's handler
        /// list. brl and brg are left alone, and base.a9 runs last.
        /// </summary>
        public override void a9()
        {
            object obj = this.bri;
            sbx200hu.a(ref obj);
            this.bri = (SBXMLSOAP.TElXMLSOAPMessage) obj;
            obj = this.brh;
            sbx200hu.a(ref obj);
            this.brh = (SBXMLCore.TElXMLDOMDocument) obj;
            if (this.brp != (sbx200v) null) {
              obj = this.brp;
              sbx200hu.a(ref obj);
              this.brp = (sbx200v) obj;
            }

            obj = this.brq;
            sbx200hu.a(ref obj);
            this.brq = (sbx200e6) obj;
            obj = this.k;
            sbx200hu.a(ref obj);
            this.k = (sbx200e7) obj;
            this.brj = (SBXMLSOAP.TElXMLSOAPBaseSignatureHandler) null;
            base.a9();
        }

                /// <summary>
                /// Public entry point for verification; b2 does all the work.
                /// </summary>
                [sbx200hr("Verify")]
                public void cp()
        {
            this.b2();
        }

        /// <summary>
        /// Event sink; null unless the constructor's owner is an sbx200fb.
        /// </summary>
        protected sbx200fb brg;

        /// <summary>
        /// DOM of the loaded input; the resolver searches it for reference targets.
        /// </summary>
        protected SBXMLCore.TElXMLDOMDocument brh;

        /// <summary>
        /// Parsed SOAP message whose signature handlers b2 walks in order.
        /// </summary>
        protected SBXMLSOAP.TElXMLSOAPMessage bri;

        /// <summary>
        /// Handler being checked or checked last; the getters and the resolver read it.
        /// </summary>
        protected SBXMLSOAP.TElXMLSOAPBaseSignatureHandler brj;

        /// <summary>
        /// Input file path; when not empty, al uses it in preference to brl and brm.
        /// </summary>
        protected string brk;

        /// <summary>
        /// Input stream from the caller; al reads it but never passes it to sbx200hu.a.
        /// </summary>
        protected Stream brl;

        /// <summary>
        /// Input bytes; al uses them only when brk is empty and brl is null.
        /// </summary>
        protected byte[] brm;

        /// <summary>
        /// Value of the TempPath property, set through i or a8.
        /// </summary>
        protected string brn;

        /// <summary>
        /// Second argument to LoadFromFile and LoadFromStream in al.
        /// </summary>
        protected string bro;

        /// <summary>
        /// Copy of a handler's signer certificate, replaced whenever a handler has one; ah passes
        /// it to sbx200hu.a before each handler.
        /// </summary>
        protected sbx200v brp;

        /// <summary>
        /// Owned collection that the resolver hands to sbx200h6.c when it locates target nodes.
        /// </summary>
        protected sbx200e7 k;

        /// <summary>
        /// Either k or null; the value ch returns.
        /// </summary>
        protected sbx200e7 l;

        /// <summary>
        /// One entry per reference of the current handler. It is filled before Validate, and the
        /// resolver indexes it by reference position.
        /// </summary>
        protected sbx200e6 brq;

        /// <summary>
        /// 0 valid, 1 not checked or rejected by the sink, 2 invalid, 3 cannot verify, 4 other
        /// status, 5 validation failure.
        /// </summary>
        protected int brr;

        protected bool brs;

        /// <summary>
        /// The sink can set this through FireSignatureFound; after a valid signature, aj raises an
        /// error if it is set.
        /// </summary>
        protected bool brt;

        /// <summary>
        /// Stored by f and returned by cg only.
        /// </summary>
        protected int bru;

        /// <summary>
        /// True only while b2 walks the handlers.
        /// </summary>
        protected bool brv;

        protected void a(SBXMLSOAP.TElXMLSOAPBaseSignatureHandler A_0)
        {
            SBXMLSOAP.TSBXMLSOAPSignatureValidationStatus vstatus;
            this.brr = 1;
            this.brj = A_0;
            this.ah();
            // Hooks the resolver so the references are resolved against brq while Validate runs.
            A_0.Verifier.OnResolveReference += this.a;
            bool wasvalid;
            wasvalid = true;
            bool[] wasvalidRef;
            bool[] chainRef;
            if (this.brg != (sbx200fb) null) {
              
              // When the handler already carries certificates, no lookup is made, and true is
              // passed where the later calls pass signerFound.
              if (A_0.Certificates.Count > 0) {
                wasvalidRef = sbx200hu.a(wasvalid);
                chainRef = sbx200hu.a(this.brt);
                this.brg.FireSignatureFound("", sbx200hu.g(), sbx200hu.g(), true, wasvalidRef, chainRef);
                wasvalid = sbx200hu.a(wasvalidRef);
                this.brt = sbx200hu.a(chainRef);
              }

              else {
                SBXMLSec.TElXMLKeyInfoX509Data kiData;
                kiData = (SBXMLSec.TElXMLKeyInfoX509Data) null;
                // Only the first X509 data item in KeyInfo is used.
                for (int idx1 = 0; idx1 < A_0.Verifier.Signature.KeyInfo.Count; idx1++) {
                  if (A_0.Verifier.Signature.KeyInfo[idx1] is SBXMLSec.TElXMLKeyInfoX509Data) {
                    kiData = A_0.Verifier.Signature.KeyInfo[idx1] as SBXMLSec.TElXMLKeyInfoX509Data;
                    break;
                  }
                }

                bool signerFound;
                signerFound = false;
                if (kiData != (SBXMLSec.TElXMLKeyInfoX509Data) null) {
                  SBCustomCertStorage.TElCertificateLookup cl;
                  cl = new SBCustomCertStorage.TElCertificateLookup((SBBaseClasses.Component) null);
                  try {
                    // Issuer plus serial number is tried before the subject key identifier, using
                    // only the first entry of each, and the storage from ak is searched.
                    if (kiData.IssuerSerialCount > 0) {
                      cl.Criteria = 1025;
                      cl.IssuerRDN.Assign(kiData[0]);
                      cl.SerialNumber = (byte[]) SBUtils.__Global.CloneArray((byte[]) kiData.get_SerialNumbers(0));
                      cl.Options = 3;
                      signerFound = this.ak().FindFirst(cl) >= 0;
                    }

                    else if (kiData.SKICount > 0) {
                      cl.Criteria = 128;
                      cl.SubjectKeyIdentifier = (byte[]) SBUtils.__Global.CloneArray((byte[]) kiData.get_SKIs(0));
                      cl.Options = 3;
                      signerFound = this.ak().FindFirst(cl) >= 0;
                    }
                  }

                  finally {
                    // Runs even if FindFirst throws, so the lookup object is always passed to
                    // sbx200hu.a.
                    object lookupObj = cl;
                    sbx200hu.a(ref lookupObj);
                    cl = (SBCustomCertStorage.TElCertificateLookup) lookupObj;
                  }
                }

                wasvalidRef = sbx200hu.a(wasvalid);
                chainRef = sbx200hu.a(this.brt);
                // Reports to the sink what KeyInfo held; an X509 item with neither issuer-serial
                // nor SKI data raises an error instead.
                if (kiData == (SBXMLSec.TElXMLKeyInfoX509Data) null) {
                  this.brg.FireSignatureFound("", SBUtils.__Global.EmptyArray(), SBUtils.__Global.EmptyArray(), false, wasvalidRef, chainRef);
                }

                else if (kiData.IssuerSerialCount > 0) {
                  this.brg.FireSignatureFound(kiData[0].SaveToDNString(), kiData.get_SerialNumbers(0), SBUtils.__Global.EmptyArray(), signerFound, wasvalidRef, chainRef);
                }

                else if (kiData.SKICount > 0) {
                  this.brg.FireSignatureFound("", SBUtils.__Global.EmptyArray(), kiData.get_SKIs(0), signerFound, wasvalidRef, chainRef);
                }

                else {
                  sbx200hu.b(33554434, "Invalid key type");
                }

                wasvalid = sbx200hu.a(wasvalidRef);
                this.brt = sbx200hu.a(chainRef);
                // Code 3 needs both a sink rejection and no found signer. Example: wasvalid false
                // with signerFound true passes this check, and the next check then ends with code
                // 1.
                if ((!wasvalid) && (!signerFound)) {
                  this.brr = 3;
                  return;
                }
              }
            }

            if (!wasvalid) {
              this.brr = 1;
              return;
            }

            // Fills brq with the handler's references before validation.
            // a(object,string,TElXMLReference) depends on this list and skips any index beyond its
            // count.
            sbx200h6.a(A_0.References, this.brq, true);
            this.a(0, "SOAPVerifier.BeforeValidateSignature.SOAPSignatureHandler", (object) A_0);
            // The first attempt uses the handler's own keys. Only sssvCannotVerify leads to a
            // retry with the storage from ak, and a second sssvCannotVerify ends with code 3
            // before any event fires.
            vstatus = A_0.Validate();
            if (vstatus == SBXMLSOAP.TSBXMLSOAPSignatureValidationStatus.sssvCannotVerify) {
              vstatus = A_0.Validate(this.ak());
              if (vstatus == SBXMLSOAP.TSBXMLSOAPSignatureValidationStatus.sssvCannotVerify) {
                this.brr = 3;
                return;
              }
            }

            // Clones the signer certificate into the object that brp.bj returns, so brp keeps a
            // copy.
            if (A_0.SignerCertificate != null) {
              this.brp = new sbx200v();
              A_0.SignerCertificate.Clone((SBX509.TElX509Certificate) this.brp.bj(),true);
            }

            if (vstatus == SBXMLSOAP.TSBXMLSOAPSignatureValidationStatus.sssvValid) {
              this.brr = 0;
            }

            else if (vstatus == SBXMLSOAP.TSBXMLSOAPSignatureValidationStatus.sssvInvalid) {
              this.brr = 2;
            }

            else if (vstatus == SBXMLSOAP.TSBXMLSOAPSignatureValidationStatus.sssvValidationFailure) {
              this.brr = 5;
            }

            else if (vstatus == SBXMLSOAP.TSBXMLSOAPSignatureValidationStatus.sssvCannotVerify) {
              this.brr = 3;
            }

            else {
              this.brr = 4;
            }

            // ai is a hook that returns true in the base class; a subclass can return false to
            // turn a valid result into code 2.
            if ((this.brr == 0) && (!this.ai())) {
              this.brr = 2;
            }

            if (this.brg != (sbx200fb) null) {
              // A valid signature reports every reference as valid without checking it again; on
              // sssvValidationFailure each reference is checked with ValidateReference. Other
              // outcomes report no references.
              if (vstatus == SBXMLSOAP.TSBXMLSOAPSignatureValidationStatus.sssvValid) {
                SBXMLSec.TElXMLReference curRef;
                for (int idx3 = 0; idx3 < A_0.References.Count; idx3++) {
                  curRef = A_0.References[idx3];
                  this.brg.FireReferenceValidated(curRef.ID, curRef.URI, curRef.RefType, idx3, true);
                }
              }

              else if (vstatus == SBXMLSOAP.TSBXMLSOAPSignatureValidationStatus.sssvValidationFailure) {
                SBXMLSec.TElXMLReference curRef;
                for (int idx5 = 0; idx5 < A_0.References.Count; idx5++) {
                  curRef = A_0.References[idx5];
                  this.brg.FireReferenceValidated(curRef.ID, curRef.URI, curRef.RefType, idx5, A_0.Verifier.ValidateReference(curRef));
                }
              }

              if (this.brp != (sbx200v) null) {
                // The sink gets brr after the ai check, so it can get 2 while vstatus was
                // sssvValid.
                this.brg.FireSignatureValidated(this.brp.bf(),this.brp.ba(),this.brp.bh(), this.brr);
              }

              else {
                this.brg.FireSignatureValidated("", sbx200hu.g(), sbx200hu.g(), this.brr);
              }
            }

            // Depends on vstatus, not brr, so aj still runs when ai turned the code into 2.
            if (vstatus == SBXMLSOAP.TSBXMLSOAPSignatureValidationStatus.sssvValid) {
              this.aj();
            }
        }

        /// <summary>
        /// brs starts true and is cleared by each handler that ends with a code other than 0. The
        /// finally block resets brv and calls b1 even when loading or a handler throws.
        /// </summary>
        protected void b2()
        {
            this.brs = true;
            this.brr = 1;
            // Example: brk empty, brl null and brm null or of length 0 raises an error. A stream
            // with bytes is accepted, and al then uses the stream.
            if (sbx200hu.u(this.brk) && (this.brl == (Stream) null) && ((this.brm != (byte[]) null ? this.brm.Length : 0) == 0)) {
              sbx200hu.b(1048578, "Neither input filename nor an input stream have been provided");
            }

            if (!sbx200hu.u(this.brk) && (this.brl != (Stream) null)) {
              sbx200hu.b(1048578, "Either input filename or input stream should be specified, but not both");
            }

            if (!sbx200hu.u(this.brk) && !File.Exists(this.brk)) {
              sbx200hu.b(33554433, "The input file does not exist");
            }

            this.al();
            try {
              this.brv = true;
              SBXMLSOAP.TElXMLSOAPCustomSignatureHandler syssh;
              for (int idx1 = 0; idx1 < this.bri.SignatureHandlerCount; idx1++) {
                syssh = this.bri[idx1];
                // A handler not derived from TElXMLSOAPBaseSignatureHandler raises an error, and
                // the remaining handlers are not checked.
                if (!(syssh is SBXMLSOAP.TElXMLSOAPBaseSignatureHandler)) {
                  sbx200hu.b(33554436, "Unsupported signature type");
                }

                this.a(syssh as SBXMLSOAP.TElXMLSOAPBaseSignatureHandler);
                if (this.brr != 0) {
                  this.brs = false;
                }
              }

              // Hook called after all handlers have been checked; empty in the base class.
              this.am();
            }

            finally {
              this.brv = false;
              this.b1();
            }
        }

        /// <summary>
        /// Clears the state from the previous handler: brt, the earlier signer certificate and the
        /// brq entries.
        /// </summary>
        protected virtual void ah()
        {
            this.brt = false;
            if (this.brp != (sbx200v) null) {
              object certObj = this.brp;
              sbx200hu.a(ref certObj);
              this.brp = (sbx200v) certObj;
            }

            this.brq.Clear();
        }

        protected virtual void b1()
        {
        }

        protected virtual bool ai()
        {
            bool result = true;
            return result;
        }

        protected virtual void aj()
        {
            if (this.brt) {
              sbx200hu.b(1048578, "Certificate chain validation is not supported");
            }
        }

        /// <summary>
        /// The base class has no storage: it calls sbx200hu.d and, if that returns, yields null for
        /// FindFirst and Validate.
        /// </summary>
        protected virtual SBCustomCertStorage.TElCustomCertStorage ak()
        {
            SBCustomCertStorage.TElCustomCertStorage result = (SBCustomCertStorage.TElCustomCertStorage) null;
            sbx200hu.d();
            return result;
        }

        /// <summary>
        /// A non-empty path is loaded directly. Otherwise al uses brl or, when it is null, a stream
        /// that sbx200h1.b builds from brm. Any exception goes to sbx200h1.a with the message text.
        /// </summary>
        protected virtual void al()
        {
            try {
              if (!sbx200hu.u(this.brk)) {
                this.brh.LoadFromFile(this.brk,this.bro,true);
                this.a(0, "SOAPVerifier.AfterLoadDocument.XMLDocument", (object) this.brh);
                this.bri.LoadFromXML(this.brh);
              }

              else {
                Stream inputStrm;
                if (this.brl == (Stream) null) {
                  inputStrm =  sbx200h1.b(this.brm);
                }

                else {
                  inputStrm = this.brl;
                }

                try {
                  this.brh.LoadFromStream(inputStrm,this.bro,true);
                  this.a(0, "SOAPVerifier.AfterLoadDocument.XMLDocument", (object) this.brh);
                  this.bri.LoadFromXML(this.brh);
                }

                finally {
                  // Only a stream built here from brm is passed to sbx200hu.a; the caller's brl is
                  // left as it is.
                  if (inputStrm != this.brl) {
                    object strmObj = inputStrm;
                    sbx200hu.a(ref strmObj);
                    inputStrm = (Stream) strmObj;
                  }
                }
              }

              this.a(0, "SOAPVerifier.AfterLoadMessage.SOAPMessage", (object) this.bri);
            }

            catch (Exception E_0) {
              sbx200h1.a(E_0, "Failed to load the message");
            }
        }

        protected virtual void am()
        {
        }

        /// <summary>
        /// The verifier calls this for each reference during Validate. It finds A_2 by reference
        /// identity in brj.References and leaves A_2 unchanged if it is absent or has no brq entry.
        /// Otherwise it fires ResolveReference and reads the brq entry: a non-empty ao text is
        /// looked up in brh with k and, if found, becomes URINode; otherwise non-empty ag bytes are
        /// copied into URIData.
        /// </summary>
        protected void a(object A_0,string A_1,SBXMLSec.TElXMLReference A_2)
        {
            if (this.brj == (SBXMLSOAP.TElXMLSOAPBaseSignatureHandler) null) {
              return;
            }

            int refIdx;
            refIdx = -1;
            for (int idx1 = 0; idx1 < this.brj.References.Count; idx1++) {
              if ((object) this.brj.References[idx1] == (object) A_2) {
                refIdx = idx1;
                break;
              }
            }

            if ((refIdx < 0) || (refIdx >= this.brq.get_Count())) {
              return;
            }

            if (this.brg != (sbx200fb) null) {
              this.brg.FireResolveReference(A_1, refIdx);
            }

            // Checks the count again because brq may have changed while the sink handled the
            // event.
            if (refIdx >= this.brq.get_Count()) {
              return;
            }

            sbx200hi curResRef = this.brq.b(refIdx);
            if (!sbx200hu.u(curResRef.ao())) {
              SBXMLCore.TElXMLDOMElement refNode  = sbx200h6.c(this.brh, curResRef.ao(),this.k);
              if (refNode != (SBXMLCore.TElXMLDOMElement) null) {
                A_2.URINode = refNode;
              }
            }

            else {
              byte[] uriData = curResRef.ag(); 
              if ((uriData != null ? uriData.Length : 0) > 0) {
                A_2.URIData = (byte[]) SBUtils.__Global.CloneArray((byte[]) curResRef.ag());
              }
            }
        }

                /// <summary>
                /// Value of the PSSUsed property, taken from cc.
                /// </summary>
                [System.Runtime.CompilerServices.SpecialName]
        public bool cq()
        {
            bool result = this.cc();
            return result;
        }
    }
}
