/*
 * Exposes the destination of a local port-forward tunnel as read-only properties. The host is
 * stored as bytes and is converted to a string on each read.
 */
using elSiMPLElite;
using elVCLCompatibility;
using SBUtils;
using SBStringList;
using SBWinCertStorage;
using SBASN1Tree;
using SBASN1;
using SBConstants;
using SBASN1Utils;
using SBSymmetricCrypto;
using SBCryptoProv;
using SBRSA;
using SBRSACrypto;
using SBPublicKeyCrypto;
using SBDSAKeyUtils;
using SBRandom;
using SBRandomDRBG;
using SBECDSAKeyUtils;
using SBPKINet;
using SBX509;
using SBEncryptedPgpPrivateKey;
using SBPGPKeys;
using SBPGPPublicKeyParser;
using SBEncryptedPGPPrivateKeyParser;
using SBPGPKeyringUtil;
using SBPGPKeyringInternals;

namespace SBSSHCommon
{
	#pragma warning disable 1591
	public partial class TElLocalPortForwardSSHTunnel : TElCustomSSHTunnel
	{
		/// <summary>
		/// Builds a new string from the byte field with StringOfBytes on every call; ToHost reads
		/// through here.
		/// </summary>
		public string GetToHost()
		{
			string result = SBUtils.__Global.StringOfBytes(FToHost);
			return result;
		} // GetToHost

		public string ToHost
		{
			get { return GetToHost(); }
		}

		public int ToPort
		{
			get { return FToPort; }
		}

			/// <summary>
			/// Adds nothing to the base class teardown.
			/// </summary>
			public override void Destroy()
		{
			base.Destroy();
		} // Destroy
	}
#pragma warning restore 1591
} // namespace
