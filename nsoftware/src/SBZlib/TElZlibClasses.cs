/*
 * Declares a bool output callback and a context holding one stream record.
 */
using System;

namespace SBZlib
{
	public delegate bool TSBZLibOutputFunc(byte[] Buffer, int Size, object Param);

	public struct TZlibContext
	{
		public SBZCommonUnit.TZStreamRec strm;
	}
}
