/*
 * Maps SAML 2.0 assertion statements between a DOM tree and objects: authentication statements
 * with their locality and context, authorization decision statements with actions and evidence,
 * and attribute statements. Every element class follows the same cycle: LoadFromXML checks the
 * element's local name, calls Clear to drop earlier content, keeps the source element in
 * FXMLElement, then reads its attributes and has child classes load their own sub-elements.
 * SaveToXML does the reverse, building a new element in the assertion namespace and appending what
 * the child objects return. Parents own their children: Cleanup frees them, and Destroy then frees
 * the containers. When the global dumper is on, most load and save calls trace their input and
 * output XML.
 */
using System;
using SBLists;
using SBStringList;
using SBUtils;
using SBStrUtils;
using SBXMLDefs;
using SBXMLCore;
using SBXMLUtils;
using SBXMLSAMLCommon;
using SBDumper;

namespace SBXMLSAMLCore
{
	/// <summary>
	/// Holds one AuthnStatement: a required instant, an optional session index and expiry, an
	/// optional SubjectLocality and a required AuthnContext. FAuthnContext is created in the
	/// constructor, so a fresh object can be saved without a null check on it. FSubjectLocality
	/// stays null unless a loaded element has one.
	/// </summary>
	public class TElSAMLAuthnStatementElement : TElSAMLStatementAbstractType
	{
		protected System.DateTime FAuthnInstant;
		protected string FSessionIndex;
		/// <summary>
		/// EmptyDateTime() marks this field as unset, and SaveToXML omits the attribute while it
		/// holds that value.
		/// </summary>
		protected System.DateTime FSessionNotOnOrAfter;
		protected TElSAMLSubjectLocalityElement FSubjectLocality;
		protected TElSAMLAuthnContextElement FAuthnContext;

		/// <summary>
		/// Resets the optional parts. The context is cleared in place rather than freed, the
		/// locality object is freed and set to null, and the session fields go back to their unset
		/// markers. FAuthnInstant is left as it is; LoadFromXML either overwrites it or throws.
		/// </summary>
		private void  Cleanup()
		{
			FAuthnContext.Clear();
			object tempVar = FSubjectLocality;
			SBUtils.__Global.FreeAndNil(ref tempVar);
			FSubjectLocality = (TElSAMLSubjectLocalityElement)tempVar;
			SBUtils.__Global.ReleaseString(ref FSessionIndex);
			FSessionNotOnOrAfter = SBUtils.__Global.EmptyDateTime();
		}
		
		public TElSAMLAuthnStatementElement() : base()
		{
			FAuthnContext = new TElSAMLAuthnContextElement();
		}

		/// <summary>
		/// Cleanup calls FAuthnContext.Clear(), so it must run before the context object itself is
		/// freed here.
		/// </summary>
		public override void  Destroy()
		{
			Cleanup();
			object tempVar = FAuthnContext;
			SBUtils.__Global.FreeAndNil(ref tempVar);
			FAuthnContext = (TElSAMLAuthnContextElement)tempVar;
			base.Destroy();
		}

		// *************************** Public methods ****************************
		public override void Clear()
		{
			Cleanup();
			base.Clear();
		}

		public override void LoadFromXML(TElXMLDOMElement Element)
		{
			// The trace is guarded by Element != null, so a null argument still reaches the error
			// below instead of failing on InnerXML.
			if (SBDumper.__Global.Dumper != null && (int) SBDumper.__Global.Dumper.Level != (int) TSBDumperDetailLevel.ddlOff && Element != null)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLCore", "TElSAMLAuthnStatementElement", "LoadFromXML", "Element: " + Element.InnerXML);
			}
			if (Element == null)
			{
				throw new EElSAMLError(725003, "No XML element available.");
			}
			if (Element.LocalName != "AuthnStatement")
			{
				throw new EElSAMLError(725009, "Invalid XML element.");
			}
			// Clear runs only after the element passes both checks, so a wrong element leaves the
			// current content intact. A failure after this point leaves the object cleared and
			// only partly filled.
			Clear();
			FXMLElement = Element;
			TElXMLDOMNode Attr = Element.Attributes.GetNamedItem("AuthnInstant");
			if (Attr != null)
			{
				// AuthnInstant is required. Without it the load stops here, before the session
				// values or any child elements are read.
				FAuthnInstant = SBXMLUtils.__Global.XMLStringToDateTime((Attr as TElXMLDOMAttr).Value);
			}
			else
			{
				throw new EElSAMLError("Missing required attribute");
			}
			Attr = Element.Attributes.GetNamedItem("SessionIndex");
			if (Attr != null)
			{
				FSessionIndex = (Attr as TElXMLDOMAttr).Value;
			}
			Attr = Element.Attributes.GetNamedItem("SessionNotOnOrAfter");
			if (Attr != null)
			{
				FSessionNotOnOrAfter = SBXMLUtils.__Global.XMLStringToDateTime((Attr as TElXMLDOMAttr).Value);
			}
			// SubjectLocality is optional. When it is absent, FSubjectLocality stays null, and
			// SaveToXML checks for that.
			TElXMLDOMElement Child = __Global.SamlFindChildElement(Element, "SubjectLocality", "urn:oasis:names:tc:SAML:2.0:assertion");
			if (Child != null)
			{
				FSubjectLocality = new TElSAMLSubjectLocalityElement();
				FSubjectLocality.LoadFromXML(Child);
			}
			// AuthnContext is required. A missing child throws the same invalid-element error as a
			// wrong element name.
			Child = __Global.SamlFindChildElement(Element, "AuthnContext", "urn:oasis:names:tc:SAML:2.0:assertion");
			if (Child != null)
			{
				FAuthnContext = new TElSAMLAuthnContextElement();
				FAuthnContext.LoadFromXML(Child);
			}
			else
			{
				throw new EElSAMLError(725009, "Invalid XML element.");
			}
		}

		/// <summary>
		/// Builds a fresh element in the given document: attributes first, then SubjectLocality if
		/// present, then the context.
		/// </summary>
		public override TElXMLDOMElement SaveToXML(TElXMLDOMDocument Document, TElXMLCustomFormatter Formatter)
		{
			if (SBDumper.__Global.Dumper != null && (int) SBDumper.__Global.Dumper.Level != (int) TSBDumperDetailLevel.ddlOff && Document != null)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLCore", "TElSAMLAuthnStatementElement", "SaveToXML", "Document: " + Document.InnerXML);
			}
			TElXMLDOMElement Element = __Global.CreateElementNS(Document, "urn:oasis:names:tc:SAML:2.0:assertion", "AuthnStatement");
			// AuthnInstant is always written, whatever value the field holds, because the class
			// has no unset marker for it.
			Element.SetAttribute("AuthnInstant", __Global.DateTimeToString(FAuthnInstant));
			// Optional values are written only when they differ from their empty markers, so an
			// unset session index or expiry produces no attribute.
			if (FSessionIndex != SBStrUtils.__Global.EmptyString)
			{
				Element.SetAttribute("SessionIndex", FSessionIndex);
			}
			if (FSessionNotOnOrAfter != SBUtils.__Global.EmptyDateTime())
			{
				Element.SetAttribute("SessionNotOnOrAfter", __Global.DateTimeToString(FSessionNotOnOrAfter));
			}
			TElXMLDOMElement Child;
			if (FSubjectLocality != null)
			{
				Child = FSubjectLocality.SaveToXML(Document, Formatter);
				Element.AppendChild(Child);
			}
			Child = FAuthnContext.SaveToXML(Document, Formatter);
			Element.AppendChild(Child);
			if (SBDumper.__Global.Dumper != null && (int) SBDumper.__Global.Dumper.Level != (int) TSBDumperDetailLevel.ddlOff && Element != null)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLCore", "TElSAMLAuthnStatementElement", "SaveToXML", "Result: " + Element.InnerXML);
			}
			return Element;
		}

		//  --------- Properties -------------
		public System.DateTime AuthnInstant
		{
			set
			{
				FAuthnInstant = value;
			}
		}

		public string SessionIndex
		{
			get
			{
				return FSessionIndex;
			}
			set
			{
				FSessionIndex = value;
			}
		}

		public System.DateTime SessionNotOnOrAfter
		{
			set
			{
				FSessionNotOnOrAfter = value;
			}
		}

		/// <summary>
		/// The object assigned here becomes owned by the statement: Cleanup clears it and Destroy
		/// frees it.
		/// </summary>
		public TElSAMLAuthnContextElement AuthnContext
		{
			get
			{
				return FAuthnContext;
			}
			set
			{
				FAuthnContext = value;
			}
		}
	}

	/// <summary>
	/// Holds an AuthzDecisionStatement: a required resource and decision, a list of owned Action
	/// objects, and optional Evidence.
	/// </summary>
	public class TElSAMLAuthzDecisionStatementElement : TElSAMLStatementAbstractType
	{
		protected string FResource;
		protected TSBSAMLDecision FDecision;
		/// <summary>
		/// Entries are TElSAMLActionElement objects owned by this statement, and Cleanup frees each
		/// one before emptying the list.
		/// </summary>
		protected ArrayList FActions = new ArrayList();
		protected TElSAMLEvidenceElement FEvidence;

		/// <summary>
		/// FreeAndNil works on a local copy, so the list slots keep their references until
		/// FActions.Clear() runs right after. FDecision is not reset here.
		/// </summary>
		private void  Cleanup()
		{
			int Cnt = FActions.Count - 1;
			for (int i = 0; i <= Cnt; i++)
			{
				object tempVar = FActions[i] as TElSAMLActionElement;
				SBUtils.__Global.FreeAndNil(ref tempVar);
			}
			FActions.Clear();
			object tempVar2 = FEvidence;
			SBUtils.__Global.FreeAndNil(ref tempVar2);
			FEvidence = (TElSAMLEvidenceElement)tempVar2;
			SBUtils.__Global.ReleaseString(ref FResource);
		}

		/// <summary>
		/// Maps the Decision attribute text by exact, case-sensitive match. For example, "permit"
		/// is not accepted; it throws the invalid-element error and aborts the load.
		/// </summary>
		protected TSBSAMLDecision StrToDecision(string S)
		{
			TSBSAMLDecision StrToDecision = default(TSBSAMLDecision);

			if (S == "Permit")
			{
				StrToDecision = TSBSAMLDecision.sadnPermit;
			}
			else if (S == "Deny")
			{
				StrToDecision = TSBSAMLDecision.sadnDeny;
			}
			else if (S == "Indeterminate")
			{
				StrToDecision = TSBSAMLDecision.sadnIndeterminate;
			}
			else
			{
				throw new EElSAMLError(725009, "Invalid XML element.");
			}
			return StrToDecision;
		}
		
		/// <summary>
		/// Inverse of StrToDecision for the three known values. Any other value falls through and
		/// returns default(string).
		/// </summary>
		protected string DecisionToStr(TSBSAMLDecision D)
		{
			string DecisionToStr = default(string);

			if (D == TSBSAMLDecision.sadnPermit)
			{
				DecisionToStr = "Permit";
			}
			else if (D == TSBSAMLDecision.sadnDeny)
			{
				DecisionToStr = "Deny";
			}
			else if (D == TSBSAMLDecision.sadnIndeterminate)
			{
				DecisionToStr = "Indeterminate";
			}
			return DecisionToStr;
		}

		public TElSAMLAuthzDecisionStatementElement() : base()
		{
		}

		/// <summary>
		/// Cleanup walks and clears FActions, so it must run before that list is freed.
		/// </summary>
		public override void  Destroy()
		{
			Cleanup();
			object tempVar = FActions;
			SBUtils.__Global.FreeAndNil(ref tempVar);
			FActions = (ArrayList)tempVar;
			base.Destroy();
		}

		// *************************** Public methods ****************************
		public override void Clear()
		{
			Cleanup();
			base.Clear();
		}

		/// <summary>
		/// Resource and Decision are both required and are read before any child. Evidence is
		/// optional, and every Action child is loaded in document order. This loader writes no
		/// trace.
		/// </summary>
		public override void LoadFromXML(TElXMLDOMElement Element)
		{
			if (Element == null)
			{
				throw new EElSAMLError(725003, "No XML element available.");
			}
			if (Element.LocalName != "AuthzDecisionStatement")
			{
				throw new EElSAMLError(725009, "Invalid XML element.");
			}
			Clear();
			FXMLElement = Element;
			TElXMLDOMNode Attr = Element.Attributes.GetNamedItem("Resource");
			if (Attr != null)
			{
				FResource = (Attr as TElXMLDOMAttr).Value;
			}
			else
			{
				throw new EElSAMLError("Missing required attribute");
			}
			Attr = Element.Attributes.GetNamedItem("Decision");
			if (Attr != null)
			{
				// An unknown decision string throws from StrToDecision after FResource has already
				// been set.
				FDecision = StrToDecision((Attr as TElXMLDOMAttr).Value);
			}
			else
			{
				throw new EElSAMLError("Missing required attribute");
			}
			
			TElXMLDOMElement Child = __Global.SamlFindChildElement(Element, "Evidence", "urn:oasis:names:tc:SAML:2.0:assertion");
			if (Child != null)
			{
				FEvidence = new TElSAMLEvidenceElement();
				FEvidence.LoadFromXML(Child);
			}

			// The prefix "saml" is bound only in this local map. This lets the relative expression
			// "saml:Action" match direct Action children in the assertion namespace, whatever
			// prefix the document itself uses.
			TElXMLNamespaceMap Ns = new TElXMLNamespaceMap();
			TElXMLNodeSet ActionList = null;
			try
			{
				Ns.AddNamespace("saml", "urn:oasis:names:tc:SAML:2.0:assertion");
				ActionList = Element.SelectNodes("saml:Action", Ns);
				if (ActionList != null)
				{
					TElSAMLActionElement Action;
					// Cnt is Count - 1 so the inclusive loop covers every node. An empty set gives
					// Cnt = -1 and no iterations.
					int Cnt = ActionList.Count - 1;
					for (int i = 0; i <= Cnt; i++)
					{
						Action = new TElSAMLActionElement();
						// Each action is loaded before it is added, so one that throws never
						// enters FActions.
						Action.LoadFromXML(ActionList.get_NodeDefault(i) as TElXMLDOMElement);
						FActions.Add(Action);
					}
				}
			}
			finally
			{
				// The node set and the namespace map are released here even when an action fails
				// to load.
				object tempVar = ActionList;
				SBUtils.__Global.FreeAndNil(ref tempVar);
				ActionList = (TElXMLNodeSet)tempVar;
				object tempVar2 = Ns;
				SBUtils.__Global.FreeAndNil(ref tempVar2);
				Ns = (TElXMLNamespaceMap)tempVar2;
			}
		}

		/// <summary>
		/// Writes Resource and Decision as attributes, then each action in list order, then the
		/// evidence if present.
		/// </summary>
		public override TElXMLDOMElement SaveToXML(TElXMLDOMDocument Document, TElXMLCustomFormatter Formatter)
		{
			if (SBDumper.__Global.Dumper != null && (int) SBDumper.__Global.Dumper.Level != (int) TSBDumperDetailLevel.ddlOff && Document != null)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLCore", "TElSAMLAuthzDecisionStatementElement", "SaveToXML", "Document: " + Document.InnerXML);
			}
			TElXMLDOMElement Element = __Global.CreateElementNS(Document, "urn:oasis:names:tc:SAML:2.0:assertion", "AuthzDecisionStatement");
			// Unlike the optional attributes elsewhere in this file, Resource and Decision are set
			// without any emptiness check.
			Element.SetAttribute("Resource", FResource);
			// Evidence is written after the actions, which is the reverse of the order in which
			// LoadFromXML reads them.
			Element.SetAttribute("Decision", DecisionToStr(FDecision));
			TElXMLDOMElement Child;
			int Cnt = FActions.Count - 1;
			for (int i = 0; i <= Cnt; i++)
			{
				Child = (FActions[i] as TElSAMLActionElement).SaveToXML(Document, Formatter);
				Element.AppendChild(Child);
			}
			if (FEvidence != null)
			{
				Child = FEvidence.SaveToXML(Document, Formatter);
				Element.AppendChild(Child);
			}
			if (SBDumper.__Global.Dumper != null && (int) SBDumper.__Global.Dumper.Level != (int) TSBDumperDetailLevel.ddlOff && Element != null)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLCore", "TElSAMLAuthzDecisionStatementElement", "SaveToXML", "Result: " + Element.InnerXML);
			}
			return Element;
		}
	}

	/// <summary>
	/// Holds one Action: a required Namespace attribute plus the element's text as the action
	/// value.
	/// </summary>
	public class TElSAMLActionElement : TElSAMLElement
	{
		protected string FNamespace;
		protected string FValue;

		private void  Cleanup()
		{
			SBUtils.__Global.ReleaseString(ref FNamespace);
			SBUtils.__Global.ReleaseString(ref FValue);
		}

		public override void Destroy()
		{
			Cleanup();
			base.Destroy();
		}

		public override void Clear()
		{
			Cleanup();
			base.Clear();
		}

		public override void LoadFromXML(TElXMLDOMElement Element)
		{
			if (SBDumper.__Global.Dumper != null && (int) SBDumper.__Global.Dumper.Level != (int) TSBDumperDetailLevel.ddlOff && Element != null)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLCore", "TElSAMLActionElement", "LoadFromXML", "Element: " + Element.InnerXML);
			}
			if (Element == null)
			{
				throw new EElSAMLError(725003, "No XML element available.");
			}
			if (Element.LocalName != "Action")
			{
				throw new EElSAMLError(725009, "Invalid XML element.");
			}
			Clear();
			FXMLElement = Element;
			TElXMLDOMNode Attr = Element.Attributes.GetNamedItem("Namespace");
			if (Attr != null)
			{
				FNamespace = (Attr as TElXMLDOMAttr).Value;
			}
			else
			{
				throw new EElSAMLError("Missing required attribute");
			}
			// TextContent gathers all descendant text of the element into one string.
			FValue = Element.TextContent;
		}

		public override TElXMLDOMElement SaveToXML(TElXMLDOMDocument Document, TElXMLCustomFormatter Formatter)
		{
			if (SBDumper.__Global.Dumper != null && (int) SBDumper.__Global.Dumper.Level != (int) TSBDumperDetailLevel.ddlOff && Document != null)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLCore", "TElSAMLActionElement", "SaveToXML", "Document: " + Document.InnerXML);
			}
			TElXMLDOMElement Element = __Global.CreateElementNS(Document, "urn:oasis:names:tc:SAML:2.0:assertion", "Action");
			// Namespace is always set, and the value is written back as text, mirroring how
			// LoadFromXML read it.
			Element.SetAttribute("Namespace", FNamespace);
			Element.TextContent = FValue;
			if (SBDumper.__Global.Dumper != null && (int) SBDumper.__Global.Dumper.Level != (int) TSBDumperDetailLevel.ddlOff && Element != null)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLCore", "TElSAMLActionElement", "SaveToXML", "Result: " + Element.InnerXML);
			}
			return Element;
		}

		public TElSAMLActionElement() : base()
		{
		}
	}

	/// <summary>
	/// Holds the Address and DNSName attributes of a SubjectLocality. Neither is required on load.
	/// </summary>
	public class TElSAMLSubjectLocalityElement : TElSAMLElement
	{
		protected string FAddress;
		protected string FDNSName;

		private void  Cleanup()
		{
			SBUtils.__Global.ReleaseString(ref FAddress);
			SBUtils.__Global.ReleaseString(ref FDNSName);
		}

		public override void Destroy()
		{
			Cleanup();
			base.Destroy();
		}

		public override void Clear()
		{
			Cleanup();
			base.Clear();
		}

		public override void LoadFromXML(TElXMLDOMElement Element)
		{
			if (SBDumper.__Global.Dumper != null && (int) SBDumper.__Global.Dumper.Level != (int) TSBDumperDetailLevel.ddlOff && Element != null)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLCore", "TElSAMLSubjectLocalityElement", "LoadFromXML", "Element: " + Element.InnerXML);
			}
			if (Element == null)
			{
				throw new EElSAMLError(725003, "No XML element available.");
			}
			if (Element.LocalName != "SubjectLocality")
			{
				throw new EElSAMLError(725009, "Invalid XML element.");
			}
			Clear();
			FXMLElement = Element;
			TElXMLDOMNode Attr = Element.Attributes.GetNamedItem("Address");
			if (Attr != null)
			{
				FAddress = (Attr as TElXMLDOMAttr).Value;
			}
			Attr = Element.Attributes.GetNamedItem("DNSName");
			if (Attr != null)
            {
                FDNSName = (Attr as TElXMLDOMAttr).Value;
			}
		}

		public override TElXMLDOMElement SaveToXML(TElXMLDOMDocument Document, TElXMLCustomFormatter Formatter)
		{
			if (SBDumper.__Global.Dumper != null && (int) SBDumper.__Global.Dumper.Level != (int) TSBDumperDetailLevel.ddlOff && Document != null)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLCore", "TElSAMLSubjectLocalityElement", "SaveToXML", "Document: " + Document.InnerXML);
			}
			TElXMLDOMElement Element = __Global.CreateElementNS(Document, "urn:oasis:names:tc:SAML:2.0:assertion", "SubjectLocality");
			// Each attribute is written only if it differs from EmptyString, so an object with
			// neither value saves as an empty SubjectLocality element.
			if (FAddress != SBStrUtils.__Global.EmptyString)
			{
				Element.SetAttribute("Address", FAddress);
			}
			if (FDNSName != SBStrUtils.__Global.EmptyString)
			{
				Element.SetAttribute("DNSName", FDNSName);
			}
			if (SBDumper.__Global.Dumper != null && (int) SBDumper.__Global.Dumper.Level != (int) TSBDumperDetailLevel.ddlOff && Element != null)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLCore", "TElSAMLSubjectLocalityElement", "SaveToXML", "Result: " + Element.InnerXML);
			}
			return Element;
		}

		public TElSAMLSubjectLocalityElement() : base()
		{
		}
	}

	/// <summary>
	/// Holds an AuthnContext: an optional class reference, a declaration kept as raw XML, a
	/// declaration reference, and a list of authenticating-authority strings. FChoice records
	/// whether a class reference is present: sacV1 when it is, sacV2 otherwise.
	/// </summary>
	public class TElSAMLAuthnContextElement : TElSAMLElement
	{
		protected TSBSAMLAuthnContextChoice FChoice;
		protected string FAuthnContextClassRef;
		protected TElSAMLElement FAuthnContextDecl;
		protected string FAuthnContextDeclRef;
		/// <summary>
		/// Created once in the constructor and only emptied by Cleanup, so the list exists until
		/// Destroy frees it.
		/// </summary>
		protected TElStringList FAuthenticatingAuthorities;

		/// <summary>
		/// Frees the wrapped declaration and empties the strings and the authority list. FChoice is
		/// not reset here, but LoadFromXML always sets it.
		/// </summary>
		private void  Cleanup()
		{
			object tempVar = FAuthnContextDecl;
			SBUtils.__Global.FreeAndNil(ref tempVar);
			FAuthnContextDecl = (TElSAMLElement)tempVar;
			SBUtils.__Global.ReleaseString(ref FAuthnContextClassRef);
			SBUtils.__Global.ReleaseString(ref FAuthnContextDeclRef);
			FAuthenticatingAuthorities.Clear();
		}
		
		/// <summary>
		/// With these defaults, a new context saves with neither a class reference nor a
		/// declaration reference, since sacV2 and EmptyString both suppress those children.
		/// </summary>
		public TElSAMLAuthnContextElement() : base()
		{
			FAuthenticatingAuthorities = new TElStringList();
			FChoice = TSBSAMLAuthnContextChoice.sacV2;
			FAuthnContextClassRef = SBStrUtils.__Global.EmptyString;
			FAuthnContextDeclRef = SBStrUtils.__Global.EmptyString;
		}

		public override void  Destroy()
		{
			Cleanup();
			object tempVar = FAuthenticatingAuthorities;
			SBUtils.__Global.FreeAndNil(ref tempVar);
			FAuthenticatingAuthorities = (TElStringList)tempVar;
			base.Destroy();
		}
		
		// *************************** Public methods ****************************
		public override void Clear()
		{
			Cleanup();
			base.Clear();
		}

		public override void LoadFromXML(TElXMLDOMElement Element)
		{
			if (SBDumper.__Global.Dumper != null && (int) SBDumper.__Global.Dumper.Level != (int) TSBDumperDetailLevel.ddlOff && Element != null)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLCore", "TElSAMLAuthnContextElement", "LoadFromXML", "Element: " + Element.InnerXML);
			}
			if (Element == null)
			{
				throw new EElSAMLError(725003, "No XML element available.");
			}
			if (Element.LocalName != "AuthnContext")
			{
				throw new EElSAMLError(725009, "Invalid XML element.");
			}
			Clear();
			FXMLElement = Element;
			TElXMLNamespaceMap Ns = new TElXMLNamespaceMap();
			TElXMLNodeSet Elems = null;
			try
			{
				Ns.AddNamespace("saml", "urn:oasis:names:tc:SAML:2.0:assertion");
				// Collects only AuthenticatingAuthority children in the assertion namespace, each
				// as its text, in document order.
				Elems = Element.SelectNodes("saml:AuthenticatingAuthority", Ns);
				if (Elems != null)
				{
					int Cnt = Elems.Count - 1;
					for (int i = 0; i <= Cnt; i++)
					{
						FAuthenticatingAuthorities.Add((Elems.get_NodeDefault(i) as TElXMLDOMElement).TextContent);
					}
				}
			}
			finally
			{
				object tempVar = Elems;
				SBUtils.__Global.FreeAndNil(ref tempVar);
				Elems = (TElXMLNodeSet)tempVar;
				object tempVar2 = Ns;
				SBUtils.__Global.FreeAndNil(ref tempVar2);
				Ns = (TElXMLNamespaceMap)tempVar2;
			}
			// The presence of AuthnContextClassRef picks the choice. If found, the result is sacV1
			// plus its text; if missing, the result is sacV2 and this step leaves the class
			// reference alone.
			TElXMLDOMElement Child = __Global.SamlFindChildElement(Element, "AuthnContextClassRef", "urn:oasis:names:tc:SAML:2.0:assertion");
			if (Child != null)
			{
				FChoice = TSBSAMLAuthnContextChoice.sacV1;
				FAuthnContextClassRef = Child.TextContent;
			}
			else
			{
				FChoice = TSBSAMLAuthnContextChoice.sacV2;
			}

			// The declaration and its reference are looked up separately and both kept if present.
			// Neither is required, and this code does not treat them as exclusive.
			TElXMLDOMElement Child2 = __Global.SamlFindChildElement(Element, "AuthnContextDecl", "urn:oasis:names:tc:SAML:2.0:assertion");
			TElXMLDOMElement Child3 = __Global.SamlFindChildElement(Element, "AuthnContextDeclRef", "urn:oasis:names:tc:SAML:2.0:assertion");
			if (Child2 != null)
			{
				// The declaration is not parsed. The wrapper's XMLElement is set to the source DOM
				// element, which SaveToXML later clones.
				FAuthnContextDecl = new TElSAMLElement();
				FAuthnContextDecl.XMLElement = Child2;
			}
			if (Child3 != null)
			{
				FAuthnContextDeclRef = Child3.TextContent;
			}
		}

		public override TElXMLDOMElement SaveToXML(TElXMLDOMDocument Document, TElXMLCustomFormatter Formatter)
		{
			if (SBDumper.__Global.Dumper != null && (int) SBDumper.__Global.Dumper.Level != (int) TSBDumperDetailLevel.ddlOff && Document != null)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLCore", "TElSAMLAuthnContextElement", "SaveToXML", "Document: " + Document.InnerXML);
			}
			TElXMLDOMElement Element = __Global.CreateElementNS(Document, "urn:oasis:names:tc:SAML:2.0:assertion", "AuthnContext");
			// Cnt is taken early for the authority loop at the end. With two authorities, Cnt is 1
			// and the loop writes two AuthenticatingAuthority elements.
			int Cnt = FAuthenticatingAuthorities.Count - 1;
			TElXMLDOMElement Child;
			// The class reference is written only for sacV1. Setting Choice to sacV2 drops it from
			// the output even if AuthnContextClassRef holds text.
			if (FChoice == TSBSAMLAuthnContextChoice.sacV1)
			{
				Child = __Global.CreateElementNS(Document, "urn:oasis:names:tc:SAML:2.0:assertion", "AuthnContextClassRef");
				Child.TextContent = FAuthnContextClassRef;
				Element.AppendChild(Child);
			}

			if (FAuthnContextDecl != null)
			{
				// The stored declaration is deep-copied into the output element's document,
				// because the stored node can belong to the document it was loaded from.
				Child = FAuthnContextDecl.XMLElement.CloneNode(true, Element.OwnerDocument) as TElXMLDOMElement;
				Element.AppendChild(Child);
			}

			if (FAuthnContextDeclRef != SBStrUtils.__Global.EmptyString)
			{
				Child = __Global.CreateElementNS(Document, "urn:oasis:names:tc:SAML:2.0:assertion", "AuthnContextDeclRef");
				Child.TextContent = FAuthnContextDeclRef;
				Element.AppendChild(Child);
			}
			// Authorities are appended after the class and declaration children, whatever order
			// they had in the loaded element.
			for (int i = 0; i <= Cnt; i++)
			{
				Child = __Global.CreateElementNS(Document, "urn:oasis:names:tc:SAML:2.0:assertion", "AuthenticatingAuthority");
				Child.TextContent = FAuthenticatingAuthorities[i];
				Element.AppendChild(Child);
			}
			if (SBDumper.__Global.Dumper != null && (int) SBDumper.__Global.Dumper.Level != (int) TSBDumperDetailLevel.ddlOff && Element != null)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLCore", "TElSAMLAuthnContextElement", "SaveToXML", "Result: " + Element.InnerXML);
			}
			return Element;
		}

		/// <summary>
		/// Choice and AuthnContextClassRef are write-only, and together they decide whether
		/// SaveToXML emits a class reference.
		/// </summary>
		public TSBSAMLAuthnContextChoice Choice
		{
			set
			{
				FChoice = value;
			}
		}
		
		public string AuthnContextClassRef
		{
			set
			{
				FAuthnContextClassRef = value;
			}
		}
	}

	/// <summary>
	/// Holds an AttributeStatement as an ordered, owned list of attribute objects, either plain or
	/// encrypted.
	/// </summary>
	public class TElSAMLAttributeStatementElement : TElSAMLStatementAbstractType
	{
		protected ArrayList FAttributes = new ArrayList();

		private void  Cleanup()
		{
			int Cnt = FAttributes.Count - 1;
			for (int i = 0; i <= Cnt; i++)
			{
				object tempVar = FAttributes[i] as TElSAMLAttributeType;
				SBUtils.__Global.FreeAndNil(ref tempVar);
			}
			FAttributes.Clear();
		}

		public TElSAMLAttributeStatementElement() : base()
		{
		}

		public override void  Destroy()
		{
			Cleanup();
			object tempVar = FAttributes;
			SBUtils.__Global.FreeAndNil(ref tempVar);
			FAttributes = (ArrayList)tempVar;
			base.Destroy();
		}

		// *************************** Public methods ****************************
		public override void Clear()
		{
			Cleanup();
			base.Clear();
		}

		public override void LoadFromXML(TElXMLDOMElement Element)
		{
			if (Element == null)
			{
				throw new EElSAMLError(725003, "No XML element available.");
			}
			if (Element.LocalName != "AttributeStatement")
			{
				throw new EElSAMLError(725009, "Invalid XML element.");
			}
			Clear();
			FXMLElement = Element;
			TElXMLDOMNode Node = Element.FirstChild;
			TElSAMLAttributeType Attr;
			// Walks direct children only. Text, comments and elements from other namespaces are
			// skipped, while an assertion-namespace element other than Attribute or
			// EncryptedAttribute throws.
			while (Node != null)
			{
				if ((Node is TElXMLDOMElement) && Node.NamespaceURI == "urn:oasis:names:tc:SAML:2.0:assertion")
				{
					// The local name chooses the concrete class, and both classes are then loaded
					// and stored through the TElSAMLAttributeType base.
					if (Node.LocalName == "Attribute")
					{
						Attr = new TElSAMLAttributeElement();
					}
					else if (Node.LocalName == "EncryptedAttribute")
					{
						Attr = new TElSAMLEncryptedAttributeElement();
					}
					else
					{
						throw new EElSAMLError(725009, "Invalid XML element.");
					}
					// Loading comes before Add, so an attribute that fails to load never enters
					// the list.
					Attr.LoadFromXML(Node as TElXMLDOMElement);
					FAttributes.Add(Attr);
				}
				Node = Node.NextSibling;
			}
		}

		public override TElXMLDOMElement SaveToXML(TElXMLDOMDocument Document, TElXMLCustomFormatter Formatter)
		{
			if (SBDumper.__Global.Dumper != null && (int) SBDumper.__Global.Dumper.Level != (int) TSBDumperDetailLevel.ddlOff && Document != null)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLCore", "TElSAMLAttributeStatementElement", "SaveToXML", "Document: " + Document.InnerXML);
			}
			TElXMLDOMElement Element = __Global.CreateElementNS(Document, "urn:oasis:names:tc:SAML:2.0:assertion", "AttributeStatement");
			int Cnt = FAttributes.Count - 1;
			// Attributes are written in list order: document order for loaded ones, followed by
			// any appended through AddAttribute.
			for (int i = 0; i <= Cnt; i++)
			{
				TElXMLDOMElement Child = (FAttributes[i] as TElSAMLAttributeType).SaveToXML(Document, Formatter);
				Element.AppendChild(Child);
			}
			if (SBDumper.__Global.Dumper != null && (int) SBDumper.__Global.Dumper.Level != (int) TSBDumperDetailLevel.ddlOff && Element != null)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLCore", "TElSAMLAttributeStatementElement", "SaveToXML", "Result: " + Element.InnerXML);
			}
			return Element;
		}

		/// <summary>
		/// Appends attribute to the statement.
		/// </summary>
		/// <param name="Attr">An attribute to append.</param>
		/// <returns>Zero-based index of the appended attribute.</returns>
		public int AddAttribute(TElSAMLAttributeType Attr)
		{
			// The statement takes ownership of Attr: Cleanup and Destroy free every listed
			// attribute, so the caller must not free it. On a statement loaded with two
			// attributes, the first call returns 2.
			int Result = FAttributes.Add(Attr);
			return Result;
		}
	}
}
