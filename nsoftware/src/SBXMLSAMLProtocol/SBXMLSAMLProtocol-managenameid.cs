/*
 * Reads and writes a SAML 2.0 ManageNameIDRequest, along with the request base class it shares
 * with the other request types. On load, the base LoadFromXML checks the element name and clears
 * old state. It then reads the required ID, Version and IssueInstant attributes, the optional
 * Destination and Consent, and the Issuer, Signature and Extensions children. The subclass then
 * reads a NameID or EncryptedID, plus one of NewID, NewEncryptedID or Terminate. Saving runs in
 * the same order: the base builds the element, its attributes, Issuer and Extensions, the subclass
 * appends its children, and DoAfterSave passes the finished element to the signature handler when
 * Signed is set.
 */
using System;

using SBXMLSAMLCore;
using SBUtils;
using SBXMLUtils;
using SBXMLSig;
using SBXMLCore;

using SBStrUtils;

namespace SBXMLSAMLProtocol
{
#region TElSAMLManageNameIDRequestElement
public class TElSAMLManageNameIDRequestElement : TElSAMLRequestAbstractType
{
	
	/// <summary>
	/// Holds either a TElSAMLNameIDElement or a TElSAMLEncryptedIDElement, depending on which child
	/// LoadFromXML found. SaveToXML calls it without a null check, so it must be set before saving.
	/// </summary>
	protected TElSAMLID FNameID = null;
	/// <summary>
	/// An empty string means "no NewID". LoadFromXML and SaveToXML both compare against EmptyString
	/// to decide whether NewID is present.
	/// </summary>
	protected string FNewID = null;
	protected TElSAMLEncryptedElement FNewEncryptedID = null;
	protected TElSAMLElement FTerminate = null;
	
	/// <summary>
	/// Frees only the fields this class adds. The base fields are reset by the base Clear or
	/// Destroy that runs right after.
	/// </summary>
	private void  Cleanup() 
	{
		object TempObj = FNameID;
		SBUtils.__Global.FreeAndNil(ref TempObj);
		FNameID = ((TElSAMLID)(TempObj));
		TempObj = FNewEncryptedID;
		SBUtils.__Global.FreeAndNil(ref TempObj);
		FNewEncryptedID = ((TElSAMLEncryptedElement)(TempObj));
		TempObj = FTerminate;
		SBUtils.__Global.FreeAndNil(ref TempObj);
		FTerminate = ((TElSAMLElement)(TempObj));
		SBUtils.__Global.ReleaseString(ref FNewID);
	}
	
	public TElSAMLManageNameIDRequestElement() 
		: base()
	{
		// This is the local name the base LoadFromXML requires on input and the name the base
		// SaveToXML gives the created element.
		FElementName = "ManageNameIDRequest";
		FNewID = SBStrUtils.__Global.EmptyString;
	}
	
	public override void  Destroy()
	{
		Cleanup();
		base.Destroy();
	}
	
	public override void  Clear() 
	{
		Cleanup();
		base.Clear();
	}
	
	public override void  LoadFromXML(TElXMLDOMElement Element)
	{
		// The base call also runs the virtual Clear. That reaches this class's Cleanup, so fields
		// from an earlier load are freed before the new ones are parsed.
		base.LoadFromXML(Element);
		TElXMLDOMElement El = SBXMLSAMLCore.__Global.SamlFindChildElement(Element, "NameID", "urn:oasis:names:tc:SAML:2.0:assertion");
		if (El != null)
		{
			FNameID = new TElSAMLNameIDElement();
			FNameID.LoadFromXML(El);
		}
		else
		{
			El = SBXMLSAMLCore.__Global.SamlFindChildElement(Element, "EncryptedID", "urn:oasis:names:tc:SAML:2.0:assertion");
			if (El != null)
			{
				FNameID = new TElSAMLEncryptedIDElement();
				FNameID.LoadFromXML(El);
			}
		}

		// A request with neither a NameID nor an EncryptedID child is rejected.
		if (FNameID == null)
		{
			throw new EElSAMLError(725009, "Invalid XML element.");
		}

		El = SBXMLSAMLCore.__Global.SamlFindChildElement(Element, "NewID", "urn:oasis:names:tc:SAML:2.0:protocol");
		if (El != null)
		{
			FNewID = El.TextContent;
		}

		// El is still null here only when no NewID was found. So NewEncryptedID is looked for only
		// without NewID, and Terminate only when neither was found.
		if (El == null)
		{
			El = SBXMLSAMLCore.__Global.SamlFindChildElement(Element, "NewEncryptedID", "urn:oasis:names:tc:SAML:2.0:protocol");
			if (El != null)
			{
				FNewEncryptedID = new TElSAMLEncryptedElement();
				FNewEncryptedID.LoadFromXML(El);
			}
		}

		if (El == null)
		{
			El = SBXMLSAMLCore.__Global.SamlFindChildElement(Element, "Terminate", "urn:oasis:names:tc:SAML:2.0:protocol");
			if (El != null)
			{
				FTerminate = new TElSAMLElement();
				FTerminate.LoadFromXML(El);
			}
		}

		// Example: a NewID element with empty text sets FNewID to "" and stops the other lookups.
		// All three checks then fail, and this throws.
		if ((FNewID == SBStrUtils.__Global.EmptyString) && ((FNewEncryptedID == null)) && (FTerminate == null))
		{
			throw new EElSAMLError(725009, "Invalid XML element.");
		}
	}
	
	public override TElXMLDOMElement SaveToXML(TElXMLDOMDocument Document, TElXMLCustomFormatter Formatter)
	{
		
		TElXMLDOMElement El = null;
		
		// The base element already carries the attributes, Issuer and Extensions. The children
		// below follow them in the order NameID, NewID, NewEncryptedID, Terminate.
		TElXMLDOMElement Res = base.SaveToXML(Document, Formatter);
		El = FNameID.SaveToXML(Document, Formatter);
		Res.AppendChild(El);
		
		if (FNewID != SBStrUtils.__Global.EmptyString)
		{
			El = SBXMLSAMLCore.__Global.CreateElementNS(Document, "urn:oasis:names:tc:SAML:2.0:protocol", "NewID");
			El.TextContent = FNewID;
			Res.AppendChild(El);
		}

		if (FNewEncryptedID != null)
		{
			El = FNewEncryptedID.SaveToXML(Document, Formatter);
			Res.AppendChild(El);
		}

		if (FTerminate != null)
		{
			El = FTerminate.SaveToXML(Document, Formatter);
			Res.AppendChild(El);
		}
		
		// This runs after every child is appended, so the handler receives the finished element.
		DoAfterSave(Document, Res);

		if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != 0) && Res != null)
		{
			SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLProtocol", "TElSAMLManageNameIDRequestElement", "SaveToXML", "Result: " + Res.InnerXML);
		}
		
		return Res;
	}
}
#endregion
#region TElSAMLRequestAbstractType
public class TElSAMLRequestAbstractType : TElSAMLElement
{
	/// <summary>
	/// Left null by this class. Each subclass constructor, as in ManageNameIDRequest, sets the name
	/// used for checking and creating the element.
	/// </summary>
	protected string FElementName = null;
	protected bool FSigned = false;
	protected string FID = null;
	protected string FVersion = null;
	/// <summary>
	/// Not set by the constructor, so it keeps the default DateTime until assigned or loaded.
	/// </summary>
	protected DateTime FIssueInstant;
	protected string FDestination = null;
	protected string FConsent = null;
	protected TElSAMLIssuerElement FIssuer = null;
	protected TElXMLSignature FSignature = null;
	protected TElSAMLExtensionsElement FExtensions = null;
	
	/// <summary>
	/// FElementName is not released here, because Clear must keep the name LoadFromXML checks.
	/// Destroy releases it separately.
	/// </summary>
	private void  Cleanup() 
	{
		SBUtils.__Global.ReleaseString(ref FID);
		SBUtils.__Global.ReleaseString(ref FVersion);
		SBUtils.__Global.ReleaseString(ref FDestination);
		SBUtils.__Global.ReleaseString(ref FConsent);
		object TempObj = FIssuer;
		SBUtils.__Global.FreeAndNil(ref TempObj);
		FIssuer = ((TElSAMLIssuerElement)(TempObj));
		TempObj = FSignature;
		SBUtils.__Global.FreeAndNil(ref TempObj);
		FSignature = ((TElXMLSignature)(TempObj));
		TempObj = FExtensions;
		SBUtils.__Global.FreeAndNil(ref TempObj);
		FExtensions = ((TElSAMLExtensionsElement)(TempObj));
		FSigned = false;
	}
	
	/// <summary>
	/// Protect runs only when Signed is true and the inherited handler is a
	/// TElSAMLSignatureHandler. With any other handler, or none, the element is returned unsigned.
	/// </summary>
	protected void  DoAfterSave(TElXMLDOMDocument Document, TElXMLDOMElement Res)
	{
		if ((FSigned == true) && (FHandler != null) && ((object)(FHandler) is TElSAMLSignatureHandler))
		{
			FHandler.Protect(Document, Res);
		}
	}
	
	public TElSAMLRequestAbstractType() 
		: base()
	{
		
		FVersion = "2.0";
		FConsent = SBStrUtils.__Global.EmptyString;
		FDestination = SBStrUtils.__Global.EmptyString;
		FSigned = false;
		// Each new request gets a generated ID and Version "2.0", so it can be saved without
		// setting them.
		FID = SBXMLSAMLCore.__Global.GenerateID();
	}
	
	public override void  Destroy()
	{
		Cleanup();
		SBUtils.__Global.ReleaseString(ref FElementName);
		base.Destroy();
	}
	
	/// <summary>
	/// Maps the root element's local name to a new, empty instance of the matching request class.
	/// It returns null for any other name and does not call LoadFromXML.
	/// </summary>
	public new static TElSAMLRequestAbstractType GetInstance(TElXMLDOMDocument Doc)
	{
		
		TElSAMLRequestAbstractType Result = null;
		
		TElXMLDOMElement El = Doc.DocumentElement;
		if (El.LocalName == "AssertionIDRequest")
		{
			Result = new TElSAMLAssertionIDRequestElement();
		}
		else
		{
			if (El.LocalName == "SubjectQuery")
			{
				Result = new TElSAMLSubjectQueryElement();
			}
			else
			{
				if (El.LocalName == "AuthnQuery")
				{
					Result = new TElSAMLAuthnQueryElement();
				}
				else
				{
					if (El.LocalName == "AttributeQuery")
					{
						Result = new TElSAMLAttributeQueryElement();
					}
					else
					{
						if (El.LocalName == "AuthzDecisionQuery")
						{
							Result = new TElSAMLAuthzDecisionQueryElement();
						}
						else
						{
							if (El.LocalName == "AuthnRequest")
							{
								Result = new TElSAMLAuthnRequestElement();
							}
							else
							{
								if (El.LocalName == "ManageNameIDRequest")
								{
									Result = new TElSAMLManageNameIDRequestElement();
								}
								else
								{
									if (El.LocalName == "LogoutRequest")
									{
										Result = new TElSAMLLogoutRequestElement();
									}
									else
									{
										if (El.LocalName == "NameIDMappingRequest")
										{
											Result = new TElSAMLNameIDMappingRequestElement();
										}
										else
										{
											if (El.LocalName == "ArtifactResolve")
											{
												Result = new TElSAMLArtifactResolveElement();
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}

		return Result;
	}
	
	public override void  Clear() 
	{
		Cleanup();
		base.Clear();
	}
	
	public override void  LoadFromXML(TElXMLDOMElement Element)
	{
		
		if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != 0) && Element != null)
		{
			SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLProtocol", "TElSAMLRequestAbstractType", "LoadFromXML", "Element: " + Element.InnerXML);
		}
		
		if (Element == null)
		{
			throw new EElSAMLError(725003, "No XML element available.");
		}

		if (Element.LocalName != FElementName)
		{
			throw new EElSAMLError(725009, "Invalid XML element.");
		}

		// Clear is virtual, so it resets both subclass and base state, including FSigned, before
		// the new values are read.
		Clear();
		
		FXMLElement = Element;
		
		// ID, Version and IssueInstant are required, and a missing one throws. Destination and
		// Consent are read only when present.
		var
			Node = Element.Attributes.GetNamedItem("ID");
		if (Node != null)
		{
			FID = (Node as TElXMLDOMAttr).Value;
		}
		else
		{
			throw new EElSAMLError("Missing required attribute");
		}

		Node = Element.Attributes.GetNamedItem("Version");
		if (Node != null)
		{
			FVersion = (Node as TElXMLDOMAttr).Value;
		}
		else
		{
			throw new EElSAMLError("Missing required attribute");
		}

		Node = Element.Attributes.GetNamedItem("IssueInstant");
		if (Node != null)
		{
			FIssueInstant = SBXMLUtils.__Global.XMLStringToDateTime((Node as TElXMLDOMAttr).Value);
		}
		else
		{
			throw new EElSAMLError("Missing required attribute");
		}

		Node = Element.Attributes.GetNamedItem("Destination");
		if (Node != null)
		{
			FDestination = (Node as TElXMLDOMAttr).Value;
		}

		Node = Element.Attributes.GetNamedItem("Consent");
		if (Node != null)
		{
			FConsent = (Node as TElXMLDOMAttr).Value;
		}

		TElXMLDOMElement El = SBXMLSAMLCore.__Global.SamlFindChildElement(Element, "Issuer", "urn:oasis:names:tc:SAML:2.0:assertion");
		if (El != null)
		{
			FIssuer = new TElSAMLIssuerElement();
			FIssuer.LoadFromXML(El);
		}

		El = SBXMLSAMLCore.__Global.SamlFindChildElement(Element, "Signature", "http://www.w3.org/2000/09/xmldsig#");
		if (El != null)
		{
			// Finding a Signature sets Signed, so saving the same object later goes through
			// DoAfterSave's Protect path again.
			FSigned = true;
			FSignature = new TElXMLSignature();
			FSignature.LoadFromXML(El);
			if ((FHandler != null) && ((object)(FHandler) is TElSAMLSignatureHandler))
			{
				// The out value overwrites El, which is reassigned by the Extensions lookup right
				// after.
				FHandler.Unprotect(Element.OwnerDocument, Element, out El);
			}
		}

		El = SBXMLSAMLCore.__Global.SamlFindChildElement(Element, "Extensions", "urn:oasis:names:tc:SAML:2.0:protocol");
		if (El != null)
		{
			FExtensions = new TElSAMLExtensionsElement();
			FExtensions.LoadFromXML(El);
		}
	}
	
	public override TElXMLDOMElement SaveToXML(TElXMLDOMDocument Document, TElXMLCustomFormatter Formatter)
	{
		if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != 0) && Document != null)
		{
			SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLProtocol", "TElSAMLRequestAbstractType", "SaveToXML", "Document: " + Document.InnerXML);
		}

		TElXMLDOMElement El = null;
		
		TElXMLDOMElement Res = SBXMLSAMLCore.__Global.CreateElementNS(Document, "urn:oasis:names:tc:SAML:2.0:protocol", FElementName);
		// Declares, on the request element itself, the prefix that NSMap gives to the assertion
		// namespace.
		Res.SetAttributeNS("", "xmlns:" + SBXMLSAMLCore.__Global.NSMap.FindPrefix("urn:oasis:names:tc:SAML:2.0:assertion"), "urn:oasis:names:tc:SAML:2.0:assertion");
		Res.SetAttribute("ID", FID);
		Res.SetAttribute("Version", FVersion);
		Res.SetAttribute("IssueInstant", SBXMLSAMLCore.__Global.DateTimeToString(FIssueInstant));
		// Destination and Consent are written only when non-empty; the empty defaults from the
		// constructor leave them out.
		if (FDestination != SBStrUtils.__Global.EmptyString)
		{
			Res.SetAttribute("Destination", FDestination);
		}

		if (FConsent != SBStrUtils.__Global.EmptyString)
		{
			Res.SetAttribute("Consent", FConsent);
		}

		if (FIssuer != null)
		{
			El = FIssuer.SaveToXML(Document, Formatter);
			Res.AppendChild(El);
		}

		if (FExtensions != null)
		{
			El = FExtensions.SaveToXML(Document, Formatter);
			Res.AppendChild(El);
		}

		if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != 0) && Res != null)
		{
			SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLProtocol", "TElSAMLRequestAbstractType", "SaveToXML", "Result: " + Res.InnerXML);
		}

		return Res;
	}
	
	public string ElementName
	{
		get
		{
			return FElementName;
		}
	}
	
	public bool Signed
	{
		get
		{
			return FSigned;
		}
		set
		{
			FSigned = value;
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
	
	public string Version
	{
		get
		{
			return FVersion;
		}
		set
		{
			FVersion = value;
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
	
	public string Destination
	{
		get
		{
			return FDestination;
		}
		set
		{
			FDestination = value;
		}
	}
	
	public string Consent
	{
		get
		{
			return FConsent;
		}
		set
		{
			FConsent = value;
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
	
	/// <summary>
	/// Read-only: the signature object is created only by LoadFromXML.
	/// </summary>
	public TElXMLSignature Signature
	{
		get
		{
			return FSignature;
		}
	}
	
}
#endregion
}
