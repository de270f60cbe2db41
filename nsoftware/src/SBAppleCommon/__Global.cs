/*
 * Binds macOS Security, CoreFoundation, Foundation and libSystem entry points for P/Invoke, and
 * adds helpers for CoreFoundation strings, releasing objects and status text. Framework constants
 * such as kSecClass are not imported as functions. Instead, each is found at run time by dlsym on
 * a handle from libSecHandle or libCFHandle. Its address is cached in a static field, and the
 * pointer stored at that address is read on every call. SB_CFSTR and ConvertToSecString turn
 * managed strings into zero-terminated UTF-8 and then into CFString objects, and CFStringToString
 * converts back. GetOSStatusString turns the Int32 status returned by the Security calls into
 * text. The cached handles and addresses are plain static fields shared by every caller.
 */
using System;
using System.Runtime.InteropServices;

#pragma warning disable 1591

namespace SBAppleCommon
{
	#region Imports / Constants
	/// <summary>
	/// Static holder for the bindings and caches; it is never instantiated, and the first constant
	/// lookup is what triggers the dlopen of its framework.
	/// </summary>
	public static class __Global
	{
		/// <summary>
		/// Returns an Int32 status (zero on success; GetOSStatusString gives text for the rest) and
		/// writes the matched item or collection into res. That result follows the CoreFoundation
		/// Copy rule, so the caller owns it and releases it with FreeCF.
		/// </summary>
		[DllImport ("/System/Library/Frameworks/Security.framework/Security", EntryPoint="SecItemCopyMatching", CharSet=CharSet.Auto, SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
		public static extern Int32 SB_SecItemCopyMatching(IntPtr query, ref IntPtr res);
		/// <summary>
		/// Takes an attribute dictionary built from the kSec* keys resolved below; anything written
		/// to res is owned by the caller and must be released.
		/// </summary>
		[DllImport ("/System/Library/Frameworks/Security.framework/Security", EntryPoint="SecItemAdd", CharSet=CharSet.Auto, SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
		public static extern Int32 SB_SecItemAdd(IntPtr attributes, ref IntPtr res);
		/// <summary>
		/// Removes the items matching the query dictionary; only the Int32 status comes back.
		/// </summary>
		[DllImport ("/System/Library/Frameworks/Security.framework/Security", EntryPoint="SecItemDelete", CharSet=CharSet.Auto, SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
		public static extern Int32 SB_SecItemDelete(IntPtr query);
		/// <summary>
		/// Returns a new CFData holding the certificate's DER bytes; read it with
		/// SB_CFDataGetLength and SB_CFDataGetBytePtr before releasing it.
		/// </summary>
		[DllImport ("/System/Library/Frameworks/Security.framework/Security", EntryPoint="SecCertificateCopyData", CharSet=CharSet.Auto, SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
		public static extern IntPtr SB_SecCertificateCopyData(IntPtr cert);
		/// <summary>
		/// Builds a certificate object from a CFData of DER bytes, such as one made by
		/// SB_CFDataCreate; a zero result means the bytes could not be parsed as a certificate.
		/// </summary>
		[DllImport ("/System/Library/Frameworks/Security.framework/Security", EntryPoint="SecCertificateCreateWithData", CharSet=CharSet.Auto, SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
		public static extern IntPtr SB_SecCertificateCreateWithData(IntPtr allocator, IntPtr data);
		/// <summary>
		/// Returns a new CFString naming the subject, which can be converted with CFStringToString
		/// and must then be released with FreeCF.
		/// </summary>
		[DllImport ("/System/Library/Frameworks/Security.framework/Security", EntryPoint="SecCertificateCopySubjectSummary", CharSet=CharSet.Auto, SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
		public static extern IntPtr SB_SecCertificateCopySubjectSummary(IntPtr cert);
		/// <summary>
		/// Writes the identity's certificate into cert as an owned reference; the Int32 return is
		/// the status.
		/// </summary>
		[DllImport ("/System/Library/Frameworks/Security.framework/Security", EntryPoint="SecIdentityCopyCertificate", CharSet=CharSet.Auto, SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
		public static extern Int32 SB_SecIdentityCopyCertificate(IntPtr identity, ref IntPtr cert);
		/// <summary>
		/// certs may be one certificate or a CFArray whose first element is the certificate to
		/// evaluate; policies can come from SB_SecPolicyCreateBasicX509, and the trust object
		/// written to trust is owned by the caller.
		/// </summary>
		[DllImport ("/System/Library/Frameworks/Security.framework/Security", EntryPoint="SecTrustCreateWithCertificates", CharSet=CharSet.Auto, SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
		public static extern Int32 SB_SecTrustCreateWithCertificates(IntPtr certs, IntPtr policies, ref IntPtr trust);
		/// <summary>
		/// anchorCerts is a CFArray of certificates that evaluation of this trust object accepts as
		/// roots.
		/// </summary>
		[DllImport ("/System/Library/Frameworks/Security.framework/Security", EntryPoint="SecTrustSetAnchorCertificates", CharSet=CharSet.Auto, SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
		public static extern Int32 SB_SecTrustSetAnchorCertificates(IntPtr trust, IntPtr anchorCerts);
		/// <summary>
		/// Passing false keeps the system roots in use alongside the anchors set above; true limits
		/// evaluation to those anchors.
		/// </summary>
		[DllImport ("/System/Library/Frameworks/Security.framework/Security", EntryPoint="SecTrustSetAnchorCertificatesOnly", CharSet=CharSet.Auto, SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
		public static extern Int32 SB_SecTrustSetAnchorCertificatesOnly(IntPtr trust, Boolean anchorCertsOnly);
		/// <summary>
		/// The verdict on the chain is written into res; the Int32 return only says whether the
		/// evaluation could run, not whether the chain is trusted.
		/// </summary>
		[DllImport ("/System/Library/Frameworks/Security.framework/Security", EntryPoint="SecTrustEvaluate", CharSet=CharSet.Auto, SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
		public static extern Int32 SB_SecTrustEvaluate(IntPtr trust, ref SB_SecTrustResultType res);
		/// <summary>
		/// Returns a CFData recording the current evaluation's failures; it can be handed to
		/// SB_SecTrustSetExceptions on a later trust object for the same certificates so those
		/// failures are accepted.
		/// </summary>
		[DllImport ("/System/Library/Frameworks/Security.framework/Security", EntryPoint="SecTrustCopyExceptions", CharSet=CharSet.Auto, SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
		public static extern IntPtr SB_SecTrustCopyExceptions(IntPtr trust);
		[DllImport ("/System/Library/Frameworks/Security.framework/Security", EntryPoint="SecTrustSetExceptions", CharSet=CharSet.Auto, SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
		public static extern Boolean SB_SecTrustSetExceptions(IntPtr trust, IntPtr exceptions);
		/// <summary>
		/// Creates the basic X.509 policy object passed as the policies argument of
		/// SB_SecTrustCreateWithCertificates; the caller releases it.
		/// </summary>
		[DllImport ("/System/Library/Frameworks/Security.framework/Security", EntryPoint="SecPolicyCreateBasicX509", CharSet=CharSet.Auto, SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
		public static extern IntPtr SB_SecPolicyCreateBasicX509();
		/// <summary>
		/// pkcs12data is a CFData blob and options a dictionary keyed by kSecImportExportPassphrase
		/// and related keys; items receives a CFArray of dictionaries with kSecImportItemIdentity
		/// and kSecImportItemCertChain entries.
		/// </summary>
		[DllImport ("/System/Library/Frameworks/Security.framework/Security", EntryPoint="SecPKCS12Import", CharSet=CharSet.Auto, SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
		public static extern Int32 SB_SecPKCS12Import(IntPtr pkcs12data, IntPtr options, ref IntPtr items);
		/// <summary>
		/// Writes a CFArray of the keychains currently searched into list, owned by the caller; its
		/// value can feed kSecMatchSearchList.
		/// </summary>
		[DllImport ("/System/Library/Frameworks/Security.framework/Security", EntryPoint="SecKeychainCopySearchList", CharSet=CharSet.Auto, SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
		public static extern Int32 SB_SecKeychainCopySearchList(ref IntPtr list);
		/// <summary>
		/// status receives the keychain's status bits; the Int32 return reports whether the query
		/// itself worked.
		/// </summary>
		[DllImport ("/System/Library/Frameworks/Security.framework/Security", EntryPoint="SecKeychainGetStatus", CharSet=CharSet.Auto, SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
		public static extern Int32 SB_SecKeychainGetStatus(IntPtr keychain, ref IntPtr status);
		[DllImport ("/System/Library/Frameworks/Security.framework/Security", EntryPoint="SecKeychainGetPath", CharSet=CharSet.Auto, SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
		public static extern Int32 SB_SecKeychainGetPath(IntPtr keychain, ref UInt32 pathLength, IntPtr pathName);
		[DllImport ("/System/Library/Frameworks/Security.framework/Security", EntryPoint="SecKeychainOpen", CharSet=CharSet.Auto, SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
		public static extern Int32 SB_SecKeychainOpen(IntPtr pathName, ref IntPtr keychain);
		[DllImport ("/System/Library/Frameworks/Security.framework/Security", EntryPoint="SecKeychainCreate", CharSet=CharSet.Auto, SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
		public static extern Int32 SB_SecKeychainCreate(IntPtr pathName, UInt32 passwordLength, IntPtr password, Boolean promptUser, IntPtr initialAccess, ref IntPtr keychain);

		/// <summary>
		/// Writes a new access object into access; it can be passed as initialAccess to
		/// SB_SecKeychainCreate or as the value for kSecImportExportAccess.
		/// </summary>
		[DllImport ("/System/Library/Frameworks/Security.framework/Security", EntryPoint="SecAccessCreate", CharSet=CharSet.Auto, SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
		public static extern Int32 SB_SecAccessCreate(IntPtr descriptor, IntPtr trustedList, ref IntPtr access);

		//// File: SecBase.h
		[DllImport ("/System/Library/Frameworks/Security.framework/Security", EntryPoint="SecCopyErrorMessageString", CharSet=CharSet.Auto, SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
		public static extern IntPtr SB_SecCopyErrorMessageString(Int32 status, IntPtr reserved);

		//// File: SecIdentity.h
		[DllImport ("/System/Library/Frameworks/Security.framework/Security", EntryPoint="SecIdentityCreateWithCertificate", CharSet=CharSet.Auto, SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
		public static extern Int32 SB_SecIdentityCreateWithCertificate(IntPtr keychainOrArr, IntPtr cert, ref IntPtr ident);
		//// File: SecCertificate.h
		[DllImport ("/System/Library/Frameworks/Security.framework/Security", EntryPoint="SecCertificateAddToKeychain", CharSet=CharSet.Auto, SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
		public static extern Int32 SB_SecCertificateAddToKeychain(IntPtr cert, IntPtr keychain);

		/// File: SecTrust.h
		[DllImport ("/System/Library/Frameworks/Security.framework/Security", EntryPoint="SecTrustSettingsSetTrustSettings", CharSet=CharSet.Auto, SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
		public static extern Int32 SB_SecTrustSettingsSetTrustSettings(IntPtr certRef, SB_SecTrustSettingsDomain domain, IntPtr trustSettingsDictOrArray);

		#region CoreFoundation imports
		/// File: CFBase.h
		[DllImport ("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint="CFRelease", CharSet=CharSet.Auto, SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
		public static extern void SB_CFRelease(IntPtr cf);

		//// File: CFDictionary.h
		[DllImport ("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint="CFDictionaryCreateMutable", CharSet=CharSet.Auto, SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
		public static extern IntPtr SB_CFDictionaryCreateMutable(IntPtr allocator, Int32 capacity, IntPtr keyCallBacks, IntPtr valueCallBacks);
		/// <summary>
		/// Adds the pair only when the key is absent; with the kCFType callbacks from the accessors
		/// below, the dictionary retains both key and value, so the caller may release its own
		/// references afterward.
		/// </summary>
		[DllImport ("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint="CFDictionaryAddValue", CharSet=CharSet.Auto, SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
		public static extern void SB_CFDictionaryAddValue(IntPtr theDict, IntPtr key, IntPtr value);
		/// <summary>
		/// Returns true and writes value only when key is present; the value follows the Get rule
		/// and is owned by the dictionary, so the caller must not release it.
		/// </summary>
		[DllImport ("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint="CFDictionaryGetValueIfPresent", CharSet=CharSet.Auto, SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
		public static extern Boolean SB_CFDictionaryGetValueIfPresent(IntPtr dict, IntPtr key, ref IntPtr value);

		//// File: CFArray.h
		[DllImport ("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint="CFArrayCreate", CharSet=CharSet.Auto, SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
		public static extern IntPtr SB_CFArrayCreate(IntPtr allocator, IntPtr values, Int32 numValues, IntPtr callBacks);
		/// <summary>
		/// With the callbacks from SB_kCFTypeArrayCallBacks, appended values are retained by the
		/// array.
		/// </summary>
		[DllImport ("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint="CFArrayCreateMutable", CharSet=CharSet.Auto, SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
		public static extern IntPtr SB_CFArrayCreateMutable(IntPtr allocator, Int32 capacity, IntPtr callBacks);
		[DllImport ("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint="CFArrayAppendValue", CharSet=CharSet.Auto, SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
		public static extern void SB_CFArrayAppendValue(IntPtr arr, IntPtr value);
		/// <summary>
		/// Count of elements, used as the exclusive upper bound for SB_CFArrayGetValueAtIndex.
		/// </summary>
		[DllImport ("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint="CFArrayGetCount", CharSet=CharSet.Auto, SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
		public static extern Int32 SB_CFArrayGetCount(IntPtr theArray);
		/// <summary>
		/// idx must be in 0 to count-1; the element returned is owned by the array and stays valid
		/// only while the array lives.
		/// </summary>
		[DllImport ("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint="CFArrayGetValueAtIndex", CharSet=CharSet.Auto, SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
		public static extern IntPtr SB_CFArrayGetValueAtIndex(IntPtr theArray, Int32 idx);

		//// File: CFData.h
		[DllImport ("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint="CFDataGetLength", CharSet=CharSet.Auto, SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
		public static extern Int32 SB_CFDataGetLength(IntPtr data);
		/// <summary>
		/// The pointer refers to storage inside the CFData object, so bytes must be copied out
		/// before that object is released with FreeCF.
		/// </summary>
		[DllImport ("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint="CFDataGetBytePtr", CharSet=CharSet.Auto, SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
		public static extern IntPtr SB_CFDataGetBytePtr(IntPtr data);
		/// <summary>
		/// Copies length bytes from bytes into a new CFData, so the source buffer can be freed
		/// right after the call.
		/// </summary>
		[DllImport ("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint="CFDataCreate", CharSet=CharSet.Auto, SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
		public static extern IntPtr SB_CFDataCreate(IntPtr allocator, IntPtr bytes, Int32 length);

		//// File: CFString.h
		[DllImport ("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint="__CFStringMakeConstantString", CharSet=CharSet.Auto, SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
		public static extern IntPtr SB___CFStringMakeConstantString(IntPtr str);
		/// <summary>
		/// buffer receives length UTF-16 code units starting at location, so it needs 2*length
		/// bytes, which is what CFStringToString allocates.
		/// </summary>
		[DllImport ("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint="CFStringGetCharacters", CharSet=CharSet.Auto, SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
		public static extern void SB_CFStringGetCharacters(IntPtr theString, Int32 location, Int32 length, IntPtr buffer);
		/// <summary>
		/// Counts UTF-16 code units, not bytes, so a character outside the Basic Multilingual Plane
		/// counts as 2.
		/// </summary>
		[DllImport ("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint="CFStringGetLength", CharSet=CharSet.Auto, SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
		public static extern Int32 SB_CFStringGetLength(IntPtr theString);
		/// <summary>
		/// compareOptions is a CFStringCompareFlags bit mask; zero gives a plain, case-sensitive
		/// comparison.
		/// </summary>
		[DllImport ("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint="CFStringCompare", CharSet=CharSet.Auto, SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
		public static extern SB_CFComparisionResult SB_CFStringCompare(IntPtr theString1, IntPtr theString2, UInt32 compareOptions);
		#endregion CoreFoundation imports

		//// File: NSPathUtilities.h
		[DllImport ("/System/Library/Frameworks/Foundation.framework/Foundation", EntryPoint="NSHomeDirectory", CharSet=CharSet.Auto, SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
		public static extern IntPtr SB_NSHomeDirectory();
		#endregion

		// -------- libSystem.dylib
		[DllImport ("/usr/lib/libSystem.dylib", EntryPoint="dlopen", CharSet=CharSet.Auto, SetLastError=true)]
		public static extern IntPtr dlopen(string name, int mode);
		/// <summary>
		/// Returns the address of the named exported symbol, or zero when the symbol is not found.
		/// For a data constant, this is the address of the variable, not its value, which is why
		/// the accessors below read through it.
		/// </summary>
		[DllImport ("/usr/lib/libSystem.dylib", EntryPoint="dlsym", CharSet=CharSet.Auto, SetLastError=true)]
		public static extern IntPtr dlsym(IntPtr lib, string name);
		[DllImport ("/usr/lib/libSystem.dylib", EntryPoint="dlclose", CharSet=CharSet.Auto, SetLastError=true)]
		public static extern int dlclose(IntPtr lib);

		// -------- libSecHandle
		public static IntPtr _libSecHandle = IntPtr.Zero;

		// -------- lib corefoundation handle
		public static IntPtr _libCFHandle = IntPtr.Zero;

		public static IntPtr SB_kAuthorizationEmptyEnvironment = IntPtr.Zero;
		internal static IntPtr _SB_kCFNull = IntPtr.Zero;

		/// <summary>
		/// Each slot that has an accessor below caches the dlsym address of the constant with the
		/// same name. IntPtr.Zero means the lookup has not yet produced an address, so the accessor
		/// tries it again on the next call.
		/// </summary>
		internal static IntPtr _SB_kSecClass = IntPtr.Zero;
		internal static IntPtr _SB_kSecClassCertificate = IntPtr.Zero;
		internal static IntPtr _SB_kSecClassKey = IntPtr.Zero;
		internal static IntPtr _SB_kSecClassIdentity = IntPtr.Zero;

		/// <summary>
		/// Match keys shape SecItemCopyMatching queries; pairing kSecMatchLimit with
		/// kSecMatchLimitAll asks for every matching item instead of only the first.
		/// </summary>
		internal static IntPtr _SB_kSecMatchSearchList = IntPtr.Zero;
		internal static IntPtr _SB_kSecMatchLimit = IntPtr.Zero;
		internal static IntPtr _SB_kSecMatchLimitAll = IntPtr.Zero;
		internal static IntPtr _SB_kSecMatchLimitOne = IntPtr.Zero;
		internal static IntPtr _SB_kSecMatchItemList = IntPtr.Zero;
		internal static IntPtr _SB_kSecMatchTrustedOnly = IntPtr.Zero;
		internal static IntPtr _SB_kSecMatchValidOnDate = IntPtr.Zero;
		internal static IntPtr _SB_kSecMatchSubjectContains = IntPtr.Zero;
		internal static IntPtr _SB_kSecMatchIssuers = IntPtr.Zero;

		/// <summary>
		/// Return keys take kCFBooleanTrue as their value and decide what the result written by
		/// SecItemCopyMatching contains.
		/// </summary>
		internal static IntPtr _SB_kSecReturnRef = IntPtr.Zero;
		internal static IntPtr _SB_kSecReturnData = IntPtr.Zero;
		internal static IntPtr _SB_kSecReturnAttributes = IntPtr.Zero;
		internal static IntPtr _SB_kSecReturnPersistentRef = IntPtr.Zero;
		internal static IntPtr _SB_kSecUseItemList = IntPtr.Zero;

		/// <summary>
		/// Value keys carry the item itself in an add or delete dictionary.
		/// </summary>
		internal static IntPtr _SB_kSecValueData = IntPtr.Zero;
		internal static IntPtr _SB_kSecValueRef = IntPtr.Zero;
		internal static IntPtr _SB_kSecValuePersistentRef = IntPtr.Zero;

		/// <summary>
		/// The CoreFoundation slots resolve through libCFHandle, while the kSec slots resolve
		/// through libSecHandle.
		/// </summary>
		internal static IntPtr _SB_kCFTypeDictionaryKeyCallBacks = IntPtr.Zero;
		internal static IntPtr _SB_kCFTypeDictionaryValueCallBacks = IntPtr.Zero;
		internal static IntPtr _SB_kCFTypeArrayCallBacks = IntPtr.Zero;
		internal static IntPtr _SB_kCFAllocatorDefault = IntPtr.Zero;
		internal static IntPtr _SB_kCFBooleanTrue = IntPtr.Zero;
		internal static IntPtr _SB_kCFBooleanFalse = IntPtr.Zero;
		internal static IntPtr _SB_kCFRunLoopDefaultMode = IntPtr.Zero;

		internal static IntPtr _SB_kSecAttrKeyClass = IntPtr.Zero;
		internal static IntPtr _SB_kSecAttrKeyClassPublic = IntPtr.Zero;
		internal static IntPtr _SB_kSecAttrKeyClassPrivate = IntPtr.Zero;
		internal static IntPtr _SB_kSecAttrKeyClassSymmetric = IntPtr.Zero;
		internal static IntPtr _SB_kSecAttrKeyType = IntPtr.Zero;
		internal static IntPtr _SB_kSecAttrKeyTypeRSA = IntPtr.Zero;
		internal static IntPtr _SB_kSecAttrKeyTypeEC = IntPtr.Zero;

		internal static IntPtr _SB_kSecAttrCanEncrypt = IntPtr.Zero;
		internal static IntPtr _SB_kSecAttrCanDecrypt = IntPtr.Zero;
		internal static IntPtr _SB_kSecAttrCanDerive = IntPtr.Zero;
		internal static IntPtr _SB_kSecAttrCanSign = IntPtr.Zero;
		internal static IntPtr _SB_kSecAttrCanVerify = IntPtr.Zero;
		internal static IntPtr _SB_kSecAttrCanWrap = IntPtr.Zero;
		internal static IntPtr _SB_kSecAttrCanUnwrap = IntPtr.Zero;
		internal static IntPtr _SB_kSecAttrIsPermanent = IntPtr.Zero;
		internal static IntPtr _SB_kSecAttrCertificateType = IntPtr.Zero;
		internal static IntPtr _SB_kSecAttrCertificateEncoding = IntPtr.Zero;
		internal static IntPtr _SB_kSecAttrLabel = IntPtr.Zero;
		internal static IntPtr _SB_kSecAttrSubject = IntPtr.Zero;
		internal static IntPtr _SB_kSecAttrIssuer = IntPtr.Zero;
		internal static IntPtr _SB_kSecAttrSerialNumber = IntPtr.Zero;
		internal static IntPtr _SB_kSecAttrSubjectKeyID = IntPtr.Zero;
		internal static IntPtr _SB_kSecAttrPublicKeyHash = IntPtr.Zero;
		internal static IntPtr _SB_kSecAttrApplicationLabel = IntPtr.Zero;
		internal static IntPtr _SB_kSecAttrApplicationTag = IntPtr.Zero;
		internal static IntPtr _SB_kSecAttrKeySizeInBits = IntPtr.Zero;
		internal static IntPtr _SB_kSecAttrEffectiveKeySize = IntPtr.Zero;

		internal static IntPtr _SB_kSecPropertyTypeTitle = IntPtr.Zero;
		internal static IntPtr _SB_kSecPropertyTypeError = IntPtr.Zero;

		internal static IntPtr _SB_kSecTrustEvaluationDate = IntPtr.Zero;
		internal static IntPtr _SB_kSecTrustExtendedValidation = IntPtr.Zero;
		internal static IntPtr _SB_kSecTrustOrganizationName = IntPtr.Zero;
		internal static IntPtr _SB_kSecTrustResultValue = IntPtr.Zero;
		internal static IntPtr _SB_kSecTrustRevocationChecked = IntPtr.Zero;
		internal static IntPtr _SB_kSecTrustRevocationValidUntilDate = IntPtr.Zero;

		/// <summary>
		/// Keys for the SecPKCS12Import options dictionary and for the per-item dictionaries in the
		/// array it returns.
		/// </summary>
		internal static IntPtr _SB_kSecImportExportPassphrase = IntPtr.Zero;
		internal static IntPtr _SB_kSecImportItemLabel = IntPtr.Zero;
		internal static IntPtr _SB_kSecImportItemKeyID = IntPtr.Zero;
		internal static IntPtr _SB_kSecImportItemTrust = IntPtr.Zero;
		internal static IntPtr _SB_kSecImportItemCertChain = IntPtr.Zero;
		internal static IntPtr _SB_kSecImportItemIdentity = IntPtr.Zero;

		internal static IntPtr _SB_kSecImportExportKeychain = IntPtr.Zero;
		internal static IntPtr _SB_kSecImportExportAccess = IntPtr.Zero;
		internal static IntPtr _SB_kSecUseKeychain = IntPtr.Zero;

		internal static IntPtr _SB_kSecAttrKeyTypeDSA = IntPtr.Zero;
		internal static IntPtr _SB_kSecAttrKeyTypeAES = IntPtr.Zero;
		internal static IntPtr _SB_kSecAttrKeyTypeDES = IntPtr.Zero;
		internal static IntPtr _SB_kSecAttrKeyType3DES = IntPtr.Zero;
		internal static IntPtr _SB_kSecAttrKeyTypeRC4 = IntPtr.Zero;
		internal static IntPtr _SB_kSecAttrKeyTypeRC2 = IntPtr.Zero;
		internal static IntPtr _SB_kSecAttrKeyTypeCAST = IntPtr.Zero;
		internal static IntPtr _SB_kSecAttrKeyTypeECDSA = IntPtr.Zero;

		internal static IntPtr _SB_kSecAttrIsSensitive = IntPtr.Zero;
		internal static IntPtr _SB_kSecAttrIsExtractable = IntPtr.Zero;

		internal static IntPtr _SB_kSecAttrAccess = IntPtr.Zero;

		internal static IntPtr _SB_kSecAttrAccessible = IntPtr.Zero;
		internal static IntPtr _SB_kSecAttrAccessGroup = IntPtr.Zero;
		internal static IntPtr _SB_kSecAttrAccessibleWhenUnlocked = IntPtr.Zero;
		internal static IntPtr _SB_kSecAttrAccessibleAfterFirstUnlock = IntPtr.Zero;
		internal static IntPtr _SB_kSecAttrAccessibleAlways = IntPtr.Zero;
		internal static IntPtr _SB_kSecAttrAccessibleWhenUnlockedThisDeviceOnly = IntPtr.Zero;
		internal static IntPtr _SB_kSecAttrAccessibleAfterFirstUnlockThisDeviceOnly = IntPtr.Zero;
		internal static IntPtr _SB_kSecAttrAccessibleAlwaysThisDeviceOnly = IntPtr.Zero;

		/// <summary>
		/// The dlsym result is the address of the kCFBooleanTrue variable, so the CFBoolean object
		/// itself is read from that address on each call rather than being cached.
		/// </summary>
		public static IntPtr SB_kCFBooleanTrue()
		{
			// A zero slot means the symbol was never resolved, or was not found last time, so
			// dlsym runs again.
			if(_SB_kCFBooleanTrue == IntPtr.Zero)
				_SB_kCFBooleanTrue = dlsym(libCFHandle(), "kCFBooleanTrue");
			IntPtr res = System.Runtime.InteropServices.Marshal.ReadIntPtr(_SB_kCFBooleanTrue);
			return res;
		}

		/// <summary>
		/// The default allocator object, read from its variable; it can be passed wherever an
		/// allocator argument appears, such as SB_CFDataCreate.
		/// </summary>
		public static IntPtr SB_kCFAllocatorDefault()
		{
			if(_SB_kCFAllocatorDefault == IntPtr.Zero)
				_SB_kCFAllocatorDefault = dlsym(libCFHandle(), "kCFAllocatorDefault");
			IntPtr res =  System.Runtime.InteropServices.Marshal.ReadIntPtr(_SB_kCFAllocatorDefault);
			return res;
		}

		/// <summary>
		/// Resolved like the others but checked afterward: this accessor throws instead of reading
		/// from a zero address when the symbol was not found.
		/// </summary>
		public static IntPtr SB_kCFTypeDictionaryKeyCallBacks()
		{
			if(_SB_kCFTypeDictionaryKeyCallBacks == IntPtr.Zero)
				_SB_kCFTypeDictionaryKeyCallBacks = dlsym(libCFHandle(), "kCFTypeDictionaryKeyCallBacks");
			if (_SB_kCFTypeDictionaryKeyCallBacks == IntPtr.Zero)
				throw new System.Exception("Error 777");
			IntPtr res = System.Runtime.InteropServices.Marshal.ReadIntPtr(_SB_kCFTypeDictionaryKeyCallBacks);
			return res;
		}

		/// <summary>
		/// Pass as valueCallBacks to SB_CFDictionaryCreateMutable so the dictionary retains and
		/// releases its values.
		/// </summary>
		public static IntPtr SB_kCFTypeDictionaryValueCallBacks()
		{
			if(_SB_kCFTypeDictionaryValueCallBacks == IntPtr.Zero)
				_SB_kCFTypeDictionaryValueCallBacks = dlsym(libCFHandle(), "kCFTypeDictionaryValueCallBacks");
			IntPtr res = System.Runtime.InteropServices.Marshal.ReadIntPtr(_SB_kCFTypeDictionaryValueCallBacks);
			return res;
		}

		/// <summary>
		/// Pass as callBacks to SB_CFArrayCreate or SB_CFArrayCreateMutable so the array retains
		/// and releases its elements.
		/// </summary>
		public static IntPtr SB_kCFTypeArrayCallBacks()
		{
			if(_SB_kCFTypeArrayCallBacks == IntPtr.Zero)
				_SB_kCFTypeArrayCallBacks = dlsym(libCFHandle(), "kCFTypeArrayCallBacks");
			IntPtr res = System.Runtime.InteropServices.Marshal.ReadIntPtr(_SB_kCFTypeArrayCallBacks);
			return res;
		}

		/// <summary>
		/// Key for the item class in a query or attribute dictionary, paired with values such as
		/// SB_kSecClassCertificate or SB_kSecClassIdentity.
		/// </summary>
		public static IntPtr SB_kSecClass()
		{
			if(_SB_kSecClass == IntPtr.Zero)
				_SB_kSecClass = dlsym(libSecHandle(), "kSecClass");
			IntPtr res = System.Runtime.InteropServices.Marshal.ReadIntPtr(_SB_kSecClass);
			return res;
		}

		public static IntPtr SB_kSecClassCertificate()
		{
			if(_SB_kSecClassCertificate == IntPtr.Zero)
				_SB_kSecClassCertificate = dlsym(libSecHandle(), "kSecClassCertificate");
			IntPtr res = System.Runtime.InteropServices.Marshal.ReadIntPtr(_SB_kSecClassCertificate);
			return res;
		}

		/// <summary>
		/// Identity class value; a match with it returns certificates that have a private key, as
		/// identity references.
		/// </summary>
		public static IntPtr SB_kSecClassIdentity()
		{
			if(_SB_kSecClassIdentity == IntPtr.Zero)
				_SB_kSecClassIdentity = dlsym(libSecHandle(), "kSecClassIdentity");
			IntPtr res = System.Runtime.InteropServices.Marshal.ReadIntPtr(_SB_kSecClassIdentity);
			return res;
		}

		/// <summary>
		/// Paired with SB_kSecMatchLimitAll to lift the default limit of one result.
		/// </summary>
		public static IntPtr SB_kSecMatchLimit()
		{
			if(_SB_kSecMatchLimit == IntPtr.Zero)
				_SB_kSecMatchLimit = dlsym(libSecHandle(), "kSecMatchLimit");
			IntPtr res = System.Runtime.InteropServices.Marshal.ReadIntPtr(_SB_kSecMatchLimit);
			return res;
		}

		/// <summary>
		/// Its value is a CFArray of keychains, such as the list from SB_SecKeychainCopySearchList,
		/// that restricts where the query looks.
		/// </summary>
		public static IntPtr SB_kSecMatchSearchList()
		{
			if(_SB_kSecMatchSearchList == IntPtr.Zero)
				_SB_kSecMatchSearchList = dlsym(libSecHandle(), "kSecMatchSearchList");
			IntPtr res = System.Runtime.InteropServices.Marshal.ReadIntPtr(_SB_kSecMatchSearchList);
			return res;
		}

		public static IntPtr SB_kSecMatchLimitAll()
		{
			if(_SB_kSecMatchLimitAll == IntPtr.Zero)
				_SB_kSecMatchLimitAll = dlsym(libSecHandle(), "kSecMatchLimitAll");
			IntPtr res = System.Runtime.InteropServices.Marshal.ReadIntPtr(_SB_kSecMatchLimitAll);
			return res;
		}

		/// <summary>
		/// Paired with kCFBooleanTrue so SecItemCopyMatching writes object references into its
		/// result.
		/// </summary>
		public static IntPtr SB_kSecReturnRef()
		{
			if(_SB_kSecReturnRef == IntPtr.Zero)
				_SB_kSecReturnRef = dlsym(libSecHandle(), "kSecReturnRef");
			IntPtr res = System.Runtime.InteropServices.Marshal.ReadIntPtr(_SB_kSecReturnRef);
			return res;
		}

		/// <summary>
		/// Key whose value is an existing object reference, for example a certificate from
		/// SB_SecCertificateCreateWithData passed to SB_SecItemAdd.
		/// </summary>
		public static IntPtr SB_kSecValueRef()
		{
			if(_SB_kSecValueRef == IntPtr.Zero)
				_SB_kSecValueRef = dlsym(libSecHandle(), "kSecValueRef");
			IntPtr res = System.Runtime.InteropServices.Marshal.ReadIntPtr(_SB_kSecValueRef);
			return res;
		}

		////// File: SecImportExport.h
		public static IntPtr SB_kSecImportExportPassphrase()
		{
			// In the SB_SecPKCS12Import options dictionary, the value for this key is the password
			// as a CFString, such as one made by SB_CFSTR.
			if(_SB_kSecImportExportPassphrase == IntPtr.Zero)
				_SB_kSecImportExportPassphrase = dlsym(libSecHandle(), "kSecImportExportPassphrase");
			IntPtr res = System.Runtime.InteropServices.Marshal.ReadIntPtr(_SB_kSecImportExportPassphrase);
			return res;
		}

		/// <summary>
		/// Key in each imported item dictionary whose value is a CFArray of that identity's
		/// certificates; the array is owned by the item dictionary.
		/// </summary>
		public static IntPtr SB_kSecImportItemCertChain()
		{
			if(_SB_kSecImportItemCertChain == IntPtr.Zero)
				_SB_kSecImportItemCertChain = dlsym(libSecHandle(), "kSecImportItemCertChain");
			IntPtr res = System.Runtime.InteropServices.Marshal.ReadIntPtr(_SB_kSecImportItemCertChain);
			return res;
		}

		/// <summary>
		/// Key in each imported item dictionary whose value is the identity reference, from which
		/// SB_SecIdentityCopyCertificate can extract the certificate.
		/// </summary>
		public static IntPtr SB_kSecImportItemIdentity()
		{
			if(_SB_kSecImportItemIdentity == IntPtr.Zero)
				_SB_kSecImportItemIdentity = dlsym(libSecHandle(), "kSecImportItemIdentity");
			IntPtr res = System.Runtime.InteropServices.Marshal.ReadIntPtr(_SB_kSecImportItemIdentity);
			return res;
		}

		/// <summary>
		/// IsAppleKeychainIOS calls this accessor as a probe, so whether it succeeds decides that
		/// method's result.
		/// </summary>
		public static IntPtr SB_kSecImportExportKeychain()
		{
			if(_SB_kSecImportExportKeychain == IntPtr.Zero)
				_SB_kSecImportExportKeychain = dlsym(libSecHandle(), "kSecImportExportKeychain");
			IntPtr res = System.Runtime.InteropServices.Marshal.ReadIntPtr(_SB_kSecImportExportKeychain);
			return res;
		}

		/// <summary>
		/// Its value in the import options is an access object such as one from SB_SecAccessCreate.
		/// </summary>
		public static IntPtr SB_kSecImportExportAccess()
		{
			if(_SB_kSecImportExportAccess == IntPtr.Zero)
				_SB_kSecImportExportAccess = dlsym(libSecHandle(), "kSecImportExportAccess");
			IntPtr res = System.Runtime.InteropServices.Marshal.ReadIntPtr(_SB_kSecImportExportAccess);
			return res;
		}

		/// <summary>
		/// Key for the accessibility class of an item; its values include
		/// SB_kSecAttrAccessibleWhenUnlocked and its ThisDeviceOnly variant.
		/// </summary>
		public static IntPtr SB_kSecAttrAccessible()
		{
			if(_SB_kSecAttrAccessible == IntPtr.Zero)
				_SB_kSecAttrAccessible = dlsym(libSecHandle(), "kSecAttrAccessible");
			IntPtr res = System.Runtime.InteropServices.Marshal.ReadIntPtr(_SB_kSecAttrAccessible);
			return res;
		}

		/// <summary>
		/// Key whose value is a CFString naming the access group an item belongs to.
		/// </summary>
		public static IntPtr SB_kSecAttrAccessGroup()
		{
			if(_SB_kSecAttrAccessGroup == IntPtr.Zero)
				_SB_kSecAttrAccessGroup = dlsym(libSecHandle(), "kSecAttrAccessGroup");
			IntPtr res = System.Runtime.InteropServices.Marshal.ReadIntPtr(_SB_kSecAttrAccessGroup);
			return res;
		}

		////// File: SecItem.h
		public static IntPtr SB_kSecAttrAccessibleWhenUnlocked()
		{
			// Accessibility value that makes the item readable only while the device is unlocked.
			if(_SB_kSecAttrAccessibleWhenUnlocked == IntPtr.Zero)
				_SB_kSecAttrAccessibleWhenUnlocked = dlsym(libSecHandle(), "kSecAttrAccessibleWhenUnlocked");
			IntPtr res = System.Runtime.InteropServices.Marshal.ReadIntPtr(_SB_kSecAttrAccessibleWhenUnlocked);
			return res;
		}

		/// <summary>
		/// Same as the WhenUnlocked value, with the extra condition that the item stays on this
		/// device.
		/// </summary>
		public static IntPtr SB_kSecAttrAccessibleWhenUnlockedThisDeviceOnly()
		{
			if(_SB_kSecAttrAccessibleWhenUnlockedThisDeviceOnly == IntPtr.Zero)
				_SB_kSecAttrAccessibleWhenUnlockedThisDeviceOnly = dlsym(libSecHandle(), "kSecAttrAccessibleWhenUnlockedThisDeviceOnly");
			IntPtr res = System.Runtime.InteropServices.Marshal.ReadIntPtr(_SB_kSecAttrAccessibleWhenUnlockedThisDeviceOnly);
			return res;
		}

		/// <summary>
		/// Turns a managed string into a CFString via __CFStringMakeConstantString, the function
		/// behind the CFSTR macro. For "ab", the unmanaged buffer holds three bytes: 'a', 'b' and a
		/// trailing 0.
		/// </summary>
		public static IntPtr SB_CFSTR(string str)
		{
			byte[] tmp = ConvertToSecString(str);
			int tmp_2;
			// vlen is the byte count including the terminating zero; the null branch would make
			// the copy below zero bytes long.
			if (tmp != null) 
				tmp_2 = tmp.Length;
			else 
				tmp_2 = (int) 0;
			int vlen = tmp_2;
			IntPtr ptStr = System.Runtime.InteropServices.Marshal.AllocHGlobal(vlen); 
			System.Runtime.InteropServices.Marshal.Copy(tmp, 0, ptStr, vlen);
			// The unmanaged copy is freed as soon as this call returns; no other reference to it
			// is kept here.
			IntPtr res = SB___CFStringMakeConstantString(ptStr); 
			System.Runtime.InteropServices.Marshal.FreeHGlobal(ptStr); 

			return res;
		}

		/// <summary>
		/// Releases one reference; zero is skipped because CFRelease must not be called with NULL.
		/// </summary>
		public static void FreeCF(IntPtr cfObj)
		{
			if(cfObj != IntPtr.Zero)
				SB_CFRelease(cfObj);
		}

		/// <summary>
		/// Also clears the caller's variable, so a repeated call or a later FreeCF on the same
		/// variable does nothing.
		/// </summary>
		public static void FreeAndNilCF(ref IntPtr cfObj)
		{
			if(cfObj != IntPtr.Zero)
				SB_CFRelease(cfObj);
			cfObj = IntPtr.Zero;
		}

		/// <summary>
		/// Does not release cfstr; ownership stays with the caller. An empty CFString returns ""
		/// without allocating.
		/// </summary>
		public static string CFStringToString(IntPtr cfstr)
		{
			string res = "";
			int len = SB_CFStringGetLength(cfstr);
			if (len == 0)
				return res;
			// Two bytes per UTF-16 unit: a length of 3 gives a 6-byte buffer, and PtrToStringUni
			// reads those 3 units back.
			IntPtr buf = System.Runtime.InteropServices.Marshal.AllocHGlobal(len * 2);
			SB_CFStringGetCharacters(cfstr, 0, len, buf);
			res = System.Runtime.InteropServices.Marshal.PtrToStringUni(buf, len);
			System.Runtime.InteropServices.Marshal.FreeHGlobal(buf);
			return res;
		}

		/// File: SecBase.h
		public static string GetOSStatusString(Int32 status)
		{
			// Known codes map to fixed English text: for example, -25300 gives "The specified item
			// could not be found in the keychain" and 0 gives "No error".
			IntPtr str;
			string res;
			switch ((Int32)status)
			{
				case (Int32)0:
					res = "No error";
					break;
				case (Int32)-4:
					res = "Function or operation not implemented";
					break;
				case (Int32)-36:
					res = "I/O error (bummers)";
					break;
				case (Int32)-49:
					res = "File already open with write permission";
					break;
				case (Int32)-50:
					res = "One or more parameters passed to a function where not valid";
					break;
				case (Int32)-108:
					res = "Failed to allocate memory";
					break;
				case (Int32)-128:
					res = "User canceled the operation";
					break;
				case (Int32)-909:
					res = "Bad parameter or invalid state for operation";
					break;
				case (Int32)-2070:
					res = "Security internal component error";
					break;
				case (Int32)-25291:
					res = "No keychain is available. You may need to restart your device";
					break;
				case (Int32)-25299:
					res = "The specified item already exists in the keychain";
					break;
				case (Int32)-25300:
					res = "The specified item could not be found in the keychain";
					break;
				case (Int32)-25308:
					res = "User interaction is not allowed";
					break;
				case (Int32)-26275:
					res = "Unable to decode the provided data";
					break;
				case (Int32)-25293:
					res = "The user name or passphrase you entered is not correct";
					break;
				case (Int32)-26265:
					res = "This certificate could not be decoded";
					break;
				case (Int32)-26270:
					res = "The certificate chain was not trusted due to a policy not accepting it";
					break;
				case (Int32)-26274:
					res = "The provided key material was not valid";
					break;
				case (Int32)-26276:
					res = "An internal error occured in the Security framework";
					break;
				case (Int32)-26268:
					res = "An unsupported algorithm was encountered";
					break;
				case (Int32)-26271:
					res = "The operation you requested is not supported by this key";
					break;
				case (Int32)-26273:
					res = "The padding you requested is not supported";
					break;
				case (Int32)-34000:
					res = "A string key in dictionary is not one of the supported keys";
					break;
				case (Int32)-34001:
					res = "A key in a dictionary is neither a CFStringRef nor a CFNumberRef";
					break;
				case (Int32)-34002:
					res = "A value in a dictionary is an invalid (or unsupported) CF type";
					break;
				case (Int32)-34003:
					res = "No kSecItemClass key was specified in a dictionary";
					break;
				case (Int32)-34004:
					res = "The caller passed one or more kSecMatch keys to a function which does not support matches";
					break;
				case (Int32)-34005:
					res = "The caller passed in a kSecUseItemList key to a function which does not support it";
					break;
				case (Int32)-34006:
					res = "The caller passed in a kSecUseKeychain key to a function which does not support it";
					break;
				case (Int32)-34007:
					res = "The caller passed in a kSecUseKeychainList key to a function which does not support it";
					break;
				case (Int32)-34008:
					res = "The caller passed in a kSecReturnData key to a function which does not support it";
					break;
				case (Int32)-34009:
					res = "The caller passed in a kSecReturnAttributes key to a function which does not support it";
					break;
				case (Int32)-34010:
					res = "The caller passed in a kSecReturnRef or kSecReturnPersistentRef key to a function which does not support it";
					break;
				case (Int32)-34012:
					res = "The caller passed in a kSecValueRef key to a function which does not support it";
					break;
				case (Int32)-34013:
					res = "The caller passed in a kSecValuePersistentRef key to a function which does not support it";
					break;
				case (Int32)-34014:
					res = "The caller passed asked for something to be returned but did not pass in a result pointer";
					break;
				case (Int32)-34015:
					res = "The caller passed in a kSecMatchLimit key to a call which does not support limits";
					break;
				case (Int32)-34016:
					res = "The caller passed in a query which contained too many keys";
					break;
				case (Int32)-34017:
					// This code is listed like the failures but its text marks it as a pending
					// state, so callers comparing against zero will still treat it as nonzero.
					res = "This operation is incomplete, until the callback is invoked (not an error)";
					break;
				case (Int32)-34018:
					res = "Internal error when a required entitlement is not present";
					break;
				case (Int32)-34019:
					res = "Error returned if keychain database needs a schema migration but the device is locked, clients should wait for a device unlock notification and retry the command";
					break;
				case (Int32)-25327:
					res = "Signature invalid on MP message";
					break;
				case (Int32)-25328:
					res = "Message is too old to use";
					break;
				case (Int32)-25329:
					res = "Key ID is too new to use! Message from the future?";
					break;
				// Any other code asks Security for its own message and appends the code in
				// brackets. So 123 yields the system message followed by " [123]", or just "
				// [123]" when no message comes back.
				default:
					str = IntPtr.Zero;
					str = SB_SecCopyErrorMessageString(status, IntPtr.Zero);
					res = (str != IntPtr.Zero ? CFStringToString(str) : "") + " [" + SBStrUtils.__Global.IntToStr(status) + "]";
					// The message is a Copy result, so it is released here once converted, and the
					// local is cleared.
					FreeAndNilCF(ref str);
					break;
			}
			return res;
		}

		/// <summary>
		/// Returns UTF-8 bytes followed by one zero byte; null and "" both give a single zero byte.
		/// </summary>
		public static Byte[] ConvertToSecString(string str)
		{
			Byte[] res = null;
			int len;
			// Only whether the length is above zero matters here; the UTF-8 byte count comes from
			// the converted array.
			if ((Int32)(str != null?str.Length:(int) 0) > 0)
			{
				res = SBStrUtils.__Global.StrToUTF8(str);
				len = (Int32)(res != null?res.Length:(int) 0);
				// Grows the array by one slot after the UTF-8 bytes: "ab" gives 2 bytes, then
				// length 3 with res[2] set to 0.
				SBUtils.__Global.SetLength(ref res, len + 1);
				res[len] = (Byte)(0);
			}
			else
			{
				SBUtils.__Global.SetLength(ref res, 1);
				res[0] = 0;
			}
			return res;

		}

		/// <summary>
		/// Opens the Security framework once and caches the handle. Unlike libCFHandle, a failed
		/// dlopen raises no exception: zero is returned and the open is retried on the next call.
		/// </summary>
		public static IntPtr libSecHandle()
		{
			if(_libSecHandle == IntPtr.Zero)
				_libSecHandle = dlopen("/System/Library/Frameworks/Security.framework/Security", 1);
			IntPtr res = _libSecHandle;
			return res;
		}

		/// <summary>
		/// Throws when CoreFoundation cannot be opened, so each CoreFoundation constant accessor
		/// fails here instead of calling dlsym with a zero handle.
		/// </summary>
		public static IntPtr libCFHandle()
		{
			if(_libCFHandle == IntPtr.Zero)
				_libCFHandle = dlopen("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", 1);
			if(_libCFHandle == IntPtr.Zero)
				throw new System.Exception("dlopen " + "");
			IntPtr res = _libCFHandle;
			return res;
		}

		/// <summary>
		/// Probes for the kSecImportExportKeychain constant. A successful read returns false, and
		/// any exception raised while resolving or reading it returns true.
		/// </summary>
		public static bool IsAppleKeychainIOS()
		{
			try
			{
				// Once the address is cached, later probes skip dlsym and only read through the
				// stored address.
				SB_kSecImportExportKeychain();
				return false;
			}
			catch (Exception) 
			{
				return true;
			}
		}
	} // Common

}
