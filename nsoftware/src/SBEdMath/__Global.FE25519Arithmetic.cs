/*
 * Implements arithmetic modulo 2^255 − 19 on field elements held as ten signed limbs that
 * alternate 26 and 25 bits (even limbs 26, odd limbs 25), so limb i starts at bit 0, 26, 51, 77,
 * 102, and so on up to 230. Add, Sub and Neg work limb by limb without carrying. Mul, Sq, Sq2 and
 * Mul121666 build 64-bit column sums, fold anything at or above bit 255 back in times 19, and run
 * a rounding carry pass that brings the limbs back near their nominal widths. CondSwap and CondMov
 * choose by masks rather than branches, and IsNegative and IsNonZero inspect the 32 bytes that
 * FE25519_ToBytes writes.
 */
using System.Xml.Serialization;
using System.Security.Cryptography;

namespace SBEdMath {
	public partial class __Global
	{
		/// <summary>
		/// Sets h to the field element 1: the low limb holds the value and all other limbs are
		/// zero.
		/// </summary>
		internal static void FE25519_One(ref TSBFieldElement25519 h)
		{
			h.V0 = 1;
			h.V1 = 0;
			h.V2 = 0;
			h.V3 = 0;
			h.V4 = 0;
			h.V5 = 0;
			h.V6 = 0;
			h.V7 = 0;
			h.V8 = 0;
			h.V9 = 0;
		}

		internal static void FE25519_Zero(ref TSBFieldElement25519 h)
		{
			h.V0 = 0;
			h.V1 = 0;
			h.V2 = 0;
			h.V3 = 0;
			h.V4 = 0;
			h.V5 = 0;
			h.V6 = 0;
			h.V7 = 0;
			h.V8 = 0;
			h.V9 = 0;
		}

		/// <summary>
		/// Copies all ten limbs. TSBFieldElement25519 is a struct and h1 is passed by value, so h
		/// and the caller's source may be the same variable.
		/// </summary>
		internal static void FE25519_Copy(ref TSBFieldElement25519 h, TSBFieldElement25519 h1)
		{
			h.V0 = h1.V0;
			h.V1 = h1.V1;
			h.V2 = h1.V2;
			h.V3 = h1.V3;
			h.V4 = h1.V4;
			h.V5 = h1.V5;
			h.V6 = h1.V6;
			h.V7 = h1.V7;
			h.V8 = h1.V8;
			h.V9 = h1.V9;
		}

		/// <summary>
		/// Returns 1 or 0, the lowest bit of the first byte FE25519_ToBytes writes for f. It looks
		/// at the encoding, not at limb V0, because V0 alone can be negative or carry-shifted.
		/// </summary>
		internal static int FE25519_IsNegative(TSBFieldElement25519 f)
		{
			byte[] s = null;
			// Scratch buffer for the 32-byte encoding; it is released before the method returns.
			SBUtils.__Global.SetLength(ref s, 32);
			FE25519_ToBytes(s, f);
			int result = (int)(s[0] & 1);
			SBUtils.__Global.ReleaseArray(ref s);
			return result;
		}

		/// <summary>
		/// Tests the encoded bytes instead of the limbs, because different limb vectors can stand
		/// for the same value; for example V0 = −1, V1 = 1 equals 2^26 − 1. The result becomes true
		/// at the first nonzero byte.
		/// </summary>
		internal static bool FE25519_IsNonZero(TSBFieldElement25519 f)
		{
			byte[] s = null;
			int i;
			bool result = false;
			SBUtils.__Global.SetLength(ref s, 32);
			FE25519_ToBytes(s, f);
			// If s is null, the loop is skipped and the method reports the element as zero.
			if (s != null)
			{
				int tmp_0;
				tmp_0 = s.Length;
				for (i = 0; i < tmp_0; i++)
				{
					if (s[i] != 0)
					{
						result = true;
						break;
					}
				}
			}
			SBUtils.__Global.ReleaseArray(ref s);
			return result;
		}

		/// <summary>
		/// Swaps f and g when b is 1 and leaves both unchanged when b is 0, running the same XOR
		/// and AND steps either way with no branch on b. b must be 0 or 1; any other value would
		/// swap only the bits set in −b.
		/// </summary>
		internal static void FE25519_CondSwap(ref TSBFieldElement25519 f, ref TSBFieldElement25519 g, int b)
		{
			int x;
			// Turns the 0/1 flag into a mask of all ones (−1) or zero.
			b = -b;
			// Example: with b = 1 the mask is −1, so x = f.V0 ^ g.V0, and XORing x into both makes
			// each take the other's old value. With b = 0, x is 0 and nothing changes.
			x = (int)((f.V0 ^ g.V0) & b);
			f.V0 = (int)(f.V0 ^ x);
			g.V0 = (int)(g.V0 ^ x);
			x = (int)((f.V1 ^ g.V1) & b);
			f.V1 = (int)(f.V1 ^ x);
			g.V1 = (int)(g.V1 ^ x);
			x = (int)((f.V2 ^ g.V2) & b);
			f.V2 = (int)(f.V2 ^ x);
			g.V2 = (int)(g.V2 ^ x);
			x = (int)((f.V3 ^ g.V3) & b);
			f.V3 = (int)(f.V3 ^ x);
			g.V3 = (int)(g.V3 ^ x);
			x = (int)((f.V4 ^ g.V4) & b);
			f.V4 = (int)(f.V4 ^ x);
			g.V4 = (int)(g.V4 ^ x);
			x = (int)((f.V5 ^ g.V5) & b);
			f.V5 = (int)(f.V5 ^ x);
			g.V5 = (int)(g.V5 ^ x);
			x = (int)((f.V6 ^ g.V6) & b);
			f.V6 = (int)(f.V6 ^ x);
			g.V6 = (int)(g.V6 ^ x);
			x = (int)((f.V7 ^ g.V7) & b);
			f.V7 = (int)(f.V7 ^ x);
			g.V7 = (int)(g.V7 ^ x);
			x = (int)((f.V8 ^ g.V8) & b);
			f.V8 = (int)(f.V8 ^ x);
			g.V8 = (int)(g.V8 ^ x);
			x = (int)((f.V9 ^ g.V9) & b);
			f.V9 = (int)(f.V9 ^ x);
			g.V9 = (int)(g.V9 ^ x);
		}

		/// <summary>
		/// Subtracts limb by limb without carrying, so result limbs may be negative or wider than
		/// 26/25 bits; only the carry passes in Mul, Sq, Sq2 and Mul121666 bring limbs back to
		/// size. The limbs are int, so chained unreduced adds or subtracts wrap once a limb leaves
		/// the 32-bit range.
		/// </summary>
		internal static void FE25519_Sub(ref TSBFieldElement25519 h, TSBFieldElement25519 f, TSBFieldElement25519 g)
		{
			h.V0 = (int)(f.V0 - g.V0);
			h.V1 = (int)(f.V1 - g.V1);
			h.V2 = (int)(f.V2 - g.V2);
			h.V3 = (int)(f.V3 - g.V3);
			h.V4 = (int)(f.V4 - g.V4);
			h.V5 = (int)(f.V5 - g.V5);
			h.V6 = (int)(f.V6 - g.V6);
			h.V7 = (int)(f.V7 - g.V7);
			h.V8 = (int)(f.V8 - g.V8);
			h.V9 = (int)(f.V9 - g.V9);
		}

		/// <summary>
		/// Adds limb by limb with no carry. Each result limb can be up to one bit wider than the
		/// wider input limb.
		/// </summary>
		internal static void FE25519_Add(ref TSBFieldElement25519 h, TSBFieldElement25519 f, TSBFieldElement25519 g)
		{
			h.V0 = (int)(f.V0 + g.V0);
			h.V1 = (int)(f.V1 + g.V1);
			h.V2 = (int)(f.V2 + g.V2);
			h.V3 = (int)(f.V3 + g.V3);
			h.V4 = (int)(f.V4 + g.V4);
			h.V5 = (int)(f.V5 + g.V5);
			h.V6 = (int)(f.V6 + g.V6);
			h.V7 = (int)(f.V7 + g.V7);
			h.V8 = (int)(f.V8 + g.V8);
			h.V9 = (int)(f.V9 + g.V9);
		}

		/// <summary>
		/// Replaces f with g when b is 1 and keeps f when b is 0. It XORs the limbs into x, masks x
		/// with −b, then XORs x back into f, giving f ^ (f ^ g) = g in the move case and f ^ 0 = f
		/// otherwise. g is a by-value copy and is not changed.
		/// </summary>
		internal static void FE25519_CondMov(ref TSBFieldElement25519 f, TSBFieldElement25519 g, int b)
		{
			TSBFieldElement25519 x;
			x.V0 = (int)(f.V0 ^ g.V0);
			x.V1 = (int)(f.V1 ^ g.V1);
			x.V2 = (int)(f.V2 ^ g.V2);
			x.V3 = (int)(f.V3 ^ g.V3);
			x.V4 = (int)(f.V4 ^ g.V4);
			x.V5 = (int)(f.V5 ^ g.V5);
			x.V6 = (int)(f.V6 ^ g.V6);
			x.V7 = (int)(f.V7 ^ g.V7);
			x.V8 = (int)(f.V8 ^ g.V8);
			x.V9 = (int)(f.V9 ^ g.V9);
			b = -b;
			x.V0 = (int)(x.V0 & b);
			x.V1 = (int)(x.V1 & b);
			x.V2 = (int)(x.V2 & b);
			x.V3 = (int)(x.V3 & b);
			x.V4 = (int)(x.V4 & b);
			x.V5 = (int)(x.V5 & b);
			x.V6 = (int)(x.V6 & b);
			x.V7 = (int)(x.V7 & b);
			x.V8 = (int)(x.V8 & b);
			x.V9 = (int)(x.V9 & b);
			f.V0 = (int)(f.V0 ^ x.V0);
			f.V1 = (int)(f.V1 ^ x.V1);
			f.V2 = (int)(f.V2 ^ x.V2);
			f.V3 = (int)(f.V3 ^ x.V3);
			f.V4 = (int)(f.V4 ^ x.V4);
			f.V5 = (int)(f.V5 ^ x.V5);
			f.V6 = (int)(f.V6 ^ x.V6);
			f.V7 = (int)(f.V7 ^ x.V7);
			f.V8 = (int)(f.V8 ^ x.V8);
			f.V9 = (int)(f.V9 ^ x.V9);
		}

		/// <summary>
		/// Negates each limb. The carry passes shift arithmetically, so negative limbs are valid
		/// input to them.
		/// </summary>
		internal static void FE25519_Neg(ref TSBFieldElement25519 h, TSBFieldElement25519 f)
		{
			h.V0 = (int)(-f.V0);
			h.V1 = (int)(-f.V1);
			h.V2 = (int)(-f.V2);
			h.V3 = (int)(-f.V3);
			h.V4 = (int)(-f.V4);
			h.V5 = (int)(-f.V5);
			h.V6 = (int)(-f.V6);
			h.V7 = (int)(-f.V7);
			h.V8 = (int)(-f.V8);
			h.V9 = (int)(-f.V9);
		}

		/// <summary>
		/// Computes f·g mod 2^255 − 19 by schoolbook multiplication into ten 64-bit column sums,
		/// followed by one carry pass. Column k collects every f.Vi·g.Vj with i + j ≡ k (mod 10).
		/// Products with i + j ≥ 10 lie at or past bit 255 and are folded back multiplied by 19. h
		/// is written only after every product is formed, so h may be the same variable as f or g.
		/// </summary>
		internal static void FE25519_Mul(ref TSBFieldElement25519 h, TSBFieldElement25519 f, TSBFieldElement25519 g)
		{
			TSBFieldElement25519_Ex r0;
			TSBFieldElement25519_Ex carry = new TSBFieldElement25519_Ex();
			// The factors come from the limb offsets. When i and j are both odd, their offsets add
			// to one bit above the target limb, so the product is doubled. For example, f.V1·g.V1
			// sits at bit 52 but limb 2 starts at 51, so r0.V2 gets 2·f.V1·g.V1. f.V1·g.V9 sits at
			// bit 256 = 255 + 1, so r0.V0 gets 2·19 = 38 times it.
			r0.V0 = (long)f.V0 * (long)g.V0 + (long)38 * f.V1 * g.V9 + (long)19 * f.V2 * g.V8 + (long)38 * f.V3 * g.V7 + (long)19 * f.V4 * g.V6 + (long)38 * f.V5 * g.V5 + (long)19 * f.V6 * g.V4 + (long)38 * f.V7 * g.V3 + (long)19 * f.V8 * g.V2 + (long)38 * f.V9 * g.V1;
			r0.V1 = (long)f.V0 * (long)g.V1 + (long)f.V1 * (long)g.V0 + (long)19 * f.V2 * g.V9 + (long)19 * f.V3 * g.V8 + (long)19 * f.V4 * g.V7 + (long)19 * f.V5 * g.V6 + (long)19 * f.V6 * g.V5 + (long)19 * f.V7 * g.V4 + (long)19 * f.V8 * g.V3 + (long)19 * f.V9 * g.V2;
			r0.V2 = (long)f.V0 * (long)g.V2 + (long)2 * f.V1 * g.V1 + (long)f.V2 * (long)g.V0 + (long)38 * f.V3 * g.V9 + (long)19 * f.V4 * g.V8 + (long)38 * f.V5 * g.V7 + (long)19 * f.V6 * g.V6 + (long)38 * f.V7 * g.V5 + (long)19 * f.V8 * g.V4 + (long)38 * f.V9 * g.V3;
			r0.V3 = (long)f.V0 * (long)g.V3 + (long)f.V1 * (long)g.V2 + (long)f.V2 * (long)g.V1 + (long)f.V3 * (long)g.V0 + (long)19 * f.V4 * g.V9 + (long)19 * f.V5 * g.V8 + (long)19 * f.V6 * g.V7 + (long)19 * f.V7 * g.V6 + (long)19 * f.V8 * g.V5 + (long)19 * f.V9 * g.V4;
			r0.V4 = (long)f.V0 * (long)g.V4 + (long)2 * f.V1 * g.V3 + (long)f.V2 * (long)g.V2 + (long)2 * f.V3 * g.V1 + (long)f.V4 * (long)g.V0 + (long)38 * f.V5 * g.V9 + (long)19 * f.V6 * g.V8 + (long)38 * f.V7 * g.V7 + (long)19 * f.V8 * g.V6 + (long)38 * f.V9 * g.V5;
			r0.V5 = (long)f.V0 * (long)g.V5 + (long)f.V1 * (long)g.V4 + (long)f.V2 * (long)g.V3 + (long)f.V3 * (long)g.V2 + (long)f.V4 * (long)g.V1 + (long)f.V5 * (long)g.V0 + (long)19 * f.V6 * g.V9 + (long)19 * f.V7 * g.V8 + (long)19 * f.V8 * g.V7 + (long)19 * f.V9 * g.V6;
			r0.V6 = (long)f.V0 * (long)g.V6 + (long)2 * f.V1 * g.V5 + (long)f.V2 * (long)g.V4 + (long)2 * f.V3 * g.V3 + (long)f.V4 * (long)g.V2 + (long)2 * f.V5 * g.V1 + (long)f.V6 * (long)g.V0 + (long)38 * f.V7 * g.V9 + (long)19 * f.V8 * g.V8 + (long)38 * f.V9 * g.V7;
			r0.V7 = (long)f.V0 * (long)g.V7 + (long)f.V1 * (long)g.V6 + (long)f.V2 * (long)g.V5 + (long)f.V3 * (long)g.V4 + (long)f.V4 * (long)g.V3 + (long)f.V5 * (long)g.V2 + (long)f.V6 * (long)g.V1 + (long)f.V7 * (long)g.V0 + (long)19 * f.V8 * g.V9 + (long)19 * f.V9 * g.V8;
			r0.V8 = (long)f.V0 * (long)g.V8 + (long)2 * f.V1 * g.V7 + (long)f.V2 * (long)g.V6 + (long)2 * f.V3 * g.V5 + (long)f.V4 * (long)g.V4 + (long)2 * f.V5 * g.V3 + (long)f.V6 * (long)g.V2 + (long)2 * f.V7 * g.V1 + (long)f.V8 * (long)g.V0 + (long)38 * f.V9 * g.V9;
			r0.V9 = (long)f.V0 * (long)g.V9 + (long)f.V1 * (long)g.V8 + (long)f.V2 * (long)g.V7 + (long)f.V3 * (long)g.V6 + (long)f.V4 * (long)g.V5 + (long)f.V5 * (long)g.V4 + (long)f.V6 * (long)g.V3 + (long)f.V7 * (long)g.V2 + (long)f.V8 * (long)g.V1 + (long)f.V9 * (long)g.V0;
			// Each carry step adds half the limb's range before shifting, so it rounds rather than
			// truncates. The carry is (r + 2^25) >> 26 for even limbs and (r + 2^24) >> 25 for odd
			// ones, and the limb keeps a value in [−2^25, 2^25) or [−2^24, 2^24). Example: r0.V0 =
			// 100,000,000 gives 133,554,432 >> 26 = 1, so V1 gains 1 and V0 becomes 32,891,136.
			carry.V0 = (long)(r0.V0 + (long)(1 << 25));
			r0.V1 = (long)(r0.V1 + (carry.V0 >> 26));
			r0.V0 = (long)(r0.V0 - (carry.V0 & (~((1 << 26) - 1))));
			// Two chains run interleaved, 0→1→2→3→4 and 4→5→6→7→8→9, so large column sums are
			// shrunk early before they feed their neighbours.
			carry.V4 = (long)(r0.V4 + (long)(1 << 25));
			r0.V5 = (long)(r0.V5 + (carry.V4 >> 26));
			r0.V4 = (long)(r0.V4 - (carry.V4 & (~((1 << 26) - 1))));
			carry.V1 = (long)(r0.V1 + (long)(1 << 24));
			r0.V2 = (long)(r0.V2 + (carry.V1 >> 25));
			r0.V1 = (long)(r0.V1 - (carry.V1 & (~((1 << 25) - 1))));
			carry.V5 = (long)(r0.V5 + (long)(1 << 24));
			r0.V6 = (long)(r0.V6 + (carry.V5 >> 25));
			r0.V5 = (long)(r0.V5 - (carry.V5 & (~((1 << 25) - 1))));
			carry.V2 = (long)(r0.V2 + (long)(1 << 25));
			r0.V3 = (long)(r0.V3 + (carry.V2 >> 26));
			r0.V2 = (long)(r0.V2 - (carry.V2 & (~((1 << 26) - 1))));
			carry.V6 = (long)(r0.V6 + (long)(1 << 25));
			r0.V7 = (long)(r0.V7 + (carry.V6 >> 26));
			r0.V6 = (long)(r0.V6 - (carry.V6 & (~((1 << 26) - 1))));
			carry.V3 = (long)(r0.V3 + (long)(1 << 24));
			r0.V4 = (long)(r0.V4 + (carry.V3 >> 25));
			r0.V3 = (long)(r0.V3 - (carry.V3 & (~((1 << 25) - 1))));
			carry.V7 = (long)(r0.V7 + (long)(1 << 24));
			r0.V8 = (long)(r0.V8 + (carry.V7 >> 25));
			r0.V7 = (long)(r0.V7 - (carry.V7 & (~((1 << 25) - 1))));
			// Limb 4 is carried a second time because it has just taken in the carry from limb 3.
			carry.V4 = (long)(r0.V4 + (long)(1 << 25));
			r0.V5 = (long)(r0.V5 + (carry.V4 >> 26));
			r0.V4 = (long)(r0.V4 - (carry.V4 & (~((1 << 26) - 1))));
			carry.V8 = (long)(r0.V8 + (long)(1 << 25));
			r0.V9 = (long)(r0.V9 + (carry.V8 >> 26));
			r0.V8 = (long)(r0.V8 - (carry.V8 & (~((1 << 26) - 1))));
			// The carry out of limb 9 lands at bit 255. Since 2^255 ≡ 19 modulo 2^255 − 19, it is
			// added to limb 0 multiplied by 19.
			carry.V9 = (long)(r0.V9 + (long)(1 << 24));
			r0.V0 = (long)(r0.V0 + ((long)19 * (long)(carry.V9 >> 25)));
			r0.V9 = (long)(r0.V9 - (carry.V9 & (~((1 << 25) - 1))));
			// Limb 0 may have grown from the folded-in 19·carry, so it is carried once more into
			// limb 1. This is the last step, and limb 1 is not carried again.
			carry.V0 = (long)(r0.V0 + (long)(1 << 25));
			r0.V1 = (long)(r0.V1 + (carry.V0 >> 26));
			r0.V0 = (long)(r0.V0 - (carry.V0 & (~((1 << 26) - 1))));
			// Narrowing to int relies on the carry pass having brought every limb near its 26- or
			// 25-bit width.
			h.V0 = (int)r0.V0;
			h.V1 = (int)r0.V1;
			h.V2 = (int)r0.V2;
			h.V3 = (int)r0.V3;
			h.V4 = (int)r0.V4;
			h.V5 = (int)r0.V5;
			h.V6 = (int)r0.V6;
			h.V7 = (int)r0.V7;
			h.V8 = (int)r0.V8;
			h.V9 = (int)r0.V9;
		}

		/// <summary>
		/// Computes f² with the same column layout and carry pass as FE25519_Mul. Each cross
		/// product f.Vi·f.Vj with i ≠ j appears once with its coefficient doubled, which roughly
		/// halves the multiplications.
		/// </summary>
		internal static void FE25519_Sq(ref TSBFieldElement25519 h, TSBFieldElement25519 f)
		{
			TSBFieldElement25519_Ex r0;
			TSBFieldElement25519_Ex carry = new TSBFieldElement25519_Ex();
			// Coefficients combine three factors: 2 for a symmetric pair, 2 more when both indices
			// are odd, and 19 for wrap-around. For example, f.V1·f.V9 is a pair, both odd and
			// wraps, giving 76. f.V5·f.V5 is odd-odd and wraps but is not a pair, giving 38.
			// f.V6·f.V6 only wraps (bit 306 = 255 + 51), giving 19 in r0.V2.
			r0.V0 = (long)f.V0 * (long)f.V0 + (long)76 * f.V1 * f.V9 + (long)38 * f.V2 * f.V8 + (long)76 * f.V3 * f.V7 + (long)38 * f.V4 * f.V6 + (long)38 * f.V5 * f.V5;
			r0.V1 = (long)2 * f.V0 * f.V1 + (long)38 * f.V2 * f.V9 + (long)38 * f.V3 * f.V8 + (long)38 * f.V4 * f.V7 + (long)38 * f.V5 * f.V6;
			r0.V2 = (long)2 * f.V0 * f.V2 + (long)2 * f.V1 * f.V1 + (long)76 * f.V3 * f.V9 + (long)38 * f.V4 * f.V8 + (long)76 * f.V5 * f.V7 + (long)19 * f.V6 * f.V6;
			r0.V3 = (long)2 * f.V0 * f.V3 + (long)2 * f.V1 * f.V2 + (long)38 * f.V4 * f.V9 + (long)38 * f.V5 * f.V8 + (long)38 * f.V6 * f.V7;
			r0.V4 = (long)2 * f.V0 * f.V4 + (long)4 * f.V1 * f.V3 + (long)f.V2 * (long)f.V2 + (long)76 * f.V5 * f.V9 + (long)38 * f.V6 * f.V8 + (long)38 * f.V7 * f.V7;
			r0.V5 = (long)2 * f.V0 * f.V5 + (long)2 * f.V1 * f.V4 + (long)2 * f.V2 * f.V3 + (long)38 * f.V6 * f.V9 + (long)38 * f.V7 * f.V8;
			r0.V6 = (long)2 * f.V0 * f.V6 + (long)4 * f.V1 * f.V5 + (long)2 * f.V2 * f.V4 + (long)2 * f.V3 * f.V3 + (long)76 * f.V7 * f.V9 + (long)19 * f.V8 * f.V8;
			r0.V7 = (long)2 * f.V0 * f.V7 + (long)2 * f.V1 * f.V6 + (long)2 * f.V2 * f.V5 + (long)2 * f.V3 * f.V4 + (long)38 * f.V8 * f.V9;
			r0.V8 = (long)2 * f.V0 * f.V8 + (long)4 * f.V1 * f.V7 + (long)2 * f.V2 * f.V6 + (long)4 * f.V3 * f.V5 + (long)f.V4 * (long)f.V4 + (long)38 * f.V9 * f.V9;
			r0.V9 = (long)2 * f.V0 * f.V9 + (long)2 * f.V1 * f.V8 + (long)2 * f.V2 * f.V7 + (long)2 * f.V3 * f.V6 + (long)2 * f.V4 * f.V5;
			// Same rounding carry order as FE25519_Mul: the two interleaved chains, limb 4 twice,
			// then 9 into 0 times 19, then 0 into 1.
			carry.V0 = (long)(r0.V0 + (long)(1 << 25));
			r0.V1 = (long)(r0.V1 + (carry.V0 >> 26));
			r0.V0 = (long)(r0.V0 - (carry.V0 & (~((1 << 26) - 1))));
			carry.V4 = (long)(r0.V4 + (long)(1 << 25));
			r0.V5 = (long)(r0.V5 + (carry.V4 >> 26));
			r0.V4 = (long)(r0.V4 - (carry.V4 & (~((1 << 26) - 1))));
			carry.V1 = (long)(r0.V1 + (long)(1 << 24));
			r0.V2 = (long)(r0.V2 + (carry.V1 >> 25));
			r0.V1 = (long)(r0.V1 - (carry.V1 & (~((1 << 25) - 1))));
			carry.V5 = (long)(r0.V5 + (long)(1 << 24));
			r0.V6 = (long)(r0.V6 + (carry.V5 >> 25));
			r0.V5 = (long)(r0.V5 - (carry.V5 & (~((1 << 25) - 1))));
			carry.V2 = (long)(r0.V2 + (long)(1 << 25));
			r0.V3 = (long)(r0.V3 + (carry.V2 >> 26));
			r0.V2 = (long)(r0.V2 - (carry.V2 & (~((1 << 26) - 1))));
			carry.V6 = (long)(r0.V6 + (long)(1 << 25));
			r0.V7 = (long)(r0.V7 + (carry.V6 >> 26));
			r0.V6 = (long)(r0.V6 - (carry.V6 & (~((1 << 26) - 1))));
			carry.V3 = (long)(r0.V3 + (long)(1 << 24));
			r0.V4 = (long)(r0.V4 + (carry.V3 >> 25));
			r0.V3 = (long)(r0.V3 - (carry.V3 & (~((1 << 25) - 1))));
			carry.V7 = (long)(r0.V7 + (long)(1 << 24));
			r0.V8 = (long)(r0.V8 + (carry.V7 >> 25));
			r0.V7 = (long)(r0.V7 - (carry.V7 & (~((1 << 25) - 1))));
			carry.V4 = (long)(r0.V4 + (long)(1 << 25));
			r0.V5 = (long)(r0.V5 + (carry.V4 >> 26));
			r0.V4 = (long)(r0.V4 - (carry.V4 & (~((1 << 26) - 1))));
			carry.V8 = (long)(r0.V8 + (long)(1 << 25));
			r0.V9 = (long)(r0.V9 + (carry.V8 >> 26));
			r0.V8 = (long)(r0.V8 - (carry.V8 & (~((1 << 26) - 1))));
			carry.V9 = (long)(r0.V9 + (long)(1 << 24));
			r0.V0 = (long)(r0.V0 + ((long)19 * (long)(carry.V9 >> 25)));
			r0.V9 = (long)(r0.V9 - (carry.V9 & (~((1 << 25) - 1))));
			carry.V0 = (long)(r0.V0 + (long)(1 << 25));
			r0.V1 = (long)(r0.V1 + (carry.V0 >> 26));
			r0.V0 = (long)(r0.V0 - (carry.V0 & (~((1 << 26) - 1))));
			h.V0 = (int)r0.V0;
			h.V1 = (int)r0.V1;
			h.V2 = (int)r0.V2;
			h.V3 = (int)r0.V3;
			h.V4 = (int)r0.V4;
			h.V5 = (int)r0.V5;
			h.V6 = (int)r0.V6;
			h.V7 = (int)r0.V7;
			h.V8 = (int)r0.V8;
			h.V9 = (int)r0.V9;
		}

		/// <summary>
		/// Computes 2·f². It forms the same column sums as FE25519_Sq, doubles them, and only then
		/// runs the carry pass, so the result comes out normalized in one pass.
		/// </summary>
		internal static void FE25519_Sq2(ref TSBFieldElement25519 h, TSBFieldElement25519 f)
		{
			TSBFieldElement25519_Ex r0;
			TSBFieldElement25519_Ex carry = new TSBFieldElement25519_Ex();
			r0.V0 = (long)f.V0 * (long)f.V0 + (long)76 * f.V1 * f.V9 + (long)38 * f.V2 * f.V8 + (long)76 * f.V3 * f.V7 + (long)38 * f.V4 * f.V6 + (long)38 * f.V5 * f.V5;
			r0.V1 = (long)2 * f.V0 * f.V1 + (long)38 * f.V2 * f.V9 + (long)38 * f.V3 * f.V8 + (long)38 * f.V4 * f.V7 + (long)38 * f.V5 * f.V6;
			r0.V2 = (long)2 * f.V0 * f.V2 + (long)2 * f.V1 * f.V1 + (long)76 * f.V3 * f.V9 + (long)38 * f.V4 * f.V8 + (long)76 * f.V5 * f.V7 + (long)19 * f.V6 * f.V6;
			r0.V3 = (long)2 * f.V0 * f.V3 + (long)2 * f.V1 * f.V2 + (long)38 * f.V4 * f.V9 + (long)38 * f.V5 * f.V8 + (long)38 * f.V6 * f.V7;
			r0.V4 = (long)2 * f.V0 * f.V4 + (long)4 * f.V1 * f.V3 + (long)f.V2 * (long)f.V2 + (long)76 * f.V5 * f.V9 + (long)38 * f.V6 * f.V8 + (long)38 * f.V7 * f.V7;
			r0.V5 = (long)2 * f.V0 * f.V5 + (long)2 * f.V1 * f.V4 + (long)2 * f.V2 * f.V3 + (long)38 * f.V6 * f.V9 + (long)38 * f.V7 * f.V8;
			r0.V6 = (long)2 * f.V0 * f.V6 + (long)4 * f.V1 * f.V5 + (long)2 * f.V2 * f.V4 + (long)2 * f.V3 * f.V3 + (long)76 * f.V7 * f.V9 + (long)19 * f.V8 * f.V8;
			r0.V7 = (long)2 * f.V0 * f.V7 + (long)2 * f.V1 * f.V6 + (long)2 * f.V2 * f.V5 + (long)2 * f.V3 * f.V4 + (long)38 * f.V8 * f.V9;
			r0.V8 = (long)2 * f.V0 * f.V8 + (long)4 * f.V1 * f.V7 + (long)2 * f.V2 * f.V6 + (long)4 * f.V3 * f.V5 + (long)f.V4 * (long)f.V4 + (long)38 * f.V9 * f.V9;
			r0.V9 = (long)2 * f.V0 * f.V9 + (long)2 * f.V1 * f.V8 + (long)2 * f.V2 * f.V7 + (long)2 * f.V3 * f.V6 + (long)2 * f.V4 * f.V5;
			// Doubling before the carries is what makes the result 2·f² rather than f². Each
			// doubled column still has to fit in a long.
			r0.V0 = (long)((long)(long)r0.V0 + (long)(long)r0.V0);
			r0.V1 = (long)((long)(long)r0.V1 + (long)(long)r0.V1);
			r0.V2 = (long)((long)(long)r0.V2 + (long)(long)r0.V2);
			r0.V3 = (long)((long)(long)r0.V3 + (long)(long)r0.V3);
			r0.V4 = (long)((long)(long)r0.V4 + (long)(long)r0.V4);
			r0.V5 = (long)((long)(long)r0.V5 + (long)(long)r0.V5);
			r0.V6 = (long)((long)(long)r0.V6 + (long)(long)r0.V6);
			r0.V7 = (long)((long)(long)r0.V7 + (long)(long)r0.V7);
			r0.V8 = (long)((long)(long)r0.V8 + (long)(long)r0.V8);
			r0.V9 = (long)((long)(long)r0.V9 + (long)(long)r0.V9);
			// From here the carry pass matches FE25519_Mul step for step.
			carry.V0 = (long)(r0.V0 + (long)(1 << 25));
			r0.V1 = (long)(r0.V1 + (carry.V0 >> 26));
			r0.V0 = (long)(r0.V0 - (carry.V0 & (~((1 << 26) - 1))));
			carry.V4 = (long)(r0.V4 + (long)(1 << 25));
			r0.V5 = (long)(r0.V5 + (carry.V4 >> 26));
			r0.V4 = (long)(r0.V4 - (carry.V4 & (~((1 << 26) - 1))));
			carry.V1 = (long)(r0.V1 + (long)(1 << 24));
			r0.V2 = (long)(r0.V2 + (carry.V1 >> 25));
			r0.V1 = (long)(r0.V1 - (carry.V1 & (~((1 << 25) - 1))));
			carry.V5 = (long)(r0.V5 + (long)(1 << 24));
			r0.V6 = (long)(r0.V6 + (carry.V5 >> 25));
			r0.V5 = (long)(r0.V5 - (carry.V5 & (~((1 << 25) - 1))));
			carry.V2 = (long)(r0.V2 + (long)(1 << 25));
			r0.V3 = (long)(r0.V3 + (carry.V2 >> 26));
			r0.V2 = (long)(r0.V2 - (carry.V2 & (~((1 << 26) - 1))));
			carry.V6 = (long)(r0.V6 + (long)(1 << 25));
			r0.V7 = (long)(r0.V7 + (carry.V6 >> 26));
			r0.V6 = (long)(r0.V6 - (carry.V6 & (~((1 << 26) - 1))));
			carry.V3 = (long)(r0.V3 + (long)(1 << 24));
			r0.V4 = (long)(r0.V4 + (carry.V3 >> 25));
			r0.V3 = (long)(r0.V3 - (carry.V3 & (~((1 << 25) - 1))));
			carry.V7 = (long)(r0.V7 + (long)(1 << 24));
			r0.V8 = (long)(r0.V8 + (carry.V7 >> 25));
			r0.V7 = (long)(r0.V7 - (carry.V7 & (~((1 << 25) - 1))));
			carry.V4 = (long)(r0.V4 + (long)(1 << 25));
			r0.V5 = (long)(r0.V5 + (carry.V4 >> 26));
			r0.V4 = (long)(r0.V4 - (carry.V4 & (~((1 << 26) - 1))));
			carry.V8 = (long)(r0.V8 + (long)(1 << 25));
			r0.V9 = (long)(r0.V9 + (carry.V8 >> 26));
			r0.V8 = (long)(r0.V8 - (carry.V8 & (~((1 << 26) - 1))));
			carry.V9 = (long)(r0.V9 + (long)(1 << 24));
			r0.V0 = (long)(r0.V0 + ((long)19 * (long)(carry.V9 >> 25)));
			r0.V9 = (long)(r0.V9 - (carry.V9 & (~((1 << 25) - 1))));
			carry.V0 = (long)(r0.V0 + (long)(1 << 25));
			r0.V1 = (long)(r0.V1 + (carry.V0 >> 26));
			r0.V0 = (long)(r0.V0 - (carry.V0 & (~((1 << 26) - 1))));
			h.V0 = (int)r0.V0;
			h.V1 = (int)r0.V1;
			h.V2 = (int)r0.V2;
			h.V3 = (int)r0.V3;
			h.V4 = (int)r0.V4;
			h.V5 = (int)r0.V5;
			h.V6 = (int)r0.V6;
			h.V7 = (int)r0.V7;
			h.V8 = (int)r0.V8;
			h.V9 = (int)r0.V9;
		}

		/// <summary>
		/// Multiplies f by the constant 121666. Each limb is scaled on its own, so no columns mix,
		/// and a single rounded carry per limb normalizes the result.
		/// </summary>
		internal static void FE25519_Mul121666(ref TSBFieldElement25519 h, TSBFieldElement25519 f)
		{
			TSBFieldElement25519_Ex r0;
			TSBFieldElement25519_Ex t = new TSBFieldElement25519_Ex();
			r0.V0 = (long)f.V0 * (long)121666;
			r0.V1 = (long)f.V1 * (long)121666;
			r0.V2 = (long)f.V2 * (long)121666;
			r0.V3 = (long)f.V3 * (long)121666;
			r0.V4 = (long)f.V4 * (long)121666;
			r0.V5 = (long)f.V5 * (long)121666;
			r0.V6 = (long)f.V6 * (long)121666;
			r0.V7 = (long)f.V7 * (long)121666;
			r0.V8 = (long)f.V8 * (long)121666;
			r0.V9 = (long)f.V9 * (long)121666;
			// The order differs from FE25519_Mul. Limb 9 is carried first, with 19·carry folded
			// into limb 0. Next come the odd limbs 1, 3, 5 and 7 at 25 bits, then the even limbs
			// 0, 2, 4, 6 and 8 at 26 bits. This way each even limb already holds its incoming
			// odd-limb carry when it is carried itself.
			t.V9 = (long)(r0.V9 + (long)(1 << 24));
			r0.V0 = (long)(r0.V0 + ((long)19 * (long)(t.V9 >> 25)));
			r0.V9 = (long)(r0.V9 - (t.V9 & (~((1 << 25) - 1))));
			t.V1 = (long)(r0.V1 + (long)(1 << 24));
			r0.V2 = (long)(r0.V2 + (t.V1 >> 25));
			r0.V1 = (long)(r0.V1 - (t.V1 & (~((1 << 25) - 1))));
			t.V3 = (long)(r0.V3 + (long)(1 << 24));
			r0.V4 = (long)(r0.V4 + (t.V3 >> 25));
			r0.V3 = (long)(r0.V3 - (t.V3 & (~((1 << 25) - 1))));
			t.V5 = (long)(r0.V5 + (long)(1 << 24));
			r0.V6 = (long)(r0.V6 + (t.V5 >> 25));
			r0.V5 = (long)(r0.V5 - (t.V5 & (~((1 << 25) - 1))));
			t.V7 = (long)(r0.V7 + (long)(1 << 24));
			r0.V8 = (long)(r0.V8 + (t.V7 >> 25));
			r0.V7 = (long)(r0.V7 - (t.V7 & (~((1 << 25) - 1))));
			t.V0 = (long)(r0.V0 + (long)(1 << 25));
			r0.V1 = (long)(r0.V1 + (t.V0 >> 26));
			r0.V0 = (long)(r0.V0 - (t.V0 & (~((1 << 26) - 1))));
			t.V2 = (long)(r0.V2 + (long)(1 << 25));
			r0.V3 = (long)(r0.V3 + (t.V2 >> 26));
			r0.V2 = (long)(r0.V2 - (t.V2 & (~((1 << 26) - 1))));
			t.V4 = (long)(r0.V4 + (long)(1 << 25));
			r0.V5 = (long)(r0.V5 + (t.V4 >> 26));
			r0.V4 = (long)(r0.V4 - (t.V4 & (~((1 << 26) - 1))));
			t.V6 = (long)(r0.V6 + (long)(1 << 25));
			r0.V7 = (long)(r0.V7 + (t.V6 >> 26));
			r0.V6 = (long)(r0.V6 - (t.V6 & (~((1 << 26) - 1))));
			// The carry from limb 8 into limb 9 is the final step, so limb 9 ends with that carry
			// added and is not carried again here.
			t.V8 = (long)(r0.V8 + (long)(1 << 25));
			r0.V9 = (long)(r0.V9 + (t.V8 >> 26));
			r0.V8 = (long)(r0.V8 - (t.V8 & (~((1 << 26) - 1))));
			// The results are narrowed to int only after every limb has been carried once.
			h.V0 = (int)r0.V0;
			h.V1 = (int)r0.V1;
			h.V2 = (int)r0.V2;
			h.V3 = (int)r0.V3;
			h.V4 = (int)r0.V4;
			h.V5 = (int)r0.V5;
			h.V6 = (int)r0.V6;
			h.V7 = (int)r0.V7;
			h.V8 = (int)r0.V8;
			h.V9 = (int)r0.V9;
		}
	}
}
