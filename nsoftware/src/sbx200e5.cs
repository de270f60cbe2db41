/*
 * Signs a SOAP message and writes the signed result out. The main routine a(bool, bool) checks the
 * input and output settings, then b2 loads the message from a file, a stream or a byte buffer into
 * bpk and parses it into bpl. It then attaches a WS-Security or plain SOAP signature handler
 * chosen by bpw, adds the configured references or the envelope Body, and signs locally, through
 * an external callback, or by starting an asynchronous exchange. b3 then saves the document. The
 * handler's prepare event hooks text, element, reference and remote-sign callbacks onto the XML
 * signer, and these forward to the owner in bpj when one is set. The asynchronous pair returns the
 * serialized state from the begin call and completes the last signature handler of a reloaded
 * message in the end call.
 */
using System;

[sbx200hn("SOAPQuickSigner", 921, "")]
public class sbx200e5 : sbx200hz
{
    /// <summary>
    /// Owner that receives the forwarded formatting, reference and external-sign events. ad sets it
    /// only when the owner is an sbx200e4, so it can stay null and every forwarding path checks it
    /// first.
    /// </summary>
    protected sbx200e4 bpj;
    /// <summary>
    /// XML document that b2 fills and b3 saves; bpl is parsed from it, so both describe the same
    /// message.
    /// </summary>
    protected SBXMLCore.TElXMLDOMDocument bpk;
    protected SBXMLSOAP.TElXMLSOAPMessage bpl;
    /// <summary>
    /// Handler used by the current signing run. It is null outside a(bool, bool), which makes the
    /// reference-resolving callback return at once.
    /// </summary>
    protected SBXMLSOAP.TElXMLSOAPBaseSignatureHandler bpm;
    /// <summary>
    /// Input and output file names; an empty name means the matching stream or buffer is used
    /// instead.
    /// </summary>
    protected string bpn;
    protected string bpo;
    /// <summary>
    /// Caller-supplied input and output streams. b2 and b3 never release these, only streams they
    /// create themselves.
    /// </summary>
    protected System.IO.Stream bpp;
    protected System.IO.Stream bpq;
    /// <summary>
    /// Input bytes used when no input file name and no input stream are set.
    /// </summary>
    protected byte[] bpr;
    /// <summary>
    /// Output bytes, filled by b3 only when no output file name and no output stream are set.
    /// </summary>
    protected byte[] bps;
    /// <summary>
    /// String passed unchanged to every load and save call on bpk.
    /// </summary>
    protected string bpt;
    /// <summary>
    /// bpu is the owned namespace collection, and bpv is what the getter exposes: either bpu itself
    /// or null after it has been cleared.
    /// </summary>
    protected sbx200e7 bpu;
    protected sbx200e7 bpv;
    /// <summary>
    /// Signature type: 1 selects the WS-Security handler, 2 the plain SOAP handler, and 0 makes
    /// signing fail with "No signature type is specified".
    /// </summary>
    protected int bpw;
    protected SBXMLSOAPSecurity.TSBXMLWSSEmbedCertificate bpx;
    /// <summary>
    /// Holder of the signing certificate. The setter clones the certificate into a new holder
    /// rather than keeping the caller's object.
    /// </summary>
    protected sbx200v bpy;
    /// <summary>
    /// Same owned/exposed pair pattern as bpu/bpv: bpz is owned, and bqa is bpz or null.
    /// </summary>
    protected sbx200t bpz;
    protected sbx200t bqa;
    /// <summary>
    /// Temporary certificate storage that exists only while a(bool, bool) runs; its finally block
    /// releases it.
    /// </summary>
    protected SBCustomCertStorage.TElCustomCertStorage bqb;
    /// <summary>
    /// Owned list of configured references (bqc) and its exposed alias (bqd), following the same
    /// pattern as bpu/bpv.
    /// </summary>
    protected sbx200e6 bqc;
    protected sbx200e6 bqd;
    /// <summary>
    /// Canonicalization method handed to the XML signer; the values 3 and 4 also make the signer
    /// receive the inclusive namespace prefix list in bqf.
    /// </summary>
    protected short bqe;
    protected string bqf;
    protected string bqg;
    protected bool bqh;
    /// <summary>
    /// Index of the security header for the WS-Security handler; it is used only when it lies
    /// within the message's header count, so the default -1 selects none.
    /// </summary>
    protected int bqi;
    protected bool bqj;
    protected bool bqk;
    /// <summary>
    /// Key info details passed to the plain SOAP handler's Sign and InitiateAsyncSign together with
    /// bqj and bqk.
    /// </summary>
    protected short bql;
    protected string bqm;
    protected string bqn;
    protected string bqo;
    protected string bqp;
    protected string bqq;
    protected string bqr;
    protected string bqs;
    protected string bqt;
    /// <summary>
    /// Settings for asynchronous signing: the method selector, key ID and secret, hash and public
    /// key algorithms.
    /// </summary>
    protected sbx200aa bqu;
    /// <summary>
    /// True during an external signing run; the prepare callback reads it to decide whether to hook
    /// the remote-sign callback.
    /// </summary>
    protected bool bqv;
    /// <summary>
    /// Keeps the owner only when it has the type whose Fire methods the callbacks use; any other
    /// owner leaves bpj unchanged.
    /// </summary>
    protected virtual void ad(object owner)
    {
        if (owner is sbx200e4)
        {
            bpj = (sbx200e4)(owner);
        }
    }
    /// <summary>
    /// Creates a reference that carries the current hash algorithm name. The value passed to b
    /// depends on the signature type (1 for type 2, 3 for type 1); for any other type it is not
    /// set.
    /// </summary>
    protected sbx200hi b0()
    {
        sbx200hi reference = new sbx200hi();
        reference.n(bqg);
        if (bpw == 2)
        {
            reference.b(1);
        }
        else if (bpw == 1)
        {
            reference.b(3);
        }
        return reference;
    }
    /// <summary>
    /// Builds the signature handler for the current type and gives it the key name in bqm. Only
    /// type 1 yields a WS-Security handler; every other value, including 2, falls through to the
    /// plain SOAP handler.
    /// </summary>
    protected SBXMLSOAP.TElXMLSOAPBaseSignatureHandler b1()
    {
        SBXMLSOAP.TElXMLSOAPBaseSignatureHandler handler;
        if (bpw == 1)
        {
            SBXMLSOAPSecurity.TElXMLWSSSignatureHandler wssHandler = new SBXMLSOAPSecurity.TElXMLWSSSignatureHandler((SBBaseClasses.TSBComponentBase)null);
            handler = wssHandler;
            // Bounds check so that an index of -1 or one past the last header keeps the handler's
            // own security header. For example, with 2 headers, an index of 1 is used and an index
            // of 2 is ignored.
            if ((bqi >= 0 ? bqi < bpl.SecurityHeaderCount : false))
            {
                wssHandler.SecurityHeader = bpl.get_SecurityHeaders(bqi);
            }
        }
        else
        {
            SBXMLSOAPSecurity.TElXMLSOAPSignatureHandler soapHandler = new SBXMLSOAPSecurity.TElXMLSOAPSignatureHandler((SBBaseClasses.TSBComponentBase)null);
            handler = soapHandler;
        }
        handler.KeyName = bqm;
        return handler;
    }
    /// <summary>
    /// Returns no XAdES signer here; a subclass can override it to supply one, and both a(bool,
    /// bool) and a1 assign its result to the handler.
    /// </summary>
    protected virtual SBXMLAdESIntf.TElXAdESSigner ae()
    {
        SBXMLAdESIntf.TElXAdESSigner signer = null;
        return signer;
    }
    /// <summary>
    /// Hook that runs in the finally block of a(bool, bool) after signing, whether or not signing
    /// succeeded.
    /// </summary>
    protected virtual void af()
    {
    }
    /// <summary>
    /// Loads the message. A non-empty file name takes priority; otherwise the caller's stream is
    /// used, or a stream built from bpr when none is set. Events fire after the XML is loaded and
    /// again after the SOAP message is parsed, and any failure is passed to sbx200h1.a with "Failed
    /// to load the message".
    /// </summary>
    protected void b2()
    {
        sbx200e5 self = this;
        try
        {
            if (!sbx200hu.u(bpn))
            {
                bpk.LoadFromFile(bpn, bpt, true);
                self.a(0, "SOAPSigner.AfterLoadDocument.XMLDocument", (object)(bpk));
                bpl.LoadFromXML(bpk);
            }
            else
            {
                System.IO.Stream stream;
                if (bpp == null)
                {
                    stream = sbx200h1.b(bpr);
                }
                else 
                {
                    stream = bpp;
                }
                try
                {
                    bpk.LoadFromStream(stream, bpt, true);
                    self.a(0, "SOAPSigner.AfterLoadDocument.XMLDocument", (object)(bpk));
                    bpl.LoadFromXML(bpk);
                }
                finally
                {
                    // Releases only the stream built from bpr, so the caller's input stream stays
                    // open for the caller.
                    if (stream != null && !ReferenceEquals(stream, (bpp)))
                    {
                        object obj = stream;
                        sbx200hu.a(ref obj);
                        stream = (System.IO.Stream)(obj);
                    }
                }
            }
            self.a(0, "SOAPSigner.AfterLoadMessage.SOAPMessage", (object)(bpl));
        }
        catch (System.Exception ex)
        {
            sbx200h1.a(ex, "Failed to load the message");
        }
    }
    /// <summary>
    /// Saves the message. It fires the before-save events for the message and the document first,
    /// so listeners can still change them, then writes to the output file, the caller's stream, or
    /// a memory stream whose contents become bps.
    /// </summary>
    protected void b3()
    {
        sbx200e5 self = this;
        try
        {
            self.a(0, "SOAPSigner.BeforeSaveMessage.SOAPMessage", (object)(self.bpl));
            self.a(0, "SOAPSigner.BeforeSaveDocument.XMLDocument", (object)(self.bpk));
            if (!sbx200hu.u(self.bpo))
            {
                self.bpk.SaveToFile(self.bpo, 0, self.bpt);
            }
            else
            {
                System.IO.Stream stream;
                if (self.bpq == null)
                {
                    stream = new System.IO.MemoryStream();
                }
                else 
                {
                    stream = self.bpq;
                }
                try
                {
                    self.bpk.SaveToStream(stream, (short)0, self.bpt);
                    // bps is refreshed only for the memory-stream case; writing to a file or to
                    // the caller's stream leaves bps as a(bool, bool) set it.
                    if (self.bpq == null)
                    {
                        self.bps = sbx200h1.b(stream);
                    }
                }
                finally
                {
                    // Releases the memory stream created above; a caller-supplied output stream is
                    // left open.
                    if (!ReferenceEquals(stream, (self.bpq)))
                    {
                        object obj = stream;
                        sbx200hu.a(ref obj);
                        stream = (System.IO.Stream)(obj);
                    }
                }
            }
        }
        catch (System.Exception ex)
        {
            sbx200h1.a(ex, "Failed to save the message");
        }
    }
    /// <summary>
    /// Runs one signing operation. external routes the signature value through the owner's
    /// ExternalSign event, and asyncSign starts an asynchronous exchange and returns its state;
    /// with both false it signs locally with the stored certificate. The steps are: validate
    /// settings, load, build the handler, add references, gather certificates, sign, release
    /// temporaries, and finally save.
    /// </summary>
    protected SBDC.TElDCAsyncState a(bool external, bool asyncSign)
    {
        sbx200e5 self = this;
        SBXMLSOAP.TElXMLSOAPBaseSignatureHandler handler;
        SBDCSec.TElDCParameters parameters;
        SBDCSec.TElDCClientPSKRequestSignatureHandler pskHandler;
        SBDC.TSBDCAsyncSignMethod signMethod;
        string utilityNamespace;
        SBDC.TSBDCAsyncSignMethod defaultMethod;
        defaultMethod = default(SBDC.TSBDCAsyncSignMethod);
        signMethod = defaultMethod;
        SBDC.TElDCAsyncState state = null;
        bpm = null;
        bqv = external;
        // The input must come from exactly one source: a file name, a stream, or a non-empty bpr.
        // A null bpr counts as length 0.
        if ((((sbx200hu.u(bpn) && bpp == null) && (bpr != null ? bpr.Length : 0) == 0) ? true : false))
        {
            sbx200hu.b(1048578, "Neither input filename nor an input stream have been provided");
        }
        if (((!sbx200hu.u(bpn) && bpp != null) ? true : false))
        {
            sbx200hu.b(1048578, "Either input filename or input stream should be specified, but not both");
        }
        if (((!sbx200hu.u(bpn) && !System.IO.File.Exists(bpn)) ? true : false))
        {
            sbx200hu.b(33554433, "The input file does not exist");
        }
        if (((!sbx200hu.u(bpo) && bpq != null) ? true : false))
        {
            sbx200hu.b(1048578, "Either output filename or output stream should be specified, but not both");
        }
        if (this.bpw == 0)
        {
            sbx200hu.b(1048578, "No signature type is specified");
        }
        // A certificate with a private key is required only for local synchronous signing;
        // external and asynchronous runs do without one.
        if (((!bqv && !asyncSign) ? true : false))
        {
            if ((this.bpy == null ? true : bpy.bj() == null))
            {
                sbx200hu.b(1048578, "No signing certificate is provided");
            }
            if (!bpy.bj().PrivateKeyExists)
            {
                sbx200hu.b(1048581, "The certificate does not have an associated private key");
            }
        }
        // The output buffer is replaced at the start of each run, and b3 assigns it again only
        // when output goes to memory.
        this.bps = sbx200hu.g();
        self.b2();
        handler = self.b1();
        this.bpm = handler;
        bqb = new SBCustomCertStorage.TElMemoryCertStorage((SBBaseClasses.Component)null);
        try
        {
            bpl.AddSignature(handler, true);
            // Hooks the handler events before references are added and signing starts, so the
            // prepare callback can configure the XML signer.
            handler.OnPrepareSignature += this.a;
            handler.OnBeforeSign += this.b;
            handler.OnAfterSign += this.c;
            // Configured references are resolved through the namespace collection. The temporary
            // "soap_cur_ver" mapping to the envelope's namespace URI lets XPath expressions such
            // as the one in AddBodyReference match either SOAP version.
            if (bqc.get_Count() > 0)
            {
                if (this.bpw == 1)
                {
                    utilityNamespace = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd";
                }
                else 
                {
                    utilityNamespace = "http://schemas.xmlsoap.org/soap/security/2000-12";
                }
                bpu.e(new sbx200hj("soap_cur_ver", bpl.Envelope.NamespaceURI));
                try
                {
                    sbx200h6.a(this.bqc, handler.References, bpk, sbx200hu.g(), bpu, "", utilityNamespace, "");
                }
                finally
                {
                    // Removes the mapping appended above so the collection the caller sees is
                    // unchanged, even if adding references throws.
                    bpu.RemoveAt(bpu.get_Count() - 1);
                }
            }
            else 
            {
                // With no configured references, the whole envelope Body is signed.
                handler.AddReference(bpl.Envelope.Body, true);
            }
            if (bpy != null && bpy.bj() != null)
            {
                bqb.Add(bpy.bj(), true);
            }
            sbx200h3.a(bpz, bqb, false);
            handler.OwnXAdESProcessor = true;
            handler.XAdESProcessor = ae();
            self.a(0, "SOAPSigner.BeforeSign.SignatureHandler", (object)(handler));
            try
            {
                if (asyncSign)
                {
                    // Maps the asynchronous method setting to a signing method: 1 gives PKCS#7 and
                    // 0 gives PKCS#1; any other value raises "Unsupported async sign method".
                    if (bqu.r() == 1)
                    {
                        signMethod = SBDC.TSBDCAsyncSignMethod.asmPKCS7;
                    }
                    else if (bqu.r() == 0)
                    {
                        signMethod = SBDC.TSBDCAsyncSignMethod.asmPKCS1;
                    }
                    else 
                    {
                        sbx200hu.b(1048578, "Unsupported async sign method");
                    }
                    pskHandler = new SBDCSec.TElDCClientPSKRequestSignatureHandler();
                    try
                    {
                        parameters = new SBDCSec.TElDCParameters();
                        try
                        {
                            // The extra parameter is sent only when a value is set; a null or
                            // empty setting adds nothing.
                            if ((bqu.px != null ? bqu.px.Length : 0) > 0)
                            {
                                parameters.Parameters.Add(SBStrUtils.__Global.StrToUTF8("neocps"), SBStrUtils.__Global.StrToUTF8(bqu.px), 0);
                            }
                            pskHandler.KeyID = bqu.p();
                            pskHandler.KeySecret = bqu.q();
                            parameters.AsyncSignMethod = signMethod;
                            parameters.RequestedCertificates = SBDC.TSBDCRequestedCertificatesOption.rcoChain;
                            parameters.SecurityParameters.SignatureHandler = pskHandler;
                            parameters.SecurityParameters.UseAuthenticatedRequests = true;
                            parameters.SecurityParameters.HashAlgorithm = bqu.pt;
                            parameters.PublicKeyAlgorithm = bqu.pu;
                            // The WS-Security handler takes a single certificate as an X.509 v3
                            // token, but the whole storage as a PKCS#7 token when it holds zero or
                            // several certificates.
                            if (this.bpw == 1)
                            {
                                if (bqb.Count == 1)
                                {
                                    state = ((SBXMLSOAPSecurity.TElXMLWSSSignatureHandler) handler).InitiateAsyncSign(parameters, this.bqb[0], this.bpx, SBXMLWSSCore.TSBXMLWSSETokenType.X509v3, SBXMLDefs.__Global.EmptyXMLString, SBStrUtils.__Global.StrToUTF8(bqu.s()));
                                }
                                else 
                                {
                                    state = ((SBXMLSOAPSecurity.TElXMLWSSSignatureHandler) handler).InitiateAsyncSign(parameters, this.bqb, this.bpx, SBXMLWSSCore.TSBXMLWSSETokenType.PKCS7, SBXMLDefs.__Global.EmptyXMLString, SBStrUtils.__Global.StrToUTF8(bqu.s()));
                                }
                            }
                            else 
                            {
                                state = ((SBXMLSOAPSecurity.TElXMLSOAPSignatureHandler) handler).InitiateAsyncSign(parameters, this.bqb, this.bqj, this.bqk, this.bql, SBStrUtils.__Global.StrToUTF8(bqu.s()));
                            }
                        }
                        finally
                        {
                            object obj = parameters;
                            sbx200hu.a(ref obj);
                            parameters = (SBDCSec.TElDCParameters)(obj);
                        }
                    }
                    finally
                    {
                        object obj = pskHandler;
                        sbx200hu.a(ref obj);
                        pskHandler = (SBDCSec.TElDCClientPSKRequestSignatureHandler)(obj);
                    }
                }
                else 
                {
                    // Local or external signing uses the same split as the asynchronous path: one
                    // certificate for WS-Security type 1 when the storage holds exactly one,
                    // otherwise the storage itself.
                    if (this.bpw == 1)
                    {
                        if (this.bqb.Count == 1)
                        {
                            ((SBXMLSOAPSecurity.TElXMLWSSSignatureHandler) handler).Sign(this.bqb[0], this.bpx);
                        }
                        else 
                        {
                            ((SBXMLSOAPSecurity.TElXMLWSSSignatureHandler) handler).Sign(this.bqb, this.bpx);
                        }
                    }
                    else 
                    {
                        ((SBXMLSOAPSecurity.TElXMLSOAPSignatureHandler) handler).Sign(this.bqb, this.bqj, this.bqk, this.bql);
                    }
                }
            }
            catch (System.Exception ex)
            {
                sbx200h1.a(ex, "Failed to sign the message");
            }
        }
        finally
        {
            // The temporary storage is released and the af hook runs whether signing succeeded or
            // failed.
            object obj = bqb;
            sbx200hu.a(ref obj);
            this.bqb = (SBCustomCertStorage.TElCustomCertStorage)(obj);
            af();
        }
        // The message is saved only when control gets past the finally block, and for asynchronous
        // runs this includes the unsigned-state document.
        self.b3();
        return state;
    }
    /// <summary>
    /// Remote-sign callback for external runs. It replaces the signed hash with whatever c(byte[])
    /// obtains from the owner.
    /// </summary>
    protected void a(object sender, byte[] hash, ref byte[] signedHash)
    {
        sbx200e5 self = this;
        signedHash = self.c(hash);
    }
    /// <summary>
    /// Lets the owner rewrite the text the signer emits. The string is wrapped in a holder that the
    /// event can change and is then read back into text.
    /// </summary>
    protected void a(object sender, ref string text, short textType, int level, string path)
    {
        if (this.bpj != null)
        {
            string[] textHolder = sbx200hu.o(text);
            bpj.FireFormatText(textHolder, textType, level, path);
            text = sbx200hu.a(textHolder);
        }
    }
    /// <summary>
    /// Lets the owner choose the whitespace around an element's tags. It also reports whether the
    /// element has any child of DOM node type 1 (an element), and the scan stops at the first one
    /// found.
    /// </summary>
    protected void a(object sender, SBXMLCore.TElXMLDOMElement element, int level, string path, ref string startTagWhitespace, ref string endTagWhitespace)
    {
        if (this.bpj != null)
        {
            string[] startHolder;
            string[] endHolder;
            SBXMLCore.TElXMLDOMNode node;
            bool hasChildElements = false;
            if (element.FirstChild != null)
            {
                for (node = element.FirstChild; node != null; node = node.NextSibling)
                {
                    if (node.NodeType == 1)
                    {
                        hasChildElements = true;
                        break;
                    }
                }
            }
            startHolder = sbx200hu.o(startTagWhitespace);
            endHolder = sbx200hu.o(endTagWhitespace);
            bpj.FireFormatElement(startHolder, endHolder, level, path, hasChildElements);
            startTagWhitespace = sbx200hu.a(startHolder);
            endTagWhitespace = sbx200hu.a(endHolder);
        }
    }
    /// <summary>
    /// Resolves a reference by its position. It finds the reference's index in the current
    /// handler's list by identity, and when that index also exists in the configured list it tells
    /// the owner and then applies that entry's target element or raw data to the reference.
    /// </summary>
    protected void a(object sender, string uri, SBXMLSec.TElXMLReference xmlReference)
    {
        if (bpm == null)
        {
            return;
        }
        sbx200hi reference;
        SBXMLCore.TElXMLDOMElement element;
        int i;
        int index = -1;
        int last = bpm.References.Count - 1;
        i = 0;
        if (i <= last)
        {
            // The upper bound becomes exclusive for the do-while loop. For example, with 3
            // references last goes from 2 to 3 and i visits 0, 1 and 2; with none, the loop is
            // skipped and index stays -1.
            last = last + 1;
            do
            {
                if (ReferenceEquals(bpm.References[i], (xmlReference)))
                {
                    index = i;
                    break;
                }
                i = i + 1;
            } while(!(i == last));
        }
        // Leaves references that were not found, or that lie beyond the configured list, such as
        // the Body reference added when that list is empty, to the signer's default handling.
        if ((index < 0 ? true : index >= bqc.get_Count()))
        {
            return;
        }
        if (this.bpj != null)
        {
            bpj.FireResolveReference(uri, index);
        }
        // Checked again after the owner event has run, before bqc.b(index) is read.
        if (index >= bqc.get_Count())
        {
            return;
        }
        reference = bqc.b(index);
        if (!sbx200hu.u(reference.ao()))
        {
            element = sbx200h6.c(bpk, reference.ao(), bpu);
            if (element != null)
            {
                xmlReference.URINode = element;
                // A configured custom ID is applied only when the element has no ID yet, so
                // existing IDs already used by the document are preserved.
                if ((!sbx200hu.u(reference.ap()) && sbx200hu.u(SBXMLUtils.__Global.GetElementId(element))))
                {
                    SBXMLUtils.__Global.SetElementId(element, reference.ap());
                }
            }
        }
        else 
        {
            // Data references are used only when the element path is empty and the data is
            // non-empty; a copy is given so the stored data is not shared with the signer.
            if ((reference.ag() != null ? reference.ag().Length : 0) > 0)
            {
                xmlReference.URIData = SBUtils.__Global.CloneArray(reference.ag());
            }
        }
    }
    /// <summary>
    /// Prepare callback that configures the XML signer before it signs. The signature method is
    /// derived from the certificates in bqb, the hash name and bqh, which is why bqb must already
    /// be filled at this point.
    /// </summary>
    protected void a(object sender, SBXMLSig.TElXMLSigner signer)
    {
        signer.SignatureMethod = sbx200h6.a(bqb, sbx200h2.d(bqg), bqh, false);
        signer.CanonicalizationMethod = bqe;
        if (((this.bqe == 3 || this.bqe == 4) ? true : false))
        {
            signer.InclusiveNamespacesPrefixList = bqf;
        }
        signer.OnFormatText += this.a;
        signer.OnFormatElement += this.a;
        signer.OnResolveReference += this.a;
        // The remote-sign callback is added only for external runs, so local signing uses the
        // private key directly.
        if (bqv)
        {
            signer.OnRemoteSign += this.a;
        }
    }
    /// <summary>
    /// Applies the configured signature prefix and element IDs just before signing. Each ID is set
    /// only when it is non-empty, so an empty setting leaves the signer's own default.
    /// </summary>
    protected void b(object sender, SBXMLSig.TElXMLSigner signer)
    {
        signer.Signature.SignaturePrefix = bqs;
        if (!sbx200hu.u(this.bqn))
        {
            signer.Signature.ID = bqn;
            // The XAdES qualifying properties are pointed at the signature by fragment. For
            // example, the ID "sig1" becomes the target "#sig1".
            if ((signer.XAdESProcessor != null && signer.XAdESProcessor.QualifyingProperties != null))
            {
                signer.XAdESProcessor.QualifyingProperties.Target = "#" + this.bqn;
            }
        }
        if (!sbx200hu.u(this.bqo))
        {
            signer.Signature.SignedInfo.ID = bqo;
        }
        if (!sbx200hu.u(this.bqp))
        {
            signer.Signature.SignatureValue.ID = bqp;
        }
        if (!sbx200hu.u(this.bqq))
        {
            signer.Signature.KeyInfo.ID = bqq;
        }
        if (!sbx200hu.u(this.bqr))
        {
            signer.Signature.SignedInfo.SigPropRef.ID = bqr;
        }
    }
    protected void c(object sender, SBXMLSig.TElXMLSigner signer)
    {
    }
    /// <summary>
    /// Asks the owner to sign the given bytes. The reply is read back from a one-element holder,
    /// and when there is no owner, or converting the reply throws, the value from sbx200hu.g() is
    /// returned instead.
    /// </summary>
    protected byte[] c(byte[] data)
    {
        string[] signedDataHolder;
        byte[] result;
        if (bpj != null)
        {
            signedDataHolder = sbx200hu.o("");
            sbx200e4 owner = bpj;
            string operationId = "";
            string hashAlgorithm = "";
            string pars = "";
            byte[] buffer = data;
            int offset = 0;
            byte[] source = data;
            int length;
            // A null input is passed on with length 0 rather than failing on .Length.
            if (data != null)
            {
                length = ((System.Array)source).Length;
            }
            else 
            {
                length = 0;
            }
            owner.FireExternalSign(operationId, hashAlgorithm, pars, sbx200hu.a(buffer, offset, length), signedDataHolder);
            try
            {
                result = sbx200hu.e(sbx200hu.a(signedDataHolder));
            }
            catch (System.Exception)
            {
                result = sbx200hu.g();
            }
        }
        else
        {
            result = sbx200hu.g();
        }
        return result;
    }
    public string b4()
    {
        string result = bpn;
        return result;
    }
    public void af(string value)
    {
        this.bpn = value;
    }
    public string b5()
    {
        string result = bpo;
        return result;
    }
    public void ag(string value)
    {
        this.bpo = value;
    }
    public System.IO.Stream b6()
    {
        System.IO.Stream result = bpp;
        return result;
    }
    public void a(System.IO.Stream value)
    {
        this.bpp = value;
    }
    public System.IO.Stream b7()
    {
        System.IO.Stream result = bpq;
        return result;
    }
    public void b(System.IO.Stream value)
    {
        this.bpq = value;
    }
    public byte[] b8()
    {
        byte[] result = bpr;
        return result;
    }
    /// <summary>
    /// Stores the result of sbx200hu.a(value) rather than the caller's reference itself.
    /// </summary>
    public void d(byte[] value)
    {
        this.bpr = sbx200hu.a(value);
    }
    public byte[] b9()
    {
        byte[] result = bps;
        return result;
    }
    public string ca()
    {
        string result = bpt;
        return result;
    }
    public void ah(string value)
    {
        this.bpt = value;
    }
    public sbx200e7 cb()
    {
        sbx200e7 result = bpv;
        return result;
    }
    /// <summary>
    /// Copies the given collection into the owned bpu instead of keeping the caller's object.
    /// Passing null clears bpu and makes the getter return null, and passing the current value back
    /// does nothing.
    /// </summary>
    public void a(sbx200e7 value)
    {
        if (!ReferenceEquals(value, (bpv)))
        {
            if (value != null)
            {
                bpu.a(value);
                bpv = bpu;
            }
            else 
            {
                bpu.Clear();
                bpv = null;
            }
        }
    }
    public int cc()
    {
        int result = bpw;
        return result;
    }
    /// <summary>
    /// Sets the signature type and resets canonicalization to match: 3 for type 1 and 1 for type 2.
    /// Any other value sets type 0, which a(bool, bool) rejects. Setting the current type returns
    /// early, so a canonicalization method chosen earlier survives re-setting the same type.
    /// </summary>
    public void j([sbx200ht("SOAPSignatureType")] int value)
    {
        if ((bpw == value))
        {
            return;
        }
        if ((value == 1))
        {
            bqe = 3;
            bpw = value;
        }
        else if ((value == 2))
        {
            bqe = 1;
            bpw = value;
        }
        else 
        {
            bpw = 0;
        }
    }
    /// <summary>
    /// Maps the embed mode to an integer from 0 to 4; an unknown mode reports 1, the value the
    /// setter below also uses as its fallback.
    /// </summary>
    public int cd()
    {
        int result;
        switch (bpx)
        {
            case SBXMLSOAPSecurity.TSBXMLWSSEmbedCertificate.InSignature:
                result = 0;
                break;
            case SBXMLSOAPSecurity.TSBXMLWSSEmbedCertificate.InBinarySecurityToken:
                result = 1;
                break;
            case SBXMLSOAPSecurity.TSBXMLWSSEmbedCertificate.InSignedBinarySecurityToken:
                result = 2;
                break;
            case SBXMLSOAPSecurity.TSBXMLWSSEmbedCertificate.InBinarySecurityTokenAndSignature:
                result = 3;
                break;
            case SBXMLSOAPSecurity.TSBXMLWSSEmbedCertificate.None:
                result = 4;
                break;
            default:
                result = 1;
                break;
        }
        return result;
    }
    /// <summary>
    /// Any value outside 0 to 4 selects embedding in a binary security token, which is also the
    /// constructor's default.
    /// </summary>
    public void k([sbx200ht("WSSEmbedCertificateMethod")] int value)
    {
        switch (value)
        {
            case 0:
                bpx = SBXMLSOAPSecurity.TSBXMLWSSEmbedCertificate.InSignature;
                break;
            case 1:
                bpx = SBXMLSOAPSecurity.TSBXMLWSSEmbedCertificate.InBinarySecurityToken;
                break;
            case 2:
                bpx = SBXMLSOAPSecurity.TSBXMLWSSEmbedCertificate.InSignedBinarySecurityToken;
                break;
            case 3:
                bpx = SBXMLSOAPSecurity.TSBXMLWSSEmbedCertificate.InBinarySecurityTokenAndSignature;
                break;
            case 4:
                bpx = SBXMLSOAPSecurity.TSBXMLWSSEmbedCertificate.None;
                break;
            default:
                bpx = SBXMLSOAPSecurity.TSBXMLWSSEmbedCertificate.InBinarySecurityToken;
                break;
        }
    }
    public sbx200v ce()
    {
        sbx200v result = bpy;
        return result;
    }
    /// <summary>
    /// Replaces the certificate holder. The old holder is released first, then a new holder
    /// receives a clone of the given certificate, so later changes to the caller's object have no
    /// effect here; null leaves no certificate set.
    /// </summary>
    public void a(sbx200v value)
    {
        if ((object)value == (object)bpy) return;
        object obj = bpy;
        sbx200hu.a(ref obj);
        this.bpy = (sbx200v)(obj);
        if (value != null)
        {
            this.bpy = new sbx200v();
            value.bj().Clone((SBX509.TElX509Certificate)(this.bpy.bj()), true);
        }
    }
    public sbx200t cf()
    {
        sbx200t result = bqa;
        return result;
    }
    /// <summary>
    /// Copies into the owned bpz and keeps the exposed alias in step, as the namespace setter does.
    /// </summary>
    public void e(sbx200t value)
    {
        if (!ReferenceEquals(value, (bqa)))
        {
            if (value != null)
            {
                bpz.a(value);
                bqa = bpz;
            }
            else 
            {
                bpz.Clear();
                bqa = null;
            }
        }
    }
    public int cg()
    {
        int result = sbx200h6.f(bqe);
        return result;
    }
    /// <summary>
    /// The integer is converted by sbx200h6.e before it is stored, and cg converts it back with
    /// sbx200h6.f, so the stored value and the reported value can differ in form.
    /// </summary>
    public void l([sbx200ht("XMLCanonicalizationMethod")] int value)
    {
        this.bqe = sbx200h6.e(value);
    }
    public string ch()
    {
        string result = bqg;
        return result;
    }
    /// <summary>
    /// Accepts a hash name only when it maps to a digest method; if the lookup throws, bqg keeps
    /// its previous value and the error is raised with "Unsupported hash algorithm".
    /// </summary>
    public void ai(string value)
    {
        try
        {
            SBXMLSec.__Global.HashAlgorithmToDigestMethod(sbx200h2.d(value));
            bqg = value;
        }
        catch (System.Exception)
        {
            sbx200hu.b(1048580, "Unsupported hash algorithm");
        }
    }
    public bool ci()
    {
        bool result = bqh;
        return result;
    }
    public void h(bool value)
    {
        this.bqh = value;
    }
    public sbx200e6 cj()
    {
        sbx200e6 result = bqd;
        return result;
    }
    /// <summary>
    /// Same copy-into-owned pattern as the other collection setters; null clears the configured
    /// references.
    /// </summary>
    public void a(sbx200e6 value)
    {
        if (!ReferenceEquals(value, (bqd)))
        {
            if (value != null)
            {
                bqc.a(value);
                bqd = bqc;
            }
            else 
            {
                bqc.Clear();
                bqd = null;
            }
        }
    }
    public bool ck()
    {
        bool result = bqj;
        return result;
    }
    public void i(bool value)
    {
        this.bqj = value;
    }
    public bool cl()
    {
        bool result = bqk;
        return result;
    }
    public void j(bool value)
    {
        this.bqk = value;
    }
    public string cm()
    {
        string result = sbx200h6.b(bql);
        return result;
    }
    /// <summary>
    /// The current value is passed to sbx200h6.a along with the new text.
    /// </summary>
    public void aj(string value)
    {
        bql = sbx200h6.a(value, bql);
    }
    public string cn()
    {
        string result = bqm;
        return result;
    }
    public void ak(string value)
    {
        this.bqm = value;
    }
    public string co()
    {
        string result = bqn;
        return result;
    }
    public void al(string value)
    {
        this.bqn = value;
    }
    public string cp()
    {
        string result = bqo;
        return result;
    }
    public void am(string value)
    {
        this.bqo = value;
    }
    public string cq()
    {
        string result = bqp;
        return result;
    }
    public void an(string value)
    {
        this.bqp = value;
    }
    public string cr()
    {
        string result = bqq;
        return result;
    }
    public void ao(string value)
    {
        this.bqq = value;
    }
    public string cs()
    {
        string result = bqs;
        return result;
    }
    public void ap(string value)
    {
        this.bqs = value;
    }
    public string ct()
    {
        string result = bqf;
        return result;
    }
    public void aq(string value)
    {
        this.bqf = value;
    }
    public int cu()
    {
        int result = bqi;
        return result;
    }
    public void m(int value)
    {
        this.bqi = value;
    }
    public string cv()
    {
        string result = bqt;
        return result;
    }
    public void ar(string value)
    {
        this.bqt = value;
    }
    public sbx200aa cw()
    {
        sbx200aa result = bqu;
        return result;
    }
    /// <summary>
    /// Reads a named setting by matching the name against a fixed list, converting the matched
    /// getter's value to text with ai, bl or f depending on its type; any other name is handed to
    /// the base class.
    /// </summary>
    protected override string a7(string name)
    {
        sbx200e5 self = this;
        string result;
        if (SBStrUtils.__Global.StringEquals(name, "IncludeKey", true))
        {
            result = self.ai(self.cx());
        }
        else if (SBStrUtils.__Global.StringEquals(name, "IncludeKeyValue", true))
        {
            result = self.ai(self.cy());
        }
        else if (SBStrUtils.__Global.StringEquals(name, "KeyInfoDetails", true))
        {
            result = self.bl(self.cz());
        }
        else if (SBStrUtils.__Global.StringEquals(name, "KeyName", true))
        {
            result = self.bl(self.c0());
        }
        else if (SBStrUtils.__Global.StringEquals(name, "SignatureID", true))
        {
            result = self.bl(self.c1());
        }
        else if (SBStrUtils.__Global.StringEquals(name, "SignedInfoID", true))
        {
            result = self.bl(self.c2());
        }
        else if (SBStrUtils.__Global.StringEquals(name, "SignatureValueID", true))
        {
            result = self.bl(self.c3());
        }
        else if (SBStrUtils.__Global.StringEquals(name, "KeyInfoID", true))
        {
            result = self.bl(self.c4());
        }
        else if (SBStrUtils.__Global.StringEquals(name, "SignaturePrefix", true))
        {
            result = self.bl(self.c5());
        }
        else if (SBStrUtils.__Global.StringEquals(name, "InclusiveNamespacesPrefixList", true))
        {
            result = self.bl(self.c6());
        }
        else if (SBStrUtils.__Global.StringEquals(name, "SecurityHeaderIndex", true))
        {
            result = self.f(self.c7());
        }
        else if (SBStrUtils.__Global.StringEquals(name, "TempPath", true))
        {
            result = self.bl(self.c8());
        }
        else if (SBStrUtils.__Global.StringEquals(name, "UsePSS", true))
        {
            result = self.ai(self.dc());
        }
        else
        {
            result = base.a7(name);
        }
        return result;
    }
    /// <summary>
    /// Writes a named setting using the same names as a7. Boolean and integer settings pass their
    /// current value along with the text, except "UsePSS", which passes false; any other name is
    /// handed to the base class.
    /// </summary>
    protected override void a8(string name, string value)
    {
        sbx200e5 self = this;
        if (SBStrUtils.__Global.StringEquals(name, "IncludeKey", true))
        {
            self.k(self.b(value, self.cx()));
        }
        else if (SBStrUtils.__Global.StringEquals(name, "IncludeKeyValue", true))
        {
            self.l(self.b(value, self.cy()));
        }
        else if (SBStrUtils.__Global.StringEquals(name, "KeyInfoDetails", true))
        {
            self.@as(self.bm(value));
        }
        else if (SBStrUtils.__Global.StringEquals(name, "KeyName", true))
        {
            self.at(self.bm(value));
        }
        else if (SBStrUtils.__Global.StringEquals(name, "SignatureID", true))
        {
            self.au(self.bm(value));
        }
        else if (SBStrUtils.__Global.StringEquals(name, "SignedInfoID", true))
        {
            self.av(self.bm(value));
        }
        else if (SBStrUtils.__Global.StringEquals(name, "SignatureValueID", true))
        {
            self.aw(self.bm(value));
        }
        else if (SBStrUtils.__Global.StringEquals(name, "KeyInfoID", true))
        {
            self.ax(self.bm(value));
        }
        else if (SBStrUtils.__Global.StringEquals(name, "SignaturePrefix", true))
        {
            self.ay(self.bm(value));
        }
        else if (SBStrUtils.__Global.StringEquals(name, "InclusiveNamespacesPrefixList", true))
        {
            self.az(self.bm(value));
        }
        else if (SBStrUtils.__Global.StringEquals(name, "SecurityHeaderIndex", true))
        {
            self.n((int)(self.a(value, self.c7())));
        }
        else if (SBStrUtils.__Global.StringEquals(name, "TempPath", true))
        {
            self.a0(self.bm(value));
        }
        else if (SBStrUtils.__Global.StringEquals(name, "UsePSS", true))
        {
            self.m(self.b(value, false));
        }
        else
        {
            base.a8(name, value);
        }
    }
    /// <summary>
    /// Protected aliases from here to a0 let a7 and a8 reach each public accessor through a single
    /// call; each forwards to its public getter or setter.
    /// </summary>
    protected bool cx()
    {
        bool res;
        sbx200e5 self = this;
        res = self.ck();
        return res;
    }
    protected void k(bool value)
    {
        sbx200e5 self = this;
        self.i(value);
    }
    protected bool cy()
    {
        bool res;
        sbx200e5 self = this;
        res = self.cl();
        return res;
    }
    protected void l(bool value)
    {
        sbx200e5 self = this;
        self.j(value);
    }
    protected string cz()
    {
        string res;
        sbx200e5 self = this;
        res = self.cm();
        return res;
    }
    protected void @as(string value)
    {
        sbx200e5 self = this;
        self.aj(value);
    }
    protected string c0()
    {
        string res;
        sbx200e5 self = this;
        res = self.cn();
        return res;
    }
    protected void at(string value)
    {
        sbx200e5 self = this;
        self.ak(value);
    }
    protected string c1()
    {
        string res;
        sbx200e5 self = this;
        res = self.co();
        return res;
    }
    protected void au(string value)
    {
        sbx200e5 self = this;
        self.al(value);
    }
    protected string c2()
    {
        string res;
        sbx200e5 self = this;
        res = self.cp();
        return res;
    }
    protected void av(string value)
    {
        sbx200e5 self = this;
        self.am(value);
    }
    protected string c3()
    {
        string res;
        sbx200e5 self = this;
        res = self.cq();
        return res;
    }
    protected void aw(string value)
    {
        sbx200e5 self = this;
        self.an(value);
    }
    protected string c4()
    {
        string res;
        sbx200e5 self = this;
        res = self.cr();
        return res;
    }
    protected void ax(string value)
    {
        sbx200e5 self = this;
        self.ao(value);
    }
    protected string c5()
    {
        string res;
        sbx200e5 self = this;
        res = self.cs();
        return res;
    }
    protected void ay(string value)
    {
        sbx200e5 self = this;
        self.ap(value);
    }
    protected string c6()
    {
        string res;
        sbx200e5 self = this;
        res = self.ct();
        return res;
    }
    protected void az(string value)
    {
        sbx200e5 self = this;
        self.aq(value);
    }
    protected int c7()
    {
        int res;
        sbx200e5 self = this;
        res = self.cu();
        return res;
    }
    protected void n(int value)
    {
        sbx200e5 self = this;
        self.m(value);
    }
    protected string c8()
    {
        string res;
        sbx200e5 self = this;
        res = self.cv();
        return res;
    }
    protected void a0(string value)
    {
        sbx200e5 self = this;
        self.ar(value);
    }
    /// <summary>
    /// Sets the defaults: WS-Security type 1 with canonicalization 3 (the same pair j sets for type
    /// 1), SHA256 hashing, the "ds" prefix, no security header selected, and empty names and IDs.
    /// Each exposed collection alias starts out pointing at its owned instance.
    /// </summary>
    public sbx200e5(object owner, object parent) : base(owner, parent)
    {
        ad(owner);
        bpn = "";
        bpo = "";
        bpp = null;
        bpq = null;
        bqt = "";
        bpt = "";
        bpu = new sbx200e7();
        bpv = bpu;
        bpy = null;
        bpz = new sbx200t();
        bqa = bpz;
        bqb = null;
        bqc = new sbx200e6();
        bqd = bqc;
        bpw = 1;
        bqe = 3;
        bqf = sbx200hu.h();
        bqg = "SHA256";
        bqh = false;
        bqm = sbx200hu.h();
        bqj = true;
        bqk = true;
        bql = 8;
        bpx = SBXMLSOAPSecurity.TSBXMLWSSEmbedCertificate.InBinarySecurityToken;
        bqi = -1;
        bqn = "";
        bqo = "";
        bqp = "";
        bqq = "";
        bqr = "";
        bqs = "ds";
        bpk = new SBXMLCore.TElXMLDOMDocument();
        bpl = new SBXMLSOAP.TElXMLSOAPMessage(null);
        bqu = new sbx200aa();
        bqv = false;
        bpm = null;
        // The library initialization runs last, after every field has its default.
        sbx200id.a().h();
        SBXMLSOAPSecurity.__Global.Initialize();
    }
    /// <summary>
    /// Releases every owned object and clears the current handler before the base cleanup runs
    /// last.
    /// </summary>
    public override void a9()
    {
        object obj = bqu;
        sbx200hu.a(ref obj);
        this.bqu = (sbx200aa)(obj);
        obj = bpz;
        sbx200hu.a(ref obj);
        this.bpz = (sbx200t)(obj);
        obj = bpy;
        sbx200hu.a(ref obj);
        this.bpy = (sbx200v)(obj);
        obj = bqb;
        sbx200hu.a(ref obj);
        this.bqb = (SBCustomCertStorage.TElCustomCertStorage)(obj);
        obj = bpl;
        sbx200hu.a(ref obj);
        this.bpl = (SBXMLSOAP.TElXMLSOAPMessage)(obj);
        obj = bpk;
        sbx200hu.a(ref obj);
        this.bpk = (SBXMLCore.TElXMLDOMDocument)(obj);
        obj = bqc;
        sbx200hu.a(ref obj);
        this.bqc = (sbx200e6)(obj);
        obj = bpu;
        sbx200hu.a(ref obj);
        this.bpu = (sbx200e7)(obj);
        this.bpm = null;
        base.a9();
    }
    /// <summary>
    /// Adds a reference to the element chosen by the XPath expression, built through b0 so it
    /// carries the current hash and the type-dependent value, and returns its index in the
    /// configured list.
    /// </summary>
    [sbx200hr("AddReference")]
    public int a(string targetXmlElement, string customId, bool autoGenerateElementId)
    {
        sbx200e5 self = this;
        sbx200hi reference = self.b0();
        reference.o(targetXmlElement);
        reference.p(customId);
        reference.g(autoGenerateElementId);
        int index = bqc.e(reference);
        return index;
    }
    /// <summary>
    /// Adds a reference to raw data under the given URI. Unlike the element reference it is not
    /// built through b0, so only the hash name is set from the current settings.
    /// </summary>
    [sbx200hr("AddDataReference")]
    public int a(string uri, byte[] data)
    {
        sbx200hi reference = new sbx200hi();
        reference.n(bqg);
        reference.m(uri);
        reference.c(data);
        int index = bqc.e(reference);
        return index;
    }
    /// <summary>
    /// The path uses the "soap_cur_ver" prefix, which is mapped only while a(bool, bool) adds
    /// references, so it matches the Body of either SOAP version.
    /// </summary>
    [sbx200hr("AddBodyReference")]
    public int a(string customId, bool autoGenerateElementId)
    {
        int index = this.a("/soap_cur_ver:Envelope/soap_cur_ver:Body", customId, autoGenerateElementId);
        return index;
    }
    [sbx200hr("Sign")]
    public void c9()
    {
        sbx200e5 self = this;
        self.a(false, false);
    }
    [sbx200hr("SignExternal")]
    public void da()
    {
        sbx200e5 self = this;
        self.a(true, false);
    }
    /// <summary>
    /// Starts asynchronous signing and returns the state serialized with the DC XML encoding as a
    /// UTF-8 string. The output saved by this run holds the prepared message that SignAsyncEnd
    /// later completes.
    /// </summary>
    [sbx200hr("SignAsyncBegin")]
    public string db()
    {
        sbx200e5 self = this;
        SBDC.TElDCAsyncState state = default (SBDC.TElDCAsyncState);
        try
        {
            state = self.a(false, true);
            System.IO.MemoryStream stream = new System.IO.MemoryStream();
            try
            {
                state.SaveToStream(stream, SBDCXMLEnc.__Global.DCXMLEncoding());
                string result = SBStrUtils.__Global.UTF8ToStr(SBStreams.__Global.StreamReadAll(stream));
                return result;
            }
            finally
            {
                object obj = stream;
                sbx200hu.a(ref obj);
                stream = (System.IO.MemoryStream)(obj);
            }
        }
        finally
        {
            object obj = state;
            sbx200hu.a(ref obj);
            state = (SBDC.TElDCAsyncState)(obj);
        }
    }
    /// <summary>
    /// Completes asynchronous signing. It repeats the input and output checks but not the type or
    /// certificate checks, reloads the message, applies the decoded reply to the message's last
    /// signature handler, and saves the result.
    /// </summary>
    [sbx200hr("SignAsyncEnd")]
    public void a1(string asyncReply)
    {
        sbx200e5 self = this;
        if ((((sbx200hu.u(this.bpn) && bpp == null) && (bpr != null ? bpr.Length : 0) == 0) ? true : false))
        {
            sbx200hu.b(1048578, "Neither input filename nor an input stream have been provided");
        }
        if (((!sbx200hu.u(bpn) && bpp != null) ? true : false))
        {
            sbx200hu.b(1048578, "Either input filename or input stream should be specified, but not both");
        }
        if (((!sbx200hu.u(bpn) && !System.IO.File.Exists(bpn)) ? true : false))
        {
            sbx200hu.b(33554433, "The input file does not exist");
        }
        if (((!sbx200hu.u(bpo) && bpq != null) ? true : false))
        {
            sbx200hu.b(1048578, "Either output filename or output stream should be specified, but not both");
        }
        self.b2();
        // A message without signature handlers cannot hold the pending signature, so the run stops
        // before the reply is parsed.
        if (bpl.SignatureHandlerCount <= 0)
        {
            sbx200hu.b(33554435, "No signature found to complete the asynchronous signing");
        }
        SBDC.TElDCAsyncState state = new SBDC.TElDCAsyncState();
        try
        {
            System.IO.MemoryStream stream = new System.IO.MemoryStream();
            try
            {
                try
                {
                    byte[] replyBytes = SBStrUtils.__Global.StrToUTF8(asyncReply);
                    SBStreams.__Global.StreamWrite(stream, replyBytes);
                    // The stream is rewound after writing so that LoadFromStream reads the reply
                    // from its start.
                    SBStreams.__Global.SetStreamPosition(stream, 0);
                    state.LoadFromStream(stream, SBDCXMLEnc.__Global.DCXMLEncoding());
                }
                catch (System.Exception ex)
                {
                    sbx200h1.a(ex, "Failed to load the asynchronous reply");
                }
            }
            finally
            {
                object obj = stream;
                sbx200hu.a(ref obj);
                stream = (System.IO.MemoryStream)(obj);
            }
            try
            {
                // The last handler is taken as the one the begin call added, since a(bool, bool)
                // appends its handler through AddSignature.
                SBXMLSOAP.TElXMLSOAPCustomSignatureHandler handler = this.bpl[bpl.SignatureHandlerCount - 1];
                self.a(0, "SOAPSigner.BeforeCompleteAsyncSign.SignatureHandler", (object)(handler));
                if (handler is SBXMLSOAP.TElXMLSOAPBaseSignatureHandler)
                {
                    SBXMLSOAP.TElXMLSOAPBaseSignatureHandler baseHandler = handler as SBXMLSOAP.TElXMLSOAPBaseSignatureHandler;
                    // The XAdES processor is attached again because the reloaded message's handler
                    // does not have the one from the begin call.
                    baseHandler.OwnXAdESProcessor = true;
                    baseHandler.XAdESProcessor = ae();
                }
                bpl.CompleteAsyncSign(handler, state);
            }
            catch (System.Exception ex)
            {
                sbx200h1.a(ex, "Failed to sign the message");
            }
        }
        finally
        {
            object obj = state;
            sbx200hu.a(ref obj);
            state = (SBDC.TElDCAsyncState)(obj);
        }
        self.b3();
    }
    /// <summary>
    /// Decodes an asynchronous reply and returns its additional data as a UTF-8 string, without
    /// loading or changing the message; an event exposes the parsed state before extraction.
    /// </summary>
    [sbx200hr("ExtractAsyncData")]
    public string a2(string asyncReply)
    {
        sbx200e5 self = this;
        SBDC.TElDCAsyncState state = new SBDC.TElDCAsyncState();
        byte[] bytes;
        try
        {
            System.IO.MemoryStream stream = new System.IO.MemoryStream();
            try
            {
                bytes = SBStrUtils.__Global.StrToUTF8(asyncReply);
                System.IO.MemoryStream target = stream;
                byte[] buffer = bytes;
                int offset = 0;
                byte[] source = bytes;
                int length;
                if (bytes != null)
                {
                    length = ((System.Array)source).Length;
                }
                else 
                {
                    length = 0;
                }
                target.Write(buffer, offset, length);
                // Rewinds the stream so the state is read from the first byte written.
                stream.Position = 0;
                state.LoadFromStream(stream, SBDCXMLEnc.__Global.DCXMLEncoding());
            }
            finally
            {
                object obj = stream;
                sbx200hu.a(ref obj);
                stream = (System.IO.MemoryStream)(obj);
            }
            self.a(0, "SOAPSigner.BeforeExtractAsyncData.AsyncState", (object)(state));
            bytes = SBMessages.TElMessageSigner.ExtractAdditionalDataFromAsyncState(state);
            return SBStrUtils.__Global.UTF8ToStr(bytes);
        }
        finally
        {
            object obj = state;
            sbx200hu.a(ref obj);
            state = (SBDC.TElDCAsyncState)(obj);
        }
    }
    /// <summary>
    /// Accessor pair for the "UsePSS" setting, which is stored in bqh and used when the signature
    /// method is chosen.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public bool dc()
    {
        bool result;
        sbx200e5 self = this;
        result = self.ci();
        return result;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void m(bool value)
    {
        sbx200e5 self = this;
        self.h(value);
    }
}
