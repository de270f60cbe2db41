/*
 * Parses a CardDAV prop-filter element into a name, an anyof or allof test, and either an
 * is-not-defined flag or a list of text-match and param-filter sub-filters. LoadFromXML creates
 * each child filter with this object as its parent. It adds a child to FSubFilters only after that
 * child loads, and it stops at the first child it cannot accept. This object owns the sub-filters:
 * Destroy frees each one and then the list. Callers read them through SubFilterCount and the
 * SubFilters indexer.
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
public class TElCardDavPropFilter  : TElWebDAVFilter {
	
	protected internal TSBWebDAVFilterTest FTest;
	
	protected internal SBLists.ArrayList FSubFilters;
	
	protected internal bool FIsNotDefined;
	
	protected internal TElWebDAVFilter GetSubFilter(int Index)
	{
		TElWebDAVFilter Result;
		// An index that is negative or past the end gives null instead of throwing.
		if (Index >= 0  &&  Index < FSubFilters.Count) {
			Result = FSubFilters[Index] as TElWebDAVFilter;
		}
		else {
			Result = null;
		}
		
		return Result;
	}
	
	protected internal int GetSubFilterCount()
	{
		int Result = FSubFilters.Count;
		return Result;
	}
	
	public TElCardDavPropFilter(TElWebDAVFilter Parent )  : base(Parent) {
		FTest = TSBWebDAVFilterTest.wdftAnyOf;
		FSubFilters = new SBLists.ArrayList();
		FIsNotDefined = false;
	}
	
	public override void  Destroy()
	{
		int i;
		
		// This loop runs i from 0 to Count-1. The guard skips the body when the list is empty.
		int _stop_value = FSubFilters.Count - 1;
		i = 0;
		if (i <= _stop_value)
		{
			_stop_value++;
			do  {
				(FSubFilters[i] as TElWebDAVFilter).Free();
				i++;
			} while (!(i == _stop_value));
		}
		
		object tmpRef3 = FSubFilters;
		SBUtils.__Global.FreeAndNil(ref tmpRef3);
		FSubFilters = (SBLists.ArrayList) tmpRef3;
		base.Destroy();
	}
	
	public override bool LoadFromXML(TElXMLDOMElement Element)
	{
		
		TElXMLDOMAttr Attr;
		TElXMLDOMNode Node;
		bool Result = false;
		TElWebDAVFilter Filter;
		
		if (SBDumper.__Global.Dumper != null  &&  ( ! SBDumper.TSBDumperDetailLevel.ddlZero.Equals(SBDumper.__Global.Dumper.Level)) ) {
			SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "DAVCommon"
			, "SBWebDAVCommon"
			, "TElCardDavPropFilter"
			, "LoadFromXML"
			, "Element: " + Element.InnerXML);
		}
		
		if ( ! SBStrUtils.__Global.StringEquals(Element.LocalName, "prop-filter"))
			return Result;
		
		Attr = Element.GetAttributeNode("name");
		if (Attr != null) {
			FName = Attr.Value;
		}
		else {
			return Result;
		}
		
		
		// Without a test attribute the filter keeps the anyof default from the constructor. Any
		// value other than anyof or allof makes the load fail after FName is already set.
		Attr = Element.GetAttributeNode("test");
		if (Attr != null) {
			if (SBStrUtils.__Global.StringEquals(Attr.Value, "anyof")) {
				FTest = TSBWebDAVFilterTest.wdftAnyOf;
			}
			else {
				if (SBStrUtils.__Global.StringEquals(Attr.Value, "allof"))
					FTest = TSBWebDAVFilterTest.wdftAllOf;
				else
					return Result;
			}
		}
		
		if (SBXMLUtils.__Global.FindElementByName(Element, "is-not-defined", "urn:ietf:params:xml:ns:" + "carddav") != null) {
			FIsNotDefined = true;
		}
		else {
			
			Node = Element.FirstChild;
			while (Node != null) {
				// Text and other non-element nodes, such as whitespace between children, are
				// skipped.
				if (Node is TElXMLDOMElement ) {
					if (SBStrUtils.__Global.StringEquals(Node.NamespaceURI, "urn:ietf:params:xml:ns:" + "carddav")) {
						if (SBStrUtils.__Global.StringEquals(Node.LocalName, "text-match")) {
							Filter = new TElWebDAVTextMatchFilter(this);
						}
						else {
							// Any other CardDAV child element, or an element in another namespace,
							// ends the load with false. Sub-filters added before that point stay
							// in FSubFilters, and Destroy releases them.
							if (SBStrUtils.__Global.StringEquals(Node.LocalName, "param-filter"))
								Filter = new TElCardDavParamFilter(this);
							else
								return Result;
						}
						
						// A child that fails to load is freed at once, so only loaded filters
						// enter the list. This method does not catch exceptions from a child, such
						// as an unknown collation, so they reach the caller.
						if ( ! Filter.LoadFromXML(Node as TElXMLDOMElement)) {
							object tmpRef8 = Filter;
							SBUtils.__Global.FreeAndNil(ref tmpRef8);
							Filter = (TElWebDAVFilter) tmpRef8;
							return Result;
						}
						
						FSubFilters.Add(Filter);
						
					}
					else {
						return Result;
						
					}
					
				}
				
				Node = Node.NextSibling;
			}
			
		}
		
		Result = true;
		return Result;
	}
	
	public TSBWebDAVFilterTest Test {
		get
		{
			return FTest;
		}
		
	}
	
	public bool IsNotDefined {
		get
		{
			return FIsNotDefined;
		}
		
	}
	
	public int SubFilterCount {
		get
		{
			TElCardDavPropFilter _this = this;
			return _this.GetSubFilterCount();
		}
	}
	
	[System.Runtime.CompilerServices.IndexerName("SubFilters")]
	public TElWebDAVFilter this[int Index] {
		get
		{
			TElCardDavPropFilter _this = this;
			return _this.GetSubFilter(Index);
		}
	}
}
}
