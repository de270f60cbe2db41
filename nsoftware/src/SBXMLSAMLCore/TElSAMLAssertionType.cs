/*
 * Common base type for the assertion kinds held in advice lists.
 */
namespace SBXMLSAMLCore {
using ElVCLUtils;
using SBUtils;
using SBSAMLCommon;
using SBXML;
using SBXMLCore;
using SBXMLUtils;

public class TElSAMLAssertionType : TElSAMLElement
{
	public TElSAMLAssertionType() : base() {}
}
}
