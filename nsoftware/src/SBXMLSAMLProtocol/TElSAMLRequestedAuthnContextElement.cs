/*
 * Reads and writes a SAML RequestedAuthnContext element. The element holds an optional comparison
 * mode and a list of reference strings that are either all AuthnContextClassRef or all
 * AuthnContextDeclRef values. FRefType records which kind the list holds (1 class, 2 declaration,
 * 0 unset). FComparison stores 1 to 4 for exact, minimum, maximum and better, with 0 meaning the
 * attribute is absent. LoadFromXML fills the list and both codes. SaveToXML writes the attribute
 * when FComparison is non-zero and emits one child per list entry, named by RefType.
 */
using System;

using SBXMLSAMLCore;
using SBUtils;
using SBXMLCore;
using SBStringList;

using SBStrUtils;

namespace SBXMLSAMLProtocol
{
#region TElSAMLRequestedAuthnContextElement
public class TElSAMLRequestedAuthnContextElement : TElSAMLElement
{
	
	/// <summary>
	/// Created once in the constructor, emptied by Clear and freed only by Destroy, so the List
	/// property returns the same object across reloads.
	/// </summary>
	protected TElStringList FList = null;
	
	protected Int16 FComparison = 0;
	
	protected Int16 FRefType = 0;
	
	/// <summary>
	/// Empties the list rather than freeing it, because the object is reused by the next load.
	/// </summary>
	private void  Cleanup() 
	{
		FList.Clear();
		FComparison = 0;
		FRefType = 0;
	}
	
	/// <summary>
	/// Returns null for any code outside 1 to 4. SaveToXML calls it only when the code is non-zero.
	/// Example: 2 gives "minimum".
	/// </summary>
	protected string ComparisonToStr(Int16 C)
	{
		
		string
			Result = null;
		if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != 0))
		{
			SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "SAMLCommon", "SBXMLSAMLProtocol", "TElSAMLRequestedAuthnContextElement", "ComparisonToStr", "C: " + ((string)(SBStrUtils.__Global.IntToStr((int)(C)))));
		}
		
		if (C == 1)
		{
			Result = "exact";
		}
		else
		{
			if (C == 2)
			{
				Result = "minimum";
			}
			else
			{
				if (C == 3)
				{
					Result = "maximum";
				}
				else
				{
					if (C == 4)
					 Result = "better";
				}
			}
		}
		
		return Result;
	}
	
	/// <summary>
	/// The reverse of ComparisonToStr; any string other than the four names throws. Example:
	/// "maximum" gives 3.
	/// </summary>
	protected Int16 StrToComparison(string S)
	{
		
		Int16 Result;
		
		if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != 0))
		{
			SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "SAMLCommon", "SBXMLSAMLProtocol", "TElSAMLRequestedAuthnContextElement", "StrToComparison", "S: " + S);
		}
		
		if (SBStrUtils.__Global.StringEquals(S, "exact"))
		{
			Result = 1;
		}
		else
		{
			if (SBStrUtils.__Global.StringEquals(S, "minimum"))
			{
				Result = 2;
			}
			else
			{
				if (SBStrUtils.__Global.StringEquals(S, "maximum"))
				{
					Result = 3;
				}
				else
				{
					if (SBStrUtils.__Global.StringEquals(S, "better"))
					{
						Result = 4;
					}
					else
					{
						throw new EElSAMLError("Invalid attribute value");
					}
				}
			}
		}
		
		return Result;
	}
	
	public TElSAMLRequestedAuthnContextElement() 
		: base()
	{
		
		FList = new TElStringList();
		FComparison = 0;
		FRefType = 0;
	}
	
	public override void  Destroy()
	{
		Cleanup();
		object TempObj = FList;
		SBUtils.__Global.FreeAndNil(ref TempObj);
		FList = ((TElStringList)(TempObj));
		base.Destroy();
	}
	
	public override void  Clear() 
	{
		Cleanup();
		base.Clear();
	}
	
	public override void  LoadFromXML(TElXMLDOMElement Element)
	{
		
		if (Element == null)
		{
			throw new EElSAMLError(725003, "No XML element available.");
		}

		if (Element.LocalName != "RequestedAuthnContext")
		{
			throw new EElSAMLError(725009, "Invalid XML element.");
		}

		// Clear runs only after the name check passes, so a rejected element leaves earlier values
		// untouched.
		Clear();
		
		FXMLElement = Element;
		
		// The unqualified Comparison attribute is looked up first, then one in the protocol namespace.
		var
			Node = Element.Attributes.GetNamedItem("Comparison");
		if (Node == null)
			Node = Element.Attributes.GetNamedItemNS("urn:oasis:names:tc:SAML:2.0:protocol", "Comparison");
		if (Node != null)
		{
			FComparison = StrToComparison((Node as TElXMLDOMAttr).Value);
		}
		
		TElXMLNodeSet Nodes = null;
		// The map binds the prefix "saml" to the assertion namespace for the SelectNodes path
		// below.
		TElXMLNamespaceMap NSMap = new TElXMLNamespaceMap();
		try
		{
			NSMap.AddNamespace("saml", "urn:oasis:names:tc:SAML:2.0:assertion");
			Nodes = Element.SelectNodes("saml:AuthnContextClassRef", NSMap);
			if (Nodes != null)
			{
				// Visits indexes 0 through Count-1 and is skipped when the set is empty. Example:
				// with 3 nodes, stop becomes 3 and i takes 0, 1, 2.
				int i = 0;
				int stop = Nodes.Count - 1;
				if (i <= stop)
				{
					stop++;
					do
					{
						FList.Add((Nodes.get_NodeDefault(i) as TElXMLDOMElement).TextContent);
					i++;}
					while (i != stop);
				}
			}

			if (FList.Count > 0)
			{
				FRefType = 1;
			}
		}
		finally
		{
			// The node set and the map are freed even when reading a node throws.
			object TempObj = Nodes;
			SBUtils.__Global.FreeAndNil(ref TempObj);
			Nodes = ((TElXMLNodeSet)(TempObj));
			TempObj = NSMap;
			SBUtils.__Global.FreeAndNil(ref TempObj);
			NSMap = ((TElXMLNamespaceMap)(TempObj));
		}

		// Declaration refs are read only when no class ref was found. If both kinds are present,
		// only the class refs are kept.
		if (FRefType == 0)
		{
			NSMap = new TElXMLNamespaceMap();
			try
			{
				NSMap.AddNamespace("saml", "urn:oasis:names:tc:SAML:2.0:assertion");
				Nodes = Element.SelectNodes("saml:AuthnContextDeclRef", NSMap);
				if (Nodes != null)
				{
					int i = 0;
					int stop = Nodes.Count - 1;
					if (i <= stop)
					{
						stop++;
						do
						{
							FList.Add((Nodes.get_NodeDefault(i) as TElXMLDOMElement).TextContent);
						i++;}
						while (i != stop);
					}
				}

				if (FList.Count > 0)
				{
					FRefType = 2;
				}
			}
			finally
			{
				object TempObj2 = Nodes;
				SBUtils.__Global.FreeAndNil(ref TempObj2);
					Nodes = ((TElXMLNodeSet)(TempObj2));
				TempObj2 = NSMap;
				SBUtils.__Global.FreeAndNil(ref TempObj2);
					NSMap = ((TElXMLNamespaceMap)(TempObj2));
			}
		}

		// An element with neither kind of reference is rejected.
		if (FRefType == 0)
		{
			throw new EElSAMLError(725009, "Invalid XML element.");
		}
	}
	
	public override TElXMLDOMElement SaveToXML(TElXMLDOMDocument Document, TElXMLCustomFormatter Formatter)
	{
		
		if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != 0) && Document != null)
		{
			SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLProtocol", "TElSAMLRequestedAuthnContextElement", "SaveToXML", "Document: " + Document.InnerXML);
		}
		
		string ElementName = null;
		TElXMLDOMElement Res = null;
		TElXMLDOMElement El = null;
		try
		{
			Res = SBXMLSAMLCore.__Global.CreateElementNS(Document, "urn:oasis:names:tc:SAML:2.0:protocol", "RequestedAuthnContext");
			if (FComparison != 0)
			{
				Res.SetAttribute("Comparison", ComparisonToStr(FComparison));
			}
			
			// RefType decides the child name for every entry. A value other than 1 or 2 throws,
			// even when the list has entries.
			if (FRefType == 1)
			{
				ElementName = "AuthnContextClassRef";
			}
			else
			{
				if (FRefType == 2)
				{
					ElementName = "AuthnContextDeclRef";
				}
				else
				{
					throw new EElSAMLError(725009, "Invalid XML element.");
				}
			}

			int i = 0;
			int stop = FList.Count - 1;
			if (i <= stop)
			{
				stop++;
				do
				{
					El = SBXMLSAMLCore.__Global.CreateElementNS(Document, "urn:oasis:names:tc:SAML:2.0:assertion", ElementName);
					El.TextContent = FList[i];
					Res.AppendChild(El);
				i++;}
				while (i != stop);
			}

			SBUtils.__Global.ReleaseString(ref ElementName);
		}
		catch (Exception)
		{
			// The partly built element is freed and the exception rethrown, so the caller never
			// receives it.
			object TempObj = Res;
			SBUtils.__Global.FreeAndNil(ref TempObj);
			Res = ((TElXMLDOMElement)(TempObj));
			throw;
		}

		if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != 0) && Res != null)
		{
			SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLProtocol", "TElSAMLRequestedAuthnContextElement", "SaveToXML", "Result: " + Res.InnerXML);
		}
		
		return Res;
	}
	
	/// <summary>
	/// The setter accepts any value; SaveToXML throws when it is not 1 or 2.
	/// </summary>
	public Int16 RefType
	{
		get
		{
			return FRefType;
		}
		set
		{
			FRefType = value;
		}
	}
	
	public TElStringList List
	{
		get
		{
			return FList;
		}
	}
	
	public Int16 Comparison
	{
		get
		{
			return FComparison;
		}
		set
		{
			FComparison = value;
		}
	}
	
}
#endregion
}
