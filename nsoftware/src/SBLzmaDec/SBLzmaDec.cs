/*
 * Declares the LZMA decoder's enums: dummy-decode outcomes, local procedure steps, finish mode and
 * decoder status.
 */
using System.Net.Sockets;
using SBUtils;

using SBLzmaDec;
using SBUtilConstants;
using SBUtils;
using SBLzmaCommon;
using SBTypes;

namespace SBLzmaDec
{
	internal enum ELzmaDummy
	{
		DUMMY_ERROR,
		DUMMY_LIT,
		DUMMY_MATCH,
		DUMMY_REP
	}
	/// <summary>
	/// noproc is 0 and the default; proc10 to proc13 take 1 to 4.
	/// </summary>
	public enum TSBLocalProc
	{
		noproc = 0,
		proc10 = 1,
		proc11 = 2,
		proc12 = 3,
		proc13 = 4
	}
	public enum TSBLzmaFinishMode
	{
		LZMA_FINISH_ANY,
		LZMA_FINISH_END
	}
	/// <summary>
	/// LZMA_STATUS_NOT_SPECIFIED is 0 and so is the default status.
	/// </summary>
	public enum TSBLzmaStatus
	{
		LZMA_STATUS_NOT_SPECIFIED,
		LZMA_STATUS_FINISHED_WITH_MARK,
		LZMA_STATUS_NOT_FINISHED,
		LZMA_STATUS_NEEDS_MORE_INPUT,
		LZMA_STATUS_MAYBE_FINISHED_WITHOUT_MARK
	}
}
