using System;
using System.Linq;

using SBX509;
using SBPublicKeyCrypto;
using SBDCPKIConstants;
using SBDCDef;
using SBDC;
using SBConfigurationKeys;
using SBMime;
using SBRDN;
using SBConstants;
using SBUtils;
using SBChunkedMemoryStream;
using SBCustomCertStorage;
using SBEncryptionUtils;
using SBASN1;
using SBDCUtils;
using SBDCServer;
using SBCryptoProv;
using SBStrUtils;
using SBDumper;
using SBDCCertInfo;
using SBCMS;
using SBTSPClient;
using SBBaseClasses;
using static SBUtils.__Global;
using static SBDumper.__Global;
using static SBStrUtils.__Global;
using static SBConstants.__Global;
using static SBDCPKIConstants.__Global;

#pragma warning disable 219, 168, 649

namespace SBDCPKI
{
	/// <summary>
	/// This class is capable of processing signing operation requests. It creates an RSA (PKCS#1)
	/// signature on the data provided.
	/// </summary>
	public class TElDCX509SignOperationHandler : TElDCSignOperationHandler
	{
		protected internal TElCustomCertStorage FCertStorage;

		protected internal override Byte[] Sign(Byte[] Data, Byte[] HashAlg, TSBDCRequestedCertificatesOption RequestedCertificates, TElRelativeDistinguishedName SigningCertInfo, 
			TElRelativeDistinguishedName InputPars, TElRelativeDistinguishedName Keys, TElRelativeDistinguishedName OutputPars)
		{
			Byte [] Signature = null;
			int i;
			int SigSize;
			TElMemoryCertStorage CurrentCertStorage;
			TElX509Certificate SigningCert;
			TElRSAKeyMaterial RSAKey;
			TElRSAPublicKeyCrypto Encryptor;
			CheckLicenseKey();
			
			if (SwSLicenseKeySet() && !SwSPackageIncluded((int)TSBSWSPackage.spSBB))
				throw new EElLicenseError("Your ZalreNo license key doesn't enable the requested functionality. Please check if you have a license for the components that you are trying to use.");			
			
			if (Dumper != null && (int)Dumper.Level != 0)
			{
				Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, 
					"DC", "SBDCPKI", "TElDCX509SignOperationHandler", "Sign",
					"Data:");
				Dumper.WriteBinary(TSBDumperDetailLevel.ddlTrace, 
					"DC", "SBDCPKI", "TElDCX509SignOperationHandler", "Sign", 
					Data, 0, Data == null ? 0 : Data.Length);
				Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, 
					"DC", "SBDCPKI", "TElDCX509SignOperationHandler", "Sign",
					"HashAlg:");
				Dumper.WriteBinary(TSBDumperDetailLevel.ddlDetailedTrace, 
					"DC", "SBDCPKI", "TElDCX509SignOperationHandler", "Sign", 
					HashAlg, 0, HashAlg == null ? 0 : HashAlg.Length);
				Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, 
					"DC", "SBDCPKI", "TElDCX509SignOperationHandler", "Sign",
					"RequestedCertificates: " + IntToStr((int)RequestedCertificates));
				Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, 
					"DC", "SBDCPKI", "TElDCX509SignOperationHandler", "Sign",
					"SigningCertInfo Count: " + IntToStr(SigningCertInfo.Count));
				Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, 
					"DC", "SBDCPKI", "TElDCX509SignOperationHandler", "Sign",
					"InputPars Count: " + IntToStr(InputPars.Count));
				Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, 
					"DC", "SBDCPKI", "TElDCX509SignOperationHandler", "Sign",
					"Keys Count: " + IntToStr(Keys.Count));
			}

			if (FCertStorage == null)
				throw new EElDCX509SignOperationHandlerError(131078, "No signing certificate");
			// prepare to sign

			SigningCert = null;
			CurrentCertStorage = new TElMemoryCertStorage(null);
			try
			{
				PrepareCertificates(RequestedCertificates, SigningCertInfo, FCertStorage, ref SigningCert, CurrentCertStorage);
				if (SigningCert == null)
					throw new EElDCX509SignOperationHandlerError(131078, "No signing certificate");
				if (SigningCert.PublicKeyAlgorithm != 0 || !(SigningCert.KeyMaterial is TElRSAKeyMaterial))
					throw new EElDCX509SignOperationHandlerError("Only RSA certificates are supported");
				// sign
				RSAKey = SigningCert.KeyMaterial as TElRSAKeyMaterial;
				Encryptor = new TElRSAPublicKeyCrypto();
				try
				{
					Encryptor.KeyMaterial = RSAKey;
					Encryptor.CryptoType = TSBRSAPublicKeyCryptoType.rsapktPKCS1;
					Encryptor.UseAlgorithmPrefix = true;
					Encryptor.HashFuncOID = HashAlg;
					Encryptor.InputIsHash = true;
					Encryptor.HashAlgorithm = GetHashAlgorithmByOID(HashAlg);
					SigSize = 0;
					Encryptor.SignDetached(Data, 0, Data == null ? 0 : Data.Length, ref Signature, 0, ref SigSize);
					SetLength(ref Signature, SigSize);
					Encryptor.SignDetached(Data, 0, Data == null ? 0 : Data.Length, ref Signature, 0, ref SigSize);
					SetLength(ref Signature, SigSize);
				}
				finally
				{
					#if !SKIP_DOTNET_FREE
					Encryptor.Dispose();
					#endif
				}
				// prepare the return value
				if (RequestedCertificates != TSBDCRequestedCertificatesOption.dcrcoNoCertificates)
					AddCertToRDN(SigningCert, Keys, SB_OID_DC_SIGNING_CERTIFICATE);
				for (i = 0; i <= CurrentCertStorage.Count - 1; i++)
					AddCertToRDN(CurrentCertStorage[i], Keys, SB_OID_DC_CERTIFICATE);
			}
			finally
			{
				#if !SKIP_DOTNET_FREE
				CurrentCertStorage.Dispose();
				#endif
			}
			
			if (Dumper != null && (int)Dumper.Level != 0)
			{
				Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, 
					"DC", "SBDCPKI", "TElDCX509SignOperationHandler", "Sign",
					"Result:");
				Dumper.WriteBinary(TSBDumperDetailLevel.ddlDetailedTrace, 
					"DC", "SBDCPKI", "TElDCX509SignOperationHandler", "Sign", 
					Signature, 0, Signature == null ? 0 : Signature.Length);
			}

			return Signature;
		}

		public TElDCX509SignOperationHandler() : base()
		{
			FCertStorage = null;
		}

		public override void Destroy()
		{
			FCertStorage = null;
			base.Destroy();
		}

		public TElCustomCertStorage CertStorage
		{
			set
			{
				FCertStorage = value;
			}
		}
	}

	internal class EElDCX509SignOperationHandlerError : EElDCServerError
	{
		public EElDCX509SignOperationHandlerError(string AMessage) : base(AMessage)
		{
			
		}
		public EElDCX509SignOperationHandlerError(int AErrorCode, string AMessage) : base(AErrorCode, AMessage)
		{
			
		}	
	}

}

namespace SBDCCMS
{
	/// <summary>
	/// This class is capable of processing signing operation requests. It creates CMS signatures
	/// on the data provided.
	/// </summary>
	public class TElDCCMSSignOperationHandler : TElDCSignOperationHandler
	{
		protected internal TElCustomCertStorage FCertStorage;

		protected internal TSBDCCMSPreparedEvent FOnCMSPrepared;

		protected internal TSBDCCMSTSPClientNeededEvent FOnTSPClientNeeded;

		private struct SignState
		{
			public TElRelativeDistinguishedName InputPars;
			public TElCMSSignature Sig;
		}

		protected internal override byte[] Sign(byte[] Data, byte[] HashAlg, TSBDCRequestedCertificatesOption RequestedCertificates, 
			TElRelativeDistinguishedName SigningCertInfo, TElRelativeDistinguishedName InputPars, TElRelativeDistinguishedName Keys, 
			TElRelativeDistinguishedName OutputPars)
		{
			byte[] Result = null;
			int i;
			TElX509Certificate SigningCert;
			TElSignedCMSMessage CMSMessage;
			bool DoTimestamp;
			byte[] TimestampServiceID;
			bool Handled;
			TElCustomTSPClient TSPClient;
			SignState State = new SignState();
			TElDCPKCS7SignParameters SigParameters;
			System.IO.MemoryStream ResultStream;
			TElMemoryCertStorage CurrentCertStorage;

			State.Sig = null;
			State.InputPars = InputPars;

			CheckLicenseKey();

			if (SwSLicenseKeySet() && !SwSPackageIncluded((int)TSBSWSPackage.spSBB))
				throw new EElLicenseError("Your ZalreNo license key doesn't enable the requested functionality. Please check if you have a license for the components that you are trying to use.");			
			
			if (Dumper != null && (int)Dumper.Level != 0)
			{
				Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, 
					"DC", "SBDCCMS", "TElDCCMSSignOperationHandler", "Sign",
					"Data:");
				Dumper.WriteBinary(TSBDumperDetailLevel.ddlTrace, 
					"DC", "SBDCCMS", "TElDCCMSSignOperationHandler", "Sign", 
					Data, 0, Data == null ? 0 : Data.Length);
				Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, 
					"DC", "SBDCCMS", "TElDCCMSSignOperationHandler", "Sign",
					"HashAlg:");
				Dumper.WriteBinary(TSBDumperDetailLevel.ddlDetailedTrace, 
					"DC", "SBDCCMS", "TElDCCMSSignOperationHandler", "Sign", 
					HashAlg, 0, HashAlg == null ? 0 : HashAlg.Length);
				Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, 
					"DC", "SBDCCMS", "TElDCCMSSignOperationHandler", "Sign",
					"RequestedCertificates: " + IntToStr((int)RequestedCertificates));
				Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, 
					"DC", "SBDCCMS", "TElDCCMSSignOperationHandler", "Sign",
					"SigningCertInfo Count: " + IntToStr(SigningCertInfo.Count));
				Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, 
					"DC", "SBDCCMS", "TElDCCMSSignOperationHandler", "Sign",
					"InputPars Count: " + IntToStr(State.InputPars.Count));
				Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, 
					"DC", "SBDCCMS", "TElDCCMSSignOperationHandler", "Sign",
					"Keys Count: " + IntToStr(Keys.Count));
			}
			if (FCertStorage == null)
				throw new EElDCCMSSignOperationHandlerError(131078, "No signing certificate");
			// prepare to sign

			SigningCert = null;
			CurrentCertStorage = new TElMemoryCertStorage(null);
			try
			{
				PrepareCertificates(RequestedCertificates, SigningCertInfo, FCertStorage, ref SigningCert, CurrentCertStorage);
				if (SigningCert == null)
					throw new EElDCCMSSignOperationHandlerError(131078, "No signing certificate");
				// load extra parameters
				SigParameters = new TElDCPKCS7SignParameters();
				try
				{
					SigParameters.LoadFromRDN(State.InputPars);
					// sign
					CMSMessage = new TElSignedCMSMessage();
					try
					{
						CMSMessage.CreateNew(Data, 0, Data == null ? 0 : Data.Length);
						CMSMessage.Content.ContentIsHash = true;
						CMSMessage.AddSignature();
						State.Sig = CMSMessage[0];
						State.Sig.DigestAlgorithm = GetHashAlgorithmByOID(HashAlg);
						SetSigningOption(ref State, 1, SigParameters.InsertMessageDigests);
						SetSigningOption(ref State, 2, SigParameters.InsertSigningTime);
						SetSigningOption(ref State, 4, SigParameters.InsertContentType);
						SetSigningOption(ref State, 8, SigParameters.UseGeneralizedTimeFormat);
						SetSigningOption(ref State, 16, SigParameters.IncludeCertsToSgnData);
						SetSigningOption(ref State, 32, SigParameters.InsertSigningCertificateAttr);
						SetSigningOption(ref State, 128, SigParameters.ForceSigningCertificateV2Usage);
						if (SigParameters.SgnDataVersion != 0)
						{
							CMSMessage.ContentVersion = SigParameters.SgnDataVersion;
						}
						SigParameters.CustomSignedAttributes.Copy(State.Sig.CustomSignedAttributes);
						SigParameters.CustomUnsignedAttributes.Copy(State.Sig.CustomUnsignedAttributes);
						State.Sig.ContentType = CloneArray(SigParameters.ContentType);
						State.Sig.SigningTime = SigParameters.SigningTime;
						CMSMessage.UseUndefSize = SigParameters.UseUndefSize;

						if (FOnCMSPrepared != null)
							FOnCMSPrepared(this, CMSMessage);

						if (FRemoteSigningMode)
						{			
							State.Sig.SignRemote(SigningCert, RemoteSignCallback, RemoteSigningParams.ExternalHashCalculation, this, FCertStorage);
						}
						else
							State.Sig.Sign(SigningCert, FCertStorage);
						// timestamp if necessary
						DoTimestamp = SigParameters.Timestamp;
						if (DoTimestamp)
						{
							TimestampServiceID = SigParameters.TimestampServiceID;
							Handled = true;
							TSPClient = null;
							// raise the OnTSPClientNeeded event
							if (FOnTSPClientNeeded != null)
							{
								FOnTSPClientNeeded(this, TimestampServiceID, ref TSPClient, ref Handled);
							}
							if (!Handled)
								throw new EElDCCMSSignOperationHandlerError("Failed to acquire a TSP client object");
							// timestamp the signature
							if (TSPClient != null)
							{
								TSPClient.HashAlgorithm = SigParameters.TimestampHashAlgorithm;
								State.Sig.AddTimestamp(TSPClient);
							}
						}
						// construct the result
						ResultStream = new System.IO.MemoryStream();
						try
						{
							CMSMessage.Save(ResultStream);
							SetLength(ref Result, (int)ResultStream.Length);
							ResultStream.Position = 0;
							ResultStream.Read(Result, 0, Result == null ? 0 : Result.Length);
						}
						finally
						{
							#if !SKIP_DOTNET_FREE
							ResultStream.Dispose();
							#endif
						}
					}
					finally
					{
						#if !SKIP_DOTNET_FREE
						CMSMessage.Dispose();
						#endif
					}
				}
				finally
				{
					#if !SKIP_DOTNET_FREE
					SigParameters.Dispose();
					#endif
				}
				// prepare the return value
				if (RequestedCertificates != TSBDCRequestedCertificatesOption.dcrcoNoCertificates)
					AddCertToRDN(SigningCert, Keys, SB_OID_DC_SIGNING_CERTIFICATE);
				for (i = 0; i <= CurrentCertStorage.Count - 1; i++)
					AddCertToRDN(CurrentCertStorage[i], Keys, SB_OID_DC_CERTIFICATE);
			}
			finally
			{
				#if !SKIP_DOTNET_FREE
				CurrentCertStorage.Dispose();
				#endif
			}
			
			if (Dumper != null && (int)Dumper.Level != 0)
			{
				Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, 
					"DC", "SBDCCMS", "TElDCCMSSignOperationHandler", "Sign",
					"Result:");
				Dumper.WriteBinary(TSBDumperDetailLevel.ddlDetailedTrace, 
					"DC", "SBDCCMS", "TElDCCMSSignOperationHandler", "Sign", 
					Result, 0, Result == null ? 0 : Result.Length);
			}

			return Result;
		}



		protected internal override bool IsOperationSupported(TSBDCOperation Operation, string OperationID)
		{
			bool Result;		
			
			if (Dumper != null && (int)Dumper.Level != 0)
			{
				Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, 
					"DC", "SBDCCMS", "TElDCCMSSignOperationHandler", "IsOperationSupported",
					"Operation: " + IntToStr((int)Operation));
				Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, 
					"DC", "SBDCCMS", "TElDCCMSSignOperationHandler", "IsOperationSupported",
					"OperationID: " + OperationID);
			}     

			Result = Operation == TSBDCOperation.dcoSign;

			if (Result)
			{
				if  (OperationID != null && OperationID.Length > 0)
					Result = FAcceptedOperationIDs.IndexOf(OperationID) >= 0;
				else
					Result = FAcceptedOperationIDs.Count == 0 ? true : FAcceptedOperationIDs.IndexOf(OperationID) >= 0;
			}

			if (Dumper != null && (int)Dumper.Level != 0)
			{
				Dumper.WriteString(TSBDumperDetailLevel.ddlDebug,
					"DC", "SBDCCMS", "TElDCCMSSignOperationHandler", "IsOperationSupported",
					"Result: " + SBBoolToStr(Result));
			}

			return Result;
		}
		
		protected internal bool RemoteSignCallback(object Sender, object Param, byte[] Hash, ref byte[] SignedHash)
		{		
			if (FOnRemoteSign != null)
				FOnRemoteSign(this, Hash, ref SignedHash);

			bool Result = true;
			return Result;
		}

		public TElDCCMSSignOperationHandler() : base()
		{
			FCertStorage = null;
		}
		
		public override void Destroy()
		{	
			FCertStorage = null;
			base.Destroy();
		}

		public TElCustomCertStorage CertStorage
		{
			set
			{
				FCertStorage = value;
			}
		}

		private static void SetSigningOption(ref SignState State, int Option, bool Value)
		{
			if (Value)
				State.Sig.SigningOptions |= Option;
			else
				State.Sig.SigningOptions &= ~Option;
		}
	}

	internal class EElDCCMSSignOperationHandlerError : EElDCServerError
	{
		public EElDCCMSSignOperationHandlerError(string AMessage) : base(AMessage)
		{
			
		}
		public EElDCCMSSignOperationHandlerError(int AErrorCode, string AMessage) : base(AErrorCode, AMessage)
		{
			
		}	
	}
}
