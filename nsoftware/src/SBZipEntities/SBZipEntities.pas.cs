/*
 * Parses and serializes the bodies of ZIP per-entry extra fields, with one class per field type
 * built on a common extension base whose static CreateByType picks the class from a numeric type
 * ID. Loading goes through LoadFromBuffer(Buffer, Index, Size), which reads fixed-width little
 * integers and byte runs from a slice of the buffer. Saving goes through SaveToBuffer, which first
 * compares the caller's Size with BodySize. When that room is too small it returns false with the
 * required length; otherwise it writes the body and reports the bytes used in Size. The Zip64
 * class decides which fields exist by inspecting, through Owner.Owner, the file header that owns
 * its collection, so its layout changes with that header's values.
 */
using System;

using SBArcBase;
using SBBaseClasses;
using SBZipUtils;
using SBUtils;
using SBZipEntities;
namespace SBZipEntities
{
	/// <summary>
	/// Holds 64-bit sizes, a local header offset and a disk start number that stand in for 32-bit
	/// header fields set to their maximum value. Each Available property reports whether the owning
	/// header's field is at that maximum, and so whether the 64-bit value appears in the body.
	/// </summary>
	public class TElZipEntityZip64InfoExtension : TElZipEntityExtension
	{
		protected UInt64 FOriginalSize;

		protected UInt64 FCompressedSize;

		protected UInt64 FRelativeHeaderOffset;

		protected uint FDiskStart;

		/// <summary>
		/// When true, all four fields are written regardless of availability, giving a 28-byte
		/// body. The constructor and the variable-length load path both set it false.
		/// </summary>
		protected bool FRWAllFields;

		/// <summary>
		/// Size is 28 (8+8+8+4) in all-fields mode, otherwise the sum of the present fields. For
		/// example, a central header with both sizes at uint.MaxValue but a small offset and disk
		/// number gives 8 + 8 = 16.
		/// </summary>
		protected override int GetBodySize()
		{
            TElZipEntityZip64InfoExtension Self = this;

			int result;
			if (FRWAllFields)
				result = 28;
			else
			{
				result = 0;
				if (Self.OriginalSizeAvailable)
					result += 8;

				if (Self.CompressedSizeAvailable)
					result += 8;

				if (Self.RelativeHeaderOffsetAvailable)
					result += 8;

				if (Self.DiskStartAvailable)
					result += 4;

			}

			return result;
		}

		/// <summary>
		/// Returns the owning header's 32-bit original size, or 0 when the owner is neither header
		/// type. LoadFromBuffer compares it with a 64-bit value found where no field was flagged.
		/// </summary>
		protected uint GetOwnerOriginalSize()
		{
            TElZipEntityZip64InfoExtension Self = this;

			uint result;
			if (Self.Owner.Owner is TElZipLocalFileHeader)
				result = (Self.Owner.Owner as TElZipLocalFileHeader).OriginalSize;
			else if (Self.Owner.Owner is TElZipCentralFileHeader)
				result = (Self.Owner.Owner as TElZipCentralFileHeader).OriginalSize;
			else
				result = 0;

			return result;
		}

		protected uint GetOwnerCompressedSize()
		{
            TElZipEntityZip64InfoExtension Self = this;

			uint result;
			if (Self.Owner.Owner is TElZipLocalFileHeader)
				result = (Self.Owner.Owner as TElZipLocalFileHeader).CompressedSize;
			else if (Self.Owner.Owner is TElZipCentralFileHeader)
				result = (Self.Owner.Owner as TElZipCentralFileHeader).CompressedSize;
			else
				result = 0;

			return result;
		}

		/// <summary>
		/// Only a central file header carries a local header offset, so a local header owner yields
		/// 0 here and never makes the offset available.
		/// </summary>
		protected uint GetOwnerRelativeHeaderOffset()
		{
            TElZipEntityZip64InfoExtension Self = this;

			uint result;
			if (Self.Owner.Owner is TElZipCentralFileHeader)
				result = (Self.Owner.Owner as TElZipCentralFileHeader).LocalHeaderOffset;
			else
				result = 0;

			return result;
		}

		protected uint GetOwnerDiskStart()
		{
            TElZipEntityZip64InfoExtension Self = this;

			uint result;
			if (Self.Owner.Owner is TElZipCentralFileHeader)
				result = (Self.Owner.Owner as TElZipCentralFileHeader).DiskNumberStart;
			else
				result = 0;

			return result;
		}

		/// <summary>
		/// A field is present in the body exactly when the owner's 32-bit field holds
		/// uint.MaxValue. The same test is used for compressed size and offset, while disk start
		/// uses 65535, the top of a 16-bit value.
		/// </summary>
		protected bool GetOriginalSizeAvailable()
		{
            TElZipEntityZip64InfoExtension Self = this;

			bool result;
			if (Self.Owner.Owner is TElZipLocalFileHeader)
				result = (Self.Owner.Owner as TElZipLocalFileHeader).OriginalSize == uint.MaxValue;
			else if (Self.Owner.Owner is TElZipCentralFileHeader)
				result = (Self.Owner.Owner as TElZipCentralFileHeader).OriginalSize == uint.MaxValue;
			else
				result = false;

			return result;
		}

		protected bool GetCompressedSizeAvailable()
		{
            TElZipEntityZip64InfoExtension Self = this;

			bool result;
			if (Self.Owner.Owner is TElZipLocalFileHeader)
				result = (Self.Owner.Owner as TElZipLocalFileHeader).CompressedSize == uint.MaxValue;
			else if (Self.Owner.Owner is TElZipCentralFileHeader)
				result = (Self.Owner.Owner as TElZipCentralFileHeader).CompressedSize == uint.MaxValue;
			else
				result = false;

			return result;
		}

		protected bool GetRelativeHeaderOffsetAvailable()
		{
            TElZipEntityZip64InfoExtension Self = this;

			bool result;
			if (Self.Owner.Owner is TElZipCentralFileHeader)
				result = (Self.Owner.Owner as TElZipCentralFileHeader).LocalHeaderOffset == uint.MaxValue;
			else
				result = false;

			return result;
		}

		protected bool GetDiskStartAvailable()
		{
            TElZipEntityZip64InfoExtension Self = this;

			bool result;
			if (Self.Owner.Owner is TElZipCentralFileHeader)
				result = (Self.Owner.Owner as TElZipCentralFileHeader).DiskNumberStart == 65535;
			else
				result = false;

			return result;
		}

		/// <summary>
		/// Type 1 is the ID CreateByType maps to this class. All values start at zero, and only the
		/// available fields are written.
		/// </summary>
		public TElZipEntityZip64InfoExtension()
		{
			FOriginalSize = 0;
			FCompressedSize = 0;
			FRelativeHeaderOffset = 0;
			FDiskStart = 0;
			FExtensionType = 1;
			FRWAllFields = false;
		}

		/// <summary>
		/// Copies the four values but not FRWAllFields, so the copy's body layout follows its own
		/// owner's header and its own mode.
		/// </summary>
		public override void Assign(TElZipEntityExtension Source)
		{
			base.Assign(Source);
			if (!(Source is TElZipEntityZip64InfoExtension))
				throw new EElZipError("Invalid type cast");

			FOriginalSize = (Source as TElZipEntityZip64InfoExtension).OriginalSize;
			FCompressedSize = (Source as TElZipEntityZip64InfoExtension).CompressedSize;
			FRelativeHeaderOffset = (Source as TElZipEntityZip64InfoExtension).RelativeHeaderOffset;
			FDiskStart = (Source as TElZipEntityZip64InfoExtension).DiskStart;
		}

		/// <summary>
		/// Reads the body at Index. A 28-byte body is taken as all four fields in fixed order; any
		/// other size is read as only the fields the owner marks available, in the same order.
		/// </summary>
		public override void LoadFromBuffer(byte[] Buffer, int Index, int Size)
		{
            TElZipEntityZip64InfoExtension Self = this;

			if (Size == 28)
			{
				FOriginalSize = SBZipUtils.__Global.BufferToUINT64(Buffer, Index);
				Index += 8;
				FCompressedSize = SBZipUtils.__Global.BufferToUINT64(Buffer, Index);
				Index += 8;
				FRelativeHeaderOffset = SBZipUtils.__Global.BufferToUINT64(Buffer, Index);
				Index += 8;
				FDiskStart = SBZipUtils.__Global.BufferToUINT32(Buffer, Index);
			}
			else
			{
				// In this path each slot is read only if at least 8 bytes (4 for disk start)
				// remain, counting from the body start.
				FRWAllFields = false;
				// Keeps the body start so that Index - fieldSize is the number of bytes consumed
				// so far.
				int fieldSize = Index;
				if (Index - fieldSize + 8 <= Size)
				{
					UInt64 fieldValue = SBZipUtils.__Global.BufferToUINT64(Buffer, Index);
					// When the owner does not flag this field, the 64-bit value is still skipped
					// if it equals the header's own 32-bit value. For example, owner original size
					// 500 with a stored 500 advances Index by 8 without storing anything. A
					// different value leaves Index unchanged, so the next field is read from the
					// same place.
					if (Self.OriginalSizeAvailable)
					{
						FOriginalSize = fieldValue;
						Index += 8;
					}
					else
					{
						uint smallFieldValue = Self.GetOwnerOriginalSize();
						if (smallFieldValue == fieldValue)
							Index += 8;

					}
				}

				if (Index - fieldSize + 8 <= Size)
				{
					UInt64 fieldValue = SBZipUtils.__Global.BufferToUINT64(Buffer, Index);
					if (Self.CompressedSizeAvailable)
					{
						FCompressedSize = fieldValue;
						Index += 8;
					}
					else
					{
						uint smallFieldValue = Self.GetOwnerCompressedSize();
						if (smallFieldValue == fieldValue)
							Index += 8;

					}
				}

				if (Index - fieldSize + 8 <= Size)
				{
					UInt64 fieldValue = SBZipUtils.__Global.BufferToUINT64(Buffer, Index);
					if (Self.RelativeHeaderOffsetAvailable)
					{
						FRelativeHeaderOffset = fieldValue;
						Index += 8;
					}
					else
					{
						uint smallFieldValue = Self.GetOwnerRelativeHeaderOffset();
						if (smallFieldValue == fieldValue)
							Index += 8;

					}
				}

				// Disk start is a 4-byte field, held as UInt64 here only so it can be compared
				// with the owner's value. It is cast back to uint when stored.
				if (Index - fieldSize + 4 <= Size)
				{
					UInt64 fieldValue = SBZipUtils.__Global.BufferToUINT32(Buffer, Index);
					if (Self.DiskStartAvailable)
					{
						FDiskStart = (uint)fieldValue;
						Index += 4;
					}
					else
					{
						uint smallFieldValue = Self.GetOwnerDiskStart();
						if (smallFieldValue == fieldValue)
							Index += 4;

					}
				}

			}

		}

		/// <summary>
		/// Writes fields in the same order the load reads them. Size on entry is the room available
		/// at Index, and on success it becomes BodySize.
		/// </summary>
		public override bool SaveToBuffer(ref byte[] Buffer, int Index, ref int Size)
		{
            TElZipEntityZip64InfoExtension Self = this;

			int bodySize = Self.BodySize;
			bool result;
			// Too small a buffer is not an error: returning false with Size set to the needed
			// length lets the caller grow the buffer and call again.
			if (Size < bodySize)
			{
				result = false;
				Size = bodySize;
				return result;
			}

			// In all-fields mode every field is written; otherwise only the ones the owner flags,
			// which keeps the written length equal to BodySize.
			if (!FRWAllFields ? Self.OriginalSizeAvailable : true)
			{
				SBZipUtils.__Global.UINT64ToBuffer(ref Buffer, Index, FOriginalSize);
				Index += 8;
			}

			if (!FRWAllFields ? Self.CompressedSizeAvailable : true)
			{
				SBZipUtils.__Global.UINT64ToBuffer(ref Buffer, Index, FCompressedSize);
				Index += 8;
			}

			if (!FRWAllFields ? Self.RelativeHeaderOffsetAvailable : true)
			{
				SBZipUtils.__Global.UINT64ToBuffer(ref Buffer, Index, FRelativeHeaderOffset);
				Index += 8;
			}

			// Index is not advanced after the last field, since nothing follows it.
			if (!FRWAllFields ? Self.DiskStartAvailable : true)
				SBZipUtils.__Global.UINT32ToBuffer(ref Buffer, Index, FDiskStart);

			result = true;
			Size = bodySize;
			return result;
		}

		public UInt64 OriginalSize
		{
			get
			{
				return FOriginalSize;
			}
			set
			{
				FOriginalSize = value;
			}
		}

		public bool OriginalSizeAvailable
		{
			get
			{
                TElZipEntityZip64InfoExtension Self = this;

				return Self.GetOriginalSizeAvailable();
			}
		}

		public UInt64 CompressedSize
		{
			get
			{
				return FCompressedSize;
			}
			set
			{
				FCompressedSize = value;
			}
		}

		public bool CompressedSizeAvailable
		{
			get
			{
                TElZipEntityZip64InfoExtension Self = this;

				return Self.GetCompressedSizeAvailable();
			}
		}

		public UInt64 RelativeHeaderOffset
		{
			get
			{
				return FRelativeHeaderOffset;
			}
			set
			{
				FRelativeHeaderOffset = value;
			}
		}

		public bool RelativeHeaderOffsetAvailable
		{
			get
			{
                TElZipEntityZip64InfoExtension Self = this;

				return Self.GetRelativeHeaderOffsetAvailable();
			}
		}

		/// <summary>
		/// Read-only from outside; it changes only through LoadFromBuffer and Assign.
		/// </summary>
		public uint DiskStart
		{
			get
			{
				return FDiskStart;
			}
		}

		public bool DiskStartAvailable
		{
			get
			{
                TElZipEntityZip64InfoExtension Self = this;

				return Self.GetDiskStartAvailable();
			}
		}
	}

	/// <summary>
	/// Base of every extra-field class. It stores the numeric type and the owning collection, and
	/// its virtual members give an empty body that reads nothing and refuses to save.
	/// </summary>
	public class TElZipEntityExtension : TSBDisposableBase
	{
		/// <summary>
		/// Numeric ID of the field. Subclasses set it in their constructors, and the base getter
		/// returns it unchanged.
		/// </summary>
		protected uint FExtensionType;
		
		/// <summary>
		/// Collection holding this extension, whose own Owner may be a file header that the Zip64
		/// class inspects. It is cleared in Destroy.
		/// </summary>
		protected TElZipEntityExtensions FOwner;

		protected virtual int GetBodySize()
		{
			int result = 0;
			return result;
		}

		protected virtual uint GetExtensionType()
		{
			uint result = FExtensionType;
			return result;
		}

		/// <summary>
		/// Does nothing here, so setting ExtensionType on a class that does not override this
		/// leaves the type chosen by its constructor.
		/// </summary>
		protected virtual void SetExtensionType(uint Value)
		{
		}

		public TElZipEntityExtension()
		{
			FExtensionType = 0;
			FOwner = null;
		}

		public override void Destroy()
		{
			FOwner = null;
			base.Destroy();
		}

		/// <summary>
		/// Maps a type ID read from an archive to the matching class. For example, 21589 yields the
		/// extended timestamp class, whose constructor already sets that type.
		/// </summary>
		public static TElZipEntityExtension CreateByType(uint ExtensionType)
		{
			TElZipEntityExtension result;
			switch (ExtensionType)
			{
				case 1: // 0x00000001
					result = new TElZipEntityZip64InfoExtension();
					break;
				case 23: // 0x00000017
					result = new TElZipEntityStrongEncryptionExtension();
					break;
				case 39169: // 0x00009901
					result = new TElZipEntityWinZipAESExtension();
					break;
				case 20: // 0x00000014
					result = new TElZipEntityCertificateStoreExtension();
					break;
				case 21: // 0x00000015
					result = new TElZipEntitySignatureExtension();
					break;
				case 22: // 0x00000016
					result = new TElZipEntityCentralDirSignatureExtension();
					break;
				case 22613: // 0x00005855
					result = new TElZipEntityUnix1Extension();
					break;
				case 30805: // 0x00007855
					result = new TElZipEntityUnix2Extension();
					break;
				case 21589: // 0x00005455
					result = new TElZipEntityExtendedTimestampExtension();
					break;
				case 28789: // 0x00007075
					result = new TElZipEntityUTF8FileNameExtension();
					break;
				case 30837: // 0x00007875
					result = new TElZipEntityUIDAndGIDExtension();
					break;
				case 10: // 0x0000000A
					result = new TElZipEntityNTFSExtension();
					break;
				// Any ID not listed becomes a custom extension that carries the given type.
				default:
					result = new TElZipEntityCustomExtension();
					(result as TElZipEntityCustomExtension).ExtensionType = ExtensionType;
					break;
			}

			return result;
		}

		/// <summary>
		/// Only checks the type; subclasses call this first and then copy their own fields.
		/// </summary>
		public virtual void Assign(TElZipEntityExtension Source)
		{
			if (!(Source is TElZipEntityExtension))
				throw new EElZipError("Invalid type cast");

		}

		public virtual void LoadFromBuffer(byte[] Buffer, int Index, int Size)
		{
		}

		/// <summary>
		/// Returns false with Size 0, so a type that does not override saving writes nothing.
		/// </summary>
		public virtual bool SaveToBuffer(ref byte[] Buffer, int Index, ref int Size)
		{
			Size = 0;
			bool result = false;
			return result;
		}

		public int BodySize
		{
			get
			{
				return GetBodySize();
			}
		}

		public uint ExtensionType
		{
			get
			{
				return GetExtensionType();
			}
			set
			{
				SetExtensionType(value);
			}
		}

		public TElZipEntityExtensions Owner
		{
			get
			{
				return FOwner;
			}
			set
			{
				FOwner = value;
			}
		}
	}

	/// <summary>
	/// Holds a one-byte version, a CRC-32 and raw file name bytes. CRC32Valid records whether, at
	/// load time, the stored CRC matched the one computed over the name.
	/// </summary>
	public class TElZipEntityUTF8FileNameExtension : TElZipEntityExtension
	{
		protected uint FVersion;
		
		protected uint FCRC32;
		
		protected byte[] FFileName;
		
		protected bool FCRC32Valid;

		/// <summary>
		/// One version byte plus four CRC bytes precede the name, so a 10-byte name gives 15.
		/// </summary>
		protected override int GetBodySize()
		{
			int result = 5 + (FFileName != null ? FFileName.Length : 0);
			return result;
		}

		public TElZipEntityUTF8FileNameExtension()
		{
			FExtensionType = 28789;
			FVersion = 1;
			FCRC32 = 0;
			FFileName = SBUtils.__Global.EmptyArray();
			// A new instance has no loaded CRC to compare, so it counts as valid.
			FCRC32Valid = true;
		}

		public override void Destroy()
		{
			SBUtils.__Global.ReleaseArray(ref FFileName);
			base.Destroy();
		}

		public override void Assign(TElZipEntityExtension Source)
		{
			base.Assign(Source);
			if (!(Source is TElZipEntityUTF8FileNameExtension))
				throw new EElZipError("Invalid type cast");

			FVersion = (Source as TElZipEntityUTF8FileNameExtension).Version;
			FCRC32 = (Source as TElZipEntityUTF8FileNameExtension).CRC32;
			FFileName = SBUtils.__Global.CloneArray((Source as TElZipEntityUTF8FileNameExtension).FileName);
		}

		public override void LoadFromBuffer(byte[] Buffer, int Index, int Size)
		{
			// Anything shorter cannot hold the version and CRC; exactly 5 bytes loads an empty
			// name.
			if (Size < 5)
				throw new EElZipError("Extensions parsing error");

			FVersion = Buffer[Index];
			Index++;
			Size--;
			FCRC32 = SBZipUtils.__Global.BufferToUINT32(Buffer, Index);
			Index += 4;
			Size -= 4;
			SBUtils.__Global.SetLength(ref FFileName, Size);
			SBUtils.__Global.SBMove(Buffer, Index, FFileName, 0, Size);
			// The running CRC starts at all ones, and the result is inverted by XOR with the same
			// mask before comparing.
			uint initMask = unchecked((uint)(-1));
			uint calcCRC32 = SBCRC.__Global.CRC32(FFileName, FFileName != null ? FFileName.Length : 0, unchecked((int)(initMask))) ^ initMask;
			// A mismatch does not throw, so callers must check CRC32Valid.
			FCRC32Valid = FCRC32 == calcCRC32;
		}

		public override bool SaveToBuffer(ref byte[] Buffer, int Index, ref int Size)
		{
            TElZipEntityUTF8FileNameExtension Self = this;

			bool result;
			if (Size < Self.BodySize)
			{
				result = false;
				Size = Self.BodySize;
				return result;
			}

			// Only the low byte of FVersion is written, followed by the stored CRC, which is not
			// recomputed from FFileName.
			Buffer[Index] = (byte)FVersion;
			SBZipUtils.__Global.UINT32ToBuffer(ref Buffer, Index + 1, FCRC32);
			SBUtils.__Global.SBMove(FFileName, 0, Buffer, Index + 5, FFileName != null ? FFileName.Length : 0);
			result = true;
			Size = Self.BodySize;
			return result;
		}

		public uint Version
		{
			get
			{
				return FVersion;
			}
		}

		public uint CRC32
		{
			get
			{
				return FCRC32;
			}
		}

		public bool CRC32Valid
		{
			get
			{
				return FCRC32Valid;
			}
		}

		public byte[] FileName
		{
			get
			{
				return FFileName;
			}
		}
	}

	/// <summary>
	/// Holds a flag byte and up to three Unix times. Flag bits 1, 2 and 4 mark modify, access and
	/// create times, which appear in that order in the body.
	/// </summary>
	public class TElZipEntityExtendedTimestampExtension : TElZipEntityExtension
	{
		protected byte FFlags;

		protected uint FModifyTime;

		protected uint FAccessTime;

		protected uint FCreateTime;

		protected uint FOtherTime;

		/// <summary>
		/// True when the loaded body ended after the modify time. Access and create times then
		/// count as unavailable, so BodySize and SaveToBuffer cover at most the flag byte and the
		/// modify time.
		/// </summary>
		protected bool FCentralHeader;

		/// <summary>
		/// Modify time depends on bit 1 alone, even in central-header mode.
		/// </summary>
		protected bool GetModifyTimeAvailable()
		{
			bool result = (FFlags & 1) == 1;
			return result;
		}

		protected void SetModifyTimeAvailable(bool Value)
		{
			if (Value)
				FFlags |= 1;
			else
				FFlags = (byte)(FFlags & (~1));

		}

		protected bool GetAccessTimeAvailable()
		{
			bool result = ((FFlags & 2) == 2) && !FCentralHeader;
			return result;
		}

		protected void SetAccessTimeavailable(bool Value)
		{
			if (Value)
				FFlags |= 2;
			else
				FFlags = (byte)(FFlags & (~2));

		}

		protected bool GetCreateTimeAvailable()
		{
			bool result = ((FFlags & 4) == 4) && !FCentralHeader;
			return result;
		}

		protected void SetCreateTimeavailable(bool Value)
		{
			if (Value)
				FFlags |= 4;
			else
				FFlags = (byte)(FFlags & (~4));

		}

		/// <summary>
		/// One flag byte plus four bytes per available time: flags 7 in a local body give 13, and
		/// the same flags with FCentralHeader set give 5.
		/// </summary>
		protected override int GetBodySize()
		{
            TElZipEntityExtendedTimestampExtension Self = this;

			int result = 1;
			if (Self.ModifyTimeAvailable)
				result += 4;

			if (Self.AccessTimeAvailable)
				result += 4;

			if (Self.CreateTimeAvailable)
				result += 4;

			return result;
		}

		/// <summary>
		/// Starts with all three times flagged and filled with the current time, local or UTC
		/// according to the global setting read from SBArcBase.
		/// </summary>
		public TElZipEntityExtendedTimestampExtension()
		{
			FExtensionType = 21589;
			FFlags = 7;
			if (!SBArcBase.__Global.GetUseUTCTimeInNewEntries())
			{
				FModifyTime = (uint)SBUtils.__Global.DateTimeToUnixTime(SBUtils.__Global.DateTimeNow());
				FAccessTime = (uint)SBUtils.__Global.DateTimeToUnixTime(SBUtils.__Global.DateTimeNow());
				FCreateTime = (uint)SBUtils.__Global.DateTimeToUnixTime(SBUtils.__Global.DateTimeNow());
			}
			else
			{
				FModifyTime = (uint)SBUtils.__Global.DateTimeToUnixTime(SBUtils.__Global.DateTimeUtcNow());
				FAccessTime = (uint)SBUtils.__Global.DateTimeToUnixTime(SBUtils.__Global.DateTimeUtcNow());
				FCreateTime = (uint)SBUtils.__Global.DateTimeToUnixTime(SBUtils.__Global.DateTimeUtcNow());
			}

			FCentralHeader = false;
		}

		/// <summary>
		/// FOtherTime is not copied.
		/// </summary>
		public override void Assign(TElZipEntityExtension Source)
		{
			base.Assign(Source);
			if (!(Source is TElZipEntityExtendedTimestampExtension))
				throw new EElZipError("Invalid type cast");

			FFlags = (Source as TElZipEntityExtendedTimestampExtension).FFlags;
			FModifyTime = (Source as TElZipEntityExtendedTimestampExtension).FModifyTime;
			FAccessTime = (Source as TElZipEntityExtendedTimestampExtension).FAccessTime;
			FCreateTime = (Source as TElZipEntityExtendedTimestampExtension).FCreateTime;
			FCentralHeader = (Source as TElZipEntityExtendedTimestampExtension).FCentralHeader;
		}

		/// <summary>
		/// The length tells local bodies from central ones: after the flag byte and the optional
		/// modify time, a body with no bytes left is treated as central.
		/// </summary>
		public override void LoadFromBuffer(byte[] Buffer, int Index, int Size)
		{
			if (Size < 1)
				throw new EElZipError("Extensions parsing error");

			FFlags = Buffer[Index];
			int srcIndex = Index + 1;
			if ((FFlags & 1) == 1)
			{
				if (Size < 5)
					throw new EElZipError("Extensions parsing error");

				FModifyTime = SBZipUtils.__Global.BufferToUINT32(Buffer, srcIndex);
				srcIndex += 4;
			}

			// Example: flags 7 with Size 5 sets FCentralHeader and stops, while flags 7 with Size
			// 13 reads all three times.
			if (srcIndex - Index == Size)
				FCentralHeader = true;
			else
			{
				FCentralHeader = false;
				// Each later time needs four more bytes, measured from Index. A body that sets the
				// flag but is cut short throws instead of reading past its end.
				if ((FFlags & 2) == 2)
				{
					if (Size < srcIndex + 4 - Index)
						throw new EElZipError("Extensions parsing error");

					FAccessTime = SBZipUtils.__Global.BufferToUINT32(Buffer, srcIndex);
					srcIndex += 4;
				}

				if ((FFlags & 4) == 4)
				{
					if (Size < srcIndex + 4 - Index)
						throw new EElZipError("Extensions parsing error");

					FCreateTime = SBZipUtils.__Global.BufferToUINT32(Buffer, srcIndex);
					srcIndex += 4;
				}

				// Flag bits above the three known ones cause one more 4-byte value to be read into
				// FOtherTime when room remains, or zero otherwise. This value is never saved.
				if ((FFlags & ~7) != 0)
				{
					if (Size >= srcIndex + 4 - Index)
						FOtherTime = SBZipUtils.__Global.BufferToUINT32(Buffer, srcIndex);
					else
						FOtherTime = 0;

				}
			}
		}

		/// <summary>
		/// Writes the flag byte as loaded or set, then only the available times, so unknown flag
		/// bits pass through while FOtherTime does not.
		/// </summary>
		public override bool SaveToBuffer(ref byte[] Buffer, int Index, ref int Size)
		{
            TElZipEntityExtendedTimestampExtension Self = this;


            int destIndex;
            bool result;
            if (Size < Self.BodySize)
			{
				result = false;
				Size = Self.BodySize;
				return result;
			}

			Buffer[Index] = FFlags;
			destIndex = Index + 1;
			if (Self.ModifyTimeAvailable)
			{
				SBZipUtils.__Global.UINT32ToBuffer(ref Buffer, destIndex, FModifyTime);
				destIndex += 4;
			}

			if (Self.AccessTimeAvailable)
			{
				SBZipUtils.__Global.UINT32ToBuffer(ref Buffer, destIndex, FAccessTime);
				destIndex += 4;
			}

			if (Self.CreateTimeAvailable)
			{
				SBZipUtils.__Global.UINT32ToBuffer(ref Buffer, destIndex, FCreateTime);
				destIndex += 4;
			}

			// Size comes from the write position, which matches BodySize.
			Size = destIndex - Index;
			result = true;
			return result;
		}

		public bool ModifyTimeAvailable
		{
			get
			{
				return GetModifyTimeAvailable();
			}
			set
			{
				SetModifyTimeAvailable(value);
			}
		}

		public bool AccessTimeAvailable
		{
			get
			{
				return GetAccessTimeAvailable();
			}
			set
			{
				SetAccessTimeavailable(value);
			}
		}

		public bool CreateTimeAvailable
		{
			get
			{
				return GetCreateTimeAvailable();
			}
			set
			{
				SetCreateTimeavailable(value);
			}
		}

		public uint ModifyTime
		{
			get
			{
				return FModifyTime;
			}
			set
			{
				FModifyTime = value;
			}
		}

		public uint AccessTime
		{
			get
			{
				return FAccessTime;
			}
			set
			{
				FAccessTime = value;
			}
		}

		public uint CreateTime
		{
			get
			{
				return FCreateTime;
			}
			set
			{
				FCreateTime = value;
			}
		}
	}

	/// <summary>
	/// Holds modify and access times as 32-bit values, plus optional user and group IDs that take
	/// 16 bits each in the body.
	/// </summary>
	public class TElZipEntityUnix1Extension : TElZipEntityExtension
	{
		protected uint FModifyTime;

		protected uint FAccessTime;

		protected uint FUID;

		protected uint FGID;

		protected bool FUIDAndGIDAvailable;

		/// <summary>
		/// Two 4-byte times, plus two 2-byte IDs when present, give 8 or 12.
		/// </summary>
		protected override int GetBodySize()
		{
			int result;
			if (FUIDAndGIDAvailable)
				result = 12;
			else
				result = 8;

			return result;
		}

		public TElZipEntityUnix1Extension()
		{
			FExtensionType = 22613;
			if (!SBArcBase.__Global.GetUseUTCTimeInNewEntries())
			{
				FModifyTime = (uint)SBUtils.__Global.DateTimeToUnixTime(SBUtils.__Global.DateTimeNow());
				FAccessTime = (uint)SBUtils.__Global.DateTimeToUnixTime(SBUtils.__Global.DateTimeNow());
			}
			else
			{
				FModifyTime = (uint)SBUtils.__Global.DateTimeToUnixTime(SBUtils.__Global.DateTimeUtcNow());
				FAccessTime = (uint)SBUtils.__Global.DateTimeToUnixTime(SBUtils.__Global.DateTimeUtcNow());
			}

			FUID = 0;
			FGID = 0;
			FUIDAndGIDAvailable = false;
		}

		public override void Assign(TElZipEntityExtension Source)
		{
			base.Assign(Source);
			if (!(Source is TElZipEntityUnix1Extension))
				throw new EElZipError("Invalid type cast");

			FModifyTime = (Source as TElZipEntityUnix1Extension).FModifyTime;
			FAccessTime = (Source as TElZipEntityUnix1Extension).FAccessTime;
			FUID = (Source as TElZipEntityUnix1Extension).FUID;
			FGID = (Source as TElZipEntityUnix1Extension).FGID;
			FUIDAndGIDAvailable = (Source as TElZipEntityUnix1Extension).FUIDAndGIDAvailable;
		}

		/// <summary>
		/// Only 8- and 12-byte bodies are accepted; any other size throws.
		/// </summary>
		public override void LoadFromBuffer(byte[] Buffer, int Index, int Size)
		{
			if ((Size != 8) && (Size != 12))
				throw new EElZipError("Extensions parsing error");

			FModifyTime = SBZipUtils.__Global.BufferToUINT32(Buffer, Index);
			FAccessTime = SBZipUtils.__Global.BufferToUINT32(Buffer, Index + 4);
			// Whether IDs exist is decided by the body length alone, and SaveToBuffer follows the
			// same flag.
			FUIDAndGIDAvailable = Size > 8;
			if (FUIDAndGIDAvailable)
			{
				// IDs occupy 2 bytes each on disk and are held as uint in memory; saving writes
				// them back as 2 bytes each.
				FUID = SBZipUtils.__Global.BufferToUINT16(Buffer, Index + 8);
				FGID = SBZipUtils.__Global.BufferToUINT16(Buffer, Index + 10);
			}
		}

		/// <summary>
		/// Same protocol as the other classes: returns false with the required size when room is
		/// short.
		/// </summary>
		public override bool SaveToBuffer(ref byte[] Buffer, int Index, ref int Size)
		{
            TElZipEntityUnix1Extension Self = this;

			bool result;
			if (Size < Self.BodySize)
			{
				result = false;
				Size = Self.BodySize;
				return result;
			}

			SBZipUtils.__Global.UINT32ToBuffer(ref Buffer, Index, FModifyTime);
			SBZipUtils.__Global.UINT32ToBuffer(ref Buffer, Index + 4, FAccessTime);
			if (FUIDAndGIDAvailable)
			{
				SBZipUtils.__Global.UINT16ToBuffer(ref Buffer, Index + 8, FUID);
				SBZipUtils.__Global.UINT16ToBuffer(ref Buffer, Index + 10, FGID);
			}

			result = true;
			Size = Self.BodySize;
			return result;
		}

		public uint ModifyTime
		{
			get
			{
				return FModifyTime;
			}
		}

		public uint AccessTime
		{
			get
			{
				return FAccessTime;
			}
		}

		public bool UIDAndGIDAvailable
		{
			get
			{
				return FUIDAndGIDAvailable;
			}
		}

		public uint UID
		{
			get
			{
				return FUID;
			}
		}

		public uint GID
		{
			get
			{
				return FGID;
			}
		}
	}
}
