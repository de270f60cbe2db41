/*
 * Declares delegate signatures for LZMA memory allocation and release, thread entry, match-finder
 * steps, progress reporting and stream reading and writing.
 */
using System;
using System.Net.Sockets;
using SBUtils;

using SBUtilConstants;
using SBUtils;
using SBTypes;
using SBLzma;

namespace SBLzmaCommon
{
	/// <summary>
	/// Takes a System.Type and a size and returns System.Object, so callers must cast the result.
	/// </summary>
	public delegate System.Object TAlloc(System.Type p, uint size);
	public delegate void TFree(System.Array address);
	public delegate uint THREAD_FUNC_TYPE(System.Object p);
	/// <summary>
	/// Works on arrays plus explicit index and position values instead of pointers.
	/// </summary>
	public delegate void TMf_GetHeads_Func(byte[] bufBase, int p, uint pos, uint[] hash, uint hashPos, uint hashMask, uint[] heads, int headsPos, uint numHeads, uint[] crc);
	/// <summary>
	/// The match-finder delegates take their target as System.Object.
	/// </summary>
	public delegate uint TMf_GetMatches_Func(System.Object obj, uint[] distances);
	public delegate uint TMf_GetNumAvailableBytes_Func(System.Object obj);
	public delegate int TMf_GetPointerToCurrentPos_Func(System.Object obj);
	public delegate void TMf_Init_Func(System.Object obj);
	public delegate int TMf_Mix_Matches_Func(System.Object p, uint matchMinPos, uint[] distances);
	public delegate void TMf_Skip_Func(System.Object obj, uint distances);
	public delegate int TProgress(System.Object p, UInt64 inSize, UInt64 outSize);
	/// <summary>
	/// size is ref, so the callee can report a changed count back after filling buf from bufPos.
	/// </summary>
	public delegate int TRead(System.Object p, byte[] buf, uint bufPos, ref uint size);
	public delegate uint TWrite(System.Object p, byte[] buf, uint size);
}
