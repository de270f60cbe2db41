/*
 * Adds XAdES settings and two post-signing operations to the sbx200dd signing flow for office
 * documents. All XAdES settings live in the xadesHelper object. Most public accessors and the
 * named get/set dispatch in a7/a8 read and write through it. When xadesEnabled is set, y builds a
 * XAdES signer from the helper. h and i open the signature picked by signatureIndex and attach its
 * XAdES processor to a new verifier. They then call that verifier, and the signature is rewritten
 * only when it reports a change. Certificate, CRL, OCSP and TLS callbacks registered in the
 * constructor are forwarded to the sbx200de object stored by x.
 */
using SBCertStorage;
using SBCustomCertStorage;
using SBECDSA;
using SBEllipticCurve;
using SBTOMInt;
using SBX509;
using System;
using System.IO;
using System.Runtime.CompilerServices;
using XAdESSigner = SBXMLAdESIntf.TElXAdESSigner;
using XAdESVerifier = SBXMLAdESIntf.TElXAdESVerifier;

namespace SBOfficeSigner
{
    [sbx200hn("OfficeSigner", 4355, "")]
    public class sbx200df : sbx200dd // Office
    {
        /// <summary>
        /// Created in the constructor and released in a9. Almost every accessor below forwards to
        /// it, so the settings are held in the helper and not in this class.
        /// </summary>
        protected sbx200h4 xadesHelper;
        /// <summary>
        /// Zero-based index into awp used by h and i. Nothing is checked when it is set. With two
        /// signature handlers, only 0 and 1 get past the range check in h and i.
        /// </summary>
        protected int signatureIndex;
        /// <summary>
        /// Starts false. While it is false, y returns null and no XAdES signer is built.
        /// </summary>
        protected bool xadesEnabled;
        /// <summary>
        /// Only stored and returned by ba and k. The constructor sets it to an empty string.
        /// </summary>
        protected string customInfo;
        /// <summary>
        /// Stores the argument in axh only when it is an sbx200de. Any other object leaves axh
        /// unchanged, so the four forwarders below do nothing until a matching object arrives.
        /// </summary>
        protected override void x(object A_0)
        {
            if (A_0 is sbx200de)
            {
                axh = (sbx200de)A_0;
            }
        }
        /// <summary>
        /// Builds the XAdES signer for the signing flow.
        /// </summary>
        protected override XAdESSigner y()
        {
            // Runs before the xadesEnabled test, so the helper is called even when null is
            // returned.
            xadesHelper.i();
            if (!xadesEnabled)
            {
                return null;
            }
            // These three helper calls run in this order, and only when XAdES is enabled.
            xadesHelper.a(axm, axn);
            xadesHelper.bv();
            XAdESSigner result = xadesHelper.a(false);
            // If xadesHelper.b(axq) throws, the signer built above is passed by reference to
            // sbx200hu.a. The bare throw then rethrows the original exception with its stack
            // trace.
            try
            {
                xadesHelper.b(axq);
            } catch (Exception)
            {
                object obj = result;
                sbx200hu.a(ref obj);
                result = (XAdESSigner)obj;
                throw;
            }
            // Hands the finished signer to the base a(int, string, object) under this tag before
            // returning it.
            a(0, "OfficeSigner.AfterPrepareSigner.XAdESSigner", (object)result);
            return result;
        }

        /// <summary>
        /// Only delegates to xadesHelper.bw and adds no state of its own.
        /// </summary>
        protected override void z()
        {
            xadesHelper.bw();
        }

        /// <summary>
        /// This and the next three methods forward helper callbacks to the matching Fire method on
        /// axh. They do nothing while axh is null, that is before x has received an sbx200de.
        /// </summary>
        protected void a(byte[] A_0, string[] A_1)
        {
            if (axh != null)
            {
                ((sbx200de)axh).FireStoreCertificate(A_0, A_1);
            }
        }

        protected void b(byte[] A_0, string[] A_1)
        {
            if (axh != null)
            {
                ((sbx200de)axh).FireStoreCRL(A_0, A_1);
            }
        }

        protected void c(byte[] A_0, string[] A_1)
        {
            if (axh != null)
            {
                ((sbx200de)axh).FireStoreOCSPResponse(A_0, A_1);
            }
        }

        protected void a(string A_0, string A_1, bool[] A_2)
        {
            if (axh != null)
            {
                ((sbx200de)axh).FireTLSCertValidate(A_0, A_1, A_2);
            }
        }

        /// <summary>
        /// The getter and setter pairs for signatureIndex and xadesEnabled only touch fields. Range
        /// checks on the index happen later, in h and i.
        /// </summary>
        public int b()
        {
            return signatureIndex;
        }
        public void a(int A_0)
        {
            signatureIndex = A_0;
        }
        public bool c()
        {
            return xadesEnabled;
        }
        public void a(bool A_0)
        {
            xadesEnabled = A_0;
        }
        /// <summary>
        /// From here through a8, each accessor forwards straight to xadesHelper, with no validation
        /// or caching in this class.
        /// </summary>
        public int d()
        {
            return xadesHelper.p();
        }
        public void b([sbx200ht("XAdESVersionEnum")] int A_0)
        {
            xadesHelper.c(A_0);
        }
        public int e()
        {
            return xadesHelper.q();
        }
        public void c([sbx200ht("XAdESFormEnum")] int A_0)
        {
            xadesHelper.d(A_0);
        }
        public string g()
        {
            return xadesHelper.r();
        }
        public void a(string A_0)
        {
            xadesHelper.c(A_0);
        }
        public string i()
        {
            return xadesHelper.v();
        }
        public void b(string A_0)
        {
            xadesHelper.e(A_0);
        }
        public bool m()
        {
            return xadesHelper.cd();
        }
        /// <summary>
        /// This setter, c(bool), a(sbx200ab) and a(sbx200ac) call the helper through a cast to
        /// sbx200h5, while their getters call xadesHelper directly.
        /// </summary>
        public void b(bool A_0)
        {
            ((sbx200h5)xadesHelper).f(A_0);
        }
        public bool n()
        {
            return xadesHelper.ce();
        }
        public void c(bool A_0)
        {
            ((sbx200h5)xadesHelper).g(A_0);
        }
        public int o()
        {
            return xadesHelper.cc();
        }
        public void d([sbx200ht("RevocationCheckOption")] int A_0)
        {
            xadesHelper.i(A_0);
        }
        public sbx200t p()
        {
            return xadesHelper.b6();
        }
        public void a(sbx200t A_0)
        {
            xadesHelper.f(A_0);
        }
        public sbx200t q()
        {
            return xadesHelper.b8();
        }
        public void b(sbx200t A_0)
        {
            xadesHelper.h(A_0);
        }
        public sbx200t r()
        {
            return xadesHelper.b7();
        }
        public void c(sbx200t A_0)
        {
            xadesHelper.g(A_0);
        }
        public sbx200ab s()
        {
            return xadesHelper.b9();
        }
        /// <summary>
        /// a(sbx200ab) and a(sbx200ac) both call b on the sbx200h5 cast. The overload is chosen by
        /// the argument type.
        /// </summary>
        public void a(sbx200ab A_0)
        {
            ((sbx200h5)xadesHelper).b(A_0);
        }
        public sbx200ac t()
        {
            return xadesHelper.ca();
        }
        public void a(sbx200ac A_0)
        {
            ((sbx200h5)xadesHelper).b(A_0);
        }
        /// <summary>
        /// u, v and w have no matching setter in this class.
        /// </summary>
        public int u()
        {
            return xadesHelper.s();
        }
        public int v()
        {
            return xadesHelper.t();
        }
        public string w()
        {
            return xadesHelper.u();
        }
        public string x()
        {
            return xadesHelper.ao();
        }
        public void c(string A_0)
        {
            xadesHelper.k(A_0);
        }
        public string aa()
        {
            return xadesHelper.ap();
        }
        public void d(string A_0)
        {
            xadesHelper.l(A_0);
        }
        public byte[] ab()
        {
            return xadesHelper.aq();
        }
        public void a(byte[] A_0)
        {
            xadesHelper.b(A_0);
        }
        public string ad()
        {
            return xadesHelper.@as();
        }
        public void e(string A_0)
        {
            xadesHelper.m(A_0);
        }
        public string ag()
        {
            return xadesHelper.at();
        }
        public void f(string A_0)
        {
            xadesHelper.n(A_0);
        }
        public string an()
        {
            return xadesHelper.au();
        }
        public void g(string A_0)
        {
            xadesHelper.o(A_0);
        }
        public string ao()
        {
            return xadesHelper.ay();
        }
        public void h(string A_0)
        {
            xadesHelper.p(A_0);
        }
        public string ap()
        {
            return xadesHelper.a6();
        }
        public void i(string A_0)
        {
            xadesHelper.q(A_0);
        }
        public string aq()
        {
            return xadesHelper.a7();
        }
        public void j(string A_0)
        {
            xadesHelper.r(A_0);
        }
        public int @as()
        {
            return xadesHelper.cb();
        }
        public void f(int A_0)
        {
            xadesHelper.h(A_0);
        }
        public bool at()
        {
            return xadesHelper.w();
        }
        public void d(bool A_0)
        {
            xadesHelper.b(A_0);
        }
        public bool au()
        {
            return xadesHelper.x();
        }
        public void e(bool A_0)
        {
            xadesHelper.c(A_0);
        }
        /// <summary>
        /// av, ay and a6 are read-only here as well.
        /// </summary>
        public sbx200ad av()
        {
            return xadesHelper.cf();
        }
        public sbx200ae ay()
        {
            return xadesHelper.cg();
        }
        public sbx200af a6()
        {
            return xadesHelper.ch();
        }
        /// <summary>
        /// This public a7 takes no argument and returns an sbx200t. It is a separate overload from
        /// the protected a7(string) dispatch below.
        /// </summary>
        public sbx200t a7()
        {
            return xadesHelper.ba();
        }
        public void d(sbx200t A_0)
        {
            xadesHelper.b(A_0);
        }
        public sbx200t a8()
        {
            return xadesHelper.bb();
        }
        /// <summary>
        /// ba and k are the only members that use customInfo.
        /// </summary>
        public string ba()
        {
            return customInfo;
        }
        public void k(string A_0)
        {
            customInfo = A_0;
        }
        /// <summary>
        /// Returns a setting by name. Each name is compared through StringEquals with its flag set,
        /// and each value goes through a converter picked by its type: bl for strings, g for the
        /// byte array, ai for booleans, base.f for integers.
        /// </summary>
        protected override string a7(string A_0)
        {
            if (SBStrUtils.__Global.StringEquals(A_0, "ProductionPlace", true))
            {
                return bl(bb());
            } else if (SBStrUtils.__Global.StringEquals(A_0, "SigPolicyID", true))
            {
                return bl(bc());
            } else if (SBStrUtils.__Global.StringEquals(A_0, "SigPolicyHash", true))
            {
                return g(bd());
            } else if (SBStrUtils.__Global.StringEquals(A_0, "SigPolicyHashAlgorithm", true))
            {
                return bl(be());
            } else if (SBStrUtils.__Global.StringEquals(A_0, "SigPolicyURI", true))
            {
                return bl(bf());
            } else if (SBStrUtils.__Global.StringEquals(A_0, "SigPolicyExplicitText", true))
            {
                return bl(bg());
            } else if (SBStrUtils.__Global.StringEquals(A_0, "SigPolicyNoticeNumbers", true))
            {
                // Notice numbers are read straight from xadesHelper.av(), not through a protected
                // wrapper like the other names.
                return a(xadesHelper.av());
            } else if (SBStrUtils.__Global.StringEquals(A_0, "SigPolicyNoticeOrganization", true))
            {
                return bl(bh());
            } else if (SBStrUtils.__Global.StringEquals(A_0, "ClaimedRoleText", true))
            {
                return bl(bi());
            } else if (SBStrUtils.__Global.StringEquals(A_0, "ClaimedRolesXML", true))
            {
                return bl(bj());
            } else if (SBStrUtils.__Global.StringEquals(A_0, "IgnoreTimestampFailure", true))
            {
                return ai(bk());
            } else if (SBStrUtils.__Global.StringEquals(A_0, "GracePeriod", true))
            {
                return base.f(bl());
            } else if (SBStrUtils.__Global.StringEquals(A_0, "ForceCompleteChainValidation", true))
            {
                return ai(bm());
            } else if (SBStrUtils.__Global.StringEquals(A_0, "TLSClientAuthRequested", true))
            {
                // These four TLS values come from the object returned by xadesHelper.bc(). a8 has
                // no branch for them, so setting one of these names falls through to base.a8.
                return ai(xadesHelper.bc().bh()); //TLSClientAuthRequested
            } else if (SBStrUtils.__Global.StringEquals(A_0, "TLSValidationLog", true))
            {
                return bl(xadesHelper.bc().bk()); //TLSValidationLog
            } else if (SBStrUtils.__Global.StringEquals(A_0, "TLSChainValidationResult", true))
            {
                return base.f(xadesHelper.bc().bl()); //TLSChainValidationResult
            } else if (SBStrUtils.__Global.StringEquals(A_0, "TLSChainValidationDetails", true))
            {
                return base.f(xadesHelper.bc().bm()); //TLSChainValidationDetails
            } else
            {
                // Any name not listed here is resolved by the base class.
                return base.a7(A_0);
            }
        }
        /// <summary>
        /// Sets a setting by name, mirroring a7. The text is converted and then written through the
        /// protected wrapper that matches the name.
        /// </summary>
        protected override void a8(string A_0, string A_1)
        {
            if (SBStrUtils.__Global.StringEquals(A_0, "ProductionPlace", true))
            {
                l(bm(A_1));
            } else if (SBStrUtils.__Global.StringEquals(A_0, "SigPolicyID", true))
            {
                m(bm(A_1));
            } else if (SBStrUtils.__Global.StringEquals(A_0, "SigPolicyHash", true))
            {
                // The current hash from bd() is passed to the converter along with the new text.
                b(c(A_1, bd()));
            } else if (SBStrUtils.__Global.StringEquals(A_0, "SigPolicyHashAlgorithm", true))
            {
                n(bm(A_1));
            } else if (SBStrUtils.__Global.StringEquals(A_0, "SigPolicyURI", true))
            {
                o(bm(A_1));
            } else if (SBStrUtils.__Global.StringEquals(A_0, "SigPolicyExplicitText", true))
            {
                p(bm(A_1));
            } else if (SBStrUtils.__Global.StringEquals(A_0, "SigPolicyNoticeNumbers", true))
            {
                // Unlike the other branches, an empty int array is passed as the second argument,
                // not the current value.
                xadesHelper.a(a(A_1, new int[0]));
            } else if (SBStrUtils.__Global.StringEquals(A_0, "SigPolicyNoticeOrganization", true))
            {
                q(bm(A_1));
            } else if (SBStrUtils.__Global.StringEquals(A_0, "ClaimedRoleText", true))
            {
                r(bm(A_1));
            } else if (SBStrUtils.__Global.StringEquals(A_0, "ClaimedRolesXML", true))
            {
                s(bm(A_1));
            } else if (SBStrUtils.__Global.StringEquals(A_0, "IgnoreTimestampFailure", true))
            {
                f(b(A_1, bk()));
            } else if (SBStrUtils.__Global.StringEquals(A_0, "GracePeriod", true))
            {
                // The current grace period is widened to long for the converter, and the result is
                // narrowed back to int. This cast also makes overload resolution pick g(int) and
                // not g(string) or g(bool).
                g((int)a(A_1, (long)bl()));
            } else if (SBStrUtils.__Global.StringEquals(A_0, "ForceCompleteChainValidation", true))
            {
                g(b(A_1, bm()));
            } else
            {
                base.a8(A_0, A_1);
            }
        }
        /// <summary>
        /// Each protected wrapper from here to g(bool) is one hop to a public accessor. For
        /// example, "ProductionPlace" is set through a8, l, c(string) and xadesHelper.k. It is read
        /// through a7, bb, x() and xadesHelper.ao. So the named interface and the public accessors
        /// share one stored value.
        /// </summary>
        [SpecialName]
        protected string bb()
        {
            return x();
        }
        [SpecialName]
        protected void l(string A_0)
        {
            c(A_0);
        }
        [SpecialName]
        protected string bc()
        {
            return aa();
        }
        [SpecialName]
        protected void m(string A_0)
        {
            d(A_0);
        }
        [SpecialName]
        protected byte[] bd()
        {
            return ab();
        }
        [SpecialName]
        protected void b(byte[] A_0)
        {
            a(A_0);
        }
        [SpecialName]
        protected string be()
        {
            return ad();
        }
        [SpecialName]
        protected void n(string A_0)
        {
            e(A_0);
        }
        [SpecialName]
        protected string bf()
        {
            return ag();
        }
        [SpecialName]
        protected void o(string A_0)
        {
            f(A_0);
        }
        [SpecialName]
        protected string bg()
        {
            return an();
        }
        [SpecialName]
        protected void p(string A_0)
        {
            g(A_0);
        }
        [SpecialName]
        protected string bh()
        {
            return ao();
        }
        [SpecialName]
        protected void q(string A_0)
        {
            h(A_0);
        }
        [SpecialName]
        protected string bi()
        {
            return ap();
        }
        [SpecialName]
        protected void r(string A_0)
        {
            i(A_0);
        }
        [SpecialName]
        protected string bj()
        {
            return aq();
        }
        [SpecialName]
        protected void s(string A_0)
        {
            j(A_0);
        }
        [SpecialName]
        protected bool bk()
        {
            return at();
        }
        /// <summary>
        /// IgnoreTimestampFailure is written through d(bool) to xadesHelper.b(bool).
        /// </summary>
        [SpecialName]
        protected void f(bool A_0)
        {
            d(A_0);
        }
        [SpecialName]
        protected int bl()
        {
            return @as();
        }
        [SpecialName]
        protected void g(int A_0)
        {
            f(A_0);
        }
        /// <summary>
        /// ForceCompleteChainValidation is read through au from xadesHelper.x and written through
        /// e(bool) to xadesHelper.c. This g(bool) differs from g(int) and the public g(string) only
        /// by parameter type.
        /// </summary>
        [SpecialName]
        protected bool bm()
        {
            return au();
        }
        [SpecialName]
        protected void g(bool A_0)
        {
            e(A_0);
        }
        /// <summary>
        /// Creates the helper before anything else uses it and registers four callbacks with it.
        /// The defaults are index 0, XAdES off and empty custom info.
        /// </summary>
        public sbx200df(object A_0, object A_1) : base(A_0, A_1)
        {
            xadesHelper = new sbx200h4();
            // Method groups a, b, c and a are wrapped in four delegate types. For each one, the
            // compiler binds the overload whose parameters match that delegate's signature.
            xadesHelper.a(new sbx200h9(a));
            xadesHelper.a(new sbx200ia(b));
            xadesHelper.a(new sbx200ib(c));
            xadesHelper.a(new sbx200ic(a));
            signatureIndex = 0;
            xadesEnabled = false;
            customInfo = "";
        }
        /// <summary>
        /// Releases the helper through sbx200hu.a by reference and stores what comes back in the
        /// field. It then calls the base a9, after the helper has been handled.
        /// </summary>
        public override void a9()
        {
            object obj = xadesHelper;
            sbx200hu.a(ref obj);
            xadesHelper = (sbx200h4)obj;
            // The base cleanup runs last.
            base.a9();
        }
        /// <summary>
        /// Runs the verifier's a operation with A_0 on an existing signature and writes the
        /// document back only if the signature changed.
        /// </summary>
        [sbx200hr("Timestamp")]
        public void h(int A_0)
        {
            // Input counts as missing only when awr is empty by sbx200hu.u, awt is null and aws is
            // null or has length 0. For example, a null awr with a 10-element aws passes this
            // check.
            if (sbx200hu.u(awr) && (awt == null) && ((aws != null ? aws.Length : 0) == 0))
            {
                sbx200hu.b(1048578, "Neither input filename nor an input stream have been provided");
            }
            // According to the messages, awr is the input file name and awt the input stream.
            // Giving both is reported.
            if ((!sbx200hu.u(awr)) && (awt != null))
            {
                sbx200hu.b(1048578, "Either input filename or input stream should be specified, but not both");
            }
            // The file must exist when a name is given. This check is skipped when input comes
            // from a stream or from aws.
            if ((!sbx200hu.u(awr)) && (!File.Exists(awr)))
            {
                sbx200hu.b(24117249, "The input file does not exist");
            }
            // The same exclusive choice applies to the output name axj and the output stream axk.
            if ((!sbx200hu.u(axj)) && (axk != null))
            {
                sbx200hu.b(1048578, "Either output filename or output stream should be specified, but not both");
            }

            // Stays false unless the verifier reports a change, and it decides whether i(bool)
            // writes output.
            bool writeFile = false;
            // bp runs before the outer try, so the finally with i(writeFile) is reached only if bp
            // returns normally.
            bp();
            try
            {
                // awp is read only after bp. An index of SignatureHandlerCount or above, or a
                // negative one, is reported here.
                if ((signatureIndex < 0) || (signatureIndex >= awp.SignatureHandlerCount))
                {
                    sbx200hu.t("Failed to load signature data");
                }
                // The verifier is released in the inner finally whether processing succeeds or
                // fails.
                sbx200ie verifier = new sbx200ie();
                try
                {
                    // The verifier is passed to the helper before the signature's XAdES processor
                    // is attached to it.
                    xadesHelper.a(verifier);
                    SBOffice.TElOfficeCustomSignatureHandler handler = awp[signatureIndex];
                    // Three handler kinds are accepted, and each exposes a XAdESProcessor. The
                    // cast goes through object to reach the XAdESVerifier alias. Any other handler
                    // kind is reported as unsupported.
                    if (handler is SBOfficeSecurity.TElOfficeOpenXMLBaseSignatureHandler)
                    {
                        SBOfficeSecurity.TElOfficeOpenXMLBaseSignatureHandler sigHandler = (SBOfficeSecurity.TElOfficeOpenXMLBaseSignatureHandler)(handler as SBOfficeSecurity.TElOfficeOpenXMLBaseSignatureHandler);
                        verifier.a((XAdESVerifier)(object)sigHandler.XAdESProcessor);
                    } else if (handler is SBOfficeSecurity.TElOfficeBinaryXMLSignatureHandler)
                    {
                        SBOfficeSecurity.TElOfficeBinaryXMLSignatureHandler sigHandler = (SBOfficeSecurity.TElOfficeBinaryXMLSignatureHandler)(handler as SBOfficeSecurity.TElOfficeBinaryXMLSignatureHandler);
                        verifier.a((XAdESVerifier)(object)sigHandler.XAdESProcessor);
                    } else if (handler is SBOfficeSecurity.TElOpenOfficeSignatureHandler)
                    {
                        SBOfficeSecurity.TElOpenOfficeSignatureHandler sigHandler = (SBOfficeSecurity.TElOpenOfficeSignatureHandler)(handler as SBOfficeSecurity.TElOpenOfficeSignatureHandler);
                        verifier.a((XAdESVerifier)(object)sigHandler.XAdESProcessor);
                    } else
                    {
                        sbx200hu.t("Unsupported signature type");
                    }
                    // au() must be true, otherwise the signature is reported as not being XAdES.
                    if (!verifier.au())
                    {
                        sbx200hu.b(1048579, "The signature is not a XAdES signature");
                    }
                    // The second argument is bn(), which is the same value as the public i()
                    // getter, xadesHelper.v().
                    verifier.a(A_0, bn());
                    // When ag() is true, the change is written into the signature through the same
                    // handler kind matched above.
                    if (verifier.ag())
                    {
                        // Need to update the signature
                        if (handler is SBOfficeSecurity.TElOfficeOpenXMLBaseSignatureHandler)
                        {
                            SBOfficeSecurity.TElOfficeOpenXMLBaseSignatureHandler sigHandler = (SBOfficeSecurity.TElOfficeOpenXMLBaseSignatureHandler)(handler as SBOfficeSecurity.TElOfficeOpenXMLBaseSignatureHandler);
                            sigHandler.UpdateSignature();
                        } else if (handler is SBOfficeSecurity.TElOfficeBinaryXMLSignatureHandler)
                        {
                            SBOfficeSecurity.TElOfficeBinaryXMLSignatureHandler sigHandler = (SBOfficeSecurity.TElOfficeBinaryXMLSignatureHandler)(handler as SBOfficeSecurity.TElOfficeBinaryXMLSignatureHandler);
                            sigHandler.UpdateSignature();
                        } else if (handler is SBOfficeSecurity.TElOpenOfficeSignatureHandler)
                        {
                            SBOfficeSecurity.TElOpenOfficeSignatureHandler sigHandler = (SBOfficeSecurity.TElOpenOfficeSignatureHandler)(handler as SBOfficeSecurity.TElOpenOfficeSignatureHandler);
                            sigHandler.UpdateSignature();
                        }
                        writeFile = true;
                    }
                } finally
                {
                    object obj = verifier;
                    sbx200hu.a(ref obj);
                    verifier = (sbx200ie)obj;
                }
            } finally
            {
                // i(bool) runs whether processing succeeds or throws. It receives true only after
                // UpdateSignature has been called.
                i(writeFile);
            }
        }
        /// <summary>
        /// Same steps and checks as h, except that it calls verifier.b in place of verifier.a.
        /// </summary>
        [sbx200hr("Upgrade")]
        public void i(int A_0)
        {
            if (sbx200hu.u(awr) && (awt == null) && ((aws != null ? aws.Length : 0) == 0))
            {
                sbx200hu.b(1048578, "Neither input filename nor an input stream have been provided");
            }
            if ((!sbx200hu.u(awr)) && (awt != null))
            {
                sbx200hu.b(1048578, "Either input filename or input stream should be specified, but not both");
            }
            if ((!sbx200hu.u(awr)) && (!File.Exists(awr)))
            {
                sbx200hu.b(24117249, "The input file does not exist");
            }
            if ((!sbx200hu.u(axj)) && (axk != null))
            {
                sbx200hu.b(1048578, "Either output filename or output stream should be specified, but not both");
            }

            bool writeFile = false;
            bp();
            try
            {
                if ((signatureIndex < 0) || (signatureIndex >= awp.SignatureHandlerCount))
                    sbx200hu.t("Failed to load signature data");

                sbx200ie verifier = new sbx200ie();
                try
                {
                    xadesHelper.a(verifier);
                    SBOffice.TElOfficeCustomSignatureHandler handler = awp[signatureIndex];
                    if (handler is SBOfficeSecurity.TElOfficeOpenXMLBaseSignatureHandler)
                    {
                        SBOfficeSecurity.TElOfficeOpenXMLBaseSignatureHandler sigHandler = (SBOfficeSecurity.TElOfficeOpenXMLBaseSignatureHandler)(handler as SBOfficeSecurity.TElOfficeOpenXMLBaseSignatureHandler);
                        verifier.a((XAdESVerifier)(object)sigHandler.XAdESProcessor);
                    } else if (handler is SBOfficeSecurity.TElOfficeBinaryXMLSignatureHandler)
                    {
                        SBOfficeSecurity.TElOfficeBinaryXMLSignatureHandler sigHandler = (SBOfficeSecurity.TElOfficeBinaryXMLSignatureHandler)(handler as SBOfficeSecurity.TElOfficeBinaryXMLSignatureHandler);
                        verifier.a((XAdESVerifier)(object)sigHandler.XAdESProcessor);
                    } else if (handler is SBOfficeSecurity.TElOpenOfficeSignatureHandler)
                    {
                        SBOfficeSecurity.TElOpenOfficeSignatureHandler sigHandler = (SBOfficeSecurity.TElOpenOfficeSignatureHandler)(handler as SBOfficeSecurity.TElOpenOfficeSignatureHandler);
                        verifier.a((XAdESVerifier)(object)sigHandler.XAdESProcessor);
                    } else
                    {
                        sbx200hu.t("Unsupported signature type");
                    }
                    if (!verifier.au())
                    {
                        sbx200hu.b(1048579, "The signature is not a XAdES signature");
                    }
                    // This call is the only step that differs from h.
                    verifier.b(A_0, bn());
                    if (verifier.ag())
                    {
                        
                        // Need to update the signature

                        if (handler is SBOfficeSecurity.TElOfficeOpenXMLBaseSignatureHandler)
                        {
                            SBOfficeSecurity.TElOfficeOpenXMLBaseSignatureHandler sigHandler = (SBOfficeSecurity.TElOfficeOpenXMLBaseSignatureHandler)(handler as SBOfficeSecurity.TElOfficeOpenXMLBaseSignatureHandler);
                            sigHandler.UpdateSignature();
                        }
                        else if (handler is SBOfficeSecurity.TElOfficeBinaryXMLSignatureHandler)
                        {
                            SBOfficeSecurity.TElOfficeBinaryXMLSignatureHandler sigHandler = (SBOfficeSecurity.TElOfficeBinaryXMLSignatureHandler)(handler as SBOfficeSecurity.TElOfficeBinaryXMLSignatureHandler);
                            sigHandler.UpdateSignature();
                        }
                        else if (handler is SBOfficeSecurity.TElOpenOfficeSignatureHandler)
                        {
                            SBOfficeSecurity.TElOpenOfficeSignatureHandler sigHandler = (SBOfficeSecurity.TElOpenOfficeSignatureHandler)(handler as SBOfficeSecurity.TElOpenOfficeSignatureHandler);
                            sigHandler.UpdateSignature();
                        }
                        writeFile = true;
                    }
                } finally
                {
                    object obj = verifier;
                    sbx200hu.a(ref obj);
                    verifier = (sbx200ie)obj;
                }
            } finally
            {
                // As in h, i(bool) receives true only when the signature was updated.
                i(writeFile);
            }
        }
        /// <summary>
        /// Returns the value of i(), which is xadesHelper.v(). h and i pass it as the second
        /// argument to the verifier.
        /// </summary>
        [SpecialName]
        public string bn()
        {
            return i();
        }
    }
}
