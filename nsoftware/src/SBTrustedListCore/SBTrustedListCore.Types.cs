/*
 * Models trusted-list XML nodes as objects derived from TElTSLNode: digital identity lists and
 * single identities, service lists, service history, attributed URIs, electronic addresses and
 * postal addresses. Reading goes top-down: a container's LoadFromXML walks the children of its
 * element, creates one child object for each element with the expected local name, and lets that
 * object parse itself with the same version. Writing goes the other way: each container copies its
 * FTSLVersion onto every child before appending it through the formatter, so one version value
 * picks the namespace used throughout the output. Containers own their children and free them in
 * Clear and Destroy. Certificate checks start at TElTSLDigitalIdentityList.IsValid and pass to
 * each identity, which parses its stored certificate bytes lazily.
 */
namespace SBTrustedListCore {
    using System;
    using SBLists;
    using SBUtils;
    using SBXMLCore;
    using SBXMLDefs;
    using SBXMLUtils;
    using SBX509;
    using SBXMLSec;
    using SBStrUtils;
    using SBCustomCertStorage;
    using SBAALDefs;
    using SBCertUtils;
    using SBConstants;
    using SBAttrCert;
    using SBCMSUtils;
    using SBCryptoProv;
    using SBASN1Tree;
    using SBTSPClient;
    using SBHTTPConnection;
    using SBProviderInterface;
    using SBEncryptedPackageCore;
    using SBCMS;
    using SBPDF;
    using SBOCSPClient;
    using SBDSA;
    using SBRSA;
    using SBRSAConstants;
    using SBASN1;
    using SBTSP;
    using SBASN1Defs;
    using SBXMLConstants;
    using SBCMSMessage;
    using SBXPath;
    using SBRSABlinding;
    using SBWideStrUtils;
    using SBXMLReader;
    using HTTPInt;
    
    
    /// <summary>
    /// Container of TElTSLDigitalIdentity children, written by default as a ServiceDigitalIdentity
    /// element with one DigitalId child per entry; it owns every entry it holds.
    /// </summary>
    public class TElTSLDigitalIdentityList : TElTSLNode {
        
        /// <summary>
        /// Holds TElTSLDigitalIdentity instances only; the casts in the loops below rely on that.
        /// </summary>
        protected internal SBLists.ArrayList FIdentities;
        
        /// <summary>
        /// Frees every identity, nulls each slot, then empties the list, so the list holds no
        /// reference to a freed object. The guard skips the loop when Count is 0, where __for2
        /// would start at -1; otherwise the do-while runs i from 0 to Count-1.
        /// </summary>
        protected internal void ClearDigitalIdentities() {
            int i;
            int __for2;
            i = 0;
            __for2 = (FIdentities.Count - 1);
            if ((i <= __for2)) {
                __for2++;
                do {
                    ((TElTSLDigitalIdentity)(FIdentities[i])).Free();
                    FIdentities[i] = null;
                    i++;
                }
                while (!(i == __for2));
            }
            FIdentities.Clear();
        }
        
        protected internal int GetCount() {
            int Result = default(int);
            Result = FIdentities.Count;
            return Result;
        }
        
        /// <summary>
        /// Accepts indexes 0 to Count-1 and throws EElTSLError with the index in the message
        /// otherwise; with Count 3, index 3 throws. The "as" cast yields null rather than throwing
        /// if a slot holds another type.
        /// </summary>
        protected internal TElTSLDigitalIdentity GetDigitalIdentity(int Index) {
            TElTSLDigitalIdentity Result = default(TElTSLDigitalIdentity);
            if (((Index >= 0) 
                        && (Index < Count))) {
                Result = (FIdentities[Index] as TElTSLDigitalIdentity);
            }
            else {
                throw new EElTSLError(741379, "Index out of bounds ({0}).", new object[] {
                            Index});
            }
            return Result;
        }
        
        /// <summary>
        /// Default element name used when this list is created without one.
        /// </summary>
        public TElTSLDigitalIdentityList() : 
                this("ServiceDigitalIdentity") {
        }
        
        public TElTSLDigitalIdentityList(string AXMLName) : 
                base(AXMLName) {
            FIdentities = new SBLists.ArrayList();
        }
        
        /// <summary>
        /// Children are freed before the list object itself, because once FIdentities is released
        /// they could no longer be reached.
        /// </summary>
        public override void Destroy() {
            ClearDigitalIdentities();
            object __tmp_14 = FIdentities;
            SBUtils.__Global.FreeAndNil(ref __tmp_14);
            FIdentities = ((SBLists.ArrayList)(__tmp_14));
            base.Destroy();
        }
        
        /// <summary>
        /// Runs the base clear first, then frees the owned identities; afterwards IsEmpty reports
        /// true.
        /// </summary>
        public override void Clear() {
            base.Clear();
            ClearDigitalIdentities();
        }
        
        /// <summary>
        /// Emptiness depends only on the number of identities, not on anything held by the base
        /// node.
        /// </summary>
        public override bool IsEmpty() {
            bool Result = default(bool);
            Result = (FIdentities.Count == 0);
            return Result;
        }
        
        /// <summary>
        /// Only element children with local name DigitalId are read; text, comments and other
        /// elements are skipped, and the namespace is not compared. This method does not clear
        /// FIdentities itself, so new items are appended to any already present.
        /// </summary>
        public override void LoadFromXML(SBXMLCore.TElXMLDOMElement Element, short ATSLVersion) {
            base.LoadFromXML(Element, ATSLVersion);
            for (SBXMLCore.TElXMLDOMNode Node = Element.FirstChild; (Node != null); Node = Node.NextSibling) {
                if (((Node.NodeType == ((int)(SBXMLDefs.TXMLNodeType.xntElement)))
                            && (Node.LocalName == "DigitalId"))) {
                    TElTSLDigitalIdentity Item = null;
                    try {
                        // If the child fails to parse, the half-built item is released and the
                        // exception is rethrown, so it never reaches the list. Items added before
                        // the failure stay in FIdentities.
                        Item = new TElTSLDigitalIdentity();
                        Item.LoadFromXML(((SBXMLCore.TElXMLDOMElement)(Node)), ATSLVersion);
                        FIdentities.Add(Item);
                    }
                    catch (System.Exception) {
                        object __tmp_15 = Item;
                        SBUtils.__Global.FreeAndNil(ref __tmp_15);
                        Item = ((TElTSLDigitalIdentity)(__tmp_15));
                        {
                            throw;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// The base builds this node's own element; each identity is then appended as a child in
        /// list order.
        /// </summary>
        public override SBXMLCore.TElXMLDOMElement SaveToXML(SBXMLCore.TElXMLDOMDocument Document, SBXMLCore.TElXMLCustomFormatter Formatter) {
            SBXMLCore.TElXMLDOMElement Result = default(SBXMLCore.TElXMLDOMElement);
            TElTSLDigitalIdentity Item;
            int i;
            int __for2;
            Result = base.SaveToXML(Document, Formatter);
            __for2 = (FIdentities.Count - 1);
            i = 0;
            if ((i <= __for2)) {
                __for2++;
                do {
                    Item = ((TElTSLDigitalIdentity)(FIdentities[i]));
                    // The child takes the container's version so its own SaveToXML picks the same
                    // namespace URI.
                    Item.FTSLVersion = FTSLVersion;
                    SBXMLCore.TElXMLCustomFormatter.AppendElement(Formatter, Result, Item, Document);
                    i++;
                }
                while (!(i == __for2));
            }
            return Result;
        }
        
        /// <summary>
        /// Returns true as soon as one identity accepts SubjectCert and stops there; an empty list,
        /// or one where no identity matches, gives false.
        /// </summary>
        public bool IsValid(SBX509.TElX509Certificate SubjectCert) {
            bool Result = default(bool);
            TElTSLDigitalIdentity Item;
            int i;
            int __for2;
            __for2 = (FIdentities.Count - 1);
            i = 0;
            if ((i <= __for2)) {
                __for2++;
                do {
                    Item = ((TElTSLDigitalIdentity)(FIdentities[i]));
                    if (Item.IsValid(SubjectCert)) {
                        Result = true;
                        return Result;
                    }
                    i++;
                }
                while (!(i == __for2));
            }
            Result = false;
            return Result;
        }

        public int Count {
            get {
                return GetCount();
            }
        }
        
        /// <summary>
        /// The IndexerName attribute exposes this indexer under the name DigitalIdentities to
        /// languages that see indexers as named properties.
        /// </summary>
        [System.Runtime.CompilerServices.IndexerName("DigitalIdentities")]
        public TElTSLDigitalIdentity this[int Index] {
            get {
                return GetDigitalIdentity(Index);
            }
        }
    }

    /// <summary>
    /// One DigitalId entry. It can carry a certificate, a subject name, a key value, a subject key
    /// identifier and an Other block. Only the certificate is used in IsValid.
    /// </summary>
    public class TElTSLDigitalIdentity : TElTSLNode {

        /// <summary>
        /// Raw certificate bytes as decoded from base64. An empty array means no certificate is
        /// present, and GetX509Certificate and IsValid both check for that first.
        /// </summary>
        protected internal byte[] FX509CertificateData;

        /// <summary>
        /// Cached parsed form of FX509CertificateData. It is created on first access and refreshed
        /// only when FX509CertificateDataUpdated is set.
        /// </summary>
        protected internal SBX509.TElX509Certificate FX509Certificate;

        protected internal string FX509SubjectName;

        /// <summary>
        /// Key value parsed from XML. It is freed only when FOwnKeyValue says this object created
        /// it.
        /// </summary>
        protected internal SBXMLSec.TElXMLKeyInfoData FKeyValue;

        protected internal byte[] FX509SKI;

        protected internal TElTSLAnyType FOther;

        /// <summary>
        /// Set when new certificate bytes are loaded, so the next read of X509Certificate parses
        /// them again instead of returning the stale cache.
        /// </summary>
        protected internal bool FX509CertificateDataUpdated;

        /// <summary>
        /// True only after LoadFromXML got a non-null key value from LoadKeyValueFromXML. Clear and
        /// Destroy use it to decide whether to free FKeyValue or only drop the reference.
        /// </summary>
        protected internal bool FOwnKeyValue;

        /// <summary>
        /// Lazy getter: returns null while there are no certificate bytes, builds the certificate
        /// object on first use, and parses only when the data-updated flag is set. For example,
        /// after LoadFromXML the first access parses and clears the flag, and a second access
        /// returns the same object without parsing again.
        /// </summary>
        protected internal SBX509.TElX509Certificate GetX509Certificate() {
            SBX509.TElX509Certificate Result = default(SBX509.TElX509Certificate);
            if (((FX509CertificateData == null) 
                        || (((System.Array)(FX509CertificateData)).Length == 0))) {
                Result = null;
                return Result;
            }
            if ((FX509Certificate == null)) {
                FX509Certificate = new SBX509.TElX509Certificate(null);
            }
            if (FX509CertificateDataUpdated) {
                FX509Certificate.LoadFromBuffer(FX509CertificateData, 0, ((int)(((System.Array)(FX509CertificateData)).Length)));
                FX509CertificateDataUpdated = false;
            }
            Result = FX509Certificate;
            return Result;
        }

        public TElTSLDigitalIdentity() : 
                this("DigitalId") {
        }

        /// <summary>
        /// Starts with empty byte arrays and string, no certificate or key value, and an owned,
        /// empty Other node named Other; the emptiness checks below rely on these starting values.
        /// </summary>
        public TElTSLDigitalIdentity(string AXMLName) : 
                base(AXMLName) {
            FX509CertificateData = SBUtils.__Global.EmptyArray();
            FX509Certificate = null;
            FX509CertificateDataUpdated = false;
            FX509SubjectName = SBStrUtils.__Global.EmptyString;
            FKeyValue = null;
            FOwnKeyValue = false;
            FX509SKI = SBUtils.__Global.EmptyArray();
            FOther = new SBTrustedListCore.TElTSLAnyType("Other");
        }

        /// <summary>
        /// Releases every owned part. FKeyValue is freed only when this object created it;
        /// otherwise the reference is just dropped so the real owner keeps it.
        /// </summary>
        public override void Destroy() {
            SBUtils.__Global.ReleaseArray(ref FX509CertificateData);
            object __tmp_17 = FX509Certificate;
            SBUtils.__Global.FreeAndNil(ref __tmp_17);
            FX509Certificate = ((SBX509.TElX509Certificate)(__tmp_17));
            SBUtils.__Global.ReleaseArray(ref FX509SKI);
            SBUtils.__Global.ReleaseString(ref FX509SubjectName);
            if (FOwnKeyValue) {
                object __tmp_18 = FKeyValue;
                SBUtils.__Global.FreeAndNil(ref __tmp_18);
                FKeyValue = ((SBXMLSec.TElXMLKeyInfoData)(__tmp_18));
            }
            else {
                FKeyValue = null;
            }
            object __tmp_19 = FOther;
            SBUtils.__Global.FreeAndNil(ref __tmp_19);
            FOther = ((TElTSLAnyType)(__tmp_19));
            base.Destroy();
        }

        /// <summary>
        /// Resets to the constructor state, except that FOther is cleared rather than replaced. The
        /// cached certificate is freed and the update flag reset, so the next X509Certificate read
        /// gives null until new bytes arrive. FOwnKeyValue is reset here, unlike in Destroy.
        /// </summary>
        public override void Clear() {
            SBUtils.__Global.ReleaseArray(ref FX509CertificateData);
            object __tmp_20 = FX509Certificate;
            SBUtils.__Global.FreeAndNil(ref __tmp_20);
            FX509Certificate = ((SBX509.TElX509Certificate)(__tmp_20));
            FX509CertificateDataUpdated = false;
            SBUtils.__Global.ReleaseArray(ref FX509SKI);
            SBUtils.__Global.ReleaseString(ref FX509SubjectName);
            if (FOwnKeyValue) {
                object __tmp_22 = FKeyValue;
                SBUtils.__Global.FreeAndNil(ref __tmp_22);
                FKeyValue = ((SBXMLSec.TElXMLKeyInfoData)(__tmp_22));
                FOwnKeyValue = false;
            }
            else {
                FKeyValue = null;
            }
            FOther.Clear();
        }

        /// <summary>
        /// Null or zero-length values count as absent. The node is empty only when every field is
        /// absent and FOther is empty too.
        /// </summary>
        public override bool IsEmpty() {
            bool Result = default(bool);
            Result = (((((((FX509CertificateData == null) 
                        || (((System.Array)(FX509CertificateData)).Length == 0)) 
                        && ((FX509SKI == null) 
                        || (((System.Array)(FX509SKI)).Length == 0))) 
                        && ((FX509SubjectName == null) 
                        || (FX509SubjectName.Length == 0))) 
                        && (FKeyValue == null)) 
                        && FOther.IsEmpty()));
            return Result;
        }

        /// <summary>
        /// Looks up each optional child separately. A field whose element is missing keeps its
        /// current value, so loading onto a non-cleared object can mix old and new data.
        /// </summary>
        public override void LoadFromXML(SBXMLCore.TElXMLDOMElement Element, short ATSLVersion) {
            SBXMLCore.TElXMLDOMElement NewElement;
            string NSURI;
            base.LoadFromXML(Element, ATSLVersion);
            // The TSL namespace depends on the version, so lookups for the X509Certificate,
            // X509SubjectName, X509SKI and Other elements match only children in that version's
            // namespace.
            NSURI = __Global.GetTSLNamespaceURI(ATSLVersion);
            NewElement = SBXMLUtils.__Global.FindChildElement(Element, "X509Certificate", NSURI);
            if ((NewElement != null)) {
                FX509CertificateData = SBXMLUtils.__Global.ConvertFromBase64String(SBXMLUtils.__Global.GetStrictTextFromXMLElement(NewElement));
                // Marks the new bytes so the cached certificate is parsed again on the next
                // access.
                FX509CertificateDataUpdated = true;
            }
            NewElement = SBXMLUtils.__Global.FindChildElement(Element, "X509SubjectName", NSURI);
            if ((NewElement != null)) {
                FX509SubjectName = SBXMLUtils.__Global.XMLStringToString(SBXMLUtils.__Global.GetStrictTextFromXMLElement(NewElement));
            }
            // KeyValue is found with a separate helper that takes no TSL namespace argument,
            // unlike the other children.
            NewElement = SBXMLSec.__Global.FindChildElementSig(Element, "KeyValue");
            if ((NewElement != null)) {
                FKeyValue = SBXMLSec.__Global.LoadKeyValueFromXML(NewElement);
                // Ownership is claimed only when parsing produced an object; a null result leaves
                // FOwnKeyValue unchanged.
                if ((FKeyValue != null)) {
                    FOwnKeyValue = true;
                }
            }
            NewElement = SBXMLUtils.__Global.FindChildElement(Element, "X509SKI", NSURI);
            if ((NewElement != null)) {
                FX509SKI = SBXMLUtils.__Global.ConvertFromBase64String(SBXMLUtils.__Global.GetStrictTextFromXMLElement(NewElement));
            }
            NewElement = SBXMLUtils.__Global.FindChildElement(Element, "Other", NSURI);
            if ((NewElement != null)) {
                FOther.LoadFromXML(NewElement, ATSLVersion);
            }
        }

        /// <summary>
        /// Writes children in a fixed order: certificate, subject name, key value, SKI, Other.
        /// Absent or empty fields are left out, so a fully empty identity gives just the bare
        /// element from the base.
        /// </summary>
        public override SBXMLCore.TElXMLDOMElement SaveToXML(SBXMLCore.TElXMLDOMDocument Document, SBXMLCore.TElXMLCustomFormatter Formatter) {
            SBXMLCore.TElXMLDOMElement Result = default(SBXMLCore.TElXMLDOMElement);
            SBXMLCore.TElXMLDOMElement NewElement;
            SBXMLCore.TElXMLDOMNode NewNode;
            string Text;
            string NSURI;
            Result = base.SaveToXML(Document, Formatter);
            // Uses the stored FTSLVersion, which the parent list sets just before calling this,
            // rather than a parameter.
            NSURI = __Global.GetTSLNamespaceURI(FTSLVersion);
            if (((FX509CertificateData != null) 
                        && (((System.Array)(FX509CertificateData)).Length > 0))) {
                NewElement = Document.CreateElementNS(NSURI, "X509Certificate");
                Text = SBXMLUtils.__Global.ConvertToBase64String(FX509CertificateData);
                // Base64 text is appended with strict text use, while the subject name below uses
                // tuNone.
                SBXMLCore.TElXMLCustomFormatter.AppendElementWithText(Formatter, Result, NewElement, Text, SBXMLDefs.TXMLTextUse.tuStrict);
            }
            if (((FX509SubjectName != null) 
                        && (FX509SubjectName.Length > 0))) {
                NewElement = Document.CreateElementNS(NSURI, "X509SubjectName");
                Text = SBXMLUtils.__Global.StringToXMLString(FX509SubjectName);
                SBXMLCore.TElXMLCustomFormatter.AppendElementWithText(Formatter, Result, NewElement, Text, SBXMLDefs.TXMLTextUse.tuNone);
            }
            // The key item is saved between Push and Pop on Result. If a formatter exists and the
            // node is an element, it is appended through the formatter; in every other case the
            // node is attached directly.
            if ((FKeyValue != null)) {
                SBXMLCore.TElXMLCustomFormatter.Push(Formatter, Result);
                NewNode = SBXMLSec.__Global.SaveKeyItemToXML(FKeyValue, Document, Formatter);
                SBXMLCore.TElXMLCustomFormatter.Pop(Formatter);
                if ((NewNode != null)) {
                    if (((Formatter != null) 
                                && (NewNode is SBXMLCore.TElXMLDOMElement))) {
                        SBXMLCore.TElXMLCustomFormatter.AppendElement(Formatter, Result, ((SBXMLCore.TElXMLDOMElement)(NewNode)));
                    }
                    else {
                        Result.AppendChild(NewNode);
                    }
                }
            }
            if (((FX509SKI != null) 
                        && (((System.Array)(FX509SKI)).Length > 0))) {
                NewElement = Document.CreateElementNS(NSURI, "X509SKI");
                Text = SBXMLUtils.__Global.ConvertToBase64String(FX509SKI);
                SBXMLCore.TElXMLCustomFormatter.AppendElementWithText(Formatter, Result, NewElement, Text, SBXMLDefs.TXMLTextUse.tuStrict);
            }
            // Other is written only when it has content, and it first takes this node's version.
            if (!(FOther.IsEmpty())) {
                FOther.FTSLVersion = FTSLVersion;
                SBXMLCore.TElXMLCustomFormatter.AppendElement(Formatter, Result, FOther, Document);
            }
            return Result;
        }

        /// <summary>
        /// Only a stored certificate counts. Subject name, SKI and key value are ignored here, so
        /// an identity without certificate bytes never validates anything.
        /// </summary>
        public bool IsValid(SBX509.TElX509Certificate SubjectCert) {
            bool Result = default(bool);
            if (((FX509CertificateData != null) 
                        && (((System.Array)(FX509CertificateData)).Length > 0))) {
                try {
                    // Reading the property may parse the bytes; parse errors and any errors from
                    // the checks below land in the catch and give false.
                    SBX509.TElX509Certificate C = X509Certificate;
                    // Both checks must pass: C must be recognised as the issuer of SubjectCert,
                    // and SubjectCert must validate against C. Evaluation stops at the first
                    // failure, so ValidateWithCA is skipped when the issuer check fails.
                    if (((C != null) 
                                && (SBCustomCertStorage.__Global.IsIssuerCertificate(SubjectCert, C, true) 
                                && SubjectCert.ValidateWithCA(C)))) {
                        Result = true;
                        return Result;
                    }
                }
                catch (System.Exception ) {
                }
            }
            Result = false;
            return Result;
        }
        
        public SBX509.TElX509Certificate X509Certificate {
            get {
                return GetX509Certificate();
            }
        }
    }
    
    /// <summary>
    /// Container of TElTSLTSPService children, written by default as a TSPServices element with one
    /// TSPService child per entry. Ownership, indexing, loading and saving follow the same pattern
    /// as TElTSLDigitalIdentityList.
    /// </summary>
    public class TElTSLTSPServices : TElTSLNode {
        
        protected internal SBLists.ArrayList FServices;

        /// <summary>
        /// Frees each service, nulls its slot, then empties the list; the guard skips the loop when
        /// there are no services.
        /// </summary>
        protected internal void ClearServices() {
            int i;
            int __for2;
            i = 0;
            __for2 = (FServices.Count - 1);
            if ((i <= __for2)) {
                __for2++;
                do {
                    ((TElTSLTSPService)(FServices[i])).Free();
                    FServices[i] = null;
                    i++;
                } while (!(i == __for2));
            }
            FServices.Clear();
        }

        protected internal int GetCount() {
            int Result = default(int);
            Result = FServices.Count;
            return Result;
        }

        /// <summary>
        /// Valid indexes run from 0 to Count-1; anything else throws EElTSLError with the index in
        /// its message.
        /// </summary>
        protected internal TElTSLTSPService GetTSPService(int Index) {
            TElTSLTSPService Result = default(TElTSLTSPService);
            if (((Index >= 0) 
                        && (Index < Count))) {
                Result = (FServices[Index] as TElTSLTSPService);
            }
            else {
                throw new EElTSLError(741379, "Index out of bounds ({0}).", new object[] {
                            Index});
            }
            return Result;
        }

        public TElTSLTSPServices() : 
                this("TSPServices") {
        }

        public TElTSLTSPServices(string AXMLName) : 
                base(AXMLName) {
            FServices = new SBLists.ArrayList();
        }

        /// <summary>
        /// Owned services are freed before the list that holds them.
        /// </summary>
        public override void Destroy() {
            ClearServices();
            object __tmp_24 = FServices;
            SBUtils.__Global.FreeAndNil(ref __tmp_24);
            FServices = ((SBLists.ArrayList)(__tmp_24));
            base.Destroy();
        }

        public override void Clear() {
            base.Clear();
            ClearServices();
        }

        public override bool IsEmpty() {
            bool Result = default(bool);
            Result = (FServices.Count == 0);
            return Result;
        }

        /// <summary>
        /// Reads only element children named TSPService. A child that fails to load is freed and
        /// the error rethrown, while services already added stay in the list.
        /// </summary>
        public override void LoadFromXML(SBXMLCore.TElXMLDOMElement Element, short ATSLVersion) {
            base.LoadFromXML(Element, ATSLVersion);
            for (SBXMLCore.TElXMLDOMNode Node = Element.FirstChild; (Node != null); Node = Node.NextSibling) {
                if (((Node.NodeType == ((int)(SBXMLDefs.TXMLNodeType.xntElement))) 
                            && (Node.LocalName == "TSPService"))) {
                    TElTSLTSPService Item = null;
                    try {
                        Item = new TElTSLTSPService();
                        Item.LoadFromXML(((SBXMLCore.TElXMLDOMElement)(Node)), ATSLVersion);
                        FServices.Add(Item);
                    }
                    catch (System.Exception) {
                        object __tmp_25 = Item;
                        SBUtils.__Global.FreeAndNil(ref __tmp_25);
                        Item = ((TElTSLTSPService)(__tmp_25));
                        {
                            throw;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each service is given this container's version before being appended, so the namespace
        /// stays the same down the tree.
        /// </summary>
        public override SBXMLCore.TElXMLDOMElement SaveToXML(SBXMLCore.TElXMLDOMDocument Document, SBXMLCore.TElXMLCustomFormatter Formatter) {
            SBXMLCore.TElXMLDOMElement Result = default(SBXMLCore.TElXMLDOMElement);
            Result = base.SaveToXML(Document, Formatter);
            int i;
            int __for2;
            __for2 = (FServices.Count - 1);
            i = 0;
            if ((i <= __for2)) {
                __for2++;
                do {
                    TElTSLTSPService Item = ((TElTSLTSPService)(FServices[i]));
                    Item.FTSLVersion = FTSLVersion;
                    SBXMLCore.TElXMLCustomFormatter.AppendElement(Formatter, Result, Item, Document);
                    i++;
                } while (!(i == __for2));
            }
            return Result;
        }

        public int Count {
            get {
                return GetCount();
            }
        }
        
        /// <summary>
        /// Exposed to other languages as the TSPServices indexer.
        /// </summary>
        [System.Runtime.CompilerServices.IndexerName("TSPServices")]
        public TElTSLTSPService this[int Index] {
            get {
                return GetTSPService(Index);
            }
        }
    }

    /// <summary>
    /// Container of TElTSLServiceHistoryInstance children, written by default as a ServiceHistory
    /// element with one ServiceHistoryInstance child per entry. Its lifecycle matches the other
    /// list containers in this namespace.
    /// </summary>
    public class TElTSLServiceHistory : TElTSLNode {

        protected internal SBLists.ArrayList FInstances;

        /// <summary>
        /// Frees every owned history instance before emptying the list, so no freed object stays
        /// reachable through FInstances.
        /// </summary>
        protected internal void ClearInstances() {
            int i;
            int __for2;
            i = 0;
            __for2 = (FInstances.Count - 1);
            if ((i <= __for2)) {
                __for2++;
                do {
                    ((TElTSLServiceHistoryInstance)(FInstances[i])).Free();
                    FInstances[i] = null;
                    i++;
                } while (!(i == __for2));
            }
            FInstances.Clear();
        }

        protected internal int GetCount() {
            int Result = default(int);
            Result = FInstances.Count;
            return Result;
        }

        /// <summary>
        /// Bounds-checked access: indexes outside 0 to Count-1 throw EElTSLError rather than
        /// reaching the list.
        /// </summary>
        protected internal TElTSLServiceHistoryInstance GetServiceHistoryInstance(int Index) {
            TElTSLServiceHistoryInstance Result = default(TElTSLServiceHistoryInstance);
            if (((Index >= 0) 
                        && (Index < Count))) {
                Result = (FInstances[Index] as TElTSLServiceHistoryInstance);
            }
            else {
                throw new EElTSLError(741379, "Index out of bounds ({0}).", new object[] {
                            Index});
            }
            return Result;
        }

        public TElTSLServiceHistory() : 
                this("ServiceHistory") {
        }

        public TElTSLServiceHistory(string AXMLName) : 
                base(AXMLName) {
            FInstances = new SBLists.ArrayList();
        }

        /// <summary>
        /// Frees the instances first, then the list, then runs the base teardown.
        /// </summary>
        public override void Destroy() {
            ClearInstances();
            object __tmp_27 = FInstances;
            SBUtils.__Global.FreeAndNil(ref __tmp_27);
            FInstances = ((SBLists.ArrayList)(__tmp_27));
            base.Destroy();
        }

        public override void Clear() {
            base.Clear();
            ClearInstances();
        }

        public override bool IsEmpty() {
            bool Result = default(bool);
            Result = (FInstances.Count == 0);
            return Result;
        }

        /// <summary>
        /// Only ServiceHistoryInstance element children are read, in document order. On a parse
        /// failure the new instance is released and the exception passes on.
        /// </summary>
        public override void LoadFromXML(SBXMLCore.TElXMLDOMElement Element, short ATSLVersion) {
            base.LoadFromXML(Element, ATSLVersion);
            for (SBXMLCore.TElXMLDOMNode Node = Element.FirstChild; (Node != null); Node = Node.NextSibling) {
                if (((Node.NodeType == ((int)(SBXMLDefs.TXMLNodeType.xntElement))) 
                            && (Node.LocalName == "ServiceHistoryInstance"))) {
                    TElTSLServiceHistoryInstance Item = null;
                    try {
                        Item = new TElTSLServiceHistoryInstance();
                        Item.LoadFromXML(((SBXMLCore.TElXMLDOMElement)(Node)), ATSLVersion);
                        FInstances.Add(Item);
                    }
                    catch (System.Exception) {
                        object __tmp_28 = Item;
                        SBUtils.__Global.FreeAndNil(ref __tmp_28);
                        Item = ((TElTSLServiceHistoryInstance)(__tmp_28));
                        {
                            throw;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Appends each instance in stored order after passing down this node's version.
        /// </summary>
        public override SBXMLCore.TElXMLDOMElement SaveToXML(SBXMLCore.TElXMLDOMDocument Document, SBXMLCore.TElXMLCustomFormatter Formatter) {
            SBXMLCore.TElXMLDOMElement Result = default(SBXMLCore.TElXMLDOMElement);
            TElTSLServiceHistoryInstance Item;
            int i;
            int __for2;
            Result = base.SaveToXML(Document, Formatter);
            __for2 = (FInstances.Count - 1);
            i = 0;
            if ((i <= __for2)) {
                __for2++;
                do {
                    Item = ((TElTSLServiceHistoryInstance)(FInstances[i]));
                    Item.FTSLVersion = FTSLVersion;
                    SBXMLCore.TElXMLCustomFormatter.AppendElement(Formatter, Result, Item, Document);
                    i++;
                }
                while (!(i == __for2));
            }
            return Result;
        }

        public int Count {
            get {
                return GetCount();
            }
        }
        
        /// <summary>
        /// Exposed to other languages as the ServiceHistoryInstances indexer.
        /// </summary>
        [System.Runtime.CompilerServices.IndexerName("ServiceHistoryInstances")]
        public TElTSLServiceHistoryInstance this[int Index] {
            get {
                return GetServiceHistoryInstance(Index);
            }
        }
    }
    
    /// <summary>
    /// Holds a URI string and a URI type string under a caller-chosen element name. Only the
    /// constructor, teardown, emptiness check and read-only URI accessor are defined here.
    /// </summary>
    public class TElTSLAttributedURI : TElTSLNode {
        protected internal string FURI;

        protected internal string FURIType;

        /// <summary>
        /// No default constructor is defined, so every caller must supply the element name.
        /// </summary>
        public TElTSLAttributedURI(string AXMLName) : 
                base(AXMLName) {
            FURI = SBStrUtils.__Global.EmptyString;
            FURIType = SBStrUtils.__Global.EmptyString;
        }
        
        public override void Destroy() {
            SBUtils.__Global.ReleaseString(ref FURI);
            SBUtils.__Global.ReleaseString(ref FURIType);
            base.Destroy();
        }
        
        /// <summary>
        /// Runs the base clear, then releases both strings.
        /// </summary>
        public override void Clear() {
            base.Clear();
            SBUtils.__Global.ReleaseString(ref FURI);
            SBUtils.__Global.ReleaseString(ref FURIType);
        }
        
        /// <summary>
        /// Empty only when both the URI and its type are null or zero-length; a type with no URI
        /// still counts as content.
        /// </summary>
        public override bool IsEmpty() {
            bool Result = default(bool);
            Result = (((FURI == null) 
                        || (FURI.Length == 0)) 
                        && ((FURIType == null) 
                        || (FURIType.Length == 0)));
            return Result;
        }
        
        public string URI {
            get {
                return FURI;
            }
        }
    }
    
    /// <summary>
    /// Electronic address stored as a multi-language URI list. Its output form depends on the TSL
    /// version.
    /// </summary>
    public class TElTSLElectronicAddress : TElTSLMultiLangURIList {
        public TElTSLElectronicAddress() : 
                base("ElectronicAddress") {
        }
        
        /// <summary>
        /// For FTSLVersion 4 or 5 the inherited multi-language form is written unchanged. For any
        /// other version the URIs are copied into a temporary plain TElTSLURIList named
        /// ElectronicAddress and that list's output is used, so only each record's URI is carried
        /// over.
        /// </summary>
        public override SBXMLCore.TElXMLDOMElement SaveToXML(SBXMLCore.TElXMLDOMDocument Document, SBXMLCore.TElXMLCustomFormatter Formatter) {
            SBXMLCore.TElXMLDOMElement Result = default(SBXMLCore.TElXMLDOMElement);
            TElTSLURIList LocalElement;
            TElTSLMultiLangURI URIRecord;
            int i;
            int __for2;
            if (((FTSLVersion == 4) 
                        || (FTSLVersion == 5))) {
                Result = base.SaveToXML(Document, Formatter);
                return Result;
            }
            // The temporary list is freed in the finally block even if saving throws. The element
            // it produced is kept in FXMLElement and returned.
            LocalElement = new SBTrustedListCore.TElTSLURIList("ElectronicAddress");
            try {
                // The temporary list takes this node's version so it writes in the same namespace.
                LocalElement.FTSLVersion = FTSLVersion;
                __for2 = (Count - 1);
                i = 0;
                if ((i <= __for2)) {
                    __for2++;
                    do {
                        URIRecord = this[i];
                        LocalElement.Add(URIRecord.URI);
                        i++;
                    }
                    while (!(i == __for2));
                }
                FXMLElement = LocalElement.SaveToXML(Document, Formatter);
                Result = FXMLElement;
            }
            finally {
                object __tmp_32 = LocalElement;
                SBUtils.__Global.FreeAndNil(ref __tmp_32);
                LocalElement = ((TElTSLURIList)(__tmp_32));
            }
            return Result;
        }
    }
    
    /// <summary>
    /// Postal address with a language tag and five text parts. On output, street, locality and
    /// country are always written, while state and postal code appear only when set.
    /// </summary>
    public class TElTSLPostalAddress : TElTSLNode {

        protected internal string FLanguage;

        protected internal string FStreetAddress;

        protected internal string FLocality;

        protected internal string FStateOrProvince;

        protected internal string FPostalCode;

        protected internal string FCountryName;
        
        public TElTSLPostalAddress() : 
                this("PostalAddress") {
        }
        
        /// <summary>
        /// All parts start as empty strings, so IsEmpty is true for a freshly built address.
        /// </summary>
        public TElTSLPostalAddress(string AXMLName) : 
                base(AXMLName) {
            FLanguage = SBStrUtils.__Global.EmptyString;
            FStreetAddress = SBStrUtils.__Global.EmptyString;
            FLocality = SBStrUtils.__Global.EmptyString;
            FStateOrProvince = SBStrUtils.__Global.EmptyString;
            FPostalCode = SBStrUtils.__Global.EmptyString;
            FCountryName = SBStrUtils.__Global.EmptyString;
        }
        
        public override void Destroy() {
            SBUtils.__Global.ReleaseString(ref FLanguage);
            SBUtils.__Global.ReleaseString(ref FStreetAddress);
            SBUtils.__Global.ReleaseString(ref FLocality);
            SBUtils.__Global.ReleaseString(ref FStateOrProvince);
            SBUtils.__Global.ReleaseString(ref FPostalCode);
            SBUtils.__Global.ReleaseString(ref FCountryName);
            base.Destroy();
        }
        
        /// <summary>
        /// Runs the base clear, then releases all six strings.
        /// </summary>
        public override void Clear() {
            base.Clear();
            SBUtils.__Global.ReleaseString(ref FLanguage);
            SBUtils.__Global.ReleaseString(ref FStreetAddress);
            SBUtils.__Global.ReleaseString(ref FLocality);
            SBUtils.__Global.ReleaseString(ref FStateOrProvince);
            SBUtils.__Global.ReleaseString(ref FPostalCode);
            SBUtils.__Global.ReleaseString(ref FCountryName);
        }
        
        /// <summary>
        /// Empty only when the language and all five address parts are null or zero-length.
        /// </summary>
        public override bool IsEmpty() {
            bool Result = default(bool);
            Result = (((((((FLanguage == null) 
                        || (FLanguage.Length == 0)) 
                        && ((FStreetAddress == null) 
                        || (FStreetAddress.Length == 0))) 
                        && ((FLocality == null) 
                        || (FLocality.Length == 0))) 
                        && ((FStateOrProvince == null) 
                        || (FStateOrProvince.Length == 0))) 
                        && ((FPostalCode == null) 
                        || (FPostalCode.Length == 0))) 
                        && ((FCountryName == null) 
                        || (FCountryName.Length == 0)));
            return Result;
        }
        
        /// <summary>
        /// The language comes from the xml:lang attribute in the standard XML namespace. Each
        /// address part is read from its child element in the version's TSL namespace, and a
        /// missing child leaves that field as it was.
        /// </summary>
        public override void LoadFromXML(SBXMLCore.TElXMLDOMElement Element, short ATSLVersion) {
            SBXMLCore.TElXMLDOMElement NewElement;
            string NSURI;
            base.LoadFromXML(Element, ATSLVersion);
            FLanguage = SBXMLUtils.__Global.XMLStringToString(Element.GetAttributeNS("http://www.w3.org/XML/1998/namespace", "lang"));
            NSURI = __Global.GetTSLNamespaceURI(ATSLVersion);
            NewElement = SBXMLUtils.__Global.FindChildElement(Element, "StreetAddress", NSURI);
            if ((NewElement != null)) {
                FStreetAddress = SBXMLUtils.__Global.XMLStringToString(SBXMLUtils.__Global.GetStrictTextFromXMLElement(NewElement));
            }
            NewElement = SBXMLUtils.__Global.FindChildElement(Element, "Locality", NSURI);
            if ((NewElement != null)) {
                FLocality = SBXMLUtils.__Global.XMLStringToString(SBXMLUtils.__Global.GetStrictTextFromXMLElement(NewElement));
            }
            NewElement = SBXMLUtils.__Global.FindChildElement(Element, "StateOrProvince", NSURI);
            if ((NewElement != null)) {
                FStateOrProvince = SBXMLUtils.__Global.XMLStringToString(SBXMLUtils.__Global.GetStrictTextFromXMLElement(NewElement));
            }
            NewElement = SBXMLUtils.__Global.FindChildElement(Element, "PostalCode", NSURI);
            if ((NewElement != null)) {
                FPostalCode = SBXMLUtils.__Global.XMLStringToString(SBXMLUtils.__Global.GetStrictTextFromXMLElement(NewElement));
            }
            NewElement = SBXMLUtils.__Global.FindChildElement(Element, "CountryName", NSURI);
            if ((NewElement != null)) {
                FCountryName = SBXMLUtils.__Global.XMLStringToString(SBXMLUtils.__Global.GetStrictTextFromXMLElement(NewElement));
            }
        }

        /// <summary>
        /// Always sets xml:lang, even when FLanguage is empty. StreetAddress, Locality and
        /// CountryName are always appended, so an address with empty values still gives those three
        /// elements with empty text, while StateOrProvince and PostalCode are left out when empty.
        /// </summary>
        public override SBXMLCore.TElXMLDOMElement SaveToXML(SBXMLCore.TElXMLDOMDocument Document, SBXMLCore.TElXMLCustomFormatter Formatter) {
            SBXMLCore.TElXMLDOMElement Result = default(SBXMLCore.TElXMLDOMElement);
            SBXMLCore.TElXMLDOMElement NewElement;
            string NSURI;
            Result = base.SaveToXML(Document, Formatter);
            Result.SetAttributeNS("http://www.w3.org/XML/1998/namespace", "xml:lang", SBXMLUtils.__Global.StringToXMLString(FLanguage));
            NSURI = __Global.GetTSLNamespaceURI(FTSLVersion);
            NewElement = Document.CreateElementNS(NSURI, "StreetAddress");
            SBXMLCore.TElXMLCustomFormatter.AppendElementWithText(Formatter, Result, NewElement, SBXMLUtils.__Global.StringToXMLString(FStreetAddress), SBXMLDefs.TXMLTextUse.tuNone);
            NewElement = Document.CreateElementNS(NSURI, "Locality");
            SBXMLCore.TElXMLCustomFormatter.AppendElementWithText(Formatter, Result, NewElement, SBXMLUtils.__Global.StringToXMLString(FLocality), SBXMLDefs.TXMLTextUse.tuNone);
            // Optional parts are written only when non-empty.
            if (((FStateOrProvince != null) 
                        && (FStateOrProvince.Length > 0))) {
                NewElement = Document.CreateElementNS(NSURI, "StateOrProvince");
                SBXMLCore.TElXMLCustomFormatter.AppendElementWithText(Formatter, Result, NewElement, SBXMLUtils.__Global.StringToXMLString(FStateOrProvince), SBXMLDefs.TXMLTextUse.tuNone);
            }
            if (((FPostalCode != null) 
                        && (FPostalCode.Length > 0))) {
                NewElement = Document.CreateElementNS(NSURI, "PostalCode");
                SBXMLCore.TElXMLCustomFormatter.AppendElementWithText(Formatter, Result, NewElement, SBXMLUtils.__Global.StringToXMLString(FPostalCode), SBXMLDefs.TXMLTextUse.tuNone);
            }
            // CountryName is written last, after the optional parts, so the element order is
            // street, locality, state, postal code, country.
            NewElement = Document.CreateElementNS(NSURI, "CountryName");
            SBXMLCore.TElXMLCustomFormatter.AppendElementWithText(Formatter, Result, NewElement, SBXMLUtils.__Global.StringToXMLString(FCountryName), SBXMLDefs.TXMLTextUse.tuNone);
            return Result;
        }
    }

}
