using System;
using System.Runtime.ExceptionServices;

using SBCustomCertStorage;
using SBUtils;
using SBConstants;


#if !CROSS_PLATFORM
#endif


#pragma warning disable 219, 1717
namespace SBConstants
{
	using TSBMemorySize = System.Int64;

	#region Used classes

	#endregion

	#region Public constants



    public unsafe partial class __Global
    {

		/// <summary>
		/// This internal method extracts PBE algorithm constant from the given OID.
		/// </summary>
		/// <param name="OID">OID</param>
		/// <returns>Constant PBEXXX</returns>
		public static int GetPBEAlgorithmByOID(byte[] OID)
		{
			int result;
			if (SBUtils.__Global.CompareContent(OID, SB_OID_PBE_SHA1_3DES))
				result = 29187;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_PBE_SHA1_RC4_128))
				result = 29185;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_PBE_SHA1_RC4_40))
				result = 29186;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_PBE_SHA1_RC2_128))
				result = 29188;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_PBE_SHA1_RC2_40))
				result = 29189;

			else if (SBUtils.__Global.CompareContent(OID, SB_OID_PBE_MD2_DES))
				result = 29217;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_PBE_MD2_RC2))
				result = 29218;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_PBE_MD5_DES))
				result = 29219;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_PBE_MD5_RC2))
				result = 29220;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_PBE_SHA1_DES))
				result = 29221;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_PBE_SHA1_RC2))
				result = 29222;

			else if (SBUtils.__Global.CompareContent(OID, SB_OID_PBES2))
				result = 29250;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_PBKDF2))
				result = 29266;
			
			else
				result = 32767;

			return result;
		}



		/// <summary>
		/// This internal method retrieves the OID for the given constant.
		/// </summary>
		/// <param name="Algorithm">Constant PBEXXX</param>
		/// <returns>OID for the specified PBE algorithm</returns>
		public static byte[] GetOIDByPBEAlgorithm(int Algorithm)
		{
			byte[] result;
			switch (Algorithm)
			{
				case 29187: result = (byte[])SB_OID_PBE_SHA1_3DES; break;
				case 29185: result = (byte[])SB_OID_PBE_SHA1_RC4_128; break;
				case 29186: result = (byte[])SB_OID_PBE_SHA1_RC4_40; break;
				case 29188: result = (byte[])SB_OID_PBE_SHA1_RC2_128; break;
				case 29189: result = (byte[])SB_OID_PBE_SHA1_RC2_40; break;
				case 29217: result = (byte[])SB_OID_PBE_MD2_DES; break;
				case 29218: result = (byte[])SB_OID_PBE_MD2_RC2; break;
				case 29219: result = (byte[])SB_OID_PBE_MD5_DES; break;
				case 29220: result = (byte[])SB_OID_PBE_MD5_RC2; break;
				case 29221: result = (byte[])SB_OID_PBE_SHA1_DES; break;
				case 29222: result = (byte[])SB_OID_PBE_SHA1_RC2; break;
				case 29250: result = (byte[])SB_OID_PBES2; break;
				case 29266: result = (byte[])SB_OID_PBKDF2; break;
				default: result = SBUtils.__Global.EmptyArray(); break;
			}
			
			return result;
		}




		/// <summary>
		/// This internal method extracts PKI algorithm constant from the given OID.
		/// </summary>
		/// <param name="OID">OID</param>
		/// <returns>Constant PAXXX</returns>
		public static int GetPKAlgorithmByOID(byte[] OID)
		{
			int result;
			if (SBUtils.__Global.CompareContent(OID, SB_OID_RSAENCRYPTION) || SBUtils.__Global.CompareContent(OID, SB_OID_EA_RSA))
				result = 0;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_RSASIGNATURE_RIPEMD160_ISO9796))
				result = 0;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_DSA) || SBUtils.__Global.CompareContent(OID, SB_OID_DSA_ALT))
				result = 4;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_DH))
				result = 6;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_ELGAMAL))
				result = 14;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_RSAPSS))
				result = 11;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_RSAOAEP))
				result = 12;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_EC_KEY))
				result = 21;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_GOST_R3410_1994))
				result = 23;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_GOST_R3410_2001))
				result = 24;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_EDDSA_PUBLIC_KEY))
				result = 92;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_EDDSA_SIGNATURE))
				result = 93;
			else
				result = 32767;

			return result;
		}



		/// <summary>
		/// This internal method retrieves the OID for the given constant.
		/// </summary>
		/// <param name="Algorithm">Constant PAXXX</param>
		/// <returns>OID for the specified PKI algorithm</returns>
		public static byte[] GetOIDByPKAlgorithm(int Algorithm)
		{
			byte[] result;
			switch (Algorithm)
			{
				case 0:
				case 29697: result = (byte[])SB_OID_RSAENCRYPTION; break;
				case 4:
				case 29698: result = (byte[])SB_OID_DSA; break;
				case 6:
				case 29703: result = (byte[])SB_OID_DH; break;
				case 14:
				case 29699: result = (byte[])SB_OID_ELGAMAL; break;
				case 11: result = (byte[])SB_OID_RSAPSS; break;
				case 12: result = (byte[])SB_OID_RSAOAEP; break;
				case 21:
				case 29701:
				case 29705: result = (byte[])SB_OID_EC_KEY; break;
				case 23: result = (byte[])SB_OID_GOST_R3410_1994; break;
				case 24: result = (byte[])SB_OID_GOST_R3410_2001; break;
				case 88:
				case 89:
				case 90:
				case 91:
				case 92: result = (byte[])SB_OID_EDDSA_PUBLIC_KEY; break;
				case 93: result = (byte[])SB_OID_EDDSA_SIGNATURE; break;
				default: result = SBUtils.__Global.EmptyArray(); break;
			}
			return result;
		}



		/// <summary>
		/// This internal method extracts signature algorithm constant from the given OID.
		/// </summary>
		/// <param name="OID">OID</param>
		/// <returns>Constant SAXXX</returns>
		public static int GetSigAlgorithmByOID(byte[] OID)
		{
			int result;
			if (SBUtils.__Global.CompareContent(OID, SB_OID_RSAENCRYPTION))
				result = 0;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_MD2_RSAENCRYPTION))
				result = 1;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_MD5_RSAENCRYPTION))
				result = 2;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_SHA1_RSAENCRYPTION))
				result = 3;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_SHA1_RSAENCRYPTION2))
				result = 3;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_RSAPSS))
				result = 11;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_SHA1_DSA) || SBUtils.__Global.CompareContent(OID, SB_OID_DSA_SHA1_ALT))
				result = 5;
			
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_DSA_SHA224))
				result = 34;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_DSA_SHA256))
				result = 35;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_DSA_SHA3_224_INT))
				result = 60;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_DSA_SHA3_256_INT))
				result = 61;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_DSA_BLAKE2S_224_INT))
				result = 86;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_DSA_BLAKE2S_256_INT))
				result = 87;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_DSA))
				result = 4;
			
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_SHA224_RSAENCRYPTION))
				result = 7;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_SHA256_RSAENCRYPTION))
				result = 8;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_SHA384_RSAENCRYPTION))
				result = 9;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_SHA512_RSAENCRYPTION))
				result = 10;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_SHA3_224_RSAENCRYPTION_INT))
				result = 48;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_SHA3_256_RSAENCRYPTION_INT))
				result = 49;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_SHA3_384_RSAENCRYPTION_INT))
				result = 50;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_SHA3_512_RSAENCRYPTION_INT))
				result = 51;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_BLAKE2S_128_RSAENCRYPTION_INT))
				result = 62;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_BLAKE2S_160_RSAENCRYPTION_INT))
				result = 63;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_BLAKE2S_224_RSAENCRYPTION_INT))
				result = 64;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_BLAKE2S_256_RSAENCRYPTION_INT))
				result = 65;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_BLAKE2B_160_RSAENCRYPTION_INT))
				result = 66;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_BLAKE2B_256_RSAENCRYPTION_INT))
				result = 67;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_BLAKE2B_384_RSAENCRYPTION_INT))
				result = 68;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_BLAKE2B_512_RSAENCRYPTION_INT))
				result = 69;
			
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_RSASIGNATURE_RIPEMD160))
				result = 13;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_ECDSA_SHA1))
				result = 15;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_ECDSA_RECOMMENDED))
				result = 16;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_ECDSA_SHA224))
				result = 17;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_ECDSA_SHA256))
				result = 18;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_ECDSA_SHA384))
				result = 19;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_ECDSA_SHA512))
				result = 20;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_ECDSA_SHA3_224_INT))
				result = 52;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_ECDSA_SHA3_256_INT))
				result = 53;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_ECDSA_SHA3_384_INT))
				result = 54;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_ECDSA_SHA3_512_INT))
				result = 55;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_ECDSA_BLAKE2S_128_INT))
				result = 70;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_ECDSA_BLAKE2S_160_INT))
				result = 71;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_ECDSA_BLAKE2S_224_INT))
				result = 72;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_ECDSA_BLAKE2S_256_INT))
				result = 73;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_ECDSA_BLAKE2B_160_INT))
				result = 74;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_ECDSA_BLAKE2B_256_INT))
				result = 75;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_ECDSA_BLAKE2B_384_INT))
				result = 76;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_ECDSA_BLAKE2B_512_INT))
				result = 77;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_ECDSA_SPECIFIED))
				result = 22;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_ECDSA_PLAIN_SHA1))
				result = 27;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_ECDSA_PLAIN_SHA224))
				result = 28;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_ECDSA_PLAIN_SHA256))
				result = 29;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_ECDSA_PLAIN_SHA384))
				result = 30;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_ECDSA_PLAIN_SHA512))
				result = 31;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_ECDSA_PLAIN_SHA3_224_INT))
				result = 56;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_ECDSA_PLAIN_SHA3_256_INT))
				result = 57;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_ECDSA_PLAIN_SHA3_384_INT))
				result = 58;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_ECDSA_PLAIN_SHA3_512_INT))
				result = 59;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_ECDSA_PLAIN_BLAKE2S_128_INT))
				result = 78;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_ECDSA_PLAIN_BLAKE2S_160_INT))
				result = 79;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_ECDSA_PLAIN_BLAKE2S_224_INT))
				result = 80;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_ECDSA_PLAIN_BLAKE2S_256_INT))
				result = 81;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_ECDSA_PLAIN_BLAKE2B_160_INT))
				result = 82;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_ECDSA_PLAIN_BLAKE2B_256_INT))
				result = 83;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_ECDSA_PLAIN_BLAKE2B_384_INT))
				result = 84;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_ECDSA_PLAIN_BLAKE2B_512_INT))
				result = 85;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_ECDSA_PLAIN_RIPEMD160))
				result = 32;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_GOST_R3411_1994_WITH_GOST_R3410_1994))
				result = 25;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_GOST_R3410_1994))
				result = 25;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_GOST_R3411_1994_WITH_GOST_R3410_2001))
				result = 26;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_GOST_R3410_2001))
				result = 26;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_WHIRLPOOL_RSAENCRYPTION_MIVAZO))
				result = 33;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_EDDSA_ED25519))
				result = 88;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_EDDSA_ED448))
				result = 89;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_EDDSA_ED25519_PH))
				result = 90;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_EDDSA_ED448_PH))
				result = 91;
			else if (SBUtils.__Global.CompareContent(OID, SB_OID_EDDSA_SIGNATURE))
				result = 93;
			else
				result = 32767;
			return result;
		}


		

	}


	#endregion

	#region Public types


	#endregion
}
