/*
 * Buffers bytes written by the caller in a fixed 128 KiB array and passes them on to a wrapped
 * stream in larger blocks. The target stream is set through the Stream property, which first
 * pushes out anything still cached for the previous target. Write fills the cache and sends each
 * full cache block onward, while Flush, Seek, Destroy and a change of target drain whatever
 * remains. Position adds the cached count to the wrapped stream's position, so callers see where
 * their next byte will land. Reading is not provided: CanRead is false and Read returns 0.
 */
using System;
using System.IO;

using SBUtils;
using SBConstants;
using SBTypes;
using SBProgress;
using SBBaseClasses;
using SBStrUtils;
using SBPEUtils;
using SBExtMemory;
using SBSymbolEntry;
using SBElfUtils;
using SBCertUtils;
using SBTSConstants;
using SBTSUtils;
using SBX509;
using SBCertVerifier;
using SBPEConstants;
using SBPEModel;
using SBSymbolEntryPE;
using SBElfConstants;
using SBElfModel;
using SBSymbolEntryELF;
using SBHashFunction;
using SBDigestInfo;
using SBRandom;
using SBCustomCertStorage;
using SBBinaryTreeAlgorithms;
using SBAVLTree;
using SBCRLStorage;
using SBBlob;
using SBASN1;
using SBASN1Tree;
using SBWinHashStgs;
using SBRDN;
using SBDN;
using SBCryptoProv;
using SBHandleList;
using SBCertValidator;
using SBCertChainValidator;
using SBHTTPS;
using SBSimpleCertStorage;
using StringList_;
using SBURI;
using SBWhirlpool;
using SBLinkedTree;
using SBOCSP;
using SBOCSPCommon;
using SBCertificateFields;

namespace SBStreams
{
    public class TElWriteCachingStream : System.IO.Stream, System.IDisposable, SBBaseClasses.IElDisposalTarget
    {
        protected SBBaseClasses.TElDisposalHelper FDisposalHelper;

        protected byte[] FCache;
        /// <summary>
        /// Capacity of FCache, which Write relies on matching the array length set in the
        /// constructor.
        /// </summary>
        protected int FCacheSize;
        /// <summary>
        /// Count of bytes at the start of FCache not yet written to FStream, kept between 0 and
        /// FCacheSize.
        /// </summary>
        protected int FDataInCache;
        protected System.IO.Stream FStream;
        /// <summary>
        /// Flushes bytes still cached to the previous stream, if one is assigned, then resets the
        /// cache count.
        /// </summary>
        protected void SetStream(System.IO.Stream Stream)
        {
            if (FStream != null)
                Flush();
            FStream = Stream;
            FDataInCache = 0;
        }

        public TElWriteCachingStream() : base()
        {
            FDisposalHelper = new SBBaseClasses.TElDisposalHelper();
            FStream = null;

            SBUtils.__Global.SetLength(ref FCache, 128 * 1024);
            FCacheSize = 128 * 1024;
            FDataInCache = 0;
        }
        /// <summary>
        /// Flushes only when a stream is assigned, because Flush throws otherwise, then releases
        /// the cache array.
        /// </summary>
        public virtual void Destroy()
        {
            if (FStream != null)
      
              Flush();
            SBUtils.__Global.ReleaseArray(ref FCache);
            FStream = null;
        }

        public void Dispose()
        {
            FDisposalHelper.DisposeOfMe(this, true);
        }

        override public void Flush()
        {
            if (FStream == null)
            {
                throw new SBBaseClasses.EZalreNoError("Stream is not assigned");
            }
     
            if (FDataInCache > 0)
            {
                FStream.Write(FCache, 0, FDataInCache);
                FDataInCache = 0;
            }

            // The wrapped stream is flushed even when nothing was cached.
            FStream.Flush();
        }

        override public bool CanRead {
            get {
                bool result = false;

              
                return result;
            }
        }

        override public bool CanSeek {
            get {
                bool result = FStream.CanSeek;

              
                return result;
            }
        }

        override public bool CanWrite {
            get {
                bool result = true;

              
                return result;
            }
        }

        override public long Length {
            get {
                long result = FStream.Length;

              
                return result;
            }
        }

        override public long Position {
            get {
                // Example: with the wrapped stream at 1000 and 24 bytes cached, the result is
                // 1024.
                long result = FStream.Position + FDataInCache;

              
                return result;
            }
            set {
                Seek(value, System.IO.SeekOrigin.Begin);
            }
        }

        /// <summary>
        /// Changing the length is refused whether or not the wrapped stream would allow it.
        /// </summary>
        override public void SetLength(long Value)
        {
            throw new System.NotSupportedException();
        }

        override public void Write(byte[] buffer, int Offset, int Count)
        {
            int r = 0;

   
            // The test is strict, so a write that exactly fills the free space takes the else
            // branch and sends the full cache at once instead of leaving it full.
            if (Count < FCacheSize - FDataInCache)
            {
                SBUtils.__Global.SBMove(buffer, Offset, FCache, FDataInCache, Count);
                FDataInCache = FDataInCache + Count;
            } else
            {
                // Example with the 131072-byte cache holding 131000 bytes and Count 100: r is 72,
                // those 72 bytes complete the cache, the whole cache is written out, and Offset
                // advances by 72 leaving Count 28.
                r = FCacheSize - FDataInCache;
                SBUtils.__Global.SBMove(buffer, Offset, FCache, FDataInCache, r);
                FStream.Write(FCache, 0, FCacheSize);
                Offset = Offset + r;
                Count = Count - r;
                // A remainder larger than the cache skips it and goes straight to FStream after
                // the cached block, keeping byte order; otherwise the remainder, 28 bytes in the
                // example, starts a fresh cache.
                if (Count > FCacheSize)
                {
                    FStream.Write(buffer, Offset, Count);
                    FDataInCache = 0;
                } else
                {
                    SBUtils.__Global.SBMove(buffer, Offset, FCache, 0, Count);
                    FDataInCache = Count;
                }
                
            }
        }

        /// <summary>
        /// Returns 0 without touching buffer, matching CanRead being false.
        /// </summary>
        override public int Read(byte[] buffer, int Offset, int Count)
        {
            int result = 0;

          
            return result;
        }

        override public long Seek(long Offset, System.IO.SeekOrigin Origin)
        {
            if (FStream == null)
            {
                throw new SBBaseClasses.EZalreNoError("Stream is not assigned");
            }
    
            // Cached bytes must reach FStream at its current position before it moves, or they
            // would be written at the seek target instead.
            Flush();
            long result = FStream.Seek(Offset, Origin);

      
            return result;
        }

        /// <summary>
        /// Write-only; assigning goes through SetStream so pending bytes reach the old target
        /// first.
        /// </summary>
        public System.IO.Stream  Stream {
            set {
                SetStream(value);
            }
        }
    }
}
