/*
 * Implements the scrypt core over 32-bit words. scryptROMix loads a 128·r-byte block as
 * little-endian words, fills the table V by repeated scryptBlockMix, then runs N data-dependent
 * mixes over V and writes the result back into the same byte array. scryptBlockMix runs
 * salsa20_word_specification over each 64-byte sub-block, chaining them through X, and RotateLeft
 * is the 32-bit rotation that core uses. The caller allocates and owns V (N rows of 32·r words), X
 * and T (32·r words each) and the byte array.
 */
namespace SBScrypt
{
    public static class __Global
    {
        internal static void salsa20_word_specification(ref uint[] A, ref uint[] B)
        {
            uint[] X = new uint[16];
            for (int i = 0; i <= 15; i++)
                X[i] = A[i];
            // Each pass does a column round then a row round, so the four passes (8, 6, 4, 2) give
            // the eight rounds of Salsa20/8.
            for (uint i = 8; i > 0; i -= 2)
            {
                X[4] = X[4] ^ RotateLeft(X[0] + X[12], 7);
                X[8] = X[8] ^ RotateLeft(X[4] + X[0], 9);
                X[12] = X[12] ^ RotateLeft(X[8] + X[4], 13);
                X[0] = X[0] ^ RotateLeft(X[12] + X[8], 18);
                X[9] = X[9] ^ RotateLeft(X[5] + X[1], 7);
                X[13] = X[13] ^ RotateLeft(X[9] + X[5], 9);
                X[1] = X[1] ^ RotateLeft(X[13] + X[9], 13);
                X[5] = X[5] ^ RotateLeft(X[1] + X[13], 18);
                X[14] = X[14] ^ RotateLeft(X[10] + X[6], 7);
                X[2] = X[2] ^ RotateLeft(X[14] + X[10], 9);
                X[6] = X[6] ^ RotateLeft(X[2] + X[14], 13);
                X[10] = X[10] ^ RotateLeft(X[6] + X[2], 18);
                X[3] = X[3] ^ RotateLeft(X[15] + X[11], 7);
                X[7] = X[7] ^ RotateLeft(X[3] + X[15], 9);
                X[11] = X[11] ^ RotateLeft(X[7] + X[3], 13);
                X[15] = X[15] ^ RotateLeft(X[11] + X[7], 18);

                X[1] = X[1] ^ RotateLeft(X[0] + X[3], 7);
                X[2] = X[2] ^ RotateLeft(X[1] + X[0], 9);
                X[3] = X[3] ^ RotateLeft(X[2] + X[1], 13);
                X[0] = X[0] ^ RotateLeft(X[3] + X[2], 18);
                X[6] = X[6] ^ RotateLeft(X[5] + X[4], 7);
                X[7] = X[7] ^ RotateLeft(X[6] + X[5], 9);
                X[4] = X[4] ^ RotateLeft(X[7] + X[6], 13);
                X[5] = X[5] ^ RotateLeft(X[4] + X[7], 18);
                X[11] = X[11] ^ RotateLeft(X[10] + X[9], 7);
                X[8] = X[8] ^ RotateLeft(X[11] + X[10], 9);
                X[9] = X[9] ^ RotateLeft(X[8] + X[11], 13);
                X[10] = X[10] ^ RotateLeft(X[9] + X[8], 18);
                X[12] = X[12] ^ RotateLeft(X[15] + X[14], 7);
                X[13] = X[13] ^ RotateLeft(X[12] + X[15], 9);
                X[14] = X[14] ^ RotateLeft(X[13] + X[12], 13);
                X[15] = X[15] ^ RotateLeft(X[14] + X[13], 18);
            }
            // Adding the input back finishes the core. Because X is a private copy, the call stays
            // correct when A and B are the same array, as in scryptBlockMix.
            for (int i = 0; i <= 15; i++)
                B[i] = X[i] + A[i];
        }

        internal static void scryptBlockMix(ref uint[] A, uint r, ref uint[] B)
        {
            uint i, j;
            uint[] X = new uint[16];

            // X starts as the last 16-word block of A; for r = 1 that is words 16..31.
            j = (r * 2 - 1) * 16;
            for (i = 0; i <= 15; i++)
                X[i] = A[j++];
            for (i = 0; i <= r * 2 - 1; i++)
            {
                for (j = 0; j <= 15; j++)
                    X[j] = X[j] ^ A[i * 16 + j];
                salsa20_word_specification(ref X, ref X);
                for (j = 0; j <= 15; j++)
                    B[(i / 2 + (i & 1) * r) * 16 + j] = X[j];
            }
        }

        internal static void scryptROMix(ref byte[] B, uint r, uint N, ref uint[][] V, ref uint[] X, ref uint[] T)
        {
            uint i, j, k;
            uint Sz;

            Sz = r * 32;
            j = 0;
            for (i = 0; i <= Sz - 1; i++)
            {
                V[0][i] = SBUtils.__Global.GetDWordLEFromByteArray(B, (int)j);
                j += 4;
            }

            for (i = 0; i <= N - 2; i++)
                scryptBlockMix(ref V[i], r, ref V[i + 1]);
            scryptBlockMix(ref V[N - 1], r, ref X);

            for (i = 0; i <= N - 1; i++)
            {
                // The first word of the last 64-byte block picks the row. Masking with N-1 equals
                // taking it modulo N when N is a power of two; for example, N = 1024 gives rows
                // 0..1023.
                j = X[Sz - 16] & (N - 1);
                for (k = 0; k <= Sz - 1; k++)
                    T[k] = X[k] ^ V[j][k];
                scryptBlockMix(ref T, r, ref X);
            }

            j = 0;
            for (i = 0; i <= Sz - 1; i++)
            {
                SBUtils.__Global.GetByteArrayFromDWordLE(X[i], B, (int)j);
                j += 4;
            }
        }

        private static uint RotateLeft(uint a, uint b)
        {
            uint result = ((a << (int)(b)) | ((a) >> (int)(32 - (b))));
            return result;
        }
    }
}
