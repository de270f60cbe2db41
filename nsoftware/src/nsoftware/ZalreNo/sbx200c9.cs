/*
 * Base for Office document operations. It holds the input source, which is a file name, a caller's
 * stream or a byte array, and opens it into a TElOfficeDocument. Subclasses call cf() to check and
 * open the input, and pair it with cg(), which closes the document and releases any stream created
 * here. cl() reports the loaded document's format, and TempPath can be read and written by name.
 */
using System;
using SBOfficeSecurity;
using SBOffice;
using SBUtils;
using System.IO;
using SBStrUtils;

namespace nsoftware.ZalreNo {
    public class sbx200c9: sbx200hz {
        /// <summary>
        /// Document opened by cf(). It is null outside a cf()/cg() pair and after a failed load.
        /// </summary>
        protected TElOfficeDocument awp;
        
        /// <summary>
        /// Stream the document is read from. It is released only when it was created here from aws,
        /// never when it is the caller's awt.
        /// </summary>
        protected Stream awq;
        
        protected string awr;
        
        /// <summary>
        /// Input bytes, used only when neither a file name nor a stream is set.
        /// </summary>
        protected byte[] aws;
        
        protected Stream awt;
        
        protected string awu;
        
        /// <summary>
        /// Input precedence is file name, then stream, then bytes. Missing input, including null or
        /// empty bytes, is an error. So are setting both a name and a stream, and naming a file
        /// that does not exist. If loading fails, the half-opened document and any stream wrapped
        /// around aws are released before the error is reported.
        /// </summary>
        protected void cf() {
            if ((sbx200hu.u(this.awr) && (this.awt == (Stream)null))) {
                byte[] data = this.aws;
                if (((data != null) ? ((data).Length) : 0) == 0) {
                    sbx200hu.b(1048578,"Neither input filename nor an input stream have been provided");
                }
            }
            if (!(sbx200hu.u(this.awr)) && !(this.awt == (Stream)null)) {
                sbx200hu.b(1048578, "Either input filename or input stream should be specified, but not both");
            }
            if ((!(sbx200hu.u(this.awr)) && !(System.IO.File.Exists(this.awr)))) {
                sbx200hu.b(24117249, "The input file does not exist");
            }
            this.awp = new SBOffice.TElOfficeDocument();
            try {
                if (!(sbx200hu.u(this.awr))) {
                    this.awp.Open(this.awr, true);
                }
                else {
                    if ((this.awt == (Stream)null)) {
                        this.awq = sbx200h1.b(this.aws);
                    }
                    else {
                        this.awq = this.awt;
                    }
                    this.awp.Open(this.awq, false, true);
                }
            }
            catch (Exception ex) {
                object temp_obj = this.awp;sbx200hu.a(ref temp_obj);
                this.awp = (TElOfficeDocument)temp_obj;
                if ((!(this.awq == (Stream)null) && !(this.awq == this.awt))) {
                    temp_obj = this.awq;sbx200hu.a(ref temp_obj);
                    this.awq = (Stream)temp_obj;
                    this.awq = null;
                }
                sbx200h1.a(ex, "Failed to load the Office file");
            }
        }
        
        /// <summary>
        /// Closes the document, then releases it and the internal stream in finally, so they are
        /// freed even if Close throws; the caller's stream is left open. awp must be set, so this
        /// call belongs after a successful cf().
        /// </summary>
        protected void cg() {
            try {
                this.awp.Close();
            }
            finally {
                object temp_obj = this.awp;sbx200hu.a(ref temp_obj);
                this.awp = (TElOfficeDocument)temp_obj;
                if ((!(this.awq == (Stream)null) && !(this.awq == this.awt))) {
                    temp_obj = this.awq;sbx200hu.a(ref temp_obj);
                    this.awq = (Stream)temp_obj;
                    this.awq = null;
                }
            }
        }
        
        public string ch() {
            return this.awr;
        }
        
        public void af(string A_0) {
            this.awr = A_0;
        }
        
        public Stream ci() {
            return this.awt;
        }
        
        public void b(Stream A_0) {
            this.awt = A_0;
        }
        
        public byte[] cj() {
            return this.aws;
        }
        
        public void d(byte[] A_0) {
            this.aws = sbx200hu.a(A_0);
        }
        
        public string ck() {
            return this.awu;
        }
        
        public void ag(string A_0) {
            this.awu = A_0;
        }
        
        /// <summary>
        /// Maps the open document's format to 1 binary, 2 Open XML, 3 OpenXPS or 4 OpenDocument.
        /// Returns 0 when nothing is loaded or the format is any other.
        /// </summary>
        public int cl() {
            int result;
            if ((this.awp == (TElOfficeDocument)null)) {
                result = 0;
                return result;
            }
            if ((this.awp.DocumentFormat == SBOffice.TSBOfficeDocumentFormat.odfBinary)) {
                result = 1;
            }
            else {
                if ((this.awp.DocumentFormat == SBOffice.TSBOfficeDocumentFormat.odfOpenXML)) {
                    result = 2;
                }
                else {
                    if ((this.awp.DocumentFormat == SBOffice.TSBOfficeDocumentFormat.odfOpenXPS)) {
                        result = 3;
                    }
                    else {
                        if ((this.awp.DocumentFormat == SBOffice.TSBOfficeDocumentFormat.odfOpenDocument)) {
                            result = 4;
                        }
                        else {
                            result = 0;
                        }
                    }
                }
            }
            return result;
        }
        
        /// <summary>
        /// TempPath is read through cm() and written through ah(), and both forward to awu. Other
        /// names go to the base.
        /// </summary>
        protected override string a7(string name) {
            string result;
            if (SBStrUtils.__Global.StringEquals(name, "TempPath", true)) {
                result = this.bl(this.cm());
            }
            else {
                result = base.a7(name);
            }
            return result;
        }
        
        protected override void a8(string name, string value) {
            if (SBStrUtils.__Global.StringEquals(name, "TempPath", true)) {
                this.ah(this.bm(value));
            }
            else {
                base.a8(name, value);
            }
        }
        
        [System.Runtime.CompilerServices.SpecialName]
        protected string cm() {
            return this.ck();
        }
        
        [System.Runtime.CompilerServices.SpecialName]
        protected void ah(string value) {
            this.ag(value);
        }
        
        /// <summary>
        /// Starts with an empty name and temp path and no document. SBOfficeSecurity is initialized
        /// here, before any document can be opened.
        /// </summary>
        public sbx200c9(object owner, object context) : 
                base(owner, context) {
            this.awp = null;
            this.awq = null;
            this.awr = "";
            this.awt = null;
            this.awu = "";
            SBOfficeSecurity.__Global.Initialize();
        }
        
        /// <summary>
        /// Releases any document still held, then runs the base teardown.
        /// </summary>
        public override void a9() {
            object temp_obj = this.awp;sbx200hu.a(ref temp_obj);
            this.awp = (TElOfficeDocument)temp_obj;
            base.a9();
        }
    }
}
