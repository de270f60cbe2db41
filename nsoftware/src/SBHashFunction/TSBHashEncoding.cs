/*
 * Declares how a hash value is represented, as raw bytes or Base64 text; heBinary is 0 and so is
 * the default.
 */
using System.Net.Sockets;
using SBUtils;

using SBSHA;
using SBTypes;
using SBMD2;
using SBMD4Crypt;
using SBConstants;
using SBMD5;
using SBHashFunction;
using SBMDKit;
using SBRIPEMD;
using SBTigerHashCrypt;
using SBGOSTHashCrypt;
using SBUtilConstants;
using SBGOSTHash;
using SBGOST341194;
using SBBase64;
using SBSHA512;
using SBHMAC;
using SBJSON;

namespace SBHashFunction
{
	public enum TSBHashEncoding
	{
		heBinary,
		heBase64
	}
}
