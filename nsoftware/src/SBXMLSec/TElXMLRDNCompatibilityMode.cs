/*
 * Lists RDN compatibility modes; RFC is 0 and so the default.
 */
using SBXMLDefs;
using SBConstants;
using SBUtils;
using SBX509;
using SBSHA;
using SBCore;

namespace SBXMLSec
{
	public enum TElXMLRDNCompatibilityMode
	{
		RFC,
		DotNET,
		Custom
	}
}
