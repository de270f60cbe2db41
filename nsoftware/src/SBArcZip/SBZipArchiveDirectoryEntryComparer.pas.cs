/*
 * Orders ZIP directory entries for sorting: entries flagged as already compressed come before the
 * rest and are ranked among themselves by ascending local header offset, while any two entries
 * without the flag compare as equal. Both arguments must be non-null TElZipArchiveDirectoryEntry
 * instances, because their fields are read directly after the casts.
 */
using System;
using System.Collections;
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
	internal class TElZipArchiveDirectoryEntryComparer : IComparer
	{
		/// <summary>
		/// Returns only -1, 0 or 1, in the usual IComparer sense.
		/// </summary>
		public int Compare(Object Item1, Object Item2)
		{
			int Result = 0;
			TElZipArchiveDirectoryEntry Entry1 = Item1 as TElZipArchiveDirectoryEntry;
			TElZipArchiveDirectoryEntry Entry2 = Item2 as TElZipArchiveDirectoryEntry;
			
			// Mixed pair: the already-compressed entry sorts first, whichever argument it is.
			if (Entry1.FAlreadyCompressed && !Entry2.FAlreadyCompressed)
			{
				Result = -1;
			}
			else
			{
				if (!Entry1.FAlreadyCompressed && Entry2.FAlreadyCompressed)
				{
					Result = 1;
				}
				else
				{
					// Two entries without the flag are equal regardless of offset, so their
					// relative order depends on the sort routine that uses this comparer.
					if (!Entry1.FAlreadyCompressed && !Entry2.FAlreadyCompressed)
					{
						Result = 0;
					}
					else
					{
						// Both flagged: offsets decide, so entries at 100 and 4096 give -1, and
						// equal offsets give 0.
						if (Entry1.LocalHeaderOffset < Entry2.LocalHeaderOffset)
						{
							Result = -1;
						}
						else
						{
							if (Entry1.LocalHeaderOffset > Entry2.LocalHeaderOffset)
							{
								Result = 1;
							}
							else
							{
								Result = 0;
							}
						}
					}
				}
			}
			
			return Result;
		}
	}
}
