/*
 * Declares callbacks for element and text formatting, where the handler rewrites whitespace or
 * text through ref, and for reference data, where DataProcessed comes back through ref.
 */
using SBUtils;
using SBHashFunction;
using SBMessageDigest;
using SBStrUtil;
using SBStrUtils;
using SBConstants;
using SBUnicode;
using System.Text;
using SBXMLDefs;
using SBXMLUtils;
using SBXMLCore;
using Encoding = SBConstants.Encoding;

namespace SBXMLSec
{
	public delegate void TSBXMLFormatElementEvent(object Sender, TElXMLDOMElement Element, int Level, string Path, ref string StartTagWhitespace, ref string EndTagWhitespace);

	public delegate void TSBXMLFormatTextEvent(object Sender, ref string Text, short TextType, int Level, string Path);

	public delegate void TSBXMLReferenceProcessDataEvent(object Sender, TElHashFunction HashFunc, short CanonicalizationMethod, ref bool DataProcessed);
}
