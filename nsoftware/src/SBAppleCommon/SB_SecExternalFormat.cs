/*
 * Fifteen key and certificate encoding formats, numbered 0 to 14 with no gaps. Unknown is 0 and is
 * therefore the default. Because the values are explicit, casting a platform integer gives the
 * matching member directly.
 */
namespace SBAppleCommon
{
    public enum SB_SecExternalFormat
    {
       	SB_kSecFormatUnknown = 0,
       	SB_kSecFormatOpenSSL = 1,
       	SB_kSecFormatSSH = 2,
       	SB_kSecFormatBSAFE = 3,
       	SB_kSecFormatRawKey = 4,
       	SB_kSecFormatWrappedPKCS8 = 5,
       	SB_kSecFormatWrappedOpenSSL = 6,
       	SB_kSecFormatWrappedSSH = 7,
       	SB_kSecFormatWrappedLSH = 8,
       	SB_kSecFormatX509Cert = 9,
       	SB_kSecFormatPEMSequence = 10,
       	SB_kSecFormatPKCS7 = 11,
       	SB_kSecFormatPKCS12 = 12,
       	SB_kSecFormatNetscapeCertSequence = 13,
       	SB_kSecFormatSSHv2 = 14,
    }
}
