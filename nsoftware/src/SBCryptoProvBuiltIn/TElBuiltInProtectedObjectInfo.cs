/*
 * Pairs a key-container file protection record with an encapsulated element, holding both
 * references exactly as the constructor receives them so they can be passed around together.
 */
using System.Security.Cryptography;
using SBCryptoProv;
using SBCryptoProvUtils;
using SBCryptoProvCapi;
using SBCryptoProvKeyProvider;
using SBCryptoProvDist;
using SBCustomCertStorage;
using SBASN1;
using SBConstants;
using SBStrUtils;
using SBUtils;
using SBX509Ext;
using SBX509;


namespace SBCryptoProvBuiltIn
{
	public class TElBuiltInProtectedObjectInfo
	{
		protected TElBuiltInCryptoKeyContainerFileProtectionInfo FProtection;
		protected TElBuiltInCryptoKeyContainerFileEncapsulatedElement FElement;

		/// <summary>
		/// Both arguments are stored without any checks, so either field may be null.
		/// </summary>
		public TElBuiltInProtectedObjectInfo(TElBuiltInCryptoKeyContainerFileProtectionInfo Protection, TElBuiltInCryptoKeyContainerFileEncapsulatedElement Element)
		{
			FProtection = Protection;
			FElement = Element;
		}
	}
}
