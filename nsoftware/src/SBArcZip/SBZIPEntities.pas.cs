/*
 * Holds the DOS-style attributes of a ZIP entry: an attribute byte, a packed 32-bit modification
 * stamp, and optional NTFS timestamps, each paired with an availability flag. The packed stamp
 * keeps the time in its low 16 bits and the date in its high 16 bits, and the accessors split or
 * merge those halves with masks and shifts. Setting a creation or access time through its property
 * also raises the matching flag; the flags start false and nothing in this class clears them
 * again.
 */
using System;
using System.IO;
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
	public partial class TElZipDosFileAttributes : TSBDisposableBase
	{
		
		protected byte FRawAttributes;
		
		protected uint FRawLastMod;
		
		/// <summary>
		/// Low half only: for a stamp of 0x12345678 this returns 0x5678.
		/// </summary>
		protected uint GetRawLastModTime()
		{
			uint result = 0;
			result = (FRawLastMod & 65535);
			return result;
		}
		
		protected void SetRawLastModTime(uint Value)
		{
			// The date half is kept by the 0xFFFF0000 mask; a stamp of 0x12345678 and a value of
			// 0xABCD give 0x1234ABCD, and any bits of Value above the low 16 are dropped.
			FRawLastMod = ((FRawLastMod & 4294901760u) | (Value & 65535));
		}

		protected uint GetRawLastModDate()
		{
			uint result = 0;
			// The shift leaves only the high half, so 0x12345678 yields 0x1234.
			result = (FRawLastMod >> 16);
			return result;
		}
		
		protected bool GetDirectory()
		{
			bool result = false;
			// Bit 0x10 of the attribute byte marks a directory; the other bits are reached only
			// through RawAttributes.
			result = ((FRawAttributes & 0x10) != 0);
			return result;
		}
		
		protected void SetDirectory(bool Value)
		{
			if (Value)
			{
				FRawAttributes |= 0x10;
			}
			else
			{
				// Clears only bit 0x10: an attribute byte of 0x31 becomes 0x21.
				FRawAttributes = (byte)(FRawAttributes & ~(0x10));
			}
		}
		
		/// <summary>
		/// Each NTFS flag tells whether its DateTime field holds an assigned value.
		/// </summary>
		protected bool FNTFSModifyTimeAvailable;
		
		protected bool FNTFSAccessTimeAvailable;
		
		protected bool FNTFSCreateTimeAvailable;
		
		protected DateTime FNTFSModifyTime;
		
		protected DateTime FNTFSAccessTime;
		
		protected DateTime FNTFSCreateTime;
		
		// SetCreateTime
		protected void SetCreateTime(DateTime Value)
		{
			FNTFSCreateTime = Value;
			FNTFSCreateTimeAvailable = true;
		}
		
		// SetAccessTime
		protected void SetAccessTime(DateTime Value)
		{
			FNTFSAccessTime = Value;
			FNTFSAccessTimeAvailable = true;
		}
		
		public TElZipDosFileAttributes()
		{
			// The NTFS DateTime fields stay at default(DateTime), so readers should check the
			// matching Available flag before using them.
			FRawAttributes = 0;
			FRawLastMod = 0;
			FNTFSModifyTimeAvailable = false;
			FNTFSAccessTimeAvailable = false;
			FNTFSCreateTimeAvailable = false;
		}
		
		public byte RawAttributes {
			get { return FRawAttributes; }
			set { FRawAttributes = value; }
		}
		
		public uint RawLastModTime {
			get { return GetRawLastModTime(); }
			set { SetRawLastModTime(value); }
		}
		
		public uint RawLastModDate {
			get { return GetRawLastModDate(); }
			set { SetRawLastModDate(value); }
		}
		
		public bool Directory {
			get { return GetDirectory(); }
			set { SetDirectory(value); }
		}
		
		public DateTime ModTime {
			get { return GetModTime(); }
			set { SetModTime(value); }
		}
		
		public bool ModifyTimeAvailable {
			get { return FNTFSModifyTimeAvailable; }
		}
		
		public bool CreateTimeAvailable {
			get { return FNTFSCreateTimeAvailable; }
		}
		
		public bool AccessTimeAvailable {
			get { return FNTFSAccessTimeAvailable; }
		}
		
		public DateTime CreateTime {
			get { return FNTFSCreateTime; }
			set { SetCreateTime(value); }
		}
		
		public DateTime AccessTime {
			get { return FNTFSAccessTime; }
			set { SetAccessTime(value); }
		}
	}
}
