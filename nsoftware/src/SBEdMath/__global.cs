/*
 * Implements Montgomery-style scalar multiplication for 25519 and 448, plus the Edwards-curve
 * point and scalar arithmetic it relies on, as part of the shared __Global class. The two
 * CryptoScalarMult methods check lengths. When the input is the small base value, they run a
 * fixed-base Edwards multiplication and map the result back to a u-coordinate; otherwise they
 * defer to the generic routines. The 448 group helpers work in place on extensible and twisted
 * coordinate structs, while the SC448 helpers do word-level Barrett-style reduction. The public
 * SC448 wrappers lazily fill the shared G_Curve448_PrimeOrder before delegating to overloads that
 * take an explicit prime.
 */
using SBUtils;
using SBBaseClasses;

namespace SBEdMath
{
	public partial class __Global
	{
		/// <summary>
		/// Modulus description shared by the public SC448 wrappers; each treats a null or empty
		/// PrimeLow as not yet set and calls InitializeCurve448Order before use.
		/// </summary>
		internal static TSBBarrettPrime G_Curve448_PrimeOrder;
		internal static TElFixedBaseTable448 G_FixedBaseTable448;

		public static void CryptoScalarMult25519(byte[] /* IN */ N, byte[] /* IN */ P, byte[] /* OUT */ Q)
		{
			var working = default(TSBGroupElement25519_P3);
			var u = default(TSBFieldElement25519);
			var a = default(TSBFieldElement25519);
			byte[] scalar = null;
			int i;
			byte bit;
			bool allOtherZeroBits;
			// N is the scalar, P the input u-coordinate and Q receives the result; each must be
			// exactly 32 bytes, otherwise EElBasicCryptoError is thrown.
			if ((N == null ? 0 : N.Length) != 32 || (P == null ? 0 : P.Length) != 32 || (Q == null ? 0 : Q.Length) != 32)
				throw new EElBasicCryptoError("Incorrect parameter length");
			allOtherZeroBits = true;
			// The fixed-base shortcut is taken only when P is byte 9 followed by 31 zero bytes;
			// the OR over bytes 1..31 detects any nonzero byte.
			if (P[0] == 9)
			{
				bit = 0;
				for (i = 1; i <= 31; i++)
					bit |= P[i];
				if (bit != 0)
					allOtherZeroBits = false;
			}
			else
				allOtherZeroBits = false;
			if (allOtherZeroBits)
			{
				// Clamping works on a fresh 32-byte buffer, so the caller's N is left as it was.
				SBUtils.__Global.SetLength(ref scalar, 32);
				SBUtils.__Global.SBMove(N, 0, scalar, 0, (scalar == null ? 0 : scalar.Length));
				// Clears the low three bits, making the scalar a multiple of 8, then clears bit
				// 255 and sets bit 254; for example, a first byte of 0xFF becomes 0xF8.
				scalar[0] &= 248;
				scalar[31] &= 127;
				scalar[31] |= 64;
				GE25519_ScalarMultFixedBase(ref working, scalar);
				// With y = Y/Z from the Edwards result, u = (Z + Y)/(Z - Y) = (1 + y)/(1 - y), so
				// a single inversion yields the Montgomery coordinate.
				FE25519_Add(ref u, working.Z, working.Y);
				FE25519_Sub(ref a, working.Z, working.Y);
				FE25519_Invert(ref a, a);
				FE25519_Mul(ref u, u, a);
				FE25519_ToBytes(Q, u);
			}
			else
				CryptoScalarMultGeneric25519(N, P, Q);
		}
		
		/// <summary>
		/// Decodes a 32-byte compressed Edwards point into h with Z = 1 and T = X·Y, but gives X
		/// the opposite sign to the encoded bit, so h is the negation of the encoded point. Returns
		/// false when no x exists for the decoded y, and runs in variable time.
		/// </summary>
		public static bool GE25519_FromBytes_Negative_Vartime(ref TSBGroupElement25519_P3 h, /* IN */ byte[] s)
		{
			TSBFieldElement25519 u = default(TSBFieldElement25519), v = default(TSBFieldElement25519), vxx = default(TSBFieldElement25519), check = default(TSBFieldElement25519), x_sqrtm1 = default(TSBFieldElement25519);
			FE25519_FromBytes(ref h.Y, s);
			FE25519_One(ref h.Z);
			// u = y² − 1 and v = d·y² + 1, so x² must equal u/v.
			FE25519_Sq(ref u, h.Y);
			FE25519_Mul(ref v, u, FE25519_D);
			FE25519_Sub(ref u, u, h.Z);
			FE25519_Add(ref v, v, h.Z);
			// The candidate x = u·v³·(u·v⁷)^((p−5)/8) is built from v³ and v⁷ so that a single
			// exponentiation, Pow22523, is enough.
			FE25519_Sq(ref x_sqrtm1, v);
			FE25519_Mul(ref x_sqrtm1, x_sqrtm1, v);
			FE25519_Sq(ref h.X, x_sqrtm1);
			FE25519_Mul(ref h.X, h.X, v);
			FE25519_Mul(ref h.X, h.X, u);
			FE25519_Pow22523(ref h.X, h.X);
			FE25519_Mul(ref h.X, h.X, x_sqrtm1);
			FE25519_Mul(ref h.X, h.X, u);
			FE25519_Sq(ref vxx, h.X);
			FE25519_Mul(ref vxx, vxx, v);
			// If v·x² equals u the candidate is a root; if it equals −u, multiplying by sqrt(−1)
			// corrects it; any other value means y has no matching x.
			FE25519_Sub(ref check, vxx, u);
			if (FE25519_IsNonZero(check))
			{
				FE25519_Add(ref check, vxx, u);
				if (FE25519_IsNonZero(check))
					return false;
				FE25519_Mul(ref h.X, h.X, FE25519_SQRTM1);
			}
			// Negating when the sign already matches the top bit of byte 31 leaves X with the
			// opposite sign, which produces the negated point.
			if (FE25519_IsNegative(h.X) == s[31] >> 7)
				FE25519_Neg(ref h.X, h.X);
			FE25519_Mul(ref h.T, h.X, h.Y);
			return true;
		}
		
		// r = a * A + b * B
		// where a = a[0]+256*a[1]+...+256^31 a[31]
		// and b = b[0]+256*b[1]+...+256^31 b[31].
		// B is the Ed25519 base point (x,4/5) with x positive.
		public static void GE25519_Double_ScalarMult_Vartime(ref TSBGroupElement25519_P2 R, byte[] BufA, TSBGroupElement25519_P3 A, byte[] BufB)
		{
			// aslide and bslide hold one signed digit per bit position of a and b. Each nonzero
			// digit must be odd with magnitude at most 15, since it selects entry d >> 1 out of 8.
			sbyte[] aslide = new sbyte[256];
			sbyte[] bslide = new sbyte[256];
			var Ai = new TSBGroupElement25519_Cached[8];
			var t = default(TSBGroupElement25519_P1P1);
			var u = default(TSBGroupElement25519_P3);
			var A2 = default(TSBGroupElement25519_P3);
			int i;
			doc(ref aslide, BufA);
			doc(ref bslide, BufB);
			// Ai[k] is built as (2k+1)·A: Ai[0] = A and each next entry adds A2 = 2A, giving A,
			// 3A, 5A, … 15A in cached form for repeated additions.
			GE25519_P3_to_Cached(ref Ai[0], A);
			GE25519_P3_Double(ref t, A);
			GE25519_P1P1_to_P3(ref A2, t);
			GE25519_Add(ref t, A2, Ai[0]);
			GE25519_P1P1_to_P3(ref u, t);
			GE25519_P3_to_Cached(ref Ai[1], u);
			GE25519_Add(ref t, A2, Ai[1]);
			GE25519_P1P1_to_P3(ref u, t);
			GE25519_P3_to_Cached(ref Ai[2], u);
			GE25519_Add(ref t, A2, Ai[2]);
			GE25519_P1P1_to_P3(ref u, t);
			GE25519_P3_to_Cached(ref Ai[3], u);
			GE25519_Add(ref t, A2, Ai[3]);
			GE25519_P1P1_to_P3(ref u, t);
			GE25519_P3_to_Cached(ref Ai[4], u);
			GE25519_Add(ref t, A2, Ai[4]);
			GE25519_P1P1_to_P3(ref u, t);
			GE25519_P3_to_Cached(ref Ai[5], u);
			GE25519_Add(ref t, A2, Ai[5]);
			GE25519_P1P1_to_P3(ref u, t);
			GE25519_P3_to_Cached(ref Ai[6], u);
			GE25519_Add(ref t, A2, Ai[6]);
			GE25519_P1P1_to_P3(ref u, t);
			GE25519_P3_to_Cached(ref Ai[7], u);
			GE25519_P2_Zero(ref R);
			// Skips leading positions where both digit strings are zero, so doubling starts at the
			// highest nonzero digit; if every digit is zero, R stays the neutral point.
			for (i = 255; i >= 0 && aslide[i] == 0 && bslide[i] == 0; --i);
			for (; i >= 0; --i)
			{
				// Each step doubles R, then adds or subtracts the table entry for each nonzero
				// digit; for example, digit −5 subtracts Ai[2] = 5A.
				GE25519_P2_Double(ref t, R);
				if (aslide[i] > 0)
				{
					GE25519_P1P1_to_P3(ref u, t);
					GE25519_Add(ref t, u, Ai[aslide[i] >> 1]);
				}
				else if (aslide[i] < 0)
				{
					GE25519_P1P1_to_P3(ref u, t);
					GE25519_Sub(ref t, u, Ai[(-aslide[i]) >> 1]);
				}
				if (bslide[i] > 0)
				{
					GE25519_P1P1_to_P3(ref u, t);
					// Multiples of B come from GE25519_PRECOMP_TABLE2, indexed the same way and
					// combined with the mixed-addition formulas.
					GE25519_MAdd(ref t, u, GE25519_PRECOMP_TABLE2[bslide[i] >> 1]);
				}
				else if (bslide[i] < 0)
				{
					GE25519_P1P1_to_P3(ref u, t);
					GE25519_MSub(ref t, u, GE25519_PRECOMP_TABLE2[(-bslide[i]) >> 1]);
				}
				// Converting back to P2 puts R in the form the next doubling takes.
				GE25519_P1P1_to_P2(ref R, t);
			}
		}
		
		public static void CryptoScalarMult448(byte[] /* IN */ N, byte[] /* IN */ P, byte[] /* OUT */ Q)
		{
			TSBGroupElement448_Extensible working = default(TSBGroupElement448_Extensible);
			TSBFieldElement448 u = default(TSBFieldElement448), v = default(TSBFieldElement448), vv = default(TSBFieldElement448);
			uint[] scalar = null;
			byte[] scalarBytes = null;
			int i;
			byte bit;
			bool allOtherZeroBits;
			// Same contract as CryptoScalarMult25519, but with 56-byte scalar, input and output.
			if ((N == null ? 0 : N.Length) != 56 || (P == null ? 0 : P.Length) != 56 || (Q == null ? 0 : Q.Length) != 56)
				throw new EElBasicCryptoError("Incorrect parameter length");
			allOtherZeroBits = true;
			// The shortcut applies only when P is byte 5 followed by 55 zero bytes.
			if (P[0] == 5)
			{
				bit = 0;
				for (i = 1; i < 56; i++)
					bit |= P[i];
				if (bit != 0)
					allOtherZeroBits = false;
			}
			else
				allOtherZeroBits = false;
			if (allOtherZeroBits)
			{
				SBUtils.__Global.SetLength(ref scalarBytes, 56);
				SBUtils.__Global.SBMove(N, 0, scalarBytes, 0, (scalarBytes == null ? 0 : scalarBytes.Length));
				// Clears the low two bits and sets bit 447 on a copy of N.
				scalarBytes[0] &= 252;
				scalarBytes[55] |= 128;
				SBUtils.__Global.SetLength(ref scalar, 14);
				// Packs the clamped bytes little-endian into the 14 words that
				// GE448_ScalarMultFixedBase requires.
				SC448_BarrettDeserialize(ref scalar, scalarBytes);
				GE448_ScalarMultFixedBase(ref working, scalar, TElFixedBaseTable448.GetInstance());
				// The output is Y²/X² of the extensible result; Z cancels in this ratio, so no
				// separate normalisation is needed.
				FE448_Sq(ref u, working.Y);
				FE448_Sq(ref v, working.X);
				FE448_Invert(ref vv, v);
				FE448_Mul(ref v, u, vv);
				FE448_ToBytes(Q, v);
				return;
			}
			else
				CryptoScalarMultGeneric448(N, P, Q);
		}
		
		/// <summary>
		/// Doubles a in place. Fields double as scratch, with U and T written before the new X and
		/// Y, so the statements can't be reordered. T and U end as factors whose product equals the
		/// new X·Y/Z.
		/// </summary>
		public static void GE448_DoubleTwistedExtensible(ref TSBGroupElement448_TwistedExtensible a)
		{
			TSBFieldElement448 b = default(TSBFieldElement448), c = default(TSBFieldElement448), d = default(TSBFieldElement448);
			FE448_Sq(ref d, a.X);
			FE448_Sq(ref b, a.Y);
			FE448_Add(ref a.U, d, b);
			FE448_Add(ref a.T, a.Y, a.X);
			FE448_Sq(ref c, a.T);
			FE448_Sub(ref a.T, c, a.U);
			FE448_Sub(ref c, b, d);
			FE448_Sq(ref a.X, a.Z);
			FE448_Add(ref a.Z, a.X, a.X);
			FE448_Sub(ref b, a.Z, c);
			FE448_Mul(ref a.Z, c, b);
			FE448_Mul(ref a.X, b, a.T);
			FE448_Mul(ref a.Y, c, a.U);
		}
		
		/// <summary>
		/// Same doubling as the twisted version, except the sum and the difference of X² and Y²
		/// swap roles between c and U.
		/// </summary>
		public static void GE448_DoubleExtensible(ref TSBGroupElement448_Extensible a)
		{
			TSBFieldElement448 b = default(TSBFieldElement448), c = default(TSBFieldElement448), d = default(TSBFieldElement448);
			FE448_Sq(ref d, a.X);
			FE448_Sq(ref b, a.Y);
			FE448_Add(ref c, d, b);
			FE448_Add(ref a.T, a.Y, a.X);
			FE448_Sq(ref a.U, a.T);
			FE448_Sub(ref a.T, a.U, c);
			FE448_Sub(ref a.U, b, d);
			FE448_Sq(ref a.X, a.Z);
			FE448_Add(ref a.Z, a.X, a.X);
			FE448_Sub(ref b, a.Z, c);
			FE448_Mul(ref a.Z, c, b);
			FE448_Mul(ref a.X, b, a.T);
			FE448_Mul(ref a.Y, c, a.U);
		}
		
		/// <summary>
		/// Converts to projective Niels form: A = Y − X, B = X + Y, C is the negated U·T product
		/// scaled by a fixed constant, and Z is doubled. b.Z briefly holds the scaled product
		/// before its final value, so order matters.
		/// </summary>
		public static void GE448_TwistedExtensibleToTwistedPNiels(ref TSBGroupElement448_TwistedProjectiveNiels b, TSBGroupElement448_TwistedExtensible a)
		{
			FE448_Sub(ref b.N.A, a.Y, a.X);
			FE448_Add(ref b.N.B, a.X, a.Y);
			FE448_Mul(ref b.N.C, a.U, a.T);
			FE448_MulW(ref b.Z, b.N.C, 39082 * 2);
			FE448_Neg(ref b.N.C, b.Z);
			FE448_Add(ref b.Z, a.Z, a.Z);
		}
		
		public static void GE448_AddTwistedPNielsToTwistedExtensible(ref TSBGroupElement448_TwistedExtensible e, TSBGroupElement448_TwistedProjectiveNiels a)
		{
			// Folds the Niels point's Z into e.Z first, then reuses the Z-less Niels addition on
			// a.N.
			TSBFieldElement448 za = default(TSBFieldElement448);
			FE448_Mul(ref za, e.Z, a.Z);
			FE448_Copy(ref e.Z, za);
			GE448_AddTwistedNielsToTwistedExtensible(ref e, a.N);
		}
		
		/// <summary>
		/// Decodes an Edwards encoding of at least 57 bytes, returning false when FE448_FromBytes
		/// rejects the y bytes. On success Z = 1, T = X and U = Y, so T·U = X·Y.
		/// </summary>
		public static bool GE448_Extensible_FromBytes(ref TSBGroupElement448_Extensible h, /* IN */ byte[] s)
		{
			bool Result = false;
			if ((s == null ? 0 : s.Length) < 57)
				throw new EElBasicCryptoError("Incorrect parameter length");
			if (!FE448_FromBytes(ref h.Y, s))
				return Result;
			// Computes x² as (y² − 1)/−(k·y² + 1) for the fixed constant k, then takes x as x²
			// times its inverse square root.
			FE448_Sq(ref h.T, h.Y);
			FE448_MulW(ref h.U, h.T, 39081);
			FE448_AddW(ref h.U, 1);
			FE448_Neg(ref h.U, h.U);
			FE448_SubW(ref h.T, 1);
			FE448_Invert(ref h.U, h.U);
			FE448_Mul(ref h.Z, h.T, h.U);
			FE448_Isr(ref h.T, h.Z);
			FE448_Mul(ref h.X, h.Z, h.T);
			// Forces the sign of x to match bit 7 of byte 56.
			if (FE448_IsNegative(h.X) != s[56] >> 7)
				FE448_Neg(ref h.X, h.X);
			FE448_One(ref h.Z);
			FE448_Copy(ref h.T, h.X);
			FE448_Copy(ref h.U, h.Y);
			Result = true;
			return Result;
		}
		
		/// <summary>
		/// Adds b into a in place, reading only X, Y and Z of b. a.X and a.Y are read after a.T,
		/// a.U and a.Z have been replaced, so the statement order is required.
		/// </summary>
		public static void GE448_AddExtensible(ref TSBGroupElement448_Extensible a, TSBGroupElement448_Extensible b)
		{
			TSBFieldElement448 aa = default(TSBFieldElement448), bb = default(TSBFieldElement448), cc = default(TSBFieldElement448), d = default(TSBFieldElement448), e = default(TSBFieldElement448), f = default(TSBFieldElement448), g = default(TSBFieldElement448), h = default(TSBFieldElement448);
			FE448_Mul(ref aa, a.X, b.X);
			FE448_Mul(ref bb, a.Y, b.Y);
			FE448_Mul(ref cc, a.Z, b.Z);
			FE448_Mul(ref d, aa, bb);
			FE448_MulW(ref e, d, 39081);
			FE448_Sq(ref f, cc);
			FE448_Add(ref g, f, e);
			FE448_Sub(ref h, f, e);
			FE448_Mul(ref a.T, cc, g);
			FE448_Mul(ref a.U, cc, h);
			FE448_Mul(ref a.Z, g, h);
			FE448_Sub(ref f, bb, aa);
			// g is taken before a.Y is overwritten on the next line.
			FE448_Add(ref g, a.X, a.Y);
			FE448_Mul(ref a.Y, a.U, f);
			FE448_Add(ref f, b.X, b.Y);
			FE448_Mul(ref cc, g, f);
			FE448_Sub(ref h, cc, aa);
			FE448_Sub(ref cc, h, bb);
			FE448_Mul(ref a.X, a.T, cc);
		}
		
		// Checks x_1*z_2 = x_2*z_1 and y_1*z_2 = y_2*z_1
		public static bool GE448_EqualTwistedExtensible(TSBGroupElement448_TwistedExtensible a, TSBGroupElement448_TwistedExtensible b)
		{
			// Compares projectively by cross-multiplying, so no inversion is needed. Both IsZero
			// results are combined with &, so both coordinates are always checked with no early
			// exit.
			TSBFieldElement448 tmp1 = default(TSBFieldElement448), tmp2 = default(TSBFieldElement448), tmp3 = default(TSBFieldElement448);
			uint result, result2;
			FE448_Mul(ref tmp3, b.Z, a.X);
			FE448_Mul(ref tmp2, a.Z, b.X);
			FE448_Sub(ref tmp1, tmp3, tmp2);
			result2 = FE448_IsZero(tmp1);
			FE448_Mul(ref tmp3, b.Z, a.Y);
			FE448_Mul(ref tmp2, a.Z, b.Y);
			FE448_Sub(ref tmp1, tmp3, tmp2);
			result = FE448_IsZero(tmp1);
			return (result & result2) != 0;
		}
		
		/// <summary>
		/// Maps an extensible point to twisted-extensible form with Z = 1; one inverse square root
		/// (Isr) supplies the factor applied to a.X and a.Y.
		/// </summary>
		public static void GE448_TwistEven(ref TSBGroupElement448_TwistedExtensible b, TSBGroupElement448_Extensible a)
		{
			FE448_Sq(ref b.Y, a.Z);
			FE448_Sq(ref b.Z, a.X);
			FE448_Sub(ref b.U, b.Y, b.Z);
			FE448_Sub(ref b.Z, a.Z, a.X);
			FE448_Mul(ref b.Y, b.Z, a.Y);
			FE448_Sub(ref b.Z, a.Z, a.Y);
			FE448_Mul(ref b.X, b.Z, b.Y);
			FE448_Mul(ref b.T, b.X, b.U);
			FE448_Mul(ref b.Y, b.X, b.T);
			FE448_Isr(ref b.T, b.Y);
			FE448_Mul(ref b.U, b.X, b.T);
			FE448_Sq(ref b.X, b.T);
			FE448_Mul(ref b.T, b.Y, b.X);
			FE448_Mul(ref b.X, a.X, b.U);
			FE448_Mul(ref b.Y, a.Y, b.U);
			// When a.Z − a.Y is zero, a mask derived from IsZero is added to b.Y as a word,
			// handling that case without a branch.
			uint v = FE448_IsZero(b.Z);
			uint mask = (uint)(-(int)v);
			FE448_AddW(ref b.Y, mask);
			FE448_One(ref b.Z);
			FE448_Copy(ref b.T, b.X);
			FE448_Copy(ref b.U, b.Y);
		}

		/// <summary>
		/// Computes outRes = a + (c[idx_c..] &amp; mask) over nwords_a words and returns the final
		/// carry; nwords_c must not exceed nwords_a. An all-ones mask adds c and a zero mask adds
		/// nothing, so this is a branch-free conditional add. outRes may be a itself, since each
		/// word is read before it is written. Example: a = {0xFFFFFFFF}, c = {1} with an all-ones
		/// mask gives {0} and returns 1.
		/// </summary>
		public static uint SC448_AddNrExtPacked(ref uint[] outRes, uint[] a, int nwords_a, uint[] /* IN */ c, int idx_c, int nwords_c, uint mask)
		{
			int i;
			ulong carry = 0;
			for (i = 0; i < nwords_c; i++)
            {
				carry = carry + a[i] + (c[i + idx_c] & mask);
				outRes[i] = (uint)carry;
				carry >>= 32;
			}
			for (; i < nwords_a; i++)
			{
				carry += a[i];
				outRes[i] = (uint)carry;
				carry >>= 32;
			}
			return (uint)carry;
		}

		// Note: serial must have at least nserial elements.
		public static void SC448_BarrettSerialize(ref byte[] serial, uint[] x, int nserial)
		{
			// Writes each word of x little-endian, four bytes per word, for nserial / 4 whole
			// words only; with nserial = 57, bytes 0..55 are set and byte 56 is left as it was.
			int i, j;
			for (i = 0; i < nserial / 4; i++)
			{
				for (j = 0; j < 4; j++)
				{
					serial[4 * i + j] = (byte)(x[i] >> 8 * j);
				}
			}
		}

		public static void SC448_BarrettDeserializeAndReduce(ref uint[] x, byte[] serial, int nserial)
		{
			if ((G_Curve448_PrimeOrder.PrimeLow == null ? 0 : G_Curve448_PrimeOrder.PrimeLow.Length) == 0)
			{
				InitializeCurve448Order();
			}
			SC448_BarrettDeserializeAndReduce(ref x, serial, nserial, G_Curve448_PrimeOrder);
		}

		// Note: x must have at least prime.WordsCount words
		internal static void SC448_BarrettDeserializeAndReduce(ref uint[] x, byte[] serial, int nserial, TSBBarrettPrime prime)
		{
			// Packs serial little-endian into ceil(nserial/4) words, at least prime.WordsCount,
			// zero-padding the last partial word; for example, nserial = 114 gives 29 words, the
			// last holding 2 bytes. Only the low WordsCount words of the reduced value reach x.
			uint[] extx = null;
			uint aux;
			int i, j;
			int  extended_words = (nserial + 4 - 1) / 4;
			if (extended_words < prime.WordsCount)
			{
				extended_words = prime.WordsCount;
			}
			SBUtils.__Global.SetLength(ref extx, extended_words);
			for (i = 0; i < extended_words; i++)
			{
				aux = 0;
				for (j = 0; j < 4 && 4 * i + j < nserial; j++)
                {
					aux |= ((uint)serial[4 * i + j]) << (8 * j);
				}
				extx[i] = aux;
			}
			SC448_BarrettReduce(ref extx, extended_words, 0, prime);
			for (i = 0; i < prime.WordsCount; i++)
				x[i] = (uint)extx[i];
		}

		/// <summary>
		/// Reduces a in place as if the modulus were 2^k minus PrimeLow, where k = 32·(WordsCount −
		/// 1) + PrimeShift: each part above bit k is multiplied by PrimeLow and added back lower
		/// down. a_carry is the word above a[nwords_a − 1].
		/// </summary>
		internal static void SC448_BarrettReduce(ref uint[] a, int nwords_a, uint a_carry, TSBBarrettPrime prime)
		{
			int i, j;
			uint q, carry, resultCarry;
			// Works from the top word down. The first pass folds the bits of a[i−1] above
			// PrimeShift. The second pass folds a[i−1] again and, when PrimeShift > 0, also shifts
			// into q the bits of a[i] (clearing it) or a_carry at the top.
			for (i = nwords_a; i >= prime.WordsCount; i--)
			{
				for (j = 0; j <= 1; j++)
				{
					q = a[i - 1] >> (int)prime.PrimeShift;
					a[i - 1] &= (((uint)1) << (int)prime.PrimeShift) - 1;
					if (prime.PrimeShift > 0 && j > 0)
					{
						if (i < nwords_a)
						{
							q |= a[i] << (int)(32 - prime.PrimeShift);
							a[i] = 0;
						}
						else
						{
							q |= a_carry << (int)(32 - prime.PrimeShift);
						}
					}
					carry = SC448_WideMac(ref a, i - prime.WordsCount, prime.WordsCount, prime.PrimeLow, prime.LowWordsCount, q, 0);
				}
			}
			// Adding PrimeLow overflows past bit k exactly when a ≥ 2^k − PrimeLow, and
			// resultCarry captures that overflow. With resultCarry 0, the mask resultCarry − 1 is
			// all ones and PrimeLow is subtracted back, restoring a; with 1, nothing is subtracted
			// and a − modulus remains, all without a branch.
			resultCarry = SC448_AddNrExtPacked(ref a, a, prime.WordsCount, prime.PrimeLow, 0, prime.LowWordsCount, ~((uint)0));
			if (prime.PrimeShift > 0)
			{
				resultCarry = (resultCarry << (int)(32 - prime.PrimeShift)) + (a[prime.WordsCount - 1] >> (int)prime.PrimeShift);
				a[prime.WordsCount - 1] = a[prime.WordsCount - 1] & ((((uint)1) << (int)prime.PrimeShift) - 1);
			}
			SC448_SubNrExtPacked(ref a, 0, a, prime.WordsCount, prime.PrimeLow, prime.LowWordsCount, resultCarry - 1);
		}

		// Note: a[] must have at least nwords_a, and accum needs at least nwords_accum
		public static void SC448_BarrettMulOrMac(ref uint[] accum, int nwords_accum, uint[] /* IN */ a, int nwords_a,
												 uint[] /* IN */ b, int nwords_b, uint doMac)
		{
			if ((G_Curve448_PrimeOrder.PrimeLow == null ? 0 : G_Curve448_PrimeOrder.PrimeLow.Length) == 0)
			{
				InitializeCurve448Order();
			}
			SC448_BarrettMulOrMac(ref accum, nwords_accum, a, nwords_a, b, nwords_b, G_Curve448_PrimeOrder, doMac);
		}
		
		/// <summary>
		/// Multiplies a by b in Horner form from b's top word down. Each step shifts the
		/// accumulator up one word, adds a·b[i] and reduces. When doMac is nonzero, the old accum
		/// is then added and reduced again.
		/// </summary>
		internal static void SC448_BarrettMulOrMac(ref uint[] accum, int nwords_accum, uint[] /* IN */ a, int nwords_a,
												   uint[] /* IN */ b, int nwords_b, TSBBarrettPrime prime, uint doMac)
		{
			uint[] extaccum = null;
			uint carry;
			int j;
			// One word beyond max(nwords_a, WordsCount) holds each one-word shift.
			int extended_words = nwords_a > prime.WordsCount ? nwords_a : prime.WordsCount;
			extended_words += 1;
			// When accumulating, extaccum is widened to nwords_accum so that all of accum can be
			// added.
			if (extended_words < nwords_accum && doMac != 0)
			{
				extended_words = nwords_accum;
			}
			SBUtils.__Global.SetLength(ref extaccum, extended_words);
			for (j = 0; j < extended_words; j++)
				extaccum[j] = 0;
			int i;
			for (i = nwords_b - 1; i >= 0; i--)
			{
				for (j = extended_words - 2; j >= 0; j--)
                {
					extaccum[j + 1] = extaccum[j];
				}
				extaccum[0] = 0;
				carry = SC448_WideMac(ref extaccum, 0, extended_words, a, nwords_a, b[i], 0);
				SC448_BarrettReduce(ref extaccum, extended_words, carry, prime);
			}
			if (doMac != 0)
			{
				carry = SC448_AddNrPacked(ref extaccum, accum, nwords_accum);
				SC448_BarrettReduce(ref extaccum, extended_words, carry, prime);
			}
			// Copies the result back into accum and zero-fills any words of accum past
			// extended_words.
			for (j = 0; j < extended_words && j < nwords_accum; j++)
				accum[j] = extaccum[j];
			for (; j < extended_words; j++)
			{
			}
			for (; j < nwords_accum; j++)
				accum[j] = 0;
		}

		/// <summary>
		/// Multiplies working in place by a 14-word scalar using signed 5-bit windows. The scalar
		/// is first recoded with a fixed adjustment value, so each 5-bit group t selects the odd
		/// digit 2·t − 31.
		/// </summary>
		public static void GE448_ScalarMultTwisted(ref TSBGroupElement448_TwistedExtensible working, uint[] scalar)
		{
			uint[] SScalar = null;
			uint[] EXTSCALAR = null;
			var tmp1 = default(TSBGroupElement448_TwistedExtensible);
			var tdptanslate = default(TSBGroupElement448_TwistedProjectiveNiels);
			TSBGroupElement448_TwistedProjectiveNiels[] tdp = null;
			int tableIdx, negMask, tableBit, i;
			SBUtils.__Global.SetLength(ref SScalar, 14);
			SBUtils.__Global.SetLength(ref EXTSCALAR, 28);
			SBUtils.__Global.SBMove(SCALARMUL448_FIXED_WINDOW_ADJUSTMENT, 0, EXTSCALAR, 0, 28 * 4);
			SC448_ConvertToSignedWindowForm(ref SScalar, scalar, 14, EXTSCALAR, 14);
			GE448_TwistedExtensible_Copy(ref tmp1, working);
			GE448_DoubleTwistedExtensible(ref tmp1);
			// tdp[i] = (2i + 1)·P for i = 0..15: tdp[0] is P and each later entry adds 2P to
			// working. working is used up by this loop and reset from the top window afterwards.
			tdp = new TSBGroupElement448_TwistedProjectiveNiels[16];
			GE448_TwistedExtensibleToTwistedPNiels(ref tdptanslate, tmp1);
			GE448_TwistedExtensibleToTwistedPNiels(ref tdp[0], working);
			for (i = 1; i < 16; i++)
            {
				GE448_AddTwistedPNielsToTwistedExtensible(ref working, tdptanslate);
				GE448_TwistedExtensibleToTwistedPNiels(ref tdp[i], working);
			}
			// Windows sit at bits 445, 440, …, 0, 90 in all; the top one reads bits 445..447 of
			// word 13 and gets zeros above them.
			tableIdx = 445;
			tableBit = (int)(SScalar[tableIdx / 32] >> tableIdx % 32) & 31;
			// Bit 4 of t gives the sign: when it is 0, negMask is all ones, the low bits are
			// inverted and the entry is negated. For t = 19, tdp[3] = 7P is used as is; for t =
			// 12, inversion gives index 3 and −7P.
			negMask = (tableBit >> 4) - 1;
			tableBit ^= negMask;
			GE448_ConstantTimeLookupTwistedPNiels(ref tdptanslate, tdp, 16, tableBit & 0xf);
			/* Toggle sign with mask */
			GE448_CondNegateTwistedPNiels(ref tdptanslate, (uint)negMask);
			GE448_TwistedPNielsToTwistedExtensible(ref working, tdptanslate);
			tableIdx = 445 - 5;
			for (; tableIdx >= 0; tableIdx -= 5)
			{
				for (i = 0; i < 5; i++)
				{
					GE448_DoubleTwistedExtensible(ref working);
				}
				tableBit = (int)(SScalar[tableIdx / 32] >> tableIdx % 32);
				// A window starting at bit 28 or higher spills into the next word, whose bits are
				// shifted in; offset 27 also passes the test, but the shifted bits are masked off.
				// Word 13 has no next word.
				if ((tableIdx / 32) < 13 && ((tableIdx % 32) >= 27))
					tableBit ^= (int)(SScalar[(tableIdx / 32) + 1] << (32 - (tableIdx % 32)));
				tableBit &= 31;
	            // Same sign handling as the top window; every window costs five doublings, one
	            // constant-time lookup and one addition.
	            negMask = (tableBit >> 4) - 1;
	            tableBit ^= negMask;
				GE448_ConstantTimeLookupTwistedPNiels(ref tdptanslate, tdp, 16, tableBit & 0xf);
	            /* Toggle sign with mask */
	            GE448_CondNegateTwistedPNiels(ref tdptanslate, (uint)negMask);
	            GE448_AddTwistedPNielsToTwistedExtensible(ref working, tdptanslate);
	        }
		}
		
		/// <summary>
		/// Comb multiplication by the table's base point. LAT receives the scalar rescheduled by
		/// SC448_ScheduleScalarForCombs. If that returns zero, the method returns zero at once and
		/// leaves OutV unchanged; otherwise it returns all ones.
		/// </summary>
		public static uint GE448_ScalarMultTwistedFixedBase(ref TSBGroupElement448_TwistedExtensible OutV, /* IN */ uint[] scalar,
														    int nbits, TElFixedBaseTable448 table)
		{
			int i, j, k, fn, ft, fs;
			uint[] LAT = null;
			TSBGroupElement448_TwistedNiels Lu = default(TSBGroupElement448_TwistedNiels);
			uint parity, invparity, MASK;
			table.RequireTwistedFixedBase();
			fn = table.FN;
			ft = table.FT;
			fs = table.FS;
			int LATSIZE = (nbits + 32 - 1) / 32;
			if (LATSIZE < 14)
			{
				LATSIZE = 14;
			}
			SBUtils.__Global.SetLength(ref LAT, LATSIZE);
			parity = SC448_ScheduleScalarForCombs(ref LAT, scalar, nbits, table);
			if (parity == 0)
				return parity;
			// The outer loop runs fs times, doubling once per pass after the first, and each pass
			// adds fn table points. Bit k of point j's index is scheduled bit fs−1−i + k·fs +
			// j·fs·ft; bits past LAT count as zero.
			for (i = 0; i < fs; i++)
			{
				if (i > 0)
				{
					GE448_DoubleTwistedExtensible(ref OutV);
				}
				for (j = 0; j < fn; j++)
				{
					parity = 0;
					for (k = 0; k < ft; k++)
					{
						MASK = (uint)(fs - 1 - i + k * fs + j * fs * ft);
						if (MASK < LATSIZE * 32)
							parity |= ((LAT[MASK / 32] >> (int)(MASK % 32)) & 1) << k;
					}
					// As in the windowed method, the top of the ft bits is the sign: when it is 0,
					// invparity is all ones, the other bits are inverted and the point is negated.
					// The lookup searches only block j of 2^(ft−1) entries.
					invparity = (parity >> (ft - 1)) - 1;
					parity ^= invparity;
					parity &= (uint)((1 << (ft - 1)) - 1);
					GE448_ConstantTimeLookupTwistedNiels(ref Lu, table.FTwistedNielsTable, (j * (1 << ft - 1)), (1 << ft - 1), (int)parity);
					GE448_CondNegateTwistedNiels(ref Lu, invparity);
					// The first point sets OutV instead of being added, so OutV's incoming value
					// does not matter.
					if (i > 0 || j > 0)
					{
						GE448_AddTwistedNielsToTwistedExtensible(ref OutV, Lu);
					}
					else
					{
						GE448_TwistedNielsToTwistedExtensible(ref OutV, Lu);
					}
				}
			}
			return ~((uint)0);
		}
		
		// `serial` must have at least 56 bytes
		public static uint SC448_BarrettDeserialize(ref uint[] x, byte[] /* IN */ serial)
		{
			if ((G_Curve448_PrimeOrder.PrimeLow == null ? 0 : G_Curve448_PrimeOrder.PrimeLow.Length) == 0)
			{
				InitializeCurve448Order();
			}
			return SC448_BarrettDeserialize(ref x, serial, G_Curve448_PrimeOrder);
		}

		// `serial` must have at least 56 bytes
		// `x` must have at least prime.WordsCount words
		internal static uint SC448_BarrettDeserialize(ref uint[] x, byte[] /* IN */ serial, TSBBarrettPrime prime)
		{
			// Loads x little-endian without reducing it and reports whether it is below the
			// modulus: returns all ones when x + PrimeLow does not overflow bit k, and zero
			// otherwise.
			ulong carry;
			long carry2;
			uint result;
			int i, j;
			// Reads WordsCount·4 bytes, less (32 − PrimeShift)/8 when PrimeShift > 0.
			int constrainedBits = prime.WordsCount * 4;
			if (prime.PrimeShift > 0)
			{
				constrainedBits -= (int)((32 - prime.PrimeShift) / 8);
			}
			// carry tracks x + PrimeLow word by word; only its final overflow is used.
			carry = 0;
			for (i = 0; i < constrainedBits >> 2; i++)
			{
				carry >>= 32;
				result = 0;
				for (j = 0; j < 4 && (4 * i + j < constrainedBits); j++)
				{
					result |= ((uint)serial[4 * i + j]) << (8 * j);
				}
				x[i] = result;
				carry += result;
				if (i < prime.LowWordsCount)
				{
					carry += prime.PrimeLow[i];
				}
			}
			if (prime.PrimeShift > 0)
			{
				carry >>= (int)prime.PrimeShift;
			}
			else
			{
				carry >>= 32;
			}
			// Negating the overflow and shifting right arithmetically by 64 turns any nonzero
			// overflow into −1 and zero into 0. The shift is split in two because C# masks a long
			// shift count to six bits, so >> 64 would not shift. The ~ then inverts: overflow 1
			// gives 0, overflow 0 gives all ones.
			carry2 = (long)carry;
			carry2 = -carry2;
			carry2 >>= 32;
			carry2 >>= 32;
			result = (uint)~carry2;
			return result;
		}

		public static void GE448_ScalarMultFixedBase(ref TSBGroupElement448_Extensible working, uint[] scalar, TElFixedBaseTable448 FixedBase)
		{
			// Multiplies by the fixed base after resetting working to the identity, adding
			// FDoubleExtensibleTable[head] for each set bit, lowest bit first; throws unless
			// scalar has exactly 14 words.
			if ((scalar == null ? 0 : scalar.Length) != 14)
				throw new EElBasicCryptoError("Incorrect parameter length");
			FixedBase.RequireDoubleExtensibleTable();
			GE448_Extensible_Identity(ref working);
			TSBGroupElement448_Extensible sum = default(TSBGroupElement448_Extensible);
			uint b;
			int j;
			int head = 0;
			if (scalar != null)
				for (int i = 0; i < scalar.Length; i++) {
					b = scalar[i];
					for (j = 0; j < 32; j++) {
						// head is the bit position, 0..447. Entry head is always added into a
						// copy, which is swapped in only when that bit is set, so the work done
						// does not depend on the scalar.
						GE448_Extensible_Copy(ref sum, working);
						GE448_AddExtensible(ref sum, FixedBase.FDoubleExtensibleTable[head]);
						// CondSwap with b & 1 moves sum into working only for a set bit; whatever
						// sum holds after a swap is overwritten by the next copy.
						FE448_CondSwap(ref working.X, ref sum.X, b & 1);
						FE448_CondSwap(ref working.Y, ref sum.Y, b & 1);
						FE448_CondSwap(ref working.Z, ref sum.Z, b & 1);
						FE448_CondSwap(ref working.T, ref sum.T, b & 1);
						FE448_CondSwap(ref working.U, ref sum.U, b & 1);
						b >>= 1;
						head++;
					}
				}
			return;
		}					   
	}
}
