/*
 * Parses a text-match element into a collation, a match type, a negate flag and the text to match.
 * LoadFromXML changes only the fields whose attributes are present. Absent ones keep the
 * constructor defaults (contains, no negation) or whatever a subclass set. An invalid
 * negate-condition or match-type value makes it return false, but an unknown collation throws
 * instead.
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
public class TElWebDAVTextMatchFilter  : TElWebDAVFilter {
	
	protected internal TSBWebDAVFilterTextMatchCollation FCollation;
	
	protected internal TSBWebDAVFilterTextMatchType FMatchType;
	
	protected internal bool FNegateCondition;
	
	protected internal string FValue;
	
	/// <summary>
	/// This stays empty here; the CardDAV subclass stores its namespace in it.
	/// </summary>
	protected internal string FNS;
	
	/// <summary>
	/// The constructor does not set FCollation, so this class keeps the enum's default unless a
	/// collation attribute is parsed.
	/// </summary>
	public TElWebDAVTextMatchFilter(TElWebDAVFilter Parent )  : base(Parent) {
		FMatchType = TSBWebDAVFilterTextMatchType.wdfmContains;
		FNegateCondition = false;
		FValue = SBStrUtils.__Global.EmptyString;
		FNS = SBStrUtils.__Global.EmptyString;
	}
	
	public override void  Destroy()
	{
		SBUtils.__Global.ReleaseString(ref FValue);
		SBUtils.__Global.ReleaseString(ref FNS);
		base.Destroy();
	}
	
	public override bool LoadFromXML(TElXMLDOMElement Element)
	{
		
		TElXMLDOMAttr Attr;
		bool Result = false;
		
		if (SBDumper.__Global.Dumper != null  &&  ( ! SBDumper.TSBDumperDetailLevel.ddlZero.Equals(SBDumper.__Global.Dumper.Level)) ) {
			SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "DAVCommon"
			, "SBWebDAVCommon"
			, "TElWebDAVTextMatchFilter"
			, "LoadFromXML"
			, "Element: " + Element.InnerXML);
		}
		
		// Only the local name is checked; the element's namespace is not.
		if ( ! SBStrUtils.__Global.StringEquals(Element.LocalName, "text-match"))
			return Result;
		
		Attr = Element.GetAttributeNode("collation");
		if (Attr != null) {
			if (SBStrUtils.__Global.StringEquals(Attr.Value, "i;unicode-casemap")) {
				FCollation = TSBWebDAVFilterTextMatchCollation.wdfcUnicode;
			}
			else {
				if (SBStrUtils.__Global.StringEquals(Attr.Value, "i;ascii-casemap")) {
					FCollation = TSBWebDAVFilterTextMatchCollation.wdfcAscii;
				}
				else {
					if (SBStrUtils.__Global.StringEquals(Attr.Value, "i;octet")) {
						FCollation = TSBWebDAVFilterTextMatchCollation.wdfcOctet;
					}
					else {
						// This is the only failure here that raises an exception.
						// TElCardDavParamFilter catches it and reports false, while
						// TElCardDavPropFilter lets it reach its caller.
						throw new EElWebDAVError(178692, "Precondition error");
					}
				}
			}
			
		}
		
		Attr = Element.GetAttributeNode("negate-condition");
		if (Attr != null) {
			if (SBStrUtils.__Global.StringEquals(Attr.Value, "yes")) {
				FNegateCondition = true;
			}
			else {
				if (SBStrUtils.__Global.StringEquals(Attr.Value, "no"))
					FNegateCondition = false;
				else
					return Result;
			}
		}
		
		Attr = Element.GetAttributeNode("match-type");
		if (Attr != null) {
			if (SBStrUtils.__Global.StringEquals(Attr.Value, "contains")) {
				FMatchType = TSBWebDAVFilterTextMatchType.wdfmContains;
			}
			else {
				if (SBStrUtils.__Global.StringEquals(Attr.Value, "equals"))
					FMatchType = TSBWebDAVFilterTextMatchType.wdfmEquals;
				else
				if (SBStrUtils.__Global.StringEquals(Attr.Value, "starts-with"))
					FMatchType = TSBWebDAVFilterTextMatchType.wdfmStartsWith;
				else
				if (SBStrUtils.__Global.StringEquals(Attr.Value, "ends-with"))
					FMatchType = TSBWebDAVFilterTextMatchType.wdfmEndsWith;
				else
					return Result;
			}
		}
		
		// The element's text content becomes Value only after every attribute present has been
		// accepted.
		FValue = Element.TextContent;
		Result = true;
		return Result;
	}
	
	public TSBWebDAVFilterTextMatchCollation Collation {
		get
		{
			return FCollation;
		}
		
	}
	
	public TSBWebDAVFilterTextMatchType MatchType {
		get
		{
			return FMatchType;
		}
		
	}
	
	public bool NegateCondition {
		get
		{
			return FNegateCondition;
		}
		
	}
	
	public string Value {
		get
		{
			return FValue;
		}
		
	}
	
}
}
