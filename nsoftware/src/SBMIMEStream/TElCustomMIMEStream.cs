/*
 * Adapts System.IO.Stream to a Delphi-style stream interface for MIME streams. Size and Capacity
 * route through virtual GetSize/SetSize and GetCapacity/SetCapacity, Write forwards to WriteEx,
 * and the standard Seek maps SeekOrigin onto TSeekOrigin. Most virtual members here are empty or
 * return 0 for subclasses to override. CopyFrom and _CopyTo move data in buffered chunks, stopping
 * when a write does not advance the target's Position. Dispose calls Destroy, where subclasses
 * release their buffers.
 */
using System;
using System.IO;

using SBUtils;

namespace SBMIMEStream
{
	public abstract class TElCustomMIMEStream : System.IO.Stream
	{
		protected internal virtual long GetCapacity()
		{
			long result;
			result = Size;
			return result;
		}


		protected internal virtual void SetCapacity(long NewCapacity)
		{
		}


		/// <summary>
		/// Size is found by seeking to the end and back, so it depends on an overridden Seek; the
		/// Seek here always returns 0.
		/// </summary>
		protected internal virtual long GetSize()
		{
			long curpos, endpos;
			curpos = Seek(0, TSeekOrigin.soCurrent);
			endpos = Seek(0, TSeekOrigin.soEnd);
			Seek(curpos, TSeekOrigin.soBeginning);
			long result = endpos;
			return result;
		}


		protected internal virtual void SetSize(long NewSize)
		{
		}


		protected override void Dispose(bool Disposing)
		{
			Destroy();
			base.Dispose(Disposing);
		}

		public TElCustomMIMEStream()
		{
		}

		public virtual void Destroy()
		{
		}

		public virtual int WriteEx(byte[] Buffer, int Offset, int Count)
		{
			int result = 0;
			return result;
		}

		public virtual long Seek(long Offset, TSeekOrigin Origin)
		{
			long result = 0;
			return result;
		}


		/// <summary>
		/// Any unrecognised origin is treated as Begin.
		/// </summary>
		public override long Seek(long Offset, System.IO.SeekOrigin Origin)
		{
			TSeekOrigin __Origin;
			switch (Origin)
			{
				case System.IO.SeekOrigin.Begin:
					{
						__Origin = TSeekOrigin.soBeginning;
						break;
					}
				case System.IO.SeekOrigin.Current:
					{
						__Origin = TSeekOrigin.soCurrent;
						break;
					}
				case System.IO.SeekOrigin.End:
					{
						__Origin = TSeekOrigin.soEnd;
						break;
					}
				default:
					{
						__Origin = TSeekOrigin.soBeginning;
						break;
					}
			}
			long result = Seek(Offset, __Origin);
			return result;
		}


		public long Size
		{
			get
			{
				return GetSize();
			}
			set
			{
				SetSize(value);
			}
		}


		public override void Flush()
		{
		}


		public override bool CanRead
		{
			get
			{
				// True only when Size is positive and Position lies before it.
				bool result = (Size > 0 && Position < Size);
				return result;
			}
		}


		public override bool CanSeek
		{
			get
			{
				bool result = Size > 0;
				return result;
			}
		}


		public override bool CanWrite
		{
			get
			{
				bool result = true;
				return result;
			}
		}


		public override long Length
		{
			get
			{
				long result = Size;
				return result;
			}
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


		public override void SetLength(long Value)
		{
			Size = Value;
		}


		/// <summary>
		/// WriteEx's returned count is discarded, so callers of Write do not see short writes.
		/// </summary>
		public override void Write(byte[] Buffer, int Offset, int Count)
		{
			WriteEx(Buffer, Offset, Count);
		}


		/// <summary>
		/// Count 0 means copy everything from the start of SrcStream. The buffer is sized to what
		/// remains in the source, at most 32768 bytes, or 32768 bytes when that is unknown or 0.
		/// </summary>
		public virtual long CopyFrom(Stream SrcStream, long Count = 0)
		{
			long ReadB, Total, q, BufSize, BytesToRead, BytesRead;
			byte[] Buffer = null;

			if (Count < 0)
			{
				long CopyFrom_result = 0;
				return CopyFrom_result;
			}
			if (Count == 0)
			{
				Count = long.MaxValue;
				SrcStream.Position = 0;
			}
			long CopyFrom_result2 = 0;
			// BytesRead holds the source length and BytesToRead its position; Length 1000 at
			// Position 200 gives an 800-byte buffer.
			BytesRead = SrcStream.Length;
			BytesToRead = SrcStream.Position;
			if (BytesRead > 0)
			{
				BufSize = BytesRead - BytesToRead;
				if (BufSize <= 0 || BufSize > 32768)
				{
					BufSize = 32768;
				}
			}
			else
			{
				BufSize = 32768;
			}
			SBUtils.__Global.SetLength(ref Buffer, (int)BufSize);
			while (CopyFrom_result2 < Count)
			{
				ReadB = Count - CopyFrom_result2;
				if (ReadB > BufSize)
				{
					ReadB = BufSize;
				}
				ReadB = SrcStream.Read(Buffer, 0, (int)ReadB);
				if (ReadB > 0)
				{
					Total = 0;
					q = 0;
					while (Total < ReadB)
					{
						// Progress is measured by this stream's Position; the Position getter here
						// returns 0, so q stays 0 and the copy stops after the first write unless
						// a subclass reports its position.
						q = this.Position;
						// A partial write is retried from offset Total until the chunk is written
						// or no progress is made.
						Write(Buffer, (int)Total, (int)(ReadB - Total));
						q = this.Position - q;
						if (q > 0)
						{
							Total = Total + q;
							CopyFrom_result2 = CopyFrom_result2 + q;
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
			SBUtils.__Global.ReleaseArray(ref Buffer);
			return CopyFrom_result2;
		}

		public virtual long _CopyTo(System.IO.Stream DestStream, long Count = 0)
		{

			long ReadB, Total, q, BufSize, BytesToRead, BytesRead;
			byte[] Buffer = null;
			long _CopyTo_result;

			if (Count < 0)
			{
				_CopyTo_result = 0;
				return _CopyTo_result;
			}
			if (Count == 0)
			{
				Count = long.MaxValue;
				// Count 0 restarts at Position 0 and copies until Read returns nothing.
				this.Position = 0;
			}
			_CopyTo_result = 0;
			BytesRead = Size;
			BytesToRead = this.Position;
			if (BytesRead > 0)
			{
				// The buffer covers what remains between Position and Size, capped at 32768, or
				// 32768 when Size is unknown.
				BufSize = BytesRead - BytesToRead;
				if (BufSize <= 0 || BufSize > 32768)
				{
					BufSize = 32768;
				}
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
						// Progress is judged by the destination's Position change, and zero change
						// ends the copy.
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
			SBUtils.__Global.ReleaseArray(ref Buffer);
			return _CopyTo_result;
		}


		public long Capacity
		{
			get
			{
				return GetCapacity();
			}
			set
			{
				SetCapacity(value);
			}
		}


		public virtual void Squeeze()
		{
		}


		public virtual void Reserve(int Count)
		{
		}

		/// <summary>
		/// Base of the per-class metadata singletons; the encoding streams' MetaClass types derive
		/// from it.
		/// </summary>
		public class MetaClass
		{
			public static readonly MetaClass Instance = new MetaClass();

			protected MetaClass()
			{
			}
		}
	}
}
