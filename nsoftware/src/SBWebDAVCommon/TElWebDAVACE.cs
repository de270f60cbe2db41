/*
 * Reads one access control entry from XML into a principal description and grant or deny privilege
 * bitmasks. LoadFromXML first finds the principal element, or an inverted one. It then reads a
 * grant or deny element, maps each privilege child through StrToPrivilege and ORs the result into
 * one mask. Finally it classifies the principal by its first recognised child. Malformed structure
 * raises EElWebDAVServerError, and finally blocks free the node sets and namespace maps created
 * along the way.
 */
using System;
using SBConstants;
using SBXMLCore;
using SBXMLUtils;
using System.Resources;
using SBDumper;
using SBUtils;
using SBStrUtils;

namespace SBWebDAVCommon
{
public class TElWebDAVACE  : SBBaseClasses.TSBDisposableBase {
	
	private TSBPrincipalType FPrincipalType;
	
	private string FValue;
	
	private TElWebDAVPropertyInfo FProperty;
	
	private bool FInvert;
	
	private bool FProtected;
	
	private bool FInherited;
	
	private string FInheritedHref;
	
	/// <summary>
	/// FGrant and FDeny are bit sets. Each privilege named in the XML adds its StrToPrivilege value
	/// with a bitwise OR.
	/// </summary>
	private short FGrant;
	
	private short FDeny;
	
	public TElWebDAVACE()  : base() {
		FValue = SBStrUtils.__Global.EmptyString;
		FInheritedHref = SBStrUtils.__Global.EmptyString;
		FPrincipalType = TSBPrincipalType.wptNone;
		FGrant = 0;
		FDeny = 0;
		FProperty = null;
	}
	
	public override void  Destroy()
	{
		object tmpRef41 = FProperty;
		SBUtils.__Global.FreeAndNil(ref tmpRef41);
		FProperty = (TElWebDAVPropertyInfo) tmpRef41;
		SBUtils.__Global.ReleaseString(ref FValue);
		SBUtils.__Global.ReleaseString(ref FInheritedHref);
		base.Destroy();
	}
	
	public void  LoadFromXML(TElXMLDOMElement Element)
	{
		
		TElXMLDOMElement PrincipalElement, E, CE;
		TElXMLNamespaceMap NS, PrivNS = null;
		TElXMLNodeSet NL = default(TElXMLNodeSet), PL = default(TElXMLNodeSet);
		bool Deny = false;
		
		if (SBDumper.__Global.Dumper != null  &&  ( ! SBDumper.TSBDumperDetailLevel.ddlZero.Equals(SBDumper.__Global.Dumper.Level)) ) {
			SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "DAVCommon"
			, "SBWebDAVCommon"
			, "TElWebDAVACE"
			, "LoadFromXML"
			, "Element: " + Element.InnerXML);
		}
		
		NS = new TElXMLNamespaceMap();
		try {
			// SelectNodes needs the D prefix bound to DAV: to resolve D:principal, D:invert and
			// D:privilege. The protected, inherited, grant and deny elements are found by local
			// name only.
			NS.AddNamespace("D", "DAV:");
			
			FProtected = SBXMLUtils.__Global.FindChildElementByLocalName(Element, "protected") != null;
			E = SBXMLUtils.__Global.FindChildElementByLocalName(Element, "inherited");
			FInherited = E != null;
			if (FInherited) {
				// FInheritedHref takes the text of the single child element inside inherited.
				CE = __Global.SingleChildElement(E);
				FInheritedHref = CE.TextContent;
			}
			
			PL = Element.SelectNodes("D:principal", NS);
			// Exactly one principal element is required. Zero or several fall through to the
			// invert check.
			if (((int) PL.Count == 1)  &&  PL.get_NodeDefault(0) is TElXMLDOMElement ) {
				PrincipalElement = PL.get_NodeDefault(0) as TElXMLDOMElement;
			}
			else {
				if (PL != null) {
					object tmpRef0 = PL;
					SBUtils.__Global.FreeAndNil(ref tmpRef0);
					PL = (TElXMLNodeSet) tmpRef0;
				}
				PL = Element.SelectNodes("D:invert", NS);
				if (((int) PL.Count == 1)  &&  PL.get_NodeDefault(0) is TElXMLDOMElement ) {
					// With invert, the invert element itself becomes PrincipalElement. The
					// principal kinds below are then searched among its children, and Invert
					// reports true.
					PrincipalElement = PL.get_NodeDefault(0) as TElXMLDOMElement;
					FInvert = true;
				}
				else {
					throw new EElWebDAVServerError("Invalid XML structure");
				}
			}
				
				// The grant element is looked for first. The deny element is only checked when no
				// grant child exists, so an entry that has both is read as a grant.
				E = SBXMLUtils.__Global.FindChildElementByLocalName(Element, "grant");
				if (E == null) {
					E = SBXMLUtils.__Global.FindChildElementByLocalName(Element, "deny");
					Deny = E != null;
				}
				if (E == null) {
					throw new EElWebDAVServerError("Invalid XML structure");
				}
				
				PrivNS = new TElXMLNamespaceMap();
				try {
					PrivNS.AddNamespace("D", "DAV:");
					
					NL = E.SelectNodes("D:privilege", PrivNS);
					// A grant or deny element with no privilege children is rejected.
					if (((int) NL.Count == 0)) {
						throw new EElWebDAVServerError("Invalid XML structure");
					}
					
					int _stop_value = (int) NL.Count - 1;
					int i = 0;
					if (i <= _stop_value)
					{
						_stop_value++;
						do  {
							// Each privilege element must wrap exactly one child element, and that
							// child's namespace and local name choose the bit. For example, read
							// and write children under grant give FGrant = StrToPrivilege(read) |
							// StrToPrivilege(write). Bits are ORed into the current mask, which
							// the constructor starts at zero.
							CE = __Global.SingleChildElement(NL.get_NodeDefault(i) as TElXMLDOMElement);
							if (CE == null) {
								throw new EElWebDAVServerError("Invalid XML structure");
							}
							
							short priv = SBWebDAVCommon.__Global.StrToPrivilege(CE.NamespaceURI, CE.LocalName);
							if (Deny) {
								FDeny = (short) (FDeny | priv);
							}
							else {
								FGrant = (short) (FGrant | priv);
							}
							
							i++;
						} while (!(i == _stop_value));
					}
				}
				finally {
					if (NL != null) {
						object tmpRef5 = NL;
						SBUtils.__Global.FreeAndNil(ref tmpRef5);
						NL = (TElXMLNodeSet) tmpRef5;
					}
					if (PrivNS != null) {
						object tmpRef6 = PrivNS;
						SBUtils.__Global.FreeAndNil(ref tmpRef6);
						PrivNS = (TElXMLNamespaceMap) tmpRef6;
					}
				}
				
				// Principal kinds are tried in the order href, all, authenticated,
				// unauthenticated, property, self, and the first match returns. If none matches,
				// PrincipalType stays wptNone from the constructor.
				E = SBXMLUtils.__Global.FindChildElementByLocalName(PrincipalElement, "href");
				if (E != null) {
					FPrincipalType = TSBPrincipalType.wptHref;
					FValue = E.TextContent;
					return ;
				}
				
				E = SBXMLUtils.__Global.FindChildElementByLocalName(PrincipalElement, "all");
				if (E != null) {
					FPrincipalType = TSBPrincipalType.wptAll;
					return ;
				}
				
				E = SBXMLUtils.__Global.FindChildElementByLocalName(PrincipalElement, "authenticated");
				if (E != null) {
					FPrincipalType = TSBPrincipalType.wptAuthenticated;
					return ;
				}
				
				E = SBXMLUtils.__Global.FindChildElementByLocalName(PrincipalElement, "unauthenticated");
				if (E != null) {
					FPrincipalType = TSBPrincipalType.wptUnauthenticated;
					return ;
				}
				
				E = SBXMLUtils.__Global.FindChildElementByLocalName(PrincipalElement, "property");
				if (E != null) {
					FPrincipalType = TSBPrincipalType.wptProperty;
					// For a property principal, Value holds the element's text and FProperty
					// records the namespace and local name of its single child. A child named
					// owner or group narrows the type to wptPropertyOwner or wptPropertyGroup.
					FValue = E.TextContent;
					
					CE = __Global.SingleChildElement(E);
					if (CE != null) {
						FProperty = new TElWebDAVPropertyInfo(CE.NamespaceURI, CE.LocalName, SBStrUtils.__Global.EmptyString);
					}
					
					if (FProperty != null) {
						if (SBStrUtils.__Global.StringEquals(FProperty.Name, "owner")) {
							FPrincipalType = TSBPrincipalType.wptPropertyOwner;
						}
						else {
							if (SBStrUtils.__Global.StringEquals(FProperty.Name, "group"))
							FPrincipalType = TSBPrincipalType.wptPropertyGroup;
						}
					}
					
					return ;
				}
				
				E = SBXMLUtils.__Global.FindChildElementByLocalName(PrincipalElement, "self");
				if (E != null) {
					FPrincipalType = TSBPrincipalType.wptSelf;
					return ;
				}
			}
		finally {
			// This finally block runs on each return and on each exception above. It releases the
			// node sets and the namespace map.
			if (PL != null) {
				object tmpRef16 = PL;
				SBUtils.__Global.FreeAndNil(ref tmpRef16);
				PL = (TElXMLNodeSet) tmpRef16;
			}
			if (NL != null) {
				object tmpRef17 = NL;
				SBUtils.__Global.FreeAndNil(ref tmpRef17);
				NL = (TElXMLNodeSet) tmpRef17;
			}
			if (NS != null) {
				object tmpRef18 = NS;
				SBUtils.__Global.FreeAndNil(ref tmpRef18);
				NS = (TElXMLNamespaceMap) tmpRef18;
			}
		}
	}
	
	public TSBPrincipalType PrincipalType {
		get
		{
			return FPrincipalType;
		}
		
	}
	
	public string Value {
		get
		{
			return FValue;
		}
		
	}
	
	public bool Invert {
		get
		{
			return FInvert;
		}
		
	}
	
	public bool _Protected {
		get
		{
			return FProtected;
		}
		
	}
	
	public bool _Inherited {
		get
		{
			return FInherited;
		}
		
	}
	
	public short Grant {
		get
		{
			return FGrant;
		}
		
	}
	
	public short Deny {
		get
		{
			return FDeny;
		}
		
	}
	
}
}
