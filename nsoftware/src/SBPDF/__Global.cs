/*
 * Keeps a shared, static list of PDF security handler instances keyed by name. Registration builds
 * an instance from the given metaclass, rejects it if a lookup by its name finds a match, and
 * appends it under the synchronizer's write lock. Unregistration builds a throwaway instance only
 * to read its name, then removes the first stored handler with that name.
 */
using SBUtils;
using SBConstants;
using System.Collections;
using SBStrUtils;
using SBRandom;
using SBSHA;
using SBRC4;
using SBAES;
using SBAESCCM;
using SBAESCTR;
using SBAESGCM;
using SBCustomCertStorage;
using SBCryptoProv;
using SBRSA;
using SBX509Ext;
using SBX509;
using SBASN1Tree;
using SBASN1;
using SBASN1Spec;
using SBPKCS7Utils;
using SBTypes;
using SBMD5;
using SBTSPClient;
using SBHTTPTSPClient;
using SBTSPCommon;
using SBCMSUtils;
using SBWinCertStorage;
using SBPublicKeyCrypto;
using SBReadOnlyMemoryStream;
using SBCMSCommon;
using SBRecipientInfo;
using SBLDAPUtils;
using SBLDAPProc;
using SBEnvelopedData;
using SBASN1Builder;
using SBCertValidation;
using SBKeychain;
using SBPublicKeyCommon;
using SBPKICommon;
using SBDLDAPCertStorage;
using SBRTTI;
using SBConstantsCore;
using SBX509CRL;
using SBCertificateSelector;
using SBTLSCertificateManager;
using SBTLSPKIUtils;
using SBDH;
using SBDiffieHellman;
using SBSimpleCRLStorage;
using SBTLSCredentialManager;
using SBTLSCommon;
using SBTLSExtensions;
using SBPKITypes;
using SBMIME;
using SBLDAPCommon;
using SBLDAPMessage;
using SBPKCS11;
using SBTLSProtocolVersion;
using SBTLSClientServer;
using SBTLSKeyDerivation;
using SBPKCS7;
using RegistryKey = Microsoft.Win32.RegistryKey;
using Registry = Microsoft.Win32.Registry;
using Win32Exception = System.ComponentModel.Win32Exception;
using SBGOST28147 = SBGOST28147Impl.TElSymmetricCrypto;
using TSecurityPermission = System.Security.Permissions.SecurityPermission;
using TSecurityPermissionFlag = System.Security.Permissions.SecurityPermissionFlag;
using SBCrypto = SBProvInfo;
using SBGost28147 = SBGOST28147Impl;
using SBGost34_10 = SBGOST34_10Impl;
using SBGost34_11 = SBGOST34_11Impl;
using SBRandomProvider = SBRndCrypto;
using SBParamUtils__TSBAlgorithmParameters = SBParamUtils.TSBAlgorithmParameters;
using SBSimpleList = SBLists.ArrayList;
namespace SBPDF
{
	public partial class __Global  
	{
		public static  void RegisterSecurityHandler(TElPDFSecurityHandler.MetaClass HandlerClass)
		{
			{
				TElPDFSecurityHandler NewHandler;
				// The new instance serves both to read the name and as the entry that gets stored.
				NewHandler = HandlerClass.@new() as TElPDFSecurityHandler;
				// A non-null result means the name is already known, so registering it twice
				// raises error 721153 instead of adding a duplicate.
				if (FindSecurityHandlerClass(NewHandler.GetName(), true, true) != null) {
					throw new SBPDFCore.EElPDFError(721153, "Security handler already registered");
				}
				// The finally releases the write lock even if Add throws.
				KnownSecurityHandlersSynchronizer.WaitToWrite();
				try {
					KnownSecurityHandlers.Add(NewHandler);
				}
				finally {KnownSecurityHandlersSynchronizer.Done();}
			}
		}
    
		public static  void UnregisterSecurityHandler(TElPDFSecurityHandler.MetaClass HandlerClass)
		{
			{
				TElPDFSecurityHandler H;
				// Used only for GetName; this instance is never added to the list.
				H = HandlerClass.@new() as TElPDFSecurityHandler;
				KnownSecurityHandlersSynchronizer.WaitToWrite();
				try {
					// Only the first match is removed, and an unknown name leaves the list
					// unchanged.
					for (int i = 0; i <= KnownSecurityHandlers.Count - 1; i++) {
						if (SBUtils.__Global.CompareStr((KnownSecurityHandlers[i] as TElPDFSecurityHandler).GetName(), H.GetName()) == 0) {
							KnownSecurityHandlers.RemoveAt(i);
							break;
						}
					}
				}
				finally {KnownSecurityHandlersSynchronizer.Done();}
			}
		}

		/// <summary>
		/// Holds handler instances, not classes, so entries are cast back to TElPDFSecurityHandler
		/// when read.
		/// </summary>
		internal static SBSimpleList KnownSecurityHandlers;
		/// <summary>
		/// Both methods here take its write lock before changing KnownSecurityHandlers.
		/// </summary>
		internal static SBSharedResource.TElSharedResource KnownSecurityHandlersSynchronizer;
		public static void Initialize() { }
	}
}
