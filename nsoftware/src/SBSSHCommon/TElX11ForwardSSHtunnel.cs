/*
 * Exposes the settings of an X11 forwarding tunnel as read-only properties: the authentication
 * protocol and cookie bytes, the screen number, terminal info, environment list, terminal request
 * flag and target tunnel. The byte arrays are returned as the stored references. Destroy frees the
 * environment list before the base teardown.
 */
using System;
using elSiMPLElite;
using elVCLCompatibility;
using SBUtils;
using SBStringList;
using SBSSHTerm;
using SBSSHCommonUtils;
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
	public partial class TElX11ForwardSSHTunnel : TElCustomSSHTunnel
	{
		/// <summary>
		/// The cast throws InvalidCastException if FTerminalInfo holds another type; null passes
		/// through as null.
		/// </summary>
		protected TElTerminalInfo GetTerminalInfo()
		{
			TElTerminalInfo result = (TElTerminalInfo) FTerminalInfo;
			return result;
		} // GetTerminalInfo

		public byte[] AuthenticationProtocol
		{
			get { return FAuthenticationProtocol; }
		}

		public byte[] Cookie
		{
			get { return FCookie; }
		}

		public int ScreenNumber
		{
			get { return FScreenNumber; }
		}

		public TElTerminalInfo TerminalInfo
		{
			get { return GetTerminalInfo(); }
		}

		public TElStringList Environment
		{
			get { return FEnvironment; }
		}

		public bool RequestTerminal
		{
			get { return FRequestTerminal; }
		}

		public TElCustomSSHTunnel Target
		{
			get { return FTarget; }
		}

		public override void Destroy()
		{
			// FreeAndNil takes a ref object, so the field goes through a local of that type. What
			// FreeAndNil leaves in the local is then written back to the field.
			object O = FEnvironment;
			SBUtils.__Global.FreeAndNil(ref O);
			FEnvironment = (SBStringList.TElStringList) O;
			// Runs after the environment list is released, so the tunnel's own cleanup happens
			// first.
			base.Destroy();
		} // Destroy
	}
	#pragma warning restore 1591
} // namespace
