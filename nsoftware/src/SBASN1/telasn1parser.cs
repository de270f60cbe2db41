/*
 * Reads ASN.1 input through caller-supplied callbacks: bytes are pulled via OnRead and skipped via
 * OnSkip. Each read or skip helper checks that the handler delivered exactly the requested count,
 * raising error 513 otherwise, before adding it to FReadSize. FBusy is the flag that the
 * TElASN1ParserFactory pool sets and clears, and Reset returns a released parser to its defaults.
 * Parse clears the depth and calls DecodeField until it returns a negative value, or in
 * single-load mode until the depth is back at zero.
 */
using System;
using SBBaseClasses;
using SBUtils;

namespace SBASN1
{
	public partial class TElASN1Parser : TSBDisposableBase
	{
		protected internal TSBASN1ReadEvent FOnRead;

		protected internal TSBASN1TagEvent FOnTag;

		protected internal TSBASN1TagHeaderEvent FOnTagHeader;

		protected internal TSBASN1SkipEvent FOnSkip;

		protected internal TSBASN1DataAvailableEvent FOnDataAvailable;

		protected internal TSBASN1DataEvent FOnData;

		protected internal TSBASN1DataCompletedEvent FOnDataCompleted;

		protected internal long FReadSize;

		protected internal bool FRaiseOnEOC;

		protected internal long FMaxDataLength;

		protected internal int FMaxSimpleTagLength;

		protected internal int FCurrDepth;

		protected internal byte[] FIntBufLongTag;

		protected internal bool FAsyncDataMode;

		protected internal bool FBusy;

		protected internal byte[] FIntBufByte;

		protected internal byte[] FIntBufLen;

		protected internal byte[] FIntBufData;

		protected internal int FDataBlockSize;

		protected internal bool FSingleLoad;

		/// <summary>
		/// The handler receives Size in Ptr and must set Ptr to the number of bytes it placed in
		/// Data. With no OnRead handler, Ptr stays equal to Size, so the call passes and Data keeps
		/// its old contents.
		/// </summary>
		protected void asn1Read(ref byte[] Data, int Size, int FromIndex = 0)
		{
			int Ptr = 0;
			Ptr = Size;
			DoRead(ref Data, ref Ptr);
			if (Ptr != Size)
			{
				throw new EElASN1ReadError(513, "Invalid ASN1 sequence");
			}
			FReadSize += Ptr;
		}

		/// <summary>
		/// Reads into the shared one-byte FIntBufByte, so the byte is copied out before any further
		/// read can overwrite it.
		/// </summary>
		protected byte asn1ReadByte()
		{
			byte result = default(byte);
			int tmp2 = 0;
			tmp2 = 1;
			DoRead(ref FIntBufByte, ref tmp2);
			if (tmp2 != 1)
			{
				throw new EElASN1ReadError(513, "Invalid ASN1 sequence");
			}
			result = FIntBufByte[0];
			FReadSize += tmp2;
			return result;
		}

		/// <summary>
		/// Fills Data from the end, so the first byte read lands at Data[Size - 1]; reading 01 02
		/// 03 with Size 3 gives 03 02 01. Data must hold at least Size bytes, and Size 0 reads
		/// nothing.
		/// </summary>
		protected void ReadRevertBytes(ref byte[] Data, int Size)
		{
			int Ptr = 0;
			Ptr = Size - 1;
			while (Size > 0)
			{
				Data[Ptr] = asn1ReadByte();
				Size--;
				Ptr--;
			}
		}

		/// <summary>
		/// Reads a base-128 number whose bytes carry seven bits each and set the high bit while
		/// more bytes follow. The groups are packed into B from the top, with NextRestBit as the
		/// shift for the next group. The second loop walks B backwards, shifting by NextRestBit so
		/// the value lands least significant byte first in Tag, and trailing zero bytes are trimmed
		/// from TagSize. Example: 81 00 gives Tag[0] = 80 and TagSize 1. Error 514 is raised once
		/// BitsRead or TagSize exceeds MaxTagSize.
		/// </summary>
		protected void ReadRepackedBits(byte[] Tag, ref int TagSize, int MaxTagSize, bool Revert = true)
		{
			byte[] B = null;
			int BPtr = 0;
			int Ptr = 0;
			byte[] BTemp = null;
			byte[] Buf = null;
			byte R = 0;
			byte NextRestBit = 0;
			int BitsRead = 0;
			long tmp3 = 0;
			long tmp4 = 0;
			int tmp5 = 0;
			BitsRead = 1;
			B = new byte[MaxTagSize];
			BPtr = 0;
			NextRestBit = 8;
			do
			{
				Buf = new byte[1];
				asn1Read(ref Buf, 1, 0);
				R = Buf[0];
				if (NextRestBit < 7)
				{
					B[BPtr] = (byte)((int)B[BPtr] | (R & 127) >> 7 - NextRestBit);
					BitsRead++;
					BPtr++;
					if (BitsRead > MaxTagSize)
					{
						throw new EElASN1Error(514, "Tag size too large");
					}
					NextRestBit++;
				}
				else
				{
					NextRestBit = (byte)(NextRestBit - 7);
				}
				B[BPtr] = (byte)((int)B[BPtr] | (R & 127) << NextRestBit);
			}
			while ((R & 128) != 0);
			// With Revert false the bytes are built in a scratch array and then copied into Tag;
			// the byte order is the same either way.
			if (!Revert)
			{
				BTemp = new byte[MaxTagSize];
			}
			else
			{
				BTemp = Tag;
			}
			Ptr = 0;
			TagSize = 1;
			tmp3 = BitsRead;
			tmp5 = 1;
			if (tmp5 <= tmp3)
			{
				tmp4 = tmp3 + 1;
				do
				{
					if (TagSize > MaxTagSize)
					{
						throw new EElASN1Error(514, "Tag size too large");
					}
					BTemp[Ptr] = (byte)((int)B[BPtr] >> NextRestBit);
					if (tmp5 < BitsRead)
					{
						BPtr--;
						BTemp[Ptr] = (byte)((int)BTemp[Ptr] | (int)B[BPtr] << 8 - NextRestBit);
					}
					TagSize++;
					Ptr++;
					tmp5++;
				}
				while (tmp5 != tmp4);
			}
			Ptr--;
			TagSize--;
			while (BTemp[Ptr] == 0)
			{
				Ptr--;
				TagSize--;
			}
			if (!Revert)
			{
				SBUtils.__Global.SBMove(BTemp, 0, Tag, 0, TagSize);
			}
			SBUtils.__Global.ReleaseArray(ref B);
			SBUtils.__Global.ReleaseArray(ref Buf);
		}

		protected void DoRead(ref byte[] Buffer, ref int Size)
		{
			if (FOnRead != null)
				FOnRead(this, Buffer, ref Size);
		}

		/// <summary>
		/// Returns the count the handler reported; with no handler the count stays 1 and B takes
		/// whatever FIntBufByte already held.
		/// </summary>
		protected int DoReadByte(ref byte B)
		{
			int result = 0;
			result = 1;
			if (FOnRead != null)
				FOnRead(this, FIntBufByte, ref result);
			if (result > 0)
				B = FIntBufByte[0];
			return result;
		}

		/// <summary>
		/// Valid is passed by reference so that an OnTag handler can change it.
		/// </summary>
		protected void DoTag(short TagType, bool TagConstrained, uint Tag, long Size, byte[] Data, int BitRest, ref bool Valid)
		{
			if (FOnTag != null)
				FOnTag(this, TagType, TagConstrained, Tag, Size, Data, BitRest, ref Valid);
		}

		/// <summary>
		/// OnSkip must leave Count equal to the number of bytes it skipped, or error 513 is raised;
		/// with no handler, Count is unchanged and the check passes.
		/// </summary>
		protected void asn1Skip(ref long Count)
		{
			long Ptr = 0;
			Ptr = Count;
			if (FOnSkip != null)
				FOnSkip(this, ref Count);
			if (Ptr != Count)
			{
				throw new EElASN1ReadError(513, "Invalid ASN1 sequence");
			}
			FReadSize += Ptr;
		}

		/// <summary>
		/// Reallocates only when the length differs from FDataBlockSize, so repeated calls keep the
		/// same buffer.
		/// </summary>
		protected void AdjustDataBufferIfNeeded()
		{
			if (((FIntBufData == null) ? 0 : FIntBufData.Length) != FDataBlockSize)
			{
				SBUtils.__Global.SetLength(ref FIntBufData, FDataBlockSize);
			}
		}

		/// <summary>
		/// FIntBufByte needs one element because both byte readers index [0]; FDataBlockSize starts
		/// at 65536.
		/// </summary>
		public TElASN1Parser() : base()
		{
			SBUtils.__Global.SetLength(ref FIntBufLongTag, 4);
			SBUtils.__Global.SetLength(ref FIntBufByte, 1);
			SBUtils.__Global.SetLength(ref FIntBufLen, 8);
			FAsyncDataMode = false;
			FIntBufData = SBUtils.__Global.EmptyArray();
			FDataBlockSize = 65536;
			FBusy = false;
			FSingleLoad = false;
		}

		public override void Destroy()
		{
			SBUtils.__Global.ReleaseArray(ref FIntBufLongTag);
			SBUtils.__Global.ReleaseArray(ref FIntBufByte);
			SBUtils.__Global.ReleaseArray(ref FIntBufLen);
			SBUtils.__Global.ReleaseArray(ref FIntBufData);
			base.Destroy();
		}

		/// <summary>
		/// The factory calls this on release; clearing the handlers stops a pooled parser from
		/// calling back into its last user's code. FBusy, FMaxDataLength and FDataBlockSize keep
		/// their values.
		/// </summary>
		public void Reset()
		{
			FReadSize = 0;
			FRaiseOnEOC = false;
			FMaxSimpleTagLength = 0;
			FAsyncDataMode = false;
			FSingleLoad = false;
			FOnRead = null;
			FOnTag = null;
			FOnTagHeader = null;
			FOnSkip = null;
			FOnDataAvailable = null;
			FOnData = null;
			FOnDataCompleted = null;
			FMaxSimpleTagLength = 0;
			FCurrDepth = 0;
		}

		/// <summary>
		/// Each DecodeField result of zero or more keeps the loop going.
		/// </summary>
		public void Parse()
		{
			FCurrDepth = 0;
			// Single-load mode stops after the first non-negative DecodeField call that leaves
			// FCurrDepth at zero.
			if (FSingleLoad)
			{
				while (DecodeField(true) >= 0)
				{
					if (FCurrDepth == 0)
					{
						break;
					}
				}
			}
			else
			{
				while (DecodeField(true) >= 0)
				{
				}
			}
		}

		public bool RaiseOnEOC
		{
			set
			{
				FRaiseOnEOC = value;
			}
		}

		public long MaxDataLength
		{
			set
			{
				FMaxDataLength = value;
			}
		}

		public int MaxSimpleTagLength
		{
			set
			{
				FMaxSimpleTagLength = value;
			}
		}

		public bool AsyncDataMode
		{
			set
			{
				FAsyncDataMode = value;
			}
		}

		public int CurrDepth
		{
			get
			{
				return FCurrDepth;
			}
		}

		/// <summary>
		/// Handlers are combined with Delegate.Combine, so attaching two makes both run on each
		/// read.
		/// </summary>
		public event TSBASN1ReadEvent OnRead
		{
			add
			{
				FOnRead = (TSBASN1ReadEvent)System.Delegate.Combine(FOnRead, value);
			}
			remove
			{
				FOnRead = (TSBASN1ReadEvent)System.Delegate.Remove(FOnRead, value);
			}
		}

		public event TSBASN1TagEvent OnTag
		{
			add
			{
				FOnTag = (TSBASN1TagEvent)System.Delegate.Combine(FOnTag, value);
			}
			remove
			{
				FOnTag = (TSBASN1TagEvent)System.Delegate.Remove(FOnTag, value);
			}
		}

		public event TSBASN1TagHeaderEvent OnTagHeader
		{
			add
			{
				FOnTagHeader = (TSBASN1TagHeaderEvent)System.Delegate.Combine(FOnTagHeader, value);
			}
			remove
			{
				FOnTagHeader = (TSBASN1TagHeaderEvent)System.Delegate.Remove(FOnTagHeader, value);
			}
		}

		public event TSBASN1SkipEvent OnSkip
		{
			add
			{
				FOnSkip = (TSBASN1SkipEvent)System.Delegate.Combine(FOnSkip, value);
			}
			remove
			{
				FOnSkip = (TSBASN1SkipEvent)System.Delegate.Remove(FOnSkip, value);
			}
		}

		public event TSBASN1DataAvailableEvent OnDataAvailable
		{
			add
			{
				FOnDataAvailable = (TSBASN1DataAvailableEvent)System.Delegate.Combine(FOnDataAvailable, value);
			}
			remove
			{
				FOnDataAvailable = (TSBASN1DataAvailableEvent)System.Delegate.Remove(FOnDataAvailable, value);
			}
		}

		public bool SingleLoad
		{
			set
			{
				FSingleLoad = value;
			}
		}
	}
}
