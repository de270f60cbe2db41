/*
 * Declares option enums for symmetric cryptography: key derivation, padding, output encoding and
 * cipher mode. Values are explicit ints, so stored or cast numbers always map to the same names.
 */
namespace SBSymmetricCrypto
{
	public enum TSBKeyDerivationAlgorithm : int
	{
		kdaPKCS5v2 = 0,
		kdaBCrypt = 1,
		kdaSCrypt = 2
	}
	public enum TSBSymmetricCipherPadding : int
	{
		cpNone = 0,
		cpPKCS5 = 1,
		cpANSIX923 = 2
	}
	public enum TSBSymmetricCryptoEncoding : int
	{
		skeBinary = 0,
		skeBase64 = 1
	}
	public enum TSBSymmetricCryptoMode : int
	{
		cmDefault = 0,
		cmECB = 1,
		cmCBC = 2,
		cmCTR = 3,
		cmCFB8 = 4,
		cmGCM = 5,
		cmCCM = 6,
		cmAEADChaCha20Poly1305 = 7
	}
}
