/*
 * Models a SAML 2.0 Assertion with required Version, ID and IssueInstant attributes, an Issuer,
 * optional Subject, Conditions and Advice child objects, a parsed signature and a list of
 * statements. LoadFromXML reads these pieces from an XML element. When a signature handler is
 * attached, it passes a signed element to that handler for verification. SaveToXML writes the
 * pieces back in a fixed order and calls the handler's Protect when the assertion is marked
 * signed. All held child objects are owned and freed by Cleanup, which Clear and Destroy share.
 */
namespace SBXMLSAMLCore {

using ElVCLUtils;
using System;
using SBUtils;
using SBSAMLCommon;
using SBXMLCore;
using SBXMLUtils;
using SBXMLSig;
using SBLists;

public class TElSAMLAssertionElement : TElSAMLAssertionType
{
	/// <summary>
	/// Set when a Signature child is found on load or through the Signed property; SaveToXML calls
	/// the handler's Protect only when it is true.
	/// </summary>
	protected bool FSigned;
	protected string FVersion;
	protected string FID;
	protected DateTime FIssueInstant;
	protected TElSAMLIssuerElement FIssuer;
	protected TElXMLSignature FSignature;
	protected TElSAMLSubjectElement FSubject;
	protected TElSAMLConditionsElement FConditions;
	protected TElSAMLAdviceElement FAdvice;
	/// <summary>
	/// TElSAMLStatementAbstractType objects owned by this assertion; AddStatement stores the given
	/// object itself, so Cleanup later frees it.
	/// </summary>
	protected ArrayList FStatements;
	/// <summary>
	/// Frees the child objects, resets the signed flag and strings, and empties the statement list;
	/// FStatements itself survives so the instance can be loaded again.
	/// </summary>
	private void  Cleanup()
	{
		TElSAMLStatementAbstractType St;
		int i;
		object o;
		o = FIssuer;
		SBUtils.__Global.FreeAndNil(ref o);
		FIssuer = (TElSAMLIssuerElement)o;
		o = FSignature;
		SBUtils.__Global.FreeAndNil(ref o);
		FSignature = (TElXMLSignature)o;
		o = FSubject;
		SBUtils.__Global.FreeAndNil(ref o);
		FSubject = (TElSAMLSubjectElement)o;
		o = FConditions;
		SBUtils.__Global.FreeAndNil(ref o);
		FConditions = (TElSAMLConditionsElement)o;
		o = FAdvice;
		SBUtils.__Global.FreeAndNil(ref o);
		FAdvice = (TElSAMLAdviceElement)o;
		FSigned = false;
		SBUtils.__Global.ReleaseString(ref FVersion);
		SBUtils.__Global.ReleaseString(ref FID);
		for (i = 0; i <= FStatements.Count - 1; i++)
		{
			St = FStatements[i] as TElSAMLStatementAbstractType;
			o = St;
			SBUtils.__Global.FreeAndNil(ref o);
			St = (TElSAMLStatementAbstractType)o;
		}
		FStatements.Clear();
	}
	
	/// <summary>
	/// Out-of-range indexes, including negative ones, yield null instead of an exception; for
	/// example, with two statements, index 2 returns null.
	/// </summary>
	protected TElSAMLStatementAbstractType GetStatement(int Index)
	{
		TElSAMLStatementAbstractType result;
		if (Index >= 0 && Index < FStatements.Count)
		{
			result = FStatements[Index] as TElSAMLStatementAbstractType;
		}
		else
		{
			result = null;
		}
		return result;
	}
	
	protected int GetStatementCount()
	{
		int result;
		result = FStatements.Count;
		return result;
	}
	
	public TElSAMLAssertionElement()
	{
		FStatements = new ArrayList();
		// Default version written by SaveToXML when nothing was loaded or set.
		FVersion = "2.0";
		FSigned = false;
	}
	
	public override void  Destroy()
	{
		object o;
		Cleanup();
		o = FStatements;
		SBUtils.__Global.FreeAndNil(ref o);
		FStatements = (ArrayList)o;
		SBUtils.__Global.ReleaseString(ref FVersion);
		base.Destroy();
	}
	
	public override void  Clear()
	{
		Cleanup();
		base.Clear();
	}
	
	public override void  LoadFromXML(TElXMLDOMElement Element)
	{
		// The single-argument overload always clears first.
		LoadFromXML(Element, true);
	}

	public void LoadFromXML(TElXMLDOMElement Element, bool ClearBefore)
	{
		if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone && Element != null)
			SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLCore", "TElSAMLAssertionElement", 
				"LoadFromXML", "Element: "  + Element.InnerXML);

		TElXMLDOMNode Node;
		
		if (Element == null)
		{
			throw new EElSAMLError(725003, "No XML element available.");
		}

		if (Element.LocalName != "Assertion")
		{
			throw new EElSAMLError(725009, "Invalid XML element.");
		}
		
		// With ClearBefore false, statements already held stay in the list, and those read now are
		// appended after them.
		if (ClearBefore)
		{
			Clear();
		}

		FXMLElement = Element;

		// Version, ID and IssueInstant are checked in that order; the first missing one raises an
		// EElSAMLError, and fields assigned before it keep their new values.
		Node = Element.Attributes.GetNamedItem("Version");
		if (Node != null)
			FVersion = ((TElXMLDOMAttr)Node).Value;
		else
			throw new EElSAMLError("Missing required attribute");

		Node = Element.Attributes.GetNamedItem("ID");
		if (Node != null)
			FID = ((TElXMLDOMAttr)Node).Value;
		else
			throw new EElSAMLError("Missing required attribute");

		Node = Element.Attributes.GetNamedItem("IssueInstant");
		// IssueInstant is parsed from its XML date-time text by XMLStringToDateTime.
		if (Node != null)
			FIssueInstant = SBXMLUtils.__Global.XMLStringToDateTime(((TElXMLDOMAttr)Node).Value);
		else
			throw new EElSAMLError("Missing required attribute");

		// Issuer is mandatory and is looked up by name within the SAML assertion namespace.
		TElXMLDOMElement issuer = SBXMLSAMLCore.__Global.SamlFindChildElement(Element, "Issuer", "urn:oasis:names:tc:SAML:2.0:assertion");
		if (issuer == null)
			throw new EElSAMLError("Missing required element");
		FIssuer = new TElSAMLIssuerElement();
		FIssuer.LoadFromXML(issuer);
		
		// Signature is looked up in the XML-DSig namespace; finding one marks the assertion as
		// signed even when no handler is attached.
		TElXMLDOMElement sig = SBXMLSAMLCore.__Global.SamlFindChildElement(Element, "Signature", "http://www.w3.org/2000/09/xmldsig#");
		if (sig != null)
		{
			FSigned = true;
			FSignature = new TElXMLSignature();
			FSignature.LoadFromXML(sig);

			// process the signature if needed
			if (FHandler != null && FHandler is TElSAMLSignatureHandler)
			{
				// Verification runs on the assertion element inside its owner document; loading
				// continues unless the handler throws, which TElSAMLSignatureHandler does on
				// failure when ThrowExceptionOnFailure is set.
				FHandler.Unprotect(Element.OwnerDocument, Element, out sig);
			}
		}
		
		TElXMLDOMElement el = SBXMLSAMLCore.__Global.SamlFindChildElement(Element, "Subject", "urn:oasis:names:tc:SAML:2.0:assertion");
		if (el != null)
		{
			FSubject = new TElSAMLSubjectElement();
			FSubject.LoadFromXML(el);
		}
		
		el = SBXMLSAMLCore.__Global.SamlFindChildElement(Element, "Conditions", "urn:oasis:names:tc:SAML:2.0:assertion");
		if (el != null)
		{
			FConditions = new TElSAMLConditionsElement();
			FConditions.LoadFromXML(el);
		}
		
		el = SBXMLSAMLCore.__Global.SamlFindChildElement(Element, "Advice", "urn:oasis:names:tc:SAML:2.0:assertion");
		if (el != null)
		{
			FAdvice = new TElSAMLAdviceElement();
			FAdvice.LoadFromXML(el);
		}
		
		// Only the three statement kinds in the SAML assertion namespace are collected, in
		// document order; every other child element, such as Issuer or Subject, is passed over by
		// this loop.
		for (Node = Element.FirstChild; Node != null; Node = Node.NextSibling)
		{
			if (Node is TElXMLDOMElement)
			{
				TElSAMLStatementAbstractType St = null;
				if (Node.LocalName == "AuthnStatement" && Node.NamespaceURI == "urn:oasis:names:tc:SAML:2.0:assertion")
				{
					St = new TElSAMLAuthnStatementElement();
					St.LoadFromXML(Node as TElXMLDOMElement);
					FStatements.Add(St);
				}
				else
				{
					if (Node.LocalName == "AuthzDecisionStatement" && Node.NamespaceURI == "urn:oasis:names:tc:SAML:2.0:assertion")
					{
						St = new TElSAMLAuthzDecisionStatementElement();
						St.LoadFromXML(Node as TElXMLDOMElement);
						FStatements.Add(St);
					}
					else
					{
						if (Node.LocalName == "AttributeStatement" && Node.NamespaceURI == "urn:oasis:names:tc:SAML:2.0:assertion")
						{
							St = new TElSAMLAttributeStatementElement();
							St.LoadFromXML(Node as TElXMLDOMElement);
							FStatements.Add(St);
						}
					}
				}
			}
		}
	}
	
	public override TElXMLDOMElement SaveToXML(TElXMLDOMDocument Document, TElXMLCustomFormatter Formatter)
	{
		if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone && Document != null)
			SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLCore", "TElSAMLAssertionElement", 
				"SaveToXML", "Document: "  + Document.InnerXML);

		TElXMLDOMElement Result;
		TElXMLDOMElement el;
		int i;
		// Children are appended in a fixed order: Issuer, Subject, Conditions, Advice, then
		// statements; absent optional parts are omitted.
		Result = SBXMLSAMLCore.__Global.CreateElementNS(Document, "urn:oasis:names:tc:SAML:2.0:assertion", "Assertion");
		Result.SetAttribute("Version", FVersion);
		Result.SetAttribute("ID", FID);
		Result.SetAttribute("IssueInstant", SBXMLSAMLCore.__Global.DateTimeToString(FIssueInstant));
		// Issuer is used without a null check, so it must be set before saving.
		el = FIssuer.SaveToXML(Document);
		Result.AppendChild(el);
		if (FSubject != null)
		{
			el = FSubject.SaveToXML(Document);
			Result.AppendChild(el);
		}
		if (FConditions != null)
		{
			el = FConditions.SaveToXML(Document);
			Result.AppendChild(el);
		}
		if (FAdvice != null)
		{
			el = FAdvice.SaveToXML(Document);
			Result.AppendChild(el);
		}
		for (i = 0; i <= FStatements.Count - 1; i++)
		{
			// Attribute statements need the xsi and xs prefixes declared on the Assertion; with
			// several such statements, the same declarations are simply set again.
			if (FStatements[i] as TElSAMLStatementAbstractType is TElSAMLAttributeStatementElement)
			{
				Result.SetAttributeNS("", "xmlns:xsi", "http://www.w3.org/2001/XMLSchema-instance");
				Result.SetAttributeNS("", "xmlns:xs", "http://www.w3.org/2001/XMLSchema");
			}
			el = (FStatements[i] as TElSAMLStatementAbstractType).SaveToXML(Document);
			Result.AppendChild(el);
		}

		// Protect runs last, once every child is in place, so it receives the complete assertion.
		if (FSigned && FHandler != null && FHandler is TElSAMLSignatureHandler)
		{
			FHandler.Protect(Document, Result);
		}

		if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone && Result != null)
			SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLCore", "TElSAMLAssertionElement", 
				"SaveToXML", "Result: "  + Result.InnerXML);

		return Result;
	}
	
	/// <summary>
	/// Write-only; setting it true makes SaveToXML call the handler's Protect.
	/// </summary>
	public bool Signed
	{
		set
		{
			FSigned = value;
		}
	}
	
	public string Version
	{
		set
		{
			FVersion = value;
		}
	}
	
	public string ID
	{
		get
		{
			return FID;
		}
		set
		{
			FID = value;
		}
	}
	
	public DateTime IssueInstant
	{
		get
		{
			return FIssueInstant;
		}
		set
		{
			FIssueInstant = value;
		}
	}
	
	public TElSAMLIssuerElement Issuer
	{
		get
		{
			return FIssuer;
		}
		set
		{
			FIssuer = value;
		}
	}
	
	public TElSAMLSubjectElement Subject
	{
		get
		{
			return FSubject;
		}
		set
		{
			FSubject = value;
		}
	}
	
	public TElSAMLConditionsElement Conditions
	{
		get
		{
			return FConditions;
		}
		set
		{
			FConditions = value;
		}
	}
	
	/// <summary>
	/// Returns the new statement's index, which can be passed to the Statements indexer.
	/// </summary>
	public int AddStatement(TElSAMLStatementAbstractType St)
	{
		int result;
		result = FStatements.Add(St);
		return result;
	}
	
	[System.Runtime.CompilerServices.IndexerName("Statements")]
	public TElSAMLStatementAbstractType this[int Index]
	{
		get
		{
			return GetStatement(Index);
		}
	}
	
	public int StatementCount
	{
		get
		{
			return GetStatementCount();
		}
	}
}
}
