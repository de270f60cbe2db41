/*
 * Digest algorithms numbered 0 to 10. Unknown is 0 and is the default, followed by MD5, SHA-1, the
 * SHA-2 sizes and the SHA-3 sizes.
 */
namespace SBAuthenticode
{
    public enum TSBAuthenticodeDigestAlgorithm
    {
       	acdUnknown = 0,
       	acdMD5 = 1,
       	acdSHA1 = 2,
       	acdSHA224 = 3,
       	acdSHA256 = 4,
       	acdSHA384 = 5,
       	acdSHA512 = 6,
       	acdSHA3_224 = 7,
       	acdSHA3_256 = 8,
       	acdSHA3_384 = 9,
       	acdSHA3_512 = 10,
    }
}
