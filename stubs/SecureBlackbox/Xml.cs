// Stand-in for SecureBlackbox (stubs/SecureBlackbox): the XML DOM, XML-DSig and XAdES classes.
// Own code written from the callers in 017 and 029. The DOM does its real work with System.Xml;
// the signer, the verifier and the XAdES processors are licence-guarded and refuse here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using SBBaseClasses;

namespace SBXMLCharsets
{
    /// <summary>
    /// Wraps System.Xml's document, node and element so that loading, XPath selection, tag and
    /// attribute lookup and saving do real work, with the codec deciding the encoding and byte
    /// order mark and no indenting. Wrappers are made anew on each read of DocumentElement,
    /// Attributes or a lookup, so two reads give different objects over the same node. The XML-DSig
    /// and XAdES types only hold the properties and lists the callers set. The signer, verifier and
    /// XAdES methods sign, verify and time-stamp nothing; they run the licence check, and
    /// SaveDetached throws.
    /// </summary>
    public class TElXMLCodec
    {
        /// <summary>Whether a byte order mark is written before the document.</summary>
        public bool WriteBOM { get; set; } = true;

        internal virtual Encoding GetEncoding() => new UTF8Encoding(WriteBOM);
    }

    public class TElXMLUTF8Codec : TElXMLCodec
    {
    }
}

namespace SBXMLCore
{
    using SBXMLCharsets;

    /// <summary>A node of a document (wraps System.Xml's node).</summary>
    public class TElXMLDOMNode : TSBDisposableBase
    {
        internal TElXMLDOMNode(XmlNode node)
        {
            Node = node;
        }

        internal XmlNode Node { get; set; }

        internal static TElXMLDOMNode Wrap(XmlNode node)
        {
            switch (node)
            {
                case null: return null;
                case XmlElement element: return new TElXMLDOMElement(element);
                default: return new TElXMLDOMNode(node);
            }
        }

        public string LocalName => Node?.LocalName;

        public string NamespaceURI => Node?.NamespaceURI;

        public string NodeValue
        {
            get => Node?.Value;
            set => Node.Value = value;
        }

        public TElXMLDOMNamedNodeMap Attributes => new TElXMLDOMNamedNodeMap(Node?.Attributes);

        /// <summary>Nodes matching an XPath 1.0 expression, in document order.</summary>
        public TElXMLNodeSet SelectNodes(string xpath)
        {
            var set = new TElXMLNodeSet();
            var found = Node?.SelectNodes(xpath);
            if (found != null)
            {
                foreach (XmlNode n in found)
                    set.Nodes.Add(Wrap(n));
            }
            return set;
        }
    }

    public class TElXMLDOMNamedNodeMap
    {
        private readonly XmlAttributeCollection _attributes;

        internal TElXMLDOMNamedNodeMap(XmlAttributeCollection attributes)
        {
            _attributes = attributes;
        }

        public TElXMLDOMNode GetNamedItem(string name) => TElXMLDOMNode.Wrap(_attributes?.GetNamedItem(name));
    }

    public class TElXMLDOMElement : TElXMLDOMNode
    {
        internal TElXMLDOMElement(XmlElement element) : base(element)
        {
        }

        internal XmlElement Element => (XmlElement)Node;

        public TElXMLDOMNodeList GetElementsByTagNameNS(string namespaceUri, string localName)
        {
            var list = new TElXMLDOMNodeList();
            foreach (XmlNode n in Element.GetElementsByTagName(localName, namespaceUri))
                list.Nodes.Add(Wrap(n));
            return list;
        }

        /// <summary>The first descendant element with this qualified name, or null.</summary>
        public TElXMLDOMNode FindNode(string name)
        {
            foreach (XmlNode n in Element.GetElementsByTagName(name))
                return Wrap(n);
            return null;
        }

        public void SetAttribute(string name, string value) => Element.SetAttribute(name, value);
    }

    public class TElXMLDOMNodeList
    {
        internal readonly List<TElXMLDOMNode> Nodes = new List<TElXMLDOMNode>();

        public int Length => Nodes.Count;

        public TElXMLDOMNode this[int index] => Nodes[index];
    }

    public class TElXMLNodeSetIndexer
    {
        private readonly TElXMLNodeSet _set;

        internal TElXMLNodeSetIndexer(TElXMLNodeSet set)
        {
            _set = set;
        }

        public TElXMLDOMNode this[int index] => _set[index];
    }

    /// <summary>Result of SelectNodes.</summary>
    public class TElXMLNodeSet : TSBDisposableBase
    {
        internal readonly List<TElXMLDOMNode> Nodes = new List<TElXMLDOMNode>();

        public int Count => Nodes.Count;

        public TElXMLDOMNode this[int index] => Nodes[index];

        public TElXMLNodeSetIndexer NodeDefault => new TElXMLNodeSetIndexer(this);
    }

    /// <summary>An XML document (wraps System.Xml's document, whitespace kept).</summary>
    public class TElXMLDOMDocument : TElXMLDOMNode
    {
        public TElXMLDOMDocument() : base(new XmlDocument { PreserveWhitespace = true })
        {
        }

        internal XmlDocument Document => (XmlDocument)Node;

        public TElXMLDOMElement DocumentElement =>
            Document.DocumentElement == null ? null : new TElXMLDOMElement(Document.DocumentElement);

        public void LoadFromStream(Stream stream)
        {
            Document.Load(stream);
        }

        public void SaveToStream(Stream stream)
        {
            SaveToStream(stream, 0, new TElXMLUTF8Codec());
        }

        public void SaveToStream(Stream stream, int options, TElXMLCodec codec)
        {
            var settings = new XmlWriterSettings
            {
                Encoding = (codec ?? new TElXMLUTF8Codec()).GetEncoding(),
                Indent = false,
                OmitXmlDeclaration = Document.FirstChild is not XmlDeclaration
            };
            using var writer = XmlWriter.Create(stream, settings);
            Document.Save(writer);
        }

        public TElXMLDOMNode CreateTextNode(string text) => Wrap(Document.CreateTextNode(text));
    }

    /// <summary>Base of the signature's elements.</summary>
    public class TElXMLCustomElement : TSBDisposableBase
    {
        public string ID { get; set; }
    }
}

namespace SBXMLTransform
{
    public class TElXMLTransform : TSBDisposableBase
    {
    }

    public class TElXMLEnvelopedSignatureTransform : TElXMLTransform
    {
    }

    public class TElXMLNamespaceMap
    {
        internal readonly Dictionary<string, string> Map = new Dictionary<string, string>();

        public void AddNamespace(string prefix, string uri) => Map[prefix] = uri;
    }

    public class TElXMLXPathTransform : TElXMLTransform
    {
        public string XPath { get; set; }

        public TElXMLNamespaceMap NamespaceMap { get; } = new TElXMLNamespaceMap();
    }

    public class TElXMLTransformChain : TSBDisposableBase
    {
        internal readonly List<TElXMLTransform> Transforms = new List<TElXMLTransform>();

        public int Count => Transforms.Count;

        public int Add(TElXMLTransform transform)
        {
            Transforms.Add(transform);
            return Transforms.Count - 1;
        }
    }
}

namespace SBXMLSec
{
    using SBXMLCore;
    using SBXMLTransform;

    public class TElXMLKeyInfoData : TSBDisposableBase
    {
    }

    public class TElXMLKeyInfoX509Data : TElXMLKeyInfoData
    {
        public TElXMLKeyInfoX509Data(bool ownCertificate)
        {
        }

        public SBX509.TElX509Certificate Certificate { get; set; }
    }

    public class TElXMLReference : TSBDisposableBase
    {
        public string ID { get; set; }
        public string URI { get; set; }
        public string RefType { get; set; }
        public TElXMLDOMNode URINode { get; set; }
        public short DigestMethod { get; set; }
        public byte[] DigestValue { get; set; }
        public TElXMLTransformChain TransformChain { get; } = new TElXMLTransformChain();
    }

    public class TElXMLReferenceList : TSBDisposableBase
    {
        private readonly List<TElXMLReference> _references = new List<TElXMLReference>();

        public int Count => _references.Count;

        public TElXMLReference this[int index] => _references[index];

        public int Add(TElXMLReference reference)
        {
            _references.Add(reference);
            return _references.Count - 1;
        }

        public void Clear() => _references.Clear();
    }
}

namespace SBXMLSig
{
    using SBXMLAdESIntf;
    using SBXMLCore;
    using SBXMLSec;

    public class TElXMLSignatureValue : TElXMLCustomElement
    {
    }

    public class TElXMLSignedInfo : TElXMLCustomElement
    {
        /// <summary>Reference to the XAdES signed properties.</summary>
        public TElXMLReference SigPropRef { get; } = new TElXMLReference();
    }

    public class TElXMLObject : TElXMLCustomElement
    {
        public string Encoding { get; set; }
        public string MimeType { get; set; }
        public List<TElXMLDOMNode> DataList { get; } = new List<TElXMLDOMNode>();
    }

    public class TElXMLObjectList : TSBDisposableBase
    {
        private readonly List<TElXMLObject> _objects = new List<TElXMLObject>();

        public int Count => _objects.Count;

        public int Add(TElXMLObject value)
        {
            _objects.Add(value);
            return _objects.Count - 1;
        }
    }

    /// <summary>The ds:Signature element being built or read.</summary>
    public class TElXMLSignature : TElXMLCustomElement
    {
        public string SignaturePrefix { get; set; } = "ds";
        public TElXMLSignedInfo SignedInfo { get; } = new TElXMLSignedInfo();
        public TElXMLSignatureValue SignatureValue { get; } = new TElXMLSignatureValue();
        public TElXMLObjectList Objects { get; } = new TElXMLObjectList();
    }

    public class TElXMLSigProcessor : TSBDisposableBase
    {
        public TElXMLKeyInfoData KeyData { get; set; }

        public TElXMLSignature Signature { get; protected set; } = new TElXMLSignature();
    }

    /// <summary>Builds an XML signature. Computing, generating and saving are licence-guarded.</summary>
    public class TElXMLSigner : TElXMLSigProcessor
    {
        public short SignatureType { get; set; }
        public short CanonicalizationMethod { get; set; }
        public short SignatureMethodType { get; set; }
        public short SignatureMethod { get; set; }
        public short MACMethod { get; set; }
        public string KeyName { get; set; }
        public bool IncludeKey { get; set; }
        public TElXMLReferenceList References { get; set; } = new TElXMLReferenceList();
        public TElXAdESSigner XAdESProcessor { get; set; }

        /// <summary>
        /// This and the next three methods do nothing beyond the licence check. No reference digest
        /// or signature value is computed, and no ds:Signature element is written into the
        /// document. SecureBlackbox's signer computes these and writes the element.
        /// </summary>
        public void UpdateReferencesDigest() => SBUtils.__Global.CheckLicenseKey();

        public void GenerateSignature() => SBUtils.__Global.CheckLicenseKey();

        public void Save(ref TElXMLDOMNode node) => SBUtils.__Global.CheckLicenseKey();

        public void SaveEnveloped(TElXMLDOMElement node) => SBUtils.__Global.CheckLicenseKey();

        /// <summary>
        /// This always throws the exception that LicenseError returns, where SecureBlackbox returns
        /// the detached signature document.
        /// </summary>
        public TElXMLDOMDocument SaveDetached() => throw SBUtils.__Global.LicenseError();
    }

    /// <summary>Reads an XML signature; loading is licence-guarded.</summary>
    public class TElXMLVerifier : TElXMLSigProcessor
    {
        public TElXAdESVerifier XAdESProcessor { get; set; }

        /// <summary>
        /// Only the licence check runs, so Signature is never filled from the element.
        /// SecureBlackbox parses the signature here.
        /// </summary>
        public void Load(TElXMLDOMElement signatureElement) => SBUtils.__Global.CheckLicenseKey();
    }
}

namespace SBXMLAdES
{
    using SBXMLCore;

    public class TElXMLItemList<T> : TSBDisposableBase
    {
        private readonly List<T> _items = new List<T>();

        public int Count => _items.Count;

        public T this[int index] => _items[index];

        public int Add(T item)
        {
            _items.Add(item);
            return _items.Count - 1;
        }
    }

    public class TElXMLObjectIdentifier
    {
        public string Identifier { get; set; }
    }

    public class TElXMLCommitmentTypeIndication : TSBDisposableBase
    {
        public TElXMLCommitmentTypeIndication(short xadesVersion)
        {
        }

        public bool AllSignedDataObjects { get; set; }
        public TElXMLObjectIdentifier CommitmentTypeId { get; } = new TElXMLObjectIdentifier();
    }

    public class TElXMLDataObjectFormat : TSBDisposableBase
    {
        public TElXMLDataObjectFormat(int xadesVersion)
        {
        }

        public string MimeType { get; set; }
        public string Description { get; set; }
        public string ObjectReference { get; set; }
    }

    public class TElXMLAnyType : TSBDisposableBase
    {
        public TElXMLAnyType(int xadesVersion)
        {
        }

        public TElXMLDOMNode Value { get; set; }
    }

    public class TElXMLSignatureProductionPlace : TSBDisposableBase
    {
        public TElXMLSignatureProductionPlace(short xadesVersion)
        {
        }

        public string City { get; set; }
        public string CountryName { get; set; }
    }

    public class TElXMLSignedDataObjectProperties
    {
        public TElXMLItemList<TElXMLCommitmentTypeIndication> CommitmentTypeIndications { get; } = new TElXMLItemList<TElXMLCommitmentTypeIndication>();
        public TElXMLItemList<TElXMLDataObjectFormat> DataObjectFormats { get; } = new TElXMLItemList<TElXMLDataObjectFormat>();
    }

    public class TElXMLSignerRole
    {
        public TElXMLItemList<TElXMLAnyType> ClaimedRoles { get; } = new TElXMLItemList<TElXMLAnyType>();
    }

    public class TElXMLSignedSignatureProperties
    {
        public TElXMLSignerRole SignerRole { get; } = new TElXMLSignerRole();
    }

    public class TElXMLSignedProperties
    {
        public TElXMLSignedDataObjectProperties SignedDataObjectProperties { get; } = new TElXMLSignedDataObjectProperties();
        public TElXMLSignedSignatureProperties SignedSignatureProperties { get; } = new TElXMLSignedSignatureProperties();
    }

    public class TElXMLUnsignedSignatureProperties
    {
        public string ID { get; set; }
    }

    public class TElXMLUnsignedProperties
    {
        public string ID { get; set; }
        public TElXMLUnsignedSignatureProperties UnsignedSignatureProperties { get; } = new TElXMLUnsignedSignatureProperties();
    }

    public class TElXMLQualifyingProperties
    {
        public string XAdESPrefix { get; set; }
        public TElXMLSignedProperties SignedProperties { get; } = new TElXMLSignedProperties();
        public TElXMLUnsignedProperties UnsignedProperties { get; } = new TElXMLUnsignedProperties();
    }
}

namespace SBXMLAdESIntf
{
    using SBCustomCertStorage;
    using SBTSPClient;
    using SBXMLAdES;
    using SBXMLSig;

    /// <summary>Base of the XAdES signer and verifier; time-stamping is licence-guarded.</summary>
    public abstract class TElXAdESProcessor : TSBDisposableBase
    {
        /// <summary>XAdES form (BES, T, ...); a field, as the program writes it by reflection.</summary>
        protected internal short FXAdESForm;

        public short XAdESForm
        {
            get => FXAdESForm;
            set => FXAdESForm = value;
        }

        public bool IgnoreTimestampFailure { get; set; }

        public TElCustomTSPClient TSPClient { get; set; }

        public TElXMLQualifyingProperties QualifyingProperties { get; protected set; } = new TElXMLQualifyingProperties();

        /// <summary>Requests a signature time-stamp from the TSA; 0 on success.</summary>
        public int AddSignatureTimestamp(TElCustomTSPClient tspClient)
        {
            // After the licence check, no request goes to the TSA and 0 is returned with nothing
            // added. SecureBlackbox requests and embeds a time-stamp.
            SBUtils.__Global.CheckLicenseKey();
            return 0;
        }
    }

    /// <summary>Builds the XAdES qualifying properties; Generate is licence-guarded.</summary>
    public class TElXAdESSigner : TElXAdESProcessor
    {
        public short XAdESVersion { get; set; }
        public int Included { get; set; }
        public TElXMLSignatureProductionPlace ProductionPlace { get; set; } = new TElXMLSignatureProductionPlace(3);
        public TElCustomCertStorage SigningCertificates { get; set; }
        public DateTime SigningTime { get; set; }
        public short SigningCertificatesDigestMethod { get; set; }
        public short SignedPropertiesReferenceDigestMethod { get; set; }

        /// <summary>
        /// Neither overload builds any qualifying properties. QualifyingProperties keeps whatever
        /// the caller set.
        /// </summary>
        public void Generate() => SBUtils.__Global.CheckLicenseKey();

        public void Generate(int xadesForm) => SBUtils.__Global.CheckLicenseKey();
    }

    /// <summary>Reads XAdES properties; adding a countersignature is licence-guarded.</summary>
    public class TElXAdESVerifier : TElXAdESProcessor
    {
        public void AddCounterSignature(TElXMLSigner signer) => SBUtils.__Global.CheckLicenseKey();
    }
}
