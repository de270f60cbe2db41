/*
 * Base for the transfer-encoding streams. It holds the inner stream, an optional limit on bytes
 * left to read and the line split length, and gives subclasses length-limited reads. Seeking,
 * positioning and sizing return 0 or do nothing, so these streams are forward-only. The
 * constructor calls ReInit, which flushes before swapping the inner stream; subclasses extend
 * ReInit to reset their own state. _CopyTo drains decoded data into another stream, and each
 * MetaClass singleton supplies the name, a factory and a default split length.
 */
using System;
using System.IO;

using SBMIMEStream;
using SBStrUtils;
using SBUtils;

namespace SBMIMEEnc
{
	public abstract class TElMimeEncodingStream : SBMIMEStream.TElCustomMIMEStream
	{
        protected internal int fSplitOnLen;

        protected internal System.IO.Stream fStream;

        /// <summary>
        /// -1 means no limit; otherwise the number of bytes still allowed from the inner stream,
        /// reduced by every read.
        /// </summary>
        protected internal int fStreamLen;

        /// <summary>
        /// Set by decoders on malformed input rather than throwing; cleared by ReInit.
        /// </summary>
        protected internal bool fErrorOccured;
        
        /// <summary>
        /// Characters written on the current output line, used by quoted-printable to place soft
        /// breaks.
        /// </summary>
        protected internal int fCharInLineCount;


		protected internal int ReadFromInnerStream(ref byte[] Buffer, int Offset, int Count)
		{
			int result;
			// With fStreamLen 100 and Count 4096, at most 100 bytes are read and fStreamLen drops
			// by the number actually returned.
			if (fStreamLen == -1)
			{
				result = fStream.Read(Buffer, Offset, Count);
			}
			else
			{
				if (fStreamLen < Count)
				{
					Count = fStreamLen;
				}
				if (Count < 0)
				{
					result = 0;
				}
				else
				{
					result = fStream.Read(Buffer, Offset, Count);
				}
				fStreamLen = fStreamLen - result;
			}
			return result;
		}


		/// <summary>
		/// Returns 1 and stores the byte, or 0 and leaves Buffer as it was.
		/// </summary>
		protected internal int ReadFromInnerStream(ref byte Buffer)
		{
			byte[] B = new byte[1];
			int R;
			if (fStreamLen == -1)
			{
				R = fStream.Read(B, 0, 1 - 0);
				if (R == 1)
				{
					Buffer = B[0];
				}
			}
			else
			{
				if (fStreamLen >= 1)
				{
					R = fStream.Read(B, 0, 1 - 0);
					if (R == 1)
					{
						Buffer = B[0];
					}
					fStreamLen = fStreamLen - R;
				}
				else
				{
					R = 0;
				}
			}
			return R;
		}


        protected internal override void SetSize(long NewSize)
		{
        }

        
        public TElMimeEncodingStream(System.IO.Stream Stream, int StreamLen = -1, int SplitOnLen = 0)
		{
			// ReInit is virtual, so a subclass override runs here, before that subclass's own
			// constructor body.
			ReInit(Stream, StreamLen, SplitOnLen);
		}

        public virtual void ReInit(System.IO.Stream Stream, int StreamLen = -1, int SplitOnLen = 0)
		{
			Flush();
			fStream = Stream;
			fStreamLen = StreamLen;
			fSplitOnLen = SplitOnLen;
			// A split length of 0 selects a default, taken from the base MetaClass singleton, that
			// is entry 0 of cSplitOutLenDefByEnc, even for subclasses whose MetaClass overrides
			// the default.
			if (fSplitOnLen == 0)
			{
				fSplitOnLen = TElMimeEncodingStream.MetaClass.Instance.GetSplitOutLenDefault();
			}
			fErrorOccured = false;
			fCharInLineCount = 0;
		}


		public override long _CopyTo(Stream DestStream, long Count = 0)
		{

			long ReadB, Total, q, BufSize;
			byte[] Buffer = null;
			long _CopyTo_result;
			try
			{
				if (Count < 0)
				{
					_CopyTo_result = 0;
					return _CopyTo_result;
				}
				// Count 0 means copy everything; the Position setter here does nothing.
				if (Count == 0)
				{
					Count = long.MaxValue;
					Position = 0;
				}
				_CopyTo_result = 0;
				// A small remaining limit sizes the buffer exactly, so fStreamLen 500 gives a
				// 500-byte buffer; otherwise 32768.
				if (fStreamLen > 0 && fStreamLen < 32768)
				{
					BufSize = fStreamLen;
				}
				else
				{
					BufSize = 32768;
				}
				SBUtils.__Global.SetLength(ref Buffer, (int)BufSize);
				while (_CopyTo_result < Count)
				{
					ReadB = Count - _CopyTo_result;
					if (ReadB > BufSize)
					{
						ReadB = BufSize;
					}
					ReadB = Read(Buffer, 0, (int)ReadB);
					if (ReadB > 0)
					{
						Total = 0;
						q = 0;
						while (Total < ReadB)
						{
							// Progress is measured by the destination's Position; a write that
							// does not move it ends the copy.
							q = DestStream.Position;
							DestStream.Write(Buffer, (int)Total, (int)(ReadB - Total));
							q = DestStream.Position - q;
							if (q > 0)
							{
								Total = Total + q;
								_CopyTo_result = _CopyTo_result + q;
							}
							else
							{
								break;
							}
						}
						if (q == 0)
						{
							break;
						}
					}
					else
					{
						break;
					}
				}
			}
			finally
			{
				Buffer = null;
			}
			return _CopyTo_result;
		}

        protected internal override long GetSize()
		{
			long result = 0;
			return result;
		}


		public override long Position
		{
			get
			{
				long result = 0;
				return result;
			}
			set
			{
			}
		}


		public override long Length
		{
			get
			{
				long result = 0;
				return result;
			}
		}


		public override void SetLength(long Value)
		{
		}


		public override long Seek(long Offset, SBMIMEStream.TSeekOrigin Origin)
		{
			long result = 0;
			return result;
		}

		/// <summary>
		/// Positive sizes are returned unchanged and anything else gives 0.
		/// </summary>
		public virtual int GetDecodedSize(int SourceSize)
		{
			int result;
			if (SourceSize > 0)
			{
				result = SourceSize;
			}
			else
			{
				result = 0;
			}
			return result;
		}


		public int SplitOnLen
		{
			get
			{
				return fSplitOnLen;
			}
		}

		public class MetaClass : SBMIMEStream.TElCustomMIMEStream.MetaClass
		{
			public static readonly MetaClass Instance = new MetaClass();

			protected MetaClass()
			{
			}

			protected internal virtual int GetSplitOutLenDefault()
			{
				return DefaultSplitOutLen(this);
			}

            public virtual Object @new(Stream Stream, int StreamLen, int SplitOnLen)
			{
				throw(new Exception("abstract method"));
			}

			public virtual string GetEncodingName()
			{
				return DefaultEncodingName(this);
			}

		}
		protected internal static int DefaultSplitOutLen(TElMimeEncodingStream.MetaClass Meta)
		{
            int result = SBMIMEEnc.__Global.cSplitOutLenDefByEnc[0];


			return result;
		}

		public static string DefaultEncodingName(TElMimeEncodingStream.MetaClass Meta)
		{
            string result = SBStrUtils.__Global.EmptyString;
			return result;
		}

	}
}
