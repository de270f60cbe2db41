/*
 * Converts SAML 2.0 protocol request elements between in-memory objects and XML DOM elements:
 * authentication requests with their Scoping and IDPList parts, attribute queries, and
 * authorization decision queries. Each class reads itself in LoadFromXML, taking attributes by
 * name and child elements by local name and namespace, and builds itself in SaveToXML, where
 * optional values are written only when set. Child element objects belong to their parent. A
 * private Cleanup frees them and resets the "unset" markers, and both Clear and Destroy run it.
 * Unset integers are -1, unset strings are empty, and booleans carry a separate flag, so an absent
 * attribute is not saved back as a default value.
 */
using System;
using System.Collections;
using SBUtils;
using SBConstants;



namespace SBXMLSAMLProtocol {
#pragma warning disable 1591

/// <summary>
/// An AuthnRequest built on the shared request base type. The base loads and saves the common
/// request parts first, and this class then adds its own attributes and child elements.
/// </summary>
public class TElSAMLAuthnRequestElement : TElSAMLRequestAbstractType {
    protected bool FForceAuthn;

    /// <summary>
    /// Set only when LoadFromXML finds a ForceAuthn attribute. SaveToXML writes ForceAuthn only
    /// while this is true, so an absent attribute is not saved back as "false".
    /// </summary>
    protected bool FUseForceAuthn;

    protected bool FIsPassive;

    /// <summary>
    /// Same role as FUseForceAuthn, but for IsPassive: it tells an explicit false apart from an
    /// absent attribute.
    /// </summary>
    protected bool FUseIsPassive;

    protected string FProtocolBinding;

    /// <summary>
    /// -1 means not set, and SaveToXML then omits the attribute. The setter accepts only 0..65535,
    /// so only the constructor and Cleanup store -1.
    /// </summary>
    protected int FAssertionConsumerServiceIndex;

    protected string FAssertionConsumerServiceURL;

    /// <summary>
    /// Uses the same -1 marker and the same 0..65535 range as FAssertionConsumerServiceIndex.
    /// </summary>
    protected int FAttributeConsumingServiceIndex;

    protected string FProviderName;

    /// <summary>
    /// This and the four child element fields below are null when absent. The request owns them,
    /// and Cleanup frees them.
    /// </summary>
    protected SBXMLSAMLCore.TElSAMLSubjectElement FSubject;

    protected TElSAMLNameIDPolicyElement FNameIDPolicy;

    protected SBXMLSAMLCore.TElSAMLConditionsElement FConditions;

    protected TElSAMLRequestedAuthnContextElement FRequestedAuthnContext;

    protected TElSAMLScopingElement FScoping;

    /// <summary>
    /// Shared by Clear and Destroy. It releases the strings and child elements, then restores the
    /// -1 index markers and clears the Use flags. FForceAuthn and FIsPassive keep their values, but
    /// with the flags cleared they are no longer written.
    /// </summary>
    private void Cleanup() {
        SBUtils.__Global.ReleaseString(ref FProtocolBinding);
        SBUtils.__Global.ReleaseString(ref FAssertionConsumerServiceURL);
        SBUtils.__Global.ReleaseString(ref FProviderName);
        // The field is copied into an object variable because FreeAndNil takes its parameter by
        // ref as object, and a typed field cannot be passed there directly. The result is then
        // cast back into the field.
        object tmp;
        tmp = FSubject;
        SBUtils.__Global.FreeAndNil(ref tmp);
        FSubject = (SBXMLSAMLCore.TElSAMLSubjectElement)tmp;
        tmp = FNameIDPolicy;
        SBUtils.__Global.FreeAndNil(ref tmp);
        FNameIDPolicy = (TElSAMLNameIDPolicyElement)tmp;
        tmp = FConditions;
        SBUtils.__Global.FreeAndNil(ref tmp);
        FConditions = (SBXMLSAMLCore.TElSAMLConditionsElement)tmp;
        tmp = FRequestedAuthnContext;
        SBUtils.__Global.FreeAndNil(ref tmp);
        FRequestedAuthnContext = (TElSAMLRequestedAuthnContextElement)tmp;
        tmp = FScoping;
        SBUtils.__Global.FreeAndNil(ref tmp);
        FScoping = (TElSAMLScopingElement)tmp;
        // These reset values are exactly the ones SaveToXML tests to decide whether to omit the
        // attributes.
        FAssertionConsumerServiceIndex = -1;
        FAttributeConsumingServiceIndex = -1;
        FUseForceAuthn = false;
        FUseIsPassive = false;
    }

    /// <summary>
    /// Rejects values outside 0..65535. For example, a parsed "70000" or "-1" throws EElSAMLError,
    /// and "0" is stored. This check is why -1 can safely mean "not set".
    /// </summary>
    protected void SetAssertionConsumerServiceIndex(int Value) {
        if ((Value < 0) || (Value > 65535)) {
            throw new SBXMLSAMLCore.EElSAMLError("Invalid attribute value");
        }
        FAssertionConsumerServiceIndex = Value;
    }

    protected void SetAttributeConsumingServiceIndex(int Value) {
        if ((Value < 0) || (Value > 65535)) {
            throw new SBXMLSAMLCore.EElSAMLError("Invalid attribute value");
        }
        FAttributeConsumingServiceIndex = Value;
    }

    /// <summary>
    /// Strings start empty and indexes start at -1, so a new request saves with none of these
    /// optional attributes.
    /// </summary>
    public TElSAMLAuthnRequestElement () : base() {
        FElementName = "AuthnRequest";
        FProviderName = SBStrUtils.__Global.EmptyString;
        FProtocolBinding = SBStrUtils.__Global.EmptyString;
        FAssertionConsumerServiceURL = SBStrUtils.__Global.EmptyString;
        FAssertionConsumerServiceIndex = -1;
        FAttributeConsumingServiceIndex = -1;
    }

    /// <summary>
    /// Cleanup runs before base.Destroy so that the owned child elements and strings are released
    /// first.
    /// </summary>
    public override void Destroy() {
        {
            TElSAMLAuthnRequestElement __instance__ = this;
            __instance__.Cleanup();
        }
        base.Destroy();
    }

    /// <summary>
    /// Runs the same Cleanup as Destroy, so the object can be loaded again or reused after Clear.
    /// </summary>
    public override void Clear() {
        {
            TElSAMLAuthnRequestElement __instance__ = this;
            __instance__.Cleanup();
        }
        base.Clear();
    }

    /// <summary>
    /// The base type handles the common request content first. Each attribute and child below is
    /// then taken only if present, so missing items keep their current values.
    /// </summary>
    public override void LoadFromXML(SBXMLCore.TElXMLDOMElement Element) {
        {
            TElSAMLAuthnRequestElement __instance__ = this;
            base.LoadFromXML(Element);
            SBXMLCore.TElXMLDOMNode attr = Element.Attributes.GetNamedItem("ForceAuthn");
            if (attr != null) {
                // The raw attribute text is converted by XMLStrToBool, and the Use flag records
                // that the attribute was present.
                FForceAuthn = SBXMLSAMLCore.__Global.XMLStrToBool(((SBXMLCore.TElXMLDOMAttr)(attr)).Value);
                FUseForceAuthn = true;
            }
            attr = Element.Attributes.GetNamedItem("IsPassive");
            if (attr != null) {
                FIsPassive = SBXMLSAMLCore.__Global.XMLStrToBool(((SBXMLCore.TElXMLDOMAttr)(attr)).Value);
                FUseIsPassive = true;
            }
            attr = Element.Attributes.GetNamedItem("ProtocolBinding");
            if (attr != null) {
                FProtocolBinding = ((SBXMLCore.TElXMLDOMAttr)(attr)).Value;
            }
            attr = Element.Attributes.GetNamedItem("AssertionConsumerServiceIndex");
            if (attr != null) {
                // A value out of range throws from the setter. Attributes read before this point
                // stay stored on the object.
                __instance__.SetAssertionConsumerServiceIndex(SBStrUtils.__Global.StrToInt(((SBXMLCore.TElXMLDOMAttr)(attr)).Value));
            }
            attr = Element.Attributes.GetNamedItem("AssertionConsumerServiceURL");
            if (attr != null) {
                FAssertionConsumerServiceURL = ((SBXMLCore.TElXMLDOMAttr)(attr)).Value;
            }
            attr = Element.Attributes.GetNamedItem("AttributeConsumingServiceIndex");
            if (attr != null) {
                __instance__.SetAttributeConsumingServiceIndex(SBStrUtils.__Global.StrToInt(((SBXMLCore.TElXMLDOMAttr)(attr)).Value));
            }
            attr = Element.Attributes.GetNamedItem("ProviderName");
            if (attr != null) {
                FProviderName = ((SBXMLCore.TElXMLDOMAttr)(attr)).Value;
            }
            // Subject and Conditions are looked up in the assertion namespace, while NameIDPolicy,
            // RequestedAuthnContext and Scoping use the protocol namespace. A child with the right
            // local name in another namespace is not taken.
            SBXMLCore.TElXMLDOMElement SubjectNode = SBXMLSAMLCore.__Global.SamlFindChildElement(Element, "Subject", "urn:oasis:names:tc:SAML:2.0:assertion");
            if (SubjectNode != null) {
                FSubject = new SBXMLSAMLCore.TElSAMLSubjectElement();
                FSubject.LoadFromXML(SubjectNode);
            }
            // SubjectNode is reused as the lookup result for every remaining child, not only for
            // Subject.
            SubjectNode = SBXMLSAMLCore.__Global.SamlFindChildElement(Element, "NameIDPolicy", "urn:oasis:names:tc:SAML:2.0:protocol");
            if (SubjectNode != null) {
                FNameIDPolicy = new TElSAMLNameIDPolicyElement();
                FNameIDPolicy.LoadFromXML(SubjectNode);
            }
            SubjectNode = SBXMLSAMLCore.__Global.SamlFindChildElement(Element, "Conditions", "urn:oasis:names:tc:SAML:2.0:assertion");
            if (SubjectNode != null) {
                FConditions = new SBXMLSAMLCore.TElSAMLConditionsElement();
                FConditions.LoadFromXML(SubjectNode);
            }
            SubjectNode = SBXMLSAMLCore.__Global.SamlFindChildElement(Element, "RequestedAuthnContext", "urn:oasis:names:tc:SAML:2.0:protocol");
            if (SubjectNode != null) {
                FRequestedAuthnContext = new TElSAMLRequestedAuthnContextElement();
                FRequestedAuthnContext.LoadFromXML(SubjectNode);
            }
            SubjectNode = SBXMLSAMLCore.__Global.SamlFindChildElement(Element, "Scoping", "urn:oasis:names:tc:SAML:2.0:protocol");
            if (SubjectNode != null) {
                FScoping = new TElSAMLScopingElement();
                FScoping.LoadFromXML(SubjectNode);
            }
        }
    }

    /// <summary>
    /// The base type builds the element and its common content. This method then adds its own
    /// attributes and appends children in a fixed order: Subject, NameIDPolicy, Conditions,
    /// RequestedAuthnContext, Scoping.
    /// </summary>
    public override SBXMLCore.TElXMLDOMElement SaveToXML(SBXMLCore.TElXMLDOMDocument Document, SBXMLCore.TElXMLCustomFormatter Formatter) {
        {
            TElSAMLAuthnRequestElement __instance__ = this;
            SBXMLCore.TElXMLDOMElement Child;

            SBXMLCore.TElXMLDOMElement Result = base.SaveToXML(Document, Formatter);
            if (FUseForceAuthn) {
                Result.SetAttribute("ForceAuthn", SBXMLSAMLCore.__Global.BoolToXMLStr(FForceAuthn));
            }
            if (FUseIsPassive) {
                Result.SetAttribute("IsPassive", SBXMLSAMLCore.__Global.BoolToXMLStr(FIsPassive));
            }
            // An empty string means not set. For example, after the constructor ProtocolBinding is
            // empty, so no ProtocolBinding attribute is written.
            if (FProtocolBinding != SBStrUtils.__Global.EmptyString) {
                Result.SetAttribute("ProtocolBinding", FProtocolBinding);
            }
            // Tests against the -1 marker rather than >= 0. Any stored value other than -1 passed
            // the 0..65535 check.
            if (FAssertionConsumerServiceIndex != -1) {
                Result.SetAttribute("AssertionConsumerServiceIndex", SBStrUtils.__Global.IntToStr(FAssertionConsumerServiceIndex));
            }
            if (FAssertionConsumerServiceURL != SBStrUtils.__Global.EmptyString) {
                Result.SetAttribute("AssertionConsumerServiceURL", FAssertionConsumerServiceURL);
            }
            if (FAttributeConsumingServiceIndex != -1) {
                Result.SetAttribute("AttributeConsumingServiceIndex", SBStrUtils.__Global.IntToStr(FAttributeConsumingServiceIndex));
            }
            if (FProviderName != SBStrUtils.__Global.EmptyString) {
                Result.SetAttribute("ProviderName", FProviderName);
            }
            // The append order here fixes the child order in the output, so moving these blocks
            // changes the XML that is produced.
            if (FSubject != null) {
                Child = FSubject.SaveToXML(Document, Formatter);
                Result.AppendChild(Child);
            }
            if (FNameIDPolicy != null) {
                Child = FNameIDPolicy.SaveToXML(Document, Formatter);
                Result.AppendChild(Child);
            }
            if (FConditions != null) {
                Child = FConditions.SaveToXML(Document, Formatter);
                Result.AppendChild(Child);
            }
            if (FRequestedAuthnContext != null) {
                Child = FRequestedAuthnContext.SaveToXML(Document, Formatter);
                Result.AppendChild(Child);
            }
            if (FScoping != null) {
                Child = FScoping.SaveToXML(Document, Formatter);
                Result.AppendChild(Child);
            }
            // DoAfterSave runs only after every attribute and child has been added, so it sees the
            // finished element.
            __instance__.DoAfterSave(Document, Result);
            {
                // The InnerXML trace is built only when a global dumper exists and its level is
                // not ddlOff, which avoids the serialization cost otherwise.
                var _d_ = SBDumper.__Global.Dumper;
                if ((_d_ != null) && (_d_.Level != SBDumper.TSBDumperDetailLevel.ddlOff) && (Result != null)) {
                    _d_.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLProtocol", "TElSAMLAuthnRequestElement", "SaveToXML", "Result: " + Result.InnerXML);
                }
            }

            return Result;
        }
    }

    /// <summary>
    /// Returns false both when the attribute was false and when it was absent. Only the private
    /// FUseForceAuthn flag tells these two cases apart.
    /// </summary>
    public bool ForceAuthn { get {
        return FForceAuthn;
    }
    }

    public bool IsPassive { get {
        return FIsPassive;
    }
    }

    public string ProtocolBinding { get {
        return FProtocolBinding;
    }
        set {
        FProtocolBinding = value;
    }
    }

    /// <summary>
    /// Returns -1 when the attribute was absent or after Clear.
    /// </summary>
    public int AssertionConsumerServiceIndex { get {
        return FAssertionConsumerServiceIndex;
    }
    }

    public string AssertionConsumerServiceURL { get {
        return FAssertionConsumerServiceURL;
    }
        set {
        FAssertionConsumerServiceURL = value;
    }
    }

    /// <summary>
    /// An element assigned here becomes owned by the request, and Cleanup frees it on Clear or
    /// Destroy.
    /// </summary>
    public TElSAMLNameIDPolicyElement NameIDPolicy { get {
        return FNameIDPolicy;
    }
        set {
        FNameIDPolicy = value;
    }
    }

    /// <summary>
    /// The same ownership applies as for NameIDPolicy: Cleanup frees whatever element this field
    /// holds.
    /// </summary>
    public TElSAMLRequestedAuthnContextElement RequestedAuthnContext { get {
        return FRequestedAuthnContext;
    }
        set {
        FRequestedAuthnContext = value;
    }
    }
    
} 

/// <summary>
/// The Scoping child of an AuthnRequest. It builds its own element directly instead of calling a
/// base SaveToXML.
/// </summary>
public class TElSAMLScopingElement : SBXMLSAMLCore.TElSAMLElement {
    /// <summary>
    /// -1 means not set. SetProxyCount refuses negative values and has no upper bound.
    /// </summary>
    protected int FProxyCount;

    protected TElSAMLIDPListElement FIDPList;

    /// <summary>
    /// Created once in the constructor and kept for the object's whole life. Cleanup only empties
    /// it, and Destroy frees it.
    /// </summary>
    protected SBStringList.TElStringList FRequesterIDs;

    /// <summary>
    /// The requester list is emptied but not freed here, because Clear must leave a usable list for
    /// the next load.
    /// </summary>
    private void Cleanup() {
        object tmp;
        tmp = FIDPList;
        SBUtils.__Global.FreeAndNil(ref tmp);
        FIDPList = (TElSAMLIDPListElement)tmp;
        FRequesterIDs.Clear();
        FProxyCount = -1;
    }

    /// <summary>
    /// For example, a ProxyCount of "0" is stored, while "-3" throws EElSAMLError.
    /// </summary>
    protected void SetProxyCount(int Value) {
        if (Value < 0) {
            throw new SBXMLSAMLCore.EElSAMLError("Invalid attribute value");
        }
        FProxyCount = Value;
    }

    public TElSAMLScopingElement () : base() {
        FRequesterIDs = new SBStringList.TElStringList();
        FProxyCount = -1;
    }

    /// <summary>
    /// Cleanup must run before FRequesterIDs is freed, because Cleanup calls FRequesterIDs.Clear.
    /// </summary>
    public override void Destroy() {
        {
            TElSAMLScopingElement __instance__ = this;
            __instance__.Cleanup();
        }
        object tmp;
        tmp = FRequesterIDs;
        SBUtils.__Global.FreeAndNil(ref tmp);
        FRequesterIDs = (SBStringList.TElStringList)tmp;
        base.Destroy();
    }

    public override void Clear() {
        {
            TElSAMLScopingElement __instance__ = this;
            __instance__.Cleanup();
        }
        base.Clear();
    }

    /// <summary>
    /// Checks the element, clears old state, then reads ProxyCount, the IDPList child and all
    /// RequesterID texts.
    /// </summary>
    public override void LoadFromXML(SBXMLCore.TElXMLDOMElement Element) {
        {
            TElSAMLScopingElement __instance__ = this;
            {
                // The trace is guarded by Element != null, so it runs before the null check
                // without throwing.
                var _d_ = SBDumper.__Global.Dumper;
                if ((_d_ != null) && (_d_.Level != SBDumper.TSBDumperDetailLevel.ddlOff) && (Element != null)) {
                    _d_.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLProtocol", "TElSAMLScopingElement", "LoadFromXML", "Element: " + Element.InnerXML);
                }
            }

            if (Element == null) {
                throw new SBXMLSAMLCore.EElSAMLError(725003, "No XML element available.");
            }
            // Only the local name is checked, so a Scoping element in any namespace passes.
            if (Element.LocalName != "Scoping") {
                throw new SBXMLSAMLCore.EElSAMLError(725009, "Invalid XML element.");
            }
            // State is cleared after validation, so a rejected element leaves the previous
            // contents in place.
            this.Clear();
            FXMLElement = Element;
            SBXMLCore.TElXMLDOMNode attr = Element.Attributes.GetNamedItem("ProxyCount");
            if (attr != null) {
                __instance__.SetProxyCount(SBStrUtils.__Global.StrToInt(((SBXMLCore.TElXMLDOMAttr)(attr)).Value));
            }
            SBXMLCore.TElXMLDOMElement ListNode = SBXMLSAMLCore.__Global.SamlFindChildElement(Element, "IDPList", "urn:oasis:names:tc:SAML:2.0:protocol");
            if (ListNode != null) {
                FIDPList = new TElSAMLIDPListElement();
                FIDPList.LoadFromXML(ListNode);
            }
            // The "samlp" prefix is bound only in this map for the XPath query. It need not match
            // the prefix used in the document.
            SBXMLCore.TElXMLNamespaceMap NSMap = new SBXMLCore.TElXMLNamespaceMap();
            SBXMLCore.TElXMLNodeSet NodeList = null;
            try {
                NSMap.AddNamespace("samlp", "urn:oasis:names:tc:SAML:2.0:protocol");
                NodeList = Element.SelectNodes("samlp:RequesterID", NSMap);
                if (NodeList != null) {
                    // Each matching element's text is added in document order. Duplicate values
                    // are kept, and no matches leaves the list empty.
                    for (int i = 0, _end_ = NodeList.Count - 1; i <= _end_; ++ i) {
                        FRequesterIDs.Add(((SBXMLCore.TElXMLDOMElement)(NodeList.get_NodeDefault(i))).TextContent);
                    }
                }
            }
            finally {
                // The node set and namespace map are freed in finally, so they are released even
                // if a query or conversion throws.
                object tmp;
                tmp = NodeList;
                SBUtils.__Global.FreeAndNil(ref tmp);
                NodeList = (SBXMLCore.TElXMLNodeSet)tmp;
                tmp = NSMap;
                SBUtils.__Global.FreeAndNil(ref tmp);
                NSMap = (SBXMLCore.TElXMLNamespaceMap)tmp;
            }
        }
    }

    public override SBXMLCore.TElXMLDOMElement SaveToXML(SBXMLCore.TElXMLDOMDocument Document, SBXMLCore.TElXMLCustomFormatter Formatter) {
        {
            {
                var _d_ = SBDumper.__Global.Dumper;
                if ((_d_ != null) && (_d_.Level != SBDumper.TSBDumperDetailLevel.ddlOff) && (Document != null)) {
                    _d_.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLProtocol", "TElSAMLScopingElement", "SaveToXML", "Document: " + Document.InnerXML);
                }
            }

            SBXMLCore.TElXMLDOMElement Child;

            // The element is created in the protocol namespace. ProxyCount is written only when it
            // is not -1, and then come IDPList and one RequesterID element per string, in list
            // order.
            SBXMLCore.TElXMLDOMElement Result = SBXMLSAMLCore.__Global.CreateElementNS(Document, "urn:oasis:names:tc:SAML:2.0:protocol", "Scoping");
            if (FProxyCount != -1) {
                Result.SetAttribute("ProxyCount", SBStrUtils.__Global.IntToStr(FProxyCount));
            }
            if (FIDPList != null) {
                Child = FIDPList.SaveToXML(Document, Formatter);
                Result.AppendChild(Child);
            }
            for (int i = 0, _end_ = FRequesterIDs.Count - 1; i <= _end_; ++ i) {
                Child = SBXMLSAMLCore.__Global.CreateElementNS(Document, "urn:oasis:names:tc:SAML:2.0:protocol", "RequesterID");
                Child.TextContent = FRequesterIDs[i];
                Result.AppendChild(Child);
            }
            {
                var _d_ = SBDumper.__Global.Dumper;
                if ((_d_ != null) && (_d_.Level != SBDumper.TSBDumperDetailLevel.ddlOff) && (Result != null)) {
                    _d_.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLProtocol", "TElSAMLScopingElement", "SaveToXML", "Result: " + Result.InnerXML);
                }
            }

            return Result;
        }
    }
    
} 

/// <summary>
/// An IDP list holding a GetComplete text and IDPEntry children. It follows the same load, clear
/// and save pattern as Scoping.
/// </summary>
public class TElSAMLIDPListElement : SBXMLSAMLCore.TElSAMLElement {
    /// <summary>
    /// Holds TElSAMLIDPEntryElement objects only, because SaveToXML casts every item to that type.
    /// </summary>
    protected SBLists.ArrayList FIDPs;

    /// <summary>
    /// An empty string means no GetComplete child is written.
    /// </summary>
    protected string FGetComplete;

    /// <summary>
    /// FreeList is given the entry list, while the list object itself is freed separately in
    /// Destroy.
    /// </summary>
    private void Cleanup() {
        SBXMLSAMLCore.__Global.FreeList(FIDPs);
        SBUtils.__Global.ReleaseString(ref FGetComplete);
    }

    public TElSAMLIDPListElement () : base() {
        FIDPs = new SBLists.ArrayList();
        FGetComplete = SBStrUtils.__Global.EmptyString;
    }

    public override void Destroy() {
        {
            TElSAMLIDPListElement __instance__ = this;
            __instance__.Cleanup();
        }
        object tmp;
        tmp = FIDPs;
        SBUtils.__Global.FreeAndNil(ref tmp);
        FIDPs = (SBLists.ArrayList)tmp;
        base.Destroy();
    }

    public override void Clear() {
        {
            TElSAMLIDPListElement __instance__ = this;
            __instance__.Cleanup();
        }
        base.Clear();
    }

    /// <summary>
    /// Rejects a null element or a wrong local name before Clear, then reads GetComplete and each
    /// IDPEntry.
    /// </summary>
    public override void LoadFromXML(SBXMLCore.TElXMLDOMElement Element) {
        {
            {
                var _d_ = SBDumper.__Global.Dumper;
                if ((_d_ != null) && (_d_.Level != SBDumper.TSBDumperDetailLevel.ddlOff) && (Element != null)) {
                    _d_.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLProtocol", "TElSAMLIDPListElement", "LoadFromXML", "Element: " + Element.InnerXML);
                }
            }

            if (Element == null) {
                throw new SBXMLSAMLCore.EElSAMLError(725003, "No XML element available.");
            }
            if (Element.LocalName != "IDPList") {
                throw new SBXMLSAMLCore.EElSAMLError(725009, "Invalid XML element.");
            }
            this.Clear();
            FXMLElement = Element;
            // Only the text content of GetComplete is kept. Its attributes and child elements are
            // not stored.
            SBXMLCore.TElXMLDOMElement TmpNode = SBXMLSAMLCore.__Global.SamlFindChildElement(Element, "GetComplete", "urn:oasis:names:tc:SAML:2.0:protocol");
            if (TmpNode != null) {
                FGetComplete = TmpNode.TextContent;
            }
            SBXMLCore.TElXMLNamespaceMap NSMap = new SBXMLCore.TElXMLNamespaceMap();
            SBXMLCore.TElXMLNodeSet NodeList = null;
            try {
                NSMap.AddNamespace("samlp", "urn:oasis:names:tc:SAML:2.0:protocol");
                // Each matching IDPEntry becomes a new entry object, loaded and added in document
                // order.
                NodeList = Element.SelectNodes("samlp:IDPEntry", NSMap);
                if (NodeList != null) {
                    TElSAMLIDPEntryElement Entry;
                    for (int i = 0, _end_ = NodeList.Count - 1; i <= _end_; ++ i) {
                        Entry = new TElSAMLIDPEntryElement();
                        Entry.LoadFromXML((SBXMLCore.TElXMLDOMElement) NodeList.get_NodeDefault(i));
                        FIDPs.Add(Entry);
                    }
                }
            }
            finally {
                object tmp;
                tmp = NodeList;
                SBUtils.__Global.FreeAndNil(ref tmp);
                NodeList = (SBXMLCore.TElXMLNodeSet)tmp;
                tmp = NSMap;
                SBUtils.__Global.FreeAndNil(ref tmp);
                NSMap = (SBXMLCore.TElXMLNamespaceMap)tmp;
            }
        }
    }

    public override SBXMLCore.TElXMLDOMElement SaveToXML(SBXMLCore.TElXMLDOMDocument Document, SBXMLCore.TElXMLCustomFormatter Formatter) {
        {
            {
                var _d_ = SBDumper.__Global.Dumper;
                if ((_d_ != null) && (_d_.Level != SBDumper.TSBDumperDetailLevel.ddlOff) && (Document != null)) {
                    _d_.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLProtocol", "TElSAMLIDPListElement", "SaveToXML", "Document: " + Document.InnerXML);
                }
            }

            SBXMLCore.TElXMLDOMElement Child;

            SBXMLCore.TElXMLDOMElement Result = SBXMLSAMLCore.__Global.CreateElementNS(Document, "urn:oasis:names:tc:SAML:2.0:protocol", "IDPList");
            // GetComplete is appended before the entries, so it comes first among the children.
            if (FGetComplete != SBStrUtils.__Global.EmptyString) {
                Child = SBXMLSAMLCore.__Global.CreateElementNS(Document, "urn:oasis:names:tc:SAML:2.0:protocol", "GetComplete");
                Child.TextContent = FGetComplete;
                Result.AppendChild(Child);
            }
            // A failing cast or entry save here throws with Result already partly built.
            for (int i = 0, _end_ = FIDPs.Count - 1; i <= _end_; ++ i) {
                Child = ((TElSAMLIDPEntryElement)(FIDPs[i])).SaveToXML(Document, Formatter);
                Result.AppendChild(Child);
            }
            {
                var _d_ = SBDumper.__Global.Dumper;
                if ((_d_ != null) && (_d_.Level != SBDumper.TSBDumperDetailLevel.ddlOff) && (Result != null)) {
                    _d_.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLProtocol", "TElSAMLIDPListElement", "SaveToXML", "Result: " + Result.InnerXML);
                }
            }

            return Result;
        }
    }
    
} 

/// <summary>
/// An AttributeQuery built on the subject query base type. It adds a list of requested Attribute
/// elements from the assertion namespace.
/// </summary>
public class TElSAMLAttributeQueryElement : TElSAMLSubjectQueryAbstractType {
    /// <summary>
    /// Holds TElSAMLAttributeElement objects. They are freed through FreeList on Clear and Destroy,
    /// and the list itself is freed only in Destroy.
    /// </summary>
    protected SBLists.ArrayList FAttributes;

    private void Cleanup() {
        SBXMLSAMLCore.__Global.FreeList(FAttributes);
    }

    /// <summary>
    /// Returns null instead of throwing for a bad index. For example, with 2 attributes, indexes -1
    /// and 2 both give null, and 1 gives the second one.
    /// </summary>
    protected SBXMLSAMLCore.TElSAMLAttributeElement GetAttribute(int Index) {
        SBXMLSAMLCore.TElSAMLAttributeElement result;
        if ((Index < 0) || (Index >= FAttributes.Count)) {
            result = null;
        } else {
            result = ((SBXMLSAMLCore.TElSAMLAttributeElement) FAttributes[Index]);
        }
        return result;
    }

    protected int GetAttributeCount() {
        int result = FAttributes.Count;
        return result;
    }

    public TElSAMLAttributeQueryElement () : base() {
        FAttributes = new SBLists.ArrayList();
        FElementName = "AttributeQuery";
    }

    public override void Destroy() {
        {
            TElSAMLAttributeQueryElement __instance__ = this;
            __instance__.Cleanup();
        }
        object tmp;
        tmp = FAttributes;
        SBUtils.__Global.FreeAndNil(ref tmp);
        FAttributes = (SBLists.ArrayList)tmp;
        base.Destroy();
    }

    public override void Clear() {
        {
            TElSAMLAttributeQueryElement __instance__ = this;
            __instance__.Cleanup();
        }
        base.Clear();
    }

    /// <summary>
    /// The base type loads the subject query content first. Then every saml:Attribute child is
    /// loaded and appended in document order.
    /// </summary>
    public override void LoadFromXML(SBXMLCore.TElXMLDOMElement Element) {
        {
            base.LoadFromXML(Element);
            SBXMLCore.TElXMLNamespaceMap NSMap = new SBXMLCore.TElXMLNamespaceMap();
            SBXMLCore.TElXMLNodeSet NodeList = null;
            try {
                NSMap.AddNamespace("saml", "urn:oasis:names:tc:SAML:2.0:assertion");
                // The "saml" prefix is bound only in NSMap for this query, so the document's own
                // prefixes do not matter.
                NodeList = Element.SelectNodes("saml:Attribute", NSMap);
                if (NodeList != null) {
                    SBXMLSAMLCore.TElSAMLAttributeElement Attribute;
                    for (int i = 0, _end_ = NodeList.Count - 1; i <= _end_; ++ i) {
                        Attribute = new SBXMLSAMLCore.TElSAMLAttributeElement();
                        Attribute.LoadFromXML((SBXMLCore.TElXMLDOMElement) NodeList.get_NodeDefault(i));
                        FAttributes.Add(Attribute);
                    }
                }
            }
            finally {
                object tmp;
                tmp = NodeList;
                SBUtils.__Global.FreeAndNil(ref tmp);
                NodeList = (SBXMLCore.TElXMLNodeSet)tmp;
                tmp = NSMap;
                SBUtils.__Global.FreeAndNil(ref tmp);
                NSMap = (SBXMLCore.TElXMLNamespaceMap)tmp;
            }
        }
    }

    public override SBXMLCore.TElXMLDOMElement SaveToXML(SBXMLCore.TElXMLDOMDocument Document, SBXMLCore.TElXMLCustomFormatter Formatter) {
        {
            SBXMLCore.TElXMLDOMElement Child;

            // The attribute elements are appended after everything the base type wrote, in list
            // order.
            SBXMLCore.TElXMLDOMElement Result = base.SaveToXML(Document, Formatter);
            for (int i = 0, _end_ = FAttributes.Count - 1; i <= _end_; ++ i) {
                Child = ((SBXMLSAMLCore.TElSAMLAttributeElement)(FAttributes[i])).SaveToXML(Document, Formatter);
                Result.AppendChild(Child);
            }
            {
                var _d_ = SBDumper.__Global.Dumper;
                if ((_d_ != null) && (_d_.Level != SBDumper.TSBDumperDetailLevel.ddlOff) && (Result != null)) {
                    _d_.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLProtocol", "TElSAMLAttributeQueryElement", "SaveToXML", "Result: " + Result.InnerXML);
                }
            }

            return Result;
        }
    }

	/// <summary>
	/// IndexerName gives the indexer the CLR name "Attributes" instead of the default "Item", which
	/// is the name other .NET languages see.
	/// </summary>
	[System.Runtime.CompilerServices.IndexerName("Attributes")]
    public SBXMLSAMLCore.TElSAMLAttributeElement this[int Index] { get { return GetAttribute(Index); } }

    public int AttributeCount { get { return GetAttributeCount(); } }
    
} 

/// <summary>
/// Resource is required when loading. Evidence is optional, and Actions may number zero or more.
/// </summary>
public class TElSAMLAuthzDecisionQueryElement : TElSAMLSubjectQueryAbstractType {
    /// <summary>
    /// Required: LoadFromXML throws if the attribute is missing, and SaveToXML writes it without
    /// any emptiness check.
    /// </summary>
    protected string FResource;

    /// <summary>
    /// Holds TElSAMLActionElement objects in document order. FreeList releases them on Clear and
    /// Destroy.
    /// </summary>
    protected SBLists.ArrayList FActions;

    protected SBXMLSAMLCore.TElSAMLEvidenceElement FEvidence;

    /// <summary>
    /// Releases Resource, the actions and Evidence. The action list object is kept so Clear leaves
    /// it usable, and Destroy frees it afterwards.
    /// </summary>
    private void Cleanup() {
        SBUtils.__Global.ReleaseString(ref FResource);
        SBXMLSAMLCore.__Global.FreeList(FActions);
        object tmp;
        tmp = FEvidence;
        SBUtils.__Global.FreeAndNil(ref tmp);
        FEvidence = (SBXMLSAMLCore.TElSAMLEvidenceElement)tmp;
    }

    public TElSAMLAuthzDecisionQueryElement () : base() {
        FActions = new SBLists.ArrayList();
        FElementName = "AuthzDecisionQuery";
    }

    public override void Destroy() {
        {
            TElSAMLAuthzDecisionQueryElement __instance__ = this;
            __instance__.Cleanup();
        }
        object tmp;
        tmp = FActions;
        SBUtils.__Global.FreeAndNil(ref tmp);
        FActions = (SBLists.ArrayList)tmp;
        base.Destroy();
    }

    public override void Clear() {
        {
            TElSAMLAuthzDecisionQueryElement __instance__ = this;
            __instance__.Cleanup();
        }
        base.Clear();
    }

    /// <summary>
    /// The base content is loaded first, then Resource, the actions and finally the optional
    /// Evidence.
    /// </summary>
    public override void LoadFromXML(SBXMLCore.TElXMLDOMElement Element) {
        {
            base.LoadFromXML(Element);
            SBXMLCore.TElXMLNamespaceMap NSMap;
            SBXMLCore.TElXMLNodeSet NodeList = null;
            SBXMLCore.TElXMLDOMNode attr = Element.Attributes.GetNamedItem("Resource");
            if (attr != null) {
                FResource = ((SBXMLCore.TElXMLDOMAttr)(attr)).Value;
            } else {
                // This throw comes after the base content has been loaded, so that part stays on
                // the object. It also comes before NSMap is created, so nothing needs freeing on
                // this path.
                throw new SBXMLSAMLCore.EElSAMLError("Missing required attribute");
            }
            NSMap = new SBXMLCore.TElXMLNamespaceMap();
            try {
                NSMap.AddNamespace("saml", "urn:oasis:names:tc:SAML:2.0:assertion");
                // Every saml:Action child is loaded into a new action object. No matches leaves
                // the list empty, which is allowed.
                NodeList = Element.SelectNodes("saml:Action", NSMap);
                if (NodeList != null) {
                    SBXMLSAMLCore.TElSAMLActionElement Action;
                    for (int i = 0, _end_ = NodeList.Count - 1; i <= _end_; ++ i) {
                        Action = new SBXMLSAMLCore.TElSAMLActionElement();
                        Action.LoadFromXML((SBXMLCore.TElXMLDOMElement) NodeList.get_NodeDefault(i));
                        FActions.Add(Action);
                    }
                }
            }
            finally {
                object tmp;
                tmp = NodeList;
                SBUtils.__Global.FreeAndNil(ref tmp);
                NodeList = (SBXMLCore.TElXMLNodeSet)tmp;
                tmp = NSMap;
                SBUtils.__Global.FreeAndNil(ref tmp);
                NSMap = (SBXMLCore.TElXMLNamespaceMap)tmp;
            }
            // Evidence is optional and is searched for after the actions.
            SBXMLCore.TElXMLDOMElement EvidenceElement = SBXMLSAMLCore.__Global.SamlFindChildElement(Element, "Evidence", "urn:oasis:names:tc:SAML:2.0:assertion");
            if (EvidenceElement != null) {
                FEvidence = new SBXMLSAMLCore.TElSAMLEvidenceElement();
                FEvidence.LoadFromXML(EvidenceElement);
            }
        }
    }

    public override SBXMLCore.TElXMLDOMElement SaveToXML(SBXMLCore.TElXMLDOMDocument Document, SBXMLCore.TElXMLCustomFormatter Formatter) {
        {
            SBXMLCore.TElXMLDOMElement Child;

            SBXMLCore.TElXMLDOMElement Result = base.SaveToXML(Document, Formatter);
            // Resource is written with no check for empty, unlike the optional attributes in the
            // other classes here. Actions follow in list order, and Evidence comes last.
            Result.SetAttribute("Resource", FResource);
            for (int i = 0, _end_ = FActions.Count - 1; i <= _end_; ++ i) {
                Child = ((SBXMLSAMLCore.TElSAMLActionElement)(FActions[i])).SaveToXML(Document, Formatter);
                Result.AppendChild(Child);
            }
            // Evidence is optional, so it is written only when present.
            if (FEvidence != null) {
                Child = FEvidence.SaveToXML(Document, Formatter);
                Result.AppendChild(Child);
            }
            {
                var _d_ = SBDumper.__Global.Dumper;
                if ((_d_ != null) && (_d_.Level != SBDumper.TSBDumperDetailLevel.ddlOff) && (Result != null)) {
                    _d_.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLProtocol", "TElSAMLAuthzDecisionQueryElement", "SaveToXML", "Result: " + Result.InnerXML);
                }
            }

            return Result;
        }
    }
    
} 

#pragma warning restore 1591

} // namespace SBXMLSAMLProtocol
