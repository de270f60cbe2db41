using System;
using System.Collections.Generic;
using System.IO;
using SBUtils;
using SBConstants;
using SBSharedResource;
using SBBaseClasses;
using SBChSConvBase;
using SBLists;
using SBTypes;

namespace SBChSConv
{
    internal class TPlAnsiStringStreamPool : TPlCustomStringStreamPool
    {
        /// <summary>
        /// Makes the inherited pool logic create ANSI string streams, so every stream this pool
        /// hands out can be cast back to TPlAnsiStringStream.
        /// </summary>
        protected override TPlCustomStringStream CreateUnderlyingStream()
        {
            TPlCustomStringStream Result = new TPlAnsiStringStream();
            return Result;
        }

        /// <summary>
        /// Returns either a reused stream or a new one, marked as occupied until it is passed back
        /// to ReleaseStream.
        /// </summary>
        public TPlAnsiStringStream AcquireStream()
        {
            TPlAnsiStringStream Result = InternalAcquireStream() as TPlAnsiStringStream;
            return Result;
        }

        public void ReleaseStream(TPlAnsiStringStream Stream)
        {
            InternalReleaseStream(Stream);
        }

    } // class TPlAnsiStringStreamPool

    /// <summary>
    /// Keeps two lists under one write lock: free streams ready for reuse and occupied streams
    /// currently handed out; a stream lives in exactly one of them from acquisition until Destroy.
    /// </summary>
    internal class TPlCustomStringStreamPool : TSBDisposableBase
    {
        protected TPlCustomStringStream InternalAcquireStream()
        {
            TPlCustomStringStream Result;
            // Both lists are read and changed in one step, so the whole acquisition runs under the
            // write lock.
            FCS.WaitToWrite();
            try
            {
                if (FFreeStreams.Count > 0)
                {
                    // Takes the most recently released stream from the end of the list, so reuse
                    // is last-in, first-out and the removal does not shift other entries.
                    Result = FFreeStreams[FFreeStreams.Count - 1] as TPlCustomStringStream;
                    FFreeStreams.RemoveAt(FFreeStreams.Count - 1);
                    FOccupiedStreams.Add(Result);
                }
                else
                {
                    // When nothing is free the pool grows by one stream, created by the subclass
                    // override, with no upper limit.
                    Result = CreateUnderlyingStream();
                    FOccupiedStreams.Add(Result);
                } // else
            }
            finally
            {
                FCS.Done();
            }
            return Result;
        }

        protected void InternalReleaseStream(TPlCustomStringStream Stream)
        {
            FCS.WaitToWrite();
            try
            {
                // Only streams currently listed as occupied are accepted; an unknown stream or a
                // second release of the same stream is ignored, so the free list never holds
                // duplicates.
                int FoundIndex = FOccupiedStreams.IndexOf(Stream);
                if (FoundIndex >= 0)
                {
                    // The stream is emptied before it becomes available, so the next acquirer
                    // starts with zero size and position.
                    Stream.Clear();
                    FOccupiedStreams.RemoveAt(FoundIndex);
                    FFreeStreams.Add(Stream);
                }
            }
            finally
            {
                FCS.Done();
            }
        }

        protected TElSharedResource FCS = null;
        protected ArrayList FFreeStreams = null;
        protected ArrayList FOccupiedStreams = null;

        /// <summary>
        /// Subclasses override this factory to choose the concrete stream type the pool produces.
        /// </summary>
        protected virtual TPlCustomStringStream CreateUnderlyingStream()
        {
            TPlCustomStringStream Result = new TPlCustomStringStream();
            return Result;
        }

        public TPlCustomStringStreamPool() : base()
        {
            FCS = new TElSharedResource();
            FFreeStreams = new ArrayList();
            FOccupiedStreams = new ArrayList();
        }

        /// <summary>
        /// Disposes every stream, free or still occupied, under the lock, then frees both lists and
        /// finally the lock itself, which must outlive the disposal loop.
        /// </summary>
        public override void Destroy()
        {
            FCS.WaitToWrite();
            try
            {
                for (int i = 0, _end_ = FFreeStreams.Count - 1; i <= _end_; i++)
                    (FFreeStreams[i] as TPlCustomStringStream).Dispose();
                for (int i = 0, _end_ = FOccupiedStreams.Count - 1; i <= _end_; i++)
                    (FOccupiedStreams[i] as TPlCustomStringStream).Dispose();
            }
            finally
            {
                FCS.Done();
            }
            {
                object __TmpVar__ = FFreeStreams;
                SBUtils.__Global.FreeAndNil(ref __TmpVar__);
                FFreeStreams = (ArrayList)__TmpVar__;
            }
            {
                object __TmpVar__ = FOccupiedStreams;
                SBUtils.__Global.FreeAndNil(ref __TmpVar__);
                FOccupiedStreams = (ArrayList)__TmpVar__;
            }
            {
                object __TmpVar__ = FCS;
                SBUtils.__Global.FreeAndNil(ref __TmpVar__);
                FCS = (TElSharedResource)__TmpVar__;
            }
        }

    } // class TPlCustomStringStreamPool

    internal class TPlWideStringStreamPool : TPlCustomStringStreamPool
    {
        protected override TPlCustomStringStream CreateUnderlyingStream()
        {
            TPlCustomStringStream Result = new TPlWideStringStream();
            return Result;
        }

        public TPlWideStringStream AcquireStream()
        {
            TPlWideStringStream Result = InternalAcquireStream() as TPlWideStringStream;
            return Result;
        }

        public void ReleaseStream(TPlWideStringStream Stream)
        {
            InternalReleaseStream(Stream);
        }

    } // class TPlWideStringStreamPool

    /// <summary>
    /// Holds the registration details of one charset; the fields are read directly inside this
    /// assembly, while most properties only allow setting.
    /// </summary>
    internal class TPlCharsetInfo
    {
        internal string fAliases = "";
        internal string fCategory = "";
        internal TCharsetCreateProc fCreateProc = null;
        internal string fDescription = "";
        internal TPlCharset.MetaClass fHandle;
        internal string fName = "";

        public TPlCharsetInfo()
        {
        }

        public string Aliases { set { fAliases = value; } }

        public string Category { set { fCategory = value; } }

        public event TCharsetCreateProc CreateProc
        {
            // Handlers are chained with Delegate.Combine, so adding two procedures keeps both
            // rather than replacing the first.
            add { fCreateProc = Delegate.Combine(fCreateProc, value) as TCharsetCreateProc; }
            remove { fCreateProc = Delegate.Remove(fCreateProc, value) as TCharsetCreateProc; }
        }

        public string Description { set { fDescription = value; } }

        public TPlCharset.MetaClass Handle { get { return fHandle; } set { fHandle = value; } }

        public string Name { set { fName = value; } }

    } // class TPlCharsetInfo

    /// <summary>
    /// Represents the TPD buffer used by various PL convertors when doing the actual conversion.
    /// See TPlConvBuffer.
    /// </summary>
    public class TPlConvBuffer : IPlConvBuffer
    {
        /// <summary>
        /// fData is the backing array and may be larger than fSize; fSize counts the valid bytes
        /// and fPosition is the read or write cursor within them.
        /// </summary>
        private byte[] fData;
        private int fPosition;
        private int fSize;

        /// <summary>
        /// Clears the buffer and sets its length to 0.
        /// </summary>
        /// <param name="LeaveUnprocessedData">If TRUE, unsed data is retained (consider it to be copied to the beginning of the buffer).</param>
        protected void Clear(bool LeaveUnprocessedData = false)
        {
            // Example: with fSize 10 and fPosition 4, the 6 unread bytes move to index 0, leaving
            // fSize 6 and fPosition 0; without unread bytes or the flag, everything is dropped.
            if ((fSize != fPosition) && LeaveUnprocessedData)
            {
                SBUtils.__Global.SBMove(fData, fPosition, fData, 0, fSize - fPosition);
                fSize -= fPosition;
                fPosition = 0;
            }
            else
            {
                fSize = 0;
                fPosition = 0;
            }
        }

        void IPlConvBuffer.Clear(bool LeaveUnprocessedData)
        {
            this.Clear( LeaveUnprocessedData );
        }

        /// <summary>
        /// Rewinds the cursor without discarding data, so bytes already pulled from a stream can be
        /// read again.
        /// </summary>
        protected void Restart()
        {
            fPosition = 0;
        }

        void IPlConvBuffer.Restart()
        {
            this.Restart();
        }

        protected void SetDataLen(int Value)
        {
            SBUtils.__Global.SetLength(ref fData, Value);
        }

        /// <summary>
        /// Checks if the following bytes in a stream are identical to a supplied byte sequence.
        /// If TRUE, advances the position in the buffer by the length of the given sequence.
        /// </summary>
        /// <param name="Stream">The stream to check against.</param>
        /// <param name="Str">A byte sequence to check the stream against.</param>
        /// <param name="Shift">The shift applied to every byte in the sequence before comparison.</param>
        public bool CheckString(Stream Stream, byte[] Str, int Shift = 0)
        {
            int i, NBytes;

            bool Exists;
            int TestPosition;

            TestPosition = fPosition;
            // A null or empty sequence leaves Exists false, so it never matches.
            NBytes = (Str != null) ? Str.Length : 0;
            Exists = (NBytes > 0);

            // Reads ahead from the stream until the buffer holds at least as many bytes past the
            // position as the sequence. If the stream ends first, Exists turns false and the match fails.
            while (Exists && (fSize - TestPosition < NBytes))
            {
                GetByte(Stream, ref Exists);
            }
            if (Exists)
                for (i = 0; i < NBytes && Exists; i++)
                {
                    // The byte is promoted to int before Shift is added, so with Str byte 0x41 and
                    // Shift 0x20 the buffer must hold 0x61; a sum above 255 can never match.
                    Exists = fData[i + TestPosition] == Str[i + 0] + Shift;
                }
            // On failure the cursor returns to where it started, but any bytes read ahead from the
            // stream stay buffered for later calls.
            if (Exists)
                fPosition = TestPosition + NBytes;
            else
                fPosition = TestPosition;

            return Exists;
        }

        /// <summary>
        /// Serves the next buffered byte when one is past the cursor; otherwise reads one byte from
        /// the stream and appends it, so read-ahead is cached and can be replayed with ReturnByte
        /// or Restart.
        /// </summary>
        public byte GetByte(Stream Stream, ref bool Exists)
        {
            TPlConvBuffer __with1 = this;
            int Tmp;
            byte Result;
            if ((fSize > 0) && (fPosition < fSize))
            {
                Exists = true;
                if ((fData != null ? fData.Length : 0) < fSize)
                {
                    Exists = true;
                }
                Result = fData[fPosition];
                fPosition++;
            }
            else
            {
                // The append writes at fPosition, which at this point equals the old fSize because
                // every buffered byte has been consumed.
                Tmp = Stream.ReadByte();
                if (Tmp >= 0)
                {
                    Exists = true;
                    Result = (byte)Tmp;
                    fSize++;
                    if ((fData != null ? fData.Length : 0) < fSize)
                    {
                        // Capacity is rounded up to a multiple of 8, so a size of 9 allocates 16
                        // bytes and the next seven appends need no reallocation.
                        __with1.SetDataLen((fSize + 7) & ~7);
                    } /* if */
                    fData[fPosition] = Result;
                    fPosition++;
                }
                else
                {
                    // At end of stream the result is 0 and only Exists tells it apart from a real
                    // zero byte.
                    Exists = false;
                    Result = 0;
                } /* if */
            } /* if */

            return Result;
        }

        /// <summary>
        /// Steps the cursor back one byte; the caller must have consumed at least one byte, since
        /// this overload does not check for zero.
        /// </summary>
        public void ReturnByte()
        {
            fPosition--;
        }

        /// <summary>
        /// Also overwrites the stepped-back slot, so the next GetByte returns Value instead of the
        /// byte originally read.
        /// </summary>
        public void ReturnByte(byte Value)
        {
            fPosition--;
            fData[fPosition] = Value;
        }

        public void ReturnBytes(int Count)
        {
            // Unlike the single-byte versions, this clamps at zero, so returning more bytes than
            // were consumed just rewinds to the start.
            fPosition -= Count;
            if (fPosition < 0)
            {
                fPosition = 0;
            }
        }

        public void Flush(Stream Stream)
        {
            if (fSize == 0)
                return;
            // Writes only the bytes before the cursor; with fSize 10 and fPosition 6, six bytes go
            // out and the remaining four are discarded by the reset below.
            TElNativeStreamHelper.WriteBuffer(Stream, fData, 0, fPosition);
            fPosition = 0;
            fSize = 0;
        }

        public void Put(byte[] Data, int Offset, int Count)
        {
            TPlConvBuffer __with1 = this;
            // The size grows by Count while the data lands at the cursor, so these Put methods
            // expect the cursor to sit at the end of the valid bytes.
            fSize += Count;
            if ((fData != null ? fData.Length : 0) < fSize)
            {
                __with1.SetDataLen((fSize + 7) & ~7);
            } /* if */
            SBUtils.__Global.SBMove(Data, Offset, fData, fPosition, Count);
            fPosition += Count;
        }

        public void PutByte(byte Value)
        {
            TPlConvBuffer __with1 = this;
            fSize++;
            if ((fData != null ? fData.Length : 0) < fSize)
            {
                __with1.SetDataLen((fSize + 7) & ~7);
            } /* if */
            fData[fPosition] = Value;
            fPosition++;
        }

        public void PutWordLE(UInt16 Value)
        {
            TPlConvBuffer __with1 = this;
            fSize += 2;
            if ((fData != null ? fData.Length : 0) < fSize)
            {
                __with1.SetDataLen((fSize + 7) & ~7);
            } /* if */
            // Little-endian order: 0x1234 is stored as 0x34 followed by 0x12.
            fData[fPosition] = (byte)(Value & 0xff);
            fData[fPosition + 1] = (byte)((Value >> 8) & 0xff);
            fPosition += 2;
        }

        /// <summary>
        /// Undoes the most recent single-byte write, shrinking both size and cursor by one and
        /// returning the removed byte.
        /// </summary>
        public byte RevokeByte()
        {
            fSize--;
            fPosition--;
            byte Result = fData[fPosition];

            return Result;
        }

    } // class TPlConvBuffer

    public class TPlAnsiStringStream : TPlCustomStringStream
    {
        protected Byte[] GetData()
        {
            Byte[] Result = SBUtils.__Global.AnsiStringOfBytes(fData);
            return Result;
        }

        protected void SetData(Byte[] Value)
        {
            // Replacing the contents rewinds to the start and takes the new size from the array
            // length.
            fData = SBUtils.__Global.BytesOfAnsiString(Value);
            fPosition = 0;
            fSize = SBUtils.__Global.GetLength(fData);
        }

        /// <summary>
        /// Specifies the count of characters stored in the stream.
        /// </summary>
        protected override void internalSetSize(long NewSize)
        {
            if (NewSize < 0)
            {
                NewSize = 0;
            } /* if */
            // Resizes the backing array to match before the base class updates the size and clamps
            // the position, which is what lets Write and Seek extend this stream.
            SBUtils.__Global.SetLength(ref fData, (int)NewSize);
            base.internalSetSize(NewSize);
        }

        /// <summary>
        /// Specifies the contents of the stream as a Byte[] array.
        /// </summary>
        public Byte[] Data
        {
            get { return GetData(); }
            set { SetData(value); }
        }

    } // class TPlAnsiStringStream

    /// <summary>
    /// Keeps the whole content in memory in fData, with fSize as the logical length and fPosition
    /// as the cursor; growth goes through the virtual internalSetSize, so subclasses decide how the
    /// backing array follows the size.
    /// </summary>
    public class TPlCustomStringStream : Stream
    {
        internal byte[] fData = null;
        internal int fPosition = 0;
        internal int fSize = 0;

        /// <summary>
        /// Specifies the count of characters stored in the stream.
        /// </summary>
        protected virtual void internalSetSize(long NewSize)
        {
            if (NewSize < 0)
            {
                NewSize = 0;
            } /* if */
            this.fSize = (int)NewSize;
            if (this.fPosition > this.fSize)
            {
                this.fPosition = this.fSize;
            }
        }

        public TPlCustomStringStream()
            : base()
        {
            // Starts with an empty array rather than null, so the length check in Read works on a
            // fresh stream.
            this.Clear();
        }

        public override int Read(byte[] Buffer, int Offset, int Count)
        {
            long Pos;
            int Result;

            if ((Count <= 0) || (Buffer.Length == 0) || (fData.Length == 0))
            {
                Result = 0;
                return Result;
            }

            Pos = fPosition;
            // Example: with fSize 10, position 7 and Count 5, three bytes are available, so 3
            // bytes are copied and returned.
            Result = (int)(fSize - Pos);

            if (Result == 0)
            {
                return Result;
            }

            if (Result > Count)
            {
                Result = Count;
            }

            SBUtils.__Global.SBMove(fData, (int)Pos, Buffer, Offset, Result);
            fPosition += Result;
            return Result;
        }

        public override void Write(byte[] Buffer, int Offset, int Count)
        {
            long Pos;
            if (Count <= 0)
                return;
            // When the write would end past the current size, the size is extended first so the
            // copy below has room in the backing array.
            Pos = fPosition + Count;
            if (Pos > fSize)
            {
                internalSetSize(Pos);
            }

            SBUtils.__Global.SBMove(Buffer, Offset, fData, fPosition, Count);
            fPosition = (int)Pos;
        }

        public void Clear()
        {
            SBUtils.__Global.SetLength(ref fData, 0);
            fSize = 0;
            fPosition = 0;
        }

        /// <summary>
        /// Nothing to do, because all data already sits in memory.
        /// </summary>
        public override void Flush()
        {
        }

        public override bool CanRead { get { bool Result = true; return Result; } }

        public override bool CanSeek { get { bool Result = true; return Result; } }

        public override bool CanWrite { get { bool Result = true; return Result; } }

        public override long Length { get { long Result = fSize; return Result; } }

        /// <summary>
        /// Setting Position goes through Seek, so assigning a value beyond the end grows the
        /// stream.
        /// </summary>
        public override long Position { get { long Result = fPosition; return Result; } set { Seek(value, SeekOrigin.Begin); } }

        public override long Seek(long Offset, SeekOrigin Origin)
        {
            switch (Origin)
            {
                case SeekOrigin.Begin:
                    fPosition = (int)Offset;
                    break;
                case SeekOrigin.Current:
                    fPosition += (int)Offset;
                    break;
                default:
                    // SeekOrigin.End is handled by the default branch: with fSize 4, Seek(2, End)
                    // gives position 6.
                    fPosition = (int)(fSize + Offset);
                    break;
            } /* switch */
            // Seeking beyond the end extends the size to the new position, so in the example above
            // the length also becomes 6.
            if (fPosition > fSize)
            {
                internalSetSize(fPosition);
            }

            long Result = fPosition;
            return Result;
        }

        public override void SetLength(long Value)
        {
            // A negative value becomes zero, and shrinking below the cursor pulls the cursor back
            // to the new end.
            internalSetSize(Value);
        }

    } // class TPlCustomStringStream

}
