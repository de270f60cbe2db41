/*
 * Declares two block-level callback signatures: one turns an input block into an output buffer,
 * the other consumes a block starting at an index.
 */
using System.Net.Sockets;
using SBUtils;

using SBTypes;
using SBConstants;
using SBCustomCrypto;
using SBGOSTCommon;
using SBGOST341194;
using SBGOST3411;
using SBGOST3411Hash;
using SBGOST2814789;
using SBGOST2814789Wrap;
using SBBlockCipher;
using SBUtilConstants;
using SBURI;
using SBUtils;
using System.IO.Compression;
using System.Xml.XPath;

namespace SBGOSTCommon
{
	/// <summary>
	/// OutBuf is ref, so the callee may replace the array itself, not only fill it.
	/// </summary>
	public delegate void TElBlockConvert_proc(byte[] InBuf, int In_StartIdx, ref byte[] OutBuf, int Out_StartIdx, bool Flag);
	public delegate void TElBlockProcess_proc(byte[] InBuf, int StartIdx);
}
