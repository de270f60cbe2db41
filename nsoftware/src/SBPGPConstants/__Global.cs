/*
 * Read-only shared values: a table of symmetric algorithm codes with a matching table of names,
 * PGP armor marker strings, and signature-type names in plain and length-prefixed forms.
 */
using SBConstants;
using SBUtils;
using SBHashTable;

namespace SBPGPConstants
{
	#pragma warning disable 1591

	public class __Global
	{
		/// <summary>
		/// Holds nine codes, the same count as SKAlgorithmNames, so one index can address both
		/// arrays.
		/// </summary>
		public static readonly int[] SKAlgorithms = new int[9] { 0, 1, 2, 4, 7, 8, 9, 10, 3 };

		public static readonly string[] SKAlgorithmNames = new string[9] { "Plaintext", "IDEA", "Triple DES", "Blowfish", "AES128", "AES192", "AES256", "Twofish256", "CAST5" };

		public static readonly TByteArrayConst BEGIN_LINE = "BEGIN ";

		public static readonly TByteArrayConst END_LINE = "END ";

		public static readonly TByteArrayConst DASHSPACE = "- ";

		public static readonly TByteArrayConst CLEARTEXT_ID = "-----BEGIN PGP SIGNED MESSAGE-----";

		public static readonly TByteArrayConst C_PGP_SIGN_DSS = "pgp-sign-dss";

		public static readonly TByteArrayConst C_PGP_SIGN_RSA = "pgp-sign-rsa";

		/// <summary>
		/// The four leading bytes 0,0,0,12 form a big-endian 32-bit length, and 12 is the length of
		/// "pgp-sign-dss" that follows.
		/// </summary>
		public static readonly TByteArrayConst C_PGP_SIGN_DSS_PREFIXED = "\0\0\0\fpgp-sign-dss";

		public static readonly TByteArrayConst C_PGP_SIGN_RSA_PREFIXED = "\0\0\0\fpgp-sign-rsa";
	}
}
