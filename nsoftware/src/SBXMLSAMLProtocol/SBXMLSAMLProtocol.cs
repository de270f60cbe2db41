/*
 * Models the status-response side of a SAML 2.0 protocol exchange as a tree of element objects
 * that read from and write to the library's XML DOM. A response object holds header attributes
 * plus owned Issuer, Signature, Extensions and Status children. The Status owns a required
 * StatusCode, an optional StatusMessage and an optional StatusDetail list. Each class runs the
 * same cycle: LoadFromXML checks the element's local name, calls Clear to free what it held, keeps
 * the source element and builds new children from the DOM, while SaveToXML builds a fresh DOM
 * element from the fields. Assign deep-copies by creating new children, and Destroy frees owned
 * children through FreeAndNil.
 */
using System;

using SBXMLCore;
using SBUtils;
using SBXMLUtils;
using SBXMLSAMLCore;
using SBXMLSig;
using SBLists;
using SBDumper;


namespace SBXMLSAMLProtocol
{
  /// <summary>
  /// Common base for response messages. The concrete element name lives in FElementName, which is
  /// never assigned in this class: LoadFromXML compares the incoming local name against it and
  /// SaveToXML uses it as the output element name, so it has to hold the right name before either
  /// is called.
  /// </summary>
  public class TElSAMLStatusResponseType : TElSAMLElement
  {
    protected string FElementName;
    /// <summary>
    /// Becomes true when LoadFromXML finds a Signature child or when the Signed setter is given
    /// true. DoAfterSave reads it to decide whether the handler's Protect runs.
    /// </summary>
    protected bool FSigned;
    protected string FID;
    protected string FInResponseTo;
    protected string FVersion;
    protected DateTime FIssueInstant;
    protected string FDestination;
    protected string FConsent;
    protected TElSAMLIssuerElement FIssuer;
    protected TElXMLSignature FSignature;
    protected TElSAMLExtensionsElement FExtensions;
    protected TElSAMLStatusElement FStatus;

    /// <summary>
    /// Filled by the constructor with the four child names this class handles itself, in the order
    /// Issuer, Signature, Extensions, Status.
    /// </summary>
    protected string[] FBaseElementNames;

    /// <summary>
    /// Shared by Clear and Destroy. It releases the strings and frees owned children, then puts
    /// Consent and Signed back to their defaults. FVersion and FElementName are left alone here, so
    /// Clear keeps them and only Destroy releases them.
    /// </summary>
    void Cleanup()
    {
      SBUtils.__Global.ReleaseString(ref FID);
      SBUtils.__Global.ReleaseString(ref FInResponseTo);
      SBUtils.__Global.ReleaseString(ref FDestination);
      SBUtils.__Global.ReleaseString(ref FConsent);
      object Var;
      Var = FIssuer;
      SBUtils.__Global.FreeAndNil(ref Var);
      FIssuer = (TElSAMLIssuerElement)Var;
      Var = FSignature;
      SBUtils.__Global.FreeAndNil(ref Var);
      FSignature = (TElXMLSignature)Var;
      Var = FExtensions;
      SBUtils.__Global.FreeAndNil(ref Var);
      FExtensions = (TElSAMLExtensionsElement)Var;
      Var = FStatus;
      SBUtils.__Global.FreeAndNil(ref Var);
      FStatus = (TElSAMLStatusElement)Var;
      FConsent = SBStrUtils.__Global.EmptyString;
      FSigned = false;
    }


    /// <summary>
    /// Signing hook run after serialization. Protect is called with the document and the just-built
    /// element only when Signed is true and the handler is a TElSAMLSignatureHandler. SaveToXML in
    /// this class does not call this method itself.
    /// </summary>
    protected void DoAfterSave(TElXMLDOMDocument Document, TElXMLDOMElement Res)
    {
      if (FSigned && (FHandler != null) && (FHandler is TElSAMLSignatureHandler))
        FHandler.Protect(Document, Res);
    }


    /// <summary>
    /// Defaults are Version "2.0", IssueInstant set to the current UTC time, and the three optional
    /// string attributes set to EmptyString. FID is not set here, so it stays unassigned until the
    /// ID setter or LoadFromXML supplies it.
    /// </summary>
    public TElSAMLStatusResponseType() : base()
    {
      FVersion = "2.0";
      FSigned = false;
      FIssueInstant = SBUtils.__Global.UTCNow();
      FConsent = SBStrUtils.__Global.EmptyString;
      FInResponseTo = SBStrUtils.__Global.EmptyString;
      FDestination = SBStrUtils.__Global.EmptyString;
      FBaseElementNames = new string[4];
      FBaseElementNames[0] = "Issuer";
      FBaseElementNames[1] = "Signature";
      FBaseElementNames[2] = "Extensions";
      FBaseElementNames[3] = "Status";
    }

    /// <summary>
    /// base.Destroy runs last so this level's children and strings are released before the base
    /// object is torn down.
    /// </summary>
    public override void Destroy()
    {
      Cleanup();
      SBUtils.__Global.ReleaseString(ref FVersion);
      SBUtils.__Global.ReleaseString(ref FElementName);
      base.Destroy();
    }


    /// <summary>
    /// LoadFromXML calls this before reading anything, so a reload never keeps children from an
    /// earlier load. The Version string survives until the Version attribute overwrites it.
    /// </summary>
    public override void Clear()
    {
      Cleanup();
      base.Clear();
    }


    /// <summary>
    /// Maps a request object to a new, empty response of the matching kind. The six query and
    /// authentication request types all get a TElSAMLResponseElement, while logout,
    /// artifact-resolve, manage-name-ID and name-ID-mapping requests each get their own response
    /// class. Because `is` also matches subclasses, the first test that matches wins. Any other
    /// type, including null, which no `is` test matches, raises EElSAMLError. No field of the new
    /// response, such as InResponseTo, is filled from the request.
    /// </summary>
    public static TElSAMLStatusResponseType CreateByRequest(TElSAMLRequestAbstractType Req)
    {
      TElSAMLStatusResponseType result;
      if (Req is TElSAMLAssertionIDRequestElement)
        result = new TElSAMLResponseElement();
      else
        if (Req is TElSAMLSubjectQueryElement)
          result = new TElSAMLResponseElement();
        else
          if (Req is TElSAMLAuthnQueryElement)
            result = new TElSAMLResponseElement();
          else
            if (Req is TElSAMLAttributeQueryElement)
              result = new TElSAMLResponseElement();
            else
              if (Req is TElSAMLAuthzDecisionQueryElement)
                result = new TElSAMLResponseElement();
              else
                if (Req is TElSAMLAuthnRequestElement)
                  result = new TElSAMLResponseElement();
                else
                  if (Req is TElSAMLLogoutRequestElement)
                    result = new TElSAMLLogoutResponseElement();
                  else
                    if (Req is TElSAMLArtifactResolveElement)
                      result = new TElSAMLArtifactResponseElement();
                    else
                      if (Req is TElSAMLManageNameIDRequestElement)
                        result = new TElSAMLManageNameIDResponseElement();
                      else
                        if (Req is TElSAMLNameIDMappingRequestElement)
                          result = new TElSAMLNameIDMappingResponseElement();
                        else
                          throw new EElSAMLError("Wrong request type");
      return result;
    }


    /// <summary>
    /// Parses a response element in place. Tracing runs first, then the null and local-name checks,
    /// and then Clear wipes the old state before any attribute is read. If a later required
    /// attribute or the Status child is missing, the exception leaves the object partly filled.
    /// </summary>
    public override void LoadFromXML(TElXMLDOMElement Element)
    {
      // Tracing happens only when a global dumper exists and its level is above none. The
      // element's whole inner XML is written, so the trace can be large.
      if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone))
        if (Element != null)
          SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLProtocol",
            "TElSAMLStatusResponseType", "LoadFromXML", "Element: " + Element.InnerXML);
      if (Element == null)
        throw new EElSAMLError(725003, "No XML element available.");
      // Only the local name is compared, not the namespace.
      if (Element.LocalName != FElementName)
        throw new EElSAMLError(725009, "Invalid XML element.");
      Clear();
      // The source DOM element is kept by reference after loading.
      FXMLElement = Element;
      TElXMLDOMNode AttrNode;
      TElXMLDOMElement ChildElement;

      //now load all the attributes
      AttrNode = Element.Attributes.GetNamedItem("ID");
      if (AttrNode != null)
        FID = ((TElXMLDOMAttr)AttrNode).Value;
      else
        throw new EElSAMLError("Missing required attribute");
      AttrNode = Element.Attributes.GetNamedItem("InResponseTo");
      if (AttrNode != null)
        FInResponseTo = ((TElXMLDOMAttr)AttrNode).Value;
      AttrNode = Element.Attributes.GetNamedItem("Version");
      if (AttrNode != null)
        FVersion = ((TElXMLDOMAttr)AttrNode).Value;
      else
        throw new EElSAMLError("Missing required attribute");
      AttrNode = Element.Attributes.GetNamedItem("IssueInstant");
      // The attribute text is parsed with XMLStringToDateTime. SaveToXML formats it back with
      // DateTimeToString, so a round trip goes through two different helpers.
      if (AttrNode != null)
        FIssueInstant = SBXMLUtils.__Global.XMLStringToDateTime(((TElXMLDOMAttr)AttrNode).Value);
      else
        throw new EElSAMLError("Missing required attribute");
      AttrNode = Element.Attributes.GetNamedItem("Destination");
      if (AttrNode != null)
        FDestination = ((TElXMLDOMAttr)AttrNode).Value;
      AttrNode = Element.Attributes.GetNamedItem("Consent");
      if (AttrNode != null)
        FConsent = ((TElXMLDOMAttr)AttrNode).Value;

      //the subordinate elements
      ChildElement = SBXMLSAMLCore.__Global.SamlFindChildElement(Element, "Issuer",
        "urn:oasis:names:tc:SAML:2.0:assertion");
      // Child lookups match local name and namespace: Issuer in the SAML assertion namespace,
      // Signature in the XML-DSig namespace, and Extensions and Status in the SAML protocol
      // namespace.
      if (ChildElement != null)
      {
        FIssuer = new TElSAMLIssuerElement();
        FIssuer.LoadFromXML(ChildElement);
      }
      ChildElement = SBXMLSAMLCore.__Global.SamlFindChildElement(Element, "Signature",
        "http://www.w3.org/2000/09/xmldsig#");
      if (ChildElement != null)
      {
        // A Signature child marks the object as signed even when no handler is set, so a later
        // DoAfterSave with a signature handler would call Protect.
        FSigned = true;
        FSignature = new TElXMLSignature();
        FSignature.LoadFromXML(ChildElement);
        // The Signature object is loaded before Unprotect runs. ChildElement receives Unprotect's
        // out value, and the Extensions lookup on the next line then replaces it.
        if ((FHandler != null) && (FHandler is TElSAMLSignatureHandler))
          FHandler.Unprotect(Element.OwnerDocument, Element, out ChildElement);
      }
      ChildElement = SBXMLSAMLCore.__Global.SamlFindChildElement(Element, "Extensions",
        "urn:oasis:names:tc:SAML:2.0:protocol");
      if (ChildElement != null)
      {
        FExtensions = new TElSAMLExtensionsElement();
        FExtensions.LoadFromXML(ChildElement);
      }
      ChildElement = SBXMLSAMLCore.__Global.SamlFindChildElement(Element, "Status",
        "urn:oasis:names:tc:SAML:2.0:protocol");
      // Status is the one mandatory child. Without it the load fails with the invalid-element
      // error after Issuer, Signature and Extensions have already been loaded into the fields.
      if (ChildElement != null)
      {
        FStatus = new TElSAMLStatusElement();
        FStatus.LoadFromXML(ChildElement);
      }
      else
        throw new EElSAMLError(725009, "Invalid XML element.");
    }


    /// <summary>
    /// Builds a new protocol-namespace element named FElementName. ID, Version and IssueInstant are
    /// always written, and the three optional attributes are written only when they differ from
    /// EmptyString. Children are appended in the order Issuer, Extensions, Status. The Signature
    /// object is not serialized here; signing goes through DoAfterSave.
    /// </summary>
    public override TElXMLDOMElement SaveToXML(TElXMLDOMDocument Document, TElXMLCustomFormatter Formatter)
    {
      if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone))
        if (Document != null)
          SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLProtocol",
            "TElSAMLStatusResponseType", "SaveToXML", "Document: " + Document.InnerXML);
      TElXMLDOMElement Res = SBXMLSAMLCore.__Global.CreateElementNS(Document,
        "urn:oasis:names:tc:SAML:2.0:protocol", FElementName);
      Res.SetAttribute("ID", FID);
      Res.SetAttribute("Version", FVersion);
      Res.SetAttribute("IssueInstant", SBXMLSAMLCore.__Global.DateTimeToString(FIssueInstant));
      if (FInResponseTo != SBStrUtils.__Global.EmptyString)
        Res.SetAttribute("InResponseTo", FInResponseTo);
      if (FDestination != SBStrUtils.__Global.EmptyString)
        Res.SetAttribute("Destination", FDestination);
      if (FConsent != SBStrUtils.__Global.EmptyString)
        Res.SetAttribute("Consent", FConsent);
      TElXMLDOMElement Child;
      if (FIssuer != null)
      {
        Child = FIssuer.SaveToXML(Document, Formatter);
        Res.AppendChild(Child);
      }
      if (FExtensions != null)
      {
        Child = FExtensions.SaveToXML(Document, Formatter);
        Res.AppendChild(Child);
      }
      // Status is appended last and without a null check, so a response built without a Status
      // throws a NullReferenceException here.
      Child = FStatus.SaveToXML(Document, Formatter);
      Res.AppendChild(Child);
      if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone))
        if (Res != null)
          SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLProtocol",
            "TElSAMLStatusResponseType", "SaveToXML", "Result: " + Res.InnerXML);
      return Res;
    }


    /// <summary>
    /// Write-only. Setting it to true makes DoAfterSave call the handler's Protect.
    /// </summary>
    public bool Signed
    {
      set{FSigned = value;}
    }


    /// <summary>
    /// Write-only. The value is written as the ID attribute on save, and LoadFromXML replaces it.
    /// </summary>
    public string ID
    {
      set{FID = value;}
    }


    public string InResponseTo
    {
      get{return FInResponseTo;}
      set{FInResponseTo = value;}
    }


    public string Version
    {
      get{return FVersion;}
      set{FVersion = value;}
    }


    public DateTime IssueInstant
    {
      get{return FIssueInstant;}
      set{FIssueInstant = value;}
    }


    public string Destination
    {
      get{return FDestination;}
      set{FDestination = value;}
    }


    /// <summary>
    /// The assigned object becomes owned by this response: Clear, Destroy and LoadFromXML free it
    /// through Cleanup.
    /// </summary>
    public TElSAMLIssuerElement Issuer
    {
      get{return FIssuer;}
      set{FIssuer = value;}
    }


    /// <summary>
    /// The assigned status becomes owned in the same way, and SaveToXML needs it to be non-null.
    /// </summary>
    public TElSAMLStatusElement Status
    {
      get{return FStatus;}
      set{FStatus = value;}
    }
  }
  
  
  /// <summary>
  /// A status block made of a required StatusCode plus an optional StatusMessage and StatusDetail.
  /// All three are owned, and Cleanup frees them.
  /// </summary>
  public class TElSAMLStatusElement : TElSAMLElement
  {
    protected TElSAMLStatusCodeElement FStatusCode;
    protected TElSAMLStatusMessageElement FStatusMessage;
    protected TElSAMLStatusDetailElement FStatusDetail;


    /// <summary>
    /// FreeAndNil is called through an object local because a ref argument must match the parameter
    /// type exactly. The nulled value is then cast back into each typed field.
    /// </summary>
    void Cleanup()
    {
      object Var;
      Var = FStatusCode;
      SBUtils.__Global.FreeAndNil(ref Var);
      FStatusCode = (TElSAMLStatusCodeElement)Var;
      Var = FStatusMessage;
      SBUtils.__Global.FreeAndNil(ref Var);
      FStatusMessage = (TElSAMLStatusMessageElement)Var;
      Var = FStatusDetail;
      SBUtils.__Global.FreeAndNil(ref Var);
      FStatusDetail = (TElSAMLStatusDetailElement)Var;
    }


    public override void Destroy()
    {
      Cleanup();
      base.Destroy();
    }


    /// <summary>
    /// Deep copy. It rejects other types, copies the base state, frees the current children, then
    /// creates a new child for each non-null source child and assigns into it. As a result, source
    /// and copy never share these child objects.
    /// </summary>
    public override void Assign(TElSAMLElement Other)
    {
      if (!(Other is TElSAMLStatusElement))
        throw new EElSAMLError("Invalid type cast");
      base.Assign(Other);
      Cleanup();
      TElSAMLStatusElement SrcStatus = (TElSAMLStatusElement)Other;
      if (SrcStatus.StatusCode != null)
      {
        FStatusCode = new TElSAMLStatusCodeElement();
        FStatusCode.Assign(SrcStatus.StatusCode);
      }
      if (SrcStatus.StatusMessage != null)
      {
        FStatusMessage = new TElSAMLStatusMessageElement();
        FStatusMessage.Assign(SrcStatus.StatusMessage);
      }
      if (SrcStatus.StatusDetail != null)
      {
        FStatusDetail = new TElSAMLStatusDetailElement();
        FStatusDetail.Assign(SrcStatus.StatusDetail);
      }
    }


    public override void Clear()
    {
      Cleanup();
      base.Clear();
    }


    /// <summary>
    /// The expected name is fixed as Status, and a missing StatusCode fails the load. The message
    /// and the detail are optional and stay null when absent.
    /// </summary>
    public override void LoadFromXML(TElXMLDOMElement Element)
    {
      if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone))
        if (Element != null)
          SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLProtocol",
            "TElSAMLStatusElement", "LoadFromXML", "Element: " + Element.InnerXML);
      if (Element == null)
        throw new EElSAMLError(725003, "No XML element available.");
      if (Element.LocalName != "Status")
        throw new EElSAMLError(725009, "Invalid XML element.");
      Clear();
      FXMLElement = Element;
      TElXMLDOMElement ChildElement = SBXMLSAMLCore.__Global.SamlFindChildElement(Element,
        "StatusCode", "urn:oasis:names:tc:SAML:2.0:protocol");
      if (ChildElement != null)
      {
        FStatusCode = new TElSAMLStatusCodeElement();
        FStatusCode.LoadFromXML(ChildElement);
      }
      else
        throw new EElSAMLError(725009, "Invalid XML element.");
      ChildElement = SBXMLSAMLCore.__Global.SamlFindChildElement(Element, "StatusMessage",
        "urn:oasis:names:tc:SAML:2.0:protocol");
      if (ChildElement != null)
      {
        FStatusMessage = new TElSAMLStatusMessageElement();
        FStatusMessage.LoadFromXML(ChildElement);
      }
      ChildElement = SBXMLSAMLCore.__Global.SamlFindChildElement(Element, "StatusDetail",
        "urn:oasis:names:tc:SAML:2.0:protocol");
      if (ChildElement != null)
      {
        FStatusDetail = new TElSAMLStatusDetailElement();
        FStatusDetail.LoadFromXML(ChildElement);
      }
    }


    /// <summary>
    /// Writes StatusCode first, then the message and the detail when present. FStatusCode is used
    /// without a null check, so a status must have a code before it is saved.
    /// </summary>
    public override TElXMLDOMElement SaveToXML(TElXMLDOMDocument Document, TElXMLCustomFormatter Formatter)
    {
      if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone))
        if (Document != null)
          SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLProtocol",
            "TElSAMLStatusElement", "SaveToXML", "Document: " + Document.InnerXML);
      TElXMLDOMElement Res = SBXMLSAMLCore.__Global.CreateElementNS(Document,
        "urn:oasis:names:tc:SAML:2.0:protocol", "Status");
      TElXMLDOMElement Child = FStatusCode.SaveToXML(Document, Formatter);
      Res.AppendChild(Child);
      if (FStatusMessage != null)
      {
        Child = FStatusMessage.SaveToXML(Document, Formatter);
        Res.AppendChild(Child);
      }
      if (FStatusDetail != null)
      {
        Child = FStatusDetail.SaveToXML(Document, Formatter);
        Res.AppendChild(Child);
      }
      if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone))
        if (Res != null)
          SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLProtocol",
            "TElSAMLStatusElement", "SaveToXML", "Result: " + Res.InnerXML);
      return Res;
    }


    public TElSAMLStatusCodeElement StatusCode
    {
      get{return FStatusCode;}
      set{FStatusCode = value;}
    }


    /// <summary>
    /// Read-only. The message and the detail can only come from LoadFromXML or Assign.
    /// </summary>
    public TElSAMLStatusMessageElement StatusMessage
    {
      get{return FStatusMessage;}
    }


    public TElSAMLStatusDetailElement StatusDetail
    {
      get{return FStatusDetail;}
    }
  }
  
  
  /// <summary>
  /// Flattens one level of StatusCode nesting into SubValue. Only the Value of the first nested
  /// StatusCode is kept; anything nested below that is parsed by the temporary element and then
  /// discarded with it.
  /// </summary>
  public class TElSAMLStatusCodeElement : TElSAMLElement
  {
    protected string FValue;
    protected string FSubValue;


    void Cleanup()
    {
      SBUtils.__Global.ReleaseString(ref FValue);
      SBUtils.__Global.ReleaseString(ref FSubValue);
    }


    /// <summary>
    /// Both values start as EmptyString, so SaveToXML writes no nested StatusCode until SubValue is
    /// set.
    /// </summary>
    public TElSAMLStatusCodeElement() : base()
    {
      FValue = SBStrUtils.__Global.EmptyString;
      FSubValue = SBStrUtils.__Global.EmptyString;
    }


    public override void Destroy()
    {
      Cleanup();
      base.Destroy();
    }


    /// <summary>
    /// Strings are immutable in .NET, so copying the two references gives an independent copy.
    /// </summary>
    public override void Assign(TElSAMLElement Other)
    {
      if (!(Other is TElSAMLStatusCodeElement))
        throw new EElSAMLError("Invalid type cast");
      base.Assign(Other);
      Cleanup();
      TElSAMLStatusCodeElement SrcStatusCode = (TElSAMLStatusCodeElement)Other;
      FValue = SrcStatusCode.Value;
      FSubValue = SrcStatusCode.SubValue;
    }


    public override void Clear()
    {
      Cleanup();
      base.Clear();
    }


    public override void LoadFromXML(TElXMLDOMElement Element)
    {
      if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone))
        if (Element != null)
          SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLProtocol",
            "TElSAMLStatusCodeElement", "LoadFromXML", "Element: " + Element.InnerXML);
      if (Element == null)
        throw new EElSAMLError(725003, "No XML element available.");
      if (Element.LocalName != "StatusCode")
        throw new EElSAMLError(725009, "Invalid XML element.");
      Clear();
      FXMLElement = Element;
      // Value is required, and EElSAMLError is raised when it is missing.
      TElXMLDOMNode AttrNode = Element.Attributes.GetNamedItem("Value");
      if (AttrNode != null)
        FValue = ((TElXMLDOMAttr)AttrNode).Value;
      else
        throw new EElSAMLError("Missing required attribute");
      //now load the subelement
      TElXMLDOMElement ChildElement = SBXMLSAMLCore.__Global.SamlFindChildElement(Element, "StatusCode",
        "urn:oasis:names:tc:SAML:2.0:protocol");
      if (ChildElement != null)
      {
        // A temporary element parses the nested code, so the same checks apply to it (local name
        // and required Value). Only its Value is kept, and finally frees the temporary even if
        // parsing throws. For example, StatusCode Value="A" containing StatusCode Value="B" loads
        // as Value A and SubValue B.
        TElSAMLStatusCodeElement SC = new TElSAMLStatusCodeElement();
        try
        {
          SC.LoadFromXML(ChildElement);
          FSubValue = SC.Value;
        }
        finally
        {
          object Var = SC;
          SBUtils.__Global.FreeAndNil(ref Var);
          SC = (TElSAMLStatusCodeElement)Var;
        }
      }
    }


    public override TElXMLDOMElement SaveToXML(TElXMLDOMDocument Document, TElXMLCustomFormatter Formatter)
    {
      if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone))
        if (Document != null)
          SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLProtocol",
            "TElSAMLStatusCodeElement", "SaveToXML", "Document: " + Document.InnerXML);
      TElXMLDOMElement Res = SBXMLSAMLCore.__Global.CreateElementNS(Document,
        "urn:oasis:names:tc:SAML:2.0:protocol", "StatusCode");
      Res.SetAttribute("Value", FValue);
      // When SubValue differs from EmptyString, a temporary element with Value set to SubValue is
      // serialized and appended as the nested StatusCode. The A/B example from LoadFromXML
      // therefore saves back to the same two-level shape.
      if (!SBStrUtils.__Global.StringEquals(FSubValue, SBStrUtils.__Global.EmptyString))
      {
        TElSAMLStatusCodeElement SC = new TElSAMLStatusCodeElement();
        try
        {
          SC.Value = FSubValue;
          TElXMLDOMElement Child = SC.SaveToXML(Document, Formatter);
          Res.AppendChild(Child);
        }
        finally
        {
          object Var = SC;
          SBUtils.__Global.FreeAndNil(ref Var);
          SC = (TElSAMLStatusCodeElement)Var;
        }
      }
      if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone))
        if (Res != null)
          SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLProtocol",
            "TElSAMLStatusCodeElement", "SaveToXML", "Result: " + Res.InnerXML);
      return Res;
    }


    public string Value
    {
      get{return FValue;}
      set{FValue = value;}
    }


    public string SubValue
    {
      get{return FSubValue;}
      set{FSubValue = value;}
    }
  }
  
  
  /// <summary>
  /// Plain-text status message. LoadFromXML takes the element's TextContent, and SaveToXML writes
  /// the string back as text content.
  /// </summary>
  public class TElSAMLStatusMessageElement : TElSAMLElement
  {
    protected string FStatusMessage;


    void Cleanup()
    {
      SBUtils.__Global.ReleaseString(ref FStatusMessage);
    }


    public override void Destroy()
    {
      Cleanup();
      base.Destroy();
    }


    public override void Assign(TElSAMLElement Other)
    {
      if (!(Other is TElSAMLStatusMessageElement))
        throw new EElSAMLError("Invalid type cast");
      base.Assign(Other);
      Cleanup();
      TElSAMLStatusMessageElement SrcStatusMsg = (TElSAMLStatusMessageElement)Other;
      FStatusMessage = SrcStatusMsg.StatusMessage;
    }


    public override void Clear()
    {
      Cleanup();
      base.Clear();
    }


    public override void LoadFromXML(TElXMLDOMElement Element)
    {
      if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone))
        if (Element != null)
          SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLProtocol",
            "TElSAMLStatusMessageElement", "LoadFromXML", "Element: " + Element.InnerXML);
      if (Element == null)
        throw new EElSAMLError(725003, "No XML element available.");
      if (Element.LocalName != "StatusMessage")
        throw new EElSAMLError(725009, "Invalid XML element.");
      Clear();
      FXMLElement = Element;
      FStatusMessage = Element.TextContent;
    }


    public override TElXMLDOMElement SaveToXML(TElXMLDOMDocument Document, TElXMLCustomFormatter Formatter)
    {
      if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone))
        if (Document != null)
          SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLProtocol",
            "TElSAMLStatusMessageElement", "SaveToXML", "Document: " + Document.InnerXML);
      TElXMLDOMElement Res = SBXMLSAMLCore.__Global.CreateElementNS(Document,
        "urn:oasis:names:tc:SAML:2.0:protocol", "StatusMessage");
      Res.TextContent = FStatusMessage;
      if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone))
        if (Res != null)
          SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLProtocol",
            "TElSAMLStatusMessageElement", "SaveToXML", "Result: " + Res.InnerXML);
      return Res;
    }


    /// <summary>
    /// Read-only. The text is set only by LoadFromXML or Assign.
    /// </summary>
    public string StatusMessage
    {
      get{return FStatusMessage;}
    }
  }
  
  
  /// <summary>
  /// Keeps each element child of StatusDetail as a generic TElSAMLElement, in document order. Text
  /// and other non-element nodes are skipped.
  /// </summary>
  public class TElSAMLStatusDetailElement : TElSAMLElement
  {
    /// <summary>
    /// Owns its items: Cleanup frees each one before clearing the list, and Destroy also frees the
    /// list itself.
    /// </summary>
    protected ArrayList FList;


    void Cleanup()
    {
      // Freeing through the local copy nulls only that local. The list slots still point at the
      // freed objects until FList.Clear removes them.
      for (int I = 0; I <= FList.Count - 1; I++)
      {
        TElSAMLElement FElement = (TElSAMLElement)FList[I];
        object Var = FElement;
        SBUtils.__Global.FreeAndNil(ref Var);
        FElement = (TElSAMLElement)Var;
      }
      FList.Clear();
    }


    public TElSAMLStatusDetailElement() : base()
    {
      FList = new ArrayList();
    }


    /// <summary>
    /// Cleanup has to run before the list is freed, because it walks FList.
    /// </summary>
    public override void Destroy()
    {
      Cleanup();
      object Var = FList;
      SBUtils.__Global.FreeAndNil(ref Var);
      FList = (ArrayList)Var;
      base.Destroy();
    }


    /// <summary>
    /// Each source item is copied into a new TElSAMLElement, so the copy owns separate items. The
    /// new items are base-typed whatever the runtime type of the source items.
    /// </summary>
    public override void Assign(TElSAMLElement Other)
    {
      if (!(Other is TElSAMLStatusDetailElement))
        throw new EElSAMLError("Invalid type cast");
      base.Assign(Other);
      Cleanup();
      TElSAMLStatusDetailElement SrcStatusDetail = (TElSAMLStatusDetailElement)Other;
      for (int I = 0; I <= SrcStatusDetail.FList.Count - 1; I++)
      {
        TElSAMLElement FElement = new TElSAMLElement();
        FElement.Assign((TElSAMLElement)SrcStatusDetail.FList[I]);
        FList.Add(FElement);
      }
    }


    public override void Clear()
    {
      Cleanup();
      base.Clear();
    }


    public override void LoadFromXML(TElXMLDOMElement Element)
    {
      if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone))
        if (Element != null)
          SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLProtocol",
            "TElSAMLStatusDetailElement", "LoadFromXML", "Element: " + Element.InnerXML);
      if (Element == null)
        throw new EElSAMLError(725003, "No XML element available.");
      if (Element.LocalName != "StatusDetail")
        throw new EElSAMLError(725009, "Invalid XML element.");
      Clear();
      FXMLElement = Element;
      // Walks the direct children through NextSibling, so only immediate children become items;
      // their own descendants are left to each item's LoadFromXML.
      TElXMLDOMNode Child = Element.FirstChild;
      while (Child != null)
      {
        if (Child is TElXMLDOMElement)
        {
          TElSAMLElement Element1 = new TElSAMLElement();
          Element1.LoadFromXML((TElXMLDOMElement)Child);
          FList.Add(Element1);
        }
        Child = Child.NextSibling;
      }
    }


    /// <summary>
    /// Serializes the stored items in list order, so an empty list produces an empty StatusDetail
    /// element.
    /// </summary>
    public override TElXMLDOMElement SaveToXML(TElXMLDOMDocument Document, TElXMLCustomFormatter Formatter)
    {
      if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone))
        if (Document != null)
          SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLProtocol",
            "TElSAMLStatusDetailElement", "SaveToXML", "Document: " + Document.InnerXML);
      TElXMLDOMElement Res = SBXMLSAMLCore.__Global.CreateElementNS(Document,
        "urn:oasis:names:tc:SAML:2.0:protocol", "StatusDetail");
      TElXMLDOMElement Child;
      for (int I = 0; I <= FList.Count - 1; I++)
      {
        Child = ((TElSAMLElement)FList[I]).SaveToXML(Document, Formatter);
        Res.AppendChild(Child);
      }
      if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone))
        if (Res != null)
          SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLProtocol",
            "TElSAMLStatusDetailElement", "SaveToXML", "Result: " + Res.InnerXML);
      return Res;
    }
  }
}
