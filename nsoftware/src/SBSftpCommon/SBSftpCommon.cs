/*
 * Converts between the library's own enumerations and flag sets and the numeric values carried in
 * SFTP packets, and serializes several extended-reply payloads. The static helpers map bits in
 * each direction, turn an attribute object's ACE list into a byte block and back, and convert
 * Unix-epoch seconds plus nanoseconds to and from DateTime. The reply classes share a raw byte
 * buffer, FReplyData, held in the base class: LoadFromBuffer parses it into typed fields and
 * SaveToBuffer rebuilds it from them. Each subclass Assign first makes the source re-serialize,
 * then copies its buffer and parses the copy, so the copy reflects the source's current fields.
 */
using System;
using System.Text;
using SBBaseClasses;
using SBConstants;
using SBStrUtils;
using SBUtils;
using SBLists;
using SBChSConv;

namespace SBSftpCommon
{
	public class __Global
	{

		#region Static methods

		/// <summary>
		/// Replaces whatever the caller's reference pointed to with a new attribute object marked
		/// as a plain file with no attribute bits set; the object passed in is not modified.
		/// </summary>
		public static void WriteDefaultAttributes(ref TElSftpFileAttributes Attributes) { Attributes = new TElSftpFileAttributes(); Attributes.FileType = TSBSftpFileType.ftFile; Attributes.IncludedAttributes = 0; }

		/// <summary>
		/// Wire byte for the realpath control: rcStatIf gives 2 and rcStatAlways gives 3. Every
		/// other value, including rcNoCheck, falls to the default and gives 1.
		/// </summary>
		public static byte RealPathControlToByte(TSBSftpRealpathControl Value)
		{
			byte Result;
			switch (Value)
			{
				case TSBSftpRealpathControl.rcStatIf:
					Result = (byte)(2);
					break;
				
				case TSBSftpRealpathControl.rcStatAlways:
					Result = (byte)(3);
					break;
				
				default:
					Result = (byte)(1);
					break;
			}
			return Result;
		}

		/// <summary>
		/// Inverse of RealPathControlToByte, except that every byte other than 2 or 3 (including 0
		/// and 1) reads back as rcNoCheck.
		/// </summary>
		public static TSBSftpRealpathControl ByteToRealPathControl(byte Value)
		{
			TSBSftpRealpathControl result;
			switch (Value)
			{
				case (byte)(2):
					result = TSBSftpRealpathControl.rcStatIf;
					break;
				
				case (byte)(3):
					result = TSBSftpRealpathControl.rcStatAlways;
					break;
				
				default:
					result = TSBSftpRealpathControl.rcNoCheck;
					break;
			}

			return result;
		}

		/// <summary>
		/// Moves the four local access bits (1, 2, 4, 8) up six places to 64, 128, 256 and 512; any
		/// other input bits are dropped. Example: 3 (read and write) gives 64 | 128 = 192.
		/// </summary>
		public static uint FileOpenAccessToUInt32(int Value)
		{
			uint Result;
			Result = 0;
			if ((1 & Value) == 1)
			{
				Result |= 64;
			}	// pflAccessRead
			if ((2 & Value) == 2)
			{
				Result |= 128;
			}	// pflAccessWrite
			if ((4 & Value) == 4)
			{
				Result |= 256;
			}	// pflAccessAppend
			if ((8 & Value) == 8)
			{
				Result |= 512;
			}	// pflAccessCreateNew

			return Result;
		}

		/// <summary>
		/// Reverse of FileOpenAccessToUInt32: 192 gives 3 again. Bits outside 64..512 are ignored,
		/// so extra wire bits never reach the local value.
		/// </summary>
		public static int UInt32ToFileOpenAccess(uint Value)
		{
			int Result;
			Result = 0;
			if ((Value & 64) != 0)
			{
				Result |= 1;
			}	// pflAccessRead
			if ((Value & 128) != 0)
			{
				Result |= 2;
			}	// pflAccessWrite
			if ((Value & 256) != 0)
			{
				Result |= 4;
			}	// pflAccessAppend
			if ((Value & 512) != 0)
			{
				Result |= 8;
			}	// pflAccessCreateNew
			return Result;
		}

		/// <summary>
		/// Rename flags have the same bit values on both sides, so only the low three bits pass
		/// through. For example, 0x0F gives 7.
		/// </summary>
		public static int UInt32ToRenameFlags(uint Value)
		{
			int Result;
			Result = 0;
			if ((Value & 1) != 0)
			{
				Result |= 1;
			}	// rmOverwrite
			if ((Value & 2) != 0)
			{
				Result |= 2;
			}	// rmAtomic
			if ((Value & 4) != 0)
			{
				Result |= 4;
			}	// rmNative
			return Result;
		}

		/// <summary>
		/// Extension names kept as byte-array constants, each cast from a string literal, so they
		/// can be written or compared as byte strings.
		/// </summary>
		public static readonly SBConstants.TByteArrayConst SSH_EXT_NEWLINE = (SBConstants.TByteArrayConst)("newline");
		public static readonly SBConstants.TByteArrayConst SSH_EXT_NEWLINE_VANDYKE = (SBConstants.TByteArrayConst)("newline@vandyke.com");
		public static readonly SBConstants.TByteArrayConst SSH_EXT_SUPPORTED = (SBConstants.TByteArrayConst)("supported");
		public static readonly SBConstants.TByteArrayConst SSH_EXT_SUPPORTED2 = (SBConstants.TByteArrayConst)("supported2");
		public static readonly SBConstants.TByteArrayConst SSH_EXT_VERSIONS = (SBConstants.TByteArrayConst)("versions");
		public static readonly SBConstants.TByteArrayConst SSH_EXT_VERSION_SELECT = (SBConstants.TByteArrayConst)("version-select");
		public static readonly SBConstants.TByteArrayConst SSH_EXT_FILENAME_CHARSET = (SBConstants.TByteArrayConst)("filename-charset");
		public static readonly SBConstants.TByteArrayConst SSH_EXT_FILENAME_TRANSLATION_CONTROL = (SBConstants.TByteArrayConst)("filename-translation-control");
		public static readonly SBConstants.TByteArrayConst SSH_EXT_TEXTSEEK = (SBConstants.TByteArrayConst)("text-seek");
		public static readonly SBConstants.TByteArrayConst SSH_EXT_VENDOR_ID = (SBConstants.TByteArrayConst)("vendor-id");
		public static readonly SBConstants.TByteArrayConst SSH_EXT_CHECK_FILE = (SBConstants.TByteArrayConst)("check-file");
		public static readonly SBConstants.TByteArrayConst SSH_EXT_CHECK_FILE_HANDLE = (SBConstants.TByteArrayConst)("check-file-handle");
		public static readonly SBConstants.TByteArrayConst SSH_EXT_CHECK_FILE_NAME = (SBConstants.TByteArrayConst)("check-file-name");
		public static readonly SBConstants.TByteArrayConst SSH_EXT_SPACE_AVAILABLE = (SBConstants.TByteArrayConst)("space-available");
		public static readonly SBConstants.TByteArrayConst SSH_EXT_HOME_DIRECTORY = (SBConstants.TByteArrayConst)("home-directory");
		public static readonly SBConstants.TByteArrayConst SSH_EXT_COPY_FILE = (SBConstants.TByteArrayConst)("copy-file");
		public static readonly SBConstants.TByteArrayConst SSH_EXT_COPY_DATA = (SBConstants.TByteArrayConst)("copy-data");
		public static readonly SBConstants.TByteArrayConst SSH_EXT_GET_TEMP_FOLDER = (SBConstants.TByteArrayConst)("get-temp-folder");
		public static readonly SBConstants.TByteArrayConst SSH_EXT_MAKE_TEMP_FOLDER = (SBConstants.TByteArrayConst)("make-temp-folder");
		public static readonly SBConstants.TByteArrayConst SSH_EXT_STATVFS = (SBConstants.TByteArrayConst)("statvfs@openssh.com");

		/// <summary>
		/// Builds the block as a 4-byte ACL flags value, a 4-byte ACE count, and then, for each
		/// ACE, its type, flags and mask as 4-byte values followed by Who written through
		/// WriteString. ReadACL skips Who as a 4-byte length plus its bytes. Example: one ACE whose
		/// Who holds 5 bytes gives 8 + 12 + 4 + 5 = 29 bytes.
		/// </summary>
		internal static byte[] WriteACL(TElSftpFileAttributes Attrs)
		{
			int i;
			byte[] Res, temp, temp2, temp3, temp4, temp5;
			Res = SBUtils.__Global.EmptyArray();
			{
				i = 0;
				// With ACECount 0, stop is -1 and the guard skips the body, so the result is the
				// 8-byte header alone. The guarded do-while acts as a for loop.
				int stop = Attrs.ACECount - 1;
				if (i <= stop)
				{
					do
					{
						temp = Res;
						temp2 = SBUtils.__Global.GetBytes32((uint)(Attrs.get_ACEs(i).ACEType));
						temp3 = SBUtils.__Global.GetBytes32((uint)(Attrs.get_ACEs(i).ACEFlags));
						temp4 = SBUtils.__Global.GetBytes32((uint)(Attrs.get_ACEs(i).ACEMask));
						temp5 = SBSSHUtils.__Global.WriteString(Attrs.get_ACEs(i).Who, false);
						// Each pass concatenates into a new array, and the old accumulated array
						// and the pieces are then released. None of the temporaries is used again
						// after this.
						Res = SBUtils.__Global.SBConcatMultipleArrays(new byte[][] { temp, temp2, temp3, temp4, temp5 });
						SBUtils.__Global.ReleaseArray(ref temp);
						SBUtils.__Global.ReleaseArray(ref temp2);
						SBUtils.__Global.ReleaseArray(ref temp3);
						SBUtils.__Global.ReleaseArray(ref temp4);
						SBUtils.__Global.ReleaseArray(ref temp5);
						i++;
					} while (!(i > stop));
				}
			}
			// The header is prepended only after the loop, because the ACE entries must be built
			// before they can be joined behind it.
			temp = SBUtils.__Global.GetBytes32(Attrs.ACLFlags);
			temp2 = SBUtils.__Global.GetBytes32((uint)(Attrs.ACECount));
			temp3 = Res;
			Res = SBUtils.__Global.SBConcatArrays(temp, temp2, temp3);
			SBUtils.__Global.ReleaseArray(ref temp);
			SBUtils.__Global.ReleaseArray(ref temp2);
			SBUtils.__Global.ReleaseArray(ref temp3);

			return Res;
		}

		/// <summary>
		/// Fills Attrs from a block laid out as WriteACL writes it. A null AACL gives maxlen 0, and
		/// every read is bounded by maxlen. ACEs are appended through AddACE, and ACEs already in
		/// Attrs are kept.
		/// </summary>
		internal static void ReadACL(TElSftpFileAttributes Attrs, byte[] AACL)
		{
			int i;
			int maxlen, tempres;
			int nAces, j;
			uint temp;

			i = 0;
			maxlen = 0;
			if (AACL != null)
				maxlen = SBUtils.__Global.Length(AACL);
			temp = SBSSHUtils.__Global.ReadLength(AACL, i, maxlen);
			i += 4;
			Attrs.ACLFlags = temp;
			nAces = (int)(SBSSHUtils.__Global.ReadLength(AACL, i, maxlen));
			i += 4;
			{
				j = 0;
				int stop = nAces - 1;
				if (j <= stop)
				{
					do
					{
						// 16 bytes is the least one entry needs: three 4-byte fields plus the
						// 4-byte length of Who. When the stated count exceeds what the data holds,
						// the loop stops early and only the complete entries are added.
						if (maxlen - i < 16)
							break;
						tempres = Attrs.AddACE();
						Attrs.get_ACEs(tempres).ACEType = (int)(SBSSHUtils.__Global.ReadLength(AACL, i, maxlen));
						i += 4;
						Attrs.get_ACEs(tempres).ACEFlags = (int)(SBSSHUtils.__Global.ReadLength(AACL, i, maxlen));
						i += 4;
						Attrs.get_ACEs(tempres).ACEMask = (int)(SBSSHUtils.__Global.ReadLength(AACL, i, maxlen));
						i += 4;
						Attrs.get_ACEs(tempres).Who = SBSSHUtils.__Global.ReadBuffer(AACL, i, maxlen);
						// Advances past Who's 4-byte length prefix and its bytes, so i lands on
						// the next entry's type field.
						i = i + (4 + SBUtils.__Global.Length(Attrs.get_ACEs(tempres).Who));
						j++;
					} while (!(j > stop));
				}
			}
		}

		/// <summary>
		/// The low three bits hold a disposition number rather than flags, so they are compared
		/// with ==. 0 gives 8, 1 gives 8 | 16, 3 gives 128 and 4 gives 16; 2, 5, 6 and 7 add no
		/// disposition bits. Higher bits are independent flags. Example: 1033 (1024 + 8 + 1) gives
		/// 24 | 4 | 512 = 540.
		/// </summary>
		internal static int UInt32ToFileOpenModes(uint Value)
		{
			int Result;
			Result = 0;
			if ((Value & 7) == 0)
			{
				Result |= 8;
			}   //cmOpen
			if ((Value & 7) == 1)
			{
				Result |= 8;
				Result |= 16;
			}   //cmOpenOrCreate
			if ((Value & 7) == 3)
			{
				Result |= 128;
			}   //cmTruncateExisting
			if ((Value & 7) == 4)
			{
				Result |= 16;
			}   //cmCreateNew
			if ((Value & 8) != 0)
			{
				Result |= 4;
			}   //opDeleteOnClose
			if ((Value & 16) != 0)
			{
				Result |= 256;
			}   //opSynchronousWrite
			if ((Value & 32) != 0)
			{
				Result |= 64;
			}   //opSynchronousRead
			if ((Value & 1024) != 0)
			{
				Result |= 512;
			}   //opAppendData
			if ((Value & 2048) != 0)
			{
				Result |= 1024;
			}
			return Result;
		}

		/// <summary>
		/// Chooses the disposition number first. Local bit 128 takes precedence: with 16 it gives
		/// 1, otherwise 3. Without 128, bit 8 gives 1 with 16 and 0 without it. 16 alone gives 4,
		/// and none of the three gives 2. The option flags are then ORed in above the low three
		/// bits. Example: 24 gives 1, and 4 | 8 gives 0 | 8 = 8.
		/// </summary>
		internal static uint FileOpenModesToUInt32(int Value)
		{
			uint Result;
			if ((128 & Value) == 128)
			{
				if ((16 & Value) == 16)
				{
					Result = 1;
				}
				else
				{
					Result = 3;
				}
			}
			else
			{
				if ((8 & Value) == 8)
				{
					if ((16 & Value) == 16)
					{
						Result = 1;
					}
					else
					{
						Result = 0;
					}
				}
				else
				{
					if ((16 & Value) == 16)
					{
						Result = 4;
					}
					else
					{
						Result = 2;
					}
				}
			}
			if ((4 & Value) == 4)
			{
				Result |= 8;
			}   //deleteOnClose
			if ((256 & Value) == 256)
			{
				Result |= 16;
			}   //synchronousWrite
			if ((512 & Value) == 512)
			{
				Result |= 1024;
			}   //opAppendData
			if ((1024 & Value) == 1024)
			{
				Result |= 2048;
			}
			if ((64 & Value) == 64)
			{
				Result |= 32;
			}   //synchronousRead
			return Result;
		}

		/// <summary>
		/// Some wire bits expand to two local bits: 2 sets 8 and 16, and 128 sets 2 and 4. The last
		/// test uses an int literal for bit 31, so it checks the top bit of Value. Example: 13 (1 |
		/// 4 | 8) gives 1 | 32 | 64 = 97.
		/// </summary>
		internal static int UInt32ToAttributes(uint Value)
		{
			int Result;
			Result = 0;
			if ((Value & 1) != 0)
			{
				Result |= 1;
			}   //attrSize
			if ((Value & 2) != 0)
			{
				Result |= 8; Result |= 16;
			}   //attrUidGid
			if ((Value & 4) != 0)
			{
				Result |= 32;
			}   //attrPermissions
			if ((Value & 8) != 0)
			{
				Result |= 64;
			}   //attrACModTime
			if ((Value & 16) != 0)
			{
				Result |= 256;
			}   //attrExtended
			if ((Value & 32) != 0)
			{
				Result |= 128;
			}   //attrExtendedCount
			if ((Value & 64) != 0)
			{
				Result |= 2048;
			}   //attrOwnerGroup
			if ((Value & 128) != 0)
			{
				Result |= 2; Result |= 4;
			}   //attrSubSecondTimes
			if ((Value & 256) != 0)
			{
				Result |= 512;
			}   //attrBits
			if ((Value & 512) != 0)
			{
				Result |= 1024;
			}   //attrAllocationSize
			if ((Value & 1024) != 0)
			{
				Result |= 16384;
			}   //attrTextHint
			if ((Value & 2048) != 0)
			{
				Result |= 32768;
			}   //attrMimeType
			if ((Value & 4096) != 0)
			{
				Result |= 65536;
			}   //attrLinkCount
			if ((Value & 8192) != 0)
			{
				Result |= 131072;
			}   //attrUntranslatedName
			if ((Value & 16384) != 0)
			{
				Result |= 262144;
			}   //attrCreationTime
			if ((Value & 32768) != 0)
			{
				Result |= 8192;
			}   //attrACL
			if ((Value & -2147483648) != 0)
			{
				Result |= 4096;
			}   //attrCTime
			return Result;
		}

		/// <summary>
		/// Reverse of UInt32ToAttributes. A paired wire bit is set when either local bit of its
		/// pair is set (mask 24 for 2, mask 6 for 128). Local 8 alone therefore still emits 2,
		/// which reads back as 24. Example: 97 gives 13, and local 4096 gives bit 31.
		/// </summary>
		internal static uint AttributesToUInt32(int Value)
		{
			uint Result = 0;
			if ((1 & Value) != 0)
			{
				Result |= 1;
			}   //attrSize
			if ((24 & Value) != 0)
			{
				Result |= 2;
			}   //attrUidGid
			if ((32 & Value) != 0)
			{
				Result |= 4;
			}   //attrPermissions
			if ((64 & Value) != 0)
			{
				Result |= 8;
			}   //attrACModTime
			if ((256 & Value) != 0)
			{
				Result |= 16;
			}   //attrExtended
			if ((128 & Value) != 0)
			{
				Result |= 32;
			}   //attrExtendedCount
			if ((2048 & Value) != 0)
			{
				Result |= 64;
			}   //attrOwnerGroup
			if ((6 & Value) != 0)
			{
				Result |= 128;
			}   //attrSubSecondTimes
			if ((512 & Value) != 0)
			{
				Result |= 256;
			}   //attrBits
			if ((1024 & Value) != 0)
			{
				Result |= 512;
			}   //attrAllocationSize
			if ((16384 & Value) != 0)
			{
				Result |= 1024;
			}   //attrTextHint
			if ((32768 & Value) != 0)
			{
				Result |= 2048;
			}   //attrMimeType
			if ((65536 & Value) != 0)
			{
				Result |= 4096;
			}   //attrLinkCount
			if ((131072 & Value) != 0)
			{
				Result |= 8192;
			}   //attrUntranslatedName
			if ((262144 & Value) != 0)
			{
				Result |= 16384;
			}   //attrCreationTime
			if ((8192 & Value) != 0)
			{
				Result |= 32768;
			}   //attrACL
			if ((4096 & Value) != 0)
			{
				Result |= 2147483648;
			}   //attrCTime
			return Result;
		}

		/// <summary>
		/// Same identity mapping as UInt32ToRenameFlags: only local bits 1, 2 and 4 pass.
		/// </summary>
		internal static uint RenameFlagsToUInt32(int Value)
		{
			uint Result;
			Result = 0;
			if ((1 & Value) != 0)
			{
				Result |= 1;
			}	// rmOverwrite
			if ((2 & Value) != 0)
			{
				Result |= 2;
			}	// rmAtomic
			if ((4 & Value) != 0)
			{
				Result |= 4;
			}	// rmNative
			return Result;
		}

		/// <summary>
		/// Builds an OLE Automation date. Seconds / 86400 gives days, 25569.0 moves the 1970 base
		/// onto the OADate scale, and NSeconds / 8.64e13 (nanoseconds per day) adds the fraction.
		/// NSeconds is first reduced below one second so it cannot add whole seconds. Example:
		/// Seconds 86400 and NSeconds 500000000 give about 25570.0000058.
		/// </summary>
		internal static DateTime EncodeSFTPTime(long Seconds, uint NSeconds)
		{
			DateTime Result;
			// seconds since 01.01.1970, leap seconds are not counted
			NSeconds %= 1000000000;

			Result = SBUtils.__Global.DateTimeFromOADate((Seconds) / (86400.0) + (25569.0) + (NSeconds) / (8.64e+13));

			return Result;
		}

		internal static void DecodeSFTPTime(DateTime Value, ref long Seconds, ref uint NSeconds)
		{
			// seconds since 01.01.1970, leap seconds are not counted
			// Takes the sub-second part from the absolute OADate expressed in nanoseconds, modulo
			// one second. Double precision limits how fine this value can be.
			long temp3 = (long)Math.Round(SBUtils.__Global.DateTimeToOADate(Value) * (1e+009) * 86400) % 1000000000;

			// The % operator on a negative long gives a negative remainder, which happens for
			// dates before the OADate zero. Adding one second in nanoseconds brings the result
			// into 0..999999999.
			if (temp3 < 0)
			{
				temp3 += 1000000000;
			}
			NSeconds = (uint)temp3;
			// Converts days since the 1970 base to seconds and removes the sub-second part, so
			// Seconds holds whole seconds; rounding absorbs double error. Example: OADate 25570.5
			// gives NSeconds 0 and Seconds 1.5 × 86400 = 129600.
			Seconds = (long)Math.Round((SBUtils.__Global.DateTimeToOADate(Value) - 25569) * 86400 - NSeconds / 1e+009);
		}

		/// <summary>
		/// Bytes 0 to 3 map one to one. Any other byte falls back to thGuessedBinary, the same
		/// value as 3.
		/// </summary>
		internal static TSBSftpTextHint ByteToTextHint(byte Value)
		{
			TSBSftpTextHint Result;
			switch (Value)
			{
				case (byte)(0):
					Result = TSBSftpTextHint.thKnownText;
					break;
				
				case (byte)(1):
					Result = TSBSftpTextHint.thGuessedText;
					break;
				
				case (byte)(2):
					Result = TSBSftpTextHint.thKnownBinary;
					break;
				
				case (byte)(3):
					Result = TSBSftpTextHint.thGuessedBinary;
					break;
				
				default:
					Result = TSBSftpTextHint.thGuessedBinary;
					break;
			}
			return Result;
		}

		/// <summary>
		/// Inverse of ByteToTextHint. Any enum value not listed is sent as 3, matching the
		/// decoder's fallback.
		/// </summary>
		internal static byte TextHintToByte(TSBSftpTextHint Value)
		{
			byte Result;
			switch (Value)
			{
				case TSBSftpTextHint.thKnownText:
					Result = (byte)(0);
					break;
				
				case TSBSftpTextHint.thGuessedText:
					Result = (byte)(1);
					break;
				
				case TSBSftpTextHint.thKnownBinary:
					Result = (byte)(2);
					break;
				
				case TSBSftpTextHint.thGuessedBinary:
					Result = (byte)(3);
					break;

				default:
					Result = (byte)(3);
					break;
			}
			return Result;
		}

		#endregion

	}

	/// <summary>
	/// Reply payload made of an algorithm name string followed by back-to-back hash values of that
	/// algorithm's fixed size. Parsing splits the hashes into Hashes, and serializing writes them
	/// back.
	/// </summary>
	public class TElSftpCheckFileReply : TElSftpExtendedReply
	{
		
		#region Protected methods

		/// <summary>
		/// Converts the digest size from bits to bytes with a right shift by 3; the -1 result from
		/// GetDigestSizeBits is passed through unchanged. Example: 256 bits gives 32 bytes.
		/// </summary>
		internal int GetHashSize() { int Result; Result = SBUtils.__Global.GetDigestSizeBits(FHashAlgorithm); if (Result != (-1)) Result = Result >> 3; return Result; }

		#endregion
		#region Public methods

		/// <summary>
		/// Throws for any other reply type. The source's SaveToBuffer runs first, overwriting its
		/// own buffer so it matches its current fields. The cloned buffer is then parsed, which
		/// also rebuilds this object's hash list.
		/// </summary>
		public override void Assign(TElSftpExtendedReply Source)
		{
			if (!(Source is TElSftpCheckFileReply))
				throw new EElSFTPError("Invalid parameter");
			(Source as TElSftpCheckFileReply).SaveToBuffer();
			FReplyData = SBUtils.__Global.CloneArray((Source as TElSftpCheckFileReply).ReplyData);
			LoadFromBuffer();
		}

		public TElSftpCheckFileReply()
		{
			FHashes = new TElByteArrayList();
			FRawHashes = SBUtils.__Global.EmptyArray();
		}

		/// <summary>
		/// Frees the hash list before the base class releases the buffer and the charset
		/// converters.
		/// </summary>
		public override void Destroy()
		{
			object HashesObj = FHashes; SBUtils.__Global.FreeAndNil(ref HashesObj); FHashes = (TElByteArrayList)HashesObj;
			base.Destroy();
		}

		/// <summary>
		/// Needs at least the 4-byte name length. On a shorter buffer it returns false with Hashes
		/// and the algorithm left untouched. Replylen becomes the name length + 4, which is the
		/// offset of the first hash.
		/// </summary>
		public override bool LoadFromBuffer()
		{
			TElSftpCheckFileReply Self = this;
			string Algorithm;
			uint Replylen, Datalen, HashSize;
			bool Result = false;
			Datalen = (uint)(SBUtils.__Global.Length(FReplyData));
			Replylen = 0;
			if (SBUtils.__Global.Length(FReplyData) < 4)
				return Result;
			FHashes.Clear();
			try
			{
				Algorithm = SBSSHUtils.__Global.ReadString(FReplyData, 0, (int)(Datalen));
				Replylen += SBSSHUtils.__Global.ReadLength(FReplyData, 0, (int)(Datalen)) + 4;
				// Known names map to fixed algorithm codes. Any other name sets 32767, which later
				// skips hash splitting.
				if (Algorithm == "md5")
					FHashAlgorithm = 28930;
				else
				{
					if (Algorithm == "sha1")
						FHashAlgorithm = 28929;
					else
					{
						if (Algorithm == "sha224")
							FHashAlgorithm = 28935;
						else
						{
							if (Algorithm == "sha256")
								FHashAlgorithm = 28932;
							else
							{
								if (Algorithm == "sha384")
									FHashAlgorithm = 28933;
								else
								{
									if (Algorithm == "sha512")
										FHashAlgorithm = 28934;
									else
									{
										if (Algorithm == "crc32")
											FHashAlgorithm = 28938;
										else
											FHashAlgorithm = 32767;
									}
								}
							}
						}
					}

				}
				// FRawHashes keeps every byte after the name whatever the algorithm, so data under
				// an unknown algorithm is still available.
				FRawHashes = SBUtils.__Global.CloneArray(FReplyData, (int)(Replylen), SBUtils.__Global.Length(FReplyData) - (int)(Replylen));
				if (FHashAlgorithm != 32767)
				{
					HashSize = (uint)(Self.HashSize);
					// Takes HashSize-byte slices while a full hash still fits, and ignores any
					// trailing partial bytes. Example: "sha256" has a 10-byte header, so a 74-byte
					// payload gives two 32-byte hashes (10 to 42, then 42 to 74).
					while (Replylen + Self.HashSize <= Datalen)
					{
						Self.Hashes.Add(SBStrUtils.__Global.Copy(FReplyData, (int)(Replylen + 0), (int)(HashSize)));
						Replylen += HashSize;
					}
				}
				Result = true;
			}
			catch (Exception E)
			{
				// The exception is rethrown only when DefaultExceptionHandler returns true.
				// Otherwise parsing reports false, and any hashes added before the failure stay in
				// the list.
				if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
					throw;
			}
			return Result;

		}

		/// <summary>
		/// Clears the buffer first. When the algorithm code is not one of the seven known codes, it
		/// returns early and leaves the buffer empty. Otherwise it writes the name through
		/// WriteString, then sizes the buffer for Count × HashSize more bytes. FRawHashes is not
		/// used here.
		/// </summary>
		public override void SaveToBuffer()
		{
			TElSftpCheckFileReply Self = this;
			int Tpos, i, HashSize;
			string Algorithm;
			byte[] Temp;
			SBUtils.__Global.SetLength(ref FReplyData, 0);
			if (FHashAlgorithm == 28930)
				Algorithm = "md5";
			else
			{
				if (FHashAlgorithm == 28929)
					Algorithm = "sha1";
				else
				{
					if (FHashAlgorithm == 28935)
						Algorithm = "sha224";
					else
					{
						if (FHashAlgorithm == 28932)
							Algorithm = "sha256";
						else
						{
							if (FHashAlgorithm == 28933)
								Algorithm = "sha384";
							else
							{
								if (FHashAlgorithm == 28934)
									Algorithm = "sha512";
								else
								{
									if (FHashAlgorithm == 28938)
										Algorithm = "crc32";
									else
										return;
								}
							}
						}
					}
				}

			}
			Temp = SBUtils.__Global.BytesOfString(Algorithm);
			FReplyData = SBSSHUtils.__Global.WriteString(Temp, false);
			SBUtils.__Global.ReleaseArray(ref Temp);
			Tpos = SBUtils.__Global.Length(FReplyData);
			HashSize = Self.HashSize;
			SBUtils.__Global.SetLength(ref FReplyData, Tpos + FHashes.Count * HashSize);
			{
				i = 0;
				int stop = Self.Hashes.Count - 1;
				if (i <= stop)
				{
					do
					{
						// Copies exactly HashSize bytes from each entry to offset Tpos + i ×
						// HashSize, so every list entry must hold at least HashSize bytes.
						SBUtils.__Global.SBMove(Self.Hashes[i], 0, FReplyData, (Tpos + i * HashSize), HashSize);
						i++;
					} while (!(i > stop));
				}
			}
		}
		#endregion
		#region Protected fields
		/// <summary>
		/// FHashes is filled by LoadFromBuffer and written by SaveToBuffer. FRawHashes is only set
		/// by parsing. FHashAlgorithm holds the numeric code matched against the name strings.
		/// </summary>
		internal TElByteArrayList FHashes;
		internal byte[] FRawHashes;
		internal int FHashAlgorithm;
		#endregion
		#region Public properties

		public TElByteArrayList Hashes
		{
			get { return FHashes; }
		}

		/// <summary>
		/// Write-only. The matching name is produced only when SaveToBuffer runs.
		/// </summary>
		public int HashAlgorithm { set { FHashAlgorithm = value; } }

		/// <summary>
		/// Computed on each read from the current algorithm, so it changes as soon as HashAlgorithm
		/// is set.
		/// </summary>
		public int HashSize { get { TElSftpCheckFileReply Self = this; return Self.GetHashSize(); } }

		#endregion
	}

	/// <summary>
	/// Base for extended replies. It holds the raw payload, the text-encoding choices, and a pair
	/// of charset converters tied to RemoteCharset. Its LoadFromBuffer and SaveToBuffer do no
	/// parsing.
	/// </summary>
	public class TElSftpExtendedReply : TSBDisposableBase
	{
		
		#region Private methods

		/// <summary>
		/// A null or empty value frees both converters and clears the name. The converters are
		/// created and freed only as a pair, so testing FRemoteEncodingToLocal covers both. They
		/// are created once: one converts from the remote charset to "unicode", the other from
		/// "unicode" to the remote charset. Later calls change only the remote side of each.
		/// </summary>
		internal void SetRemoteCharset(string Value)
		{
			if (((Value != null) ? Value.Length : 0) == 0)
			{
				if (FRemoteEncodingToLocal != null)
				{
					object Converter = FRemoteEncodingToLocal; SBUtils.__Global.FreeAndNil(ref Converter); FRemoteEncodingToLocal = (TPlConverter)Converter;
					Converter = FRemoteEncodingFromLocal; SBUtils.__Global.FreeAndNil(ref Converter); FRemoteEncodingFromLocal = (TPlConverter)Converter;
				}

				FRemoteCharset = "";
				return;
			}

			if (FRemoteEncodingToLocal == null)
			{
				FRemoteEncodingToLocal = new TPlConverter();
				FRemoteEncodingFromLocal = new TPlConverter();
				FRemoteEncodingToLocal.DstCharsetName = "unicode";
				FRemoteEncodingFromLocal.SrcCharsetName = "unicode";
			}

			FRemoteCharset = Value;
			FRemoteEncodingToLocal.SrcCharsetName = Value;
			FRemoteEncodingFromLocal.DstCharsetName = Value;
		}

		#endregion
		#region Public methods

		/// <summary>
		/// Defaults are UTF-8 on, no custom encoding, no converters and an empty remote charset.
		/// The converters are created only when a charset is set.
		/// </summary>
		public TElSftpExtendedReply() : base()
		{
			FUseUTF8 = true;
			FCustomEncoding = null;
			FRemoteEncodingToLocal = null;
			FRemoteEncodingFromLocal = null;
			FRemoteCharset = "";
		}

		public override void Destroy()
		{
			if (FRemoteEncodingToLocal != null)
			{
				object Converter = FRemoteEncodingToLocal; SBUtils.__Global.FreeAndNil(ref Converter); FRemoteEncodingToLocal = (TPlConverter)Converter;
				Converter = FRemoteEncodingFromLocal; SBUtils.__Global.FreeAndNil(ref Converter); FRemoteEncodingFromLocal = (TPlConverter)Converter;
			}

			SBUtils.__Global.ReleaseArray(ref FReplyData);
			SBUtils.__Global.ReleaseString(ref FRemoteCharset);
			base.Destroy();
		}

		/// <summary>
		/// `is` is true for every subclass, so this check rejects only null. The buffer is cloned,
		/// but the Encoding object is shared by reference. The charset goes through the property so
		/// this object builds its own converters.
		/// </summary>
		public virtual void Assign(TElSftpExtendedReply Source)
		{
			TElSftpExtendedReply Self = this;
			if (!(Source is TElSftpExtendedReply))
				throw new EElSFTPError("Invalid parameter");
			FReplyData = SBUtils.__Global.CloneArray(Source.FReplyData);
			FUseUTF8 = Source.FUseUTF8;
			FCustomEncoding = Source.FCustomEncoding;
			Self.RemoteCharset = Source.RemoteCharset;
		}

		/// <summary>
		/// The base type has no payload layout, so parsing always reports failure. Subclasses
		/// override this method.
		/// </summary>
		public virtual bool LoadFromBuffer()
		{
			bool Result = false;
			return Result;
		}

		/// <summary>
		/// Base serialization leaves an empty payload.
		/// </summary>
		public virtual void SaveToBuffer()
		{
			SBUtils.__Global.SetLength(ref FReplyData, 0);
		}
		#endregion
		#region Protected fields
		/// <summary>
		/// Raw reply payload that LoadFromBuffer reads and SaveToBuffer rewrites. Destroy releases
		/// it.
		/// </summary>
		internal byte[] FReplyData;
		internal bool FUseUTF8;
		internal System.Text.Encoding FCustomEncoding;
		internal string FRemoteCharset;
		/// <summary>
		/// Created and freed together by SetRemoteCharset and Destroy. The two are either both null
		/// or both set.
		/// </summary>
		internal TPlConverter FRemoteEncodingToLocal, FRemoteEncodingFromLocal;
		#endregion
		#region Public properties

		public string RemoteCharset
		{
			get { return FRemoteCharset; }
			set
			{
				TElSftpExtendedReply Self = this;
				Self.SetRemoteCharset(value);
			}
		}

		/// <summary>
		/// The setter stores the array reference without copying it, so later changes the caller
		/// makes to the array show up here.
		/// </summary>
		public byte[] ReplyData
		{
			get { return FReplyData; }
			set { FReplyData = value; }
		}

		#endregion
	}

	/// <summary>
	/// Fixed 36-byte payload: four 8-byte counts followed by a 4-byte allocation unit size.
	/// </summary>
	public class TElSftpSpaceAvailableReply : TElSftpExtendedReply
	{
		
		#region Public methods

		/// <summary>
		/// Same order as the other Assign overrides: the source serializes first, then its buffer
		/// is cloned and parsed here.
		/// </summary>
		public override void Assign(TElSftpExtendedReply Source)
		{
			if (!(Source is TElSftpSpaceAvailableReply))
				throw new EElSFTPError("Invalid parameter");
			(Source as TElSftpSpaceAvailableReply).SaveToBuffer();
			FReplyData = SBUtils.__Global.CloneArray((Source as TElSftpSpaceAvailableReply).ReplyData);
			LoadFromBuffer();
		}

		/// <summary>
		/// A payload under 36 bytes returns false and leaves the fields unchanged. Longer payloads
		/// are accepted, and the extra bytes are ignored.
		/// </summary>
		public override bool LoadFromBuffer()
		{
			int Avail;
			bool Result = false;
			Avail = SBUtils.__Global.Length(FReplyData);
			if (SBUtils.__Global.Length(FReplyData) < 36)
				return Result;
			try
			{
				FBytesOnDevice = SBSSHUtils.__Global.ReadUINT64(FReplyData, 0, Avail);
				FUnusedBytesOnDevice = SBSSHUtils.__Global.ReadUINT64(FReplyData, 8, Avail);
				FBytesAvailableToUser = SBSSHUtils.__Global.ReadUINT64(FReplyData, 16, Avail);
				FUnusedBytesAvailableToUser = SBSSHUtils.__Global.ReadUINT64(FReplyData, 24, Avail);
				FBytesPerAllocationUnit = SBSSHUtils.__Global.ReadLength(FReplyData, 32, Avail);
				Result = true;
			}
			catch (Exception E)
			{
				if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
					throw;
			}
			return Result;
		}

		/// <summary>
		/// Writes the five fields in the same order and offsets as LoadFromBuffer reads them (0, 8,
		/// 16, 24, 32), giving 36 bytes. The part arrays are released after they are joined.
		/// </summary>
		public override void SaveToBuffer()
		{
			int i;
			byte[][] Array1;
			Array1 = new byte[5][];
			Array1[0] = SBUtils.__Global.GetBytes64((long)(FBytesOnDevice));
			Array1[1] = SBUtils.__Global.GetBytes64((long)(FUnusedBytesOnDevice));
			Array1[2] = SBUtils.__Global.GetBytes64((long)(FBytesAvailableToUser));
			Array1[3] = SBUtils.__Global.GetBytes64((long)(FUnusedBytesAvailableToUser));
			Array1[4] = SBUtils.__Global.GetBytes32(FBytesPerAllocationUnit);
			FReplyData = SBUtils.__Global.SBConcatMultipleArrays(new byte[][] { Array1[0], Array1[1], Array1[2], Array1[3], Array1[4] });
			{
				i = 0;
				int stop = 4;
				if (i <= stop)
				{
					do
					{
						SBUtils.__Global.ReleaseArray(ref Array1[i]);
						i++;
					} while (!(i > stop));
				}
			}
		}

		public TElSftpSpaceAvailableReply() : base()
		{
		}
		#endregion
		#region Private fields
		internal long FBytesOnDevice;
		internal long FUnusedBytesOnDevice;
		internal long FBytesAvailableToUser;
		internal long FUnusedBytesAvailableToUser;
		internal uint FBytesPerAllocationUnit;
		#endregion
	}

	/// <summary>
	/// Fixed 88-byte payload holding eleven 8-byte unsigned values in a set order.
	/// </summary>
	public class TElSftpStatVFSReply : TElSftpExtendedReply
	{
		
		#region Private methods

		/// <summary>
		/// Reads 8 bytes at CurPos and moves the cursor past them. The order of the calls in
		/// LoadFromBuffer therefore decides which field each value fills.
		/// </summary>
		internal UInt64 ReadNextUInt64(ref int CurPos)
		{
			UInt64 Result;
			Result = (UInt64)(SBSSHUtils.__Global.ReadUINT64(FReplyData, CurPos, SBUtils.__Global.Length(FReplyData)));
			CurPos += 8;
			return Result;
		}

		#endregion
		#region Public methods

		public override void Assign(TElSftpExtendedReply Source)
		{
			if (!(Source is TElSftpStatVFSReply))
				throw new EElSFTPError("Invalid parameter");
			(Source as TElSftpStatVFSReply).SaveToBuffer();
			FReplyData = SBUtils.__Global.CloneArray((Source as TElSftpStatVFSReply).ReplyData);
			LoadFromBuffer();
		}

		public override bool LoadFromBuffer()
		{
			TElSftpStatVFSReply Self = this;
			int CurPos;
			bool Result;
			Result = false;
			// A payload under 88 bytes (11 × 8) returns false without changing the fields. Bytes
			// past 88 are ignored.
			if (SBUtils.__Global.Length(FReplyData) >= 88)
			{
				CurPos = 0;
				try
				{
					FBSize = Self.ReadNextUInt64(ref CurPos);
					FFRSize = Self.ReadNextUInt64(ref CurPos);
					FBlocks = Self.ReadNextUInt64(ref CurPos);
					FBFree = Self.ReadNextUInt64(ref CurPos);
					FBAvail = Self.ReadNextUInt64(ref CurPos);
					FFiles = Self.ReadNextUInt64(ref CurPos);
					FFFree = Self.ReadNextUInt64(ref CurPos);
					FFAvail = Self.ReadNextUInt64(ref CurPos);
					FFSid = Self.ReadNextUInt64(ref CurPos);
					FFlag = Self.ReadNextUInt64(ref CurPos);
					FNamemax = Self.ReadNextUInt64(ref CurPos);
					Result = true;
				}
				catch (Exception E)
				{
					// The exception is rethrown only when the handler asks for it. Otherwise false
					// is returned, and the fields read before the failure keep their new values.
					if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
						throw;
				}
			}
			return Result;

		}

		/// <summary>
		/// Writes the eleven values in the same order LoadFromBuffer reads them, giving 88 bytes.
		/// GetBytes64 takes a long, so each unsigned value is cast for writing.
		/// </summary>
		public override void SaveToBuffer()
		{
			int i;
			byte[][] Array1;
			TElSftpStatVFSReply Self = this;
			Array1 = new byte[11][];
			Array1[0] = SBUtils.__Global.GetBytes64((long)(Self.BSize));
			Array1[1] = SBUtils.__Global.GetBytes64((long)(Self.FRSize));
			Array1[2] = SBUtils.__Global.GetBytes64((long)(Self.Blocks));
			Array1[3] = SBUtils.__Global.GetBytes64((long)(Self.BFree));
			Array1[4] = SBUtils.__Global.GetBytes64((long)(Self.BAvail));
			Array1[5] = SBUtils.__Global.GetBytes64((long)(Self.Files));
			Array1[6] = SBUtils.__Global.GetBytes64((long)(Self.FFree));
			Array1[7] = SBUtils.__Global.GetBytes64((long)(Self.FAvail));
			Array1[8] = SBUtils.__Global.GetBytes64((long)(Self.FSid));
			Array1[9] = SBUtils.__Global.GetBytes64((long)(Self.Flag));
			Array1[10] = SBUtils.__Global.GetBytes64((long)(Self.Namemax));
			FReplyData = SBUtils.__Global.SBConcatMultipleArrays(new byte[][] { Array1[0], Array1[1], Array1[2], Array1[3], Array1[4], Array1[5], Array1[6], Array1[7], Array1[8], Array1[9], Array1[10] });
			{
				i = 0;
				int stop = 10;
				if (i <= stop)
				{
					do
					{
						SBUtils.__Global.ReleaseArray(ref Array1[i]);
						i++;
					} while (!(i > stop));
				}
			}
		}

		public TElSftpStatVFSReply() : base()
		{
		}
		#endregion
		#region Protected fields
		/// <summary>
		/// Only LoadFromBuffer assigns these fields; the public properties are read-only.
		/// </summary>
		internal UInt64 FBSize;
		internal UInt64 FFRSize;
		internal UInt64 FBlocks;
		internal UInt64 FBFree;
		internal UInt64 FBAvail;
		internal UInt64 FFiles;
		internal UInt64 FFFree;
		internal UInt64 FFAvail;
		internal UInt64 FFSid;
		internal UInt64 FFlag;
		internal UInt64 FNamemax;
		#endregion
		#region Public properties

		public UInt64 BSize
		{
			get { return FBSize; }
		}

		public UInt64 FRSize
		{
			get { return FFRSize; }
		}

		public UInt64 Blocks
		{
			get { return FBlocks; }
		}

		public UInt64 BFree
		{
			get { return FBFree; }
		}

		public UInt64 BAvail
		{
			get { return FBAvail; }
		}

		public UInt64 Files
		{
			get { return FFiles; }
		}

		public UInt64 FFree
		{
			get { return FFFree; }
		}

		public UInt64 FAvail
		{
			get { return FFAvail; }
		}

		public UInt64 FSid
		{
			get { return FFSid; }
		}

		public UInt64 Flag
		{
			get { return FFlag; }
		}

		public UInt64 Namemax
		{
			get { return FNamemax; }
		}

		#endregion
	}
}
