/*
 * Holds public-key crypto globals: a switch for key integrity checks, algorithm scheme names, a
 * buffer size, and the element names used for RSA, DSA, DH and ElGamal key parameters in XML.
 */
using SBStrUtils;

namespace SBPublicKeyCrypto
{
	/// <exclude/>
	public static class __Global
	{

		#region Global variables


		/// <summary>
		/// Public and writable, and true by default, so any caller can turn the check off for the
		/// whole process.
		/// </summary>
		public static bool G_CheckKeyIntegrityBeforeUse = true;
		internal static readonly SBConstants.TByteArrayConst SB_ALGSCHEME_PKCS1 = (SBConstants.TByteArrayConst)"pkcs#1";
		internal static readonly SBConstants.TByteArrayConst SB_ALGSCHEME_OAEP = (SBConstants.TByteArrayConst)"oaep";
		internal static readonly SBConstants.TByteArrayConst SB_ALGSCHEME_PSS = (SBConstants.TByteArrayConst)"pss";
		/// <summary>
		/// 0x40000 is 262144 bytes.
		/// </summary>
		internal static int SB_PKC_BUFFER_SIZE = 0x40000;
		internal static readonly string[] xmlRSAParamNames = new string[] { "Modulus", "Exponent", "D", "P", "Q", "DP", "DQ", "InverseQ" };

		internal static readonly string[] xmlDSAParamNames = new string[] { "P", "Q", "G", "Y", "X" };

		internal static readonly string[] xmlDHParamNames = new string[] { "P", "G", "Y", "X", "Generator", "Public" };

		internal static readonly string[] xmlElGamalParamNames = new string[] { "P", "G", "Y", "X", "Generator", "Public" };

		#endregion
	}
}
