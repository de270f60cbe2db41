/*
 * Translates algorithm, curve and key-usage codes between KMIP enumeration values and the
 * library's own integer constants, and writes KMIP objects, key blocks and credentials to the
 * global dumper for diagnostics. Most conversions come in pairs: a ...FromKMIP function turns a
 * KMIP value into an internal code, and a KMIP... function turns it back. The symmetric,
 * public-key, hash, HMAC and curve pairs invert each other over their listed values. Unknown
 * inputs never throw: most FromKMIP functions return 32767, while the reverse functions and
 * EllipticCurveFromKMIP return -1, so callers must test for the right sentinel. The dumper
 * functions call down from object to key block to key value, and each does nothing unless a dumper
 * is installed with a level other than DetailNoDump.
 */
using System;

namespace SBKMIPCommon
{
	/// <summary>
	/// Stateless holder of static helpers with no fields, so every method works only on its
	/// arguments and, for the dumper functions, on SBDumper.__Global.Dumper.
	/// </summary>
	public class __Global
	{
		/// <summary>
		/// Records a load error in the caller's ref outputs and then throws, unless LiberalMode is
		/// set, in which case it returns and lets parsing continue.
		/// </summary>
		public static void ParsingError(int Error, string Mes, bool LiberalMode, ref int LoadResult, ref string LoadErrorMessage)
		{
			// Only a strictly higher code replaces the stored one, so LoadResult ends as the
			// highest error seen and LoadErrorMessage as the first message reported at that level.
			// For example, with LoadResult 2, Error 5 stores 5 and its message; a later Error 5 or
			// Error 3 leaves both outputs unchanged.
			if (LoadResult < Error)
			{
				LoadResult = Error;
				LoadErrorMessage = Mes;
			}

			// Recording happens before the throw, so even in strict mode a caller that catches the
			// exception finds this error already in its ref outputs.
			if (!LiberalMode)
			{
				// The exception carries only Mes; the numeric Error reaches the caller solely
				// through LoadResult.
				throw new SBKMIPConstants.EElKMIPError(Mes);
			}
		}

		/// <summary>
		/// Maps sixteen internal signature codes onto KMIP values 1 to 16, not in input order: 5
		/// maps to 9 and 34 to 10, while 4, 6 and every unlisted value give -1. The result is the
		/// kind of value PublicAndHashAlgorithmFromKMIP takes; input 11 yields 8, for which that
		/// function has no case.
		/// </summary>
		public static int KMIPSignatureAlgorithm(int Algorithm)
		{
			int Result;

			switch (Algorithm)
			{
				case 1:
					Result = 1;
					break;
				case 2:
					Result = 2;
					break;
				case 3:
					Result = 3;
					break;
				case 7:
					Result = 4;
					break;
				case 8:
					Result = 5;
					break;
				case 9:
					Result = 6;
					break;
				case 10:
					Result = 7;
					break;
				case 11:
					Result = 8;
					break;
				case 5:
					Result = 9;
					break;
				case 34:
					Result = 10;
					break;
				case 35:
					Result = 11;
					break;
				case 15:
					Result = 12;
					break;
				case 17:
					Result = 13;
					break;
				case 18:
					Result = 14;
					break;
				case 19:
					Result = 15;
					break;
				case 20:
					Result = 16;
					break;
				// Unknown codes give -1 here, not the 32767 used by most FromKMIP functions.
				default:
					Result = -1;
					break;
			}

			return Result;
		}

		/// <summary>
		/// Converts a KMIP symmetric algorithm value to an internal code. When the caller passes 0
		/// in the ref Length, it also fills in a default key length in bits; a nonzero Length is
		/// kept as given.
		/// </summary>
		public static int SymmetricKeyAlgorithmFromKMIP(int Algorithm, ref int Length)
		{
			int Result;

			switch (Algorithm)
			{
				case 1:
					{
						Result = 28674;
						// Length 0 means no length was supplied, so this algorithm's default of 64
						// is written back, and callers read Length after the call.
						if (Length == 0)
							Length = 64;

						break;
					}
				case 2:
					{
						Result = 28675;
						if (Length == 0)
							Length = 192;

						break;
					}
				// KMIP value 3 is the only case where Length chooses the result: 128 gives 28677,
				// 192 gives 28678, and anything else gives 28679.
				case 3:
					{
						if (Length == 128)
							Result = 28677;
						else if (Length == 192)
							Result = 28678;
						else
						{
							// The else branch also serves as the default. Length 0 becomes 256,
							// while a length such as 512 still maps to 28679 and stays 512.
							Result = 28679;
							if (Length == 0)
								Length = 256;
						}
						break;
					}
				case 16:
					{
						Result = 28688;
						if (Length == 0)
							Length = 256;

						break;
					}
				case 17:
					{
						Result = 28690;
						if (Length == 0)
							Length = 256;

						break;
					}
				case 21:
					{
						Result = 28676;
						if (Length == 0)
							Length = 128;

						break;
					}
				case 22:
					{
						Result = 28673;
						if (Length == 0)
							Length = 256;

						break;
					}
				case 25:
					{
						Result = 28689;
						if (Length == 0)
							Length = 256;

						break;
					}
				// Unrecognized KMIP values give 32767 and leave Length untouched, even when it is
				// 0.
				default:
					{
						Result = 32767;
						break;
					}
			}

			return Result;
		}

		/// <summary>
		/// Reverse of SymmetricKeyAlgorithmFromKMIP over its eight algorithms. Unlike the forward
		/// direction it takes no length, so the key size has to travel separately.
		/// </summary>
		public static int KMIPSymmetricKeyAlgorithm(int Algorithm)
		{
			int Result;

			switch (Algorithm)
			{
				case 28674:
					Result = 1;
					break;
				case 28675:
					Result = 2;
					break;
				// Three internal codes collapse to KMIP 3 because the KMIP value does not carry
				// the size. 28678 becomes 3, and SymmetricKeyAlgorithmFromKMIP(3, Length) returns
				// 28678 again only when the caller passes 192 back in as Length.
				case 28677:
				case 28678:
				case 28679:
					Result = 3;
					break;
				case 28688:
					Result = 16;
					break;
				case 28690:
					Result = 17;
					break;
				case 28676:
					Result = 21;
					break;
				case 28673:
					Result = 22;
					break;
				case 28689:
					Result = 25;
					break;
				// The forward function's sentinel 32767 lands in this default too, so a failed
				// forward conversion comes back as -1.
				default:
					Result = -1;
					break;
			}

			return Result;
		}

		/// <summary>
		/// Maps six KMIP public-key algorithm values to internal codes. Neither side is in order
		/// (26 maps to 29701, between the codes for 5 and 6), and every other value, including 0,
		/// returns 32767.
		/// </summary>
		public static int PublicKeyAlgorithmFromKMIP(int Algorithm)
		{
			int Result;

			switch (Algorithm)
			{
				case 4:
					{
						Result = 29697;
						break;
					}
				case 5:
					{
						Result = 29698;
						break;
					}
				case 26:
					{
						Result = 29701;
						break;
					}
				case 6:
					{
						Result = 29702;
						break;
					}
				case 13:
					{
						Result = 29703;
						break;
					}
				case 14:
					{
						Result = 29705;
						break;
					}
				default:
					{
						Result = 32767;
						break;
					}
			}

			return Result;
		}

		/// <summary>
		/// Inverse of PublicKeyAlgorithmFromKMIP over the same six pairs, so for each listed KMIP
		/// value v, KMIPPublicKeyAlgorithm(PublicKeyAlgorithmFromKMIP(v)) equals v. Unknown codes,
		/// including the forward sentinel 32767, give -1.
		/// </summary>
		public static int KMIPPublicKeyAlgorithm(int Algorithm)
		{
			int Result;

			switch (Algorithm)
			{
				case 29697:
					Result = 4;
					break;
				case 29698:
					Result = 5;
					break;
				case 29701:
					Result = 26;
					break;
				case 29702:
					Result = 6;
					break;
				case 29703:
					Result = 13;
					break;
				case 29705:
					Result = 14;
					break;
				default:
					Result = -1;
					break;
			}

			return Result;
		}

		/// <summary>
		/// Maps KMIP hash values 1 to 9 and 11 to internal codes; 10 has no case and, like any
		/// other unlisted value, returns 32767. The internal codes do not follow KMIP order: 1
		/// gives 28931 while 4 gives 28929.
		/// </summary>
		public static int HashAlgorithmFromKMIP(int Algorithm)
		{
			int Result;

			switch (Algorithm)
			{
				case 1:
					{
						Result = 28931;

						break;
					}
				case 2:
					{
						Result = 28936;

						break;
					}
				case 3:
					{
						Result = 28930;

						break;
					}
				case 4:
					{
						Result = 28929;

						break;
					}
				case 5:
					{
						Result = 28935;

						break;
					}
				case 6:
					{
						Result = 28932;

						break;
					}
				case 7:
					{
						Result = 28933;

						break;
					}
				case 8:
					{
						Result = 28934;

						break;
					}
				case 9:
					{
						Result = 28937;

						break;
					}
				case 11:
					{
						Result = 28941;

						break;
					}
				default:
					{
						Result = 32767;
						break;
					}

			}

			return Result;
		}

		/// <summary>
		/// Reverse of HashAlgorithmFromKMIP: each of its ten cases sends an internal code back to
		/// the KMIP value it came from (28929 to 4, and 4 back to 28929), and anything else returns
		/// -1.
		/// </summary>
		public static int KMIPHashAlgorithm(int Algorithm)
		{
			int Result;

			switch (Algorithm)
			{
				case 28929:
					Result = 4;
					break;
				case 28930:
					Result = 3;
					break;
				case 28931:
					Result = 1;
					break;
				case 28932:
					Result = 6;
					break;
				case 28933:
					Result = 7;
					break;
				case 28934:
					Result = 8;
					break;
				case 28935:
					Result = 5;
					break;
				case 28936:
					Result = 2;
					break;
				case 28937:
					Result = 9;
					break;
				case 28941:
					Result = 11;
					break;
				default:
					Result = -1;
					break;
			}

			return Result;
		}

		/// <summary>
		/// Takes KMIP values 7 to 12 to the consecutive internal codes 29441 to 29446, so value v
		/// gives 29434 + v (9 gives 29443). Everything outside that range returns 32767.
		/// </summary>
		public static int HMACAlgorithmFromKMIP(int Algorithm)
		{
			int Result;

			switch (Algorithm)
			{
				case 7:
					{
						Result = 29441;
						break;
					}
				case 8:
					{
						Result = 29442;
						break;
					}
				case 9:
					{
						Result = 29443;
						break;
					}
				case 10:
					{
						Result = 29444;
						break;
					}
				case 11:
					{
						Result = 29445;
						break;
					}
				case 12:
					{
						Result = 29446;
						break;
					}
				default:
					{
						Result = 32767;
						break;
					}
			}

			return Result;
		}

		/// <summary>
		/// Inverse of HMACAlgorithmFromKMIP: a code c from 29441 to 29446 gives c - 29434, so 29446
		/// gives 12, and any other code gives -1.
		/// </summary>
		public static int KMIPHMACAlgorithm(int Algorithm)
		{
			int Result;

			switch (Algorithm)
			{
				case 29441:
					Result = 7;
					break;
				case 29442:
					Result = 8;
					break;
				case 29443:
					Result = 9;
					break;
				case 29444:
					Result = 10;
					break;
				case 29445:
					Result = 11;
					break;
				case 29446:
					Result = 12;
					break;
				default:
					Result = -1;
					break;
			}

			return Result;
		}

		/// <summary>
		/// Maps KMIP curve values 1 to 68 to internal curve codes between 25089 and 25166. Unlike
		/// the other FromKMIP functions, an unknown value returns -1, not 32767.
		/// </summary>
		public static int EllipticCurveFromKMIP(int KMIPCurve)
		{
			int Result;

			switch (KMIPCurve)
			{
				// Values 1 to 15 are interleaved against the internal numbering (1 gives 25097, 2
				// gives 25108), while 16 to 23 form a straight run where v gives 25073 + v.
				case 1:
					Result = 25097;
					break;
				case 2:
					Result = 25108;
					break;
				case 3:
					Result = 25110;
					break;
				case 4:
					Result = 25099;
					break;
				case 5:
					Result = 25113;
					break;
				case 6:
					Result = 25114;
					break;
				case 7:
					Result = 25101;
					break;
				case 8:
					Result = 25116;
					break;
				case 9:
					Result = 25117;
					break;
				case 10:
					Result = 25102;
					break;
				case 11:
					Result = 25118;
					break;
				case 12:
					Result = 25119;
					break;
				case 13:
					Result = 25103;
					break;
				case 14:
					Result = 25120;
					break;
				case 15:
					Result = 25121;
					break;
				case 16:
					Result = 25089;
					break;
				case 17:
					Result = 25090;
					break;
				case 18:
					Result = 25091;
					break;
				case 19:
					Result = 25092;
					break;
				case 20:
					Result = 25093;
					break;
				case 21:
					Result = 25094;
					break;
				case 22:
					Result = 25095;
					break;
				case 23:
					Result = 25096;
					break;
				case 24:
					Result = 25098;
					break;
				case 25:
					Result = 25100;
					break;
				case 26:
					Result = 25104;
					break;
				case 27:
					Result = 25105;
					break;
				case 28:
					Result = 25106;
					break;
				case 29:
					Result = 25107;
					break;
				case 30:
					Result = 25109;
					break;
				case 31:
					Result = 25111;
					break;
				case 32:
					Result = 25112;
					break;
				case 33:
					Result = 25115;
					break;
				case 34:
					Result = 25122;
					break;
				case 35:
					Result = 25123;
					break;
				case 36:
					Result = 25124;
					break;
				case 37:
					Result = 25125;
					break;
				case 38:
					Result = 25126;
					break;
				case 39:
					Result = 25127;
					break;
				case 40:
					Result = 25128;
					break;
				case 41:
					Result = 25129;
					break;
				case 42:
					Result = 25130;
					break;
				case 43:
					Result = 25131;
					break;
				case 44:
					Result = 25132;
					break;
				case 45:
					Result = 25133;
					break;
				// Internal codes 25134, 25135, 25140, 25141 and 25147 to 25152 are skipped here
				// and also have no case in KMIPEllipticCurve, so this pair can neither produce nor
				// convert them.
				case 46:
					Result = 25136;
					break;
				case 47:
					Result = 25137;
					break;
				case 48:
					Result = 25138;
					break;
				case 49:
					Result = 25139;
					break;
				case 50:
					Result = 25142;
					break;
				case 51:
					Result = 25143;
					break;
				case 52:
					Result = 25144;
					break;
				case 53:
					Result = 25145;
					break;
				case 54:
					Result = 25146;
					break;
				case 55:
					Result = 25153;
					break;
				case 56:
					Result = 25154;
					break;
				case 57:
					Result = 25155;
					break;
				case 58:
					Result = 25156;
					break;
				case 59:
					Result = 25157;
					break;
				case 60:
					Result = 25158;
					break;
				case 61:
					Result = 25159;
					break;
				case 62:
					Result = 25160;
					break;
				case 63:
					Result = 25161;
					break;
				case 64:
					Result = 25162;
					break;
				case 65:
					Result = 25163;
					break;
				case 66:
					Result = 25164;
					break;
				case 67:
					Result = 25165;
					break;
				case 68:
					Result = 25166;
					break;
				default:
					Result = -1;
					break;
			}

			return Result;
		}

		/// <summary>
		/// Exact inverse of EllipticCurveFromKMIP: each of the 68 pairs appears in both switches,
		/// so a listed KMIP value survives a round trip unchanged (30 to 25109 and back to 30). Any
		/// code outside the table returns -1.
		/// </summary>
		public static int KMIPEllipticCurve(int Curve)
		{
			int Result;

			switch (Curve)
			{
				case 25097:
					Result = 1;
					break;
				case 25108:
					Result = 2;
					break;
				case 25110:
					Result = 3;
					break;
				case 25099:
					Result = 4;
					break;
				case 25113:
					Result = 5;
					break;
				case 25114:
					Result = 6;
					break;
				case 25101:
					Result = 7;
					break;
				case 25116:
					Result = 8;
					break;
				case 25117:
					Result = 9;
					break;
				case 25102:
					Result = 10;
					break;
				case 25118:
					Result = 11;
					break;
				case 25119:
					Result = 12;
					break;
				case 25103:
					Result = 13;
					break;
				case 25120:
					Result = 14;
					break;
				case 25121:
					Result = 15;
					break;
				case 25089:
					Result = 16;
					break;
				case 25090:
					Result = 17;
					break;
				case 25091:
					Result = 18;
					break;
				case 25092:
					Result = 19;
					break;
				case 25093:
					Result = 20;
					break;
				case 25094:
					Result = 21;
					break;
				case 25095:
					Result = 22;
					break;
				case 25096:
					Result = 23;
					break;
				case 25098:
					Result = 24;
					break;
				case 25100:
					Result = 25;
					break;
				case 25104:
					Result = 26;
					break;
				case 25105:
					Result = 27;
					break;
				case 25106:
					Result = 28;
					break;
				case 25107:
					Result = 29;
					break;
				case 25109:
					Result = 30;
					break;
				case 25111:
					Result = 31;
					break;
				case 25112:
					Result = 32;
					break;
				case 25115:
					Result = 33;
					break;
				case 25122:
					Result = 34;
					break;
				case 25123:
					Result = 35;
					break;
				case 25124:
					Result = 36;
					break;
				case 25125:
					Result = 37;
					break;
				case 25126:
					Result = 38;
					break;
				case 25127:
					Result = 39;
					break;
				case 25128:
					Result = 40;
					break;
				case 25129:
					Result = 41;
					break;
				case 25130:
					Result = 42;
					break;
				case 25131:
					Result = 43;
					break;
				case 25132:
					Result = 44;
					break;
				case 25133:
					Result = 45;
					break;
				case 25136:
					Result = 46;
					break;
				case 25137:
					Result = 47;
					break;
				case 25138:
					Result = 48;
					break;
				case 25139:
					Result = 49;
					break;
				case 25142:
					Result = 50;
					break;
				case 25143:
					Result = 51;
					break;
				case 25144:
					Result = 52;
					break;
				case 25145:
					Result = 53;
					break;
				case 25146:
					Result = 54;
					break;
				case 25153:
					Result = 55;
					break;
				case 25154:
					Result = 56;
					break;
				case 25155:
					Result = 57;
					break;
				case 25156:
					Result = 58;
					break;
				case 25157:
					Result = 59;
					break;
				case 25158:
					Result = 60;
					break;
				case 25159:
					Result = 61;
					break;
				case 25160:
					Result = 62;
					break;
				case 25161:
					Result = 63;
					break;
				case 25162:
					Result = 64;
					break;
				case 25163:
					Result = 65;
					break;
				case 25164:
					Result = 66;
					break;
				case 25165:
					Result = 67;
					break;
				case 25166:
					Result = 68;
					break;
				default:
					Result = -1;
					break;
			}

			return Result;
		}

		/// <summary>
		/// Splits a signature value from 1 to 16 into an internal key-algorithm code and an
		/// internal hash code, both written through the ref parameters. Any value without a case, 8
		/// among them, sets both outputs to -1.
		/// </summary>
		public static void PublicAndHashAlgorithmFromKMIP(int SignatureAlgorithm, ref int KeyAlgorithm, ref int HashAlgorithm)
		{
			// Key codes are the outputs of PublicKeyAlgorithmFromKMIP for KMIP values 4, 5 and 6
			// (29697, 29698, 29702), and hash codes are outputs of HashAlgorithmFromKMIP. Values 1
			// to 7 therefore share key 29697 and differ only in hash, 9 to 11 use 29698, and 12 to
			// 16 use 29702.
			switch (SignatureAlgorithm)
			{
				case 1:
					{
						KeyAlgorithm = 29697;
						HashAlgorithm = 28931;
						break;
					}
				case 2:
					{
						KeyAlgorithm = 29697;
						HashAlgorithm = 28930;
						break;
					}
				case 3:
					{
						KeyAlgorithm = 29697;
						HashAlgorithm = 28929;
						break;
					}
				case 4:
					{
						KeyAlgorithm = 29697;
						HashAlgorithm = 28935;
						break;
					}
				case 5:
					{
						KeyAlgorithm = 29697;
						HashAlgorithm = 28932;
						break;
					}
				case 6:
					{
						KeyAlgorithm = 29697;
						HashAlgorithm = 28933;
						break;
					}
				case 7:
					{
						KeyAlgorithm = 29697;
						HashAlgorithm = 28934;
						break;
					}
				// For example, 10 gives key 29698 with hash 28935, the same pair
				// PublicKeyAlgorithmFromKMIP(5) and HashAlgorithmFromKMIP(5) return.
				case 9:
					{
						KeyAlgorithm = 29698;
						HashAlgorithm = 28929;
						break;
					}
				case 10:
					{
						KeyAlgorithm = 29698;
						HashAlgorithm = 28935;
						break;
					}
				case 11:
					{
						KeyAlgorithm = 29698;
						HashAlgorithm = 28932;
						break;
					}
				case 12:
					{
						KeyAlgorithm = 29702;
						HashAlgorithm = 28929;
						break;
					}
				case 13:
					{
						KeyAlgorithm = 29702;
						HashAlgorithm = 28935;
						break;
					}
				case 14:
					{
						KeyAlgorithm = 29702;
						HashAlgorithm = 28932;
						break;
					}
				case 15:
					{
						KeyAlgorithm = 29702;
						HashAlgorithm = 28933;
						break;
					}
				case 16:
					{
						KeyAlgorithm = 29702;
						HashAlgorithm = 28934;
						break;
					}
				// Both outputs are overwritten even when the value is unknown, so no earlier
				// content of the ref arguments survives.
				default:
					{
						KeyAlgorithm = -1;
						HashAlgorithm = -1;
						break;
					}
			}
		}

		/// <summary>
		/// Builds a usage bit mask from a certificate's key-usage extension by OR-ing fixed bits
		/// for each flag that is set. Some flags share bits, so the mask cannot always be turned
		/// back into the same set of flags.
		/// </summary>
		public static int GetCertificateKeyUsage(SBX509.TElX509Certificate Cert)
		{
			int Result = 0;

			// Bit 4 of Extensions.Included is the presence flag that SetCertificateKeyUsage sets.
			// A null certificate, or one without that bit, skips the flag checks and takes the
			// else branch.
			if (Cert != null && (Cert.Extensions.Included & 4) == 4)
			{
				// DigitalSignature and KeyEncipherment each set two bits, so a certificate with
				// just those two flags yields 1|2|16|32 = 51.
				if (Cert.Extensions.KeyUsage.DigitalSignature)
					Result |= 1 | 2;

				if (Cert.Extensions.KeyUsage.NonRepudiation)
					Result |= 1024;

				if (Cert.Extensions.KeyUsage.KeyEncipherment)
					Result |= 16 | 32;

				if (Cert.Extensions.KeyUsage.DataEncipherment)
					Result |= 4 | 8;

				if (Cert.Extensions.KeyUsage.KeyAgreement)
					Result |= 2048;

				if (Cert.Extensions.KeyUsage.KeyCertSign)
					Result |= 4096;

				if (Cert.Extensions.KeyUsage.CRLSign)
					Result |= 8192;

				// EncipherOnly and DecipherOnly reuse bits 4 and 8, which DataEncipherment already
				// sets. A certificate with only EncipherOnly yields 4, while any certificate with
				// DataEncipherment yields 12 whether or not the two "only" flags are set.
				if (Cert.Extensions.KeyUsage.EncipherOnly)
					Result |= 4;

				if (Cert.Extensions.KeyUsage.DecipherOnly)
					Result |= 8;
			}
			else
			{
				// With no extension to read, the result is 63, which is 1|2|4|8|16|32: every bit
				// that DigitalSignature, DataEncipherment and KeyEncipherment produce, and none of
				// the bits from 1024 upward.
				Result = 63;
			}

			return Result;
		}

		/// <summary>
		/// Writes a usage mask into the certificate's key-usage extension. It marks the extension
		/// present and assigns all nine flags explicitly, so no earlier flag value survives. Cert
		/// is dereferenced at once and must not be null.
		/// </summary>
		public static void SetCertificateKeyUsage(int CryptographicUsageMask, SBX509.TElX509Certificate Cert)
		{
			Cert.Extensions.Included |= 4;

			// Either bit 1 or bit 2 turns DigitalSignature on, matching GetCertificateKeyUsage,
			// which sets both; a mask of 2 alone still yields DigitalSignature.
			if ((CryptographicUsageMask & 2) != 0 || (CryptographicUsageMask & 1) != 0)
				Cert.Extensions.KeyUsage.DigitalSignature = true;
			else
				Cert.Extensions.KeyUsage.DigitalSignature = false;

			// Bits 1024, 2048, 4096 and 8192 each control a single flag, so each survives a Set
			// followed by a Get unchanged; a mask of 1024 reads back as 1024.
			if ((CryptographicUsageMask & 1024) != 0)
				Cert.Extensions.KeyUsage.NonRepudiation = true;
			else
				Cert.Extensions.KeyUsage.NonRepudiation = false;

			if ((CryptographicUsageMask & 16) != 0 || (CryptographicUsageMask & 32) != 0)
				Cert.Extensions.KeyUsage.KeyEncipherment = true;
			else
				Cert.Extensions.KeyUsage.KeyEncipherment = false;

			// Bits 4 and 8 are each read twice: they turn on DataEncipherment here and also
			// EncipherOnly or DecipherOnly below. A mask of 4 therefore sets DataEncipherment and
			// EncipherOnly, and GetCertificateKeyUsage then returns 12, not 4.
			if ((CryptographicUsageMask & 4) != 0 || (CryptographicUsageMask & 8) != 0)
				Cert.Extensions.KeyUsage.DataEncipherment = true;
			else
				Cert.Extensions.KeyUsage.DataEncipherment = false;

			if ((CryptographicUsageMask & 2048) != 0)
				Cert.Extensions.KeyUsage.KeyAgreement = true;
			else
				Cert.Extensions.KeyUsage.KeyAgreement = false;

			if ((CryptographicUsageMask & 4096) != 0)
				Cert.Extensions.KeyUsage.KeyCertSign = true;
			else
				Cert.Extensions.KeyUsage.KeyCertSign = false;

			if ((CryptographicUsageMask & 8192) != 0)
				Cert.Extensions.KeyUsage.CRLSign = true;
			else
				Cert.Extensions.KeyUsage.CRLSign = false;

			if ((CryptographicUsageMask & 4) != 0)
				Cert.Extensions.KeyUsage.EncipherOnly = true;
			else
				Cert.Extensions.KeyUsage.EncipherOnly = false;

			if ((CryptographicUsageMask & 8) != 0)
				Cert.Extensions.KeyUsage.DecipherOnly = true;
			else
				Cert.Extensions.KeyUsage.DecipherOnly = false;
		}

		/// <summary>
		/// Applies the same bit mapping as GetCertificateKeyUsage to a certificate request's
		/// extensions instead of a certificate's, including the result 63 when the request is null
		/// or carries no key-usage extension. A change to one mapping has to be repeated in the
		/// other to keep them consistent.
		/// </summary>
		public static int GetCertificateRequesKeyUsage(SBPKCS10.TElCertificateRequest CertRequest)
		{
			int Result = 0;

			if (CertRequest != null && (CertRequest.Extensions.Included & 4) == 4)
			{
				if (CertRequest.Extensions.KeyUsage.DigitalSignature)
					Result |= 1 | 2;

				if (CertRequest.Extensions.KeyUsage.NonRepudiation)
					Result |= 1024;

				if (CertRequest.Extensions.KeyUsage.KeyEncipherment)
					Result |= 16 | 32;

				if (CertRequest.Extensions.KeyUsage.DataEncipherment)
					Result |= 4 | 8;

				if (CertRequest.Extensions.KeyUsage.KeyAgreement)
					Result |= 2048;

				if (CertRequest.Extensions.KeyUsage.KeyCertSign)
					Result |= 4096;

				if (CertRequest.Extensions.KeyUsage.CRLSign)
					Result |= 8192;

				if (CertRequest.Extensions.KeyUsage.EncipherOnly)
					Result |= 4;

				if (CertRequest.Extensions.KeyUsage.DecipherOnly)
					Result |= 8;
			}
			else
			{
				Result = 63;
			}

			return Result;
		}

		/// <summary>
		/// Writes a readable description of a KMIP managed object to the global dumper: a type
		/// line, the type's own scalar and byte fields, and, for key-bearing types, the key block
		/// through DumperKMIPKeyBlock.
		/// </summary>
		public static void DumperKMIPObject(SBDumper.TSBDumperDetailLevel Level, string SourcePackage, string SourceModule, string SourceClass, string SourceMethod, TElKMIPObject KMIPObject)
		{
			// All output is skipped when no dumper is installed or its level is DetailNoDump. The
			// Level argument passed to each write is separate from that global level check.
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.DetailNoDump)
			{
				// The is tests also match derived classes, so the first matching branch wins, and
				// branch order decides the output if one of these types extends another.
				if (KMIPObject is TElKMIPCertificateObject)
				{
					SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Object Type: Certificate");
					SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Certificate Type: " + SBStrUtils.__Global.IntToStr((KMIPObject as TElKMIPCertificateObject).CertificateType));
					SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Certificate Value:");
					// A null byte array is still written, with length 0, so the label line before
					// it always has a matching binary entry.
					SBDumper.__Global.Dumper.WriteBinary(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, (KMIPObject as TElKMIPCertificateObject).CertificateValue, 0, ((KMIPObject as TElKMIPCertificateObject).CertificateValue == null) ? 0 : (KMIPObject as TElKMIPCertificateObject).CertificateValue.Length);
				}
				else if (KMIPObject is TElKMIPSymmetricKeyObject)
				{
					SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Object Type: Symmetric Key");
					// Key-bearing types delegate to DumperKMIPKeyBlock, which prints the block's
					// header fields and then its key value.
					SBKMIPCommon.__Global.DumperKMIPKeyBlock(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, (KMIPObject as TElKMIPSymmetricKeyObject).KeyBlock);
				}
				else if (KMIPObject is TElKMIPPublicKeyObject)
				{
					SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Object Type: Public Key");
					SBKMIPCommon.__Global.DumperKMIPKeyBlock(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, (KMIPObject as TElKMIPPublicKeyObject).KeyBlock);
				}
				else if (KMIPObject is TElKMIPPrivateKeyObject)
				{
					SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Object Type: Private Key");
					SBKMIPCommon.__Global.DumperKMIPKeyBlock(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, (KMIPObject as TElKMIPPrivateKeyObject).KeyBlock);
				}
				else if (KMIPObject is TElKMIPSplitKeyObject)
				{
					SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Object Type: Split Key");
					// Split-key parameters are printed as raw integers through IntToStr before the
					// shared key-block dump.
					SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Split Key Parts: " + SBStrUtils.__Global.IntToStr((KMIPObject as TElKMIPSplitKeyObject).SplitKeyParts));
					SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Key Part Identifier: " + SBStrUtils.__Global.IntToStr((KMIPObject as TElKMIPSplitKeyObject).KeyPartIdentifier));
					SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Split Key Threshold: " + SBStrUtils.__Global.IntToStr((KMIPObject as TElKMIPSplitKeyObject).SplitKeyThreshold));
					SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Split Key Method: " + SBStrUtils.__Global.IntToStr((KMIPObject as TElKMIPSplitKeyObject).SplitKeyMethod));
					SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Prime Field Size:");
					// PrimeFieldSize is a byte array, so it goes out through WriteBinary rather
					// than as a number.
					SBDumper.__Global.Dumper.WriteBinary(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, (KMIPObject as TElKMIPSplitKeyObject).PrimeFieldSize, 0, ((KMIPObject as TElKMIPSplitKeyObject).PrimeFieldSize == null) ? 0 : (KMIPObject as TElKMIPSplitKeyObject).PrimeFieldSize.Length);
					SBKMIPCommon.__Global.DumperKMIPKeyBlock(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, (KMIPObject as TElKMIPSplitKeyObject).KeyBlock);
				}
				else if (KMIPObject is TElKMIPSecretDataObject)
				{
					SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Object Type: Secret Data");
					SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Secret Data Type: " + SBStrUtils.__Global.IntToStr((KMIPObject as TElKMIPSecretDataObject).SecretDataType));
					SBKMIPCommon.__Global.DumperKMIPKeyBlock(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, (KMIPObject as TElKMIPSecretDataObject).KeyBlock);
				}
				else if (KMIPObject is TElKMIPOpaqueObject)
				{
					SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Object Type: Opaque");
					// Opaque objects have no key block; only their data type and raw value bytes
					// are written.
					SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Data Type: " + SBStrUtils.__Global.IntToStr((KMIPObject as TElKMIPOpaqueObject).DataType));
					SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Data Value:");
					SBDumper.__Global.Dumper.WriteBinary(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, (KMIPObject as TElKMIPOpaqueObject).DataValue, 0, ((KMIPObject as TElKMIPOpaqueObject).DataValue == null) ? 0 : (KMIPObject as TElKMIPOpaqueObject).DataValue.Length);
				}
				else if (KMIPObject is TElKMIPPGPKeyObject)
				{
					SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Object Type: PGP Key");
					SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Key Version: " + SBStrUtils.__Global.IntToStr((KMIPObject as TElKMIPPGPKeyObject).KeyVersion));
					SBKMIPCommon.__Global.DumperKMIPKeyBlock(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, (KMIPObject as TElKMIPPGPKeyObject).KeyBlock);
				}
				else if (KMIPObject == null)
				{
					SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Object is null");
				}
				else
				{
					// Any other non-null object gets a single generic line and no fields.
					SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Unknown type of Object");
				}
			}
		}

		/// <summary>
		/// Writes one key value's type and its component byte arrays, choosing the layout from the
		/// value's runtime type. A null value and an unrecognized type each produce a single line.
		/// </summary>
		public static void DumperKMIPKeyValue(SBDumper.TSBDumperDetailLevel Level, string SourcePackage, string SourceModule, string SourceClass, string SourceMethod, TElKMIPKeyValue KeyValue)
		{
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.DetailNoDump)
			{
				if (KeyValue != null)
				{
					// Wrapped values show only their Key bytes and plaintext values only their
					// KeyMaterial. The transparent types below list each component under its own
					// label.
					if (KeyValue is TElKMIPWrappedKeyValue)
					{
						SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Key Value Type: Wrapped");
						SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Key Value Data:");

						SBDumper.__Global.Dumper.WriteBinary(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, (KeyValue as TElKMIPWrappedKeyValue).Key, 0, ((KeyValue as TElKMIPWrappedKeyValue).Key == null) ? 0 : (KeyValue as TElKMIPWrappedKeyValue).Key.Length);
					}
					else if (KeyValue is TElKMIPPlaintextKeyValue)
					{
						SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Key Value Type: Plaintext");
						SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Key Value Data:");

						SBDumper.__Global.Dumper.WriteBinary(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, (KeyValue as TElKMIPPlaintextKeyValue).KeyMaterial, 0, ((KeyValue as TElKMIPPlaintextKeyValue).KeyMaterial == null) ? 0 : (KeyValue as TElKMIPPlaintextKeyValue).KeyMaterial.Length);
					}
					else if (KeyValue is TElKMIPTransparentSymmetricKeyValue)
					{
						SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Key Value Type: Transparent Symmetric Key");
						SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Key Value Data:");

						SBDumper.__Global.Dumper.WriteBinary(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, (KeyValue as TElKMIPTransparentSymmetricKeyValue).Key, 0, ((KeyValue as TElKMIPTransparentSymmetricKeyValue).Key == null) ? 0 : (KeyValue as TElKMIPTransparentSymmetricKeyValue).Key.Length);
					}
					else if (KeyValue is TElKMIPTransparentDSAPrivateKeyValue)
					{
						SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Key Value Type: Transparent DSA Private");
						SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "P:");

						SBDumper.__Global.Dumper.WriteBinary(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, (KeyValue as TElKMIPTransparentDSAPrivateKeyValue).P, 0, ((KeyValue as TElKMIPTransparentDSAPrivateKeyValue).P == null) ? 0 : (KeyValue as TElKMIPTransparentDSAPrivateKeyValue).P.Length);
						SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Q:");

						SBDumper.__Global.Dumper.WriteBinary(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, (KeyValue as TElKMIPTransparentDSAPrivateKeyValue).Q, 0, ((KeyValue as TElKMIPTransparentDSAPrivateKeyValue).Q == null) ? 0 : (KeyValue as TElKMIPTransparentDSAPrivateKeyValue).Q.Length);
						SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "G:");

						SBDumper.__Global.Dumper.WriteBinary(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, (KeyValue as TElKMIPTransparentDSAPrivateKeyValue).G, 0, ((KeyValue as TElKMIPTransparentDSAPrivateKeyValue).G == null) ? 0 : (KeyValue as TElKMIPTransparentDSAPrivateKeyValue).G.Length);
						SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "X:");

						SBDumper.__Global.Dumper.WriteBinary(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, (KeyValue as TElKMIPTransparentDSAPrivateKeyValue).X, 0, ((KeyValue as TElKMIPTransparentDSAPrivateKeyValue).X == null) ? 0 : (KeyValue as TElKMIPTransparentDSAPrivateKeyValue).X.Length);
					}
					else if (KeyValue is TElKMIPTransparentDSAPublicKeyValue)
					{
						SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Key Value Type: Transparent DSA Public");
						SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "P:");

						SBDumper.__Global.Dumper.WriteBinary(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, (KeyValue as TElKMIPTransparentDSAPublicKeyValue).P, 0, ((KeyValue as TElKMIPTransparentDSAPublicKeyValue).P == null) ? 0 : (KeyValue as TElKMIPTransparentDSAPublicKeyValue).P.Length);
						SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Q:");

						SBDumper.__Global.Dumper.WriteBinary(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, (KeyValue as TElKMIPTransparentDSAPublicKeyValue).Q, 0, ((KeyValue as TElKMIPTransparentDSAPublicKeyValue).Q == null) ? 0 : (KeyValue as TElKMIPTransparentDSAPublicKeyValue).Q.Length);
						SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "G:");

						SBDumper.__Global.Dumper.WriteBinary(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, (KeyValue as TElKMIPTransparentDSAPublicKeyValue).G, 0, ((KeyValue as TElKMIPTransparentDSAPublicKeyValue).G == null) ? 0 : (KeyValue as TElKMIPTransparentDSAPublicKeyValue).G.Length);
						SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Y:");

						SBDumper.__Global.Dumper.WriteBinary(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, (KeyValue as TElKMIPTransparentDSAPublicKeyValue).Y, 0, ((KeyValue as TElKMIPTransparentDSAPublicKeyValue).Y == null) ? 0 : (KeyValue as TElKMIPTransparentDSAPublicKeyValue).Y.Length);
					}
					else if (KeyValue is TElKMIPTransparentRSAPrivateKeyValue)
					{
						// RSA private values list all eight components in a fixed order, each
						// label followed by its bytes, with null components written as length 0.
						SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Key Value Type: Transparent RSA Private");
						SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Modulus:");

						SBDumper.__Global.Dumper.WriteBinary(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, (KeyValue as TElKMIPTransparentRSAPrivateKeyValue).Modulus, 0, ((KeyValue as TElKMIPTransparentRSAPrivateKeyValue).Modulus == null) ? 0 : (KeyValue as TElKMIPTransparentRSAPrivateKeyValue).Modulus.Length);
						SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "PrivateExponent:");

						SBDumper.__Global.Dumper.WriteBinary(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, (KeyValue as TElKMIPTransparentRSAPrivateKeyValue).PrivateExponent, 0, ((KeyValue as TElKMIPTransparentRSAPrivateKeyValue).PrivateExponent == null) ? 0 : (KeyValue as TElKMIPTransparentRSAPrivateKeyValue).PrivateExponent.Length);
						SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "PublicExponent:");

						SBDumper.__Global.Dumper.WriteBinary(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, (KeyValue as TElKMIPTransparentRSAPrivateKeyValue).PublicExponent, 0, ((KeyValue as TElKMIPTransparentRSAPrivateKeyValue).PublicExponent == null) ? 0 : (KeyValue as TElKMIPTransparentRSAPrivateKeyValue).PublicExponent.Length);
						SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "P:");

						SBDumper.__Global.Dumper.WriteBinary(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, (KeyValue as TElKMIPTransparentRSAPrivateKeyValue).P, 0, ((KeyValue as TElKMIPTransparentRSAPrivateKeyValue).P == null) ? 0 : (KeyValue as TElKMIPTransparentRSAPrivateKeyValue).P.Length);
						SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Q:");

						SBDumper.__Global.Dumper.WriteBinary(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, (KeyValue as TElKMIPTransparentRSAPrivateKeyValue).Q, 0, ((KeyValue as TElKMIPTransparentRSAPrivateKeyValue).Q == null) ? 0 : (KeyValue as TElKMIPTransparentRSAPrivateKeyValue).Q.Length);
						SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "PrimeExponentP:");

						SBDumper.__Global.Dumper.WriteBinary(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, (KeyValue as TElKMIPTransparentRSAPrivateKeyValue).PrimeExponentP, 0, ((KeyValue as TElKMIPTransparentRSAPrivateKeyValue).PrimeExponentP == null) ? 0 : (KeyValue as TElKMIPTransparentRSAPrivateKeyValue).PrimeExponentP.Length);
						SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "PrimeExponentQ:");

						SBDumper.__Global.Dumper.WriteBinary(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, (KeyValue as TElKMIPTransparentRSAPrivateKeyValue).PrimeExponentQ, 0, ((KeyValue as TElKMIPTransparentRSAPrivateKeyValue).PrimeExponentQ == null) ? 0 : (KeyValue as TElKMIPTransparentRSAPrivateKeyValue).PrimeExponentQ.Length);
						SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "CRTCoefficient:");

						SBDumper.__Global.Dumper.WriteBinary(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, (KeyValue as TElKMIPTransparentRSAPrivateKeyValue).CRTCoefficient, 0, ((KeyValue as TElKMIPTransparentRSAPrivateKeyValue).CRTCoefficient == null) ? 0 : (KeyValue as TElKMIPTransparentRSAPrivateKeyValue).CRTCoefficient.Length);
					}
					else if (KeyValue is TElKMIPTransparentRSAPublicKeyValue)
					{
						SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Key Value Type: Transparent RSA Public");
						SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Modulus:");

						SBDumper.__Global.Dumper.WriteBinary(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, (KeyValue as TElKMIPTransparentRSAPublicKeyValue).Modulus, 0, ((KeyValue as TElKMIPTransparentRSAPublicKeyValue).Modulus == null) ? 0 : (KeyValue as TElKMIPTransparentRSAPublicKeyValue).Modulus.Length);
						SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "PublicExponent:");

						SBDumper.__Global.Dumper.WriteBinary(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, (KeyValue as TElKMIPTransparentRSAPublicKeyValue).PublicExponent, 0, ((KeyValue as TElKMIPTransparentRSAPublicKeyValue).PublicExponent == null) ? 0 : (KeyValue as TElKMIPTransparentRSAPublicKeyValue).PublicExponent.Length);
					}
					else if (KeyValue is TElKMIPTransparentDHPrivateKeyValue)
					{
						// Diffie-Hellman values carry J in addition to P, Q and G, so both DH
						// branches write five components.
						SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Key Value Type: Transparent DH Private");
						SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "P:");

						SBDumper.__Global.Dumper.WriteBinary(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, (KeyValue as TElKMIPTransparentDHPrivateKeyValue).P, 0, ((KeyValue as TElKMIPTransparentDHPrivateKeyValue).P == null) ? 0 : (KeyValue as TElKMIPTransparentDHPrivateKeyValue).P.Length);
						SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Q:");

						SBDumper.__Global.Dumper.WriteBinary(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, (KeyValue as TElKMIPTransparentDHPrivateKeyValue).Q, 0, ((KeyValue as TElKMIPTransparentDHPrivateKeyValue).Q == null) ? 0 : (KeyValue as TElKMIPTransparentDHPrivateKeyValue).Q.Length);
						SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "G:");

						SBDumper.__Global.Dumper.WriteBinary(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, (KeyValue as TElKMIPTransparentDHPrivateKeyValue).G, 0, ((KeyValue as TElKMIPTransparentDHPrivateKeyValue).G == null) ? 0 : (KeyValue as TElKMIPTransparentDHPrivateKeyValue).G.Length);
						SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "J:");

						SBDumper.__Global.Dumper.WriteBinary(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, (KeyValue as TElKMIPTransparentDHPrivateKeyValue).J, 0, ((KeyValue as TElKMIPTransparentDHPrivateKeyValue).J == null) ? 0 : (KeyValue as TElKMIPTransparentDHPrivateKeyValue).J.Length);
						SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "X:");

						SBDumper.__Global.Dumper.WriteBinary(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, (KeyValue as TElKMIPTransparentDHPrivateKeyValue).X, 0, ((KeyValue as TElKMIPTransparentDHPrivateKeyValue).X == null) ? 0 : (KeyValue as TElKMIPTransparentDHPrivateKeyValue).X.Length);
					}
					else if (KeyValue is TElKMIPTransparentDHPublicKeyValue)
					{
						SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Key Value Type: Transparent DH Public");
						SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "P:");

						SBDumper.__Global.Dumper.WriteBinary(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, (KeyValue as TElKMIPTransparentDHPublicKeyValue).P, 0, ((KeyValue as TElKMIPTransparentDHPublicKeyValue).P == null) ? 0 : (KeyValue as TElKMIPTransparentDHPublicKeyValue).P.Length);
						SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Q:");

						SBDumper.__Global.Dumper.WriteBinary(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, (KeyValue as TElKMIPTransparentDHPublicKeyValue).Q, 0, ((KeyValue as TElKMIPTransparentDHPublicKeyValue).Q == null) ? 0 : (KeyValue as TElKMIPTransparentDHPublicKeyValue).Q.Length);
						SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "G:");

						SBDumper.__Global.Dumper.WriteBinary(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, (KeyValue as TElKMIPTransparentDHPublicKeyValue).G, 0, ((KeyValue as TElKMIPTransparentDHPublicKeyValue).G == null) ? 0 : (KeyValue as TElKMIPTransparentDHPublicKeyValue).G.Length);
						SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "J:");

						SBDumper.__Global.Dumper.WriteBinary(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, (KeyValue as TElKMIPTransparentDHPublicKeyValue).J, 0, ((KeyValue as TElKMIPTransparentDHPublicKeyValue).J == null) ? 0 : (KeyValue as TElKMIPTransparentDHPublicKeyValue).J.Length);
						SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Y:");

						SBDumper.__Global.Dumper.WriteBinary(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, (KeyValue as TElKMIPTransparentDHPublicKeyValue).Y, 0, ((KeyValue as TElKMIPTransparentDHPublicKeyValue).Y == null) ? 0 : (KeyValue as TElKMIPTransparentDHPublicKeyValue).Y.Length);
					}
					else if (KeyValue is TElKMIPTransparentECPrivateKeyValue)
					{
						SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Key Value Type: Transparent EC Private");
						// RecommendedCurve is printed as the stored integer. Relating it to the
						// other numbering needs KMIPEllipticCurve or EllipticCurveFromKMIP.
						SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Recommended Curve: " + SBStrUtils.__Global.IntToStr((KeyValue as TElKMIPTransparentECPrivateKeyValue).RecommendedCurve));
						SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "D:");

						SBDumper.__Global.Dumper.WriteBinary(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, (KeyValue as TElKMIPTransparentECPrivateKeyValue).D, 0, ((KeyValue as TElKMIPTransparentECPrivateKeyValue).D == null) ? 0 : (KeyValue as TElKMIPTransparentECPrivateKeyValue).D.Length);
					}
					else if (KeyValue is TElKMIPTransparentECPublicKeyValue)
					{
						SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Key Value Type: Transparent EC Public");
						SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Recommended Curve: " + SBStrUtils.__Global.IntToStr((KeyValue as TElKMIPTransparentECPublicKeyValue).RecommendedCurve));
						SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "QString:");

						SBDumper.__Global.Dumper.WriteBinary(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, (KeyValue as TElKMIPTransparentECPublicKeyValue).QString, 0, ((KeyValue as TElKMIPTransparentECPublicKeyValue).QString == null) ? 0 : (KeyValue as TElKMIPTransparentECPublicKeyValue).QString.Length);
					}
					else
						SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Unknown Key Value");
				}
				else
					SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Key Value: NULL");
			}
		}

		/// <summary>
		/// Writes a key block's four numeric header fields, then its key value through
		/// DumperKMIPKeyValue, then its wrapping details if present. KeyBlock is read without a
		/// null check, so it must not be null while a dumper is active.
		/// </summary>
		public static void DumperKMIPKeyBlock(SBDumper.TSBDumperDetailLevel Level, string SourcePackage, string SourceModule, string SourceClass, string SourceMethod, TElKMIPKeyBlock KeyBlock)
		{
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.DetailNoDump)
			{
				// Format, compression and algorithm are printed as raw integers, not through the
				// conversion functions above.
				SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Key Format Type: " + SBStrUtils.__Global.IntToStr(KeyBlock.KeyFormatType));
				SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Key Compression Type: " + SBStrUtils.__Global.IntToStr(KeyBlock.KeyCompressionType));
				SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Cryptographic Algorithm: " + SBStrUtils.__Global.IntToStr(KeyBlock.CryptographicAlgorithm));
				SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Cryptographic Length: " + SBStrUtils.__Global.IntToStr(KeyBlock.CryptographicLength));

				// The key value may be null; DumperKMIPKeyValue writes a single "Key Value: NULL"
				// line for that case.
				SBKMIPCommon.__Global.DumperKMIPKeyValue(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, KeyBlock.KeyValue);

				// Wrapping data is optional; without it, the block's output ends after the key
				// value.
				if (KeyBlock.KeyWrappingData != null)
				{
					SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Wrapping Method: " + SBStrUtils.__Global.IntToStr(KeyBlock.KeyWrappingData.WrappingMethod));

					// Each key-information entry is optional, and only its UniqueIdentifier is
					// printed.
					if (KeyBlock.KeyWrappingData.EncryptionKeyInformation != null)
						SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "UniqueIdentifier of Encryption Key Information: " + KeyBlock.KeyWrappingData.EncryptionKeyInformation.UniqueIdentifier);

					if (KeyBlock.KeyWrappingData.MACSignatureKeyInformation != null)
						SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "UniqueIdentifier of MAC Signature Key Information: " + KeyBlock.KeyWrappingData.MACSignatureKeyInformation.UniqueIdentifier);

					// The MAC signature and IV/counter/nonce labels are always written, with
					// zero-length data when the arrays are null.
					SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "MAC Signature:");
					SBDumper.__Global.Dumper.WriteBinary(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, KeyBlock.KeyWrappingData.MACSignature, 0, (KeyBlock.KeyWrappingData.MACSignature == null) ? 0 : KeyBlock.KeyWrappingData.MACSignature.Length);

					SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "IV/Counter/Nonce:");
					SBDumper.__Global.Dumper.WriteBinary(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, KeyBlock.KeyWrappingData.IVCounterNonce, 0, (KeyBlock.KeyWrappingData.IVCounterNonce == null) ? 0 : KeyBlock.KeyWrappingData.IVCounterNonce.Length);

					SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "EncodingOption: " + SBStrUtils.__Global.IntToStr(KeyBlock.KeyWrappingData.EncodingOption));
				}
			}
		}

		/// <summary>
		/// Writes each credential in the list with a type line and its fields, or a single "empty"
		/// line when the list is null or has no entries.
		/// </summary>
		public static void DumperKMIPCredentials(SBDumper.TSBDumperDetailLevel Level, string SourcePackage, string SourceModule, string SourceClass, string SourceMethod, TElKMIPCredentialList Credentials)
		{
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.DetailNoDump)
			{
				if (Credentials != null && Credentials.Count > 0)
				{
					SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Credentials: ");

					// Each entry is matched by runtime type, and entries of other types still
					// print a type line, so every entry leaves at least one line in the dump.
					for (int i = 0; i < Credentials.Count; i++)
					{
						if (Credentials[i] is TElKMIPPasswordCredential)
						{
							SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Credential Type: Password");
							SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Username: " + (Credentials[i] as TElKMIPPasswordCredential).Username);
							// Only the password's length reaches the dump, as that many asterisks:
							// a 6-character password prints as six stars, and a null password
							// prints nothing after the label.
							SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Password: " + new string('*', ((Credentials[i] as TElKMIPPasswordCredential).Password == null) ? 0 : (Credentials[i] as TElKMIPPasswordCredential).Password.Length));
						}
						else if (Credentials[i] is TElKMIPDeviceCredential)
						{
							SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Credential Type: Device");
							SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Device Serial Number: " + (Credentials[i] as TElKMIPDeviceCredential).DeviceSerialNumber);
							// Device credentials mask the password the same way, while the serial
							// number and identifiers are written as plain text.
							SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Password: " + new string('*', ((Credentials[i] as TElKMIPDeviceCredential).Password == null) ? 0 : (Credentials[i] as TElKMIPDeviceCredential).Password.Length));
							SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Device Identifier: " + (Credentials[i] as TElKMIPDeviceCredential).DeviceIdentifier);
							SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Network Identifier: " + (Credentials[i] as TElKMIPDeviceCredential).NetworkIdentifier);
							SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Machine Identifier: " + (Credentials[i] as TElKMIPDeviceCredential).MachineIdentifier);
							SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Media Identifier: " + (Credentials[i] as TElKMIPDeviceCredential).MediaIdentifier);
						}
						else if (Credentials[i] is TElKMIPAttestationCredential)
						{
							SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Credential Type: Attestation");
							SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Nonce ID:");
							// Attestation entries write the nonce's ID and Value, the attestation
							// type as an integer, and the measurement and assertion as byte dumps,
							// each null array as length 0.
							SBDumper.__Global.Dumper.WriteBinary(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, (Credentials[i] as TElKMIPAttestationCredential).Nonce.ID, 0, ((Credentials[i] as TElKMIPAttestationCredential).Nonce.ID == null) ? 0 : (Credentials[i] as TElKMIPAttestationCredential).Nonce.ID.Length);
							SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Nonce Value:");
							SBDumper.__Global.Dumper.WriteBinary(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, (Credentials[i] as TElKMIPAttestationCredential).Nonce.Value, 0, ((Credentials[i] as TElKMIPAttestationCredential).Nonce.Value == null) ? 0 : (Credentials[i] as TElKMIPAttestationCredential).Nonce.Value.Length);
							SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Attestation Type: " + SBStrUtils.__Global.IntToStr((Credentials[i] as TElKMIPAttestationCredential).AttestationType));
							SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Attestation Measurement:");
							SBDumper.__Global.Dumper.WriteBinary(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, (Credentials[i] as TElKMIPAttestationCredential).AttestationMeasurement, 0, ((Credentials[i] as TElKMIPAttestationCredential).AttestationMeasurement == null) ? 0 : (Credentials[i] as TElKMIPAttestationCredential).AttestationMeasurement.Length);
							SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Attestation Assertion:");
							SBDumper.__Global.Dumper.WriteBinary(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, (Credentials[i] as TElKMIPAttestationCredential).AttestationAssertion, 0, ((Credentials[i] as TElKMIPAttestationCredential).AttestationAssertion == null) ? 0 : (Credentials[i] as TElKMIPAttestationCredential).AttestationAssertion.Length);
						}
						else
						{
							SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Credential Type: Unknown");
						}
					}
				}
				else
					SBDumper.__Global.Dumper.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Credentials: empty");
			}
		}
	}
}
