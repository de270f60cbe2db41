/*
 * Compares the input bytes against a fixed sequence of identifier constants, one CompareContent
 * call after another, and stops at the first equal one. The codes fall into bands: small values
 * for public-key and signature schemes, 513 to 520 for MGF1 variants, and values from 28673 up for
 * symmetric ciphers, digests, MACs, AEAD modes and password-based schemes. Some codes are shared
 * by several identifiers, for example the five EdDSA identifiers that all give 92. No state is
 * kept between calls, so the result depends only on the two arguments.
 */
namespace SBConstants
{
	public partial class __Global
	{
		/// <summary>
		/// Maps an encoded algorithm identifier to the library's numeric algorithm code, or 32767
		/// when no known identifier matches. When UseCryptoProvConstants is true, the code found
		/// here, including 32767, is then passed through NormalizeAlgorithmConstant before it is
		/// returned.
		/// </summary>
		public static int GetAlgorithmByOID(byte[] OID, bool UseCryptoProvConstants = false)
		{
			// Algorithm has no initial value, and the compiler accepts that only because each
			// branch of the chain assigns it and the last branch is a bare else giving 32767; a
			// new branch must be inserted before that final else, not after it.
			int Algorithm;
			// The chain runs top to bottom, so an identifier near the end, such as the
			// password-based ones, is compared against every earlier constant first. Different
			// identifiers may share a code; for example, an OID equal to
			// SB_OID_SHA1_RSAENCRYPTION2 fails the first three tests and matches the fourth,
			// giving 3, the same code as SB_OID_SHA1_RSAENCRYPTION. Reordering branches changes
			// the result only if two constants held equal bytes, because the earlier one would
			// then win.
			if (SBUtils.__Global.CompareContent(OID, SB_OID_RSAENCRYPTION)) Algorithm = 0;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_MD5_RSAENCRYPTION)) Algorithm = 2;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_SHA1_RSAENCRYPTION)) Algorithm = 3;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_SHA1_RSAENCRYPTION2)) Algorithm = 3;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_SHA224_RSAENCRYPTION)) Algorithm = 7;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_SHA256_RSAENCRYPTION)) Algorithm = 8;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_SHA384_RSAENCRYPTION)) Algorithm = 9;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_SHA512_RSAENCRYPTION)) Algorithm = 10;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_SHA3_224_RSAENCRYPTION_INT)) Algorithm = 48;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_SHA3_256_RSAENCRYPTION_INT)) Algorithm = 49;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_SHA3_384_RSAENCRYPTION_INT)) Algorithm = 50;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_SHA3_512_RSAENCRYPTION_INT)) Algorithm = 51;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_BLAKE2S_128_RSAENCRYPTION_INT)) Algorithm = 62;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_BLAKE2S_160_RSAENCRYPTION_INT)) Algorithm = 63;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_BLAKE2S_224_RSAENCRYPTION_INT)) Algorithm = 64;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_BLAKE2S_256_RSAENCRYPTION_INT)) Algorithm = 65;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_BLAKE2B_160_RSAENCRYPTION_INT)) Algorithm = 66;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_BLAKE2B_256_RSAENCRYPTION_INT)) Algorithm = 67;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_BLAKE2B_384_RSAENCRYPTION_INT)) Algorithm = 68;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_BLAKE2B_512_RSAENCRYPTION_INT)) Algorithm = 69;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_RSASIGNATURE_RIPEMD160)) Algorithm = 13;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_RSASIGNATURE_RIPEMD160_ISO9796)) Algorithm = 13;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_DSA)) Algorithm = 4;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_DSA_SHA1)) Algorithm = 5;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_DSA_SHA224)) Algorithm = 34;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_DSA_SHA256)) Algorithm = 35;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_DSA_SHA3_224_INT)) Algorithm = 60;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_DSA_SHA3_256_INT)) Algorithm = 61;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_DSA_BLAKE2S_224_INT)) Algorithm = 86;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_DSA_BLAKE2S_256_INT)) Algorithm = 87;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_ECDSA_SHA1)) Algorithm = 15;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_ECDSA_RECOMMENDED)) Algorithm = 16;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_ECDSA_SHA224)) Algorithm = 17;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_ECDSA_SHA256)) Algorithm = 18;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_ECDSA_SHA384)) Algorithm = 19;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_ECDSA_SHA512)) Algorithm = 20;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_ECDSA_SHA3_224_INT)) Algorithm = 52;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_ECDSA_SHA3_256_INT)) Algorithm = 53;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_ECDSA_SHA3_384_INT)) Algorithm = 54;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_ECDSA_SHA3_512_INT)) Algorithm = 55;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_ECDSA_BLAKE2S_128_INT)) Algorithm = 70;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_ECDSA_BLAKE2S_160_INT)) Algorithm = 71;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_ECDSA_BLAKE2S_224_INT)) Algorithm = 72;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_ECDSA_BLAKE2S_256_INT)) Algorithm = 73;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_ECDSA_BLAKE2B_160_INT)) Algorithm = 74;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_ECDSA_BLAKE2B_256_INT)) Algorithm = 75;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_ECDSA_BLAKE2B_384_INT)) Algorithm = 76;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_ECDSA_BLAKE2B_512_INT)) Algorithm = 77;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_ECDSA_PLAIN_SHA1)) Algorithm = 27;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_ECDSA_PLAIN_SHA224)) Algorithm = 28;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_ECDSA_PLAIN_SHA256)) Algorithm = 29;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_ECDSA_PLAIN_SHA384)) Algorithm = 30;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_ECDSA_PLAIN_SHA512)) Algorithm = 31;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_ECDSA_PLAIN_SHA3_224_INT)) Algorithm = 56;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_ECDSA_PLAIN_SHA3_256_INT)) Algorithm = 57;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_ECDSA_PLAIN_SHA3_384_INT)) Algorithm = 58;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_ECDSA_PLAIN_SHA3_512_INT)) Algorithm = 59;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_ECDSA_PLAIN_BLAKE2S_128_INT)) Algorithm = 78;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_ECDSA_PLAIN_BLAKE2S_160_INT)) Algorithm = 79;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_ECDSA_PLAIN_BLAKE2S_224_INT)) Algorithm = 80;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_ECDSA_PLAIN_BLAKE2S_256_INT)) Algorithm = 81;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_ECDSA_PLAIN_BLAKE2B_160_INT)) Algorithm = 82;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_ECDSA_PLAIN_BLAKE2B_256_INT)) Algorithm = 83;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_ECDSA_PLAIN_BLAKE2B_384_INT)) Algorithm = 84;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_ECDSA_PLAIN_BLAKE2B_512_INT)) Algorithm = 85;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_ECDSA_PLAIN_RIPEMD160)) Algorithm = 32;
			else
			if((SBUtils.__Global.CompareContent(OID, SB_OID_EDDSA_PUBLIC_KEY)) || (SBUtils.__Global.CompareContent(OID, SB_OID_EDDSA_ED25519)) || (SBUtils.__Global.CompareContent(OID, SB_OID_EDDSA_ED448)) || (SBUtils.__Global.CompareContent(OID, SB_OID_EDDSA_ED25519_PH)) || (SBUtils.__Global.CompareContent(OID, SB_OID_EDDSA_ED448_PH))) Algorithm = 92;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_EDDSA_SIGNATURE)) Algorithm = 93;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_EC_KEY)) Algorithm = 29701;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_RSAPSS)) Algorithm = 11;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_DH)) Algorithm = 6;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_ELGAMAL)) Algorithm = 14;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_MGF1)) Algorithm = 513;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_MGF1_SHA1)) Algorithm = 514;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_MGF1_SHA224)) Algorithm = 515;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_MGF1_SHA256)) Algorithm = 516;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_MGF1_SHA384)) Algorithm = 517;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_MGF1_SHA512)) Algorithm = 518;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_MGF1_RIPEMD160)) Algorithm = 519;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_MGF1_WHIRLPOOL)) Algorithm = 520;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_RC4)) Algorithm = 28673;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_DES_EDE3_CBC)) Algorithm = 28675;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_RC2_CBC)) Algorithm = 28676;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_DES_CBC)) Algorithm = 28674;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_AES128_CBC)) Algorithm = 28677;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_AES192_CBC)) Algorithm = 28678;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_AES256_CBC)) Algorithm = 28679;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_SERPENT128_CBC)) Algorithm = 28700;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_SERPENT192_CBC)) Algorithm = 28701;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_SERPENT256_CBC)) Algorithm = 28702;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_CAMELLIA128_CBC)) Algorithm = 28697;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_CAMELLIA192_CBC)) Algorithm = 28698;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_CAMELLIA256_CBC)) Algorithm = 28699;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_CAST5_CBC)) Algorithm = 28691;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_BLOWFISH_CBC)) Algorithm = 28688;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_RABBIT)) Algorithm = 28705;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_SEED)) Algorithm = 28704;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_CHACHA20_MIVAZO)) Algorithm = 28708;
			else

			if (SBUtils.__Global.CompareContent(OID, SB_OID_IDENTITY_MIVAZO)) Algorithm = 28682;
			else

			if (SBUtils.__Global.CompareContent(OID, SB_OID_TWOFISH128_MIVAZO)) Algorithm = 28694;
			else

			if (SBUtils.__Global.CompareContent(OID, SB_OID_TWOFISH256_MIVAZO)) Algorithm = 28696;
			else

			if (SBUtils.__Global.CompareContent(OID, SB_OID_TWOFISH192_MIVAZO)) Algorithm = 28695;
			else

			if (SBUtils.__Global.CompareContent(OID, SB_OID_SYMMETRIC_MIVAZO)) Algorithm = 28706;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_SHA1)) Algorithm = 28929;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_MD2)) Algorithm = 28931;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_MD4)) Algorithm = 28936;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_MD5)) Algorithm = 28930;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_SHA224)) Algorithm = 28935;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_SHA256)) Algorithm = 28932;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_SHA384)) Algorithm = 28933;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_SHA512)) Algorithm = 28934;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_SHA3_224)) Algorithm = 28943;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_SHA3_256)) Algorithm = 28946;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_SHA3_384)) Algorithm = 28944;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_SHA3_512)) Algorithm = 28945;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_SHAKE_128)) Algorithm = 28955;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_SHAKE_256)) Algorithm = 28956;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_SHAKE_128_LEN)) Algorithm = 28957;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_SHAKE_256_LEN)) Algorithm = 28958;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_BLAKE2S_128)) Algorithm = 28947;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_BLAKE2S_160)) Algorithm = 28948;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_BLAKE2S_224)) Algorithm = 28949;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_BLAKE2S_256)) Algorithm = 28950;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_BLAKE2B_160)) Algorithm = 28951;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_BLAKE2B_256)) Algorithm = 28952;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_BLAKE2B_384)) Algorithm = 28953;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_BLAKE2B_512)) Algorithm = 28954;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_RIPEMD160)) Algorithm = 28937;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_POLY1305_MIVAZO)) Algorithm = 28942;
			else

			if (SBUtils.__Global.CompareContent(OID, SB_OID_HMACMD5)) Algorithm = 29446;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_HMACSHA1)) Algorithm = 29441;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_HMACSHA1_PKCS)) Algorithm = 29441;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_HMACSHA224)) Algorithm = 29442;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_HMACSHA256)) Algorithm = 29443;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_HMACSHA384)) Algorithm = 29444;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_HMACSHA512)) Algorithm = 29445;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_MIVAZO_ALGS_HMAC_SHA3_224)) Algorithm = 29463;
			else

			if (SBUtils.__Global.CompareContent(OID, SB_OID_MIVAZO_ALGS_HMAC_SHA3_256)) Algorithm = 29464;
			else

			if (SBUtils.__Global.CompareContent(OID, SB_OID_MIVAZO_ALGS_HMAC_SHA3_384)) Algorithm = 29465;
			else

			if (SBUtils.__Global.CompareContent(OID, SB_OID_MIVAZO_ALGS_HMAC_SHA3_512)) Algorithm = 29466;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_HMACBLAKE2S_128)) Algorithm = 29467;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_HMACBLAKE2S_160)) Algorithm = 29468;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_HMACBLAKE2S_224)) Algorithm = 29469;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_HMACBLAKE2S_256)) Algorithm = 29470;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_HMACBLAKE2B_160)) Algorithm = 29471;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_HMACBLAKE2B_256)) Algorithm = 29472;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_HMACBLAKE2B_384)) Algorithm = 29473;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_HMACBLAKE2B_512)) Algorithm = 29474;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_SSL3)) Algorithm = 28939;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_UMAC32)) Algorithm = 29456;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_UMAC64)) Algorithm = 29457;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_UMAC96)) Algorithm = 29458;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_UMAC128)) Algorithm = 29459;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_GOST_28147_1989)) Algorithm = 28707;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_GOST_28147_1989_MAC)) Algorithm = 29460;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_GOST_R3411_1994)) Algorithm = 28940;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_GOST_R3410_1994)) Algorithm = 23;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_GOST_R3410_2001)) Algorithm = 24;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_GOST_R3411_1994_WITH_GOST_R3410_1994)) Algorithm = 25;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_GOST_R3411_1994_WITH_GOST_R3410_2001)) Algorithm = 26;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_WHIRLPOOL)) Algorithm = 28941;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_WHIRLPOOL_RSAENCRYPTION_MIVAZO)) Algorithm = 33;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_AEAD_CHACHA20_POLY1305)) Algorithm = 29953;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_AES128_GCM)) Algorithm = 29954;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_AES192_GCM)) Algorithm = 29955;
			else

			if (SBUtils.__Global.CompareContent(OID, SB_OID_AES256_GCM)) Algorithm = 29956;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_AES128_CCM)) Algorithm = 29957;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_AES192_CCM)) Algorithm = 29958;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_AES256_CCM)) Algorithm = 29959;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_PBE_MD2_DES)) Algorithm = 29217;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_PBE_MD2_RC2)) Algorithm = 29218;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_PBE_MD5_DES)) Algorithm = 29219;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_PBE_MD5_RC2)) Algorithm = 29220;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_PBE_SHA1_DES)) Algorithm = 29221;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_PBE_SHA1_RC2)) Algorithm = 29222;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_PBES2)) Algorithm = 29250;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_PBKDF2)) Algorithm = 29266;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_PBMAC1)) Algorithm = 29281;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_PBE_SHA1_RC4_128)) Algorithm = 29185;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_PBE_SHA1_RC4_40)) Algorithm = 29186;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_PBE_SHA1_3DES)) Algorithm = 29187;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_PBE_SHA1_RC2_128)) Algorithm = 29188;
			else
			if (SBUtils.__Global.CompareContent(OID, SB_OID_PBE_SHA1_RC2_40)) Algorithm = 29189;
			else
			 Algorithm = 32767;

			// Normalization is applied only after the match is settled. Code that calls this
			// without the flag gets the library's own constants unchanged.
			if (UseCryptoProvConstants)
				Algorithm = NormalizeAlgorithmConstant(Algorithm);

			// With the flag false, the result is always either a code assigned in the chain above
			// or 32767.
			return Algorithm;
		}
	}
}
