/*
 * Models ZIP records that parse themselves from an input spool and write themselves out through
 * DoWrite: the ZIP64 end-of-central-directory locator, the data descriptor, and opaque extra-field
 * and NTFS tag payloads. Loading calls Load to set how many body bytes are needed, then
 * DataAvailable as bytes arrive. BodyLoaded decodes the fields once the spool holds exactly that
 * many. Saving builds the record in FInputSpool, writes it, and empties the spool again. Assign
 * copies fields from another instance of the same type and otherwise throws EElZipError, after the
 * base class has already taken its share.
 */
using System;
using SBUtils;
using SBZipUtils;
using static SBUtils.__Global;
using static SBZipUtils.__Global;

namespace SBZipEntities
{
	public class TElZip64EndOfCentralDirectoryLocator : TElZipEntity
	{
		protected uint FDiskNumber;
		protected ulong FOffset;
		protected uint FTotalDiskCount;


		/// <summary>
		/// 16 bytes: disk number, 8-byte offset and disk count, without the 4-byte signature.
		/// </summary>
		protected override uint GetBodySize()
		{
			uint result;

			result = 16;
			return result;
		}


		protected override void BodyLoaded()
		{
			// Little-endian layout: disk number at 0, offset at 4, total disk count at 12.
			FDiskNumber = BufferToUINT32(FInputSpool, 0);
			FOffset = BufferToUINT64(FInputSpool, 4);
			FTotalDiskCount = BufferToUINT32(FInputSpool, 12);
			base.BodyLoaded();
		}


		public TElZip64EndOfCentralDirectoryLocator() : base()
		{

		}


		public override void Assign(TElZipEntity Source)
		{
			base.Assign(Source);
			if (!(Source is TElZip64EndOfCentralDirectoryLocator))
				throw new EElZipError("Invalid type cast");
			else
			{
				FDiskNumber = ((TElZip64EndOfCentralDirectoryLocator)(Source)).FDiskNumber;
				FOffset = ((TElZip64EndOfCentralDirectoryLocator)(Source)).FOffset;
				FTotalDiskCount = ((TElZip64EndOfCentralDirectoryLocator)(Source)).FTotalDiskCount;
			}
		}


		public override void Load(object UserData)
		{
			base.Load(UserData);
			FBytesNeeded = 16;
		}


		public override void Save(object UserData)
		{
			// The saved form is 20 bytes, the 4-byte signature constant followed by the 16-byte
			// body, while Load expects only the body.
			SetLength(ref FInputSpool, 20);
			UINT32ToBuffer(ref FInputSpool, 0, 117853008);
			UINT32ToBuffer(ref FInputSpool, 4, FDiskNumber);
			UINT64ToBuffer(ref FInputSpool, 8, FOffset);
			UINT32ToBuffer(ref FInputSpool, 16, FTotalDiskCount);
			DoWrite(FInputSpool, 0, FInputSpool == null ? 0 : FInputSpool.Length);
            // The spool is also used for loading, so it is emptied after the write.
            SetLength(ref FInputSpool, 0);
		}


		public override void DataAvailable()
		{
			base.DataAvailable();
			if (FDataInSpool == FBytesNeeded)
				BodyLoaded();
		}


		public uint DiskNumber
		{
			set
			{
				FDiskNumber = value;
			}
		}

		public ulong Offset
		{
			get
			{
				return FOffset;
			}
			set
			{
				FOffset = value;
			}
		}

		public uint TotalDiskCount
		{
			set
			{
				FTotalDiskCount = value;
			}
		}
	}


	public class TElZipDataDescriptor : TElZipEntity
	{
		protected uint FCRC32;
		protected ulong FCompressedSize;
		protected ulong FOriginalSize;
		protected bool FWriteSignature;


		/// <summary>
		/// The signature adds 4 bytes. The rest is the CRC plus two sizes: 4+8+8 = 20 bytes with
		/// ZIP64, or 4+4+4 = 12 without.
		/// </summary>
		protected override uint GetBodySize()
		{
			uint result;

			result = 0;
			if (FWriteSignature)
				result += 4;
			if (FZip64Used)
				result += 20;
			else
				result += 12;
			return result;
		}


		protected override void BodyLoaded()
		{
			FCRC32 = BufferToUINT32(FInputSpool, 0);
			// Sizes are 4-byte fields without ZIP64 and 8-byte fields with it, so the original
			// size sits at offset 8 or 12.
			if (!FZip64Used)
			{
				FCompressedSize = BufferToUINT32(FInputSpool, 4);
				FOriginalSize = BufferToUINT32(FInputSpool, 8);
			}
			else
			{
				FCompressedSize = BufferToUINT64(FInputSpool, 4);
				FOriginalSize = BufferToUINT64(FInputSpool, 12);
			}
			base.BodyLoaded();
		}


		public TElZipDataDescriptor() : base()
		{
			FWriteSignature = false;
		}


		public override void Assign(TElZipEntity Source)
		{
			base.Assign(Source);
			if (!(Source is TElZipDataDescriptor))
				throw new EElZipError("Invalid type cast");
			else
			{
				FCRC32 = ((TElZipDataDescriptor)(Source)).FCRC32;
				FCompressedSize = ((TElZipDataDescriptor)(Source)).FCompressedSize;
				FOriginalSize = ((TElZipDataDescriptor)(Source)).FOriginalSize;
				FWriteSignature = ((TElZipDataDescriptor)(Source)).FWriteSignature;
			}
		}


		public override void Load(object UserData)
		{
			base.Load(UserData);
			// Whether a signature is present is not known yet; DataAvailable detects it and sets
			// this flag.
			FWriteSignature = false;
			if (FZip64Used)
				FBytesNeeded = 20;
			else
				FBytesNeeded = 12;
		}


		public override void Save(object UserData)
		{
			int SignatureLen;

			if (FWriteSignature)
			{
				SignatureLen = 4;
				SetLength(ref FInputSpool, 4);
				UINT32ToBuffer(ref FInputSpool, 0, 134695760);
			}
			else
				SignatureLen = 0;
			if (FZip64Used)
			{
				SetLength(ref FInputSpool, SignatureLen + 20);
				UINT32ToBuffer(ref FInputSpool, SignatureLen, FCRC32);
				UINT64ToBuffer(ref FInputSpool, SignatureLen + 4, FCompressedSize);
				UINT64ToBuffer(ref FInputSpool, SignatureLen + 12, FOriginalSize);
			}
			else
			{
				SetLength(ref FInputSpool, SignatureLen + 12);
				UINT32ToBuffer(ref FInputSpool, SignatureLen, FCRC32);
				// Without ZIP64 the sizes are cut to their low 32 bits.
				UINT32ToBuffer(ref FInputSpool, SignatureLen + 4, (uint)FCompressedSize);
				UINT32ToBuffer(ref FInputSpool, SignatureLen + 8, (uint)FOriginalSize);
			}
			DoWrite(FInputSpool, 0, FInputSpool == null ? 0 : FInputSpool.Length);
            SetLength(ref FInputSpool, 0);
		}


		public override void DataAvailable()
		{
			uint Signature;

			base.DataAvailable();
			if (FDataInSpool == FBytesNeeded)
			{
				// Signature detection runs at most once per load: only while the flag is still
				// false and the needed count equals the plain body size.
				if (!FWriteSignature && ((FZip64Used && (FBytesNeeded == 20)) || (!FZip64Used && (FBytesNeeded == 12))))
				{
					Signature = BufferToUINT32(FInputSpool, 0);
					// If the first 4 bytes match, the rest is shifted down and the count drops by
					// 4, so the method waits for 4 more bytes. For example, without ZIP64, 12
					// bytes with a signature leave 8. Once 12 are present again, the flag skips
					// this check and BodyLoaded runs.
					FWriteSignature = Signature == 134695760;
					if (FWriteSignature)
					{
						SBMove(FInputSpool, 4, FInputSpool, 0, (int)(FDataInSpool - 4));
						FDataInSpool = FDataInSpool - 4;
						return;
					}
				}
				BodyLoaded();
			}
		}
	}


	public class TElZipEntityCustomExtension : TElZipEntityExtension
	{
		protected byte[] FExtensionData;


		/// <summary>
		/// Length of the raw payload; an empty array gives 0.
		/// </summary>
		protected override int GetBodySize()
		{
			int result;

			result = FExtensionData == null ? 0 : FExtensionData.Length;
			return result;
		}


		protected override void SetExtensionType(uint Value)
		{
			FExtensionType = Value;
		}


		public TElZipEntityCustomExtension() : base()
		{
			FExtensionType = 0;
			SetLength(ref FExtensionData, 0);
		}


		public override void Destroy()
		{
			ReleaseArray(ref FExtensionData);
			base.Destroy();
		}


		public override void Assign(TElZipEntityExtension Source)
		{
			base.Assign(Source);
			if (!(Source is TElZipEntityCustomExtension))
				throw new EElZipError("Invalid type cast");
			else
			{
				FExtensionType = ((TElZipEntityCustomExtension)(Source)).ExtensionType;
				FExtensionData = CloneArray(((TElZipEntityCustomExtension)(Source)).ExtensionData);
			}
		}


		/// <summary>
		/// Replaces the payload with Size bytes from Buffer at Index, without interpreting them.
		/// </summary>
		public override void LoadFromBuffer(byte[] Buffer, int Index, int Size)
		{
			SetLength(ref FExtensionData, Size);
			SBMove(Buffer, Index, FExtensionData, 0, Size);
		}


		/// <summary>
		/// Two-step size negotiation. If Size is smaller than the payload, nothing is copied, the
		/// method returns false and Size is set to the length needed. Otherwise the payload is
		/// copied at Index and Size is set to its length.
		/// </summary>
		public override bool SaveToBuffer(ref byte[] Buffer, int Index, ref int Size)
		{
			bool result;
			int BodySize;

			BodySize = FExtensionData == null ? 0 : FExtensionData.Length;
			if (Size < BodySize)
			{
				result = false;
				Size = BodySize;
				return result;
			}
			Size = BodySize;
			result = true;
			SBMove(FExtensionData, 0, Buffer, Index, BodySize);
			return result;
		}


		public byte[] ExtensionData
		{
			get
			{
				return FExtensionData;
			}
		}
	}


	/// <summary>
	/// Holds an NTFS tag body as raw bytes and follows the same load, save and size rules as
	/// TElZipEntityCustomExtension.
	/// </summary>
	public class TElZipNTFSCustomTag : TElZipNTFSTag
	{
		protected byte[] FTagData;


		protected override int GetBodySize()
		{
			int result;

			result = FTagData == null ? 0 : FTagData.Length;
			return result;
		}


		protected override void SetTagType(uint Value)
		{
			FTagType = Value;
		}


		public TElZipNTFSCustomTag() : base()
		{
			FTagType = 0;
			SetLength(ref FTagData, 0);
		}


		public override void Destroy()
		{
			ReleaseArray(ref FTagData);
			base.Destroy();
		}


		public override void Assign(TElZipNTFSTag Source)
		{
			base.Assign(Source);
			if (!(Source is TElZipNTFSCustomTag))
				throw new EElZipError("Invalid type cast");
			else
			{
				FTagType = ((TElZipNTFSCustomTag)(Source)).TagType;
				FTagData = CloneArray(((TElZipNTFSCustomTag)(Source)).TagData);
			}
		}


		public override void LoadFromBuffer(byte[] Buffer, int Index, int Size)
		{
			SetLength(ref FTagData, Size);
			SBMove(Buffer, Index, FTagData, 0, Size);
		}


		/// <summary>
		/// For example, Size 4 with a 10-byte tag gives false and Size 10; a retry with 10 copies
		/// the bytes.
		/// </summary>
		public override bool SaveToBuffer(ref byte[] Buffer, int Index, ref int Size)
		{
			bool result;
			int BodySize;

			BodySize = FTagData == null ? 0 : FTagData.Length;
			if (Size < BodySize)
			{
				result = false;
				Size = BodySize;
				return result;
			}
			Size = BodySize;
			result = true;
			SBMove(FTagData, 0, Buffer, Index, BodySize);
			return result;
		}


		public byte[] TagData
		{
			get
			{
				return FTagData;
			}
		}
	}
}
