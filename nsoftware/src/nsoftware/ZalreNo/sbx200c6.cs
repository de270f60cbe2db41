/*
 * Runs an OCSP responder on top of the HTTPS server base. w() takes POST requests at the
 * configured URL, hands their body to a fresh TElOCSPServer and writes back its response.
 * a(byte[], bool) does the same for one request without the network. Status answers come from the
 * callback a(sender, ...), which searches two entry lists that n() and o() build from the
 * certificate list, and then lets the owner's StatusRequest event override the result. Set the CA
 * certificate before building those lists, because each entry copies bytes from it. Connection,
 * TLS and authentication callbacks go to the owning sbx200c5 when there is one.
 */
using System;
using SBHTTPSServer;
using SBOCSPCommon;
using SBOCSPServer;
using SBUtils;
using SBCustomCertStorage;
using SBX509;
using SBCryptoProv;
using SBStrUtils;
using SBHashFunction;
using SBSSLServer;
using SBASN1Tree;
using SBSocket;
using SBConstants;
                                  
namespace nsoftware.ZalreNo {
    public class sbx200c6: sbx200by {
        /// <summary>
        /// Owner that receives the Fire* events. It is null when the owner passed in is not an
        /// sbx200c5; events are then skipped and the values computed here are used as they are.
        /// </summary>
        protected sbx200c5 avt;
        
        /// <summary>
        /// Signing certificate of the responder. j() requires it to have a private key and copies
        /// it into avv.
        /// </summary>
        protected sbx200v avu;
        
        /// <summary>
        /// Signing store given to each TElOCSPServer. j() refills it, and it is attached only when
        /// it holds at least one certificate.
        /// </summary>
        protected TElMemoryCertStorage avv;
        
        /// <summary>
        /// CA certificate. j() refuses to start without it, and d() takes avx from it.
        /// </summary>
        protected sbx200v avw;
        
        /// <summary>
        /// Bytes taken from the CA certificate by d(). a(sbx200v) copies them into every entry it
        /// builds, so they stay null until a CA certificate has been set.
        /// </summary>
        protected byte[] avx;
        
        /// <summary>
        /// Owned certificate list that n() and o() read. d() returns avy, which either points here
        /// or is null.
        /// </summary>
        protected sbx200t f;
        
        /// <summary>
        /// Public view of the certificate list: f after a non-null assignment, null after assigning
        /// null.
        /// </summary>
        protected sbx200t avy;
        
        protected TElMemoryCertStorage avz;
        
        /// <summary>
        /// Owned list searched second by the status callback, where a match yields status 1. o()
        /// rebuilds it.
        /// </summary>
        protected sbx200c3 awa;
        
        /// <summary>
        /// Public view of awa, or null.
        /// </summary>
        protected sbx200c3 awb;
        
        /// <summary>
        /// Owned list searched first by the status callback, where a match yields status 2 with the
        /// entry's reason value. n() rebuilds it.
        /// </summary>
        protected sbx200c3 awc;
        
        /// <summary>
        /// Public view of awc, or null.
        /// </summary>
        protected sbx200c3 l;
        
        /// <summary>
        /// URL that OCSP POSTs must target, compared by exact string equality. Defaults to "/".
        /// </summary>
        protected string awd;
        
        /// <summary>
        /// Seconds between an entry's update time and its expiry. The default 86400 gives one day.
        /// </summary>
        protected int awe;
        /// <summary>
        /// Keeps the owner for event dispatch only when it is an sbx200c5; otherwise avt stays
        /// unset.
        /// </summary>
        protected override void i(object owner, object context) {
            if (owner is sbx200c5) {
                this.avt = (sbx200c5)owner;
            }
        }
        
        /// <summary>
        /// Creates the HTTPS server and also keeps it, typed, in ajr, which w() uses for headers
        /// and response data.
        /// </summary>
        protected override TElSimpleSSLServer h() {
            TElSimpleSSLServer result = new SBHTTPSServer.TElSimpleHTTPSServer();
            this.ajr = ((object)(result)) as SBHTTPSServer.TElSimpleHTTPSServer;
            this.ajr.HomePage = "/";
            return result;
        }
        
        /// <summary>
        /// Builds one status entry for a certificate. Both update stamps are the current UTC time
        /// and the expiry is now plus awe seconds, so with the default 86400 an entry made at noon
        /// expires at noon the next day. The entry also stores the certificate's ao() value, the CA
        /// bytes avx and the encoded issuer name from b(certificate).
        /// </summary>
        protected sbx200a7 a(sbx200v certificate) {
            sbx200a7 result = new sbx200a7();
            System.DateTime now = SBUtils.__Global.DateTimeUtcNow();
            System.DateTime expires = SBUtils.__Global.DateTimeAddSeconds(now, this.awe);
            result.a(sbx200hu.b(now));
            result.b(sbx200hu.b(expires));
            result.b(1);
            result.a(certificate.ao());
            result.c(this.avx);
            result.b(this.b(certificate));
            result.c(sbx200hu.b(now));
            return result;
        }
        
        /// <summary>
        /// Encodes the certificate's IssuerRDN through an ASN.1 tag. The first SaveToBuffer call
        /// starts with a null buffer and size 0 so it can report the needed length. sbx200hu.a then
        /// sizes the buffer, the second call fills it, and the last call trims the buffer to the
        /// bytes written. The tag is released in finally even if encoding fails.
        /// </summary>
        protected byte[] b(sbx200v certificate) {
            byte[] result = null;
            TElASN1ConstrainedTag tag = SBASN1Tree.TElASN1ConstrainedTag.CreateInstance();
            try {
                certificate.bj().IssuerRDN.SaveToTag(tag);
                int size = 0;
                tag.SaveToBuffer(ref result, ref size);
                result = sbx200hu.a(result, size);
                tag.SaveToBuffer(ref result, ref size);
                result = sbx200hu.a(result, size);
            }
            finally {
                object temp_obj = tag;sbx200hu.a(ref temp_obj);
                tag = (TElASN1ConstrainedTag)temp_obj;
            }
            return result;
        }
        
        /// <summary>
        /// Hashes data with the algorithm named by its OID bytes; a null array is hashed as zero
        /// bytes. The hash object is released even when Finish throws.
        /// </summary>
        protected byte[] a(byte[] data, byte[] hashAlgorithm) {
            TElHashFunction hashFunction = new SBHashFunction.TElHashFunction(hashAlgorithm, (TElCustomCryptoProvider)null);
            try {
                hashFunction.Update(data, 0, ((int)((data != null) ? (data).Length : 0)));
                return hashFunction.Finish();
            }
            finally {
                object temp_obj = hashFunction;sbx200hu.a(ref temp_obj);
                hashFunction = (TElHashFunction)temp_obj;
            }
        }
        
        /// <summary>
        /// Linear search for the first entry whose i() equals the requested serial and whose m()
        /// and n() values, hashed with the request's algorithm, equal the requested issuer name and
        /// key hashes. Hashing happens per lookup, so entries work with whatever algorithm a client
        /// picks. Returns null for an empty list or when nothing matches. Every item must be an
        /// sbx200a7.
        /// </summary>
        protected sbx200a7 a(sbx200c3 entries, byte[] hashAlgorithm, byte[] issuerNameHash, byte[] issuerKeyHash, byte[] serialNumber) {
            sbx200a7 result = null;
            int lastIndex = entries.g() - 1;
            int index = 0;
            // lastIndex + 1 is the count, so the do-while visits indices 0 to count-1 and is
            // skipped entirely when the list is empty.
            if (index <= lastIndex) {
                lastIndex += 1;
                do {
                    sbx200a7 entry = entries.g(index) as sbx200a7;
                    // The serial is compared first so the two hashes are computed only for
                    // candidates.
                    if (SBUtils.__Global.CompareContent(serialNumber, entry.i())) {
                        byte[] nameHash = this.a(entry.m(), hashAlgorithm);
                        byte[] keyHash = this.a(entry.n(), hashAlgorithm);
                        if (SBUtils.__Global.CompareContent(nameHash, issuerNameHash) && SBUtils.__Global.CompareContent(keyHash, issuerKeyHash)) {
                            result = entry;
                            return result;
                        }
                    }
                    index++;
                } while (index != lastIndex);
            }
            return result;
        }
        
        public sbx200v b() {
            return this.avu;
        }
        
        /// <summary>
        /// Replaces the signing certificate. Passing the same reference does nothing. Otherwise the
        /// held copy is released and, for a non-null argument, its underlying certificate is cloned
        /// into a new sbx200v, so the caller keeps its own object. Passing null only releases the
        /// current one.
        /// </summary>
        public void c(sbx200v A_0) {
            if ((object)A_0 == (object)this.avu) return;
            object temp_obj = this.avu;sbx200hu.a(ref temp_obj);
            this.avu = (sbx200v)temp_obj;
            if ((A_0 != null)) {
                this.avu = new sbx200v();
                A_0.bj().Clone(this.avu.bj(), true);
            }
        }
        
        public sbx200v c() {
            return this.avw;
        }
        
        /// <summary>
        /// Same replacement rule as c(sbx200v) for the CA certificate, and it also refreshes avx
        /// from the clone. Entries already built by n() or o() keep the old bytes until they are
        /// rebuilt.
        /// </summary>
        public void d(sbx200v A_0) {
            if ((object)A_0 == (object)this.avw) return;
            object temp_obj = this.avw;sbx200hu.a(ref temp_obj);
            this.avw = (sbx200v)temp_obj;
            if ((A_0 != null)) {
                this.avw = new sbx200v();
                A_0.bj().Clone(this.avw.bj(), true);
                this.avx = this.avw.ab();
            }
        }
        
        public sbx200t d() {
            return this.avy;
        }
        
        /// <summary>
        /// Copies the given list's contents into the owned f rather than keeping the caller's
        /// object, and points avy at f. Passing f or the current view does nothing, which also
        /// avoids copying a list onto itself. Null clears f and makes the getter return null.
        /// </summary>
        public void a(sbx200t A_0) {
            if (!(((A_0 == this.avy) || (A_0 == this.f)))) {
                if ((A_0 != null)) {
                    this.f.a(A_0);
                    this.avy = this.f;
                }
                else {
                    this.f.Clear();
                    this.avy = null;
                }
            }
        }
        
        public sbx200c3 e() {
            return this.awb;
        }
        
        /// <summary>
        /// Same copy-into-owned-list rule as a(sbx200t), applied to awa and its view awb.
        /// </summary>
        public void a(sbx200c3 A_0) {
            if (!(((A_0 == this.awb) || (A_0 == this.awa)))) {
                if ((A_0 != null)) {
                    this.awa.a(A_0);
                    this.awb = this.awa;
                }
                else {
                    this.awa.Clear();
                    this.awb = null;
                }
            }
        }
        
        public sbx200c3 g() {
            return this.l;
        }
        
        /// <summary>
        /// Same copy-into-owned-list rule, applied to awc and its view l.
        /// </summary>
        public void b(sbx200c3 A_0) {
            if (!(((A_0 == this.l) || (A_0 == this.awc)))) {
                if ((A_0 != null)) {
                    this.awc.a(A_0);
                    this.l = this.awc;
                }
                else {
                    this.awc.Clear();
                    this.l = null;
                }
            }
        }
        
        public string i() {
            return this.awd;
        }
        
        public void a(string A_0) {
            this.awd = A_0;
        }
        
        public int m() {
            return this.awe;
        }
        
        /// <summary>
        /// Sets awe, which a(sbx200v) reads while building entries. Entries already built keep
        /// their expiry.
        /// </summary>
        public void a(int A_0) {
            this.awe = A_0;
        }
        
        /// <summary>
        /// OnCertificateCheck handler, called for each certificate in a request. A match in awc
        /// gives status 2 and the entry's reason. Failing that, a match in awa gives status 1, and
        /// otherwise the status is 0. The revocation, update and next-update times come from the
        /// matched entry as text, or are empty text. With an owner, these values are boxed so the
        /// StatusRequest handler can change them, and the handler gets the server's Tag. The final
        /// values pass through sbx200h2.o, sbx200h2.m and sbx200hu.s into the out parameters.
        /// </summary>
        protected void a(object sender, byte[] hashAlgorithm, byte[] issuerNameHash, byte[] issuerKeyHash, byte[] serialNumber, ref short certStatus, ref int reason, ref DateTime revocationTime, ref DateTime thisUpdate, ref DateTime nextUpdate) {
            int status = 0;
            int reasonValue = 0;
            // awc is checked before awa, so a serial present in both lists reports status 2.
            sbx200a7 entry = this.a(this.awc, hashAlgorithm, issuerNameHash, issuerKeyHash, serialNumber);
            if (entry != null) {
                status = 2;
                reasonValue = entry.g();
            }
            else {
                entry = this.a(this.awa, hashAlgorithm, issuerNameHash, issuerKeyHash, serialNumber);
                if (entry != null) {
                    status = 1;
                }
            }
            int[] statusBox;
            int[] reasonBox;
            string[] revocationTimeBox;
            string[] thisUpdateBox;
            string[] nextUpdateBox;
            if (entry != null) {
                revocationTimeBox = sbx200hu.o(entry.e());
                thisUpdateBox = sbx200hu.o(entry.c());
                nextUpdateBox = sbx200hu.o(entry.d());
            }
            else {
                revocationTimeBox = sbx200hu.o("");
                thisUpdateBox = sbx200hu.o("");
                nextUpdateBox = sbx200hu.o("");
            }
            if ((this.avt != null)) {
                statusBox = sbx200hu.b(status);
                reasonBox = sbx200hu.b(reasonValue);
                int hashAlgorithmId = SBConstants.__Global.GetHashAlgorithmByOID(hashAlgorithm);
                string hashAlgorithmName;
                // Any id other than 32767 is turned into a name by sbx200h2.d. For 32767 the
                // handler gets the OID as dotted text.
                if ((hashAlgorithmId != 32767)) {
                    hashAlgorithmName = sbx200h2.d(hashAlgorithmId);
                }
                else {
                    hashAlgorithmName = SBStrUtils.__Global.OIDToStr(hashAlgorithm);
                }
                // The sender cast holds because this handler is registered only on the
                // TElOCSPServer instances made in w() and a(byte[], bool).
                this.avt.FireStatusRequest(((SBOCSPServer.TElOCSPServer)(sender)).Tag, hashAlgorithmName, issuerNameHash, issuerKeyHash, serialNumber, statusBox, reasonBox, revocationTimeBox, thisUpdateBox, nextUpdateBox);
                status = sbx200hu.a(statusBox);
                reasonValue = sbx200hu.a(reasonBox);
            }
            // Without an owner, the status and reason from the list search are converted
            // unchanged.
            certStatus = sbx200h2.o(status);
            reason = sbx200h2.m(reasonValue);
            revocationTime = sbx200hu.s(sbx200hu.a(revocationTimeBox));
            thisUpdate = sbx200hu.s(sbx200hu.a(thisUpdateBox));
            nextUpdate = sbx200hu.s(sbx200hu.a(nextUpdateBox));
        }
        
        protected override void m(object sender) {
            if ((this.avt != null)) {
                this.avt.FireTLSEstablished(this.a(sender));
            }
        }
        
        protected override void n(object sender, SBUtils.TSBCloseReason closeReason) {
            if ((this.avt != null)) {
                this.avt.FireTLSShutdown(this.a(sender));
            }
        }
        
        protected override void o(object sender, TElSocket socket, ref bool accept) {
            if ((this.avt != null)) {
                bool[] acceptBox = sbx200hu.a(accept);
                this.avt.FireAccept(socket.RemoteIPAddress, socket.Port, acceptBox);
                accept = sbx200hu.a(acceptBox);
            }
        }
        
        protected override void p(object sender, long connectionId, TElSocket socket) {
            if ((this.avt != null)) {
                this.avt.FireConnect(connectionId, socket.RemoteIPAddress, socket.Port);
            }
        }
        
        protected override void q(object sender) {
            if ((this.avt != null)) {
                this.avt.FireDisconnect(this.a(sender));
            }
        }
        
        /// <summary>
        /// Records whether the last error was fatal (akh 2, else 1) and remote (akg 2, else 1)
        /// before notifying the owner with an empty message.
        /// </summary>
        protected override void r(object sender, int errorCode, bool fatal, bool remote) {
            if (fatal) {
                this.akh = 2;
            }
            else {
                this.akh = 1;
            }
            if (remote) {
                this.akg = 2;
            }
            else {
                this.akg = 1;
            }
            if ((this.avt != null)) {
                this.avt.FireError(this.a(sender), errorCode, "");
            }
        }
        
        protected override void s(object sender, long connectionId, byte[] data) {
        }
        
        /// <summary>
        /// Only a certificate at the head of its chain, or one with no chain, goes to the owner's
        /// CertificateValidate event. The box starts false, so with no owner, or an owner that
        /// leaves it unchanged, that certificate is rejected. Every other certificate in a chain is
        /// marked valid here without asking.
        /// </summary>
        protected override void t(object sender, TElX509Certificate certificate, ref SBX509.TSBCertificateValidity validity, ref int reason) {
            if (((certificate.Chain != null) ? certificate.Chain[0].Equals(certificate) : true)) {
                bool[] acceptBox = sbx200hu.a(false);
                if ((this.avt != null)) {
                    this.avt.FireCertificateValidate(this.a(sender), acceptBox);
                }
                if (sbx200hu.a(acceptBox)) {
                    validity = SBX509.TSBCertificateValidity.cvOk;
                }
                else {
                    validity = SBX509.TSBCertificateValidity.cvInvalid;
                }
            }
            else {
                validity = SBX509.TSBCertificateValidity.cvOk;
            }
        }
        
        protected override void u(object sender, long connectionId, string text, int level) {
        }
        
        /// <summary>
        /// Passes the incoming allow value through the owner's AuthAttempt event; without an owner
        /// it comes back unchanged.
        /// </summary>
        protected override void v(object sender, long connectionId, string user, string password, ref bool allow) {
            bool[] allowBox = sbx200hu.a(allow);
            if ((this.avt != null)) {
                this.avt.FireAuthAttempt(connectionId, user, password, allowBox);
            }
            allow = sbx200hu.a(allowBox);
        }
        
        /// <summary>
        /// Only a POST to exactly awd is treated as OCSP. Every other request gets status 405 and
        /// is then passed to the base handler. A wrong Content-Type gives 415 with no body. Each
        /// accepted request gets its own TElOCSPServer, wired to the status callback and released
        /// in finally. A non-zero processing code becomes a 500 with the code in the text.
        /// </summary>
        protected override void w(object sender, long connectionId, SBHTTPSServer.TElHTTPServerRequestParams requestParams, SBHTTPSServer.TElHTTPServerResponseParams responseParams, ref bool handled) {
            if (((requestParams.Method == SBHTTPServer.TSBHTTPRequestMethod.hmPost) && SBStrUtils.__Global.StringEquals(requestParams.URL, this.awd))) {
                handled = true;
                string contentType = this.ajr.GetRequestHeader(connectionId, "Content-Type");
                if (!(SBStrUtils.__Global.StringEquals(contentType, "application/ocsp-request"))) {
                    this.ajr.SetResponseStatus(connectionId, 415);
                    return;
                }
                TElOCSPServer ocspServer = new SBOCSPServer.TElOCSPServer();
                try {
                    ocspServer.OnCertificateCheck += new SBOCSPCommon.TSBCertificateOCSPCheckEvent(this.a);
                    // Tag carries the connection id, cast to int, to the status callback, which
                    // forwards it to the owner.
                    ocspServer.Tag = ((int)(connectionId));
                    if ((this.avv.Count > 0)) {
                        ocspServer.SigningCertStorage = this.avv;
                    }
                    byte[] request = this.ajr.GetRequestBytes(connectionId);
                    byte[] response = null;
                    int errorCode = ocspServer.ProcessRequest(request, ref response);
                    if ((errorCode != 0)) {
                        this.ajr.SetResponseStatus(connectionId, 500);
                        this.ajr.SetResponseString(connectionId, ("Internal server error: " + sbx200hu.a(errorCode)));
                        return;
                    }
                    this.ajr.SetResponseStatus(connectionId, 200);
                    this.ajr.SetResponseHeader(connectionId, "Content-Type", "application/ocsp-response");
                    this.ajr.SetResponseBytes(connectionId, response);
                }
                finally {
                    object temp_obj = ocspServer;sbx200hu.a(ref temp_obj);
                    ocspServer = (TElOCSPServer)temp_obj;
                }
            }
            else {
                this.ajr.SetResponseStatus(connectionId, 405);
                base.w(sender, connectionId, requestParams, responseParams, ref handled);
            }
        }
        
        /// <summary>
        /// Creates the owned lists and points each public view at its list, so the getters return
        /// empty lists until null is assigned. Defaults are URL "/" and a validity of 86400
        /// seconds.
        /// </summary>
        public sbx200c6(object owner, object context) : 
                base(owner, context) {
            this.avu = null;
            this.avw = null;
            this.f = new sbx200t();
            this.avy = this.f;
            this.avz = new TElMemoryCertStorage(null);
            this.avv = new TElMemoryCertStorage(null);
            this.awc = new sbx200c3();
            this.l = this.awc;
            this.awa = new sbx200c3();
            this.awb = this.awa;
            this.awd = "/";
            this.awe = 86400;
        }
        
        /// <summary>
        /// Releases the certificates, lists and stores owned here, then runs the base teardown.
        /// </summary>
        public override void a9() {
            object temp_obj = this.avu;sbx200hu.a(ref temp_obj);
            this.avu = (sbx200v)temp_obj;
            temp_obj = this.avw;sbx200hu.a(ref temp_obj);
            this.avw = (sbx200v)temp_obj;
            temp_obj = this.f;sbx200hu.a(ref temp_obj);
            this.f = (sbx200t)temp_obj;
            temp_obj = this.avz;sbx200hu.a(ref temp_obj);
            this.avz = (TElMemoryCertStorage)temp_obj;
            temp_obj = this.avv;sbx200hu.a(ref temp_obj);
            this.avv = (TElMemoryCertStorage)temp_obj;
            temp_obj = this.awc;sbx200hu.a(ref temp_obj);
            this.awc = (sbx200c3)temp_obj;
            temp_obj = this.awa;sbx200hu.a(ref temp_obj);
            this.awa = (sbx200c3)temp_obj;
            base.a9();
        }
        
        /// <summary>
        /// Checks made before starting: a CA certificate must be set, and a signing certificate, if
        /// set, must carry a private key. The signing store is then rebuilt to hold just that
        /// certificate, or nothing, so a change made with c(sbx200v) takes effect at the next
        /// start. The before-start hook runs with aju ahead of the base start.
        /// </summary>
        public override void j() {
            if ((this.avw == null)) {
                sbx200hu.b(1048578, "No CA certificate provided");
            }
            if (!(this.avu == null)) {
                if (!(this.avu.bj().PrivateKeyExists)) {
                    sbx200hu.b(1048581, "The certificate does not have an associated private key");
                }
            }
            this.avv.Clear();
            if ((this.avu != null)) {
                this.avv.Add(this.avu.bj(), true);
            }
            {
                this.a(0, "COCSPServer.BeforeStartServer.OCSPServer", this.aju);
                base.j();
            }
        }
        
        /// <summary>
        /// Runs the before-stop hook with aju, then the base stop.
        /// </summary>
        public override void k() {
            this.a(0, "COCSPServer.BeforeStopServer.OCSPServer", this.aju);
            base.k();
        }
        
        /// <summary>
        /// Rebuilds awc with one entry per certificate in f, made by a(sbx200v), so each listed
        /// certificate will report status 2, even one that awa also holds. Call this after the CA
        /// certificate and awe are set.
        /// </summary>
        public void n() {
            this.awc.Clear();
            int lastIndex = this.f.g() - 1;
            int index = 0;
            if (index <= lastIndex) {
                lastIndex += 1;
                do {
                    this.awc.Add(this.a(this.f.a(index)));
                    index++;
                } while (index != lastIndex);
            }
        }
        
        /// <summary>
        /// Rebuilds awa the same way from the same list f, so these certificates report status 1
        /// unless awc also matches them. Because both lists read f, f must hold the intended
        /// certificates at the moment each rebuild is called.
        /// </summary>
        public void o() {
            this.awa.Clear();
            int lastIndex = this.f.g() - 1;
            int index = 0;
            if (index <= lastIndex) {
                lastIndex += 1;
                do {
                    this.awa.Add(this.a(this.f.a(index)));
                    index++;
                } while (index != lastIndex);
            }
        }
        
        /// <summary>
        /// Answers one encoded OCSP request in memory, using the same status callback and signing
        /// store as w(). Tag is 0 because there is no connection. A_1 sets ProduceBasicRespOnly. A
        /// non-zero error code throws sbx200m once the finally block has released the server
        /// object.
        /// </summary>
        public byte[] a(byte[] A_0, bool A_1) {
            byte[] result = null;
            int errorCode = 0;
            TElOCSPServer ocspServer = new SBOCSPServer.TElOCSPServer();
            try {
                ocspServer.OnCertificateCheck += new SBOCSPCommon.TSBCertificateOCSPCheckEvent(this.a);
                ocspServer.Tag = 0;
                if ((this.avv.Count > 0)) {
                    ocspServer.SigningCertStorage = this.avv;
                }
                ocspServer.ProduceBasicRespOnly = A_1;
                errorCode = ocspServer.ProcessRequest(A_0, ref result);
                if ((errorCode != 0)) {
                    throw new sbx200m(errorCode, "Failed to create a response");
                }
            }
            finally {
                object temp_obj = ocspServer;sbx200hu.a(ref temp_obj);
                ocspServer = (TElOCSPServer)temp_obj;
            }
            return result;
        }
    }
}
