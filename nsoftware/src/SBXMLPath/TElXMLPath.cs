/*
 * Declares the custom XPath function callback, which may replace the passed list through ref.
 */
using SBXMLCore;
using SBXMLDefs;
using SBSimpleServer;
using SBXMLConsts;
using SBUtils;
using System.Collections;
using SBRegEx;
using SBXMLUtils;

namespace SBXMLPath
{
	public delegate void TSBXPathCustomFunctionEvent(object Sender, string FunctionName, ref SBLists.ArrayList List);
}
