/*
 * Holds the Unix-side attributes of a ZIP entry: a 32-bit raw attribute word, an optional user and
 * group ID, and optional modification, creation and access times. The file type is read from the
 * top four bits of the word and the DOS attribute byte from its low eight bits. Each optional
 * value has an availability flag that starts false and is raised only by that value's setter, so
 * the constructor's default timestamps are present but marked unavailable.
 */
using System;
using System.Security;
using SBUtils;
using SBBaseClasses;
using SBArcBase;
using SBArcBase.__ClassHelpers;
using SBArcZip;
using SBArcZip.__ClassHelpers;
using SBArcUtils;
using SBStrUtils;
using SBConstants;
using SBCustomCertStorage;
using SBMD;
using SBSHA;
using SBRCKey;
using SBRSA;
using SBSymmetricCrypto;
using SBZipCommon;
using SBZipCommon.__ClassHelpers;
using SBZipEntities;
using SBCryptoProv;
using SBMDCore;
using SBSHACore;
using SBRandom;
using SBZlib;
using SBLzma;
using SBBlake2;
using SBZipUtils;
using SBBzip2;
using SBX509;
using SBASN1Tree;
using SBAlgorithmIdentifier;
using SBRDN;
using SBSignedCertificate;
using SBRSACommon;
using SBRCKeyStorage;
using SBZipCentralDirectory;
using SBZipEntry;
using SBZipEncryptionEntry;
using SBZipStrongEncryptionEntry;
using SBZipTraditionalEncryptionEntry;
using SBArchive;
using SBCRC;
using SBAES;
using SBTwofish;
using SBRC2;
using SBRC4;
using SBRC5;
using SBRC6;
using SBCast;
using SBBlowfish;
using SBDES;
using SBTripleDES;
using SBSEED;
using SBCamellia;
using SBPicnic;
using SBTypes;
using SBPublicKeyCrypto;
using SBSignatureAlgorithms;
using SBTypes;
using SBSymmetricCryptoCore;
using SBRSAJob;
using SBMAC;
using SBRSAViaCng;
using SBECDSA;
using SBEncryptedPrivateKeyInfo;
using SBPKCS5;
using SBUnknownCert;
using SBPasswordedKeyAttribute;
using SBPublicKeyReadWrite;
using SBECCore;
using SBSimpleBlockCipher;
using SBBlockCipher;
using SBPKCS8PrivateKey;
using SBOracleBDBKDF;
using SBWeierstrassCurves;
using SBECC;
using SBECN;
using SBECryptography;
using SBECEndomorphism;
using SBSockets;
using SBSocketCommon;
using SBSecureSocket;
using SBLDAPUtils;
using SBSecretSharing;
using SBUniCode;

namespace SBArcZip
{
	public partial class TElZipUnixFileAttributes : TSBDisposableBase
	{
		
		protected uint FRawAttributes;
		
		protected TSBZipUnixFileType GetFileType()
		{
			TSBZipUnixFileType result = default(TSBZipUnixFileType);
			// Only the top four bits count: a raw word of 0xA1FF0000 shifts to 10 and gives a
			// symbolic link, and 0x41ED0000 shifts to 4 and gives a directory.
			switch (FRawAttributes >> 28)
			{
				case 1:
					{
						result = TSBZipUnixFileType.uftNamedPipe;
						break;
					}
				case 2:
					{
						result = TSBZipUnixFileType.uftCharacterSpecial;
						break;
					}
				case 4:
					{
						result = TSBZipUnixFileType.uftDirectory;
						break;
					}
				case 6:
					{
						result = TSBZipUnixFileType.uftBlockSpecial;
						break;
					}
				case 8:
					{
						result = TSBZipUnixFileType.uftRegularFile;
						break;
					}
				case 10:
					{
						result = TSBZipUnixFileType.uftSymbolicLink;
						break;
					}
				case 12:
					{
						result = TSBZipUnixFileType.uftSocket;
						break;
					}
				default:
					{
						// Codes with no case above, such as 3 or 15, fall back to a regular file.
						result = TSBZipUnixFileType.uftRegularFile;
						break;
					}
			}
			return result;
		}
		
		protected byte GetDOSAttributes()
		{
			byte result = 0;
			// The low byte of the word; 0x81A40021 yields 0x21.
			result = (byte)(FRawAttributes & 0x000000FF);
			return result;
		}
		
		/// <summary>
		/// True once UID or GID has been set through its property.
		/// </summary>
		protected bool FUIDAndGIDAvailable;
		
		protected uint FUID;
		
		protected uint FGID;
		
		protected bool FModifyTimeAvailable;
		
		protected bool FAccessTimeAvailable;
		
		protected bool FCreateTimeAvailable;
		
		protected DateTime FModifyTime;
		
		protected DateTime FAccessTime;
		
		protected DateTime FCreateTime;
		
		// SetUID
		protected void SetUID(uint Value)
		{
			// UID and GID share one flag, so setting either one marks both as available even while
			// the other still holds its default 0.
			FUID = Value;
			FUIDAndGIDAvailable = true;
		}
		
		// SetGID
		protected void SetGID(uint Value)
		{
			FGID = Value;
			FUIDAndGIDAvailable = true;
		}
		
		// SetModifyTime
		protected void SetModifyTime(DateTime Value)
		{
			FModifyTime = Value;
			// Each time setter marks its value available, and nothing in this class clears a flag
			// again.
			FModifyTimeAvailable = true;
		}
		
		// SetCreateTime
		protected void SetCreateTime(DateTime Value)
		{
			FCreateTime = Value;
			FCreateTimeAvailable = true;
		}
		
		// SetAccessTime
		protected void SetAccessTime(DateTime Value)
		{
			FAccessTime = Value;
			FAccessTimeAvailable = true;
		}

		public TElZipUnixFileAttributes()
		{
			FRawAttributes = 0;
			FileType = TSBZipUnixFileType.uftRegularFile;
			FUIDAndGIDAvailable = false;
			FUID = 0;
			FGID = 0;
			FModifyTimeAvailable = false;
			FCreateTimeAvailable = false;
			FAccessTimeAvailable = false;
			// A global switch picks local or UTC time for the defaults; the three values come from
			// separate calls and can differ slightly.
			if (!SBArcBase.__Global.GetUseUTCTimeInNewEntries())
			{
				FModifyTime = SBUtils.__Global.DateTimeNow();
				FCreateTime = SBUtils.__Global.DateTimeNow();
				FAccessTime = SBUtils.__Global.DateTimeNow();
			}
			else
			{
				FModifyTime = SBUtils.__Global.DateTimeUtcNow();
				FCreateTime = SBUtils.__Global.DateTimeUtcNow();
				FAccessTime = SBUtils.__Global.DateTimeUtcNow();
			}
		}
		
		public uint RawAttributes {
			get { return FRawAttributes; }
			// Writing the raw word replaces the type bits and DOS byte at once but leaves the UID,
			// GID and time flags untouched.
			set { FRawAttributes = value; }
		}
		
		public TSBZipUnixFileType FileType {
			get { return GetFileType(); }
			set { SetFileType(value); }
		}
		
		public byte DOSAttributes {
			get { return GetDOSAttributes(); }
		}
		
		public bool UIDAndGIDAvailable {
			get { return FUIDAndGIDAvailable; }
		}
		
		public uint UID {
			get { return FUID; }
			set { SetUID(value); }
		}
		
		public uint GID {
			get { return FGID; }
			set { SetGID(value); }
		}
		
		public bool ModifyTimeAvailable {
			get { return FModifyTimeAvailable; }
		}
		
		public bool CreateTimeAvailable {
			get { return FCreateTimeAvailable; }
		}
		
		public bool AccessTimeAvailable {
			get { return FAccessTimeAvailable; }
		}
		
		public DateTime ModifyTime {
			get { return FModifyTime; }
			set { SetModifyTime(value); }
		}
		
		public DateTime CreateTime {
			get { return FCreateTime; }
			set { SetCreateTime(value); }
		}
		
		public DateTime AccessTime {
			get { return FAccessTime; }
			set { SetAccessTime(value); }
		}
	}
}
