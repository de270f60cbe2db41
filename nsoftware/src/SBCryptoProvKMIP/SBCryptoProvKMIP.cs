/*
 * Provides helpers and settings for a crypto provider. Static lookups translate mode and padding
 * codes into a second numbering and give default key and block lengths for each algorithm ID. A
 * byte helper strips leading zeros. An error type carries provider failures, and an options class
 * holds the provider's switches. The helpers keep no state, while the options object keeps its
 * state in fields that Init sets and Assign copies.
 */
using System;
using SBConstants;
using SBUtils;
using SBCryptoProv;
using SBKMIP;
using SBKMIPCommon;
using SBX509;

namespace SBCryptoProvKMIP
{
	public class __Global
	{
		internal static readonly SBConstants.TByteArrayConst SB_ALGSCHEME_PKCS5 = (SBConstants.TByteArrayConst)"pkcs#5";
		internal static readonly SBConstants.TByteArrayConst SB_ALGSCHEME_ANSIX923 = (SBConstants.TByteArrayConst)"ansix923";

		/// <summary>
		/// Skips leading zero bytes within the first Size bytes and copies the rest. For {0,0,5,7}
		/// with Size 4, i stops at 2 and the copy is {5,7}. If all Size bytes are zero, i reaches
		/// Size and the copy length is 0. Size must not exceed Buffer.Length, or the loop reads
		/// past the array.
		/// </summary>
		internal static byte[] TruncateZeros(byte[] Buffer, int Size)
		{
			int i = 0;
			while (i <= Size - 1 && Buffer[i] == 0)
				i++;

			return SBUtils.__Global.CloneArray(Buffer, i, Size - i);
		}

		/// <summary>
		/// Maps each listed mode code to a code in the second numbering, so 3 becomes 4 and 7
		/// becomes 9. Any unlisted code, including 0 and 1, yields -1, which marks a mode with no
		/// mapping.
		/// </summary>
		internal static int KMIPMode(int Mode)
		{
			switch (Mode)
			{
				case 2:
					return 1;
				case 5:
					return 2;
				case 4:
					return 6;
				case 3:
					return 4;
				case 7:
					return 9;
				case 6:
					return 8;
				default:
					return -1;
			}
		}

		/// <summary>
		/// Only padding codes 1 and 2 have a mapping, to 3 and 6. Every other value, including 0,
		/// returns -1.
		/// </summary>
		internal static int KMIPPadding(int Padding)
		{
			switch (Padding)
			{
				case 1:
					return 3;
				case 2:
					return 6;
				default:
					return -1;
			}
		}

		/// <summary>
		/// Always writes both outputs, so their incoming values are discarded. IDs missing from the
		/// table get 0 for both, and a 0 in a listed entry means the table sets no default for that
		/// length.
		/// </summary>
		internal static void GetDefaultKeyAndBlockLengths(int AlgID, ref int KeyLen, ref int BlockLen)
		{
			switch (AlgID)
			{
				case 28673:
					KeyLen = 16;
					BlockLen = 0;
					break;
				case 28674:
					KeyLen = 8;
					BlockLen = 8;
					break;
				case 28675:
					KeyLen = 24;
					BlockLen = 8;
					break;
				case 28676:
					KeyLen = 16;
					BlockLen = 8;
					break;
				case 28677:
					KeyLen = 16;
					BlockLen = 16;
					break;
				case 28678:
					KeyLen = 24;
					BlockLen = 16;
					break;
				case 28679:
					KeyLen = 32;
					BlockLen = 16;
					break;
				case 28688:
					KeyLen = 16;
					BlockLen = 8;
					break;
				case 28689:
					KeyLen = 0;
					BlockLen = 16;
					break;
				case 28690:
					KeyLen = 0;
					BlockLen = 16;
					break;
				case 28691:
					KeyLen = 16;
					BlockLen = 8;
					break;
				case 28693:
					KeyLen = 0;
					BlockLen = 16;
					break;
				case 28694:
					KeyLen = 16;
					BlockLen = 16;
					break;
				case 28695:
					KeyLen = 24;
					BlockLen = 16;
					break;
				case 28696:
					KeyLen = 32;
					BlockLen = 16;
					break;
				case 28697:
					KeyLen = 16;
					BlockLen = 16;
					break;
				case 28698:
					KeyLen = 24;
					BlockLen = 16;
					break;
				case 28699:
					KeyLen = 32;
					BlockLen = 16;
					break;
				case 28700:
					KeyLen = 16;
					BlockLen = 16;
					break;
				case 28701:
					KeyLen = 24;
					BlockLen = 16;
					break;
				case 28702:
					KeyLen = 32;
					BlockLen = 16;
					break;
				case 28704:
					KeyLen = 16;
					BlockLen = 16;
					break;
				case 28705:
					KeyLen = 16;
					BlockLen = 16;
					break;
				default:
					KeyLen = 0;
					BlockLen = 0;
					break;
			}
		}
	}

	/// <summary>
	/// Adds no behaviour of its own; each constructor passes its arguments unchanged to the base
	/// provider error.
	/// </summary>
	public class EElKMIPCryptoProviderError : SBCryptoProv.EElCryptoProviderError
	{
		public EElKMIPCryptoProviderError(string AMessage) : base(AMessage)
		{
		}

		public EElKMIPCryptoProviderError(int AErrorCode, string AMessage) : base(AErrorCode, AMessage)
		{
		}

		public EElKMIPCryptoProviderError(int AErrorCode, string AMessageFormat, string Param1)
			: base(AErrorCode, AMessageFormat, Param1)
		{
		}

		public EElKMIPCryptoProviderError(int AErrorCode, int ASupplErrorCode, string AMessageFormat, int Param1)
			: base(AErrorCode, ASupplErrorCode, AMessageFormat, Param1)
		{
		}
	}

	public class TElKMIPCryptoProviderOptions : SBCryptoProv.TElCustomCryptoProviderOptions
	{
		protected internal bool FUseForPublicKeyOperations;
		protected internal bool FUseForSymmetricKeyOperations;
		protected internal bool FUseForHashingOperations;
		protected internal bool FUseForNonPrivateOperations;
		protected internal bool FAlwaysCheckServer;
		protected internal bool FCreatePublicKeyObjects;

		/// <summary>
		/// Runs base initialisation first, then sets the defaults: every usage switch on, server
		/// checking off and public key object creation on.
		/// </summary>
		protected internal override void Init()
		{
			base.Init();
			FUseForPublicKeyOperations = true;
			FUseForSymmetricKeyOperations = true;
			FUseForHashingOperations = true;
			FUseForNonPrivateOperations = true;
			FAlwaysCheckServer = false;
			FCreatePublicKeyObjects = true;
		}

		/// <summary>
		/// Always copies the base settings. The six fields of this class are copied only when the
		/// source is also a TElKMIPCryptoProviderOptions; otherwise they keep their current values.
		/// </summary>
		public override void Assign(SBCryptoProv.TElCustomCryptoProviderOptions Options)
		{
			base.Assign(Options);
			if (Options is TElKMIPCryptoProviderOptions)
			{
				FUseForPublicKeyOperations = (Options as TElKMIPCryptoProviderOptions).FUseForPublicKeyOperations;
				FUseForSymmetricKeyOperations = (Options as TElKMIPCryptoProviderOptions).FUseForSymmetricKeyOperations;
				FUseForHashingOperations = (Options as TElKMIPCryptoProviderOptions).FUseForHashingOperations;
				FUseForNonPrivateOperations = (Options as TElKMIPCryptoProviderOptions).FUseForNonPrivateOperations;
				FAlwaysCheckServer = (Options as TElKMIPCryptoProviderOptions).FAlwaysCheckServer;
				FCreatePublicKeyObjects = (Options as TElKMIPCryptoProviderOptions).FCreatePublicKeyObjects;
			}
		}

		/// <summary>
		/// Read-only, so the value changes only through Init, Assign or the protected internal
		/// field.
		/// </summary>
		public bool AlwaysCheckServer
		{
			get { return FAlwaysCheckServer; }
		}

		public bool CreatePublicKeyObjects
		{
			get { return FCreatePublicKeyObjects; }
		}

		public TElKMIPCryptoProviderOptions()
		{
		}
	}
}
