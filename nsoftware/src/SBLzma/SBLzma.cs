/*
 * Declares the LZMA working context and the input, output and progress callback signatures that
 * stream data through the coder.
 */
using System;
using System.Net.Sockets;
using SBUtils;

using SBCompression;
using SBLzma;
using SBUtilConstants;
using SBUtils;
using SBTypes;
using SBLzmaCommon;
using SBLzmaDec;
using SBLzmaEnc;

namespace SBLzma
{
	/// <summary>
	/// A struct, so assigning or passing it by value copies its fields; the array and object fields
	/// still refer to the same targets.
	/// </summary>
	public struct TLzmaContext
	{
		public TElFileOutStream outStream;
		public TElFileSeqInStream inStream;
		public TElFileCompressProgress progress;
		public SBLzmaDec.TElLzmaDec state;
		public UInt64 unpackedSize;
		public bool thereIsSize;
		public byte[] OutBuffer;
		public SBLzmaCommon.ISzAlloc alloc;
		public System.Object enc;
		public bool decodeInitialized;
		public int level;
		public TElLzmaEncProps props;
		public uint headerSize;
		public byte[] header;
	}
	/// <summary>
	/// The input callback returns an int, while the output callback returns nothing.
	/// </summary>
	public delegate int TSBLzmaInputFunc(byte[] Buffer, int index, int Size);
	public delegate void TSBLzmaOutputFunc(byte[] Buffer, int index, int Size);
	/// <summary>
	/// Cancel is ref: a handler sets it to stop the operation after Processed of Total.
	/// </summary>
	public delegate void TSBLzmaProgressFunc(UInt64 Processed, UInt64 Total, ref bool Cancel);
}
