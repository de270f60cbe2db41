/*
 * Exposes the settings of a remote port-forward tunnel and raises its setup outcome events. Host
 * and Port name the listening side, ToHost and ToPort the destination. BoundPort is the only
 * writable setting. The destination host is stored as bytes and converted to a string on each
 * read.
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
	public partial class TElRemotePortForwardSSHTunnel : TElCustomSSHTunnel
	{
		/// <summary>
		/// Invokes the success handler only when one is assigned; with no subscriber the call does
		/// nothing.
		/// </summary>
		public void DoSetupSucceeded()
		{
			if (FOnSetupSucceeded != null)
			FOnSetupSucceeded(this);
		} // DoSetupSucceeded

		/// <summary>
		/// Same pattern as DoSetupSucceeded, for the failure handler.
		/// </summary>
		public void DoSetupFailed()
		{
			if (FOnSetupFailed != null)
			FOnSetupFailed(this);
		} // DoSetupFailed

		/// <summary>
		/// Converts the byte-form destination host with StringOfBytes on each call; ToHost reads
		/// through here.
		/// </summary>
		public string GetToHost()
		{
			string result = SBUtils.__Global.StringOfBytes(FToHost);
			return result;
		} // GetToHost

		public string Host
		{
			get { return FHost; }
		}

		/// <summary>
		/// Returns FRemotePort, the port on the listening side, not the destination port.
		/// </summary>
		public int Port
		{
			get { return FRemotePort; }
		}

		public string ToHost
		{
			get { return GetToHost(); }
		}

		public int ToPort
		{
			get { return FToPort; }
		}

		public int BoundPort
		{
			get { return FBoundPort; }
			// Stores the value without any range check.
			set { FBoundPort = value; }
		}

		public bool UseDefaultBindAddress
		{
			get { return FUseDefaultBindAddress; }
		}

		public override void Destroy()
		{
			base.Destroy();
		} // Destroy
	}
#pragma warning restore 1591
} // namespace
