/*
 * Translates between families of integer algorithm constants through fixed switch tables, and
 * sorts a constant into a family by bit mask. NormalizeAlgorithmConstant folds many specific
 * values into a few grouping values (29697–29707). GetCertAlgorithmFromNormalizedAlgorithms
 * expects such a grouping value plus a hash constant, so raw values should be normalized before
 * that call. The key/signature and hash/MGF1 method pairs translate in opposite directions. No
 * method keeps state, and each returns a fixed fallback (32767, 65535, 513 or 28929) when its
 * input matches no case.
 */
namespace SBConstants

{
	public partial class __Global
	{
		#region Working functions

		/// <summary>
		/// Generates a signature algorithm value from the basic algorithm and the hash algorithm
		/// </summary>
		public static int GetSigAlgorithmByHashAlgorithm(int BasePKAlg, int HashAlg)
		{
			// Any BasePKAlg other than 21, or any hash not listed, keeps this 32767 fallback. The
			// table gives the same results as the 29701/29702 branch of
			// GetCertAlgorithmFromNormalizedAlgorithms; for example, hash 28943 gives 52 in both.
			int Result = 32767; // unknown algorithm by default

			if (BasePKAlg == 21)
			{
				switch (HashAlg)
				{
					case 28929:
						Result = 15;
						break;

					case 28935:
						Result = 17;
						break;

					case 28932:
						Result = 18;
						break;

					case 28933:
						Result = 19;
						break;

					case 28934:
						Result = 20;
						break;

					case 28943:
						Result = 52;
						break;

					case 28946:
						Result = 53;
						break;

					case 28944:
						Result = 54;
						break;

					case 28945:
						Result = 55;
						break;

					case 28947:
						Result = 70;
						break;

					case 28948:
						Result = 71;
						break;

					case 28949:
						Result = 72;
						break;

					case 28950:
						Result = 73;
						break;

					case 28951:
						Result = 74;
						break;

					case 28952:
						Result = 75;
						break;

					case 28953:
						Result = 76;
						break;

					case 28954:
						Result = 77;
						break;
				}
			}
			

			return Result;
		}

		/// <summary>
		/// Generates a certificate algorithm value from the basic normalized algorithms
		/// </summary>
		public static int GetCertAlgorithmFromNormalizedAlgorithms(int PKAlg, int HashAlg)
		{
			// 65535 is returned when the pair matches no case; NormalizeAlgorithmConstant turns
			// 65535 into 32767.
			int Result = 65535;

			// PKAlg is compared against the grouping values that NormalizeAlgorithmConstant
			// produces, so a raw value such as 21 falls through to 65535 here. Every branch that
			// has a switch also has a case for HashAlg 32767, the unknown value, so an unknown
			// hash still yields a result (0 here, 4 for 29698, 21 for 29701/29702).
			if (PKAlg == 29697)
			{
				switch (HashAlg)
				{
					case 32767:
						Result = 0;
						break;

					case 28931:
						Result = 1;
						break;

					case 28930:
						Result = 2;
						break;

					case 28929:
						Result = 3;
						break;

					case 28935:
						Result = 7;
						break;

					case 28932:
						Result = 8;
						break;

					case 28933:
						Result = 9;
						break;

					case 28934:
						Result = 10;
						break;

					case 28937:
						Result = 13;
						break;

					case 28941:
						Result = 33;
						break;

					case 28943:
						Result = 48;
						break;

					case 28946:
						Result = 49;
						break;

					case 28944:
						Result = 50;
						break;

					case 28945:
						Result = 51;
						break;

					case 28947:
						Result = 62;
						break;

					case 28948:
						Result = 63;
						break;

					case 28949:
						Result = 64;
						break;

					case 28950:
						Result = 65;
						break;

					case 28951:
						Result = 66;
						break;

					case 28952:
						Result = 67;
						break;

					case 28953:
						Result = 68;
						break;

					case 28954:
						Result = 69;
						break;
				}
			}
			else if (PKAlg == 29698)
			{
				switch (HashAlg)
				{
					case 32767:
						Result = 4;
						break;

					case 28929:
						Result = 5;
						break;

					case 28935:
						Result = 34;
						break;

					case 28932:
						Result = 35;
						break;

					case 28943:
						Result = 60;
						break;

					case 28946:
						Result = 61;
						break;

					case 28949:
						Result = 86;
						break;

					case 28950:
						Result = 87;
						break;
				}
			}
			else if ((PKAlg == 29701) || (PKAlg == 29702))
			{
				// Both grouping values share one table. Its 32767 → 21 and 28937 → 32 entries have
				// no counterpart in GetSigAlgorithmByHashAlgorithm.
				switch (HashAlg)
				{
					case 32767:
						Result = 21;
						break;

					case 28929:
						Result = 15;
						break;

					case 28935:
						Result = 17;
						break;

					case 28932:
						Result = 18;
						break;

					case 28933:
						Result = 19;
						break;

					case 28934:
						Result = 20;
						break;

					case 28937:
						Result = 32;
						break;

					case 28943:
						Result = 52;
						break;

					case 28946:
						Result = 53;
						break;

					case 28944:
						Result = 54;
						break;

					case 28945:
						Result = 55;
						break;

					case 28947:
						Result = 70;
						break;

					case 28948:
						Result = 71;
						break;

					case 28949:
						Result = 72;
						break;

					case 28950:
						Result = 73;
						break;

					case 28951:
						Result = 74;
						break;

					case 28952:
						Result = 75;
						break;

					case 28953:
						Result = 76;
						break;

					case 28954:
						Result = 77;
						break;
				}
			}
			else if (PKAlg == 29707)
			{
				// This group ignores HashAlg and yields 92 for any hash value.
				Result = 92;
			}
			else if (PKAlg == 29700)
			{
				switch (HashAlg)
				{
					case 32767:
						Result = 23;
						break;

					case 28940:
						Result = 25;
						break;
				}
			}
			else if (PKAlg == 29706)
			{
				switch (HashAlg)
				{
					case 32767:
						Result = 24;
						break;

					case 28940:
						Result = 26;
						break;
				}
			}
			else if (PKAlg == 29703)
			{
				switch (HashAlg)
				{
					case 32767:
						Result = 6;
						break;
				}
			}
			else if (PKAlg == 29699)
			{
				switch (HashAlg)
				{
					case 32767:
						Result = 14;
						break;
				}
			}

			return Result;
		}

		/// <summary>
		/// Returns the corresponding key algorithm for the supplied signature algorithm
		/// </summary>
		public static int GetKeyAlgorithmBySigAlgorithm(int SigAlg)
		{
			// This reverses GetSigAlgorithmByKeyAlgorithm on its results: key 0 → 3 → 0, 4 → 5 →
			// 4, 21 → 15 → 21, 92 → 93 → 92. Many signature values collapse onto one key value, so
			// the trip the other way is lossy: 52 → 21 → 15.
			int Result;

			switch (SigAlg)
			{
				case 1:
				case 2:
				case 3:
				case 7:
				case 8:
				case 9:
				case 10:
				case 13:
				case 33:
				case 48:
				case 49:
				case 50:
				case 51:
				case 62:
				case 63:
				case 64:
				case 65:
				case 66:
				case 67:
				case 68:
				case 69:
					Result = 0;
					break;

				case 5:
				case 34:
				case 35:
				case 60:
				case 61:
				case 86:
				case 87:
					Result = 4;
					break;

				case 11:
					Result = 11;
					break;

				case 15:
				case 16:
				case 17:
				case 18:
				case 19:
				case 20:
				case 22:
				case 52:
				case 53:
				case 54:
				case 55:
				case 70:
				case 71:
				case 72:
				case 73:
				case 74:
				case 75:
				case 76:
				case 77:
					Result = 21;
					break;

				case 93:
					Result = 92;
					break;

				case 25:
					Result = 23;
					break;

				case 26:
					Result = 24;
					break;

				// Signature values absent from every case, such as 6, 14 or 23, give 32767, the
				// same unknown fallback used elsewhere in this class.
				default:
					Result = 32767;
					break;
			}

			return Result;
		}

		/// <summary>
		/// Returns the corresponding signature algorithm for the supplied key algorithm
		/// </summary>
		public static int GetSigAlgorithmByKeyAlgorithm(int KeyAlg)
		{
			int Result;

			// Each listed key value maps to one representative signature value, and unlisted keys
			// give 32767.
			switch (KeyAlg)
			{
				case 0:
					Result = 3;
					break;

				case 4:
					Result = 5;
					break;

				case 11:
					Result = 11;
					break;

				case 21:
					Result = 15;
					break;

				case 23:
					Result = 25;
					break;

				case 24:
					Result = 26;
					break;

				case 92:
					Result = 93;
					break;

				default:
					Result = 32767;
					break;
			}

			return Result;
		}

		/// <summary>
		/// Checks if an algorithm is a symmetric key algorithm
		/// </summary>
		public static bool IsSymmetricKeyAlgorithm(int Algorithm)
		{
			// The mask 2147483392 (0x7FFFFF00) clears the low 8 bits and the sign bit. For
			// non-negative input, this tests whether the value lies in 28672–28927
			// (0x7000–0x70FF). The sibling methods below test the blocks starting at 28928, 29440,
			// 29696 and 29952 the same way, so a value belongs to at most one family. The fallback
			// 32767 masks to 32512 and belongs to none.
			bool Result = (Algorithm & 2147483392) == 28672;
			
			return Result;
		}

		/// <summary>
		/// Checks if an algorithm is a hash algorithm
		/// </summary>
		public static bool IsHashAlgorithm(int Algorithm)
		{
			// Example: 28929 & 0x7FFFFF00 = 28928, so every hash constant in these tables
			// (28929–28954) passes this test.
			bool Result = (Algorithm & 2147483392) == 28928;

			return Result;
		}

		/// <summary>
		/// Checks if an algorithm is a message authentication code algorithm
		/// </summary>
		public static bool IsMACAlgorithm(int Algorithm)
		{
			// Block 29440–29695 (0x7300–0x73FF).
			bool Result = (Algorithm & 2147483392) == 29440;

			return Result;
		}

		/// <summary>
		/// Checks if an algorithm is a public key algorithm
		/// </summary>
		public static bool IsPublicKeyAlgorithm(int Algorithm)
		{
			// The grouping values returned by NormalizeAlgorithmConstant (29697–29707) all lie in
			// 29696–29951 and pass this test; raw values such as 21 do not.
			bool Result = (Algorithm & 2147483392) == 29696;

			return Result;
		}

		/// <summary>
		/// Checks if an algorithm is an AEAD algorithm
		/// </summary>
		public static bool IsAEADAlgorithm(int Algorithm)
		{
			// Block 29952–30207 (0x7500–0x75FF).
			bool Result = (Algorithm & 2147483392) == 29952;
			
			return Result;
		}

		/// <summary>
		/// Tries to normalizes an algorithm constant
		/// </summary>
		public static int NormalizeAlgorithmConstant(int Value)
		{
			int Result;

			// Example: 52 → 29701, a value GetCertAlgorithmFromNormalizedAlgorithms accepts. None
			// of the grouping values this method returns appears in any list below, so calling it
			// again on its own result changes nothing.
			if (((Value == 0) ||
				(Value == 2) ||
				(Value == 3) ||
				(Value == 7) ||
				(Value == 8) ||
				(Value == 9) ||
				(Value == 10) ||
				(Value == 48) ||
				(Value == 49) ||
				(Value == 50) ||
				(Value == 51) ||
				(Value == 62) ||
				(Value == 63) ||
				(Value == 64) ||
				(Value == 65) ||
				(Value == 66) ||
				(Value == 67) ||
				(Value == 68) ||
				(Value == 69) ||
				(Value == 11) ||
				(Value == 12) ||
				(Value == 13) ||
				(Value == 33)))
			{
				Result = 29697;
			}
			else if ((Value == 4) ||
					 (Value == 5) ||
					 (Value == 34) ||
					 (Value == 35) ||
					 (Value == 60) ||
					 (Value == 61) ||
					 (Value == 86) ||
					 (Value == 87))
			{
				Result = 29698;
			}
			else if (((Value == 21) ||
				(Value == 15) ||
				(Value == 16) ||
				(Value == 17) ||
				(Value == 18) ||
				(Value == 19) ||
				(Value == 20) ||
				(Value == 52) ||
				(Value == 53) ||
				(Value == 54) ||
				(Value == 55) ||
				(Value == 70) ||
				(Value == 71) ||
				(Value == 72) ||
				(Value == 73) ||
				(Value == 74) ||
				(Value == 75) ||
				(Value == 76) ||
				(Value == 77) ||
				(Value == 22)))
			{
				Result = 29701;
			}
			else if (((Value == 88) ||
				(Value == 89) ||
				(Value == 90) ||
				(Value == 91) ||
				(Value == 92) ||
				(Value == 93)))
			{
				Result = 29707;
			}
			else if (Value == 6)
			{
				Result = 29703;
			}
			else if (Value == 14)
			{
				Result = 29699;
			}
			else if ((Value == 23) || (Value == 25))
			{
				Result = 29700;
			}
			else if ((Value == 24) || (Value == 26))
			{
				Result = 29706;
			}
			else if (Value == 65535)
			{
				// 65535, the fallback of GetCertAlgorithmFromNormalizedAlgorithms, becomes the
				// 32767 unknown value.
				Result = 32767;
			}
			else
			{
				// Values caught by no group, including already normalized ones such as 29697, come
				// back unchanged.
				Result = Value;
			}

			return Result;
		}

		/// <summary>
		/// Converts a hash algorithm constant to a corresponding MGF1 algorithm constant
		/// </summary>
		public static int MGF1AlgorithmByHash(int Value)
		{
			int Result;

			// Hash constants outside the seven listed, such as 28943, fall to 513.
			switch (Value)
			{
				case 28929:
					Result = 514;
					break;

				case 28935:
					Result = 515;
					break;

				case 28932:
					Result = 516;
					break;

				case 28933:
					Result = 517;
					break;

				case 28934:
					Result = 518;
					break;

				case 28937:
					Result = 519;
					break;

				case 28941:
					Result = 520;
					break;

				default:
					Result = 513;
					break;
			}

			return Result;
		}

		/// <summary>
		/// Converts an MGF1 algorithm constant to the corresponding hash algorithm constant
		/// </summary>
		public static int HashAlgorithmByMGF1(int Value)
		{
			int Result;

			switch (Value)
			{
				case 514:
					Result = 28929;
					break;

				case 515:
					Result = 28935;
					break;

				case 516:
					Result = 28932;
					break;

				case 517:
					Result = 28933;
					break;

				case 518:
					Result = 28934;
					break;

				case 519:
					Result = 28937;
					break;

				case 520:
					Result = 28941;
					break;

				// 513 and any other unlisted value give 28929. The round trip through
				// MGF1AlgorithmByHash is therefore exact only for the seven listed hashes: 28943 →
				// 513 → 28929.
				default:
					Result = 28929;
					break;
			}

			return Result;
		}

		#endregion
	}
}
