/*
 * Declares a Whirlpool context struct; copies of it share its three arrays rather than duplicating
 * them.
 */
using System;
namespace SBWhirlpool
{
	public struct TWhirlpoolContext
	{
		internal byte[] BitsHashed;
		internal byte[] Buffer;
		internal uint BufferSize;
		internal long[] State;
	}
}
