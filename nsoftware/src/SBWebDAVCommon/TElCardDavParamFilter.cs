/*
 * Parses a CardDAV param-filter element into a name and then either an is-not-defined flag or one
 * text-match sub-filter that this object owns. LoadFromXML reads the name attribute first and then
 * checks for is-not-defined before it looks for text-match. It reports success through its result
 * rather than by throwing. Callers read the parsed state through the TextMatch, IsNotDefined and
 * Empty properties. Destroy frees the text-match filter when this object owns it.
 */
using System;
using SBConstants;
using SBXMLCore;
using SBXMLUtils;
using System.Resources;
using SBDumper;
using SBUtils;

namespace SBWebDAVCommon
{
public class TElCardDavParamFilter  : TElWebDAVFilter {
	
	protected internal bool FIsNotDefined;
	
	protected internal TElCardDavTextMatchFilter FTextMatch;
	
	/// <summary>
	/// The constructor sets this to true and nothing in this class clears it, so Destroy frees
	/// FTextMatch.
	/// </summary>
	protected internal bool FOwnTextMatch;
	
	protected internal override bool IsEmpty()
	{
		// The filter is empty when it carries no condition: it has neither is-not-defined nor a
		// parsed text-match.
		bool Result = ( ! FIsNotDefined) && (FTextMatch == null);
		return Result;
	}
	
	public TElCardDavParamFilter(TElWebDAVFilter Parent )  : base(Parent) {
		FTextMatch = null;
		FIsNotDefined = false;
		FOwnTextMatch = true;
	}
	
	public override void  Destroy()
	{
		
		if (FOwnTextMatch) {
			object tmpRef2 = FTextMatch;
			SBUtils.__Global.FreeAndNil(ref tmpRef2);
			FTextMatch = (TElCardDavTextMatchFilter) tmpRef2;
		}
		base.Destroy();
	}
	
	public override bool LoadFromXML(TElXMLDOMElement Element)
	{
		
		TElXMLDOMAttr Attr;
		TElXMLDOMElement E;
		bool Result = false;
		
		if (SBDumper.__Global.Dumper != null  &&  ( ! SBDumper.TSBDumperDetailLevel.ddlZero.Equals(SBDumper.__Global.Dumper.Level)) ) {
			SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "DAVCommon"
			, "SBWebDAVCommon"
			, "TElCardDavParamFilter"
			, "LoadFromXML"
			, "Element: " + Element.InnerXML);
		}
		
		// Only the local name is compared, so a param-filter element in any namespace passes this
		// check.
		if ( ! SBStrUtils.__Global.StringEquals(Element.LocalName, "param-filter"))
			return Result;
		
		Attr = Element.GetAttributeNode("name");
		if (Attr != null) {
			FName = Attr.Value;
		}
		else {
			return Result;
		}
		
		
		// If is-not-defined is present, the load succeeds and any text-match child is ignored.
		if (SBXMLUtils.__Global.FindElementByName(Element, "is-not-defined", "urn:ietf:params:xml:ns:" + "carddav") != null) {
			FIsNotDefined = true;
			Result = true;
			return Result;
		}
		
		E = SBXMLUtils.__Global.FindElementByName(Element, "text-match", "urn:ietf:params:xml:ns:" + "carddav");
		if (E != null) {
			FTextMatch = new TElCardDavTextMatchFilter(this);
			try {
				// A text-match child that fails to load is freed, which leaves TextMatch null and
				// the result false. An element with neither is-not-defined nor text-match also
				// returns false.
				Result = FTextMatch.LoadFromXML(E);
				
				if ( ! Result) {
					object tmpRef14 = FTextMatch;
					SBUtils.__Global.FreeAndNil(ref tmpRef14);
					FTextMatch = (TElCardDavTextMatchFilter) tmpRef14;
				}
			}
			catch (Exception Ex) {
				// An exception from the child, such as an unknown collation, is logged here and
				// then swallowed. FTextMatch is freed and the result stays false.
				if (SBDumper.__Global.Dumper != null  &&  ( ! SBDumper.TSBDumperDetailLevel.ddlZero.Equals(SBDumper.__Global.Dumper.Level)) ) {
					SBDumper.__Global.Dumper.WriteException(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVCommon"
					, "SBWebDAVCommon"
					, "TElCardDavParamFilter"
					, "LoadFromXML"
					, Ex);
				}
				
				object tmpRef16 = FTextMatch;
				SBUtils.__Global.FreeAndNil(ref tmpRef16);
				FTextMatch = (TElCardDavTextMatchFilter) tmpRef16;
			}
			
		}
		
		return Result;
	}
	
	public TElCardDavTextMatchFilter TextMatch {
		get
		{
			return FTextMatch;
		}
		
	}
	
	public bool IsNotDefined {
		get
		{
			return FIsNotDefined;
		}
		
	}
	
}
}
