/*
 * Implements modular arithmetic over the prime 2^255−19 and over a 448-bit prime, and builds
 * twisted Edwards point formulas and an X25519-style Montgomery ladder on top of it. Field
 * elements are passed as value structs, and results go to ref outputs, so an output may also be
 * one of the inputs. Point formulas produce a P1P1 intermediate, which callers convert to P2 or P3
 * before the next operation. The conditional swap, move and negate helpers use masks instead of
 * branches, so the same instructions run for either choice. The 448-bit part keeps sixteen 28-bit
 * limbs and reduces them with a single carry pass.
 */
using SBConstants;
using SBBaseClasses;
using SBArrayUtils;
using SBStrUtils;
using SBBlocks;
using SBOIDUtils;
using SBASN1Tree;
using SBBigIntegers;
using SBX509;
using SBECCommon;

namespace SBEdMath
{
    public partial class __Global
    {
        /// <summary>
        /// Computes z^(p−2) with p = 2^255−19, which by Fermat is the inverse of z. The fixed chain
        /// uses 254 squarings and 11 multiplications whatever z is. Zero maps to zero.
        /// </summary>
        internal static void FE25519_Invert(ref TSBFieldElement25519 outV, TSBFieldElement25519 z)
        {
            int i;
            TSBFieldElement25519 z2 = default(TSBFieldElement25519);
            TSBFieldElement25519 z9 = default(TSBFieldElement25519);
            TSBFieldElement25519 z11 = default(TSBFieldElement25519);
            TSBFieldElement25519 z2_5_0 = default(TSBFieldElement25519);
            TSBFieldElement25519 z2_10_0 = default(TSBFieldElement25519);
            TSBFieldElement25519 z2_20_0 = default(TSBFieldElement25519);
            TSBFieldElement25519 z2_50_0 = default(TSBFieldElement25519);
            TSBFieldElement25519 z2_100_0 = default(TSBFieldElement25519);
            TSBFieldElement25519 t = default(TSBFieldElement25519);

            // z2 = z^2, then t = z^8 after two squarings, z9 = z·z^8 and z11 = z^2·z^9.
            FE25519_Sq(ref z2, z);
            FE25519_Sq(ref t, z2);
            FE25519_Sq(ref t, t);
            FE25519_Mul(ref z9, z, t);
            FE25519_Mul(ref z11, z2, z9);
            FE25519_Sq(ref t, z11);
            // z^22·z^9 = z^31 = z^(2^5−1). Each z2_N_0 that follows holds z^(2^N−1).
            FE25519_Mul(ref z2_5_0, z9, t);
            FE25519_Sq(ref t, z2_5_0);
            // The five squarings shift the exponent left by 5, and multiplying by z^(2^5−1) fills
            // the low bits, giving 2^10−1. Each later block repeats this doubling pattern.
            for(i = 1; i <= 4; i++)
                FE25519_Sq(ref t, t);
            FE25519_Mul(ref z2_10_0, t, z2_5_0);
            FE25519_Sq(ref t, z2_10_0);
            for(i = 1; i <= 9; i++)
                FE25519_Sq(ref t, t);
            FE25519_Mul(ref z2_20_0, t, z2_10_0);
            FE25519_Sq(ref t, z2_20_0);
            for(i = 1; i <= 19; i++)
                FE25519_Sq(ref t, t);
            // This gives z^(2^40−1). Ten more squarings and a multiply by z2_10_0 reach 2^50−1.
            FE25519_Mul(ref t, t, z2_20_0);
            for(i = 1; i <= 10; i++)
                FE25519_Sq(ref t, t);
            FE25519_Mul(ref z2_50_0, t, z2_10_0);
            FE25519_Sq(ref t, z2_50_0);
            for(i = 1; i <= 49; i++)
                FE25519_Sq(ref t, t);
            FE25519_Mul(ref z2_100_0, t, z2_50_0);
            FE25519_Sq(ref t, z2_100_0);
            for(i = 1; i <= 99; i++)
                FE25519_Sq(ref t, t);
            // t is now z^(2^200−1). Fifty squarings and a multiply by z2_50_0 give 2^250−1.
            FE25519_Mul(ref t, t, z2_100_0);
            for(i = 1; i <= 50; i++)
                FE25519_Sq(ref t, t);
            FE25519_Mul(ref t, t, z2_50_0);
            // Five squarings give exponent 2^255−32, and multiplying by z^11 gives 2^255−21, which
            // is p−2.
            for(i = 1; i <= 5; i++)
                FE25519_Sq(ref t, t);
            FE25519_Mul(ref outV, t, z11);
        }

        /// <summary>
        /// Computes z^(2^252−3). It uses the same blocks of z^(2^N−1) as FE25519_Invert, but with
        /// three reused temporaries instead of named intermediates.
        /// </summary>
        internal static void FE25519_Pow22523(ref TSBFieldElement25519 h, TSBFieldElement25519 z)
        {
            TSBFieldElement25519 t0 = default(TSBFieldElement25519);
            TSBFieldElement25519 t1 = default(TSBFieldElement25519);
            TSBFieldElement25519 t2 = default(TSBFieldElement25519);
            int i;

            FE25519_Sq(ref t0, z);
            FE25519_Sq(ref t1, t0);
            FE25519_Sq(ref t1, t1);
            FE25519_Mul(ref t1, z, t1);
            FE25519_Mul(ref t0, t0, t1);
            FE25519_Sq(ref t0, t0);
            FE25519_Mul(ref t0, t1, t0);
            FE25519_Sq(ref t1, t0);
            for(i = 1; i <= 4; i++)
                FE25519_Sq(ref t1, t1);
            FE25519_Mul(ref t0, t1, t0);
            FE25519_Sq(ref t1, t0);
            for(i = 1; i <= 9; i++)
                FE25519_Sq(ref t1, t1);
            FE25519_Mul(ref t1, t1, t0);
            FE25519_Sq(ref t2, t1);
            for(i = 1; i <= 19; i++)
                FE25519_Sq(ref t2, t2);
            FE25519_Mul(ref t1, t2, t1);
            for(i = 1; i <= 10; i++)
                FE25519_Sq(ref t1, t1);
            FE25519_Mul(ref t0, t1, t0);
            FE25519_Sq(ref t1, t0);
            for(i = 1; i <= 49; i++)
                FE25519_Sq(ref t1, t1);
            FE25519_Mul(ref t1, t1, t0);
            FE25519_Sq(ref t2, t1);
            for(i = 1; i <= 99; i++)
                FE25519_Sq(ref t2, t2);
            FE25519_Mul(ref t1, t2, t1);
            for(i = 1; i <= 50; i++)
                FE25519_Sq(ref t1, t1);
            FE25519_Mul(ref t0, t1, t0);
            // Two squarings turn z^(2^250−1) into z^(2^252−4), and the final multiply by z adds 1
            // to the exponent.
            FE25519_Sq(ref t0, t0);
            FE25519_Sq(ref t0, t0);
            FE25519_Mul(ref h, t0, z);
        }

        /// <summary>
        /// Multiplies the u-coordinate in P by the clamped scalar from N with a Montgomery ladder
        /// on (X:Z) coordinates, and writes the 32-byte result into Q. All three arrays must hold
        /// exactly 32 bytes.
        /// </summary>
        internal static void CryptoScalarMultGeneric25519(byte[] N, byte[] P, byte[] Q)
        {
            int i, bit, b, swap;

            byte[] k = new byte[32];
            TSBFieldElement25519 x1 = default(TSBFieldElement25519), x2 = default(TSBFieldElement25519), z2 = default(TSBFieldElement25519), x3 = default(TSBFieldElement25519), z3 = default(TSBFieldElement25519), t0 = default(TSBFieldElement25519), t1 = default(TSBFieldElement25519);

            // A null array counts as length 0, so it is rejected by this same exception.
            if ((N == null ? 0 : N.Length) != 32 || (P == null ? 0 : P.Length) != 32 || (Q == null ? 0 : Q.Length) != 32)
                throw new EElBasicCryptoError("Incorrect parameter length");

            // clamping
            for(i = 0; i <= 31; i++)
                k[i] = N[i];
            // Clamping is done on a copy, so N itself is unchanged. It clears the low three bits,
            // clears bit 255 and sets bit 254, so the ladder can start at bit 254 and never reads
            // bit 255.
            k[0] = (byte)(k[0] & 248);
            k[31] = (byte)(k[31] & 127);
            k[31] = (byte)(k[31] | 64);

            // (x2:z2) = (1:0) is the point at infinity and (x3:z3) = (x1:1) is the input. Through
            // the ladder, these two differ by the input point.
            FE25519_FromBytes(ref x1, P);
            FE25519_One(ref x2);
            FE25519_Zero(ref z2);
            FE25519_Copy(ref x3, x1);
            FE25519_One(ref z3);

            // swap holds the bit whose swap is still in effect. Swapping on swap^b exchanges the
            // pair only when the bit differs from the previous one, and the swap after the loop
            // settles the last pending exchange.
            swap = 0;
            for(bit = 254; bit >= 0; bit--)
            {
                // For example, bit 254 reads (k[31] >> 6) & 1, which is always 1 after clamping.
                b = (k[bit / 8] >> (bit & 7)) & 1;
                swap = swap ^ b;
                // A masked swap stands in for an if, so key bits do not choose which code runs.
                FE25519_CondSwap(ref x2, ref x3, swap);
                FE25519_CondSwap(ref z2, ref z3, swap);
                swap = b;

                /* work on (x2,z2) */
                FE25519_Sub(ref t0, x3, z3);
                FE25519_Sub(ref t1, x2, z2);
                FE25519_Add(ref x2, x2, z2);
                FE25519_Add(ref z2, x3, z3);
                FE25519_Mul(ref z3, t0, x2);
                FE25519_Mul(ref z2, z2, t1);
                FE25519_Sq(ref t0, t1);
                FE25519_Sq(ref t1, x2);
                FE25519_Add(ref x3, z3, z2);
                FE25519_Sub(ref z2, z3, z2);
                FE25519_Mul(ref x2, t1, t0);
                FE25519_Sub(ref t1, t1, t0);
                FE25519_Sq(ref z2, z2);
                FE25519_Mul121666(ref z3, t1);
                FE25519_Sq(ref x3, x3);
                FE25519_Add(ref t0, t0, z3);
                // The sum's X is the squared cross term, and its Z is x1 times the squared
                // difference term. x1 acts as the fixed difference of the pair.
                FE25519_Mul(ref z3, x1, z2);
                FE25519_Mul(ref z2, t1, t0);
            }
            FE25519_CondSwap(ref x2, ref x3, swap);
            FE25519_CondSwap(ref z2, ref z3, swap);

            // The affine result is X2/Z2. If Z2 is zero, inverting yields zero because 0^(p−2) =
            // 0, so Q becomes all zero and is caught below.
            FE25519_Invert(ref z2, z2);
            FE25519_Mul(ref x2, x2, z2);
            FE25519_ToBytes(Q, x2);

            // The OR of all bytes is zero only when every byte is zero, and it scans all 32 bytes
            // with no early exit. Q is already written when the exception is thrown.
            byte Check = 0;
            for(i = 0; i <= 31; i++)
                Check = (byte)(Check | Q[i]);
            if (Check == 0) {
                throw new EElBasicCryptoError("All-zero result should be aborted");
            }
        }

        /// <summary>
        /// (0:1:1) is the neutral point (0,1) in projective coordinates.
        /// </summary>
        internal static void GE25519_P2_Zero(ref TSBGroupElement25519_P2 h)
        {
            FE25519_Zero(ref h.X);
            FE25519_One(ref h.Y);
            FE25519_One(ref h.Z);
        }

        /// <summary>
        /// The neutral point in P3, with extended coordinate T = 0.
        /// </summary>
        internal static void GE25519_P3_Zero(ref TSBGroupElement25519_P3 h)
        {
            FE25519_Zero(ref h.X);
            FE25519_One(ref h.Y);
            FE25519_One(ref h.Z);
            FE25519_Zero(ref h.T);
        }

        /// <summary>
        /// For the affine neutral point (0,1): y+x = 1, y−x = 1 and the product term 0.
        /// </summary>
        internal static void GE25519_Precomp_Zero(ref TSBGroupElement25519_Precomp h)
        {
            FE25519_One(ref h.YplusX);
            FE25519_One(ref h.YminusX);
            FE25519_Zero(ref h.xy2d);
        }

        /// <summary>
        /// Drops T. Doubling does not need it, so GE25519_P3_Double goes through this form.
        /// </summary>
        internal static void GE25519_P3_to_P2(ref TSBGroupElement25519_P2 r, TSBGroupElement25519_P3 p)
        {
            FE25519_Copy(ref r.X, p.X);
            FE25519_Copy(ref r.Y, p.Y);
            FE25519_Copy(ref r.Z, p.Z);
        }

        /// <summary>
        /// Precomputes Y+X, Y−X and T times the constant FE25519_D2 once, so each GE25519_Add or
        /// GE25519_Sub with this point skips that work.
        /// </summary>
        internal static void GE25519_P3_to_Cached(ref TSBGroupElement25519_Cached r, TSBGroupElement25519_P3 p)
        {
            FE25519_Add(ref r.YplusX, p.Y, p.X);
            FE25519_Sub(ref r.YminusX, p.Y, p.X);
            FE25519_Copy(ref r.Z, p.Z);
            FE25519_Mul(ref r.T2d, p.T, FE25519_D2);
        }

        /// <summary>
        /// P1P1 holds a point as (X/Z, Y/T). Multiplying out to the common denominator Z·T needs
        /// three products.
        /// </summary>
        internal static void GE25519_P1P1_to_P2(ref TSBGroupElement25519_P2 r, TSBGroupElement25519_P1P1 p)
        {
            FE25519_Mul(ref r.X, p.X, p.T);
            FE25519_Mul(ref r.Y, p.Y, p.Z);
            FE25519_Mul(ref r.Z, p.Z, p.T);
        }

        /// <summary>
        /// Like the P2 conversion, with a fourth product X·Y for the extended coordinate, which
        /// callers that next add need.
        /// </summary>
        internal static void GE25519_P1P1_to_P3(ref TSBGroupElement25519_P3 r, TSBGroupElement25519_P1P1 p)
        {
            FE25519_Mul(ref r.X, p.X, p.T);
            FE25519_Mul(ref r.Y, p.Y, p.Z);
            FE25519_Mul(ref r.Z, p.Z, p.T);
            FE25519_Mul(ref r.T, p.X, p.Y);
        }

        /// <summary>
        /// Doubles into P1P1 using only X, Y and Z. r.Y briefly holds X+Y so that t0 = (X+Y)^2.
        /// Then r.X = (X+Y)^2 − (Y^2+X^2) = 2XY.
        /// </summary>
        internal static void GE25519_P2_Double(ref TSBGroupElement25519_P1P1 r, TSBGroupElement25519_P2 p)
        {
            TSBFieldElement25519 t0 = default(TSBFieldElement25519);

            FE25519_Sq(ref r.X, p.X);
            FE25519_Sq(ref r.Z, p.Y);
            FE25519_Sq2(ref r.T, p.Z);
            FE25519_Add(ref r.Y, p.X, p.Y);
            FE25519_Sq(ref t0, r.Y);
            FE25519_Add(ref r.Y, r.Z, r.X);
            FE25519_Sub(ref r.Z, r.Z, r.X);
            FE25519_Sub(ref r.X, t0, r.Y);
            FE25519_Sub(ref r.T, r.T, r.Z);
        }

        internal static void GE25519_P3_Double(ref TSBGroupElement25519_P1P1 r, TSBGroupElement25519_P3 p)
        {
            TSBGroupElement25519_P2 q = default(TSBGroupElement25519_P2);

            GE25519_P3_to_P2(ref q, p);
            GE25519_P2_Double(ref r, q);
        }

        internal static void GE25519_Add(ref TSBGroupElement25519_P1P1 r, TSBGroupElement25519_P3 p, TSBGroupElement25519_Cached q)
        {
            TSBFieldElement25519 t0 = default(TSBFieldElement25519);

            FE25519_Add(ref r.X, p.Y, p.X);
            FE25519_Sub(ref r.Y, p.Y, p.X);
            FE25519_Mul(ref r.Z, r.X, q.YplusX);
            FE25519_Mul(ref r.Y, r.Y, q.YminusX);
            FE25519_Mul(ref r.T, q.T2d, p.T);
            FE25519_Mul(ref r.X, p.Z, q.Z);
            FE25519_Add(ref t0, r.X, r.X);
            FE25519_Sub(ref r.X, r.Z, r.Y);
            FE25519_Add(ref r.Y, r.Z, r.Y);
            FE25519_Add(ref r.Z, t0, r.T);
            FE25519_Sub(ref r.T, t0, r.T);
        }

        /// <summary>
        /// Same as GE25519_Add, but q is affine with implied Z = 1, so 2·Z1·Z2 becomes p.Z+p.Z and
        /// one multiplication is saved.
        /// </summary>
        internal static void GE25519_MAdd(ref TSBGroupElement25519_P1P1 r, TSBGroupElement25519_P3 p, TSBGroupElement25519_Precomp q)
        {
            TSBFieldElement25519 t0 = default(TSBFieldElement25519);

            FE25519_Add(ref r.X, p.Y, p.X);
            FE25519_Sub(ref r.Y, p.Y, p.X);
            FE25519_Mul(ref r.Z, r.X, q.YplusX);
            FE25519_Mul(ref r.Y, r.Y, q.YminusX);
            FE25519_Mul(ref r.T, q.xy2d, p.T);
            FE25519_Add(ref t0, p.Z, p.Z);
            FE25519_Sub(ref r.X, r.Z, r.Y);
            FE25519_Add(ref r.Y, r.Z, r.Y);
            FE25519_Add(ref r.Z, t0, r.T);
            FE25519_Sub(ref r.T, t0, r.T);
        }

        /// <summary>
        /// Adds the negation of q. Negating x swaps Y+X with Y−X and flips the sign of the T2d
        /// term. That is why q.YminusX and q.YplusX trade places, and the last two lines swap Sub
        /// and Add compared with GE25519_Add.
        /// </summary>
        internal static void GE25519_Sub(ref TSBGroupElement25519_P1P1 r, TSBGroupElement25519_P3 p, TSBGroupElement25519_Cached q)
        {
            TSBFieldElement25519 t0 = default(TSBFieldElement25519);

            FE25519_Add(ref r.X, p.Y, p.X);
            FE25519_Sub(ref r.Y, p.Y, p.X);
            FE25519_Mul(ref r.Z, r.X, q.YminusX);
            FE25519_Mul(ref r.Y, r.Y, q.YplusX);
            FE25519_Mul(ref r.T, q.T2d, p.T);
            FE25519_Mul(ref r.X, p.Z, q.Z);
            FE25519_Add(ref t0, r.X, r.X);
            FE25519_Sub(ref r.X, r.Z, r.Y);
            FE25519_Add(ref r.Y, r.Z, r.Y);
            FE25519_Sub(ref r.Z, t0, r.T);
            FE25519_Add(ref r.T, t0, r.T);
        }

        /// <summary>
        /// Subtraction for an affine Precomp point, with the same swaps as GE25519_Sub and the
        /// doubled p.Z as in GE25519_MAdd.
        /// </summary>
        internal static void GE25519_MSub(ref TSBGroupElement25519_P1P1 r, TSBGroupElement25519_P3 p, TSBGroupElement25519_Precomp q)
        {
            TSBFieldElement25519 t0 = default(TSBFieldElement25519);

            FE25519_Add(ref r.X, p.Y, p.X);
            FE25519_Sub(ref r.Y, p.Y, p.X);
            FE25519_Mul(ref r.Z, r.X, q.YminusX);
            FE25519_Mul(ref r.Y, r.Y, q.YplusX);
            FE25519_Mul(ref r.T, q.xy2d, p.T);
            FE25519_Add(ref t0, p.Z, p.Z);
            FE25519_Sub(ref r.X, r.Z, r.Y);
            FE25519_Add(ref r.Y, r.Z, r.Y);
            FE25519_Sub(ref r.Z, t0, r.T);
            FE25519_Add(ref r.T, t0, r.T);
        }

        /// <summary>
        /// Replaces f with the ten table limbs starting at gPos when b is 1, and leaves f unchanged
        /// when b is 0, running the same steps either way. b must be 0 or 1: any other value mixes
        /// only some bits.
        /// </summary>
        internal static void FE25519_CondMovPrecomp(ref TSBFieldElement25519 f, int gPos, int b)
        {
            TSBFieldElement25519 x;

            x.V0 = (int)(f.V0 ^ GE25519_PRECOMP_TABLE_RAW[gPos + 0]);
            x.V1 = (int)(f.V1 ^ GE25519_PRECOMP_TABLE_RAW[gPos + 1]);
            x.V2 = (int)(f.V2 ^ GE25519_PRECOMP_TABLE_RAW[gPos + 2]);
            x.V3 = (int)(f.V3 ^ GE25519_PRECOMP_TABLE_RAW[gPos + 3]);
            x.V4 = (int)(f.V4 ^ GE25519_PRECOMP_TABLE_RAW[gPos + 4]);
            x.V5 = (int)(f.V5 ^ GE25519_PRECOMP_TABLE_RAW[gPos + 5]);
            x.V6 = (int)(f.V6 ^ GE25519_PRECOMP_TABLE_RAW[gPos + 6]);
            x.V7 = (int)(f.V7 ^ GE25519_PRECOMP_TABLE_RAW[gPos + 7]);
            x.V8 = (int)(f.V8 ^ GE25519_PRECOMP_TABLE_RAW[gPos + 8]);
            x.V9 = (int)(f.V9 ^ GE25519_PRECOMP_TABLE_RAW[gPos + 9]);
            // For b = 1, −1 is all ones, so x keeps f^table and f^x gives the table limbs. For b =
            // 0 the mask is 0, x becomes 0 and f stays as it is.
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
        /// A 448-bit element is sixteen 28-bit limbs, L0 least significant.
        /// </summary>
        internal static void FE448_Zero(ref TSBFieldElement448 h)
        {
            h.L0 = 0;
            h.L1 = 0;
            h.L2 = 0;
            h.L3 = 0;
            h.L4 = 0;
            h.L5 = 0;
            h.L6 = 0;
            h.L7 = 0;
            h.L8 = 0;
            h.L9 = 0;
            h.L10 = 0;
            h.L11 = 0;
            h.L12 = 0;
            h.L13 = 0;
            h.L14 = 0;
            h.L15 = 0;
        }

        internal static void FE448_One(ref TSBFieldElement448 h)
        {
            h.L0 = 1;
            h.L1 = 0;
            h.L2 = 0;
            h.L3 = 0;
            h.L4 = 0;
            h.L5 = 0;
            h.L6 = 0;
            h.L7 = 0;
            h.L8 = 0;
            h.L9 = 0;
            h.L10 = 0;
            h.L11 = 0;
            h.L12 = 0;
            h.L13 = 0;
            h.L14 = 0;
            h.L15 = 0;
        }

        internal static void FE448_Copy(ref TSBFieldElement448 h, TSBFieldElement448 f)
        {
            h = f;
        }

        /// <summary>
        /// Adds Amt·p limb by limb. In this radix p has every limb 0xFFFFFFF except limb 8, which
        /// is one less, hence L8 −= Amt. The value mod p stays the same while the limbs are raised
        /// so later unsigned subtraction does not wrap. For Amt = 2, each limb gains 0x1FFFFFFE and
        /// L8 nets 0x1FFFFFFC.
        /// </summary>
        internal static void FE448_Bias(ref TSBFieldElement448 h, uint Amt)
        {
            uint Ctl = 0xFFFFFFF * Amt;
            h.L0  += Ctl;
            h.L1  += Ctl;
            h.L2  += Ctl;
            h.L3  += Ctl;
            h.L4  += Ctl;
            h.L5  += Ctl;
            h.L6  += Ctl;
            h.L7  += Ctl;
            h.L8  += Ctl;
            h.L8 -= Amt;
            h.L9  += Ctl;
            h.L10 += Ctl;
            h.L11 += Ctl;
            h.L12 += Ctl;
            h.L13 += Ctl;
            h.L14 += Ctl;
            h.L15 += Ctl;
        }

        /// <summary>
        /// A single carry pass. c, the bits above 2^448, goes back in at L0 and at L8, bit 224,
        /// since 2^448 ≡ 2^224+1 mod p. c is read before L15 is overwritten, and L8 receives c
        /// before its own carry is taken. Limbs end at 28 bits plus an incoming carry, not
        /// necessarily below p.
        /// </summary>
        internal static void FE448_Reduce(ref TSBFieldElement448 h)
        {
            uint c = h.L15 >> 28;
            h.L8  += c;
            h.L15  = (h.L15 & 0x0FFFFFFF) + (h.L14 >> 28);
            h.L14  = (h.L14 & 0x0FFFFFFF) + (h.L13 >> 28);
            h.L13  = (h.L13 & 0x0FFFFFFF) + (h.L12 >> 28);
            h.L12  = (h.L12 & 0x0FFFFFFF) + (h.L11 >> 28);
            h.L11  = (h.L11 & 0x0FFFFFFF) + (h.L10 >> 28);
            h.L10  = (h.L10 & 0x0FFFFFFF) + (h.L9  >> 28);
            h.L9   = (h.L9  & 0x0FFFFFFF) + (h.L8  >> 28);
            h.L8   = (h.L8  & 0x0FFFFFFF) + (h.L7  >> 28);
            h.L7   = (h.L7  & 0x0FFFFFFF) + (h.L6  >> 28);
            h.L6   = (h.L6  & 0x0FFFFFFF) + (h.L5  >> 28);
            h.L5   = (h.L5  & 0x0FFFFFFF) + (h.L4  >> 28);
            h.L4   = (h.L4  & 0x0FFFFFFF) + (h.L3  >> 28);
            h.L3   = (h.L3  & 0x0FFFFFFF) + (h.L2  >> 28);
            h.L2   = (h.L2  & 0x0FFFFFFF) + (h.L1  >> 28);
            h.L1   = (h.L1  & 0x0FFFFFFF) + (h.L0  >> 28);
            h.L0   = (h.L0  & 0x0FFFFFFF) + c;
        }

        internal static void FE448_Sub(ref TSBFieldElement448 h, TSBFieldElement448 f, TSBFieldElement448 g)
        {
            h.L0 = (0x1FFFFFFE + f.L0) - g.L0;
            h.L1 = (0x1FFFFFFE + f.L1) - g.L1;
            h.L2 = (0x1FFFFFFE + f.L2) - g.L2;
            h.L3 = (0x1FFFFFFE + f.L3) - g.L3;
            h.L4 = (0x1FFFFFFE + f.L4) - g.L4;
            h.L5 = (0x1FFFFFFE + f.L5) - g.L5;
            h.L6 = (0x1FFFFFFE + f.L6) - g.L6;
            h.L7 = (0x1FFFFFFE + f.L7) - g.L7;
            h.L8 = (0x1FFFFFFE + f.L8) - g.L8;
            h.L9 = (0x1FFFFFFE + f.L9) - g.L9;
            h.L10 = (0x1FFFFFFE + f.L10) - g.L10;
            h.L11 = (0x1FFFFFFE + f.L11) - g.L11;
            h.L12 = (0x1FFFFFFE + f.L12) - g.L12;
            h.L13 = (0x1FFFFFFE + f.L13) - g.L13;
            h.L14 = (0x1FFFFFFE + f.L14) - g.L14;
            h.L15 = (0x1FFFFFFE + f.L15) - g.L15;
            h.L8 -= 2;
            FE448_Reduce(ref h);
        }

        /// <summary>
        /// Sums the limbs and then runs one carry pass. Limbs near 28 bits sum below 2^30, well
        /// inside uint.
        /// </summary>
        internal static void FE448_Add(ref TSBFieldElement448 h, TSBFieldElement448 f, TSBFieldElement448 g)
        {
            h.L0 = f.L0 + g.L0;
            h.L1 = f.L1 + g.L1;
            h.L2 = f.L2 + g.L2;
            h.L3 = f.L3 + g.L3;
            h.L4 = f.L4 + g.L4;
            h.L5 = f.L5 + g.L5;
            h.L6 = f.L6 + g.L6;
            h.L7 = f.L7 + g.L7;
            h.L8 = f.L8 + g.L8;
            h.L9 = f.L9 + g.L9;
            h.L10 = f.L10 + g.L10;
            h.L11 = f.L11 + g.L11;
            h.L12 = f.L12 + g.L12;
            h.L13 = f.L13 + g.L13;
            h.L14 = f.L14 + g.L14;
            h.L15 = f.L15 + g.L15;
            FE448_Reduce(ref h);
        }

        /// <summary>
        /// Adds a word to L0 and carries once into L1. L1 may then exceed 28 bits, and there is no
        /// further carry or reduction.
        /// </summary>
        internal static void FE448_AddW(ref TSBFieldElement448 h, uint x)
        {
            h.L0  += x;
            h.L1  += (h.L0 >> 28);
            h.L0  &= 0x0FFFFFFF;
        }

        /// <summary>
        /// L0 may wrap below zero. Bias(1) then adds 0xFFFFFFF to L0, which cancels the unsigned
        /// wrap whenever x ≤ L0+0xFFFFFFF, before Reduce.
        /// </summary>
        internal static void FE448_SubW(ref TSBFieldElement448 h, uint x)
        {
            h.L0 -= x;
            FE448_Bias(ref h, 1);
            FE448_Reduce(ref h);
        }

        /// <summary>
        /// Computes 2p − g the same way FE448_Sub does with f equal to zero.
        /// </summary>
        internal static void FE448_Neg(ref TSBFieldElement448 h, TSBFieldElement448 g)
        {
            h.L0 = 0x1FFFFFFE - g.L0;
            h.L1 = 0x1FFFFFFE - g.L1;
            h.L2 = 0x1FFFFFFE - g.L2;
            h.L3 = 0x1FFFFFFE - g.L3;
            h.L4 = 0x1FFFFFFE - g.L4;
            h.L5 = 0x1FFFFFFE - g.L5;
            h.L6 = 0x1FFFFFFE - g.L6;
            h.L7 = 0x1FFFFFFE - g.L7;
            h.L8 = 0x1FFFFFFE - g.L8;
            h.L9 = 0x1FFFFFFE - g.L9;
            h.L10 = 0x1FFFFFFE - g.L10;
            h.L11 = 0x1FFFFFFE - g.L11;
            h.L12 = 0x1FFFFFFE - g.L12;
            h.L13 = 0x1FFFFFFE - g.L13;
            h.L14 = 0x1FFFFFFE - g.L14;
            h.L15 = 0x1FFFFFFE - g.L15;
            h.L8 -= 2;
            FE448_Reduce(ref h);
        }

        /// <summary>
        /// DoSwap 1 becomes mask 0xFFFFFFFF and 0 becomes mask 0. XOR-ing the masked difference
        /// into both exchanges the limbs only under the full mask, with no branch on DoSwap.
        /// </summary>
        internal static void FE448_CondSwap(ref TSBFieldElement448 f, ref TSBFieldElement448 g, uint DoSwap)
        {
            DoSwap = (uint)(-(int)DoSwap);

            uint xor = (f.L0 ^ g.L0) & DoSwap;
            f.L0 ^= xor;
            g.L0 ^= xor;

            xor = (f.L1 ^ g.L1) & DoSwap;
            f.L1 ^= xor;
            g.L1 ^= xor;

            xor = (f.L2 ^ g.L2) & DoSwap;
            f.L2 ^= xor;
            g.L2 ^= xor;

            xor = (f.L3 ^ g.L3) & DoSwap;
            f.L3 ^= xor;
            g.L3 ^= xor;

            xor = (f.L4 ^ g.L4) & DoSwap;
            f.L4 ^= xor;
            g.L4 ^= xor;

            xor = (f.L5 ^ g.L5) & DoSwap;
            f.L5 ^= xor;
            g.L5 ^= xor;

            xor = (f.L6 ^ g.L6) & DoSwap;
            f.L6 ^= xor;
            g.L6 ^= xor;

            xor = (f.L7 ^ g.L7) & DoSwap;
            f.L7 ^= xor;
            g.L7 ^= xor;

            xor = (f.L8 ^ g.L8) & DoSwap;
            f.L8 ^= xor;
            g.L8 ^= xor;

            xor = (f.L9 ^ g.L9) & DoSwap;
            f.L9 ^= xor;
            g.L9 ^= xor;

            xor = (f.L10 ^ g.L10) & DoSwap;
            f.L10 ^= xor;
            g.L10 ^= xor;

            xor = (f.L11 ^ g.L11) & DoSwap;
            f.L11 ^= xor;
            g.L11 ^= xor;

            xor = (f.L12 ^ g.L12) & DoSwap;
            f.L12 ^= xor;
            g.L12 ^= xor;

            xor = (f.L13 ^ g.L13) & DoSwap;
            f.L13 ^= xor;
            g.L13 ^= xor;

            xor = (f.L14 ^ g.L14) & DoSwap;
            f.L14 ^= xor;
            g.L14 ^= xor;

            xor = (f.L15 ^ g.L15) & DoSwap;
            f.L15 ^= xor;
            g.L15 ^= xor;
        }

        /// <summary>
        /// Unlike FE448_CondSwap, doNegate is used directly as the mask, so it must be 0 or
        /// 0xFFFFFFFF; 1 would select only bit 0 of each limb. The negation is always computed, and
        /// Bias(2) adds a further 2p, which leaves the value mod p the same.
        /// </summary>
        internal static void FE448_CondNeg(ref TSBFieldElement448 a, uint doNegate)
        {
            TSBFieldElement448 b = default(TSBFieldElement448);

            FE448_Neg(ref b, a);
            FE448_Bias(ref b, 2);
            a.L0 = (a.L0 & ~doNegate) | (b.L0 & doNegate);
            a.L1 = (a.L1 & ~doNegate) | (b.L1 & doNegate);
            a.L2 = (a.L2 & ~doNegate) | (b.L2 & doNegate);
            a.L3 = (a.L3 & ~doNegate) | (b.L3 & doNegate);
            a.L4 = (a.L4 & ~doNegate) | (b.L4 & doNegate);
            a.L5 = (a.L5 & ~doNegate) | (b.L5 & doNegate);
            a.L6 = (a.L6 & ~doNegate) | (b.L6 & doNegate);
            a.L7 = (a.L7 & ~doNegate) | (b.L7 & doNegate);
            a.L8 = (a.L8 & ~doNegate) | (b.L8 & doNegate);
            a.L9 = (a.L9 & ~doNegate) | (b.L9 & doNegate);
            a.L10 = (a.L10 & ~doNegate) | (b.L10 & doNegate);
            a.L11 = (a.L11 & ~doNegate) | (b.L11 & doNegate);
            a.L12 = (a.L12 & ~doNegate) | (b.L12 & doNegate);
            a.L13 = (a.L13 & ~doNegate) | (b.L13 & doNegate);
            a.L14 = (a.L14 & ~doNegate) | (b.L14 & doNegate);
            a.L15 = (a.L15 & ~doNegate) | (b.L15 & doNegate);
        }
    }
}
