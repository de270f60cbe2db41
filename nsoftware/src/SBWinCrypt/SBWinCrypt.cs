/*
 * Declares interop types for Windows cryptography. These are padding and HMAC structures with the
 * default sequential layout, certificate store enumeration callbacks, and internal delegate types
 * matching NCrypt functions that return a uint status. Parameters marked LPWStr are marshalled as
 * null-terminated wide strings. The variants ending in 2 take an IntPtr instead, so the caller
 * supplies the native pointer itself, which may be IntPtr.Zero.
 */
using System;
using System.Runtime.InteropServices;
namespace SBWinCrypt
{
	/// <summary>
	/// pszAlgId and pbLabel are raw pointers. The caller must place the algorithm name and the
	/// label in unmanaged memory and keep them alive until the native call returns.
	/// </summary>
	public struct BCRYPT_OAEP_PADDING_INFO
	{
		public IntPtr pszAlgId;
		public IntPtr pbLabel;
		public uint cbLabel;
	}
	public struct BCRYPT_PKCS1_PADDING_INFO
	{
		public IntPtr pszAlgId;
	}
	public struct BCRYPT_PSS_PADDING_INFO
	{
		public IntPtr pszAlgId;
		public uint cbSalt;
	}
	public struct HMAC_INFO
	{
		public uint HashAlgid;
		public IntPtr pbInnerString;
		public uint cbInnerString;
		public IntPtr pbOuterString;
		public uint cbOuterString;
	}
	public delegate uint PFN_CERT_ENUM_PHYSICAL_STORE(IntPtr pvSystemStore, uint dwFlags, IntPtr pwszStoreName, IntPtr pStoreInfo, IntPtr pvReserved, IntPtr pvArg);
	public delegate uint PFN_CERT_ENUM_SYSTEM_STORE(IntPtr pvSystemStore, uint dwFlags, IntPtr pStoreInfo, IntPtr pvReserved, IntPtr pvArg);
	internal delegate uint TSBNCryptDecrypt(IntPtr hKey, IntPtr pbInput, uint cbInput, IntPtr pPaddingInfo, IntPtr pbOutput, uint cbOutput, ref uint pcbResult, uint dwFlags);
	internal delegate uint TSBNCryptFreeObject(IntPtr hObject);
	internal delegate uint TSBNCryptGetProperty(IntPtr hObject, [MarshalAs(UnmanagedType.LPWStr)] string pszProperty, IntPtr pbOutput, uint cbOutput, ref uint pcbResult, uint dwFlags);
	internal delegate uint TSBNCryptImportKey(IntPtr hProvider, IntPtr hImportKey, [MarshalAs(UnmanagedType.LPWStr)] string pszBlobType, IntPtr pParameterList, ref IntPtr phKey, IntPtr pbData, uint cbData, uint dwFlags);
	internal delegate uint TSBNCryptOpenKey(IntPtr hProvider, ref IntPtr phKey, [MarshalAs(UnmanagedType.LPWStr)] string pszKeyName, uint dwLegacyKeySpec, uint dwFlags);
	internal delegate uint TSBNCryptOpenKey2(IntPtr hProvider, ref IntPtr phKey, IntPtr pszKeyName, uint dwLegacyKeySpec, uint dwFlags);
	internal delegate uint TSBNCryptOpenStorageProvider(ref IntPtr phProvider, [MarshalAs(UnmanagedType.LPWStr)] string pszProviderName, uint dwFlags);
	internal delegate uint TSBNCryptOpenStorageProvider2(ref IntPtr phProvider, IntPtr pszProviderName, uint dwFlags);
	/// <summary>
	/// Unlike the decrypt delegate, pcbResult here is an IntPtr rather than a ref uint, so the
	/// caller passes a pointer to the result size itself.
	/// </summary>
	internal delegate uint TSBNCryptSignHash(IntPtr hKey, IntPtr pPaddingInfo, IntPtr pbHashValue, uint cbHashValue, IntPtr pbSignature, uint cbSignature, IntPtr pcbResult, uint dwFlags);
	internal delegate uint TSBNCryptVerifySignature(IntPtr hKey, IntPtr pPaddingInfo, IntPtr pbHashValue, uint cbHashValue, IntPtr pbSignature, uint cbSignature, uint dwFlags);
}
