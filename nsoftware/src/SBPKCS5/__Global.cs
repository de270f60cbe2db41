/*
 * Holds constant tables for PKCS#5 password-based encryption: algorithm codes, identifier byte
 * strings for each scheme, and several seven-entry arrays the same length as
 * SB_PKCS5_SUPPORTED_OIDs. The class has only static readonly fields and no methods, so every
 * value here is fixed at type initialization.
 */
using SBBaseClasses;
using SBConstants;
using SBPKCS12;
using SBUtils;


namespace SBPKCS5
{
    public static class __Global
    {
        /// <summary>
        /// Seven algorithm codes; the last, 29250, is also the last entry of
        /// SB_PKCS5_PBES_FUNCTIONS, which sits at the same position as SB_PKCS5_OID_PBES2 in the
        /// OID list.
        /// </summary>
        internal static readonly int[] SB_PKCS5_SUPPORTED_ALGs = new int[7] { 29217, 29219, 29221, 29218, 29220, 29222, 29250 };

        /// <summary>
        /// The nine-byte identifiers share their first seven bytes and differ only in the last two.
        /// </summary>
        internal static readonly byte[] SB_PKCS5_OID_PBE_SHA1_RC4_128 = new byte[9] { 0x2A, 0x86, 0x48, 0x86, 0xF7, 0x0D, 0x01, 0x0C, 0x01 };
        internal static readonly byte[] SB_PKCS5_OID_PBE_SHA1_RC4_40 = new byte[9] { 0x2A, 0x86, 0x48, 0x86, 0xF7, 0x0D, 0x01, 0x0C, 0x02 };
        internal static readonly byte[] SB_PKCS5_OID_PBE_SHA1_3KEY_TRIPLE_DES_CBC = new byte[9] { 0x2A, 0x86, 0x48, 0x86, 0xF7, 0x0D, 0x01, 0x0C, 0x03 };
        internal static readonly byte[] SB_PKCS5_OID_PBE_SHA1_RC2_CBC_128 = new byte[9] { 0x2A, 0x86, 0x48, 0x86, 0xF7, 0x0D, 0x01, 0x0C, 0x05 };
        internal static readonly byte[] SB_PKCS5_OID_PBE_SHA1_RC2_CBC_40 = new byte[9] { 0x2A, 0x86, 0x48, 0x86, 0xF7, 0x0D, 0x01, 0x0C, 0x06 };
        internal static readonly byte[] SB_PKCS5_OID_PBE_MD2_DES = new byte[9] { 0x2A, 0x86, 0x48, 0x86, 0xF7, 0x0D, 0x01, 0x05, 0x01 };
        internal static readonly byte[] SB_PKCS5_OID_PBE_MD2_RC2 = new byte[9] { 0x2A, 0x86, 0x48, 0x86, 0xF7, 0x0D, 0x01, 0x05, 0x04 };
        internal static readonly byte[] SB_PKCS5_OID_PBE_MD5_DES = new byte[9] { 0x2A, 0x86, 0x48, 0x86, 0xF7, 0x0D, 0x01, 0x05, 0x03 };
        internal static readonly byte[] SB_PKCS5_OID_PBE_MD5_RC2 = new byte[9] { 0x2A, 0x86, 0x48, 0x86, 0xF7, 0x0D, 0x01, 0x05, 0x06 };
        internal static readonly byte[] SB_PKCS5_OID_PBE_SHA1_DES = new byte[9] { 0x2A, 0x86, 0x48, 0x86, 0xF7, 0x0D, 0x01, 0x05, 0x0A };
        internal static readonly byte[] SB_PKCS5_OID_PBE_SHA1_RC2 = new byte[9] { 0x2A, 0x86, 0x48, 0x86, 0xF7, 0x0D, 0x01, 0x05, 0x0B };
        internal static readonly byte[] SB_PKCS5_OID_PBES2 = new byte[9] { 0x2A, 0x86, 0x48, 0x86, 0xF7, 0x0D, 0x01, 0x05, 0x0D };

        /// <summary>
        /// Ten bytes with a prefix unlike the nine-byte entries; this field is not listed in
        /// SB_PKCS5_SUPPORTED_OIDs.
        /// </summary>
        internal static readonly byte[] SB_PKCS5_OID_PBE_SHA1_DES_40 = new byte[10] { 0x2B, 0x0E, 0x03, 0x02, 0x07, 0x2B, 0x0E, 0x03, 0x02, 0x06 };

        /// <summary>
        /// Lists the MD2, MD5 and SHA1 identifiers for DES, then the same three for RC2, then
        /// PBES2; the RC4, triple-DES, RC2_CBC and DES_40 fields are not included.
        /// </summary>
        internal static readonly SBConstants.TByteArrayConst[] SB_PKCS5_SUPPORTED_OIDs = new SBConstants.TByteArrayConst[7] { SB_PKCS5_OID_PBE_MD2_DES, SB_PKCS5_OID_PBE_MD5_DES, SB_PKCS5_OID_PBE_SHA1_DES, SB_PKCS5_OID_PBE_MD2_RC2, SB_PKCS5_OID_PBE_MD5_RC2, SB_PKCS5_OID_PBE_SHA1_RC2, SB_PKCS5_OID_PBES2 };
        /// <summary>
        /// The hash table repeats a three-value cycle and the block table holds one value three
        /// times and then another three times, the same grouping as the OID list above; the seventh
        /// entry of both is 32767.
        /// </summary>
        internal static readonly int[] SB_PKCS5_HASH_FUNCTIONS = new int[7] { 28931, 28930, 28929, 28931, 28930, 28929, 32767 };
        internal static readonly int[] SB_PKCS5_BLOCK_FUNCTIONS = new int[7] { 28674, 28674, 28674, 28676, 28676, 28676, 32767 };
        internal static readonly int[] SB_PKCS5_PBES_FUNCTIONS = new int[] { 29249, 29249, 29249, 29249, 29249, 29249, 29250 };

        /// <summary>
        /// Seventeen codes, not matched in length to the seven-entry tables above.
        /// </summary>
        internal static readonly int[] SB_PKCS5_PR_FUNCTIONS = new int[17] { 29441, 29442, 29443, 29444, 29445, 29463, 29464, 29465, 29466, 29467, 29468, 29469, 29470, 29471, 29472, 29473, 29474 };
    }
}
