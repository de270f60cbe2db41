/*
 * Supplies shared pieces of a Windows CNG-based provider: a provider instance created on first
 * use, byte-string constants, and helpers that work on CNG handles and padding data.
 * DuplicateCNGKeyHandle reopens a key by name through the key's own provider. PrepareOAEPPadInfo
 * builds the unmanaged OAEP padding structure for a CNG call, and ReleaseOAEPPadInfo frees its
 * label pin. TElCNGCryptoProviderHandleManager keeps a reference-counted record for each
 * successfully opened CNG storage provider handle, in a list guarded by a shared lock, and frees
 * the native handle when a count drops to zero.
 */
using System;
using SBConstants;
using SBMath;
using SBCryptoProv;
using SBUtils;
using SBArrayUtil;
using SBWinCrypt;
using SBX509;
using System.Runtime.InteropServices;
using SBStrUtils;
using SBPublicKeyUtil;
using SBSymmetricCrypto;
using SBHashFunction;
using SBRandom;
using SBLists;
using SBBaseClasses;
using SBSharedResource;
using SBSharedResourceUtils;
using SBBlowfish;
using SBCAST128;
using SBCAST256;
using SBCryptoUtils;
using SBDH;
using SBDSA;
using SBECCEncryption;
using SBECCEncryptionUtils;
using SBECCUtils;
using SBIdeaCipher;
using SBMARS;
using SBPublicKeyCrypto;
using SBRSA;
using SBRegistration;
using SBRijndael;
using SBSEEDCipher;
using SBSMS4;
using SBBinaryWriter;
using SBSPHINCSPlus;
using SBSalsa20;
using SBEd448;
using SBEd25519;
using SBEd25519Cipher;
using SBPOLY1305;
using SBChaCha20Poly1305;
using SBSM2;
using SBDateTime;
using SBPointCompression;


namespace SBCryptoProvWin32
{
	public partial class __Global
	{
		/// <summary>
		/// Stays null until the first call to Win32CryptoProvider.
		/// </summary>
		internal static SBCryptoProv.TElCustomCryptoProvider Win32CryptoProv = null;
		
		/// <summary>
		/// The first call builds the provider and registers it with SBUtils' global object list;
		/// later calls return that same instance.
		/// </summary>
		public static SBCryptoProv.TElCustomCryptoProvider Win32CryptoProvider()
		{
			if (Win32CryptoProv == null)
			{
				Win32CryptoProv = new TElWin32CryptoProvider();
				SBUtils.__Global.RegisterGlobalObject(Win32CryptoProv);
			}
			return Win32CryptoProv;
		}
		
		internal static readonly SBConstants.TByteArrayConst CALG_RSA_KEYX_ID = (SBConstants.TByteArrayConst)"\x00\xa4\x00\x00";
		internal static readonly SBConstants.TByteArrayConst CALG_DES_ID = (SBConstants.TByteArrayConst)"\x01\x66\x00\x00";
		internal static readonly SBConstants.TByteArrayConst CALG_3DES_ID = (SBConstants.TByteArrayConst)"\x03\x66\x00\x00";
		internal static readonly SBConstants.TByteArrayConst CALG_RC2_ID = (SBConstants.TByteArrayConst)"\x02\x66\x00\x00";
		internal static readonly SBConstants.TByteArrayConst CALG_RC4_ID = (SBConstants.TByteArrayConst)"\x01\x68\x00\x00";
		internal static readonly SBConstants.TByteArrayConst CALG_AES_128_ID = (SBConstants.TByteArrayConst)"\xe\x66\x0\x0";
		internal static readonly SBConstants.TByteArrayConst CALG_AES_192_ID = (SBConstants.TByteArrayConst)"\xf\x66\x0\x0";
		internal static readonly SBConstants.TByteArrayConst CALG_AES_256_ID = (SBConstants.TByteArrayConst)"\x10\x66\x0\x0";
		internal static readonly SBConstants.TByteArrayConst CALG_AES_ID = (SBConstants.TByteArrayConst)"\x11\x66\x0\x0";
		internal static readonly SBConstants.TByteArrayConst BLOB_ID_AND_RESERVED = (SBConstants.TByteArrayConst)"\x1\x2\x0\x0";
		internal static readonly SBConstants.TByteArrayConst SB_ALGSCHEME_PKCS1 = (SBConstants.TByteArrayConst)"pkcs#1";
		internal static readonly SBConstants.TByteArrayConst SB_ALGSCHEME_PKCS5 = (SBConstants.TByteArrayConst)"pkcs#5";
		internal static readonly SBConstants.TByteArrayConst SB_ALGSCHEME_OAEP = (SBConstants.TByteArrayConst)"oaep";
		internal static readonly SBConstants.TByteArrayConst SB_ALGSCHEME_PSS = (SBConstants.TByteArrayConst)"pss";
		internal static readonly SBConstants.TByteArrayConst SB_KEYPROP_RSA_KEYFORMAT_PKCS1 = (SBConstants.TByteArrayConst)"pkcs#1";
		internal static readonly uint KP_IV = 1;
		internal static readonly uint KP_MODE = 4;
		internal static readonly uint KP_MODE_BITS = 5;
		internal static int SB_MAX_OPRESULT_SIZE  = 16384;

		internal static TElCNGCryptoProviderHandleManager G_CNGCryptoProviderHandleManager = null;
		/// <summary>
		/// Creates the shared handle manager on first use and returns it on every later call.
		/// </summary>
		internal static TElCNGCryptoProviderHandleManager CNGCryptoProviderHandleManager()
		{
			if (G_CNGCryptoProviderHandleManager == null)
				G_CNGCryptoProviderHandleManager = new TElCNGCryptoProviderHandleManager();
			return G_CNGCryptoProviderHandleManager;
		}

		/// <summary>
		/// True only for the three codes 29701, 29702 and 29705; every other value gives false.
		/// </summary>
		internal static bool IsECAlgorithm(int Value)
		{
			return (Value == 29701) || (Value == 29702) || (Value == 29705);
		}

		/// <summary>
		/// Gets a second key handle for the same named key. It reads the key's provider handle and
		/// its name, then opens the key by that name in that provider. If either property query
		/// returns a nonzero status, it returns IntPtr.Zero.
		/// </summary>
		internal static IntPtr DuplicateCNGKeyHandle(IntPtr Handle)
		{
			uint Size = 0;
			byte[] Buf = null;
			GCHandle Pin = default(GCHandle);
			IntPtr Prov = IntPtr.Zero;
			string KeyName = null;

			IntPtr Result = IntPtr.Zero;

			Size = 0;
			// A first call with a null buffer only reports the needed size in Size; the second
			// call below fills the buffer.
			SBWinCrypt.__Global.NCryptGetProperty(Handle, "Provider Handle", IntPtr.Zero, 0, ref Size, 0);
			SBUtils.__Global.SetLength(ref Buf, (int)(Size));
			// The buffer is pinned so the native call writes to a fixed address; the finally block
			// frees the pin even on the early return.
			Pin = GCHandle.Alloc(Buf, GCHandleType.Pinned);
			try
			{
				IntPtr Ptr = Marshal.UnsafeAddrOfPinnedArrayElement(Buf, 0);
				if (SBWinCrypt.__Global.NCryptGetProperty(Handle, "Provider Handle", Ptr, Size, ref Size, 0) != 0)
					return Result;
				// The property value is the raw bytes of a handle, turned back into an IntPtr.
				Prov = IntPtrFromBuffer(Buf, 0, (int)Size);
			} finally
			{
				Pin.Free();
			}

			Size = 0;
			SBWinCrypt.__Global.NCryptGetProperty(Handle, "Name", IntPtr.Zero, 0, ref Size, 0);
			SBUtils.__Global.SetLength(ref Buf, (int)(Size));
			Pin = GCHandle.Alloc(Buf, GCHandleType.Pinned);
			try
			{
				IntPtr Ptr = Marshal.UnsafeAddrOfPinnedArrayElement(Buf, 0);
				if (SBWinCrypt.__Global.NCryptGetProperty(Handle, "Name", Ptr, Size, ref Size, 0) != 0)
					return Result;
				// The name comes back as a null-terminated UTF-16 string in the buffer.
				KeyName = Marshal.PtrToStringUni(Ptr);
			} finally
			{
				Pin.Free();
			}

			SBWinCrypt.__Global.NCryptOpenKey(Prov, ref Result, KeyName, 0, 0);

			return Result;
		}

		/// <summary>
		/// Strips leading zero bytes but always keeps at least one byte. For example, {0,0,5,7}
		/// gives {5,7}, while {0,0} and an empty array both give {0}.
		/// </summary>
		internal static byte[] TrimParam(byte[] Par)
		{
			int Start = 0;
			while (Start < ((Par != null) ? Par.Length : 0) && (Par[Start] == 0))
				Start++;
			byte[] Tmp = SBStrUtils.__Global.Copy(Par, Start, ((Par != null) ? Par.Length : 0) - Start);
			if (((Tmp != null) ? Tmp.Length : 0) == 0)
			{
				SBUtils.__Global.SetLength(ref Tmp, 1);
				Tmp[0] = 0;
			}
			return Tmp;
		}

		/// <summary>
		/// Fills a BCRYPT_OAEP_PADDING_INFO from the context key's label and the context's hash
		/// algorithm, then copies it into unmanaged memory returned in Struct. Afterwards the
		/// caller holds three allocations: the label pin, the AllocHGlobal block in Struct, and the
		/// CoTaskMem string in pszAlgId.
		/// </summary>
		internal static void PrepareOAEPPadInfo(TElWin32CryptoContext Ctx, ref BCRYPT_OAEP_PADDING_INFO PadInfo, ref byte[] StrLabel, ref IntPtr Struct, ref GCHandle PadInfoLabelPin)
		{
			BCRYPT_OAEP_PADDING_INFO TmpVar = new BCRYPT_OAEP_PADDING_INFO();
			PadInfo = TmpVar;

			// When the key has no label property, the empty default leaves cbLabel at 0 and
			// pbLabel unset.
			StrLabel = Ctx.FKey.GetKeyProp((byte[])SBCryptoProv.__Global.SB_KEYPROP_STRLABEL, SBUtils.__Global.EmptyArray());
			if (((StrLabel != null) ? StrLabel.Length : 0) > 0)
			{
				PadInfo.cbLabel = (uint)(((StrLabel != null) ? StrLabel.Length : 0));
				// A trailing zero byte is appended that cbLabel does not count. For example, a
				// 5-byte label becomes a 6-byte pinned array with cbLabel 5.
				SBUtils.__Global.SetLength(ref StrLabel, (int)(PadInfo.cbLabel + 1));
				StrLabel[(int)(PadInfo.cbLabel)] = 0;
				// Pinned so pbLabel stays valid while native code reads it; the pin is allocated
				// only on this path, which is why ReleaseOAEPPadInfo checks IsAllocated.
				PadInfoLabelPin = GCHandle.Alloc(StrLabel, GCHandleType.Pinned);
				PadInfo.pbLabel = Marshal.UnsafeAddrOfPinnedArrayElement(StrLabel, 0);
			}

			// Maps the context's hash code to the CNG algorithm name; a code not listed leaves
			// pszAlgId unset.
			switch (Ctx.FHashAlgorithm)
			{
				case 28929:
					PadInfo.pszAlgId = Marshal.StringToCoTaskMemUni("SHA1");
					break;
				case 28932:
					PadInfo.pszAlgId = Marshal.StringToCoTaskMemUni("SHA256");
					break;
				case 28933:
					PadInfo.pszAlgId = Marshal.StringToCoTaskMemUni("SHA384");
					break;
				case 28934:
					PadInfo.pszAlgId = Marshal.StringToCoTaskMemUni("SHA512");
					break;
				case 28931:
					PadInfo.pszAlgId = Marshal.StringToCoTaskMemUni("MD2");
					break;
				case 28930:
					PadInfo.pszAlgId = Marshal.StringToCoTaskMemUni("MD5");
					break;
				case 28940:
					PadInfo.pszAlgId = Marshal.StringToCoTaskMemUni("GOST R 34.11-94");
					break;
			}

			// This must come after every field is set, because StructureToPtr copies the
			// structure's values as they are at this point.
			Struct = Marshal.AllocHGlobal(Marshal.SizeOf(PadInfo));
			Marshal.StructureToPtr(PadInfo, Struct, false);
		}

		/// <summary>
		/// Frees the label pin only when PrepareOAEPPadInfo created one, so calling it for a key
		/// without a label does nothing.
		/// </summary>
		internal static void ReleaseOAEPPadInfo(ref GCHandle Pin)
		{
			if (Pin.IsAllocated == true)
				Pin.Free();
		}
	}
	
	/// <summary>
	/// Lets several users share one CNG storage provider handle: AddRef raises a handle's count,
	/// and the native handle is freed only when Free brings the count to zero.
	/// </summary>
	public class TElCNGCryptoProviderHandleManager : SBBaseClasses.TSBDisposableBase
	{
		/// <summary>
		/// Holds TElCNGCryptoProviderHandleInfo records; every read or change goes through the FCS
		/// write lock.
		/// </summary>
		protected SBLists.ArrayList FList;
		protected SBSharedResource.TElSharedResource FCS;
		
		public TElCNGCryptoProviderHandleManager() : base()
		{
			FList = new SBLists.ArrayList();
			FCS = new SBSharedResource.TElSharedResource();
		}

		/// <summary>
		/// Drops the records, then frees the list and the lock before the base teardown.
		/// </summary>
		public override void Destroy()
		{
			FList.Clear();
			object TempVar = FList;
			SBUtils.__Global.FreeAndNil(ref TempVar);
			FList = (SBLists.ArrayList)TempVar;
			TempVar = FCS;
			SBUtils.__Global.FreeAndNil(ref TempVar);
			FCS = (SBSharedResource.TElSharedResource)TempVar;
			base.Destroy();
		}

		public uint OpenCNGStorageProvider(ref IntPtr phProvider, IntPtr pszProviderName, uint dwFlags)
		{
			IntPtr TmpProvider = IntPtr.Zero;
			// The provider is opened outside the lock. Only a zero status stores the handle and
			// adds a record; the record's starting count is set by its constructor.
			uint Result = SBWinCrypt.__Global.NCryptOpenStorageProvider(ref TmpProvider, pszProviderName, dwFlags);
			if (Result == 0)
			{
				phProvider = TmpProvider;

				TElCNGCryptoProviderHandleInfo NewRec = new TElCNGCryptoProviderHandleInfo(TmpProvider);
				FCS.WaitToWrite();
				try
				{
					FList.Add(NewRec);
				}
				finally
				{
					FCS.Done();
				}
			}
			return Result;
		}

		/// <summary>
		/// Finds the first record with this handle and decrements its count; at zero it frees the
		/// native handle and removes the record. A handle not in the list is ignored. For example,
		/// a record with count 2 needs two calls before NCryptFreeObject runs.
		/// </summary>
		public void FreeCNGStorageProvider(IntPtr hProvider)
		{
			FCS.WaitToWrite();
			try
			{
				int I = 0;
				int stop = FList.Count - 1;
				// Skips the loop when the list is empty, where stop is -1.
				if (I <= stop)
				{
					do
					{
						if ((FList[I] as TElCNGCryptoProviderHandleInfo).FHandle == hProvider)
						{
							--(FList[I] as TElCNGCryptoProviderHandleInfo).FRefCount;
							if ((FList[I] as TElCNGCryptoProviderHandleInfo).FRefCount == 0)
							{
								SBWinCrypt.__Global.NCryptFreeObject((FList[I] as TElCNGCryptoProviderHandleInfo).FHandle);
								FList.RemoveAt(I);
							}

							// Leaving right after RemoveAt means the shifted indices are never
							// read.
							break;
						}

						I++;
					} while (I != stop + 1);
				}
			}
			finally
			{
				FCS.Done();
			}
		}

		/// <summary>
		/// Raises the count of the first record matching hProvider, under the write lock; a handle
		/// not in the list is left untracked.
		/// </summary>
		public void CNGStorageProviderAddRef(IntPtr hProvider)
		{
			FCS.WaitToWrite();
			try
			{
				int I = 0;
				int stop = FList.Count - 1;
				if (I <= stop)
				{
					do
					{
						if ((FList[I] as TElCNGCryptoProviderHandleInfo).FHandle == hProvider)
						{
							++(FList[I] as TElCNGCryptoProviderHandleInfo).FRefCount;
							break;
						}

						I++;
					} while (I != stop + 1);
				}
			}
			finally
			{
				FCS.Done();
			}
		}
	}
}
