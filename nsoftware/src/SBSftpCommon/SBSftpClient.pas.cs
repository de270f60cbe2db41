/*
 * Parses and builds the payloads of SFTP extended requests for checking a file's hash, copying a
 * file and copying data between handles, plus small holders for ACE entries, transfer blocks,
 * removal targets and an SSH client error. Each request class works on the FExtType and FExtData
 * fields it inherits. LoadFromBuffer needs both set first: it checks the type, then walks FExtData
 * with a position counter, filling fields that the public properties only read. SaveToBuffer goes
 * the other way: it sets FExtType from the fields and replaces FExtData with the encoded fields.
 */
using System;
using SBConstants;
using SBSSHCommon;
using SBSSHConstants;
using SBSSHTransport;
using SBSSHKeyStorage;
using SBSSHAlgorithms;
using SBSSHUtils;
using SBSftpCommon;
using SBSSHConnectionBase;
using SBSSHConnection;
using SBSshClient;
using SBSftpConstants;
using SBTypes;
using SBUtils;
namespace SBSftpCommon
{
	/// <summary>
	/// Holds a check-file request, which names its file either by open handle or by path, never
	/// both.
	/// </summary>
	public class TElSftpCheckFileExtension : TSBSftpExtendedAttribute
	{
		internal string FName;
		internal byte[] FHandle ;
		/// <summary>
		/// Comma-separated algorithm list sent as a plain byte string; the constructor fills a
		/// default list.
		/// </summary>
		internal string FHashAlgorithms;
		internal long /* UInt64 */ FStartOffset;
		internal long /* UInt64 */ FLength;
		internal uint /* UInt32 */ FBlockSize;
		public override void Destroy()
		{
			SBUtils.__Global.ReleaseString( ref FName);
			SBUtils.__Global.ReleaseArray( ref FHandle);
			SBUtils.__Global.ReleaseString( ref FHashAlgorithms);
			base.Destroy();
		}

		/// <summary>
		/// Returns false for an unknown extension type, for too-short data or for a parse error
		/// that the default exception handler does not rethrow.
		/// </summary>
		public override bool LoadFromBuffer()
		{
			bool fHashMarker;
			int nPos = 0, nLength, nLength1;
			byte[] buf;
			bool result = false;
			// The handle variant sets fHashMarker so that the first field is kept as raw handle
			// bytes and not decoded as text.
			if (!SBUtils.__Global.CompareContent(FExtType, __Global.SSH_EXT_CHECK_FILE_HANDLE))
			{
				if (!SBUtils.__Global.CompareContent(FExtType, __Global.SSH_EXT_CHECK_FILE_NAME))
				{
					return result;
				}
				else
				{
					fHashMarker = false;
				}
			}
			else
			{
				fHashMarker = true;
			}
			//// check the parameters
			nPos = 0;
			nLength = FExtData != null ? FExtData.Length : 0;
			// 28 is the smallest valid payload: two empty strings of 4 length bytes each, two
			// 8-byte values and a 4-byte block size (4+4+8+8+4).
			if (nLength < 28)
			{
				return result;
			}
			// ReadBuffer, ReadLength and the other readers receive nPos by value, so the code
			// moves nPos forward itself after each field.
			try
			{
				//// read the name or the handle
				if (fHashMarker)
				{
					// The unused one of name and handle is reset, so a reloaded object never mixes
					// an old path with a new handle.
					FHandle = SBSSHUtils.__Global.ReadBuffer( FExtData, nPos, nLength);
					FName = "";
				}
				else
				{
					buf = SBSSHUtils.__Global.ReadBuffer( FExtData, nPos, nLength);
					FName = SBSSHCommon.__Global.SSHDecodeString(buf, FUseUTF8,FCustomEncoding, FRemoteEncodingToLocal);
					SBUtils.__Global.ReleaseArray( ref buf);
					FHandle = SBUtils.__Global.EmptyArray();
				}
				//// increment the position pointer
				nLength1 = (int)(4 + SBSSHUtils.__Global.ReadLength( FExtData, nPos, nLength));
				nPos += nLength1;
				//// read and decode the hash algorithms
				FHashAlgorithms = SBSSHUtils.__Global.ReadString( FExtData, nPos, nLength);
				//// increment the position pointer
				nLength1 = (int)(4 + SBSSHUtils.__Global.ReadLength( FExtData, nPos, nLength));
				nPos += nLength1;
				//// read other parameters
				FStartOffset = SBSSHUtils.__Global.ReadUINT64( FExtData, nPos, nLength);
				nPos += 8;
				FLength = SBSSHUtils.__Global.ReadUINT64( FExtData, nPos, nLength);
				nPos += 8;
				// The block size is the final 4-byte field, so nPos is not advanced after it.
				FBlockSize = SBSSHUtils.__Global.ReadLength( FExtData, nPos, nLength);
				result = true;
			}
			catch (Exception E)
			{
				// Any reader failure lands here, and result keeps its false value unless the
				// handler asks for a rethrow.
				if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
					throw;
			}
			return result;
		}

		/// <summary>
		/// The wire order is file name or handle, algorithm list, start offset, length and block
		/// size.
		/// </summary>
		public override void SaveToBuffer()
		{
			//// encode all the data
			byte[] buf = null ;
			byte[][] bufs = new byte[ 5][];
			// A non-empty handle picks the handle variant; an empty or null handle falls back to
			// encoding FName.
			if ((FHandle != null ? FHandle.Length : 0) > 0)
			{
				FExtType = __Global.SSH_EXT_CHECK_FILE_HANDLE;
				FExtData = SBSSHUtils.__Global.WriteString( FHandle, false);
			}
			else
			{
				FExtType = __Global.SSH_EXT_CHECK_FILE_NAME;
				buf = SBSSHCommon.__Global.SSHEncodeString(FName, FUseUTF8,FCustomEncoding, FRemoteEncodingFromLocal);
				FExtData = SBSSHUtils.__Global.WriteString( buf, false);
				SBUtils.__Global.ReleaseArray( ref buf);
			}
			// FExtData briefly holds only the first field so it can become the first part of the
			// final concatenation.
			bufs[0] = FExtData;
			// The algorithm list goes out through BytesOfString, not the name encoding settings
			// used for FName.
			buf = SBUtils.__Global.BytesOfString(FHashAlgorithms);
			bufs[1] = SBSSHUtils.__Global.WriteString( buf, false);
			SBUtils.__Global.ReleaseArray( ref buf);
			bufs[2] = SBUtils.__Global.GetBytes64( FStartOffset);
			bufs[3] = SBUtils.__Global.GetBytes64( FLength);
			bufs[4] = SBUtils.__Global.GetBytes32( FBlockSize);

			FExtData = SBUtils.__Global.SBConcatMultipleArrays(bufs[0], bufs[1], bufs[2], bufs[3], bufs[4]);
			// All five buffers are released once they have been copied into the new FExtData.
			for( int i = 0; i <= 4; i++)
			{
				SBUtils.__Global.ReleaseArray(ref(bufs[i]));
			}
		}

		public string Name
		{
			get { return FName; }
		}

		public byte[] Handle
		{
			get { return FHandle; }
		}

		public string HashAlgorithms
		{
			get { return FHashAlgorithms; }
		}

		public long StartOffset
		{
			get { return FStartOffset; }
		}

		public long DataLength
		{
			get { return FLength; }
		}

		public uint BlockSize
		{
			get { return FBlockSize; }
		}

		/// <summary>
		/// Sets the default algorithm list so that an object which is saved without loading still
		/// offers every listed algorithm.
		/// </summary>
		public TElSftpCheckFileExtension() : base()
		{
			FHashAlgorithms = "md5,sha1,sha224,sha256,sha384,sha512,crc32" ;
		}

	}
	/// <summary>
	/// Copy-file request: source path, destination path and an overwrite flag.
	/// </summary>
	public class TElSftpCopyFileExtension : TSBSftpExtendedAttribute
	{
		internal string FSource;
		internal string FDestination;
		internal bool FOverwrite;
		public override void Destroy()
		{
			SBUtils.__Global.ReleaseString( ref FSource);
			SBUtils.__Global.ReleaseString( ref FDestination);
			base.Destroy();
		}

		/// <summary>
		/// Returns false for a different extension type or a parse error that the handler swallows.
		/// There is no up-front length check, so short data fails inside the readers.
		/// </summary>
		public override bool LoadFromBuffer()
		{
			int nPos = 0, nLength, nLength1;
			byte[] buf;
			bool result = false;
			if (!SBUtils.__Global.CompareContent(FExtType, __Global.SSH_EXT_COPY_FILE))
			{
				return result;
			}
			nPos = 0;
			nLength = FExtData != null ? FExtData.Length : 0;
			try
			{
				//// read both strings
				buf = SBSSHUtils.__Global.ReadBuffer( FExtData, nPos, nLength);
				FSource = SBSSHCommon.__Global.SSHDecodeString(buf, FUseUTF8,FCustomEncoding, FRemoteEncodingToLocal);
				SBUtils.__Global.ReleaseArray( ref buf);
				//// increment the position pointer
				nLength1 = (int)(4 + SBSSHUtils.__Global.ReadLength( FExtData, nPos, nLength));
				nPos += nLength1;
				buf = SBSSHUtils.__Global.ReadBuffer( FExtData, nPos, nLength);
				FDestination = SBSSHCommon.__Global.SSHDecodeString(buf, FUseUTF8,FCustomEncoding, FRemoteEncodingToLocal);
				SBUtils.__Global.ReleaseArray( ref buf);
				//// increment the position pointer
				nLength1 = (int)(4 + SBSSHUtils.__Global.ReadLength( FExtData, nPos, nLength));
				nPos += nLength1;
				FOverwrite = SBSSHUtils.__Global.ReadBoolean( FExtData, nPos, nLength);
				result = true;
			}
			catch (Exception E)
			{
				if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
					throw;
			}
			return result;
		}

		/// <summary>
		/// bufs[0] and bufs[2] keep the encoded paths, and bufs[1] and bufs[3] keep those paths
		/// with length prefixes. Only the prefixed forms and the flag go into the payload.
		/// </summary>
		public override void SaveToBuffer()
		{
			//// encode all the parameters
			byte[][] bufs = new byte[ 5][];
			FExtType = __Global.SSH_EXT_COPY_FILE;
			bufs[0] = SBSSHCommon.__Global.SSHEncodeString(FSource, FUseUTF8,FCustomEncoding, FRemoteEncodingFromLocal);
			bufs[1] = SBSSHUtils.__Global.WriteString( bufs[0], false);
			bufs[2] = SBSSHCommon.__Global.SSHEncodeString(FDestination, FUseUTF8,FCustomEncoding, FRemoteEncodingFromLocal);
			bufs[3] = SBSSHUtils.__Global.WriteString( bufs[2], false);
			bufs[4] = SBSSHUtils.__Global.WriteBoolean( FOverwrite);

			FExtData = SBUtils.__Global.SBConcatMultipleArrays(bufs[1], bufs[3], bufs[4]);
			// The loop also frees the two raw encoded paths, which are not part of FExtData.
			for( int i = 0; i <= 4; i++)
			{
				SBUtils.__Global.ReleaseArray(ref(bufs[i]));
			}
		}

		public string Source
		{
			get { return FSource; }
		}

		public string Destination
		{
			get { return FDestination; }
		}

		public bool Overwrite
		{
			get { return FOverwrite; }
		}

	}
	/// <summary>
	/// Copy-data request: read handle and offset, write handle and offset, then a byte count.
	/// </summary>
	public class TElSftpCopyDataExtension : TSBSftpExtendedAttribute
	{
		internal byte[] FReadHandle ;
		internal long /* UInt64 */ FReadOffset;
		internal byte[] FWriteHandle ;
		internal long /* UInt64 */ FWriteOffset;
		internal long /* UInt64 */ FDataLength;
		public override bool LoadFromBuffer()
		{
			int nPos = 0, nLength, nLength1;
			bool result = false;
			if (!SBUtils.__Global.CompareContent(FExtType, __Global.SSH_EXT_COPY_DATA))
			{
				return result;
			}
			nPos = 0;
			nLength = FExtData != null ? FExtData.Length : 0;
			try
			{
				// Handles are opaque bytes, so they are read raw with no string decoding.
				FReadHandle = SBSSHUtils.__Global.ReadBuffer( FExtData, nPos, nLength);
				//// increment the position pointer
				nLength1 = (int)(4 + SBSSHUtils.__Global.ReadLength( FExtData, nPos, nLength));
				nPos += nLength1;
				// After a handle comes an 8-byte offset, so nPos moves by the handle's 4+length
				// and then by 8.
				FReadOffset = SBSSHUtils.__Global.ReadUINT64( FExtData, nPos, nLength);
				nPos += 8;
				FWriteHandle = SBSSHUtils.__Global.ReadBuffer( FExtData, nPos, nLength);
				//// increment the position pointer
				nLength1 = (int)(4 + SBSSHUtils.__Global.ReadLength( FExtData, nPos, nLength));
				nPos += nLength1;
				FWriteOffset = SBSSHUtils.__Global.ReadUINT64( FExtData, nPos, nLength);
				nPos += 8;
				// The final 8-byte count ends the payload, so no position update follows.
				FDataLength = SBSSHUtils.__Global.ReadUINT64( FExtData, nPos, nLength);
				result = true;
			}
			catch (Exception E)
			{
				if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
					throw;
			}
			return result;
		}

		/// <summary>
		/// Writes the fields in the order that LoadFromBuffer reads them, so saving and reloading
		/// gives back the same values.
		/// </summary>
		public override void SaveToBuffer()
		{
			byte[][] bufs = new byte[ 5][];
			FExtType = __Global.SSH_EXT_COPY_DATA;
			bufs[0] = SBSSHUtils.__Global.WriteString( FReadHandle, false);
			bufs[1] = SBUtils.__Global.GetBytes64( FReadOffset);
			bufs[2] = SBSSHUtils.__Global.WriteString( FWriteHandle, false);
			bufs[3] = SBUtils.__Global.GetBytes64( FWriteOffset);
			bufs[4] = SBUtils.__Global.GetBytes64( FDataLength);
			//// encode all the data
			FExtData = SBUtils.__Global.SBConcatMultipleArrays(bufs[0], bufs[1], bufs[2], bufs[3], bufs[4]);
			for( int i = 0; i <= 4; i++)
			{
				SBUtils.__Global.ReleaseArray(ref(bufs[i]));
			}
		}

		public byte[] ReadHandle
		{
			get { return FReadHandle; }
		}

		public long ReadOffset
		{
			get { return FReadOffset; }
		}

		public byte[] WriteHandle
		{
			get { return FWriteHandle; }
		}

		public long WriteOffset
		{
			get { return FWriteOffset; }
		}

		public long DataLength
		{
			get { return FDataLength; }
		}

	}
	
	/// <summary>
	/// Plain mutable holder for one access-control entry: its type, flags, mask and raw principal
	/// bytes.
	/// </summary>
	public class TSBSftpACE : SBBaseClasses.TSBDisposableBase
	{
		internal int FACEType;
		internal int FACEFlags;
		internal int FACEMask;
		internal byte[] FWho ;

		public override void Destroy()
		{
			// Only FWho needs releasing; the integer fields need no cleanup.
			SBUtils.__Global.ReleaseArray(ref FWho);
			base.Destroy();
		}

		public int ACEType
		{
			get { return FACEType; }
			set { FACEType = value; }
		}

		public int ACEFlags
		{
			get { return FACEFlags; }
			set { FACEFlags = value; }
		}

		public int ACEMask
		{
			get { return FACEMask; }
			set { FACEMask = value; }
		}

		public byte[] Who
		{
			get { return FWho; }
			set { FWho = value; }
		}

	}
	/// <summary>
	/// State of one block in a transfer: its id, starting index, file offset, size, cached bytes
	/// and progress state.
	/// </summary>
	public class TElSftpTransferBlock : SBBaseClasses.TSBDisposableBase
	{
		protected internal uint FId;
		protected internal int FStartIndex;
		protected internal long /* xx TElSftpFileSize */ FOffset;
		protected internal long /* UInt64 */ FSize;
		protected internal byte[] FCache ;
		protected internal TSBSftpTransferBlockState FState;
		public override void Destroy()
		{
			// Frees the cached block data when the block is disposed.
			SBUtils.__Global.ReleaseArray( ref FCache);
			base.Destroy();
		}

	}
	/// <summary>
	/// Same kind of id-and-state record as a transfer block, but it carries a file name instead of
	/// data.
	/// </summary>
	public class TElSftpRemovalTarget : SBBaseClasses.TSBDisposableBase
	{
		protected internal uint FId;
		protected internal string FName;
		protected internal TSBSftpTransferBlockState FState;
	}
}
namespace SBSSHBaseClient
{
	public class EElSSHBaseClientError : SBSocketClient.EElSocketClientError
	{
		/// <summary>
		/// Passes the message straight to the socket-client error base.
		/// </summary>
		public EElSSHBaseClientError(string AMessage): base(AMessage)
		{
		}

		/// <summary>
		/// Passes an error code and a format string with one integer parameter to the base
		/// constructor.
		/// </summary>
		public EElSSHBaseClientError(int AErrorCode, string AMessageFormat, int Param1): base(AErrorCode, AMessageFormat, Param1)
		{
		}

	}
}
