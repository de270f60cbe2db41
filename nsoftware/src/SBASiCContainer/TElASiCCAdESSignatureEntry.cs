/*
 * Describes one signer of a CMS-based container signature: the signing certificate and optional
 * chain, a remote-sign flag, the CMS signature it maps to with that signature's index, and a
 * validity state that starts as unknown. The callback and its parameter can only be read here and
 * start as null.
 */
using SBBaseClasses;
using SBX509;
using SBCustomCertStorage;
using SBCMS;

namespace SBASiCContainer
{
	public class TElASiCCAdESSignatureEntry : TSBDisposableBase
	{
		protected internal TElX509Certificate FSigningCertificate;
		protected internal TElCustomCertStorage FSigningCertificateChain;
		protected internal TSBCMSRemoteSignCallback FRemoteSignCallback;
		protected internal object FRemoteSignParam;
		protected internal bool FRemoteSign;
		protected internal TElCMSSignature FSignature;
		/// <summary>
		/// Index of Signature within the owning signature's CMS message, set when the entry is
		/// added.
		/// </summary>
		protected internal int FSignatureIdx;
		protected internal TSBASiCSignatureValidity FValidity;
		public TElASiCCAdESSignatureEntry()
		{
			this.FSigningCertificate = null;
			this.FSigningCertificateChain = null;
			this.FRemoteSignCallback = null;
			this.FRemoteSignParam = null;
			this.FRemoteSign = false;
			this.FSignature = null;
			this.FValidity = TSBASiCSignatureValidity.asvUnknown;
		}
		
		/// <summary>
		/// Nothing is freed here, because the certificate, chain and CMS signature are only
		/// referenced.
		/// </summary>
		public override void Destroy()
		{
			base.Destroy();
		}
		
		public TElX509Certificate SigningCertificate
		{
			get { return FSigningCertificate; }
			set { FSigningCertificate = value; }
		}
		
		public TElCustomCertStorage SigningCertificateChain
		{
			get { return FSigningCertificateChain; }
			set { FSigningCertificateChain = value; }
		}
		
		public TSBCMSRemoteSignCallback RemoteSignCallback
		{
			get { return FRemoteSignCallback; }
		}
		
		public object RemoteSignParam
		{
			get { return FRemoteSignParam; }
		}
		
		public bool RemoteSign
		{
			get { return FRemoteSign; }
			set { FRemoteSign = value; }
		}
		
		public TElCMSSignature Signature
		{
			get { return FSignature; }
			set { FSignature = value; }
		}
	}
}
