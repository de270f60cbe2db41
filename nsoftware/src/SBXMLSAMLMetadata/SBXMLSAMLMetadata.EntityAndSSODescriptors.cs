/*
 * Reads and writes SAML 2.0 metadata descriptors, converting between an XML DOM and object trees.
 * DetectType sorts a root element into a single entity or a group of entities.
 * TElSAMLEntityDescriptorElement holds one entity with its optional signature, extensions, role
 * descriptors, organization, contacts and extra metadata locations, and two descriptor classes
 * layer single sign-on services on top of an inherited role descriptor. Each LoadFromXML first
 * clears itself or calls the inherited loader, then fills its own fields and lists from child
 * elements, while each SaveToXML lets the base build the element and appends its own children in
 * schema order. Cleanup empties owned content but keeps the list containers so Clear leaves an
 * instance reusable, and Destroy also frees the containers before calling the base.
 */
using System;
using System.Security;
using System.Security.Cryptography;
using System.Xml;
using _Type_ = System.Int32;
using Boolean = System.Boolean;
using Byte = System.Byte;
using SByte = System.SByte;
using Int16 = System.Int16;
using UInt16 = System.UInt16;
using Int32 = System.Int32;
using UInt32 = System.UInt32;
using Int64 = System.Int64;
using UInt64 = System.UInt64;
using Single = System.Single;
using Double = System.Double;
using DateTime = System.DateTime;
using Decimal = System.Decimal;
using SBUtils;
using SBStrUtils;
using SBConstants;
using SBX509;
using SBLists;
using SBStringList;
using SBMath;
using SBDumper;
using SBXMLCore;
using SBXML;
using SBXMLUtils;
using SBXMLDefs;
using SBXMLConsts;
using SBXMLTransform;
using SBXMLSec;
using SBXMLSig;
using SBXMLEnc;
using SBXMLSAMLCore;
using SBXMLSAMLMetadata;
namespace SBXMLSAMLMetadata
{
  /* TElSAMLMetadataRootElement */
  public class TElSAMLMetadataRootElement : TElSAMLElement
  {
    /// <summary>
    /// Classifies by local name alone, so the namespace is never checked: an element named
    /// EntityDescriptor in any namespace counts as a single entity, and any other name yields
    /// mretUnknown. Element must not be null, since its LocalName is read without a check.
    /// </summary>
    public static TSBSAMLMetaRootElementType DetectType(TElXMLDOMElement Element)
    {
      TSBSAMLMetaRootElementType Result = TSBSAMLMetaRootElementType.mretUnknown;
      if (SBStrUtils.__Global.StringEquals(Element.LocalName, "EntityDescriptor"))
        Result = TSBSAMLMetaRootElementType.mretSingleEntity;
      else
        if (SBStrUtils.__Global.StringEquals(Element.LocalName, "EntitiesDescriptor"))
          Result = TSBSAMLMetaRootElementType.mretMultipleEntities;
      return Result;
    }
  } /* TElSAMLMetadataRootElement */


  /* TElSAMLEntityDescriptorElement */
  public class TElSAMLEntityDescriptorElement : TElSAMLMetadataRootElement
  {
    /// <summary>
    /// Local name that LoadFromXML requires and SaveToXML writes; Cleanup leaves it alone so Clear
    /// keeps it, and only Destroy releases it.
    /// </summary>
    protected string FElementName;
    /// <summary>
    /// Set when a Signature child is loaded or through Signed; together with a signature handler it
    /// decides whether SaveToXML signs the output.
    /// </summary>
    protected bool FSigned;
    protected string FID;
    /// <summary>
    /// EmptyDateTime marks the value as absent; SaveToXML compares against it to decide whether
    /// validUntil is written.
    /// </summary>
    protected DateTime FValidUntil;
    protected string FCacheDuration;
    protected TElXMLSignature FSignature;
    /// <summary>
    /// Holds TElSAMLElement wrappers for the foreign-namespace children of Extensions, in document
    /// order.
    /// </summary>
    protected ArrayList FExtensions;
    protected string FEntityID;
    /// <summary>
    /// When set, SaveToXML writes it in place of FDescriptors, matching LoadFromXML, which reads
    /// role descriptors only when no AffiliationDescriptor exists.
    /// </summary>
    protected TElSAMLAffiliationDescriptorElement FAffiliationDescriptor;
    /// <summary>
    /// Role descriptors of mixed classes in document order; every item is saved through the
    /// TElSAMLElement base type.
    /// </summary>
    protected ArrayList FDescriptors;
    protected TElSAMLOrganizationElement FOrganization;
    protected ArrayList FContactPersons;
    protected ArrayList FAdditionalMetadataLocations;
    /// <summary>
    /// Resets each loaded value and passes the four lists to FreeList while keeping the ArrayList
    /// objects, so the instance can be loaded again after Clear. The Obj round trip is needed
    /// because a ref parameter of type object takes only a variable of exactly that type, and the
    /// result is cast back into the field.
    /// </summary>
    private void Cleanup()
    {
      SBUtils.__Global.ReleaseString(ref FEntityID);
      SBUtils.__Global.ReleaseString(ref FID);
      FValidUntil = SBUtils.__Global.EmptyDateTime();
      SBUtils.__Global.ReleaseString(ref FCacheDuration);
      object Obj = FSignature;
      SBUtils.__Global.FreeAndNil(ref Obj);
      FSignature = (TElXMLSignature) Obj;
      FSigned = false;
      Obj = FAffiliationDescriptor;
      SBUtils.__Global.FreeAndNil(ref Obj);
      FAffiliationDescriptor = (TElSAMLAffiliationDescriptorElement) Obj;
      Obj = FOrganization;
      SBUtils.__Global.FreeAndNil(ref Obj);
      FOrganization = (TElSAMLOrganizationElement) Obj;
      SBXMLSAMLCore.__Global.FreeList(FExtensions);
      SBXMLSAMLCore.__Global.FreeList(FDescriptors);
      SBXMLSAMLCore.__Global.FreeList(FContactPersons);
      SBXMLSAMLCore.__Global.FreeList(FAdditionalMetadataLocations);
    }

    /// <summary>
    /// Starts with empty strings, an empty date and empty lists, so SaveToXML on a fresh instance
    /// writes an element with an empty entityID and no children.
    /// </summary>
    public TElSAMLEntityDescriptorElement() : base()
    {
      FElementName = "EntityDescriptor";
      FID = SBStrUtils.__Global.EmptyString;
      FEntityID = SBStrUtils.__Global.EmptyString;
      FValidUntil = SBUtils.__Global.EmptyDateTime();
      FCacheDuration = SBStrUtils.__Global.EmptyString;
      FSignature = null;
      FExtensions = new ArrayList();
      FDescriptors = new ArrayList();
      FContactPersons = new ArrayList();
      FAdditionalMetadataLocations = new ArrayList();
    }

    /// <summary>
    /// Cleanup runs first so list contents are handled before the containers themselves go through
    /// FreeAndNil; base.Destroy runs after all of this class's fields are released.
    /// </summary>
    public override void Destroy()
    {
      Cleanup();
      SBUtils.__Global.ReleaseString(ref FElementName);
      object Obj = FExtensions;
      SBUtils.__Global.FreeAndNil(ref Obj);
      FExtensions = (ArrayList) Obj;
      Obj = FDescriptors;
      SBUtils.__Global.FreeAndNil(ref Obj);
      FDescriptors = (ArrayList) Obj;
      Obj = FContactPersons;
      SBUtils.__Global.FreeAndNil(ref Obj);
      FContactPersons = (ArrayList) Obj;
      Obj = FAdditionalMetadataLocations;
      SBUtils.__Global.FreeAndNil(ref Obj);
      FAdditionalMetadataLocations = (ArrayList) Obj;
      base.Destroy();
    }

    public override void Clear()
    {
      Cleanup();
      base.Clear();
    }

    /// <summary>
    /// Replaces the whole state from Element: it validates the element, clears old content, handles
    /// the signature, reads attributes, then reads child elements by kind.
    /// </summary>
    public override void LoadFromXML(TElXMLDOMElement Element)
    {
      // The InnerXML string is built only when a dumper exists with a level above ddlNone and the
      // element is not null.
      if ((SBDumper.__Global.Dumper != null) && SBDumper.__Global.Dumper.Level > TSBDumperDetailLevel.ddlNone && Element != null)
        SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "SAMLCommon",
          "SBXMLSAMLMetadata", "TElSAMLEntityDescriptorElement", "LoadFromXML", "Element: " + Element.InnerXML);
      if (Element == null)
        throw new EElSAMLError(725003, "No XML element available.");
      // Only the local name is compared, so a matching name in another namespace passes.
      if (Element.LocalName != FElementName)
        throw new EElSAMLError(725009, "Invalid XML element.");
      
      // Clearing before loading keeps a second load from appending to the lists filled by the
      // first.
      Clear();
      FXMLElement = Element;
      // Only a child in the xmldsig namespace counts as a signature.
      TElXMLDOMElement SignatureElement = SBXMLSAMLCore.__Global.SamlFindChildElement(Element, "Signature",
        "http://www.w3.org/2000/09/xmldsig#");
      if (SignatureElement != null)
      {
        // FSigned stays set even without a signature handler, so a later SaveToXML with a handler
        // attached signs the element again.
        FSigned = true;
        FSignature = new TElXMLSignature();
        FSignature.LoadFromXML(SignatureElement);
        // Verification runs only when the handler is a TElSAMLSignatureHandler; a failed Unprotect
        // aborts the load with an exception, leaving FSignature and FSigned already set. The out
        // parameter overwrites SignatureElement, which is reassigned below anyway.
        if (FHandler != null && FHandler is TElSAMLSignatureHandler &&
          !FHandler.Unprotect(Element.OwnerDocument, Element, out SignatureElement))
          throw new EElSAMLError("Element signature is invalid");
      }
      TElXMLDOMNode AttribNode;
      // entityID is the one required attribute; without it the load fails with error 725009 after
      // the signature has already been processed.
      AttribNode = Element.Attributes.GetNamedItem("entityID");
      if (AttribNode != null)
        FEntityID = ((TElXMLDOMAttr) AttribNode).Value;
      else
        throw new EElSAMLError(725009, "Invalid XML element.");

      // When validUntil is absent, FValidUntil keeps the empty date set by Clear, so SaveToXML
      // will not write it.
      AttribNode = Element.Attributes.GetNamedItem("validUntil");
      if (AttribNode != null)
        FValidUntil = SBXMLUtils.__Global.XMLStringToDateTime(((TElXMLDOMAttr) AttribNode).Value);

      AttribNode = Element.Attributes.GetNamedItem("cacheDuration");
      if (AttribNode != null)
        FCacheDuration = ((TElXMLDOMAttr) AttribNode).Value;

      AttribNode = Element.Attributes.GetNamedItem("ID");
      if (AttribNode != null)
        FID = ((TElXMLDOMAttr) AttribNode).Value;

      // SignatureElement serves as a general holder for each looked-up child from here on.
      SignatureElement = SBXMLSAMLCore.__Global.SamlFindChildElement(Element, "Extensions", "urn:oasis:names:tc:SAML:2.0:metadata");
      TElSAMLElement Item;
      if (SignatureElement != null)
      {
        _Type_ I;
        TElXMLDOMNode Node;
        {
          I = 0;
          Node = SignatureElement.FirstChild;
          while (Node != null)
          {
            // Only element children outside the metadata namespace become extensions; text,
            // comments and metadata-namespace elements inside Extensions are skipped.
            if ((Node is TElXMLDOMElement) && Node.NamespaceURI != "urn:oasis:names:tc:SAML:2.0:metadata")
            {
              Item = new TElSAMLElement();
              Item.LoadFromXML(Node as TElXMLDOMElement);
              FExtensions.Add(Item);
            }
            Node = Node.NextSibling;
            I++;
          }
        }
      }
      // AffiliationDescriptor and the role descriptors are alternatives: when an affiliation
      // exists, no role descriptor is read even if some are present.
      SignatureElement = SBXMLSAMLCore.__Global.SamlFindChildElement(Element, "AffiliationDescriptor",
        "urn:oasis:names:tc:SAML:2.0:metadata");
      if (SignatureElement != null)
      {
        FAffiliationDescriptor = new TElSAMLAffiliationDescriptorElement();
        FAffiliationDescriptor.LoadFromXML(SignatureElement);
      }
      else
      {
        _Type_ I;
        TElXMLDOMNode Node;
        {
          I = 0;
          Node = Element.FirstChild;
          while (Node != null)
          {
            // Dispatches on local name within the metadata namespace; other metadata children such
            // as Extensions, Organization or ContactPerson match no branch here and are read by
            // their own steps.
            if (Node is TElXMLDOMElement &&
              Node.NamespaceURI == "urn:oasis:names:tc:SAML:2.0:metadata")
            {
              // Each recognised kind gets its own class, but all go into FDescriptors in document
              // order, e.g. an IDPSSODescriptor followed by an SPSSODescriptor become items 0 and
              // 1.
              if (Node.LocalName == "RoleDescriptor")
              {
                Item = new TElSAMLRoleDescriptorElement();
                Item.LoadFromXML(Node as TElXMLDOMElement);
                FDescriptors.Add(Item);
              }
              else
                if (Node.LocalName == "IDPSSODescriptor")
                {
                  Item = new TElSAMLIDPSSODescriptorElement();
                  Item.LoadFromXML(Node as TElXMLDOMElement);
                  FDescriptors.Add(Item);
                }
                else
                  if (Node.LocalName == "SPSSODescriptor")
                  {
                    Item = new TElSAMLSPSSODescriptorElement();
                    Item.LoadFromXML(Node as TElXMLDOMElement);
                    FDescriptors.Add(Item);
                  }
                  else
                    if (Node.LocalName == "AuthnAuthorityDescriptor")
                    {
                      Item = new TElSAMLAuthnAuthorityDescriptorElement();
                      Item.LoadFromXML(Node as TElXMLDOMElement);
                      FDescriptors.Add(Item);
                    }
                    else
                      if (Node.LocalName == "AttributeAuthorityDescriptor")
                      {
                        Item = new TElSAMLAttributeAuthorityDescriptorElement();
                        Item.LoadFromXML(Node as TElXMLDOMElement);
                        FDescriptors.Add(Item);
                      }
                      else
                        if (Node.LocalName == "PDPDescriptor")
                        {
                          Item = new TElSAMLPDPDescriptorElement();
                          Item.LoadFromXML(Node as TElXMLDOMElement);
                          FDescriptors.Add(Item);
                        }
            }
            Node = Node.NextSibling;
            I++;
          }
        }
      }
      // Only the Organization child returned by SamlFindChildElement is read.
      SignatureElement = SBXMLSAMLCore.__Global.SamlFindChildElement(Element, "Organization", "urn:oasis:names:tc:SAML:2.0:metadata");
      if (SignatureElement != null)
      {
        FOrganization = new TElSAMLOrganizationElement();
        FOrganization.LoadFromXML(SignatureElement);
      }

      // A fresh namespace map binds the md prefix for this XPath query; the relative path
      // md:ContactPerson selects direct children of Element only.
      TElXMLNamespaceMap nsmgr = new TElXMLNamespaceMap();
      try {
        nsmgr.AddNamespace("md", "urn:oasis:names:tc:SAML:2.0:metadata");
        TElXMLNodeSet XmlNodes = Element.SelectNodes("md:ContactPerson", nsmgr);
        try {
          if (XmlNodes != null)
          {
            _Type_ I;
            {
              int stop = XmlNodes.Count - 1;
              I = 0;
              if (I <= stop)
                do
                {
                  Item = new TElSAMLContactPersonElement();
                  Item.LoadFromXML(XmlNodes[I] as TElXMLDOMElement);
                  FContactPersons.Add(Item);
                  I++;
                } while (!(I == stop + 1));
            }
          }
        } finally {
          // Runs even if an item's LoadFromXML throws, so the node set is released first and the
          // outer finally then releases the map.
          object Obj = XmlNodes;
          SBUtils.__Global.FreeAndNil(ref Obj);
        }
      } finally {
        object Obj = nsmgr;
        SBUtils.__Global.FreeAndNil(ref Obj);
      }
      // Same pattern with a new map for the AdditionalMetadataLocation children.
      nsmgr = new TElXMLNamespaceMap();
      try {
        nsmgr.AddNamespace("md", "urn:oasis:names:tc:SAML:2.0:metadata");
        TElXMLNodeSet XmlNodes = Element.SelectNodes("md:AdditionalMetadataLocation", nsmgr);
        try {
          if (XmlNodes != null)
          {
            _Type_ I;
            {
              int stop = XmlNodes.Count - 1;
              I = 0;
              if (I <= stop)
                do
                {
                  Item = new TElSAMLAdditionalMetadataLocationElement();
                  Item.LoadFromXML(XmlNodes[I] as TElXMLDOMElement);
                  FAdditionalMetadataLocations.Add(Item);
                  I++;
                } while (!(I == stop + 1));
            }
          }
        } finally {
          object Obj = XmlNodes;
          SBUtils.__Global.FreeAndNil(ref Obj);
        }
      } finally {
        object Obj = nsmgr;
        SBUtils.__Global.FreeAndNil(ref Obj);
      }
    }
    
    /// <summary>
    /// Builds a new element in the metadata namespace and appends children in the order Extensions,
    /// affiliation or role descriptors, Organization, ContactPerson, AdditionalMetadataLocation.
    /// </summary>
    public override TElXMLDOMElement SaveToXML(TElXMLDOMDocument Document, TElXMLCustomFormatter Formatter)
    {
      if ((SBDumper.__Global.Dumper != null) && SBDumper.__Global.Dumper.Level > TSBDumperDetailLevel.ddlNone && Document != null)
        SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "SAMLCommon",
          "SBXMLSAMLMetadata", "TElSAMLEntityDescriptorElement", "SaveToXML", "Document: " + Document.InnerXML);
      TElXMLDOMElement XmlNode;
      TElXMLDOMElement Result = SBXMLSAMLCore.__Global.CreateElementNS(Document, 
        "urn:oasis:names:tc:SAML:2.0:metadata", FElementName);
      // entityID is always written, even when it is empty.
      Result.SetAttribute("entityID", FEntityID);
      // validUntil takes precedence over cacheDuration: with both set, only validUntil is written,
      // and cacheDuration appears only when the date is empty.
      if (!SBUtils.__Global.DateTimeEquals(FValidUntil, SBUtils.__Global.EmptyDateTime()))
        Result.SetAttribute("validUntil", SBUtils.__Global.DateTimeToString(FValidUntil));
      else
        if (FCacheDuration != null && FCacheDuration.Length > 0)
          Result.SetAttribute("cacheDuration", FCacheDuration);
      // ID is written only when non-empty, matching its optional read in LoadFromXML.
      if (FID != null && FID.Length > 0)
        Result.SetAttribute("ID", FID);
      // The Extensions wrapper is created only when at least one extension exists, so an empty
      // list produces no empty Extensions element.
      if (FExtensions.Count > 0)
      {
        XmlNode = SBXMLSAMLCore.__Global.CreateElementNS(Document, "urn:oasis:names:tc:SAML:2.0:metadata", "Extensions");
        Result.AppendChild(XmlNode);
        _Type_ I;
        {
          int stop = FExtensions.Count - 1;
          I = 0;
          if (I <= stop)
            do
            {
              // Each item must be a TElSAMLElement; another type makes the as cast yield null and
              // the call throw NullReferenceException.
              TElXMLDOMElement El = (FExtensions[I] as TElSAMLElement).SaveToXML(Document);
              XmlNode.AppendChild(El);
              I++;
            } while (!(I == stop + 1));
        }
      }
      // Mirrors loading: an affiliation descriptor suppresses all role descriptors in the output
      // even if FDescriptors has items.
      if (FAffiliationDescriptor != null)
      {
        XmlNode = FAffiliationDescriptor.SaveToXML(Document);
        Result.AppendChild(XmlNode);
      }
      else
      {
        _Type_ I;
        {
          int stop = FDescriptors.Count - 1;
          I = 0;
          if (I <= stop)
            do
            {
              XmlNode = (FDescriptors[I] as TElSAMLElement).SaveToXML(Document);
              Result.AppendChild(XmlNode);
              I++;
            } while (!(I == stop + 1));
        }
      }
      if (FOrganization != null)
      {
        XmlNode = FOrganization.SaveToXML(Document);
        Result.AppendChild(XmlNode);
      }
      {
        // ContactPerson and then AdditionalMetadataLocation items follow Organization, each in
        // list order.
        int stop = FContactPersons.Count - 1;
        for (_Type_ I = 0; I <= stop; I++)
        {
          XmlNode = (FContactPersons[I] as TElSAMLElement).SaveToXML(Document);
          Result.AppendChild(XmlNode);
        }
      }
      {
        int stop = FAdditionalMetadataLocations.Count - 1;
        for (_Type_ I = 0; I <= stop; I++)
        {
          XmlNode = (FAdditionalMetadataLocations[I] as TElSAMLElement).SaveToXML(Document);
          Result.AppendChild(XmlNode);
        }
      }
      // Protect runs after every child is appended, so the signature covers the finished element;
      // it needs both FSigned and a TElSAMLSignatureHandler, otherwise the output is unsigned.
      if (FSigned && (FHandler != null) && FHandler is TElSAMLSignatureHandler)
        FHandler.Protect(Document, Result);
      if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level > TSBDumperDetailLevel.ddlNone && Result != null)
        SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLMetadata",
          "TElSAMLEntityDescriptorElement", "SaveToXML", "Result: " + Result.InnerXML);
      return Result;
    }

    /// <summary>
    /// Write-only; true requests signing on the next SaveToXML when a signature handler is
    /// attached, and false skips it.
    /// </summary>
    public bool Signed
    {
      set { FSigned = value; }
    }
    /// <summary>
    /// No check is made here; an empty value is written as an empty entityID attribute.
    /// </summary>
    public string EntityID
    {
      get { return FEntityID; }
      set { FEntityID = value; }
    }
    /// <summary>
    /// Returns the live list, so items that callers add or remove are exactly what SaveToXML
    /// writes; Clear empties it.
    /// </summary>
    public ArrayList Descriptors
    {
      get { return FDescriptors; }
    }
  } /* TElSAMLEntityDescriptorElement */


  /* TElSAMLSSODescriptorType */
  public class TElSAMLSSODescriptorType : TElSAMLRoleDescriptorElement
  {
    /// <summary>
    /// ArtifactResolutionService items; SaveToXML may rewrite their _Index.
    /// </summary>
    protected ArrayList FArtifactResolutionServices;
    protected ArrayList FSingleLogoutServices;
    protected ArrayList FManageNameIDServices;
    /// <summary>
    /// NameIDFormat values kept as plain strings taken from each element's text content.
    /// </summary>
    protected TElStringList FNameIDFormats;
    /// <summary>
    /// True by default; makes SaveToXML renumber indexed endpoints from 1 to n before writing them.
    /// </summary>
    protected bool FAutoAssignIndexes;
    /// <summary>
    /// Empties the three service lists and the format list but keeps the containers, so Clear
    /// leaves them ready for reuse.
    /// </summary>
    private void Cleanup()
    {
      SBXMLSAMLCore.__Global.FreeList(FArtifactResolutionServices);
      SBXMLSAMLCore.__Global.FreeList(FSingleLogoutServices);
      SBXMLSAMLCore.__Global.FreeList(FManageNameIDServices);
      FNameIDFormats.Clear();
    }
    
    public TElSAMLSSODescriptorType() : base()
    {
      FArtifactResolutionServices = new ArrayList();
      FSingleLogoutServices = new ArrayList();
      FManageNameIDServices = new ArrayList();
      FNameIDFormats = new TElStringList();
      FAutoAssignIndexes = true;
    }

    /// <summary>
    /// Cleanup runs before the containers are freed, and base.Destroy runs last.
    /// </summary>
    public override void Destroy()
    {
      Cleanup();
      object Obj = FArtifactResolutionServices;
      SBUtils.__Global.FreeAndNil(ref Obj);
      FArtifactResolutionServices = (ArrayList) Obj;
      Obj = FSingleLogoutServices;
      SBUtils.__Global.FreeAndNil(ref Obj);
      FSingleLogoutServices = (ArrayList) Obj;
      Obj = FManageNameIDServices;
      SBUtils.__Global.FreeAndNil(ref Obj);
      FManageNameIDServices = (ArrayList) Obj;
      Obj = FNameIDFormats;
      SBUtils.__Global.FreeAndNil(ref Obj);
      FNameIDFormats = (TElStringList) Obj;
      base.Destroy();
    }

    public override void Clear()
    {
      Cleanup();
      base.Clear();
    }

    /// <summary>
    /// The inherited loader runs first; this method then adds the four SSO child kinds, each
    /// through its own md-prefixed query whose map and node set are freed in finally blocks.
    /// </summary>
    public override void LoadFromXML(TElXMLDOMElement Element)
    {
      base.LoadFromXML(Element);

      TElXMLNamespaceMap nsmgr = new TElXMLNamespaceMap();
      try { 
        nsmgr.AddNamespace("md", "urn:oasis:names:tc:SAML:2.0:metadata");
        TElXMLNodeSet XmlNodes = Element.SelectNodes("md:ArtifactResolutionService", nsmgr);
        try {
          if (XmlNodes != null)
          {
            _Type_ I;
            {
              int stop = XmlNodes.Count - 1;
              I = 0;
              if (I <= stop)
                do
                {
                  TElSAMLElement Item = new TElSAMLArtifactResolutionServiceElement();
                  Item.LoadFromXML(XmlNodes[I] as TElXMLDOMElement);
                  FArtifactResolutionServices.Add(Item);
                  I++;
                } while (!(I == stop + 1));
            }
          }
        } finally {
          object Obj = XmlNodes;
          SBUtils.__Global.FreeAndNil(ref Obj);
        }
      } finally {
        object Obj = nsmgr;
        SBUtils.__Global.FreeAndNil(ref Obj);
      }
      nsmgr = new TElXMLNamespaceMap();
      try {
        nsmgr.AddNamespace("md", "urn:oasis:names:tc:SAML:2.0:metadata");
        TElXMLNodeSet XmlNodes = Element.SelectNodes("md:SingleLogoutService", nsmgr);
        try {
          if (XmlNodes != null)
          {
            _Type_ I;
            {
              int stop = XmlNodes.Count - 1;
              I = 0;
              if (I <= stop)
                do
                {
                 TElSAMLElement Item = new TElSAMLSingleLogoutServiceElement();
                  Item.LoadFromXML(XmlNodes[I] as TElXMLDOMElement);
                  FSingleLogoutServices.Add(Item);
                  I++;
                } while (!(I == stop + 1));
            }
          }
        } finally {
          object Obj = XmlNodes;
          SBUtils.__Global.FreeAndNil(ref Obj);
        }
      } finally  {
        object Obj = nsmgr;
        SBUtils.__Global.FreeAndNil(ref Obj);
      }
      nsmgr = new TElXMLNamespaceMap();
      try {
        nsmgr.AddNamespace("md", "urn:oasis:names:tc:SAML:2.0:metadata");
        TElXMLNodeSet XmlNodes = Element.SelectNodes("md:ManageNameIDService", nsmgr);
        try {
          if (XmlNodes != null)
          {
            _Type_ I;
            {
              int stop = XmlNodes.Count - 1;
              I = 0;
              if (I <= stop)
                do
                {
                  TElSAMLElement Item = new TElSAMLManageNameIDServiceElement();
                  Item.LoadFromXML(XmlNodes[I] as TElXMLDOMElement);
                  FManageNameIDServices.Add(Item);
                  I++;
                } while (!(I == stop + 1));
            }
          }
        } finally {
          object Obj = XmlNodes;
          SBUtils.__Global.FreeAndNil(ref Obj);
        }
      } finally {
        object Obj = nsmgr;
        SBUtils.__Global.FreeAndNil(ref Obj);
      }
      nsmgr = new TElXMLNamespaceMap();
      try {
        nsmgr.AddNamespace("md", "urn:oasis:names:tc:SAML:2.0:metadata");
        TElXMLNodeSet XmlNodes = Element.SelectNodes("md:NameIDFormat", nsmgr);
        try {
          if (XmlNodes != null)
          {
            _Type_ I;
            {
              int stop = XmlNodes.Count - 1;
              I = 0;
              if (I <= stop)
                do
                {
                  // Stores the text of each NameIDFormat element; an empty element adds an empty
                  // string.
                  FNameIDFormats.Add((XmlNodes[I] as TElXMLDOMElement).TextContent);
                  I++;
                } while (!(I == stop + 1));
            }
          }
        } finally {
          object Obj = XmlNodes;
          SBUtils.__Global.FreeAndNil(ref Obj);
        }
      } finally {
        object Obj = nsmgr;
        SBUtils.__Global.FreeAndNil(ref Obj);
      }
    }
    
    /// <summary>
    /// The inherited SaveToXML creates the element, and SSO children are appended after its content
    /// in the order ArtifactResolutionService, SingleLogoutService, ManageNameIDService,
    /// NameIDFormat.
    /// </summary>
    public override TElXMLDOMElement SaveToXML(TElXMLDOMDocument Document, TElXMLCustomFormatter Formatter)
    {
      TElXMLDOMElement XmlNode;
      TElXMLDOMElement Result = base.SaveToXML(Document, Formatter);
      {
        int stop = FArtifactResolutionServices.Count - 1;
        for (_Type_ I = 0; I <= stop; I++)
        {
          // With auto-assignment, indexes follow list position starting at 1, e.g. three services
          // get 1, 2 and 3, overwriting any loaded values; the stored items keep the new index
          // after saving. An item of another class makes the as cast null and throws
          // NullReferenceException.
          if (FAutoAssignIndexes)
            (FArtifactResolutionServices[I] as TElSAMLArtifactResolutionServiceElement)._Index = I + 1;
          XmlNode = (FArtifactResolutionServices[I] as TElSAMLElement).SaveToXML(Document);
          Result.AppendChild(XmlNode);
        }
      }
      {
        int stop = FSingleLogoutServices.Count - 1;
        for (_Type_ I = 0; I <= stop; I++)
        {
          // SingleLogoutService and ManageNameIDService items are written without any index
          // change.
          XmlNode = (FSingleLogoutServices[I] as TElSAMLElement).SaveToXML(Document);
          Result.AppendChild(XmlNode);
        }
      }
      {
        int stop = FManageNameIDServices.Count - 1;
        for (_Type_ I = 0; I <= stop; I++)
        {
          XmlNode = (FManageNameIDServices[I] as TElSAMLElement).SaveToXML(Document);
          Result.AppendChild(XmlNode);
        }
      }
      {
        int stop = FNameIDFormats.Count - 1;
        for (_Type_ I = 0; I <= stop; I++)
        {
          // Each format string becomes its own NameIDFormat element carrying that text.
          XmlNode = SBXMLSAMLCore.__Global.CreateElementNS(Document, "urn:oasis:names:tc:SAML:2.0:metadata", "NameIDFormat");
          XmlNode.TextContent = FNameIDFormats[I];
          Result.AppendChild(XmlNode);
        }
      }
      if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level > TSBDumperDetailLevel.ddlNone && Result != null)
        SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, 
          "SAMLCommon", "SBXMLSAMLMetadata", "TElSAMLSSODescriptorType", "SaveToXML", "Result: " + Result.InnerXML);
      return Result;
    }

    /// <summary>
    /// Live lists: changes made through these properties are what SaveToXML writes.
    /// </summary>
    public ArrayList ArtifactResolutionServices
    {
      get { return FArtifactResolutionServices; }
    }
    public ArrayList SingleLogoutServices
    {
      get { return FSingleLogoutServices; }
    }
    public TElStringList NameIDFormats
    {
      get { return FNameIDFormats; }
    }
  } /* TElSAMLSSODescriptorType */


  /* TElSAMLSPSSODescriptorElement */
  public class TElSAMLSPSSODescriptorElement : TElSAMLSSODescriptorType
  {
    /// <summary>
    /// Each value flag is paired with a Use flag that records whether the attribute should be
    /// written; e.g. AuthnRequestsSigned="false" loads as false with the Use flag true, so it is
    /// written back explicitly, while a missing attribute stays missing.
    /// </summary>
    protected bool FAuthnRequestsSigned;
    protected bool FUseAuthnRequestsSigned;
    protected bool FWantAssertionsSigned;
    protected bool FUseWantAssertionsSigned;
    /// <summary>
    /// Must hold at least one item; both loading and saving throw error 725009 otherwise.
    /// </summary>
    protected ArrayList FAssertionConsumerServices;
    protected ArrayList FAttributeConsumingServices;
    /// <summary>
    /// Resets both attribute pairs to unset and empties the two consumer lists, keeping their
    /// containers.
    /// </summary>
    private void Cleanup()
    {
      FAuthnRequestsSigned = false;
      FUseAuthnRequestsSigned = false;
      FWantAssertionsSigned = false;
      FUseWantAssertionsSigned = false;
      SBXMLSAMLCore.__Global.FreeList(FAssertionConsumerServices);
      SBXMLSAMLCore.__Global.FreeList(FAttributeConsumingServices);
    }
    
    /// <summary>
    /// The element name is assigned after the base constructors have run, so it replaces any name
    /// they set.
    /// </summary>
    public TElSAMLSPSSODescriptorElement() : base()
    {
      FElementName = "SPSSODescriptor";
      FAuthnRequestsSigned = false;
      FUseAuthnRequestsSigned = false;
      FWantAssertionsSigned = false;
      FUseWantAssertionsSigned = false;
      FAssertionConsumerServices = new ArrayList();
      FAttributeConsumingServices = new ArrayList();
    }

    public override void Destroy()
    {
      Cleanup();
      object Obj = FAssertionConsumerServices;
      SBUtils.__Global.FreeAndNil(ref Obj);
      FAssertionConsumerServices = (ArrayList) Obj;
      Obj = FAttributeConsumingServices;
      SBUtils.__Global.FreeAndNil(ref Obj);
      FAttributeConsumingServices = (ArrayList) Obj;
      // FElementName is released here, before base.Destroy runs.
      SBUtils.__Global.ReleaseString(ref FElementName);
      base.Destroy();
    }

    public override void Clear()
    {
      Cleanup();
      base.Clear();
    }

    /// <summary>
    /// Runs the SSO loader first, then reads the two optional boolean attributes and the two
    /// consumer service lists.
    /// </summary>
    public override void LoadFromXML(TElXMLDOMElement Element)
    {
      base.LoadFromXML(Element);
      TElXMLDOMNode AttribNode;
      AttribNode = Element.Attributes.GetNamedItem("AuthnRequestsSigned");
      if (AttribNode != null)
      {
        // The attribute text goes through XMLStrToBool, and the Use flag is set whatever value it
        // yields.
        FAuthnRequestsSigned = SBXMLSAMLCore.__Global.XMLStrToBool(((TElXMLDOMAttr)AttribNode).Value);
        FUseAuthnRequestsSigned = true;
      }
      AttribNode = Element.Attributes.GetNamedItem("WantAssertionsSigned");
      if (AttribNode != null)
      {
        FWantAssertionsSigned = SBXMLSAMLCore.__Global.XMLStrToBool(((TElXMLDOMAttr)AttribNode).Value);
        FUseWantAssertionsSigned = true;
      }
      
      TElXMLNamespaceMap nsmgr = new TElXMLNamespaceMap();
      try { 
        nsmgr.AddNamespace("md", "urn:oasis:names:tc:SAML:2.0:metadata");
        TElXMLNodeSet XmlNodes = Element.SelectNodes("md:AssertionConsumerService", nsmgr);
        try {
          if (XmlNodes != null)
          {
            _Type_ I;
            {
              int stop = XmlNodes.Count - 1;
              I = 0;
              if (I <= stop)
                do
                {
                  TElSAMLElement Item = new TElSAMLAssertionConsumerServiceElement();
                  Item.LoadFromXML(XmlNodes[I] as TElXMLDOMElement);
                  FAssertionConsumerServices.Add(Item);
                  I++;
                } while (!(I == stop + 1));
            }
          }
        } finally {
          object Obj = XmlNodes;
          SBUtils.__Global.FreeAndNil(ref Obj);
        }
      } finally {
        object Obj = nsmgr;
        SBUtils.__Global.FreeAndNil(ref Obj);
      }
      // Checked after the query's map and node set are freed; an SP descriptor without any
      // AssertionConsumerService child is rejected.
      if (FAssertionConsumerServices.Count < 1)
        throw new EElSAMLError(725009, "Invalid XML element.");
      
      nsmgr = new TElXMLNamespaceMap();
      try { 
        nsmgr.AddNamespace("md", "urn:oasis:names:tc:SAML:2.0:metadata");
        TElXMLNodeSet XmlNodes = Element.SelectNodes("md:AttributeConsumingService", nsmgr);
        try {
          if (XmlNodes != null)
          {
            _Type_ I;
            {
              int stop = XmlNodes.Count - 1;
              I = 0;
              if (I <= stop)
                do
                {
                  TElSAMLElement Item = new TElSAMLAttributeConsumingServiceElement();
                  Item.LoadFromXML(XmlNodes[I] as TElXMLDOMElement);
                  FAttributeConsumingServices.Add(Item);
                  I++;
                } while (!(I == stop + 1));
            }
          }
        } finally  {
          object Obj = XmlNodes;
          SBUtils.__Global.FreeAndNil(ref Obj);
        }
      } finally {
        object Obj = nsmgr;
        SBUtils.__Global.FreeAndNil(ref Obj);
      }
    }

    public override TElXMLDOMElement SaveToXML(TElXMLDOMDocument Document, TElXMLCustomFormatter Formatter)
    {
      TElXMLDOMElement XmlNode;
      TElXMLDOMElement Result = base.SaveToXML(Document, Formatter);
      if (FUseAuthnRequestsSigned)
        Result.SetAttribute("AuthnRequestsSigned", SBXMLSAMLCore.__Global.BoolToXMLStr(FAuthnRequestsSigned));
      if (FUseWantAssertionsSigned)
        Result.SetAttribute("WantAssertionsSigned", SBXMLSAMLCore.__Global.BoolToXMLStr(FWantAssertionsSigned));
      // The check happens after the element and its attributes are built but before any consumer
      // service is appended.
      if (FAssertionConsumerServices.Count < 1)
        throw new EElSAMLError(725009, "Invalid XML element.");
      {
        int stop = FAssertionConsumerServices.Count - 1;
        for (_Type_ I = 0; I <= stop; I++)
        {
          // Same auto-numbering as for artifact resolution services: positions 0 and 1 get indexes
          // 1 and 2.
          if (FAutoAssignIndexes)
            (FAssertionConsumerServices[I] as TElSAMLAssertionConsumerServiceElement)._Index = I + 1;
          XmlNode = (FAssertionConsumerServices[I] as TElSAMLElement).SaveToXML(Document);
          Result.AppendChild(XmlNode);
        }
          
      }
      {
        int stop = FAttributeConsumingServices.Count - 1;
        for (_Type_ I = 0; I <= stop; I++)
        {
          XmlNode = (FAttributeConsumingServices[I] as TElSAMLElement).SaveToXML(Document);
          Result.AppendChild(XmlNode);
        }
      }
      if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level > TSBDumperDetailLevel.ddlNone && Result != null)
        SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, 
          "SAMLCommon", "SBXMLSAMLMetadata", "TElSAMLSPSSODescriptorElement", "SaveToXML", "Result: " + Result.InnerXML);
      return Result;
    }

    /// <summary>
    /// Write-only and leaves UseAuthnRequestsSigned untouched; that flag must also be true, or
    /// SaveToXML omits the attribute.
    /// </summary>
    public bool AuthnRequestsSigned
    {
      set { FAuthnRequestsSigned = value; }
    }
    /// <summary>
    /// Decides whether SaveToXML writes AuthnRequestsSigned at all.
    /// </summary>
    public bool UseAuthnRequestsSigned
    {
      set { FUseAuthnRequestsSigned = value; }
    }
    /// <summary>
    /// Live list; it must be non-empty before SaveToXML is called.
    /// </summary>
    public ArrayList AssertionConsumerServices
    {
      get { return FAssertionConsumerServices; }
    }
  } /* TElSAMLSPSSODescriptorElement */
} /* SBXMLSAMLMetadata */
